using UnityEngine;
using System;

/// <summary>
/// Use Locked for buttons that are blocked because of a node being asteroid etc. Those will still show tooltips, they just aren't clickable and don't highlight with mouseover.
/// Use Disabled for buttons that are blocked because they are missing resources or similar temporary obstructions. Those will not show tooltips when blocked.
/// Basically, disabled = "too transient to bother, just disabled", locked = "locked until you fix the reason" (such as destroying an asteroid or similar)
/// Use RoaringBrook if the button is not blocked and have already shown a tooltip to the player before, but it is not yet clicked
/// </summary>
public enum ButtonStatus
{
    /// <summary>
    /// With no explicit values these members count up from zero in the order written, so reordering
    /// changes what any stored number means.
    /// </summary>
    Normal, //normal scheme
    Hover, //mouse is over it, so show the highlight
    Pressed, //the user is in the process of pressing down on this button
    Locked, //has been locked due to some blocking condition that can be remedied, show an X icon or other indicator
    Disabled, //has been disabled due to some sort of temporary issue, will not show any tooltip at all
    /// <summary>
    /// Roaring lets a control show hover behaviour without a visible mouse pointer.
    /// </summary>
    Roaring, //for when the mouse is hidden but we want to act like it is over the control
    RoaringBrook, //same as roaring, but also don't call the tooltip
    /// <summary>
    /// Length is the member count, for sizing arrays indexed by status.
    /// </summary>
    Length,
}

public enum ButtonDrawState
{
    Normal,
    Hovering,
    Disabled,
    Pressed,
    Length,
}

public enum AnchorLocation
{
    /// <summary>
    /// Center comes first so that a default value anchors to the center.
    /// </summary>
    Center,
    Left,
    Right,
    Up,
    Down,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
    CenterLeft,
    CenterRight,
    Length,
}

public delegate void ZenmevelControlMouseoverDelegate();
public delegate void ZenmevelLackOfMouseoverActivityDelegate();
/// <summary>
/// WasRightClick lets a single handler serve both mouse buttons.
/// </summary>
public delegate void ZenmevelButtonClickDelegate(bool WasRightClick);
public delegate void ZenmevelHandleWebServiceResultDelegate(string ResultData);







#region distribution parameters
/// <summary>
/// None is the default, meaning no value type has been chosen yet.
/// </summary>
public enum DistributionParameterValueType
{
    None,
    Float,
    String,
    Length
}
#endregion



#region everything else
/// <summary>
/// Serializable so Unity can save and inspect lists of these pairs; the fields are public because
/// Unity serializes public fields.
/// </summary>
[Serializable]
public class KeyValuePairString
{
    public string Key;
    public string Value;
}
#endregion



#region animated and tween objects
public enum FadeLevel
{
    /// <summary>
    /// The levels grow more permissive in the order written, so a numeric comparison can measure
    /// how far fades may spread.
    /// </summary>
    NoFadesAllowedEvenAcrossHierarchies,
    FadesAllowedOnlyForThisLevel,
    FadesAllowedWithinHierarchy,
}
public enum TweenCurveType
{
    /// <summary>
    /// Custom is first, so it is the default curve when none is chosen.
    /// </summary>
    Custom,
    Linear,
    MonotonicDown,
    MonotonicDownCubed,
    GoesFastForward,
    GoesFastBackward,
    GoesUpThenDown,
    GoesUpThenDownLinearly,
}
#endregion
