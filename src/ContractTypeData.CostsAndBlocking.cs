/*
 * Works out what a contract costs on a given map node, in credits and in voting proxies, and
 * builds the shared static table of contract data. It also checks whether a contract's
 * invalidating reasons should block it, and supplies a small table of named tuning values.
 * GetCreditCost starts from the contract's base price and multiplies or adds adjustments in a
 * fixed order. The order is: the node owner's race state, rules for specific owner races, happy
 * and mad multipliers toward related races, wellbeing, rules for specific contract types, the hive
 * queen, a floor at CreditMinimum, and finally an optional Boarine priority factor. Most
 * adjustments read live game state through World.Instance and the owner's RaceState, so the same
 * contract can cost different amounts from month to month. Initialize fills the static Lookup and
 * Sorted collections once and is guarded by HasInitialized.
 */
using System;
using System.Collections.Generic;

public partial class ContractTypeData
{
    /// <summary>
    /// The reductions are chained, so the manufacturing reduction receives the months already cut
    /// by science rather than the base. Both use the player's techs and pass RaceType.None.
    /// </summary>
    public int GetEffectiveOutSourcingMonths()
    {
        int BaseMonths = this.BaseOutsourcingDurationInMonths;
        if (this.IsOutsourcingDurationReducedByPlayerScience)
            BaseMonths = World.Instance.GetScienceEffectiveMonths(BaseMonths, World.Instance.PlayerTechs, RaceType.None);
        if (this.IsOutsourcingDurationReducedByPlayerManufacturing)
            BaseMonths = World.Instance.GetManufacturingEffectiveMonths(BaseMonths, World.Instance.PlayerTechs, RaceType.None);
        return BaseMonths;
    }
    /// <summary>
    /// Every race from Acutian up to, but not including, RaceType.Length is added to RequiresRace
    /// unless it appears in types. Races already present are not added twice, so repeated calls
    /// leave the list without duplicates.
    /// </summary>
    private void SetRaceRequiredToExclude(params RaceType[] types)
    {
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
            if (!ZenmevelArrayMethods.Contains(types, race))
                if (!this.RequiresRace.Contains(race))
                    this.RequiresRace.Add(race);
    }
    public void AddAllegianceRule(AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result)
    {
        // Rules are appended without a check for an equal rule, so adding the same rule twice
        // stores it twice.
        var RuleToAdd = new AllegianceRule(Source, Target, Result);
        this.AllegianceRules_OverridesScenarioRules.Add(RuleToAdd);
    }
    public static void Initialize()
    {
        // HasInitialized is set before anything is built, so any later call returns at once,
        // including one made while the loop below is still running.
        if (HasInitialized)
            return;
        HasInitialized = true;
        ContractTypeData cat;
        // Data is built for every ContractType from None up to, but not including, Length, and
        // indexed by the enum's integer value.
        for (ContractType contractType = ContractType.None; contractType < ContractType.Length; contractType++)
        {
            cat = new ContractTypeData(contractType);
            Lookup[(int)contractType] = cat;
            // None gets an entry in Lookup but is kept out of Sorted, so lists built from Sorted
            // never show it.
            if (contractType == ContractType.None)
                continue;
            Sorted.Add(cat);
        }
        // String.Compare orders by name using the current culture's comparison rules.
        ContractTypeData.Sorted.Sort((ContractTypeData a, ContractTypeData b) => { return String.Compare(a.Name, b.Name); });
    }
    public void PreloadAllImages()
    {
    }
    /// <summary>
    /// The cost is built up as a float and rounded once at the end. When LogTarget is not null,
    /// each step that changes the value appends a line showing the running result, and passing null
    /// skips only the tracing.
    /// </summary>
    public int GetCreditCost(MetaMapNode Node, RaceType RelatedFirstRace, RaceType RelatedSecondRace, int RelatedNodeID, AndorPartyType RelatedParty, TechType RelatedTech, ZenmevelCharacterBuffer LogTarget)
    {
        // With no node or no owner, a fixed constant is returned instead of a computed price.
        if (Node == null || Node.Owner == null)
            return 10000048;
        var raceData = Node.Owner.State;

        float result = this.CreditCost;
        if (LogTarget != null)
        {
            LogTarget.Add(System.Environment.NewLine).Add("result = this.CreditCost = ").Add(result);
        }
        // For an Acutian owner and any category other than Normal, the base CreditCost is
        // discarded and replaced by the Acutian-specific price.
        if (Node.Owner.Type == RaceType.Acutian && this.Category != ContractCategory.Normal)
        {
            result = GetEffectiveCreditCostForAcutian(Node);
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("result = this.GetEffectiveCreditCostForAcutian( Node ) = ").Add(result);
            }
        }

