/// <summary>
/// EffectivePower is 0, BasePower is 1 and ArmadaCount is 2, so Length is 3.
/// </summary>
public enum FleetGraphWindowDisplayType {
    EffectivePower, BasePower, ArmadaCount, Length
}
