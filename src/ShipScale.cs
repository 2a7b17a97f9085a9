
/// <summary>
/// Sizes in value order from Small at 0 to Unique at 4, so Length equals 5.
/// </summary>
public enum ShipScale {
	Small,
	Medium,
	Large,
	Giant,
	Unique,
	Length,
}
