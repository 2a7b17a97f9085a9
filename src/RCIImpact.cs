
/// <summary>
/// Names the kinds of impact, DisplayOnly_LiteralValue at 0 through Compatibility at 36, so Length
/// equals 37. Several come in sets: _LiteralValue and _CompatibilityValue twins, _Part1 and _Part2
/// halves for BirthRate and ArmadaConstruction, and runs of ProvokesRegentPriority and
/// ProvokesSenateIssue entries.
/// </summary>
public enum RCIImpact {
	DisplayOnly_LiteralValue,
	DisplayOnly_CompatibilityValue,
	QuestEligibilityOnly_LiteralValue,
	RedrashPublicOrderCap,
	EventLikelihood,
	TooNicheToCareAboutIndividuallyReporting_LiteralValue,
	TooNicheToCareAboutIndividuallyReporting_CompatibilityValue,
	RCIDispatchPermission,
	BuildingAndTechBoostPermission,
	AutomaticReductionPermission,
	LowValueBoostFromBeingInFederation,
	AFAGrowth,
	ChanceToDamageOrbitingArmadas,
	ReducesNeighborAttitude,
	TrendingPositiveRateMultiplier,
	TrendingNegativeRateMultiplier,
	SmugglerGrowth,
	ProvokesRegentPriority_Population,
	ProvokesRegentPriority_Economy,
	ProvokesRegentPriority_Infighting,
	BirthRate_Part1,
	BirthRate_Part2,
	MaximumBirthRate,
	DeathRate,
	ArmadaConstruction_Part1,
	ArmadaConstruction_Part2,
	WellbeingMultiplier,
	ProvokesHiveQueenMood_Defensive,
	ProvokesSenateIssue_ProInfrastructure,
	ProvokesSenateIssue_AntiTax,
	ProvokesSenateIssue_AntiCrime,
	ProvokesSenateIssue_ProEnvironment,
	ProvokesSenateIssue_ProHealthcare,
	SkirmisherProduction,
	UnusableLandConversion,
	BuildingConstruction,
	Compatibility,
	Length,
}
