
/// <summary>
/// Four directions follow None at 0, so Length equals 5.
/// </summary>
public enum ScrollingDirection {
	None,
	Up,
	Down,
	Left,
	Right,
	Length,
}
