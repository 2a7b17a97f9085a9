/// <summary>
/// None is 0 and Scrollwheel is 9, so Length is 10, the count of members before it, None included.
/// </summary>
public enum CustomAxisInternal
{

    None,
    Horizontal,
    Vertical,
    a3rd,
    a4th,
    a5th,
    a6th,
    a7th,
    a8th,
    Scrollwheel,

    Length
}
