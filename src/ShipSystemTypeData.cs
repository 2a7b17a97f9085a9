/*
 * Builds one ShipSystemTypeData record per ShipSystemType and answers combat questions about that
 * system from it. Initialize walks every enum value below Length and stores a new instance in the
 * static Lookup array. Each instance is built in three steps. The constructor first assigns
 * defaults. A large switch then overrides them per type, often as a shared group base plus an
 * inner switch for variants. A final pass derives flags, normalizes multipliers and loads the
 * localized name, description and icon. The instance methods multiply the stored table values by
 * ship, design, race, difficulty, power-level and target state to produce attack power, range,
 * shot speed, fire rate, DPS and ability-validity results. Because that last pass reads
 * Language.Current and Game.Instance, Initialize must run after those are available, and Lookup
 * entries are null until it has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipSystemTypeData
{
    /// <summary>
    /// Indexed by the integer value of a ShipSystemType and sized by the Length sentinel, so each
    /// enum value below Length has a slot. Every slot stays null until Initialize fills it.
    /// </summary>
    public static ShipSystemTypeData[] Lookup = new ShipSystemTypeData[(int)ShipSystemType.Length];
    /// <summary>
    /// Initialize sets this flag before it builds any entry. A second call therefore returns at
    /// once, even if the first call threw partway through and left later slots null.
    /// </summary>
    private static bool HasInitialized;

    // Fields
    public readonly ShipSystemType Type;
    /// <summary>
    /// Each case may set this, and it starts as Weapon. Near the end of the constructor it is
    /// reclassified. A system with a ShotType becomes Weapon unless it is PlayerDirectedWeapon.
    /// Otherwise, a system that deploys drones becomes DroneBay.
    /// </summary>
    public readonly ShipSystemCategory Category;
    /// <summary>
    /// Filled from the language table under the key "ShipSystem_" + type + "_Name" at the end of
    /// the constructor. For None and Length the constructor returns before that, so these two keep
    /// their initial value.
    /// </summary>
    public readonly string Name;
    public readonly string Abbreviation ;
    /// <summary>
    /// Looked up only for systems with a flagship ability type other than None, or with the
    /// PlayerDirectedWeapon category. The key is built from the type name plus
    /// "_SpecialAbilityDesc".
    /// </summary>
    public readonly string SpecialAbilityDescription;
    public readonly PlayerFlagshipAbilityType FlagshipAbilityType;
    public readonly Expansion AssociatedExpansion;
    /// <summary>
    /// Loaded only for flagship abilities whose AssociatedExpansion reports Installed. All other
    /// systems leave this null, so readers must handle a missing icon.
    /// </summary>
    public readonly GameImage SpecialAbilityIcon ;
    public readonly ShotType ShotType ;
    public readonly float DamageMultiplierVsShields;
    public readonly float DamageMultiplierVsHull;
    /// <summary>
    /// This is a table value. The constructor zeroes it for categories other than Weapon and
    /// PlayerDirectedWeapon, and then doubles it. GetAttackPower multiplies it into a base of 1800.
    /// Example: 0.6 in a case becomes 1.2, which gives 2160 before any ship or design factors.
    /// </summary>
    public readonly float AttackMultiplier;
    /// <summary>
    /// Halved at the end of the constructor. GetWeaponFireRate returns twice the stored value, so a
    /// case value of 0.5 is stored as 0.25 and reported as a fire rate of 0.5.
    /// </summary>
    public readonly float FireRateMultiplier;
    /// <summary>
    /// Defaults to -1. GetDPS treats exactly 1 as a special case and leaves out the fire-rate
    /// factor, so single-use systems are valued per shot rather than per second.
    /// </summary>
    public readonly int BaseMaxAmmunition ;
    public readonly int OverrideWeaponChargeTurns;
    /// <summary>
    /// GetDPS multiplies by this count, except when FiresAtMostOneShotPerTarget is set and a target
    /// ship is given. Cases that set spread or sine arrays set this count in the same place.
    /// </summary>
    public readonly int NumberOfShotsPerSalvo;
    /// <summary>
    /// Cases give a capacity only together with a drone type in CanDeployDroneOfType. Any system
    /// with a drone type other than None gets ShotSpeedMultiplier forced to 1 at the end of the
    /// constructor.
    /// </summary>
    public readonly int MaxDroneCapacity ;
    public readonly ShipType CanDeployDroneOfType;
    public readonly FlockFormationType DeployDrone_Formation ;
    public readonly FlockBehaviorType DeployDrone_Behavior ;
    public readonly int DisablesAllTargetSystemsForTurns;
    /// <summary>
    /// When this is true and GetDPS is given a target ship, the salvo count is not multiplied in,
    /// so DPS against one ship counts a single shot.
    /// </summary>
    public readonly bool FiresAtMostOneShotPerTarget;
    /// <summary>
    /// ApplyShipSpecificMultipliersToAttackPower raises the damage to at least the target's current
    /// shield strength when this is set. Only MegaLance_Beam sets it.
    /// </summary>
    public readonly bool KillsShieldsIfHitsThem;
    public readonly bool IgnoresShields;
    /// <summary>
    /// A value of 0 or less forces ShotSpeedMultiplier to 1 at the end of the constructor. A value
    /// above 1 on a player ability or player-directed weapon only writes a warning to the debug
    /// log.
    /// </summary>
    public readonly float RangeToLiveMultiplier;
    /// <summary>
    /// Defaults to 15. Only StrangeLoopEnergy and the two Crawler types raise it, to 1000.
    /// </summary>
    public readonly float TimeToLive;
    /// <summary>
    /// Each instance builds its own list in the constructor, so the Add calls in one case only
    /// touch that type's data. Entries are built with a modifier type and a turn count.
    /// </summary>
    public readonly List<TemporaryShipModifierEntry> OnHitTemporaryModifiers;
    /// <summary>
    /// Effects on the combat as a whole, each with a turn count. Only some of the expansion
    /// abilities add entries here.
    /// </summary>
    public readonly List<TemporaryCombatModifierEntry> OnUseTemporaryCombatModifiers;
    /// <summary>
    /// The default of 10000000 is high enough to leave the maximum effectively open. The
    /// constructor never changes it.
    /// </summary>
    public readonly int FlagshipAbilityMaxYearForUnlock;
    /// <summary>
    /// Defaults to 0. The abilities in this table raise it to values such as 1, 3, 9, 18, 27 or 36.
    /// </summary>
    public readonly int FlagshipAbilityMinYearForUnlock;
    public readonly List<ShipType> AppliesToShipTypes;
    /// <summary>
    /// Starts empty. Only Stunner and SlowingField add scales to it.
    /// </summary>
    public readonly List<ShipScale> AppliesToShipScales;
    /// <summary>
    /// SetPlayerSystemUseSounds replaces the whole array. If it is still null after the switch,
    /// drone bays get a default sound, and every other system writes a missing-sounds line to the
    /// debug log.
    /// </summary>
    public string[] PlayerSystemUseSounds;
    public string[] EnemySystemUseSounds ;
    /// <summary>
    /// Starts at 0. After the switch, values above 1 pass through Mat.AdjustSeverityAround1Float
    /// with 2f. The value is then forced to 1 for insta-fire shot types, drone-deploying systems
    /// and systems with a range-to-live of zero or less. GetShotSpeed multiplies it into a base of
    /// 150.
    /// </summary>
    public readonly float ShotSpeedMultiplier;
    /// <summary>
    /// Where set, there is one entry per shot in the salvo: two for the SineShot types and four for
    /// SineTurretWeapon. The center variants go back to null and fire a single shot.
    /// </summary>
    public readonly float[] ShotSineMagnitude;
    public readonly WeaponRange RangeActual;
    /// <summary>
    /// Only a few cases set this. If it still equals WeaponRange.None after the switch, it is
    /// copied from RangeActual. GetAttackRange picks between the two fields through its
    /// IsForActualInsteadOfDoNotFireUntil flag.
    /// </summary>
    public readonly WeaponRange RangeDoNotFireUntil;
    /// <summary>
    /// Null unless a case sets it. The spread tables put the center shot first and then alternate
    /// sides, for example {0, 30, -30} for three shots or {0, 25, -25, 50, -50} for five.
    /// </summary>
    public readonly int[] ForcedAngleOffsetDegreesByShotIndex;
    public readonly bool DestroysDebrisOnContact;
    public readonly float DamageThroughShieldsMultiplier;
    public readonly bool HitsAllIntersectingTargets;
    public readonly float TimeUntilBurstPattern;
    /// <summary>
    /// Used with TimeUntilBurstPattern by the burst-shot types. The large variants use 17 angles in
    /// 15-degree steps.
    /// </summary>
    public readonly int[] BurstAngles;
    public readonly bool IsNotStoppedByDebris;
    public readonly bool InterceptsOtherShots;
    public readonly DamageType DamageType ;
    public readonly bool FiresFromAnyRange;
    public readonly bool FiresSalvoSequentially;
    public readonly int ShotAreaOfEffect;
    public readonly float ShotSticksForSeconds;
    public readonly bool ShotsDestroyOtherShots;
    /// <summary>
    /// Forced true at the end of the constructor when RangeActual resolves to a range of 6000 or
    /// more. That applies to IonCannon, OrbitalBomb and the SineShot secondary ships.
    /// </summary>
    public readonly bool DoesNotDrawRangeCircle;
    public readonly bool TargetsHighestHealthTarget;
    public readonly bool TargetsCenterpiecesFirst;
    public readonly bool TargetsUnshieldedFlagshipsFirst;
    public readonly bool TargetsShieldedFlagshipsFirst;
    public readonly bool IsLockOnWeapon;
    public readonly bool AOEHitsFriendlyTargets;
    public readonly bool DestroysParentShipOnUse ;
    public readonly bool TargetsAlliedDrones ;
    public readonly bool TargetsMustHaveLessThanFullHealth ;
    /// <summary>
    /// When this is still 0 and Cone has a positive angular width, the constructor sets it to 360
    /// minus half that width. For example, a width of 90 would give 315.
    /// </summary>
    public readonly int LimitedAngleConeStartDegrees ;
    public readonly FiringCone Cone ;
    public readonly bool IsPlanetaryBombingWeapon ;
    public readonly bool RequiresGravityWell ;
    public readonly bool IsDisabledDuringDuels ;
    public readonly bool AppliesOnlyToOwnSide ;
    public readonly bool AppliesOnlyToOwnAndAlliedSides ;
    public readonly bool AppliesOnlyToSidesUserIsHostileTowards ;
    public readonly bool AppliesOnlyToSelf;
    public readonly bool DoesNotApplyToSelf ;
    public readonly bool OnlyTargetsNearestFlagship ;
    public readonly bool ShotIsNotStoppedByHitting ;
    public readonly bool DoesEnvironmentalDamage ;
    public readonly bool DoesNotApplyToCenterpieces ;
    public readonly bool OnlyAppliesToCenterpieces ;
    public readonly ShipSystemType AddsWeaponType ;
    public readonly bool IsDumbfire ;
    public readonly bool OnlyFiresOnDeath ;
    public readonly InfluenceFactorType OnKill_InfluenceTypeIfCausedByPlayer ;
    public readonly int OnKill_InfluenceAmountIfCausedByPlayer ;
    public readonly bool RestoresAllShieldsToAffectedTargets ;
    public readonly bool CanShotsCalculateInterceptCourses;
    /// <summary>
    /// Compared by enum order in ApplyShipSpecificMultipliersToAttackPower, which returns 0 for a
    /// target whose scale compares below this bound. Defaults to Small, and the sniper types and
    /// MultipleLaunchRocketSystem raise it to Large.
    /// </summary>
    public ShipScale CanOnlyTargetShipsOfScaleAndUp;
    /// <summary>
    /// The matching upper bound, which defaults to Unique. The anti-swarm lasers lower it to Small,
    /// so only targets at or below that scale get non-zero damage.
    /// </summary>
    public ShipScale CanOnlyTargetShipsOfScaleAndDown;
    /// <summary>
    /// When set, GetAttackRange returns the table range floored and applies no ship, design,
    /// difficulty or power-level bonus.
    /// </summary>
    public readonly bool RangeIsStrict;
    public readonly BulletPattern SpecialBulletPattern;

    // Methods
    public ShipSystemTypeData(ShipSystemType Type)
    {
        // Every field gets a default before the switch, so each case only writes what differs.
        // Several cases rely on these defaults being present because they scale them with *=
        // instead of assigning.
        this.Name = "";
        this.SpecialAbilityDescription = "";
        this.Abbreviation = "";
        this.ShotType = global::ShotType.None;
        this.DamageMultiplierVsShields = 1f;
        this.DamageMultiplierVsHull = 1f;
        this.AttackMultiplier = 1f;
        this.FireRateMultiplier = 1f;
        // -1 stays for every system that never sets ammunition. GetDPS only compares against 1, so
        // -1 and other values all keep the fire-rate factor.
        this.BaseMaxAmmunition = -1;
        this.DeployDrone_Formation = FlockFormationType.FollowTheLeader;
        this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
        this.RangeToLiveMultiplier = 1f;
        // The default lifetime for every system except the few that raise it.
        this.TimeToLive = 15f;
        // Each instance gets its own list, so the Add calls in the cases and in the expansion
        // group stay with this type.
        this.OnHitTemporaryModifiers = new List<TemporaryShipModifierEntry>();
        this.OnUseTemporaryCombatModifiers = new List<TemporaryCombatModifierEntry>();
        this.FlagshipAbilityMaxYearForUnlock = 10000000;
        this.FlagshipAbilityMinYearForUnlock = 0;
        this.AppliesToShipTypes = new List<ShipType>();
        this.AppliesToShipScales = new List<ShipScale>();
        // Zero here means no speed. Cases with projectiles set it, and the end-of-constructor pass
        // forces it to 1 for systems that need no travel speed.
        this.ShotSpeedMultiplier = 0f;
        this.ShotSineMagnitude = null;
        this.ForcedAngleOffsetDegreesByShotIndex = null;
        this.ShotSticksForSeconds = 0f;
        this.ShotsDestroyOtherShots = false;
        this.DoesNotDrawRangeCircle = false;
        this.TargetsHighestHealthTarget = false;
        this.TargetsCenterpiecesFirst = false;
        this.TargetsUnshieldedFlagshipsFirst = false;
        this.TargetsShieldedFlagshipsFirst = false;
        this.IsLockOnWeapon = false;
        this.AOEHitsFriendlyTargets = false;
        this.DestroysParentShipOnUse = false;
        this.TargetsAlliedDrones = false;
        this.TargetsMustHaveLessThanFullHealth = false;
        this.LimitedAngleConeStartDegrees = 0;
        this.IsPlanetaryBombingWeapon = false;
        this.RequiresGravityWell = false;
        this.IsDisabledDuringDuels = false;
        this.AppliesOnlyToOwnSide = false;
        this.AppliesOnlyToOwnAndAlliedSides = false;
        this.AppliesOnlyToSidesUserIsHostileTowards = false;
        this.AppliesOnlyToSelf = false;
        this.DoesNotApplyToSelf = false;
        this.OnlyTargetsNearestFlagship = false;
        this.ShotIsNotStoppedByHitting = false;
        this.DoesEnvironmentalDamage = false;
        this.DoesNotApplyToCenterpieces = false;
        this.OnlyAppliesToCenterpieces = false;
        this.AddsWeaponType = global::ShipSystemType.None;
        this.IsDumbfire = false;
        this.OnlyFiresOnDeath = false;
        this.OnKill_InfluenceAmountIfCausedByPlayer = 0;
        this.RestoresAllShieldsToAffectedTargets = false;
        this.CanShotsCalculateInterceptCourses = false;
        // These defaults are the widest pair of bounds, so the scale check in
        // ApplyShipSpecificMultipliersToAttackPower only rejects targets when a case narrows one
        // of them.
        this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Small;
        this.CanOnlyTargetShipsOfScaleAndDown = ShipScale.Unique;
        this.RangeIsStrict = false;
        this.SpecialBulletPattern = BulletPattern.None;
        // Assigned before the switch so the exception in the default branch reports the actual
        // value.
        this.Type = Type;
        this.Category = ShipSystemCategory.Weapon;
        // Guards the post-switch normalization. Only the None and Length cases leave the
        // constructor before that pass, by returning.
        bool doScalerBonuses = true;
        switch (Type)
        {
            // None and Length still get an entry in Lookup (Length only if constructed directly).
            // Returning here leaves them with only the defaults above: no name lookup, no icon and
            // no derived adjustments.
            case ShipSystemType.None:
            case ShipSystemType.Length:
                {
                    doScalerBonuses = false;
                    return;
                }
            // Player-directed flak spread that fires 19 shots per salvo. The offset table widens
            // outward from the center shot with alternating signs.
            case ShipSystemType.PlayerDirected_Spreadshot:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    this.ShotType = global::ShotType.BulletDouble;
                    this.DamageType = global::DamageType.Flak;
                    this.AttackMultiplier = 0.5f;
                    this.FireRateMultiplier = 1f;
                    this.ShotSpeedMultiplier = 22f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 19;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.ForcedAngleOffsetDegreesByShotIndex  = new int[] { 0, -2, 2, -4, 4, -6, 6, -10, 10, -12, 12, -16, 16, -20, 20, -24, 24, -30, 30, -32, 32, -34, 34, -38, 38, -40, 40 };
                    // A two-argument call stores both names, so PlayerSystemUseSounds is non-null
                    // and the missing-sounds check after the switch stays silent.
                    this.SetPlayerSystemUseSounds("ExplosivePop1", "ExplosivePop2");
                    break;
                }
            // Both minigun types share this base, and the inner switch overrides only what
            // differs. The secondary-ships variant sets its Category back to Weapon. That keeps it
            // out of the player-directed handling, namely the power-level multipliers in
            // GetAttackPower and GetAttackRange and the forced debris destruction.
            case ShipSystemType.PlayerDirected_Minigun:
            case ShipSystemType.Operation_Minigun_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.ShotType = global::ShotType.BulletDouble;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 12f;
                    this.RangeActual = WeaponRange._1200;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 20f;
                    this.CanShotsCalculateInterceptCourses = true;
                    // Nested switch on the same Type. Only the two listed values reach this point,
                    // so each one matches exactly one inner case.
                    switch (Type)
                    {
                        case ShipSystemType.PlayerDirected_Minigun:
                            {
                                this.RangeActual = WeaponRange._1400;
                                this.AttackMultiplier = 1.5f;
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.SetPlayerSystemUseSounds("BulletDull1", "BulletDull2", "BulletDull3", "BulletDull4");
                                break;
                            }
                        case ShipSystemType.Operation_Minigun_SecondaryShips:
                            {
                                this.Category = ShipSystemCategory.Weapon;
                                // One twelfth of the shared base. After the doubling at the end of
                                // the constructor this is 1/6, which gives 300 base attack power.
                                this.AttackMultiplier = 1f / 12f;
                                // Passing a single argument keeps PlayerSystemUseSounds non-null,
                                // so the missing-sounds log after the switch is not triggered for
                                // this system.
                                this.SetPlayerSystemUseSounds("");
                                break;
                            }
                    }
                    break;
                }
            // Keeps the default Weapon category. 2/3 attack becomes 4/3 after the
            // end-of-constructor doubling.
            case ShipSystemType.Operation_Singleshot_SecondaryShips:
                {
                    this.ShotType = global::ShotType.BulletSingle;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 2f / 3f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._1200;
                    this.NumberOfShotsPerSalvo = 1;
                    this.SetPlayerSystemUseSounds("");
                    this.ShotSpeedMultiplier = 15f;
                    this.CanShotsCalculateInterceptCourses = true;
                    break;
                }
            // Shots are stopped neither by debris nor by hitting, and they destroy other shots. As
            // a PlayerDirectedWeapon it also gets DestroysDebrisOnContact at the end of the
            // constructor.
            case ShipSystemType.PlayerDirected_ArmorPiercing:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    this.ShotType = global::ShotType.Piercing;
                    this.DamageType = global::DamageType.Piercing;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 2.5f;
                    this.ShotSpeedMultiplier = 18f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotsDestroyOtherShots = true;
                    this.IsNotStoppedByDebris = true;
                    this.ShotIsNotStoppedByHitting = true;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.SetPlayerSystemUseSounds("ExplosivePop1", "ExplosivePop2");
                    break;
                }
            // Attack is 7/6 before doubling. DamageMultiplierVsShields 4 applies in
            // ApplyShipSpecificMultipliersToAttackPower only while the target's current shield
            // strength is above 0.
            case ShipSystemType.PlayerDirected_EnergyBlaster:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 1f + (1f / 6f);
                    this.FireRateMultiplier = 5f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 17f;
                    this.DestroysDebrisOnContact = true;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.TargetsShieldedFlagshipsFirst = true;
                    this.DamageMultiplierVsShields = 4f;
                    this.SetPlayerSystemUseSounds("ExplosivePop1", "ExplosivePop2");
                    break;
                }
            // Shared base for the player and secondary-ships gravity lances. Shots pass through
            // debris and hit every intersecting target, and unshielded flagships are preferred.
            case ShipSystemType.PlayerDirected_GravityLance:
            case ShipSystemType.Operation_GravityLance_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.ShotType = global::ShotType.GravityLanceWeak;
                    this.DamageType = global::DamageType.Gravity;
                    this.AttackMultiplier = 2.5f;
                    this.FireRateMultiplier = 1.16f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.TargetsUnshieldedFlagshipsFirst = true;
                    switch (Type)
                    {
                        case ShipSystemType.PlayerDirected_GravityLance:
                            {
                                // The player version replaces the shared 2.5 with 10/3, and
                                // quarter damage against shields applies while the target is
                                // shielded.
                                this.AttackMultiplier = 10f / 3f;
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                                this.DamageMultiplierVsShields = 0.25f;
                                break;
                            }
                        case ShipSystemType.Operation_GravityLance_SecondaryShips:
                            {
                                // Like the minigun secondary variant, this one goes back to the
                                // Weapon category. Its ShotSpeedMultiplier of 2 passes through the
                                // severity adjustment because it is above 1.
                                this.Category = ShipSystemCategory.Weapon;
                                this.AttackMultiplier = 1f / 12f;
                                this.ShotSpeedMultiplier = 2f;
                                this.SetPlayerSystemUseSounds("");
                                this.DamageMultiplierVsShields = 0.5f;
                                break;
                            }
                    }
                    break;
                }
            // Two shots per salvo, one for each ShotSineMagnitude entry, with a range of 6000.
            // That range later sets DoesNotDrawRangeCircle.
            case ShipSystemType.Operation_SineShot_SecondaryShips:
            case ShipSystemType.Operation_CenterOfSineShot_SecondaryShips:
                {
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.None;
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 2f / 3f;
                    this.FireRateMultiplier = 0.7f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 2;
                    this.ShotSineMagnitude = new float[] { -800f, 800f };
                    this.SetPlayerSystemUseSounds("");
                    this.ShotSpeedMultiplier = 9f;
				this.CanShotsCalculateInterceptCourses = true;
                    // The center variant keeps the shared values but collapses to one shot with no
                    // sine array, so shot count and array stay consistent.
                    if ( Type == ShipSystemType.Operation_CenterOfSineShot_SecondaryShips ) {
                        this.NumberOfShotsPerSalvo = 1;
                        this.ShotSineMagnitude = null;
                    }
                    break;
                }
            // 1.1/3 is about 0.367 before the end-of-constructor doubling. The ShotType here is
            // Energy, so the category stays Weapon.
            case ShipSystemType.Operation_Sniper_SecondaryShips:
                {
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.None;
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
				this.AttackMultiplier = 1.1f / 3f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._2000;
                    this.ShotSpeedMultiplier = 14f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.SetPlayerSystemUseSounds("");
                    break;
                }
            // Eleven bullet types share this base. The inner switch then adjusts it, mostly with
            // *=, so those factors compound with the group values. SingleBulletWeak has no inner
            // case and keeps the base unchanged.
            case ShipSystemType.SingleBulletWeak:
            case ShipSystemType.TripleBulletWeak:
            case ShipSystemType.TetraBulletWeak:
            case ShipSystemType.ExplosiveBulletWeak:
            case ShipSystemType.TripleBulletStrong:
            case ShipSystemType.TetraBulletStrong:
            case ShipSystemType.SingleBulletInterceptor:
            case ShipSystemType.ExplosiveBulletInterceptor:
            case ShipSystemType.TripleBulletInterceptor:
            case ShipSystemType.SingleBulletWeak_Pirate:
            case ShipSystemType.TetraBulletMiddling:
                {
                    this.SetPlayerSystemUseSounds("SoftShot1", "SoftShot2", "SoftShot3");
                    this.ShotType = global::ShotType.BulletSingle;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 0.6f;
                    this.FireRateMultiplier = 0.5f;
                    this.ShotSpeedMultiplier = 4.5f;
                    this.RangeActual = WeaponRange._1000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    // Nested switch on the same Type. Every value listed above except
                    // SingleBulletWeak has a branch here.
                    switch (Type)
                    {
                        case ShipSystemType.SingleBulletWeak_Pirate:
                            {
                                // 0.5 × 1.5 gives a fire rate of 0.75 before halving. This variant
                                // also turns on intercept courses.
                                this.FireRateMultiplier *= 1.5f;
                                this.CanShotsCalculateInterceptCourses = true;
                                break;
                            }
                        case ShipSystemType.ExplosiveBulletWeak:
                            {
                                // 0.6 × 0.9 = 0.54. The explosive bullet variants all pair a 0.9
                                // attack factor with a 0.01 through-shields multiplier and debris
                                // destruction.
                                this.AttackMultiplier = 0.6f * 0.9f;
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                                this.CanShotsCalculateInterceptCourses = true;
                                break;
                            }
                        // The three interceptor variants replace the group's attack and fire rate
                        // outright instead of scaling them. A third level of switch then adjusts
                        // two of them again.
                        case ShipSystemType.SingleBulletInterceptor:
                        case ShipSystemType.ExplosiveBulletInterceptor:
                        case ShipSystemType.TripleBulletInterceptor:
                            {
                                this.AttackMultiplier = 0.27f;
                                this.FireRateMultiplier = 0.4f;
                                switch (Type)
                                {
                                    case ShipSystemType.ExplosiveBulletInterceptor:
                                        {
                                            // 0.27 × 0.9 = 0.243 before doubling.
                                            this.AttackMultiplier *= 0.9f;
                                            this.DamageThroughShieldsMultiplier = 0.01f;
                                            this.DestroysDebrisOnContact = true;
                                            break;
                                        }
                                    case ShipSystemType.TripleBulletInterceptor:
                                        {
                                            // Fire rate is 0.4 × 0.9 = 0.36 and attack is 0.27 ×
                                            // 0.2 = 0.054 per shot, spread over three shots at 0
                                            // and ±30 degrees.
                                            this.FireRateMultiplier *= 0.9f;
                                            this.NumberOfShotsPerSalvo = 3;
                                            this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };
                                            this.AttackMultiplier *= 0.2f;
                                            break;
                                        }
                                }
                                break;
                            }
                        case ShipSystemType.TripleBulletWeak:
                            {
                                // Fire rate 0.45 and attack 0.12 per shot, spread over three
                                // shots.
                                this.FireRateMultiplier *= 0.9f;
                                this.NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };
                                this.AttackMultiplier *= 0.2f;
                                break;
                            }
                        case ShipSystemType.TripleBulletStrong:
                            {
                                // Same spread as the weak triple, but with 0.54 attack per shot.
                                this.FireRateMultiplier *= 0.9f;
                                this.NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };
                                this.AttackMultiplier *= 0.9f;
                                break;
                            }
                        case ShipSystemType.TetraBulletWeak:
                            {
                                // Five shots at 0, ±25 and ±50 degrees. Fire rate is 0.4, attack
                                // is 0.12, and shot speed is raised from the group's 4.5 to 7.
                                this.FireRateMultiplier *= 0.8f;
                                this.NumberOfShotsPerSalvo = 5;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 25, -25, 50, -50 };
                                this.AttackMultiplier *= 0.2f;
                                this.ShotSpeedMultiplier = 7f;
                                break;
                            }
                        case ShipSystemType.TetraBulletMiddling:
                            {
                                // Unlike the other five-shot variants, this one doubles the group
                                // fire rate to 1.0. Attack is 0.18 per shot.
                                this.FireRateMultiplier *= 2f;
                                this.NumberOfShotsPerSalvo = 5;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 25, -25, 50, -50 };
                                this.AttackMultiplier *= 0.3f;
                                this.ShotSpeedMultiplier = 7f;
                                break;
                            }
                        case ShipSystemType.TetraBulletStrong:
                            {
                                // Fire rate 0.4, attack 0.54 per shot and shot speed 9.
                                this.FireRateMultiplier *= 0.8f;
                                this.NumberOfShotsPerSalvo = 5;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 25, -25, 50, -50 };
                                this.AttackMultiplier *= 0.9f;
                                this.ShotSpeedMultiplier = 9f;
                                break;
                            }
                    }
                    break;
                }
            // Six homing missile types share this base: attack 4, fire rate 0.2 and speed 1.3.
            // HomingMissileWeak has no inner case and keeps the base.
            case ShipSystemType.HomingMissileWeak:
            case ShipSystemType.HomingMissileVeryStrong:
            case ShipSystemType.HomingMissileModerate:
            case ShipSystemType.HomingMissileWeakExplosive:
            case ShipSystemType.HomingMissileModerateExplosive:
            case ShipSystemType.HomingMissileVeryStrongAndFast:
                {
                    // Sounds are set first in the group base, so no branch below needs to repeat
                    // them.
                    this.SetPlayerSystemUseSounds("LowShot1", "LowShot2");
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.AttackMultiplier = 4f;
                    this.FireRateMultiplier = 0.2f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;
                    this.ShotSpeedMultiplier = 1.3f;
                    switch (Type)
                    {
                        case ShipSystemType.HomingMissileWeakExplosive:
                            {
                                // 4 × 0.9 = 3.6, with the usual explosive trio of settings.
                                this.AttackMultiplier *= 0.9f;
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                                break;
                            }
                        case ShipSystemType.HomingMissileModerate:
                        case ShipSystemType.HomingMissileModerateExplosive:
                            {
                                // Attack 8 and a slower speed of 0.5. Being at or below 1, that
                                // speed is not passed through the severity adjustment. The
                                // explosive variant then takes 8 × 0.9 = 7.2.
                                this.AttackMultiplier = 4f * 2f;
                                this.ShotSpeedMultiplier = 0.5f;
                                if (Type == ShipSystemType.HomingMissileModerateExplosive)
                                {
                                    this.AttackMultiplier *= 0.9f;
                                    this.DamageThroughShieldsMultiplier = 0.01f;
                                    this.DestroysDebrisOnContact = true;
                                }
                                break;
                            }
                        case ShipSystemType.HomingMissileVeryStrong:
                            {
                                // Attack 8, and a speed of exactly 1, which the severity
                                // adjustment also leaves alone.
                                this.AttackMultiplier = 4f * 2f;
                                this.ShotSpeedMultiplier = 1f;
                                break;
                            }
                        case ShipSystemType.HomingMissileVeryStrongAndFast:
                            {
                                // 4 × 2 = 8, the same attack as VeryStrong, but with a speed of 4
                                // that is above 1 and therefore gets adjusted.
                                this.AttackMultiplier *= 2f;
                                this.ShotSpeedMultiplier = 4f;
                                break;
                            }
                    }
                    break;
                }
            // Four missiles per salvo with FiresAtMostOneShotPerTarget set. When GetDPS has a
            // target ship, it counts one missile instead of four.
            case ShipSystemType.HomingMissileWeakMulti:
            case ShipSystemType.HomingMissileStrongMulti:
                {
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.FireRateMultiplier = 1f / 2f;
                    this.NumberOfShotsPerSalvo = 4;
                    this.FiresAtMostOneShotPerTarget = true;
                    this.RangeToLiveMultiplier = 5f;
                    this.SetPlayerSystemUseSounds("LowShot1", "LowShot2");
                    switch (Type)
                    {
                        // The group base sets no RangeActual, so each inner case must supply one.
                        case ShipSystemType.HomingMissileWeakMulti:
                            {
                                this.AttackMultiplier = 0.4f;
                                this.RangeActual = WeaponRange._1800;
                                this.ShotSpeedMultiplier = 1f;
                                break;
                            }
                        case ShipSystemType.HomingMissileStrongMulti:
                            {
                                // 0.4 × 2.5 × 5 = 5 per missile, at range 4000 and speed 2.2.
                                this.AttackMultiplier = 0.4f * 2.5f * 5f;
                                this.RangeActual = WeaponRange._4000;
                                this.ShotSpeedMultiplier = 2.2f;
                                break;
                            }
                    }
                    break;
                }
            // Four gravity lance types share this base. After the inner switch, all four are
            // rescaled together below.
            case ShipSystemType.GravityLanceWeak:
            case ShipSystemType.GravityLanceStrong:
            case ShipSystemType.MegaLance_Beam:
            case ShipSystemType.SmugglerGravityLance:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 0.4f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                    switch (Type)
                    {
                        case ShipSystemType.GravityLanceWeak:
                            {
                                // The weak variant swaps to the weak shot visual and uses attack
                                // 0.8.
                                this.ShotType = global::ShotType.GravityLanceWeak;
                                this.AttackMultiplier = 0.8f;
                                break;
                            }
                        case ShipSystemType.MegaLance_Beam:
                            {
                                this.ShotType = global::ShotType.GravityLanceStrong;
                                this.AttackMultiplier = 4f;
                                // Any hit is raised to at least the target's shield strength.
                                // Centerpieces are targeted first, and the 110 cone later sets
                                // LimitedAngleConeStartDegrees.
                                this.KillsShieldsIfHitsThem = true;
                                this.TargetsCenterpiecesFirst = true;
                                this.Cone = FiringCone._110;
                                break;
                            }
                        case ShipSystemType.SmugglerGravityLance:
                            {
                                this.ShotType = global::ShotType.GravityLanceStrong;
                                // Attack 2, fire rate 1.5 and range 1400, before the shared
                                // rescale below.
                                this.AttackMultiplier = 1f * 2f;
                                this.FireRateMultiplier = 1.5f;
                                this.RangeActual = WeaponRange._1400;
                                break;
                            }
                    }
                    
                    // Applied to every type in this group after its variant values, so each shot
                    // hits three times as hard while firing a third as often. Example:
                    // GravityLanceWeak goes from 0.8 and 0.4 to 2.4 and about 0.133. After the
                    // end-of-constructor doubling and halving, that is 4.8 and about 0.067.
                    this.AttackMultiplier *= 3f;
                    this.FireRateMultiplier /= 3f;
                    break;
                }
            // This case sets no ShotType and leaves Category at the default Weapon. The zeroing
            // check after the switch therefore keeps its default attack of 1, which is doubled to
            // 2. It becomes DroneBay only at the later reclassification, because it has a drone
            // type.
            case ShipSystemType.InterceptorBay:
                {
                    this.CanDeployDroneOfType = ShipType.Interceptor;
                    this.SetPlayerSystemUseSounds("ScaryEnemy");
                    this.DamageType = global::DamageType.Deployment;
                    this.MaxDroneCapacity = 30;
                    this.FireRateMultiplier = 0.05f;
                    this.NumberOfShotsPerSalvo = 3;
                    this.RangeToLiveMultiplier = 4f;
                    break;
                }
            // Four ranged drone bays share a base fire rate of 0.05. The inner cases scale it
            // further: Monitor to 0.035, Predator to 0.025 and Claymore to 0.015, before halving.
            case ShipSystemType.CutterBay_Ranged:
            case ShipSystemType.MonitorBay_Ranged:
            case ShipSystemType.PredatorBay_Ranged:
            case ShipSystemType.ClaymoreBay_Ranged:
                {
                    this.DamageType = global::DamageType.Deployment;
                    this.SetPlayerSystemUseSounds("ScaryEnemy");
                    this.FireRateMultiplier = 0.05f;
                    this.RangeToLiveMultiplier = 4f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeActual = WeaponRange._2000;
                    switch (Type)
                    {
                        case ShipSystemType.CutterBay_Ranged:
                            {
                                this.CanDeployDroneOfType = ShipType.Cutter;
                                this.MaxDroneCapacity = 10;
                                this.NumberOfShotsPerSalvo = 3;
                                break;
                            }
                        case ShipSystemType.MonitorBay_Ranged:
                            {
                                this.CanDeployDroneOfType = ShipType.Monitor;
                                this.MaxDroneCapacity = 8;
                                this.FireRateMultiplier *= 0.7f;
                                this.NumberOfShotsPerSalvo = 2;
                                break;
                            }
                        case ShipSystemType.PredatorBay_Ranged:
                            {
                                this.CanDeployDroneOfType = ShipType.Predator;
                                this.MaxDroneCapacity = 7;
                                this.FireRateMultiplier *= 0.5f;
                                break;
                            }
                        case ShipSystemType.ClaymoreBay_Ranged:
                            {
                                this.CanDeployDroneOfType = ShipType.Claymore;
                                this.MaxDroneCapacity = 5;
                                this.FireRateMultiplier *= 0.3f;
                                break;
                            }
                    }
                    break;
                }
            // Eight shots, one for each offset in 45-degree steps on both sides plus 180. Together
            // they cover the full circle around the ship.
            case ShipSystemType.LaserRing:
                {
                    this.ShotType = global::ShotType.DoubleLaser;
                    this.DamageType = global::DamageType.Laser;
                    this.AttackMultiplier = 0.9f;
                    this.FireRateMultiplier = 0.7f;
                    this.ShotSpeedMultiplier = 10f;
                    this.RangeActual = WeaponRange._1000;
                    this.NumberOfShotsPerSalvo = 8;
                    this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 45, -45, 90, -90, 135, -135, 180 };
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds("ThunderPlate1", "ThunderPlate2", "ThunderPlate3");
                    break;
                }
            // Interceptor missiles shoot down other shots and start with 200 ammunition.
            case ShipSystemType.InterceptorMissile:
            case ShipSystemType.MissileShield_InterceptorMissiles:
                {
                    this.ShotType = global::ShotType.InterceptorMissile;
                    this.DamageType = global::DamageType.Tracking;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 1f;
                    this.ShotSpeedMultiplier = 14f;
                    this.RangeActual = WeaponRange._1000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.BaseMaxAmmunition = 200;
                    this.InterceptsOtherShots = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds("Rocket");
                    switch (Type)
                    {
                        case ShipSystemType.MissileShield_InterceptorMissiles:
                            {
                                // The missile shield variant fires 30 missiles per salvo at a
                                // fifth of the rate. 200 × 10 gives 2000 ammunition, within a 170
                                // cone.
                                this.FireRateMultiplier *= 0.2f;
                                this.NumberOfShotsPerSalvo = 30;
                                this.BaseMaxAmmunition *= 10;
                                this.Cone = FiringCone._170;
                                break;
                            }
                    }
                    break;
                }
            // Four long-range types share this base. Each one can only target ships at Large scale
            // or above, because ApplyShipSpecificMultipliersToAttackPower returns 0 against
            // anything smaller.
            case ShipSystemType.SniperBullet:
            case ShipSystemType.TripleSniperBullet:
            case ShipSystemType.VelociterSniperTurret:
            case ShipSystemType.SpyProbeSniperTurret:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;

                    this.AttackMultiplier = 1.1f;
                    this.FireRateMultiplier = 0.5f; 
                    this.RangeActual = WeaponRange._2000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.ShotSpeedMultiplier = 14f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Large;
                    this.SetPlayerSystemUseSounds("Gunshot", "Gunshot2");
                    switch (Type)
                    {
                        case ShipSystemType.TripleSniperBullet:
                            {
                                // Three shots at 0 and ±10 degrees, with attack and fire rate each
                                // at 0.9 of the base: 0.99 and 0.45.
                                this.AttackMultiplier *= 0.9f;
                                this.FireRateMultiplier *= 0.9f;
                                this.NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex  = new int[] { 0, 10, -10 };
                                break;
                            }
                        case ShipSystemType.VelociterSniperTurret:
                            {
                                // The turret variants switch to concussive shots that destroy
                                // other shots and reach range 4000. They keep the Large-and-up
                                // target restriction from the group base.
                                this.ShotType = global::ShotType.Concussive;
                                this.DamageType = global::DamageType.Concussive;
                                this.ShotsDestroyOtherShots = true;
                                this.ShotSpeedMultiplier = 8f;
                                this.AttackMultiplier = 2f;
                                this.FireRateMultiplier = 2f;
                                this.RangeActual = WeaponRange._4000;
                                break;
                            }
                        case ShipSystemType.SpyProbeSniperTurret:
                            {
                                this.ShotType = global::ShotType.Concussive;
                                this.DamageType = global::DamageType.Concussive;
                                this.ShotsDestroyOtherShots = true;
                                this.AttackMultiplier = 3f;
                                this.FireRateMultiplier = 1f;
                                this.ShotSpeedMultiplier = 8f;
                                this.RangeActual = WeaponRange._4000;
                                break;
                            }
                    }
                    break;
                }
            // Range 4000 within a 90 cone, with the same Large-and-up restriction as the sniper
            // group. ShotSpeedMultiplier is assigned twice here, and 14 is the value that remains.
            case ShipSystemType.SniperCannon:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.RangeActual = WeaponRange._4000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.ShotSpeedMultiplier = 2f;
                    this.FireRateMultiplier = 0.5f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 2f;
                    this.ShotSpeedMultiplier = 14f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Large;
                    this.Cone = FiringCone._90;
                    this.SetPlayerSystemUseSounds("ExplosivePop1", "ExplosivePop2");
                    break;
                }
            // Burst types fire a salvo that splits along BurstAngles after TimeUntilBurstPattern
            // seconds. The base fires 10 shots with 9 listed angles.
            case ShipSystemType.BurstShot:
            case ShipSystemType.BurstShotLarge:
            case ShipSystemType.Scattershot_Burst:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 0.5f;
                    this.FireRateMultiplier = 0.2f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 10;
                    this.TimeUntilBurstPattern = 0.8f;
                    this.BurstAngles = new int[] { 0, 30, 60, -30, -60, 90, 120, -90, -120 };
                    this.RangeToLiveMultiplier = 8f;
                    this.ShotSpeedMultiplier = 5f;
                    this.SetPlayerSystemUseSounds("ThunderPlate1", "ThunderPlate2", "ThunderPlate3");
                    switch (Type)
                    {
                        case ShipSystemType.BurstShotLarge:
                            {
                                // The large variant fires 17 shots with 17 angles in 15-degree
                                // steps.
                                this.NumberOfShotsPerSalvo = 17;
                                this.BurstAngles = new int[] { 0, 15, 30, 45, 60, 75, -15, -30, -45, -60, -75, 90, 105, 120, -90, -105, -120 };
                                break;
                            }
                        case ShipSystemType.Scattershot_Burst:
                            {
                                this.ShotType = global::ShotType.BulletSingle;
                                this.DamageType = global::DamageType.Flak;
                                this.RangeActual = WeaponRange._1400;
                                this.NumberOfShotsPerSalvo = 17;
                                // The scattershot version uses flak bullets and splits almost at
                                // once, after 0.02 seconds instead of 0.8.
                                this.TimeUntilBurstPattern = 0.02f;
                                this.RangeToLiveMultiplier = 4f;
                                this.BurstAngles = new int[] { 0, 15, 30, 45, 60, 75, -15, -30, -45, -60, -75, 90, 105, 120, -90, -105, -120 };
                                break;
                            }
                    }
                    break;
                }
            // DamageMultiplierVsHull 0 means ApplyShipSpecificMultipliersToAttackPower gives zero
            // damage once the target's shield strength is 0 or less. Against unshielded targets
            // the bolt counts for nothing.
            case ShipSystemType.FastEnergyBolt:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 0.4f;
                    this.FireRateMultiplier = 0.5f;
                    this.ShotSpeedMultiplier = 9f;
                    this.RangeActual = WeaponRange._1200;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 10f;
                    this.DamageMultiplierVsHull = 0f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.SetPlayerSystemUseSounds("ZapEcho");
                    break;
                }
            // Sine shots at range 1600 with a long range-to-live of 60. As in the secondary-ships
            // group, the center variant drops to one shot with a null sine array.
            case ShipSystemType.SineShot:
            case ShipSystemType.CenterOfSineShot:
            case ShipSystemType.SineTurretWeapon:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._1600;
                    this.NumberOfShotsPerSalvo = 2;
                    this.ShotSineMagnitude = new float[] { -800f, 800f };
                    this.RangeToLiveMultiplier = 60f;
                    this.ShotSpeedMultiplier = 4f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.SetPlayerSystemUseSounds("TinySnapShot", "TinySnapShot2");
                    switch (Type)
                    {
                        case ShipSystemType.CenterOfSineShot:
                            {
                                this.NumberOfShotsPerSalvo = 1;
                                this.ShotSineMagnitude = null;
                                break;
                            }
                        case ShipSystemType.SineTurretWeapon:
                            {
                                // The turret variant fires four concussive shots, one per entry of
                                // its four-value sine array. Fire rate is 0.25 and attack is 3.
                                this.ShotType = global::ShotType.Concussive;
                                this.DamageType = global::DamageType.Concussive;
                                this.NumberOfShotsPerSalvo = 4;
                                this.FireRateMultiplier = 0.25f;
                                this.ShotSpeedMultiplier = 7f;
                                this.AttackMultiplier = 3f;
                                this.ShotSineMagnitude = new float[] { -1000f, 1000f, -1400f, 1400f };
                                break;
                            }
                    }
                    break;
                }
            // Disruptor shots carry a full through-shields multiplier of 1. Both types share
            // attack 2 and a quarter fire rate, and only the player version changes them.
            case ShipSystemType.DisruptorShot:
            case ShipSystemType.PlayerDirected_DisruptorShot:
                {
                    this.ShotType = global::ShotType.Disruptor;
				this.DamageType = global::DamageType.Laser;
                this.AttackMultiplier = 2f;
                    this.FireRateMultiplier = 1f / 4f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.DamageThroughShieldsMultiplier = 1f;
                    this.ShotSpeedMultiplier = 3.5f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.SetPlayerSystemUseSounds("Sparks1", "Sparks2", "SparksHit");
                    switch (Type)
                    {
                        case ShipSystemType.DisruptorShot:
                            {
                                this.RangeToLiveMultiplier = 4f;
                                this.RangeActual = WeaponRange._1000;
                                break;
                            }
                        case ShipSystemType.PlayerDirected_DisruptorShot:
                            {
                                // Player-directed version: a fire rate of 7 becomes 3.5 after
                                // halving, and an attack of 5/6 becomes 5/3 after doubling.
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.RangeActual = WeaponRange._1000;
                                this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                                this.FireRateMultiplier = 7f;
                                this.AttackMultiplier = 5f / 6f;
                                this.ShotSpeedMultiplier = 14f;
                                break;
                            }
                    }
                    break;
                }
            // Eight gun types share a base that fires three laser shots in sequence. The inner
            // switch changes the shot count or the shot type per variant. Multigun itself has no
            // inner case.
            case ShipSystemType.Multigun:
            case ShipSystemType.ExplosiveMultigun:
            case ShipSystemType.TripleMultigun:
            case ShipSystemType.SkylaxianMultigun:
            case ShipSystemType.BountyHunterGun:
            case ShipSystemType.WallTurretWeapon:
            case ShipSystemType.ModelTWallWeapon:
            case ShipSystemType.WarlordGun:
                {
                    this.ShotType = global::ShotType.DoubleLaser;
                    this.DamageType = global::DamageType.Laser;
                    this.AttackMultiplier = 0.6f;
                    this.FireRateMultiplier = 0.5f;
                    this.ShotSpeedMultiplier = 3.5f;
                    this.RangeActual = WeaponRange._1000;
                    this.FiresSalvoSequentially = true;
                    this.NumberOfShotsPerSalvo = 3;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds("BulletDull1", "BulletDull2", "BulletDull3", "BulletDull3");
                    switch (Type)
                    {
                        case ShipSystemType.ExplosiveMultigun:
                            {
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                                break;
                            }
                        case ShipSystemType.TripleMultigun:
                            {
                                this.FireRateMultiplier *= 0.9f;
                                // 3 × 3 gives nine shots per salvo at 0.9 of the base fire rate.
                                this.NumberOfShotsPerSalvo *= 3;
                                break;
                            }
                        case ShipSystemType.SkylaxianMultigun:
                            {
                                // 0.6 × 1.4 = 0.84 attack and 0.5 × 2 = 1.0 fire rate, with nine
                                // shots and range 1400.
                                this.AttackMultiplier = 0.6f * 1.4f;
                                this.FireRateMultiplier = 0.5f * 2f;
                                this.NumberOfShotsPerSalvo *= 3;
                                this.RangeActual = WeaponRange._1400;
                                break;
                            }
                        case ShipSystemType.BountyHunterGun:
                            {
                                this.ShotType = global::ShotType.BountyHunterShot;
                                // A single heavy shot with attack 2.4 and fire rate 1.25 at range
                                // 2000. WarlordGun below repeats this and only raises the shot
                                // speed to 5.5.
                                this.AttackMultiplier = 0.6f * 4f;
                                this.FireRateMultiplier = 0.5f * 2.5f;
                                this.NumberOfShotsPerSalvo = 1;
                                this.RangeActual = WeaponRange._2000;
                                break;
                            }
                        case ShipSystemType.WarlordGun:
                            {
                                this.ShotType = global::ShotType.BountyHunterShot;
                                this.AttackMultiplier = 0.6f * 4f;
                                this.FireRateMultiplier = 0.5f * 2.5f;
                                this.NumberOfShotsPerSalvo = 1;
                                this.ShotSpeedMultiplier = 5.5f;
                                this.RangeActual = WeaponRange._2000;
                                break;
                            }
                        case ShipSystemType.WallTurretWeapon:
                        case ShipSystemType.ModelTWallWeapon:
                            {
                                // The wall turrets fire 18 flak shots per salvo with no tracking.
                                // The ModelT wall only raises the shot speed from 5 to 7.
                                this.ShotType = global::ShotType.BulletDouble;
                                this.DamageType = global::DamageType.Flak;
                                this.FireRateMultiplier = 1f / 4f;
                                this.NumberOfShotsPerSalvo = 18;
                                this.ShotSpeedMultiplier = 5f;
                                this.IsDumbfire = true;
                                this.RangeActual = WeaponRange._1400;
                                if (Type == ShipSystemType.ModelTWallWeapon)
                                {
                                    this.ShotSpeedMultiplier = 7f;
                                }
                                break;
                            }
                    }
                    break;
                }
            // Follows the StrangeLoop bullet pattern with a TimeToLive of 1000 instead of the
            // default 15.
            case ShipSystemType.StrangeLoopEnergy:
                {
                    this.ShotType = global::ShotType.Pointer;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 1f * 2f;
                    this.FireRateMultiplier = 1f / 2f;
                    this.RangeActual = WeaponRange._1600;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 4f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.SpecialBulletPattern = BulletPattern.StrangeLoop;
                    this.RangeToLiveMultiplier = 60f;
                    this.TimeToLive = 1E+3f;
                    this.SetPlayerSystemUseSounds("TinySnapShot", "TinySnapShot2");
                    break;
                }
            // The group base sets no fire rate, so each crawler gets its rate and side pattern
            // from the inner switch: 2 for SideX1 and 3 for SideX2.
            case ShipSystemType.CrawlerX1:
            case ShipSystemType.CrawlerX2:
                {
                    this.ShotType = global::ShotType.Crawler;
                    this.DamageType = global::DamageType.Concussive;
                    this.AttackMultiplier = 1f;
                    this.RangeActual = WeaponRange._1600;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 4f;
                    this.RangeToLiveMultiplier = 60f;
                    this.TimeToLive = 1E+3f;
                    this.IsDumbfire = true;
                    this.SetPlayerSystemUseSounds("TinySnapShot", "TinySnapShot2");
                    switch (Type)
                    {
                        case ShipSystemType.CrawlerX1:
                            {
                                this.FireRateMultiplier = 2f;
                                this.SpecialBulletPattern = BulletPattern.SideX1;
                                break;
                            }
                        case ShipSystemType.CrawlerX2:
                            {
                                this.FireRateMultiplier = 3f;
                                this.SpecialBulletPattern = BulletPattern.SideX2;
                                break;
                            }
                    }
                    break;
                }
            // Homing concussive bomb. Its area of effect of 100 also hits friendly targets, and it
            // sticks for 5 seconds.
            case ShipSystemType.Stickybomb:
                {
                    this.ShotType = global::ShotType.ConcussiveHoming;
                    this.DamageType = global::DamageType.Concussive;
                    this.AttackMultiplier = 2f / 5f;
                    this.FireRateMultiplier = 0.3f;
                    this.RangeActual = WeaponRange._1000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;
                    this.DestroysDebrisOnContact = true;
                    this.ShotAreaOfEffect = 100;
                    this.AOEHitsFriendlyTargets = true;
                    this.ShotSticksForSeconds = 5f;
                    this.ShotSpeedMultiplier = 9f;
                    this.SetPlayerSystemUseSounds("Artillery");
                    break;
                }
            // DamageMultiplierVsShields 0.1 cuts damage to a tenth while the target's shield
            // strength is above 0. Shots destroy other shots.
            case ShipSystemType.MassDriver:
            case ShipSystemType.PlayerDirected_MassDriver:
                {
                    this.ShotType = global::ShotType.Concussive;
                    this.DamageType = global::DamageType.Concussive;
                    this.AttackMultiplier = 2f;
                    this.FireRateMultiplier = 2f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotsDestroyOtherShots = true;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.DamageMultiplierVsShields = 0.1f;
                    this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                    switch (Type)
                    {
                        case ShipSystemType.MassDriver:
                            {
                                this.RangeActual = WeaponRange._1200;
                                this.RangeToLiveMultiplier = 4f;
                                this.ShotSpeedMultiplier = 6f;
                                break;
                            }
                        case ShipSystemType.PlayerDirected_MassDriver:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                                this.RangeActual = WeaponRange._1200;
                                this.FireRateMultiplier = 3.5f;
                                this.ShotSpeedMultiplier = 18f;
                                // The player-directed version uses attack 7/3 and fire rate 3.5,
                                // which become 14/3 and 1.75 after the end-of-constructor scaling.
                                this.AttackMultiplier = 7f / 3f;
                                break;
                            }
                    }
                    break;
                }
            // Range 6000 later turns on DoesNotDrawRangeCircle. ShotSpeedMultiplier is assigned
            // twice, and 14 is the value that remains.
            case ShipSystemType.IonCannon:
                {
                    this.ShotType = global::ShotType.Ion;
                    this.DamageType = global::DamageType.Ion;
                    
                    // Doubled to 30 at the end of the constructor, which gives 54000 base attack
                    // power.
                    this.AttackMultiplier = 15f;
                    
                    this.FireRateMultiplier = 0.75f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.ShotSpeedMultiplier = 5f;
                    this.ShotSpeedMultiplier = 14f;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.TargetsHighestHealthTarget = true;
                    this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                    break;
                }
            // RangeToLiveMultiplier 0 makes the end-of-constructor pass force ShotSpeedMultiplier
            // to 1. That keeps the attack-without-shot-speed warning quiet even though this case
            // sets no speed.
            case ShipSystemType.BugZapper:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotAreaOfEffect = 400;
                    this.RangeToLiveMultiplier = 0f;
                    this.SetPlayerSystemUseSounds("ZapScary");
                    break;
                }
            // 0.6/30 = 0.02 attack on a lock-on beam that immobilizes its target for one turn per
            // hit.
            case ShipSystemType.Pigsticker:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;
                    this.AttackMultiplier = 0.6f / 30f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.IsLockOnWeapon = true;
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.Immobilize, 1));
                    this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                    break;
                }
            // Healing shots aimed at allied drones that are below full health. Each hit grants two
            // turns of invincibility.
            case ShipSystemType.RemoteShield:
                {
                    this.ShotType = global::ShotType.Healing;
                    this.DamageType = global::DamageType.Healing;
                    this.TargetsAlliedDrones = true;
                    this.CanShotsCalculateInterceptCourses = true;
                    this.TargetsMustHaveLessThanFullHealth = true;
                    this.AttackMultiplier = 0.1f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.Invincible, 2));
                    this.ShotSpeedMultiplier = 10f;
                    this.SetPlayerSystemUseSounds("");
                    break;
                }
            // Five operation types that each deploy a single drone. The salvo count sets how many
            // ships come out. All five get the DroneBay category, so their attack is zeroed. No
            // sound is set, so they pick up the DroneBay default sound. As flagship abilities in a
            // drone bay they are also disabled during duels.
            case ShipSystemType.OperationKamichi:
            case ShipSystemType.OperationRaptor:
            case ShipSystemType.OperationWolf:
            case ShipSystemType.OperationSharpshooter:
            case ShipSystemType.OperationZero:
                {
                    this.Category = ShipSystemCategory.DroneBay;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;
                    switch (Type)
                    {
                        case ShipSystemType.OperationKamichi:
                            {
                                this.MaxDroneCapacity = 1;
                                this.OverrideWeaponChargeTurns = 10;
                                this.NumberOfShotsPerSalvo = 30;
                                this.CanDeployDroneOfType = ShipType.KamichiInterceptor;
                                this.DeployDrone_Formation = FlockFormationType.Orbiting;
                                this.DeployDrone_Behavior = FlockBehaviorType.Buddy;
                                break;
                            }
                        case ShipSystemType.OperationRaptor:
                            {
                                this.MaxDroneCapacity = 1;
                                this.OverrideWeaponChargeTurns = 10;
                                this.NumberOfShotsPerSalvo = 15;
                                this.CanDeployDroneOfType = ShipType.RaptorLancer;
                                this.DeployDrone_Formation = FlockFormationType.FollowTheLeader;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                                break;
                            }
                        case ShipSystemType.OperationWolf:
                            {
                                this.MaxDroneCapacity = 1;
                                this.OverrideWeaponChargeTurns = 10;
                                this.NumberOfShotsPerSalvo = 9;
                                this.CanDeployDroneOfType = ShipType.WolfPredator;
                                this.DeployDrone_Formation = FlockFormationType.Diamond;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                                break;
                            }
                        case ShipSystemType.OperationSharpshooter:
                            {
                                this.MaxDroneCapacity = 1;
                                this.OverrideWeaponChargeTurns = 10;
                                this.NumberOfShotsPerSalvo = 6;
                                this.CanDeployDroneOfType = ShipType.Sharpshooter;
                                this.DeployDrone_Formation = FlockFormationType.Calm;
                                this.DeployDrone_Behavior = FlockBehaviorType.Buddy;
                                break;
                            }
                        case ShipSystemType.OperationZero:
                            {
                                this.OverrideWeaponChargeTurns = 5;
                                this.MaxDroneCapacity = 1;
                                this.NumberOfShotsPerSalvo = 20;
                                this.CanDeployDroneOfType = ShipType.ZeroInterceptor;
                                this.DeployDrone_Formation = FlockFormationType.Diamond;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                                break;
                            }
                    }
                    break;
                }
            // Direct-use systems have their AttackMultiplier zeroed at the end of the constructor.
            // Their flagship ability type makes them load a special ability description and turns
            // on intercept courses.
            case ShipSystemType.DivertPowerToTheShields:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 1;
                    this.OverrideWeaponChargeTurns = 10;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            case ShipSystemType.CloakingDevice:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 8;
                    this.OverrideWeaponChargeTurns = 10;
                    this.SetPlayerSystemUseSounds("Ominous");
                    break;
                }
            // Range 1000 with RangeIsStrict, so GetAttackRange reports the raw table range with no
            // bonuses.
            case ShipSystemType.CloakingField:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 4;
                    this.OverrideWeaponChargeTurns = 20;
                    this.RangeActual = WeaponRange._1000;
                    this.RangeIsStrict = true;
                    this.SetPlayerSystemUseSounds("Ominous");
                    break;
                }
            // RequiresGravityWell makes GetReasonInvalidForCombatScenario reject combats whose
            // location has no positive gravity-well intensity. As a DroneBay flagship ability it
            // is also disabled during duels.
            case ShipSystemType.DeployOrbitalBomber:
                {
                    this.Category = ShipSystemCategory.DroneBay;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;
                    this.OverrideWeaponChargeTurns = 10;
                    this.MaxDroneCapacity = 3;
                    this.RequiresGravityWell = true;
                    this.CanDeployDroneOfType = ShipType.OrbitalBomber;
                    this.DeployDrone_Formation = FlockFormationType.Calm;
                    break;
                }
            case ShipSystemType.MercenaryHotline:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;
                    this.BaseMaxAmmunition = 1;
                    this.OverrideWeaponChargeTurns = 50;
                    // Set explicitly because this is a DirectUseSystem, and the automatic duel
                    // restriction covers only drone-bay abilities.
                    this.IsDisabledDuringDuels = true;
                    this.SetPlayerSystemUseSounds("ScaryEnemy");
                    break;
                }
            case ShipSystemType.Gigacannon:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTurns = 0;
                    this.ShotType = global::ShotType.Piercing;
                    this.DamageType = global::DamageType.Piercing;
                    // 1/0.06 is about 16.67 and doubles to about 33.33. That gives 60000 base
                    // attack power, with one shot that passes through debris and through the
                    // targets it hits.
                    this.AttackMultiplier = 1f / 0.06f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._2000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 15f;
                    this.OnlyTargetsNearestFlagship = true;
                    this.IsNotStoppedByDebris = true;
                    this.DestroysDebrisOnContact = true;
                    this.ShotIsNotStoppedByHitting = true;
                    this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                    break;
                }
            // Both anti-swarm types hit every intersecting target. They can only damage targets at
            // Small scale and below.
            case ShipSystemType.AntiSwarmLasers:
            case ShipSystemType.LaserPod_AntiSwarmLasers:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.Laser;
                    this.DamageType = global::DamageType.Laser;
                    this.AttackMultiplier = 8f;
                    this.FiresAtMostOneShotPerTarget = true;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.CanOnlyTargetShipsOfScaleAndDown = ShipScale.Small;
                    this.SetPlayerSystemUseSounds("ZapScary");
                    switch (Type)
                    {
                        case ShipSystemType.AntiSwarmLasers:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                                this.OverrideWeaponChargeTurns = 0;
                                this.RangeActual = WeaponRange._1400;
                                this.BaseMaxAmmunition = 2;
                                this.FireRateMultiplier = 0.9f;
                                this.NumberOfShotsPerSalvo = 300;
                                // 8 × 8 = 64, which doubles to 128, in 300-shot salvos limited to
                                // two uses.
                                this.AttackMultiplier *= 8f;
                                break;
                            }
                        case ShipSystemType.LaserPod_AntiSwarmLasers:
                            {
                                this.RangeActual = WeaponRange._1400;
                                this.BaseMaxAmmunition = 10;
                                this.FireRateMultiplier = 0.05f;
                                this.NumberOfShotsPerSalvo = 300;
                                // The pod holds fire until targets are within 1000, although its
                                // actual range is 1400.
                                this.RangeDoNotFireUntil = WeaponRange._1000;
                                break;
                            }
                    }
                    break;
                }
            case ShipSystemType.GravityMissile:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTurns = 0;
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    // 200/6 is about 33.33 and doubles to about 66.67, which gives 120000 base
                    // attack power. It has an area of effect of 800 and full through-shields
                    // damage.
                    this.AttackMultiplier = 200f / 6f;
                    this.FireRateMultiplier = 0.5f;
                    this.ShotSpeedMultiplier = 15f;
                    this.ShotAreaOfEffect = 800;
                    this.RangeActual = WeaponRange._4000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.FlagshipAbilityMinYearForUnlock = 18;
                    this.OnlyTargetsNearestFlagship = true;
                    this.DamageThroughShieldsMultiplier = 1f;
                    this.SetPlayerSystemUseSounds("DistantExplosion");
                    break;
                }
            case ShipSystemType.Nuke:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 1;
                    this.OverrideWeaponChargeTurns = 0;
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    // 200 doubles to 400, which gives 720000 base attack power from a single shot.
                    // It also does environmental damage.
                    this.AttackMultiplier = 200f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._4000;
                    this.ShotAreaOfEffect = 800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotSpeedMultiplier = 15f;
                    this.OnlyTargetsNearestFlagship = true;
                    this.DamageThroughShieldsMultiplier = 1f;
                    this.FlagshipAbilityMinYearForUnlock = 9;
                    this.DoesEnvironmentalDamage = true;
                    // The second assignment leaves the through-shields multiplier at 2.
                    this.DamageThroughShieldsMultiplier = 2f;
                    this.SetPlayerSystemUseSounds("DistantExplosion");
                    break;
                }
            // Disables steering and all target systems for 10 turns, only on Small and Medium
            // ships, across an area of 1200 that includes friendly targets. RangeToLiveMultiplier
            // 0 forces the shot speed to 1.
            case ShipSystemType.Stunner:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.OverrideWeaponChargeTurns = 0;
                    this.BaseMaxAmmunition = 5;
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 1f / 12f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._1200;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotAreaOfEffect = 1200;
                    this.RangeToLiveMultiplier = 0f;
                    this.AOEHitsFriendlyTargets = true;
                    this.AppliesToShipScales.Add(ShipScale.Small);
                    this.AppliesToShipScales.Add(ShipScale.Medium);
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.DisableSteering, 10));
                    this.DisablesAllTargetSystemsForTurns = 10;
                    this.FiresFromAnyRange = true;
                    this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                    break;
                }
            // A plain direct-use system: five uses with no recharge override. The
            // end-of-constructor pass zeroes its attack.
            case ShipSystemType.EjectGarbage:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTurns = 0;
                    this.SetPlayerSystemUseSounds("LowShot1", "LowShot2");
                    break;
                }
            case ShipSystemType.DeploymentJammer:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 4;
                    this.OverrideWeaponChargeTurns = 20;
                    // Each use applies a 15-turn deployment speed penalty through the on-hit
                    // modifier list.
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.DeploymentSpeedPenalty75, 15));
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            case ShipSystemType.TransferPower:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTurns = 10;
                    // Affects only the user's own side and only centerpieces. The boost modifier
                    // lasts 15 turns.
                    this.AppliesOnlyToOwnSide = true;
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.AttackBoost300, 15));
                    this.OnlyAppliesToCenterpieces = true;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            case ShipSystemType.EmergencyShieldRepairs:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTurns = 10;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            // Same own-side, centerpiece-only targeting as TransferPower, with a 5-turn speed
            // boost.
            case ShipSystemType.Afterburner:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTurns = 10;
                    this.AppliesOnlyToOwnSide = true;
                    this.OnlyAppliesToCenterpieces = true;
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.SpeedBoost300, 5));
                    this.SetPlayerSystemUseSounds("WarpOut1", "WarpOut2", "WarpOut3");
                    break;
                }
            // Restores all shields to own and allied ships other than the user.
            case ShipSystemType.TransferShielding:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTurns = 5;
                    this.DoesNotApplyToSelf = true;
                    this.AppliesOnlyToOwnAndAlliedSides = true;
                    this.RestoresAllShieldsToAffectedTargets = true;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            // Range 1000 with RangeIsStrict, and no recharge override.
            case ShipSystemType.ShortwaveVirus:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 4;
                    this.RangeActual = WeaponRange._1000;
                    this.RangeIsStrict = true;
                    this.OverrideWeaponChargeTurns = 0;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            case ShipSystemType.SignalJammer:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTurns = 20;
                    // Each use stops weapon tracking on affected ships for 15 turns.
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.WeaponsCannotTrack, 15));
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            case ShipSystemType.DisableGravitySystems:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 2;
                    this.OverrideWeaponChargeTurns = 20;
                    this.SetPlayerSystemUseSounds("ComputerSound2");
                    break;
                }
            // Range 6000 with a range-to-live multiplier of 400. FiresFromAnyRange is set and it
            // is marked as a planetary bombing weapon.
            case ShipSystemType.OrbitalBomb:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.OrbitalBomb;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 3f;
                    this.FireRateMultiplier = 0.05f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 400f;
                    this.IsPlanetaryBombingWeapon = true;
                    this.FiresFromAnyRange = true;
                    this.ShotSpeedMultiplier = 1.5f;
                    this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                    break;
                }
            // A single-use close-range bomb that destroys its own ship. Because BaseMaxAmmunition
            // is exactly 1, GetDPS leaves out the fire-rate factor for it.
            case ShipSystemType.SelfDestructBomb_ZeroInterceptor:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.OrbitalBomb;
                    this.DamageType = global::DamageType.Concussive;
                    this.AttackMultiplier = 12f;
                    this.FireRateMultiplier = 10f;
                    this.BaseMaxAmmunition = 1;
                    // Both range fields are set to 100, so the do-not-fire fallback to RangeActual
                    // is not needed here.
                    this.RangeActual = WeaponRange._100;
                    this.RangeDoNotFireUntil = WeaponRange._100;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotAreaOfEffect = 400;
                    this.DestroysParentShipOnUse = true;
                    this.RangeToLiveMultiplier = 0f;
                    this.DamageThroughShieldsMultiplier = 0.3f;
                    this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                    break;
                }
            // Gravity lance turret with a 170 cone, from which LimitedAngleConeStartDegrees is
            // derived.
            case ShipSystemType.GravityLanceTurretWeapon:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;
                    this.RangeActual = WeaponRange._900;
                    this.ShotSpeedMultiplier = 3f;
                    this.FireRateMultiplier = 1.3f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 1f;
                    this.Cone = FiringCone._170;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                    break;
                }
            case ShipSystemType.TaserTurretWeapon:
                {
                    // Lock-on capture beam in a 90 cone that immobilizes its target for one turn
                    // per hit.
                    this.ShotType = global::ShotType.CaptureBeam;
                    this.DamageType = global::DamageType.Gravity;
                    this.Cone = FiringCone._90;
                    this.RangeActual = WeaponRange._900;
                    this.ShotSpeedMultiplier = 2f;
                    this.FireRateMultiplier = 3f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 0.8f;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.IsLockOnWeapon = true;
                    this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.Immobilize, 1));
                    this.SetPlayerSystemUseSounds("Electric1", "Electric2", "Electric3", "Electric4");
                    break;
                }
            // RangeToLiveMultiplier 0 forces the shot speed to 1 at the end of the constructor.
            // Damage is spread over an area of 800.
            case ShipSystemType.AOETurretWeapon:
                {
                    this.ShotType = global::ShotType.Energy;
                    this.DamageType = global::DamageType.Energy;
                    this.Cone = FiringCone._170;
                    this.RangeActual = WeaponRange._1400;
                    this.ShotSpeedMultiplier = 1f;
                    this.FireRateMultiplier = 1f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 1f;
                    this.ShotAreaOfEffect = 800;
                    this.RangeToLiveMultiplier = 0f;
                    this.SetPlayerSystemUseSounds("ZapScary");
                    break;
                }
            // Fifteen missiles per salvo in a 150 cone.
            case ShipSystemType.MLRSTurretWeapon:
                {
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.Cone = FiringCone._150;
                    this.RangeActual = WeaponRange._1800;
                    this.ShotSpeedMultiplier = 1f;
                    this.FireRateMultiplier = 0.2f;
                    this.NumberOfShotsPerSalvo = 15;
                    this.AttackMultiplier = 1.1f;
                    this.RangeToLiveMultiplier = 5f;
                    this.SetPlayerSystemUseSounds("LowShot1", "LowShot2");
                    break;
                }
            // Fires only on death. Attack 30 becomes 60 after doubling, over an area of 800 that
            // includes friendly targets.
            case ShipSystemType.OnDeathExplosion:
                {
				this.Category = ShipSystemCategory.Weapon;
				this.ShotType = global::ShotType.OrbitalBomb;
				this.DamageType = global::DamageType.Energy;
                this.AttackMultiplier = 30f;
                this.FireRateMultiplier = 10f;
                this.RangeActual = WeaponRange._1000;
                this.NumberOfShotsPerSalvo = 1;
                this.ShotAreaOfEffect = 800;
                this.AOEHitsFriendlyTargets = true;
                this.RangeToLiveMultiplier = 0f;
                this.OnlyFiresOnDeath = true;
                this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                break;
            }

            // Twenty-four abilities all tied to one expansion through AssociatedExpansion. Their
            // icons are loaded only when that expansion reports Installed. They split into an
            // offensive group and a specialty group, each with its own shared values.
            case ShipSystemType.ReversePolarity:
            case ShipSystemType.ShieldTakedown:
            case ShipSystemType.ReprogramTurrets:
            case ShipSystemType.BurstRadiation:
            case ShipSystemType.MultipleLaunchRocketSystem:
            case ShipSystemType.CorruptFlagship:
            case ShipSystemType.PolarityCorruption:
            case ShipSystemType.ConflagrateLargeShip:
            case ShipSystemType.SabotageFiringPorts:
            case ShipSystemType.Demi:
            case ShipSystemType.ConsumeLasers:
            case ShipSystemType.TripleRange:
            case ShipSystemType.SiphonShields:
            case ShipSystemType.EnergyResistance:
            case ShipSystemType.SuppressResistance:
            case ShipSystemType.Teleportation:
            case ShipSystemType.ReinforceWeaponry:
            case ShipSystemType.SlowingField:
            case ShipSystemType.RegenerateAllyShields:
            case ShipSystemType.ProtectiveSheath:
            case ShipSystemType.AttractiveDistraction:
            case ShipSystemType.ElectrifyShields:
            case ShipSystemType.SelfRepair:
            case ShipSystemType.ShadowOps:
                {
                    this.AssociatedExpansion = Expansion.BetrayedHope;
                    switch (Type)
                    {
                        // Offensive direct-use base: five uses and a five-turn charge. Most
                        // variants add a strict range of 2000 and a minimum unlock year.
                        case ShipSystemType.ReversePolarity:
                        case ShipSystemType.ShieldTakedown:
                        case ShipSystemType.ReprogramTurrets:
                        case ShipSystemType.BurstRadiation:
                        case ShipSystemType.MultipleLaunchRocketSystem:
                        case ShipSystemType.CorruptFlagship:
                        case ShipSystemType.PolarityCorruption:
                        case ShipSystemType.ConflagrateLargeShip:
                        case ShipSystemType.SabotageFiringPorts:
                        case ShipSystemType.Demi:
                        case ShipSystemType.ConsumeLasers:
                        case ShipSystemType.TripleRange:
                            {
                                this.Category = ShipSystemCategory.DirectUseSystem;
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                                this.BaseMaxAmmunition = 5;
                                this.OverrideWeaponChargeTurns = 5;
                                this.SetPlayerSystemUseSounds("Explosion", "Explosion2");
                                switch (Type)
                                {
                                    case ShipSystemType.ReversePolarity:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 18;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.ShieldTakedown:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 18;
                                            // Unlike ReversePolarity, this one only affects sides
                                            // the user is hostile towards.
                                            this.AppliesOnlyToSidesUserIsHostileTowards = true;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.ReprogramTurrets:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 3;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.BurstRadiation:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 1;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.BurstRadiationDOT, 10));
                                            break;
                                        }
                                    // This variant is rebuilt as a missile weapon. Setting
                                    // Category to Weapon here keeps its attack from being zeroed
                                    // after the switch. 20 × 8 = 160 doubles to 320, over
                                    // 100-missile salvos against Large-or-bigger targets.
                                    case ShipSystemType.MultipleLaunchRocketSystem:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 1;
                                            this.RangeActual = WeaponRange._2000;
                                            this.Category = ShipSystemCategory.Weapon;
                                            this.ShotType = global::ShotType.MissileSmall;
                                            this.DamageType = global::DamageType.Tracking;
                                            this.AttackMultiplier = 20f;
                                            this.FiresAtMostOneShotPerTarget = true;
                                            this.IsNotStoppedByDebris = true;
                                            this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Large;
                                            this.SetPlayerSystemUseSounds("ZapScary");
                                            this.OverrideWeaponChargeTurns = 0;
                                            this.BaseMaxAmmunition = 2;
                                            this.FireRateMultiplier = 0.9f;
                                            this.ShotSpeedMultiplier = 10f;
                                            this.NumberOfShotsPerSalvo = 100;
                                            this.AttackMultiplier *= 8f;
                                            break;
                                        }
                                    case ShipSystemType.CorruptFlagship:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 27;
                                            this.IsDisabledDuringDuels = true;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    // No range is set here. Its effect is a 10-turn combat-wide
                                    // modifier rather than a per-ship one.
                                    case ShipSystemType.PolarityCorruption:
                                        {
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.PolarityCorruption, 10));
                                            break;
                                        }
                                    case ShipSystemType.ConflagrateLargeShip:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 27;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.SabotageFiringPorts:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 27;
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.SabotageFiringPorts, 5));
                                            break;
                                        }
                                    case ShipSystemType.Demi:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 9;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.ConsumeLasers:
                                        {
                                            // Applies only to the user, for five turns. The
                                            // matching hit counter feeds the consumed-laser factor
                                            // in GetAttackPower.
                                            this.AppliesOnlyToSelf = true;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.ConsumesLasers, 5));
                                            break;
                                        }
                                    case ShipSystemType.TripleRange:
                                        {
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            this.AppliesOnlyToOwnAndAlliedSides = true;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.RangeBonus200, 5));
                                            break;
                                        }
                                }
                                break;
                            }
                        // Specialty direct-use base: five uses, a five-turn charge and a shared
                        // sound. Each variant then adds its range, targeting limits or modifiers.
                        case ShipSystemType.SiphonShields:
                        case ShipSystemType.EnergyResistance:
                        case ShipSystemType.SuppressResistance:
                        case ShipSystemType.Teleportation:
                        case ShipSystemType.ReinforceWeaponry:
                        case ShipSystemType.SlowingField:
                        case ShipSystemType.RegenerateAllyShields:
                        case ShipSystemType.ProtectiveSheath:
                        case ShipSystemType.AttractiveDistraction:
                        case ShipSystemType.ElectrifyShields:
                        case ShipSystemType.SelfRepair:
                        case ShipSystemType.ShadowOps:
                            {
                                this.Category = ShipSystemCategory.DirectUseSystem;
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                                this.BaseMaxAmmunition = 5;
                                this.OverrideWeaponChargeTurns = 5;
                                this.SetPlayerSystemUseSounds("ComputerSound2");
                                switch (Type)
                                {
                                    case ShipSystemType.SiphonShields:
                                        {
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            break;
                                        }
                                    case ShipSystemType.EnergyResistance:
                                        {
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            this.AppliesOnlyToOwnAndAlliedSides = true;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.ImmunityToEnergy, 5));
                                            break;
                                        }
                                    case ShipSystemType.SuppressResistance:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 27;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.ResistanceSuppressed, 10));
                                            break;
                                        }
                                    case ShipSystemType.Teleportation:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 9;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.TeleportingManiac, 10));
                                            this.AppliesOnlyToSelf = true;
                                            break;
                                        }
                                    case ShipSystemType.ReinforceWeaponry:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 18;
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.AttackBonus100, 10));
                                            this.AppliesOnlyToSelf = true;
                                            break;
                                        }
                                    case ShipSystemType.SlowingField:
                                        {
                                            this.RangeActual = WeaponRange._4000;
                                            this.RangeIsStrict = true;
                                            this.AppliesToShipScales.Add(ShipScale.Small);
                                            this.AppliesToShipScales.Add(ShipScale.Medium);
                                            this.AppliesToShipScales.Add(ShipScale.Large);
                                            // Unlike the other modifiers here, this one passes -1
                                            // as its turn count. It applies to Small, Medium and
                                            // Large ships within a strict range of 4000.
                                            this.OnHitTemporaryModifiers.Add(TemporaryShipModifierEntry.CreateWithTurnDuration(ShipModifierType.SpeedPenalty80, -1));
                                            break;
                                        }
                                    case ShipSystemType.RegenerateAllyShields:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 3;
                                            this.RangeActual = WeaponRange._2000;
                                            this.RangeIsStrict = true;
                                            this.AppliesOnlyToOwnAndAlliedSides = true;
                                            // Restricted to own and allied sides and excludes the
                                            // user, the same targeting pair TransferShielding
                                            // uses.
                                            this.DoesNotApplyToSelf = true;
                                            break;
                                        }
                                    case ShipSystemType.ProtectiveSheath:
                                        {
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.ProtectiveSheath, 10));
                                            break;
                                        }
                                    case ShipSystemType.AttractiveDistraction:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 18;
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.AttractiveDistraction, 10));
                                            break;
                                        }
                                    case ShipSystemType.ElectrifyShields:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 27;
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.ElectrifyShields, 5));
                                            break;
                                        }
                                    case ShipSystemType.SelfRepair:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 36;
                                            this.OnUseTemporaryCombatModifiers.Add(TemporaryCombatModifierEntry.CreateWithTurnDuration(CombatModifierType.SelfRepair, 5));
                                            break;
                                        }
                                    case ShipSystemType.ShadowOps:
                                        {
                                            this.FlagshipAbilityMinYearForUnlock = 18;
                                            this.AppliesOnlyToOwnSide = true;
                                            break;
                                        }
                                }
                                break;
                            }
                    }
                    break;
                }
            // Any ShipSystemType value without a case reaches this branch. Because Initialize
            // builds every value, adding an enum member without a case makes Initialize throw.
            default:
                throw new Exception("ShipSystemTypeData.ctor: no switch case defined for Type '" + this.Type + "'!");
        }
        // Post-switch normalization. Later steps read fields earlier steps changed, so the order
        // below matters. For example, the speed reset overrides the severity adjustment, and the
        // category reclassification runs after the attack-zeroing check.
        if (doScalerBonuses)
        {
            // Only values above 1 are passed through. Values at or below 1, such as the 0.5 and 1
            // of some homing missiles, stay as set.
            if (this.ShotSpeedMultiplier > 1f)
                this.ShotSpeedMultiplier = Mat.AdjustSeverityAround1Float(this.ShotSpeedMultiplier, 2f);


            // Homing shot types, flagship abilities and player-directed weapons always end up with
            // intercept courses, whatever the case set.
            if (this.ShotType.GetData().IsHoming)
                this.CanShotsCalculateInterceptCourses = true;
            if (this.FlagshipAbilityType != PlayerFlagshipAbilityType.None || this.Category == ShipSystemCategory.PlayerDirectedWeapon)
                this.CanShotsCalculateInterceptCourses = true;

            // Uses the category as the case left it, before reclassification. A bay that kept
            // Weapon here and set no sound would log instead of getting this default.
            if (this.PlayerSystemUseSounds == null)
            {
                if (this.Category == ShipSystemCategory.DroneBay)
                    this.SetPlayerSystemUseSounds("ScaryEnemy");
            }
            // Only writes to the debug log. A null PlayerSystemUseSounds remains null after this.
            if (this.PlayerSystemUseSounds == null)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing sounds for ShipSystem " + Type, Verbosity.Displayed);
            // Only fills the start angle when a case left it at 0. The value centers the cone on
            // the forward direction by starting half its width before 360.
            if (this.Cone.GetData().AngularWidthDegrees > 0 && this.LimitedAngleConeStartDegrees == 0)
                this.LimitedAngleConeStartDegrees = 360 - this.Cone.GetData().AngularWidthDegrees / 2;
            // Reads Category before the reclassification below. The category a case chose
            // therefore decides whether attack is kept. InterceptorBay keeps its default attack
            // this way.
            if (this.Category != ShipSystemCategory.Weapon && this.Category != ShipSystemCategory.PlayerDirectedWeapon)
                this.AttackMultiplier = 0f;
            // Compares the resolved range in distance units, not the enum, so any range value at
            // 6000 or above hides the circle.
            if (this.RangeActual.GetData().Range >= 6000)
                this.DoesNotDrawRangeCircle = true;
            // Without this, a system with no explicit hold-fire range would ask GetAttackRange
            // about WeaponRange.None.
            if (this.RangeDoNotFireUntil == WeaponRange.None)
                this.RangeDoNotFireUntil = this.RangeActual;
            // A warning only, raised for player abilities whose shots outlive their range by more
            // than 1×.
            if ((this.Category == ShipSystemCategory.PlayerDirectedWeapon || this.FlagshipAbilityType != PlayerFlagshipAbilityType.None) && this.RangeToLiveMultiplier > 1f)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Warning: system " + Type + " has RangeToLiveMultiplier > 1 but is a player ability!", Verbosity.Displayed);
            // Runs after the severity adjustment, so these systems end at exactly 1 whatever the
            // case or the adjustment set.
            if (this.ShotType.GetData().UsesInstaFireAnimation || this.CanDeployDroneOfType != ShipType.None || this.RangeToLiveMultiplier <= 0f)
                this.ShotSpeedMultiplier = 1f;
            // Checked after attack zeroing and the speed reset, so non-weapon systems and systems
            // forced to speed 1 stay silent.
            if (this.AttackMultiplier > 0f && this.ShotSpeedMultiplier <= 0f)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Warning: system " + Type + " has attack power > 0 but no ShotSpeedMultiplier!", Verbosity.Displayed);
            if (this.AttackMultiplier > 0f && this.NumberOfShotsPerSalvo <= 0)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Warning: system " + Type + " has attack power > 0 but no NumberOfShotsPerSalvo!", Verbosity.Displayed);
            // A ShotType always wins and makes the system a Weapon, unless it is already a
            // PlayerDirectedWeapon. The else branch is reached only when there is no ShotType.
            if (this.ShotType != ShotType.None && this.Category != ShipSystemCategory.PlayerDirectedWeapon)
                this.Category = ShipSystemCategory.Weapon;
            else if (this.CanDeployDroneOfType != ShipType.None)
                this.Category = ShipSystemCategory.DroneBay;
            // Every player-directed weapon clears debris, regardless of what its case set.
            if (this.Category == ShipSystemCategory.PlayerDirectedWeapon)
                this.DestroysDebrisOnContact = true;
            // Reads Language.Current here, so Initialize must run after the language table is
            // loaded.
            this.Name = Language.Current.GetValue("ShipSystem_" + Type + "_Name");
            if (this.FlagshipAbilityType != PlayerFlagshipAbilityType.None || this.Category == ShipSystemCategory.PlayerDirectedWeapon)
                this.SpecialAbilityDescription = Language.Current.GetValue("ShipSystem_" + Type + "_SpecialAbilityDesc");
            // Loads through Game.Instance during construction. Systems whose expansion is not
            // installed keep a null icon.
            if (this.FlagshipAbilityType != PlayerFlagshipAbilityType.None && Game.Instance.GetExpansionStatus(this.AssociatedExpansion) == ExpansionsStatus.Installed)
                this.SpecialAbilityIcon = Game.Instance.LoadImage("Ships/SpecialAbilities/" + Type, 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, this.AssociatedExpansion, true, true);
            // Uses the reclassified category, so any ability that ended up as DroneBay is locked
            // out of duels.
            if (this.FlagshipAbilityType != PlayerFlagshipAbilityType.None && this.Category == ShipSystemCategory.DroneBay)
                this.IsDisabledDuringDuels = true;
            // Halving fire rate while doubling attack leaves attack × fire rate, and so GetDPS for
            // most systems, unchanged while per-shot damage doubles. Single-ammunition systems
            // skip the fire-rate factor in GetDPS, so their DPS figure doubles. Example:
            // PlayerDirected_Minigun ends with fire rate 6 and attack 3, which is 5400 base power
            // per shot.
            this.FireRateMultiplier *= 0.5f;
            // because we've lowered DPS - and combat goes way way way down when perfectly matched - put this back up
            this.AttackMultiplier *= 2f;
        }
    }

    /// <summary>
    /// Loads all the data for this enum element into a small class
    /// that is able to be accessed in a fast lookup way during
    /// gameplay.  To get the data, just call ShipSystemType.Target.GetData()
    /// </summary>
    public static void Initialize()
    {
        // The flag is set before the loop, so re-entry or a later call after a thrown constructor
        // does not rebuild anything.
        if (HasInitialized)
            return;
        HasInitialized = true;
        // Steps through the enum by casting through int and stops before Length. Each value from
        // None upward is constructed, and every constructor except None's reads the language table
        // and the game instance.
        for (ShipSystemType index = ShipSystemType.None; index < ShipSystemType.Length; index = (ShipSystemType)(((int)index) + 1))
            Lookup[(int)index] = new ShipSystemTypeData(index);
    }

    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Stores the params array itself. A call with no arguments stores an empty, non-null array,
    /// which also counts as having sounds for the missing-sounds check.
    /// </summary>
    public void SetPlayerSystemUseSounds(params string[] SoundFilenames)
    {
        this.PlayerSystemUseSounds = SoundFilenames;
    }

    public void SetEnemySystemUseSounds(params string[] SoundFilenames)
    {
        this.EnemySystemUseSounds = SoundFilenames;
    }
    /// <summary>
    /// Starts from 30 × 60 = 1800 and multiplies in, in order: the table multiplier, the design
    /// multiplier, live ship or design modifiers, race penalties, the race scale and group
    /// multiplier, the player power level and a long-combat ramp. The result is rounded to an int.
    /// </summary>
    public int GetAttackPower(CombatSide Side, Ship ShipOrNull, ShipDesign Design, PilotType Pilot, bool IsForPlayerShip, bool IsForPrediction)
    {
        // With a table attack of 1 after the constructor's doubling, the unmodified power is 1800.
        float resultant = 30 * 60f;
        resultant *= this.AttackMultiplier;

        if (Design != null)
        {
            // A design multiplier of 0 is skipped rather than applied, so it never zeroes the
            // result.
            if (Design.AttackMultiplier != 0f)
                resultant *= Design.AttackMultiplier;
        }
        // A live ship supplies its current effects. Without one, the design, side and pilot are
        // used to predict them.
        if (ShipOrNull != null)
        {
            // The effect magnitude is a fraction added to 1. For example, 0.25 multiplies power by
            // 1.25, and -0.5 halves it.
            resultant *= (1f + ShipOrNull.GetEffectMagnitude(ShipModifierEffectType.Attack));
            // Ships flocking in CowardlyFlight deal a quarter of their power.
            if (ShipOrNull.Flock.Behavior == FlockBehaviorType.CowardlyFlight)
                resultant /= 4f;
            // The penalty applies only to non-player sides. Each active penalty modifier compounds
            // by 0.9, so two active modifiers give 0.81 and three give 0.729.
            if (ShipOrNull.Side.SideType != CombatSideType.Player)
            {
                int timesCountered = ShipOrNull.Side.Race.GetData().State.GetCountOfActiveModifiersOfType(MetagameModifierType.ShipAttackPower_Penalty_10);
                for (int i = 0; i < timesCountered; i++)
                    resultant *= 0.9f;
            }
            // Power scales by hits/100, so 150 consumed hits give ×1.5 and 50 give ×0.5. With no
            // hits, the factor is skipped entirely.
            if (ShipOrNull.NumberOfConsumedLaserHits > 0)
                resultant *= ((1f * ShipOrNull.NumberOfConsumedLaserHits) / 100f);
        }
        else
        {
            // Design-only prediction, used by GetDPS, which always passes a null ship. Here the
            // race penalty applies to any design whose race is not None, including the player's.
            if (Design != null)
            {
                resultant *= (1f + Design.GetEffectMagnitude(Side, Pilot, ShipModifierEffectType.Attack));
                if (Design.CreatedByRace != RaceType.None)
                {
                    int timesCountered = Design.CreatedByRace.GetData().State.GetCountOfActiveModifiersOfType(MetagameModifierType.ShipAttackPower_Penalty_10);
                    for (int i = 0; i < timesCountered; i++)
                        resultant *= 0.9f;
                }
            }
        }
        // Applied in both branches whenever a design is given, scaled by the race's multiplier for
        // the design's scale and ship group.
        if (Design != null)
            resultant *= Design.CreatedByRace.GetData().State.GetShipAttackPowerMultiplier(Design.TypeData.Scale, Design.TypeData.ShipGroup);

        // Only player-directed weapons on the player's ship use the home fleet's weapons power
        // level. IsForPrediction reads the next level instead of the last one.
        if (IsForPlayerShip && this.Category == ShipSystemCategory.PlayerDirectedWeapon)
        {
            resultant *= World.Instance.HomeFleet.GetAttackPowerMultiplierFromPowerLevel(IsForPrediction ? World.Instance.HomeFleet.NextPowerLevel_Weapons : World.Instance.HomeFleet.LastPowerLevel_Weapons);
        }

        // Past turn 500000, each further turn adds 1 percent. At turn 500200, countValue is 200 ×
        // 0.01 = 2, so power is tripled.
        if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.CurrentTurn > 500000)
        {
            float percentIncreasePerTurn = 0.01f;
            float countValue = World.Instance.CurrentCombat.CurrentTurn - 500000;
            countValue *= percentIncreasePerTurn;
            resultant *= 1 + countValue;
        }

        // Mathf.RoundToInt rounds to the nearest integer, and exact halves go to the even
        // neighbor.
        return Mathf.RoundToInt(resultant);
    }

    /// <summary>
    /// Starts from the table range chosen by IsForActualInsteadOfDoNotFireUntil. Non-strict systems
    /// then apply the player-only ship doubling, ship or design range effects, the difficulty
    /// multiplier and the player power level. Example: 1000 on a player-only ship with a +0.5 range
    /// effect gives 1000 × 2 × 1.5 = 3000.
    /// </summary>
    public int GetAttackRange(CombatSide Side, Ship ParentShipOrNull, ShipDesign Design, PilotType Pilot, bool IsForActualInsteadOfDoNotFireUntil, bool IsForPrediction)
    {
        float resultant = (IsForActualInsteadOfDoNotFireUntil ? this.RangeActual : this.RangeDoNotFireUntil).GetData().Range;

        // Strict ranges return before any of the modifiers below, so both range fields of a strict
        // system come back exactly as tabled.
        if (this.RangeIsStrict)// we can't apply any bonuses to this
            return Mathf.FloorToInt(resultant);


        // Ships whose design can only be a player ship get double range.
        if (ParentShipOrNull != null && ParentShipOrNull.Design.TypeData.CanOnlyBePlayerShip)
            resultant *= 2f;

        if (ParentShipOrNull != null)
        {
            resultant *= (1f + ParentShipOrNull.GetEffectMagnitude(ShipModifierEffectType.Range));
        }
        else
        {
            // With no parent ship, Design is dereferenced here, so callers must pass a design
            // whenever ParentShipOrNull is null.
            resultant *= (1f + Design.GetEffectMagnitude(Side, Pilot, ShipModifierEffectType.Range));
        }

        // Ships that are not player-only take the difficulty range multiplier, except when their
        // shot type uses the insta-fire animation.
        if (ParentShipOrNull != null && !ParentShipOrNull.Design.TypeData.CanOnlyBePlayerShip && !this.ShotType.GetData().UsesInstaFireAnimation)
            resultant *= World.Instance.DifficultyCombat.AnythingButPlayerFlagshipRangeMultiplier;

        // The power-level multiplier is applied only when the parent is the current combat's
        // PlayerShip and the system is player-directed.
        if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip == ParentShipOrNull && this.Category == ShipSystemCategory.PlayerDirectedWeapon)
        {
            resultant *= World.Instance.HomeFleet.GetAttackRangeMultiplierFromPowerLevel(IsForPrediction ? World.Instance.HomeFleet.NextPowerLevel_Weapons : World.Instance.HomeFleet.LastPowerLevel_Weapons);
        }

        return Mathf.RoundToInt(resultant);
    }

    /// <summary>
    /// 150 × ShotSpeedMultiplier, then the difficulty and effect multipliers, rounded. A system
    /// left at speed 1 starts at 150, and a +0.2 shot-speed effect raises that to 180.
    /// </summary>
    public int GetShotSpeed(CombatSide Side, Ship ShipOrNull, ShipDesign Design, PilotType Pilot)
    {
        float resultant = 150f;
        resultant *= this.ShotSpeedMultiplier;

        // Applies only inside a combat, to any ship other than that combat's player ship.
        // Predictions with no ship skip it.
        if (ShipOrNull != null && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != ShipOrNull)
            resultant *= World.Instance.DifficultyCombat.AnythingButPlayerFlagshipShotSpeedMultiplier;

        if (ShipOrNull != null)
        {
            resultant *= (1f + ShipOrNull.GetEffectMagnitude(ShipModifierEffectType.ShotSpeed));
        }
        else
        {
            // As in GetAttackRange, a null ship requires a non-null Design here.
            resultant *= (1f + Design.GetEffectMagnitude(Side, Pilot, ShipModifierEffectType.ShotSpeed));
        }

        return Mathf.RoundToInt(resultant);
    }

    /// <summary>
    /// Returns 2 × FireRateMultiplier, and none of the ship, design or pilot arguments change it.
    /// Example: the player minigun's stored 6 gives 12.
    /// </summary>
    public float GetWeaponFireRate(Ship ShipOrNull, ShipDesign Design, PilotType Pilot)
    {
        float resultant = 2f;
        resultant *= this.FireRateMultiplier;

        return resultant;
    }

    /// <summary>
    /// Combines design-level attack power (no live ship), fire rate, salvo size and target
    /// adjustments. Example: power 1000, fire rate 0.5 and three shots give 1500 before target
    /// multipliers.
    /// </summary>
    public float GetDPS(ShipDesign Design, CombatSide Side, PilotType Pilot, Ship AgainstShip, bool IsForPlayerShip, bool IsForPrediction)
    {
        float resultant = GetAttackPower(Side, null, Design, Pilot, IsForPlayerShip, IsForPrediction);

        // Single-ammunition systems are valued per shot, because a rate is meaningless for one
        // use.
        if (this.BaseMaxAmmunition != 1)
            resultant *= GetWeaponFireRate(null, Design, Pilot);

        // With no target the full salvo always counts. Against a ship, one-shot-per-target systems
        // count a single shot.
        if (AgainstShip == null || !this.FiresAtMostOneShotPerTarget)
            resultant *= this.NumberOfShotsPerSalvo;

        // With a null target this returns the value unchanged, so target-free DPS is the raw
        // product.
        resultant = ApplyShipSpecificMultipliersToAttackPower(Side, AgainstShip, resultant);

        return resultant;
    }

    /// <summary>
    /// Adjusts a precomputed attack value for one target. Fixed-zero cases are checked first, then
    /// the shield or hull factor, deflection, damage type, spy probes and difficulty. A null target
    /// returns the input unchanged.
    /// </summary>
    public float ApplyShipSpecificMultipliersToAttackPower(CombatSide FiringSide, Ship AgainstShip, float AttackPowerPreviouslyCalculated)
    {
        if (AgainstShip == null)
            return AttackPowerPreviouslyCalculated;
        if (FiringSide != null)
        {
            // Player sides deal nothing to ships flagged PlayerNotAllowedToShoot. A null firing
            // side skips this check and the spy-probe step below.
            if (AgainstShip.PlayerNotAllowedToShoot && FiringSide.SideType == CombatSideType.Player)
                return 0;
        }
        // Targets outside the scale bounds get 0. With the constructor defaults of Small and
        // Unique, only narrowed systems reject anything.
        if (AgainstShip.Design.TypeData.Scale > CanOnlyTargetShipsOfScaleAndDown)
            return 0;
        if (AgainstShip.Design.TypeData.Scale < CanOnlyTargetShipsOfScaleAndUp)
            return 0;
        float resultant = AttackPowerPreviouslyCalculated;

        // Read once here and used for both the shield and hull branches. Since one branch needs
        // strength above 0 and the other 0 or below, at most one of the two factors applies.
        float shieldStrength = AgainstShip.GetCurrentShieldStrength();

        if (shieldStrength > 0 && DamageMultiplierVsShields != 1f)
            resultant *= DamageMultiplierVsShields;

        if (KillsShieldsIfHitsThem)
        {
            // The floor is taken after the shield multiplier. A 300 hit on a 1000-point shield
            // becomes 1000, so the hit always removes the whole shield.
            if (resultant < shieldStrength)
                resultant = shieldStrength;
        }

        if (shieldStrength <= 0 && DamageMultiplierVsHull != 1f)
            resultant *= DamageMultiplierVsHull;

        // Damage scales by speed ratio × deflection factor and is then rounded. A target moving at
        // 200 of a 400 maximum with factor 0.5 takes 0.25 of the damage, so 1000 becomes 250.
        if (AgainstShip.Design.TypeData.DeflectionAtSpeedFactor > 0f && AgainstShip.LastEffectiveSpeed > 0f)
        {
            int maxSpeed = AgainstShip.GetMaxVelocity(false, false);
            // Guards the division below against a maximum velocity of 0 or less.
            if (maxSpeed > 0)
            {
                float speedRatio = AgainstShip.LastEffectiveSpeed / maxSpeed;

                float deflectionValue = speedRatio * AgainstShip.Design.TypeData.DeflectionAtSpeedFactor;

                resultant = Mathf.RoundToInt(resultant * deflectionValue);
            }
        }

        // The shield strength is read again here rather than reusing the value above, and passed
        // to the design's incoming hull damage multiplier.
        if (this.DamageType != DamageType.None)
        {
            float shipHullDamageMultiplier = AgainstShip.Design.GetIncomingHullDamageMultiplier(FiringSide, AgainstShip.PilotType, this.DamageType, AgainstShip.GetCurrentShieldStrength());
            resultant *= shipHullDamageMultiplier;
        }

        // Sums, over every planet of the target's race, the spy probes the firing race has there.
        // Each probe adds 5 percent, so four probes give ×1.2. Both races must be set.
        if (FiringSide != null && AgainstShip.Side.Race != RaceType.None && FiringSide.Race != RaceType.None)
        {
            int relevantSpyProbeCount = 0;
            AgainstShip.Side.Race.GetData().State.DoForPlanets(delegate (MetaMapNode planet)
                    {
                    relevantSpyProbeCount += planet.SpyProbesByRace[FiringSide.Race];
                    });
            resultant *= 1f + (relevantSpyProbeCount * 0.05f);
        }

        // Flagship abilities take the difficulty's direct-damage multiplier, except against
        // targets flagged NobodyEverAutoTargets.
        if (this.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
        {
            if (!AgainstShip.Design.TypeData.NobodyEverAutoTargets)
                resultant *= World.Instance.DifficultyCombat.PlayerDirectDamageMultiplier;
        }

        return resultant;
    }

    /// <summary>
    /// Returns the first reason the ability cannot be used in this combat, with the gravity-well
    /// check before the duel check. Each check can also repeat a reason already stored on a Result
    /// from another process. Unknown means no reason was found. Result may be null.
    /// </summary>
    public AbilityUseResultType GetReasonInvalidForCombatScenario(CombatEncounter Combat, AbilityUseResult Result)
    {
        // Only systems with RequiresGravityWell are checked, which in this table is
        // DeployOrbitalBomber. An intensity of 0 or below fails.
        if (this.RequiresGravityWell && Combat.Location.GetData().GravWellIntensity <= 0)
            return AbilityUseResultType.DroneTypeRequiresGravityWell; //there is no gravwell here! error
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.DroneTypeRequiresGravityWell)//yep - we've regenerated a result that's currently not valid
            return AbilityUseResultType.DroneTypeRequiresGravityWell;

        // Covers explicit duel locks and the drone-bay flagship abilities that the constructor
        // marked as disabled during duels.
        if (this.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario)
            return AbilityUseResultType.IsDisabledDuringDuels; //not allowed due to this being a challenge duel
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels)//yep - we've regenerated a result that's currently not valid
            return AbilityUseResultType.IsDisabledDuringDuels;

        // Unknown doubles as the "no objection" result, so callers must treat it as valid rather
        // than as an error.
        return AbilityUseResultType.Unknown;
    }
}
