
/// <summary>
/// Eight weather kinds follow None at 0, so Length equals 9.
/// </summary>
public enum SceneWeatherType {
	None,
	RainDark,
	HeatGlow,
	RainLight,
	Snow,
	Water,
	SnowLight,
	Sparkle,
	AIWar,
	Length,
}
