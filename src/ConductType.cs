/// <summary>
/// None is 0, ObserverMode through DisableRCICompletely take 1 to 7, and Length is 8.
/// </summary>
public enum ConductType
{
	None,
	ObserverMode,
	AllGameMechanicsOnFromStart,
	Permadeath,
	SkipIntroStory,
	ExtraDangerousAlliances,
	DisableRCITrends,
	DisableRCICompletely,
	Length
}
