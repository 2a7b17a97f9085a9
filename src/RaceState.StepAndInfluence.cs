using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public partial class RaceState
{
    public bool GetIsStillAlive(bool captive = true)
    {
        if (captive)
        {
            if (this.IsBetrayalControlledRace) return false;
        }
        for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
        {
            MetaMapNode Planet = World.Instance.AllPlanets[i];
            if (!Planet.TypeData.IsMajorDockableNode) continue;
            if (Planet.Owner.Type == this.TypeData.Type) return true;
        }
        return false;
    }

    #region Tech
    public void MutuallyShareAllTechsWithPlayer()
    {
        //note: this is called every turn by the betrayed... if we spent some small amount of time in here, there could be a lot of extra processing
        //so we just guard against the common case of no techs to share
        bool SharedTechsThisTurn = false;
        // The loop walks the tech enum from SolettaArray up to, but not including,
        // Length.
        for (TechType TypeRef = TechType.SolettaArray; TypeRef < TechType.Length; TypeRef++)
        {
            if (this.ResearchedTechs.Contains(TypeRef))
            {
                if (!World.Instance.PlayerTechs.Contains(TypeRef))
                {
                    World.Instance.PlayerTechs.Add(TypeRef);
                    SharedTechsThisTurn = true;
                }
            }
            else
            {
                //check if we should remove it
                if (World.Instance.PlayerTechs.Contains(TypeRef))
                {
                    this.UnlockTech(TypeRef);
                }
            }
        }
        // Hull and shield multipliers are recalculated only when the player actually gained a
        // tech, because this method runs every turn.
        if (SharedTechsThisTurn) RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
    }
    #endregion

    public void DoRaceStepLogic(float effectiveDeltaTime)
    {
        if (this.IsBetrayalControlledRace)
        {
            //this takes care of the special techs they may have
            this.MutuallyShareAllTechsWithPlayer();
        }

        MetaMapNode CompatiblePlanet = this.GetMostCompatibleOwnedPlanet();
        if (CompatiblePlanet == null)
        {//extinct already
            this.CurrentPeaceableActions.Clear();
            this.CurrentMilitaryActions.Clear();
            return; //skip the rest of this
        }

        // Betrayal-controlled races stop here, after their techs are shared but before any actions
        // or naval priority run.
        if (this.GetIsStillAlive(true) == false) return; // ObscuraInvaders
        //to avoid the player seeing changes take place later in the screen or in reports, this needs to be done before the action logic steps
        if (this.IsObscuraInvadedRace)
        {//borrowed from raceaction
            for (InfluenceFactorType FactorType = InfluenceFactorType.None; FactorType < InfluenceFactorType.Length; FactorType++)
            {
                if (FactorType == InfluenceFactorType.ObscuraHatred)
                    this.InfluenceFactors[FactorType] = 3000;
                else
                    this.InfluenceFactors[FactorType] = 0;
            }
            for (AttitudeFactorType FactorType = AttitudeFactorType.None; FactorType < AttitudeFactorType.Length; FactorType++)
            {
                for (RaceType OtherType = RaceType.None; OtherType < RaceType.Length; OtherType++)
                {
                    if (FactorType == AttitudeFactorType.ObscuraHatred)
                        this.AttitudeFactors[OtherType][FactorType] = 3000;
                    else
                        this.AttitudeFactors[OtherType][FactorType] = 0;
                }
            }
        }

        for (int i = 0; i < this.CurrentPeaceableActions.Count; i++)
        {
            RaceAction Action = this.CurrentPeaceableActions[i];
            // An action is removed when it is invalid or has just finished. Stepping i back only
            // happens when EndAction reports a removal, so the following action is not skipped.
            if (!Action.GetIsValid(true))
            {
                if (this.EndAction(i, false, false))
                    i--;
            }
            else if (Action.DoActionStepLogic(effectiveDeltaTime))
            {
                if (this.EndAction(i, false, false))
                {
                    i--;
                    // EndTime is written after the action has left the list. This records when the
                    // action closed out for logging.
                    Action.EndTime = World.Instance.SolarMonths; //used to double as the time the action closed out for logging, but now we need to separate those two
                }
            }
        }
        for (int i = 0; i < this.CurrentMilitaryActions.Count; i++)
        {
            RaceAction Action = this.CurrentMilitaryActions[i];
            if (!Action.GetIsValid(true))
            {
                if (this.EndAction(i, true, false))
                    i--;
            }
            else if (Action.DoActionStepLogic(effectiveDeltaTime))
            {
                if (this.EndAction(i, true, false))
                {
                    i--;
                    Action.EndTime = World.Instance.SolarMonths; //used to double as the time the action closed out for logging, but now we need to separate those two
                }
            }
        }

        if (this.IsSpacefaring)
        {
            // Priorities are checked in order, and the first match wins. Being far outmatched
            // overrides everything else. Attacking while under attack splits the fleet in half. A
            // peacetime priority is only rerolled when the current one is not already a peacetime
            // type, so peacetime choices stay stable from turn to turn.
            if (this.GetIsUnderAttackFromFarSuperiorFoe()) this.CurrentNavalPriority = NavyPriorityType.DefendPlanets;
            else if (GetIsAttackingAny())
            {
                if (this.GetIsUnderAttack()) this.CurrentNavalPriority = NavyPriorityType.HalfAttack;
                else this.CurrentNavalPriority = NavyPriorityType.FullAttack;
            }
            else if (this.GetIsUnderAttack()) this.CurrentNavalPriority = NavyPriorityType.DefendEverything;
            else if (this.GetIsAnyAllyUnderAttack()) this.CurrentNavalPriority = NavyPriorityType.DefendAlliedPlanets;
            else if (!this.CurrentNavalPriority.GetData().IsPeacetimeType) this.SetPeacetimeNavyPriorityType();
        }
    }
    
    public void SetPeacetimeNavyPriorityType()
    {
        // This is a shared scratch list that is cleared before and after use. A race that never
        // raids cannot draw Raid. If every peacetime type is filtered out, the current priority
        // stays as it is.
        workingNavyPriorityTypes.Clear();
        for (int i = 0; i < NavyPriorityTypeData.PeacetimeTypes.Count; i++)
        {
            NavyPriorityTypeData RefData = NavyPriorityTypeData.PeacetimeTypes[i];
            if ( RefData.Type == NavyPriorityType.Raid
                 && this.TypeData.NeverRaid )
                     continue;
            workingNavyPriorityTypes.Add(RefData);
        }
        if (workingNavyPriorityTypes.Count > 0) this.CurrentNavalPriority = workingNavyPriorityTypes[Configuration.PermanentRandom.Next(0, workingNavyPriorityTypes.Count)].Type;
        workingNavyPriorityTypes.Clear();
    }

    /// <summary>
    /// This had to be made pretty hairy once armadas stopped piling up at planets, as now we do need to offer them some help a bit more often, for moving targets
    /// </summary>
    public void ReevaluateAllArmadaPriorities()
    {
        //we don't want this guy doing any thinking, it is all handled by the player
        if (this.IsBetrayalControlledRace) return;

        // The flag is cleared before any work is done, so a recalculation requested while this
        // method runs is not lost. A betrayal-controlled race returns before this point and keeps
        // its flag.
        this.WantsFleetPriorityRecalculation = false;

        //this happens first, since we don't have any better delegate to attach it to than the main planet list
        this.DoForArmadas(delegate(Armada armada)
        {
            //although this isn't about priorities, we want to clear this from things like the last turn, or clear it out if needed as a first step
            armada.WorkingHaveAlreadyAssignedPriorityThisCycle = false;
        });

        //first, any planet that does *not* have a defense fleet should first try to pull the incoming fleet that is already headed there *if* it is headed there to defend
        //second, if not, the nearest defense fleet goes
        //third, if not, then any planet with a defense fleet lends it to them
        //fourth, if not that, then any outpost with a defense fleet
        //if none of those works, then go to how we are now, where we just don't give them a defense fleet
        this.DoForPlanets(delegate(MetaMapNode planet)
        {
            //if this already has a defense fleet, tell it to defend and return
            if (planet.DefenseArmadas.Count > 0)
            {
                // Only the first defense armada at a planet is treated as its defender. Any others
                // fall through to the percentage rebalancing below.
                planet.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                planet.DefenseArmadas[0].DoOnPriorityChangeLogic(planet, false);
                planet.DefenseArmadas[0].WorkingHaveAlreadyAssignedPriorityThisCycle = true;
                return;
            }
            else
            {
                //so now we look for armadas heading toward this planet
                bool foundIncomingDefenseFleet = false;
                this.DoForArmadas(delegate(Armada armada)
                {
                    if (armada.WorkingHaveAlreadyAssignedPriorityThisCycle) return;
                    if (armada.CurrentPriority != ShipPriorityType.DefendPlanet) return;
                    if (armada.PriorityNode != planet) return;

                    foundIncomingDefenseFleet = true;
                    armada.CurrentPriority = ShipPriorityType.DefendPlanet;
                    // The armada is already headed to this planet as a defender, so re-running the
                    // priority change logic from its current node keeps it on course. It is then
                    // marked as handled so no later step redirects it.
                    armada.DoOnPriorityChangeLogic(armada.ParentNode, false);
                    armada.WorkingHaveAlreadyAssignedPriorityThisCycle = true;
                    return;
                });
                if (foundIncomingDefenseFleet) return;

                //if we got here, then we don't have an incoming fleet; look for a defense fleet that is *already* in place, and come back to this one later
                Armada foundArmada = null;
                // An armada found here is already sitting at this planet, so the borrowing steps
                // below are skipped and it is re-sent to this same planet.
                this.DoForArmadas(delegate(Armada armada)
                {
                    if (armada.WorkingHaveAlreadyAssignedPriorityThisCycle) return;
                    if (armada.CurrentPriority != ShipPriorityType.DefendPlanet) return;
                    if (armada.BasePowerLevel <= 0) return;
                    if (armada.IsInTransit) return;
                    if (armada.ParentNode != planet) return;

                    foundArmada = armada;
                    return;
                });

                //if we have none, look for planets that have one
                if (foundArmada == null)
                {
                    MetaMapNode bestPlanetToBorrowFrom = null;
                    this.DoForPlanets(delegate(MetaMapNode innerPlanet)//this is called innerplanet rather than just planet to avoid c# closure stupidity
                    {
                        // A planet never borrows from itself. Only armadas that actually have
                        // ships count as candidates.
                        if (innerPlanet == planet) return;
                        if (innerPlanet.DefenseArmadas.Count <= 0) return;
                        if (innerPlanet.DefenseArmadas[0].BasePowerLevel <= 0) return;

                        if (bestPlanetToBorrowFrom == null)
                        {
                            bestPlanetToBorrowFrom = innerPlanet;
                        }
                        else
                        {
                            // The closest candidate to the planet in need wins. The first
                            // candidate found is kept until a strictly closer one appears.
                            if (AIUtilityHelpers.GetIsCloserMetaNodeThan(innerPlanet, bestPlanetToBorrowFrom, planet))
                            {
                                bestPlanetToBorrowFrom = innerPlanet;
                            }
                        }
                        return;
                    });
                    if (bestPlanetToBorrowFrom != null) foundArmada = bestPlanetToBorrowFrom.DefenseArmadas[0];
                }

                //if we have none, look for outposts that have one
                if (foundArmada == null)
                {
                    MetaMapNode bestOutpostToBorrowFrom = null;
                    this.DoForOutposts(delegate(MetaMapNode innerOutpost)//this is called innerplanet rather than just planet to avoid c# closure stupidity
                    {
                        if (innerOutpost.DefenseArmadas.Count <= 0) return;
                        if (innerOutpost.DefenseArmadas[0].BasePowerLevel <= 0) return;

                        if (bestOutpostToBorrowFrom == null)
                        {
                            bestOutpostToBorrowFrom = innerOutpost;
                        }
                        else
                        {
                            if (AIUtilityHelpers.GetIsCloserMetaNodeThan(innerOutpost, bestOutpostToBorrowFrom, planet))
                            {
                                bestOutpostToBorrowFrom = innerOutpost;
                            }
                        }
                        return;
                    });
                    if (bestOutpostToBorrowFrom != null) foundArmada = bestOutpostToBorrowFrom.DefenseArmadas[0];
                }

                //if we found one, tell it to come out (which also means to tell the original planet to GTFO
                if (foundArmada != null)
                {
                    foundArmada.CurrentPriority = ShipPriorityType.DefendPlanet;
                    // Passing true forces a new fleet node even when the current priority would
                    // validate. The returned node is what actually travels, so the destination is
                    // set on that node and not on the armada.
                    MetaMapNode ReturnNode = foundArmada.DoOnPriorityChangeLogic(foundArmada.ParentNode, true); //force it to change even if validated
                    ReturnNode.SetDestination(planet);
                    foundArmada.WorkingHaveAlreadyAssignedPriorityThisCycle = true;
                }
            }
        });

        ZenmevelEnumIndexedArray_ShipPriorityType<int> Current = tempStatic_ReevaluateAllShipPriorities_Current;
        ZenmevelEnumIndexedArray_ShipPriorityType<int> Desired = tempStatic_ReevaluateAllShipPriorities_Desired;
        List<int> priorityRaidingTargetIDs = tempStatic_priorityRaidingTargetIDs;

        // Only the range from DefendPlanet up to MAX is reset and read. Types below DefendPlanet,
        // such as None, are never counted here.
        foreach (ShipPriorityType Type in ShipPriorityType.DefendPlanet.GetUpTo(ShipPriorityType.Length))
        {
            Current[Type] = 0;
            Desired[Type] = 0;
        }
        priorityRaidingTargetIDs.Clear();

        int totalArmadaCount = 0;
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if (node.Owner != this.TypeData) continue;
            if (node.GetHasBeenDestroyed()) continue;
            if (node.TypeData.IsRogueFleet) continue;
            for (int j = 0; j < node.DefenseArmadas.Count; j++)
            {
                Armada armada = node.DefenseArmadas[j];
                // Armadas already placed by the per-planet defense pass are left out of both the
                // counts and the rebalancing, so this pass cannot immediately undo those
                // placements.
                if (armada.WorkingHaveAlreadyAssignedPriorityThisCycle) //this flag is set by the first defense fleet assigning logic up top, to avoid things doing cartwheels
                    continue;
                Current[armada.CurrentPriority] = Current[armada.CurrentPriority] + 1;
                totalArmadaCount++;
            }
        }

        // A race with no major dockable planet left sends every armada to raiding, as revenge. The
        // GetIsStillAlive(false) call ignores betrayal control here.
        if (!this.GetIsStillAlive(false))
        {//this guy is not doing any other priorities; they are all just revenge
            Desired[ShipPriorityType.Raiding] = totalArmadaCount;

            //setup revenge node if it exists
            if (this.RaceThatTookOurLastPlanet != RaceType.None)
            {
                RaceState OtherRace = this.RaceThatTookOurLastPlanet.GetData().State;
                OtherRace.DoForPlanets(delegate(MetaMapNode tryingToRaidPlanet)
                {
                    // The fleet's own nodes and fleet nodes re-evaluate from where they stand. Any
                    // other node re-evaluates toward its armada's current priority node.
                    if (tryingToRaidPlanet.DefenseArmadas.Count > 0)
                    {
                        //they aren't going to go through both steps
                        if (tryingToRaidPlanet.Owner == this.TypeData
                             || tryingToRaidPlanet.TypeData.IsFleetNode)
                            tryingToRaidPlanet.DefenseArmadas[0].DoOnPriorityChangeLogic(tryingToRaidPlanet, false);
                        else
                            tryingToRaidPlanet.DefenseArmadas[0].DoOnPriorityChangeLogic(tryingToRaidPlanet.DefenseArmadas[0].PriorityNode, false);
                    }
                    return;
                });
            }
        }
        else
        {
            //OK, they are trying to do something other than just revenge
            //first, distribute by percent whatever all our fleets are supposed to get up to
            //but if we are raiding somewhere, then we also starve raid fleets out to meet that
            bool IsTryingToRaidSomewhere = false;
            for (int i = 0; i < this.CurrentPeaceableActions.Count; i++)
            {
                RaceAction Action = this.CurrentPeaceableActions[i];
                if (!Action.TypeData.IsAttackAction) continue;
                if (Action.TargetNode == null) continue;
                if (Action.GetNeedsToWaitMoreBeforeAttacking()) continue;
                priorityRaidingTargetIDs.Add(Action.TargetNode.PrimaryKeyID);
                IsTryingToRaidSomewhere = true;
            }
            for (int i = 0; i < this.CurrentMilitaryActions.Count; i++)
            {
                RaceAction Action = this.CurrentMilitaryActions[i];
                if (!Action.TypeData.IsAttackAction) continue;
                if (Action.TargetNode == null) continue;
                if (Action.GetNeedsToWaitMoreBeforeAttacking()) continue;
                priorityRaidingTargetIDs.Add(Action.TargetNode.PrimaryKeyID);
                IsTryingToRaidSomewhere = true;
            }

            //if we are a pirate, and we are in a bad situation, and we don't have any options
            //then we want everything to come and help them
            if ( !IsTryingToRaidSomewhere
                 && CurrentAlliance != AllianceType.Federation )
            {
                bool ItIsBadEnough = false;
                // At -90 or below, every player node counts as a target. Between -90 and -25,
                // targets are only added if the player holds at least three non-fleet nodes.
                if (Influence <= -90f) ItIsBadEnough = true;
                else if (Influence <= -25f)
                {
                    int playerOutpostCount = 0;
                    // Rogue fleets and fleet nodes are skipped, so only fixed player holdings
                    // count toward the three.
                    World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
                    {
                        if (node.Owner.Type != World.Instance.PlayerRace) return;
                        if (node.TypeData.IsRogueFleet) return;
                        if (node.TypeData.IsFleetNode) return;
                        playerOutpostCount++;
                    });
                    if (playerOutpostCount >= 3) ItIsBadEnough = true;
                }

                if (ItIsBadEnough)
                {
                    World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
                    {
                        if (node.Owner.Type != World.Instance.PlayerRace) return;
                        if (node.TypeData.IsRogueFleet) return;
                        if (node.TypeData.IsFleetNode) return;

                        priorityRaidingTargetIDs.Add(node.PrimaryKeyID);
                    });
                }
            }

            // This is true if any raid target was collected above, or if a Privateering action is
            // running even when it has no usable target.
            bool usedToBeTryingToRaid = priorityRaidingTargetIDs.Count > 0 || this.GetHasCurrentActionOfType(RaceActionType.Privateering);

            NavyPriorityTypeData CurrentStateData = this.CurrentNavalPriority.GetData();
            foreach (ShipPriorityType TypeRef in ShipPriorityType.DefendPlanet.GetUpTo(ShipPriorityType.Length))
            {
                if (usedToBeTryingToRaid && TypeRef != ShipPriorityType.DefendPlanet)
                {
                    // While raiding is wanted, every non-defense share is folded into Raiding, and
                    // defense keeps its own share. For example, with 10 armadas, 30% DefendPlanet
                    // and 70% spread over other types, Desired ends up as DefendPlanet 3 and
                    // Raiding 7. The integer division truncates each share separately, so the
                    // desired totals can sum to less than totalArmadaCount.
                    Desired[ShipPriorityType.Raiding] = Desired[ShipPriorityType.Raiding] + (CurrentStateData.Percents[TypeRef] * totalArmadaCount) / 100;
                }
                else
                {
                    Desired[TypeRef] = Desired[TypeRef] + (CurrentStateData.Percents[TypeRef] * totalArmadaCount) / 100;
                }
            }
        }

        //now see where all of these are off
        //the heart of this method is happening in the arcing arrows in the following loops; we are adjusting stuff down. It actually mostly happens in the first loop.
        //the rest is icing.
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if (node.Owner != this.TypeData) continue;
            if (node.GetHasBeenDestroyed()) continue;
            if (node.TypeData.IsRogueFleet) continue;
            for (int j = 0; j < node.DefenseArmadas.Count; j++)
            {
                Armada armada = node.DefenseArmadas[j];
                if (armada.WorkingHaveAlreadyAssignedPriorityThisCycle) //this flag is set by the first defense fleet assigning logic up top, to avoid things doing cartwheels
                    continue; 

                if (Current[armada.CurrentPriority] > Desired[armada.CurrentPriority])
                {
                    //too far, try to off-load this fleet somewhere it is needed more
                    ShipPriorityType bestOption = ShipPriorityType.None;
                    foreach (ShipPriorityType NeedType in ShipPriorityType.DefendPlanet.GetUpTo(ShipPriorityType.Length))
                    {
                        // Each under-filled type overwrites bestOption, so the surplus armada goes
                        // to the last type in enum order that is still below its desired count,
                        // not to the one with the largest shortfall.
                        if (Current[NeedType] >= Desired[NeedType])
                            continue;
                            bestOption = NeedType;
                    }
                    if (bestOption != ShipPriorityType.None)
                    {
                        // The counts are adjusted together with the reassignment so that later
                        // armadas in the same pass see the updated totals. Without this, every
                        // surplus armada would pile onto the same type.
                        Current[armada.CurrentPriority] = Current[armada.CurrentPriority] - 1;
                        armada.CurrentPriority = bestOption;
                        Current[armada.CurrentPriority] = Current[armada.CurrentPriority] + 1;
                    }
                }

                //now let it decide what it actually wants to do, whether that is move to a different planet or not
                MetaMapNode OldNode = armada.DoOnPriorityChangeLogic(node, false);
                    //find a target for this raid
                    if (armada.CurrentPriority == ShipPriorityType.Raiding
                         && OldNode != null
                         && OldNode.TypeData.IsFleetNode
                         && priorityRaidingTargetIDs.Count > 0)
                    {
                        MetaMapNode newTarget = World.Instance.FindMetaMapNodeByID(priorityRaidingTargetIDs[Configuration.PermanentRandom.Next(0, priorityRaidingTargetIDs.Count)]);
                        if(newTarget!=null)
                            OldNode.SetDestination(newTarget);
                    }
                //to protect against some possible issues with how this is structured, we *continue* here rather than break
                //(which we would normally do in this circumstance)
                if (!node.DefenseArmadas.Contains(armada))
                    j--;
            }
            if (!World.Instance.AllMetaMapNodes.Contains(node))
                i--;
        }
    }

    public float GetDesiredGroundSoldierPercentage()
    {
        float desired = this.TypeData.DesiredGroundSoldierPercentage;
        if (desired == 0f)
            return desired;
        // A nonzero desired share is raised to at least 50% ground forces when the race is warlike
        // or under attack. A race whose desired share is zero keeps zero.
        if (desired < 0.5f && (this.CurrentState == RaceStatus.Warlike || this.GetIsUnderAttack())) desired = 0.5f;//make half of a planet's martial forces be ground forces, always, if we are under attack as a race.
        return desired;
    }
    
    public float ShiftInfluence(InfluenceFactorType Factor, float Amount, bool DoPredictionOnly = false)
    {
        return this.ShiftInfluence(Factor, Amount, DoPredictionOnly, false);
    }
    public float ShiftInfluence(InfluenceFactorType Factor, float Amount, bool DoPredictionOnly, bool ShowTextAsIfWasNotPrediction)
    {
        if (this.TypeData.Type == RaceType.None) return 0;
        if (!this.GetIsStillAlive(true)) return 0;
        if (World.Instance.EnabledConducts.Contains(ConductType.ObserverMode)) return 0;

        //infrasanctions and extremely high fleets are an exception here
        if (Factor.GetData().IsNegative && Factor.GetData().IsMultipliedByDifficulty) Amount *= World.Instance.DifficultyStrategic.MultiplierOfNegativeInfluenceGains;

        if (Factor == InfluenceFactorType.Cheat_Positive)
        {//this is super for-debugging-only
            // The debug cheat adds to the factor directly, skipping scaling, side effects and
            // logging, and returns 0.
            this.InfluenceFactors[Factor] += Amount;
            return 0;
        }

        if (Factor.GetData().AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance)
        {
            //we allow the player to do some actions that are ordinarily negative, and swap them to a positive factor type
            switch (this.CurrentAlliance)
            {
                case AllianceType.None:
                case AllianceType.Federation:
                case AllianceType.TheBetrayed:
                case AllianceType.SmugglerEmpire:
                    //we allow the player to keep their original action type
                    break;
                default:
                    //we change the hit to one that can mitigate it, since the player chose to do the action when in an alliance
                    Factor = InfluenceFactorType.HelpedUsDespiteOurBeingInAHostileAlliance;
                    break;
            }
        }

        if (Factor == InfluenceFactorType.None) ZenmevelDebugging.ZenmevelDebugLog("Error! ShiftInfluence called with Factor of None");
        if (World.Instance.DifficultyStrategic.Difficulty == StrategicDifficultyType.Easy && Factor.GetData().IsDisabledOnEasyMode) return 0;

        if (Amount == 0) return 0;

        // Amounts are stored as magnitudes, and the factor's IsNegative flag supplies the
        // direction. A negative Amount is therefore treated exactly like a positive one.
        if (Amount < 0) Amount = -Amount;
        Amount = this.ScaleInfluenceShiftAccordingToCircumstances(Factor.GetData().IsNegative, Amount);

        // Scaling can zero the amount, and returning here keeps a blocked shift from having side
        // effects or being logged.
        if (Amount == 0) return 0; // ScaleInfluenceShiftAccordingToCircumstances can return 0 if under certain circumstances where changes to influence are not allowed
        if (Factor.GetData().IsNegative)
        {
            if (Factor.GetData().AllowsEnemyOfMyEnemy)
            {
                World.Instance.DoForRacesMeeting(null, delegate(RaceState OtherRace)
                {
                    if (OtherRace == this) return;
                    if (OtherRace.Influence <= InfluenceRangeType.Neutral.GetData().MaximumValue) return; //no friend of mine
                    // The attitude only moves toward zero, by 1 per negative shift, and only while
                    // it is still below zero.
                    if (this.AttitudeFactors[OtherRace.TypeData.Type][AttitudeFactorType.ReverseHatred] < 0)
                        this.ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.ReverseHatred, 1, DoPredictionOnly);
                });
            }
            if (Factor.GetData().AllowsHarmingMyFriends)
            {
                World.Instance.DoForRacesMeeting(null, delegate(RaceState OtherRace)
                {
                    if (OtherRace == this) return;
                    if (OtherRace.Influence >= InfluenceRangeType.Neutral.GetData().MinimumValue) return; //no enemy of mine
                    if (this.AttitudeFactors[OtherRace.TypeData.Type][AttitudeFactorType.EnemyMyFriend] < 0)
                        this.ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.EnemyMyFriend, 1, DoPredictionOnly);
                });
            }
            if (World.Instance.HasFederationFormed && !this.TypeData.ImmuneToAFA)
            {
                if (this.CurrentAlliance == AllianceType.None || this.CurrentAlliance.GetData().IsHostileToPlayer || !World.Instance.PirateEmpireExists)
                {
                    for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
                    {
                        MetaMapNode node = World.Instance.AllPlanets[i];
                        if (!node.TypeData.IsMajorDockableNode) continue;
                        if (node.Owner != this.TypeData) continue;

                        // get max number of insurgents who arent currently part of demonstrations, else we have a double enrollment issue where new people who join are immediately made into demonstrators again in a massive surge. One is enough. 
                        int roomForMorePeopleToBeEnlistedInInsurgents = Mathf.FloorToInt(node.GetTotalPopulation(false) - 1 - node.Stockpile[StockpileItemType.AntiFederationInsurgents] - node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
                        if (roomForMorePeopleToBeEnlistedInInsurgents < 0) roomForMorePeopleToBeEnlistedInInsurgents = 0;

                        // For example, an Amount of 2.6 gives 5 insurgents and 10 demonstrators.
                        // The planet event multiplier is applied after flooring, and then rounded.
                        int InsurgentBoost = Mathf.FloorToInt(Amount * 2);
                        if (node.CurrentEvent != null) InsurgentBoost = Mathf.RoundToInt(InsurgentBoost * node.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier);

                        if (InsurgentBoost > roomForMorePeopleToBeEnlistedInInsurgents) InsurgentBoost = roomForMorePeopleToBeEnlistedInInsurgents;

                        if (InsurgentBoost > 0)
                        {
                            if (!DoPredictionOnly)
                            {
                                node.Stockpile[StockpileItemType.AntiFederationInsurgents] += InsurgentBoost;
                            }
                        }

                        // get max number of demonstrators (low activity insurgents)
                        int roomForMorePeopleToBeEnlistedInDemonstrators = Mathf.FloorToInt(node.GetTotalPopulation(false) - 1 - node.Stockpile[StockpileItemType.AntiFederationInsurgents] - node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
                        if (roomForMorePeopleToBeEnlistedInDemonstrators < 0) roomForMorePeopleToBeEnlistedInDemonstrators = 0;

                        int DemonstratorBoost = Mathf.FloorToInt(Amount * 4);
                        if (node.CurrentEvent != null) DemonstratorBoost = Mathf.RoundToInt(DemonstratorBoost * node.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier);

                        if (DemonstratorBoost > roomForMorePeopleToBeEnlistedInDemonstrators) DemonstratorBoost = roomForMorePeopleToBeEnlistedInDemonstrators;

                        if (DemonstratorBoost > 0)
                        {
                            if (!DoPredictionOnly)
                            {
                                node.Stockpile[StockpileItemType.AntiFederationDemonstrators] += DemonstratorBoost;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            //reduce demonstrators by 8 per point of positive influence
            for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
            {
                MetaMapNode node = World.Instance.AllPlanets[i];
                if (!node.TypeData.IsMajorDockableNode) continue;
                if (node.Owner != this.TypeData) continue;

                // For example, 1.5 points of positive influence remove up to 12 demonstrators,
                // capped at the current count. Insurgents are not touched.
                int DemonstratorBoost = Mathf.FloorToInt(Amount * 8);
                int InsurgersAllowed = Mathf.FloorToInt(node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
                if (InsurgersAllowed < 0) InsurgersAllowed = 0;
                if (DemonstratorBoost > InsurgersAllowed) DemonstratorBoost = InsurgersAllowed;
                if (DemonstratorBoost > 0)
                {
                    if (!DoPredictionOnly)
                    {
                        node.Stockpile[StockpileItemType.AntiFederationDemonstrators] -= DemonstratorBoost;
                    }
                }
            }

            if (this.TypeData.Type == RaceType.Peltian)
            {//debuff the percentage of fleets that are peltian
                DoForPlanets(delegate (MetaMapNode MyNode)
                {
                    if (MyNode.DefenseArmadas.Count == 0) return;
                    AIUtilityHelpers.DebuffPeltianFleetsToDestroyPercentage(MyNode.DefenseArmadas[0]);
                });
            }
        }
        // Exactly one of the two log calls runs, depending on the setting. In detailed mode the
        // entry is written after the factor changes, so it shows the new influence. Otherwise it
        // is written before, so it can show the old and new values.
        if (!Game.Instance.GameSettings.ShowDetailedInfluenceEntries) LogInfluenceConsequence(Factor, Amount, DoPredictionOnly && !ShowTextAsIfWasNotPrediction);
        if (!(DoPredictionOnly) )
        {
            float previousInfluence = this.Influence;

            this.InfluenceFactors[Factor] += Amount;

            //is this a sudden negative jump? show a message
            float currentInfluence = this.Influence;
            // The message fires only when influence crosses -50 downward during this shift, and
            // not more than once within the recent-bleat window.
            if (Factor.GetData().IsNegative && previousInfluence >= -50f && currentInfluence < -50f)
            {
                if ( ! this.GetHasBleatedRecently(BleatType.RaceDoesntLikePlayer, 300)
                     && ! this.GetWasMostRecentBleat(BleatType.RaceDoesntLikePlayer)
                   )
                {
                    RacialBleat bleat = RacialBleat.Create(BleatType.RaceDoesntLikePlayer, this.TypeData.Type, null);
                    World.Instance.AddNewBleat(bleat);
                }
            }
        }
        if (Game.Instance.GameSettings.ShowDetailedInfluenceEntries) LogInfluenceConsequence(Factor, Amount, DoPredictionOnly && !ShowTextAsIfWasNotPrediction);

        return Amount;
    }

    public float ScaleInfluenceShiftAccordingToCircumstances(bool IsNegativeFactor, float Amount)
    {
        if (IsNegativeFactor)
        {
            // Against the player's own race, losses are doubled and gains halved, and Burlust
            // turmoil applies the same factor again. For example, a gain of 8 during turmoil with
            // the player's race becomes 2, before any alliance divisor is applied.
            if (this.TypeData.Type == World.Instance.PlayerRace) Amount *= 2;
            if (this.RemainingMonthsOfBurlustTurmoil > 0) Amount *= 2;
        }
        else
        {
            if (this.TypeData.Type == World.Instance.PlayerRace) Amount /= 2;
            if (this.RemainingMonthsOfBurlustTurmoil > 0) Amount /= 2;
            if (this.CurrentAlliance != AllianceType.None && CurrentAlliance.GetData().PositiveInfluenceShiftDivisor > 1) Amount /= CurrentAlliance.GetData().PositiveInfluenceShiftDivisor;

            //if this is one of those guys who kind of screws the pooch for everyone playing solo, then prevent that to some degree.
            if ( this.CurrentAlliance != AllianceType.None
                 && this.CurrentAlliance.GetData().PreventsInfluenceGainWithOwnRaces )
            {
                Amount = 0;
            }
            //other races have to just be friends with *anybody* else; preferably with the player
            else if ( World.Instance.GetDoesAnyRaceMeet(delegate(RaceState Race)
                    {
                        if (Race.CurrentAlliance == AllianceType.None) return false;
                        if (!Race.CurrentAlliance.GetData().PreventsInfluenceGainWithOtherRaces) return false;
                        if (Race == this) return false;
                        if (!Race.GetIsStillAlive(false)) return false;

                        return true;
                    })
                 )
            {
                Amount = 0;
            }
        }
        return Amount;
    }

    public float Influence
    {
        get
        {
            // A betrayal-controlled race always reports 10000, regardless of its stored factors.
            if (this.IsBetrayalControlledRace) return 10000;
            float influence = 0;
            // Summing starts at HatredFromFirstRace, so factors before it in the enum never count.
            // Negative factors subtract their stored magnitude.
            for (InfluenceFactorType Factor = InfluenceFactorType.HatredFromFirstRace; Factor < InfluenceFactorType.Length; Factor++)
            {
                if (Factor.GetData().IsNegative)
                    influence -= this.InfluenceFactors[Factor];
                else
                    influence += this.InfluenceFactors[Factor];
            }
            return influence;
        }
    }

    public void LogInfluenceConsequence(InfluenceFactorType Factor, float Amount, bool IsForPrediction)
    {
        if (Game.Instance.GameSettings.ShowDetailedInfluenceEntries)
        {
            ConsequenceType type;
            if (!Factor.GetData().IsNegative) type = ConsequenceType.GainedInfluence;
            else type = ConsequenceType.LostInfluence;
            if (Factor == InfluenceFactorType.DisseminationOfSpacefaringTech && IsForPrediction)
                type = ConsequenceType.PredictionOnly_LostInfluenceFromDisseminationOfSpacefaringTech;

            Contract.AddConsequence(type, IsForPrediction, this.TypeData.ColorHex + this.TypeData.NamePlural,
                                    Math.Round(Amount).ToString("0.##"),
                                    Factor.GetData().Name,
                                    Math.Round(this.Influence).ToString("0.##"),
                                    InfluenceRangeTypeData.GetRangeFor(this.Influence).GetData().Name);
        }
        else
        {
            if (Factor.GetData().IsNegative)
                Amount *= -1;

            Contract.AddConsequence(ConsequenceType.InfluenceChanges, IsForPrediction, this.TypeData.ColorHex + this.TypeData.NamePlural,
                                    Amount.ToString("0.##"),
                                    this.Influence.ToString("0.##"),
                                    (this.Influence + Amount).ToString("0.##"),
                                    InfluenceRangeTypeData.GetRangeFor(this.Influence).GetData().Name,
                                    InfluenceRangeTypeData.GetRangeFor(this.Influence + Amount).GetData().Name);
        }
        switch (Factor)
        {
            case InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs:
            case InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral:
            case InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs:

                float Total = this.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs]
                            + this.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral]
                            + this.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs];
                float Threshold = World.Instance.DifficultyStrategic.BetrayalFromWithinDefectionThreshold;
                // The sub-timer entry shows the change as negative. It goes from the current
                // betrayal total, which is the sum of three factors, toward the difficulty's
                // defection threshold.
                float newAmount = -Amount;
                Contract.AddConsequence(ConsequenceType.BetrayalAmountChange, IsForPrediction, this.TypeData.ColorHex + this.TypeData.NamePlural,
                    newAmount.ToString("0.##"), Total.ToString("0.##"), (Total + newAmount).ToString("0.##"), Threshold.ToString("0.##"));
                
                break;
        }
    }

    public void LogAttitudeConsequence(RaceType OtherType, AttitudeFactorType Factor, float Amount, bool IsForPrediction)
    {
        if (this.TypeData.Type == OtherType) return;
        if (Game.Instance.GameSettings.ShowDetailedAttitudeEntries)
        {
            ConsequenceType type;
            if (!Factor.GetData().IsNegative) type = ConsequenceType.GainedAttitude;
            else type = ConsequenceType.LostAttitude;

            float newValue = this.GetAttitude(OtherType);
            Contract.AddConsequence(type, IsForPrediction, this.TypeData.ColorHex + this.TypeData.Name,
                                    OtherType.GetData().ColorHex + OtherType.GetData().NamePlural,
                                    Math.Round(Amount).ToString("0.##"),
                                    Factor.GetData().Name,
                                    Math.Round(newValue).ToString("0.##"),
                                    AttitudeRangeTypeData.GetRangeFor(newValue).GetData().Name);
        }
        else
        {
            // The summary form logs a one-sided change, so the other race's amount is 0.
            LogAttitudeConsequenceBidirectional(OtherType, Amount * (Factor.GetData().IsNegative ? -1 : 1), 0, IsForPrediction);
        }
    }

    public void LogAttitudeConsequenceBidirectional(RaceType OtherType, float AmountRace1, float AmountRace2, bool IsForPrediction)
    {
        if (this.TypeData.Type == OtherType) return;
        // The call is normalized so that the lower race type always logs. Swapping the amounts
        // keeps each one paired with its own race, and any pair of races produces one identical
        // entry.
        if (this.TypeData.Type > OtherType)
        {
            OtherType.GetData().State.LogAttitudeConsequenceBidirectional(this.TypeData.Type, AmountRace2, AmountRace1, IsForPrediction);
        }
        else
        {
            float value1 = this.GetAttitude(OtherType);
            float value2 = OtherType.GetData().State.GetAttitude(this.TypeData.Type);
            Contract.AddConsequence(ConsequenceType.AttitudeChanges, IsForPrediction, this.TypeData.ColorHex + this.TypeData.Name,
                                    OtherType.GetData().ColorHex + OtherType.GetData().NamePlural,
                                    AmountRace1.ToString("0.##"),
                                    AmountRace2.ToString("0.##"),
                                    value1.ToString("0.##"),
                                    value2.ToString("0.##"),
                                    (value1 + AmountRace1).ToString("0.##"),
                                    (value2 + AmountRace2).ToString("0.##"),
                                    AttitudeRangeTypeData.GetRangeFor(value1 + AmountRace1).GetData().Name,
                                    AttitudeRangeTypeData.GetRangeFor(value2 + AmountRace2).GetData().Name,
                                    AttitudeRangeTypeData.GetRangeFor(value1).GetData().Name,
                                    AttitudeRangeTypeData.GetRangeFor(value2).GetData().Name
                                    );
        }
    }
    /// <summary>
    /// Small helpers for the AI's fleet decisions above.
    /// </summary>
    private static class AIUtilityHelpers
    {
        /// <summary>
        /// True when Candidate lies strictly closer to Target than CurrentBest does.
        /// </summary>
        public static bool GetIsCloserMetaNodeThan(MetaMapNode Candidate, MetaMapNode CurrentBest, MetaMapNode Target)
        {
            return Candidate.GetDistanceTo(Target, false) < CurrentBest.GetDistanceTo(Target, false);
        }
        /// <summary>
        /// Goodwill makes the Peltians stand part of a fleet down: the armada loses one point of
        /// power, but never its last one.
        /// </summary>
        public static void DebuffPeltianFleetsToDestroyPercentage(Armada Armada)
        {
            if (Armada.BasePowerLevel <= 1)
                return;
            Armada.LosePower(1);
        }
    }
}
