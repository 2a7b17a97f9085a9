
/// <summary>
/// Five budget categories follow None at 0, so Length equals 6.
/// </summary>
public enum PlanetaryBudgetCategory {
	None,
	ArmadaImprovement,
	ArmadaConstruction,
	PersonnelTransportConstruction,
	UsableLandAreaExpansion,
	BuildingConstruction,
	Length,
}
