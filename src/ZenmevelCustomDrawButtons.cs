/*
 * Draws a generic grid of fixed-size cells, one per item, that scrolls vertically and hands the
 * contents of each cell to a draw delegate. RenderNonGUI lays items out left to right and wraps
 * rows. It shifts cells by the scrollbar offset, draws the visible ones, records each item's
 * screen rectangle and fires the mouseover delegates. OnInput uses the rectangles from the last
 * render to match a mouse-down to an item. It then queues the click delegate through the GUI
 * manager, with double-click and right-click flags. The scroll range comes from content height
 * measured in the previous render, so both scrolling and clicks lag one frame behind changes to
 * the item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelCustomDrawButtons<ItemType> : AbstractZenmevelControl
{
    public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelTextWhite; //background
    public Sprite9PartMeshDefinition HighlightedItemStyle = Game.defButtonClear; //if the player's mouse is dragging a resource over, they can select it here
    public Sprite9PartMeshDefinition NonHighlightedItemStyle = Game.defButtonClear; //non-highlighted style
    /// <summary>
    /// Index into items that gets HighlightedItemStyle; -1 highlights nothing.
    /// </summary>
    public int HighlightedIndex = -1; //which one gets the special highlighting

    private List<ItemType> items = new List<ItemType>();

    #region Settings... set all of these before the first OnInput()
    public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint ImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public float ImageScale = 1.0f;

    public BitmapFontType SecondaryFontType = BitmapFontType.ZektonWhiteBold;
    public float SecondaryFontCharacterSize = 12f;

    public bool CenterTextHorizontally = true;
    public bool CenterTextVertically = false;

    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;

    /// <summary>
    /// Every cell has this size; there is no per-item sizing.
    /// </summary>
    public int ItemWidth = 64;
    public int ItemHeight = 64;

    public bool RightAlignSecondaryText = false;

    public bool NeverShowScrollbar = false;

    /// <summary>
    /// Read and cleared by the next RenderNonGUI.
    /// </summary>
    public bool ScrollToBottomOnNextDraw = false;
    #endregion

    private ZenmevelCustomDrawItemClicked<ItemType> itemClickedDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
    private ZenmevelCustomDrawItemDelegate<ItemType> itemDrawDelegate = null;
    private ZenmevelLackOfMouseoverActivityDelegate lackOfMouseoverActivityDelegate = null;
    /// <summary>
    /// Set by ResetScrollPosition and read and cleared by the next RenderNonGUI.
    /// </summary>
    private bool resetScrollPositionNext = false;

    /// <summary>
    /// Blank space above the first row; it is also added to LastMaxInnerY so the scroll range
    /// includes it.
    /// </summary>
    public int TopOffsetY = 12;
    public int SpacingBetweenRowsY = 0;
    public int SpacingBetweenColsX = 0;
    /// <summary>
    /// Widens the rectangle handed to the scrollbar, which places it relative to the grid.
    /// </summary>
    public int ScrollbarOffsetX = 0;

    public int OverridingHeightForEmptyLines = 0;

    public ZenmevelScrollbarVertical Scrollbar;

    /// <summary>
    /// Content height from the last render: the bottom of the last row plus TopOffsetY. The next
    /// render uses it to set MaxScrollingOffset.
    /// </summary>
    public float LastMaxInnerY = 0;

    /// <summary>
    /// Time.time of the last click that hit an item; a new hit within 0.3 s counts as a double
    /// click.
    /// </summary>
    private float lastClicked;
    private Rect lastAdjustedScreenBounds;
    /// <summary>
    /// One rectangle per item, in items order, after the scroll offset. Rebuilt on every render.
    /// </summary>
    private List<Rect> lastAdjustedScreenBoundsPerItem = new List<Rect>();

    public ZenmevelCustomDrawButtons()
    {
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }

    /// <summary>
    /// A null argument leaves the list empty.
    /// </summary>
    public void SetItems(IEnumerable<ItemType> Items)
    {
        this.items.Clear();
        if(Items != null)
            this.items.AddRange(Items);
    }

    /// <summary>
    /// Returns the live list, so changes made through it show on the next render.
    /// </summary>
    public List<ItemType> GetItems()
    {
        return this.items;
    }

    public void AddItem(ItemType NewItem)
    {
        this.items.Add(NewItem);
    }

    public void AddItems(List<ItemType> NewItems)
    {
        this.items.AddRange(NewItems);
    }

    public void ClearItems()
    {
        this.items.Clear();
    }

    /// <summary>
    /// Removes only the first matching item.
    /// </summary>
    public void RemoveItem(ItemType ItemToRemove)
    {
        if (this.items.Contains(ItemToRemove))
            this.items.Remove(ItemToRemove);
    }

    public void SetItemClickedDelegate(ZenmevelCustomDrawItemClicked<ItemType> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetItemDrawDelegate(ZenmevelCustomDrawItemDelegate<ItemType> NewItemDrawDelegate)
    {
        this.itemDrawDelegate = NewItemDrawDelegate;
    }

    public void SetLackOfMouseoverActivityDelegate(ZenmevelLackOfMouseoverActivityDelegate NewDelegate)
    {
        this.lackOfMouseoverActivityDelegate = NewDelegate;
    }

    /// <summary>
    /// The reset is deferred until the next RenderNonGUI.
    /// </summary>
    public void ResetScrollPosition()
    {
        this.resetScrollPositionNext = true;
    }

    #region Overrides
    public override void OnPreShow()
    {
        this.Scrollbar.OnPreShow();
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        // A disabled control ignores both item clicks and scrollbar input.
        if (!this.IsEnabled)
            return;

        // Needs a mouse-down event, a click delegate, and a point inside the whole control. Cells
        // scrolled outside the control cannot be hit even though their rectangles are recorded.
        if (this.CanReceiveMouseInput && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && this.itemClickedDelegate != null
                    && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
                    && this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft))
        {
            //the last adjusted screen bounds is the one that is being drawn
            bool wasDoubleClick = false;
            // For example, a hit 0.2 s after the previous hit is reported as a double click.
            if (Time.time - this.lastClicked < 0.3f)
                wasDoubleClick = true;

            bool foundOne = false;
            ItemType item;
            for(int i=0;i<this.items.Count;i++)
            {
                item = this.items[i];
                // The count check skips items added since the last render, which have no rectangle
                // yet.
                if(this.lastAdjustedScreenBoundsPerItem.Count > i && this.lastAdjustedScreenBoundsPerItem[i].Contains(MousePositionFromTopLeft))
                {
                    //found the one
                    foundOne = true;
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(
                                                                this.itemClickedDelegate,
                                                                item,
                                                                ZenmevelRectangle.FromUnityRect(this.lastAdjustedScreenBoundsPerItem[i]),
                                                                ZenmevelPoint.FromUnityVector2(MousePositionFromTopLeft),
                                                                wasDoubleClick,
                                                                ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right);
                }
            }
            // Only clicks that hit an item restart the double-click timer.
            if (foundOne)
                this.lastClicked = Time.time;
        }

        if (!this.NeverShowScrollbar)
            this.Scrollbar.OnInput(MousePositionFromTopLeft);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        bool anyMouseovered = false;
        // Registers for input in this layer on every render.
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect bounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = bounds;

        this.lastAdjustedScreenBoundsPerItem.Clear();

        bool isMouseOver = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);

        float innerXOffset = 0;
        float innerYOffset = 0;

        // Scroll-to-bottom runs first, so if a reset was also requested, the reset to the top
        // wins.
        if (this.ScrollToBottomOnNextDraw)
        {
            this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
            this.ScrollToBottomOnNextDraw = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 1", Verbosity.Displayed);
        }
        if (this.resetScrollPositionNext)
        {
            this.Scrollbar.CurrentScrollingOffset = 0;
            this.resetScrollPositionNext = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 2", Verbosity.Displayed);
        }

        if (this.BackgroundStyle != null)
            R.Draw9PartSprite(this.BackgroundStyle, Mathf.RoundToInt(bounds.x), Mathf.RoundToInt(bounds.y), Mathf.RoundToInt(bounds.width), Mathf.RoundToInt(bounds.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

        innerYOffset += this.TopOffsetY;

        float curX = innerXOffset;
        float curY = innerYOffset;
        // The right edge for wrapping leaves 26 px for the scrollbar strip.
        float maxX = bounds.width - 25f - 1f;

        // Uses the previous frame's content height. For example, 500 px of content in a 300 px
        // child area gives a maximum offset of 200.
        this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
        Rect scrollZone = this.lastAdjustedScreenBounds;
        scrollZone.width += this.ScrollbarOffsetX;
        this.Scrollbar.RenderNonGUI(R, DrawLayer, DrawColor, scrollZone, EffectiveScrollPosition, MousePositionFromTopLeft);

        this.LastMaxInnerY = 0;

        float innerBoundsScroll_YMin = bounds.y + this.TopOffsetY;
        float innerBoundsScroll_YMax = bounds.yMax;

        Rect drawBounds;
        int curRow = 0;

        ItemType item;
        Color weakTextColor = ColorMath.White;
        
        for (int i=0;i<this.items.Count;i++)
        {
            item = this.items[i];

            drawBounds = new Rect(bounds.x + curX, bounds.y + curY, this.ItemWidth, this.ItemHeight);
            // Measured before the scroll offset is applied, so it tracks content height, not
            // screen position.
            this.LastMaxInnerY = curY + drawBounds.height;

            // With NeverShowScrollbar set, cells are never shifted, so the grid cannot scroll.
            if(!this.NeverShowScrollbar)
                drawBounds.y -= this.Scrollbar.CurrentScrollingOffset;

            // Skips cells lying wholly above or below the control.
            if(this.lastAdjustedScreenBounds.y <= drawBounds.yMax && this.lastAdjustedScreenBounds.yMax > drawBounds.yMin)
            {
                //now for the scrollbar code
                float elementYOffsetScroll = drawBounds.height / 2;
                
                // Half the cell height is passed as the element offset. The scrollbar decides
                // visibility and the fade alpha near the edges, and that alpha tints the cell
                // background and is passed to the draw delegate.
                if (this.Scrollbar.CalculateShouldDrawElementAtAll(drawBounds.y, elementYOffsetScroll, innerBoundsScroll_YMin, innerBoundsScroll_YMax))
                {
                    //now for the fade out code
                    weakTextColor.a = this.Scrollbar.CalculateFadeColorAlpha(drawBounds.y, elementYOffsetScroll, innerBoundsScroll_YMin, innerBoundsScroll_YMax);
                    // End fade code  
  
                    if (this.HighlightedIndex == i && this.HighlightedItemStyle != null)
                        R.Draw9PartSprite(this.HighlightedItemStyle, Mathf.RoundToInt(drawBounds.x), Mathf.RoundToInt(drawBounds.y), Mathf.RoundToInt(drawBounds.width), Mathf.RoundToInt(drawBounds.height), true, DrawIn.ScreenUnits, DrawColor * weakTextColor, DrawLayer);
                    else if(this.NonHighlightedItemStyle != null)
                        R.Draw9PartSprite(this.NonHighlightedItemStyle, Mathf.RoundToInt(drawBounds.x), Mathf.RoundToInt(drawBounds.y), Mathf.RoundToInt(drawBounds.width), Mathf.RoundToInt(drawBounds.height), true, DrawIn.ScreenUnits, DrawColor * weakTextColor, DrawLayer);

                    if (this.itemDrawDelegate != null)
                        this.itemDrawDelegate(item, R, DrawLayer, ZenmevelRectangle.FromUnityRect(drawBounds), weakTextColor.a);
                }
            }

            // Moves to the next column. The row wraps when another cell would reach maxX, and the
            // check leaves out the spacing. For example, with a 300 px width (maxX 274) and 64 px
            // cells with no spacing, each row holds cells at 0, 64, 128 and 192.
            curX += drawBounds.width + this.SpacingBetweenColsX;

            //fix wrap
            if (curX + drawBounds.width >= maxX)
            {
                curX = innerXOffset;
                ++curRow;

                curY += drawBounds.height;
                curY += this.SpacingBetweenRowsY;
            }

            // Recorded after the scroll shift, so OnInput matches clicks against where cells were
            // actually drawn.
            this.lastAdjustedScreenBoundsPerItem.Add(drawBounds);

            // Runs for hovered cells even when they were not drawn, but only while the mouse is
            // inside the control.
            if (this.CanReceiveMouseInput && isMouseOver != false && this.itemMouseoverDelegate != null &&
                 drawBounds.Contains(MousePositionFromTopLeft))
            {   
                this.itemMouseoverDelegate(item);
                anyMouseovered = true;
            }
        }

        // Also fires whenever mouse input is off, because no item can be marked as hovered then.
        if (!anyMouseovered && this.lackOfMouseoverActivityDelegate != null)
            this.lackOfMouseoverActivityDelegate();

        // Adds the top gap so the next frame's scroll range covers all the content.
        this.LastMaxInnerY += this.TopOffsetY;
    }

    /// <summary>
    /// All drawing happens in RenderNonGUI.
    /// </summary>
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }

    public override bool HandleMouseWheel(float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent)
    {
        // The wheel is taken only inside the bounds from the last render; returning true consumes
        // it.
        if (!this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent))
            return false;
        
        this.Scrollbar.HandleMouseWheel(MouseWheelDelta);

        return true;
    }

    public override void HandleMouseWheel(float MouseWheelDelta)
    {
        // Scrolls without any bounds check.
        this.Scrollbar.HandleMouseWheel(MouseWheelDelta);
    }
    #endregion
}
