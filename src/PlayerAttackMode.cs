
/// <summary>
/// Four attack modes, SelectedTargets at 0 as the default through HoldFire at 3, with no Length
/// member.
/// </summary>
public enum PlayerAttackMode {
	SelectedTargets,
	TargetPoint,
	Autofire,
	HoldFire,
}
