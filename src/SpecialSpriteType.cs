/// <summary>
/// Special images with a fixed format all of their own.
/// </summary>
public enum SpecialSpriteType : int
{
    /// <summary>
    /// None is zero, so an unset field shows no special image.
    /// </summary>
    None = 0,
    GameLogo = 1,
    ZenmevelLogo = 2,
    Length
}
