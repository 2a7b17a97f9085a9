/// <summary>
/// Node building types, numbered from None = 0 to SkylaxianArmory = 139, with Length = 140 after
/// them, so Length can size an array indexed by this enum, None included. Members keep a fixed
/// order inside each block: per-race variants carry a race suffix, one long run shares the
/// AcutianIndustry_ prefix, and the six raw resources appear first as processing plants and then as
/// mines in the same order. So each mine equals its plant plus 6; for example CesiumProcessingPlant
/// is 94 and CesiumMine is 100. Inserting a member mid-list renumbers every later member and breaks
/// that offset.
/// </summary>
public enum NodeBuildingType
{
	None,
	SolarShield,
	SolettaArray,
	NuclearFusionPlants,
	MeatVats,
	CompactHousing,
	VirtualRealityCenters,
	CoreCoolers,
	AutomatedTransitSystem,
	EcologyStation,
	AutomatedFactory,
	QuantumPowerPlants,
	SportsComplex,
	PeltianAsteroidPerturber,
	EvucksPsyopsBroadcastTower_Acutian,
	EvucksPsyopsBroadcastTower_Andor,
	EvucksPsyopsBroadcastTower_Boarine,
	EvucksPsyopsBroadcastTower_Burlust,
	EvucksPsyopsBroadcastTower_Skylaxian,
	EvucksPsyopsBroadcastTower_Thoraxian,
	EvucksPsyopsBroadcastTower_Peltian,
	BurlustPsyopsVirusDevelopmentCenter,
	SkylaxianCyberwarfareFacility,
	ThoraxianSearchAndDestroyCommandCenter,
	HotelAndCasinoComplex,
	SpaceElevator,
	AcutianIndustrialSabotageLaunchpad,
	AIEnhancedResearchCenter,
	BoarineIsolationShield,
	WirelessCommunicationsInfrastructure,
	ExoZoologicalPark,
	TeachingHospital,
	PlanetaryHistoryMuseum,
	University,
	SpaceBasedTelescope,
	TerraformingKit_Acutian,
	TerraformingKit_Andor,
	TerraformingKit_Boarine,
	TerraformingKit_Burlust,
	TerraformingKit_Evuck,
	TerraformingKit_Peltian,
	TerraformingKit_Thoraxian,
	TerraformingKit_Skylaxian,
	AcutianIndustry_DroneServiceStation,
	AcutianIndustry_GPSSatellite,
	AcutianIndustry_SubwayDepot,
	AcutianIndustry_SwitchingStation,
	AcutianIndustry_CommTower,
	AcutianIndustry_BroadcastStation,
	AcutianIndustry_ElectricSubStation,
	AcutianIndustry_OilPumps,
	AcutianIndustry_OilTreatmentsystem,
	AcutianIndustry_Mine,
	AcutianIndustry_OreTreatmentPlant,
	AcutianIndustry_Foundry,
	AcutianIndustry_MunicipalSupplyStation,
	AcutianIndustry_RechargeStation,
	AcutianIndustry_TuneUpShop,
	AcutianIndustry_DistributionCenter,
	AcutianIndustry_Warehouse,
	AcutianIndustry_TransportTruck,
	AcutianIndustry_Bank,
	AcutianIndustry_StockExchange,
	AcutianIndustry_CurrencyMint,
	AcutianIndustry_AgentsOffice,
	AcutianIndustry_ClaimsBuilding,
	AcutianIndustry_PayoutsOffice,
	AcutianIndustry_RealtorsStation,
	AcutianIndustry_SurveyorsPost,
	AcutianIndustry_ArchitectsOffice,
	AcutianIndustry_PartsFactory,
	AcutianIndustry_AssemblyLine,
	AcutianIndustry_EngineeringOffice,
	AcutianIndustry_Store,
	AcutianIndustry_ShoppingMall,
	AcutianIndustry_UpgradeShop,
	AcutianIndustry_TargetRange,
	AcutianIndustry_DigitalLibrary,
	AcutianIndustry_ZooofBreathers,
	AcutianIndustry_BinaryPoetryNook,
	AcutianIndustry_DigitalOrchestraHall,
	AcutianIndustry_HolographicArtMuseum,
	AcutianIndustry_Laboratory,
	AcutianIndustry_Telescope,
	AcutianIndustry_DataCenter,
	AcutianIndustry_ComputationalComplex,
	AcutianIndustry_TechincalSupportCenter,
	AcutianIndustry_RepairDrone,
	AcutianIndustry_RecyclingCenter,
	AcutianIndustry_DisassemblyPlant,
	AcutianIndustry_ChemicalTreatmentFacility,
	AcutianIndustry_SpySatellite,
	AcutianIndustry_Weaponsmith,
	AcutianIndustry_TrainingFacility,
	CesiumProcessingPlant,
	MolybdenumProcessingPlant,
	PerovskiteProcessingPlant,
	TerbiumProcessingPlant,
	UraniumProcessingPlant,
	XenotimeProcessingPlant,
	CesiumMine,
	MolybdenumMine,
	PerovskiteMine,
	TerbiumMine,
	UraniumMine,
	XenotimeMine,
	PlanetaryIonCannon,
	RegionalBlastShield,
	BombShelter,
	GladitorialArena,
	PastoralHideaway,
	InteractiveTeachingMuseum,
	HydroponicsPlant,
	ProteinVats,
	ArmsDealer,
	Confectionary,
	PhilosophicAcademy,
	CryoStorageWarren,
	HologramChannel_Documentaries,
	HologramChannel_Sports,
	HologramChannel_RealityProgramming,
	HologramChannel_InappropriateContent,
	HologramChannel_FamilyStories,
	HologramChannel_Adventure,
	UndergroundTunnels,
	FederationMinistry,
	SkylaxianMicroLab,
	AcutianMicroFactory,
	BoarineGroundDefenseTurret,
	WarzoneGroundWeaponry,
	TheArk,
	TheMire,
	AcutianWarFactory,
	AndorAssemblyLine,
	BoarineFoundry,
	BurlustWarIncubator,
	EvuckCrystalCity,
	PeltianSuperBreeder,
	ThoraxianDeepTunnels,
	SkylaxianArmory,
	Length
}
