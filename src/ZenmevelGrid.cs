using System;
using System.Collections.Generic;
using UnityEngine;


/// The general idea of how this class works:
/// 1) You build up a table with a set number of columns.
/// 2) You add rows, and insert cells into those rows for each of the columns. These cells have text and/or an image, as well as size and style information.
/// 3) Each row auto-sizes itself vertically based on its content in the cells, and then each cell auto-sizes itself horizontally based on where the text wraps (or the size of the image if no text).
///    If any row or cell exceeds the vertical or horizontal bounds, the whole grid will get a scrollbar. This means you don't need to specify how big it should be - though it can end up being too big in that case.
/// 
/// Some settings of note: FreezeFirstRow, DisableDrawingOfDividers, UseDefinedBoundsEvenIfActualContentIsSmaller
/// 
/// If you define mouseover delegates, they need to be matched on every row and cell - this behavior is handled automatically by the SetMouseover method - but in case you need to modify
/// one manually in code it is important to know this.

public class ZenmevelGrid : AbstractZenmevelControl
{
    /// <summary>
    /// The font pair is fixed by the constructor and has no setters, so every cell built with the
    /// bold-flag AddCell overload takes these values when the cell is constructed.
    /// </summary>
    public BitmapFontType FontNormal { get { return fontNormal; } }
    public float FontNormalCharacterSize { get { return this.fontNormalCharacterSize; } }
    public BitmapFontType FontBold { get { return this.fontBold; } }
    public float FontBoldCharacterSize { get { return this.fontBoldCharacterSize; } }
    public ZenmevelGridClickDelegate OverallClickDelegate = null;
    public ZenmevelGridMouseoverDelegate OverallMouseoverDelegate = null;
    /// <summary>
    /// The border is counted twice per axis: once before the first row or column and once after the
    /// last. For example, 2 columns of width 50 give 2 + 50 + 1 + 50 + 1 + 2 = 106.
    /// </summary>
    public const int GRID_BORDER_HALF_WIDTH = 1;
    public const int GRID_BORDER_WIDTH = GRID_BORDER_HALF_WIDTH * 2;
    public const int GRID_COLUMN_DIVIDER_WIDTH = 1;
    public const int GRID_ROW_DIVIDER_WIDTH = 1;

    private BitmapFontType fontNormal;
    private float fontNormalCharacterSize;
    private BitmapFontType fontBold;
    private float fontBoldCharacterSize;
    private ZenmevelSize totalSize = ZenmevelSize.Create( 0, 0 );

    public ZenmevelScrollbarVertical VerticalScrollbar;

    public ZenmevelGrid()
    {
        this.fontNormal = BitmapFontType.ZektonWhiteBold;
        this.fontNormalCharacterSize = 14f;
        this.fontBold = BitmapFontType.ZektonWhiteBold;
        this.fontBoldCharacterSize = 14f;
        this.VerticalScrollbar = new ZenmevelScrollbarVertical();
    }

    #region Building
    /// Normally you would set this to immediately, unless you wanted the header to be part of the same grid as the actual content,
    /// so instead you set it to false and then create a second set of rows for the header and then a third set of rows for the second piece of content. Gross but it works.
    public bool FreezeFirstRow = true;
    public bool DisableDrawingOfDividers = false;

    /// If this is set to true, when the grid's content is shorter than its defined space, it will have extra blank grey space; if it is set to false, it will
    /// stretch to the content's natural size. So for super large grids that won't fit on the screen, you can shrink 
    public bool UseDefinedBoundsEvenIfActualContentIsSmaller = true;
    
    /// Sometimes if you're going to have a LOT of rows you might want to save a little bit of speed and not check for their on screen status
    public bool NeverHideOrFadeOutRows = false;

    /// Sets a backdrop for the whole grid - though you may want to make its colors match the cell backgrounds, if you're doing
    /// dynamic stuff that might appear/disappear
    public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelDarkness, BackgroundStyleHeader = Game.defPanelBlack;

