
/// <summary>
/// STRAIGHT_LINE at 0 as the default, then three TRIGONOMETRIC_WAVE kinds for X, Y and both.
/// </summary>
public enum SceneSpriteMovementType {
	STRAIGHT_LINE,
	TRIGONOMETRIC_WAVE_X,
	TRIGONOMETRIC_WAVE_Y,
	TRIGONOMETRIC_WAVE_BOTH,
}
