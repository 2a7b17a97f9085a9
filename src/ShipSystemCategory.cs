
/// <summary>
/// Four system categories follow None at 0, so Length equals 5.
/// </summary>
public enum ShipSystemCategory {
	None,
	Weapon,
	DroneBay,
	DirectUseSystem,
	PlayerDirectedWeapon,
	Length,
}
