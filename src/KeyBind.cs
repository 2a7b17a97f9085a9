/// <summary>
/// Int-backed key binding actions, numbered from None = 0, with Length = 71 counting every member
/// before it. Members fall into runs: utility and Debug entries, Ingame_ viewport moves, combat
/// targeting and attack modes, nine special-ability slots, paired Increase and Decrease entries for
/// weapon, shield and engine power, then SolarMap_ and minimap toggles. Some names carry _UKB1,
/// _UKB2 or _UKB3 suffixes, which must stay as written wherever names are matched. Adding a member
/// anywhere but just before Length shifts the value of every later one.
/// </summary>
public enum KeyBind : int
{
	None,
	TakeScreenshot,
	MarkAllLocalMessagesAsNew,
	Debug,
	DebugNetwork,
	ToggleObserverMode,
	StartStopPerFrameDebugger,
	NextFrameInPerFrameDebugger,
	SmoothZoomIn,
	SmoothZoomOut,
	Ingame_MoveViewportLeft,
	Ingame_MoveViewportRight,
	Ingame_MoveViewportDown,
	Ingame_MoveViewportUp,
	HoldToPanViaMouse,
	Ingame_ConfirmOrAction,
	Cancel,
	OpenMenu,
	OpenChatPopup_UKB3,
	DebugReloadLanguageFiles,
	OpenDebugMenu,
	SwapLeftAndRightMouseButtons,
	DebugDoMemoryProfilingSample,
	Debug_RegenerateGameAndMission,
	DebugReloadParticlePatterns,
	DebugClearGraphicalEffects,
	ToggleHueShiftingMode,
	ExportEventsSpreadsheet,
	Debug_IncrementKerningX,
	Debug_IncrementKerningY,
	Debug_DecrementKerningX,
	Debug_DecrementKerningY,
	CenterOnFlagship,
	ShowShipDetailedStats,
	Pause_UKB3,
	DecreaseSpeed_Combat_UKB2,
	IncreaseSpeed_Combat_UKB2,
	PlayerAttackMode_SelectedTargets_Combat_UKB1,
	SelecteTargets_SelectMoreThanOne_Combat,
	SelectedTargets_ClearAll_Combat,
	SelectedTargets_SelectAllInRange_Combat,
	PlayerAttackMode_TargetPoint_Combat_UKB1,
	PlayerAttackMode_Autofire_Combat_UKB1,
	SkipMovementOrAttack_Combat,
	UseSpecialAbility1_UKB1,
	UseSpecialAbility2_UKB1,
	UseSpecialAbility3_UKB1,
	UseSpecialAbility4_UKB1,
	UseSpecialAbility5_UKB1,
	UseSpecialAbility6_UKB1,
	UseSpecialAbility7,
	UseSpecialAbility8_UKB1,
	UseSpecialAbility9_UKB1,
	IncreaseWeaponSystemPower,
	DecreaseWeaponSystemPower,
	IncreaseShieldPower,
	DecreaseShieldPower,
	IncreaseEnginePower,
	DecreaseEnginePower,
	ShowRanges_UKB1,
	AddMovementWayPoints,
	ZoomAtDoubleSpeed,
	CycleWeaponLeft_UKB1,
	CycleWeaponRight_UKB1,
	SolarMap_TogglePlanetOverlays,
	SolarMap_TogglePlanetSidebar,
	ToggleGUI,
	ToggleMinimapSize,
	ToggleMinimapMode,
	FastForward_SolarMap_UKB1,
	SuperFastForward_SolarMap_UKB1,
	Length
}
