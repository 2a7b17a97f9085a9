/*
 * Holds a ship type's per-design stat multipliers and derives its combat stats from them. Create
 * and, under some conditions, DeserializeFromOld call DoRandomRolls. It seeds the instance's
 * MersenneTwister from the race's spawn seed plus the ship type, so a given race seed and type
 * always roll the same multipliers. The stat getters combine per-scale or fixed base values, these
 * multipliers, modifiers gathered by DoForModifiers (pilot, inherent, then the side's per-frame
 * list), race multipliers and difficulty settings, then round the result to an int.
 * GetShouldBeDisplayed decides visibility, and GetStatsForTooltip builds text from the getters
 * with no side and no pilot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipDesign
{
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }
    public readonly ShipTypeData TypeData;
    public RaceType CreatedByRace;
    public int WorkingInt;

    /// <summary>
    /// All four multipliers stay 0 until DoRandomRolls or deserialization sets them; the shield and
    /// speed getters return 0 for any value of 0 or below.
    /// </summary>
    public float SpeedMultiplier = 0;
    public float HullStrengthMultiplier = 0;
    public float ShieldStrengthMultiplier = 0;
    public float AttackMultiplier = 0;
    /// <summary>
    /// Static and shared; only GetMaxHullStrength writes to it, and it clears it before and after
    /// each use.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    private static readonly List<ShipSystemType> tempList_EligibleCardTypes = new List<ShipSystemType>();

    /// <summary>
    /// Seeded with 0 here, then reseeded on every DoRandomRolls call, so earlier draws never affect
    /// a roll.
    /// </summary>
    private MersenneTwister randomRoller = new MersenneTwister(0);

    private ShipDesign(ShipTypeData ShipTypeData)
    {
        TypeData = ShipTypeData;
    }

    //for new ones that you make
    public static ShipDesign Create(ShipTypeData ShipTypeData, RaceType CreatingRace)
    {
        ShipDesign design = new ShipDesign(ShipTypeData);
        design.CreatedByRace = CreatingRace;
        // The rolls depend only on the race's seed and the type, so creating two designs of one
        // type for one race gives equal multipliers while that seed is unchanged.
        design.DoRandomRolls(CreatingRace);
        return design;
    }

    #region Serialization
    public static ShipDesign DeserializeFromOld(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        // The first int indexes ShipTypeData.Lookup, and the reads below must follow the writer's
        // field order exactly.
        ShipDesign design = new ShipDesign(ShipTypeData.Lookup[InputBuffer.ReadInt32()]);

        design.CreatedByRace = (RaceType)InputBuffer.ReadInt32();

        design.SpeedMultiplier = InputBuffer.ReadFloat();
        // Saves older than FloatifyShipHull store one extra float here, which is read and dropped.
        if (DeserializingWorldVersion < WorldSerializationVersion.FloatifyShipHull)
            InputBuffer.ReadFloat();
        design.HullStrengthMultiplier = InputBuffer.ReadFloat();
        design.ShieldStrengthMultiplier = InputBuffer.ReadFloat();
        // Newer saves hold the attack multiplier followed by four floats that are read only to
        // move past them.
        if (DeserializingWorldVersion >= WorldSerializationVersion.FloatifyShipHull)
        {
            design.AttackMultiplier = InputBuffer.ReadFloat();

            //read the unused floats that follow
            InputBuffer.ReadFloat(); //dead back slots mult
            InputBuffer.ReadFloat(); //dead front slots mult
            InputBuffer.ReadFloat(); //dead breaching mult
            InputBuffer.ReadFloat(); //dead bay slots mult
        }
        else
        {
            // Older saves have no attack value, so one is drawn. The four results that are dropped
            // still advance Configuration.PermanentRandom, which moves the position later draws
            // see.
            design.AttackMultiplier = Configuration.PermanentRandom.NextFloat(1f, MAX_ATTACK_MULT);
            Configuration.PermanentRandom.NextFloat(design.TypeData.MinSpeedMultiplier, design.TypeData.MaxSpeedMultiplier);
            Configuration.PermanentRandom.NextFloat(design.TypeData.MinSpeedMultiplier, design.TypeData.MaxSpeedMultiplier);
            Configuration.PermanentRandom.NextFloat(design.TypeData.MinHullStrengthMultiplier, design.TypeData.MaxHullStrengthMultiplier);
            Configuration.PermanentRandom.NextFloat(design.TypeData.MinShieldStrengthMultiplier, design.TypeData.MaxShieldStrengthMultiplier);
        }

        // Player-only types are always rerolled, which replaces the loaded values; other types are
        // rerolled only when the save is older than Game.RerollShipsThatAreOlderThanVersion.
        if (design.TypeData.CanOnlyBePlayerShip)
            design.DoRandomRolls(design.CreatedByRace);
        else if (DeserializingWorldVersion < Game.RerollShipsThatAreOlderThanVersion)
            design.DoRandomRolls(design.CreatedByRace);

        return design;
    }
    #endregion

    public string GetName()
    {
        return this.TypeData.Name;
    }
    
    public void DoRandomRolls(RaceType Race)
    {
        // Player-only types skip randomness and take attack 1 and each minimum. For race None with
        // minimums all 1 on a flagship, this ends at shield 1×2×2×2=8, speed 1×2.5×0.5=1.25 and
        // hull 2.
        if (TypeData.CanOnlyBePlayerShip)
        {
            this.AttackMultiplier = 1f;
            this.SpeedMultiplier = TypeData.MinSpeedMultiplier;
            this.HullStrengthMultiplier = TypeData.MinHullStrengthMultiplier;
            this.ShieldStrengthMultiplier = TypeData.MinShieldStrengthMultiplier;
        }
        else
        {
            // Seed = the race's RandomSeedForShipSpawns + the type's int value, for example 1000 +
            // 7 = 1007.
            this.randomRoller.ReinitializeWithSeed(Race.GetData().State.RandomSeedForShipSpawns + (int)this.TypeData.Type);
            this.AttackMultiplier = randomRoller.NextFloat(1, MAX_ATTACK_MULT);
            this.SpeedMultiplier = randomRoller.NextFloat(TypeData.MinSpeedMultiplier, TypeData.MaxSpeedMultiplier);
            this.HullStrengthMultiplier = randomRoller.NextFloat(TypeData.MinHullStrengthMultiplier, TypeData.MaxHullStrengthMultiplier);
            this.ShieldStrengthMultiplier = randomRoller.NextFloat(TypeData.MinShieldStrengthMultiplier, TypeData.MaxShieldStrengthMultiplier);
        }
        // Applies after both branches: race None doubles shields, while any other race multiplies
        // them by 4.
        if(Race == RaceType.None)
            this.ShieldStrengthMultiplier *= 2;
        else
            this.ShieldStrengthMultiplier *= 4;

        if (TypeData.IsFlagshipType)
        {
            this.ShieldStrengthMultiplier *= 2;
            if (Race == RaceType.None) SpeedMultiplier *= 2.5f;
        }

        // The final scaling applies to every design: speed is halved, while hull and shields are
        // doubled.
        this.SpeedMultiplier *= 0.5f;
        this.HullStrengthMultiplier *= 2;
        this.ShieldStrengthMultiplier *= 2;
    } //DoRandomRolls

    public const float MIN_ATTACK_MULT = 1.0f;
    /// <summary>
    /// The upper bound for attack rolls, used both in DoRandomRolls and in the old-save path.
    /// </summary>
    public const float MAX_ATTACK_MULT = 1.3f;

    public int GetMaximumShipsInSquadron()
    {
        // Only race-None designs scale with difficulty, for example 4 base ships × a multiplier of
        // 2 = 8.
        if (CreatedByRace == RaceType.None)
            return (this.TypeData.BaseShipsPerSquadron * World.Instance.DifficultyCombat.PlayerSquadronSizeMultiplier);
        else
            return (this.TypeData.BaseShipsPerSquadron);
    } //GetMaximumShipsInSquadron

    public delegate bool EvaluatorDelegate(ShipDesign ItemToEvaluate);
    public delegate void ProcessorDelegate(ShipDesign Item);

    public void DoForModifiers(CombatSide Side, PilotType Pilot, ShipModifierTypeData.ProcessorDelegate Processor)
    {
        // A null processor makes the call do nothing.
        if (Processor == null) return;

        ShipTypeData data = this.TypeData.Type.GetData();
        // Order: pilot modifiers (only for a real pilot with non-null modifier data), then the
        // type's inherent modifiers, then the side's per-frame modifiers when Side is not null.
        if (Pilot != PilotType.None)
        {
            PilotModifierTypeData pilotModifier = data.PilotModifierByPilotType[Pilot].GetData();
            if (pilotModifier != null)
            {
                for (int i = 0; i < pilotModifier.Modifiers.Count; i++)
                    Processor(pilotModifier.Modifiers[i].GetData());
            }
        }
        int count = data.InherentModifiers.Count;
        for (int i = 0; i < count; i++)
            Processor(data.InherentModifiers[i].GetData());

        if (Side != null)
        {
            count = Side.ModifiersForThisFrame.Count;
            for (int i = 0; i < count; i++)
                Processor(Side.ModifiersForThisFrame[i].GetData());
        }
    } //DoForModifiers

    public float GetEffectMagnitude(CombatSide Side, PilotType Pilot, ShipModifierEffectType Effect)
    {
        // Sums Magnitude over matching modifiers, for example +0.2 and -0.05 give 0.15; with no
        // match the result is 0.
        float result = 0;
        DoForModifiers(Side, Pilot, delegate (ShipModifierTypeData modifier)
        {
            if (modifier.EffectType != Effect) return;

            result += modifier.Magnitude;
        });
        return result;
    } //GetEffectMagnitude

    public int GetMaxHullStrength(CombatSide Side, PilotType Pilot)
    {
        // Logging happens only when that log type is on and the hovered ship has this same type.
        bool shouldLog = Configuration.GetShouldLog(LoggingType.GetMaxHullStrength) && Game.Instance.ShipBeingHoveredOver != null
                                                  && TypeData.Type == Game.Instance.ShipBeingHoveredOver.Design.TypeData.Type;

        if (shouldLog)
        {
            loggingBuffer.Clear();
            loggingBuffer.Add("GetMaxHullStrength:" + TypeData.Type);
        }

        // The base hull comes from a table indexed by the type's scale.
        float result = Configuration.SpaceCombatBaseHullStrengths[(int)TypeData.Scale];
        if (shouldLog)
        {
            loggingBuffer.Add(Environment.NewLine)
                         .Add("result = Configuration.SpaceCombatBaseHullStrengths[(int)this.TypeData.Scale] = " + result);
        }

        result *= this.HullStrengthMultiplier;
        if (shouldLog)
        {
            loggingBuffer.Add(Environment.NewLine)
                         .Add("result *= this.HullStrengthMultiplier = " + result);
        }

        
        // For example, base 1000, multiplier 2 and Hull effects of 0.15 give 1000×2×1.15=2300.
        result *= (1 + GetEffectMagnitude(Side, Pilot, ShipModifierEffectType.Hull));
        if (shouldLog)
        {
            loggingBuffer.Add(Environment.NewLine)
                         .Add("result *= ( 1f + this.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.Hull ) ) = " + result);
        }

        // The true argument asks for the hull variant of the race multiplier, while
        // GetMaxShieldStrength passes false.
        result *= this.CreatedByRace.GetData().State.GetShipShieldAndHullMultiplier(this.TypeData.Scale, true, this.TypeData.ShipGroup);
        if (shouldLog)
        {
            loggingBuffer.Add(Environment.NewLine)
                         .Add("result *= this.CreatedByRace.GetData().State.GetShipShieldAndHullMultiplier( this.TypeData.Scale, true, this.TypeData.PirateSizeScale ) = " + result);
        }


        if (this.TypeData.IsFlagshipType)
        {
            // The player-flagship multiplier applies only for a player side; a null side, as in
            // tooltips, uses the enemy one.
            if (Side != null && Side.SideType == CombatSideType.Player)
            {
                result *= World.Instance.DifficultyCombat.PlayerFlagshipHealthMultiplier;
                if (shouldLog)
                {
                    loggingBuffer.Add(Environment.NewLine)
                                 .Add("result *= World.Instance.DifficultyCombat.PlayerFlagshipHealthMultiplier = " + result);
                }
            }
            else
            {
                result *= World.Instance.DifficultyCombat.EnemyFlagshipHealthMultiplier;
                if (shouldLog)
                {
                    loggingBuffer.Add(Environment.NewLine)
                                 .Add("result *= World.Instance.DifficultyCombat.EnemyFlagshipHealthMultiplier = " + result);
                }
            }
        }

        if (shouldLog)
        {
            ZenmevelDebugging.ZenmevelDebugLog(loggingBuffer.ToString(), Verbosity.Silent);
            loggingBuffer.Clear();
        }

        return Mathf.RoundToInt(result);
    } //GetMaxHullStrength
    public int GetMaxShieldStrength(CombatSide Side, PilotType Pilot)
    {
        // A multiplier of 0 or below means no shields at all, and the rest of the math is skipped.
        if (this.ShieldStrengthMultiplier <= 0) return 0;

        // Unlike hull, every scale starts from the same 8000, and no ship modifiers apply.
        float result = 8000f;

        result *= this.ShieldStrengthMultiplier;
        
        result *= this.CreatedByRace.GetData().State.GetShipShieldAndHullMultiplier(this.TypeData.Scale, false, this.TypeData.ShipGroup);

        // Everything except a player-side flagship, including all non-flagships and null sides,
        // gets 3 × EnemyFlagshipHealthMultiplier. For example, 8000×8×1×3×1=192000.
        if (Side != null && Side.SideType == CombatSideType.Player && TypeData.IsFlagshipType)
            result *= World.Instance.DifficultyCombat.PlayerFlagshipHealthMultiplier;
        else
            result *= 3 * World.Instance.DifficultyCombat.EnemyFlagshipHealthMultiplier;

        return Mathf.RoundToInt(result);
    } //GetMaxShieldStrength

    public int GetBaseSpeed(CombatSide Side, PilotType Pilot)
    {
        if (this.SpeedMultiplier <= 0) return 0;

        // Speed = 50 × multiplier × (1 + Speed effects), floored at 0. For example,
        // 50×1.25×0.8=50.
        float result = 50f;

        result *= this.SpeedMultiplier;
        result *= (1 + GetEffectMagnitude(Side, Pilot, ShipModifierEffectType.Speed));
        if (result < 0)
            result = 0;

        return Mathf.RoundToInt(result);
    } //GetBaseSpeed

    public ShipSystemType GetWeaponTypeByIndex(PilotType Pilot, int Index)
    {
        // Only slot 0 can be replaced. Modifiers are gathered with a null side, and the last
        // WeaponReplacement in DoForModifiers order wins.
        if (Index == 0)
        { //Weapon Replacements
            ShipSystemType replacementWeapon = ShipSystemType.None;
            DoForModifiers(null, Pilot, delegate (ShipModifierTypeData modifier)
            {
                if (modifier.EffectType != ShipModifierEffectType.WeaponReplacement) return;

                replacementWeapon = modifier.ReplacementWeapon;
            });
            if (replacementWeapon != ShipSystemType.None)
                return replacementWeapon;
        }

        // Every other slot comes straight from InherentSystems, so Index must be below
        // GetWeaponCount.
        return TypeData.InherentSystems[Index];
    }
    public int GetWeaponCount()
    {
        return TypeData.InherentSystems.Count;
    }

    public int GetDPS(CombatSide Side, PilotType Pilot, Ship AgainstShip, bool IsForPlayerShip, bool IsForPrediction)
    {
        float fDPS = 0;
        // Every inherent system contributes, whatever its category, and each system's own data
        // computes its share.
        for (int i = 0; i < GetWeaponCount(); i++)
        {
            ShipSystemType weaponType = this.GetWeaponTypeByIndex(Pilot, i);
            float thisDPS = weaponType.GetData().GetDPS(this, Side, Pilot, AgainstShip, IsForPlayerShip, IsForPrediction);
            fDPS += thisDPS;
        }
        return Mathf.RoundToInt(fDPS);
    }

    public int GetAttackRange(CombatSide Side, PilotType Pilot, bool IsForActualInsteadOfDoNotFireUntil, bool IsForPrediction)
    {
        if (GetWeaponCount() <= 0) return 0;

        // A plain mean over all systems, for example ranges of 300 and 500 give 400.
        float weightedRangeTimes = 0;
        for (int i = 0; i < GetWeaponCount(); i++)
        {
            ShipSystemType weaponType = this.GetWeaponTypeByIndex(Pilot, i);
            weightedRangeTimes += weaponType.GetData().GetAttackRange(Side, null, this, Pilot, IsForActualInsteadOfDoNotFireUntil, IsForPrediction);
        }

        return Mathf.RoundToInt(weightedRangeTimes / GetWeaponCount());
    }

    public int GetShotSpeed(CombatSide Side, PilotType Pilot)
    {
        if (GetWeaponCount() <= 0) return 0;

        // Computed like GetAttackRange: a plain mean of each system's shot speed.
        float weightedTimes = 0;
        for (int i = 0; i < GetWeaponCount(); i++)
        {
            ShipSystemType weaponType = this.GetWeaponTypeByIndex(Pilot, i);
            weightedTimes += weaponType.GetData().GetShotSpeed(Side, null, this, Pilot);
        }

        return Mathf.RoundToInt(weightedTimes / GetWeaponCount());
    }

    public float GetIncomingHullDamageMultiplier(CombatSide Side, PilotType Pilot, DamageType DamageType, float AgainstShieldsAmount)
    {
        // Any positive shield amount returns 1 straight away, so the modifiers below only act when
        // this is 0 or below.
        if (AgainstShieldsAmount > 0)
            return 1.0f;

        float result = 1.0f;
        DoForModifiers(Side, Pilot, delegate (ShipModifierTypeData modifier)
        {
            if (modifier.EffectType != ShipModifierEffectType.IncomingDamage) return;
            if (modifier.DamageModifierByShotType.GetHasAnyKeys())
            {
                if (!modifier.DamageModifierByShotType.GetHasKey(DamageType)) return;
            }

            // Factors multiply, for example -0.25 and -0.2 give 0.75×0.8=0.6, and the result is
            // floored at 0.
            result *= (modifier.DamageModifierByShotType[DamageType] + 1);
        });
        if (result < 0)
            result = 0;
        return result;
    } //GetIncomingDamageMultiplier

    public bool GetShouldBeDisplayed()
    {
        // The checks run in order and the first match decides; the home fleet's type with race
        // None is always shown.
        if (CreatedByRace == RaceType.None && World.Instance.HomeFleet.ShipType == TypeData.Type)
        {
            return true; //homeplanet-based flagships
        }
        else if (TypeData.NeverRenders)
            return false;
        else if (TypeData.IsMeteor)
            return false;
        else if (TypeData.RequiresRaceType != RaceType.None
                    && (this.CreatedByRace != RaceType.None || !this.TypeData.CanOnlyBePlayerShip)
                    && TypeData.RequiresRaceType != this.CreatedByRace)
        { //we have a requires race, it's not the civ you're viewing, and it's also not supposed to be a player ship
            return false;
        }
        else if (this.CreatedByRace != RaceType.None
                    && TypeData.CanOnlyBePlayerShip)
        { //we are a player ship, but were auto-created, and this one can only be created for a player
            return false;
        }
        else if (TypeData.RequiresRaceType != RaceType.None
                    && this.CreatedByRace == RaceType.None
                    && !TypeData.CanOnlyBePlayerShip
                    && TypeData.RequiresRaceType != World.Instance.PlayerRace)
        { //this is for a civ you're not viewing, and it's not a default one, it's not supposed to be a player one, but it requires a race
            return false;
        }
        else if (this.TypeData.IsFlagshipType
                    && this.CreatedByRace == RaceType.None
                    && this.TypeData.Type != World.Instance.HomeFleet.Design.TypeData.Type)
        {
            return false;
        }
        else if (this.TypeData.IsCenterpieceForShipGroup != ShipGroup.Normal
                    && this.TypeData.IsCenterpieceForShipGroup != ShipGroup.Unknown
                    && this.CreatedByRace == RaceType.None)
        {
            return false;
        }
        else
        {
            // Outside combat, non-deployable types are hidden unless they are flagships; during
            // combat this check is skipped.
            if (World.Instance.CurrentCombat == null)
            {
                if (this.TypeData.IsNonDeployable && !this.TypeData.IsFlagshipType)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public string GetStatsForTooltip()
    {
        // The temporary buffer is released in finally even if a getter throws, and the string is
        // produced before that release.
        ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try
        {
            buffer.Add(Language.Current.GetValue("ShipDesignStatsForTooltip"));
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_Scale") + ": " + Language.Current.GetValue("ShipScale_" + this.TypeData.Scale));
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_ShipName") + ": " + this.TypeData.Name);

            // Invincible types show a label in place of a hull number.
            if (this.TypeData.ImmuneToAllDamage)
            {
                buffer.Add("\n" + Language.Current.GetValue("ShipTooltip_Invincible"));
            }
            else
            {
                buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_MaxHealth")           + ": " + this.GetMaxHullStrength(null,   PilotType.None).ToString("#,##0"));
            }

            // With a null side and no pilot, only inherent modifiers count, and shields use the 3
            // × enemy multiplier branch.
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_MaxShields")           + ": " + this.GetMaxShieldStrength(null, PilotType.None).ToString("#,##0"));
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_MaxSpeed")             + ": " + this.GetBaseSpeed(null,         PilotType.None).ToString("#,##0"));
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_DPS")                  + ": " + this.GetDPS(null,               PilotType.None, null, false, false).ToString("#,##0"));
            buffer.Add("\n" + Language.Current.GetValue("ShipTypeDetailsGrid_AttackRange")          + ": " + this.GetAttackRange(null,       PilotType.None, true, true).ToString("#,##0"));
            buffer.Add("\n" + Language.Current.GetValue("ShipTooltip_Weapons"));
            int weaponCount = 0;
            for (int i = 0; i < this.GetWeaponCount(); i++)
            {
                ShipSystemType weapon = this.GetWeaponTypeByIndex(PilotType.None, i);
                // Only Weapon-category systems are named, comma-separated, even though DPS and
                // range include every system.
                if (weapon.GetData().Category == ShipSystemCategory.Weapon)
                {
                    if (weaponCount > 0) buffer.Add(", ");
                    buffer.Add(weapon.GetData().Name);
                    weaponCount++;
                }
            }

            return buffer.ToString();
        }
        finally
        {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    } //GetStatsForTooltip
} //ShipDesign
