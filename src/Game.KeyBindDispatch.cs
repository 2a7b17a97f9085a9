/*
 * Turns key-bind presses into game actions. OnKeyDownFirst first filters each press: it drops
 * everything when input is disabled or core settings are missing, and it swallows most binds
 * during narrative scenes and cutscenes. It also drops gameplay-context binds unless no menu is
 * showing and the run is Running or Paused. It then updates a per-bind tap history shared through
 * the lastButtonDownFirst and nextToLastButtonDownFirst fields, and dispatches the bind through
 * one large switch that acts on Game, World and GUI singletons. Any exception is logged with the
 * bind and source instead of escaping. LogKeyDown separately records which source is holding each
 * bind and switches the control mode to match.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Steamworks;

public partial class Game
{
    /// <summary>
    /// Handles one press of a bind from the given source. Every path either returns early or runs
    /// at most one case of the dispatch switch, so a single call performs at most one action.
    /// </summary>
    public void OnKeyDownFirst(KeyBind Bind, InputSource Source)
    {
        // The whole body is guarded so that a failure in any of the many singletons touched below
        // is logged together with the bind and source, rather than propagating to the caller.
        try
        {
            // Checked before anything else, so a press while input is disabled does not even
            // update the tap history.
            if (ShouldDisableInput)
                return;

            // This check must stay ahead of every GameSettings read below, including the
            // binding-context lookup and the double-tap threshold.
            if (Instance == null || Instance.GameSettings == null)
                return; //if we've lost the core instance somehow, don't malfunction too badly

            // In narrative mode only three binds do anything. Cancel clears the current page
            // group, confirm presses the narrative OK button, and a screenshot falls through to
            // the normal path. All other binds return here.
            if (NarrativeSceneHandler.GetIsActive())
            {
                switch (Bind)
                {
                    case KeyBind.Cancel:
                        NarrativeSceneHandler.ClearAllPagesOfCurrentGroup();
                        // Stamps the same cancel time that the Cancel dispatch case sets whenever
                        // it consumes a cancel, so a narrative cancel counts as one too.
                        EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                        return;
                    case KeyBind.Ingame_ConfirmOrAction:
                        NarrativeWindow.Instance.DoOKButtonClickBehavior();
                        return;
                    case KeyBind.TakeScreenshot:
                        // This break leaves only the inner switch, so a screenshot request
                        // continues on to the cutscene and context checks below.
                        break;
                    default:
                        return; //ignore other keys while in narrative mode
                }
            }
            // Evaluated after the narrative block, so when both are active the narrative handling
            // of Cancel and confirm wins, because those cases return first.
            if (Cutscene.CurrentScene != null)
            {
                switch (Bind)
                {
                    case KeyBind.Cancel:
                        // Ending the scene and stamping the cancel time both happen before
                        // returning, so a cutscene cancel never reaches the Cancel dispatch case.
                        Cutscene.CurrentScene.End();
                        EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                        return;
                    case KeyBind.TakeScreenshot:
                        break;
                    default:
                        return; //ignore other keys while in cutscene mode
                }
            }

            //If it's not pertinent to the game...
            switch (Instance.GameSettings.Bindings.Bindings[Bind].InputContext)
            {
                // The context lookup indexes the bindings table by the bind itself. Utility and
                // menu-navigation contexts pass straight through to the dispatch.
                case InputContext.UtilityAnytime:
                case InputContext.OnKeyboardNavigableMenu:
                    break; //behave as normal for those, and don't do anything here
                default:
                    // Every other context is dropped unless a full input check is allowed, no menu
                    // is showing, and the run is Running or Paused. For example, a
                    // gameplay-context bind pressed at RunStatus.GameStart returns here.
                    if (!CanDoFullInputCheck || Instance.IsMenuShowing || (Instance.RunStatus != RunStatus.Running && Instance.RunStatus != RunStatus.Paused) )
                        return; //we should only pay attention to the heavy logic below if we're not in those cases
                    break;
            }

            // Tap detection compares each press with up to two earlier presses of the same bind.
            // Example with a 300 ms window: presses of one bind at 0, 200 and 350 ms. The second
            // press is a double tap, because 200 ≤ 300. The third sees gaps of 150 and 200, so it
            // is a triple tap, and the double flag is then cleared.
            bool doubleTap = false;
            bool tripleTap = false;
            // A different bind from the last press just restarts the history with this bind and
            // time, so neither flag can be set on this press.
            if (lastButtonDownFirstBind != Bind)
            {
                lastButtonDownFirstBind = Bind;
                lastButtonDownFirstTime = DateTime.Now;
            }
            else
            {
                // The previous time is captured before it is overwritten, because both the
                // double-tap gap and the older slot are derived from it.
                DateTime oldLastButtonDownFirstTime = lastButtonDownFirstTime;

                lastButtonDownFirstBind = Bind;
                lastButtonDownFirstTime = DateTime.Now;
                // A double tap means this press came within DoubleTapMilliseconds of the previous
                // press of the same bind. The limit is inclusive, so a gap equal to the setting
                // still counts.
                doubleTap = (DateTime.Now - oldLastButtonDownFirstTime).TotalMilliseconds <= Instance.GameSettings.DoubleTapMilliseconds;

                // The older slot is seeded on the first repeat, which is why a triple tap needs at
                // least three consecutive presses of one bind.
                if (nextToLastButtonDownFirstBind != Bind)
                {
                    nextToLastButtonDownFirstBind = Bind;
                    nextToLastButtonDownFirstTime = oldLastButtonDownFirstTime;
                }
                else
                {
                    DateTime oldNextToLastButtonDownFirstTime = nextToLastButtonDownFirstTime;

                    nextToLastButtonDownFirstBind = Bind;
                    nextToLastButtonDownFirstTime = oldLastButtonDownFirstTime;
                    // Both gaps must fall within the window. For example, gaps of 250 ms and 400
                    // ms against a 300 ms limit give a double tap but not a triple tap.
                    tripleTap = doubleTap && (oldLastButtonDownFirstTime - oldNextToLastButtonDownFirstTime).TotalMilliseconds <= Instance.GameSettings.DoubleTapMilliseconds;

                    //if we've triple tapped, then we shouldn't be double tapping as well
                    if (tripleTap)
                        doubleTap = false;
                }
            }

            // Only one case runs. Most cases guard their own preconditions, such as developer
            // mode, combat presence or run status, and simply break when those are not met.
            switch (Bind)
            {
                // The network and general debug outputs are kept mutually exclusive: turning
                // either one on forces the other off.
                case KeyBind.DebugNetwork:
                    {
                        DebugOutputOn = false;
                        NetworkOutputOn = !NetworkOutputOn;
                        break;
                    }
                case KeyBind.Debug:
                    {
                        // When debug text is present, the first press only clears it. Output is
                        // toggled only on a press made while the text is already empty.
                        if (DebugText != "")
                            DebugText = "";
                        else
                        {
                            NetworkOutputOn = false;
                            DebugOutputOn = !DebugOutputOn;
                        }
                        break;
                    }
                // Like the kerning and other developer binds below, this does nothing unless
                // developer mode is on.
                case KeyBind.ToggleHueShiftingMode:
                    if (Instance.IsDeveloperMode)
                        InHueShiftingMode = !InHueShiftingMode;
                    break;
                case KeyBind.ToggleGUI:
                    DisableGUI = !DisableGUI;
                    break;
                case KeyBind.ExportEventsSpreadsheet:
                    DoExportEventsSpreadsheet();
                    break;
                // The kerning values change by one per press, with no bounds applied here;
                // repeated presses keep counting up or down.
                case KeyBind.Debug_IncrementKerningX:
                    if (Instance.IsDeveloperMode)
                        Instance.DebugKerningX++;
                    break;
                case KeyBind.Debug_DecrementKerningX:
                    if (Instance.IsDeveloperMode)
                        Instance.DebugKerningX--;
                    break;
                case KeyBind.Debug_IncrementKerningY:
                    if (Instance.IsDeveloperMode)
                        Instance.DebugKerningY++;
                    break;
                case KeyBind.Debug_DecrementKerningY:
                    if (Instance.IsDeveloperMode)
                        Instance.DebugKerningY--;
                    break;
                // Observer mode is stored as membership of ConductType.ObserverMode in the enabled
                // conducts, so the toggle adds or removes that entry.
                case KeyBind.ToggleObserverMode:
                    if (Instance.RunStatus != RunStatus.GameStart && Instance.IsDeveloperMode && World.Instance.CurrentCombat == null)
                    {  //Not allowed in combat - would have to have a queued ability for that and such to set the status back
                        if (World.Instance.EnabledConducts.Contains(ConductType.ObserverMode))
                            World.Instance.EnabledConducts.Remove(ConductType.ObserverMode);
                        else
                            World.Instance.EnabledConducts.Add(ConductType.ObserverMode);
                        // The message reads World.Instance.ObserverMode after the change, so it
                        // reports the new state.
                        ZenmevelGUIManager.Instance.AddLocalMessage("Observer mode status now: " + World.Instance.ObserverMode, ColorMath.White);
                    }
                    break;
                // NumberOfDebuggingStepsRemaining uses any negative value to mean off and zero or
                // above to mean on. This bind sends any value of zero or more to -1, and a
                // negative value to 0, which switches it on with no steps queued.
                case KeyBind.StartStopPerFrameDebugger:
                    if (Instance.IsDeveloperMode)
                    {
                        // The test is ≥ 0 rather than > 0, so a debugger that is on but has no
                        // steps left still turns off.
                        if (Instance.NumberOfDebuggingStepsRemaining >= 0)
                            Instance.NumberOfDebuggingStepsRemaining = -1;
                        else
                        {
                            Instance.NumberOfDebuggingStepsRemaining = 0;
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
                        }
                    }
                    break;
                // From off, this switches the debugger on and grants one step at once (-1 becomes
                // 1). When it is already on, each press adds one more step, for example 1 becomes
                // 2.
                case KeyBind.NextFrameInPerFrameDebugger:
                    if (Instance.IsDeveloperMode)
                    {
                        if (Instance.NumberOfDebuggingStepsRemaining < 0)
                        {
                            Instance.NumberOfDebuggingStepsRemaining = 1;
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
                        }
                        else
                            Instance.NumberOfDebuggingStepsRemaining++;
                    }
                    break;
                // The true argument and label are passed straight to the profiler sampling call;
                // sampling is limited to developer mode.
                case KeyBind.DebugDoMemoryProfilingSample:
                    if (Instance.IsDeveloperMode)
                        ZenmevelMemoryProfiledType.DoSample("Manually Triggered Sample", true);
                    break;
                case KeyBind.TakeScreenshot:
                    {
                        // If the managed heap reported by GC.GetTotalMemory without forcing a
                        // collection exceeds 550 × 1024 × 1024 = 576,716,800 bytes, a full
                        // collection runs before the capture.
                        if (GC.GetTotalMemory(false) > 550 * 1024 * 1024)
                        {
                            GC.Collect();
                        }
                        // The Screenshots folder is created on demand under the local application
                        // data folder, so the first capture works on a fresh install.
                        string outputDir = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
                        if (!Directory.Exists(outputDir))
                            Directory.CreateDirectory(outputDir);
                        // The file name is built from a timestamp of the current time, which keeps
                        // successive captures from overwriting each other as long as their stamps
                        // differ.
                        string screenshotPath = outputDir + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(DateTime.Now) + ".png";
                        // A failed capture is caught here so the player sees a localized message
                        // and the exception is logged. The outer handler is not involved.
                        try
                        {
                            Application.CaptureScreenshot(screenshotPath);
                        }
                        catch (Exception e)
                        {
                            ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("CouldNotTakeScreenshot"), ColorMath.LightRed);
                            ZenmevelDebugging.ZenmevelDebugLog(e);
                        }
                        break;
                    }
                // This bind cycles CurrentMessageLogScale by incrementing the enum. Anything past
                // Disappears wraps back to Off.
                case KeyBind.MarkAllLocalMessagesAsNew:
                    ZenmevelGUIManager.Instance.CurrentMessageLogScale++;
                    // For example, pressing while at Disappears increments past it, and this
                    // resets the value to Off.
                    if (ZenmevelGUIManager.Instance.CurrentMessageLogScale > MessageLogScale.Disappears)
                        ZenmevelGUIManager.Instance.CurrentMessageLogScale = MessageLogScale.Off;
                    // Each mode announces itself with a localized format string. The string is
                    // filled with the human-readable description of this same bind, so the message
                    // names the key that cycles the log.
                    switch (ZenmevelGUIManager.Instance.CurrentMessageLogScale)
                    {
                        case MessageLogScale.Full:
                            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("FullMessageLog"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)), ColorMath.Gray);;
                            break;
                        case MessageLogScale.Normal:
                            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("NormalMessageLog"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)), ColorMath.Gray);
                            break;
                        case MessageLogScale.Disappears:
                            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("DisappearsMessageLog"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)), ColorMath.Gray);
                            break;
                        case MessageLogScale.Off:
                            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("OffMessageLog"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)), ColorMath.Gray);
                            break;
                    }
                    break;
                // Language is reinitialized with "en" whatever language was active. The scenario
                // and ship type text are then reloaded.
                case KeyBind.DebugReloadLanguageFiles:
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("ReloadingLangaugeFiles"), ColorMath.Gold);
                    Language.Initialize("en");
                    ScenarioTypeData.ReloadText();
                    ShipTypeData.ReloadText();
                    break;
                // Chat opens only when it is not already showing and no other textbox holds focus.
                // Its own input box being active also counts as free, so a key typed into another
                // textbox does not pop chat open.
                case KeyBind.OpenChatPopup_UKB3:
                    if (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame &&
                        (ZenmevelGUIManager.Instance.ActiveTextbox == null || ZenmevelGUIManager.Instance.ActiveTextbox == ChatPopup.Instance.txtInput))
                        ChatPopup.Instance.Show();
                    break;

                // Nothing in this case moves the viewport itself. The bind only goes to a window
                // that takes keyboard input, or otherwise to the first visible window that accepts
                // it. At GameStart the bind is dropped once no keyboard-taking window exists.
                case KeyBind.Ingame_MoveViewportLeft:
                case KeyBind.Ingame_MoveViewportRight:
                case KeyBind.Ingame_MoveViewportDown:
                case KeyBind.Ingame_MoveViewportUp:
                    if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
                    {  //If we have a textbox active, just hand the input off to it, it can do what it wants with it
                        ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(Bind);
                        break;
                    }	//Otherwise, don't bother messing with the screen, it'll only mess up the gamepad o.o

                    if (RunStatus == RunStatus.GameStart)
                        break;
                    else
                    {
                        //we don't know if some oddball window wants to do something here...
                        bool someWindowHandledNavigation = false;
                        // Windows are offered the bind in AllWindows order. The first visible
                        // window whose handler returns true consumes it, and hidden windows are
                        // skipped without being asked.
                        for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
                        {
                            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
                            if (!window.ShouldBeDrawnNextGUIFrame)
                                continue;
                            else if (window.HandleKeyboardNavigation(Bind))
                            {
                                someWindowHandledNavigation = true;
                                break;
                            }
                        }

                        if (someWindowHandledNavigation)
                            break; //we should stop now, as a window handled things
                    }
                    break;
                // Six non-simulation effect collections are emptied at once. Only visual and
                // logging collections are touched, not simulated state.
                case KeyBind.DebugClearGraphicalEffects:
                    Instance.NonSimDebris.Clear();
                    Instance.NonSimEffectsBackground.Clear();
                    Instance.NonSimEffectsPreCentral.Clear();
                    Instance.NonSimEffectsPreForeground.Clear();
                    Instance.NonSimFloatingTexts.Clear();
                    Instance.NonSimPointsLoggedRecently.Clear();
                    break;
                // Particle patterns are reread from disk before bullet patterns, after the
                // localized reload notice is shown.
                case KeyBind.DebugReloadParticlePatterns:
                    ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("ReloadingParticlesAndBullets"), ColorMath.Gold);
                    ParticlePatternData.ReadAllExternalConfigurationDataFromDisk();
                    BulletPatternData.ReadAllExternalConfigurationDataFromDisk();
                    break;
                // Toggles the developer window according to whether it is due to be drawn next GUI
                // frame.
                case KeyBind.OpenDebugMenu:
                    if (Instance.IsDeveloperMode)
                    {
                        if (DeveloperHijinksWindow.Instance.ShouldBeDrawnNextGUIFrame)
                            DeveloperHijinksWindow.Instance.Close();
                        else
                            DeveloperHijinksWindow.Instance.Show();
                    }
                    break;
                // Pause, fast-forward and combat speed binds delegate straight to Game helpers.
                // Apart from the context check above, no gating is applied here.
                case KeyBind.Pause_UKB3:
                    Instance.DoPauseButtonLogic();
                    break;
                case KeyBind.FastForward_SolarMap_UKB1:
                    Instance.DoFastForwardButtonLogic_SolarMap(true);
                    break;
                case KeyBind.SuperFastForward_SolarMap_UKB1:
                    Instance.DoSuperFastForwardButtonLogic_SolarMap(true);
                    break;
                case KeyBind.IncreaseSpeed_Combat_UKB2:
                    Instance.DoCombatSpeedIncrement();
                    break;
                case KeyBind.DecreaseSpeed_Combat_UKB2:
                    Instance.DoCombatSpeedDecrement();
                    break;
                // Attack-mode binds act only in non-simulation combat and once no turn-action
                // display time remains. The first press confirms movement if needed and selects
                // Autofire. A second press, once Autofire is chosen and movement is set, confirms
                // the attack. Example: movement unset and mode HoldFire; the first press sets
                // movement and Autofire, and the second sets HasSetAttack.
                case KeyBind.PlayerAttackMode_Autofire_Combat_UKB1:
                    if (World.Instance.GetIsInNonSimulationCombat() && World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                    {
                        if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.Autofire || !World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                        { //with keyboard/mouse, double tap goes to the next step instead, to cut down on tapping with mouse
                            if (!World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                            {
                                World.Instance.CurrentCombat.NextTurn_HasSetMovement = true;
                            }

                            World.Instance.CurrentCombat.NextTurn_PlayerAttackMode = PlayerAttackMode.Autofire;
                        }
                        else
                            World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                    }
                    break;
                // Same two-step flow as Autofire, except that the confirming press only sets
                // HasSetAttack when at least one target is selected. With an empty target list the
                // second press does nothing.
                case KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1:
                    if (World.Instance.GetIsInNonSimulationCombat() && World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                    {
                        if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.SelectedTargets || !World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                        { //with keyboard/mouse, double tap goes to the next step instead, to cut down on tapping with mouse
                            if (!World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                            {
                                World.Instance.CurrentCombat.NextTurn_HasSetMovement = true;
                            }

                            World.Instance.CurrentCombat.NextTurn_PlayerAttackMode = PlayerAttackMode.SelectedTargets;
                        }
                        else if (World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Count > 0)
                            World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                    }
                    break;
                // TargetPoint never confirms the attack from this bind. Repeated presses only
                // confirm movement and reassert the mode.
                case KeyBind.PlayerAttackMode_TargetPoint_Combat_UKB1:
                    if (World.Instance.GetIsInNonSimulationCombat() && World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                    {
                        if (!World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                        {
                            World.Instance.CurrentCombat.NextTurn_HasSetMovement = true;
                        }

                        World.Instance.CurrentCombat.NextTurn_PlayerAttackMode = PlayerAttackMode.TargetPoint;
                    }
                    break;
                // Skip steps through the turn one stage per press. Movement unset: confirm
                // movement. Movement set and mode not HoldFire: switch to HoldFire. Already
                // HoldFire: confirm the attack. From a fresh turn, three presses end with the
                // attack confirmed.
                case KeyBind.SkipMovementOrAttack_Combat:
                    if (World.Instance.GetIsInNonSimulationCombat())
                    {

                        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                        {
                            if (World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                            {
                                if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.HoldFire)
                                    World.Instance.CurrentCombat.NextTurn_PlayerAttackMode = PlayerAttackMode.HoldFire;
                                else
                                    World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                            }
                            else
                            {
                                World.Instance.CurrentCombat.NextTurn_HasSetMovement = true;
                            }
                        }
                    }
                    break;
                // Clearing targets applies only after movement is set with SelectedTargets chosen,
                // and only once no turn-action display time remains.
                case KeyBind.SelectedTargets_ClearAll_Combat:
                    if (World.Instance.GetIsInNonSimulationCombat()
                        && World.Instance.CurrentCombat.NextTurn_HasSetMovement
                        && World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.SelectedTargets)
                    {
                        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                        {
                            World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Clear();
                        }
                    }
                    break;
                // Rebuilds the target list from the weapon in the HomeFleet's next direct-fire
                // slot. If that slot holds no weapon, the existing list is left untouched.
                case KeyBind.SelectedTargets_SelectAllInRange_Combat:
                    if (World.Instance.GetIsInNonSimulationCombat()
                        && World.Instance.CurrentCombat.NextTurn_HasSetMovement
                        && World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.SelectedTargets)
                    {
                        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0)
                        {
                            ShipSystem shipSystem = World.Instance.CurrentCombat.PlayerShip.GetDirectFireWeaponByIndex(World.Instance.HomeFleet.NextDirectFireWeaponIndex);
                            if (shipSystem != null)
                            {
                                float attackRange = shipSystem.GetAttackRange(true, true);
                                // The list is cleared before the scan, so the result holds exactly
                                // the hostile ships that pass the distance test, replacing any
                                // manual picks.
                                World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Clear();
                                World.Instance.CurrentCombat.PlayerShip.Side.DoForShipsIAmHostileTowards(delegate (Ship Other)
                                {
                                    // The distance test receives the weapon range and double that
                                    // range; for example, a range of 100 passes 100 and 200.
                                    if (World.Instance.CurrentCombat.PlayerShip.IsWithinTurnAdjustedDistance(Other.WorldLocation, attackRange, attackRange * 2f, true))
                                    {
                                        World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Add(Other);
                                    }
                                });
                            }
                        }
                    }
                    break;
                // Planet overlays toggle only after game start and outside combat.
                case KeyBind.SolarMap_TogglePlanetOverlays:
                    if (Instance.RunStatus != RunStatus.GameStart && World.Instance.CurrentCombat == null)
                    {
                        Instance.DisplayingExtraSolarMapData = !Instance.DisplayingExtraSolarMapData;
                    }
                    break;
                // The sidebar toggles between AdvancedNodeDetails and None. Any other overlay that
                // is currently shown is replaced by AdvancedNodeDetails.
                case KeyBind.SolarMap_TogglePlanetSidebar:
                    if (Instance.RunStatus != RunStatus.GameStart && World.Instance.CurrentCombat == null)
                    {
                        if (World.Instance.CurrentOverlay == OverlayType.AdvancedNodeDetails)
                            World.Instance.CurrentOverlay = OverlayType.None;
                        else
                            World.Instance.CurrentOverlay = OverlayType.AdvancedNodeDetails;
                    }
                    break;
                // Minimap size cycles Small, Medium, Large, then back to Small. Settings are saved
                // after every press, even when the current value is none of the three and stays
                // unchanged.
                case KeyBind.ToggleMinimapSize:
                    switch (Instance.GameSettings.MinimapSize)
                    {
                        case MinimapSize.Small:
                            Instance.GameSettings.MinimapSize = MinimapSize.Medium;
                            break;
                        case MinimapSize.Medium:
                            Instance.GameSettings.MinimapSize = MinimapSize.Large;
                            break;
                        case MinimapSize.Large:
                            Instance.GameSettings.MinimapSize = MinimapSize.Small;
                            break;
                    }
                    Instance.GameSettings.SaveToDisk();
                    break;
                // The mode alternates between Normal and ColorByTeams and is saved to disk right
                // away.
                case KeyBind.ToggleMinimapMode:
                    switch (Instance.GameSettings.MinimapMode)
                    {
                        case MinimapMode.Normal:
                            Instance.GameSettings.MinimapMode = MinimapMode.ColorByTeams;
                            break;
                        case MinimapMode.ColorByTeams:
                            Instance.GameSettings.MinimapMode = MinimapMode.Normal;
                            break;
                    }
                    Instance.GameSettings.SaveToDisk();
                    break;
                // The detailed stats window opens only while a combat exists and the run has
                // passed game start.
                case KeyBind.ShowShipDetailedStats:
                    if ( Instance.RunStatus != RunStatus.GameStart && World.Instance.CurrentCombat != null )
                    {
                        ShipTypeDetailsWindow.Instance.Show();
                    }
                    break;
                // Confirm follows the same priority chain as navigation: first a window taking
                // keyboard input, then the first visible window that accepts it.
                case KeyBind.Ingame_ConfirmOrAction:
                    if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
                    {  //If we have a textbox active, just hand the control input off to it instead of doing whatever control things below, it'll handle it
                        ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction);
                        break;
                    }

                    // Declared in this switch section but shared with the Cancel section below,
                    // because all sections of one switch statement share a single scope.
                    bool someWindowHandledIt = false;
                    for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
                    {
                        AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
                        if (!window.ShouldBeDrawnNextGUIFrame)
                            continue;
                        else if (window.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction))
                        {
                            someWindowHandledIt = true;
                            break;
                        }
                    }

                    if (someWindowHandledIt)
                        break; //we should stop now, as a window handled things

                    //otherwise, pass through - the window presumably didn't want the input...
                    if (Instance.RunStatus != RunStatus.GameStart)
                        Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)KeyBind.Ingame_ConfirmOrAction] = Source;
                    break;
                // Cancel is ignored within 200 ms of a window opening. Example: a window opened at
                // .100 s; a cancel at .250 s is ignored because .050 ≤ .100, while one at .350 s
                // proceeds.
                case KeyBind.Cancel:
                    {
                        //this very-short-term time chunk is here as a safety latch, just to make sure we don't open and close one window at the same instant
                        if (DateTime.Now.AddMilliseconds(-200) <= LastTimeWindowOpened)
                            break;

                        //first, see if any windows are active that WANT it
                        AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.GetWindowThatIsTakingKeyboardInput();
                        // When a keyboard-taking window exists but declines Cancel, the
                        // visible-window loop is skipped and control drops straight to the
                        // game-level handling below.
                        if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
                        {  //If we have a textbox active, just hand the input off to it, it can do what it wants with it
                            if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(Bind))
                            {
                                EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                                break;
                            }
                        }
                        else
                        {
                            // The shared flag is reassigned before use. Visible windows are
                            // offered Cancel in AllWindows order, and a consuming window stamps
                            // the cancel time.
                            someWindowHandledIt = false;
                            for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
                            {
                                AbstractZenmevelWindow overlayWindow = ZenmevelGUIManager.Instance.AllWindows[i];
                                if (!overlayWindow.ShouldBeDrawnNextGUIFrame)
                                    continue;
                                else if (overlayWindow.HandleKeyboardNavigation(
                                    Instance.RunStatus == RunStatus.GameStart ? 
                                    KeyBind.Cancel : KeyBind.Cancel ) )
                                {
                                    someWindowHandledIt = true;
                                    EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                                    break;
                                }
                            }

                            if (someWindowHandledIt)
                                break; //we should stop now, as a window handled things
                        }
                        //otherwise, pass through - the window presumably didn't want the input...
                        if (Instance.RunStatus != RunStatus.GameStart)
                        {
                            if (World.Instance.CurrentCombat != null
                                && World.Instance.CurrentCombat.GetCombatConclusion() != ContractConclusionType.NotConcluded )
                            { //queue the end combat query
                                QueuedAbilityUse query = QueuedAbilityUse.Create(AbilityType.EndCombat);
                                // For example, a CurrentTurn of 0 or 1 sets RelatedBool to true,
                                // while turn 2 or later sets it to false.
                                query.RelatedBool = World.Instance.CurrentCombat.CurrentTurn <= 1;  //if it's pressing start combat, treat it accordingly
                                Instance.QueueAbilityUse(query);
                                EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                            }
                            else if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                            {
                                // Undoing movement also zeroes the movement ring scale and alpha,
                                // so the ring restarts from nothing when movement is next
                                // confirmed.
                                World.Instance.CurrentCombat.NextTurn_HasSetMovement = false;
                                World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing = 0;
                                World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing = 0;
                                EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                            }
                            else if (World.Instance.CurrentCombat != null && !World.Instance.CurrentCombat.NextTurn_HasSetMovement 
                                && World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count > 0)
                            {
                                // Waypoints are removed newest first. With three points, three
                                // cancels empty the list and a fourth does nothing here.
                                World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.RemoveAt( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count - 1 );
                                EscapeMenu.Instance.LastTimeAWindowCanceled = DateTime.Now;
                            }
                        }
                        break;
                    }
                // Uses the same 200 ms latch as Cancel. The escape menu then opens only when no
                // window is open and, in combat, none of the states that Cancel would undo is
                // present.
                case KeyBind.OpenMenu:
                    {
                        //this very-short-term time chunk is here as a safety latch, just to make sure we don't open and close one window at the same instant
                        if (DateTime.Now.AddMilliseconds(-200) <= LastTimeWindowOpened)
                            break;

                        //if there is a window open, let it be closed first
                        if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true))
                            break;

                        // At GameStart this bind never shows the escape menu.
                        if (Instance.RunStatus != RunStatus.GameStart)
                        {
                            if (World.Instance.CurrentCombat != null
                                && World.Instance.CurrentCombat.GetCombatConclusion() != ContractConclusionType.NotConcluded)
                            { //Do nothing if the combat is over
                                break;
                            }
                            else if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.NextTurn_HasSetMovement)
                            { //Or if we've set movement
                                break;
                            }
                            else if (World.Instance.CurrentCombat != null && !World.Instance.CurrentCombat.NextTurn_HasSetMovement
                                && World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count > 0)
                            { //Or if there are multiple points set and not confirmed
                                break;
                            }
                            else
                            { //Otherwise this is p much the only place that works
                                // Reached outside combat, or in an ongoing combat with no
                                // confirmed movement and no pending waypoints.
                                EscapeMenu.Instance.Show();
                            }
                        }
                        break;
                    }
                // Nine ability binds map in order to slot indexes 0 to 8. Slots 0 to 2 stay usable
                // in more situations than slots 3 and above.
                case KeyBind.UseSpecialAbility1_UKB1:
                case KeyBind.UseSpecialAbility2_UKB1:
                case KeyBind.UseSpecialAbility3_UKB1:
                case KeyBind.UseSpecialAbility4_UKB1:
                case KeyBind.UseSpecialAbility5_UKB1:
                case KeyBind.UseSpecialAbility6_UKB1:
                case KeyBind.UseSpecialAbility7:
                case KeyBind.UseSpecialAbility8_UKB1:
                case KeyBind.UseSpecialAbility9_UKB1:
                    {
                        // Outside combat, ability binds do nothing.
                        if (World.Instance.CurrentCombat == null)
                            break;
                        int theNumber = 0;
                        switch (Bind)
                        {
                            case KeyBind.UseSpecialAbility1_UKB1:
                                theNumber = 0;
                                break;
                            case KeyBind.UseSpecialAbility2_UKB1:
                                theNumber = 1;
                                break;
                            case KeyBind.UseSpecialAbility3_UKB1:
                                theNumber = 2;
                                break;
                            case KeyBind.UseSpecialAbility4_UKB1:
                                theNumber = 3;
                                break;
                            case KeyBind.UseSpecialAbility5_UKB1:
                                theNumber = 4;
                                break;
                            case KeyBind.UseSpecialAbility6_UKB1:
                                theNumber = 5;
                                break;
                            case KeyBind.UseSpecialAbility7:
                                theNumber = 6;
                                break;
                            case KeyBind.UseSpecialAbility8_UKB1:
                                theNumber = 7;
                                break;
                            case KeyBind.UseSpecialAbility9_UKB1:
                                theNumber = 8;
                                break;
                        }

                        // Slots 3 and above are refused once movement is confirmed and no
                        // turn-action display time remains. Example: the fifth ability bind maps
                        // to 4, which is ≥ 3, so it is blocked in that state.
                        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0
                            && World.Instance.CurrentCombat.NextTurn_HasSetMovement && theNumber >= 3)
                            break;

                        // Special abilities count as disabled if the game mechanic is off or the
                        // combat's scenario disables them. Either one blocks slots 3 and above.
                        bool enabled = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled();
                        if ( World.Instance.CurrentCombat.Scenario.GetData().DisablesSpecialAbilities )
                            enabled = false;
                        if ( !enabled && theNumber >= 3 )
                            break;

                        // A null result means the ship has nothing in that ability slot, so the
                        // press is ignored.
                        ShipSystem sys = World.Instance.CurrentCombat.PlayerShip.GetNthSpecialAbility(theNumber);
                        if (sys == null)
                            break;

                        // The queued index is normally the system's position in Systems. For
                        // player-directed weapons it is replaced by the index among direct-fire
                        // weapons.
                        int sysNumber = World.Instance.CurrentCombat.PlayerShip.Systems.IndexOf(sys);
                        AbilityType type = AbilityType.None;
                        switch (sys.TypeData.Category)
                        {
                            case ShipSystemCategory.Weapon:
                                type = AbilityType.AuthorizeWeaponToFire;
                                break;
                            case ShipSystemCategory.DirectUseSystem:
                                type = AbilityType.UseDirectUseSystem;
                                break;
                            case ShipSystemCategory.PlayerDirectedWeapon:
                                type = AbilityType.SwitchPlayerDirectedWeapon;
                                sysNumber = World.Instance.CurrentCombat.PlayerShip.GetIndexOfDirectFireWeapon(sys);
                                break;
                            case ShipSystemCategory.DroneBay:
                                type = AbilityType.DeployDrone;
                                break;
                        }
                        // Categories other than the four mapped above produce no ability, so
                        // nothing is queued.
                        if (type == AbilityType.None)
                            break;

                        QueuedAbilityUse queuedAbility = QueuedAbilityUse.Create(type);
                        // The chosen system index travels to the queued ability in OriginPoint.X.
                        queuedAbility.OriginPoint.X = sysNumber;
                        Instance.QueueAbilityUse(queuedAbility);
                        break;
                    }
                  case KeyBind.IncreaseWeaponSystemPower:
                  case KeyBind.DecreaseWeaponSystemPower:
                  case KeyBind.IncreaseShieldPower:
                  case KeyBind.DecreaseShieldPower:
                  case KeyBind.IncreaseEnginePower:
                  case KeyBind.DecreaseEnginePower:
                    // Power binds need a started run, an active combat, a home fleet and the
                    // power-management mechanic enabled.
                    if (Instance.RunStatus != RunStatus.GameStart && World.Instance.CurrentCombat != null && World.Instance.HomeFleet != null && 
                        GameMechanicType.FlagshipPowerManagement.GetData().GetIsEnabled())
                    {
                        // The three next-turn levels share a 12-point budget, and these handlers
                        // never raise a level past 8 or lower one below 1. Example: 4, 4 and 4
                        // leave 0 spare, so raising weapons takes a point from shields, giving
                        // weapons 5 and shields 3.
                        int remainingPoints = 12 -
                          World.Instance.HomeFleet.NextPowerLevel_Weapons - 
                          World.Instance.HomeFleet.NextPowerLevel_Shields - 
                          World.Instance.HomeFleet.NextPowerLevel_Engines;
                        switch (Bind)
                        {
                          case KeyBind.IncreaseWeaponSystemPower:
                            // With no spare points, weapons borrow first from shields and then
                            // from engines, never taking a donor below 1. If neither can give, or
                            // weapons are already at 8, the Buzz sound plays.
                            if (World.Instance.HomeFleet.NextPowerLevel_Weapons < 8)
                            {
                                if (remainingPoints > 0)
                                    World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                                else if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Shields--;
                                    World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                                }
                                else if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Engines--;
                                    World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                                }
                                else
                                    Instance.PlaySound("Buzz", SoundType.Interface);
                            }
                            else
                              Instance.PlaySound("Buzz", SoundType.Interface);
                            break;
                          case KeyBind.DecreaseWeaponSystemPower:
                            // Lowering a level only frees a point into the spare pool; the freed
                            // point is not given to another system.
                            if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                              World.Instance.HomeFleet.NextPowerLevel_Weapons--;
                            break;
                          case KeyBind.IncreaseShieldPower:
                            // Shields borrow first from weapons and then from engines, under the
                            // same floor of 1 and cap of 8.
                            if (World.Instance.HomeFleet.NextPowerLevel_Shields < 8)
                            {
                                if (remainingPoints > 0)
                                    World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                                else if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Weapons--;
                                    World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                                }
                                else if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Engines--;
                                    World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                                }
                                else
                                    Instance.PlaySound("Buzz", SoundType.Interface);
                            }
                            else
                              Instance.PlaySound("Buzz", SoundType.Interface);
                            break;
                          case KeyBind.DecreaseShieldPower:
                            if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                              World.Instance.HomeFleet.NextPowerLevel_Shields--;
                            break;
                          case KeyBind.IncreaseEnginePower:
                            // Engines borrow first from weapons and then from shields, under the
                            // same floor of 1 and cap of 8.
                            if (World.Instance.HomeFleet.NextPowerLevel_Engines < 8)
                            {
                                if (remainingPoints > 0)
                                    World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                                else if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Weapons--;
                                    World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                                }
                                else if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                                {
                                    World.Instance.HomeFleet.NextPowerLevel_Shields--;
                                    World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                                }
                                else
                                    Instance.PlaySound("Buzz", SoundType.Interface);
                            }
                            else
                              Instance.PlaySound("Buzz", SoundType.Interface);
                            break;
                          case KeyBind.DecreaseEnginePower:
                            if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                              World.Instance.HomeFleet.NextPowerLevel_Engines--;
                            break;
                        }
                    }
                    break;
                // The direct-fire slot index wraps over exactly three slots, 0 to 2: moving left
                // from 0 gives 2.
                case KeyBind.CycleWeaponLeft_UKB1:
                    if (World.Instance.CurrentCombat == null)
                        break;
                    World.Instance.HomeFleet.NextDirectFireWeaponIndex--;
                    if (World.Instance.HomeFleet.NextDirectFireWeaponIndex < 0)
                        World.Instance.HomeFleet.NextDirectFireWeaponIndex = 2;
                    break;
                // Moving right from 2 wraps to 0.
                case KeyBind.CycleWeaponRight_UKB1:
                    if (World.Instance.CurrentCombat == null)
                        break;
                    World.Instance.HomeFleet.NextDirectFireWeaponIndex++;
                    if (World.Instance.HomeFleet.NextDirectFireWeaponIndex > 2)
                        World.Instance.HomeFleet.NextDirectFireWeaponIndex = 0;
                    break;
            }
        }
        catch (Exception e)
        {
            // Errors from any stage are logged with the bind, the source and the exception text,
            // and the press is then abandoned.
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Bind:" + Bind + " Source:" + Source + " \n" + e.ToString(), Verbosity.Displayed);
        }
    }

    /// <summary>
    /// Records which source is holding a bind. Presses are ignored while input is disabled or a
    /// cutscene or narrative is active.
    /// </summary>
    public void LogKeyDown(KeyBind Bind, InputSource Source, float PositiveMagnitude)
    {
        if (ShouldDisableInput)
            return; //don't accept keys if we have graphics turned off.

        if (Instance.GetIsCutsceneOrNarrativeActive())
            return;

        // The control mode follows the device of the latest press. Sources other than keyboard or
        // gamepad leave the mode as it is.
        if (Source == InputSource.Keyboard)
            Instance.GameSettings.CurrentControlMode = ControlMode.KeyboardAction;
        else if (Source == InputSource.Gamepad)
            Instance.GameSettings.CurrentControlMode = ControlMode.GamepadAction;

        // ActiveKeyBinds is indexed by the bind's integer value and stores the source that pressed
        // it.
        ActiveKeyBinds[(int)Bind] = Source;
    }
}
