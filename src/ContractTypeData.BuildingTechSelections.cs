/*
 * Decides, for each contract type, which techs, buildings, outpost node types, raw resources and
 * target planets a player may pick, and how each option is labeled in a dropdown. The display
 * checks hide options outright. The execution checks instead return result codes that explain why
 * a visible choice cannot be carried out yet. All three execution checks hand back the same list
 * object from tempStatic_GetIsSelectionValidForExecution and clear it on entry, so a caller must
 * read or copy one result before making the next execution check. Contract types that dispatch
 * workers or scientists get a duration suffix on their labels and, in some cases, a 60-unit
 * duration limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class ContractTypeData
{
    /// <summary>
    /// Returns the smallest positive bribe-discounted credit cost among the planet's Acutian CEOs,
    /// despite the variable name maxCost. It returns 0 when the planet has no CEOs or every CEO's
    /// industry has a base cost of zero or less. For example, CEOs costing 750 and 900 after
    /// discount yield 750.
    /// </summary>
    public int GetEffectiveCreditCostForAcutian( MetaMapNode Planet)
    {
        int maxCost = 0;
        for ( int i = 0; i < Planet.AcutianCEOs.Count; i++ )
        {
            Alien ceo = Planet.AcutianCEOs[i];
            // The base cost is looked up by the CEO's industry, so CEOs in the same industry start
            // from the same cost and differ only by their bribe points.
            int cost = this.AcutianBaseCreditCosts[ceo.AcutianCEOIndustry];
            if ( cost <= 0 )
                continue;

            // Each 20 bribe points remove one percent of the cost, with rounding. For example, a
            // base of 1000 with 500 bribe points loses RoundToInt(1000 * 0.25) = 250, leaving 750.
            cost -= Mathf.RoundToInt( cost * ( ( ceo.BribePoints / 2000.0f ) ) );

            // A later CEO replaces the stored value only if it is strictly cheaper, or if nothing
            // has been stored yet. Equal costs keep the first one found.
            if ( maxCost > 0 && maxCost <= cost )
                continue;

            maxCost = cost;
        }

        return maxCost;
    }
    /// <summary>
    /// Builds the dropdown label for a tech choice. The label is the plain name unless the contract
    /// type adds a prerequisite note or a dispatch-duration suffix.
    /// </summary>
    public string GetDropdownStringForTechSelection( MetaMapNode ParentNode, TechTypeData Item )
    {
        int numPrereqsMissing;
        List<TechType> prereqs;

        switch ( this.BaseType )
        {
            case ContractType.RaidPlanetForTechnology:
                // Raids mark techs whose prerequisites the player lacks, but they still list them.
                // Execution is blocked separately by CV_TechMissingPrerequisite_Player in
                // GetIsTechSelectionValidForExecution.
                if ( !Item.GetDoesPlayerHavePrerequisites() )
                    return Item.Name + " " + Language.Current.GetValue( "PrerequisitesNotMet" );
                break;
            case ContractType.GiftTechnology:
                // The prerequisites are measured against the planet owner's race state, because a
                // gift lands on that race and not on the player.
                prereqs = Item.GetAllPrereqsNeededBy( ParentNode.Owner.State, out numPrereqsMissing );
                if ( prereqs.Count > 0 || numPrereqsMissing > 0 )
                    return Item.Name + " " + string.Format( Language.Current.GetValue( "PlusPrereqs" ), Math.Max( prereqs.Count, numPrereqsMissing ) );
                break;
            case ContractType.PersonalResearchTechnology_BlackMarket:
            case ContractType.PersonalResearchTechnology_AtMyPlanet:
            case ContractType.CooperativeResearchTechnology:
            case ContractType.LearnTechnologyFromRace:
                // The duration depends on the owner race and on the node's type, so the same tech
                // can show different times on different planets.
                float dispatchDuration = Item.GetExpectedTechDispatchDurationWithScientists( ParentNode.Owner.Type, ParentNode.TypeData.Type );

                // The "0.##" format shows at most two decimals and drops trailing zeros: 3.456
                // becomes "3.46" and 4.0 becomes "4".
                return Item.Name + string.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), dispatchDuration.ToString( "0.##" ) );
        }

        return Item.Name;
    }
    /// <summary>
    /// Labels outpost node types. Cooperative development passes false to the duration estimate and
    /// the personal variants pass true, so the two can show different times for the same outpost.
    /// </summary>
    public string GetDropdownStringForNodeTypeSelection( MetaMapNode ParentNode, MetaMapNodeTypeData Item )
    {
        switch ( this.BaseType )
        {
            case ContractType.CooperativeSpaceOutpostDevelopment:
                float dispatchDurationPublic = Item.GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, false );
                // The name itself is run through string.Format with an empty argument, so any {0}
                // placeholder in it is removed before the suffix is appended.
                return string.Format( Item.Name, "" ) + string.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), dispatchDurationPublic.ToString( "0.##" ) );
            case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
            case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                float dispatchDuration = Item.GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, true );
                return string.Format( Item.Name, "" ) + string.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), dispatchDuration.ToString( "0.##" ) );
        }

        return Item.Name;
    }
    /// <summary>
    /// Prefixes the localized sort-group label ("BuildingSortGroup_" plus the group) and the
    /// caller's color prefix. Only property development contracts add the duration suffix.
    /// </summary>
    public string GetDropdownStringForBuildingSelection( string colorPrefix, MetaMapNode ParentNode, NodeBuildingTypeData Item )
    {
        switch ( this.BaseType )
        {
            case ContractType.PropertyDevelopment_NotPlayerOwned:
            case ContractType.PropertyDevelopment_PlayerOwned:
                float dispatchDuration = Item.GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode );
                return Language.Current.GetValue( "BuildingSortGroup_" + Item.SortGroup ) + colorPrefix + Item.Name + string.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), dispatchDuration.ToString( "0.##" ) );
        }

        return Language.Current.GetValue( "BuildingSortGroup_" + Item.SortGroup ) + colorPrefix + Item.Name;
    }
    /// <summary>
    /// Filters which buildings appear at all. A building hidden here is never offered, whatever the
    /// execution checks would say.
    /// </summary>
    public bool GetIsBuildingTypeSelectionValidForDisplay( MetaMapNode ParentNode, NodeBuildingTypeData Item )
    {
        switch ( this.BaseType )
        {
            case ContractType.HireSaboteurs:
                // Saboteurs can only target a building type that already has at least one instance
                // on this node.
                if ( ParentNode.Buildings[Item.Type] <= 0 )
                    return false;
                if ( !Item.CanBeSabotaged )
                    return false;
                break;
            case ContractType.PropertyDevelopment_NotPlayerOwned:
            case ContractType.PropertyDevelopment_PlayerOwned:
                if ( Item.NotEligibleForPlayerInitiatedPaidConstruction )
                    return false;
                if ( !Item.GetIsValidFor( ParentNode, false, false ) )
                    return false;
                // The attitude table is indexed by the owner's race as an int. A building that
                // would lower the owner race's monthly attitude is hidden rather than offered with
                // a warning.
                if ( Item.AttitudeChangesMonthlyForNonOwnerRaces[(int)ParentNode.Owner.Type] < 0 )
                    return false;
                break;
        }

        return true;
    }
    /// <summary>
    /// Returns an empty list when the choice can be executed. Several reasons can be added at once,
    /// so a project can be both unaffordable and too long.
    /// </summary>
    public List<AbilityUseResultType> GetIsBuildingTypeSelectionValidForExecution( MetaMapNode ParentNode, NodeBuildingTypeData Item )
    {
        List<AbilityUseResultType> toReturn = tempStatic_GetIsSelectionValidForExecution;
        toReturn.Clear();
        switch ( this.BaseType )
        {
            case ContractType.PropertyDevelopment_NotPlayerOwned:
                // The resource check is skipped once the node has partial construction progress
                // for this building type. Only a fresh start needs the stored planet resource.
                if ( ParentNode.PartialConstructionDispatchProgress[Item.Type] <= 0 && ParentNode.GetStoredResourceAmount( Item.ResourceTypeRequiredForPaidConstruction ) < Item.ResourceCountRequiredForPaidConstruction_Player )
                    toReturn.Add( AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice );
                float dispatchDuration = Item.GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode );
                // The limit is strict: an estimate of exactly 60 passes and 60.01 fails. Only the
                // NotPlayerOwned variant has this cap.
                if ( dispatchDuration > 60 )
                    toReturn.Add( AbilityUseResultType.CV_ProjectTooLong );
                break;
            case ContractType.PropertyDevelopment_PlayerOwned:
                // The same node-level stock is checked as in the case above, but it reports the
                // central-player code, so the UI can word the shortfall differently.
                if ( ParentNode.PartialConstructionDispatchProgress[Item.Type] <= 0 && ParentNode.GetStoredResourceAmount( Item.ResourceTypeRequiredForPaidConstruction ) < Item.ResourceCountRequiredForPaidConstruction_Player )
                    toReturn.Add( AbilityUseResultType.CV_InsufficientCentralPlayerResourceForThatChoice );
                break;
        }

        return toReturn;
    }
    /// <summary>
    /// Returns the reasons a tech choice cannot be executed. The research-kind flag passed on
    /// decides which rules the tech data applies for each contract type.
    /// </summary>
    public List<AbilityUseResultType> GetIsTechSelectionValidForExecution( MetaMapNode ParentNode, TechTypeData Item )
    {
        List<AbilityUseResultType> toReturn = tempStatic_GetIsSelectionValidForExecution;
        toReturn.Clear();
        switch ( this.BaseType )
        {
            case ContractType.RaidPlanetForTechnology:
                if ( !Item.GetDoesPlayerHavePrerequisites() )
                    toReturn.Add(AbilityUseResultType.CV_TechMissingPrerequisite_Player);
                break;
            case ContractType.PersonalResearchTechnology_BlackMarket:
            case ContractType.PersonalResearchTechnology_AtMyPlanet:
                toReturn.AddRange( Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.PlayerAlone ) );
                break;
            case ContractType.CooperativeResearchTechnology:
                toReturn.AddRange( Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.RaceAndPlayer ) );
                float dispatchDuration = Item.GetExpectedTechDispatchDurationWithScientists( ParentNode.Owner.Type, ParentNode.TypeData.Type );
                if ( dispatchDuration > 60 )
                    toReturn.Add( AbilityUseResultType.CV_ProjectTooLong );
                break;
            case ContractType.LearnTechnologyFromRace:
                toReturn.AddRange( Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.PlayerLearningFromRace ) );
                break;
            case ContractType.GiftTechnology:
                // Gifts add no execution reasons here, since eligibility is fully handled by the
                // display filter through GetCanPlayerGift.
                break;
        }

        return toReturn;
    }
    /// <summary>
    /// RelatedFirstRace is only consulted for tech sharing. When it is RaceType.None, the sharing
    /// race only needs to own the tech.
    /// </summary>
    public bool GetIsTechSelectionValidForDisplay( MetaMapNode ParentNode, RaceType RelatedFirstRace, TechTypeData Item )
    {
        RaceState parent = ParentNode.Owner.State;
        switch ( this.BaseType )
        {
            case ContractType.Skylaxian_ShareTechWithOtherRace:
                if ( !parent.ResearchedTechs.Contains( Item.Type ) ) //return false if they do NOT have it
                    return false;
                if ( RelatedFirstRace != RaceType.None )
                {
                    // The target race's state is reached through its type data, so the gift check
                    // compares the two races' actual tech states.
                    RaceState otherRace = RelatedFirstRace.GetData().State;
                    if ( !parent.GetCanGiftTech( Item.Type, otherRace ) )
                        return false;
                }
                break;
            case ContractType.RaidPlanetForTechnology:
                if ( !parent.ResearchedTechs.Contains( Item.Type ) ) //return false if they don't have it
                    return false;
                // A raid is pointless for a tech the player already holds, so such techs are
                // hidden.
                if ( World.Instance.PlayerTechs.Contains( Item.Type ) )
                    return false;
                break;
            case ContractType.GiftTechnology:
                if ( !parent.GetCanPlayerGift( Item.Type ) )
                    return false;
                break;
            case ContractType.ResearchSpecificTechnology:
                if ( ParentNode.Owner.State.ResearchedTechs.Contains( Item.Type ) )
                    return false;

                // Here any reason at all hides the tech. The cases below instead pass their
                // results through CheckForBlockingReasons, which decides which reasons count.
                if ( Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.RaceAndPlayer ).Count > 0 )
                    return false;
                break;
            case ContractType.CooperativeResearchTechnology:
                // Cooperative research is hidden if either side already has the tech, because the
                // player is checked first and the owner race second.
                if ( World.Instance.PlayerTechs.Contains( Item.Type ) )
                    return false;

                if ( parent.ResearchedTechs.Contains( Item.Type ) )
                    return false;

                List<AbilityUseResultType> results = Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.RaceAndPlayer );
                if ( CheckForBlockingReasons( results ) )
                    return false;
                break;
            case ContractType.PersonalResearchTechnology_BlackMarket:
            case ContractType.PersonalResearchTechnology_AtMyPlanet:
                if ( World.Instance.PlayerTechs.Contains( Item.Type ) )
                    return false;

                List<AbilityUseResultType> results2 = Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.PlayerAlone );
                if ( CheckForBlockingReasons( results2 ) )
                    return false;
                break;
            case ContractType.LearnTechnologyFromRace:
                if ( World.Instance.PlayerTechs.Contains( Item.Type ) )
                    return false;

                if ( !parent.ResearchedTechs.Contains( Item.Type ) ) //return false if they do NOT have it
                    return false;

                List<AbilityUseResultType> results3 = Item.CheckForInvalidatingReasonsForDirectResearchBy( ParentNode.Owner.State, false, TechResearchKind.PlayerLearningFromRace );
                if ( CheckForBlockingReasons( results3 ) )
                    return false;
                break;
        }

        return true;
    }
    /// <summary>
    /// Outpost partial progress and outpost counts live on the owner race's state, not on the node,
    /// so they are shared by every planet of that race.
    /// </summary>
    public List<AbilityUseResultType> GetIsNodeTypeSelectionValidForExecution( MetaMapNode ParentNode, MetaMapNodeTypeData Item )
    {
        List<AbilityUseResultType> toReturn = tempStatic_GetIsSelectionValidForExecution;
        toReturn.Clear();
        switch ( this.BaseType )
        {
            case ContractType.CooperativeSpaceOutpostDevelopment:
                if ( ParentNode.Owner.State.PartialOutpostDispatchProgress[Item.Type] <= 0 && ParentNode.GetStoredResourceAmount( Item.ResourceTypeRequiredForPaidConstruction ) < Item.ResourceCountRequiredForPaidConstruction_Player )
                    toReturn.Add( AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice );
                // The cap is per outpost type: a race at its maximum of science outposts can still
                // be offered manufacturing outposts.
                if ( ParentNode.Owner.State.GetCurrentNumberOfOutpostType(Item.Type) >= ParentNode.Owner.State.GetMaxNumberOfOutpostType(Item.Type) )
                    toReturn.Add( AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts );

                float dispatchDurationPublic = Item.GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, false );
                if ( dispatchDurationPublic > 60 )
                    toReturn.Add( AbilityUseResultType.CV_ProjectTooLong );
                break;
            case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                // The black-market variant checks only the outpost cap. It has no resource
                // requirement and no duration limit.
                if ( ParentNode.Owner.State.GetCurrentNumberOfOutpostType( Item.Type ) >= ParentNode.Owner.State.GetMaxNumberOfOutpostType( Item.Type ) )
                    toReturn.Add( AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts );
                break;
            case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                if ( ParentNode.Owner.State.PartialOutpostDispatchProgress[Item.Type] <= 0 && ParentNode.GetStoredResourceAmount( Item.ResourceTypeRequiredForPaidConstruction ) < Item.ResourceCountRequiredForPaidConstruction_Player )
                    toReturn.Add( AbilityUseResultType.CV_InsufficientCentralPlayerResourceForThatChoice );
                if ( ParentNode.Owner.State.GetCurrentNumberOfOutpostType( Item.Type ) >= ParentNode.Owner.State.GetMaxNumberOfOutpostType( Item.Type ) )
                    toReturn.Add( AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts );
                break;
        }

        return toReturn;
    }
    /// <summary>
    /// Acts as a whitelist: outpost contracts show only the listed node types and hide everything
    /// else. Other contract types show every node type.
    /// </summary>
    public bool GetIsNodeTypeSelectionValidForDisplay( MetaMapNode ParentNode, MetaMapNodeTypeData Item )
    {
        switch ( this.BaseType )
        {
            case ContractType.CooperativeSpaceOutpostDevelopment:
            case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                switch ( Item.Type )
                {
                    case MetaMapNodeType.MilitaryOutpost:
                    case MetaMapNodeType.ScienceOutpost:
                    case MetaMapNodeType.ManufacturingOutpost:
                        break;
                    default:
                        return false;
                }
                break;
            case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                // The black market omits military outposts, offering only science and
                // manufacturing outposts.
                switch ( Item.Type )
                {
                    case MetaMapNodeType.ScienceOutpost:
                    case MetaMapNodeType.ManufacturingOutpost:
                        break;
                    default:
                        return false;
                }
                break;
        }

        return true;
    }
    /// <summary>
    /// Resource options are hidden below fixed thresholds. Trader raids need 800 stored on the
    /// node, gifts and sales need 800 in the player's cargo, and moon mining needs 200 generated
    /// per month.
    /// </summary>
    public bool GetIsResourceSelectionValidForDisplay( MetaMapNode ParentNode, PlanetRawResourceTypeData Item )
    {
        switch ( this.BaseType )
        {
            case ContractType.HireSaboteursAgainstMoonColony:
                if ( ParentNode.ColonizedMoonsForResources[Item.Type] <= 0 )
                    return false;
                break;
            case ContractType.RaidTraderConvoy:
                if ( ParentNode.GetStoredResourceAmount( Item.Type ) < 800 )
                    return false;
                break;
            case ContractType.GiftRawResources:
            case ContractType.SellRawResources:
                if ( World.Instance.PlayerResourceCargo[Item.Type] < 800 )
                    return false;
                break;
            case ContractType.MineUncolonizedMoon_NotPlayerOwned:
            case ContractType.MineUncolonizedMoon_AtMyPlanet:
                if ( ParentNode.ResourceGenerationPerMonth[Item.Type] < 200 )
                    return false;
                break;
        }

        return true;
    }
    public bool GetIsPlanetSelectionValidForDisplay( MetaMapNode ParentNode, MetaMapNode planet )
    {
        // A missing node or target hides the option instead of throwing, and non-spacefaring
        // owners are excluded before any contract-specific rule runs.
        if ( ParentNode == null || planet == null )
            return false;

        if ( !planet.Owner.State.IsSpacefaring )
            return false;

        switch ( this.BaseType )
        {
            case ContractType.Skylaxian_BrokerTradeRoute:
                if ( !ParentNode.GetMayFormTradeRouteWith( planet ) )
                    return false;
                break;
            case ContractType.Skylaxian_BreakOffTradeRoute:
                if ( !ParentNode.GetMayBreakTradeRouteWith( planet ) )
                    return false;
                break;
            case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
                if ( !ParentNode.GetMayAddTariffAgainst( planet ) )
                    return false;
                break;
            case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
                if ( !ParentNode.GetMayLiftTariffAgainst( planet ) )
                    return false;
                break;
            case ContractType.DumpToxicWasteOnPlanet:
            case ContractType.UseSpyProbesToEcologicallyDamagePlanet:
            case ContractType.UseSpyProbesToUnderminePlanetEconomy:
            case ContractType.UseSpyProbesToCausePlanetaryUnrest:
            case ContractType.UseSpyProbesToPoisonPopulation:
            case ContractType.UseSpyProbesToDisruptShipbuilding:
            case ContractType.UndermineRivalEconomy:
            case ContractType.LaunchPlanetcrackerAtPlanet:
                if ( planet.Owner == ParentNode.Owner )
                    return false;
                // Requiring CurrentAlliance to differ from None keeps two unaligned races from
                // being treated as allies of each other.
                if ( planet.Owner.State.CurrentAlliance != AllianceType.None && planet.Owner.State.CurrentAlliance == ParentNode.Owner.State.CurrentAlliance )
                    return false; //no killing your allies, that's just straight up antisocial
                break;
            case ContractType.BoostTradeFleetsBetweenPlanets:
                bool anyFound = false;
                // The callback always returns Continue, so every trade route of the target is
                // visited. anyFound is captured by the delegate and set when a route reaches a
                // racial homeworld owned by the parent node's owner.
                planet.DoForTradeRoutes( delegate ( TradeRoute Route, MetaMapNode connectedPlanet, PlanetRawResourceType IncomingResource, PlanetRawResourceType OutgoingResource )
                {
                    if ( ( connectedPlanet.TypeData.Type == MetaMapNodeType.RacialHomeworld || connectedPlanet.TypeData.Type == MetaMapNodeType.RacialHomeworld ) && connectedPlanet.Owner == ParentNode.Owner )
                        anyFound = true;

                    return ProcessorDelegateReturnType.Continue;
                } );
                if ( !anyFound ) //not valid if they have no trade routes with a planet you own
                    return false;
                break;
            case ContractType.AidOtherPlanetInColonizingMoon:
                // Comparing race types, rather than owners, also excludes other planets of the
                // same race.
                if ( planet.Owner.Type == ParentNode.Owner.Type ) //not valid if they are the same race
                    return false;
                if ( planet.Stockpile[StockpileItemType.UncolonizedMoons] <= 0 ) //not valid if no moons to do
                    return false;
                break;
            case ContractType.PacifyDistantAFADemonstrators:
                if ( planet.Owner == ParentNode.Owner ) //not valid if self
                    return false;
                // Pacification needs at least one of the two stockpiles above zero; a planet with
                // neither has nothing to pacify.
                if ( planet.Stockpile[StockpileItemType.AntiFederationInsurgents] <= 0 && planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] <= 0 ) //not valid if no possible targets
                    return false;
                break;
            case ContractType.DeployTerraformingKit:
                // A compatibility of 4 or more hides the planet, since terraforming is then not
                // offered.
                if ( planet.Owner.State.GetCompatibilityForNonRCISpecific( planet ) >= 4 ) //if they are doing nice don't have to terraform
                    return false;

                // The loop walks every building type from SolarShield up to Length and looks only
                // at terraforming kits present on the planet. For example, 3 of the race's own kit
                // is allowed, 10 of it hides the planet, and even 1 of a different kit hides it
                // too.
                NodeBuildingType kitTypeToUse = World.Instance.GetTerraformingKitForRace(planet.Owner.Type);
                for ( NodeBuildingType i = NodeBuildingType.SolarShield; i < NodeBuildingType.Length; i++ )
                {
                    if ( !i.GetData().IsTerraformingKit )
                        continue; //don't care about this
                    if ( planet.Buildings[i] <= 0 )
                        continue; //don't care about this
                    if ( planet.Buildings[i] >= 10 ) //don't allow if it is already at 10 for that building
                        return false;

                    if ( i != kitTypeToUse ) //don't allow a different type of kit either
                        return false;
                }

                break;

        }

        return true;
    }
}
