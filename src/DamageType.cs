/// <summary>
/// Explicit values run from 0 to 11 with no gaps, so Length is 12, the number of damage kinds
/// including None.
/// </summary>
public enum DamageType {
    None= 0,

    Ballistic = 1,
    Tracking = 2,
    Gravity = 3,
    Deployment = 4,
    Laser = 5,
    Energy = 6,
    Ion = 7,
    Concussive = 8,
    Piercing = 9,
    Healing = 10,
    Flak = 11,

    Length
}
