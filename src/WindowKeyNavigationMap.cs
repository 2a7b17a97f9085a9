/*
 * Keeps a grid of controls for cursor movement by key, in which one control may span several
 * cells. AddControl grows the grid so that every row has the same number of columns. It marks the
 * top-left cell of each control as its anchor and makes the other cells point back to it with Left
 * or Up. Moving the cursor first steps in the requested direction, wrapping around the edges,
 * until it reaches a visible control other than the starting one, then follows those pointers to
 * the anchor. Row and column values of -1 mean unset and fall back to the default control's cell
 * on the next query.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;

public class WindowKeyNavigationMap
{
    /// <summary>
    /// Indexed [row][column]. AddControl pads all rows to the same length, which
    /// GetResultingPosition relies on when it takes the column count from row 0.
    /// </summary>
    private readonly List<List<WindowKeyNavigationMapEntry>> ControlsByPosition = new List<List<WindowKeyNavigationMapEntry>>();
    private int DefaultColumn = -1;
    private int DefaultRow = -1;
    /// <summary>
    /// Stays -1 until a move or query copies in the default position.
    /// </summary>
    private int CurrentColumn = -1;
    private int CurrentRow = -1;

    private WindowKeyNavigationMap()
    {
    }

    public static WindowKeyNavigationMap Create()
    {
        WindowKeyNavigationMap map = new WindowKeyNavigationMap();
        return map;
    }

    /// <summary>
    /// Side effect: an unset cursor is moved to the default cell. Returns null when no default
    /// control was ever added.
    /// </summary>
    public AbstractZenmevelControl GetCurrentControl()
    {
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            return null;
        }
        else
        {
            return this.ControlsByPosition[CurrentRow][CurrentColumn].Control;
        }
    }

    private WindowKeyNavigationDirection GetCurrentShuntingDirection()
    {
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            return WindowKeyNavigationDirection.None;
        }
        else
        {
            return this.ControlsByPosition[CurrentRow][CurrentColumn].ShuntingDirection;
        }
    }

    public void MoveCursorInDirection(WindowKeyNavigationDirection Direction)
    {
        HelperActuallyDoCursorMovement( Direction, false );
    }

    private bool HelperActuallyDoCursorMovement(WindowKeyNavigationDirection Direction, bool DoNotActuallyMoveCursor)
    {
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        if (CurrentColumn == -1 || CurrentRow == -1)
        {
            return false;
        }

        // Set when any single step, in either phase, crosses an edge.
        bool wrappedAround = false;

        AbstractZenmevelControl original = GetCurrentControl();
        int tmpRow = CurrentRow;
        int tmpCol = CurrentColumn;


        WindowKeyNavigationDirection tmpDirection = Direction;
        AbstractZenmevelControl aControl = null;
        // One step budget of 100 shared by both loops below.
        int infiniteLoopProtection = 100;
        // Steps past empty cells, hidden controls and the other cells of a spanning starting
        // control, since those cells hold the original control too.
        while (aControl == null || aControl == original || !aControl.IsVisible)
        {
            if (this.GetResultingPosition(tmpDirection, ref CurrentRow, ref CurrentColumn))
                wrappedAround = true;
            aControl = GetCurrentControl();

            infiniteLoopProtection--;
            if (infiniteLoopProtection <= 0)
            {
                break;
            }
        }
        // After landing on a non-anchor cell of a spanning control, follow its pointers. Example:
        // a control added at column 1, row 0, two columns by two rows; landing on row 1, column 2
        // (Up) moves to row 0, column 2 (Left), then to row 0, column 1 (None), where the loop
        // stops.
        tmpDirection = GetCurrentShuntingDirection();
        while (tmpDirection != WindowKeyNavigationDirection.None)
        {
            if (this.GetResultingPosition(tmpDirection, ref CurrentRow, ref CurrentColumn))
                wrappedAround = true;

            WindowKeyNavigationDirection tmpDirection2 = GetCurrentShuntingDirection();
            if (tmpDirection2 != WindowKeyNavigationDirection.None)
                tmpDirection = tmpDirection2;
            else
            {
                // On an empty cell with no pointer, the loop keeps stepping in the last direction.
                if (GetCurrentControl() != null)
                    break;
            }

            infiniteLoopProtection--;
            if (infiniteLoopProtection <= 0)
            {
                break;
            }
        }
        // The cursor returns to its starting cell when the search found nothing, when this was
        // only a probe, or when it came back to the same control; the wrap flag is returned in
        // every case.
        if (GetCurrentControl() == null
            || DoNotActuallyMoveCursor
            || GetCurrentControl() == original )
        {
            CurrentRow = tmpRow;
            CurrentColumn = tmpCol;
        }
        return wrappedAround;
    }

    /// <summary>
    /// Moves one cell and reports whether it wrapped. Row -1 becomes the last row, and a row past
    /// the end becomes 0; columns wrap the same way using row 0's width. None leaves the position
    /// unchanged.
    /// </summary>
    private bool GetResultingPosition(WindowKeyNavigationDirection Direction, ref int FromRow, ref int FromColumn)
    {
        bool wrappedAround = false;

        switch (Direction)
        {
            case (WindowKeyNavigationDirection.None):
                break;
            case (WindowKeyNavigationDirection.Up):
                FromRow--;
                if (FromRow < 0)
                {
                    wrappedAround = true;
                    FromRow = this.ControlsByPosition.Count - 1;
                }
                break;
            case (WindowKeyNavigationDirection.Right):
                FromColumn++;
                if (FromColumn >= this.ControlsByPosition[0].Count)
                {
                    wrappedAround = true;
                    FromColumn = 0;
                }
                break;
            case (WindowKeyNavigationDirection.Down):
                FromRow++;
                if (FromRow >= this.ControlsByPosition.Count)
                {
                    wrappedAround = true;
                    FromRow = 0;
                }
                break;
            case (WindowKeyNavigationDirection.Left):
                FromColumn--;
                if (FromColumn < 0)
                {
                    wrappedAround = true;
                    FromColumn = ControlsByPosition[0].Count - 1;
                }
                break;
        }

        return wrappedAround;
    }

    public void AddControl(AbstractZenmevelControl Control, int StartingColumn, int StartingRow, int NumberOfColumns,
        int NumberOfRows, bool IsDefaultControl)
    {
        if (NumberOfRows == 0 || NumberOfColumns == 0) throw new ArgumentException( "<= 0 rows or columns" );
        //increase size if necessary
        int endingRowIndex = StartingRow + NumberOfRows - 1;
        int endingColumnIndex = StartingColumn + NumberOfColumns - 1;
        while (ControlsByPosition.Count <= endingRowIndex)
            ControlsByPosition.Add(new List<WindowKeyNavigationMapEntry>());
        // The column count comes from row 0; if the new control reaches further right, the width
        // grows to its last column + 1.
        int numberOfColumnsToHave = ControlsByPosition.Count <= 0 ? 0 : ControlsByPosition[0].Count;
        if (numberOfColumnsToHave < endingColumnIndex + 1)
            numberOfColumnsToHave = endingColumnIndex + 1;
        // Pads every row, including existing ones, with empty entries so the grid stays
        // rectangular.
        for (int i = 0; i < ControlsByPosition.Count; i++)
        {
            List<WindowKeyNavigationMapEntry> mapEntryRow = ControlsByPosition[i];
            while (mapEntryRow.Count < numberOfColumnsToHave)
                mapEntryRow.Add(WindowKeyNavigationMapEntry.EmptyInstance);
        }

        // Becomes true after the first cell whether or not IsDefaultControl is set, so it records
        // that the anchor has been written.
        bool isDefaultAlreadySet = false;
        for (int i = StartingRow; i <= endingRowIndex; i++)
        {
            List<WindowKeyNavigationMapEntry> mapEntryRow = ControlsByPosition[i];
            for (int j = StartingColumn; j <= endingColumnIndex; j++)
            {
                WindowKeyNavigationMapEntry entryToAdd;
                entryToAdd.Control = Control;
                // The first cell visited, at StartingRow and StartingColumn, is the anchor: it has
                // no pointer and, for a default control, becomes the default position.
                if (!isDefaultAlreadySet)
                {
                    entryToAdd.ShuntingDirection = WindowKeyNavigationDirection.None;
                    if (IsDefaultControl)
                    {
                        DefaultRow = i;
                        DefaultColumn = j;
                    }
                    isDefaultAlreadySet = true;
                }
                else
                {
                    // Other cells on the top row point Left toward the anchor, and cells on lower
                    // rows point Up to reach the top row first. Example: StartingColumn 1,
                    // StartingRow 0, two by two gives (0,1) None, (0,2) Left, (1,1) Up, (1,2) Up.
                    if (i == StartingRow)
                        entryToAdd.ShuntingDirection = WindowKeyNavigationDirection.Left;
                    else
                        entryToAdd.ShuntingDirection = WindowKeyNavigationDirection.Up;
                }
                // Overwrites whatever entry was already in that cell.
                mapEntryRow[j] = entryToAdd;
            }
        }
    }

    /// <summary>
    /// No range check; -1 makes the next query fall back to the default.
    /// </summary>
    public void SetColumnManually(int NewColumn)
    {
        this.CurrentColumn = NewColumn;
    }

    public void SetRowManually(int NewRow)
    {
        this.CurrentRow = NewRow;
    }

    /// <summary>
    /// Writes one character per cell: * for an anchor, ^ &gt; v &lt; for pointers, _ for an empty
    /// cell and ? for a pointer with no control.
    /// </summary>
    public void DebugLogState()
    {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        for (int i = 0; i < ControlsByPosition.Count; i++)
        {
            List<WindowKeyNavigationMapEntry> rowOfEntries = ControlsByPosition[i];
            for (int j = 0; j < rowOfEntries.Count; j++)
            {
                WindowKeyNavigationMapEntry entry = rowOfEntries[j];
                if (entry.Control != null)
                {
                    switch (entry.ShuntingDirection)
                    {
                        case WindowKeyNavigationDirection.None: buffer.Add('*'); break;
                        case WindowKeyNavigationDirection.Up: buffer.Add('^'); break;
                        case WindowKeyNavigationDirection.Right: buffer.Add('>'); break;
                        case WindowKeyNavigationDirection.Down: buffer.Add('v'); break;
                        case WindowKeyNavigationDirection.Left: buffer.Add('<'); break;
                    }
                }
                else
                {
                    if (entry.ShuntingDirection == WindowKeyNavigationDirection.None)
                        buffer.Add('_');
                    else
                        buffer.Add('?');
                }
            }
            buffer.Add('\n');
        }
        ZenmevelDebugging.ZenmevelDebugLog(buffer.ToString(), Verbosity.Silent);
    }

    /// <summary>
    /// Probes without moving the cursor; true means the search in that direction did not wrap past
    /// an edge.
    /// </summary>
    public bool GetControlExistsInDirectionWithoutWrappingAround(WindowKeyNavigationDirection Direction)
    {
        return !HelperActuallyDoCursorMovement(Direction, true);
    }
}
