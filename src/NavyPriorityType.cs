/// <summary>
/// Navy priority stances, bracketed by None and Length.
/// </summary>
public enum NavyPriorityType
{
	None,
	PreAgitated,
	DefendPlanets,
	DefendEverything,
	Picket,
	Raid,
	Suppress,
	FullAttack,
	HalfAttack,
	DefendAlliedPlanets,
	Length
}
