/// <summary>
/// None is 0, Turret through Powerup take 1 to 4, and Length is 5, the count of the members before
/// it.
/// </summary>
public enum ConstellationNodeType
{
	None,
	Turret,
	Asteroid,
	ShipOfASpecificSort,
	Powerup,
	Length
}
