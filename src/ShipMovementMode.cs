
/// <summary>
/// Five movement modes, Normal at 0 as the default through InsanelyAggressive at 4.
/// </summary>
public enum ShipMovementMode {
	Normal,
	FireAtWill,
	WildHunter,
	PureCoward,
	InsanelyAggressive,
}
