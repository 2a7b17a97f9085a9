/*
 * Saves and loads the world as one ordered stream of values, and the reader branches on a per-save
 * format version. LoadWorldFromDisk reads the save file and decompresses it when it can. It then
 * passes a buffer to DeserializeWorldMetadataFrom, which refuses unsupported game versions and
 * fills world fields and collections in exactly the order they sit in the stream. After that it
 * runs the data patchup, the old-world upgrade and the repair step, in that order. SaveWorldToDisk
 * writes the same state compressed, keeping a .bak copy of any existing save to restore if the
 * write fails. GetOptOut combines a per-session flag with persisted settings.
 */
using System;
using System.IO;
using System.Collections.Generic;

public partial class World {
  #region DeserializeWorldMetadataFrom
  /// <summary>
  /// Reads world state in a fixed sequence that must mirror the writer, since nothing in the stream
  /// marks field boundaries. Reading one value too many or too few shifts every later read. It
  /// returns the format version it settled on, or WorldSerializationVersion.None after showing a
  /// popup when the save's game version is newer than this build or older than the oldest supported
  /// one.
  /// </summary>
  public WorldSerializationVersion DeserializeWorldMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsFromTheNetwork ) {
    string GameVersionString = InputBuffer.ReadString();
    GameVersion mostRecentLoadedGame = GameVersion.None;
    bool isntLaterVersion = false;
    try {
      // A game version string that does not parse as a GameVersion throws here and is swallowed.
      // isntLaterVersion then stays false, so an unreadable version is reported through the same
      // "later version" popup as a genuinely newer one.
      mostRecentLoadedGame = (GameVersion)Enum.Parse( typeof(GameVersion), GameVersionString );
      // Compares enum ordinals, so this relies on GameVersion members being declared in release
      // order.
      isntLaterVersion = (int)mostRecentLoadedGame <= (int)Game._GameVersion;
      // After a successful parse, the raw string is swapped for its display form, which is what
      // the popup below shows.
      GameVersionString = Configuration.GetStringForGameVersion( mostRecentLoadedGame );
    } catch {
    }
    // A rejected load returns before any world field is touched, so the caller can treat None as
    // "nothing was read".
    if ( !isntLaterVersion ) {
      Popup.Instance.Show( "", string.Format( Language.Current.GetValue( "CannotLoadLaterVersionSave" ), GameVersionString, Game.GameVersionString ), false, OptOutType.None );
      return WorldSerializationVersion.None;
    }
    // On this path the parse succeeded, so mostRecentLoadedGame holds a real version.
    if ( (int)mostRecentLoadedGame < (int)Game.OldestSupportedGameVersion ) {
      Popup.Instance.Show( "", Language.Current.GetValue( "CannotLoadTooOldVersionSave" ), false, OptOutType.None );
      return WorldSerializationVersion.None;
    }

    // Every later version-gated branch compares against this value, so a change to it changes
    // which fields the rest of the method expects.
    WorldSerializationVersion UsingWorldSerializationVersion = (WorldSerializationVersion)InputBuffer.ReadInt32();

    // Saves from game version 0905 onward that carry a format number below 105 are raised to 105.
    // As a result, the hasOptedIntoActionMode integer, which is skipped only for versions 96
    // through 104, is not expected for them.
    if ( (int)mostRecentLoadedGame >= (int)GameVersion._0905 && (int)UsingWorldSerializationVersion < (int)WorldSerializationVersion._105_Removed_HasOptedIntoActionMode ) {
      //There is no graceful way to detect this in previous versions, unfortunately...
      UsingWorldSerializationVersion = WorldSerializationVersion._105_Removed_HasOptedIntoActionMode;
    }

    // These counters hold the last issued primary key per entity kind, so newly created objects
    // after load continue numbering past the saved ones.
    this.GlobalLastPlayerPrimaryKeyID = InputBuffer.ReadInt32();
    this.GlobalLastMetaMapNodePrimaryKeyID = InputBuffer.ReadInt32();
    this.GlobalLastShipPrimaryKeyID = InputBuffer.ReadInt32();
    this.GlobalLastContractPrimaryKeyID = InputBuffer.ReadInt32();
    this.GlobalLastLoanPrimaryKeyID = InputBuffer.ReadInt32();
    this.GlobalLastAlienPrimaryKeyID = InputBuffer.ReadInt32();
    this.MetaMapType = (MetaMapType)InputBuffer.ReadInt32();
    // Saves older than this version lack these two values and get the standard background and mode
    // instead.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._132_FirstExpansionSetup ) {
      this.SolarMapBackground = (SolarMapBackgroundType)InputBuffer.ReadInt32();
      this.GameMode = (GameModeType)InputBuffer.ReadInt32();
    } else {
      this.SolarMapBackground = SolarMapBackgroundType.Standard;
      this.GameMode = GameModeType.Standard;
    }
    UniqueGameIdentifier = InputBuffer.ReadString();
    // Credit switched from int to float at version 135. An older save's integer, for example 1500,
    // is widened to 1500.0f.
    if ( (int)UsingWorldSerializationVersion >= (int)WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
      this.Credit = InputBuffer.ReadFloat();
    else
      this.Credit = InputBuffer.ReadInt32();

    // Before version 128 no seed is in the stream, so NextCombatSeed keeps whatever value it
    // already had.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._128_GoodbyFlotillasAndCombatPractice )
      NextCombatSeed = InputBuffer.ReadInt32();

    this.SolarMonths = InputBuffer.ReadFloat();

    // Version 34 added these four timers; older saves start them all at zero.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._34 ) {
      RemainingMonthsToSuperFastForwardAfterContract = InputBuffer.ReadFloat();
      RemainingMonthsUntilNextAFAAttack = InputBuffer.ReadInt32();
      RemainingMonthsUntilNextAssassinAttack = InputBuffer.ReadInt32();
      RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack = InputBuffer.ReadInt32();
    } else {
      RemainingMonthsToSuperFastForwardAfterContract = 0;
      RemainingMonthsUntilNextAFAAttack = 0;
      RemainingMonthsUntilNextAssassinAttack = 0;
      RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack = 0;
    }

    // Saves before version 133 hold two integers here that are read only to keep the buffer
    // aligned.
    if ( UsingWorldSerializationVersion < WorldSerializationVersion._133_ShipDesignRejiggering ) {
               InputBuffer.ReadInt32();
               InputBuffer.ReadInt32();
    }

    this.HasFederationFormed = InputBuffer.ReadBool();
    this.HasSolarAxisPactFormed = InputBuffer.ReadBool();
    this.HasSolarAxisPactDissolved = InputBuffer.ReadBool();
    this.HasUISFormed = InputBuffer.ReadBool();
    this.HasUISDissovled = InputBuffer.ReadBool();
    this.HasThoraxianProtectorateFormed = InputBuffer.ReadBool();
    this.HasThoraxianProtectorateDissolved = InputBuffer.ReadBool();
    this.HasTOSFormed = InputBuffer.ReadBool();
    this.HasTOSDissolved = InputBuffer.ReadBool();
    this.PirateEmpireExists = InputBuffer.ReadBool();
    this.FirstPirateBaseFoundedInMonth = InputBuffer.ReadInt32();
    this.SecondsUntilNextBlackMarketSpawn = InputBuffer.ReadFloat();
    this.HiveQueenGlobalAssassinations = InputBuffer.ReadInt32();
    this.BleatNewsTickerXOffsetOfLeftmostItem = InputBuffer.ReadFloat();
    this.NumberOfEvuckCouncilDeaths = InputBuffer.ReadInt32();
    this.NumberOfEvuckCouncilAssassinations = InputBuffer.ReadInt32();
    this.TrifectaOfSuperiorityCounter = InputBuffer.ReadInt32();
    this._AndorRulingParty = (AndorPartyType)InputBuffer.ReadInt32();
    this.NumberOfAssassinatedBoarineRegents = InputBuffer.ReadInt32();
    this.DeadBurlustWarlordsFactor = InputBuffer.ReadInt32();
    this.ConclusionType = (CampaignConclusionType)InputBuffer.ReadInt32();
    // Pre-128 saves carry an extra bool here, and pre-133 saves carry an int in place of the two
    // growth floats. Both legacy values are discarded.
    if ( UsingWorldSerializationVersion < WorldSerializationVersion._128_GoodbyFlotillasAndCombatPractice ) InputBuffer.ReadBool();
    if ( UsingWorldSerializationVersion < WorldSerializationVersion._133_ShipDesignRejiggering )  InputBuffer.ReadInt32();
    else {
      this.PirateShipPowerGrowth = InputBuffer.ReadFloat();
      this.ObscuraShipPowerGrowth = InputBuffer.ReadFloat();
    }
    this.CurrentOverlay = (OverlayType)InputBuffer.ReadInt32();
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._69_HoveringOverArmadas )
      this.AllowHoveringOverArmadas = InputBuffer.ReadBool();
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._72_ClickToAttackArmadas )
      this.AllowClickToAttackArmadas = InputBuffer.ReadBool();
    this.HasPlayerOpenedBlackMarketMercScreen = InputBuffer.ReadBool();

    this.GravityModifier = InputBuffer.ReadInt32();

    // The strict ">" means a version-50 save does not contain this contracted-staff block.
    if ( UsingWorldSerializationVersion > WorldSerializationVersion._50_Shots ) {
      if ( (int)UsingWorldSerializationVersion < (int)WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat ) {
        PlayerContractedScientists = InputBuffer.ReadInt32();
        PlayerContractedConstructionWorkers = InputBuffer.ReadInt32();
      } else {
        PlayerContractedScientists = InputBuffer.ReadFloat();
        PlayerContractedConstructionWorkers = InputBuffer.ReadFloat();
      }
      PlayerContractedSecurity = InputBuffer.ReadInt32();
      // This integer exists only in saves from version 96 up to but not including 105. It is read
      // and dropped.
      if ( UsingWorldSerializationVersion >= WorldSerializationVersion._96_HiringEngineers && (int)UsingWorldSerializationVersion < (int)WorldSerializationVersion._105_Removed_HasOptedIntoActionMode )
        InputBuffer.ReadInt32(); //hasOptedIntoActionMode
    }

    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._103_HydralTechSignals ) {
      MonthsUntilNextHydralTechSignal = InputBuffer.ReadInt32();
      RemainingHydralTechSignals = InputBuffer.ReadInt32();
    }

    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._116_RemainingPirateConvoySignals ) {
      MonthsUntilNextPirateConvoySignal = InputBuffer.ReadInt32();
      RemainingPirateConvoySignals = InputBuffer.ReadInt32();
    }

    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._122_NPCCombatRecord ) {
      this.LastGameSecondNewDayLogicWasRun = InputBuffer.ReadInt32();
    }

    // The difficulty indices come from the save. An index the lookup rejects throws inside the try
    // blocks below and leaves the field null, so the defaults further down apply.
    int combatDifficultyIndex = InputBuffer.ReadInt32();
    int strategicDifficultyIndex = InputBuffer.ReadInt32();
    DifficultyCombat = null;
    DifficultyStrategic = null;
    try {
      DifficultyCombat = CombatDifficultyTypeData.Lookup[combatDifficultyIndex];
    } catch {
    }
    try {
      DifficultyStrategic = StrategicDifficultyTypeData.Lookup[strategicDifficultyIndex];
    } catch {
    }
    //in case a mod removes these, we want to prevent crashes
    if ( DifficultyCombat == null )
      DifficultyCombat = CombatDifficultyType.LowerNormal.GetData();
    // Each setting falls back independently, so a save can end up with its stored combat
    // difficulty and a default strategic one.
    if ( DifficultyStrategic == null )
      DifficultyStrategic = StrategicDifficultyType.Normal.GetData();

    // numRaces is reused below as a generic element count for every list, not only for races.
    int numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      Races.Add( RaceState.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    // Old ship-design records are read one per slot. A false presence flag means that slot holds
    // no data, and the deserialized result is not stored in the world.
    if ( UsingWorldSerializationVersion < WorldSerializationVersion._133_ShipDesignRejiggering ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ ) {
        if ( !InputBuffer.ReadBool() ) continue;
        ShipDesign.DeserializeFromOld( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );
      }
	  }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ ) {
      this.AllAliensEver.Add( Alien.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ ) {
      // AddNode both stores the node and makes it available for the ID lookups done later in this
      // method, such as the must-fight contract's node.
      MetaMapNode mmd = MetaMapNode.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );
      AddNode( mmd );
    }

    numRaces = InputBuffer.ReadInt32();
    // Each entry starts with a race type, which is resolved to that race's state; the actions read
    // for it are appended to its lists.
    for ( int j = 0; j < numRaces; j++ ) {
      RaceType actingRaceType = (RaceType)InputBuffer.ReadInt32();
      RaceState actingRState = actingRaceType.GetData().State;

      int numActions = InputBuffer.ReadInt32();
      for ( int i = 0; i < numActions; i++ )
        actingRState.CurrentPeaceableActions.Add( RaceAction.DeserializeFrom( actingRState, InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

      // Before version 125 a single action list was saved, and all of it goes into
      // CurrentPeaceableActions.
      if ( UsingWorldSerializationVersion >= WorldSerializationVersion._125_SplitOnWarAndPeaceActions ) {
        numActions = InputBuffer.ReadInt32();
        for ( int i = 0; i < numActions; i++ )
          actingRState.CurrentMilitaryActions.Add( RaceAction.DeserializeFrom( actingRState, InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
      }

      // Pre-78 saves carry a third action list per race that is deserialized only to advance the
      // buffer.
      if ( UsingWorldSerializationVersion < WorldSerializationVersion._78_NotificationRelations ) {
        numActions = InputBuffer.ReadInt32();
        for ( int i = 0; i < numActions; i++ )
          RaceAction.DeserializeFrom( actingRState, InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );
      }
    }

    // Player accounts also receive the parsed game version, unlike the other entity readers here.
    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      this.AllPlayerAccounts.Add( PlayerAccount.DeserializeFrom( InputBuffer, UsingWorldSerializationVersion, IsFromTheNetwork, mostRecentLoadedGame ) );

    this.MapRandomSeed = InputBuffer.ReadInt32();
    this.SolarMapRelativeSeconds = InputBuffer.ReadInt64();
    this.CampaignRealSecondsPlayed = InputBuffer.ReadInt64();

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      EnabledConducts.Add( (ConductType)InputBuffer.ReadInt32() );

    // Only saves from version 132 onward list expansions; older ones leave EnabledExpansions
    // unchanged.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._132_FirstExpansionSetup ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        EnabledExpansions.Add( (Expansion)InputBuffer.ReadInt32() );
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      QueuedNarrativePages.Add( NarrativePage.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._75_NarrativePageGroups ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        NarrativePageLog.Add( NarrativePageGroupEntry.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      SidebarNotifications.Add( Notification.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    // For saves before version 77, the sidebar notifications just read are cleared again, so those
    // saves load with no notifications at all.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._77_AllNotifications ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        AllNotifications.Add( Notification.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    } else
      SidebarNotifications.Clear();
    
    this.IsIronman = InputBuffer.ReadBool();
    AutosaveIronmanName = InputBuffer.ReadString();
    this.IsMultiplayer = InputBuffer.ReadBool();
    this.SimulationSpeedSetByPlayer = InputBuffer.ReadFloat();
    // Saves before version 91 default combat speed to 1.0f.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._91_CombatSpeed )
      this.CombatSpeedRequestedByPlayer = InputBuffer.ReadFloat();
    else
      this.CombatSpeedRequestedByPlayer = 1.0f;

    // Each optional object is preceded by a bool presence flag; false means no bytes follow for
    // it.
    bool hasHomeFleet = InputBuffer.ReadBool();
    if ( hasHomeFleet )
      this.HomeFleet = PlayerShipMetaGameData.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );

    // CombatEncounter.DeserializeFrom's return value is not used; the code reads the combat back
    // through Instance.CurrentCombat.
    bool hasCurrentCombat = InputBuffer.ReadBool();
    if ( hasCurrentCombat ) {
      CombatEncounter.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ); //it saves itself in setCurrentCombatFrom
      //whenever the combat deserializes itself it needs to set its player flags
      Instance.CurrentCombat.PlayerShip.Side = Instance.CurrentCombat.GetPlayerSide();
    }

    // Each spawn point is stored as two consecutive integers, X then Y.
    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PotentialPirateSpawnPoints.Add( ZenmevelPoint.Create( InputBuffer.ReadInt32(), InputBuffer.ReadInt32() ) );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      RacesPlayerHasMadeOfficialContactWith.Add( (RaceType)InputBuffer.ReadInt32() );

    this.PlayerRace = (RaceType)InputBuffer.ReadInt32();

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PirateBases.Add( PirateBaseData.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    // The contract is saved with its map node ID ahead of it so it can be attached back to that
    // node.
    bool hasPlayerMustFightContract = InputBuffer.ReadBool();
    if ( hasPlayerMustFightContract ) {
      // This lookup only finds nodes already added by the node loop above.
      int metaMapNodeID = InputBuffer.ReadInt32();
      MetaMapNode mmd = Instance.FindMetaMapNodeByID( metaMapNodeID );
      Contract tempContract = Contract.DeserializeFrom( mmd, InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );
      // An already loaded contract with the same key is preferred over the freshly read copy. The
      // copy is added to the node only when no match exists and the node was found; otherwise the
      // field stays null.
      PlayerMustFight_Contract = Instance.FindContractByID( tempContract.PrimaryKeyID );
      if ( PlayerMustFight_Contract == null ) {
        if ( mmd != null ) {
          mmd.Contracts.Add( tempContract );
          PlayerMustFight_Contract = tempContract;
        }
      }
    }

    // A restored combat with no related contract is abandoned: its textures are unloaded and both
    // the combat and the must-fight contract are cleared.
    if ( Instance.CurrentCombat != null && Instance.CurrentCombat.RelatedContract == null ) {
      ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Warning: was unable to recover combat state because the contract for the combat was not found in the savegame.  If the save was from version 0.703 or later, please report this to the developers and let them konw what kind of contract you were doing, etc.", Verbosity.Displayed );
      if ( Instance.CurrentCombat != null )
        Instance.CurrentCombat.UnloadTextures();
      Instance.CurrentCombat = null;
      PlayerMustFight_Contract = null;
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      EventSlotCooldowns.Add( InputBuffer.ReadInt32() );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      this.ResourcesPresentAtAll.Add( (PlanetRawResourceType)InputBuffer.ReadInt32() );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      this.TradeRoutes.Add( TradeRoute.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    // Positional tables like this one map each index i straight to the enum value with that
    // ordinal, so the saved order must match the enum's declaration order.
    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PlayerResourceCargo[(PlanetRawResourceType)i] = InputBuffer.ReadInt32();

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PlayerTechs.Add( (TechType)InputBuffer.ReadInt32() );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      AllBleatsEver.Add( RacialBleat.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      BleatScrollQueue.Add( RacialBleat.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      BleatNewsTicker.Add( RacialBleat.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );

    // Alien IDs are resolved by lookup, which depends on AllAliensEver having been filled earlier
    // in this method.
    SkylaxianSpeakerForTheSenate = Instance.FindAlienByID( InputBuffer.ReadInt32() );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      EvuckCouncilMembers.Add( Instance.FindAlienByID( InputBuffer.ReadInt32() ) );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PlayerBribeItems[(BribeType)i] = InputBuffer.ReadInt32();

    // Saves at version 59 or earlier contain a string list here that is read and thrown away.
    if ( UsingWorldSerializationVersion <= WorldSerializationVersion._59_ShipFlashingOnHit ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        InputBuffer.ReadString();
    }

    // These speakers, like the council members above, are resolved from saved alien IDs.
    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      AndorPartySpeakers.Add( Instance.FindAlienByID( InputBuffer.ReadInt32() ) );

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      AndorParliament[(AndorPartyType)i] = InputBuffer.ReadInt32();

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PlayerEvidenceItems[(EvidenceType)i] = InputBuffer.ReadInt32();

    if ( UsingWorldSerializationVersion < WorldSerializationVersion._74_GameMechanicTypes ) {
      //0.702 and earlier saved these as lists in the world...now they add themselves to the instances of those lists during text pool instantiation.  These are kept around in game rules only for the sake of any mods that are using these
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        InputBuffer.ReadString();
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        InputBuffer.ReadString();
    }

    // The count is how many graph types were saved, starting at EffectivePower; each type is
    // followed by its own data-point count and points.
    numRaces = InputBuffer.ReadInt32();
    for ( FleetGraphWindowDisplayType i = FleetGraphWindowDisplayType.EffectivePower; (int)i < numRaces; i++ ) {
      FleetGraphWindowDisplayType graphWindowType = i;
      List<HistoricalDataPoint> dataList = this.HistoricalPlayerShipsData[graphWindowType];
      int numDataPoints = InputBuffer.ReadInt32();
      for ( int j = 0; j < numDataPoints; j++ )
        dataList.Add( HistoricalDataPoint.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    }

    numRaces = InputBuffer.ReadInt32();
    for ( FleetGraphWindowDisplayType i = FleetGraphWindowDisplayType.EffectivePower; (int)i < numRaces; i++ ) {
      FleetGraphWindowDisplayType graphWindowType = i;
      List<HistoricalDataPoint> dataList = this.HistoricalPirateShipsData[graphWindowType];
      int numDataPoints = InputBuffer.ReadInt32();
      for ( int j = 0; j < numDataPoints; j++ )
        dataList.Add( HistoricalDataPoint.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      OtherPlayerShips.Add( (ShipType)InputBuffer.ReadInt32() );

    // Pre-74 saves carry an integer list here that is skipped.
    if ( UsingWorldSerializationVersion < WorldSerializationVersion._74_GameMechanicTypes ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        InputBuffer.ReadInt32(); //CurrentModalWindowScreensToEnableNumbersFor
    }

    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      PlayerUnlockedSpecialAbilities.Add( (ShipSystemType)InputBuffer.ReadInt32() );

    
    // Indexed by ContractDivision ordinal, one bool per division.
    numRaces = InputBuffer.ReadInt32();
    for ( int i = 0; i < numRaces; i++ )
      HasPlayerOpenedContractsScreen[(ContractDivision)i] = InputBuffer.ReadBool();

    // Partial progress was saved as ints before version 135 and as floats after. Saves before
    // version 46 have no block.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._46_PartialTechDispatchProgress ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        if ( (int)UsingWorldSerializationVersion < (int)WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
          this.PartialTechDispatchProgress[(TechType)i] = InputBuffer.ReadInt32();
        else
          this.PartialTechDispatchProgress[(TechType)i] = InputBuffer.ReadFloat();
    }

    // Log book pages are always read when present, but pages from before version 70 are dropped
    // after reading.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._61_LogBook ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ ) {
        LogBookPage page = LogBookPage.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion );
        if ( UsingWorldSerializationVersion >= WorldSerializationVersion._70_NewLogBook )
          this.LogBookPages.Add( page );
      }
    }

    // Counts are written per array, and values go in by position. Older saves get the
    // AllGameMechanicsOnFromStart conduct instead, added only if it is not already enabled.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._74_GameMechanicTypes ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ ) {
        Mechanics_CombatWins[i] = InputBuffer.ReadInt32();
      }
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ ) {
        Mechanics_ContractsDone[i] = InputBuffer.ReadInt32();
      }
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ ) {
        Mechanics_Enabled[i] = InputBuffer.ReadBool();
      }
    } else {
      if ( !this.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) )
        this.EnabledConducts.Add( ConductType.AllGameMechanicsOnFromStart );
    }

    // Version 79 added the explained-topic set and a per-topic float array.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._79_ExplanationTypes ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        AlreadyExplained.Add( (ExplanationType)InputBuffer.ReadInt32() );
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        ExplanationTypes_SolarMonthExplained[i] = InputBuffer.ReadFloat();
    }

    // Quest cooldowns are stored per quest index, and from version 123 also per quest and client
    // race.
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._84_QuestWorldStorage ) {
      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[i] = InputBuffer.ReadFloat();

      // An inner array is allocated only for quests that have at least one saved value. It is
      // sized to RaceType.Length.
      if ( UsingWorldSerializationVersion >= WorldSerializationVersion._123_QuestsByRace ) {
        numRaces = InputBuffer.ReadInt32();
        for ( int i = 0; i < numRaces; i++ ) {
          int numClientRaces = InputBuffer.ReadInt32();
          if ( numClientRaces > 0 ) {
            float[] timeRemainingByClientRace = this.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[i];
            if ( timeRemainingByClientRace == null )
              timeRemainingByClientRace = this.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[i] = new float[(int)RaceType.Length];
            for ( int j = 0; j < numClientRaces; j++ ) {
              float timeRemaining = InputBuffer.ReadFloat();
              // Values past the array's end are still read to keep the buffer aligned but are
              // ignored. With 12 saved values and a length of 10, entries 10 and 11 are consumed
              // and discarded.
              if ( j < timeRemainingByClientRace.Length )
                timeRemainingByClientRace[j] = timeRemaining;
            }
          }
        }
      }

      numRaces = InputBuffer.ReadInt32();
      for ( int i = 0; i < numRaces; i++ )
        CurrentQuests.Add( Quest.DeserializeFrom( InputBuffer, IsFromTheNetwork, UsingWorldSerializationVersion ) );
    }

    // Statistics are stored as one multi-line string. Splitting on '\n' and trimming a trailing
    // '\r' lets CRLF text parse like LF text, so "a\r\nb" becomes ["a", "b"].
    if ( UsingWorldSerializationVersion >= WorldSerializationVersion._109_StatsForAchievements ) {
      string rawFile = InputBuffer.ReadString();
      string[] lines = rawFile.Split( '\n' );
      for ( int i = 0; i < lines.Length; i++ ) {
        if ( lines[i].EndsWith( "\r" ) )
          lines[i] = lines[i].Substring( 0, lines[i].Length - 1 );
      }
      int index = 0;
      // index is passed by ref so the reader can advance through lines as it consumes them.
      InGameStatistics = StatisticSet.ReadFromStringArray( lines, ref index, StatisticsSetType.PerWorld );
    }

    // Loading outside combat always starts with the simulation speed set to zero.
    if ( CurrentCombat == null ) //make sure it's not at super fast forward by the time combat ends
      this.SimulationSpeedSetByPlayer = 0;

    return UsingWorldSerializationVersion;
  }
  #endregion

  #region GetOptOut
  /// <summary>
  /// Returns true when this session's status for the type is set. Otherwise it falls back to the
  /// persisted setting. For example, a session value of false and a stored value of true returns
  /// true.
  /// </summary>
  public bool GetOptOut( OptOutType optOutType ) {
    bool isOptedOut = !ThisSessionOptOutStatuses[(int)optOutType];
    if ( isOptedOut ) {
      return Game.Instance.GameSettings.OptOutStatuses[(int)optOutType];
    } else
      return true;
  }
  #endregion

  #region PerformPostWorldDeserializationDataPatchup
  /// <summary>
  /// Rebuilds derived per-race values that the save does not store. Under-attack values are updated
  /// only after every race has been recalculated.
  /// </summary>
  public void PerformPostWorldDeserializationDataPatchup() {
    for ( int i = 0; i < Races.Count; i++ ) {
      RaceState raceState = Races[i];
      raceState.RecalculateHullAndShieldMultipliers();
      raceState.RecalculatePreCyclePerCycleStuff();
    }
    Instance.UpdateAllCurrentlyUnderAttackValues();
  }
  #endregion

  #region PerformPostWorldDeserializationRepair
  /// <summary>
  /// Fixes up loaded state that depends on the whole world being present. LoadWorldFromDisk runs it
  /// after UpgradeOldWorlds.
  /// </summary>
  private void PerformPostWorldDeserializationRepair( WorldSerializationVersion LoadedWorldSerializationVersion ) {

    {
      // HasFederationFormed is set to true when any race's current alliance is the Federation,
      // even if the saved flag was false. It is never set back to false here.
      bool foundAnyFed = false;
      DoForRacesMeeting( null, delegate ( RaceState OtherRace ) {
        if ( OtherRace.CurrentAlliance == AllianceType.Federation )
          foundAnyFed = true;
      } );
      if ( foundAnyFed )
        HasFederationFormed = true;
    }

    // Makes sure the chosen solar map background image is loaded when the map has one.
    GameImage bgImage = Instance.SolarMapBackground.GetData().Image;
    if ( bgImage != null )
      bgImage.CheckIfNeedsToLoad();

    if ( Instance.GameMode == GameModeType.Betrayal_EXP1 )
      Instance.PlayerRace.GetData().State.MutuallyShareAllTechsWithPlayer(); //the player must have all TOS techs as soon as they take control! 

    // Validates a restored combat ship by ship. A ship with X or Y below 10000 marks the whole
    // combat as bad.
    if ( CurrentCombat != null ) {
      bool isBadCombat = false;
      CurrentCombat.DoForShips( delegate ( Ship ship ) {
        ZenmevelPoint point = ship.WorldLocation.ToZenmevelPoint();
        // The return ends only this ship's callback, so DoForShips goes on visiting the remaining
        // ships.
        if ( point.X < 10000 || point.Y < 10000 ) {
          isBadCombat = true;
          return;
        }

        if ( ship.IsCompletelyHiddenAndDisabled ) {
          return;
        }
        // The ship's location is reapplied to itself so that position-dependent state is set up
        // again after loading.
        ship.SetWorldLocation( ship.WorldLocation );
        // The map flag is shown only when flagging is both active and enabled.
        if ( !ship.IsFlaggingActive || !ship.IsFlaggingEnabled )
          ship.SetFlagOnMap( false );
        else
          ship.SetFlagOnMap( true );
        ship.PreloadAllImages();
        //Note that the model getting added is handled during combat map reactivation
      } );
      // A bad combat is dropped and the local combat UI data is cleared.
      if ( isBadCombat ) {
        Instance.CurrentCombat = null;
        Instance.ClearAllLocalCombatUIData( false );
      }
    }
  }
  #endregion

  #region SaveWorldToDisk / LoadWorldFromDisk
  /// <summary>
  /// Multiplayer clients return without saving.
  /// </summary>
  public void SaveWorldToDisk( string SaveName ) {
    if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
      return;
    // Forces a collection when the managed heap reports more than 400 MB before the large
    // serialization work.
    if ( GC.GetTotalMemory( false ) > 400 * 1024 * 1024 ) //400 MB
      GC.Collect(); //VERY IMPORTANT

    string path = Configuration.CurrentDirectory + "Save/";
    if ( !Directory.Exists( path ) )
      Directory.CreateDirectory( path );

    // The whole world is serialized into memory before any file is touched.
    ZenmevelSerializationBuffer buffer = new ZenmevelSerializationBuffer();
    SerializeWorldMetadataTo( buffer, false );
    string savePath = path + SaveName + ".save";
    bool backupFileWasCreated = false;
    string backupPath = "";

    // An existing save is copied to the .bak file first. If the copy fails, the method shows a
    // message and returns, leaving the old save in place.
    if ( File.Exists( savePath ) ) {
      backupFileWasCreated = true;
      backupPath = path + SaveName + ".bak";
      try {
        File.Copy( savePath, backupPath, true );
      } catch ( Exception e ) {
        backupPath = "";
        ZenmevelDebugging.ZenmevelDebugLog( e );
        ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "CouldNotCreateBackup" ), ColorMath.LightRed );
        return;
      }

      // The old save is deleted so the append below writes into a fresh file rather than extending
      // the old one.
      File.Delete( savePath );
    }

    try {
      // The buffer's text is GZip-compressed and written as text; LoadWorldFromDisk reverses this.
      Configuration.AppendTextToFile( savePath, Compressor.CompressStringGZip( buffer.ToString(), true ), 0 );
    } catch ( Exception e ) {
      // recoveredBackup starts true when there was no previous file, since nothing was lost.
      // Otherwise it becomes true only if the .bak copy is restored, and that choice selects which
      // message key is shown.
      bool recoveredBackup = !backupFileWasCreated;
      if ( backupFileWasCreated && backupPath != "" ) {
        try {
          File.Copy( backupPath, savePath );
          recoveredBackup = true;
        } catch {
        }
      }
      ZenmevelDebugging.ZenmevelDebugLog( e );
      ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( recoveredBackup ? "CouldNotSave" : "CouldNotSave_DeletedExistingAndCouldNotRecoverBackup" ), ColorMath.LightRed );
    }
  }


  /// <summary>
  /// Returns false when the save directory or file is missing, or when deserialization rejects the
  /// save.
  /// </summary>
  public bool LoadWorldFromDisk( string SaveName ) {
    string path = Configuration.CurrentDirectory + "Save/";
    if ( !Directory.Exists( path ) )
      return false;

    string savePath = path + SaveName + ".save";

    if ( !File.Exists( savePath ) )
      return false;

    // Existing game state is cleared before the file is read, so a load that fails after this
    // point leaves no previous game behind.
    Game.Instance.ClearAllTraceOfExistingGame();


    string fileContent = File.ReadAllText( savePath );
    // If decompression throws, the raw file text is used as is, so uncompressed save text still
    // loads.
    try {
      string decompressedName = Compressor.DecompressStringGZip( fileContent, true );
      fileContent = decompressedName;
    } catch {
    }

    // The buffer is created from the whole decompressed text.
    ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create( fileContent );


    WorldSerializationVersion LoadedWorldSerializationVersion = DeserializeWorldMetadataFrom( buffer, false );
    // None is the rejection result from the version checks, and the popup has already been shown
    // by then.
    if ( LoadedWorldSerializationVersion == WorldSerializationVersion.None ) //this was a bad load
      return false;


    // Patchup, upgrade and repair run in this order, and the repair step sees both the
    // recalculated race data and the upgraded world.
    PerformPostWorldDeserializationDataPatchup(); //do it BEFORE we do post world deserialization, just to make sure we get it out of the way in case it needs to call Refresh or similar
    UpgradeOldWorlds( LoadedWorldSerializationVersion ); //post deserialization ONLY! see note on this method

    PerformPostWorldDeserializationRepair( LoadedWorldSerializationVersion );
    if ( Instance.IsIronman )
      Instance.AutosaveIronmanName = SaveName;
    return true;
  }
  #endregion
}
