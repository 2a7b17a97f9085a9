/*
 * Names seventeen ship modifier effects, None at 0 through TeleportingManiac at 16, so Length
 * equals 17.
 */
using System;

public enum ShipModifierEffectType {
	None,
	DeploymentSpeed,
	Hull,
	Attack,
	Speed,
	Range,
	WeaponReplacement,
	ObstacleEvasion,
	ShotSpeed,
	IncomingDamage,
	DisableSteering,
	MustTravelAtMaxSpeed,
	WeaponsCannotTrack,
	BurstRadiationDOT,
	ConsumesLasers,
	ResistanceSuppressed,
	TeleportingManiac,
	Length,
}
