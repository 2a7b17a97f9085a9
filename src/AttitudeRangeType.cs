/// <summary>
/// Declaration order sets the values, running from Hate7 at 1 through Neutral at 8 to Love7 at 15,
/// and Length is 16.
/// </summary>
public enum AttitudeRangeType
{
	None,
	Hate7,
	Hate6,
	Hate5,
	Hate4,
	Hate3,
	Hate2,
	Hate1,
	Neutral,
	Love1,
	Love2,
	Love3,
	Love4,
	Love5,
	Love6,
	Love7,
	Length
}
