/*
 * Builds the advanced new-game window, where the player picks strategic and combat difficulty,
 * crash-land race, game mode, solar map background, starting years, ironman and conducts.
 * SubclassInit creates the controls and preloads each one from the last-used values in
 * Game.Instance.GameSettings. The OK path writes the selections back into those settings, saves
 * them to disk and passes them to MainMenu.Instance.StartGameButton_HandleClick. The game mode and
 * solar map dropdowns are only created when more than one choice exists, so their fields may be
 * null. The OK logic then falls back to Standard for those values.
 */
using System;
using System.Collections.Generic;
public class NewGameAdvancedStart : AbstractZenmevelWindow
{
    #region Fields & Init
    #region Init
    /// <summary>
    /// The constructor is private, so the static Instance is the only window. These flags are set
    /// before any controls are built.
    /// </summary>
    NewGameAdvancedStart()
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }
    #region Window Vars


    ZenmevelSingleSelectDropdown<StrategicDifficultyTypeData> cboStrategicDifficulty;
    ZenmevelSingleSelectDropdown<CombatDifficultyTypeData> cboCombatDifficulty;
    ZenmevelSingleSelectDropdown<RaceTypeData> cboPlayerFaction;
    ZenmevelToggle chkIronman;
    /// <summary>
    /// Holds one toggle per conduct, in the same order as
    /// ConductTypeData.SortedListFromInstalledExpansions. The OK logic depends on that order to map
    /// each toggle index back to a conduct type.
    /// </summary>
    readonly List<ZenmevelToggle> chkListConducts = new List<ZenmevelToggle>();
    /// <summary>
    /// Stays null unless GameModeTypeData.ValidModeTypes has more than one entry.
    /// </summary>
    ZenmevelSingleSelectDropdown<GameModeTypeData> cboGameMode;
    /// <summary>
    /// Stays null unless SolarMapBackgroundTypeData.ValidSolarMapTypesNoRand has more than one
    /// entry.
    /// </summary>
    ZenmevelSingleSelectDropdown<SolarMapBackgroundTypeData> cboSolarMapBackground;
    ZenmevelButton btnConfirm;
    ZenmevelButton btnCancel;
    /// <summary>
    /// Starts as an empty dropdown and is replaced by the one SubclassInit creates.
    /// </summary>
    ZenmevelSingleSelectDropdown<int> StartingYearsIntoGameDropdown = new ZenmevelSingleSelectDropdown<int>();
    #endregion

    #region Instance
    public static NewGameAdvancedStart Instance = new NewGameAdvancedStart();
    #endregion
    protected override void SubclassInit()
    {
        CanBeAutoClosed = false;

        ToolbarText = Language.Current.GetValue( "AdvancedStart_Header" );

        // An empty 400-wide, 1-high label that only takes up space in the layout.
        AddLabel( 400, 1, "" );

        int controlWidth = 180;
        int dropdownWidth = 300;
        BeginRow();
        AddLabel( controlWidth, 26, Language.Current.GetValue( "QuickStart_StrategicDifficulty" ) );
        // The selection-changed delegate is empty, because selections are only read when OK is
        // pressed.
        cboStrategicDifficulty = AddSingleSelect( dropdownWidth, 26, null,
            delegate ( StrategicDifficultyTypeData NewSelection )
            {
            },
            delegate ( StrategicDifficultyTypeData Item )
            {
                return Item.JustTheName;
            } );
        cboStrategicDifficulty.SetItems( StrategicDifficultyTypeData.Sorted );
        // Preselects the strategic difficulty saved from the last started game.
        cboStrategicDifficulty.SetSelectedItem( Game.Instance.GameSettings.LastStrategicDifficulty.GetData() );

        cboStrategicDifficulty.SetItemMouseoverDelegate( delegate ( StrategicDifficultyTypeData Item )
        {
            // No dropdown item tooltip is added while a popup is due to be drawn.
            if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.JustTheName + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem, 650 );
        } );
        EndRow();

        AddLabel( 5, 5, "" );

        BeginRow();
        AddLabel( controlWidth, 26, Language.Current.GetValue( "QuickStart_CombatDifficulty" ) );
        cboCombatDifficulty = AddSingleSelect( dropdownWidth, 26, null,
            delegate ( CombatDifficultyTypeData NewSelection )
            {
            },
            delegate ( CombatDifficultyTypeData Item )
            {
                return Item.JustTheName;
            } );
        cboCombatDifficulty.SetItems( CombatDifficultyTypeData.SortedAdvancedStart );
        // Preselection reads LastCombatDifficulty_MainGame, the same setting the OK logic writes.
        cboCombatDifficulty.SetSelectedItem( Game.Instance.GameSettings.LastCombatDifficulty_MainGame.GetData() );

        cboCombatDifficulty.SetItemMouseoverDelegate( delegate ( CombatDifficultyTypeData Item )
        {
            if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.JustTheName + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem, 650 );
        } );
        EndRow();

        AddLabel( 5, 5, "" );

        BeginRow();
        AddLabel( controlWidth, 26, Language.Current.GetValue( "QuickStart_CrashLand" ) );
        cboPlayerFaction = AddSingleSelect( dropdownWidth, 26, null,
            delegate ( RaceTypeData NewSelection )
            {
            },
            delegate ( RaceTypeData Item )
            {
                // A null item stands for a random race and shows the localized random label
                // instead of a name.
                if ( Item == null )
                    return Language.Current.GetValue( "RandomCrashLandRace" );
                return Item.Name;
            } );
        cboPlayerFaction.SetItems( RaceTypeData.List );
        // Appends the null entry after the real races, so the random choice is the last item.
        cboPlayerFaction.AddItem( null );
        // A saved race of RaceType.None maps back to the null entry, so a player who last chose
        // random gets random preselected again.
        cboPlayerFaction.SetSelectedItem( Game.Instance.GameSettings.LastPlayerRace == RaceType.None ? null : Game.Instance.GameSettings.LastPlayerRace.GetData() );

        cboPlayerFaction.SetItemMouseoverDelegate( delegate ( RaceTypeData Item )
        {
            if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
                return;
            string tooltip;
            if ( Item == null )
                tooltip = Language.Current.GetValue( "RandomCrashLandRace_Tooltip" );
            else
                tooltip = Item.GetNewGameTooltip();
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( tooltip, TooltipLinePriorityType.DropdownItem, 650 );
        } );
        EndRow();

        // When there is only one valid mode, no row is built and cboGameMode stays null.
        if ( GameModeTypeData.ValidModeTypes.Count > 1 )
        {
            AddLabel( 5, 5, "" );

            BeginRow();
            AddLabel( controlWidth, 26, Language.Current.GetValue( "AdvancedStart_GameMode" ) );
            cboGameMode = AddSingleSelect( dropdownWidth, 26, null,
                delegate ( GameModeTypeData NewSelection )
                {
                },
                delegate ( GameModeTypeData Item )
                {
                    if ( Item == null )
                        return "???";
                    return Item.Name;
                } );
            cboGameMode.SetItems( GameModeTypeData.ValidModeTypes );
            // A saved mode of None falls back to Standard.
            cboGameMode.SetSelectedItem( Game.Instance.GameSettings.LastGameModeType == GameModeType.None ? GameModeType.Standard.GetData() : Game.Instance.GameSettings.LastGameModeType.GetData() );

            cboGameMode.SetItemMouseoverDelegate( delegate ( GameModeTypeData Item )
            {
                if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
                    return;
                string tooltip;
                if ( Item == null )
                    tooltip = "???";
                else
                    tooltip = Item.Description;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( tooltip, TooltipLinePriorityType.DropdownItem, 650 );
            } );
            EndRow();
        }

        // The count is checked on ValidSolarMapTypesNoRand, while the items come from
        // ValidSolarMapTypesPlusRand.
        if ( SolarMapBackgroundTypeData.ValidSolarMapTypesNoRand.Count > 1 )
        {
            AddLabel( 5, 5, "" );

            BeginRow();
            AddLabel( controlWidth, 26, Language.Current.GetValue( "AdvancedStart_SolarMapBackground" ) );
            cboSolarMapBackground = AddSingleSelect( dropdownWidth, 26, null,
                delegate ( SolarMapBackgroundTypeData NewSelection )
                {
                },
                delegate ( SolarMapBackgroundTypeData Item )
                {
                    if ( Item == null )
                        return "???";
                    return Item.Name;
                } );
            cboSolarMapBackground.SetItems( SolarMapBackgroundTypeData.ValidSolarMapTypesPlusRand );
            // A saved background of None falls back to Standard.
            cboSolarMapBackground.SetSelectedItem( Game.Instance.GameSettings.LastSolarMapBackgroundType == SolarMapBackgroundType.None ? SolarMapBackgroundType.Standard.GetData() : Game.Instance.GameSettings.LastSolarMapBackgroundType.GetData() );

            cboSolarMapBackground.SetItemMouseoverDelegate( delegate ( SolarMapBackgroundTypeData Item )
            {
                if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
                    return;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "AdvancedStart_SolarMapBackground_Tooltip" ), TooltipLinePriorityType.DropdownItem, 650 );
            } );
            EndRow();
        }

        AddLabel( 5, 5, "" );

        BeginRow();
        AddLabel( controlWidth, 20, Language.Current.GetValue( "AdvancedStart_StartingYearsIntoGame" ) );
        // Passes no selection delegate; the value is read only on OK.
        StartingYearsIntoGameDropdown = AddSingleSelect( dropdownWidth, 26, null,
            null,
            delegate ( int Item )
            {
                return Item.ToString();
            } );
        StartingYearsIntoGameDropdown.SetMouseoverDelegate( delegate ()
        {
            if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "AdvancedStart_StartingYearsIntoGameTooltip" ), TooltipLinePriorityType.Normal );
        } );
        // Adds six entries: 0, 10, 20, 30, 40 and 50.
        for ( int i = 0; i <= 50; i += 10 )
            StartingYearsIntoGameDropdown.AddItem( i );

        StartingYearsIntoGameDropdown.SetSelectedItem( Game.Instance.GameSettings.LastStartingYearsIntoGame );
        // If the saved value did not produce a selection, the first entry, 0, is selected.
        StartingYearsIntoGameDropdown.SetSelectionToFirstItemIfCurrentlyNull();

        EndRow();

        chkIronman = AddToggle( 120, 20, Language.Current.GetValue( "StartNewWorld_Ironman" ), null );
        chkIronman.FontType = BitmapFontType.ZektonWhiteBold;
        chkIronman.CharacterSize = 13f;
        chkIronman.SetMouseoverDelegate( delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "StartNewWorld_Ironman_Tooltip" ), TooltipLinePriorityType.Normal );
        } );

        // Builds one toggle per conduct in list order and switches each on when LastConducts
        // contains its type.
        for ( int i = 0; i < ConductTypeData.SortedListFromInstalledExpansions.Count; i++ )
        {
            ConductTypeData conductData = ConductTypeData.SortedListFromInstalledExpansions[i];

            ZenmevelToggle chkConduct = AddToggle( 200, 20, conductData.Name, null );
            chkListConducts.Add( chkConduct );

            chkConduct.FontType = BitmapFontType.ZektonWhiteBold;
            chkConduct.CharacterSize = 13f;
            // conductData is declared inside the loop, so each toggle's tooltip captures its own
            // conduct.
            chkConduct.SetMouseoverDelegate( delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( conductData.Description, TooltipLinePriorityType.Normal );
            } );
            chkConduct.SetIsOn( Game.Instance.GameSettings.LastConducts.Contains( conductData.Type ) );
        }

        AddLabel( 5, 10, "" );


        btnCancel = AddButton( 120, 26, Language.Current.GetValue( "Cancel" ), NewGameAdvancedStart_Cancel );
        btnConfirm = AddButton( 120, 26, Language.Current.GetValue( "OK" ), NewGameAdvancedStart_OK );
        SetFromControls();

        CenterWindow();
    }
    #endregion
    #endregion

    #region Button Handlers

    #region NewGameAdvancedStart_Cancel
    /// <summary>
    /// Cancel only hides the window and writes nothing to the settings.
    /// </summary>
    public void NewGameAdvancedStart_Cancel( bool WasRightClick )
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion

    #region NewGameAdvancedStart_OK
    public void NewGameAdvancedStart_OK( bool WasRightClick )
    {
        // Ignores clicks that arrive before the controls exist.
        if ( !HasInitialized )
            return;

        if ( chkIronman.GetIsOn() )
        {
            // With ironman on, the window hides while the confirm popup is shown. Confirming
            // starts the game, and declining shows this window again with its selections kept.
            ShouldBeDrawnNextGUIFrame = false;
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "StartGameWithIronman_ConfirmHeader" ), Language.Current.GetValue( "StartGameWithIronman_ConfirmBody" ),
                delegate ( bool b )
                {
                    InnerDoStartNewWorldOKLogic();
                },
                delegate ( bool b )
                {
                    ShouldBeDrawnNextGUIFrame = true;
                } );
        }
        else
            InnerDoStartNewWorldOKLogic();
    }
    /// <summary>
    /// Collects the chosen conducts and resolves a random race. It then stores every selection in
    /// GameSettings, saves, starts the game through MainMenu and hides this window.
    /// </summary>
    void InnerDoStartNewWorldOKLogic()
    {
        List<ConductType> futureConducts = new List<ConductType>();
        for ( int i = 0; i < chkListConducts.Count; i++ )
        {
            ZenmevelToggle chkConduct = chkListConducts[i];
            if ( !chkConduct.GetIsOn() )
                continue;

            // Skips any toggle index that has no matching entry in the conduct list.
            if ( i >= ConductTypeData.SortedListFromInstalledExpansions.Count )
                continue;
            ConductTypeData conductData = ConductTypeData.SortedListFromInstalledExpansions[i];
            futureConducts.Add( conductData.Type );
        }

        RaceType theRace;
        // Next's upper bound is exclusive, so with 4 races the index falls in 0 to 3.
        if ( cboPlayerFaction.GetSelectedItem() == null )
            theRace = RaceTypeData.List[Configuration.PermanentRandom.Next( 0, RaceTypeData.List.Count )].Type;
        else
            theRace = cboPlayerFaction.GetSelectedItem().Type;

        Game.Instance.GameSettings.LastMapType = MetaMapType.Default;
        Game.Instance.GameSettings.LastCombatDifficulty_MainGame = cboCombatDifficulty.GetSelectedItem().Difficulty;
        Game.Instance.GameSettings.LastStrategicDifficulty = cboStrategicDifficulty.GetSelectedItem().Difficulty;
        // Stores None rather than the rolled race when random was chosen, so random stays
        // preselected next time. theRace carries the actual race into the game start.
        Game.Instance.GameSettings.LastPlayerRace = cboPlayerFaction.GetSelectedItem() == null ? RaceType.None : cboPlayerFaction.GetSelectedItem().Type;
        Game.Instance.GameSettings.LastIronman = chkIronman.GetIsOn();
        // Clear followed by AddRange replaces the saved conducts instead of adding to them.
        Game.Instance.GameSettings.LastConducts.Clear();
        Game.Instance.GameSettings.LastConducts.AddRange( futureConducts );
        Game.Instance.GameSettings.LastStartingYearsIntoGame = StartingYearsIntoGameDropdown.GetSelectedItem();
        // Writes Standard when the dropdown was never built or has no selection.
        if ( cboSolarMapBackground != null && cboSolarMapBackground.GetSelectedItem() != null )
            Game.Instance.GameSettings.LastSolarMapBackgroundType = cboSolarMapBackground.GetSelectedItem().Type;
        else
            Game.Instance.GameSettings.LastSolarMapBackgroundType = SolarMapBackgroundType.Standard;
        if ( cboGameMode != null && cboGameMode.GetSelectedItem() != null )
            Game.Instance.GameSettings.LastGameModeType = cboGameMode.GetSelectedItem().Type;
        else
            Game.Instance.GameSettings.LastGameModeType = GameModeType.Standard;
        // Settings are saved before the game starts.
        Game.Instance.GameSettings.SaveToDisk();

        MainMenu.Instance.StartGameButton_HandleClick(
            Game.Instance.GameSettings.LastMapType,
            Game.Instance.GameSettings.LastCombatDifficulty_MainGame,
            Game.Instance.GameSettings.LastStrategicDifficulty,
            theRace,
            Game.Instance.GameSettings.LastConducts,
            false,
            Game.Instance.GameSettings.LastIronman,
            Game.Instance.GameSettings.LastStartingYearsIntoGame,
            Game.Instance.GameSettings.LastSolarMapBackgroundType,
            Game.Instance.GameSettings.LastGameModeType );

        // Hides the window after the start request.
        ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion
    #endregion
    #region Protected Methods

    #region Overriden Stuff for Subclasses
    #region PreShow
    protected override void SubclassPreShow()
    {
        SetFromControls();

        // Places OK 5 units to the right of Cancel on the same row.
        btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 5;
        btnConfirm.childBounds.y = btnCancel.childBounds.y;
    }
    #endregion

    #region PreRender
    protected override bool SubclassPreRender()
    {
        // Recenters on every render.
        CenterWindow();
        return base.SubclassPreRender();
    }
    #endregion
    #endregion

    #endregion

    #region Public Methods

    #region Show
    public void Show()
    {
        // Does nothing while the window is already shown.
        if ( ShouldBeDrawnNextGUIFrame )
            return;

        // Calls PreShow directly when the window has not been initialized yet.
        if ( !HasInitialized )
            PreShow();

        ShouldBeDrawnNextGUIFrame = true;
        SetFocus();

        // Shows the new-world hot tip each time unless the player has opted out of it.
        if ( !World.Instance.GetOptOut( OptOutType.StartNewWorldHotTips ) )
            Game.Instance.ShowOptOutPopup( Language.Current.GetValue( "HotTips_Header_StartNewWorldHotTips" ), Language.Current.GetValue( "HotTips_Body_StartNewWorldHotTips" ), OptOutType.StartNewWorldHotTips );
    }
    #endregion
    #endregion
}
