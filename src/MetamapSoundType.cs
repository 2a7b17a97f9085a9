/// <summary>
/// Metamap sound categories for fighting, explosions, bombing and ground combat, with no None or
/// Length member.
/// </summary>
public enum MetamapSoundType
{
	ShipsFighting,
	ShipsExploding,
	MajorExplosionEvents,
	PlanetsBombing,
	PlanetGroundFighting,
}