    /// This will make a new column definition with a blank size, and put it on the right side of the table
    public ZenmevelGridColumnDefinition AddColumn()
    {
        // The column index is the list count before the add, so it matches this column's position
        // in ColumnDefinitions. Cells are then looked up by that index in every row.
        ZenmevelGridColumnDefinition toReturn = new ZenmevelGridColumnDefinition( this.ColumnDefinitions.Count, this );
        this.ColumnDefinitions.Add( toReturn );
        this.NeedsSizeRecheck = true;
        return toReturn;
    }

    public override bool HandleMouseWheel(float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent)
    {
        // The test uses lastAdjustedScreenBounds from the most recent render, so until the first
        // render it is an empty Rect and the wheel is never claimed.
        if ( !this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
            return false;

        this.VerticalScrollbar.HandleMouseWheel( MouseWheelDelta );
        return true;
    }


    /// This will make a new row definition, with no cells in it yet - you will need to go add them
    public ZenmevelGridRow AddRow()
    {
        ZenmevelGridRow toReturn = new ZenmevelGridRow( this );
        this.Rows.Add( toReturn );
        this.NeedsSizeRecheck = true;
        return toReturn;
    }

    public readonly List<ZenmevelGridColumnDefinition> ColumnDefinitions = new List<ZenmevelGridColumnDefinition>();
    public int TopOffsetY = 12;
    public readonly List<ZenmevelGridRow> Rows = new List<ZenmevelGridRow>();
    #endregion
    #region Input, Clearing
    /// This is a pre-emptive step to instantly clear the data out of the rows, and make it kinda more efficient - the rows data will all be empty,
    /// but I planned to reuse this grid for the background sim log, and therefore not generate a bunch of garbage that would need to be collected anytime I needed to
    /// clear the thing, so that it wouldn't be necessary to create a second copy every time when things changed
    public void ClearRowCellContents(int FirstRowToClear, bool ActuallyRemoveClearedRows)
    {
        // When removing, the index is decremented after RemoveAt so the row that slid into this
        // slot is visited next. The result is that every row from FirstRowToClear onward is
        // removed.
        for ( int rowIndex = FirstRowToClear; rowIndex < Rows.Count; rowIndex++ )
        {
            if ( ActuallyRemoveClearedRows )
            {
                this.Rows.RemoveAt( rowIndex );
                rowIndex--;
                continue;
            }
            else
            {
                ZenmevelGridRow row = this.Rows[rowIndex];
                // When keeping rows, only cells up to the column count are blanked. Rows with
                // fewer cells are left short, and cell objects are reused rather than replaced.
                for ( int colIndex = 0; colIndex < ColumnDefinitions.Count; colIndex++ )
                {
                    if ( row.Cells.Count > colIndex )
                    {
                        ZenmevelGridCell cell = this.Rows[rowIndex].Cells[colIndex];
                        cell.Text = "";
                        cell.ClearImages();
                        cell.ClickDelegate = null;
                        cell.MouseoverDelegate = null;
                    }
                }
            }
        }
        // The flag is set even when FirstRowToClear is past the end and nothing changed, which
        // costs one extra size pass on the next render.
        this.NeedsSizeRecheck = true;
    }

    public bool DoFakeRendersForInputSizing = false;
    private bool hasDoneInputFakeRenderSinceRealRender = false;
    public bool SkipActualDrawing = false;
    public bool NeedsSizeRecheck = false;

    /// <summary>
    /// Columns are measured after all rows because a column's width is the widest of its cells, and
    /// cell widths are only set by row.RecalculateSizes. Swapping the two loops would size columns
    /// from stale cell widths.
    /// </summary>
    private void RecalculateSizes()
    {
        totalSize.Width = 0;
        totalSize.Height = 0;
        // With no rows, or a first row with no cells, nothing is measured at all, so rows and
        // columns keep whatever sizes they had before.
        if ( Rows.Count == 0 )
            return;
        if ( Rows[0].Cells.Count == 0 )
            return;

        //NOTE: This is the initial setting up and individual recalc of sizes
        totalSize.Height += GRID_BORDER_WIDTH;
        // Every row adds its height plus one divider, including the last one, so a single row of
        // height 20 gives 2 + 20 + 1 + 2 = 25.
        for ( int rowIndex = 0; rowIndex < Rows.Count; rowIndex++ )
        {
            ZenmevelGridRow row = Rows[rowIndex];
            row.RecalculateSizes( rowIndex );
            totalSize.Height += row.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
        }
        totalSize.Height += GRID_BORDER_WIDTH;

        //GET WIDTH
        totalSize.Width += GRID_BORDER_WIDTH;
        for ( int colIndex = 0; colIndex < ColumnDefinitions.Count; colIndex++ )
        {
            ZenmevelGridColumnDefinition col = ColumnDefinitions[colIndex];
            col.RecalculateSizes();
            totalSize.Width += col.EffectiveWidth + GRID_COLUMN_DIVIDER_WIDTH;
        }
        totalSize.Width += GRID_BORDER_WIDTH;
    }

    public override void OnPreShow()
    {
        VerticalScrollbar.OnPreShow();
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        if (this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft))
        {
            // A fake render is done at most once between real renders, only for mouse events. It
            // refreshes row and cell rectangles before hit-testing while SkipActualDrawing
            // suppresses the drawing.
            if (DoFakeRendersForInputSizing && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && !hasDoneInputFakeRenderSinceRealRender)
            {
                this.SkipActualDrawing = true;
                this.RenderNonGUI( Game.Instance.renderer, DrawLayer.PreGUI_FreestandingStuffUnsorted, ColorMath.White, lastParentBounds, lastEffectiveScrollPosition, MousePositionFromTopLeft );
                this.SkipActualDrawing = false;
                hasDoneInputFakeRenderSinceRealRender = true;
            }
            for ( int rowIndex = 0; rowIndex < Rows.Count; rowIndex++ )
            {
                ZenmevelGridRow row = Rows[rowIndex];
                // Rows lying wholly above or below the visible area are not hit-tested. This
                // relies on LastRowAdjustedY from the last render or fake render.
                if ( row.LastRowAdjustedY + row.EffectiveHeight < this.lastAdjustedScreenBounds.y || row.LastRowAdjustedY > this.lastAdjustedScreenBounds.yMax )
                    continue;
                row.OnInput( rowIndex, MousePositionFromTopLeft, this.lastAdjustedScreenBounds );
            }
        }

        // The scrollbar gets input even when the mouse is outside the grid, so a drag in progress
        // keeps working.
        this.VerticalScrollbar.OnInput( MousePositionFromTopLeft );
    }


