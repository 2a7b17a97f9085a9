/*
 * Builds the fixed definition of one contract type from a ContractType value. The constructor
 * first reads the enum name up to its first underscore and, when that text matches a RaceType,
 * adds the race to RequiresRace. A large switch then sets category, division, requirements, costs,
 * scenarios and dispatch rates for that type or its group, and nested switches on this.Type or
 * RequiresRace[0] refine the shared settings. A final pass adjusts derived flags, moves some
 * categories for Thoraxian and Andor clients, reports setups that contradict each other, and looks
 * up the localized name and description. Every field is readonly, so nothing changes once the
 * constructor returns.
 */
using System;
using System.Collections.Generic;

public partial class ContractTypeData
{
	/// <summary>
	/// Defaults to Unknown. After the switch, a type shown on the contracts window that still has
	/// Unknown is reported, and so is a hidden type that sets any other value, so this field and
	/// IsNeverOnContractsWindow must be chosen together; e.g. every hidden combat quest leaves it
	/// at Unknown.
	/// </summary>
	public readonly ContractSortAndDisplayCategory SortAndDisplay = ContractSortAndDisplayCategory.Unknown;

	/// <summary>
	/// Set only at the end of the constructor, from the language table, and only for valid types.
	/// None, Length and any type whose enum name starts with "Deprecated" keep this empty default,
	/// because they skip that last step.
	/// </summary>
	public readonly string Name = "";
	/// <summary>
	/// Filled only for types that can appear on the contracts window. The lookup key is built from
	/// BaseType rather than Type, so all race variants of a grouped contract share one description,
	/// while hidden types keep the empty string.
	/// </summary>
	public readonly string Description = "";

	/// <summary>
	/// Combat scenarios this contract can start. Most combat cases add one and the invader-armada
	/// interventions add three (high, middle and low orbit). An empty list is what the
	/// withdraw-months check after the switch treats as a contract with no fight.
	/// </summary>
	public readonly List<ScenarioType> Scenarios = new List<ScenarioType>();
	/// <summary>
	/// Left at TakeAction unless a case picks ExecuteDeal, DefendYourself, MakeSpeech or StartDuel.
	/// Combat contracts mostly keep the default, nearly every non-combat deal switches to
	/// ExecuteDeal, and the blackmail and evidence deals keep the default.
	/// </summary>
	public readonly ContractDealExecutionType DealExecutionType = ContractDealExecutionType.TakeAction;

	/// <summary>
	/// Starts true; most political deals, the prisoner exchanges and releases, the federation
	/// deals, the Burlust duels and several friendly combat contracts set it to false.
	/// </summary>
	public readonly bool AbettingTheEnemyIsAllowed = true;


	/// <summary>
	/// Starts true and is cleared after the switch for every type that sets
	/// RequiresMajorDockableOrDestroyedPlanetNode, e.g. HoldOffOverwhelmingAttack and the
	/// invader-armada defences, so those types accept a destroyed planet as their node.
	/// </summary>
	public readonly bool NeverForDestroyedPlanets = true;
	/// <summary>
	/// Starts true. Some cases clear it themselves (pirate fights, the freighter distress quest,
	/// DeliverSpacefaringTech), and the pass after the switch clears it for every federation join
	/// or create deal, whatever the case set.
	/// </summary>
	public readonly bool RequiresSpacefaring = true;
	/// <summary>
	/// Zero here, and no case in this constructor raises it.
	/// </summary>
	public readonly int MustBeAtLeastSolarMonthBeforeShows = 0;

	/// <summary>
	/// The at-most ceilings start at 10000 so they block nothing by default. Only the
	/// desperate-join federation deals lower one of them, to -2000, and the nested switch in that
	/// group picks which bar from the type name: public order, economy, environment or medical.
	/// </summary>
	public readonly int RequiresPlanetWithAtMost_RCI_Economic = 10000;
	public readonly int RequiresPlanetWithAtMost_RCI_Environmental = 10000;
	public readonly int RequiresPlanetWithAtMost_RCI_PublicOrder = 10000;
	public readonly int RequiresPlanetWithAtMost_RCI_Medical = 10000;

    /// <summary>
    /// The at-least floors start at -10000 so they block nothing by default. Only the huge tax
    /// break deals raise two of them, environmental and medical, to -100; the public order and
    /// economic floors stay at -10000 for every type.
    /// </summary>
    public readonly int RequiresThisPlanetAtLeast_RCI_Economic = -10000;
    public readonly int RequiresThisPlanetAtLeast_RCI_Environmental = -10000;
    public readonly int RequiresThisPlanetAtLeast_RCI_PublicOrder = -10000;
    public readonly int RequiresThisPlanetAtLeast_RCI_Medical = -10000;

	/// <summary>
	/// Zero means this type sets no happy-against-race multiplier. Groups set a shared value and a
	/// race case may replace it, e.g. every AttackAnotherRace variant starts at 70, then
	/// Skylaxian_AttackAnotherRace raises it to 100 and Thoraxian_AttackAnotherRace lowers it to
	/// 10.
	/// </summary>
	public readonly int UsesHappyAgainstRaceMultiplier = 0;
	/// <summary>
	/// Same pattern for the mad-against-race multiplier: the StopAttacking group sets 70, then the
	/// Skylaxian case lowers it to 30 and the Burlust case raises it to 120, and the last
	/// assignment wins.
	/// </summary>
	public readonly int UsesMadAgainstRaceMultiplier = 0;

    /// <summary>
    /// One flag per PoliticalIssueType, sized to PoliticalIssueType.Length so each issue has a
    /// slot. Only Skylaxian cases set it, usually one issue such as ProFederation or ProWar, and
    /// the DenounceRace and LaudRace cases set two.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PoliticalIssueType<bool> CreditCostDecreasesWithIssueSupport = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>(PoliticalIssueType.Length);
    /// <summary>
    /// Counterpart of the decrease flags, also set only by Skylaxian cases, e.g. ProWar for
    /// Skylaxian_StopAttacking, AntiTax for Skylaxian_AccelerateWarshipMobilization and
    /// Skylaxian_ImposeTariffAgainstPlanet, and ProTrade for Skylaxian_BreakOffTradeRoute.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PoliticalIssueType<bool> CreditCostIncreasesWithIssueSupport = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>(PoliticalIssueType.Length);

    /// <summary>
    /// Signed amount for each Evuck council disposition, sized to
    /// EvuckCouncilMemberDisposition.Length. Evuck cases store adjustments, e.g.
    /// Evuck_AttackAnotherRace stores -300 for Warmonger and 50 each for Peaceable and Defensive,
    /// while its base CreditCost is 2000.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<int> CreditCostChangesWithEvuckDisposition = new ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<int>(EvuckCouncilMemberDisposition.Length);

    /// <summary>
    /// Float value for each Boarine regent priority, sized to BoarineRegentPriority.Length. Boarine
    /// cases store one to three of these, e.g. Boarine_AccelerateWarshipMobilization stores 0.25
    /// for Defense, 1.5 for Infighting and 3.0 for SolarUnity.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_BoarineRegentPriority<float> CreditCostChangesWithBoarinePriority = new ZenmevelEnumIndexedArray_BoarineRegentPriority<float>(BoarineRegentPriority.Length);
    /// <summary>
    /// First filled from the enum name's prefix, before the switch runs. Types whose name has no
    /// race prefix add a race in their own case, e.g. AssassinateHiveQueen adds Thoraxian. The
    /// inner race switches and the post-switch category rules all read index 0.
    /// </summary>
    public readonly List<RaceType> RequiresRace = new List<RaceType>();
    /// <summary>
    /// Thoraxian hive queen moods for the contract, empty unless a Thoraxian case fills it, either
    /// with an explicit array or with a loop over the mood enum that skips certain moods.
    /// </summary>
    public readonly List<ThoraxianHiveQueenMood> RequiredMoods = new List<ThoraxianHiveQueenMood>();

    /// <summary>
    /// One credit amount per Acutian industry, sized to AcutianIndustryType.Length. Acutian race
    /// cases and the Acutian-only deals set every industry one by one, and none of them set
    /// CreditCost, so for Acutian deals this table holds the credit figures.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AcutianIndustryType<int> AcutianBaseCreditCosts = new ZenmevelEnumIndexedArray_AcutianIndustryType<int>(AcutianIndustryType.Length);
	/// <summary>
	/// Cases overwrite this per type. Joining an existing federation starts at 90 and every race
	/// case moves it, e.g. 200 for Acutians and 400 for Thoraxians and Evucks; invitations when
	/// supreme use -100; the desperate joins use -200; the prisoner deals set it back to -10000.
	/// </summary>
	public readonly int BaseRequiresInfluence = -10000; //gotta go lower than this for the borders to be okay with this in pretty much every situation.

    /// <summary>
    /// Only the ConvinceOtherRaceToJoinFederation group clears this; every other type keeps true.
    /// </summary>
    public readonly bool IsDirectPlayerAction = true;

	/// <summary>
	/// Andor party list. After the switch, a contract whose first race is Andor, whose category is
	/// neither Normal nor Political_Speeches and whose list is still empty has its category
	/// replaced with Political_GeneralAgenda, so adding a party here also changes how the contract
	/// is grouped.
	/// </summary>
	public readonly List<AndorPartyType> RequiredParties = new List<AndorPartyType>();

	//normally all this gets set explicitly as something being in conflict. Here we can manually set it if we want to allow, or something along those lines
	public readonly List<AllegianceRule> AllegianceRules_OverridesScenarioRules = new List<AllegianceRule>();

	/// <summary>
	/// Increment for the number selection. Only SellRawResources and GiftRawResources change it, to
	/// 100, and both pair it with a minimum of 100 and a maximum of 10000, a span of 100 values.
	/// </summary>
	public readonly int NumberSelectionStep = 1;
	/// <summary>
	/// Set from the language key ContractNumberDropdownSuffix_Quantity in every case that turns on
	/// RequiresNumberSelection; other types keep the empty string.
	/// </summary>
	public readonly string NumberSelectionSuffix = "";