        // Only positive amounts are added, so zero or negative meddling and theft costs never
        // lower the price.
        if (raceData.CreditCostFromPriorMeddling > 0)
        {
            result += raceData.CreditCostFromPriorMeddling;
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("result += raceData.CreditCostFromPriorMeddling = ").Add(result);
            }
        }

        if (UsesCreditIncreasesFromPriorTechs)
        {
            if (raceData.CreditCostFromPriorTechThefts > 0)
            {
                result += raceData.CreditCostFromPriorTechThefts;
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("result += raceData.CreditCostFromPriorTechThefts = ").Add(result);
                }
            }
        }

        if (UsesInfluenceMultiplier)
        {
            // When both the influence and bad influence flags are set, both factors apply one
            // after the other.
            result = result * raceData.GetInfluenceMultiplier();
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("result *= raceData.GetInfluenceMultiplier() = ").Add(result);
            }
        }
        if (this.UsesBadInfluenceMultiplier)
        {
            result = result * raceData.GetBadInfluenceMultiplier();
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("result *= raceData.GetBadInfluenceMultiplier() = ").Add(result);
            }
        }
        // If both rage flags are set, the multiply and the divide cancel apart from float
        // rounding. Example: with momentum 0.5 and the increase flag only, 100 becomes 150.
        if (raceData.RageMomentum != 0f)
        {
            if (this.IncreasesWithRageMomentum)
            {
                result *= (1f + raceData.RageMomentum);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("result *= ( 1f + raceData.RageMomentum ) = ").Add(result);
                }
            }
            if (this.DecreasesWithRageMomentum)
            {
                result /= (1f + raceData.RageMomentum);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("result /= ( 1f + raceData.RageMomentum ) = ").Add(result);
                }
            }
        }
        switch (Node.Owner.Type)
        {
            case RaceType.Skylaxian:
                // Each issue is checked on its own. Example with favor 0.3: a decreasing issue
                // multiplies by 0.7 and an increasing one by 0.3.
                for (PoliticalIssueType i = PoliticalIssueType.ProWar; i < PoliticalIssueType.Length; i++)
                {
                    if (this.CreditCostDecreasesWithIssueSupport[i])
                    {
                        result *= 1f - raceData.GetPercentFavorFor(i);
                        if (LogTarget != null)
                        {
                            LogTarget.Add(System.Environment.NewLine).Add("since decreases with skylaxian support for issue ").Add(i.ToString()).Add(", result *= ( 1f - raceData.GetPercentFavorFor( i ) ) = ").Add(result);
                        }
                    }
                    if (this.CreditCostIncreasesWithIssueSupport[i])
                    {
                        result *= raceData.GetPercentFavorFor(i);
                        if (LogTarget != null)
                        {
                            LogTarget.Add(System.Environment.NewLine).Add("since increases with skylaxian support for issue ").Add(i.ToString()).Add(", result *= raceData.GetPercentFavorFor( i ) = ").Add(result);
                        }
                    }
                }
                break;
            case RaceType.Evuck:
                for (EvuckCouncilMemberDisposition i = EvuckCouncilMemberDisposition.Warmonger; i < EvuckCouncilMemberDisposition.Length; i++)
                {
                    // Evuck adjustments are additive. Example: an entry of 25 for a disposition
                    // held by 3 council members adds 75.
                    if (this.CreditCostChangesWithEvuckDisposition[i] == 0)
                        continue;
                    result += this.CreditCostChangesWithEvuckDisposition[i] * World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(i);
                    if (LogTarget != null)
                    {
                        LogTarget.Add(System.Environment.NewLine).Add("since decreases with evuck disposition ").Add(i.ToString()).Add(", result += this.CreditCostChangesWithEvuckDisposition[i] * World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( i ) = ").Add(result);
                    }
                }
                break;
            case RaceType.Boarine:
                // When AppliesBoarinePriorityAfterMin is set, the Boarine factor is applied after
                // the minimum clamp further down instead of here.
                if (this.AppliesBoarinePriorityAfterMin)
                    break;
                if (Node.BoarineRegent != null)
                    for (BoarineRegentPriority i = BoarineRegentPriority.Defense; i < BoarineRegentPriority.Length; i++)
                    {
                        // Only the regent's current priority matches, so at most one factor is
                        // applied. A zero entry is skipped, which makes zero mean "no change"
                        // rather than "free".
                        if (Node.BoarineRegent.BoarinePriority != i)
                            continue;
                        if (this.CreditCostChangesWithBoarinePriority[i] == 0f)
                            continue;
                        result *= CreditCostChangesWithBoarinePriority[i];
                        if (LogTarget != null)
                        {
                            LogTarget.Add(System.Environment.NewLine).Add("since changes with boarine priority ").Add(i.ToString()).Add(", result *= this.CreditCostChangesWithBoarinePriority[i] = ").Add(result);
                        }
                    }
                break;
        }

        if (this.UsesHappyAgainstRaceMultiplier > 0)
        {
            // The first race is used when given. Otherwise the owner of the related node stands
            // in, and nothing happens if RelatedNodeID finds no node. The second race is applied
            // on top, so both can compound.
            if (RelatedFirstRace != RaceType.None)
            {
                result *= raceData.GetHappyMultiplierAgainstRace(RelatedFirstRace, this.UsesHappyAgainstRaceMultiplier);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("since UsesHappyAgainstRaceMultiplier = ").Add(this.UsesHappyAgainstRaceMultiplier).Add(" and RelatedFirstRace = ").Add(RelatedFirstRace.ToString()).Add(", result *= raceData.GetHappyMultiplierAgainstRace( RelatedFirstRace, this.UsesHappyAgainstRaceMultiplier ) = ").Add(result);
                }
            }
            else
            {
                MetaMapNode otherPlanet = World.Instance.FindMetaMapNodeByID(RelatedNodeID);
                if (otherPlanet != null)
                {
                    result *= raceData.GetHappyMultiplierAgainstRace(otherPlanet.Owner.Type, this.UsesHappyAgainstRaceMultiplier);
                    if (LogTarget != null)
                    {
                        LogTarget.Add(System.Environment.NewLine).Add("since UsesHappyAgainstRaceMultiplier = ").Add(this.UsesHappyAgainstRaceMultiplier).Add(" and Related node owner = ").Add(otherPlanet.Owner.Type.ToString()).Add(", result *= raceData.GetHappyMultiplierAgainstRace( otherPlanet.Owner.Type, this.UsesHappyAgainstRaceMultiplier ) = ").Add(result);
                    }
                }
            }
            if (RelatedSecondRace != RaceType.None)
            {
                result *= raceData.GetHappyMultiplierAgainstRace(RelatedSecondRace, this.UsesHappyAgainstRaceMultiplier);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("since UsesHappyAgainstRaceMultiplier = ").Add(this.UsesHappyAgainstRaceMultiplier).Add(" and RelatedSecondRace = ").Add(RelatedSecondRace.ToString()).Add(", result *= raceData.GetHappyMultiplierAgainstRace( RelatedSecondRace, this.UsesHappyAgainstRaceMultiplier ) = ").Add(result);
                }
            }
        }
        // Mirrors the happy multiplier above: the first race or the related node's owner, then the
        // second race, each scaled by UsesMadAgainstRaceMultiplier.
        if (this.UsesMadAgainstRaceMultiplier > 0)
        {
            if (RelatedFirstRace != RaceType.None)
            {
                result *= raceData.GetMadMultiplierAgainstRace(RelatedFirstRace, this.UsesMadAgainstRaceMultiplier);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("since UsesMadAgainstRaceMultiplier = ").Add(this.UsesMadAgainstRaceMultiplier).Add(" and RelatedFirstRace = ").Add(RelatedFirstRace.ToString()).Add(", result *= raceData.GetMadMultiplierAgainstRace( RelatedFirstRace, this.UsesMadAgainstRaceMultiplier ) = ").Add(result);
                }
            }
            else
            {
                MetaMapNode otherPlanet = World.Instance.FindMetaMapNodeByID(RelatedNodeID);
                if (otherPlanet != null)
                {
                    result *= raceData.GetMadMultiplierAgainstRace(otherPlanet.Owner.Type, this.UsesMadAgainstRaceMultiplier);
                    if (LogTarget != null)
                    {
                        LogTarget.Add(System.Environment.NewLine).Add("since UsesMadAgainstRaceMultiplier = ").Add(this.UsesMadAgainstRaceMultiplier).Add(" and Related node owner = ").Add(otherPlanet.Owner.Type.ToString()).Add(", result *= raceData.GetMadMultiplierAgainstRace( otherPlanet.Owner.Type, this.UsesMadAgainstRaceMultiplier ) = ").Add(result);
                    }
                }
            }
            if (RelatedSecondRace != RaceType.None)
            {
                result *= raceData.GetMadMultiplierAgainstRace(RelatedSecondRace, this.UsesMadAgainstRaceMultiplier);
                if (LogTarget != null)
                {
                    LogTarget.Add(System.Environment.NewLine).Add("since UsesMadAgainstRaceMultiplier = ").Add(this.UsesMadAgainstRaceMultiplier).Add(" and RelatedSecondRace = ").Add(RelatedSecondRace.ToString()).Add(", result *= raceData.GetMadMultiplierAgainstRace( RelatedSecondRace, this.UsesMadAgainstRaceMultiplier ) = ").Add(result);
                }
            }
        }

        if (UsesRacialWellbeingMulitplier)
        {
            result *= raceData.GetRacialWellbeingMultiplier();
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("since UsesRacialWellbeingMulitplier").Add(", result *= raceData.GetRacialWellbeingMultiplier() = ").Add(result);
            }
        }

        // Rules for specific contract types. Most multiply by a count, so a count of zero drops
        // the result to 0, and the CreditMinimum clamp below then raises it to the minimum.
        switch (this.Type)
        {
            case ContractType.Skylaxian_PacifyAFADemonstrators:
                result *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                break;
            case ContractType.Thoraxian_RecallRaidShips:
                int raiderCount = 0;
                // Counts the owner's armadas whose current priority is Raiding. With none, the
                // result becomes 0 and is then floored.
                raceData.DoForArmadas(delegate (Armada armada)
                {
                    // Each armada on a raiding priority counts as one raider.
                    if (armada.CurrentPriority == ShipPriorityType.Raiding)
                        raiderCount++;
                });
                result *= raiderCount;
                break;
            case ContractType.Thoraxian_JoinExistingFederation:
                // Example: base 100 with 3 owned planets gives 300. Mad multipliers of 1.0 and 1.4
                // average to 1.2, giving 360. A Cooperative hive queen halves that to 180.
                result *= raceData.GetNumberOfOwnedPlanets();
                float totalMadMult = 0f;
                int madMultCount = 0;
                // Visits each race DoForRacesMeeting reports when given null as its first
                // argument, and averages their mad multipliers against this node's owner, at the
                // strength read from the tuning table.
                World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                {
                    madMultCount++;
                    totalMadMult += race.GetMadMultiplierAgainstRace(Node.Owner.Type, Engine_Universal.PermanentQualityDatabase.GetQuality("HowMuchAMadVsYouCountsForThoraxianFederationJoinCost").IntValue);
                });
                // The average is taken only when at least one race was visited, so no division by
                // zero happens when none was.
                if (madMultCount > 0)
                    result *= totalMadMult / madMultCount;
                if (Node.HiveQueenMood == ThoraxianHiveQueenMood.Cooperative)
                    result *= 0.5f;
                else if (Node.HiveQueenMood == ThoraxianHiveQueenMood.Warlike)
                    result *= 2.0f;
                break;
            case ContractType.Evuck_PacifyAFADemonstrators:
                result *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                break;
            case ContractType.Boarine_PacifyAFADemonstrators:
                result *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                break;
            case ContractType.Acutian_PacifyAFADemonstrators:
                result *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                break;
            case ContractType.Evuck_VoteToJoinExistingFederation:
                // Races are compared by TypeData so the owner itself is skipped. The owner's
                // attitude toward each Federation member is subtracted and toward every other race
                // added. Example: attitude 20 to a Federation race and -10 to another leaves
                // result - 30. The total can go negative before the floor.
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.TypeData == Node.Owner)
                        continue;

                    if (otherRace.CurrentAlliance == AllianceType.Federation)
                        result -= raceData.GetAttitude(otherRace.TypeData.Type);
                    else
                        result += raceData.GetAttitude(otherRace.TypeData.Type);
                }
                break;
            case ContractType.MakeImpassionedSpeechForParty:
                List<AndorPartyType> impassionedPartiesInOrder = World.Instance.GetAndorPartiesSortedBySize();
                // The cost is replaced outright by a fixed value chosen by the party's index in
                // the list GetAndorPartiesSortedBySize returns, which discards every earlier
                // adjustment. If the party is not in the list, IndexOf gives -1 and the result is
                // left as it was.
                switch (impassionedPartiesInOrder.IndexOf(RelatedParty))
                {
                    case 5:
                        result = 300;
                        break;
                    case 4:
                        result = 400;
                        break;
                    case 3:
                        result = 300;
                        break;
                    case 2:
                        result = 400;
                        break;
                    case 1:
                        result = 600;
                        break;
                    case 0:
                        result = 1000;
                        break;
                }
                break;
            case ContractType.MakeConvincingArgumentsAgainstParty:
                List<AndorPartyType> convincingPartiesInOrder = World.Instance.GetAndorPartiesSortedBySize();
                // Same scheme as the speech contract but with its own price table. An index of -1
                // leaves the result unchanged.
                switch (convincingPartiesInOrder.IndexOf(RelatedParty))
                {
                    case 5:
                        result = 1000;
                        break;
                    case 4:
                        result = 800;
                        break;
                    case 3:
                        result = 600;
                        break;
                    case 2:
                        result = 400;
                        break;
                    case 1:
                        result = 1000;
                        break;
                    case 0:
                        result = 1500;
                        break;
                }
                break;
            case ContractType.IndustrializeAllRobots:
                // The 1 + count form keeps the factor at least 1 when Acutians own no planets.
                // HelpAcutiansSolveCrime below has no + 1, so zero planets there falls to the
                // minimum.
                result *= 1 + RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets();
                break;
            case ContractType.HelpAcutiansSolveCrime:
                result *= RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets();
                break;
            case ContractType.AccelerateMechanizedWarshipMobilization:
                result *= 1 + RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets();
                break;
            case ContractType.InvestInMechanizedInfrastructure:
                result *= 1 + RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets();
                break;
            case ContractType.HelpAcutianWarEffort:
                float sumOfMulitpliers = 0;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                    {
                        // Skips the race whose state is this node owner's. With the tuning entry
                        // nonzero, each race not in IndependentProtectorate adds 1. Otherwise
                        // those races add a mad multiplier and protectorate races add a happy
                        // multiplier.
                        if (race == raceData)
                            return;
                        if (Engine_Universal.PermanentQualityDatabase.GetQuality("AcutianWarEffort_OFFENSIVE_ONLY_IREALLYWANTYOUTOKNOWTHIS_DEFAULTSFALSE_MAKESAITTRUE").BoolValue)
                        {
                            if (race.CurrentAlliance != AllianceType.IndependentProtectorate)
                                sumOfMulitpliers += 1.0f;
                        }
                        else
                        {
                            if (race.CurrentAlliance != AllianceType.IndependentProtectorate)
                                sumOfMulitpliers += raceData.GetMadMultiplierAgainstRace(race.TypeData.Type, Engine_Universal.PermanentQualityDatabase.GetQuality("HelpAcutianWarEffort_DefaultMultiplier").IntValue);
                            else
                                sumOfMulitpliers += raceData.GetHappyMultiplierAgainstRace(race.TypeData.Type, Engine_Universal.PermanentQualityDatabase.GetQuality("HelpAcutianWarEffort_DefaultMultiplier").IntValue);
                        }
                    });
                // Flooring the sum at 1 means this contract never ends up cheaper because of the
                // war effort factor.
                if (sumOfMulitpliers < 1.0f)
                    sumOfMulitpliers = 1.0f;
                result *= sumOfMulitpliers;
                break;
            case ContractType.SendEnvironmentalAid:
            case ContractType.SendEconomicAid:
            case ContractType.SendMedicalAid:
            case ContractType.SendPeacekeepers:
                // Only a wellbeing above 0.5 scales the cost, by 20 times the excess. Example:
                // 0.55 gives ×1, 0.6 gives ×2 and 1.0 gives ×10, while 0.5 or less leaves the cost
                // unchanged.
                if (RelatedFirstRace != RaceType.None)
                {
                    float wellbeing = RelatedFirstRace.GetData().State.GetRacialWellbeingMultiplier();
                    if (wellbeing > 0.5f)
                        result *= 20f * (wellbeing - 0.5f);
                }
                break;
            case ContractType.SendWarshipEngineers:
                if (RelatedFirstRace != RaceType.None)
                {
                    // Example: a race with more military than 2 others and owning 3 planets
                    // multiplies the cost by 2 × 2 × 3 = 12. A count of 0 skips the military
                    // factor, but the planet factor still applies.
                    int count = RelatedFirstRace.GetData().State.GetNumberOfRacesIHaveMoreMilitaryThan();
                    if (count > 0)
                        result *= 2 * count;
                    result *= RelatedFirstRace.GetData().State.GetNumberOfOwnedPlanets();
                }
                break;
            case ContractType.BoostTradeFleetsBetweenPlanets:
                // The mad multiplier applies only when the related node exists and belongs to a
                // different owner than this node.
                MetaMapNode otherOneIGuess = World.Instance.FindMetaMapNodeByID(RelatedNodeID);
                if (otherOneIGuess != null)
                    if (otherOneIGuess.Owner != Node.Owner)
                        result *= raceData.GetMadMultiplierAgainstRace(otherOneIGuess.Owner.Type, 20);
                break;
            case ContractType.ResearchSpecificTechnology:
                if (RelatedTech != TechType.None)
                    result *= RelatedTech.GetData().MonthsRequiredForDispatchResearch;
                break;
            case ContractType.DistributeEnvironmentalBoosters:
            case ContractType.DistributeFinancialAid:
            case ContractType.DistributeMedicalTechnicians:
            case ContractType.DistributeEntertainmentPackages:
                float sumOfMadMultipliers = 0;
                // Sums every visited race's mad multiplier against the node owner. A sum of zero
                // or less leaves the result unchanged rather than zeroing it.
                World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                {
                    sumOfMadMultipliers += race.GetMadMultiplierAgainstRace(Node.Owner.Type, 50);
                });
                if (sumOfMadMultipliers > 0)
                    result *= sumOfMadMultipliers;
                break;
            case ContractType.StymieAllWarshipProduction:
                float sumOfHappyMult = 0;
                // Same pattern as above, with happy multipliers summed instead.
                World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                {
                    sumOfHappyMult += race.GetHappyMultiplierAgainstRace(Node.Owner.Type, 50);
                });
                if (sumOfHappyMult > 0)
                    result *= sumOfHappyMult;
                break;
            case ContractType.PacifyDistantAFADemonstrators:
                MetaMapNode otherPlanetToPacify = World.Instance.FindMetaMapNodeByID(RelatedNodeID);
                // Both the insurgent count and the mad multiplier come from the related planet,
                // not this node. If that planet is missing, the result is left unchanged.
                if (otherPlanetToPacify != null)
                {
                    result *= otherPlanetToPacify.Stockpile[StockpileItemType.AntiFederationDemonstrators] + otherPlanetToPacify.Stockpile[StockpileItemType.AntiFederationInsurgents];
                    result *= otherPlanetToPacify.Owner.State.GetMadMultiplierAgainstRace(Node.Owner.Type, 10);
                }
                break;
            case ContractType.SpeakOnYourBehalf:
                float influence = raceData.Influence;
                // Example: influence 30 multiplies by 1 + 20 / 10 = 3, and influence 0 by 6. An
                // influence of 50 or more leaves the cost unchanged.
                if (influence < 50)
                    result *= 1.0f + (50 - influence) / 10.0f;
                break;
            case ContractType.SootheWarlust:
                if (RelatedFirstRace != RaceType.None)
                {
                    result *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type, 50);
                    result *= RelatedFirstRace.GetData().State.GetNumberOfOwnedPlanets();
                }
                break;
            case ContractType.BrokerTruce:
                // Each given race's anger at the node owner applies on its own. When both races
                // are given, their anger at each other multiplies in too, so up to four factors
                // compound.
                if (RelatedFirstRace != RaceType.None)
                    result *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type, 50);
                if (RelatedSecondRace != RaceType.None)
                    result *= RelatedSecondRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type, 50);
                if (RelatedFirstRace != RaceType.None && RelatedSecondRace != RaceType.None)
                {
                    result *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(RelatedSecondRace, 50);
                    result *= RelatedSecondRace.GetData().State.GetMadMultiplierAgainstRace(RelatedFirstRace, 50);
                }
                break;
            case ContractType.Acutian_VoteToJoinExistingFederation:
            case ContractType.Acutian_ConvinceOtherRaceToJoinFederation:
            case ContractType.DumpToxicWasteOnPlanet:
            case ContractType.UndermineRivalEconomy:
            case ContractType.Andor_BrokerTradeRoute:
            case ContractType.Andor_ShareTechWithOtherRace:
            case ContractType.Andor_BreakOffTradeRoute:
            case ContractType.Andor_ColonizeMoon:
            case ContractType.Andor_CreateFederationWithOtherRace:
            case ContractType.Andor_VoteToJoinExistingFederation:
            case ContractType.Andor_PrioritizeTheEnvironment:
            case ContractType.Andor_Industrialize:
            case ContractType.Andor_InvestInMedicine:
            case ContractType.Andor_AccelerateWarshipMobilization:
            case ContractType.Andor_InvestInInfrastructure:
            case ContractType.AidOtherPlanetInColonizingMoon:
            case ContractType.Andor_ConvinceOtherRaceToJoinFederation:
            default:
                break;
        }

        if (LogTarget != null)
        {
            LogTarget.Add(System.Environment.NewLine).Add("after contract-specific rules, result = ").Add(result);
        }

        if (Node.HiveQueen != null)
        {
            // The per-contract multiplier is read from the node's table only when a hive queen is
            // present.
            result *= Node.HiveQueenDealCostMultipliers[this.Type];
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("since hive queen present").Add(", result *= Node.HiveQueenDealCostMultipliers[this.Type] = ").Add(result);
            }
        }

        // The floor comes before the Boarine factor below, so a factor under 1 applied after it
        // can still push the final price below CreditMinimum.
        if (result < CreditMinimum)
        {
            result = CreditMinimum;
            if (LogTarget != null)
            {
                LogTarget.Add(System.Environment.NewLine).Add("result = Max(result,this.CreditMinimum) = ").Add(result);
            }
        }

        // Applies the regent priority factor only to contracts marked to apply it after the
        // minimum. Those were skipped in the earlier Boarine case, so each contract gets the
        // factor at most once.
        switch (Node.Owner.Type)
        {
            case RaceType.Boarine:
                if (!this.AppliesBoarinePriorityAfterMin)
                    break;
                if (Node.BoarineRegent != null)
                    for (BoarineRegentPriority i = BoarineRegentPriority.Defense; i < BoarineRegentPriority.Length; i++)
                    {
                        if (Node.BoarineRegent.BoarinePriority != i)
                            continue;
                        if (this.CreditCostChangesWithBoarinePriority[i] == 0f)
                            continue;
                        result *= CreditCostChangesWithBoarinePriority[i];
                        if (LogTarget != null)
                        {
                            LogTarget.Add(System.Environment.NewLine).Add("since changes with boarine priority ").Add(i.ToString()).Add(", result *= this.CreditCostChangesWithBoarinePriority[i] = ").Add(result);
                        }
                    }
                break;
        }
        // Unity's RoundToInt sends values exactly halfway between two integers to the even one, so
        // 2.5 becomes 2 and 3.5 becomes 4.
        return UnityEngine.Mathf.RoundToInt(result);
    }
    /// <summary>
    /// With no node or no owner, a fixed constant is returned instead of a computed proxy cost.
    /// </summary>
    public int GetCostInVotingProxies(MetaMapNode Node, RaceType ClientRace, RaceType RaceToAnger)
    {
        if (Node == null || Node.Owner == null)
            return 10000052;

        RaceType racialMultiplierAgainst;
        // When there is no client, or the client is the owner itself, the multipliers are taken
        // against RaceToAnger. Otherwise they are taken against the client.
        if (ClientRace == RaceType.None || ClientRace == Node.Owner.Type)
            racialMultiplierAgainst = RaceToAnger;
        else
            racialMultiplierAgainst = ClientRace;

        float result = this.CostInVotingProxies;

        if (this.UsesHappyAgainstRaceMultiplier > 0)
            result *= Node.Owner.State.GetHappyMultiplierAgainstRace(racialMultiplierAgainst, this.UsesHappyAgainstRaceMultiplier);
        if (this.UsesMadAgainstRaceMultiplier > 0)
            result *= Node.Owner.State.GetMadMultiplierAgainstRace(racialMultiplierAgainst, this.UsesMadAgainstRaceMultiplier);

        // The floor of 5 applies only to contracts with a positive base, so a base of 0 stays
        // free. Example: base 20 with a happy multiplier of 0.2 gives 4, which is raised to 5.
        if (this.CostInVotingProxies > 0 && result < 5)
            result = 5;

        switch (this.Type)
        {
            // This adjustment runs after the floor of 5, so few demonstrators or a small influence
            // multiplier can bring the cost below 5, or to 0 with none.
            case ContractType.Peltian_PacifyAFADemonstrators:
                result /= 2;
                result *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                result *= Node.Owner.State.GetInfluenceMultiplier();
                break;
        }

        // Rounding up means any fraction costs a whole extra proxy, so 4.2 becomes 5.
        return UnityEngine.Mathf.CeilToInt(result);
    }
    public bool CheckForBlockingReasons(MetaMapNode Node, int InfluenceRequired, bool IsForAddingToContractsWindow)
    {
        // Reasons are gathered with no related races, node ID -1 and no party, so only checks that
        // do not depend on those targets take part.
        List<AbilityUseResultType> invalidatingReasons = this.CheckForInvalidatingReasons(Node, RaceType.None, RaceType.None, -1, AndorPartyType.None, InfluenceRequired, IsForAddingToContractsWindow);
        // Returns true at the first reason that should hide the contract entirely. An empty list
        // gives false.
        for (int i = 0; i < invalidatingReasons.Count; i++)
            if (this.GetShouldInvalidatingReasonPreventDisplayAtAll(invalidatingReasons[i]))
            {
                return true;
            }
        return false;
    }
    public bool CheckForBlockingReasons(List<AbilityUseResultType> invalidatingReasons)
    {
        // Same test as the overload above, for callers that already hold the list of reasons.
        for (int i = 0; i < invalidatingReasons.Count; i++)
            if (this.GetShouldInvalidatingReasonPreventDisplayAtAll(invalidatingReasons[i]))
            {
                return true;
            }
        return false;
    }
}

