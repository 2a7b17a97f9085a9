/*
 * Builds a new combat encounter from a contract, a scenario and a location, and registers it as
 * the world's current combat before filling it in. Create adds sides, then ships, in stages: first
 * the player and the first AI side, then sides for other involved nodes and opportunistic,
 * contract-related and scenario-specific sides. It then applies allegiance and flag rules, spawns
 * the scenario's set pieces, goodie constellations, armadas and roaming flagships, and finally
 * places the player, removes bad ships and sets up targeting, squadrons, guarding and debris. Most
 * stages call CombatRandom.ReinitializeWithSeed with the same seed first, so each stage's random
 * draws do not depend on how many draws earlier stages used. The nested holder classes carry the
 * values that the per-ship callbacks passed to DoForShips need while the player's start point is
 * searched for and while bad ships are collected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using UnityEngine;

public partial class CombatEncounter
{
    /// <summary>
    /// OtherInvolvedNodes may be null, which counts as zero nodes. FirstAISideType may be replaced
    /// by the first armada's node type. SpaceJunk is stored only when the location has a gravity
    /// well.
    /// </summary>
    public static void Create( string BackgroundImageName, Contract RelatedContract,
        ScenarioType Scenario, CombatSideType FirstAISideType, List<MetaMapNode> OtherInvolvedNodes,
        CombatLocationType Location, int SpaceJunk)    //other involved nodes is for novel rule props like for convoys
    {
        CombatEncounter result = new CombatEncounter();
        // The encounter becomes current before any ship exists. PrioritizeWindupSeconds and
        // MakeSureNoShipHe read World.Instance.CurrentCombat.PlayerShip, so they depend on this
        // assignment having happened.
        World.Instance.CurrentCombat = result;
        result.BackgroundImageName = BackgroundImageName;

        result.RelatedContract = RelatedContract;
        result.Scenario = Scenario;
        // The seed starts as the world's next combat seed. The first AI armada below replaces it
        // with its own RandomSeed, and every later ReinitializeWithSeed call uses this local
        // value.
        int seed = World.Instance.NextCombatSeed;
        result.Location = Location;
        // When GravWellIntensity is zero or less, SpaceJunkSeverity is not assigned here, and the
        // SpaceJunk argument is ignored.
        if (result.Location.GetData().GravWellIntensity > 0)
            result.SpaceJunkSeverity = SpaceJunk;
        // A non-empty SpecialBackground on the location replaces the background name passed in. A
        // null or empty one keeps the caller's name.
        if (result.Location.GetData().SpecialBackground != null &&
            result.Location.GetData().SpecialBackground != "")
            result.BackgroundImageName = result.Location.GetData().SpecialBackground;
        // One radius serves three purposes: the spread of the player's random start, the X offset
        // of the first AI start center, and the distance of the smuggling drop zone from
        // CombatCenter.
        int randomSpawningRadius = result.GetEffectiveCombatShipSpawnRadius();
        // The multipliers for RaceType.None are recalculated before any ship is created. The
        // player side below is created with RaceType.None.
        RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();

        //Set up the player side by default at the center of the "combat center", which may very well be overridden later
        result.Sides.Add(CombatSide.Create(CombatSideType.Player, RaceType.None));
        // The return value is not kept. The code below reaches the new ship through
        // result.PlayerShip.
        Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(),
            World.Instance.HomeFleet.ShipType, PilotType.None, null, true);
        result.PlayerShip.HullStrengthLost = World.Instance.HomeFleet.LostHullHealth;
        // Each home-fleet special ability becomes a ShipSystem on the player ship and carries over
        // its lost ammunition.
        for ( int i = 0; i < World.Instance.HomeFleet.SpecialAbilities.Count; i++ )
        {
            result.PlayerShip.Systems.Add(
                ShipSystem.Create(result.PlayerShip, World.Instance.HomeFleet.SpecialAbilities[i].SystemType) );
            // Count - 1 addresses the system added on the line above, so the ammunition goes to
            // the matching ability.
            result.PlayerShip.Systems[result.PlayerShip.Systems.Count - 1].SpentAmmunition =
                World.Instance.HomeFleet.SpecialAbilities[i].LostAmmo;
        }
        result.PlayerShip.Side = result.GetPlayerSide();
        // CombatRandom has not been reseeded for this combat yet, so this start point comes from
        // whatever state the generator is in. With equal minimum and maximum, the point sits
        // exactly randomSpawningRadius from CombatCenter. It is provisional, because the player's
        // position is set again at the end of Create.
        result.PlayerShip.SetWorldLocation( Configuration.CombatCenter.GetRandomPointWithinDistance(
            World.Instance.CombatRandom, randomSpawningRadius, randomSpawningRadius).ToVector2());

        //We might override the seed here!
        Armada firstAIArmada = result.RelatedContract.GetFirstAISideArmada();
        // Without a first AI armada, the client race of the contract is used and the seed stays at
        // NextCombatSeed.
        RaceType firstAIRace = result.RelatedContract.ClientRace;
        // With an armada, the seed becomes the armada's RandomSeed and CombatRandom is reseeded at
        // once. The race becomes the owner of the armada's node, which can differ from the client
        // race.
        if (firstAIArmada != null)
        {
            seed = firstAIArmada.RandomSeed;
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);
            firstAIRace = firstAIArmada.ParentNode.Owner.Type;
        }
        if (firstAIArmada != null && firstAIArmada.ParentNode != null)
        {
            // A node type can override the side type only when the caller passed Unknown or
            // MainGovernment. Any other requested side type is kept as given.
            switch (FirstAISideType)
            {
                case CombatSideType.Unknown:
                case CombatSideType.MainGovernment:
                    CombatSideType possibleOverride = firstAIArmada.ParentNode.TypeData.CombatSideType;
                    if (possibleOverride != CombatSideType.Unknown)
                        FirstAISideType = possibleOverride;
                    break;
            }
        }
        CombatSide firstAISide;
        // The player side and the first AI side are always made hostile in both directions. Later
        // allegiance rules and scenario cases may still change this.
        result.Sides.Add( firstAISide = CombatSide.Create(FirstAISideType, firstAIRace));
        firstAISide.MakeHostileTo(result.GetPlayerSide());
        result.GetPlayerSide().MakeHostileTo(firstAISide);

        // The first AI start center is CombatCenter moved one spawning radius along +X. Most enemy
        // set pieces are placed relative to it.
        ZenmevelPoint firstAIStartCenter = Configuration.CombatCenter;
        firstAIStartCenter.X += randomSpawningRadius;

        // When the scenario forbids sides after the first, the other involved nodes add no sides
        // here, and their armadas are skipped later as well.
        if (!result.Scenario.GetData().PreventsSidesAfterTheFirst)
        {
            int otherInvolvedNodesCount = 0;
            if (OtherInvolvedNodes != null)
                otherInvolvedNodesCount = OtherInvolvedNodes.Count;
            for (int i = 0; i < otherInvolvedNodesCount; i++)
            {
                MetaMapNode otherNode = OtherInvolvedNodes[i];
                RaceType otherRace = otherNode.Owner.Type;
                int teamValue = 0;
                //special cases: we allow other nodes involved with the convoy to be from a different team (usually pirates)
                CombatSideType sideType = otherNode.TypeData.CombatSideType;
                // A node type with no side type of its own counts as MainGovernment.
                if (sideType == CombatSideType.Unknown)
                    sideType = CombatSideType.MainGovernment;

                // A race gets only one side. A node whose race already has a side, including the
                // first AI side, reuses it and adds nothing new.
                CombatSide armadaSide = result.GetSideForRace(otherRace);
                if (armadaSide == null)
                    result.Sides.Add(armadaSide = CombatSide.Create(sideType, otherRace));

                // Every pair is first set hostile both ways and then relaxed. Same-race sides
                // become friendly both ways, and this includes armadaSide with itself. Toward a
                // side of another race, armadaSide turns neutral only when that side is the
                // player, while the player side stays hostile toward it from the first step.
                result.DoForSides((CombatSide side) =>
                {
                    armadaSide.MakeHostileTo(side);
                    side.MakeHostileTo(armadaSide);

                    if (side.Race == otherRace)
                    { //same race
                        armadaSide.MakeFriendlyTo(side);
                        side.MakeFriendlyTo(armadaSide);
                        // For a Player side type, the side visiting armadaSide ends up hostile
                        // toward it, while armadaSide stays friendly toward that side.
                        if (sideType == CombatSideType.Player)
                            side.MakeHostileTo(armadaSide); //player is a special case for the side AI
                    }
                    else
                    {  //other race
                        // Only armadaSide's view is changed here. The other side's hostility
                        // toward armadaSide, set at the start of the callback, is left as it is.
                        if (side.SideType == CombatSideType.Player)
                            armadaSide.MakeNeutralTo(side);
                        else
                            armadaSide.MakeHostileTo(side);
                    }
                });
            }
        }

        // Candidate races come from DoForRacesMeeting with a null filter, each weighted 1, and
        // draws are made without replacement, so a race is offered at most once.
        if (result.Scenario.GetData().OpportunisticAlliedSides > 0)
        {
            ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
            World.Instance.DoForRacesMeeting(null, (RaceState race) => {
                raceBag.AddItem(race.TypeData.Type, 1);
            });
            for ( int i = 0; i < result.Scenario.GetData().OpportunisticAlliedSides; i++ )
            {
                // Fewer races than requested simply ends the loop early.
                if (!raceBag.GetHasItems())
                {
                    //none left!
                    break;
                }
                RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                // A race that already has a side is skipped but still uses up one of the requested
                // draws. For example, with OpportunisticAlliedSides 2, if the first draw is
                // already present, at most one allied side is added.
                if (result.GetSideForRace( race ) == null )
                {
                    CombatSide newSide;
                    result.Sides.Add(newSide = CombatSide.Create(CombatSideType.MainGovernment, race));
                    newSide.IsOpportunisticSide = true;
                    // Opportunistic allies are made friendly only with the first AI side. Their
                    // relations to the other sides are not set here.
                    firstAISide.MakeFriendlyTo(newSide);
                    newSide.MakeFriendlyTo(firstAISide);
                }
            }
        }
        // The enemy variant repeats the draw with a fresh bag. A race already given an
        // opportunistic ally side above is skipped, so no race becomes both.
        if (result.Scenario.GetData().OpportunisticEnemySides > 0)
        {
            ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
            World.Instance.DoForRacesMeeting(null, (RaceState race) => {
                raceBag.AddItem(race.TypeData.Type, 1);
            });
            for ( int i = 0; i < result.Scenario.GetData().OpportunisticEnemySides; i++ )
            {
                if ( !raceBag.GetHasItems() )
                {
                    //none left!
                    break;
                }
                RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                // As with the allies, an existing side costs a draw without adding a side.
                if (result.GetSideForRace( race ) != null )
				{
					continue;
				}
                CombatSide newSide;
                result.Sides.Add(newSide = CombatSide.Create(CombatSideType.MainGovernment, race));
                newSide.IsOpportunisticSide = true;
                firstAISide.MakeHostileTo(newSide);
                newSide.MakeHostileTo(firstAISide);
            }
        }

        // In this scenario the contract's related race, if it has no side yet, joins as a side
        // friendly to the player and hostile to the first AI side, both ways.
        if ( result.Scenario == ScenarioType.AttackPlanetaryDefensiveArmadas )
        {
            if (result.RelatedContract.RelatedFirstRace != RaceType.None &&
                result.GetSideForRace(result.RelatedContract.RelatedFirstRace) == null)
            {
                CombatSide relatedSide;
                result.Sides.Add(
                    relatedSide = CombatSide.Create(CombatSideType.MainGovernment, result.RelatedContract.RelatedFirstRace));
                result.GetPlayerSide().MakeFriendlyTo(relatedSide);
                relatedSide.MakeFriendlyTo(result.GetPlayerSide());
                //the race has to be hostile to the planet, thus the planet's armadas
                firstAISide.MakeHostileTo(relatedSide);
                relatedSide.MakeHostileTo(firstAISide);
            }
        }

        // The contract's rule list replaces the scenario's only when it holds at least one rule.
        // An empty contract list falls back to the scenario's rules.
        List<AllegianceRule> allegianceRules = result.RelatedContract.TypeData.AllegianceRules_OverridesScenarioRules;
        if (allegianceRules.Count <= 0)
            allegianceRules = result.Scenario.GetData().AllegianceRules;
        // Each rule sets how the sides in its Source group stand towards the sides in its Target
        // group, in both directions. Both groups are read before the rule changes anything, so
        // groups defined by relations (allies, enemies) are those from before this rule.
        List<CombatSide> ruleSources = new List<CombatSide>();
        List<CombatSide> ruleTargets = new List<CombatSide>();
        // Rules run in list order, and each sets both directions for every source-target pair it
        // covers. A later rule therefore overrides an earlier one for the same pair.
        for ( int i = 0; i < allegianceRules.Count; i++ )
        {
            AllegianceRule rule = allegianceRules[i];
            ruleSources.Clear();
            ruleTargets.Clear();
            result.DoForSides( (side) => {
                if ( result.Helper_GetIsSidePartOf(side, rule.Source) )
                    ruleSources.Add(side);
                if ( result.Helper_GetIsSidePartOf(side, rule.Target) )
                    ruleTargets.Add(side);
            });
            for ( int s = 0; s < ruleSources.Count; s++ )
            {
                CombatSide source = ruleSources[s];
                for ( int t = 0; t < ruleTargets.Count; t++ )
                {
                    CombatSide target = ruleTargets[t];
                    // A side that is in both groups is never related to itself.
                    if ( source == target )
                        continue;
                    // The conditional results compare the source's relations value towards the
                    // target; a value exactly at the threshold gets the better outcome.
                    AllegianceRuleResult outcome = rule.Result;
                    // The conditional outcomes collapse to one of HOSTILE, NEUTRAL or ALLIED here.
                    // For example, with AT_LEAST_25 and a relations value of 24 the result is
                    // HOSTILE, and with 25 it is NEUTRAL.
                    switch ( outcome )
                    {
                        case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE:
                            outcome = source.GetRelationsValueWith(target) >= 0 ? AllegianceRuleResult.NEUTRAL : AllegianceRuleResult.HOSTILE;
                            break;
                        case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_25_HOSTILE_OTHERWISE:
                            outcome = source.GetRelationsValueWith(target) >= 25 ? AllegianceRuleResult.NEUTRAL : AllegianceRuleResult.HOSTILE;
                            break;
                        case AllegianceRuleResult.ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE:
                            outcome = source.GetRelationsValueWith(target) >= 25 ? AllegianceRuleResult.ALLIED : AllegianceRuleResult.NEUTRAL;
                            break;
                    }
                    switch ( outcome )
                    {
                        case AllegianceRuleResult.HOSTILE:
                            source.MakeHostileTo(target);
                            target.MakeHostileTo(source);
                            break;
                        case AllegianceRuleResult.NEUTRAL:
                            source.MakeNeutralTo(target);
                            target.MakeNeutralTo(source);
                            break;
                        case AllegianceRuleResult.ALLIED:
                            source.MakeFriendlyTo(target);
                            target.MakeFriendlyTo(source);
                            break;
                        // The exception message names the rule's original Result, not the
                        // collapsed outcome.
                        default: throw new Exception("Missing entry for AllegianceRuleResult: " + rule.Result);
                    }
                }
            }
        }
        // Flags go to every side in the rule's Target group, and the later rule for the same flag
        // wins.
        for ( int i = 0; i < result.Scenario.GetData().SideFlagRules.Count; i++ )
        {
            // Each flag rule goes through every side, so sides added later in Create get no flags
            // from these rules.
            SideFlagRule rule = result.Scenario.GetData().SideFlagRules[i];
            result.DoForSides( (side) => {
                if ( result.Helper_GetIsSidePartOf(side, rule.Target) )
                    side.ScenarioFlags[rule.Flag] = rule.Result;
            });
        }

        //now the ai side
        ZenmevelPoint aiCenter = ZenmevelPoint.ZeroZeroPoint;
        // A target of (0,0) means no start point was chosen for the player. Only the smuggling
        // case sets one, and the check near the end requires both coordinates to be positive.
        Vector2 playerStartingLocationTarget = aiCenter.ToVector2(); //allows decoy stuff like in the search combats
        // The drop-zone cases set this target, and the goodie constellations are later placed
        // around it. Otherwise they are placed around (0,0).
        ZenmevelPoint aiStartingLocationTarget = ZenmevelPoint.ZeroZeroPoint; //allows decoy stuff like in the search combats
        CombatSide secondSide = null;
        // The second side is the first entry in Sides that is neither the first AI side nor of
        // Player type. It can be null when no such side exists yet.
        for ( int i = 0; i < result.Sides.Count; i++ )
        {
            if (result.Sides[i] == firstAISide ||
                result.Sides[i].SideType == CombatSideType.Player )
                continue; //skip the first side, who will get special stuff
            secondSide = result.Sides[i];
            break;
        }

        // Reseeding here makes the scenario set pieces independent of how many draws the side
        // setup used above.
        World.Instance.CombatRandom.ReinitializeWithSeed(seed);
        switch ( result.Scenario )
        {
            case ScenarioType.RaidPirateConvoy:
            case ScenarioType.FreighterConvoy:
            case ScenarioType.Quest_FreighterDistressCall:
                {
                    int count;
                    // The distress call always spawns 20 freighters. The two convoys draw their
                    // counts from CombatRandom.
                    if (result.Scenario == ScenarioType.Quest_FreighterDistressCall)
                        count = 20;
                    else if (result.Scenario == ScenarioType.FreighterConvoy)
                        count = World.Instance.CombatRandom.NextInclus(3, 6);
                    else
                        count = World.Instance.CombatRandom.NextInclus(2, 4);
                    ShipType type = ShipType.Freighter;
                    Flock flock = firstAISide.GetNewFlock();
                    flock.Behavior = FlockBehaviorType.None;
                    // All freighters share one ring-formation flock with no behavior.
                    flock.Formation = FlockFormationType.Ring;
                    for (int i = 0; i < count; i++)
                    {
                        Ship ship = Ship.CreateNewOnServerOnly(flock, type, PilotType.None);
                        // Each freighter lands 200 to 300 from the first AI start center.
                        ship.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(
                            World.Instance.CombatRandom, 200, 300).ToVector2());
                        // Every freighter is marked as a guard and attack target. The branch below
                        // adds raw-resource boarding for FreighterConvoy and bribe-item boarding
                        // for RaidPirateConvoy, and leaves the distress call with neither.
                        ship.AIGuardTarget = true;
                        ship.AIAttackTarget = true;

                        //separate these for each scenario, so that we can have more control later
                        if (result.Scenario == ScenarioType.Quest_FreighterDistressCall)
                        {
                        }
                        else if (result.Scenario == ScenarioType.FreighterConvoy)
                            ship.PlayerMayBoardToStealRawResources = true;
                        else
                            ship.PlayerMayBoardToStealBribeItem = true;
                    }
                }
                break;
            case ScenarioType.FirstEncounter:
                break;
            case ScenarioType.DestroyPirateBase:
            case ScenarioType.CaptureCivilianOutpost:
            case ScenarioType.DestroyMilitaryOutpost:
            case ScenarioType.CaptureTechnology:
            case ScenarioType.Quest_ScientistDefection:
            case ScenarioType.Quest_AttackDetentionFacility:
            case ScenarioType.CleaningUpAFA:
                {
                    ShipType type;
                    // Cases that do not assign a count, CaptureTechnology and
                    // Quest_ScientistDefection, spawn exactly one structure.
                    int count = 1;
					int requiredDistanceBetweenEach = 0;
                    switch ( result.Scenario )
                    {
                        case ScenarioType.DestroyPirateBase:
                            type = ShipType.PirateBase;
                            count = World.Instance.CombatRandom.NextInclus(3, 5);
                            break;
                        case ScenarioType.DestroyMilitaryOutpost:
                            type = ShipType.MilitaryOutpost;
                            count = World.Instance.CombatRandom.NextInclus(3, 5);
                            break;
                        case ScenarioType.CaptureCivilianOutpost:
                            // An unexpected contract type still spawns one structure, of a random
                            // outpost type, and logs the scenario and contract type.
                            switch ( RelatedContract.TypeData.Type )
                            {
                                case ContractType.CaptureManufacturingOutpost:
                                    type = ShipType.ManufacturingOutpost;
                                    count = World.Instance.CombatRandom.NextInclus(2, 4);
                                    break;
                                case ContractType.CaptureScienceOutpost:
                                    type = ShipType.ScienceOutpost;
                                    count = World.Instance.CombatRandom.NextInclus(2, 4);
                                    break;
                                default:
                                    type = World.Instance.CombatRandom.NextBool() ? ShipType.ScienceOutpost : ShipType.ManufacturingOutpost;
                                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(result.Scenario + " - " + RelatedContract.TypeData.Type + " : unknown outpost type!", Verbosity.Displayed);
                                    break;
                            }
                            break;
                        case ScenarioType.CaptureTechnology:
                        case ScenarioType.Quest_ScientistDefection:
                            type = ShipType.OrbitalScienceLab;
                            break;
                        case ScenarioType.Quest_AttackDetentionFacility:
                            type = ShipType.DetentionFacility;
                            // This count is drawn from Configuration.PermanentRandom, not from
                            // CombatRandom.
                            count = Configuration.PermanentRandom.Next(2, 4);
                            break;
                        case ScenarioType.CleaningUpAFA:
                            type = ShipType.AFAOrbitalBarracks;
							requiredDistanceBetweenEach = 3000;
                            // A parent node that is not dockable is replaced by the node it is
                            // docked at. When that lookup gives null, the count stays at its
                            // default of 1.
                            MetaMapNode plumbTo = RelatedContract.ParentNode;
                            if (!plumbTo.TypeData.IsDockableNode)
                                plumbTo = plumbTo.GetNodeIsDockedAt(false, false);
                            if (plumbTo != null)
                                count = Mathf.FloorToInt(plumbTo.Stockpile[StockpileItemType.AntiFederationInsurgents] / 10f);
                            if (count < 1)
                                count = 1;
                            if (count > 20)
                                count = 20;
                            break;
                        default:
                            type = World.Instance.CombatRandom.NextBool() ? ShipType.ScienceOutpost : ShipType.ManufacturingOutpost;
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine(result.Scenario + " : unknown outpost type!", Verbosity.Displayed);
                            break;
                    }
					// Minimum and maximum distance are both increment, so each structure lies on a
					// ring exactly increment from the first AI start center.
					int increment = 2000;
                    for (int i = 0; i < count; i++)
                    {
						var seedingPoint = firstAIStartCenter.GetRandomPointWithinDistance(World.Instance.CombatRandom, increment, increment);
                        // Only CleaningUpAFA sets a spacing. The candidate point is rejected while
                        // any existing ship is within 3000 of it, and this includes the ring ships
                        // placed around earlier structures.
                        if ( requiredDistanceBetweenEach > 0 )
						{
							int tries = 30;
							int triesLeft = tries;
							while ( true )
							{
								bool foundCollision = false;
								result.DoForShips( (Ship otherShip) => {
									if ( seedingPoint.GetDistanceTo( otherShip.WorldLocation, false ) < requiredDistanceBetweenEach )
									{
										foundCollision = true;
									}
								});
								if (!foundCollision)
									break;
								// After 30 rejected points at one radius, the ring grows by 500
								// and the count restarts. For example, 30 failures at 2000 move
								// the search to 2500. The loop ends only when a point has no ship
								// within the spacing.
								triesLeft -= 1;
								if ( triesLeft <= 0 )
								{
									// The increment is declared outside the per-structure loop, so
									// later structures start at the radius already reached.
									increment += 500;
									triesLeft = tries;
								}
								seedingPoint = firstAIStartCenter.GetRandomPointWithinDistance(World.Instance.CombatRandom, increment, increment);
							}
						}
                        // Each structure gets its own flock with no behavior or formation.
                        Flock flock = firstAISide.GetNewFlock();
                        flock.Behavior = FlockBehaviorType.None;
                        flock.Formation = FlockFormationType.None;
                        Ship ship = Ship.CreateNewOnServerOnly(flock, type, PilotType.None);
                        ship.SetWorldLocation( seedingPoint.ToVector2() );
                        ship.AIGuardTarget = true;
                        ship.AIAttackTarget = true;
                        ConstellationStyle style = ConstellationStyle.SingleRing;
                        // Every structure gets a SingleRing constellation template placed at the
                        // structure's own position, for the first AI side and race.
                        ConstellationTemplate template = style.GetData().GenerateTemplate(ShipType.None, true);
                        template.PlaceTemplate(firstAISide, firstAIRace, PilotType.None, ship.WorldLocation.ToZenmevelPoint(), false);
                    }
                }
                break;
			case ScenarioType.RaidHydralTechnologyLab:
                {
                    // Two or three labs share one flock. Unlike the other set pieces, no guard or
                    // attack target flags are set on them.
                    int count = World.Instance.CombatRandom.NextInclus(2, 3);
                    ShipType type = ShipType.HydralTechnologyLab;
                    Flock flock = firstAISide.GetNewFlock();
                    flock.Behavior = FlockBehaviorType.None;
                    flock.Formation = FlockFormationType.None;
                    for ( int i = 0; i < count; i++ )
                    {
                        Ship ship = Ship.CreateNewOnServerOnly(flock, type, PilotType.None);
                        ship.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(
                            World.Instance.CombatRandom, 200, 300).ToVector2());
                    }
                }
                break;
            case ScenarioType.SmuggleInResistanceFighters:
                {
					// Recording the player's current position makes the final placement put the
					// player back here, provided both coordinates are positive.
					playerStartingLocationTarget = result.PlayerShip.WorldLocation;
					// The drop zone is randomSpawningRadius from CombatCenter, along the angle
					// measured from the player's position to the center. The drop zone ship itself
					// is then scattered 200 to 300 around that point.
					float angle = result.PlayerShip.WorldLocation.GetAngleToDegrees(Configuration.CombatCenter);
                    ZenmevelPoint dropPoint = Configuration.CombatCenter.GetPointAtAngleAndDistance( angle, randomSpawningRadius);
                    Vector2 unityDropPoint = dropPoint.ToVector2();
                    Ship dropPointShip = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), ShipType.DropZone, PilotType.None);
                    dropPointShip.SetWorldLocation( unityDropPoint.GetRandomPointWithinDistance
                        (World.Instance.CombatRandom, 200, 300).ToVector2() );
                    // Goodie constellations are later placed around the drop zone.
                    aiStartingLocationTarget = ZenmevelPoint.FromUnityVector2(dropPointShip.WorldLocation);
                    CombatSide troopSide = result.GetSideForRace( result.RelatedContract.RelatedFirstRace );
                    if ( troopSide == null )
                        result.Sides.Add(troopSide = CombatSide.Create(CombatSideType.MainGovernment, result.RelatedContract.RelatedFirstRace));
                    // HasNoArmada keeps the armada seeding below from giving this race any
                    // armadas.
                    troopSide.ScenarioFlags[SideScenarioFlag.HasNoArmada] = true;
                    troopSide.ScenarioFlags[SideScenarioFlag.SuppressesAllNormalAI] = true;
                    // Every relation of the troop side is first reset to neutral both ways, and
                    // then same-race sides, itself included, become friendly both ways.
                    result.DoForSides((side) =>
                    {
                            troopSide.MakeNeutralTo(side);//clear out the normal relations first
                            side.MakeNeutralTo(troopSide);//clear out the normal relations first
                            if ( side.Race == troopSide.Race )
                            {
                                troopSide.MakeFriendlyTo(side);
                                side.MakeFriendlyTo(troopSide);
                            }
                    });

                    {
                        // One flock of ten troop ships, following its leader, starts 200 to 300
                        // around the player and is ordered to move to the drop zone.
                        int count = 1;
                        int capacity = 10;
                        ShipType type = ShipType.TroopShip;
                        for ( int i = 0; i < count; i++ )
                        {
                            Flock flock = troopSide.GetNewFlock();
                            flock.Behavior = FlockBehaviorType.None;
                            flock.Formation = FlockFormationType.FollowTheLeader;
                            for ( int j = 0; j < capacity; j++ )
                            {
                                Ship ship = Ship.CreateNewOnServerOnly(flock, type, PilotType.None);
                                ship.SetWorldLocation(result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(
                                    World.Instance.CombatRandom, 200, 300).ToVector2());
                                ship.AIGuardTarget = true;
                                ship.AIAttackTarget = true;
                            }
                            flock.QueueOrder(FlockOrder.Create_Move(FlockOrderType.Move, dropPointShip.WorldLocation.ToZenmevelPoint()));
                        }
                    }
                }
                break;
            case ScenarioType.AssistOrbitalBombardment:
                {
                    // The bomber race reuses its existing side, if it has one. HasNoArmada then
                    // stops armadas from being seeded for that race.
                    CombatSide bomberSide = result.GetSideForRace( result.RelatedContract.RelatedFirstRace );
                    if ( bomberSide == null )
                        result.Sides.Add(bomberSide = CombatSide.Create(CombatSideType.MainGovernment, result.RelatedContract.RelatedFirstRace));
                    bomberSide.ScenarioFlags[SideScenarioFlag.HasNoArmada] = true;
                    // The bomber side is friendly both ways with same-race sides and neutral both
                    // ways with every other side.
                    result.DoForSides((side) =>
                    {
                            if ( side.Race == bomberSide.Race )
                            {
                                bomberSide.MakeFriendlyTo(side);
                                side.MakeFriendlyTo(bomberSide);
                            }
                            //the bombing run side isn't friendly to anything else until the player provides access to the planet they're bombing
                            else
                            {
                                bomberSide.MakeNeutralTo(side);
                                side.MakeNeutralTo(bomberSide);
                            }
                    });

                    {
                        int count = 5;
                        ShipType type = ShipType.OrbitalBomber;
                        Flock flock = bomberSide.GetNewFlock();
                        flock.Behavior = FlockBehaviorType.None;
                        flock.Formation = FlockFormationType.Ring;
                        // The move order targets the player's position and is queued before the
                        // five bombers are created in the ring flock.
                        FlockOrder order = FlockOrder.Create_Move(FlockOrderType.Move, result.PlayerShip.WorldLocation.ToZenmevelPoint());
                        flock.QueueOrder(order);
                        for ( int i = 0; i < count; i++ )
                        {
                            Ship ship = Ship.CreateNewOnServerOnly(flock, type, PilotType.None);
                            ship.SetWorldLocation(result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(
                                World.Instance.CombatRandom, 200, 300).ToVector2());
                            ship.AIGuardTarget = true;
                            ship.AIAttackTarget = true;
                        }
                    }
                }
                break;
            case ScenarioType.DeliverSpacefaringTech:
            case ScenarioType.Quest_DeliverTechnicalDocuments:
                {
                    // The drop zone belongs to the player side and sits 200 to 300 from the first
                    // AI start center. Constellations are later placed around it.
                    Ship dropPointShip = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), ShipType.DropZone, PilotType.None);
                    dropPointShip.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance
                        (World.Instance.CombatRandom, 200, 300).ToVector2());
                    aiStartingLocationTarget = ZenmevelPoint.FromUnityVector2(dropPointShip.WorldLocation);
                    ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
                    // Only races the player has not made official contact with can provide spy
                    // probes.
                    World.Instance.DoForRacesMeeting(null, (race) =>
                    {
                        if (!World.Instance.RacesPlayerHasMadeOfficialContactWith.Contains(race.TypeData.Type))
                            raceBag.AddItem(race.TypeData.Type, 1);
                    });
                    // Up to five such races each get a new side, drawn without replacement and
                    // hostile to the player both ways.
                    for ( int i = 0; i < 5; i++ )
                    {
                        if ( !raceBag.GetHasItems() )
                        {
                            //none left!
                            break;
                        }
                        RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                        CombatSide probeSide;
                        result.Sides.Add(probeSide = CombatSide.Create(CombatSideType.MainGovernment, race));
                        probeSide.MakeHostileTo(result.GetPlayerSide());
                        result.GetPlayerSide().MakeHostileTo(probeSide);

                        int minDistance = 2000;
                        int maxDistance = 9000;
                        int distanceThatDeservesNotLooking = 1500; //don't complain if the ai just happens to end up seeing you
                        // Probes per race are the difficulty's drone count times the scenario
                        // multiplier, rounded. For example, 4 × 1.5 gives 6. A product that rounds
                        // to 0 gives no probes for that race.
                        int countPerRace = Mathf.RoundToInt(World.Instance.DifficultyCombat.NumberOfSpyDronesPerRaceForDeliverSpacefaring * Scenario.GetData().SpyProbeSeedingCountMultiplier);
                        for ( int j = 0; j < countPerRace; j++ )
                        {
                            Ship probe = Ship.CreateNewOnServerOnly(probeSide.GetNewFlock(), ShipType.SpyProbe);
                            probe.Flock.Behavior = probe.Design.TypeData.StartingBehavior;
                            // Up to 50 tries keep the first spot more than 1500 from the player,
                            // between 2000 and 9000 from the first AI start center. If all 50
                            // fail, the last spot tried is kept.
                            int triesLeft = 50;
                            while (triesLeft > 0)
                            {
                                probe.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(
                                        World.Instance.CombatRandom, minDistance, maxDistance).ToVector2());
                                if ( result.PlayerShip.WorldLocation.GetDistanceTo(probe.WorldLocation, false) > distanceThatDeservesNotLooking )
                                    break;
                                triesLeft--;
                            }
                        }
                    }
                }
                break;
            case ScenarioType.AttackLocalSpyProbes:
                {
                    // Races are visited in enum order from Acutian up to, but not including,
                    // Length. Each race spawns as many probes as the contract node records for it.
                    for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
                    {
                        int count = RelatedContract.ParentNode.SpyProbesByRace[race];
                        if ( count <= 0 )
                            continue;
                        CombatSide spySide = result.GetSideForRace(race);
                        if ( spySide == null )
                        {
                            // A newly created spy side is made hostile both ways to every side
                            // present, which includes itself.
                            result.Sides.Add(spySide = CombatSide.Create(CombatSideType.MainGovernment, race));
                            result.DoForSides((otherSide) =>
                            {
                                spySide.MakeHostileTo(otherSide);
                                otherSide.MakeHostileTo(spySide);
                            });
                        }
                        // These flags are set on the side even when it is reused, for example when
                        // it is the first AI side.
                        spySide.ScenarioFlags[SideScenarioFlag.HasNoWeapon] = true;
                        spySide.ScenarioFlags[SideScenarioFlag.MakeCopiesOnGaugeDrain] = true;
                        spySide.ScenarioFlags[SideScenarioFlag.HasNoPowerLevels] = true;
                        for ( int i = 0; i < count; i++ )
                        {
                            Flock flock = spySide.GetNewFlock();
                            Ship ship = Ship.CreateNewOnServerOnly(flock, ShipType.SpyProbe);
                            ship.Flock.Behavior = ship.Design.TypeData.StartingBehavior;
                            ship.SetWorldLocation( result.PlayerShip.WorldLocation.GetRandomPointWithinDistance
                                (World.Instance.CombatRandom, 5000, 10000).ToVector2() );
                            ship.AIGuardTarget = true;
                            ship.AIAttackTarget = true;
                        }
                    }
                }
                break;
            case ScenarioType.AttackLocalSmugglers:
                {
                    // One smuggler ship spawns per smuggler in the node's stockpile, rounded down
                    // and kept between 1 and 15. For example, 0.4 gives 1 and 22.7 gives 15.
                    int count = Mathf.FloorToInt(RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers]);
                    if (count > 15)
                        count = 15;
                    if (count < 1)
                        count = 1;
                    // The smuggler side is the node owner's side when one exists, and a new
                    // Pirates side otherwise. Either way, it becomes hostile both ways to every
                    // side.
                    CombatSide smugglerSide = result.GetSideForRace(RelatedContract.ParentNode.Owner.Type);
                    if (smugglerSide == null)
                        result.Sides.Add(smugglerSide = CombatSide.Create(CombatSideType.Pirates, RelatedContract.ParentNode.Owner.Type));
                    result.DoForSides((side) =>
                    {
                        smugglerSide.MakeHostileTo(side);
                        side.MakeHostileTo(smugglerSide);
                    });
                    for ( int i = 0; i < count; i++ )
                    {
                        Flock flock = smugglerSide.GetNewFlock();
                        Ship ship = Ship.CreateNewOnServerOnly(flock, ShipType.SmugglerFreighter);
                        ship.SetWorldLocation( result.PlayerShip.WorldLocation.GetRandomPointWithinDistance
                            (World.Instance.CombatRandom, 1000, 3000).ToVector2() );
                        ship.AIGuardTarget = true;
                        ship.AIAttackTarget = true;
                    }
                }
                break;
        }

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        //after all that setup...anyway if it hasn't been set, we still want a second side for other things
        if ( secondSide == null )
        {
            secondSide = null;
            for ( int i = 0; i < result.Sides.Count; i++ )
            {
                if (result.Sides[i] == firstAISide ||
                    result.Sides[i].SideType == CombatSideType.Player )
                    continue; //skip the first side, who will get special stuff
                secondSide = result.Sides[i];
                break;
            }
        }

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        //needs to be calculated here because it needs to be separate from the seed setups that reinitialize
        int defensiveGoodieMin;
        int defensiveGoodieMax;
        int civilianGoodieMin;
        int civilianGoodieMax;
        int hydralTechProviderMin;
        int hydralTechProviderMax;
        int constellationMin;
        int constellationMax;
        // Every range below is read from the same hour-based index into the scenario's per-hour
        // arrays.
        int hourValueCurve = GetHourBasedArrayIndex(); //most of the above is encoded on a per 1hr basis
        defensiveGoodieMin = result.Scenario.GetData().DefensiveGoodiesMin[hourValueCurve];
        defensiveGoodieMax = result.Scenario.GetData().DefensiveGoodiesMax[hourValueCurve];
        civilianGoodieMin = result.Scenario.GetData().CivilianGoodiesMin[hourValueCurve];
        civilianGoodieMax = result.Scenario.GetData().CivilianGoodiesMax[hourValueCurve];
        hydralTechProviderMin = result.Scenario.GetData().HydralTechMin[hourValueCurve];
        hydralTechProviderMax = result.Scenario.GetData().HydralTechMax[hourValueCurve];
        constellationMin = result.Scenario.GetData().ConstellationMin[hourValueCurve];
        constellationMax = result.Scenario.GetData().ConstellationMax[hourValueCurve];
        // Each count is drawn from CombatRandom between its per-hour minimum and maximum.
        int defensiveGoodieMax2k = World.Instance.CombatRandom.NextInclus(defensiveGoodieMin, defensiveGoodieMax);
        int civilianGoodieMax2k = World.Instance.CombatRandom.NextInclus(civilianGoodieMin, civilianGoodieMax);
        int hydralTechProviderMax2k = World.Instance.CombatRandom.NextInclus(hydralTechProviderMin, hydralTechProviderMax);
        int constellationMax2k = World.Instance.CombatRandom.NextInclus(constellationMin, constellationMax);
        // In developer mode with the BetrayedHope expansion on, FirstEncounter always gets three
        // hydral-tech providers.
        if (Game.Instance.IsDeveloperMode &&
            World.Instance.GetIsExpansionEnabled(Expansion.BetrayedHope) &&
            Scenario == ScenarioType.FirstEncounter)
        {
            hydralTechProviderMax2k = 3;
        }
        // The goodie total is raised to at least the constellation count by adding the shortfall
        // to the defensive goodies. For example, with 7 constellations and 2 + 2 + 1 goodies,
        // defensive goes from 2 to 4, giving 8 ships for 7 constellations.
        if (constellationMax2k > (defensiveGoodieMax2k +
                                  civilianGoodieMax2k +
                                  hydralTechProviderMax2k))
        {
            defensiveGoodieMax2k += constellationMax2k - (defensiveGoodieMax2k +
                                                          civilianGoodieMax2k +
                                                          hydralTechProviderMax2k);
        }

        List<ShipType> constellationShips = new List<ShipType>();
        ZenmevelRandomDrawBag<ShipType> goodieTypeBag = new ZenmevelRandomDrawBag<ShipType>();
        // The bag is refilled on each pass from the defensive types, given the ships chosen so
        // far. When it comes back empty, fewer goodies than drawn are added.
        for ( int i = 0; i < defensiveGoodieMax2k; i++ )
        {
            Helper_PopulateGoodieBag(result, firstAIRace, constellationShips, goodieTypeBag, ShipTypeData.DefensiveGoodieTypes);
            if (!goodieTypeBag.GetHasItems())
            {
                //we've already placed every possible one
                break;
            }
            constellationShips.Add(goodieTypeBag.PickRandomItemAndReplace(World.Instance.CombatRandom));
        }
        //Now repeat it for the next set
        for ( int i = 0; i < civilianGoodieMax2k; i++ )
        {
            Helper_PopulateGoodieBag(result, firstAIRace, constellationShips, goodieTypeBag, ShipTypeData.CivilianGoodieTypes);
            if (!goodieTypeBag.GetHasItems())
            {
                //we've already placed every possible one
                break;
            }
            constellationShips.Add(goodieTypeBag.PickRandomItemAndReplace(World.Instance.CombatRandom));
        }
        //Now adding any hydral-tech-having types
        if ( hydralTechProviderMax2k > 0 )
        {
            // In developer mode, FirstEncounter adds exactly three fixed Obscura types, however
            // large the drawn hydral count is.
            if (Game.Instance.IsDeveloperMode &&
                Scenario == ScenarioType.FirstEncounter)
            {
                //if you're in developer mode testing this, you need these to
                constellationShips.Add(ShipType.ObscuraDisc);
                constellationShips.Add(ShipType.ObscuraDuo);
                constellationShips.Add(ShipType.ObscuraWing);
            }
            else
            {
                for ( int i = 0; i < hydralTechProviderMax2k; i++ )
                {
                    // Each hydral pick draws from a freshly rebuilt bag of every powerup type,
                    // with equal weight, so the same type can be picked more than once.
                    goodieTypeBag.Clear();
                    // The hydral draw covers powerup types from SpyProbe up to, but not including,
                    // Length. The order of the ShipType enum decides which types are
                    // candidates.
                    for ( ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++ )
                    {
                        if (!type.GetData().IsPowerup)
                            continue;
                        goodieTypeBag.AddItem(type, 1);
                    }

                    if (!goodieTypeBag.GetHasItems())
                    {
                        //we've already placed every possible one
                        break;
                    }
                    constellationShips.Add(goodieTypeBag.PickRandomItemAndReplace(World.Instance.CombatRandom));
                }
            }
        }

        // The list is randomized before styles are assigned by position, which decides which types
        // end up beyond constellationMax2k.
        Configuration.Randomize(constellationShips, World.Instance.CombatRandom);

        // Only styles marked MayBeRandomlySelected can be drawn, each with weight 1, and draws
        // replace, so styles repeat.
        ZenmevelRandomDrawBag<ConstellationStyle> constellationStyleBag = new ZenmevelRandomDrawBag<ConstellationStyle>();
        for ( ConstellationStyle style = ConstellationStyle.SingleRing; style < ConstellationStyle.Length; style++ )
        {
            if (!style.GetData().MayBeRandomlySelected)
                continue;
            constellationStyleBag.AddItem(style, 1);
        }
        //Now the ships
        List<ConstellationTemplate> constellations = new List<ConstellationTemplate>();
        for ( int i = 0; i < constellationShips.Count; i++ )
        {
            ConstellationStyle style;
            // Positions from constellationMax2k onward get the Empty style. For example, with 8
            // goodie ships and a constellation count of 7, only the eighth ship floats free.
            if ( i >= constellationMax2k )
                style = ConstellationStyle.Empty; //that ship is just supposed to be a free-floater
            else
                style = constellationStyleBag.PickRandomItemAndReplace(World.Instance.CombatRandom);
            constellations.Add(style.GetData().GenerateTemplate(constellationShips[i], false));
        }
        //Now place the constellations
        CombatSide constellationSide = firstAISide;
        RaceType constellationRace = firstAIRace;
        // When the scenario gives the constellations to the second side and there is none, no
        // constellations are placed at all.
        if ( Scenario.GetData().SecondSideHasTheConstellations )
        {
            constellationSide = secondSide;
            if ( constellationSide != null )
                constellationRace = constellationSide.Race;
        }
        if ( constellationSide != null )
        {
            for ( int i = 0; i < constellations.Count; i++ )
                constellations[i].PlaceTemplate(constellationSide, constellationRace, PilotType.None, aiStartingLocationTarget, true);
        }

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        // Scenarios with alternate enemy types spawn those ships instead of the node armadas. That
        // branch also skips SetupMissions and the splinter-faction and planetary extras in the
        // other branch.
        if (result.Scenario.GetData().AlternateEnemyShipTypes.GetHasItems())
        {
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);
            hourValueCurve = GetHourBasedArrayIndex();
            int countMin = result.Scenario.GetData().AlternateShipsToSeedMin[hourValueCurve];
            int countMax = result.Scenario.GetData().AlternateShipsToSeedMax[hourValueCurve];
            // The count comes from the scenario's per-hour minimum and maximum. Each ship's type
            // is drawn with replacement, and each ship gets its own flock 1000 to 2000 from the
            // first AI start center.
            int count = World.Instance.CombatRandom.NextInclus(countMin, countMax);
            for (int i = 0; i < count; i++)
            {
                Ship ship = Ship.CreateNewOnServerOnly(firstAISide.GetNewFlock(),
                    result.Scenario.GetData().AlternateEnemyShipTypes.PickRandomItemAndReplace(World.Instance.CombatRandom));
                ship.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(
                    World.Instance.CombatRandom, 1000, 2000).ToVector2());
                // Outpost-category ships keep their flock's behavior. Other ships become Attackers
                // unless their type names a starting behavior of its own.
                if (!ship.Design.TypeData.IsOutpostCategory)
                {
                    ship.Flock.Behavior = FlockBehaviorType.Attacker;
                    if (ship.Design.TypeData.StartingBehavior != FlockBehaviorType.None)
                        ship.Flock.Behavior = ship.Design.TypeData.StartingBehavior;
                }
            }
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);
        }
        else
        {

            //Now the main first AI armada/base defenses
            List<Armada> results = new List<Armada>();
            // Index -1 stands for the contract's own node. Indexes 0 and up are the other involved
            // nodes.
            int otherInvolvedNodesCount = 0;
            if (OtherInvolvedNodes != null)
                otherInvolvedNodesCount = OtherInvolvedNodes.Count;
            for (int otherNodeIndex = -1; otherNodeIndex < otherInvolvedNodesCount; otherNodeIndex++)
            {
                MetaMapNode baseNode;
                if (otherNodeIndex == -1)
                {
                    baseNode = result.RelatedContract.ParentNode;
                }
                else
                {
                    baseNode = OtherInvolvedNodes[otherNodeIndex];
                    // The other nodes are skipped when the scenario forbids extra sides.
                    if (result.Scenario.GetData().PreventsSidesAfterTheFirst)
                        continue;
                    // The node's ID is recorded before the side checks, so it is kept even when no
                    // armada is seeded for it.
                    result.OtherInvolvedNodeIDs.Add(OtherInvolvedNodes[otherNodeIndex].PrimaryKeyID);
                }
                CombatSide defenseSide = result.GetSideForRace(baseNode.Owner.Type);
                if (defenseSide == null)
                    continue;
                // A race with no side, or a side flagged HasNoArmada, gets no armadas from this
                // node.
                if (defenseSide.ScenarioFlags[SideScenarioFlag.HasNoArmada])
                    continue; //the side for this race doesn't want any armadas at all

                // The default is one armada per node. 99 stands for every defense armada the node
                // has, because of the clamp below. The contract type is checked first, and only
                // contract types not listed fall through to the scenario switch.
                int armadasForThisAI = 1;
                //Handle Planetary Defensive Armadas, but only for the primary one
                switch (result.RelatedContract.TypeData.Type)
                {
                    case ContractType.AttackScienceOutpostDefensiveArmadas:
                    case ContractType.AttackManufacturingOutpostDefensiveArmadas:
                    case ContractType.AttackMilitaryOutpostArmadas:
                        armadasForThisAI = 99;
                        break;
                    case ContractType.DefendPlanetFromSplinterFaction:
                        if (otherNodeIndex == -1)
                            armadasForThisAI = 3;
                        break;
                    case ContractType.HelpInvaderArmadasWithAttack:
                    case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
                    case ContractType.HoldOffOverwhelmingAttack:
                    case ContractType.DefendOutpost:
                    case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
                        armadasForThisAI = 99;
                        break;
                    case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
                    case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
                        armadasForThisAI = 2;
                        break;
                    case ContractType.Quest_ExamineHydralTechToGainNewTech:
                    case ContractType.Quest_SpacefaringThroughDestruction:
                        // Several quest cases set a value only for other involved nodes, so the
                        // contract's own node keeps the default of one.
                        if (otherNodeIndex != -1)
                            armadasForThisAI = 1;
                        break;
                    case ContractType.Quest_TransferRCI_Economic:
                    case ContractType.Quest_TransferRCI_Medical:
                    case ContractType.Quest_TransferRCI_Environmental:
                    case ContractType.Quest_TransferRCI_PublicOrder:
                        if (otherNodeIndex != -1)
                            armadasForThisAI = 2;
                        break;
                    case ContractType.Quest_JointBombingRun:
                    case ContractType.Quest_JointGroundInvasion:
                        if (otherNodeIndex != -1)
                            armadasForThisAI = 2;
                        break;
                    default:
                        // Here the scenario decides. For RaidPirateConvoy, the contract node sends
                        // all of its armadas and each other node sends two.
                        switch ( result.Scenario )
                        {
                            case ScenarioType.AttackPlanetaryDefensiveArmadas:
                            case ScenarioType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                                armadasForThisAI = 99;
                                break;
                            case ScenarioType.RaidPirateConvoy: //freighter convoys get both their own armada and all the base armadas
                                if ( otherNodeIndex == -1 )
                                    armadasForThisAI = 99;
                                else
                                    armadasForThisAI = 2;
                                break;
                            case ScenarioType.ApproachingPirateBase:    //just get their armada
                                armadasForThisAI = 2;
                                break;
                            case ScenarioType.Quest_FreighterDistressCall:
                                armadasForThisAI = 99;
                                break;
                            case ScenarioType.Quest_ScientistDefection: //pirates, of course
                                armadasForThisAI = 3;
                                break;
                            case ScenarioType.Quest_AttackDetentionFacility:
                                armadasForThisAI = 5;
                                break;
        					case ScenarioType.AssistOrbitalBombardment:
        						if (otherNodeIndex == -1)
                                    armadasForThisAI = 5;
        						break;
                        }
                        break;
                }

                // The first four other nodes are shifted 4000 from the first AI start center. The
                // contract's own node, and any other node from index 4 on, keep the unshifted
                // center.
                ZenmevelPoint nodeStartCenter = firstAIStartCenter;
                switch (otherNodeIndex)
                {
                    case 0: nodeStartCenter.Y += 4000; break;
                    case 1: nodeStartCenter.X -= 4000; break;
                    case 2: nodeStartCenter.X += 4000; break;
                    case 3: nodeStartCenter.X -= 4000; break;
                }
                // The requested count is limited to the node's defense armadas. For example, 99
                // with 4 armadas gives 4, and a node with none seeds none.
                if (armadasForThisAI > baseNode.DefenseArmadas.Count)
                    armadasForThisAI = baseNode.DefenseArmadas.Count;
                // For the contract's node, the loop starts at -1 when the first AI armada is null
                // or not one of the node's defense armadas. That extra pass uses firstAIArmada,
                // and the node's strongest armadas follow.
                for ( int i = (otherNodeIndex == -1 && (firstAIArmada == null || !baseNode.DefenseArmadas.Contains( firstAIArmada ))) ? -1 : 0;
                      i < armadasForThisAI; i++ )
                {
                    // Each armada index has its own seed. For example, i = -1 uses seed, i = 0
                    // uses seed + 1 and i = 1 uses seed + 2. The offsets restart for each node, so
                    // the first armada of every node uses seed + 1.
                    World.Instance.CombatRandom.ReinitializeWithSeed(seed + (i+1));//skip the first index, it's the seed
                    Armada armada;
                    if ( otherNodeIndex == -1 && i == -1 )
                        armada = firstAIArmada;//if we fought them and won, make sure that armada is on top
                    else
                        armada = baseNode.GetStrongestDefenseArmadaNotIn(results);
                    PilotType pilot = PilotTypeData.GetRandomPilotTypeForRace(defenseSide.Race);
                    result.SeedArmada(nodeStartCenter, armada, defenseSide, defenseSide.Race, pilot, true);
                    results.Add(armada);
                }
            }

			// Missions are set up after the node armadas are seeded and before the extra pirate or
			// planetary armadas below.
			result.DoForSides( (side) => {
				side.SetupMissions();
			} );
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);

            //have to handle these guys after, since they spawn fewer ships than the defenders
            switch ( result.RelatedContract.TypeData.Type )
            {
                // Candidate pirate races are piratical, spacefaring and not the owner of the
                // contract's planet. When there is no candidate, no pirates are added.
                case ContractType.DefendPlanetFromSplinterFaction:
                    {
                        ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
                        for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
                        {
                            if (race.GetData().IsNotPiratical)
                            {
                                continue;
                            }
                            if ( race.GetData().State.IsNotSpacefaring )
                            {
                                //Ally cannot raid without a navy
                                continue;
                            }
                            if ( race == result.RelatedContract.ParentNode.Owner.Type )
                            {
                                //Ally cannot pirate off its own planet
                                continue;
                            }
                            raceBag.AddItem( race, 1 );
                        }
                        if ( !raceBag.GetHasItems() )
                            break;
                        ZenmevelRandomDrawBag<RaceType> pirateBag = new ZenmevelRandomDrawBag<RaceType>();
                        pirateBag.CopyFrom( raceBag );
                        List<CombatSide> seenSides = new List<CombatSide>();
                        // Six pirate armadas are seeded, drawing races without replacement and
                        // refilling the bag when it runs empty. With two candidates A and B, the
                        // races cycle through both before either repeats.
                        for ( int i = 0; i < 6; i++ )
                        {
                            if ( !pirateBag.GetHasItems() )
                                pirateBag.CopyFrom( raceBag );
                            RaceType race = pirateBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                            CombatSide side = result.GetSideForRace(race);
                            if ( side == null )
                                result.Sides.Add(side = CombatSide.Create(CombatSideType.Pirates, race));
                            if (!seenSides.Contains(side))
                                seenSides.Add(side);
                            side.ScenarioFlags[SideScenarioFlag.UsesPirateShips] = true;
                            // Pirate power is three quarters of the race's average base armada
                            // power, using integer division, with a floor of 10. For example, an
                            // average of 12 gives 9 and then 10, and an average of 40 gives 30.
                            int power = race.GetData().State.GetAverageBaseArmadaPower() * 3 / 4;
                            if (power < 10)
                                power = 10;
                            ZenmevelPoint loc = firstAIStartCenter.GetRandomPointWithinDistance( World.Instance.CombatRandom, 5000, 7000);
                            PilotType pilot = PilotTypeData.GetRandomPilotTypeForRace(side.Race);
                            Armada armada = World.Instance.CreateNewPirateArmada(power);
                            result.SeedArmada(loc, armada, side, side.Race, pilot, true);
                        }
                        // seenSides keeps the order in which sides were first drawn, so index 2 is
                        // the third distinct pirate race.
                        for ( int i = 0; i < seenSides.Count; i++ )
                        {
                            CombatSide side = seenSides[i];
                            // With a 10% roll, the third pirate side becomes hostile both ways to
                            // every other side. Its relation with the first AI side is written in
                            // both branches of the callback, so the order in which DoForSides
                            // visits the two sides decides the final state.
                            if ( i == 2 && World.Instance.CombatRandom.Next(0,100) < 10 )
                            {
                                //Have a chance the MGs fight each other
                                result.DoForSides( (otherSide) => {
                                    if ( otherSide == side )
                                    {
                                        otherSide.MakeHostileTo(firstAISide);
                                        firstAISide.MakeHostileTo(otherSide);
                                    }
                                    else if ( otherSide == firstAISide )
                                    {
                                        otherSide.MakeNeutralTo(side);
                                        side.MakeNeutralTo(otherSide);
                                    }
                                    else
                                    {
                                        otherSide.MakeHostileTo(side);
                                        side.MakeHostileTo(otherSide);
                                    }
                                } );
                            }
                            else
                            {
                                // Every other pirate side is neutral both ways to every side,
                                // itself included.
                                result.DoForSides( (otherSide) => {
                                    otherSide.MakeNeutralTo(side);
                                    side.MakeNeutralTo(otherSide);
                                } );
                            }
                        }
                    }
                    break;
                default:
                    //use the additional sides for pirates
                    switch (result.Scenario)
                    {
                        // Only when the related race already has a side does each node met add one
                        // armada to that side at the first AI start center.
                        case ScenarioType.AttackPlanetaryDefensiveArmadas:
                            if (result.RelatedContract.RelatedFirstRace == RaceType.None)
                                break;
                            CombatSide defenseSide = result.GetSideForRace(result.RelatedContract.RelatedFirstRace);
                            if (defenseSide == null)
                                break;
                            int armadasToSpawn = 1;
                            // From each node, its strongest defense armada is used. When that is
                            // the contract's first AI armada, the second strongest is used if it
                            // exists, and otherwise the strongest is kept.
                            World.Instance.DoForNodesMeeting(null, (instance) =>  {
                                Armada armada = instance.GetStrongestDefenseArmada();
                                if (armada == RelatedContract.GetFirstAISideArmada())
                                {
                                    armada = instance.GetSecondStrongestDefenseArmada();
                                    if (armada == null)
                                        armada = instance.GetStrongestDefenseArmada();
                                    if (instance.GetSecondStrongestDefenseArmada() != null)
                                     armada = instance.GetSecondStrongestDefenseArmada();
                                }
                                if (armada == null)
                                    return;
                                result.SeedArmada(firstAIStartCenter, armada, defenseSide, defenseSide.Race,
                                    PilotTypeData.GetRandomPilotTypeForRace(defenseSide.Race), true);
                                armadasToSpawn--;
                            });
                            break;
                    }
                    break;
            }
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);
        }

        // Reseeding here makes the roaming-flagship draws independent of which branch ran above.
        World.Instance.CombatRandom.ReinitializeWithSeed(seed);


        //ROAMING FLAGSHIPS
        List<Ship> stoogingFlagships = new List<Ship>();
        // A flock counts as a roaming flagship when its first ship's type starts with
        // StoogeAround. Every flock is expected to hold a ship at index 0.
        result.DoForFlocks( (fl) => {
            if ( fl.Ships[0].Design.TypeData.StartingBehavior == FlockBehaviorType.StoogeAround )
                stoogingFlagships.Add(fl.Ships[0]);
        } );
        Vector2 averageLocationOfOtherFlocks = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        int flockCount = 0;
        // The average is taken over the first ships of all flocks, including the player's flock
        // and the drop zone flocks.
        result.DoForFlocks( (fl) => {
            flockCount += 1;
            averageLocationOfOtherFlocks += fl.Ships[0].WorldLocation;
        } );
        // With no flocks, the center falls back to CombatCenter, and the count is set to 1 so the
        // division below leaves it unchanged.
        if ( flockCount <= 0 )
        {
            flockCount = 1;
            averageLocationOfOtherFlocks = Configuration.CombatCenter.ToVector2();
        }
        // For example, first ships at (0,0), (300,0) and (600,300) give an average of (300,100).
        averageLocationOfOtherFlocks.x /= flockCount;
        averageLocationOfOtherFlocks.y /= flockCount;
        // 72 points, one every 5 degrees, lie 2000 from the average. They are kept on the
        // encounter in RoamingFlagshipStoogingPoints.
        for ( int angle = 0; angle < 360; angle += 5 )
            result.RoamingFlagshipStoogingPoints.Add(averageLocationOfOtherFlocks.ToZenmevelPoint().GetPointAtAngleAndDistance(angle, 2000));

        ZenmevelRandomDrawBag<ZenmevelPoint> roamingFlagshipStoogeBag = new ZenmevelRandomDrawBag<ZenmevelPoint>();

        for ( int i = 0; i < stoogingFlagships.Count; i++ )
        {
            Ship ship = stoogingFlagships[i];
            // The bag is refilled only when it is empty, so the first 72 flagships each get a
            // different direction.
            if ( !roamingFlagshipStoogeBag.GetHasItems() )
            {
                for ( int j = 0; j < result.RoamingFlagshipStoogingPoints.Count; j++ )
                    roamingFlagshipStoogeBag.AddItem(result.RoamingFlagshipStoogingPoints[j], 1
                        );
            }
            ZenmevelPoint pointToTarget = roamingFlagshipStoogeBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
            // The drawn point supplies only a direction. The flagship is placed along that angle
            // from the average, at a distance the scenario sets.
            float angleToMain = averageLocationOfOtherFlocks.GetAngleToDegrees(pointToTarget);
            int distance;
            // Without constellations, the distance depends on the flagship's stance toward the
            // player. With constellations, it depends on the stance toward the constellation side.
            if ( result.Constellations.Count <= 0 )
            {
                if (ship.Side.GetIsFriendlyTowardsPlayer())
                    distance = result.Scenario.GetData().StoogingFlagshipDistanceWhenNoConstellations_FriendToPlayer;
                else
                    distance = result.Scenario.GetData().StoogingFlagshipDistanceWhenNoConstellations_EnemyToPlayer;
            }
            else
            {
                if (ship.Side.GetIsFriendlyTowardsConstellationSide())
                    distance = result.Scenario.GetData().StoogingFlagshipDistanceWhenConstellations_FriendToConstellationSide;
                else
                    distance = result.Scenario.GetData().StoogingFlagshipDistanceWhenConstellations_EnemyToConstellationSide;
            }
            ship.SetWorldLocation(averageLocationOfOtherFlocks.GetPointAtAngleAndDistance(angleToMain, distance).ToVector2());
            ship.Flock.Behavior = FlockBehaviorType.StoogeAround;
        }

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        //Let's make sure everybody fits.
        ShipCollisionStarter collisionStarter = new ShipCollisionStarter();
        // Ships that overlap are moved apart. The search widens by 500 after every 10 failed
        // attempts, with 99999 as the limit passed to IsColliding.
        collisionStarter.collisionAttemptsPerRadiusIncrease = 10;
        collisionStarter.radiusIncreaseEachTime = 500;
        result.DoForShips((ship) =>
        {
            ship.IsColliding(collisionStarter, false, 99999);
        });
        // Only a stored target with both coordinates positive is used. The default (0,0), or a
        // point with a coordinate of 0 or less, falls through to the search below.
        if ( playerStartingLocationTarget.x > 0 && playerStartingLocationTarget.y > 0 )
        {
            result.PlayerShip.SetWorldLocation(playerStartingLocationTarget); //the decoys ones start on top of other ships
        }
        else
        {
            SeedingPointFinder seedingFinder = new SeedingPointFinder();
            World.Instance.CombatRandom.ReinitializeWithSeed(seed);
            seedingFinder.alliedOrNeutralNonInvisibleSpawners = new List<Ship>();
            seedingFinder.enemyNonInvisibleSpawners = new List<Ship>();
            // When the scenario forbids spawning near other ships, both lists stay empty and the
            // search starts at the constellation step.
            if ( result.Scenario.GetData().IsAllowedToSpawnNearAlliesOrEnemies )
            {
                result.DoForShips((ship) =>
                {
                    if (ship.Side.GetIsFriendlyTowardsPlayer())
                        seedingFinder.alliedOrNeutralNonInvisibleSpawners.Add(ship);
                    else if (ship.Side.GetIsHostileTowardsPlayer())
                        seedingFinder.enemyNonInvisibleSpawners.Add(ship);
                });
            }
            seedingFinder.hasSeededAlready = false;
            // Allied ships are tried first, in random order, with up to 100 candidate points
            // around each ship.
            if (seedingFinder.alliedOrNeutralNonInvisibleSpawners.Count > 0)
            {
                Configuration.Randomize(seedingFinder.alliedOrNeutralNonInvisibleSpawners, World.Instance.CombatRandom);
                Ship referenceShip = null;
                for (int i = 0; i < seedingFinder.alliedOrNeutralNonInvisibleSpawners.Count; i++)
                {
                    referenceShip = seedingFinder.alliedOrNeutralNonInvisibleSpawners[i];
                    int triesLeft = 100;
                    while (triesLeft > 0 &&
                           !seedingFinder.hasSeededAlready)
                    {
                        var seedLogic = new TryToGetGoodSeedPoint();
                        seedLogic.seedingFinder = seedingFinder;
                        seedLogic.result = result;
                        // A candidate lies 560 to 620 from the reference ship, at a random
                        // whole-degree angle.
                        seedLogic.seedPoint = Mat.GetPointFromCircleCenterV(referenceShip.WorldLocation,
                            World.Instance.CombatRandom.Next(560, 620),
                            World.Instance.CombatRandom.Next(0, 360));
                        seedLogic.hasHadCollision = false;
                        result.DoForShips(seedLogic.Part1);
                        if (!seedLogic.hasHadCollision)
                        {
                            seedingFinder.hasSeededAlready = true;
                            result.PlayerShip.SetWorldLocation(seedLogic.seedPoint);
                        }
                        triesLeft--;
                    }
                    if (seedingFinder.hasSeededAlready)
                        break;
                }
            }
            // Enemy ships are tried only if no allied point worked, and at a wider ring of 860 to
            // 1220.
            if ( !seedingFinder.hasSeededAlready && seedingFinder.enemyNonInvisibleSpawners.Count > 0 )
            {
                Configuration.Randomize(seedingFinder.enemyNonInvisibleSpawners, World.Instance.CombatRandom);
                Ship referenceShip = null;
                for ( int i = 0; i < seedingFinder.enemyNonInvisibleSpawners.Count; i++ )
                {
                    referenceShip = seedingFinder.enemyNonInvisibleSpawners[i];
                    int triesLeft = 100;
                    while ( triesLeft > 0 &&
                            !seedingFinder.hasSeededAlready )
                    {
                        var seedLogic = new TryToGetGoodSeedPoint2();
                        seedLogic.seedingFinder = seedingFinder;
                        seedLogic.result = result;
                        seedLogic.seedPoint = Mat.GetPointFromCircleCenterV(referenceShip.WorldLocation,
                            World.Instance.CombatRandom.Next(860, 1220),
                            World.Instance.CombatRandom.Next(0, 360));
                        seedLogic.hasHadCollision = false;
                        result.DoForShips(seedLogic.Part1);
                        if (!seedLogic.hasHadCollision)
                        {
                            seedingFinder.hasSeededAlready = true;
                            result.PlayerShip.SetWorldLocation(seedLogic.seedPoint);
                        }
                        triesLeft--;
                    }
                    if (seedingFinder.hasSeededAlready)
                        break;
                }
            }
            if (seedingFinder.hasSeededAlready)
            {
                //no more - do nothing!
            }
            else if (result.Constellations.Count > 0)
            {
                // The search starts around the first constellation's center, at the largest radius
                // of all constellations, so the first point clears the biggest one.
                TryToGetGoodSeedPoint3 seedLogic = new TryToGetGoodSeedPoint3();
                ZenmevelPoint pointalyze = result.Constellations[0].CentralPoint;
                int radiusy = 0;
                for (int c3 = 0; c3 < result.Constellations.Count; c3++)
                {
                    if (radiusy < result.Constellations[c3].OverallRadius)
                        radiusy = result.Constellations[c3].OverallRadius;
                }
                seedLogic.seedPoint = pointalyze.GetRandomPointWithinDistance(World.Instance.CombatRandom, radiusy, radiusy).ToVector2();
                // Each rejected point widens the radius by 5. For example, a start of 1200 reaches
                // 1700 after 100 rejections. After 10000 tries, the last point is used even if it
                // was rejected.
                for (int c2 = 0; c2 < 10000; c2++)
                {
                    var seedLogic2 = new TryToGetGoodSeedPoint4();
                    seedLogic2.seedLogic = seedLogic;
                    seedLogic2.seedingFinder = seedingFinder;
                    seedLogic2.result = result;
                    seedLogic2.hasHadCollision = false;
                    for (int c = 0; c < result.Constellations.Count; c++)
                    {
                        Constellation constellation = result.Constellations[c];
                        // A point inside any constellation's radius is rejected before the ships
                        // are checked.
                        if (!(seedLogic.seedPoint.GetDistanceTo(constellation.CentralPoint, false) < constellation.OverallRadius))
                            continue;
                        seedLogic2.hasHadCollision = true;
                        break;
                    }
                    if (!seedLogic2.hasHadCollision)
                    {
                        result.DoForShips(seedLogic2.Part1);
                        if (!seedLogic2.hasHadCollision)
                            break;
                    }
                    radiusy += 5;
                    seedLogic.seedPoint = pointalyze.GetRandomPointWithinDistance(World.Instance.CombatRandom, radiusy, radiusy).ToVector2();
                }
                result.PlayerShip.SetWorldLocation(seedLogic.seedPoint);
            }
            else
            {
                TryToGetGoodSeedPoint5 seedLogic = new TryToGetGoodSeedPoint5();
                // The last fallback searches around the average position of the non-player ships,
                // starting at their overall radius.
                result.GetAverageLocationAndOverallRadiusOfNonPlayerShips(out int overallRadius, out Vector2 averageCenter);
                seedLogic.seedPoint = ZenmevelPoint.ZeroZeroPoint.ToVector2(); //with intent to have this not be the player's point itself
                for (int c = 0; c < 10000; c++)
                {
                    var seedLogic2 = new TryToGetGoodSeedPoint6();
                    seedLogic2.seedLogic = seedLogic;
                    seedLogic2.seedingFinder = seedingFinder;
                    seedLogic2.result = result;
                    seedLogic.seedPoint = averageCenter.GetRandomPointWithinDistance(World.Instance.CombatRandom, overallRadius, overallRadius).ToVector2();
                    seedLogic2.hasHadCollision = false;
                    result.DoForShips(seedLogic2.Part1);
                    // Only a collision widens the radius. A point clear of ships but without both
                    // coordinates positive is retried at the same radius, and after 10000 tries
                    // the last point is used.
                    if (seedLogic2.hasHadCollision)
                        overallRadius += 5;
                    else if (seedLogic.seedPoint.x > 0 && seedLogic.seedPoint.y > 0)
                        break;
                }
                result.PlayerShip.SetWorldLocation(seedLogic.seedPoint);
            }
        }

        // Ships are collected during the pass and removed after it, so the ship collection is not
        // changed while DoForShips walks it. The player ship is never removed.
        var prioritizeWindupSeconds = new PrioritizeWindupSeconds();
        prioritizeWindupSeconds.shipsToRemove = new List<Ship>();
        result.DoForShips(prioritizeWindupSeconds.Part1);
        for (int i = 0; i < prioritizeWindupSeconds.shipsToRemove.Count; i++)
            prioritizeWindupSeconds.shipsToRemove[i].RemoveFromGame();

        // Ships outside the partitioned area are removed after the player is placed, and before
        // targeting starts.
        var makeSureNoShipHe = new MakeSureNoShipHe();
        makeSureNoShipHe.shipsToRemove = new List<Ship>();
        result.DoForShips(makeSureNoShipHe.Part1);
        for (int i = 0; i < makeSureNoShipHe.shipsToRemove.Count; i++)
            makeSureNoShipHe.shipsToRemove[i].RemoveFromGame();

        // Targeting starts only after the removals, so no ship starts out targeting a removed
        // ship.
        result.DoForShips( (ship) => {
            ship.InitializeTargeting();
        } );

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        // Squadrons deploy at once only for ships that have squadrons and whose type deploys them
        // instantly.
        result.DoForShips( (ship) =>
        {
            if (ship.Squadrons.Count <= 0)
                return;
            if (!ship.Design.TypeData.InstantlyDeploysSquadrons)
                return;
            ship.DeploySquadrons();
        } );

        // The start radius is 2800 for protection missions and 0 for other scenarios. In
        // DefendFromHydralTech, Defensive flocks use 3800 instead.
        result.OverallRadiusAtStart = 0;
        if (result.Scenario.GetData().IsProtecctionMission)
            result.OverallRadiusAtStart = 2800;
        result.DoForShips( (ship) => {
            if ( ship.Flock == null )
                return;
            int radiusForThisShip = result.OverallRadiusAtStart;
            switch (result.Scenario)
            {
                case ScenarioType.DefendFromHydralTech:
                    if (ship.Flock.Behavior == FlockBehaviorType.Defensive)
                        radiusForThisShip = 3800;
                    break;
            }
            if ( ship.Flock.Behavior == FlockBehaviorType.Defensive )
            {
                // A Defensive flock guards its closest non-ally and is moved out to 850 plus the
                // radius around that target. For example, 850 + 2800 gives 3650 on a protection
                // mission.
                ship.Flock.SetTargetToGuardToClosestNonAlly();
                if ( ship.TargetToGuard != null )
                    ship.Flock.SertForwardBySizeToRadius(ship.TargetToGuard.WorldLocation, 850 + radiusForThisShip, false, false);
            }
            else if ( ship.Flock.Behavior == FlockBehaviorType.StoogeAround )
            {
                // A StoogeAround flock guards itself, so its reference point is its own position.
                ship.Flock.SetTargetToGuardToSelf();
                ship.Flock.SertForwardBySizeToRadius(ship.WorldLocation, radiusForThisShip, false, false);
            }
            else if ( ship.Side.GetIsHostileTowardsPlayer() )
                ship.Flock.SertForwardBySizeToRadius(ship.WorldLocation, radiusForThisShip, false, true);
        } );

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);
        // Asteroid and ice chunk counts come from the location. Each piece's type is drawn
        // uniformly from its list with CombatRandom.
        for ( int i = 0; i < Location.GetData().Asteroids; i++ )
        {
            DebrisTypeData type = DebrisTypeData.Asteroids[World.Instance.CombatRandom.Next(0, DebrisTypeData.Asteroids.Count)];
            result.Helper_SeedDebris(type, true);
        }
        for ( int i = 0; i < Location.GetData().IceChunks; i++ )
        {
            DebrisTypeData type = DebrisTypeData.IceChunks[World.Instance.CombatRandom.Next(0, DebrisTypeData.IceChunks.Count)];
            result.Helper_SeedDebris(type, true);
        }
        // IceChunkLevel counts every ice chunk in DebrisObjects after seeding.
        result.IceChunkLevel = 0;
        for ( int i = 0; i < result.DebrisObjects.Count; i++ )
            if ( result.DebrisObjects[i].TypeData.IsIceChunk )
                result.IceChunkLevel++;

        World.Instance.CombatRandom.ReinitializeWithSeed(seed);

        // Beginning-of-combat logic runs before the final reseed, and the background and images
        // are loaded last.
        result.DoBeginningOfCombatLogic();
        World.Instance.CombatRandom.ReinitializeWithSeed(seed);
        result.SetBackgroundImage();
        result.PreloadAllImages();
    }

    #region Holders for the locals shared by Create's passes
    /// <summary>
    /// How overlapping ships are pushed apart at the start (see Ship.IsColliding).
    /// </summary>
    public class ShipCollisionStarter
    {
        /// <summary>
        /// The number of placement attempts at one radius before the radius grows.
        /// </summary>
        public int collisionAttemptsPerRadiusIncrease;
        /// <summary>
        /// How much the search radius grows after those attempts fail.
        /// </summary>
        public int radiusIncreaseEachTime;
    }
    /// <summary>
    /// The ships the player may start next to, and whether the player has been placed yet.
    /// </summary>
    private class SeedingPointFinder
    {
        public List<Ship> alliedOrNeutralNonInvisibleSpawners;
        public List<Ship> enemyNonInvisibleSpawners;
        /// <summary>
        /// Once true, the allied and enemy loops stop, and the constellation and average-position
        /// searches are skipped.
        /// </summary>
        public bool hasSeededAlready;
    }
    /// <summary>
    /// One candidate start point for the player next to an allied or neutral ship. Part1 runs for
    /// every ship and records whether the point is too close to it.
    /// </summary>
    private class TryToGetGoodSeedPoint
    {
        public SeedingPointFinder seedingFinder;
        public CombatEncounter result;
        public Vector2 seedPoint;
        public bool hasHadCollision;
        public void Part1(Ship ship)
        {
            // After the first ship that is too close, the rest of the pass is skipped, so the flag
            // reports whether any ship was too close.
            if (hasHadCollision)
                return;
            hasHadCollision = result.Helper_GetIsPlayerSeedPointTooCloseTo(seedingFinder, seedPoint, ship);
        }
    }
    /// <summary>
    /// The same as TryToGetGoodSeedPoint, for a point next to an enemy ship.
    /// </summary>
    private class TryToGetGoodSeedPoint2 : TryToGetGoodSeedPoint
    {
    }
    /// <summary>
    /// The start point being searched for around the constellations.
    /// </summary>
    private class TryToGetGoodSeedPoint3
    {
        public Vector2 seedPoint;
    }
    /// <summary>
    /// One try of the constellation search: Part1 records whether seedLogic's point is too close
    /// to a ship.
    /// </summary>
    private class TryToGetGoodSeedPoint4
    {
        public TryToGetGoodSeedPoint3 seedLogic;
        public SeedingPointFinder seedingFinder;
        public CombatEncounter result;
        public bool hasHadCollision;
        public void Part1(Ship ship)
        {
            if (hasHadCollision)
                return;
            hasHadCollision = result.Helper_GetIsPlayerSeedPointTooCloseTo(seedingFinder, seedLogic.seedPoint, ship);
        }
    }
    /// <summary>
    /// The start point being searched for around the average position of the other ships.
    /// </summary>
    private class TryToGetGoodSeedPoint5 : TryToGetGoodSeedPoint3
    {
    }
    /// <summary>
    /// One try of the search around the other ships: Part1 records whether seedLogic's point is
    /// too close to a ship.
    /// </summary>
    private class TryToGetGoodSeedPoint6 : TryToGetGoodSeedPoint4
    {
    }
    /// <summary>
    /// Collects the ships that start the combat already destroyed, so they are removed before
    /// targeting starts.
    /// </summary>
    private class PrioritizeWindupSeconds
    {
        public List<Ship> shipsToRemove;
        public void Part1(Ship ship)
        {
            // The player ship is never collected, even if it counts as destroyed.
            if (ship == World.Instance.CurrentCombat.PlayerShip)
                return;
            if (ship.GetHasBeenDestroyed())
                shipsToRemove.Add(ship);
        }
    }
    /// <summary>
    /// Collects the ships that ended up outside the combat's partitioned area, so no ship starts
    /// where the collision checks cannot reach it.
    /// </summary>
    private class MakeSureNoShipHe
    {
        public List<Ship> shipsToRemove;
        public void Part1(Ship ship)
        {
            if (ship == World.Instance.CurrentCombat.PlayerShip)
                return;
            // The player ship is exempt from this bounds check.
            if (!PartitionedSpace.OverallWorldAreaRectangle.ContainsPoint(ship.WorldLocation))
                shipsToRemove.Add(ship);
        }
    }
    /// <summary>
    /// True when the player placed at seedPoint would be too close to ship: their positioning
    /// radii touch, or one of the ship's own start-distance rules is broken.
    /// </summary>
    private bool Helper_GetIsPlayerSeedPointTooCloseTo(SeedingPointFinder Finder, Vector2 seedPoint, Ship ship)
    {
        // The required gap is the sum of both ships' positioning radii. For example, radii of 40
        // and 60 require 100.
        return Helper_AdjustSeedingLocationForRequiredDistanceFrom(Finder.hasSeededAlready, seedPoint, ship,
            ship.Design.TypeData.CollisionRadiusPositioning + PlayerShip.Design.TypeData.CollisionRadiusPositioning, PlayerShip);
    }
    #endregion
}
