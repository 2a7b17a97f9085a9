
/// <summary>
/// Priorities ordered by value from VeryVeryLow at 1 to High at 4, after None at 0, so Length
/// equals 5.
/// </summary>
public enum PlanetaryBudgetPriority {
	None,
	VeryVeryLow,
	PrettyLow,
	Normal,
	High,
	Length,
}
