
/// <summary>
/// Names three layers: Background at 0, PreCentral at 1 and PreForeground at 2, with no Length
/// member.
/// </summary>
public enum NonSimEffectLevel {
	Background,
	PreCentral,
	PreForeground,
}
