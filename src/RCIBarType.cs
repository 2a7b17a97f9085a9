
/// <summary>
/// Four bars, with None and Length as bounds for loops and arrays.
/// </summary>
public enum RCIBarType {
	None,
	Economic,
	Medical,
	Environmental,
	PublicOrder,
	Length,
}
