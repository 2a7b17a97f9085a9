/*
 * Advances one planetary node by one month of simulation in a single long pass. The attack flag
 * and any outsourced contract are updated for every node. The large socioeconomic block runs only
 * for major dockable nodes: tech and building hooks, RCI drift, attitudes, federation buildings,
 * land conversion, deaths, migration, births, cloning, stockpiles, insurgents, trends, leader
 * lifecycles, AI purchases and prisoner movement, in that order. Several steps read values written
 * by earlier ones, such as births being floored against the deaths just applied, so reordering
 * sections changes results. Events, timed flags and modifiers then count down, and if any building
 * count changed, the owner's cached per-cycle values and hull and shield multipliers are
 * recalculated at the very end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode
{
  /// <summary>
  /// Month is passed on to tech, building, disease and event hooks, and is used for modulo
  /// scheduling: every third month for migration and every ninth for warlord deaths.
  /// </summary>
  public void DoNodeMonthLogic( int Month )
  {
    // Set whenever a building count changes here (ministry reset, fear buildings, AI purchases),
    // not only on sales; it triggers the owner recalculation at the end.
    bool WasAnyBuildingSold = false;

    #region AttackCheck
    // Market-dockable nodes skip the check entirely and keep whatever flag value they already had.
    if (this.TypeData.IsDockableNode && !this.TypeData.IsMarketDockable)
    {
      WasUnderOverwhelmingAttackOnLastCheck = false;
      // Attackers must exceed twice the defenders: with 3 defense armadas, 7 attackers set the
      // flag and 6 do not; with no defenders, a single attacker sets it.
      if (GetNumberOfArmadasAttackingMe() > this.DefenseArmadas.Count + this.DefenseArmadas.Count )
        WasUnderOverwhelmingAttackOnLastCheck = true;//have to be REALLY outgunned to be out of the running
    }
    #endregion

    #region OutsourcedContract
    if (this.OutsourcedContract != null)
    {
      // Counts down once per month; the contract concludes in the month the counter reaches zero
      // or below.
      this.OutsourcedContractRemainingTime--;

      if (this.OutsourcedContractRemainingTime <= 0)
      {
        // Completion is always reported as Won from this side, and both the reference and the
        // counter are cleared afterwards so the contract cannot conclude twice.
        this.OutsourcedContract.DoCompletionLogic(ContractConclusionType.Won, false);//so far as the outsourcer is concerned, the regions here only win or lose relative to their usual contract
        this.OutsourcedContract = null;
        this.OutsourcedContractRemainingTime = 0;
      }
    }
    #endregion
    #region PlanetarySocioeconomicBlock
    // Everything inside applies only to major dockable nodes, which carry owners, population,
    // buildings and stockpiles.
    if (this.TypeData.IsMajorDockableNode)
    {
      RaceState ownerState = this.Owner.State;

      int index;
      int j;

      #region StartOfTurnBuildingValues
      // Tech hooks run before building hooks, once per researched tech, each receiving this node
      // and the month.
      for (index = 0; index < Owner.State.ResearchedTechs.Count; index++)
        Owner.State.ResearchedTechs[ index ].GetData().DoTechMonthLogic( this, Month );

      for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
      {
        // The building hook runs once per built copy, so three copies of a type apply its monthly
        // logic three times.
        for ( int buildIndex = 0; buildIndex < this.Buildings[ type ]; buildIndex++ )
          type.GetData().DoBuildingMonthLogic( this, Month );
      }
      #endregion

      // A new normal construction project is picked only after the current countdown reaches zero
      // or below.
      if ( this.NormalConstructionProjectMonthsRemaining <= 0 )
        this.PickNewNormalConstructionProject();

      #region ConstantRCIEffects
      // Unlike the per-copy hook above, a building type's monthly RCI gain applies once whenever
      // at least one copy exists, not once per copy.
      for ( NodeBuildingType buildingType = NodeBuildingType.SolarShield; buildingType < NodeBuildingType.Length; buildingType++ )
      {
        if ( this.Buildings[ buildingType ] <= 0 )
          continue;

        for ( RCIBarType rciType = RCIBarType.Economic; rciType < RCIBarType.Length; rciType++ )
        {
          if ( buildingType.GetData().RCIMonthlyGain[ rciType ] == 0 )
            continue;

          // A zero permission from the RCI impact blocks the gain for that bar entirely, whatever
          // its size.
          if ( this.GetRCIImpact( rciType, RCIImpact.BuildingAndTechBoostPermission ) == 0 )
            continue;

          this.ShiftRCIValue( rciType, buildingType.GetData().RCIMonthlyGain[ rciType ], false );
        }
      }

      // Each researched tech adds its nonzero monthly gains under the same permission check as
      // buildings.
      for ( int techIndex = 0; techIndex < Owner.State.ResearchedTechs.Count; techIndex++ )
      {
        TechTypeData tech = Owner.State.ResearchedTechs[ techIndex ].GetData();
        for ( RCIBarType rciType = RCIBarType.Economic; rciType < RCIBarType.Length; rciType++ )
        {
          if ( tech.RCIMonthlyGain[ rciType ] == 0 )
            continue;

          if ( this.GetRCIImpact( rciType, RCIImpact.BuildingAndTechBoostPermission ) == 0 )
            continue;

          this.ShiftRCIValue( rciType, tech.RCIMonthlyGain[ rciType ], false );
        }
      }

      // After all gains, every bar with automatic reduction permitted drifts down by one point
      // this month.
      for ( RCIBarType rciType = RCIBarType.Economic; rciType < RCIBarType.Length; rciType++ )
      {
        if ( this.GetRCIImpact( rciType, RCIImpact.AutomaticReductionPermission ) == 0 )
          continue;
        this.ShiftRCIValue( rciType, -1.0f, false );
      }
      #endregion
      #region AttitudeResults
      // Buildings may shift how other living races feel about the owner, scaled by how many copies
      // exist.
      for (NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++)
      {
        if (this.Buildings[type] <= 0)
          continue;//can't do the following logic unless exists
        // A type is skipped if either attitude factor is None, so both factors must be set for the
        // type to have any effect.
        if (type.GetData().AttitudeChangesMonthlyForNonOwnerRace_Type_Pos == AttitudeFactorType.None
          || type.GetData().AttitudeChangesMonthlyForNonOwnerRace_Type_Neg == AttitudeFactorType.None )
        {//there's nothing that this building type might do, so skip it
          continue;
        }
        // The index j is both the position in the per-race array and a RaceType value; the owner's
        // own slot is skipped.
        for (j = 0; j < type.GetData().AttitudeChangesMonthlyForNonOwnerRaces.Length; j++)
        {
          if ( j == (int)this.Owner.Type )
            continue;//we don't really get any sort of opinion modifiers from our own buildings?  So no.
          if ( type.GetData().AttitudeChangesMonthlyForNonOwnerRaces[j] == 0 )
            continue;//no effects
          if (!((RaceType)j).GetData().State.GetIsStillAlive( true ))
            continue;

          // Positive entries use the Pos factor; negative entries use the Neg factor with the sign
          // flipped, so ShiftAttitude always gets a positive amount times the building count.
          // Example: an entry of -2 with three copies passes 6 under the Neg factor.
          if (type.GetData().AttitudeChangesMonthlyForNonOwnerRaces[j] > 0)
            ((RaceType)j).GetData().State.ShiftAttitude( this.Owner.Type, type.GetData().AttitudeChangesMonthlyForNonOwnerRace_Type_Pos, type.GetData().AttitudeChangesMonthlyForNonOwnerRaces[j] * this.Buildings[type], false );
          else
            ((RaceType)j).GetData().State.ShiftAttitude( this.Owner.Type, type.GetData().AttitudeChangesMonthlyForNonOwnerRace_Type_Neg, -type.GetData().AttitudeChangesMonthlyForNonOwnerRaces[j] * this.Buildings[type], false);
        }

      }
      #endregion
      #region FederationContext

      // Federation members hold exactly one ministry; any other count is forced back to one and
      // flagged as a change.
      if (Owner.State.CurrentAlliance == AllianceType.Federation)
      {//add a ministry, which doesn't sell
        if ( Buildings[ NodeBuildingType.FederationMinistry ] != 1 )
        {
          Buildings[ NodeBuildingType.FederationMinistry ] = 1;
          WasAnyBuildingSold = true;
        }
        // Membership adds the low-value boost to each bar only where that boost is positive; zero
        // or negative boosts are ignored.
        for ( RCIBarType rciType = RCIBarType.Economic; rciType < RCIBarType.Length; rciType++ )
        {
          float rciVal = GetRCIImpact( rciType, RCIImpact.LowValueBoostFromBeingInFederation );
          if ( rciVal > 0 )
            ShiftRCIValue( rciType, rciVal, false );
        }
      }
      else
        Buildings[ NodeBuildingType.FederationMinistry ] = 0;

      // Non-members fear the Federation, and in Invasion mode members do as well;
      // betrayal-controlled and Obscura-invaded owners are exempt.
      if ( (Owner.State.CurrentAlliance != AllianceType.Federation
            || World.Instance.GameMode == GameModeType.Invasion_EXP1)
          && !this.Owner.State.IsBetrayalControlledRace
          && !this.Owner.State.IsObscuraInvadedRace)
      {//add some number of whatever the building to sell for being scared
        // Counts federation-aligned planets; the delegates below capture and increment it, and it
        // then sets the fear building total.
        int federationPlanets = 0;
        // The three delegates apply the same test, and each pass that runs adds the whole count
        // again.
        MetaMapNode.ProcessorDelegate primaryDelegate = delegate( MetaMapNode planet )
          {
            if ( planet == null )
              return;
            if (planet.Owner.State.CurrentAlliance == AllianceType.Federation)
              federationPlanets++;
          };
        MetaMapNode.ProcessorDelegate expansionDelegate = delegate( MetaMapNode planet )
          {
            if ( planet == null )
              return;
            if ( planet.Owner.State.CurrentAlliance == AllianceType.Federation )
              federationPlanets++;
          };
        MetaMapNode.ProcessorDelegate invasionDelegate = delegate( MetaMapNode planet )
          {
            if ( planet == null )
              return;
            if ( planet.Owner.State.CurrentAlliance == AllianceType.Federation )
              federationPlanets++;
          };
        // Passes stack: a non-member in Betrayal or Invasion mode gets two passes and so twice the
        // planet count, while a member in Invasion mode gets only the invasion pass.
        if ( !Owner.State.CurrentAlliance.Equals( AllianceType.Federation ) )
          World.Instance.DoForPlanets( primaryDelegate );

        if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 )
          World.Instance.DoForPlanets( expansionDelegate );

        if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 )
          World.Instance.DoForPlanets( invasionDelegate );

        // The fear building count is set to the planet count, not added to it, so it can also
        // fall: 4 counted planets with 6 existing buildings leaves 4. A race whose lookup returns
        // None is skipped.
        NodeBuildingType scaredBuilding = World.Instance.GetScaredOfFederationBuildingForRace( this.Owner.Type );
        if ( scaredBuilding != NodeBuildingType.None )
        {
          if ( this.Buildings[ scaredBuilding ] != federationPlanets )
          {
            this.Buildings[ scaredBuilding ] = federationPlanets;
            WasAnyBuildingSold = true;
          }
        }
      }
      #endregion
      #region UsableLand
      // Unusable land converts gradually, one unit each time accumulated progress passes 1.
      if (this.UnusableLandArea > 0)
      {
        // Base monthly progress, before the compatibility, budget and monthly scaling below.
        float landRate = 0.3f;

        float compatibility = this.Owner.State.GetCompatibilityFor( RCIBarType.Environmental, this, RCIImpact.UnusableLandConversion );
        float compatibilityFactor;
        // High compatibility multiplies by a third of its value, with a floor of 1.2:
        // compatibility 6 gives 2.0 and a rate of 0.6, while 2 gives 0.67, raised to 1.2, for
        // 0.36.
        if ( compatibility > 1.0f )
        {
          compatibilityFactor = compatibility / 3.0f;
          if ( compatibilityFactor < 1.20f )
            compatibilityFactor = 1.20f;
          landRate *= compatibilityFactor;
        }
        // Low compatibility multiplies by twice its value, capped at 0.95: 0.3 gives 0.6 and a
        // rate of 0.18, while 0.49 gives 0.98, capped to 0.95. Exactly 1.0 leaves the rate
        // unchanged.
        if ( compatibility < 1.0f )
        {
          compatibilityFactor = compatibility * 2.0f;
          if ( compatibilityFactor > 0.95f )
            compatibilityFactor = 0.95f;
          landRate *= compatibilityFactor;
        }

        #region BudgetCategoryCheck
        // A budget share of 0.2 is neutral; 0.4 doubles the rate and a share of 0 halts conversion
        // entirely.
        landRate *= this.GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.UsableLandAreaExpansion ) / 0.2f;
        #endregion
        // With neutral compatibility and budget: 0.3 × 1 × 0.1 = 0.03 progress a month, so roughly
        // 34 months per unit of land.
        landRate *= 0.1f; //because of how this runs monthly, not hourly

        this.ProgressTowardsNextUnitOfUsableLand += landRate;
        // The loop lets rates above 1 convert several units in one month, stops once no unusable
        // land is left, and keeps any leftover progress.
        while ( this.ProgressTowardsNextUnitOfUsableLand >= 1.0f && this.UnusableLandArea > 0 )
        {
          this.ProgressTowardsNextUnitOfUsableLand -= 1.0f;
          this.UnusableLandArea--;
          this.UsableLandArea++;
        }
      }
      #endregion UsableLand
      #region DeathAndBirths
      // Death roll for the owner race, inclusive of both bounds.
      int deaths = Configuration.PermanentRandom.NextInclus( GetMinimumDeathRate( this.Owner.Type ), GetMaximumDeathRate( this.Owner.Type ) );

      #region Actions
      // The value -1 marks that no action applied, so the base death roll is left untouched.
      // Action multipliers multiply together: two actions at 3 give a multiplier of 9.
      float actionDeathRateMultiplier = -1.0f;
      this.Owner.State.DoForActions( delegate( RaceAction raceAction )
        {
          if ( raceAction.TypeData.DeathRateMultiplier > 0 )
          {
            if ( actionDeathRateMultiplier < 0 )
              actionDeathRateMultiplier = 1.0f;
            actionDeathRateMultiplier *= raceAction.TypeData.DeathRateMultiplier;
          }
        } );
      if ( actionDeathRateMultiplier >= 0 )
        deaths = Mathf.RoundToInt( deaths * actionDeathRateMultiplier );
      #endregion
      // The value returned by KillPopulation replaces the roll; the birth floor below is compared
      // against this figure.
      deaths = this.KillPopulation( deaths, false, true );

      #region MinorityDeath
      // Each race with any minority here rolls its own death count, which is applied separately to
      // expatriates, refugees and prisoners; resistance fighters are untouched.
      for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
      {
        if (this.GetTotalMinorityPopulation(race) <= 0)
          continue;
        int minorityDeaths = Configuration.PermanentRandom.NextInclus(GetMinimumDeathRate(race), GetMaximumDeathRate(race));
        if (minorityDeaths <= 0)
          continue;
        // Expatriates take the full roll, capped at how many exist.
        int expatriateDeaths = minorityDeaths;

        if (expatriateDeaths > this.MinorityPopulation[race][MinorityPopulationType.Expatriate])
          expatriateDeaths = this.MinorityPopulation[race][MinorityPopulationType.Expatriate];
        this.MinorityPopulation[race][MinorityPopulationType.Expatriate] -= expatriateDeaths;

        //not *quite* exactly 50%, we use a whole number which will keep the math simpler (with integer division it will be either exactly half or close enough)
        int refugeeDeaths = minorityDeaths / 2;//this will floor it to the nearest integer, and that's fine
        if (refugeeDeaths < 1)//not allowed to round any of this down to zero, if the result would be zero then bring it up to one
          refugeeDeaths = 1;

        if (refugeeDeaths > this.MinorityPopulation[race][MinorityPopulationType.Refugee])
          refugeeDeaths = this.MinorityPopulation[race][MinorityPopulationType.Refugee];
        this.MinorityPopulation[race][MinorityPopulationType.Refugee] -= refugeeDeaths;

        // Prisoners use the same halved-then-raised rule as refugees: a roll of 5 removes up to 5
        // expatriates, 2 refugees and 2 prisoners, and a roll of 1 removes up to 1 of each, never
        // more than exist.
        int prisonerDeaths = minorityDeaths / 2;
        if (prisonerDeaths < 1)
          prisonerDeaths = 1;

        if (prisonerDeaths > this.MinorityPopulation[race][MinorityPopulationType.Prisoner])
          prisonerDeaths = this.MinorityPopulation[race][MinorityPopulationType.Prisoner];
        this.MinorityPopulation[race][MinorityPopulationType.Prisoner] -= prisonerDeaths;
      }
      #endregion MinorityDeath

      #region ChildDevelopment
      // Ages the lower child brackets; Thoraxian owners age them twice each month.
      AgeAllLowerChildren();

      if (this.Owner.Type == RaceType.Thoraxian)
        AgeAllLowerChildren();

      // The whole current Children9 count is passed for maturing.
      MatureThisManyChildren9(Population[ProfessionType.Children9]);
      #endregion

      #region SpokesFederationMigration

      // For each race with a minority here, when both that race and the owner are in the
      // Federation, all prisoners and resistance fighters become refugees.
      for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
      {
        if ( GetTotalMinorityPopulation( race ) <= 0 )
          continue;

        if (race.GetData().State.CurrentAlliance == AllianceType.Federation
          && this.Owner.State.CurrentAlliance == AllianceType.Federation )
        { //prisoners come home
          if (this.MinorityPopulation[race][MinorityPopulationType.Prisoner] > 0
            || this.MinorityPopulation[race][MinorityPopulationType.ResistanceFighter] > 0)
          {
            this.MinorityPopulation[race][MinorityPopulationType.Refugee] += this.MinorityPopulation[race][MinorityPopulationType.Prisoner];
            this.MinorityPopulation[race][MinorityPopulationType.Prisoner] = 0;

            this.MinorityPopulation[race][MinorityPopulationType.Refugee] += this.MinorityPopulation[race][MinorityPopulationType.ResistanceFighter];
            this.MinorityPopulation[race][MinorityPopulationType.ResistanceFighter] = 0;
          }
        }

        // One refugee per race per month becomes an expatriate, regardless of the size of the
        // group.
        if (this.MinorityPopulation[race][MinorityPopulationType.Refugee] > 0)
        {//probably return? to their homes.  For now we won't do anything fancy
          this.MinorityPopulation[race][MinorityPopulationType.Refugee] -= 1;
          this.MinorityPopulation[race][MinorityPopulationType.Expatriate] += 1;
        }
      }
      // Every third month, a Federation owner with more than 10 adults (Thoraxians excepted) sends
      // one emigrant to each suitable Federation planet held by another owner.
      if (Month % 3 == 0 && Owner.State.CurrentAlliance == AllianceType.Federation
        && this.GetTotalAdultPopulation() > 10 && this.Owner.Type != RaceType.Thoraxian)
      {
        for (int i = 0; i < World.Instance.AllPlanets.Count; i++)
        {
          MetaMapNode neighborNode = World.Instance.AllPlanets[i];
          if ( !neighborNode.TypeData.IsMajorDockableNode )
            continue;//not worth worrying about since it's a wormhole or something
          if (neighborNode.Owner == this.Owner)
            continue;//this would be pointless
          if (neighborNode.Owner.State.CurrentAlliance != AllianceType.Federation)
            continue;
          // Skips when minorities already exceed a tenth of the destination's population: 15
          // minorities against 100 total stops it.
          if (neighborNode.GetTotalMinorityPopulation() * 10 > neighborNode.GetTotalPopulation( true ))
            continue;//don't add too much
          if (neighborNode.Owner.State.GetAttitude( this.Owner.Type ) <= 0)
            continue;//they hate us
          if (this.Owner.State.GetAttitude( neighborNode.Owner.Type ) <= 0)
            continue;//we hate them
          if (neighborNode.GetTotalPopulation( true ) > neighborNode.GetEquilibriumPopulation())
            continue;//they're staffed up right now
          if (this.Owner.State.GetCompatibilityForNonRCISpecific( neighborNode ) < 1.0f)
            continue;//the other world would want us to leave!
          if ( neighborNode.Owner.Type == RaceType.Thoraxian )
            continue; //they do not normally accept refugees, also it's an annoying minority to have

          // The emigrant is taken from civilians, else from ground soldiers; the destination gains
          // one expatriate of the owner race either way.
          if (Population[ProfessionType.Civilians] > 0)
            this.Population[ProfessionType.Civilians] -= 1;
          else if (Population[ProfessionType.GroundSoldiers] > 0) // if we have no civilians, lets try soldiers?
            this.Population[ProfessionType.GroundSoldiers] -= 1;
          neighborNode.AddMinorityPopulation( Owner.Type, MinorityPopulationType.Expatriate, 1 );
        }
      }
      #endregion SpokesFederationMigration
      #endregion DeathAndBirths

      #region Births
      // While a hive queen is pending, births and minority restoration are skipped for the whole
      // month.
      bool hiveQueenPending = this.MonthsUntilNextHiveQueen > 0;
      if ( !hiveQueenPending )
      {
        // Birth roll for the owner race. Each active action with a positive delta multiplies it:
        // deltas of 0.5 and 0.2 give ×1.5 × 1.2 = ×1.8.
        float births = Configuration.PermanentRandom.NextInclus( this.GetMinimumBirthRate( this.Owner.Type ), this.GetMaximumBirthRate( this.Owner.Type ) );
        for (j = 0; j < ownerState.CurrentPeaceableActions.Count; j++)
        {//go over the actions they're doing
          RaceAction action = ownerState.CurrentPeaceableActions[ j ];
          if ( action.TypeData.BirthRateMultiplierDelta <= 0 )
            continue;
          births *= 1 + action.TypeData.BirthRateMultiplierDelta;
        }
        for ( j = 0; j < ownerState.CurrentMilitaryActions.Count; j++ )
        {//go over the actions they're doing
          RaceAction action = ownerState.CurrentMilitaryActions[ j ];
          if ( action.TypeData.BirthRateMultiplierDelta <= 0 )
            continue;
          births *= 1 + action.TypeData.BirthRateMultiplierDelta;
        }

        // Births are floored relative to this month's deaths: without disease at deaths + 1, so a
        // roll of 4 with 10 deaths becomes 11; with disease at deaths − 1.
        if (this.CurrentDisease != DiseaseType.None)
        { //with a disease, births may fall one short of deaths so that the population numbers can fall
          if (births < (deaths - 1))
            births = deaths - 1;
        }
        else
        {
          if (births < (deaths + 1))
            births = deaths + 1;
        }

        // Room below max population caps births; it is clamped to zero when the planet is over
        // capacity.
        int room = this.GetMaxPopulation() - this.GetTotalPopulation( true );
        // Within the difficulty's window after a ground attack, room is limited to the deaths, so
        // the planet can replace its losses but not grow.
        if ( this.SolarDateOfLastGroundAttack > 0 && World.Instance.SolarMonths - SolarDateOfLastGroundAttack < World.Instance.DifficultyStrategic.MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate && room > deaths )
          room = deaths; //if the enemy is forcing deaths on us, even if we can go positive we only allow
                         //an equal number of births.

        if ( room < 0 )
          room = 0;
        // Example: 11 births with room 5 gives 5; room 0 stops births entirely.
        if ( births > room )
          births = room;

        if ( births > 0 ) // it can go negative if there are disease etc...
        {
          // New births enter the youngest bracket, rounded to a whole count.
          this.Population[ ProfessionType.Children1 ] += Mathf.RoundToInt( births );
        }

        #region MinorityRestoration
        // Minorities are restored only while they make up under a tenth of the total and the
        // planet is below equilibrium.
        if ( this.GetTotalMinorityPopulation() * 10 < this.GetTotalPopulation( true ) )//only restore minority populations if things aren't getting too one-sided
        {
          if (this.GetTotalPopulation( true ) < this.GetEquilibriumPopulation())//only repopulate with minorities if we're not already full up
          {
            for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
            {
              // Races whose minority groups here have all dropped to zero are not restored.
              if ( this.GetTotalMinorityPopulation( race ) <= 0 )//this way the refug/exp count is only restored a little bit more rapidly if everyone left
                continue;
              int minorityBirths = Configuration.PermanentRandom.NextInclus( this.GetMinimumBirthRate( race ), this.GetMaximumBirthRate( race ) );
              if ( minorityBirths <= 0 )
                continue;

              // Expatriates gain the full roll and refugees half of it (integer division), each
              // only if that group still has members; prisoners and fighters are never restored.
              if (this.MinorityPopulation[race][MinorityPopulationType.Expatriate] > 0)
              {//add back any expatriates
                int expatriateBirths = minorityBirths;
                if ( expatriateBirths > 0 )
                  this.MinorityPopulation[ race ][ MinorityPopulationType.Expatriate ] += expatriateBirths;
              }
              if ( this.MinorityPopulation[ race ][ MinorityPopulationType.Refugee ] > 0 )
              {
                int refugeeBirths = minorityBirths / 2;
                if ( refugeeBirths > 0 )
                  this.MinorityPopulation[ race ][ MinorityPopulationType.Refugee ] += refugeeBirths;
              }

            }
          }
        }
        #endregion MinorityRestoration
      }
      #endregion Births

      #region DirectResourceIncome
      // Each raw resource type adds its monthly direct income to storage.
      for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ )
        this.AddToStoredResourceAmount( resourceType, this.GetMonthlyDirectResourceIncome( resourceType ) );
      #endregion DirectResourceIncome

      #region Cloning
      // Each active action with a cloning rate adds rate × a birth roll as clones straight into
      // Children9 and matures them at once; rate 2 with a roll of 3 gives 6.
      for ( j = 0; j < ownerState.CurrentPeaceableActions.Count; j++ )
      {
        RaceAction action = ownerState.CurrentPeaceableActions[ j ];
        if ( action.TypeData.CloningRate <= 0 )
          continue;
        int clones = action.TypeData.CloningRate * Configuration.PermanentRandom.NextInclus( this.GetMinimumBirthRate( this.Owner.Type ), this.GetMaximumBirthRate( this.Owner.Type ) );
        // The room cap applies only when the owner is Crowded; otherwise clones can push
        // population past the max.
        if ( ownerState.EqulibriumConsequenceState == RaceStatus.Crowded )
        {
          int room = this.GetMaxPopulation() - this.GetTotalPopulation( true );
          if ( room < 0 )
            room = 0;
          if ( clones > room )
            clones = room;
        }
        if ( clones > 0 )
        {
          this.Population[ ProfessionType.Children9 ] += clones;
          this.MatureThisManyChildren9( clones );
        }
      }
      // Military actions follow the same cloning rule as peaceable ones.
      for ( j = 0; j < ownerState.CurrentMilitaryActions.Count; j++ )
      {
        RaceAction action = ownerState.CurrentMilitaryActions[ j ];
        if ( action.TypeData.CloningRate <= 0 )
          continue;
        int clones = action.TypeData.CloningRate * Configuration.PermanentRandom.NextInclus( this.GetMinimumBirthRate( this.Owner.Type ), this.GetMaximumBirthRate( this.Owner.Type ) );
        if ( ownerState.EqulibriumConsequenceState == RaceStatus.Crowded )
        {
          int room = this.GetMaxPopulation() - this.GetTotalPopulation( true );
          if ( room < 0 )
            room = 0;
          if ( clones > room )
            clones = room;
        }
        if ( clones > 0 )
        {
          this.Population[ ProfessionType.Children9 ] += clones;
          this.MatureThisManyChildren9( clones );
        }
      }
      #endregion Cloning

      #region RoboticRedistribution
      // Robotic owners have their whole population redistributed among professions each month by
      // desired portions.
      if ( this.Owner.IsRobotic )
      {
        // The total is taken first, then every profession is cleared and the entire total is
        // parked in Children9 as the pool to hand out.
        int totalPopulation = this.GetTotalPopulation( false );
        for ( ProfessionType profession = ProfessionType.Children1; profession < ProfessionType.Length; profession++ )
          this.Population[ profession ] = 0;
        this.Population[ ProfessionType.Children9 ] = totalPopulation;
        for ( ProfessionType profession = ProfessionType.Children1; profession < ProfessionType.Length; profession++ )
        {
          float desiredPortion = this.GetDesiredPortion( profession );
          // Each share is floored from the total and drawn from the pool, never more than remains:
          // a total of 10 with portion 0.25 moves 2.
          int portion = Mathf.FloorToInt( totalPopulation * desiredPortion );
          if ( portion > this.Population[ ProfessionType.Children9 ] )
            portion = this.Population[ ProfessionType.Children9 ];
          this.Population[ ProfessionType.Children9 ] -= portion;
          this.Population[ profession ] += portion;
        }
        // Whatever remains in Children9 after rounding is matured rather than left as children.
        this.MatureThisManyChildren9( this.Population[ ProfessionType.Children9 ] );
      }
      #endregion RoboticRedistribution

      #region StockpileProduction
      // Transport output is 0.4 times the budget share and, above 40 stored, is divided by
      // stock/40: a share of 0.5 gives 0.2, and at 80 stored that drops to 0.1.
      float transportBudget = this.GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.PersonnelTransportConstruction );
      if ( transportBudget > 0 )
      {
        float produced = 4f * this.GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.PersonnelTransportConstruction ) * 0.1f;
        if ( this.Stockpile[ StockpileItemType.PersonnelTransports ] > 40 )
          produced /= this.Stockpile[ StockpileItemType.PersonnelTransports ] / 40f;
        this.Stockpile[ StockpileItemType.PersonnelTransports ] += produced;
      }

      // Actions that use population produce adults × ratio × the owner's construction speed of
      // their item each month; actions producing None are skipped.
      for ( j = 0; j < ownerState.CurrentPeaceableActions.Count; j++ )
      {
        RaceAction action = ownerState.CurrentPeaceableActions[ j ];
        if ( !action.TypeData.UsesPopulationToProduce || action.TypeData.ProducesThis == StockpileItemType.None )
          continue;
        float produced = this.GetTotalAdultPopulation() * action.TypeData.ProducerToProductRatio * ownerState.TypeData.ConstructionSpeedMultiplier;
        this.Stockpile[ action.TypeData.ProducesThis ] += produced;
      }
      for ( j = 0; j < ownerState.CurrentMilitaryActions.Count; j++ )
      {
        RaceAction action = ownerState.CurrentMilitaryActions[ j ];
        if ( !action.TypeData.UsesPopulationToProduce || action.TypeData.ProducesThis == StockpileItemType.None )
          continue;
        float produced = this.GetTotalAdultPopulation() * action.TypeData.ProducerToProductRatio * ownerState.TypeData.ConstructionSpeedMultiplier;
        this.Stockpile[ action.TypeData.ProducesThis ] += produced;
      }
      #endregion StockpileProduction

      // Internal war only triggers ground-attack particles here.
      if (ownerState.CurrentState == RaceStatus.InternalWar)
        DoOnGroundAttackedParticles();

      #region Pirates
      // Insurgents grow only after the Federation forms, for owners not immune, and only when the
      // owner is unaligned, in a hostile alliance, or no pirate empire exists.
      if (World.Instance.HasFederationFormed && !this.Owner.ImmuneToAFA)
      {
        if ( this.Owner.State.CurrentAlliance == AllianceType.None
          || this.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer
          || !World.Instance.PirateEmpireExists )
        {
          // Negative influence adds one insurgent per 10 points (influence −40 gives 4); the
          // floored public order growth impact is then added.
          int newInsurgents = 0;
          if ( this.Owner.State.Influence < 0 )
            newInsurgents = Mathf.RoundToInt( this.Owner.State.Influence / -10f );
          newInsurgents += Mathf.FloorToInt( this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.AFAGrowth ) );
          // An active event scales the subtotal before demonstrators are added, so converted
          // demonstrators are never scaled.
          if ( this.CurrentEvent != null )
            newInsurgents = Mathf.RoundToInt( newInsurgents * this.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier );
          // Every 10 demonstrators convert into one insurgent: 25 demonstrators convert 2.
          int convertedDemonstrators = Mathf.FloorToInt(this.Stockpile[StockpileItemType.AntiFederationDemonstrators] / 10f );
          newInsurgents += convertedDemonstrators;
          // New insurgents are capped by the population not already counted as demonstrators or
          // insurgents, minus one.
          int availablePopulation = Mathf.FloorToInt(this.GetTotalPopulation(false) - 1 - this.Stockpile[StockpileItemType.AntiFederationDemonstrators] - this.Stockpile[StockpileItemType.AntiFederationInsurgents]);
          if (availablePopulation < 0)
            availablePopulation = 0;//can't go below zero in this context!
          if (newInsurgents > availablePopulation)
            newInsurgents = availablePopulation; //can't move more than exist to the insurgents bin

          if (newInsurgents > 0)
          {
            this.Stockpile[StockpileItemType.AntiFederationInsurgents] += newInsurgents;
            this.Stockpile[StockpileItemType.AntiFederationDemonstrators] -= convertedDemonstrators;
          }
        }
      }
      // When demonstrators plus insurgents reach 500 on a Federation planet, five pirate bases
      // form and 500 are removed from the stockpiles, insurgents first, and killed.
      if (this.Stockpile[StockpileItemType.AntiFederationDemonstrators] + this.Stockpile[StockpileItemType.AntiFederationInsurgents] >= 500
        && this.Owner.State.CurrentAlliance == AllianceType.Federation)
      {
        for (int i = 0; i < 5; i++)
          World.Instance.AddNewPirateBase(this.Owner.Type, RaceActionType.PirateBaseFormed_500mAFA);

        // Example: 320 insurgents and 200 demonstrators lose all 320 insurgents and 180
        // demonstrators.
        int remainingToRemove = 500;
        int insurgentsRemoved = Mathf.FloorToInt(this.Stockpile[StockpileItemType.AntiFederationInsurgents]);
        if (insurgentsRemoved > remainingToRemove)
          insurgentsRemoved = remainingToRemove;

        this.Stockpile[StockpileItemType.AntiFederationInsurgents] -= insurgentsRemoved;
        remainingToRemove -= insurgentsRemoved;

        int demonstratorsRemoved = Mathf.FloorToInt(this.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
        if (demonstratorsRemoved > remainingToRemove)
          demonstratorsRemoved = remainingToRemove;
        this.Stockpile[StockpileItemType.AntiFederationDemonstrators] -= demonstratorsRemoved;

        // The population loss is 500 regardless of how it split between the two stockpiles.
        KillPopulation( 500, false, false );
      }
      #endregion Pirates

      #region POLogic
      // The chance is a percentage tested against a roll of 0–99; a hit takes 10 power from one
      // random non-player armada in orbit, if there is one.
      float armadaDamageChance = this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ChanceToDamageOrbitingArmadas );
      if (armadaDamageChance > 0 && Configuration.PermanentRandom.Next(0, 100) < armadaDamageChance)
      {
        Armada armada = this.GetRandomNonPlayerShipInOrbit();
        if (armada != null)
          armada.LosePower( 10 );
      }

      // At public order below −2500, up to three bases form, each needing more than 100 adults and
      // killing 100; the adult check is repeated before each attempt.
      if ( this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) < -2500 )
      {
        bool anyPirateBaseFormed = false;
        for (j = 0; j < 3; j++)
        {
          if ( this.GetTotalAdultPopulation() > 100 )
          {
            anyPirateBaseFormed = true;
            World.Instance.AddNewPirateBase( this.Owner.Type, RaceActionType.PirateBaseFormed_TerriblePublicOrder );
            this.KillPopulation(100, false, true, true);
          }
        }

        // Public order rises by 100 once, however many bases formed.
        if (anyPirateBaseFormed)//less jarring to do it this way
          ShiftRCIValue(RCIBarType.PublicOrder, 100, false);
      }
      // Economic, medical and environmental crises below −2500 each form at most one base, raise
      // that bar by 100 and kill 100, and only with more than 100 adults.
      if (this.GetRCIImpact(RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) < -2500)
      {
        if (this.GetTotalAdultPopulation() > 100)
        {
          World.Instance.AddNewPirateBase(this.Owner.Type, RaceActionType.PirateBaseFormed_TerribleEconomy);
          ShiftRCIValue(RCIBarType.Economic, 100, false);
          this.KillPopulation(100, false, true, true);
        }
      }

      if ( this.GetRCIImpact( RCIBarType.Medical, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) < -2500 )
      {
        if (this.GetTotalAdultPopulation() > 100)
        {
          World.Instance.AddNewPirateBase(this.Owner.Type, RaceActionType.PirateBaseFormed_TerribleMedical);
          ShiftRCIValue(RCIBarType.Medical, 100, false);
          this.KillPopulation(100, false, true, true);
        }
      }

      if ( this.GetRCIImpact( RCIBarType.Environmental, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) < -2500 )
      {
        if (this.GetTotalAdultPopulation() > 100)
        {
          World.Instance.AddNewPirateBase(this.Owner.Type, RaceActionType.PirateBaseFormed_TerribleEnvironmental);
          ShiftRCIValue(RCIBarType.Environmental, 100, false);
          this.KillPopulation(100, false, true, true);
        }
      }

      // Poor public order lowers every other race's attitude toward the owner by the impact
      // amount.
      float neighborAttitudeLoss = this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ReducesNeighborAttitude );
      if ( neighborAttitudeLoss > 0 )
      {//see if these shenanigans impact neighbors' opinions
        for (j = 0; j < World.Instance.Races.Count; j++)
        {
          RaceState otherRace = World.Instance.Races[ j ];
          if ( otherRace.TypeData == this.Owner )
            continue;
          otherRace.ShiftAttitude( this.Owner.Type, AttitudeFactorType.PoorPublicOrder, neighborAttitudeLoss, false );
        }
      }
      #endregion POLogic

      #region Trends
      // A stopped trend also blocks a new one from being rolled this month.
      if ( this.GetHasTrendStopper() )
      { //having a single trend stopper fully stops all trend logic
        this.TrendingRCIValue = RCIBarType.None;
        this.TrendingPositive = false;
        this.TrendRemainingMonths = 0;
      }
      else
      {
        if ( this.TrendingRCIValue != RCIBarType.None )
        {//currently on a trend
          // Base rate: 0.15 a month for positive trends and 0.3 for negative ones, before
          // multipliers.
          float trendRate = (this.TrendingPositive ? 0.3f : 0.6f);
          trendRate *= 0.5f;
          #region TrendingRateMultipliers
          if ( this.TrendingPositive )
            trendRate *= this.GetRCIImpact( this.TrendingRCIValue, RCIImpact.TrendingPositiveRateMultiplier );
          else
            trendRate *= this.GetRCIImpact( this.TrendingRCIValue, RCIImpact.TrendingNegativeRateMultiplier );
          #endregion
          #region DoublesPositiveRCITrendRate
          // Techs give at most one doubling, since the loop breaks on the first match.
          if ( this.TrendingPositive )
          {
            for (j = 0; j < Owner.State.ResearchedTechs.Count; j++)
            {
              TechType researchedTech = Owner.State.ResearchedTechs[ j ];
              if ( researchedTech.GetData().DoublesPositiveTrends == this.TrendingRCIValue )
              {
                trendRate *= 2f;
                break;
              }
            }
          }
          #endregion
          #region HalvesNegativeTrends
          // Negative trends can be halved once by a tech and once by a building, so 0.3 can fall
          // to 0.075 before the impact multiplier.
          if ( !this.TrendingPositive )
          {
            for (j = 0; j < Owner.State.ResearchedTechs.Count; j++)
            {
              TechType researchedTech = Owner.State.ResearchedTechs[ j ];
              if ( researchedTech.GetData().HalvesNegativeTrendsOfThis[ this.TrendingRCIValue ] )
              {
                trendRate *= 0.5f;
                break;
              }
            }

            for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
            {
              if ( this.Buildings[ type ] <= 0 )
                continue;

              if ( type.GetData().HalvesNegativeTrendsOfThis != this.TrendingRCIValue )
                continue;

              trendRate *= 0.5f;
              break;
            }
          }
          #endregion
          // The sign is applied only now, so the multipliers above work on magnitudes.
          if (!this.TrendingPositive)
            trendRate = -trendRate;

          this.ShiftRCIValue( this.TrendingRCIValue, trendRate, false );

          // When the countdown ends, the trend clears and a new one is rolled below in this same
          // month.
          this.TrendRemainingMonths--;
          if (this.TrendRemainingMonths <= 0)
          {
            this.TrendingRCIValue = RCIBarType.None;
            this.TrendingPositive = false;
            this.TrendRemainingMonths = 0;
          }
        }

        if (this.TrendingRCIValue == RCIBarType.None)
        {//randomize to a new trend! (note this could be on the same bar this time)
          // Bars immune in both directions cannot trend; a bar immune in one direction may only
          // trend the other way.
          List<RCIBarType> pool = new List<RCIBarType>();
          for ( RCIBarType type = RCIBarType.Economic; type < RCIBarType.Length; type++ )
          {
            if ( this.GetImmuneToRCINegative( type ) && this.GetImmuneToRCIPositive( type ) )
              continue;//can't trend if immune to both
            pool.Add(type);
          }

          if (pool.Count > 0)
          {
            RCIBarType selected = pool[Configuration.PermanentRandom.Next(0, pool.Count)];
            bool positive;
            if ( this.GetImmuneToRCINegative( selected ) )
              positive = true;
            else if ( this.GetImmuneToRCIPositive( selected ) )
              positive = false;
            else
              positive = Configuration.PermanentRandom.NextBool();
            this.ImmediatelyChangeRCITrend( selected, positive, false );
          }
        }
      }
      #endregion Trends

      #region Disease
      // Disease logic runs after trends, each month the node has a disease.
      if ( this.CurrentDisease != DiseaseType.None )
        this.CurrentDisease.GetData().DoDiseaseMonthLogic( this, Month );
      #endregion Disease
      #region Hive Queen Logic
      // The mood swing countdown is only decremented here; the swing fires when it reaches zero or
      // below.
      if (this.HiveQueen != null)
      {
        this.HiveQueenMonthsUntilNextMoodSwing--;
        if ( this.HiveQueenMonthsUntilNextMoodSwing <= 0 )
          this.DoHiveQueenMoodSwingLogic( false );
      }
      // While a new queen is pending, the owner's attitude toward each other race visited shifts
      // by 2 under TheQueenIsDead every month until the countdown installs a queen.
      if ( this.MonthsUntilNextHiveQueen > 0 )
      {
        World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
          {
            if ( race == this.Owner.State )
              return;
            this.Owner.State.ShiftAttitude( race.TypeData.Type, AttitudeFactorType.TheQueenIsDead, 2.0f, false );
          } );
        this.MonthsUntilNextHiveQueen--;
        if (this.MonthsUntilNextHiveQueen <= 0)
          this.DoHiveQueenInstallationLogic();
      }
      #endregion Hive Queen Logic
      #region Peltian Logic
      // Spacefaring Peltian owners, unaligned or in the Federation, gain proxies from influence
      // above 25 (capped at 50 more), divided by 50 and rounded: influence 75 or more adds one, 40
      // adds none, never more than one a month.
      if (this.Owner.Type == RaceType.Peltian
        && (this.Owner.State.CurrentAlliance == AllianceType.None || this.Owner.State.CurrentAlliance == AllianceType.Federation)
        && this.Owner.State.IsSpacefaring)
      {
        float influence = this.Owner.State.Influence;
        if (influence > 25)
        {
          influence -= 25;
          if (influence > 50)
            influence = 50;
          this.PeltianVotingProxies += Mathf.RoundToInt( influence / 50f );
        }
      }
      #endregion Peltian Logic
      #region SpokesAI
      // A Spokespeltian dies once the solar month reaches its set death month, and a successor is
      // installed right away.
      if ( this.Spokespeltian != null
        && this.Spokespeltian.SolarMonthWillDieOn <= World.Instance.SolarMonths )
      {//death logic
        this.DoSpokespeltianDeathLogic();
        this.DoSpokespeltianInstallationLogic();
      }
      #endregion SpokesAI
      #region Boarin Logic
      // Regent death is logged as an old-age action before the death and replacement logic run.
      if (this.BoarineRegent != null
        && this.BoarineRegent.SolarMonthWillDieOn <= World.Instance.SolarMonths)
      {//death logic
        RaceAction deathAction = RaceAction.Create( this.Owner.State, RaceActionType.BoarineRegentDiesFromOldAge );
        deathAction.TargetNode = this;
        deathAction.RelatedRaceType = deathAction.TargetNode.Owner.Type;
        this.Owner.State.PassiveLogAction( deathAction );

        this.DoBoarineRegentDeathLogic(false, false);
        this.DoBoarineRegentInstallationLogic();
      }

      // Every ninth month a warlord may die: 1% normally, 10% during internal war; the prime
      // warlord is chosen 10% of the time, otherwise either non-prime warlord with even odds.
      if ( this.BurlustWarlords.Count > 0
        && Month % 9 == 0 )
      {
        int warlordDeathChance = 1;
        if (this.Owner.State.CurrentState == RaceStatus.InternalWar)
          warlordDeathChance = 10;
        if (Configuration.PermanentRandom.Next(0, 100) < warlordDeathChance)
        {
          if (Configuration.PermanentRandom.Next(0, 100) < 10)//10% chance to kill the primary
            this.DoBurlustWarlordDeathLogic(this.GetPrimeBurlustWarlord(), false, false, true, false);
          else if (Configuration.PermanentRandom.NextBool())
            this.DoBurlustWarlordDeathLogic(this.GetFirstNonPrimeBurlustWarlord(), false, false, true, false);
          else
            this.DoBurlustWarlordDeathLogic(this.GetSecondNonPrimeBurlustWarlord(), false, false, true, false);
        }
      }
      #endregion Boarin Logic
      #region Acutian Logic
      // The quorum fires when the countdown reaches zero; nothing here restarts it.
      if ( this.MonthsUntilNextAcutianIndustryQuorum > 0 )
      {
        this.MonthsUntilNextAcutianIndustryQuorum--;
        if ( this.MonthsUntilNextAcutianIndustryQuorum <= 0 )
          this.DoAcutianIndustryQuorum();
      }
      #endregion
      #region BuyBuildingsAndTechs
      // For each raw resource, the AI buys a building if one is affordable and no sabotage
      // happened in the last 20 months; otherwise it tries to buy the lowest-level related tech.
      for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ )
      {
        NodeBuildingType existingBuilding = NodeBuildingType.None;
        // A LastDateSabotaged of zero or less counts as never sabotaged.
        if (this.LastDateSabotaged <= 0 || this.LastDateSabotaged < World.Instance.SolarMonths - 20)
          existingBuilding = this.GetRandomBuyableBuildingForAI(resourceType);
        if (existingBuilding != NodeBuildingType.None)
        {
          this.Buildings[ existingBuilding ]++;
          // The AI construction cost is deducted from that resource's storage.
          this.AddToStoredResourceAmount(resourceType, -1 * existingBuilding.GetData().ResourceCountRequiredForPaidConstruction_AI);
          WasAnyBuildingSold = true;
        }
        else
        {
          int amountSpent;
          TechType exchangeTech = this.GetRandomBuyableLowestLevelBuildingRelatedTechForAI(
            resourceType, out amountSpent);
          if (exchangeTech != TechType.None)
          {
            // The learned tech is logged as a passive action and unlocked, then the amount
            // reported by the lookup is deducted.
            RaceAction action = RaceAction.Create(this.Owner.State, RaceActionType.TechnologyHasBeenLearnedViaRawResourceExpenditure);
            action.RelatedTechType = exchangeTech;
            this.Owner.State.PassiveLogAction( action );
            this.Owner.State.UnlockTech( exchangeTech );

            this.AddToStoredResourceAmount( resourceType, -amountSpent );
          }
        }
      }
      #endregion BuyBuildingsAndTechs
      #region SendSpies
      // Probes held here for a race that can no longer target this node are cleared and resent,
      // one call per probe, to that race's random valid targets.
      for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
      {
        if ( SpyProbesByRace[ race ] <= 0 )
          continue;
        if ( this.GetIsValidSpyTarget( race ) )
          continue;
        int prevSpies = this.SpyProbesByRace[ race ];
        this.SpyProbesByRace[ race ] = 0;
        for (j = 0; j < prevSpies; j++)
          race.GetData().State.SendSpyProbeToRandomValidTarget();
      }
      #endregion SendSpies
      #region DeepSpaceSmugglerIncome
      // Runs only for piratical owners, adding positive smuggler growth to the stockpile.
      if (!this.Owner.IsNotPiratical)
      {
        float smugglerGrowth = this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.SmugglerGrowth );
        if ( smugglerGrowth > 0 )
        {
          this.Stockpile[ StockpileItemType.Smugglers ] += smugglerGrowth;
        }
      }
      #endregion DeepSpaceSmugglerIncome
      #region BudgetLogic
      // The budget is re-evaluated after all of this month's spending and production.
      this.ReevaluateBudget( Month );
      #endregion Budget
      #region InformationalLogic
      // The regent's priority is the first matching condition, in order: wellbeing below 0.5 means
      // Defense, then Population (impact set or population under half of equilibrium), Economy,
      // Infighting, else SolarUnity.
      if ( this.BoarineRegent != null )
      {
        if ( this.GetWellbeingMultiplier() < 0.5f )
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Defense;
        else if ( this.GetRCIImpact( RCIBarType.Medical, RCIImpact.ProvokesRegentPriority_Population ) != 0 )
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Population;
        else if ( this.GetTotalPopulation( true ) * 2 < this.GetEquilibriumPopulation() )
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Population;
        else if ( this.GetRCIImpact( RCIBarType.Economic, RCIImpact.ProvokesRegentPriority_Economy ) != 0 )
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Economy;
        else if ( this.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ProvokesRegentPriority_Infighting ) != 0 )
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Infighting;
        else
          this.BoarineRegent.BoarinePriority = BoarineRegentPriority.SolarUnity;
      }
      #endregion

      // Prisoners and fighters of another race all become refugees when neither side's attitude
      // toward the other is negative.
      World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
          if (race.TypeData == this.Owner)
            return;
          //some races will return prisoners or fighters of other races

          int prisonersAndFighters = this.MinorityPopulation[ race.TypeData.Type ][ MinorityPopulationType.Prisoner ] + this.MinorityPopulation[ race.TypeData.Type ][ MinorityPopulationType.ResistanceFighter ];
          if (prisonersAndFighters <= 0)
            return;

          if ( this.Owner.State.GetAttitude( race.TypeData.Type ) < 0 )
            return;//this race hates the target race, so don't return prisoners of that type
          if ( race.GetAttitude( this.Owner.Type ) < 0 )
            return;

          //zero them out, as we're about to transfer them
          this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] = 0;
          this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter] = 0;

          //they come home
          this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] += prisonersAndFighters;
        } );
      // A refugee or expatriate of a race hostile to the owner may turn into a resistance fighter;
      // Andor is excepted unless betrayal-controlled or Obscura-invaded.
      World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
          if (race.TypeData == this.Owner)
            return;
          //some races will spawn fighters

          if (race.TypeData.Type == RaceType.Andor && !race.IsBetrayalControlledRace && !race.IsObscuraInvadedRace)
            return; //none

          if (this.MinorityPopulation[ race.TypeData.Type ][ MinorityPopulationType.Refugee ] <= 0
            && this.MinorityPopulation[ race.TypeData.Type ][ MinorityPopulationType.Expatriate ] <= 0 )
            return;
          float racePopAttitude = race.GetAttitude( this.Owner.Type );
          if (racePopAttitude >= 0)
            return;
          // The percentage chance equals the negated attitude: −30 gives 30%, and −100 or lower
          // always succeeds. At most one person converts per race each month, a refugee first.
          if (Configuration.PermanentRandom.Next(0, 100) >= -racePopAttitude)
            return;
          if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] > 0)
            this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee]--;
          else
            this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate]--;
          this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter]++;
        } );
      // Owners other than Andor (unless betrayal-controlled or Obscura-invaded) imprison
      // minorities they dislike, using the same percentage rule with the owner's own attitude.
      if ( this.Owner.Type != RaceType.Andor
           && !this.Owner.State.IsBetrayalControlledRace
           && !this.Owner.State.IsObscuraInvadedRace )
      {
        World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
          {
            if (race.TypeData == this.Owner)
              return;
            //this race imprisons other races' citizens

            if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] <= 0
              && this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate] <= 0)
              return;
            float ourAttitudeForThem = this.Owner.State.GetAttitude( race.TypeData.Type );
            if (ourAttitudeForThem >= 0)
              return;
            if (Configuration.PermanentRandom.Next(0, 100) >= -ourAttitudeForThem)
              return;
            if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] > 0)
              this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee]--;
            else
              this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate]--;
            this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner]++;
          } );
      }
      World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
          if (race.TypeData == this.Owner)
            return;
          //prisoners of this race escaping or dying

          if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] <= 0)
            return;
          // Each month a prisoner group may lose one to escape and then one to death, using
          // chances out of 1000 from the prisoners' race; the death roll is skipped if escape
          // emptied the group.
          if (Configuration.PermanentRandom.Next(0, 1000) < race.TypeData.ChanceOutOf1000OfPOWEscape)
            this.DoOnePOWEscape(race.TypeData.Type);
          if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] <= 0)
            return;
          if (Configuration.PermanentRandom.Next(0, 1000) < race.TypeData.ChanceOutOf1000OfPOWDying)
            this.DoOnePOWDeath(race.TypeData.Type);
        } );

      // Nine or more months after the last ground attack, the owner race's own prisoners and
      // fighters are freed.
      if (World.Instance.SolarMonths - this.SolarDateOfLastGroundAttack >= 9)
        this.FreeAllPrisonersAndResistanceFightersOfTheOwningRace();
    }
    #endregion PlanetarySocioeconomicBlock

    #region Events
    // Events run for every node, after the socioeconomic block, and end once their countdown
    // reaches zero.
    if (CurrentEvent != null)
    {
      CurrentEvent.DoEventMonthLogic(this, Month);

      CurrentEvent.CurrentEventRemainingMonths--;
      if (CurrentEvent.CurrentEventRemainingMonths <= 0)
        EndCurrentEvent(true);
    }
    #endregion Events

    #region ShipfordRates
    // Each timed ship and birth-rate flag counts down by one and stops at zero.
    if (HasDoubledShipConstructionRateForXMonths > 0)
      HasDoubledShipConstructionRateForXMonths--;
    if (HasHaltedShipConstructionRateForXMonths > 0)
      HasHaltedShipConstructionRateForXMonths--;
    if (ShipConstructionSpeedQuarteredForXMonths > 0)
      ShipConstructionSpeedQuarteredForXMonths--;
    if (AllShipProductionShutDownForXMonths > 0)
      AllShipProductionShutDownForXMonths--;
    if (BirthRateDoubledForXMonths > 0)
      BirthRateDoubledForXMonths--;
    #endregion ShipfordRates

    #region Modifiers
    // Expired modifiers are removed in place; i-- keeps the next element from being skipped after
    // RemoveAt shifts the list.
    for ( int i = 0; i < this.Modifiers.Count; i++ )
    {
      this.Modifiers[ i ].RemainingMonths--;
      if ( this.Modifiers[ i ].RemainingMonths <= 0 )
        this.Modifiers.RemoveAt( i-- );
    }
    #endregion Modifiers

    // Recalculation happens once, after every building change made this month.
    if ( WasAnyBuildingSold )
    {//recalc stuff when buildings are sold
      this.Owner.State.RecalculatePreCyclePerCycleStuff();
      this.Owner.State.RecalculateHullAndShieldMultipliers();
    }
  }
}
