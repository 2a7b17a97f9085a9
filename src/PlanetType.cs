
/// <summary>
/// Length counts None plus each planet type before it.
/// </summary>
public enum PlanetType {
	None,
	Terrestrial,
	OverIndustrialized,
	TransitionDesert,
	IceDwarf,
	DenseTurbulent,
	HeliosalDesert,
	IronSilicate,
	Molten,
	HypertonicGasGiant,
	GaussGasGiant,
	EquatorialRing,
	Length,
	/// <summary>
	/// Names the code compares against for unique planet types this game does not have. They sit
	/// past Length, so they have no PlanetTypeData and no planet carries them.
	/// </summary>
	AsteroidFarm,
	Island,
	PenalColony,
	BackwaterWorld,
	ArmedCitadel,
	Fortress,
	Hive,
	RingForge,
	EvuckCapital,
	AsteroidMine,
	TelevisionStudio,
	Satellite,
	Lab,
	AcutianForgeworld,
	BoarinePalace,
	BurlustCapital,
	PeltianAcropolis,
	TheCradle,
	CulinaryCitadel,
	TheHub,
	ThoraxianTeleporterHub,
	Videocenter,
	TheArchives,
}
