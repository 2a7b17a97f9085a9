/*
 * Describes one contract type as a flat record of settings. The settings cover its identity and
 * grouping, the selections a player must make, and the node, ownership and allegiance conditions
 * it needs. They also cover its credit, leverage and voting proxy costs, outsourcing duration,
 * dispatch income and federation point changes. Every instance field is readonly, so each value
 * can be assigned only in a constructor or field initializer of the class and stays fixed
 * afterwards. A single static comparison delegate is shared across all instances.
 */
using System;

public partial class ContractTypeData
{
    public readonly ContractType Type;

    /// <summary>
    /// Type and BaseType are separate values of the same enum, so an entry can name a base that
    /// differs from its own type.
    /// </summary>
    public readonly ContractType BaseType;

    public readonly ContractCategory Category;

    public readonly ContractDivision Division;

    public readonly bool IsDeprecated;

    /// <summary>
    /// Each Requires...Selection flag is an independent bool, so one contract type can set any
    /// combination of them.
    /// </summary>
    public readonly bool RequiresBuildingTypeSelection;

    public readonly bool RequiresTechSelection;

    public readonly bool RequiresResourceSelection;

    public readonly bool RequiresPlanetSelection;

    public readonly bool RequiresFirstRaceSelection;

    public readonly bool RequiresSecondRaceSelection;

    public readonly bool RequiresAcutianIndustrySelection;

    public readonly bool RequiresAndorPartySelection;

    public readonly bool RequiresDiseaseSelection;

    public readonly bool RequiresEvidenceSelection;

    public readonly bool RequiresBribeItemSelection;

    /// <summary>
    /// The allowed range for the picked number is kept separately, in NumberSelectionMinimum and
    /// NumberSelectionMaximum.
    /// </summary>
    public readonly bool RequiresNumberSelection;

    public readonly bool RequiresNodeTypeSelection;

    public readonly bool IsNonCombatMission;

    public readonly bool IsNonCombatMissionIfNoDefenders;

    public readonly bool IsGoToDestinationAndThenFightMission;

    public readonly bool AllowsAbandonBeforeAttack;

    public readonly bool IsNeverOnContractsWindow;

    public readonly bool RequiresMajorDockableNode;

    public readonly bool RequiresMajorDockableOrDestroyedPlanetNode;

    public readonly bool RequiresOutpost;

    public readonly bool RequiresFederationNode;

    public readonly bool RequiresNonFederationNode;

    public readonly bool RequiresNonMajorDockableNode;

    /// <summary>
    /// Unlike the bool node requirements around it, this holds a single enum value naming one
    /// required node type.
    /// </summary>
    public readonly MetaMapNodeType RequiresMetaMapNodeType;

    public readonly bool RequiresAlly;

    public readonly bool RequiresNonAlly;

    public readonly bool RequiresNonSpacefaring;

    public readonly bool RequiresPresenceOfDefenseShips;

    public readonly bool RequiresAbsenceOfDefenseShips;

    public readonly bool RequiresPlayerOwned;

    public readonly bool RequiresNotPlayerOwned;

    public readonly bool RequiresNotBetrayalMode_AndHides;

    public readonly bool RequiresNotBetrayalMode_ButShows;

    /// <summary>
    /// CreditCost and CreditMinimum are two separate ints. The minimum is stored as its own value
    /// rather than derived from the cost.
    /// </summary>
    public readonly int CreditCost;

    public readonly int CreditMinimum;

    public readonly bool UsesInfluenceMultiplier;

    public readonly bool UsesBadInfluenceMultiplier;

    public readonly bool UsesRacialWellbeingMulitplier;

    public readonly bool IncreasesWithRageMomentum;

    public readonly bool DecreasesWithRageMomentum;

    public readonly bool AppliesBoarinePriorityAfterMin;

    /// <summary>
    /// The base duration is a whole number of months. The two flags that follow only mark whether
    /// player science or manufacturing may shorten it.
    /// </summary>
    public readonly int BaseOutsourcingDurationInMonths;

