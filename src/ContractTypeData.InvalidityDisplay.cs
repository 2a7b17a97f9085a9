/*
 * Decides, for one contract type, whether a given AbilityUseResultType reason for a contract being
 * invalid should remove the contract from display entirely or leave it visible with an
 * explanation, and builds that explanation on request. The single method sorts each reason into
 * one of three outcomes. It can hide the contract (true). It can show it (false) with localized
 * text looked up by the prefix ContractInvalidatingReason_ plus the enum name. For two reasons the
 * choice depends on this instance's Type or its
 * ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions flag. It reads instance state and the
 * current language table and assigns only its out parameter.
 */
using System;

public partial class ContractTypeData
{
    /// <summary>
    /// Returns true when the reason should hide the contract entirely and false when the contract
    /// stays visible despite being invalid. The out string is assigned on every path. It carries a
    /// localized reason only when the method returns false and PopulateExplanation is true;
    /// CV_Unspecified is the exception and yields an empty string. Callers that need only the
    /// hide/show decision can pass false and skip every language lookup.
    /// </summary>
    public bool GetShouldInvalidatingReasonPreventDisplayAtAll(AbilityUseResultType InvalidatingReason, bool PopulateExplanation, out string InvalidatingReasonExplanation)
    {
        // Pre-assigning the out parameter satisfies C#'s definite-assignment rule on every return
        // path. The text embeds the enum name, e.g. CV_NoDisease gives "ERROR: Should Not Be Shown
        // (CV_NoDisease)". It survives unchanged on every true return, on every false return when
        // PopulateExplanation is false, and for any reason not named in a case label below.
        InvalidatingReasonExplanation = "ERROR: Should Not Be Shown (" + InvalidatingReason + ")";
        // Each enum value may appear in only one case label, because C# rejects duplicate labels.
        // Moving a reason between the hidden and shown groups means deleting it from one list and
        // adding it to the other. The order of labels inside a group does not matter, since each
        // group ends in one shared return.
        switch (InvalidatingReason)
        {
            // No concrete reason was given, so the contract is shown.
            case AbilityUseResultType.CV_Unspecified:
                // An empty string rather than a localized lookup, so a caller displaying the
                // explanation shows nothing for this reason. With PopulateExplanation false, the
                // error text assigned above is left in place instead.
                if (PopulateExplanation) InvalidatingReasonExplanation = "";
                return false;
            // The blocking counterpart of CV_Unspecified hides the contract and never touches the
            // explanation, so the error text remains.
            case AbilityUseResultType.CV_UnspecifiedBlocking:
                return true;
            // The outcome for this reason depends on this instance's contract type, and only one
            // type keeps the contract visible.
            case AbilityUseResultType.CV_TechRequiresRacialWellbeingThatIsLower:
                // For CooperativeResearchTechnology, the wellbeing shortfall is shown with an
                // explanation. Every other ContractType falls through to the hidden return below.
                if (this.Type == ContractType.CooperativeResearchTechnology)
                {
                    // The key is built from the enum name, giving
                    // ContractInvalidatingReason_CV_TechRequiresRacialWellbeingThatIsLower. Every
                    // shown branch uses the same key scheme.
                    if (PopulateExplanation) InvalidatingReasonExplanation = Language.Current.GetValue("ContractInvalidatingReason_" + InvalidatingReason);
                    return false;
                }
                // Any other contract type with this reason is hidden, and the explanation keeps
                // the error text.
                return true;
            // The outcome for this reason depends on a per-instance flag rather than on the
            // contract type.
            case AbilityUseResultType.CV_RequiresValidRaceSelection:
                // When ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions is true, a missing
                // race selection leaves the contract visible with its explanation. When it is
                // false, the contract is hidden.
                if (this.ShouldShowDespiteLackOfVisibleFirstRelatedRaceOptions)
                {
                    if (PopulateExplanation) InvalidatingReasonExplanation = Language.Current.GetValue("ContractInvalidatingReason_" + InvalidatingReason);
                    return false;
                }
                // With the flag false the contract is hidden, and the explanation keeps the error
                // text.
                return true;
            // Every label from here to the return true below hides the contract outright. None of
            // them writes an explanation, so the error text remains even when PopulateExplanation
            // is true. A caller that displays the explanation after a true return would therefore
            // show that text.
            case AbilityUseResultType.CV_NodeHasInformant:
            case AbilityUseResultType.CV_AlreadyHaveContractOfThatType:
            case AbilityUseResultType.CV_AlreadyInFederation:
            case AbilityUseResultType.CV_CanOnlyStealFromMilitaryOutpost:
            case AbilityUseResultType.CV_FederationAlreadyExists:
            case AbilityUseResultType.CV_FederationDoesNotExist:
            case AbilityUseResultType.CV_IneligibleForBlackMarket:
            case AbilityUseResultType.CV_NeverShownOnContractsWindow:
            case AbilityUseResultType.CV_NoAttackingFleet:
            case AbilityUseResultType.CV_NoOngoingGeneralConstructionProject:
            case AbilityUseResultType.CV_NoTechEventPresent:
            case AbilityUseResultType.CV_RequiresAlly:
            case AbilityUseResultType.CV_RequiresAsteroidBelt:
            case AbilityUseResultType.CV_RequiresDifferentRace:
            case AbilityUseResultType.CV_RequiresEitherAcutianOrThoraxian:
            case AbilityUseResultType.CV_RequiresIceBelt:
            case AbilityUseResultType.CV_RequiresNonAlly:
            case AbilityUseResultType.CV_RequiresNonSpacefaring:
            case AbilityUseResultType.CV_RequiresNotPlayerOwned:
            case AbilityUseResultType.CV_RequiresOutpost:
            case AbilityUseResultType.CV_RequiresOutsourceablePlayerOutpost:
            case AbilityUseResultType.CV_RequiresPlanet:
            case AbilityUseResultType.CV_RequiresPlayerOwned:
            case AbilityUseResultType.CV_RequiresSpacefaring:
            case AbilityUseResultType.CV_RequiresSpecificEvent:
            case AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeCapturedNotDestroyed:
            case AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeDestroyedNotCaptured:
            case AbilityUseResultType.CV_RequiresAnotherMetaMapNodeType:
            case AbilityUseResultType.CV_RequiresFederationNode:
            case AbilityUseResultType.CV_RequiresNonFederationNode:
            case AbilityUseResultType.CV_NoPotentialPirates:
            case AbilityUseResultType.CV_RequiresLocalOverwhelmingAttack:
            case AbilityUseResultType.CV_RequiresLocalInformant:
            case AbilityUseResultType.CV_BlockedByAndorUtopia:
            case AbilityUseResultType.CV_BlockedByThoraxianHivemind:
            case AbilityUseResultType.CV_RequiresSpyProbes:
            case AbilityUseResultType.CV_RequiresSmugglers:
            case AbilityUseResultType.CV_RequriesPiraticalRace:
            case AbilityUseResultType.CV_TechNotValidForThisRace:
            case AbilityUseResultType.CV_TechCannotBeDirectlyResearched:
            case AbilityUseResultType.CV_NoMoonsToMine:
            case AbilityUseResultType.CV_PlanetLacksResistance:
            case AbilityUseResultType.CV_InsufficientSpaceJunk:
            case AbilityUseResultType.CV_InsufficientUnusableLand:
            case AbilityUseResultType.CV_DestroyedPlanet:
            case AbilityUseResultType.CV_NoPrisonersOfThatRace:
            // Progress-gated reasons such as CV_RequiredGameMechanicTypeNotUnlocked and
            // CV_TechCannotBeResearchedUntilLaterSolarYear sit in this group, so they hide the
            // contract rather than explain the wait.
            case AbilityUseResultType.CV_RequiredGameMechanicTypeNotUnlocked:
            case AbilityUseResultType.CV_TechCannotBeResearchedUntilLaterSolarYear:
            // CV_RaceChoiceInvalidBecause_Dead hides the contract, whereas
            // CV_RaceChoiceInvalidBecause_NotSpacefaring in the shown group below keeps it
            // visible.
            case AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead:
            case AbilityUseResultType.CV_CannotInviteSelf:
            case AbilityUseResultType.CV_AndorCannotInviteThoraxianOrBurlust:
            case AbilityUseResultType.CV_AcutianCanOnlyInviteThoraxianOrBurlust:
            case AbilityUseResultType.CV_RequiresHigherSolarMonth:
            case AbilityUseResultType.CV_RequiresHydralTechSignal:
            case AbilityUseResultType.CV_RequiresPirateConvoySignal:
            case AbilityUseResultType.CV_RequiresNoMoreThanOneNonStrongRaceInFederation:
            case AbilityUseResultType.CV_RaceAlreadyHasDiplomat:
            case AbilityUseResultType.CV_RaceAlreadyHasNoDiplomat:
            // CV_MustBeFriendlyTowards_TargetIsSameRace is the only MustBeFriendlyTowards reason
            // that hides; all the others are in the shown group.
            case AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsSameRace:
            case AbilityUseResultType.CV_CanDeclareWarOn_TargetHasNoPlanets:
            case AbilityUseResultType.CV_NoGroundInvasionToSupport:
            // CV_TechNotHeldByRaceBlocking and CV_TechAlreadyHeldByRaceBlocking hide the contract,
            // while CV_TechAlreadyHeldByRaceNotBlocking sits in the shown group. The Blocking
            // suffix has no effect of its own; only the placement of each label decides the
            // outcome.
            case AbilityUseResultType.CV_TechNotHeldByRaceBlocking:
            case AbilityUseResultType.CV_TechAlreadyHeldByRaceBlocking:
            case AbilityUseResultType.CV_BetrayalModePreventsFederationDeals:
            case AbilityUseResultType.CV_CannotCaptureOutpostYourRaceAlreadyOwnsInBetrayalMode:
            case AbilityUseResultType.CV_TechRequiresBetrayalControlledRace:
            // CV_RequiresNotBetrayalMode_AndHides is paired with
            // CV_RequiresNotBetrayalMode_ButShows, which sits in the shown group. The suffixes are
            // honoured only by where each label sits in this switch, so renaming a member alone
            // changes nothing.
            case AbilityUseResultType.CV_RequiresNotBetrayalMode_AndHides:
                // A hidden result means the contract should be left out, and the explanation is
                // never localized on this path.
                return true;
            // Every label from here to the shared return below keeps the contract visible and,
            // when requested, replaces the error text with a localized explanation.
            // NodeOwnerIsAtWar lacks the CV_ prefix, so its key is
            // ContractInvalidatingReason_NodeOwnerIsAtWar.
            case AbilityUseResultType.NodeOwnerIsAtWar:
            case AbilityUseResultType.CV_BirthRateAlreadyIncreased:
            case AbilityUseResultType.CV_BoarinesWillNotEncourageRelationsWhenDefensive:
            case AbilityUseResultType.CV_BoarinesWillNotSubvertRelationsWhenSolarUnity:
            case AbilityUseResultType.CV_BurlustsNotImpressedEnoughToJoinFederation:
            case AbilityUseResultType.CV_CannotBuyGossipFromBurlustsInFederation:
            case AbilityUseResultType.CV_CannotCaptureDerelict:
            case AbilityUseResultType.CV_CannotGiftOutsourcedOutpost:
            case AbilityUseResultType.CV_CannotJoinFederation:
            case AbilityUseResultType.CV_CannotPacifyPirates:
            case AbilityUseResultType.CV_CannotRaidDerelict:
            case AbilityUseResultType.CV_CargoSpaceAtMax:
            case AbilityUseResultType.CV_ClientAlreadyHasVaccine:
            case AbilityUseResultType.CV_ClientAlreadyHasTech:
            case AbilityUseResultType.CV_ClientHasVaccine:
            case AbilityUseResultType.CV_ClientRaceAlreadyHasTech:
            case AbilityUseResultType.CV_EvucksDontHateBurlustsEnoughToSellBlackmail:
            case AbilityUseResultType.CV_EvucksInAllianceWithBurlustsAndCannotSellBlackmail:
            case AbilityUseResultType.CV_InObserverMode:
            // The influence shortfalls are all in this group: _0, _90, _General, _Category and
            // _Negative25. Each builds a distinct key from its full enum name.
            case AbilityUseResultType.CV_InsufficientInfluence_0:
            case AbilityUseResultType.CV_InsufficientLeverage:
            case AbilityUseResultType.CV_InsufficientVotingProxies:
            case AbilityUseResultType.CV_NoBoarineRegentToAssassinate:
            case AbilityUseResultType.CV_NoBuildingsLeftToBuild:
            case AbilityUseResultType.CV_NoBuildingsToSabotage:
            case AbilityUseResultType.CV_NoBurlustWarlordsPresent:
            case AbilityUseResultType.CV_NoColonizedMoonsToSabotage:
            case AbilityUseResultType.CV_NoDemonstrators:
            case AbilityUseResultType.CV_NoDisease:
            case AbilityUseResultType.CV_NoExistingTariffedTradeRoutes:
            case AbilityUseResultType.CV_NoExistingTradeRoutes:
            case AbilityUseResultType.CV_NoExistingUntariffedTradeRoutes:
            case AbilityUseResultType.CV_NoHiveQueenToAssassinate:
            case AbilityUseResultType.CV_NoInsurgents:
            case AbilityUseResultType.CV_NoMoonsToColonize:
            case AbilityUseResultType.CV_NoPirateBasesLeft:
            case AbilityUseResultType.CV_NoPossibleTradeRoutes:
            case AbilityUseResultType.CV_NoRaidingShips:
            case AbilityUseResultType.CV_NoTechToSteal:
            case AbilityUseResultType.CV_NoRawResourcesToSteal:
            case AbilityUseResultType.CV_NoValidTargetsToAttackToHelpAcutianWarEffort:
            case AbilityUseResultType.CV_NotEnoughRacesEligibleForEncouragement:
            case AbilityUseResultType.CV_NotEnoughRacesEligibleForSubversion:
            case AbilityUseResultType.CV_RaceHasToLittleArmadaPowerToBeWillingToAttackPirateBase:
            case AbilityUseResultType.CV_NotInFederation:
            case AbilityUseResultType.CV_OutpostDoesNotNeedRepairs:
            case AbilityUseResultType.CV_PlanetAlreadyHasThatTrend:
            case AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow:
            case AbilityUseResultType.CV_RaceHasToLittleArmadaPowerToBeWillingToSendAfterPirates:
            case AbilityUseResultType.CV_RaceIsNotInFederation:
            case AbilityUseResultType.CV_RaceUnableOrUnwillingToPerformAttackAction:
            case AbilityUseResultType.CV_RaidBehaviorAlreadySuppressed:
            case AbilityUseResultType.CV_RequiresAbsencesOfDefenseShips:
            case AbilityUseResultType.CV_RequiresBothAcutianAndBoarine:
            case AbilityUseResultType.CV_RequiresBothAndorAndSkylaxian:
            case AbilityUseResultType.CV_RequiresDefenseShips:
            case AbilityUseResultType.CV_RequiresDifferentMood:
            case AbilityUseResultType.CV_RequiresSpecificShipType:
            case AbilityUseResultType.CV_RequiresValidDiseaseSelection:
            case AbilityUseResultType.CV_RequiresValidEvidenceSelection:
            case AbilityUseResultType.CV_RequiresValidPilotSelection:
            case AbilityUseResultType.CV_RequiresValidPlanetSelection:
            case AbilityUseResultType.CV_RequiresValidShipDesignSelection:
            case AbilityUseResultType.CV_RequiresValidShipTypeSelection:
            case AbilityUseResultType.CV_SpecialBuildingProjectAlreadyUnderway:
            case AbilityUseResultType.CV_ThatOutsourcingNeedIsAlreadyBeingMet:
            case AbilityUseResultType.CV_WarshipMobilizationIsAlreadyAccelerated:
            case AbilityUseResultType.CV_YouHaveNoTechToGift:
            case AbilityUseResultType.CV_YouHaveNoRawResourcesToGift:
            case AbilityUseResultType.CV_InsufficientCredit:
            case AbilityUseResultType.CV_NoPirateBasesOfOtherRaces:
            case AbilityUseResultType.CV_InsufficientInfluence_90:
            case AbilityUseResultType.CV_InsufficientInfluence_General:
            case AbilityUseResultType.CV_InsufficientInfluence_Category:
            case AbilityUseResultType.CV_NoUncolonizedMoonsToStrapRocketsTo:
            case AbilityUseResultType.CV_RequiresValidBribeItemSelection:
            case AbilityUseResultType.CV_RequiresValidResourceSelection:
            case AbilityUseResultType.CV_WrongAndorPoliticalParty:
            case AbilityUseResultType.CV_TechMissingPrerequisite_Race:
            case AbilityUseResultType.CV_TechMissingPrerequisite_Player:
            case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Race:
            case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Player:
            case AbilityUseResultType.CV_TechRequiresValidPlanetTypeForResultantBuildings:
            case AbilityUseResultType.CV_TechRequiresNearlyFullEquilibriumPlanet:
            case AbilityUseResultType.CV_RequiresValidNumberSelection:
            // CV_TechAlreadyHeldByRaceNotBlocking is the visible counterpart of
            // CV_TechAlreadyHeldByRaceBlocking in the hidden group.
            case AbilityUseResultType.CV_TechAlreadyHeldByRaceNotBlocking:
            case AbilityUseResultType.CV_RequiresValidTechSelection:
            case AbilityUseResultType.CV_RequiresValidBuildingSelection:
            case AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice:
            case AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts:
            case AbilityUseResultType.CV_PlanetSuppressed:
            case AbilityUseResultType.CV_RequiresValidNodeTypeSelection:
            case AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeft:
            case AbilityUseResultType.CV_ProjectTooLong:
            case AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesAvailableNowButMoreLater:
            // CV_CannotJoinFederation and all three CV_CannotJoinFedBecause_ reasons
            // (QueenlessPlanet, InAntiFederationAlliance, IsAtWarWithFed) keep the contract
            // visible.
            case AbilityUseResultType.CV_CannotJoinFedBecause_QueenlessPlanet:
            case AbilityUseResultType.CV_CannotJoinFedBecause_InAntiFederationAlliance:
            case AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationInvitation:
            case AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationInvitation:
            case AbilityUseResultType.CV_RaceChoiceInvalidBecause_NotSpacefaring:
            case AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet:
            case AbilityUseResultType.CV_NoBoarineRegentWithSuitablePriority:
            case AbilityUseResultType.CV_RequiresNegativeRCIValue:
            case AbilityUseResultType.CV_InsufficientInfluence_Negative25:
            case AbilityUseResultType.CV_CannotDuelDuringTurmoil:
            case AbilityUseResultType.CV_CannotStopAttackingDuringTurmoil:
            case AbilityUseResultType.CV_InsufficientFederationPoints:
            case AbilityUseResultType.CV_RequiresOverwhelmingAttackAnywhere:
            case AbilityUseResultType.CV_CannotJoinFedBecause_IsAtWarWithFed:
            // All eight RCI threshold reasons are shown: AtMost and AtLeast, each for Economic,
            // Environmental, PublicOrder and Medical.
            case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Economic:
            case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Environmental:
            case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_PublicOrder:
            case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Medical:
            case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Economic:
            case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Environmental:
            case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_PublicOrder:
            case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Medical:
            // The CV_Action_ reasons, including CV_Action_IsInvalid and
            // CV_Action_PassiveLoggedOnly, keep the contract visible.
            // CV_Action_RequiresOnlyOnePlanetHeld is listed further down in this same group.
            case AbilityUseResultType.CV_Action_IsInvalid:
            case AbilityUseResultType.CV_Action_PassiveLoggedOnly:
            case AbilityUseResultType.CV_Action_RequiresSpacefaring:
            case AbilityUseResultType.CV_Action_RequiresNotSpacefaring:
            case AbilityUseResultType.CV_Action_InvalidUntilGameSecond:
            case AbilityUseResultType.CV_Action_RequiredRaceStatus:
            case AbilityUseResultType.CV_Action_RequiresRobotic:
            case AbilityUseResultType.CV_Action_RequiredNonRobotic:
            case AbilityUseResultType.CV_Action_RequiresResource:
            case AbilityUseResultType.CV_Action_RequiresUnderAttackFromFarSuperiorFoe:
            case AbilityUseResultType.CV_Action_RequiresNotUnderAttack:
            case AbilityUseResultType.CV_Action_RequiresRace:
            case AbilityUseResultType.CV_Action_ExcludesRace:
            case AbilityUseResultType.CV_Action_RequiresPlanetType:
            case AbilityUseResultType.CV_Action_NoPlanets:
            case AbilityUseResultType.CV_Action_RequiresEventType:
            case AbilityUseResultType.CV_Action_RequiresInFederation:
            case AbilityUseResultType.CV_Action_ConstructsOutOfMoon:
            // All three CV_GoToWar_ reasons are shown with an explanation.
            case AbilityUseResultType.CV_GoToWar_InternalWar:
            case AbilityUseResultType.CV_GoToWar_Truce:
            case AbilityUseResultType.CV_GoToWar_TheFUZZ:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsNone:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsNotSpacefaring:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_IAmNotSpacefaring:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Me:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Target:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_ForcedTruce:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_MutualAttitudeTooHigh:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_InSameAlliance:
            // These two CanDeclareWarOn reasons stay visible, whereas
            // CV_CanDeclareWarOn_TargetHasNoPlanets in the hidden group hides the contract.
            case AbilityUseResultType.CV_CanDeclareWarOn_TargetIsInFederation:
            case AbilityUseResultType.CV_CanDeclareWarOn_AlreadyAttackingTarget:
            case AbilityUseResultType.CV_BoarineSubversion_SameAllianceAsBoarine:
            case AbilityUseResultType.CV_BoarineEncouragement_AtWarWithBoarines:
            case AbilityUseResultType.CV_PlantFalseEvidenceOfInternationalConspiracy_SameAlliance:
            case AbilityUseResultType.CV_ShareTechWithOtherRace_NoValidTechs:
            case AbilityUseResultType.CV_SendWarshipEngineers_TargetHasBetterMilitaryThanMoreThanFourOtherRaces:
            case AbilityUseResultType.CV_SpeakOnYourBehalf_YourInfluenceWithTargetIs25OrHigher:
            case AbilityUseResultType.CV_SpeakOnYourBehalf_YourInfluenceWithTargetIsNegative90OrLower:
            case AbilityUseResultType.CV_SootheWarlust_TargetHasBetterMilitaryThanFewerThanFourOtherRaces:
            case AbilityUseResultType.CV_BrokerTruce_BurlustTurmoil:
            case AbilityUseResultType.CV_SmuggleInResistanceFighters_NoPirateBasesOfTargetRace:
            case AbilityUseResultType.CV_SmuggleInResistanceFighters_TargetAttitudeTowardsClientIsHigherThanNegative75:
            case AbilityUseResultType.CV_InciteResistance_NoExpatriateOrRefugeePopulationOfTargetRaceHere:
            case AbilityUseResultType.CV_InciteResistance_TargetAttitudeTowardsClientIsHigherThanNegative75:
            case AbilityUseResultType.CV_PrisonBreak_NoPrisonerPopulationOfTargetRaceHere:
            case AbilityUseResultType.CV_PrisonBreak_TargetAttitudeTowardsClientIsHigherThan0:
            case AbilityUseResultType.CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetIsInSameAllianceAsClient:
            case AbilityUseResultType.CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetAttitudeTowardsClientIsHigherThanNegative50:
            case AbilityUseResultType.CV_AssistOrbitalBombardment_TargetIsInSameAllianceAsClient:
            case AbilityUseResultType.CV_AssistOrbitalBombardment_TargetIsHonorable:
            case AbilityUseResultType.CV_AssistOrbitalBombardment_TargetAttitudeTowardsClientIsHigherThanNegative25:
            case AbilityUseResultType.CV_SellPrisoners_TargetRaceCannotBeSold:
            case AbilityUseResultType.CV_AttitudeDispatch_Increase_MutualAttitudeIs50OrHigher:
            case AbilityUseResultType.CV_AttitudeDispatch_Increase_ClientAttitudeTowardsTargetIsNegative50OrLower:
            case AbilityUseResultType.CV_AttitudeDispatch_Increase_TargetAttitudeTowardsClientIsNegative50OrLower:
            case AbilityUseResultType.CV_AttitudeDispatch_Increase_TargetIsInDifferentAllianceThanClient:
            case AbilityUseResultType.CV_AttitudeDispatch_Decrease_MutualAttitudeIsNegative75OrLower:
            case AbilityUseResultType.CV_AttitudeDispatch_Decrease_ClientAttitudeTowardsTargetIs75OrHigher:
            case AbilityUseResultType.CV_AttitudeDispatch_Decrease_TargetAttitudeTowardsClientIs75OrHigher:
            case AbilityUseResultType.CV_AttitudeDispatch_Decrease_TargetIsInSameAllianceAsClient:
            case AbilityUseResultType.CV_Action_RequiresOnlyOnePlanetHeld:
            case AbilityUseResultType.CV_AttitudeMustBeNegative:
            case AbilityUseResultType.CV_AttitudeMustBePositive:
            case AbilityUseResultType.CV_NoOneWillingToListen:
            case AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationCreation:
            case AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationCreation:
            case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Base:
            case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Base:
            case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation:
            case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_FederationControlsAtLeastHalfOfSolarSystem:
            case AbilityUseResultType.CV_MustHaveArmadaPower10xLargerThanAnyOtherRace:
            case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug:
            case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug:
            case AbilityUseResultType.CV_MustHaveArmadaPowerOfAtLeast10000:
            case AbilityUseResultType.CV_MustBeFriendlyTowards_FearEmpireExists:
            case AbilityUseResultType.CV_ThoraxiansWillNotFormFederation:
            // CV_RequiresNotBetrayalMode_ButShows is the visible counterpart of
            // CV_RequiresNotBetrayalMode_AndHides.
            case AbilityUseResultType.CV_RequiresNotBetrayalMode_ButShows:
            case AbilityUseResultType.CV_InsufficientCentralPlayerResourceForThatChoice:
                // For example, CV_NoDisease with PopulateExplanation true assigns
                // Language.Current.GetValue("ContractInvalidatingReason_CV_NoDisease"); with
                // PopulateExplanation false the lookup is skipped and the error text remains. The
                // concatenation turns the enum into its member name, so renaming an enum member
                // changes the key that is looked up.
                if (PopulateExplanation) InvalidatingReasonExplanation = Language.Current.GetValue("ContractInvalidatingReason_" + InvalidatingReason);
                // A visible result means the contract is kept even though using it is currently
                // invalid.
                return false;
        }
        // This line is reached for any AbilityUseResultType not named in a case label. The reason
        // is treated as shown, but the explanation is still the error text even when
        // PopulateExplanation is true, because no branch replaced it. A new enum value therefore
        // behaves this way until it is added to one of the groups above.
        return false;
    }
}
