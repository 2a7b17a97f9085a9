/*
 * Rebuilds a map node from a binary buffer, and draws that node and its tooltip each frame.
 * Loading reads fields in one fixed order. World-version checks skip fields that older saves still
 * carry, or leave defaults for fields they lack. Links to races, other nodes and aliens are
 * resolved through global lookups, and then bounds, the world's highest node key and image
 * preloading are updated. Drawing first decides whether the node is visible, then picks one path:
 * autoresolve armadas, a ship node, an HQ label, or a standard node with its icon, highlights,
 * armadas and satellites. The fields useHSV and nextHueShift are shared between SetHueVariables,
 * the armada helper and the draw calls.
 */
using System;
using UnityEngine;

public partial class MetaMapNode {
  #region jsonparsing
  #region deserializing

  /// <summary>
  /// Every read advances the buffer, so the order here must match the writer exactly; one read
  /// added, removed or version-gated wrongly shifts every field after it. Version gates come in two
  /// kinds: fields read only when the save is at least as new as the version that added them, and
  /// fields read and dropped when the save is older than the version that removed them.
  /// IsLoadingFromNetwork is only passed down to nested deserializers here.
  /// </summary>
  public static MetaMapNode DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer,
                                bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    // Type and key come first because the constructor needs them before any other field can be
    // set.
    MetaMapNodeType Type                    = ( MetaMapNodeType ) InputBuffer.ReadInt32();
    int PrimaryKeyID                        = InputBuffer.ReadInt32();
    MetaMapNode NodeToReturn = new MetaMapNode( PrimaryKeyID, Type );

    NodeToReturn.Name                       = InputBuffer.ReadString();
    NodeToReturn.Location.x                 = InputBuffer.ReadFloat();
    NodeToReturn.Location.y                 = InputBuffer.ReadFloat();

    // The stored int is used as an index into RaceTypeData.Lookup, so saved values depend on that
    // table keeping the same order.
    NodeToReturn.Owner                      = RaceTypeData.Lookup[ InputBuffer.ReadInt32() ];

    NodeToReturn.OverrideImageType          = (NodeImageType) InputBuffer.ReadInt32();
    NodeToReturn.OverrideImageWidth         = InputBuffer.ReadInt32();

    // The override image is loaded only when a type is set, that type's data names an image, and
    // the saved width is positive; any other case loads nothing here.
    if (NodeToReturn.OverrideImageType != NodeImageType.None)
    {
      if (NodeImageTypeExtensionMethods.GetData(NodeToReturn.OverrideImageType).ImageName != "" && NodeToReturn.OverrideImageWidth > 0)
        NodeToReturn.OverrideImage = Game.Instance.LoadImage("Planets/" + NodeImageTypeExtensionMethods.GetData(NodeToReturn.OverrideImageType).ImageName, NodeToReturn.OverrideImageWidth, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
    }

    NodeToReturn.NodeID                     = InputBuffer.ReadString();

    // The destination is found by ID in what World.Instance already holds when this node is read.
    NodeToReturn.Destination                = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );

    NodeToReturn.DestinationOffset.x        = InputBuffer.ReadFloat();
    NodeToReturn.DestinationOffset.y        = InputBuffer.ReadFloat();

    // Saves older than RemoveWarpholeAndUpgradedFromCCStandards still hold these two booleans, so
    // they are read and discarded to keep the buffer aligned.
    if ( DeserializingWorldVersion < WorldSerializationVersion.RemoveWarpholeAndUpgradedFromCCStandards ) {
      InputBuffer.ReadBool();//IsWarpholeCC
      InputBuffer.ReadBool();//UpgradedFromCCStandards
    }

    NodeToReturn.PlanetTypeData             = PlanetTypeData.Lookup[ InputBuffer.ReadInt32() ];

    NodeToReturn.BaseIsPlayerOwned          = InputBuffer.ReadBool();
    NodeToReturn.UsableLandArea             = InputBuffer.ReadInt32();
    NodeToReturn.UnusableLandArea           = InputBuffer.ReadInt32();
    NodeToReturn._hasPlayerInformant        = InputBuffer.ReadBool();

    NodeToReturn.HasBeenDestroyedByMetaMapAOE = InputBuffer.ReadBool();

    // This retired flag is present only in saves from before the ground invasion redesign, and is
    // consumed without being stored.
    if ( DeserializingWorldVersion < WorldSerializationVersion._127_GroundInvasionAndResistanceFighterRedesign )
      InputBuffer.ReadBool();//UpgradedConstructionProjectLagWarningFromYellowToRedForPlayer1

    NodeToReturn.OutpostTypeToConstruct     = ( MetaMapNodeType ) InputBuffer.ReadInt32();
    NodeToReturn.WasUnderOverwhelmingAttackOnLastCheck = InputBuffer.ReadBool();
    NodeToReturn.CurrentAngleRadians        = InputBuffer.ReadFloat();
    NodeToReturn.TrendingRCIValue           = ( RCIBarType ) InputBuffer.ReadInt32();
    NodeToReturn.TrendingPositive           = InputBuffer.ReadBool();
    NodeToReturn.TrendRemainingMonths       = InputBuffer.ReadInt32();

    NodeToReturn.CurrentDisease             = ( DiseaseType ) InputBuffer.ReadInt32();

