/*
 * Models one projectile in a combat encounter. A shot is built from a shot type through Create or
 * DeserializeFrom, which choose an enemy or friendly animator by the firing side. The combat then
 * steps it with DoShotStepLogic and draws it with RenderShot. Each step handles being intercepted,
 * being stuck to a target, the launch delay, planetary bombing and expiry. It then moves the shot
 * by a sine path, a Bullet logic object, or homing with intercept steering. Finally it tests
 * contact with ships, other shots and debris. Every position change goes through SetWorldLocation
 * so the shared partitioned space stays current, and a true result from a step means the shot is
 * finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds all per-shot state as public mutable fields. The step, render, serialization and hit
/// methods below read and write these fields directly, and other shots also write to them: they set
/// HasBeenIntercepted and read CurrentVector for leading.
/// </summary>
public class Shot
{
    #region Pooling
    /// <summary>
    /// Set once in the constructor from the shot type. It supplies images, animators, collision
    /// radius, turn rate, beam width, sounds and particle profiles. Firing behaviour such as range,
    /// lifetime and area of effect comes from Origin.TypeData instead.
    /// </summary>
    public ShotTypeData TypeData;

    /// <summary>
    /// Resolved from the world singleton on every access, so it always reflects whichever combat is
    /// current. DeserializeFrom checks it for null before resolving ship IDs.
    /// </summary>
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

    /// <summary>
    /// A value of -1 marks that no heading has been chosen yet. The steering code treats any
    /// negative value as "snap straight to the target angle". The no-homing branch only flies
    /// straight once this is zero or more.
    /// </summary>
    public double CurrentAngleRadians = -1;
    /// <summary>
    /// Primary keys of ships that a pass-through shot has already hit. The ship-collision loop and
    /// the jump-to-target check both skip these IDs, so such a ship is not hit again by the same
    /// shot. The list is serialized as a count followed by the IDs.
    /// </summary>
    public readonly List<int> ShipIDsAlreadyHit = new List<int>();

    /// <summary>
    /// Backing store for WorldLocation. Writing it directly would leave
    /// PartitionsIAmCurrentlyWithin stale, so all moves go through SetWorldLocation, which also
    /// updates the partitions.
    /// </summary>
    public Vector2 neverWriteDirectly_worldLocation;
    /// <summary>
    /// The ship system that fired this shot. DoShotStepLogic reads Origin.TypeData and
    /// Origin.ParentShip.Side directly, so a stepped shot needs both to be present. Serialization,
    /// the sound methods and GetIsEnemyShot accept them being missing.
    /// </summary>
    public ShipSystem Origin;
    /// <summary>
    /// Integer offset from the parent ship's position. Step 0 adds it to the ship's location to pin
    /// the shot there while its launch delay runs.
    /// </summary>
    public ZenmevelPoint OriginOffsetFromCenter;
    /// <summary>
    /// The ship being homed on. A step clears it when the ship is destroyed, no longer hostile, or
    /// cloaking, and may refill it from Origin.FindTarget. The sticky collision path also rebinds
    /// it to whatever ship the shot touched.
    /// </summary>
    public Ship Target;
    /// <summary>
    /// Added to the target's position to get the actual aim point, both in GetAngleTo and in the
    /// homing code.
    /// </summary>
    public ZenmevelPoint TargetOffsetFromCenter;
    /// <summary>
    /// Damage value passed to Target.TakeDamage in DoHitLogic.
    /// </summary>
    public int AttackPower;

    /// <summary>
    /// Seconds before the shot joins the simulation. While this is above zero, RenderShot draws
    /// nothing and each step pins the shot to the firing position and consumes up to one step's
    /// time from it.
    /// </summary>
    public float RemainingDelayUntilEntersSim;

    /// <summary>
    /// Only stored and serialized in this class; the roll that uses it is not made here.
    /// </summary>
    public int ToHitChance;
    public bool HasRolledToHit; //if false, then we have a "pending hit" waiting on roll
    public bool HasMissed;
    /// <summary>
    /// Set to true after a non-area hit in CheckForCollision and at the end of DoAOEDetonation.
    /// </summary>
    public bool HasDisplayedResult;

    /// <summary>
    /// Velocity in world units per second, recomputed by each movement branch. Interceptors and
    /// homing shots read this from their quarry as the lead vector for CalculateInterceptCourse.
    /// </summary>
    public Vector2 CurrentVector;
    /// <summary>
    /// Set by another shot, either an interceptor or a shot-destroyer. On this shot's next step it
    /// drops debris and returns true before doing anything else.
    /// </summary>
    public bool HasBeenIntercepted;
    /// <summary>
    /// Accumulated effective time, including time spent in the launch delay. It is compared against
    /// TimeToLive, TimeUntilBurstPattern and the two-second bombing threshold, and it directly
    /// drives the sine-path position.
    /// </summary>
    public float TimeAlive;

    /// <summary>
    /// A heading change in radians applied once, when TimeAlive reaches the origin's
    /// TimeUntilBurstPattern, and then cleared to zero. Zero therefore means no change is pending.
    /// </summary>
    public float LatentBurstAngle;

    //For sine movement
    public float SineMagnitude;
    /// <summary>
    /// The sine path is recomputed from scratch each step: position equals this origin, plus
    /// TimeAlive times shot speed along the line toward Sine_TargetPoint, plus a perpendicular
    /// wobble. Nothing about the previous position is carried between steps.
    /// </summary>
    public ZenmevelPoint Sine_OriginPoint;
    public ZenmevelPoint Sine_TargetPoint;
    /// <summary>
    /// Remaining travel distance. Step 1 ends the shot when this reaches zero or less, but only if
    /// the origin's RangeToLiveMultiplier is zero or more; a negative multiplier disables the range
    /// limit.
    /// </summary>
    public float RangeToLive;
    /// <summary>
    /// Time spent stuck to a target. Any value above zero, combined with a positive
    /// ShotSticksForSeconds, puts the shot into the ride-along branch at the top of each step.
    /// </summary>
    public float SecondsStuckToTarget;
    /// <summary>
    /// Grace distance from launch. Step 6 only tests debris once this has dropped to zero or less,
    /// so a shot fired from inside a debris field is not stopped at once.
    /// </summary>
    public float RangeToNotCollideWithDebris;
    
    /// <summary>
    /// Passed to Origin.GetBeamEndpoints to place insta-fire beams when rendering.
    /// </summary>
    public float BeamAngleDegrees; //Beam type

    //For things that let us do arbitrary things for shooting and movement
    public Bullet SpecialBulletLogic;
    /// <summary>
    /// Speed applied along CurrentAngleRadians after the Bullet logic object has run its own step.
    /// It is serialized only when that object is present.
    /// </summary>
    public float SpecialBulletLogicSpeed;

    //for tracking
    public float TimeSinceLastPointLogged = 0f;
    /// <summary>
    /// Three recent positions, with [0] the newest, shifted once per logging interval. A (0,0)
    /// entry is treated as an empty slot by the trail drawing in RenderShot.
    /// </summary>
    public Vector2[] LastPoints = new Vector2[3];
    /// <summary>
    /// With three slots logged every 0.33 seconds, the drawn trail covers roughly the last second
    /// of flight.
    /// </summary>
    private const float PointLoggingInterval = 0.33f;

    /// <summary>
    /// Position snapshot used to derive a display heading for non-homing shots. The counter is set
    /// to 0.01 when a snapshot is taken and then reduced by each step's time. With 0.02-second
    /// steps, a snapshot is taken, the next step drops the counter to -0.01, and the step after
    /// that takes a new snapshot, so the heading reflects about two steps of motion.
    /// </summary>
    private Vector2 oldWorldLocation = default( Vector2 );
    private float timeSinceSetOldWorldLocation = 0f;

    /// <summary>
    /// Shared by every shot and cycled 0, 1, 2 by ShowResultText. Consecutive floating texts from
    /// any shots therefore get different drift speeds.
    /// </summary>
    static int NextResultFloatsTypeIndex = 0;

    /// <summary>
    /// Heading used only for drawing and for debris orientation. Each step copies
    /// CurrentAngleRadians into it, then non-homing shots override it with the direction of actual
    /// travel since the last snapshot.
    /// </summary>
    public double DisplayAngleRadians = -1;

    /// <summary>
    /// A per-shot copy of the type's animator, started on a random frame so that shots of one type
    /// do not animate in lockstep. It stays null when the type has no animator for that side.
    /// </summary>
    public OtherAnimator Animator;

    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom, both of which then choose
    /// the animator. It preloads the type's images so the first draw does not load them.
    /// </summary>
    private Shot( ShotType Type )
    {
        TypeData = Type.GetData();
        PreloadAllImages();
    }
    /// <summary>
    /// A null side counts as hostile, so the shot gets the enemy animator, which matches
    /// GetIsEnemyShot's default. If the chosen animator is missing, Animator stays null and
    /// RenderShot falls back to the single image for the side.
    /// </summary>
    public static Shot Create( ShotType Type, CombatSide Side )
    {
        Shot Shot = new Shot( Type );
        if ( Side == null || Side.GetIsHostileTowardsPlayer() )
        {
            if ( Shot.TypeData.AnimatorToCopy_Enemy != null )
                Shot.Animator = Shot.TypeData.AnimatorToCopy_Enemy.CreateCopyStartingOnRandomFrame();
        }
        else
        {
            if ( Shot.TypeData.AnimatorToCopy_Friend != null )
                Shot.Animator = Shot.TypeData.AnimatorToCopy_Friend.CreateCopyStartingOnRandomFrame();
        }
        return Shot;
    }
    #endregion
    #region Serialization
    /// <summary>
    /// Not written by SerializeTo, so a deserialized shot starts with this set to true.
    /// </summary>
    public bool WasFiredThisTurnNonSim = true; //this lets us know whether to draw ourselves
    /// <summary>
    /// The write order here must match the read order in DeserializeFrom exactly, because the
    /// buffer carries no field names. IsForSendingOverNetwork is only passed on to the Bullet logic
    /// object.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        //Serialize the scalar fields directly
        Buffer.AddItem( (int)this.TypeData.Type );
        // Position is written through the WorldLocation getter and restored through
        // SetWorldLocation, so loading also rebuilds the partition membership.
        Buffer.AddItem( this.WorldLocation.x );
        Buffer.AddItem( this.WorldLocation.y );
        Buffer.AddItem( this.AttackPower );
        Buffer.AddItem( this.RemainingDelayUntilEntersSim );
        Buffer.AddItem( this.ToHitChance );
        Buffer.AddItem( this.HasRolledToHit );
        Buffer.AddItem( this.HasMissed );
        Buffer.AddItem( this.HasDisplayedResult );
        Buffer.AddItem( this.TargetOffsetFromCenter.X );
        Buffer.AddItem( this.TargetOffsetFromCenter.Y );
        Buffer.AddItem( this.OriginOffsetFromCenter.X );
        Buffer.AddItem( this.OriginOffsetFromCenter.Y );
        // The heading is stored as a float, so it loses double precision; the -1 "no heading"
        // marker still survives the round trip.
        Buffer.AddItem( (float)this.CurrentAngleRadians );
        Buffer.AddItem( this.CurrentVector.x );
        Buffer.AddItem( this.CurrentVector.y );
        Buffer.AddItem( this.HasBeenIntercepted );
        Buffer.AddItem( this.TimeAlive );
        Buffer.AddItem( this.LatentBurstAngle );
        Buffer.AddItem( SineMagnitude );
        Buffer.AddItem( Sine_OriginPoint.X );
        Buffer.AddItem( Sine_OriginPoint.Y );
        Buffer.AddItem( Sine_TargetPoint.X );
        Buffer.AddItem( Sine_TargetPoint.Y );
        Buffer.AddItem( this.RangeToLive );
        Buffer.AddItem( this.SecondsStuckToTarget );
        Buffer.AddItem( this.RangeToNotCollideWithDebris );
        Buffer.AddItem( this.BeamAngleDegrees );

        // Trail data is the block that readers check for world version 26 before reading.
        Buffer.AddItem( TimeSinceLastPointLogged );
        Buffer.AddItem( LastPoints[0].x );
        Buffer.AddItem( LastPoints[0].y );
        Buffer.AddItem( LastPoints[1].x );
        Buffer.AddItem( LastPoints[1].y );
        Buffer.AddItem( LastPoints[2].x );
        Buffer.AddItem( LastPoints[2].y );

        //Now the member references by ID
        Buffer.AddItem( this.Target != null );
        if ( Target != null )
            Buffer.AddItem( this.Target.PrimaryKeyID );
        // An origin with no parent ship writes false here, so such a shot loads with Origin left
        // null.
        Buffer.AddItem( this.Origin != null && this.Origin.ParentShip != null );
        if ( Origin != null && Origin.ParentShip != null )
        {
            Buffer.AddItem( this.Origin.ParentShip.PrimaryKeyID );
            // List.IndexOf returns -1 when the system is not in the list. DeserializeFrom ignores
            // negative indices, so in that case the origin is not restored.
            Buffer.AddItem( this.Origin.ParentShip.Systems.IndexOf( this.Origin ) );
        }

        //And the list directly
        Buffer.AddItem( this.ShipIDsAlreadyHit.Count );
        for ( int i = 0; i < this.ShipIDsAlreadyHit.Count; i++ )
            Buffer.AddItem( this.ShipIDsAlreadyHit[i] );

        // Presence flag, then the Bullet's own data, then the speed. DeserializeFrom reads this
        // block only for world version 104 and later.
        Buffer.AddItem( SpecialBulletLogic != null );
        if ( SpecialBulletLogic != null )
        {
            SpecialBulletLogic.SerializeTo( Buffer, IsForSendingOverNetwork );
            Buffer.AddItem( SpecialBulletLogicSpeed );
        }
    }
    /// <summary>
    /// Mirrors SerializeTo field by field, skipping blocks that the saved world version predates.
    /// It calls the private constructor rather than Create, because the animator choice depends on
    /// the origin's side, which is known only after the origin has been resolved near the end.
    /// </summary>
    public static Shot DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        //Deserialize the scalar fields directly
        ShotType Type = (ShotType)InputBuffer.ReadInt32();
        // The type integer is still read, so later reads stay aligned; for worlds below version 20
        // the type is then replaced with BulletSingle.
        if ( (int)DeserializingWorldVersion < 20 )
            Type = ShotType.BulletSingle;

        Shot Shot = new Shot( Type );
        // C# evaluates the two ReadFloat arguments left to right, giving x then y in the written
        // order. SetWorldLocation registers the shot in the current combat's partitioned space, so
        // a combat must be current when shots are loaded.
        Shot.SetWorldLocation( InputBuffer.ReadFloat(), InputBuffer.ReadFloat() );
        Shot.AttackPower = InputBuffer.ReadInt32();
        Shot.RemainingDelayUntilEntersSim = InputBuffer.ReadFloat();
        Shot.ToHitChance = InputBuffer.ReadInt32();
        Shot.HasRolledToHit = InputBuffer.ReadBool();
        Shot.HasMissed = InputBuffer.ReadBool();
        Shot.HasDisplayedResult = InputBuffer.ReadBool();
        Shot.TargetOffsetFromCenter.X = InputBuffer.ReadInt32();
        Shot.TargetOffsetFromCenter.Y = InputBuffer.ReadInt32();
        Shot.OriginOffsetFromCenter.X = InputBuffer.ReadInt32();
        Shot.OriginOffsetFromCenter.Y = InputBuffer.ReadInt32();
        Shot.CurrentAngleRadians = InputBuffer.ReadFloat();
        // Seeding the display heading from the loaded course lets a render before the first step
        // draw the shot facing the right way.
        Shot.DisplayAngleRadians = Shot.CurrentAngleRadians;
        Shot.CurrentVector.x = InputBuffer.ReadFloat();
        Shot.CurrentVector.y = InputBuffer.ReadFloat();
        Shot.HasBeenIntercepted = InputBuffer.ReadBool();
        Shot.TimeAlive = InputBuffer.ReadFloat();
        Shot.LatentBurstAngle = InputBuffer.ReadFloat();
        Shot.SineMagnitude = InputBuffer.ReadFloat();
        Shot.Sine_OriginPoint.X = InputBuffer.ReadInt32();
        Shot.Sine_OriginPoint.Y = InputBuffer.ReadInt32();
        Shot.Sine_TargetPoint.X = InputBuffer.ReadInt32();
        Shot.Sine_TargetPoint.Y = InputBuffer.ReadInt32();
        Shot.RangeToLive = InputBuffer.ReadFloat();
        Shot.SecondsStuckToTarget = InputBuffer.ReadFloat();
        Shot.RangeToNotCollideWithDebris = InputBuffer.ReadFloat();
        Shot.BeamAngleDegrees = InputBuffer.ReadFloat();

        // Worlds older than version 26 carry no trail data, so LastPoints stays all (0,0), which
        // the renderer treats as no trail.
        if ( (int)DeserializingWorldVersion >= 26 )
        {
            Shot.TimeSinceLastPointLogged = InputBuffer.ReadFloat();
            Shot.LastPoints[0].x = InputBuffer.ReadFloat();
            Shot.LastPoints[0].y = InputBuffer.ReadFloat();
            Shot.LastPoints[1].x = InputBuffer.ReadFloat();
            Shot.LastPoints[1].y = InputBuffer.ReadFloat();
            Shot.LastPoints[2].x = InputBuffer.ReadFloat();
            Shot.LastPoints[2].y = InputBuffer.ReadFloat();
        }

        //Now the member references by ID
        if ( InputBuffer.ReadBool() )
        {
            // The ID is read even when it cannot be resolved, to keep the stream aligned; an
            // unresolved ID leaves Target null.
            int ID = InputBuffer.ReadInt32();
            if ( ID >= 0 && Combat != null )
                Shot.Target = Combat.GetShipByID( ID );
        }
        if ( InputBuffer.ReadBool() )
        {
            // Both integers are read before any check, so the stream stays aligned even when the
            // combat or ship cannot be found.
            int OriginShipID = InputBuffer.ReadInt32();
            int OriginSystemIndex = InputBuffer.ReadInt32();
                
            if ( OriginShipID >= 0 && OriginSystemIndex >= 0 && Combat != null )
            {
                Ship OriginShip = Combat.GetShipByID( OriginShipID );
                if ( OriginShip != null )
                    Shot.Origin = OriginShip.GetSystemByIndex( OriginSystemIndex );
            }
        }

        //And the list
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            Shot.ShipIDsAlreadyHit.Add( InputBuffer.ReadInt32() );

        // The Bullet block, with its own serialized state, only exists from world version 104
        // onward.
        if ( (int)DeserializingWorldVersion >= 104 )
        {
            if ( InputBuffer.ReadBool() )
            {
                Shot.SpecialBulletLogic = Bullet.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
                Shot.SpecialBulletLogicSpeed = InputBuffer.ReadFloat();
            }
        }

        // Same rule as Create: a missing origin, parent ship or side counts as hostile and picks
        // the enemy animator.
        if ( Shot.Origin == null ||
            Shot.Origin.ParentShip == null ||
            Shot.Origin.ParentShip.Side == null ||
            Shot.Origin.ParentShip.Side.GetIsHostileTowardsPlayer() )
        {
            if ( Shot.TypeData.AnimatorToCopy_Enemy != null )
                Shot.Animator = Shot.TypeData.AnimatorToCopy_Enemy.CreateCopyStartingOnRandomFrame();
        }
        else
        {
            if ( Shot.TypeData.AnimatorToCopy_Friend != null )
                Shot.Animator = Shot.TypeData.AnimatorToCopy_Friend.CreateCopyStartingOnRandomFrame();
        }
        return Shot;
    }
    /// <summary>
    /// Defaults to true and returns false only when an origin with a parent ship is on a side not
    /// hostile toward the player. A shot whose origin could not be restored is therefore drawn and
    /// sounded as an enemy shot.
    /// </summary>
    public bool GetIsEnemyShot()
    {
        bool IsEnemyShot = true;
        if ( this.Origin != null && this.Origin.ParentShip != null &&
            !this.Origin.ParentShip.Side.GetIsHostileTowardsPlayer() )
            IsEnemyShot = false;
        return IsEnemyShot;
    }
    #endregion

    /// <summary>
    /// Delegates to the type data, so every shot of a type shares one preload.
    /// </summary>
    public void PreloadAllImages()
    {
        this.TypeData.PreloadAllImages();
    }

    /// <summary>
    /// Draws nothing during the launch delay. Otherwise it picks the sprite by side, or the
    /// animator's current frame when one exists, and enlarges shots when zoomed out. Between turns
    /// it dims friendly shots and draws recent-path trails behind enemy ones. It then draws either
    /// a beam between the origin's endpoints or a rotated sprite.
    /// </summary>
    public void RenderShot( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
    {
        if ( this.RemainingDelayUntilEntersSim > 0f )
            return;

        Color Diffuse = ColorMath.White;
        bool EnemyShot = this.GetIsEnemyShot();
        IGameImage Image = EnemyShot ? this.TypeData.SingleImage_Enemy : this.TypeData.SingleImage_Friend;
        if ( this.Animator != null )
            Image = this.Animator.Image;
        // Both the type images and the animator frame can be absent; the shot is then simply not
        // drawn.
        if ( Image == null ) return;

        // Boosts sprite size as zoom falls below 1 so shots stay visible. At zoom 0.5,
        // effectiveScale becomes 1.5, so the on-screen size is 1.5 × 0.5 = 0.75 instead of 0.5.
        float effectiveScale = 1.0f;
        if ( Game.Instance.Zoom < 1.0f )
        {
            effectiveScale += (1.0f - Game.Instance.Zoom) * 1.0f;
            float totalScale = effectiveScale * Game.Instance.Zoom;
            if ( totalScale > 1.0f )
            {
                R.SkipRenderScaleForActualScale = true;
                effectiveScale = 1.0f;
            }
        }

        // Holds once the current turn's action display time has run out, movement for the next
        // turn has not yet been set, and a player ship exists. In that window friendly shots are
        // dimmed and enemy shots show where they have been heading.
        if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f
            && !World.Instance.CurrentCombat.NextTurn_HasSetMovement 
            && World.Instance.CurrentCombat.PlayerShip != null )
        {
            if ( !EnemyShot )
                Diffuse = ColorMath.DarkerGray;

            if ( EnemyShot )
            {
                //trail markers
                if ( !this.TypeData.UsesInstaFireAnimation && ( this.LastPoints[0].x != 0 || this.LastPoints[0].y != 0 ) )
                {
                    // Draws a chain of segments from the current position to LastPoints[0], then
                    // to [1], then to [2], skipping empty slots. Each segment uses the
                    // BulletAngleDisplay type's friendly animator image, so that type must define
                    // one.
                    Vector2 LastPoint = this.WorldLocation;
                    for ( int i = 0; i < this.LastPoints.Length; i++ )
                    {
                        Vector2 ThisPoint = this.LastPoints[i];
                        if ( ThisPoint.x== 0 && ThisPoint.y == 0 )
                        {
                            //do nothing
                        }
                        else
                        {
                            DrawBeam( R, LastPoint, ThisPoint, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.WhiteQuarterA, ShotType.BulletAngleDisplay, effectiveScale, ShotType.BulletAngleDisplay.GetData().AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted );
                            LastPoint = ThisPoint;
                        }
                    }
                }
            }
        }


        // Insta-fire beams are drawn between the endpoints that the firing system reports for
        // BeamAngleDegrees, using this shot's animator frame. Such types therefore need an
        // animator for the firing side. The dimmed Diffuse from the between-turns window applies
        // here too.
        if ( this.TypeData.UsesInstaFireAnimation )
        {
            if ( this.Origin != null && ( this.Origin.ParentShip != World.Instance.CurrentCombat.PlayerShip ||
                World.Instance.CurrentCombat.GetCombatConclusion() == ContractConclusionType.NotConcluded ) ) //don't want to blot out the final message
            {

                ZenmevelPoint Point1;
                ZenmevelPoint Point2;
                this.Origin.GetBeamEndpoints( this.BeamAngleDegrees, out Point1, out Point2 );
                DrawBeam( R, Point1.ToVector2(), Point2.ToVector2(), ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, Diffuse, this.TypeData.Type, 1.0f, this.Animator.Image, DrawLayer.Combat_ShotsUnsorted );
            }
        }
        else
        {
            // A negative x position is treated as not placed, so the sprite is skipped.
            if ( this.WorldLocation.x < 0 )
                return;

            // Converts the stored radians to sprite degrees, with the same +90 shift and wrap as
            // GetAngleTo.
            float angle = GetCurrenAngleForDisplay();

            R.DrawImageScaled( Image, Mathf.RoundToInt( this.WorldLocation.x ), Mathf.RoundToInt( this.WorldLocation.y ),
                Diffuse, ShaderType.Normal, angle, 0, effectiveScale,
                false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_ShotsUnsorted );
        }

        // Resets the renderer flag possibly set above, so it does not carry over to later draws.
        R.SkipRenderScaleForActualScale = false;
    }
    /// <summary>
    /// Empty; the animator is advanced inside DoShotStepLogic instead.
    /// </summary>
    public void UpdateNonFixedAnimations()
    {
    }
    /// <summary>
    /// Passes a hue of -1, which selects the plain additive shader in the main overload.
    /// </summary>
    public static void DrawBeam( UnityRenderer R, Vector2 OriginPoint, Vector2 TargetPoint, ZenmevelPoint OriginOffsetFromCenter, ZenmevelPoint TargetOffsetFromCenter, Color Diffuse, ShotType ShotType, float effectiveScale, IGameImage ImageToDraw, DrawLayer Layer )
    {
        DrawBeam( R, OriginPoint, TargetPoint, OriginOffsetFromCenter, TargetOffsetFromCenter, Diffuse, ShotType, effectiveScale, ImageToDraw, -1, Layer );
    }
    /// <summary>
    /// Draws an additive line from origin to target, each shifted by its offset. Thickness scales
    /// with how far the raw origin sits from the target compared with the offset origin, plus 0.1,
    /// capped at 1. For example, offset origin 100 units away and raw origin 50 gives 0.5 + 0.1 =
    /// 0.6. With zero offsets, as all calls in this class use, the ratio is 1 and thickness is
    /// full.
    /// </summary>
    public static void DrawBeam( UnityRenderer R, Vector2 OriginPoint, Vector2 TargetPoint, ZenmevelPoint OriginOffsetFromCenter, ZenmevelPoint TargetOffsetFromCenter, Color Diffuse, ShotType ShotType, float effectiveScale, IGameImage ImageToDraw, float HSV, DrawLayer Layer )
    {
        ZenmevelPoint OriginPointAsPoint = OriginPoint.ToZenmevelPoint();
        OriginPointAsPoint.X += OriginOffsetFromCenter.X;
        OriginPointAsPoint.Y += OriginOffsetFromCenter.Y;
        Vector2 TargetPointWithOffsetAsOriginal = TargetPoint;
        TargetPointWithOffsetAsOriginal.x += TargetOffsetFromCenter.X;
        TargetPointWithOffsetAsOriginal.y += TargetOffsetFromCenter.Y;
        ZenmevelPoint TargetPointAsPoint = TargetPointWithOffsetAsOriginal.ToZenmevelPoint();
        float DistanceBetweenOriginAndTarget = Mat.ApproxDistanceBetweenPointsFast( OriginPointAsPoint, TargetPointAsPoint, -1 );
        float CurrentDistanceToTarget = Mat.ApproxDistanceBetweenPointsFast( OriginPoint.ToZenmevelPoint(), TargetPointAsPoint, -1 );
        float howFarAlongThrough;
        // Coincident endpoints would divide by zero, so full thickness is used instead.
        if ( DistanceBetweenOriginAndTarget == 0 )
            howFarAlongThrough = 1.0f;
        else
            howFarAlongThrough = CurrentDistanceToTarget / DistanceBetweenOriginAndTarget;
        float thickness_multiplier = 0.1f + howFarAlongThrough;
        if ( thickness_multiplier > 1.0f )
            thickness_multiplier = 1.0f;

        if ( OriginPointAsPoint.Y == TargetPointAsPoint.Y )
            OriginPointAsPoint.Y--; //stop it from colliding with itself if it's already right on the beam's line, so we don't get a dead beam line

        ShotTypeData TypeData = ShotType.GetData();
        // Base thickness comes from the sprite height scaled by the ratio above, the type's beam
        // width multiplier and the zoom scale.
        float final_thickness = ImageToDraw.SpriteHeight * thickness_multiplier * TypeData.BeamWidthMultiplier * effectiveScale;

        // A positive hue value switches to the HSV additive shader with that hue shift; otherwise
        // plain additive is used. The renderer flags set here are cleared again at the end so
        // later draws are unaffected.
        R.NextHueShift = HSV;
        ShaderType chosenType = HSV > 0 ? ShaderType.HSVAdditive : ShaderType.Additive;
        R.DoNotCareAboutFullThickness = true;
        R.DrawLineAngled( OriginPointAsPoint.X, OriginPointAsPoint.Y,
                TargetPointAsPoint.X,
                TargetPointAsPoint.Y,
            ZenmevelLineType.Normal,
            final_thickness,
            Diffuse,
            chosenType,
            ImageToDraw, 0f, 0f, UVUseType.ExtendedStretched,
            DrawIn.GameUnits, true, true, AnchorLocation.Length, Layer );
        // Types with both pulse settings above zero get a second, pulsing line drawn over the
        // first. Its scale swings by sin(time × speed) × ScaleExtra; with effectiveScale 1 and
        // ScaleExtra 0.3, it oscillates between 0.7 and 1.3 times the base thickness.
        if ( ShotType.GetData().ScaleExtraDeltaSpeed > 0 && ShotType.GetData().ScaleExtra > 0 )
        {
            final_thickness = ImageToDraw.SpriteHeight * thickness_multiplier * TypeData.BeamWidthMultiplier * ( effectiveScale + ( Mathf.Sin( Time.time * ShotType.GetData().ScaleExtraDeltaSpeed ) * ShotType.GetData().ScaleExtra ) );
            R.DrawLineAngled( OriginPointAsPoint.X, OriginPointAsPoint.Y,
                TargetPointAsPoint.X,
                TargetPointAsPoint.Y,
                ZenmevelLineType.Normal,
                final_thickness,
                Diffuse,
                chosenType,
                ImageToDraw, 0f, 0f, UVUseType.ExtendedStretched,
                DrawIn.GameUnits, true, true, AnchorLocation.Length, Layer );
        }
        R.DoNotCareAboutFullThickness = false;
    }
    /// <summary>
    /// Returns degrees from the shot to the point plus the target offset, shifted by +90 and
    /// wrapped once in each direction. A raw angle of 300 becomes 390 and then 30; a raw angle of
    /// -120 becomes -30 and then 330.
    /// </summary>
    public float GetAngleTo( Vector2 Point )
    {
        Vector2 pointWithOffset = Point;
        pointWithOffset.x += this.TargetOffsetFromCenter.X;
        pointWithOffset.y += this.TargetOffsetFromCenter.Y;

        float Angle = 90f + (float)Mat.AngleBetweenPointsDegreesDouble( WorldLocation.x, WorldLocation.y, pointWithOffset.x, pointWithOffset.y );
        if ( Angle > 360 )
            Angle -= 360;
        if ( Angle < 0 )
            Angle += 360;
        return Angle;
    }
    /// <summary>
    /// Same +90 shift and wrap as GetAngleTo, applied to the display heading. The unset value of -1
    /// radians, about -57.3 degrees, comes out as about 32.7.
    /// </summary>
    public float GetCurrenAngleForDisplay()
    {
        float Angle = 90f + (float)Mat.RadiansToDegrees( (float) this.DisplayAngleRadians );
        if ( Angle > 360 )
            Angle -= 360;
        if ( Angle < 0 )
            Angle += 360;
        return Angle;
    }
    /// <summary>
    /// Callers here always pass false, taking the fast approximate distance; true selects the exact
    /// integer distance.
    /// </summary>
    public int GetDistanceTo( Vector2 OtherPointAsVector, bool ForbidApproximations )
    {
        ZenmevelPoint Point1 = this.WorldLocation.ToZenmevelPoint();
        ZenmevelPoint Point2 = OtherPointAsVector.ToZenmevelPoint();

        if ( !ForbidApproximations )
            return Mat.ApproxDistanceBetweenPointsFast( Point1, Point2 );
        else
            return Mat.DistanceBetweenPoints( Point1, Point2 );
    }
    /// <summary>
    /// Does nothing when the damage-number setting is off. Successive texts, from any shot, drift
    /// at -10, then 10, then 2, then repeat, so numbers spawned together spread apart.
    /// </summary>
    public void ShowResultText( Vector2 Point, string text, Color textColor )
    {
        if ( !Game.Instance.GameSettings.ShowDamageNumbers )
            return;
        float moveSpeed;
        // The default label shares case 0, so an out-of-range index behaves like 0.
        switch ( NextResultFloatsTypeIndex )
        {
            default:
            case 0:
                moveSpeed = -10;
                break;
            case 1:
                moveSpeed = 10;
                break;
            case 2:
                moveSpeed = 2;
                break;
        }

        NextResultFloatsTypeIndex++;
        if ( NextResultFloatsTypeIndex > 2 )
            NextResultFloatsTypeIndex = 0;

        Game.Instance.AddNonSimFloatingText( text, Point.ToZenmevelPoint(), BitmapFontType.ZektonWhiteBold, 14, moveSpeed, 4f, textColor, DrawLayer.NonSimFloatingTextUnsorted, DrawIn.GameUnits );
    }
    /// <summary>
    /// Leaves a debris sprite matching what was drawn: the animator's current frame if there is
    /// one, otherwise the single image for the side. It uses the display heading so the debris
    /// faces the same way.
    /// </summary>
    public void DoEndOfLifeShotDebrisDrop()
    {
        Game Game = Game.Instance;
        ZenmevelPoint WhereToDrop = this.WorldLocation.ToZenmevelPoint();
        IGameImage image = null;
        if ( Animator != null )
            image = Animator.Image;
        else if ( !GetIsEnemyShot() )
            image = TypeData.SingleImage_Friend;
        else
            image = TypeData.SingleImage_Enemy;
        Game.DoStandardDebrisDrop( WhereToDrop, image, false, true, false, GetCurrenAngleForDisplay() );
    }
    /// <summary>
    /// Advances the shot by one simulation step and returns true when it should be removed. It
    /// checks, in order: interception, being stuck to a target, the launch delay, planetary
    /// bombing, and range or lifetime expiry. Then it moves the shot and tests contact with ships,
    /// other shots and debris. Every branch that returns true drops debris or detonates first,
    /// except a stopping ship hit, which has already applied its damage in CheckForCollision.
    /// </summary>
    public bool DoShotStepLogic( float EffectiveDeltaTime )
    {

        #region Output
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Prefix" );
        #endregion

        // Insta-fire beams keep their target; moving shots drop a target that has been destroyed
        // or whose side is no longer hostile to the firer's side.
        if ( !this.TypeData.UsesInstaFireAnimation )
        {
            if ( this.Target != null )
            {
                if ( Target.GetHasBeenDestroyed() )
                    Target = null;
                else if ( !this.Origin.ParentShip.Side.GetIsHostileTowards( Target.Side ) )
                    Target = null;
            }
        }

        if ( this.HasBeenIntercepted )
        {
            #region Output
            if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Prefix" );
            #endregion

            this.DoEndOfLifeShotDebrisDrop();

            return true;
        }
        else if ( Origin.TypeData.ShotSticksForSeconds > 0 && SecondsStuckToTarget > 0 )
        {
            // The target is looked up again by ID in the combat, so a ship that has left the
            // combat counts as gone, and the shot detonates where it is.
            if ( this.Target == null || Combat.GetShipByID( this.Target.PrimaryKeyID ) == null )
            {
                DoAOEDetonation(); //target died before we hit them!
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Prefix" );
                #endregion
                return true; //get rid of us
            }
            else
            {
                this.SetWorldLocation( this.Target.WorldLocation ); //stuck shots ride along on their target
                // CheckForCollision keeps accumulating stuck time and returns true once
                // ShotSticksForSeconds is reached, at which point it also applies the hit. With 3
                // seconds to stick and 0.5-second steps, a target with no shields takes six
                // contact steps; a target with shields up completes the stick at once.
                bool finishedStick = CheckForCollision( this.Target, EffectiveDeltaTime );
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Prefix" );
                #endregion
                return finishedStick; //we're in that stasis thing
            }
        }
        #region Output
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Prefix" );
        #endregion

        #region Output
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Stage1" );
        #endregion

        // Refreshes the heading snapshot when the countdown has run out; see the field comment for
        // the timing.
        if ( timeSinceSetOldWorldLocation <= 0 )
        {
            oldWorldLocation = WorldLocation;
            timeSinceSetOldWorldLocation = 0.01f;
        }
        else
            timeSinceSetOldWorldLocation -= EffectiveDeltaTime;

        // The animator runs on the game's own delta time rather than EffectiveDeltaTime.
        if ( Animator != null )
            Animator.UpdateNonSim( World.Instance.GetGameDeltaTime( false ) );

        // Subtracting the interval instead of zeroing it keeps the remainder. With 0.2-second
        // steps the timer goes 0.2, then 0.4 (log, leaving 0.07), then 0.27, then 0.47 (log,
        // leaving 0.14).
        TimeSinceLastPointLogged += EffectiveDeltaTime;
        if ( TimeSinceLastPointLogged >= PointLoggingInterval )
        {
            TimeSinceLastPointLogged -= PointLoggingInterval;
            LastPoints[2] = LastPoints[1];
            LastPoints[1] = LastPoints[0];
            LastPoints[0] = WorldLocation;
        }

        // Ageing happens before the delay check, so time spent waiting to launch counts toward
        // TimeToLive.
        TimeAlive += EffectiveDeltaTime;

        float runningTimePool = EffectiveDeltaTime;

        //STEP 0: See if we should be held back for later
        if ( this.RemainingDelayUntilEntersSim > 0 )
        {
            this.SetWorldLocation( this.Origin.ParentShip.WorldLocation.x + this.OriginOffsetFromCenter.X, 
                this.Origin.ParentShip.WorldLocation.y + this.OriginOffsetFromCenter.Y );
            // The delay uses at most this step's time. A delay of 0.3 with a 0.5-second step
            // leaves 0 delay and 0.2 in the pool.
            float useFromPool = this.RemainingDelayUntilEntersSim;
            if ( useFromPool > runningTimePool )
                useFromPool = runningTimePool;
            this.RemainingDelayUntilEntersSim -= useFromPool;
            runningTimePool -= useFromPool;
        }

        //STEP 0.5: if it's a planetary bombardment weapon, special logic applies
        if ( this.Origin.TypeData.IsPlanetaryBombingWeapon )
        {
            if ( this.TimeAlive > 2 && !Game.Instance.ViewportRectangle.ContainsPoint( this.WorldLocation ) )
            {
                int killed = Combat.RelatedContract.ParentNode.KillPopulation( 6, false, true, true, true );
                if ( killed > 0 )
                    Contract.AddConsequence( ConsequenceType.PopulationKilled, false, Combat.RelatedContract.ParentNode.Owner.NamePlural,
                        killed.ToString() );
                // The building roll succeeds when a draw from 0 to 149 is at or below the rounded
                // threshold. With a protection multiplier of 0.5 the threshold is 100, so 101 of
                // 150 draws succeed. The influence shift is 3, or 13 when a building was
                // destroyed.
                int forDestroyingBuilding = Mathf.RoundToInt( 200 * Combat.RelatedContract.ParentNode.GetAntiBombingProtectionMultiplier_Buildings() );
                int chance = 3;
                if ( World.Instance.CombatRandom.Next( 0, 150 ) <= forDestroyingBuilding )
                {
                    Combat.RelatedContract.ParentNode.DestroyRandomBuilding();
                    chance += 10;
                }
                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.BombedUsFromOrbit, chance, false );
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Stage1" );
                #endregion
                this.DoEndOfLifeShotDebrisDrop();
                return true;
            }
        }

        //STEP 1: Check to see our range is over or our life is over
        if ( ( this.Origin.TypeData.RangeToLiveMultiplier >= 0 && RangeToLive <= 0 ) ||
            TimeAlive >= this.Origin.TypeData.TimeToLive )
        {
            this.DoEndOfLifeShotDebrisDrop();
            this.DoAOEDetonation();
            #region Output
            if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Stage1" );
            #endregion
            return true;
        }

        #region Output
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Stage1" );
        #endregion

        //STEP 2: Movement
        if ( this.TypeData.UsesInstaFireAnimation )
        {
            if ( TimeAlive > 0.5f )
            {

                //this guy doesn't move ever, and doesn't collide, doesn't affect anything
                //he just exists as a tether bridging between his parent ship and his target!

                return true;
            }
        }
        else
        {

            // Any non-null ShotSineMagnitude on the origin selects the sine path. The wobble is
            // sin(2 × TimeAlive) × SineMagnitude at right angles to the line from Sine_OriginPoint
            // to Sine_TargetPoint, so it repeats every π seconds and peaks at TimeAlive = π/4.
            if ( this.Origin.TypeData.ShotSineMagnitude != null )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Sine" );
                #endregion

                //Sine messes up our movements, and thus any sense of an angle, currently. So we basically just presume
                //this is a constant-flight-angle-straight-line thing
                double AngleFromStartingPointToTargetPostSine = Mat.AngleBetweenPointsDegreesDouble( Sine_OriginPoint, Sine_TargetPoint );
                double howFarDoesLinearMovementGo = TimeAlive * this.Origin.GetShotSpeed();

                double x = Math.Cos( Mat.DegreesToRadiansD( AngleFromStartingPointToTargetPostSine ) ) * howFarDoesLinearMovementGo;
                double y = Math.Sin( Mat.DegreesToRadiansD( AngleFromStartingPointToTargetPostSine ) ) * howFarDoesLinearMovementGo;

                //Contrasting our alive-time based linear positioning, we separately position our sine offset
                //We do this by way of a 90 degree angle from the linear angle
                //Make sure to evaluate that perpendicularness using the safe angle add function
                double perpendicularToPostSineTargetAngle = Mat.SafeAngleAddDegrees( AngleFromStartingPointToTargetPostSine, 90 );
                double sineXDirectionality = Math.Cos( Mat.DegreesToRadiansD( perpendicularToPostSineTargetAngle ) ) * Math.Sin( (double)( TimeAlive * 2 ) ) *
                    SineMagnitude;
                double sineYDirectionality = Math.Sin( Mat.DegreesToRadiansD( perpendicularToPostSineTargetAngle ) ) * Math.Sin( (double)( TimeAlive * 2 ) ) *
                    SineMagnitude;

                this.SetWorldLocation( (float)( this.Sine_OriginPoint.X + x + sineXDirectionality ),
                    (float)( this.Sine_OriginPoint.Y + y + sineYDirectionality ) );

                // The heading and velocity follow the straight line only, ignoring the wobble.
                // Non-homing types then get their display heading from the actual motion further
                // down.
                this.CurrentAngleRadians = Mat.DegreesToRadiansD( AngleFromStartingPointToTargetPostSine );

                CurrentVector.x = (float)( Math.Cos( CurrentAngleRadians ) * this.Origin.GetShotSpeed() );
                CurrentVector.y = (float)( Math.Sin( CurrentAngleRadians ) * this.Origin.GetShotSpeed() );

                this.RangeToLive -= (float)howFarDoesLinearMovementGo;
                this.RangeToNotCollideWithDebris -= (float)howFarDoesLinearMovementGo;
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Sine" );
                #endregion
            }
            else if ( this.SpecialBulletLogic != null )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:SpecialBulletLogic" );
                #endregion
                // The Bullet object runs first and can request deletion. CurrentAngleRadians is
                // read after its step, so a heading it sets takes effect in this step's movement.
                this.SpecialBulletLogic.DoShotStep( this, EffectiveDeltaTime, out var needsDelete );
                double AngleFromOldPoint = CurrentAngleRadians;
                double howFarDoesLinearMovementGo = EffectiveDeltaTime * this.SpecialBulletLogicSpeed;

                double cosOfAngle = Math.Cos( AngleFromOldPoint );
                double sinOfAngle = Math.Sin( AngleFromOldPoint );
                double x = cosOfAngle * howFarDoesLinearMovementGo;
                double y = sinOfAngle * howFarDoesLinearMovementGo;

                this.SetWorldLocation( (float)( WorldLocation.x + x ),
                    (float)( WorldLocation.y + y ) );

                CurrentVector.x = (float)(cosOfAngle * this.SpecialBulletLogicSpeed);
                CurrentVector.y = (float)(sinOfAngle * this.SpecialBulletLogicSpeed);

                this.RangeToNotCollideWithDebris -= (float)howFarDoesLinearMovementGo;
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:SpecialBulletLogic" );
                #endregion
                // Deletion is honoured only after the movement above has been applied.
                if ( needsDelete )
                {
                    this.DoEndOfLifeShotDebrisDrop();
                    return true;
                }
            }
            else
            {
                //Doing standard non-sine movement

                //not sine, so just do whatever we normally do
                if ( this.LatentBurstAngle != 0 && TimeAlive >= this.Origin.TypeData.TimeUntilBurstPattern )
                {
                    this.CurrentAngleRadians = Mat.SafeAngleAddRadians( CurrentAngleRadians, this.LatentBurstAngle );
                    this.LatentBurstAngle = 0;
                }

                #region Get Target Point and Vector
                // A cloaking target is dropped, which makes homing shots look for a new one just
                // below.
                if ( this.Target != null && this.Target.CloakingType == CloakingType.Cloaking )
                    this.Target = null;
                // Homing, non-intercepting shots with no target ask the firing system for a new
                // one. If none is found the shot ends as a miss. Shots that cannot home and
                // interceptors keep a null target here.
                if ( !this.Origin.GetCannotHomeOnTarget() && !this.Origin.TypeData.InterceptsOtherShots )
                {
                    if ( this.Target == null )
                    {
                        #region Output
                        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Lost Target, reaquisition check" );
                        #endregion
                        this.Target = this.Origin.FindTarget( null, false, false );
                        #region Output
                        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Lost Target, reaquisition check" );
                        #endregion
                        if ( Target == null )
                        {
                            this.DoEndOfLifeShotDebrisDrop();
                            return true; //missed!
                        }
                    } //else we are targeting our current target
                }

                Vector2 PointToTargetBecausePlanningForwardInTime;
                Vector2 vectorToUseForPlanningForwardInTime;

                // Interceptors aim at the nearest shot from a side hostile to theirs, searching
                // every shot in the combat. On equal distance the earlier shot in the list is
                // kept. With no hostile shot left, the interceptor ends.
                if ( this.Origin.TypeData.InterceptsOtherShots )
                {
                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:InterceptsOtherShots seeking" );
                    #endregion
                    Shot closestOtherShot = null;
                    int closestDistance = 0;

                    for ( int i = 0; i < Combat.Shots.Count; i++ )
                    {
                        Shot OtherShot = Combat.Shots[i];
                        if ( !OtherShot.Origin.ParentShip.Side.GetIsHostileTowards( this.Origin.ParentShip.Side ) )
                            continue;
                        int distanceToThis = OtherShot.GetDistanceTo( this.WorldLocation, false );
                        if ( closestOtherShot != null && closestDistance <= distanceToThis )
                            continue;
                        closestOtherShot = OtherShot;
                        closestDistance = distanceToThis;
                    }

                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots seeking" );
                    #endregion

                    if ( closestOtherShot != null )
                    {
                        PointToTargetBecausePlanningForwardInTime = closestOtherShot.WorldLocation;
                        vectorToUseForPlanningForwardInTime = closestOtherShot.CurrentVector;
                    }
                    else
                    {
                        this.DoEndOfLifeShotDebrisDrop();
                        return true;
                    }
                }
                else
                {
                    // A shot without a target aims at the world origin with no lead. This only
                    // matters if it cannot home and has no heading yet, since the branch below
                    // otherwise flies it straight.
                    if ( this.Target != null )
                    {
                        PointToTargetBecausePlanningForwardInTime = this.Target.WorldLocation;
                        vectorToUseForPlanningForwardInTime = this.Target.CurrentVector;
                    }
                    else
                    {
                        PointToTargetBecausePlanningForwardInTime = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                        vectorToUseForPlanningForwardInTime = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                    }
                }
                // The offset is applied to whichever point was chosen, including the world-origin
                // fallback.
                Vector2 PointToTarget = PointToTargetBecausePlanningForwardInTime;
                PointToTarget.x += this.TargetOffsetFromCenter.X;
                PointToTarget.y += this.TargetOffsetFromCenter.Y;

                #endregion


                double travelSpeed = this.Origin.GetShotSpeed();
                //Check who we're stuck to, if it's sticky! for AoE effects
                bool checkForCollisionAndSimpleFlight = true;
                // If this step's travel would reach a target not yet hit, the shot jumps straight
                // onto the aim point and skips normal flight, so the collision test below
                // registers the hit. At speed 300 and 0.1-second steps it moves 30 units, so a
                // target 25 units away is reached this step. The jump leaves CurrentVector and
                // RangeToLive unchanged.
                if ( this.Target != null && !this.ShipIDsAlreadyHit.Contains( Target.PrimaryKeyID ) )
                {
                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Check For Collision with target" );
                    #endregion
                    int distanceToTarget = this.GetDistanceTo( Target.WorldLocation, false );
                    double distanceWeDid = travelSpeed * EffectiveDeltaTime;
                    double shipActualDistance = distanceToTarget;
                    if ( distanceWeDid >= shipActualDistance )
                    {
                        this.SetWorldLocation( PointToTarget ); //jump right to them
                        checkForCollisionAndSimpleFlight = false;
                    }
                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Check For Collision with target" );
                    #endregion
                }
                if ( checkForCollisionAndSimpleFlight )
                {
                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:If No Collision, try to make progress towards it" );
                    #endregion
                    double distanceWeDid = travelSpeed * EffectiveDeltaTime;

                    //if we don't have a target to track, but we do have a starting angle, fly in that line
                    //so let's grab the useful, shortest angle we can to go in there
                    double AngleToMoveAtRadians;
                    // A shot that cannot home and already has a heading keeps flying along it,
                    // ignoring the target.
                    if ( this.Origin.GetCannotHomeOnTarget() && CurrentAngleRadians >= 0 )
                    {
                        AngleToMoveAtRadians = CurrentAngleRadians;
                    }
                    else
                    {
                        bool noCoursePossible;
                        // The returned vector is a velocity at this shot's speed pointing along
                        // the intercept course. Adding it to the position gives an aim point one
                        // second ahead on that course; when no course exists, the plain target
                        // point is kept.
                        Vector2 resultVector = CalculateInterceptCourse( PointToTarget, vectorToUseForPlanningForwardInTime,
                            this.WorldLocation, (float)travelSpeed, out noCoursePossible );

                        //If there's no real way to intercept, default to direct flight
                        if ( !noCoursePossible )
                            PointToTarget = this.WorldLocation + resultVector;

                        float MaxAngularVelocityMultiplierWeShouldUse = 1;

                        double angleToTargetWithOffset = Mat.AngleBetweenPointsRadiansDouble( (double)WorldLocation.x, (double)WorldLocation.y, (double)PointToTarget.x, (double)PointToTarget.y );

                        //Then, determine what angle we want to be at right now, through a gradual-path-correcting sort of way
                        //if we don't have an existing angle, default to the standard angle
                        if ( this.CurrentAngleRadians < 0 )
                        {
                            AngleToMoveAtRadians = Mat.SetAngleAndEnsureWithinRange( angleToTargetWithOffset, Mat.TwoPID );
                        }
                        else
                        {
                            double MaxAngle = Mat.TwoPID;

                            //find the angle change we want to do
                            double angleDifferenceRight;
                            double angleDifferenceLeft;
                            // Both arcs are measured in [0, 2π). With a heading of 0.2 and a
                            // target angle of 6.0, the right arc is 5.8 and the left is 0.2 + (2π
                            // - 6.0) ≈ 0.483. useLeft is then false, so the left arc is chosen and
                            // later negated.
                            if ( CurrentAngleRadians <= angleToTargetWithOffset )
                                angleDifferenceRight = angleToTargetWithOffset - CurrentAngleRadians;
                            else
                                angleDifferenceRight = ( MaxAngle - CurrentAngleRadians ) + angleToTargetWithOffset;

                            if ( CurrentAngleRadians >= angleToTargetWithOffset )
                                angleDifferenceLeft = CurrentAngleRadians - angleToTargetWithOffset;
                            else
                                angleDifferenceLeft = CurrentAngleRadians + ( MaxAngle - angleToTargetWithOffset );

                            bool useLeft = angleDifferenceRight <= angleDifferenceLeft;
                            double changeWeWantToMake = useLeft ? angleDifferenceRight : angleDifferenceLeft;

                            //we presume we can make the full change we want
                            double actualAllowableChangeThisTurn = ( TypeData.MaxAngularVelocityRadiansPerSecond * EffectiveDeltaTime * MaxAngularVelocityMultiplierWeShouldUse );
                            double actualChangeToMake = changeWeWantToMake;

                            //but if we can't, we can't, so we get as much of the preferred angle change as possible
                            if ( actualChangeToMake >= 0 )
                            {
                                if ( actualChangeToMake > actualAllowableChangeThisTurn )
                                    actualChangeToMake = actualAllowableChangeThisTurn;
                            }
                            else
                            {
                                if ( -actualChangeToMake > actualAllowableChangeThisTurn )
                                    actualChangeToMake = -actualAllowableChangeThisTurn;
                            }

                            if ( !useLeft )
                                actualChangeToMake = -actualChangeToMake;

                            // Adding the signed change can step past 0 or 2π, so the result is
                            // wrapped back into range.
                            AngleToMoveAtRadians = Mat.SetAngleAndEnsureWithinRange( CurrentAngleRadians + actualChangeToMake, MaxAngle );

                            // Speed drops with the wanted turn, not the capped one. Any turn of
                            // π/2 or more moves at 0.25 speed; a wanted turn of π/4 gives 1 - 0.75
                            // × 0.5 = 0.625.
                            double actualAngleChange = Math.Abs( changeWeWantToMake );
                            double speedMultiplierBecauseTurning;
                            double maximumSlowAmount = 0.25;

                            if ( actualAngleChange >= Mat.PID / 2 )
                                speedMultiplierBecauseTurning = maximumSlowAmount;
                            else if ( actualAngleChange <= 0 )
                                speedMultiplierBecauseTurning = 1;
                            else
                                speedMultiplierBecauseTurning = (float)( 1 - ( ( 1 - maximumSlowAmount ) * ( actualAngleChange / ( Mat.PID / 2 ) ) ) );
                            distanceWeDid = distanceWeDid * speedMultiplierBecauseTurning;
                        }
                    }
                    double change_x = Math.Cos( AngleToMoveAtRadians ) * distanceWeDid;
                    double change_y = Math.Sin( AngleToMoveAtRadians ) * distanceWeDid;

                    CurrentAngleRadians = AngleToMoveAtRadians;
                    this.SetWorldLocation( this.WorldLocation.x + (float)change_x,
                        this.WorldLocation.y + (float)change_y );
                    // Velocity is this step's displacement divided by its time, so slowed turning
                    // also shows up in CurrentVector.
                    CurrentVector.x = (float)change_x / EffectiveDeltaTime;
                    CurrentVector.y = (float)change_y / EffectiveDeltaTime;

                    this.EmitOnMovementParticleEffects();
                    this.RangeToLive -= (float)distanceWeDid;
                    this.RangeToNotCollideWithDebris -= ( float ) distanceWeDid;

                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:If No Collision, try to make progress towards it" );
                    #endregion
                }
            }

            // Every moving branch ends here, so the display heading is refreshed even when the
            // shot did not move.
            DisplayAngleRadians = CurrentAngleRadians;

            // For non-homing shots, the heading is taken from the actual travel since the
            // snapshot, which follows sine wobble and Bullet-driven motion. It is skipped when the
            // shot has not moved, since the angle between identical points has no meaning.
            if ( !this.TypeData.IsHoming && oldWorldLocation != WorldLocation )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:DisplayAngleRadians" );
                #endregion
                this.DisplayAngleRadians = Mat.AngleBetweenPointsRadiansDouble( oldWorldLocation, this.WorldLocation );

                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:DisplayAngleRadians" );
                #endregion
            }


            //STEP 3: If it's an intercepter, check for other shots
            if ( this.Origin.TypeData.InterceptsOtherShots )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:InterceptsOtherShots collision" );
                #endregion
                for ( int i = 0; i < Combat.Shots.Count; i++ )
                {
                    Shot OtherShot = Combat.Shots[i];
                    if ( !OtherShot.Origin.ParentShip.Side.GetIsHostileTowards( this.Origin.ParentShip.Side ) )
                        continue;

                    int distanceToThis = OtherShot.GetDistanceTo( this.WorldLocation, false );

                    float combinedCollisionRadii = OtherShot.TypeData.CollisionRadius + this.TypeData.CollisionRadius;
                    if ( distanceToThis > combinedCollisionRadii )
                        continue;

                    OtherShot.HasBeenIntercepted = true;
                    #region Output
                    if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots collision" );
                    #endregion
                    this.DoEndOfLifeShotDebrisDrop();
                    return true;
                }
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots collision" );
                #endregion
            }
            else
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Check For Collision with any eligible" );
                #endregion
                //STEP 4: if does not intercept other shots, check for collision with an appropriate target
                //if there's already an ap target we're targeting, see if we hit them

                //check for possible enemy ships at the same time as targetable allied drones
                bool checkForAlliedDrones = this.Origin.TypeData.TargetsAlliedDrones;

                bool changedWorldSpot = false;

                for ( int p = 0; p < this.PartitionsIAmCurrentlyWithin.Count; p++ )
                {
                    PartitionedSpace.Partition OtherGuy = this.PartitionsIAmCurrentlyWithin[p];
                    bool foundIt = false;
                    for ( int i = 0; i < OtherGuy.Ships.Count; i++ )
                    {
                        Ship EnemyShip = OtherGuy.Ships[i];

                        if ( !Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) )
                        {
                            if ( checkForAlliedDrones )
                            {
                                if ( !this.Origin.ParentShip.Side.GetIsFriendlyTowards( EnemyShip.Side ) )
                                    continue;
                            }
                            else
                            {
                                if ( !this.Origin.ParentShip.Side.GetIsHostileTowards( EnemyShip.Side ) )
                                    continue;
                            }
                        }

                        if ( EnemyShip == this.Origin.ParentShip )
                            continue;

                        if ( this.ShipIDsAlreadyHit.Contains( EnemyShip.PrimaryKeyID ) )
                            continue;

                        // CheckForCollision also applies the damage or area detonation, so a true
                        // result here means the hit has already happened.
                        if ( !CheckForCollision( EnemyShip, EffectiveDeltaTime ) )
                            continue;

                        // Pass-through hits record the ship and keep scanning, so one step can hit
                        // several ships. A stopping hit breaks out of both loops and ends the
                        // shot.
                        if ( this.Origin.TypeData.ShotIsNotStoppedByHitting || EnemyShip.Design.TypeData.NeverStopsShots )
                            this.ShipIDsAlreadyHit.Add( EnemyShip.PrimaryKeyID );
                        else
                        {
                            foundIt = true;
                            changedWorldSpot = true;
                            break;
                        }
                    }
                    if ( foundIt )
                        break;
                }
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Check For Collision with any eligible" );
                #endregion

                // The shot ends without a debris drop, since the hit itself has already been
                // applied.
                if ( changedWorldSpot ) return true;

            }


            //STEP 5: If it destroys other shots, check for collision with them
            if ( this.Origin.TypeData.ShotsDestroyOtherShots )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:ShotsDestroyOtherShots" );
                #endregion
                for ( int i = 0; i < Combat.Shots.Count; i++ )
                {
                    Shot OtherShot = Combat.Shots[i];
                    if ( OtherShot == this )
                        continue;
                    float combinedCollisionRadii = this.TypeData.CollisionRadius + OtherShot.TypeData.CollisionRadius;
                    int distance = this.GetDistanceTo( OtherShot.WorldLocation, false );
                    if ( distance > combinedCollisionRadii )
                        continue;
                    OtherShot.HasBeenIntercepted = true;
                    if ( OtherShot.Origin.TypeData.DestroysDebrisOnContact || OtherShot.Origin.TypeData.InterceptsOtherShots )
                    {
                        #region Output
                        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:ShotsDestroyOtherShots" );
                        #endregion
                        this.DoEndOfLifeShotDebrisDrop();
                        return true;
                    }
                }
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:ShotsDestroyOtherShots" );
                #endregion
            }

            //STEP 6: Check For Collision with debris
            if ( ( !this.Origin.TypeData.IsNotStoppedByDebris || this.Origin.TypeData.DestroysDebrisOnContact ) && RangeToNotCollideWithDebris <= 0 )
            {
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Collision with debris" );
                #endregion
                for ( int p = 0; p < this.PartitionsIAmCurrentlyWithin.Count; p++ )
                {
                    PartitionedSpace.Partition OtherGuy = this.PartitionsIAmCurrentlyWithin[p];
                    // Walks backwards, so if the current entry is removed from this list, the next
                    // index to visit is unaffected.
                    for ( int i = OtherGuy.Debris.Count - 1; i >= 0; i-- )
                    {
                        Debris debris = OtherGuy.Debris[i];
                        if ( !CheckForCollision( debris ) ) continue;

                        // A shot that passes through debris and also destroys it clears each piece
                        // it touches and keeps flying. One that passes through without destroying
                        // simply continues.
                        if ( this.Origin.TypeData.IsNotStoppedByDebris )
                        {
                            if ( this.Origin.TypeData.DestroysDebrisOnContact )
                            {
                                Game.Instance.DoStandardDebrisDrop( debris.WorldLocation.ToZenmevelPoint(), debris.TypeData.Image, false, true, false, (float)Mat.RadiansToDegrees( (float)debris.CurrentAngleRadians ) );
                                debris.DoOnRemovalLogic();
                                if ( Combat.DebrisObjects.Contains( debris ) )
                                    Combat.DebrisObjects.Remove( debris );
                            }
                            continue;
                        }

                        this.EmitOnHitDebrisParticleEffects();

                        // A stopping debris hit either detonates, for area shots, or splashes onto
                        // every ship whose shot radius touches the debris. That excludes the firer
                        // and, unless PolarityCorruption is active, the firer's side. The side
                        // test here is equality, not hostility.
                        if ( this.Origin.TypeData.ShotAreaOfEffect > 0 )
                            this.DoAOEDetonation();
                        else
                            Combat.DoForShips( ( ship ) =>
                            {
                                if ( ship == this.Origin.ParentShip )
                                    return;
                                if ( ship.Side == this.Origin.ParentShip.Side && !Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) )
                                    return;
                                int combinedCollisionRadius = ship.Design.TypeData.CollisionRadiusShot + debris.TypeData.Radius;
                                if ( Mat.VeryBasicWrongRange( ship.WorldLocation, debris.WorldLocation ) > combinedCollisionRadius )
                                    return;
                                DoHitLogic( ship, Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) );
                            } );
                        // A debris-destroying shot that is stopped still removes the debris, and
                        // then ends itself below.
                        if ( this.Origin.TypeData.DestroysDebrisOnContact )
                        {
                            Game.Instance.DoStandardDebrisDrop( debris.WorldLocation.ToZenmevelPoint(), debris.TypeData.Image, false, true, false, (float)Mat.RadiansToDegrees( (float)debris.CurrentAngleRadians ) );
                            debris.DoOnRemovalLogic();
                            if ( Combat.DebrisObjects.Contains( debris ) )
                                Combat.DebrisObjects.Remove( debris );
                        }
                        #region Output
                        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Collision with debris" );
                        #endregion
                        this.DoEndOfLifeShotDebrisDrop();
                        return true;
                    }
                }
                #region Output
                if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Collision with debris" );
                #endregion
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true once the shot has truly connected with the ship: after the sticky time is
    /// complete, if the type sticks. For moving shots that connection also applies the area
    /// detonation or the direct hit. Insta-fire beams return true without applying anything.
    /// </summary>
    private bool CheckForCollision( Ship enemyShip, float EffectiveDeltaTime )
    {

        if ( enemyShip == this.Origin.ParentShip )
            return false;

        if ( enemyShip.IsCompletelyHiddenAndDisabled )
            return false;

        // Which ships can be hit is decided by the firing system; PolarityCorruption is passed
        // through so it can relax allegiance.
        if ( !this.Origin.GetCanHit( enemyShip, Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) ) )
            return false;

        // While stuck, only the stuck target can complete the hit.
        if ( Origin.TypeData.ShotSticksForSeconds > 0 &&
            SecondsStuckToTarget > 0 && enemyShip != Target )
            return false;

        Vector2 worldLocation = enemyShip.WorldLocation;
        int combinedCollisionRadius = this.TypeData.CollisionRadius + enemyShip.Design.TypeData.CollisionRadiusShot;
        // Contact means the VeryBasicWrongRange value between centres is no more than the shot
        // radius plus the ship's shot radius.
        if ( Mat.VeryBasicWrongRange( this.WorldLocation, worldLocation ) > combinedCollisionRadius ) return false;

        //Check to see if it's sticky target, which means we really hit them
        if ( Origin.TypeData.ShotSticksForSeconds > 0 )
        {
            // On contact a sticky shot rebinds to this ship. A ship with shields above zero
            // completes the stick at once; otherwise this step's time is added, and the hit is not
            // made until the total reaches ShotSticksForSeconds.
            Target = enemyShip;
            if ( Target.GetCurrentShieldStrength() > 0 )
                SecondsStuckToTarget = Origin.TypeData.ShotSticksForSeconds;
            else
                SecondsStuckToTarget += EffectiveDeltaTime;

            if ( SecondsStuckToTarget < Origin.TypeData.ShotSticksForSeconds )
                //we have not, in fact, hit them
                return false;
        }

        if ( !this.TypeData.UsesInstaFireAnimation )
        {
            if ( this.Origin.TypeData.ShotAreaOfEffect > 0 )
            {
                //now do aoe
                this.DoAOEDetonation();
            }
            else
            {
                //non-aoe hit
                this.DoHitLogic( enemyShip, Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) );
                this.HasDisplayedResult = true;
            }
        }
        return true;
    }
    /// <summary>
    /// Hits every eligible ship within the two collision radii plus the area radius and inside the
    /// firing system's arc, then plays the hit sound and emits area particles. It does nothing for
    /// shots whose origin has no area of effect.
    /// </summary>
    public void DoAOEDetonation()
    {
        if ( this.Origin.TypeData.ShotAreaOfEffect <= 0 )
            return;

        Combat.DoForShips( ( ship ) =>
        {
            if ( !this.Origin.TypeData.AOEHitsFriendlyTargets )
            {
                // Unless the type hits friendlies, a non-hostile ship is skipped. Under
                // PolarityCorruption, non-hostile ships other than the firer are hit. With
                // AOEHitsFriendlyTargets this filter is bypassed entirely, and DoHitLogic's own
                // GetCanHit check still applies.
                if ( !this.Origin.ParentShip.Side.GetIsHostileTowards( ship.Side ) )
                {
                    if ( ship == this.Origin.ParentShip || !Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) )
                        return;
                }
            }

            if ( ship.IsCompletelyHiddenAndDisabled )
                return;

            int combinedCollisionRadius = ( this.TypeData.CollisionRadius + ship.Design.TypeData.CollisionRadiusShot ) + this.Origin.TypeData.ShotAreaOfEffect;
            if ( this.GetDistanceTo( ship.WorldLocation, false ) > combinedCollisionRadius )
                return;

            if ( !this.Origin.GetIsPointInFiringArc( ship.WorldLocation.ToZenmevelPoint() ) )
                return;

            DoHitLogic( ship, Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.PolarityCorruption ) );
        } );

        if ( Origin.TypeData.DestroysParentShipOnUse )
        {
            // Adding the current hull plus one makes the loss exceed what remains; a ship with 40
            // hull left gets 41 more added to HullStrengthLost.
            Origin.ParentShip.HullStrengthLost += Origin.ParentShip.GetCurrentHullStrength() + 1;
        }

        this.PlayOnHitSound( null );

        this.EmitOnAOEParticles();

        this.HasDisplayedResult = true;
    }
    /// <summary>
    /// Empty; the area detonation calls it as a place for particle effects.
    /// </summary>
    public void EmitOnAOEParticles()
    {
    }
    /// <summary>
    /// Ignores null debris, debris still fading in, and escape pods. An area shot that passes
    /// through debris detonates here on each contact but is not ended by this method.
    /// </summary>
    private bool CheckForCollision( Debris Debris )
    {
        if ( Debris == null || Debris.RemainingFadeInTime > 0 )
            return false;

        if ( Debris.TypeData.IsEscapePod )
        {
            //look! an escape pod! That means someone's life is on the line here
            return false;
        }

        int combinedCollisionRadius = this.TypeData.CollisionRadius + Debris.TypeData.Radius;
        if ( Mat.VeryBasicWrongRange( this.WorldLocation, Debris.WorldLocation ) > combinedCollisionRadius )
            return false;

        if ( this.Origin.TypeData.ShotAreaOfEffect > 0 && this.Origin.TypeData.IsNotStoppedByDebris )
            this.DoAOEDetonation();
        return true;
    }
    /// <summary>
    /// Empty; called after each steering move.
    /// </summary>
    private void EmitOnMovementParticleEffects()
    {
    }

    /// <summary>
    /// Player-side shots, and types with no enemy sound list, use the player list. One entry is
    /// picked at random, and an empty entry plays nothing. Volume comes from the combat's
    /// contextual multiplier at the firing ship's position.
    /// </summary>
    public void PlayJustFiredSound()
    {
        if ( this.Origin == null || this.Origin.ParentShip == null )
            return;

        string[] sounds;
        if ( this.TypeData.EnemyShotGenerationSounds == null || this.Origin.ParentShip.Side.SideType == CombatSideType.Player )
            sounds = this.TypeData.PlayerShotGenerationSounds;
        else
            sounds = this.TypeData.EnemyShotGenerationSounds;

        if ( sounds == null )
            return;

        string sound = sounds[Configuration.PermanentRandom.Next( 0, sounds.Length )];
        if ( sound == "" )
            return; //just no-op these guys
        Game.Instance.PlaySound( sound,
            Combat.GetContextualSoundMultiplier( this.Origin.ParentShip.WorldLocation,
                this.Origin.ParentShip.Side.SideType == CombatSideType.Player,
                this.Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip ) );
    }
    /// <summary>
    /// Unlike the launch sound, volume is measured at the shot's position. The player counts as
    /// involved when either the firer or the ship hit is on the player's side or is the player's
    /// ship; TargetHit may be null, as from DoAOEDetonation.
    /// </summary>
    public void PlayOnHitSound( Ship TargetHit )
    {
        if ( this.Origin == null || this.Origin.ParentShip == null )
            return;
        string[] sounds;
        if ( this.TypeData.EnemyShotHitSounds == null || this.Origin.ParentShip.Side.SideType == CombatSideType.Player )
            sounds = this.TypeData.PlayerShotHitSounds;
        else
            sounds = this.TypeData.EnemyShotHitSounds;

        // An empty list is also skipped, since picking a random index from zero entries is
        // impossible.
        if ( sounds == null || sounds.Length == 0 )
            return;

        string sound = sounds[Configuration.PermanentRandom.Next( 0, sounds.Length )];
        if ( sound == "" )
            return; //just no-op these guys
        Game.Instance.PlaySound( sound,
            Combat.GetContextualSoundMultiplier( this.WorldLocation,
                this.Origin.ParentShip.Side.SideType == CombatSideType.Player ||
                (TargetHit != null && TargetHit.Side.SideType == CombatSideType.Player),
                this.Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip ||
                TargetHit == World.Instance.CurrentCombat.PlayerShip ) );
    }

    /// <summary>
    /// Solves |D + V·t| = s·t for the target offset D, target velocity V and speed s, written as a
    /// quadratic in 1/t. The roots time0 and time1 are therefore reciprocals of intercept times,
    /// and u·D + V is the interceptor velocity, with length s. A target 100 units ahead and
    /// stationary, chased at speed 10, gives roots ±0.1; 0.1 is chosen, returning (10, 0).
    /// </summary>
    public static Vector2 CalculateInterceptCourse( Vector2 aTargetPos, Vector2 aTargetSpeed,
        Vector2 aInterceptorPos, float aInterceptorSpeed, out bool NoCoursePossible )
    {
        NoCoursePossible = false;
        Vector2 targetDir = aTargetPos - aInterceptorPos;
        float iSpeed2 = aInterceptorSpeed * aInterceptorSpeed;
        float targetDoesntChangeDirRelativeToMeAndAlsoIsntUsefulForMegaScopeSpeed = aTargetSpeed.sqrMagnitude;
        float targetDirLastSpeedProduct = Vector2.Dot( targetDir, aTargetSpeed );
        float targetDirLengthSquared = targetDir.sqrMagnitude;

        // When the target sits exactly on the interceptor, D is zero and this evaluates to 0. The
        // threshold below then reports no course, which also avoids dividing by |D|² = 0.
        float discriminant = targetDirLastSpeedProduct * targetDirLastSpeedProduct - targetDirLengthSquared * ( targetDoesntChangeDirRelativeToMeAndAlsoIsntUsefulForMegaScopeSpeed - iSpeed2 );

        // Check whether an intercept course is possible.
        if ( discriminant < 0.1f )
        {
            NoCoursePossible = true;
            return Vector2.zero;
        }

        float targetDistance = Mathf.Sqrt( discriminant ); // Save this value. It's kinda slow to calculate sqrt.

        // Compute both candidate times.
        float time0 = ( -targetDirLastSpeedProduct - targetDistance ) / targetDirLengthSquared;
        float time1 = ( -targetDirLastSpeedProduct + targetDistance ) / targetDirLengthSquared;

        // Special cases when the intercept time are ~0 or negative.
        if ( time0 < 0.0001f )
        {
            if ( time1 < 0.0001f )
            {
                // Negative intercept time. I'm not sure if this ever happens...
                NoCoursePossible = true;
                return Vector2.zero;
            }
            else
            {
                // time0 has a negative value, so use time1
                return time1 * targetDir + aTargetSpeed;
            }
        }
        else // time0 >= 0
        {
            if ( time1 < 0.0001f )
            {
                // time1 has a negative value, so use time0
                return time0 * targetDir + aTargetSpeed;
            }
            else // both intercept times are positive
            {
                // Pick the larger value.
                if ( time0 < time1 )
                    return time1 * targetDir + aTargetSpeed;
                else
                    return time0 * targetDir + aTargetSpeed;
            }
        }
    }

    /// <summary>
    /// Read-only on purpose; writes go through SetWorldLocation.
    /// </summary>
    public Vector2 WorldLocation
    {
        get
        {
            return neverWriteDirectly_worldLocation;
        }
    }
    /// <summary>
    /// Partitions the shot overlaps, kept current by UpdatePartitioningFor and read by the ship and
    /// debris collision loops. DoOnRemovalLogic empties it when the shot is removed.
    /// </summary>
    public List<PartitionedSpace.Partition> PartitionsIAmCurrentlyWithin = new List<PartitionedSpace.Partition>();
    /// <summary>
    /// Returns early when the position is unchanged, so stationary steps skip the partition update.
    /// The collision radius is passed so a shot near a border can be registered in more than one
    /// partition.
    /// </summary>
    public void SetWorldLocation( float x, float y )
    {
        if ( x == neverWriteDirectly_worldLocation.x && y == neverWriteDirectly_worldLocation.y )
            return;

        neverWriteDirectly_worldLocation.x = x;
        neverWriteDirectly_worldLocation.y = y;

        Combat.PartitionedSpace.UpdatePartitioningFor( PartitionsIAmCurrentlyWithin, WorldLocation.ToZenmevelPoint(), TypeData.CollisionRadius, null, this, null );
    }
    public void SetWorldLocation( Vector2 point )
    {
        SetWorldLocation( point.x, point.y );
    }
    /// <summary>
    /// The ship is passed as the effect's entity so profiles marked to stay relative can follow it;
    /// the shield and debris variants pass no entity.
    /// </summary>
    public void EmitOnHitHullParticleEffects( Ship ShipThatWasHit )
    {
        if ( this.TypeData.OnHitHullParticles != null )
        {
            for ( int i = 0; i < this.TypeData.OnHitHullParticles.Count; i++ )
            {
                NonSimEffectSpawningProfile Profile = this.TypeData.OnHitHullParticles[i];
                // Receives a value through the ref parameter that nothing here reads.
                float trashCan = 0;
                Profile.CreateEffect( ShipThatWasHit, this.WorldLocation.ToZenmevelPoint(), 0, 0,
                    ref trashCan, Profile.ShouldStayRelativeToEntity, false, 0f, Game.Instance.GameDeltaTime );
            }
        }
    }
    public void EmitOnHitShieldParticleEffects( Ship ShipThatWasHit )
    {
        if ( this.TypeData.OnHitShieldParticles != null )
        {
            for ( int i = 0; i < this.TypeData.OnHitShieldParticles.Count; i++ )
            {
                NonSimEffectSpawningProfile Profile = this.TypeData.OnHitShieldParticles[i];
                float trashCan = 0;
                Profile.CreateEffect( null, this.WorldLocation.ToZenmevelPoint(), 0, 0,
                    ref trashCan, Profile.ShouldStayRelativeToEntity, false, 0f, Game.Instance.GameDeltaTime );
            }
        }
    }
    /// <summary>
    /// Unlike the hit variants, these effects are always created with stay-relative off.
    /// </summary>
    public void EmitOnHitDebrisParticleEffects()
    {
        if ( this.TypeData.OnHitDebrisParticles != null )
        {
            for ( int i = 0; i < this.TypeData.OnHitDebrisParticles.Count; i++ )
            {
                NonSimEffectSpawningProfile Profile = this.TypeData.OnHitDebrisParticles[i];
                float trashCan = 0;
                Profile.CreateEffect( null, this.WorldLocation.ToZenmevelPoint(), 0, 0,
                    ref trashCan, false, false, 0f, Game.Instance.GameDeltaTime );
            }
        }
    }


    /// <summary>
    /// Checks GetCanHit again, since area and debris splash paths reach here without
    /// CheckForCollision. Then it applies side effects: laser consumption counts, flagship
    /// aggression and spy-probe alerts for player hits, panic checks, and damage. On-hit modifiers
    /// and both sounds are applied whether or not damage was dealt.
    /// </summary>
    public void DoHitLogic( Ship Target, bool OverrideAllegianceConstraints )
    {

        if ( !this.Origin.GetCanHit( Target, OverrideAllegianceConstraints ) )
            return;

        bool weWereTheCause = this.Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip;
        if ( this.Origin.TypeData.DamageType == DamageType.Laser && Target.GetHasEffect( ShipModifierEffectType.ConsumesLasers ) )
            Target.NumberOfConsumedLaserHits++;

        if ( this.Origin.ParentShip.Side.SideType == CombatSideType.Player )
        {
            if ( Target.Design.TypeData.IsFlagshipType && Target.Side.GetIsHostileTowardsPlayer() )
            {
                Target.Flock.IsHuntingPlayer = true;
                Target.Flock.IsPermanentlyAggressive = true;
                // Orders are cleared only when the behaviour actually changes, so a flock that is
                // already attacking keeps its current orders.
                if ( Target.Flock.Behavior != FlockBehaviorType.Attacker )
                {
                    Target.Flock.Behavior = FlockBehaviorType.Attacker;
                    Target.Flock.ClearOrders();
                }
            }

            if ( Target.Design.TypeData.Type == ShipType.SpyProbe )
            {
                Target.Flock.HasBeenFiredUpon = true;
                // RacesAlerted records each creating race once, so only the first probe of a race
                // hit by the player gets wasFirstAlerted.
                if ( !Combat.RacesAlerted.Contains( Target.Design.CreatedByRace ) )
                {
                    Target.wasFirstAlerted = true;
                    Combat.RacesAlerted.Add( Target.Design.CreatedByRace );
                }
            }
        }

        if ( this.Origin.ParentShip.Design.TypeData.HitsTriggerPanicChecksOnTargetAndNearbyAllies )
        {
            Target.Flock.Side.DoForShipsThatAreFriendlyToMe( ( ship ) =>
            {
                // Only friendly ships within 400 units of the ship that was hit make the panic
                // check.
                if ( ship.WorldLocation.GetDistanceTo( Target.WorldLocation, false ) > 400 )
                    return;
                ship.PanicCheck_NearbyIonCannonOrGolemHitOnAlliedShip( this.Origin.ParentShip );
            } );
        }

        if ( this.Origin.ParentShip.CloakingType == CloakingType.Shadow )
        {
            Target.PanicCheck_DamagedByShadowShip( this.Origin.ParentShip );
        }

        // Drone-targeting shots never deal damage here, and no shot does while ProtectiveSheath is
        // in effect; on-hit modifiers are still applied below.
        if ( !this.Origin.TypeData.TargetsAlliedDrones && !Combat.GetIsCurrentlyInEffect( CombatModifierEffectType.ProtectiveSheath ) )
            Target.TakeDamage( this.AttackPower, this.Origin, this, false, true );

        this.Origin.ApplyOnHitModifiersTo( Target );

        Target.PlayOnGotHitSound( weWereTheCause );
        this.PlayOnHitSound( Target );
    }

    /// <summary>
    /// Draws the shot's collision radius as a light red circle, for debugging.
    /// </summary>
    public void DebugRenderCollisionRanges( UnityRenderer R )
    {
        this.Helper_DrawDebugCollisionCircle( R, this.TypeData.CollisionRadius, ColorMath.LightRed );
    }

    private void Helper_DrawDebugCollisionCircle( UnityRenderer R, int Radius, Color color )
    {
        float scale = Radius / 150f; //because the Circle150 sprite is 150x150, assuming it's perfectly circular, of course
        // Converted to screen space, so the circle keeps matching the shot's world-space radius
        // when zoomed.
        scale *= Game.Instance.Zoom;

        ZenmevelPoint FinalPoint = Game.Instance.PointToCursor( this.WorldLocation.ToZenmevelPoint() );

        R.DrawImageScaled( Circle.Circle150.Image, FinalPoint.X, FinalPoint.Y, color,
           ShaderType.Normal, Circle.RotationDegreesFloatNonSim, 0, scale,
           DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted );
    }

    /// <summary>
    /// Detaches the shot from every partition it occupies so later collision scans no longer see
    /// it. A nuke also triggers panic checks on ships within 1000 units.
    /// </summary>
    public void DoOnRemovalLogic()
    {
        for ( int i = 0; i < this.PartitionsIAmCurrentlyWithin.Count; i++ )
        {
            this.PartitionsIAmCurrentlyWithin[i].Shots.Remove( this );
            // The post-decrement makes the loop retry index 0 after each removal. For example, i=0
            // removes entry 0, i becomes -1, then the loop increments it back to 0, until the list
            // is empty.
            this.PartitionsIAmCurrentlyWithin.RemoveAt( i-- );
        }

        if ( this.Origin.TypeData.Type == ShipSystemType.Nuke )
        {
            Combat.DoForShips( ( ship ) =>
            {
                if ( ship.WorldLocation.GetDistanceTo( this.WorldLocation, false ) > 1000 )
                    return;
                ship.PanicCheck_NeabyNukeDetonation( this.Origin.ParentShip );
            } );
        }
    }
}
