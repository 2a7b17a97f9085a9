/// <summary>
/// Whether an expansion is missing or installed
/// </summary>
public enum ExpansionsStatus
{

    /// <summary>
    /// Missing is 0, the default value.
    /// </summary>
    Missing,
    Installed,

}