    // Older saves hold a float in this slot instead of the remaining time, so it is skipped and
    // the remaining time is set to 0.
    if ( DeserializingWorldVersion < WorldSerializationVersion.BorrowManpowerChanges ) {
      //ignored
      InputBuffer.ReadFloat();//CostMultiplierForOutsource
      NodeToReturn.OutsourcedContractRemainingTime = 0;
    } else {
      NodeToReturn.OutsourcedContractRemainingTime = InputBuffer.ReadInt32();
    }

    NodeToReturn.IsDerelict = InputBuffer.ReadBool();
    NodeToReturn.HasDoubledShipConstructionRateForXMonths = InputBuffer.ReadInt32();

    // Saves before ChronosBetaBalance lack this counter, and it keeps whatever the constructor
    // set.
    if ( DeserializingWorldVersion >= WorldSerializationVersion.ChronosBetaBalance ) {
      NodeToReturn.HasHaltedShipConstructionRateForXMonths = InputBuffer.ReadInt32();
    }

    NodeToReturn.MonthsSinceDiseaseBegan    = InputBuffer.ReadInt32();
    NodeToReturn.DiseaseIsInRemission       = InputBuffer.ReadBool();

    NodeToReturn.HiveQueenMood              = ( ThoraxianHiveQueenMood ) InputBuffer.ReadInt32();
    NodeToReturn.HiveQueenLocalAssassinations = InputBuffer.ReadInt32();
    NodeToReturn.HiveQueenMonthsUntilNextMoodSwing = InputBuffer.ReadInt32();
    NodeToReturn.MonthsUntilNextHiveQueen = InputBuffer.ReadInt32();

    NodeToReturn.BirthRateDoubledForXMonths = InputBuffer.ReadInt32();

    NodeToReturn.NormalConstructionProjectType = ( NodeBuildingType ) InputBuffer.ReadInt32();
    NodeToReturn.NormalConstructionProjectMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.ExtraConstructionProjectType = ( NodeBuildingType ) InputBuffer.ReadInt32();
    NodeToReturn.ExtraConstructionProjectMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.ArmadaImprovementMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.ArmadaConstructionMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.ProgressTowardsNextUnitOfUsableLand = InputBuffer.ReadFloat();

