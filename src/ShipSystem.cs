/*
 * Models one weapon, drone bay or special ability mounted on a Ship during combat, and keeps its
 * per-system state: ammunition and drones spent, charge progress, turns disabled, a target-search
 * throttle and a remembered target. DoSystemStep runs each frame; it advances the charge and, once
 * the system is charged and allowed to fire, calls ActuallyFireSalvo. ActuallyFireSalvo picks
 * targets through FindTarget, or through the player's attack mode, then spawns drones or shots.
 * FindTarget, GetDoesTargetPassBasicEligibilityTests and GetCanHit together decide which ships
 * count as targets. Player-triggered abilities are checked with GetCanDoDirectUseLogic and carried
 * out by DoDirectUseLogic. The static scratch lists are shared by every instance and cleared when
 * they are reused, so a list returned from one call is only valid until the next call that uses
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ShipSystem
{
    /// <summary>
    /// Per-type data fetched from the ShipSystemType in the constructor; almost every rule here
    /// (ammunition, range, targeting preferences, special effects) is read from it rather than
    /// stored on the instance.
    /// </summary>
    public ShipSystemTypeData TypeData;

    /// <summary>
    /// Scratch list for FindTarget's random fallback; it is cleared before it is filled and again
    /// after a pick, so it holds ships only during that step.
    /// </summary>
    private static readonly List<Ship> tempStatic_Helper_GetTarget = new List<Ship>();
    /// <summary>
    /// Returned directly by GetEnemyShipsIntersectingInstaFireShot; each call clears it, so a
    /// caller must finish with the result before making another call, as FindTarget and
    /// ActuallyFireSalvo do.
    /// </summary>
    private static readonly List<Ship> tempStatic_GetEnemyShipsIntersectingInstaFireShot = new List<Ship>();
    /// <summary>
    /// Ship IDs already shot at within the current salvo; ActuallyFireSalvo clears it at the start
    /// and passes it to FindTarget so later shots can skip those ships.
    /// </summary>
    private static readonly List<int> tempStatic_excludedTargetIDs = new List<int>();

    /// <summary>
    /// Re-reads the world's current combat on every access; outside a combat this is null, so
    /// members that use it without a check need a combat in progress.
    /// </summary>
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } } //saves like two characters per use...

    /// <summary>
    /// Ammunition used so far; the remaining amount is BaseMaxAmmunition minus this, floored at
    /// zero by GetCurrentAmmunition.
    /// </summary>
    public int SpentAmmunition = 0;
    /// <summary>
    /// Starts at 1200 seconds, above the 1000-second fallback charge time, so a new system normally
    /// counts as fully charged; DoSystemStep clamps it down to the real charge time once it is
    /// reached.
    /// </summary>
    public float SecondsSpentChargingThisShot = 1200f;
    /// <summary>
    /// Drone-bay uses so far; DoDeployDrone adds one per call, whatever the salvo size.
    /// </summary>
    public int SpentDrones = 0;//transient
    /// <summary>
    /// One-shot permission for flagship-ability weapons: DoSystemStep refuses to fire them while
    /// this is false and sets it back to false as soon as it is consumed.
    /// </summary>
    public bool IsAuthorizedToFire = false;//transient
    /// <summary>
    /// Any nonzero value disables the system; DoSystemPerTurnLogic lowers it by one per turn, and
    /// ApplyOnHitModifiersTo and DisableGravitySystems only ever raise it to their own duration.
    /// </summary>
    public int IsTemporarilyDisabledForTurns = 0;
    /// <summary>
    /// Throttle on FindTarget's full search: set to a fifth of a turn when a search finds nothing,
    /// counted down by DoSystemStep, and ignored by prediction calls.
    /// </summary>
    public float SecondsRemainingUntilAnotherFindTargetCheckAllowed = 0f; //transient
    /// <summary>
    /// -1 means no remembered target. Lock-on weapons store their last target's ID here after
    /// firing, and FindTarget returns that ship first while it stays eligible.
    /// </summary>
    public int LastTargetID = -1;
    public Ship ParentShip = null;

    /// <summary>
    /// Private so that Create and DeserializeFrom are the only ways to build an instance; both
    /// reach this constructor and so preload the type's images.
    /// </summary>
    private ShipSystem(Ship ParentShip, ShipSystemType Type)
    {
        this.ParentShip = ParentShip;
        TypeData = Type.GetData();

        PreloadAllImages();
    }
    public static ShipSystem Create(Ship ParentShip, ShipSystemType Type)
    {
        ShipSystem toReturn = new ShipSystem(ParentShip, Type);

        return toReturn;
    }
    /// <summary>
    /// Writes eight values in a fixed order that DeserializeFrom reads back in the same order;
    /// IsForSendingOverNetwork is not consulted, so saves and network sends share one layout, and a
    /// new field must be added on both sides.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem((int)this.TypeData.Type);
        Buffer.AddItem(this.SpentAmmunition);
        Buffer.AddItem(this.SecondsSpentChargingThisShot);
        Buffer.AddItem(this.SpentDrones);
        Buffer.AddItem(this.IsAuthorizedToFire);
        Buffer.AddItem(this.IsTemporarilyDisabledForTurns);
        Buffer.AddItem(this.SecondsRemainingUntilAnotherFindTargetCheckAllowed);
        Buffer.AddItem(this.LastTargetID);
    }
    /// <summary>
    /// Rebuilds a system by reading the type first, so the constructor can set up TypeData, and
    /// then the state fields in the order SerializeTo wrote them.
    /// </summary>
    public static ShipSystem DeserializeFrom(Ship ParentShip, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        ShipSystemType type = (ShipSystemType)InputBuffer.ReadInt32();
        ShipSystem toReturn = new ShipSystem(ParentShip, type);

        toReturn.SpentAmmunition = InputBuffer.ReadInt32();
        toReturn.SecondsSpentChargingThisShot = InputBuffer.ReadFloat();
        toReturn.SpentDrones = InputBuffer.ReadInt32();
        toReturn.IsAuthorizedToFire = InputBuffer.ReadBool();
        // Older worlds stored the disable duration as a float in seconds; it is floored to whole
        // turns, so a stored 2.5 × SECONDS_PER_TURN becomes 2 turns.
        if (DeserializingWorldVersion < WorldSerializationVersion._43_DurationsInTurns)
            toReturn.IsTemporarilyDisabledForTurns = Mathf.FloorToInt(InputBuffer.ReadFloat() / CombatEncounter.SECONDS_PER_TURN);
        else
            toReturn.IsTemporarilyDisabledForTurns = InputBuffer.ReadInt32();

        toReturn.SecondsRemainingUntilAnotherFindTargetCheckAllowed = InputBuffer.ReadFloat();
        toReturn.LastTargetID = InputBuffer.ReadInt32();
        
        return toReturn;
    }

    /// <summary>
    /// Delegates to the type data with the ship's side, design and pilot, plus whether this is the
    /// player's ship; it dereferences the current combat, so it needs one.
    /// </summary>
    public int GetAttackPower(bool IsForPrediction)
    {
        return TypeData.GetAttackPower(ParentShip.Side, ParentShip, ParentShip.Design, ParentShip.PilotType, ParentShip == World.Instance.CurrentCombat.PlayerShip, IsForPrediction);
    }
    /// <summary>
    /// Ammunition capacity comes straight from the type, with no per-ship modifier.
    /// </summary>
    public int GetMaxAmmunition()
    {
        return TypeData.BaseMaxAmmunition;
    }
    /// <summary>
    /// Returns -1 while the system is disabled, so callers that test for &lt;= 0 treat a disabled
    /// system as empty; with max 5 and 7 spent it returns 0, not -2.
    /// </summary>
    public int GetCurrentAmmunition() //not dependent on hardpoint count -- full accurate amount
    {
        if (this.GetIsDisabled()) return -1;
        int toReturn = this.GetMaxAmmunition() - this.SpentAmmunition;
        if (toReturn < 0) toReturn = 0;
        return toReturn;
    }
    /// <summary>
    /// Same pattern as GetCurrentAmmunition, based on MaxDroneCapacity: -1 when disabled, otherwise
    /// the remaining count floored at zero.
    /// </summary>
    public int GetCurrentDronesRemaining()
    {
        if (this.GetIsDisabled()) return -1;
        int toReturn = TypeData.MaxDroneCapacity - this.SpentDrones;
        if (toReturn < 0) toReturn = 0;
        return toReturn;
    }
    /// <summary>
    /// Returns -1 when no countdown applies: direct-fire weapons, or systems that still have
    /// ammunition (drones for drone bays). Otherwise it returns the maximum minus the progress the
    /// combat keeps for that ability index; with max 30 and progress 12 it returns 18. With no
    /// combat it returns the full maximum.
    /// </summary>
    public int GetCurrentTurnsUntilSpecialAbilityReplacement(int AbilityIndex)
    {
        if (TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon)
            return -1;
        int current = (TypeData.Category == ShipSystemCategory.DroneBay) ? this.GetCurrentDronesRemaining() : GetCurrentAmmunition();
        if (current > 0) 
            return -1;
        int max = this.GetMaxTurnsUntilSpecialAbilityReplacement();
        if (World.Instance.CurrentCombat == null)
            return max;
        else
            return max - World.Instance.CurrentCombat.TurnProgressTowardReplacingAbility[AbilityIndex];
    }
    /// <summary>
    /// Every ability type gets 30 turns except Operations, whose 10000 turns keeps it from being
    /// replaced within a normal combat.
    /// </summary>
    public int GetMaxTurnsUntilSpecialAbilityReplacement()
    {
        switch (TypeData.FlagshipAbilityType)
        {
            default://rarely used, but is for case PlayerFlagshipAbility.ProximityMine, and may be used later for others
                return 30;
            case PlayerFlagshipAbilityType.Operations:
                return 10000;
        } 
    }
    public float GetWeaponFireRate()
    {
        return TypeData.GetWeaponFireRate(ParentShip, ParentShip.Design, ParentShip.PilotType);
    }
    /// <summary>
    /// Charge time in seconds. A positive OverrideWeaponChargeTurns wins and is converted at
    /// SECONDS_PER_TURN per turn; otherwise it is 1 / fire rate, so a rate of 0.5 gives 2 seconds.
    /// A rate of zero or less gives 1000 seconds instead of dividing by zero.
    /// </summary>
    public float GetWeaponChargeTime()
    {
        if (TypeData.OverrideWeaponChargeTurns > 0)
            return TypeData.OverrideWeaponChargeTurns * CombatEncounter.SECONDS_PER_TURN;
        float firerate = this.GetWeaponFireRate();
        if (firerate <= 0) return 1000; else return 1f/firerate;
    }

    public void PreloadAllImages()
    {
        TypeData.PreloadAllImages();
    }

    public void UpdateNonFixedAnimations()
    {

    }

    /// <summary>
    /// Any nonzero count, including a negative one, reports the system as disabled.
    /// </summary>
    public bool GetIsDisabled()
    {
        return !(IsTemporarilyDisabledForTurns == 0);
    }


    /// <summary>
    /// Runs its checks in a fixed order and returns the first reason that blocks a drone
    /// deployment; Unknown means deployment may go ahead. Each check is followed by a twin that
    /// returns the same reason when a Result produced elsewhere already carries it, so an
    /// externally determined reason wins even if local state now passes.
    /// </summary>
    public AbilityUseResultType GetCanDoDeployDrone(AbilityUseResult Result)
    {
        if (this.GetIsDisabled()) return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled) return AbilityUseResultType.SystemIsDisabled;

        // Also stops every system without drone capacity: remaining drones are 0, or -1 when
        // disabled, so ActuallyFireSalvo's per-shot call to this method never deploys drones from
        // ordinary weapons.
        if (!(this.GetCurrentDronesRemaining() > 0)) return AbilityUseResultType.SystemHasNoRemainingDrones;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemHasNoRemainingDrones) return AbilityUseResultType.SystemHasNoRemainingDrones;

        // Cooldown applies only when there is a positive charge time and the charge has not
        // reached it.
        if (this.GetWeaponChargeTime() > 0 && this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime()) return AbilityUseResultType.SystemIsStillOnCooldown;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown) return AbilityUseResultType.SystemIsStillOnCooldown;

        // An EMP active on the combat blocks deployment for as long as EMPTurnsRemaining is above
        // zero.
        if (Combat.EMPTurnsRemaining > 0) return AbilityUseResultType.CombatAreaIsEMPd;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatAreaIsEMPd) return AbilityUseResultType.CombatAreaIsEMPd;

        // Drone types that need a gravity well are blocked at locations whose GravWellIntensity is
        // zero or less.
        if (TypeData.RequiresGravityWell && Combat.Location.GetData().GravWellIntensity <= 0) return AbilityUseResultType.DroneTypeRequiresGravityWell;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.DroneTypeRequiresGravityWell) return AbilityUseResultType.DroneTypeRequiresGravityWell;

        // Types flagged IsDisabledDuringDuels cannot deploy in duel scenarios.
        if (TypeData.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario) return AbilityUseResultType.IsDisabledDuringDuels;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels) return AbilityUseResultType.IsDisabledDuringDuels;

        return AbilityUseResultType.Unknown;
    }
    /// <summary>
    /// Spawns one flock of drones on the parent's side, with as many drones as the salvo size;
    /// SpentDrones rises by only one per call, however many drones appear.
    /// </summary>
    public void DoDeployDrone()
    {
        // A salvo size below 1 is raised to 1, so each call spawns at least one drone.
        int salvoSize = TypeData.NumberOfShotsPerSalvo; if (salvoSize < 1) salvoSize = 1;

        Flock newFlock = ParentShip.Side.GetNewFlock();
        newFlock.Behavior = TypeData.DeployDrone_Behavior;
        // A Buddy flock is tied to the parent ship through AIRelatedShipID.
        if (newFlock.Behavior == FlockBehaviorType.Buddy)
            newFlock.AIRelatedShipID = this.ParentShip.PrimaryKeyID;
        newFlock.Formation = TypeData.DeployDrone_Formation;
        
        for (int i = 0; i < salvoSize; i++)
        {
            // Each drone starts at the parent's position and fades in over 0.3 of a turn from a
            // random drone-bay offset. Its DeployedOnTurn is checked in DoSystemStep, which keeps
            // a drone's weapons from firing on the turn it was deployed.
            Ship newShip = Ship.CreateNewOnServerOnly(newFlock, TypeData.CanDeployDroneOfType, this.ParentShip.PilotType, null);
            newShip.SetWorldLocation(ParentShip.WorldLocation);
            newShip.DeployedOnTurn = Combat.CurrentTurn;
            newShip.RemainingFadeInTime = CombatEncounter.SECONDS_PER_TURN * 0.3f;
            newShip.FadingInFromOffset = this.ParentShip.GetRandomDroneBayOffset();
            // The use sound plays once per drone spawned, not once per call.
            this.PlayOnUseSound();
        }
        // Ability-use statistics are only kept for the player's ship.
        if (ParentShip == Combat.PlayerShip)
            Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] = Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] + 1;

         this.SpentDrones++;
    }


    /// <summary>
    /// Picks one target, or null. The order of the blocks is the targeting priority, and each block
    /// returns as soon as it finds something. First come the wanderer lockout and the flock's
    /// current Attack order. Next come the remembered LastTargetID and the search throttle. Then
    /// come the type-specific preferences, and last a random choice among all eligible ships.
    /// JustCheckingToSeeIfCanFireAtAll is passed to the eligibility tests as the inverse of their
    /// "actually firing" flag, and it skips the costly beam-count block; IsForPrediction bypasses
    /// the throttle and never sets it.
    /// </summary>
    public Ship FindTarget(List<int> ExcludedTargetIDs, bool JustCheckingToSeeIfCanFireAtAll, bool IsForPrediction)
    {
        //I could cache this; for all uses except the LastTargetID and the MostRecentOrder, all .....generally ..... ought to be the
        //same results as long as it's the same frame... but, meh.  Maybe I'll add a frame count stamp on the cached value for later.

        if (ParentShip != null && !ParentShip.Design.TypeData.CanFireInWandererMode && ParentShip.Flock.Behavior == FlockBehaviorType.Wanderer)
            return null;

        //THE ORDER OF FOLLOWING THESE BLOCKS IS VERY IMPORTANT!  It establishes the priority for targeting!
        FlockOrder AreThereAnyCurrentOrders = ParentShip.Flock.GetCurrentValidOrder();
        // A direct Attack order is tested with IsDirectOrder set, so the target's
        // DoNotAutotargetIfWanderer flag does not exclude it, but excluded IDs, range and firing
        // arc still apply.
        if (AreThereAnyCurrentOrders != null)
        {
            switch (AreThereAnyCurrentOrders.TypeData.Type)
            {
                case FlockOrderType.Attack:
                    Ship what = Combat.GetShipByID(AreThereAnyCurrentOrders.RelatedShipID);
                    if (this.GetDoesTargetPassBasicEligibilityTests(what, ExcludedTargetIDs, true, !JustCheckingToSeeIfCanFireAtAll, true))
                    {
                        // When the ordered target differs from the remembered one, the memory is
                        // dropped so that a later search does not switch back to the old target.
                        if (this.LastTargetID != -1 && this.LastTargetID != what.PrimaryKeyID)
                            this.LastTargetID = -1;
                        return what;
                    }
                    break;
            }
        }
        // Memory is skipped for nearest-flagship types; a remembered ship that is gone or no
        // longer eligible is forgotten, and the search goes on to the other blocks.
        if (this.LastTargetID != -1 && !this.TypeData.OnlyTargetsNearestFlagship)
        {
            Ship what = Combat.GetShipByID(LastTargetID);
            if (what == null || !this.GetDoesTargetPassBasicEligibilityTests(what, ExcludedTargetIDs, true, !JustCheckingToSeeIfCanFireAtAll, true))
                this.LastTargetID = -1;
            else return what;
        }

        // The throttle is checked only after orders and memory, so those still return a target
        // while the full search is on hold.
        if (!IsForPrediction)
        { //little optimization for not re-evaluating too often in the presence of few targets, but also gives some randomness to the targeting choice
            if (this.SecondsRemainingUntilAnotherFindTargetCheckAllowed > 0f)
                return null;
        }

        // Returns the eligible flagship closest by approximate distance; the eligibility tests
        // already reject non-flagships for this type, and the strict comparison keeps the first
        // ship found on a tie.
        if (TypeData.OnlyTargetsNearestFlagship)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                if (bestTarget == null || Mat.ApproxDistanceBetweenPointsFast(ParentShip.WorldLocation, bestTarget.WorldLocation, -1) > Mat.ApproxDistanceBetweenPointsFast(ParentShip.WorldLocation, drone.WorldLocation, -1))
                    bestTarget = drone;
            };
            // TargetsAlliedDrones decides whether candidates come from the sides this ship is
            // friendly towards or hostile towards; every block below repeats this choice.
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // Prefers the eligible ship with the most current hull strength; on equal hull the first
        // one visited stays.
        if (TypeData.TargetsHighestHealthTarget)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                if (bestTarget == null || drone.GetCurrentHullStrength() > bestTarget.GetCurrentHullStrength())
                    bestTarget = drone;
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // First pass for flagship hunters: only flagships whose shields are already at zero,
        // choosing the one with the most hull left.
        if (TypeData.TargetsUnshieldedFlagshipsFirst)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!drone.Design.TypeData.IsFlagshipType || drone.GetCurrentShieldStrength() > 0) return;
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                if (bestTarget == null)
                    bestTarget = drone;
                else if (drone.GetCurrentHullStrength() > bestTarget.GetCurrentHullStrength())
                    bestTarget = drone;
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // Same flag as the previous block, so this pass runs only when no unshielded flagship was
        // found; it then picks the shielded flagship with the least shield remaining.
        if (TypeData.TargetsUnshieldedFlagshipsFirst)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!drone.Design.TypeData.IsFlagshipType || drone.GetCurrentShieldStrength() <= 0) return;
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                if (bestTarget == null)
                    bestTarget = drone;
                else if (drone.GetCurrentShieldStrength() < bestTarget.GetCurrentShieldStrength())
                    bestTarget = drone;
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // Only ships whose design may be a centerpiece are considered; among eligible ones the
        // highest hull wins.
        if (TypeData.TargetsCenterpiecesFirst)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!drone.Design.TypeData.MayBeCenterpiece) return;
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                if (bestTarget == null)
                    bestTarget = drone;
                else if (drone.GetCurrentHullStrength() > bestTarget.GetCurrentHullStrength())
                    bestTarget = drone;
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // Weapons that work through or against shields take the first eligible ship with shields
        // up, in visiting order; there is no comparison between candidates.
        if (TypeData.DamageThroughShieldsMultiplier > 0 || TypeData.DamageMultiplierVsShields > 1 || TypeData.KillsShieldsIfHitsThem)
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                // Once a ship is chosen, later candidates are ignored.
                if (bestTarget != null) return; //no override here
                if (!(drone.GetCurrentShieldStrength() > 0)) return;
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                bestTarget = drone;
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            if (bestTarget != null)
                return bestTarget;
        }

        // For beam weapons that hit everything in line, each eligible candidate is scored by how
        // many other ships the beam toward it would cross, and the highest score wins; with counts
        // 0, 2 and 2 the first ship scoring 2 is kept. Skipped when only checking, because of the
        // per-candidate line tests.
        if (TypeData.HitsAllIntersectingTargets && !JustCheckingToSeeIfCanFireAtAll)
        {
            Ship highestTargetCountTarget = null;
            int highestTargetCount = -1;
            Ship.ProcessorDelegate del = delegate(Ship drone)
            {
                if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
                int count = GetEnemyShipsIntersectingInstaFireShot(ParentShip.WorldLocation.GetAngleToDegrees(drone.WorldLocation), drone).Count;
                if (count > highestTargetCount)
                {
                    highestTargetCount = count;
                    highestTargetCountTarget = drone;
                }
            };
            if (TypeData.TargetsAlliedDrones)
                ParentShip.Side.DoForShipsIAmFriendlyTowards(del);
            else
                ParentShip.Side.DoForShipsIAmHostileTowards(del);

            // The shared intersection list was refilled for every candidate, so it is emptied here
            // rather than left holding ships.
            tempStatic_GetEnemyShipsIntersectingInstaFireShot.Clear();
            if (highestTargetCountTarget != null)
                return highestTargetCountTarget;
        }



        //default to random
        tempStatic_Helper_GetTarget.Clear();
        // The random fallback also requires GetMayBeTargeted, which the preference blocks above do
        // not check.
        Ship.ProcessorDelegate processor = delegate(Ship drone)
        {
            if (!drone.GetMayBeTargeted()) return;
            if (!GetDoesTargetPassBasicEligibilityTests(drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true)) return;
            tempStatic_Helper_GetTarget.Add(drone);
        };
        if (TypeData.TargetsAlliedDrones)
            ParentShip.Side.DoForShipsIAmFriendlyTowards(processor);
        else
            ParentShip.Side.DoForShipsIAmHostileTowards(processor);

        // When nothing is eligible, the full search is held off for a fifth of a turn, unless this
        // is a prediction, so it is not repeated every frame.
        if (tempStatic_Helper_GetTarget.Count <= 0)
        {
            if (!IsForPrediction)
                this.SecondsRemainingUntilAnotherFindTargetCheckAllowed = CombatEncounter.SECONDS_PER_TURN * 0.2f;
            return null;
        }
        // A uniform pick using CombatRandom; prediction calls that reach this point draw from the
        // same random stream.
        Ship target = tempStatic_Helper_GetTarget[World.Instance.CombatRandom.Next(0, tempStatic_Helper_GetTarget.Count)];
        tempStatic_Helper_GetTarget.Clear();
        return target;
    }

    /// <summary>
    /// The beam runs from the ship's position out to its full attack range along the given angle;
    /// the end point is a fixed distance away, not the target's position.
    /// </summary>
    public void GetBeamEndpoints(float BeamAngleDegrees, out ZenmevelPoint originPoint_World, out ZenmevelPoint targetPoint_World)
    {
        originPoint_World = ZenmevelPoint.FromUnityVector2(ParentShip.WorldLocation);
        Vector2 target = originPoint_World.GetPointAtAngleAndDistance(BeamAngleDegrees, GetAttackRange(true, false)).ToVector2();
        targetPoint_World = ZenmevelPoint.FromUnityVector2(target);
    }
    /// <summary>
    /// Returns the shared static list of ships the beam crosses, never including PrimaryTarget.
    /// Normally only ships hostile to this side are tested; under PolarityCorruption every ship
    /// except the firer is tested, so allies can be caught too.
    /// </summary>
    public List<Ship> GetEnemyShipsIntersectingInstaFireShot(float BeamAngleDegrees, Ship PrimaryTarget)
    {
        List<Ship> result = tempStatic_GetEnemyShipsIntersectingInstaFireShot;
        result.Clear();

        if (!Combat.GetIsCurrentlyInEffect(CombatModifierEffectType.PolarityCorruption))
        {
            Ship.ProcessorDelegate hitsProcess = delegate(Ship drone)
            {
                if (drone == PrimaryTarget) return;
                if (!Helper_GetDoesLineIntersectWithShip(BeamAngleDegrees, drone)) return;
                result.Add(drone);
            };
            ParentShip.Side.DoForShipsIAmHostileTowards(hitsProcess);
        }
        else
        {
            Ship.ProcessorDelegate hitsProcess = delegate(Ship drone)
            {
                if (drone == PrimaryTarget) return;
                if (drone == this.ParentShip) return;
                if (!Helper_GetDoesLineIntersectWithShip(BeamAngleDegrees, drone)) return;
                result.Add(drone);
            };
            Combat.DoForShips(hitsProcess);
        }
        return result;
    }
    /// <summary>
    /// Tests the beam against an axis-aligned square with sides twice the ship's shot collision
    /// radius, corners rounded to integers. A ship at (100.4, 50.6) with radius 20 gets a 40×40
    /// square at (80, 31); the square's corners reach past the circular radius.
    /// </summary>
    public bool Helper_GetDoesLineIntersectWithShip(float BeamAngleDegrees, Ship Ship)
    {
        ZenmevelPoint Origin, Target;
        this.GetBeamEndpoints(BeamAngleDegrees, out Origin, out Target);
        ZenmevelRectangle Rect = ZenmevelRectangle.AllZerosInstance;
        Rect.X = Mathf.RoundToInt(Ship.WorldLocation.x - Ship.Design.TypeData.CollisionRadiusShot);
        Rect.Y = Mathf.RoundToInt(Ship.WorldLocation.y - Ship.Design.TypeData.CollisionRadiusShot);
        Rect.Width = Ship.Design.TypeData.CollisionRadiusShot * 2;
        Rect.Height = Ship.Design.TypeData.CollisionRadiusShot * 2;
        return Mat.LineIntersectsRectangle(Rect.X, Rect.Y, Rect.Width, Rect.Height, Origin, Target);
    }


    /// <summary>
    /// A chain of rejections that returns true only if every test passes. IsDirectOrder relaxes the
    /// wanderer rule. The firing flag, when false, rejects NobodyEverAutoTargets ships and asks
    /// GetAttackRange for the "do not fire until" range. CareAboutRangesAndSoForth gates the range
    /// and arc tests.
    /// </summary>
    public bool GetDoesTargetPassBasicEligibilityTests(Ship target, List<int> ExcludedTargetIDs, bool IsDirectOrder, bool IsActuallyForShotFiredAsOpposedToCheckingToSeeIfWeWantToFire, bool CareAboutRangesAndSoForth)
    {
        if (target == null) return false;
        // Ships still fading in, such as freshly deployed drones, cannot be targeted.
        if (target.RemainingFadeInTime > 0) return false;
        if (target.Design.TypeData.ImmuneToAllDamage || target.IsCompletelyHiddenAndDisabled) return false;
        // Nearest-flagship types, such as mines, accept only flagships.
        if (TypeData.OnlyTargetsNearestFlagship) //the mine y'know
        {
            if (!target.Design.TypeData.IsFlagshipType) return false;
        }
        // Powerups become targets only after they are captured.
        if (target.Design.TypeData.IsPowerup && !target.IsCaptured) return false;
        // Allegiance, immunity, scale and health rules are shared with other callers through
        // GetCanHit.
        if (!GetCanHit(target, false)) return false;
        if (!IsActuallyForShotFiredAsOpposedToCheckingToSeeIfWeWantToFire)
        {
            if (target.Design.TypeData.NobodyEverAutoTargets) return false;
        }
        // Skipped for types that fire from any range; a target further away than the computed
        // range fails.
        if (!TypeData.FiresFromAnyRange && CareAboutRangesAndSoForth)
        {
            int range = GetAttackRange(IsActuallyForShotFiredAsOpposedToCheckingToSeeIfWeWantToFire, false);
            if (Mat.ApproxDistanceBetweenPointsFast(ParentShip.WorldLocation, target.WorldLocation, range) > range)
                return false;
        }
        if (!IsDirectOrder && target.Design.TypeData.DoNotAutotargetIfWanderer && target.Flock.Behavior == FlockBehaviorType.Wanderer) return false;
        // A target whose hull damage multiplier for this damage type is zero or less would take
        // nothing, so it is rejected.
        if (TypeData.DamageType != DamageType.None && target.GetIncomingHullDamageMultiplier(TypeData.DamageType) <= 0) return false;
        
        if (ExcludedTargetIDs != null && ExcludedTargetIDs.Contains(target.PrimaryKeyID))
            return false;

        switch (target.CloakingType)
        {
            // Fully cloaked ships are never eligible.
            case CloakingType.Cloaking:
                return false;
            case CloakingType.Shadow: //only a fellow shadow ops ship can see a shadow ops ship
                if (this.ParentShip.CloakingType != CloakingType.Shadow)
                    return false;
                break;
        }

        // The type's damage-per-second against this specific target must be positive; a zero here
        // means firing would accomplish nothing.
        if (TypeData.GetDPS(this.ParentShip.Design, this.ParentShip.Side, this.ParentShip.PilotType, target, false, false) <= 0) return false;

        // The firing-arc test runs last and only when ranges matter; unlimited cones always pass
        // it.
        if (!GetIsPointInFiringArc(target.WorldLocation.ToZenmevelPoint()) && CareAboutRangesAndSoForth) return false;

        return true;
    }
    /// <summary>
    /// Picks one random use sound. Player ships, or types without enemy sounds, use the player
    /// list. The draw uses FrivolousRandom, so sound choice never advances CombatRandom.
    /// </summary>
    public void PlayOnUseSound()
    {
        if (this.ParentShip == null) return;
        string[] sounds;
        if (TypeData.EnemySystemUseSounds == null || ParentShip.Side.SideType == CombatSideType.Player)
            sounds = TypeData.PlayerSystemUseSounds;
        else
            sounds = TypeData.EnemySystemUseSounds;

        if (sounds == null || sounds.Length == 0) return;

        string sound = sounds[Configuration.FrivolousRandom.Next(0, sounds.Length)];
        // An empty entry in the sound list plays nothing.
        if (sound == "") return;

        // Volume comes from the combat's contextual multiplier for the ship's position and whether
        // it belongs to, or is, the player.
        Game.Instance.PlaySound(sound, Combat.GetContextualSoundMultiplier(ParentShip.WorldLocation, ParentShip.Side.SideType == CombatSideType.Player, ParentShip == World.Instance.CurrentCombat.PlayerShip));
    }
    /// <summary>
    /// Draws a range ring, or a cone for limited arcs, centred on the ship.
    /// RangesAlreadyDrawnForShip skips a radius already drawn for the same ship and records new
    /// ones. Player-only ships show their abilities only when AllowDrawingOfAnyPlayerAbility is set
    /// or this is the next direct-fire weapon.
    /// </summary>
    public void RenderAttackRange(UnityRenderer R, List<int> RangesAlreadyDrawnForShip, bool AllowDrawingOfAnyPlayerAbility)
    {
        if (TypeData.DoesNotDrawRangeCircle) return;
        if (TypeData.RangeActual == WeaponRange.None) return;
        if (ParentShip.Design.TypeData.CanOnlyBePlayerShip && !AllowDrawingOfAnyPlayerAbility)
        {
            if (TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon || World.Instance.HomeFleet.NextDirectFireWeaponIndex != ParentShip.GetIndexOfDirectFireWeapon(this))
                return;
        }
        int range;
        // Systems with an area of effect and no range-to-live multiplier show the effect radius
        // instead of the attack range.
        if (TypeData.RangeToLiveMultiplier <= 0 && TypeData.ShotAreaOfEffect > 0)
            range = TypeData.ShotAreaOfEffect;
        else
            range = GetAttackRange(true, (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)); //only do the change animation when it's the action display not the planning display, which is like some stupid detail anyway
        // A zero or negative range, or one above ten million, draws nothing.
        if (range <= 0) return;
        if (range > 10000000) return;

        ZenmevelPoint p = ZenmevelPoint.FromUnityVector2(ParentShip.WorldLocation);
        ZenmevelPoint cursorPoint = Game.Instance.PointToCursor(p);

        int radius = range;
        

        if (RangesAlreadyDrawnForShip == null || !RangesAlreadyDrawnForShip.Contains(radius))
        {
            if (RangesAlreadyDrawnForShip != null)
            RangesAlreadyDrawnForShip.Add(radius);
            float scale = 1f;
            bool isCone = TypeData.Cone != FiringCone.Unlimited;
            GameImage GameImage = null;

            // The sprite index depends on the cone's angular width; a negative index means no cone
            // sprite exists for that width, so nothing is drawn.
            int radiusIndex = Circle.GetRadiusIndex(TypeData.Cone.GetData().AngularWidthDegrees);
            if (isCone && radiusIndex < 0) return;//bad values for radius index;
            // One of four sprite sizes is chosen and scaled to the exact radius: 420 uses the 400
            // art at 1.05, and 600 uses the 800 art at 0.75.
            if (radius <= 349)
            {
                if (isCone)
                    GameImage = Circle.Cones300[radiusIndex].Image;
                else
                    GameImage = Circle.Circle300.Image;

                scale = radius / 300f;
            }
            else if (radius <= 449)
            {
                if (isCone)
                    GameImage = Circle.Cones400[radiusIndex].Image;
                else
                    GameImage = Circle.Circle400.Image;
                scale = radius / 400f;
            }
            else if (radius <= 589)
            {
                if (isCone)
                    GameImage = Circle.Cones500[radiusIndex].Image;
                else
                    GameImage = Circle.Circle500.Image;
                scale = radius / 500f;
            }
            else
            {
                if (isCone)
                    GameImage = Circle.Cones800[radiusIndex].Image;
                else
                    GameImage = Circle.Circle800.Image;
                scale = radius / 800f;
            }
            scale *= Game.Instance.Zoom;
            float angle = 0;
            // Cone sprites get an extra 90 degrees on top of the ship's facing; full circles use
            // the facing alone.
            if (isCone)
                angle = (float)Mat.SafeAngleAddDegrees(90d, Mat.RadiansToDegrees((float)ParentShip.CurrentAngleRadians));
            else
                angle = Mat.RadiansToDegrees((float)ParentShip.CurrentAngleRadians);

            // Sides not hostile to the player are drawn with a 0.55 hue shift and an additive
            // shader, and hostile sides with the cutoff shader.
            bool isFriend = false;
            if (!ParentShip.Side.GetIsHostileTowardsPlayer())
            {
                isFriend = true;
                R.NextHueShift = 0.55f;
            }
            R.DrawImageScaled(GameImage, cursorPoint.X, cursorPoint.Y, ColorMath.White, isFriend ? ShaderType.HSVAdditive : ShaderType.ExperimentalCutoff, angle, 0f, scale, DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted);
        }
    }
    /// <summary>
    /// Caches the range in _thisFrameRangeComputation until DoSystemStep resets it; the player's
    /// ship always recomputes. The cached value is returned whatever arguments later calls pass, so
    /// for other ships the first call after a reset decides the range until the next reset.
    /// </summary>
    public int GetAttackRange(bool IsForActualInsteadOfDoNotFireUntil, bool IsForPrediction)
    {
        //optimizing this lookup only helps for a few frames out of 60, because this is false whenever a target is picked out of range of the ship (quite common)
        if (_thisFrameRangeComputation == -1 || ParentShip == World.Instance.CurrentCombat.PlayerShip)
            _thisFrameRangeComputation = TypeData.GetAttackRange(ParentShip.Side, ParentShip, ParentShip.Design, ParentShip.PilotType, IsForActualInsteadOfDoNotFireUntil, IsForPrediction);
        return _thisFrameRangeComputation;
    }
    public int GetShotSpeed()
    {
        return TypeData.GetShotSpeed(this.ParentShip.Side, this.ParentShip, this.ParentShip.Design, this.ParentShip.PilotType);
    }
    /// <summary>
    /// Called once per turn; a disable count of 3 lifts after three calls, and the value never goes
    /// below zero here.
    /// </summary>
    public void DoSystemPerTurnLogic()
    {
        if (IsTemporarilyDisabledForTurns > 0)
        {
            IsTemporarilyDisabledForTurns--;
            if (IsTemporarilyDisabledForTurns < 0)
                IsTemporarilyDisabledForTurns = 0;
        }
    }

    /// <summary>
    /// -1 means "not computed since the last step"; see GetAttackRange.
    /// </summary>
    int _thisFrameRangeComputation = -1;
    public float NonSimReplacementFadeInTime = 0f;
    /// <summary>
    /// Per-frame update. It runs the throttle countdown, clears the range cache and stops if
    /// disabled. Otherwise it charges, applies the ability-authorization rules, decides by category
    /// whether to look for a target, and fires a salvo. A successful salvo spends ammunition and
    /// resets the charge.
    /// </summary>
    public void DoSystemStep(float EffectiveDeltaTime)
    {
        // Systems that fire only on death never charge or fire from this method.
        if (TypeData.OnlyFiresOnDeath) return;

        {
            float DeltaTime = EffectiveDeltaTime;
            // The throttle counts down by the frame time and stops at zero; the player's ship is
            // zeroed first, so it is never held back by it.
            if (this.SecondsRemainingUntilAnotherFindTargetCheckAllowed > 0)
            {
                if (ParentShip == World.Instance.CurrentCombat.PlayerShip)// just in case something hijacks it!
                    SecondsRemainingUntilAnotherFindTargetCheckAllowed = 0;
                SecondsRemainingUntilAnotherFindTargetCheckAllowed -= EffectiveDeltaTime;
                if (this.SecondsRemainingUntilAnotherFindTargetCheckAllowed < 0) this.SecondsRemainingUntilAnotherFindTargetCheckAllowed = 0;
            }

            // The cache reset comes before the disabled return, so a disabled system does not keep
            // a stale range.
            _thisFrameRangeComputation = -1;
            // A disabled system does not charge, but its throttle has already counted down.
            if (this.GetIsDisabled()) return;
            SecondsSpentChargingThisShot += DeltaTime;
            
            // Until the charge time is reached nothing else happens; once it is reached the charge
            // is clamped, so a 2-second weapon that reaches 2.03 stays at exactly 2 until it
            // fires.
            if (SecondsSpentChargingThisShot < GetWeaponChargeTime()) return;

            SecondsSpentChargingThisShot = GetWeaponChargeTime();

            // Flagship drone-bay abilities are left for the player to trigger and never deploy
            // from here.
            if (TypeData.Category == ShipSystemCategory.DroneBay && TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
                return; //player drone deployment only
            // Flagship weapons fire only after explicit authorization, which is used up here even
            // if the salvo then finds no target.
            if (TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None && TypeData.Category == ShipSystemCategory.Weapon)
            {
                if (!this.IsAuthorizedToFire)
                    return; //it's a special ability; if we've not specifically authorized it to fire, then don't do it
                IsAuthorizedToFire = false;
            }

            bool testForTarget = false;
            switch (TypeData.Category)
            {
                // Weapons look for targets only when they have a shot type, and ships deployed on
                // the current turn (or later) never fire their weapons here.
                case ShipSystemCategory.Weapon:
                    testForTarget = TypeData.ShotType != ShotType.None;
                    if (ParentShip.DeployedOnTurn >= Combat.CurrentTurn)
                        return;
                    break;
                case ShipSystemCategory.DroneBay:
                    testForTarget = true;
                    break;
                // Non-player ships always look for targets. The player's ship looks only with the
                // weapon at LastDirectFireWeaponIndex, and only in the modes below.
                case ShipSystemCategory.PlayerDirectedWeapon:
                    if (ParentShip != World.Instance.CurrentCombat.PlayerShip)
                        testForTarget = true;
                    else if (World.Instance.HomeFleet.LastDirectFireWeaponIndex == ParentShip.GetIndexOfDirectFireWeapon(this))
                    {
                        switch (World.Instance.CurrentCombat.PlayerCurrentAttackMode)
                        {
                            case PlayerAttackMode.HoldFire:
                                //nothing
                                break;
                            case PlayerAttackMode.SelectedTargets://if no targets, default on
                            case PlayerAttackMode.Autofire:
                                testForTarget = true;
                                break;
                            // In TargetPoint mode the zero point means no point chosen, so nothing
                            // fires until one is set.
                            case PlayerAttackMode.TargetPoint:
                                if (World.Instance.CurrentCombat.PlayerCurrentlyDirectFiringAt != ZenmevelPoint.ZeroZeroPoint)
                                    testForTarget = true;
                                break;
                        }
                    }
                    break;
            }
            if (testForTarget)
            {
                // Re-checks the remembered target with a non-prediction "just checking" search; if
                // that search returns a different ship, the memory is dropped before firing.
                if (LastTargetID != -1)
                {
                    Ship lastTargetData = FindTarget(null, true, false);
                    if (lastTargetData != null && lastTargetData.PrimaryKeyID == LastTargetID) DeltaTime *= 10f; //mighty fast
                    else LastTargetID = -1;
                }
                // A successful salvo spends one ammunition for limited types (one per salvo, not
                // per shot), updates the player's statistics and restarts the charge from zero.
                if (this.ActuallyFireSalvo(false, null))
                {
                    if (this.TypeData.BaseMaxAmmunition > 0)
                    {
                        if (this.ParentShip == Combat.PlayerShip)
                            Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] = Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] + 1;
                        SpentAmmunition++;
                    }
                    this.SecondsSpentChargingThisShot = 0f; //properly spent the ammo -- now to reset this ability
                }
            }
        }
    }

    /// <summary>
    /// Fires one salvo of NumberOfShotsPerSalvo iterations and returns whether anything happened.
    /// Each iteration may deploy drones and, for systems with attack power, choose a target and
    /// spawn a shot. With DoPredictionOnly nothing is spawned; chosen targets are added to
    /// TargetShipListForPrediction instead. A salvo size of zero or less does nothing and returns
    /// false.
    /// </summary>
    public bool ActuallyFireSalvo(bool DoPredictionOnly, List<Ship> TargetShipListForPrediction)
    {
        bool didSomething = false;
        bool limitedAmmunition = this.TypeData.BaseMaxAmmunition > 0;

        int salvoSize = this.TypeData.NumberOfShotsPerSalvo;

        //I think this needs to go by whole target, so that a given target doesn't serve as 3 'targets' for precision shooting
        tempStatic_excludedTargetIDs.Clear();
        didSomething = false;
        // The first target of the salvo, reused by later shots when the type has forced per-shot
        // angle offsets, so a fixed spread pattern is aimed at one ship.
        Ship lastTargetCache = null;
        for (int salvoIndex = 0; salvoIndex < salvoSize; salvoIndex++)
        {
            // The charge is reset only after this loop, so each iteration passes the cooldown
            // check again. With a salvo size of 2 and drones left, DoDeployDrone can run twice,
            // and each call spawns two drones. Prediction counts the deployment as done without
            // spawning.
            if (GetCanDoDeployDrone(null) == AbilityUseResultType.Unknown)
            {
                if (!DoPredictionOnly)
                    this.DoDeployDrone();
                didSomething = true;
            }
            // Marks shots fired at a bare point, which fly along an angle instead of homing on a
            // ship.
            bool isMercToTaunt = false;
            if (this.GetAttackPower(false) > 0)
            {
                // Ammunition is not reduced within the salvo, so this only stops types that start
                // the salvo with none left.
                if (limitedAmmunition && this.GetCurrentAmmunition() <= 0)
                {
                    break;
                }

                Ship targetShipData = null;
                Vector2 target = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                bool isValidTarget = false;
                if (lastTargetCache != null && TypeData.ForcedAngleOffsetDegreesByShotIndex != null)
                { //act like we just "found" this target
                    isValidTarget = true;
                    targetShipData = lastTargetCache;
                    target = targetShipData.WorldLocation;
                }
                else if (TypeData.Category == ShipSystemCategory.PlayerDirectedWeapon && World.Instance.CurrentCombat.PlayerShip == this.ParentShip)
                {
                    switch (World.Instance.CurrentCombat.PlayerCurrentAttackMode)
                    {
                        case PlayerAttackMode.HoldFire:
                            //nothing
                            break;
                        case PlayerAttackMode.Autofire:
                            targetShipData = this.FindTarget(tempStatic_excludedTargetIDs, false, DoPredictionOnly);
                            if (targetShipData != null)
                            {
                                target = targetShipData.WorldLocation;
                                isValidTarget = true;
                            }
                            break;
                        case PlayerAttackMode.SelectedTargets:
                            // SelectedTargets steps round-robin through the player's chosen ships,
                            // advancing the stored index past each ship it tries and stopping
                            // after one full lap. With three ships, index 1, ship 1 dead and ship
                            // 2 valid, it fires at ship 2 and leaves index 3, which wraps to 0 on
                            // the next shot.
                            if (World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index >= World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Count)
                                World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index = 0;
                            int startIndex = World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index;
                            do
                            {
                                // An empty selection list ends the search at once and falls back
                                // to automatic targeting.
                                if (World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Count <= 0) break;

                                if (World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index >= World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Count)
                                    World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index = 0;
                                targetShipData = World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips[World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index];
                                if (targetShipData != null && targetShipData.GetCurrentHullStrength() > 0 &&
                                    this.GetDoesTargetPassBasicEligibilityTests(targetShipData, null, true, true, true))
                                {
                                    World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index = World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index + 1;
                                    break;
                                }
                                else
                                {
                                    targetShipData = null;
                                    World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index = World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index + 1;
                                    if (World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index >= World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Count)
                                        World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index = 0;
                                }
                            } while (startIndex != World.Instance.CurrentCombat.PlayerCurrentFiringAtShip_Index);
                            // When every selected ship fails, the weapon falls back to the same
                            // automatic search as Autofire.
                            if (targetShipData == null)
                            { //if the ENTIRE list is full of bad targets, fall back to auto-target behavior
                              //precision mode, without an explicit target, is really kind of broken
                                targetShipData = this.FindTarget(tempStatic_excludedTargetIDs, false, DoPredictionOnly);
                            }
                            if (targetShipData != null)
                            {
                                target = targetShipData.WorldLocation;
                                isValidTarget = true;
                            }

                            break;
                        // Fires at the chosen map point with no ship target; the flag set here
                        // makes the shot fly by angle.
                        case PlayerAttackMode.TargetPoint:
                            if (World.Instance.CurrentCombat.PlayerCurrentlyDirectFiringAt != ZenmevelPoint.ZeroZeroPoint)
                            {
                                target = World.Instance.CurrentCombat.PlayerCurrentlyDirectFiringAt.ToVector2();
                                isValidTarget = true;
                                isMercToTaunt = true; //kinda abusing
                            }
                            break;

                    }
                }
                else
                {
                    // For all other systems, including AI ships, a failed search ends the whole
                    // salvo rather than just this shot.
                    targetShipData = this.FindTarget(tempStatic_excludedTargetIDs, false, DoPredictionOnly);
                    if (targetShipData == null)
                    {
                        break;
                    }
                    target = targetShipData.WorldLocation;
                    isValidTarget = true;
                }

                // Reached in HoldFire, or when no target or point was found; the rest of the salvo
                // is abandoned.
                if (!isValidTarget)
                {
                    break;
                }

                lastTargetCache = targetShipData;

                bool isFootSound = false;
                // Under AttractiveDistraction, non-homing shots from sides hostile to the player
                // are redirected at the player's ship; the ship target is swapped only if there
                // was one, and the shot then flies by angle.
                if (Combat.GetIsCurrentlyInEffect(CombatModifierEffectType.AttractiveDistraction) && this.ParentShip.Side.GetIsHostileTowardsPlayer() && !TypeData.ShotType.GetData().IsHoming)
                {
                    if (targetShipData != null)
                        targetShipData = Combat.PlayerShip;
                    target = Combat.PlayerShip.WorldLocation; isFootSound = true;
                }

                if (!DoPredictionOnly)
                {
                    // A special bullet pattern spawns its own projectiles and replaces all of the
                    // single-shot setup below, including the miss roll and instant hits.
                    if (this.TypeData.SpecialBulletPattern != BulletPattern.None)
                    {
                        float angle = ParentShip.WorldLocation.GetAngleToDegrees(target);
                        BulletPatternData.Lookup[(int)this.TypeData.SpecialBulletPattern].DoSpawn(this, ParentShip.WorldLocation, angle, true);
                    }
                    else
                    {
                        Shot newShot = Shot.Create(this.TypeData.ShotType, ParentShip.Side);
                        newShot.SetWorldLocation(ParentShip.WorldLocation);
                        newShot.Origin = this;
                        // Point-aimed and redirected shots get a fixed heading toward the point;
                        // all others get a ship target.
                        if (isMercToTaunt || isFootSound) //poor variable naming, but since it can't happen otherwise, use the fact
                            newShot.CurrentAngleRadians = Mat.DegreesToRadiansD(newShot.Origin.ParentShip.WorldLocation.GetAngleToDegrees(target));
                        else
                            newShot.Target = targetShipData;
                        newShot.AttackPower = GetAttackPower(false);
                        // With the hit chance fixed at 100, the miss roll below marks a miss only
                        // if the roll is above 100.
                        newShot.ToHitChance = 100;
                        // Sequential salvos stagger entry by shot index, so the third shot (index
                        // 2) waits between 0.4 and 0.6 seconds.
                        if (this.TypeData.FiresSalvoSequentially)
                            newShot.RemainingDelayUntilEntersSim = salvoIndex * World.Instance.CombatRandom.NextFloat(0.2f, 0.3f);
                        // Shot lifetime distance is the actual attack range times the type's
                        // multiplier, so a range of 500 with a multiplier of 1.5 gives 750.
                        newShot.RangeToLive = GetAttackRange(true, false) * this.TypeData.RangeToLiveMultiplier;
                        newShot.RangeToNotCollideWithDebris = 100f;

                        // Bombing weapons fire straight along π/2 and dumbfire weapons along the
                        // ship's facing; the forced-offset and sine settings below run later and
                        // can overwrite this heading.
                        if (this.TypeData.IsPlanetaryBombingWeapon)
                            newShot.CurrentAngleRadians = (Mathf.PI / 2f);
                        if (this.TypeData.IsDumbfire)
                            newShot.CurrentAngleRadians = ParentShip.CurrentAngleRadians;

                        Combat.Shots.Add(newShot);
                        newShot.PlayJustFiredSound();

                        // Such weapons fired where a gravity well exists lower the contract node's
                        // environmental RCI by 20 and shift its owner's nuclear-weapons influence
                        // by 4.
                        if (TypeData.DoesEnvironmentalDamage)
                        {
                            if (Combat.Location.GetData().GravWellIntensity > 0)
                            {
                                Combat.RelatedContract.ParentNode.ShiftRCIValue(RCIBarType.Environmental, -20, false);
                                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(InfluenceFactorType.UsageOfNuclearWeaponsInOrbit, 4f, false);    
                            }
                        }

                        if (targetShipData != null)
                        {
                            // The target's flock is marked as fired upon, and a cloaked attacker
                            // triggers the target's panic check.
                            targetShipData.Flock.HasBeenFiredUpon = true;
                            if (ParentShip.CloakingType == CloakingType.Cloaking)
                                targetShipData.PanicCheck_FiredOnByDecloakingShip(this.ParentShip);
                            // Lock-on weapons remember this target, so FindTarget returns it first
                            // on later shots.
                            if (TypeData.IsLockOnWeapon)
                                LastTargetID = targetShipData.PrimaryKeyID; //if we ALSO have a special ability that uses this same weapon type, we're EXPECTING them to do a quick sequence of shots -- destroyer force capital weapon, for example
                            if (ParentShip.Design.TypeData.MayBeCenterpiece && targetShipData == Combat.PlayerShip)
                                Combat.EnemyShipHasDirectlyFiredOnPlayerShip = true;
                        }

                        // A forced offset sets the heading to the angle to the target plus the
                        // offset minus 90 degrees; an offset of 15 gives the target angle minus
                        // 75, wrapped by SafeAngleAddDegrees.
                        if (TypeData.ForcedAngleOffsetDegreesByShotIndex != null && TypeData.ForcedAngleOffsetDegreesByShotIndex.Length > salvoIndex)
                        {
                            float forcedOffset = TypeData.ForcedAngleOffsetDegreesByShotIndex[salvoIndex];
                            newShot.CurrentAngleRadians = Mat.DegreesToRadiansD(Mat.SafeAngleAddDegrees(newShot.GetAngleTo(target), forcedOffset - 90f));
                        }
                        if (TypeData.BurstAngles != null && TypeData.BurstAngles.Length > salvoIndex)
                            newShot.LatentBurstAngle = (float)Mat.DegreesToRadiansD(Mat.SafeAngleAddDegrees(0, TypeData.BurstAngles[salvoIndex]));

                        // Sine shots start 90 degrees off the target angle and record their start
                        // and end points for the weave.
                        if (TypeData.ShotSineMagnitude != null && TypeData.ShotSineMagnitude.Length > salvoIndex)
                        {
                            newShot.SineMagnitude = TypeData.ShotSineMagnitude[salvoIndex];
                            newShot.CurrentAngleRadians = Mat.DegreesToRadiansD(Mat.SafeAngleAddDegrees(newShot.GetAngleTo(target), -90));
                            newShot.Sine_OriginPoint = ZenmevelPoint.FromUnityVector2(newShot.WorldLocation);
                            newShot.Sine_TargetPoint = ZenmevelPoint.FromUnityVector2(target);
                        }

                        //instant-miss
                        if (World.Instance.CombatRandom.Next(0, 100) > newShot.ToHitChance)
                            newShot.HasMissed = true;
                        // Marked as rolled so the hit roll is not repeated later.
                        newShot.HasRolledToHit = true;

                        //insta-fire -- but not if we're doing a prediction!
                        if (newShot.TypeData.UsesInstaFireAnimation)
                        {
                            // Instant-fire shots resolve hits now: first the primary target, then,
                            // for types that hit everything in line, each other ship the beam
                            // crosses. The shared intersection list is emptied afterwards.
                            newShot.BeamAngleDegrees = ParentShip.WorldLocation.GetAngleToDegrees(target);
                            if (targetShipData != null) Helper_DoInstaFireHit(newShot, targetShipData);
                            if (this.TypeData.HitsAllIntersectingTargets)
                            {
                                List<Ship> otherTargets = GetEnemyShipsIntersectingInstaFireShot(newShot.BeamAngleDegrees, targetShipData);
                                for (int i = 0; i < otherTargets.Count; i++)
                                    Helper_DoInstaFireHit(newShot, otherTargets[i]);
                                otherTargets.Clear();
                            }
                            newShot.HasDisplayedResult = true;
                        }

                        // Under SabotageFiringPorts the firer takes 5% of the shot's attack power,
                        // rounded up, for each shot; 30 attack costs 2 hull.
                        if (Combat.GetIsCurrentlyInEffect(CombatModifierEffectType.SabotageFiringPorts))
                        {
                            int damage = Mathf.CeilToInt(newShot.AttackPower * 0.05f);
                            this.ParentShip.TakeDamage(damage, this, false);
                        }
                    }
                }
                // Excluding the ship just used makes later shots in the same salvo pick other
                // targets; this also applies during prediction.
                if (TypeData.FiresAtMostOneShotPerTarget && targetShipData != null) tempStatic_excludedTargetIDs.Add(targetShipData.PrimaryKeyID);
                didSomething = true;

                // Prediction collects each distinct target once; real firing may instead turn the
                // ship to face the last aim point.
                if (DoPredictionOnly)
                {
                    if (targetShipData != null && TargetShipListForPrediction != null && !TargetShipListForPrediction.Contains(targetShipData))
                        TargetShipListForPrediction.Add(targetShipData);
                }
                else if (didSomething && !DoPredictionOnly && this.ParentShip != null && this.ParentShip.Design.TypeData.RotatesToFaceFiringDirection)
                {
                    this.ParentShip.CurrentAngleRadians = Mat.AngleBetweenPointsRadiansDouble(ZenmevelPoint.FromUnityVector2(this.ParentShip.WorldLocation), ZenmevelPoint.FromUnityVector2(target));
                }
            }
        }
        // The use sound plays once per salvo, and only for real firing.
        if (didSomething && !DoPredictionOnly)
        {
            this.PlayOnUseSound();
        }
        return didSomething;
    }

    static void Helper_DoInstaFireHit(Shot newShot, Ship Target)
    {
        newShot.DoHitLogic(Target, Combat.GetIsCurrentlyInEffect(CombatModifierEffectType.PolarityCorruption));
    }

    /// <summary>
    /// A cone width of zero or less means no arc limit. Otherwise the arc starts at the ship's
    /// facing plus the cone's start offset and spans the cone width; facing 90, offset -45 and
    /// width 90 accept angles from 45 to 135.
    /// </summary>
    public bool GetIsPointInFiringArc(ZenmevelPoint Point)
    {
        if (TypeData.Cone.GetData().AngularWidthDegrees <= 0)
            return true;

        float sourceFacingAngle = Mat.SafeAngleAddDegrees(Mat.RadiansToDegrees((float)ParentShip.CurrentAngleRadians), TypeData.LimitedAngleConeStartDegrees);
        float maxFacingAngle = Mat.SafeAngleAddDegrees(sourceFacingAngle, TypeData.Cone.GetData().AngularWidthDegrees);

        float angleToTarget = this.ParentShip.WorldLocation.GetAngleToDegrees(Point);

        bool inconeCheck = Mat.GetIsAngleBetweenOtherAnglesDegrees(angleToTarget, sourceFacingAngle, maxFacingAngle);

        return inconeCheck;
    }

    /// <summary>
    /// Applies each on-hit modifier without stacking: an existing modifier of the same kind keeps
    /// the longer duration, so 2 turns hit by 5 becomes 5, while 6 hit by 5 stays 6. It then raises
    /// every system on the target to at least the type's disable duration.
    /// </summary>
    public void ApplyOnHitModifiersTo(Ship Target)
    {
        for (int i = 0; i < TypeData.OnHitTemporaryModifiers.Count; i++)
        {
            TemporaryShipModifierEntry entry = TypeData.OnHitTemporaryModifiers[i];

            //first, see if the target already has a duplicate, and if so, refresh the duration, rather than stacking endlessly
            bool foundADupe = false;
            for (int j = 0; j < Target.TemporaryModifiers.Count; j++)
            {
                TemporaryShipModifierEntry thisOldOne = Target.TemporaryModifiers[j];
                if (thisOldOne.Modifier != entry.Modifier) continue;
                foundADupe = true;
                if (thisOldOne.RemainingTurns < entry.RemainingTurns)
                    thisOldOne.RemainingTurns = entry.RemainingTurns;
                break;
            }
            if (!foundADupe)
                Target.TemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(entry.Modifier, entry.RemainingTurns));
        }
        if (TypeData.DisablesAllTargetSystemsForTurns > 0)
        {
            for (int j = 0; j < Target.Systems.Count; j++)
            {
                ShipSystem entry = Target.Systems[j];
                if (entry.IsTemporarilyDisabledForTurns < TypeData.DisablesAllTargetSystemsForTurns)
                    entry.IsTemporarilyDisabledForTurns = TypeData.DisablesAllTargetSystemsForTurns;
            }
        }
    }

    /// <summary>
    /// Basic hittability, shared by target selection. Immune, hidden, fading-in and shadow ships
    /// always fail, and the health and scale filters come next. Unless
    /// OverrideAllegianceConstraints is set, allied-drone systems accept only friendly
    /// non-flagship, non-outpost ships, and all others need a hostile side.
    /// </summary>
    public bool GetCanHit(Ship ship, bool OverrideAllegianceConstraints)
    {
        if (ship.Design.TypeData.ImmuneToAllDamage || ship.IsCompletelyHiddenAndDisabled || ship.RemainingFadeInTime > 0) return false;
        if (ship.CloakingType == CloakingType.Shadow) return false; //can't target shadow op ships unless you're also a shadow ops ship (residue)

        //do not want to implement 'no-effect' shots, just don't fire them at all
        if (TypeData.TargetsMustHaveLessThanFullHealth)
        {
            // Types that need damaged targets skip ships that have lost no hull.
            if (ship.HullStrengthLost <= 0) return false;
        }
        if (TypeData.AppliesToShipScales.Count > 0)
        {
            if (!TypeData.AppliesToShipScales.Contains(ship.Design.TypeData.Scale)) return false;
        }
        if (!OverrideAllegianceConstraints)
        {
            if (TypeData.TargetsAlliedDrones)
            {
                if (ship.Design.TypeData.IsFlagshipType || ship.Design.TypeData.IsOutpostCategory) return false;
                if (!ParentShip.Side.GetIsFriendlyTowards(ship.Side)) return false;
            }
            else
            {
                if (!ParentShip.Side.GetIsHostileTowards(ship.Side)) return false;

                // An orbital bomber is never a target for sides hostile to the side of the race
                // that owns the contract's node.
                if (ship.Design.TypeData.Type == ShipType.OrbitalBomber)
                {
                    CombatSide OrbitalBomberSide = Combat.GetSideForRace(Combat.RelatedContract.ParentNode.Owner.Type);
                    if (OrbitalBomberSide != null && ParentShip.Side.GetIsHostileTowards(OrbitalBomberSide)) return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when shots cannot home: the type cannot calculate intercepts, the shot type does not
    /// home, the weapon is dumbfire, or any modifier on the parent ship has the WeaponsCannotTrack
    /// effect.
    /// </summary>
    public bool GetCannotHomeOnTarget()
    {
        //This is stuff for catching certain types of ships, which for balance reasons we do not want to create new ship types for.
        //It doesn't have the power to INCREASE shot power, only to prevent targeting completely; for that reason, we can cache it here.
        //Note that if in the future we want this, say, not to only apply if "not homing" then we would probably want to move this to a
        //call that is re-run every step, since it might change over the course of a shot.

        CannotTrackSearch foundIt = new CannotTrackSearch();
        if (!TypeData.CanShotsCalculateInterceptCourses)
            return true;
        if (!TypeData.ShotType.GetData().IsHoming)
            return true;

        if (TypeData.IsDumbfire)
            return true;

        foundIt.foundIt = false;
        ParentShip.DoForModifiers(foundIt.Process);
        return foundIt.foundIt;
    }
    /// <summary>
    /// Carries the result out of the DoForModifiers callback; after the first match it ignores the
    /// remaining modifiers.
    /// </summary>
    private sealed class CannotTrackSearch
    {
        public bool foundIt;

        public void Process(ShipModifierTypeData modifier)
        {
            if (foundIt) return;
            if (modifier.EffectType != ShipModifierEffectType.WeaponsCannotTrack)
                return;
            foundIt = true;
        }
    }

    /// <summary>
    /// Same ordered check-and-twin pattern as GetCanDoDeployDrone, for abilities triggered
    /// directly; Unknown means the use may proceed. After the shared checks, a few types add their
    /// own requirements.
    /// </summary>
    public AbilityUseResultType GetCanDoDirectUseLogic(AbilityUseResult Result)
    {
        if (this.GetIsDisabled()) return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled) return AbilityUseResultType.SystemIsDisabled;

        if (TypeData.BaseMaxAmmunition > 0 && GetCurrentAmmunition() <= 0) return AbilityUseResultType.SystemIsOutOfAmmunition;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsOutOfAmmunition) return AbilityUseResultType.SystemIsOutOfAmmunition;

        if (this.GetWeaponChargeTime() > 0 && this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime()) return AbilityUseResultType.SystemIsStillOnCooldown;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown) return AbilityUseResultType.SystemIsStillOnCooldown;

        if (TypeData.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario) return AbilityUseResultType.IsDisabledDuringDuels;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels) return AbilityUseResultType.IsDisabledDuringDuels;

        switch (TypeData.Type)
        {
            case ShipSystemType.MercenaryHotline:
                if (!World.Instance.GetAreThereAnyMercenaryEligibleRaces()) return AbilityUseResultType.AbilityRequiresMercenaryEligibleRace;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresMercenaryEligibleRace) return AbilityUseResultType.AbilityRequiresMercenaryEligibleRace;
                break;
            case ShipSystemType.TransferPower:
            case ShipSystemType.TransferShielding:
                if (this.ParentShip.ShieldStrengthLost > 0) return AbilityUseResultType.AbilityRequiresFullShields;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresFullShields) return AbilityUseResultType.AbilityRequiresFullShields;

                // Integer division: a ship with 101 maximum hull needs at least 25 current hull.
                if (this.ParentShip.GetCurrentHullStrength() < this.ParentShip.GetMaxHullStrength() / 4) return AbilityUseResultType.AbilityRequiresMoreHullStrength;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresMoreHullStrength) return AbilityUseResultType.AbilityRequiresMoreHullStrength;
                break;
        }

        return AbilityUseResultType.Unknown;
    }
    /// <summary>
    /// Carries out a directly triggered ability in three stages. It adds combat-wide modifiers,
    /// optionally runs a pass over every ship in the battle, then runs the type-specific effect. If
    /// anything changed it records the use, spends ammunition, resets the charge and plays the use
    /// sound; otherwise it plays a buzz. It does not call GetCanDoDirectUseLogic itself.
    /// </summary>
    public void DoDirectUseLogic()
    {
        {
            bool hasDoneAnything = false;


            // Combat-wide modifiers follow the same rule as ship modifiers: an existing entry is
            // refreshed to the longer duration instead of being added twice.
            for (int i = 0; i < TypeData.OnUseTemporaryCombatModifiers.Count; i++)
            {
                TemporaryCombatModifierEntry entry = TypeData.OnUseTemporaryCombatModifiers[i];

                //first, see if the target already has a duplicate, and if so, refresh the duration, rather than stacking endlessly
                bool foundADupe = false;
                for (int j = 0; j < Combat.TemporaryModifiers.Count; j++)
                {
                    TemporaryCombatModifierEntry thisOldOne = Combat.TemporaryModifiers[j];
                    if (thisOldOne.Modifier != entry.Modifier) continue;
                    foundADupe = true;
                    if (thisOldOne.RemainingTurns < entry.RemainingTurns)
                        thisOldOne.RemainingTurns = entry.RemainingTurns;
                    break;
                }
                if (!foundADupe)
                    Combat.TemporaryModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(entry.Modifier, entry.RemainingTurns));
            }

            // These four types always need the per-ship pass; any other type needs it only if it
            // carries on-hit modifiers, adds a weapon, restores shields or disables systems.
            bool processAffectsEveryShipInBattle = false;
            switch (TypeData.Type)
            {
                case ShipSystemType.ShieldTakedown:
                case ShipSystemType.Demi:
                case ShipSystemType.RegenerateAllyShields:
                case ShipSystemType.ShadowOps:
                    processAffectsEveryShipInBattle = true;
                    break;
                default:
                    processAffectsEveryShipInBattle = TypeData.OnHitTemporaryModifiers.Count > 0 || TypeData.AddsWeaponType != ShipSystemType.None ||
                        TypeData.RestoresAllShieldsToAffectedTargets || TypeData.DisablesAllTargetSystemsForTurns > 0;
                    break;
            }

            if (processAffectsEveryShipInBattle)
            {
                Ship.ProcessorDelegate del = delegate(Ship ship)
                {
                    // Every filter below must pass before a ship is affected: range, side
                    // relations, ship type and scale, self and centerpiece rules.
                    if (this.TypeData.RangeActual != WeaponRange.None && this.ParentShip.GetDistanceTo(ship, false) > this.TypeData.RangeActual.GetData().Range) return;
                    if (this.TypeData.AppliesOnlyToOwnSide && this.ParentShip.Side != ship.Side) return;
                    if (this.TypeData.AppliesOnlyToOwnAndAlliedSides && !this.ParentShip.Side.GetIsFriendlyTowards(ship.Side)) return;
                    if (this.TypeData.AppliesOnlyToSidesUserIsHostileTowards && !this.ParentShip.Side.GetIsHostileTowards(ship.Side)) return;
                    if (this.TypeData.AppliesToShipTypes.Count > 0 && !this.TypeData.AppliesToShipTypes.Contains(ship.Design.TypeData.Type)) return;
                    if (this.TypeData.AppliesToShipScales.Count > 0 && !this.TypeData.AppliesToShipScales.Contains(ship.Design.TypeData.Scale)) return;
                    if (this.TypeData.DoesNotApplyToSelf && this.ParentShip == ship) return;
                    if (this.TypeData.AppliesOnlyToSelf && this.ParentShip != ship) return;
                    if (this.TypeData.DoesNotApplyToCenterpieces && ship.Design.TypeData.MayBeCenterpiece) return;
                    if (this.TypeData.OnlyAppliesToCenterpieces && !ship.Design.TypeData.MayBeCenterpiece) return;

                    // Modifiers, an added weapon system and full shield restoration are applied
                    // before the type switch, so they take effect even when a case below returns
                    // early.
                    this.ApplyOnHitModifiersTo(ship);
                    
                    if (TypeData.AddsWeaponType != ShipSystemType.None)
                        ship.Systems.Add(ShipSystem.Create(ship, TypeData.AddsWeaponType));
                    
                    if (TypeData.RestoresAllShieldsToAffectedTargets)
                        ship.ShieldStrengthLost = 0;

                    switch (this.TypeData.Type)
                    {
                        case ShipSystemType.ShieldTakedown:
                            // Ships already at zero shield return here without counting as
                            // affected.
                            if (!(ship.ShieldStrengthLost < ship.GetMaxShieldStrength())) return;
                            ship.ShieldStrengthLost = ship.GetMaxShieldStrength();
                            break;
                        case ShipSystemType.Demi:
                            // Deals half of current hull plus shield, rounded up: 75 hull and 20
                            // shield give 48 damage.
                            int targetdmg = Mathf.CeilToInt((ship.GetCurrentHullStrength() + ship.GetCurrentShieldStrength()) / 2f);
                            ship.TakeDamage(targetdmg, this, true);
                            break;
                        case ShipSystemType.RegenerateAllyShields:
                            // Only ships missing some shield are counted as affected.
                            if (!(ship.ShieldStrengthLost > 0)) return;
                            ship.ShieldStrengthLost = 0;
                            break;
                        case ShipSystemType.ShadowOps:
                            ship.CurrentAnyTypeCloakTurns = 5;
                            ship.CloakingType = CloakingType.Shadow;
                            break;
                    }
                    hasDoneAnything = true;
                };
                Combat.DoForShips(del);
            }



            // Declared outside the switch so the anonymous delegates in the cases can capture
            // them.
            Ship bestShipToConflagrate;
            CombatSide mercSide;
            switch (this.TypeData.Type)
            {
                case ShipSystemType.DivertPowerToTheShields:
                    ParentShip.ShieldStrengthLost = 0;
                    hasDoneAnything = true;
                    break;
                case ShipSystemType.OperationKamichi:
                    ParentShip.TimeSpentChargingDeployment += 80f;
                    hasDoneAnything = true;
                    break;
                case ShipSystemType.CloakingDevice:
                    // Has no effect, and does not count as used, if the ship already has any kind
                    // of cloak.
                    if (ParentShip.CloakingType == CloakingType.None)
                    {
                        ParentShip.CloakingType = CloakingType.Cloaking;
                        ParentShip.CurrentAnyTypeCloakTurns = 5;
                        hasDoneAnything = true;
                    }
                    break;
                // Cloaks the user, if not already cloaked, and every ship within range on its own
                // side or on sides that are friendly towards it and not hostile back, for 3 turns;
                // uncaptured powerups are skipped.
                case ShipSystemType.CloakingField:
                    Ship.ProcessorDelegate del = null;
                    if (ParentShip.CloakingType == CloakingType.None)
                    {
                        ParentShip.CloakingType = CloakingType.Cloaking;
                        ParentShip.CurrentAnyTypeCloakTurns = 3;
                        hasDoneAnything = true;
                    }

                    int myRange = TypeData.RangeActual.GetData().Range;
                    for (int i = 0; i < World.Instance.CurrentCombat.Sides.Count; i++)
                    {
                        CombatSide side = World.Instance.CurrentCombat.Sides[i];
                        if (side != ParentShip.Side)
                        {
                            if (!ParentShip.Side.GetIsFriendlyTowards(side)) continue;
                            if (side.GetIsHostileTowards(ParentShip.Side)) continue;
                        }
                        del = delegate(Ship drone)
                        {
                            if (drone.Design.TypeData.IsPowerup && !drone.IsCaptured) return;
                            if (Mat.ApproxDistanceBetweenPointsFast(drone.WorldLocation, ParentShip.WorldLocation, myRange) > myRange) return;
                            drone.CloakingType = CloakingType.Cloaking;
                            drone.CurrentAnyTypeCloakTurns = 3;
                            hasDoneAnything = true;
                        };
                        side.DoForShips(del);
                    }
                    break;
                // Creates a new pirate side hostile to every existing side. Main governments get a
                // MercenaryScum influence shift of 4 if friendly to the player, otherwise 2. It
                // then spawns 14 flocks: 3 interceptor, 6 lancer, 3 sniper and 2 monitor
                // squadrons.
                case ShipSystemType.MercenaryHotline:
                    hasDoneAnything = true;
                    RaceType eligibleMercRace = World.Instance.GetRandomMercenaryEligibleRace(World.Instance.CombatRandom);
                    Combat.Sides.Add(mercSide = CombatSide.Create(CombatSideType.Pirates, eligibleMercRace));
                    Combat.DoForSides(delegate(CombatSide side)
                    {
                        if (side == mercSide) return;
                        side.MakeHostileTo(mercSide);
                        mercSide.MakeHostileTo(side);
                        if (side.SideType == CombatSideType.MainGovernment)
                        {
                            if (side.GetIsFriendlyTowardsPlayer())
                                side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.MercenaryScum, 4, false);
                            else
                                side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.MercenaryScum, 2, false);
                        }
                    });
                    List<ShipType> shipTypesToAdd = new List<ShipType>();
                    for (int i = 0; i < 3; i++) shipTypesToAdd.Add(ShipType.PirateInterceptor);
                    for (int i = 0; i < 6; i++) shipTypesToAdd.Add(ShipType.PirateLancer);
                    for (int i = 0; i < 3; i++) shipTypesToAdd.Add(ShipType.PirateSniper);
                    for (int i = 0; i < 2; i++) shipTypesToAdd.Add(ShipType.PirateMonitor);

                    ZenmevelPoint spawnPoint = ZenmevelPoint.ZeroZeroPoint;
                    int avgShipX;
                    Vector2 avgShipPos;
                    // avgShipX is used as both distance bounds for a random point around the
                    // average non-player position, starting 1000 beyond the reported radius.
                    Combat.GetAverageLocationAndOverallRadiusOfNonPlayerShips(out avgShipX, out avgShipPos);
                    avgShipX += 1000;
                    int attempts = 50;
                    do
                    {
                        spawnPoint = avgShipPos.GetRandomPointWithinDistance(World.Instance.CombatRandom, avgShipX, avgShipX);
                        // The point must have positive coordinates and lie outside the viewport.
                        // After every 50 failed tries the distance grows by another 1000, and the
                        // loop runs until a point qualifies.
                        if (spawnPoint.X > 0 && spawnPoint.Y > 0 && !Game.Instance.ViewportRectangle.ContainsPoint(spawnPoint)) break;
                        attempts--;
                        if (attempts <= 0)
                        {
                            attempts = 50;
                            avgShipX += 1000;
                        }
                    } while (true);

                    for (int i = 0; i < shipTypesToAdd.Count; i++)
                    {
                        ShipType type = shipTypesToAdd[i];
                        Flock flock = mercSide.GetNewFlock();
                        // Each flock gets its type's BaseShipsPerSquadron ships, scattered 90 to
                        // 110 units around the spawn point.
                        for (int j = 0; j < type.GetData().BaseShipsPerSquadron; j++)
                        {
                            Ship newShip = Ship.CreateNewOnServerOnly(flock, type, PilotType.None, null);
                            newShip.SetWorldLocation(spawnPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom, 90, 110).ToVector2());
                        }
                    }
                
                    break;
                case ShipSystemType.EjectGarbage:
                    // Drops 30 random large space-junk pieces within 80 units of the ship on each
                    // axis; this always counts as a use.
                    for (int i = 0; i < 30; i++)
                    {
                        DebrisTypeData data = DebrisTypeData.SpaceJunksBySize[SpaceJunkSize.Large][World.Instance.CombatRandom.Next(0, DebrisTypeData.SpaceJunksBySize[SpaceJunkSize.Large].Count)];
                        Debris newDebris = Debris.Create(data.Type, this.ParentShip.WorldLocation.ToZenmevelPoint().Offset(World.Instance.CombatRandom.Next(-80, 80), World.Instance.CombatRandom.Next(-80, 80)), this.ParentShip, false);
                    }
                    hasDoneAnything = true;
                    break;
                // Drains all of the user's shields and deals a fifth of its maximum hull as
                // self-damage; TransferShielding below does exactly the same.
                case ShipSystemType.TransferPower:
                    ParentShip.ShieldStrengthLost = ParentShip.GetMaxShieldStrength();
                    ParentShip.TakeDamage(ParentShip.GetMaxHullStrength() / 5, null, true);
                    hasDoneAnything = true;
                    break;
                case ShipSystemType.EmergencyShieldRepairs:
                    // Costs a twentieth of maximum hull and restores shields to full.
                    ParentShip.TakeDamage(ParentShip.GetMaxHullStrength() / 20, null, true);
                    ParentShip.ShieldStrengthLost = 0;
                    hasDoneAnything = true;
                    break;
                case ShipSystemType.TransferShielding:
                    ParentShip.ShieldStrengthLost = ParentShip.GetMaxShieldStrength();
                    ParentShip.TakeDamage(ParentShip.GetMaxHullStrength() / 5, null, true);
                    hasDoneAnything = true;
                    break;
                // Takes control of ships. CorruptFlagship looks at hostile flagships;
                // ReprogramTurrets at non-centerpiece turrets on any side, with no hostility test;
                // ShortwaveVirus at hostile small or medium non-centerpiece ships. All candidates
                // must be within the type's range.
                case ShipSystemType.ShortwaveVirus:
                case ShipSystemType.ReprogramTurrets:
                case ShipSystemType.CorruptFlagship:
                    List<Ship> firstList = new List<Ship>();
                    Combat.DoForShips(delegate(Ship drone)
                    {
                        if (this.TypeData.Type == ShipSystemType.CorruptFlagship)
                        {
                            if (!this.ParentShip.Side.GetIsHostileTowards(drone.Side)) return;
                            if (!drone.Design.TypeData.IsFlagshipType) return;
                        }
                        else if (this.TypeData.Type == ShipSystemType.ReprogramTurrets)
                        {
                            if (drone.Design.TypeData.MayBeCenterpiece) return;
                            if (!(drone.Design.TypeData.TurretWithSeedingFrequency > 0)) return;
                        }
                        else
                        {
                            if (!this.ParentShip.Side.GetIsHostileTowards(drone.Side)) return;
                            if (drone.Design.TypeData.MayBeCenterpiece) return;
                            switch (drone.Design.TypeData.Scale)
                            {
                                case ShipScale.Small:
                                case ShipScale.Medium:
                                    break;
                                default:
                                    return;
                            }
                        }
                        if (this.ParentShip.GetDistanceTo(drone, false) > this.TypeData.RangeActual.GetData().Range) return;
                        firstList.Add(drone);
                    });
                    if (this.TypeData.Type == ShipSystemType.CorruptFlagship)
                    {
                        if (firstList.Count > 1)
                        {
                            firstList.Sort(delegate(Ship Left, Ship Right)
                            {
                                return (Left.GetCurrentHullStrength() + Left.GetCurrentShieldStrength()).CompareTo(Right.GetCurrentHullStrength() + Right.GetCurrentShieldStrength());
                            });
                            // After sorting by hull plus shield, ascending, only the weakest
                            // flagship is kept.
                            firstList.RemoveRange(1, firstList.Count - 1);
                        }
                    }
                    Flock newFlock = null;
                    for (int i = 0; i < firstList.Count; i++)
                    {
                        Ship drone = firstList[i];
                        //this is also done in quick-remove, but let me inline it here to make this more readable
                        drone.Flock.RemoveShip(drone);
                        // The ship is detached from its old flock and side before joining a flock
                        // on the user's side.
                        drone.Side.RemoveShip(drone, true);
                        //-----
                        drone.SquadronIndex = -1;
                        drone.DeployedByShipID = -1;
                        
                        // A new flock starts whenever the ship type differs from the current
                        // flock's lead, so consecutive ships of one type share a flock. Non-turret
                        // flocks become a Buddy ring around the user.
                        if (newFlock == null || newFlock.GetLeadShip().Design.TypeData.Type != drone.Design.TypeData.Type)
                        {
                            newFlock = ParentShip.Side.GetNewFlock();
                            if (this.TypeData.Type != ShipSystemType.ReprogramTurrets) //was going to add the check for an additive one here, but no -- if you reprogram the turrets multiple times you just have your own mini nest
                            {
                                newFlock.Behavior = FlockBehaviorType.Buddy;
                                newFlock.AIRelatedShipID = ParentShip.PrimaryKeyID;
                                newFlock.Formation = FlockFormationType.Ring;
                            }
                        }
                        newFlock.AddShip(drone);
                        hasDoneAnything = true;
                    }
                    break;
                // Restores the user's lost shield by draining hostile ships in range, in visiting
                // order, until the loss is covered. With 50 lost, an enemy holding 30 gives 30,
                // and the next enemy holding 40 gives the remaining 20.
                case ShipSystemType.SiphonShields:
                    int amountNeededToHeal = ParentShip.ShieldStrengthLost;
                    ParentShip.Side.DoForShipsIAmHostileTowards(delegate(Ship drone)
                    {
                        if (!(amountNeededToHeal > 0)) return;
                        int currentShield = drone.GetCurrentShieldStrength();
                        if (!(currentShield > 0)) return;
                        if (!(drone.GetDistanceTo(ParentShip, false) < TypeData.RangeActual.GetData().Range)) return;
                        int amountToSteal = currentShield;
                        if (amountToSteal > amountNeededToHeal)
                            amountToSteal = amountNeededToHeal;

                        if (!(amountToSteal > 0)) return;

                        drone.TakeDamage(amountToSteal, this, null, true, true);
                        ParentShip.ShieldStrengthLost -= amountToSteal;
                        amountNeededToHeal -= amountToSteal;
                        hasDoneAnything = true;
                    });
                    break;
                // Self-damage of half the maximum hull plus shield, rounded up, but never enough
                // to destroy the ship. With a total of 300 the cost is 150; if only 120 remains,
                // the cost becomes 119.
                case ShipSystemType.ReinforceWeaponry:
                    int vaguebalance = ParentShip.GetMaxShieldStrength() + ParentShip.GetMaxHullStrength();
                    int cap = Mathf.CeilToInt(vaguebalance / 2f);
                    int curr = ParentShip.GetCurrentShieldStrength() + ParentShip.GetCurrentHullStrength();
                    if (!(cap < curr))
                        cap = curr - 1;
                    ParentShip.TakeDamage(cap, null, null, true, true);
                    hasDoneAnything = true;
                    break;
                // Picks the hostile Large-or-bigger ship in range with the most hull plus shield
                // (ties keep the first found) and destroys it with overwhelming damage.
                case ShipSystemType.ConflagrateLargeShip:
                    bestShipToConflagrate = null;
                    ParentShip.Side.DoForShipsIAmHostileTowards(delegate(Ship drone)
                    {
                        if (drone.Design.TypeData.Scale < ShipScale.Large) return;
                        if (!(drone.GetDistanceTo(ParentShip, false) < TypeData.RangeActual.GetData().Range)) return;
                        if (bestShipToConflagrate != null && bestShipToConflagrate.GetCurrentHullStrength() + bestShipToConflagrate.GetCurrentShieldStrength() >= drone.GetCurrentHullStrength() + drone.GetCurrentShieldStrength())
                            return;
                        bestShipToConflagrate = drone;
                    });

                    if (bestShipToConflagrate != null)
                    {
                        hasDoneAnything = true;
                        int health = bestShipToConflagrate.GetMaxHullStrength() + bestShipToConflagrate.GetMaxShieldStrength();
                        bestShipToConflagrate.TakeDamage(999999999, this, null, true, false);
                        // Hostile ships within range of the destroyed ship, including that ship
                        // itself, take a fifth of its maximum hull plus shield; 1000 hull and 500
                        // shield give 300 each.
                        ParentShip.Side.DoForShipsIAmHostileTowards(delegate(Ship drone)
                        {
                            if (!(drone.GetDistanceTo(bestShipToConflagrate, false) < TypeData.RangeActual.GetData().Range)) return;
                            drone.TakeDamage(health / 5, this, null, true, true);
                        });
                    }
                    break;
                case ShipSystemType.DisableGravitySystems:
                    // Every gravity-damage system in the battle, on any side, is disabled for at
                    // least 15 turns.
                    Ship.ProcessorDelegate damageDelegate = delegate(Ship ship)
                    {
                        for (int i = 0; i < ship.Systems.Count; i++)
                        {
                            ShipSystem system = ship.Systems[i];
                            if (system.TypeData.DamageType != DamageType.Gravity) continue;
                            if (system.IsTemporarilyDisabledForTurns < 15)
                            {
                                system.IsTemporarilyDisabledForTurns = 15;
                                hasDoneAnything = true;
                            }
                        }
                    };
                    Combat.DoForShips(damageDelegate);
                    break;
                case ShipSystemType.ReversePolarity:
                    // Enemy shots in range hit their own firer and are removed; the index steps
                    // back after each removal so the following shot is not skipped.
                    for (int i = 0; i < Combat.Shots.Count; i++)
                    {
                        Shot shot = Combat.Shots[i];
                        if (!ParentShip.Side.GetIsHostileTowards(shot.Origin.ParentShip.Side)) //only enemy shots
                            continue;
                        if (!(shot.GetDistanceTo(ParentShip.WorldLocation, false) < TypeData.RangeActual.GetData().Range))
                            continue;
                        shot.DoHitLogic(shot.Origin.ParentShip, true);
                        shot.DoEndOfLifeShotDebrisDrop();
                        shot.DoOnRemovalLogic();
                        Combat.Shots.RemoveAt(i--);
                        hasDoneAnything = true;
                    }
                    break;
            }

            if (hasDoneAnything)
            {
                if (this.ParentShip == Combat.PlayerShip)
                    Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] = Combat.Stats_SpecialAbilityUsesByType[TypeData.Type] + 1;
                // Ammunition is spent only for limited types that still have some left, so the
                // count never goes past the maximum here.
                if (TypeData.BaseMaxAmmunition > 0 && GetCurrentAmmunition() > 0) SpentAmmunition++;
                this.SecondsSpentChargingThisShot = 0f; //properly spent the ammo -- now to reset this ability
                this.PlayOnUseSound();
            }
            else
            {
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
            }
        }
    }

    public bool GetIsValidForThisScenario()
    {
        AbilityUseResultType result = this.TypeData.GetReasonInvalidForCombatScenario(Combat, null);
        return result == AbilityUseResultType.Unknown;
    }
    /// <summary>
    /// Ordered check-and-twin pattern like the other GetCan methods; IgnoreChargeTimes skips the
    /// cooldown check. Weapons also need positive attack power and a target from a non-prediction
    /// check; that check returns null while the search throttle runs, unless an order or remembered
    /// target applies. Scenario rules are checked last.
    /// </summary>
    public AbilityUseResultType GetCanBeFired(AbilityUseResult Result, bool IgnoreChargeTimes)
    {
        if (GetIsDisabled())
            return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled) return AbilityUseResultType.SystemIsDisabled;

        if (TypeData.BaseMaxAmmunition > 0 && GetCurrentAmmunition() <= 0)
            return AbilityUseResultType.SystemIsOutOfAmmunition;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsOutOfAmmunition) return AbilityUseResultType.SystemIsOutOfAmmunition;

        if (!IgnoreChargeTimes)
        {
            if (GetWeaponChargeTime() > 0 && SecondsSpentChargingThisShot < GetWeaponChargeTime())
                return AbilityUseResultType.SystemIsStillOnCooldown;
            if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown) return AbilityUseResultType.SystemIsStillOnCooldown;
        }

        switch (TypeData.Category)
        {
            case ShipSystemCategory.Weapon:
                if (GetAttackPower(false) <= 0)
                    return AbilityUseResultType.SystemWouldDoNoDamageAtThisRange;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemWouldDoNoDamageAtThisRange) return AbilityUseResultType.SystemWouldDoNoDamageAtThisRange;

                if (FindTarget(null, true, false) == null)
                    return AbilityUseResultType.SystemHasNoEligibleTargets;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemHasNoEligibleTargets) return AbilityUseResultType.SystemHasNoEligibleTargets;
                break;
        }

        AbilityUseResultType scenarioResult = this.TypeData.GetReasonInvalidForCombatScenario(Combat, Result);
        if (scenarioResult != AbilityUseResultType.Unknown)
            return scenarioResult;

        return AbilityUseResultType.Unknown;
    }
}
