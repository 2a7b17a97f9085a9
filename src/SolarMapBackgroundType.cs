using System;

/// <summary>
/// Which background is shown behind the solar map.
/// </summary>
public enum SolarMapBackgroundType : int
{
    None = 0,

    Standard = 1,
    /// <summary>
    /// Random sits alongside the fixed backgrounds as its own setting.
    /// </summary>
    Random = 2,
    BlueOrb_EXP1 = 3,
    GreenBurst_EXP1 = 4,
    Length
}
