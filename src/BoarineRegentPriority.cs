/// <summary>
/// None is 0, Defense through SolarUnity take 1 to 5, and Length is 6.
/// </summary>
public enum BoarineRegentPriority
{
	None,
	Defense,
	Population,
	Economy,
	Infighting,
	SolarUnity,
	Length
}
