/*
 * Holds the player flagship's lasting state: ship type, lost hull and ammo, chosen direct-fire
 * weapon, power levels for weapons, shields and engines, pilot counts by race, and systems barred
 * from being swapped in. SerializeTo and DeserializeFrom write and read these in a fixed order.
 * The reader uses the world serialization version to skip fields that older saves lack, and those
 * fields keep their defaults. The power-level methods turn a level from 1 to 8 into combat and
 * movement multipliers, with 4 as the neutral level. The special-ability helpers keep each slot of
 * SpecialAbilities filled with an unlocked system whose flagship ability type matches what the
 * ship design expects for that slot.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// This stores information about the player flagship. Most of this is stuff the player can review before
/// loading in, or can actively purchase.
/// 
/// One interesting quirk is that the Ship Type can be None, which will happen prior to the point where the
/// player is initially spawned.
/// </summary>
public class PlayerShipMetaGameData
{
    public ShipType ShipType;
    /// <summary>
    /// Hull damage carried on this ship. DoAllRepairs sets it back to 0.
    /// </summary>
    public int LostHullHealth;

    /// <summary>
    /// Ordered by slot. ReplaceWithProperSpecialAbilityOfTypeIfNotPresent treats the list index as
    /// the slot number when it checks the design's expected ability type.
    /// </summary>
    public readonly List<PlayerShipMetaGameData_SpecialAbility> SpecialAbilities = new List<PlayerShipMetaGameData_SpecialAbility>();

    /// <summary>
    /// The Last and Next values are stored and serialized side by side. This class assigns them
    /// only during deserialization.
    /// </summary>
    public int LastDirectFireWeaponIndex = 0,
                NextDirectFireWeaponIndex = 0;

    /// <summary>
    /// Power levels start at 4, the level at which every ...MultiplierFromPowerLevel method returns
    /// 1.0.
    /// </summary>
    public int LastPowerLevel_Weapons = 4, LastPowerLevel_Shields = 4, LastPowerLevel_Engines = 4;
    public int NextPowerLevel_Weapons = 4, NextPowerLevel_Shields = 4, NextPowerLevel_Engines = 4;


    /// <summary>
    /// Indexed by RaceType, including None, so each array has RaceType.Length slots, all starting
    /// at 0.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<int> CurrentlyHeldPilotsByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<int> RescuedPilotsByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<int> KilledPilotsByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );

    /// <summary>
    /// One flag per ShipSystemType, all starting false.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipSystemType<bool> DisallowedForSwapIn = new ZenmevelEnumIndexedArray_ShipSystemType<bool>( ShipSystemType.Length );

    private PlayerShipMetaGameData()
    {

    }
    /// <summary>
    /// Everything except the ship type starts at its default, so a new ship has no special
    /// abilities until its slots are filled.
    /// </summary>
    public static PlayerShipMetaGameData Create( ShipType ShipType )
    {
        PlayerShipMetaGameData returnThis = new PlayerShipMetaGameData();
        returnThis.ShipType = ShipType;

        return returnThis;
    }




    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The write order is the format and must mirror DeserializeFrom: ship type, lost hull,
        // weapon indexes, last then next power levels, the counted abilities, three count-prefixed
        // race arrays, then the count-prefixed swap-in flags. IsForSendingOverNetwork is only
        // passed on to the abilities.
        Buffer.AddItem( (int)this.ShipType ).AddItem( this.LostHullHealth );
        Buffer.AddItem( this.LastDirectFireWeaponIndex ).AddItem( this.NextDirectFireWeaponIndex );
        Buffer.AddItem( this.LastPowerLevel_Weapons ).AddItem( this.LastPowerLevel_Shields ).AddItem( this.LastPowerLevel_Engines );
        Buffer.AddItem( this.NextPowerLevel_Weapons ).AddItem( this.NextPowerLevel_Shields ).AddItem( this.NextPowerLevel_Engines );

        Buffer.AddItem( this.SpecialAbilities.Count );
        for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
            this.SpecialAbilities[i].SerializeTo( Buffer, IsForSendingOverNetwork );

        // Each enum-indexed array is preceded by the current enum length. This lets a reader with
        // a different number of races still read exactly the values that were written.
        Buffer.AddItem( (int)RaceType.Length );
        for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
            Buffer.AddItem( this.CurrentlyHeldPilotsByRace[race] );
        Buffer.AddItem( (int)RaceType.Length );
        for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
            Buffer.AddItem( this.RescuedPilotsByRace[race] );
        Buffer.AddItem( (int)RaceType.Length );
        for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
            Buffer.AddItem( this.KilledPilotsByRace[race] );

        Buffer.AddItem( (int)ShipSystemType.Length );
        for ( ShipSystemType type = ShipSystemType.None; type < ShipSystemType.Length; type++ )
            Buffer.AddItem( this.DisallowedForSwapIn[type] );
    }
    public static PlayerShipMetaGameData DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        PlayerShipMetaGameData returnThis = new PlayerShipMetaGameData();

        returnThis.ShipType = (ShipType)InputBuffer.ReadInt32();
        returnThis.LostHullHealth = InputBuffer.ReadInt32();
        // Saves older than _57_PlayerPowerLevels lack these eight ints, so the weapon indexes stay
        // 0 and the power levels stay 4.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._57_PlayerPowerLevels )
        {
            returnThis.LastDirectFireWeaponIndex = InputBuffer.ReadInt32();
            returnThis.NextDirectFireWeaponIndex = InputBuffer.ReadInt32();
            returnThis.LastPowerLevel_Weapons = InputBuffer.ReadInt32();
            returnThis.LastPowerLevel_Shields = InputBuffer.ReadInt32();
            returnThis.LastPowerLevel_Engines = InputBuffer.ReadInt32();
            returnThis.NextPowerLevel_Weapons = InputBuffer.ReadInt32();
            returnThis.NextPowerLevel_Shields = InputBuffer.ReadInt32();
            returnThis.NextPowerLevel_Engines = InputBuffer.ReadInt32();
        }
        // The abilities block has no version gate and is read for every save.
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            returnThis.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

        if ( DeserializingWorldVersion >= WorldSerializationVersion._66_EscapePodPilotTracking )
        {
            Count = InputBuffer.ReadInt32();
            for ( int i = 0; i < Count; i++ )
            {
                int value = InputBuffer.ReadInt32();
                // Values past the reader's RaceType.Length are still read, so the buffer stays
                // aligned, but they are dropped, and slots missing from the save stay 0. For
                // example, a save with 5 races read by a build with 4 reads 5 ints and keeps the
                // first 4.
                if ( i < (int)RaceType.Length )
                    returnThis.CurrentlyHeldPilotsByRace[(RaceType)i] = value;
            }
            Count = InputBuffer.ReadInt32();
            for ( int i = 0; i < Count; i++ )
            {
                int value = InputBuffer.ReadInt32();
                if ( i < (int)RaceType.Length )
                    returnThis.RescuedPilotsByRace[(RaceType)i] = value;
            }
            Count = InputBuffer.ReadInt32();
            for ( int i = 0; i < Count; i++ )
            {
                int value = InputBuffer.ReadInt32();
                if ( i < (int)RaceType.Length )
                    returnThis.KilledPilotsByRace[(RaceType)i] = value;
            }
        }
        // Saves before _130_DisallowedForSwapIn wrote nothing here, so every flag stays false.
        // Extra entries are read and dropped, as with the race arrays.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._130_DisallowedForSwapIn )
        {
            Count = InputBuffer.ReadInt32();
            for ( int i = 0; i < Count; i++ )
            {
                bool value = InputBuffer.ReadBool();
                if ( i < (int)ShipSystemType.Length )
                    returnThis.DisallowedForSwapIn[(ShipSystemType)i] = value;
            }
        }
        return returnThis;
    }

    /// <summary>
    /// Looked up through World.Instance on every access rather than stored, so it always follows
    /// the current ShipType.
    /// </summary>
    public ShipDesign Design { get { return World.Instance.GetDesignOrNull( ShipType ); } }

    /// <summary>
    /// Counts, from zero, only abilities whose flagship ability type is not None. For example, with
    /// entries of type None, DirectFireWeapon and one other active type, n = 1 returns the third
    /// entry's system. Returns ShipSystemType.None when fewer than n + 1 such abilities exist.
    /// </summary>
    public ShipSystemType GetNthSpecialAbility( int n )
    {
        int Count = 0;

        for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
        {
            ShipSystemType type = this.SpecialAbilities[i].SystemType;
            PlayerFlagshipAbilityType abilityType = type.GetData().FlagshipAbilityType;
            if ( abilityType == PlayerFlagshipAbilityType.None )
                continue;
            if ( Count == n )
                return type;
            Count++;
        }
        return ShipSystemType.None;
    }

    /// <summary>
    /// Levels run from 8 down to 1, and level 4 gives 1.0. Any value not matched, such as 0 or 9,
    /// falls through default and gets the level-1 result.
    /// </summary>
    public float GetShieldRechargeMultiplierFromPowerLevel( int Value )
    {
        switch ( Value )
        {
            case 8:
                return 3.0f;
            case 7:
                return 2.5f;
            case 6:
                return 2.0f;
            case 5:
                return 1.5f;
            case 4:
                return 1.0f;
            case 3:
                return 0.75f;
            case 2:
                return 0.50f;
            default:
            case 1:
                return 0.10f;
        }
    }
    /// <summary>
    /// Works the opposite way to the other tables: more shield power lowers incoming damage, from
    /// 0.6 at level 8 up to 1.3 at level 1 or for any value out of range.
    /// </summary>
    public float GetShieldIncomingDamageMultiplierFromPowerLevel( int Value )
    {
        switch ( Value )
        {
            case 8:
                return 0.6f;
            case 7:
                return 0.7f;
            case 6:
                return 0.8f;
            case 5:
                return 0.9f;
            case 4:
                return 1.0f;
            case 3:
                return 1.1f;
            case 2:
                return 1.2f;
            default:
            case 1:
                return 1.3f;
        }
    }

    /// <summary>
    /// The spread is wider here than for range. Level 8 gives 1.8 times the damage, while level 1
    /// or any unmatched value gives 0.30.
    /// </summary>
    public float GetAttackPowerMultiplierFromPowerLevel( int Value )
    {
        switch ( Value )
        {
            case 8:
                return 1.8f;
            case 7:
                return 1.6f;
            case 6:
                return 1.4f;
            case 5:
                return 1.2f;
            case 4:
                return 1.0f;
            case 3:
                return 0.85f;
            case 2:
                return 0.65f;
            default:
            case 1:
                return 0.30f;
        }
    }

    /// <summary>
    /// The narrowest table, from 0.90 to 1.12. An unmatched level gets 0.90.
    /// </summary>
    public float GetAttackRangeMultiplierFromPowerLevel( int Value )
    {
        switch ( Value )
        {
            case 8:
                return 1.12f;
            case 7:
                return 1.09f;
            case 6:
                return 1.06f;
            case 5:
                return 1.03f;
            case 4:
                return 1.0f;
            case 3:
                return 0.96f;
            case 2:
                return 0.93f;
            default:
            case 1:
                return 0.90f;
        }
    }

    /// <summary>
    /// Steps are uneven above 4, with 1.15, 1.3, 1.6 and 1.8. Any unmatched value gets 0.5.
    /// </summary>
    public float GetMoveSpeedMultiplierFromPowerLevel( int Value )
    {
        switch ( Value )
        {
            case 8:
                return 1.8f;
            case 7:
                return 1.6f;
            case 6:
                return 1.3f;
            case 5:
                return 1.15f;
            case 4:
                return 1.0f;
            case 3:
                return 0.8f;
            case 2:
                return 0.65f;
            default:
            case 1:
                return 0.5f;
        }
    }

    public float GetExactTurningRadiusPowerLevel( int Value, float SpeedPercent )
    {
        // These starting values are kept for level 1 and for any level outside 2 to 8, because no
        // case overrides them.
        float FromValue = 4.75f, ToValue = 3.0f;
        switch ( Value )
        {
            case 8:
                FromValue = 1.15f;
                ToValue = 0.25f;
                break;
            case 7:
                FromValue = 1.45f;
                ToValue = 0.35f;
                break;
            case 6:
                FromValue = 1.8f;
                ToValue = 0.55f;
                break;
            case 5:
                FromValue = 2.15f;
                ToValue = 0.65f;
                break;
            case 4:
                FromValue = 2.5f;
                ToValue = 0.75f;
                break;
            case 3:
                FromValue = 3.25f;
                ToValue = 2.0f;
                break;
            case 2:
                FromValue = 4.0f;
                ToValue = 2.5f;
                break;
        }

        // Interpolates from ToValue at SpeedPercent 0 to FromValue at SpeedPercent 1, then returns
        // π divided by the result. For example, at level 4 with SpeedPercent 0.5: Range = 2.5 −
        // 0.75 = 1.75, RangeUsed = 0.875, and the result is π / 1.625 ≈ 1.93.
        float Range = FromValue - ToValue;
        float RangeUsed = Range * SpeedPercent;
        return (float)(Math.PI / (ToValue + RangeUsed));
    }

    /// <summary>
    /// If the index is past the end of the list, a new entry is added at the end. Otherwise, a slot
    /// whose system has the wrong flagship ability type for its index is replaced, and a slot that
    /// already matches is left alone. The chosen system can be ShipSystemType.None when no unused
    /// unlocked system fits.
    /// </summary>
    public void ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( int SpecialAbilityIndex )
    {
        if ( SpecialAbilityIndex >= this.SpecialAbilities.Count )
            this.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create( this.FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( SpecialAbilityIndex ) ) );
        else
        {
            if ( this.SpecialAbilities[SpecialAbilityIndex].SystemType.GetData().FlagshipAbilityType != this.GetPlayerFlagshipAbilityTypeForIndex( SpecialAbilityIndex ) )
            {
                // The old entry is removed before the Insert argument is evaluated, so the
                // duplicate lookup sees the list without it.
                this.SpecialAbilities.RemoveAt( SpecialAbilityIndex );
                this.SpecialAbilities.Insert( SpecialAbilityIndex, PlayerShipMetaGameData_SpecialAbility.Create( this.FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( SpecialAbilityIndex ) ) );
            }
        }
    }

    /// <summary>
    /// Slots 0 to 2, and any index outside 3 to 8, expect DirectFireWeapon. Slots 3 to 8 take
    /// AbilityType4 to AbilityType9 from the design's type data.
    /// </summary>
    private PlayerFlagshipAbilityType GetPlayerFlagshipAbilityTypeForIndex( int SpecialAbilityIndex )
    {
        PlayerFlagshipAbilityType Match = PlayerFlagshipAbilityType.DirectFireWeapon;
        switch ( SpecialAbilityIndex )
        {
            case 3:
                Match = this.Design.TypeData.AbilityType4;
                break;
            case 4:
                Match = this.Design.TypeData.AbilityType5;
                break;
            case 5:
                Match = this.Design.TypeData.AbilityType6;
                break;
            case 6:
                Match = this.Design.TypeData.AbilityType7;
                break;
            case 7:
                Match = this.Design.TypeData.AbilityType8;
                break;
            case 8:
                Match = this.Design.TypeData.AbilityType9;
                break;
        }
        return Match;
    }

    private ShipSystemType FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( int SpecialAbilityIndex )
    {
        //this is apallingly inefficient, but what can you do
        PlayerFlagshipAbilityType desiredType = this.GetPlayerFlagshipAbilityTypeForIndex( SpecialAbilityIndex );
        // Returns the first system, in PlayerUnlockedSpecialAbilities order, whose flagship
        // ability type matches and that no entry in SpecialAbilities already holds. The inner scan
        // makes the cost the number of unlocked systems times the number of slots. Returns None
        // when every match is already used or none is unlocked.
        for ( int i = 0; i < World.Instance.PlayerUnlockedSpecialAbilities.Count; i++ )
        {
            ShipSystemType type = World.Instance.PlayerUnlockedSpecialAbilities[i];
            if ( type.GetData().FlagshipAbilityType != desiredType )
                continue;
            bool IsAlreadyUsed = false;
            for ( int index = 0; index < this.SpecialAbilities.Count; index++ )
            {
                if ( this.SpecialAbilities[index].SystemType == type )
                {
                    IsAlreadyUsed = true;
                    break;
                }
            }
            if ( IsAlreadyUsed )
                continue;
            return type;
        }
        return ShipSystemType.None;
    }

    /// <summary>
    /// Fails when no docked home-fleet node is found, or when a Result produced by another process
    /// already reports HomeFleetNotDocked. Unknown is returned when neither check fails.
    /// </summary>
    public AbilityUseResultType GetCanDoRepair( AbilityUseResult Result )
    {
        if ( World.Instance.GetHomeFleetDockedNode( true ) == null )
            return AbilityUseResultType.HomeFleetNotDocked;

        if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.HomeFleetNotDocked )
            return AbilityUseResultType.HomeFleetNotDocked;

        return AbilityUseResultType.Unknown;
    }

    public int GetTotalRepairCost()
    {
        return this.InnerGetTotalRepairCost( null );
    }
    private int InnerGetTotalRepairCost( ZenmevelCharacterBuffer tempBuffer )
    {
        int TotalCost = 0;
        return TotalCost;
    }

    public void WriteRepairBillToBuffer( ZenmevelCharacterBuffer tempBuffer )
    {
        this.InnerGetTotalRepairCost( tempBuffer );
    }

    /// <summary>
    /// Clears the hull loss and every ability's lost ammo. Power levels and pilot counts are left
    /// as they are.
    /// </summary>
    public void DoAllRepairs()
    {
        this.LostHullHealth = 0;
        for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
        {
            PlayerShipMetaGameData_SpecialAbility abilities = this.SpecialAbilities[i];
            abilities.LostAmmo = 0;
        }
    }

    /// <summary>
    /// Updates every entry with this system type. If no entry matches, nothing changes.
    /// </summary>
    public void SetLostAmmoForAbility( ShipSystemType SystemType, int LostAmmo )
    {
        for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
        {
            if ( this.SpecialAbilities[i].SystemType == SystemType )
                this.SpecialAbilities[i].LostAmmo = LostAmmo;
        }
    }
}


/// <summary>
/// This stores information about each special ability on the player's flagship. This is stuff the player can review before
/// loading in, or can actively change in the menus.
/// </summary>
public class PlayerShipMetaGameData_SpecialAbility
{
    /// <summary>
    /// Can be ShipSystemType.None when FindFirstNonDuplicateSpecialAbilityOfTypeForIndex found no
    /// fitting system.
    /// </summary>
    public ShipSystemType SystemType;
    /// <summary>
    /// Set to 0 by DoAllRepairs and set directly by SetLostAmmoForAbility.
    /// </summary>
    public int LostAmmo;

    private PlayerShipMetaGameData_SpecialAbility() { }
    public static PlayerShipMetaGameData_SpecialAbility Create( ShipSystemType SystemType )
    {
        PlayerShipMetaGameData_SpecialAbility returnThis = new PlayerShipMetaGameData_SpecialAbility();
        returnThis.SystemType = SystemType;

        return returnThis;
    }




    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // Writes two ints, system type then lost ammo. DeserializeFrom reads them in that order
        // with no version check, so this record has the same layout in every world version.
        Buffer.AddItem( (int)this.SystemType ).AddItem( this.LostAmmo );
    }
    public static PlayerShipMetaGameData_SpecialAbility DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        PlayerShipMetaGameData_SpecialAbility returnThis = new PlayerShipMetaGameData_SpecialAbility();

        returnThis.SystemType = (ShipSystemType)InputBuffer.ReadInt32();
        returnThis.LostAmmo = InputBuffer.ReadInt32();

        return returnThis;
    }
}
