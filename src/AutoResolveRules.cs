/// <summary>
/// Unknown is declared first, so it is 0 and the default value, and there is no Length member.
/// </summary>
public enum AutoResolveRules
{
	Unknown,
	KillEnemiesToAndPastDeath,
	KillEnemiesAndWithdrawIfGoingToDie,
	Docking,
	DestroySpecificTargets,
	LoiterACertainAmountOfTime
}
