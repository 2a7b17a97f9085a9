/*
 * Advances one ship through one simulation tick and supplies the movement, range, shield and
 * lookup helpers that tick uses. DoShipStepLogic works in a fixed order: fade-in and shield-boost
 * cooldowns, constant spin, squadron deployment charging, cosmetic timers, shield recharge,
 * per-system steps, ramming, meteor cleanup, then choosing a destination and moving through
 * Helper_GetMovementPoint, and last the spy-probe alert. Helper_GetMovementPoint turns a
 * destination, heading and speed into one tick's displacement. It takes its acceleration and
 * braking times from the two scale-based timing methods, and its steering and forced-speed rules
 * from the modifier checks. The step reads and writes the Flock's CombatDestination and
 * CombatTargetID, so whatever one tick leaves there is what the next tick starts from. A logging
 * buffer and a seeded angle random on the Ship class are reused from ship to ship.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public partial class Ship
{
    /// <summary>
    /// Runs one tick for this ship. EffectiveDeltaTime is the full step. The local
    /// effectiveDeltaTime is reduced by any remaining fade-in and is zeroed for uncaptured
    /// powerups, so the shield-boost cooldown and the systems only see time after fade-in.
    /// Rotation, deployment, shield charge and movement all use the full step. The method returns
    /// early for hidden-and-disabled ships, and for ships still fading in while warping.
    /// </summary>
    public void DoShipStepLogic(float EffectiveDeltaTime)
    {
        // Reset at the start of every tick, so a ship that returns early or does not move reports
        // zero displacement; only the movement branch sets these to non-zero values.
        LastActualDX = 0;
        LastActualDY = 0;
        // ShouldGoTo is the deployment charge threshold. attackRange is reused: it holds the
        // smallest weapon range during movement and the distance to the player in the spy-probe
        // check.
        float ShouldGoTo = 0, attackRange;
        #region lit ships
        if (IsCompletelyHiddenAndDisabled)
        {
            // A hidden ship keeps its fade-in at 1, so after it reappears it spends a full unit of
            // time fading in; during that time GetMayBeTargeted returns false.
            this.RemainingFadeInTime = 1;
            //don't do any logic
            return;
        }
        #endregion
        #region cooldown logic for whole ship
        float effectiveDeltaTime = EffectiveDeltaTime;
        if (RemainingFadeInTime > 0)
        {
            // Fade-in consumes the front of this tick. Example: 0.3 left with a 0.5 step leaves
            // fade-in at 0 and effectiveDeltaTime at 0.2; 0.8 left consumes the whole 0.5, leaving
            // 0.3 of fade-in and effectiveDeltaTime at 0.
            float RemainingThisTick = RemainingFadeInTime;
            if (RemainingThisTick > EffectiveDeltaTime)
                RemainingThisTick = EffectiveDeltaTime;
            RemainingFadeInTime -= RemainingThisTick;
            effectiveDeltaTime -= RemainingThisTick;
        }
        // Only a warping ship stops here; a ship that is fading in without warping continues,
        // possibly with effectiveDeltaTime at 0.
        if (RemainingFadeInTime > 0 && GetIsWarpingInSim())
            return; // for now, while warping in skip the whole rest of this -- because it just causes trouble.  The ship will get unfrozen later, and will move then; until then, it should just hang in space

        // The boost cooldown only counts down for types that can have shields, and it uses
        // post-fade-in time. It is clamped to exactly 0, so the > 0 checks in GetCanDoShieldBoost
        // and DoShieldChargeLogic see it as ready.
        if (Design.TypeData.MaxShieldStrengthMultiplier > 0)
        {
            if (RemainingShieldBoostCooldown > 0)
            {
                RemainingShieldBoostCooldown -= effectiveDeltaTime;
                if (RemainingShieldBoostCooldown <= 0)
                    RemainingShieldBoostCooldown = 0;
            }
        }
        #endregion
        #region rotation for the whole ship
        // Constant spin on the full step. Only the upper bound 2π is wrapped, and the sign of the
        // angle matters elsewhere: Helper_GetMovementPoint and GetIsSteeringDisabled both handle a
        // negative angle specially.
        if (Design.TypeData.RotationSpeed != 0)
        {
            this.CurrentAngleRadians += Design.TypeData.RotationSpeed * EffectiveDeltaTime;
            if (this.CurrentAngleRadians >= Mat.TwoPID)
                this.CurrentAngleRadians -= Mat.TwoPID;
        }
        #endregion
        #region deployment logic
        // Deployment charges only for deploying types, only outside wanderer flocks and only while
        // no EMP turns remain. A withdrawing player ship loses all the charge it has built up.
        if (Design.TypeData.DeploySpeedMultiplier > 0 && this.Flock.Behavior != FlockBehaviorType.Wanderer && Combat.EMPTurnsRemaining <= 0)
        {
            if (Combat.IsPlayerWithdrawing && this == Combat.PlayerShip)
            {
                TimeSpentChargingDeployment = 0;
            }
            else
            {
                Squadron typeToDeploy = GetSquadronBeingDeployed();
                if (typeToDeploy != null)
                {
                    // The threshold scales with the squadron's DeployTanks; for example, 3 tanks
                    // gives a threshold of 48. A squadron with zero tanks never deploys and adds
                    // no charge.
                    ShouldGoTo = 16 * typeToDeploy.Type.GetData().DeployTanks;
                    if (ShouldGoTo > 0)
                    {
                        // The charge added is the product of the step, the ship's and the
                        // squadron's deploy multipliers, the difficulty multiplier, 0.3 for
                        // opportunistic sides, and the side's active-flock multiplier. Example: a
                        // 0.5 step with multipliers 2, 1 and 1 on a non-opportunistic side with
                        // flock multiplier 1 adds 1 per tick, so a threshold of 48 fills in 48
                        // ticks.
                        float Add = EffectiveDeltaTime * Design.TypeData.DeploySpeedMultiplier * typeToDeploy.GetDeploymentSpeedMulitplier();
                        Add *= World.Instance.DifficultyCombat.EveryoneDeploymentSpeedMultiplier;
                        if (Side.IsOpportunisticSide)
                            Add *= .3f;
                        TimeSpentChargingDeployment += Add * Side.CalculateSpawningMultiplierFromActiveFlocks();
                        // At most one squadron deploys per tick. Any overflow carries into the
                        // next charge: reaching 50 against a threshold of 48 leaves 2.
                        if (TimeSpentChargingDeployment >= ShouldGoTo)
                        {
                            this.DeploySquadron(typeToDeploy, false);
                            TimeSpentChargingDeployment -= ShouldGoTo;
                            if (TimeSpentChargingDeployment < 0)
                                TimeSpentChargingDeployment = 0;
                        }
                    }
                }
            }
        }
        #endregion
        #region get the game speed just once
        // Read once and shared by the cosmetic updates below (animator, firing cone and underlay),
        // which run on this game delta instead of EffectiveDeltaTime.
        float gameDeltaTime = World.Instance.GetGameDeltaTime(false);
        #endregion

        #region lit animator
        if (LitAnimator != null)
            LitAnimator.UpdateNonSim(gameDeltaTime);
        #endregion

        #region visual firing cone logic
        if (Game.Instance.GameSettings.ReduceVisualStimulation)
            FiringConeOpacity = 1;
        else
        {
            // The cone opacity swings between 0.25 and 1 at one unit per unit of game delta in
            // each direction, so each half of the swing covers 0.75. With reduced visual
            // stimulation the opacity is pinned at 1 and the direction flag is left unchanged.
            if (FiringConeOpacityIsCountingUp)
            {
                FiringConeOpacity += gameDeltaTime;
                if (FiringConeOpacity >= 1.0f)
                {
                    FiringConeOpacity = 1;
                    FiringConeOpacityIsCountingUp = false;
                }
            }
            else
            {
                FiringConeOpacity -= gameDeltaTime;
                if (FiringConeOpacity <= 0.25f)
                {
                    FiringConeOpacity = 0.25f;
                    FiringConeOpacityIsCountingUp = true;
                }
            }
        }
        #endregion

        #region spinning underlay
        // The underlay spins at 180 degrees per unit of game delta, but only while
        // IsShipTryingToMoveNonSim is set; Helper_GetMovementPoint sets and clears that flag. One
        // subtraction per tick keeps the angle below 360.
        if (Design.TypeData.SpinningUnderlayImage != null &&
            this.IsShipTryingToMoveNonSim)
        {
            SpinningUnderlayRotationDegrees += gameDeltaTime * 180;
            if (SpinningUnderlayRotationDegrees >= 360)
                SpinningUnderlayRotationDegrees -= 360;
        }
        #endregion

        #region shield logic
        // Called with the full step. The method returns at once for any ship that is not the
        // current player ship, or that is still on shield-boost cooldown.
        DoShieldChargeLogic(EffectiveDeltaTime);
        #endregion
        #region systems step logic
        // Uncaptured powerups skip every system step this tick. Systems also skip when fade-in has
        // used up the whole step.
        if (this.Design.TypeData.IsPowerup && !this.IsCaptured)
            effectiveDeltaTime = 0;
        if (effectiveDeltaTime > 0)
        {
            for (int i = 0; i < Systems.Count; i++)
            {
                ShipSystem S = Systems[i];
                S.DoSystemStep(effectiveDeltaTime);
            }
        }
        #endregion

        #region ramming damage
        // Every other ship that is alive, can take damage, is not shadow-cloaked and lies within
        // both shot collision radii takes damage equal to the smaller of the two hull strengths,
        // and the rammer takes the same amount. Example: hulls of 300 and 120 mean both take 120.
        // This repeats on every tick the overlap lasts.
        if (Design.TypeData.RamsOtherShips && !this.GetHasBeenDestroyed())
            Combat.DoForShips(ship =>
            {
                if (ship == this)
                    return;
                if (ship.GetHasBeenDestroyed())
                    return;
                // Centre distance is compared with the sum of both CollisionRadiusShot values;
                // radii of 40 and 60 collide within 100.
                if (ship.GetDistanceTo(this, false) > (this.Design.TypeData.CollisionRadiusShot + ship.Design.TypeData.CollisionRadiusShot))
                    return;
                if (ship.Design.TypeData.ImmuneToAllDamage ||
                    ship.IsCompletelyHiddenAndDisabled)
                    return;
                if (ship.CloakingType == CloakingType.Shadow)
                    return;
                int damage = Math.Min(GetCurrentHullStrength(), ship.GetCurrentHullStrength());
                ship.TakeDamage(damage, null, true);
                this.TakeDamage(damage, null, true);
            });
        #endregion

        #region cleanup metoer if it's out of combat sphere
        // Cleared every tick for each ship that gets this far; nothing in this method sets the
        // flag again.
        this.IsInContactWithDebris = false;
        if (Design.TypeData.IsMeteor)
        {
            // A meteor at or beyond the despawn radius from the combat centre is removed by
            // applying 999999999 damage through the normal TakeDamage path.
            if (Mat.ApproxDistanceBetweenPointsFast(this.WorldLocation, Configuration.CombatCenter.ToVector2(), Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius()) >= Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius())
                this.TakeDamage(999999999, null, true);
        }
        #endregion

        #region movement logic
        // Movement runs only for ships that are not seeding turrets and have a positive max
        // velocity. It first chooses EndLocationVector and whether a target ship is involved, then
        // passes both to Helper_GetMovementPoint and applies the result.
        if (Design.TypeData.TurretWithSeedingFrequency <= 0 && this.GetMaxVelocity(false, false) > 0)
        {
            // A trace is collected only for the ship under the mouse, and only when this logging
            // type is enabled. The shared buffer is cleared before the trace and again after it is
            // written out.
            bool shouldLog = (Configuration.GetShouldLog(LoggingType.DoShipStep_MovementLogic) && this == Game.Instance.ShipBeingHoveredOver);
            if (shouldLog)
            {
                Ship.loggingBuffer.Clear();
                Ship.loggingBuffer.Add("DoShipStepLogic, movement logic:").Add(this.PrimaryKeyID).Add(":").Add(this.Design.TypeData.Type.ToString()).Add(":").Add(this.Side.Race.ToString()).Add(Environment.NewLine)
                    .Add("current location:").Add(this.WorldLocation.ToString());
            }
            // stopNow asks the mover to slow down and also decides which movement branch runs.
            // hasTargetShip softens the speed penalty in Helper_GetMovementPoint for turning away
            // from the destination.
            bool stopNow = false;
            bool hasTargetShip = false;
            #region determine end location
            Vector2 EndLocationVector;
            // Hunting flocks head for the player ship directly and ignore flock orders and flock
            // offsets.
            if (this.Flock.IsHuntingPlayer)
            {
                if (shouldLog)
                {
                    Ship.loggingBuffer.Add(Environment.NewLine).Add("IsHuntingPlayer branch");
                }
                // With no player ship, a cloaked player or disabled steering, the hunter aims 1000
                // units straight ahead along its heading, so it keeps flying the same way.
                if (Combat.PlayerShip == null || this.GetIsSteeringDisabled() || Combat.PlayerShip.CloakingType == CloakingType.Cloaking)
                {
                    if (shouldLog)
                    {
                        Ship.loggingBuffer.Add(Environment.NewLine).Add("No player, or cloaked player, or we can't steer, so coast");
                    }
                    //if there is no player, or the player is disabled, just go straight forward
                    EndLocationVector = WorldLocation.GetPointAtAngleAndDistance(Mat.RadiansToDegrees((float)this.CurrentAngleRadians), 1000).ToVector2();
                    hasTargetShip = false;
                }
                else
                {
                    EndLocationVector = Combat.PlayerShip.WorldLocation;
                    hasTargetShip = true;
                }
                //always go straight, forcing retargeting
                this.Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                this.Flock.CombatTargetID = -1;
            }
            else
            {
                // The order may be null. There are three outcomes: accept it into the flock
                // destination or target; blank the destination and halt; or, for an order already
                // satisfied while the ship must travel at max speed, leave the flock state
                // untouched.
                FlockOrder order = this.Flock.GetCurrentValidOrder();
                if (shouldLog)
                {
                    Ship.loggingBuffer.Add(Environment.NewLine).Add("Normal (non-hunter) branch, current order:");
                    if (order == null)
                        Ship.loggingBuffer.Add("null");
                    else
                        Ship.loggingBuffer.Add(order.TypeData.Type.ToString()).Add(":").Add(order.RelatedPoint.ToString()).Add(":").Add(order.RelatedShipID);
                }
                if (order != null &&
                    (this.Flock.GetShouldStayInMotion() ||
                     !GetIsInOrderedPosition(order)))
                {//accept the order
                    // Only Move and Attack are handled here; any other order type leaves the flock
                    // destination and target unchanged.
                    switch (order.TypeData.Type)
                    {
                        case FlockOrderType.Move:
                            // A move order sets the target to -1, so the target-ship override
                            // below does not apply.
                            this.Flock.CombatDestination = order.RelatedPoint;
                            this.Flock.CombatTargetID = -1;
                            if (shouldLog)
                            {
                                Ship.loggingBuffer.Add(Environment.NewLine).Add("Accepting move order to ").Add(this.Flock.CombatDestination.ToString());
                            }
                            break;
                        case FlockOrderType.Attack:
                            // An attack order blanks the point destination; the override below
                            // then fills it in from the target's location.
                            this.Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                            this.Flock.CombatTargetID = order.RelatedShipID;
                            if (shouldLog)
                            {
                                Ship.loggingBuffer.Add(Environment.NewLine).Add("Accepting attack order against ").Add(this.Flock.CombatTargetID);
                            }
                            break;
                    }
                }
                else if (order == null || !GetMustTravelAtMaxSpeed())
                {//clear the orders
                    if (shouldLog)
                    {
                        Ship.loggingBuffer.Add(Environment.NewLine).Add("No order or not accepting it, blanking destination");
                    }
                    // (0,0) serves as "no destination"; Helper_GetMovementPoint treats a (0,0)
                    // destination as zero remaining distance.
                    this.Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                    // When an order exists but is not accepted, the target is kept, so an earlier
                    // attack target can still steer the ship through the override below.
                    if (order == null)
                        this.Flock.CombatTargetID = -1;
                    stopNow = true;
                    // Ships of other types stop dead at once. Player-only types keep their
                    // velocity and brake through the mover, which still runs for them when stopNow
                    // is set.
                    if (!this.Design.TypeData.CanOnlyBePlayerShip)
                    {
                        this.CurrentVelocity = 0;
                        this.CurrentVector.x = 0;
                        this.CurrentVector.y = 0;
                        LastEffectiveSpeed = 0;
                        LastActualDX = 0;
                        LastActualDY = 0;
                    }
                }

                //now, check to see if the current target from the flock remains valid
                Ship targetShip = null;
                // The override applies only to a target that exists and has no cloaking of any
                // kind. A missing or cloaked target counts as no target, and the point destination
                // stays in force.
                if (this.Flock.CombatTargetID >= 0)
                    targetShip = Combat.GetShipByID(this.Flock.CombatTargetID);
                if (targetShip != null && targetShip.CloakingType != CloakingType.None)
                    targetShip = null;
                if (targetShip != null) //target ship can override everything else
                {
                    this.Flock.CombatDestination = ZenmevelPoint.FromUnityVector2(targetShip.WorldLocation);
                    if (shouldLog)
                    {
                        Ship.loggingBuffer.Add(Environment.NewLine).Add("Setting destination to target location:").Add(this.Flock.CombatDestination.ToString());
                    }
                    //now calc it
                    if (Systems.Count > 0 && this.GetIsSteeringDisabled() == false && !this.GetMustTravelAtMaxSpeed() && (this.Design.TypeData.StrafingTime <= 0 || this == this.Flock.GetLeadShip()))
                    {
                        //don't get really close if going for a direct attack
                        //so, for example, if your weapon is 500, then you want to 90% of that distance, so 450
                        attackRange = GetSmallestWeaponAttackRange();
                        // Example: a smallest weapon range of 500 gives a close-enough distance of
                        // 450. Inside that distance the ship halts, or a strafer starts strafing;
                        // outside it, the ship aims at a point on a circle of radius attackRange
                        // around the target. A ship with systems but no weapons gets a range of
                        // 1000000, so anything within 900000 counts as in range.
                        float CloseEnoughDistance = UnityEngine.Mathf.RoundToInt(attackRange * .9f);
                        if (Mat.ApproxDistanceBetweenPointsFast(this.WorldLocation, this.Flock.CombatDestination.ToVector2(), (int)CloseEnoughDistance) <= CloseEnoughDistance)
                        {
                            this.Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                            stopNow = true;
                            // Each time a strafer comes into range it gets a fresh full strafing
                            // timer, which the override below turns into flight straight ahead.
                            if (this.Design.TypeData.StrafingTime > 0)
                                this.RemainingStrafingTime = this.Design.TypeData.StrafingTime;
                            else
                            {
                                this.CurrentVector.x = 0;
                                this.CurrentVector.y = 0;
                                LastEffectiveSpeed = 0;
                            }
                            if (shouldLog)
                            {
                                Ship.loggingBuffer.Add(Environment.NewLine).Add("Clearing and blanking destination because already in range");
                            }
                        }
                        else
                        {
                            // Seeding with the sum of both IDs gives the same angle for a given
                            // attacker and target on every tick, so the approach point does not
                            // jump between frames. Pairs whose IDs add up to the same sum share an
                            // angle.
                            Ship.anglePickingRandom.ReinitializeWithSeed(this.PrimaryKeyID + targetShip.PrimaryKeyID); //use combos so they don't always pick the same retarget spot
                            int RetargetAngle = Ship.anglePickingRandom.Next(0, 360);
                            //We want ships to hang back just slightly so the other ship's can get shots in
                            this.Flock.CombatDestination = Mat.GetPointFromCircleCenterD(this.Flock.CombatDestination, attackRange, RetargetAngle);
                            if (shouldLog)
                            {
                                Ship.loggingBuffer.Add(Environment.NewLine).Add("Offsetting destination by random, result:").Add(this.Flock.CombatDestination.ToString());
                            }
                        }
                    }
                }
                // This is still the flock-level destination; the ship's own flock offset is
                // applied next.
                EndLocationVector = this.Flock.CombatDestination.ToVector2();
                if (shouldLog)
                {
                    Ship.loggingBuffer.Add(Environment.NewLine).Add("Actual destination before checking flock offset:").Add(EndLocationVector.ToString());
                }
                bool isAbsolute;
                // GetOffsetFor returns either a full position that replaces the destination
                // (isAbsolute) or a displacement that is added to it. A blank (0,0) destination
                // plus a non-zero relative offset becomes a real point that the mover will travel
                // toward.
                ZenmevelPoint offset = this.Flock.GetOffsetFor(this, order, out isAbsolute);
                if (isAbsolute)
                {
                    EndLocationVector = offset.ToVector2();
                    if (shouldLog)
                    {
                        Ship.loggingBuffer.Add(Environment.NewLine).Add("Taking absolute (non-relative) flock offset:").Add(EndLocationVector.ToString());
                    }
                }
                else
                {
                    EndLocationVector.x += offset.X;
                    EndLocationVector.y += offset.Y;
                    if (shouldLog)
                    {
                        Ship.loggingBuffer.Add(Environment.NewLine).Add("After applying relative (non-absolute) flock offset:").Add(EndLocationVector.ToString());
                    }
                }
                // True only for a valid, uncloaked target; a move order or a missing target leaves
                // this false.
                hasTargetShip = (targetShip != null);
            }
            // Strafing overrides any destination and any stop. The ship aims 100 units ahead along
            // its current heading, and the timer counts down by the full step.
            if (this.RemainingStrafingTime > 0)
            {//override, if strafing
                stopNow = false;
                this.RemainingStrafingTime -= EffectiveDeltaTime;
                EndLocationVector = Mat.GetPointFromCircleCenterD(ZenmevelPoint.FromUnityVector2(this.WorldLocation), 100, Mat.RadiansToDegrees((float)this.CurrentAngleRadians)).ToVector2();
                if (shouldLog)
                {
                    Ship.loggingBuffer.Add(Environment.NewLine).Add("Strafing overrides destination:").Add(EndLocationVector.ToString());
                }
            }

            // The offset is also added for hunters and strafers. It is skipped for the player ship
            // and for sides whose normal AI is suppressed.
            if (this != World.Instance.CurrentCombat.PlayerShip && !this.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
            {
                //if the ship has an attack offset, this gets applied last, after everything else
                //is most definitely not the player, obviously
                EndLocationVector.x += AttackTargetOffset.X;
                EndLocationVector.y += AttackTargetOffset.Y;
                if (shouldLog)
                {
                    Ship.loggingBuffer.Add(Environment.NewLine).Add("after applying AttackTargetOffset:").Add(EndLocationVector.ToString());
                }
            }

            #endregion
            #region align toward and move to the target location
            // A player-only ship with the TeleportingManiac effect jumps straight to the end
            // location on every tick it is not stopping. Its velocity, vector and displacement are
            // all reported as zero.
            if (Design.TypeData.CanOnlyBePlayerShip && this.GetHasEffect(ShipModifierEffectType.TeleportingManiac) && !stopNow)
            {
                // (0,0) means the start of the turn has not been recorded yet, so the first tick
                // that moves records the starting point.
                if (this.OriginalLocationThisTurn.x == 0 && this.OriginalLocationThisTurn.y == 0)
                    this.OriginalLocationThisTurn = WorldLocation;
                this.CurrentVelocity = 0;
                this.SetWorldLocation(EndLocationVector);
                this.CurrentVector.x = 0;
                this.CurrentVector.y = 0;
                LastEffectiveSpeed = 0;
                LastActualDX = 0;
                LastActualDY = 0;
            }
            else if (!stopNow || Design.TypeData.CanOnlyBePlayerShip)
            {
                // Runs when not stopping, and always for player-only types, so they slow down
                // through the mover instead of halting.
                float effectiveCurrentVelocity = this.CurrentVelocity;
                int effectiveMaxVelocity = GetMaxVelocity(false, false);
                if (this.OriginalLocationThisTurn.x == 0 && this.OriginalLocationThisTurn.y == 0)
                    this.OriginalLocationThisTurn = WorldLocation;
                double actualDistance, actualDX, actualDY, actualAngle, actualVelocity;
                // The flock's movement-order count minus one tells the mover how many points
                // follow this one. Zero marks the last point, which enables hard braking at close
                // range. CurrentTurningVelocityMultiplier is passed by ref, so its value carries
                // from tick to tick.
                Helper_GetMovementPoint(EffectiveDeltaTime, hasTargetShip, EndLocationVector, this.WorldLocation, this.OriginalLocationThisTurn, this.CurrentAngleRadians, effectiveCurrentVelocity, effectiveMaxVelocity, stopNow, this.Flock.GetCountOfMovementOrders() - 1, false, ref this.CurrentTurningVelocityMultiplier, out actualDistance, out actualDX, out actualDY, out actualAngle, out actualVelocity);
                this.CurrentVelocity = (float)actualVelocity;
                this.CurrentAngleRadians = actualAngle;

                // The displacement is applied directly. CurrentVector and LastEffectiveSpeed turn
                // it back into per-second values: dx of 10 over a 0.05 step gives a vector x of
                // 200.
                this.SetWorldLocation(this.WorldLocation.x + (float)actualDX, this.WorldLocation.y + (float)actualDY);
                this.CurrentVector.x = (float)actualDX / EffectiveDeltaTime; //we need to set this, since we're always trusting that the ship is its own authority from the server, and these are set entirely in simulation mode
                this.CurrentVector.y = (float)actualDY / EffectiveDeltaTime;
                this.LastEffectiveSpeed = (float)actualDistance / EffectiveDeltaTime;
                LastActualDX = (float)actualDX;
                LastActualDY = (float)actualDY;
                // Movement particles are emitted only while the ship can steer.
                if (!this.GetIsSteeringDisabled())
                    EmitOnMovementParticleEffects();
            }
            if (shouldLog)
            {
                Ship.loggingBuffer.Add(Environment.NewLine).Add("post-movement-location:").Add(this.WorldLocation.ToString());
                // The whole trace for this tick goes out as one log entry, and then the buffer is
                // cleared for the next ship.
                ZenmevelDebugging.ZenmevelDebugLog(Ship.loggingBuffer.ToString(), Verbosity.Silent);
                Ship.loggingBuffer.Clear();
            }
            #endregion

        }
        #endregion

        #region AI wakeup logic
        //for spy probes only
        if (Design.TypeData.Type == ShipType.SpyProbe && this.Flock.Behavior == FlockBehaviorType.Wanderer)
        {
            // A spy probe in a wanderer flock alerts its whole side once the player ship comes
            // within its alert radius. The first probe to do this sets wasFirstAlerted and adds
            // its race to RacesAlerted, which stops any later repeat for that race. Every flock on
            // the side becomes an attacker, which also takes this probe out of the wanderer check
            // and lets deployment charge.
            int alertRadius = GetAlertRadius();
            // Here attackRange holds the distance to the player ship, not a weapon range.
            attackRange = GetDistanceTo(Combat.PlayerShip, false);
            if (attackRange <= alertRadius)
            {
                if (!Combat.RacesAlerted.Contains(this.Side.Race))
                {
                    this.wasFirstAlerted = true;
                    Combat.RacesAlerted.Add(this.Side.Race);
                    this.Side.DoForFlocks(flock =>
                    {
                        flock.Behavior = FlockBehaviorType.Attacker;
                    });
                }
            }
            
        }
        #endregion
    }

    /// <summary>
    /// Braking time by ship scale. Player-only flagships take 2.0 whether braking hard or not;
    /// other ships take 0.25, 0.5, 0.75, or 1.3 for giant, unique and any other scale.
    /// Helper_GetMovementPoint divides the unboosted max velocity by this value to get the maximum
    /// deceleration.
    /// </summary>
    public double GetTimeDecelerationFromMaxToZero(bool IsBrakingHard)
    {
        if (Design.TypeData.IsFlagshipType && Design.TypeData.CanOnlyBePlayerShip)
        {//special
            if (IsBrakingHard)
                return 2.0;//2.0, number of seconds from max speed to full stop using brakes
            else
                return 2.0;//number of seconds from max speed to free coast
        }
        else
        {
            switch (Design.TypeData.Scale)
            {
                case ShipScale.Small:
                    return 0.25;//number of seconds from max speed to full stop
                case ShipScale.Medium:
                    return 0.50;//number of seconds from max speed to full stop
                case ShipScale.Large:
                    return 0.75;//number of seconds from max speed to full stop
                case ShipScale.Giant:
                case ShipScale.Unique:
                default:
                    return 1.30f;//number of seconds from max speed to full stop
            }
        }
    }
    /// <summary>
    /// Acceleration time by scale. For player-only flagships it depends on the current speed
    /// fraction: 1.5 below half speed and 4.0 from half speed up, so acceleration drops sharply
    /// past half. Example: a max of 600 gives 400 per second below half and 150 above it.
    /// </summary>
    public double GetTimeAccelerationFromZeroToMax(float CurrentSpeedPercent)
    {
        if (Design.TypeData.IsFlagshipType && Design.TypeData.CanOnlyBePlayerShip)
        {//special
            if (CurrentSpeedPercent < .5f)
                return 1.5;//number of seconds from full stop to find speeds up to less than 50%
            else
                return 4.0;//4.0, number of seconds from full stop to find speeds up to maximum
        }
        else
        {
            switch (Design.TypeData.Scale)
            {
                case ShipScale.Small:
                    return 0.25;//number of seconds from Zero to full Max
                case ShipScale.Medium:
                    return 0.50;//number of seconds from Zero to full Max
                case ShipScale.Large:
                    return 0.75;//number of seconds from Zero to full Max
                case ShipScale.Giant:
                case ShipScale.Unique:
                default:
                    return 1.30f;//number of seconds from Zero to full Max
            }
        }
        
    }

    /// <summary>
    /// Works out one tick of motion toward the destination without moving the ship, and returns the
    /// displacement, new heading and new velocity through the out parameters. IsForPrediction
    /// suppresses the write to IsShipTryingToMoveNonSim and picks next rather than last engine
    /// power for the player. turningVelocityMultiplier is updated in place, so the caller's value
    /// carries into its next call.
    /// </summary>
    public void Helper_GetMovementPoint(float EffectiveDeltaTime, bool hasTargetShip, Vector2 destination, Vector2 FromLocation, Vector2 OriginalLocation, double currentAngleRadians, float currentVelocity, double effectiveMaxVelocity, bool IsTryingToStop, int CountOfFurtherPointsAfterThisOne, bool IsForPrediction, ref double turningVelocityMultiplier, out double distanceToMove, out double actualDX, out double actualDY, out double actualAngle, out double actualVelocity)
    {
        // Acceleration time takes the current speed fraction; 300 out of a max of 600 passes 0.5.
        // DoShipStepLogic only calls this with a positive max velocity.
        double TimeToGetInto = GetTimeAccelerationFromZeroToMax(currentVelocity / (float)effectiveMaxVelocity);
        double maxAccel = effectiveMaxVelocity / TimeToGetInto; //in velocity units per second

        double remainingDistance = (destination.x == 0 && destination.y == 0) ? 0 : FromLocation.GetDistanceTo(destination, false);
        bool isVeryClose = false;
        // Within 200 units of the last point, braking uses the hard-braking time. For ships other
        // than player-only flagships, that time is the same either way.
        if (remainingDistance < 200 && CountOfFurtherPointsAfterThisOne == 0)
        {
            //we want to go ahead and roll up to the full amount, if we're stopping.  Otherwise it's ugly.  but only if it's the last point
            isVeryClose = true;
        }

        double TimeToStopFrom = GetTimeDecelerationFromMaxToZero(isVeryClose);
        // Maximum deceleration uses GetMaxVelocity(false, true), which can differ from the
        // effectiveMaxVelocity passed in.
        double maxDecel = GetMaxVelocity(false, true) / TimeToStopFrom;
        //figure out the decel we want based on our normal TimeToStopFrom
        double decel = currentVelocity / maxDecel;
        if (remainingDistance > 1400) //less than 1.4 seconds -- force a NORMAL brakeStopper!
            decel = .2f;
        else if (remainingDistance > 1200) //less than 1.2 seconds
            decel *= .3f;
        else if (remainingDistance > 1000) //less than 1.0 seconds
            decel *= .4f;
        else if (remainingDistance > 800) //less than 0.8 seconds
            decel *= .5f;
        else if (remainingDistance > 700) //less than 0.7 seconds
            decel *= .6f;
        else if (remainingDistance > 600) //less than 0.6 seconds
            decel *= .8f;
        else if (remainingDistance > 500) //less than 0.5 seconds
            decel *= .9f;
        else if (remainingDistance > 400) //less than 0.4 seconds
            decel *= .95f;
        // With more than one point after this one, decel is divided by 1.3 times that count; 3
        // further points divide it by 3.9. This shrinks the braking distance, so the ship keeps
        // its speed through intermediate points.
        if (CountOfFurtherPointsAfterThisOne > 1)//if we have at least 1 movement order after this we want to have a big brakeStopper so we move in a straighter line and don't repeatedly have to change directions
        {
            decel /= 1.3f * CountOfFurtherPointsAfterThisOne;
        }

        if (!IsForPrediction) //if we're isn't the prediction, we are the prediction-defining real deal, and should set this
            this.IsShipTryingToMoveNonSim = true;

        //now make a brakeStopper for the brake maybe?
        double brakeStopper = 0;
        // Unlike remainingDistance, this is not zeroed for a (0,0) destination, so a blank
        // destination gives the distance to the origin.
        double stopDistancePoint = FromLocation.GetDistanceTo(destination, false);
        // Distance covered while braking, at half the current velocity for decel time. Example:
        // velocity 400 and decel 0.5 give 100, so the ship starts stopping once it is within 100
        // units.
        double traveledOnDecel = (currentVelocity * decel) / 2; //make the brake point ahead of time, since it'll be super jittery if we put it too close

        // The stopping branch is taken when asked to stop or when inside the braking distance. It
        // is never taken while steering is disabled or max speed is forced; those cases go to the
        // speed-up branch.
        if ((IsTryingToStop || stopDistancePoint < traveledOnDecel) && GetIsSteeringDisabled() == false && !GetMustTravelAtMaxSpeed())
        {//stopping:
            if (!IsForPrediction) //if we're isn't the prediction, we are the prediction-defining real deal, which is the end of us
                this.IsShipTryingToMoveNonSim = false;
            // The player ship sheds max deceleration per tick. Other ships scale their speed
            // linearly from 10% at the destination to 100% at the braking distance: velocity 300
            // halfway into a 100-unit braking distance gives 300*(0.1+0.9*0.5)=165.
            if (this == Combat.PlayerShip)
            {
                #region player specific stopping movement
                // When the stop was not ordered, the player ship keeps at least a tenth of max
                // velocity near the destination, so it keeps creeping in; a max of 600 keeps at
                // least 60.
                brakeStopper = currentVelocity - ((maxDecel) * EffectiveDeltaTime);
                if (!IsTryingToStop)//if the ship is trying to stop because the player told it to, we're going to let it slow to a full stop
                    if (brakeStopper < effectiveMaxVelocity / 10) //if we're a little 'close' to the target -- so, just a few seconds from arrival -- BrakeStopper
                        brakeStopper = effectiveMaxVelocity / 10;
                #endregion
            }
            else
            #region non-player slow down movement (stock always BrakeStoppers its movement)
                brakeStopper = currentVelocity * (.1 + ((.9) * (stopDistancePoint / traveledOnDecel)));
            #endregion
        }
        #region speed up movement
        else
        {
            #region calculate the speed boost
            // A ship far from its destination gets a speed boost while it is not strafing and its
            // turning multiplier is at least 0.5. Example: factor 1000, floor 500, max 3 and a
            // distance of 2500 give a boost of 2.5, so a turning multiplier of 1 raises max
            // velocity 2.5 times. Ratios of 1 or less give no boost. The cap is applied before the
            // turning multiplier, and the change stays local to this call.
            if (RemainingStrafingTime <= 0 && this.Design.TypeData.SpeedBoostByDistanceFactor > 0 && turningVelocityMultiplier >= .5)
            {//strafingTime will negate this bonus for the ships that are strafing
                float approxDistanceToTarget = Mat.VeryBasicWrongRange(FromLocation, destination);
                if (approxDistanceToTarget >= Design.TypeData.SpeedBoostByDistanceFactorFloor)
                {
                    float speedBoost = (approxDistanceToTarget / Design.TypeData.SpeedBoostByDistanceFactor);
                    if (speedBoost > 1)
                    {
                        if (speedBoost > Design.TypeData.SpeedBoostByDistanceFactorMax)
                            speedBoost = Design.TypeData.SpeedBoostByDistanceFactorMax;
                        effectiveMaxVelocity *= (speedBoost * turningVelocityMultiplier);
                    }
                }
            }
            #endregion
            #region now go
            // Speed rises from the current velocity by maxAccel per tick, capped at the possibly
            // boosted max. Ships that cannot steer do not accelerate, except meteors. Example:
            // current 100, maxAccel 1200 and a 0.05 step give 160 if the max is higher.
            double maxVelocity = currentVelocity;
            if (GetIsSteeringDisabled() == false || Design.TypeData.IsMeteor)
            {
                maxVelocity += maxAccel * EffectiveDeltaTime;
            }
            brakeStopper = effectiveMaxVelocity;
            //don't max out faster than we're accelerating
            if (brakeStopper >= maxVelocity)
            {
                brakeStopper = maxVelocity;
            }
            #endregion
        }
        #endregion

        #region minimum speed
        // Every result, stopping or not and even under an ordered stop, is at least 20, so the
        // ship always creeps forward by at least 20 times the step, scaled by any facing penalty.
        if (brakeStopper < 20)
        {
            brakeStopper = 20;
        }
        #endregion

        #region max out turning speed the closer we are

        // Fixed at 1; it only scales the per-tick turn limit below.
        double turningAccel = 1f;

        #endregion

        #region use the brakestopper to figure out how far to go
        distanceToMove = brakeStopper * EffectiveDeltaTime;
        #endregion
        #region alignment
        // While stopping, the target heading is the current heading, so a stopping ship does not
        // turn.
        var effectiveAngle = IsTryingToStop ? currentAngleRadians : Mat.AngleBetweenPointsRadiansDoubleAdjusted(FromLocation.x, FromLocation.y, destination.x, destination.y);
        // A negative current angle snaps straight to the target heading with no turn limit and
        // resets the turning multiplier. Within this method this is the only way a meteor changes
        // heading, because GetIsSteeringDisabled blocks meteors whose angle is not negative.
        if (currentAngleRadians < 0)
        {
            actualAngle = Mat.SetAngleAndEnsureWithinRange(effectiveAngle, 2 * Math.PI);
            turningVelocityMultiplier = 1;
        }
        else if (this.GetIsSteeringDisabled())
        {
            // A steering-disabled ship keeps its heading, brought back into range, and its
            // distance gets no facing penalty.
            actualAngle = Mat.SetAngleAndEnsureWithinRange(currentAngleRadians, 2 * Math.PI);
        }
        else
        {
            #region logic for the direction to turn the ship so it can eventually face the forward/target angle
            //We have two angles, Current and New. 
            //for the ClockwiseDifference, we are imagining the pieces of a circle, from 0 to 2pi, laid out in a line, flat, and then text the total between two points
            //for counter, we are going back the other way
            //"IsClockwise" means that clockwise is a shorter path from Current to New than Counterclockwise is.
            //if it IS clockwise, then the number of degrees to add will be positive on effect
            double thisCircleTotalAngle = 2 * Math.PI;
            double clockwiseDifference;
            // Example: current 6.0 and target 0.5 radians give a clockwise difference of
            // 2π-6.0+0.5≈0.78 and a counter-clockwise one of 5.5, so the ship turns clockwise.
            // Ties go clockwise.
            if (currentAngleRadians <= effectiveAngle)
                clockwiseDifference = effectiveAngle - currentAngleRadians;
            else
                clockwiseDifference = thisCircleTotalAngle - currentAngleRadians + effectiveAngle;
            double counterClockwiseDifference;
            if (currentAngleRadians >= effectiveAngle)
                counterClockwiseDifference = currentAngleRadians - effectiveAngle;
            else
                counterClockwiseDifference = currentAngleRadians + (thisCircleTotalAngle - effectiveAngle);

            bool IsClockwise = clockwiseDifference <= counterClockwiseDifference;

            double anglularDifference = (IsClockwise) ? clockwiseDifference : counterClockwiseDifference;
            #endregion

            #region figure out how much it can change this frame
            // The turn rate comes from the type data or, for the player ship, from the home
            // fleet's engine power level and speed fraction. It is then scaled by the step into a
            // limit for this tick.
            double currentMaturedAngularVelocityRadiansPerSecond = Design.TypeData.MaxAngularVelocityRadiansPerSecond;
            if (World.Instance.CurrentCombat != null &&
                this == World.Instance.CurrentCombat.PlayerShip)
                currentMaturedAngularVelocityRadiansPerSecond = World.Instance.HomeFleet.GetExactTurningRadiusPowerLevel(IsForPrediction ? World.Instance.HomeFleet.NextPowerLevel_Engines : World.Instance.HomeFleet.LastPowerLevel_Engines, (float)currentVelocity / (float)effectiveMaxVelocity);
            currentMaturedAngularVelocityRadiansPerSecond *= EffectiveDeltaTime * turningAccel;

            // The turn is capped at this tick's limit and then signed by direction. Example: 0.78
            // radians to go at 3 rad/s with a 0.1 step turns 0.3 this tick.
            double weCanChangeItByThisMuch = anglularDifference;
            if (weCanChangeItByThisMuch >= 0)
            {
                if (weCanChangeItByThisMuch > currentMaturedAngularVelocityRadiansPerSecond)
                    weCanChangeItByThisMuch = currentMaturedAngularVelocityRadiansPerSecond;
            }
            else
            {
                if (-weCanChangeItByThisMuch > currentMaturedAngularVelocityRadiansPerSecond)
                    weCanChangeItByThisMuch = -currentMaturedAngularVelocityRadiansPerSecond;
            }
            if (!IsClockwise)
                weCanChangeItByThisMuch *= -1;

            actualAngle = Mat.SetAngleAndEnsureWithinRange(currentAngleRadians + weCanChangeItByThisMuch, thisCircleTotalAngle);
            #endregion
            #region now see how that realignment affects distace

            // Ships forced to max speed skip the facing penalty and keep their full distance while
            // turning.
            if (!this.GetMustTravelAtMaxSpeed())
            {
                double absAnglularDifferenceInRadians = Math.Abs(anglularDifference);

                //full speed when facing the target, dropping to the penalty multiplier at 90 degrees or more away
                double penaltyMult = hasTargetShip ? 0.25 : 0.1;
                double facingVelocityMult;
                if (absAnglularDifferenceInRadians >= Math.PI / 2)
                    facingVelocityMult = penaltyMult;//penalty speed for 90 degrees or more away
                else if (absAnglularDifferenceInRadians <= 0)
                {
                    facingVelocityMult = 1;//100% speed for once we get all the way around
                    turningVelocityMultiplier = 1;
                }
                else
                    facingVelocityMult = (float)(1d - (1d - penaltyMult) * (absAnglularDifferenceInRadians / (Math.PI / 2)));

                #region final turning velocity multiplier catches up slowly
                // The multiplier falls by at most 0.1 per second but rises at once. Going from 1
                // down to 0.55 with a 0.1 step gives 0.99 on the first tick and takes about 4.5
                // seconds in all; facing the destination again restores full speed immediately.
                if (turningVelocityMultiplier > facingVelocityMult)
                {//coming down will be slow, so the ship feels more engaging
                    turningVelocityMultiplier -= (.1f * (float)EffectiveDeltaTime); //10% in one second at most
                    if (turningVelocityMultiplier < facingVelocityMult)
                        turningVelocityMultiplier = facingVelocityMult;
                }
                else
                {//going up will be fast, so that the lower value is applied will persist throughout the vast majority of the movement
                    turningVelocityMultiplier = facingVelocityMult;
                }
                #endregion

                //now that their facing has been taken into account
                //apply it
                if (turningVelocityMultiplier > 1)
                    turningVelocityMultiplier = 1;
                distanceToMove *= turningVelocityMultiplier;
            }
            #endregion
        }

        #endregion

        // The displacement follows the new heading, not the straight line to the destination. The
        // velocity reported is brakeStopper, before any facing penalty.
        actualDX = Math.Cos(actualAngle) * distanceToMove;
        actualDY = Math.Sin(actualAngle) * distanceToMove;
        actualVelocity = brakeStopper;
    }

    /// <summary>
    /// The smallest range among Weapon and PlayerDirectedWeapon systems. Returns 1000000 when there
    /// are none, which DoShipStepLogic then compares against distances.
    /// </summary>
    public int GetSmallestWeaponAttackRange()
    {
        int range = 1000000;
        for (int i = 0; i < Systems.Count; i++)
        {
            ShipSystem SS = Systems[i];
            switch (SS.TypeData.Category)
            {
                case ShipSystemCategory.PlayerDirectedWeapon:
                case ShipSystemCategory.Weapon:
                    int attackRange = SS.GetAttackRange(false, false);
                    if (attackRange < range)
                        range = attackRange;
                    break;
            }
        }
        return range;
    }

    /// <summary>
    /// The largest range among the same weapon categories; 0 when the ship has none.
    /// </summary>
    public int GetLargestWeaponAttackRange()
    {
        int range = 0;
        for (int i = 0; i < Systems.Count; i++)
        {
            ShipSystem SS = Systems[i];
            switch (SS.TypeData.Category)
            {
                case ShipSystemCategory.PlayerDirectedWeapon:
                case ShipSystemCategory.Weapon:
                    int attackRange = SS.GetAttackRange(false, false);
                    if (attackRange > range)
                        range = attackRange;
                    break;
            }
        }
        return range;
    }

    public bool GetIsImmuneToDebris()
    {
        bool foundIt = false;
        return foundIt;
    }

    /// <summary>
    /// Meteors with a non-negative angle can never steer. Otherwise steering is disabled by any
    /// DisableSteering modifier.
    /// </summary>
    public bool GetIsSteeringDisabled()
    {
        if (Design.TypeData.IsMeteor && this.CurrentAngleRadians >= 0)
            return true;
        bool foundIt = false;
        // Visits every modifier; once a match is found, the flag makes the remaining callbacks
        // return at once.
        DoForModifiers((Modifier) =>
        {
            if (foundIt)
                return;
            switch (Modifier.EffectType)
            {
                case ShipModifierEffectType.DisableSteering:
                    foundIt = true;
                    break;
            }
        });
        return foundIt;
    }

    /// <summary>
    /// True for non-centerpiece ships in Buddy or CowardlyFlight flocks, and for any ship with a
    /// MustTravelAtMaxSpeed modifier. When true, the mover never takes the stopping branch and
    /// skips the facing penalty, the in-range halt does not run, and an already-satisfied order is
    /// not blanked.
    /// </summary>
    public bool GetMustTravelAtMaxSpeed()
    {
        if (!this.Design.TypeData.MayBeCenterpiece)
        {//pack animals
            switch (this.Flock.Behavior)
            {
                case FlockBehaviorType.Buddy:
                case FlockBehaviorType.CowardlyFlight:
                    return true;
            }
        }
        bool foundIt = false;
        DoForModifiers((Modifier) =>
        {
            if (foundIt)
                return;
            switch (Modifier.EffectType)
            {
                case ShipModifierEffectType.MustTravelAtMaxSpeed:
                    foundIt = true;
                    break;
            }
        });
        return foundIt;
    }

    /// <summary>
    /// Gets the flat amount per second
    /// </summary>
    public float GetShieldRechargeRate(bool IsForPrediction)
    {
        // The rate is 5% of max shield per second; a max of 200 gives 10. It is zero for the rest
        // of the turn once the ship has been damaged this turn. The player ship's rate is further
        // multiplied by the home fleet's shield power level, next or last depending on
        // IsForPrediction.
        if (this.HasBeenDamagedThisTurn)
            return 0;
        else
        {
            float Final = GetMaxShieldStrength() * 0.05f;

            if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip == this)
            {
                return Final * World.Instance.HomeFleet.GetShieldRechargeMultiplierFromPowerLevel(IsForPrediction ? World.Instance.HomeFleet.NextPowerLevel_Shields : World.Instance.HomeFleet.LastPowerLevel_Shields);
            }
            else
                return Final;
        }
    }

    /// <summary>
    /// Returns the first blocking reason, checked in this order: no regen, cooldown, full shields.
    /// After each live check comes a check of a Result not generated by this process that recorded
    /// the same reason, so a recorded reason still blocks even when the live check passes. Unknown
    /// means no reason was found.
    /// </summary>
    public AbilityUseResultType GetCanDoShieldBoost(AbilityUseResult Result)
    {
        if (GetShieldRechargeRate(false) <= 0)
            return AbilityUseResultType.ShipHasNoShieldRegen;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ShipHasNoShieldRegen)
            return AbilityUseResultType.ShipHasNoShieldRegen;
        if (RemainingShieldBoostCooldown > 0)
            return AbilityUseResultType.ShipIsStillOnShieldBoostCooldown;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ShipIsStillOnShieldBoostCooldown)
            return AbilityUseResultType.ShipIsStillOnShieldBoostCooldown;
        if (GetCurrentShieldStrength() >= GetMaxShieldStrength())
            return AbilityUseResultType.ShipIsAlreadyAtMaxShields;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ShipIsAlreadyAtMaxShields)
            return AbilityUseResultType.ShipIsAlreadyAtMaxShields;

        return AbilityUseResultType.Unknown;
    }

    /// <summary>
    /// Shield regen for the player ship only: fractional points build up and whole points are
    /// restored by lowering ShieldStrengthLost. Example: a rate of 10 per second with 0.05 steps
    /// adds 0.5 per tick, so every second tick restores 1 point and plays a sound.
    /// </summary>
    public void DoShieldChargeLogic(float EffectiveDeltaTime)
    {
        if (World.Instance.CurrentCombat == null || World.Instance.CurrentCombat.PlayerShip != this)
            return;
        //only charge the player shield per sec
        if (RemainingShieldBoostCooldown > 0)
            return;
        float ED = EffectiveDeltaTime;
        if (ED <= 0)
            return;
        PartialShieldRechargeCounter += (GetShieldRechargeRate(false)/*per second then*/) * ED;
        if (PartialShieldRechargeCounter < 1)
            return;
        // Only whole points are applied and the fraction stays in the counter. ShieldStrengthLost
        // is clamped at zero, so regen beyond full shields is discarded.
        int wholes = Mathf.FloorToInt(PartialShieldRechargeCounter);
        ShieldStrengthLost -= wholes;
        if (ShieldStrengthLost < 0)
            ShieldStrengthLost = 0;
        PartialShieldRechargeCounter -= wholes;
        string[] sounds;
        // The player side, or a missing enemy list, uses the player boost sounds; one entry is
        // picked from the permanent random.
        if (Configuration.EnemyBoostShieldsSounds == null || this.Side.SideType == CombatSideType.Player)
            sounds = Configuration.PlayerBoostShieldsSounds;
        else
            sounds = Configuration.EnemyBoostShieldsSounds;
        if (sounds != null)
        {
            string sound = sounds[Configuration.PermanentRandom.Next(0, sounds.Length)];
            if (sound != "")
                Game.Instance.PlaySound(sound, Combat.GetContextualSoundMultiplier(this.WorldLocation, this.Side.SideType == CombatSideType.Player, this == World.Instance.CurrentCombat.PlayerShip));
        }
    }

    /// <summary>
    /// Returns the first system of the given type in list order, or null.
    /// </summary>
    private ShipSystem GetSystemOfType(ShipSystemType shipSystemType)
    {
        for (int i = 0; i < this.Systems.Count; i++)
        {
            ShipSystem se = Systems[i];
            if (se.TypeData.Type != shipSystemType)
                continue;
            return se;
        }
        return null;
    }

    public void DoNonWeaponCooldownLogic(float EffectiveDeltaTime)
    {

    }
    /// <summary>
    /// A ship still fading in cannot be targeted. DoShipStepLogic sets fade-in to 1 on hidden
    /// ships, so they stay untargetable until that has run out after they reappear.
    /// </summary>
    public bool GetMayBeTargeted()
    {
        if (this.RemainingFadeInTime > 0)
            return false;
        return true;
    }

    /// <summary>
    /// Picks a random point from the first drone-bay offset list only, using the combat random;
    /// each pick consumes one value from it. Returns (0,0) when there is no list or the list is
    /// empty.
    /// </summary>
    public ZenmevelPoint GetRandomDroneBayOffset()
    {
        if (!(this.Design.TypeData.DroneBayOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        List<ZenmevelPoint> weaponOffsets = this.Design.TypeData.DroneBayOffsets[0];
        if (!(weaponOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        return weaponOffsets[World.Instance.CombatRandom.Next(0, weaponOffsets.Count)];
    }
    /// <summary>
    /// Same selection as GetRandomDroneBayOffset, over the direct-fire offsets.
    /// </summary>
    public ZenmevelPoint GetRandomDirectFireOffset()
    {
        if (!(this.Design.TypeData.DirectFireOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        List<ZenmevelPoint> weaponOffsets = this.Design.TypeData.DirectFireOffsets[0];
        if (!(weaponOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        return weaponOffsets[World.Instance.CombatRandom.Next(0, weaponOffsets.Count)];
    }
    /// <summary>
    /// Same selection again, over the shootable offsets.
    /// </summary>
    public ZenmevelPoint GetRandomShootableOffset()
    {
        if (!(this.Design.TypeData.ShootableOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        List<ZenmevelPoint> weaponOffsets = this.Design.TypeData.ShootableOffsets[0];
        if (!(weaponOffsets.Count > 0))
            return ZenmevelPoint.ZeroZeroPoint;
        ZenmevelPoint offSet = weaponOffsets[World.Instance.CombatRandom.Next(0, weaponOffsets.Count)];
        return offSet;
    }

    /// <summary>
    /// Skipped completely when contrails are turned off. Every profile shares one
    /// accumulated-seconds counter, passed by ref, which grows by the game delta once per call
    /// before the profiles run.
    /// </summary>
    private void EmitOnMovementParticleEffects()
    {
        if (Game.Instance.GameSettings.DisableContrails)
            return;
        if (Design.TypeData.OnMovementNonSimEffectSpawningProfiles != null)
        {
            int leftOffset = 0;
            SetHueVariables(false);
            float TimeToSpawnFromScratch = World.Instance.GetGameDeltaTime(true); //we may not want to account for timestop for spawning ships from scratch!!
            accumulatedOnMovementSeconds += TimeToSpawnFromScratch;
            for (int i = 0; i < Design.TypeData.OnMovementNonSimEffectSpawningProfiles.Count; i++)
            {
                NonSimEffectSpawningProfile prof = Design.TypeData.OnMovementNonSimEffectSpawningProfiles[i];
                // Profiles tied to the entity get an offset from it; world-space profiles get the
                // ship's rounded position.
                if (prof.ShouldStayRelativeToEntity)
                {

                    prof.CreateEffect(null, ZenmevelPoint.Create(leftOffset, 0), 0, 0, ref this.accumulatedOnMovementSeconds, true, useHSV, nextHueShift, TimeToSpawnFromScratch);
                }
                else
                {
                    //round to get it to be a full pixel, or it may get confused and spawn every frame when on a fractional pixel
                    prof.CreateEffect(null, ZenmevelPoint.Create(Mathf.RoundToInt(WorldLocation.x) + leftOffset, Mathf.RoundToInt(WorldLocation.y)), 0, 0, ref this.accumulatedOnMovementSeconds, false, useHSV, nextHueShift, TimeToSpawnFromScratch);
                }
            }
        }
    }

    /// <summary>
    /// Moves this ship's ID from its current constellation, if it has one, to Other; passing null
    /// only removes it. Only the first constellation that lists the ID has it removed.
    /// </summary>
    public void SwitchConstellationAssignmentTo(Constellation Other)
    {
        Constellation Current = GetAssignedConstellation();
        if (Current != null)
            Current.AssignedFlagshipIDs.Remove(this.PrimaryKeyID);
        if (Other != null)
            Other.AssignedFlagshipIDs.Add(this.PrimaryKeyID);
    }
    /// <summary>
    /// Linear search that returns the first constellation listing this ship's ID, or null.
    /// </summary>
    public Constellation GetAssignedConstellation()
    {
        for (int i = 0; i < Combat.Constellations.Count; i++)
        {
            Constellation c = Combat.Constellations[i];
            if (c.AssignedFlagshipIDs.Contains(this.PrimaryKeyID))
                return c;
        }
        return null;
    }

    /// <summary>
    /// The nearest other ship that may be a centerpiece among those this side is friendly towards,
    /// measured with GetDistanceTo(ship, true). On a tie the earlier ship is kept; returns null
    /// when there is none.
    /// </summary>
    public Ship GetNearestFriendlyCenterpiece()
    {
        int closestDistance = 0;
        Ship closestShip = null;
        this.Side.DoForShipsIAmFriendlyTowards(ship =>
        {
            if (ship == this)
                return;
            if (!ship.Design.TypeData.MayBeCenterpiece)
                return;
            int distance = this.GetDistanceTo(ship, true);
            if (closestShip == null || distance < closestDistance)
            {
                closestShip = ship;
                closestDistance = distance;
            }
        });
        return closestShip;
    }
}
