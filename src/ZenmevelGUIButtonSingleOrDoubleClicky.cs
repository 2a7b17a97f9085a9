/*
 * Declares callback signatures and small option enums for clickable item sets, single-select
 * lists, horizontal sliders, textboxes, toggles, custom-drawn items and grids. Nothing here runs;
 * each delegate's parameter list is the contract that callers and handlers must match exactly.
 */
using UnityEngine;

/// <summary>
/// The handler receives the item and its prior bool state and returns a bool, so it reports a
/// resulting state rather than just taking a click.
/// </summary>
public delegate bool ZenmevelButtonSetItemClickedReversible<ItemType>( ItemType ClickedItem, bool PreviousValue );
public delegate void ZenmevelButtonSetItemClicked<ItemType>( ItemType ClickedItem, bool IsDoubleClick, bool IsRightClick );
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>( ItemType Item );
public delegate ZenmevelGUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>( ItemType Item );
#region SingleSelectOrSet
public delegate object ZenmevelSingleSelectItemDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<ItemType>( ItemType NewSelection );
public delegate string ZenmevelHorizontalSliderItemDelegate<ItemType>( ItemType Item ); //should return a string that results in the same one if you hit successive presses
public delegate void ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>( ItemType NewSelection );
#endregion

#region ZenmevelTextbox
/// <summary>
/// NONE is the first member and so the value an unset validation field holds.
/// </summary>
public enum ZenmevelTextboxValidationType
{
    NONE,
    INTEGER,
    SERIALIZATION_SAFE_TEXT
}
#endregion

/// <summary>
/// The requesting textbox is passed in, so one handler can serve several textboxes and tell them
/// apart.
/// </summary>
public delegate int ZenmevelIntegerForTextboxDelegate( ZenmevelTextbox Requestor );

public delegate bool ZenmevelProcessStringInputDelegate( string Input );

public enum ZenmevelCharacterBufferIntSpecialFormat
{
    None,
    Timespan_HH_MM_SS,
    ThousandsCommas,
}

public delegate bool ZenmevelToggleChangedDelegate( bool NewValue );





/// <summary>
/// The screen rectangle and alpha come from the caller, so the handler draws at the caller's
/// position and fade.
/// </summary>
public delegate void ZenmevelCustomDrawItemDelegate<ItemType>( ItemType Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha );
public delegate void ZenmevelCustomDrawItemClicked<ItemType>( ItemType ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick );
public delegate void ZenmevelCustomDrawLabelDelegate( UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha );


#region grid
public delegate void ZenmevelGridMouseoverDelegate( int RowIndex, int ColumnIndex );
public delegate void ZenmevelGridClickDelegate( int RowIndex, int ColumnIndex );

public enum ZenmevelLineType
{
    Normal,
    Basic,
    Dotted
}
#endregion
