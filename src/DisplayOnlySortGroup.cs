/// <summary>
/// Sort groups run from None at 0 to MarkVIIShips at 21. There is no Length member, so the number
/// of groups, 22, is not held as a member value.
/// </summary>
public enum DisplayOnlySortGroup
{
    None,
    SpaceMilitaryPower,
    ScienceBoost,
    ConstructionBoost,
    Buildings,
    GroundMilitary,
    OrbitalBombardment,
    MajorPlanetaryStructures,
    PlanetaryImprovement,
    PopulationGrowth,
    Safety,
    SpaceMilitarySpeed,
    Vaccines,
    ThoraxianEvolution,
    Penultimate,
    Ultimate,
    MarkIIShips,
    MarkIIIShips,
    MarkIVShips,
    MarkVShips,
    MarkVIShips,
    MarkVIIShips
}
