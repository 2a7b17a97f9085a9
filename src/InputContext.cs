/// <summary>
/// Int-backed input contexts, from UtilityAnytime = 0 up to Length.
/// </summary>
public enum InputContext : int
{
	UtilityAnytime,
	InGame,
	InGameEvenWhileOnKeyboardNavigableMenu,
	OnKeyboardNavigableMenu,
	InGameOrOnMultiplayerServer,
	Length
}
