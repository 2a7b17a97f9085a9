/// <summary>
/// None is 3 here, not 0, so the default value is Dynamic.
/// </summary>
public enum Visibility : int
{
    Dynamic = 0,
    Static = 1,
    Always = 2,
    None = 3
}
