/*
 * Decides, for each contract type, which candidate selections (races, diseases, evidence, bribe
 * items, quantities, parties and others) may be offered for a contract at a node, and computes the
 * contract's leverage cost there. Every validator switches on BaseType, and any contract type it
 * does not list is treated as valid. The first-race check gathers every reason a race is unfit
 * into a reused list, so callers can show why; the other checks only answer yes or no. The
 * second-race check depends on a first selection already having been made. The leverage cost
 * starts from a base value, multiplies in the node owner's race multipliers, clamps the result to
 * a minimum and rounds it up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ContractTypeData
{
    /// <summary>
    /// Returns the reasons this race cannot be the first selection, and an empty list means it is
    /// valid. Checks do not stop at the first failure, so a single race can collect several
    /// reasons, such as not spacefaring and dead. The returned list is the same field object on
    /// every call and is cleared at the start of each call, so callers must read or copy it before
    /// calling again.
    /// </summary>
    public List<AbilityUseResultType> GetIsFirstRaceSelectionValidForDisplay(MetaMapNode ParentNode, RaceTypeData Item, int InfluenceRequired)
    {
        tempStatic_InvalidityReasons_FirstRelatedRace.Clear();

        List<AbilityUseResultType> InvalidityReasons = tempStatic_InvalidityReasons_FirstRelatedRace;

        // This check runs before the switch, so it applies to every contract type, and a
        // RaceType.None item is exempt from it. Contract types the switch does not list get no
        // other reason.
        if (Item.State.IsSpacefaring == false && Item.Type != RaceType.None)
            InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_NotSpacefaring);

        switch (BaseType)
        {
            case ContractType.GiftOutpost:
                // Most cases pass captive: true to this liveness check. The aid and
                // warship-engineer cases further down pass captive: false.
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                break;

            case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                // This case compares race types, while several later cases compare the race data
                // objects themselves (Item == ParentNode.Owner).
                if (ParentNode.Owner.Type == Item.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // The None guard matters because two unallied races both report AllianceType.None
                // and would otherwise count as sharing an alliance.
                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_PlantFalseEvidenceOfInternationalConspiracy_SameAlliance);

                break;

            case ContractType.Skylaxian_AttackAnotherRace:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                {
                    List<AbilityUseResultType> DeclareWarInssues;
                    // The war check fills its out list, and those reasons are copied in only when
                    // it reports that war cannot be declared.
                    if (ParentNode.Owner.State.GetCanDeclareWarOn(Item.State, true, out DeclareWarInssues) == false)
                        InvalidityReasons.AddRange(DeclareWarInssues);
                }

                break;

            case ContractType.Skylaxian_StopAttacking:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (ParentNode.Owner.State.GetIsAttacking(Item.State) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                break;
            case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_CannotInviteSelf);

                // This call appends its own reasons straight into InvalidityReasons instead of
                // returning them, so they land after the dead and self reasons. It forwards
                // IsDirectPlayerAction, while the creation case below passes false.
                ParentNode.Owner.State.GetCanInviteIntoFederationOrCreateWith(Item.State, InvalidityReasons, InfluenceRequired, FederationCheckKind.JoinByOtherRaceConvincing, IsDirectPlayerAction);

                // Reads the first entry of RequiresRace, so that list must have at least one
                // element for this contract type. When it is Andor, Burlust and Thoraxian targets
                // are refused.
                if (RequiresRace[0] == RaceType.Andor)
                {
                    switch (Item.Type)
                    {
                        case RaceType.Burlust:
                        case RaceType.Thoraxian:
                            InvalidityReasons.Add(AbilityUseResultType.CV_AndorCannotInviteThoraxianOrBurlust);
                            break;
                    }
                }
                break;

            case ContractType.Skylaxian_ShareTechWithOtherRace:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (ParentNode.Owner.State.GetCanGiftAnyTech(Item.State) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_ShareTechWithOtherRace_NoValidTechs);

                break;

            case ContractType.Skylaxian_CreateFederationWithOtherRace:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_CannotInviteSelf);

                // Both calls write into the same list. The first checks whether the owner may join
                // a federation, and the second checks creating one with the chosen race.
                ParentNode.Owner.State.GetCanJoinFederation(InvalidityReasons, InfluenceRequired, IsDirectPlayerAction);
                ParentNode.Owner.State.GetCanInviteIntoFederationOrCreateWith(Item.State, InvalidityReasons, InfluenceRequired, FederationCheckKind.Creation, false);
                break;

            case ContractType.SubvertRelationsBetweenRaces:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                {
                    List<AbilityUseResultType> DolothReasons;
                    // Uses the overload that returns its reasons through an out list. The
                    // second-race method uses a parameterless overload of the same check.
                    if (Item.State.GetIsEligibleForBoarineSubvertRelations(out DolothReasons) == false)
                        InvalidityReasons.AddRange(DolothReasons);
                }
                break;

            case ContractType.EncourageRelationsBetweenRaces:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                {
                    List<AbilityUseResultType> DolothReasons;
                    if (Item.State.GetIsEligibleForBoarineEncourageRelations(out DolothReasons) == false)
                        InvalidityReasons.AddRange(DolothReasons);
                }
                break;

            case ContractType.Acutian_ConvinceOtherRaceToJoinFederation:
                // Here the federation check runs before the liveness check, so its reasons come
                // first in the list. The type switch below is the inverse of the Andor rule above:
                // only Burlust or Thoraxian are accepted.
                ParentNode.Owner.State.GetCanInviteIntoFederationOrCreateWith(Item.State, InvalidityReasons, InfluenceRequired, FederationCheckKind.JoinByOtherRaceConvincing, false);

                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                switch (Item.Type)
                {
                    case RaceType.Burlust:
                    case RaceType.Thoraxian:
                        break;

                    default:
                        InvalidityReasons.Add(AbilityUseResultType.CV_AcutianCanOnlyInviteThoraxianOrBurlust);
                        break;
                }
                break;

            case ContractType.SendEnvironmentalAid:
            case ContractType.SendMedicalAid:
            case ContractType.SendEconomicAid:
            case ContractType.SendPeacekeepers:
                // The four aid contracts share one rule set. A target is blocked if it is the
                // owner, by type or by object, or if it is dead under the captive: false check.
                if (Item.Type == ParentNode.Owner.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (Item.State.GetIsStillAlive(captive: false) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                break;

            case ContractType.SendWarshipEngineers:
                if (Item.Type == ParentNode.Owner.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (Item.State.GetIsStillAlive(captive: false) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // A target is blocked when it out-arms more than four races, so four is still
                // allowed and five is blocked. SootheWarlust uses the opposite bound (< 4), so a
                // count of exactly 4 passes both checks.
                if (Item.State.GetNumberOfRacesIHaveMoreMilitaryThan() > 4)
                    InvalidityReasons.Add(AbilityUseResultType.CV_SendWarshipEngineers_TargetHasBetterMilitaryThanMoreThanFourOtherRaces);

                break;

            case ContractType.SpeakOnYourBehalf:
                if (Item.Type == ParentNode.Owner.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                {
                    // Reads Influence from the target's state. It is valid only when -90 <
                    // influence < 25: for example 24.9 passes, 25 is blocked and -90 is blocked.
                    float TargetInfluence = Item.State.Influence;

                    if (TargetInfluence >= 25)
                        InvalidityReasons.Add(AbilityUseResultType.CV_SpeakOnYourBehalf_YourInfluenceWithTargetIs25OrHigher);

                    if (TargetInfluence <= -90)
                        InvalidityReasons.Add(AbilityUseResultType.CV_SpeakOnYourBehalf_YourInfluenceWithTargetIsNegative90OrLower);
                }
                break;

            case ContractType.SootheWarlust:
                if (Item.Type == ParentNode.Owner.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item.State.GetNumberOfRacesIHaveMoreMilitaryThan() < 4)
                    InvalidityReasons.Add(AbilityUseResultType.CV_SootheWarlust_TargetHasBetterMilitaryThanFewerThanFourOtherRaces);

                break;

            case ContractType.BrokerTruce:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                // The target must be at war in at least one direction, either attacking someone or
                // being attacked.
                if (Item.State.GetIsAttackingAny() == false && Item.State.GetIsUnderAttack() == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // The turmoil check is repeated for the second race in
                // GetIsSecondRaceSelectionValidForDisplay.
                if (Item.State.RemainingMonthsOfBurlustTurmoil > 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_BrokerTruce_BurlustTurmoil);
                break;

            case ContractType.SmuggleInResistanceFighters:
                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // This case has no liveness check. The target only needs a pirate base of its race
                // somewhere in the world.
                if (World.Instance.GetHasPirateBaseOfRace(Item.Type) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_SmuggleInResistanceFighters_NoPirateBasesOfTargetRace);

                // The attitude gate applies only while the target still owns planets, so a race
                // with zero planets passes whatever its attitude. Attitude -75 passes, and -74 is
                // blocked.
                if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > -75)
                    InvalidityReasons.Add(AbilityUseResultType.CV_SmuggleInResistanceFighters_TargetAttitudeTowardsClientIsHigherThanNegative75);
                break;

            case ContractType.InciteResistance:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // Blocked only when both expatriate and refugee counts for the target race at this
                // node are zero or less. A positive value in either one is enough.
                if (ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Expatriate] <= 0 &&
                    ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Refugee] <= 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_InciteResistance_NoExpatriateOrRefugeePopulationOfTargetRaceHere);

                if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > -75)
                    InvalidityReasons.Add(AbilityUseResultType.CV_InciteResistance_TargetAttitudeTowardsClientIsHigherThanNegative75);
                break;

            case ContractType.PrisonBreak:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Prisoner] <= 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_PrisonBreak_NoPrisonerPopulationOfTargetRaceHere);

                // Same planet-owning exemption as above, but with a threshold of 0: an attitude of
                // exactly 0 passes, and any positive attitude blocks.
                if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_PrisonBreak_TargetAttitudeTowardsClientIsHigherThan0);

                break;

            case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);
                
                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetIsInSameAllianceAsClient);
                
                // Unlike the resistance cases, there is no exemption here for races with no
                // planets. Any attitude above -50 blocks, including for a planetless race.
                if (Item.State.GetAttitude(ParentNode.Owner.Type) > -50)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttackPlanetaryDefensiveArmadasWithHelp_TargetAttitudeTowardsClientIsHigherThanNegative50);
                
                break;

            case ContractType.AssistOrbitalBombardment:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);
                
                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AssistOrbitalBombardment_TargetIsInSameAllianceAsClient);
                
                // An honorable target is always refused for bombardment, whatever its attitude or
                // alliance.
                if (Item.IsHonorable)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AssistOrbitalBombardment_TargetIsHonorable);
                
                if (Item.State.GetAttitude(ParentNode.Owner.Type) > -25)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AssistOrbitalBombardment_TargetAttitudeTowardsClientIsHigherThanNegative25);
                
                break;

            case ContractType.SellPrisoners:
                // Eligibility comes from how many pilots of that race the home fleet holds, and
                // there is no liveness check. Peltian and Thoraxian prisoners are refused even
                // when held.
                if (World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[Item.Type] <= 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                switch (Item.Type)
                {
                    case RaceType.Peltian:
                    case RaceType.Thoraxian:
                        InvalidityReasons.Add(AbilityUseResultType.CV_SellPrisoners_TargetRaceCannotBeSold);
                        break;
                }
                break;

            case ContractType.AttitudeDispatch_Increase:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (ParentNode.Owner.Type == Item.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // Blocked only when both races are in alliances and those alliances differ. If
                // either side is unallied, the check passes.
                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && Item.State.CurrentAlliance != AllianceType.None
                    && ParentNode.Owner.State.CurrentAlliance != Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttitudeDispatch_Increase_TargetIsInDifferentAllianceThanClient);

                break;

            case ContractType.AttitudeDispatch_Decrease:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (ParentNode.Owner.Type == Item.Type)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                // The inverse of the increase rule: blocked when both share the same non-None
                // alliance.
                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttitudeDispatch_Decrease_TargetIsInSameAllianceAsClient);

                break;

            case ContractType.Skylaxian_DenounceRace:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
                    InvalidityReasons.Add(AbilityUseResultType.CV_MustBeFriendlyTowards_InSameAlliance);

                // Unlike most cases, this reads the owner's attitude toward the target rather than
                // the target's toward the owner. An attitude of exactly 0 passes both the denounce
                // check and the laud check below.
                if (ParentNode.Owner.State.GetAttitude(Item.Type) > 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttitudeMustBeNegative);
                
                break;

            case ContractType.Skylaxian_LaudRace:
                if (Item.State.GetIsStillAlive(captive: true) == false)
                    InvalidityReasons.Add(AbilityUseResultType.CV_RaceChoiceInvalidBecause_Dead);

                if (Item == ParentNode.Owner)
                    InvalidityReasons.Add(AbilityUseResultType.CV_UnspecifiedBlocking);

                if (ParentNode.Owner.State.GetAttitude(Item.Type) < 0)
                    InvalidityReasons.Add(AbilityUseResultType.CV_AttitudeMustBePositive);
                break;
        }

        return InvalidityReasons;
    }

    /// <summary>
    /// Returns false when no first race has been chosen yet, and for any dead or non-spacefaring
    /// race whatever the contract type. Only the three listed types add further rules, and every
    /// other type accepts any live spacefaring race.
    /// </summary>
    public bool GetIsSecondRaceSelectionValidForDisplay(MetaMapNode ParentNode, RaceTypeData Item, RaceTypeData FirstSelection)
    {
        if (FirstSelection == null)
            return false;

        if (Item.State.GetIsStillAlive(captive: true) == false || Item.State.IsSpacefaring == false)
            return false;

        switch (BaseType)
        {
            case ContractType.SubvertRelationsBetweenRaces:
                // The same race cannot fill both slots.
                if (Item == FirstSelection)
                    return false;

                if (Item.State.GetIsEligibleForBoarineSubvertRelations() == false)
                    return false;
                break;

            case ContractType.EncourageRelationsBetweenRaces:
                if (Item == FirstSelection)
                    return false;

                if (Item.State.GetIsEligibleForBoarineEncourageRelations() == false)
                    return false;
                break;

            case ContractType.BrokerTruce:
                if (Item == FirstSelection)
                    return false;

                if (Item.State.GetIsStillAlive(captive: true) == false)
                    return false;

                // The two chosen races must be at war with each other in at least one direction.
                // Being at war with some third race is not enough here.
                if (Item.State.GetIsAttacking(FirstSelection.State) == false && FirstSelection.State.GetIsAttacking(Item.State) == false)
                    return false;

                if (Item.State.RemainingMonthsOfBurlustTurmoil > 0)
                    return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// For vaccine contracts, a disease qualifies only if some tech prevents it and there is at
    /// least one infected planet whose owner race does not know that tech yet.
    /// </summary>
    public bool GetIsDiseaseSelectionValidForDisplay(MetaMapNode ParentNode, DiseaseTypeData Item)
    {
        // Only the vaccine contract type is checked, and every other type accepts any disease.
        switch (BaseType)
        {
            case ContractType.ReserarchAndDistributeVaccine:
            {
                if (Item.PreventedBy == TechType.None)
                    return false;

                bool foundIt = false;

                // The delegate only ever sets the flag to true. The result is therefore whether
                // any visited planet has this disease and an owner that has not researched the
                // preventing tech.
                World.Instance.DoForPlanets(
                    delegate (MetaMapNode Node)
                    {
                        if (Node.CurrentDisease == Item.Type && !Node.Owner.State.ResearchedTechs.Contains(Item.PreventedBy))
                            foundIt = true;
                    });

                if (foundIt == false)
                    return false;
            }
            break;
        }
        return true;
    }

    /// <summary>
    /// For the blackmail and hand-over contracts, the player must hold at least one of this
    /// evidence item. Its blackmail or judge kind must also fit the warlord slot: None is always
    /// refused, Any fits all three contracts, Prime fits only the primary contract, and NonPrime
    /// fits only the two non-prime ones.
    /// </summary>
    public bool GetIsEvidenceSelectionValidForDisplay(MetaMapNode ParentNode, EvidenceTypeData Item)
    {
        switch (BaseType)
        {
            case ContractType.Burlust_BlackmailPrimaryWarlord:
            case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
            case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
                if (World.Instance.PlayerEvidenceItems[Item.Type] <= 0)
                    return false;

                switch (Item.BlackmailType)
                {
                    case EvidenceBlackmailType.None:
                        return false;

                    case EvidenceBlackmailType.AnyWarlord:
                        break;

                    case EvidenceBlackmailType.PrimeWarlord:
                        // This compares Type, not the BaseType used by the outer switch.
                        if (Type != ContractType.Burlust_BlackmailPrimaryWarlord)
                            return false;
                        break;

                    case EvidenceBlackmailType.NonPrimeWarlord:
                        if (Type == ContractType.Burlust_BlackmailPrimaryWarlord)
                            return false;
                        break;
                }
                break;

            case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
            case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
            case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
                if (World.Instance.PlayerEvidenceItems[Item.Type] <= 0)
                    return false;

                // Same gating as the blackmail branch, using JudgeType against the hand-over
                // contract variants.
                switch (Item.JudgeType)
                {
                    case EvidenceJudgeType.None:
                        return false;

                    case EvidenceJudgeType.AnyWarlord:
                        break;

                    case EvidenceJudgeType.PrimeWarlord:
                        if (Type != ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord)
                            return false;
                        break;

                    case EvidenceJudgeType.NonPrimeWarlord:
                        if (Type == ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord)
                            return false;
                        break;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Buying places no limit on which bribe item is chosen. Selling requires the player to hold at
    /// least one of that item.
    /// </summary>
    public bool GetIsBribeItemSelectionValidForDisplay(MetaMapNode ParentNode, BribeTypeData Item)
    {
        switch (BaseType)
        {
            case ContractType.BuyBribeItem_Acutians:
            case ContractType.BuyBribeItem_Boarines:
            case ContractType.BuyBribeItem_Burlusts:
            case ContractType.BuyBribeItem_Evucks:
            case ContractType.BuyBribeItem_Peltians:
            case ContractType.BuyBribeItem_Thoraxians:
            case ContractType.BuyBribeItem_Skylaxians:
                break;

            case ContractType.SellBribeItem:
                if (World.Instance.PlayerBribeItems[Item.Type] <= 0)
                    return false;
                break;
        }

        return true;
    }

    /// <summary>
    /// Filters the quantity choices. For purchases and hires, the quantity times the unit price
    /// must not exceed current credit, and for sales the quantity must not exceed what is held. For
    /// example, HireSecurity with 12 units costs 12 * 200 = 2400, which is refused when credit is
    /// 2000.
    /// </summary>
    public bool GetIsNumberSelectionValidForDisplay(MetaMapNode ParentNode, int Item, RaceType RaceSelection, BribeType BribeSelection, PlanetRawResourceType ResourceSelection)
    {
        switch (BaseType)
        {
            case ContractType.BuyBribeItem_Acutians:
            case ContractType.BuyBribeItem_Boarines:
            case ContractType.BuyBribeItem_Burlusts:
            case ContractType.BuyBribeItem_Evucks:
            case ContractType.BuyBribeItem_Peltians:
            case ContractType.BuyBribeItem_Thoraxians:
            case ContractType.BuyBribeItem_Skylaxians:
                // The unit price comes from the selected bribe item's data, multiplied by the
                // quantity.
                if (Item * BribeSelection.GetData().BuyPrice > World.Instance.Credit)
                    return false;
                break;

            case ContractType.BuyHydralTech:
                if (Item * 5000 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.BuyHydralTech_Weapons:
                if (Item * 12000 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.BuyHydralTech_Offensive:
                if (Item * 9000 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.BuyHydralTech_Operations:
            case ContractType.BuyHydralTech_SpecialAbility:
                if (Item * 9000 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.HireSecurity_AtBlackMarket:
            case ContractType.HireSecurity_AtMyOutpost:
                if (Item * 200 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.HireScientists_AtBlackMarket:
            case ContractType.HireScientists_AtPlanet:
                if (Item * 500 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.HireConstructionWorkers_AtBlackMarket:
            case ContractType.HireConstructionWorkers_AtPlanet:
                if (Item * 300 > World.Instance.Credit)
                    return false;
                break;

            case ContractType.SellBribeItem:
                // Until a bribe item is chosen, every quantity passes. The same rule holds for the
                // resource and prisoner cases below when their selection is None.
                if (BribeSelection == BribeType.None)
                    break;

                if (World.Instance.PlayerBribeItems[BribeSelection] < Item)
                    return false;
                break;

            case ContractType.GiftRawResources:
            case ContractType.SellRawResources:
                if (ResourceSelection == PlanetRawResourceType.None)
                    break;

                if (World.Instance.PlayerResourceCargo[ResourceSelection] < Item)
                    return false;
                break;

            case ContractType.SellPrisoners:
                if (RaceSelection == RaceType.None)
                    break;

                if (World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[RaceSelection] < Item)
                    return false;
                break;

            case ContractType.Skylaxian_PrisonerExchange:
            case ContractType.Skylaxian_ReleasePrisoners:
                // Counts held pilots of the node owner's race, not of RaceSelection.
                if (World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[ParentNode.Owner.Type] < Item)
                    return false;
                break;

            // These contract types are listed but add no restriction, so they behave like unlisted
            // types and accept any number.
            case ContractType.LaunchPlanetcrackerAtPlanet:
                break;
            case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                break;
            case ContractType.DestroySpyProbes:
                break;
            case ContractType.AttackSmugglers:
                break;
            case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                break;
            case ContractType.CooperativeResearchTechnology:
                break;
            case ContractType.CooperativeSpaceOutpostDevelopment:
                break;
            case ContractType.PropertyDevelopment_NotPlayerOwned:
                break;
            case ContractType.HarvestSpaceJunk_NotPlayerOwned:
                break;
            case ContractType.ExpandUsableLandArea_NotPlayerOwned:
                break;
            case ContractType.AssistWithArmadaConstruction:
                break;
            case ContractType.TacticalSupportForResistanceFighters:
                break;
            case ContractType.Peltian_PrisonerExchange:
                break;
        }
        return true;
    }

    public bool GetIsPilotTypeSelectionValidForDisplay(MetaMapNode ParentNode, PilotType Item)
    {
        // Accepts every pilot type for every contract.
        return true;
    }

    public bool GetIsIndustrySelectionValidForDisplay(MetaMapNode ParentNode, AcutianIndustryType Item)
    {
        // The only listed case adds no check, so every industry is accepted.
        switch (BaseType)
        {
            case ContractType.HelpConstructAcutianIndustrialBuilding:
                break;
        }

        return true;
    }

    public bool GetIsPartySelectionValidForDisplay(MetaMapNode ParentNode, AndorPartyType Item)
    {
        switch (BaseType)
        {
            case ContractType.MakeImpassionedSpeechForParty:
            case ContractType.MakeConvincingArgumentsAgainstParty:
                // A party is offered only when it holds a positive count in the Andor parliament.
                if (World.Instance.AndorParliament[Item] <= 0)
                    return false;
        
                break;
        }
        
        return true;
    }

    /// <summary>
    /// Leverage cost for this contract at a node. A null node or a node with no owner returns the
    /// fixed value 10000016 without computing anything. Otherwise the base cost is multiplied by
    /// each enabled multiplier from the owner's race state, raised to LeverageCostMinimum if it
    /// falls below it, and rounded up. For example, a base of 20 times an influence multiplier of
    /// 0.5 times a wellbeing multiplier of 1.13 gives 11.3, which becomes 12 when the minimum is 8.
    /// </summary>
    public int GetCostInLeverage(MetaMapNode Node, RaceType ClientRace, RaceType RaceToAnger)
    {
        if (Node == null || Node.Owner == null)
            return 10000016;

        float FinalCost = CostInLeverage;

        RaceState State = Node.Owner.State;

        if (UsesInfluenceMultiplier)
            FinalCost *= State.GetInfluenceMultiplier();

        if (UsesBadInfluenceMultiplier)
            FinalCost *= State.GetBadInfluenceMultiplier();

        // UsesHappyAgainstRaceMultiplier is a number rather than a flag. It is passed on to the
        // multiplier call, and when RaceToAnger is None this step is skipped even though it is
        // enabled.
        if (UsesHappyAgainstRaceMultiplier > 0)
        {
            if (RaceToAnger != RaceType.None)
                FinalCost *= Node.Owner.State.GetHappyMultiplierAgainstRace(RaceToAnger, UsesHappyAgainstRaceMultiplier);
        }

        if (UsesMadAgainstRaceMultiplier > 0)
        {
            // Likewise, the mad multiplier is skipped when no client race is given.
            if (ClientRace != RaceType.None)
                FinalCost *= Node.Owner.State.GetMadMultiplierAgainstRace(ClientRace, UsesMadAgainstRaceMultiplier);
        }

        if (UsesRacialWellbeingMulitplier)
            FinalCost *= Node.Owner.State.GetRacialWellbeingMultiplier();

        // The clamp happens before rounding, so a minimum of 7.5 would still come out as 8.
        if (FinalCost < LeverageCostMinimum)
            FinalCost = LeverageCostMinimum;

        return Mathf.CeilToInt(FinalCost);
    }

    public bool GetShouldInvalidatingReasonPreventDisplayAtAll(AbilityUseResultType InvalidatingReason)
    {
        string ignore;
        // Forwards false and discards the out string, for callers that only need the yes-or-no
        // answer.
        return GetShouldInvalidatingReasonPreventDisplayAtAll(InvalidatingReason, false, out ignore);
    }
}
