/// <summary>
/// Four directions numbered 1 to 4; None at 0 is the default.
/// </summary>
public enum WindowKeyNavigationDirection : int
{
    None = 0,
    Up = 1,
    Left = 2,
    Down = 3,
    Right = 4
}
