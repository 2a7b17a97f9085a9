/// <summary>
/// Named text styles; there is no None or Length member, so BlackSemiSmall is 0.
/// </summary>
public enum FontType
{
	BlackSemiSmall,
	ChatText,
	LightNormal,
	LightSmall,
	BlackSmall,
	BlackTiny,
	LightNormalNowrap,
	BlackSemiTiny
}
