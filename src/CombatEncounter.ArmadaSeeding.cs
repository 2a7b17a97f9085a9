/*
 * Seeds armada forces into a combat encounter. SeedArmada turns an armada into either invisible
 * spawner points or real flagships on a side. It draws their ship types from weighted random bags
 * and places them around a seed point or a free constellation, then gives every created ship
 * squadrons. Helpers test spawn-distance conflicts against ships and debris, count armadas and
 * hostile sides, build the goodie-piece bag from per-type seeding rules, and map sides to
 * allegiance rule groups. Shared state lives on the side objects (flagship counters, flocks,
 * spawners) and in World.Instance.CombatRandom, which SeedArmada may reseed from the armada before
 * it draws anything.
 */
using System.Collections.Generic;
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
public partial class CombatEncounter
{
    #region Helper functions for seeding coordinates
    /// <summary>
    /// Returns true when seedPoint conflicts with ShipToKeepDistanceFrom, so the caller must try
    /// another point; false means no conflict. It returns false at once when a spot was already
    /// found, when both ships are the same, or when the other ship never renders or is fully
    /// hidden. For the player ship, the other ship's all-players distance is checked first, then
    /// its enemy-players distance if it is hostile to the player. Its all-other-ships distance and
    /// the caller's basic range then apply to any ship. Example: a basic range of 500 and an
    /// approximate distance of 320 give true.
    /// </summary>
    bool Helper_AdjustSeedingLocationForRequiredDistanceFrom(bool hasSeededAlready,
                                            Vector2 seedPoint,
                                            Ship ShipToKeepDistanceFrom,
                                            int IncludeBasicRangeCheckOfThis,  //if 0, we ignore you... otherwise, we house everything inside this value
                                            Ship ShipBeingSeeded = null)
    {
        if (hasSeededAlready) return false;
        if (ShipToKeepDistanceFrom == ShipBeingSeeded) return false; //don't check against your own defaults!


        if (ShipToKeepDistanceFrom.Design.TypeData.NeverRenders || ShipToKeepDistanceFrom.IsCompletelyHiddenAndDisabled)
            return false;//these things don't matter for distance checks

        // ShipBeingSeeded defaults to null, so these player-only checks also run for an omitted
        // argument when PlayerShip is null too.
        if (ShipBeingSeeded == this.PlayerShip)
        { //if it's the player that's being seeded, we have two highest priority checks
            //so the first thing we check is whether we're too close to something that all players must start away from
            if (ShipToKeepDistanceFrom.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere > 0)
            {
                // Each test is strictly less-than, so a point exactly at the required distance
                // does not conflict.
                if (Mat.ApproxDistanceBetweenPointsFast(seedPoint, ShipToKeepDistanceFrom.WorldLocation,
                                                        ShipToKeepDistanceFrom.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere)
                    <
                    ShipToKeepDistanceFrom.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere)
                    return true;
            }

            //Second, we check to see if the intruding ship is hostile towards us, in which case we'd apply our hostile rules
            if (ShipToKeepDistanceFrom.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere > 0 &&
                ShipToKeepDistanceFrom.Side.GetIsHostileTowardsPlayer())
            {

                if (Mat.ApproxDistanceBetweenPointsFast(seedPoint, ShipToKeepDistanceFrom.WorldLocation,
                                                        ShipToKeepDistanceFrom.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere)
                    <
                    ShipToKeepDistanceFrom.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere)
                    return true;
            }
        }

        //Does this thing require all other ships to keep their distance?
        if (ShipToKeepDistanceFrom.Design.TypeData.AllOtherShipsMustStartAtLeastThisFarFromHere > 0)
        {
            if (Mat.ApproxDistanceBetweenPointsFast(seedPoint, ShipToKeepDistanceFrom.WorldLocation,
                                                    ShipToKeepDistanceFrom.Design.TypeData.AllOtherShipsMustStartAtLeastThisFarFromHere)
                <
                ShipToKeepDistanceFrom.Design.TypeData.AllOtherShipsMustStartAtLeastThisFarFromHere)
                return true;
        }

        // A basic range of zero or less skips this last check.
        if (IncludeBasicRangeCheckOfThis > 0)
        {
            if (Mat.ApproxDistanceBetweenPointsFast(seedPoint, ShipToKeepDistanceFrom.WorldLocation,
                                                    IncludeBasicRangeCheckOfThis)
                <
                IncludeBasicRangeCheckOfThis)
                return true;
        }

        //If we've reached here, there wasn't a conflict
        return false;
    }

