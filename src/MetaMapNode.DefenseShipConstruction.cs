public partial class MetaMapNode
{
  #region GetDefenseShipConstructionMultiplier
  /// <summary>
  /// Builds the defense ship construction rate for this node as a product of independent factors,
  /// each applied in turn to finalMultiplier. When WriteString is true, it also rebuilds
  /// DefenseConstructionMultiplierParts as a newline-separated breakdown with one localized line
  /// per applied factor. For example, a type multiplier of 1.5, an owner multiplier of 2 and one
  /// tech at 0.9, with nothing else active, gives 1.5 × 2 × 0.9 = 2.7. Any zero factor (halted
  /// months, betrayal on a non-outpost, blocked production) makes the result 0 regardless of the
  /// others.
  /// </summary>
  public float GetDefenseShipConstructionMultiplier( bool WriteString )
  {
    // Resetting here keeps appended lines from piling up across calls. Because it happens only
    // when WriteString is true, callers that pass false leave the previous breakdown untouched.
    if ( WriteString ) DefenseConstructionMultiplierParts = "";

    float workingMultiplier = 0f;

    // A blocked node returns 0 before any factor is computed, so the breakdown holds only the
    // block reason and the debug buffer is never started on this path.
    if ( GetIsDefenseShipProductionCompletelyBlocked(WriteString) )
    {
      if ( WriteString ) DefenseConstructionMultiplierParts += IsDefenseShipProductionCompletelyBlockedReason;
      return 0f;
    }

    bool debugging = false;
    // Tracing is limited to the node currently hovered and to the ArmadaConstruction log type, so
    // no other node pays for the string building. loggingBuffer is shared state: it is cleared
    // here and again after the final flush.
    debugging = Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly == this && Configuration.GetShouldLog( LoggingType.ArmadaConstruction );
    if ( debugging )
    {
      loggingBuffer.Clear();
      loggingBuffer.Add("GetDefenseShipConstructionMultiplier:").Add(TypeData.Type.ToString()).Add(" ").Add(Name);
    }

    // workingMultiplier is a scratch value that holds each factor in turn, so the same number
    // feeds the product, the breakdown line and the log entry. The base type factor seeds
    // finalMultiplier directly, and it gets a breakdown line only when it differs from 1.
    workingMultiplier = TypeData.DefenseShipMultiplier;
    float finalMultiplier = workingMultiplier;
    if ( TypeData.DefenseShipMultiplier != 1f )
    {
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_DefenseShipMultiplier" ), workingMultiplier.ToString( "#,##0.##" ) );
    }
    if ( debugging )
    {
      loggingBuffer.Add(System.Environment.NewLine).Add("result = this.TypeData.DefenseShipMultiplier = ").Add(workingMultiplier);
    }
    
    workingMultiplier = Owner.ShipConstructionMultiplier;
    finalMultiplier *= workingMultiplier;
    // Unlike most factors, the owner's multiplier is always listed in the breakdown, even when it
    // is 1.
    if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_OwnerShipConstructionMultiplier"), workingMultiplier.ToString("#,##0.##") );
    if ( debugging )
    {
      loggingBuffer.Add(System.Environment.NewLine).Add("result *= this.Owner.ShipConstructionMultiplier = ").Add(workingMultiplier);
    }
    

    // This loop multiplies the bonuses of every node in the world whose owner has the same race
    // type as this node's owner, which includes this node itself if it qualifies. Only node types
    // with MultiplierToShipBuilding above 1 count, and otherTotal tallies them for the breakdown
    // text.
    workingMultiplier = 1f;
    int otherTotal = 0;
    for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
    {
      MetaMapNode node = World.Instance.AllMetaMapNodes[i];

      if ( node.Owner.Type != Owner.Type )
        continue;


      if ( node.TypeData.MultiplierToShipBuilding > 1f )
      {
        otherTotal++;
        // When the contributing node carries an event flagged MakesOutpostHalfAsEffective, its raw
        // bonus is replaced by the result of Mat.AdjustSeverityAround1Float at 2f.
        if ( node.CurrentEvent != null && node.CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective  )
        {
          workingMultiplier *= Mat.AdjustSeverityAround1Float( node.TypeData.MultiplierToShipBuilding, 2f );
          if ( debugging )
          {
            loggingBuffer.Add(System.Environment.NewLine).Add("from another owned node's MultiplierToShipBuilding (with MakesOutpostHalfAsEffective event), result *= Mat.AdjustSeverityAround1Float( node.TypeData.MultiplierToShipBuilding, 2 ) = ").Add(workingMultiplier);
          }
        }
        else
        {
          workingMultiplier *= node.TypeData.MultiplierToShipBuilding;
          if ( debugging )
          {
            loggingBuffer.Add(System.Environment.NewLine).Add("from another owned node's MultiplierToShipBuilding, result *= node.TypeData.MultiplierToShipBuilding = ").Add(workingMultiplier);
          }
        }
      }
    }
    // With no qualifying nodes, workingMultiplier is still 1, so this guard mainly suppresses an
    // empty breakdown line. For example, two same-race outposts at 1.2 and 1.5 yield 1.8 with
    // otherTotal = 2.
    if ( otherTotal > 0 )
    {
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_ShipbuildingBonusesFromManufacturingOutposts"), workingMultiplier.ToString("#,##0.##"), otherTotal );
    }

    // Each researched tech with a non-neutral multiplier applies once per entry in
    // ResearchedTechs, and each one gets its own breakdown line.
    for ( int i = 0; i < Owner.State.ResearchedTechs.Count; i++ )
    {
      TechType techType = Owner.State.ResearchedTechs[i];
      if ( techType.GetData().ShipConstructionSpeedMultiplier != 1f )
      {
        workingMultiplier = techType.GetData().ShipConstructionSpeedMultiplier;
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_Tech"), workingMultiplier.ToString("#,##0.##"), techType.GetData().Name );
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from tech ").Add(techType.GetData().Type.ToString() ).Add(", result *= tech.GetData().ShipConstructionSpeedMultiplier = ").Add( workingMultiplier );
        }
      }
    }

    // The delegate captures workingMultiplier and finalMultiplier, so assignments inside it change
    // this method's locals directly. Two qualifying actions give 0.5 × 0.5 = 0.25.
    Owner.State.DoForActions( delegate (RaceAction action )
    {
      // An action whose type halves defense ship construction (ReinvestmentPeriod, GreenRevolution)
      // halves the multiplier once per such action.
      if ( action.TypeData.HalvesEffectivenessOfDefenseShipConstruction )
      {
        workingMultiplier = 0.5f;
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_RaceAction"), workingMultiplier.ToString("#,##0.##"), action.GetFormattedName() );
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from race action ").Add(action.TypeData.Type.ToString() ).Add(", result *= 0.5 (HalvesEffectivenessOfDefenseShipConstruction) = ").Add(workingMultiplier);
        }
      }
    } );
    
    // Inside the protectorate, a Thoraxian owner takes factors from other races, while every other
    // member gets a flat 0.8.
    if ( Owner.State.CurrentAlliance == AllianceType.ThoraxianProtectorate )
    {
      if ( Owner.Type == RaceType.Thoraxian )
      {
        // If DoForRacesMeeting reports no race, the Thoraxian owner gets no protectorate factor at
        // all. The captured locals are updated the same way as in the race action delegate.
        World.Instance.DoForRacesMeeting( null, delegate ( RaceState state )
        {
          // The factor is the other race's multiplier. Each race reported by DoForRacesMeeting
          // (with no evaluator, every race) multiplies in its own factor.
          workingMultiplier = state.TypeData.ShipConstructionMultiplier;
          finalMultiplier *= workingMultiplier;
          if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_ThoraxianProtectorateShipConstruction" ), workingMultiplier.ToString( "#,##0.##" ) );
          if ( debugging )
          {
            loggingBuffer.Add(System.Environment.NewLine).Add("from being Thoraxian and defending another race on this world, result *= otherRace.ShipConstructionMultiplier = ").Add(workingMultiplier);
          }
        });
      }
      else
      {
        workingMultiplier = 0.8f;
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_ThoraxianProtectorate" ), workingMultiplier.ToString( "#,##0.##" ) );
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from being client of ThoraxianProtectorate, result *= 0.8 = ").Add(workingMultiplier);
        }
      }
    }

    // Every building type from SolarShield up to, but not including, Length is checked. Types before
    // SolarShield never contribute, so the lower bound must be kept in step with the
    // NodeBuildingType ordering.
    for ( NodeBuildingType i = NodeBuildingType.SolarShield;
        i < NodeBuildingType.Length;
         i++ )
    {
      // Building types with a neutral multiplier, or with none built on this node, add nothing.
      if ( i.GetData().ShipConstructionSpeedMultiplier == 1f ||
        Buildings[i] <= 0 )
        continue;


      workingMultiplier = 1f;
      // Copies stack multiplicatively, so the factor becomes the building multiplier raised to the
      // count. For example, three buildings at 1.1 give 1.1³ ≈ 1.331, shown as one breakdown line
      // that carries the count. When debugging, the log gets one entry per copy.
      for ( int j = 0; j < Buildings[i]; j++ )
      {
        workingMultiplier *= i.GetData().ShipConstructionSpeedMultiplier;
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from building ").Add(i.GetData().Type.ToString() ).Add(", result *= building.GetData().ShipConstructionSpeedMultiplier; = ").Add( workingMultiplier );
        }
      }
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_Building"), workingMultiplier.ToString("#,##0.##"), i.GetData().Name, Buildings[i] );
    }

    float multiplier = 1f;
    // Each active Penalty_50 modifier halves the rate, so two active give 0.25. With none active,
    // the multiplier stays 1 and no line is added.
    int count1 = GetCountOfActiveModifiersOfType( MetagameModifierType.ShipProductionSpeed_Penalty_50 );
    for ( int i = 0; i < count1; i++ )
    {
      multiplier *= 0.5f;
    }
    if ( multiplier != 1f )
    {
      workingMultiplier = multiplier;
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue( "ConstructionMultiplier_ShipProductionSpeed_Penalty_50" ), workingMultiplier.ToString( "#,##0.##" ) );
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("from MetagameModifierType.ShipProductionSpeed_Penalty_50, result *= penaltyMultiplier = ").Add(workingMultiplier);
      }
    }

    // This applies only when the player's must-fight contract belongs to this node.
    // AssistWithArmadaConstruction gives a flat 20, HarvestSpaceJunk_NotPlayerOwned gives 4 times
    // the world manufacturing multiplier for the player's techs, and any other contract type adds
    // nothing.
    if ( World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract.ParentNode == this )
    {
      switch ( World.Instance.PlayerMustFight_Contract.TypeData.Type )
      {
        case ContractType.AssistWithArmadaConstruction :
          workingMultiplier = 20f;
          finalMultiplier *= workingMultiplier;
          if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_PlayerDispatch"), workingMultiplier.ToString("#,##0.##") );
          if ( debugging )
          {
            loggingBuffer.Add(System.Environment.NewLine).Add("from player dispatch, result *= GetManufacturingMultiplier( World.Instance.PlayerTechs, RaceType.None ) = ").Add( workingMultiplier );
          }
          break;
        case ContractType.HarvestSpaceJunk_NotPlayerOwned :
          workingMultiplier = 4f * World.Instance.GetManufacturingMultiplier( World.Instance.PlayerTechs, RaceType.None, false );
          finalMultiplier *= workingMultiplier;
          if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_PlayerDispatch"), workingMultiplier.ToString("#,##0.##") );
          if ( debugging )
          {
            loggingBuffer.Add(System.Environment.NewLine).Add("from player dispatch, result *= GetManufacturingMultiplier( World.Instance.PlayerTechs, RaceType.None ) = ").Add( workingMultiplier );
          }
          break;
      }
    }


    // The Economic RCI factor applies only to major dockable nodes, and for those it is always
    // listed, even when it is 1.
    if ( this.TypeData.IsMajorDockableNode )
    {
      workingMultiplier = GetRCIImpact( RCIBarType.Economic, RCIImpact.ArmadaConstruction_Part1 );
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_EconomyAndRacialCompatibility"), workingMultiplier.ToString("#,##0.##") );
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("result *= this.Owner.State.GetQuarterCompatibilityFor( this ) = ").Add( workingMultiplier );
      }
    }

    float rciBonus = 0;
    // The PublicOrder RCI factor is checked for every node but enters the product and the
    // breakdown only when it is not 1.
    rciBonus = GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ArmadaConstruction_Part2 );
    if ( rciBonus != 1f )
    {
      finalMultiplier *= rciBonus;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_HighPublicOrder"), rciBonus.ToString("#,##0.##") );
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("from Order > 50, result *= Math.Min( 4f, this.GetRCIValue( RCIBarType.PublicOrder ) / 50f ) = ").Add( rciBonus );
      }
    }

    // The event's own ShipProductionMultiplier and the MakesOutpostHalfAsEffective halving combine
    // into one factor with one breakdown line. For example, an event at 1.5 that also halves gives
    // 0.75.
    if ( CurrentEvent != null )
    {
      float eventMultiplier = CurrentEvent.Type.GetData().ShipProductionMultiplier;
      workingMultiplier = 1f;
      if ( eventMultiplier != 1f )
      {
        workingMultiplier *= eventMultiplier;
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from event, result *= this.CurrentEvent.Type.GetData().ShipProductionMultiplier = ").Add( workingMultiplier );
        }
      }
      if ( CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective )
      {
        workingMultiplier *= 0.5f;
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("from event.MakesOutpostHalfAsEffective, result /= 2 = ").Add( workingMultiplier );
        }
      }
      if ( workingMultiplier != 1f )
      {
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_Event"), workingMultiplier.ToString("#,##0.##"), CurrentEvent.Type.GetData().Name );
      }
    }
    if ( CurrentDisease != DiseaseType.None && CurrentDisease.GetData().ReducesShipConstructionRate )
    {
      // The rate drops by the infection magnitude but never goes below 0.4. A magnitude of 0.25
      // gives 0.75, while a magnitude of 0.8 would give 0.2 and is raised to 0.4.
      float diseaseCut = 1f - GetInfectionMagnitude( true );
      if ( diseaseCut < 0.4f ) diseaseCut = 0.4f;
      workingMultiplier = diseaseCut;
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("from disease, result *= 1f - this.GetPercentInfected() = ").Add( workingMultiplier );
      }
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_Disease"), workingMultiplier.ToString("#,##0.##"), CurrentDisease.GetData().Name );
    }
    
    // The three timed effects are checked independently and can stack. Doubled and quartered
    // together give 0.5, and an active halt forces 0 whatever else applies.
    if (HasDoubledShipConstructionRateForXMonths > 0)
    {
      workingMultiplier = 2f;
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_LocalMultiplierForMonths"), workingMultiplier.ToString("#,##0.##"), this.HasDoubledShipConstructionRateForXMonths );
      if ( debugging )
      {
          loggingBuffer.Add(System.Environment.NewLine).Add("from HasDoubledShipConstructionRateForXMonths, result *= 2 = ").Add( workingMultiplier );
      }
    }
    if (HasHaltedShipConstructionRateForXMonths > 0)
    {
      workingMultiplier = 0f;
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_LocalMultiplierForMonths"), workingMultiplier.ToString("#,##0.##"), this.HasHaltedShipConstructionRateForXMonths );
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("from HasHaltedShipConstructionRateForXMonths, result = 0 = ").Add( workingMultiplier );
      }
    }
    if (ShipConstructionSpeedQuarteredForXMonths > 0)
    {
      workingMultiplier = 0.25f;
      finalMultiplier *= workingMultiplier;
      if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_LocalMultiplierForMonths"), workingMultiplier.ToString("#,##0.##"), this.ShipConstructionSpeedQuarteredForXMonths );
      if ( debugging )
      {
        loggingBuffer.Add(System.Environment.NewLine).Add("from ShipConstructionSpeedQuarteredForXMonths, result /= 4 = ").Add( workingMultiplier );
      }
    }

    // For a betrayal-controlled owner, military outposts keep a tenth of their rate and every
    // other node type is zeroed.
    if ( Owner.State.IsBetrayalControlledRace )
    {
      if ( TypeData.Type == MetaMapNodeType.MilitaryOutpost )
      {
        workingMultiplier = 0.1f;
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_BetrayalModifier_MilitaryOutpost"), workingMultiplier.ToString("#,##0.##") );
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("since IsBetrayalControlledRace and is MilitaryOutpost, result /= 10 = ").Add( finalMultiplier );
        }
      }
      else
      {
        workingMultiplier = 0f;
        finalMultiplier *= workingMultiplier;
        if ( WriteString ) DefenseConstructionMultiplierParts += "\n" + string.Format( Language.Current.GetValue("ConstructionMultiplier_BetrayalModifier_NonMilitaryOutpost"), workingMultiplier.ToString("#,##0.##") );
        if ( debugging )
        {
          loggingBuffer.Add(System.Environment.NewLine).Add("since IsBetrayalControlledRace and is not MilitaryOutpost, result = ").Add( finalMultiplier );
        }
      }
    }

    // The collected trace is written as a single log entry, and the shared buffer is then cleared
    // so the next hovered evaluation starts empty.
    if ( debugging )
    {
      ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
      loggingBuffer.Clear();
    }
    return finalMultiplier;
  }
	#endregion
}
