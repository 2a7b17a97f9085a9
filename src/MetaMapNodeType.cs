/// <summary>
/// Numbered by position. Length counts the 24 node types before it.
/// </summary>
public enum MetaMapNodeType
{
	None,
	HomeFleet,
	RacialHomeworld,
	WarpGate,
	MilitaryOutpost,
	ScienceOutpost,
	ManufacturingOutpost,
	AttackFleet,
	PirateFleet,
	AFAFleet,
	PlanetCracker,
	PirateBaseFleet,
	AssassinFleet,
	PotentialOutpostLocation,
	OutpostBuildingFleet,
	BlackMarket,
	/// <summary>
	/// The three destroyed-planet variants are numbered 1 to 3 by name only.
	/// </summary>
	DestroyedPlanet1,
	DestroyedPlanet2,
	DestroyedPlanet3,
	TradeFleet,
	RogueAsteroid,
	ThoraxianHunterFleet,
	PirateSalvageFleet,
	SkirmisherFleet,
	DestroyedHydralPlanet,
	/// <summary>
	/// New node types must be added above this sentinel.
	/// </summary>
	Length,
	/// <summary>
	/// Names the code compares against for node types this game does not have. They sit past
	/// Length, so they have no MetaMapNodeTypeData and no node carries them.
	/// </summary>
	ConstructionFactory,
	ResearchInstitute,
	TerraformingNode,
	IceBelt,
}
