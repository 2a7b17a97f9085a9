/// <summary>
/// It lists the same names in the same order as CombatModifierType, so their values match, with
/// SelfRepair at 6.
/// </summary>
public enum CombatModifierEffectType
{
	None,
	PolarityCorruption,
	SabotageFiringPorts,
	ProtectiveSheath,
	AttractiveDistraction,
	ElectrifyShields,
	SelfRepair,
	Length
}
