/// <summary>
/// Defines two separate int-backed enums: ShotType numbers the kinds of shot from None at 0 to
/// ObscuraPiercing at 32, and ShipType numbers the kinds of ship from None at 0 to FlagshipModelX2
/// at 110. Both are set explicitly with no holes. Each ends with a Length member one past its last
/// real value, so Length equals the member count including None: 33 for ShotType and 111 for
/// ShipType.
/// </summary>
public enum ShotType : int
{
    None = 0,

    BulletSingle = 1,
    MissileSmall = 2,
    GravityLanceWeak = 3,
    GravityLanceStrong = 4,
    DoubleLaser = 5,
    InterceptorMissile = 6,
    Disruptor = 7,
    Energy = 8,
    Concussive = 9,
    ConcussiveHoming = 10,

    Laser = 11, //Beam
    Healing = 12,
    OrbitalBomb = 13,
    Ion = 14,
    Piercing = 15,
    CaptureBeam = 16,
    BulletDouble = 17,
    BountyHunterShot = 18,

    TargetAngleDisplay = 19,//UI only
    BulletAngleDisplay = 20,//UI only

    SolarMapLance = 21,
    SolarMapIonCannon = 22,

    Crawler = 23,

    CurveBar = 24,

    EnergyActive = 25,

    HoleShot = 26,
    Pointer = 27,

    ObscuraBullet = 28,
    ObscuraConcussive = 29,
    ObscuraEnergy = 30,
    ObscuraGravityWave = 31,
    ObscuraPiercing = 32,

    /// <summary>
    /// Length is implicit and gets 33, one past ObscuraPiercing; a shot type added just above it at
    /// 33 pushes Length to 34, so it keeps matching the count without edits.
    /// </summary>
    Length
}

/// <summary>
/// Every type of ship in the game.
/// </summary>
public enum ShipType : int
{
    /// <summary>
    /// None at 0 is the value any unset ShipType field or new array slot holds.
    /// </summary>
    None = 0,

    SpyProbe = 1,
    Interceptor = 2,
    Cutter = 3,
    Monitor = 4,
    Predator = 5,
    Claymore = 6,
    FlagshipModelX = 7,
    Freighter = 8,
    TroopShip = 9,
    PirateInterceptor = 10,
    PirateCutter = 11,
    PirateLancer = 12,
    PirateSniper = 13,
    PirateMonitor = 14,
    OrbitalBomber = 15,
    PirateFlagshipRaven = 16,
    
    ThoraxianExterminator = 17,
    AcutianExecutor = 18,
    PeltianSolarFortress = 19,
    SkylaxianBattleCarrier = 20,
    BurlustLongship = 21,
    BoarineTusker = 22,
    EvuckHerald = 23,
    AndorSuppressor = 24,
    
    InvincibleFreighter = 25,
    ManufacturingOutpost = 26,
    ScienceOutpost = 27,
    DropZone = 28,
   
    MilitaryOutpost = 29,
    PirateBase = 30,
    
    InvincibleMilitaryOutpost = 31,
    HypersonicPod = 32,
    IonCannon = 33,
    SpecialWeaponsFacility = 34,
    PowerStation = 35,
    Golem = 36,
    EMPFacility = 37,
    StealthShipyard = 38,
    ShadowResearchFacility = 39,
    WanderingHydralSentinel = 40,
    MissileOutpost = 41,
    FlagshipVelociter = 42,
    FlagshipBountyHunterColossus = 43,
    
    InvisibleSpot = 44,
    SniperTurret = 45,
    GravityLanceTurret = 46,
    TaserTurret = 47,
    AOETurret = 48,
    MLRSTurret = 49,
    HydralShipStorageHangar = 50,
    CommunicationsSatellite = 51,
    GPSSatellite = 52,
    WeatherSatellite = 53,

    MeteorSmall1 = 54,
    MeteorSmall2 = 55,
    MeteorMedium1 = 56,
    MeteorMedium2 = 57,
    MeteorMedium3 = 58,
    MeteorMedium4 = 59,
    MeteorLarge1 = 60,
    MeteorHuge1 = 61,
    MeteorHuge2 = 62,

    BurlustLongshipWarlord = 63,

    CommercialCustomsDock = 64,
    CommercialOrbitalShipyard = 65,
    MilitaryOrbitalShipyard = 66,
    MilitaryOrbitalBarracks = 67,
    MilitaryNullGeeTrainingFacility = 68,
    ChemicalStorage = 69,
    PersonnelPodStorageHangar = 70,
    RadialScanner = 71,
    FlightSchool = 72,
    CommercialCommunicationsRelay = 73,
    EmergencyResponseHangar = 74,

    LaserPod = 75,
    Scattershot = 76,
    MissileShield = 77,
    MegaLance = 78,

    HydralTechnologyLab = 79,
    OrbitalScienceLab = 80,

    /// <summary>
    /// The _NonPowerup entries are distinct values from Golem, WanderingHydralSentinel and
    /// MissileOutpost, so a check for one never catches the other.
    /// </summary>
    Golem_NonPowerup = 81,
    WanderingHydralSentinel_NonPowerup = 82,
    MissileOutpost_NonPowerup = 83,

    KamichiInterceptor = 84,
    ZeroInterceptor = 85,
    RaptorLancer = 86,
    WolfPredator = 87,
    Sharpshooter = 88,

    /// <summary>
    /// Each _PlayerVersion value sits exactly 72 above its counterpart, for example
    /// ThoraxianExterminator 17 and ThoraxianExterminator_PlayerVersion 89, or AndorSuppressor 24
    /// and 96; all eight pairs keep that offset because both runs list the races in the same order.
    /// </summary>
    ThoraxianExterminator_PlayerVersion = 89,
    AcutianExecutor_PlayerVersion = 90,
    PeltianSolarFortress_PlayerVersion = 91,
    SkylaxianBattleCarrier_PlayerVersion = 92,
    BurlustLongship_PlayerVersion = 93,
    BoarineTusker_PlayerVersion = 94,
    EvuckHerald_PlayerVersion = 95,
    AndorSuppressor_PlayerVersion = 96,

    SmugglerFreighter = 97,

    WallTurret = 98,
    SineTurret = 99,

    ZeroGravHospital = 100,

    SurveyPlatform = 101,
    SecurityStation = 102,
    DetentionFacility = 103,

    FlagshipModelT = 104,
    FlagshipVelociterB = 105,
    AFAOrbitalBarracks = 106,

    ObscuraDisc = 107,
    ObscuraDuo = 108,
    ObscuraWing = 109,

    FlagshipModelX2 = 110,

    /// <summary>
    /// Length is fixed at 111 by hand rather than implicit, so a new ship type given 111 would
    /// share Length's number unless Length is raised with it.
    /// </summary>
    Length = 111
}
