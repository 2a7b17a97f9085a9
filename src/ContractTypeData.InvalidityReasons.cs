/*
 * Turns a list of reason codes, each saying why a contract cannot be used, into numbered lines of
 * player-facing text. For each code it gets a localized template from
 * GetShouldInvalidatingReasonPreventDisplayAtAll and drops the code when the template is empty.
 * Otherwise it fills the template's placeholders with live values, taken from the parent node's
 * owning race, the world, tech data, or this contract's own thresholds and cost tables, and
 * appends the result to the character buffer. The rest of the file holds static registries of
 * contract types and a comparison that orders them by SortAndDisplay and then by Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A single data structure that describes data on a given type
/// </summary>
public partial class ContractTypeData
{
    #region Type Properties and Methods
    /// <summary>
    /// Registry with one slot per ContractType value, indexed by the enum's integer value; its size
    /// comes from ContractType.Length.
    /// </summary>
    public static ContractTypeData[] Lookup = new ContractTypeData[(int)ContractType.Length];
    public static List<ContractTypeData> Sorted = new List<ContractTypeData>();
    private static bool HasInitialized = false;

    private readonly static List<AbilityUseResultType> tempStatic_WhyThisIsInvalidList = new List<AbilityUseResultType>();
    /// <summary>
    /// Appends an optional red header and then one line per displayable reason. Most branches read
    /// ParentNode.Owner.State, so ParentNode and its Owner must be non-null for those reasons. The
    /// method only reads invalidityReasons and never changes it. RelatedTechType, RelatedNodeType,
    /// RelatedBuildingType and RelatedFirstRaceType are used only by the reasons that need them.
    /// </summary>
    public void WriteInvalidityReasonsToBuffer(MetaMapNode ParentNode, MetaMapNodeType RelatedNodeType, NodeBuildingType RelatedBuildingType,
        TechType RelatedTechType, RaceType RelatedFirstRaceType, 
        ZenmevelCharacterBuffer buffer, ContractCategory InterfaceCategoryIfAny, int InfluenceRequired, List<AbilityUseResultType> invalidityReasons, bool SuppressHeader = false)
    {
        // A caller that has already written its own header, or is adding to an earlier list, can
        // pass SuppressHeader to skip the blank-line separator and the header.
        if ( !SuppressHeader )
        {
            // The two newlines are added only when the buffer already holds text, so a header
            // written into an empty buffer starts at the top without leading blank lines.
            if ( !buffer.GetIsEmpty() )
                buffer.Add("\n\n");
            // The color tags turn the header red and then switch back to white for the text after
            // it.
            buffer.Add("[#ff3d3d]").Add(Language.Current.GetValue("InvalidityReasonsHeader")).Add("[#ffffff]");
        }

        // These two flags let each kind of missing-prerequisite reason be written at most once. A
        // later duplicate of the same code hits the continue inside its case and produces no
        // output at all.
        bool requiredAlreadyAdded = false;
        bool planetaryRequiredAlreadyAdded = false;
        for (int i = 0; i < invalidityReasons.Count; i++)
        {
            AbilityUseResultType abilityUseResultType = invalidityReasons[i];
            string text;
            // The bool this call returns is ignored; only the template passed back through text is
            // used here.
            this.GetShouldInvalidatingReasonPreventDisplayAtAll(abilityUseResultType, true, out text);
            // An empty template means the reason is not shown. The loop index still advances, so
            // the numbers on the lines that are shown can have gaps, e.g. 1, 3, 4.
            if (!(text == ""))
            {
                switch (abilityUseResultType)
                {
                    case AbilityUseResultType.CV_TechMissingPrerequisite_Race:
                        {
                            // Inside this switch, continue moves on to the next reason in the for
                            // loop. It skips the buffer write below, so a duplicate leaves no
                            // numbered line.
                            if (requiredAlreadyAdded)
                                continue;
                            requiredAlreadyAdded = true;
                            string str = "";
                            // Builds a comma-separated list of prerequisite tech names that the
                            // owning race has not researched. For example, prerequisites A, B and
                            // C with B researched give "A, C". If every prerequisite has been
                            // researched, an empty string goes into the placeholder.
                            for (int j = 0; j < TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites.Count; j++)
                            {
                                if (!ParentNode.Owner.State.ResearchedTechs.Contains(TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites[j]))
                                {
                                    if (str != "")
                                        str += ", ";
                                    str += TechTypeExtensionMethods.GetData(TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites[j]).Name;
                                }
                            }
                            text = string.Format(text, str);
                        }
                        break;
                    // Same list-building as the race case, but each prerequisite is checked
                    // against World.Instance.PlayerTechs instead of the owner race's
                    // ResearchedTechs.
                    case AbilityUseResultType.CV_TechMissingPrerequisite_Player:
                        {
                            if (planetaryRequiredAlreadyAdded)
                                continue;
                            planetaryRequiredAlreadyAdded = true;
                            string str = "";
                            for (int j = 0; j < TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites.Count; j++)
                            {
                                // Membership is tested against the world-level player tech
                                // collection, so the owner race's own research has no effect on
                                // this list.
                                if (!World.Instance.PlayerTechs.Contains(TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites[j]))
                                {
                                    if (str != "")
                                        str += ", ";
                                    str += TechTypeExtensionMethods.GetData(TechTypeExtensionMethods.GetData(RelatedTechType).AllPrerequisites[j]).Name;
                                }
                            }
                            text = string.Format(text, str);
                        }
                        break;
                    // The three influence variants share one argument, the owner's current
                    // influence as {0}; any threshold they show must already be part of their
                    // templates.
                    case AbilityUseResultType.CV_InsufficientInfluence_0:
                    case AbilityUseResultType.CV_InsufficientInfluence_90:
                    case AbilityUseResultType.CV_InsufficientInfluence_Negative25:
                        {
                            text = string.Format(text, ParentNode.Owner.State.Influence);
                        }
                        break;
                    case AbilityUseResultType.CV_InsufficientInfluence_General:
                        {
                            // {0} is the influence the caller says is required and {1} is the
                            // owner's current influence.
                            text = string.Format(text, InfluenceRequired, ParentNode.Owner.State.Influence);
                        }
                        break;
                    case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Race:
                        {
                            // {0} is the tech's RequiredPreviousTechCount and {1} is how many
                            // techs the owner race has researched.
                            text = string.Format(text, TechTypeExtensionMethods.GetData(RelatedTechType).RequiredPreviousTechCount, ParentNode.Owner.State.ResearchedTechs.Count);
                        }
                        break;
                    case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Player:
                        {
                            // The player variant counts World.Instance.PlayerTechs instead of the
                            // race's researched techs.
                            text = string.Format(text, TechTypeExtensionMethods.GetData(RelatedTechType).RequiredPreviousTechCount, World.Instance.PlayerTechs.Count);
                        }
                        break;
                    case AbilityUseResultType.CV_InsufficientSpaceJunk:
                        {
                            // {0} is the space junk built up at the parent node.
                            text = string.Format(text, ParentNode.SpaceJunkBuildup);
                        }
                        break;
                    case AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice:
                    case AbilityUseResultType.CV_InsufficientCentralPlayerResourceForThatChoice:
                        // The cost data comes from the node type for the two outpost contracts and
                        // from the building type for the two property contracts. For any other
                        // BaseType, text stays as the raw template.
                        switch (BaseType)
                        {
                            case ContractType.CooperativeSpaceOutpostDevelopment:
                            case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                                // {0} is the resource count needed for paid construction, {1} is
                                // the localized name of that resource, and {2} is how much of it
                                // the parent node has stored.
                                text = string.Format(text, MetaMapNodeTypeExtensionMethods.GetData(RelatedNodeType).ResourceCountRequiredForPaidConstruction_Player, 
                                    PlanetRawResourceTypeExtensionMethods.GetData(MetaMapNodeTypeExtensionMethods.GetData(RelatedNodeType).ResourceTypeRequiredForPaidConstruction).Name, 
                                    ParentNode.GetStoredResourceAmount(MetaMapNodeTypeExtensionMethods.GetData(RelatedNodeType).ResourceTypeRequiredForPaidConstruction));
                                break;
                            case ContractType.PropertyDevelopment_NotPlayerOwned:
                            case ContractType.PropertyDevelopment_PlayerOwned:
                                // Same three arguments as the outpost case, read from the related
                                // building type's data instead of the node type's.
                                text = string.Format(text, NodeBuildingTypeExtensionMethods.GetData(RelatedBuildingType).ResourceCountRequiredForPaidConstruction_Player,
                                    PlanetRawResourceTypeExtensionMethods.GetData(NodeBuildingTypeExtensionMethods.GetData(RelatedBuildingType).ResourceTypeRequiredForPaidConstruction).Name,
                                    ParentNode.GetStoredResourceAmount(NodeBuildingTypeExtensionMethods.GetData(RelatedBuildingType).ResourceTypeRequiredForPaidConstruction));
                                break;
                        }
                        break;
                    case AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationInvitation:
                        {
                            // {0} is the owner race's attitude toward the related race, the
                            // owner's side of the relationship.
                            text = string.Format(text, ParentNode.Owner.State.GetAttitude( RelatedFirstRaceType) );
                        }
                        break;
                    case AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationInvitation:
                        {
                            // {0} is the reverse direction: the related race's attitude toward the
                            // owner's race type.
                            text = string.Format(text, RaceTypeExtensionMethods.GetData(RelatedFirstRaceType).State.GetAttitude(ParentNode.Owner.Type));
                        }
                        break;
                    case AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationCreation:
                        {
                            text = string.Format(text, ParentNode.Owner.State.GetAttitude(RelatedFirstRaceType));
                        }
                        break;
                    case AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationCreation:
                        {
                            text = string.Format(text, RaceTypeExtensionMethods.GetData(RelatedFirstRaceType).State.GetAttitude(ParentNode.Owner.Type));
                        }
                        break;
                    case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Base:
                    case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation:
                    case AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug:
                        {
                            // {0} is the owner race's average attitude toward the federation's
                            // races; all three variants share this argument.
                            text = string.Format(text, ParentNode.Owner.State.GetAverageAttitudeTowardFederationRaces());
                        }
                        break;
                    case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Base:
                    case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation:
                    case AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug:
                        {
                            // {0} is the average attitude of the federation's races toward the
                            // owner, the reverse of the case above.
                            text = string.Format(text, ParentNode.Owner.State.GetAverageAttitudeFromFederationRaces());
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Economic:
                        {
                            // {0} is this contract's maximum for the Economic bar and {1} is the
                            // lowest Economic value on any of the owner's planets. "#,##0.0" gives
                            // one decimal with thousands separators, so 1234.56 shows as
                            // "1,234.6".
                            text = string.Format(text, RequiresPlanetWithAtMost_RCI_Economic, ParentNode.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Economic, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Environmental:
                        {
                            text = string.Format(text, RequiresPlanetWithAtMost_RCI_Environmental, ParentNode.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Environmental, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Medical:
                        {
                            text = string.Format(text, RequiresPlanetWithAtMost_RCI_Medical, ParentNode.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Medical, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_PublicOrder:
                        {
                            text = string.Format(text, RequiresPlanetWithAtMost_RCI_PublicOrder, ParentNode.Owner.State.GetLowestOfAnyPlanet(RCIBarType.PublicOrder, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Economic:
                        {
                            // The "at least" variants compare with the parent node's own RCI
                            // value, not the lowest across the owner's planets. {0} is the
                            // contract's minimum and {1} is this planet's value.
                            text = string.Format(text, RequiresThisPlanetAtLeast_RCI_Economic, ParentNode.GetRCIImpact(RCIBarType.Economic, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Environmental:
                        {
                            text = string.Format(text, RequiresThisPlanetAtLeast_RCI_Environmental, ParentNode.GetRCIImpact(RCIBarType.Environmental, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Medical:
                        {
                            text = string.Format(text, RequiresThisPlanetAtLeast_RCI_Medical, ParentNode.GetRCIImpact(RCIBarType.Medical, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_PublicOrder:
                        {
                            text = string.Format(text, RequiresThisPlanetAtLeast_RCI_PublicOrder, ParentNode.GetRCIImpact(RCIBarType.PublicOrder, RCIImpact.DisplayOnly_LiteralValue).ToString("#,##0.0"));
                        }
                        break;
                    case AbilityUseResultType.CV_Action_RequiredRaceStatus:
                        // The localization key is "RaceState_" followed by the enum name of the
                        // owner's current state.
                        text = string.Format(text, Language.Current.GetValue("RaceState_" + ParentNode.Owner.State.CurrentState));
                        break;
                    case AbilityUseResultType.CV_InsufficientFederationPoints:
                        {
                            // {0} is the federation points the owner race has now.
                            text = string.Format(text, ParentNode.Owner.State.CurrentFederationPoints);
                        }
                        break;
                    case AbilityUseResultType.CV_CannotDuelDuringTurmoil:
                        {
                            // "0.#" drops a trailing zero, so 3.0 remaining months shows as "3"
                            // and 1.5 shows as "1.5".
                            text = string.Format(text, ParentNode.Owner.State.RemainingMonthsOfBurlustTurmoil.ToString("0.#"));
                        }
                        break;
                    case AbilityUseResultType.CV_CannotStopAttackingDuringTurmoil:
                        {
                            // When the node has no warlord for this contract's Category, the name
                            // placeholder gets an empty string instead of failing.
                            string warlordName = "";
                            Alien warlord = ParentNode.GetWarlordForCategory(this.Category);
                            if (warlord != null)
                                warlordName = warlord.Name;
                            text = string.Format(text, warlordName, ParentNode.Owner.State.RemainingMonthsOfBurlustTurmoil.ToString("0.#"));
                        }
                        break;
                    case AbilityUseResultType.CV_MustHaveArmadaPower10xLargerThanAnyOtherRace:
                        {
                            // Finds the race other than the owner with the highest total effective
                            // armada power. Only a strictly greater power replaces the leader, so
                            // on a tie the first race visited wins. If no other race has power
                            // above zero, the race stays None and the highest power stays 0.
                            int highestEffectivePower = 0;
                            RaceType highestEffectivePowerRace = RaceType.None;
                            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
                            {
                                // The owner's own state is skipped by comparing the state objects
                                // directly, so the owner is never measured against itself.
                                if (ParentNode.Owner.State == race)
                                    return;
                                int power = race.GetTotalEffectiveArmadaPower();
                                if (power > highestEffectivePower)
                                {
                                    highestEffectivePower = power;
                                    highestEffectivePowerRace = race.TypeData.Type;
                                }
                            });
                            // Both values are cast to float so the ratio is not cut down by
                            // integer division. For example, 2500 / 1000 gives 2.5, shown by
                            // "0.###" as "2.5".
                            float powerRatio = (float)ParentNode.Owner.State.GetTotalEffectiveArmadaPower() / (float)highestEffectivePower;
                            // {0} is the plural name of the strongest other race and {1} is the
                            // owner's power as a multiple of that race's power.
                            text = string.Format(text, RaceTypeExtensionMethods.GetData(highestEffectivePowerRace).NamePlural, powerRatio.ToString("0.###"));
                        }
                        break;
                    case AbilityUseResultType.CV_MustHaveArmadaPowerOfAtLeast10000:
                        {
                            // {0} is the owner's total effective armada power with thousands
                            // separators, e.g. 12345 shows as "12,345".
                            text = string.Format(text, ParentNode.Owner.State.GetTotalEffectiveArmadaPower().ToString("#,##0"));
                        }
                        break;
                    case AbilityUseResultType.CV_WrongAndorPoliticalParty:
                        {
                            // The required party comes from the interface category first. When
                            // that gives None, it falls back to the first entry of this contract's
                            // RequiredParties. {0} is the party now ruling and {1} is the party
                            // required.
                            AndorPartyType partyForCategory = World.Instance.GetRequiredAndorRulingPartyForContractCategory(InterfaceCategoryIfAny);
                            if (partyForCategory == AndorPartyType.None && this.RequiredParties.Count > 0)
                                partyForCategory = this.RequiredParties[0];
                            text = string.Format(text, Language.Current.GetValue("AndorPartyType_" + World.Instance.AndorRulingParty), Language.Current.GetValue("AndorPartyType_" + partyForCategory));
                        }
                        break;
                    case AbilityUseResultType.CV_NoBoarineRegentWithSuitablePriority:
                        {
                            // Collects the priorities that qualify and joins their localized names
                            // into a phrase for {0}.
                            string priorityList = "";
                            List<BoarineRegentPriority> OkOnes = new List<BoarineRegentPriority>();
                            // This loop depends on the enum values from Defense up to Length
                            // being contiguous. A priority counts as suitable when its credit-cost
                            // change is non-zero.
                            for (BoarineRegentPriority brp = BoarineRegentPriority.Defense; brp < BoarineRegentPriority.Length; brp++)
                            {
                                if (this.CreditCostChangesWithBoarinePriority[brp] == 0)
                                    continue;
                                OkOnes.Add(brp);
                            }
                            // The join yields "A", "A or B", or "A, B, or C". With two items,
                            // index 1 is last and not above 1, so " or " is added. With three,
                            // index 1 adds ", " and index 2 adds ", or ".
                            for (int index = 0; index < OkOnes.Count; index++)
                            {
                                if (index > 0)
                                {
                                    if (index == OkOnes.Count - 1)
                                    {
                                        if (index > 1)
                                            priorityList += ", ";
                                        else
                                            priorityList += " ";
                                        priorityList += Language.Current.GetValue("or") + " ";
                                    }
                                    else
                                    {
                                        priorityList += ", ";
                                    }
                                }
                                // Each name is looked up under "BoarineRegentPriority_" plus the
                                // enum name.
                                priorityList += Language.Current.GetValue("BoarineRegentPriority_" + OkOnes[index]);
                            }
                            text = string.Format(text, priorityList);
                        }
                        break;
                    case AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet:
                        {
                            // Builds the industry phrase for {0} with the same joining rules as
                            // the Boarine priority list above.
                            string industryList = "";
                            List<AcutianIndustryType> OkOnes = new List<AcutianIndustryType>();
                            // This loop assumes the enum values from Transportation up to
                            // Length are contiguous. An industry qualifies when its
                            // base credit cost is non-zero.
                            for (AcutianIndustryType industry = AcutianIndustryType.Transportation; industry < AcutianIndustryType.Length; industry++)
                            {
                                if (this.AcutianBaseCreditCosts[industry] == 0)
                                    continue;
                                OkOnes.Add(industry);
                            }
                            // Traced with one qualifying industry, only its name is written; with
                            // none, industryList stays empty.
                            for (int index = 0; index < OkOnes.Count; index++)
                            {
                                if (index > 0)
                                {
                                    if (index == OkOnes.Count - 1)
                                    {
                                        if (index > 1)
                                            industryList += ", ";
                                        else
                                            industryList += " ";
                                        industryList += Language.Current.GetValue("or") + " ";
                                    }
                                    else
                                    {
                                        industryList += ", ";
                                    }
                                }
                                // Each name is looked up under "AcutianIndustryType_" plus the
                                // enum name.
                                industryList += Language.Current.GetValue("AcutianIndustryType_" + OkOnes[index]);
                            }
                            text = string.Format(text, industryList);
                        }
                        break;
                }
                // The number is the reason's position in invalidityReasons plus one, so it is not
                // a running count of the lines shown.
                buffer.Add("\n[#999999]").Add((i+1).ToString()).Add(".[#ffffff] ").Add(text);//If anything is shown here, it had better be generic enough to show for each race
                // Only when developer mode and debug output are both on, the raw enum name is
                // added in parentheses to show which code produced the line.
                if ( Game.Instance.IsDeveloperMode && Game.Instance.DebugOutputOn )
                    buffer.Add(" (").Add(invalidityReasons[i].ToString()).Add(")");
            }
        }
    }
    #endregion

    #region Static Methods

    /// <summary>
    /// Orders contract types by SortAndDisplay first and uses Name only to break ties. It returns
    /// negative, zero or positive as CompareTo does, and string.CompareTo compares names using the
    /// current culture.
    /// </summary>
    private static int CompareForSorting(ContractTypeData s1, ContractTypeData s2)
    {
        int i = s1.SortAndDisplay.CompareTo(s2.SortAndDisplay);
        if ( i != 0 ) return i;

        i = s1.Name.CompareTo(s2.Name);
        return i;
    }
    private static List<AbilityUseResultType> tempStatic_GetIsSelectionValidForExecution = new List<AbilityUseResultType>();
    private readonly static List<AbilityUseResultType> tempStatic_InvalidityReasons_FirstRelatedRace = new List<AbilityUseResultType>();

    #endregion
}
