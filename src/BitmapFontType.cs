/// <summary>
/// Values follow declaration order from None at 0 to SourceCodePro_22_LooseOutline at 31, and
/// Length is 32. Members that share a prefix are not contiguous: the Unispace members sit at 2 to 6
/// and again at 20 and 22 to 26, with EarthADGradientColored at 21 between them.
/// </summary>
public enum BitmapFontType
{
	None,
	SommetBlackTinyPlain,
	UnispaceBlackOutline,
	UnispaceColoredSmall,
	UnispaceWhite,
	UnispaceWhiteSmall,
	UnispaceWhiteTiny,
	ZektonBlackOutline,
	ZektonColoredSmall,
	ZektonWhite,
	ZektonWhiteSmall,
	ZektonWhiteSmallSharp,
	ZektonWhiteTiny,
	ZektonWhiteBold,
	ZektonWhiteSmallForParagraphs,
	ZektonWhiteBoldForParagraphs,
	ZektonWhiteBoldForParagraphsTight,
	EarthADGradient,
	EarthADNormal,
	EarthADSmallCaps,
	UnispaceTabHeader,
	EarthADGradientColored,
	UnispaceGlow,
	UnispaceGlowPurple,
	UnispaceGlowOrange,
	UnispaceShadow,
	UnispaceGlowGreen,
	EmpireShankCondensedProportional,
	EmpireShankCondensedBackwardsProportional,
	AridGlow,
	SourceCodePro_20_LooseOutline,
	SourceCodePro_22_LooseOutline,
	Length
}