    private Rect lastParentBounds;
    private Vector2 lastEffectiveScrollPosition;
    private readonly List<float> rowDividerYCoordinates = new List<float>();
    private readonly List<float> columnDividerXCoordinates = new List<float>();
    private ZenmevelSize lastOverallGridSize;
    public Rect lastAdjustedScreenBounds;

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        // Sizes are recomputed only when something flagged a change. The flag is never cleared
        // here, though, so once set every later render recomputes.
        if ( NeedsSizeRecheck )
            RecalculateSizes();

        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        
        this.lastParentBounds = ParentBounds;
        this.lastEffectiveScrollPosition = EffectiveScrollPosition;

        Rect adjustedScreenBounds = GetBounds( ParentBounds );
        this.lastAdjustedScreenBounds = adjustedScreenBounds;
        // 26 pixels are taken off the right side for the vertical scrollbar. Rows and cells are
        // clipped against this narrower rectangle, while the scrollbar itself gets the unreduced
        // bounds.
        this.lastAdjustedScreenBounds.width -= 26f;

        //NOTE: in real size, which may smoosh the window, to calculate total BG size and scrollbar
        rowDividerYCoordinates.Clear();
        columnDividerXCoordinates.Clear();
        lastOverallGridSize = ZenmevelSize.Create( 0, 0 );
        if (ColumnDefinitions.Count > 0)
        {
            // This pass repeats the size arithmetic from RecalculateSizes, but it also records
            // where each divider falls. Each coordinate is taken before its own divider is added,
            // so the line sits on the divider's pixel.
            lastOverallGridSize.Width += GRID_BORDER_WIDTH;
            for ( int colIndex = 0; colIndex < ColumnDefinitions.Count; colIndex++ )
            {
                ZenmevelGridColumnDefinition col = ColumnDefinitions[colIndex];
                lastOverallGridSize.Width += col.EffectiveWidth;
                columnDividerXCoordinates.Add(this.lastOverallGridSize.Width);
                lastOverallGridSize.Width += GRID_COLUMN_DIVIDER_WIDTH;
            }
            lastOverallGridSize.Width += GRID_BORDER_WIDTH;

            lastOverallGridSize.Height += GRID_BORDER_WIDTH;
            for ( int rowIndex = 0; rowIndex < Rows.Count; rowIndex++ )
            {
                ZenmevelGridRow row = Rows[rowIndex];
                lastOverallGridSize.Height += row.EffectiveHeight;
                rowDividerYCoordinates.Add(this.lastOverallGridSize.Height);
                lastOverallGridSize.Height += GRID_ROW_DIVIDER_WIDTH;
            }
            lastOverallGridSize.Height += GRID_BORDER_WIDTH;
        }

