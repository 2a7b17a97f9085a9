/// <summary>
/// Types of surfaces for tiles.
/// </summary>
public enum TileType : int
{
    None = 0,
    /// <summary>
    /// XY, X and Y are separate surface kinds, not flags to be combined.
    /// </summary>
    XY = 1,
    X = 2,
    Y = 3
}
