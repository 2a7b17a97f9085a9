/*
 * Draws a line graph in screen units. The axes are placed from Bounds, Padding, the two label-area
 * sizes and GraphAreaHeight, and the axis names are drawn beside them. Axis labels with thin grid
 * lines are placed by their ratio between each axis's min and max, followed by a legend row and
 * one polyline per series. The caller fills Series, the label lists and the min/max values before
 * calling Render. Each legend entry registers a mouse zone for this frame only. Its callback sets
 * HoveredLegendSeriesIndex, a Render that sees the index set plots only that series, and every
 * Render ends by clearing it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Expects to be in screen coordinates

public class ZenmevelNonGUILineGraph
{
    /// <summary>
    /// Shifts the axis intersection right of Bounds.Left plus Padding, leaving room for the Y
    /// labels.
    /// </summary>
    public int YAxisLabelAreaWidth = 60;
    /// <summary>
    /// Lifts the axis intersection above Bounds.Bottom minus Padding, leaving room for the X labels
    /// and name.
    /// </summary>
    public int XAxisLabelAreaHeight = 30;
    public Color XAxisColor = ColorMath.White;
    public Color YAxisColor = ColorMath.White;

    public string XAxisName = "";
    public string YAxisName = "";

    public Color XAxisNameColor = ColorMath.White;
    public Color YAxisNameColor = ColorMath.White;

    public BitmapFontType AxisFont = BitmapFontType.UnispaceWhite;
    public float AxisFontSize = 14f;

    public BitmapFontType AxisLabelFont = BitmapFontType.UnispaceWhite;
    public float AxisLabelFontSize = 12f;

    public BitmapFontType LegendFont = BitmapFontType.UnispaceWhite;
    public float LegendFontSize = 13f;

    /// <summary>
    /// Each pair is an axis value and its text; the value sets the position and the text is what
    /// gets drawn.
    /// </summary>
    public readonly List<RefPair<int, string>> XAxisLabels = new List<RefPair<int, string>>();
    public readonly List<RefPair<int, string>> YAxisLabels = new List<RefPair<int, string>>();
    public Color LabelLineColor = ColorMath.White;

    public readonly List<LineGraphSeries> Series = new List<LineGraphSeries>();

    /// <summary>
    /// Read through Left, Right, Bottom and X/Y in screen coordinates, where Y grows downward.
    /// </summary>
    public ZenmevelRectangle Bounds;

    public int Padding;
    /// <summary>
    /// Not derived from Bounds, so the top of the Y axis is always AxisIntersection.Y minus this
    /// value, whatever the rectangle's height.
    /// </summary>
    public int GraphAreaHeight; //this is the vertical height of the graph pane itself - notably without the padding on top and bottom, or the axis labels

    /// <summary>
    /// Labels and series are plotted only when an axis max is greater than its min.
    /// </summary>
    public int XAxisMin;
    public int XAxisMax;
    public int YAxisMin;
    public int YAxisMax;

    /// <summary>
    /// -1 means no legend entry is hovered, so every series is plotted.
    /// </summary>
    public int HoveredLegendSeriesIndex = -1;

    public void Render( UnityRenderer R )
    {
        Rect BoundsAsRect = ZenmevelRectangle.UnityRect_FromZenmevelRectangle( this.Bounds );
        Rect GraphBoundsArea = BoundsAsRect;
        GraphBoundsArea.x += Padding;
        GraphBoundsArea.y += Padding;
        GraphBoundsArea.width -= Padding * 2;
        GraphBoundsArea.height -= Padding * 2;

        //NOTE: from here on out, we ignore the X and Y, and instead use Bounds.Left, etc. This is because the GUI may look like
        //origin is the top left of screen, but that screws up for anything but the upper left
        ZenmevelPoint AxisIntersection;
        // Example: Bounds.Left 100, Padding 10 and YAxisLabelAreaWidth 60 give X 170;
        // Bounds.Bottom 500 and XAxisLabelAreaHeight 30 give Y 460.
        AxisIntersection.X = this.Bounds.Left + this.Padding + this.YAxisLabelAreaWidth;
        AxisIntersection.Y = this.Bounds.Bottom - this.Padding - this.XAxisLabelAreaHeight;

        ZenmevelPoint YEdge;
        YEdge.X = AxisIntersection.X;
        // With GraphAreaHeight 200 and the example above, the top of the Y axis sits at 260.
        YEdge.Y = AxisIntersection.Y - GraphAreaHeight;

        R.DrawLineVertical( YEdge.X, YEdge.Y, AxisIntersection.Y, ZenmevelLineType.Basic, 1f,
                this.YAxisColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
        // Always equal to GraphAreaHeight, 200 in the example.
        int LengthOfYAxis = AxisIntersection.Y - YEdge.Y;

        ZenmevelPoint XEdgeStart;
        XEdgeStart.X = AxisIntersection.X;
        XEdgeStart.Y = AxisIntersection.Y;

        ZenmevelPoint XEdgeEnd;
        // The X axis stops at the right edge minus padding; Bounds.Right 700 gives 690, so
        // LengthOfXAxis is 520.
        XEdgeEnd.X = this.Bounds.Right - this.Padding;
        XEdgeEnd.Y = AxisIntersection.Y;
        int LengthOfXAxis = XEdgeEnd.X - XEdgeStart.X;

        R.DrawLineHorizontal( XEdgeStart.X, XEdgeEnd.X, XEdgeStart.Y, ZenmevelLineType.Basic, 1f,
                this.XAxisColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );

        ZenmevelPoint XAxisNameBasePosition;
        XAxisNameBasePosition.X = this.Bounds.X + this.YAxisLabelAreaWidth;
        // 480 in the example. The X name is drawn 15 below it, at 495, and the X labels 10 above
        // it, at 470.
        XAxisNameBasePosition.Y = AxisIntersection.Y + 20;
        // Drawn from the axis start X, not from XAxisNameBasePosition.X.
        R.DrawSpriteText( this.XAxisName, XEdgeStart.X, XAxisNameBasePosition.Y + 15, this.AxisFontSize,
                this.XAxisNameColor, this.AxisFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );

        ZenmevelPoint YAxisNameBasePosition;
        YAxisNameBasePosition.X = this.Bounds.X + this.Padding;
        YAxisNameBasePosition.Y = this.Bounds.Y;
        // Drawn 15 units above the top of Bounds, aligned with the Y axis.
        R.DrawSpriteText( this.YAxisName, XEdgeStart.X, YAxisNameBasePosition.Y - 15, this.AxisFontSize,
                this.YAxisNameColor, this.AxisFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );


        // The guard prevents division by a zero or negative range.
        if ( XAxisMax > XAxisMin )
        {
            RefPair<int, string> Label;
            for ( int i = 0; i < XAxisLabels.Count; i++)
            {
                Label = XAxisLabels[i];

                // Example: min 0, max 100 and label value 25 give a ratio of 0.25 and X = 170 +
                // 520 × 0.25 = 300. Values outside the range are not clamped, so they land beyond
                // the axis.
                float AtRatio = (float)( Label.LeftItem - this.XAxisMin ) / (float)( this.XAxisMax - this.XAxisMin );

                ZenmevelPoint LabelLocation;
                LabelLocation.X = Mathf.RoundToInt( XEdgeStart.X + LengthOfXAxis * AtRatio );
                LabelLocation.Y = XAxisNameBasePosition.Y - 10;

                R.DrawSpriteText( Label.RightItem, LabelLocation.X, LabelLocation.Y, this.AxisLabelFontSize,
                        this.LabelLineColor, this.AxisLabelFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                // Each X label also draws a half-width grid line spanning the full graph height.
                R.DrawLineVertical( LabelLocation.X, YEdge.Y, AxisIntersection.Y, ZenmevelLineType.Basic, 0.5f,
                        this.LabelLineColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
            }
        }

        if ( YAxisMax > YAxisMin )
        {
            RefPair<int, string> Label;
            for ( int i = 0; i < YAxisLabels.Count; i++ )
            {
                Label = YAxisLabels[i];

                float AtRatio = (float)( Label.LeftItem - this.YAxisMin ) / (float)( this.YAxisMax - this.YAxisMin );

                ZenmevelPoint LabelLocation;
                LabelLocation.X = YAxisNameBasePosition.X;
                // Inverted because screen Y grows downward: ratio 1 lands at the top and 0 at the
                // intersection. Example: min 0, max 50 and label 10 give 260 + 200 × 0.8 = 420.
                LabelLocation.Y = Mathf.RoundToInt( YEdge.Y + LengthOfYAxis * (1f - AtRatio) );

                // The text sits 5 units above its grid line.
                R.DrawSpriteText( Label.RightItem, LabelLocation.X, LabelLocation.Y - 5, this.AxisLabelFontSize,
                        this.LabelLineColor, this.AxisLabelFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                R.DrawLineHorizontal( XEdgeStart.X, XEdgeEnd.X, LabelLocation.Y, ZenmevelLineType.Basic, 0.5f,
                        this.LabelLineColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
            }
        }

        ZenmevelPoint Legend;
        Legend.X = this.Bounds.X + Padding;
        // The legend row starts below the X label area: 480 + 30 + 20 = 530 in the example.
        Legend.Y = XAxisNameBasePosition.Y + this.XAxisLabelAreaHeight + 20;

        for ( int SeriesIndex = 0; SeriesIndex < this.Series.Count; SeriesIndex++ )
        {
            LineGraphSeries Series = this.Series[SeriesIndex];

            // Starts at the entry's left edge, 30 tall, and widens as the icon and name are added.
            ZenmevelRectangle LegendHoverBounds;
            LegendHoverBounds.X = Legend.X;
            LegendHoverBounds.Y = Legend.Y;
            LegendHoverBounds.Width = 0;
            LegendHoverBounds.Height = 30;

            if ( Series.Icon != null )
            {
                R.DrawImage( Series.Icon, Legend.X, Legend.Y,
                    DrawFrom.UpperLeftScreen, DrawLayer.RaceRelations_LinesUnsorted );
                Legend.X += Series.Icon.SpriteWidth;
                LegendHoverBounds.Width += Series.Icon.SpriteHalfWidth;
            }

            ZenmevelSize LegendName = R.MeasureSpriteText( Series.Name, this.LegendFont, this.LegendFontSize );
            // The name is drawn half its measured height below the row's top.
            R.DrawSpriteText( Series.Name, Legend.X, Legend.Y + LegendName.Height / 2, this.LegendFontSize,
                    Series.NameColor, this.LegendFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
            // Entries are separated by a 20-unit gap, which is also counted in the hover width.
            Legend.X += LegendName.Width + 20;
            LegendHoverBounds.Width += LegendName.Width + 20;

            // A for-loop variable is shared by every iteration's closure, so each delegate needs
            // its own copy to record the right index.
            int seriesIndexForDelegate = SeriesIndex;
            Game.Instance.AddMouseZone_ThisFrameOnly( LegendHoverBounds, delegate( ZenmevelMouseInput mouseInput )
            {
                this.HoveredLegendSeriesIndex = seriesIndexForDelegate;
                return true;
            } );

            // Legend entries and mouse zones for the other series are already drawn at this point;
            // only their lines are skipped.
            if ( this.HoveredLegendSeriesIndex != -1 )
            {
                if ( this.HoveredLegendSeriesIndex != SeriesIndex )
                    continue; //skip drawing this one this frame, to highlight the other one
            }

            if ( XAxisMax > XAxisMin ) //with a 0 width, we would obviously get -1 values later
            {
                if ( YAxisMax > YAxisMin ) //with a 0 height, lines will display horizontally
                {
                    // Only read when i > 0, so the zero start value never reaches a segment; the
                    // first point just seeds it.
                    ZenmevelPoint PreviousValue = ZenmevelPoint.ZeroZeroPoint;
                    for ( int i = 0; i < Series.Datapoints.Count; i++ )
                    {
                        ZenmevelPoint Value = Series.Datapoints[i];
                        ZenmevelPoint ClampedValue = Value;
                        // Points are clamped to the axis ranges so that segments stay inside the
                        // pane.
                        if ( ClampedValue.X < this.XAxisMin ) ClampedValue.X = this.XAxisMin;
                        if ( ClampedValue.X > this.XAxisMax ) ClampedValue.X = this.XAxisMax;
                        if ( ClampedValue.Y < this.YAxisMin ) ClampedValue.Y = this.YAxisMin;
                        if ( ClampedValue.Y > this.YAxisMax ) ClampedValue.Y = this.YAxisMax;

                        if ( i > 0 )
                        {
                            //NOTE: y = mx + b
                            float PrevXAtRatio = (float)( PreviousValue.X - this.XAxisMin ) / (float)( this.XAxisMax - this.XAxisMin );
                            float PrevYAtRatio = (float)( PreviousValue.Y - this.YAxisMin ) / (float)( this.YAxisMax - this.YAxisMin );

                            ZenmevelPoint PreviousPoint;
                            PreviousPoint.X = Mathf.RoundToInt( XEdgeStart.X + LengthOfXAxis * PrevXAtRatio );
                            // Subtracted because screen Y grows downward, so higher values sit
                            // nearer the top.
                            PreviousPoint.Y = Mathf.RoundToInt( AxisIntersection.Y - LengthOfYAxis * PrevYAtRatio );

                            float XAtRatio = (float)( ClampedValue.X - this.XAxisMin ) / (float)( this.XAxisMax - this.XAxisMin );
                            float YAtRatio = (float)( ClampedValue.Y - this.YAxisMin ) / (float)( this.YAxisMax - this.YAxisMin );

                            ZenmevelPoint CurrentPoint;
                            CurrentPoint.X = Mathf.RoundToInt( XEdgeStart.X + LengthOfXAxis * XAtRatio );
                            CurrentPoint.Y = Mathf.RoundToInt( AxisIntersection.Y - LengthOfYAxis * YAtRatio );

                            //don't draw a ton of lines just because the data is mostly linear
                            if ( CurrentPoint.X - PreviousPoint.X < 8 )
                                continue;

                            R.DrawLineAngled( PreviousPoint.X, PreviousPoint.Y, CurrentPoint.X, CurrentPoint.Y,
                                ZenmevelLineType.Basic, 1f, Series.NameColor, AnchorLocation.Center,
                                DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                        }

                        // The clamped value is stored, so the next segment starts from the clamped
                        // position.
                        PreviousValue = ClampedValue;
                    }
                }
                else
                {
                    // With a flat Y range, the series is drawn in its colour along the X axis.
                    R.DrawLineHorizontal( XEdgeStart.X, XEdgeEnd.X, XEdgeStart.Y, ZenmevelLineType.Basic, 1f, 
                        Series.NameColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                }
            }
        }
        // Cleared after every render, so a highlight lasts only while the mouse-zone callback
        // keeps setting it.
        this.HoveredLegendSeriesIndex = -1;
    }

    public void AddXAxisLabel( int Value, string Label )
    {
        // Appended without sorting or duplicate checks; equal values draw at the same spot.
        this.XAxisLabels.Add( RefPair<int, string>.Create( Value, Label ) );
    }

    public void AddYAxisLabel( int Value, string Label )
    {
        this.YAxisLabels.Add( RefPair<int, string>.Create( Value, Label ) );
    }
}


/// <summary>
/// One plotted line: an optional legend icon, a name, and a colour used for both the legend text
/// and the segments.
/// </summary>
public class LineGraphSeries
{
    public IGameImage Icon;
    public string Name = "";
    public Color NameColor = ColorMath.White;
    /// <summary>
    /// Values are in axis units and are joined in list order, with X values increasing, since
    /// segments moving left are skipped.
    /// </summary>
    public readonly List<ZenmevelPoint> Datapoints = new List<ZenmevelPoint>();
}
