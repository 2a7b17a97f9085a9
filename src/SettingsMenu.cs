/*
 * A single settings window builds four tabs of controls once. Each time it is shown it loads them
 * from Game.Instance.GameSettings, and it writes them back only when Save is pressed. SubclassInit
 * creates every control and files each tab's controls in tabSpecificControls through
 * StartAddingControlsToTab and AddControlToCurrentTab; SwitchToTab then hides all filed controls
 * and shows only those of the chosen tab. SubclassPreShow copies the stored settings into the
 * controls, records the starting volumes and resets the view to the Game tab. The volume sliders
 * are the one exception to deferred saving: they write straight into the live settings, and
 * Cancel, the cancel key and the controls button restore the recorded volumes. Save checks the
 * window size, copies every control into the settings, saves to disk, applies the resolution and
 * vsync, and makes the saved volumes the new revert point.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Fills in the Subclass hooks of AbstractZenmevelWindow; the constructor is private, so Instance
/// is the only window of this type.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Created eagerly as the single instance of the window.
    /// </summary>
    public static SettingsMenu Instance = new SettingsMenu();

    /// <summary>
    /// The tab SubclassPreShow returns to every time the window opens, whatever tab was last
    /// viewed.
    /// </summary>
    private const SettingsWindowTab DEFAULT_TAB = SettingsWindowTab.Game;
    /// <summary>
    /// The tab whose controls are visible and whose button is highlighted; only SwitchToTab changes
    /// it.
    /// </summary>
    private SettingsWindowTab currentTab = SettingsWindowTab.Game;
    /// <summary>
    /// One button per tab, indexed by the enum's int value; SettingsWindowTab.Length (4) sizes the
    /// array, so the valid indexes are 0 to 3.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];
    /// <summary>
    /// The controls of each tab, filled during SubclassInit. Tab switches only hide and show
    /// controls listed here, so anything added without AddControlToCurrentTab stays visible on
    /// every tab.
    /// </summary>
    private Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls =
        new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();

    /// <summary>
    /// Build-time cursor: the tab under which AddControlToCurrentTab files controls.
    /// StartAddingControlsToTab sets it, and nothing reads it after SubclassInit.
    /// </summary>
    private SettingsWindowTab tabCurrentlyAddingControlsTo = DEFAULT_TAB;

    #region Settings for the various things on this UI
    #region Game Settings Tab
    private ZenmevelTextbox gameDataDirectoryTextbox = null;
    /// <summary>
    /// Game tab toggles; each one is loaded from GameSettings in SubclassPreShow and copied back
    /// only in Save.
    /// </summary>
    private ZenmevelToggle automaticallyCheckForUpdatesOnGameStartToggle = null;
    private ZenmevelToggle DarkenChatterScrollToggle, ShowRedGlowOnAllEnemiesToggle;
    private ZenmevelToggle chkShowBattlePopups = null;
    private ZenmevelToggle chkShowDetailedAttitudeEntries = null;
    private ZenmevelToggle chkShowDetailedInfluenceEntries = null;
    private ZenmevelToggle chkSuppressMinorNotificationsOnSidebar = null;
    private ZenmevelToggle chkShowRCIValuesOnAllPlanetOverlays = null;
    private ZenmevelToggle chkShowPlanetNames = null;
    #endregion

    #region Graphics Settings Tab
    /// <summary>
    /// Graphics tab controls; the window size textboxes accept integers only, and their ranges are
    /// checked in Save.
    /// </summary>
    private ZenmevelToggle useGameWindowSizeToggle = null;
    private ZenmevelTextbox gameWindowWidthTextbox = null;
    private ZenmevelTextbox gameWindowHeightTextbox = null;
    private ZenmevelToggle isFullscreenToggle = null;
    /// <summary>
    /// Its items are set from ScreenResolutionData.List each time the window is shown; its
    /// selection callback stores the pick in currentlySelectedFullscreenResolutionData.
    /// </summary>
    private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown = null;
    /// <summary>
    /// Its values are the whole numbers 0 to 299 built in SubclassInit; the selected one is saved
    /// as the preferred fullscreen refresh rate.
    /// </summary>
    private ZenmevelHorizontalSlider<int> fullscreenRefreshSlider = null;
    private ZenmevelToggle useVSyncToggle = null;
    /// <summary>
    /// Public, unlike the other controls; its values run from 0 to 1 in 21 steps of 0.05.
    /// </summary>
    public ZenmevelHorizontalSlider<float> CombatBackgroundBrightnessSlider;
    private ZenmevelToggle DisableContrailsToggle = null;
    private ZenmevelToggle disableAdditiveBlendingToggle = null;
    private ZenmevelToggle disableExplosionsToggle = null;
    private ZenmevelToggle destroyMaterialsBetweenFramesToggle = null;
    private ZenmevelToggle destroySpriteObjectsBetweenFramesToggle = null;
    private ZenmevelToggle showFPSInChatLogToggle = null;
    #endregion

    #region Audio Settings Tab
    /// <summary>
    /// Each of the four volume sliders pushes its change into the live settings through
    /// TemporarilyChangeRealVolume, before any Save.
    /// </summary>
    private ZenmevelHorizontalSlider<int> musicVolumeSlider = null;
    private ZenmevelHorizontalSlider<int> ambientTrackVolumeSlider = null;
    private ZenmevelHorizontalSlider<int> voiceTrackVolumeSlider = null;
    private ZenmevelHorizontalSlider<int> soundVolumeSlider = null;

    /// <summary>
    /// These toggles have no callback; they only take effect when Save copies them into the
    /// settings.
    /// </summary>
    private ZenmevelToggle disableMusicToggle = null;
    private ZenmevelToggle disableSoundToggle = null;
    private ZenmevelToggle disableVoiceToggle = null;

    /// <summary>
    /// Volumes in effect when the window was last shown or Save last ran. Cancel and the cancel key
    /// restore them, because the sliders change the live settings before anything is saved.
    /// </summary>
    private int StartingSoundVolume = 0;
    private int StartingMusicVolume = 0;
    private int StartingAmbientTrackVolume = 0;
    private int StartingVoiceTrackVolume = 0;
    #endregion

    #region Extra Settings Tab
    /// <summary>
    /// Extras tab toggles for edge panning and zoom centering, loaded and saved like the Game tab
    /// toggles.
    /// </summary>
    private ZenmevelToggle chkAllowEdgePanningInMetaMap = null;
    private ZenmevelToggle chkAllowEdgePanningInFullscreenMode = null;
    private ZenmevelToggle chkMouseZoomInCenterOnCursor = null;
    private ZenmevelToggle chkKeyboardZoomInCenterOnCursor = null;
    #endregion

    //we save a reference to the ScreenResolutionData here instead of generating one on the fly when people hit Save,
    //because it can be a pain to hit the exact entry that we got out of the ScreenResolutionData list
    private ScreenResolutionData currentlySelectedFullscreenResolutionData = null;

    #endregion

    /// <summary>
    /// The flags keep the window from being dragged, hide the game HUD while it is open and turn
    /// off the base window's keyboard navigation.
    /// </summary>
    private SettingsMenu()
    {
        AllowsDragging = false;
        SuppressesGameHUD = true;
        AllowsKeyboardNavigation = false;
    }

    /// <summary>
    /// Nothing to reset for a new game, since SubclassPreShow reloads every control from
    /// GameSettings.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Moves the highlight from the old tab button to the new one, hides every filed control and
    /// then shows only the new tab's. IsForPreShow forces this even when NewTab is already current.
    /// When the window opens, currentTab can already equal DEFAULT_TAB, and without the flag the
    /// whole block would be skipped.
    /// </summary>
    private void SwitchToTab(SettingsWindowTab NewTab, bool IsForPreShow)
    {
        if (currentTab != NewTab || IsForPreShow)
        {   //if we aren't switching, and it isnt a preshow, then there's nothing to do, bail out
            // The outgoing button is restyled before currentTab is overwritten, because afterwards
            // its index is gone.
            tabButtons[(int)currentTab].RevertTextColorToDefault();
            tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTab;

            currentTab = NewTab;
            //mark the active tab as yellow text
            tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
            tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTabHighlighted;

            // Hiding every tab first and then showing one means no control from any earlier tab
            // stays visible.
            HideAllTabSpecificElements();

            // Closes any expanded dropdown and active textbox, such as the resolution list on the
            // Graphics tab, before the new tab's controls appear.
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            ShowElementsForTab(currentTab);
        }
    }
    /// <summary>
    /// Begins a new tab section during SubclassInit, and later AddControlToCurrentTab calls file
    /// under Tab. The list is created only if it is missing, so a second call for the same tab
    /// appends to its controls and keeps the ones already there.
    /// </summary>
    private void StartAddingControlsToTab(SettingsWindowTab Tab)
    {
        tabCurrentlyAddingControlsTo = Tab;
        if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
            tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        // Each tab begins a new alternate content inside the area opened by BeginUnionedArea in
        // SubclassInit.
        StartNewAlternateContentForUnionedArea();
    }
    /// <summary>
    /// Files a control under the tab set by the last StartAddingControlsToTab. A call made before
    /// any StartAddingControlsToTab throws KeyNotFoundException, because DEFAULT_TAB has no list
    /// until then.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    /// <summary>
    /// Hides the controls of every tab, including the one about to be shown; ShowElementsForTab
    /// turns the right ones back on.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> entry in tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in entry.Value)
                control.IsVisible = false;
        }
    }
    /// <summary>
    /// Looks the tab up with the indexer, so a tab never passed to StartAddingControlsToTab throws
    /// KeyNotFoundException; SubclassInit registers all four.
    /// </summary>
    private void ShowElementsForTab(SettingsWindowTab Tab)
    {   //show the primary elements
        List<AbstractZenmevelControl> elements = tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl element in elements)
            element.IsVisible = true;
    }

    /// <summary>
    /// Snapshot of the live volumes, taken at the end of SubclassPreShow once the sliders are
    /// loaded from the same values.
    /// </summary>
    private void RememberStartingVolume()
    {
        GameSettings settings = Game.Instance.GameSettings;
        this.StartingSoundVolume = settings.SoundVolume;
        this.StartingMusicVolume = settings.MusicVolume;
        this.StartingAmbientTrackVolume = settings.AmbientTrackVolume;
        this.StartingVoiceTrackVolume = settings.VoiceTrackVolume;
    }

    /// <summary>
    /// Undoes slider previews. For example, music starts at 70 and the slider is dragged to 40, so
    /// the live setting becomes 40; this call sets it back to 70.
    /// </summary>
    private void RevertToStartingVolume()
    {
        Game.Instance.GameSettings.SoundVolume = this.StartingSoundVolume;
        Game.Instance.GameSettings.MusicVolume = this.StartingMusicVolume;
        Game.Instance.GameSettings.AmbientTrackVolume = this.StartingAmbientTrackVolume;
        Game.Instance.GameSettings.VoiceTrackVolume = this.StartingVoiceTrackVolume;
    }

    /// <summary>
    /// Copies all four slider values into the live settings at once, whichever slider moved, so the
    /// live settings follow the sliders before Save. Nothing is written to disk here.
    /// </summary>
    private void TemporarilyChangeRealVolume()
    {
        Game.Instance.GameSettings.SoundVolume = soundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.MusicVolume = musicVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.AmbientTrackVolume = ambientTrackVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.VoiceTrackVolume = voiceTrackVolumeSlider.GetSelectedItem();
    }

    /// <summary>
    /// Builds the whole window once, in this order: a row of tab buttons, then a unioned content
    /// area whose controls are filed per tab, then the data directory box and the Cancel and Save
    /// row. That last part sits outside every tab, so it stays visible on all of them. The layout
    /// calls run in sequence, so moving a block also moves its place in the window.
    /// </summary>
    protected override void SubclassInit()
    {
        //window heading
        this.ToolbarText = Language.Current.GetValue("WindowHeader_Settings");

        BeginRow();
        //initialize tab buttons
        for (SettingsWindowTab tab = SettingsWindowTab.Game; tab < SettingsWindowTab.Length; ++tab)
        {
            // A copy of the loop variable for the delegate. A for-loop variable is one shared
            // variable, so capturing tab directly would make every button call SwitchToTab with
            // Length, and tabButtons[4] would throw IndexOutOfRangeException.
            SettingsWindowTab tabForDelegate = tab;
            tabButtons[(int)tab] = AddButton(140, 26, Language.Current.GetValue(tab.ToString() + "Settings"),
                delegate(bool a) { this.SwitchToTab(tabForDelegate, false); });
            // Every button starts unhighlighted; the SwitchToTab call from SubclassPreShow applies
            // the highlight.
            tabButtons[(int)tab].UnselectedStyle = Game.defMenuTab;
            tabButtons[(int)tab].TextColor = ColorMath.AlmostWhite;
        }

        EndRow();

        EndLayoutHorizontalSectionAndStartAnother();
        #region Content Area
        // Every control up to EndUnionedArea belongs to some tab; each StartAddingControlsToTab
        // below starts the next tab's content.
        BeginUnionedArea();
        {
            #region Game Tab
            this.StartAddingControlsToTab(SettingsWindowTab.Game);

            {   //Help box
                // Empty labels such as this one are spacers, and they are filed too, so they hide
                // along with their tab.
                this.AddControlToCurrentTab(this.AddLabel(30, 30, ""));

                // Opens the input bindings window in place of this one. Previewed volumes are
                // reverted first, because leaving this way passes through neither Save nor Cancel.
                this.AddControlToCurrentTab(this.AddButton(360, 40, Language.Current.GetValue("ViewControls"),
                            delegate(bool a)
                            {   //window content
                                //for now, don't save these, so you can go play with volume levels in a tutorial or something without affecting your settings for good
                                this.RevertToStartingVolume();

                                this.ShouldBeDrawnNextGUIFrame = false;
                                InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                            }));
            }
            // The Game tab is split into columns: the controls button, a narrow spacer column,
            // then the toggles.
            this.EndLayoutColumnAndStartAnother();

            {   //Options not meant to be modified right now
                this.AddControlToCurrentTab(this.AddLabel(40, 1, ""));

                this.EndLayoutColumnAndStartAnother();
            }

            {   //Options meant to be modified right now
                this.AddControlToCurrentTab(this.AddLabel(30, 30, ""));

                //Check for Updates check box
                this.AddControlToCurrentTab(this.automaticallyCheckForUpdatesOnGameStartToggle = this.AddToggle(360, 20, Language.Current.GetValue("chkAutomaticallyCheckForUpdates"), null));
                this.AddControlToCurrentTab(this.chkSuppressMinorNotificationsOnSidebar = this.AddToggle(360, 20, Language.Current.GetValue("chkSuppressMinorNotificationsOnSidebar"), null));
                // Each mouseover delegate adds one localized line to the next tooltip, using the
                // control's text key with _Tooltip appended.
                this.chkSuppressMinorNotificationsOnSidebar.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkSuppressMinorNotificationsOnSidebar_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.chkShowBattlePopups = this.AddToggle(360, 20, Language.Current.GetValue("chkShowBattlePopups"), null));
                this.chkShowBattlePopups.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkShowBattlePopups_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.chkShowRCIValuesOnAllPlanetOverlays = this.AddToggle(360, 20, Language.Current.GetValue("chkShowRCIValuesOnAllPlanetOverlays"), null));
                this.chkShowRCIValuesOnAllPlanetOverlays.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkShowRCIValuesOnAllPlanetOverlays_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.chkShowPlanetNames = this.AddToggle(360, 20, Language.Current.GetValue("chkShowPlanetNames"), null));
                this.chkShowPlanetNames.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkShowPlanetNames_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.chkShowDetailedAttitudeEntries = this.AddToggle(360, 20, Language.Current.GetValue("chkShowDetailedAttitudeEntries"), null));
                this.chkShowDetailedAttitudeEntries.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkShowDetailedAttitudeEntries_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.chkShowDetailedInfluenceEntries = this.AddToggle(360, 20, Language.Current.GetValue("chkShowDetailedInfluenceEntries"), null));
                this.chkShowDetailedInfluenceEntries.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkShowDetailedInfluenceEntries_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.ShowRedGlowOnAllEnemiesToggle = this.AddToggle(360, 20, Language.Current.GetValue("ShowRedGlowOnAllEnemiesToggle"), null));
                this.ShowRedGlowOnAllEnemiesToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ShowRedGlowOnAllEnemiesToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
            }
            #endregion
            #region Graphics Tab
            // The Graphics tab is laid out in two columns, and the spacer label at the top of each
            // one keeps their first rows aligned.
            this.StartAddingControlsToTab(SettingsWindowTab.Graphics);
            #region Left Column
            {
                //Window Settings Header
                this.AddControlToCurrentTab(this.AddLabel(30, 15, "")); //Spacer (to match the right column for alignment purposes)
                this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("WindowSettings")));

                //SIZE USE THE GAME'S WINDOW 800 x 600
                //[800] x [600]
                this.BeginRow();
                {
                    // Shares one row with the width and height boxes, which accept integers only;
                    // their ranges are checked in Save.
                    this.AddControlToCurrentTab(this.useGameWindowSizeToggle = this.AddToggle(170, 20, Language.Current.GetValue("SizeWindow"), null));
                    this.AddControlToCurrentTab( this.gameWindowWidthTextbox = this.AddTextbox(80, 26, ""));
                    this.gameWindowWidthTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
                    AddControlToCurrentTab(this.AddLabel(20, 26, "x", BitmapFontType.ZektonWhiteSmall, 14f, true));
                    this.AddControlToCurrentTab( this.gameWindowHeightTextbox = this.AddTextbox(80, 26, ""));
                    this.gameWindowHeightTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
                }
                this.EndRow();

                #region Fullscreen Resolution Dropdown
                //Fullscreen Resolution
                this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenResolution")));
                // No items are given here; SubclassPreShow supplies ScreenResolutionData.List.
                // Picking an item only stores it in currentlySelectedFullscreenResolutionData, and
                // the second delegate supplies each item's display text from its Name.
                this.AddControlToCurrentTab(
                    this.fullscreenResolutionDropdown = this.AddSingleSelect(360, 26, null,
                        delegate(ScreenResolutionData NewSelection)
                        {
                            currentlySelectedFullscreenResolutionData = NewSelection;
                        },
                        delegate(ScreenResolutionData Item)
                        {
                            return Item.Name;
                        }
                    ));
                #endregion

                //chkIsFullscreen
                this.AddControlToCurrentTab(this.isFullscreenToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_chkIsFullscreen"), null));
                this.isFullscreenToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_chkIsFullscreen_ToolTip"),
                            TooltipLinePriorityType.Normal);
                });

                //Fullscreen refresh rate slider
                this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenRefresh")));
                // The candidate refresh rates are the whole numbers 0 to 299, each stored at the
                // index equal to its value.
                int[] validRefreshRates = new int[300];
                for (int k = 0; k < validRefreshRates.Length; k++) validRefreshRates[k] = k;
                this.AddControlToCurrentTab(this.fullscreenRefreshSlider = this.AddHorizontalSlider<int>(300, 20, 50, validRefreshRates, null, null));
                this.fullscreenRefreshSlider.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_FullscreenRefresh_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });

                // Brightness choices are k times 0.05 for k from 0 to 20, giving 0, 0.05 and so on
                // up to 1.0, 21 values in all; SubclassPreShow selects the stored
                // CombatBackgroundBrightness from this list.
                List<float> brightnessValues = new List<float>();
                for (int k = 0; k <= 20; k++)
                    brightnessValues.Add(k * 0.05f);
                this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("CombatBackgroundBrightnessSlider")));
                this.AddControlToCurrentTab(this.CombatBackgroundBrightnessSlider = this.AddHorizontalSlider(300, 20, 50, brightnessValues, null, null));

                this.CombatBackgroundBrightnessSlider.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("CombatBackgroundBrightnessSlider_Tooltip"),
                        TooltipLinePriorityType.Normal);
                });
            }
            #endregion
            #region Right Column
            // The right column still files under Graphics, because StartAddingControlsToTab has
            // not been called again.
            this.EndLayoutColumnAndStartAnother();
            {
                this.AddControlToCurrentTab(this.AddLabel(30, 15, "")); //Spacer (to match the left column for alignment)
                this.AddControlToCurrentTab(this.useVSyncToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_UseVSync"), null));
                this.useVSyncToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_UseVSync_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.DisableContrailsToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_DisableContrails"), null));
                this.DisableContrailsToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_DisableContrails_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.disableAdditiveBlendingToggle = this.AddToggle(360, 20, Language.Current.GetValue("disableAdditiveBlendingToggle"), null));
                this.disableAdditiveBlendingToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableAdditiveBlendingToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.disableExplosionsToggle = this.AddToggle(360, 20, Language.Current.GetValue("disableExplosionsToggle"), null));
                this.disableExplosionsToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableExplosionsToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.destroyMaterialsBetweenFramesToggle = this.AddToggle(360, 20, Language.Current.GetValue("destroyMaterialsBetweenFramesToggle"), null));
                this.destroyMaterialsBetweenFramesToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("destroyMaterialsBetweenFramesToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.destroySpriteObjectsBetweenFramesToggle = this.AddToggle(360, 20, Language.Current.GetValue("destroySpriteObjectsBetweenFramesToggle"), null));
                this.destroySpriteObjectsBetweenFramesToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("destroySpriteObjectsBetweenFramesToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.DarkenChatterScrollToggle = this.AddToggle(360, 20, Language.Current.GetValue("DarkenChatterScrollToggle"), null));
                this.DarkenChatterScrollToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("DarkenChatterScrollToggle_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
                this.AddControlToCurrentTab(this.showFPSInChatLogToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_ShowFPSInChatLog"), null));
                this.showFPSInChatLogToggle.SetMouseoverDelegate(delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_ShowFPSInChatLog_Tooltip"),
                            TooltipLinePriorityType.Normal);
                });
            }
            #endregion
            #endregion

            #region Audio Tab
            // Audio tab: each row pairs a label with a slider over Configuration.ValidVolumes, and
            // every slider callback ignores its argument and calls TemporarilyChangeRealVolume.
            this.StartAddingControlsToTab(SettingsWindowTab.Audio);
            {
                this.AddControlToCurrentTab(this.AddLabel(30, 15, ""));
                this.BeginRow();
                {
                    this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MusicVolume")));

                    this.AddControlToCurrentTab(
                        musicVolumeSlider = this.AddHorizontalSlider<int>(360, 20, 0, Configuration.ValidVolumes,
                            delegate(int NewItem) { this.TemporarilyChangeRealVolume(); }, null));
                }
                this.EndRow();
                this.BeginRow();
                {
                    this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("AmbientTrackVolume")));

                    this.AddControlToCurrentTab(
                        ambientTrackVolumeSlider = this.AddHorizontalSlider<int>(360, 20, 0, Configuration.ValidVolumes,
                            delegate(int NewItem) { this.TemporarilyChangeRealVolume(); }, null));
                }
                this.EndRow();
                this.BeginRow();
                {
                    this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("VoiceTrackVolume")));

                    this.AddControlToCurrentTab(
                        voiceTrackVolumeSlider = this.AddHorizontalSlider<int>(360, 20, 0, Configuration.ValidVolumes,
                            delegate(int NewItem) { this.TemporarilyChangeRealVolume(); }, null));
                }
                this.EndRow();
                this.BeginRow();
                {
                    this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MasterSoundVolume")));

                    this.AddControlToCurrentTab(
                        soundVolumeSlider = this.AddHorizontalSlider<int>(360, 20, 0, Configuration.ValidVolumes,
                            delegate(int NewItem) { this.TemporarilyChangeRealVolume(); }, null));
                }
                this.EndRow();
                this.BeginRow();
                {
                    // Sets the sliders to fixed defaults (music 70, ambient 20, voice 90, master
                    // 50) and then writes all four to the live settings, so the defaults can be
                    // previewed and still undone by Cancel.
                    this.AddControlToCurrentTab(this.AddButton(200, 26, Language.Current.GetValue("SetDefaultLevels"),
                        delegate(bool a)
                        {
                            musicVolumeSlider.SetSelectedItem(70);
                            ambientTrackVolumeSlider.SetSelectedItem(20);
                            voiceTrackVolumeSlider.SetSelectedItem(90);
                            soundVolumeSlider.SetSelectedItem(50);
                            TemporarilyChangeRealVolume();
                        }));

                    // The disable toggles share the defaults button's row and are applied only by
                    // Save.
                    this.AddControlToCurrentTab(this.disableMusicToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableMusic"), null));
                    this.AddControlToCurrentTab(this.disableSoundToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableSound"), null));
                    this.AddControlToCurrentTab(this.disableVoiceToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableVoice"), null));
                }
                this.EndRow();
            }
            #endregion

            #region Extra Tab
            // Extras tab: edge-panning and zoom toggles in the left column, and buttons that open
            // the license window or reset tutorial messages in the right.
            this.StartAddingControlsToTab(SettingsWindowTab.Extras);

            #region Options Left Column
            this.AddControlToCurrentTab(this.AddLabel(30, 30, ""));

            this.AddControlToCurrentTab(this.chkAllowEdgePanningInMetaMap = this.AddToggle(360, 20, Language.Current.GetValue("chkAllowEdgePanningInMetaMap"), null));
            this.chkAllowEdgePanningInMetaMap.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkAllowEdgePanningInMetaMap_Tooltip"),
                        TooltipLinePriorityType.Normal);
            });

            this.AddControlToCurrentTab(this.chkAllowEdgePanningInFullscreenMode = this.AddToggle(360, 20, Language.Current.GetValue("chkAllowEdgePanningInFullscreenMode"), null));
            this.chkAllowEdgePanningInFullscreenMode.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkAllowEdgePanningInFullscreenMode_Tooltip"),
                        TooltipLinePriorityType.Normal);
            });

            this.AddControlToCurrentTab(this.chkMouseZoomInCenterOnCursor = this.AddToggle(360, 20, Language.Current.GetValue("chkMouseZoomInCenterOnCursor"), null));
            this.chkMouseZoomInCenterOnCursor.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkMouseZoomInCenterOnCursor_Tooltip"),
                        TooltipLinePriorityType.Normal);
            });

            this.AddControlToCurrentTab(this.chkKeyboardZoomInCenterOnCursor = this.AddToggle(360, 20, Language.Current.GetValue("chkKeyboardZoomInCenterOnCursor"), null));
            this.chkKeyboardZoomInCenterOnCursor.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkKeyboardZoomInCenterOnCursor_Tooltip"),
                        TooltipLinePriorityType.Normal);
            });
            #endregion

            #region Options Right Column
            this.EndLayoutColumnAndStartAnother();
            {
                this.AddControlToCurrentTab(this.AddLabel(30, 30, ""));

                this.AddControlToCurrentTab(this.AddButton(360, 40, Language.Current.GetValue("LicenseKeysAndExpansions"),
                    delegate(bool a)
                    {   //license key window
                        // Opens the license keys window while this one stays open.
                        LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                    }));

                this.AddControlToCurrentTab(this.AddButton(360, 40, Language.Current.GetValue("ResetTutorialMessages"),
                    delegate(bool a)
                    {   //reset tutorial messages

                        //close window
                        this.ShouldBeDrawnNextGUIFrame = false;

                        // Clears both the saved opt-out flags in GameSettings and this session's
                        // flags in World, so opted-out tutorial messages are no longer marked as
                        // such. Only the in-memory arrays change; this button does not call
                        // SaveToDisk.
                        for (int i = 0; i < Game.Instance.GameSettings.OptOutStatuses.Length; i++)
                        {
                            Game.Instance.GameSettings.OptOutStatuses[i] = false;
                        }
                        for (int i = 0; i < World.Instance.ThisSessionOptOutStatuses.Length; ++i)
                        {
                            World.Instance.ThisSessionOptOutStatuses[i] = false;
                        }
                    }));
            }
            #endregion
            #endregion
        }
        // Controls added after this point are not filed under any tab, so tab switches never hide
        // them.
        EndUnionedArea();
        #endregion

        //pad out the bottom a bit
        this.AddLabel(20, 50, "");

        AddLabel(300, 26, Language.Current.GetValue("GameDataDir")).CenterVertically = true;
        this.gameDataDirectoryTextbox = this.AddTextbox(750, 26, "");
        // Disabled, so the directory is shown but not edited; SubclassPreShow sets its text on
        // each showing.
        this.gameDataDirectoryTextbox.IsEnabled = false;

        this.BeginRow();
        {
            this.AddLabel(440, 20, ""); //padding

            // Cancel throws away every control edit, since none were copied into the settings, and
            // restores the previewed volumes.
            this.AddButton(150, 26, Language.Current.GetValue("Cancel"),
                delegate(bool a)
                {   //cancel
                    //revert no matter what, even if you just canceled out of an SP game
                    this.RevertToStartingVolume();
                    
                    this.ShouldBeDrawnNextGUIFrame = false;
                    if (Game.Instance.RunStatus != RunStatus.GameStart)
                        EscapeMenu.Instance.Show(); //have to reshow escape menu
                });

            // Save validates first and returns early on failure. In that case the window stays
            // open and no setting has changed yet.
            this.AddButton(150, 26, Language.Current.GetValue("Save"),
                delegate(bool a)
                {   //save button
                    GameSettings settings = Game.Instance.GameSettings;

                    int width;
                    int height;
                    // TryParse leaves 0 when the text is empty or not a number, and 0 fails the
                    // range check below, so such text is rejected.
                    int.TryParse(this.gameWindowWidthTextbox.GetText(), out width);
                    int.TryParse(this.gameWindowHeightTextbox.GetText(), out height);
                    // Widths from 800 to 6000 and heights from 600 to 6000, inclusive, are
                    // accepted. For example, 1920 x 500 passes the width check and fails at the
                    // height check with InvalidWindowHeight.
                    if (width > 6000 || width < 800)
                    {
                        Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowWidth"));
                        return;
                    }
                    if (height > 6000 || height < 600)
                    {
                        Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowHeight"));
                        return;
                    }

                    // This must run before DisableMusic is overwritten below. It compares the new
                    // toggle (off) with the stored flag (still on) to detect music being switched
                    // back on.
                    if (!this.disableMusicToggle.GetIsOn() && settings.DisableMusic)
                        Game.Instance.WasMusicJustEnabled = true;

                    settings.AutomaticallyCheckForUpdates = this.automaticallyCheckForUpdatesOnGameStartToggle.GetIsOn();
                    settings.SizeWindow = this.useGameWindowSizeToggle.GetIsOn();
                    // Reaching this line means both texts parsed into range, so Convert.ToInt32
                    // receives valid numbers.
                    settings.WindowWidth = System.Convert.ToInt32(this.gameWindowWidthTextbox.GetText());
                    settings.WindowHeight = System.Convert.ToInt32(this.gameWindowHeightTextbox.GetText());

                    //if something was actually selected, assume it's good (everyone can change the dropdown,
                    //and there is no way to ensure that what we had is actually what they selected)
                    if (this.currentlySelectedFullscreenResolutionData != null)
                    {
                        // Runs only when a resolution is selected; with none, the stored
                        // fullscreen size is left as it was loaded.
                        settings.FullscreenWidth = this.currentlySelectedFullscreenResolutionData.Width;
                        settings.FullscreenHeight = this.currentlySelectedFullscreenResolutionData.Height;
                    }

                    //now make it gives us valid values
                    settings.ClampResolutionValues();

                    //^ that all works in either fullscreen or windowed mode


                    //ONLY relevant to fullscreen
                    settings.FullscreenPreferredRefreshRate = this.fullscreenRefreshSlider.GetSelectedItem();
                    settings.CombatBackgroundBrightness = this.CombatBackgroundBrightnessSlider.GetSelectedItem();

                    settings.IsFullscreen = this.isFullscreenToggle.GetIsOn();
                    settings.UseVSync = this.useVSyncToggle.GetIsOn();
                    settings.DarkenChatterScroll = this.DarkenChatterScrollToggle.GetIsOn();
                    settings.ShowRedGlowOnAllEnemies = ShowRedGlowOnAllEnemiesToggle.GetIsOn();

                    settings.DisableContrails = this.DisableContrailsToggle.GetIsOn();
                    settings.DisableAdditiveBlending = this.disableAdditiveBlendingToggle.GetIsOn();
                    settings.DestroyMaterialsBetweenFrames = this.destroyMaterialsBetweenFramesToggle.GetIsOn();
                    settings.DestroySpriteObjectsBetweenFrames = this.destroySpriteObjectsBetweenFramesToggle.GetIsOn();

                    settings.ShowFPSInChatLog = this.showFPSInChatLogToggle.GetIsOn();

                    // These are the same values the sliders already pushed live; here they become
                    // part of what SaveToDisk writes.
                    settings.MusicVolume = musicVolumeSlider.GetSelectedItem();
                    settings.AmbientTrackVolume = ambientTrackVolumeSlider.GetSelectedItem();
                    settings.VoiceTrackVolume = voiceTrackVolumeSlider.GetSelectedItem();
                    settings.SoundVolume = soundVolumeSlider.GetSelectedItem();

                    // Overwrites the flag that the WasMusicJustEnabled check read above.
                    settings.DisableMusic = this.disableMusicToggle.GetIsOn();
                    settings.DisableSound = this.disableSoundToggle.GetIsOn();
                    settings.DisableVoice = this.disableVoiceToggle.GetIsOn();

                    settings.AllowEdgePanning = this.chkAllowEdgePanningInMetaMap.GetIsOn();
                    settings.AllowEdgePanningInFullscreenMode = this.chkAllowEdgePanningInFullscreenMode.GetIsOn();
                    settings.MouseZoomInCenterOnCursor = this.chkMouseZoomInCenterOnCursor.GetIsOn();
                    settings.KeyboardZoomInCenterOnCursor = this.chkKeyboardZoomInCenterOnCursor.GetIsOn();
                    settings.DisableExplosions = this.disableExplosionsToggle.GetIsOn();
                    settings.ShowBattlePopups = this.chkShowBattlePopups.GetIsOn();
                    settings.ShowDetailedAttitudeEntries = this.chkShowDetailedAttitudeEntries.GetIsOn();
                    settings.ShowDetailedInfluenceEntries = this.chkShowDetailedInfluenceEntries.GetIsOn();

                    settings.SuppressMinorNotificationsOnSidebar = this.chkSuppressMinorNotificationsOnSidebar.GetIsOn();
                    settings.ShowRCIValuesOnAllPlanetOverlays = this.chkShowRCIValuesOnAllPlanetOverlays.GetIsOn();
                    settings.ShowPlanetNames = this.chkShowPlanetNames.GetIsOn();
                    
                    // Runs after every field is set, so the whole new state is written; the screen
                    // resolution is applied only after the save.
                    settings.SaveToDisk();

                    //this can happen regardless of whether it is fullscreen or windowed
                    Game.SetScreenResolution();

                    //have to save now, because if you were just coming to this menu for volume adjustment, 
                    //cancel out and then switching to a new game (skipping the start menu) relies on these
                    this.StartingSoundVolume = settings.SoundVolume;
                    // With these updated, RevertToStartingVolume changes nothing until a slider
                    // moves again.
                    this.StartingMusicVolume = settings.MusicVolume;
                    this.StartingAmbientTrackVolume = settings.AmbientTrackVolume;
                    this.StartingVoiceTrackVolume = settings.VoiceTrackVolume;

                    //close window
                    this.ShouldBeDrawnNextGUIFrame = false;
                    // Applies vsync from the saved setting: in Unity, a vSyncCount of 1 waits for
                    // every vertical blank and 0 turns sync off. The value is written only when it
                    // differs.
                    if (Game.Instance.GameSettings.UseVSync)
                    {
                        if (UnityEngine.QualitySettings.vSyncCount != 1) UnityEngine.QualitySettings.vSyncCount = 1;
                    }
                    else
                    {
                        if (UnityEngine.QualitySettings.vSyncCount != 0) UnityEngine.QualitySettings.vSyncCount = 0;
                    }
                });
        }
        EndRow();
        SetFromControls();
    }

    /// <summary>
    /// The order here matches the button row. Length is not a tab but the count (4), which sizes
    /// tabButtons and ends the button loop, so new tabs go before it.
    /// </summary>
    private enum SettingsWindowTab
    {
        Game,
        Graphics,
        Audio,
        Extras,
        Length,
    }

    /// <summary>
    /// Runs before each showing. It reloads every control from GameSettings so edits from a
    /// cancelled visit are dropped, picks the fullscreen resolution, records the starting volumes
    /// and resets to the Game tab.
    /// </summary>
    protected override void SubclassPreShow()
    {
        GameSettings settings = Game.Instance.GameSettings;

        this.gameDataDirectoryTextbox.SetText(Configuration.CurrentDirectory);

        automaticallyCheckForUpdatesOnGameStartToggle.SetIsOn(settings.AutomaticallyCheckForUpdates);
        useGameWindowSizeToggle.SetIsOn(settings.SizeWindow);
        isFullscreenToggle.SetIsOn(settings.IsFullscreen);

        //figure out what our current fullscreen resolution is, and select it
        currentlySelectedFullscreenResolutionData = null;
        // First choice is the list entry whose size equals the stored fullscreen size; the first
        // match wins.
        foreach (ScreenResolutionData data in ScreenResolutionData.List)
        {
            if (settings.FullscreenWidth == data.Width &&
                settings.FullscreenHeight == data.Height)
            {
                currentlySelectedFullscreenResolutionData = data;
                break;
            }
        }

        //if we don't have a good match, go with the full resolution of the monitor (guaranteed to be legit as long as the user's monitor is legit)
        if (currentlySelectedFullscreenResolutionData == null)
        {
            // Fallback is the entry matching Game.Instance.ActualWidth and ActualHeight. If
            // neither search matches, the selection stays null and Save keeps the stored
            // fullscreen size.
            foreach (ScreenResolutionData data in ScreenResolutionData.List)
            {
                if (Game.Instance.ActualWidth == data.Width &&
                    Game.Instance.ActualHeight == data.Height)
                {
                    currentlySelectedFullscreenResolutionData = data;
                    break;
                }
            }
        }

        // The items are set before the selection, so the selected object is one of the entries
        // just listed.
        fullscreenResolutionDropdown.SetItems(ScreenResolutionData.List);
        fullscreenResolutionDropdown.SetSelectedItem(currentlySelectedFullscreenResolutionData);

        string texturePackDir = Configuration.CurrentDirectory + "/TexturePacks";
        if (Directory.Exists(texturePackDir))
        {   //setup the texture packs
            string[] texturePacks = Directory.GetDirectories(texturePackDir);
            List<string> trimmedPacks = new List<string>();
            trimmedPacks.Add("");   //blank for no selection, in case something is selected that doesnt exist
            for (int i = 0; i < texturePacks.Length; i++)
            {
                string path = Path.GetFileName(texturePacks[i]);
                if (path.StartsWith(".")) //hidden files for source control and such
                    continue;
                trimmedPacks.Add(path);
            }
        }

        fullscreenRefreshSlider.SetSelectedItem(settings.FullscreenPreferredRefreshRate);
        this.CombatBackgroundBrightnessSlider.SetSelectedItem(settings.CombatBackgroundBrightness);

        gameWindowWidthTextbox.SetText(settings.WindowWidth.ToString());
        gameWindowHeightTextbox.SetText(settings.WindowHeight.ToString());

        useVSyncToggle.SetIsOn(settings.UseVSync);
        DarkenChatterScrollToggle.SetIsOn(settings.DarkenChatterScroll);
        ShowRedGlowOnAllEnemiesToggle.SetIsOn(settings.ShowRedGlowOnAllEnemies);

        DisableContrailsToggle.SetIsOn(settings.DisableContrails);
        disableAdditiveBlendingToggle.SetIsOn(settings.DisableAdditiveBlending);
        disableExplosionsToggle.SetIsOn(settings.DisableExplosions);
        destroyMaterialsBetweenFramesToggle.SetIsOn(settings.DestroyMaterialsBetweenFrames);
        destroySpriteObjectsBetweenFramesToggle.SetIsOn(settings.DestroySpriteObjectsBetweenFrames);
        showFPSInChatLogToggle.SetIsOn(settings.ShowFPSInChatLog);

        musicVolumeSlider.SetSelectedItem(settings.MusicVolume);
        ambientTrackVolumeSlider.SetSelectedItem(settings.AmbientTrackVolume);
        voiceTrackVolumeSlider.SetSelectedItem(settings.VoiceTrackVolume);
        soundVolumeSlider.SetSelectedItem(settings.SoundVolume);

        disableMusicToggle.SetIsOn(settings.DisableMusic);
        disableSoundToggle.SetIsOn(settings.DisableSound);
        disableVoiceToggle.SetIsOn(settings.DisableVoice);

        chkAllowEdgePanningInMetaMap.SetIsOn(settings.AllowEdgePanning);
        chkAllowEdgePanningInFullscreenMode.SetIsOn(settings.AllowEdgePanningInFullscreenMode);
        chkMouseZoomInCenterOnCursor.SetIsOn(settings.MouseZoomInCenterOnCursor);
        chkKeyboardZoomInCenterOnCursor.SetIsOn(settings.KeyboardZoomInCenterOnCursor);

        chkShowBattlePopups.SetIsOn(settings.ShowBattlePopups);
        chkShowDetailedAttitudeEntries.SetIsOn(settings.ShowDetailedAttitudeEntries);
        chkShowDetailedInfluenceEntries.SetIsOn(settings.ShowDetailedInfluenceEntries);

        chkSuppressMinorNotificationsOnSidebar.SetIsOn(settings.SuppressMinorNotificationsOnSidebar);
        chkShowRCIValuesOnAllPlanetOverlays.SetIsOn(settings.ShowRCIValuesOnAllPlanetOverlays);
        chkShowPlanetNames.SetIsOn(settings.ShowPlanetNames);

        // Taken after the sliders are loaded, while the live volumes still equal the stored ones.
        RememberStartingVolume();
        // IsForPreShow is true, so tab visibility and button styles are applied even when
        // currentTab is already Game.
        SwitchToTab(DEFAULT_TAB, true);
    }

    /// <summary>
    /// Recenters the window before every render; with AllowsDragging off, it stays at the center.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Hides the window and nothing more; volumes are not reverted here, so callers such as
    /// CustomHandleKeyboard revert them first.
    /// </summary>
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Takes the same steps as the Cancel button: revert volumes, hide the window, and bring back
    /// the escape menu unless RunStatus is GameStart. Every other bind returns false.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        // The cancel key acts like the Cancel button. It returns true so the key is consumed and not
        // handled elsewhere.
        if (Bind == KeyBind.Cancel)
        {
            this.RevertToStartingVolume();
            this.Close();
            if (Game.Instance.RunStatus != RunStatus.GameStart)
                EscapeMenu.Instance.Show(); //have to reshow escape menu
            return true;
        }
        return false;
    }
}
