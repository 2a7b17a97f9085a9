/// <summary>
/// Small, Medium and Large are 1 to 3; Length is 4.
/// </summary>
public enum SpaceJunkSize : int
{
    None = 0,
    Small,
    Medium,
    Large,
    Length
}
