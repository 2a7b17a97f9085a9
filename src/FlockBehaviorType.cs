/// <summary>
/// Flock behaviour modes, numbered from None = 0 to BlitzCarrierPlay = 21, with Length = 22
/// counting every member before it.
/// </summary>
public enum FlockBehaviorType
{
	None,
	Attacker,
	Buddy,
	Stationary,
	Wanderer,
	PatrolConstellations,
	StoogeAround,
	PerimeterGuard,
	CowardlyFlight,
	StayAwayFromThePlayer,
	DoNothingUnlessAttackedDontShootBack,
	FormationFighting,
	Normal,
	Aggressor,
	Defensive,
	FleetDefenseFormation,
	AssaultCarrierPlay,
	Blitzer,
	StrategicAssaultCarrier,
	BeamCarrierPlay,
	ScenarioRush,
	BlitzCarrierPlay,
	Length
}
