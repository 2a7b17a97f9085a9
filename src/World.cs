/*
 * Holds the state of one campaign in a single shared World object, reached through the static
 * Instance, with fields grouped by how often they change: per month, per frame, per sim step, and
 * transient. The private constructor fills the per-display-type graph history lists, so later code
 * can index them without null checks. The properties derive the effective pause state from the
 * player's speed, the post-contract fast-forward and the active combat, and derive month timing
 * from the fractional part of SolarMonths. HandleLocalWorldStart is the entry step when a world
 * begins locally: it sets the zoom, records the game identifier in the player profile, starts the
 * multiplayer server on a host, and centres the camera on the flagship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

public partial class World {
    public readonly List<PlayerAccount> AllPlayerAccounts = new List<PlayerAccount>();

    /// <summary>
    /// Fixed save-slot names, so each new autosave of this kind overwrites the one before instead
    /// of adding a new file.
    /// </summary>
    public const string AutosavePreContractName = "AutosaveJustBeforeStartingContract";
    public const string AutosavePreCombatName = "AutosaveAtStartOfCombat";

    public StrategicDifficultyTypeData DifficultyStrategic;
    public CombatDifficultyTypeData DifficultyCombat;

    public readonly List<MetaMapNode> AllMetaMapNodes = new List<MetaMapNode>();
    public MetaMapType MetaMapType = MetaMapType.Default;
    public SolarMapBackgroundType SolarMapBackground = SolarMapBackgroundType.Standard;
    public GameModeType GameMode = GameModeType.Standard;
    /// <summary>
    /// Zero is only the default here; the real seed has to be assigned before the map is built for
    /// it to take effect.
    /// </summary>
    public int MapRandomSeed = 0;

    public string UniqueGameIdentifier = "";

    /// <summary>
    /// Each Global counter starts at -1, so if a counter is incremented before each use, the first
    /// ID it hands out is 0.
    /// </summary>
    public int GlobalLastPlayerPrimaryKeyID = -1;
    public int GlobalLastMetaMapNodePrimaryKeyID = -1;
    public int GlobalLastShipPrimaryKeyID = -1;
    public int GlobalLastContractPrimaryKeyID = -1;
    public int GlobalLastLoanPrimaryKeyID = -1;
    public int GlobalLastAlienPrimaryKeyID = -1;

    public long SolarMapRelativeSeconds = 0; //keeps time since game started
    /// <summary>
    /// Whole seconds are kept in a long and the leftover fraction in a separate float, so the count
    /// stays exact over long campaigns.
    /// </summary>
    public float SolarMapRelativeSecondPartial = 0f;
    public long CampaignRealSecondsPlayed = 0;
    public float CampaignRealSecondPartial = 0f;

    public bool IsIronman = false;

    #region GameRules that can be set per world
    public int GravityModifier = 800;
    #endregion

    #region Multiplayer
    /// <summary>
    /// Upper bound on the number of player slots a multiplayer server accepts.
    /// </summary>
    public const int MAX_SLOTS_ON_SERVER = 8;

    public bool IsMultiplayer = false;
    public string AutosaveIronmanName = "IronmanSave";

    public readonly List<ConductType> EnabledConducts = new List<ConductType>();
    public readonly List<Expansion> EnabledExpansions = new List<Expansion>();
    #endregion

    #region GameplayStateVariables
    public CombatEncounter CurrentCombat = null;
    public float CombatSpeedRequestedByPlayer = 1f;
    public float SimulationSpeedSetByPlayer = 1f;
    /// <summary>
    /// Both seeds are drawn from Configuration.PermanentRandom when the field initialisers run,
    /// which happens once, when the static Instance is created, before the constructor body.
    /// </summary>
    public int NextCombatSeed = Configuration.PermanentRandom.Next();
    public readonly MersenneTwister CombatRandom = new MersenneTwister(Configuration.PermanentRandom.Next());
    #endregion

    #region MonthlyVariables
    public PlayerShipMetaGameData HomeFleet = null;
    /// <summary>
    /// Stored as a float, so credit can hold fractional amounts.
    /// </summary>
    public float _Credit = 0;
    /// <summary>
    /// Month counter with a fractional part; the fraction is how far the current month has run,
    /// which the month-timing properties below read.
    /// </summary>
    public float SolarMonths = 0;
    public RaceType PlayerRace;
    /// <summary>
    /// While this is above zero and no combat is running, IsSimulationPaused reports false even if
    /// the player's speed is zero.
    /// </summary>
    public float RemainingMonthsToSuperFastForwardAfterContract = 0f;
    public Contract PlayerMustFight_Contract = null;
    public readonly List<ZenmevelPoint> PotentialPirateSpawnPoints = new List<ZenmevelPoint>();
    public bool HasFederationFormed = false;
    public bool HasSolarAxisPactFormed = false;
    public bool HasSolarAxisPactDissolved = false;
    public bool HasTOSFormed = false;
    public bool HasTOSDissolved = false;
    public bool HasUISFormed = false;
    public bool HasUISDissovled = false;
    public bool HasThoraxianProtectorateFormed = false;
    public bool HasThoraxianProtectorateDissolved = false;
    public bool PirateEmpireExists = false;
    public int FirstPirateBaseFoundedInMonth = 0;
    public int RemainingMonthsUntilNextAFAAttack = 0;
    public int RemainingMonthsUntilNextAssassinAttack = 0;
    public int RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack = 0;
    public readonly List<RaceType> RacesPlayerHasMadeOfficialContactWith = new List<RaceType>();
    public readonly List<RaceState> Races = new List<RaceState>();
    public readonly List<PirateBaseData> PirateBases = new List<PirateBaseData>();
    public int HiveQueenGlobalAssassinations = 0;
    public float BleatNewsTickerXOffsetOfLeftmostItem = 0f;
    public Alien SkylaxianSpeakerForTheSenate = null;
    public float SecondsUntilNextBlackMarketSpawn = -1f;
    public readonly List<int> EventSlotCooldowns = new List<int>();
    public readonly List<TradeRoute> TradeRoutes = new List<TradeRoute>();
    public readonly List<PlanetRawResourceType> ResourcesPresentAtAll = new List<PlanetRawResourceType>();
    /// <summary>
    /// Holds one int per PlanetRawResourceType value, sized by the enum's Length entry.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> PlayerResourceCargo = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>(PlanetRawResourceType.Length);
    public readonly List<TechType> PlayerTechs = new List<TechType>();
    public readonly List<Alien> AllAliensEver = new List<Alien>();
    public readonly List<IBleat> AllBleatsEver = new List<IBleat>();
    public readonly List<IBleat> BleatScrollQueue = new List<IBleat>();
    public readonly List<IBleat> BleatNewsTicker = new List<IBleat>();
    public readonly List<Alien> EvuckCouncilMembers = new List<Alien>();
    public int NumberOfEvuckCouncilDeaths = 0;
    public int NumberOfEvuckCouncilAssassinations = 0;
    public int TrifectaOfSuperiorityCounter = 0;
    public readonly ZenmevelEnumIndexedArray_BribeType<int> PlayerBribeItems = new ZenmevelEnumIndexedArray_BribeType<int>(BribeType.Length);
    public readonly List<Alien> AndorPartySpeakers = new List<Alien>();
    public AndorPartyType _AndorRulingParty;
    public readonly ZenmevelEnumIndexedArray_AndorPartyType<int> AndorParliament = new ZenmevelEnumIndexedArray_AndorPartyType<int>(AndorPartyType.Length);
    public readonly ZenmevelEnumIndexedArray_EvidenceType<int> PlayerEvidenceItems = new ZenmevelEnumIndexedArray_EvidenceType<int>(EvidenceType.Length);
    public int NumberOfAssassinatedBoarineRegents = 0;
    public int DeadBurlustWarlordsFactor = 0;
    public CampaignConclusionType ConclusionType;
    public OverlayType CurrentOverlay;
    public bool HasPlayerOpenedBlackMarketMercScreen = false;
    public float PlayerContractedScientists = 0;
    public float PlayerContractedConstructionWorkers = 0;
    public int PlayerContractedSecurity = 0;
    public readonly ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>> HistoricalPirateShipsData = new ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>>(FleetGraphWindowDisplayType.Length);
    public readonly ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>> HistoricalPlayerShipsData = new ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>>(FleetGraphWindowDisplayType.Length);
    public float PirateShipPowerGrowth = 0f;
    public float ObscuraShipPowerGrowth = 0f;
    public readonly List<ShipType> OtherPlayerShips = new List<ShipType>();

    public int MonthsUntilNextHydralTechSignal = 0;
    public int RemainingHydralTechSignals = 0;
    public int MonthsUntilNextPirateConvoySignal = 0;
    public int RemainingPirateConvoySignals = 0;

    public readonly List<Notification> SidebarNotifications = new List<Notification>();
    public readonly List<Notification> AllNotifications = new List<Notification>();
    public readonly List<ShipSystemType> PlayerUnlockedSpecialAbilities = new List<ShipSystemType>();
    #endregion

    #region PerFrameVariables
    public bool AllowHoveringOverArmadas = true;
    public bool AllowClickToAttackArmadas = false;

    /// <summary>
    /// One flag per ContractDivision value, all false until set.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ContractDivision<bool> HasPlayerOpenedContractsScreen = new ZenmevelEnumIndexedArray_ContractDivision<bool>(ContractDivision.Length);

    public readonly ZenmevelEnumIndexedArray_TechType<float> PartialTechDispatchProgress = new ZenmevelEnumIndexedArray_TechType<float>(TechType.Length);

    public readonly List<LogBookPage> LogBookPages = new List<LogBookPage>();

    /// <summary>
    /// These arrays hold one slot per GameMechanicType value, indexed by the enum cast to int.
    /// </summary>
    public readonly int[] Mechanics_CombatWins = new int[(int)GameMechanicType.Length];
    public readonly int[] Mechanics_ContractsDone = new int[(int)GameMechanicType.Length];
    public readonly bool[] Mechanics_Enabled = new bool[(int)GameMechanicType.Length];
    #region NarrativePage
    /// <summary>
    /// Starts true, so the narrative flow begins in the waiting state.
    /// </summary>
    public bool AwaitingNarrativeContinue = true;
    public readonly List<NarrativePage> QueuedNarrativePages = new List<NarrativePage>();
    public readonly List<NarrativePageGroupEntry> NarrativePageLog = new List<NarrativePageGroupEntry>();
    #endregion
    #region ExplanationEntry
    public readonly List<ExplanationType> AlreadyExplained = new List<ExplanationType>();
    /// <summary>
    /// One slot per ExplanationType holding a solar-month value; unset slots stay 0.
    /// </summary>
    public readonly float[] ExplanationTypes_SolarMonthExplained = new float[(int)ExplanationType.Length];
    #endregion
    #region Quests
    public readonly float[] Quests_TimeRemainingUntilCanBeTakenAgain_AtAll = new float[(int)QuestType.Length];
    /// <summary>
    /// Jagged array: only the outer array is allocated here, so each per-quest inner array is null
    /// until something assigns it.
    /// </summary>
    public readonly float[][] Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace = new float[(int)QuestType.Length][];
    public readonly List<Quest> CurrentQuests = new List<Quest>();
    #endregion

    #endregion

    #region Statistics
    /// <summary>
    /// A fresh per-world statistics set, separate from any statistics kept outside this world.
    /// </summary>
    public StatisticSet InGameStatistics = new StatisticSet(StatisticsSetType.PerWorld);
    /// <summary>
    /// Stays DateTime.MinValue until a start time is assigned.
    /// </summary>
    public DateTime StartedPlayingAt = DateTime.MinValue;
    #endregion
    #region PersistedForSteamAchievements
    //cached so as to not be fetched every frame if in a world
    public bool[] ThisSessionOptOutStatuses = new bool[(int)ConductType.Length];
    #endregion

    public readonly List<string> AllPossibleShipBaseNames = new List<string>();
    public readonly ZenmevelEnumIndexedArray_ShipType<ShipDesign> PlayerDesigns_DoNotDirectlyReference = new ZenmevelEnumIndexedArray_ShipType<ShipDesign>(ShipType.Length);

    public bool NotificationQueueChangedSinceLastDraw = true;

    #region PerSimStepVariables

    #region continuous
    /// <summary>
    /// Defaults to false, so finishing the flagship movement animation does not pause the game
    /// unless this is set.
    /// </summary>
    public bool PauseAfterAnimationOfPlayerMovement = false;

    public readonly List<MetaMapNode> AllPlanets = new List<MetaMapNode>();
    #endregion

    #region per primary
    public int OrdersChangeRound = 0;
    public int OrdersChangedThisRound = 0;
    #endregion

    #region PerSecondVariables
    public int LastGameSecondNewDayLogicWasRun = 0;
    #endregion

    #region Animating player flagship movement
    /// <summary>
    /// Origin and Target are both set while the flagship is travelling with animation, which lasts
    /// while AnimatingMetamapMovement_DistanceRemaining is above zero.
    /// </summary>
    public ZenmevelPoint AnimatingMetamapMovement_Origin = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint AnimatingMetamapMovement_Target = ZenmevelPoint.ZeroZeroPoint;
    public float AnimatingMetamapMovement_DistanceRemaining = 0f;
    #endregion
    #endregion

    #region TransientStateVariables
    public bool IsCurrentlyInNonPrimarySimStep = false;
    public bool DoHandlingOfPrimarySimPerTurnStuff = false;

    #region Statics
    /// <summary>
    /// Private reusable list; keep its contents scoped to a single call, because a later call would
    /// see whatever was left in it.
    /// </summary>
    private readonly List<RaceState> tempStatic_GetRacesMeeting = new List<RaceState>();
    #endregion

    public string ScienceMultiplierParts = "";
    public string ManufacturingMultiplierParts = "";
    #endregion

    #region Statics
    /// <summary>
    /// Created during type initialisation; because the constructor is private, code outside World
    /// cannot make a second instance.
    /// </summary>
    public static readonly World Instance = new World();
    #endregion

    #region Constructor
    private World() {
        // Every display type from EffectivePower up to Length gets its own empty list for both the
        // player series and the pirate series, so the two arrays never hold a shared list.
        for (FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; type < FleetGraphWindowDisplayType.Length; type++) {
            this.HistoricalPlayerShipsData[type] = new List<HistoricalDataPoint>();
            this.HistoricalPirateShipsData[type] = new List<HistoricalDataPoint>();
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Reports not paused when the player's speed is positive, or when a post-contract fast-forward
    /// is pending and no combat is active. So speed 0 with 0.5 fast-forward months left and
    /// CurrentCombat null still reads as running.
    /// </summary>
    public bool IsSimulationPaused {
        get {
            //if simulation speed is above zero, or if a contract is active and combat is over and we temporarily need to unpause the game
            if (this.SimulationSpeedSetByPlayer > 0 || (this.RemainingMonthsToSuperFastForwardAfterContract > 0 && this.CurrentCombat == null))
                return false;
            else
                return true;
        }
        set {
            // Pausing keeps the running speed in Configuration so that unpausing can bring it back.
            if (value) {
                // Saving only a positive speed means pausing twice does not overwrite the saved
                // value with 0. Speed 2 is paused, so 2 is saved; pausing again keeps 2; unpausing
                // restores 2.
                if (this.SimulationSpeedSetByPlayer > 0)
                    Configuration.SimulationSpeedSavedFromBeforePause = this.SimulationSpeedSetByPlayer;
                this.SimulationSpeedSetByPlayer = 0;
            }
            else if (this.SimulationSpeedSetByPlayer <= 0)
                this.SimulationSpeedSetByPlayer = Configuration.SimulationSpeedSavedFromBeforePause;
        }
    }
    public bool HasTrialExpiredForThisGame {
        get {
            if (Game.Instance.IsTrialModeEffective) {
                return false;
            } else
                return false;
        }
    }
    #region Solar map universals
    public double SecondsUntilNextMonth {
        get {
            // A month lasts 20 seconds. For SolarMonths = 3.25 the fractional part is 0.25, so
            // progress is 0.75 and 20 × 0.75 = 15 seconds remain.
            double progressTowardNextMonth = 1d - (this.SolarMonths - Math.Floor(World.Instance.SolarMonths));
            return 20d * progressTowardNextMonth;
        }
    }
    public double SecondsProgressTowardNextMonth {
        get {
            // Counterpart of SecondsUntilNextMonth: for SolarMonths = 3.25 it gives 20 × 0.25 = 5
            // seconds elapsed, and the two properties always add up to 20.
            double progressTowardNextMonth = this.SolarMonths - Math.Floor(World.Instance.SolarMonths);
            return 20d * progressTowardNextMonth;
        }
    }
    #endregion
    #endregion

    #region Procedures
    public void HandleLocalWorldStart() {
        // The zoom is set before the camera is centred at the end of this method, so the centring
        // happens at the new zoom level.
        Game.Instance.SetZoomWithSpeed(1f, true, true, 0);

        // The Contains check keeps the identifier list free of duplicates and writes the profile
        // to disk only the first time a game is seen.
        if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersPlayed.Contains( World.Instance.UniqueGameIdentifier ) ) {
            Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersPlayed.Add( World.Instance.UniqueGameIdentifier );
            Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
        }


        // Only the single-player or host process reaches the server start; a pure client skips
        // this block.
        if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost ) {  // host starts server
            if (World.Instance.IsMultiplayer) {
                // The running check means starting the world again while the server is already up
                // does not try to start a second server.
                if (!NetworkServerWrapper.Instance.IsServerRunning)
                    NetworkServerWrapper.Instance.StartServer();
            }
        }

        
        // Runs last in every case, after the profile and server steps.
        Game.Instance.CenterOnPlayerFlagship();
    }
    #endregion
}
