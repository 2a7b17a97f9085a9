using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// This file is something of a performance hack, designed to avoid setting up massive switch statements.  It gives the ability to enumerate data definitions, and to get the data from some element faster in a runtime-efficient way, by just exposing what are basically global instances from a static class.  These then have references to the other pieces of data which are related, thus skipping out on the need for any lookup tables.
///
/// For most things the implementation below is fine, but things where you do complex lookups a great many times per frame, or stuff getting cycled through with Linq a lot, might warrant additional caching.
/// </summary>

public static class PilotModifierTypeExtensionMethods
{
    public static PilotModifierTypeData GetData( this PilotModifierType Type )
    {
        // Valid only after Initialize has run; before that every slot is null.
        return PilotModifierTypeData.Lookup[(int)Type];
    }
}

//If we get any experimental branches going, we could end up having to replace the total pool with something hash table based or have multiple
//copies of these, but leaving as the plain array for now.
public class ZenmevelEnumIndexedArray_PilotModifierType<T>
{
    T[] internalArray = null;
    public ZenmevelEnumIndexedArray_PilotModifierType( PilotModifierType Length )
    {
        // Length is passed as the sentinel enum value, so the array holds one entry per value
        // below it.
        internalArray = new T[(int)Length];
    }

    public T this[PilotModifierType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

public class PilotModifierTypeData
{
    /// <summary>
    /// Sized by the Length sentinel so each real enum value has exactly one slot, indexed by its
    /// int value.
    /// </summary>
    public static PilotModifierTypeData [] Lookup = new PilotModifierTypeData[ (int)PilotModifierType.Length] ;
    
    public readonly PilotModifierType Type;

    //these might be properties instead, but these seem fine too.
    public readonly string Name = "";
    public readonly List<ShipModifierType> Modifiers = new List<ShipModifierType>();
    
    public PilotModifierTypeData( PilotModifierType Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            // None and Length get an empty modifier list rather than an error.
            case PilotModifierType.None:
            case PilotModifierType.Length:
			break;
			
			case PilotModifierType.AcutianSpeed:
			Modifiers.Add( ShipModifierType.DeploymentSpeed175 );
			break;
			
			case PilotModifierType.AndorDefensive:
			Modifiers.Add( ShipModifierType.HealthBoost25 );
			Modifiers.Add( ShipModifierType.AttackPenalty50 );
			break;
			
			case PilotModifierType.BoarineTanklike:
			Modifiers.Add( ShipModifierType.HealthBoost100 );
			Modifiers.Add( ShipModifierType.SpeedPenalty50 );
			break;

			case PilotModifierType.BurlustPulverizer:
			Modifiers.Add( ShipModifierType.AttackBonus100 );
			Modifiers.Add( ShipModifierType.SpeedBoost25 );
			break;
			
			case PilotModifierType.EvuckTripleBulletWeak:
			Modifiers.Add( ShipModifierType.TripleBulletWeak );
			break;
			
			case PilotModifierType.EvuckTripleBulletInterceptor:
			Modifiers.Add( ShipModifierType.TripleBulletInterceptor );
			break;
			
			case PilotModifierType.EvuckTripleMultigun:
			Modifiers.Add( ShipModifierType.TripleMultigun );
			break;
			
			case PilotModifierType.PeltianExplosiveBulletWeak:
			Modifiers.Add( ShipModifierType.ExplosiveBulletWeak );
			Modifiers.Add( ShipModifierType.HealthPenalty25 );
			break;
			
			case PilotModifierType.PeltianExplosiveBulletInterceptor:
			Modifiers.Add( ShipModifierType.ExplosiveBulletInterceptor );
			Modifiers.Add( ShipModifierType.HealthPenalty25 );
			break;
			
			case PilotModifierType.PeltianExplosiveMultigun:
			Modifiers.Add( ShipModifierType.ExplosiveMultigun );
			Modifiers.Add( ShipModifierType.HealthPenalty25 );
			break;
			
			case PilotModifierType.SkylaxianRange:
			Modifiers.Add( ShipModifierType.RangeBonus50 );
			break;
			
			case PilotModifierType.ThoraxianTerror:
			Modifiers.Add( ShipModifierType.AttackBonus50 );
			Modifiers.Add( ShipModifierType.ShotSpeedBonus75 );
			break;
			
			case PilotModifierType.AcutianFlagshipSpeed:
			Modifiers.Add( ShipModifierType.SpeedBoost100 );
			break;
			
			case PilotModifierType.PeltianExplosiveFlagship:
			Modifiers.Add( ShipModifierType.ExplosiveHomingMissileWeak );
			Modifiers.Add( ShipModifierType.HealthPenalty25 );
			break;
			
			case PilotModifierType.EvuckTripleSniperBullet:
			Modifiers.Add( ShipModifierType.TripleSniperBullet );
			break;

            // Any enum value added without a case here throws when Initialize runs, so new traits
            // must be listed before use.
            default: throw new Exception("PilotModifierTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }
		
		// The name key is built from the enum name, so renaming a value also needs a matching
		// language entry.
		Name = Language.Current.GetValue("PilotModifierType_Name_" + this.Type);
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // The loop starts at AcutianSpeed, so the None slot in Lookup stays null and GetData on
        // None returns null.
        for ( PilotModifierType i = PilotModifierType.AcutianSpeed; i < PilotModifierType.Length; i++ )
            Lookup[(int)i] = new PilotModifierTypeData(i);

    }

    public void PreloadAllImages()
    {
    }
}