/// <summary>
/// Named tuning values that are the same in every game (the permanent qualities), read by name
/// where contract prices are worked out.
/// </summary>
public static class Engine_Universal
{
    public static class PermanentQualityDatabase
    {
        /// <summary>
        /// Values are looked up by exact name. An unknown name makes the Dictionary indexer throw
        /// KeyNotFoundException, so a renamed key breaks every price that reads it.
        /// </summary>
        private static readonly Dictionary<string, Quality> Qualities = new Dictionary<string, Quality>
        {
            { "HowMuchAMadVsYouCountsForThoraxianFederationJoinCost", new Quality( 10 ) },
            { "AcutianWarEffort_OFFENSIVE_ONLY_IREALLYWANTYOUTOKNOWTHIS_DEFAULTSFALSE_MAKESAITTRUE", new Quality( 0 ) },
            { "HelpAcutianWarEffort_DefaultMultiplier", new Quality( 10 ) }
        };

        public static Quality GetQuality( string Name )
        {
            return Qualities[Name];
        }
    }

    public class Quality
    {
        public readonly int IntValue;
        /// <summary>
        /// Any nonzero value counts as true. The war effort entry above holds 0, so
        /// HelpAcutianWarEffort takes its multiplier branch.
        /// </summary>
        public bool BoolValue { get { return IntValue != 0; } }

        public Quality( int IntValue )
        {
            this.IntValue = IntValue;
        }
    }
}
