
/// <summary>
/// Length is nine, counting None and eight races.
/// </summary>
public enum RaceType {
	None,
	Acutian,
	Andor,
	Boarine,
	Burlust,
	Evuck,
	Peltian,
	Skylaxian,
	Thoraxian,
	Length,
	/// <summary>
	/// Names the code compares against for factions that are not races of this game. They sit past
	/// Length, so they have no RaceTypeData, no race state carries them and no array holds them.
	/// </summary>
	Hydral,
	Scholar,
	Betrayal,
	Dross,
	Obscura,
	ObscuraAncientsUnderAttack,
	Flayed,
	ShadowAvatar,
	Small,
	PirateEmpire,
}
