/*
 * Answers questions about the world and runs small world-level actions. It filters races and map
 * nodes with caller-supplied predicates, computes science and manufacturing speed multipliers and
 * the month counts derived from them, and manages per-race spokespeople, pirate bases, bleats and
 * the Evuck council. Most queries scan World lists such as Races, AllMetaMapNodes and AllPlanets
 * in index order, so ties and "first" results follow list order. GetNodesMeeting and GetBleaterFor
 * stage results in shared scratch lists that the next call overwrites. The effective-months
 * methods divide a base duration by the multiplier methods' result, and the Evuck methods chain
 * assassination, repopulation and homeworld lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class World
{
    /// <summary>
    /// Scores each race once with evaluator, caching the int in WorkingScoreForSortOnlyI, then
    /// sorts by that cache and removes from the tail until only KeepOnlyThisMany remain. The list
    /// is changed in place. Example: five races scored 4, 9, 1, 7 and 3, with SortAsc false and
    /// KeepOnlyThisMany 2, end as the races scoring 9 and 7. The Count &gt; 0 test ends trimming at
    /// an empty list when KeepOnlyThisMany is zero or negative, and a value at or above the count
    /// removes nothing.
    /// </summary>
    public void SortAndEliminateRacesByScoreI( List<RaceState> WorkingRaces, int KeepOnlyThisMany, bool SortAsc, RaceState.IntScoreDelegate evaluator )
    {
        // This is a reference comparison, so a separate list holding the same races is accepted.
        // Only the live Races list itself is refused, because trimming it would remove races from
        // the world's list.
        if ( WorkingRaces == this.Races )
        {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "SortAndEliminateRacesByScore called for World.Instance.Races -- that's a no-no!", Verbosity.Displayed );
            return;
        }

        //first, calculate
        for ( int i = 0; i < WorkingRaces.Count; i++ )
        {
            RaceState state = WorkingRaces[i];
            // Scoring up front keeps the comparer to a plain field read, so evaluator runs once
            // per race rather than once per comparison.
            state.WorkingScoreForSortOnlyI = evaluator( state );
        }

        //then sort                                                                                                        
        WorkingRaces.Sort( delegate( RaceState left, RaceState right )
        {
            // List.Sort is not stable, so races with equal scores can end up in any relative
            // order, and which of them survives the trim is not fixed.
            if ( SortAsc )
                return left.WorkingScoreForSortOnlyI.CompareTo( right.WorkingScoreForSortOnlyI );
            else
                return right.WorkingScoreForSortOnlyI.CompareTo( left.WorkingScoreForSortOnlyI );
        } );

        //now, destroy the rest
        while ( WorkingRaces.Count > KeepOnlyThisMany && WorkingRaces.Count > 0 )
            WorkingRaces.RemoveAt( WorkingRaces.Count - 1 );
    }

    /// <summary>
    /// Runs evaluator on every race in Races with no early exit and counts the true results; an
    /// evaluator with side effects sees every race.
    /// </summary>
    public int GetCountOfRacesMeeting( RaceState.EvaluatorDelegate evaluator )
    {
        int count = 0;
        for ( int i = 0; i < Races.Count; i++ )
        {
            RaceState race = Races[i];
            if ( !evaluator( race ) )
                continue;
            count++;
        }
        return count;
    }
    /// <summary>
    /// Stops at the first race that passes, so later races are not evaluated; an empty Races list
    /// gives false.
    /// </summary>
    public bool GetDoesAnyRaceMeet( RaceState.EvaluatorDelegate evaluator )
    {
        for ( int i = 0; i < Races.Count; i++ )
        {
            RaceState race = Races[i];
            if ( !evaluator( race ) )
                continue;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the first passing race in Races order, or null when none passes.
    /// </summary>
    public RaceState GetFirstRaceThatMeets( RaceState.EvaluatorDelegate evaluator )
    {
        for ( int i = 0; i < Races.Count; i++ )
        {
            RaceState race = Races[i];
            if ( !evaluator( race ) )
                continue;
            return race;
        }
        return null;
    }

    /// <summary>
    /// Fills and returns the shared tempStatic_GetNodesMeeting list rather than a new one. The
    /// result is valid only until the next call to this method or to GetRandomNodeThatMeets, which
    /// clears it, so copy it before calling either again. There is no null check, so Evaluator must
    /// be supplied.
    /// </summary>
    public List<MetaMapNode> GetNodesMeeting( MetaMapNode.EvaluatorDelegate Evaluator )
    {
        tempStatic_GetNodesMeeting.Clear();
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = AllMetaMapNodes[i];
            if ( !Evaluator( node ) )
                continue;
            tempStatic_GetNodesMeeting.Add( node );
        }
        return tempStatic_GetNodesMeeting;
    }
    public MetaMapNode GetRandomNodeThatMeets( MetaMapNode.EvaluatorDelegate Evaluator )
    {
        List<MetaMapNode> nodes = GetNodesMeeting( Evaluator );
        // Picks from the shared list directly. Next(0, Count) excludes its upper bound, so with 4
        // matches the index is 0 to 3. An empty result yields null.
        MetaMapNode node = tempStatic_GetNodesMeeting.Count <= 0 ? null : tempStatic_GetNodesMeeting[Configuration.PermanentRandom.Next( 0, tempStatic_GetNodesMeeting.Count )];
        // Clearing afterwards drops the node references held by the shared list; the list returned
        // by GetNodesMeeting above is that same list and is empty after this.
        tempStatic_GetNodesMeeting.Clear();
        return node;
    }
    /// <summary>
    /// Builds the full match list and takes index 0, so it scans every node even when the first one
    /// matches, and it leaves the matches in the shared list.
    /// </summary>
    public MetaMapNode GetFirstNodeThatMeets( MetaMapNode.EvaluatorDelegate Evaluator )
    {
        List<MetaMapNode> nodes = GetNodesMeeting( Evaluator );
        return nodes.Count <= 0 ? null : nodes[0];
    }
    public int GetCountOfNodesThatMeet( MetaMapNode.EvaluatorDelegate Evaluator )
    {
        return GetNodesMeeting( Evaluator ).Count;
    }
    /// <summary>
    /// Like GetCountOfNodesThatMeet, this evaluates every node before checking the count, whereas
    /// GetDoesAnyRaceMeet stops at the first hit.
    /// </summary>
    public bool GetDoesAnyNodeMeet( MetaMapNode.EvaluatorDelegate Evaluator )
    {
        return GetNodesMeeting( Evaluator ).Count > 0;
    }
    /// <summary>
    /// Unlike GetNodesMeeting, a null evaluator is accepted here and sends every node in
    /// AllMetaMapNodes to processor. No scratch list is touched, so processor can call the other
    /// node queries.
    /// </summary>
    public void DoForNodesMeeting( MetaMapNode.EvaluatorDelegate evaluator, MetaMapNode.ProcessorDelegate processor )
    {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = AllMetaMapNodes[i];
            if ( evaluator != null && !evaluator( node ) )
                continue;

            processor( node );
        }
    }
    /// <summary>
    /// Linear search by string equality on NodeID. It returns the first match in AllMetaMapNodes
    /// order or null, and a null NodeID matches only nodes whose NodeID is null.
    /// </summary>
    public MetaMapNode GetNodeByID( string NodeID )
    {
        MetaMapNode node;
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
        {
            node = AllMetaMapNodes[i];
            if ( node.NodeID == NodeID )
                return node;
        }
        return null;
    }
    /// <summary>
    /// Overload with no log buffer.
    /// </summary>
    public float GetScienceMultiplier( List<TechType> UnlockedTechs, RaceType Race, bool WriteString )
    {
        return this.GetScienceMultiplier( UnlockedTechs, Race, WriteString, null );
    }
    /// <summary>
    /// Starts from 1 and multiplies in each factor that applies: every unlocked tech's
    /// ScientificResearchMultiplier above 1, 0.1 when the race has a TechnologyResearchStagnation
    /// event anywhere, the race's TechnicalProwess, and 2 for a race that is not spacefaring.
    /// Example: techs at 1.5 and 2 give 3, stagnation makes 0.3, prowess 1.2 makes 0.36, and not
    /// being spacefaring makes 0.72. LogTarget receives a trace of each step, and WriteString
    /// rebuilds ScienceMultiplierParts with one localized line per factor.
    /// </summary>
    public float GetScienceMultiplier( List<TechType> UnlockedTechs, RaceType Race, bool WriteString, ZenmevelCharacterBuffer LogTarget )
    {
        if ( WriteString ) this.ScienceMultiplierParts = "";

        // In Betrayal_EXP1 mode a missing race is read as the player's race, so the race-specific
        // factors below still apply.
        if ( Instance.GameMode == GameModeType.Betrayal_EXP1 && Race == RaceType.None )
            Race = Instance.PlayerRace;

        float workingResult = 0f;
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine ).Add( "= GetScienceMultiplier" );
        }
        // The two bases accumulate separately from the tech loop, and finalMultiplier below starts
        // from baseMultiplierNonOutpost.
        float baseMultiplierNonOutpost = 1f;
        float baseMultiplierOutpost = 1f;
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine ).Add( "baseMultiplierNonOutpost = " ).Add( baseMultiplierNonOutpost );
            LogTarget.Add( Environment.NewLine ).Add( "baseMultiplierOutpost = " ).Add( baseMultiplierOutpost );
        }
        if ( UnlockedTechs != null )
        {
            for ( int i = 0; i < UnlockedTechs.Count; i++ )
            {
                // Only values strictly above 1 are applied, so a tech at 1 or less leaves that
                // base unchanged and adds no line to the parts text; a single tech can raise both
                // bases.
                if ( UnlockedTechs[i].GetData().ScienceOutpostBenefitMultiplier > 1f )
                {
                    workingResult = UnlockedTechs[i].GetData().ScienceOutpostBenefitMultiplier;
                    baseMultiplierOutpost *= workingResult;
                    if ( LogTarget != null )
                    {
                        LogTarget.Add( Environment.NewLine ).Add( "since has " ).Add( UnlockedTechs[i].ToString() ).Add( " baseMultiplierOutpost *= tech.ScienceOutpostBenefitMultiplier = " ).Add( baseMultiplierOutpost );
                    }
                    if ( WriteString )
                        this.ScienceMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_TechOutpost" ), workingResult.ToString( "#,##0.##" ), UnlockedTechs[i].GetData().Name );
                }
                if ( UnlockedTechs[i].GetData().ScientificResearchMultiplier > 1f )
                {
                    workingResult = UnlockedTechs[i].GetData().ScientificResearchMultiplier;
                    baseMultiplierNonOutpost *= workingResult;
                    if ( LogTarget != null )
                    {
                        LogTarget.Add( Environment.NewLine ).Add( "since has " ).Add( UnlockedTechs[i].ToString() ).Add( " baseMultiplierNonOutpost *= tech.ScientificResearchMultiplier = " ).Add( baseMultiplierNonOutpost );
                    }
                    if ( WriteString )
                        this.ScienceMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_Tech" ), workingResult.ToString( "#,##0.##" ), UnlockedTechs[i].GetData().Name );
                }
            }
        }
        float outpostBoostMultiplier = 1f;
        float finalMultiplier = baseMultiplierNonOutpost;
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine ).Add( "finalMultiplier = baseMultiplierNonOutpost = " ).Add( finalMultiplier );
        }
        Instance.DoForPlanetsAndOutposts( delegate ( MetaMapNode node )
        {
        } );
        // Stagnation cuts the rate to a tenth. Through GetScienceEffectiveMonths, a 12-month item
        // at a multiplier of 1 then takes 120 months.
        if ( Race.GetData().State.GetHasEventAnywhere( NodeEventType.TechnologyResearchStagnation ) )
        {
            workingResult = 0.1f;
            finalMultiplier = finalMultiplier * workingResult;
            if ( WriteString )
                this.ScienceMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_TechnologyResearchStagnation" ), workingResult.ToString( "#,##0.##" ) );
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine ).Add( "race has TechnologyResearchStagnation, so finalMultiplier /= 10f = " ).Add( workingResult );
            }
        }
        // Race-specific factors apply only when a race is known. With RaceType.None the result is
        // the tech product, cut by stagnation if that applies.
        if ( Race != RaceType.None )
        {
            workingResult = Race.GetData().State.TechnicalProwess;
            finalMultiplier *= workingResult;
            if ( WriteString )
                this.ScienceMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_OwnerTechnicalProwess" ), workingResult.ToString( "#,##0.##" ) );
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine ).Add( "finalMultiplier *= Race.GetData().State.TechnicalProwess = " ).Add( workingResult );
            }
            // A non-spacefaring race gets a doubled rate on top of its prowess.
            if ( !Race.GetData().State.IsSpacefaring )
            {
                workingResult = 2f;
                finalMultiplier *= workingResult;
                if ( WriteString )
                    this.ScienceMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_NonSpacefaring" ), workingResult.ToString( "#,##0.##" ) );
                if ( LogTarget != null )
                {
                    LogTarget.Add( Environment.NewLine ).Add( "race is not spacefaring, so finalMultiplier *= 2 = " ).Add( workingResult );
                }
            }
        }

        if ( Race != RaceType.None )
        {
            outpostBoostMultiplier = 1f;
            Instance.DoForPlanetsAndOutposts( delegate ( MetaMapNode node )
            {
            } );
        }
        return finalMultiplier;
    }

    /// <summary>
    /// Multiplies each unlocked tech's OutpostAndBuildingConstructionSpeedMultiplier above 1 into
    /// baseMultiplier. For a known race it then applies the race's ConstructionSpeedMultiplier.
    /// WriteString rebuilds ManufacturingMultiplierParts with one localized line per factor.
    /// </summary>
    public float GetManufacturingMultiplier( List<TechType> UnlockedTechs, RaceType Race = RaceType.None, bool WriteString = false )
    {
        if ( WriteString )
            this.ManufacturingMultiplierParts = "";

        if ( Instance.GameMode == GameModeType.Betrayal_EXP1 && Race == RaceType.None )
            Race = Instance.PlayerRace;

        float workingResult = 0f;
        float baseMultiplier = 1f;
        if ( UnlockedTechs != null )
        {
            for ( int i = 0; i < UnlockedTechs.Count; i++ )
            {
                if ( UnlockedTechs[i].GetData().OutpostAndBuildingConstructionSpeedMultiplier > 1f )
                {
                    workingResult = UnlockedTechs[i].GetData().OutpostAndBuildingConstructionSpeedMultiplier;
                    // With no race, each tech factor is further scaled by
                    // Mat.AdjustSeverityAround1Float of the product so far, with 3f as its second
                    // argument. That product grows as the loop runs, so the order of UnlockedTechs
                    // can change the result. The parts text shows the scaled factor.
                    if ( Race == RaceType.None )
                        workingResult *= Mat.AdjustSeverityAround1Float( baseMultiplier, 3f );
                    baseMultiplier *= workingResult;
                    if ( WriteString )
                        this.ManufacturingMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_Tech" ), workingResult.ToString( "#,##0.##" ), UnlockedTechs[i].GetData().Name );
                }
            }
        }
        float outpostBoostMultiplier = 1f;
        float finalMultiplier = baseMultiplier;

        Instance.DoForPlanetsAndOutposts( delegate ( MetaMapNode node )
        {
        } );

        if ( Race != RaceType.None )
        {
            outpostBoostMultiplier = 1f;
            Instance.DoForPlanetsAndOutposts( delegate ( MetaMapNode node )
            {
            } );

            // Read from the race's type data rather than its State. Example: a tech base of 2 and
            // a race value of 1.25 give 2.5.
            workingResult = Race.GetData().ConstructionSpeedMultiplier;
            finalMultiplier *= workingResult;
            if ( WriteString )
                this.ManufacturingMultiplierParts += "\n" + String.Format( Language.Current.GetValue( "ConstructionMultiplier_OwnerConstructionMultiplier" ), workingResult.ToString( "#,##0.##" ) );
        }

        return finalMultiplier;
    }

    public int GetScienceEffectiveMonths( int OriginalMonths, List<TechType> UnlockedTechs, RaceType Race )
    {
        return this.GetScienceEffectiveMonths( OriginalMonths, UnlockedTechs, Race, null );
    }
    /// <summary>
    /// Turns a base duration into the adjusted one: months = ceil(OriginalMonths / multiplier),
    /// raised to at least 3. Example: 12 months at a multiplier of 1.5 give 8; at 10 they give
    /// ceil(1.2) = 2, which is raised to 3; at 0.3 they give 40. WriteString is passed as false, so
    /// ScienceMultiplierParts keeps its previous text.
    /// </summary>
    public int GetScienceEffectiveMonths( int OriginalMonths, List<TechType> UnlockedTechs, RaceType Race, ZenmevelCharacterBuffer LogTarget )
    {
        float multiplier = GetScienceMultiplier( UnlockedTechs, Race, false, LogTarget );
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine ).Add( "= GetScienceEffectiveMonths" );
        }
        // Rounding up counts any fractional month as a whole one: 10 / 3 = 3.33 becomes 4.
        int months = Mathf.CeilToInt( (float)OriginalMonths / multiplier );
        if ( LogTarget != null )
        {
            LogTarget.Add( Environment.NewLine ).Add( "months = Mathf.CeilToInt( (float)OriginalMonths / multiplier ) = " ).Add( months );
        }
        if ( months < 3 )
        {
            months = 3;
            if ( LogTarget != null )
            {
                LogTarget.Add( Environment.NewLine ).Add( "months = Max(3,months) = " ).Add( months );
            }
        }
        return months;
    }
    /// <summary>
    /// Uses the same formula and floor of 3 as GetScienceEffectiveMonths, with the manufacturing
    /// multiplier, and leaves ManufacturingMultiplierParts untouched.
    /// </summary>
    public int GetManufacturingEffectiveMonths( int OriginalMonths, List<TechType> UnlockedTechs, RaceType Race )
    {
        float multiplier = this.GetManufacturingMultiplier( UnlockedTechs, Race, false );
        int months = Mathf.CeilToInt( (float)OriginalMonths / multiplier );
        if ( months < 3 )
            months = 3;
        return months;
    }
    /// <summary>
    /// Expansion.None marks content that needs no expansion, so it counts as enabled.
    /// </summary>
    public bool GetIsExpansionEnabled( Expansion Expansion )
    {
        if ( Expansion == Expansion.None ) return true;
        return EnabledExpansions.Contains( Expansion );
    }
    /// <summary>
    /// With no creating race, this returns the player's design for Type, creating and caching it on
    /// first request. For any other race the lookup goes to that race's state.
    /// </summary>
    public ShipDesign GetDesignOrNull( ShipType Type, RaceType CreatingRace = RaceType.None )
    {
        ShipTypeData typeData = Type.GetData();
        if ( CreatingRace == RaceType.None )
        {
            //the base one for the player
            if ( PlayerDesigns_DoNotDirectlyReference[Type] != null )
                return PlayerDesigns_DoNotDirectlyReference[Type];
            // A disabled expansion returns null without caching anything, so the design is created
            // on a later call once the expansion is enabled.
            if ( !Instance.GetIsExpansionEnabled( Type.GetData().RelatedExpansion ) )
                return null; //can't have it, keep it null

            //create one for them
            ShipDesign newDesign = ShipDesign.Create( Type.GetData(), CreatingRace );
            // Random rolls are applied once, before caching, so later calls return the same rolled
            // design.
            newDesign.DoRandomRolls( CreatingRace );
            PlayerDesigns_DoNotDirectlyReference[Type] = newDesign;
            return newDesign;
        }
        return CreatingRace.GetData().State.GetDesignOrNull( Type );
    }
    /// <summary>
    /// Adds one pirate base for the race unless the race is None, 100 bases already exist, the race
    /// is marked not piratical, or it is not spacefaring.
    /// </summary>
    public void AddNewPirateBase( RaceType BaseRaceType, RaceActionType LogType )
    {
        if ( BaseRaceType == RaceType.None ) return;
        if ( PirateBases.Count >= 100 ) return;
        if ( BaseRaceType.GetData().IsNotPiratical ) return;
        if ( BaseRaceType.GetData().State.IsNotSpacefaring )
            return;
        PirateBases.Add( PirateBaseData.Create( BaseRaceType ) );
        // The founding month is written only while the field is 0, so the first base sets it; a
        // base founded before month 1 floors to 0 and leaves the field to be set by a later one.
        if ( FirstPirateBaseFoundedInMonth == 0 )
            FirstPirateBaseFoundedInMonth = Mathf.FloorToInt( SolarMonths );
        // RaceActionType.None skips the log entry, so callers can add a base without recording an
        // action.
        if ( LogType != RaceActionType.None )
        {
            //log what happened
            RaceAction action = RaceAction.Create( BaseRaceType.GetData().State, LogType );
            action.RelatedRaceType = BaseRaceType;
            BaseRaceType.GetData().State.PassiveLogAction( action );
        }
    }

    public int GetGameSecond()
    {
        return this.GetGameSecond( SolarMonths );
    }
    /// <summary>
    /// Twenty game seconds per solar month, floored: a SolarDate of 2.57 gives 51.4, which is
    /// returned as 51.
    /// </summary>
    public int GetGameSecond( float SolarDate )
    {
        float gameMinute = SolarDate;
        float gameSecond = gameMinute * 20.0f;
        return Mathf.FloorToInt( gameSecond );
    }

    /// <summary>
    /// Places one BlackMarket child node at a randomly chosen major dockable planet's location,
    /// optionally skipping planets owned by the player's race. Nothing is placed when no planet
    /// qualifies. The planet is drawn with the caller's Random rather than PermanentRandom.
    /// </summary>
    public void SeedBlackMarket( MersenneTwister Random, bool ExcludePlayerRace )
    {
        List<MetaMapNode> possiblePlanets = new List<MetaMapNode>();
        for ( int i = 0; i < Instance.AllPlanets.Count; i++ )
        {
            MetaMapNode planet = Instance.AllPlanets[i];
            if ( !planet.TypeData.IsMajorDockableNode )
                continue;

            if ( ExcludePlayerRace && planet.Owner.Type == Instance.PlayerRace )
                continue;
            possiblePlanets.Add( planet );
        }
        if ( possiblePlanets.Count <= 0 ) return;
        MetaMapNode newParent = possiblePlanets[Random.Next( 0, possiblePlanets.Count )];
        MetaMapTypeData.Helper_PlaceChildNode( Random, MetaMapNodeType.BlackMarket, newParent.Location, RaceType.None );
    }
    /// <summary>
    /// True while CurrentCombat is set.
    /// </summary>
    public bool GetIsInNonSimulationCombat()
    {
        return CurrentCombat != null;
    }

    /// <summary>
    /// Visits only planets whose type is a major dockable node, in AllPlanets order.
    /// </summary>
    public void DoForPlanets( MetaMapNode.ProcessorDelegate processor )
    {
        for ( int i = 0; i < Instance.AllPlanets.Count; i++ )
        {
            MetaMapNode planet = Instance.AllPlanets[i];
            if ( !planet.TypeData.IsMajorDockableNode )
                continue;

            processor( planet );
        }
    }
    public void DoForPlanetsMeeting( MetaMapNode.EvaluatorDelegate evaluator, MetaMapNode.ProcessorDelegate processor )
    {
        for ( int i = 0; i < Instance.AllPlanets.Count; i++ )
        {
            MetaMapNode planet = Instance.AllPlanets[i];
            if ( !planet.TypeData.IsMajorDockableNode )
                continue;
            // A null evaluator means every planet is processed.
            if ( evaluator != null && !evaluator( planet ) )
                continue;

            processor( planet );
        }
    }
    /// <summary>
    /// Walks all map nodes rather than AllPlanets and takes every dockable node except
    /// market-dockable ones, so it reaches nodes outside AllPlanets as well.
    /// </summary>
    public void DoForPlanetsAndOutposts( MetaMapNode.ProcessorDelegate processor )
    {
        for ( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = Instance.AllMetaMapNodes[i];
            if ( !node.TypeData.IsDockableNode )
                continue;
            if ( node.TypeData.IsMarketDockable )
                continue;

            processor( node );
        }
    }


    /// <summary>
    /// In prediction mode only the JoinFederation consequences are recorded, one per founding race.
    /// Otherwise it also sets HasFederationFormed, puts each founder in the Federation alliance
    /// with a FoundingPartner influence shift of 50, fires a join notification per race, and
    /// finally fires one federation-formed notification for the whole list.
    /// </summary>
    public void DoFederationFormationLogic( List<RaceState> FoundingRaces, bool DoPredictionOnly )
    {
        if ( !DoPredictionOnly )
            HasFederationFormed = true;
        for ( int i = 0; i < FoundingRaces.Count; i++ )
        {
            Contract.AddConsequence( ConsequenceType.JoinFederation, DoPredictionOnly, FoundingRaces[i].TypeData.Name );
            if ( !DoPredictionOnly )
            {
                FoundingRaces[i].CurrentAlliance = AllianceType.Federation;
                // This is already inside the non-prediction branch, so false is passed as the
                // prediction flag.
                FoundingRaces[i].ShiftInfluence( InfluenceFactorType.FoundingPartner, 50f, false );
                NotificationTypeData.Hook_RaceJoinsFederation( FoundingRaces[i].TypeData.Type, true );
            }
        }
        if ( !DoPredictionOnly )
            NotificationTypeData.Hook_FederationFormed( FoundingRaces );
    }


    /// <summary>
    /// Draws a bribe type from the shared draw bag with PermanentRandom and adds one to the
    /// player's count of that type.
    /// </summary>
    public BribeType GrantBribeItem()
    {
        BribeType pulled = BribeTypeData.RandomBribesDrawBag.PickRandomItemAndReplace( Configuration.PermanentRandom ).Type;
        this.PlayerBribeItems[pulled]++;
        return pulled;
    }

    /// <summary>
    /// Computes where a newly appended ticker item would start: the leftmost item's offset plus
    /// each item's unwrapped width and a gap of 100. Example: the leftmost item at -200 with items
    /// 300 and 150 wide gives -200 + 400 + 250 = 450. An empty ticker starts just past the right
    /// edge, at ActualWidth + 10.
    /// </summary>
    public int GetHypotheticalXOffsetOfNextTickerItem()
    {
        if ( BleatNewsTicker.Count <= 0 )
            return Game.Instance.ActualWidth + 10;
        float runningOffset = BleatNewsTickerXOffsetOfLeftmostItem;
        for ( int i = 0; i < BleatNewsTicker.Count; i++ )
        {
            IBleat bleat = BleatNewsTicker[i];
            runningOffset += bleat.GetUnwrappedWidthForTicker() + 100;
        }
        return Mathf.RoundToInt( runningOffset );
    }

    /// <summary>
    /// Picks the alien who speaks for a race. Where the race has a per-planet role, one tied to
    /// Node is preferred; otherwise the pick comes from the race's planets or from world-level
    /// lists. Races not handled here return null, as does any race with no candidate.
    /// </summary>
    public Alien GetBleaterFor( RaceType Race, MetaMapNode Node )
    {
        switch ( Race )
        {
            case RaceType.Skylaxian:
                return Instance.SkylaxianSpeakerForTheSenate;
            case RaceType.Thoraxian:
                if ( Node != null && Node.HiveQueen != null )
                    return Node.HiveQueen;
                //OK, find the oldest one
                Alien oldestQueen = null;
                // Scans the race's planets for hive queens and keeps the one with the earliest
                // SolarMonthAdded.
                Race.GetData().State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.HiveQueen == null ) return;
                    // The earliest SolarMonthAdded is the oldest queen. If two queens tie, the one on
                    // the planet visited first wins.
                    if ( oldestQueen == null || planet.HiveQueen.SolarMonthAdded < oldestQueen.SolarMonthAdded )
                        oldestQueen = planet.HiveQueen;
                } );
                return oldestQueen;
            case RaceType.Evuck:
                //Just a random one
                if ( EvuckCouncilMembers.Count <= 0 )
                    return null;
                return EvuckCouncilMembers[Configuration.PermanentRandom.Next( 0, EvuckCouncilMembers.Count )];
            case RaceType.Peltian:
                if ( Node != null && Node.Spokespeltian != null )
                    return Node.Spokespeltian;
                //If the planet doesn't have one, then pick one that does
                tempStatic_GetBleaterFor.Clear();
                // The shared scratch list is cleared before filling and again after the pick, so
                // candidates from an earlier lookup are not mixed in.
                Race.GetData().State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.Spokespeltian == null ) return;
                    tempStatic_GetBleaterFor.Add( planet.Spokespeltian );
                } );
                if ( tempStatic_GetBleaterFor.Count <= 0 )
                    return null;
                Alien alien = tempStatic_GetBleaterFor[Configuration.PermanentRandom.Next( 0, tempStatic_GetBleaterFor.Count )];
                tempStatic_GetBleaterFor.Clear();
                return alien;
            case RaceType.Boarine:
                if ( Node != null && Node.BoarineRegent != null )
                    return Node.BoarineRegent;
                //If the planet doesn't have one, then pick one that does
                tempStatic_GetBleaterFor.Clear();
                Race.GetData().State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.BoarineRegent == null ) return;
                    tempStatic_GetBleaterFor.Add( planet.BoarineRegent );
                } );
                if ( tempStatic_GetBleaterFor.Count <= 0 )
                    return null;
                alien = tempStatic_GetBleaterFor[Configuration.PermanentRandom.Next( 0, tempStatic_GetBleaterFor.Count )];
                tempStatic_GetBleaterFor.Clear();
                return alien;
            case RaceType.Acutian:
                // A planet can hold several Acutian CEOs, so a random one from Node is taken. The
                // fallback pools every CEO across the race's planets.
                if ( Node != null && Node.AcutianCEOs.Count > 0 )
                    return Node.AcutianCEOs[Configuration.PermanentRandom.Next( 0, Node.AcutianCEOs.Count )];
                //If the planet doesn't have one, them pick a random one
                tempStatic_GetBleaterFor.Clear();
                Race.GetData().State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    tempStatic_GetBleaterFor.AddRange( planet.AcutianCEOs );
                } );
                if ( tempStatic_GetBleaterFor.Count <= 0 )
                    return null;
                alien = tempStatic_GetBleaterFor[Configuration.PermanentRandom.Next( 0, tempStatic_GetBleaterFor.Count )];
                tempStatic_GetBleaterFor.Clear();
                return alien;
            case RaceType.Burlust:
                // Node's prime warlord comes first, then any warlord on Node. The race-wide
                // fallback considers only each planet's prime warlord.
                if ( Node != null && Node.GetPrimeBurlustWarlord() != null )
                    return Node.GetPrimeBurlustWarlord();
                if ( Node != null && Node.BurlustWarlords.Count > 0 )
                    return Node.BurlustWarlords[Configuration.PermanentRandom.Next( 0, Node.BurlustWarlords.Count )];
                //If the planet doesn't have one, them pick a random one
                tempStatic_GetBleaterFor.Clear();
                Race.GetData().State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.GetPrimeBurlustWarlord() != null )
                        tempStatic_GetBleaterFor.Add( planet.GetPrimeBurlustWarlord() );
                } );
                if ( tempStatic_GetBleaterFor.Count <= 0 )
                    return null;
                alien = tempStatic_GetBleaterFor[Configuration.PermanentRandom.Next( 0, tempStatic_GetBleaterFor.Count )];
                tempStatic_GetBleaterFor.Clear();
                return alien;
            case RaceType.Andor:
                if ( AndorPartySpeakers.Count <= 0 )
                    return null;
                // Returns the first speaker, in list order, who speaks for the current ruling
                // party. A random speaker is chosen only when none matches.
                for ( int i = 0; i < AndorPartySpeakers.Count; i++ )
                {
                    Alien speaker = AndorPartySpeakers[i];
                    if ( speaker.AndorIsSpeakerFor != Instance.AndorRulingParty )
                        continue;
                    return speaker;
                }
                return AndorPartySpeakers[Configuration.PermanentRandom.Next( 0, AndorPartySpeakers.Count )];
        }
        return null;
    }

    /// <summary>
    /// Replaces the Senate speaker with a newly created Skylaxian, announces it with a bleat and
    /// gives the former speaker 180 more months to live. It then kills every living Skylaxian other
    /// than the new speaker whose death month has already passed. The former speaker, just pushed
    /// 180 months ahead, is spared by that test, and the cleanup runs only when there was a former
    /// speaker.
    /// </summary>
    public void ElectNewSkylaxianSpeaker()
    {
        Alien oldSpeaker = SkylaxianSpeakerForTheSenate;
        SkylaxianSpeakerForTheSenate = Alien.CreateNewOnServerOnly( RaceType.Skylaxian, null );
        RacialBleat bleat = RacialBleat.Create( BleatType.NewSkylaxianSenateSpeaker, RaceType.Skylaxian, null );
        Instance.AddNewBleat( bleat );

        //Now kill off any Skylaxians who are overstaying their welcome
        if ( oldSpeaker != null )
        {
            oldSpeaker.SolarMonthWillDieOn = SolarMonths + 180f;

            for ( int i = 0; i < AllAliensEver.Count; i++ )
            {
                Alien alien = AllAliensEver[i];
                if ( alien.Race != RaceType.Skylaxian )
                    continue;
                if ( alien.IsDead )
                    continue;
                if ( alien == SkylaxianSpeakerForTheSenate )
                    continue;
                if ( SolarMonths < alien.SolarMonthWillDieOn )
                    continue;
                alien.EnsureIsDead();
            }
        }
    }

    /// <summary>
    /// Tops the council back up to seven, creating each new member on the Evuck homeworld and
    /// keeping existing members. It does nothing while the Evuck are not alive or no homeworld can
    /// be found, so the council can stay below seven until one exists.
    /// </summary>
    public void RepopulateEvuckCouncilMembers()
    {
        if ( !RaceType.Evuck.GetData().State.GetIsStillAlive( true ) )
            return; //they are dead, they don't need anymore council members

        MetaMapNode evuckHomeworld = FindEvuckHomeworld_SettingItIfNecessary();
        if ( evuckHomeworld == null )
            return; //wait until we get a homeworld to populate them
        while ( EvuckCouncilMembers.Count < 7 )
            EvuckCouncilMembers.Add( Alien.CreateNewOnServerOnly( RaceType.Evuck, evuckHomeworld ) );
    }

    /// <summary>
    /// Looks up the stored homeworld. If that node is missing or no longer Evuck-owned, it is
    /// replaced by the race's most compatible owned planet, whose PrimaryKeyID is stored. If no
    /// such planet exists, the stored ID is left as it was and null is returned, so the next call
    /// tries again.
    /// </summary>
    public MetaMapNode FindEvuckHomeworld_SettingItIfNecessary()
    {
        MetaMapNode evuckHomeworld = Instance.FindMetaMapNodeByID( RaceType.Evuck.GetData().State.CurrentHomeworldID );
        if ( evuckHomeworld == null || evuckHomeworld.Owner.Type != RaceType.Evuck )
        {
            //If the current homeworld doesn't exist for somehow, or has been taken away,
            //find a new one
            evuckHomeworld = RaceType.Evuck.GetData().State.GetMostCompatibleOwnedPlanet();
            if ( evuckHomeworld != null )
                RaceType.Evuck.GetData().State.CurrentHomeworldID = evuckHomeworld.PrimaryKeyID;
        }
        return evuckHomeworld;
    }
    /// <summary>
    /// With DoPredictionOnly false, a random council member is killed, the assassination is
    /// counted, the member is removed and the council is refilled; in prediction only a generic
    /// consequence is recorded. Either way the Evuck influence shift, the murderer logic and the
    /// punishment of other races run, with the prediction flag passed through.
    /// </summary>
    public void DoEvuckCouncilMemberAssassinationLogic( bool DoPredictionOnly )
    {
        if ( EvuckCouncilMembers.Count <= 0 )
            return; //shouldn't be possible, but let's avoid a crash here anyhow
        if ( !DoPredictionOnly )
        {
            Alien killed = EvuckCouncilMembers[Configuration.PermanentRandom.Next( 0, EvuckCouncilMembers.Count )];
            // The consequence uses the victim's name, taken before the kill.
            Contract.AddConsequence( ConsequenceType.AlienDied, DoPredictionOnly, killed.Name );

            //actually kill someone
            killed.EnsureIsDead();
            Instance.NumberOfEvuckCouncilAssassinations++;
            // Removal comes before repopulating, so RepopulateEvuckCouncilMembers sees the gap and
            // adds a new member while the Evuck and their homeworld still exist.
            this.EvuckCouncilMembers.Remove( killed );
            RepopulateEvuckCouncilMembers();
        }
        else
        {
            Contract.AddConsequence( ConsequenceType.AlienDied, DoPredictionOnly, Language.Current.GetValue( "AnEvuckCouncilMember" ) );
        }
        RaceType.Evuck.GetData().State.ShiftInfluence( InfluenceFactorType.KillingOurCouncilMembers, 200f, DoPredictionOnly );
        Instance.DoScaryMurdererAndImpressiveMurdererLogic( RaceType.Evuck, DoPredictionOnly );
        //apply punishment
        Instance.DoForRacesMeeting( null, delegate ( RaceState race )
        {
            // Skips the Evuck themselves and any race whose type equals its own
            // PirateBaseRaceType.
            if ( race.TypeData.Type == RaceType.Evuck ||
                    race.TypeData.Type == race.PirateBaseRaceType )
                return;
            //these repeat for each government, but there's no way to sort it out to do nothing per government
            if ( !DoPredictionOnly )
                race.NumberOfXEvuckCouncilMembersAssassinated++;
            race.ShiftInfluence( InfluenceFactorType.AtrocityLevel_Minor, 100f, DoPredictionOnly );
        } );
    }

    /// <summary>
    /// Drops a bleat with no author, or one whose author's race is not spacefaring. An accepted
    /// bleat goes into both the full history and the scroll queue.
    /// </summary>
    public void AddNewBleat( RacialBleat FullyPopulatedBleat )
    {
        if ( FullyPopulatedBleat.Author == null )
        {
            return;
        }
        if ( !FullyPopulatedBleat.Author.Race.GetData().State.IsSpacefaring )
            return;
        AllBleatsEver.Add( FullyPopulatedBleat );
        BleatScrollQueue.Add( FullyPopulatedBleat );
    }
    /// <summary>
    /// A text-only bleat skips the author and spacefaring checks above, so it is always queued; the
    /// created bleat is returned.
    /// </summary>
    public TextOnlyBleat AddNewBleat( String Text )
    {
        TextOnlyBleat bleat = TextOnlyBleat.Create( Text );
        AllBleatsEver.Add( bleat );
        BleatScrollQueue.Add( bleat );
        return bleat;
    }
    /// <summary>
    /// Counts council members whose EvuckDisposition equals Disposition; an empty council gives 0.
    /// </summary>
    public int GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition Disposition )
    {
        int count = 0;
        for ( int i = 0; i < Instance.EvuckCouncilMembers.Count; i++ )
        {
            Alien member = Instance.EvuckCouncilMembers[i];
            if ( member.EvuckDisposition != Disposition )
                continue;
            count++;
        }
        return count;
    }

    /// <summary>
    /// Maps each of seven non-Evuck races to its broadcast tower building. GetRaceForEvucksTower
    /// below is its inverse, and both return None for anything else, including Evuck, so the two
    /// switches must be kept in step.
    /// </summary>
    public NodeBuildingType GetEvucksTowerFor( RaceType Race )
    {
        switch ( Race )
        {
            case RaceType.Acutian:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian;
            case RaceType.Andor:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Andor;
            case RaceType.Boarine:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine;
            case RaceType.Burlust:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust;
            case RaceType.Peltian:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian;
            case RaceType.Skylaxian:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian;
            case RaceType.Thoraxian:
                return NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian;
            default:
                return NodeBuildingType.None;
        }
    }
    public RaceType GetRaceForEvucksTower( NodeBuildingType BuildingType )
    {
        switch ( BuildingType )
        {
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian:
                return RaceType.Acutian;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Andor:
                return RaceType.Andor;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine:
                return RaceType.Boarine;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust:
                return RaceType.Burlust;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian:
                return RaceType.Peltian;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian:
                return RaceType.Skylaxian;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian:
                return RaceType.Thoraxian;
            default:
                return RaceType.None;
        }
    }
    /// <summary>
    /// True once a BurlustPsyopsVirusDevelopmentCenter exists or is under construction anywhere, as
    /// reported by the called helper.
    /// </summary>
    public bool GetHasEveryoneGoneStarkRavingMad()
    {
        return Instance.GetBuildingExistsOrIsUnderConstructionAnywhere( NodeBuildingType.BurlustPsyopsVirusDevelopmentCenter, false );
    }

    /// <summary>
    /// Appends trimmed, non-empty lines from the named file to list without clearing it first. The
    /// path is CurrentDirectory with filename joined directly, so filename must carry any separator
    /// it needs.
    /// </summary>
    public void ReadNameParts( List<string> list, string filename )
    {
        string fullFilePath = Configuration.CurrentDirectory + filename;
        if ( File.Exists( fullFilePath ) )
        {
            //Read from the file
            try
            {
                // The whole file is read before any line is added, so a read error is logged and
                // leaves list unchanged.
                string[] lines = File.ReadAllLines( fullFilePath );
                for ( int i = 0; i < lines.Length; i++ )
                {
                    String sanitized = lines[ i ].Trim();
                    if ( sanitized.Length <= 0 )
                        continue; //hey, no need to blank out blank lines
                    list.Add( sanitized );
                }
            }
            catch ( Exception e )
            {
                ZenmevelDebugging.ZenmevelDebugLog( e );
            }
        }
        // The warning tests the list's total count, so entries already in list before the call
        // suppress it even when the file added none.
        if ( list.Count <= 0 )
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Warning: ReadNameParts unable to get any valid entries from " + filename, Verbosity.Displayed );
    }
}
