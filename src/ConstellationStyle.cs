/// <summary>
/// Shapes a constellation template can use; None and Length are bounding values.
/// </summary>
public enum ConstellationStyle
{
	None,
	SingleRing,
	DoubleHalfRing,
	Triangle,
	BidirectionalRing,
	Line,
	Empty,
	Length
}
