/// <summary>
/// Join modes, with Fill first at 0 and None last at 2.
/// </summary>
public enum Joins
{
	Fill,
	Weld,
	None
}
