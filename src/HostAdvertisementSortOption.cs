/// <summary>
/// Fields a host advertisement list can sort by, bracketed by None and Length.
/// </summary>
public enum HostAdvertisementSortOption
{
	None,
	ServerName,
	NumberOfConnectedPlayers,
	NumberOfPlayerAccounts,
	WorldLevel,
	TurnNumber,
	GameVersion,
	ActionDifficulty,
	Length
}
