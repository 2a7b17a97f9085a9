/// <summary>
/// Kinds of place where combat can happen; Length is last, so its value, 17, is the count of
/// members before it.
/// </summary>
public enum CombatLocationType
{
	None,
	EmptySpace,
	AsteroidBelt,
	IceBelt,
	Orbit_Terrestrial,
	Orbit_OverIndustrialized,
	Orbit_TransitionDesert,
	Orbit_IceDwarf,
	Orbit_DenseTurbulent,
	Orbit_HeliosalDesert,
	Orbit_IronSilicate,
	Orbit_Molten,
	Orbit_HypertonicGasGiant,
	Orbit_GaussGasGiant,
	Orbit_EquatorialRing,
	NearMilitaryOutpost,
	NearNonMilitaryOutpost,
	Length
}