        if (this.UseDefinedBoundsEvenIfActualContentIsSmaller)
        {
            // 26 is subtracted again on top of the width already reduced by 26, so the padded
            // width ends 52 pixels short of the full bounds.
            if (this.lastOverallGridSize.Width < this.lastAdjustedScreenBounds.width - 26f)
                this.lastOverallGridSize.Width = Mathf.CeilToInt(this.lastAdjustedScreenBounds.width) - 26;
            if (this.lastOverallGridSize.Height < this.lastAdjustedScreenBounds.height - 26f)
                this.lastOverallGridSize.Height = Mathf.CeilToInt(this.lastAdjustedScreenBounds.height) - 26;
        }

        if (this.BackgroundStyle != null && !this.SkipActualDrawing)
            R.Draw9PartSprite(this.BackgroundStyle,
                              Mathf.RoundToInt(this.lastAdjustedScreenBounds.x), Mathf.RoundToInt(this.lastAdjustedScreenBounds.y),
                              Mathf.RoundToInt(this.lastAdjustedScreenBounds.width), Mathf.RoundToInt(this.lastAdjustedScreenBounds.height),
                              true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

        // The scroll range is the content height minus the visible child height. When content is
        // shorter, this is negative.
        this.VerticalScrollbar.MaxScrollingOffset = this.lastOverallGridSize.Height - this.childBounds.height;
        if (!this.SkipActualDrawing)
            this.VerticalScrollbar.RenderNonGUI(R, DrawLayer, DrawColor, adjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft);



        //NOTE: Divide lines

        if (!this.DisableDrawingOfDividers)
        {
            for (int rowIndex = 0; rowIndex < rowDividerYCoordinates.Count; rowIndex++)
            {
                float rowY = rowDividerYCoordinates[rowIndex];
                float lineY;
                // The divider under a frozen header ignores the scroll offset and is never culled,
                // so it stays put while the other lines move.
                if (this.FreezeFirstRow && rowIndex == 0)
                    lineY = adjustedScreenBounds.y + rowY + 1;
                else
                    lineY = adjustedScreenBounds.y + rowY + 1 - this.VerticalScrollbar.CurrentScrollingOffset;
                if (this.FreezeFirstRow && rowIndex == 0)
                {
                    //NOT out of bounds, skip the bounds check
                }
                else
                {
                    // Row dividers are in ascending Y. A line above the view is skipped, and the
                    // first one below it ends the loop, since all later ones are lower still.
                    if (lineY + 1 < adjustedScreenBounds.y)
                        continue; //skip, but more rows may be below
                    if (lineY - 1 > adjustedScreenBounds.yMax)
                        break; //we are done rendering
                }

                if (!this.SkipActualDrawing)
                    R.DrawLineHorizontal(Mathf.RoundToInt(this.lastAdjustedScreenBounds.x), Mathf.RoundToInt(this.lastAdjustedScreenBounds.xMax), Mathf.RoundToInt(lineY), ZenmevelLineType.Dotted, 1, rowIndex % 2 == 0 ? ColorMath.GridLineGreen1 : ColorMath.GridLineGreen2, DrawIn.ScreenUnits, DrawLayer);
            }
            for (int colIndex = 0; colIndex < columnDividerXCoordinates.Count; colIndex++)
            {
                float colX = columnDividerXCoordinates[colIndex];
                float lineX = adjustedScreenBounds.x + colX + 1;
                if (lineX + 1 < adjustedScreenBounds.x)
                    continue; //skip, but more rows may be below
                if (lineX - 1 > this.lastAdjustedScreenBounds.xMax)
                    break; //we are done rendering

                if (!this.SkipActualDrawing)
                    R.DrawLineVertical(Mathf.RoundToInt(lineX), Mathf.RoundToInt(adjustedScreenBounds.y), Mathf.RoundToInt(adjustedScreenBounds.yMax), ZenmevelLineType.Dotted, 1, ColorMath.GridLineGreen1, DrawIn.ScreenUnits, DrawLayer);
            }
        }

        //NOTE: Now actual cell contents


        float rowY2 = adjustedScreenBounds.y - this.VerticalScrollbar.CurrentScrollingOffset;
        if (FreezeFirstRow && Rows.Count > 0)
        {
            ZenmevelGridRow row = Rows[0];
            rowY2 += row.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
        }
        // Row 0 is skipped here when frozen. It is drawn last instead, on the layer above, so that
        // it covers scrolled rows that pass under it.
        for ( int rowIndex = this.FreezeFirstRow ? 1 : 0; rowIndex < Rows.Count; rowIndex++ )
        {
            ZenmevelGridRow row = Rows[rowIndex];
            row.LastRowAdjustedY = rowY2;
            // The visibility test includes rows that are only partly in view. Inside row.Render,
            // though, cells are drawn only when wholly inside the bounds.
            if (NeverHideOrFadeOutRows || (row.LastRowAdjustedY + row.EffectiveHeight >= adjustedScreenBounds.y && row.LastRowAdjustedY <= adjustedScreenBounds.yMax))
                row.Render(R, rowIndex, this.lastAdjustedScreenBounds, DrawLayer, DrawColor);

            rowY2 += row.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
        }

        if (FreezeFirstRow && Rows.Count > 0)
        {
            //we need to draw it after the grids visually, so we can cover things over completely
            ZenmevelGridRow row = Rows[0];
            // The frozen row's Y is pinned to the top of the grid so that both hit-testing and
            // drawing ignore the scroll offset.
            row.LastRowAdjustedY = adjustedScreenBounds.y;

            if (!this.SkipActualDrawing)
                R.Draw9PartSprite(this.BackgroundStyleHeader,
                              Mathf.RoundToInt(this.lastAdjustedScreenBounds.x), Mathf.RoundToInt(this.lastAdjustedScreenBounds.y)-GRID_BORDER_WIDTH,
                              Mathf.RoundToInt(this.lastAdjustedScreenBounds.width), Mathf.RoundToInt(row.EffectiveHeight)+GRID_BORDER_WIDTH+GRID_BORDER_WIDTH,
                              true, DrawIn.ScreenUnits, DrawColor, DrawLayer + 1);

            row.Render(R, 0, this.lastAdjustedScreenBounds, DrawLayer+1, DrawColor);
        }
        // The skip flag is reset here in every case, so a caller that wants a draw-free pass has
        // to set it again right before each call.
        this.SkipActualDrawing = false;
    }


    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        // This path draws nothing. Its only effect is to allow the next input event to do another
        // fake render, so the real drawing has to come through RenderNonGUI.
        this.hasDoneInputFakeRenderSinceRealRender = false;
        //We don't do anything with this, since we're only supported operations with the ALTERNATIVE version of Render, as we often need that
        //I don't see a functional reason to ever plan to support third-party controls nested in a grid, so I didn't want to spend the time
        //implementing that fully.
    }
    #endregion
}