    /// <summary>
    /// The debris form of the check above: true when seedPoint lies within
    /// IncludeBasicRangeCheckOfThis of the debris. Returns false at once if a spot was already
    /// found, and a value of zero or less never conflicts.
    /// </summary>
    bool Helper_AdjustSeedingLocationForRequiredDistanceFrom(bool hasSeededAlready,
                                            Vector2 seedPoint,
                                            Debris DebrisToKeepDistanceFrom,
                                            int IncludeBasicRangeCheckOfThis)
    {
        if (hasSeededAlready) return false;
        if (IncludeBasicRangeCheckOfThis <= 0) return false;
        return Mat.ApproxDistanceBetweenPointsFast(seedPoint, DebrisToKeepDistanceFrom.WorldLocation, IncludeBasicRangeCheckOfThis)
               < IncludeBasicRangeCheckOfThis;
    }

    /// <summary>
    /// Counts the armadas in List whose owning node's race maps to Side through GetSideForRace.
    /// Armadas without a ParentNode are never counted, and an empty list gives 0.
    /// </summary>
    int Helper_GetNumberOfArmadasInListFromSide(List<Armada> List, CombatSide Side)
    {
        int result = 0;
        for (int i = 0; i < List.Count; i++)
        {
            Armada loop = List[i];
            if(loop.ParentNode == null) continue;
            CombatSide side = GetSideForRace(loop.ParentNode.Owner.Type);
            if(side == Side)
                result++;
        }
        return result;
    }
    #endregion

    #region Squadring/seeding assets

    /// <summary>
    /// Fills Centerpiece with SquadronsToAdd full squadrons whose types are drawn, with
    /// replacement, from a weighted bag. The bag holds eligible non-centerpiece types that the
    /// centerpiece's creating race has designs for. The pirate and normal flags decide which
    /// ShipGroup may be drawn, and types in any other group are never added. If no type qualifies,
    /// Interceptor is the only choice. A SquadronsToAdd of zero or less adds nothing.
    /// </summary>
    public static void AddSquadronsToCenterpiece(Ship Centerpiece,
                                                 int SquadronsToAdd,
                                                 PilotType Pilot,
                                                 bool usePirateStuff,
                                                 bool useNormalStuff)
    {
        if (Centerpiece.Design.TypeData.ShipGroup == ShipGroup.Obscura) return; //the obscura are partly outside combat, so screw adding squadrons to them for now

        // Game years derived from the world's solar months decide the appearance window; a type
        // whose MinYearCanAppear is later, or whose MaxYearCanAppear is earlier, is skipped.
        float currentYears = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

        ZenmevelRandomDrawBag<ShipType> bag = new ZenmevelRandomDrawBag<ShipType>();
        // Walks each ShipType value from SpyProbe up to, but not including, Length.
        for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++)
        {
            if (type.GetData().MayBeCenterpiece) continue;
            if(type.GetData().IsNonDeployable)
            {
                continue;
            }

            if (!type.GetData().CanBeSpawnedViaUsualMeans)
            {
                continue;
            }

            if (type.GetData().MinYearCanAppear > currentYears
                || type.GetData().MaxYearCanAppear < currentYears)
            {
                continue;
            }

            if (Centerpiece.Design.CreatedByRace.GetData().State.GetDesignOrNull(type) == null)
                continue;
            if (type.GetData().RequiresRaceType != RaceType.None
                &&
                type.GetData().RequiresRaceType != Centerpiece.Design.CreatedByRace)
                continue;

            if (type.GetData().CanOnlyBePlayerShip ||
                type.GetData().CanNeverBeChosenForRandomSpawns)
                continue;
            switch (type.GetData().ShipGroup)
            {
                case ShipGroup.Pirate:
                    if (!usePirateStuff)
                        continue;
                    break;
                case ShipGroup.Normal:
                    if (!useNormalStuff)
                        continue;
                    break;
                default:
                    continue;
            }

            int weight = type.GetData().Scale < ShipScale.Medium ? 2 : 1; //more of the small ships from a reinforcement point of view
            bag.AddItem(type, weight);
        }

        if (!bag.GetHasItems())
            bag.AddItem(ShipType.Interceptor, 1);

