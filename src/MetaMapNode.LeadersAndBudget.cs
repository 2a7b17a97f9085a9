/*
 * Manages a map node's alien leaders and its monthly budget. It handles the deaths, installation
 * and replacement of a Boarine regent, a Burlust warlord trio, Acutian CEOs and a Thoraxian hive
 * queen's moods. Many actions take DoPredictionOnly: consequence and influence calls still receive
 * the flag, but the node's own lists and counters change only when it is false, so one method
 * serves both forecasting and doing. Random choices draw from Configuration.PermanentRandom, often
 * through scratch weighted bags named tempStatic_..., which are cleared before reuse.
 * ReevaluateBudget ranks each budget category through HelperGetBudgetPriority, turns each rank
 * into a weight and normalises the weights into fractions.
 */
using System;
using System.Collections.Generic;


public partial class MetaMapNode {
    /// <summary>
    /// Records the death as a consequence and, for an assassination, adds 100 to the
    /// KillingOurRegents influence factor and triggers the murderer reactions, all with the
    /// prediction flag passed along. Nothing at all happens when no regent is installed.
    /// </summary>
    public void DoBoarineRegentDeathLogic(bool WasAssassination, bool DoPredictionOnly) {
        if ( this.BoarineRegent != null ) {
            Contract.AddConsequence(ConsequenceType.AlienDied, DoPredictionOnly, this.BoarineRegent.Name); 
            if ( WasAssassination ) {
                this.Owner.State.ShiftInfluence(InfluenceFactorType.KillingOurRegents, 100, DoPredictionOnly);
                World.Instance.DoScaryMurdererAndImpressiveMurdererLogic(RaceType.Boarine, DoPredictionOnly);
            }
            // The regent is killed before the reference is cleared, so EnsureIsDead still reaches
            // it; afterwards the node has no regent until one is set elsewhere.
            if ( !DoPredictionOnly ) { 
                World.Instance.NumberOfAssassinatedBoarineRegents++;
                this.BoarineRegent.EnsureIsDead(); 
                this.BoarineRegent = null; 
            }
        }
    }

    /// <summary>
    /// Kills every CEO and then empties the list; clearing only after the loop keeps the indexes
    /// stable while iterating.
    /// </summary>
    public void DoAcutianCEOTrioDeathLogic() {
        for ( int i = 0; i < this.AcutianCEOs.Count; i++ ) {
            this.AcutianCEOs[i].EnsureIsDead();
        }
        this.AcutianCEOs.Clear();
    }
    /// <summary>
    /// Tops the warlord list up to three new aliens and does nothing if three or more are already
    /// present. A new warlord becomes prime only when no current one is, so an empty list yields
    /// one prime followed by two non-primes.
    /// </summary>
    public void DoBurlustWarlordTrioInstallationLogic() {
        while ( this.BurlustWarlords.Count < 3 ) {
            Alien NewAlien = Alien.CreateNewOnServerOnly(RaceType.Burlust, this);
            bool AnyAreAlreadyPrime = false;
            // The check runs for each new alien against the list as it stands, so once the first
            // added warlord is prime, the later ones see that flag.
            for ( int i = 0; i < this.BurlustWarlords.Count; i++ ) if ( this.BurlustWarlords[i].BurlustIsPrimeWarlord ) { AnyAreAlreadyPrime = true; break; }
            if ( !AnyAreAlreadyPrime ) NewAlien.BurlustIsPrimeWarlord = true;
            this.BurlustWarlords.Add(NewAlien);
        }
    }
    /// <summary>
    /// Same kill-then-clear order as the CEO trio, so indexes stay valid during the loop.
    /// </summary>
    public void DoBurlustWarlordTrioDeathLogic() {
        for ( int i = 0; i < this.BurlustWarlords.Count; i++ ) {
            this.BurlustWarlords[i].EnsureIsDead();
        }
        this.BurlustWarlords.Clear();
    }
    /// <summary>
    /// Influence moves only when the current event is a bounty for this exact resource; the
    /// resource itself is stored whether or not such an event exists, and only outside prediction.
    /// </summary>
    public void DoGivenResourceLogic(PlanetRawResourceType Resource, int AmountGiven, bool DoPredictionOnly) {
        if ( this.CurrentEvent != null && this.CurrentEvent.Type == NodeEventType.BountyForResourceType && this.CurrentEvent.RelatedResource == Resource ) {
            // Float division keeps fractions: 30 units give 2.5 influence, and 60 units give 5.
            float ConvertedAmount = AmountGiven / 12f;
            this.Owner.State.ShiftInfluence(InfluenceFactorType.Gifts, ConvertedAmount, DoPredictionOnly);
            if ( !DoPredictionOnly ) {
                // The counter counts gifts rather than units, so each call removes one whatever
                // AmountGiven is; a value of 0 or below ends the event as not successful.
                this.CurrentEvent.Counter--;
                if ( this.CurrentEvent.Counter <= 0 )
                    this.EndCurrentEvent(false);
            }
        }
        if ( !DoPredictionOnly ) {
            this.AddToStoredResourceAmount(Resource, AmountGiven);
        }
    }


