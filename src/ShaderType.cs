
/// <summary>
/// Sixteen shader kinds with Invalid at 0, so a default value reads as Invalid; InverseSubtractive
/// is 15, and there is no Length member.
/// </summary>
public enum ShaderType {
	Invalid,
	Normal,
	Additive,
	PartialBlend,
	Multiplicative,
	InverseAdditive,
	InverseAdditiveWithAlpha,
	AdditiveAffectsLighting,
	Experimental,
	ExperimentalCutoff,
	NormalAffectsLighting,
	HSV,
	HSVAdditive,
	NormalImmuneToDiffuseOffsets,
	InvisibleAffectsLighting,
	InverseSubtractive,
}