	/// <summary>
	/// Type is the only input. The prefix parse, the big switch and the final pass all run here,
	/// and because the fields are readonly this is the only place they can be set. A type that has
	/// no case and does not start with "Deprecated" throws, so each new ContractType value needs
	/// its own case.
	/// </summary>
	public ContractTypeData(ContractType Type)
	{
		// The parameter has the same name as the member, so the code writes this.Type wherever it
		// means the member.
		this.Type = Type;
        // BaseType starts equal to Type. Grouped cases replace it with one member of the group,
        // usually the Skylaxian variant, so that all variants share one description key, e.g.
        // Evuck_StopAttacking gets BaseType Skylaxian_StopAttacking.
        BaseType = this.Type; 
		// Cleared for None, Length and names that start with "Deprecated". When it is false, the
		// whole pass after the switch is skipped, including the name and description lookup.
		bool IsValid = true;

        // Key used for the name lookup. It stays equal to Type except in the prisoner exchange and
        // prisoner release cases, which set it to BaseType so that those variants share one name
        // as well as one description.
        ContractType ContractName = this.Type;
        // Splits the enum name on underscores and keeps only the first piece as the candidate
        // race, e.g. Burlust_PrisonerExchange_PrimeWarlord gives "Burlust", "PrisonerExchange" and
        // "PrimeWarlord" and tests only "Burlust".
        string[] splitHomePrefix = Type.ToString().Split('_');
        // A name with no underscore, such as AssassinateHiveQueen or SubvertRelationsBetweenRaces,
        // gives a single piece and skips the race check, leaving RequiresRace empty until its case
        // adds a race.
        if (splitHomePrefix.Length > 1)
        {
            // The name's first piece; for Evuck_AttackAnotherRace this is "Evuck".
            string requireName = splitHomePrefix[0];
            // Compares the prefix with each RaceType name from Acutian up to, but not including,
            // Length, using a case-sensitive comparison, so the prefix must be spelled exactly
            // like the enum member. A match appends that race; no match leaves the list as it was.
            for (RaceType rType = RaceType.Acutian; rType < RaceType.Length; rType++)
                if (rType.ToString().Equals(requireName, StringComparison.InvariantCulture))
                    RequiresRace.Add(rType);
        }

        // Only names that begin with "Deprecated" count. Types that carry the word later, e.g.
        // GiftShipDesign_DeprecatedDoNotRemove and RaidPlanetForShipDesign_DeprecatedDoNotRemove,
        // are not flagged and run through their own cases like any other type.
        IsDeprecated = this.Type.ToString().StartsWith("Deprecated");
		if (IsDeprecated)
			IsValid = false; //don't init any further

		// One case per type or per group of types. Inside a case, later assignments overwrite
		// earlier ones, and the nested switches depend on this to refine the values a group sets
		// first.
		switch (this.Type)
		{
			// A deprecated type with no case lands here without error and stays invalid. Any other
			// value without a case throws, so a ContractType member added without a definition
			// fails as soon as it is constructed.
			default:
                if (!IsDeprecated)
				    throw new Exception("ContractTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!");
				break;
			// The range markers are not real contracts. Marking them invalid skips the final pass,
			// so their Name and Description stay empty strings.
			case ContractType.None:
			case ContractType.Length:
				IsValid = false; //no need to proceed
                break;


            // Hidden combat contract: IsNeverOnContractsWindow is set and SortAndDisplay stays
            // Unknown, which is the pairing the check after the switch expects. It uses the
            // ExposedConflict scenario and loses 2 federation points with the node owner race.
            case ContractType.SurpriseAttackFleet:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
                Scenarios.Add(ScenarioType.ExposedConflict);
                GainCreditHostileStyle = 2;
				
				FederationPointsToLoseWithNodeOwnerRace = 2;
				break;

			// Same settings as SurpriseAttackFleet apart from the FirstEncounter scenario, a
			// hostile credit style of 1 instead of 2, and 50 federation points lost with the node
			// owner instead of 2.
			case ContractType.FirstBattle:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
				Scenarios.Add(ScenarioType.FirstEncounter);
                GainCreditHostileStyle = 1;
                FederationPointsToLoseWithNodeOwnerRace = 50;
				break;
			// Hidden quest fight. Like the other quests below it gains federation points with the
			// client race instead of losing them with the node owner, and it sets
			// ParentNodeIgnoresArmadas.
			case ContractType.Quest_ExamineHydralTechToGainNewTech:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
				Scenarios.Add(ScenarioType.Quest_BringSomethingToRaceWhileBlockedByAnotherRace);
				GainCreditHostileStyle = 1;
				ParentNodeIgnoresArmadas = true;
                FederationPointsToGainWithClientRace = 40;
				break;

            // The four RCI transfer quests share one definition; the RCI bar named in each type
            // changes none of the settings here. They use the same scenario, credit style and
            // points as the joint bombing and invasion quests below.
            case ContractType.Quest_TransferRCI_Economic:
            case ContractType.Quest_TransferRCI_Medical:
            case ContractType.Quest_TransferRCI_Environmental:
            case ContractType.Quest_TransferRCI_PublicOrder:
                Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
                Scenarios.Add(ScenarioType.Quest_PunchAHoleForRacInDefensesOfAnotherRace);
                GainCreditHostileStyle = 2;
                ParentNodeIgnoresArmadas = true;
                FederationPointsToGainWithClientRace = 40;
                break;

            // The joint bombing run and ground invasion share one definition, matching the RCI
            // transfer quests above in every field set here.
            case ContractType.Quest_JointBombingRun:
            case ContractType.Quest_JointGroundInvasion:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
				Scenarios.Add(ScenarioType.Quest_PunchAHoleForRacInDefensesOfAnotherRace);
				GainCreditHostileStyle = 2;
				ParentNodeIgnoresArmadas = true;
                FederationPointsToGainWithClientRace = 40;
				break;

			// Clears RequiresSpacefaring, and besides the 100 points with the client race it also
			// sets 10 federation points for all non-federation spacefaring races.
			case ContractType.Quest_SpacefaringThroughDestruction:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				IsClearedWithAllStandardCombatContracts = true;
				Scenarios.Add(ScenarioType.Quest_DestroyFlagshipsForBounty_AlliedFirst);
				GainCreditHostileStyle = 1;
				ParentNodeIgnoresArmadas = true;
				RequiresSpacefaring = false;

                FederationPointsToGainWithClientRace = 100;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 10;
                break;

            // The three outpost armada attacks share their requirements and a 5-point loss with
            // the node owner. The nested switch then picks the node type and scenario: both
            // civilian outposts use AttackCivilianOutpostDefensiveArmadas, and the military
            // outpost uses its own scenario.
            case ContractType.AttackScienceOutpostDefensiveArmadas:
            case ContractType.AttackManufacturingOutpostDefensiveArmadas:
            case ContractType.AttackMilitaryOutpostArmadas:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresNonAlly = true;
				RequiresPresenceOfDefenseShips = true;
				RequiresNotPlayerOwned = true;
                FederationPointsToLoseWithNodeOwnerRace = 5;

                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;

                // Nested switches reuse this.Type to tell the members of a group apart. A type
                // added to the outer case list but not to the inner one gets only the shared
                // settings; here that would leave it with no node type and no scenario.
                switch (this.Type)
                {
                    case ContractType.AttackScienceOutpostDefensiveArmadas:
                        RequiresMetaMapNodeType = MetaMapNodeType.ScienceOutpost;
                        Scenarios.Add(ScenarioType.AttackCivilianOutpostDefensiveArmadas);
                        break;
                    case ContractType.AttackManufacturingOutpostDefensiveArmadas:
                        RequiresMetaMapNodeType = MetaMapNodeType.ManufacturingOutpost;
                        Scenarios.Add(ScenarioType.AttackCivilianOutpostDefensiveArmadas);
                        break;
                    case ContractType.AttackMilitaryOutpostArmadas:
                        RequiresMetaMapNodeType = MetaMapNodeType.MilitaryOutpost; 
                        Scenarios.Add(ScenarioType.AttackMilitaryOutpostDefensiveArmadas);
                        break;
                }
				break;

			// Four raids share the base raid settings, including RequiresNonAlly and a 5-point
			// loss with the node owner. The nested switch then hides three of them by setting
			// IsNeverOnContractsWindow and putting SortAndDisplay back to Unknown, so only
			// RaidPlanetForTechnology keeps SpaceBasedRaid on the contracts window.
			case ContractType.RaidPlanetForShipDesign_DeprecatedDoNotRemove:
            case ContractType.RaidPlanetForTechnology:
            case ContractType.Quest_ScientistDefection:
            case ContractType.Quest_AttackDetentionFacility:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                RequiresMajorDockableNode = true;
				IsRaid = true;
				RequiresNonAlly = true;
				ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                FederationPointsToLoseWithNodeOwnerRace = 5;

                switch (this.Type)
                {
                    case ContractType.RaidPlanetForShipDesign_DeprecatedDoNotRemove:
                        SortAndDisplay = ContractSortAndDisplayCategory.Unknown;
                        IsNeverOnContractsWindow = true;
                        Scenarios.Add(ScenarioType.CaptureTechnology);
                        break;
                    // Only the technology raid needs a tech choice and a local informant, costs
                    // 100 credits and is blocked by Thoraxian hiveminds and Andor utopias. It also
                    // clears the RequiresNonAlly that the group set just above, so this one raid
                    // can target an ally.
                    case ContractType.RaidPlanetForTechnology:
                        RequiredGameMechanicType = GameMechanicType.TechnologyTree;
                        RequiresTechSelection = true;
                        BlockedByThoraxianHivemindsAndAndorUtopias = true;
                        Scenarios.Add(ScenarioType.CaptureTechnology);
                        RequiresLocalInformant = true;
                        RequiresNonAlly = false;
                        CreditCost = 100;
                        UsesCreditIncreasesFromPriorTechs = true;
                        break;
                    case ContractType.Quest_ScientistDefection:
                        SortAndDisplay = ContractSortAndDisplayCategory.Unknown;
                        IsNeverOnContractsWindow = true;
                        Scenarios.Add(ScenarioType.Quest_ScientistDefection);
                        break;
                    case ContractType.Quest_AttackDetentionFacility:
                        SortAndDisplay = ContractSortAndDisplayCategory.Unknown;
                        IsNeverOnContractsWindow = true;
                        Scenarios.Add(ScenarioType.Quest_AttackDetentionFacility);
                        break;
                }
				break;

			// Both AFA fights are defensive deals: hidden, DefendYourself execution, hostile
			// credit style 2 and 5 extra fast-forward months if the player withdraws. Each member
			// adds a scenario, so the withdraw-months check after the switch does not report them.
			case ContractType.DefendYourselfFromAFAFleet:
            case ContractType.ActualFight_AttackAFA:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				RequiresPresenceOfDefenseShips = true;
				DealExecutionType = ContractDealExecutionType.DefendYourself;
				NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract = 5;
				GainCreditHostileStyle = 2;

				switch (this.Type)
                {
					case ContractType.DefendYourselfFromAFAFleet:
						Scenarios.Add(ScenarioType.AttackedByAFA);
						break;
					case ContractType.ActualFight_AttackAFA:
						Scenarios.Add(ScenarioType.CleaningUpAFA);
						FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -25; //not for defense, because you lose so many vs. the afa
						break;
				}
				break;

			// Same shape as the AFA defence, with the AttackedByAssassins scenario and a hostile
			// credit style of 4 instead of 2.
			case ContractType.DefendYourselfFromAssassinFleet:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				RequiresPresenceOfDefenseShips = true;
				DealExecutionType = ContractDealExecutionType.DefendYourself;
				Scenarios.Add(ScenarioType.AttackedByAssassins);
				NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract = 5;
				GainCreditHostileStyle = 4;
				break;

			// Hidden pirate base fight. It clears RequiresSpacefaring so the node owner's
			// spacefaring status does not matter, and it needs defense ships present.
			case ContractType.ActuallyAttackPirateBase:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				RequiresSpacefaring = false;
				RequiresPresenceOfDefenseShips = true;
				GainCreditHostileStyle = 1;
				Scenarios.Add(ScenarioType.DestroyPirateBase);
				break;

			// Listed go-to-destination mission shown as a JointMission. It adds no scenario of its
			// own and requires a node the player does not own.
			case ContractType.FindAndDestroyPirateBaseWithHelp:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsGoToDestinationAndThenFightMission = true;
				RequiresNotPlayerOwned = true;
				SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
				break;

			// Same definition as FindAndDestroyPirateBaseWithHelp: a listed go-to-destination
			// joint mission with no scenario of its own.
			case ContractType.RaidPirateConvoyForLootWithHelp:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsGoToDestinationAndThenFightMission = true;
				RequiresNotPlayerOwned = true;
				SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
				break;

			// Hidden raid fight using the RaidPirateConvoy scenario; it counts as a raid, needs
			// defense ships and clears RequiresSpacefaring.
			case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				RequiresSpacefaring = false;
				IsRaid = true;
				RequiresPresenceOfDefenseShips = true;
				GainCreditHostileStyle = 1;
				Scenarios.Add(ScenarioType.RaidPirateConvoy);
				break;

			// Hidden quest fight that clears RequiresSpacefaring and gains 25 federation points
			// with the client race.
			case ContractType.Quest_FreighterDistressCall:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				RequiresSpacefaring = false;
				RequiresPresenceOfDefenseShips = true;
				GainCreditHostileStyle = 1;
				Scenarios.Add(ScenarioType.Quest_FreighterDistressCall);
                FederationPointsToGainWithClientRace = 25;
				break;

			// Needs an overwhelming local attack and accepts a destroyed planet as its node;
			// because of the second flag, the final pass clears NeverForDestroyedPlanets for this
			// type.
			case ContractType.HoldOffOverwhelmingAttack:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				Scenarios.Add(ScenarioType.HoldOffOverwhelmingAttack);
				RequiresLocalOverwhelmingAttack = true;
				RequiresMajorDockableOrDestroyedPlanetNode = true;
				GainCreditHostileStyle = 1;
				ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
				SortAndDisplay = ContractSortAndDisplayCategory.LoneDefense;
                FederationPointsToGainWithClientRace = 50;
				break;

			// Hidden hostile fight in which the player picks a first race. Because
			// RequiresFirstRaceSelection is set, the final pass also turns on
			// ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking.
			case ContractType.AssistOrbitalBombardment:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				Scenarios.Add(ScenarioType.AssistOrbitalBombardment);
				RequiresMajorDockableNode = true;
				RequiresPresenceOfDefenseShips = true;
				RequiresNonAlly = true;
				RequiresFirstRaceSelection = true;
				GainCreditHostileStyle = 1;
				IsNeverOnContractsWindow = true;
				break;

			// Both hydral technology searches share one hidden raid fight using the
			// RaidHydralTechnologyLab scenario.
			case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
			case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
				Category = ContractCategory.Normal;
				IsNeverOnContractsWindow = true;
				AllowsAbandonBeforeAttack = true;
				RequiresSpacefaring = false;
				IsRaid = true;
				RequiresPresenceOfDefenseShips = true;
				Scenarios.Add(ScenarioType.RaidHydralTechnologyLab);
				break;

			// Listed counterparts of the hidden hydral raids: go-to-destination joint missions
			// gated by the CombatSpecialAbilitiesAndFlagshipCustomization mechanic.
			case ContractType.SearchNearbyIceBeltForHydralTechnology:
			case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsGoToDestinationAndThenFightMission = true;
				RequiresNotPlayerOwned = true;
				RequiredGameMechanicType = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization;
                SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
                break;

			// Adds three orbit scenarios and three allegiance rules: the first AI side is allied
			// with the player, its enemies are allied with each other, and those enemies are
			// hostile to the player. Also accepts a destroyed planet node, so
			// NeverForDestroyedPlanets is cleared later.
			case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				GainCreditHostileStyle = 1;
				RequiresMajorDockableOrDestroyedPlanetNode = true;
				RequiresPresenceOfDefenseShips = true;
				RequiresNotPlayerOwned = true;
				Scenarios.Add(ScenarioType.ConflictInterventionHighOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionMiddleOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionLowOrbit);
				AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
				SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
                FederationPointsToGainWithClientRace = 50;
				break;

			// Same as the non-player version, except it requires a node the player owns and is
			// shown as LoneDefense rather than JointMission.
			case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				GainCreditHostileStyle = 1;
				RequiresMajorDockableOrDestroyedPlanetNode = true;
				RequiresPresenceOfDefenseShips = true;
				RequiresPlayerOwned = true;
				Scenarios.Add(ScenarioType.ConflictInterventionHighOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionMiddleOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionLowOrbit);
				AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
				SortAndDisplay = ContractSortAndDisplayCategory.LoneDefense;
                FederationPointsToGainWithClientRace = 50;
				break;

			// Reverses the defence rules: the first AI side is hostile to the player, while its
			// enemies are allied with the player if relations are at least 25 and neutral
			// otherwise. It needs a non-federation node and, unlike the defences, does not accept
			// a destroyed planet.
			case ContractType.HelpInvaderArmadasWithAttack:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				GainCreditHostileStyle = 1;
				RequiresMajorDockableNode = true;
				RequiresNonFederationNode = true;
				RequiresPresenceOfDefenseShips = true;
				Scenarios.Add(ScenarioType.ConflictInterventionHighOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionMiddleOrbit);
				Scenarios.Add(ScenarioType.ConflictInterventionLowOrbit);
				AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE);
				SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
				break;

			// Uses the usual three defence rules plus
			// TreatPlayerSideAsFirstAISideForAllegianceRulesIfParentNodeIsPlayerOwned, and needs
			// an outpost node. Emergency reserve squadrons launch when there is no defense armada.
			case ContractType.DefendOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				GainCreditHostileStyle = 1;
				RequiresOutpost = true;
				Scenarios.Add(ScenarioType.ExposedConflict);
				TreatPlayerSideAsFirstAISideForAllegianceRulesIfParentNodeIsPlayerOwned = true;
				AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
				SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
				ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                break;

            // Both AFA attacks share a go-to-destination setup on a major dockable node. The
            // nested switch sets side and cost: on a federation planet it assists the locals for
            // -10 points with non-federation races; elsewhere it hinders them, costs 100 credits,
            // needs an informant and costs -80 points.
            case ContractType.AttackAFAOnFederationPlanet:
            case ContractType.AttackAFAOnNonFederationPlanet:
				Category = ContractCategory.Normal;
				IsGoToDestinationAndThenFightMission = true;
				RequiresMajorDockableNode = true;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				
				switch (this.Type)
                {
					case ContractType.AttackAFAOnFederationPlanet:
						Division = ContractDivision.AssistLocals;
						RequiresFederationNode = true;
						SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                        FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -10;
                        break;
					case ContractType.AttackAFAOnNonFederationPlanet:
						Division = ContractDivision.HinderLocals;
						RequiresNonFederationNode = true;
						CreditCost = 100;
						RequiresLocalInformant = true;
						SortAndDisplay = ContractSortAndDisplayCategory.HostileIntervention;
                        FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -80;
                        break;
				}
				break;

			// Both captures target a non-major node the player does not own, lose 20 points with
			// the node owner, and use the CaptureCivilianOutpost scenario. The nested switch only
			// picks which outpost node type is required.
			case ContractType.CaptureScienceOutpost:
			case ContractType.CaptureManufacturingOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresNonMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresNotPlayerOwned = true;
				IsGoToDestinationAndThenFightMission = true;
				SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                FederationPointsToLoseWithNodeOwnerRace = 20;

                switch (this.Type)
                {
                    case ContractType.CaptureScienceOutpost:
                        RequiresMetaMapNodeType = MetaMapNodeType.ScienceOutpost;
                        Scenarios.Add(ScenarioType.CaptureCivilianOutpost);
                        ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                        break;
                    case ContractType.CaptureManufacturingOutpost:
                        RequiresMetaMapNodeType = MetaMapNodeType.ManufacturingOutpost;
                        Scenarios.Add(ScenarioType.CaptureCivilianOutpost);
                        ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                        break;
                }
				break;

			// Military counterpart of the captures: same requirements and 20-point loss, but with
			// its own DestroyMilitaryOutpost scenario.
			case ContractType.DestroyMilitaryOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresNonMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresNotPlayerOwned = true;
				IsGoToDestinationAndThenFightMission = true;
				RequiresMetaMapNodeType = MetaMapNodeType.MilitaryOutpost;
				SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
				Scenarios.Add(ScenarioType.DestroyMilitaryOutpost);
                ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                FederationPointsToLoseWithNodeOwnerRace = 20;
                break;

			// Non-combat handover of an outpost the player owns to a chosen race, gaining 20
			// points with the client. ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions keeps
			// it listed even when no race option is visible.
			case ContractType.GiftOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresNonMajorDockableNode = true;
				RequiresPlayerOwned = true;
				RequiresFirstRaceSelection = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                FederationPointsToGainWithClientRace = 20;
                break;

            // Sets RequiresNonSpacefaring and clears the default RequiresSpacefaring, so the two
            // flags are never both true for this type. It gains 100 points with the client and 10
            // with all non-federation spacefaring races.
            case ContractType.DeliverSpacefaringTech:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				RequiresNonSpacefaring = true;
				RequiresSpacefaring = false;
				SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
				Scenarios.Add(ScenarioType.DeliverSpacefaringTech);
                FederationPointsToGainWithClientRace = 100;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 10;
                break;
			// Hidden quest with the Quest_DeliverTechnicalDocuments scenario and a hostile credit
			// style of 4; it clears RequiresSpacefaring.
			case ContractType.Quest_DeliverTerraformingSpecs:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNeverOnContractsWindow = true;
				RequiresSpacefaring = false;
				GainCreditHostileStyle = 4;
				Scenarios.Add(ScenarioType.Quest_DeliverTechnicalDocuments);
                FederationPointsToGainWithClientRace = 25;
				break;

			// Its name has "Deprecated" only after an underscore, so the prefix test does not flag
			// it and it still reaches this case. It is kept off the contracts window with
			// SortAndDisplay Unknown, which satisfies the check after the switch.
			case ContractType.GiftShipDesign_DeprecatedDoNotRemove:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				SortAndDisplay = ContractSortAndDisplayCategory.Unknown;
				IsNeverOnContractsWindow = true;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

			// Flat 1000 credits, listed under CriminalActivity, and blocked by Thoraxian hiveminds
			// and Andor utopias.
			case ContractType.BuyInformant:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CreditCost = 1000;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

			// Hiring and firing a diplomat share one definition: 10 credits, a node the player
			// does not own, and no spacefaring requirement.
			case ContractType.HireDiplomat:
			case ContractType.FireDiplomat:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CreditCost = 10;
				RequiresSpacefaring = false;
				RequiresNotPlayerOwned = true;
				SortAndDisplay = ContractSortAndDisplayCategory.Diplomacy;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

			// All these trade types share a non-combat ExecuteDeal base. The first nested switch
			// sets only the hydral tech display groups; the second sets division, selection flags
			// and number ranges for each type.
			case ContractType.GiftRawResources:
			case ContractType.BuyHydralTech:
			case ContractType.BuyBribeItem_Acutians:
			case ContractType.SellBribeItem:
			case ContractType.SellRawResources:
			case ContractType.HireSecurity_AtBlackMarket:
			case ContractType.HireScientists_AtBlackMarket:
			case ContractType.HireConstructionWorkers_AtBlackMarket:
			case ContractType.BuyHydralTech_Weapons:
			case ContractType.BuyHydralTech_Offensive:
			case ContractType.BuyHydralTech_Operations:
			case ContractType.BuyHydralTech_SpecialAbility:
			case ContractType.SellPrisoners:
			case ContractType.BuyBribeItem_Boarines:
			case ContractType.BuyBribeItem_Burlusts:
			case ContractType.BuyBribeItem_Evucks:
			case ContractType.BuyBribeItem_Peltians:
			case ContractType.BuyBribeItem_Thoraxians:
			case ContractType.BuyBribeItem_Skylaxians:
				Category = ContractCategory.Normal;
				IsNonCombatMission = true;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // Only the hydral tech types get a display group here; the other members receive
                // theirs in the next switch.
                switch (this.Type)
                {
                    case ContractType.BuyHydralTech:
						SortAndDisplay = ContractSortAndDisplayCategory.HydralTech;
						break;
                    case ContractType.BuyHydralTech_Weapons:
                    case ContractType.BuyHydralTech_Offensive:
                    case ContractType.BuyHydralTech_Operations:
                    case ContractType.BuyHydralTech_SpecialAbility:
						SortAndDisplay = ContractSortAndDisplayCategory.HydralTechSubgroup;
						break;
				}


                // Every outer member has a branch below, and each branch sets a division. The
                // check after the switch reports a Normal-category contract with no division, so a
                // member added above also needs a branch here.
                switch (this.Type)
                {
                    default:
						break;
					case ContractType.BuyHydralTech:
					case ContractType.BuyHydralTech_Weapons:
					case ContractType.BuyHydralTech_Offensive:
					case ContractType.BuyHydralTech_Operations:
					case ContractType.BuyHydralTech_SpecialAbility:
                        // Hydral tech purchases share the black market division, the
                        // CombatSpecialAbilitiesAndFlagshipCustomization mechanic and a quantity
                        // from 1 to 10 with the default step of 1.
                        Division = ContractDivision.BlackMarket;
                        RequiredGameMechanicType = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 1;
						NumberSelectionMaximum = 10;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					case ContractType.BuyBribeItem_Acutians:
					case ContractType.BuyBribeItem_Boarines:
					case ContractType.BuyBribeItem_Burlusts:
					case ContractType.BuyBribeItem_Evucks:
					case ContractType.BuyBribeItem_Peltians:
					case ContractType.BuyBribeItem_Thoraxians:
					case ContractType.BuyBribeItem_Skylaxians:
                        Division = ContractDivision.BlackMarket;
                        // All seven bribe purchases use the Acutian variant as BaseType, so they
                        // share one description key, while each name still comes from its own
                        // type. Quantity runs from 1 to 99.
                        BaseType = ContractType.BuyBribeItem_Acutians;
						RequiresBribeItemSelection = true;
						SortAndDisplay = ContractSortAndDisplayCategory.BribePurchasing;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 1;
						NumberSelectionMaximum = 99;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					// Selling bribe items keeps its own BaseType and shares the 1 to 99 range of
					// the purchases, under BlackMarketSales.
					case ContractType.SellBribeItem:
                        Division = ContractDivision.BlackMarket;
                        RequiresBribeItemSelection = true;
						SortAndDisplay = ContractSortAndDisplayCategory.BlackMarketSales;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 1;
						NumberSelectionMaximum = 99;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					// Raw resource sales run from 100 to 10000 in steps of 100 and need the
					// PlanetaryRawResources mechanic.
					case ContractType.SellRawResources:
                        Division = ContractDivision.BlackMarket;
                        RequiresResourceSelection = true;
						SortAndDisplay = ContractSortAndDisplayCategory.RawResources;
						RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 100;
						NumberSelectionMaximum = 10000;
						NumberSelectionStep = 100;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					case ContractType.HireSecurity_AtBlackMarket:
					case ContractType.HireScientists_AtBlackMarket:
					case ContractType.HireConstructionWorkers_AtBlackMarket:
                        Division = ContractDivision.BlackMarket;
                        SortAndDisplay = ContractSortAndDisplayCategory.ContractorsAtBlackMarket;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 1;
						// Scientists cap at 100 and security and construction workers at 500; the
						// minimum is 1 for all three.
						NumberSelectionMaximum = this.Type == ContractType.HireScientists_AtBlackMarket ? 100 : 500;
                        // Only the black market security hire also sets
                        // RequiresNotBetrayalMode_AndHides.
                        if (this.Type == ContractType.HireSecurity_AtBlackMarket)
                            RequiresNotBetrayalMode_AndHides = true;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					// The raw resource gift is the only member here that assists locals instead of
					// using the black market division. It needs a major dockable node the player
					// does not own and uses the same 100 to 10000 range as the sale.
					case ContractType.GiftRawResources:
                        Division = ContractDivision.AssistLocals;
                        RequiresMajorDockableNode = true;
						RequiresResourceSelection = true;
						RequiresNotPlayerOwned = true;
						SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
						RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 100;
						NumberSelectionMaximum = 10000;
						NumberSelectionStep = 100;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
					// Selling prisoners needs a chosen race and stays listed even when no race
					// option is visible; quantity runs from 1 to 100.
					case ContractType.SellPrisoners:
                        Division = ContractDivision.BlackMarket;
                        RequiresFirstRaceSelection = true;
						ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
						SortAndDisplay = ContractSortAndDisplayCategory.BlackMarketSales;
						RequiresNumberSelection = true;
						NumberSelectionMinimum = 1;
						NumberSelectionMaximum = 100;
						NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
						break;
				}
				break;

			// Planet hires share ContractorsNotAtBlackMarket and a minimum of 1. The nested switch
			// sets the cap and node rules: scientists 100 and construction workers 500 on a major
			// node, and security 500 at an outpost the player owns, with
			// RequiresNotBetrayalMode_AndHides.
			case ContractType.HireScientists_AtPlanet:
			case ContractType.HireConstructionWorkers_AtPlanet:
			case ContractType.HireSecurity_AtMyOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				SortAndDisplay = ContractSortAndDisplayCategory.ContractorsNotAtBlackMarket;
				RequiresNumberSelection = true;
				NumberSelectionMinimum = 1;
				switch (this.Type)
				{
					case ContractType.HireScientists_AtPlanet:
						NumberSelectionMaximum = 100;
						RequiresMajorDockableNode = true;
						break;
					case ContractType.HireConstructionWorkers_AtPlanet:
						NumberSelectionMaximum = 500;
						RequiresMajorDockableNode = true;
						break;
					case ContractType.HireSecurity_AtMyOutpost:
						NumberSelectionMaximum = 500;
						RequiresNonMajorDockableNode = true;
						RequiresPlayerOwned = true;
						RequiresNotBetrayalMode_AndHides = true;
						break;
				}
				NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
				break;

			// Ten exchange variants share one BaseType, and ContractName is set to it as well, so
			// they share both the name and the description keys. For example,
			// Peltian_PrisonerExchange looks up Contract_Name_Skylaxian_PrisonerExchange.
			case ContractType.Skylaxian_PrisonerExchange:
			case ContractType.Peltian_PrisonerExchange:
			case ContractType.Andor_PrisonerExchange:
			case ContractType.Acutian_PrisonerExchange:
            case ContractType.Burlust_PrisonerExchange_PrimeWarlord:
			case ContractType.Burlust_PrisonerExchange_FirstNonPrimeWarlord:
			case ContractType.Burlust_PrisonerExchange_SecondNonPrimeWarlord:
			case ContractType.Boarine_PrisonerExchange:
			case ContractType.Evuck_PrisonerExchange:
			case ContractType.Thoraxian_PrisonerExchange:
				BaseType = ContractType.Skylaxian_PrisonerExchange;
				ContractName = BaseType;
				// LocalPlanetIssues is the shared category. The nested switch moves the three
				// Burlust warlord variants to their own categories, and after the switch
				// Andor_PrisonerExchange, which names no party, becomes Political_GeneralAgenda.
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				AbettingTheEnemyIsAllowed = false;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiresNumberSelection = true;
				NumberSelectionMinimum = 1;
				NumberSelectionMaximum = 100;
				NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
				// Besides ignoring the Acutian industry and Boarine priority restrictions and the
				// category's influence requirement, the exchanges set the base requirement to
				// -10000, the same value as the field default.
				IgnoresAcutianIndustryAndBoarinePriorityRestrictions = true;
                IgnoresCategoryRequiredInfluence = true;
                BaseRequiresInfluence = -10000;
				switch (this.Type)
				{
					case ContractType.Burlust_PrisonerExchange_PrimeWarlord:
						Category = ContractCategory.Political_PrimeWarlord;
						break;
					case ContractType.Burlust_PrisonerExchange_FirstNonPrimeWarlord:
						Category = ContractCategory.Political_FirstNonPrimeWarlord;
						break;
					case ContractType.Burlust_PrisonerExchange_SecondNonPrimeWarlord:
						Category = ContractCategory.Political_SecondNonPrimeWarlord;
						break;
				}
				break;

			// Six release variants share one name and description key in the same way as the
			// exchanges. They have no node requirement and no Burlust or Thoraxian variant, and
			// Andor_ReleasePrisoners also becomes Political_GeneralAgenda after the switch.
			case ContractType.Skylaxian_ReleasePrisoners:
			case ContractType.Andor_ReleasePrisoners:
			case ContractType.Acutian_ReleasePrisoners:
			case ContractType.Boarine_ReleasePrisoners:
			case ContractType.Evuck_ReleasePrisoners:
			case ContractType.Peltian_ReleasePrisoners:
				BaseType = ContractType.Skylaxian_ReleasePrisoners;
				ContractName = BaseType;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiresNumberSelection = true;
				NumberSelectionMinimum = 1;
				NumberSelectionMaximum = 100;
				NumberSelectionSuffix = Language.Current.GetValue("ContractNumberDropdownSuffix_Quantity");
                IgnoresCategoryRequiredInfluence = true;
				IgnoresAcutianIndustryAndBoarinePriorityRestrictions = true;
				BaseRequiresInfluence = -10000;
				break;

			// Outsourcing contract: it needs a science outpost, has a 60-month base duration that
			// the player's science is flagged to reduce, and gains 25 points with the client.
			case ContractType.HelpResearchVaccine:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresOutsourcingType = MetaMapNodeType.ScienceOutpost;
				BaseOutsourcingDurationInMonths = 60;
				IsOutsourcingDurationReducedByPlayerScience = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                FederationPointsToGainWithClientRace = 25;
                break;

			// Costs 5000 credits, needs an informant and a non-ally target, and fast-forwards one
			// month after completion, which is allowed because the contract is non-combat.
			case ContractType.HireBioTerrorists:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				RequiresNonAlly = true;
				CreditCost = 5000;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
				SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -10;
                break;

			// Costs 3000 credits and needs a chosen race. It stays listed when no race option is
			// visible and fast-forwards one month afterwards.
			case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				CreditCost = 3000;
				RequiresFirstRaceSelection = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
				SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                break;

			// Needs an active SplinterFactionsAttacking event. The rules ally the first AI side
			// with the player, ally its enemies with each other, and make those enemies neutral to
			// the player if relations are at least zero and hostile otherwise. It uses a friendly
			// credit style of 2.
			case ContractType.DefendPlanetFromSplinterFaction:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				RequiresEventType = NodeEventType.SplinterFactionsAttacking;
				Scenarios.Add(ScenarioType.PirateDefenseHighOrbit);
				GainCreditFriendlyStyle = 2;
				AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED);
				AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE);
				SortAndDisplay = ContractSortAndDisplayCategory.EventBased;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 5;
                break;

			// Research outsourcing with the same 60-month base as HelpResearchVaccine, but it does
			// not set the flag that lets player science shorten the duration, and it needs the
			// TechnologyTree mechanic.
			case ContractType.BoostScientificResearch:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiredGameMechanicType = GameMechanicType.TechnologyTree;
				RequiresOutsourcingType = MetaMapNodeType.ScienceOutpost;
				BaseOutsourcingDurationInMonths = 60;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                break;

            // Five AFA pacification variants share one BaseType and grant 2 points. The inner
            // switch gives each race its own cost model: an Acutian industry table, Skylaxian
            // issue support, Evuck dispositions with meddling, Peltian voting proxies, or Boarine
            // priorities and rage momentum.
            case ContractType.Skylaxian_PacifyAFADemonstrators:
            case ContractType.Evuck_PacifyAFADemonstrators:
            case ContractType.Peltian_PacifyAFADemonstrators:
            case ContractType.Boarine_PacifyAFADemonstrators:
            case ContractType.Acutian_PacifyAFADemonstrators:
                BaseType = ContractType.Skylaxian_PacifyAFADemonstrators;
				Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_AFA;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 2;
                // Reading index 0 depends on the prefix parse: every type in this outer list
                // begins with a race name, so RequiresRace holds that race. A type added here
                // without such a prefix would make this line throw.
                switch (RequiresRace[0])
                {
                    // Acutian values in this group are only 0 or 1 per industry, against thousands
                    // in the federation deals further down.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Skylaxian pays a flat 10, marked to decrease with ProFederation support.
                    case RaceType.Skylaxian:
                        CreditCost = 10;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Evuck base of 20, with +40 for Isolationist, -40 for Peaceable and 100 added
                    // for meddling.
                    case RaceType.Evuck:
                        CreditCost = 20;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 40;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -40;
                        UsesInfluenceMultiplier = true;
                        AddedCreditCostFromMeddling = 100;
                        break;
                    // Peltians pay one voting proxy and do not set UsesInfluenceMultiplier.
                    case RaceType.Peltian:
                        CostInVotingProxies = 1;
                        break;
                    // Boarine base of 10, rising with rage momentum, with Defense at 1.5 and
                    // SolarUnity at 0.2; this race's variant also moves to
                    // Political_InterplanetaryRelations.
                    case RaceType.Boarine:
                        CreditCost = 10;
						IncreasesWithRageMomentum = true;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.2f;
                        UsesInfluenceMultiplier = true;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
                }
                break;

            // Joining an existing federation: seven race variants share one BaseType and a -10
            // point change with non-federation races. Setting IsFederationJoinExistingDeal also
            // makes the final pass clear RequiresSpacefaring and turn on the race option display.
            case ContractType.Skylaxian_VoteToJoinExistingFederation:
            case ContractType.Thoraxian_JoinExistingFederation:
            case ContractType.Evuck_VoteToJoinExistingFederation:
            case ContractType.Peltian_VoteToJoinExistingFederation:
            case ContractType.Boarine_VoteToJoinExistingFederation:
            case ContractType.Acutian_VoteToJoinExistingFederation:
            case ContractType.Andor_VoteToJoinExistingFederation:
                IsFederationJoinExistingDeal = true;
                BaseType = ContractType.Skylaxian_VoteToJoinExistingFederation;
				Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -10;

                // The group default of 90 never survives, because every race case below sets its
                // own BaseRequiresInfluence; IgnoresCategoryRequiredInfluence holds for all
                // members.
                BaseRequiresInfluence = 90;
                IgnoresCategoryRequiredInfluence = true;
                switch (RequiresRace[0])
                {
                    // Acutian costs range from 12000 for Scientific and Technical to 50000 for
                    // Defense, with a 5000 minimum and a 200 influence requirement.
                    case RaceType.Acutian:
                        BaseRequiresInfluence = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 14000;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 20000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 20000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 20000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 14000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 14000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 12000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 12000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 20000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 50000;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5000;
                        break;
                    // Andor pays 8000 with a 5000 minimum and needs only 25 influence. Because
                    // this case adds no party, the final pass changes the category from
                    // Political_Federation to Political_GeneralAgenda.
                    case RaceType.Andor:
                        BaseRequiresInfluence = 25;
                        CreditCost = 8000;
                        CreditMinimum = 5000;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Skylaxian pays 10000 with an 8000 minimum, marked to decrease with
                    // ProFederation support, and needs 50 influence.
                    case RaceType.Skylaxian:
						CreditCost = 10000;
                        CreditMinimum = 8000;
                        CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        BaseRequiresInfluence = 50;
                        break;
                    // Thoraxian has the highest cost and minimum in the group, 50000 each, needs
                    // 400 influence and moves to Political_InterplanetaryRelations here; the
                    // Thoraxian rule after the switch would otherwise have made the same change
                    // from Political_Federation.
                    case RaceType.Thoraxian:
                        CreditCost = 50000;
                        CreditMinimum = 50000;
                        UsesInfluenceMultiplier = true;
                        BaseRequiresInfluence = 400;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
                    // Evuck pays 25000 with a 25000 minimum; the Peaceable entry of -25000 equals
                    // the whole base cost, Isolationist adds 5000, and meddling adds 500.
                    case RaceType.Evuck:
						CreditCost = 25000;
						CreditMinimum = 25000;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 5000;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -25000;
                        UsesInfluenceMultiplier = true;
                        AddedCreditCostFromMeddling = 500;
                        BaseRequiresInfluence = 400;
                        break;
                    // Peltians pay 360 voting proxies and need 25 influence, with no credit cost.
                    case RaceType.Peltian:
                        CostInVotingProxies = 360;
                        BaseRequiresInfluence = 25;
                        break;
                    // Boarine pays 20000 with a 20000 minimum and 200 influence, rises with rage
                    // momentum, stores SolarUnity 0.5, and moves to
                    // Political_InterplanetaryRelations.
                    case RaceType.Boarine:
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        CreditCost = 20000;
						IncreasesWithRageMomentum = true;
                        UsesInfluenceMultiplier = true;
                        BaseRequiresInfluence = 200;
                        CreditMinimum = 20000;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
                }
                break;

            // Invitation when militarily supreme: same flags as joining, but no BaseType is set,
            // so each variant uses its own description key. Every race case keeps the -100
            // influence requirement, and there is no Thoraxian variant.
            case ContractType.Evuck_InviteIntoFederationWhenMilitarilySupreme:
            case ContractType.Acutian_InviteIntoFederationWhenMilitarilySupreme:
            case ContractType.Boarine_InviteIntoFederationWhenMilitarilySupreme:
            case ContractType.Skylaxian_InviteIntoFederationWhenMilitarilySupreme:
            case ContractType.Andor_InviteIntoFederationWhenMilitarilySupreme:
            case ContractType.Peltian_InviteIntoFederationWhenMilitarilySupreme:
                IsFederationJoinExistingDeal = true;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -10;

                BaseRequiresInfluence = -100;
                IgnoresCategoryRequiredInfluence = true;
                switch (RequiresRace[0])
                {
                    // Each Acutian industry cost is exactly a tenth of the join deal's, e.g.
                    // Defense 5000 against 50000, with a 1200 minimum.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 1400;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 2000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 2000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 2000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 1400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 1400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1200;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 2000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 5000;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 1200;
                        break;
                    // Andor pays 4000 with a 2000 minimum; with no party named, it ends up in
                    // Political_GeneralAgenda after the switch.
                    case RaceType.Andor:
                        CreditCost = 4000;
						CreditMinimum = 2000;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 5000;
                        CreditMinimum = 2500;
                        CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Evuck pays 8000 with a 5000 minimum; Isolationist adds 1000, Peaceable and
                    // BusinessMinded each subtract 1000, and meddling adds 500.
                    case RaceType.Evuck:
						CreditCost = 8000;
                        CreditMinimum = 5000;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 1000;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -1000;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -1000;
                        UsesInfluenceMultiplier = true;
                        AddedCreditCostFromMeddling = 500;
                        break;
                    // Peltians pay 60 proxies, a sixth of the 360 charged for joining.
                    case RaceType.Peltian:
                        CostInVotingProxies = 60;
                        break;
                    case RaceType.Boarine:
                        Category = ContractCategory.Political_InterplanetaryRelations;
						CreditCost = 2000;
						IncreasesWithRageMomentum = true;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 1000;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
                }
                break;

            // Federation pressure after overwhelming attacks: it needs such an attack anywhere,
            // ignores the Acutian industry and Boarine priority restrictions, and starts at an
            // influence requirement of 0, which the race cases below then adjust.
            case ContractType.Skylaxian_PressureToJoinFederationDueToOverwhelmingAttacks:
            case ContractType.Acutian_PressureToJoinFederationDueToOverwhelmingAttacks:
            case ContractType.Andor_PressureToJoinFederationDueToOverwhelmingAttacks:
            case ContractType.Boarine_PressureToJoinFederationDueToOverwhelmingAttacks:
            case ContractType.Peltian_PressureToJoinFederationDueToOverwhelmingAttacks:
            case ContractType.Thoraxian_PressureToJoinFederationDueToOverwhelmingAttacks:
                IsFederationJoinExistingDeal = true;
				IgnoresAcutianIndustryAndBoarinePriorityRestrictions = true;
                BaseType = ContractType.Skylaxian_PressureToJoinFederationDueToOverwhelmingAttacks;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 0;
				RequiresRequiresOverwhelmingAttackAnywhere = true;
				BaseRequiresInfluence = 0;
				IgnoresCategoryRequiredInfluence = true;

				switch (RequiresRace[0])
				{
					// Acutian costs range from 12000 to 16000 per industry and require 50
					// influence; no credit minimum is set.
					case RaceType.Acutian:
						BaseRequiresInfluence = 50;
						AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.Services] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 12000;
						AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 12000;
						AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 14000;
						AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 16000;
						AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 12000;
						UsesInfluenceMultiplier = true;
						break;
					// Andor needs -25 influence and pays 4000 with a 2000 minimum; it also moves
					// to Political_GeneralAgenda after the switch.
					case RaceType.Andor:
                        BaseRequiresInfluence = -25;
						CreditCost = 4000;
						CreditMinimum = 2000;
						UsesInfluenceMultiplier = true;
						break;
                    case RaceType.Skylaxian:
						CreditCost = 6000;
                        CreditMinimum = 3000;
                        CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        BaseRequiresInfluence = 50;
                        break;
					// Thoraxian pays 70000 and needs 400 influence; unlike the join deal, no
					// credit minimum is set.
					case RaceType.Thoraxian:
						CreditCost = 70000;
						UsesInfluenceMultiplier = true;
                        BaseRequiresInfluence = 400;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
					// Peltians pay 60 proxies with the lowest influence requirement in this group,
					// -75.
					case RaceType.Peltian:
                        CostInVotingProxies = 60;
                        BaseRequiresInfluence = -75;
                        break;
					// Boarine pays 6000 with a 3000 minimum and -25 influence, storing 0.5 for
					// both SolarUnity and Defense.
					case RaceType.Boarine:
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        UsesInfluenceMultiplier = true;
						BaseRequiresInfluence = -25;
                        CreditCost = 6000;
						CreditMinimum = 3000;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
				}
				break;

			// Desperate joins: each pair of races shares a BaseType and one RCI ceiling lowered to
			// -2000 by the first nested switch. For example,
			// Peltian_JoinFederationDueToDesperatePublicOrder gets BaseType
			// Skylaxian_JoinFederationDueToDesperatePublicOrder and
			// RequiresPlanetWithAtMost_RCI_PublicOrder of -2000.
			case ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder:
            case ContractType.Peltian_JoinFederationDueToDesperatePublicOrder:
            case ContractType.Acutian_JoinFederationDueToDesperateEconomy:
            case ContractType.Burlust_JoinFederationDueToDesperateEconomy:
            case ContractType.Andor_JoinFederationDueToDesperateEnvironmental:
            case ContractType.Boarine_JoinFederationDueToDesperateEnvironmental:
            case ContractType.Evuck_JoinFederationDueToDesperateMedical:
            case ContractType.Thoraxian_JoinFederationDueToDesperateMedical:
                IsFederationJoinExistingDeal = true;
				IgnoresAcutianIndustryAndBoarinePriorityRestrictions = true;
                IgnoresCategoryRequiredInfluence = true;
				switch (this.Type)
                {
					case ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder:
					case ContractType.Peltian_JoinFederationDueToDesperatePublicOrder:
                        BaseType = ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder;
                        RequiresPlanetWithAtMost_RCI_PublicOrder = -2000;
                        break;
                    case ContractType.Acutian_JoinFederationDueToDesperateEconomy:
					case ContractType.Burlust_JoinFederationDueToDesperateEconomy:
                        BaseType = ContractType.Acutian_JoinFederationDueToDesperateEconomy;
                        RequiresPlanetWithAtMost_RCI_Economic = -2000;
                        break;
					case ContractType.Andor_JoinFederationDueToDesperateEnvironmental:
					case ContractType.Boarine_JoinFederationDueToDesperateEnvironmental:
                        BaseType = ContractType.Andor_JoinFederationDueToDesperateEnvironmental;
                        RequiresPlanetWithAtMost_RCI_Environmental = -2000;
                        break;
					case ContractType.Evuck_JoinFederationDueToDesperateMedical:
					case ContractType.Thoraxian_JoinFederationDueToDesperateMedical:
                        BaseType = ContractType.Evuck_JoinFederationDueToDesperateMedical;
                        RequiresPlanetWithAtMost_RCI_Medical = -2000;
                        break;
                }
                // Shared settings come after the pairing switch, and none of them touch BaseType
                // or the RCI ceilings; the node must be outside any federation, and the influence
                // requirement is -200.
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 0;
                BaseRequiresInfluence = -200;
                RequiresNonFederationNode = true;

				// No race case in this group sets UsesInfluenceMultiplier, unlike the other join
				// deals. The Acutian costs run from 5000 to 8000 per industry.
				switch (RequiresRace[0])
				{
					case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 5000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 5000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 6000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 8000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 5000;
                        break;
					case RaceType.Andor:
                        CreditCost = 4000;
                        CreditMinimum = 2000;
                        break;
					case RaceType.Skylaxian:
						CreditCost = 6000;
                        CreditMinimum = 3000;
                        CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        break;
					// Thoraxian pays 16000 with a 16000 minimum and moves to
					// Political_InterplanetaryRelations.
					case RaceType.Thoraxian:
						CreditCost = 16000;
						CreditMinimum = 16000;
						Category = ContractCategory.Political_InterplanetaryRelations;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 30;
                        break;
					case RaceType.Boarine:
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        CreditCost = 6000;
                        CreditMinimum = 3000;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
				}
				break;

            // Burlust pays 10000 leverage instead of credits and needs 50 influence, with the
            // category requirement ignored. There is no race inner switch; the name prefix still
            // adds Burlust to RequiresRace.
            case ContractType.Burlust_ConvinceToJoinStrongFederation:
                IsFederationJoinExistingDeal = true;
				Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CostInLeverage = 10000;
				BaseRequiresInfluence = 50;
				IgnoresCategoryRequiredInfluence = true;
				UsesInfluenceMultiplier = true;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

			// Cheaper Burlust route: 5000 leverage and -200 influence, with no
			// UsesInfluenceMultiplier.
			case ContractType.Burlust_PressureToJoinFederation:
                IsFederationJoinExistingDeal = true;
				Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CostInLeverage = 5000;
				BaseRequiresInfluence = -200;
				IgnoresCategoryRequiredInfluence = true;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

            // Attack-another-race deals share one BaseType, a -25 point change and a
            // happy-against-race multiplier of 70 that most race cases replace. The player picks
            // the target race, and the option list is shown even when it has no visible entries or
            // an entry is invalid but not blocking.
            case ContractType.Skylaxian_AttackAnotherRace:
            case ContractType.Thoraxian_AttackAnotherRace:
            case ContractType.Evuck_AttackAnotherRace:
            case ContractType.Peltian_AttackAnotherRace:
            case ContractType.Boarine_AttackAnotherRace:
            case ContractType.Acutian_AttackAnotherRace:
            case ContractType.Burlust_AttackAnotherRace:
                BaseType = ContractType.Skylaxian_AttackAnotherRace;
				Category = ContractCategory.Political_Military;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresFirstRaceSelection = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking = true;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -25;
                UsesHappyAgainstRaceMultiplier = 70;

                switch (RequiresRace[0])
                {
                    // Acutian costs sit in a few industries, e.g. Communications 2500 and
                    // Transportation 2000, with most industries at 0 and a credit minimum of 5.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 2000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 2500;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 1900;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 400;
                        UsesHappyAgainstRaceMultiplier = 70;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    // Burlusts pay 500 leverage with a leverage minimum of 5, set the happy
                    // multiplier to 20, grant MyFavoriteWarmonger influence and move to
                    // Political_MilitaryIndustrialComplex.
                    case RaceType.Burlust:
						CostInLeverage = 500;
						UsesHappyAgainstRaceMultiplier = 20;
						UsesInfluenceMultiplier = true;
						LeverageCostMinimum = 5;
						GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						break;
					case RaceType.Skylaxian:
						CreditCost = 1000;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
						UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = 100;
                        CreditMinimum = 5;
                        break;
					// Thoraxians pay 1000 and are limited to the Brooding and Warlike moods; their
					// happy multiplier is 10.
					case RaceType.Thoraxian:
						CreditCost = 1000;
						UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = 10;
                        CreditMinimum = 5;
                        RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Brooding, ThoraxianHiveQueenMood.Warlike });
						break;
					// Evuck base of 2000: Warmonger subtracts 300, Peaceable and Defensive each
					// add 50, meddling adds 300, and the minimum is 50.
					case RaceType.Evuck:
                        CreditCost = 2000;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -300;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 50;
                        CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = 50;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = 30;
                        CreditMinimum = 50;
                        AddedCreditCostFromMeddling = 300;
                        break;
					case RaceType.Peltian:
                        CostInVotingProxies = 100;
                        UsesHappyAgainstRaceMultiplier = 80;
                        break;
					// Boarine base of 2000 flagged to decrease with rage momentum, storing Defense
					// 4, with a 250 minimum.
					case RaceType.Boarine:
						CreditCost = 2000;
						DecreasesWithRageMomentum = true;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 4;
                        UsesHappyAgainstRaceMultiplier = 50;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 250;
                        break;
                }
                break;

            // Stop-attacking deals mirror the attack deals: one shared BaseType, a chosen race and
            // a mad-against-race multiplier of 70 that race cases replace. Andor also appears here
            // and, with no party, ends up in Political_GeneralAgenda.
            case ContractType.Skylaxian_StopAttacking:
            case ContractType.Thoraxian_StopAttacking:
            case ContractType.Evuck_StopAttacking:
            case ContractType.Peltian_StopAttacking:
            case ContractType.Boarine_StopAttacking:
            case ContractType.Acutian_StopAttacking:
            case ContractType.Burlust_StopAttacking:
            case ContractType.Andor_StopAttacking:
                BaseType = ContractType.Skylaxian_StopAttacking;
				Category = ContractCategory.Political_Military;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresFirstRaceSelection = true;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                UsesMadAgainstRaceMultiplier = 70;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 2500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 1800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 2500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 2500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = 70;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    // Burlusts pay 2000 leverage, set the mad multiplier to 120, grant
                    // PoliticalMeddler angered influence and move to
                    // Political_MilitaryIndustrialComplex.
                    case RaceType.Burlust:
						CostInLeverage = 2000;
						UsesMadAgainstRaceMultiplier = 120;
						UsesInfluenceMultiplier = true;
						LeverageCostMinimum = 5;
						GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						break;
					// Skylaxian pays 500, marked to increase with ProWar support, the reverse of
					// the flag used by the attack deal.
					case RaceType.Skylaxian:
						CreditCost = 500;
						CreditCostIncreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
						UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = 30;
                        CreditMinimum = 5;
                        break;
					// Thoraxian pays 2000. The loop below starts at Warlike and skips it, so it
					// adds every mood declared after Warlike in the enum; moods declared before
					// Warlike are never added.
					case RaceType.Thoraxian:
						CreditCost = 2000;
						UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = 70;
                        CreditMinimum = 5;
                        for (ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++)
							if (mood != ThoraxianHiveQueenMood.Warlike)
								RequiredMoods.Add(mood);
						break;
					// Evuck base of 3000: Warmonger adds 300, Peaceable and Defensive each
					// subtract 400, with a 100 minimum and 350 for meddling.
					case RaceType.Evuck:
						CreditCost = 3000;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = 300;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -400;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -400;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 50;
						CreditMinimum = 100;
						AddedCreditCostFromMeddling = 350;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 75;
						UsesMadAgainstRaceMultiplier = 10;
						break;
					// Boarine pays 3000, rising with rage momentum, with Defense 0.5, SolarUnity
					// 0.1 and a 400 minimum.
					case RaceType.Boarine:
						CreditCost = 3000;
						IncreasesWithRageMomentum = true;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.1f;
						UsesMadAgainstRaceMultiplier = 50;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 400;
						break;
                    case RaceType.Andor:
						CreditCost = 500;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 30;
						CreditMinimum = 5;
						break;
                }
                break;

            // Pirate base destruction deals share one BaseType and fast-forward one month after
            // completion. The race cases set only costs, and Burlust again pays in leverage
            // (1500).
            case ContractType.Skylaxian_DestroyPirateBase:
            case ContractType.Thoraxian_DestroyPirateBase:
            case ContractType.Evuck_DestroyPirateBase:
            case ContractType.Peltian_DestroyPirateBase:
            case ContractType.Boarine_DestroyPirateBase:
            case ContractType.Acutian_DestroyPirateBase:
            case ContractType.Burlust_DestroyPirateBase:
                BaseType = ContractType.Skylaxian_DestroyPirateBase;
				Category = ContractCategory.Political_Military;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 1200;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 750;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 750;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 650;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 200;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Burlusts pay 1500 leverage, grant MyFavoriteWarmonger influence and move to
                    // Political_MilitaryIndustrialComplex.
                    case RaceType.Burlust:
						CostInLeverage = 1500;
						UsesInfluenceMultiplier = true;
						GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						break;
					case RaceType.Skylaxian:
						CreditCost = 500;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Thoraxian:
						CreditCost = 500;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Evuck:
						CreditCost = 500;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -50;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 75;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 18;
						break;
					// Boarine pays 500, rising with rage momentum, with Defense 2 and SolarUnity
					// 0.5.
					case RaceType.Boarine:
						CreditCost = 500;
						IncreasesWithRageMomentum = true;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 2;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
						UsesInfluenceMultiplier = true;
						break;
                }
                break;

			// Persuading another race to join: only this group sets IsDirectPlayerAction to false.
			// It needs a chosen race, gives -5 points and fast-forwards two months.
			case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
			case ContractType.Acutian_ConvinceOtherRaceToJoinFederation:
			case ContractType.Andor_ConvinceOtherRaceToJoinFederation:
                IsFederationJoinExistingDeal = true;
                BaseType = ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation;
				Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresFirstRaceSelection = true;
				IsDirectPlayerAction = false;
				AbettingTheEnemyIsAllowed = false;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;

				switch (RequiresRace[0])
				{
					case RaceType.Acutian:
						AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 20000;
						AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 20000;
						AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 20000;
						AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 18000;
						AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 18000;
						AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
						AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
					// Andor pays 5000 and names the Federationists party, so this Andor variant
					// stays in Political_Federation instead of moving to Political_GeneralAgenda.
					case RaceType.Andor:
						CreditCost = 5000;
						RequiredParties.Add(AndorPartyType.Federationists);
                        break;
					case RaceType.Skylaxian:
						CreditCost = 10000;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
						break;
				}
				break;

			// Its name prefix adds Skylaxian to RequiresRace. Flat 3300 credits with
			// UsesRacialWellbeingMulitplier, listed under Political_Elections.
			case ContractType.Skylaxian_SenatorialElectionRecall:
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CreditCost = 3300;
				UsesRacialWellbeingMulitplier = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;

			// Warship mobilization advice: eight race variants share one BaseType and the
			// LocalPlanetIssues category, with race-specific costs below.
			case ContractType.Skylaxian_AccelerateWarshipMobilization:
			case ContractType.Thoraxian_AccelerateWarshipMobilization:
			case ContractType.Evuck_AccelerateWarshipMobilization:
			case ContractType.Peltian_AccelerateWarshipMobilization:
			case ContractType.Boarine_AccelerateWarshipMobilization:
			case ContractType.Acutian_AccelerateWarshipMobilization:
			case ContractType.Andor_AccelerateWarshipMobilization:
			case ContractType.Burlust_AccelerateWarshipMobilization:
				BaseType = ContractType.Skylaxian_AccelerateWarshipMobilization;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 300;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Andor pays 1000 and names the Abstainers party, so it keeps
                    // LocalPlanetIssues after the final pass.
                    case RaceType.Andor:
						CreditCost = 1000;
						RequiredParties.Add(AndorPartyType.Abstainers);
						break;
					// Burlust pays 200 leverage, grants MyFavoriteWarmonger influence and moves to
					// Political_MilitaryIndustrialComplex.
					case RaceType.Burlust:
						CostInLeverage = 200;
						UsesInfluenceMultiplier = true;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
						break;
					// Skylaxian pays 300, marked to decrease with ProWar support and to increase
					// with AntiTax support.
					case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
						CreditCostIncreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
						UsesInfluenceMultiplier = true;
						break;
					// Thoraxians pay 400 and are limited to the Defensive and Warlike moods.
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Warlike });
						break;
					case RaceType.Evuck:
						CreditCost = 400;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -50;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -50;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 20;
						AddedCreditCostFromMeddling = 20;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 30;
						break;
					// Boarine pays 1000, flagged to decrease with rage momentum, with Defense
					// 0.25, Infighting 1.5 and SolarUnity 3.0.
					case RaceType.Boarine:
						CreditCost = 1000;
						DecreasesWithRageMomentum = true;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.25f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 1.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 3.0f;
						UsesInfluenceMultiplier = true;
						break;
				}
				break;

			// Environment advice: six variants share one BaseType and need the RCIData mechanic.
			// There is no Boarine or Burlust variant.
			case ContractType.Skylaxian_PrioritizeTheEnvironment:
			case ContractType.Thoraxian_PrioritizeTheEnvironment:
			case ContractType.Evuck_PrioritizeTheEnvironment:
			case ContractType.Peltian_PrioritizeTheEnvironment:
			case ContractType.Acutian_PrioritizeTheEnvironment:
			case ContractType.Andor_PrioritizeTheEnvironment:
				BaseType = ContractType.Skylaxian_PrioritizeTheEnvironment;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    // Andor pays 500 and names Abstainers; the same pairing recurs in the
                    // industrialize, medicine and infrastructure groups.
                    case RaceType.Andor:
						CreditCost = 500;
						RequiredParties.Add(AndorPartyType.Abstainers);
						break;
					case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProEnvironment] = true;
						UsesInfluenceMultiplier = true;
						break;
					// Thoraxians accept Neutral, Cooperative, Defensive and Contemplative, so
					// Warlike and Brooding are excluded.
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Contemplative });
						break;
					// Evuck pays 280, Isolationist subtracts 30, the minimum is 10 and meddling
					// adds 8.
					case RaceType.Evuck:
						CreditCost = 280;
						UsesInfluenceMultiplier = true;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -30;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 8;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 5;
						break;
				}
				break;

			// Industrialization advice: seven variants share one BaseType and the RCIData
			// mechanic, with costs of the same order as the environment deals.
			case ContractType.Skylaxian_Industrialize:
			case ContractType.Thoraxian_Industrialize:
			case ContractType.Evuck_Industrialize:
			case ContractType.Peltian_Industrialize:
            case ContractType.Boarine_Industrialize:
            case ContractType.Acutian_Industrialize:
			case ContractType.Andor_Industrialize:
				BaseType = ContractType.Skylaxian_Industrialize;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    // Acutian costs peak at 1000 for Scientific and Technical.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 700;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
						CreditCost = 500;
						RequiredParties.Add(AndorPartyType.Abstainers);
						break;
					case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Contemplative });
						break;
					// Evuck pays 300, BusinessMinded subtracts 32, the minimum is 10 and meddling
					// adds 10.
					case RaceType.Evuck:
						CreditCost = 300;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -32;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 10;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 15;
						break;
					// Boarine pays 500 with Economy 0.25 and Defense 1.5.
					case RaceType.Boarine:
						CreditCost = 500;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                }
				break;

			// Medicine advice: Thoraxian_PrioritizeWorkerHealth carries a different name but still
			// shares the Skylaxian_InvestInMedicine BaseType and description key.
			case ContractType.Skylaxian_InvestInMedicine:
			case ContractType.Thoraxian_PrioritizeWorkerHealth:
			case ContractType.Evuck_InvestInMedicine:
			case ContractType.Peltian_InvestInMedicine:
			case ContractType.Boarine_InvestInMedicine:
			case ContractType.Acutian_InvestInMedicine:
			case ContractType.Andor_InvestInMedicine:
				BaseType = ContractType.Skylaxian_InvestInMedicine;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 800;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
                        CreditCost = 500;
                        RequiredParties.Add(AndorPartyType.Abstainers);
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProHealthcare] = true;
						UsesInfluenceMultiplier = true;
						break;
					// Thoraxians accept the same four moods as in the environment and
					// industrialize groups.
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Contemplative });
						break;
					case RaceType.Evuck:
						CreditCost = 250;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -35;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 6;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 7;
						break;
					// Boarine pays 500 with Population 0.25 and Defense 1.5.
					case RaceType.Boarine:
						CreditCost = 500;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 0.25f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
						UsesInfluenceMultiplier = true;
						break;
				}
				break;

			// Crime crackdown: five variants share one BaseType; there is no Andor or Thoraxian
			// variant.
			case ContractType.Skylaxian_CrackDownOnCrime:
			case ContractType.Evuck_CrackDownOnCrime:
			case ContractType.Peltian_CrackDownOnCrime:
			case ContractType.Boarine_CrackDownOnCrime:
			case ContractType.Acutian_CrackDownOnCrime:
				BaseType = ContractType.Skylaxian_CrackDownOnCrime;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 1200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 1100;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 1200;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.AntiCrime] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Evuck:
						CreditCost = 250;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -35;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 6;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 10;
						break;
					// Boarine pays 500 with Infighting 0.25 and Population and Defense at 1.5
					// each.
					case RaceType.Boarine:
						CreditCost = 500;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 0.25f;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 1.5f;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                }
                break;

			// Tax breaks for three races, with the environmental and medical floors raised to -100
			// for all of them.
			case ContractType.Skylaxian_HugeTaxBreaks:
			case ContractType.Evuck_HugeTaxBreaks:
			case ContractType.Acutian_HugeTaxBreaks:
				BaseType = ContractType.Skylaxian_HugeTaxBreaks;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				//this we set in here just to stop things that would lead to fully ruined planets losing even worse values
				RequiresThisPlanetAtLeast_RCI_Environmental = -100;
				RequiresThisPlanetAtLeast_RCI_Medical = -100;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    // Acutian costs fall on Services, WholesaleTrade, Finance, Insurance (800),
                    // RetailTrade and Entertainment.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 800;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 250;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 700;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
						UsesInfluenceMultiplier = true;
						break;
					// Evuck pays 700; Isolationist subtracts 50, BusinessMinded subtracts 75, the
					// minimum is 50 and meddling adds 40.
					case RaceType.Evuck:
						CreditCost = 700;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -75;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 50;
						AddedCreditCostFromMeddling = 40;
						break;
					case RaceType.Peltian:
						break;
				}
				break;

			// Technology sharing: a chosen tech and a chosen race,
			// RequiresNotBetrayalMode_ButShows, a one-month fast-forward and a mad multiplier of
			// 70. Andor_ShareTechWithOtherRace names no party, so its Political_Trade category
			// becomes Political_GeneralAgenda.
			case ContractType.Skylaxian_ShareTechWithOtherRace:
			case ContractType.Peltian_ShareTechWithOtherRace:
			case ContractType.Acutian_ShareTechWithOtherRace:
			case ContractType.Andor_ShareTechWithOtherRace:
				BaseType = ContractType.Skylaxian_ShareTechWithOtherRace;
				Category = ContractCategory.Political_Trade;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresTechSelection = true;
				RequiresFirstRaceSelection = true;
				AbettingTheEnemyIsAllowed = false;
				RequiresNotBetrayalMode_ButShows = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.TechnologyTree;
                UsesMadAgainstRaceMultiplier = 70;
                switch (RequiresRace[0])
                {
                    // Acutian cost sits only in Scientific (1000) and Technical (1500), with a 40
                    // minimum.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 40;
                        break;
                    case RaceType.Andor:
						CreditCost = 800;
						break;
					case RaceType.Skylaxian:
						CreditCost = 800;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProTechnologySpread] = true;
						UsesInfluenceMultiplier = true;
                        CreditMinimum = 40;
                        break;
					case RaceType.Peltian:
						CostInVotingProxies = 10;
						break;
				}
				break;

			// Construction outsourcing: it needs a manufacturing outpost and has a 60-month base
			// duration, but does not set the flag that lets player manufacturing shorten it.
			case ContractType.BoostOutpostAndBuildingConstruction:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresOutsourcingType = MetaMapNodeType.ManufacturingOutpost;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                BaseOutsourcingDurationInMonths = 60;
				break;

			// Sabotage of a chosen building type for 5000 credits, with
			// CostScalesUpWithLowInfluence, an informant, a non-ally target and a one-month
			// fast-forward.
			case ContractType.HireSaboteurs:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				CreditCost = 5000;
				CostScalesUpWithLowInfluence = true;
				RequiresBuildingTypeSelection = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// Same cost structure as the saboteurs, with a chosen race instead of a building and a
			// two-month fast-forward.
			case ContractType.InciteResistance:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				CreditCost = 5000;
				CostScalesUpWithLowInfluence = true;
				RequiresFirstRaceSelection = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// Same definition as InciteResistance apart from the type itself: 5000 credits, a
			// chosen race and two months.
			case ContractType.PrisonBreak:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				CreditCost = 5000;
				CostScalesUpWithLowInfluence = true;
				RequiresFirstRaceSelection = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// Non-combat repair of a non-major node the player does not own, with a three-month
			// fast-forward.
			case ContractType.RepairOutpost:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresNonMajorDockableNode = true;
				RequiresNotPlayerOwned = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;

			// Same 5000-credit sabotage model, aimed at a chosen resource, with a two-month
			// fast-forward.
			case ContractType.HireSaboteursAgainstMoonColony:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresLocalInformant = true;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
				CreditCost = 5000;
				CostScalesUpWithLowInfluence = true;
				RequiresResourceSelection = true;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// Moon colonization: seven variants share one BaseType and fast-forward three months
			// after completion.
			case ContractType.Skylaxian_ColonizeMoon:
			case ContractType.Thoraxian_ColonizeMoon:
			case ContractType.Evuck_ColonizeMoon:
			case ContractType.Peltian_ColonizeMoon:
			case ContractType.Boarine_ColonizeMoon:
			case ContractType.Acutian_ColonizeMoon:
			case ContractType.Andor_ColonizeMoon:
				BaseType = ContractType.Skylaxian_ColonizeMoon;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 800;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1100;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1200;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 1500;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
						CreditCost = 600;
						break;
					case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Contemplative });
						break;
					case RaceType.Evuck:
						CreditCost = 300;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -32;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 10;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 15;
						break;
					// Boarine pays 1000 with Economy 0.25, Population 1.5 and Defense 3.
					case RaceType.Boarine:
						CreditCost = 1000;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 1.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 3f;
                        UsesInfluenceMultiplier = true;
                        break;
				}
				break;

			// Trade route brokering: a chosen planet, the PlanetaryRawResources mechanic, a
			// two-month fast-forward and a mad multiplier of 30 that race cases replace.
			case ContractType.Skylaxian_BrokerTradeRoute:
			case ContractType.Thoraxian_BrokerTradeRoute:
			case ContractType.Evuck_BrokerTradeRoute:
			case ContractType.Peltian_BrokerTradeRoute:
			case ContractType.Acutian_BrokerTradeRoute:
			case ContractType.Andor_BrokerTradeRoute:
				BaseType = ContractType.Skylaxian_BrokerTradeRoute;
				Category = ContractCategory.Political_Trade;
				RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresPlanetSelection = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                UsesMadAgainstRaceMultiplier = 30;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 600;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 600;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = 10;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    case RaceType.Andor:
						CreditCost = 400;
						UsesMadAgainstRaceMultiplier = 5;
						break;
					case RaceType.Skylaxian:
						CreditCost = 500;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProTrade] = true;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 10;
						CreditMinimum = 5;
						break;
					// Thoraxians pay 500; the loop adds every mood declared after Warlike except
					// Defensive, so Warlike, Defensive and any mood declared before Warlike are
					// left out.
					case RaceType.Thoraxian:
						CreditCost = 500;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 30;
						CreditMinimum = 5;
						for (ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++)
							if (mood != ThoraxianHiveQueenMood.Warlike && mood != ThoraxianHiveQueenMood.Defensive)
								RequiredMoods.Add(mood);
						break;
					// Evuck pays 500; Isolationist adds 50, BusinessMinded subtracts 100, the mad
					// multiplier becomes 50 and meddling adds 60.
					case RaceType.Evuck:
						CreditCost = 500;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 50;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -100;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 50;
						CreditMinimum = 30;
						AddedCreditCostFromMeddling = 60;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 8;
						UsesMadAgainstRaceMultiplier = 5;
						break;
				}
				break;

			// Breaking off a trade route: same shape as brokering, but with a happy multiplier of
			// 10 and no fast-forward.
			case ContractType.Skylaxian_BreakOffTradeRoute:
			case ContractType.Thoraxian_BreakOffTradeRoute:
			case ContractType.Evuck_BreakOffTradeRoute:
			case ContractType.Peltian_BreakOffTradeRoute:
			case ContractType.Acutian_BreakOffTradeRoute:
			case ContractType.Andor_BreakOffTradeRoute:
				BaseType = ContractType.Skylaxian_BreakOffTradeRoute;
				Category = ContractCategory.Political_Trade;
				RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresPlanetSelection = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                UsesHappyAgainstRaceMultiplier = 10;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 1500;
                        UsesHappyAgainstRaceMultiplier = 40;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    // Andor pays 250, keeps the group's happy multiplier of 10 and also sets a mad
                    // multiplier of 10.
                    case RaceType.Andor:
						CreditCost = 250;
                        UsesMadAgainstRaceMultiplier = 10;
                        break;
					case RaceType.Skylaxian:
						CreditCost = 250;
						CreditCostIncreasesWithIssueSupport[PoliticalIssueType.ProTrade] = true;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 10;
						CreditMinimum = 5;
						break;
					case RaceType.Thoraxian:
						CreditCost = 250;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 10;
						CreditMinimum = 5;
						break;
					// Evuck pays 250; Isolationist subtracts 50, BusinessMinded adds 50, the happy
					// multiplier is 5 and the minimum is 15.
					case RaceType.Evuck:
						CreditCost = 250;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 5;
						CreditMinimum = 15;
						AddedCreditCostFromMeddling = 30;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 10;
						break;
				}
				break;

			// Tariffs on a chosen planet for five races, with a happy multiplier of 50 that race
			// cases adjust.
			case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
			case ContractType.Thoraxian_ImposeTariffAgainstPlanet:
			case ContractType.Evuck_ImposeTariffAgainstPlanet:
			case ContractType.Peltian_ImposeTariffAgainstPlanet:
			case ContractType.Acutian_ImposeTariffAgainstPlanet:
				BaseType = ContractType.Skylaxian_ImposeTariffAgainstPlanet;
				Category = ContractCategory.Political_Trade;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresPlanetSelection = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                UsesHappyAgainstRaceMultiplier = 50;
                switch (RequiresRace[0])
                {
                    // Acutian lowers the happy multiplier to 3; its costs sit in trade and finance
                    // industries.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 800;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 1000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesHappyAgainstRaceMultiplier = 3;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 250;
						CreditCostIncreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 50;
						CreditMinimum = 5;
						break;
					case RaceType.Thoraxian:
						CreditCost = 200;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 10;
						CreditMinimum = 5;
						break;
					case RaceType.Evuck:
						CreditCost = 250;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
						UsesInfluenceMultiplier = true;
						UsesHappyAgainstRaceMultiplier = 15;
						CreditMinimum = 15;
						AddedCreditCostFromMeddling = 30;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 15;
						UsesHappyAgainstRaceMultiplier = 10;
						break;
				}
				break;

			// Removing a tariff: same shape as imposing one, with a mad multiplier of 20 instead
			// of a happy multiplier.
			case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
			case ContractType.Thoraxian_EliminateTariffAgainstPlanet:
			case ContractType.Evuck_EliminateTariffAgainstPlanet:
			case ContractType.Peltian_EliminateTariffAgainstPlanet:
			case ContractType.Acutian_EliminateTariffAgainstPlanet:
				BaseType = ContractType.Skylaxian_EliminateTariffAgainstPlanet;
				Category = ContractCategory.Political_Trade;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresPlanetSelection = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                UsesMadAgainstRaceMultiplier = 20;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 600;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 600;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 400;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 600;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = 40;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 40;
                        break;
                    case RaceType.Skylaxian:
						CreditCost = 250;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 5;
						CreditMinimum = 40;
						break;
					// Thoraxian pays 350 with the same mood loop as brokering, excluding Warlike
					// and Defensive.
					case RaceType.Thoraxian:
						CreditCost = 350;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 20;
						CreditMinimum = 40;
						for (ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++)
							if (mood != ThoraxianHiveQueenMood.Warlike && mood != ThoraxianHiveQueenMood.Defensive)
								RequiredMoods.Add(mood);
						break;
					case RaceType.Evuck:
						CreditCost = 250;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 25;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
						UsesInfluenceMultiplier = true;
						UsesMadAgainstRaceMultiplier = 20;
						CreditMinimum = 15;
						AddedCreditCostFromMeddling = 30;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 8;
						UsesMadAgainstRaceMultiplier = 5;
						break;
				}
				break;

			// Creating a new federation: IsFederationCreateNewDeal gets the same post-switch
			// treatment as joining (spacefaring cleared, race options shown). The group sets 50
			// influence, -25 points and a mad multiplier of 70 that every race case keeps.
			case ContractType.Skylaxian_CreateFederationWithOtherRace:
			case ContractType.Evuck_CreateFederationWithOtherRace:
			case ContractType.Boarine_CreateFederationWithOtherRace:
			case ContractType.Acutian_CreateFederationWithOtherRace:
			case ContractType.Andor_CreateFederationWithOtherRace:
                IsFederationCreateNewDeal = true;
                BaseType = ContractType.Skylaxian_CreateFederationWithOtherRace;
				Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresFirstRaceSelection = true;
				AbettingTheEnemyIsAllowed = false;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -25;
				BaseRequiresInfluence = 50;
                UsesMadAgainstRaceMultiplier = 70;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 18000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 15000;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 15000;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = 70;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 5;
                        break;
                    case RaceType.Andor:
						CreditCost = 6000;
                        UsesMadAgainstRaceMultiplier = 70;
                        UsesInfluenceMultiplier = true;
						break;
					case RaceType.Skylaxian:
						CreditCost = 6000;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
						UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = 70;
                        CreditMinimum = 5;
                        break;
					// Evuck pays 15000; Isolationist adds 300, Peaceable subtracts 700, the
					// minimum is 100 and meddling adds 500.
					case RaceType.Evuck:
						CreditCost = 15000;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 300;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -700;
						UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = 70;
                        CreditMinimum = 100;
                        AddedCreditCostFromMeddling = 500;
                        break;
					// Boarine pays 15000, rising with rage momentum, with SolarUnity 0.2 and a
					// 1000 minimum, and moves to Political_InterplanetaryRelations.
					case RaceType.Boarine:
						CreditCost = 15000;
						IncreasesWithRageMomentum = true;
                        UsesMadAgainstRaceMultiplier = 70;
                        UsesInfluenceMultiplier = true;
                        CreditMinimum = 1000;
                        CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.2f;
                        Category = ContractCategory.Political_InterplanetaryRelations;
                        break;
                }
				break;

			// Burlust founding deal: 6000 leverage, -50 influence and -50 points, with no race
			// inner switch.
			case ContractType.Burlust_CreateStrongFederation:
                IsFederationCreateNewDeal = true;
                Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				CostInLeverage = 6000;
				BaseRequiresInfluence = -50;
				UsesInfluenceMultiplier = true;
				AbettingTheEnemyIsAllowed = false;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				break;

			// Peltian founding deal: 300 voting proxies, -50 influence and -50 points.
			case ContractType.Peltian_CreateFederationForSafety:
                IsFederationCreateNewDeal = true;
                Category = ContractCategory.Political_Federation;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				CostInVotingProxies = 300;
				BaseRequiresInfluence = -50;
				FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				break;

			// Infrastructure investment: eight variants share one BaseType;
			// Thoraxian_PrioritizeInfrastructureExpansion shares the description key despite its
			// different name.
			case ContractType.Skylaxian_InvestInInfrastructure:
			case ContractType.Thoraxian_PrioritizeInfrastructureExpansion:
			case ContractType.Evuck_InvestInInfrastructure:
			case ContractType.Peltian_InvestInInfrastructure:
			case ContractType.Boarine_InvestInInfrastructure:
			case ContractType.Acutian_InvestInInfrastructure:
			case ContractType.Andor_InvestInInfrastructure:
			case ContractType.Burlust_InvestInInfrastructure:
				BaseType = ContractType.Skylaxian_InvestInInfrastructure;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
				SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.RCIData;
                switch (RequiresRace[0])
                {
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 300;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 200;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
						CreditCost = 500;
						RequiredParties.Add(AndorPartyType.Abstainers);
						break;
					// Burlust pays 400 leverage, grants PoliticalMeddler angered influence and
					// moves to Political_MilitaryIndustrialComplex.
					case RaceType.Burlust:
						CostInLeverage = 400;
						UsesInfluenceMultiplier = true;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
						break;
					case RaceType.Skylaxian:
						CreditCost = 300;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
						UsesInfluenceMultiplier = true;
						break;
					// Thoraxians here accept Neutral, Cooperative, Defensive and Brooding, unlike
					// the other advice groups, which use Contemplative instead of Brooding.
					case RaceType.Thoraxian:
						CreditCost = 400;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Brooding });
						break;
					case RaceType.Evuck:
						CreditCost = 350;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -40;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 14;
						break;
					case RaceType.Peltian:
						CostInVotingProxies = 15;
						break;
					case RaceType.Boarine:
						CreditCost = 700;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 1.5f;
						UsesInfluenceMultiplier = true;
						break;
				}
				break;

			// Public denunciation with a chosen race and a happy multiplier of 70. The race cases
			// move the category: Skylaxian, Evuck and Peltian to Political_Trade, Thoraxian and
			// Boarine to Political_InterplanetaryRelations, Burlust to
			// Political_MilitaryIndustrialComplex, while Andor, with no party, becomes
			// Political_GeneralAgenda after the switch.
			case ContractType.Skylaxian_DenounceRace:
			case ContractType.Evuck_DenounceRace:
			case ContractType.Peltian_DenounceRace:
			case ContractType.Boarine_DenounceRace:
			case ContractType.Acutian_DenounceRace:
			case ContractType.Andor_DenounceRace:
			case ContractType.Burlust_DenounceRace:
			case ContractType.Thoraxian_DenounceRace:
				BaseType = ContractType.Skylaxian_DenounceRace;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresFirstRaceSelection = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
                UsesHappyAgainstRaceMultiplier = 70;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                BaseRequiresInfluence = 0;
                switch (RequiresRace[0])
                {
                    // Acutian cost is a flat 500 in every industry.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 500;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
                        CreditCost = 1500;
                        UsesInfluenceMultiplier = true;
                        break;
					case RaceType.Burlust:
						CostInLeverage = 500;
						UsesInfluenceMultiplier = true;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
						break;
					case RaceType.Skylaxian:
						Category = ContractCategory.Political_Trade;
						CreditCost = 3000;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.AntiCrime] = true;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Thoraxian:
						Category = ContractCategory.Political_InterplanetaryRelations;
						CreditCost = 1000;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Warlike, ThoraxianHiveQueenMood.Defensive, ThoraxianHiveQueenMood.Brooding, ThoraxianHiveQueenMood.Contemplative });
						break;
					// Evuck base of 2000 with adjustments for all five dispositions, from -150 for
					// Warmonger to +200 for Peaceable.
					case RaceType.Evuck:
						Category = ContractCategory.Political_Trade;
						CreditCost = 2000;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 80;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -100;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 40;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 200;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -150;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 14;
						break;
					case RaceType.Peltian:
						Category = ContractCategory.Political_Trade;
						CostInVotingProxies = 30;
						UsesInfluenceMultiplier = true;
						break;
					// Boarine pays 1000 with Defense 0.5, Infighting 0.75 and SolarUnity 3.5.
					case RaceType.Boarine:
						Category = ContractCategory.Political_InterplanetaryRelations;
						CreditCost = 1000;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 0.75f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 3.5f;
						UsesInfluenceMultiplier = true;
						break;
				}
				break;

			// Public praise mirrors denunciation: a mad multiplier of 70 and the same category
			// moves for each race.
			case ContractType.Skylaxian_LaudRace:
			case ContractType.Evuck_LaudRace:
			case ContractType.Peltian_LaudRace:
			case ContractType.Boarine_LaudRace:
			case ContractType.Acutian_LaudRace:
			case ContractType.Andor_LaudRace:
			case ContractType.Burlust_LaudRace:
			case ContractType.Thoraxian_LaudRace:
				BaseType = ContractType.Skylaxian_LaudRace;
				Category = ContractCategory.Political_LocalPlanetIssues;
				IsNonCombatMission = true;
				RequiresFirstRaceSelection = true;
				ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
				ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking = true;
				RequiresMajorDockableNode = true;
				AbettingTheEnemyIsAllowed = false;
                UsesMadAgainstRaceMultiplier = 70;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                BaseRequiresInfluence = 0;
                switch (RequiresRace[0])
                {
                    // Acutian cost is a flat 1500 in every industry, three times the denunciation
                    // figure.
                    case RaceType.Acutian:
                        AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Services] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 1500;
                        AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 1500;
                        UsesInfluenceMultiplier = true;
                        break;
                    case RaceType.Andor:
						CreditCost = 500;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Burlust:
						CostInLeverage = 3000;
						UsesInfluenceMultiplier = true;
						Category = ContractCategory.Political_MilitaryIndustrialComplex;
						GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
						break;
					case RaceType.Skylaxian:
						Category = ContractCategory.Political_Trade;
						CreditCost = 2000;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
						CreditCostDecreasesWithIssueSupport[PoliticalIssueType.ProTrade] = true;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Thoraxian:
						Category = ContractCategory.Political_InterplanetaryRelations;
						CreditCost = 4000;
						UsesInfluenceMultiplier = true;
						RequiredMoods.AddRange(new ThoraxianHiveQueenMood[] { ThoraxianHiveQueenMood.Neutral, ThoraxianHiveQueenMood.Cooperative, ThoraxianHiveQueenMood.Contemplative });
						break;
					// Evuck base of 3000: Peaceable -200, BusinessMinded -80, and Defensive,
					// Isolationist and Warmonger +200, +100 and +200.
					case RaceType.Evuck:
						Category = ContractCategory.Political_Trade;
						CreditCost = 3000;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -80;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = 200;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 100;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -200;
						CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = 200;
						UsesInfluenceMultiplier = true;
						CreditMinimum = 10;
						AddedCreditCostFromMeddling = 14;
						break;
					case RaceType.Peltian:
						Category = ContractCategory.Political_Trade;
						CostInVotingProxies = 20;
						UsesInfluenceMultiplier = true;
						break;
					case RaceType.Boarine:
						Category = ContractCategory.Political_InterplanetaryRelations;
						CreditCost = 1000;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 1.75f;
						CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
						UsesInfluenceMultiplier = true;
						break;
				}
				break;

			// Convoy raid on a major node: a chosen resource, 100 credits, an informant, the
			// FreighterConvoy scenario and a 5-point loss with the node owner.
			case ContractType.RaidTraderConvoy:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresMajorDockableNode = true;
				IsRaid = true;
				RequiresResourceSelection = true;
				RequiresLocalInformant = true;
				CreditCost = 100;
				RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
				BlockedByThoraxianHivemindsAndAndorUtopias = true;
                FederationPointsToLoseWithNodeOwnerRace = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add(ScenarioType.FreighterConvoy);
                break;

			// Resistance smuggling needs a chosen race and a non-ally, launches emergency reserve
			// squadrons when there is no defense armada, and uses its own scenario.
			case ContractType.SmuggleInResistanceFighters:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				RequiresFirstRaceSelection = true;
				AbettingTheEnemyIsAllowed = false;
				ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada = true;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add(ScenarioType.SmuggleInResistanceFighters);
                FederationPointsToLoseWithNodeOwnerRace = 5;
                break;

			// Non-combat technology gift to a node the player does not own, with a chosen tech and
			// the TechnologyTree mechanic.
			case ContractType.GiftTechnology:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresTechSelection = true;
				RequiresNotPlayerOwned = true;
				SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
				DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				RequiredGameMechanicType = GameMechanicType.TechnologyTree;
				break;

			// The name has no race prefix, so the case adds Thoraxian itself. The assassination
			// deals cost 15000, check for intimidation and fast-forward five months; this one
			// needs no informant.
			case ContractType.AssassinateHiveQueen:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresRace.Add(RaceType.Thoraxian);
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				ChecksForIntimidation = true;
				CreditCost = 15000;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// The three warlord assassinations share one definition; the Burlust prefix in their
			// names already puts Burlust at RequiresRace[0].
			case ContractType.Burlust_AssassinatePrimeWarlord:
			case ContractType.Burlust_AssassinateFirstNonPrimeWarlord:
			case ContractType.Burlust_AssassinateSecondNonPrimeWarlord:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresRace.Add(RaceType.Burlust);
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				ChecksForIntimidation = true;
				RequiresLocalInformant = true;
				CreditCost = 15000;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

			// Council assassination adds Evuck explicitly, because its name has no race prefix,
			// and needs an informant.
			case ContractType.AssassinateEvuckCouncilMember:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresRace.Add(RaceType.Evuck);
				IsNonCombatMission = true;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				ChecksForIntimidation = true;
				RequiresLocalInformant = true;
				CreditCost = 15000;
				NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            // Its name prefix adds Evuck. Flat 10000 credits that scale up with low influence,
            // listed as an InventoryTransfer.
            case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CreditCost = 10000;
                CostScalesUpWithLowInfluence = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                break;

            // Burlust gossip and spy hires share one definition: 5000 credits scaling with low
            // influence, a one-month fast-forward and CriminalActivity.
            case ContractType.Burlust_BuyGossip:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CreditCost = 5000;
                CostScalesUpWithLowInfluence = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            case ContractType.Burlust_HireBurlustSpies:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CreditCost = 5000;
                CostScalesUpWithLowInfluence = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            // Thoraxian worker production advice: a flat 400 credits with no mood requirement.
            case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
                Category = ContractCategory.Political_LocalPlanetIssues;
                RequiresRace.Add(RaceType.Thoraxian);
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CreditCost = 400;
                UsesInfluenceMultiplier = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Costs 1000 with a 5 minimum and a two-month fast-forward. The check on index 0 is
            // true here because the name prefix already added Thoraxian; the loop then adds every
            // mood declared after Warlike.
            case ContractType.Thoraxian_RecallRaidShips:
                Category = ContractCategory.Political_Military;
                RequiresRace.Add(RaceType.Thoraxian);
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CreditCost = 1000;
                UsesInfluenceMultiplier = true;
                CreditMinimum = 5;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                if(RequiresRace[0] == RaceType.Thoraxian) 
                    for (ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++)
                        if (mood != ThoraxianHiveQueenMood.Warlike)
                            RequiredMoods.Add(mood);
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Regent assassination adds Boarine explicitly and needs an informant, unlike the hive
            // queen, senate and parliament attacks.
            case ContractType.AssassinateBoarineRegent:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add(RaceType.Boarine);
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                RequiresLocalInformant = true;
                CreditCost = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            // Senate attack adds Skylaxian; it needs no informant.
            case ContractType.AttackSkylaxianSenate:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add(RaceType.Skylaxian);
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                CreditCost = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            // Parliament attack adds Andor; with category Normal it is exempt from the Andor
            // GeneralAgenda rule after the switch.
            case ContractType.AttackAndorParliament:
            Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add(RaceType.Andor);
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                CreditCost = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -50;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;

            // Acutian industrial outsourcing: a chosen industry, a manufacturing outpost and a
            // 20-month base that player manufacturing is flagged to shorten.
            case ContractType.HelpConstructAcutianIndustrialBuilding:
            Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresOutsourcingType = MetaMapNodeType.ManufacturingOutpost;
                BaseOutsourcingDurationInMonths = 20;
                IsOutsourcingDurationReducedByPlayerManufacturing = true;
                RequiresRace.Add(RaceType.Acutian);
                RequiresAcutianIndustrySelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Needs two chosen races, costs 2000 with a 500 minimum, and stores Defense 0.5 with
            // AppliesBoarinePriorityAfterMin set, so the Boarine factor is marked to apply after
            // the minimum.
            case ContractType.SubvertRelationsBetweenRaces:
                Category = ContractCategory.Political_InterplanetaryRelations;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                RequiresSecondRaceSelection = true;
                CreditCost = 2000;
                UsesHappyAgainstRaceMultiplier = 30;
                UsesInfluenceMultiplier = true;
                RequiresRace.Add(RaceType.Boarine);
                CreditCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
                CreditMinimum = 500;
                AppliesBoarinePriorityAfterMin = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Encouraging relations costs 10000 with a 5000 minimum and stores SolarUnity 0.5,
            // with the same after-minimum flag.
            case ContractType.EncourageRelationsBetweenRaces:
                Category = ContractCategory.Political_InterplanetaryRelations;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                RequiresSecondRaceSelection = true;
                CreditCost = 10000;
                UsesMadAgainstRaceMultiplier = 30;
                UsesInfluenceMultiplier = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Boarine);
                CreditCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                CreditMinimum = 5000;
                AppliesBoarinePriorityAfterMin = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Acutian-only deal against a chosen planet; RequiresRace gets Acutian here because
            // the name has no race prefix, and costs fall mainly on Construction (4000) and
            // RealEstate (3000).
            case ContractType.DumpToxicWasteOnPlanet:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Acutian);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                BaseRequiresInfluence = 50;
                AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 2000;
                AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 1800;
                AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 3000;
                AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 4000;
                AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 300;
                AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 700;
                UsesHappyAgainstRaceMultiplier = 20;
                UsesInfluenceMultiplier = true;
                CreditMinimum = 5;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -25;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // The costliest Acutian deal: Mining 400000, Insurance 300000, Entertainment 200000,
            // Finance 180000 and Defense 70000, with a 15000 minimum, 90 influence and -100
            // points.
            case ContractType.LaunchPlanetcrackerAtPlanet:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Acutian);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                BaseRequiresInfluence = 90;
                AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 400000;
                AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 180000;
                AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 300000;
                AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 200000;
                AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 70000;
                UsesHappyAgainstRaceMultiplier = 70;
                UsesInfluenceMultiplier = true;
                CreditMinimum = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -100;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Economic undermining of a chosen planet for 50 influence, with costs spread over
            // seven industries and a three-month fast-forward.
            case ContractType.UndermineRivalEconomy:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Acutian);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                BaseRequiresInfluence = 50;
                AcutianBaseCreditCosts[AcutianIndustryType.Transportation] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.PublicUtilities] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Mining] = 2000;
                AcutianBaseCreditCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WholesaleTrade] = 600;
                AcutianBaseCreditCosts[AcutianIndustryType.Finance] = 1500;
                AcutianBaseCreditCosts[AcutianIndustryType.Insurance] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.RealEstate] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Construction] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.RetailTrade] = 800;
                AcutianBaseCreditCosts[AcutianIndustryType.Entertainment] = 900;
                AcutianBaseCreditCosts[AcutianIndustryType.Arts] = 900;
                AcutianBaseCreditCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.WasteManagement] = 0;
                AcutianBaseCreditCosts[AcutianIndustryType.Defense] = 700;
                UsesHappyAgainstRaceMultiplier = 20;
                UsesInfluenceMultiplier = true;
                CreditMinimum = 5;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -25;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Four Evuck spy-probe deals share one definition. Peaceable is written twice, so the
            // later value, 100, is the one kept.
            case ContractType.UseSpyProbesToEcologicallyDamagePlanet:
            case ContractType.UseSpyProbesToUnderminePlanetEconomy:
            case ContractType.UseSpyProbesToCausePlanetaryUnrest:
            case ContractType.UseSpyProbesToPoisonPopulation:
                Category = ContractCategory.Political_Military;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Evuck);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                CreditCost = 1000;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 50;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = 50;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 100;
                UsesHappyAgainstRaceMultiplier = 10;
                CreditMinimum = 50;
                AddedCreditCostFromMeddling = 150;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Shipbuilding disruption: Warmonger, Defensive and Isolationist each -100, Peaceable
            // and BusinessMinded each +100, and a happy multiplier of 20.
            case ContractType.UseSpyProbesToDisruptShipbuilding:
                Category = ContractCategory.Political_Military;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Evuck);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                CreditCost = 1000;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 100;
                CreditCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 100;
                UsesHappyAgainstRaceMultiplier = 20;
                CreditMinimum = 50;
                AddedCreditCostFromMeddling = 150;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Political_Speeches is exempt from the Andor GeneralAgenda rule, so this speech keeps
            // its category with no party. It uses MakeSpeech execution and grants
            // BenevolentDiplomacy influence.
            case ContractType.MakeImpassionedSpeechForParty:
                Category = ContractCategory.Political_Speeches;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresAndorPartySelection = true;
                AbettingTheEnemyIsAllowed = false;
                BaseRequiresInfluence = 0;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
                GrantsStandardClientInfluence = InfluenceFactorType.BenevolentDiplomacy;
                DealExecutionType = ContractDealExecutionType.MakeSpeech;
                break;

            // Counterpart of the speech for a party, with the same category, execution type and
            // influence grant.
            case ContractType.MakeConvincingArgumentsAgainstParty:
                Category = ContractCategory.Political_Speeches;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresAndorPartySelection = true;
                AbettingTheEnemyIsAllowed = false;
                BaseRequiresInfluence = 0;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
                GrantsStandardClientInfluence = InfluenceFactorType.BenevolentDiplomacy;
                DealExecutionType = ContractDealExecutionType.MakeSpeech;
                break;

            // From here through the vaccine deal, every Andor aid or advice case names at least
            // one party, so the final pass leaves each of their categories unchanged.
            case ContractType.IndustrializeAllRobots:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 300;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.HelpAcutiansSolveCrime:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 800;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.AccelerateMechanizedWarshipMobilization:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.InvestInMechanizedInfrastructure:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 300;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.HelpAcutianWarEffort:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 1000;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Aid to a chosen race; names Samaritans and Environmentalists, with a mad multiplier
            // of 10.
            case ContractType.SendEnvironmentalAid:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                UsesMadAgainstRaceMultiplier = 10;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.SendEconomicAid:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                UsesMadAgainstRaceMultiplier = 10;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.SendMedicalAid:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                UsesMadAgainstRaceMultiplier = 10;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Pharmacists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Peacekeepers name three parties: Samaritans, Criminologists and Peacebrokers.
            case ContractType.SendPeacekeepers:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                UsesMadAgainstRaceMultiplier = 10;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Criminologists);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.SendWarshipEngineers:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 1000;
                UsesMadAgainstRaceMultiplier = 30;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.BoostTradeFleetsBetweenPlanets:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                RequiredParties.Add(AndorPartyType.TradeUnion);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.AidOtherPlanetInColonizingMoon:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 500;
                UsesMadAgainstRaceMultiplier = 30;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.TradeUnion);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Cheapest direct credit cost, 25, but the longest fast-forward, 10 months.
            case ContractType.ResearchSpecificTechnology:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresTechSelection = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 25;
                RequiredGameMechanicType = GameMechanicType.TechnologyTree;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 10;
                RequiredParties.Add(AndorPartyType.Technologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.DistributeEnvironmentalBoosters:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 200;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.DistributeFinancialAid:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 200;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.DistributeMedicalTechnicians:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 200;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Pharmacists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.DistributeEntertainmentPackages:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 200;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Criminologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.StymieAllWarshipProduction:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 400;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                RequiredParties.Add(AndorPartyType.Pluralists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Costs only 5 credits, needs a chosen planet and three parties, and grants 2 points.
            case ContractType.PacifyDistantAFADemonstrators:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                RequiresPlanetSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 5;
                RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Federationists);
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Criminologists);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_AFA;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Uses UsesBadInfluenceMultiplier instead of the usual influence multiplier and gives
            // 10 points.
            case ContractType.SpeakOnYourBehalf:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                CreditCost = 1000;
                UsesBadInfluenceMultiplier = true;
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Federationists);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 10;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.SootheWarlust:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                CreditCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Truce between two chosen races, granting TheGreatPeacebroker influence.
            case ContractType.BrokerTruce:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresFirstRaceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions = true;
                RequiresSecondRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                CreditCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.PacifyPirateBase:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                CreditCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.DeployTerraformingKit:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresPlanetSelection = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 10000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            case ContractType.Andor_DestroyAPirateBase:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                RequiresRace.Add(RaceType.Andor);
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 400;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Criminologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Chosen disease, 15000 credits, a ten-month fast-forward and 5 points, needing
            // Pharmacists.
            case ContractType.ReserarchAndDistributeVaccine:
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add(RaceType.Andor);
                RequiresDiseaseSelection = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                CreditCost = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 10;
                RequiredParties.Add(AndorPartyType.Pharmacists);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;

            // Duel with the prime warlord: StartDuel execution, a flagship required, and the
            // DuelingBurlustWarlord scenario; -5 points against -3 for the lesser warlords.
            case ContractType.Burlust_ChallengePrimeWarlordToDuel:
                Category = ContractCategory.Political_PrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                AbettingTheEnemyIsAllowed = false;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add(ScenarioType.DuelingBurlustWarlord);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -5;
                break;

            case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                AbettingTheEnemyIsAllowed = false;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add(ScenarioType.DuelingBurlustWarlord);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -3;
                break;

            case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                AbettingTheEnemyIsAllowed = false;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add(ScenarioType.DuelingBurlustWarlord);
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -3;
                break;

            // Blackmail needs a chosen piece of evidence and keeps the default TakeAction
            // execution; each warlord version costs 1 point.
            case ContractType.Burlust_BlackmailPrimaryWarlord:
                Category = ContractCategory.Political_PrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -1;
                break;

            case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -1;
                break;

            case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces = -1;
                break;

            // Handing over evidence: same flags as blackmail with no point change.
            case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
                Category = ContractCategory.Political_PrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;

            case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;

            case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                AbettingTheEnemyIsAllowed = false;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;

            // Word with a warlord's superior: ExecuteDeal with PoliticalMeddler angered influence.
            case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;

            case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;

            // Attack with help on planetary defences: a chosen race, a destroyed planet node
            // accepted, and AttackLocalSpaceForces display.
            case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresNonAlly = true;
				RequiresPresenceOfDefenseShips = true;
				RequiresFirstRaceSelection = true;
				RequiresMajorDockableOrDestroyedPlanetNode = true;
				Scenarios.Add(ScenarioType.AttackPlanetaryDefensiveArmadas);
				SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
				break;

            // Lone version: no race choice, a hostile credit style of 3 and its own scenario.
            case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresNonAlly = true;
                RequiresPresenceOfDefenseShips = true;
                RequiresMajorDockableOrDestroyedPlanetNode = true;
                GainCreditHostileStyle = 3;
                Scenarios.Add(ScenarioType.AttackPlanetaryDefensiveArmadasOnYourOwn);
                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
                break;

            // Needs local spy probes, gains friendly credit style 1 and is listed as a
            // FriendlyIntervention.
            case ContractType.DestroySpyProbes:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresLocalSpyProbes = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                GainCreditFriendlyStyle = 1;
                Scenarios.Add(ScenarioType.AttackLocalSpyProbes);
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;

            // Needs local smugglers and uses hostile credit style 1.
            case ContractType.AttackSmugglers:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresLocalSmugglers = true;
                RequiresMajorDockableNode = true;
                AbettingTheEnemyIsAllowed = false;
                GainCreditHostileStyle = 1;
                Scenarios.Add(ScenarioType.AttackLocalSmugglers);
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;

            // Dispatches in this constructor follow one pattern: PaidDispatch types earn positive
            // credits per day, ExpenseDispatch types have negative values, and PersonalDispatch
            // types have zero. This one earns 3.25 to 4.50 a day plus 0.005 influence.
            case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
                RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
                IsDispatch = true;
                IsEternalDispatch = true;
                RequiresResourceSelection = true;
                RequiresNotPlayerOwned = true;
                Dispatch_CreditMinToGainPerDay = 3.25f;
                Dispatch_CreditMaxToGainPerDay = 4.50f;
                Dispatch_InfluenceToGainPerDay = 0.005f;
                Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
                break;

            // Player-owned version: 1.25 to 1.50 credits a day and no influence fields set.
            case ContractType.MineUncolonizedMoon_AtMyPlanet:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
                RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
                IsDispatch = true;
                IsEternalDispatch = true;
                RequiresResourceSelection = true;
                RequiresPlayerOwned = true;
                Dispatch_CreditMinToGainPerDay = 1.25f;
                Dispatch_CreditMaxToGainPerDay = 1.50f;
                break;

            // Eight RCI dispatches share negative daily credit values and 0.03 influence. The
            // first switch picks side by sign, the second picks the bar, e.g.
            // RCIDispatch_Medical_Negative gets HinderLocals, RCIDispatchesAgainstUs and
            // RCIBarType.Medical.
            case ContractType.RCIDispatch_Economy_Positive:
            case ContractType.RCIDispatch_Environment_Positive:
            case ContractType.RCIDispatch_Medical_Positive:
            case ContractType.RCIDispatch_PublicOrder_Positive:
            case ContractType.RCIDispatch_Economy_Negative:
            case ContractType.RCIDispatch_Environment_Negative:
            case ContractType.RCIDispatch_Medical_Negative:
            case ContractType.RCIDispatch_PublicOrder_Negative:
                Category = ContractCategory.Normal;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.ExpenseDispatch;
                RequiredGameMechanicType = GameMechanicType.RCIData;
                IsDispatch = true;
                IsEternalDispatch = true;
                Dispatch_CreditMinToGainPerDay = -45.25f;
                Dispatch_CreditMaxToGainPerDay = -62.00f;
                Dispatch_InfluenceToGainPerDay = 0.03f;
                switch (this.Type)
                {
                    case ContractType.RCIDispatch_Economy_Positive:
                    case ContractType.RCIDispatch_Environment_Positive:
                    case ContractType.RCIDispatch_Medical_Positive:
                    case ContractType.RCIDispatch_PublicOrder_Positive:
                        Division = ContractDivision.AssistLocals;
                        Dispatch_InfluenceTypeToGain = InfluenceFactorType.RCIDispatchesForUs;
                        break;
                    case ContractType.RCIDispatch_Economy_Negative:
                    case ContractType.RCIDispatch_Environment_Negative:
                    case ContractType.RCIDispatch_Medical_Negative:
                    case ContractType.RCIDispatch_PublicOrder_Negative:
                        Division = ContractDivision.HinderLocals;
                        Dispatch_InfluenceTypeToGain = InfluenceFactorType.RCIDispatchesAgainstUs;
                        break;
                }
                switch (this.Type)
                {
                    case ContractType.RCIDispatch_Economy_Positive:
                    case ContractType.RCIDispatch_Economy_Negative:
                        RelatedRCIType = RCIBarType.Economic;
                        break;
                    case ContractType.RCIDispatch_Environment_Positive:
                    case ContractType.RCIDispatch_Environment_Negative:
                        RelatedRCIType = RCIBarType.Environmental;
                        break;
                    case ContractType.RCIDispatch_Medical_Positive:
                    case ContractType.RCIDispatch_Medical_Negative:
                        RelatedRCIType = RCIBarType.Medical;
                        break;
                    case ContractType.RCIDispatch_PublicOrder_Positive:
                    case ContractType.RCIDispatch_PublicOrder_Negative:
                        RelatedRCIType = RCIBarType.PublicOrder;
                        break;
                }
                break;

            // Attitude dispatches need a chosen race and cost -210 to -322.5 a day; increasing
            // grants BenevolentDiplomacy, decreasing grants PoliticalMeddler.
            case ContractType.AttitudeDispatch_Increase:
            case ContractType.AttitudeDispatch_Decrease:
                Category = ContractCategory.Normal;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.ExpenseDispatch;
                IsDispatch = true;
                IsEternalDispatch = true;
                RequiresFirstRaceSelection = true;
                RequiresNotPlayerOwned = true;
                Dispatch_InfluenceToGainPerDay = 0.05f;
                Dispatch_CreditMinToGainPerDay = -210f;
                Dispatch_CreditMaxToGainPerDay = -322.5f;
                switch (this.Type)
                {
                    case ContractType.AttitudeDispatch_Increase:
                        Division = ContractDivision.AssistLocals;
                        Dispatch_InfluenceTypeToGain = InfluenceFactorType.BenevolentDiplomacy;
                        break;
                    case ContractType.AttitudeDispatch_Decrease:
                        Division = ContractDivision.HinderLocals;
                        Dispatch_InfluenceTypeToGain = InfluenceFactorType.PoliticalMeddler;
                        break;
                }
                break;

            // Not eternal, unlike most paid dispatches; it needs a chosen tech, a -25 influence
            // requirement and the BlackMarket mechanic.
            case ContractType.CooperativeResearchTechnology:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
                IsDispatch = true;
                RequiresTechSelection = true;
                RequiresNotBetrayalMode_ButShows = true;
                RequiresNotPlayerOwned = true;
                BaseRequiresInfluence = -25;
                RequiredGameMechanicType = GameMechanicType.BlackMarket;
                Dispatch_CreditMinToGainPerDay = 0.35f;
                Dispatch_CreditMaxToGainPerDay = 0.60f;
                Dispatch_InfluenceToGainPerDay = 0.004f;
                Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
                break;

            // Personal dispatch with all daily values at zero and the lowest influence
            // requirement.
            case ContractType.LearnTechnologyFromRace:
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
                IsDispatch = true;
                RequiresTechSelection = true;
                RequiresNotBetrayalMode_ButShows = true;
                RequiresNotPlayerOwned = true;
                BaseRequiresInfluence = -10000;
                RequiredGameMechanicType = GameMechanicType.BlackMarket;
                Dispatch_CreditMinToGainPerDay = 0f;
                Dispatch_CreditMaxToGainPerDay = 0f;
                Dispatch_InfluenceToGainPerDay = 0f;
                break;

            // Black market personal research hides itself in betrayal mode and sets no node
            // requirement.
            case ContractType.PersonalResearchTechnology_BlackMarket:
				Category = ContractCategory.Normal;
				Division = ContractDivision.BlackMarket;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				IsDispatch = true;
				RequiresTechSelection = true;
				RequiresNotBetrayalMode_AndHides = true;
				BaseRequiresInfluence = -10000;
				RequiredGameMechanicType = GameMechanicType.BlackMarket;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				Dispatch_InfluenceToGainPerDay = 0f;
				break;

			// At-planet personal research needs a node the player owns.
			case ContractType.PersonalResearchTechnology_AtMyPlanet:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				IsDispatch = true;
				RequiresTechSelection = true;
				RequiresPlayerOwned = true;
				BaseRequiresInfluence = -10000;
				RequiredGameMechanicType = GameMechanicType.BlackMarket;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				Dispatch_InfluenceToGainPerDay = 0f;
				break;

			// Node-type dispatch earning 2.75 to 3.50 a day, needing 25 influence.
			case ContractType.CooperativeSpaceOutpostDevelopment:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				RequiredGameMechanicType = GameMechanicType.BlackMarket;
				IsDispatch = true;
				RequiresNodeTypeSelection = true;
				RequiresNotBetrayalMode_ButShows = true;
				RequiresNotPlayerOwned = true;
				BaseRequiresInfluence = 25;
				Dispatch_CreditMinToGainPerDay = 2.75f;
				Dispatch_CreditMaxToGainPerDay = 3.50f;
				Dispatch_InfluenceToGainPerDay = 0.015f;
				Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
				break;

			case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
				Category = ContractCategory.Normal;
				Division = ContractDivision.BlackMarket;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				RequiredGameMechanicType = GameMechanicType.BlackMarket;
				IsDispatch = true;
				RequiresNodeTypeSelection = true;
				RequiresNotBetrayalMode_AndHides = true;
				BaseRequiresInfluence = -10000;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				Dispatch_InfluenceToGainPerDay = 0f;
				break;

			case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				RequiredGameMechanicType = GameMechanicType.BlackMarket;
				IsDispatch = true;
				RequiresNodeTypeSelection = true;
				RequiresPlayerOwned = true;
				BaseRequiresInfluence = -10000;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				Dispatch_InfluenceToGainPerDay = 0f;
				break;

			// Building dispatch earning 1.15 to 1.90 a day, needing -25 influence.
			case ContractType.PropertyDevelopment_NotPlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
				IsDispatch = true;
				RequiresBuildingTypeSelection = true;
				RequiresNotPlayerOwned = true;
				BaseRequiresInfluence = -25;
				Dispatch_CreditMinToGainPerDay = 1.15f;
				Dispatch_CreditMaxToGainPerDay = 1.90f;
				Dispatch_InfluenceToGainPerDay = 0.003f;
				Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
				break;

			case ContractType.PropertyDevelopment_PlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				RequiredGameMechanicType = GameMechanicType.PlanetaryRawResources;
				IsDispatch = true;
				RequiresBuildingTypeSelection = true;
				RequiresPlayerOwned = true;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				break;

			// Space junk earns 3.25 to 4.50 a day when the node is not the player's, and 6.25 to
			// 9.00 when it is.
			case ContractType.HarvestSpaceJunk_NotPlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				RequiredGameMechanicType = GameMechanicType.DetailedPlanetStats;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresNotPlayerOwned = true;
				Dispatch_CreditMinToGainPerDay = 3.25f;
				Dispatch_CreditMaxToGainPerDay = 4.50f;
				Dispatch_InfluenceToGainPerDay = 0.005f;
				Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
				break;

			case ContractType.HarvestSpaceJunk_PlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				RequiredGameMechanicType = GameMechanicType.DetailedPlanetStats;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresPlayerOwned = true;
				Dispatch_CreditMinToGainPerDay = 6.25f;
				Dispatch_CreditMaxToGainPerDay = 9.00f;
				break;

			case ContractType.ExpandUsableLandArea_NotPlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresNotPlayerOwned = true;
				RequiredGameMechanicType = GameMechanicType.DetailedPlanetStats;
				Dispatch_CreditMinToGainPerDay = 3.25f;
				Dispatch_CreditMaxToGainPerDay = 4.50f;
				Dispatch_InfluenceToGainPerDay = 0.005f;
				Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
				break;

			case ContractType.ExpandUsableLandArea_PlayerOwned:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PersonalDispatch;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresPlayerOwned = true;
				RequiredGameMechanicType = GameMechanicType.DetailedPlanetStats;
				Dispatch_CreditMinToGainPerDay = 0f;
				Dispatch_CreditMaxToGainPerDay = 0f;
				break;

			// Costs -77.75 to -85.50 a day for 0.16 influence per day, the highest daily influence
			// rate set in this constructor.
			case ContractType.AssistWithArmadaConstruction:
				Category = ContractCategory.Normal;
				Division = ContractDivision.AssistLocals;
				RequiresMajorDockableNode = true;
				SortAndDisplay = ContractSortAndDisplayCategory.ExpenseDispatch;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresNotPlayerOwned = true;
				Dispatch_CreditMinToGainPerDay = -77.75f;
				Dispatch_CreditMaxToGainPerDay = -85.50f;
				Dispatch_InfluenceToGainPerDay = 0.16f;
				Dispatch_InfluenceTypeToGain = InfluenceFactorType.HelpedWithInternalMatters;
				break;

			// Hostile paid dispatches share 1.75 to 2.25 credits and 0.05 influence a day; the
			// nested switch picks the influence type.
			case ContractType.TacticalSupportForResistanceFighters:
			case ContractType.SupportGroundInvasion:
				Category = ContractCategory.Normal;
				Division = ContractDivision.HinderLocals;
				RequiresMajorDockableNode = true;
				RequiresNonAlly = true;
				SortAndDisplay = ContractSortAndDisplayCategory.PaidDispatch;
				RequiredGameMechanicType = GameMechanicType.AlliancesIncludingFederation;
				IsDispatch = true;
				IsEternalDispatch = true;
				RequiresNotPlayerOwned = true;
				Dispatch_CreditMinToGainPerDay = 1.75f;
				Dispatch_CreditMaxToGainPerDay = 2.25f;
				Dispatch_InfluenceToGainPerDay = 0.05f;
				switch (this.Type)
                {
					case ContractType.TacticalSupportForResistanceFighters:
						Dispatch_InfluenceTypeToGain = InfluenceFactorType.AidedAResistanceAgainstUs;
						break;
					case ContractType.SupportGroundInvasion:
						Dispatch_InfluenceTypeToGain = InfluenceFactorType.BombedUsFromOrbit;
						break;
				}
				break;
		}

		// Runs only for valid types. Its order matters: category remaps come before the Andor
		// rule, and the name lookup comes last.
		if (IsValid)
		{
			// Lets types that accept a destroyed planet node reach destroyed planets.
			if (RequiresMajorDockableOrDestroyedPlanetNode)
				NeverForDestroyedPlanets = false;

			// Federation deals never require spacefaring, and they always show first race options
			// that are invalid but not blocking.
			if (IsFederationJoinExistingDeal || IsFederationCreateNewDeal)
			{
				RequiresSpacefaring = false;
				ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking = true;
			}

			// Any contract with a race choice shows invalid but non-blocking options.
			if (RequiresFirstRaceSelection)
				ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking = true;

			// Hidden types should keep Unknown, and listed types should set a category; either
			// mismatch is reported, not thrown.
			if (IsNeverOnContractsWindow)
			{
				if (SortAndDisplay != ContractSortAndDisplayCategory.Unknown)
					ZenmevelDebugging.ZenmevelDebugLogSingleLine("ContractTypeData.ctor: SortAndDisplay added for IsNeverOnContractsWindow Type '" + this.Type.ToString() + "'!", Verbosity.Displayed);
			}
			else
			{
				if (SortAndDisplay == ContractSortAndDisplayCategory.Unknown)
					ZenmevelDebugging.ZenmevelDebugLogSingleLine("ContractTypeData.ctor: no SortAndDisplay for Type '" + this.Type.ToString() + "'!", Verbosity.Displayed);
			}

			// Political_Trade and Political_Federation become Political_InterplanetaryRelations
			// when the first race is Thoraxian, e.g. Thoraxian_BrokerTradeRoute.
			switch (Category)
			{
				case ContractCategory.Political_Trade:
				case ContractCategory.Political_Federation:
					//Thoraxians use IR instead of trade and fed
					if (RequiresRace.Count > 0 && RequiresRace[0] == RaceType.Thoraxian)
						Category = ContractCategory.Political_InterplanetaryRelations;
					break;
				// A listed Normal contract with no division is reported.
				case ContractCategory.Normal:
					if (Division == ContractDivision.None && !IsNeverOnContractsWindow)
						ZenmevelDebugging.ZenmevelDebugLogSingleLine("ContractType." + Type + " is category=Normal and can be shown on contracts window, but has no division set!", Verbosity.Displayed);
					break;
			}

			// For example, Andor_StopAttacking goes from Political_Military to
			// Political_GeneralAgenda, while AttackAndorParliament stays Normal.
			if (RequiresRace.Count > 0 && RequiresRace[0] == RaceType.Andor &&
				RequiredParties.Count <= 0 &&
				Category != ContractCategory.Political_Speeches &&
				Category != ContractCategory.Normal)
				Category = ContractCategory.Political_GeneralAgenda;

			// Fast-forward months after completion are reported on combat contracts.
			if (!IsNonCombatMission)
			{
				if (NumberOfMonthsToSuperFastForwardAfterContractComplete > 0)
					ZenmevelDebugging.ZenmevelDebugLogSingleLine("NumberOfMonthsToSuperFastForwardAfterContractComplete set for potentially-combat contract type '" + Type + "'", Verbosity.Displayed);
			}

			// Both conditions must hold: a contract with no scenario but with extra withdraw
			// months is reported.
			if (Scenarios.Count <= 0)
			if (NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract > 0)
				ZenmevelDebugging.ZenmevelDebugLogSingleLine("NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract set for non-combat contract '" + Type + "'", Verbosity.Displayed);

			//Needs to be the last part of the initialization, because the game may ignore this and use the
			//parent's name and description
			if (IsNeverOnContractsWindow)
			{
				// Hidden types get only a name, keyed by ContractName.
				Name = Language.Current.GetValue("Contract_Name_" + ContractName);
				//never has a description, but we make sure
				if (Language.Current.Contains("Contract_Desc_" + ContractName))
					ZenmevelDebugging.ZenmevelDebugLogSingleLine("Should not have the line 'Contract_Desc_" + ContractName + "'", Verbosity.Displayed);
				// A hidden type with a game mechanic requirement is reported.
				if (RequiredGameMechanicType != GameMechanicType.None)
					ZenmevelDebugging.ZenmevelDebugLogSingleLine("Should not have a RequiredGameMechanicType for " + Type, Verbosity.Displayed);
			}
			else
            {
				// For example, Evuck_StopAttacking uses Contract_Name_Evuck_StopAttacking.
				Name = Language.Current.GetValue("Contract_Name_" + ContractName);
				// The description key uses BaseType, e.g. Contract_Desc_Skylaxian_StopAttacking.
				Description = Language.Current.GetValue("Contract_Desc_" + BaseType);
            }
		}
	}
}
