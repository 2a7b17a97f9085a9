/*
 * Resets the campaign state to blank defaults, issues sequential primary keys, looks up player
 * accounts, map nodes and aliens, broadcasts server messages, moves the home fleet, upgrades
 * loaded worlds and starts or stops server listening. ClearAllState sets every Global…PrimaryKeyID
 * counter to -1, and each GetNext…PrimaryKeyID method increments its counter and returns it, so
 * the first ID issued after a clear is 0. Those ID methods throw on a multiplayer client, so IDs
 * come only from the host or single-player process. ClearAllState ends by calling
 * ClearAllLocalCombatUIData and then UnloadExcessTextures, after all campaign references have been
 * dropped.
 */
using System;
using System.Collections.Generic;

public partial class World {
    /// <summary>
    /// Returns every campaign field to its new-game default and empties all collections. At
    /// GameStart the local player account is left as it is; in any other run status it is set to
    /// null.
    /// </summary>
    public void ClearAllState() {
        if ( Game.Instance.RunStatus != RunStatus.GameStart )
            Game.Instance.SetLocalPlayerAccount( null );
        Game.Instance.SecondsSinceThisHasSentHeartbeatMessage = 0f;
        // After this, all account lookups below return null until accounts are added again.
        this.AllPlayerAccounts.Clear();
        ZenmevelGUIManager.Instance.ClearCentralScreenMessage();
        this.MetaMapType = global::MetaMapType.Default;
        this.SolarMapBackground = SolarMapBackgroundType.Standard;
        this.GameMode = GameModeType.Standard;
        this.UniqueGameIdentifier = "";
        this.DifficultyCombat = CombatDifficultyType.LowerNormal.GetData();
        this.DifficultyStrategic = StrategicDifficultyType.Normal.GetData();
        this.StartedPlayingAt = DateTime.MinValue;
        // -1 means no ID has been issued yet. The first GetNextShipPrimaryKeyID call raises this
        // to 0 and returns 0, the next returns 1, and so on.
        this.GlobalLastPlayerPrimaryKeyID = -1;
        this.GlobalLastMetaMapNodePrimaryKeyID = -1;
        this.GlobalLastShipPrimaryKeyID = -1;
        this.GlobalLastContractPrimaryKeyID = -1;
        this.GlobalLastLoanPrimaryKeyID = -1;
        this.GlobalLastAlienPrimaryKeyID = -1;
        this.SolarMapRelativeSeconds = 0;
        this.SolarMapRelativeSecondPartial = 0f;
        this.CampaignRealSecondsPlayed = 0;
        this.CampaignRealSecondPartial = 0f;
        this.MapRandomSeed = 0;
        this.SimulationSpeedSetByPlayer = 1f;
        this.CombatSpeedRequestedByPlayer = 1f;
        this.AllMetaMapNodes.Clear();
        this.AllPlanets.Clear();
        this.IsMultiplayer = false;
        this.IsIronman = false;
        this.GravityModifier = 800;
        this.AutosaveIronmanName = "IronmanSave";
        this.EnabledConducts.Clear();
        this.EnabledExpansions.Clear();
        this.QueuedNarrativePages.Clear();
        this.NarrativePageLog.Clear();
        this.SidebarNotifications.Clear();
        this.AllNotifications.Clear();
        // Both notification lists were emptied just above, so the queue is flagged as changed.
        this.NotificationQueueChangedSinceLastDraw = true;
        // Textures are unloaded through CurrentCombat before it is nulled, because afterwards this
        // method has no reference left to reach them.
        if ( this.CurrentCombat != null )
            this.CurrentCombat.UnloadTextures();
        this.CurrentCombat = null;
        this.HomeFleet = null;
        this.Credit = 0;
        this.SolarMonths = 0.0f;
        this.RemainingMonthsToSuperFastForwardAfterContract = 0f;
        this.RemainingMonthsUntilNextAFAAttack= 0;
        this.RemainingMonthsUntilNextAssassinAttack = 0;
        this.RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack = 0;

        this.HasFederationFormed = false;
        this.HasSolarAxisPactFormed = false;
        this.HasSolarAxisPactDissolved = false;
        this.HasUISFormed = false;
        this.HasUISDissovled = false;
        this.HasThoraxianProtectorateFormed = false;
        this.HasThoraxianProtectorateDissolved = false;
        this.HasTOSFormed = false;
        this.HasTOSDissolved = false;
        this.PirateEmpireExists = false;
        this.FirstPirateBaseFoundedInMonth = 0;
        this.SecondsUntilNextBlackMarketSpawn = -1f;
        this.HiveQueenGlobalAssassinations = 0;
        this.AllAliensEver.Clear();
        this.AllBleatsEver.Clear();
        this.BleatScrollQueue.Clear();
        this.BleatNewsTicker.Clear();
        this.BleatNewsTickerXOffsetOfLeftmostItem = 0f;
        this.SkylaxianSpeakerForTheSenate = null;
        
        this.EvuckCouncilMembers.Clear();
        // Starts at None, so every value below Length is reset, including None itself.
        for (BribeType bribe = BribeType.None; bribe < BribeType.Length; bribe++)
            this.PlayerBribeItems[bribe] = 0;
        this.NumberOfEvuckCouncilDeaths = 0;
        this.NumberOfEvuckCouncilAssassinations = 0;
        this.TrifectaOfSuperiorityCounter = 0;

        this.AndorPartySpeakers.Clear();
        // Starts at Roboticists rather than None, so only the parties from Roboticists up to
        // Length are zeroed.
        for (AndorPartyType party = AndorPartyType.Roboticists; party < AndorPartyType.Length; party++) {
            this.AndorParliament[party] = 0;
        }
        // The backing field is written directly instead of going through a property.
        this._AndorRulingParty = AndorPartyType.None;
        this.NumberOfAssassinatedBoarineRegents = 0;

        // Starts at EvidenceOfBetrayal, so only the values from there up to Length are zeroed.
        for ( EvidenceType ev = EvidenceType.EvidenceOfBetrayal; ev < EvidenceType.Length; ev++ )
            this.PlayerEvidenceItems[ev] = 0;
        this.DeadBurlustWarlordsFactor = 0;

        this.ConclusionType = CampaignConclusionType.NotConcluded;
        this.PlayerContractedConstructionWorkers = 0f;
        this.PlayerContractedScientists = 0f;
        this.PlayerContractedSecurity = 0;
        this.MonthsUntilNextHydralTechSignal = 0;
        this.RemainingHydralTechSignals = 0;
        this.MonthsUntilNextPirateConvoySignal = 0;
        this.RemainingPirateConvoySignals = 0;
        this.LastGameSecondNewDayLogicWasRun = 0;
        // A fresh per-world StatisticSet replaces the old one instead of clearing it.
        this.InGameStatistics = new StatisticSet( StatisticsSetType.PerWorld );
        this.PlayerMustFight_Contract = null;
        this.PotentialPirateSpawnPoints.Clear();
        this.RacesPlayerHasMadeOfficialContactWith.Clear();
        this.PlayerRace = RaceType.None;
        this.Races.Clear();
        this.PirateBases.Clear();
        this.EventSlotCooldowns.Clear();
        this.ResourcesPresentAtAll.Clear();
        this.TradeRoutes.Clear();
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.None; resourceType < PlanetRawResourceType.Length; resourceType++ )
            this.PlayerResourceCargo[resourceType] = 0;
        this.PlayerTechs.Clear();
        this.PirateShipPowerGrowth = 0f;
        this.ObscuraShipPowerGrowth = 0f;
        this.OtherPlayerShips.Clear();
        this.PlayerUnlockedSpecialAbilities.Clear();
        for ( TechType tech = TechType.None; tech < TechType.Length; tech++ )
            this.PartialTechDispatchProgress[tech] = 0;
        this.CurrentOverlay = OverlayType.None;
        this.AllowHoveringOverArmadas = true;
        this.AllowClickToAttackArmadas = false;

