/// <summary>
/// Steps are numbered 1 to 14 in order, not by distance: _100 is 1, _6000 is 14, and Length is 15.
/// </summary>
public enum WeaponRange : int
{
    None = 0,

    _100 = 1,
    _500 = 2,
    _600 = 3,
    _700 = 4,
    _800 = 5,
    _900 = 6,
    _1000 = 7,
    _1200 = 8,
    _1400 = 9,
    _1600 = 10,
    _1800 = 11,
    _2000 = 12,
    _4000 = 13,
    _6000 = 14,

    Length
}
