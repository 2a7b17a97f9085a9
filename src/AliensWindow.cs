/*
 * Lists every alien recorded in the world in a four-column grid of name, location, bleat count and
 * alive state, filtered by a row of race tabs along the top. SubclassInit builds the tab buttons,
 * the grid header and an OK button. Show makes the window visible, sets the tab and rebuilds the
 * grid rows through PopulateData, which reads the tab through GetRelatedRace. Clicking any cell of
 * an alien's row hands that alien and the current tab to AlienBleatsWindow and hides this window;
 * that window's Close later reopens it at the same tab. Controls can also be registered per tab,
 * so that switching tabs shows only that tab's set.
 */
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;


public class AliensWindow : AbstractZenmevelWindow
{
    public static AliensWindow Instance = new AliensWindow();

    public const AliensWindowTab DEFAULT_TAB = AliensWindowTab.All;

    /// <summary>
    /// Order matters: each value is the index of its button in tabButtons. Length is the count used
    /// to size that array and to end the button loop, not a real tab.
    /// </summary>
    public enum AliensWindowTab
    {
	    All = 0,
        Acutian,
        Andor,
        Boarine,
	    Burlust,
        Evuck,
        Peltian,
	    Skylaxian,
        Thoraxian,
        Length,
    }

    private AliensWindowTab currentTab = AliensWindowTab.All;

    /// <summary>
    /// Indexed by (int)tab and filled once in SubclassInit.
    /// </summary>
    readonly ZenmevelButton[] tabButtons = new ZenmevelButton[ (int)AliensWindowTab.Length ];
    /// <summary>
    /// Per-tab controls that SwitchToTab and Show make visible; a tab with no entry shows no extra
    /// controls.
    /// </summary>
    Dictionary<AliensWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AliensWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// Target list for AddControlToCurrentTab; StartAddingControlsToTab must run first so that the
    /// dictionary entry exists.
    /// </summary>
    AliensWindowTab tabCurrentlyAddingControlsTo = AliensWindowTab.All;

    private ZenmevelGrid AliensGrid = null;

    ZenmevelButton closeButton = null;


    AliensWindow()
    {
        AllowsDragging = false;
        DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;

        ShouldDrawUnderlyingBox = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    void SwitchToTab(AliensWindowTab NewTab, bool IsForPreShow)
    {
        // IsForPreShow forces the refresh even when the tab is unchanged, so the highlight and
        // control visibility can be set up for the tab that is already current.
        if (currentTab != NewTab || IsForPreShow)
        {
            // The old tab's button is restored before currentTab changes, leaving only the new one
            // yellow.
            tabButtons[(int) currentTab].RevertTextColorToDefault();
            currentTab = NewTab;
            tabButtons[(int) currentTab].TextColor = ColorMath.Yellow;
            HideAllTabSpecificElements();

            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();

            ShowElementsForTab(currentTab);
        }
    }

    void StartAddingControlsToTab(AliensWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        // Calling this twice for the same tab keeps the existing list instead of replacing it.
        if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
            tabSpecificControls.Add( tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>()  );
        StartNewAlternateContentForUnionedArea();
    }

    void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }

    void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<AliensWindowTab, List<AbstractZenmevelControl>> pair in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in pair.Value)
                control.IsVisible = false;
        }
    }

    void ShowElementsForTab(AliensWindowTab Tab)
    {
        if (!tabSpecificControls.ContainsKey(Tab))
            return;
        List<AbstractZenmevelControl> list = tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl control in list)
            control.IsVisible = true;
    }

    #region Building the Window

    protected override void SubclassInit()
    {
        BeginRow();
        {
            for(AliensWindowTab tab = AliensWindowTab.All; tab < AliensWindowTab.Length; tab++)
            {
                // A per-iteration copy is required: the for-loop variable is shared across
                // iterations, so capturing tab directly would leave every button holding Length,
                // which is out of range for tabButtons.
                AliensWindowTab tabForDelegate = tab;
                tabButtons[(int) tab] = AddButton(100, 26, Language.Current.GetValue("AliensWindowTab_" + tab.ToString()),
                           delegate (bool B) {
                               this.SwitchToTab(tabForDelegate, false);
                               PopulateData();
                           });
            }
        }
        EndRow();
        EndLayoutHorizontalSectionAndStartAnother();

        int nameColumnWidth = 200;
        int locationColumnWidth = 200;
        int bleatColumnWidth = 50;
        int aliveColumnWidth = 50;
        // Three 2-pixel gaps separate the four columns: 200 + 2 + 200 + 2 + 50 + 2 + 50 = 506.
        int totalWidth = nameColumnWidth + 2 + locationColumnWidth + 2 + bleatColumnWidth + 2 + aliveColumnWidth;

        AliensGrid = AddZenmevelGrid(totalWidth, 500);
        {
            // The header is row 0; PopulateData clears from row 1, so this row survives every
            // rebuild.
            ZenmevelGridRow headerRow = AliensGrid.AddRow();
            headerRow.MinimumHeight = 20;
            headerRow.MaximumHeight = 60;

            ZenmevelGridCell tmpCell = headerRow.AddCell(Language.Current.GetValue("AliensGrid_Name"), true);
            ZenmevelGridColumnDefinition tmpCol = AliensGrid.AddColumn();
            // Setting the minimum and maximum to the same value fixes each column's width.
            tmpCol.MinimumWidth = nameColumnWidth;
            tmpCol.MaximumWidth = nameColumnWidth;

            tmpCell = headerRow.AddCell(Language.Current.GetValue("AliensGrid_Location"), true);
            tmpCol = AliensGrid.AddColumn();
            tmpCol.MinimumWidth = locationColumnWidth;
            tmpCol.MaximumWidth = locationColumnWidth;

            tmpCell = headerRow.AddCell(Language.Current.GetValue("AliensGrid_Bleats"), true);
            tmpCol = AliensGrid.AddColumn();
            tmpCol.MinimumWidth = bleatColumnWidth;
            tmpCol.MaximumWidth = bleatColumnWidth;

            tmpCell = headerRow.AddCell(Language.Current.GetValue("AliensGrid_Alive"), true);
            tmpCol = AliensGrid.AddColumn();
            tmpCol.MinimumWidth = aliveColumnWidth;
            tmpCol.MaximumWidth = aliveColumnWidth;
        }



        closeButton = AddButton( 200, 26, Language.Current.GetValue("OK"),
            delegate(bool B)
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            } );

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Puts the OK button flush with the bottom edge and centres it horizontally; for example,
        // a window width of 600 and a button width of 200 give x = 300 - 100 = 200.
        this.closeButton.childBounds.y = this.Bounds.height - this.closeButton.childBounds.height;
        this.closeButton.childBounds.x = this.Bounds.width / 2 - this.closeButton.childBounds.width / 2;

        CenterWindow();
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();

        return true;
    }

    #endregion

    #region Opening and Closing
    public void Show( AliensWindowTab Tab )
    {
        // Ignored while the window is already open, so a second Show with another tab does not
        // change the tab.
        if (ShouldBeDrawnNextGUIFrame) return;

        if (!HasInitialized)
            PreShow();

        ShouldBeDrawnNextGUIFrame = true;
        // The tab is set directly rather than through SwitchToTab, so the tab button colours are
        // not changed here.
        this.currentTab = Tab;
        PopulateData();
        HideAllTabSpecificElements();
        ShowElementsForTab(currentTab);
    }

    private void PopulateData()
    {
        // Passing 1 keeps the header row built in SubclassInit.
        AliensGrid.ClearRowCellContents(1, true);

        // RaceType.None means no race filter.
        RaceType raceType = GetRelatedRace();

        // Iterates from the last stored alien down to the first, so later entries appear higher in
        // the grid.
        for (int i = World.Instance.AllAliensEver.Count - 1; i >= 0; i--)
        {
            Alien alien = World.Instance.AllAliensEver[i];
            if (raceType != RaceType.None && raceType != alien.Race)
                continue;
            ZenmevelGridRow row = AliensGrid.AddRow();

            row.MinimumHeight = 20;
            row.MaximumHeight = 200;
            // alien is declared inside the loop body, so each row's delegate captures its own
            // alien. All four cells share this delegate, so clicking anywhere in the row opens
            // that alien's bleats.
            ZenmevelButtonClickDelegate buttonClickDelegate = delegate (bool B) { this.OpenAlienBleatsScreen(alien); };

            ZenmevelGridCell cell = row.AddCell(alien.Name, BitmapFontType.ZektonWhiteBold, 12);
            cell.ClickDelegate = buttonClickDelegate;

            // A missing node is shown as a localised placeholder instead of a name.
            MetaMapNode node = World.Instance.FindMetaMapNodeByID(alien.ParentNodeID);
            cell = row.AddCell(node == null ? Language.Current.GetValue("AliensGrid_NullLocation") : node.Name, BitmapFontType.ZektonWhiteBold, 12);
            cell.ClickDelegate = buttonClickDelegate;

            cell = row.AddCell(alien.GetNumberOfBleats().ToString(), BitmapFontType.ZektonWhiteBold, 12);
            cell.ClickDelegate = buttonClickDelegate;

            // Dead aliens show No and all others show Yes.
            cell = row.AddCell(alien.IsDead ? Language.Current.GetValue("No") : Language.Current.GetValue("Yes"), BitmapFontType.ZektonWhiteBold, 12);
            cell.ClickDelegate = buttonClickDelegate;
        }
    }

    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        if (Bind == KeyBind.Cancel)
        {
            Close();
            return true;
        }

        return false;
    }

    #endregion

    public void HandleNotificationOfChangesFromAbilityProcessing()
    {
        this.PopulateData();
    }



    #region Lore

    /// <summary>
    /// Maps the current tab to its race. All, and any value without a case such as Length, give
    /// RaceType.None, which PopulateData treats as no filter.
    /// </summary>
    public RaceType GetRelatedRace()
    {
        switch (currentTab)
        {
            case AliensWindowTab.All:
                return RaceType.None;
            case AliensWindowTab.Acutian:
                return RaceType.Acutian;
            case AliensWindowTab.Andor:
                return RaceType.Andor;
            case AliensWindowTab.Boarine:
                return RaceType.Boarine;
            case AliensWindowTab.Burlust:
                return RaceType.Burlust;
            case AliensWindowTab.Evuck:
                return RaceType.Evuck;
            case AliensWindowTab.Peltian:
                return RaceType.Peltian;
            case AliensWindowTab.Skylaxian:
                return RaceType.Skylaxian;
            case AliensWindowTab.Thoraxian:
                return RaceType.Thoraxian;
            default:
                return RaceType.None;
        }
    }


    public void OpenAlienBleatsScreen(Alien Alien)
    {
        // Passes the current tab so that AlienBleatsWindow.Close can reopen this window on it.
        AlienBleatsWindow.Instance.Show(Alien, this.currentTab);
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    #endregion
}