        // Every ship type's player design is set to null, None included.
        for ( ShipType st = ShipType.None; st < ShipType.Length; st++ )
            this.PlayerDesigns_DoNotDirectlyReference[st] = null;

        // Starts at EffectivePower; each display type's list is cleared for both player and pirate
        // history, not replaced.
        for ( FleetGraphWindowDisplayType fg = FleetGraphWindowDisplayType.EffectivePower; fg < FleetGraphWindowDisplayType.Length; fg++ ) {
            this.HistoricalPlayerShipsData[fg].Clear();
            this.HistoricalPirateShipsData[fg].Clear();
        }
        this.LogBookPages.Clear();

        for ( int i = 0; i < this.Mechanics_CombatWins.Length; i++ )
            this.Mechanics_CombatWins[i] = 0;
        for ( int i = 0; i < this.Mechanics_ContractsDone.Length; i++ )
            this.Mechanics_ContractsDone[i] = 0;
        for ( int i = 0; i < this.Mechanics_Enabled.Length; i++ )
            this.Mechanics_Enabled[i] = false;

        this.AlreadyExplained.Clear();
        for ( int i = 0; i < this.ExplanationTypes_SolarMonthExplained.Length; i++ )
            this.ExplanationTypes_SolarMonthExplained[i] = 0f;

