
/// <summary>
/// Pilot modifier kinds. None is zero, and Length, value 16, counts the entries before it, so a
/// loop below Length visits None and every real kind.
/// </summary>
public enum PilotModifierType {
	None,
	AcutianSpeed,
	AndorDefensive,
	BoarineTanklike,
	BurlustPulverizer,
	EvuckTripleBulletWeak,
	PeltianExplosiveBulletWeak,
	SkylaxianRange,
	ThoraxianTerror,
	AcutianFlagshipSpeed,
	PeltianExplosiveFlagship,
	EvuckTripleSniperBullet,
	PeltianExplosiveBulletInterceptor,
	EvuckTripleBulletInterceptor,
	EvuckTripleMultigun,
	PeltianExplosiveMultigun,
	Length,
}
