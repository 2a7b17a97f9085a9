
/// <summary>
/// Versions whose values match their names: _1 is 1, _2_GoodbyCombatPractice is 2, and Next follows
/// as 3.
/// </summary>
public enum PlayerProfileSerializationVersion {
	None,
	_1,
	_2_GoodbyCombatPractice,
	Next,
}
