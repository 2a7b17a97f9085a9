
/// <summary>
/// Opt-out kinds with None at 0 and four tip kinds after it, so Length equals 5.
/// </summary>
public enum OptOutType {
	None,
	StartNewWorldHotTips,
	GasGiantIgnitionStart,
	StartCombatTips,
	SolarMapTips,
	Length,
}
