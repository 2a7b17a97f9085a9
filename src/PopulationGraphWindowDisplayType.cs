
/// <summary>
/// Graph display kinds run from Population at 0 to EnemySpyProbesAtMyPlanets at 11, so Length
/// equals 12.
/// </summary>
public enum PopulationGraphWindowDisplayType {
	Population,
	GroundPower,
	Buildings,
	Outposts,
	Planets,
	AFA_All,
	AFA_Demonstrators,
	AFA_Insurgents,
	PersonnelTransports,
	Wars,
	Smugglers,
	EnemySpyProbesAtMyPlanets,
	Length,
}