    /// <summary>
    /// Builds a weighted bag of moods from the owner race's compatibility, attitudes and influence,
    /// picks one at random, logs whether it changed, and then sets the deal cost multipliers for
    /// the new mood.
    /// </summary>
    public void DoHiveQueenMoodSwingLogic(bool IsFromInitialInstallation) {
        // The next swing is due after a number of months between SPACING_FOR_RCI_TEXT and 80, with
        // both ends allowed.
        this.HiveQueenMonthsUntilNextMoodSwing = Configuration.PermanentRandom.NextInclus(SPACING_FOR_RCI_TEXT, 80);
        tempStatic_DoHiveQueenMoodSwingLogic.Clear();

        // One minus the compatibility, floored at zero. For example, a compatibility of 0.3 gives
        // 0.7, which later adds 70 to Warlike and takes 7 from Cooperative.
        float compatibilityWithRaciallyIncompatibles = 1 - this.Owner.State.GetCompatibilityForNonRCISpecific(this);
        if ( compatibilityWithRaciallyIncompatibles < 0 ) compatibilityWithRaciallyIncompatibles = 0;

        // Attitudes toward each race met are split by sign. Negative ones are subtracted, so both
        // totals stay non-negative: attitudes -20 and +15 give 20 and 15.
        float totalNegativeAttidue = 0f, totalPositiveAttitude = 0;
        World.Instance.DoForRacesMeeting(null, delegate(RaceState OtherRace) {
            float attitude = this.Owner.State.GetAttitude(OtherRace.TypeData.Type);
            if ( attitude < 0 ) totalNegativeAttidue -= attitude;
            else                totalPositiveAttitude += attitude;
        });

        // Influence is split into a part that is never negative and a part that is never positive,
        // so each mood reacts to only one side. An influence of -40 gives 0 and -40, and
        // Contemplative then gains 4.
        float CurrentInfluenceAsPositive = this.Owner.State.Influence;
        if ( CurrentInfluenceAsPositive < 0 ) CurrentInfluenceAsPositive = 0;
        float CurrentInfluenceAsNegative = this.Owner.State.Influence;
        if ( CurrentInfluenceAsNegative > 0 ) CurrentInfluenceAsNegative = 0;

        // Each mood gets an integer weight. Only positive weights enter the bag, so a mood whose
        // weight falls to zero or below cannot be picked.
        for ( ThoraxianHiveQueenMood Mood = ThoraxianHiveQueenMood.Warlike; Mood < ThoraxianHiveQueenMood.Length; Mood++ ) {
            int amount = 0;
            switch ( Mood ) {
                // Worked example: a compatibility term of 0.7, a negative attitude total of 20 and
                // no local assassinations give 10 + 70 + 5 - 2 = 83.
                case ThoraxianHiveQueenMood.Warlike:
                    amount += 10;
                    amount += UnityEngine.Mathf.CeilToInt(compatibilityWithRaciallyIncompatibles * 100);
                    amount += UnityEngine.Mathf.CeilToInt(totalNegativeAttidue * 0.25f);
                    amount -= (HiveQueenLocalAssassinations + 1) * 2;
                    break;
                case ThoraxianHiveQueenMood.Neutral:
                    amount += 3;
                    amount += UnityEngine.Mathf.CeilToInt(totalPositiveAttitude * 0.4f);
                    break;
                case ThoraxianHiveQueenMood.Cooperative:
                    amount += UnityEngine.Mathf.CeilToInt(CurrentInfluenceAsPositive * 0.1f);
                    amount -= UnityEngine.Mathf.CeilToInt(compatibilityWithRaciallyIncompatibles * 10);
                    amount -= (HiveQueenLocalAssassinations + 1) * 2;
                    break;
                case ThoraxianHiveQueenMood.Defensive:
                    amount += 1;
                    // Adds one to the field HiveQueenLocalAssassinations, not to a local, for each
                    // planet of the owner that holds an AssassinateHiveQueen contract.
                    this.Owner.State.DoForPlanets(delegate (MetaMapNode Node) {
                        if ( Node.GetHasContractOfType( ContractType.AssassinateHiveQueen ) )
                            HiveQueenLocalAssassinations++;
                    });
                    amount += HiveQueenLocalAssassinations + 1;
                    break;
                case ThoraxianHiveQueenMood.Brooding:
                    // A base of 10 less a tenth of positive influence rounded up: an influence of
                    // 55 removes 6, leaving 4 before the assassination term.
                    amount += 10;
                    amount -= UnityEngine.Mathf.CeilToInt(CurrentInfluenceAsPositive * 0.1f);
                    amount += HiveQueenLocalAssassinations + 1;
                    break;
                case ThoraxianHiveQueenMood.Contemplative:
                    amount += 5;
                    // CurrentInfluenceAsNegative is 0 or below, so subtracting its ceiling adds
                    // weight: -35 gives ceil(-3.5) = -3, which adds 3.
                    amount -= UnityEngine.Mathf.CeilToInt(CurrentInfluenceAsNegative * 0.1f);
                    break;
            }
            if ( amount > 0 ) tempStatic_DoHiveQueenMoodSwingLogic.AddItem(Mood, amount);
        }
        ThoraxianHiveQueenMood OldMood = this.HiveQueenMood;
        // If every weight was zero or below, the bag is empty and the mood stays as it was.
        // Outside initial installation, that is then logged as stable.
        if ( tempStatic_DoHiveQueenMoodSwingLogic.GetHasItems() )
            this.HiveQueenMood = tempStatic_DoHiveQueenMoodSwingLogic.PickRandomItemAndReplace(Configuration.PermanentRandom);
        tempStatic_DoHiveQueenMoodSwingLogic.Clear();

        // During initial installation the mood-swing action is always logged, even when the picked
        // mood equals the old one.
        if ( !IsFromInitialInstallation && OldMood == this.HiveQueenMood ) { //moon remains stable variant
            RaceAction Action = RaceAction.Create(this.Owner.State, RaceActionType.HiveQueenMoonRemainsStable);
            Action.TargetNode = this;
            Action.RelatedRaceType = Action.TargetNode.Owner.Type;
            Action.RelatedHiveQueenMood = this.HiveQueenMood;
            this.Owner.State.PassiveLogAction(Action);
        } else { //moon mood changed variant
            RaceAction Action = RaceAction.Create(this.Owner.State, RaceActionType.HiveQueenMoodSwing);
            Action.TargetNode = this;
            Action.RelatedRaceType = Action.TargetNode.Owner.Type;
            Action.RelatedHiveQueenMood = this.HiveQueenMood;
            this.Owner.State.PassiveLogAction(Action);
        }

        // While brooding, each contract type gets its own roll from 0 to 99. A roll below 15 (15%)
        // doubles the cost, 15 to 47 (33%) halves it, and the rest (52%) leave it unchanged. Any
        // other mood resets every multiplier to 1, so nothing from an earlier brooding spell
        // remains.
        if ( this.HiveQueenMood == ThoraxianHiveQueenMood.Brooding ) {
            for ( ContractType Type = ContractType.SurpriseAttackFleet; Type < ContractType.Length; Type++ ) {
                int ChanceOfAdditionalCost = Configuration.PermanentRandom.Next(0,100);
                if ( ChanceOfAdditionalCost < 15 )      this.HiveQueenDealCostMultipliers[Type] = 2;
                else if ( ChanceOfAdditionalCost < 48 ) this.HiveQueenDealCostMultipliers[Type] = 0.5f;
                else                                    this.HiveQueenDealCostMultipliers[Type] = 1;
            }
        } else {
            for ( ContractType Type = ContractType.SurpriseAttackFleet; Type < ContractType.Length; Type++ ) {
                this.HiveQueenDealCostMultipliers[Type] = 1;
            }
        }
    }
    