        // Each draw puts the type back, so one type can fill several squadrons; every squadron
        // starts at its maximum ship count and takes the centerpiece's side.
        for (int i = 0; i < SquadronsToAdd; i++)
        {
            ShipType type = bag.PickRandomItemAndReplace(World.Instance.CombatRandom);
            Squadron newSquad = Squadron.Create(type, Pilot, Centerpiece.Design.CreatedByRace);
            newSquad.CurrentCount = newSquad.GetMaximumShipsInSquadron();
            Centerpiece.Squadrons.Add(newSquad);
            newSquad.Side = Centerpiece.Side;
        }
    }

    /// <summary>
    /// Computes the mean world location of all flocks not on the player side, then the largest
    /// approximate distance from that mean to any of those flocks, truncated to int. With no such
    /// flocks both outputs stay zero. Example: flocks at (0,0) and (200,0) give an average of
    /// (100,0) and a radius of about 100.
    /// </summary>
    public void GetAverageLocationAndOverallRadiusOfNonPlayerShips(out int param_RadiusFromAverage,
                                                        out Vector2 param_AverageLocation)
    {
        int radiusFromAverage = 0;
        Vector2 averageLocation = ZenmevelPoint.ZeroZeroPoint.ToVector2();

        int count = 0;
        this.DoForFlocks(delegate (Flock flock)
        {
            CombatSide side = flock.Side;
            if (side.SideType == CombatSideType.Player) return;

            averageLocation.x += flock.WorldLocation.x;
            averageLocation.y += flock.WorldLocation.y;

            count++;
        });

        if (count > 0)
        {

            averageLocation.x /= (float)count;
            averageLocation.y /= (float)count;


            // This second pass needs the finished average, so it has to run after the first pass
            // is divided out.
            this.DoForFlocks(delegate (Flock flock)
            {
                CombatSide side = flock.Side;
                if (side.SideType == CombatSideType.Player) return;

                float distance = Mat.ApproxDistanceBetweenPointsFast(averageLocation, flock.WorldLocation);

                if (radiusFromAverage < distance)
                    radiusFromAverage = (int)distance;
            });
        }

        param_RadiusFromAverage = radiusFromAverage;
        param_AverageLocation = averageLocation;
    }

    /// <summary>
    /// Counts the other sides that Side is hostile towards, asked from Side's point of view; Side
    /// itself is skipped.
    /// </summary>
    int Helper_GetNumberOfSidesHostileTo(CombatSide Side)
    {
        int result = 0;
        this.DoForSides(delegate (CombatSide otherSide)
        {
            if (Side == otherSide) return;

            bool isHostile = Side.GetIsHostileTowards(otherSide);
            if (isHostile)
                result++;
        });
        return result;
    }

    /// <summary>
    /// Rebuilds constellationPieceBag from list. The bag is cleared first, then each type that
    /// passes every seeding rule is added once with weight 1. The rules cover the per-type limit
    /// against constellationPieces, allowed locations, allowed races (checked against firstAIRace),
    /// allowed and forbidden scenarios, and population and stockpile minimums on the contract's
    /// parent node. They also cover radial-scanner eligibility and whether the type's expansion is
    /// enabled. An empty allowed-list means that rule does not restrict the type.
    /// </summary>
    static void Helper_PopulateGoodieBag(CombatEncounter result,
                                         RaceType firstAIRace,
                                         List<ShipType> constellationPieces,
                                         ZenmevelRandomDrawBag<ShipType> constellationPieceBag,
                                         List<ShipTypeData> list)
    {
        constellationPieceBag.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            ShipTypeData type = list[i];
            // The comparison uses >=, so seeding stops once the count already in the list reaches
            // the allowed amount. A type with a limit of 1 cannot be added when one copy
            // is already present.
            if (type.AllowedSeedingAmount > 0 &&
                Helper_GetNumberAlreadyIn(type.Type, constellationPieces) >= type.AllowedSeedingAmount)
                continue;
            if(type.AllowedSeedingLocations.Count > 0 &&
                !type.AllowedSeedingLocations.Contains(result.Location))
                continue;
            if(type.AllowedSeedingRaces.Count > 0
                && !type.AllowedSeedingRaces.Contains(firstAIRace))
                continue;
            // A civilian goodie in a scenario that restricts civilian goodies must list this
            // scenario itself; an empty allowed-scenarios list excludes it here, unlike the
            // general check below.
            if (type.IsCivilianGoodie
                   &&
                   result.Scenario.GetData().CanOnlySeedCivilianGoodiesRelatedToThisScenarioType
                   &&
                   !type.AllowedSeedingScenarios.Contains(result.Scenario))
                continue;
            if (type.AllowedSeedingScenarios.Count > 0
                &&
                !type.AllowedSeedingScenarios.Contains(result.Scenario))
                continue;
            if (type.ForbiddenSeedingScenarios.Count > 0
                &&
                type.ForbiddenSeedingScenarios.Contains(result.Scenario))
                continue;
            // These two checks read result.RelatedContract.ParentNode, so they expect a contract
            // with a parent node whenever a type sets a population or stockpile requirement.
            if (type.AllowedSeedingPopulationRequirement_Type != ProfessionType.None
                && result.RelatedContract.ParentNode.Population[type.AllowedSeedingPopulationRequirement_Type] < type.AllowedSeedingPopulationRequirement_Quantity)
                continue;
            if (type.AllowedSeedingStockpileRequirement_Type != StockpileItemType.None
                && result.RelatedContract.ParentNode.Stockpile[type.AllowedSeedingStockpileRequirement_Type] < type.AllowedSeedingStockpileRequirement_Quantity)
                continue;

            // A radial scanner is only offered when at least one race is eligible for its pirate
            // spawn.
            if(type.Type == ShipType.RadialScanner
                   && result.GetRacesEligibleForRadialScannerPirateSpawn().Count <= 0)
                continue;

            if (!World.Instance.GetIsExpansionEnabled(type.RelatedExpansion))
                continue;

            constellationPieceBag.AddItem(type.Type, 1);
        }
    }

    /// <summary>
    /// Counts how often shipType occurs in constellationPieces, each duplicate adding one.
    /// </summary>
    static int Helper_GetNumberAlreadyIn(ShipType shipType, List<ShipType> constellationPieces)
    {
        int result = 0;
        for (int i = 0; i < constellationPieces.Count; i++)
            if (constellationPieces[i] == shipType)
                result++;
        return result;
    }
    #endregion

    /// <summary>
    /// Converts the current game second into whole hours clamped to 0 through 4: 9000 seconds gives
    /// 2, 20000 seconds gives 4, and negative values give 0.
    /// </summary>
    static int GetHourBasedArrayIndex()
    {
        int hour = World.Instance.GetGameSecond() / 3600;
        if (hour < 0) hour = 0;
        if (hour > 4) hour = 4;
        return hour;
    }

    /// <summary>
    /// Only called on the server
    /// </summary>
    //Use IsInitialSetupSeed if we're seeding this from the initial setup code.
    public void SeedArmada(ZenmevelPoint ArmadaSeedPoint,
                           Armada armadaOrNull,
                           CombatSide armadaSide,
                           RaceType armadaRace,
                           PilotType armadaPilot,
                           bool IsInitialSetupSeed)
    {
        // With a null side nothing happens. Otherwise the method checks the side's flagship budget
        // and picks pirate or normal ship pools. It then creates either invisible spawner points
        // or real flagships, and finally gives every created ship squadrons. With a null armada no
        // ships are created, so only the race fallback below and the budget checks take effect.
        if (armadaSide == null) return;

        if (armadaOrNull == null && armadaSide.Race == RaceType.None && RelatedContract != null)
            armadaSide.Race = RelatedContract.ClientRace; //just finding ourselves a race instead of None

        // On the first turn the side's PRE counter caps seeding: a value of 18 or more stops the
        // call, and so does reaching the quest's MaxFlagshipsPerSide.
        if (CurrentTurn <= 1) //anytime after round one, we don't really care if they hit the max
        {
            if (armadaSide.WorkingFlagshipsHasSeededForSide_PRE >= 18) return; //if even at the highest setting, forget it
            if (RelatedContract != null &&
                RelatedContract.RelatedQuest != null &&
                RelatedContract.RelatedQuest.Type.GetData().MaxFlagshipsPerSide <= armadaSide.WorkingFlagshipsHasSeededForSide_PRE)
                return;
        }

        if(armadaOrNull != null)
        {
            // PRE counts flagships the side has claimed. On the first turn, if the quest maximum
            // is still above it, it is raised straight to that maximum, so every later first-turn
            // call for this side returns at the check above. Example: maximum 4 and PRE 1, then an
            // armada seeding 2 gives 3, which is raised to 4.
            armadaSide.WorkingFlagshipsHasSeededForSide_PRE += armadaOrNull.GetFlagshipsToSeed();
            if (CurrentTurn <= 1)
            {
                if (RelatedContract != null && RelatedContract.RelatedQuest != null
                    &&
                    RelatedContract.RelatedQuest.Type.GetData().MaxFlagshipsPerSide > armadaSide.WorkingFlagshipsHasSeededForSide_PRE)
                    armadaSide.WorkingFlagshipsHasSeededForSide_PRE = RelatedContract.RelatedQuest.Type.GetData().MaxFlagshipsPerSide; //make sure we got them all in there!
            }
        }

        if (armadaOrNull != null
            && !IsInitialSetupSeed)
        {
            // Reseeding CombatRandom with the armada's own seed makes the draws that follow in
            // this call depend on that seed rather than on earlier use of the generator; initial
            // setup seeds keep the current sequence.
            World.Instance.CombatRandom.ReinitializeWithSeed(armadaOrNull.RandomSeed);
        }
        bool usePirateStuff;
        bool useNormalStuff;
        // Side flags win first, giving both pools or pirate only. With no armada both pools are
        // open. Otherwise Pirate and AFA armadas use pirate ships, and every other armada type
        // uses normal ships.
        if(armadaSide.ScenarioFlags[SideScenarioFlag.UsesPirateAndNormalShips])
        {
            usePirateStuff = true; useNormalStuff = true;
        }
        else if(armadaSide.ScenarioFlags[SideScenarioFlag.UsesPirateShips])
        {
            usePirateStuff = true; useNormalStuff = false;
        }
        else if(armadaOrNull == null)
        {
            usePirateStuff = true; useNormalStuff = true;
        }
        else switch(armadaOrNull.GetArmadaType())
        {
            case ArmadaType.Pirate:
            case ArmadaType.AFA:
                usePirateStuff = true; useNormalStuff = false;
                break;
            case ArmadaType.Assassin:
            default:
                usePirateStuff = false; useNormalStuff = true;
                break;
        }

        List<Ship> newlyCreated = new List<Ship>();
        if (armadaOrNull == null)
        {
            //without an armada there are no flagships or spawners to seed here
        }
        else if (IsInitialSetupSeed && armadaSide.GetUsesUninvolvedSpawnersInsteadOfFlagships())
        { //this combination means that we're supposed to be
            //seeding nothing but invisible spawners
            int gameMinute = World.Instance.GetGameSecond() / 60;
            // The number of spawner points grows with game time. Before minute 30 the value is 1,
            // giving 3 points. Before minute 75 it is 2, giving 3; before minute 135 it is 3,
            // giving 4; before minute 240 it is 4, giving 5; after that it is 5, giving 6.
            int turnsUntil;
            if(gameMinute < 30) turnsUntil = 1;
            else if(gameMinute < 75) turnsUntil = 2;
            else if(gameMinute < 135) turnsUntil = 3;
            else if(gameMinute < 240) turnsUntil = 4;
            else turnsUntil = 5;

            int turnCount;
            if(turnsUntil <= 1) turnCount = 3;
            else turnCount = turnsUntil + 1;

            for(int turn = 0; turn < turnCount; turn++)
            {
                ZenmevelPoint seedPoint = ZenmevelPoint.ZeroZeroPoint;
                // Up to 50 random points 2200 to 2600 from the seed point are tried, and a point
                // is rejected when any rendered, non-hidden ship lies within 1400 of it. If all 50
                // fail, the last point tried is still used.
                for(int attempt = 50; attempt > 0; attempt--)
                {
                    seedPoint = ArmadaSeedPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom,2200, 2600);

                    //check for a conflict with other objects...
                    bool foundConflict = false;
                    this.DoForShips(delegate (Ship existing)
                    {
                        if(existing.Design.TypeData.NeverRenders || existing.IsCompletelyHiddenAndDisabled) return; //don't place something AGAINST these!

                        float distance = Mat.ApproxDistanceBetweenPointsFast(seedPoint, existing.WorldLocation.ToZenmevelPoint());

                        int requiredDistance = 1400;
                        if(distance < requiredDistance)
                        {
                            foundConflict = true;
                        }
                    });
                    if(!foundConflict)
                    {
                        break; //we're done! found our spot
                    }
                    //otherwise we're going to keep trying
                }
                // Each spawner is an InvisibleSpot ship in a new flock of the side, with no pilot,
                // tied to the armada and registered on the side as an uninvolved spawner.
                Ship ship = Ship.CreateNewOnServerOnly(armadaSide.GetNewFlock(),
                                                       ShipType.InvisibleSpot,
                                                       PilotType.None,
                                                       armadaOrNull);
                newlyCreated.Add(ship);
                ship.SetWorldLocation(seedPoint.ToVector2());
                armadaSide.AddUninvolvedSpawner(ship);
            }
        }
        else
        { //the main one, where we have actual flagships.
            // A special centerpiece type, if set, is used for the first flagship below. A special
            // type of InvisibleSpot also makes it the only item in the bag, so every flagship
            // becomes InvisibleSpot.
            ShipType special = armadaOrNull.SpecialCenterpieceType;

            // powerLevel starts at 1 and rises only for assassin-defense contracts: 3, then 4
            // after 3 game hours (10800 s), then 5 after 5 hours (18000 s). A missing
            // RelatedContract leaves the level at 1, like the earlier code.
            int powerLevel = 1;
            if(this.RelatedContract != null && this.RelatedContract.TypeData.Type == ContractType.DefendYourselfFromAssassinFleet)
            {
                if (powerLevel < 3) powerLevel = 3;//bump up to level three
                if (World.Instance.GetGameSecond() > 90 * 60 * 2 && powerLevel < 4) powerLevel = 4; //bump it up to 4 after a point
                if (World.Instance.GetGameSecond() > 60 * 60 * 5 && powerLevel < 5) powerLevel = 5; //bump it up to 5 after a point
            }

            if(powerLevel > 5) powerLevel = 5;

            // The armada's base power is raised to at least ten times the level. Example: level 4
            // with base power 25 adds 15 to reach 40, and a base of 40 or more is left alone.
            if (armadaOrNull.BasePowerLevel < powerLevel * 10)
                armadaOrNull.AddPower((powerLevel * 10) - armadaOrNull.BasePowerLevel);

            ZenmevelRandomDrawBag<ShipType> bag = new ZenmevelRandomDrawBag<ShipType>();
            if(special == ShipType.InvisibleSpot)
                bag.AddItem(ShipType.InvisibleSpot, 1);
            else
            {

                // Assassin scenarios always use the bounty hunter colossus. Otherwise the bag gets
                // every flagship type the armada race has a design for that passes the
                // random-seeding, race, scenario, player-only, year and pool filters.
                if (this.Scenario == ScenarioType.AttackedByAssassins)
                    bag.AddItem(ShipType.FlagshipBountyHunterColossus, 1);
                else
                {
                    float currentYears = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
                    for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++)
                    {
                        if (!type.GetData().IsFlagshipType) continue;
                        if (type.GetData().NeverSeedsRandomly)
                            continue;

                        if (armadaRace.GetData().State.GetDesignOrNull(type) == null)
                            continue;
                        if (type.GetData().RequiresRaceType != RaceType.None
                            &&
                            type.GetData().RequiresRaceType != armadaRace)
                            continue;
                        // A racial flagship also needs a scenario that allows racial special
                        // flagships.
                        if (type.GetData().RequiresRaceType != RaceType.None
                            &&
                            !this.Scenario.GetData().AllowsRacialSpecialFlagships)
                            continue; //racial ones don't find makeshift opportunities

                        if (type.GetData().CanOnlyBePlayerShip ||
                            type.GetData().CanNeverBeChosenForRandomSpawns)
                            continue;

                        if (type.GetData().MinYearCanAppear > currentYears
                            || type.GetData().MaxYearCanAppear < currentYears)
                        {
                            continue;
                        }

                        // Here the pool is decided by the group the type is a centerpiece for;
                        // types that are centerpieces for any other group are skipped.
                        switch (type.GetData().IsCenterpieceForShipGroup)
                        {
                            case ShipGroup.Pirate:
                                if (!usePirateStuff)
                                    continue;
                                break;
                            case ShipGroup.Normal:
                                if (!useNormalStuff)
                                    continue;
                                break;
                            default:
                                continue;
                        }

                        int weight = type.GetData().RequiresRaceType != RaceType.None ? 3 : 1; //more weight for those
                        bag.AddItem(type, weight);
                    }
                }
            }

            // When no flagship type qualifies, FlagshipModelX is the fallback.
            if (!bag.GetHasItems())
                bag.AddItem(ShipType.FlagshipModelX, 1);

            // The count the armada asks for is trimmed so the side's ACTUAL total stays within the
            // quest's MaxFlagshipsPerSide. Example: a maximum of 3 with 2 already seeded lets a
            // request for 2 place only 1. The dueling scenario always seeds exactly one.
            int count = armadaOrNull.GetFlagshipsToSeed();
            if (RelatedContract != null && RelatedContract.RelatedQuest != null &&
                RelatedContract.RelatedQuest.Type.GetData().MaxFlagshipsPerSide > 0)
            {
                int remaining = RelatedContract.RelatedQuest.Type.GetData().MaxFlagshipsPerSide;
                remaining -= armadaSide.WorkingFlagshipsHasSeededForSide_ACTUAL;

                if (count > remaining)
                    count = remaining; //make sure we obey the rules!!!
            }
            if(Scenario == ScenarioType.DuelingBurlustWarlord)
                count = 1;

            // ACTUAL tracks the flagships this branch creates, separate from the PRE claim counter
            // used by the early-return checks.
            armadaSide.WorkingFlagshipsHasSeededForSide_ACTUAL += count;

            //create the flagships
            for (int i = 0; i < count; i++)
            {

                ShipType type = ShipType.None;
                //if it's the first in a special set, use the special type
                if (i == 0)
                    type = special;
                // When the special type is None, and for every flagship after the first, the type
                // is drawn from the bag with replacement.
                if (type == ShipType.None)
                    type = bag.PickRandomItemAndReplace(World.Instance.CombatRandom);

                Ship ship = Ship.CreateNewOnServerOnly(armadaSide.GetNewFlock(),
                                                       type,
                                                       armadaPilot,
                                                       armadaOrNull);
                newlyCreated.Add(ship);
                // Flagships land 100 to 200 from the seed point unless a constellation takes them
                // below. Outposts keep their current behavior; other ships attack unless their
                // type sets a starting behavior.
                ship.SetWorldLocation(ArmadaSeedPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom,
                                                                                   100, 200).ToVector2());
                if(!ship.Design.TypeData.IsOutpostCategory)
                {
                    ship.Flock.Behavior = FlockBehaviorType.Attacker;
                    if (ship.Design.TypeData.StartingBehavior != FlockBehaviorType.None)
                        ship.Flock.Behavior = ship.Design.TypeData.StartingBehavior;
                }

                // On a side friendly towards the constellation side, the flagship goes to a random
                // constellation that has no assigned flagships. It is placed 500 to 1000 from that
                // constellation's central point and switched to patrolling. When no constellation
                // is free, the flagship stays near the seed point.
                if (this.Constellations.Count > 0)
                {
                    if (armadaSide.GetIsFriendlyTowardsConstellationSide())
                    {
                        List<int> freeConstellationIndexes = new List<int>();
                        for (int loop = 0; loop < this.Constellations.Count; loop++)
                        {
                            Constellation constellation = this.Constellations[loop];
                            if (constellation.AssignedFlagshipIDs.Count > 0) continue;

                            freeConstellationIndexes.Add(loop);
                        }
                        if (freeConstellationIndexes.Count > 0)
                        { //have to check because if this is a resource combat it won't apply
                            Constellation constellation = this.Constellations[freeConstellationIndexes[World.Instance.CombatRandom.Next(0, freeConstellationIndexes.Count)]];
                            ship.SwitchConstellationAssignmentTo(constellation);
                            ship.SetWorldLocation(constellation.CentralPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom,
                                                                                                          500, 1000).ToVector2());
                            ship.Flock.Behavior = FlockBehaviorType.PatrolConstellations;
                        }
                    }
                }
            }
        }

        // Every created ship, spawner points included, gets squadrons here, except in the dueling
        // scenario.
        if (newlyCreated.Count > 0
            && this.Scenario != ScenarioType.DuelingBurlustWarlord)
        {
            //Squadron standard stuff
            int squadronsPerShip = 5 + Mathf.CeilToInt(armadaRace.GetData().State.GetShipAutoResolveMultiplier(!useNormalStuff ? ShipGroup.Pirate : ShipGroup.Normal) / 2f);
            if (squadronsPerShip > 20)
                squadronsPerShip = 20;

            float currentYears = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
            // This bag uses the same filters and weights as AddSquadronsToCenterpiece, but checks
            // designs and race requirements against armadaRace rather than a centerpiece's
            // creating race.
            ZenmevelRandomDrawBag<ShipType> bag = new ZenmevelRandomDrawBag<ShipType>();
            for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++)
            {
                if (type.GetData().MayBeCenterpiece) continue;
                if(type.GetData().IsNonDeployable)
                {
                    continue;
                }

                if (armadaRace.GetData().State.GetDesignOrNull(type) == null)
                    continue;
                if (type.GetData().RequiresRaceType != RaceType.None
                    &&
                    type.GetData().RequiresRaceType != armadaRace)
                    continue;

                if (type.GetData().CanOnlyBePlayerShip ||
                    type.GetData().CanNeverBeChosenForRandomSpawns)
                    continue;
                if (!type.GetData().CanBeSpawnedViaUsualMeans)
                {
                    continue;
                }

                if (type.GetData().MinYearCanAppear > currentYears
                    || type.GetData().MaxYearCanAppear < currentYears)
                {
                    continue;
                }
                switch (type.GetData().ShipGroup)
                {
                    case ShipGroup.Pirate:
                        if (!usePirateStuff)
                            continue;
                        break;
                    case ShipGroup.Normal:
                        if (!useNormalStuff)
                            continue;
                        break;
                    default:
                        continue;
                }

                int weight = type.GetData().Scale < ShipScale.Medium ? 2 : 1; //more of the small ships from a reinforcement point of view
                bag.AddItem(type, weight);
            }

            if (!bag.GetHasItems())
                bag.AddItem(ShipType.Interceptor, 1);

            for (int ship = 0; ship < newlyCreated.Count; ship++)
            {
                Ship Centerpiece = newlyCreated[ship];
                // Each squadron is filled to its maximum ship count and takes the centerpiece's
                // side.
                for (int i = 0; i < squadronsPerShip; i++)
                {
                    ShipType type = bag.PickRandomItemAndReplace(World.Instance.CombatRandom);
                    Squadron newSquad = Squadron.Create(type, armadaPilot, armadaRace);
                    newSquad.CurrentCount = newSquad.GetMaximumShipsInSquadron();
                    Centerpiece.Squadrons.Add(newSquad);
                    newSquad.Side = Centerpiece.Side;
                }
            }

            //Also including squadron deployment
            if (!IsInitialSetupSeed)
            {
                for (int ship = 0; ship < newlyCreated.Count; ship++)
                {
                    Ship Centerpiece = newlyCreated[ship];
                    Centerpiece.DeploySquadrons();
                }
            }
        }
    }

    /// <summary>
    /// Tests whether Side belongs to an allegiance group. The AI groups go by side index or by
    /// position in Sides, with 1 as the first AI side and 2 as the second. FIRST_AI_SIDE means the
    /// player side instead when the contract's parent node is player-owned and the contract type
    /// asks for it; that case needs RelatedContract to be set. Groups built on Sides[1] or Sides[2]
    /// return false when that side is missing, and any unlisted group also returns false.
    /// </summary>
    public bool Helper_GetIsSidePartOf(CombatSide Side, AllegianceRuleGroup Group)
    {
        switch(Group)
        {
            case AllegianceRuleGroup.PLAYER_SIDE:
                return Side.SideType == CombatSideType.Player;

            case AllegianceRuleGroup.FIRST_AI_SIDE:
                if(RelatedContract.ParentNode.GetIsPlayerOwned(true) && RelatedContract.TypeData.TreatPlayerSideAsFirstAISideForAllegianceRulesIfParentNodeIsPlayerOwned)
                    return Side.SideType == CombatSideType.Player;
                else
                    return Side.GetSideIndex() == 1;

            case AllegianceRuleGroup.SECOND_AI_SIDE:
                return Side.GetSideIndex() == 2;
            case AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES:
                if(this.Sides.Count <= 1) return false;
                CombatSide firstAI = this.Sides[1];
                return Side.GetIsFriendlyTowards(firstAI);
            case AllegianceRuleGroup.SECOND_AI_SIDE_AND_ALLIES:
                if(this.Sides.Count <= 2) return false;
                CombatSide secondAI = this.Sides[2];
                return Side.GetIsFriendlyTowards(secondAI);
            case AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST:
                if (Side.SideType == CombatSideType.Player)
                    return false;
                return Side.GetSideIndex() > 1;

            case AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE:
                if (this.Sides.Count <= 1) return false;
                CombatSide firstAI2 = this.Sides[1];
                return Side.GetIsHostileTowards(firstAI2);
            case AllegianceRuleGroup.ALL_AI_SIDES:
                // ALL_AI_SIDES is any side that is not a player side.
                return (Side.SideType == CombatSideType.Player) ? false : true;
        }
        //default
        return false;
    }

    /// <summary>
    /// The player side is taken as the first entry in Sides; the result is null when there are no
    /// sides.
    /// </summary>
    public CombatSide GetPlayerSide()
    {
        if(Sides.Count <= 0) return null;
        return Sides[0];
    }

    /// <summary>
    /// The base radius is 7200, halved to 3600 for the resistance-fighter smuggling scenario; every
    /// other scenario uses the full value.
    /// </summary>
    int GetEffectiveCombatShipSpawnRadius()
    {
        int combatSpawnRadius = 60 * 60 * 2;

        switch(Scenario)
        {
            case ScenarioType.SmuggleInResistanceFighters:
                combatSpawnRadius /= 2; //this one uses a smaller radius
                break;
        }
        return combatSpawnRadius;
    }

    /// <summary>
    /// Counts every ship in the encounter whose armada is A, whatever its type.
    /// </summary>
    public int GetCountOfFlagshipsRelatedToArmada(Armada A)
    {

        int count = 0;
        this.DoForShips(delegate (Ship ship)
        {
            if(ship.GetArmadaIfAny() == A)
                count++;
        });
        return count;
    }
}
