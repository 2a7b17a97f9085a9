/// <summary>
/// It matches CombatModifierEffectType member for member, from None at 0 through SelfRepair at 6,
/// and Length is 7.
/// </summary>
public enum CombatModifierType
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
