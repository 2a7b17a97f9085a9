/*
 * Builds and holds the static description of each ShipType, which other game code reads through
 * ShipTypeData.Lookup. Initialize runs once. It maps each ship scale to its explosion profiles and
 * fills the escort weapon list. It then constructs one entry per enum value from None up to, but
 * not including, Length, and sorts the entries into the goodie and random-drop lists. Each
 * constructor call runs its type's switch case, whose role helper writes defaults before the case
 * overrides them. Only after that does it load pilot modifiers, images and localized text, so
 * those steps see the final field values; ReloadText later re-runs only the text step on entries
 * already built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// This is where you put the hardcoded details for each ShipType: its role in combat, its stat
/// ranges, weapons and modifiers, seeding rules, capture and death effects, images and text.
/// Each entry starts from the defaults below, a role helper (squadron ship, flagship, station,
/// turret, powerup, meteor) fills the usual values for that role, and the switch then sets what
/// is particular to the type.
/// </summary>
public class ShipTypeData
{
    /// <summary>
    /// Indexed by (int)ShipType and sized to ShipType.Length. Every slot is null until Initialize
    /// runs, which fills each index from None up to Length, the None placeholder included.
    /// </summary>
    public static ShipTypeData[] Lookup = new ShipTypeData[(int)ShipType.Length];
    private static bool HasInitialized = false;

    #region Static lists (filled by Initialize)
    /// <summary>
    /// Initialize fills these two lists in enum order from the IsDefensiveGoodie and
    /// IsCivilianGoodie flags, which only SetAsDefensiveGoodie and SetAsCivilianGoodie set.
    /// </summary>
    public static readonly List<ShipTypeData> DefensiveGoodieTypes = new List<ShipTypeData>();
    public static readonly List<ShipTypeData> CivilianGoodieTypes = new List<ShipTypeData>();
    /// <summary>
    /// Squadron types a captured hangar may hand to the player: deployable, normal-group types
    /// that need no race and may be spawned by the usual means.
    /// </summary>
    public static readonly List<ShipTypeData> RandomDropsForPlayer = new List<ShipTypeData>();
    /// <summary>
    /// Weapons an escort granted by a modifier may carry in its first slot.
    /// </summary>
    public static readonly List<ShipSystemType> EscortReplacementCards = new List<ShipSystemType>();
    /// <summary>
    /// The explosion for each scale, from the ExplosionShip particle patterns.
    /// </summary>
    public static readonly ZenmevelEnumIndexedArray_ShipScale<List<NonSimEffectSpawningProfile>> OnDeathParticles = new ZenmevelEnumIndexedArray_ShipScale<List<NonSimEffectSpawningProfile>>( ShipScale.Length );
    #endregion

    /// <summary>
    /// Set once in the constructor. The default ImageName and every Language key built in SetText
    /// come from its enum name.
    /// </summary>
    public readonly ShipType Type;

    #region Text
    /// <summary>
    /// SetText overwrites Name and the two descriptions on every call. They stay empty for the None
    /// entry, which never reaches SetText.
    /// </summary>
    public string Name = "";
    public string DescriptionShort = "";
    public string DescriptionLong = "";
    public string SpecialNote = "";
    public string ShipNamePrefixAcronym = "";
    /// <summary>
    /// Named centerpieces take their side's race prefix instead of ShipNamePrefixAcronym.
    /// </summary>
    public bool UsesRaceBasedShipPrefix;
    /// <summary>
    /// The name shown in "destroy all" goals for the ships that must die; "" for surplus ships.
    /// </summary>
    public string IsConsideredMainEnemyShipForKillAllPurposes = "";
    #endregion

    #region Role and group
    public ShipScale Scale = ShipScale.Small;
    public ShipGroup ShipGroup = ShipGroup.Normal;
    /// <summary>
    /// Unknown unless SetAsFlagship copies the flagship's own group here: race and generic
    /// flagships get Normal, PirateFlagshipRaven gets Pirate.
    /// </summary>
    public ShipGroup IsCenterpieceForShipGroup = ShipGroup.Unknown;
    public RaceType RequiresRaceType = RaceType.None;
    public Expansion RelatedExpansion = Expansion.None;
    /// <summary>
    /// The tech this type stands for, which the player must hold for a drop zone of the type to
    /// take a delivery. None for every type in the table.
    /// </summary>
    public TechType TechRequired = TechType.None;
    public bool IsFlagshipType;
    public bool MayBeCenterpiece;
    public bool IsNonDeployable;
    public bool IsMinorFlagshipLikeThing;
    public bool IsSpecialCarrier;
    public bool IsOutpostCategory;
    public bool IsCivilianGoodie;
    public bool IsDefensiveGoodie;
    public bool IsPowerup;
    /// <summary>
    /// Set by SetAsPowerup and by the cases for the manufacturing and science outposts and the two
    /// mission labs; other stations leave it false.
    /// </summary>
    public bool IsCapturable;
    public bool DiesWhenClaimed;
    /// <summary>
    /// The constructor checks this to deny meteors engine exhaust, and FillPilotModifiers checks it
    /// to skip them; meteors carry no systems anyway.
    /// </summary>
    public bool IsMeteor;
    public bool IsRubble;
    public bool IsMineOrDispenser;
    public bool IsOrbitalBomber;
    public bool IsUnsuppressableStandardShip;
    /// <summary>
    /// True only for the _PlayerVersion types, through SetAsPlayerFlagship. It keeps them out of
    /// pilot modifiers, random drops and kill-all names, and makes LoadImages fetch a _Lightspeed
    /// image.
    /// </summary>
    public bool CanOnlyBePlayerShip;
    /// <summary>
    /// SetAsFlagship sets this for every race-bound flagship and SetAsPlayerFlagship clears it
    /// again; the bounty hunter case sets it by hand although that type has no race.
    /// </summary>
    public bool CanPlayerNeverHaveThis;
    /// <summary>
    /// Zero for every type but the SetAsTurret ones, which take the values 10 down to 3 given in
    /// their cases.
    /// </summary>
    public int TurretWithSeedingFrequency;
    #endregion

    #region Stats
    /// <summary>
    /// Each stat is a min/max range. SetSpeed writes the speed pair as 90% and 110% of a base,
    /// while SetAsPlayerFlagship and SetAsMeteor write it directly.
    /// </summary>
    public float MinSpeedMultiplier;
    public float MaxSpeedMultiplier;
    /// <summary>
    /// Hull defaults to exactly 1, and the helpers set ranges: 1 to 1.2 for squadron ships,
    /// centerpieces and powerups, 1.4 to 1.6 for stations, 0.8 to 1 for turrets and 1.5 to 2 for
    /// meteors.
    /// </summary>
    public float MinHullStrengthMultiplier = 1f;
    public float MaxHullStrengthMultiplier = 1f;
    /// <summary>
    /// Shields stay 0 unless a helper or case sets them. LoadImages requests a _Shield image only
    /// when MaxShieldStrengthMultiplier is above zero, so small and medium squadron ships, turrets,
    /// powerups, markers and meteors request none.
    /// </summary>
    public float MinShieldStrengthMultiplier;
    public float MaxShieldStrengthMultiplier;
    /// <summary>
    /// The default 2 survives only on the None entry, since every built case calls SetScale, which
    /// sets 4 for Small down to 0.6 for scales past Giant.
    /// </summary>
    public float MaxAngularVelocityRadiansPerSecond = 2f;
    /// <summary>
    /// A constant spin in radians per second, for tumbling objects; 0 for ships that steer.
    /// </summary>
    public float RotationSpeed;
    /// <summary>
    /// Non-zero only for Interceptor and PirateInterceptor, which set 0.2.
    /// </summary>
    public float DeflectionAtSpeedFactor;
    /// <summary>
    /// SetAsCenterpiece sets these three to 1500, 3000 and 2.5 when its speed is positive.
    /// SetAsPlayerFlagship zeroes only the factor.
    /// </summary>
    public float SpeedBoostByDistanceFactor;
    public float SpeedBoostByDistanceFactorFloor;
    public float SpeedBoostByDistanceFactorMax;
    /// <summary>
    /// Set to 2 only by the two wandering sentinel cases; every other type keeps 1.
    /// </summary>
    public float SpeedMultiplierWhenNotInWandererMode = 1f;
    /// <summary>
    /// SetAsSquadronShip gives Small ships 1.5 and leaves larger ones at 0. SpyProbe and TroopShip
    /// reset it to 0 after the helper has run.
    /// </summary>
    public float StrafingTime;
    /// <summary>
    /// All three radii come from SetScale: shot/positioning/mouse are 24/40/32 for Small and
    /// 110/170/140 for Giant. SetAsStation doubles the positioning radius for its start distance.
    /// </summary>
    public int CollisionRadiusShot;
    public int CollisionRadiusPositioning;
    public int CollisionRadiusMouse;
    #endregion

    #region Weapons, squadrons and modifiers
    /// <summary>
    /// SetSystems replaces this list, while SetModifiers appends to InherentModifiers, so a case
    /// can add modifiers after its role helper without losing any. Order matters here, because
    /// FillPilotModifiers keys the Evuck and Peltian pilots off element 0.
    /// </summary>
    public readonly List<ShipSystemType> InherentSystems = new List<ShipSystemType>();
    public readonly List<ShipModifierType> InherentModifiers = new List<ShipModifierType>();
    /// <summary>
    /// FillPilotModifiers writes every pilot except PilotType.None. Types it returns early for keep
    /// the array's default values.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PilotType<PilotModifierType> PilotModifierByPilotType = new ZenmevelEnumIndexedArray_PilotType<PilotModifierType>( PilotType.Length );
    /// <summary>
    /// SetAsSquadronShip sets the squadron size by scale: 5 Small, 3 Medium, 2 Large, 1 otherwise.
    /// Every other role keeps 0, which also keeps those types out of RandomDropsForPlayer.
    /// </summary>
    public int BaseShipsPerSquadron;
    /// <summary>
    /// SetAsSquadronShip sets the tanks by scale: 1 Small, 2 Medium, 3 Large, 4 otherwise.
    /// </summary>
    public int DeployTanks;
    /// <summary>
    /// Zero unless set. Centerpieces start at 4, outposts at 3 and markers at 4; the carriers set
    /// 6, Freighter 2 and SecurityStation 3, and the Obscura helper forces 0.
    /// </summary>
    public float DeploySpeedMultiplier;
    public bool InstantlyDeploysSquadrons;
    public readonly List<List<ZenmevelPoint>> DirectFireOffsets = new List<List<ZenmevelPoint>>();
    public readonly List<List<ZenmevelPoint>> DroneBayOffsets = new List<List<ZenmevelPoint>>();
    public readonly List<List<ZenmevelPoint>> ShootableOffsets = new List<List<ZenmevelPoint>>();
    #endregion

    #region Player flagship abilities
    /// <summary>
    /// None for any type that never reaches SetPlayerAbilities. GetAbilitiesString decides on an
    /// empty result from StartingAbility1 alone.
    /// </summary>
    public ShipSystemType StartingAbility1 = ShipSystemType.None;
    public ShipSystemType StartingAbility2 = ShipSystemType.None;
    public ShipSystemType StartingAbility3 = ShipSystemType.None;
    /// <summary>
    /// GetAbilitiesString turns the six slot kinds into Language keys made of
    /// PlayerFlagshipAbilityType_ and the enum name.
    /// </summary>
    public PlayerFlagshipAbilityType AbilityType4 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType5 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType6 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType7 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType8 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType9 = PlayerFlagshipAbilityType.None;
    #endregion

    #region Behavior
    /// <summary>
    /// SetAsStation and SetAsPowerup set Stationary. Cases that move replace it afterwards:
    /// Golem_NonPowerup gets PerimeterGuard, and both sentinels get Wanderer.
    /// </summary>
    public FlockBehaviorType StartingBehavior = FlockBehaviorType.None;
    /// <summary>
    /// SpyProbe is the only type that clears this, pairing it with a Wanderer start.
    /// </summary>
    public bool CanFireInWandererMode = true;
    public bool DoNotAutotargetIfWanderer;
    public bool NobodyEverAutoTargets;
    /// <summary>
    /// Set by SetAsMarker and by the InvincibleFreighter and InvincibleMilitaryOutpost cases.
    /// </summary>
    public bool ImmuneToAllDamage;
    public bool NeverStopsShots;
    /// <summary>
    /// Set for meteors and for KamichiInterceptor.
    /// </summary>
    public bool RamsOtherShips;
    /// <summary>
    /// SetAsTurret turns this on, but the three satellite cases turn it off again and spin at a
    /// constant RotationSpeed; SetAsStation turns it off.
    /// </summary>
    public bool RotatesToFaceFiringDirection;
    public bool UsesAttackTargetOffset;
    public bool IsCoward;
    public bool IsImmuneToCowardlyFlightModeTriggering;
    /// <summary>
    /// Only SmugglerFreighter sets this.
    /// </summary>
    public bool ShouldAlwaysFleePlayer;
    public bool OnlyBuddyPlayerShip;
    public int MaxBuddySeekingRange;
    /// <summary>
    /// Set by SetAsTurret, SetAsMeteor and SetAsMarker.
    /// </summary>
    public bool IsSkippedForFlockProximityChecks;
    public bool HitsTriggerPanicChecksOnTargetAndNearbyAllies;
    public bool DoesNonPlayerStyleMoveToLightspeedAfterCombat;
    public readonly List<ScenarioType> DoesNonPlayerStyleMoveToLightspeedWhenAlertedInThisScenario = new List<ScenarioType>();
    #endregion

    #region Seeding
    /// <summary>
    /// True by default. Powerups, meteors, markers, SmugglerFreighter and the SpyProbe, TroopShip
    /// and OrbitalBomber cases turn it off, and Initialize requires it for RandomDropsForPlayer.
    /// </summary>
    public bool CanBeSpawnedViaUsualMeans = true;
    public bool CanNeverBeChosenForRandomSpawns;
    /// <summary>
    /// Set only by the bounty hunter and warlord cases.
    /// </summary>
    public bool NeverSeedsRandomly;
    public int MinYearCanAppear = 0;
    public int MaxYearCanAppear = 1000000;
    /// <summary>
    /// Zero except for RadialScanner and ZeroGravHospital, which set 1.
    /// </summary>
    public int AllowedSeedingAmount;
    public readonly List<CombatLocationType> AllowedSeedingLocations = new List<CombatLocationType>();
    public readonly List<RaceType> AllowedSeedingRaces = new List<RaceType>();
    /// <summary>
    /// Both scenario lists start empty and are filled per case: ZeroGravHospital adds
    /// FirstEncounter to the allowed list, and RadialScanner and SecurityStation add it to the
    /// forbidden one.
    /// </summary>
    public readonly List<ScenarioType> AllowedSeedingScenarios = new List<ScenarioType>();
    public readonly List<ScenarioType> ForbiddenSeedingScenarios = new List<ScenarioType>();
    /// <summary>
    /// Only MilitaryOrbitalBarracks sets a population requirement and only
    /// PersonnelPodStorageHangar a stockpile requirement, each with quantity 1. Each of them takes
    /// from that same pool when it dies, 2 soldiers or 2 transports.
    /// </summary>
    public ProfessionType AllowedSeedingPopulationRequirement_Type = ProfessionType.None;
    public int AllowedSeedingPopulationRequirement_Quantity;
    public StockpileItemType AllowedSeedingStockpileRequirement_Type = StockpileItemType.None;
    public float AllowedSeedingStockpileRequirement_Quantity;
    /// <summary>
    /// The helpers set these distances: outposts keep all players 2500 away, flagships keep enemy
    /// players 2500 away and turrets 1500, and stations keep all other ships at twice their
    /// positioning radius. SetAsPlayerFlagship resets the enemy-player distance to 0.
    /// </summary>
    public int AllPlayersMustStartAtLeastThisFarFromHere;
    public int EnemyPlayersMustStartAtLeastThisFarFromHere;
    public int AllOtherShipsMustStartAtLeastThisFarFromHere;
    /// <summary>
    /// Set only by SetAsPowerup, to 600 and 300.
    /// </summary>
    public int RequiredDistanceFromOtherShips;
    public int RequiredDistanceFromDebris;
    #endregion

    #region Capture and death
    /// <summary>
    /// SetAsPowerup copies this from its OnCapture argument. Buddy also makes OnlyBuddyPlayerShip
    /// true, and the claim-once facilities that set DiesWhenClaimed pass None.
    /// </summary>
    public FlockBehaviorType OnCaptureSwitchesToBehavior = FlockBehaviorType.None;
    /// <summary>
    /// Each type sets its own capture payload: EMPFacility 3 EMP turns, StealthShipyard 3 cloak
    /// turns, ShadowResearchFacility 5 cloak turns, HydralShipStorageHangar 3 ships.
    /// </summary>
    public int OnCaptureEMPTurns;
    public int OnCaptureAddsXShadowCloakTurns;
    public int OnCaptureGrantsShips;
    /// <summary>
    /// The squadron, centerpiece and station helpers turn this on; InvincibleFreighter and
    /// SetAsObscura turn it off again.
    /// </summary>
    public bool LetsOffEscapePods;
    public bool HasStandardWarInfluences;
    public bool HasStandardFedBetrayalInfluences;
    /// <summary>
    /// SetScale picks the wreckage by size: none for Small and Medium, Small for Large, Medium for
    /// Giant and Large past Giant. SetAsMarker then resets it to None.
    /// </summary>
    public SpaceJunkSize SpaceJunkSizeOnDeath = SpaceJunkSize.None;
    /// <summary>
    /// 2 for centerpieces and outposts, 1 for the other stations, 0 for everything else.
    /// </summary>
    public int SpaceJunkBuildupOnDeath;
    /// <summary>
    /// Every case that sets an RCI effect uses a negative magnitude, -5 or -10.
    /// </summary>
    public RCIBarType OnDeath_RCIType = RCIBarType.None;
    public float OnDeath_RCIMagnitude;
    public ProfessionType OnDeath_KillsPopulationType = ProfessionType.None;
    public int OnDeath_KillsPopulationQuantity;
    public StockpileItemType OnDeath_RemovesStockpileType = StockpileItemType.None;
    public int OnDeath_RemovesStockpileAmount;
    /// <summary>
    /// Durations are in the same units MetagameModifier.Create takes; 20 make one month.
    /// </summary>
    public MetagameModifierType OnDeath_NodeModifierType = MetagameModifierType.None;
    /// <summary>
    /// Every case that sets a node or race modifier uses 240, which at 20 per month is 12 months.
    /// </summary>
    public int OnDeath_NodeModifierDuration;
    public MetagameModifierType OnDeath_RaceModifierType = MetagameModifierType.None;
    public int OnDeath_RaceModifierDuration;
    /// <summary>
    /// Both goodie helpers set DestroyedOurSpaceInstallations with magnitude 2.
    /// </summary>
    public InfluenceFactorType OnDeath_InfluenceType = InfluenceFactorType.None;
    public int OnDeath_InfluenceMagnitude;
    #endregion

    #region Rendering
    /// <summary>
    /// When set, LoadImages returns before loading anything, so all images and animators stay null,
    /// and SetText skips the prefix acronym. Only InvisibleSpot sets it.
    /// </summary>
    public bool NeverRenders;
    /// <summary>
    /// Set by SetAsPowerup, SetAsObscura, SetAsMeteor and SetAsMarker.
    /// </summary>
    public bool NeverHueShifts;
    /// <summary>
    /// Only DropZone sets this.
    /// </summary>
    public bool DrawsBelowShips;
    /// <summary>
    /// LoadImages sets this when it finds a _LitOverlay animation, which it then uses in place of
    /// _Lit.
    /// </summary>
    public bool TreatLitAnimatorAsTransparentOverlay;
    /// <summary>
    /// A null image means the file was optional and absent or the type never renders, so
    /// PreloadAllImages checks each one before use.
    /// </summary>
    public GameImage UnlitImage;
    public GameImage ShieldImage;
    public GameImage ShadowImage;
    public GameImage InactiveImage;
    public GameImage LightspeedImage;
    public GameImage ModeImage;
    public GameImage SpinningUnderlayImage;
    public OtherAnimator LitAnimatorToCopy;
    public OtherAnimator DamageMask;
    /// <summary>
    /// The constructor fills this with the FighterExhaust per-frame profiles for types that can
    /// move and are not meteors. It stays null otherwise, or when that pattern has no data.
    /// </summary>
    public List<NonSimEffectSpawningProfile> OnMovementNonSimEffectSpawningProfiles;
    #endregion

    /// <summary>
    /// The file name under Images/Ships; the player versions share the art of the race ships.
    /// </summary>
    private string ImageName;
    /// <summary>
    /// The default 64 matters only for None. SetScale sets 64, 128, 256 or 512, and every image and
    /// animator of the type is requested at this size.
    /// </summary>
    private int ImageSize = 64;
    /// <summary>
    /// SetText turns this into IsConsideredMainEnemyShipForKillAllPurposes. SetAsCenterpiece and
    /// SetAsOutpost set it, the mission station cases set it by hand, and the Freighter and
    /// InvincibleMilitaryOutpost cases clear it.
    /// </summary>
    private bool IsMainEnemyShip;
    /// <summary>
    /// Set once the constructor reaches the text step. ReloadText uses it to skip the None
    /// placeholder.
    /// </summary>
    private bool HasText;

    /// <summary>
    /// Use Initialize() to fill the Lookup rather than calling the constructor manually.
    /// ShipSystemTypeData, PilotModifierTypeData, ParticlePatternData and Language.Current must be
    /// ready first.
    /// </summary>
    public ShipTypeData( ShipType Type )
    {
        this.Type = Type;
        // Defaults to the enum name, and cases that share art overwrite it. For example,
        // InvincibleFreighter uses Freighter, and SetAsPlayerFlagship strips the _PlayerVersion
        // suffix.
        this.ImageName = Type.ToString();
        // Cleared only for the two placeholder values, which then skip exhaust, pilot modifiers,
        // images and text.
        bool doTextProcessing = true;
        // Each case calls at most one SetAs helper first and writes its own values afterwards,
        // because the helpers set many fields and would overwrite anything written before them.
        switch ( Type )
        {
            case ShipType.None:
            case ShipType.Length:
                doTextProcessing = false;
                break; //nothing here, but they exist in the enum

            #region Squadron ships
            // The squadron helper gave this Small ship 1.5 strafing time, so the case zeroes it
            // afterwards; it starts as a Wanderer that does not fire.
            case ShipType.SpyProbe:
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 18f, ShipSystemType.SpyProbeSniperTurret );
                SetModifiers( ShipModifierType.ObstacleAvoidance );
                this.CanBeSpawnedViaUsualMeans = false;
                this.StrafingTime = 0f;
                this.StartingBehavior = FlockBehaviorType.Wanderer;
                this.CanFireInWandererMode = false;
                break;
            case ShipType.Interceptor:
                // Its first weapon, SingleBulletInterceptor, later gives it the
                // EvuckTripleBulletInterceptor and PeltianExplosiveBulletInterceptor pilot
                // modifiers. Speed 17 rolls between 15.3 and 18.7.
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 17f, ShipSystemType.SingleBulletInterceptor );
                SetModifiers( ShipModifierType.ObstacleAvoidance );
                this.DeflectionAtSpeedFactor = 0.2f;
                break;
            case ShipType.Cutter:
                // SingleBulletWeak comes first, so FillPilotModifiers gives EvuckTripleBulletWeak
                // and PeltianExplosiveBulletWeak; HomingMissileWeak as the second weapon is never
                // looked at.
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 15f, ShipSystemType.SingleBulletWeak, ShipSystemType.HomingMissileWeak );
                break;
            case ShipType.Monitor:
                // Medium squadron: 3 ships and 2 tanks. Its Multigun yields EvuckTripleMultigun
                // and PeltianExplosiveMultigun.
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 11f, ShipSystemType.Multigun );
                SetModifiers( ShipModifierType.ArmoredHull );
                break;
            case ShipType.Predator:
                // SniperBullet matches the Evuck switch but not the Peltian one, so the Peltian
                // pilot gets None for this type.
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 12f, ShipSystemType.SniperBullet );
                SetModifiers( ShipModifierType.EnergyAbsorbers );
                break;
            case ShipType.Claymore:
                // The one Large squadron ship in the table, so it gets the 0.02 to 0.03 shield
                // range, 2 ships per squadron, 3 tanks and a _Shield image.
                SetAsSquadronShip( ShipScale.Large, ShipGroup.Normal, 9f, ShipSystemType.TetraBulletMiddling, ShipSystemType.HomingMissileModerateExplosive );
                SetModifiers( ShipModifierType.BlastSheath );
                break;
            case ShipType.TroopShip:
                // No systems, so FillPilotModifiers returns at once and its pilot modifiers keep
                // their defaults.
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 14f );
                this.CanBeSpawnedViaUsualMeans = false;
                this.StrafingTime = 0f;
                this.IsUnsuppressableStandardShip = true;
                this.IsImmuneToCowardlyFlightModeTriggering = true;
                break;
            case ShipType.PirateInterceptor:
                // SingleBulletWeak_Pirate matches neither the Evuck nor the Peltian switch, and
                // the Pirate group keeps it out of RandomDropsForPlayer.
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Pirate, 17f, ShipSystemType.SingleBulletWeak_Pirate, ShipSystemType.HomingMissileWeak );
                this.DeflectionAtSpeedFactor = 0.2f;
                break;
            case ShipType.PirateCutter:
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Pirate, 15f, ShipSystemType.TripleBulletWeak );
                break;
            case ShipType.PirateLancer:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Pirate, 12f, ShipSystemType.GravityLanceWeak );
                break;
            case ShipType.PirateSniper:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Pirate, 12f, ShipSystemType.ExplosiveBulletWeak );
                SetModifiers( ShipModifierType.RangeBonus50 );
                break;
            case ShipType.PirateMonitor:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Pirate, 10f, ShipSystemType.TetraBulletWeak );
                SetModifiers( ShipModifierType.ArmoredHull );
                break;
            case ShipType.OrbitalBomber:
                // Speed 9 rolls between 8.1 and 9.9. It is excluded from both usual and random
                // spawning.
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 9f, ShipSystemType.OrbitalBomb );
                this.IsOrbitalBomber = true;
                this.CanBeSpawnedViaUsualMeans = false;
                this.CanNeverBeChosenForRandomSpawns = true;
                break;
            // Drones the player's flagship launches through its operation systems.
            case ShipType.KamichiInterceptor:
                // Speed 19 rolls between 17.1 and 20.9. It rams other ships as well as shooting.
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 19f, ShipSystemType.ExplosiveBulletInterceptor );
                this.CanNeverBeChosenForRandomSpawns = true;
                this.RamsOtherShips = true;
                break;
            case ShipType.ZeroInterceptor:
                SetAsSquadronShip( ShipScale.Small, ShipGroup.Normal, 18f, ShipSystemType.SingleBulletInterceptor, ShipSystemType.SelfDestructBomb_ZeroInterceptor );
                this.CanNeverBeChosenForRandomSpawns = true;
                break;
            case ShipType.RaptorLancer:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 13f, ShipSystemType.GravityLanceWeak );
                this.CanNeverBeChosenForRandomSpawns = true;
                break;
            case ShipType.WolfPredator:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 13f, ShipSystemType.BurstShot );
                this.CanNeverBeChosenForRandomSpawns = true;
                break;
            case ShipType.Sharpshooter:
                SetAsSquadronShip( ShipScale.Medium, ShipGroup.Normal, 12f, ShipSystemType.TripleSniperBullet );
                this.CanNeverBeChosenForRandomSpawns = true;
                break;
            #endregion

            #region Flagships
            case ShipType.PirateFlagshipRaven:
                // The Pirate group makes it the pirate centerpiece and drops the race prefix, so
                // SetText loads its acronym key. RaceType.None leaves CanPlayerNeverHaveThis
                // false.
                SetAsFlagship( ShipScale.Giant, ShipGroup.Pirate, RaceType.None, 5f, ShipSystemType.TetraBulletWeak, ShipSystemType.HomingMissileWeakMulti, ShipSystemType.GravityLanceWeak );
                break;
            case ShipType.ThoraxianExterminator:
                // Speed 5 rolls between 4.5 and 5.5, with the centerpiece distance boost. As a
                // flagship it gets AcutianFlagshipSpeed, and BurstShotLarge matches no
                // weapon-swapping pilot.
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Thoraxian, 5f, ShipSystemType.BurstShotLarge, ShipSystemType.HomingMissileStrongMulti );
                SetModifiers( ShipModifierType.BlastSheath );
                this.HitsTriggerPanicChecksOnTargetAndNearbyAllies = true;
                break;
            case ShipType.AcutianExecutor:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Acutian, 6f, ShipSystemType.MassDriver, ShipSystemType.TetraBulletStrong );
                SetModifiers( ShipModifierType.EnergyAbsorbers );
                break;
            case ShipType.PeltianSolarFortress:
                // Unique scale falls to SetScale's default: radii 150/220/180, a 512 image,
                // turning 0.6 and Large wreckage.
                SetAsFlagship( ShipScale.Unique, ShipGroup.Normal, RaceType.Peltian, 3.5f, ShipSystemType.LaserRing, ShipSystemType.IonCannon );
                SetModifiers( ShipModifierType.LaserRefractive );
                break;
            case ShipType.SkylaxianBattleCarrier:
                // DeploySpeedMultiplier 6 replaces the 4 that SetAsCenterpiece set.
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Skylaxian, 5f, ShipSystemType.SkylaxianMultigun, ShipSystemType.InterceptorBay );
                SetModifiers( ShipModifierType.GravityRepulsor );
                this.IsSpecialCarrier = true;
                this.DeploySpeedMultiplier = 6f;
                break;
            case ShipType.BurlustLongship:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Burlust, 5.5f, ShipSystemType.ExplosiveMultigun, ShipSystemType.GravityLanceStrong );
                SetModifiers( ShipModifierType.DodgesPiercing );
                break;
            case ShipType.BoarineTusker:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Boarine, 4.5f, ShipSystemType.TripleBulletStrong, ShipSystemType.HomingMissileModerate );
                SetModifiers( ShipModifierType.ArmoredHull );
                break;
            case ShipType.EvuckHerald:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Evuck, 5f, ShipSystemType.DisruptorShot, ShipSystemType.SineShot, ShipSystemType.CenterOfSineShot );
                SetModifiers( ShipModifierType.MissileJamming );
                break;
            case ShipType.AndorSuppressor:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.Andor, 5f, ShipSystemType.FastEnergyBolt, ShipSystemType.BugZapper );
                SetModifiers( ShipModifierType.MissileJamming );
                break;
            // Only seeded by their own scenarios (assassins, the warlord duel), never at random.
            case ShipType.FlagshipBountyHunterColossus:
                // RaceType.None leaves CanPlayerNeverHaveThis false in SetAsFlagship, so the case
                // sets it by hand.
                SetAsFlagship( ShipScale.Unique, ShipGroup.Normal, RaceType.None, 4.5f, ShipSystemType.BountyHunterGun, ShipSystemType.HomingMissileVeryStrongAndFast );
                SetModifiers( ShipModifierType.ArmoredHull, ShipModifierType.MissileJamming );
                this.NeverSeedsRandomly = true;
                this.CanPlayerNeverHaveThis = true;
                break;
            case ShipType.BurlustLongshipWarlord:
                SetAsFlagship( ShipScale.Unique, ShipGroup.Normal, RaceType.Burlust, 5f, ShipSystemType.WarlordGun, ShipSystemType.ExplosiveMultigun );
                SetModifiers( ShipModifierType.DodgesPiercing );
                this.NeverSeedsRandomly = true;
                this.HitsTriggerPanicChecksOnTargetAndNearbyAllies = true;
                break;

            // The generic flagships any race may field. FlagshipModelX is also the player's
            // flagship when the player's race has no _PlayerVersion, so it carries abilities too.
            case ShipType.FlagshipModelX:
                // Unlike the _PlayerVersion types, it keeps a rolled speed of 3.6 to 4.4 and the
                // distance boost. Its abilities make GetAbilitiesString non-empty.
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.None, 4f, ShipSystemType.TripleBulletStrong, ShipSystemType.HomingMissileModerate );
                SetPlayerAbilities( ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_GravityLance,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.FlagshipModelX2:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.None, 4f, ShipSystemType.TetraBulletStrong, ShipSystemType.HomingMissileVeryStrong );
                SetPlayerAbilities( ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_GravityLance,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.FlagshipModelT:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.None, 3.5f, ShipSystemType.ModelTWallWeapon, ShipSystemType.TetraBulletMiddling );
                SetPlayerAbilities( ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_MassDriver,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.FlagshipVelociter:
                // The one generic flagship whose first three ability slots are all Offensive.
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.None, 5f, ShipSystemType.VelociterSniperTurret, ShipSystemType.SingleBulletInterceptor );
                SetPlayerAbilities( ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_ArmorPiercing, ShipSystemType.PlayerDirected_EnergyBlaster,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.FlagshipVelociterB:
                SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, RaceType.None, 5f, ShipSystemType.VelociterSniperTurret, ShipSystemType.FastEnergyBolt );
                SetPlayerAbilities( ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_ArmorPiercing, ShipSystemType.PlayerDirected_DisruptorShot,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            #endregion

            #region Player flagships
            case ShipType.ThoraxianExterminator_PlayerVersion:
                // The speed is exactly 3.4. The panic-check flag is repeated here because
                // SetAsPlayerFlagship does not copy it from the race version.
                SetAsPlayerFlagship( RaceType.Thoraxian, 3.4f, ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_EnergyBlaster,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                this.HitsTriggerPanicChecksOnTargetAndNearbyAllies = true;
                break;
            case ShipType.AcutianExecutor_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Acutian, 3.8f, ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_MassDriver, ShipSystemType.PlayerDirected_ArmorPiercing,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.PeltianSolarFortress_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Peltian, 2.8f, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_EnergyBlaster, ShipSystemType.PlayerDirected_GravityLance,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            // The carrier flags are set again here, since SetAsPlayerFlagship takes nothing from
            // the race flagship except through its arguments.
            case ShipType.SkylaxianBattleCarrier_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Skylaxian, 3.2f, ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_GravityLance, ShipSystemType.PlayerDirected_DisruptorShot,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                this.IsSpecialCarrier = true;
                this.DeploySpeedMultiplier = 6f;
                break;
            case ShipType.BurlustLongship_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Burlust, 3.4f, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_MassDriver, ShipSystemType.PlayerDirected_ArmorPiercing,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.BoarineTusker_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Boarine, 3f, ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_ArmorPiercing,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.EvuckHerald_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Evuck, 3.2f, ShipSystemType.PlayerDirected_Minigun, ShipSystemType.PlayerDirected_DisruptorShot, ShipSystemType.PlayerDirected_EnergyBlaster,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            case ShipType.AndorSuppressor_PlayerVersion:
                SetAsPlayerFlagship( RaceType.Andor, 3.2f, ShipSystemType.PlayerDirected_Spreadshot, ShipSystemType.PlayerDirected_GravityLance, ShipSystemType.PlayerDirected_EnergyBlaster,
                    PlayerFlagshipAbilityType.Offensive, PlayerFlagshipAbilityType.Operations, PlayerFlagshipAbilityType.Operations,
                    PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty, PlayerFlagshipAbilityType.Specialty );
                break;
            #endregion

            #region Civilian ships
            case ShipType.Freighter:
            case ShipType.InvincibleFreighter:
                // Freighter and InvincibleFreighter share this case. The lines below override the
                // centerpiece defaults: deploy speed 4 becomes 2, shields 0.08 to 0.1 become 0.02
                // to 0.03, and clearing IsMainEnemyShip gives them no kill-all name.
                SetAsCenterpiece( ShipScale.Large, 6f );
                this.IsMainEnemyShip = false;
                this.DeploySpeedMultiplier = 2f;
                this.MinShieldStrengthMultiplier = 0.02f;
                this.MaxShieldStrengthMultiplier = 0.03f;
                this.IsCoward = true;
                this.StartingBehavior = FlockBehaviorType.StoogeAround;
                this.DoesNonPlayerStyleMoveToLightspeedAfterCombat = true;
                // InvincibleFreighter reuses Freighter's art, so LoadImages looks for
                // Ships/Freighter. It turns off the escape pods that SetAsCenterpiece turned on.
                if ( Type == ShipType.InvincibleFreighter )
                {
                    this.ImageName = ShipType.Freighter.ToString();
                    this.ImmuneToAllDamage = true;
                    this.NobodyEverAutoTargets = true;
                    this.LetsOffEscapePods = false;
                }
                break;
            case ShipType.SmugglerFreighter:
                // Built from the low-level setters without a role helper, so flags such as
                // IsNonDeployable and escape pods are set by hand, and it is never a centerpiece.
                // Speed 10 rolls between 9 and 11.
                SetScale( ShipScale.Medium );
                SetSpeed( 10f );
                SetSystems( ShipSystemType.SmugglerGravityLance );
                this.ShipGroup = ShipGroup.Pirate;
                this.IsNonDeployable = true;
                this.CanBeSpawnedViaUsualMeans = false;
                this.MinHullStrengthMultiplier = 1f;
                this.MaxHullStrengthMultiplier = 1.2f;
                this.IsCoward = true;
                this.ShouldAlwaysFleePlayer = true;
                this.DoesNonPlayerStyleMoveToLightspeedAfterCombat = true;
                this.LetsOffEscapePods = true;
                this.HasStandardWarInfluences = true;
                break;
            #endregion

            #region Markers
            // The invisible spawner launches its squadrons at the start and can never be hit.
            case ShipType.InvisibleSpot:
                // NeverRenders makes LoadImages return before loading anything for this type.
                SetAsMarker( ShipScale.Medium );
                this.NeverRenders = true;
                this.DeploySpeedMultiplier = 4f;
                this.InstantlyDeploysSquadrons = true;
                break;
            case ShipType.DropZone:
                SetAsMarker( ShipScale.Large );
                this.DrawsBelowShips = true;
                // Used as an armada's special centerpiece too; being immune, it must launch any
                // squadrons at once so they can be fought.
                this.DeploySpeedMultiplier = 4f;
                this.InstantlyDeploysSquadrons = true;
                break;
            #endregion

            #region Outposts
            case ShipType.ManufacturingOutpost:
            case ShipType.ScienceOutpost:
                // No weapons, so FillPilotModifiers skips these. The outpost helper makes them
                // centerpiece-capable, main enemies, and keeps all players 2500 away.
                SetAsOutpost( ShipScale.Giant );
                this.IsCapturable = true;
                break;
            case ShipType.MilitaryOutpost:
                SetAsOutpost( ShipScale.Giant, ShipSystemType.SniperCannon, ShipSystemType.HomingMissileModerate, ShipSystemType.TetraBulletStrong );
                break;
            case ShipType.InvincibleMilitaryOutpost:
                // Shares MilitaryOutpost's art but carries only two of its three weapons, and is
                // not counted as a main enemy.
                SetAsOutpost( ShipScale.Giant, ShipSystemType.SniperCannon, ShipSystemType.HomingMissileModerate );
                this.ImageName = ShipType.MilitaryOutpost.ToString();
                this.ImmuneToAllDamage = true;
                this.NobodyEverAutoTargets = true;
                this.IsMainEnemyShip = false;
                break;
            case ShipType.PirateBase:
                // SetAsStation turned the race prefix on; turning it off here makes SetText load a
                // ShipNamePrefixAcronym key, since outposts may be centerpieces.
                SetAsOutpost( ShipScale.Giant, ShipSystemType.TetraBulletWeak, ShipSystemType.HomingMissileWeakMulti );
                this.ShipGroup = ShipGroup.Pirate;
                this.UsesRaceBasedShipPrefix = false;
                break;
            #endregion

            #region Mission stations
            case ShipType.HydralTechnologyLab:
            case ShipType.OrbitalScienceLab:
                // SetAsStation leaves IsMainEnemyShip false, so the mission station cases set it
                // to get a kill-all name.
                SetAsStation( ShipScale.Giant );
                this.IsCapturable = true;
                this.IsMainEnemyShip = true;
                break;
            case ShipType.DetentionFacility:
                SetAsStation( ShipScale.Giant, ShipSystemType.TetraBulletMiddling );
                this.IsMainEnemyShip = true;
                break;
            case ShipType.AFAOrbitalBarracks:
                SetAsStation( ShipScale.Giant, ShipSystemType.TripleBulletStrong );
                this.IsMainEnemyShip = true;
                this.OnDeath_RemovesStockpileType = StockpileItemType.AntiFederationInsurgents;
                // Destroying it removes 10 from the AntiFederationInsurgents stockpile.
                this.OnDeath_RemovesStockpileAmount = 10;
                break;
            #endregion

            #region Defensive goodies
            case ShipType.MilitaryOrbitalShipyard:
                // Giant station: hull 1.4 to 1.6, and other ships start at least 340 away, twice
                // the Giant positioning radius of 170.
                SetAsDefensiveGoodie( ShipScale.Giant, ShipSystemType.TetraBulletStrong, ShipSystemType.HomingMissileModerate );
                this.OnDeath_NodeModifierType = MetagameModifierType.ShipProductionSpeed_Penalty_50;
                this.OnDeath_NodeModifierDuration = 240;
                break;
            case ShipType.MilitaryOrbitalBarracks:
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.TripleBulletStrong );
                // Its death kills 2 GroundSoldiers, yet it needs only 1 to be seeded; the 240 race
                // modifier lasts 12 months.
                this.OnDeath_KillsPopulationType = ProfessionType.GroundSoldiers;
                this.OnDeath_KillsPopulationQuantity = 2;
                this.OnDeath_RaceModifierType = MetagameModifierType.GroundSoldierEffectiveness_Penalty_10;
                this.OnDeath_RaceModifierDuration = 240;
                this.AllowedSeedingPopulationRequirement_Type = ProfessionType.GroundSoldiers;
                this.AllowedSeedingPopulationRequirement_Quantity = 1;
                break;
            case ShipType.MilitaryNullGeeTrainingFacility:
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.Multigun );
                this.OnDeath_RaceModifierType = MetagameModifierType.SquadronDeploymentSpeed_Penalty_10;
                this.OnDeath_RaceModifierDuration = 240;
                break;
            case ShipType.RadialScanner:
                // Seeded at most once, and never in FirstEncounter.
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.SniperCannon );
                this.AllowedSeedingAmount = 1;
                this.ForbiddenSeedingScenarios.Add( ScenarioType.FirstEncounter );
                break;
            case ShipType.EmergencyResponseHangar:
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.SingleBulletInterceptor );
                // Its death lowers the Medical bar by 5.
                this.OnDeath_RCIType = RCIBarType.Medical;
                this.OnDeath_RCIMagnitude = -5f;
                break;
            case ShipType.SecurityStation:
                SetAsDefensiveGoodie( ShipScale.Giant, ShipSystemType.TetraBulletStrong, ShipSystemType.SniperCannon );
                this.DeploySpeedMultiplier = 3f;
                this.ForbiddenSeedingScenarios.Add( ScenarioType.FirstEncounter );
                break;
            // The enemy versions of three hydral powerups.
            case ShipType.Golem_NonPowerup:
                // SetAsStation never set a speed, so SetSpeed(7) gives it 6.3 to 7.7, and with
                // that engine exhaust. PerimeterGuard replaces Stationary, and it uses the Golem
                // art.
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.Pigsticker, ShipSystemType.TripleBulletStrong );
                SetModifiers( ShipModifierType.ArmoredHull );
                SetSpeed( 7f );
                this.ImageName = ShipType.Golem.ToString();
                this.StartingBehavior = FlockBehaviorType.PerimeterGuard;
                break;
            case ShipType.WanderingHydralSentinel_NonPowerup:
                // Medium station: others start 140 away, twice 70. Speed 6 rolls between 5.4 and
                // 6.6.
                SetAsDefensiveGoodie( ShipScale.Medium, ShipSystemType.LaserRing );
                SetSpeed( 6f );
                this.ImageName = ShipType.WanderingHydralSentinel.ToString();
                this.StartingBehavior = FlockBehaviorType.Wanderer;
                this.SpeedMultiplierWhenNotInWandererMode = 2f;
                this.DoNotAutotargetIfWanderer = true;
                break;
            case ShipType.MissileOutpost_NonPowerup:
                // Shares the MissileOutpost powerup's art, but as a defensive goodie it stays
                // stationary and gets shields.
                SetAsDefensiveGoodie( ShipScale.Large, ShipSystemType.HomingMissileStrongMulti );
                this.ImageName = ShipType.MissileOutpost.ToString();
                break;
            #endregion

            #region Civilian goodies
            case ShipType.CommercialCustomsDock:
                // Its death costs 5 on the Economic bar and a 12-month budget penalty on the node.
                SetAsCivilianGoodie( ShipScale.Giant );
                this.OnDeath_RCIType = RCIBarType.Economic;
                this.OnDeath_RCIMagnitude = -5f;
                this.OnDeath_NodeModifierType = MetagameModifierType.BudgetEffectiveness_Penalty_10;
                this.OnDeath_NodeModifierDuration = 240;
                break;
            case ShipType.CommercialOrbitalShipyard:
                SetAsCivilianGoodie( ShipScale.Giant );
                this.OnDeath_RCIType = RCIBarType.Economic;
                // A larger economic hit than the customs dock, -10, but no node modifier.
                this.OnDeath_RCIMagnitude = -10f;
                break;
            case ShipType.ChemicalStorage:
                // Its environmental damage on death is handled by Ship itself.
                SetAsCivilianGoodie( ShipScale.Large );
                break;
            case ShipType.PersonnelPodStorageHangar:
                SetAsCivilianGoodie( ShipScale.Large );
                this.OnDeath_RemovesStockpileType = StockpileItemType.PersonnelTransports;
                // Destroying it removes 2 PersonnelTransports, and it is seeded only where at
                // least 1 exists.
                this.OnDeath_RemovesStockpileAmount = 2;
                this.AllowedSeedingStockpileRequirement_Type = StockpileItemType.PersonnelTransports;
                this.AllowedSeedingStockpileRequirement_Quantity = 1f;
                break;
            case ShipType.FlightSchool:
                SetAsCivilianGoodie( ShipScale.Large );
                // Its race modifier lasts 240, which is 12 months.
                this.OnDeath_RaceModifierType = MetagameModifierType.ShipAttackPower_Penalty_10;
                this.OnDeath_RaceModifierDuration = 240;
                break;
            case ShipType.CommercialCommunicationsRelay:
                SetAsCivilianGoodie( ShipScale.Large );
                // Its death lowers the PublicOrder bar by 5.
                this.OnDeath_RCIType = RCIBarType.PublicOrder;
                this.OnDeath_RCIMagnitude = -5f;
                break;
            case ShipType.ZeroGravHospital:
                // Destroying it restores the player ship (handled by Ship), so at most one is
                // seeded, and only in the first encounter.
                SetAsCivilianGoodie( ShipScale.Large );
                this.OnDeath_RCIType = RCIBarType.Medical;
                this.OnDeath_RCIMagnitude = -10f;
                this.AllowedSeedingAmount = 1;
                this.AllowedSeedingScenarios.Add( ScenarioType.FirstEncounter );
                break;
            #endregion

            #region Turrets and satellites
            // Each turret is a Small, armed, non-deployable type; the first argument only sets
            // TurretWithSeedingFrequency.
            case ShipType.SniperTurret: SetAsTurret( 10, ShipSystemType.SniperBullet ); break;
            case ShipType.GravityLanceTurret: SetAsTurret( 8, ShipSystemType.GravityLanceTurretWeapon ); break;
            case ShipType.TaserTurret: SetAsTurret( 8, ShipSystemType.TaserTurretWeapon ); break;
            case ShipType.AOETurret: SetAsTurret( 6, ShipSystemType.AOETurretWeapon ); break;
            case ShipType.MLRSTurret: SetAsTurret( 6, ShipSystemType.MLRSTurretWeapon ); break;
            case ShipType.WallTurret: SetAsTurret( 4, ShipSystemType.WallTurretWeapon ); break;
            case ShipType.SineTurret: SetAsTurret( 4, ShipSystemType.SineTurretWeapon ); break;
            case ShipType.CommunicationsSatellite:
            case ShipType.GPSSatellite:
            case ShipType.WeatherSatellite:
                // Satellites carry no weapons, so FillPilotModifiers skips them. A constant spin
                // of 0.2 rad/s replaces the turret's turn to face its fire.
                SetAsTurret( 3 );
                this.RotationSpeed = 0.2f;
                this.RotatesToFaceFiringDirection = false;
                break;
            #endregion

            #region Hydral powerups
            case ShipType.HypersonicPod:
                // Buddy makes OnlyBuddyPlayerShip true. Speed 14 rolls between 12.6 and 15.4, and
                // the ship gets exhaust.
                SetAsPowerup( ShipScale.Small, 14f, FlockBehaviorType.Buddy, ShipSystemType.FastEnergyBolt );
                break;
            case ShipType.IonCannon:
                // Speed 0 makes both speed multipliers 0, so it gets no exhaust, and it stays
                // Stationary after capture.
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.Stationary, ShipSystemType.IonCannon );
                break;
            case ShipType.SpecialWeaponsFacility:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.Stationary, ShipSystemType.MassDriver );
                break;
            case ShipType.PowerStation:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.Stationary, ShipSystemType.RemoteShield );
                break;
            case ShipType.Golem:
                SetAsPowerup( ShipScale.Large, 7f, FlockBehaviorType.Buddy, ShipSystemType.Pigsticker, ShipSystemType.TripleBulletStrong );
                SetModifiers( ShipModifierType.ArmoredHull );
                break;
            case ShipType.WanderingHydralSentinel:
                SetAsPowerup( ShipScale.Medium, 6f, FlockBehaviorType.Buddy, ShipSystemType.LaserRing );
                // SetAsPowerup set Stationary, and this replaces it with Wanderer before capture.
                this.StartingBehavior = FlockBehaviorType.Wanderer;
                this.SpeedMultiplierWhenNotInWandererMode = 2f;
                this.DoNotAutotargetIfWanderer = true;
                break;
            case ShipType.MissileOutpost:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.Stationary, ShipSystemType.HomingMissileStrongMulti );
                break;
            case ShipType.EMPFacility:
                // No weapons and no capture behavior: the claim grants 3 EMP turns, and the
                // facility then dies.
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.None );
                this.OnCaptureEMPTurns = 3;
                this.DiesWhenClaimed = true;
                break;
            case ShipType.StealthShipyard:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.None );
                this.OnCaptureAddsXShadowCloakTurns = 3;
                this.DiesWhenClaimed = true;
                break;
            case ShipType.ShadowResearchFacility:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.None );
                this.OnCaptureAddsXShadowCloakTurns = 5;
                this.DiesWhenClaimed = true;
                break;
            case ShipType.HydralShipStorageHangar:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.None );
                this.OnCaptureGrantsShips = 3;
                this.DiesWhenClaimed = true;
                break;
            case ShipType.LaserPod:
                SetAsPowerup( ShipScale.Small, 12f, FlockBehaviorType.Buddy, ShipSystemType.LaserPod_AntiSwarmLasers );
                break;
            case ShipType.Scattershot:
                SetAsPowerup( ShipScale.Small, 12f, FlockBehaviorType.Buddy, ShipSystemType.Scattershot_Burst );
                break;
            case ShipType.MissileShield:
                SetAsPowerup( ShipScale.Small, 12f, FlockBehaviorType.Buddy, ShipSystemType.MissileShield_InterceptorMissiles );
                break;
            case ShipType.MegaLance:
                SetAsPowerup( ShipScale.Medium, 10f, FlockBehaviorType.Buddy, ShipSystemType.MegaLance_Beam );
                break;
            // Docking with it hands the builders the player's technology (handled by the combat).
            case ShipType.SurveyPlatform:
                SetAsPowerup( ShipScale.Large, 0f, FlockBehaviorType.None );
                break;
            #endregion

            #region Obscura
            case ShipType.ObscuraDisc:
                // The Obscura helper makes it a Giant centerpiece of the Obscura group with speed
                // 4, rolled between 3.6 and 4.4.
                SetAsObscura( ShipSystemType.StrangeLoopEnergy );
                break;
            case ShipType.ObscuraDuo:
                SetAsObscura( ShipSystemType.CrawlerX1, ShipSystemType.CrawlerX2 );
                break;
            case ShipType.ObscuraWing:
                SetAsObscura( ShipSystemType.CrawlerX2, ShipSystemType.StrangeLoopEnergy );
                break;
            #endregion

            #region Meteors
            case ShipType.MeteorSmall1:
            case ShipType.MeteorSmall2:
                // Several meteor values share a scale, but each keeps its own enum name as
                // ImageName, so each loads its own art.
                SetAsMeteor( ShipScale.Small );
                break;
            case ShipType.MeteorMedium1:
            case ShipType.MeteorMedium2:
            case ShipType.MeteorMedium3:
            case ShipType.MeteorMedium4:
                SetAsMeteor( ShipScale.Medium );
                break;
            case ShipType.MeteorLarge1:
                SetAsMeteor( ShipScale.Large );
                break;
            case ShipType.MeteorHuge1:
            case ShipType.MeteorHuge2:
                SetAsMeteor( ShipScale.Giant );
                break;
            #endregion

            default:
                // A new ShipType needs a case here, or Initialize throws.
                throw new Exception( "ShipTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }

        if ( doTextProcessing )
        { //this is placed after the switch so that nothing is loaded for the enum placeholders
            this.HasText = true;
            // Exhaust goes only to types that can move. Stations, turrets and 0-speed powerups
            // have MaxSpeedMultiplier 0, and meteors are left out even though they move.
            if ( this.MaxSpeedMultiplier > 0 && !this.IsMeteor )
            {
                // Missing pattern data leaves the field null.
                ParticlePatternData exhaust = ParticlePatternData.Lookup[(int)ParticlePattern.FighterExhaust];
                if ( exhaust != null )
                    this.OnMovementNonSimEffectSpawningProfiles = exhaust.PerFrameNonSimEffectSpawningProfiles;
            }
            // These run after the switch because they read what it finalized: pilot modifiers read
            // InherentSystems, images read ImageName, shields and flags, and text reads the prefix
            // and main-enemy flags.
            this.FillPilotModifiers();
            this.LoadImages();
            this.SetText();
        }
    }

    #region Role helpers
    /// <summary>
    /// Collision radii, image size, turning rate and the wreckage left behind follow the size.
    /// </summary>
    private void SetScale( ShipScale Scale )
    {
        this.Scale = Scale;
        // For example, Large gives radii 70/110/90, a 256 image, turning 1.5 rad/s and Small
        // wreckage.
        switch ( Scale )
        {
            case ShipScale.Small:
                this.CollisionRadiusShot = 24; this.CollisionRadiusPositioning = 40; this.CollisionRadiusMouse = 32;
                this.ImageSize = 64; this.MaxAngularVelocityRadiansPerSecond = 4f;
                this.SpaceJunkSizeOnDeath = SpaceJunkSize.None;
                break;
            case ShipScale.Medium:
                this.CollisionRadiusShot = 40; this.CollisionRadiusPositioning = 70; this.CollisionRadiusMouse = 56;
                this.ImageSize = 128; this.MaxAngularVelocityRadiansPerSecond = 2.5f;
                this.SpaceJunkSizeOnDeath = SpaceJunkSize.None;
                break;
            case ShipScale.Large:
                this.CollisionRadiusShot = 70; this.CollisionRadiusPositioning = 110; this.CollisionRadiusMouse = 90;
                this.ImageSize = 256; this.MaxAngularVelocityRadiansPerSecond = 1.5f;
                this.SpaceJunkSizeOnDeath = SpaceJunkSize.Small;
                break;
            case ShipScale.Giant:
                this.CollisionRadiusShot = 110; this.CollisionRadiusPositioning = 170; this.CollisionRadiusMouse = 140;
                this.ImageSize = 512; this.MaxAngularVelocityRadiansPerSecond = 0.8f;
                this.SpaceJunkSizeOnDeath = SpaceJunkSize.Medium;
                break;
            // Covers every scale past Giant, such as the Unique used by the Peltian fortress, the
            // bounty hunter and the warlord.
            default:
                this.CollisionRadiusShot = 150; this.CollisionRadiusPositioning = 220; this.CollisionRadiusMouse = 180;
                this.ImageSize = 512; this.MaxAngularVelocityRadiansPerSecond = 0.6f;
                this.SpaceJunkSizeOnDeath = SpaceJunkSize.Large;
                break;
        }
    }

    /// <summary>
    /// The rolled speed multiplier falls between 90% and 110% of Speed; 0 makes the ship immobile.
    /// </summary>
    private void SetSpeed( float Speed )
    {
        // For example, 17 gives 15.3 to 18.7, and 0 gives 0 for both.
        this.MinSpeedMultiplier = Speed * 0.9f;
        this.MaxSpeedMultiplier = Speed * 1.1f;
    }

    private void SetSystems( params ShipSystemType[] Systems )
    {
        // Clearing first means a second call replaces the systems rather than adding to them.
        this.InherentSystems.Clear();
        this.InherentSystems.AddRange( Systems );
    }

    private void SetModifiers( params ShipModifierType[] Modifiers )
    {
        // Appends, unlike SetSystems. No helper calls it, so only the cases add modifiers, and a
        // modifier passed twice is listed twice.
        this.InherentModifiers.AddRange( Modifiers );
    }

    private void SetAsSquadronShip( ShipScale Scale, ShipGroup Group, float Speed, params ShipSystemType[] Systems )
    {
        SetScale( Scale );
        SetSpeed( Speed );
        SetSystems( Systems );
        this.ShipGroup = Group;
        this.MinHullStrengthMultiplier = 1f;
        this.MaxHullStrengthMultiplier = 1.2f;
        // Only Large and bigger squadron ships get a shield range. Smaller ones keep 0 and so load
        // no _Shield image.
        if ( Scale >= ShipScale.Large )
        {
            this.MinShieldStrengthMultiplier = 0.02f;
            this.MaxShieldStrengthMultiplier = 0.03f;
        }
        switch ( Scale )
        {
            case ShipScale.Small: this.BaseShipsPerSquadron = 5; this.DeployTanks = 1; this.StrafingTime = 1.5f; break;
            case ShipScale.Medium: this.BaseShipsPerSquadron = 3; this.DeployTanks = 2; break;
            case ShipScale.Large: this.BaseShipsPerSquadron = 2; this.DeployTanks = 3; break;
            default: this.BaseShipsPerSquadron = 1; this.DeployTanks = 4; break;
        }
        // Only Small squadron ships aim with an attack-target offset.
        this.UsesAttackTargetOffset = Scale == ShipScale.Small;
        this.LetsOffEscapePods = true;
        this.HasStandardWarInfluences = true;
        this.HasStandardFedBetrayalInfluences = true;
    }

    /// <summary>
    /// A large ship that carries squadrons and is a main target of its side.
    /// </summary>
    private void SetAsCenterpiece( ShipScale Scale, float Speed, params ShipSystemType[] Systems )
    {
        SetScale( Scale );
        SetSpeed( Speed );
        SetSystems( Systems );
        this.MayBeCenterpiece = true;
        // IsNonDeployable keeps centerpieces out of RandomDropsForPlayer.
        this.IsNonDeployable = true;
        this.IsMainEnemyShip = true;
        this.UsesRaceBasedShipPrefix = true;
        this.MinHullStrengthMultiplier = 1f;
        this.MaxHullStrengthMultiplier = 1.2f;
        this.MinShieldStrengthMultiplier = 0.08f;
        this.MaxShieldStrengthMultiplier = 0.1f;
        this.DeploySpeedMultiplier = 4f;
        this.SpaceJunkBuildupOnDeath = 2;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
        this.LetsOffEscapePods = true;
        this.HasStandardWarInfluences = true;
        this.HasStandardFedBetrayalInfluences = true;
        // Every shown caller passes a positive speed, so all centerpieces start with the boost;
        // SetAsPlayerFlagship zeroes the factor afterwards.
        if ( Speed > 0 )
        {
            // Far from its destination the ship speeds up, to at most 2.5 times, so large ships
            // still close in on a distant target.
            this.SpeedBoostByDistanceFactor = 1500f;
            this.SpeedBoostByDistanceFactorFloor = 3000f;
            this.SpeedBoostByDistanceFactorMax = 2.5f;
        }
    }

    private void SetAsFlagship( ShipScale Scale, ShipGroup Group, RaceType Race, float Speed, params ShipSystemType[] Systems )
    {
        // Runs first so that the flagship fields below override the centerpiece defaults.
        SetAsCenterpiece( Scale, Speed, Systems );
        this.IsFlagshipType = true;
        this.ShipGroup = Group;
        this.IsCenterpieceForShipGroup = Group;
        this.RequiresRaceType = Race;
        // The race's own flagship is never the player's; the player gets the _PlayerVersion.
        this.CanPlayerNeverHaveThis = Race != RaceType.None;
        // SetAsPlayerFlagship resets this to 0.
        this.EnemyPlayersMustStartAtLeastThisFarFromHere = 2500;
        if ( Group == ShipGroup.Pirate )
            this.UsesRaceBasedShipPrefix = false;
    }

    /// <summary>
    /// The player-only copy of a race flagship. Player-only types take the minimum of every range
    /// (see ShipDesign.DoRandomRolls), so the speed is Speed exactly.
    /// </summary>
    private void SetAsPlayerFlagship( RaceType Race, float Speed, ShipSystemType Ability1, ShipSystemType Ability2, ShipSystemType Ability3,
        PlayerFlagshipAbilityType Slot4, PlayerFlagshipAbilityType Slot5, PlayerFlagshipAbilityType Slot6,
        PlayerFlagshipAbilityType Slot7, PlayerFlagshipAbilityType Slot8, PlayerFlagshipAbilityType Slot9, params ShipSystemType[] Systems )
    {
        // Always Giant and Normal. No shown case passes Systems, so player flagships have no
        // inherent systems, and FillPilotModifiers would skip them anyway.
        SetAsFlagship( ShipScale.Giant, ShipGroup.Normal, Race, Speed, Systems );
        this.CanOnlyBePlayerShip = true;
        // SetAsFlagship set this for the race-bound type; the player copy must stay available to
        // the player.
        this.CanPlayerNeverHaveThis = false;
        this.MinSpeedMultiplier = Speed;
        this.MaxSpeedMultiplier = Speed;
        // A fixed 0.15 shield, which is above zero, so LoadImages requests the _Shield image.
        this.MinShieldStrengthMultiplier = 0.15f;
        this.MaxShieldStrengthMultiplier = 0.15f;
        // Turns off the distance speed boost from SetAsCenterpiece; the floor and max keep their
        // values.
        this.SpeedBoostByDistanceFactor = 0f;
        // Resets the 2500 written by SetAsFlagship.
        this.EnemyPlayersMustStartAtLeastThisFarFromHere = 0;
        SetPlayerAbilities( Ability1, Ability2, Ability3, Slot4, Slot5, Slot6, Slot7, Slot8, Slot9 );
        // The _PlayerVersion types use the art of the race flagship they copy.
        const string playerVersionSuffix = "_PlayerVersion";
        // For example, ThoraxianExterminator_PlayerVersion (35 characters) loses its 14-character
        // suffix and becomes ThoraxianExterminator.
        if ( this.ImageName.EndsWith( playerVersionSuffix ) )
            this.ImageName = this.ImageName.Substring( 0, this.ImageName.Length - playerVersionSuffix.Length );
    }

    /// <summary>
    /// The three starting abilities are direct-fire weapons; the six slot types each need at least
    /// two systems of that kind to exist, since a new world unlocks two of each.
    /// </summary>
    private void SetPlayerAbilities( ShipSystemType Ability1, ShipSystemType Ability2, ShipSystemType Ability3,
        PlayerFlagshipAbilityType Slot4, PlayerFlagshipAbilityType Slot5, PlayerFlagshipAbilityType Slot6,
        PlayerFlagshipAbilityType Slot7, PlayerFlagshipAbilityType Slot8, PlayerFlagshipAbilityType Slot9 )
    {
        // Stored as given; GetAbilitiesString prints all nine in this order.
        this.StartingAbility1 = Ability1;
        this.StartingAbility2 = Ability2;
        this.StartingAbility3 = Ability3;
        this.AbilityType4 = Slot4;
        this.AbilityType5 = Slot5;
        this.AbilityType6 = Slot6;
        this.AbilityType7 = Slot7;
        this.AbilityType8 = Slot8;
        this.AbilityType9 = Slot9;
    }

    /// <summary>
    /// An immobile installation. It guards its spot and keeps other ships from starting on top of
    /// it.
    /// </summary>
    private void SetAsStation( ShipScale Scale, params ShipSystemType[] Systems )
    {
        // SetScale must run first, because the start distance below doubles the positioning radius
        // it sets: Giant 170 gives 340, Large 110 gives 220.
        SetScale( Scale );
        // With no Systems argument the list ends up empty, and such stations are unarmed.
        SetSystems( Systems );
        this.IsNonDeployable = true;
        this.MinHullStrengthMultiplier = 1.4f;
        this.MaxHullStrengthMultiplier = 1.6f;
        this.MinShieldStrengthMultiplier = 0.04f;
        this.MaxShieldStrengthMultiplier = 0.05f;
        this.StartingBehavior = FlockBehaviorType.Stationary;
        this.RotatesToFaceFiringDirection = false;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
        this.AllOtherShipsMustStartAtLeastThisFarFromHere = this.CollisionRadiusPositioning * 2;
        this.SpaceJunkBuildupOnDeath = 1;
        this.LetsOffEscapePods = true;
        this.HasStandardWarInfluences = true;
        this.UsesRaceBasedShipPrefix = true;
    }

    private void SetAsDefensiveGoodie( ShipScale Scale, params ShipSystemType[] Systems )
    {
        // The station defaults come first, then the goodie flag and the influence penalty.
        SetAsStation( Scale, Systems );
        this.IsDefensiveGoodie = true;
        this.OnDeath_InfluenceType = InfluenceFactorType.DestroyedOurSpaceInstallations;
        this.OnDeath_InfluenceMagnitude = 2;
    }

    private void SetAsCivilianGoodie( ShipScale Scale )
    {
        // Passes no systems, so civilian goodies are unarmed.
        SetAsStation( Scale );
        this.IsCivilianGoodie = true;
        this.OnDeath_InfluenceType = InfluenceFactorType.DestroyedOurSpaceInstallations;
        this.OnDeath_InfluenceMagnitude = 2;
    }

    private void SetAsOutpost( ShipScale Scale, params ShipSystemType[] Systems )
    {
        // The station defaults come first; the outpost values then override its junk buildup of 1
        // and add a deploy speed and a player start distance.
        SetAsStation( Scale, Systems );
        this.IsOutpostCategory = true;
        this.MayBeCenterpiece = true;
        this.IsMainEnemyShip = true;
        this.DeploySpeedMultiplier = 3f;
        this.SpaceJunkBuildupOnDeath = 2;
        this.AllPlayersMustStartAtLeastThisFarFromHere = 2500;
    }

    private void SetAsTurret( int SeedingFrequency, params ShipSystemType[] Systems )
    {
        // Every turret and satellite is Small: radii 24/40/32 and a 64 image.
        SetScale( ShipScale.Small );
        SetSystems( Systems );
        this.TurretWithSeedingFrequency = SeedingFrequency;
        this.IsNonDeployable = true;
        this.MinHullStrengthMultiplier = 0.8f;
        this.MaxHullStrengthMultiplier = 1f;
        this.RotatesToFaceFiringDirection = true;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
        this.IsSkippedForFlockProximityChecks = true;
        this.EnemyPlayersMustStartAtLeastThisFarFromHere = 1500;
        this.HasStandardWarInfluences = true;
    }

    /// <summary>
    /// Hydral technology: it sits inactive on the player's side until the player docks with it,
    /// then it takes OnCapture behavior. Buddy pods follow the player ship.
    /// </summary>
    private void SetAsPowerup( ShipScale Scale, float Speed, FlockBehaviorType OnCapture, params ShipSystemType[] Systems )
    {
        SetScale( Scale );
        // Speed 0 gives stationary powerups 0 for both speed multipliers.
        SetSpeed( Speed );
        SetSystems( Systems );
        this.IsPowerup = true;
        this.IsCapturable = true;
        this.IsNonDeployable = true;
        this.CanBeSpawnedViaUsualMeans = false;
        this.MinHullStrengthMultiplier = 1f;
        this.MaxHullStrengthMultiplier = 1.2f;
        this.StartingBehavior = FlockBehaviorType.Stationary;
        this.OnCaptureSwitchesToBehavior = OnCapture;
        // True only for the Buddy pods, which follow the player's ship once claimed.
        this.OnlyBuddyPlayerShip = OnCapture == FlockBehaviorType.Buddy;
        this.NeverHueShifts = true;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
        this.RequiredDistanceFromOtherShips = 600;
        this.RequiredDistanceFromDebris = 300;
    }

    private void SetAsObscura( params ShipSystemType[] Systems )
    {
        // Speed 4 gives the usual distance boost.
        SetAsCenterpiece( ShipScale.Giant, 4f, Systems );
        this.ShipGroup = ShipGroup.Obscura;
        this.IsMinorFlagshipLikeThing = true;
        // Overrides the 4 that SetAsCenterpiece set.
        this.DeploySpeedMultiplier = 0f;
        this.NeverHueShifts = true;
        // Together with MayBeCenterpiece this makes SetText load a ShipNamePrefixAcronym key.
        this.UsesRaceBasedShipPrefix = false;
        this.LetsOffEscapePods = false;
        this.HasStandardFedBetrayalInfluences = false;
    }

    private void SetAsMeteor( ShipScale Scale )
    {
        SetScale( Scale );
        // Set directly rather than through SetSpeed, so meteors roll between 2 and 4 whatever
        // their size.
        this.MinSpeedMultiplier = 2f;
        this.MaxSpeedMultiplier = 4f;
        this.ShipGroup = ShipGroup.Unknown;
        this.IsMeteor = true;
        this.IsRubble = true;
        this.IsNonDeployable = true;
        this.CanBeSpawnedViaUsualMeans = false;
        this.MinHullStrengthMultiplier = 1.5f;
        this.MaxHullStrengthMultiplier = 2f;
        // Larger rocks tumble more slowly: 0.6 rad/s for small ones down to 0.15 for huge ones.
        this.RotationSpeed = 0.6f / ( 1 + (int)Scale );
        this.RamsOtherShips = true;
        this.NobodyEverAutoTargets = true;
        this.NeverHueShifts = true;
        this.IsSkippedForFlockProximityChecks = true;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
    }

    /// <summary>
    /// A point of reference that cannot be hit or targeted.
    /// </summary>
    private void SetAsMarker( ShipScale Scale )
    {
        SetScale( Scale );
        this.ShipGroup = ShipGroup.Unknown;
        this.IsNonDeployable = true;
        this.CanBeSpawnedViaUsualMeans = false;
        this.ImmuneToAllDamage = true;
        this.NobodyEverAutoTargets = true;
        this.NeverHueShifts = true;
        this.IsSkippedForFlockProximityChecks = true;
        this.IsImmuneToCowardlyFlightModeTriggering = true;
        // SetScale gave a Large marker Small wreckage; this resets it, so DropZone leaves none.
        this.SpaceJunkSizeOnDeath = SpaceJunkSize.None;
    }

    /// <summary>
    /// Gives each pilot its modifier for this type. Weapon-swapping pilots (Evuck, Peltian) only
    /// apply when the first weapon is one they replace; the Acutian pilots speed up deployment on
    /// squadron ships and the ship itself on flagships.
    /// </summary>
    private void FillPilotModifiers()
    {
        // Returns before writing any slot for types with no systems, for player-only flagships and
        // for meteors. Their array keeps its default values.
        if ( this.InherentSystems.Count <= 0 || this.CanOnlyBePlayerShip || this.IsMeteor )
            return;
        ShipSystemType firstWeapon = this.InherentSystems[0];
        // Runs from the pilot after None up to Length, so the None slot is never written. Pilots
        // the switch does not name get PilotModifierType.None.
        for ( PilotType pilot = PilotType.None + 1; pilot < PilotType.Length; pilot++ )
        {
            PilotModifierType modifier = PilotModifierType.None;
            switch ( pilot )
            {
                case PilotType.AcutianSpeed:
                    // Flagships get the flagship variant and all other types the squadron one:
                    // ThoraxianExterminator gets AcutianFlagshipSpeed, Interceptor gets
                    // AcutianSpeed.
                    modifier = this.IsFlagshipType ? PilotModifierType.AcutianFlagshipSpeed : PilotModifierType.AcutianSpeed;
                    break;
                case PilotType.AndorDefensive: modifier = PilotModifierType.AndorDefensive; break;
                case PilotType.BoarineTanklike: modifier = PilotModifierType.BoarineTanklike; break;
                case PilotType.BurlustPulverizer: modifier = PilotModifierType.BurlustPulverizer; break;
                case PilotType.ThoraxianTerrors: modifier = PilotModifierType.ThoraxianTerror; break;
                case PilotType.SkylaxianSnipers: modifier = PilotModifierType.SkylaxianRange; break;
                // Only these four first weapons give a modifier. PirateInterceptor, for example,
                // starts with SingleBulletWeak_Pirate, matches none, and keeps None.
                case PilotType.EvuckSplitters:
                    switch ( firstWeapon )
                    {
                        case ShipSystemType.SingleBulletWeak: modifier = PilotModifierType.EvuckTripleBulletWeak; break;
                        case ShipSystemType.SingleBulletInterceptor: modifier = PilotModifierType.EvuckTripleBulletInterceptor; break;
                        case ShipSystemType.Multigun: modifier = PilotModifierType.EvuckTripleMultigun; break;
                        case ShipSystemType.SniperBullet: modifier = PilotModifierType.EvuckTripleSniperBullet; break;
                    }
                    break;
                // Only the first weapon is checked: Cutter carries HomingMissileWeak second, so it
                // gets PeltianExplosiveBulletWeak from its SingleBulletWeak.
                case PilotType.PeltianExplosive:
                    switch ( firstWeapon )
                    {
                        case ShipSystemType.SingleBulletWeak: modifier = PilotModifierType.PeltianExplosiveBulletWeak; break;
                        case ShipSystemType.SingleBulletInterceptor: modifier = PilotModifierType.PeltianExplosiveBulletInterceptor; break;
                        case ShipSystemType.Multigun: modifier = PilotModifierType.PeltianExplosiveMultigun; break;
                        case ShipSystemType.HomingMissileWeak: modifier = PilotModifierType.PeltianExplosiveFlagship; break;
                    }
                    break;
            }
            this.PilotModifierByPilotType[pilot] = modifier;
        }
    }
    #endregion

    #region Images
    /// <summary>
    /// Every type has Images/Ships/&lt;ImageName&gt;.png. Shielded types add _Shield, powerups
    /// _Inactive and player flagships _Lightspeed. _Shadow, _Mode, _Underlay, numbered _Lit (or
    /// _LitOverlay) frames and numbered _Damage stages are used when their files exist.
    /// </summary>
    private void LoadImages()
    {
        // InvisibleSpot is the only type that sets NeverRenders, so it alone keeps every image
        // null.
        if ( this.NeverRenders )
            return;
        // Paths are relative to Images/ and carry no extension. For example, InvincibleFreighter
        // uses Ships/Freighter because its case changed ImageName.
        string path = "Ships/" + this.ImageName;
        // The unlit image is requested without checking that the file exists, unlike the optional
        // ones below.
        this.UnlitImage = Game.Instance.LoadImage( path, this.ImageSize, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        // _Shield, _Inactive and _Lightspeed are requested whenever their flag holds, again
        // without an existence check.
        if ( this.MaxShieldStrengthMultiplier > 0 )
            this.ShieldImage = Game.Instance.LoadImage( path + "_Shield", this.ImageSize, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        if ( this.IsPowerup )
            this.InactiveImage = Game.Instance.LoadImage( path + "_Inactive", this.ImageSize, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        if ( this.CanOnlyBePlayerShip )
            this.LightspeedImage = Game.Instance.LoadImage( path + "_Lightspeed", this.ImageSize, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        this.ShadowImage = LoadImageIfExists( path + "_Shadow" );
        this.ModeImage = LoadImageIfExists( path + "_Mode" );
        this.SpinningUnderlayImage = LoadImageIfExists( path + "_Underlay" );

        // _LitOverlay takes priority: when found, the overlay flag is set and _Lit is never looked
        // for.
        this.LitAnimatorToCopy = LoadAnimatorIfExists( path + "_LitOverlay", true );
        if ( this.LitAnimatorToCopy != null )
            this.TreatLitAnimatorAsTransparentOverlay = true;
        else
            this.LitAnimatorToCopy = LoadAnimatorIfExists( path + "_Lit", true );
        // Damage frames do not loop, unlike the lit animation.
        this.DamageMask = LoadAnimatorIfExists( path + "_Damage", false );
    }

    private static bool GetImageFileExists( string ImagePath )
    {
        // Builds the full file path, for example Configuration.CurrentDirectory +
        // Images/Ships/Freighter_Shadow.png for the Freighter shadow.
        return File.Exists( Configuration.CurrentDirectory + "Images/" + ImagePath + ".png" );
    }

    private GameImage LoadImageIfExists( string ImagePath )
    {
        // A missing file leaves the optional field null instead of requesting an image.
        if ( !GetImageFileExists( ImagePath ) )
            return null;
        return Game.Instance.LoadImage( ImagePath, this.ImageSize, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
    }

    /// <summary>
    /// Frames are BaseName, BaseName2, BaseName3 and so on, as OtherAnimator numbers them; null when
    /// the first frame is missing.
    /// </summary>
    private OtherAnimator LoadAnimatorIfExists( string BaseImagePath, bool IsLooping )
    {
        if ( !GetImageFileExists( BaseImagePath ) )
            return null;
        int frames = 1;
        // Probes BaseName2, BaseName3 and so on until one is missing. With _Lit, _Lit2 and _Lit3
        // present the count is 3; a gap at _Lit2 stops it at 1 even if _Lit3 exists.
        while ( GetImageFileExists( BaseImagePath + ( frames + 1 ) ) )
            frames++;
        return OtherAnimator.Create( BaseImagePath, frames, IsLooping, 30f, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, this.ImageSize, SpriteDict.None, false );
    }

    /// <summary>
    /// Loads every texture of this type now rather than at first draw.
    /// </summary>
    public void PreloadAllImages()
    {
        // Every image here may be null, so each call is guarded.
        if ( this.UnlitImage != null ) this.UnlitImage.CheckIfNeedsToLoad();
        if ( this.ShieldImage != null ) this.ShieldImage.CheckIfNeedsToLoad();
        if ( this.ShadowImage != null ) this.ShadowImage.CheckIfNeedsToLoad();
        if ( this.InactiveImage != null ) this.InactiveImage.CheckIfNeedsToLoad();
        if ( this.LightspeedImage != null ) this.LightspeedImage.CheckIfNeedsToLoad();
        if ( this.ModeImage != null ) this.ModeImage.CheckIfNeedsToLoad();
        if ( this.SpinningUnderlayImage != null ) this.SpinningUnderlayImage.CheckIfNeedsToLoad();
        if ( this.LitAnimatorToCopy != null ) this.LitAnimatorToCopy.PreloadAllImages();
        if ( this.DamageMask != null ) this.DamageMask.PreloadAllImages();
    }
    #endregion

    #region Text
    /// <summary>
    /// In the Language file each ShipType has ShipType_Name_XYZ, ShipType_DescShort_XYZ and
    /// ShipType_DescLong_XYZ, optionally ShipType_SpecialNote_XYZ, and named centerpieces that do
    /// not take their race's prefix have ShipType_ShipNamePrefixAcronym_XYZ.
    /// </summary>
    private void SetText()
    {
        // Each call starts from fresh Language values, so running it again through ReloadText does
        // not stack modifier text onto the old descriptions.
        this.Name = Language.Current.GetValue( "ShipType_Name_" + this.Type );
        this.DescriptionShort = Language.Current.GetValue( "ShipType_DescShort_" + this.Type );
        this.DescriptionLong = Language.Current.GetValue( "ShipType_DescLong_" + this.Type );
        this.SpecialNote = Language.Current.GetValueIfExists( "ShipType_SpecialNote_" + this.Type );
        // Each inherent modifier may add to the long description and to the special note; the ref
        // parameter lets it replace the string.
        for ( int i = 0; i < this.InherentModifiers.Count; i++ )
        {
            ShipModifierTypeData modifier = this.InherentModifiers[i].GetData();
            modifier.OptionallyAddToShipDescription( ref this.DescriptionLong );
            modifier.OptionallyAddToShipDescription( ref this.SpecialNote );
        }
        // Trimmed only after every modifier has had its turn, so surrounding whitespace from any
        // of them is removed.
        this.SpecialNote = this.SpecialNote.Trim();
        // Needed only by drawn, centerpiece-capable types without the race prefix, such as
        // PirateFlagshipRaven, PirateBase and the three Obscura types. ManufacturingOutpost keeps
        // the prefix from SetAsStation and skips this.
        if ( this.MayBeCenterpiece && !this.UsesRaceBasedShipPrefix && !this.NeverRenders )
            this.ShipNamePrefixAcronym = Language.Current.GetValue( "ShipType_ShipNamePrefixAcronym_" + this.Type );
        // && binds tighter than ?:, so the test is main enemy and not player-only. A
        // _PlayerVersion flagship is a main enemy through SetAsCenterpiece but gets "" here, and
        // Freighter gets "" because its case cleared IsMainEnemyShip.
        this.IsConsideredMainEnemyShipForKillAllPurposes = this.IsMainEnemyShip && !this.CanOnlyBePlayerShip ? this.Name : "";
    }

    /// <summary>
    /// Re-fetches the text of every built entry, for example after a language reload.
    /// </summary>
    public static void ReloadText()
    {
        for ( int i = 0; i < Lookup.Length; i++ )
        {
            ShipTypeData data = Lookup[i];
            // Skips slots not yet built and the None placeholder, which never had text.
            if ( data != null && data.HasText )
                data.SetText();
        }
    }

    /// <summary>
    /// For types the player may fly: the starting weapons and the kinds of the six ability slots,
    /// each on a new line. Types without abilities return "".
    /// </summary>
    public string GetAbilitiesString()
    {
        // Only the FlagshipModel and FlagshipVelociter cases and the _PlayerVersion types set
        // StartingAbility1, so every other type returns here.
        if ( this.StartingAbility1 == ShipSystemType.None )
            return "";
        // Starts with a newline, then the localized label, a space and the three system names
        // joined by commas.
        string result = "\n" + Language.Current.GetValue( "ShipType_StartingAbilities" ) + " "
            + this.StartingAbility1.GetData().Name + ", "
            + this.StartingAbility2.GetData().Name + ", "
            + this.StartingAbility3.GetData().Name;
        // Adding an enum to a string appends its name, so each slot becomes a key such as
        // PlayerFlagshipAbilityType_Offensive.
        result += "\n" + Language.Current.GetValue( "ShipType_AbilitySlots" ) + " "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType4 ) + ", "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType5 ) + ", "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType6 ) + ", "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType7 ) + ", "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType8 ) + ", "
            + Language.Current.GetValue( "PlayerFlagshipAbilityType_" + this.AbilityType9 );
        return result;
    }
    #endregion

    /// <summary>
    /// Fills Lookup and the static lists once; later calls return at once.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        // The flag is set before any work. If a constructor throws part-way, later calls still
        // return here and leave Lookup and the lists part-filled.
        HasInitialized = true;

        // Giant and every scale after it fall to the default case and share the Giant explosion,
        // Unique included.
        for ( ShipScale scale = ShipScale.Small; scale < ShipScale.Length; scale++ )
        {
            ParticlePattern pattern;
            switch ( scale )
            {
                case ShipScale.Small: pattern = ParticlePattern.ExplosionShipSmall; break;
                case ShipScale.Medium: pattern = ParticlePattern.ExplosionShipMedium; break;
                case ShipScale.Large: pattern = ParticlePattern.ExplosionShipLarge; break;
                default: pattern = ParticlePattern.ExplosionShipGiant; break;
            }
            ParticlePatternData data = ParticlePatternData.Lookup[(int)pattern];
            // A pattern with no data leaves that scale's entry null.
            OnDeathParticles[scale] = data != null ? data.OnDeathNonSimEffectSpawningProfiles : null;
        }

        // Five escort weapons, added once because later calls return early.
        EscortReplacementCards.Add( ShipSystemType.Operation_Minigun_SecondaryShips );
        EscortReplacementCards.Add( ShipSystemType.Operation_Singleshot_SecondaryShips );
        EscortReplacementCards.Add( ShipSystemType.Operation_GravityLance_SecondaryShips );
        EscortReplacementCards.Add( ShipSystemType.Operation_SineShot_SecondaryShips );
        EscortReplacementCards.Add( ShipSystemType.Operation_Sniper_SecondaryShips );

        // Starts at None, so Lookup holds a placeholder entry for it with HasText false; Length
        // itself is never constructed.
        for ( ShipType type = ShipType.None; type < ShipType.Length; type++ )
        {
            ShipTypeData data = new ShipTypeData( type );
            Lookup[(int)type] = data;
            // Goodie lists are filled only from the flags the role helpers set, and they follow
            // enum order.
            if ( data.IsDefensiveGoodie )
                DefensiveGoodieTypes.Add( data );
            if ( data.IsCivilianGoodie )
                CivilianGoodieTypes.Add( data );
            // A random drop must be a deployable Normal-group squadron ship with no race
            // requirement, not player-only and spawnable the usual way. Interceptor passes;
            // PirateCutter fails on its group, TroopShip on CanBeSpawnedViaUsualMeans, and
            // stations on IsNonDeployable and squadron size 0.
            if ( !data.IsNonDeployable && data.BaseShipsPerSquadron > 0 && data.ShipGroup == ShipGroup.Normal
                 && data.RequiresRaceType == RaceType.None && !data.CanOnlyBePlayerShip && data.CanBeSpawnedViaUsualMeans )
                RandomDropsForPlayer.Add( data );
        }
    }
}
