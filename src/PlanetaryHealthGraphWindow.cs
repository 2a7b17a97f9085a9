/*
 * Shows a full-screen line graph of one selected planet's history, with one series per RCI bar
 * type. Each series has solar months on the X axis, printed as year labels, and values on a fixed
 * -100 to 100 Y axis. Show builds the dropdown from destroyed planets and major dockable nodes,
 * selects the requested node or else the first one, and then calls PopulateData. PopulateData runs
 * again whenever the dropdown changes or ability processing sends a notification. Each frame,
 * SubclassPreRender centres the graph and places the dropdown window above it. DoNonGUIRenderStuff
 * then draws the graph, the header and a close button, and closes the window on Cancel or on a
 * click outside a 1024x720 area around the screen centre.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlanetaryHealthGraphWindow : AbstractZenmevelWindow
{
    public readonly ZenmevelNonGUILineGraph Graph = new ZenmevelNonGUILineGraph();
    public ZenmevelSingleSelectDropdown<int> PlanetSelect;

    /// <summary>
    /// Single shared instance; the constructor is private, so every caller goes through this field.
    /// </summary>
    public static PlanetaryHealthGraphWindow Instance = new PlanetaryHealthGraphWindow();

    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    private PlanetaryHealthGraphWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        // The dropdown items are node primary key IDs. Picking one rebuilds the graph, and the
        // second delegate turns an ID into its display text. An ID that no node matches shows as
        // an empty string.
        this.PlanetSelect = this.AddSingleSelect<int>(500, 26, null, delegate(int selectedItem)
        {
            this.PopulateData();
        }, delegate(int Item)
        {
            MetaMapNode node = World.Instance.FindMetaMapNodeByID(Item);

            if (node != null)
            {
                var retVal = node.Name;
                // Destroyed nodes get a grey colour tag, the homeworld text with the original
                // owner's name, and a destroyed suffix. Otherwise the text is the homeworld text
                // in the owner's colour when the current owner's type equals the original owner.
                // If not, it is the captured text naming both owners. "[#ffffff]" switches the
                // colour back after the coloured name.
                if (node.HasBeenDestroyedByMetaMapAOE)
                {
                    retVal = "[#999999]" + retVal;
                    retVal += (string.Format(Language.Current.GetValue("PlanetaryHealthGraphWindow_Homeworld"), node.OriginalOwner.GetData().Name));
                    retVal += (Language.Current.GetValue("PlanetaryHealthGraphWindow_HasBeenDestroyed"));
                }
                else
                {
                    if (node.Owner.Type == node.OriginalOwner)
                        retVal += (string.Format(Language.Current.GetValue("PlanetaryHealthGraphWindow_Homeworld"),
                            node.OriginalOwner.GetData().ColorHex + node.OriginalOwner.GetData().Name + "[#ffffff]"));
                    else
                        retVal += (string.Format(Language.Current.GetValue("PlanetaryHealthGraphWindow_CapturedHomeworld"), node.Owner.ColorHex + node.Owner.Name + "[#ffffff]", node.OriginalOwner.GetData().Name));
                }
                return retVal;
            }
            else
                return "";
        });

        this.SetFromControls();

        //now setup the graph
        this.Graph.Bounds.Width = 1024;
        this.Graph.Bounds.Height = 550;
        this.Graph.Padding = 50;
        this.Graph.GraphAreaHeight = 450;
        this.Graph.YAxisLabelAreaWidth = 60;

        this.Graph.XAxisColor = ColorMath.White;
        this.Graph.XAxisName = Language.Current.GetValue("PlanetaryHealthGraphWindow_XAxisName");
        this.Graph.XAxisNameColor = ColorMath.White;

        this.Graph.YAxisColor = ColorMath.White;
        this.Graph.YAxisName = Language.Current.GetValue("PlanetaryHealthGraphWindow_YAxisName");
        this.Graph.YAxisNameColor = ColorMath.White;

        this.Graph.AxisFont = BitmapFontType.ZektonWhiteBold;
        this.Graph.AxisFontSize = 15f;

        // The Y range is fixed to -100..100 to match the nine gridline labels below, one every 25.
        // PopulateData does not rescale it.
        this.Graph.YAxisMin = -100;
        this.Graph.YAxisMax = 100;

        this.Graph.LabelLineColor = ColorMath.Gray;
        this.Graph.AddYAxisLabel(100, "100");
        this.Graph.AddYAxisLabel(75, "75");
        this.Graph.AddYAxisLabel(50, "50");
        this.Graph.AddYAxisLabel(25, "25");
        this.Graph.AddYAxisLabel(0, "0");
        this.Graph.AddYAxisLabel(-25, "-25");
        this.Graph.AddYAxisLabel(-50, "-50");
        this.Graph.AddYAxisLabel(-75, "-75");
        this.Graph.AddYAxisLabel(-100, "-100");
    }

    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;

        // Hiding alone only stops drawing; the reinitialization call also runs the base reset.
        // This subclass's own reset hook is empty.
        ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // A random light background is chosen only while the index is negative and the menu array
        // exists. After that the same choice is kept.
        if (this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);

        // Centres the graph on screen. For example, on a 1920x1080 screen with the 1024x550 graph,
        // X = 960 - 512 = 448 and Y = 540 - 275 = 265.
        this.Graph.Bounds.X = Game.Instance.ActualWidth / 2 - (this.Graph.Bounds.Width / 2);
        this.Graph.Bounds.Y = Game.Instance.ActualHeight / 2 - (this.Graph.Bounds.Height / 2);

        this.SetX(Mathf.RoundToInt(Game.Instance.ActualWidth / 2 - (this.Bounds.width / 2f)));
        // The window holding the dropdown is centred horizontally and sits 20 px above the graph's
        // top edge.
        this.SetY(Mathf.RoundToInt(this.Graph.Bounds.Y - this.Bounds.height - 20f));

        return base.SubclassPreRender();
    }

    public void Show(MetaMapNode Node)
    {
        // Init is lazy, so PlanetSelect exists before it is used below.
        if (!this.HasInitialized)
            this.Init();

        this.PlanetSelect.SetItems(null);

        World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            // Same filter as PopulateData: only destroyed planets and major dockable nodes are
            // listed.
            if (!node.TypeData.IsDestroyedPlanet && !node.TypeData.IsMajorDockableNode)
                return;

            this.PlanetSelect.AddItem(node.PrimaryKeyID);
        });

        // A null Node, or one whose ID is not listed, falls through to the first-item fallback on
        // the next line. That fallback only applies when nothing is selected.
        if (Node != null)
            this.PlanetSelect.SetSelectedItem(Node.PrimaryKeyID);
        
        this.PlanetSelect.SetSelectionToFirstItemIfCurrentlyNull();

        this.PopulateData();

        // The draw flag is set only after the data is populated, so the first drawn frame already
        // has series.
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Rebuilds every series from the selected planet; series and x-axis labels are cleared first,
    /// so an invalid selection leaves an empty graph rather than stale lines.
    /// </summary>
    private void PopulateData()
    {
        this.Graph.Series.Clear();
        this.Graph.XAxisLabels.Clear();

        //first, get our planet
        MetaMapNode thePlanet = World.Instance.FindMetaMapNodeByID(this.PlanetSelect.GetSelectedItem());

        // Repeats the Show filter, so a stale or unknown selection yields the empty graph left by
        // the clears above.
        if (thePlanet == null || (!thePlanet.TypeData.IsMajorDockableNode && !thePlanet.TypeData.IsDestroyedPlanet))
            return;

        //now, generate the series
        RCIBarType rciBarType = RCIBarType.Economic;
        // Collects months from every series, duplicates included. The label logic below therefore
        // counts datapoints, not distinct months.
        List<int> allSolarMonths = new List<int>();
        // Walks the enum from Economic up to the Length sentinel. Every type gets a series, even
        // one with no history, which then has no points.
        while (rciBarType < RCIBarType.Length)
        {
            LineGraphSeries series = new LineGraphSeries();
            series.Name = rciBarType.GetData().Name;
            series.NameColor = rciBarType.GetData().Color;
            series.Icon = rciBarType.GetData().IconStable;

            for (int i = 0; i < thePlanet.HistoricalRCIData[rciBarType].Count; i++)
            {
                ZenmevelPoint point;
                point.X = thePlanet.HistoricalRCIData[rciBarType][i].SolarMonth;
                point.Y = thePlanet.HistoricalRCIData[rciBarType][i].Value;

                series.Datapoints.Add(point);
                
                //add our SolarMonth to our list so we can process our X-Axis
                allSolarMonths.Add(thePlanet.HistoricalRCIData[rciBarType][i].SolarMonth);
            }

            this.Graph.Series.Add(series);

            rciBarType++;
        }

        //and our x-axis stuff...                
        allSolarMonths.Sort();
        // With no history at all the X range is left as it was and no labels are added.
        if(allSolarMonths.Count > 0)
        {
            // The list is sorted, so the first and last entries are the earliest and latest months
            // across all series.
            this.Graph.XAxisMin = Mathf.RoundToInt(allSolarMonths[0]);
            this.Graph.XAxisMax = Mathf.RoundToInt(allSolarMonths[allSolarMonths.Count - 1]);

            // With five or fewer entries, each gets a label. Duplicate months give repeated labels
            // at the same X.
            if (allSolarMonths.Count <= 5)
            {
                //just plot them all!
                for (int i = 0; i < allSolarMonths.Count; i++)
                    this.Helper_AddXLabel(allSolarMonths, i);
            }
            else
            {
                //just plot a few
                float step = allSolarMonths.Count / 4.0f;
            
                // Five labels at the ends and the quarter points. For example, with 8 entries step
                // = 2, so the indices are 0, 2, 4, 6 and 7. The rounded indices stay below Count
                // for any Count of 6 or more.
                this.Helper_AddXLabel(allSolarMonths, 0);
                this.Helper_AddXLabel(allSolarMonths, Mathf.RoundToInt(step));
                this.Helper_AddXLabel(allSolarMonths, Mathf.RoundToInt(step * 2));
                this.Helper_AddXLabel(allSolarMonths, Mathf.RoundToInt(step * 3));
                this.Helper_AddXLabel(allSolarMonths, allSolarMonths.Count - 1);
            }
        }
    }

    private void Helper_AddXLabel(List<int> allSolarMonths, int i)
    {
        // The label is placed at the month's X position, and its text is the rounded year count
        // followed by "yrs".
        this.Graph.AddXAxisLabel(allSolarMonths[i], Mathf.RoundToInt(Configuration.GetYearsForSolarMonths(allSolarMonths[i])) + "yrs");
    }

    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        // Rebuilds from whatever is currently selected, so the graph picks up values added by
        // ability processing.
        this.PopulateData();        
    }

    #region Input
    /// <summary>
    /// Only Cancel is handled: it closes the window and reports the key as consumed. All other
    /// binds return false.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch(Bind)
        {
            case KeyBind.Cancel:
                this.Close();
                return true;
            default:
                break;
        }

        return false;
    }
    #endregion

    #region Rendering
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
    {
        return false;
    }   
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        this.Graph.Render(R);

        // (512, 5) in the 1024x720 reference layout is the top centre, where the header is drawn.
        ZenmevelPoint topMid = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(
                    Language.Current.GetValue("Header_PlanetaryHealth"),
                    topMid.X,
                    topMid.Y,
                    1000,
                    0,
                    0,
                    AnchorLocation.Center,
                    ColorMath.White,
                    BitmapFontType.EarthADGradientColored,
                    18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint topRight = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        // The first delegate handles the button: it sets the close image and closes on the first
        // unhandled left mouse down. It reports the input as handled either way.
        Game.Instance.EnableStandardCloseButton(R, topRight.X, topRight.Y, 
            delegate(ZenmevelMouseInput input)
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                if(input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    this.Close();
                    return true;
                }
				return true;
            },
            delegate(ZenmevelMouseInput input)
            {
                // The second delegate closes on any left click farther than 512 px horizontally or
                // 360 px vertically from the screen centre. That is half of the 1024x720 reference
                // area, so the window closes on clicks outside it.
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    //make the window close when the player clicks outside its bounds
                    int xDiff = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                    if (xDiff > 512)
                    {
                        this.Close();
                        return true;
                    }

                    int yDiff = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                    if (yDiff > 360)
                    {
                        this.Close();
                        return true;
                    }
                }

                return true;
            });
    }
   
    #endregion
}
