
/// <summary>
/// Names effect kinds from None at 0 through GroundFighting at 11, so Length equals 12.
/// </summary>
public enum NonSimEffectType {
	None,
	DustCloud,
	ShotHitShip,
	ShotHitShield,
	ExplosionShipSmall,
	ExplosionShipMedium,
	ExplosionShipLarge,
	ExplosionShipGiant,
	Exhaust,
	Bombing,
	ExplosionArmada,
	GroundFighting,
	Length,
}
