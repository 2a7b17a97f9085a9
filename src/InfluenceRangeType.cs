/// <summary>
/// Relation scale centred on Neutral = 8: value minus 8 runs from -7 for Hate7 to +7 for Love7.
/// </summary>
public enum InfluenceRangeType
{
	None = 0,
	Hate7 = 1,
	Hate6 = 2,
	Hate5 = 3,
	Hate4 = 4,
	Hate3 = 5,
	Hate2 = 6,
	Hate1 = 7,
	Neutral = 8,
	Love1 = 9,
	Love2 = 10,
	Love3 = 11,
	Love4 = 12,
	Love5 = 13,
	Love6 = 14,
	Love7 = 15,
	Length = 16
}
