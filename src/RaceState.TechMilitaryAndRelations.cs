/*
 * Keeps a race's periodic statistics, its military strength, its tech gains and its dealings with
 * other races. RecordHistoricalData adds one point per graph series and trims every series to its
 * newest 3000 points. The ship multiplier getters read precalculated per-scale arrays, which are
 * rebuilt lazily whenever PrecalculatedAutoresolveAttackPowerMultiplier_Base is zero, and then
 * apply adjustments for the ship group and for Burlust turmoil. DoGainedSpacefaringLogic sets
 * IsSpacefaring before it calls DoInitialSpacefaringHullUnlocks, so the tally of spacefaring races
 * there includes this race. The private Apply* helpers and
 * CheckForAbettingTheEnemyCascadeInfluence act through ShiftAttitude, which changes only this
 * race's attitude toward the other race.
 */
using System;
using System.Collections.Generic;
using System.Xml; //used for saving & loading
using UnityEngine;

public partial class RaceState {
    /// <summary>
    /// Adds exactly one point to every population series and every fleet series on each call, then
    /// drops the oldest points. Ground power is a double, so it is clamped to int.MaxValue before
    /// the cast, because a larger double has no meaningful int value. Smaller values are rounded
    /// up, so 12.2 is stored as 13.
    /// </summary>
    public void RecordHistoricalData()
    {
        double effectiveGroundPower = GetEffectiveTotalGroundPower();
        int effectiveGroundPowerInt = 0;
        if (effectiveGroundPower > int.MaxValue)
            effectiveGroundPowerInt = int.MaxValue;
        else
            effectiveGroundPowerInt = (int)Math.Ceiling(effectiveGroundPower);


        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Population].Add(HistoricalDataPoint.Create(GetSystemWideTotalPopulation(true)));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Buildings].Add(HistoricalDataPoint.Create(GetSystemWideTotalBuildings()));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Outposts].Add(HistoricalDataPoint.Create(GetNumberOfOwnedOutposts()));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Planets].Add(HistoricalDataPoint.Create(GetNumberOfOwnedPlanets()));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.GroundPower].Add(HistoricalDataPoint.Create(effectiveGroundPowerInt));

        // The two stockpiles are added before rounding, so this total can differ from the sum of
        // the two series below: 1.4 + 1.4 gives 2.8, which stores 3, while each part stores 1.
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.AFA_All].Add(HistoricalDataPoint.Create(Mathf.RoundToInt(GetTotalStockpileOfResource(StockpileItemType.AntiFederationDemonstrators) +
            GetTotalStockpileOfResource(StockpileItemType.AntiFederationInsurgents))));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.AFA_Demonstrators].Add(HistoricalDataPoint.Create(Mathf.RoundToInt(GetTotalStockpileOfResource(StockpileItemType.AntiFederationDemonstrators))));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.AFA_Insurgents].Add(HistoricalDataPoint.Create(Mathf.RoundToInt(GetTotalStockpileOfResource(StockpileItemType.AntiFederationInsurgents))));

        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.PersonnelTransports].Add(HistoricalDataPoint.Create(Mathf.RoundToInt(GetTotalStockpileOfResource(StockpileItemType.PersonnelTransports))));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Wars].Add(HistoricalDataPoint.Create(GetCountOfWars(true)));
        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Smugglers].Add(HistoricalDataPoint.Create(Mathf.RoundToInt(GetTotalStockpileOfResource(StockpileItemType.Smugglers))));

        HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.EnemySpyProbesAtMyPlanets].Add(HistoricalDataPoint.Create(GetTotalNumberOfEnemySpyProbesOnMyPlanets()));
        // RemoveAt(0) drops from the front, so each series keeps its newest 3000 points. The while
        // loop removes all of the excess, not just one point, so a series that is already over the
        // limit is trimmed in one call.
        for (PopulationGraphWindowDisplayType i = PopulationGraphWindowDisplayType.Population; i < PopulationGraphWindowDisplayType.Length; i++)
        {
            while(HistoricalPopulationGraphData[i].Count > 3000)
                HistoricalPopulationGraphData[i].RemoveAt(0);
        }


        HistoricalShipsDataByScale[FleetGraphWindowDisplayType.EffectivePower].Add(HistoricalDataPoint.Create(GetTotalEffectiveArmadaPower()));
        HistoricalShipsDataByScale[FleetGraphWindowDisplayType.BasePower].Add(HistoricalDataPoint.Create(GetTotalBaseArmadaPower()));
        HistoricalShipsDataByScale[FleetGraphWindowDisplayType.ArmadaCount].Add(HistoricalDataPoint.Create(GetTotalArmadas()));
        // Applies the same 3000-point cap to the fleet series, each walked from EffectivePower up
        // to but not including Length.
        for (FleetGraphWindowDisplayType i = FleetGraphWindowDisplayType.EffectivePower; i < FleetGraphWindowDisplayType.Length; i++)
        {
            while (HistoricalShipsDataByScale[i].Count > 3000)
                HistoricalShipsDataByScale[i].RemoveAt(0);
        }
    }

    /// <summary>
    /// Sums, over this race's planets, the spy probes of every race that is not allied.
    /// GetIsAlliedWith is true for this race's own type, so its own probes are never counted.
    /// </summary>
    private int GetTotalNumberOfEnemySpyProbesOnMyPlanets()
    {
        int result = 0;
        DoForPlanets(delegate (MetaMapNode Planet)
        {
            for (RaceType i = RaceType.None; i < RaceType.Length; i++)
            {
                if (GetIsAlliedWith(i))
                    continue;

                result += Planet.SpyProbesByRace[i];
            }
        });
        return result;
    }

    public int GetSystemWideTotalBuildings()
    {
        int result = 0;
        DoForPlanets(delegate (MetaMapNode Planet)
        {
            result += Planet.GetTotalNumberOfBuildings();
        });
        return result;
    }

    /// <summary>
    /// Unlocks at most one tech per call. It picks the first tech in enum order that is
    /// auto-learned, has reached its start year, is not yet researched and does not list this race
    /// as ineligible. When several techs qualify, they arrive one per call.
    /// </summary>
    public void DoMonthlyTechUnlockChecks()
    {
        if (!GetIsStillAlive(false)) return;

        // Next(0, 100) yields 0 to 99, so values 0 and 1 skip the whole check, a 2 in 100 chance
        // each month.
        if (Configuration.PermanentRandom.Next(0, 100) < 2) return; //just put a little random noise in
        
        float currentYear = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
        
        for (TechType i = TechType.SolettaArray; i < TechType.Length; i++)
        {
            TechTypeData data = i.GetData();
            if (!data.IsAutoLearnedAsSoonAsBecomesAvailableToRace) continue;
            if (data.MinYearForResearchStart > currentYear) continue;
            if (ResearchedTechs.Contains(i)) continue;

            if (data.IneligibleRaces.Contains(TypeData.Type)) continue;

            // The discovery is logged on the state of the owner of this race's most compatible
            // planet. With no such planet nothing is logged, but the tech below is still unlocked.
            MetaMapNode planet = GetMostCompatibleOwnedPlanet();
            if(planet != null)
            {
                RaceAction action = RaceAction.Create(this, RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough);
                action.RelatedTechType = i;
                planet.Owner.State.PassiveLogAction(action);
            }
            UnlockTech(i);
            return;
        }
    }
    /// <summary>
    /// Gives each major dockable planet owned by this race a set of defense armadas. Their number
    /// and strength grow with the number of spacefaring races in the world. Only the first
    /// parameter is read through no path here; the strength table alone decides the result.
    /// </summary>
    public void DoInitialSpacefaringHullUnlocks(bool IsFirstRace, bool DiscoveredNaturally, bool DeliveredIt)
    {
        NotificationTypeData.Hook_RaceBecomesSpacefaring(TypeData.Type, DiscoveredNaturally);
        // Counts every race flagged as spacefaring at this moment. When called from
        // DoGainedSpacefaringLogic the flag is already set on this race, so it counts itself.
        int spacefaringRaces = 0;
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            if (World.Instance.Races[i].IsSpacefaring)
                spacefaringRaces++;
        }

        int armadasPerPlanet = 3;
        int strengthPerArmada = 10;


        
        // Counts of 0, 1 or more than 8 keep the defaults of 3 armadas at 10 power. For example,
        // with 4 spacefaring races each qualifying planet gets 4 armadas of 30 power, 120 in all.
        switch(spacefaringRaces)
        {
            case 2:
                armadasPerPlanet = 3;
                strengthPerArmada = 20;
                break;
            case 3:
                armadasPerPlanet = 4;
                strengthPerArmada = 20;
                break;
            case 4:
                armadasPerPlanet = 4;
                strengthPerArmada = 30;
                break;
            case 5:
                armadasPerPlanet = 5;
                strengthPerArmada = 30;
                break;
            case 6:
                armadasPerPlanet = 5;
                strengthPerArmada = 40;
                break;
            case 7:
                armadasPerPlanet = 6;
                strengthPerArmada = 50;
                break;
            case 8:
                armadasPerPlanet = 6;
                strengthPerArmada = 60;
                break;
        }

        for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
        {
            MetaMapNode planet = World.Instance.AllPlanets[i];
            if (!planet.TypeData.IsMajorDockableNode)
                continue;
            // Both tests must pass, so unowned or foreign docks and minor nodes get nothing.
            if (planet.Owner.Type != TypeData.Type)
                continue;

            for (int k = 0; k < armadasPerPlanet; k++)
            {
                Armada armada = Armada.Create();
                armada.AddPower(strengthPerArmada);
                // The armada is placed on the planet before its consistency check, and armada
                // priorities are recalculated after each armada rather than once per planet.
                planet.AddDefenseArmada(armada);
                armada.DoConsistencyChecks();
                ReevaluateAllArmadaPriorities();
            }
        }
    }

    /// <summary>
    /// This returns a raw value that can go negative and affects a few areas. It MUST stay above -1.0f, though,
    /// or it will break because we expect the % increase/decrease to be lower than -100%.
    /// </summary>
    public float GetShipShieldAndHullMultiplier(ShipScale Scale, bool IsForShield, ShipGroup Group)
    {
        // Zero in the base autoresolve multiplier is the sign that nothing has been computed yet.
        // A base that really is zero would therefore trigger a recalculation on every call.
        if (PrecalculatedAutoresolveAttackPowerMultiplier_Base == 0)
            RecalculateHullAndShieldMultipliers(); //don't call this.EndTurnPowerProjectionRecalcs(); as this can be called from a different thread than the normal monthly update

        // Scale is used as an index into the per-scale arrays, so each ShipScale value must have a
        // slot in both of them.
        float result = IsForShield ? PrecalculatedShieldMultiplier[(int)Scale] : PrecalculatedHullMultiplier[(int)Scale]; //don't use this.PrecalculatedAutoresolveAttackPowerMultiplier_Base here

        // Normal ships keep the precalculated value, and pirate and Obscura ships add the
        // world-wide growth. For example, a hull multiplier of 0.5 with pirate growth of 0.2 gives
        // 0.7. Groups not listed here are returned unchanged.
        switch (Group)
        {
            case ShipGroup.Normal:
                //no extra modifier
                break;
            case ShipGroup.Pirate:
                result += World.Instance.PirateShipPowerGrowth;
                break;
            case ShipGroup.Obscura:
                result += World.Instance.ObscuraShipPowerGrowth;
                break;
        }

        return result;
    }
    /// <summary>
    /// Works like the hull and shield getter, except that normal ships are also scaled by
    /// RageMomentum and every group is doubled during Burlust turmoil. For example, base 0.4 with
    /// rage 0.25 gives 0.5, and 1.0 during turmoil.
    /// </summary>
    public float GetShipAttackPowerMultiplier(ShipScale Scale, ShipGroup Group)
    {
        //Local Logic
        if (PrecalculatedAutoresolveAttackPowerMultiplier_Base == 0)
            RecalculateHullAndShieldMultipliers(); //don't call this.EndTurnPowerProjectionRecalcs(); as this can be called from a different thread than the normal monthly update

        float result = PrecalculatedAttackPowerMultiplier[(int)Scale]; //don't use this.PrecalculatedAutoresolveAttackPowerMultiplier_Base here

        switch(Group)
        {
            case ShipGroup.Normal:
                if (RageMomentum != 0) //faster to do this than to multiply by 1f all the damn time
                    result *= (1f + RageMomentum);
                break;
            case ShipGroup.Pirate:
                result += World.Instance.PirateShipPowerGrowth;
                break;
            case ShipGroup.Obscura:
                result += World.Instance.ObscuraShipPowerGrowth;
                break;
        }

        // The doubling comes after the group step, so it doubles the pirate and Obscura growth as
        // well.
        if (RemainingMonthsOfBurlustTurmoil > 0)
            result *= 2f;

        return result;
    }
    public float GetShipAutoResolveMultiplier(ShipGroup Group)
    {
        return GetShipAutoResolveMultiplier(Group, null);
    }
    /// <summary>
    /// Uses the single base autoresolve value instead of a per-scale entry, then applies the same
    /// group and turmoil steps as GetShipAttackPowerMultiplier. When LogTarget is not null, each
    /// step is written to it as text with two decimals.
    /// </summary>
    public float GetShipAutoResolveMultiplier(ShipGroup Group, ZenmevelCharacterBuffer LogTarget)
    {
        //Local Logic
        if (PrecalculatedAutoresolveAttackPowerMultiplier_Base == 0)
            RecalculateHullAndShieldMultipliers(); //don't call this.EndTurnPowerProjectionRecalcs(); as this can be called from a different thread than the normal monthly update

        float result = PrecalculatedAutoresolveAttackPowerMultiplier_Base;

        switch (Group)
        {
            case ShipGroup.Normal:
                if (RageMomentum != 0) //faster to do this than to multiply by 1f all the damn time
                {
                    result *= (1f + RageMomentum);
                    if (LogTarget != null)
                    {
                        LogTarget.Add(Environment.NewLine).Add("multiplier *= 1f + this.RageMomentum = ").Add(result.ToString("0.##"));
                    }
                }
                break;
            case ShipGroup.Pirate:
                result += World.Instance.PirateShipPowerGrowth;
                break;
            case ShipGroup.Obscura:
                result += World.Instance.ObscuraShipPowerGrowth;
                break;
        }

        if (LogTarget != null)
        {
            LogTarget.Add(Environment.NewLine).Add("= GetShipAutoResolveMultiplier");
            // The value printed here already includes the rage or growth adjustment made in the
            // switch above.
            LogTarget.Add(Environment.NewLine).Add("multiplier = ( PirateScale <= 0 ? this.PrecalculatedAutoresolveAttackPowerMultiplier_Normal : this.PrecalculatedAutoresolveAttackPowerMultiplier_Pirate ) = ").Add(result.ToString("0.##"));
        }

        if (RemainingMonthsOfBurlustTurmoil > 0)
        {
            result *= 2f;
            if (LogTarget != null)
            {
                LogTarget.Add(Environment.NewLine).Add("since this.RemainingMonthsOfBurlustTurmoil > 0, multiplier *= 2f = ").Add(result.ToString("0.##"));
            }
        }
        return result;
    }
    public bool IsNotSpacefaring
    {
        get
        {
            return !IsSpacefaring;
        }
    }
    /// <summary>
    /// Selects the action by its position in the military list or the peaceable list, then defers
    /// to the overload that takes the action itself.
    /// </summary>
    public bool EndAction(int ActionIndex, bool IsMilitary = true, bool ForceEnd = false)
    {
        if (IsMilitary)
            return EndAction(this.CurrentMilitaryActions[ActionIndex], IsMilitary, ForceEnd);
        else
            return EndAction(this.CurrentPeaceableActions[ActionIndex], IsMilitary, ForceEnd);
    }
    /// <summary>
    /// Returns false and keeps the action while it has months left and one of three rules still
    /// holds: it needs a planet type the race still has, it needs moons the race still has, or it
    /// is an attack on a race held in a forced war. ForceEnd bypasses only the first two rules.
    /// Once no months remain, the action always ends.
    /// </summary>
    public bool EndAction(RaceAction Action, bool IsMilitary, bool ForceEnd)
    {
        if (Action.RemainingMonths > 0)
        {
            if(Action.TypeData.NeverStopsUnlessLosesAllRequiredPlanetTypes && !ForceEnd)
            {
                // An action that needs no planet type skips this check, even when its type says it
                // never stops.
                if (Action.TypeData.RequiresPlanetType.Count > 0)
                {
                    bool foundMatchingPlanet = false;
                    for (int i = 0; i < Action.TypeData.RequiresPlanetType.Count; i++)
                    {
                        if (GetHasPlanetOfType(Action.TypeData.RequiresPlanetType[i]))
                        {
                            foundMatchingPlanet = true;
                            break;
                        }
                    }
                    if (foundMatchingPlanet)
                        return false;
                }
            }

            if(Action.TypeData.NeverStopsUnlessHasNoMoons && !ForceEnd)
            {
                MetaMapNode moons = GetPlanetWithResource(StockpileItemType.UncolonizedMoons);
                if (moons != null)
                    return false;
            }

            // This check ignores ForceEnd, so even a forced end cannot stop an attack while the
            // forced war lasts.
            if (Action.TypeData.IsAttackAction && Action.TargetNode != null && GetIsInForcedWarWith(Action.TargetNode.Owner.Type))
                return false;
        }

        // Any action ending before it completed is counted as premature in the statistics.
        if (!Action.DidComplete)
            StatisticSet.RecordActionEndedPrematurely(Action.TypeData.Type);

        // The action is removed before the attack check below, so the GetIsAttacking calls there
        // see the lists without it.
        if (IsMilitary)
            CurrentMilitaryActions.Remove(Action);
        else
            CurrentPeaceableActions.Remove(Action);

        if (Action.TypeData.IsAttackAction)
        {
            if (Action.TargetNode != null
                && Action.TargetNode.Owner != null
                && Action.TargetNode.Owner.State != null)
            {
                // The war-ended notice fires only when neither side is still attacking the other
                // after this removal. Another attack action running in either direction keeps the
                // war on.
                if (!GetIsAttacking(Action.TargetNode.Owner.State)
                    && !Action.TargetNode.Owner.State.GetIsAttacking(this))
                    NotificationTypeData.Hook_WarEnded(TypeData.Type, Action.TargetNode.Owner.Type);
            }
        }

        NotificationTypeData.Hook_RaceActionEnded(Action, TypeData.Type);
        return true;
    }
    /// <summary>
    /// A month value of 0 means no forced war. A forced war lasts 40 months: one started in month
    /// 100 still holds in month 139, because 100 &gt; 99, but ends in month 140, because 100 &gt;
    /// 100 is false.
    /// </summary>
    public bool GetIsInForcedWarWith(RaceType Other)
    {
        if (MonthForcedWarStartedTowardsRace[Other] > 0 &&
            MonthForcedWarStartedTowardsRace[Other] > World.Instance.SolarMonths - 40)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Passes three limits in order: the betrayal cap, which refuses only once the count is above
    /// it, then the hard MaxArmadas cap, then a target based on population. For example, population
    /// 500 at 25 per armada allows 20. Population 100 would allow 4, but the floor raises the
    /// target to 10.
    /// </summary>
    public bool GetMayBuildMoreArmadas()
    {
        int armadasCurrently = GetTotalArmadas();

        if (IsBetrayalControlledRace && armadasCurrently > GetBetrayalControlledRaceArmadaCap())
            return false;
        if (armadasCurrently >= this.MaxArmadas)
            return false;
        float armadasWeShouldHave = GetTotalPopulationOfAllProfessions() / TypeData.PopulationUnitsRequiredToSupportOneArmada;
        if (armadasWeShouldHave < 10f)
            armadasWeShouldHave = 10f;

        if (armadasCurrently >= armadasWeShouldHave)
            return false;

        return true;
    }
    /// <summary>
    /// Starts from 3 and adds each tech's bonus when this race or the player has researched it. A
    /// tech in both lists is counted only once, because each tech is visited once.
    /// </summary>
    public int GetBetrayalControlledRaceArmadaCap()
    {
        int result = 3;
        for (TechType i = TechType.SolettaArray; i < TechType.Length; i++)
        {
            if (i.GetData().IncreasesBetrayalControlledRaceArmadaCap <= 0) continue;
            if (!ResearchedTechs.Contains(i) && !World.Instance.PlayerTechs.Contains(i))
            {
                continue;
            }
            result += i.GetData().IncreasesBetrayalControlledRaceArmadaCap;
        }
        return result;
    }
    /// <summary>
    /// Builds the range name, the attitude to two decimals, then a label. The Allied label
    /// overwrites the AtWar label, so two races in the same alliance that are fighting still read
    /// as allied. The label is appended right after the closing parenthesis, with no separator
    /// added.
    /// </summary>
    public string GetAttitudeString(RaceType Other)
    {
        float attitude = GetAttitude(Other);
        String description = AttitudeRangeTypeData.GetRangeFor(attitude).GetData().Name;
        string alliance = "";
        if (GetIsAttacking(Other.GetData().State)
            || Other.GetData().State.GetIsAttacking(this))
            alliance = Language.Current.GetValue("AtWar");
        string extraString = "";
        if (CurrentAlliance != AllianceType.None
            && CurrentAlliance == Other.GetData().State.CurrentAlliance)
            alliance = Language.Current.GetValue("Allied");

        // The shared temporary buffer is released in finally, so it is freed even if formatting
        // throws. The string is produced by ToString before the release runs.
        ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try
        {
            buffer.Add(description).Add(" (").Add(attitude.ToString("0.##")).Add(")").Add(alliance).Add(extraString);
            return buffer.ToString();
        }
        finally
        {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    }
    public string GetInfluenceString()
    {
        float influence = Influence;
        String description = InfluenceRangeTypeData.GetRangeFor(influence).GetData().Name;

        ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try
        {
            buffer.Add(description).Add(" (").Add(influence.ToString("0.##")).Add(")");
            return buffer.ToString();
        }
        finally
        {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    }
    /// <summary>
    /// The return inside the delegate only ends that one callback, so the null check is what keeps
    /// the first drastic action found instead of a later one.
    /// </summary>
    public RaceAction GetCurrentDrasticAction()
    {
        RaceAction drasticAction = null;
        DoForActions(delegate (RaceAction action)
        {
            if (drasticAction == null && action.TypeData.IsDrasticAction)
            {
                drasticAction = action;
                return;
            }
        });
        return drasticAction;
    }
    /// <summary>
    /// Here there is no null check, so if several spacefaring-development actions exist, the last
    /// one visited sets the time. Seconds already spent in the current month are then subtracted:
    /// 120 seconds with 30.4 of progress gives 120 - 30 = 90.
    /// </summary>
    public int GetSecondsRemainingUntilSpacefaringDisplayOnly()
    {
        if (IsSpacefaring)
            return 0;

        int timeRemaining = 0;
        DoForActions(delegate (RaceAction action)
        {
            if (action.TypeData.Type == RaceActionType.DevelopSpacefaringTechnology)
            {
                timeRemaining = action.GetSecondsToTargetDisplayOnly();
                return;
            }
        });

        if (timeRemaining > 0)
        {
            timeRemaining -= Mathf.RoundToInt((float)World.Instance.SecondsProgressTowardNextMonth);
        }
        return timeRemaining;
    }
    public Armada CreateNewRaceArmada()
    {
        return CreateNewRaceArmada(ShipType.None);
    }
    /// <summary>
    /// The power starts as a quarter of the average base armada power, with a floor of 10. It is
    /// then raised to the floor for the current band of elapsed game years, and a small random
    /// extra is added. For example, an average of 100 gives 25; at 40 years the band above 36
    /// raises it to 30, and Next(0, 4) adds 0 to 3, giving 30 to 33.
    /// </summary>
    public Armada CreateNewRaceArmada(ShipType CenterpieceType)
    {
        int powerBonus = GetAverageBaseArmadaPower() / 4;
        if (powerBonus < 10)
            powerBonus = 10;
        // This counts the years of game time elapsed since the start, whatever the state of war.
        float yearsOfPeace = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

        if (yearsOfPeace > 63)
        {
            if (powerBonus < 45)
                powerBonus = 45;
            // Next's upper bound is exclusive, so this adds 0 to 5. A power already above the band
            // floor keeps its value and still gets the extra.
            powerBonus += Configuration.PermanentRandom.Next(0, 6);
        }
        else if (yearsOfPeace > 54)
        {
            if (powerBonus < 40)
                powerBonus = 40;
            powerBonus += Configuration.PermanentRandom.Next(0, 5);
        }
        else if (yearsOfPeace > 45)
        {
            if (powerBonus < 35)
                powerBonus = 35;
            powerBonus += Configuration.PermanentRandom.Next(0, 5);
        }
        else if (yearsOfPeace > 36)
        {
            if (powerBonus < 30)
                powerBonus = 30;
            powerBonus += Configuration.PermanentRandom.Next(0, 4);
        }
        else if (yearsOfPeace > 27)
        {
            if (powerBonus < 25)
                powerBonus = 25;
            powerBonus += Configuration.PermanentRandom.Next(0, 4);
        }
        else if (yearsOfPeace > 18)
        {
            if (powerBonus < 20)
                powerBonus = 20;
            powerBonus += Configuration.PermanentRandom.Next(0, 3);
        }
        else if (yearsOfPeace > 9)
        {
            if (powerBonus < 15)
                powerBonus = 15;
            powerBonus += Configuration.PermanentRandom.Next(0, 3);
        }
        else
        {
            if (powerBonus < 10)
                powerBonus = 10;
            powerBonus += Configuration.PermanentRandom.Next(0, 3);
        }
        return CreateNewRaceArmada(CenterpieceType, powerBonus);
    }
    /// <summary>
    /// Every armada this race creates passes through this method. Power is added after creation and
    /// the consistency check runs last, on the finished armada.
    /// </summary>
    public Armada CreateNewRaceArmada(ShipType CenterpieceType, int Power)
    {
        if(IsBetrayalControlledRace) //Construct smaller fleets for the betrayal race, because fleet consolidation (which should really be improved) is such a hassle
            Power = 1;

        Armada result = Armada.Create(CenterpieceType);
        result.AddPower(Power);
        result.DoConsistencyChecks();
        return result;
    }
    /// <summary>
    /// Scans planets first and outposts only if no planet matched. A node qualifies when it holds
    /// at least one building whose type speeds up ship construction by a factor above 1.
    /// </summary>
    public bool GetHasUnsuppressedShipProducer()
    {
        bool foundOne = false;
        MetaMapNode.ProcessorDelegate searcher = delegate (MetaMapNode City)
        {
            // A node with any building that speeds up ship construction counts. The return only
            // stops this one city, not the outer walk.
            for (NodeBuildingType thisBuildingType = NodeBuildingType.SolarShield; thisBuildingType < NodeBuildingType.Length; thisBuildingType++)
            {
                if (City.Buildings[thisBuildingType] <= 0)
                    continue; //can't be any shipbuilding there
                if (thisBuildingType.GetData().ShipConstructionSpeedMultiplier > 1f)
                {
                    foundOne = true;
                    return;
                }
            }
        };

        DoForPlanets(searcher);
        if (!foundOne)
            DoForOutposts(searcher);

        return foundOne;
    }
    /// <summary>
    /// Counts every entry of that type, so a modifier applied twice counts as 2.
    /// </summary>
    public int GetCountOfActiveModifiersOfType(MetagameModifierType Type)
    {
        int result = 0;
        for (int i = 0; i < Modifiers.Count; i++)
            if (Modifiers[i].Modifier == Type)
                result++;
        return result;
    }
    /// <summary>
    /// A war in either direction qualifies. The else-if makes sure a race in a mutual war is passed
    /// to Processor once, not twice.
    /// </summary>
    public void DoForRacesIAmAtWarWith(ProcessorDelegate Processor)
    {
        World.Instance.DoForRacesMeeting(null, delegate (RaceState state)
        {
            if (GetIsAttacking(state))
                Processor(state);
            else if (state.GetIsAttacking(this))
                Processor(state);
        });
    }
    /// <summary>
    /// Without an alliance there is nothing to match. Otherwise every visited race in the same
    /// alliance is passed on, this race included if the walk visits it.
    /// </summary>
    public void DoForRacesIAmAlliedWith(ProcessorDelegate Processor)
    {
        if (CurrentAlliance == AllianceType.None)
            return;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState state)
        {
            if (CurrentAlliance != AllianceType.None
                && state.CurrentAlliance == CurrentAlliance)
                Processor(state);
        });
    }
    public void DoForRaces(ProcessorDelegate Processor)
    {
        World.Instance.DoForRacesMeeting(null, delegate (RaceState state)
        {
            Processor(state);
        });
    }
    /// <summary>
    /// Having TheFuzz on any planet replaces the race's own cowardice multiplier with a fixed 3.0,
    /// whether that value is higher or lower.
    /// </summary>
    public float GetCowardiceMultiplier()
    {
        if (GetHasDiseaseAnywhere(DiseaseType.TheFuzz))
            return 3.0f;

        return TypeData.CowardiceMultiplier;
    }
    public bool SendSpyProbeToRandomValidTarget()
    {
        //Build up random bag to pull a random target
        ZenmevelRandomDrawBag<MetaMapNode> validSpyTargets = new ZenmevelRandomDrawBag<MetaMapNode>();
        // A planet is picked with probability 100 minus its wellbeing as a percentage, so a
        // wellbeing of 0.7 gives a 30 percent chance. The roll is drawn from 0 to 100 to match.
        World.Instance.DoForPlanets(delegate (MetaMapNode node)
        {
            // GetIsAlliedWith is true for this race's own type, so its own planets are never
            // targets.
            if (GetIsAlliedWith(node.Owner.Type))
                return; //cannot spy on allies
            if (node.TypeData.IsFleetNode)
                return; //can't target fleets
            float spyResistance = 100.0f - node.GetWellbeingMultiplier() * 100f;
            if (Configuration.PermanentRandom.NextFloat(0f, 100f) < spyResistance)
            {
                validSpyTargets.AddItem(node, 1);
            }
        });

        //Send spy probe to random target
        if (!validSpyTargets.GetHasItems())
            return false;

        MetaMapNode planetToSpyOn = validSpyTargets.PickRandomItemAndReplace(Configuration.PermanentRandom);
        // The probe is counted under this race's type, which is the count
        // GetTotalNumberOfEnemySpyProbesOnMyPlanets reads for other races.
        planetToSpyOn.SpyProbesByRace[TypeData.Type]++;

        return true;
    }
    /// <summary>
    /// For each met race, this may lower this race's attitude toward that race in response to an
    /// influence gain; both the Scholar step and the main penalty go through ShiftAttitude. A gain
    /// of zero or less does nothing.
    /// </summary>
    public void CheckForAbettingTheEnemyCascadeInfluence(float InfluenceGain, bool DoPredictionOnly)
    {
        if (InfluenceGain <= 0f)
            return; //default
        World.Instance.DoForRacesMeeting(null, delegate (RaceState state)
        {
            int shift = 0;
            float Temp = 0f;
            // When the other race is Scholar, the shift depends on this race's type; when this
            // race is Scholar, it depends on the other race's type. Two Scholars land in the first
            // branch. Types not listed keep a shift of 0.
            if (state.TypeData.Type == RaceType.Scholar || TypeData.Type == RaceType.Scholar)
            {
                if (state.TypeData.Type == RaceType.Scholar)
                {
                    switch (TypeData.Type)
                    {
                        case RaceType.Acutian:
                            shift = -4;
                            break;
                        case RaceType.Andor:
                            shift = -5;
                            break;
                        case RaceType.Boarine:
                            shift = -4;
                            break;
                        case RaceType.Burlust:
                            shift = -5;
                            break;
                        case RaceType.Evuck:
                            shift = -4;
                            break;
                        case RaceType.Peltian:
                            shift = -4;
                            break;
                        case RaceType.Skylaxian:
                            shift = -4;
                            break;
                        case RaceType.Thoraxian:
                            shift = -4;
                            break;
                        case RaceType.Hydral:
                            shift = -5;
                            break;
                        case RaceType.Scholar:
                            shift = -4;
                            break;
                        case RaceType.Betrayal:
                            shift = -5;
                            break;
                        case RaceType.Dross:
                            shift = -4;
                            break;
                    }
                }
                else
                {
                    switch (state.TypeData.Type)
                    {
                        case RaceType.Acutian:
                            shift = -1;
                            break;
                        case RaceType.Andor:
                            shift = 0;
                            break;
                        case RaceType.Boarine:
                            shift = -1;
                            break;
                        case RaceType.Burlust:
                            shift = 0;
                            break;
                        case RaceType.Evuck:
                            shift = -1;
                            break;
                        case RaceType.Peltian:
                            shift = 0;
                            break;
                        case RaceType.Skylaxian:
                            shift = 0;
                            break;
                        case RaceType.Thoraxian:
                            shift = -1;
                            break;
                        case RaceType.Hydral:
                            shift = 0;
                            break;
                        case RaceType.Scholar:
                            shift = -2;
                            break;
                        case RaceType.Betrayal:
                            shift = 0;
                            break;
                        case RaceType.Dross:
                            shift = -3;
                            break;
                    }
                }
                // The table values are tenths: Andor facing a Scholar gets -5 × 0.1 = -0.5, and a
                // Scholar facing Dross gets -0.3.
                ShiftAttitude(state.TypeData.Type, AttitudeFactorType.MiscellaneousModifiers,
                    shift * 0.1f,
                    DoPredictionOnly);
            }
            Temp = GetAttitude(state.TypeData.Type);
            // if at war, or if they like me a lot, or if I don't like them much
            if (! (GetIsAttacking(state) || state.GetIsAttacking(this) ||
                (Temp >= 25f || Temp <= -25f && (Temp = state.GetAttitude(TypeData.Type)) <= -25f || Temp >= 25f)))
                return; // we're at Peace and they think we're neutral, so do nothing.
            Temp = InfluenceGain;
            // The shift is -0.5 × gain × (this race's best compatibility with the other's planets
            // / 100) × (the other's influence / 100). For example, gain 10, compatibility 80 and
            // influence 50 give -2. A negative influence turns the shift positive.
            ShiftAttitude(state.TypeData.Type, AttitudeFactorType.MiscellaneousModifiers,
                (-0.5f * Temp) * state.GetBestCompatibilityWith(TypeData.Type) / 100f * state.Influence / 100f,
                DoPredictionOnly);
        });
    }
    /// <summary>
    /// Steals a random 25 to 50 percent of the stealable techs, rounded up. For example, 10 techs
    /// at 0.3 gives 3. An empty list steals nothing. Each pick is removed from the list, so no tech
    /// is drawn twice.
    /// </summary>
    public int StealTechsFrom(RaceType Target, float PortionOfUnknownTechsToSteal)
    {
        List<TechType> techList = GetTechsICouldStealFrom(Target.GetData().State);
        float portion = Configuration.PermanentRandom.NextFloat(0.25f, 0.5f);
        int targetCount = Mathf.CeilToInt(techList.Count * portion);
        int result = 0;

        for (int i = 0; i < targetCount; i++)
        {
            if (techList.Count <= 0)
                break;

            //Pull random tech from list
            TechType tech = techList[Configuration.PermanentRandom.Next(0, techList.Count)];
            // A theft is logged only for techs not already researched, and only when a most
            // compatible planet exists. The tech is unlocked and counted in the result either way.
            if (!ResearchedTechs.Contains(tech))
            {
                MetaMapNode planet = GetMostCompatibleOwnedPlanet();
                if(planet != null)
                {
                    RaceAction action = RaceAction.Create(this, RaceActionType.TechnologyHasBeenStolen);
                    action.RelatedTechType = tech;
                    action.RelatedRaceType = Target;
                    planet.Owner.State.PassiveLogAction(action);
                }
            }
            UnlockTech(tech);
            //Remove from tmp list so we don't land on it again
            techList.Remove(tech);
            result++;
        }

        return result;
    }

    /// <summary>
    /// The flag and month are set first so that the spacefaring tally in
    /// DoInitialSpacefaringHullUnlocks sees this race. A pirate base forms only outside game start,
    /// for a race not marked non-piratical, and only while its influence is negative.
    /// </summary>
    public void DoGainedSpacefaringLogic(bool isDuringGameStart, bool discoveredNaturally, bool deliveredIt)
    {
        IsSpacefaring = true;
        MonthBecameSpacefaring = World.Instance.SolarMonths;

        if (!isDuringGameStart
            && !TypeData.IsNotPiratical
            && Influence < 0f)
            World.Instance.AddNewPirateBase(TypeData.Type, RaceActionType.PirateBaseFormed_SpacefaringAndDislikesHydral);

        CheckForGainedSpacefaringBleat();
        DoInitialSpacefaringHullUnlocks(isDuringGameStart, discoveredNaturally, deliveredIt);


        // Voice lines play only outside game start and only for the eight listed races; other
        // races are silent.
        if (!isDuringGameStart)
        {
            switch (TypeData.Type)
            {
                case RaceType.Acutian:
                    Game.Instance.PlayVoiceTrack(false, false, "003acutian");
                    break;
                case RaceType.Andor:
                    Game.Instance.PlayVoiceTrack(false, false, "004andors");
                    break;
                case RaceType.Boarine:
                    Game.Instance.PlayVoiceTrack(false, false, "005boarines");
                    break;
                case RaceType.Burlust:
                    Game.Instance.PlayVoiceTrack(false, false, "006burlust");
                    break;
                case RaceType.Evuck:
                    Game.Instance.PlayVoiceTrack(false, false, "007evucks");
                    break;
                case RaceType.Peltian:
                    Game.Instance.PlayVoiceTrack(false, false, "008peltians");
                    break;
                case RaceType.Skylaxian:
                    Game.Instance.PlayVoiceTrack(false, false, "010skylaxians");
                    break;
                case RaceType.Thoraxian:
                    Game.Instance.PlayVoiceTrack(false, false, "009thoraxians");
                    break;
            }
        }
    }
    /// <summary>
    /// Betrayal and Obscura races always qualify. Otherwise any of this race's actions that names
    /// this race as its related race and has a type that removes alliance membership is enough.
    /// </summary>
    public bool GetShouldGetKickedOutOfAnyNonSoloAlliance()
    {
        if (IsBetrayalControlledRace)
            return true; //Betrayal races can't join alliances
        if (IsObscuraInvadedRace)
            return true; //Obscura controlled races can't join alliances

        bool foundBlocker = false;
        DoForActions(delegate (RaceAction action)
        {
            if (action.RelatedRaceType == TypeData.Type
                && action.TypeData.CausesLossOfMembershipFromAllAlliances)
            {
                foundBlocker = true;
                return;
            }
        });
        if (foundBlocker)
            return true;

        return false;
    }
    public AllianceType CurrentAlliance
    {
        get { return _currentAlliance; }
        // Setting the same value does nothing, so a join is recorded only on a real change to an
        // alliance other than None. Leaving an alliance, or a race of type None joining one, is
        // not recorded.
        set
        {
            if (_currentAlliance == value)
                return;

            if (value != AllianceType.None
                && TypeData.Type != RaceType.None)
                StatisticSet.RecordRaceJoiningAlliance(TypeData.Type, value);

            _currentAlliance = value;
        }
    }

    /// <summary>
    /// Zero and predictions change nothing. Negative amounts lower the points, with no clamp.
    /// </summary>
    public void ShiftFederationPoints(int Amount, bool DoPredictionOnly)
    {
        if (Amount == 0)
            return;
        if (!DoPredictionOnly)
            this.CurrentFederationPoints += Amount;
    }
    /// <summary>
    /// Refuses dead races and races that must leave non-solo alliances, then applies the alliance
    /// type's two conflict rules. Each rule walks every met race, whatever alliance that race is
    /// in.
    /// </summary>
    public bool GetCanJoinNonFederationAlliance(AllianceType Alliance)
    {
        if (!GetIsStillAlive(true))
            return false;
        if (GetShouldGetKickedOutOfAnyNonSoloAlliance())
            return false;

        //Wars and Conflicts
        if (Alliance.GetData().WillNotFormBetweenRacesThatWereAtWarWithEachOtherWithinTheLastXMonths > 0)
        {
            //Check to see if any race in the proposed alliance has been attcking one another recently
            bool foundConflict = false;
            World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
            {
                if (race == this) return;

                //if are at war
                if (race.GetIsAttacking(this) || GetIsAttacking(race))
                {
                    foundConflict = true;
                    return;
                }
            });

            //Found a conflict, disallow alliance
            if (foundConflict)
                return false;
        }
        //Contested Planets
        if (Alliance.GetData().WillNotFormBetweenRacesThatEverTookPlanetsFromOneAnother)
        {
            //Check to see if any race in the proposed alliance has taken planets previously

            bool foundConflict = false;
            World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
            {
                if (race == this) return;

                // The last planet taken in either direction with any met race blocks this alliance.
                if (RaceThatTookOurLastPlanet == race.TypeData.Type || race.RaceThatTookOurLastPlanet == TypeData.Type)
                {
                    foundConflict = true;
                    return;
                }
            });

            //Found a conflict, disallow alliance
            if (foundConflict)
                return false;
        }

        return true;
    }
    /// <summary>
    /// True only in Betrayal mode, and only for the race the player controls.
    /// </summary>
    public bool IsBetrayalControlledRace
    {
        get
        {
            if (World.Instance.GameMode != GameModeType.Betrayal_EXP1)
                return false;
            if (World.Instance.PlayerRace != TypeData.Type)
                return false;
            return true;
        }
    }
    /// <summary>
    /// True only in Invasion mode, and only for the race the player controls.
    /// </summary>
    public bool IsObscuraInvadedRace
    {
        get
        {
            if (World.Instance.GameMode != GameModeType.Invasion_EXP1)
                return false;
            if (World.Instance.PlayerRace != TypeData.Type)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Applies only when this race is attacking the other. Both races are forced into a 60-month
    /// truce unless the defender still has armada power and an attitude toward this race below -10.
    /// For example, power 50 with attitude -5 forces the truce, while power 50 with -20 does not.
    /// </summary>
    private void CheckForForcedUneasyTruce(RaceState race)
    {
        if (race == this)
            return;
        if (!GetIsAttacking(race))
            return;
        if (race.GetTotalBaseArmadaPower() > 0
            && race.GetAttitude(TypeData.Type) < -10.0f)
            return;
        ForcedIntoUneasyTruceForXMonths = 60;
        race.ForcedIntoUneasyTruceForXMonths = 60;
    }
    private bool GetIsAllyInConflict(RaceState Item)
    {
        // Only equality of alliances is tested, so two races that are both in no alliance also
        // pass this check.
        if (Item.CurrentAlliance != CurrentAlliance)
            return false;
        if (!Item.GetIsStillAlive(false))
            return false;
        if (Item.GetIsUnderAttack())
            return true;
        if (Item.GetIsAttackingAny())
            return true;

        return false;
    }
    /// <summary>
    /// Adds a flat 0.2 on every call, whatever the current attitude.
    /// </summary>
    private void ApplyFuzzyPacifism(RaceState race)
    {
        if (race == this)
            return;
        ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FuzzyPacifism, 0.2f, false);
    }
    /// <summary>
    /// Acts only while this race's attitude toward the other is negative.
    /// GetCompatibilityForNonRCISpecific is a multiplier, as GetBestCompatibilityWith scales it by
    /// 100, so above 1 means better than 100 percent. Any one such planet with wellbeing above 0.5
    /// gives +0.1.
    /// </summary>
    private void ApplyPlanetEnvy(RaceState race)
    {
        if (race == this)
            return;
        if (GetAttitude(race.TypeData.Type) >= 0f)
            return;
        bool foundPositiveCompatAndWellbeing = false;
        race.DoForPlanets(delegate (MetaMapNode node)
        {
            if (GetCompatibilityForNonRCISpecific(node) > 1f && node.GetWellbeingMultiplier() > 0.5f)
                foundPositiveCompatAndWellbeing = true;
        });
        if (foundPositiveCompatAndWellbeing)
            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.PlanetEnvy, 0.1f, false);
    }
    /// <summary>
    /// Only a race whose wellbeing multiplier is strictly higher earns the +0.2; a tie earns
    /// nothing.
    /// </summary>
    private void ApplyWellbeingAdmiration(RaceState race)
    {
        if (race == this)
            return;
        if (GetRacialWellbeingMultiplier() >= race.GetRacialWellbeingMultiplier())
            return;
        ShiftAttitude(race.TypeData.Type, AttitudeFactorType.WellbeingAdmiration, 0.2f, false);
    }
    /// <summary>
    /// Needs a positive attitude toward the race and a third race that also likes it. The seconds
    /// test is the same for every third race within one call, so either none qualifies or the first
    /// qualifying one applies. foundMatch limits the gain to +0.1 per call.
    /// </summary>
    private void ApplyCommonEnemyShared(RaceState race)
    {
        if (race == this)
            return;
        if (GetAttitude(race.TypeData.Type) <= 0f)
            return;
        bool foundMatch = false;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState thirdRace)
        {
            if (foundMatch)
                return;
            if (thirdRace == race || thirdRace == this)
                return;
            if (thirdRace.GetAttitude(race.TypeData.Type) <= 0f)
                return;
            if (World.Instance.SolarMapRelativeSeconds % 5 != 0)
                return;
            foundMatch = true;
            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.EnemyOfMyEnemy, 0.1f, false);
        });
    }
    /// <summary>
    /// Needs an attitude of at least 25. Each third race whose own attitude toward the race is 25
    /// or less can add +0.1, only when GetOneInXChance(3) returns 0. There is no one-per-call
    /// limit, so several third races can each add to the total.
    /// </summary>
    private void ApplyCommonFriendsShared(RaceState race)
    {
        if (race == this)
            return;
        if (GetAttitude(race.TypeData.Type) < 25.0f)
            return;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState thirdRace)
        {
            if (thirdRace == race || thirdRace == this)
                return;
            if (thirdRace.GetAttitude(race.TypeData.Type) > 25.0f)
                return;
            if (Configuration.GetOneInXChance(3) != 0)
                return;
            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FriendOfMyFriend, 0.1f, false);
        });
    }
    /// <summary>
    /// Only Andor, Evuck and Peltian are affected. Each call adds 0.1 unless the attitude is
    /// already -75 or lower.
    /// </summary>
    private void ApplyHatesWimps(RaceState race)
    {
        switch (race.TypeData.Type)
        {
            case RaceType.Andor:
            case RaceType.Evuck:
            case RaceType.Peltian:
                if (GetAttitude(race.TypeData.Type) <= -75.0f)
                    return;
                ShiftAttitude(race.TypeData.Type, AttitudeFactorType.HatesWimps, 0.1f, false);
                break;
        }
    }
    /// <summary>
    /// Only Acutian, Burlust and Thoraxian are affected, by the same +0.1 step and the same -75
    /// cutoff as ApplyHatesWimps.
    /// </summary>
    private void ApplyFearsBullies(RaceState race)
    {
        switch (race.TypeData.Type)
        {
            case RaceType.Acutian:
            case RaceType.Burlust:
            case RaceType.Thoraxian:
                if (GetAttitude(race.TypeData.Type) <= -75.0f)
                    return;
                ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FearsBullies, 0.1f, false);
                break;
        }
    }
    /// <summary>
    /// A race is allied with itself and with every race sharing its alliance; two races in no
    /// alliance are not allied.
    /// </summary>
    public bool GetIsAlliedWith(RaceType Other)
    {
        if (Other == TypeData.Type)
            return true;
        if (CurrentAlliance == AllianceType.None)
            return false;
        return Other.GetData().State.CurrentAlliance == CurrentAlliance;
    }
    public bool GetIsNegativelyDisposedTowards(RaceType Other)
    {
        return GetAttitude(Other) < 0f;
    }
    /// <summary>
    /// The best compatibility, in percent, that the other race has with any planet of this race; 0
    /// when this race holds no planet.
    /// </summary>
    public float GetBestCompatibilityWith(RaceType Other)
    {
        float best = 0f;
        RaceState otherState = Other.GetData().State;
        DoForPlanets(delegate (MetaMapNode planet)
        {
            // Compatibility is turned into percent here, so 0.8 counts as 80.
            float compatibility = otherState.GetCompatibilityForNonRCISpecific(planet) * 100f;
            if (compatibility > best)
                best = compatibility;
        });
        return best;
    }
    public bool NeedsToPaySmugglingEffectsBecauseNotInFederationButSpacefaring()
    {
        // Every spacefaring race outside the Federation qualifies, including races in other
        // alliances.
        return IsSpacefaring && CurrentAlliance != AllianceType.Federation;
    }
    /// <summary>
    /// True while this race shares an alliance with other races.
    /// </summary>
    public bool IsSharedPlanetAlliance
    {
        get
        {
            return CurrentAlliance != AllianceType.None;
        }
    }
    /// <summary>
    /// This race's own type while a pirate base of this race exists, otherwise None.
    /// </summary>
    public RaceType PirateBaseRaceType
    {
        get
        {
            for (int i = 0; i < World.Instance.PirateBases.Count; i++)
            {
                // Only the first matching base matters; several bases of this race give the same
                // result.
                if (World.Instance.PirateBases[i].Race == TypeData.Type)
                    return TypeData.Type;
            }
            return RaceType.None;
        }
    }
    /// <summary>
    /// The infected population on this race's planets that carry the given disease.
    /// </summary>
    public float GetDiseaseStockpile(DiseaseType Disease)
    {
        float result = 0f;
        DoForPlanets(delegate (MetaMapNode planet)
        {
            // Planets carrying another disease, or none, add nothing even if they hold infected
            // population.
            if (planet.CurrentDisease != Disease)
                return;
            result += planet.Stockpile[StockpileItemType.InfectedPopulation];
        });
        return result;
    }
    /// <summary>
    /// Spreads Amount over the infected population of this race's planets that carry the given
    /// disease, planet by planet, never taking a planet below zero. A prediction changes nothing.
    /// </summary>
    public void ShiftDiseaseStockpile(DiseaseType Disease, float Amount, bool DoPredictionOnly)
    {
        if (DoPredictionOnly)
            return;
        float remaining = Amount;
        // A positive Amount lands entirely on the first matching planet, because remaining then
        // drops to 0. A negative Amount drains planets in turn: -50 over planets holding 30 and 40
        // takes the first to 0, leaving -20, then takes the second to 20.
        DoForPlanets(delegate (MetaMapNode planet)
        {
            if (remaining == 0f || planet.CurrentDisease != Disease)
                return;
            float before = planet.Stockpile[StockpileItemType.InfectedPopulation];
            float after = before + remaining;
            if (after < 0f)
                after = 0f;
            planet.Stockpile[StockpileItemType.InfectedPopulation] = after;
            // Only the change actually applied is taken off remaining, so the clamp at zero pushes
            // the rest onto the next planet.
            remaining -= after - before;
        });
    }
    /// <summary>
    /// A race has a say in a node's local matters when some of its people live there as
    /// expatriates and it does not own the node.
    /// </summary>
    public bool IsEligibleToVoteInNodesLocal(MetaMapNode Node)
    {
        if (Node.Owner == TypeData)
            return false;
        // The minority entry is checked for null before it is indexed, since a race with no
        // minority record has no entry at this node.
        if (Node.MinorityPopulation[TypeData.Type] == null)
            return false;
        return Node.MinorityPopulation[TypeData.Type][MinorityPopulationType.Expatriate] > 0;
    }
    /// <summary>
    /// Shifts the bar on this race's most compatible planet, if it holds one.
    /// </summary>
    public void ShiftRCIValue(RCIBarType Bar, float Amount, bool DoPredictionOnly)
    {
        MetaMapNode planet = GetMostCompatibleOwnedPlanet();
        if (planet == null)
            return;
        planet.ShiftRCIValue(Bar, Amount, DoPredictionOnly);
    }
    /// <summary>
    /// True when this race has reason to fear the races around it: it is Umbraic, or a race it
    /// has met fields more than twice its effective armada power.
    /// </summary>
    public bool ShouldFearThem(bool IsUmbraic)
    {
        if (IsUmbraic)
            return true;
        int myPower = GetTotalEffectiveArmadaPower();
        bool result = false;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
        {
            if (otherRace == this)
                return;
            if (otherRace.GetTotalEffectiveArmadaPower() > myPower * 2)
                result = true;
        });
        return result;
    }
    /// <summary>
    /// The proposer starts an attack on this race: an utter-hatred attack when its attitude towards
    /// this race is -250 or lower, otherwise a low-attitude one. With two military actions
    /// already running it must end the first one first; if it cannot, the proposal fails.
    /// </summary>
    public bool ReceiveConquestProposalFrom(RaceState Proposer)
    {
        // With two or more military actions, the proposer must end the oldest one first. EndAction
        // may refuse, for example during a forced war, and then no attack is added.
        if (Proposer.CurrentMilitaryActions.Count >= 2)
        {
            if (!Proposer.EndAction(0, true, false))
                return false;
        }
        // An attitude of exactly -250 already counts as utter hatred.
        RaceActionType attackType = Proposer.GetAttitude(TypeData.Type) <= -250f ? RaceActionType.Attack_UtterHatred : RaceActionType.Attack_LowAttitude;
        RaceAction action = RaceAction.Create(Proposer, attackType);
        Proposer.TryToAddNewAction(action, TypeData.Type);
        // Returns true once the action is passed on, whatever TryToAddNewAction does with it.
        return true;
    }
    /// <summary>
    /// A race can be shown reacting to a murder while it still holds a planet.
    /// </summary>
    public bool CenterOfBeingOnScreenPointWorks
    {
        get
        {
            return GetNumberOfOwnedPlanets() > 0;
        }
    }
    /// <summary>
    /// Neither controlled by the player in Betrayal nor invaded by the Obscura.
    /// </summary>
    public bool GetIsFullyNormal()
    {
        return !IsBetrayalControlledRace && !IsObscuraInvadedRace;
    }
    /// <summary>
    /// A living, non-robotic culture.
    /// </summary>
    public bool IsAlienCultural
    {
        get
        {
            return !TypeData.IsRobotic;
        }
    }
    public bool GetIsFriendlyOrJustWeak(RaceType Other)
    {
        // A weak race counts as friendly toward every race, whatever its attitude.
        return GetAttitude(Other) > 0f || TypeData.IsWeak;
    }
    /// <summary>
    /// How this race takes the player's murder of a leader of the victim race: a race that dislikes
    /// the victim is impressed, any other is scared. Returns the influence shift.
    /// </summary>
    public float GetScaredOf(RaceType Victim)
    {
        // The branch is chosen by attitude toward the victim: below zero is impressed, zero or
        // above is scared. Either way the shift is 10 and is applied for real.
        if (GetAttitude(Victim) < 0f)
            return ShiftInfluence(InfluenceFactorType.ImpressiveMurderer, 10f, false);
        return ShiftInfluence(InfluenceFactorType.ScaryMurderer, 10f, false);
    }
    /// <summary>
    /// Takes the same branch as GetScaredOf but passes true, so ShiftInfluence only predicts the
    /// shift and changes nothing.
    /// </summary>
    public float PredictScaredOf(RaceType Victim)
    {
        if (GetAttitude(Victim) < 0f)
            return ShiftInfluence(InfluenceFactorType.ImpressiveMurderer, 10f, true);
        return ShiftInfluence(InfluenceFactorType.ScaryMurderer, 10f, true);
    }
}
