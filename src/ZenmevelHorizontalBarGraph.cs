/*
 * Draws a labelled horizontal bar for each data point, largest value first, inside a vertically
 * scrollable area. RenderNonGUI sorts the points, sizes each bar relative to the largest value,
 * stores each point's screen rectangle and fires the mouseover delegate. OnInput then hit-tests
 * those stored rectangles to queue click callbacks through the GUI manager, so clicks resolve
 * against the positions of the last render. The scrollbar's range comes from the LastMaxInnerY of
 * the previous render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is a container, and has a vertical scrollbar attached
/// </summary>
public class ZenmevelHorizontalBarGraph : AbstractZenmevelControl
{
    /// <summary>
    /// Sorted in place by value on every render, so after a draw the list is in display order
    /// rather than insertion order.
    /// </summary>
    private List<BarGraphDataPoint> items = new List<BarGraphDataPoint>();

    /// <summary>
    /// Pixels reserved left of each bar for its label; bars start at this offset, and their maximum
    /// length shrinks by it.
    /// </summary>
    public int LabelAreaWidth;

    public ZenmevelScrollbarVertical Scrollbar;

    public Sprite9PartMeshDefinition Style = null;

    /// <summary>
    /// When true, the scrollbar gets no input or rendering, and rows are not shifted by the scroll
    /// offset.
    /// </summary>
    public bool NeverShowScrollbar = false;

    /// <summary>
    /// One-shot flag consumed by the next render. It jumps to the scrollbar maximum computed on the
    /// previous render.
    /// </summary>
    public bool ScrollToBottomOnNextDraw = false;

    private float lastClicked = 0;
    public Rect lastAdjustedScreenBounds;

    private ZenmevelButtonSetItemClicked<BarGraphDataPoint> itemClickedDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<BarGraphDataPoint> itemMouseoverDelegate = null;

    /// <summary>
    /// Set by ResetScrollPosition and consumed on the next render. It is applied after
    /// ScrollToBottomOnNextDraw, so offset 0 wins if both are set.
    /// </summary>
    private bool resetScrollPositionNext = false;

    public int TopOffsetY = 12;
    public int OverridingHeightForEmptyLines = 0;

    /// <summary>
    /// Content height from the last render, relative to the control's top, with TopOffsetY included
    /// above and below the rows. It feeds the scrollbar maximum.
    /// </summary>
    public float LastMaxInnerY = 0;

    public ZenmevelHorizontalBarGraph()
    {
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }

    public void AddItem(BarGraphDataPoint NewItem)
    {
        this.items.Add(NewItem);
    }
    public void ClearItems()
    {
        this.items.Clear();
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<BarGraphDataPoint> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<BarGraphDataPoint> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }


    public void ResetScrollPosition()
    {
        this.resetScrollPositionNext = true;
    }

    public override void OnPreShow()
    {
        this.Scrollbar.OnPreShow();
    }
    /// <summary>
    /// With a click delegate set, a mouse-down inside the control queues that delegate for every
    /// point whose stored bounds contain the cursor. The call is flagged as a right click when the
    /// click type is right, and as a double click when the previous hit was under 0.3 seconds ago.
    /// </summary>
    public override void OnInput( Vector3 MousePositionFromTopLeft )
    {
        //Handle any clicks, which would be for selecting a item in the table
        if ( this.CanReceiveMouseInput && this.IsEnabled &&
             ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
             this.itemClickedDelegate != null && //don't bother checking for moused over if we don't have a listener
             ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
             (this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) )
        {
            bool wasDoubleClick = false;
            if ( Time.time - lastClicked < 0.3f )
                wasDoubleClick = true;
            bool somethingWasClickedOn = false;

            BarGraphDataPoint subItem;
            for ( int i = 0; i < this.items.Count; i++ )
            {
                subItem = this.items[i];
                if ( subItem.LastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
                {
                    somethingWasClickedOn = true;
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<BarGraphDataPoint>(itemClickedDelegate,
                                                                                     subItem,
                                                                                     wasDoubleClick,
                                                                                     ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right);
                }
            }
            // lastClicked moves only when a point was hit, so a click on empty space does not
            // start a double-click window.
            if ( somethingWasClickedOn )
                this.lastClicked = Time.time;
        }

        if ( !NeverShowScrollbar )
            this.Scrollbar.OnInput(MousePositionFromTopLeft);
    }

    /// <summary>
    /// This overload forwards the wheel to the scrollbar without a bounds check.
    /// </summary>
    public override void HandleMouseWheel(float MouseWheelDelta)
    {
        this.Scrollbar.HandleMouseWheel(MouseWheelDelta);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect safeBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = safeBounds;
        bool mousedOver = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);

        //draw background of sorts
        if ( this.Style != null )
            R.Draw9PartSprite(this.Style,
                              Mathf.RoundToInt(safeBounds.x),
                              Mathf.RoundToInt(safeBounds.y),
                              Mathf.RoundToInt(safeBounds.width),
                              Mathf.RoundToInt(safeBounds.height),
                              true,
                              DrawIn.ScreenUnits,
                              DrawColor,
                              DrawLayer);


        float startX = 0;
        float startY = 0;
        if ( !NeverShowScrollbar )
        {
            if ( this.ScrollToBottomOnNextDraw )
            {
                this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
                this.ScrollToBottomOnNextDraw = false;
            }
            if ( this.resetScrollPositionNext )
            {
                this.Scrollbar.CurrentScrollingOffset = 0;
                this.resetScrollPositionNext = false;
            }


            // Uses LastMaxInnerY from the previous render, because this render resets that value
            // and rebuilds it below.
            this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
            this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor,  lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
        }       
        else
        {
            // With or without a scrollbar, x and y start at 0 and safeBounds is added per bar.
            startX = 0;
            startY = 0;
        }

        startY += this.TopOffsetY;

        float x = startX;
        float y = startY;

        // Max and min for the range of things that we will actually draw anything in
        float minDrawBarY = safeBounds.y + this.TopOffsetY;
        float maxDrawBarY = safeBounds.yMax;

        //maximum width of a line within this widget
        float lineWidth = safeBounds.width - 26;

        this.LastMaxInnerY = 0;

        //sorted visually in descending order, but if you are within equal, it sorts by order of being added

        this.items.Sort((BarGraphDataPoint Left, BarGraphDataPoint Right) =>
        {
            // Right is compared to Left so larger values come first. After sorting, items[0] holds
            // the largest value, which is used as maxVal.
            if (Left.Value == Right.Value)
                return this.items.IndexOf(Left).CompareTo(this.items.IndexOf(Right));
            return Right.Value.CompareTo(Left.Value);
        });

        // maxVal is 0 for an empty list, and also when the largest value is 0; in that case every
        // bar gets width 0.
        int maxVal = this.items.Count > 0 ? this.items[0].Value : 0;

        //draws that have yValues that test their visibility
        int offsetY = 0;
        Rect subRect;
        float valX, valY;
        BarGraphDataPoint subVal;
        float distToEdgeForFrame;
        Color subCol = ColorMath.White;
        for ( int i = 0; i < this.items.Count; i++ )
        {
            subVal = this.items[i];
            string subStr = subVal.Label;

            ZenmevelSize size = R.MeasureSpriteText(subStr, subVal.LabelFont, subVal.LabelFontSize);

            subRect = new Rect(safeBounds.x + x,
                               safeBounds.y + y,
                               lineWidth,
                               subVal.LineImage.SpriteHeight );
            this.LastMaxInnerY = y + subRect.height;

            // Only the drawn rectangle moves with the scroll; LastMaxInnerY above stays in
            // unscrolled coordinates.
            if ( !NeverShowScrollbar )
                subRect.y -= this.Scrollbar.CurrentScrollingOffset;

            valX = subRect.xMin;
            valY = subRect.yMin;

            // Half the row height, capped at 18 pixels, is the edge margin passed to the
            // scrollbar's visibility and fade calculations.
            distToEdgeForFrame = subRect.height /2;
            if ( distToEdgeForFrame > 18 )
                distToEdgeForFrame = 18;

            // Rows failing this check are not drawn, yet y still advances, and their bounds and
            // mouseover are still recorded below.
            if ( this.Scrollbar.CalculateShouldDrawElementAtAll(valY, distToEdgeForFrame, minDrawBarY, maxDrawBarY ) )
            {
                subCol.a = this.Scrollbar.CalculateFadeColorAlpha(valY, distToEdgeForFrame, minDrawBarY, maxDrawBarY);

                if ( subStr.Length > 0 )
                {
                    // Right-aligns the label 10 pixels before the bar: with LabelAreaWidth 120 and
                    // a 50-wide label, the text starts 60 pixels into the row and ends at 110.
                    R.DrawSpriteText(subStr, Mathf.RoundToInt(valX + this.LabelAreaWidth-size.Width-10), Mathf.RoundToInt(valY + 0 + 3), subVal.LabelFontSize, ColorMath.White, subVal.LabelFont, DrawIn.ScreenUnits, DrawLayer);
                }


                // Bar length is the value's share of the largest value, times the width left after
                // the label area and a 15-pixel margin. With maxVal 200, Value 50,
                // childBounds.width 415 and LabelAreaWidth 100, that is 0.25 × 300 = 75 pixels.
                int frameWidth = maxVal != 0 ? Mathf.RoundToInt((float)subVal.Value/(float)maxVal * (childBounds.width-15-this.LabelAreaWidth)) : 0;

                R.DrawImage(
                    subVal.LineImage,
                    Mathf.RoundToInt(valX + this.LabelAreaWidth), Mathf.RoundToInt(valY),
                    ColorMath.White,
                    ShaderType.Normal,
                    0, 0,
                    false,false,
                    0, 0,
                    frameWidth,
                    subVal.LineImage.SpriteHeight,
                    false,
                    UVUseType.ExtendedStretched,
                    DrawFrom.UpperLeftScreen,
                    DrawLayer);

            }
            offsetY++;

            y += subRect.height;

            // Stored in scrolled screen coordinates, the same space as the cursor positions
            // OnInput tests against.
            subVal.LastAdjustedScreenBounds = subRect;
            if ( this.CanReceiveMouseInput && mousedOver && itemMouseoverDelegate != null && subRect.Contains(MousePositionFromTopLeft) )
                itemMouseoverDelegate(subVal);
        }

        this.LastMaxInnerY += TopOffsetY;
    } //end RenderNonGUI
    
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }

    /// <summary>
    /// Returns false without scrolling when the cursor is outside the last drawn bounds; otherwise
    /// it scrolls and reports the wheel as used.
    /// </summary>
    public override bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent )
    {
        if ( !this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
            return false;

        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );

        return true;
    }
}

/// <summary>
/// One bar. Value sets its rank and length, Label with its font gives the text, LineImage sets the
/// row height and is drawn at the computed bar width, and each render writes
/// LastAdjustedScreenBounds for click hit-testing.
/// </summary>
public class BarGraphDataPoint
{
    public string       Label;
    public BitmapFontType LabelFont;
    public float        LabelFontSize;

    public Color InnerColor;

    public int     Value;

    public GameImage LineImage;

    public object Tag;
    public Rect LastAdjustedScreenBounds;
}
