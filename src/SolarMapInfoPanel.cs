/// <summary>
/// The possible shown styles of the SolarMapObjectInfoPanel. 
/// </summary>
public enum SolarMapInfoPanel : int
{
    /// <summary>
    /// There is no None entry here, so the default value of zero means BasicInfo.
    /// </summary>
    BasicInfo = 0,
    DetailedIntel = 1,
}
