/// <summary>
/// Two unit systems, ScreenUnits at 0 and GameUnits at 1, so the default value is ScreenUnits.
/// </summary>
public enum DrawIn {
    ScreenUnits,
    GameUnits
}
