/*
 * Defines what each ShipModifierType does to a ship: an effect category, a signed Magnitude, an
 * optional replacement weapon, per-damage-type incoming damage values, and flags for description
 * text and side-wide buffs. Initialize fills Lookup once, and the constructor throws for any value
 * with no case, so a new enum member needs a case here. The damage pairs feed
 * HasWeaknessOrResistance, IsWeakness, IsResistance and MultipleByThisWhenHitWithType.
 * OptionallyAddToShipDescription appends localized text for flagged modifiers.
 */
using System;

public class ShipModifierTypeData
{
    /// <summary>
    /// Indexed by (int)ShipModifierType and filled only by Initialize. The field is not readonly.
    /// </summary>
    public static ShipModifierTypeData[] Lookup = new ShipModifierTypeData[(int)ShipModifierType.Length];
    /// <summary>
    /// Makes Initialize do nothing after its first call.
    /// </summary>
    private static bool HasInitialized = false;

    public readonly ShipModifierType Type;
    /// <summary>
    /// Stays at the enum's zero value when a case assigns no effect, as happens for None and
    /// Length.
    /// </summary>
    public readonly ShipModifierEffectType EffectType;
    /// <summary>
    /// A signed amount whose meaning depends on EffectType. The table mostly uses fractions, such
    /// as 0.25 for SpeedBoost25 and -0.80 for SpeedPenalty80. It stays 0 for cases that set no
    /// magnitude.
    /// </summary>
    public readonly float Magnitude;
    /// <summary>
    /// Meaningful only for WeaponReplacement entries; everywhere else it keeps the enum's default.
    /// </summary>
    public readonly ShipSystemType ReplacementWeapon;
    /// <summary>
    /// Signed change to incoming damage per DamageType, negative for less damage and positive for
    /// more. Most entries add one pair, while ArmoredHull and EnergyAbsorbers add two. Invincible,
    /// TakesHalfDamage and TakesOneFifthDamage key their value on DamageType.None.
    /// </summary>
    public readonly ZenmevelSparseLookup<DamageType, float> DamageModifierByShotType = ZenmevelSparseLookup<DamageType, float>.Create();
    /// <summary>
    /// Read only by OptionallyAddToShipDescription. It is set for ObstacleAvoidance and the named
    /// resistance and vulnerability entries, but not for Invincible, TakesHalfDamage,
    /// TakesOneFifthDamage or ImmunityToEnergy.
    /// </summary>
    private bool AddToShipDescriptions = false;
    /// <summary>
    /// Extra incoming hull damage per modifier while the ship's shields are down, as a fraction
    /// (0.5 is +50%). No entry in the table sets it, so it stays 0 and adds nothing.
    /// </summary>
    public readonly float DamageMultiplierWhenShieldsAreDown;
    /// <summary>
    /// When true, each squadron launched under this modifier gets a random escort replacement card
    /// as its first weapon. No entry in the table sets it.
    /// </summary>
    public readonly bool GivesEscortWithReplacementCard;
    /// <summary>
    /// Ally buffs: a ship whose type carries one passes it to every ship of its side, each frame.
    /// </summary>
    public readonly bool AppliesToWholeSide;
    /// <summary>
    /// Each case sets only the fields it needs. Unset fields keep their defaults, so an entry has
    /// Magnitude 0, no damage pairs and no flags unless its case says otherwise.
    /// </summary>
    public ShipModifierTypeData(ShipModifierType Type)
    {
        this.Type = Type;
        switch (this.Type)
        {
            // Neither value is a real modifier, so both keep every default and have no damage
            // pairs.
            case ShipModifierType.None:
            case ShipModifierType.Length:
                break;

            case ShipModifierType.ObstacleAvoidance:
                EffectType = ShipModifierEffectType.ObstacleEvasion;
                AddToShipDescriptions = true;
                break;

            // The Speed entries differ only in Magnitude. The penalties go down to -0.80, while
            // Immobilize further down uses -100 and SpeedBoost300 uses 4.0.
            case ShipModifierType.SpeedBoost25:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = 0.25f;
                break;
            case ShipModifierType.SpeedBoost50:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = 0.50f;
                break;
            case ShipModifierType.SpeedBoost100:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = 1.0f;
                break;
            case ShipModifierType.SpeedPenalty20:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = -0.20f;
                break;
            case ShipModifierType.SpeedPenalty50:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = -0.50f;
                break;
            case ShipModifierType.SpeedPenalty80:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = -0.80f;
                break;

            case ShipModifierType.DeploymentSpeed175:
                EffectType = ShipModifierEffectType.DeploymentSpeed;
                Magnitude = 0.75f;
                break;

            case ShipModifierType.HealthBoost25:
                EffectType = ShipModifierEffectType.Hull;
                Magnitude = 0.25f;
                break;
            case ShipModifierType.HealthBoost100:
                EffectType = ShipModifierEffectType.Hull;
                Magnitude = 1.0f;
                break;

            case ShipModifierType.HealthPenalty25:
                EffectType = ShipModifierEffectType.Hull;
                Magnitude = -0.25f;
                break;
            case ShipModifierType.AttackPenalty50:
                // This entry sets an Attack effect, so it lowers attack by 50% as its name says.
                EffectType = ShipModifierEffectType.Attack;
                Magnitude = -0.50f;
                break;

            case ShipModifierType.AttackBonus100:
                EffectType = ShipModifierEffectType.Attack;
                Magnitude = 1.0f;
                break;

            case ShipModifierType.AttackBonus50:
                EffectType = ShipModifierEffectType.Attack;
                Magnitude = 0.50f;
                break;

            case ShipModifierType.RangeBonus50:
                EffectType = ShipModifierEffectType.Range;
                Magnitude = 0.50f;
                break;

            case ShipModifierType.RangeBonus200:
                EffectType = ShipModifierEffectType.Range;
                Magnitude = 2.0f;
                break;

            case ShipModifierType.ShotSpeedBonus75:
                EffectType = ShipModifierEffectType.ShotSpeed;
                Magnitude = 0.75f;
                break;

            // Weapon replacement entries carry no Magnitude and instead name a ShipSystemType,
            // usually of the same name. ExplosiveHomingMissileWeak is the exception and points to
            // HomingMissileWeakExplosive.
            case ShipModifierType.TripleBulletWeak:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.TripleBulletWeak;
                break;
            case ShipModifierType.TripleBulletInterceptor:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.TripleBulletInterceptor;
                break;
            case ShipModifierType.TripleMultigun:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.TripleMultigun;
                break;
            case ShipModifierType.ExplosiveBulletWeak:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.ExplosiveBulletWeak;
                break;
            case ShipModifierType.ExplosiveBulletInterceptor:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.ExplosiveBulletInterceptor;
                break;
            case ShipModifierType.ExplosiveMultigun:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.ExplosiveMultigun;
                break;
            case ShipModifierType.ExplosiveHomingMissileWeak:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.HomingMissileWeakExplosive;
                break;
            case ShipModifierType.TripleSniperBullet:
                EffectType = ShipModifierEffectType.WeaponReplacement;
                ReplacementWeapon = ShipSystemType.TripleSniperBullet;
                break;

            // Resistance to two damage types, and IsResistance is true for both.
            // MultipleByThisWhenHitWithType reads only the first pair, Ballistic, and gives 0.15.
            case ShipModifierType.ArmoredHull:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Ballistic, -0.85f);
                DamageModifierByShotType.AddPair(DamageType.Flak, -0.85f);
                AddToShipDescriptions = true;
                break;
            // A positive pair marks a weakness. IsWeakness(Flak) is true, and
            // MultipleByThisWhenHitWithType is 2.0 + 1 = 3.
            case ShipModifierType.FlakVulnerability:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Flak, 2.0f);
                AddToShipDescriptions = true;
                break;
            // The second pair, Ion at -1.0, makes IsResistance(Ion) true.
            // MultipleByThisWhenHitWithType still reports 0.15, taken from the first pair, Energy.
            case ShipModifierType.EnergyAbsorbers:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Energy, -0.85f);
                DamageModifierByShotType.AddPair(DamageType.Ion, -1.0f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.EnergyVulnerableField:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Energy, 2.0f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.ConcussiveVulnerabllity:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Concussive, 2.0f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.GravityRepulsor:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Gravity, -0.85f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.LaserRefractive:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Laser, -0.90f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.BlastSheath:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Concussive, -0.85f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.DodgesPiercing:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Piercing, -1.0f);
                AddToShipDescriptions = true;
                break;
            case ShipModifierType.MissileJamming:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.Tracking, -1.0f);
                AddToShipDescriptions = true;
                break;

            // Attack and Speed effects with AppliesToWholeSide set. Both have a Magnitude of 1.5.
            case ShipModifierType.BuffAllyAttack150:
                EffectType = ShipModifierEffectType.Attack;
                AppliesToWholeSide = true;
                Magnitude = 1.5f;
                break;
            case ShipModifierType.BuffAllySpeed150:
                EffectType = ShipModifierEffectType.Speed;
                AppliesToWholeSide = true;
                Magnitude = 1.5f;
                break;

            // A Speed effect with Magnitude -100, far below -0.80, the lowest value used by the
            // speed penalties.
            case ShipModifierType.Immobilize:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = -100;
                break;
            // Keyed on DamageType.None with -1.0. MultipleByThisWhenHitWithType gives 0 and
            // IsResistance(DamageType.None) is true.
            case ShipModifierType.Invincible:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.None, -1.0f);
                break;
            // -0.50 on DamageType.None gives MultipleByThisWhenHitWithType a value of 0.5.
            case ShipModifierType.TakesHalfDamage:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.None, -0.50f);
                break;

            // Effect-only entries like this one carry no Magnitude and no pairs. Only their
            // EffectType tells other code what to do.
            case ShipModifierType.DisableSteering:
                EffectType = ShipModifierEffectType.DisableSteering;
                break;

            case ShipModifierType.DeploymentSpeedPenalty75:
                EffectType = ShipModifierEffectType.DeploymentSpeed;
                Magnitude = -0.75f;
                break;

            case ShipModifierType.AttackBoost300:
                EffectType = ShipModifierEffectType.Attack;
                Magnitude = 3.00f;
                break;

            case ShipModifierType.MustTravelAtMaxSpeed:
                EffectType = ShipModifierEffectType.MustTravelAtMaxSpeed;
                break;

            // -0.80 on DamageType.None gives a multiplier of about 0.2.
            case ShipModifierType.TakesOneFifthDamage:
                EffectType = ShipModifierEffectType.IncomingDamage;
                DamageModifierByShotType.AddPair(DamageType.None, -0.80f);
                break;
            case ShipModifierType.WeaponsCannotTrack:
                EffectType = ShipModifierEffectType.WeaponsCannotTrack;
                break;

            case ShipModifierType.SpeedBoost300:
                EffectType = ShipModifierEffectType.Speed;
                Magnitude = 4.0f;
                break;
            // Adds only a damage pair, Energy at -1.0. IsResistance(Energy) is true and
            // MultipleByThisWhenHitWithType gives 0.
            case ShipModifierType.ImmunityToEnergy:
                DamageModifierByShotType.AddPair(DamageType.Energy, -1.0f);
                break;
            case ShipModifierType.BurstRadiationDOT:
                EffectType = ShipModifierEffectType.BurstRadiationDOT;
                Magnitude = 5000.0f;
                break;
            case ShipModifierType.ConsumesLasers:
                EffectType = ShipModifierEffectType.ConsumesLasers;
                break;
            case ShipModifierType.ResistanceSuppressed:
                EffectType = ShipModifierEffectType.ResistanceSuppressed;
                break;
            case ShipModifierType.TeleportingManiac:
                EffectType = ShipModifierEffectType.TeleportingManiac;
                break;

            // Any value without a case throws. Because Initialize constructs every value from
            // ObstacleAvoidance up to Length-1, a missing case makes Initialize fail.
            default:
                throw new Exception("ShipModifierTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }
    }
    /// <summary>
    /// Changes the caller's string through ref, and only when AddToShipDescriptions is set. It
    /// appends a space, the [#999999] tag and the text stored under ShipModifierType_Desc_ plus the
    /// member name, for example ShipModifierType_Desc_ArmoredHull.
    /// </summary>
    public void OptionallyAddToShipDescription(ref string ShipDescription)
    {
        if (AddToShipDescriptions)
            ShipDescription = ShipDescription + " [#999999]" + Language.Current.GetValue("ShipModifierType_Desc_" + Type);
    }
    /// <summary>
    /// A modifier with damage pairs is a weakness to the types with a positive value and a
    /// resistance to the types with a negative one.
    /// </summary>
    public bool HasWeaknessOrResistance
    {
        // True for any entry with at least one pair, including the DamageType.None entries such as
        // Invincible.
        get { return DamageModifierByShotType.GetHasAnyKeys(); }
    }
    public bool IsWeakness(DamageType DamageType)
    {
        // The key check comes first, so a type without a pair returns false without using the
        // indexer. FlakVulnerability gives true for Flak and false for Energy.
        return DamageModifierByShotType.GetHasKey(DamageType) && DamageModifierByShotType[DamageType] > 0;
    }
    public bool IsResistance(DamageType DamageType)
    {
        // Mirrors IsWeakness with the sign reversed: ArmoredHull returns true for Ballistic and
        // Flak. A pair of exactly 0 would count as neither a weakness nor a resistance.
        return DamageModifierByShotType.GetHasKey(DamageType) && DamageModifierByShotType[DamageType] < 0;
    }
    /// <summary>
    /// The factor incoming damage of the listed types is multiplied by, taken from the first pair:
    /// -0.85 gives 0.15, an immunity of -1 gives 0 and +2 gives 3. Without pairs it is 1.
    /// </summary>
    public float MultipleByThisWhenHitWithType
    {
        get
        {
            // With no pairs, damage passes unchanged.
            if (DamageModifierByShotType.GetPairCount() <= 0)
                return 1f;
            // Adding 1 turns the signed change into a factor; LaserRefractive's -0.90 gives about
            // 0.1. Only the first stored pair counts, whatever DamageType the hit has.
            return DamageModifierByShotType.GetPairByIndex(0).Value + 1f;
        }
    }
    public delegate void ProcessorDelegate(ShipModifierTypeData Item);
    public static void Initialize()
    {
        if (HasInitialized == true)
            return;

        HasInitialized = true;

        // Starts at ObstacleAvoidance rather than None and stops before Length, so slots for
        // values before ObstacleAvoidance stay null.
        for (ShipModifierType type = ShipModifierType.ObstacleAvoidance; type < ShipModifierType.Length; type = (ShipModifierType)((int)type + 1))
        {
            ShipModifierTypeData newData = new ShipModifierTypeData(type);
            Lookup[(int)type] = newData;
        }
    }
}
