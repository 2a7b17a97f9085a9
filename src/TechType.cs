/// <summary>
/// Lists every research technology, each pinned to an explicit int so members keep their numbers if
/// the declarations are reordered. Real entries run without gaps from 1 to 156 after None = 0,
/// which gives Length the implicit value 157, one past the highest tech, so it can size arrays
/// indexed by (int)TechType. The Mark II through Mark VII upgrades come in blocks of ten per tier:
/// five Hulls then five Weapons, with the suffixes in the same order. The BetrayalArmadaCapUpgrade
/// entries run from 1 to 12 on consecutive values.
/// </summary>
public enum TechType : int
{
    None = 0,

    SolettaArray = 1,
    WirelessCommunications = 2,
    GeneSplicing = 3,
    SaferNuclearPowerGeneration = 4, 
    AntiGravSuit = 5,
    PersonalJetPacks = 6,
    QuantumComputers = 7,
    LabgrownMeat = 8,
    NanoRepairBots = 9,
    DigitalSentience = 10,
    MoreCompactLivingQuarters = 11,
    FasterSateliteCommunications = 12,
    VirtualReality = 13,
    NanoTubes = 14,
    NuclearFusion = 15,
    AutomatedPersonalVehicles = 16,
    MindReading = 17,
    Psionics = 18,
    Teleportation = 19,
    Vibroblades = 20,
    LaserPistols = 21,
    PersonalShields = 22,
    BioMachinery = 23,
    AdvancedSubAtomicTheory = 24,
    GravitonTheory = 25,
    AdvancedGravitonics = 26,
    BasicSubAtomicTheory = 27,
    GravitonGun = 28,
    EcologicalEngineering = 29,
    TemporalMechanics = 30,
    IndustrialAutomation = 31,
    IndustrialNanoRobotics = 32,
    MatterCompression = 33,
    MatterTransmission = 34,
    Nanometallurgy = 35,
    MonopoleMagnets = 36,
    NanoMiniturization = 37,
    NonLinearMathematics = 38,
    OpticalComputers = 39,
    PhotonMechanics = 40,
    QuantumPower = 41,
    SuperstringTheory = 42,
    SyntheticFossilFuels = 43,
    GrandUnifiedTheory = 44,
    PassificationGas = 45,
    PlanetCoreCooling = 46,
    AntiMeteorSystem = 47,
    GluonComputers = 48,
    MesonComputers = 49,
    VaccineForMaggotPox = 50,
    VaccineForBlackBubbles = 51,
    VaccineForRedRash = 52,
    VaccineForPlumpingTubers = 53,
    VaccineForTeethworms = 54,
    VaccineFori42 = 55,
    VaccineForLxa = 56,
    VaccineForAdai4870 = 57,
    SolarShield = 58,
    SuperSplicing = 59,
    FleetConstructionNanoRobotics = 60,

    SpaceElevator = 61,
    TimeTravel = 62,
    GodMote = 63,

    PlanetaryIonCannon = 64,
    RegionalBlastShield = 65,
    BombShelter = 66,
   
    MarkIIHulls_SM = 67,
    MarkIIHulls_MED = 68,
    MarkIIHulls_LRG = 69,
    MarkIIHulls_GI = 70,
    MarkIIHulls_UNI = 71,
    MarkIIWeapons_SM = 72,
    MarkIIWeapons_MED = 73,
    MarkIIWeapons_LRG = 74,
    MarkIIWeapons_GI = 75,
    MarkIIWeapons_UNI = 76,
    
    MarkIIIHulls_SM = 77,
    MarkIIIHulls_MED = 78,
    MarkIIIHulls_LRG = 79,
    MarkIIIHulls_GI = 80,
    MarkIIIHulls_UNI = 81,
    MarkIIIWeapons_SM = 82,
    MarkIIIWeapons_MED = 83,
    MarkIIIWeapons_LRG = 84,
    MarkIIIWeapons_GI = 85,
    MarkIIIWeapons_UNI = 86,

    MarkIVHulls_SM = 87,
    MarkIVHulls_MED = 88,
    MarkIVHulls_LRG = 89,
    MarkIVHulls_GI = 90,
    MarkIVHulls_UNI = 91,
    MarkIVWeapons_SM = 92,
    MarkIVWeapons_MED = 93,
    MarkIVWeapons_LRG = 94,
    MarkIVWeapons_GI = 95,
    MarkIVWeapons_UNI = 96,
   
    MarkVHulls_SM = 97,
    MarkVHulls_MED = 98,
    MarkVHulls_LRG = 99,
    MarkVHulls_GI = 100,
    MarkVHulls_UNI = 101,
    MarkVWeapons_SM = 102,
    MarkVWeapons_MED = 103,
    MarkVWeapons_LRG = 104,
    MarkVWeapons_GI = 105,
    MarkVWeapons_UNI = 106,

    MarkVIHulls_SM = 107,
    MarkVIHulls_MED = 108,
    MarkVIHulls_LRG = 109,
    MarkVIHulls_GI = 110,
    MarkVIHulls_UNI = 111,
    MarkVIWeapons_SM = 112,
    MarkVIWeapons_MED = 113,
    MarkVIWeapons_LRG = 114,
    MarkVIWeapons_GI = 115,
    MarkVIWeapons_UNI = 116,

    MarkVIIHulls_SM = 117,
    MarkVIIHulls_MED = 118,
    MarkVIIHulls_LRG = 119,
    MarkVIIHulls_GI = 120,
    MarkVIIHulls_UNI = 121,
    MarkVIIWeapons_SM = 122,
    MarkVIIWeapons_MED = 123,
    MarkVIIWeapons_LRG = 124,
    MarkVIIWeapons_GI = 125,
    MarkVIIWeapons_UNI = 126,

    UndergroundTunnels = 127,
    LowDragCasings = 128,
    BombletSubmitions = 129,
    FragmentationSubmitions = 130,
    DelayedBurstSubmitions = 131,
    BunkerBusters = 132,
    Firebombs = 133,
    GroundShockBombs = 134,
    HighAltitudeAreaExplosives = 135,
    WarzoneGroundWeaponry = 136,

    ThickerCarapaces = 137,
    StrongerMandibles = 138,
    LongerTarsalClaws = 139,
    LargerPronotum = 140,
    SpinedPatella = 141,
    LongerFangs = 142,
    EnvenomatedChelicera = 143,
    TertiaryPedipalps = 144,

    BetrayalArmadaCapUpgrade1 = 145,
    BetrayalArmadaCapUpgrade2 = 146,
    BetrayalArmadaCapUpgrade3 = 147,
    BetrayalArmadaCapUpgrade4 = 148,
    BetrayalArmadaCapUpgrade5 = 149,
    BetrayalArmadaCapUpgrade6 = 150,
    BetrayalArmadaCapUpgrade7 = 151,
    BetrayalArmadaCapUpgrade8 = 152,
    BetrayalArmadaCapUpgrade9 = 153,
    BetrayalArmadaCapUpgrade10 = 154,
    BetrayalArmadaCapUpgrade11 = 155,
    BetrayalArmadaCapUpgrade12 = 156,

    Length,

    /// <summary>
    /// Named by the code for a tech this game does not have. It sits past Length, so it has no
    /// TechTypeData and no race ever researches it.
    /// </summary>
    Federation_1_Unlocker
}
