/// <summary>
/// Values follow declaration order from None at 0 through InternalWarStarts at 21, so Length is 22,
/// the number of members declared before it.
/// </summary>
public enum BleatType
{
	None,
	FirstRaceInSpace,
	SecondRaceGetsIntoSpace,
	OtherRacesGetIntoSpace,
	LastRaceGetsIntoSpace,
	RaceDeclaresWarOfAggression,
	RaceDeclaresWarOfDefense,
	ConstructionCompleteOnPlanet,
	MoonColonizedAtPlanet,
	ResearchCompletedByRace,
	RaceWipesOutAnother,
	RaceWantsAResource,
	RaceDoesntLikePlayer,
	LargestMilitary,
	AttackedByPirates,
	DiseaseBreaksOut,
	NewSkylaxianSenateSpeaker,
	SkylaxianElection,
	NewThoraxianHiveQueen,
	LostAShip,
	VaccineIsDiscovered,
	InternalWarStarts,
	Length
}
