/// <summary>
/// Twelve shader modes run from 0 to 11, so the default value 0 is DontDrawAtAll. There is no
/// Length member.
/// </summary>
public enum FinalShaderType {

    DontDrawAtAll,
    Normal,
    Additive,
    Experimental,
    ExperimentalCutoff,
    InverseAdditive,
    InverseAdditiveWithAlpha,
    Multiplicative,
    HSV,
    HSVAdditive,
    PartialBlend,
    InverseSubtractive,
}
