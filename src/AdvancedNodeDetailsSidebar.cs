/*
 * Shows a sidebar of detailed statistics for one map node, laid out as a two-column grid of label
 * and value rows, each row able to carry a hover tooltip. PerformPreGUILogic decides whether the
 * sidebar is drawn on the next frame. While it is drawn, SubclassPreRender rebuilds every row
 * through PopulateData and then sizes and places the window through PositionForFrame. PopulateData
 * gets its node from GetRelatedNode, adds a title row, and then adds one collapsible sub-header
 * per section, calling that section's Section_ method only when its show_ flag is set. Clicking a
 * sub-header flips the flag, so the section appears or disappears on the next rebuild. Every row
 * is built by the Helper_ methods, which all write into the shared Grid field.
 */
using System;
using UnityEngine;

public class AdvancedNodeDetailsSidebar : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance, because the constructor is private. Every caller therefore shares one
    /// grid and one set of section toggle flags.
    /// </summary>
    public static AdvancedNodeDetailsSidebar Instance = new AdvancedNodeDetailsSidebar();

    /// <summary>
    /// Created in SubclassInit and refilled by PopulateData on each pre-render. PositionForFrame
    /// reads its row count and resizes it, so SubclassInit must have run before either of those
    /// methods.
    /// </summary>
    private ZenmevelGrid Grid;

    /// <summary>
    /// Sets fixed window behaviour: palette style, no dragging, never auto-closed, drawn on the
    /// lower world-map popup layer, with a white-text panel as the background style and the
    /// underlying box drawn.
    /// </summary>
    private AdvancedNodeDetailsSidebar()
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        DrawLayer = DrawLayer.PreGUI_LowerWorldMapPopups;
        CanBeAutoClosed = false;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ShouldDrawUnderlyingBox = true;
    }

    /// <summary>
    /// The only state kept here is the grid and the section flags, and this override changes
    /// neither of them.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {

    }

    /// <summary>
    /// Builds the grid shell that every later rebuild fills. It has a first row fixed at 32 pixels
    /// and two columns of fixed width: labels aligned left and values centered.
    /// </summary>
    protected override void SubclassInit()
    {
        int FirstCellPixelWidth = 290;
        int SecondCellPixelWidth = 150;

        // The row width adds 2 pixels after each cell: 290 + 2 + 150 + 2 = 444. The grid starts
        // 400 pixels tall until PositionForFrame sets its real height.
        int RowPixelWidth = FirstCellPixelWidth + 2 + SecondCellPixelWidth + 2;
        Grid = AddZenmevelGrid(RowPixelWidth, 400);
        Grid.FreezeFirstRow = true;
        Grid.DoFakeRendersForInputSizing = true; // this is necessary to get accurate summing for rows with multiple columns
        // This first row uses the same 32-pixel height that Helper_AddHeaderRow later gives the
        // node title row.
        ZenmevelGridRow row = Grid.AddRow();
        row.MinimumHeight = 32;
        row.MaximumHeight = 32;
        ZenmevelGridColumnDefinition column = Grid.AddColumn();
        column.Alignment = TextAlign.Left;
        // Minimum and maximum are equal, so the label column is always exactly 290 pixels wide
        // whatever its text.
        column.MinimumWidth = FirstCellPixelWidth;
        column.MaximumWidth = FirstCellPixelWidth;
        column.AddedWidthForTextWrapping = 10000;
        column = Grid.AddColumn();
        column.Alignment = TextAlign.Center;
        // The value column is likewise pinned, to 150 pixels, and its text is centered.
        column.MinimumWidth = SecondCellPixelWidth;
        column.MaximumWidth = SecondCellPixelWidth;
        column.AddedWidthForTextWrapping = 10000;
        // The grid itself has no background because each row sets its own: striping in
        // Helper_AddRow and state colors in the header helpers.
        Grid.BackgroundStyle = null;

        // Gives the window an initial height and position before it is first rendered. The same
        // call is repeated on each pre-render, once the rows are known.
        PositionForFrame();
    }

    /// <summary>
    /// Sets ShouldBeDrawnNextGUIFrame through a cascade in which the first matching branch wins, so
    /// the order of the branches matters. The node summary branch comes before the HUD, trial,
    /// blocking-window, narrative and overlay checks. While a node is being viewed, the sidebar is
    /// therefore shown even if the HUD is hidden or another overlay is active. The five checks
    /// above that branch still hide it in every case: game start, a HUD-suppressing window, no
    /// local account, the escape menu, and non-simulation combat.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if (Game.Instance.RunStatus == RunStatus.GameStart) // never draw this on the game start splash
            ShouldBeDrawnNextGUIFrame = false;
        else if (ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
            ShouldBeDrawnNextGUIFrame = false;
        else if (Game.Instance.LocalPlayerAccount == null)
            ShouldBeDrawnNextGUIFrame = false;
        else if (EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame) // if the escape menu is open, do not draw this
            ShouldBeDrawnNextGUIFrame = false;
        else if (World.Instance.GetIsInNonSimulationCombat())
            ShouldBeDrawnNextGUIFrame = false;
        else if (NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
            ShouldBeDrawnNextGUIFrame = true; // if the Node Summary window is up (if the player is viewing a node), draw this as well
        else if (!Game.Instance.ShowGameHUD)
            ShouldBeDrawnNextGUIFrame = false;
        else if (World.Instance.HasTrialExpiredForThisGame)
            ShouldBeDrawnNextGUIFrame = false;
        else if (Game.Instance.GetBlockingWindowShowing() != null)
            ShouldBeDrawnNextGUIFrame = false;
        else if (World.Instance.QueuedNarrativePages.Count > 0)
            ShouldBeDrawnNextGUIFrame = false;
        else if (World.Instance.CurrentOverlay != OverlayType.AdvancedNodeDetails)
            ShouldBeDrawnNextGUIFrame = false;
        else
            ShouldBeDrawnNextGUIFrame = true;

        // A second gate that runs only when the cascade allowed drawing. With no node, or with a
        // market-dockable node, the sidebar hides. PopulateData checks the same two conditions and
        // adds no rows for them.
        if (ShouldBeDrawnNextGUIFrame)
        {
            MetaMapNode node = GetRelatedNode();
            if (node == null)
                ShouldBeDrawnNextGUIFrame = false;
            else if (node.TypeData.IsMarketDockable)
                ShouldBeDrawnNextGUIFrame = false;
        }

        // On each call that leaves the sidebar hidden, ReinitializeForNewGame is invoked. This
        // happens even though the sidebar is not starting a new game.
        if (!ShouldBeDrawnNextGUIFrame)
            ReinitializeForNewGame();
    }

    /// <summary>
    /// Picks the node to describe. When the node summary window is open, it is that window's node.
    /// Otherwise it is the node where the home fleet is docked. The result can be null, and both
    /// callers treat null as nothing to show.
    /// </summary>
    public MetaMapNode GetRelatedNode()
    {
        if (NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
            return NodeSummaryWindow.Instance.RelatedNode;
        return World.Instance.GetHomeFleetDockedNode(); // otherwise, try to find the player's node
    }

    /// <summary>
    /// PopulateData must run first, because PositionForFrame picks the grid height from the row
    /// count that the rebuild leaves behind. A grid with no rows returns false and skips the base
    /// pre-render.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        PopulateData();
        PositionForFrame();

        if (Grid.Rows.Count == 0)
            return false;
        return base.SubclassPreRender();
    }

    /// <summary>
    /// An empty grid gets height 0. Otherwise the height fills the screen less a margin: 30 pixels
    /// while the node summary is open, 215 otherwise. At an ActualHeight of 1080 that gives 1050 or
    /// 865 pixels. The window is then fitted to its controls and pinned to the top right corner.
    /// </summary>
    private void PositionForFrame()
    {
        if (Grid.Rows.Count == 0)
            Grid.SetHeight(0);
        else
            if (NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
                Grid.SetHeight(Game.Instance.ActualHeight - 30);
            else
                Grid.SetHeight(Game.Instance.ActualHeight - 215);

        SetFromControls();
        CenterTopRightWindow(0, 0);

        // When the notification sidebar is showing, this window moves left by that sidebar's width
        // plus a 30-pixel gap. This order matters because it must come after CenterTopRightWindow,
        // which would otherwise overwrite the X position.
        if (NotificationSidebar.Instance.ShouldBeDrawnNextGUIFrame)
        {
            float widthofNotificationbar = NotificationSidebar.Instance.Bounds.width;

            // Worked example: with Bounds.x at 1476 and a notification bar 300 wide, the new X is
            // 1476 - 300 - 30 = 1146.
            SetX(Mathf.RoundToInt(Bounds.x - widthofNotificationbar-30));
        }
    }

    /// <summary>
    /// Rebuilds every row for the current node, in on-screen order: a title row, optional event and
    /// disease rows, and then the collapsible sections. Which sections appear depends on the node's
    /// type and on two game mechanics.
    /// </summary>
    private void PopulateData()
    {
        // Runs before the node checks below. The grid is therefore cleared even when the method
        // then returns without adding any rows.
        Grid.ClearRowCellContents(0, true);

        // Both mechanic flags are read once per rebuild and passed down. The detailed-stats flag
        // gates whole sections and individual rows. The raw-resources flag gates the resources
        // section and some buildings.
        bool areDetailedStatsEnabled = GameMechanicType.DetailedPlanetStats.GetData()
                                                                           .GetIsEnabled();
        bool areRawResourcesEnabled = GameMechanicType.PlanetaryRawResources.GetData()
                                                                            .GetIsEnabled();
        MetaMapNode node = GetRelatedNode();
        if (node == null)
            return;
        if (node.TypeData.IsMarketDockable)
            return; // do not gather data or populate the sidebar

        // Major dockable nodes are titled with their own name. For other nodes, the type's name is
        // a format string that receives the owner's name as {0}. The empty tooltip and null click
        // delegate leave this title row inert.
        if (node.TypeData.IsMajorDockableNode)
            Helper_AddHeaderRow(node.Name, "", null); // we use a different name for major planets
        else
            Helper_AddHeaderRow(string.Format(node.TypeData.Name, node.Owner.Name), "", null);

        // The event's name goes in the label cell and the localized word for event goes in the
        // value cell. This is the reverse of the disease row below, where the label is the
        // localized word.
        if (node.CurrentEvent != null)
            Helper_AddRow(node.CurrentEvent.Type.GetData()
                                                .Name,
                          Language.Current.GetValue("NodeSummary_Event"),
                          node.CurrentEvent.Type.GetData()
                                                 .Description,
                          false);
        // A disease adds its own row, then a row for the infected population stockpile. That
        // second row is still subject to the stockpile's own CalculateShouldShowFor check.
        if (node.CurrentDisease != DiseaseType.None)
        {
            Helper_AddRow(Language.Current.GetValue("NodeSummary_Disease"),
                          node.CurrentDisease.GetData()
                                                 .Name,
                          node.CurrentDisease.GetData()
                                                 .Description,
                          false);

            Helper_DoStockpileItemTypeRow(node,
                                          StockpileItemType.InfectedPopulation);
        }

        // Each section follows the same pattern: its sub-header is always added, but its rows only
        // when its flag is true. The click lambda ignores its bool argument and just flips the
        // field. The change shows up on the next PopulateData call, when the section is rebuilt or
        // left out.
        Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_LocationDetails"), "", show_Section_LocationData, delegate(bool @in) { show_Section_LocationData = !show_Section_LocationData; });
        if (show_Section_LocationData)
            Section_LocationData(node, areDetailedStatsEnabled);
        Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_OwnerDetails"), "", show_Section_OwnerData, delegate(bool @in) { show_Section_OwnerData = !show_Section_OwnerData; });
        if (show_Section_OwnerData)
            Section_OwnerData(node, areDetailedStatsEnabled);

        // Major dockable nodes get the full set of sections. RCI appears only when that mechanic
        // is on. Population always appears. Budget, construction, construction quality and
        // buildings need detailed stats, resources needs raw resources, and compatibility with
        // other races needs detailed stats again.
        if (node.TypeData.IsMajorDockableNode)
        {
            RaceState state = node.Owner.State;
            if (GameMechanicType.RCIData.GetData().GetIsEnabled())
            {
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_RCIDetails"), "", show_Section_RCIData, delegate(bool @in) { show_Section_RCIData = !show_Section_RCIData; });
                if (show_Section_RCIData)
                    Section_RCIData(node, areDetailedStatsEnabled);
            }
            Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_PopulationDetails"), "", show_Section_PopulationData, delegate(bool @in) { show_Section_PopulationData = !show_Section_PopulationData; });
            if (show_Section_PopulationData)
                Section_PopulationData(node, areDetailedStatsEnabled);
            if (areDetailedStatsEnabled)
            {
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_BudgetDetails"), "", show_Section_BudgetData, delegate(bool @in) { show_Section_BudgetData = !show_Section_BudgetData; });
                if (show_Section_BudgetData)
                    Section_BudgetData(node, areDetailedStatsEnabled);
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_ConstructionDetails"), "", show_Section_ConstructionData, delegate(bool @in) { show_Section_ConstructionData = !show_Section_ConstructionData; });
                if (show_Section_ConstructionData)
                    Section_ConstructionData(node, areDetailedStatsEnabled);
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_ConstructionQuality"), "", show_Section_ConstructionQuality, delegate(bool @in) { show_Section_ConstructionQuality = !show_Section_ConstructionQuality; });
                if (show_Section_ConstructionQuality)
                    Section_ConstructionQuality(node, areDetailedStatsEnabled);
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_BuildingDetails"), "", show_Section_BuildingData, delegate(bool @in) { show_Section_BuildingData = !show_Section_BuildingData; });
                // Buildings also receive the raw-resources flag, so that buildings which need that
                // mechanic can be hidden when it is off.
                if (show_Section_BuildingData)
                    Section_BuildingData(node, areDetailedStatsEnabled, areRawResourcesEnabled);
            }
            if (areRawResourcesEnabled)
            {
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_ResourcesDetails"), "", show_Section_ResourcesData, delegate(bool @in) { show_Section_ResourcesData = !show_Section_ResourcesData; });
                if (show_Section_ResourcesData)
                    Section_ResourcesData(node, areDetailedStatsEnabled);
            }
            if (areDetailedStatsEnabled)
            {
                Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_CompatibilityOtherDetails"), "", show_Section_CompatibilityOtherData, delegate(bool @in) { show_Section_CompatibilityOtherData = !show_Section_CompatibilityOtherData; });
                if (show_Section_CompatibilityOtherData)
                    Section_CompatibilityOtherData(node);
            }
        }
        else
        {
            // Non-major nodes only get the construction and construction quality sections,
            // whatever the detailed-stats setting. They share the same two flags as the major-node
            // versions.
            Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_ConstructionDetails"), "", show_Section_ConstructionData, delegate(bool @in) { show_Section_ConstructionData = !show_Section_ConstructionData; });
            if (show_Section_ConstructionData)
                Section_ConstructionData(node, areDetailedStatsEnabled);
            Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_ConstructionQuality"), "", show_Section_ConstructionQuality, delegate(bool @in) { show_Section_ConstructionQuality = !show_Section_ConstructionQuality; });
            if (show_Section_ConstructionQuality)
                Section_ConstructionQuality(node, areDetailedStatsEnabled);
        }
        // Space defenses come last for every node type, major or not.
        Helper_AddSubHeaderRow(Language.Current.GetValue("AdvancedSection_SpaceDefensesDetails"), "", show_Section_SpaceDefensesData, delegate(bool @in) { show_Section_SpaceDefensesData = !show_Section_SpaceDefensesData; });
        if (show_Section_SpaceDefensesData)
            Section_SpaceDefensesData(node, areDetailedStatsEnabled);
    }

    // Bools for toggling the sections: we declare all of them on one line since they all have the same type (bool) and "default" value (false)
    bool show_Section_LocationData = false, show_Section_OwnerData = false, show_Section_RCIData = false, show_Section_PopulationData = false, show_Section_BudgetData = false, show_Section_ConstructionData = false, show_Section_ConstructionQuality = false,
            show_Section_BuildingData = false, show_Section_ResourcesData = false, show_Section_SpaceDefensesData = false, show_Section_CompatibilityOtherData = false;

    /// <summary>
    /// Lists what kind of place the node is, the owner's compatibility with it, its land and junk
    /// figures, and its moons.
    /// </summary>
    private void Section_LocationData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        // The planet type is used when the node has one and it is not None. Otherwise the label
        // falls back to the node type's non-race-specific name and description.
        if (node.PlanetTypeData != null && node.PlanetTypeData.Type != PlanetType.None)
            Helper_AddRow(node.PlanetTypeData.Name,
                          Language.Current.GetValue("NodeSummary_LocationType"),
                          node.PlanetTypeData.Description,
                          false);
        else
            Helper_AddRow(node.TypeData.NonRaceSpecificName,
                          Language.Current.GetValue("NodeSummary_LocationType"),
                          node.TypeData.Description,
                          false);

        // Owner compatibility is shown only for major nodes the player does not own. It is
        // formatted with exactly two decimals, so 0.756 becomes "0.76".
        if (node.TypeData.IsMajorDockableNode && !node.GetIsPlayerOwned())
        {
            Helper_AddRow(Language.Current.GetValue("NodeSummary_OwnerCompatibility"),
                          node.Owner.State.GetCompatibilityForNonRCISpecific(node)
                                                .ToString("0.00"),
                          Language.Current.GetValue("NodeSummary_PlanetCompatibility"),
                          false);
        }

        string suffix;
        // Land area, unusable land area and space junk appear only when detailed stats are on and
        // the node is major. All three use the int overload of Helper_AddRow, so a zero value is
        // shown grayed.
        if (areDetailedStatsEnabled && node.TypeData.IsMajorDockableNode)
        {
            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_LandArea"), node.UsableLandArea, "m km^2",
                          Language.Current.GetValue("AdvancedDetailsTooltip_LandArea"));

            suffix = "";
            // The first assignment is overwritten at once. The tooltip suffix shows the budget
            // share for land expansion as a percentage with up to two decimals: a share of 0.125
            // shows as "12.5", and 0.1 shows as "10".
            suffix = "\n\n" + string.Format(Language.Current.GetValue("AdvancedDetails_UnusableLandArea_TooltipSuffix"),
                                               (node.BudgetPercentages[PlanetaryBudgetCategory.UsableLandAreaExpansion] * 100f)
                                               .ToString("0.##")
                                               );
            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_UnusableLandArea"), node.UnusableLandArea, "m km^2",
                          Language.Current.GetValue("AdvancedDetailsTooltip_UnusableLandArea") + suffix);
            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_SpaceJunkBuildup"),
                          node.SpaceJunkBuildup,
                          "",
                          Language.Current.GetValue("PlanetInventoryTooltip_SpaceJunkBuildup"));
        }

        // Major nodes list their stockpile of uncolonized moons, then one row per raw resource
        // type that has at least one colonized moon. Types with zero moons add no row, so none of
        // these rows is ever grayed.
        if (node.TypeData.IsMajorDockableNode)
        {
            Helper_DoStockpileItemTypeRow(node, StockpileItemType.UncolonizedMoons);
            for (PlanetRawResourceType rawType = PlanetRawResourceType.Cesium;
                 rawType < PlanetRawResourceType.Length; rawType++)
            {
                int moons = node.ColonizedMoonsForResources[rawType];
                if (moons > 0)
                    Helper_AddRow(string.Format(Language.Current.GetValue("ColonizedMoonType"),
                                                rawType.GetData()
                                                       .Name), moons,
                                   "",
                                   "");
            }
        }
    }

    /// <summary>
    /// Describes who controls the node. A player-owned node shows only the controlled-by-you row
    /// and any outsourced contract. Any other node shows the owner race, its attitudes toward the
    /// other races, influence, alliance and informant status. The diplomat row is added after both
    /// branches for every node the player does not own.
    /// </summary>
    private void Section_OwnerData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        if (node.GetIsPlayerOwned(true))
        {
            Helper_AddRow(Language.Current.GetValue("NodeSummary_OwnerSmall"),
                Language.Current.GetValue("NodeSummaryWindow_ControlledByYou"),
                "",
                false);
            
                // Added only while an outsourcing contract exists. The label takes the contract
                // type's name and the value takes the remaining time, each through a localized
                // format string.
                if (node.OutsourcedContract != null)
                    Helper_AddRow(string.Format(
                    Language.Current.GetValue("OutsourcedFor"),
                    node.OutsourcedContract.TypeData.Name),
                        string.Format(
                            Language.Current.GetValue("NodeSummaryWindow_Outsourced"),
                            node.OutsourcedContractRemainingTime),
                        "",false);

                

        }
        else
        {
            // Both cells prefix the owner's plural name with its color tag. The tooltip then
            // switches back to white with [#ffffff] before the owner description, so the
            // description is not drawn in the race color.
            Helper_AddRow(Language.Current.GetValue("NodeSummary_OwnerSmall"),
                          node.Owner.ColorHex + node.Owner.NamePlural,
                          node.Owner.ColorHex + node.Owner.NamePlural + "[#ffffff]\n"
                                                 + node.Owner.Description,
                          false);

            // Collects one localized attitude line for every race in the world except the owner
            // itself. The result becomes the tooltip of the influence row below.
            string Attitudes = Language.Current.GetValue("AttitudesPrefix")
                               + "[#ffffff]";

            for (int i = 0; i < World.Instance.Races.Count; i++)
            {
                RaceState state = World.Instance.Races[i];
                if (state == node.Owner.State)
                    continue;
                string attitude = node.Owner.State.GetAttitudeString(state.TypeData.Type);
                Attitudes += "\n" + string.Format(Language.Current.GetValue(
                                                      "AttitudesLine"), state.TypeData.Name,
                                                  attitude);
            }

            if (!node.GetIsPlayerOwned(true))
                Helper_AddRow(Language.Current.GetValue("NodeSummary_InfluenceWithOwner"),
                               node.Owner.State.GetInfluenceString(),
                              Attitudes,
                              false);

            // The alliance row appears only when the owner is in an alliance; None adds nothing.
            if (node.Owner.State.CurrentAlliance != AllianceType.None)
            {
                Helper_AddRow(Language.Current.GetValue("NodeSummary_OwnerAlliance"),
                              node.Owner.State.CurrentAlliance.GetData()
                                                                    .Name,
                              node.Owner.State.CurrentAlliance.GetData()
                                                                    .Description,
                              false);
            }
            // Informant status is reported only for major nodes. Exactly one of the two rows is
            // added, depending on HasPlayerInformant.
            if (node.TypeData.IsMajorDockableNode)
            {
                if (!node.GetIsPlayerOwned(true))
                {
                    if (node.HasPlayerInformant)
                        Helper_AddRow(Language.Current.GetValue("NodeSummary_HasInformant"),
                                      "",
                                      Language.Current.GetValue("NodeSummary_InformantTooltip"),
                                      false);
                    else
                        Helper_AddRow(Language.Current.GetValue("NodeSummary_HasNoInformant"),
                                      "",
                                      Language.Current.GetValue("NodeSummary_NoInformantTooltip"),
                                      false);
                }
            }
        }
        // This sits outside the if/else above, so it runs for any node the player does not own.
        // The diplomat flag is read from the owner race's state, not from the node.
        if (!node.GetIsPlayerOwned(true)) {
                if (node.Owner.State.HasPlayerDiplomat)
                    Helper_AddRow(Language.Current.GetValue("NodeSummary_HasDiplomat"),
                                  "",
                                  Language.Current.GetValue("NodeSummary_DiplomatTooltip"),
                                  false);
                else
                    Helper_AddRow(Language.Current.GetValue("NodeSummary_HasNoDiplomat"),
                                  "",
                                  Language.Current.GetValue("NodeSummary_NoDiplomatTooltip"),
                                  false);
            }
    }

    /// <summary>
    /// Adds two rows for each RCI bar, from Economic up to Length: the bar's value with its named
    /// range, then the owner's compatibility for that bar.
    /// </summary>
    private void Section_RCIData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        for (RCIBarType barRaw = RCIBarType.Economic; barRaw < RCIBarType.Length;
             barRaw++)
        {
            // The literal display value drives both the text and the range lookup.
            // RCIRangeTypeData.GetRangeFor maps the number to a named band, which is shown in
            // parentheses.
            float value = node.GetRCIImpact(barRaw, RCIImpact.DisplayOnly_LiteralValue);
            string rangeText = RCIRangeTypeData.GetRangeFor(value).GetData()
                                                                               .Name;

            // Builds the tooltip text in a character buffer: the bar name in a highlight color,
            // then the value and range in white, an optional trending line, the bar description,
            // and finally the node's specific impacts.
            ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
            buffer.Add("[#ffee9c]")
                   .Add(barRaw.GetData()
                                  .Name)
                   .Add("[#ffffff] ")
                   .Add(value.ToString("0.##"))
                   .Add(" (")
                   .Add(rangeText)
                   .Add(")");
            // Only the single bar the node marks as trending gets the up or down line.
            // TrendingPositive chooses which localized text is used.
            if (node.TrendingRCIValue == barRaw)
            {
                buffer.Add("\n");
                if (node.TrendingPositive)
                    buffer.Add(Language.Current.GetValue("OverlayDataRCITrendingUp"));
                else
                    buffer.Add(Language.Current.GetValue("OverlayDataRCITrendingDown"));
            }

            buffer.Add("[#ffffff]\n");
            buffer.Add(barRaw.GetData()
                                     .Description);
            // The node appends its own per-bar breakdown to the end of the tooltip buffer.
            node.WriteSpecificRCIImpactsToBuffer(barRaw, buffer);
            string firstCell = "";
            string secondCell = "";
            // The trending bar's label is prefixed with the trend text and a white color tag, so
            // the trend also shows without hovering.
            if (node.TrendingRCIValue == barRaw)
            {
                firstCell += node.TrendingPositive
                                 ? Language.Current.GetValue("OverlayDataRCITrendingUp")
                                 : Language.Current.GetValue("OverlayDataRCITrendingDown");
                firstCell += ":[#ffffff]   ";
            }

            firstCell += barRaw.GetData()
                                          .Name;
            // Worked example: a value of 3.456 in a band named Stable gives "3.46 (Stable)". A
            // value of 2.5 gives "2.5 (...)", because "0.##" drops trailing zeros.
            secondCell = value.ToString("0.##") + " (" + rangeText + ")";
            Helper_AddRow(
                          firstCell,
                          secondCell,
                          buffer.ToString(), false);
            // Both localization keys are built from the bar's enum name. For the Economic bar, the
            // label key is "NodeSummary_OwnerCompatibility_Economic" and the tooltip key is
            // "NodeSummary_PlanetCompatibility_Economic".
            Helper_AddRow(Language.Current.GetValue("NodeSummary_OwnerCompatibility_" + barRaw),
                          node.Owner.State.GetCompatibilityFor(barRaw,
                                                                    node,
                                                                    RCIImpact
                                                                        .DisplayOnly_CompatibilityValue)
                              .ToString("0.00"),
                          Language.Current.GetValue("NodeSummary_PlanetCompatibility_" + barRaw),
                          false);
        }
    }

    /// <summary>
    /// Lists population totals, civilians and soldiers, birth and death rates, minorities,
    /// stockpiled groups and spy probes. Most counts use the int overload, so they are shown in
    /// millions with an "m" suffix and grayed at zero.
    /// </summary>
    private void Section_PopulationData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
                    // Total population is always listed. The equilibrium figure is added only with
                    // detailed stats.
                    Helper_AddRow(Language.Current.GetValue("AdvancedDetails_TotalPopulation"), node.GetTotalPopulation(true),
                        "m",
                        Language.Current.GetValue("PlanetInventoryTooltip_Population"));
                    if (areDetailedStatsEnabled)
                    {
                        Helper_AddRow(Language.Current.GetValue("AdvancedDetails_EquilibriumPopulation"),
                            node.GetEquilibriumPopulation(), "m",
                            Language.Current.GetValue("AdvancedDetailsTooltip_EquilibriumPopulation"));
                    }

        // The owner's desired soldier share picks the rows. At 0 or below, only civilians are
        // shown. Between 0 and 1, civilians, soldiers and ground power are shown. At 1 or above,
        // only soldiers and ground power are shown.
        if (node.Owner.DesiredGroundSoldierPercentage <= 0) {
            Helper_AddRow(ProfessionType.Civilians.GetData()
                                                               .Name,
                           node.Population[ProfessionType.Civilians],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Civilians"));
        }
        else if (node.Owner.DesiredGroundSoldierPercentage < 1f)
        {
            Helper_AddRow(ProfessionType.Civilians.GetData()
                                                                  .Name,
                           node.Population[ProfessionType.Civilians],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Civilians"));
            Helper_AddRow(ProfessionType.GroundSoldiers.GetData()
                                                                  .Name,
                           node.Population[ProfessionType.GroundSoldiers],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Soldiers"));
            // Ground power is passed through GetNumberFormattedBillionsTrillions and then given to
            // the string overload, so it is never grayed, even at zero.
            Helper_AddRow(Language.Current.GetValue("PlanetInventory_GroundPower"),
                          Configuration.GetNumberFormattedBillionsTrillions(node.GetEffectiveLocalGroundPower(true),
                                                                            true),
                          Language.Current.GetValue(
                              "PlanetInventoryTooltip_GroundPower"),
                              false);
        }
        else
        {
            // At a soldier share of 1 or above, a betrayal-controlled race gets its own localized
            // soldier label, while the count still comes from the GroundSoldiers profession.
            if (node.Owner.State.IsBetrayalControlledRace)
                Helper_AddRow(Language.Current.GetValue("HydralStandinRace_PopulationSoldiers"),
                               node.Population[ProfessionType.GroundSoldiers],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Soldiers"));
            else
                Helper_AddRow(ProfessionType.GroundSoldiers.GetData()
                                                                  .Name,
                               node.Population[ProfessionType.GroundSoldiers],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Soldiers"));
            Helper_AddRow(Language.Current.GetValue("PlanetInventory_GroundPower"),
                          Configuration.GetNumberFormattedBillionsTrillions(node.GetEffectiveLocalGroundPower(true),
                                                                            true),
                          Language.Current.GetValue(
                              "PlanetInventoryTooltip_GroundPower"),
                              false);
        }

        // The personnel transport row gets an extra tooltip suffix with the transport budget
        // share; see Helper_DoStockpileItemTypeRow.
        Helper_DoStockpileItemTypeRow(node, StockpileItemType.PersonnelTransports);

        if (areDetailedStatsEnabled)
        {
            // For non-robotic owners with detailed stats on, the nine child brackets are summed
            // into one row labelled with the first bracket's name. For example, brackets of 3, 2
            // and seven zeros show as "5m".
            if (!node.Owner.IsRobotic)
                Helper_AddRow(
                               ProfessionType.Children1.GetData()
                                                                                       .Name,
                               node.Population[ProfessionType.Children1]
                               + node.Population[ProfessionType.Children2]
                               + node.Population[ProfessionType.Children3]
                               + node.Population[ProfessionType.Children4]
                               + node.Population[ProfessionType.Children5]
                               + node.Population[ProfessionType.Children6]
                               + node.Population[ProfessionType.Children7]
                               + node.Population[ProfessionType.Children8]
                               + node.Population[ProfessionType.Children9],
                              "m",
                             Language.Current.GetValue(
                                   "PlanetInventoryTooltip_Children"));
            
            
            
            // Robotic owners show the minimum and maximum birth rates as manufacturing rates, with
            // no "m" suffix and no death rates. Other owners show all four rates in millions.
            if (node.Owner.IsRobotic)
            {
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ManufacturingRate_Min"),
                              node.GetMinimumBirthRate(node.Owner.Type),
                              "",
                              Language.Current.GetValue("AdvancedDetailsTooltip_ManufacturingRate_Min"));
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ManufacturingRate_Max"),
                              node.GetMaximumBirthRate(node.Owner.Type),
                              "",
                              Language.Current.GetValue("AdvancedDetailsTooltip_ManufacturingRate_Max"));
            }
            else
            {
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_BirthRate_Min"),
                              node.GetMinimumBirthRate(node.Owner.Type), "m",
                              Language.Current.GetValue("AdvancedDetailsTooltip_BirthRate_Min"));
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_BirthRate_Max"),
                              node.GetMaximumBirthRate(node.Owner.Type), "m",
                              Language.Current.GetValue("AdvancedDetailsTooltip_BirthRate_Max"));
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_DeathRate_Min"),
                              node.GetMinimumDeathRate(node.Owner.Type), "m",
                              Language.Current.GetValue("AdvancedDetailsTooltip_DeathRate_Min"));
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_DeathRate_Max"),
                              node.GetMaximumDeathRate(node.Owner.Type), "m",
                              Language.Current.GetValue("AdvancedDetailsTooltip_DeathRate_Max"));
            }
        }

        // For every race, each minority population kind with a nonzero count becomes its own row.
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
        {
            ZenmevelEnumIndexedArray_MinorityPopulationType<int> minorityData =
                node.MinorityPopulation[race];
            // A race with no minority data on this node is skipped entirely.
            if (minorityData == null)
                continue;
            for (MinorityPopulationType minorityType = MinorityPopulationType.Expatriate;
                 minorityType < MinorityPopulationType.Length; minorityType++)
            {
                int count = minorityData[minorityType];
                if (count == 0)
                    continue;
                // The label format receives the race name as {0} and the localized minority kind
                // as {1}. The tooltip key is built from the kind's enum name.
                Helper_AddRow(String.Format(
                                   Language.Current.GetValue(
                                       "AdvancedDetails_MinorityPopulation"),
                                   race.GetData()
                                                              .Name,
                                   Language.Current.GetValue(
                                       "MinorityPopulationType_"
                                       + minorityType)), count,
                               "m",
                              Language.Current.GetValue("AdvancedDetailsTooltip_MinorityType_"
                                              + minorityType));
            }
        }

        // Smugglers, demonstrators and insurgents each appear only when their stockpile type's
        // CalculateShouldShowFor allows it for this node.
        Helper_DoStockpileItemTypeRow(node, StockpileItemType.Smugglers);
        Helper_DoStockpileItemTypeRow(node,
                                      StockpileItemType.AntiFederationDemonstrators);
        Helper_DoStockpileItemTypeRow(node,
                                      StockpileItemType.AntiFederationInsurgents);

        // Adds one row per race that has at least one spy probe at the node. Races at zero or
        // below are skipped, so no spy probe row is ever grayed.
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
        {
            RaceType race2 = race;
            int spies = node.SpyProbesByRace[race];
            if (spies <= 0)
                continue;
             Helper_AddRow(String.Format(
                             Language.Current.GetValue(
                                 "PlanetaryInventoryField_SpyProbes"),
                             race.GetData()
                                                        .Name), spies.ToString(),
                            Language.Current.GetValue(
                                 "PlanetInventoryTooltip_SpyProbes"),
                               false);
        }
    }

    /// <summary>
    /// Adds one row per budget category, from ArmadaImprovement up to Length. Every row is shown,
    /// including zero, and none is grayed because each goes through the string overload.
    /// </summary>
    private void Section_BudgetData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        for (PlanetaryBudgetCategory category = PlanetaryBudgetCategory.ArmadaImprovement;
             category < PlanetaryBudgetCategory.Length; category++)
        {
            // The effective fraction is shown as a percentage with up to two decimals: 0.25 shows
            // as "25%" and 0.33333 as "33.33%". Both localization keys come from the category's
            // enum name.
            Helper_AddRow(Language.Current.GetValue("PlanetaryBudgetCategory_Name_" + category.ToString()),
                          (node.GetEffectiveBudgetPercentage(category) * 100f).ToString("0.##")+"%",
                          Language.Current.GetValue("BudgetLineItem")+Language.Current.GetValue("PlanetaryBudgetCategory_Name_" + category.ToString()) + "\n" + Language.Current.GetValue("PlanetaryBudgetCategory_Tooltip_" + category.ToString()),
                          false);
        }
    }

    private void Section_ConstructionData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        // The rows themselves are built by Helper_DoConstructionRows.
        Helper_DoConstructionRows(node);
    }

    /// <summary>
    /// Shows the node's ship and building construction multipliers. The text describing how each
    /// multiplier is made up is appended to its tooltip.
    /// </summary>
    private void Section_ConstructionQuality(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        float armadaConstructionQuality = node.GetDefenseShipConstructionMultiplier(true);
        // "#,##0.##" keeps at least one integer digit and at most two decimals, so 1.5 shows as
        // "1.5" and 1234.567 as "1,234.57".
        Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ArmadaConstructionMultiplier"),
                  armadaConstructionQuality.ToString("#,##0.##"),
                  Language.Current.GetValue("AdvancedDetails_ArmadaConstructionMultiplier_Tooltip")+node.DefenseConstructionMultiplierParts,
                  false);

        float buildingConstructionQuality = node.GetBuildingConstructionMultiplier(true);
        Helper_AddRow(Language.Current.GetValue("AdvancedDetails_BuildingConstructionMultiplier"),
                  buildingConstructionQuality.ToString("#,##0.##"),
                  Language.Current.GetValue("AdvancedDetails_BuildingConstructionMultiplier_Tooltip")+node.BuildingConstructionMultiplierParts,
                  false);
    }

    /// <summary>
    /// Lists the node's buildings in the alphabetical order of NodeBuildingTypeData.ListByAlpha,
    /// one row per building type actually present.
    /// </summary>
    private void Section_BuildingData(MetaMapNode node, bool areDetailedStatsEnabled, bool areRawResourcesEnabled)
    {
        for (int i = 0; i < NodeBuildingTypeData.ListByAlpha.Count; i++)
        {
            NodeBuildingTypeData data = NodeBuildingTypeData.ListByAlpha[i];
            if (node.Buildings[data.Type] <= 0)
                continue; // skip 0 counts
            // Buildings flagged as needing the raw-resources mechanic are left out while that
            // mechanic is off, even if the node has them.
            if (data.RequiresRawResourcesMechanicFORDISPLAY && !areRawResourcesEnabled)
                continue;
                     // The label is the localized sort-group prefix followed by the building name.
                     // The count goes through the string overload, so it is never grayed.
                     Helper_AddRow(Language.Current.GetValue("BuildingSortGroup_"+data.SortGroup)
                +data.Name,
                node.Buildings[data.Type].ToString(),
                Language.Current.GetValue("BuildingSortGroup_"+data.SortGroup)+data.Name
                    + "\n"
                    + data.Description, false);
        }
    }

    /// <summary>
    /// For every raw resource type, adds the monthly income and the stored amount, followed by
    /// trade-route rows. All tooltips end with the resource's name and description.
    /// </summary>
    private void Section_ResourcesData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        // we do an outer loop with a valid raw resource type here
        for (PlanetRawResourceType rawType = PlanetRawResourceType.Cesium;
             rawType < PlanetRawResourceType.Length; rawType++)
        {
            // output resource type production
                     Helper_AddRow(
                string.Format(Language.Current.GetValue("PlanetaryInventoryField_ResourceGenerationPermonth"),
                                                    rawType.GetData()
                                                           .Name),
                "+" + node.GetMonthlyDirectResourceIncome(rawType)
                          .ToString("#,##0"),
                Language.Current.GetValue("PlanetInventoryTooltip_ResourceGenerationPermonth")
                + "\n\n" + rawType.GetData()
                                    .Name
                + "\n" + rawType.GetData()
                                    .Description,
                false);

            // output resource type stored amounts
                     Helper_AddRow(
                string.Format(Language.Current.GetValue("PlanetaryInventoryField_ResourceStores"),
                                                    rawType.GetData()
                                                           .Name),
                node.GetStoredResourceAmount(rawType)
                       .ToString("#,##0"),
                Language.Current.GetValue("PlanetInventoryTooltip_ResourceStores")
                + "\n\n" + rawType.GetData()
                                    .Name
                + "\n" + rawType.GetData()
                                    .Description,
                false);

            // output outgoing trade routes
            int outgoingTradeCount = node.GetOutgoingTradeRouteCount(rawType);
            // Outgoing routes appear only when at least one exists. The value format receives the
            // total income as {0} and the route count as {1}. For example, 2 routes worth 1500
            // give "1,500" and 2.
            if (outgoingTradeCount > 0)
            {
                int outgoingTradeAmount = node.GetOutgoingTradeRouteIncome(rawType);
                         Helper_AddRow(
                            string.Format(Language.Current.GetValue("PlanetaryInventoryField_OutgoingTradeRoutes"),
                                                        rawType.GetData()
                                                               .Name),
                            string.Format(Language.Current.GetValue("PlanetaryInventoryField_OutgoingTradeRoutes_Data"),
                                                        outgoingTradeAmount.ToString("#,##0"),
                                                        outgoingTradeCount),
                            Language.Current.GetValue("PlanetInventoryTooltip_OutgoingTradeRoutes")
                            + "\n\n" + rawType.GetData()
                                                .Name
                            + "\n"
                            + rawType.GetData()
                                       .Description,
                              false);
            }

            // output incoming trade routes
            int incomingTradeCount = node.GetIncomingTradeRouteCount(rawType);
            // Incoming routes follow the same rule and format as outgoing ones: the row is skipped
            // when the count is 0.
            if (incomingTradeCount > 0)
            {
                int incomingTradeAmount = node.GetIncomingTradeRouteIncome(rawType);
                         Helper_AddRow(
                            string.Format(Language.Current.GetValue("PlanetaryInventoryField_IncomingTradeRoutes"),
                                                        rawType.GetData()
                                                               .Name),
                            string.Format(Language.Current.GetValue("PlanetaryInventoryField_IncomingTradeRoutes_Data"),
                                                        incomingTradeAmount.ToString("#,##0"),
                                                        incomingTradeCount),
                            Language.Current.GetValue("PlanetInventoryTooltip_IncomingTradeRoutes")
                            + "\n\n" + rawType.GetData()
                                                .Name
                            + "\n"
                            + rawType.GetData()
                                       .Description,
                              false);
            }
        }
    }

    /// <summary>
    /// Shows emergency reserve squadrons, the player's contracted security, and each defending
    /// armada's base and effective power.
    /// </summary>
    private void Section_SpaceDefensesData(MetaMapNode node, bool areDetailedStatsEnabled)
    {
        // Applies only to nodes the player does not own. The squadron count is floored for display
        // and the row is grayed below 1, so 0.7 squadrons shows as 0, grayed.
        if (!node.GetIsPlayerOwned())
        Helper_AddRow(Language.Current.GetValue("AdvancedDetails_EmergencyReserveSquadrons"), string.Format(Language.Current.GetValue("AdvancedDetails_EmergencyReserveSquadronsValue")
            , Mathf.FloorToInt(node.EmergencyReserveSquadrons)), Language.Current.GetValue("AdvancedDetailsTooltip_EmergencyReserveSquadrons"), node.EmergencyReserveSquadrons < 1);

        // Player security rows appear on player-owned nodes in every game mode except
        // Betrayal_EXP1. Power is the contracted count times the multiplier, rounded: 12 × 1.5
        // gives 18.
        if (node.GetIsPlayerOwned(true) && World.Instance.GameMode != GameModeType.Betrayal_EXP1)
        {
            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_PlayerSecurityGoons"), World.Instance.PlayerContractedSecurity, "", Language.Current.GetValue("MapData_GoonDefense"));
            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_PlayerSecurityGoonPower"), Mathf.RoundToInt(World.Instance.PlayerContractedSecurity * World.Instance.GetPlayerSecurityGoonPowerMultiplier()), "", Language.Current.GetValue("MapData_GoonPowerDefense"));
        }

        // One row per defending armada. The value format receives the base power as {0} and the
        // effective power as {1}.
        for (int i = 0; i < node.DefenseArmadas.Count; ++i)
        {
            Armada armada = node.DefenseArmadas[i];
                        Helper_AddRow(string.Format(Language.Current.GetValue("AdvancedDetails_ArmadaValue"), (armada.BasePowerLevel.ToString("#,##0")), armada.GetEffectivePowerLevel().ToString("#,##0"))
, Language.Current.GetValue("AdvancedDetails_Armada"),
Language.Current.GetValue("AdvancedDetailsTooltip_Armada"),false);
        }
    }

    /// <summary>
    /// Lists every living race's compatibility with this node, with the race name in its own color
    /// and the value to two decimals.
    /// </summary>
    private void Section_CompatibilityOtherData(MetaMapNode node)
    {
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            RaceState state = World.Instance.Races[i];
            // Dead races and the None race are skipped, so only races still in play get a row.
            if (!state.GetIsStillAlive() || state.TypeData.Type == RaceType.None)
                continue; // skip non-playing races
            Helper_AddRow(string.Format(Language.Current.GetValue("NodeSummary_OtherCompatibility"),
                                        state.TypeData.ColorHex + state.TypeData.Name),
                          state.GetCompatibilityForNonRCISpecific(node).ToString("0.00"),
                          Language.Current.GetValue("NodeSummary_PlanetCompatibilityOther"),
                          false);
        }
    }

    /// <summary>
    /// Adds one stockpile row, but only when the stockpile type's CalculateShouldShowFor accepts
    /// this node. The amount is floored and goes through the int overload, so 0.9 shows as 0,
    /// grayed.
    /// </summary>
    private void Helper_DoStockpileItemTypeRow(MetaMapNode node, StockpileItemType resource)
    {
        if (!resource.GetData().CalculateShouldShowFor(node))
            return;
        string personnelTransportSuffix = "";
        // Only personnel transports get the extra tooltip line, which shows their construction
        // budget share: 0.05 shows as "5".
        if (resource == StockpileItemType.PersonnelTransports)
            personnelTransportSuffix = "\n\n" + string.Format(
                                                  Language.Current.GetValue("AdvancedDetails_PersonnelTransports_TooltipSuffix"),
                                                  (node.BudgetPercentages[PlanetaryBudgetCategory
                                                                          .PersonnelTransportConstruction] * 100f).ToString("0.##")
                                                      );
        // The label format receives the stockpile type's name. The tooltip key is built from the
        // stockpile type's enum name.
        Helper_AddRow(string.Format(Language.Current.GetValue("AdvancedDetails_StockpileOfResource"), resource.GetData().Name),
                      Mathf.FloorToInt(node.Stockpile[resource]),
                      "",
                      Language.Current.GetValue("AdvancedDetailsTooltip_StockpileType_" + resource)
                      + personnelTransportSuffix
                      );
    }

    /// <summary>
    /// Major nodes list up to four buildings under construction: normal and extra projects, plus
    /// normal and extra Acutian industrial buildings. Any node can then add armada construction and
    /// armada improvement rows when months remain.
    /// </summary>
    private void Helper_DoConstructionRows(MetaMapNode node)
    {
        if (node.TypeData.IsMajorDockableNode)
        {
            // Each call adds no row for an empty slot (None) or a finished one (no months left),
            // so zero to four rows result.
            Helper_DoBuildingUnderConstructionRow(node,
                                                  node
                                                      .NormalConstructionProjectType,
                                                  node
                                                      .NormalConstructionProjectMonthsRemaining,
                                                  node
                                                      .NormalConstructionProjectTotalMonthsRequired);
            Helper_DoBuildingUnderConstructionRow(node,
                                                  node
                                                      .ExtraConstructionProjectType,
                                                  node
                                                      .ExtraConstructionProjectMonthsRemaining,
                                                  node
                                                      .ExtraConstructionProjectTotalMonthsRequired);
            Helper_DoBuildingUnderConstructionRow(node,
                                                  node.NormalAcutianIndustrialBuildingUnderConstruction,
                                                  node.NormalAcutianIndustrialBuildingMonthsRemaining,
                                                  node.NormalAcutianIndustrialBuildingTotalMonthsRequired);
            Helper_DoBuildingUnderConstructionRow(node,
                                                  node.ExtraAcutianIndustrialBuildingUnderConstruction,
                                                  node.ExtraAcutianIndustrialBuildingMonthsRemaining,
                                                  node.ExtraAcutianIndustrialBuildingTotalMonthsRequired);
        }

        // Skipped when no months remain. The percentage starts at 100 and is scaled by the
        // completed share only when a total is recorded, so a zero total still shows as 100.
        if (node.ArmadaConstructionMonthsRemaining > 0)
        {
            float percentComplete = 100f;
            if (node.ArmadaConstructionMonthsTotalMonthsRequired > 0)
                percentComplete *=
                    (node.ArmadaConstructionMonthsTotalMonthsRequired
                     - node.ArmadaConstructionMonthsRemaining)
                    / node.ArmadaConstructionMonthsTotalMonthsRequired;

            string autofillExplanationSuffix = "";
            // The budget explanation is added to the tooltip only on major nodes. Other nodes keep
            // the empty suffix.
            if (node.TypeData.IsMajorDockableNode)
                autofillExplanationSuffix = "\n\n" + string.Format(
                                                Language.Current
                                                                       .GetValue("AdvancedDetails_ConstructingArmada_TooltipSuffix"),
                                                (node.BudgetPercentages[PlanetaryBudgetCategory
                                                                        .ArmadaConstruction] * 100f).ToString("0.##")
                                                    );

            // If the owner may build more armadas, the row shows blocked when production is
            // completely blocked or the node cannot be reinforced, each with its own reason, and
            // otherwise shows the floored percentage. If the owner may not build more, the row
            // shows the at-cap text.
            if (node.Owner.State.GetMayBuildMoreArmadas())
            {
               if (node.GetIsDefenseShipProductionCompletelyBlocked(true))
                {
                    Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ConstructingArmada"),
                                  Language.Current.GetValue("AdvancedDetails_ConstructingArmada_Blocked"),
                                  node.IsDefenseShipProductionCompletelyBlockedReason
                                  + autofillExplanationSuffix,
                                  false);
                }
                else if (!node.GetMayBeReinforced(true))
                {
                    Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ConstructingArmada"),
                                  Language.Current.GetValue("AdvancedDetails_ConstructingArmada_Blocked"),
                                  node.NotMayBeReinforcedReason
                                  + autofillExplanationSuffix,
                                  false);
                }
                else
                {
                    Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ConstructingArmada"),
                              string.Format(
                                            Language.Current
                                                                                   .GetValue("AdvancedDetails_ConstructingArmada_Value"),
                                            Mathf.FloorToInt(percentComplete)
                                                  .ToString("0")),
                                Language.Current.GetValue("AdvancedDetails_ConstructingArmada_Tooltip")
                                           + "\n" + (percentComplete)
                                              .ToString("0.####")
                                           + "\n" + autofillExplanationSuffix,
                                false);
                }
            }
            else
                Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ConstructingArmada"),
                                                Language.Current.GetValue("AdvancedDetails_ConstructingArmada_AtCap"),
                                                Language.Current.GetValue("AdvancedDetails_ConstructingArmada_AtCap_Tooltip")
                                                    + autofillExplanationSuffix,
                              false);
        }

        // Armada improvement follows the same progress calculation as construction, but there is
        // no blocked or at-cap case: the progress row is always shown while months remain.
        if (node.ArmadaImprovementMonthsRemaining > 0)
        {
            float percentComplete = 100f;
            if (node.ArmadaImprovementMonthsTotalMonthsRequired > 0)
                percentComplete *=
                    (node.ArmadaImprovementMonthsTotalMonthsRequired
                     - node.ArmadaImprovementMonthsRemaining)
                    / node.ArmadaImprovementMonthsTotalMonthsRequired;

                            string autofillExplanationSuffix = "";
                            if (node.TypeData.IsMajorDockableNode)
                                autofillExplanationSuffix = "\n\n" + string.Format(
                                                                Language.Current
                                                                                       .GetValue("AdvancedDetails_ImprovingArmada_TooltipSuffix"),
                                                                (node.BudgetPercentages[PlanetaryBudgetCategory
                                                                                        .ArmadaConstruction] * 100f).ToString("0.##")
                                                                    );

            Helper_AddRow(Language.Current.GetValue("AdvancedDetails_ImprovingArmada"),
                          string.Format(
                              Language.Current
                                                  .GetValue("AdvancedDetails_ImprovingArmada_Value"),
                              Mathf.FloorToInt(percentComplete)
                                    .ToString("0")),
                              Language.Current.GetValue("AdvancedDetails_ImprovingArmada_Tooltip")
                                         + "\n" + (percentComplete)
                              .ToString("0.####")
                                         + "\n" + autofillExplanationSuffix,
                              false);
        }
    }

    /// <summary>
    /// Adds a progress row for one building slot. The caller passes the slot's type, months
    /// remaining and total months, so this one method serves all four construction slots.
    /// </summary>
    private void Helper_DoBuildingUnderConstructionRow(MetaMapNode node,
                                                       NodeBuildingType BuildingType,
                                                       float MonthsRemaining,
                                                       float TotalMonthsRequired)
    {

        // Empty slots and finished slots add no row.
        if (BuildingType == NodeBuildingType.None)
            return;
        if (MonthsRemaining <= 0f)
            return;

        // Worked example: a total of 10 months with 4 remaining gives 100 × (10 − 4) / 10 = 60,
        // shown as "60" and in the tooltip as 60. A total of 0 leaves the value at 100.
        float percentComplete = 100f;
        if (TotalMonthsRequired > 0)
            percentComplete *=
                (TotalMonthsRequired - MonthsRemaining)
                / TotalMonthsRequired;
    
        // The building budget share is appended only on major nodes, formatted like the other
        // suffixes, so 0.2 shows as "20".
        string autofillExplanationSuffix = "";
        if (node.TypeData.IsMajorDockableNode)
            autofillExplanationSuffix = "\n\n" + string.Format(
                                            Language.Current
                                                                   .GetValue("AdvancedDetails_ConstructingBuilding_TooltipSuffix"),
                                            (node.BudgetPercentages[PlanetaryBudgetCategory
                                                                    .BuildingConstruction] * 100f).ToString("0.##")
                                                );

               NodeBuildingTypeData data = BuildingType.GetData();
               
        // The label matches the building section's sort-group-and-name label. The tooltip adds the
        // percentage to four decimals and the building description.
        Helper_AddRow(Language.Current.GetValue("BuildingSortGroup_"+data.SortGroup)
                +data.Name,
                               string.Format(Language.Current
                           .GetValue("AdvancedDetails_ConstructingBuilding"),
                           Mathf.FloorToInt(percentComplete)
                                  .ToString("0")),
                                  Language.Current.GetValue("BuildingSortGroup_"+data.SortGroup)+data.Name+"\n"
                + percentComplete.ToString("0.####")
                           + "\n\n" + data.Description
                           + autofillExplanationSuffix,
                              false);
    }

    /// <summary>
    /// Int overload: the value is shown with thousands separators plus the suffix, and is grayed
    /// when it is 0 or less. For example, 1234 with "m" shows as "1,234m", and 0 shows as "0m" in
    /// gray.
    /// </summary>
    private void Helper_AddRow(string fieldCellContents,
                               int valueCellContents,
                               string valueCellSuffix,
                               string TooltipText)
    {
        Helper_AddRow(fieldCellContents,
                      valueCellContents.ToString("#,##0") +
                      valueCellSuffix,
                      TooltipText,
                      valueCellContents <= 0);
    }
    
    
    /// <summary>
    /// Every data row ends up here. It adds a 22-pixel row with a label cell and a value cell, both
    /// using the same tooltip and the same gray-out choice.
    /// </summary>
    private void Helper_AddRow(string fieldCellContents,
                               string valueCellContents,
                               string TooltipText,
                               bool GrayOut)
    {
        ZenmevelGridRow row = Grid.AddRow();
        row.MinimumHeight = 22;
        row.MaximumHeight = 22;

        // The row count is checked after this row has been added, so rows that make the count even
        // get the dark translucent stripe and alternate rows stay plain.
        if (Grid.Rows.Count % 2 == 0) {
            row.BackgroundStyle = Game.defPanelWhiteness;
            row.BackgroundColor = ColorMath.FromARGB(220, 20, 20, 20);
        }

        ZenmevelGridCell cellForTooltip = row.AddCell(fieldCellContents,
                                                   BitmapFontType.ZektonWhiteBold,
                                                   12);
        ZenmevelControlMouseoverDelegate mouseoverDelegate = null;
        // A null or empty tooltip leaves the delegate null, so neither cell reacts to the mouse.
        if (TooltipText != null && TooltipText.Length > 0)
            mouseoverDelegate = delegate
                                {
                                    // The tooltip is placed 15 pixels left of and 20 pixels above
                                    // the cell's last drawn rect, aligned by its top right corner.
                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(TooltipText,
                                                                                  TooltipLinePriorityType.Normal,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.x)
                                                                                  - 15,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.y)
                                                                                  - 20,
                                                                                  TooltipAnchoringType.TopRightAlign);
                                };
        // Graying only recolors the text; the row, its tooltip and its layout are unchanged.
        if (GrayOut)
            cellForTooltip.ForegoundColor = ColorMath.Gray;
        cellForTooltip.MouseoverDelegate = mouseoverDelegate;

        // now we reuse this variable for the next cell
        cellForTooltip = row.AddCell(valueCellContents,
                                     BitmapFontType.ZektonWhiteBold,
                                     12);
        // The delegate captures the variable, not its value. After the reassignment above, both
        // cells' tooltips are therefore positioned from the value cell's rect.
        cellForTooltip.MouseoverDelegate = mouseoverDelegate;
        if (GrayOut)
            cellForTooltip.ForegoundColor = ColorMath.Gray;
    }

    /// <summary>
    /// Adds a 32-pixel title row whose text is centered across the whole row on a haze-gray
    /// background, with an empty, gray second cell. Both cells share the click delegate, and
    /// neither is drawn as a button.
    /// </summary>
    private void Helper_AddHeaderRow(string fieldCellContents,
                                     string TooltipText,
                                     ZenmevelButtonClickDelegate ClickDelegate)
    {
        ZenmevelGridRow row = Grid.AddRow();
        row.MinimumHeight = 32;
        row.MaximumHeight = 32;
        ZenmevelGridCell cell = row.AddCell(fieldCellContents,
                                         BitmapFontType.ZektonWhiteBold,
                                         14);
        cell.BackgroundColor = ColorMath.HazeGray;
        // Centering across the row lets the title span both fixed-width columns instead of being
        // clipped to the 290-pixel label column.
        cell.CenterOnEntireRow = true;
        cell.TextOffsetY = 3;
        ZenmevelGridCell cellForTooltip = cell;
        ZenmevelControlMouseoverDelegate mouseoverDelegate = null;
        if (TooltipText != null && TooltipText.Length > 0)
            mouseoverDelegate = delegate
                                {
                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(TooltipText,
                                                                                  TooltipLinePriorityType.Normal,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.x)
                                                                                  - 15,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.y)
                                                                                  - 20,
                                                                                  TooltipAnchoringType.TopRightAlign);
                                };
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.ClickDelegate = ClickDelegate;
        cell.ShouldDrawAsButton = false;

        cell = row.AddCell("",
                           BitmapFontType.ZektonWhiteBold,
                           14);
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.BackgroundColor = ColorMath.HazeGray;
        // The first delegate captured this same variable, so after this reassignment both
        // delegates are positioned from the second cell's rect.
        cellForTooltip = cell;
        mouseoverDelegate = null;
        if (TooltipText != null && TooltipText.Length > 0)
            mouseoverDelegate = delegate
                                {
                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(TooltipText,
                                                                                  TooltipLinePriorityType.Normal,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.x)
                                                                                  - 15,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.y)
                                                                                  - 20,
                                                                                  TooltipAnchoringType.TopRightAlign);
                                };
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.ClickDelegate = ClickDelegate;
        cell.ShouldDrawAsButton = false;
    }

    /// <summary>
    /// Adds a 28-pixel clickable sub-header: a colored label cell and a smaller Show or Hide cell.
    /// Both cells run the click delegate, which is how a section is toggled.
    /// </summary>
    private void Helper_AddSubHeaderRow(string fieldCellContents,
                                     string TooltipText, bool AreSubsectionContentsShowing,
                                     ZenmevelButtonClickDelegate ClickDelegate)
    {
        ZenmevelGridRow row = Grid.AddRow();
        row.MinimumHeight = 28;
        row.MaximumHeight = 28;
        row.BackgroundStyle = Game.defPanelWhiteness;
        
        // The background's green channel is the same in both states; only the red channel changes,
        // 19 when open and 2 when closed.
        if (AreSubsectionContentsShowing)
            row.BackgroundColor = ColorMath.FromARGB(180, 19, 20, 2);
        else
            row.BackgroundColor = ColorMath.FromARGB(180, 2, 20, 2);


        // A localized color prefix is placed before the section title, so open and closed sections
        // are told apart by text color as well as background.
        if (AreSubsectionContentsShowing)
            fieldCellContents = Language.Current.GetValue("AdvancedSection_Hide_Color")+fieldCellContents;
        else
            fieldCellContents = Language.Current.GetValue("AdvancedSection_Show_Color")+fieldCellContents;

        ZenmevelGridCell cell = row.AddCell(fieldCellContents,
                                         BitmapFontType.ZektonWhiteBold,
                                         14);
        ZenmevelGridCell cellForTooltip = cell;
        ZenmevelControlMouseoverDelegate mouseoverDelegate = null;
        if (TooltipText != null && TooltipText.Length > 0)
            mouseoverDelegate = delegate
                                {
                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(TooltipText,
                                                                                  TooltipLinePriorityType.Normal,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.x)
                                                                                  - 15,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.y)
                                                                                  - 20,
                                                                                  TooltipAnchoringType.TopRightAlign);
                                };
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.ClickDelegate = ClickDelegate;
        cell.ShouldDrawAsButton = false;
        cell.TextOffsetY = 3;

        // The second cell shows the action a click will perform, Hide when open and Show when
        // closed, in size 11 text pushed down 5 pixels to line up with the larger title.
        cell = row.AddCell(Language.Current.GetValue(AreSubsectionContentsShowing ? "AdvancedSection_Hide" : "AdvancedSection_Show"),
                           BitmapFontType.ZektonWhiteBold,
                           11);
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.TextOffsetY = 5;
        cellForTooltip = cell;
        mouseoverDelegate = null;
        if (TooltipText != null && TooltipText.Length > 0)
            mouseoverDelegate = delegate
                                {
                                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(TooltipText,
                                                                                  TooltipLinePriorityType.Normal,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.x)
                                                                                  - 15,
                                                                                  Mathf.RoundToInt(cellForTooltip.LastAdjustedRect.y)
                                                                                  - 20,
                                                                                  TooltipAnchoringType.TopRightAlign);
                                };
        cell.MouseoverDelegate = mouseoverDelegate;
        cell.ClickDelegate = ClickDelegate;
        cell.ShouldDrawAsButton = false;
    }
}
