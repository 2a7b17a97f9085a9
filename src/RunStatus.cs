
/// <summary>
/// Run states, GameStart at 0 as the default value, then Running and Paused.
/// </summary>
public enum RunStatus {
	GameStart,
	Running,
	Paused,
}
