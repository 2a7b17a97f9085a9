/// <summary>
/// Integer-backed game-wide modifiers. None is zero, and Length, value 7, counts the entries before
/// it.
/// </summary>
public enum MetagameModifierType : int
{
	None,
	BudgetEffectiveness_Penalty_10,
	ShutDownAllFunctions,
	ShipProductionSpeed_Penalty_50,
	GroundSoldierEffectiveness_Penalty_10,
	ShipAttackPower_Penalty_10,
	SquadronDeploymentSpeed_Penalty_10,
	Length
}
