/*
 * Runs a race's monthly simulation and answers war queries about it. Each month, DoRaceMonthLogic
 * advances the race's current actions, counts down its per-action timers, and, while it still owns
 * planets, picks new actions, shifts its attitudes toward other living races and advances
 * research. The war queries scan the peaceable and military action lists of both races for attack
 * actions aimed at the other side's nodes. Everything reads the shared World.Instance.Races list,
 * but only this race's attitudes, timers and research fields are changed here.
 */
using System;
using System.IO;

public partial class RaceState {
  #region routines
  /// <summary>
  /// Counts races linked to this one by at least one attack action in either direction, where the
  /// target node's owner type matches the target race. For each race it checks up to four lists and
  /// stops at the first match. Example: we attack one of B's planets, and C attacks one of our
  /// non-dockable nodes; with OnlyCountPlanets false the result is 2, and with it true the result
  /// is 1.
  /// </summary>
  public int GetCountOfWars(bool OnlyCountPlanets) {
    int Count = 0;
    for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
      RaceState otherRace = World.Instance.Races[i];
      bool AtWarWithThem = false;
      for ( int j = 0; j < this.CurrentMilitaryActions.Count; j++ ) {
        RaceAction action = this.CurrentMilitaryActions[j];
        if ( !action.TypeData.IsAttackAction ) continue;
        if ( action.TargetNode == null ) continue;
        if ( action.TargetNode.Owner.Type != otherRace.TypeData.Type ) continue;
        if ( OnlyCountPlanets && !action.TargetNode.TypeData.IsMajorDockableNode ) continue;
        AtWarWithThem = true;
        break;
      }
      // The peaceable list is scanned only when the military list found nothing, so each race adds
      // at most one to Count.
      if ( !AtWarWithThem ) {
        for ( int j = 0; j < this.CurrentPeaceableActions.Count; j++ ) {
          RaceAction action = this.CurrentPeaceableActions[j];
          if ( !action.TypeData.IsAttackAction ) continue;
          if ( action.TargetNode == null ) continue;
          if ( action.TargetNode.Owner.Type != otherRace.TypeData.Type ) continue;
          if ( OnlyCountPlanets && !action.TargetNode.TypeData.IsMajorDockableNode ) continue;
          AtWarWithThem = true;
          break;
        }
      }
      // Reverse direction: the other race's actions whose targets are nodes owned by this race.
      if ( !AtWarWithThem ) {
        for ( int j = 0; j < otherRace.CurrentMilitaryActions.Count; j++ ) {
          RaceAction action = otherRace.CurrentMilitaryActions[j];
          if ( !action.TypeData.IsAttackAction ) continue;
          if ( action.TargetNode == null ) continue;
          if ( action.TargetNode.Owner.Type != this.TypeData.Type ) continue;
          if ( OnlyCountPlanets && !action.TargetNode.TypeData.IsMajorDockableNode ) continue;
          AtWarWithThem = true;
          break;
        }
        if ( !AtWarWithThem ) {
          for ( int j = 0; j < otherRace.CurrentPeaceableActions.Count; j++ ) {
            RaceAction action = otherRace.CurrentPeaceableActions[j];
            if ( !action.TypeData.IsAttackAction ) continue;
            if ( action.TargetNode == null ) continue;
            if ( action.TargetNode.Owner.Type != this.TypeData.Type ) continue;
            if ( OnlyCountPlanets && !action.TargetNode.TypeData.IsMajorDockableNode ) continue;
            AtWarWithThem = true;
            break;
          }
        }
      }
      if ( AtWarWithThem ) Count++;
    }
    return Count;
  }
  /// <summary>
  /// True as soon as any current attack action has a target, whoever owns that target; peaceable
  /// actions are checked first.
  /// </summary>
  public bool GetIsAttackingAny() {
    for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ ) {
      RaceAction action = this.CurrentPeaceableActions[i];
      if ( !action.TypeData.IsAttackAction ) continue;
      if ( action.TargetNode == null ) continue;
      return true;
    }
    for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ ) {
      RaceAction action = this.CurrentMilitaryActions[i];
      if ( !action.TypeData.IsAttackAction ) continue;
      if ( action.TargetNode == null ) continue;
      return true;
    }
    return false;
  }
  public void DoRaceMonthLogic( int Month ) {
    // Read before any action runs, so every later step uses the planet count from the start of the
    // month.
    bool IsAlive = this.GetNumberOfOwnedPlanets() > 0;

    for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ ) this.CurrentPeaceableActions[i].DoActionMonthLogic( Month );
    for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ ) this.CurrentMilitaryActions[i].DoActionMonthLogic( Month );

    if ( this.IsSpacefaring ) DoRaceMonthLogic_Spacefaring( IsAlive, Month );
    // Each entry counts down by one per month and stops at zero, never going negative.
    for ( int i = 0; i < this.MonthsSinceActionLastUsedInvertedInternal.Length; i++) {
      if ( this.MonthsSinceActionLastUsedInvertedInternal[ i ] > 0 )
        this.MonthsSinceActionLastUsedInvertedInternal[ i ]--;
    }
    // Runs after the countdown, so action types still in progress get their entry reset instead of
    // keeping the decremented value.
    for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++) SetMonthsSinceActionLastUsedToCurrent( this.CurrentPeaceableActions[i].TypeData.Type );
    for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++) SetMonthsSinceActionLastUsedToCurrent( this.CurrentMilitaryActions[i].TypeData.Type );


    if ( IsAlive ) {
      this.ChooseActions();
      
      // Becomes true when any other living race belongs to an alliance flagged
      // IsScaryNonSoloAlliance, whether or not this race belongs to it.
      bool AlliedWithScaryAlliance = false;
      for ( int k = 0; k < World.Instance.Races.Count; k++ ) {
        RaceState race2 = World.Instance.Races[ k ];
        if ( race2.TypeData.Type == RaceType.None ) continue;
        if ( race2.TypeData.Type == this.TypeData.Type ) continue; //no self
        if ( race2.GetNumberOfOwnedPlanets() <= 0 ) continue;
        if ( race2.CurrentAlliance.GetData().IsScaryNonSoloAlliance ) { AlliedWithScaryAlliance = true; break; }
      }

      for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
        RaceState race2 = World.Instance.Races[i];
        if ( race2.TypeData.Type == RaceType.None ) continue;
        if ( race2.TypeData.Type == this.TypeData.Type ) continue; //no self
        if ( race2.GetNumberOfOwnedPlanets() <= 0 ) continue;
        float ourAttitudeTowardsThem = this.GetAttitude( race2.TypeData.Type );
        float theirAttitudeTowardsUs = race2.GetAttitude( this.TypeData.Type );

        // Example: if they are at -30 toward us and we are at 15 toward them, TheyHateUs shifts by
        // 0.2. If they are at 60 and we are at 0, and our type is susceptible, TheyLikeUs shifts
        // by 0.1 instead.
        if ( theirAttitudeTowardsUs <= -25 && ourAttitudeTowardsThem > 10 ) {
          ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.TheyHateUs, 0.2f, false );
        } else if ( this.TypeData.IsSusceptibleToSofteningByRacesLikingUs && theirAttitudeTowardsUs >= 50 && ourAttitudeTowardsThem > -25 && ourAttitudeTowardsThem < 20 ) {
          ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.TheyLikeUs, 0.1f, false );
        }

        // Read again because the shift above may have changed it; each later check in this loop
        // works on the fresh value.
        ourAttitudeTowardsThem = this.GetAttitude( race2.TypeData.Type );
        // A race whose attitude is already -100 or lower gets no alliance-based shifts.
        if (ourAttitudeTowardsThem > -100) {
          switch (race2.CurrentAlliance) {
            case AllianceType.FearEmpire:
              ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.FearEmpire, 1.5f, false );
              break;
            case AllianceType.SmugglerEmpire:
              if ( this.CurrentAlliance != AllianceType.SmugglerEmpire ) {
                ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.SmugglerEmpire, 0.5f, false );
              }
              break;
            case AllianceType.Federation:
              if ( this.CurrentAlliance == AllianceType.TheBetrayed ) {
                ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.BetrayedByFederation, 1.0f, false );
              }
              break;
            case AllianceType.SolarAxisPact:
              break;
          }
          ourAttitudeTowardsThem = this.GetAttitude( race2.TypeData.Type );
          // Example: if a scary alliance exists and our attitude is 0, and neither race has an
          // alliance, WeNeedToStickTogether shifts by 0.1.
          if ( AlliedWithScaryAlliance && ourAttitudeTowardsThem >= -20 && ourAttitudeTowardsThem < 10) {
            if ( this.CurrentAlliance == AllianceType.None && race2.CurrentAlliance == AllianceType.None )
              ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.WeNeedToStickTogether, 0.1f, false );
          }
        }
        ourAttitudeTowardsThem = this.GetAttitude( race2.TypeData.Type );
        // Fellow Federation members below -10 are pulled back by 0.5 each month.
        if ( ourAttitudeTowardsThem < -10 && this.CurrentAlliance == AllianceType.Federation && race2.CurrentAlliance == AllianceType.Federation ) {
          ShiftAttitude( race2.TypeData.Type, AttitudeFactorType.JointFederationMembership, 0.5f, false );
        }
      }

      float SciencePercent = World.Instance.GetScienceMultiplier( this.ResearchedTechs, this.TypeData.Type, false );
      // No category advances this month when the multiplier is zero or negative.
      if ( SciencePercent > 0 ) {
        for ( TechResearchCategory i = TechResearchCategory.Normal; i < TechResearchCategory.Length; i++ ) {
          // Betrayal-controlled races never research the Normal category.
          if ( i == TechResearchCategory.Normal && this.IsBetrayalControlledRace ) continue;
          // A new tech is drawn when the slot is empty or its tech was already unlocked some other
          // way.
          if ( this.TechnologyCurrentlyBeingResearched[ i ] == TechType.None || this.ResearchedTechs.Contains( this.TechnologyCurrentlyBeingResearched[ i ] ) )
            this.TechnologyCurrentlyBeingResearched[ i ] = GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup( this.GetEffectiveTechnologyPreference(), i );
          if ( this.TechnologyCurrentlyBeingResearched[ i ] == TechType.None ) continue;

          // Example: with SciencePercent 1, progress grows by 0.05 a month, so a tech with
          // MonthsRequiredForDispatchResearch 2 unlocks after 40 months.
          this.ProgressTowardsCurrentTechnology[ i ] += SciencePercent * 0.05f;
          if ( this.ProgressTowardsCurrentTechnology[ i ] >= this.TechnologyCurrentlyBeingResearched[ i ].GetData().MonthsRequiredForDispatchResearch ) {
            this.UnlockTech( this.TechnologyCurrentlyBeingResearched[ i ] );
            // The tech is unlocked even when no compatible planet exists; only the log entry is
            // skipped.
            MetaMapNode node = GetMostCompatibleOwnedPlanet();
            if ( node != null ) {
              RaceAction action = RaceAction.Create( this, RaceActionType.TechnologyHasBeenResearched );
              action.RelatedTechType = this.TechnologyCurrentlyBeingResearched[ i ];
              node.Owner.State.PassiveLogAction( action );
            }
            // Clearing both fields makes next month's pass choose a fresh tech for this category.
            this.ProgressTowardsCurrentTechnology[ i ] = 0;
            this.TechnologyCurrentlyBeingResearched[ i ] = TechType.None;
          }
        }
      }
    }
  }
  /// <summary>
  /// A race is never at war with its own alliance. Otherwise this is true when any living member of
  /// the given alliance is attacking this race or is being attacked by it.
  /// </summary>
  public bool GetIsAtWarWithAlliance( AllianceType Alliance ) {
    if ( this.CurrentAlliance == Alliance ) return false; //no, that's friendly
    for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
      RaceState race = World.Instance.Races[i];
      if ( race.CurrentAlliance != Alliance ) continue;
      // Members that are no longer alive are ignored.
      if ( !race.GetIsStillAlive( false ) ) continue;
      if ( race.GetIsAttacking( this ) || this.GetIsAttacking( race ) ) return true;
    }
    return false;
  }
  #endregion
}
