/// <summary>
/// None at 0 is the default; the three UV modes are 1 to 3.
/// </summary>
public enum UVUseType : int
{
    None = 0,
    Basic = 1,
    ExtendedTiled = 2,
    ExtendedStretched = 3
}
