/// <summary>
/// Pairs a control with a direction; EmptyInstance holds the struct default: null Control,
/// direction None.
/// </summary>
public struct WindowKeyNavigationMapEntry
{
    public static WindowKeyNavigationMapEntry EmptyInstance;
    public AbstractZenmevelControl Control;
    public WindowKeyNavigationDirection ShuntingDirection;
}
