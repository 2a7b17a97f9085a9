/*
 * Builds one data record per solar map background value, holding its display name, image file and
 * linked expansion, and keeps the records in a lookup array indexed by the enum's integer value.
 * Initialize must run before GetData is used. It fills the lookup and two lists of backgrounds
 * that can actually be offered, and only one of those lists also carries the Random choice at its
 * front. The generic indexed array is a fixed-size array addressed by this enum instead of by int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The array size is the integer value of the enum value passed in, so passing
/// SolarMapBackgroundType.Length gives one slot per member; a key outside that range throws
/// IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_SolarMapBackgroundType<T> {
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_SolarMapBackgroundType( SolarMapBackgroundType Length ) {
        this.internalArray = new T[(int)Length];
    }
    public T this[SolarMapBackgroundType key] {
        get {
            return this.internalArray[(int)key];
        }
        set {
            this.internalArray[(int)key] = value;
        }
    }
}//ZenmevelEnumIndexedArray_SolarMapBackgroundType




public static class SolarMapBackgroundTypeExtensionMethods
{
    /// <summary>
    /// Returns null for every value until Initialize has filled the lookup, since array slots start
    /// out null.
    /// </summary>
    public static SolarMapBackgroundTypeData GetData( this SolarMapBackgroundType Type )
    {
        return SolarMapBackgroundTypeData.Lookup[(int)Type];
    }
}//___Ext



public class SolarMapBackgroundTypeData {

    /// <summary>
    /// Sized to SolarMapBackgroundType.Length so every member, None included, has a slot; index i
    /// holds the record for enum value i.
    /// </summary>
    public static SolarMapBackgroundTypeData[] Lookup = new SolarMapBackgroundTypeData[(int)SolarMapBackgroundType.Length];
    public static List<SolarMapBackgroundTypeData> ValidSolarMapTypesNoRand = new List<SolarMapBackgroundTypeData>();
    public static List<SolarMapBackgroundTypeData> ValidSolarMapTypesPlusRand = new List<SolarMapBackgroundTypeData>();

    private static bool HasInitialized = false;

    public readonly SolarMapBackgroundType Type;
    
    public GameImage Image;
    public readonly string Name = "";

    public readonly string Filename = "";
    public Expansion RelatedExpansion = Expansion.None;

    /// <summary>
    /// None and Length get no file, name or image, so Image stays null; Standard and Random both
    /// load the same file, and any other value throws.
    /// </summary>
    public SolarMapBackgroundTypeData( SolarMapBackgroundType Type )
    {
        this.Type = Type;

        bool legit = true;
        switch ( this.Type )
        {
            case SolarMapBackgroundType.None:
            case SolarMapBackgroundType.Length:
                legit = false;
                break;
            case SolarMapBackgroundType.Standard:
            case SolarMapBackgroundType.Random:
                this.Filename = "SolarBackground";
                break;
            case SolarMapBackgroundType.BlueOrb_EXP1:
                this.RelatedExpansion = Expansion.BetrayedHope;
                this.Filename = "SolarBackground_BlueOrb";
                break;
            case SolarMapBackgroundType.GreenBurst_EXP1:
                this.RelatedExpansion = Expansion.BetrayedHope;
                this.Filename = "SolarBackground_GreenBurst";
                break;
            default:
                throw new Exception( "SolarMapBackgroundTypeData.ctor: no switch case defined for '" + ( this.Type ).ToString() + "'!" );
        }

        if (legit)
        {
            // For BlueOrb_EXP1 the key read is SolarMapBackgroundType_Name_BlueOrb_EXP1.
            this.Name = Language.Current.GetValue("SolarMapBackgroundType_Name_" + this.Type);

            Image = Game.Instance.LoadImage( "Planets/" + this.Filename, 3152, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, RelatedExpansion, false );
        }
    }//ctor

    public static void Initialize() {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        SolarMapBackgroundTypeData data;
        for ( int i = 0; i < (int)SolarMapBackgroundType.Length; i++ ) {
            data = new SolarMapBackgroundTypeData( (SolarMapBackgroundType)i );
            Lookup[i] = data;
            // Random is stored in the lookup but kept out of both lists here; only the insert
            // after the loop ever adds it.
            if ( data.Type == SolarMapBackgroundType.Random )
                continue;

            // None has a null Image, so it is skipped here as well, and so is any background whose
            // expansion is reported as missing.
            if ( data.Image == null ||
                 Game.Instance.GetExpansionStatus( data.RelatedExpansion ) == ExpansionsStatus.Missing )
                continue; //can't use this then!

            ValidSolarMapTypesNoRand.Add( data );
            ValidSolarMapTypesPlusRand.Add( data );
        }
        // With zero or one usable backgrounds the Random entry is not offered; otherwise it goes
        // to index 0 of the Plus list only. GetData works here because the loop has already filled
        // Lookup.
        if ( ValidSolarMapTypesNoRand.Count > 1 )
            ValidSolarMapTypesPlusRand.Insert( 0, SolarMapBackgroundType.Random.GetData() );
    }//Initialize

    public void PreloadAllImages() {
    }//PreloadAllImages
}//SolarMapBackgroundTypeData
