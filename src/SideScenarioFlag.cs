using System;

/// <summary>
/// Flags for what special behavior with which a side can operate.
/// </summary>
public enum SideScenarioFlag : int
{
    /// <summary>
    /// These are separate values, not bit flags. Each is numbered in sequence, so they cannot be
    /// combined with bitwise OR.
    /// </summary>
    None = 0,

    UsesPirateShips = 1,
    UsesPirateAndNormalShips = 2,
    FocusesOnDefendingOwnSideGuardTargets = 3,
    HasNoArmada = 4,
    /// <summary>
    /// Only the first living armada is run by AI; any others are left alone.
    /// </summary>
    OnlyDoesAIForFirstLivingFlock = 5, //only the first living Armada
    SuppressesAllNormalAI = 6,
    HasNoWeapon = 7,
    MakeCopiesOnGaugeDrain = 8,
    HasNoPowerLevels = 9,
    Length
}
