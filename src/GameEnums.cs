/// <summary>
/// Defines the integer-backed enums that name ability results, achievements, industries, admin
/// commands, screen alignments, allegiance rules, alliances, parties and armada kinds. None of them
/// holds behavior. Each member has an explicit number, so reordering lines keeps values fixed, and
/// a stored or compared int keeps its member only while those numbers stay unchanged. Seven of the
/// eleven enums have a Length member equal to the count of the members numbered below it, for
/// sizing arrays and bounding loops. Every enum has a member at zero, which is what an unset field
/// of that type reads as.
/// </summary>
public enum AbilityUseResultType : int
{
    /// <summary>
    /// Unknown is 0, so a default-initialized result reads as Unknown and not as Success; a success
    /// test must compare against Success (2), never against zero.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// By name, members 1 through 8 describe how a run ended rather than which condition blocked an
    /// ability, with Success at 2 in their midst.
    /// </summary>
    AbortSimulationImmediately = 1,
    Success = 2,
    ExceptionOccurredDoNotEchoUnderAnyCircumstances = 3,
    DeferExecution = 4,
    NotSupposedToFinishExecution = 5,
    UnspecifiedErrorTypeThatShouldBeReplacedWithSomethingReal = 6,
    TrialExceeded = 7,
    ProcessLacksDevPermissions = 8,
    NodeNotFound = 9,
    /// <summary>
    /// This CV_ member sits at 10, far from the main CV_ block that starts at 84, so a test such as
    /// value &gt;= 84 misses it.
    /// </summary>
    CV_NodeHasInformant = 10,
    NodeOwnerIsAtWar = 11,
    CombatIsTakingPlace = 12,
    CombatIsNotTakingPlace = 13,
    /// <summary>
    /// The System members run from 14 to 20 and the Ship members from 21 to 37 with no gaps, so
    /// each group is one numeric range.
    /// </summary>
    SystemNotFound = 14,
    SystemHasNoRemainingDrones = 15,
    SystemIsDisabled = 16,
    SystemIsOutOfAmmunition = 17,
    SystemIsStillOnCooldown = 18,
    SystemWouldDoNoDamageAtThisRange = 19,
    SystemHasNoEligibleTargets = 20,
    ShipHasNoThrust = 21,
    ShipHasNoShieldRegen = 22,
    ShipHasBeenDestroyed = 23,
    ShipHasInsufficientCharge = 24,
    ShipMaxPowerBoxesReached = 25,
    ShipIsStillOnShieldBoostCooldown = 26,
    ShipIsAlreadyAtMaxShields = 27,
    ShipNotFound = 28,
    ShipDoesNotNeedRepairs = 29,
    ShipIsNotInHomeFleet = 30,
    ShipHasInsufficientShields = 31,
    ShipIsAlreadyAtMaxPower = 32,
    ShipHasInsufficientHull = 33,
    ShipIsAlreadyAtMaxPowerBoxes = 34,
    ShipHasInsufficientPowerBoxes = 35,
    ShipCannotFireWhileCloaked = 36,
    ShipAlreadyAtShortRange = 37,
    SecondShipNotFound = 38,
    CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying = 39,
    NoNextWeaponToSwitchTo = 40,
    NextWeaponBelongsToSameShip = 41,
    NoEligbibleNextWeaponToSwitchTo = 42,
    NoEligibleShots = 43,
    NoEligibleDrones = 44,
    LevelIndexIsInvalid = 45,
    HomeFleetNotFound = 46,
    ContractNotFound = 47,
    ContractTargetNotFound = 48,
    HomeFleetNotDocked = 49,
    HomeFleetOnlyHasOneShipLeft = 50,
    HomeFleetFull = 51,
    HomeFleetSquadronSlotsFull = 52,
    CreditsInsufficient = 53,
    LoanNotFound = 54,
    RaceTechLevelTooLow = 55,
    BlockadeTransition = 56,
    BribeTypeInvalid = 57,
    BribeTypeNotInInventory = 58,
    AlienNotFound = 59,
    ShipTypeNotValidFlagship = 60,
    ShipTypeSameAsCurrentFlagship = 61,
    ShipTypeNotKnownToPlayer = 62,
    ShipTypeNotPresentInHomeFleetSquadrons = 63,
    SquadronNotFound = 64,
    SquadronCannotDeployWhileWithdrawing = 65,
    SquadronIndexInvalid = 66,
    SquadronIsAlreadyFirst = 67,
    SquadronIsAlreadyDeployed = 68,
    SquadronIsAlreadyNextToDeploy = 69,
    SquadronIsAlreadyLast = 70,
    CombatAreaIsEMPd = 71,
    DroneTypeRequiresGravityWell = 72,
    IsDisabledDuringDuels = 73,
    AbilityRequiresCreditOnContract = 74,
    AbilityRequiresFullShields = 75,
    AbilityRequiresMoreHullStrength = 76,
    AbilityRequiresMercenaryEligibleRace = 77,
    ArmadaNotFound = 78,
    ArmadaAlreadyFull = 79,
    ResourcesInsufficient = 80,
    TargetNodeNotFound = 81,
    BetrayalControlledArmadaCapAlreadyReached = 82,
    RequiresUnavailableExpansion = 83,
    /// <summary>
    /// CV_ members run without a gap from 84 to 350; a member appended after 350 leaves every
    /// existing number, and so every stored int, unchanged.
    /// </summary>
    CV_AlreadyHaveContractOfThatType = 84,
    CV_AlreadyInFederation = 85,
    CV_BirthRateAlreadyIncreased = 86,
    CV_BoarinesWillNotEncourageRelationsWhenDefensive = 87,
    CV_BoarinesWillNotSubvertRelationsWhenSolarUnity = 88,
    CV_BurlustsNotImpressedEnoughToJoinFederation = 89,
    CV_CanOnlyStealFromMilitaryOutpost = 90,
    CV_CannotBuyGossipFromBurlustsInFederation = 91,
    CV_CannotCaptureDerelict = 92,
    CV_CannotGiftOutsourcedOutpost = 93,
    CV_CannotJoinFederation = 94,
    CV_CannotPacifyPirates = 95,
    CV_CannotRaidDerelict = 96,
    CV_CargoSpaceAtMax = 97,
    CV_ClientAlreadyHasVaccine = 98,
    CV_ClientAlreadyHasTech = 99,
    CV_ClientHasVaccine = 100,
    CV_ClientRaceAlreadyHasTech = 101,
    CV_EvucksDontHateBurlustsEnoughToSellBlackmail = 102,
    CV_EvucksInAllianceWithBurlustsAndCannotSellBlackmail = 103,
    CV_FederationAlreadyExists = 104,
    CV_FederationDoesNotExist = 105,
    CV_InObserverMode = 106,
    CV_IneligibleForBlackMarket = 107,
    /// <summary>
    /// The InsufficientInfluence variants sit at 108, 186, 187, 188 and 244, so no single range
    /// covers them; each must be matched by name.
    /// </summary>
    CV_InsufficientInfluence_0 = 108,
    CV_InsufficientLeverage = 109,
    CV_InsufficientVotingProxies = 110,
    CV_NeverShownOnContractsWindow = 111,
    CV_NoAttackingFleet = 112,
    CV_NoBoarineRegentToAssassinate = 113,
    CV_NoBuildingsLeftToBuild = 114,
    CV_NoBuildingsToSabotage = 115,
    CV_NoBurlustWarlordsPresent = 116,
    CV_NoColonizedMoonsToSabotage = 117,
    CV_NoDemonstrators = 118,
    CV_NoDisease = 119,
    CV_NoExistingTariffedTradeRoutes = 120,
    CV_NoExistingTradeRoutes = 121,
    CV_NoExistingUntariffedTradeRoutes = 122,
    CV_NoHiveQueenToAssassinate = 123,
    CV_NoInsurgents = 124,
    CV_NoMoonsToColonize = 125,
    CV_NoOngoingGeneralConstructionProject = 126,
    CV_NoPirateBasesLeft = 127,
    CV_NoPossibleTradeRoutes = 128,
    CV_NoRaidingShips = 129,
    CV_NoTechEventPresent = 130,
    CV_NoTechToSteal = 131,
    CV_NoRawResourcesToSteal = 132,
    CV_NoValidTargetsToAttackToHelpAcutianWarEffort = 133,
    CV_NotEnoughRacesEligibleForEncouragement = 134,
    CV_NotEnoughRacesEligibleForSubversion = 135,
    CV_RaceHasToLittleArmadaPowerToBeWillingToAttackPirateBase = 136,
    CV_NotInFederation = 137,
    CV_OutpostDoesNotNeedRepairs = 138,
    CV_PlanetAlreadyHasThatTrend = 139,
    CV_PlanetCannotHaveTrendsRightNow = 140,
    CV_RaceHasToLittleArmadaPowerToBeWillingToSendAfterPirates = 141,
    CV_RaceIsNotInFederation = 142,
    CV_RaceUnableOrUnwillingToPerformAttackAction = 143,
    CV_RaidBehaviorAlreadySuppressed = 144,
    CV_RequiresAbsencesOfDefenseShips = 145,
    CV_RequiresAlly = 146,
    CV_RequiresAsteroidBelt = 147,
    CV_RequiresBothAcutianAndBoarine = 148,
    CV_RequiresBothAndorAndSkylaxian = 149,
    CV_RequiresDefenseShips = 150,
    CV_RequiresDifferentMood = 151,
    CV_RequiresDifferentRace = 152,
    CV_RequiresEitherAcutianOrThoraxian = 153,
    CV_RequiresIceBelt = 154,
    CV_RequiresNonAlly = 155,
    CV_RequiresNonSpacefaring = 156,
    CV_RequiresNotPlayerOwned = 157,
    CV_RequiresOutpost = 158,
    CV_RequiresOutsourceablePlayerOutpost = 159,
    CV_RequiresPlanet = 160,
    CV_RequiresPlayerOwned = 161,
    CV_RequiresSpacefaring = 162,
    CV_RequiresSpecificEvent = 163,
    CV_RequiresSpecificShipType = 164,
    CV_RequiresValidDiseaseSelection = 165,
    CV_RequiresValidEvidenceSelection = 166,
    CV_RequiresValidPilotSelection = 167,
    CV_RequiresValidPlanetSelection = 168,
    CV_RequiresValidRaceSelection = 169,
    CV_RequiresValidShipDesignSelection = 170,
    CV_RequiresValidShipTypeSelection = 171,
    CV_SpecialBuildingProjectAlreadyUnderway = 172,
    CV_ThatOutsourcingNeedIsAlreadyBeingMet = 173,
    CV_ThisTypeOfOutpostCanOnlyBeCapturedNotDestroyed = 174,
    CV_ThisTypeOfOutpostCanOnlyBeDestroyedNotCaptured = 175,
    CV_WarshipMobilizationIsAlreadyAccelerated = 176,
    CV_YouHaveNoTechToGift = 177,
    CV_YouHaveNoRawResourcesToGift = 178,
    CV_InsufficientCredit = 179,
    CV_RequiresAnotherMetaMapNodeType = 180,
    CV_RequiresFederationNode = 181,
    CV_RequiresNonFederationNode = 182,
    CV_NoPotentialPirates = 183,
    CV_NoPirateBasesOfOtherRaces = 184,
    CV_RequiresLocalOverwhelmingAttack = 185,
    CV_InsufficientInfluence_90 = 186,
    CV_InsufficientInfluence_General = 187,
    CV_InsufficientInfluence_Category = 188,
    CV_NoUncolonizedMoonsToStrapRocketsTo = 189,
    CV_RequiresLocalInformant = 190,
    CV_BlockedByAndorUtopia = 191,
    CV_BlockedByThoraxianHivemind = 192,
    CV_RequiresValidBribeItemSelection = 193,
    CV_RequiresValidResourceSelection = 194,
    CV_WrongAndorPoliticalParty = 195,
    CV_RequiresSpyProbes = 196,
    CV_RequiresSmugglers = 197,
    CV_RequriesPiraticalRace = 198,
    CV_TechNotValidForThisRace = 199,
    CV_TechMissingPrerequisite_Race = 200,
    CV_TechMissingPrerequisite_Player = 201,
    CV_TechCannotBeDirectlyResearched = 202,
    CV_TechRequiresPreviousTechCount_Race = 203,
    CV_TechRequiresPreviousTechCount_Player = 204,
    CV_TechRequiresValidPlanetTypeForResultantBuildings = 205,
    CV_TechRequiresNearlyFullEquilibriumPlanet = 206,
    CV_TechRequiresRacialWellbeingThatIsLower = 207,
    CV_RequiresValidNumberSelection = 208,
    CV_TechAlreadyHeldByRaceNotBlocking = 209,
    CV_NoMoonsToMine = 210,
    CV_RequiresValidTechSelection = 211,
    CV_RequiresValidBuildingSelection = 212,
    CV_InsufficientPlanetResourceForThatChoice = 213,
    CV_RaceIsAlreadyAtMaxOutposts = 214,
    CV_PlanetLacksResistance = 215,
    CV_InsufficientSpaceJunk = 216,
    CV_InsufficientUnusableLand = 217,
    CV_PlanetSuppressed = 218,
    CV_RequiresValidNodeTypeSelection = 219,
    CV_NoUnlockableSpecialAbilitiesLeft = 220,
    CV_ProjectTooLong = 221,
    CV_DestroyedPlanet = 222,
    CV_NoUnlockableSpecialAbilitiesLeftOfType = 223,
    CV_NoUnlockableSpecialAbilitiesAvailableNowButMoreLater = 224,
    CV_NoUnlockableSpecialAbilitiesOfTypeAvailableNowButMoreLater = 225,
    CV_NoPrisonersOfThatRace = 226,
    CV_RequiredGameMechanicTypeNotUnlocked = 227,
    CV_TechCannotBeResearchedUntilLaterSolarYear = 228,
    CV_CannotJoinFedBecause_QueenlessPlanet = 229,
    CV_CannotJoinFedBecause_InAntiFederationAlliance = 230,
    CV_RaceAttitudeTowardOtherTooLowForFederationInvitation = 231,
    CV_OtherAttitudeTowardRaceTooLowForFederationInvitation = 232,
    CV_RaceChoiceInvalidBecause_Dead = 233,
    CV_RaceChoiceInvalidBecause_NotSpacefaring = 234,
    /// <summary>
    /// CV_Unspecified (235) and CV_UnspecifiedBlocking (324) are separate values, so a check for
    /// one does not catch the other.
    /// </summary>
    CV_Unspecified = 235,
    CV_CannotInviteSelf = 236,
    CV_AndorCannotInviteThoraxianOrBurlust = 237,
    CV_AcutianCanOnlyInviteThoraxianOrBurlust = 238,
    CV_NoSuitableAcutianCEOInPowerOnPlanet = 239,
    CV_NoBoarineRegentWithSuitablePriority = 240,
    CV_RequiresNegativeRCIValue = 241,
    CV_RequiresHigherSolarMonth = 242,
    CV_RequiresHydralTechSignal = 243,
    CV_InsufficientInfluence_Negative25 = 244,
    CV_CannotDuelDuringTurmoil = 245,
    CV_CannotStopAttackingDuringTurmoil = 246,
    CV_InsufficientFederationPoints = 247,
    CV_RequiresPirateConvoySignal = 248,
    CV_RequiresOverwhelmingAttackAnywhere = 249,
    CV_CannotJoinFedBecause_IsAtWarWithFed = 250,
    CV_RequiresPlanetWithAtMost_RCI_Economic = 251,
    CV_RequiresPlanetWithAtMost_RCI_Environmental = 252,
    CV_RequiresPlanetWithAtMost_RCI_PublicOrder = 253,
    CV_RequiresPlanetWithAtMost_RCI_Medical = 254,
    CV_RequiresNoMoreThanOneNonStrongRaceInFederation = 255,
    CV_RequiresThisPlanetAtLeast_RCI_Economic = 256,
    CV_RequiresThisPlanetAtLeast_RCI_Environmental = 257,
    CV_RequiresThisPlanetAtLeast_RCI_PublicOrder = 258,
    CV_RequiresThisPlanetAtLeast_RCI_Medical = 259,
    CV_RaceAlreadyHasDiplomat = 260,
    CV_RaceAlreadyHasNoDiplomat = 261,
    /// <summary>
    /// The CV_Action_ members fill 262 to 279, but CV_Action_RequiresOnlyOnePlanetHeld is at 325,
    /// outside that range.
    /// </summary>
    CV_Action_IsInvalid = 262,
    CV_Action_PassiveLoggedOnly = 263,
    CV_Action_RequiresSpacefaring = 264,
    CV_Action_RequiresNotSpacefaring = 265,
    CV_Action_InvalidUntilGameSecond = 266,
    CV_Action_RequiredRaceStatus = 267,
    CV_Action_RequiresRobotic = 268,
    CV_Action_RequiredNonRobotic = 269,
    CV_Action_RequiresResource = 270,
    CV_Action_RequiresUnderAttackFromFarSuperiorFoe = 271,
    CV_Action_RequiresNotUnderAttack = 272,
    CV_Action_RequiresRace = 273,
    CV_Action_ExcludesRace = 274,
    CV_Action_RequiresPlanetType = 275,
    CV_Action_NoPlanets = 276,
    CV_Action_RequiresEventType = 277,
    CV_Action_RequiresInFederation = 278,
    CV_Action_ConstructsOutOfMoon = 279,
    CV_GoToWar_InternalWar = 280,
    CV_GoToWar_Truce = 281,
    CV_GoToWar_TheFUZZ = 282,
    /// <summary>
    /// The MustBeFriendlyTowards members fill 283 to 291, and two more sit at 338 and 343, so a
    /// range test on 283 to 291 misses those two.
    /// </summary>
    CV_MustBeFriendlyTowards_TargetIsNone = 283,
    CV_MustBeFriendlyTowards_TargetIsSameRace = 284,
    CV_MustBeFriendlyTowards_TargetIsNotSpacefaring = 285,
    CV_MustBeFriendlyTowards_IAmNotSpacefaring = 286,
    CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Me = 287,
    CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Target = 288,
    CV_MustBeFriendlyTowards_ForcedTruce = 289,
    CV_MustBeFriendlyTowards_MutualAttitudeTooHigh = 290,
    CV_MustBeFriendlyTowards_InSameAlliance = 291,
    CV_CanDeclareWarOn_TargetIsInFederation = 292,
    CV_CanDeclareWarOn_AlreadyAttackingTarget = 293,
    CV_CanDeclareWarOn_TargetHasNoPlanets = 294,
    CV_BoarineSubversion_SameAllianceAsBoarine = 295,
    CV_BoarineEncouragement_AtWarWithBoarines = 296,
    CV_PlantFalseEvidenceOfInternationalConspiracy_SameAlliance = 297,
    CV_ShareTechWithOtherRace_NoValidTechs = 298,
    CV_SendWarshipEngineers_TargetHasBetterMilitaryThanMoreThanFourOtherRaces = 299,
    CV_SpeakOnYourBehalf_YourInfluenceWithTargetIs25OrHigher = 300,
    CV_SpeakOnYourBehalf_YourInfluenceWithTargetIsNegative90OrLower = 301,
    CV_SootheWarlust_TargetHasBetterMilitaryThanFewerThanFourOtherRaces = 302,
    CV_BrokerTruce_BurlustTurmoil = 303,
    CV_SmuggleInResistanceFighters_NoPirateBasesOfTargetRace = 304,
    CV_SmuggleInResistanceFighters_TargetAttitudeTowardsClientIsHigherThanNegative75 = 305,
    CV_InciteResistance_NoExpatriateOrRefugeePopulationOfTargetRaceHere = 306,
    CV_InciteResistance_TargetAttitudeTowardsClientIsHigherThanNegative75 = 307,
    CV_PrisonBreak_NoPrisonerPopulationOfTargetRaceHere = 308,
    CV_PrisonBreak_TargetAttitudeTowardsClientIsHigherThan0 = 309,
    CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetIsInSameAllianceAsClient = 310,
    CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetAttitudeTowardsClientIsHigherThanNegative50 = 311,
    CV_AssistOrbitalBombardment_TargetIsInSameAllianceAsClient = 312,
    CV_AssistOrbitalBombardment_TargetIsHonorable = 313,
    CV_AssistOrbitalBombardment_TargetAttitudeTowardsClientIsHigherThanNegative25 = 314,
    CV_SellPrisoners_TargetRaceCannotBeSold = 315,
    /// <summary>
    /// The AttitudeDispatch members come as four Increase values (316 to 319) followed by four
    /// Decrease values (320 to 323).
    /// </summary>
    CV_AttitudeDispatch_Increase_MutualAttitudeIs50OrHigher = 316,
    CV_AttitudeDispatch_Increase_ClientAttitudeTowardsTargetIsNegative50OrLower = 317,
    CV_AttitudeDispatch_Increase_TargetAttitudeTowardsClientIsNegative50OrLower = 318,
    CV_AttitudeDispatch_Increase_TargetIsInDifferentAllianceThanClient = 319,
    CV_AttitudeDispatch_Decrease_MutualAttitudeIsNegative75OrLower = 320,
    CV_AttitudeDispatch_Decrease_ClientAttitudeTowardsTargetIs75OrHigher = 321,
    CV_AttitudeDispatch_Decrease_TargetAttitudeTowardsClientIs75OrHigher = 322,
    CV_AttitudeDispatch_Decrease_TargetIsInSameAllianceAsClient = 323,
    CV_UnspecifiedBlocking = 324,
    CV_Action_RequiresOnlyOnePlanetHeld = 325,
    CV_NoGroundInvasionToSupport = 326,
    CV_AttitudeMustBeNegative = 327,
    CV_AttitudeMustBePositive = 328,
    CV_NoOneWillingToListen = 329,
    CV_TechNotHeldByRaceBlocking = 330,
    CV_TechAlreadyHeldByRaceBlocking = 331,
    CV_RaceAttitudeTowardOtherTooLowForFederationCreation = 332,
    CV_OtherAttitudeTowardRaceTooLowForFederationCreation = 333,
    /// <summary>
    /// Members 334 to 341 alternate between Race and Other forms, in pairs tagged Base, Desperation
    /// and Smug; 336, for example, is the Race form tagged Desperation.
    /// </summary>
    CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Base = 334,
    CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Base = 335,
    CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation = 336,
    CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation = 337,
    CV_MustBeFriendlyTowards_FederationControlsAtLeastHalfOfSolarSystem = 338,
    CV_MustHaveArmadaPower10xLargerThanAnyOtherRace = 339,
    CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug = 340,
    CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug = 341,
    CV_MustHaveArmadaPowerOfAtLeast10000 = 342,
    CV_MustBeFriendlyTowards_FearEmpireExists = 343,
    CV_ThoraxiansWillNotFormFederation = 344,
    CV_BetrayalModePreventsFederationDeals = 345,
    CV_CannotCaptureOutpostYourRaceAlreadyOwnsInBetrayalMode = 346,
    CV_TechRequiresBetrayalControlledRace = 347,
    /// <summary>
    /// These two values differ only by suffix, so a switch must list both to treat the requirement
    /// the same way.
    /// </summary>
    CV_RequiresNotBetrayalMode_AndHides = 348,
    CV_RequiresNotBetrayalMode_ButShows = 349,
    /// <summary>
    /// This enum has no Length member and its highest value is 350, so iterating it needs
    /// Enum.GetValues or an explicit bound of 350.
    /// </summary>
    CV_InsufficientCentralPlayerResourceForThatChoice = 350,
}

