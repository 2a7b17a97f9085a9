
/// <summary>
/// Eleven race statuses, Normal at 0 as the default through Abundant at 10.
/// </summary>
public enum RaceStatus {
	Normal,
	Crowded,
	InternalWar,
	Warlike,
	Truce,
	UneasyTruce,
	Umbraic,
	Supermatter,
	Burgeoning,
	Regressive,
	Abundant,
}
