/// <summary>
/// Declaration order sets the values, so UpperNormal is 5, after Misery at 4, and Length is 6.
/// </summary>
public enum CombatDifficultyType
{
	YouAreSoOP,
	Easy,
	LowerNormal,
	Hard,
	Misery,
	UpperNormal,
	Length
}
