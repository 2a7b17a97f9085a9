using System;
using System.Collections.Generic;
using UnityEngine;

/// Represents a row in a given ZenmevelGrid. You will need to add cells for every column in the Grid.
public class ZenmevelGridRow
{
    public readonly ZenmevelGrid Table;

    public int MinimumHeight { get { return this.minimumHeight; } set 
        { 
            if (this.minimumHeight == value)
                return;
            this.Table.NeedsSizeRecheck = true;
            this.minimumHeight = value;
        } }

    public int MaximumHeight { get { return this.maximumHeight; } set
        {
            if (this.maximumHeight == value)
                return;
            this.Table.NeedsSizeRecheck = true;
            this.maximumHeight = value;
        }  }
    public int EffectiveHeight { get { return this.effectiveHeight; } }
    
    private int minimumHeight = 0;
    private int maximumHeight = 500;
    private int effectiveHeight = 0;
    public readonly List<ZenmevelGridCell> Cells = new List<ZenmevelGridCell>();
    public float LastRowAdjustedY = 0;
    public Sprite9PartMeshDefinition BackgroundStyle = null;
    public Color BackgroundColor = ColorMath.White;

    public ZenmevelGridRow( ZenmevelGrid Table )
    {
        this.Table = Table;
    }

    /// Adds a text cell with the specified font and font size - example: row.AddCell("hello cell!", BitmapFontType.Zekton, 20f);
    public ZenmevelGridCell AddCell(string Text, BitmapFontType FontType, float FontSize)
    {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell toReturn = new ZenmevelGridCell(Table, Text, FontType, FontSize);
        // The tight paragraph font is shifted up 3 pixels. Other fonts keep an offset of 0.
        switch (FontType)
        {
            case BitmapFontType.ZektonWhiteBoldForParagraphsTight:
                toReturn.TextOffsetY = -3;
                break;
                //NOTE: this is the sim report and log, so we want it to look consistent and not jump around
        }
        Cells.Add(toReturn);
        return toReturn;
    }

    /// Adds a text cell, with the Table's set default font and font size based on whether you pass in bold or not - example: row.AddCell("hello cell!", false);
    public ZenmevelGridCell AddCell(string Text, bool IsBold)
    {
        Table.NeedsSizeRecheck = true;
        ZenmevelGridCell toReturn = new ZenmevelGridCell(Table, Text, IsBold);
        Cells.Add(toReturn);
        return toReturn;
    }

    /// Adds an image or no-text type cell
    public ZenmevelGridCell AddCell(IGameImage Image)
    {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell toReturn = new ZenmevelGridCell(Table, Image);
        Cells.Add(toReturn);
        return toReturn;
    }

    /// <summary>
    /// Every cell's size is recalculated here, so this must run before column widths are computed.
    /// Height is clamped to the range minimum..maximum, with a maximum of 500 by default.
    /// </summary>
    public void RecalculateSizes( int RowIndex )
    {
        effectiveHeight = 0;
        for ( int i = 0; i < Cells.Count; i++ )
        {
            ZenmevelGridCell cell = Cells[i];
            cell.RecalculateSize( RowIndex, i );
            if ( effectiveHeight < cell.EffectiveHeight )
                effectiveHeight = cell.EffectiveHeight;
        }
        if ( effectiveHeight < minimumHeight )
            effectiveHeight = minimumHeight;
        if ( effectiveHeight > maximumHeight )
            effectiveHeight = maximumHeight;
    }

    public void OnInput(int RowIndex, Vector3 MousePositionFromTopLeft, Rect TableBounds)
    {
        for ( int i = 0; i < Table.ColumnDefinitions.Count; i++ )
        {
            // Only cells that were drawn in full on the last render can be hit. Null entries in
            // Cells are skipped before LastDidRender is read.
            if (i < Cells.Count)
            {
                ZenmevelGridCell cell = Cells[i];
                if (cell == null || !cell.LastDidRender)
                    continue; //there are some column spans we don't need to process
                if (cell != null && cell.LastAdjustedRect.Contains(MousePositionFromTopLeft))
                {
                    // The grid-wide mouseover delegate fires for every hovered cell, whatever that
                    // cell's own delegates are.
                    if (this.Table.OverallMouseoverDelegate != null)
                        this.Table.OverallMouseoverDelegate(RowIndex, i);
                    
                    cell.OnInput( RowIndex, i );
                }
            }
        }
    }

    public void Render(UnityRenderer R, int RowIndex, Rect TableBounds, DrawLayer DrawLayer, Color DrawColor)
    {
        bool hasDramRenderedBG = false;
        float runningX = TableBounds.x;
        for ( int i = 0; i < Table.ColumnDefinitions.Count; i++ )
        {
            ZenmevelGridColumnDefinition col = Table.ColumnDefinitions[i];
            if (i < Cells.Count)
            {
                ZenmevelGridCell cell = Cells[i];
                if (cell != null)
                {
                    // Cell X starts one pixel inside the running column edge. Column widths and
                    // dividers add up in the same way as the divider coordinates worked out in
                    // ZenmevelGrid.
                    cell.LastAdjustedRect.x = runningX + 1;
                    cell.LastAdjustedRect.y = LastRowAdjustedY;
                    cell.LastAdjustedRect.width = col.EffectiveWidth;
                    cell.LastAdjustedRect.height = this.EffectiveHeight;
                    if (Table.NeverHideOrFadeOutRows || (cell.LastAdjustedRect.xMax <= TableBounds.xMax && cell.LastAdjustedRect.x >= TableBounds.x &&
                        cell.LastAdjustedRect.yMax <= TableBounds.yMax && cell.LastAdjustedRect.y >= TableBounds.y))
                    {
                        // The row background is drawn once, right before the first cell that is
                        // fully visible. A row with no fully visible cell gets no background.
                        if (!hasDramRenderedBG)
                        {
                            hasDramRenderedBG = true;
                            if (this.BackgroundStyle != null && !this.Table.SkipActualDrawing)
                                R.Draw9PartSprite(this.BackgroundStyle,
                                              Mathf.RoundToInt(Table.lastAdjustedScreenBounds.x), Mathf.RoundToInt(LastRowAdjustedY),
                                              Mathf.RoundToInt(Table.lastAdjustedScreenBounds.width), Mathf.RoundToInt(EffectiveHeight),
                                              true, DrawIn.ScreenUnits, BackgroundColor * DrawColor, DrawLayer);
                        }
                        cell.LastDidRender = true;
                        cell.Render(R, RowIndex, i, DrawLayer, DrawColor);
                    }
                    else
                        cell.LastDidRender = false;
                }
            }
            runningX += col.EffectiveWidth + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;
            // Columns that start past the right edge end the row early. Their cells keep a stale
            // LastDidRender value from an earlier frame.
            if (runningX >= TableBounds.xMax)
                return;
        }
    }

    public void SetMouseoverDelegateForAllExistingCells( ZenmevelControlMouseoverDelegate Delegate )
    {
        for ( int i = 0; i < Cells.Count; i++ )
            Cells[i].MouseoverDelegate = Delegate;
    }
}
