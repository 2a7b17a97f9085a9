/*
 * Builds a single shared technology window and fills its grid when it opens. SubclassInit sizes
 * the grid from fixed column widths and the number of research categories, then adds the header
 * row. Show runs PreShow if the window has not yet initialized, sets the draw flag and calls
 * PopulateData. PopulateData clears every row below the header and adds a player row, then a row
 * for each living race that DoForRacesMeeting passes it. Tooltip text is built only when a cell is
 * moused over. Close only clears the draw flag; the Cancel key, the close button and a click
 * outside the central 1024x720 area all lead to it.
 */
using System;

/// <summary>
/// Technology grid opened by the HUD tech progress button: one row for the player and one for each
/// living race, with the techs each holds and what each race is researching now in every research
/// category, with its progress.
/// </summary>
public class TechnologyWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The constructor is private, so this is the only instance and it persists between openings.
    /// </summary>
    public static TechnologyWindow Instance = new TechnologyWindow();
    /// <summary>
    /// Shared by every tech-count cell; each mouseover resets it before filling, so names from an
    /// earlier hover do not carry over.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
    private ZenmevelGrid Grid = null;

    private TechnologyWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        // Each width is set as both the minimum and the maximum of its column, so columns never
        // stretch or shrink.
        const int widthRace = 200;
        const int widthTechs = 100;
        const int widthResearch = 270;
        // Race, techs, then one research column for each category from Normal on, with a 2-pixel
        // gap between columns: 200 + 2 + 100 + 2 + 270 + 2 + 270 = 846 pixels.
        int windowWidthPixels = widthRace + 2 + widthTechs;
        for (TechResearchCategory category = TechResearchCategory.Normal; category < TechResearchCategory.Length; category++)
            windowWidthPixels += 2 + widthResearch;

        // The grid is sized to fit the columns exactly and is 620 pixels tall; it must exist
        // before Helper_AddColumn runs, since that adds columns to it.
        this.Grid = this.AddZenmevelGrid(windowWidthPixels, 620);

        ZenmevelGridRow headerRow = this.Grid.AddRow();
        // Equal minimum and maximum pin the header at 32 pixels.
        headerRow.MinimumHeight = 32;
        headerRow.MaximumHeight = 32;
        Helper_AddColumn(headerRow, Language.Current.GetValue("TechnologyGrid_Header_Race"), widthRace);
        Helper_AddColumn(headerRow, Language.Current.GetValue("TechnologyGrid_Header_Techs"), widthTechs);
        for (TechResearchCategory category = TechResearchCategory.Normal; category < TechResearchCategory.Length; category++)
            Helper_AddColumn(headerRow, Language.Current.GetValue("TechnologyGrid_Header_Researching_" + category), widthResearch);

        SetFromControls();
    }

    /// <summary>
    /// Adds a header cell and its column definition together, so the nth header cell always lines
    /// up with the nth column.
    /// </summary>
    private void Helper_AddColumn(ZenmevelGridRow HeaderRow, string Text, int Width)
    {
        HeaderRow.AddCell(Text, true);
        ZenmevelGridColumnDefinition column = this.Grid.AddColumn();
        column.MinimumWidth = Width;
        column.MaximumWidth = Width;
    }

    protected override void SubclassPreShow()
    {
        CenterWindow();
    }

    protected override bool SubclassPreRender()
    {
        // A negative index means no background has been chosen yet; one is picked at random once
        // and then kept on later frames.
        if (this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
        CenterWindow();
        return true;
    }

    /// <summary>
    /// Does nothing while the window is already shown, so the grid is rebuilt only on opening.
    /// </summary>
    public void Show()
    {
        if (this.ShouldBeDrawnNextGUIFrame)
            return;
        if (!this.HasInitialized)
            this.PreShow();
        this.ShouldBeDrawnNextGUIFrame = true;
        // Runs once per opening, so the counts and progress shown are a snapshot and do not update
        // while the window stays open.
        PopulateData();
    }

    private void PopulateData()
    {
        // Row 0 is the header row; every other row is rebuilt.
        this.Grid.ClearRowCellContents(1, true);

        ZenmevelGridRow row = this.Grid.AddRow();
        // The player row is labelled with the name in RaceType.None's data.
        row.AddCell(RaceType.None.GetData().Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
        AddTechsCell(row, World.Instance.PlayerTechs);
        // The player gains techs through contracts, not through research of its own.
        for (TechResearchCategory category = TechResearchCategory.Normal; category < TechResearchCategory.Length; category++)
            row.AddCell("", BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

        World.Instance.DoForRacesMeeting(null, (RaceState race) =>
        {
            // Dead races get no row at all.
            if (!race.GetIsStillAlive(true))
                return;

            ZenmevelGridRow raceRow = this.Grid.AddRow();
            raceRow.AddCell(race.TypeData.ColorHex + race.TypeData.Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
            AddTechsCell(raceRow, race.ResearchedTechs);

            for (TechResearchCategory category = TechResearchCategory.Normal; category < TechResearchCategory.Length; category++)
            {
                TechType tech = race.TechnologyCurrentlyBeingResearched[category];
                // An empty cell still fills the column, so later cells stay under the right
                // headers.
                if (tech == TechType.None)
                {
                    raceRow.AddCell("", BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
                    continue;
                }
                // Progress counts up to the tech's months of dispatch research, where it is
                // unlocked; a tech needing none shows as complete.
                int monthsRequired = tech.GetData().MonthsRequiredForDispatchResearch;
                float progress = monthsRequired <= 0 ? 1f : race.ProgressTowardsCurrentTechnology[category] / monthsRequired;
                // Math.Min caps the display, so progress of 1.2 shows as "100%" rather than
                // "120%".
                ZenmevelGridCell cell = raceRow.AddCell(tech.GetData().Name + " (" + Math.Min(progress, 1f).ToString("0%") + ")", BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
                // tech is declared inside the loop body, so each cell's delegate captures its own
                // tech and not the last one in the loop.
                cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(tech.GetData().Name + "\n" + tech.GetData().Description, TooltipLinePriorityType.Normal);
                });
            }
        });
    }

    /// <summary>
    /// Adds the tech count cell; its tooltip lists the techs by name in display order.
    /// </summary>
    private void AddTechsCell(ZenmevelGridRow Row, System.Collections.Generic.List<TechType> Techs)
    {
        // The count is fixed when the row is built. The tooltip reads the list itself at hover
        // time, so it can differ from the count if the list has changed since.
        ZenmevelGridCell cell = Row.AddCell(Techs.Count.ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            tooltipBuffer.EnsureResetForNextUpdate();
            // Going through TechTypeData.Sorted rather than Techs puts names in Sorted's order;
            // each Contains call scans the whole Techs list.
            for (int i = 0; i < TechTypeData.Sorted.Count; i++)
            {
                if (!Techs.Contains(TechTypeData.Sorted[i].Type))
                    continue;
                // Newlines go only between names, never before the first.
                if (tooltipBuffer.GetLength() > 0)
                    tooltipBuffer.Add("\n");
                tooltipBuffer.Add(TechTypeData.Sorted[i].Name);
            }
            // An empty list adds no tooltip line.
            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
    }

    public void Close()
    {
        // The rows stay in the grid until the next Show clears and rebuilds them.
        ShouldBeDrawnNextGUIFrame = false;
    }

    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        // Cancel is reported as handled; every other bind returns false.
        if (Bind == KeyBind.Cancel)
        {
            this.Close();
            return true;
        }
        return false;
    }

    public void HandleMouseWheel(float Delta)
    {
        if (!this.HasInitialized)
            return;
        this.Grid.HandleMouseWheel(Delta);
    }

    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        // Positions are given in a 1024x720 layout and converted to the real screen here.
        ZenmevelPoint titlePosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_TechnologyWindow"), titlePosition.X, titlePosition.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);
        ZenmevelPoint closeButtonPosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        // The second callback checks clicks against the screen centre. On a 1920x1080 screen the
        // centre is (960, 540), so a click at x=400 is 560 pixels away, more than 512, and closes
        // the window.
        Game.Instance.EnableStandardCloseButton(R, closeButtonPosition.X, closeButtonPosition.Y, input =>
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            // Only the first event of an unhandled left press counts, so a single click closes the
            // window once.
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                this.Close();
            return true;
        }, input =>
        {
            // A left click outside the 1024x720 area around the screen centre closes the window.
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent &&
                (Math.Abs((Game.Instance.ActualWidth / 2) - input.ScreenPoint.X) > 512 || Math.Abs((Game.Instance.ActualHeight / 2) - input.ScreenPoint.Y) > 360))
                this.Close();
            return true;
        });
    }
}