    // Alien references are stored as IDs and resolved through World.Instance at load time.
    NodeToReturn.HiveQueen = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );
    NodeToReturn.Spokespeltian = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );
    NodeToReturn.PeltianVotingProxies = InputBuffer.ReadFloat();

    NodeToReturn.MonthsUntilNextRogueAsteroidOrThoraxianHunter = InputBuffer.ReadInt32();
    NodeToReturn.LastDX = InputBuffer.ReadFloat();
    NodeToReturn.LastDY = InputBuffer.ReadFloat();

    NodeToReturn.BoarineRegent = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );

    NodeToReturn.NormalAcutianIndustrialBuildingUnderConstruction = ( NodeBuildingType ) InputBuffer.ReadInt32();
    NodeToReturn.NormalAcutianIndustrialBuildingMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.ExtraAcutianIndustrialBuildingUnderConstruction = ( NodeBuildingType ) InputBuffer.ReadInt32();
    NodeToReturn.ExtraAcutianIndustrialBuildingMonthsRemaining = InputBuffer.ReadFloat();
    NodeToReturn.InfluenceChangeFromAcutianBuildingsDestroyed = InputBuffer.ReadInt32();
    NodeToReturn.MonthsUntilNextAcutianIndustryQuorum = InputBuffer.ReadInt32();

    NodeToReturn.AllShipProductionShutDownForXMonths = InputBuffer.ReadInt32();
    NodeToReturn.ShipConstructionSpeedQuarteredForXMonths = InputBuffer.ReadInt32();

    NodeToReturn.RemainingCiviliansLeftToKillBeforePOW = InputBuffer.ReadFloat();

    NodeToReturn.SolarDateOfLastGroundAttack = InputBuffer.ReadFloat();

    NodeToReturn.SpecialImageType = ( NodeImageType ) InputBuffer.ReadInt32();
    NodeToReturn.SpaceJunkBuildup = InputBuffer.ReadInt32();

    // This retired float comes only from saves older than the ground invasion redesign, and is
    // skipped.
    if ( DeserializingWorldVersion < WorldSerializationVersion._127_GroundInvasionAndResistanceFighterRedesign )
      InputBuffer.ReadFloat();//Resistance members

    NodeToReturn.OriginalOwner = ( RaceType ) InputBuffer.ReadInt32();

    NodeToReturn.ScheduledAutoResolveCombatWithNodeID = InputBuffer.ReadInt32();
    // Older saves stored a delay in seconds here; it is read only to advance the buffer, so
    // ScheduledAutoResovleDoNextStepAfterGameSecond keeps its default for those saves.
    if ( DeserializingWorldVersion < WorldSerializationVersion._62_AutoResolveNowInDailySteps ) {
      float IgnoredDelaySeconds = InputBuffer.ReadFloat();
    } else {
      NodeToReturn.ScheduledAutoResovleDoNextStepAfterGameSecond = InputBuffer.ReadInt32();
    }
    NodeToReturn.ScheduledAutoResolveCombatBlockingMovement = InputBuffer.ReadBool();

    NodeToReturn.SecondsUntilNextSkirmisherSpawn = InputBuffer.ReadFloat();
    NodeToReturn.ShouldBeRemovedWhenContractIDNoLongerPresent = InputBuffer.ReadInt32();

    if ( DeserializingWorldVersion >= WorldSerializationVersion._48_EmergencyReserveSquadrons ) {
      NodeToReturn.EmergencyReserveSquadrons = InputBuffer.ReadFloat();
    }

    if ( DeserializingWorldVersion >= WorldSerializationVersion._65_AutoresolveGranularity ) {
      NodeToReturn.ScheduledAutoResovleStartedOnGameSecond = InputBuffer.ReadInt32();
      NodeToReturn.PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage = InputBuffer.ReadFloat();
      NodeToReturn.AutoresolveProgressTowardsTakingPopulationDamage = InputBuffer.ReadFloat();
    }

    if ( DeserializingWorldVersion >= WorldSerializationVersion._73_IonCannonFiringInterval )
      NodeToReturn.GameSecondOfLastDefensiveBuildingFire = InputBuffer.ReadInt32();

    // Saves before version 85 did not store totals, so each total is set equal to its remaining
    // time. For example, a project saved with 4.5 months left reloads with a total of 4.5.
    if ( DeserializingWorldVersion >= WorldSerializationVersion._85_ConstructionTotalMonthsRequired ) {
      NodeToReturn.NormalConstructionProjectTotalMonthsRequired = InputBuffer.ReadFloat();
      NodeToReturn.ExtraConstructionProjectTotalMonthsRequired = InputBuffer.ReadFloat();
      NodeToReturn.NormalAcutianIndustrialBuildingTotalMonthsRequired = InputBuffer.ReadFloat();
      NodeToReturn.ExtraAcutianIndustrialBuildingTotalMonthsRequired = InputBuffer.ReadFloat();
      NodeToReturn.ArmadaConstructionMonthsTotalMonthsRequired = InputBuffer.ReadFloat();
      NodeToReturn.ArmadaImprovementMonthsTotalMonthsRequired = InputBuffer.ReadFloat();
    } else {
      NodeToReturn.NormalConstructionProjectTotalMonthsRequired = NodeToReturn.NormalConstructionProjectMonthsRemaining;
      NodeToReturn.ExtraConstructionProjectTotalMonthsRequired = NodeToReturn.ExtraConstructionProjectMonthsRemaining;
      NodeToReturn.NormalAcutianIndustrialBuildingTotalMonthsRequired = NodeToReturn.NormalAcutianIndustrialBuildingMonthsRemaining;
      NodeToReturn.ExtraAcutianIndustrialBuildingTotalMonthsRequired = NodeToReturn.ExtraAcutianIndustrialBuildingMonthsRemaining;
      NodeToReturn.ArmadaConstructionMonthsTotalMonthsRequired = NodeToReturn.ArmadaConstructionMonthsRemaining;
      NodeToReturn.ArmadaImprovementMonthsTotalMonthsRequired = NodeToReturn.ArmadaImprovementMonthsRemaining;
    }

    if ( DeserializingWorldVersion >= WorldSerializationVersion._98_LastDateSuccessfullyAttackedByPlayer )
      NodeToReturn.LastDateSuccessfullyAttackedByPlayer = InputBuffer.ReadFloat();

    if ( DeserializingWorldVersion >= WorldSerializationVersion._101_LastDateSuccessfullyDefendedByPlayer )
      NodeToReturn.LastDateSuccessfullyDefendedByPlayer = InputBuffer.ReadFloat();

    if ( DeserializingWorldVersion >= WorldSerializationVersion._119_LastDateSabotaged )
      NodeToReturn.LastDateSabotaged = InputBuffer.ReadFloat();

    // Each collection block starts with an int count, followed by exactly that many entries.
    int Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.Contracts.Add(
       Contract.DeserializeFrom( NodeToReturn,
                                 InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.DefenseArmadas.Add(
        Armada.DeserializeFrom( NodeToReturn,
                                 InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

    // Enum-indexed arrays are saved by position: entry i is written back to the enum value with
    // ordinal i, so enum order must match the order in the save.
    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.Population[ ( ProfessionType ) i ] = InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.Stockpile[ ( StockpileItemType ) i ] = InputBuffer.ReadFloat();

    // For each race a flag says whether minority data follows. When it is false, that race's entry
    // is left as it is. When it is true, a fresh array of MinorityPopulationType.Length slots is
    // created and the saved count of values is written into it.
    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ ) {
      if ( !InputBuffer.ReadBool() )
        continue;

      NodeToReturn.MinorityPopulation[ ( RaceType ) i ]
        = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>( MinorityPopulationType.Length );
      int InnerCount = InputBuffer.ReadInt32();
      for (int j = 0; j < InnerCount; j++)
        NodeToReturn.MinorityPopulation[ ( RaceType ) i ][ ( MinorityPopulationType ) j ]
          = InputBuffer.ReadInt32();

    }

    // Saves from before version 108 stored these values as whole numbers, and later saves store
    // floats; both land in the same slot.
    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ ) {
      if ( DeserializingWorldVersion >= WorldSerializationVersion._108_RCIs ) {
        NodeToReturn.doNotDirectlyReference_RCIValues[ ( RCIBarType ) i ] = InputBuffer.ReadFloat();
      } else {
        NodeToReturn.doNotDirectlyReference_RCIValues[ ( RCIBarType ) i ] = InputBuffer.ReadInt32();
      }
    }

    // A leading flag marks whether a current event was saved.
    if ( InputBuffer.ReadBool() )
      NodeToReturn.CurrentEvent = NodeEvent.DeserializeFrom( InputBuffer,
              IsLoadingFromNetwork, DeserializingWorldVersion );

    // Old saves carry a list of events that is no longer kept; each one is deserialized and thrown
    // away only so the buffer moves past it.
    if ( DeserializingWorldVersion < WorldSerializationVersion.EventsProduceMetamapNews ) {
      Count = InputBuffer.ReadInt32();
      for ( int i = 0 ; i < Count ; i++ )
        NodeEvent.DeserializeFrom( InputBuffer,
              IsLoadingFromNetwork, DeserializingWorldVersion );
    }


    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.HasHadDiseases.Add( ( DiseaseType ) InputBuffer.ReadInt32() );

    // The outsourced contract is optional and signalled by a flag; its owning node is this one.
    if ( InputBuffer.ReadBool() )
      NodeToReturn.OutsourcedContract = Contract.DeserializeFrom(
        NodeToReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.Buildings[ ( NodeBuildingType ) i ] = InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.ResourceStoresInternal[ ( PlanetRawResourceType ) i ] = InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.ResourceGenerationPerMonth[ ( PlanetRawResourceType ) i ] = InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.ColonizedMoonsForResources[ ( PlanetRawResourceType ) i ] = InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.TariffedPlanetIDs.Add( InputBuffer.ReadInt32() );

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ ) 
      NodeToReturn.HiveQueenDealCostMultipliers[ ( ContractType ) i ] = InputBuffer.ReadFloat();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.BudgetPriorities[ ( PlanetaryBudgetCategory ) i ] = ( PlanetaryBudgetPriority )InputBuffer.ReadInt32();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.BudgetPercentages[ ( PlanetaryBudgetCategory ) i ] = InputBuffer.ReadFloat();

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.AcutianCEOs.Add( World.Instance.FindAlienByID( InputBuffer.ReadInt32() ) );

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.BurlustWarlords.Add( World.Instance.FindAlienByID( InputBuffer.ReadInt32() ) );

    // Historical RCI data is nested: an outer count of bars, then, for each bar, its own count of
    // points that are appended to that bar's list.
    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ ) {
      int Count2 = InputBuffer.ReadInt32();
      for (int j = 0; j < Count2; j++) {
        NodeToReturn.HistoricalRCIData[ ( RCIBarType ) i ].Add(
            HistoricalDataPoint.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
      }
    }

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.Modifiers.Add( MetagameModifier.DeserializeFrom
        ( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

    Count = InputBuffer.ReadInt32();
    for ( int i = 0 ; i < Count ; i++ )
      NodeToReturn.SpyProbesByRace[ ( RaceType ) i ] = InputBuffer.ReadInt32();

    // Partial dispatch progress exists from version 67. It was saved as ints until version 135 and
    // as floats after that.
    if ( DeserializingWorldVersion >= WorldSerializationVersion._67_DispatchPartialProgressForBuildingsAndOutposts ) {
      Count = InputBuffer.ReadInt32();
      for ( int i = 0 ; i < Count ; i++ )
        if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
          NodeToReturn.PartialConstructionDispatchProgress[ ( NodeBuildingType ) i ] = InputBuffer.ReadInt32();
        else
          NodeToReturn.PartialConstructionDispatchProgress[ ( NodeBuildingType ) i ] = InputBuffer.ReadFloat();
    }

    if ( DeserializingWorldVersion >= WorldSerializationVersion._122_NPCCombatRecord )
      NodeToReturn.MostRecentDay_NPCCombatRecord = NPCCombatRecord.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

    if ( DeserializingWorldVersion >= WorldSerializationVersion._127_GroundInvasionAndResistanceFighterRedesign ) {
      Count = InputBuffer.ReadInt32();
      for ( int i = 0 ; i < Count ; i++ )
        NodeToReturn.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[ ( RaceType ) i ] = InputBuffer.ReadFloat();
    }

    // Bounds are derived from Location, so this must come after the location has been read.
    NodeToReturn.SetMetaMapBounds();
    // This keeps the world's highest known node key at least as large as every loaded key. For
    // example, a counter of 40 becomes 57 after a node with key 57 is loaded.
    if ( NodeToReturn.PrimaryKeyID > World.Instance.GlobalLastMetaMapNodePrimaryKeyID )
      World.Instance.GlobalLastMetaMapNodePrimaryKeyID = NodeToReturn.PrimaryKeyID;

    NodeToReturn.PreloadAllImages();

    return NodeToReturn;
  }

  /// <summary>
  /// Preloads the node type's images, and the override image too when one was loaded.
  /// </summary>
  public void PreloadAllImages() {
    TypeData.PreloadAllImages();
    if ( OverrideImage != null )
      OverrideImage.CheckIfNeedsToLoad();
  }

  /// <summary>
  /// Builds a 64 by 64 box whose corner is the location minus 32 on each axis, rounded. For
  /// example, a location of (100.4, 50.6) gives X 68 and Y 19.
  /// </summary>
  public void SetMetaMapBounds() {
    Bounds.X = Mathf.RoundToInt(Location.x - 32.0f);
    Bounds.Y = Mathf.RoundToInt(Location.y - 32.0f);
    Bounds.Width = 64;
    Bounds.Height = 64;
  }
  #endregion
  #endregion jsonparsing

  #region functions

  /// <summary>
  /// Black market nodes are hidden while that mechanic is disabled. A node with an owner race is
  /// hidden until the player has made official contact with that race. Unowned nodes are otherwise
  /// known.
  /// </summary>
  public bool GetIsKnownToThePlayer() {
    if ( TypeData.Type == MetaMapNodeType.BlackMarket ) {
      if ( !GameMechanicType.BlackMarket.GetData().GetIsEnabled() )
        return false;
    }
    //We aren't friends with this race yet
    if ( Owner.Type != RaceType.None &&
         !World.Instance.RacesPlayerHasMadeOfficialContactWith.Contains( Owner.Type ) )
      return false;

    return true;
  }

  /// <summary>
  /// HQ nodes get a fixed shift of 0.35. Ship nodes take their owner's ship hue, or the Acutian hue
  /// when they have no owner. Any other node type keeps whatever nextHueShift an earlier call left
  /// behind. A negative shift turns HSV drawing off.
  /// </summary>
  public void SetHueVariables() {
    useHSV = true;
    if ( TypeData.IsHQNode ) {
      nextHueShift = 0.35f;
    } else if ( TypeData.ShouldBeRemovedIfNoDefenseShips ) {
      if ( Owner.Type != RaceType.None )
        nextHueShift = Owner.ShipHueShift;
      else
        nextHueShift = RaceType.Acutian.GetData().ShipHueShift;
    }
    if ( nextHueShift < 0 )
      useHSV = false;
  }

  /// <summary>
  /// Several early returns skip everything below, including CheckForRenderOverlayData. These happen
  /// for unknown nodes, nodes marked as defending an ally, autoresolving nodes with a found
  /// opponent, ship nodes without armadas, HQ nodes without a home dock, and standard nodes without
  /// an image.
  /// </summary>
  public void RenderNode( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow ) {
    if ( !GetIsKnownToThePlayer() )
      return;
    if ( CurrentlyMarkedAsDefendingAnAlly )
      return;

    // A value of -1 means no combat is scheduled. While autoresolving, the armadas are drawn
    // around the opposing node instead of this one, and the node's own image is skipped. If no
    // opposing node is found, drawing falls through to the normal path.
    if ( ScheduledAutoResolveCombatWithNodeID != -1 ) {
      MetaMapNode ClosestNode = GetNodeIsAutoresolvingAgainst();
      if ( ClosestNode != null ) {
        for ( int i = 0 ; i < DefenseArmadas.Count ; i++ ) {
          Armada ArmadaIn = DefenseArmadas[i];
          NonSimNodeDecoration D = ArmadaIn.Decoration;
          if ( !D.hasDoneDecorationStep )
            D.InitDecoration( true );
          // HSV is switched on only when the node has an owner; otherwise the hue state from the
          // previous draw carries over.
          if ( Owner.Type != RaceType.None ) {
            useHSV = true;
            nextHueShift = Owner.ShipHueShift;
          }
          if ( nextHueShift < 0 )
            useHSV = false;
          else
            R.NextHueShift = nextHueShift;
          // The ship faces its decoration angle turned by 90 degrees.
          R.DrawImageScaled( ArmadaIn.GetImage(), Mathf.RoundToInt(ClosestNode.Location.x + D.CurrentOffset.x ), Mathf.RoundToInt(ClosestNode.Location.y + D.CurrentOffset.y), ColorMath.White,
              useHSV ? ShaderType.HSV : ShaderType.Normal, ( float )Mat.SafeAngleAddDegrees( 90, Mat.RadiansToDegrees( ( float ) D.CurrentAngleRadians ) ),
              0f, 0.5f, //This is actually 1, but halve it so that it doesn't stack when autoresolve is under way
              DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeDecorationsUnsorted );
          ArmadaIn.RenderNonSimBeamShots();
        }
        return;
      }
    }

    Color GreyishTint = ColorMath.White;

    ZenmevelPoint ShakeOffset = ZenmevelPoint.ZeroZeroPoint;
    // While the shake timer is positive, the horizontal offset follows sin(t*30) rounded to a
    // whole unit. For example, at t = 0.05, sin(1.5) is about 0.997, which gives an offset of 1.
    // Each draw lowers the timer by the frame delta, so the shake lasts only as long as the node
    // keeps being rendered.
    if ( RemainingShakeTime > 0f ) {
      double XTempOffset = Math.Sin( ( RemainingShakeTime * 30f ) );
      double YTempOffset = Math.Sin( ( RemainingShakeTime * 9f ) );

      ShakeOffset.X = Mathf.RoundToInt((float)XTempOffset * 1f );
      ShakeOffset.Y = Mathf.RoundToInt((float)YTempOffset * 0.50f );

      RemainingShakeTime -= Game.Instance.GameDeltaTime;
    }

    float Scale = 1.0f, AngleToUse = 0f;

    // Collision nodes that have a destination face it. Ship and HQ nodes use their stored angle.
    // Every other node uses 0. All three cases add 90 degrees.
    if ( TypeData.UsesCollisionInsteadDockingLogic && Destination != null )
      AngleToUse = 90 + (float)Mat.AngleBetweenPointsDegreesDouble( ZenmevelPoint.FromUnityVector2(Location), ZenmevelPoint.FromUnityVector2(Destination.Location));
    else if ( TypeData.ShouldBeRemovedIfNoDefenseShips || TypeData.IsHQNode )
      AngleToUse = 90 + Mat.RadiansToDegrees( ( float ) CurrentAngleRadians );

    GameImage Img;
    // Ship nodes are drawn using the image of their first defense armada; with no armadas, nothing
    // is drawn at all.
    if ( TypeData.ShouldBeRemovedIfNoDefenseShips ) {
      if ( DefenseArmadas.Count <= 0 )
        return;
      Img = DefenseArmadas[0].GetImage();

      // This must run before NextHueShift is handed to the renderer, since it sets both useHSV and
      // nextHueShift for this node.
      SetHueVariables();

      R.NextHueShift = nextHueShift;
      R.DrawImageScaled( Img, Bounds.CenterX + ShakeOffset.X, Bounds.CenterY + ShakeOffset.Y, GreyishTint,
        useHSV ? ShaderType.HSV : ShaderType.Normal, AngleToUse, 0f, Scale, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center,
        TypeData.IsFleetNode ? DrawLayer.MetaMapFleetNodesUnsorted : DrawLayer.MetaMapNodesUnsorted );

      // When combat blocks movement, a half-transparent red copy is drawn underneath, with its
      // scale pulsing between 1.3 and 1.7 as sin(time*8) swings from -1 to 1.
      if ( ScheduledAutoResolveCombatBlockingMovement ) {
        float ScaleMult = 1.5f + Mathf.Sin( Time.time * 8f ) * 0.2f;
        R.DrawImageScaled( Img, Bounds.CenterX + ShakeOffset.X, Bounds.CenterY + ShakeOffset.Y,
            ColorMath.FromAlphaAndColor(ColorMath.Red, .5f), ShaderType.Experimental,
            AngleToUse, 0f, ScaleMult,
            DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeUnderlaysUnsorted );
      }
    } else { // Not shipNode
      // HQ nodes draw no image of their own. At this node's screen position they show the name of
      // the node the home fleet is docked at, with a localized line below it.
      if ( TypeData.IsHQNode ) {
        //either the claimed or unclaimed Headquarters, let's handle those specially

        MetaMapNode HomeNode = World.Instance.GetHomeFleetDockedNode( false, false );
        if ( HomeNode == null )
          return;
        string PlanetName = HomeNode.TypeData.NonRaceSpecificName;
        // The generic type name is replaced by the docked node's own name only when that node has
        // a real planet type.
        if ( HomeNode.PlanetTypeData != null && HomeNode.PlanetTypeData.Type != PlanetType.None )
          PlanetName = HomeNode.Name;

        ZenmevelPoint StartingPoint = Game.Instance.PointToCursor( Bounds.CenterX, Bounds.CenterY );
        StartingPoint.Y -= 10;

        R.DrawSpriteTextAutosized( PlanetName, StartingPoint.X, StartingPoint.Y, 1000, 2, 2, AnchorLocation.Center, ColorMath.White, BitmapFontType.UnispaceGlow, 14, DrawIn.ScreenUnits,
          NonWindowFadeDisplayType.Length, false, null, SpriteText.Alignment_Type.Center, DrawLayer.NonSimFloatingTextUnsorted );

        StartingPoint.Y += 13;

        R.DrawSpriteTextAutosized( Language.Current.GetValue( "YouAreHere" ), StartingPoint.X, StartingPoint.Y, 1000, 2, 2, AnchorLocation.Center, ColorMath.White, BitmapFontType.UnispaceGlowOrange,
          14, DrawIn.ScreenUnits,
          NonWindowFadeDisplayType.Length, false, null, SpriteText.Alignment_Type.Center, DrawLayer.NonSimFloatingTextUnsorted );
      } else {
        //not an HQ node, just a standard node, proceed

        float RealDrawAngle = 0f;

        Img = GetImage();
        // Nodes with an override image turn toward the fixed map coordinate (1566, 630) instead of
        // using AngleToUse.
        if ( OverrideImage != null )
          RealDrawAngle = 90f + ( float )Mat.AngleBetweenPointsDegreesDouble( Location.x, Location.y, 1566f, 630f );
        else
          RealDrawAngle = AngleToUse;
        if ( Img == null )
          return;
        R.DrawImage( Img, Bounds.CenterX + ShakeOffset.X, Bounds.CenterY + ShakeOffset.Y, GreyishTint,
          ShaderType.Normal, RealDrawAngle, 0f, DrawFrom.CenterGameUnits, TypeData.IsFleetNode ? DrawLayer.MetaMapFleetNodesUnsorted : DrawLayer.MetaMapNodesUnsorted );

        // A faction icon is added for nodes that are neither market-dockable nor collision-based,
        // and always for the black market.
        if ( ( !TypeData.IsMarketDockable && !TypeData.UsesCollisionInsteadDockingLogic ) || TypeData.Type == MetaMapNodeType.BlackMarket ) {
          Color factionTint = Owner.State.IsSpacefaring ? ColorMath.White : ColorMath.Gray;
          float tintHueShift = -1;

          if ( GetIsPlayerOwned( true ) ) {
            tintHueShift = 0.35f;
            factionTint = ColorMath.White;
          } else {
            if ( Owner.Type != RaceType.None ) {
              tintHueShift = Owner.ShipHueShift;
            }
          }

          // Icon choice: the black market gets the pirate icon, player-owned nodes get the player
          // icon, and any other node uses its owner's icon.
          IGameImage factionIcon = Owner.Icon;
          if ( TypeData.Type == MetaMapNodeType.BlackMarket ) {
            factionTint = ColorMath.White;
            factionIcon = Game.imgPirateIcon;
            tintHueShift = -1;
          } else if ( GetIsPlayerOwned( true ) )
            factionIcon = Game.imgPlayerOwned;

          if ( factionIcon != null ) {
            // The icon sits above the node's centre by the node's effective radius, converted to
            // screen coordinates.
            ZenmevelPoint IconOffset = Bounds.CalculateCenterPoint();
            IconOffset.Y = IconOffset.Y - GetEffectiveRadius();

            ZenmevelPoint FirstPoint = Game.Instance.PointToCursor( IconOffset );

            // Zoom is switched off while the button is added and switched back on afterwards; the
            // two calls must stay paired, or later map drawing would use the wrong transform.
            Game.Instance.ApplyNoZoomTransform();

            int FactionIconWidth = factionIcon.SpriteWidth;
            FirstPoint.X = FirstPoint.X - ( FactionIconWidth / 2 - factionIcon.SpriteWidth / 2 );

            int FactionIconLeft = FirstPoint.X;
            int FactionIconRight = FactionIconLeft + FactionIconWidth;

            // Half the sprite size is subtracted so that the icon is centred on the computed
            // point.
            Game.Instance.Helper_AddNonSystemButton(
              R, FirstPoint.X - factionIcon.SpriteHalfWidth, FirstPoint.Y - factionIcon.SpriteHalfHeight,
              0, 0, factionIcon.SpriteWidth, factionIcon.SpriteHeight, factionIcon, ColorMath.White, delegate( ZenmevelMouseInput T ) { return false; }, DrawLayer.MetaMapNodeFactionIconsUnsorted );

            Game.Instance.ApplyZoomTransform();
          }
        }

        // On dockable nodes, a yellow pulse marks the node under the mouse and a white pulse marks
        // the home fleet's dock; both scale between 1.05 and 1.15. The node's own defense armadas
        // are drawn after these, then any allied armadas defending it.
        if ( TypeData.IsDockableNode ) {
            if ( Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly == this ) {
                R.DrawImageScaled( Img, Bounds.CenterX + ShakeOffset.X, Bounds.CenterY + ShakeOffset.Y, ColorMath.FromAlphaAndColor(ColorMath.Yellow, .5f), ShaderType.Experimental,
                RealDrawAngle, 0f, 1.1f + Mathf.Sin( Time.time * 8f ) * 0.05f,
                DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeUnderlaysUnsorted );
            }
            if (this == World.Instance.GetHomeFleetDockedNode( false, false )) {
              R.DrawImageScaled( Img, Bounds.CenterX + ShakeOffset.X, Bounds.CenterY + ShakeOffset.Y, ColorMath.WhiteHalfA, ShaderType.Experimental,
              RealDrawAngle, 0f, 1.1f + Mathf.Sin( Time.time * 8f ) * 0.05f,
              DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeUnderlaysUnsorted );
            }

            for ( int i = 0 ; i < DefenseArmadas.Count ; i++ ) {
              Helper_RenderDefenseArmadaDecoration( R, DefenseArmadas[i] );
            }
            for ( int i = 0 ; i < CurrentlyDefendedByAllies_Armadas.Count ; i++ ) {
              Helper_RenderDefenseArmadaDecoration( R, CurrentlyDefendedByAllies_Armadas[i] );
            }
        }

        // Major dockable nodes show their name when the setting is on, except on the home fleet's
        // dock.
        if ( TypeData.IsMajorDockableNode ) {
          if ( Game.Instance.GameSettings.ShowPlanetNames &&
              this != World.Instance.GetHomeFleetDockedNode( false, false ) ) {
            string PlanetName = Name;
            ZenmevelPoint StartingPoint = Game.Instance.PointToCursor( Bounds.CenterX, Bounds.CenterY );
            StartingPoint.Y -= 10;

            R.DrawSpriteTextAutosized( PlanetName, StartingPoint.X, StartingPoint.Y, 1000, 2, 2, AnchorLocation.Center, ColorMath.White, BitmapFontType.UnispaceGlow, 14, DrawIn.ScreenUnits,
              NonWindowFadeDisplayType.Length, false, null, SpriteText.Alignment_Type.Center, DrawLayer.NonSimFloatingTextUnsorted );
          }

          // Satellite count shrinks as the owner's time until spacefaring grows. It is 8 at 20
          // seconds or less, and then goes by minutes. For example, 300 seconds is 5 minutes,
          // which falls under 9 and gives 5 satellites; 2400 seconds is 40 minutes, which gives 0.
          float SpacefaringSeconds = Owner.State.GetSecondsRemainingUntilSpacefaringDisplayOnly();
          int SatellitesToDisplay = 8;
          if ( SpacefaringSeconds > 20 ) {
            float DisplayMinutes = SpacefaringSeconds / 60f;
            if ( DisplayMinutes < 1.5f )
              SatellitesToDisplay = 7;
            else if ( DisplayMinutes < 4f )
              SatellitesToDisplay = 6;
            else if ( DisplayMinutes < 9f )
              SatellitesToDisplay = 5;
            else if ( DisplayMinutes < 16f )
              SatellitesToDisplay = 4;
            else if ( DisplayMinutes < 21f )
              SatellitesToDisplay = 3;
            else if ( DisplayMinutes < 30f )
              SatellitesToDisplay = 2;
            else if ( DisplayMinutes < 40f )
              SatellitesToDisplay = 1;
            else
              SatellitesToDisplay = 0;
          }

          // Decorations are created lazily, one per index, as the loop first reaches that index.
          // The list never shrinks, so when fewer satellites are shown the extra decorations are
          // kept for later frames.
          for ( int i = 0 ; i < SatellitesToDisplay ; i++ ) {
            // Count == i works because the loop starts at 0 and adds at most one decoration per
            // step.
            if ( SatelliteDecorations.Count == i ) {
              SatelliteDecorations.Add( new NonSimNodeDecoration() );
            }
            NonSimNodeDecoration D = SatelliteDecorations[i];
            if ( !D.hasDoneDecorationStep )
              D.InitDecoration( true );
            R.DrawImageScaled( Game.imgSatellite, Mathf.RoundToInt(Location.x + D.CurrentOffset.x ), Mathf.RoundToInt(Location.y + D.CurrentOffset.y), ColorMath.White,
                ShaderType.Normal, 0,
                0, D.Scale,
                DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeDecorationsUnsorted );
          }
        }
      }
    }

    // Reached only when no early return fired above.
    CheckForRenderOverlayData( R );

    return;
  }

  /// <summary>
  /// The hue comes from the armada's parent node owner, not from this node, so allied armadas keep
  /// their own colour while circling this node. With no owner, the shared nextHueShift from earlier
  /// draws is reused.
  /// </summary>
  void Helper_RenderDefenseArmadaDecoration( UnityRenderer R, Armada armada ) {
    NonSimNodeDecoration D = armada.Decoration;
    if ( !D.hasDoneDecorationStep )
      D.InitDecoration( true );
    if ( armada.ParentNode.Owner.Type != RaceType.None ) {
      useHSV = true;
      nextHueShift = armada.ParentNode.Owner.ShipHueShift;
    }
    if ( nextHueShift < 0 )
      useHSV = false;
    else
      R.NextHueShift = nextHueShift;



    // Position is this node's location plus the decoration offset, so every armada drawn through
    // here circles the node being rendered.
    R.DrawImageScaled( armada.GetImage(), Mathf.RoundToInt( this.Location.x + D.CurrentOffset.x ), Mathf.RoundToInt( this.Location.y + D.CurrentOffset.y ), ColorMath.White,
      useHSV ? ShaderType.HSV : ShaderType.Normal, ( float )Mat.SafeAngleAddDegrees( 90, Mat.RadiansToDegrees( ( float ) D.CurrentAngleRadians ) ),
      0f, 0.5f, //This is actually 1, but halve it so that it doesn't stack when autoresolve is under way
      DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeDecorationsUnsorted );
    armada.RenderNonSimBeamShots();
  }


  /// <summary>
  /// Player-owned nodes, outside the Betrayal_EXP1 mode, and the black market use the node tooltip
  /// instead. Every other node gets a race tooltip built into a shared Game string.
  /// </summary>
  public void RenderTooltipForThisRace() {
    if ( ( GetIsPlayerOwned( true ) && World.Instance.GameMode != GameModeType.Betrayal_EXP1 )
        || TypeData.Type == MetaMapNodeType.BlackMarket ) {
      RenderTooltipForThisNode();
      return;
    }
    // Plain assignment clears any earlier tooltip text, and the lines below append to it. The
    // owner's colour code tints the race name, and the tag after it switches back to white.
    Game.Instance.SolarMapTooltipTextForStandardAnchoring = Owner.ColorHex + Owner.NamePlural + "[#ffffff]: ";
    if ( Owner.State.CurrentAlliance != AllianceType.None )
      Game.Instance.SolarMapTooltipTextForStandardAnchoring += "    "
          + string.Format( Language.Current.GetValue( "NodeTooltip_Alliance" ), Owner.State.CurrentAlliance.GetData().Name );
    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n";
    Game.Instance.SolarMapTooltipTextForStandardAnchoring += Owner.Description;
    // Influence is left out for races under betrayal control.
    if ( !Owner.State.IsBetrayalControlledRace )
      Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n"
          + string.Format( Language.Current.GetValue( "InfluenceWithRace" ), Owner.State.GetInfluenceString() );
    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + Language.Current.GetValue( "SolarMap_RightClick" );
  }

  #endregion
}
