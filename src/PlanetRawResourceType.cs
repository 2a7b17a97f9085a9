
/// <summary>
/// Raw resources a planet can hold; the trailing Length equals 7, the number of members before it.
/// </summary>
public enum PlanetRawResourceType {
	None,
	Cesium,
	Molybdenum,
	Perovskite,
	Terbium,
	Uranium,
	Xenotime,
	Length,
}
