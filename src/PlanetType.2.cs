using Zenmevel.Universal;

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
}
