/*
 * Combat debris is created here with a starting velocity and spin, then moved each simulation
 * step, drawn each frame, and saved or loaded in a fixed field order. Create picks one of three
 * motion models. If a ship is given, the debris moves slowly in a random direction. Space junk
 * drifts toward the combat centre at a speed set by the severity table. Other debris takes a
 * random direction at its type's speed. Every position change goes through SetWorldLocation, which
 * keeps the combat's partitioned space and PartitionsIAmCurrentlyWithin in step, and
 * DoOnRemovalLogic unwinds that. SpaceJunkSeverityData.Initialize must fill Lookup before Create
 * reads it, and Scaler moves a scale value up and down by game delta time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
    public class Debris
    {
        /// <summary>
        /// Instances come only from Create or DeserializeFrom. Both pass through here, so type data
        /// is resolved and its images preloaded before any field is set.
        /// </summary>
        private Debris(DebrisType Type)
        {
            TypeData = DebrisTypeExtensionMethods.GetData(Type);
            PreloadAllImages();
        }
        /// <summary>
        /// The branches in Create, RenderDebris and DoDebrisStepLogic all read their flags, speeds,
        /// radius and image from this object.
        /// </summary>
        public DebrisTypeData TypeData;
        public void PreloadAllImages()
        {
            TypeData.PreloadAllImages();
        }
#region MethodsAndVariables
        /// <summary>
        /// Returns only the parent debris. Any children made by SeedCluster are added to the combat
        /// through their own Create calls and are not returned.
        /// </summary>
        public static Debris Create(DebrisType Type, ZenmevelPoint Location, Ship Ship, bool SeedCluster)
        {
            Debris nature = new Debris(Type);

            // If Location equals the field's initial value, the early return in SetWorldLocation
            // skips partition registration for this first placement.
            nature.SetWorldLocation(Location.ToVector2());
            float finalSpeed;
            if (Ship != null)
            {
                nature.NotSpawnedNaturally = true;
                // Ship-spawned debris moves at 40 times a factor from 0.9 to 1.1, so 36 to 44
                // units per second.
                finalSpeed = 40f * World.Instance.CombatRandom.NextFloat(0.9f, 1.1f);
                if (finalSpeed > 0)
                {
                    // The direction is a whole-degree angle from Next(0, 360), converted to
                    // radians. For example, 90 degrees at speed 40 gives a vector of about (0,
                    // 40).
                    float Angle = (float)Mat.DegreesToRadiansD(World.Instance.CombatRandom.Next(0, 360));
                    nature.CurrentVector.x = (float)System.Math.Cos(Angle) * finalSpeed;
                    nature.CurrentVector.y = (float)System.Math.Sin(Angle) * finalSpeed;
                }
            }
            else
            {
                if (nature.TypeData.IsSpaceJunk)
                {
                    // Space junk fades in over 0.75 seconds. RenderDebris turns the remaining time
                    // into alpha, and the escape pod rescue waits until it reaches zero.
                    nature.RemainingFadeInTime = 0.75f;

                    if (Combat != null)
                    {
                        // Lookup must already be filled by SpaceJunkSeverityData.Initialize, and
                        // SpaceJunkSeverity must index one of its 11 entries. For example,
                        // severity 3 gives a speed of 200 times 1.1 to 1.3, which is 220 to 260.
                        SpaceJunkSeverityData data = SpaceJunkSeverityData.Lookup[Combat.SpaceJunkSeverity];
                        finalSpeed = 200f * World.Instance.CombatRandom.NextFloat(data.MinSpeedMultiplier, data.MaxSpeedMultiplier);
                        if (finalSpeed > 0)
                        {
                            // Junk aims at the combat centre from its spawn point and then gets a
                            // random turn of up to 5 degrees (about 0.087 radians) either way.
                            float Angle = (float)Mat.AngleBetweenPointsRadiansDouble(Location, Configuration.CombatCenter);
                            Angle = (float)Mat.SafeAngleAddRadians(Angle, 5f * (Mathf.PI / 180) * World.Instance.CombatRandom.NextFloat(-1, 1));
                            nature.CurrentVector.x = (float)System.Math.Cos(Angle) * finalSpeed;
                            nature.CurrentVector.y = (float)System.Math.Sin(Angle) * finalSpeed;
                        }
                    }

                    // The spin is drawn in both directions up to the type's maximum, and the start
                    // angle is uniform over a full turn.
                    nature.RotationSpeedRadians = nature.TypeData.RotationSpeedRadiansMax * World.Instance.CombatRandom.NextFloat(-1, 1);
                    nature.CurrentAngleRadians = World.Instance.CombatRandom.NextFloat(0, 2f * Mathf.PI);
                }
                else
                {
                    // Ordinary debris moves at 100 times a factor drawn between the type's two
                    // speed multipliers, in a uniformly random direction.
                    finalSpeed = 100f * World.Instance.CombatRandom.NextFloat(nature.TypeData.SpeedMinMultiplier, nature.TypeData.SpeedMaxMultiplier);
                    if (finalSpeed > 0)
                    {
                            float Angle = World.Instance.CombatRandom.NextFloat(0, 2f * Mathf.PI);
                            nature.CurrentVector.x = (float)System.Math.Cos(Angle) * finalSpeed;
                            nature.CurrentVector.y = (float)System.Math.Sin(Angle) * finalSpeed;
                    }

                    nature.RotationSpeedRadians = nature.TypeData.RotationSpeedRadiansMax * World.Instance.CombatRandom.NextFloat(-1, 1);
                    nature.CurrentAngleRadians = World.Instance.CombatRandom.NextFloat(0, 2f * Mathf.PI);
                }
            }
            // The parent joins the combat list before any children are created, so it comes before
            // them in DebrisObjects.
            Combat.DebrisObjects.Add(nature);

            if (SeedCluster)
            {
                // Next(1, 5) picks how many extra pieces to try to place around the parent.
                int childCount = World.Instance.CombatRandom.Next(1, 5);
                for (int i = 0; i < childCount; i++)
                {
                    // A random point is picked around the parent's current location, with 100 and
                    // 300 passed as the distance bounds.
                    ZenmevelPoint offsetPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, ZenmevelPoint.FromUnityVector2(nature.WorldLocation), 100, 300);
                    bool createdOffsetPoint;
                    // The helper moves the point to avoid collisions. If it reports failure, the
                    // loop stops, so the cluster can end up smaller than childCount.
                    offsetPoint = Combat.Helper_OffsetDebrisSeedingPointToAvoidCollision(DebrisTypeExtensionMethods.GetData(Type), offsetPoint, out createdOffsetPoint);
                    if (!createdOffsetPoint)
                        break; //for now, just consider this to be that we couldn't pick a valid point, and failed
                    
                    // Children pass SeedCluster as false, so clustering goes only one level deep.
                    // Each child then takes the parent's velocity so the group drifts together,
                    // but it keeps its own random spin.
                    Debris child = Debris.Create(Type, offsetPoint, Ship, false);
                    child.CurrentVector = nature.CurrentVector;
                }
            }

            return nature;
        }

        /// <summary>
        /// Writes ten values in this exact order, and DeserializeFrom must read them in the same
        /// order. The angle is narrowed from double to float. EscapePodAbsorptionTime, partitions
        /// and the distance-check timer are not saved.
        /// </summary>
        public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
        {
            Buffer.AddItem((int)TypeData.Type);
            Buffer.AddItem(WorldLocation.x);
            Buffer.AddItem(WorldLocation.y);
            Buffer.AddItem((float)CurrentAngleRadians);
            Buffer.AddItem(CurrentVector.x);
            Buffer.AddItem(CurrentVector.y);
            Buffer.AddItem(RotationSpeedRadians);
            Buffer.AddItem(NotSpawnedNaturally);
            Buffer.AddItem(RemainingFadeInTime);
            Buffer.AddItem(TurnsRemainingBeforeDisappear);
        }
        public static Debris DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
        {
            // The type comes first because the private constructor needs it to load TypeData
            // before the other fields are read.
            DebrisType type = (DebrisType)InputBuffer.ReadInt32();
            Debris nature = new Debris(type);
            // C# evaluates arguments left to right, so x is read before y, matching the write
            // order.
            nature.SetWorldLocation(InputBuffer.ReadFloat(), InputBuffer.ReadFloat());
            nature.CurrentAngleRadians = InputBuffer.ReadFloat();
            nature.CurrentVector.x = InputBuffer.ReadFloat();
            nature.CurrentVector.y = InputBuffer.ReadFloat();
            nature.RotationSpeedRadians = InputBuffer.ReadFloat();
            nature.NotSpawnedNaturally = InputBuffer.ReadBool();
            nature.RemainingFadeInTime = InputBuffer.ReadFloat();

            // Saves older than this version have no countdown value, so
            // TurnsRemainingBeforeDisappear keeps its default of -1.
            if (DeserializingWorldVersion >= WorldSerializationVersion._100_EscapePodsDisappearing)
                nature.TurnsRemainingBeforeDisappear = InputBuffer.ReadInt32();

            return nature;
        }
        #endregion

        /// <summary>
        /// This field is public, but writing it directly skips the partition update done in
        /// SetWorldLocation.
        /// </summary>
        public Vector2 neverWriteDirectly_worldLocation = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        /// <summary>
        /// Holds -1 until Create or DeserializeFrom sets a real angle.
        /// </summary>
        public double CurrentAngleRadians = -1;
        public Vector2 CurrentVector;
        public float RotationSpeedRadians;
        public bool NotSpawnedNaturally;
        public float RemainingFadeInTime;
        /// <summary>
        /// Only a positive value draws the turn countdown over an escape pod, so the default of -1
        /// shows nothing.
        /// </summary>
        public int TurnsRemainingBeforeDisappear = -1;
        /// <summary>
        /// Counts the seconds the player ship has stayed within range of this pod. It resets to 0
        /// when the ship leaves range and is capped at 0.33 when the rescue fires, and RenderDebris
        /// uses it to size the capture beams.
        /// </summary>
        public float EscapePodAbsorptionTime = 0;
        /// <summary>
        /// UpdatePartitioningFor keeps this list up to date as the debris moves, and
        /// DoOnRemovalLogic empties it.
        /// </summary>
        public List<PartitionedSpace.Partition> PartitionsIAmCurrentlyWithin = new List<PartitionedSpace.Partition>();
        /// <summary>
        /// While this is positive, the play-area distance check is skipped.
        /// </summary>
        private float TimeUntilNextDistanceFromCenterCheck = 0;
        /// <summary>
        /// The current combat is read on every access, so its members fail when no combat is
        /// running.
        /// </summary>
        private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }
        public void RenderDebris(UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow)
        {
            Color color = ColorMath.White;
            int alpha;
            if(RemainingFadeInTime > 0)
            {
                // Alpha grows from 0 to 255 as the fade time runs down. For example, 0.375 seconds
                // left gives 255 × 0.375 / 0.75 = 127.5, which rounds to 128. At 0 or below, the
                // colour stays fully opaque white.
                alpha = Mathf.RoundToInt(255 * (0.75f - RemainingFadeInTime) / 0.75f);
                color = ColorMath.FromARGB(alpha, color);
            }
            GameImage Image = TypeData.Image;
            if (Image == null)
                return;
            // Debris at a negative x is not drawn at all.
            if (this.WorldLocation.x < 0)
                return;
            float RotateDegrees = Mat.RadiansToDegrees((float)this.CurrentAngleRadians);
            float scaleMod = 1.0f;
            // Zooming out enlarges the sprite. A zoom of 0.5 gives a scaleMod of 1.5, and any zoom
            // of 1 or more leaves it at 1.
            if (Game.Instance.Zoom < 1f)
                scaleMod += (1f - Game.Instance.Zoom) * 1f;

            //Escape Pod GL barrier
            if (TypeData.IsEscapePod &&
                World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                R.DrawImageScaled(Image, Mathf.RoundToInt(WorldLocation.x), Mathf.RoundToInt(WorldLocation.y),
                ColorMath.FromAlphaAndColor(ColorMath.LightGreen, 0.5f), ShaderType.Experimental, RotateDegrees, 0, scaleMod * (1.2f + Mathf.Sin(Time.time * 8f) * 0.2f),
                false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_DebrisUnsorted);

            // Besides this main sprite, an escape pod between turns also gets the half-alpha
            // light-green copy drawn above. That copy pulses between 1.0 and 1.4 times scaleMod,
            // following sin(time × 8).
            R.DrawImageScaled(Image, Mathf.RoundToInt(WorldLocation.x), Mathf.RoundToInt(WorldLocation.y),
                color, ShaderType.Normal, RotateDegrees, 0, scaleMod, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center,
                DrawLayer.Combat_DebrisUnsorted);

            // Capture beams are drawn only while a pod is being absorbed, the player ship exists,
            // and the combat has not concluded.
            if (TypeData.IsEscapePod &&
                EscapePodAbsorptionTime > 0 &&
                World.Instance.CurrentCombat != null &&
                World.Instance.CurrentCombat.PlayerShip != null &&
                World.Instance.CurrentCombat.GetCombatConclusion() == ContractConclusionType.NotConcluded)
            {
                // Beam width grows with absorption time, from 0.1 at the start to 1.1 at the 0.33
                // cap. At 0.165 seconds the width is 0.6.
                float captureBeamSize = 0.1f + (EscapePodAbsorptionTime / 0.33f) * 1.0f;
                ShotTypeData shotData = ShotType.CaptureBeam.GetData();
                // The CaptureBeam animator advances by this frame's delta before its current image
                // is used for the beams.
                shotData.AnimatorToCopy_Friend.UpdateNonSim(Game.Instance.GameDeltaTime);
                // Nine beams run from the player ship to the pod. They start at the ship's centre,
                // at ±32 on each axis, and at four ±16 diagonals, and all end at the pod's centre.
                Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.ZeroZeroPoint, //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                  Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(-32, 0), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                 Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(32, 0), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                   Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(0, -32), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);

                 Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(0, 32), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                  Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(-16, 16), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                 Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(16, -16), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                  Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(-16, -16), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
                 Shot.DrawBeam(R, //R
                    World.Instance.CurrentCombat.PlayerShip.WorldLocation, //start
                    this.WorldLocation, //end
                    ZenmevelPoint.Create(16, 16), //start offset
                    ZenmevelPoint.ZeroZeroPoint, //end offset
                    ColorMath.White, //color
                    shotData.Type, //type
                    captureBeamSize,
                    shotData.AnimatorToCopy_Friend.Image,
                    DrawLayer.Combat_ShotsUnsorted);
            }

            if (TypeData.IsEscapePod && TurnsRemainingBeforeDisappear > 0 &&
                World.Instance.CurrentCombat != null &&
                World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0
                && !World.Instance.CurrentCombat.NextTurn_HasSetMovement)
            {
                // The count is drawn in screen units, so the pod's world position is first
                // converted with PointToCursor.
                ZenmevelPoint asZenmevel = Game.Instance.PointToCursor(ZenmevelPoint.FromUnityVector2(this.WorldLocation));
                R.DrawSpriteTextAutosized(this.TurnsRemainingBeforeDisappear.ToString(), asZenmevel.X, asZenmevel.Y,
                    10000, 0, 0, AnchorLocation.Center, ColorMath.White,
                        BitmapFontType.UnispaceGlowGreen, 14, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length,
                        false, null, SpriteText.Alignment_Type.Center,
                        DrawLayer.Combat_ShipTitlesUnsorted);
            }
        }

        /// <summary>
        /// This is an empty hook with nothing to do each frame.
        /// </summary>
        public void UpdateNonFixedAnimations()
        {
        }

        /// <summary>NOTE: Only does gameplay sim steps! No visuals!</summary>
        /// <param name="EffectiveDeltaTime">The delta time</param>
        /// <returns>True if the debris is done and should be removed, false otherwise</returns>
        public bool DoDebrisStepLogic(float EffectiveDeltaTime)
        {
            // The fade time keeps going negative after the fade ends. Only its sign is checked
            // afterwards.
            RemainingFadeInTime -= EffectiveDeltaTime;

            this.CurrentAngleRadians = Mat.SafeAngleAddRadians(this.CurrentAngleRadians, this.RotationSpeedRadians * EffectiveDeltaTime);

            // X moves by the full step now. Y waits until the gravity scaling below is known.
            Vector2 nextLoc = WorldLocation;
            nextLoc.x += (this.CurrentVector.x * EffectiveDeltaTime);
            
            if (TypeData.IsEscapePod) //first, check to see if we should allow a rescue
            {
                // A pod can be rescued only after its fade-in has finished.
                if (RemainingFadeInTime <= 0)
                {
                    // Distance is measured from the pod's position before this step's move. The
                    // ship must stay within about 450 units for 0.33 seconds in total.
                    if (World.Instance.CurrentCombat != null &&
                        World.Instance.CurrentCombat.PlayerShip != null &&
                        Mat.ApproxDistanceBetweenPointsFast(WorldLocation, World.Instance.CurrentCombat.PlayerShip.WorldLocation, 450) < 450)
                    {
                        EscapePodAbsorptionTime += EffectiveDeltaTime;
                        if (EscapePodAbsorptionTime >= 0.33f)
                        {
                            EscapePodAbsorptionTime = 0.33f;
                            // Credits the rescued pilots to their race. The popup uses the
                            // singular race name when the count is 1 or less.
                            World.Instance.CurrentCombat.PlayerRescuedPilotsByRace[TypeData.RelatedRace] += TypeData.CountOfRelatedRace;
                            Game.Instance.AddNonSimFloatingText(
                                string.Format(
                                Language.Current.GetValue("RescuedPilots_Popup"),
                                TypeData.CountOfRelatedRace,
                                TypeData.CountOfRelatedRace <= 1 ?
                                TypeData.RelatedRace.GetData().Name :
                                TypeData.RelatedRace.GetData().NamePlural),
                                ZenmevelPoint.FromUnityVector2(this.WorldLocation),
                                BitmapFontType.UnispaceGlow,
                                14, -1, 2f,
                                ColorMath.White, DrawLayer.Combat_OrderLinesUnsorted, DrawIn.GameUnits);
                            // This returns before the move is applied, so the rescued pod's last
                            // step of motion is never committed.
                            return true; //send us back to be deleted
                        }
                    }
                    else
                    {
                        EscapePodAbsorptionTime = 0;
                    }
                }
            }

            float amountToMove = EffectiveDeltaTime;
            // In a gravity well only the vertical speed is scaled. The modifier depends on whether
            // the debris is moving up (negative y).
            if (CombatLocationTypeExtensionMethods.GetData(Combat.Location).GravWellIntensity > 0)
            {
                float gravityMod = Combat.GetGravityModifierFor(true, this.CurrentVector.y < 0);
                // Purely vertical motion gets the full gravity modifier.
                if (this.CurrentVector.x == 0)
                {
                    amountToMove *= 1f + gravityMod;
                }
                else
                {
                    float angleMod;
                    // angleMod runs from 0 to 1 and grows as the motion becomes more vertical. For
                    // vx=3, vy=4 it is 1 − 0.5 × 0.75 = 0.625. For vx=4, vy=3 it is 0.5 × 0.75 =
                    // 0.375. Equal components give 0.5.
                    if (Math.Abs(this.CurrentVector.y) > Math.Abs(this.CurrentVector.x))
                        angleMod = 1f - (0.5f * (Math.Abs(this.CurrentVector.x) / Math.Abs(this.CurrentVector.y)));
                    else if (Math.Abs(this.CurrentVector.y) < Math.Abs(this.CurrentVector.x))
                        angleMod = 0.5f * (Math.Abs(this.CurrentVector.y) / Math.Abs(this.CurrentVector.x));
                    else
                        angleMod = 0.5f;
                        // Despite its indentation, this line runs after the whole angleMod chain,
                        // for all three cases.
                        amountToMove *= 1f + (gravityMod * angleMod);
                }
            }

            nextLoc.y += (this.CurrentVector.y * amountToMove);

            // Applying the move in one call means the partitions are updated once per step.
            SetWorldLocation(nextLoc);

            EmitOnMovementParticleEffects();

            //Check for "at rest" for the distance-from-center stuff
            if (TypeData.RemovedIfOutsidePlayArea)
            {
                if (TimeUntilNextDistanceFromCenterCheck > 0)
                    TimeUntilNextDistanceFromCenterCheck -= Game.Instance.GameDeltaTime; //convert to time delta
                else
                {
                    // The approximate distance to the combat centre is compared with the despawn
                    // radius. At or beyond that radius, the debris is reported as finished.
                    if (Mat.ApproxDistanceBetweenPointsFast(this.WorldLocation, Configuration.CombatCenter.ToVector2(),
                        Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius())
                        >= Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius())
                    {
                        return true; //done! we're outside the play area
                    }
                }
            }
            else if (this.WorldLocation.x < 0 || this.WorldLocation.y < 0)
            {
                return true; //done, the debris is gone
            }
            return false;
        }

        private void EmitOnMovementParticleEffects()
        {
        }

        public delegate void ProcessorDelegate(Debris Item);

        /// <summary>
        /// Call this when the debris is discarded so that no partition keeps a reference to it.
        /// RemoveAt(i--) followed by the loop's i++ keeps i at 0, so the list is cleared from the
        /// front until it is empty.
        /// </summary>
        public void DoOnRemovalLogic()
        {
            for (int i = 0; i < PartitionsIAmCurrentlyWithin.Count; i++)
            {
                PartitionsIAmCurrentlyWithin[i].Debris.Remove(this);
                PartitionsIAmCurrentlyWithin.RemoveAt(i--);
            }
        }
        /// <summary>
        /// Vector2 is a struct, so changing the returned value does not move the debris.
        /// </summary>
        public Vector2 WorldLocation
        {
            get //NEVER WRITE DIRECTLY TO THIS ONE, use the method below instead!
            {
                return this.neverWriteDirectly_worldLocation;
            }
        }
        public void SetWorldLocation(float x, float y)
        {
            // Stationary debris skips repartitioning, for example when its vector is zero.
            if (x == neverWriteDirectly_worldLocation.x && y == neverWriteDirectly_worldLocation.y)
                return;

            neverWriteDirectly_worldLocation.x = x;
            neverWriteDirectly_worldLocation.y = y;

            // Partition membership is recomputed using the type's radius around the new position.
            Combat.PartitionedSpace.UpdatePartitioningFor(this.PartitionsIAmCurrentlyWithin, this.WorldLocation.ToZenmevelPoint(),
                this.TypeData.Radius, null, null, this);
        }
        public void SetWorldLocation(Vector2 point)
        {
            this.SetWorldLocation(point.x, point.y);
        }
    }

    /// <summary>
    /// Space junk settings for severity levels 0 to 10. Spawn intervals are written in milliseconds
    /// and converted to seconds at the end of the constructor.
    /// </summary>
    public class SpaceJunkSeverityData
    {
        #region simple data
        public readonly float MinSpawnInterval; //IN SECONDS!
        public readonly float MaxSpawnInterval; //IN SECONDS!
        public readonly int MaxJunk;
        public readonly float MinSpeedMultiplier;
        public readonly float MaxSpeedMultiplier;
        #endregion

        /// <summary>
        /// Any severity outside 0 to 10 throws. For example, level 5 ends up with intervals of 1.0
        /// to 2.0 seconds, at most 10 pieces of junk, and speed factors of 1.1 to 1.3.
        /// </summary>
        public SpaceJunkSeverityData(int Severity)
        {
            switch (Severity)
            {
                case 0: //no junk
                    // Level 0 allows no junk and sets its interval to 1000 seconds.
                    this.MinSpawnInterval = 1000000f;
                    this.MaxSpawnInterval = 1000000f;
                    this.MaxJunk = 0;
                    this.MinSpeedMultiplier = 1f;
                    this.MaxSpeedMultiplier = 1.2f;
                    break;
                case 1: //low
                    this.MinSpawnInterval = 1400f;
                    this.MaxSpawnInterval = 2800f;
                    this.MaxJunk = 2;
                    this.MinSpeedMultiplier = 1f;
                    this.MaxSpeedMultiplier = 1.2f;
                    break;
                case 2:
                    this.MinSpawnInterval = 1200f;
                    this.MaxSpawnInterval = 2600f;
                    this.MaxJunk = 4;
                    this.MinSpeedMultiplier = 1f;
                    this.MaxSpeedMultiplier = 1.2f;
                    break;
                case 3: //medium
                    this.MinSpawnInterval = 1200f;
                    this.MaxSpawnInterval = 2400f;
                    this.MaxJunk = 6;
                    this.MinSpeedMultiplier = 1.1f;
                    this.MaxSpeedMultiplier = 1.3f;
                    break;
                case 4:
                    this.MinSpawnInterval = 1000f;
                    this.MaxSpawnInterval = 2200f;
                    this.MaxJunk = 8;
                    this.MinSpeedMultiplier = 1.1f;
                    this.MaxSpeedMultiplier = 1.3f;
                    break;
                case 5: //high
                    this.MinSpawnInterval = 1000f;
                    this.MaxSpawnInterval = 2000f;
                    this.MaxJunk = 10;
                    this.MinSpeedMultiplier = 1.1f;
                    this.MaxSpeedMultiplier = 1.3f;
                    break;
                case 6:
                    this.MinSpawnInterval = 1000f;
                    this.MaxSpawnInterval = 1800f;
                    this.MaxJunk = 12;
                    this.MinSpeedMultiplier = 1.1f;
                    this.MaxSpeedMultiplier = 1.4f;
                    break;
                case 7: //further
                    this.MinSpawnInterval = 800f;
                    this.MaxSpawnInterval = 1600f;
                    this.MaxJunk = 15;
                    this.MinSpeedMultiplier = 1.1f;
                    this.MaxSpeedMultiplier = 1.4f;
                    break;
                case 8: //worse
                    this.MinSpawnInterval = 800f;
                    this.MaxSpawnInterval = 1400f;
                    this.MaxJunk = 18;
                    this.MinSpeedMultiplier = 1.3f;
                    this.MaxSpeedMultiplier = 1.8f;
                    break;
                case 9: //and more..
                    this.MinSpawnInterval = 600f;
                    this.MaxSpawnInterval = 1000f;
                    this.MaxJunk = 21;
                    this.MinSpeedMultiplier = 1.3f;
                    this.MaxSpeedMultiplier = 1.8f;
                    break;
                case 10: //and more!
                    this.MinSpawnInterval = 400f;
                    this.MaxSpawnInterval = 800f;
                    this.MaxJunk = 24;
                    this.MinSpeedMultiplier = 1.3f;
                    this.MaxSpeedMultiplier = 1.8f;
                    break;
                default:
                    throw new Exception("SpaceJunkSeverityData.ctor: no switch case defined for '" + Severity + "'!");
            }
            //convert the intervals from MS to S
            this.MinSpawnInterval /= 1000;
            // After the division, each interval is in seconds. For example, 1400 becomes 1.4.
            this.MaxSpawnInterval /= 1000;
        }

        /// <summary>
        /// Every entry is null until Initialize runs, and the index equals the severity.
        /// </summary>
        public static SpaceJunkSeverityData[] Lookup = new SpaceJunkSeverityData[11];

        private static bool HasInitialized = false;
        /// <summary>
        /// The HasInitialized flag makes repeated calls do nothing, so the table is built only
        /// once.
        /// </summary>
        public static void Initialize()
        {
            if (HasInitialized == true)
                return;
            HasInitialized = true;

            for (int i = 0; i < Lookup.Length; i++)
                Lookup[i] = new SpaceJunkSeverityData(i);
        }
    }

    /// <summary>
    /// Moves Scale from MinScale toward MaxScale at Increment per second. A ping-pong scaler then
    /// counts back down, while a one-way scaler jumps back to MinScale. Either way HasFinished
    /// becomes true, and it stays true until Reset. For example, Increment 2, range 0 to 1 and a
    /// delta of 0.1 take 5 updates to reach 1.
    /// </summary>
    public class Scaler
    {
        #region simple data
        /// <summary>SCALE INCREASE PER SECOND!</summary>
        public float Increment = 0;
        public float MinScale = 0;
        public float MaxScale = 0;
        public float Scale = 0;
        public bool CountsUpAndDown = false;
        public bool IsCountingUp = true;
        public bool HasFinished = false;
        #endregion
        public Scaler(float Increment, float MinScale, float MaxScale, bool CountsUpAndDown)
        {
            this.Increment = Increment;
            this.MinScale = MinScale;
            this.MaxScale = MaxScale;
            this.CountsUpAndDown = CountsUpAndDown;
            // Reset sets the starting state, counting up from MinScale.
            this.Reset();
        }

        public void Reset()
        {
            this.IsCountingUp = true;
            this.Scale = this.MinScale;
            this.HasFinished = false;
        }

        public void Update()
        {
            if (this.IsCountingUp)
            {
                // Time comes from World.Instance.GetGameDeltaTime(false).
                this.Scale += (this.Increment * World.Instance.GetGameDeltaTime(false));
                if (this.Scale >= this.MaxScale)
                {
                    if (this.CountsUpAndDown)
                    {
                        this.Scale = this.MaxScale;
                        this.IsCountingUp = false;
                    }
                    else
                    {
                        // A one-way scaler goes back to MinScale. A later Update starts counting
                        // up again even though HasFinished is still true.
                        this.Scale = this.MinScale;
                        this.HasFinished = true;
                    }
                }
            }
            else
            {
                this.Scale -= (this.Increment * World.Instance.GetGameDeltaTime(false));
                if (this.Scale <= this.MinScale)
                {
                    // A ping-pong cycle ends at MinScale and turns to count up again, so the next
                    // Update begins a new cycle.
                    this.Scale = this.MinScale;
                    this.IsCountingUp = true;
                    this.HasFinished = true;
                }
            }
        }
    }
