/*
 * Numbers every equippable ship system with an int value. Every member except the last two is
 * given an explicit number, so inserting a member elsewhere cannot shift existing numbers. The
 * values run without holes from None at 0 to SelfRepair at 129. ShadowOps and Length take implicit
 * values, 130 and 131.
 */
using System;

/// <summary>
/// Every type of equippable ship system in the game.
/// </summary>
public enum ShipSystemType : int
{
    /// <summary>
    /// None at 0 is also the value any unset field or new array slot of this type holds.
    /// </summary>
    None = 0,

    SingleBulletWeak = 1,                   //Pirate Interceptor
    TripleBulletWeak = 2,                   //Pirate Cutter
    TetraBulletWeak = 3,                    //Pirate Monitor
    ExplosiveBulletWeak = 4,                //Pirate Sniper

    HomingMissileWeak = 5,                  //Pirate Interceptor missile
    HomingMissileVeryStrong = 6,
    HomingMissileModerate = 7,
    HomingMissileWeakExplosive = 8,
    HomingMissileModerateExplosive = 9,

    GravityLanceWeak = 10,                  //Pirate Lancer
    GravityLanceStrong = 11,

    InterceptorBay = 12,
    LaserRing = 13,
    InterceptorMissile = 14,
    SniperBullet = 15,

    TripleSniperBullet = 16,
    BurstShot = 17,                         //Fires three bullets with slight delays
    SineShot = 18,
    DisruptorShot = 19,
    Multigun = 20,

    TripleBulletStrong = 21,
    TetraBulletStrong = 22,
    SingleBulletInterceptor = 23,
    ExplosiveBulletInterceptor = 24,
    TripleBulletInterceptor = 25,

    ExplosiveMultigun = 26,
    TripleMultigun = 27,
    Stickybomb = 28,
    HomingMissileWeakMulti = 29,
    HomingMissileStrongMulti = 30,

    MassDriver = 31,
    IonCannon = 32,
    CenterOfSineShot = 33,

    FastEnergyBolt = 34,
    BurstShotLarge = 35,
    SkylaxianMultigun = 36,

    BountyHunterGun = 37,
    BugZapper = 38,
    Pigsticker = 39,
    RemoteShield = 40,
    DivertPowerToTheShields = 41,

    OperationKamichi = 42,
    CloakingDevice = 43,
    CloakingField = 44,
    OrbitalBomb = 45,
    DeployOrbitalBomber = 46,
   
    MercenaryHotline = 47,
    OperationRaptor = 48,
    OperationWolf = 49,
    Gigacannon = 50,
    AntiSwarmLasers = 51,
   
    GravityMissile = 52,
    Nuke = 53,
    Stunner = 54,
    EjectGarbage = 55,

    DeploymentJammer = 56,

    TransferPower = 57,
    EmergencyShieldRepairs = 58,
    Afterburner = 59,
    TransferShielding = 60,

    ShortwaveVirus = 61,
    SignalJammer = 62,

    DisableGravitySystems = 63,

    OperationSharpshooter = 64,
    SelfDestructBomb_ZeroInterceptor = 65,
    OperationZero = 66,
    PlayerDirected_GravityLance = 67,
    SniperCannon = 68,
    GravityLanceTurretWeapon = 69,
    TaserTurretWeapon = 70,
    AOETurretWeapon = 71,
    MLRSTurretWeapon = 72,
    OnDeathExplosion = 73,
    CutterBay_Ranged = 74,
    MonitorBay_Ranged = 75,
    PredatorBay_Ranged = 76,
    ClaymoreBay_Ranged = 77,
    LaserPod_AntiSwarmLasers = 78,
    Scattershot_Burst = 79,
    MissileShield_InterceptorMissiles = 80,
    MegaLance_Beam = 81,

    /// <summary>
    /// SingleBulletWeak_Pirate is its own value, 82, apart from SingleBulletWeak at 1 despite the
    /// same note, so a comparison against one never matches the other.
    /// </summary>
    SingleBulletWeak_Pirate = 82,           //Pirate Interceptor
    PlayerDirected_Spreadshot = 83,
    PlayerDirected_Minigun = 84,
    Operation_Minigun_SecondaryShips = 85,  //Minigun on secondary ships
    Operation_Singleshot_SecondaryShips = 86,//Single shot on secondary ships
    PlayerDirected_ArmorPiercing = 87,
    PlayerDirected_EnergyBlaster = 88,
    Operation_GravityLance_SecondaryShips = 89,//Grav lance on secondary ships
    Operation_SineShot_SecondaryShips = 90, //Secondary sine shot
    Operation_CenterOfSineShot_SecondaryShips = 91,//Secondary center sine shot
    Operation_Sniper_SecondaryShips = 92,   //Secondary sniper shots
    PlayerDirected_MassDriver = 93,
    PlayerDirected_DisruptorShot = 94,

    SmugglerGravityLance = 95,
    SineTurretWeapon = 96,
    WallTurretWeapon = 97,
    ModelTWallWeapon = 98,
    HomingMissileVeryStrongAndFast = 99,
    WarlordGun = 100,
    TetraBulletMiddling = 101,

    VelociterSniperTurret = 102,
    SpyProbeSniperTurret = 103,

    StrangeLoopEnergy = 104,
    CrawlerX1 = 105,
    CrawlerX2 = 106,
    ReversePolarity = 107,
    ShieldTakedown = 108,
    ReprogramTurrets = 109,
    BurstRadiation = 110,
    MultipleLaunchRocketSystem = 111,
    CorruptFlagship = 112,
    PolarityCorruption = 113,
    ConflagrateLargeShip = 114,
    SabotageFiringPorts = 115,
    Demi = 116,
    ConsumeLasers = 117,
    TripleRange = 118,
    SiphonShields = 119,
    EnergyResistance = 120,
    SuppressResistance = 121,
    Teleportation = 122,
    ReinforceWeaponry = 123,
    SlowingField = 124,
    RegenerateAllyShields = 125,
    ProtectiveSheath = 126,
    AttractiveDistraction = 127,
    ElectrifyShields = 128,

    SelfRepair = 129,
    /// <summary>
    /// ShadowOps has no explicit number and becomes 130, one past SelfRepair; any member inserted
    /// between them would renumber it.
    /// </summary>
    ShadowOps,
    /// <summary>
    /// Length becomes 131, which equals the count of members before it, None included, because 0
    /// through 130 have no gaps; a loop from 0 to below Length visits each value once.
    /// </summary>
    Length
}
