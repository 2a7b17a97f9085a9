
/// <summary>
/// Lists node images: None at 0, BlackMarket and three outpost kinds at 1 to 4, then eleven world
/// kinds with three numbered variants each at 5 to 37, so Length equals 38.
/// </summary>
public enum NodeImageType {
	None,
	BlackMarket,
	ManufacturingOutpost,
	MilitaryOutpost,
	ScienceOutpost,
	DenseTurbulent1,
	DenseTurbulent2,
	DenseTurbulent3,
	EquatorialRing1,
	EquatorialRing2,
	EquatorialRing3,
	GaussGasGiant1,
	GaussGasGiant2,
	GaussGasGiant3,
	HeliosalDesert1,
	HeliosalDesert2,
	HeliosalDesert3,
	HypertonicGasGiant1,
	HypertonicGasGiant2,
	HypertonicGasGiant3,
	IceDwarf1,
	IceDwarf2,
	IceDwarf3,
	IronSilicate1,
	IronSilicate2,
	IronSilicate3,
	Molten1,
	Molten2,
	Molten3,
	OverIndustrialized1,
	OverIndustrialized2,
	OverIndustrialized3,
	Terrestrial1,
	Terrestrial2,
	Terrestrial3,
	TransitionDesert1,
	TransitionDesert2,
	TransitionDesert3,
	Length,
}
