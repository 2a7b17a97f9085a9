/*
 * Builds a static table of per-type bleat text templates once, then turns them into ticker
 * messages. BleatTypeData.Initialize fills Lookup with one entry per BleatType. Each entry loads a
 * general template and optional per-race overrides from Language.Current, and rewrites named
 * placeholders into numbered String.Format slots. RacialBleat reads its entry through GetData, so
 * Initialize must run before any bleat is created or deserialized. It then fills the template with
 * its related values, wraps the result in the localized "Bleat" frame with author and date, and
 * measures it with the GUI renderer, while TextOnlyBleat shows fixed text and caches its wrapped
 * text and sizes.
 */
using UnityEngine;
using System;

/// <summary>
/// Basically, this just data-drives stuff: it has users set the text and basics needed. 
/// </summary>
public class BleatTypeData  {

#region Constants
public const BitmapFontType BLEAT_FONT = BitmapFontType.EarthADNormal;
public const float BLEAT_FONT_SIZE = 17f;
public const int RACIAL_BLEAT_WRAPPED_WIDTH = 740; //when width defaults to base, word wrap to this width. Make smaller than the panel size, so that then even if it extends 30+ pixels, there'll be no overflow
public const int NONRACIAL_BLEAT_WRAPPED_WIDTH = 740; //when width defaults to base, word wrap to this width. Make smaller than the panel size, so that then even if it extends 30+ pixels, there'll be no overflow
/// <summary>
/// A static field rather than a const, because a value produced by a method call cannot be a C#
/// constant.
/// </summary>
public static Color BLEAT_COLOR = ColorMath.FromRGB( 115, 195, 173 );
#endregion Constants

#region Static Lookup

/// <summary>
/// Guards Initialize so repeated calls keep the first table instead of rebuilding every entry and
/// reloading every language string.
/// </summary>
static bool HasInitialized = false;
/// <summary>
/// Indexed by (int)BleatType; every slot stays null until Initialize runs, so GetData returns null
/// before then.
/// </summary>
public static BleatTypeData[] Lookup = new BleatTypeData[(int)BleatType.Length];	
public static void Initialize() {
    if ( HasInitialized ) return;
    HasInitialized = true;
    
    // Runs from None up to but not including Length, creating one entry for each value in that
    // span.
    for ( BleatType i =BleatType.None; i<BleatType.Length; i++ ) {
        Lookup[ (int)i ] = new BleatTypeData( i );
    }
}
#endregion Static Lookup

#region Data
public readonly BleatType Type;
public readonly BleatPriority Priority;

public readonly string GeneralTextTemplate = "";

/// <summary>
/// One template per RaceType, left null for races the constructor never fills and set from
/// GetValueIfExists for the rest.
/// </summary>
public readonly ZenmevelEnumIndexedArray_RaceType<string> RaceSpecificTextTemplates = new ZenmevelEnumIndexedArray_RaceType<string>( RaceType.Length ); 
#endregion Data

public BleatTypeData( BleatType Type ) {
    this.Type = Type;
    bool BoolAllowTranslate = true;

    // Each listed type falls through with translation on, while None and Length have no text. Any
    // BleatType value without a case throws, so a new enum member needs a case here before
    // Initialize can finish.
    switch( this.Type ) {
        case BleatType.None:
        case BleatType.Length:
            BoolAllowTranslate = false;
            break;
        case BleatType.FirstRaceInSpace:
            break;
        case BleatType.SecondRaceGetsIntoSpace:
            break;
        case BleatType.OtherRacesGetIntoSpace:
            break;
        case BleatType.LastRaceGetsIntoSpace:
            break;
        case BleatType.RaceDeclaresWarOfAggression:
            break;
        case BleatType.RaceDeclaresWarOfDefense:
            break;
        case BleatType.ConstructionCompleteOnPlanet:
            break;
        case BleatType.MoonColonizedAtPlanet:
            break;
        case BleatType.ResearchCompletedByRace:
            break;
        case BleatType.RaceWipesOutAnother:
            break;
        case BleatType.RaceWantsAResource:
            break;
        case BleatType.RaceDoesntLikePlayer:
            break;
        case BleatType.LargestMilitary:
            break;
        case BleatType.AttackedByPirates:
            break;
        case BleatType.DiseaseBreaksOut:
            break;
        case BleatType.NewSkylaxianSenateSpeaker:
            break;
        case BleatType.SkylaxianElection:
            break;
        case BleatType.NewThoraxianHiveQueen:
            break;
        case BleatType.LostAShip:
            break;
        case BleatType.VaccineIsDiscovered:
            break;
        case BleatType.InternalWarStarts:
            break;
        default:
            throw new System.Exception( "BleatTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }


    if ( BoolAllowTranslate ) {
        // The key is built from the enum name, e.g. BleatType.LostAShip reads
        // "BleatType_TextTemplate_LostAShip".
        GeneralTextTemplate = TranslateHumanReadableFormatParametersToMachineReadableOnes( Language.Current.GetValue( "BleatType_TextTemplate_" + this.Type ) );

        // Per-race keys add "_" and the race name, e.g.
        // "BleatType_TextTemplate_LostAShip_Acutian". GetValueIfExists lets a race have no
        // override, and GetUnwrappedText then falls back to the general template.
        for ( RaceType raceType = RaceType.Acutian; raceType < RaceType.Length; raceType++ )
            RaceSpecificTextTemplates[ raceType ] = TranslateHumanReadableFormatParametersToMachineReadableOnes( Language.Current.GetValueIfExists( "BleatType_TextTemplate_" + this.Type + "_" + raceType ) );        
    }
}

#region Translation
/// <summary>
/// Maps each named placeholder to the argument index that GetUnwrappedText passes to String.Format,
/// so the two lists must stay in the same order. For example "{RelatedRace} found {RelatedNode}"
/// becomes "{0} found {2}". Names not in the list are left unchanged.
/// </summary>
private string TranslateHumanReadableFormatParametersToMachineReadableOnes( string text ) {
    // Empty text is returned as is, without running the replacements.
    if ( text.Length <= 0 ) return text;

    text = text.Replace( "{RelatedRace}", "{0}" );
    text = text.Replace( "{RelatedBuildingType}", "{1}" );
    text = text.Replace( "{RelatedNode}", "{2}" );
    text = text.Replace( "{RelatedResourceType}", "{3}" );
    text = text.Replace( "{RelatedShipType}", "{4}" );
    text = text.Replace( "{RelatedShipName}", "{5}" );
    text = text.Replace( "{RelatedString}", "{6}" );
    text = text.Replace( "{RelatedDiseaseType}", "{7}" );
    text = text.Replace( "{RelatedTechType}", "{8}" );
    return text;
}
#endregion Translation

} //end class

/// <summary>
/// A bleat, or blurb, is a generic wrapper for random bits of generated text and icons that are displayed somewhere on the screen to inform the user.
/// The one that you'll see most often is found in the ticker, at the bottom of the screen
/// </summary>
public class RacialBleat : IBleat {
#region Instance Data
	//the raw data
	public BleatTypeData TypeData;
	/// <summary>
	/// The author's race picks the icon, the race-specific template and the colored name prefix;
	/// null gives no icon and an empty name.
	/// </summary>
	public Alien Author;
	/// <summary>
	/// The World.SolarMonths value at creation, used for the date text and the age check in
	/// GetIsOutOfDate.
	/// </summary>
	public float SolarMonth;
	public MetaMapNode RelatedNode;
	public RaceType RelatedRace;
	public TechType RelatedTechType;
	public NodeBuildingType RelatedBuildingType;
	public PlanetRawResourceType RelatedResourceType;
	public DiseaseType RelatedDiseaseType;
	public string RelatedShipName;
	public ShipType RelatedShipType;
	public RaceType RelatedShipRace;
	public string RelatedString;

	#region Derived Data
	/// <summary>
	/// Holds the filled-in template after first use; the working fields below are rebuilt on every
	/// call.
	/// </summary>
	private string savedUnwrappedTextInternal = null; 
	private string workingUnwrappedText = null;
	private string workingWrappedText = null;
	/// <summary>
	/// Below zero means not yet measured.
	/// </summary>
	private int savedWidthSoDoesNotJolt = -1;
	private int workingHeight = -1;
	#endregion Derived Data
#endregion Instance Data

#region Constructors
private RacialBleat( BleatType Type ) {
	TypeData = Type.GetData();
}
#endregion Constructors

#region Creation Methods
	/// <summary>
	/// Only the node, author and timestamp are set here; the other Related fields keep their enum
	/// or null defaults until the caller assigns them.
	/// </summary>
	public static RacialBleat Create( BleatType Type, RaceType Race, MetaMapNode Node = null ) {
		RacialBleat newInstance = new RacialBleat(Type);
		newInstance.RelatedNode = Node;
		newInstance.Author = World.Instance.GetBleaterFor( Race, Node );
		newInstance.SolarMonth = World.Instance.SolarMonths;
		return newInstance;
	}

#region Serialization
	/// <summary>
	/// Writes thirteen values in a fixed order, which DeserializeFrom reads back in the same order
	/// and types. A missing author or node is written as -1.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
		Buffer.AddItem( (int)TypeData.Type );
		Buffer.AddItem( Author == null ? -1 : Author.PrimaryKeyID );
		Buffer.AddItem( SolarMonth );
		Buffer.AddItem( RelatedNode == null ? -1 : RelatedNode.PrimaryKeyID );
		Buffer.AddItem( (int) RelatedRace );
		Buffer.AddItem( (int)RelatedTechType );
		Buffer.AddItem( (int)RelatedBuildingType );
		Buffer.AddItem( (int)RelatedResourceType );
		Buffer.AddItem((int)RelatedDiseaseType );
		Buffer.AddItem( RelatedShipName );
		Buffer.AddItem( (int)RelatedShipType );
		Buffer.AddItem( (int)RelatedShipRace );
		Buffer.AddItem( RelatedString );
    }
	public static RacialBleat DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
        BleatType type = (BleatType)InputBuffer.ReadInt32();
        RacialBleat newInstance = new RacialBleat(type);
        
        // Author and node are restored by looking up the saved IDs through World.Instance, not
        // stored directly.
        newInstance.Author = World.Instance.FindAlienByID( InputBuffer.ReadInt32());
        newInstance.SolarMonth = InputBuffer.ReadFloat();
        newInstance.RelatedNode = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
        newInstance.RelatedRace = (RaceType) InputBuffer.ReadInt32();
        newInstance.RelatedTechType = (TechType)InputBuffer.ReadInt32();
		newInstance.RelatedBuildingType = (NodeBuildingType) InputBuffer.ReadInt32();
        newInstance.RelatedResourceType = (PlanetRawResourceType) InputBuffer.ReadInt32();
        newInstance.RelatedDiseaseType = (DiseaseType) InputBuffer.ReadInt32();
        newInstance.RelatedShipName = InputBuffer.ReadString();
        newInstance.RelatedShipType = (ShipType) InputBuffer.ReadInt32();
        newInstance.RelatedShipRace = (RaceType)InputBuffer.ReadInt32();
        newInstance.RelatedString = InputBuffer.ReadString();
		return newInstance;
	}
#endregion Serialization

#endregion Creation Methods

#region Interface
	public GameImage GetIcon() {
		// With no author there is no race to take an icon from.
		if ( Author == null ) return null;
		return Author.Race.GetData().Icon;
	}

