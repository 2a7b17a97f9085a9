
/// <summary>
/// Eight pilot kinds sit between None at 0 and Length, which equals 9.
/// </summary>
public enum PilotType {
	None,
	AcutianSpeed,
	AndorDefensive,
	BoarineTanklike,
	BurlustPulverizer,
	EvuckSplitters,
	PeltianExplosive,
	ThoraxianTerrors,
	SkylaxianSnipers,
	Length,
}
