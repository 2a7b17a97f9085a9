/*
 * Holds the Game singleton's shared drawing assets, performance counters and runtime flags, and
 * runs one per-frame simulation step. ProcessSimStep first checks the play-time limit, the
 * multiplayer reconnect prompt and host-side inactivity disconnects. When running or paused, it
 * then applies direct controls, drains the queued ability uses through HandleQueuedAbilityUses
 * and, in turn-based combat, either submits the chosen move-and-attack or animates the movement
 * and weapon range rings. Next it runs a batch of world sim loops, capped by a shared stopwatch
 * and by the month boundary, and finally banks whole real seconds of campaign time. It returns
 * true when the world was torn down mid-step, so the caller should stop. Small nested scope
 * classes carry state into callbacks for auto-targeting, comma-separated node reports, counting
 * and HUD buttons that show a tooltip and open a window on click.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Single shared Game built during type initialization. ProcessSimStep reads most of its state
    /// through Instance rather than this, so it works on this object's state whichever object it is
    /// called on.
    /// </summary>
    public static readonly Game Instance = new Game();

    #region all variables
    // ============================ all draw variables
    // -------------------- in game images
    public static GameImage imgAbilityExplosion_Orange = null;
    public static GameImage imgAbilityExplosion_Inner = null;
    public static GameImage imgAbilityExplosion_Outer = null;

    public static OtherAnimator animSpyDroneRange = null;
    public static OtherAnimator animTunnelZoomForLoading = null;

    // -------------------- main menu images
    public static GameImage[] LightStarfieldMenus = null;
    public static GameImage imgMainMenu = null;
    public GameImage imgMainMenuOverlay = null;
    public GameImage imgStarfield = null;


    public static float BackgroundAlpha = 0f;

    public float MainMenuImageOffset = 0f;
    public static bool MainMenuImageIsMovingLeft = false;

    // -------------------- race data icons
    public GameImage imgChatter = null;
    public GameImage imgChatterBar = null;
    public GameImage imgCredit = null;
    public static GameImage imgPlayerOwned = null;
    public static GameImage imgSatellite = null;
    public static GameImage imgSelectedRaceIcon = null;

    // -------------------- calendar
    public GameImage imgCalendar_BarFaceplate = null;
    public GameImage imgCalendar_BarLine = null;

    public GameImage imgCalendar_HeliaBackground = null;
    public GameImage imgCalendar_HeliaIcon = null;

    public GameImage imgCalendar_ProtoBackground = null;
    public GameImage imgCalendar_ProtoIcon = null;

    public GameImage imgCalendar_PyranBackground = null;
    public GameImage imgCalendar_PyranIcon = null;

    public GameImage imgCalendar_ThermoBackground = null;
    public GameImage imgCalendar_ThermoIcon = null;

    public GameImage imgCalendar_UltraBackground = null;
    public GameImage imgCalendar_UltraIcon = null;

    // -------------------- player ship bars
    public static GameImage imgHullBarChunk = null;
    public static GameImage imgShieldBarChunk = null;
    public static GameImage imgPlayerHullShieldBarBackground = null;

    public static GameImage imgPower_EnginesChunk = null;
    public static GameImage imgPower_ShieldsChunk = null;
    public static GameImage imgPower_WeaponsChunk = null;
    public static GameImage imgUnusedEnergy = null;

    // -------------------- other hud items
    public GameImage imgCredits = null;

    public static GameImage imgCursor_Autofire = null;
    public static GameImage imgCursor_HoldFire = null;
    public static GameImage imgTargetPointDisplay = null;
    public static GameImage imgAttackRing800 = null;

    public static GameImage imgSpeedControlOverlay = null;
    public GameImage imgObjective_Left = null;
    public GameImage imgObjective_Center = null;
    public GameImage imgObjective_Right = null;

    public static GameImage imgCombatGUI_CornerBottomLeft = null;
    public static GameImage imgCombatGUI_CornerTopRight = null;
    public static GameImage imgCombatGUI_LeftSide = null;

    public GameImage imgHomeFleetInnerRing = null;
    public GameImage imgHomeFleetMiddleRing = null;
    public GameImage imgHomeFleetOuterRing = null;

    /// <summary>
    /// Each relation kind has five icon slots. The arrays exist from startup, but every entry is
    /// null until assigned.
    /// </summary>
    public static GameImage[] imgRelationsAlly = new GameImage[5];
    public static GameImage[] imgRelationsEnemy = new GameImage[5];
    public static GameImage[] imgRelationsNeutral = new GameImage[5];
    // ================ buttons
    public static GameImage guiButton = null;
    public static GameImage guiButtonLight = null;
    public static GameImage guiButtonBlack = null;
    public static GameImage guiButtonClear = null;
    public static GameImage guiButtonDark = null;
    public static GameImage guiHighlighedMenuTab = null;
    public static GameImage guiHighlightedButton = null;
    // ================ sliders
    public static GameImage guiHorizontalScrollbar = null;
    public static GameImage guiHorizontalScrollbarThumb = null;
    public static GameImage guiHorizontalSlider = null;
    public static GameImage guiHorizontalSliderThumb = null;
    public static GameImage guiHorizontalSliderThumbActive = null;
    // ================ backgrounds
    public static GameImage guiMenuTab = null;
    public static GameImage guiPanel = null;
    public static GameImage guiPanelDark = null;
    public static GameImage guiPanelDarkness = null;
    public static GameImage guiPanelWhiteness = null;
    public static GameImage guiPanelTextWhite = null;
    public static GameImage guiPanelTextWhiteFlatTop = null;
    public static GameImage guiPanelTextDarker = null;
    public static GameImage guiPanelBlack = null;
    public static GameImage guiPanelTextRed = null;
    // ================ single select lists
    public static GameImage guiSingleSelectEntry = null;
    public static GameImage guiSingleSelectLabel = null;

    // ================ textboxes
    public static GameImage guiTextBox = null;
    public GameImage guiTextboxActive = null;

    public static GameImage guiToggle = null;
    public static GameImage guiToggleOn = null;

    public static GameImage guiVerticalScrollbar = null;
    public static GameImage guiVerticalScrollbarThumb = null;
    // ---------- meshes
    public static Sprite9PartMeshDefinition defPanel = null;
    public static Sprite9PartMeshDefinition defPanelDark = null;
    public static Sprite9PartMeshDefinition defPanelTrans = null;
    public static Sprite9PartMeshDefinition defPanelTextWhite = null;
    public static Sprite9PartMeshDefinition defPanelTextWhiteFlatTop = null;
    public static Sprite9PartMeshDefinition defPanelTextDarker = null;
    public static Sprite9PartMeshDefinition defPanelBlack = null;
    public static Sprite9PartMeshDefinition defPanelTextRed = null;
    public static Sprite9PartMeshDefinition defPanelDarkness = null;
    public static Sprite9PartMeshDefinition defPanelWhiteness = null;
    public static Sprite9PartMeshDefinition defButton = null;
    public static Sprite9PartMeshDefinition defButtonLight = null;
    public static Sprite9PartMeshDefinition defButtonBlack = null;
    public static Sprite9PartMeshDefinition defButtonClear = null;
    public static Sprite9PartMeshDefinition defButtonDark = null;
    public static Sprite9PartMeshDefinition defButtonHighlighted = null;
    public static Sprite9PartMeshDefinition defMenuTab = null;
    public static Sprite9PartMeshDefinition defMenuTabHighlighted = null;
    public static Sprite9PartMeshDefinition defVerticalScrollbar = null;
    public static Sprite9PartMeshDefinition defVerticalScrollbarThumb = null;
    public static Sprite9PartMeshDefinition defHorizontalSlider = null;
    public static Sprite9PartMeshDefinition defTextbox = null;
    public static Sprite9PartMeshDefinition defSingleSelectLabel = null;
    public static Sprite9PartMeshDefinition defSingleSelectEntry = null;
    // ====== traditional images for menus
    public static GameImage gameLogo = null;
    public static GameImage zenmevelLogo = null;
    /// <summary>
    /// Two slots, both null until assigned.
    /// </summary>
    public static GameImage[] expansionLogos = new GameImage[2];
    public static GameImage vendorLogo = null;


    public static GameImage[] mainMenuShipImages = null;
    public GameImage mainMenuPortraitImage = null;

    public GameImage emptySpacePortrait = null;

    #endregion
    private static int drawCycleNonSim = 0;

    public static bool IsFirstOnGUICallOfGUIFrame = false;
    public static bool IsLastOnGUICallBeforeActualRepaint = false;

    /// <summary>
    /// Starts one minute in the past instead of now, so any elapsed-time comparison against it
    /// begins at more than sixty seconds.
    /// </summary>
    public static DateTime lastCursorMovedTime = DateTime.Now.AddMinutes(-1);
    public static ZenmevelPoint lastCursorPoint = ZenmevelPoint.ZeroZeroPoint;
    public static bool IS_STEAM_VERSION = false;
    public static bool IsUILess = false;
    public static string VendorCode = "";

    // ============================ core game and performance
    public static WorldSerializationVersion RerollShipsThatAreOlderThanVersion = WorldSerializationVersion._112_FlagshipSpeedChanges;
    public static GameVersion OldestSupportedGameVersion = GameVersion._0808;

    /// <summary>
    /// Static field initializers in one file run in textual order, so _GameVersion must stay
    /// declared above GameVersionString, which formats it. If the two were swapped, the string
    /// would be built from the enum's default value.
    /// </summary>
    public static GameVersion _GameVersion = Configuration.GetCurrentGameVersion();
    public static string GameVersionString = Configuration.GetStringForGameVersion(_GameVersion);
    // ============================ performance monitoring
    public static int numberOfFrames = 0;
    public static float AverageFramesPerSecond = 0;
    /// <summary>
    /// Four per-slot frame counts, all zero at startup.
    /// </summary>
    public static int[] FramesPerSecond = new int[4];

    public static int lastUpdateSecond = 0;
    /// <summary>
    /// readonly fixes only the list reference; entries can still be added and cleared.
    /// </summary>
    public static readonly List<float> perfLog_RecentAITimes = new List<float>();
    // ============================ checker stuff (to evaluate whether the game should pause entirely)
    public static bool ApplicationHasFocus = true;
    public static int NumberUpdateCallsSinceLastPostRender = 0;
    public static long NumberSkippedCallsWhileApplicationDoesNotHaveFocus = 0;
    public static long NumberEntityUpdatesInMultiplayer = 0;
    public static long NumberAbilityUsesInMultiplayer = 0;
    public static int OnGUICallsSinceApplicationLastGotFocus = 0;
    // ============================ memory management checking
    public static long MaxWorkingSetOfProcess = -1;
    public static long WorkingSetSize = -1;
    private static DateTime lastProcessSelfCheck = DateTime.Now.AddSeconds(-100); //check it once 100 seconds before beginning as a way to prime it
    // ============================ preloading etc
    public static int LoadedUpdateWWWs = 0;
    public static int LoadedUpdateWWWErrors = 0;

    public string[] VendorLines = null;
    public string VendorURL = "http://www.gamestudio.example/w/index.php/tlf-features";

    // ============================ miscellaneous game flags/tooling/etc
    public static bool DEBUG_MODE = true;
    public static string StartingDirectory = "";
    public static bool HasHadPThreadError = false;


    public static bool COMMAND_LOG = false;
    // =============================== misc sim utility stuff
    private static Stopwatch SimStepTimer = new Stopwatch();
    #region process sim step
    /// <summary>
    /// Runs one frame's worth of non-drawing game logic. It returns true only when the world was
    /// trashed during the step: either RunStatus became GameStart after ability processing, or the
    /// primary sim step reported it escaped. In every other case it returns false, including when
    /// the game is neither running nor paused and only the pre-checks and mouse update ran.
    /// </summary>
    public bool ProcessSimStep()
    {
        // Set when the play-time limit has expired. Within this method its only effect is to skip
        // ProcessChangesFromDirectControls for this frame; the sim loops still run.
        bool hasEscaped = false;

        //check for whether we have played too long
        if ( Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost
			&& Instance.RunStatus == RunStatus.Running && Instance.GameSettings.NumberOfMinutesToAllowPlay > 0 &&
            World.Instance.StartedPlayingAt < DateTime.Now.AddMinutes( -Instance.GameSettings.NumberOfMinutesToAllowPlay ) )
        {
            // The limit applies only to a running host or single-player game with a positive
            // minute count, so 0 turns it off. For example, with a 30-minute limit and play
            // started 31 minutes ago, StartedPlayingAt is earlier than now minus 30 minutes, so
            // the message shows for 3 seconds and this check repeats every frame.
            ZenmevelGUIManager.Instance.StartCentralScreenMessage( Language.Current.GetValue( "NumberOfMinutesToAllowPlay_Expired" ), 3f );
            hasEscaped = true;
        }

        //see if we are disconnected in a multiplayer context
        if ( Instance.ProcessMode == ProcessMode.MultiplayerClient )
        {
            // The reconnect prompt appears only when the client is disconnected, at least 60
            // seconds have passed since the last prompt, and none of the settings, escape, chat or
            // input-binding windows is about to draw, so the prompt never stacks over them.
            if ( DisconnectedFromServer && (DateTime.Now - LastTriedReconnect).TotalSeconds > 60 &&
                    !SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame && 
                    !EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame && 
                    !ChatPopup.Instance.ShouldBeDrawnNextGUIFrame &&
                    !InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame &&
                    !EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            {
                // The timestamp is set before showing the prompt, so declining it still delays the
                // next prompt by a full 60 seconds instead of reopening it every frame.
                LastTriedReconnect = DateTime.Now;
                ConfirmPopup.Instance.Show( "", Language.Current.GetValue( "Reconnect" ), NetworkClientWrapper.Instance.TryReconnect, null );
            }
        }

        #region inactive player disconnection
        // Only the host process judges inactivity. It walks all accounts but ignores disconnected
        // ones and the host's own local profile.
        if ( Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
        {
            for ( int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++ )
            {
                PlayerAccount account = World.Instance.AllPlayerAccounts[i];
                if ( !account.DoNotReferenceOnClient_IsConnected ) continue;
                if ( account.Username == Instance.CurrentLocalPlayerProfile.ProfileName ) continue;

                //handle any stuff that needs to be touched in multiplayer on the server process regardless
                if ( account.ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity() )
                {
                    // A disconnection use is queued only if none is already pending for this
                    // account. Without that check, an account that stays inactive would queue a
                    // new use every frame until the first was processed.
                    if ( !Instance.GetAreThereAnyPendingAbilityUsesForEntity( account, AbilityType.ProcessDisconnectionOfPlayer ) )
                    {
                        QueuedAbilityUse abilityUse = QueuedAbilityUse.Create( AbilityType.ProcessDisconnectionOfPlayer );
                        abilityUse.SendingPlayerAccountID = account.PlayerPrimaryKeyID;
                        Instance.QueueAbilityUse( abilityUse );
                    }
                }
            }
        }
        #endregion

        //update mouse point
        ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
        
        #region running
        // A paused game still processes direct controls, queued abilities and combat ring updates.
        // Zoom and mouse scrolling apply only while actually running.
        if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
        {
            if ( this.RunStatus == RunStatus.Running )
            {
                CheckZoom();
                MouseScroll();
            }

            // A connection status window still open once the game is running is closed here.
            if ( ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
                ConnectionStatusWindow.Instance.Close( true );
            #region changes from direct controls
            if ( !hasEscaped && this.RunStatus != RunStatus.GameStart )
            {
                ProcessChangesFromDirectControls();
            }
            #endregion

            #region queued ability uses
            // Queued abilities are handled before the sim loops, so their effects are in place for
            // this frame's simulation. One of them can reset the world to GameStart, in which case
            // the method returns true right after this call without running any loops.
            HandleQueuedAbilityUses();

            #endregion

            // if changes on processing mousewheel made us trash the world, we should stop
            if ( Instance.RunStatus == RunStatus.GameStart ) return true;
            

            // ========== sim step
            int numberOfSimLoops = World.Instance.GetNumberOfSimLoopsToRun();
            // In turn-based combat, the turn only advances once the previous turn's action display
            // has run out. From then on, the frame is held to a single sim loop while the player's
            // choices are collected or submitted.
            if ( World.Instance.CurrentCombat != null )
            {
                if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0 )
                {
                    numberOfSimLoops = 1;

                    // When both movement and attack are chosen, the turn is submitted as one
                    // TriggerPlayerShipMoveAndAttack use. Data that does not belong to the
                    // selected attack mode is cleared first: target ships unless SelectedTargets,
                    // and the target point unless TargetPoint. That way stale choices from another
                    // mode are not sent.
                    if ( World.Instance.CurrentCombat.NextTurn_HasSetMovement && World.Instance.CurrentCombat.NextTurn_HasSetAttack )
                    {
                        if ( World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.SelectedTargets )
                            World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Clear();
                        if ( World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.TargetPoint )
                            World.Instance.CurrentCombat.NextTurn_TargetAttackPoint = ZenmevelPoint.ZeroZeroPoint;

                        // Payload layout: OriginPoint carries the attack point, IntMagnitude the
                        // attack mode as an int, FloatMagnitude the attack angle in degrees,
                        // IntsList the target ship primary keys, and PointsList the movement
                        // waypoints in their chosen order.
                        QueuedAbilityUse abilityUse = QueuedAbilityUse.Create( AbilityType.TriggerPlayerShipMoveAndAttack );
                        abilityUse.OriginPoint = World.Instance.CurrentCombat.NextTurn_TargetAttackPoint;
                        abilityUse.IntMagnitude = (int)World.Instance.CurrentCombat.NextTurn_PlayerAttackMode;
                        abilityUse.FloatMagnitude = World.Instance.CurrentCombat.NextTurn_PlayerAttackAngleDegrees;
                        for ( int i = 0; i < World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Count; i++ )
                            abilityUse.IntsList.Add( World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips[i].PrimaryKeyID );
                        for ( int i = 0; i < World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count; i++ )
                            abilityUse.PointsList.Add( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations[i] );
                        Instance.QueueAbilityUse( abilityUse );
                    }
                    else if ( !World.Instance.CurrentCombat.NextTurn_HasSetMovement && World.Instance.CurrentCombat.PlayerShip != null )
                    { //indicator for movement range and direction
                        // While movement is still being chosen, the attack ring is hidden and the
                        // weapons fade-in timer is reset to 0.75. The weapons ring therefore
                        // starts fresh each time the player moves on to choosing an attack.
                        World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing = 0;
                        World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing = 0;
                        World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime = 0.75f;

                        // Ring scale is the move distance divided by 800. For example, a ship that
                        // can move 1200 per turn gets a target scale of 1.5.
                        float targetScale = World.Instance.CurrentCombat.PlayerShip.CalculateDistanceCanMovePerTurn( true ) / 800f;

                        // The base multiplier is 3, or 6.3 when the player's speed setting is
                        // exactly 2.1. At 3, the scale grows by 7.5 per second of game delta, so a
                        // 0.02 s frame adds 0.15 and reaches a target of 1.5 in 10 frames. This
                        // ring only grows toward its target and never shrinks.
                        float simSpeedMult = 3;
                        if ( World.Instance.SimulationSpeedSetByPlayer == 2.1f )
                            simSpeedMult *= 2.1f;

                        World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing += Instance.GameDeltaTime * 2.5f * simSpeedMult;
                        if ( World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing > targetScale )
                            World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing = targetScale;

                        // Alpha starts from a floor of 0.3 and rises by 1.2 per second at the base
                        // multiplier, capped at 1. A ring reset to 0 therefore appears at 0.3
                        // straight away rather than fading in from nothing.
                        if ( World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing < 0.3f )
                            World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing = 0.3f;
                        World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing += Instance.GameDeltaTime * 0.4f * simSpeedMult;
                        if ( World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing > 1 )
                            World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing = 1;
                    }
                    else if ( World.Instance.CurrentCombat.NextTurn_HasSetMovement && World.Instance.CurrentCombat.PlayerShip != null )
                    { //indicator for weapons range
                        // Once movement is set, the movement ring is hidden and the weapons ring
                        // for the selected direct-fire weapon is animated instead.
                        World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing = 0;
                        World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing = 0;

                        if ( World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0 )
                        {
                            // The fade-in countdown speeds up as it nears zero. It starts at 0.75,
                            // where the multiplier is 1.1, and below 0.05 the multiplier is 6.
                            // Values of 0.8 or more use 1. The timer may end slightly below zero,
                            // after which this block stops running.
                            float time = World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime;
                            float speedMult = 1;
                            if ( time < 0.05f )
                                speedMult = 6;
                            else if ( time < 0.1f )
                                speedMult = 5;
                            else if ( time < 0.2f )
                                speedMult = 4;
                            else if ( time < 0.3f )
                                speedMult = 3f;
                            else if ( time < 0.4f )
                                speedMult = 2f;
                            else if ( time < 0.5f )
                                speedMult = 1.5f;
                            else if ( time < 0.6f )
                                speedMult = 1.3f;
                            else if ( time < 0.7f )
                                speedMult = 1.2f;
                            else if ( time < 0.8f )
                                speedMult = 1.1f;
                            World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime -= Instance.GameDeltaTime * speedMult;
                        }

                        // The weapon is picked by the home fleet's NextDirectFireWeaponIndex. If
                        // no weapon is found, the attack ring keeps its current scale and alpha.
                        ShipSystem shipSystem = World.Instance.CurrentCombat.PlayerShip.GetDirectFireWeaponByIndex( World.Instance.HomeFleet.NextDirectFireWeaponIndex );
                        if ( shipSystem != null )
                        {
                            float targetScale = shipSystem.GetAttackRange( true, true ) / 800f;

                            float simSpeedMult = 3;
                            if ( World.Instance.SimulationSpeedSetByPlayer == 2.1f )
                                simSpeedMult *= 2.1f;

                            // Unlike the movement ring, this scale moves toward its target from
                            // either side without overshooting. Switching to a shorter-range
                            // weapon therefore shrinks the ring instead of leaving it at the
                            // larger size.
                            if ( World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing < targetScale )
                            {
                                World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing += Instance.GameDeltaTime * 2.5f * simSpeedMult;
                                if ( World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing > targetScale )
                                    World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing = targetScale;
                            }
                            else if ( World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing > targetScale )
                            {
                                World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing -= Instance.GameDeltaTime * 2.5f * simSpeedMult;
                                if ( World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing < targetScale )
                                    World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing = targetScale;
                            }

                            if ( World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing < 0.3f )
                                World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing = 0.3f;
                            World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing += Instance.GameDeltaTime * 0.4f * simSpeedMult;
                            if ( World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing > 1 )
                                World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing = 1;
                        }
                    }
                }
            }
            // Both values are captured before the loops so that the loop can tell when dispatch
            // ended or a month boundary was crossed during this batch. For example, SolarMonths of
            // 4.7 gives origMonths 4.
            bool wasInDispatch = World.Instance.PlayerIsInDispatch;
            int origMonths = (int)Math.Floor( World.Instance.SolarMonths );
            World.Instance.IsCurrentlyInNonPrimarySimStep = false;
            #region do stopwatch and sim loops stuff
            SimStepTimer.Stop();
            SimStepTimer.Reset();
            SimStepTimer.Start();
            // The loop count from the world is an upper bound only. The loop also stops early when
            // dispatch ends or concludes, when the month boundary is passed, or when the stopwatch
            // cap is hit.
            for ( int simLoop = 0; simLoop < numberOfSimLoops; simLoop++ )
            {
                if ( World.DoProfilingLevel > ProfilingLevel.None )
                    World.ProfilingStopwatchSet.StartRecordingAgainstSample("simStep");

                World.Instance.GeneralPerLoopCleanupOnAllMachines();
                // Cleanup for all machines runs before the primary-only step on each pass. If the
                // primary step reports that the world was already trashed, the profiling sample
                // and the stopwatch are closed out and the method returns at once, skipping
                // per-turn handling and the campaign clock.
                bool escapedProcessBecauseTrashedAlready = World.Instance.ProcessSimStepOnPrimaryMachineOnly(simLoop);
                if ( escapedProcessBecauseTrashedAlready )
                {
                    if ( World.DoProfilingLevel > ProfilingLevel.None )
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("simStep");
                    SimStepTimer.Stop();
                    SimStepTimer.Reset();
                    return true;
                }

                // Per-turn handling runs after the primary step for the same loop index, and also
                // runs when the profiling level is None.
                World.Instance.HandlePrimarySimPerTurnStuff(simLoop);

                if ( World.DoProfilingLevel > ProfilingLevel.None )
                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("simStep");
                
                // While the player was in dispatch at the start of the batch, the loop stops as
                // soon as dispatch ends. It also stops once the must-fight contract's termination
                // check returns a conclusion.
                if ( wasInDispatch )
                {
                    if ( !World.Instance.PlayerIsInDispatch )
                    {
                        break;
                    }
                    ContractConclusionType checkDispatch = World.Instance.PlayerMustFight_Contract.DispatchCheckForTermination();
                    if ( checkDispatch != ContractConclusionType.NotConcluded )
                    {
                        // On a conclusion, completion logic runs first, then the contract is
                        // removed from its parent node's list only if it is still there, and
                        // finally the must-fight node and contract are cleared. Each of these
                        // steps reads PlayerMustFight_Contract, so clearing must come last.
                        World.Instance.PlayerMustFight_Contract.DoCompletionLogic( checkDispatch, false, false, ConsequenceType.None );
                        if ( World.Instance.PlayerMustFight_Contract.ParentNode.Contracts.Contains( World.Instance.PlayerMustFight_Contract ) )
                            World.Instance.PlayerMustFight_Contract.ParentNode.Contracts.Remove( World.Instance.PlayerMustFight_Contract );
                        World.Instance.ClearMustFightNodeAndContract( false, "(Done!)" );
                        break;
                    }
                }

                //purposely just keep looping if we are in the observer mode
                if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
                {
                    // Observer mode lets up to three month boundaries pass per frame. With
                    // origMonths 4, the loop breaks once the floor of SolarMonths reaches 7, or
                    // after 500 ms.
                    if ( origMonths < (int)Math.Floor( World.Instance.SolarMonths ) - 2 )
                    {
                        break;
                    }
                    else if ( SimStepTimer.ElapsedMilliseconds >= 500 )
                    {
                        break;
                    }
                }
                else
                {
                    // Normal play stops at the first month boundary. With origMonths 4, the loop
                    // breaks as soon as the floor reaches 5, or after 250 ms, whichever comes
                    // first.
                    if ( origMonths < (int)Math.Floor( World.Instance.SolarMonths ) )
                    {
                        break;
                    }
                    else if ( SimStepTimer.ElapsedMilliseconds >= 250 )
                    {
                        break;
                    }
                }
            }
            SimStepTimer.Stop();
            SimStepTimer.Reset();
            #endregion
            World.Instance.IsCurrentlyInNonPrimarySimStep = false;

            #region do world performance stuff
            if ( World.DoProfilingLevel > ProfilingLevel.None )
            {
                // The temporary buffer is released in finally, so it is returned even if building
                // the sample strings throws.
                ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                try
                {
                    buffer.Add( "Biggest First:\n" ).Add( World.ProfilingStopwatchSet.GetSamplesAsString( true, 1, false ) );
                    buffer.Add( "\n\nChronologically:\n" ).Add( World.ProfilingStopwatchSet.GetSamplesAsString( false, 0, true ) );
                }
                finally
                {
                    ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                }
            }
            #endregion

            #region advance game time
            // Advance campaign time+
            if(!World.Instance.IsSimulationPaused)
            {
                // Campaign time only accrues while the simulation is not paused and no window is
                // open.
                bool anyoneIsShowingConfirmWindow = false;
                if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, false, false))
                    anyoneIsShowingConfirmWindow = true;
                if (!anyoneIsShowingConfirmWindow)
                {
                    if (!ZenmevelGUIManager.Instance.GetHasOpenWindow(false, false, false))
                    {
                        // Fractional seconds build up in CampaignRealSecondPartial, and each whole
                        // second moves into both the campaign and profile counters. For example,
                        // 0.7 plus a delta of 0.5 gives 1.2, which adds one second and leaves 0.2.
                        // A delta of 2.5 adds two seconds through the while loop.
                        World.Instance.CampaignRealSecondPartial += World.Instance.GetGameDeltaTime(true);
                        while (World.Instance.CampaignRealSecondPartial >= 1.0f)
                        {
                            World.Instance.CampaignRealSecondsPlayed += 1;
                            Instance.CurrentLocalPlayerProfile.TotalGameSecondsPlayed += 1;
                            World.Instance.CampaignRealSecondPartial -= 1.0f;
                        }
                    }
                }
            }
            #endregion advance game time
        }
        #endregion

        // Reached after a normal step, and also when the game is neither running nor paused.
        return false;
    }
    #endregion

    #region handle queued ability use
    /// <summary>
    /// Runs the queued ability uses in queue order. A use whose TryExecute returns true is cleaned
    /// up and removed; a use that returns false stays queued and is tried again on a later call.
    /// The counter counts attempts, not successes. Each executing use is published in
    /// IsInAbilityDeserializationOrProcessing and cleared afterward by the inner finally. The outer
    /// finally clears it again if an exception escapes the loop.
    /// </summary>
    public void HandleQueuedAbilityUses()
    {
        try
        {
            Instance.NumberOfQueuedAbilityUsesProcessedThisStep = 0;
            for ( int i = 0; i < queuedAbilityUses.Count; i++ )
            {
                Instance.NumberOfQueuedAbilityUsesProcessedThisStep++;
                QueuedAbilityUse abilityUse = queuedAbilityUses[i];
                Instance.IsInAbilityDeserializationOrProcessing = abilityUse;
                try
                {
                    if ( abilityUse.TryExecute() )
                    {
                        // Executing a use can empty the whole queue. In that case processing stops
                        // before cleanup and RemoveAt, which would otherwise index past the end of
                        // an empty list.
                        if ( queuedAbilityUses.Count <= 0 ) break;

                        abilityUse.CleanupAfterUse();
                        queuedAbilityUses.RemoveAt( i );
                        // Decrementing i after RemoveAt keeps the index on the element that moved
                        // into the removed slot, so no use is skipped.
                        i--;
                        // On a client, the player's own executed uses that still await a server
                        // reply are kept in a second list so their wait can be timed below.
                        if ( Instance.ProcessMode == ProcessMode.MultiplayerClient &&
                                abilityUse.SendingPlayerAccountID == Instance.LocalPlayerAccount.PlayerPrimaryKeyID &&
                                abilityUse.IsWaitingOnResponseFromServer )
                        {
                            queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Add( abilityUse );
                        }
                    }
                }
                finally
                {
                    Instance.IsInAbilityDeserializationOrProcessing = null;
                }
            }
        }
        finally
        {
            Instance.IsInAbilityDeserializationOrProcessing = null;
        }

        for ( int i = 0; i < queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++ )
        {
            QueuedAbilityUse abilityUse = queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
            abilityUse.SecondsSinceSentToTheServer += Instance.GameDeltaTime;

            // A waiting use is dropped once its reply has arrived or after 60 seconds. The wait is
            // counted in game delta time, so it stretches or shrinks with the game's time flow.
            // The i-- again keeps the next element from being skipped.
            if ( !abilityUse.IsWaitingOnResponseFromServer || abilityUse.SecondsSinceSentToTheServer >= 60 )
            {
                queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt( i );
                i--;
            }
        }
    }
    #endregion

    #region new GUI stuff
    #region on gui
    // ================= On GUI
    #region on gui tooltips
    private static ZenmevelSerializationBuffer tempBuffer_IfServerThenSendStringAsChatMessageToPlayer = new ZenmevelSerializationBuffer();
    #endregion
    #endregion
    #endregion

    #region helper scopes
    /// <summary>
    /// Holds the weapon that an AutoTargetScope checks targets against.
    /// </summary>
    private sealed class WeaponScope
    {
        public ShipSystem shipSystem;
    }

    /// <summary>
    /// Carries a weapon and its range into a per-ship callback that fills the player's next-turn
    /// target list. CurrentCombat, its PlayerShip and weaponScope.shipSystem must all be non-null
    /// before TryAddAutoTarget is called.
    /// </summary>
    private sealed class AutoTargetScope
    {
        public Game.WeaponScope weaponScope;
        public int attackRange;

        /// <summary>
        /// A ship is added only if its type allows auto-targeting, it lies within attackRange, and
        /// the weapon's DPS against it is above zero. Each qualifying call appends, so calling
        /// twice for one ship lists it twice.
        /// </summary>
        public void TryAddAutoTarget( Ship Ship )
        {
            if ( Ship.Design.TypeData.NobodyEverAutoTargets ) return;
            // The approximate distance must not exceed attackRange; a ship exactly at range still
            // qualifies.
            if ( Mat.ApproxDistanceBetweenPointsFast( World.Instance.CurrentCombat.PlayerShip.WorldLocation, Ship.WorldLocation, attackRange ) > attackRange ) return;
            if ( weaponScope.shipSystem.TypeData.GetDPS( World.Instance.CurrentCombat.PlayerShip.Design, World.Instance.CurrentCombat.PlayerShip.Side,
                 World.Instance.CurrentCombat.PlayerShip.PilotType, Ship, true, true ) <= 0 ) return;

            World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Add( Ship );
        }
    }

    /// <summary>
    /// Writes comma-separated rows into the given buffer. Each row starts with a newline, so the
    /// caller writes any header first and the report does not end with a trailing newline.
    /// </summary>
    private sealed class NodeReportWriter
    {
        public ZenmevelCharacterBuffer buffer;

        /// <summary>
        /// Writes one row per node: name, owner type, then one literal impact value for each
        /// RCIBarType from Economic up to, but not including, Length.
        /// </summary>
        public void AppendRCIImpacts( MetaMapNode node )
        {
            buffer.Add( Environment.NewLine );
            buffer.Add( node.Name );
            buffer.Add( "," ).Add( node.Owner.Type.ToString() );
            for ( RCIBarType rType = RCIBarType.Economic; rType < RCIBarType.Length; rType++ )
                buffer.Add( "," ).Add( node.GetRCIImpact( rType, RCIImpact.DisplayOnly_LiteralValue ) );
        }
        /// <summary>
        /// Writes one row per event type that has a positive likelihood for the node. A node with
        /// none writes nothing.
        /// </summary>
        public void AppendEventLikelihoods( MetaMapNode node )
        {
            for ( NodeEventType nodeEventType = NodeEventType.PatritotismRises; nodeEventType < NodeEventType.Length; nodeEventType++ )
            {
                int Likelihood = nodeEventType.GetData().GetLikelihoodFor( node );
                if ( Likelihood <= 0 ) continue;
                buffer.Add( Environment.NewLine );
                buffer.Add( node.Name );
                buffer.Add( "," ).Add( node.Owner.Type.ToString() );
                buffer.Add( "," ).Add( nodeEventType.ToString() );
                buffer.Add( "," ).Add( Likelihood );
            }
        }
    }

    /// <summary>
    /// Tallies calls only. The ship or flock argument is not read, so each call adds one whatever
    /// is passed, including null.
    /// </summary>
    private sealed class RuinsEventCounter
    {
        public int shipCount;
        public int flockCount;

        public void CountShip( Ship ship )
        {
            shipCount++;
        }

        public void CountFlock( Flock flock )
        {
            flockCount++;
        }
    }

    private sealed class UpdateButtonScope
    {
        public GameImage updateImage;
        /// <summary>
        /// Marks the update image to be drawn twice and adds a tooltip with counts. Each count
        /// segment is left out when its count is zero; for example, 2 official and 0 beta updates
        /// give only the official segment. It always returns true, and opens the updater launch
        /// window only on the first unhandled left mouse down.
        /// </summary>
        public bool HandleUpdateButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = updateImage;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "UpdatesExplanation" ) + "\n\n" +
                    ( Game.Instance.OfficialUpdates.Count > 0 ? Game.Instance.OfficialUpdates.Count + " " + Language.Official + "   " : "" ) +
                    ( Game.Instance.BetaUpdates.Count > 0 ? Game.Instance.BetaUpdates.Count + " " + Language.Beta : "" ), TooltipLinePriorityType.Normal );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            UpdaterLaunchWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            return true;
        }
    }

    private sealed class DockedNodeScope
    {
        /// <summary>
        /// Groups a docked node with its Game for callbacks; it has no behavior of its own.
        /// </summary>
        public MetaMapNode dockedNode;
        public Game game;
    }

    private sealed partial class HudButtonScope
    {
        public Game.DockedNodeScope dockedNodeScope;
        /// <summary>
        /// Position of the tooltip, anchored bottom-left. It must be set before any handler runs,
        /// since every handler passes it through.
        /// </summary>
        public int tooltipX;
        public int tooltipY;
        /// <summary>
        /// Each HUD handler follows the same pattern: mark its button image to be drawn twice, add
        /// its tooltip at the stored position, and show its window only on the first unhandled left
        /// mouse down. Each returns true whether or not a click happened.
        /// </summary>
        public bool HandleLogbookButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonLogbook;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "LogbookButtonTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            LogbookWindow.Instance.Show();
            return true;
        }
        /// <summary>
        /// Adviser button: same pattern, opening AdviserWindow.
        /// </summary>
        public bool HandleAdviserButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonAdviser;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "AdviserButtonTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            AdviserWindow.Instance.Show();
            return true;
        }
        /// <summary>
        /// Federation button: same pattern, opening FederationWindow.
        /// </summary>
        public bool HandleFederationButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonFederation;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "FederationButtonTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            FederationWindow.Instance.Show();
            return true;
        }
        /// <summary>
        /// Armada management button: same pattern, opening ArmadaManagementWindow.
        /// </summary>
        public bool HandleArmadaManagementButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonArmadaManagement;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "ArmadaManagementButtonTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            ArmadaManagementWindow.Instance.Show();
            return true;
        }
        /// <summary>
        /// Racial power grid button: same pattern, opening RacialPowerGridWindow.
        /// </summary>
        public bool HandleRacialPowerGridButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonRacialPowerGrid;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "RacialPowerGridTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            RacialPowerGridWindow.Instance.Show();
            return true;
        }
        /// <summary>
        /// Race relations button: same pattern, opening RaceRelationsWindow.
        /// </summary>
        public bool HandleRaceRelationsButton( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgButtonRaceRelations;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "RaceRelationsTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
            if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) return true;
            RaceRelationsWindow.Instance.Show();
            return true;
        }
    }
    #endregion
}