        for ( int i = 0; i < this.Quests_TimeRemainingUntilCanBeTakenAgain_AtAll.Length; i++ )
            this.Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[i] = 0f;
        // These per-client-race entries are set to null rather than zeroed, unlike the float
        // cooldowns above.
        for ( int i = 0; i < this.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace.Length; i++ )
            this.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[i] = null;
        this.CurrentQuests.Clear();

        this.tempStatic_GetRacesMeeting.Clear();
        // This temp collection is reached without this, unlike the one on the line above.
        tempStatic_GetNodesMeeting.Clear();
        Game.Instance.DisplayingExtraSolarMapData = true;

        // Static race data gets its own reset hook as part of the same clear.
        RaceTypeData.DoOnClearGameLogic();

        Game.Instance.WhiteoutSeconds = 0f;

        Game.Instance.LastFrameWasInGame = false;
        Game.Instance.LastFrameWasInCombat = false;

        // Origin, target and a zero remaining distance together mean no metamap movement animation
        // is pending.
        this.AnimatingMetamapMovement_Origin = ZenmevelPoint.ZeroZeroPoint;
        this.AnimatingMetamapMovement_Target = ZenmevelPoint.ZeroZeroPoint;
        this.AnimatingMetamapMovement_DistanceRemaining = 0f;
        this.PauseAfterAnimationOfPlayerMovement = false;

        // true marks this call as coming from a full world clear.
        this.ClearAllLocalCombatUIData(true);