/// <summary>
/// There is no Length member here. Bronze is 0, so an unset level reads as Bronze.
/// </summary>
public enum AchievementLevel : int
{
    Bronze = 0,
    Silver = 1,
    Gold = 2,
}

/// <summary>
/// Length is 53, the count of members 0 through 52, with None and Die both included.
/// </summary>
public enum AchievementType : int
{
    None = 0,
    /// <summary>
    /// The combat difficulty members fill 1 to 4, but UpperNormalCombatDifficulty is at 24, so
    /// difficulty members do not form one range.
    /// </summary>
    OPCombatDifficulty = 1,
    EasyCombatDifficulty = 2,
    LowerNormalCombatDifficulty = 3,
    HardCombatDifficulty = 4,
    EasyStrategyDifficulty = 5,
    MediumStrategyDifficulty = 6,
    HardestStrategyDifficulty = 7,
    FullFederationWin = 8,
    WinWithNoMoreThan4PlanetsIntact = 9,
    WinWithSkylaxiansAndorsPeltiansInFederation = 10,
    WinWithAcutiansBurlustsThoraxianInFederations = 11,
    AllOutposts = 12,
    PositiveInfluence = 13,
    NegativeInfluence = 14,
    /// <summary>
    /// The eight race members fill 15 to 22 in the order Acutian, Andor, Boarine, Burlust, Evuck,
    /// Peltian, Skylaxian, Thoraxian.
    /// </summary>
    WinWithOnlyOneLiving_Acutian = 15,
    WinWithOnlyOneLiving_Andor = 16,
    WinWithOnlyOneLiving_Boarine = 17,
    WinWithOnlyOneLiving_Burlust = 18,
    WinWithOnlyOneLiving_Evuck = 19,
    WinWithOnlyOneLiving_Peltian = 20,
    WinWithOnlyOneLiving_Skylaxian = 21,
    WinWithOnlyOneLiving_Thoraxian = 22,
    WinGameWithPirateEmpire = 23,
    UpperNormalCombatDifficulty = 24,
    EightDiseasesIn1game = 25,
    Defeat4Burlust = 26,
    NoFriendlyActions = 27,
    PreventGasPlanetIgnition = 28,
    NoUnlockingAblities = 29,
    /// <summary>
    /// Members 30 to 34 share names with AllianceType members but not numbers: FearEmpire is 33
    /// here and 3 there. A cast between the two enums therefore gives the wrong member, while
    /// Enum.Parse on the name finds the matching one.
    /// </summary>
    TrifectaOfSuperiority = 30,
    ThoraxianProtectorate = 31,
    UnionOfIndependentStates = 32,
    FearEmpire = 33,
    SolarAxisPact = 34,
    NoAFASupression = 35,
    NoPlanetaryAdvice = 36,
    WinAfterBringingSpacefaringTo7Races = 37,
    TenThousandCowards = 38,
    WinWithAcutianPlanetCrackers = 39,
    WinGameWithoutDestroyingAnyPirateBases = 40,
    NoPlanetExchanges = 41,
    NoFailedContracts = 42,
    TwoJoinedTheBetrayed = 43,
    /// <summary>
    /// This block (44 to 51) lists Burlust before Boarine, unlike 15 to 22. Adding 29 maps 15
    /// (Acutian) to 44 (Acutian), but it maps 17 (Boarine) to 46, which is Burlust.
    /// </summary>
    WinAfterStartingWith_Acutian = 44,
    WinAfterStartingWith_Andor = 45,
    WinAfterStartingWith_Burlust = 46,
    WinAfterStartingWith_Boarine = 47,
    WinAfterStartingWith_Evuck = 48,
    WinAfterStartingWith_Peltian = 49,
    WinAfterStartingWith_Skylaxian = 50,
    WinAfterStartingWith_Thoraxian = 51,
    /// <summary>
    /// Die, at 52, is the highest real member, which makes Length one greater at 53.
    /// </summary>
    Die = 52,
    Length = 53,
}

