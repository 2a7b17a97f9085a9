/// <summary>
/// Game modes, with None and Length bounding the real modes for loops.
/// </summary>
public enum GameModeType
{
	None,
	Standard,
	Betrayal_EXP1,
	Invasion_EXP1,
	Length
}
