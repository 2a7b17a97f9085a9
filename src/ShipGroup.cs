
/// <summary>
/// Ship groups with Unknown at 0 as the default, then Normal, Pirate and Obscura.
/// </summary>
public enum ShipGroup {
	Unknown,
	Normal,
	Pirate,
	Obscura,
}
