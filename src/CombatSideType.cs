/// <summary>
/// Unknown is 0 and the default, Player through Obscura take 1 to 6, and there is no Length member.
/// </summary>
public enum CombatSideType
{
	Unknown,
	Player,
	MainGovernment,
	Assassins,
	AFA,
	Pirates,
	Obscura
}
