
/// <summary>
/// Seven priority kinds follow None at 0, so Length equals 8.
/// </summary>
public enum ShipPriorityType {
	None,
	DefendPlanet,
	DefendOutpost,
	PeacefulPatrolling,
	Picket,
	Raiding,
	Suppressing,
	DefendAlliedPlanet,
	Length,
}
