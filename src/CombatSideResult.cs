/// <summary>
/// Whatever is 0 and the default, and Friendly is 1, Neutral is 2 and Hostile is 3.
/// </summary>
public enum CombatSideResult
{
	Whatever,
	Friendly,
	Neutral,
	Hostile
}
