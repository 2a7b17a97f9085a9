/*
 * Decides where a node acting as a fleet heads next, and handles a node changing owner, being
 * destroyed or reverting to an empty outpost slot. InnerGetNewFleetDestination branches on the
 * node's type, and for attack fleets on the priority of the first defense armada. It returns a
 * target node or null, and some branches rewrite that priority or the fleet type and then call the
 * method again. SwitchOwnerTo hands a node to another race: on major dockables it tears down
 * leaders, trade routes, diseases, events and buildings and may spawn pirate bases, and for every
 * node it restarts the auto-resolve timers of fleets scheduled against it. Die and
 * SwitchNonFleetTypeTo turn a lost minor dockable back into an unowned potential outpost location.
 * The class-level loggingBuffer and the tempStatic_InnerGetNewFleetDestination scratch list are
 * shared across calls and cleared around each use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode
{
    /// <summary>
    /// Returns this fleet node's next target, or null when there is none or the type is not a
    /// handled fleet. Attack fleets with an even key first try one of the race's current attack
    /// actions, then fall back to the first armada's priority. Several branches change the priority
    /// or the fleet type and call this method again, returning whatever that nested call returns.
    /// </summary>
    private MetaMapNode InnerGetNewFleetDestination()
    {
        switch (this.TypeData.Type)
        {
            // None, like any node type without a case here, leaves the switch and reaches the
            // final null return.
            case MetaMapNodeType.None:
                break;
            case MetaMapNodeType.HomeFleet:
                return null;
            case MetaMapNodeType.AttackFleet:
                // Fleets of a race under betrayal control get no new destination from this method.
                if (this.Owner.State.IsBetrayalControlledRace)
                    return null;
                // Needed before anything else: the debug trace and the priority switch both read
                // DefenseArmadas[0], which would throw on an empty list.
                if (this.DefenseArmadas.Count <= 0)
                    return null;
                // Tracing is limited to the node whose tooltip is currently hovered, and only when
                // NodeGetDestination logging is enabled.
                bool debugging = Configuration.GetShouldLog(LoggingType.NodeGetDestination) && this == Game.Instance.MetaMapNodeBeingHoveredOver_Tooltip;
                debugging = false;
                if (debugging)
                {
                    // Clearing first drops any text left by an earlier trace that did not end
                    // through Helper_Log_InnerGetNewFleetDestination.
                    loggingBuffer.Clear();
                    loggingBuffer.Add("AttackFleet get-new-destination")
                        .Add(Environment.NewLine).Add("Type:").Add(this.TypeData.Type.ToString())
                        .Add(Environment.NewLine).Add("Owner:").Add(this.Owner.Type.ToString())
                        .Add(Environment.NewLine).Add("PrimaryKeyID:").Add(this.PrimaryKeyID)
                        .Add(Environment.NewLine).Add("DefenseAramdas.Count:").Add(this.DefenseArmadas.Count)
                        .Add(Environment.NewLine).Add("Priority:").Add(this.DefenseArmadas[0].GetPriority(this).GetData().Type.ToString())
                        ;
                }
                // Key parity splits attack fleets: ID 14 checks the race's current attack actions,
                // while ID 15 goes straight to priority handling. A negative odd key gives a
                // remainder of -1, so it is treated as odd too.
                if (this.PrimaryKeyID % 2 == 0)
                {
                    //even numbered armadas check the current attack target
                    if (debugging)
                    {
                        loggingBuffer.Add(Environment.NewLine).Add("Key ID is even, so checking for current attack target");
                    }
                    // Military actions are scanned before peaceable ones, and the first attack
                    // action with a target that is past its waiting period wins.
                    for (int i = 0; i < this.Owner.State.CurrentMilitaryActions.Count; i++)
                    {
                        RaceAction act = this.Owner.State.CurrentMilitaryActions[i];
                        if (!act.TypeData.IsAttackAction)
                        {
                            //not an attack action, skip it
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because is not attack action");
                            }
                            continue;
                        }
                        // An attack action without a target node cannot supply a destination.
                        if (act.TargetNode == null)
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because TargetNode is null");
                            }
                            continue;
                        }
                        else if (act.GetNeedsToWaitMoreBeforeAttacking())
                        {
                            // The action is still inside its waiting period and is passed over;
                            // nothing follows this branch, so the loop moves on to the next
                            // action.
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because has not passed MonthsBeforeAttackActionInfluencesFleetBehavior threshold.");
                            }
                        }
                        else
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Accepting action ").Add(act.TypeData.Type.ToString())
                                    .Add(" target of ").Add(act.TargetNode.TypeData.Type.ToString()).Add(" (Name:").Add(act.TargetNode.Name).Add(")");
                                // Every accepting path flushes the trace before returning, so the
                                // buffer is emptied for the next trace.
                                this.Helper_Log_InnerGetNewFleetDestination();
                            }
                            // The action's target is returned as is; later actions and the
                            // priority logic are not consulted.
                            return act.TargetNode;
                        }
                    }//end loop through wartime actions
                    // Uses the same three filters as the military loop, applied to the actions the
                    // race is running in peacetime.
                    for (int i = 0; i < this.Owner.State.CurrentPeaceableActions.Count; i++)
                    {
                        RaceAction act = this.Owner.State.CurrentPeaceableActions[i];
                        if (!act.TypeData.IsAttackAction)
                        {
                            //not an attack action, skip it
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because is not attack action");
                            }
                            continue;
                        }
                        if (act.TargetNode == null)
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because TargetNode is null");
                            }
                            continue;
                        }
                        else if (act.GetNeedsToWaitMoreBeforeAttacking())
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Not considering action ")
                                    .Add(act.TypeData.Type.ToString())
                                    .Add(" because has not passed MonthsBeforeAttackActionInfluencesFleetBehavior threshold.");
                            }
                        }
                        else
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("Accepting action ").Add(act.TypeData.Type.ToString())
                                    .Add(" target of ").Add(act.TargetNode.TypeData.Type.ToString()).Add(" (Name:").Add(act.TargetNode.Name).Add(")");
                                this.Helper_Log_InnerGetNewFleetDestination();
                            }
                            return act.TargetNode;
                        }
                    }//end loop through peacetime actions
                }
                //if we got this far, then no current actions were applicable, so we're moving on to priority handling of the ships
                switch (this.DefenseArmadas[0].GetPriority(this))
                {
                    // Picks the owner's planet with the fewest defense armadas. The strict
                    // less-than keeps the first planet visited on a tie, so counts 2, 1, 1 pick
                    // the second planet. An owner with no planets gives null.
                    case ShipPriorityType.DefendPlanet:
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("ShipPriorityType.DefendPlanet, searching planets");
                        }
                        MetaMapNode leastDefendedPlanet = null;
                        this.Owner.State.DoForPlanets(delegate(MetaMapNode node)
                        {

                            if (leastDefendedPlanet == null || node.DefenseArmadas.Count < leastDefendedPlanet.DefenseArmadas.Count)
                            {
                                leastDefendedPlanet = node;
                            }
                        });
                        if (debugging)
                        {
                            if (leastDefendedPlanet == null)
                                loggingBuffer.Add(Environment.NewLine).Add("no planet found to defend!");
                            else
                                loggingBuffer.Add(Environment.NewLine).Add("accepting planet ").Add(leastDefendedPlanet.Name);
                            this.Helper_Log_InnerGetNewFleetDestination();
                        }
                        return leastDefendedPlanet;
                    // Searches every planet in the world, not only the owner's. Home fleet nodes
                    // and nodes this fleet is not bound to be friendly towards are skipped, and
                    // the least defended of the rest is taken with the same tie rule.
                    case ShipPriorityType.DefendAlliedPlanet:
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("ShipPriorityType.DefendAlliedPlanet, searching planets");
                        }
                        MetaMapNode leastDefendedAlliedPlanet = null;
                        World.Instance.DoForPlanets(delegate(MetaMapNode node)
                        {
                            if (node.TypeData.Type == MetaMapNodeType.HomeFleet)
                                return;
                            if (!this.GetMustBeFriendlyTowards(node))
                                return;
                            if (leastDefendedAlliedPlanet == null || node.DefenseArmadas.Count < leastDefendedAlliedPlanet.DefenseArmadas.Count)
                            {
                                leastDefendedAlliedPlanet = node;
                            }
                        });
                        if (debugging)
                        {
                            if (leastDefendedAlliedPlanet == null)
                                loggingBuffer.Add(Environment.NewLine).Add("no planet found to defend!");
                            else
                                loggingBuffer.Add(Environment.NewLine).Add("accepting planet ").Add(leastDefendedAlliedPlanet.Name);
                            this.Helper_Log_InnerGetNewFleetDestination();
                        }
                        return leastDefendedAlliedPlanet;
                    case ShipPriorityType.DefendOutpost:
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("ShipPriorityType.DefendOutpost, searching own dockable nodes");
                        }
                        MetaMapNode leastDefendedOutpost = null;
                        // Only the owner's minor dockables count here, because major dockable
                        // nodes are skipped.
                        this.Owner.State.DoForDockables(delegate(MetaMapNode node)
                        {
                            if (node.TypeData.IsMajorDockableNode)
                                return;
                            if (leastDefendedOutpost == null || node.DefenseArmadas.Count < leastDefendedOutpost.DefenseArmadas.Count)
                            {
                                leastDefendedOutpost = node;
                            }
                        });
                        if (leastDefendedOutpost == null)
                        {
                            //if there are no outposts - fall back to just defending the planet
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("no outpost found to defend!  Trying DefendPlanet next");
                                this.Helper_Log_InnerGetNewFleetDestination();
                            }
                            // With no outpost to guard, the first armada's priority becomes
                            // DefendPlanet and the method runs again; the nested call's result is
                            // returned.
                            this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                            return this.InnerGetNewFleetDestination();
                        }
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("accepting node")
                                .Add(leastDefendedOutpost.TypeData.Type.ToString()).Add(" (#").Add(leastDefendedOutpost.PrimaryKeyID).Add(") : ");
                            this.Helper_Log_InnerGetNewFleetDestination();
                        }
                        return leastDefendedOutpost;
                    case ShipPriorityType.PeacefulPatrolling:
                    case ShipPriorityType.Picket:
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("ShipPriorityType.PeacefulPatrolling or Picket");
                        }
                        // Patrolling and picketing pick a random owned dockable other than the one
                        // the fleet is currently docked at.
                        MetaMapNode currentlyDockedAt = this.GetNodeIsDockedAt(false, false);
                        bool foundAnyUnderAttack = false;
                        // The scratch list is a class-level field that the PlanetCracker branch
                        // also uses, so it is cleared before filling and right after the pick.
                        tempStatic_InnerGetNewFleetDestination.Clear();
                        this.Owner.State.DoForDockables(delegate(MetaMapNode node)
                        {
                            if (currentlyDockedAt != null)
                            {
                                if (currentlyDockedAt == node)
                                    return; //ignore the place we're already docked at
                            }
                            if (node.CurrentlyUnderAttackBy_ArmadaCount > 0)
                                foundAnyUnderAttack = true;
                            // Only IDs are collected; the chosen node is looked up again by ID
                            // after the random pick.
                            tempStatic_InnerGetNewFleetDestination.Add(node.PrimaryKeyID);
                        });
                        // The list is empty when the owner has no dockables, or when its only
                        // dockable is the one the fleet already sits at.
                        if (tempStatic_InnerGetNewFleetDestination.Count <= 0)
                        {
                            //if there are no outposts - fall back to just defending the planet
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("no node found to patrol/picket!  Trying DefendPlanet next");
                                this.Helper_Log_InnerGetNewFleetDestination();
                            }
                            this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                            return this.InnerGetNewFleetDestination();
                        }
                        // Next(0, Count) excludes its upper bound, so with 3 IDs the index is 0, 1
                        // or 2.
                        MetaMapNode otherDockable = World.Instance.FindMetaMapNodeByID(tempStatic_InnerGetNewFleetDestination[Configuration.PermanentRandom.Next(0, tempStatic_InnerGetNewFleetDestination.Count)]);
                        tempStatic_InnerGetNewFleetDestination.Clear();
                        if (debugging)
                        {
                            loggingBuffer.Add(Environment.NewLine).Add("accepting node ").Add(otherDockable.TypeData.Type.ToString())
                                .Add(" (#").Add(otherDockable.PrimaryKeyID).Add(")")
                                .Add(" owner ").Add(otherDockable.Owner.Type.ToString());
                        }
                        // A node under attack is still returned. Only the first armada's priority
                        // changes, to DefendPlanet for a major dockable or DefendOutpost
                        // otherwise, and that changes how later calls branch.
                        if (otherDockable.CurrentlyUnderAttackBy_ArmadaCount > 0)
                        {
                            if (debugging)
                            {
                                loggingBuffer.Add(Environment.NewLine).Add("because node is under attack, switching to DefendPlanet or DefendOutpost.");
                            }
                            if (otherDockable.TypeData.IsMajorDockableNode)
                                this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                            else
                                this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendOutpost;
                        }
                        if (debugging)
                        {
                            this.Helper_Log_InnerGetNewFleetDestination();
                        }
                        return otherDockable;
                    case ShipPriorityType.Raiding:
                        // Raiding tries three tiers in order and returns the first hit. The first
                        // tier is a random unguarded minor, non-market dockable that the fleet
                        // need not be friendly towards.
                        MetaMapNode shouldBeUnowned = World.Instance.GetRandomNodeThatMeets(Node =>
                        {
                            if (!Node.TypeData.IsDockableNode)
                                return false;
                            if (Node.TypeData.IsMajorDockableNode)
                                return false;
                            if (Node.TypeData.IsMarketDockable)
                                return false;
                            if (Node.DefenseArmadas.Count > 0)
                                return false;
                            if (this.GetMustBeFriendlyTowards(Node))
                                return false;
                            return true;
                        });
                        if (shouldBeUnowned != null)
                            return shouldBeUnowned;

                        // The second tier is a random non-rogue fleet node the fleet need not be
                        // friendly towards and whose armada count it at least matches.
                        MetaMapNode unshieldedFleet = World.Instance.GetRandomNodeThatMeets(Node =>
                        {
                            if (!Node.TypeData.IsFleetNode)
                                return false;
                            if (Node.TypeData.IsRogueFleet)
                                return false;
                            if (this.GetMustBeFriendlyTowards(Node))
                                return false;
                            if (!this.GetAmIStrongerThan(Node))
                                return false;
                            return true;
                        });
                        if (unshieldedFleet != null)
                            return unshieldedFleet;

                        // Despite the variable name, this last tier accepts only dockables owned
                        // by this fleet's own owner, and it can still be null.
                        MetaMapNode enemyFleetToBlockade = World.Instance.GetRandomNodeThatMeets(Node =>
                        {
                            if (!Node.TypeData.IsDockableNode)
                                return false;
                            if (Node.Owner != this.Owner)
                                return false;
                            return true;
                        });
                        return enemyFleetToBlockade;
                    case ShipPriorityType.Suppressing:
                        // Suppressing first decides whether to stay put. Staying applies when the
                        // fleet is docked at a node with a positive defense ship multiplier that
                        // it is not bound to be friendly towards, and no third party is fighting
                        // there as described below. In that case null is returned and no new
                        // destination is set.
                        MetaMapNode suppressionNode = GetNodeIsDockedAt(false, false);
                        //if we're currently docked up with a planet and that planet is not under attack, stay right where you are
                        if (suppressionNode != null && suppressionNode.TypeData.DefenseShipMultiplier > 0)
                        {
                            if (!this.GetMustBeFriendlyTowards(suppressionNode))
                            {
                                //only if the planet is an enemy, mind you
                                if (!World.Instance.GetDoesAnyNodeMeet(Node =>
                                {
                                    // A match here means the fleet moves on: some other node,
                                    // docked at the same place and under attack, that is friendly
                                    // to the docked node and not friendly to this fleet. Nodes
                                    // destroyed by an AOE with no auto-resolve scheduled (ID 0 or
                                    // less) are ignored.
                                    if (Node == suppressionNode)
                                        return false;
                                    if (Node.CurrentlyUnderAttackBy_ArmadaCount <= 0)
                                        return false;
                                    //OK! This planet is under attack, by somebody!
                                    if (Node.HasBeenDestroyedByMetaMapAOE && Node.ScheduledAutoResolveCombatWithNodeID <= 0)
                                        return false; //skip over ones destroyed by mass driver
                                    if (!Node.GetMustBeFriendlyTowards(suppressionNode))
                                        return false; //the defender must be of our alliance
                                    if (Node.GetMustBeFriendlyTowards(this))
                                        return false; //then it isn't fighting our alliance
                                    if (Node.GetNodeIsDockedAt(false, false) != suppressionNode)
                                        return false; //and must be fighting just for that planet and not, say, in a blockade
                                    return true;
                                }))
                                {
                                    return null;
                                }
                            }

                        }
                        // Next comes a random node with a positive defense ship multiplier, no
                        // defense armadas, and no bond of friendship with this fleet.
                        MetaMapNode emptyPlanethere = World.Instance.GetRandomNodeThatMeets(Node =>
                        {
                            if (Node.TypeData.DefenseShipMultiplier <= 0)
                                return false;
                            if (Node.DefenseArmadas.Count > 0)
                                return false;
                            if (this.GetMustBeFriendlyTowards(Node))
                                return false;
                            return true;
                        });
                        if (emptyPlanethere != null)
                        {
                            return emptyPlanethere; //go to planets that are empty and pacify them
                        }
                        else
                        {
                            // Failing that, every node with a positive multiplier that the fleet
                            // need not be friendly towards is collected, guarded or not.
                            List<MetaMapNode> notEmptyPlanets = World.Instance.GetNodesMeeting(Node =>
                            {
                                if (Node.TypeData.DefenseShipMultiplier <= 0)
                                    return false;
                                if (this.GetMustBeFriendlyTowards(Node))
                                    return false;
                                return true;
                            });
                            if (notEmptyPlanets.Count > 0)
                            {
                                // Sorts ascending by defense armada count, so counts 4, 1, 2 put
                                // the count-1 node first. List.Sort is unstable, so among equal
                                // counts list order does not decide which one wins.
                                notEmptyPlanets.Sort((Left, Right) => { return Left.DefenseArmadas.Count.CompareTo(Right.DefenseArmadas.Count); });
                                return notEmptyPlanets[0];
                            }
                            else
                            {
                                //if there are no planets at all that we can suppress, then we're going home
                                return World.Instance.GetRandomNodeThatMeets(Node => { if (!Node.TypeData.IsDockableNode) return false; if (Node.Owner != this.Owner) return false; return true; });
                            }
                        }
                    // Any other priority sends the fleet to the owner's most compatible owned
                    // planet.
                    default:
                        return this.Owner.State.GetMostCompatibleOwnedPlanet();
                }
            case MetaMapNodeType.PlanetCracker:
                // Planet crackers pick a random major dockable planet that is not destroyed and
                // that they need not be friendly towards; with no such planet they return null.
                tempStatic_InnerGetNewFleetDestination.Clear();
                for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
                {
                    MetaMapNode node = World.Instance.AllPlanets[i];
                    if (!node.TypeData.IsMajorDockableNode)
                        continue;
                    if (node.GetHasBeenDestroyed())
                        continue;
                    if (this.GetMustBeFriendlyTowards(node))
                        continue; //don't strike at places we ourselves would not attack
                    tempStatic_InnerGetNewFleetDestination.Add(node.PrimaryKeyID);
                }
                if (tempStatic_InnerGetNewFleetDestination.Count <= 0)
                    return null;
                // The chosen ID is read before the shared list is cleared, and the node is
                // resolved by that ID afterwards.
                int targetID = tempStatic_InnerGetNewFleetDestination[Configuration.PermanentRandom.Next(0, tempStatic_InnerGetNewFleetDestination.Count)];
                tempStatic_InnerGetNewFleetDestination.Clear();
                return World.Instance.FindMetaMapNodeByID(targetID);
            case MetaMapNodeType.RogueAsteroid:
                //go to any place on the map for a random fat hit
                MetaMapNode randomNode = World.Instance.GetRandomNodeThatMeets(Node =>
                {
                    // Rogue asteroids accept any fleet or dockable node except home fleets and the
                    // black market.
                    switch (Node.TypeData.Type)
                    {
                        case MetaMapNodeType.HomeFleet:
                        case MetaMapNodeType.BlackMarket:
                            return false;
                    }
                    if (!Node.TypeData.IsFleetNode && !Node.TypeData.IsDockableNode)
                        return false;
                    return true;
                });
                return randomNode;
            case MetaMapNodeType.PirateFleet:
            case MetaMapNodeType.SkirmisherFleet:
                MetaMapNode targetForPirateAttack = null;

                // Only pirate fleets check player holdings. With more than 4 player-owned nodes
                // they take the first player-owned node in world order; exactly 4 falls through to
                // the general target picker.
                if (this.TypeData.Type == MetaMapNodeType.PirateFleet)
                {
                    int numberOfPlayerOwnedNodes = 0;
                    World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
                    {
                        if (node.GetIsPlayerOwned(true))
                            numberOfPlayerOwnedNodes++;
                    });
                    if (numberOfPlayerOwnedNodes > 4)
                    {
                        targetForPirateAttack = World.Instance.GetFirstNodeThatMeets(node =>
                        {
                            if (node.GetIsPlayerOwned(true))
                                return true;
                            return false;
                        });
                    }
                }

                // Both types fall back to the world's target picker, keyed by the owner race and
                // this fleet's type.
                if (targetForPirateAttack == null)
                    targetForPirateAttack = World.Instance.GetTargetForPirateOrSkirmisher(this.Owner.Type, this.TypeData.Type);
                if (targetForPirateAttack == null)
                {
                    // A skirmisher with no target becomes an AttackFleet and re-enters, so the
                    // AttackFleet branch decides; a pirate fleet with no target returns null.
                    if (this.TypeData.Type == MetaMapNodeType.SkirmisherFleet)
                    {
                        //if we're a skirmisher and have nowhere to go, become an attack fleet and go back to the normal AI
                        this.SwitchFleetTypeTo(MetaMapNodeType.AttackFleet);
                        return this.InnerGetNewFleetDestination();
                    }
                }
                return targetForPirateAttack;
            case MetaMapNodeType.PirateBaseFleet:
                return null; //we don't do anything, we just sit at home and wait for stuff to get us
            case MetaMapNodeType.PirateSalvageFleet:
                return null; //nothing for us to do
            case MetaMapNodeType.AFAFleet:
                // AFA fleets head for a random home fleet node that is not destroyed; in observer
                // mode no node passes the filter.
                MetaMapNode homeNode = World.Instance.GetRandomNodeThatMeets(Node =>
                {
                    if (Node.GetHasBeenDestroyed())
                        return false;
                    if (Node.TypeData.Type == MetaMapNodeType.HomeFleet)
                    {
                        if (!World.Instance.ObserverMode)
                            return true;
                    }
                    return false;
                });
                return homeNode;
            case MetaMapNodeType.AssassinFleet:
                // Same filter as the AFA fleet: a random non-destroyed home fleet node, with none
                // eligible in observer mode.
                MetaMapNode spawnPoint = World.Instance.GetRandomNodeThatMeets(Node =>
                {
                    if (Node.GetHasBeenDestroyed())
                        return false;
                    if (Node.TypeData.Type == MetaMapNodeType.HomeFleet)
                    {
                        if (!World.Instance.ObserverMode)
                            return true;
                    }
                    return false;
                });
                return spawnPoint;
            case MetaMapNodeType.ThoraxianHunterFleet:
                // While any pirate base exists, the hunter picks a random PotentialOutpostLocation
                // node. Otherwise it targets a non-destroyed home fleet node, which no node is in
                // observer mode.
                if (World.Instance.PirateBases.Count > 0)
                {
                    MetaMapNode baseToGank = World.Instance.GetRandomNodeThatMeets(Node =>
                    {
                        if (Node.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation)
                            return true;
                        return false;
                    });
                    return baseToGank;
                }
                else
                {
                    MetaMapNode playerNodeToGank = World.Instance.GetRandomNodeThatMeets(Node =>
                    {
                        if (Node.GetHasBeenDestroyed())
                            return false;
                        if (Node.TypeData.Type == MetaMapNodeType.HomeFleet)
                        {
                            if (!World.Instance.ObserverMode)
                                return true;
                        }
                        return false;
                    });
                    return playerNodeToGank;
                }
            case MetaMapNodeType.OutpostBuildingFleet:
                // Outpost builders look near the owner's most compatible planet for a spot to
                // build. If either lookup gives null, the break leads to the null return.
                MetaMapNode planetHere = this.Owner.State.GetMostCompatibleOwnedPlanet();
                if (planetHere != null)
                {
                    MetaMapNode nearbyNode = planetHere.GetNearbyNodeToBuildNewOutpost();
                    if (nearbyNode != null)
                        return nearbyNode;
                }
                break;
        }

        return null; //not a valid fleet for this
    }

    /// <summary>
    /// Writes the accumulated trace to the debug log, then clears the buffer so the next trace
    /// starts empty.
    /// </summary>
    private void Helper_Log_InnerGetNewFleetDestination()
    {
        ZenmevelDebugging.ZenmevelDebugLog(loggingBuffer.ToString(), Verbosity.Silent);
        loggingBuffer.Clear();
    }

    /// <summary>
    /// Only the number of defense armadas is compared, not their power, and equal counts count as
    /// stronger: 3 against 3 gives true, 2 against 3 gives false.
    /// </summary>
    public bool GetAmIStrongerThan(MetaMapNode Other)
    {
        if (this.DefenseArmadas.Count < Other.DefenseArmadas.Count)
            return false;
        return true;
    }

    /// <summary>
    /// A node counts as destroyed in two cases. The first is a type removed when it has no defense
    /// ships, where no armada has positive base power; zero armadas also counts. The second is the
    /// meta-map AOE flag set on a type that is not already a destroyed planet.
    /// </summary>
    public bool GetHasBeenDestroyed()
    {
        if (this.TypeData.ShouldBeRemovedIfNoDefenseShips)
        {
            bool foundDefenceShips = false;
            for (int i = 0; i < this.DefenseArmadas.Count; i++)
            {
                Armada arm = this.DefenseArmadas[i];
                if (arm.BasePowerLevel <= 0)
                    continue;
                foundDefenceShips = true;
                break;
            }
            if (!foundDefenceShips)
                return true;
        }
        if (this.HasBeenDestroyedByMetaMapAOE && !this.TypeData.IsDestroyedPlanet)
        {
            // In observer mode a home fleet's AOE flag is reset here, so this query can change
            // state, and the node then reports not destroyed.
            if (TypeData.Type == MetaMapNodeType.HomeFleet && World.Instance.ObserverMode)
                this.HasBeenDestroyedByMetaMapAOE = false;
            else
                return true;
        }

        return false;
    }

    public bool Die()
    {
        // Minor dockables (neither market nor major) survive as an unowned potential outpost
        // location and return false. Everything else returns true and leaves removal to the
        // caller.
        if (this.TypeData.IsDockableNode && !this.TypeData.IsMarketDockable && !this.TypeData.IsMajorDockableNode)
        {
            // The owner is dropped before the type switch, so the SwitchOwnerTo pass runs while
            // the node still has its outpost type.
            this.SwitchOwnerTo(RaceType.None);
            this.SwitchNonFleetTypeTo(MetaMapNodeType.PotentialOutpostLocation);
            return false;
        }
        else
        {
            //destroy a fleet
            return true; //get removed later
        }
    }

    /// <summary>
    /// Returns the first attack, pirate or skirmisher fleet in AllMetaMapNodes order that is not
    /// destroyed, is scheduled to auto-resolve against this node and is not bound to be friendly
    /// towards it. With the flag set, fleets whose owner is in the Federation alliance are skipped.
    /// Returns null when none qualifies.
    /// </summary>
    public MetaMapNode GetFirstAttackingFleet(bool RequireNotAlliedToPlayer)
    {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            switch (node.TypeData.Type)
            {
                case MetaMapNodeType.AttackFleet:
                case MetaMapNodeType.PirateFleet:
                case MetaMapNodeType.SkirmisherFleet:
                    if (node.GetHasBeenDestroyed())
                        continue;
                    if (RequireNotAlliedToPlayer)
                    {
                        if (node.Owner.State.CurrentAlliance == AllianceType.Federation)
                            continue;
                    }
                    if (node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID)
                        continue;
                    if (node.GetMustBeFriendlyTowards(this))
                        continue;
                    return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Hands the node to a new race. The old owner and its type are captured first because
    /// this.Owner is overwritten midway, and the old-race cleanup, the last-planet check and the
    /// pirate spawns all still need them.
    /// </summary>
    public void SwitchOwnerTo(RaceType NewOwnerType)
    {
        RaceType oldOwnerType = this.Owner.Type;
        RaceTypeData oldOwner = this.Owner;
        // A takeover statistic is recorded only when a major dockable gains a real owner; becoming
        // unowned is not counted.
        if (NewOwnerType != RaceType.None)
        {
            if (this.TypeData.IsMajorDockableNode)
            {
                StatisticSet.RecordPlanetTakeover();
            }
        }
        //if we are top of the popup - then we must end the contract
        if (World.Instance.PlayerIsInDispatch)
        {
            // Only the dispatch contract whose parent is this node is torn down, and only once,
            // guarded by DispatchHasBeenCancelled. The teardown shows a popup, completes the
            // contract as inconclusive, removes it from the node and clears the world's must-fight
            // state.
            if (World.Instance.PlayerMustFight_Contract.ParentNode == this)
            {
                if (!World.Instance.PlayerMustFight_Contract.DispatchHasBeenCancelled)
                {
                    Popup.Instance.Show(Language.Current.GetValue("DispatchCancelledFromPlanetOwnershipChange_Header"),
                        Language.Current.GetValue("DispatchCancelledFromPlanetOwnershipChange_Body"),
                        false, OptOutType.None);
                    World.Instance.PlayerMustFight_Contract.DispatchHasBeenCancelled = true;
                    World.Instance.PlayerMustFight_Contract.DoCompletionLogic(ContractConclusionType.OverButInconclusive, false, false, ConsequenceType.None);
                    World.Instance.PlayerMustFight_Contract.ParentNode.Contracts.Remove(World.Instance.PlayerMustFight_Contract);
                    World.Instance.ClearMustFightNodeAndContract(false, "(Owner Switch)");
                }
            }
        }

        bool wasEvuckCouncilMember = false;
        // The rest of this block applies only to major dockables. Other nodes get just the owner
        // swap, the armada reevaluation, the contract clear and the auto-resolve timer reset at
        // the end.
        if (this.TypeData.IsMajorDockableNode)
        {
            this.InfluenceChangeFromAcutianBuildingsDestroyed = 0;
            this.Stockpile[StockpileItemType.Smugglers] = 0; //reset this after reset takeover so we only get one month
            // Each race-specific leader on the planet goes through its death logic before the new
            // owner's installation logic runs further down.
            if (this.HiveQueen != null)
                this.DoHiveQueenDeathLogic(false, false);
            if (this.Spokespeltian != null)
                this.DoSpokespeltianDeathLogic();
            if (this.BoarineRegent != null)
                this.DoBoarineRegentDeathLogic(false, false);
            if (this.BurlustWarlords.Count > 0)
                this.DoBurlustWarlordTrioDeathLogic();
            if (this.AcutianCEOs.Count > 0)
                this.DoAcutianCEOTrioDeathLogic();

            //before we do anything with the new owner, handle outgoing logic for the VERY old one
            if (oldOwnerType != RaceType.None)
            {
                // Old-owner statistics are updated before the swap. HasEverTakenPlanetFrom is set
                // only when the planet goes to a real race.
                oldOwner.State.NumberOfTimesLostAPlanet++;
                if (NewOwnerType != RaceType.None)
                {
                    NewOwnerType.GetData().State.HasEverTakenPlanetFrom[oldOwnerType] = true;
                }
            }

            // Losing the current Evuck homeworld clears the homeworld ID and kills every council
            // member. For each member killed, Evuck suspicion rises by 10 towards every other
            // living race, so 3 members and 2 living races give each race three shifts of 10. The
            // flag set below triggers repopulation later in this method.
            if (oldOwnerType == RaceType.Evuck && oldOwner.State.CurrentHomeworldID == this.PrimaryKeyID)
            {
                oldOwner.State.CurrentHomeworldID = -1;
                //blow up the current council and reselect when we have a new homeworld
                for (int i = 0; i < World.Instance.EvuckCouncilMembers.Count; i++)
                {
                    Alien evuck = World.Instance.EvuckCouncilMembers[i];
                    evuck.EnsureIsDead();
                    World.Instance.DoForRacesMeeting(null, race =>
                    {
                        if (race.TypeData.Type == RaceType.Evuck)
                            return; //skip self
                        if (!race.GetIsStillAlive(true))
                            return; //wait for them to cycle out
                        RaceType.Evuck.GetData().State.ShiftAttitude(race.TypeData.Type,
                            AttitudeFactorType.SuspicionAfterCouncilMemberKilled, 10, false);
                    });
                }
                World.Instance.EvuckCouncilMembers.Clear();
                wasEvuckCouncilMember = true;
            }
            // Any planet lost by Andor kills all party speakers, whichever planet it was.
            if (oldOwnerType == RaceType.Andor)
            {
                //blow up the current party and reselect when we have a new homeworld
                for (int i = 0; i < World.Instance.AndorPartySpeakers.Count; i++)
                {
                    Alien andor = World.Instance.AndorPartySpeakers[i];
                    andor.EnsureIsDead();
                }
                World.Instance.AndorPartySpeakers.Clear();
            }
        }

        // From here on this.Owner is the new race. Both the old and the new owner re-rank their
        // armada priorities.
        this.Owner = NewOwnerType.GetData();
        if (oldOwnerType != RaceType.None)
            oldOwner.State.ReevaluateAllArmadaPriorities();
        if (this.Owner.Type != RaceType.None)
            this.Owner.State.ReevaluateAllArmadaPriorities();

        this.Contracts.Clear();  //if the race changes - then pretty much all the contracts here are now invalid
        if (this.TypeData.IsMajorDockableNode)
        {
            // RemoveAt(i--) steps the index back so the route shifted into slot i is still
            // checked. Routes at 2 and 3 that both touch this node are therefore both removed.
            for (int i = 0; i < World.Instance.TradeRoutes.Count; i++)
            {
                TradeRoute route = World.Instance.TradeRoutes[i];
                if (route.OriginPlanet != this && route.DestinationPlanet != this) //just in case somebody has a trade route to this node - destroy it
                    continue;

                World.Instance.TradeRoutes.RemoveAt(i--);
            }
            this.TariffedPlanetIDs.Clear();

            // Disease and event end logic run here, before the installation logic for the new
            // race's leaders below.
            if (this.CurrentDisease != DiseaseType.None)
                this.CurrentDisease.GetData().DoDiseaseEndLogic(this);
            if (this.CurrentEvent != null)
                this.EndCurrentEvent(false);

            //do race-specific planet reset logic for the NEW race
            if (this.Owner.Type == RaceType.Thoraxian)
                this.DoHiveQueenInstallationLogic();
            if (this.Owner.Type == RaceType.Peltian)
                this.DoSpokespeltianInstallationLogic();
            if (this.Owner.Type == RaceType.Boarine)
                this.DoBoarineRegentInstallationLogic();
            if (this.Owner.Type == RaceType.Burlust)
                this.DoBurlustWarlordTrioInstallationLogic();
            if (this.Owner.Type == RaceType.Acutian)
            {
                this.DoAcutianTakeoverLogic();
                this.DoAcutianIndustryQuorum();
            }

            //take away their last planet - this is done after so that any changes which DO happen in takeover are reflected in the pirate base
            if (oldOwnerType != RaceType.None && !oldOwner.State.GetIsStillAlive(false))
            {
                // GetIsStillAlive is evaluated after the owner swap, so this planet no longer
                // counts for the old race, and a false result means it was that race's last
                // planet.
                oldOwner.State.RaceThatTookOurLastPlanet = NewOwnerType;

                // Fleets scheduled to auto-resolve against this node have their start second reset
                // to now. The same reset runs again at the end of the method for every owner
                // change.
                World.Instance.DoForNodesMeeting(null,
                    delegate(MetaMapNode node)
                    {
                        if (node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID)
                            return;
                        node.ScheduledAutoResovleStartedOnGameSecond = World.Instance.GetGameSecond();
                    });

                int outpostsScrapped = 0;
                // Every outpost of the dead race is stripped. SwitchOwnerTo(None) recurses on each
                // outpost and skips this major-dockable block, then the outpost's type reverts to
                // a potential outpost location, and the count feeds the pirate spawns below.
                oldOwner.State.DoForOutposts(delegate(MetaMapNode outpost)
                {
                    outpost.SwitchOwnerTo(RaceType.None);
                    outpost.SwitchNonFleetTypeTo(MetaMapNodeType.PotentialOutpostLocation);
                    outpostsScrapped++;
                });
                // A piratical, spacefaring dead race forms one pirate base for the lost planet,
                // plus one more for each scrapped outpost at a 50% chance. Next(0, 100) < 50
                // covers the values 0 to 49, so 4 scrapped outposts give 1 base plus 2 more on
                // average.
                if (!oldOwner.IsNotPiratical && oldOwner.State.IsSpacefaring && this.TypeData.IsMajorDockableNode)
                {
                    World.Instance.AddNewPirateBase(oldOwnerType, RaceActionType.PirateBaseFormed_DyingRace);
                    //also have them take up a number of outposts
                    for (int i = 0; i < outpostsScrapped; i++)
                    {
                        if (Configuration.PermanentRandom.Next(0, 100) < 50)
                            World.Instance.AddNewPirateBase(oldOwnerType, RaceActionType.PirateBaseFormed_DyingRaceEscapesOutposts);
                    }
                }
                oldOwner.State.ReevaluateAllArmadaPriorities(); //do this last after transferring all the nodes over so we don't have them try to launch unnecessary armadas
                NotificationTypeData.Hook_RaceLostLastPlanet(oldOwnerType, NewOwnerType, this);

                // A dead Skylaxian race also loses its senate speaker, who is killed and cleared
                // from the world.
                if (oldOwnerType == RaceType.Skylaxian)
                {
                    if (World.Instance.SkylaxianSpeakerForTheSenate != null)
                    {
                        World.Instance.SkylaxianSpeakerForTheSenate.EnsureIsDead();
                        World.Instance.SkylaxianSpeakerForTheSenate = null;
                    }
                }
            }
            else
            {
                // When the old race survives, planet escapees form a pirate base. This always
                // happens while there are at most 2 bases, happens with a 20% chance (values 0 to
                // 19) at 3 to 6 bases, and never happens above 6.
                if (!oldOwner.IsNotPiratical && oldOwner.State.IsSpacefaring && this.TypeData.IsMajorDockableNode)
                {
                    //pirates are more or less likely to take over the place where their planet was lost immediately depending on 
                    //how few pirate bases exist yet
                    if (World.Instance.PirateBases.Count <= 2)
                        World.Instance.AddNewPirateBase(oldOwnerType, RaceActionType.PirateBaseFormed_PlanetEscapees);
                    else if (World.Instance.PirateBases.Count <= 6 && Configuration.PermanentRandom.Next(0, 100) < 20)
                        World.Instance.AddNewPirateBase(oldOwnerType, RaceActionType.PirateBaseFormed_PlanetEscapees);
                }
                NotificationTypeData.Hook_RaceLostPlanet(oldOwnerType, NewOwnerType, this);
            }

            // Runs only when the Evuck homeworld was lost in this call, after the new owner and
            // the last-planet handling are in place.
            if (wasEvuckCouncilMember)
                World.Instance.RepopulateEvuckCouncilMembers();

            // Peltian voting proxies are zeroed on every major-dockable capture.
            this.PeltianVotingProxies = 0;

            //now check for relevant races and make their buildings poof
            for (NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++)
            {
                // Building types from SolarShield up to Length are checked, and absent ones are
                // skipped. A building marked DestroyedOnCaptureByAnyRace is always removed, and
                // The Ark and The Mire also log a lost action in the new owner's state, with the
                // new owner as the related race.
                if (this.Buildings[type] <= 0)
                    continue;
                if (type.GetData().DestroyedOnCaptureByAnyRace)
                {
                    switch (type)
                    {
                        case NodeBuildingType.TheArk:
                            {
                                RaceAction act = RaceAction.Create(this.Owner.State, RaceActionType.TheArkLost);
                                act.RelatedRaceType = this.Owner.Type;
                                this.Owner.State.PassiveLogAction(act);
                            }
                            break;
                        case NodeBuildingType.TheMire:
                            {
                                RaceAction act = RaceAction.Create(this.Owner.State, RaceActionType.TheMireLost);
                                act.RelatedRaceType = this.Owner.Type;
                                this.Owner.State.PassiveLogAction(act);
                            }
                            break;
                    }
                    this.Buildings[type] = 0; //unconditionally remove this building!
                    continue;
                }
                // Otherwise a building is removed only when it has the flag for races that cannot
                // build it and a non-empty RequiredRaces list that lacks the new owner. A building
                // requiring only Thoraxians is kept on a Thoraxian capture and removed on any
                // other.
                if (!type.GetData().DestroyedOnCaptureByRaceWhichCannotBuildIt)
                    continue; //skip this one!
                if (type.GetData().RequiredRaces.Count <= 0)
                    continue; //the remaining options are dependent on it being a race-specific building
                if (type.GetData().RequiredRaces.Contains(this.Owner.Type))
                    continue;


                this.Buildings[type] = 0; //unconditionally remove this building!
            }

            this.MonthsUntilNextRogueAsteroidOrThoraxianHunter = 0; //this is entirely swapping to a new context anyway

            // The old race's survival is checked again here; if it is gone, the new owner issues a
            // bleat recording that it wiped out the old race.
            if (!oldOwner.State.GetIsStillAlive(false))
            {
                RacialBleat bleat = RacialBleat.Create(BleatType.RaceWipesOutAnother, this.Owner.Type);
                bleat.RelatedRace = oldOwnerType; //this is OLD because the race has just lost its last planet
                World.Instance.AddNewBleat(bleat);
            }

            // The civilian kill counter is reset, and the new owner's own people held here as
            // prisoners or resistance fighters are returned to the population.
            this.RemainingCiviliansLeftToKillBeforePOW = 0f;
            this.FreeAllPrisonersAndResistanceFightersOfTheOwningRace();
        }

        // For every owner change, major dockable or not, fleets scheduled to auto-resolve against
        // this node have their start second set to the current game second.
        World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            if (node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID)
                return;
            node.ScheduledAutoResovleStartedOnGameSecond = World.Instance.GetGameSecond();
        });
    }

    private void FreeAllPrisonersAndResistanceFightersOfTheOwningRace()
    {
        // Prisoners and resistance fighters of the owning race are summed, and both entries are
        // zeroed before the empty check. The sum then goes entirely to ground soldiers when the
        // desired ground soldier share is 1 or more, and otherwise entirely to civilians. For
        // example, 30 fighters and 20 prisoners add 50 to one profession.
        int toConvert = this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.ResistanceFighter] + this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner];
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.ResistanceFighter] = 0;
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner] = 0;
        if (toConvert <= 0)
            return;
        if (this.Owner.DesiredGroundSoldierPercentage >= 1)
        {
            //since the race is all about ground soldiers - we'll turn these into ground soldiers!
            this.Population[ProfessionType.GroundSoldiers] += toConvert;
        }
        else
        {
            //otherwise into civilians
            this.Population[ProfessionType.Civilians] += toConvert;
        }
    }

    public void SwitchNonFleetTypeTo(MetaMapNodeType NewType)
    {
        // Only non-fleet types can swap: if either the current or the new type is a fleet type, an
        // error is logged and nothing changes.
        if (this.TypeData.IsFleetNode || NewType.GetData().IsFleetNode)
        {
            ZenmevelDebugging.ZenmevelDebugLog("Error: tried to convert a " + this.TypeData.Type + " to a " + NewType, Verbosity.Displayed);
        }
        else
        {
            // Node state is cleared while TypeData still holds the old type; the type data and map
            // bounds are updated afterwards.
            this.DoPreTypeSwitchStateClear();
            this.TypeData = NewType.GetData();
            this.SetMetaMapBounds();
        }
    }
}