	public string GetUnwrappedText() {
		if ( savedUnwrappedTextInternal == null ) {
			string Template = TypeData.GeneralTextTemplate;
			if ( Author != null && Author.Race != RaceType.None ) { //reverting this back, as some blurbs can come from no species whatsoever
				// A race override replaces the general template only when it is non-empty; a null
				// or empty entry keeps the general one.
				string templateOverride = TypeData.RaceSpecificTextTemplates[ Author.Race ];
				if ( templateOverride != null && templateOverride != "" )
					Template = templateOverride;
            }

            // Argument positions match the numbers that
            // TranslateHumanReadableFormatParametersToMachineReadableOnes writes, and a missing
            // node formats as an empty string.
            savedUnwrappedTextInternal = System.String.Format( Template,
                RelatedRace.GetData().Name,
                RelatedBuildingType.GetData().Name,
                RelatedNode == null ? "" : RelatedNode.Name,
                RelatedResourceType.GetData().Name,
                RelatedShipType.GetData().Name,
                RelatedShipName,
                RelatedString,
                RelatedDiseaseType.GetData().Name,
				RelatedTechType.GetData().Name );

		}
        // Rebuilt on each call so the date and localized frame are current. The frame receives, in
        // order, the author's race color code with the name and a "[#ffffff]" reset, then the
        // cached sentence, then the formatted solar month.
        workingUnwrappedText = System.String.Format( Language.Current.GetValue("Bleat"),
            Author == null ? "" : Author.Race.GetData().ColorHex + Author.Name + "[#ffffff]",
            savedUnwrappedTextInternal,
            Configuration.GetStringForSolarMonths( SolarMonth, true ) );
		return workingUnwrappedText;
	}
	public bool GetIsOutOfDate() {
        // More than 20 solar months old counts as stale. A bleat made at month 10 is out of date
        // at 31 (21 elapsed) but not at 30.
        if ( World.Instance.SolarMonths - SolarMonth > 20 ) return true;
		return false;
	}
	/// <summary>
	/// Re-wraps on every call, unlike TextOnlyBleat, so a changed date string shows up in the
	/// wrapped text.
	/// </summary>
	public string GetWrappedText() {
		workingWrappedText = GetUnwrappedText();
        ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer( ref workingWrappedText, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE, BleatTypeData.RACIAL_BLEAT_WRAPPED_WIDTH );
		return workingWrappedText;
	}
	public int GetUnwrappedWidthForTicker() {
		// Measured once and kept, so later calls return the same width even if the date text
		// changes. A 400-pixel measurement gives 434 with the 34-pixel padding.
		if ( this.savedWidthSoDoesNotJolt < 0 ) {
			string ticker1 = GetUnwrappedText();
            ZenmevelSize ticker1Size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( ticker1, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE );
			this.savedWidthSoDoesNotJolt = ticker1Size.Width + 34;
		}
		return this.savedWidthSoDoesNotJolt;
	}
	/// <summary>
	/// Wraps and measures on every call; workingHeight holds the last result.
	/// </summary>
	public int GetWrappedHeight() { 
		string wrapped = GetWrappedText();
        ZenmevelSize wrappedSize = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( wrapped, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE );
		workingHeight = wrappedSize.Height;
		return workingHeight;
	}
#endregion Interface
}


