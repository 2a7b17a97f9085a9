/// <summary>
/// The sort groups take values from None at 0 through AcutianIndustry at 13, and there is no Length
/// member.
/// </summary>
public enum BuildingDisplayOnlySortGroup
{
	None,
	Unique,
	Ultimate,
	ShipConstruction,
	Defense,
	Science,
	RCI,
	Population,
	MajorStructures,
	Safety,
	Terraforming,
	Attitude,
	Resources,
	AcutianIndustry
}
