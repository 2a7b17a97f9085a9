/// <summary>
/// Game mechanics, None = 0 then ten members valued 1 to 10, with Length = 11 after them.
/// </summary>
public enum GameMechanicType
{
	None,
	TechnologyTree,
	CombatSpecialAbilitiesAndFlagshipCustomization,
	FlagshipPowerManagement,
	BlackMarket,
	NotificationsSidebar,
	Graphs,
	RCIData,
	AlliancesIncludingFederation,
	DetailedPlanetStats,
	PlanetaryRawResources,
	Length
}
