
/// <summary>
/// Children1 sits at 1 and Children2 through Children9 at 4 to 11, split by GroundSoldiers and
/// Civilians; Length equals 12.
/// </summary>
public enum ProfessionType {
	None,
	Children1,
	GroundSoldiers,
	Civilians,
	Children2,
	Children3,
	Children4,
	Children5,
	Children6,
	Children7,
	Children8,
	Children9,
	Length,
}
