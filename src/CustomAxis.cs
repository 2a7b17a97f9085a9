/// <summary>
/// Names input axes: four directions, positive and negative axes three through eight, and
/// scroll-wheel steps; Length counts the members before it.
/// </summary>
public enum CustomAxis {

    None=0,
    Left,
    Right,
    Up,
    Down,
    Positive3rd,
    Negative3rd,
    Positive4th,
    Negative4th,
    Positive5th,
    Negative5th,
    Positive6th,
    Negative6th,
    Positive7th,
    Negative7th,
    Positive8th,
    Negative8th,
    ScrollwheelUp,
    ScrollwheelDown,

    Length
}
