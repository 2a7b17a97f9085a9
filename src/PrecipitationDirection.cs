
/// <summary>
/// Six directions with Down at 0 as the default value, so Length equals 6.
/// </summary>
public enum PrecipitationDirection {
	Down,
	DiagonalLeft,
	DiagonalRight,
	Right,
	Left,
	Up,
	Length,
}
