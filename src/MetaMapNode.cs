/*
 * Holds the full simulation state of one node on the meta map: identity, position, owner,
 * population, stockpiles, race-specific timers, construction progress, combat and autoresolve
 * scheduling, and trade resources. Instances come only from the static factories, which set the
 * key ID and type, then location and owner, then bounds, and finally register the node with
 * World.Instance. The stored-resource accessors send reads and writes to the world's shared
 * PlayerResourceCargo when the owner's state is betrayal-controlled, and otherwise to this node's
 * own stores, clamping results at zero. SerializeTo writes a fixed sequence of scalars followed by
 * count-prefixed or enum-length-prefixed collections, so the byte layout depends entirely on this
 * write order.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public partial class MetaMapNode {
        private const int SPACING_FOR_RCI_TEXT = 40;
        private const float MAX_GROUND_POWER = 999f;

        #region fields
        /// Do not change, will break save/load
        public readonly int PrimaryKeyID;

        /// <summary>
        /// Assigned from the MetaMapNodeType in the constructor; SerializeTo stores it as the int
        /// of TypeData.Type, and GetEffectiveName branches on its IsMajorDockableNode and
        /// IsDestroyedPlanet flags.
        /// </summary>
        public MetaMapNodeTypeData TypeData;

        /// <summary>
        /// Passed as the first format argument in most GetEffectiveName branches; the
        /// destroyed-Hydral branch and the default branch do not use it.
        /// </summary>
        public string Name = "";

        /// <summary>
        /// Serialized as a plain int; -1 is its starting value.
        /// </summary>
        public int OverrideImageWidth = -1;

        public Vector2 Location = Vector2.zero;

        /// <summary>
        /// Not null-checked by GetIsPlayerOwned, the stored-resource accessors, GetEffectiveName or
        /// SerializeTo, so it must be set before any of them run; the factory sets it right after
        /// construction.
        /// </summary>
        public RaceTypeData Owner;

        public NodeImageType OverrideImageType;

        /// <summary>
        /// A string key, separate from the int PrimaryKeyID, with "-1" as its starting value;
        /// written as a string by SerializeTo.
        /// </summary>
        public string NodeID = "-1"; //to give planets uniqueID's

        /// <summary>
        /// Serialized as the destination's PrimaryKeyID, or -1 when null, so only the key is saved
        /// and not the node itself.
        /// </summary>
        public MetaMapNode Destination = null; //used by armadas moving places
        public Vector2 DestinationOffset = Vector2.zero; //should be zero for main world map, but for some other maps may offset where on the destination the animation will appear   
        /// <summary>
        /// Saved as a count followed by each contract's own SerializeTo output.
        /// </summary>
        public readonly List<Contract> Contracts = new List<Contract>();

        /// <summary>
        /// Starts as the data for PlanetType.None and is saved as the int of its Type.
        /// </summary>
        public PlanetTypeData PlanetTypeData = PlanetType.None.GetData();

        /// <summary>
        /// The raw ownership flag. GetIsPlayerOwned can return true even when this is false.
        /// </summary>
        public bool BaseIsPlayerOwned = false;
        public int UsableLandArea = 0;
        public int UnusableLandArea = 0;

        /// <summary>
        /// Readonly but not initialized inline; the constructor creates it and passes this node to
        /// the array.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_ProfessionType<int> Population;
        /// <summary>
        /// SerializeTo writes the HasPlayerInformant member, not this field by name.
        /// </summary>
        public bool _hasPlayerInformant = false;

        public bool HasBeenDestroyedByMetaMapAOE = false;
        public MetaMapNodeType OutpostTypeToConstruct = MetaMapNodeType.None;

        public readonly List<Armada> DefenseArmadas = new List<Armada>();

        //Stockpiles
        public readonly ZenmevelEnumIndexedArray_StockpileItemType<float> Stockpile = new ZenmevelEnumIndexedArray_StockpileItemType<float>( StockpileItemType.Length );


        /// <summary>
        /// Kept as a double but written as a float, so a save and reload can lose precision; -1 is
        /// its starting value.
        /// </summary>
        public double CurrentAngleRadians = -1;

        #region  Population Stuff
        /// <summary>
        /// The constructor fills an inner array for every race, so after construction no entry is
        /// null.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MinorityPopulationType<int>> MinorityPopulation = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MinorityPopulationType<int>>( RaceType.Length );

        public bool WasUnderOverwhelmingAttackOnLastCheck = false;
        #endregion

        #region Resource Stuff and Industry Stuff
        //RCI
        public readonly ZenmevelEnumIndexedArray_RCIBarType<float> doNotDirectlyReference_RCIValues = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );
        /// <summary>
        /// Saved as an int together with TrendingPositive and TrendRemainingMonths, in that order.
        /// </summary>
        public RCIBarType TrendingRCIValue = RCIBarType.None;
        public bool TrendingPositive = false;
        public int TrendRemainingMonths = 0;

        //Events
        public NodeEvent CurrentEvent = null;

        //Disease
        public DiseaseType CurrentDisease = DiseaseType.None;        
        /// <summary>
        /// Saved as a count followed by each disease as an int; the list can hold duplicates.
        /// </summary>
        public readonly List<DiseaseType> HasHadDiseases = new List<DiseaseType>();

        //Buildings
        public readonly ZenmevelEnumIndexedArray_NodeBuildingType<int> Buildings = new ZenmevelEnumIndexedArray_NodeBuildingType<int>( NodeBuildingType.Length );

        //outsourcing/importing/exporting
        public Contract OutsourcedContract = null;
        /// <summary>
        /// Saved in the scalar block, while OutsourcedContract itself is saved later behind a
        /// presence flag.
        /// </summary>
        public int OutsourcedContractRemainingTime = 0;

        //derelict
        public bool IsDerelict = false;
        #endregion

        #region Special National Buildings
        /// <summary>
        /// Month counter saved in the scalar block with HasHaltedShipConstructionRateForXMonths
        /// right after it.
        /// </summary>
        public int HasDoubledShipConstructionRateForXMonths = 0;
        public int HasHaltedShipConstructionRateForXMonths = 0;
        #endregion

        #region Thorax stuff
        /// <summary>
        /// Disease and hive-queen counters saved as consecutive scalars in this declared order.
        /// </summary>
        public int MonthsSinceDiseaseBegan = 0;
        public bool DiseaseIsInRemission = false;
        public    ThoraxianHiveQueenMood HiveQueenMood     = ThoraxianHiveQueenMood.Neutral;
        public    int HiveQueenLocalAssassinations         = 0;
        /// <summary>
        /// Starts at 3, unlike the other hive-queen counters, which start at 0.
        /// </summary>
        public    int HiveQueenMonthsUntilNextMoodSwing    = 3;
        public    int MonthsUntilNextHiveQueen             = 0;
        public    int BirthRateDoubledForXMonths           = 0;
        #endregion

        #region Human Stuff
        /// <summary>
        /// Each project's months remaining is written early in the scalar block, but its total
        /// months required is written near the end of that block, so the two halves of a project
        /// sit apart in the saved layout.
        /// </summary>
        public NodeBuildingType NormalConstructionProjectType = NodeBuildingType.None;
        public float NormalConstructionProjectMonthsRemaining = 0;
        public float NormalConstructionProjectTotalMonthsRequired = 0;
        public NodeBuildingType ExtraConstructionProjectType = NodeBuildingType.None;
        public float ExtraConstructionProjectMonthsRemaining = 0;
        public float ExtraConstructionProjectTotalMonthsRequired = 0;
        public float ArmadaImprovementMonthsRemaining = 0;
        public float ArmadaImprovementMonthsTotalMonthsRequired = 0;
        public float ArmadaConstructionMonthsRemaining = 0;
        public float ArmadaConstructionMonthsTotalMonthsRequired = 0;
        #endregion
        /// <summary>
        /// Saved as a float right after ArmadaConstructionMonthsRemaining.
        /// </summary>
        public float ProgressTowardsNextUnitOfUsableLand = 0;
        
        #region Peltian
        /// <summary>
        /// Only the alien's PrimaryKeyID, or -1 when null, is saved; Spokespeltian and
        /// BoarineRegent are saved the same way.
        /// </summary>
        public Alien HiveQueen = null;
        public Alien Spokespeltian = null;
        public float PeltianVotingProxies = 0;
        /// <summary>
        /// Saved between PeltianVotingProxies and LastDX.
        /// </summary>
        public int MonthsUntilNextRogueAsteroidOrThoraxianHunter = 0;
        /// <summary>
        /// LastDX and LastDY are saved as consecutive floats.
        /// </summary>
        public float LastDX = 0;
        public float LastDY = 0;
        #endregion

        #region Boarine
        /// <summary>
        /// Saved as a PrimaryKeyID, or -1 when null, after LastDY.
        /// </summary>
        public Alien BoarineRegent = null;
        #endregion

        #region Acutian Stuff
        /// <summary>
        /// Saved as a count followed by each CEO's PrimaryKeyID, not the full alien data.
        /// </summary>
        public readonly List<Alien> AcutianCEOs = new List<Alien>();
        /// <summary>
        /// Both Acutian build slots save their building type as an int and their months remaining
        /// near the Peltian fields; their totals are saved later with the other totals.
        /// </summary>
        public NodeBuildingType NormalAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
        public float NormalAcutianIndustrialBuildingMonthsRemaining = 0;
        public float NormalAcutianIndustrialBuildingTotalMonthsRequired = 0;
        public NodeBuildingType ExtraAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
        public float ExtraAcutianIndustrialBuildingMonthsRemaining = 0;
        public float ExtraAcutianIndustrialBuildingTotalMonthsRequired = 0;
        public int InfluenceChangeFromAcutianBuildingsDestroyed = 0;
        public int MonthsUntilNextAcutianIndustryQuorum = 0;
        #endregion

        #region ArmadaImprovements
        /// <summary>
        /// Saved as consecutive ints with ShipConstructionSpeedQuarteredForXMonths.
        /// </summary>
        public int AllShipProductionShutDownForXMonths = 0;
        public int ShipConstructionSpeedQuarteredForXMonths = 0;
        #endregion

        #region Burlust Stuff
        /// <summary>
        /// Saved like AcutianCEOs, as a count followed by primary key IDs.
        /// </summary>
        public readonly List<Alien> BurlustWarlords = new List<Alien>();
        /// <summary>
        /// Saved as a float, followed by SolarDateOfLastGroundAttack.
        /// </summary>
        public float RemainingCiviliansLeftToKillBeforePOW = 0;
        public float SolarDateOfLastGroundAttack = 0;
        #endregion

        #region Special Variants
        /// <summary>
        /// Saved as an int after SolarDateOfLastGroundAttack.
        /// </summary>
        public NodeImageType SpecialImageType = NodeImageType.None;
        #endregion

        #region DynamicMode
        public int SpaceJunkBuildup = 0;
        /// <summary>
        /// GetEffectiveName compares this with Owner.Type: a match picks the homeworld text and a
        /// mismatch picks the conquest text.
        /// </summary>
        public RaceType OriginalOwner = RaceType.None;
        #endregion

        #region Player And Foreign Stuff
        /// <summary>
        /// The constructor creates an empty list for every bar, so SerializeTo can read each count
        /// without a null check.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_RCIBarType<List<HistoricalDataPoint>> HistoricalRCIData = new ZenmevelEnumIndexedArray_RCIBarType<List<HistoricalDataPoint>>( RCIBarType.Length );
        /// <summary>
        /// -1 is the starting value for the scheduled node ID and both game-second stamps; the
        /// three are saved in separate places in the scalar block.
        /// </summary>
        public int ScheduledAutoResolveCombatWithNodeID = -1;
        public int ScheduledAutoResovleDoNextStepAfterGameSecond = -1;
        public bool ScheduledAutoResolveCombatBlockingMovement = true;
        public int ScheduledAutoResovleStartedOnGameSecond = -1;
        /// <summary>
        /// Saved as a float, next to the population-damage progress.
        /// </summary>
        public float PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage = 0;
        /// <summary>
        /// Per-race progress held as doubles but written as floats at the very end of SerializeTo.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_RaceType<double> AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage = new ZenmevelEnumIndexedArray_RaceType<double>( RaceType.Length );
        /// <summary>
        /// Held as a double and written as a float.
        /// </summary>
        public double AutoresolveProgressTowardsTakingPopulationDamage = 0;


        /// <summary>
        /// Saved as a float between ScheduledAutoResolveCombatBlockingMovement and
        /// ShouldBeRemovedWhenContractIDNoLongerPresent.
        /// </summary>
        public float SecondsUntilNextSkirmisherSpawn = 0;
        public float EmergencyReserveSquadrons = 0;
        /// <summary>
        /// Saved as a count followed by each modifier's own SerializeTo output.
        /// </summary>
        public readonly List<MetagameModifier> Modifiers = new List<MetagameModifier>();
        /// <summary>
        /// Holds a contract ID, with -1 as its starting value; saved as an int.
        /// </summary>
        public int ShouldBeRemovedWhenContractIDNoLongerPresent = -1;

        /// <summary>
        /// Saved with a RaceType.Length prefix and one int per race.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_RaceType<int> SpyProbesByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );

        /// <summary>
        /// Stored as an int in game seconds and saved in the scalar block.
        /// </summary>
        public int GameSecondOfLastDefensiveBuildingFire = 0;
        /// <summary>
        /// These three dates are the last items in the scalar block.
        /// </summary>
        public float LastDateSuccessfullyAttackedByPlayer;
        public float LastDateSuccessfullyDefendedByPlayer;
        public float LastDateSabotaged;
        #endregion

        #region partial construction progress

        /// <summary>
        /// Saved with a NodeBuildingType.Length prefix, right after the spy probes.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_NodeBuildingType<float> PartialConstructionDispatchProgress = new ZenmevelEnumIndexedArray_NodeBuildingType<float>( NodeBuildingType.Length );
        #endregion

        #region NPC Combat Record (do save)
        /// <summary>
        /// Created through NPCCombatRecord.Create and saved by its own SerializeTo after the
        /// partial construction progress.
        /// </summary>
        public NPCCombatRecord MostRecentDay_NPCCombatRecord = NPCCombatRecord.Create();
        #endregion NPC Combat Record (do save)

        #region cosmetics and non-simmed decorations        
        /// <summary>
        /// SerializeTo does not write this list.
        /// </summary>
        public readonly List<NonSimNodeDecoration> SatelliteDecorations = new List<NonSimNodeDecoration>();


        /// <summary>
        /// SerializeTo does not write this field.
        /// </summary>
        public ZenmevelRectangle Bounds;

        //other stuff
        public int WorkingInt;
        /// <summary>
        /// SerializeTo writes none of the fields from here through RemainingShakeTime.
        /// </summary>
        public int WorkingDistance, WorkingDistance2;
        /// <summary>
        /// -1 is its starting value.
        /// </summary>
        public int DuringMapgen_DistanceToHQ = -1;
        public bool WorkingHasBeenChecked = false;
        public string DebugText = "";
        public GameImage OverrideImage;

        private bool useHSV = false;
        private float nextHueShift = -1f;

        /// <summary>
        /// Not saved; starts at zero.
        /// </summary>
        public float RemainingShakeTime = 0;
        #endregion

        #region automove calcluations
        /// <summary>
        /// The current-attack count and power are not written by SerializeTo.
        /// </summary>
        public int CurrentlyUnderAttackBy_ArmadaCount = 0;
        public float CurrentlyUnderAttackBy_ArmadaPower = 0;
        /// <summary>
        /// Set each month by the world, from 1 for the first planet down to a floor of 0.2.
        /// </summary>
        public float CurrentFleetRate = 1;
        #endregion


        #region Combat Stuff
        #region can troops land here?
        /// <summary>
        /// Not saved; starts as false.
        /// </summary>
        public bool CanTroopsLandHere = false;
        #endregion        
        #region Ground Invasion
        /// <summary>
        /// The ground power and per-race invasion counts are not saved.
        /// </summary>
        public int CurrentlyUnderAttackBy_GroundPower = 0;
        public ZenmevelEnumIndexedArray_RaceType<int> CurrentlyUnderGroundInvasiontBy_ArmadaCount = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
        #endregion
        #region Pathfinding
        /// <summary>
        /// Neither cached node reference is saved.
        /// </summary>
        public MetaMapNode lastResult_DockedNode = null;
        public MetaMapNode lastResult_AutoresolveTargetNode = null;
        #endregion
        #region NPC Combat Allyship
        /// <summary>
        /// None of the ally-defense fields are saved.
        /// </summary>
        public bool CurrentlyMarkedAsDefendingAnAlly = false;
        public readonly List<Armada> CurrentlyDefendedByAllies_Armadas = new List<Armada>();
        public float CurrentlyDefendedByAllies_ArmadaBasePower = 0;
        public float CurrentlyDefendedByAllies_ArmadaEffectivePower = 0;
        #endregion
        #endregion

        #region Player Faction Status Stuff
        /// <summary>
        /// These status strings start empty and are not saved.
        /// </summary>
        public string IsDefenseShipProductionCompletelyBlockedReason = "";
        public string BuildingConstructionMultiplierParts = "";
        public string DefenseConstructionMultiplierParts = "";
        /// <summary>
        /// -1 is its starting value; it is not saved.
        /// </summary>
        private int LastOrdersChangeRound = -1;
        
        public string NotMayBeReinforcedReason = "";
        #endregion Player Faction Status Stuff

        #region Meta Map Combat Visuals
        /// <summary>
        /// A fixed array of 30 floats that is not saved.
        /// </summary>
        private float[] NextMetaMapRemainingForActualShotAnimations = new float[30];
        #endregion

        #region Target Assist Overshot Calcs
        /// <summary>
        /// Not saved; starts at zero.
        /// </summary>
        private float accumulatedOnMovementSeconds = 0;
        #endregion

        #region Attack Timing
        /// <summary>
        /// Both stamps start one second before the node is constructed, on the local wall clock
        /// rather than game time, and neither is saved.
        /// </summary>
        private DateTime TimeSinceLastBombed = DateTime.Now.AddSeconds( -1 );
        private DateTime TimeSinceLastGroundAttacked = DateTime.Now.AddSeconds( -1 );
        #endregion

        #region trade routes

        /// <summary>
        /// Each of these three per-resource arrays is saved with its own
        /// PlanetRawResourceType.Length prefix, in the order stores, generation, moons.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ResourceGenerationPerMonth = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
        /// <summary>
        /// Read and written directly only when the owner is not betrayal-controlled; otherwise the
        /// stored-resource accessors use the world's cargo instead.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ResourceStoresInternal = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
        public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ColonizedMoonsForResources = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );

        /// <summary>
        /// Saved as a count followed by each planet ID.
        /// </summary>
        public readonly List<int> TariffedPlanetIDs = new List<int>();
        #endregion trade routes

        #region special mood stuff
        /// <summary>
        /// Saved with a ContractType.Length prefix, one float per contract type.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_ContractType<float> HiveQueenDealCostMultipliers = new ZenmevelEnumIndexedArray_ContractType<float>( ContractType.Length );
        /// <summary>
        /// Each priority is saved as an int, and the percentages follow with their own length
        /// prefix.
        /// </summary>
        public readonly ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<PlanetaryBudgetPriority> BudgetPriorities = new ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<PlanetaryBudgetPriority>( PlanetaryBudgetCategory.Length );
        public readonly ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<float> BudgetPercentages = new ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<float>( PlanetaryBudgetCategory.Length );
        #endregion
        #endregion fields

        #region constructor
        /// <summary>
        /// Private, so nodes come only from the factories. It sets the key and type data, builds
        /// the population array tied to this node, and fills every RCI history list and every
        /// per-race minority array, which is the invariant SerializeTo relies on. It then preloads
        /// images. Location and Owner remain unset until the factory assigns them.
        /// </summary>
        private MetaMapNode( int PrimaryKeyID, MetaMapNodeType Type ) {
            this.PrimaryKeyID = PrimaryKeyID;
            this.TypeData = Type.GetData();
            this.Population = new ZenmevelEnumIndexedArray_ProfessionType<int>(ProfessionType.Length, this);
            for ( RCIBarType i = RCIBarType.None; i < RCIBarType.Length; i++ )
                this.HistoricalRCIData[i] = new List<HistoricalDataPoint>();
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ )
                this.MinorityPopulation[i] = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>( MinorityPopulationType.Length );
            this.PreloadAllImages();
        }
        /// <summary>
        /// Throws on a multiplayer client. Otherwise it asks the world for the next primary key and
        /// hands off to CreateNewWithExistingID, which registers the node.
        /// </summary>
        public static MetaMapNode CreateNewOnServerOnly( MetaMapNodeType Type, Vector2 Location, RaceTypeData Owner ) {
            if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
                throw new Exception( "CreateNewOnServerOnly called on client!" );
            MetaMapNode result = MetaMapNode.CreateNewWithExistingID( World.Instance.GetNextMetaMapNodePrimaryKeyID(), Type, Location, Owner );
            return result;
        }
        /// <summary>
        /// Used when the key is already known. It constructs the node, assigns Location and Owner,
        /// then calls SetMetaMapBounds, and only then adds the node to the world, so the world
        /// receives a node whose location, owner and bounds are already set.
        /// </summary>
        public static MetaMapNode CreateNewWithExistingID( int PrimaryKeyID, MetaMapNodeType Type, Vector2 Location, RaceTypeData Owner ) {
            MetaMapNode result = new MetaMapNode( PrimaryKeyID, Type );
            result.Location = Location;
            result.Owner = Owner;
            result.SetMetaMapBounds();
            World.Instance.AddNode( result );
            return result;
        }

        #endregion

        #region getters/setter
        /// <summary>
        /// When CanIncludeSecondaryFactors is true, the default, a betrayal-controlled owner makes
        /// this return true even if BaseIsPlayerOwned is false. Passing false returns only the raw
        /// flag.
        /// </summary>
        public bool GetIsPlayerOwned( bool CanIncludeSecondaryFactors = true ) {
            if ( CanIncludeSecondaryFactors ) {
                if ( Owner.State.IsBetrayalControlledRace )
                    return true;
            }
            return this.BaseIsPlayerOwned;
        }
        /// <summary>
        /// For a betrayal-controlled owner this reads the world's shared PlayerResourceCargo, so
        /// every such node reports the same amount; otherwise it reads this node's own stores.
        /// </summary>
        public int GetStoredResourceAmount( PlanetRawResourceType ResourceType ) {
            if ( Owner.State.IsBetrayalControlledRace )
                return World.Instance.PlayerResourceCargo[ResourceType];
            else
                return this.ResourceStoresInternal[ResourceType];
        }
        /// <summary>
        /// Writes to the same target the getter reads and clamps negative values to zero, so
        /// setting -5 stores 0.
        /// </summary>
        public void SetStoredResourceAmount( PlanetRawResourceType ResourceType, int NewValue ) {
            if ( Owner.State.IsBetrayalControlledRace ) {
                World.Instance.PlayerResourceCargo[ResourceType] = NewValue;
                if ( World.Instance.PlayerResourceCargo[ResourceType] < 0 )
                    World.Instance.PlayerResourceCargo[ResourceType] = 0;
            } else {
                ResourceStoresInternal[ResourceType] = NewValue;
                if ( ResourceStoresInternal[ResourceType] < 0 )
                    ResourceStoresInternal[ResourceType] = 0;
            }
        }
        /// <summary>
        /// Adds a signed amount and then clamps the result at zero. For example, 10 stored plus -15
        /// gives -5, which becomes 0, so the 5-unit shortfall is simply dropped.
        /// </summary>
        public void AddToStoredResourceAmount( PlanetRawResourceType ResourceType, int NewValue ) {
            if ( Owner.State.IsBetrayalControlledRace ) {
                World.Instance.PlayerResourceCargo[ResourceType] = World.Instance.PlayerResourceCargo[ResourceType] + NewValue;
                if ( World.Instance.PlayerResourceCargo[ResourceType] < 0 )
                    World.Instance.PlayerResourceCargo[ResourceType] = 0;
            } else {
                ResourceStoresInternal[ResourceType] = ResourceStoresInternal[ResourceType] + NewValue;
                if ( ResourceStoresInternal[ResourceType] < 0 )
                    ResourceStoresInternal[ResourceType] = 0;
            }
        }
        #endregion

        /// <summary>
        /// Major dockable nodes get homeworld or conquest text depending on whether OriginalOwner
        /// still matches the owner. Destroyed planets use the destroyed text, and the Hydral
        /// variant receives only the owner name. Every other node uses TypeData.Name itself as the
        /// format string, with the owner name as argument zero.
        /// </summary>
        public string GetEffectiveName() {
            if ( TypeData.IsMajorDockableNode ) {
                if ( OriginalOwner == Owner.Type ) {
                    return string.Format( Language.Current.GetValue( "PlanetTooltip_Homeworld" ), Name, Owner.Name );
                } else {
                    return string.Format( Language.Current.GetValue( "PlanetTooltip_Conquest" ), Name, Owner.Name );
                }
            }
            else if ( TypeData.IsDestroyedPlanet ) {
                if ( TypeData.Type == MetaMapNodeType.DestroyedHydralPlanet ) {
                    return string.Format( Language.Current.GetValue( "PlanetTooltip_DestroyedHydral" ), Owner.Name );
                } else {
                    return string.Format( Language.Current.GetValue( "PlanetTooltip_Destroyed" ), Name, Owner.Name );
                }
            }

            return string.Format( TypeData.Name, Owner.Name );
        }

        //serialization
        public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {                        
            // Enums are written as ints, references to other objects as their PrimaryKeyID or -1,
            // and double fields as floats. Inserting or reordering an item here moves every later
            // value in the saved layout.
            Buffer.AddItem( (int)TypeData.Type )
                .AddItem( PrimaryKeyID )
                .AddItem( Name )
                .AddItem( Location.x )
                .AddItem( Location.y )
                .AddItem( (int)Owner.Type )
                .AddItem( (int)OverrideImageType )
                .AddItem( OverrideImageWidth )
                .AddItem( NodeID )
                .AddItem( Destination == null ? -1 : Destination.PrimaryKeyID )
                .AddItem( DestinationOffset.x )
                .AddItem( DestinationOffset.y )
                .AddItem( (int)PlanetTypeData.Type )
                .AddItem( BaseIsPlayerOwned )
                .AddItem( UsableLandArea )
                .AddItem( UnusableLandArea )
                .AddItem( HasPlayerInformant )
                .AddItem( HasBeenDestroyedByMetaMapAOE )
                .AddItem( (int)OutpostTypeToConstruct )
                .AddItem( WasUnderOverwhelmingAttackOnLastCheck )
                .AddItem( (float)CurrentAngleRadians )
                .AddItem( (int)TrendingRCIValue )
                .AddItem( TrendingPositive )
                .AddItem( TrendRemainingMonths )
                .AddItem( (int)CurrentDisease )
                .AddItem( OutsourcedContractRemainingTime )
                .AddItem( IsDerelict )
                .AddItem( HasDoubledShipConstructionRateForXMonths )
                .AddItem( HasHaltedShipConstructionRateForXMonths )
                .AddItem( MonthsSinceDiseaseBegan )
                .AddItem( DiseaseIsInRemission )
                .AddItem( (int)HiveQueenMood )
                .AddItem( HiveQueenLocalAssassinations )
                .AddItem( HiveQueenMonthsUntilNextMoodSwing )
                .AddItem( MonthsUntilNextHiveQueen )
                .AddItem( BirthRateDoubledForXMonths )
                .AddItem( (int)NormalConstructionProjectType )
                .AddItem( NormalConstructionProjectMonthsRemaining )
                .AddItem( (int)ExtraConstructionProjectType )
                .AddItem( ExtraConstructionProjectMonthsRemaining )
                .AddItem( ArmadaImprovementMonthsRemaining )
                .AddItem( ArmadaConstructionMonthsRemaining )
                .AddItem( ProgressTowardsNextUnitOfUsableLand )
                .AddItem( HiveQueen == null ? -1 : HiveQueen.PrimaryKeyID )
                .AddItem( Spokespeltian == null ? -1 : Spokespeltian.PrimaryKeyID )
                .AddItem( PeltianVotingProxies )
                .AddItem( MonthsUntilNextRogueAsteroidOrThoraxianHunter )
                .AddItem( LastDX )
                .AddItem( LastDY )
                .AddItem( BoarineRegent == null ? -1 : BoarineRegent.PrimaryKeyID )
                .AddItem( (int)NormalAcutianIndustrialBuildingUnderConstruction )
                .AddItem( NormalAcutianIndustrialBuildingMonthsRemaining )
                .AddItem( (int)ExtraAcutianIndustrialBuildingUnderConstruction )
                .AddItem( ExtraAcutianIndustrialBuildingMonthsRemaining )
                .AddItem( InfluenceChangeFromAcutianBuildingsDestroyed )
                .AddItem( MonthsUntilNextAcutianIndustryQuorum )
                .AddItem( AllShipProductionShutDownForXMonths )
                .AddItem( ShipConstructionSpeedQuarteredForXMonths )
                .AddItem( RemainingCiviliansLeftToKillBeforePOW )
                .AddItem( SolarDateOfLastGroundAttack )
                .AddItem( (int)SpecialImageType )
                .AddItem( SpaceJunkBuildup )
                .AddItem( (int)OriginalOwner )
                .AddItem( ScheduledAutoResolveCombatWithNodeID )
                .AddItem( ScheduledAutoResovleDoNextStepAfterGameSecond )
                .AddItem( ScheduledAutoResolveCombatBlockingMovement )
                .AddItem( SecondsUntilNextSkirmisherSpawn )
                .AddItem( ShouldBeRemovedWhenContractIDNoLongerPresent )
                .AddItem( EmergencyReserveSquadrons )
                .AddItem( ScheduledAutoResovleStartedOnGameSecond )
                .AddItem( PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage )
                .AddItem( (float)AutoresolveProgressTowardsTakingPopulationDamage )
                .AddItem( GameSecondOfLastDefensiveBuildingFire )
                .AddItem( NormalConstructionProjectTotalMonthsRequired )
                .AddItem( ExtraConstructionProjectTotalMonthsRequired )
                .AddItem( NormalAcutianIndustrialBuildingTotalMonthsRequired )
                .AddItem( ExtraAcutianIndustrialBuildingTotalMonthsRequired )
                .AddItem( ArmadaConstructionMonthsTotalMonthsRequired )
                .AddItem( ArmadaImprovementMonthsTotalMonthsRequired )
                .AddItem( LastDateSuccessfullyAttackedByPlayer )
                .AddItem( LastDateSuccessfullyDefendedByPlayer )
                .AddItem( LastDateSabotaged );
            // Every list below is written as its Count followed by the items, so an empty list
            // writes only 0.
            Buffer.AddItem( Contracts.Count );
            for ( int i = 0; i < Contracts.Count; i++ )
                Contracts[i].SerializeTo( Buffer, IsForSendingOverNetwork );
            Buffer.AddItem( DefenseArmadas.Count );
            for ( int i = 0; i < DefenseArmadas.Count; i++ )
                DefenseArmadas[i].SerializeTo( Buffer, IsForSendingOverNetwork );
            // Each enum-indexed array is preceded by its enum's Length, which is the number of
            // entries that follow, starting at None.
            Buffer.AddItem( (int)ProfessionType.Length );
            for ( ProfessionType i = ProfessionType.None; i < ProfessionType.Length; i++ )
                Buffer.AddItem( Population[i] );
            /////////Stockpile Data           
            Buffer.AddItem( (int)StockpileItemType.Length );
            for ( StockpileItemType i = StockpileItemType.None; i < StockpileItemType.Length; i++ )
                Buffer.AddItem( Stockpile[i] );

            /////////minority population data
            Buffer.AddItem( (int)RaceType.Length );
            // For each race a bool is written first, and the inner length and values follow only
            // when it is true. Because the constructor fills every race, the flag is true unless
            // something has nulled an entry since.
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ ) {
                Buffer.AddItem( this.MinorityPopulation[i] != null );
                if ( this.MinorityPopulation[i] != null ) {
                    Buffer.AddItem( (int)MinorityPopulationType.Length );
                    for ( MinorityPopulationType y = MinorityPopulationType.None; y < MinorityPopulationType.Length; y++ ) {
                        Buffer.AddItem( this.MinorityPopulation[i][y] );
                    }
                }
            }
            // These are the raw RCI values, written through the field without any accessor.
            Buffer.AddItem( (int)RCIBarType.Length );
            for ( RCIBarType i = RCIBarType.None; i < RCIBarType.Length; i++ )
                Buffer.AddItem( doNotDirectlyReference_RCIValues[i] );
            // Optional objects are written as a presence bool, followed by their data only when
            // present.
            Buffer.AddItem( CurrentEvent != null );
            if ( CurrentEvent != null )
                CurrentEvent.SerializeTo( Buffer, IsForSendingOverNetwork );
            // Diseases are written as ints, one per list entry.
            Buffer.AddItem( HasHadDiseases.Count );
            for ( int i = 0; i < HasHadDiseases.Count; i++ )
                Buffer.AddItem( (int)HasHadDiseases[i] );
            // Uses the same presence-flag pattern as CurrentEvent.
            Buffer.AddItem( OutsourcedContract != null );
            if ( OutsourcedContract != null )
                OutsourcedContract.SerializeTo( Buffer, IsForSendingOverNetwork );
            // One int is written per building type.
            Buffer.AddItem( (int)NodeBuildingType.Length );
            for ( NodeBuildingType i = NodeBuildingType.None; i < NodeBuildingType.Length; i++ )
                Buffer.AddItem( Buildings[i] );
            // Writes ResourceStoresInternal directly rather than GetStoredResourceAmount, so for a
            // betrayal-controlled owner the saved value is the node's own store, not the shared
            // cargo.
            Buffer.AddItem( (int)PlanetRawResourceType.Length );
            for ( PlanetRawResourceType i = PlanetRawResourceType.None; i < PlanetRawResourceType.Length; i++ )
                Buffer.AddItem( ResourceStoresInternal[i] );
            // Generation per month uses its own length prefix.
            Buffer.AddItem( (int)PlanetRawResourceType.Length );
            for ( PlanetRawResourceType i = PlanetRawResourceType.None; i < PlanetRawResourceType.Length; i++ )
                Buffer.AddItem( ResourceGenerationPerMonth[i] );
            // Colonized moons per resource is the third length-prefixed resource array.
            Buffer.AddItem( (int)PlanetRawResourceType.Length );
            for ( PlanetRawResourceType i = PlanetRawResourceType.None; i < PlanetRawResourceType.Length; i++ )
                Buffer.AddItem( ColonizedMoonsForResources[i] );
            // A count and then the raw planet IDs.
            Buffer.AddItem( TariffedPlanetIDs.Count );
            for ( int i = 0; i < TariffedPlanetIDs.Count; i++ )
                Buffer.AddItem( TariffedPlanetIDs[i] );
            // One float is written per contract type.
            Buffer.AddItem( (int)ContractType.Length );
            for ( ContractType i = ContractType.None; i < ContractType.Length; i++ )
                Buffer.AddItem( HiveQueenDealCostMultipliers[i] );
            // Priorities are written as ints.
            Buffer.AddItem( (int)PlanetaryBudgetCategory.Length );
            for ( PlanetaryBudgetCategory i = PlanetaryBudgetCategory.None; i < PlanetaryBudgetCategory.Length; i++ )
                Buffer.AddItem( (int)BudgetPriorities[i] );
            // Percentages are written as floats with a separate length prefix.
            Buffer.AddItem( (int)PlanetaryBudgetCategory.Length );
            for ( PlanetaryBudgetCategory i = PlanetaryBudgetCategory.None; i < PlanetaryBudgetCategory.Length; i++ )
                Buffer.AddItem( BudgetPercentages[i] );
            // Only the primary key IDs of the aliens are written.
            Buffer.AddItem( AcutianCEOs.Count );
            for ( int i = 0; i < AcutianCEOs.Count; i++ )
                Buffer.AddItem( AcutianCEOs[i].PrimaryKeyID );
            // Written the same way as the Acutian CEOs.
            Buffer.AddItem( BurlustWarlords.Count );
            for ( int i = 0; i < BurlustWarlords.Count; i++ )
                Buffer.AddItem( BurlustWarlords[i].PrimaryKeyID );

            // Written in nested form: the bar count, then for each bar a point count followed by
            // each point's own data.
            Buffer.AddItem( (int)RCIBarType.Length );
            for ( RCIBarType i = RCIBarType.None; i < RCIBarType.Length; i++ ) {
                Buffer.AddItem( HistoricalRCIData[i].Count );
                for ( int y = 0; y < HistoricalRCIData[i].Count; y++ ) {
                    HistoricalRCIData[i][y].SerializeTo( Buffer, IsForSendingOverNetwork );
                }
            }
            // Each modifier serializes itself after the count.
            Buffer.AddItem( Modifiers.Count );
            for ( int i = 0; i < Modifiers.Count; i++ )
                Modifiers[i].SerializeTo( Buffer, IsForSendingOverNetwork );

            //spy probes by race
            Buffer.AddItem( (int)RaceType.Length );
            // One int is written per race.
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ )
                Buffer.AddItem( SpyProbesByRace[i] );

            //partial construction progress
            Buffer.AddItem( (int)NodeBuildingType.Length );
            // One float is written per building type.
            for ( NodeBuildingType i = NodeBuildingType.None; i < NodeBuildingType.Length; i++ )
                Buffer.AddItem( this.PartialConstructionDispatchProgress[i] );
            
            // Has no length prefix; its layout comes entirely from NPCCombatRecord.SerializeTo.
            MostRecentDay_NPCCombatRecord.SerializeTo( Buffer, IsForSendingOverNetwork );

            // The per-race doubles are narrowed to floats as they are written, and this is the
            // last data written.
            Buffer.AddItem( (int)RaceType.Length );
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ )
                Buffer.AddItem( (float)AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[i] );
        }
    }
