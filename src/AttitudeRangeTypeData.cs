using System;
using UnityEngine;


public static class AttitudeRangeTypeExtensionMethods
{
    public static AttitudeRangeTypeData GetData( this AttitudeRangeType Type )
    {
        // Returns null if AttitudeRangeTypeData.Initialize has not run yet.
        return AttitudeRangeTypeData.Lookup[( int ) Type];
    }
}

/// <summary>
/// This is where you put the hardcoded details for each AttitudeRangeType: the band of attitude
/// values it covers, its name and the relation line drawn for it.
/// </summary>
public class AttitudeRangeTypeData
{
    public static AttitudeRangeTypeData[] Lookup = new AttitudeRangeTypeData[( int ) AttitudeRangeType.Length];
    private static bool HasInitialized = false;

    public readonly AttitudeRangeType Type;

    #region readonly fields
    public readonly int MinimumValue;
    public readonly int MaximumValue;
    public readonly string Name = "";
    /// <summary>
    /// Several bands share one image; the image sets the look of the line, not the exact band.
    /// </summary>
    public readonly GameImage RelationLineImage;
    #endregion

    /// <summary>
    /// Use Initialize() to fill the Lookup rather than calling the constructor manually.
    /// </summary>
    public AttitudeRangeTypeData( AttitudeRangeType Type )
    {
        this.Type = Type;
        bool doTextProcessing = true;
        string lineImage = "";
        switch ( this.Type )
        {
            case AttitudeRangeType.None:
            case AttitudeRangeType.Length:
                doTextProcessing = false;
                break; //nothing here, but they exist in the enum

            #region Defined Types
            // Attitudes use the same scale as influence: callers test against 0, 60, 90 and -100,
            // so the bands match InfluenceRangeTypeData. Neighbouring bands share their edge value
            // and GetRangeFor returns the more hateful one, because it checks that band first.
            case AttitudeRangeType.Hate7: this.MinimumValue = -1000000; this.MaximumValue = -1000; lineImage = "Hate3"; break;
            case AttitudeRangeType.Hate6: this.MinimumValue = -1000; this.MaximumValue = -500; lineImage = "Hate3"; break;
            case AttitudeRangeType.Hate5: this.MinimumValue = -500; this.MaximumValue = -250; lineImage = "Hate3"; break;
            case AttitudeRangeType.Hate4: this.MinimumValue = -250; this.MaximumValue = -125; lineImage = "Hate2"; break;
            case AttitudeRangeType.Hate3: this.MinimumValue = -125; this.MaximumValue = -90; lineImage = "Hate2"; break;
            case AttitudeRangeType.Hate2: this.MinimumValue = -90; this.MaximumValue = -50; lineImage = "Hate1"; break;
            case AttitudeRangeType.Hate1: this.MinimumValue = -50; this.MaximumValue = -25; lineImage = "Hate1"; break;
            case AttitudeRangeType.Neutral: this.MinimumValue = -25; this.MaximumValue = 25; lineImage = "Neutral"; break;
            case AttitudeRangeType.Love1: this.MinimumValue = 25; this.MaximumValue = 50; lineImage = "Love1"; break;
            case AttitudeRangeType.Love2: this.MinimumValue = 50; this.MaximumValue = 90; lineImage = "Love1"; break;
            case AttitudeRangeType.Love3: this.MinimumValue = 90; this.MaximumValue = 125; lineImage = "Love2"; break;
            case AttitudeRangeType.Love4: this.MinimumValue = 125; this.MaximumValue = 250; lineImage = "Love2"; break;
            case AttitudeRangeType.Love5: this.MinimumValue = 250; this.MaximumValue = 500; lineImage = "Love3"; break;
            case AttitudeRangeType.Love6: this.MinimumValue = 500; this.MaximumValue = 1000; lineImage = "Love3"; break;
            case AttitudeRangeType.Love7: this.MinimumValue = 1000; this.MaximumValue = 1000000; lineImage = "Love3"; break;
            #endregion

            default:
                throw new Exception( "AttitudeRangeTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }

        if ( doTextProcessing )
        { //this is placed after the switch so that the textual processing isn't done if there was an enum def that did nothing
            this.RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/" + lineImage, 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );

            //in the Language file:
            //Each AttitudeRangeType should have a section in the Language file in the form
            //AttitudeRangeType_XYZ = ABC
            this.Name = Language.Current.GetValue( "AttitudeRangeType_" + this.Type );
        }
    }

    /// <summary>
    /// Must run before GetRangeFor or GetData. The constructor loads images through Game.Instance
    /// and reads text from Language.Current, so both have to be ready.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( AttitudeRangeType type = AttitudeRangeType.None; type < AttitudeRangeType.Length; type++ )
            Lookup[( int ) type] = new AttitudeRangeTypeData( type );
    }

    /// <summary>
    /// Returns the first band, going from Hate7 toward Love7, whose inclusive minimum and maximum
    /// contain Value. For example, -60 returns Hate2 and 300 returns Love5.
    /// </summary>
    public static AttitudeRangeType GetRangeFor( float Value )
    {
        for ( AttitudeRangeType range = AttitudeRangeType.Hate7; range < AttitudeRangeType.Length; range++ )
        {
            if ( range.GetData().MinimumValue > Value )
                continue;
            if ( range.GetData().MaximumValue < Value )
                continue;
            return range;
        }
        // Reached only for values beyond plus or minus 1000000.
        return AttitudeRangeType.Neutral;
    }
}
