
/// <summary>
/// Lists the scenario condition kinds. None is zero and Length comes last, so its integer value
/// sizes the arrays indexed by these values.
/// </summary>
public enum ScenarioConditionType {
	None,
	AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral,
	OnlyMainShipsRemainingAreAlliedOrNeutral,
	AbsenceOfShipType,
	AbsenceOfEnemiesToFirstShipOfType,
	PlayerWithdrew,
	AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew,
	OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew,
	FirstShipOfTypeIsCaptured,
	DeliveriesMade,
	PlayerWithdrewWithoutDestroyingAtLeastOneMainEnemyShip,
	KillAsManyMainEnemyShipsAsPossible,
	AllShipsOfTypeAreCapturedConsideredPartsOfWhole,
	Length,
}
