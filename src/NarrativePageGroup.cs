/// <summary>
/// Groups of narrative pages: story start and ending, per-race politics, friendly and hostile
/// actions, feature starts and finishes, and ten Mechanic_ entries. Those ten follow
/// GameMechanicType's order, so each equals its counterpart plus 19; for example
/// Mechanic_TechnologyTree is 20 and TechnologyTree is 1. The offset holds only while both lists
/// keep this order.
/// </summary>
public enum NarrativePageGroup
{
	None,
	IntroStory,
	GameOverLoss,
	GameOverWin,
	Politics_Acutian,
	Politics_Andor,
	Politics_Boarine,
	Politics_Burlust,
	Politics_Evuck,
	Politics_Peltian,
	Politics_Skylaxian,
	Politics_Thoraxian,
	FriendlyActions,
	HostileActions,
	BlackMarket,
	FlagshipCustomization,
	EvuckGasGiantIgnitionStart,
	BuildAcutianPlanetCrackerStart,
	EvuckGasGiantIgnitionFinish,
	BuildAcutianPlanetCrackerFinish,
	Mechanic_TechnologyTree,
	Mechanic_CombatSpecialAbilitiesAndFlagshipCustomization,
	Mechanic_FlagshipPowerManagement,
	Mechanic_BlackMarket,
	Mechanic_NotificationsSidebar,
	Mechanic_Graphs,
	Mechanic_RCIData,
	Mechanic_AlliancesIncludingFederation,
	Mechanic_DetailedPlanetStats,
	Mechanic_PlanetaryRawResources,
	Length
}
