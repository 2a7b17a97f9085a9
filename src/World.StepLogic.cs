/*
 * Advances the campaign world by one simulation step and decides whether the campaign has ended.
 * DoWorldStepLogic runs node, race and fleet updates in a fixed order, then removes dead or
 * orphaned nodes. It then re-evaluates the alliances (forming, growing and dissolving them),
 * shares research inside alliances, runs the black market and quest timers, and finally tests the
 * loss and win conditions. Each end condition records the game identifier in the local profile,
 * clears the game, resets the run status to GameStart and returns true at once, so no later
 * section runs against a cleared world. Alliance state is shared through each RaceState's
 * CurrentAlliance and world flags such as HasUISFormed, so blocks lower in the method see changes
 * made by blocks above them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

  public partial class World {
    /// <summary>
    /// Returns true when this step ended the campaign, after the world has been cleared, or when
    /// the game mode's own check reports an end. Returns false when paused or when play goes on.
    /// effectiveDeltaTime is the elapsed game time subtracted from the black market countdown and
    /// quest months, and IsFirstLoop is only passed on to the node step methods.
    /// </summary>
    private bool DoWorldStepLogic( float effectiveDeltaTime, bool IsFirstLoop ) {
      // Texture unloading and the per-race pre-cycle recalculation both run before the pause
      // check, so they still happen while the simulation is paused. Unloading is skipped while the
      // GUI manager reports an open window.
      if ( !ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) )
        Instance.UnloadExcessTextures();
      
      // Runs for every race on each call, paused or not, before any of the step logic below.
      for ( int i = 0; i < Races.Count; i++ ) {
        Races[i].RecalculatePreCyclePerCycleStuff();
      }

      // Everything after this point is simulation. A paused world returns false, which means the
      // campaign has not ended.
      if ( Instance.IsSimulationPaused )
        return false;
      
      // Runs on every node each unpaused step, ahead of the day-start logic and the main node
      // step.
      for( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
        Instance.AllMetaMapNodes[i].DoNodePerStep();
      }


      // GetGameSecond is compared against the value stored at the end of this block, so the
      // day-start logic runs at most once per new game-second value, however many steps fall
      // within that second. Dispatch day logic for the contract runs first, then each node's
      // day-start logic.
      if ( GetGameSecond() > LastGameSecondNewDayLogicWasRun ) {
        if ( PlayerIsInDispatch ) {
          PlayerMustFight_Contract.DoDispatchDayLogic( false );
        }

        for ( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
          Instance.AllMetaMapNodes[i].DoNodeDayStartLogic();
        }

        LastGameSecondNewDayLogicWasRun = GetGameSecond();
      }

      //handle incrementing of the order change count up here, only when needed
      if ( OrdersChangedThisRound == 0 ) {
        // OrdersChangeRound only advances in a step where OrdersChangedThisRound is zero, meaning
        // no orders changed since the last reset below. It wraps after 10000: 9999 becomes 10000
        // and stays, and the next increment makes 10001, which is reset to 0.
        OrdersChangeRound++;
        if ( OrdersChangeRound > 10000 )
          OrdersChangeRound = 0;
      }
      // Reset every step after the check above, so the counter measures changes made between this
      // reset and the next step's check.
      OrdersChangedThisRound = 0;
      
      // Profiling samples are recorded only when the profiling level is at least
      // BasicPerStepStuff. Each start is paired with a stop of the same sample name around one
      // phase.
      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StartRecordingAgainstSample( "DoNodeStepLogic_PlanetsAndOutposts" );
      //First, do things at a node level
      for ( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
        // Phase one: planets and outposts on every node step ahead of race actions and fleet
        // movement.
        Instance.AllMetaMapNodes[i].DoNodeStepLogic_PlanetsAndOutposts( effectiveDeltaTime, IsFirstLoop );
      }
      
      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoNodeStepLogic_PlanetsAndOutposts" );
      //Second, handle the actual processing of races
      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StartRecordingAgainstSample( "Advance Race Actions" );
      // Phase two: each race advances its own actions once per step, in the order of the Races
      // list.
      for ( int i = 0; i < Instance.Races.Count; i++ ) {
        RaceState state = Instance.Races[i];
        state.DoRaceStepLogic( effectiveDeltaTime );
      }
      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Advance Race Actions" );

      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StartRecordingAgainstSample( "Move Fleets" );
      //then do fleet movement
      for ( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
        // Phase three: fleets move on every node after races have acted this step.
        Instance.AllMetaMapNodes[i].DoNodeStepLogic_Fleets( effectiveDeltaTime, IsFirstLoop );
      }
      if ( DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff )
        ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Move Fleets" );

      // Ship lists are cleaned after fleet movement and before the destruction check below.
      Instance.CleanUpShipLists( false );


      //Third, check to see if a node should be dead because everything at it has been destroyed
      for( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
        // Nodes are scanned for destruction after all movement. The loop reads Count on each pass
        // because nodes can be removed mid-loop.
        MetaMapNode node = Instance.AllMetaMapNodes[i];

        if ( Instance.AllMetaMapNodes[i].GetHasBeenDestroyed() ) {
          // Losing the home fleet node ends the campaign as a loss at once, before any later node
          // is checked.
          if (node.TypeData.Type == MetaMapNodeType.HomeFleet) {
            Instance.ConclusionType = CampaignConclusionType.Lost;
            StatisticSet.RecordDiedInCombat();
            // The identifier is added and the profile saved only when it is not already in the
            // lost list, so repeated losses of the same game leave a single entry and trigger no
            // extra save.
            if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains( Instance.UniqueGameIdentifier )) {
              Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add( Instance.UniqueGameIdentifier );
              Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
            }
            // The narrative pages are fetched from the hook before the game is cleared. They are
            // queued only after the run status is reset, as the last action before returning.
            List<NarrativePage> pages = NotificationTypeData.Hook_GameLostViaFlagshipDeath();
            Game.Instance.ClearAllTraceOfExistingGame();
            Game.Instance.CancelAllQueuedAbilityUses(); //a fresh start shouldn't have any
            Game.Instance.SetRunStatus( RunStatus.GameStart );
            for ( int j = 0; j < pages.Count; j++ )
              Instance.QueueNarrativePage( pages[j], true );
            
            // Returning true stops the rest of the step.
            return true;
          } else {
            // A destroyed node is removed only if Die returns true. Otherwise it stays in the list
            // and is checked again next step.
            if ( node.Die() ) {
              // i-- makes the loop revisit this index, which now holds the node that followed the
              // removed one. For example, removing index 3 of 6 moves the old index 4 down to 3,
              // and that node is checked next.
              Instance.RemoveNode( i-- );
            }
          }
        }
      }

      //remove any black market nodes that no longer have their contract in the list of contracts
      for ( int i = 0; i < Instance.AllMetaMapNodes.Count; i++ ) {
        MetaMapNode node = Instance.AllMetaMapNodes[i];
        // A value below zero marks a node not bound to any contract. A non-negative value is a
        // contract ID, and the node is removed once FindContractByID no longer finds that
        // contract.
        if ( node.ShouldBeRemovedWhenContractIDNoLongerPresent < 0 )
          continue;
        if ( Instance.FindContractByID( node.ShouldBeRemovedWhenContractIDNoLongerPresent ) != null )
          continue;
        // Same i-- pattern as above, so the node shifted into this slot is not skipped.
        Instance.RemoveNode( i-- );
      }

      //Remove any races from the alliance that should not be in it any longer
      DoForRacesMeeting( null, delegate( RaceState race ) {
        // Only races in a non-solo alliance are candidates. A race whose
        // GetShouldGetKickedOutOfAnyNonSoloAlliance is true drops to AllianceType.None, and the
        // formation checks below can treat it as unallied in this same step.
        if ( race.CurrentAlliance == AllianceType.None )
          return;
        if ( race.CurrentAlliance.GetData().IsSoloAlliance )
          return;
        if ( race.GetShouldGetKickedOutOfAnyNonSoloAlliance() == false )
          return;
        race.CurrentAlliance = AllianceType.None;
      } );

      //Handle the art of the betrayal
      {
        // anyExistingBetrayed records whether TheBetrayed already had a member before this step,
        // which decides whether a formation notice is raised.
        bool anyExistingBetrayed = false;
        List<RaceState> racesToJoin = null;
        // Candidates to defect are unallied races other than Evuck and PirateEmpire whose attitude
        // toward the player race is at least 95, so a race at 94.9 is skipped. They are gathered
        // first and switched afterwards, so the scan sees alliance values as they were at its
        // start.
        DoForRacesMeeting( null, delegate( RaceState race ) {
          if ( race.CurrentAlliance == AllianceType.TheBetrayed ) {
            anyExistingBetrayed = true;
            return;
          }
          if ( race.CurrentAlliance != AllianceType.None )
            return;
          if ( race.TypeData.Type == RaceType.Evuck )
            return;
          if ( race.TypeData.Type == RaceType.PirateEmpire )
            return;
          if ( race.GetAttitude( PlayerRace ) < 95f )
            return;
          // The list is created lazily, so racesToJoin stays null when no race qualifies and the
          // join block is skipped.
          if ( racesToJoin == null )
            racesToJoin = new List<RaceState>();
          racesToJoin.Add( race );
        } );
        if ( racesToJoin != null ) {
          List<RaceType> raceTypesToAnnounce = new List<RaceType>();
          for ( int i = 0; i < racesToJoin.Count; i++ ) {
            racesToJoin[i].CurrentAlliance = AllianceType.TheBetrayed;
            raceTypesToAnnounce.Add( racesToJoin[i].TypeData.Type );
            racesToJoin[i].PassiveLogAction( RaceActionType.BetrayedAndLeftTheFederation );
          }
          // The alliance-formed notice names every race that joined this step, but it is raised
          // only when TheBetrayed had no member before. Joiners to an existing group are logged
          // without it.
          if ( !anyExistingBetrayed )
            NotificationTypeData.Hook_BadAllianceFormed( AllianceType.TheBetrayed, raceTypesToAnnounce.ToArray() );
        }
      }

      //Handle the formation of the Smuggler's Guild if needed
      {
        // First pass: walks RaceType from None up to Length and notes whether any race is already
        // in SmugglerEmpire.
        bool anySmugglerEmpirePresent = false;
        for (RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++) {
          if (raceType.GetData().State.CurrentAlliance == AllianceType.SmugglerEmpire) {
            anySmugglerEmpirePresent = true;
            break;
          }
        }
        // Second pass: only races in no alliance or in FearEmpire may switch. They must be allowed
        // to join SmugglerEmpire and need a Smugglers stockpile of at least 100.
        for ( RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++ ) {
          switch (raceType.GetData().State.CurrentAlliance) {
            case AllianceType.None:
            case AllianceType.FearEmpire:
              //ok, this is what we want to check.
              break;
            default:
              continue;
          }
          if (!raceType.GetData().State.GetCanJoinNonFederationAlliance(AllianceType.SmugglerEmpire))
            continue;
          float smugglersStockpiled = raceType.GetData().State.GetTotalStockpileOfResource(StockpileItemType.Smugglers);
          if (smugglersStockpiled < 100)
            continue;
          raceType.GetData().State.CurrentAlliance = AllianceType.SmugglerEmpire;
          // When no SmugglerEmpire existed at the start, the first qualifying race founds it with
          // a notice and the loop stops, so only one race joins in that step. When it already
          // existed, every qualifying race joins without a notice. For example, with no existing
          // member and two races holding 120 and 150 smugglers, only the one with the lower
          // RaceType value joins now.
          if (!anySmugglerEmpirePresent) {
            NotificationTypeData.Hook_BadAllianceFormed(AllianceType.SmugglerEmpire, raceType);
            break;
          }
        }
      }

      // The Federation loss and win checks are skipped entirely in the Betrayal_EXP1 game mode. In
      // other modes they apply only after HasFederationFormed is set.
      if (GameMode != GameModeType.Betrayal_EXP1) {
        //Check to see if the Federation has collapsed
        if ( HasFederationFormed ) {
          //first check for a loss condition:
          if ( Instance.ObserverMode == false && GetDoesAnyRaceMeet( Item => { 
            // Loss when no living race is still in the Federation; observer mode never takes this
            // loss. GetIsStillAlive is called with true here and in the win check, while several
            // later checks pass false.
            if ( !Item.GetIsStillAlive( true ) )
              return false;
            if ( Item.CurrentAlliance == AllianceType.Federation )
              return true;
            return false;
          } ) == false ) {
            Instance.ConclusionType = CampaignConclusionType.Lost;
            if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains( Instance.UniqueGameIdentifier ) ) {
              Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add( Instance.UniqueGameIdentifier );
              Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
            }
            Game.Instance.ClearAllTraceOfExistingGame();
            Game.Instance.CancelAllQueuedAbilityUses(); //a fresh start shouldn't have any
            Game.Instance.SetRunStatus( RunStatus.GameStart );
            // Unlike the flagship loss, this notification hook is called after the game is
            // cleared, and its result is not queued.
            NotificationTypeData.Hook_GameLostViaFederationFall();
            return true;
          }

          //Then check for a win condition
          if (GetDoesAnyRaceMeet(Item => {
            // Win when no living race remains outside the Federation. Because the loss check above
            // already returned when no living Federation member existed, reaching this point means
            // at least one does.
            if (Item.CurrentAlliance == AllianceType.Federation) return false;
            if (!Item.GetIsStillAlive(true)) return false;
            return true;
          }) == false) {
            Instance.ConclusionType = CampaignConclusionType.Won;
            List<NarrativePage> pages = null;
            // Only the won list is touched here, and the game identifier is added once, as with
            // the lost list.
            if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersWon.Contains( Instance.UniqueGameIdentifier ) ) {
              Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersWon.Add( Instance.UniqueGameIdentifier );
              Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
            }
            // Pages come from the win hook and the achievement check runs, both before the game is
            // cleared. The null check skips queuing when the hook gives no list.
            pages = NotificationTypeData.Hook_GameWon();
            Achievement.CheckUpon_GameWin();
            Game.Instance.ClearAllTraceOfExistingGame();
            Game.Instance.CancelAllQueuedAbilityUses(); //a fresh start shouldn't have any
            Game.Instance.SetRunStatus( RunStatus.GameStart );
            if ( pages != null ) {
              for ( int i = 0; i < pages.Count; i++ )
                Instance.QueueNarrativePage( pages[i], true );
            }
            return true;
          }
        }
      }

      //Check to see if the Solar Axis can be formed
      /*Do not do this if there are active popups, as the logic on this outputs popups and such
        * and we absolutely do not want to have the player deal with that at such a time.
        */
      if (!Popup.Instance.ShouldBeDrawnNextGUIFrame) {
        // Runs only when no popup is due next GUI frame. Until the pact forms it looks for a
        // founding pair; after it forms and until it dissolves, it grows or disbands the pact. A
        // skipped step retries on a later one.
        if ( !HasSolarAxisPactFormed ) {
          // Founding needs two different unallied races, each owning at least two planets and
          // allowed to join SolarAxisPact, with attitudes of at least 0 toward each other in both
          // directions. A value of -1 either way rules the pair out.
          for ( int i = 0; i < Races.Count; i++ ) {
            RaceState race = Races[i];
            if ( race.CurrentAlliance != AllianceType.None )
              continue;
            if ( race.GetNumberOfOwnedPlanets() < 2 )
              continue;
            if ( !race.GetCanJoinNonFederationAlliance( AllianceType.SolarAxisPact ) )
              continue;
            if ( !race.GetIsStillAlive( true ) )
              continue;
            bool found = false;
            for ( int j = 0; j < Races.Count; j++ ) {
              if ( j == i )
                continue;
              RaceState innerRace = Races[j];
              if ( innerRace.CurrentAlliance != AllianceType.None )
                continue;
              if ( !race.GetIsStillAlive( true ) )
                continue;
              if ( innerRace.GetNumberOfOwnedPlanets() < 2 )
                continue;
              if ( innerRace.GetAttitude( race.TypeData.Type ) < 0 )
                continue;
              if ( race.GetAttitude( innerRace.TypeData.Type ) < 0 )
                continue;
              if ( !innerRace.GetCanJoinNonFederationAlliance( AllianceType.SolarAxisPact ) )
                continue;
              //if we got here, they work!
              found = true;
              HasSolarAxisPactFormed = true;
              race.CurrentAlliance = AllianceType.SolarAxisPact;
              innerRace.CurrentAlliance = AllianceType.SolarAxisPact;
              NotificationTypeData.Hook_BadAllianceFormed( AllianceType.SolarAxisPact, race.TypeData.Type, innerRace.TypeData.Type );
              break;
            }
            if ( found )
              break;
          }
        } else if ( !HasSolarAxisPactDissolved ) {
          // A race may join an existing pact only if it is unallied, alive, owns at least two
          // planets and may join the pact. Its DislikeOfOtherMembersOfSolarAxisPact influence must
          // also be below 100, and no current member may have a negative attitude toward it.
          RaceState.EvaluatorDelegate addEvaluator = delegate( RaceState Item ) {
            //should be able to get into alliance
            if ( Item.CurrentAlliance != AllianceType.None )
              return false;
            if ( !Item.GetIsStillAlive( true ) )
              return false;
            if ( Item.GetNumberOfOwnedPlanets() < 2 )
              return false;
            if ( !Item.GetCanJoinNonFederationAlliance( AllianceType.SolarAxisPact ) )
              return false;
            //should not dislike members of alliance
            if ( Item.InfluenceFactors[InfluenceFactorType.DislikeOfOtherMembersOfSolarAxisPact] >= 100 )
              return false;
            // Set by the inner scan when any member's attitude toward the candidate is below 0. A
            // single such member rejects the candidate.
            bool foundAttitudeConflict = false;
            DoForRacesMeeting( null, delegate ( RaceState otherRace ) {
              if ( otherRace.CurrentAlliance != AllianceType.SolarAxisPact )
                return;
              if ( otherRace.GetAttitude( Item.TypeData.Type ) < 0 ) {
                foundAttitudeConflict = true;
                return;
              }
            } );
            if ( foundAttitudeConflict )
              return false;
            return true;
          };
          // Each race that passes joins and gets its own Popup.Show call, so several joiners in
          // one step produce several popups.
          DoForRacesMeeting( addEvaluator, delegate( RaceState Item ) {
            Item.CurrentAlliance = AllianceType.SolarAxisPact;
            Popup.Instance.Show(	Language.Current.GetValue("SolarAxisPactMemberAdded_Header"),
                                  string.Format(Language.Current.GetValue("SolarAxisPactMemberAdded_Body"), Item.TypeData.Name),
                                  false, OptOutType.None);
          } );
          // Dissolution counts only living members. With fewer than two, every race still marked
          // SolarAxisPact, living or not, is reset to None and HasSolarAxisPactDissolved is set.
          // While HasSolarAxisPactFormed stays set, this skips both branches on later steps.
          int numberOfSolarPactMembers = GetCountOfRacesMeeting( delegate ( RaceState Item ) {
            if ( Item.CurrentAlliance != AllianceType.SolarAxisPact )
              return false;
            if ( !Item.GetIsStillAlive( true ) )
              return false;
            return true;
          } );
          if ( numberOfSolarPactMembers < 2 ) {
            DoForRacesMeeting( Item => { if ( Item.CurrentAlliance != AllianceType.SolarAxisPact ) return false; return true; }, delegate( RaceState Item ) {
              Item.CurrentAlliance = AllianceType.None;
            } );
            HasSolarAxisPactDissolved = true;
            Popup.Instance.Show(	Language.Current.GetValue("SolarAxisPactDissolved_Header"),
                                  string.Format(Language.Current.GetValue("SolarAxisPactDissolved_Body")),
                                  false, OptOutType.None);
          }
        }
      }

      //Always do this – but do it outside of the popup scope, so that it doesn’t interrupt popups with this race being added
      if (!GetDoesAnyRaceMeet(Race => {
        // This check sits outside the popup guard and runs every step. When no living race is in
        // FearEmpire, a new one may be chosen.
        if (Race.CurrentAlliance != AllianceType.FearEmpire)
          return false;
        if (!Race.GetIsStillAlive(true))
          return false;
        return true;
      })) {
        //fear empire doesn't already exist, so let's try to make one
        RaceState state = GetFirstRaceThatMeets(Race => {
          // GetFirstRaceThatMeets picks one unallied race that owns at least four planets and is
          // not under betrayal control. Only that single race becomes the FearEmpire, and none is
          // chosen if none qualifies.
          if (Race.CurrentAlliance != AllianceType.None)
            return false;
          if (Race.GetNumberOfOwnedPlanets() < 4)
            return false;
          if (Race.IsBetrayalControlledRace)
            return false;
          return true;
        });
        if (state != null) {
          state.CurrentAlliance = AllianceType.FearEmpire;
          NotificationTypeData.Hook_BadAllianceFormed(AllianceType.FearEmpire, state.TypeData.Type);
        }
      }

      //Check to see if the Fear Empire currently does not have any planets. If it doesn’t, remove them.
      for (RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++) {
        // Any FearEmpire race with zero owned planets logs FearEmpireHasFallen and returns to no
        // alliance. A race just chosen above owns at least four planets, so it is not removed in
        // the same step.
        if (raceType.GetData().State.CurrentAlliance != AllianceType.FearEmpire)
          continue;
        if (raceType.GetData().State.GetNumberOfOwnedPlanets() > 0)
          continue;
        RaceAction newAction = RaceAction.Create( raceType.GetData().State, RaceActionType.FearEmpireHasFallen );
        raceType.GetData().State.PassiveLogAction( newAction );
        raceType.GetData().State.CurrentAlliance = AllianceType.None;
      }

      if (!Popup.Instance.ShouldBeDrawnNextGUIFrame) {
        //Check to see if the Union of Independent States can be formed
        if ( !HasUISFormed ) {
          // UIS formation needs at least four planets owned by Federation races, counted by
          // GetNumberOfPlanetsInAlliance.
          if ( GetNumberOfPlanetsInAlliance( AllianceType.Federation ) >= 4 ) {
            // The first pass only counts. Races not sharing planets add to numberOfDistinctRaces
            // and each qualifying planet adds to numberOfEligiblePlanets; no alliance changes yet.
            int numberOfEligiblePlanets = 0;
            int numberOfDistinctRaces = 0;
            //count planets and races and make sure they're suitable
            //Note that races that are squarely in another alliance do not count for this – they have to be an outlier that can move around easily
            DoForRacesMeeting( null, delegate ( RaceState race ) {
              if ( race.CurrentAlliance != AllianceType.None )
                return;
              if ( race.GetIsStillAlive( false ) == false )
                return;
              if ( !race.GetCanJoinNonFederationAlliance( AllianceType.UnionOfIndependentStates ) )
                return;
              // numberOfDistinctRaces grows only for races whose IsSharedPlanetAlliance is false,
              // while their planets are counted either way.
              if ( race.IsSharedPlanetAlliance == false )
                numberOfDistinctRaces++;
              // The planet filter keeps nodes whose owner's race type equals this race's type.
              DoForPlanetsMeeting( OtherNode => {
                if ( OtherNode.Owner.State.TypeData.Type != race.TypeData.Type )
                  return false;
                return true;
              }, OtherNode => {
                // Only vulnerable planets, where troops can land, can count.
                if ( !OtherNode.CanTroopsLandHere )
                  return;
                // Two tallies are built. The first loop counts each direct neighbor and the UIS
                // ones among them. The second loop walks the direct neighbors again and, for a
                // neighbor not in UIS, also that neighbor's own neighbors, adding to both tallies.
                // For example, two neighbors both in UIS give 2 and 2 after the first loop, then 4
                // and 4.
                int numberOfNeighbors = 0;
                int numberOfUISNeighbors = 0;
                for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                  MetaMapNode node = OtherNode.Neighbors[i];
                  numberOfNeighbors++;
                  if ( node.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates )
                    numberOfUISNeighbors++;
                }
                for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                  MetaMapNode node = OtherNode.Neighbors[i];
                  numberOfNeighbors++;
                  if ( node.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates ) { 
                    numberOfUISNeighbors++;
                    continue;
                  }
                  for (int j = 0; j < node.Neighbors.Count; j++) {
                    MetaMapNode node2 = node.Neighbors[j];
                    numberOfNeighbors++;
                    if (node2.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates ) {
                      numberOfUISNeighbors++;
                      continue;
                    }
                  }
                }
                //count of our neighbors that are UIS, and more, neighbors of neighbors that are UIS, should be a majority
                //planet should also border another UIS nation
                if ( numberOfUISNeighbors < numberOfNeighbors / 2 || numberOfUISNeighbors < 2 )
                  return;
                // A planet counts only when the UIS entries are at least half the total, using
                // integer division, and at least two. For example, 6 of 13 passes because 13 / 2
                // is 6, while 1 of 2 fails the minimum of two.
                numberOfEligiblePlanets++;
              } );
            } );
            // Formation needs at least two distinct races and three eligible planets. HasUISFormed
            // is set before the second pass assigns members.
            if ( numberOfDistinctRaces >= 2 && numberOfEligiblePlanets >= 3 ) {
              HasUISFormed = true;
              List<RaceState> foundingRaces = new List<RaceState>();
              // The second pass repeats the same planet test and puts a race into UIS for each
              // eligible planet it has. Because alliances change during the pass, planets of races
              // checked later count earlier founders as UIS neighbors.
              DoForRacesMeeting( null, delegate( RaceState race ) {
                if ( race.CurrentAlliance != AllianceType.None )
                  return;
                if ( race.GetIsStillAlive( false ) == false )
                  return;
                
                if ( !race.GetCanJoinNonFederationAlliance( AllianceType.UnionOfIndependentStates ) )
                  return;

                DoForPlanetsMeeting( OtherNode => {
                  if ( OtherNode.Owner.State.TypeData.Type != race.TypeData.Type )
                    return false;
                  return true;
                },OtherNode => {
                  if ( !OtherNode.CanTroopsLandHere )
                    return;
                  int numberOfNeighbors = 0;
                  int numberOfUISNeighbors = 0;
                  for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                    MetaMapNode node = OtherNode.Neighbors[i];
                    numberOfNeighbors++;
                    if ( node.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates )
                      numberOfUISNeighbors++;
                  }
                  for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                    MetaMapNode node = OtherNode.Neighbors[i];
                    numberOfNeighbors++;
                    if ( node.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates ) { 
                      numberOfUISNeighbors++;
                      continue;
                    }
                    for (int j = 0; j < node.Neighbors.Count; j++) {
                      MetaMapNode node2 = node.Neighbors[j];
                      numberOfNeighbors++;
                      if (node2.Owner.State.CurrentAlliance == AllianceType.UnionOfIndependentStates ) {
                        numberOfUISNeighbors++;
                        continue;
                      }
                    }
                  }
                  //count of our neighbors that are UIS, and more, neighbors of neighbors that are UIS, should be a majority
                  //planet should also border another UIS nation
                  if ( numberOfUISNeighbors < numberOfNeighbors / 2 || numberOfUISNeighbors < 2 )
                    return;
                  race.CurrentAlliance = AllianceType.UnionOfIndependentStates;
                  // A race with several eligible planets is added once per planet, so it can
                  // appear more than once in foundTypes.
                  foundingRaces.Add( race );
                } );
              } );
              RaceType[] foundTypes = new RaceType[foundingRaces.Count];
              for ( int i = 0; i < foundingRaces.Count; i++ )
                foundTypes[i] = foundingRaces[i].TypeData.Type;
              // The notice lists every founding entry and is raised even when the second pass
              // assigned nobody, in which case the array is empty.
              NotificationTypeData.Hook_BadAllianceFormed( AllianceType.UnionOfIndependentStates, foundTypes );
            }
          }
        } else if ( !HasUISDissovled ) {
          // After formation and until dissolution, UIS counts living members using GetIsStillAlive
          // with false. Below two, every UIS race is reset to None, HasUISDissovled is set and a
          // popup is shown.
          int numberOfUISMembers = GetCountOfRacesMeeting( delegate ( RaceState Item ) {
            if ( Item.CurrentAlliance != AllianceType.UnionOfIndependentStates )
              return false;
            if ( !Item.GetIsStillAlive( false ) )
              return false;
            return true;
          } );
          if ( numberOfUISMembers < 2 ) {
            DoForRacesMeeting( Item => { if ( Item.CurrentAlliance != AllianceType.UnionOfIndependentStates ) return false; return true; }, delegate( RaceState Item ) {
              Item.CurrentAlliance = AllianceType.None;
            } );
            HasUISDissovled = true;
            Popup.Instance.Show(	Language.Current.GetValue("UISDissolved_Header"),
                                  string.Format(Language.Current.GetValue("UISDissolved_Body")),
                                  false, OptOutType.None);
          }
        }
      }

      //Check to see if the Thoraxian Protectorate can be formed
      if (!Popup.Instance.ShouldBeDrawnNextGUIFrame) {
        if ( !HasThoraxianProtectorateFormed ) {
          // Thoraxian Protectorate formation follows the UIS pattern: the same
          // four-Federation-planet gate and neighbor test, plus a requirement that the Thoraxian
          // race is among the unallied eligible races.
          if ( GetNumberOfPlanetsInAlliance( AllianceType.Federation ) >= 4 ) {
            int numberOfEligiblePlanets = 0;
            int numberOfDistinctRaces = 0;
            bool thoraxiansFound = false;
            //count planets and races and make sure they're suitable
            //Note that races that are squarely in another alliance do not count for this – they have to be an outlier that can move around easily
            DoForRacesMeeting( null, delegate ( RaceState race ) {
              if ( race.CurrentAlliance != AllianceType.None )
                return;
              if ( race.GetIsStillAlive( false ) == false )
                return;
              if ( !race.GetCanJoinNonFederationAlliance( AllianceType.ThoraxianProtectorate ) )
                return;
              if ( race.IsSharedPlanetAlliance == false )
                numberOfDistinctRaces++;
              // thoraxiansFound only notes the Thoraxian race as a candidate; that race does not
              // need to own an eligible planet itself.
              if ( race.TypeData.Type == RaceType.Thoraxian )
                thoraxiansFound = true;
              DoForPlanetsMeeting( delegate( MetaMapNode Node ) {
                if ( Node.Owner.State.TypeData.Type != race.TypeData.Type )
                  return false;
                return true; }, OtherNode => {
                if (!OtherNode.CanTroopsLandHere)
                  return;
                int numberOfNeighbors = 0;
                int numberOfTPNeighbors = 0;
                for (int i = 0; i < OtherNode.Neighbors.Count; i++) {
                  MetaMapNode node = OtherNode.Neighbors[i];
                  numberOfNeighbors++;
                  if (node.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate)
                    numberOfTPNeighbors++;
                }
                for (int i = 0; i < OtherNode.Neighbors.Count; i++) {
                  MetaMapNode node = OtherNode.Neighbors[i];
                  numberOfNeighbors++;
                  if (node.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate) {
                    numberOfTPNeighbors++;
                    continue;
                  }
                  for (int j = 0; j < node.Neighbors.Count; j++) {
                    MetaMapNode node2 = node.Neighbors[j];
                    numberOfNeighbors++;
                    if (node2.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate) {
                      numberOfTPNeighbors++;
                      continue;
                    }
                  }
                }
                //count of our neighbors that are TP, and more, neighbors of neighbors that are TP, should be a majority
                //planet should also border another TP nation
                if (numberOfTPNeighbors < numberOfNeighbors / 2 || numberOfTPNeighbors < 2)
                  return;
                // Same threshold as UIS: TP entries must be at least half the total, using integer
                // division, and at least two.
                numberOfEligiblePlanets++;
              } );
            } );
            // Needs a Thoraxian candidate, two distinct races and three eligible planets before
            // any race is assigned.
            if ( thoraxiansFound && numberOfDistinctRaces >= 2 && numberOfEligiblePlanets >= 3 ) {
              HasThoraxianProtectorateFormed = true;
              List<RaceState> foundingRaces = new List<RaceState>();
              DoForRacesMeeting( null, delegate( RaceState race ) {
                if ( race.CurrentAlliance != AllianceType.None )
                  return;
                if ( race.GetIsStillAlive( false ) == false )
                  return;
                
                if ( !race.GetCanJoinNonFederationAlliance( AllianceType.ThoraxianProtectorate ) )
                  return;

                DoForPlanetsMeeting( Node => {
                  if ( Node.Owner.State.TypeData.Type != race.TypeData.Type )
                    return false;
                  return true;
                }, OtherNode => {
                    if ( !OtherNode.CanTroopsLandHere )
                      return;
                    int numberOfNeighbors = 0;
                    int numberOfTPNeighbors = 0;
                    for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                      MetaMapNode node = OtherNode.Neighbors[i];
                      numberOfNeighbors++;
                      if ( node.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate )
                        numberOfTPNeighbors++;
                    }
                    for ( int i = 0; i < OtherNode.Neighbors.Count; i++ ) {
                      MetaMapNode node = OtherNode.Neighbors[i];
                      numberOfNeighbors++;
                      if ( node.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate ) { 
                        numberOfTPNeighbors++;
                        continue;
                      }
                      for (int j = 0; j < node.Neighbors.Count; j++) {
                        MetaMapNode node2 = node.Neighbors[j];
                        numberOfNeighbors++;
                        if (node2.Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate ) {
                          numberOfTPNeighbors++;
                          continue;
                        }
                      }
                    }
                    //count of our neighbors that are TP, and more, neighbors of neighbors that are TP, should be a majority
                    //planet should also border another TP nation
                    if ( numberOfTPNeighbors < numberOfNeighbors / 2 || numberOfTPNeighbors < 2 )
                      return;
                    // Assignment happens per eligible planet, so a race joins if any of its
                    // planets passes, and races checked later see it as a TP neighbor.
                    race.CurrentAlliance = AllianceType.ThoraxianProtectorate;
                    foundingRaces.Add( race );
                } );
              } );
              RaceType[] foundTypes = new RaceType[foundingRaces.Count];
              for ( int i = 0; i < foundingRaces.Count; i++ )
                foundTypes[i] = foundingRaces[i].TypeData.Type;
              NotificationTypeData.Hook_BadAllianceFormed( AllianceType.ThoraxianProtectorate, foundTypes );
            }
          }
        } else if ( !HasThoraxianProtectorateDissolved ) {
          // The protectorate dissolves when no living member is Thoraxian. Unlike the other pacts,
          // a single living Thoraxian member keeps it together.
          bool foundThoraxians = false;
          int numberOfTPMembers = GetCountOfRacesMeeting( delegate ( RaceState Item ) {
            if ( Item.CurrentAlliance != AllianceType.ThoraxianProtectorate )
              return false;
            if ( !Item.GetIsStillAlive( false ) )
              return false;
            if ( Item.TypeData.Type == RaceType.Thoraxian )
              foundThoraxians = true;
            return true;
          } );
          if ( !foundThoraxians ) {
            DoForRacesMeeting( delegate( RaceState Item ) { if ( Item.CurrentAlliance != AllianceType.ThoraxianProtectorate ) return false; return true; }, delegate( RaceState Item ) {
              Item.CurrentAlliance = AllianceType.None;
            } );
            HasThoraxianProtectorateDissolved = true;
            Popup.Instance.Show(	Language.Current.GetValue("ThoraxianProtectorateDissolved_Header"),
                                  string.Format(Language.Current.GetValue("ThoraxianProtectorateDissolved_Body")),
                                  false, OptOutType.None);
          }
        }
      }

      //Check to see if the Trifecta of Superiority should be disbanded
      if (!Popup.Instance.ShouldBeDrawnNextGUIFrame) {
        // This block only disbands the Trifecta. Once it has formed and while it is not yet
        // dissolved, fewer than two living members reset all members to None and set
        // HasTOSDissolved.
        if ( HasTOSFormed &&
             HasTOSDissolved == false ) {
          int numberOfTOSMembers = GetCountOfRacesMeeting( delegate ( RaceState Item ) {
            if ( Item.CurrentAlliance != AllianceType.TrifectaOfSuperiority )
              return false;
            if ( !Item.GetIsStillAlive( true ) )
              return false;
            return true;
          } );
          if ( numberOfTOSMembers < 2 ) {
            DoForRacesMeeting( delegate( RaceState Item ) { if ( Item.CurrentAlliance != AllianceType.TrifectaOfSuperiority ) return false; return true; }, delegate( RaceState Item ) {
              Item.CurrentAlliance = AllianceType.None;
            } );
            HasTOSDissolved = true;
            Popup.Instance.Show(	Language.Current.GetValue("TOSDissolved_Header"),
                                  string.Format(Language.Current.GetValue("TOSDissolved_Body")),
                                  false, OptOutType.None);
          }
        }
      }

      //Check to see if the Pirate Empire should be disbanded
      if (PirateEmpireExists) {
        // The pirate empire ends as soon as PirateBases is empty; this branch touches no pirate
        // base.
        if (PirateBases.Count <= 0) {
          PirateEmpireExists = false;
          Popup.Instance.Show(	Language.Current.GetValue("PirateEmpireDissolved_Header"),
                                string.Format(Language.Current.GetValue("PirateEmpireDissolved_Body")),
                                false, OptOutType.None);
        }
      } else {
        //Check to see if Pirate Empire should be formed
        if ( PirateBases.Count >= Instance.DifficultyStrategic.PirateEmpireBaseThreshold ) {
          // Formation happens when the base count reaches the strategic difficulty's
          // PirateEmpireBaseThreshold. For example, a threshold of 5 forms it on the step the
          // fifth base exists.
          PirateEmpireExists = true;
          Popup.Instance.Show(	Language.Current.GetValue("PirateEmpireFormed_Header"),
                                string.Format(Language.Current.GetValue("PirateEmpireFormed_Body")),
                                false, OptOutType.None);
          // Each existing base's race gets AddNewPirateBase with the PirateBaseFormed_PirateEmpire
          // action. The loop runs from the last index down with its start fixed, so bases appended
          // during the loop are not visited.
          for ( int i = Instance.PirateBases.Count - 1; i >= 0; i-- ) {
            AddNewPirateBase( Instance.PirateBases[i].Race, RaceActionType.PirateBaseFormed_PirateEmpire );
          }
        }
      }

      //handle any research-sharing between allies
      for( int i = 0; i < Instance.Races.Count; i++ ) {
        // Tech sharing: every spacefaring race in an alliance can receive techs from each other
        // spacefaring race in the same alliance, except from an Evuck giver.
        RaceState race = Instance.Races[i];
        if ( race.CurrentAlliance == AllianceType.None )
          continue;
        if ( race.IsNotSpacefaring )
          continue;
        for (int j = 0; j < Instance.Races.Count; j++) {
          if ( i == j )
            continue;
          RaceState raceOther = Instance.Races[j];
          if ( raceOther.TypeData.Type == RaceType.Evuck )
            continue;
          if ( raceOther.CurrentAlliance != race.CurrentAlliance )
            continue;
          if ( raceOther.IsNotSpacefaring )
            continue;
          // Both attitudes must reach the alliance's TechSharingMutualAttitudeThreshold. For
          // example, with a threshold of 50, attitudes of 60 and 40 block sharing in both
          // directions for that pair.
          if ( race.GetAttitude( raceOther.TypeData.Type ) < race.CurrentAlliance.GetData().TechSharingMutualAttitudeThreshold )
            continue;
          if ( raceOther.GetAttitude( race.TypeData.Type ) < race.CurrentAlliance.GetData().TechSharingMutualAttitudeThreshold )
            continue;
          // Only techs the receiver lacks are considered, and any tech for which
          // CheckForInvalidatingReasonsForDirectResearchBy returns reasons is skipped.
          for ( int k = 0; k < raceOther.ResearchedTechs.Count; k++ ) {
            TechType tech = raceOther.ResearchedTechs[k];
            if ( race.ResearchedTechs.Contains( tech ) )
              continue;
            if ( tech.GetData().CheckForInvalidatingReasonsForDirectResearchBy( race, true, TechResearchKind.RaceAlone ).Count > 0 )
              continue;
            race.UnlockTech( tech );
            //set up the log action here
            MetaMapNode planet = race.GetMostCompatibleOwnedPlanet();
            if ( planet != null ) {
              RaceAction action = RaceAction.Create( race, RaceActionType.TechnologyHasBeenGiftedBecauseOfAlliance );
              action.RelatedTechType = tech;
              action.RelatedRaceType = raceOther.TypeData.Type;
              planet.Owner.State.PassiveLogAction( action );
            }
          }
        }
      }

      // SecondsUntilNextBlackMarketSpawn is -1 while idle, and any existing black market node
      // keeps it there. Without one, the first step starts an 1800-second countdown and later
      // steps subtract effectiveDeltaTime. At zero or below a new market is seeded and the timer
      // goes idle again.
      if ( GetDoesAnyNodeMeet( node => { return node.TypeData.Type == MetaMapNodeType.BlackMarket; } ) ) {
        SecondsUntilNextBlackMarketSpawn = -1;
      } else if ( SecondsUntilNextBlackMarketSpawn < 0 ) {
        SecondsUntilNextBlackMarketSpawn = 30 * 60; //half an hour
      } else {
        SecondsUntilNextBlackMarketSpawn -= effectiveDeltaTime;
        if ( SecondsUntilNextBlackMarketSpawn <= 0 ) {
          Instance.SeedBlackMarket( Configuration.PermanentRandom, false );
          SecondsUntilNextBlackMarketSpawn = -1;
        }
      }

      //tick down the quest timer, and potentially create a new quest
      //each "solar month" is 20 game seconds
      {
        // Quest timers are in solar months of 20 game seconds, so a step with effectiveDeltaTime 5
        // removes 0.25 months from every cooldown and every active quest.
        float solarMonthsMultiplier = effectiveDeltaTime / 20f;
        // The cooldowns are lowered without a floor, so they can go below zero.
        for ( int i = 0; i < Quests_TimeRemainingUntilCanBeTakenAgain_AtAll.Length; i++ ) {
          Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[i] -= solarMonthsMultiplier;
        }
        for ( int i = 0; i < Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace.Length; i++ ) {
          // Per-client-race arrays may be null, and those entries are skipped.
          float[] array = Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[i];
          if ( array == null )
            continue;
          for ( int j = 0; j < array.Length; j++ )
            array[j] -= solarMonthsMultiplier;
        }
        // The loop runs backward so RemoveAt does not shift quests not yet visited. An expired
        // quest runs its expired logic, and one still in time but no longer valid runs its cancel
        // logic; either is removed.
        for ( int i = CurrentQuests.Count - 1; i >= 0; i-- ) {
          CurrentQuests[i].SolarMonthsRemainingForQuest -= solarMonthsMultiplier;
          if ( CurrentQuests[i].SolarMonthsRemainingForQuest <= 0 ) {
            CurrentQuests[i].DoExpiredOrFailedLogic( false, QuestEndType.Expired );
            CurrentQuests.RemoveAt( i );
          } else if ( CurrentQuests[i].GetIsStillValid( true ) == false ) {
            CurrentQuests[i].DoCanceledLogic();
            CurrentQuests.RemoveAt( i );
          }
        }
      }
      // At most one new quest is tried per step, and only while fewer than two are active.
      // TryToBlindlyCreateAQuest may return null, in which case nothing changes.
      if ( CurrentQuests.Count < 2 ) {
        Quest newQuest = QuestTypeData.TryToBlindlyCreateAQuest();
        if ( newQuest != null ) {
          // The new quest's type gets a fresh cooldown picked at random between its minimum and
          // maximum solar months. The client race logs the quest before it is added.
          Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[(int)newQuest.Type] =
            Configuration.PermanentRandom.NextFloat(
            newQuest.Type.GetData().MinSolarMonthsBetweenCanHappenAgain,
            newQuest.Type.GetData().MaxSolarMonthsBetweenCanHappenAgain );
          newQuest.ClientRace.GetData().State.PassiveLogAction( RaceActionType.NewQuest, newQuest.GetQuestName(), newQuest.GetQuestDescription() );
          CurrentQuests.Add( newQuest );
        }
      }


      //First we check for all races are in non-federation alliances
      if (Instance.ObserverMode == false && GetDoesAnyRaceMeet(race => {
        // Loss when no living race is unallied or in the Federation, meaning every living race
        // sits in some other alliance. When no race is alive at all the test finds none either, so
        // the loss is taken. Observer mode skips it.
        if (!race.GetIsStillAlive(false))
          return false;
        switch (race.CurrentAlliance) {
          case AllianceType.None:
          case AllianceType.Federation:
            return true;
          default:
            return false;
        }
      }) == false ) {
        Instance.ConclusionType = CampaignConclusionType.Lost;
        if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains(Instance.UniqueGameIdentifier)) {
          Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add(Instance.UniqueGameIdentifier);
          Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
        }
        Game.Instance.ClearAllTraceOfExistingGame();
        Game.Instance.CancelAllQueuedAbilityUses(); //a fresh start shouldn't have any
        Game.Instance.SetRunStatus( RunStatus.GameStart );
        NotificationTypeData.Hook_GameLostViaAllRacesInNonFederationAlliances();
        return true;
      }

      //and then… it's also a loss if there's just one living non-federation nation left.
      {
        // Another loss: at most one living race remains and none of the living races is in the
        // Federation. Observer mode skips this one too.
        int numberOfLivingRaces = 0;
        bool anyLivingRaceIsFederation = false;
        DoForRacesMeeting(null, race => {
          if (!race.GetIsStillAlive(false))
            return;
          numberOfLivingRaces++;
          if (race.CurrentAlliance == AllianceType.Federation)
            anyLivingRaceIsFederation = true;
        });
        if (Instance.ObserverMode == false && anyLivingRaceIsFederation == false && numberOfLivingRaces <= 1) {
          Instance.ConclusionType = CampaignConclusionType.Lost;
          if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains(Instance.UniqueGameIdentifier)) {
            Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add(Instance.UniqueGameIdentifier);
            Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
          }
          Game.Instance.ClearAllTraceOfExistingGame();
          Game.Instance.CancelAllQueuedAbilityUses(); //a fresh start shouldn't have any
          Game.Instance.SetRunStatus( RunStatus.GameStart );
          NotificationTypeData.Hook_GameLostViaAllPlanetsHeldBySingleNonFederationRace();
          return true;
        }
      }

      // The game mode's own conditions are checked after all shared conditions. When they report
      // an end, the method returns true without updating attack values.
      if ( Instance.GameMode.GetData().CheckForModeSpecificVictoryOrLossConditions() )
        return true;

      // Under-attack values are refreshed only on steps that did not end the campaign.
      Instance.UpdateAllCurrentlyUnderAttackValues();

      return false;
    }

    /// <summary>
    /// Counts the nodes visited by DoForPlanets whose owner's race is in Alliance. It serves as the
    /// four-planet Federation gate for UIS and the Thoraxian Protectorate.
    /// </summary>
    public int GetNumberOfPlanetsInAlliance(AllianceType Alliance) {
      int result = 0;
      DoForPlanets(delegate( MetaMapNode OtherNode ) {
        if (OtherNode.Owner.State.CurrentAlliance != Alliance)
          return;
        result++;
      });
      return result;
    }
  }
