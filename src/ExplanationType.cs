/// <summary>
/// Explanation kinds with None at 0 and fourteen entries, from
/// FirstClearingANotificationSidebarNode at 1 to FirstTimeEnemyShieldsDown at 14, so Length is 15.
/// Adding an entry before Length raises Length by one.
/// </summary>
public enum ExplanationType {

    None,
    FirstClearingANotificationSidebarNode,
    WelcomeToCombat,
    CombatFirstTimeAttackMode,
    FirstTimeToSolarMap,
    FirstTimeToDeliverTechnicalDocuments,
    FirstTimeToDisabledAbilitiesMission,
    FirstTimeInACaptureStyleMission,
    FirstTimeInBigGeneralBattleAgainstManyFoes,
    FirstTimeInAttackLocalSpyProbes,
    FirstTimeInAttackLocalSmugglers,
    FirstTimeWithMultipleSidesWithFlagships,
    FirstTimeOpeningYourLogbook,
    CombatFirstCombatObjectives,
    FirstTimeEnemyShieldsDown,


    Length
}
