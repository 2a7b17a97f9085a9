/// <summary>
/// Six drawing anchors with no None member, so the default value 0 is UpperLeftScreen.
/// </summary>
public enum DrawFrom {
    UpperLeftScreen,
    CenterScreen,
    UpperLeftGameUnits,
    CenterGameUnits,
    BottomCenterGameUnits,
    BottomCenterScreen
}
