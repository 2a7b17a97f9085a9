using UnityEngine;

/// <summary>
/// "Stowed" is for batteries that always fire together, gradual weapons are individual batteries that can
/// be used separately, and things like launchers are "diverted to undamaged pieces" (that get reduced power)
/// </summary>
public enum CombatBatteryStrikeType : int
{
    /// <summary>
    /// None is the zero default, so an uninitialized battery field reads as having no strike type
    /// rather than one of the real kinds.
    /// </summary>
    None = 0,
    Stowed = 1,
    Gradual = 2,
    DivertedToUndamagedPieces = 3,
    /// <summary>
    /// Length counts the members and is not a real type, so arrays indexed by this enum can be
    /// sized with it and loops can stop before it.
    /// </summary>
    Length = 4,
}