    /// <summary>
    /// Works in three passes: rank every category, then sum the weights while zeroing the
    /// percentages, then divide. For example, priorities Normal, Normal, PrettyLow and VeryVeryLow
    /// give 20+20+10+2 = 52, so the shares are about 0.385, 0.385, 0.192 and 0.038, which sum to 1.
    /// </summary>
    public void ReevaluateBudget(int Month) {
        RaceState raceData = this.Owner.State;
        for ( PlanetaryBudgetCategory Category = PlanetaryBudgetCategory.ArmadaImprovement; Category < PlanetaryBudgetCategory.Length; Category++ ) {
            this.BudgetPriorities[Category] = this.HelperGetBudgetPriority(Category, raceData);
        }
        int denominator = 0;
        for ( PlanetaryBudgetCategory Category = PlanetaryBudgetCategory.ArmadaImprovement; Category < PlanetaryBudgetCategory.Length; Category++ ) {
            denominator += this.HelperGetBudgetPriorityValue(BudgetPriorities[Category]);
            this.BudgetPercentages[Category] = 0;
        }
        // When every category weighs zero, the percentages stay at the zero set above and the
        // division is skipped.
        if ( denominator > 0 ) {
            for ( PlanetaryBudgetCategory Category = PlanetaryBudgetCategory.ArmadaImprovement; Category < PlanetaryBudgetCategory.Length; Category++ ) {
                this.BudgetPercentages[Category] = (float)this.HelperGetBudgetPriorityValue(BudgetPriorities[Category]) / (float)denominator;
            }
        }
    }
    /// <summary>
    /// Converts a priority into a relative weight. None and any priority not listed weigh 0 and get
    /// no share; High weighs SPACING_FOR_RCI_TEXT.
    /// </summary>
    private int HelperGetBudgetPriorityValue(PlanetaryBudgetPriority Priority) {
        switch ( Priority ) {
            case PlanetaryBudgetPriority.VeryVeryLow: return 2;
            case PlanetaryBudgetPriority.PrettyLow: return 10;
            case PlanetaryBudgetPriority.Normal: return 20;
            case PlanetaryBudgetPriority.High: return SPACING_FOR_RCI_TEXT;
            default: return 0;
        }
    }
    /// <summary>
    /// For each category the checks run in order and the first match returns. The None conditions
    /// come first, so they block the later High bonuses.
    /// </summary>
    private PlanetaryBudgetPriority HelperGetBudgetPriority(PlanetaryBudgetCategory Category, RaceState raceData) {
        switch ( Category ) {
            case PlanetaryBudgetCategory.ArmadaImprovement:
                if ( !this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.None;
                if ( this.Owner.State.IsBetrayalControlledRace ) return PlanetaryBudgetPriority.None;
                if ( this.DefenseArmadas.Count <= 0 ) return PlanetaryBudgetPriority.None;
                if ( this.GetIsDefenseShipProductionCompletelyBlocked(false) ) return PlanetaryBudgetPriority.None;
                // A node with under 200 base defensive power returns PrettyLow before the war
                // checks, so here it never gets High, even when at war.
                if ( this.GetTotalBaseDefensiveArmadaPower() < 200 ) return PlanetaryBudgetPriority.PrettyLow;
                if ( raceData.GetIsAttackingAny() ) return PlanetaryBudgetPriority.High; //bonus max
                if ( raceData.GetIsUnderAttack() ) return PlanetaryBudgetPriority.High; //bonus max
                if ( World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.AssistWithArmadaConstruction
                        && World.Instance.PlayerMustFight_Contract.ParentNode == this ) return PlanetaryBudgetPriority.High; //bonus max
                // Any other race whose scariness score toward this owner is 100 or more forces
                // High.
                for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
                    RaceState otherRace = World.Instance.Races[i];
                    if ( otherRace.TypeData.Type == this.Owner.Type ) continue;
                    if ( otherRace.GetScarinessScore(this.Owner.State) >= 100 ) return PlanetaryBudgetPriority.High; //bonus max!
                }
                int highestShipCount = 0;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState OtherRace) {
                    int thisRaceShipCount = OtherRace.GetTotalArmadas();
                    if ( thisRaceShipCount > highestShipCount )
                        highestShipCount = thisRaceShipCount;
                });
                // For these races the strongest rival's armada count is raised by half before the
                // comparison, using integer math, so 7 becomes 10. Note that the comparison is
                // between armada counts, not against armada power.
                if ( raceData.TypeData.Type == RaceType.Burlust || raceData.TypeData.Type == RaceType.Acutian || raceData.TypeData.Type == RaceType.Skylaxian ) highestShipCount = highestShipCount * 3 / 2;
                // The race needs strictly more armadas than the strongest rival's (possibly
                // raised) count: with a rival raised to 10, this race needs 11, and a tie falls
                // through to Normal.
                if ( raceData.GetTotalArmadas() > highestShipCount ) return PlanetaryBudgetPriority.PrettyLow;
                return PlanetaryBudgetPriority.Normal;
            case PlanetaryBudgetCategory.ArmadaConstruction:
                if ( !this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.None;
                if ( this.Owner.State.IsBetrayalControlledRace ) return PlanetaryBudgetPriority.None;
                if ( !this.Owner.State.GetMayBuildMoreArmadas() ) return PlanetaryBudgetPriority.None;
                if ( this.GetIsDefenseShipProductionCompletelyBlocked(false) ) return PlanetaryBudgetPriority.None;
                if ( !this.GetMayBeReinforced(false) ) return PlanetaryBudgetPriority.None; //i.e., no armada at all, or another contract prevents it
                // Fewer than 8 armadas race-wide, or fewer than 3 at this node, gives High before
                // any comparison with other races.
                if ( raceData.GetTotalArmadas() < 8 || this.DefenseArmadas.Count < 3 ) return PlanetaryBudgetPriority.High; //bonus max
                if ( raceData.GetIsAttackingAny() ) return PlanetaryBudgetPriority.High; //bonus max
                if ( raceData.GetIsUnderAttack() ) return PlanetaryBudgetPriority.High; //bonus max
                if ( World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract.ParentNode == this && (
                        World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.HarvestSpaceJunk_NotPlayerOwned ||
                        World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.AssistWithArmadaConstruction ||
                        World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.HarvestSpaceJunk_PlayerOwned ) ) return PlanetaryBudgetPriority.High;
                //bonus max

                for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
                    RaceState otherRace = World.Instance.Races[i];
                    if ( otherRace.TypeData.Type == this.Owner.Type ) continue;
                    if ( otherRace.GetScarinessScore(this.Owner.State) >= 100 ) return PlanetaryBudgetPriority.High; //bonus max!
                }
                // Collects both the highest and the summed effective power of the races met, so
                // this race can be compared with the strongest and with the average.
                int highestEffectivePower = 0, totalEffectivePower = 0, raceCount = 0;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState OtherRace) {
                    int thisRaceEffectivePower = OtherRace.GetTotalEffectiveArmadaPower();
                    if ( thisRaceEffectivePower > highestEffectivePower )
                        highestEffectivePower = thisRaceEffectivePower;
                    totalEffectivePower += thisRaceEffectivePower;
                    raceCount++;
                });
                // Integer math raises the strongest rival by half for these three races, so 301
                // becomes 451.
                if ( raceData.TypeData.Type == RaceType.Burlust || raceData.TypeData.Type == RaceType.Thoraxian || raceData.TypeData.Type == RaceType.Boarine ) highestEffectivePower = highestEffectivePower * 3 / 2;
                if ( raceData.GetTotalEffectiveArmadaPower() > highestEffectivePower ) return PlanetaryBudgetPriority.PrettyLow;
                // raceCount guards the division when no races were met. Example: powers 100, 200
                // and 400 average 233; a race with 200 is not above the highest, so it falls here
                // and, being below 233, gets High.
                if ( raceCount > 0 ) {
                    int averageEffectivePower = totalEffectivePower / raceCount;
                    if ( raceData.GetTotalEffectiveArmadaPower() < averageEffectivePower )
                        return PlanetaryBudgetPriority.High; //bonus max
                }
                return PlanetaryBudgetPriority.Normal;
            case PlanetaryBudgetCategory.PersonnelTransportConstruction:
                // Andor nodes get transports only while the race is betrayal-controlled.
                if ( raceData.TypeData.Type == RaceType.Andor ) {
                    if ( !this.Owner.State.IsBetrayalControlledRace ) return PlanetaryBudgetPriority.None;
                }
                if ( raceData.GetIsPacifist() ) return PlanetaryBudgetPriority.None;
                if ( World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.AssistWithArmadaConstruction
                        && World.Instance.PlayerMustFight_Contract.ParentNode == this ) return PlanetaryBudgetPriority.None;
                if ( this.Owner.State.GetMayBuildMoreArmadas() ) {
                    // A spacefaring race allowed more armadas but with no local armada gets
                    // VeryVeryLow. The same rule opens land expansion and building construction.
                    if ( this.DefenseArmadas.Count <= 0 && this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.VeryVeryLow; //bonus low
                }
                if ( raceData.GetIsAttackingAny() ) return PlanetaryBudgetPriority.High; //bonus max
                if ( raceData.GetIsUnderAttack() ) return PlanetaryBudgetPriority.High; //bonus max
                // If transports already cover every ground soldier, the category gets None. This
                // runs after the war checks, so a race at war still gets High with a surplus.
                if ( this.Stockpile[StockpileItemType.PersonnelTransports] >= this.Population[ProfessionType.GroundSoldiers] )
                    return PlanetaryBudgetPriority.None;
                if ( !this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.PrettyLow;
                return PlanetaryBudgetPriority.Normal;
            case PlanetaryBudgetCategory.UsableLandAreaExpansion:
                // With no unusable land there is nothing to expand.
                if ( this.UnusableLandArea <= 0 ) return PlanetaryBudgetPriority.None;
                if ( World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.AssistWithArmadaConstruction
                        && World.Instance.PlayerMustFight_Contract.ParentNode == this ) return PlanetaryBudgetPriority.None;
                if ( this.Owner.State.GetMayBuildMoreArmadas() ) {
                    if ( this.DefenseArmadas.Count <= 0 && this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.VeryVeryLow;
                }
                if ( raceData.GetIsAttackingAny() ) return PlanetaryBudgetPriority.VeryVeryLow;
                if ( raceData.GetIsUnderAttack() ) return PlanetaryBudgetPriority.VeryVeryLow;
                // Unless in internal war, a population above half of equilibrium gives High: 600
                // against 1000 gives 1200 > 1000.
                if ( raceData.CurrentState != RaceStatus.InternalWar && this.GetTotalPopulation(true) * 2 > this.GetEquilibriumPopulation() )
                    return PlanetaryBudgetPriority.High; //bonus max
                int totalPopulation = this.GetTotalPopulation(true);
                // Below this: a population under 1/50 of equilibrium gives VeryVeryLow, under 1/10
                // gives PrettyLow, and otherwise Normal. Against 1000, a population of 15 gives
                // VeryVeryLow, 80 gives PrettyLow and 300 gives Normal.
                if ( totalPopulation * 50 < this.GetEquilibriumPopulation() ) return PlanetaryBudgetPriority.VeryVeryLow;
                if ( totalPopulation * 10 < this.GetEquilibriumPopulation() ) return PlanetaryBudgetPriority.PrettyLow;
                return PlanetaryBudgetPriority.Normal;
            case PlanetaryBudgetCategory.BuildingConstruction:
                if ( this.Owner.State.GetMayBuildMoreArmadas() ) {
                    if ( this.DefenseArmadas.Count <= 0 && this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.VeryVeryLow;
                }
                bool foundAny = false;
                BuildingPriority highestPriority = BuildingPriority.None;
                // Scans the building types that are valid here and keeps the highest Priority
                // among them. No valid type gives None, and a Normal or higher priority gives
                // High.
                for ( NodeBuildingType Type = NodeBuildingType.SolarShield; Type < NodeBuildingType.Length; Type++ ) {
                    if ( !Type.GetData().GetIsValidFor(this, true, false) ) continue;
                    foundAny = true;
                    if ( highestPriority < Type.GetData().Priority )
                        highestPriority = Type.GetData().Priority;
                }
                if ( !foundAny ) return PlanetaryBudgetPriority.None;
                if ( highestPriority >= BuildingPriority.Normal ) return PlanetaryBudgetPriority.High; //bonus max
                if ( !this.Owner.State.IsSpacefaring ) return PlanetaryBudgetPriority.High; //bonus max
                return PlanetaryBudgetPriority.Normal;
        }
        // Any category without a case here is treated as Normal.
        return PlanetaryBudgetPriority.Normal;
    }

    /// <summary>
    /// The node counts as invincible while it has at least one isolation shield.
    /// </summary>
    public bool GetIsInvincible() {
        return this.Buildings[NodeBuildingType.BoarineIsolationShield] > 0;
    }

    /// <summary>
    /// Sums benefit times count over the buildings tied to this industry. Two buildings of a type
    /// with benefit 5 and one of a type with benefit 3 give 13.
    /// </summary>
    public int GetAcutianIndustryValue(AcutianIndustryType Type) {
        int acc = 0;
        for ( NodeBuildingType Building = NodeBuildingType.SolarShield; Building < NodeBuildingType.Length; Building++ ) {
            if ( Building.GetData().RelatedAcutianIndustry != Type ) continue;
            acc += Building.GetData().AcutianIndustryBenefit * this.Buildings[Building];
        }
        return acc;
    }


    /// <summary>
    /// Draws three industries without replacement, so they differ, and adds one building to each.
    /// The building type is picked with equal weight among the types tied to that industry.
    /// </summary>
    public void DoAcutianTakeoverLogic() {
        tempStatic_DoAcutianTakeoverLogic_Industries.Clear();
        for ( AcutianIndustryType Industry = AcutianIndustryType.Transportation; Industry < AcutianIndustryType.Length; Industry++ ) {
            tempStatic_DoAcutianTakeoverLogic_Industries.AddItem(Industry, 1);
        }
        for ( int i = 0; i < 3; i++ ) {
            AcutianIndustryType Industry = tempStatic_DoAcutianTakeoverLogic_Industries.PickRandomItemAndDoNotReplace(Configuration.PermanentRandom);
            // The building bag is rebuilt for each chosen industry, so each pick sees only that
            // industry's types.
            tempStatic_DoAcutianTakeoverLogic_Buildings.Clear();
            for ( NodeBuildingType Building = NodeBuildingType.SolarShield; Building < NodeBuildingType.Length; Building++ ) {
                if ( Building.GetData().RelatedAcutianIndustry != Industry ) continue;
                tempStatic_DoAcutianTakeoverLogic_Buildings.AddItem(Building, 1);
            }
            this.Buildings[tempStatic_DoAcutianTakeoverLogic_Buildings.PickRandomItemAndDoNotReplace(Configuration.PermanentRandom)]++;
        }
    }

    /// <summary>
    /// Sorts industries by value, fires the CEOs whose industry is outside the top three, hires
    /// CEOs for top-three industries that lack one, and then resets the timer to 70 to 120 months.
    /// </summary>
    public void DoAcutianIndustryQuorum() {
        tempStatic_DoAcutianIndustryQuorum.Clear();
        for ( AcutianIndustryType Industry = AcutianIndustryType.Transportation; Industry < AcutianIndustryType.Length; Industry++ ) {
            tempStatic_DoAcutianIndustryQuorum.Add(Industry);
        }
        tempStatic_DoAcutianIndustryQuorum.Sort(delegate (AcutianIndustryType Left, AcutianIndustryType Right) {
            // Comparing Right against Left sorts the list in descending order of value, so index 0
            // holds the most valuable industry.
            return GetAcutianIndustryValue(Right).CompareTo(GetAcutianIndustryValue(Left));
        });
        for ( int i = 0; i < this.AcutianCEOs.Count; i++ ) {
            Alien CEO = this.AcutianCEOs[i];
            // An index above 2 means the industry is outside the first three. Removing at i and
            // then decrementing i keeps the next CEO from being skipped.
            if ( !tempStatic_DoAcutianIndustryQuorum.Contains(CEO.AcutianCEOIndustry) || tempStatic_DoAcutianIndustryQuorum.IndexOf(CEO.AcutianCEOIndustry) > 2 ) {
                //no longer in the top 3, we fire the ceo
                CEO.EnsureIsDead();
                this.AcutianCEOs.RemoveAt(i);
                i--;
            }
        }
        // Hiring checks each top-three industry separately, so an industry keeps its CEO and at
        // most one new CEO is added per industry.
        for ( int i = 0; i < 3; i++ ) {
            AcutianIndustryType Industry = tempStatic_DoAcutianIndustryQuorum[i];
            if ( this.GetHasAcutianCEOForIndustry(Industry) ) continue;
            Alien NewCEO = Alien.CreateNewOnServerOnly(RaceType.Acutian, this);
            NewCEO.AcutianCEOIndustry = Industry;
            this.AcutianCEOs.Add(NewCEO);
        }
        this.MonthsUntilNextAcutianIndustryQuorum = Configuration.PermanentRandom.NextInclus(70, 120);
    }
    
    /// <summary>
    /// Returns the first warlord flagged prime, or null when there is none.
    /// </summary>
    public Alien GetPrimeBurlustWarlord() {
        for ( int i = 0; i < this.BurlustWarlords.Count; i++ ) if ( this.BurlustWarlords[i].BurlustIsPrimeWarlord ) return this.BurlustWarlords[i];
        return null;
    }
    public Alien GetFirstNonPrimeBurlustWarlord() {
        for ( int i = 0; i < this.BurlustWarlords.Count; i++ ) if ( !this.BurlustWarlords[i].BurlustIsPrimeWarlord ) return this.BurlustWarlords[i];
        return null;
    }
    /// <summary>
    /// onFirst is set at the first non-prime, so the next non-prime is returned; with fewer than
    /// two non-primes the result is null.
    /// </summary>
    public Alien GetSecondNonPrimeBurlustWarlord() {
        bool onFirst = false;
        for ( int i = 0; i < this.BurlustWarlords.Count; i++ ) if ( !this.BurlustWarlords[i].BurlustIsPrimeWarlord ) {
            if ( onFirst ) return this.BurlustWarlords[i];
            onFirst = true;
        }
        return null;
    }
    public bool GetHasAcutianCEOForIndustry(AcutianIndustryType Type) {
        for ( int i = 0; i < this.AcutianCEOs.Count; i++ ) if ( this.AcutianCEOs[i].AcutianCEOIndustry == Type ) return true;
        return false;
    }
    /// <summary>
    /// The consequence is recorded even when the warlord is not in this node's list. Real removal
    /// gives a dead prime's title to a random survivor, or to the replacement when none remains. An
    /// assassination wins over a duel when both flags are set; each adds 50 to its influence
    /// factor.
    /// </summary>
    public void DoBurlustWarlordDeathLogic(Alien Warlord, bool WasAssassination, bool WasDuel, bool WasFromInternalWar, bool DoPredictionOnly = false) {
        Contract.AddConsequence(ConsequenceType.AlienDied, DoPredictionOnly, Warlord.Name);
        if ( this.BurlustWarlords.Contains(Warlord) ) {
            if ( !DoPredictionOnly ) {
                this.BurlustWarlords.Remove(Warlord);
                bool wasPrime = false;
                if ( Warlord.BurlustIsPrimeWarlord ) {
                    // With survivors present, the title goes to one of them, so the new
                    // replacement is not prime.
                    if ( this.BurlustWarlords.Count > 0 ) this.BurlustWarlords[Configuration.PermanentRandom.Next(0, this.BurlustWarlords.Count)].BurlustIsPrimeWarlord = true;
                    else wasPrime = true;
                }
                Alien NewAlien = Alien.CreateNewOnServerOnly(RaceType.Burlust, this);
                if ( wasPrime ) NewAlien.BurlustIsPrimeWarlord = true;
                this.BurlustWarlords.Add(NewAlien);
            }
            if ( WasAssassination ) {
                this.Owner.State.ShiftInfluence(InfluenceFactorType.KillingOurWarlords, 50, DoPredictionOnly);

                World.Instance.DoScaryMurdererAndImpressiveMurdererLogic(RaceType.Burlust, DoPredictionOnly);
            } else if ( WasDuel ) {
                this.Owner.State.ShiftInfluence(InfluenceFactorType.DuellingOurWarlords, 50, DoPredictionOnly);
            }
        }
        if ( !DoPredictionOnly ) {
            Warlord.EnsureIsDead();
            if ( !WasFromInternalWar ) {
                float TurmoilBountyBonus;
                if ( WasAssassination ) TurmoilBountyBonus = 4f;
                else if ( WasDuel ) TurmoilBountyBonus = 3f;
                else TurmoilBountyBonus = 1f;
                // The dead warlord's prime flag is never cleared above, so a former prime still
                // counts here. Turmoil months are floor(bonus x 20): a non-prime duel gives 1.5 x
                // 20 = 30 months, and a prime assassination gives 80.
                if ( !Warlord.BurlustIsPrimeWarlord ) TurmoilBountyBonus /= 2f;
                this.Owner.State.RemainingMonthsOfBurlustTurmoil += UnityEngine.Mathf.FloorToInt(TurmoilBountyBonus * 20);
            }
        }
    }
    /// <summary>
    /// Does nothing without prisoners. Otherwise one prisoner becomes a resistance fighter, and the
    /// owner's attitude toward that race shifts by 0.1: impressed for Burlust owners, annoyed for
    /// every other owner.
    /// </summary>
    public void DoOnePOWEscape(RaceType Race) {
        if ( !(this.MinorityPopulation[Race][MinorityPopulationType.Prisoner] > 0 ) ) return;
        this.MinorityPopulation[Race][MinorityPopulationType.Prisoner]--;
        this.MinorityPopulation[Race][MinorityPopulationType.ResistanceFighter]++;
        if ( this.Owner.Type == RaceType.Burlust )
            this.Owner.State.ShiftAttitude(Race, AttitudeFactorType.ImpressedByEscapingPOWs, 0.1f, false);
        else 
            this.Owner.State.ShiftAttitude(Race, AttitudeFactorType.AnnoyedAtEscapingPOWs, 0.1f, false);
    }
    /// <summary>
    /// Always removes a prisoner. Reactions follow only when the prisoner's race differs from the
    /// owner's: that race gets angry by 1, and other races react as below, a race never reacting to
    /// its own prisoner's death.
    /// </summary>
    public void DoOnePOWDeath(RaceType Race) {
        if ( !(this.MinorityPopulation[Race][MinorityPopulationType.Prisoner] > 0 ) ) return;
        this.MinorityPopulation[Race][MinorityPopulationType.Prisoner]--;
        if ( Race != this.Owner.Type ) {
            Race.GetData().State.ShiftAttitude(this.Owner.Type, AttitudeFactorType.AngryAtPOWDeaths, 1, false);
            // When the owner is Andor, Peltian or Skylaxian, no disgust is added; for any other
            // owner, Andor and Skylaxian both add disgust.
            switch ( this.Owner.Type ) {
                case RaceType.Andor:
                case RaceType.Peltian:
                case RaceType.Skylaxian:
                    //no further bonus
                    break;
                default:
                    if ( Race != RaceType.Andor )     RaceType.Andor.GetData().State.ShiftAttitude(this.Owner.Type, AttitudeFactorType.DisgustedAtWarCrimes, 0.1f, false);
                    if ( Race != RaceType.Skylaxian ) RaceType.Skylaxian.GetData().State.ShiftAttitude(this.Owner.Type, AttitudeFactorType.DisgustedAtWarCrimes, 0.1f, false);
                    break;
            }
            if ( this.Owner.Type != RaceType.Burlust && Race != RaceType.Burlust )
                RaceType.Burlust.GetData().State.ShiftAttitude(this.Owner.Type, AttitudeFactorType.ImpressedByWarCrimes, 0.1f, false);
        }
    }

    /// <summary>
    /// Categories other than the two non-prime slots fall back to the prime warlord.
    /// </summary>
    public Alien GetWarlordForCategory(ContractCategory Category) {
        switch ( Category ) {
            case ContractCategory.Political_PrimeWarlord: return this.GetPrimeBurlustWarlord();
            case ContractCategory.Political_FirstNonPrimeWarlord: return this.GetFirstNonPrimeBurlustWarlord();
            case ContractCategory.Political_SecondNonPrimeWarlord: return this.GetSecondNonPrimeBurlustWarlord();
        }
        return this.GetPrimeBurlustWarlord();
    }
    /// <summary>
    /// An empty slot counts as 0 leverage.
    /// </summary>
    public int GetLeverageForCategory(ContractCategory Category) {
        Alien Warlord = this.GetWarlordForCategory(Category);
        if ( Warlord == null ) return 0;
        return Warlord.Leverage;
    }
    /// <summary>
    /// The local variable total holds the maximum of the three leverages, not their sum; because it
    /// starts at 0, negative leverage reads as 0.
    /// </summary>
    public int GetHighestLeverage() {
        int total = 0;
        int thisWarlord = this.GetLeverageForCategory(ContractCategory.Political_PrimeWarlord);
        if ( thisWarlord > total ) total = thisWarlord;
        thisWarlord = this.GetLeverageForCategory(ContractCategory.Political_FirstNonPrimeWarlord);
        if ( thisWarlord > total ) total = thisWarlord;
        thisWarlord = this.GetLeverageForCategory(ContractCategory.Political_SecondNonPrimeWarlord);
        if ( thisWarlord > total ) total = thisWarlord;
        return total;
    }

    /// <summary>
    /// The first image type that is set wins, in this fixed order. A destroyed planet with no image
    /// type gets 80, and anything else gets 0.
    /// </summary>
    public int GetEffectiveRadius() {
        if ( this.TypeData.NonPlanetNodeImageType != NodeImageType.None ) return this.TypeData.NonPlanetNodeImageType.GetData().Radius;
        else if ( this.OverrideImageType != NodeImageType.None )          return this.OverrideImageType.GetData().Radius;
        else if ( this.SpecialImageType != NodeImageType.None )           return this.SpecialImageType.GetData().Radius;
        else if ( this.TypeData.IsDestroyedPlanet )                       return 80;
        else return 0;
    }

    public void SetDestinationOffset(float X, float Y) {
        this.DestinationOffset.x = X;
        this.DestinationOffset.y = Y;
    }
    public void SetDestinationOffsetX(float X) {
        this.DestinationOffset.x = X;
    }
    public void SetDestinationOffsetY(float Y) {
        this.DestinationOffset.y = Y;
    }
    /// <summary>
    /// Giving the current destination again is ignored. HQ nodes jump straight to the new location
    /// and recompute their bounds without storing Destination. Other nodes store it, zero the
    /// offset and then pick a random offset.
    /// </summary>
    public void SetDestination(MetaMapNode NewDestination) {
        if ( NewDestination == this.Destination ) return;
        if ( this.TypeData.IsHQNode ) {
            this.Location = NewDestination.Location;
            this.SetMetaMapBounds();
        } else {
            this.Destination = NewDestination;
            this.SetDestinationOffset(0f, 0f);
            this.PickRandomDestinationOffset();
        }
    }

    /// <summary>
    /// Runs only for node types that have movement effect profiles. Unscaled delta time accumulates
    /// in accumulatedOnMovementSeconds, which is passed by ref to each profile in turn, so any
    /// profile can change the value the next one sees. Relative profiles get an offset from the
    /// node; the others get the node's rounded world position.
    /// </summary>
    public void EmitOnMovementParticleEffects() {
        if ( this.TypeData.OnMovementNonSimEffectSpawningProfiles != null ) {
            int xOffset = 0;
            this.SetHueVariables();
            float unscaledGameDeltaTime = World.Instance.GetGameDeltaTime(true);
            this.accumulatedOnMovementSeconds += unscaledGameDeltaTime;
            for ( int j = 0; j < this.TypeData.OnMovementNonSimEffectSpawningProfiles.Count; j++ ) {
                NonSimEffectSpawningProfile Profile = this.TypeData.OnMovementNonSimEffectSpawningProfiles[j];
                if ( Profile.ShouldStayRelativeToEntity )
                    Profile.CreateEffect(null, ZenmevelPoint.Create(xOffset, 0), 0f, 0f,
                                            ref this.accumulatedOnMovementSeconds, true, this.useHSV, this.nextHueShift, unscaledGameDeltaTime);
                else
                    Profile.CreateEffect(null, ZenmevelPoint.Create(UnityEngine.Mathf.RoundToInt(this.Location.x) + xOffset, UnityEngine.Mathf.RoundToInt(this.Location.y)), 0f, 0f,
                                            ref this.accumulatedOnMovementSeconds, false, this.useHSV, this.nextHueShift, unscaledGameDeltaTime);
            }
        }
    }
    /// <summary>
    /// Adds ArmadaCount new pirate armadas of ForcePower each; a count of 0 or below adds none.
    /// </summary>
    public void PopulateAsPirateEsqueFleet(int ArmadaCount, int ForcePower) {
        for ( int i = 0; i < ArmadaCount; i++ )
            this.AddDefenseArmada(World.Instance.CreateNewPirateArmada(ForcePower));
    }

    /// <summary>
    /// Non-planet nodes record nothing. Each RCI bar gets one point per call: -100 for a destroyed
    /// planet, otherwise its rounded literal impact. The oldest points are dropped beyond 3000.
    /// </summary>
    public void RecordHistoricalData() {
        if ( this.PlanetTypeData == null || this.PlanetTypeData.Type == PlanetType.None ) return; //only records RCI data for planets
        for ( RCIBarType Type = RCIBarType.Economic; Type < RCIBarType.Length; Type++ ) {
            if ( this.TypeData.IsDestroyedPlanet ) this.HistoricalRCIData[Type].Add(HistoricalDataPoint.Create(-100));
            else this.HistoricalRCIData[Type].Add(HistoricalDataPoint.Create(UnityEngine.Mathf.RoundToInt(this.GetRCIImpact(Type, RCIImpact.DisplayOnly_LiteralValue))));
            while ( this.HistoricalRCIData[Type].Count > 3000 ) this.HistoricalRCIData[Type].RemoveAt(0);
        }
    }

    /// <summary>
    /// Skips duplicates, but ParentNode is set even when the armada was already in the list.
    /// </summary>
    public void AddDefenseArmada(Armada NewDefenseArmadas) {
        if ( !this.DefenseArmadas.Contains(NewDefenseArmadas) )
            this.DefenseArmadas.Add(NewDefenseArmadas);
        NewDefenseArmadas.ParentNode = this;
    }
    /// <summary>
    /// Each armada goes through AddDefenseArmada, so duplicates are skipped and each one gets this
    /// node as its parent.
    /// </summary>
    public void AddDefenseShipRange(System.Collections.Generic.List<Armada> NewDefenseArmadas) {
        for ( int i = 0; i < NewDefenseArmadas.Count; i++ )
            this.AddDefenseArmada(NewDefenseArmadas[i]);
    }

    /// <summary>
    /// Observer mode reports an informant whatever _hasPlayerInformant holds.
    /// </summary>
    public bool HasPlayerInformant {
        get {
            return this._hasPlayerInformant || World.Instance.ObserverMode;
        }
    }

    /// <summary>
    /// Dockable nodes draw their effective radius, and all other nodes draw a width of 1.
    /// </summary>
    public void DebugRenderCollisionRanges(UnityRenderer R) {
        int NodeDisplayWidth = 1;
        if ( this.TypeData.IsDockableNode )
            NodeDisplayWidth = this.GetEffectiveRadius();
        Helper_DrawDebugCollisionCircle(R, NodeDisplayWidth, ColorMath.LightBlue);
    }
}
