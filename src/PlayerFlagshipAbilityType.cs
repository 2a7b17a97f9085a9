
/// <summary>
/// Ability types with None at 0 and four kinds at 1 to 4, with no Length member.
/// </summary>
public enum PlayerFlagshipAbilityType {
	None,
	DirectFireWeapon,
	Offensive,
	Operations,
	Specialty,
}
