/// <summary>
/// Int-backed contexts in which input is shown, from UtilityAnytime = 0 up to Length.
/// </summary>
public enum InputVisibleContext : int
{
	UtilityAnytime,
	InGameBasics,
	InGameCombat,
	InGameSolarMap,
	CurrentlyHidden,
	Length
}
