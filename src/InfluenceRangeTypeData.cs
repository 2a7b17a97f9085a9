/*
 * Provides the fixed table of influence ranges, each with a minimum and maximum value, a localized
 * name and a relation-line image, and maps a numeric influence value to the range it falls in.
 * Initialize builds one InfluenceRangeTypeData per enum value into Lookup, and GetData reads from
 * it. GetRangeFor depends on Lookup being filled first, and its result is the first range in enum
 * order from Hate7 whose inclusive bounds contain the value.
 */
using System;
using UnityEngine;


public static class InfluenceRangeTypeExtensionMethods
{
    public static InfluenceRangeTypeData GetData( this InfluenceRangeType Type )
    {
        // Returns null for any type whose slot Initialize has not yet filled.
        return InfluenceRangeTypeData.Lookup[( int ) Type];
    }
}

/// <summary>
/// Sized from the Length value passed in, so valid keys run from 0 up to, but not including, that
/// value cast to int.
/// </summary>
public class ZenmevelEnumIndexedArray_InfluenceRangeType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_InfluenceRangeType(InfluenceRangeType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[InfluenceRangeType key]
    {
        get
        {
            return this.internalArray[(int)key];
        }
        set
        {
            this.internalArray[(int)key] = value;
        }
    }
}

/// <summary>
/// This is where you put the hardcoded details for each InfluenceRangeType.
/// </summary>
public class InfluenceRangeTypeData
{
    /// <summary>
    /// Has a fixed 16 slots indexed by the enum's integer value, so every InfluenceRangeType below
    /// Length has to map to an index under 16.
    /// </summary>
    public static InfluenceRangeTypeData[] Lookup = new InfluenceRangeTypeData[16];
    private static bool HasInitialized = false;

    public readonly InfluenceRangeType Type;

    #region readonly fields
    /// <summary>
    /// MinimumValue and MaximumValue are both treated as inclusive by GetRangeFor.
    /// </summary>
    public readonly int MinimumValue;
    public readonly int MaximumValue;
    public readonly string Name = "";
    /// <summary>
    /// Loaded in the constructor through Game.Instance, so Initialize needs the game instance to
    /// exist.
    /// </summary>
    public readonly GameImage RelationLineImage;
    #endregion


    /// <summary>
    /// Use Initialize() to fill the Lookup rather than calling the constructor manually.
    /// </summary>
    public InfluenceRangeTypeData( InfluenceRangeType Type )
    {
        // doTextProcessing is cleared only for None and Length, so those two keep an empty Name
        // and never request a language key.
        this.Type = Type;
        bool doTextProcessing = true;
        switch ( this.Type )
        {
            case InfluenceRangeType.None:
            case InfluenceRangeType.Length:
                doTextProcessing = false;
                break; //nothing here, but they exist in the enum

            #region Defined Types
            // Neighbouring ranges share their boundary values, for example -1000 ends Hate7 and
            // begins Hate6. A value exactly on a shared boundary goes to whichever type
            // GetRangeFor reaches first.
            case InfluenceRangeType.Hate7:
                this.MinimumValue = -1000000;
                this.MaximumValue = -1000;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            case InfluenceRangeType.Hate6:
                this.MinimumValue = -1000;
                this.MaximumValue = -500;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Hate5:
                this.MinimumValue = -500;
                this.MaximumValue = -250;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Hate4:
                this.MinimumValue = -250;
                this.MaximumValue = -125;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate2", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            // Hate3's minimum of -150 lies inside Hate4's span of -250 to -125, so values from
            // -150 to -125 fit both ranges, and the enum order decides which one GetRangeFor
            // returns.
            case InfluenceRangeType.Hate3:
                this.MinimumValue = -150;
                this.MaximumValue = -90;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate2", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Hate2:
                this.MinimumValue = -90;
                this.MaximumValue = -50;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate1", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Hate1:
                this.MinimumValue = -50;
                this.MaximumValue = -25;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Hate1", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            // Neutral stops at 24 while Love1 starts at 25. A non-integer value between them, such
            // as 24.5, matches no range and falls through to the Neutral default in GetRangeFor.
            case InfluenceRangeType.Neutral:
                this.MinimumValue = -25;
                this.MaximumValue = 24;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Neutral", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            case InfluenceRangeType.Love1:
                this.MinimumValue = 25;
                this.MaximumValue = 50;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love1", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Love2:
                this.MinimumValue = 50;
                this.MaximumValue = 90;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love1", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Love3:
                this.MinimumValue = 90;
                this.MaximumValue = 125;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love2", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            case InfluenceRangeType.Love4:
                this.MinimumValue = 125;
                this.MaximumValue = 250;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love2", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Love5:
                this.MinimumValue = 250;
                this.MaximumValue = 500;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;
            case InfluenceRangeType.Love6:
                this.MinimumValue = 500;
                this.MaximumValue = 1000;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            case InfluenceRangeType.Love7:
                this.MinimumValue = 1000;
                this.MaximumValue = 1000000;
                this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/Love3", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
                break;

            #endregion

            // Any enum value added without a case makes the constructor, and so Initialize, throw.
            default:
                throw new Exception( "InfluenceRangeTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }


        if ( doTextProcessing )
        { //this is placed after the switch so that the textual processing isn't done if there was an enum def that did nothing

            //in the Language file:
            //Each InfluenceRangeType should have a section in the Language .txt file in the form
            //InfluenceRangeType_XYZ = ABC

            #region Get Some Values
            this.Name = Language.Current.GetValue( "InfluenceRangeType_" + this.Type );
            #endregion
        }
    }

    /// <summary>
    /// Runs once; later calls return at once. It constructs every value from None up to, but not
    /// including, Length, which also loads each range's image.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( InfluenceRangeType type = InfluenceRangeType.None; type < InfluenceRangeType.Length; type++ )
            Lookup[( int ) type] = new InfluenceRangeTypeData( type );
    }

    /// <summary>
    /// Loops from Hate7 up to Length and returns the first type whose inclusive bounds contain
    /// Value. Ranges whose bounds stay at the default 0 only match a Value of exactly 0. For
    /// example, -600 passes Hate7's maximum check (-600 &lt; -1000 is false) only if it is at least
    /// -1000000, so it returns whichever range containing -600 comes first.
    /// </summary>
    public static InfluenceRangeType GetRangeFor( float Value )
    {
        for ( InfluenceRangeType relationRange = InfluenceRangeType.Hate7;
           relationRange < InfluenceRangeType.Length;
           relationRange++ )
        {
            //These should be in minimum to maximum order generally...
            if ( relationRange.GetData().MinimumValue > Value )
                continue;
            if ( relationRange.GetData().MaximumValue < Value )
                continue;
            return relationRange;
        }


        // Reached when no range contains Value, for instance a value above 1000000 or 24.5, so
        // such values count as Neutral.
        return InfluenceRangeType.Neutral;
    }
}