/// <summary>
/// The seventeen industries fill 1 to 17 after None. An array sized by Length (18) gives slot 0 to
/// None and one slot to each industry.
/// </summary>
public enum AcutianIndustryType : int
{
    None = 0,
    Transportation = 1,
    Communications = 2,
    PublicUtilities = 3,
    Mining = 4,
    Services = 5,
    WholesaleTrade = 6,
    Finance = 7,
    Insurance = 8,
    RealEstate = 9,
    Construction = 10,
    RetailTrade = 11,
    Entertainment = 12,
    Arts = 13,
    Scientific = 14,
    Technical = 15,
    WasteManagement = 16,
    Defense = 17,
    Length = 18,
}

/// <summary>
/// Enum.ToString returns the member name, so these yield the lowercase text "kick_player" and
/// "reset_all_achievements"; renaming a member changes that text.
/// </summary>
public enum AdminCommandType : int
{
    None = 0,
    kick_player = 1,
    reset_all_achievements = 2,
    Length = 3,
}

/// <summary>
/// Center is 0 and so the default. The four single-letter directions take 1 to 4 and the diagonals
/// take 5 to 8, and an array of Length (9) has one slot for each.
/// </summary>
public enum Alignment : int
{
    Center = 0,
    N = 1,
    S = 2,
    E = 3,
    W = 4,
    NE = 5,
    NW = 6,
    SE = 7,
    SW = 8,
    Length = 9,
}

