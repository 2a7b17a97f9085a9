/*
 * Advances a combat encounter by one simulation step. It returns at once when the combat has a
 * conclusion or the world is paused, and after two display-housekeeping calls it does the rest
 * only while the current turn's action-display timer is positive. In the step where that timer
 * runs out, a one-off turn-end pass resets the player's queued orders, rotates depleted flagship
 * abilities, applies and expires temporary modifiers and counts down dying debris. Each step
 * inside the window then runs ship, spawner, shot and debris logic, environmental spawning,
 * scenario checks and the player's docking, capture and theft handling. It ends by rebalancing
 * flock behaviors per side, re-running flock AI after those changes, and pruning constellation ID
 * lists.
 */
using System;
public partial class CombatEncounter
{
    /// <summary>
    /// EffectiveDeltaTime is subtracted from every countdown here, including the ones named in
    /// seconds, and is passed unchanged to the ship, spawner, shot and debris step calls. The
    /// encounter's fields and the World and Game singletons are the only state this method shares
    /// with the rest of the program.
    /// </summary>
    public void DoCombatStep(float EffectiveDeltaTime)
    {
        // Any nonzero conclusion value counts as finished, so nothing below runs after the outcome
        // is decided, not even the display housekeeping.
        if (GetCombatConclusion() != 0 || World.Instance.IsSimulationPaused)
            return;
        // These two calls run on every unpaused, unconcluded step, even when the turn timer below
        // is already zero and the simulation itself is idle.
        CalculateShowingAndHidingOfExcessFlagships(false);
        World.Instance.UnloadExcessTextures();
        // All simulation work is gated on this timer. Once the turn-end pass below clamps it to
        // zero, later calls skip this whole block until the timer is set positive again.
        if (TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0f)
        {
            // Per-frame flags and counts are cleared first, so the ship and flock logic later in
            // this step starts from a clean slate.
            DoForSides((CombatSide side) =>
            {
                side.HasDoneAIForAtLeastOneLivingFlockThisFrame = false;
            });
            DoForFlocks((Flock flock) =>
            {
                flock.ClearPerFrameFlockCounts();
            });
            // Each flock remembers which flock its current target belongs to. Flocks with no
            // target keep the value they had before.
            DoForFlocks((Flock flock) =>
            {
                if (flock == null)
                    return;
                if (flock.GetFindTargetO(false) == null)
                    return;
                flock.TargetFlockAtTimeOfLastAttackOrder = flock.GetFindTargetO(false).Flock;
            });
            //Profiling section for gathering of modifier stats.
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("ModifiersForThisFrame");
            // The side-wide modifier list is rebuilt from scratch every frame. A side gets one
            // entry per ship per qualifying modifier, so two ships of the same type add the same
            // modifier twice.
            DoForSides((CombatSide side) =>
            {
                side.ModifiersForThisFrame.Clear();
                side.DoForShips((Ship ship) =>
                {
                    // Ally buffs that a ship's type carries reach every ship of its side for this
                    // frame.
                    for (int m = 0; m < ship.Design.TypeData.InherentModifiers.Count; m++)
                    {
                        ShipModifierType modifier = ship.Design.TypeData.InherentModifiers[m];
                        if (modifier.GetData().AppliesToWholeSide)
                            side.ModifiersForThisFrame.Add(modifier);
                    }
                });
            });
            //Profiling section for gathering of modifier stats.
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ModifiersForThisFrame");
            //Profiling section for Ship Logic Seconds
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipSecondLogic");
            // Example: with 0.3 left and a delta of 0.5, the timer drops to -0.2, the turn-end
            // block runs once and the timer is clamped to 0.
            TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn -= EffectiveDeltaTime;
            // Everything in this block runs exactly once per turn, in the step where the display
            // timer crosses zero.
            if (TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f)
            {
                TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn = 0f;
                // The withdraw countdown stops at zero and never goes negative.
                if (TurnsLeftUntilWithdrawSuccessful > 0)
                    TurnsLeftUntilWithdrawSuccessful--;
                // Clears the player's planned movement and attack for the coming turn, so nothing
                // queued carries over except the firing targets pruned below.
                NextTurn_HasSetMovement = false;
                NextTurn_HasSetAttack = false;
                NextTurn_TargetMovementLocations.Clear();
                NextTurn_CurrentScaleOfMovementRing = 0f;
                NextTurn_CurrentAlphaOfMovementRing = 0f;
                NextTurn_TargetAttackPoint = ZenmevelPoint.ZeroZeroPoint;
                NextTurn_PlayerAttackAngleDegrees = -1f;
                //clean up dead firing targets we were queued up to hit
                for (int j = 0; j < NextTurn_PlayerFiringAtShips.Count; j++)
                {
                    Ship ship = NextTurn_PlayerFiringAtShips[j];
                    if (ship == null || ship.GetCurrentHullStrength() <= 0)
                    {
                        NextTurn_PlayerFiringAtShips.RemoveAt(j);
                        j--;
                    }
                }
                // The attack actually being carried out is reset to hold fire with no targets;
                // only the queued firing list above survives into the next turn.
                PlayerCurrentlyDirectFiringAt = ZenmevelPoint.ZeroZeroPoint;
                PlayerCurrentAttackAngleDegrees = -1f;
                PlayerCurrentAttackMode = PlayerAttackMode.HoldFire;
                PlayerCurrentlyFiringAtShips.Clear();
                // Slots 3 to 8, six in all, are the ones treated as swappable special abilities.
                // Every ability currently in them is recorded as held before the replacement loop
                // below picks anything.
                for (int i = 3; i < 9; i++)
                {
                    ShipSystem systemForSpecialAbility = PlayerShip.GetNthSpecialAbility(i);
                    if (systemForSpecialAbility == null)
                        continue;
                    if (!PlayerSpecialAbilitiesAlreadyHeldThisCombat.Contains(systemForSpecialAbility.TypeData.Type))
                        PlayerSpecialAbilitiesAlreadyHeldThisCombat.Add(systemForSpecialAbility.TypeData.Type);
                }
                // A slot is replaced only after it has been found depleted on enough turn ends;
                // slots that are still usable are skipped without touching their progress counter.
                for (int i = 3; i < 9; i++)
                {
                    ShipSystem systemForSpecialAbility = PlayerShip.GetNthSpecialAbility(i);
                    if (systemForSpecialAbility == null)
                        continue;
                    // A slot counts as depleted when its system is not valid for the current
                    // scenario, or when its remaining count is zero or less.
                    bool depleted = false;
                    if (!systemForSpecialAbility.GetIsValidForThisScenario())
                        depleted = true; //not valid for right now
                    if (!depleted)
                    {
                        // Drone bays are measured by drones left, every other category by
                        // ammunition.
                        int numberRemaining = systemForSpecialAbility.TypeData.Category == ShipSystemCategory.DroneBay ? systemForSpecialAbility.GetCurrentDronesRemaining() : systemForSpecialAbility.GetCurrentAmmunition();
                        if (numberRemaining <= 0)
                            depleted = true;
                    }
                    if (!depleted)
                        continue;
                    // A limit of 1000 or more turns marks a slot that is never replaced.
                    int maxTurnsUntilSwap = systemForSpecialAbility.GetMaxTurnsUntilSpecialAbilityReplacement();
                    if (maxTurnsUntilSwap >= 1000)
                        continue; //cannot ever swap anything
                    // The counter is indexed by slot number, so it needs at least nine entries.
                    // Example: with a limit of 2 the counter goes 0, 1, 2 on three depleted turn
                    // ends and the swap happens on the third. The counter is not reset when a slot
                    // is not depleted.
                    if (TurnProgressTowardReplacingAbility[i] < maxTurnsUntilSwap)
                    {
                        //not ready yet, increment
                        TurnProgressTowardReplacingAbility[i]++;
                        continue;
                    }
                    //ready to swap
                    TurnProgressTowardReplacingAbility[i] = 0;
                    // The counter has already been reset to 0, so a failed pick that returns None
                    // still makes the slot wait a full cycle before it tries again.
                    ShipSystemType newType = GetRandomValidReplacementShipSpecialAbilityType(systemForSpecialAbility.TypeData.FlagshipAbilityType);
                    if (newType == ShipSystemType.None)
                        continue;
                    // The new type is added to the held list without a presence check.
                    PlayerShip.ReplaceNthSpecialAbility(i, newType);
                    PlayerSpecialAbilitiesAlreadyHeldThisCombat.Add(newType);
                    // The system is fetched again because the old reference points to the replaced
                    // system. The new one gets a one-second fade-in value.
                    systemForSpecialAbility = PlayerShip.GetNthSpecialAbility(i);
                    if (systemForSpecialAbility != null)
                        systemForSpecialAbility.NonSimReplacementFadeInTime = 1.0f;
                }
                // Incremented once per turn end, not once per elapsed second.
                TotalFullSecondsElapsedSinceLastSquadronDeployment++;
                if (EMPTurnsRemaining > 0)
                    EMPTurnsRemaining--;
                // Each entry applies its effect to every ship in the encounter before its duration
                // is counted down, so an entry with 3 turns left fires three more times. Two
                // entries of the same effect apply it twice.
                for (int i = 0; i < TemporaryModifiers.Count; i++)
                {
                    TemporaryCombatModifierEntry entry = TemporaryModifiers[i];
                    switch (CombatModifierTypeExtensionMethods.GetData(entry.Modifier).EffectType)
                    {
                        // Ships with no shield are untouched. The rest lose a tenth of their
                        // remaining shield, rounded up, and twice that amount through the first
                        // damage call.
                        case CombatModifierEffectType.ElectrifyShields:
                            DoForShips((Ship ship) =>
                            {
                                int remainingShieldStrength = ship.GetCurrentShieldStrength();
                                if (remainingShieldStrength <= 0)
                                    return;
                                // Example: 45 shield gives 4.5, rounded up to a shieldLoss of 5
                                // and a hullLoss of 10. The two TakeDamage calls differ only in
                                // the amount and the final flag, and hull is done first.
                                int shieldLoss = UnityEngine.Mathf.CeilToInt((float)remainingShieldStrength / 10); //shed 10%  each of turn
                                int hullLoss = shieldLoss * 2;
                                ship.TakeDamage(hullLoss, null, null, true, true);
                                ship.TakeDamage(shieldLoss, null, null, true, false);
                            });
                            break;
                        // Repair is driven by remaining shield rather than by hull lost, so a ship
                        // with no shield heals nothing.
                        case CombatModifierEffectType.SelfRepair:
                            DoForShips((Ship ship) =>
                            {
                                int remainingShieldStrength = ship.GetCurrentShieldStrength();
                                if (remainingShieldStrength <= 0)
                                    return;
                                // Example: 45 shield gives 2.25, rounded up to 3 points. If the
                                // ship has lost only 2 hull points, the cap below heals 2, so
                                // HullStrengthLost never goes negative.
                                int hullPointsHealed = UnityEngine.Mathf.CeilToInt((float)remainingShieldStrength / 20); //repair 5% each turn
                                if (hullPointsHealed > ship.HullStrengthLost)
                                    hullPointsHealed = ship.HullStrengthLost;
                                ship.HullStrengthLost -= hullPointsHealed;
                            });
                            break;
                    }
                    // A duration of -1 marks a modifier that never expires.
                    if (entry.RemainingTurns == -1)
                        continue;
                    entry.RemainingTurns--;
                    if (entry.RemainingTurns > 0)
                        continue;
                    // Removes the entry and steps i back so the next entry, now shifted into slot
                    // i, is not skipped.
                    TemporaryModifiers.RemoveAt(i--);
                }
                // Per-ship turn-end logic runs after the modifier effects above have changed
                // shields and hull.
                DoForShips((Ship ship) =>
                {
                    ship.DoShipAfterTurnLogic();
                });
                // Debris with a positive countdown disappears after that many turn ends. Example:
                // with 2 left it survives one turn end at 1 and is removed at the next.
                for (int i = 0; i < DebrisObjects.Count; i++)
                {
                    Debris d = DebrisObjects[i];
                    // A countdown of zero or less means the debris has no timed death and is left
                    // alone.
                    if (d.TurnsRemainingBeforeDisappear <= 0)
                        continue; //is not dying
                    d.TurnsRemainingBeforeDisappear--;
                    if (d.TurnsRemainingBeforeDisappear > 0)
                        continue; //is still not dying
                    // The debris leaves a standard drop at its position, with its angle converted
                    // from radians to degrees, before its removal logic runs and it is taken out
                    // of the list. The frame-by-frame removal below uses the same sequence.
                    Game.Instance.DoStandardDebrisDrop(ZenmevelPoint.FromUnityVector2(d.WorldLocation), d.TypeData.Image, false, true, false, Mat.RadiansToDegrees((float)d.CurrentAngleRadians));
                    d.DoOnRemovalLogic();
                    DebrisObjects.RemoveAt(i);
                    i--;
                }
            }
            //Profiling section for Ship Logic Seconds
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipSecondLogic");
            //Profiling section for ship logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipStepLogic (ships)");
            // Ship, spawner, shot and debris logic run on every step within the turn window, after
            // any turn-end work above.
            DoForShips((Ship ship) =>
            {
                ship.DoShipStepLogic(EffectiveDeltaTime);
            });
            //Profiling section for ship logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipStepLogic (ships)");
            //Profiling section for ship logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipStepLogic (spawners)");
            DoForSides((CombatSide side) =>
            {
                side.DoSpawnLogic(EffectiveDeltaTime);
            });
            //Profiling section for ship logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipStepLogic (spawners)");
            //Profiling section for shot logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShotStepLogic");
            // DoShotStepLogic returns true when the shot should go. Its removal logic runs before
            // it leaves the list, and i-- keeps the next shot from being skipped.
            for (int i = 0; i < Shots.Count; i++)
            {
                Shot shot = Shots[i];
                bool remove = shot.DoShotStepLogic(EffectiveDeltaTime);
                if (remove)
                {
                    shot.DoOnRemovalLogic();
                    Shots.RemoveAt(i--);
                    continue;
                }
            }
            //Profiling section for shot logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShotStepLogic");
            //Profiling section for debris logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoDebrisStepLogic");
            // Debris that reports itself finished is handled the same way as a countdown expiry at
            // turn end: drop, removal logic, then removal from the list.
            for (int i = 0; i < DebrisObjects.Count; i++)
            {
                if (DebrisObjects[i].DoDebrisStepLogic(EffectiveDeltaTime))
                {
                    Debris d = DebrisObjects[i];
                    Game.Instance.DoStandardDebrisDrop(ZenmevelPoint.FromUnityVector2(d.WorldLocation), d.TypeData.Image, false, true, false, Mat.RadiansToDegrees((float)d.CurrentAngleRadians));
                    d.DoOnRemovalLogic();
                    DebrisObjects.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            //Profiling section for debris logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoDebrisStepLogic");
            // The explosion runs for 1.8 time units. Its radius grows linearly from 0 to 1200
            // around the player ship while the timer counts down from 1.8 to zero.
            if (AbilityExplosion_CurrentTimeRemaining > 0f)
            {
                // Only while the timer is still at 1.8 or above, that is before any time has been
                // taken off it, does the capture-timer check run.
                if (AbilityExplosion_CurrentTimeRemaining >= 1.8f)
                    PlayerShip.Helper_CheckForCaptureTimerIncrease(true);
                AbilityExplosion_CurrentTimeRemaining -= EffectiveDeltaTime;
                // Example: with 0.9 remaining the radius is (1 - 0.5) * 1200 = 600. Once the timer
                // reaches zero the radius is held at the full 1200 and the block stops running.
                if (AbilityExplosion_CurrentTimeRemaining > 0f)
                    AbilityExplosion_Radius = ((1f - (AbilityExplosion_CurrentTimeRemaining / 1.8f)) * 1200f);
                else
                    AbilityExplosion_Radius = 1200f;
                int intendedRadius = UnityEngine.Mathf.RoundToInt(AbilityExplosion_Radius);
                // The shot list is not changed here, so this loop needs no index adjustment; shots
                // are only removed in the shot loop above.
                for (int i = 0; i < Shots.Count; i++)
                {
                    Shot shot = Shots[i];
                    // Shots fired by a ship-mounted system that carries a flagship ability type
                    // are left alone; only other shots inside the radius are affected.
                    if (shot.Origin != null && shot.Origin.ParentShip != null)
                    {
                        if (shot.Origin.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
                            continue; //no more colliding with stuff fired from the player.
                    }
                    // Shots inside the current radius get 100000 added to TimeAlive.
                    if (Mat.ApproxDistanceBetweenPointsFast(shot.WorldLocation, PlayerShip.WorldLocation, intendedRadius) < (intendedRadius))
                        shot.TimeAlive += 100000f;
                }
            }
            //Profiling section for space junk spawning
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for space junk spawning");
            // Space junk uses a two-state timer. A positive value counts down to a burst spawn,
            // and a value of zero or less means the encounter is waiting until there is room under
            // the severity cap.
            if (SpaceJunkSeverity > 0)
            {
                // Example: with 0.2 seconds left and a delta of 0.5 the timer goes to -0.3, one
                // burst spawns, and the check below sets a new interval if the cap allows.
                if (SecondsLeftUntilNextSpaceJunkSpawn > 0f)
                {
                    SecondsLeftUntilNextSpaceJunkSpawn -= EffectiveDeltaTime;
                    if (SecondsLeftUntilNextSpaceJunkSpawn <= 0f)
                    {
                        //time to go spawn another one
                        ZenmevelPoint basePoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, GetEffective_CombatDebrisSpawnRadius(), GetEffective_CombatDebrisSpawnRadius());
                        // A whole cluster spawns at once around one base point. Each piece is
                        // offset by a random amount between -200 and 200 on each axis, and the
                        // same radius is passed as both radius arguments.
                        int junkAmountToSpawn = World.Instance.CombatRandom.Next(5, 8);
                        for (int i = 0; i < junkAmountToSpawn; i++)
                        {
                            DebrisTypeData d = DebrisTypeData.SpaceJunks[World.Instance.CombatRandom.Next(0, DebrisTypeData.SpaceJunks.Count)];
                            Debris.Create(d.Type, basePoint.Offset(World.Instance.CombatRandom.Next(-200, 200), World.Instance.CombatRandom.Next(-200, 200)), null, true);
                        }
                    }
                }
                // This also runs right after a burst and when the timer starts at zero, so a fresh
                // encounter waits one full interval before its first burst rather than spawning at
                // once.
                if (SecondsLeftUntilNextSpaceJunkSpawn <= 0f)
                {
                    //check for the max amount
                    int junkCount = 0;
                    DoForDebris((Debris d) =>
                    {
                        DebrisTypeData data = DebrisTypeExtensionMethods.GetData(d.TypeData.Type);
                        if (data.IsSpaceJunk)
                            junkCount++;
                    });
                    // The severity level indexes the lookup table directly. While junk is at or
                    // above the cap, no new interval is set and the count is repeated every step
                    // until pieces disappear.
                    SpaceJunkSeverityData severity = SpaceJunkSeverityData.Lookup[SpaceJunkSeverity];
                    if (junkCount < severity.MaxJunk)
                        SecondsLeftUntilNextSpaceJunkSpawn = World.Instance.CombatRandom.NextFloat(severity.MinSpawnInterval, severity.MaxSpawnInterval);
                }
            }
            //Profiling section for space junk spawning
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for space junk spawning");
            //Profiling section for ice chunk junk spawning
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for ice chunk junk spawning");
            // Ice chunks are topped up rather than spawned in bursts. Every five seconds the
            // current count is brought back up to IceChunkLevel.
            if (IceChunkLevel > 0)
            {
                // A timer that starts at zero is first set to 5 by the reset below, so the first
                // top-up comes five seconds into the turn window.
                if (SecondsUntilNextIceChunkSpawn > 0f)
                {
                    SecondsUntilNextIceChunkSpawn -= EffectiveDeltaTime;
                    if (SecondsUntilNextIceChunkSpawn <= 0f)
                    {
                        //check for the max amount
                        int chunkCount = 0;
                        DoForDebris((Debris d) =>
                        {
                            DebrisTypeData data = DebrisTypeExtensionMethods.GetData(d.TypeData.Type);
                            if (data.IsIceChunk)
                                chunkCount++;
                        });
                        // Example: with IceChunkLevel 3 and one chunk present, two new chunks are
                        // created. The loop counts on its local variable, so it does not depend on
                        // Debris.Create changing the list that DoForDebris walks.
                        while (chunkCount < IceChunkLevel)
                        {
                            //time to go spawn another one
                            DebrisTypeData d = DebrisTypeData.IceChunks[World.Instance.CombatRandom.Next(0, DebrisTypeData.IceChunks.Count)];
                            //don't offset these at all, they are meant to go in the center tp block combat
                            ZenmevelPoint randomPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, GetEffective_CombatDebrisSpawnRadius(), GetEffective_CombatDebrisSpawnRadius());
                            Debris.Create(d.Type, randomPoint, null, true);
                            chunkCount++;
                        }
                    }
                }
                // The timer is reset to five seconds after each expiry, whether or not any chunk
                // was created.
                if (SecondsUntilNextIceChunkSpawn <= 0f)
                    SecondsUntilNextIceChunkSpawn = 5f;
            }
            //Profiling section for ice chunk junk spawning
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for ice chunk junk spawning");
            //Profiling section for troop transport dropoff checks
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for troop transport dropoff during smuggle-in-resistance missions");
            // In this scenario the player's transports finish their run by touching a drop zone.
            if (Scenario == ScenarioType.SmuggleInResistanceFighters)
            {
                Ship.ProcessorDelegate subtask = null;
                Ship dropZone = null;
                // The outer pass looks at every player-side unsuppressable standard ship, and the
                // inner pass at every drop-zone ship; touching means their positioning collision
                // radii overlap.
                DoForShips((Ship ship) =>
                {
                    if (!ship.Design.TypeData.IsUnsuppressableStandardShip)
                        return; //incorrect type
                    if (ship.Side.SideType != CombatSideType.Player)
                        return; //must be on the player side
                    #region Evaluate for a target to make sure the resistance makes their insertion
                    // A troop ship that has reached a drop zone marks it. A later match
                    // overwrites an earlier one, so the last match found in enumeration order
                    // wins. The drop zone counts as reached once the two ships touch.
                    DoForShips((Ship toShip) =>
                    {
                        if (toShip.Design.TypeData.Type != ShipType.DropZone)
                            return;
                        if (ship.GetDistanceTo(toShip, false) > ship.Design.TypeData.CollisionRadiusPositioning + toShip.Design.TypeData.CollisionRadiusPositioning)
                            return;
                        dropZone = toShip;
                    });
                    #endregion
                });
                // One transport touching is enough: the second pass then destroys every qualifying
                // player-side ship, not only the one that arrived.
                if (dropZone != null)
                {
                    if (subtask == null)
                        subtask = (Ship ship) =>
                        {
                            if (!ship.Design.TypeData.IsUnsuppressableStandardShip)
                                return; //incorrect type
                            if (ship.Side.SideType != CombatSideType.Player)
                                return; //must be on the player side
                            // Once any drop zone exists, every unsuppressable standard ship on the
                            // player side is destroyed, with no firing system credited.
                            // This is how the insertion completes.
                            ship.TakeDamage(999999999, null, null, false, false);
                        };
                    DoForShips(subtask);
                }
            }
            //Profiling section for troop transport dropoff checks
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for troop transport dropoff during smuggle-in-resistance missions");
            //Profiling section for checking player docking logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for the player ship docking with stuff");
            // Capture, raw-resource theft and bribe-item theft all add to the same
            // TimeSpentRedocking timer, and redocking records whether any of them was active this
            // frame.
            if (PlayerShip != null)
            {
                bool redocking = false;
                //For flagship we rewrodking if we are close to a powerup
                Ship foundCapturable = null;
                // Only powerups within 1000 units that are not yet captured count as capture
                // targets. If several qualify, the last one found wins.
                this.DoForShips((Ship ship) =>
                {
                    bool player = (ship == this.PlayerShip);
                    if (player)
                        return;
                    // Non-powerup ships are used here only for the steal mission's one-time alert.
                    // That alert fires the first time the player comes within 1000 units of the
                    // mission's capturable ship and starts the warp-in transmission countdown.
                    if (!ship.Design.TypeData.IsPowerup)
                    {
                        if (this.Scenario == ScenarioType.StealFromDerelictAlliedShip)
                        {
                            if (this.PlayerShip.GetDistanceTo(ship, false) <= 1000)
                            {
                                if (!this.CapturableShipForStealMission_HasTransmittedImmediateAlert && ship == this.CapturableShipForStealMission)
                                {
                                    this.CapturableShipForStealMission_HasTransmittedImmediateAlert = true;
                                    this.TransmissionWarpingIn_CurrentlyVisible = true;
                                    this.TransmissionWarpingIn_SecondsRemaining = this.TransmissionWarpingIn_MaxTimeBeforeReWarpIn;
                                    // No refresh call: the combat HUD is redrawn from this state every frame (Game.RenderCombatHUD).
                                }
                            }
                        }
                        return;
                    }
                    if (this.PlayerShip.GetDistanceTo(ship, false) <= 1000 && !ship.IsCaptured)
                    {
                        foundCapturable = ship;
                    }
                });
                // Docking only progresses while the player ship is uncloaked, and a powerup needs
                // half a second of accumulated docking time.
                if (foundCapturable != null && this.PlayerShip.CloakingType == CloakingType.None)
                {
                    redocking = true;
                    this.PlayerShip.CurrentRedockingCountdownThreshold = 0.5f;
                    if (!foundCapturable.Design.TypeData.IsPowerup)
                    {
                        this.PlayerShip.CurrentRedockingCountdownThreshold = 12.5f;
                    }
                    this.PlayerShip.CurrentRedockingTargetCenter = foundCapturable.WorldLocation;
                    this.PlayerShip.CurrentRedockingTarget = foundCapturable;
                    // Example: with 0.5 needed and a 0.2-second delta, the capture completes on
                    // the third consecutive frame in range, once the total reaches 0.6.
                    this.PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
                    // TimeSpentRedocking is reset after a capture, so the next target in range
                    // needs its own full docking time.
                    if (this.PlayerShip.TimeSpentRedocking >= this.PlayerShip.CurrentRedockingCountdownThreshold)
                    {
                        this.PlayerShip.TimeSpentRedocking = 0f;
                        // Capture logic runs first. Then the ship is either destroyed, if its type
                        // dies when claimed, or flagged as captured, which keeps it out of the
                        // scan above from then on.
                        foundCapturable.DoOnPowerUpCaptureLogic();

                        if (foundCapturable.Design.TypeData.DiesWhenClaimed)
                            foundCapturable.TakeDamage(999999999, null, true);
                        else
                            foundCapturable.IsCaptured = true;

                        Game.Instance.PlaySound("Capture", SoundType.GeneralSound);

                        //check for ship ID + tech
                        switch (foundCapturable.Design.TypeData.Type)
                        {
                            // Capturing a survey platform gifts the player's techs to the race
                            // that built it.
                            case ShipType.SurveyPlatform:
                                {
                                    // Player techs are checked in list order. Any the race already
                                    // has, or may never research, are skipped.
                                    RaceState state = foundCapturable.Design.CreatedByRace.GetData().State;
                                    int limitToMax = 0;
                                    for (int i = 0; i < World.Instance.PlayerTechs.Count; i++)
                                    {
                                        TechType type = World.Instance.PlayerTechs[i];
                                        if (state.ResearchedTechs.Contains(type))
                                            continue;
                                        if (!type.GetData().GetMayEverBeResearchedBy(state, false))
                                            continue;
                                        // Each unlocked tech is logged as a gift against the owner
                                        // of the race's most compatible owned planet, when there
                                        // is one.
                                        state.UnlockTech(type);
                                        limitToMax++;
                                        MetaMapNode node = state.GetMostCompatibleOwnedPlanet();
                                        if (node != null)
                                        {
                                            RaceAction action = RaceAction.Create(state, RaceActionType.TechnologyGiftedFromPlayer);
                                            action.RelatedTechType = type;
                                            node.Owner.State.PassiveLogAction(action);
                                        }
                                        // At most 8 techs are given per capture. Example: with 10
                                        // eligible techs, only the first 8 in the player's list
                                        // are unlocked.
                                        if (limitToMax >= 8)
                                            break; //just limit how many p[laye rcan get
                                    }
                                    // The influence shift is applied even when no tech was
                                    // unlocked.
                                    state.ShiftInfluence(InfluenceFactorType.FirstMissionGaveTech, 120f, false);
                                }
                                break;
                        }
                    }
                }
                // Raw-resource theft targets are hostile ships flagged as boardable within 1000
                // units; the last one found wins.
                Ship foundRawResourcesTheftTarget = null;
                this.GetPlayerSide().DoForShipsIAmHostileTowards((Ship ship) =>
                {
                    if (!ship.PlayerMayBoardToStealRawResources)
                        return;
                    if (this.PlayerShip.GetDistanceTo(ship, false) > 1000)
                        return;
                    foundRawResourcesTheftTarget = ship;
                });
                // Theft uses a fixed half-second threshold. The shared timer is not reset on
                // success, but the boarding flag is cleared so the target is not found again.
                if (foundRawResourcesTheftTarget != null && this.PlayerShip.CloakingType == CloakingType.None)
                {
                    redocking = true;
                    this.PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
                    if (this.PlayerShip.TimeSpentRedocking >= 0.5f) //see several lines above
                    {
                        foundRawResourcesTheftTarget.PlayerMayBoardToStealRawResources = false;
                        // The resource comes from the related contract. When the contract names
                        // none, a random resource present in the world is used and a warning is
                        // logged.
                        PlanetRawResourceType resourceToSteal = this.RelatedContract.RelatedResourceType;
                        if (resourceToSteal == PlanetRawResourceType.None)
                        {
                            resourceToSteal = World.Instance.ResourcesPresentAtAll[Configuration.PermanentRandom.Next(0, World.Instance.ResourcesPresentAtAll.Count)];
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Warning: Please report that the resourceToSteal was not properly set and had to be randomly chosen.", Verbosity.Displayed);
                        }
                        // The player's cargo gains 800 and, if a home-fleet docked node exists,
                        // 800 is taken from that node's stored amount.
                        World.Instance.PlayerResourceCargo[resourceToSteal] += 800;
                        MetaMapNode homeNode = World.Instance.GetHomeFleetDockedNode(true, false);
                        if (homeNode != null)
                        {
                            homeNode.AddToStoredResourceAmount(resourceToSteal, -800);
                        }
                        ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("CombatStoleResource"), resourceToSteal.GetData().Name), ColorMath.LightGreen);
                    }
                }
                // Bribe-item theft follows the same pattern as raw-resource theft, with its own
                // one-time boarding flag.
                Ship foundBribeItemTheftTarget = null;
                this.GetPlayerSide().DoForShipsIAmHostileTowards((Ship ship) =>
                {
                    if (!ship.PlayerMayBoardToStealBribeItem)
                        return;
                    if (this.PlayerShip.GetDistanceTo(ship, false) > 1000)
                        return;
                    foundBribeItemTheftTarget = ship;
                });
                // The item is granted by World.Instance.GrantBribeItem and only announced here.
                if (foundBribeItemTheftTarget != null && this.PlayerShip.CloakingType == CloakingType.None)
                {
                    redocking = true;
                    this.PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
                    if (this.PlayerShip.TimeSpentRedocking >= 0.5f) //see several lines above
                    {
                        foundBribeItemTheftTarget.PlayerMayBoardToStealBribeItem = false;
                        BribeType itemInQuestion = World.Instance.GrantBribeItem();

                        ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("CombatStoleBribeItem"), itemInQuestion.GetData().Name), ColorMath.LightGreen);
                    }
                }
                // Any docking activity this frame clears the cloak and zeroes the cloak turn
                // counter.
                if (redocking)
                {
                    if (this.PlayerShip != null)
                        this.PlayerShip.CloakingType = CloakingType.None;
                    this.PlayerShip.CurrentAnyTypeCloakTurns = 0;
                }
                // With no target in range, progress drops back to zero, so docking needs unbroken
                // presence within range for the whole threshold.
                if (!redocking)
                {
                    this.PlayerShip.TimeSpentRedocking = 0f;
                    this.PlayerShip.CurrentRedockingCountdownThreshold = 0f;
                }
            }
            //Profiling section for checking player docking logic
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for the player ship docking with stuff");
            //Profiling section for the dropoff check during delivery missions
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for drop off at dropzone during smuggling mission");
            // Delivery missions end once the player reaches a drop zone.
            switch (Scenario)
            {
                case ScenarioType.DeliverSpacefaringTech:
                case ScenarioType.Quest_DeliverTechnicalDocuments:
                    {
                        // DeliveriesMade rises to 1 on the first drop-off, so this check runs at
                        // most once per encounter.
                        if (DeliveriesMade < 1)
                        {
                            Ship dropZone = null;
                            // A drop zone is a non-deployable ship whose required tech is one the
                            // player has. If several match, the last one found is used.
                            DoForShips((Ship ship) =>
                            {
                                if (!ship.Design.TypeData.IsNonDeployable)
                                    return; //incorrect type
                                bool found = false;
                                foreach (TechType techType in World.Instance.PlayerTechs)
                                {
                                    if (ship.Design.TypeData.TechRequired != techType)
                                        continue;
                                    found = true;
                                    break;
                                }
                                if (!found)
                                    return; //doesn't actually correspond to a player tech, so it won't count as a target anyway
                                dropZone = ship;
                            });
                            if (dropZone != null)
                            {
                                // The player must be within 400 units. The drop-off starts the
                                // withdrawal, which in turn changes the hostile AI minimums
                                // further down.
                                if (PlayerShip.GetDistanceTo(dropZone, false) <= 400)
                                {
                                    DeliveriesMade++;
                                    IsPlayerWithdrawing = true;
                                    ZenmevelGUIManager.Instance.StartCentralScreenMessage(Language.Current.GetValue("DeliverSpacefaringDropoffCentralMessage"), 6f);
                                }
                            }
                        }
                        break;
                    }
            }
            //Profiling section for the dropoff check during delivery missions
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for drop off at dropzone during smuggling mission");
            // Flocks in cowardly flight leave the battle by having their lead ship marked for
            // removal.
            DoForFlocks((Flock flock) =>
            {
                if (flock.Behavior == FlockBehaviorType.CowardlyFlight)
                {
                    // Example: a flock created on turn 5 is left alone on turn 6 and removed on
                    // turn 7 or later.
                    if (CurrentTurn - flock.CreatedDuringTurn < 2)
                        return; //2-turn buffer once in cowardly flight, to keep it going long enough to clearly visibly leave the combat space
                    Ship leadShip = flock.GetLeadShip();
                    // The removal flag also stops the same lead ship from being counted twice in
                    // the retreat stat within one frame.
                    if (leadShip != null && !leadShip.ToBeRemovedAtEndOfThisFrame)
                    {
                        if (flock.Side.GetIsHostileTowardsPlayer())
                            Stats_CowardlyRetreatsByHostileSides++;
                        leadShip.ToBeRemovedAtEndOfThisFrame = true;
                        leadShip.RecordLossAgainstArmadaIfAny();
                    }
                    return;
                }
            });
            //Profiling section for removal of destroyed objects
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForRemovedOrDestroyedObjects");
            // Removal checks run after the cowardly-flight flags are set and before the AI
            // sections below look at the flocks.
            for (int i = 0; i < Sides.Count; i++)
                Sides[i].CheckForRemovedOrDestroyedObjects();
            //Profiling section for removal of destroyed objects
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForRemovedOrDestroyedObjects");
            //Profiling section for resetting the AI attacker restraint
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("calculate AIRestrainingAttackersThisFrame"); //Ship-AI related
            DoForSides((CombatSide side) =>
            {
                if (!side.AIStillRestrainingAttackers) //reset it to false by default
                    return; //it is already false
                side.AIStillRestrainingAttackers = false;
            });
            //Profiling section for resetting the AI attacker restraint
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("calculate AIRestrainingAttackersThisFrame");
            #region Adjust flagships targetting friends of the player
            // Non-player sides that keep their normal AI try to keep half of their friendly
            // deployable flagship flocks attacking, and none at all when there are fewer than six.
            DoForSides((CombatSide side) =>
            {
                Flock.ProcessorDelegate subTask2 = null;
                if (side.SideType == CombatSideType.Player)
                    return; //Ship-AI related
                if (side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                    return; //Ship-AI related
                // Flocks without a lead ship, or led by a non-deployable ship, are not counted.
                int numberOfAlliedFlagshipsOnAttackFound = 0;
                int numberOfAlliedFlagshipsNotOnAttackFound = 0;
                side.DoForFlocksThatAreFriendlyToMe((Flock flock) =>
                {
                    // Flocks without a lead ship are skipped here, as in the later sections.
                    if (flock.GetLeadShip() == null || flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                        return; //Ship-AI related
                    if (flock.Behavior != FlockBehaviorType.Attacker)
                    {
                        numberOfAlliedFlagshipsNotOnAttackFound++;
                        return;
                    }
                    numberOfAlliedFlagshipsOnAttackFound++;
                });
                // Example: 7 flocks with 1 attacking gives a target of 7 / 2 = 3, so two more
                // flocks are promoted. With 4 flocks, 2 of them attacking, the target is 0 and
                // both are set back to Normal.
                int targetNumberOfAttackingAlliedFlagships = 0;
                if ((numberOfAlliedFlagshipsNotOnAttackFound + numberOfAlliedFlagshipsOnAttackFound) >= 6)
                {
                    targetNumberOfAttackingAlliedFlagships = (numberOfAlliedFlagshipsOnAttackFound + numberOfAlliedFlagshipsNotOnAttackFound) / 2;
                }
                // The second pass changes flocks in enumeration order. Each change updates the
                // shared counter, so the pass stops changing flocks once the counter reaches the
                // target.
                if (targetNumberOfAttackingAlliedFlagships != numberOfAlliedFlagshipsOnAttackFound)
                {
                    if (subTask2 == null)
                        subTask2 = (Flock flock) =>
                        {
                            if (flock.GetLeadShip() == null || flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                                return; //Ship-AI related
                            // Demoted attackers are set to Normal without clearing their orders,
                            // while promoted flocks have their orders cleared.
                            if (flock.Behavior == FlockBehaviorType.Attacker && numberOfAlliedFlagshipsOnAttackFound > targetNumberOfAttackingAlliedFlagships)
                            {
                                flock.Behavior = FlockBehaviorType.Normal;
                                numberOfAlliedFlagshipsOnAttackFound--;
                                return;
                            }
                            if (flock.Behavior != FlockBehaviorType.Attacker && numberOfAlliedFlagshipsOnAttackFound < targetNumberOfAttackingAlliedFlagships)
                            {
                                flock.Behavior = FlockBehaviorType.Attacker;
                                flock.ClearOrders();
                                numberOfAlliedFlagshipsOnAttackFound++;
                                return;
                            }
                        };
                    side.DoForFlocksThatAreFriendlyToMe(subTask2);
                }
            });
            #endregion
            #region Centerpiece logic
            // A side with no centerpiece of its own reacts. A centerpiece is an invisible spawner
            // or a friendly flock led by a deployable mine or dispenser.
            DoForSides((CombatSide side) =>
            {
                if (side.SideType == CombatSideType.Player)
                    return; //Ship-AI related
                if (side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                    return; //Ship-AI related
                // The flock scan runs only when the side has no invisible spawners.
                bool foundFriendlyNonPlayerCenterpiece = side.GetHasInvisibleSpawners();
                if (!foundFriendlyNonPlayerCenterpiece)
                    side.DoForFlocksThatAreFriendlyToMe((Flock flock) =>
                {
                    Ship ship = flock.GetLeadShip();
                    if (ship == null || ship.Design.TypeData.IsNonDeployable)
                        return; //incorrect type
                    if (ship.Design.TypeData.IsMineOrDispenser)
                        foundFriendlyNonPlayerCenterpiece = true;
                });
                // Without a centerpiece every eligible friendly flock reacts, and its race decides
                // whether it flees or attacks.
                if (!foundFriendlyNonPlayerCenterpiece)
                    side.DoForFlocksThatAreFriendlyToMe((Flock flock) =>
                {
                    Ship ship = flock.GetLeadShip();
                    if (ship == null || ship.Design.TypeData.IsNonDeployable)
                        return; //Ship-AI related
                    // These checks use the flock's own side, not the side being examined.
                    if (flock.Side.SideType == CombatSideType.Player)
                        return; //Ship-AI related
                    if (flock.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.CowardlyFlight)
                        return; //Ship-AI related
                    if (ship.Design.TypeData.DoNotAutotargetIfWanderer && flock.Behavior == FlockBehaviorType.Wanderer)
                        return; //Ship-AI related
                    if (flock.Side.Race.GetData().State.IsBetrayalControlledRace)
                        return; //Ship-AI related
                    // The listed races flee from the player ship; every other race, the two named
                    // ones included, switches to attacking.
                    switch (flock.Side.Race)
                    {
                        case RaceType.Andor:
                        case RaceType.Evuck:
                        case RaceType.Peltian:
                        case RaceType.Skylaxian:
                            if (flock.Behavior == FlockBehaviorType.CowardlyFlight)
                                return; //Ship-AI related
                            // If a ship is no longer in flock.Ships after the call, i is stepped
                            // back so the entry that moved into slot i is not skipped.
                            for (int i = 0; i < flock.Ships.Count; i++)
                            {
                                Ship subship = flock.Ships[i];
                                if (subship == null)
                                    continue;
                                subship.GoIntoCowardlyFlightMode(PlayerShip);
                                if (!flock.Ships.Contains(subship))
                                    i--;
                            }
                            break;
                        case RaceType.Boarine:
                        case RaceType.Burlust:
                        default:
                            if (flock.Behavior == FlockBehaviorType.Attacker)
                                return; //Ship-AI related
                            flock.Behavior = FlockBehaviorType.Attacker;
                            flock.ClearOrders();
                            break;
                    }
                });
            });
            #endregion
            #region Friendly flagship behavior
            // Each side that keeps its normal AI, the player side included, compares its own
            // strength with its enemies' and may send all its eligible flagship flocks to attack.
            DoForSides((CombatSide side) =>
            {
                if (side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                    return; //Ship-AI related
                // Flocks that are not attacking count a flat 2 each. Attacking flocks count per
                // ship: the number of deployed units if any, otherwise 1 for a small-scale
                // template and 2 for anything larger. Flocks without a lead ship or led by a
                // special carrier are skipped.
                float currentNonAttackSquadronEquivalents = 0f;
                side.DoForFlocksThatAreFriendlyOrNeutralToMe((Flock flock) =>
                {
                    Ship leadShip = flock.GetLeadShip();
                    if (leadShip == null)
                        return;
                    if (leadShip.Design.TypeData.IsSpecialCarrier)
                        return; //special exemption
                    switch (flock.Behavior)
                    {
                        case FlockBehaviorType.Attacker:
                        case FlockBehaviorType.AssaultCarrierPlay:
                        case FlockBehaviorType.Blitzer:
                            break;
                        default:
                            currentNonAttackSquadronEquivalents += 2;
                            return;
                    }
                    for (int i = 0; i < flock.Ships.Count; i++)
                    {
                        Ship ship = flock.Ships[i];
                        if (ship == null)
                            continue;
                        int numberStudentsDeployed;
                        int numberStudentsNotDeployed;
                        int currentAmmo;
                        // Only numberStudentsDeployed is used from this call.
                        int studentsToLaunch = ship.GetAppropriateKickOutNumber(0, out currentAmmo, out numberStudentsNotDeployed, out numberStudentsDeployed);
                        if (numberStudentsDeployed > 0)
                            currentNonAttackSquadronEquivalents += numberStudentsDeployed;
                        else
                        {
                            switch (ship.GetMostDeployableTemplateShipType().GetData().Scale)
                            {
                                case ShipScale.Small: //fighter wings
                                    currentNonAttackSquadronEquivalents += 1;
                                    break;
                                default:
                                    currentNonAttackSquadronEquivalents += 2;
                                    break;
                            }
                        }
                    }
                });
                // Enemy strength is counted per ship with the same formula as the side's own, but
                // for every hostile flock whatever its behavior.
                float enemySquadronEquivalents = 0f; //how many squadrons worth of potential threat they have, the same way we measure ours
                int enemyFlagships = 0; //how many flagship targets the AI has available
                // A hostile flock counts as a flagship target unless its behavior is cowardly
                // flight, stationary, do-nothing, formation fighting, scenario rush or blitz
                // carrier play; unlisted behaviors count too.
                side.DoForFlocksThatAreHostileToMe((Flock flock) =>
                {
                    switch (flock.Behavior)
                    {
                        //active flagship targets
                        case FlockBehaviorType.Attacker:
                        case FlockBehaviorType.Wanderer:
                        case FlockBehaviorType.StrategicAssaultCarrier:
                        case FlockBehaviorType.BeamCarrierPlay:
                            enemyFlagships++;
                            break;
                        case FlockBehaviorType.CowardlyFlight:
                        //non-counting flagship behaviors = 0
                        case FlockBehaviorType.Stationary:
                        case FlockBehaviorType.DoNothingUnlessAttackedDontShootBack:
                        case FlockBehaviorType.FormationFighting:
                        case FlockBehaviorType.ScenarioRush:
                        case FlockBehaviorType.BlitzCarrierPlay:
                            break;
                        //everything else will count as a flagship still
                        default:
                            enemyFlagships ++;
                            break;
                    }
                    for (int i = 0; i < flock.Ships.Count; i++)
                    {
                        Ship enemyShip = flock.Ships[i];
                        if (enemyShip == null)
                            continue;
                        int numberStudentsDeployed;
                        int numberStudentsNotDeployed;
                        int currentAmmo;
                        int studentsToLaunch = enemyShip.GetAppropriateKickOutNumber(0, out currentAmmo, out numberStudentsNotDeployed, out numberStudentsDeployed);
                        if (numberStudentsDeployed > 0)
                            enemySquadronEquivalents += numberStudentsDeployed;
                        else
                        {
                            switch (enemyShip.GetMostDeployableTemplateShipType().GetData().Scale)
                            {
                                case ShipScale.Small: //fighter wings
                                    enemySquadronEquivalents += 1;
                                    break;
                                default:
                                    enemySquadronEquivalents += 2;
                                    break;
                            }
                        }
                    }
                });
                // Example: with 3 enemy flagship targets the side needs at least 16 equivalents,
                // and also more than the enemy's total, before it sends flagships out.
                if (currentNonAttackSquadronEquivalents >= 10 + enemyFlagships * 2)
                {
                    if (currentNonAttackSquadronEquivalents > enemySquadronEquivalents)
                    {//then we are strong enough to send out flagships
                        // Every eligible flock is promoted at once, with its orders cleared.
                        // Player-side flocks, suppressed sides, fleeing flocks, flocks already
                        // attacking and autotarget-exempt wanderers are skipped.
                        side.DoForFlocksThatAreFriendlyOrNeutralToMe((Flock flock) =>
                        {
                            Ship leadShip = flock.GetLeadShip();
                            if (leadShip == null || leadShip.Design.TypeData.IsNonDeployable)
                                return; //Ship-AI related
                            if (flock.Side.SideType == CombatSideType.Player)
                                return; //Ship-AI related
                            if (flock.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                                return; //Ship-AI related
                            if (flock.Behavior == FlockBehaviorType.CowardlyFlight)
                                return; //Ship-AI related
                            if (flock.Behavior == FlockBehaviorType.Attacker)
                                return; //Ship-AI related
                            if (leadShip.Design.TypeData.DoNotAutotargetIfWanderer && flock.Behavior == FlockBehaviorType.Wanderer)
                                return; //Ship-AI related
                            flock.Behavior = FlockBehaviorType.Attacker;
                            flock.ClearOrders();
                        });
                    }
                }
            });
            #endregion
            Flock.ProcessorDelegate subTask3 = null;
            Flock.ProcessorDelegate subTask4 = null;
            #region Hostile flagship behavior
            // These two counts measure how many hostile flagship and squadron flocks are, or could
            // be, pressed against the player; a non-deployable lead ship makes a flock count as a
            // squadron.
            int numberOfFlagshipsGoingAfterPlayer = 0;
            int numberOfSquadronsGoingAfterPlayer = 0;
            GetPlayerSide().DoForFlocksThatAreHostileToMe((Flock flock) =>
            {
                if (flock.Behavior == FlockBehaviorType.Attacker)
                {
                    if (flock.GetLeadShip() != null)
                    {
                        if (flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                        {
                            numberOfSquadronsGoingAfterPlayer++;
                        }
                        else
                            numberOfFlagshipsGoingAfterPlayer++;
                    }
                    return;
                }
                // Flocks that are not yet attacking still count if their behavior could be turned
                // into an attack, so recruiting below only starts when fewer than the minimum are
                // even available.
                if (flock.GetLeadShip() != null)
                {
                    if (flock.GetLeadShip().Design.TypeData.DoNotAutotargetIfWanderer && flock.Behavior == FlockBehaviorType.Wanderer)
                        return;
                }
                {
                    if (flock.Side.SideType == CombatSideType.Player)
                        return; //Ship-AI related
                    if (flock.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                        return; //Ship-AI related
                    if (flock.Behavior != FlockBehaviorType.Stationary &&
                        flock.Behavior != FlockBehaviorType.DoNothingUnlessAttackedDontShootBack &&
                        flock.Behavior != FlockBehaviorType.FormationFighting &&
                        flock.Behavior != FlockBehaviorType.CowardlyFlight)
                    {
                        if (flock.GetLeadShip() != null)
                        {
                            if (flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                            {
                                numberOfSquadronsGoingAfterPlayer++;
                            }
                            else
                                numberOfFlagshipsGoingAfterPlayer++;
                        }
                    }
                }
            });
            // Normally at least 2 flagship flocks and 4 squadron flocks go after the player.
            int minimumNumberOfFlagshipsGoingAfterPlayer = 2;
            int minimumNumberOfSquadronsGoingAfterPlayer = 4;
            // When the player is withdrawing, the minimums are set so high that every eligible
            // hostile flock is recruited below.
            if (IsPlayerWithdrawing == true)
            {
                minimumNumberOfFlagshipsGoingAfterPlayer = 9999999;
                minimumNumberOfSquadronsGoingAfterPlayer = 9999999;
            }
            // The same all-out recruiting happens when the player is within 1000 units of a
            // captured ship that a capture victory condition refers to. The continue moves on to
            // the next condition when no such ship exists.
            for (int i = 0; i < Scenario.GetData().StandardVictoryConditions.Count; i++)
            {
                var condition = Scenario.GetData().StandardVictoryConditions[i];
                switch (condition.Type)
                {
                    case ScenarioConditionType.FirstShipOfTypeIsCaptured:
                    case ScenarioConditionType.AllShipsOfTypeAreCapturedConsideredPartsOfWhole:
                        {
                            Ship firstShipOfType = GetFirstShipMatching((Ship ship) =>
                            {
                                if (Array.IndexOf(condition.RelatedShipTypes, ship.Design.TypeData.Type) < 0)
                                    return false;
                                if (!ship.IsCaptured)
                                    return false;
                                return true;
                            });
                            if (firstShipOfType == null)
                                continue;
                            if (PlayerShip.GetDistanceTo(firstShipOfType, false) <= 1000)
                            {
                                //we are close enough to count them as having already decided
                                minimumNumberOfFlagshipsGoingAfterPlayer = 9999999;
                                minimumNumberOfSquadronsGoingAfterPlayer = 9999999;
                            }
                            break;
                        }
                }
            }
            // Recruiting carries on from the counts above. Example: one eligible non-attacking
            // flagship flock gives a count of 1, which is below 2; the pass raises it to 2, which
            // is not above 2, so that flock is promoted.
            if (numberOfFlagshipsGoingAfterPlayer < minimumNumberOfFlagshipsGoingAfterPlayer)
            {
                GetPlayerSide().DoForFlocksThatAreHostileToMe(subTask3 = (Flock flock) =>
                {
                    if (flock.Behavior == FlockBehaviorType.Attacker)
                        return; //Ship-AI related
                    if (flock.GetLeadShip() != null)
                    {
                        if (flock.GetLeadShip().Design.TypeData.DoNotAutotargetIfWanderer && flock.Behavior == FlockBehaviorType.Wanderer)
                            return;
                    }
                    if (flock.Side.SideType == CombatSideType.Player)
                        return; //Ship-AI related
                    if (flock.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.Stationary)
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.DoNothingUnlessAttackedDontShootBack)
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.FormationFighting)
                        return; //Ship-AI related
                    // Fleeing flocks can only be pulled back into the fight when no flagship is
                    // counted as going after the player.
                    if (flock.Behavior == FlockBehaviorType.CowardlyFlight && numberOfFlagshipsGoingAfterPlayer > 0)
                        return; //Ship-AI related
                    if (flock.GetLeadShip() == null)
                        return;
                    // Squadron flocks only raise the squadron count in this pass; they are
                    // promoted in the next one, which starts from the raised count.
                    if (flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                    {
                        numberOfSquadronsGoingAfterPlayer++;
                        return;
                    }
                    else
                        numberOfFlagshipsGoingAfterPlayer++;
                    if (numberOfFlagshipsGoingAfterPlayer > minimumNumberOfFlagshipsGoingAfterPlayer)
                        return;
                    {
                        for (int i = 0; i < flock.Ships.Count; i++)
                        {
                            Ship toShip = flock.Ships[i];
                            if (toShip == null)
                                continue;
                            toShip.GetAppropriateKickOutNumber(0);
                        }
                        // Orders are cleared before the new order is set. Flocks coming from
                        // cowardly flight, normal, aggressor or fleet-defense behavior are given
                        // Defend, and all others AttackMove; both become attentive attackers.
                        flock.ClearOrders();
                        switch (flock.Behavior)
                        {
                            case FlockBehaviorType.CowardlyFlight:
                            case FlockBehaviorType.Normal:
                            case FlockBehaviorType.Aggressor:
                            case FlockBehaviorType.FleetDefenseFormation:
                                flock.CurrentOrder = SquadronOrder.Defend;
                                flock.AlertedToPlayerPresence = true;
                                flock.Behavior = FlockBehaviorType.Attacker;
                                break;
                            default:
                                flock.CurrentOrder = SquadronOrder.AttackMove;
                                flock.AlertedToPlayerPresence = true;
                                flock.Behavior = FlockBehaviorType.Attacker;
                                break;
                        }
                    }
                });
            }
            // This pass mirrors the flagship pass for squadron flocks, skips flagship-led flocks,
            // and always leaves fleeing flocks alone.
            if (numberOfSquadronsGoingAfterPlayer < minimumNumberOfSquadronsGoingAfterPlayer)
            {
                GetPlayerSide().DoForFlocksThatAreHostileToMe(subTask4 = (Flock flock) =>
                {
                    if (flock.Behavior == FlockBehaviorType.Attacker)
                        return; //Ship-AI related
                    if (flock.GetLeadShip() != null)
                    {
                        if (flock.GetLeadShip().Design.TypeData.DoNotAutotargetIfWanderer && flock.Behavior == FlockBehaviorType.Wanderer)
                            return;
                    }
                    if (flock.Side.SideType == CombatSideType.Player)
                        return; //Ship-AI related
                    if (flock.Side.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI])
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.Stationary)
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.DoNothingUnlessAttackedDontShootBack)
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.FormationFighting)
                        return; //Ship-AI related
                    if (flock.Behavior == FlockBehaviorType.CowardlyFlight)
                        return; //Ship-AI related
                    if (flock.GetLeadShip() == null)
                        return;
                    if (!flock.GetLeadShip().Design.TypeData.IsNonDeployable)
                    {
                        return;
                    }
                    else
                        numberOfSquadronsGoingAfterPlayer++;
                    // With the withdrawing or capture minimum this limit is never reached, so
                    // every eligible squadron flock is promoted.
                    if (numberOfSquadronsGoingAfterPlayer > minimumNumberOfSquadronsGoingAfterPlayer)
                        return;
                    {
                        for (int i = 0; i < flock.Ships.Count; i++)
                        {
                            Ship toShip = flock.Ships[i];
                            if (toShip == null)
                                continue;
                            toShip.GetAppropriateKickOutNumber(0);
                        }
                        flock.ClearOrders();
                        switch (flock.Behavior)
                        {
                            case FlockBehaviorType.CowardlyFlight:
                            case FlockBehaviorType.Normal:
                            case FlockBehaviorType.Aggressor:
                            case FlockBehaviorType.FleetDefenseFormation:
                                flock.CurrentOrder = SquadronOrder.Defend;
                                flock.AlertedToPlayerPresence = true;
                                flock.Behavior = FlockBehaviorType.Attacker;
                                break;
                            default:
                                flock.CurrentOrder = SquadronOrder.AttackMove;
                                flock.AlertedToPlayerPresence = true;
                                flock.Behavior = FlockBehaviorType.Attacker;
                                break;
                        }
                    }
                });
            }
            #endregion
            //Profiling section for ship AI friendly to the player
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI (friendly to player)");
            // Flocks friendly to the player re-run their AI after all the behavior changes above.
            GetPlayerSide().DoForFlocksThatAreFriendlyToMe((Flock flock) =>
            {
                flock.ReevaluateAIOrders();
            });
            //Profiling section for ship AI friendly to the player
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI (friendly to player)");
            //Profiling section for the orbital bomber override
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for player-has-orbital-bomber ai override for hostile-to-player ships");
            //Identify if the player has an orbital bomber mission going on
            Ship playerOrbitalBomber = null;
            // The last orbital bomber found on the player's friendly side is the one used.
            GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
            {
                if (ship.Design.TypeData.IsOrbitalBomber)
                {
                    playerOrbitalBomber = ship;
                }
            });
            //Profiling section for ship AI neutral to the player
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI(neutral to player)");
            GetPlayerSide().DoForFlocksThatAreNeutralToMe((Flock flock) =>
            {
                flock.ReevaluateAIOrders();
            });
            //Profiling section for ship AI neutral to the player
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI(neutral to player)");
            bool didTheOrbitalBomberOverride = false;
            //And trigger that effect
            if (playerOrbitalBomber != null && GetPlayerSide().GetHasProtectionObjectives() == false)
            {
                didTheOrbitalBomberOverride = true;
                GetPlayerSide().DoForFlocksThatAreHostileToMe(subTask4 = (Flock flock) =>
                {
                    flock.TargetFlockAtTimeOfLastAttackOrder = playerOrbitalBomber.Flock;
                    flock.CurrentOrder = SquadronOrder.AttackFull;
                    flock.ClearOrders();
                    //Orbital bombers override EVERYTHING
                    flock.Behavior = FlockBehaviorType.Aggressor;
                    flock.AlertedToPlayerPresence = true; //Forces them to attack
                });
            }
            //Profiling section for the orbital bomber override
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for player-has-orbital-bomber ai override for hostile-to-player ships");
            // Hostile flocks re-run their AI only when the bomber override did not take place, so
            // the override's orders stand for this step.
            if (didTheOrbitalBomberOverride == false)
            {
                //Profiling section for ship AI hostile to the player
                if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                    World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI(enemy to player)");
                GetPlayerSide().DoForFlocksThatAreHostileToMe((Flock flock) =>
                {
                    flock.ReevaluateAIOrders();
                });
                //Profiling section for ship AI hostile to the player
                if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI(enemy to player)");
            }
            //Profiling section for updating constellation ship ID lists
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample("update constellation ship ID lists to not include now-gone ships");
            // Constellations run last and drop references to ships that GetShipByID no longer
            // finds; -1 marks an empty central slot.
            for (int i = 0; i < Constellations.Count; i++)
            {
                Constellation constellation = Constellations[i];
                if (constellation.CentralShipID != -1)
                {
                    if (GetShipByID(constellation.CentralShipID) == null)
                        constellation.CentralShipID = -1;
                }
                // Both ID lists step j back after a removal so the next ID is still checked.
                for (int j = 0; j < constellation.TurretIDs.Count; j++)
                {
                    if (GetShipByID(constellation.TurretIDs[j]) == null)
                        constellation.TurretIDs.RemoveAt(j--);
                }
                for (int j = 0; j < constellation.AssignedFlagshipIDs.Count; j++)
                {
                    if (GetShipByID(constellation.AssignedFlagshipIDs[j]) == null)
                        constellation.AssignedFlagshipIDs.RemoveAt(j--);
                }
            }
            //Profiling section for updating constellation ship ID lists
            if (World.DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("update constellation ship ID lists to not include now-gone ships");
        }
    }
}
