/*
 * Bit flags choosing categories of log output; each member owns one bit, so several combine with
 * bitwise OR, and None has no bits set.
 */
using System;

/// <summary>
/// Flags makes ToString name every set member; for example bits 0 and 9 together give 513 and print
/// as ArmadaConstruction, FlockOrdersGiven.
/// </summary>
[Flags]
public enum LoggingType
{
	None 							= 0, 
	ArmadaConstruction 				= 1 << 0, 
	ShiftRCIValue 					= 1 << 1, 
	GetMaxHullStrength 				= 1 << 2, 
	DoShipStep_MovementLogic 		= 1 << 3, 
	GroundCombatAndOrbitalBombardment = 1 << 4, 
	BuildingConstruction 			= 1 << 5, 
	NodeGetDestination 				= 1 << 6, 
	BirthAndDeathRates 				= 1 << 7, 
	NPCFleetCombat 					= 1 << 8, 
	FlockOrdersGiven 				= 1 << 9, 
	DefensiveArmadaAutoresolveStrengthComputation = 1 << 10, 
	CompatibilityComputation 		= 1 << 11,
	/// <summary>
	/// TechResearchTimes holds bit 12 (4096), so a new category needs the next free bit, 1 &lt;&lt;
	/// 13.
	/// </summary>
	TechResearchTimes				= 1 << 12
}