        // Runs last, once combat, designs and other references have already been released.
        this.UnloadExcessTextures();
    }

    /// <summary>
    /// Clears only local, non-simulated visuals: debris, floating texts, effect layers, logged
    /// points, every hover target, the ship selection and the box-select anchor. Simulation state
    /// is left alone, so this can also run on its own outside a full clear.
    /// </summary>
    public void ClearAllLocalCombatUIData(bool IsFromFullWorldClear) {
        Game.Instance.NonSimDebris.Clear();
        Game.Instance.NonSimFloatingTexts.Clear();
        Game.Instance.NonSimEffectsBackground.Clear();
        Game.Instance.NonSimEffectsPreCentral.Clear();
        Game.Instance.NonSimEffectsPreForeground.Clear();
        Game.Instance.NonSimPointsLoggedRecently.Clear();
        Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly = null;
        Game.Instance.MetaMapNodeBeingHoveredOver_Tooltip = null;
        Game.Instance.ShipBeingHoveredOver = null;
        Game.Instance.SystemBeingHoveredOver = null;
        Game.Instance.ShotBeingHoveredOver = null;
        Game.Instance.DebrisBeingHoveredOver = null;
        // Selected ship IDs are cleared so IDs from an earlier combat are not carried into the
        // next one.
        Game.Instance.SelectedShipIDs.Clear();
        Game.Instance.BoxSelectFirstPoint = ZenmevelPoint.ZeroZeroPoint;
        ZenmevelGUIManager.Instance.ClearCentralScreenMessage();
    }

    /// <summary>
    /// Pre-increments the shared counter and returns the new value; e.g. a counter at 41 becomes 42
    /// and 42 is returned. On a multiplayer client it throws before touching the counter, so a
    /// client's counter never moves.
    /// </summary>
    public int GetNextPlayerPrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "Desync will be caused -- GetNextPlayerPrimaryKeyID called on client!" );
        this.GlobalLastPlayerPrimaryKeyID++;
        return this.GlobalLastPlayerPrimaryKeyID;
    }

    /// <summary>
    /// Same increment-and-return pattern as the player key, using the meta map node counter.
    /// </summary>
    public int GetNextMetaMapNodePrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "GetNextMetaMapNodePrimaryKeyID called on multiplayer client!" );
        this.GlobalLastMetaMapNodePrimaryKeyID++;
        return this.GlobalLastMetaMapNodePrimaryKeyID;
    }

    /// <summary>
    /// Same pattern for ships; the client check comes first, so a client's counter is never
    /// advanced.
    /// </summary>
    public int GetNextShipPrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "GetNextShipPrimaryKeyID called on multiplayer client!" );
        this.GlobalLastShipPrimaryKeyID++;
        return this.GlobalLastShipPrimaryKeyID;
    }

    /// <summary>
    /// Same pattern for contracts.
    /// </summary>
    public int GetNextContractPrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "GetNextContractNodePrimaryKeyID called on multiplayer client!" );
        this.GlobalLastContractPrimaryKeyID++;
        return this.GlobalLastContractPrimaryKeyID;
    }
    /// <summary>
    /// Same pattern for loans.
    /// </summary>
    public int GetNextLoanPrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "GetNextLoanNodePrimaryKeyID called on multiplayer client!" );
        this.GlobalLastLoanPrimaryKeyID++;
        return this.GlobalLastLoanPrimaryKeyID;
    }
    /// <summary>
    /// Same pattern for aliens; these IDs are what FindAlienByID matches on.
    /// </summary>
    public int GetNextAlienPrimaryKeyID() {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "GetNextAlienNodePrimaryKeyID called on multiplayer client!" );
        this.GlobalLastAlienPrimaryKeyID++;
        return this.GlobalLastAlienPrimaryKeyID;
    }

    /// <summary>
    /// Linear scan in list order. If two accounts share an ID, the earlier one wins; if none match,
    /// the result is null.
    /// </summary>
    public PlayerAccount GetPlayerAccountByPrimaryID( int PlayerAccountPrimaryID ) {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = this.AllPlayerAccounts[i];
            if ( account.PlayerPrimaryKeyID == PlayerAccountPrimaryID )
                return account;
        }
        return null;
    }

    /// <summary>
    /// Used, for example, when a packet is just arriving and we don't know for a fact yet who it's from
    /// </summary>
    /// <param name="ConnectionIndex"></param>
    /// <returns></returns>
    public PlayerAccount GetPlayerAccountByConnectionIndex( int ConnectionIndex ) {
        // Matches on CurrentConnectionIndex. Negative values mark disconnected accounts in the
        // send methods below, so searching with a negative index returns the first such account.
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = this.AllPlayerAccounts[i];
            if ( account.CurrentConnectionIndex == ConnectionIndex )
                return account;
        }
        return null;
    }

    /// <summary>
    /// Linear scan matching SlotOnServer; first match or null.
    /// </summary>
    public PlayerAccount GetPlayerAccountBySlotOnServer( int SlotOnServer ) {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = this.AllPlayerAccounts[i];
            if ( account.SlotOnServer == SlotOnServer )
                return account;
        }
        return null;
    }

    /// <summary>
    /// Used when the server is checking connections via the customer serversystem
    /// </summary>
    /// <param name="Username"></param>
    /// <returns></returns>
    public PlayerAccount FindPlayerAccountByCustomerIDAndUsername( string Username ) {
        // The assertion is reported, but the search still runs afterwards. The match compares
        // Username only.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            ZenmevelDebugging.ProcessAssertionFailure( "World.FindPlayerAccountByCustomerIDAndUsername() called on MultiplayerClient!" );
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = this.AllPlayerAccounts[i];
            if ( account.Username == Username )
                return account;
        }
        return null;
    }
    /// <summary>
    /// Used when the server just wants to get everybody's ID/username combination, without any sort of filtering
    /// </summary>
    /// <param name="IgnoreCustomerIDFilterForDebugPurposes"></param>
    /// <returns></returns>
    public List<String> FindIDUsernamePairsByCustomerID( bool IgnoreCustomerIDFilterForDebugPurposes ) {
        // The same assertion applies on a client. The result holds each account's Username in list
        // order, disconnected accounts included; it is empty when there are no accounts.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            ZenmevelDebugging.ProcessAssertionFailure( "World.FindIDUsernamePairsByCustomerID() called on MultiplayerClient!" );
        List<String> results = new List<String>();
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = this.AllPlayerAccounts[i];
            results.Add( account.Username );
        }
        return results;
    }
    /// <summary>
    /// Issued node IDs start at 0, so a negative ID returns null without scanning.
    /// </summary>
    public MetaMapNode FindMetaMapNodeByID( int PrimaryKeyID ) {
        if ( PrimaryKeyID < 0 ) return null;
        for ( int i = 0; i < this.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = this.AllMetaMapNodes[i];
            if ( node.PrimaryKeyID != PrimaryKeyID )
                continue;
            return node;
        }
        return null;
    }
    /// <summary>
    /// Scans the shared Instance's list rather than this, returning the first alien whose
    /// PrimaryKeyID equals ID, or null.
    /// </summary>
    public Alien FindAlienByID( int ID ) {
        for ( int i = 0; i < Instance.AllAliensEver.Count; i++ ) {
            Alien alien = Instance.AllAliensEver[i];
            if ( alien.PrimaryKeyID != ID )
                continue;
            return alien;
        }
        return null;
    }

    /// <summary>
    /// Sends the same buffer to every account with a non-negative connection index; disconnected
    /// accounts are skipped.
    /// </summary>
    public void ServerOnlySendToAllPlayers( NetworkMessageType NetworkMessageType, ZenmevelSerializationBuffer OutputBuffer ) {
        for ( int i = 0; i < Instance.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount ifAny = Instance.AllPlayerAccounts[i];
            if (ifAny.CurrentConnectionIndex < 0)
                continue; //disconnected
            ifAny.ServerOnlySendMessageToThisAccount( NetworkMessageType, OutputBuffer );
        }
    }

    /// <summary>
    /// With no extra arguments, params supplies an empty array, so nothing is excluded; the null
    /// test only matters when null is passed explicitly. Exclusion is checked before the
    /// disconnected check, but both skip the account.
    /// </summary>
    public void ServerOnlySendToAllPlayersExcept( NetworkMessageType NetworkMessageType, ZenmevelSerializationBuffer OutputBuffer, params int[] ConnectionIndexesToExclude ) {
        for ( int i = 0; i < Instance.AllPlayerAccounts.Count; i++ ) {
            PlayerAccount ifAny = Instance.AllPlayerAccounts[i];
            if (ConnectionIndexesToExclude != null && ZenmevelArrayMethods.Contains( ConnectionIndexesToExclude, ifAny.CurrentConnectionIndex ) )
                continue; //excluded
            if (ifAny.CurrentConnectionIndex < 0)
                continue; //disconnected
            ifAny.ServerOnlySendMessageToThisAccount( NetworkMessageType, OutputBuffer );
        }
    }

    /// <summary>
    /// Contracts are cleared before the null checks, so that happens even when the method then
    /// returns false. The home fleet node is not swapped for destination; its coordinates are
    /// overwritten with destination's, and its map bounds are then refreshed.
    /// </summary>
    public bool MoveHomeFleet( MetaMapNode destination, bool DoAnimation, bool DoSoundEffect, bool ClearAllStandardCombatContracts ) {
        if (ClearAllStandardCombatContracts )
            Instance.ClearAllStandardCombatContracts();
        MetaMapNode origin = Instance.GetHomeFleet();
        if ( origin == null || destination == null )
            return false;

        if ( DoAnimation ) {
            // The old position must be captured before the coordinates are overwritten below,
            // because the animation distance is measured from it.
            Instance.AnimatingMetamapMovement_Origin = origin.Location.ToZenmevelPoint();
        }
        
        origin.Location.x = destination.Location.x;
        origin.Location.y = destination.Location.y;
        if ( DoSoundEffect )
            Game.Instance.PlayRandomSound( SoundType.Interface, Configuration.InterfaceSounds_Flyby );
        // Runs after both coordinates are updated, so the bounds match the new location.
        origin.SetMetaMapBounds();

        if ( DoAnimation ) {
            // When the player has paused (speed 0), speed is raised to 1 so the move can animate,
            // and PauseAfterAnimationOfPlayerMovement records that the pause is to follow the
            // animation. If the game is already running, the flag is cleared.
            if ( Instance.SimulationSpeedSetByPlayer == 0 ) {
                Instance.PauseAfterAnimationOfPlayerMovement = true;
                Instance.SimulationSpeedSetByPlayer = 1; //so it animates
            } else
                Instance.PauseAfterAnimationOfPlayerMovement = false;
            Instance.AnimatingMetamapMovement_Target = origin.Location.ToZenmevelPoint();
            // The remaining distance is measured from the captured origin to the node's new
            // position.
            Instance.AnimatingMetamapMovement_DistanceRemaining = Instance.AnimatingMetamapMovement_Origin.GetDistanceTo( Instance.AnimatingMetamapMovement_Target, false );
        }
        return true;
    }

    public void ProcessNonSimStepOsOnAllMachines() {
    }

    /// <summary>
    /// A world counts as loaded once it has at least one meta map node, so it reads as not loaded
    /// right after ClearAllState.
    /// </summary>
    public bool GetIsLoaded() {
        return this.AllMetaMapNodes.Count > 0;
    }

    /// <summary>
    /// The world file is written first, then every statistic set.
    /// </summary>
    public void SaveEverythingRightNow( string Filename ) {
        this.SaveWorldToDisk( Filename );
        StatisticSet.SaveAllSetsToDisk();
    }
    /// <summary>
    /// Does nothing when there is no home fleet. Otherwise it unlocks the design's three starting
    /// abilities, then unlocks random abilities until each of ability types 4 to 9 has at least two
    /// unlocked. The slot repairs and the flagship retyping follow after that.
    /// </summary>
    private void UpgradeOldWorlds( WorldSerializationVersion WorldDeserializationVersion ) {
        if ( this.HomeFleet != null ) {
            Instance.UnlockSpecialAbility( this.HomeFleet.Design.TypeData.StartingAbility1 );
            Instance.UnlockSpecialAbility( this.HomeFleet.Design.TypeData.StartingAbility2 );
            Instance.UnlockSpecialAbility( this.HomeFleet.Design.TypeData.StartingAbility3 );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType4 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType4, true );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType5 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType5, true );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType6 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType6, true );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType7 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType7, true );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType8 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType8, true );
            while ( this.GetCountOfUnlockedSpecialAbilitiesOfType( this.HomeFleet.Design.TypeData.AbilityType9 ) < 2 )
                this.UnlockRandomSpecialAbility( this.HomeFleet.Design.TypeData.AbilityType9, true );
            // Slots 0 to 8, the flagship's nine, are repaired after the unlocks above, so a
            // replacement can pick from abilities that have just been unlocked.
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 0 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 1 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 2 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 3 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 4 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 5 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 6 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 7 );
            this.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( 8 );
            // Unless the design is player-only, the flagship type is replaced with the player
            // race's racial flagship.
            if ( !Instance.HomeFleet.Design.TypeData.CanOnlyBePlayerShip )
                Instance.HomeFleet.ShipType = Instance.PlayerRace.GetData().GetRacialFlagshipTypeForPlayer();
            // Only for saves older than FixSpecialAbilitiesOnOldShips, an active combat's player
            // ship is brought in line with the home fleet.
            if ( WorldDeserializationVersion < WorldSerializationVersion.FixSpecialAbilitiesOnOldShips ) {
                if ( this.CurrentCombat != null && this.CurrentCombat.PlayerShip != null ) {
                    // The combat ship takes the home fleet's design only when the type differs.
                    if ( this.CurrentCombat.PlayerShip.Design.TypeData.Type != Instance.HomeFleet.Design.TypeData.Type )
                        this.CurrentCombat.PlayerShip.Design = Instance.HomeFleet.Design;
                    // The nine slots repaired above are compared here.
                    for ( int i = 0; i < 9; i++ )
                        if ( this.CurrentCombat.PlayerShip.GetNthSpecialAbility( i ) == null || this.CurrentCombat.PlayerShip.GetNthSpecialAbility( i ).TypeData.Type != this.HomeFleet.SpecialAbilities[i].SystemType )
                            this.CurrentCombat.PlayerShip.ReplaceNthSpecialAbility( i, this.HomeFleet.SpecialAbilities[i].SystemType );
                }
            }
        }
    }

    public void CheckForStartOrStopServerListening() {
        // The server should be listening only in a multiplayer world on the host process. It is
        // started when needed and not already running, and shut down when running but not needed.
        bool mpServer = this.IsMultiplayer && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost;
        if ( mpServer && !NetworkServerWrapper.Instance.IsServerRunning )
            NetworkServerWrapper.Instance.StartServer();
        else if ( !mpServer && NetworkServerWrapper.Instance.IsServerRunning ) {
            // On the host or single-player process, the client wrapper is shut down as well.
            NetworkServerWrapper.Instance.ShutDown(false);
            if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
                NetworkClientWrapper.Instance.ShutDown(false);
        }
    }
}
