/*
 * Advances the world by one month and provides the lookups that step and other code rely on.
 * DoWorldMonthLogic ticks the signal timers, runs each race's, node's and trade route's monthly
 * logic, and grows pirate and Obscura strength. It may then spawn pirate, AFA and assassin fleets,
 * refill event slots and form the Trifecta, and it ends by recording historical data. Every random
 * draw comes from Configuration.PermanentRandom. The random race pickers share the
 * workingRaceTypes scratch list and clear it around each use, and GetRacesMeeting and
 * GetRandomSpacefaringPotentialPiraticalRace fill shared lists that the next call overwrites. The
 * scoring helpers rank, pick or sort races by a caller-supplied score delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class World
{
    #region DoWorldMonthLogic

    /// <summary>
    /// Month is passed on to every race, node and trade route handler and also gates the
    /// every-third-month timer tick below. The steps run in a fixed order: multipliers, signal
    /// timers, per-entity logic, pirate and Obscura growth, pirate spawning, fleet rates, the
    /// credit floor, AFA and assassin checks, events, Trifecta formation and history.
    /// </summary>
    private void DoWorldMonthLogic(int Month)
    {
        World.Instance.NextCombatSeed = Configuration.PermanentRandom.Next(); //set this to the same value for everybody for this round

        // Runs before any race, node or trade route logic this month, so that logic works with
        // this month's multipliers.
        for (int i = 0; i < this.Races.Count; i++)
            this.Races[i].RecalculateHullAndShieldMultipliers();

        // Countdown to the next Hydral technology signal. When it reaches zero, one more signal
        // becomes available, and a random living race that is not a secondary faction logs it as a
        // passive action.
        if (this.MonthsUntilNextHydralTechSignal > 0)
        {
            this.MonthsUntilNextHydralTechSignal--;
            if (this.MonthsUntilNextHydralTechSignal <= 0)
            {
                this.RemainingHydralTechSignals++;
                RaceType PickedRace = GetRandomLivingRace(false);
                if (PickedRace != RaceType.None)
                    PickedRace.GetData().State.PassiveLogAction(RaceActionType.NewHydralSignal);
            }
        }
        // Also catches a counter that was already zero or below on entry, for example at the start
        // of a game. The counter is rerolled between the difficulty's min and max, so a roll of 6
        // means the next signal comes six months later.
        if (this.MonthsUntilNextHydralTechSignal <= 0)
            this.MonthsUntilNextHydralTechSignal = Configuration.PermanentRandom.Next(this.DifficultyStrategic.MinMonthsBetweenHydralTechnologySignals, this.DifficultyStrategic.MaxMonthsBetweenHydralTechnologySignals);

        // Unlike the Hydral timer, this countdown pauses while there are no pirate bases. The
        // reroll after it still runs if the counter is zero or below.
        if (this.MonthsUntilNextPirateConvoySignal > 0 && this.PirateBases.Count > 0)
        {
            this.MonthsUntilNextPirateConvoySignal--;
            if (this.MonthsUntilNextPirateConvoySignal <= 0)
            {
                this.RemainingPirateConvoySignals++;
                RaceType PickedRace = GetRandomLivingRace(false);
                if (PickedRace != RaceType.None)
                    PickedRace.GetData().State.PassiveLogAction(RaceActionType.NewPirateConvoySignal);
            }
        }
        if (this.MonthsUntilNextPirateConvoySignal <= 0)
            this.MonthsUntilNextPirateConvoySignal = Configuration.PermanentRandom.Next(this.DifficultyStrategic.MinMonthsBetweenHydralTechnologySignals, this.DifficultyStrategic.MaxMonthsBetweenHydralTechnologySignals);

        // Races go first, then every map node, then trade routes. Each gets the same month number.
        for (int i = 0; i < World.Instance.Races.Count; i++)
            World.Instance.Races[i].DoRaceMonthLogic(Month);
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
            World.Instance.AllMetaMapNodes[i].DoNodeMonthLogic(Month);
        // A true result from DoTradeRouteMonthLogic drops the route. The i-- keeps the route that
        // shifts into slot i from being skipped.
        for (int i = 0; i < World.Instance.TradeRoutes.Count; i++)
            if (World.Instance.TradeRoutes[i].DoTradeRouteMonthLogic(Month))
                World.Instance.TradeRoutes.RemoveAt(i--);

        #region Pirate power growth
        // Keeps pirate power growth between 0.1% and 0.2% per solar month elapsed. At 100 months
        // the band is 0.1 to 0.2. A value below 0.1 is raised to 0.1 and one above 0.2 is lowered
        // to 0.2, and in that month it does not grow. Otherwise it gains a random 0.001 to 0.002.
        float MinPiratePowerGrowth = (float)this.SolarMonths * 0.001f;
        float MaxPiratePowerGrowth = (float)this.SolarMonths * 0.002f;
        if (this.PirateShipPowerGrowth < MinPiratePowerGrowth)
            this.PirateShipPowerGrowth = MinPiratePowerGrowth;
        else if (this.PirateShipPowerGrowth > MaxPiratePowerGrowth)
            this.PirateShipPowerGrowth = MaxPiratePowerGrowth;
        else
            this.PirateShipPowerGrowth += Configuration.PermanentRandom.NextFloat(0.001f, 0.002f);

        #endregion

        #region Obscura power growth
        // Same banding as the pirate growth above, but with a wider 0.001 to 0.003 per month band
        // and a matching random step. At 100 months the value is kept between 0.1 and 0.3.
        float MinObscuraPowerGrowth = (float)this.SolarMonths * 0.001f;
        float MaxObscuraPowerGrowth = (float)this.SolarMonths * 0.003f;
        if (this.ObscuraShipPowerGrowth < MinObscuraPowerGrowth)
            this.ObscuraShipPowerGrowth = MinObscuraPowerGrowth;
        else if (this.ObscuraShipPowerGrowth > MaxObscuraPowerGrowth)
            this.ObscuraShipPowerGrowth = MaxObscuraPowerGrowth;
        else
            this.ObscuraShipPowerGrowth += Configuration.PermanentRandom.NextFloat(0.001f, 0.003f);
        #endregion

        // Compares the total effective defensive armada power of pirate fleet nodes with that of
        // attack fleets and dockable nodes. Pirates are spawned only when they fall too far
        // behind.
        if (World.Instance.PirateBases.Count > 0)
        {
            int totalLeveledLocalPirateArmadaPower = 0;
            int totalLeveledLocalSupportArmadaPower = 0;
            for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
            {
                MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
                if (Node.TypeData.Type == MetaMapNodeType.PirateFleet)
                    totalLeveledLocalPirateArmadaPower += Node.GetTotalEffectiveDefensiveArmadaPower();
                else if (Node.TypeData.Type == MetaMapNodeType.AttackFleet || Node.TypeData.IsDockableNode)
                    totalLeveledLocalSupportArmadaPower += Node.GetTotalEffectiveDefensiveArmadaPower();
            }

            // With no support power there is no ratio to compute, so nothing spawns. This also
            // avoids dividing by zero.
            if (totalLeveledLocalSupportArmadaPower > 0)
            {
                // Example: pirate power 200 against support power 1000 gives a ratio of 0.2. That
                // is below 0.3, so pirates spawn. If a pirate empire exists, the threshold doubles
                // to 0.6.
                float currentRatio = (float)totalLeveledLocalPirateArmadaPower / (float)totalLeveledLocalSupportArmadaPower;
                float ratioToHit = 0.3f;
                if (World.Instance.PirateEmpireExists)
                    ratioToHit *= 2f;

                if (currentRatio < ratioToHit)
                {
                    #region Spawn new pirates
                    //we're drastically behind!  Time to make this happen!
                    float deltaSecondsToAddMultiplier = 2f;
                    if (World.Instance.PirateEmpireExists)
                        deltaSecondsToAddMultiplier *= 2; //meaning quadruple speed if the pirate empire exists

                    // Each base's spawn timer counts down by 2 per month, or by 4 with a pirate
                    // empire, scaled by the base race's frequency multiplier.
                    for (int i = 0; i < World.Instance.PirateBases.Count; i++)
                    {
                        PirateBaseData Base = World.Instance.PirateBases[i];
                        Base.SecondsLeftUntilNextSpawn -= (deltaSecondsToAddMultiplier * Base.Race.GetData().SkirmisherAndPirateFrequencyMultiplier);
                        // The loop spawns once for each full interval the timer overdrew, so one
                        // base can spawn more than once in a month. Each pass adds a random
                        // interval from the difficulty's min and max spawn seconds.
                        while (Base.SecondsLeftUntilNextSpawn <= 0)
                        {
                            Base.SecondsLeftUntilNextSpawn += Configuration.PermanentRandom.Next(World.Instance.DifficultyStrategic.MinSecondsPerPirateSpawnSet, World.Instance.DifficultyStrategic.MaxSecondsPerPirateSpawnSet);
                            MetaMapNode target = World.Instance.GetTargetForPirateOrSkirmisher(Base.Race, MetaMapNodeType.PirateFleet);
                            // The target only decides whether this spawn happens. The new fleet is
                            // placed at a random entry of PotentialPirateSpawnPoints, not at the
                            // target. The timer was already refilled above, so a spawn with no
                            // target is skipped, not retried.
                            if (target != null)
                            {
                                MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateFleet, this.PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next(0, this.PotentialPirateSpawnPoints.Count)].ToVector2(), Base.Race.GetData());
                                newNode.PopulateAsPirateEsqueFleet(1, 10);
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        #region Generic Node Stuff
        // Planets and outposts that are major dockable nodes or destroyed Hydral planets get
        // falling fleet rates in visit order. Each one lowers the rate by 0.8 divided by the race
        // count, with a floor of 0.2. With 4 races the rates are 1, 0.8, 0.6, 0.4 and then 0.2
        // from there on.
        float fleetRate = 1;
        this.DoForPlanetsAndOutposts(delegate (MetaMapNode node)
        {
            if (node.TypeData.IsMajorDockableNode || node.TypeData.Type == MetaMapNodeType.DestroyedHydralPlanet)
            {
                node.CurrentFleetRate = fleetRate;
                // If the race count is zero, the float division gives infinity. fleetRate then
                // becomes negative infinity and the floor sets it back to 0.2.
                fleetRate -= 0.8f / (float)World.Instance.Races.Count;
                if (fleetRate <= 0.2f)
                    fleetRate = 0.2f;
            }
        });
        #endregion

        #region Credit Booster
        // Each owned player tech with a positive MinimumCreditForPlayer raises Credit to at least
        // that amount. With several such techs, the highest minimum wins. Credit above the minimum
        // is left unchanged.
        for (int i = 0; i < this.PlayerTechs.Count; i++)
        {
            TechType Type = this.PlayerTechs[i];
            if (Type.GetData().MinimumCreditForPlayer > 0)
            {
                if (this.Credit < Type.GetData().MinimumCreditForPlayer)
                    this.Credit = Type.GetData().MinimumCreditForPlayer;
            }
        }
        #endregion

        float yearsForSolarMonths = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
        // Timers tick every month in normal play. While fast-forwarding after a contract or while
        // the player is in dispatch, they tick only in months divisible by 3.
        if ((World.Instance.RemainingMonthsToSuperFastForwardAfterContract <= 0 && World.Instance.PlayerIsInDispatch == false) || Month % 3 == 0)
        {
            #region CheckForAssassinsAttackingPlayer
            if (World.Instance.RemainingMonthsUntilNextAFAAttack > 0)
                World.Instance.RemainingMonthsUntilNextAFAAttack--;
            if (World.Instance.RemainingMonthsUntilNextAssassinAttack > 0)
                World.Instance.RemainingMonthsUntilNextAssassinAttack--;
            if (World.Instance.RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack > 0)
                World.Instance.RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack--;

            // Spawns need normal play with observer mode off. During fast-forward or dispatch the
            // timers may still tick above, but no AFA or assassin fleet appears.
            if (World.Instance.RemainingMonthsToSuperFastForwardAfterContract <= 0 && World.Instance.PlayerIsInDispatch == false && World.Instance.EnabledConducts.Contains(ConductType.ObserverMode) == false)
            {
                #region AFA
                // AFA attacks start only once the game is at least the difficulty's minimum solar
                // year old. The timer is reset only when a fleet actually spawns, so the check
                // repeats every eligible month until one does.
                if (World.Instance.RemainingMonthsUntilNextAFAAttack <= 0 && yearsForSolarMonths >= World.Instance.DifficultyCombat.MinGameSolarYearForAssassinOrAFAAttacks)
                {
                    MetaMapNode homeFleet = World.Instance.GetHomeFleet();
                    MetaMapNode target = null;
                    // Finds the major dockable planet of a spacefaring owner nearest to the home
                    // fleet. On equal distance the planet found first is kept, because the <= test
                    // skips later ties.
                    int targetDist = 0;
                    //find the FedAsian node closest to home with AFA
                    for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
                    {
                        MetaMapNode node = World.Instance.AllPlanets[i];
                        if (!node.TypeData.IsMajorDockableNode)
                            continue;
                        if (node.Owner.State.IsNotSpacefaring)
                            continue;
                        int dist = Mat.ApproxDistanceBetweenPointsFast(ZenmevelPoint.FromUnityVector2(homeFleet.Location), ZenmevelPoint.FromUnityVector2(node.Location));
                        if (target != null && targetDist <= dist)
                            continue;

                        target = node;
                        targetDist = dist;
                    }
                    if (target != null)
                    {
                        // The spawn chance is the insurgent stockpile as a percentage of the
                        // target's population. For example, 50 insurgents on a population of 1000
                        // gives 5, so a roll of 0 to 4 spawns an AFA fleet on that planet for its
                        // owner.
                        int chance = Mathf.RoundToInt(target.Stockpile[StockpileItemType.AntiFederationInsurgents] * 100f / target.GetTotalPopulation(false));
                        if (Configuration.PermanentRandom.Next(0, 100) < chance)
                        {
                            MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AFAFleet, target.Location, target.Owner);
                            newNode.PopulateAsPirateEsqueFleet(1, 10);
                            World.Instance.RemainingMonthsUntilNextAFAAttack = Configuration.PermanentRandom.Next(this.DifficultyCombat.MinAFAAttackCheckInterval, this.DifficultyCombat.MaxAFAAttackCheckInterval);
                        }
                    }
                }
                #endregion

                #region Assassin
                // Looks at major dockable planets whose owners are spacefaring, not Andor and not
                // in the Federation. Planets are checked in AllPlanets order.
                if (World.Instance.RemainingMonthsUntilNextAssassinAttack <= 0 && yearsForSolarMonths >= World.Instance.DifficultyCombat.MinGameSolarYearForAssassinOrAFAAttacks)
                {
                    for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
                    {
                        MetaMapNode node = World.Instance.AllPlanets[i];
                        if (!node.TypeData.IsMajorDockableNode)
                            continue;
                        if (node.Owner.Type == RaceType.Andor)
                            continue; //Can't Assassinate the queen from herself!  Come on!
                        if (node.Owner.State.IsNotSpacefaring)
                            continue;
                        if (node.Owner.State.CurrentAlliance == AllianceType.Federation)
                            continue;
                        float Influence = node.Owner.State.Influence;
                        int Min = -20;
                        if (node.Owner.Type == RaceType.Thoraxian)
                            Min += World.Instance.HiveQueenGlobalAssassinations;
                        // The chance is -20 minus the owner's influence, so only influence below
                        // -20 can trigger it. Influence -35 gives a 15% chance. For Thoraxian
                        // owners, each global hive-queen assassination raises the -20 base by one.
                        float chance = (float)Min - Influence;
                        if (chance < 0)
                            continue;
                        int rand = Configuration.PermanentRandom.Next(0, 100);
                        if (rand < chance)
                        {
                            MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AssassinFleet, node.Location, node.Owner);
                            newNode.PopulateAsPirateEsqueFleet(1, 10);
                            World.Instance.RemainingMonthsUntilNextAssassinAttack = Configuration.PermanentRandom.Next(this.DifficultyCombat.MinAssassinAttackCheckInterval, this.DifficultyCombat.MaxAssassinAttackCheckInterval);
                            // Stops after the first spawn, so at most one assassin fleet appears
                            // per month. Planets earlier in the list get the first roll.
                            break;
                        }
                    }
                }
                #endregion
            }
            #endregion
        }

        #region Handle Events
		// The count is taken before expired cooldowns are removed, so slots that expire this month
		// still block new events until next month.
		int originalEventCount = World.Instance.EventSlotCooldowns.Count;
		for (int i = 0; i < World.Instance.EventSlotCooldowns.Count; i++)
        {
            World.Instance.EventSlotCooldowns[i]--;
            if (World.Instance.EventSlotCooldowns[i] <= 0)
                World.Instance.EventSlotCooldowns.RemoveAt(i--);
        }

        // currentEventCount counts every planet or outpost with an event, not only major ones.
        // spacefaringPlanetCount counts major dockable nodes with spacefaring owners.
        int currentEventCount = 0;
        int spacefaringPlanetCount = 0;
		bool foundOutpostWithEvent = false;
        this.DoForPlanetsAndOutposts(delegate (MetaMapNode node)
        {
            if (node.CurrentEvent != null)
            {
                currentEventCount++;
                foundOutpostWithEvent = true;
            }
            if (node.TypeData.IsMajorDockableNode && node.Owner.State.IsNotSpacefaring == false)
                spacefaringPlanetCount++;
                
        });
        
        // The target is the larger of half the spacefaring planets and whole hours of game time,
        // plus the difficulty's extra events, capped at MaxCurrentEvents. Example: 9 planets gives
        // 4, 18000 seconds gives 5, so the target is 5, or 6 with one extra event.
        int targetEventCount = spacefaringPlanetCount / 2;
        int realSecondCount = World.Instance.GetGameSecond() / 3600;
        if (targetEventCount < realSecondCount)
            targetEventCount = realSecondCount;

        targetEventCount += this.DifficultyStrategic.ExtraEvents;

        if (targetEventCount > this.DifficultyStrategic.MaxCurrentEvents)
            targetEventCount = this.DifficultyStrategic.MaxCurrentEvents;

        // Each pass adds one event until current events plus cooling slots reach the target.
        for (int i = currentEventCount + originalEventCount; i < targetEventCount; i++)
        {
            ZenmevelRandomDrawBag<RefPair<MetaMapNode, NodeEventType>> eventBag = ZenmevelRandomDrawBag<RefPair<MetaMapNode, NodeEventType>>.Create();
            this.DoForPlanetsAndOutposts(delegate (MetaMapNode node)
            {
                if (node.CurrentEvent != null)
                    return;
                if (node.TypeData.IsMajorDockableNode == false)
                    return;
                if (node.Owner.State.IsNotSpacefaring)
                    return;
                // Each event type is weighted by its likelihood on this planet. The bag is rebuilt
                // each pass, so a planet given an event in an earlier pass is left out.
                for (NodeEventType eventType = NodeEventType.PatritotismRises; eventType < NodeEventType.Length; eventType++)
                    eventBag.AddItem(RefPair<MetaMapNode, NodeEventType>.Create(node, eventType), eventType.GetData().GetLikelihoodFor(node));
            });
            // No spacefaring major planet is free of an event, so later passes could not add any
            // either.
            if (!eventBag.GetHasItems())
            {
                break;
            }
            RefPair<MetaMapNode, NodeEventType> pair = eventBag.PickRandomItemAndReplace(Configuration.PermanentRandom);
            int length = Configuration.PermanentRandom.NextInclus(DifficultyStrategic.EventMinDuration, DifficultyStrategic.EventMaxDuration);
            // This is what it is currently at.  If need be we can have other durations selected
            // when choosing for the slots.
            length = Mathf.CeilToInt(length / 0.8f);
			// The event's duration is scaled up from the rolled value. A roll of 10 becomes
			// ceil(12.5) = 13 months. The event's start logic and its notification run right after
			// it is assigned.
			pair.LeftItem.CurrentEvent = NodeEvent.Create(pair.RightItem, length);
            pair.LeftItem.CurrentEvent.Type.GetData().DoEventStartLogic(pair.LeftItem);
            NotificationTypeData.Hook_EventStarted(pair.LeftItem.CurrentEvent, pair.LeftItem);
        }
        #endregion

        // The Trifecta can form only once the Federation holds no race outside Thoraxian, Acutian
        // and Burlust, and all three of those that exist are in it. A Federation of exactly those
        // three meets the test.
        if (!World.Instance.HasTOSFormed)
        { 
            bool foundNonTOSRaceInFederation = false;
            bool foundTOSRaceOutsideFederation = false;
            this.DoForRacesMeeting(null, delegate (RaceState race)
            {
                if (race.CurrentAlliance == AllianceType.Federation)
                {
                    switch (race.TypeData.Type)
                    {
                        case RaceType.Thoraxian:
                        case RaceType.Acutian:
                        case RaceType.Burlust:
                            break;
                        default:
                            foundNonTOSRaceInFederation = true;
                            break;
                    }
                }
                else
                {
                    switch (race.TypeData.Type)
                    {
                        case RaceType.Thoraxian:
                        case RaceType.Acutian:
                        case RaceType.Burlust:
                            foundTOSRaceOutsideFederation = true;
                            break;
                    }
                }
            });
            if (!foundNonTOSRaceInFederation && !foundTOSRaceOutsideFederation)
            {
                bool hasOneOver100 = false;
                this.DoForRacesMeeting(null, delegate (RaceState race)
                {
                    if (race.InfluenceFactors[InfluenceFactorType.FeelingsOfDiscontentTowardsFederation_ToFormTrifecta] >= 100)
                        hasOneOver100 = true;
                });

                // Any race whose discontent towards the Federation (to form the Trifecta) is 100 or
                // more triggers it. The three then leave the Federation, which is marked unformed,
                // and HasTOSFormed keeps this from running again.
                if (hasOneOver100)
                {
                    this.DoForRacesMeeting(null, delegate (RaceState race)
                    {
                        switch (race.TypeData.Type)
                        {
                            case RaceType.Acutian:
                            case RaceType.Burlust:
                            case RaceType.Thoraxian:
                                race.CurrentAlliance = AllianceType.TrifectaOfSuperiority;
                                break;
                        }
                    });
                    World.Instance.HasFederationFormed = false;
                    World.Instance.HasTOSFormed = true;
                    NotificationTypeData.Hook_BadAllianceFormed(AllianceType.TrifectaOfSuperiority, new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Thoraxian });
                }
            }
        }


        // Only major dockable nodes and destroyed planets record history. Races record next, and
        // the world records last.
        World.Instance.DoForNodesMeeting(null, delegate (MetaMapNode node)
        {
            if (!node.TypeData.IsMajorDockableNode && !node.TypeData.IsDestroyedPlanet)
                return;
            node.RecordHistoricalData();
        });

        World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
        {
            race.RecordHistoricalData();
        });
        World.Instance.RecordHistoricalData();
    }
    #endregion

    #region Misc / Pirates

    /// <summary>
    /// Uses the current game second. The overload below holds the table.
    /// </summary>
    public void GetStandardPirateArmadaPower(out int piratePowerLevel)
    {
        GetStandardPirateArmadaPower(out piratePowerLevel, World.Instance.GetGameSecond());
    }
    /// <summary>
    /// A step table from game seconds to pirate power level. 600 or less gives 10, 601 gives 20,
    /// 5000 gives 35, and anything above 18000 gives 60.
    /// </summary>
    public void GetStandardPirateArmadaPower(out int piratePowerLevel, int GameSecondToUse)
    {
        if (GameSecondToUse <= 600)
        {
            piratePowerLevel = 10;
        }
        else if (GameSecondToUse <= 1800)
        {
            piratePowerLevel = 20;
        }
        else if (GameSecondToUse <= 3600)
        {
            piratePowerLevel = 30;
        }
        else if (GameSecondToUse <= 7200)
        {
            piratePowerLevel = 35;
        }
        else if (GameSecondToUse <= 10800)
        {
            piratePowerLevel = 40;
        }
        else if (GameSecondToUse <= 14400)
        {
            piratePowerLevel = 45;
        }
        else if (GameSecondToUse <= 18000)
        {
            piratePowerLevel = 50;
        }
        else piratePowerLevel = 60;
    }

    /// <summary>
    /// Returns RaceType.None when there are no bases or every base belongs to the excluded race. A
    /// race owning two bases is listed twice, so it is twice as likely to be picked.
    /// </summary>
    public RaceType GetRandomPirateBaseRace(RaceType RaceTypeNotToMatch)
    {
        if (World.Instance.PirateBases.Count <= 0)
            return RaceType.None;

        // workingRaceTypes is shared with the other random pickers, so it is cleared both before
        // use and after the pick.
        workingRaceTypes.Clear();

        for (int i = 0; i < World.Instance.PirateBases.Count; i++)
        {
            RaceType Race = World.Instance.PirateBases[i].Race;
            if (Race == RaceTypeNotToMatch)
                continue;

            workingRaceTypes.Add(Race);
        }

        if (workingRaceTypes.Count <= 0)
            return RaceType.None;

        RaceType toReturn = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];

        workingRaceTypes.Clear();

        return toReturn;
    }

    /// <summary>
    /// Returns the first matching base in PirateBases order, or null if that race has none.
    /// </summary>
    public PirateBaseData GetFirstPirateBaseForRace(RaceType RaceTypeOfPirateBase)
    {
        if (World.Instance.PirateBases.Count <= 0)
            return null;

        for (int i = 0; i < World.Instance.PirateBases.Count; i++)
        {
            if (World.Instance.PirateBases[i].Race == RaceTypeOfPirateBase)
                return World.Instance.PirateBases[i];
        }
        return null;
    }

    /// <summary>
    /// Looks first among pirate base races, with one entry per base. A race with two bases is
    /// therefore twice as likely to be picked. Races must be piratical, spacefaring and not the
    /// excluded race.
    /// </summary>
    public RaceType GetRandomSpacefaringPotentialPiraticalRace(RaceType RaceTypeNotToMatch)
    {
        tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Clear();
        
        for (int i = 0; i < World.Instance.PirateBases.Count; i++)
        {
            RaceType Race = World.Instance.PirateBases[i].Race;
            if (Race.GetData().IsNotPiratical)
                continue;
            if (Race == RaceTypeNotToMatch)
                continue;
            if (Race.GetData().State.IsNotSpacefaring)
                continue;

            tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Add(Race);
        }

        // Falls back to every RaceType from Acutian up to, but not including, Length that passes
        // the same filters. The returned list is shared and filled again on each call.
        if (tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Count <= 0)
        {
            for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
            {
                if (race.GetData().IsNotPiratical)
                    continue;
                if (race == RaceTypeNotToMatch)
                    continue;
                if (race.GetData().State.IsNotSpacefaring)
                    continue;

                tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Add(race);
            }
        }


        if (tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Count <= 0)
            return RaceType.None;
        return tempStatic_GetRandomSpacefaringPotentialPiraticalRace[Configuration.PermanentRandom.Next(0, tempStatic_GetRandomSpacefaringPotentialPiraticalRace.Count)];
    }

    /// <summary>
    /// Obscura and its under-attack variant are always excluded, as are Flayed, ShadowAvatar and
    /// Small. Burlust is let in only when CanIncludeSecondaryFactors is true. Returns RaceType.None
    /// when nothing qualifies.
    /// </summary>
    public RaceType GetRandomLivingRace(bool CanIncludeSecondaryFactors)
    {

        workingRaceTypes.Clear();
        this.DoForRacesMeeting(null, delegate (RaceState race)
        {
            if (race.TypeData.Type == RaceType.Obscura || race.TypeData.Type == RaceType.ObscuraAncientsUnderAttack)
                return;

            if (CanIncludeSecondaryFactors == false)
            {
                switch (race.TypeData.Type)
                {
                    case RaceType.Burlust:
                    case RaceType.Flayed:
                    case RaceType.ShadowAvatar:
                    case RaceType.Small:
                        return;
                }
            }
            else
            {
                switch (race.TypeData.Type)
                {
                    case RaceType.Flayed:
                    case RaceType.ShadowAvatar:
                    case RaceType.Small:
                        return;
                }
            }

            workingRaceTypes.Add(race.TypeData.Type);
        });

        if (workingRaceTypes.Count <= 0)
            return RaceType.None;

        RaceType toReturn = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];

        workingRaceTypes.Clear();

        return toReturn;
    }

    /// <summary>
    /// Picks a random race, other than the given one, that qualifies either way and has at least
    /// ArmadasMustHave armadas. A race qualifies if its attitude toward the given race is at or
    /// below AntagonistCutoff, or if either side is attacking the other.
    /// </summary>
    public RaceType GetRandomAntagonistRace(RaceType RaceTypeToFindAntagonistOf, int AntagonistCutoff, int ArmadasMustHave)
    {

        workingRaceTypes.Clear();
        for (int i = 0; i < this.Races.Count; i++)
        {
            RaceState Race = this.Races[i];
            if (Race.TypeData.Type == RaceTypeToFindAntagonistOf)
                continue;
            if (Race.GetAttitude(RaceTypeToFindAntagonistOf) <= AntagonistCutoff || //If they hate them - OR -
                RaceTypeToFindAntagonistOf.GetData().State.GetIsAttacking(Race) || Race.GetIsAttacking(RaceTypeToFindAntagonistOf.GetData().State)) //if they are at war, which is one-way in this case
                if (Race.GetTotalArmadas() >= ArmadasMustHave)
                    workingRaceTypes.Add(Race.TypeData.Type);
        }

        if (workingRaceTypes.Count <= 0)
            return RaceType.None;

        RaceType toReturn = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];

        workingRaceTypes.Clear();

        return toReturn;
    }

    /// <summary>
    /// Uses the same antagonist and armada filters as GetRandomAntagonistRace. The race must also
    /// own a planet whose reducible value on Bar is at least MinValue.
    /// </summary>
    public RaceType GetRandomAntagonistRaceWithRCIAtLeastThatCanBeReduced(RaceType RaceTypeToFindAntagonistOf, int AntagonistCutoff, int ArmadasMustHave,
        RCIBarType Bar, RCIImpact Impact, int MinValue)
    {
        workingRaceTypes.Clear();
        for (int i = 0; i < this.Races.Count; i++)
        {
            RaceState Race = this.Races[i];
            if (Race.TypeData.Type == RaceTypeToFindAntagonistOf)
                continue;
            if (Race.GetAttitude(RaceTypeToFindAntagonistOf) <= AntagonistCutoff || //If they hate them - OR -
                RaceTypeToFindAntagonistOf.GetData().State.GetIsAttacking(Race) || Race.GetIsAttacking(RaceTypeToFindAntagonistOf.GetData().State)) //if they are at war, which is one-way in this case
                if (Race.GetTotalArmadas() >= ArmadasMustHave)
                {
                    // Only the race's planet with the highest reducible value on Bar is checked.
                    // If that one falls short of MinValue, the race is skipped.
                    MetaMapNode Node = Race.GetPlanetWithHighestThatCanBeReduced(Bar, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (Node != null && Node.GetRCIImpact(Bar, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) >= MinValue)
                        workingRaceTypes.Add(Race.TypeData.Type);
                }
        }

        if (workingRaceTypes.Count <= 0)
            return RaceType.None;

        RaceType toReturn = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];

        workingRaceTypes.Clear();

        return toReturn;
    }

    /// <summary>
    /// The reverse of the antagonist test. Attitude must be at or above FriendCutoff, and neither
    /// side may be attacking the other.
    /// </summary>
    public RaceType GetRandomFriendlyRace(RaceType RaceTypeToFindFriendOf, int FriendCutoff, int ArmadasMustHave)
    {
        workingRaceTypes.Clear();
        for (int i = 0; i < this.Races.Count; i++)
        {
            RaceState Race = this.Races[i];
            if (Race.TypeData.Type == RaceTypeToFindFriendOf)
                continue;
            if (Race.GetAttitude(RaceTypeToFindFriendOf) >= FriendCutoff && //If they are friendly -AND -
                !RaceTypeToFindFriendOf.GetData().State.GetIsAttacking(Race) && !Race.GetIsAttacking(RaceTypeToFindFriendOf.GetData().State)) //not at war with them
                if (Race.GetTotalArmadas() >= ArmadasMustHave)
                    workingRaceTypes.Add(Race.TypeData.Type);
        }

        if (workingRaceTypes.Count <= 0)
            return RaceType.None;

        RaceType toReturn = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];

        workingRaceTypes.Clear();

        return toReturn;
    }
    #endregion

    /// <summary>
    /// IsCurrentlyInNonPrimarySimStep is set on every call, including subframes. The timed block
    /// runs only while DoHandlingOfPrimarySimPerTurnStuff is true.
    /// </summary>
    public void HandlePrimarySimPerTurnStuff(int SimLoopNumber)
    {
        this.IsCurrentlyInNonPrimarySimStep = SimLoopNumber > 0;

        //Do nothing on subframes after the first one.
        if (!this.DoHandlingOfPrimarySimPerTurnStuff)
            return;
        // Clearing the flag here makes later subframes return early. Something must set it true
        // again before the next run.
        this.DoHandlingOfPrimarySimPerTurnStuff = false;

        

        ZenmevelDebugging.ResetStopwatch();
        ZenmevelDebugging.StartStopwatch();

        try
        {
        }
        catch (Exception e)
        {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine(e.ToString(), Verbosity.Displayed);
        }
        ZenmevelDebugging.StopStopwatch();
        // The newest timing goes to index 0, and the loop trims the list to its 10 most recent
        // entries.
        Game.perfLog_RecentAITimes.Insert(0, ZenmevelDebugging.GetStopwatchMilliseconds());
        for (int i = Game.perfLog_RecentAITimes.Count - 1; i >= 10; i--)
            Game.perfLog_RecentAITimes.RemoveAt(i);

        ZenmevelDebugging.ResetStopwatch();
    }
    #region Player Fleet Location Things
    /// <summary>
    /// Returns the first node of HomeFleet type in AllMetaMapNodes, or null if there is none.
    /// </summary>
    public MetaMapNode GetHomeFleet()
    {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
            if (Node.TypeData.Type != MetaMapNodeType.HomeFleet)
                continue;
            return Node;
        }
        return null;
    }

    /// <summary>
    /// Returns null when there is no home fleet. Otherwise the docked-node lookup and its two
    /// requirement flags are left to the fleet node.
    /// </summary>
    public MetaMapNode GetHomeFleetDockedNode(bool RequireMajorNode = false, bool RequireMarketNode = false)
    {
        MetaMapNode Node = World.Instance.GetHomeFleet();
        if (Node == null)
            return null;
        return Node.GetNodeIsDockedAt(RequireMajorNode, RequireMarketNode);
    }

    public MetaMapNode GetHomeFleetNearestDockableNode()
    {
        MetaMapNode Node = World.Instance.GetHomeFleet();
        if (Node == null)
            return null;
        return Node.GetNearestDockableNode();
    }

    /// <summary>
    /// Prefers a destroyed Hydral planet. A black market is searched for only when no such planet
    /// exists.
    /// </summary>
    public MetaMapNode GetDestroyedHydralPlanetOrBlackMarket()
    {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
            if (Node.TypeData.Type != MetaMapNodeType.DestroyedHydralPlanet)
                continue;
            return Node;
        }
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
            if (Node.TypeData.Type != MetaMapNodeType.BlackMarket)
                continue;
            return Node;
        }
        return null; //shouldn't happen
    }
    #endregion

    #region Contracts

    public Contract FindContractByID(int ContractID)
    {
        MetaMapNode ContractOrigin;
        return this.FindContractByID(ContractID, out ContractOrigin);
    }

    /// <summary>
    /// Searches every node's contracts in list order and returns the first match along with the
    /// node that holds it. After that it checks the forced-fight contract, whose origin is its
    /// ParentNode. Returns null with a null origin when nothing matches.
    /// </summary>
    public Contract FindContractByID(int ContractID, out MetaMapNode ContractOrigin)
    {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode LoopNode = World.Instance.AllMetaMapNodes[i];
            for (int j = 0; j < LoopNode.Contracts.Count; j++)
            {
                Contract LoopContract = LoopNode.Contracts[j];
                if (LoopContract.PrimaryKeyID != ContractID)
                    continue;
                ContractOrigin = LoopNode;
                return LoopContract;
            }
        }

        if (this.PlayerMustFight_Contract != null && this.PlayerMustFight_Contract.PrimaryKeyID == ContractID)
        {
            ContractOrigin = this.PlayerMustFight_Contract.ParentNode;
            return this.PlayerMustFight_Contract;
        }

        ContractOrigin = null;
        return null;
    }

    #endregion

    #region Loans

    /// <summary>
    /// Returns Unknown when neither check blocks the loan. The home fleet must be docked at a
    /// market node.
    /// </summary>
    public AbilityUseResultType GetCanTakeOutLoan(AbilityUseResult Result)
    {
        //if we're NOT in home space, then fail immediately
        if (World.Instance.GetHomeFleetDockedNode(false, true) == null)
            return AbilityUseResultType.HomeFleetNotDocked;

        // A HomeFleetNotDocked result that this process is not generating is also treated as not
        // docked, even when the local docking check passed.
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.HomeFleetNotDocked)
            return AbilityUseResultType.HomeFleetNotDocked;

        return AbilityUseResultType.Unknown;
    }
    #endregion

    #region Meeting Stuff

    /// <summary>
    /// Returns the shared tempStatic_GetRacesMeeting list, which the next call clears and refills,
    /// so callers must copy it to keep it. Unlike DoForRacesMeeting, the evaluator is required
    /// here.
    /// </summary>
    public List<RaceState> GetRacesMeeting(RaceState.EvaluatorDelegate evaluator)
    {
        this.tempStatic_GetRacesMeeting.Clear();

        for (int i = 0; i < this.Races.Count; i++)
        {
            RaceState race = this.Races[i];
            if (!evaluator(race))
                continue;

            this.tempStatic_GetRacesMeeting.Add(race);
        }

        return this.tempStatic_GetRacesMeeting;
    }
    /// <summary>
    /// A null evaluator runs the processor on every race, which is how the month logic above uses
    /// it.
    /// </summary>
    public void DoForRacesMeeting(RaceState.EvaluatorDelegate evaluator, RaceState.ProcessorDelegate processor)
    {
        for (int i = 0; i < this.Races.Count; i++)
        {
            RaceState race = this.Races[i];
            if (evaluator != null && !evaluator(race))
                continue;

            processor(race);
        }
    }
    public double GetRaceTopscoreD(RaceState.DoubleScoreDelegate evaluator)
    {
        return this.GetRaceTopscoreD(this.Races, evaluator);
    }
    /// <summary>
    /// Starts from zero, so an empty list or all-negative scores return 0, not the true maximum.
    /// </summary>
    public double GetRaceTopscoreD(List<RaceState> WorkingRaces, RaceState.DoubleScoreDelegate evaluator)
    {
        double topScore = 00;
        double score = 00;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            score = evaluator(race);
            if (score > topScore)
                topScore = score;
        }
        return topScore;
    }
    public RaceState GetRaceWithBestScoreD(RaceState.DoubleScoreDelegate evaluator)
    {
        return this.GetRaceWithBestScoreD(this.Races, evaluator);
    }
    /// <summary>
    /// Returns null if no race scores above zero. On ties the earliest race in the list is kept.
    /// </summary>
    public RaceState GetRaceWithBestScoreD(List<RaceState> WorkingRaces, RaceState.DoubleScoreDelegate evaluator)
    {
        RaceState result = null;
        double bestScore = 00;
        double score = 00;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            score = evaluator(race);
            if (score > bestScore)
            {
                result = race;
                bestScore = score;
            }
        }
        return result;
    }
    public int GetRankOfRaceD(RaceState RaceToCheck, RaceState.DoubleScoreDelegate evaluator)
    {
        return this.GetRankOfRaceD(RaceToCheck, this.Races, evaluator);
    }
    /// <summary>
    /// The rank is 1 plus the number of other races scoring strictly higher, so ties share a rank.
    /// With scores 8, 8, 5 and 3, both 8s rank 1 and the 5 ranks 3.
    /// </summary>
    public int GetRankOfRaceD(RaceState RaceToCheck, List<RaceState> WorkingRaces, RaceState.DoubleScoreDelegate evaluator)
    {
        double scoreToCheck = evaluator(RaceToCheck);
        int rank = 1;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            if (race == RaceToCheck)
                continue;
            if (evaluator(race) > scoreToCheck)
                rank++;
        }
        return rank;
    }

    /// <summary>
    /// Scores are cached on each race before sorting, so the evaluator runs once per race.
    /// Descending order with KeepOnlyThisMany set to 2 leaves the two highest scorers. A
    /// KeepOnlyThisMany of zero or less empties the list.
    /// </summary>
    public void SortAndEliminateRacesByScoreD(List<RaceState> WorkingRaces, int KeepOnlyThisMany, bool SortAsc, RaceState.DoubleScoreDelegate evaluator)
    {
        // Sorting and trimming the world's own Races list would reorder and drop races for every
        // user. The call is logged and refused.
        if (WorkingRaces == this.Races)
        {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("SortAndEliminateRacesByScore called for World.Instance.Races -- that's a no-no!", Verbosity.Displayed);
            return;
        }
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState active = WorkingRaces[i];
            active.WorkingScoreForSortOnlyD = evaluator(active);
        }
        // Equal scores compare as 0. Otherwise SortAsc picks ascending order and false picks
        // descending by swapping the operands.
        WorkingRaces.Sort(delegate (RaceState race, RaceState race2)
        {
            if (SortAsc)
            {
                if (race.WorkingScoreForSortOnlyD == race2.WorkingScoreForSortOnlyD)
                    return (0);
                else
                    return race.WorkingScoreForSortOnlyD.CompareTo(race2.WorkingScoreForSortOnlyD);
            }
            else
            {
                if (race.WorkingScoreForSortOnlyD == race2.WorkingScoreForSortOnlyD)
                    return (0);
                else
                    return race2.WorkingScoreForSortOnlyD.CompareTo(race.WorkingScoreForSortOnlyD);
            }
        });
        // Removes from the tail, which after the sort holds the lowest or highest scorers
        // depending on SortAsc.
        while (WorkingRaces.Count > KeepOnlyThisMany && WorkingRaces.Count > 0)
            WorkingRaces.RemoveAt(WorkingRaces.Count - 1);
    }


    public int GetRaceTopscoreI(RaceState.IntScoreDelegate evaluator)
    {
        return this.GetRaceTopscoreI(this.Races, evaluator);
    }
    /// <summary>
    /// The integer counterpart of GetRaceTopscoreD, with the same zero floor.
    /// </summary>
    public int GetRaceTopscoreI(List<RaceState> WorkingRaces, RaceState.IntScoreDelegate evaluator)
    {
        int topScore = 0;
        int score = 0;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            score = evaluator(race);
            if (score > topScore)
                topScore = score;
        }
        return topScore;
    }
    public RaceState GetRaceWithBestScoreI(RaceState.IntScoreDelegate evaluator)
    {
        return this.GetRaceWithBestScoreI(this.Races, evaluator);
    }
    /// <summary>
    /// Integer version of GetRaceWithBestScoreD. It returns null when no score exceeds zero, and
    /// the earliest race wins ties.
    /// </summary>
    public RaceState GetRaceWithBestScoreI(List<RaceState> WorkingRaces, RaceState.IntScoreDelegate evaluator)
    {
        RaceState result = null;
        int bestScore = 0;
        int score = 0;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            score = evaluator(race);
            if (score > bestScore)
            {
                result = race;
                bestScore = score;
            }
        }
        return result;
    }
    public int GetRankOfRaceI(RaceState RaceToCheck, RaceState.IntScoreDelegate evaluator)
    {
        return this.GetRankOfRaceI(RaceToCheck, this.Races, evaluator);
    }
    /// <summary>
    /// Integer version of GetRankOfRaceD. Ties share a rank, and only strictly higher scores push
    /// the rank down.
    /// </summary>
    public int GetRankOfRaceI(RaceState RaceToCheck, List<RaceState> WorkingRaces, RaceState.IntScoreDelegate evaluator)
    {
        int scoreToCheck = evaluator(RaceToCheck);
        int rank = 1;
        for (int i = 0; i < WorkingRaces.Count; i++)
        {
            RaceState race = WorkingRaces[i];
            if (race == RaceToCheck)
                continue;
            if (evaluator(race) > scoreToCheck)
                rank++;
        }
        return rank;
    }
    #endregion
}