    public readonly bool IsOutsourcingDurationReducedByPlayerScience;

    public readonly bool IsOutsourcingDurationReducedByPlayerManufacturing;

    public readonly MetaMapNodeType RequiresOutsourcingType;

    public readonly NodeEventType RequiresEventType;

    public readonly bool CostScalesUpWithLowInfluence;

    public readonly bool CreditCostOverridenByRelatedResource;

    public readonly bool InvertCreditCost;

    public readonly bool ScaleCreditCostByRelatedResourceAvailability;

    public readonly bool UsesCreditIncreasesFromPriorTechs;

    public readonly int AddedCreditCostFromMeddling;

    public readonly int CostInVotingProxies;

    public readonly bool IgnoresAcutianIndustryAndBoarinePriorityRestrictions;

    public readonly InfluenceFactorType GrantsStandardClientInfluence;

    /// <summary>
    /// Leverage follows the same pattern as credits, with the cost and its minimum held as
    /// independent ints.
    /// </summary>
    public readonly int CostInLeverage;

    public readonly int LeverageCostMinimum;

    public readonly InfluenceFactorType GrantsStandardAngeredInfluence;

    public readonly bool RequiresFlagship;

    public readonly ShipType ConsumesShipType;

    public readonly bool IsRaid;

    public readonly bool ChecksForDisgruntledAtLackOfAttention;

    public readonly bool ChecksForIntimidation;

    public readonly bool EnemyUsesMeteorsInsteadOfSquadrons;

    public readonly bool RequiresLocalOverwhelmingAttack;

    public readonly bool RequiresRequiresOverwhelmingAttackAnywhere;

    public readonly bool RequiresLocalInformant;

    public readonly bool BlockedByThoraxianHivemindsAndAndorUtopias;

    public readonly bool IsClearedWithAllStandardCombatContracts;

    public readonly int GainCreditHostileStyle;

    public readonly int GainCreditFriendlyStyle;

    public readonly bool RequiresLocalSpyProbes;

    public readonly bool RequiresLocalSmugglers;

    /// <summary>
    /// Bounds for the value chosen when RequiresNumberSelection is set, stored as two plain ints.
    /// </summary>
    public readonly int NumberSelectionMinimum;

    public readonly int NumberSelectionMaximum;

    public readonly bool IsDispatch;

    public readonly bool IsEternalDispatch;

    public readonly int NumberOfMonthsToSuperFastForwardAfterContractComplete;

    public readonly int NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract;

    /// <summary>
    /// The dispatch rates are floats, unlike the int costs above, so fractional daily amounts can
    /// be held. Credit gain is given as a per-day minimum and maximum pair.
    /// </summary>
    public readonly float Dispatch_InfluenceToGainPerDay;

    public readonly InfluenceFactorType Dispatch_InfluenceTypeToGain;

    public readonly float Dispatch_CreditMinToGainPerDay;

    public readonly float Dispatch_CreditMaxToGainPerDay;

    public readonly bool ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada;

    public readonly bool ParentNodeIgnoresArmadas;

    public readonly bool IgnoresCategoryRequiredInfluence;

    public readonly GameMechanicType RequiredGameMechanicType;

    public readonly bool IsFederationJoinExistingDeal;

    public readonly bool IsFederationCreateNewDeal;

    public readonly bool ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions;

    public readonly bool TreatPlayerSideAsFirstAISideForAllegianceRulesIfParentNodeIsPlayerOwned;

    public readonly RCIBarType RelatedRCIType;

    public readonly bool ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking;

    public readonly int FederationPointsToGainWithClientRace;

    public readonly int FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces;

    public readonly int FederationPointsToLoseWithNodeOwnerRace;

    /// <summary>
    /// Being static, this one delegate is shared by every instance. A
    /// Comparison&lt;ContractTypeData&gt; returns a negative, zero or positive int to order two
    /// entries, the form that List&lt;T&gt;.Sort accepts.
    /// </summary>
    private static Comparison<ContractTypeData> sortComparison;
}
