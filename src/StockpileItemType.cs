/// <summary>
/// Every item type that can be granted in the stockpiles.
/// </summary>
public enum StockpileItemType : int
{
    None = 0,

    /// <summary>
    /// None is zero and Length is 7, one past Smugglers.
    /// </summary>
    UncolonizedMoons = 1,
    AntiFederationDemonstrators = 2,
    AntiFederationInsurgents = 3,
    PersonnelTransports = 4,
    InfectedPopulation = 5,
    Smugglers = 6,

    Length
}
