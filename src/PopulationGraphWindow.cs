/*
 * Shows a line graph of per-race history for one statistic chosen from a dropdown, centered on
 * screen with a header, a background image and a close button. The private constructor sets only
 * appearance, and SubclassInit builds the dropdown and fixes the graph's size and axis styling.
 * Show runs Init on first use, and PopulateData then rebuilds every series and axis label from
 * each race's HistoricalPopulationGraphData for the selected type. The dropdown callback and
 * HandleNotificationOfChangeFromAbilityProcessing rebuild the data the same way. Each frame
 * SubclassPreRender recenters the graph and places the window above it, DoNonGUIRenderStuff draws
 * everything, and Close hides the window and reinitializes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopulationGraphWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The constructor is private, so this field is the window other code reaches; it is built when
    /// the class is first used.
    /// </summary>
    public static PopulationGraphWindow Instance = new PopulationGraphWindow();

    /// <summary>
    /// PopulateData clears and refills this object's series and label lists on each rebuild rather
    /// than replacing it.
    /// </summary>
    public readonly ZenmevelNonGUILineGraph Graph = new ZenmevelNonGUILineGraph();

    #region Instance Data
    /// <summary>
    /// The selected item chooses which list in each race's HistoricalPopulationGraphData is
    /// plotted, the Y axis name key, and whether Y labels get an "m" suffix.
    /// </summary>
    public ZenmevelSingleSelectDropdown<PopulationGraphWindowDisplayType> DataSelect;
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
    #endregion Instance Data

    #region Construction
    /// <summary>
    /// Controls are not built here; SubclassInit creates them later, and Show triggers it through
    /// Init while HasInitialized is false.
    /// </summary>
    private PopulationGraphWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
    }
    #endregion Construction

    #region Reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion Reinitialization

    #region Init -- half of the construction process
    protected override void SubclassInit()
    {
        // The first callback rebuilds the graph whenever the dropdown reports an item. The second
        // builds each item's caption from the key "PopulationGraphData_" plus the enum name, for
        // example "PopulationGraphData_Population", which is the same key used for the Y axis
        // name.
        DataSelect = AddSingleSelect<PopulationGraphWindowDisplayType>(200, 26, null, (PopulationGraphWindowDisplayType Item) =>
        {
            PopulateData();
        }, (PopulationGraphWindowDisplayType Item) =>
        {
            return Language.Current.GetValue("PopulationGraphData_" + Item);
        });
        // Adds every enum value in order starting at Population, up to Length (twelve values,
        // indexes 0 to 11).
        for (PopulationGraphWindowDisplayType i = PopulationGraphWindowDisplayType.Population; i < PopulationGraphWindowDisplayType.Length; i++)
            DataSelect.AddItem(i);
        // This guarantees a selection before SetFromControls and the Y axis name lookup below,
        // both of which read GetSelectedItem.
        DataSelect.SetSelectionToFirstItemIfCurrentlyNull();
        SetFromControls();

        // SubclassPreRender reads this width and height to center the graph on screen, so changing
        // them moves the graph as well as resizing it.
        Graph.Bounds.Width = 1024;
        Graph.Bounds.Height = 550;
        Graph.Padding = 50;
        Graph.GraphAreaHeight = 450;
        Graph.YAxisLabelAreaWidth = 60;
        Graph.XAxisColor = ColorMath.White;
        Graph.XAxisName = Language.Current.GetValue("PopulationGraph_XAxis");
        Graph.XAxisNameColor = ColorMath.White;
        Graph.YAxisColor = ColorMath.White;
        // This name is only the initial value; PopulateData looks it up again from the current
        // selection on every rebuild.
        Graph.YAxisName = Language.Current.GetValue("PopulationGraphData_" + DataSelect.GetSelectedItem());
        Graph.YAxisNameColor = ColorMath.White;
        Graph.AxisFont = BitmapFontType.ZektonWhiteBold;
        Graph.AxisFontSize = 15f;
        Graph.LabelLineColor = ColorMath.Gray;
    }
    #endregion Init

    #region Closing
    /// <summary>
    /// The Cancel key, the close button, and a click outside the centered 1024 by 720 area all end
    /// here.
    /// </summary>
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }
    #endregion Closing

    #region Pre-Drawing Alterations
    /// <summary>
    /// Allows you to modify whether part of the window is drawn, and other last-minute alterations.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // A negative index means no background has been picked yet, so one entry of
        // LightStarfieldMenus is chosen at random and kept from then on.
        if (DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);

        // This centers the graph in whole pixels. On a 1920 by 1080 screen, X is 960 - 512 = 448
        // and Y is 540 - 275 = 265.
        Graph.Bounds.X = Game.Instance.ActualWidth / 2 - Graph.Bounds.Width / 2;
        Graph.Bounds.Y = Game.Instance.ActualHeight / 2 - Graph.Bounds.Height / 2;
        SetX(Mathf.RoundToInt(Game.Instance.ActualWidth / 2 - Bounds.width / 2));

        // The window's bottom edge sits 20 pixels above the graph's top. With the graph at Y 265,
        // the window's Y is 245 minus its own height.
        SetY(Mathf.RoundToInt(Graph.Bounds.Y - Bounds.height - 20));

        return base.SubclassPreRender();
    }
    #endregion Pre-Drawing Alterations 

    #region Showing and Hiding
    public void Show()
    {
        if (!HasInitialized)
            Init();
        // The selection is checked again on every show, not only on the first Init, so
        // PopulateData always has an item to read.
        DataSelect.SetSelectionToFirstItemIfCurrentlyNull();

        // Data is rebuilt on every show, so the graph reflects race history as it stands at that
        // moment.
        PopulateData();

        ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Each race passed to the callback becomes one series. Values and solar months from all races
    /// are pooled, so every series shares the same X and Y ranges.
    /// </summary>
    private void PopulateData()
    {
        Graph.Series.Clear();
        Graph.XAxisLabels.Clear();
        Graph.YAxisLabels.Clear();

        Graph.YAxisName = Language.Current.GetValue("PopulationGraphData_" + DataSelect.GetSelectedItem());

        List<int> allValues = new List<int>();
        List<int> allSolarMonths = new List<int>();
        PopulationGraphWindowDisplayType filter = DataSelect.GetSelectedItem();
        // A race with no data points still gets a series, with an empty Datapoints list.
        World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
        {
            LineGraphSeries series = new LineGraphSeries();
            series.Name = race.TypeData.Name;
            series.NameColor = race.TypeData.Color;
            series.Icon = race.TypeData.Icon;
            for ( int i = 0; i < race.HistoricalPopulationGraphData[filter].Count; i++ )
            {
                ZenmevelPoint point;
                point.X = Mathf.RoundToInt( (float) race.HistoricalPopulationGraphData[filter][i].SolarMonth );
                point.Y = race.HistoricalPopulationGraphData[filter][i].Value;
                series.Datapoints.Add( point );
                allValues.Add( race.HistoricalPopulationGraphData[filter][i].Value );
                allSolarMonths.Add( race.HistoricalPopulationGraphData[filter][i].SolarMonth );
            }
            Graph.Series.Add(series);
        });

        // After sorting, index 0 holds the smallest pooled value and the last index holds the
        // largest, across all races.
        allValues.Sort();
        allSolarMonths.Sort();

        // If no race has any points, no labels are added and XAxisMin, XAxisMax, YAxisMin and
        // YAxisMax keep whatever values they held before.
        if (allSolarMonths.Count > 0)
        {
            Graph.XAxisMin = Mathf.RoundToInt((float)allSolarMonths[0]);
            Graph.XAxisMax = Mathf.RoundToInt((float)allSolarMonths[allSolarMonths.Count - 1]);
            // This counts data points, not distinct months. Two races each with months 0 and 1
            // give the sorted list 0, 0, 1, 1, which produces four labels, two at each month.
            if (allSolarMonths.Count <= 5)
            {
                for (int solarMonth = 0; solarMonth < allSolarMonths.Count; solarMonth++)
                    Helper_AddXLabel(allSolarMonths[solarMonth]);
            }
            else
            {
                // Labels start at 0 rather than XAxisMin and step by a quarter of the last month,
                // using integer division. A last month of 50 gives 12, so the labels are 0, 12,
                // 24, 36 and 50.
                int division = allSolarMonths[allSolarMonths.Count - 1] / 4;
                Helper_AddXLabel(0);
                Helper_AddXLabel(division);
                Helper_AddXLabel(division * 2);
                Helper_AddXLabel(division * 3);
                Helper_AddXLabel(allSolarMonths[allSolarMonths.Count - 1]);
            }
        }

        if (allValues.Count > 0)
        {
            // Five Y labels sit at quarters of the range, using integer division. A range of 100
            // to 500 gives 100, 200, 300, 400 and 500, and a range of 0 to 10 gives 0, 2, 5, 7 and
            // 10.
            Graph.YAxisMin = Mathf.RoundToInt((float)allValues[0]);
            Graph.YAxisMax = Mathf.RoundToInt((float)allValues[allValues.Count - 1]);
            Helper_AddYLabel(Graph.YAxisMin);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) / 4);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) * 2 / 4);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) * 3 / 4);
            Helper_AddYLabel(Graph.YAxisMax);
        }
    }
    private void Helper_AddXLabel(int value)
    {
        // The tick stays at the solar month value, while its text shows
        // Configuration.GetYearsForSolarMonths rounded to a whole number, followed by "yrs".
        Graph.AddXAxisLabel(value, Mathf.RoundToInt(Configuration.GetYearsForSolarMonths(value)) + "yrs");
    }
    private void Helper_AddYLabel(int value)
    {
        // Only the five types listed below get the "m" suffix; every other type shows the bare
        // number.
        string suffix = "";
        switch (DataSelect.GetSelectedItem())
        {
            case PopulationGraphWindowDisplayType.Population:
            case PopulationGraphWindowDisplayType.AFA_All:
            case PopulationGraphWindowDisplayType.AFA_Demonstrators:
            case PopulationGraphWindowDisplayType.AFA_Insurgents:
            case PopulationGraphWindowDisplayType.PersonnelTransports:
                suffix = "m";
                break;
        }
        // The format adds group separators with no decimals, so 1234567 with the suffix reads
        // "1,234,567m".
        Graph.AddYAxisLabel(value, value.ToString("#,##0") + suffix);
    }
    /// <summary>
    /// Outside code calls this to rebuild the graph from current race data without reopening the
    /// window.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        PopulateData();
    }
    #endregion Showing and Hiding

    #region Input
    /// <summary>
    /// Returning true marks Cancel as handled after closing; every other key returns false so it
    /// can be handled elsewhere.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch (Bind)
        {
            case KeyBind.Cancel:
                Close();
                return true;
        }
        return false;
    }
    /// <summary>
    /// The sort of thing where if you return true, all mouse input is stopped here.
    /// </summary>
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
    {
        return false;
    }
    #endregion Input

    #region Rendering
    /// <summary>
    /// Draws the graph, then the header at design point (512, 5) on a 1024 by 720 layout, the
    /// background image, and finally the close button with its click handlers.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        Graph.Render(R);

        ZenmevelPoint point = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_PopulationGraphs"), point.X, point.Y, 1000, 0, 0, AnchorLocation.Center,
            ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, global::DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        // The image is loaded once on first render and cached in imgGraphMiddleGround after that.
        if (imgGraphMiddleGround == null)
            imgGraphMiddleGround = Game.Instance.LoadImage("Misc/ExtraGUIParts/GraphPopulationHealths", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

        ZenmevelPoint point2 = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer(0, 0);
        // Alpha is 0.5 plus half of Game.BackgroundAlpha, so a BackgroundAlpha of 0 gives 0.5 and
        // 1 gives 1.0.
        R.DrawImage(imgGraphMiddleGround, point2.X, point2.Y, ColorMath.FromAlphaAndColor(ColorMath.White, 0.5f + Game.BackgroundAlpha / 2f),
            ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, global::DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint point3 = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        // The first delegate handles the button itself: it closes on the first unhandled left
        // mouse-down and returns true in both branches. The second delegate handles clicks
        // elsewhere.
        Game.Instance.EnableStandardCloseButton(R, point3.X, point3.Y, delegate(ZenmevelMouseInput input)
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                Close();
                return true;
            }
            return true;
        }, delegate(ZenmevelMouseInput input)
        {
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // A click closes the window when it lands more than 512 pixels from center
                // horizontally or 360 vertically, which is outside a centered 1024 by 720 box. On
                // a 1920-wide screen, a click at x = 200 is 760 pixels from center and closes it.
                int distanceFromCenterX = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                if (distanceFromCenterX > 512)
                {
                    Close();
                    return true;
                }
                int distanceFromCenterY = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                if (distanceFromCenterY > 360)
                {
                    Close();
                    return true;
                }
            }
            return true;
        });
    }

    /// <summary>
    /// Stays null until the first DoNonGUIRenderStuff loads it.
    /// </summary>
    public GameImage imgGraphMiddleGround = null;
    #endregion Rendering
}
