/// <summary>
/// None is 0, Normal is 1 and High is 2, and Length is 3, the count of the members before it.
/// </summary>
public enum BuildingPriority
{
	None,
	Normal,
	High,
	Length
}
