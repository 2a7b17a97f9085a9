
/// <summary>
/// Names nine display kinds, MessageNPC at 0 through TextInterjection at 8, so Length equals 9.
/// </summary>
public enum NonWindowFadeDisplayType {
	MessageNPC,
	MessageDeadCharacter,
	MessageFoundBag,
	MessageEntrance,
	DebugText,
	EscapeMenuPlayerStats,
	MainMenuDefaultControls,
	DialogueNPC,
	TextInterjection,
	Length,
}
