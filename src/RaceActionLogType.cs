
/// <summary>
/// Log timing kinds, Unknown at 0 as the default, OnBeginAndEnd at 3 and PassiveLoggedOnly at 4.
/// </summary>
public enum RaceActionLogType {
	Unknown,
	OnBegin,
	OnEnd,
	OnBeginAndEnd,
	PassiveLoggedOnly,
}
