/// <summary>
/// The two types of researchable tech
/// </summary>
public enum TechResearchCategory : int
{
    /// <summary>
    /// Zero means no category. Normal and ShipUpgrade are the two real ones.
    /// </summary>
    None = 0,
    Normal = 1,
    ShipUpgrade = 2,
    Length
}
