/*
 * Holds min/max ranges and flags describing how effects of one type are spawned, and turns them
 * into NonSimEffect instances with randomized values. A profile comes from Create and is tuned
 * with the Set methods. CreateEffect applies the additive-blending and emission-interval gates,
 * decides how many effects to make, and calls CreateEffectInner once per effect. CreateEffectInner
 * draws random offsets, mirroring, direction, speed, rotation, alpha, delay and scale, builds the
 * effect and files it into one of the three Game effect lists. The static
 * NewlyCreatedNonSimEffects list is shared by every profile and cleared at the start of each
 * CreateEffect call, so callers must read it before the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This determines the randomized rules we use to spawn a NonSimEffect of a given type.
/// </summary>
public class NonSimEffectSpawningProfile
{
    /// <summary>
    /// Set once in Create from NonSimEffectTypeData.Lookup. Its Type is passed on to every spawned
    /// effect, and its own level and sprite size are read during spawning.
    /// </summary>
    public NonSimEffectTypeData TypeData;
    public float MinimumSpeed = 0;
    public float MaximumSpeed = 0;
    /// <summary>
    /// Degrees added to the emitter's own heading to give the spread of launch directions; the
    /// default 0 to 360 allows any direction.
    /// </summary>
    public int MinAngle = 0;
    public int MaxAngle = 360;

    public int MinimumXOffset;
    public int MaximumXOffset;
    public int MinimumYOffset;
    public int MaximumYOffset;

    /// <summary>
    /// Acts as a divisor of the emitting ship's sprite area. Values of 1 or less mean a single
    /// effect per call.
    /// </summary>
    public int CreateExtrasFromBoundingBoxOfEntity = 0;
    public bool SkipWarningsFromExtrasCreationOnBoundingBoxOfEntity = false;
    /// <summary>
    /// Places each effect at a random point inside the emitter rectangle instead of using the
    /// min/max offsets, and may shrink the effect to fit.
    /// </summary>
    public bool FillBoundingBoxOfEntity = false;

    /// <summary>
    /// Each allowed axis gets a random coin flip. The Always flags below then force that axis to
    /// true whatever the flip gave.
    /// </summary>
    public bool AllowMirrorOnXAxis = true;
    public bool AllowMirrorOnYAxis = true;
    public int Spacing = 0;
    public bool AlwaysMirrorOnXAxis = false;
    public bool AlwaysMirrorOnYAxis = false;

    public float MinimumRotation = 0;
    public float MaximumRotation = 360;
    public float MinimumRotationSpeed = 0;
    public float MaximumRotationSpeed = 0;

    public Color DiffuseColor = Color.white;
    public ShaderType Shader = ShaderType.Normal;

    public float AnimatorSpeed = 40;
    public int OffsetInFrontOfMinSpeed = 5; //under this speed, we behave normally, because the "facing" relationship is really weird and distracting when the speeds are ~0
    /// <summary>
    /// Distance to push the spawn point along the emitter's direction of movement; negative values
    /// push it behind.
    /// </summary>
    public int OffsetInFrontOf = 0;
    public int OffsetAboveForCenter = 0;
    /// <summary>
    /// When above zero, the new animator's counter starts at this count instead of the beginning.
    /// </summary>
    public int FirstFrameToUse = 0;
    public bool LoopAnimation = false;

    public float MinimumStartingAlpha = 1;
    public float MaximumStartingAlpha = 1;
    public float AlphaFadeInSpeed = 0;
    public float AlphaFadeOutSpeed = 0;
    public float MinimumFadeOutAlpha = 0;
    public float MaximumFadeInAlpha = 1;

    public float MinimumTimeToDelayBeforeShow = 0;
    public float MaximumTimeToDelayBeforeShow = 0;

    public float MinimumStartingScale = 1;
    public float MaximumStartingScale = 1;
    public float MinimumEndingScale = 1;
    public float MaximumEndingScale = 1;
    public float ScaleChangeSpeed = 0; //always from the starting to the ending

    public bool ShouldStayRelativeToEntity = false;

    public bool ShouldHideWhenAdditiveBlendingDisabled = false;

    /// <summary>
    /// Minimum time between emissions; zero emits on every call.
    /// </summary>
    public float SecondsBetweenEmissions = 0;

    public float HueShift = 0;
    public float GravityRate = 0;

    /// <summary>
    /// Combined with the type's own level when placing the effect: Background wins over
    /// PreForeground, and anything else goes to PreCentral.
    /// </summary>
    public NonSimEffectLevel NonSimEffectLevel = NonSimEffectLevel.PreCentral;

    public DrawFrom DrawFrom = DrawFrom.CenterGameUnits;

    private NonSimEffectSpawningProfile() { } //it has to be created by the static creation method
    /// <summary>
    /// Should only be called by the main thread
    /// </summary>
    public static NonSimEffectSpawningProfile Create( NonSimEffectType TypeToSpawn, int OffsetAboveForCenter )
    {
        // The private constructor leaves TypeData null, so going through this method is what
        // guarantees TypeData is set.
        NonSimEffectSpawningProfile toReturn = new NonSimEffectSpawningProfile();
        toReturn.TypeData = NonSimEffectTypeData.Lookup[(int)TypeToSpawn];
        toReturn.OffsetAboveForCenter = OffsetAboveForCenter;
        return toReturn;
    }

    public void SetRotations( float MinimumRotation, float MaximumRotation, float MinimumRotationSpeed, float MaximumRotationSpeed )
    {
        this.MinimumRotation = MinimumRotation;
        this.MaximumRotation = MaximumRotation;
        this.MinimumRotationSpeed = MinimumRotationSpeed;
        this.MaximumRotationSpeed = MaximumRotationSpeed;
    }

    public void SetMovement( float MinimumSpeed, float MaximumSpeed )
    {
        this.MinimumSpeed = MinimumSpeed;
        this.MaximumSpeed = MaximumSpeed;
        // The fields are assigned before the check, so an invalid call throws but leaves the bad
        // values stored. Angles are not checked.
        if ( this.MinimumSpeed < 0 || this.MaximumSpeed < this.MinimumSpeed )
            throw new System.Exception( "SetMovement invalid value for " + this.TypeData.Type );
    }
    public void SetMovement( float MinimumSpeed, float MaximumSpeed, int MinAngle, int MaxAngle )
    {
        this.MinimumSpeed = MinimumSpeed;
        this.MaximumSpeed = MaximumSpeed;
        this.MinAngle = MinAngle;
        this.MaxAngle = MaxAngle;
        if ( this.MinimumSpeed < 0 || this.MaximumSpeed < this.MinimumSpeed )
            throw new System.Exception( "SetMovement invalid value for " + this.TypeData.Type );
    }

    public void SetOffsets( int MinimumXOffset, int MaximumXOffset, int MinimumYOffset, int MaximumYOffset )
    {
        this.MinimumXOffset = MinimumXOffset;
        this.MaximumXOffset = MaximumXOffset;
        this.MinimumYOffset = MinimumYOffset;
        this.MaximumYOffset = MaximumYOffset;
    }

    public void SetFades( float MinimumStartingAlpha, float MaximumStartingAlpha, float AlphaFadeInSpeed, float AlphaFadeOutSpeed, 
        float MinimumFadeOutAlpha, float MaximumFadeInAlpha )
    {
        this.MinimumStartingAlpha = MinimumStartingAlpha;
        this.MaximumStartingAlpha = MaximumStartingAlpha;
        this.AlphaFadeInSpeed = AlphaFadeInSpeed;
        this.AlphaFadeOutSpeed = AlphaFadeOutSpeed;
        this.MinimumFadeOutAlpha = MinimumFadeOutAlpha;
        this.MaximumFadeInAlpha = MaximumFadeInAlpha;
    }

    public void SetDelay( float MinimumTimeToDelayBeforeShow, float MaximumTimeToDelayBeforeShow )
    {
        this.MinimumTimeToDelayBeforeShow = MinimumTimeToDelayBeforeShow;
        this.MaximumTimeToDelayBeforeShow = MaximumTimeToDelayBeforeShow;
    }

    public void SetScale( float MinimumStartingScale, float MaximumStartingScale, float MinimumEndingScale, float MaximumEndingScale, float ScaleChangeSpeed )
    {
        this.MinimumStartingScale = MinimumStartingScale;
        this.MaximumStartingScale = MaximumStartingScale;
        this.MinimumEndingScale = MinimumEndingScale;
        this.MaximumEndingScale = MaximumEndingScale;
        this.ScaleChangeSpeed = ScaleChangeSpeed;
    }

    public void SetHSVShifts( float HueShift )
    {
        this.HueShift = HueShift;
    }

    /// <summary>
    /// One list shared by all profiles; each CreateEffect call empties it and then appends that
    /// call's effects.
    /// </summary>
    public static List<NonSimEffect> NewlyCreatedNonSimEffects = new List<NonSimEffect>(); //get filled by CreateEffect
    /// <summary>
    /// Should only be called by the main thread
    /// </summary>
    public void CreateEffect( Ship EmittingShip, ZenmevelPoint Location, float EmitterMovementX, float EmitterMovementY, 
        ref float AccumulatedSecondsSinceLastEmisson, bool SetRelativePositionFields,
        bool UseHSV, float NextHSV, float EffectiveDeltaTime )
    {
        // Cleared first so that an early return below leaves the list empty rather than holding
        // the previous call's effects.
        NewlyCreatedNonSimEffects.Clear(); 

        if ( ShouldHideWhenAdditiveBlendingDisabled && Game.Instance.GameSettings.DisableAdditiveBlending )
            return;

        // The accumulator belongs to the caller and is passed by reference. Example with a 0.5 s
        // interval and 0.2 s frames: 0.2, 0.4, then 0.6 emits and resets to 0, so the extra 0.1 is
        // dropped.
        if ( this.SecondsBetweenEmissions > 0 )
        {
            AccumulatedSecondsSinceLastEmisson += EffectiveDeltaTime;
            if ( AccumulatedSecondsSinceLastEmisson >= this.SecondsBetweenEmissions )
                AccumulatedSecondsSinceLastEmisson = 0;
            else
                return;
        }

        //figure out how many we need to create
        int HowManyTimesToCreate = 1;
        ZenmevelRectangle EmittingEntityRect = ZenmevelRectangle.AllZerosInstance;
        // Count = sprite width × height ÷ CreateExtrasFromBoundingBoxOfEntity, using integer
        // division, with a floor of 1. Example: a 64×64 sprite with 64 gives 4096 / 64 = 64
        // effects.
        if ( this.CreateExtrasFromBoundingBoxOfEntity > 1 && EmittingShip != null )
        {
            int Divisor = EmittingShip.Design.TypeData.UnlitImage.SpriteWidth * EmittingShip.Design.TypeData.UnlitImage.SpriteHeight;
            Divisor /= this.CreateExtrasFromBoundingBoxOfEntity;
            if ( Divisor < 1 )
                Divisor = 1;
            // Capped at 100 per call. Example: 100×100 / 10 = 1000, which logs a developer warning
            // unless suppressed and is then cut to 100.
            if ( Divisor > 100 )
            {
                if ( !this.SkipWarningsFromExtrasCreationOnBoundingBoxOfEntity )
                    ZenmevelDebugging.TellTheDeveloper( Divisor + " effects tried to spawn of type:" + this.TypeData.Type + "!" );
                Divisor = 100;
            }
            HowManyTimesToCreate = Divisor;
        }

        //and now actually create them
        for ( int i = 0; i < HowManyTimesToCreate; i++ )
        {
            // Each effect draws its own random values, so a batch of several spreads out instead
            // of stacking.
            NonSimEffect toAdd = CreateEffectInner( EmittingEntityRect, Location, EmitterMovementX, EmitterMovementY,
                SetRelativePositionFields );

            // Ship ID and HSV settings are stamped after creation. UseHSV overrides the profile's
            // shader and hue shift for this call.
            toAdd.EmittingShipID = EmittingShip == null ? -1 : EmittingShip.PrimaryKeyID;
            if ( UseHSV )
            {
                toAdd.HueShift = NextHSV;
                toAdd.Shader = ShaderType.HSV;
            }

            NewlyCreatedNonSimEffects.Add( toAdd );
        }
    }
    /// <summary>
    /// Returns the new effect after already adding it to a Game list. XOffset and YOffset are kept
    /// separate from the final location so they can be stored as the relative offset.
    /// </summary>
    private NonSimEffect CreateEffectInner( ZenmevelRectangle EmittingEntityRect, ZenmevelPoint Location, float EmitterMovementX, float EmitterMovementY,
        bool SetRelativePositionFields )
    {
        int XOffset = 0;
        int YOffset = 0;
        float ScaleMultiplier = 1f;
        // Needs a rectangle with positive width and height; with a zero-sized rectangle the
        // min/max offset ranges are used instead.
        if ( this.FillBoundingBoxOfEntity && EmittingEntityRect.Width > 0 && EmittingEntityRect.Height > 0 )
        {
            int MinX = Configuration.PermanentRandom.NextInclus( EmittingEntityRect.Left, EmittingEntityRect.Right );
            int MinY = Configuration.PermanentRandom.NextInclus( EmittingEntityRect.Top, EmittingEntityRect.Bottom );
            
            XOffset = MinX - Location.X;
            YOffset = MinY - Location.Y;

            if ( this.TypeData.AnimatorSpriteSize > 0 )
            {
                // The rectangle's longer side is compared with the type's sprite size. Example: a
                // 20×10 rectangle with a 64 sprite gives 20 / 64 ≈ 0.31, which is raised to the
                // 0.4 floor.
                int CenteringSize = EmittingEntityRect.Width > EmittingEntityRect.Height ? EmittingEntityRect.Width : EmittingEntityRect.Height;
                if ( CenteringSize < this.TypeData.AnimatorSpriteSize )
                    ScaleMultiplier = (float)CenteringSize / (float)this.TypeData.AnimatorSpriteSize;
                if ( ScaleMultiplier < 0.4f )
                    ScaleMultiplier = 0.4f;
            }
        }
        else
        {
            XOffset = Configuration.PermanentRandom.Next(this.MinimumXOffset, this.MaximumXOffset);
            YOffset = Configuration.PermanentRandom.Next(this.MinimumYOffset, this.MaximumYOffset);
        }
        Location.X += XOffset;
        Location.Y += YOffset;

        // Both flags start false, so an axis whose flip is not allowed and not forced stays
        // unmirrored.
        bool MirrorOnXAxisToUse = false;
        bool MirrorOnYAxisToUse = false;
        if ( this.AllowMirrorOnXAxis )
            MirrorOnXAxisToUse = Configuration.PermanentRandom.NextBool();
        if ( this.AllowMirrorOnYAxis )
            MirrorOnYAxisToUse = Configuration.PermanentRandom.NextBool();

        if ( this.AlwaysMirrorOnXAxis )
            MirrorOnXAxisToUse = true;
        if ( this.AlwaysMirrorOnYAxis )
            MirrorOnYAxisToUse = true;

        bool IgnoreOffsetInFrontOf = false;
        // Both movement components must be under the threshold. Example with the default 5:
        // movement (3, -4) skips the forward offset, while (6, 0) applies it.
        if ( Math.Abs( EmitterMovementX ) < this.OffsetInFrontOfMinSpeed
            && Math.Abs( EmitterMovementY ) < this.OffsetInFrontOfMinSpeed )
        {
            IgnoreOffsetInFrontOf = true;
            //don't let the effect offset in front of, if we're barely moving - this looked really weird and distracting otherwise
        }

        // Taken from the emitter's real movement, before any zero-movement substitution below, so
        // the forward offset follows where the emitter is actually heading.
        float MovementDirectionInRadians = (float)Mat.AngleBetweenPointsRadiansDouble( 0,0, EmitterMovementX, EmitterMovementY );

        // The random speed is drawn first; a speed of zero skips direction picking entirely,
        // leaving NewAngle at 0 and the effect motionless apart from gravity.
        float Speed = Configuration.PermanentRandom.NextFloat( this.MinimumSpeed, this.MaximumSpeed );
        float NewAngle = 0;
        if ( Speed > 0 )
        {
            // Replaces zero movement with a random unit step along one axis so that a heading
            // exists to add the spread to.
            if ( EmitterMovementX == 0 && EmitterMovementY == 0 )
            {
                //stop a nan
                if ( Configuration.PermanentRandom.NextBool() )
                {
                    if ( Configuration.PermanentRandom.NextBool() )
                        EmitterMovementX = -1;
                    else
                        EmitterMovementX = 1;
                }
                else
                {
                    if ( Configuration.PermanentRandom.NextBool() )
                        EmitterMovementY = -1;
                    else
                        EmitterMovementY = 1;
                }
            }
            // The heading in degrees plus a random spread from MinAngle to MaxAngle. Example: 90 +
            // 300 = 390, which wraps to 30, and is then converted to radians for the cos/sin
            // below.
            NewAngle = (float)
                Mat.AngleBetweenPointsDegreesDouble( 0, 0, EmitterMovementX, EmitterMovementY );
            NewAngle += Configuration.PermanentRandom.NextFloat( this.MinAngle, this.MaxAngle );
            while ( NewAngle < 0 )
                NewAngle = 360 + NewAngle;
            while ( NewAngle > 360 )
                NewAngle -= 360;
            NewAngle = (float)Mat.DegreesToRadiansD( NewAngle );
        }

        // Rounded per axis. Example: OffsetInFrontOf 10 at heading 0 moves the spawn point +10 in
        // X.
        if ( this.OffsetInFrontOf != 0 && !IgnoreOffsetInFrontOf )
        {
            Location.X += Mathf.RoundToInt( this.OffsetInFrontOf * Mathf.Cos ( MovementDirectionInRadians ) );
            Location.Y += Mathf.RoundToInt( this.OffsetInFrontOf * Mathf.Sin ( MovementDirectionInRadians ) );
        }

        // Velocity is the speed split by the final angle into per-second X and Y drift.
        float NewDX = (float)( Speed * Math.Cos( NewAngle ) );
        float NewDY = (float)( Speed * Math.Sin( NewAngle ) );

        // When min and max rotation are equal the value is used directly, without a random draw.
        // Both the starting and the ending scale are multiplied by the bounding-box
        // ScaleMultiplier, which is 1 unless the rectangle branch shrank it.
        NonSimEffect toAdd = NonSimEffect.Create( this.TypeData.Type, this.OffsetAboveForCenter,
                    Location,
                    NewDX, NewDY,
                    this.MinimumRotation == this.MaximumRotation ? this.MinimumRotation :
                    Configuration.PermanentRandom.NextFloat( this.MinimumRotation, this.MaximumRotation ),
                    Configuration.PermanentRandom.NextFloat( this.MinimumRotationSpeed, this.MaximumRotationSpeed ),
                    this.DiffuseColor, 
                    this.AnimatorSpeed, 
                    this.LoopAnimation, 
                    this.Shader,
                    MirrorOnXAxisToUse,
                    MirrorOnYAxisToUse,
                    Configuration.PermanentRandom.NextFloat( this.MinimumStartingAlpha, this.MaximumStartingAlpha ),
                    this.AlphaFadeInSpeed,
                    this.AlphaFadeOutSpeed,
                    this.MinimumFadeOutAlpha,
                    this.MaximumFadeInAlpha,
                    Configuration.PermanentRandom.NextFloat( this.MinimumTimeToDelayBeforeShow, this.MaximumTimeToDelayBeforeShow ),
                    Configuration.PermanentRandom.NextFloat( this.MinimumStartingScale, this.MaximumStartingScale ) * ScaleMultiplier,
                    Configuration.PermanentRandom.NextFloat( this.MinimumEndingScale, this.MaximumEndingScale ) * ScaleMultiplier,
                    this.ScaleChangeSpeed,
                    this.HueShift,
                    this.GravityRate );

        toAdd.DrawFrom = this.DrawFrom;

        // Only applied when the animator and its counter exist.
        if ( this.FirstFrameToUse > 0 && toAdd.Animator != null && toAdd.Animator.Counter != null )
            toAdd.Animator.Counter.Count = this.FirstFrameToUse;
        // Stores only the random spawn offset, not the forward offset, as the effect's starting
        // distance from the entity; otherwise OffsetFromEntity stays at zero.
        if ( SetRelativePositionFields )
        {
            toAdd.OffsetFromEntity.x = XOffset;
            toAdd.OffsetFromEntity.y = YOffset;
        }

        //add it properly to the list
        if ( this.TypeData.NonSimEffectLevel == NonSimEffectLevel.Background
            || this.NonSimEffectLevel == NonSimEffectLevel.Background )
            Game.Instance.NonSimEffectsBackground.Add( toAdd );
        else if ( this.TypeData.NonSimEffectLevel == NonSimEffectLevel.PreForeground
            || this.NonSimEffectLevel == NonSimEffectLevel.PreForeground )
            Game.Instance.NonSimEffectsPreForeground.Add( toAdd );
        else //assume PreCentral if unspecified
            Game.Instance.NonSimEffectsPreCentral.Add( toAdd );

        // By this point the effect is already in one of the Game lists: Background if either the
        // type or this profile says Background, then PreForeground on the same rule, otherwise
        // PreCentral.
        return toAdd;
    }
}
