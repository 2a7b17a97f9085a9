/*
 * Game logic for one meta map node. It covers fleet type changes, picking outpost sites, wiping
 * state before a type switch, infection bookkeeping, AI choices of buildings and techs, trade
 * route queries and the life cycle of alien leaders. Every trade route query goes through
 * DoForTradeRoutes, which walks World.Instance.TradeRoutes and hands each route that touches this
 * node to a delegate. Several methods reuse list fields such as eligibleBuildingTypes,
 * eligibleTechTypes and tempStatic_GetEligibleDiseases, clearing them at each call. Random picks
 * use Configuration.PermanentRandom, and methods taking DoPredictionOnly only report consequences
 * without changing this node's fields when it is true.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode {
    /// <summary>
    /// Succeeds only when both the current type and the new type are fleet nodes; any other pairing
    /// logs an error and leaves the node unchanged.
    /// </summary>
    public void SwitchFleetTypeTo(MetaMapNodeType NewType) {
        if ( !( this.TypeData.IsFleetNode && NewType.GetData().IsFleetNode ) )
            ZenmevelDebugging.ZenmevelDebugLog("Error: tried to convert a "+this.TypeData.Type+" to a "+NewType,Verbosity.Displayed);
        else {
            // The destination is cleared before the type data is replaced, and the map bounds are
            // then recomputed from the new type data.
            this.SetDestination( null);
            this.TypeData = NewType.GetData();
            this.SetMetaMapBounds();
        }
    }
    
    /// <summary>
    /// Returns the nearest potential outpost location that has no dockable node close to it, or null if there is none
    /// </summary>
    public MetaMapNode GetNearbyNodeToBuildNewOutpost() {
        List<MetaMapNode> candidates = new List<MetaMapNode>();
        // The outer loop collects every PotentialOutpostLocation node that has no dockable node
        // within the distance limit.
        for (int i = 0 ; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode testNode = World.Instance.AllMetaMapNodes[i];
            if ( testNode.TypeData.Type != MetaMapNodeType.PotentialOutpostLocation ) continue;
            bool foundContractor = false;
            for (int j = 0 ; j < World.Instance.AllMetaMapNodes.Count; j++)
            {
                // Comparing indexes skips the candidate itself, so a node is never counted as its
                // own nearby dock.
                if ( i == j ) continue;
                MetaMapNode container = World.Instance.AllMetaMapNodes[j];
                if ( !container.TypeData.IsDockableNode ) continue;
                int distance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( testNode.Location ), ZenmevelPoint.FromUnityVector2( container.Location ), -1 );
                // A dockable node at an approximate distance of 129 disqualifies the candidate,
                // while one at 130 or more does not.
                if ( distance >= 130 ) continue;
                //ok, it's inside our range
                foundContractor = true;
                break;
            }
            if ( foundContractor ) continue;
            //if we got to here, well
            candidates.Add( testNode );
        }
        if ( candidates.Count > 0 ) {
            // Sorting ascending by approximate distance from this node puts the closest qualifying
            // site at index 0.
            candidates.Sort( delegate( MetaMapNode Left, MetaMapNode Right ) {
                int leftDistance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( this.Location ), ZenmevelPoint.FromUnityVector2( Left.Location ), -1 );
                int rightDistance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( this.Location ), ZenmevelPoint.FromUnityVector2( Right.Location ), -1 );
                return leftDistance.CompareTo( rightDistance );
            } );
            return candidates[0];
        } else
            return null;
    }
    
    public int GetCostOfMiscAction( AbilityType abilityType ) {
        return 0; //treating this as if it has no cost for now, since we may use the misc action slot for other purposes
    }
    
    public void DoPlanetOnDestroyedLogic() {
        // Only the contract the player is currently dispatched to fight is concluded, and only
        // when that contract belongs to this node.
        if ( World.Instance.PlayerIsInDispatch && World.Instance.PlayerMustFight_Contract.ParentNode == this ) {
            ConsequenceType consequence = ConsequenceType.PlanetBlewUp;
            // Both uncolonized-moon mining contract types get their own consequence; every other
            // contract type keeps the generic PlanetBlewUp consequence.
            switch( World.Instance.PlayerMustFight_Contract.TypeData.Type ) {
                case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                case ContractType.MineUncolonizedMoon_AtMyPlanet:
                    consequence = ConsequenceType.PlanetBlewUp_MineUncolonizedMoon;
                    break;
            }
            // The contract is concluded as won, with the chosen consequence, before the node's
            // type is replaced.
            World.Instance.PlayerMustFight_Contract.DoCompletionLogic( ContractConclusionType.Won, false, false, consequence );
        }
        if ( !Game.Instance.GameSettings.ReduceVisualStimulation )
            Game.Instance.WhiteoutSeconds = 3f;
        // The node becomes a randomly chosen entry from MetaMapNodeTypeData.DestroyedTypes.
        this.SwitchNonFleetTypeTo( MetaMapNodeTypeData.DestroyedTypes[Configuration.PermanentRandom.Next(0,MetaMapNodeTypeData.DestroyedTypes.Count)].Type );
    }
    
    /// <summary>
    /// Returns the node's per-type state to defaults before its type changes: counters to zero,
    /// collections emptied, leaders and overrides set to null or None.
    /// </summary>
    public void DoPreTypeSwitchStateClear() {
        SetDestination(null);
        this._hasPlayerInformant = false;
        AllShipProductionShutDownForXMonths = 0;
        ArmadaConstructionMonthsRemaining = 0;
        ArmadaImprovementMonthsRemaining = 0;
        BirthRateDoubledForXMonths = 0;
        AcutianCEOs.Clear();
        BoarineRegent = null;
        for ( PlanetaryBudgetCategory type = 0; type < PlanetaryBudgetCategory.Length; type++ ) {
            BudgetPercentages[type] = 0;
            BudgetPriorities[type] = PlanetaryBudgetPriority.None;
        }
        for ( NodeBuildingType buildingType = 0; buildingType < NodeBuildingType.Length; buildingType++ )
            Buildings[buildingType] = 0;
        BurlustWarlords.Clear();
        for ( PlanetRawResourceType resource = 0; resource < PlanetRawResourceType.Length; resource++ )
            ColonizedMoonsForResources[resource] = 0;
        for ( RaceType race = 0; race < RaceType.Length; race++ )
            SpyProbesByRace[race] = 0;
        Contracts.Clear();
        CurrentAngleRadians = 0;
        CurrentDisease = DiseaseType.None;
        CurrentEvent = null;
        DefenseArmadas.Clear();
        DiseaseIsInRemission = false;
        ExtraAcutianIndustrialBuildingMonthsRemaining = 0;
        ExtraAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
        ExtraConstructionProjectMonthsRemaining = 0;
        ExtraConstructionProjectType = NodeBuildingType.None;
        HasDoubledShipConstructionRateForXMonths = 0;
        HasHaltedShipConstructionRateForXMonths = 0;
        HasHadDiseases.Clear();
        HiveQueen = null;
        for ( ContractType dealType = 0; dealType < ContractType.Length; dealType++ )
            HiveQueenDealCostMultipliers[dealType] = 1f;
        HiveQueenLocalAssassinations = 0;
        HiveQueenMonthsUntilNextMoodSwing = 0;
        HiveQueenMood = ThoraxianHiveQueenMood.None;
        IsDerelict = false;
        BaseIsPlayerOwned = false;
        LastDX = 0f;
        LastDY = 0f;
        for ( RaceType raceType = 0; raceType < RaceType.Length; raceType++ ) {
            for ( MinorityPopulationType minorityType = 0; minorityType < MinorityPopulationType.Length; minorityType++ )
                MinorityPopulation[raceType][minorityType] = 0;
        }
        MonthsSinceDiseaseBegan = 0;
        MonthsUntilNextAcutianIndustryQuorum = 0;
        MonthsUntilNextHiveQueen = 0;
        MonthsUntilNextRogueAsteroidOrThoraxianHunter = 0;
        NormalAcutianIndustrialBuildingMonthsRemaining = 0;
        NormalAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
        NormalConstructionProjectMonthsRemaining = 0;
        NormalConstructionProjectType = NodeBuildingType.None;
        OutpostTypeToConstruct = MetaMapNodeType.None;
        OutsourcedContract = null;
        OutsourcedContractRemainingTime = 0;
        OverrideImage = null;
        OverrideImageType = NodeImageType.None;
        // The image width override is set to -1 rather than 0.
        OverrideImageWidth = -1;
        PeltianVotingProxies = 0f;
        for ( ProfessionType professionType = ProfessionType.Children1; professionType < ProfessionType.Length; professionType++ )
            Population[professionType] = 0;
        ProgressTowardsNextUnitOfUsableLand = 0f;
        for ( RCIBarType rciType = RCIBarType.Economic; rciType < RCIBarType.Length; rciType++ )
            doNotDirectlyReference_RCIValues[rciType] = 0f;
        RemainingCiviliansLeftToKillBeforePOW = 0f;
        SatelliteDecorations.Clear();
        ShipConstructionSpeedQuarteredForXMonths = 0;
        SolarDateOfLastGroundAttack = 0;
        SpaceJunkBuildup = 0;
        SpecialImageType = NodeImageType.None;
        Spokespeltian = null;
        for ( StockpileItemType stockpileType = StockpileItemType.UncolonizedMoons; stockpileType < StockpileItemType.Length; stockpileType++ )
            Stockpile[stockpileType] = 0;
        TrendingPositive = false;
        TrendingRCIValue = RCIBarType.None;
        TrendRemainingMonths = 0;
        UnusableLandArea = 0;
        UsableLandArea = 0;
        WasUnderOverwhelmingAttackOnLastCheck = false;
        EmergencyReserveSquadrons = 0f;
        // The planet type data is reset to the first entry of PlanetTypeData.Lookup.
        PlanetTypeData = PlanetTypeData.Lookup[0];
        // Ownership is cleared last, once every other field is already at its default.
        SwitchOwnerTo( RaceType.None );
    }
    
    /// <summary>
    /// ratio should be positive for increasing infection and negative for curing
    /// </summary>
    public void SpreadInfection( float Ratio ) {
        // A zero ratio also goes through IncreaseInfectedCount. It adds nothing, but it still
        // clears an infected count that is below 1 and ends the disease.
        if ( Ratio >= 0 )
            IncreaseInfectedCount( Ratio * Stockpile[StockpileItemType.InfectedPopulation] );
        else //decrease
            CureInfected( Mathf.CeilToInt( -Ratio * Stockpile[StockpileItemType.InfectedPopulation] ) );
    }
    
    public void IncreaseInfectedCount( float amountToAdd ) {
        // When the owner has already researched the tech that prevents the current disease, the
        // count is left untouched.
        if ( CurrentDisease.GetData().PreventedBy != TechType.None && Owner.State.ResearchedTechs.Contains( CurrentDisease.GetData().PreventedBy ) )
            return; //we have the anti-disease tech for this disease now, so don't bother spreading it
        
        float actualPopulation = this.GetTotalPopulation( false );
        // The increase is capped at the population that is not yet infected. With 1000 people, 950
        // infected and 100 to add, only 50 are added.
        float availablePopulation = actualPopulation - this.Stockpile[StockpileItemType.InfectedPopulation];
        if ( amountToAdd > availablePopulation )
            amountToAdd = availablePopulation;
        
        this.Stockpile[StockpileItemType.InfectedPopulation] += amountToAdd;
        // Any infected count below 1 after the change is zeroed, and the disease's end logic runs
        // on this node.
        if ( this.Stockpile[StockpileItemType.InfectedPopulation] < 1f ) {
            this.Stockpile[StockpileItemType.InfectedPopulation] = 0f;
            CurrentDisease.GetData().DoDiseaseEndLogic( this );
        }
    }
    
    public void CureInfected( float numberToCure ) {
        float existingNumber = this.Stockpile[StockpileItemType.InfectedPopulation];
        // A negative stored count is treated as zero, so the cure amount is capped at zero in that
        // case.
        if ( existingNumber < 0 )
            existingNumber = 0;
        
        // Curing 10 when 5 are infected removes only 5. The count then falls below 1, so the
        // disease end logic runs.
        if ( numberToCure > existingNumber )
            numberToCure = existingNumber;
        
        this.Stockpile[StockpileItemType.InfectedPopulation] -= numberToCure;
        if ( this.Stockpile[StockpileItemType.InfectedPopulation] < 1f ) {
            this.Stockpile[StockpileItemType.InfectedPopulation] = 0f;
            CurrentDisease.GetData().DoDiseaseEndLogic( this );
        }
    }
    
    public float GetInfectionMagnitude( bool CapAt10Percent ) {
        // An empty or negative population returns 0 before the division is reached.
        int population = this.GetTotalPopulation( false );
        if ( population <= 0 )
            return 0;
        // The ratio is clamped to the range 0 to 1. With the cap flag, 300 infected out of 1000
        // gives 0.3, which is reduced to 0.1.
        float result = ( this.Stockpile[StockpileItemType.InfectedPopulation] / population );
        if ( result < 0 )
            result = 0;
        if ( result > 1 )
            result = 1;
        if ( CapAt10Percent && result > 0.1f )
            result = 0.1f;
        return result;
    }
    
    public List<DiseaseType> GetEligibleDiseases( bool RequireHasHadDiseasePreviously ) {
        // The returned list is a reused field that each call clears and refills, so a caller that
        // needs the contents after another call must copy them first.
        tempStatic_GetEligibleDiseases.Clear();
        for ( DiseaseType type = DiseaseType.MaggotPox; type < DiseaseType.Length; type++ ) {
            if ( !type.GetData().GetIsEligibleFor( this, false ) )
                continue;
            // With the flag set, a disease that passes the eligibility check is still skipped
            // unless this node has had it before.
            if ( RequireHasHadDiseasePreviously && !HasHadDiseases.Contains( type ) )
                continue;
            tempStatic_GetEligibleDiseases.Add( type );
        }

        return tempStatic_GetEligibleDiseases;
    }
    
    public DiseaseType InfectWithRandomEligibleDisease() {
        List<DiseaseType> allEligible = this.GetEligibleDiseases( false );
        // Each eligible disease has an equal chance. Its start logic runs on this node, and the
        // chosen type is returned, or None if nothing is eligible.
        if ( allEligible.Count > 0 ) {
            DiseaseType chosen = allEligible[Configuration.PermanentRandom.Next(0,allEligible.Count)];
            chosen.GetData().DoDiseaseStartLogic( this );
            return chosen;
        } else
            return DiseaseType.None;
    }
    
    public bool GetHasQuarantineInEffect() {
        bool foundQuarantine = false;
        // Any current action of the owner with a quarantine effect (Quarantine, Antivirus) sets the
        // flag.
        this.Owner.State.DoForActions( delegate( RaceAction Action ) {
            if ( Action.TypeData.HasQuarantineEffect )
                foundQuarantine = true;
        } );
        return foundQuarantine;
    }
    
    public float GetWellbeingMultiplier() {
        // The multiplier starts at 0.5 and adds each RCI bar's wellbeing impact. Impacts of 0.2,
        // 0.1 and -0.05 give 0.75.
        float result = 0.5f;
        for ( RCIBarType type = RCIBarType.Economic; type < RCIBarType.Length; type++ )
            result += GetRCIImpact(type, RCIImpact.WellbeingMultiplier);
        return result;
    }
    
    public NodeBuildingType GetRandomBuildableBuilding( bool IsForRandomBuildingConstruction ) {
        eligibleBuildingTypes.Clear();
        BuildingPriority highestPriority = BuildingPriority.None;
        // The first pass collects every building type that is valid here and tracks the highest
        // priority among them.
        for ( NodeBuildingType buildingType = NodeBuildingType.SolarShield; buildingType < NodeBuildingType.Length; buildingType++ ) {
            if ( !buildingType.GetData().GetIsValidFor( this, IsForRandomBuildingConstruction, false ) )
                continue;
            this.eligibleBuildingTypes.Add( buildingType );
            if ( highestPriority < buildingType.GetData().Priority )
                highestPriority = buildingType.GetData().Priority;
        }
        if ( this.eligibleBuildingTypes.Count <= 0 )
            return NodeBuildingType.None;
        // Types below the top priority are removed, and decrementing i keeps the element that
        // shifted into the freed index from being skipped. Priorities Low, High, High leave two
        // High entries to pick from.
        for ( int i = 0; i < this.eligibleBuildingTypes.Count; i++ )
            if ( this.eligibleBuildingTypes[i].GetData().Priority < highestPriority )
                eligibleBuildingTypes.RemoveAt(i--);
        return eligibleBuildingTypes[Configuration.PermanentRandom.Next(0,eligibleBuildingTypes.Count)];
    }
    
    public NodeBuildingType GetRandomBuyableBuildingForAI( PlanetRawResourceType Resource ) {
        // Nothing is picked until the stored amount of the resource reaches that resource's entry
        // in MaxBuildingCostPerResource_AI.
        if ( this.GetStoredResourceAmount( Resource ) < NodeBuildingTypeData.MaxBuildingCostPerResource_AI[(int)Resource] )
            return NodeBuildingType.None;
        
        eligibleBuildingTypes.Clear();
        for ( NodeBuildingType buildingType = NodeBuildingType.SolarShield; buildingType < NodeBuildingType.Length; buildingType++ ) {
            // Candidates must allow AI-initiated paid construction, be paid for with this resource
            // and be valid for this node; one is then chosen at random.
            if ( buildingType.GetData().NotEligibleForAIInitiatedPaidConstruction )
                continue;
            if ( buildingType.GetData().ResourceTypeRequiredForPaidConstruction != Resource )
                continue;
            if ( !buildingType.GetData().GetIsValidFor( this, false, false ) )
                continue;
            this.eligibleBuildingTypes.Add( buildingType );
        }
        if ( this.eligibleBuildingTypes.Count <= 0 )
            return NodeBuildingType.None;
        return eligibleBuildingTypes[Configuration.PermanentRandom.Next(0,eligibleBuildingTypes.Count)];

    }
    
    public TechType GetRandomBuyableLowestLevelBuildingRelatedTechForAI( PlanetRawResourceType Resource, out int CostOfTech ) {
        // CostOfTech stays 0 whenever the method returns before the first pass has added a tech.
        CostOfTech = 0;
        // This needs twice the per-resource threshold that GetRandomBuyableBuildingForAI uses.
        if ( this.GetStoredResourceAmount( Resource ) < ( NodeBuildingTypeData.MaxBuildingCostPerResource_AI[(int)Resource] * 2 ) )
            return TechType.None;
        
        eligibleTechTypes.Clear();
        for ( NodeBuildingType buildingType = NodeBuildingType.SolarShield; buildingType < NodeBuildingType.Length; buildingType++ ) {
            if ( buildingType.GetData().TechPrereq == TechType.None )
                continue;
            if ( buildingType.GetData().NotEligibleForAIInitiatedPaidConstruction )
                continue;
            if ( buildingType.GetData().ResourceTypeRequiredForPaidConstruction != Resource )
                continue;
            if ( !buildingType.GetData().GetIsValidFor( this, false, true ) )
                continue;
            
            //if we do not have the tech, then we can add it as a candidate
            if ( !this.Owner.State.ResearchedTechs.Contains( buildingType.GetData().TechPrereq ) && !eligibleTechTypes.Contains( buildingType.GetData().TechPrereq ) ) {
                this.eligibleTechTypes.Add( buildingType.GetData().TechPrereq );
                CostOfTech = buildingType.GetData().ResourceCountRequiredForPaidConstruction_AI;
            }
        }
        if ( this.eligibleTechTypes.Count <= 0 )
            return TechType.None;
        
        //now, sadly, we have to add all the lower prereqs of each
        TechType thisTech;
        // Looping down from the last index found before any appending means only the techs from
        // the first pass have their prerequisites expanded. The entries appended here sit above i
        // and are never visited.
        for ( int i = eligibleTechTypes.Count-1; i >= 0; i-- ) {
            thisTech = eligibleTechTypes[i];
            if ( thisTech.GetData().AllPrerequisites != null ) {
                for ( int j = 0; j < thisTech.GetData().AllPrerequisites.Count; j++ ) {
                    // Each unresearched prerequisite that is not already in the list is appended.
                    if ( !Owner.State.ResearchedTechs.Contains( thisTech.GetData().AllPrerequisites[j] )
                      && !eligibleTechTypes.Contains(           thisTech.GetData().AllPrerequisites[j] ) ) {
                        eligibleTechTypes.Add( thisTech.GetData().AllPrerequisites[j] );
                    }
                }
            }
        }
        
        //next, we'll remove any techs that have prereqs that we have not researched yet
        for ( int i = 0; i < eligibleTechTypes.Count; i++ ) {
            thisTech = eligibleTechTypes[i];
            if ( thisTech.GetData().AllPrerequisites != null ) {
                bool valid = true;
                for ( int j = 0; j < thisTech.GetData().AllPrerequisites.Count; j++ ) {
                    if ( !Owner.State.ResearchedTechs.Contains( thisTech.GetData().AllPrerequisites[j] ) ) {
                        valid = false;
                        break;
                    }
                }
                if ( !valid ) {
                    // Removing at i and stepping i back keeps the next element from being skipped.
                    eligibleTechTypes.RemoveAt(i);
                    i--;
                }
            }
        }
        
        //finally, we'll remove anything that has any invalidating reasons, such as that we don't have the map piece needed
        for ( int i = 0; i < eligibleTechTypes.Count; i++ ) {
            thisTech = eligibleTechTypes[i];
            // The remaining techs are checked for any invalidating reason against direct research
            // by the owner's race alone; a tech with one or more reasons is removed.
            if ( thisTech.GetData().CheckForInvalidatingReasonsForDirectResearchBy( this.Owner.State, false, TechResearchKind.RaceAlone ).Count > 0 ) {
                eligibleTechTypes.RemoveAt(i);
                i--;
            }
        }
        
        //return one or none
        if ( this.eligibleTechTypes.Count <= 0 )
            return TechType.None;
        return eligibleTechTypes[Configuration.PermanentRandom.Next(0,eligibleTechTypes.Count)];
    }
    
    public NodeBuildingType GetAcutianIndustryBuildingToBuild() {
        eligibleBuildingTypes.Clear();
        // Each industry type that has related buildings contributes one entry, a randomly chosen
        // building of that industry.
        for ( AcutianIndustryType type = AcutianIndustryType.Transportation; type < AcutianIndustryType.Length; type++ ) {
            tempStatic_GetAcutianIndustryBuildingToBuild.Clear();
            for ( NodeBuildingType buildingType = NodeBuildingType.SolarShield; buildingType < NodeBuildingType.Length; buildingType++ ) {
                if ( buildingType.GetData().RelatedAcutianIndustry != type )
                    continue;
                tempStatic_GetAcutianIndustryBuildingToBuild.Add( buildingType );
            }
            if ( tempStatic_GetAcutianIndustryBuildingToBuild.Count <= 0 )
                continue;
            //else, we am ready to process
            eligibleBuildingTypes.Add( tempStatic_GetAcutianIndustryBuildingToBuild[Configuration.PermanentRandom.Next( 0, tempStatic_GetAcutianIndustryBuildingToBuild.Count )] );
            // Each of this node's Acutian CEOs in that industry adds one more entry, with its own
            // random pick from the same buildings. One industry with one CEO against one with none
            // is chosen two times in three.
            for ( int j = 0; j < AcutianCEOs.Count; j++ ) {
                if ( AcutianCEOs[j].AcutianCEOIndustry != type )
                    continue;
                eligibleBuildingTypes.Add( tempStatic_GetAcutianIndustryBuildingToBuild[Configuration.PermanentRandom.Next( 0, tempStatic_GetAcutianIndustryBuildingToBuild.Count )] );
            } //double weighting for CEOs
        }
        // The final pick is uniform over the weighted entries, so industries with more CEOs come
        // up more often.
        return eligibleBuildingTypes[Configuration.PermanentRandom.Next( 0, eligibleBuildingTypes.Count )];
    }
    
    /// <summary>
    /// Validation of whether there is a building that can be sabotaged should be performed before this is called; otherwise nothing happens.
    /// </summary>
    public void LoseBuildingToSabotage( NodeBuildingType buildingType ) {
        // Buildings that cannot be sabotaged, or that this node has none of, are left as they are.
        if ( !buildingType.GetData().CanBeSabotaged )
            return;
        if ( this.Buildings[buildingType] <= 0 )
            return;
        
        // The count drops before the consequences and the owner's recalculations run, so they all
        // see the reduced number of buildings.
        this.Buildings[buildingType]--;
        buildingType.GetData().DoSabotageConsequences( this, true, false );
        this.Owner.State.RecalculatePreCyclePerCycleStuff();
        this.Owner.State.RecalculateHullAndShieldMultipliers();
    }

    /// <summary>
    /// The delegate's return value controls the walk: Continue moves on, Break stops, and
    /// RemoveAndBreak deletes the current route and stops.
    /// </summary>
    public void DoForTradeRoutes( TradeRouteProcessorDelegate Processor ) {
        for (int i = 0 ; i < World.Instance.TradeRoutes.Count; i++)
        {
            TradeRoute fork = World.Instance.TradeRoutes[i];
            ProcessorDelegateReturnType returnType = ProcessorDelegateReturnType.Continue;
            // When this node is the origin, the delegate receives the destination planet, the
            // destination resource as incoming and the origin resource as outgoing. When it is the
            // destination, both roles swap.
            if ( fork.OriginPlanet == this )
                returnType = Processor( fork, fork.DestinationPlanet, fork.DestinationResource, fork.OriginResource );
            // A route whose origin and destination are both this node reaches the delegate twice,
            // and only the second return value counts.
            if ( fork.DestinationPlanet == this )
                returnType = Processor( fork, fork.OriginPlanet, fork.OriginResource, fork.DestinationResource );
            switch( returnType ) {
                case ProcessorDelegateReturnType.RemoveAndBreak:
                    // Removal happens only through RemoveAndBreak, and the method returns straight
                    // after it.
                    World.Instance.TradeRoutes.RemoveAt( i-- );
                    break;
            }
            if ( returnType == ProcessorDelegateReturnType.Break
                        || returnType == ProcessorDelegateReturnType.RemoveAndBreak )
                return;
        }
    }
    
    private bool GetAreThereAnyIncomingTradeRoutesOf( PlanetRawResourceType Resource ) {
        bool foundIt = false;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                // Only routes that end at this node with the given resource count, and the walk
                // stops at the first one found.
                if (    Route.DestinationPlanet == this
                     && Route.DestinationResource == Resource ) {
                    foundIt = true;
                    return ProcessorDelegateReturnType.Break;
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return foundIt;
    }
    
    public void DoColonizeMoon( bool DoPredictionOnly ) {
        if ( !DoPredictionOnly ) {
            tempList_DoColonizeMoon.Clear();
            // Every resource type from Cesium upward is a candidate, each with an equal chance.
            for ( PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++ )
                tempList_DoColonizeMoon.Add(type);
            if ( tempList_DoColonizeMoon.Count <= 0 )
                return; //nothing to colonize
            PlanetRawResourceType typeToColonize = tempList_DoColonizeMoon[Configuration.PermanentRandom.Next(0,tempList_DoColonizeMoon.Count)];
            ColonizedMoonsForResources[typeToColonize]++;
            // The uncolonized moon stockpile drops by one only when at least one is stored, so
            // this never takes it below zero.
            if ( Stockpile[StockpileItemType.UncolonizedMoons] >= 1 )
                Stockpile[StockpileItemType.UncolonizedMoons] -= 1;
            // The consequence carries the resource name, and a bleat announces the colonized moon
            // together with its resource type.
            Contract.AddConsequence( ConsequenceType.ColonizeMoon, DoPredictionOnly, typeToColonize.GetData().Name );
            
            RacialBleat result = RacialBleat.Create( BleatType.MoonColonizedAtPlanet, Owner.Type, this );
            result.RelatedResourceType = typeToColonize;
            World.Instance.AddNewBleat(result);
        } else {
            // A prediction records the consequence without a resource, and no node state changes.
            Contract.AddConsequence( ConsequenceType.ColonizeMoon, DoPredictionOnly );
        }
    }
    
    /// <summary>
    /// This deliberately ignores spying and trade routes - it is just a measure of "in a vacuum, what is the income of this resource like"
    /// </summary>
    public int GetMonthlyDirectResourceIncome( PlanetRawResourceType Resource ) {
        // The base monthly generation is multiplied by one plus the number of moons colonized for
        // this resource. A base of 100 with 2 moons gives 300.
        int reindeer = ResourceGenerationPerMonth[Resource];
        int numberOfMoons = this.ColonizedMoonsForResources[Resource];
        reindeer *= ( 1 + numberOfMoons );
        
        int numberOfMines = this.Buildings[NodeBuildingTypeData.ResourceMines[(int)Resource].Type];
        // Each mine paired with a processing plant adds SPACING_FOR_RCI_TEXT, and each unpaired
        // mine adds 10. Plants beyond the mine count add nothing, and plants with no mines add
        // nothing at all.
        if ( numberOfMines > 0 ) {
            int numberOfProcessingPlants = this.Buildings[NodeBuildingTypeData.ResourceProcessingPlants[(int)Resource].Type];
            if ( numberOfProcessingPlants > 0 ) {
                if ( numberOfProcessingPlants > numberOfMines )
                    numberOfProcessingPlants = numberOfMines;
                // With 3 mines and 1 plant, one pair adds SPACING_FOR_RCI_TEXT and the two
                // remaining mines add 20.
                reindeer += ( SPACING_FOR_RCI_TEXT * numberOfProcessingPlants );
                numberOfMines -= numberOfProcessingPlants;
            }
            if ( numberOfMines > 0 )
                reindeer += ( 10 * numberOfMines );
        }

        return reindeer;
    }
    
    public bool GetWillAcceptIncomingTradeRoutesOfType( PlanetRawResourceType Resource ) {
        int result = GetMonthlyDirectResourceIncome( Resource );
        // A node refuses incoming routes for a resource once its direct income reaches 1500. At
        // 1499 it still accepts them.
        if ( result >= 1500 )
            return false;
        return true;
    }
    
    public int GetOutgoingTradeRouteMax( PlanetRawResourceType Resource ) {
        int result = GetMonthlyDirectResourceIncome( Resource );
        // Integer division truncates toward zero. An income of 1250 gives 450 / 200 = 2 routes,
        // 700 gives 0, and 500 gives -1.
        result -= 800;
        return result / 200;
    }
    
    public int GetOutgoingTradeRouteCount( PlanetRawResourceType Resource ) {
        int result = 0;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                // Only routes that leave this node carrying the given resource are counted.
                if (    Route.OriginPlanet == this
                     && Route.OriginResource == Resource ) {
                    result++;
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return result;
    }
    
    public int GetIncomingTradeRouteCount( PlanetRawResourceType Resource ) {
        int result = 0;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                // Only routes that arrive at this node with the given resource are counted.
                if (    Route.DestinationPlanet == this
                     && Route.DestinationResource == Resource ) {
                    result++;
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return result;
    }
    
    public int GetOutgoingTradeRouteIncome( PlanetRawResourceType Resource ) {
        int result = 0;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                if (    Route.OriginPlanet == this
                     && Route.OriginResource == Resource ) {
                    // The income helper is called with this node in the origin position and the
                    // other planet in the destination position.
                    result += World.Instance.GetTradeRouteResourceIncomePerPosition( OutgoingResourceType, IncomingResourceType, this, OtherPlanet );
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return result;
    }
    
    public int GetIncomingTradeRouteIncome( PlanetRawResourceType Resource ) {
        int result = 0;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                if (    Route.DestinationPlanet == this
                     && Route.DestinationResource == Resource ) {
                    // For incoming routes the positions are reversed, with the other planet as
                    // origin and this node as destination.
                    result += World.Instance.GetTradeRouteResourceIncomePerPosition( OutgoingResourceType, IncomingResourceType, OtherPlanet, this );
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return result;
    }
    
    /// <summary>
    /// This is for the player's use, to determine whether he can see the start trade route button an enabled state
    /// </summary>

    public bool GetMayFormTradeRouteWith( MetaMapNode Other ) {
        PlanetRawResourceType dummy1, dummy2;
        // The resource pair found by the full overload is discarded here.
        return GetMayFormTradeRouteWith( Other, out dummy1, out dummy2 );
    }
    
    public bool GetMayFormTradeRouteWith( MetaMapNode Other, out PlanetRawResourceType IncomingResource, out PlanetRawResourceType OutgoingResource ) {
        // Both out values stay None whenever the method returns false.
        IncomingResource = PlanetRawResourceType.None;
        OutgoingResource = PlanetRawResourceType.None;
        // Nodes with the same owner never trade with each other, and an anti-trade owner on either
        // side blocks any route.
        if ( this.Owner == Other.Owner )
            return false;
        if ( Owner.IsAntiTrade )
            return false;
        if ( Other.Owner.IsAntiTrade )
            return false;
        
        for ( PlanetRawResourceType outgoing = PlanetRawResourceType.Cesium; outgoing < PlanetRawResourceType.Length; outgoing++ ) {
            // An outgoing resource is usable only while this node's count of outgoing routes for
            // it is below its maximum. A maximum of 0 or less rules it out entirely.
            if ( this.GetOutgoingTradeRouteMax(outgoing) <= this.GetOutgoingTradeRouteCount(outgoing) )
                continue; //no capacity left
            if ( !Other.GetWillAcceptIncomingTradeRoutesOfType(outgoing) )
                continue; //the other side does not want more of this
            
            // The first incoming resource that the world accepts as a valid pair with the outgoing
            // one is returned, so lower enum values are preferred on both sides.
            for ( PlanetRawResourceType incoming = PlanetRawResourceType.Cesium; incoming < PlanetRawResourceType.Length; incoming++ ) {
                if ( !World.Instance.GetIsTradeRouteValid(this,Other,outgoing,incoming,true) )
                    continue;
                OutgoingResource = outgoing;
                IncomingResource = incoming;
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// This is for the player's use, to determine whether he can see the break trade route button an enabled state
    /// </summary>
    public bool GetHasTradeRouteWith( MetaMapNode Other ) {
        bool foundIt = false;
        this.DoForTradeRoutes(
            delegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResourceType, PlanetRawResourceType OutgoingResourceType ) {
                // A route in either direction with the other planet counts, and the walk stops at
                // the first match.
                if ( OtherPlanet == Other ) {
                    foundIt = true;
                    return ProcessorDelegateReturnType.Break;
                }
                return ProcessorDelegateReturnType.Continue;
            } );
        return foundIt;
    }
    
    public bool GetMayBreakTradeRouteWith( MetaMapNode Other ) {
        if ( !GetHasTradeRouteWith( Other ) )
            return false;
        return true;
    }
    
    public bool GetMayAddTariffAgainst( MetaMapNode Other ) {
        if ( !GetHasTradeRouteWith( Other ) ) //need to have some sort of trade route with the target
            return false;
        // Tariffs are tracked by the other node's PrimaryKeyID.
        if ( TariffedPlanetIDs.Contains( Other.PrimaryKeyID ) )
            return false; //already has tariff
        return true;
    }
    
    public bool GetMayLiftTariffAgainst( MetaMapNode Other ) {
        if ( !GetHasTradeRouteWith( Other ) ) //need to have some sort of trade route with the target
            return false;
        if ( !TariffedPlanetIDs.Contains( Other.PrimaryKeyID ) )
            return false; //do not have a tariff against this at the moment, so can't lift it
        return true;
    }
    
    public void DoHiveQueenDeathLogic( bool FromAssassination, bool DoPredictionOnly ) {
        // Apart from a prediction, deal cost multipliers return to 1 and the queen's mood state is
        // cleared.
        if ( !DoPredictionOnly ) {
            for ( ContractType dealType = ContractType.SurpriseAttackFleet; dealType < ContractType.Length; dealType++ )
                HiveQueenDealCostMultipliers[dealType] = 1f;
            HiveQueenMonthsUntilNextMoodSwing = 0;
            HiveQueenMood = ThoraxianHiveQueenMood.None;
        }
        if ( HiveQueen != null ) {
            // The queen's name is read for the consequence before the queen is killed and the
            // field set to null.
            Contract.AddConsequence( ConsequenceType.AlienDied, DoPredictionOnly, HiveQueen.Name );
            if ( FromAssassination ) {
                // An assassination shifts the owner's influence by 400 under KillingOurQueens and
                // runs the world's scary and impressive murderer logic for the Thoraxian race,
                // both honouring the prediction flag.
                Owner.State.ShiftInfluence( InfluenceFactorType.KillingOurQueens, 400f, DoPredictionOnly );
                World.Instance.DoScaryMurdererAndImpressiveMurdererLogic( RaceType.Thoraxian, DoPredictionOnly );
            }
            if ( !DoPredictionOnly ) {
                HiveQueen.EnsureIsDead();
                HiveQueen = null;
            }
        }
        if ( !DoPredictionOnly ) {
            if ( FromAssassination ) {
                // An assassination raises the local and global counts, sets 80 months until the
                // next queen and switches the owner's navy to raiding before all armada priorities
                // are re-evaluated.
                HiveQueenLocalAssassinations++;
                World.Instance.HiveQueenGlobalAssassinations++;
                MonthsUntilNextHiveQueen = 80;
                Owner.State.CurrentNavalPriority = NavyPriorityType.Raid;
                Owner.State.ReevaluateAllArmadaPriorities();
            } else {
                // A death by other causes resets the local assassination count and allows a new
                // queen without waiting.
                HiveQueenLocalAssassinations = 0;
                MonthsUntilNextHiveQueen = 0;
            }
        }
    }
    
    public void DoHiveQueenInstallationLogic() {
        for ( ContractType dealType = ContractType.SurpriseAttackFleet; dealType < ContractType.Length; dealType++ )
            HiveQueenDealCostMultipliers[dealType] = 1f;
        HiveQueenLocalAssassinations = 0;
        HiveQueenMonthsUntilNextMoodSwing = 0;
        // The mood is set to Neutral and the queen is created before the first mood swing runs, so
        // that call sees a live queen.
        HiveQueenMood = ThoraxianHiveQueenMood.Neutral;
        HiveQueen = Alien.CreateNewOnServerOnly( RaceType.Thoraxian, this );
        MonthsUntilNextHiveQueen = 0;
        DoHiveQueenMoodSwingLogic( true );
        // The new queen is announced through a Thoraxian bleat that names this node.
        RacialBleat bleat = RacialBleat.Create( BleatType.NewThoraxianHiveQueen, RaceType.Thoraxian, this );
        World.Instance.AddNewBleat( bleat );
    }
    
    public void DoSpokespeltianInstallationLogic() {
        Spokespeltian = Alien.CreateNewOnServerOnly( RaceType.Peltian, this );
    }
    
    public void DoSpokespeltianDeathLogic() {
        // If there is no Spokespeltian this does nothing; otherwise the alien is killed and the
        // reference cleared.
        if ( Spokespeltian != null ) {
            Spokespeltian.EnsureIsDead();
            Spokespeltian = null;
        }
    }
    
    public void DoBoarineRegentInstallationLogic() {
        BoarineRegent = Alien.CreateNewOnServerOnly( RaceType.Boarine, this );
        // A newly installed Boarine regent always starts with the Defense priority.
        BoarineRegent.BoarinePriority = BoarineRegentPriority.Defense;
    }
}
