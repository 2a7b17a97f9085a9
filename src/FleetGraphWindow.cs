/*
 * Singleton window that draws a line graph of fleet history with one series per race, using the
 * scale chosen in a dropdown. Choosing a scale, calling Show, or an ability-processing
 * notification all rebuild the graph through PopulateData. PopulateData reads each race's
 * historical list for the selected scale, merges points that share a solar month, and sets axis
 * ranges and five-step labels from the sorted values it collected. Each pre-render centres the
 * graph, places the window 20 pixels above it, and renames the Y axis for the current scale. Close
 * hides the window; Escape, the close button, or a click outside a centred 1024x720 box all call
 * it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class FleetGraphWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance; the constructor is private, so every caller shares this window and its
    /// graph.
    /// </summary>
    public static FleetGraphWindow Instance = new FleetGraphWindow();
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    /// <summary>
    /// Built once in SubclassInit, refilled by PopulateData, and moved to the screen centre on
    /// every pre-render.
    /// </summary>
    public readonly ZenmevelNonGUILineGraph Graph = new ZenmevelNonGUILineGraph();
    /// <summary>
    /// The selected item picks which historical list each race contributes and which Y-axis name is
    /// shown.
    /// </summary>
    public ZenmevelSingleSelectDropdown<FleetGraphWindowDisplayType> ScaleSelect;
    private FleetGraphWindow() //singleton
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        // Picking an item rebuilds the graph at once. Each item's text is looked up under the key
        // "FleetGraphScale_" followed by the enum name.
        this.ScaleSelect = AddSingleSelect<FleetGraphWindowDisplayType>( 200, 26, null, delegate( FleetGraphWindowDisplayType Item ) 
        {
            PopulateData();
        }, delegate( FleetGraphWindowDisplayType Item ) { return Language.Current.GetValue( "FleetGraphScale_" + Item ); } );
        // EffectivePower is added first, and Show falls back to the first item when nothing is
        // selected.
        ScaleSelect.AddItem( FleetGraphWindowDisplayType.EffectivePower );
        ScaleSelect.AddItem( FleetGraphWindowDisplayType.BasePower );
        ScaleSelect.AddItem( FleetGraphWindowDisplayType.ArmadaCount );

        SetFromControls();

        // These sizes feed the centring in SubclassPreRender, where half the width and half the
        // height are subtracted from the screen centre.
        Graph.Bounds.Width = 1024;
        Graph.Bounds.Height = 550;
        Graph.Padding = 50;
        Graph.GraphAreaHeight = 450;
        Graph.YAxisLabelAreaWidth = 60;
        Graph.XAxisColor = ColorMath.White;
        Graph.XAxisName = Language.Current.GetValue( "FleetGraph_XAxis" );
        Graph.XAxisNameColor = ColorMath.White;
        Graph.YAxisColor = ColorMath.White;
        // This is only the starting name; SubclassPreRender replaces it every frame to match the
        // selection.
        Graph.YAxisName = Language.Current.GetValue( "FleetGraph_YAxis_Armada" );
        Graph.YAxisNameColor = ColorMath.White;
        Graph.AxisFont = BitmapFontType.ZektonWhiteBold;
        Graph.AxisFontSize = 15f;
        Graph.LabelLineColor = ColorMath.Gray;
    }

    public void Close()
    {
        // Only hides the window and resets it through the base class; this subclass's reinitialize
        // override is empty, so graph data stays until the next PopulateData.
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // Chooses a random light starfield background only while none is chosen (index below zero)
        // and the menu list exists.
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );
        // Example on a 1920x1080 screen: graph X = 960 - 512 = 448 and Y = 540 - 275 = 265; the
        // window then sits at 265 minus its own height minus 20.
        Graph.Bounds.X = Game.Instance.ActualWidth / 2 - Graph.Bounds.Width / 2;
        Graph.Bounds.Y = Game.Instance.ActualHeight / 2 - Graph.Bounds.Height / 2;
        this.SetX( Mathf.RoundToInt( Game.Instance.ActualWidth / 2 - this.Bounds.width / 2 ) );
        this.SetY( Mathf.RoundToInt( this.Graph.Bounds.Y - this.Bounds.height - 20 ) );
        // Refreshed every frame so the axis title always matches the dropdown; a value not listed
        // here keeps the previous title.
        switch ( ScaleSelect.GetSelectedItem() )
        {
            case FleetGraphWindowDisplayType.ArmadaCount:
                Graph.YAxisName = Language.Current.GetValue( "FleetGraph_YAxis_Armada" );
                break;
            case FleetGraphWindowDisplayType.BasePower:
                Graph.YAxisName = Language.Current.GetValue( "FleetGraph_YAxis_BasePower" );
                break;
            case FleetGraphWindowDisplayType.EffectivePower:
                Graph.YAxisName = Language.Current.GetValue( "FleetGraph_YAxis_EffectivePower" );
                break;
        }
        return base.SubclassPreRender();
    }
    public void Show()
    {
        // Init must run first because ScaleSelect is created in SubclassInit.
        if ( !this.HasInitialized )
            this.Init();

        // PopulateData reads GetSelectedItem, so a selection must exist before it runs.
        ScaleSelect.SetSelectionToFirstItemIfCurrentlyNull();
        PopulateData();

        this.ShouldBeDrawnNextGUIFrame = true;
    }
    private void PopulateData()
    {
        // The graph is rebuilt from scratch each time. Axis min and max are only assigned when
        // data exists, so with no data they keep their earlier values.
        Graph.Series.Clear();
        Graph.XAxisLabels.Clear();
        Graph.YAxisLabels.Clear();
        List<int> allValues = new List<int>();
        List<int> allSolarMonths = new List<int>();

        // Builds one series per race passed to the callback, named, coloured and iconed from that
        // race's type data.
        World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
            LineGraphSeries series = new LineGraphSeries();
            series.Name = race.TypeData.Name;
            series.NameColor = race.TypeData.Color;
            series.Icon = race.TypeData.Icon;
            Helper_PopulateSeriesFromData( ScaleSelect.GetSelectedItem(), allValues, allSolarMonths, race.HistoricalShipsDataByScale, series );
            Graph.Series.Add( series );
        } );
        // Sorting puts the smallest value at index 0 and the largest at the end; both lists can
        // hold the same month or value from several races.
        allValues.Sort();
        allSolarMonths.Sort();
        
        if ( allSolarMonths.Count > 0 )
        {
            Graph.XAxisMin = Mathf.RoundToInt(allSolarMonths[ 0 ]);
            Graph.XAxisMax = Mathf.RoundToInt(allSolarMonths[ allSolarMonths.Count - 1 ]);
            // With five or fewer collected months, every entry gets a label.
            if ( allSolarMonths.Count <= 5 )
                for ( int i = 0; i < allSolarMonths.Count; i++ )
                    Helper_AddXLabel( allSolarMonths, i );
            else
            {
                // Otherwise five labels at quarter steps. Example with 10 months: delta 2.5 gives
                // indices 0, RoundToInt(2.5)=2 (Unity rounds halves to even), 5, RoundToInt(7.5)=8
                // and 9. Each index stays below Count because 0.75 × Count is less than Count.
                float delta = allSolarMonths.Count / 4.0f;
                Helper_AddXLabel( allSolarMonths, 0 );
                Helper_AddXLabel( allSolarMonths, Mathf.RoundToInt( delta * 1 ) );
                Helper_AddXLabel( allSolarMonths, Mathf.RoundToInt( delta * 2 ) );
                Helper_AddXLabel( allSolarMonths, Mathf.RoundToInt( delta * 3 ) );
                Helper_AddXLabel( allSolarMonths, allSolarMonths.Count - 1 );
            }
        }
        if ( allValues.Count > 0 )
        {
            // Five Y labels at quarter steps use integer division. Example: min 0, max 10 gives
            // labels 0, 2, 5, 7 and 10.
            Graph.YAxisMin = Mathf.RoundToInt(allValues[0]);
            Graph.YAxisMax = Mathf.RoundToInt(allValues[allValues.Count - 1]);
            Helper_AddYLabel(Graph.YAxisMin);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) / 4);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) * 2 / 4);
            Helper_AddYLabel(Graph.YAxisMin + (Graph.YAxisMax - Graph.YAxisMin) * 3 / 4);
            Helper_AddYLabel(Graph.YAxisMax);
        }
    }
    /// <summary>
    /// The series passed in is new and empty for each race, so after merging it holds one point per
    /// distinct month. Those points are then appended to the shared lists that set the axis ranges.
    /// </summary>
    private static void Helper_PopulateSeriesFromData( FleetGraphWindowDisplayType filter, List<int> allValues, List<int> allSolarMonths,
            ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>> list, LineGraphSeries series )
    {
        for ( int i = 0; i < list[filter].Count; i++ )
            Helper_AddToDatapoints( list[ filter ][ i ], series );
        
        for ( int i = 0; i < series.Datapoints.Count; i++ )
        {
            allSolarMonths.Add( series.Datapoints[ i ].X );
            allValues.Add( series.Datapoints[ i ].Y );
        }
    }
    private static void Helper_AddToDatapoints( HistoricalDataPoint data, LineGraphSeries series )
    {
        // Entries with the same SolarMonth are merged by adding their values, so each month
        // appears at most once per series. Because ZenmevelPoint is copied out of the list, it has
        // to be written back after the change.
        for ( int i = 0; i < series.Datapoints.Count; i++ )
        {
            ZenmevelPoint p = series.Datapoints[i];
            if ( p.X == data.SolarMonth )
            {
                p.Y += data.Value;
                series.Datapoints[ i ] = p;
                return;
            }
        }
        // A month not yet present is appended, so points stay in the order their months first
        // appear in the data, not sorted.
        ZenmevelPoint point;
        point.X = data.SolarMonth;
        point.Y = data.Value;
        series.Datapoints.Add( point );
    }
    private void Helper_AddXLabel( List<int> allSolarMonths, int i )
    {
        // The label is placed at the raw solar-month value but shows whole years, for example
        // "3yrs".
        Graph.AddXAxisLabel( allSolarMonths[ i ], Mathf.RoundToInt( Configuration.GetYearsForSolarMonths( allSolarMonths[ i ] ) ) + "yrs" );
    }
    private void Helper_AddYLabel( int value )
    {
        // The "#,##0" format adds group separators, so 12345 shows as "12,345" under a culture
        // that uses commas.
        Graph.AddYAxisLabel( value, value.ToString( "#,##0" ) );
    }
    
    /// <summary>
    /// Lets outside processing rebuild the graph while the window stays open.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        this.PopulateData();
    }
    #region custom key handling
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            // Only Cancel is handled; returning false for any other bind leaves it for other
            // handlers.
            case KeyBind.Cancel: this.Close(); return true;
        }

        return false;
    }
    #endregion //custom key handling
    #region non-gui rendering
    public override bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R )
    {
        // Draws no full-screen background here, unlike NodeSummaryWindow, which draws one and
        // returns true.
        return false;
    }
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // The header's anchor is given in a 1024x720 reference layout and converted to screen
        // coordinates.
        Graph.Render( R );
        ZenmevelPoint TextPoint = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized( Language.Current.GetValue( "Header_RaceArmadaGraphs" ), TextPoint.X, TextPoint.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        //background in the center
        if ( PopulationGraphWindow.Instance.imgGraphMiddleGround == null )
            PopulationGraphWindow.Instance.imgGraphMiddleGround = Game.Instance.LoadImage( "Misc/ExtraGUIParts/GraphPopulationHealths", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        // The background image belongs to PopulationGraphWindow and is loaded there on first use,
        // then shared. Alpha is 0.5 + BackgroundAlpha/2, so a BackgroundAlpha of 0 gives 0.5 and 1
        // gives full opacity.
        ZenmevelPoint edgePoint = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 0, 0 );
        R.DrawImage( PopulationGraphWindow.Instance.imgGraphMiddleGround, edgePoint.X, edgePoint.Y, ColorMath.FromAlphaAndColor( ColorMath.White, 0.5f + Game.BackgroundAlpha / 2f ), ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        // The close button sits at (977, -1) in the 1024x720 reference layout, near the top-right
        // of the graph area.
        ZenmevelPoint BuckleLocation = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        
        Game.Instance.EnableStandardCloseButton( R, BuckleLocation.X, BuckleLocation.Y,
            delegate( ZenmevelMouseInput input )
            {
                // Closes on the first unhandled left-button press over the button. It returns true
                // in both paths, so the input counts as handled.
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    this.Close();
                    return true;
                }
                return true;
            },
            delegate( ZenmevelMouseInput input )
            {
                // Outside the button, a press more than 512 pixels across or 360 pixels up or down
                // from the screen centre closes the window. For example, on a 1920-wide screen a
                // click at x=300 gives 660 > 512 and closes it.
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    int xDiff = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                    if ( xDiff > 512 )
                    {
                        this.Close();
                        return true;
                    }

                    int yDiff = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                    if ( yDiff > 360 )
                    {
                        this.Close();
                        return true;
                    }
                }
                return true;
            } );
    }
    #endregion //non-gui rendering
}
/// <summary>
/// Fixed-size array indexed by FleetGraphWindowDisplayType values cast to int. A key at or beyond
/// the size given to the constructor throws IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType( FleetGraphWindowDisplayType Length )
    {
        // Elements start at default(T), so a List element is null until it is assigned.
        internalArray = new T[(int)Length];
    }



    public T this[FleetGraphWindowDisplayType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}
