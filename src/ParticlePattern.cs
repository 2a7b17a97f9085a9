
/// <summary>
/// Particle patterns for hits, explosions, exhaust, bombing, assault and outpost loss, with None at
/// 0; Length, at 16, counts every member before it.
/// </summary>
public enum ParticlePattern {
	None,
	ShotHitShip,
	ShotHitShield,
	ShotHitDebris,
	ExplosionShipSmall,
	ExplosionShipMedium,
	ExplosionShipLarge,
	ExplosionShipGiant,
	FighterExhaust,
	BugZap,
	ChemicalStorageExplosion,
	ArmadaDeath1,
	ArmadaAttackArmada1,
	PlanetBombed1,
	PlanetGroundAssault1,
	OutpostDestroyed1,
	Length,
}
