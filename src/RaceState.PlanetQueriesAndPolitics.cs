/*
 * These RaceState members answer questions about one race by scanning the world's node lists and
 * keeping only what the race owns. They also pick techs to research, unlock them, turn attitude
 * and influence into multipliers, run the Skylaxian and Andor elections, and set the influence
 * each contract category needs. Planet scans keep major dockable nodes whose Owner is this race's
 * TypeData. Outpost and dockable scans count player-owned nodes only for a race whose Type is None
 * or that is betrayal controlled. Random picks fill shared scratch lists (workingNodes,
 * workingArmadas and the tempStatic lists), clear them first, and draw with
 * Configuration.PermanentRandom.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class RaceState {
    /// <summary>
    /// Only factors whose IsNegative flag matches the sign of Influence are weighed, and an
    /// Influence of exactly zero counts as positive. The first eligible factor is taken, and a
    /// later one replaces it only when its value is strictly larger, so a tie goes to the earlier
    /// enum value. The method returns None when no factor of the matching sign exists, so callers
    /// must handle None.
    /// </summary>
    public InfluenceFactorType GetMostSignificantInfluenceFactor() {
        bool isNegative = this.Influence < 0;
        InfluenceFactorType largestFactor = InfluenceFactorType.None;
        for ( InfluenceFactorType type = InfluenceFactorType.HatredFromFirstRace; type < InfluenceFactorType.Length; type++ ) {
            if ( type.GetData().IsNegative != isNegative ) continue; //must be the same sign as the overall, because otherwise you could see scenarios where one modest positive factor is pulling it down while a bunch of negative ones are boosting it, and show the positive one as the main one
            // The None check lets the first eligible factor in; without it, the comparison would
            // index InfluenceFactors with None.
            if ( largestFactor == InfluenceFactorType.None || this.InfluenceFactors[ type ] > this.InfluenceFactors[ largestFactor ] )
                largestFactor = type;
        }
        return largestFactor;
    }

    /// <summary>
    /// Calls the processor once for each major dockable node this race owns, in AllPlanets order.
    /// Destroyed planets are included here, unlike in GetRandomPlanet. Many averages and sums in
    /// this class are built on this method.
    /// </summary>
    public void DoForPlanets( MetaMapNode.ProcessorDelegate processor ) {
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                processor( node );
            }
        }
    }

    public MetaMapNode GetRandomPlanet() {
        // workingNodes is a scratch list shared by GetRandomPlanet and GetRandomOutpost. It is
        // cleared before filling so that nodes from an earlier call can't be picked, and cleared
        // again after the pick.
        workingNodes.Clear();
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                //disallow destroyed planets
                switch ( node.TypeData.Type ) {
                    case MetaMapNodeType.DestroyedHydralPlanet:
                    case MetaMapNodeType.DestroyedPlanet3:
                    case MetaMapNodeType.DestroyedPlanet2:
                    case MetaMapNodeType.DestroyedPlanet1:
                        // This continue sits inside a switch but applies to the enclosing for
                        // loop, so a destroyed planet skips the Add below.
                        continue;
                }

                workingNodes.Add( node );
            }
        }
        // Returns null when the race owns no major planet other than destroyed ones.
        if ( workingNodes.Count == 0 ) return null;
        // Next's upper bound is exclusive, so with 3 candidates the index is 0, 1 or 2, each
        // equally likely.
        MetaMapNode returnValue = workingNodes[Configuration.PermanentRandom.Next( 0, workingNodes.Count )];
        workingNodes.Clear();
        return returnValue;
    }

    /// <summary>
    /// When the race owns no major planet, the starting value of 100000 is returned unchanged, so
    /// callers get a large number rather than a sign that no planet was found. The default Impact
    /// is the literal-value kind.
    /// </summary>
    public float GetLowestOfAnyPlanet( RCIBarType BarType, RCIImpact Impact = RCIImpact.QuestEligibilityOnly_LiteralValue ) {
        float best = 100000;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best > node.GetRCIImpact( BarType, Impact ) )
                    best = node.GetRCIImpact( BarType, Impact );
            }
        }
        return best;
    }

    /// <summary>
    /// The first owned planet seeds the search and a later planet wins only when its value is
    /// strictly lower, so ties keep the earlier planet. Returns null when nothing is owned.
    /// </summary>
    public MetaMapNode GetPlanetWithLowest( RCIBarType BarType, RCIImpact Impact ) {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best == null )
                    best = node;
                else {
                    if ( best.GetRCIImpact( BarType, Impact ) > node.GetRCIImpact( BarType, Impact ) )
                        best = node;
                }
            }
        }
        return best;
    }
    /// <summary>
    /// The same search as GetPlanetWithLowest, but planets immune to positive RCI changes on this
    /// bar are skipped, so the result is always one an increase can affect. Returns null when every
    /// owned planet is immune.
    /// </summary>
    public MetaMapNode GetPlanetWithLowestThatCanBeIncreased( RCIBarType BarType, RCIImpact Impact ) {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( node.GetImmuneToRCIPositive( BarType ) ) continue;
                if ( best == null )
                    best = node;
                else {
                    if ( best.GetRCIImpact( BarType, Impact ) > node.GetRCIImpact( BarType, Impact ) )
                        best = node;
                }
            }
        }
        return best;
    }

    /// <summary>
    /// Mirror of GetPlanetWithLowest. The strict less-than means ties keep the planet met first.
    /// </summary>
    public MetaMapNode GetPlanetWithHighest( RCIBarType BarType, RCIImpact Impact ) {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best == null )
                    best = node;
                else {
                    if ( best.GetRCIImpact( BarType, Impact ) < node.GetRCIImpact( BarType, Impact ) )
                        best = node;
                }
            }
        }
        return best;
    }
    /// <summary>
    /// Skips planets immune to negative RCI changes on this bar, so a reduction aimed at the result
    /// can take effect. Returns null when none qualify.
    /// </summary>
    public MetaMapNode GetPlanetWithHighestThatCanBeReduced( RCIBarType BarType, RCIImpact Impact ) {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( node.GetImmuneToRCINegative( BarType ) ) continue;
                if ( best == null )
                    best = node;
                else {
                    if ( best.GetRCIImpact( BarType, Impact ) < node.GetRCIImpact( BarType, Impact ) )
                        best = node;
                }
            }
        }
        return best;
    }
    public MetaMapNode GetPlanetWithLowestPopulation() {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best == null )
                    best = node;
                else {
                    // Strict greater-than: of two planets with equal population, the one earlier
                    // in AllPlanets stays.
                    if ( best.GetTotalPopulation(false) > node.GetTotalPopulation(false) )
                        best = node;
                }
            }
        }
        return best;
    }

    public MetaMapNode GetPlanetWithMostSoldiers() {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best == null )
                    best = node;
                else {
                    // Compares the GroundSoldiers entry of each planet's Population. Ties keep the
                    // earlier planet, and null comes back when the race owns no major planet.
                    if ( best.Population[ProfessionType.GroundSoldiers] < node.Population[ProfessionType.GroundSoldiers] )
                        best = node;
                }
            }
        }
        return best;
    }
    public MetaMapNode GetPlanetWithMostEmergencyReserveSquadrons() {
        MetaMapNode best = null;
        for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
            MetaMapNode node = World.Instance.AllPlanets[i];
            if ( !node.TypeData.IsMajorDockableNode ) continue;
            if ( node.Owner == this.TypeData ) {
                if ( best == null )
                    best = node;
                else {
                    // Ties keep the earlier planet, so a race with every reserve at zero gets its
                    // first major planet.
                    if ( best.EmergencyReserveSquadrons < node.EmergencyReserveSquadrons )
                        best = node;
                }
            }
        }
        return best;
    }

    public MetaMapNode GetRandomOutpost() {
        workingNodes.Clear();
        // Outposts are found in AllMetaMapNodes rather than AllPlanets. They are dockable nodes
        // that are neither market dockables nor major dockables.
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( !node.TypeData.IsDockableNode ) continue;
            if ( node.TypeData.IsMarketDockable ) continue;
            if ( node.TypeData.IsMajorDockableNode ) continue;
            // A player-owned node counts only for a race whose Type is None or that is betrayal
            // controlled, and every other race skips it. A node not owned by the player counts
            // when its Owner is this race. DoForOutposts and DoForDockables repeat this filter, so
            // a change here must be made in all three.
            if ( node.GetIsPlayerOwned( true ) ) {
                if ( this.TypeData.Type != RaceType.None && !this.IsBetrayalControlledRace ) continue;
            } else {
                if ( node.Owner != this.TypeData ) continue;
            }
            workingNodes.Add( node );
        }
        // Returns null when no outpost passes the filter, and workingNodes is then left empty.
        if ( workingNodes.Count == 0 ) return null;
        MetaMapNode returnValue = workingNodes[Configuration.PermanentRandom.Next( 0, workingNodes.Count )];
        workingNodes.Clear();
        return returnValue;
    }

    /// <summary>
    /// Visits the same set of nodes GetRandomOutpost picks from, calling the processor on each
    /// instead of choosing one.
    /// </summary>
    public void DoForOutposts( MetaMapNode.ProcessorDelegate processor ) {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( !node.TypeData.IsDockableNode ) continue;
            if ( node.TypeData.IsMarketDockable ) continue;
            if ( node.TypeData.IsMajorDockableNode ) continue;
            if ( node.GetIsPlayerOwned( true ) ) {
                if ( this.TypeData.Type != RaceType.None && !this.IsBetrayalControlledRace ) continue;
            } else {
                if ( node.Owner != this.TypeData ) continue;
            }
            processor( node );
        }
    }
    /// <summary>
    /// The same filter as DoForOutposts without the major-dockable exclusion, so owned planets and
    /// outposts are both visited. Market dockables are still left out.
    /// </summary>
    public void DoForDockables( MetaMapNode.ProcessorDelegate processor ) {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( !node.TypeData.IsDockableNode ) continue;
            if ( node.TypeData.IsMarketDockable ) continue;
            if ( node.GetIsPlayerOwned( true ) ) {
                if ( this.TypeData.Type != RaceType.None && !this.IsBetrayalControlledRace ) continue;
            } else {
                if ( node.Owner != this.TypeData ) continue;
            }
            processor( node );
        }
    }
    public void DoForAttackFleets( MetaMapNode.ProcessorDelegate processor ) {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            // Unlike the other scans in this class, this one checks for null entries in
            // AllMetaMapNodes before reading TypeData.
            if ( node == null ) continue;
            if ( node.TypeData.Type != MetaMapNodeType.AttackFleet ) continue;
            if ( node.Owner != this.TypeData ) continue;
            processor( node );
        }
    }

    /// <summary>
    /// Peaceable actions are processed before military ones. Count is read again on each pass, so
    /// an action added to a list during processing is also visited.
    /// </summary>
    public void DoForActions( RaceAction.ProcessorDelegate processor ) {
        for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ ) {
            RaceAction action = this.CurrentPeaceableActions[i];
            processor( action );
        }
        for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ ) {
            RaceAction action = this.CurrentMilitaryActions[i];
            processor( action );
        }
    }

    public TechType GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup( TechnologyPriorityType PriorityGroup, TechResearchCategory ResearchCategory = TechResearchCategory.None ) {
        TechType returnVal = this.GetRandomResearchableTech( PriorityGroup, ResearchCategory );
        // The retry happens only when a specific group was asked for and came back empty. It drops
        // the group but keeps ResearchCategory. With PriorityGroup None there is no retry, because
        // it would repeat the same search.
        if ( PriorityGroup != TechnologyPriorityType.None && returnVal == TechType.None ) {
            returnVal = this.GetRandomResearchableTech( TechnologyPriorityType.None, ResearchCategory );
        }
        return returnVal;
    }

    /// <summary>
    /// Builds a candidate list in the shared tempStatic list and returns one entry at random, or
    /// None. Without a group, every tech from SolettaArray up that races may pick on their own,
    /// that matches the category (None matches any), and that has no invalidating reasons for
    /// RaceAlone research becomes a candidate.
    /// </summary>
    public TechType GetRandomResearchableTech( TechnologyPriorityType PriorityGroup, TechResearchCategory ResearchCategory ) {
        tempStatic_GetRandomResearchableTechs.Clear();
        TechType searching;
        if ( PriorityGroup == TechnologyPriorityType.None ) {
            for ( searching = TechType.SolettaArray ; searching < TechType.Length; searching++) {
                if ( searching.GetData().RacesWillNotChooseToResearchOnTheirOwn ) continue;
                if ( ResearchCategory != TechResearchCategory.None && ResearchCategory != searching.GetData().ResearchCategory ) continue;

                if ( searching.GetData().CheckForInvalidatingReasonsForDirectResearchBy( this, false, TechResearchKind.RaceAlone ).Count == 0 ) tempStatic_GetRandomResearchableTechs.Add( searching );
            }
        } else {
            // With a group, only that group's techs are tried. A tech that can't be researched yet
            // may instead add its directly researchable prerequisites. Those prerequisites are not
            // checked against the group, the category or RacesWillNotChooseToResearchOnTheirOwn.
            for ( searching = TechType.SolettaArray ; searching < TechType.Length; searching++) {
                if ( searching.GetData().PriorityGroup != PriorityGroup ) continue;
                // The Contains check keeps a tech from being listed twice. This matters when it
                // was already added as another tech's prerequisite, because a duplicate would
                // double its chance in the uniform pick.
                if ( tempStatic_GetRandomResearchableTechs.Contains( searching ) ) continue;
                if ( searching.GetData().RacesWillNotChooseToResearchOnTheirOwn ) continue;
                if ( ResearchCategory != TechResearchCategory.None && ResearchCategory != searching.GetData().ResearchCategory ) continue;

                if ( searching.GetData().CheckForInvalidatingReasonsForDirectResearchBy( this, false, TechResearchKind.RaceAlone ).Count == 0 ) tempStatic_GetRandomResearchableTechs.Add( searching );
                else if ( searching.GetData().AllPrerequisites != null ) {
                    //sees if its prereqs are researchable, so then they will chose it this turn after the prereqs are done
                    for ( int i = 0; i < searching.GetData().AllPrerequisites.Count; i++ ) {
                        // Prerequisites are checked only one level deep. For example, group techs
                        // A (researchable) and B (blocked; prerequisites C researchable, D
                        // blocked) give the candidates {A, C}, each drawn half the time.
                        if ( tempStatic_GetRandomResearchableTechs.Contains( searching.GetData().AllPrerequisites[i] ) ) continue;
                        if ( searching.GetData().AllPrerequisites[i].GetData().CheckForInvalidatingReasonsForDirectResearchBy( this, false, TechResearchKind.RaceAlone ).Count == 0 ) tempStatic_GetRandomResearchableTechs.Add( searching.GetData().AllPrerequisites[i] );
                    }
                }
            }
        }
        // Uniform draw over the candidates. An empty list yields TechType.None, which
        // GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup checks for.
        if ( tempStatic_GetRandomResearchableTechs.Count > 0 ) return tempStatic_GetRandomResearchableTechs[Configuration.PermanentRandom.Next( 0, tempStatic_GetRandomResearchableTechs.Count )];
        else return TechType.None;
    }

    public void UnlockTech( TechType Tech ) {
        // Unlocking a tech twice returns here, with no recalculation and no vaccine bleats.
        if ( this.ResearchedTechs.Contains( Tech ) ) return;
        // The tech is added first so that the forced recalculations below run with it already in
        // ResearchedTechs.
        this.ResearchedTechs.Add( Tech );
        //just force a recalc for all the nodes
        DoForPlanets( delegate( MetaMapNode node ) {
            for ( RCIBarType barType = RCIBarType.Economic; barType < RCIBarType.Length; barType++ ) {
                node.ShiftRCIValue( barType, 0, false ); //force a recalculation in case this tech would affect things
            }
        } );
        
        // One VaccineIsDiscovered bleat is posted for each disease whose PreventedBy is this tech.
        // A tech that prevents several diseases therefore posts several bleats.
        for ( DiseaseType diseaseType = DiseaseType.MaggotPox; diseaseType < DiseaseType.Length; diseaseType++ ) {
            DiseaseTypeData data = diseaseType.GetData();
            if ( data.PreventedBy != Tech ) continue;

            RacialBleat thisBleat = RacialBleat.Create( BleatType.VaccineIsDiscovered, this.TypeData.Type, null );
            thisBleat.RelatedDiseaseType = diseaseType;
            World.Instance.AddNewBleat( thisBleat );
        }
        // Hull and shield multipliers are recalculated last, after the planet shifts and bleats.
        this.RecalculateHullAndShieldMultipliers();
    }

    /// <summary>
    /// A positive attitude becomes attitude / 2, capped at Cap: attitude 40 gives 20, and 300 with
    /// Cap 100 gives 100. A negative attitude scales down from 1 and is floored at 0.01: -50 gives
    /// 0.5, and -100 or lower gives 0.01. Zero attitude, or no other race, gives 1.
    /// </summary>
    public float GetHappyMultiplierAgainstRace( RaceType OtherRace, int Cap ) {
        if ( OtherRace == RaceType.None ) return 1;

        float attitude = GetAttitude( OtherRace );
        if ( attitude > 0 ) {
            float returnVal = attitude / 2f;
            if ( returnVal > Cap ) returnVal = Cap;
            return returnVal;
        } else if ( attitude < 0 ) {
            float returnVal = 1f - ( -attitude / 100f );
            if ( returnVal < 0.01f ) returnVal = 0.01f;
            return returnVal;
        } else return 1;
    }
    /// <summary>
    /// The same mapping with the sign flipped. Attitude -40 gives 20, capped at Cap. Attitude 50
    /// gives 0.5, floored at 0.01 from 100 upward. Zero gives 1.
    /// </summary>
    public float GetMadMultiplierAgainstRace( RaceType OtherRace, int Cap ) {
        if ( OtherRace == RaceType.None ) return 1;
        
        float attitude = GetAttitude( OtherRace );
        if ( attitude < 0 ) {
            float returnVal = -attitude / 2f;
            if ( returnVal > Cap ) returnVal = Cap;
            return returnVal;
        } else if ( attitude > 0 ) {
            float returnVal = 1f - ( attitude / 100f );
            if ( returnVal < 0.01f ) returnVal = 0.01f;
            return returnVal;
        } else return 1;
    }

    /// <summary>
    /// Negative influence leaves the multiplier at 1. Otherwise it falls linearly with influence: 0
    /// gives about 0.9975 and 100 gives 0.75. At 201, (202 / 101) * 0.25 = 0.5, so the 0.5 floor
    /// holds from there up.
    /// </summary>
    public float GetInfluenceMultiplier() {
        float inf = this.Influence;
        if ( inf < 0 ) return 1;
        else {
            float result = 1 - ( ( inf + 1 ) / ( 100f + 1 ) * .25f );
            if ( result < .50f ) result = .50f;
            return result;
        }
    }

    public float GetRacialWellbeingMultiplier() {
        float total = 0;
        int count = 0;
        // The delegate captures total and count, so both change as DoForPlanets runs. Destroyed
        // planets owned by the race are averaged in too.
        this.DoForPlanets( delegate( MetaMapNode node ) {
            total += node.GetWellbeingMultiplier();
            count++;
        } );
        // A race with no major planets gets 0.5 rather than a division by zero.
        if ( count <= 0 ) return 0.5f;
        else return total / count;
    }

    public float GetCombinedCompatibilityForAllPlanetsWithDiplomatFactor( float FakeAddedAmount ) {
        // FakeAddedAmount counts only while the race has a player diplomat. Otherwise the real
        // total is used.
        if ( this.HasPlayerDiplomat )
            return this.GetCombinedCompatibilityForAllPlanets( FakeAddedAmount );
        else
            return this.GetCombinedCompatibilityForAllPlanets( 0 );
    }

    /// <summary>
    /// Sums GetCompatibilityForNonRCISpecific over the race's major planets and adds
    /// FakeAddedAmount. A race with no planets returns FakeAddedAmount alone.
    /// </summary>
    public float GetCombinedCompatibilityForAllPlanets( float FakeAddedAmount ) {
        float total = 0;
        this.DoForPlanets( delegate( MetaMapNode node ) {
            total += this.GetCompatibilityForNonRCISpecific( node );
        } );
        return total + FakeAddedAmount;
    }

    /// <summary>
    /// This is what we use for certain races for their own politics, I'm using this
    /// as an alternative to just doing some numbers while they are doing their move in order
    /// to prevent them from feeling suddenly jarringly changed, and also to avoid a situation
    /// where noting different really happens for a while due to the action order because
    /// they do issue-impacting actions at the same time as they change issues
    /// </summary>
    // Callers outside the month logic leave Month out: -1 is no multiple of 30 or 60, so no
    // election runs and only the senate seats are topped up.
    public void CheckForPoliticalChanges( int Month = -1 ) {
        switch ( this.TypeData.Type ) {
            case RaceType.Skylaxian:
                // C# gives 0 for 0 % 30, so Month 0 also triggers an election, as do 30, 60 and
                // later multiples.
                if ( Month % 30 == 0 ) {
                    this.DoSkylaxianElection();
                }

                // The senate is topped up to 40 seats after every check. After an election cuts it
                // to 26, this adds 14 new seats. Each new seat favors an issue when a draw of 0 to
                // 99 falls below GetChanceOfFavoring: a chance of 65 passes 65 of 100 draws, 0
                // never passes, and 100 or more always does.
                while ( this.PolitcalPowerBlockPositions.Count < 40 ) {
                    // The seat array is sized by PoliticalIssueType.Length so that every issue has
                    // a slot.
                    ZenmevelEnumIndexedArray_PoliticalIssueType<bool> newSeat = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>( PoliticalIssueType.Length );
                    this.PolitcalPowerBlockPositions.Add( newSeat );
                    for ( PoliticalIssueType issue = PoliticalIssueType.ProWar; issue < PoliticalIssueType.Length; issue++ ) {
                        newSeat[issue] = Configuration.PermanentRandom.Next( 0, 100 ) < this.GetChanceOfFavoring( issue );
                    }
                }
                break;
            case RaceType.Andor:
                // Andor changes come every 60 months, including Month 0. The ruling-party check
                // runs even for a dead race, but the election action is logged only while the race
                // is alive.
                if ( Month % 60 == 0 ) {
                    //this is practically incapsulated into nothing, or nearly, but I prefer doing it this way for the
                    //similarity to Skylax
                    World.Instance.CheckForAndorRulingPartyChange();
                    if ( this.GetIsStillAlive( true ) ) {
                        RaceAction action = RaceAction.Create( this, RaceActionType.AndorElection );
                        this.PassiveLogAction( action );
                    }
                }
                break;
        }
    }
    public void DoSkylaxianElection() {
        // A dead race returns before any culling, but CheckForPoliticalChanges still tops its
        // senate up to 40 afterwards.
        if ( this.GetIsStillAlive( true ) == false ) return; //this race is dead; they don't get an election

        //do some culling, so that some of them go off
        while ( this.PolitcalPowerBlockPositions.Count > 26 ) {
            // Seats are removed one at a time at uniformly random positions until 26 remain, so 14
            // of a full 40-seat senate leave.
            this.PolitcalPowerBlockPositions.RemoveAt( Configuration.PermanentRandom.Next( 0, this.PolitcalPowerBlockPositions.Count ) );
        }
        if ( this.GetIsStillAlive( true ) ) {
            RaceAction thisAction = RaceAction.Create( this, RaceActionType.SkylaxianElection );
            this.PassiveLogAction( thisAction );

            RacialBleat thisBleat = RacialBleat.Create( BleatType.SkylaxianElection, RaceType.Skylaxian, null );
            World.Instance.AddNewBleat( thisBleat );
        }
        // Next(0, 3) returns 0, 1 or 2, so a new speaker is elected on one election in three.
        if ( Configuration.PermanentRandom.Next( 0, 3 ) == 0 ) //so sometimes the speaker doesn't change, just to mix things up
            World.Instance.ElectNewSkylaxianSpeaker();
    }

    /// <summary>
    /// Returns a percent chance that a new Skylaxian senate seat favors an issue. Every other race,
    /// and any issue not listed, gets 0, so no new seat favors it.
    /// </summary>
    public int GetChanceOfFavoring( PoliticalIssueType Issue ) {
        switch ( this.TypeData.Type ) {
            case RaceType.Skylaxian:
                switch ( Issue ) {
                    //these are basically how good a planet does on locall-assessed healths of these
                    case PoliticalIssueType.ProInfrastructure:
                        // Base 50 plus each owned planet's Environmental impact for this issue,
                        // capped at 80. For example, two planets at +10 give 70. result is
                        // declared in this case but is in scope for the whole switch, so the later
                        // cases reuse it after assigning it.
                        float result = 50f;
                        DoForPlanets( delegate( MetaMapNode node ) {
                            result += node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.ProvokesSenateIssue_ProInfrastructure );
                        } );
                        if ( result > 80 ) result = 80;
                        return Mathf.RoundToInt( result );
                    case PoliticalIssueType.AntiTax:
                        // This issue starts lower, at 20, before the planets' Economic impacts are
                        // added.
                        result = 20f;
                        DoForPlanets( delegate( MetaMapNode node ) {
                            result += node.GetRCIImpact( RCIBarType.Economic, RCIImpact.ProvokesSenateIssue_AntiTax );
                        } );
                        if ( result > 80 ) result = 80;
                        return Mathf.RoundToInt( result );
                    case PoliticalIssueType.AntiCrime:
                        result = 50f;
                        DoForPlanets( delegate( MetaMapNode node ) {
                            result += node.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ProvokesSenateIssue_AntiCrime );
                        } );
                        if ( result > 80 ) result = 80;
                        return Mathf.RoundToInt( result );
                    case PoliticalIssueType.ProEnvironment:
                        result = 50f;
                        DoForPlanets( delegate( MetaMapNode node ) {
                            result += node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.ProvokesSenateIssue_ProEnvironment );
                        } );
                        // This is the only planet-based issue with a floor and no cap. A total of
                        // 100 or more makes every new seat favor it.
                        if ( result < 1 ) result = 1; //safety
                        return Mathf.RoundToInt( result );
                    case PoliticalIssueType.ProHealthcare:
                        result = 50f;
                        DoForPlanets( delegate( MetaMapNode node ) {
                            result += node.GetRCIImpact( RCIBarType.Medical, RCIImpact.ProvokesSenateIssue_ProHealthcare );
                        } );
                        if ( result > 80 ) result = 80;
                        return Mathf.RoundToInt( result );
                    case PoliticalIssueType.ProWar:
                        // subResult is declared here and, like result, is reused by the next two
                        // cases.
                        int subResult = 10;
                        World.Instance.DoForRacesMeeting( null, delegate ( RaceState racePerhapsMet ) {
                            // Each other met race this race does not like (attitude 0 or below) adds
                            // 10. The total is capped at 90.
                            if ( racePerhapsMet != this && this.GetAttitude( racePerhapsMet.TypeData.Type ) <= 0f ) subResult += 10;
                        } );
                        if ( subResult > 90 ) subResult = 90;
                        return subResult;
                    case PoliticalIssueType.ProTrade:
                        subResult = 50;
                        World.Instance.DoForRacesMeeting( null, delegate ( RaceState racePerhapsMet ) {
                            // Each met race moves the chance by half the amount its attitude sits
                            // above or below 25. Attitude 65 adds 20, -15 subtracts 20, and 28
                            // adds RoundToInt(1.5) = 2. There is no floor, so a negative total
                            // means no new seat favors trade.
                            subResult += Mathf.RoundToInt((this.GetAttitude( racePerhapsMet.TypeData.Type ) - 25 ) / 2);
                        } );
                        if ( subResult > 80 ) subResult = 80;
                        return subResult;
                    case PoliticalIssueType.ProTechnologySpread:
                        subResult = 30;
                        World.Instance.DoForRacesMeeting( null, delegate ( RaceState racePerhapsMet ) {
                            // Each met race adds twice the difference in researched tech counts.
                            // Being 10 techs ahead of one race adds 20, giving 50. The cap is 80,
                            // and there is no floor.
                            subResult += 2 * ( this.ResearchedTechs.Count - racePerhapsMet.ResearchedTechs.Count );
                        } );
                        if ( subResult > 80 ) subResult = 80;
                        return subResult;
                    case PoliticalIssueType.ProFederation:
                        // Non-positive influence leaves the chance at 1. Influence 40 gives 21,
                        // and from 178 up the cap of 90 holds.
                        int percent = 1;
                        //for every 2 influence, add 1%
                        if ( this.Influence > 0 ) percent += Mathf.RoundToInt( this.Influence / 2 );
                        if ( percent > 90 ) percent = 90;
                        return percent;
                    default:
                        return 0;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// A contract category is open when this threshold is at or below Influence, as
    /// GetCanDoContractsOf checks. Negative thresholds keep a category open even while influence is
    /// negative, down to that value. Races and categories not handled here fall through to the
    /// sentinel at the end.
    /// </summary>
    public int GetInfluenceRequiredToDoContractsOf( ContractCategory Category ) {
        switch ( this.TypeData.Type ) {
            case RaceType.Skylaxian:
                switch ( Category ) {
                    case ContractCategory.Political_LocalPlanetIssues:
                        return 0;
                    case ContractCategory.Political_Military:
                        return 10;
                    case ContractCategory.Political_Trade:
                        return 0;
                    case ContractCategory.Political_Federation:
                        return 25;
                    default:
                        break;
                }
                break;
            case RaceType.Thoraxian:
                switch ( Category ) {
                    case ContractCategory.Political_LocalPlanetIssues:
                        return 0;
                    case ContractCategory.Political_Military:
                        return 0;
                    case ContractCategory.Political_InterplanetaryRelations:
                        return 20;
                    default:
                        break;
                }
                break;
            case RaceType.Evuck:
                switch ( Category ) {
                    case ContractCategory.Political_LocalPlanetIssues:
                        // Each Peaceable or Isolationist council member lowers the threshold by 3.
                        // For example, two Peaceable and one Isolationist give 30 - 9 = 21.
                        return 30 - 3 * ( World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Peaceable )
                                            + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Isolationist ) );
                    case ContractCategory.Political_Military:
                        return 50 - 3 * ( World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Warmonger )
                                            + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Defensive ) );
                    case ContractCategory.Political_Trade:
                        return 30 - 3 * ( World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Peaceable )
                                            + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.BusinessMinded ) );
                    case ContractCategory.Political_Federation:
                        // Only Peaceable members count here, at 8 each: three of them give 70 - 24
                        // = 46.
                        return 70 - 8 * World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition.Peaceable );
                    default:
                        break;
                }
                break;
            case RaceType.Peltian:
                switch ( Category ) {
                    case ContractCategory.Political_LocalPlanetIssues:
                        // With influence -70, Military (-60) is closed because -60 <= -70 fails,
                        // while Trade (-75) stays open.
                        return -50;
                    case ContractCategory.Political_Military:
                        return -60;
                    case ContractCategory.Political_Trade:
                        return -75;
                    case ContractCategory.Political_Federation:
                        return -25;
                    default:
                        break;
                }
                break;
            case RaceType.Boarine:
                switch ( Category ) {
                    case ContractCategory.Political_LocalPlanetIssues:
                        return 0;
                    case ContractCategory.Political_Military:
                        return 60;
                    case ContractCategory.Political_InterplanetaryRelations:
                        return 60;
                    default:
                        break;
                }
                break;
            case RaceType.Acutian:
                switch ( Category ) {
                    // The Normal category breaks out to the sentinel, while every other Acutian
                    // category returns 0 below.
                    case ContractCategory.Normal:
                        break;
                    default:
                        return 0; //doesn't matter; they don't use influence
                }
                break;
            case RaceType.Andor:
                switch ( Category ) {
                    case ContractCategory.Political_Speeches:
                        return 0; //they just use piracy
                }
                break;
            case RaceType.Burlust:
                switch ( Category ) {
                    case ContractCategory.Political_MilitaryIndustrialComplex:
                        return 0;
                    case ContractCategory.Political_Federation:
                        return 50;
                    case ContractCategory.Political_PrimeWarlord:
                    case ContractCategory.Political_FirstNonPrimeWarlord:
                    case ContractCategory.Political_SecondNonPrimeWarlord:
                        // The three warlord categories share the same -75 threshold.
                        return -75;
                }
                break;
        }
        // This large negative sentinel is compared against Influence by GetCanDoContractsOf. No
        // realistic influence value falls below it, so any race or category not listed above needs
        // no influence for the contract (the Andor parliament's deals rely on this).
        return -1000000; //not able to do contracts in this category, at all, no matter what
    }

    /// <summary>
    /// This one combines the permissions from the leaders with this races own influence needs
    /// </summary>
    public bool GetCanDoContractsOf( ContractCategory Category, MetaMapNode ForNode ) {
        //first, see if the leaders would let this contract category run now, at all
        if ( World.Instance.GetCanAndorContractCategoryBeDone( Category ) == false ) return false;
        //next, do the same for the acutians' web poll
        if ( ForNode.GetCanAcutianContractCategoryBeDone( Category ) == false ) return false;

        //finally, look at whether we have sufficient influence to get the required level of trust
        return this.GetInfluenceRequiredToDoContractsOf( Category ) <= this.Influence;
    }

    /// <summary>
    /// Returns a fraction from 0 to 1, not a percent. For example, 10 of 40 seats in favor gives
    /// 0.25. An empty senate gives 0 instead of dividing by zero.
    /// </summary>
    public float GetPercentFavorFor( PoliticalIssueType issue ) {
        int inFavor = 0;
        for ( int i = 0; i < PolitcalPowerBlockPositions.Count; i++ )
            if ( PolitcalPowerBlockPositions[i][issue] ) inFavor++;
        float returnVal = 0;
        if ( PolitcalPowerBlockPositions.Count > 0 ) returnVal = (float)inFavor / (float)PolitcalPowerBlockPositions.Count;
        return returnVal;
    }

    public bool GetCanDeclareWarOn( RaceState OtherRace, bool AtBehestOfPlayer ) {
        List<AbilityUseResultType> whyThisIsInvalid;
        // The reasons are discarded. The list would have been the shared scratch list anyway.
        return this.GetCanDeclareWarOn( OtherRace, AtBehestOfPlayer, out whyThisIsInvalid );
    }

    public bool GetCanDeclareWarOn( RaceState OtherRace, bool AtBehestOfPlayer, out List<AbilityUseResultType> WhyThisIsInvalidList ) {
        // The out list is the shared tempStatic list, cleared on every call. A caller that must
        // keep the reasons past the next call has to copy them.
        tempStatic_GetCanDeclareWarOn.Clear();
        WhyThisIsInvalidList = tempStatic_GetCanDeclareWarOn;

        List<AbilityUseResultType> list;
        // Every check below runs even after a failure, so the list collects all reasons at once
        // rather than only the first.
        if ( !this.GetMayGoToWar( out list, AtBehestOfPlayer ) ) WhyThisIsInvalidList.AddRange( list );

        // Only a player-requested war is blocked by the target's alliance, and only when that
        // alliance is set and not hostile to the player.
        if ( AtBehestOfPlayer && OtherRace.CurrentAlliance != AllianceType.None && !OtherRace.CurrentAlliance.GetData().IsHostileToPlayer ) {
            WhyThisIsInvalidList.Add( AbilityUseResultType.CV_CanDeclareWarOn_TargetIsInFederation );
        }//this is the only prohibition that applies; for the most part, the player can declare war on whoever it feels like

        if ( this.GetIsAttacking( OtherRace ) )
            WhyThisIsInvalidList.Add( AbilityUseResultType.CV_CanDeclareWarOn_AlreadyAttackingTarget );

        // A target with no most-compatible owned planet counts as having no planets.
        if ( OtherRace.GetMostCompatibleOwnedPlanet() == null )
            WhyThisIsInvalidList.Add( AbilityUseResultType.CV_CanDeclareWarOn_TargetHasNoPlanets );

        List<AbilityUseResultType> reasonsFriendliness;
        // The friendliness reasons are added only when GetMustBeFriendlyTowards reports that this
        // race must stay friendly.
        if ( GetMustBeFriendlyTowards( OtherRace.TypeData.Type, out reasonsFriendliness ) ) WhyThisIsInvalidList.AddRange( reasonsFriendliness );

        // The result is true exactly when no reason was recorded.
        return WhyThisIsInvalidList.Count <= 0;
    }

    /// <summary>
    /// These totals count every armada DoForArmadas visits, whatever its ArmadaType.
    /// GetRandomArmada, by contrast, picks only Normal armadas.
    /// </summary>
    public int GetTotalBaseArmadaPower() {
        int result = 0;
        DoForArmadas( delegate( Armada ship ) {
            result += ship.BasePowerLevel;
        } );
        return result;
    }
    public int GetAverageBaseArmadaPower() {
        int armadaCount = 0;
        int basePowerLevel = 0;
        DoForArmadas( delegate( Armada ship ) {
            armadaCount++;
            basePowerLevel += ship.BasePowerLevel;
        } );
        // With no armadas the average is 0, which also avoids a division by zero.
        if ( armadaCount == 0 ) return 0;
        // For example, powers 10, 10 and 11 give 31 / 3 = 10.33, which rounds to 10.
        return Mathf.RoundToInt( (float)basePowerLevel / (float)armadaCount );
    }
    public int GetTotalEffectiveArmadaPower() {
        int result = 0;
        DoForArmadas( delegate( Armada ship ) {
            result += ship.GetEffectivePowerLevel();
        } );
        return result;
    }
    public int GetTotalArmadas() {
        int result = 0;
        DoForArmadas( delegate( Armada _ ) {
            result++;
        } );
        return result;
    }
    public Armada GetRandomArmada() {
        // workingArmadas is cleared before filling and after the pick, as workingNodes is. Only
        // Normal armadas are candidates, and null comes back when there are none.
        workingArmadas.Clear();
        this.DoForArmadas( delegate( Armada ship ) {
            if ( ship.GetArmadaType() != ArmadaType.Normal ) return;
            workingArmadas.Add( ship );
        } );
        if ( workingArmadas.Count == 0 ) return null;
        Armada returnValue = workingArmadas[Configuration.PermanentRandom.Next( 0, workingArmadas.Count )];
        workingArmadas.Clear();
        return returnValue;
    }

    /// <summary>
    /// Visits the DefenseArmadas of every node this race owns. Fleet nodes are skipped unless they
    /// are attack fleets, so planets, outposts and attack fleets all contribute.
    /// </summary>
    public void DoForArmadas( Armada.ProcessorDelegate Processor ) {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( node.Owner != this.TypeData ) continue;

            if ( node.TypeData.IsFleetNode && node.TypeData.Type != MetaMapNodeType.AttackFleet ) continue;
            for ( int j = 0; j < node.DefenseArmadas.Count; j++ ) {
                Armada ship = node.DefenseArmadas[j];
                Processor( ship );
            }
        }
    }
}
