/// <summary>
/// Ten priorities numbered 1 to 10, with None at 0 and Length at 11, the count of members before
/// it.
/// </summary>
public enum TechnologyPriorityType : int
{
    None = 0,

    SpaceMilitaryPower = 1,
    GroundMilitaryAndOrbitalBombardment = 2,
    PlanetaryImprovement = 3,
    ScienceBoost = 4,
    BuildingsAndSafety = 5,
    PopulationGrowth = 6,
    MajorStructures = 7,
    SpaceConstruction = 8,
    SpaceMilitarySpeed = 9,
    SpaceMilitaryUpgradedShips = 10,

    Length
}
