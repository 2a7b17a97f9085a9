/// <summary>
/// Compass directions numbered clockwise from North = 0 to West = 3; Length = 4 counts them.
/// </summary>
public enum FourDirection
{
	North = 0,
	East = 1,
	South = 2,
	West = 3,
	Length = 4
}