/// <summary>
/// There is no None or Length member, so the zero value, and thus an unset field, is PLAYER_SIDE.
/// </summary>
public enum AllegianceRuleGroup : int
{
    PLAYER_SIDE = 0,
    FIRST_AI_SIDE = 1,
    SECOND_AI_SIDE = 2,
    FIRST_AI_SIDE_AND_ALLIES = 3,
    SECOND_AI_SIDE_AND_ALLIES = 4,
    AI_SIDES_BEYOND_THE_FIRST = 5,
    ENEMIES_OF_FIRST_AI_SIDE = 6,
    ALL_AI_SIDES = 7,
}

/// <summary>
/// HOSTILE is 0 and so the default. Members 3 to 5 carry a relations threshold of 0 or 25 only in
/// their names; the enum itself stores no threshold number.
/// </summary>
public enum AllegianceRuleResult : int
{
    HOSTILE = 0,
    NEUTRAL = 1,
    ALLIED = 2,
    NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE = 3,
    NEUTRAL_IF_RELATIONS_AT_LEAST_25_HOSTILE_OTHERWISE = 4,
    ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE = 5,
}

/// <summary>
/// A loop from 0 to below Length (9) visits None and the eight alliances numbered 1 to 8.
/// </summary>
public enum AllianceType : int
{
    None = 0,
    Federation = 1,
    SolarAxisPact = 2,
    FearEmpire = 3,
    ThoraxianProtectorate = 4,
    UnionOfIndependentStates = 5,
    TrifectaOfSuperiority = 6,
    TheBetrayed = 7,
    SmugglerEmpire = 8,
    Length = 9,
    /// <summary>
    /// Named by the code for an alliance this game does not have. It sits past Length, so it has no
    /// AllianceTypeData and no race is ever in it.
    /// </summary>
    IndependentProtectorate = 10,
}

/// <summary>
/// The thirteen parties fill 1 to 13 after None, and Length (14) counts None as well.
/// </summary>
public enum AndorPartyType : int
{
    None = 0,
    Roboticists = 1,
    Samaritans = 2,
    TradeUnion = 3,
    Technologists = 4,
    Pluralists = 5,
    Federationists = 6,
    Pacifiers = 7,
    Environmentalists = 8,
    Economists = 9,
    Criminologists = 10,
    Pharmacists = 11,
    Peacebrokers = 12,
    Abstainers = 13,
    Length = 14,
}

/// <summary>
/// The seven armada kinds fill 1 to 7 after None, and Length is 8.
/// </summary>
public enum ArmadaType : int
{
    None = 0,
    Normal = 1,
    Pirate = 2,
    Assassin = 3,
    AFA = 4,
    OutpostConstructorEscort = 5,
    FreighterEscort = 6,
    Skirmisher = 7,
    Length = 8,
}