public class TextOnlyBleat : IBleat {
#region Instance Data
	//the raw data
	public string Text;
	public float SolarMonth;
	
	private string savedWrappedText = null;
	private int savedWidth = -1;
	private int savedHeight = -1;
#endregion Instance Data

	#region Constructors
	/// <summary>
	/// Private, so instances come from Create.
	/// </summary>
	private TextOnlyBleat() {
	}
	#endregion Constructors

	#region Creation Methods
	/// <summary>
	/// SolarMonth stays 0; none of this class's methods read it.
	/// </summary>
	public static TextOnlyBleat Create( string Text ) {
		TextOnlyBleat newInstance = new TextOnlyBleat();
		newInstance.Text = Text;
		return newInstance;
	}
	#endregion Creation Methods

	#region Instance Methods
	public GameImage GetIcon() {
		return null;
	}
	public bool GetIsOutOfDate() {
		return false;
	}
	public string GetUnwrappedText() {
		return Text;
	}
	/// <summary>
	/// Wrapped on the first call and kept, so changes to Text after that do not show.
	/// </summary>
	public string GetWrappedText() {
		if ( savedWrappedText == null ) {
			savedWrappedText = GetUnwrappedText();
            ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer( ref savedWrappedText, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE, BleatTypeData.RACIAL_BLEAT_WRAPPED_WIDTH );
		}
		return savedWrappedText;
	}
	/// <summary>
	/// Cached on the first call, with -1 marking not yet measured; unlike RacialBleat, no padding
	/// is added.
	/// </summary>
	public int GetUnwrappedWidthForTicker() {
		if ( savedWidth == -1 ) {
			string unwrapped = GetUnwrappedText();
            ZenmevelSize ticker1Size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( unwrapped, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE );
			savedWidth = ticker1Size.Width;
		}
		return savedWidth;
	}
	/// <summary>
	/// Cached like the width, and measures the cached wrapped text.
	/// </summary>
	public int GetWrappedHeight() { 
		if ( savedHeight == -1 ) {
			string wrapped = GetWrappedText();
            ZenmevelSize wrappedSize = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( wrapped, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE );
			savedHeight = wrappedSize.Height;
		}
		return savedHeight;
	}
	#endregion Instance Methods


}
