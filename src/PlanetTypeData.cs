/*
 * Builds one PlanetTypeData per planet type and stores it in a static array indexed by the enum's
 * int value, which GetData returns. Each entry holds fixed generation values (land area and
 * starting moon ranges, image variants, combat location, an XML ordinal) plus three portrait
 * images. The constructor fills the values from a switch, then for every type except None and
 * Length looks up localized text and loads images, falling back to other files when a portrait is
 * missing. ResourceFrequencyMultipliers starts empty here and is filled later by
 * PlanetRawResourceTypeData, so this Initialize has to run first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// This file is something of a performance hack, designed to avoid setting up massive switch statements.  It gives the ability to enumerate data definitions, and to get the data from some element faster in a runtime-efficient way, by just exposing what are basically global instances from a static class.  These then have references to the other pieces of data which are related, thus skipping out on the need for any lookup tables.
///
/// For most things the implementation below is fine, but things where you do complex lookups a great many times per frame, or stuff getting cycled through with Linq a lot, might warrant additional caching.
/// </summary>

public static class PlanetTypeExtensionMethods
{
    /// <summary>
    /// Returns null until Initialize has filled the slot; out-of-range values throw from the array
    /// index.
    /// </summary>
    public static PlanetTypeData GetData( this PlanetType Type )
    {
        return PlanetTypeData.Lookup[(int)Type];
    }
}

//If we get any experimental branches going, we could end up having to replace the total pool with something hash table based or have multiple
//copies of these, but leaving as the plain array for now.
public class ZenmevelEnumIndexedArray_PlanetType<T>
{
    T[] internalArray = null;
    public ZenmevelEnumIndexedArray_PlanetType( PlanetType Length )
    {
		internalArray = new T[(int)Length];
    }

    public T this[PlanetType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

public class PlanetTypeData
{
    public static PlanetTypeData [] Lookup = new PlanetTypeData[ (int)PlanetType.Length] ;
    
    public readonly PlanetType Type;

    //these might be properties instead, but these seem fine too.
    public readonly string Name = "";
    public readonly string Description = "";
	public readonly List<NodeImageType> ImageTypes = new List<NodeImageType>();
	/// <summary>
	/// Both bounds stay 0 for None; every other type sets a pair, e.g. HypertonicGasGiant spans
	/// 15000 to 26000 and IceDwarf 8 to 20.
	/// </summary>
	public readonly int MinimumLandArea, MaximumLandArea;
	public readonly int MinimumStartingMoons, MaximumStartingMoons;
	/// <summary>
	/// Set to true by every type in the switch except Terrestrial and OverIndustrialized.
	/// </summary>
	public readonly bool StartsWithUnusableLandArea = false;
	public readonly GameImage OrbitImage;
	public readonly GameImage CityImage;
	public readonly GameImage SmallPortraitImage;
	public readonly CombatLocationType CombatLocationType;
	/// <summary>
	/// Only None and Length keep -1. The other types use 1, 2, 4 or 5, grouped so that similar
	/// types share a value; Terrestrial, TransitionDesert and OverIndustrialized all use 2.
	/// </summary>
	public readonly int AppliesToXMLOrdinal = -1;
	/// <summary>
	/// Each entry pairs a raw resource with a (min, max) float pair. The field is readonly only as
	/// a reference; PlanetRawResourceTypeData's constructors append one entry for each resource
	/// that names this planet type.
	/// </summary>
	public readonly List<RefPair<PlanetRawResourceType,RefPair<float,float>>> ResourceFrequencyMultipliers = new List<RefPair<PlanetRawResourceType, RefPair<float,float>>>();

    public PlanetTypeData( PlanetType Type )
    {
		// None and Length turn this off, so they end with empty text, null images and zero ranges.
		bool shouldLoadText = true;
        this.Type = Type;
        switch ( this.Type )
        {
		case PlanetType.None:
			case PlanetType.Length:
			shouldLoadText = false;
			break;

			case PlanetType.Terrestrial:
			CombatLocationType = CombatLocationType.Orbit_Terrestrial;
			// Every type in the switch adds exactly three image variants, numbered 1 to 3.
			ImageTypes.Add( NodeImageType.Terrestrial1 );
			ImageTypes.Add( NodeImageType.Terrestrial2 );
			ImageTypes.Add( NodeImageType.Terrestrial3 );
			AppliesToXMLOrdinal = 2;
			MinimumLandArea = 130;
			MaximumLandArea = 170;
			MinimumStartingMoons = 1;
			MaximumStartingMoons = 4;
			break;

			case PlanetType.TransitionDesert:
			CombatLocationType = CombatLocationType.Orbit_TransitionDesert;
			ImageTypes.Add( NodeImageType.TransitionDesert1 );
			ImageTypes.Add( NodeImageType.TransitionDesert2 );
			ImageTypes.Add( NodeImageType.TransitionDesert3 );
			AppliesToXMLOrdinal = 2;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 110;
			MaximumLandArea = 130;
			MinimumStartingMoons = 2;
			MaximumStartingMoons = 10;
			break;

			case PlanetType.OverIndustrialized:
			CombatLocationType = CombatLocationType.Orbit_OverIndustrialized;
			ImageTypes.Add( NodeImageType.OverIndustrialized1 );
			ImageTypes.Add( NodeImageType.OverIndustrialized2 );
			ImageTypes.Add( NodeImageType.OverIndustrialized3 );
			AppliesToXMLOrdinal = 2;
			MinimumLandArea = 180;
			MaximumLandArea = 200;
			MinimumStartingMoons = 0;
			MaximumStartingMoons = 3;
			break;

			case PlanetType.IceDwarf:
			CombatLocationType = CombatLocationType.Orbit_IceDwarf;
			ImageTypes.Add( NodeImageType.IceDwarf1 );
			ImageTypes.Add( NodeImageType.IceDwarf2 );
			ImageTypes.Add( NodeImageType.IceDwarf3 );
			AppliesToXMLOrdinal = 5;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 8;
			MaximumLandArea = 20;
			MinimumStartingMoons = 1;
			MaximumStartingMoons = 3;
			break;

			case PlanetType.DenseTurbulent:
			CombatLocationType = CombatLocationType.Orbit_DenseTurbulent;
			ImageTypes.Add( NodeImageType.DenseTurbulent1 );
			ImageTypes.Add( NodeImageType.DenseTurbulent2 );
			ImageTypes.Add( NodeImageType.DenseTurbulent3 );
			AppliesToXMLOrdinal = 5;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 2000;
			MaximumLandArea = 3000;
			MinimumStartingMoons = 10;
			MaximumStartingMoons = 35;
			break;

			case PlanetType.HeliosalDesert:
			CombatLocationType = CombatLocationType.Orbit_HeliosalDesert;
			ImageTypes.Add( NodeImageType.HeliosalDesert1 );
			ImageTypes.Add( NodeImageType.HeliosalDesert2 );
			ImageTypes.Add( NodeImageType.HeliosalDesert3 );
			AppliesToXMLOrdinal = 1;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 28;
			MaximumLandArea = 40;
			MinimumStartingMoons = 2;
			MaximumStartingMoons = 6;
			break;

			case PlanetType.IronSilicate:
			CombatLocationType = CombatLocationType.Orbit_IronSilicate;
			ImageTypes.Add( NodeImageType.IronSilicate1 );
			ImageTypes.Add( NodeImageType.IronSilicate2 );
			ImageTypes.Add( NodeImageType.IronSilicate3 );
			AppliesToXMLOrdinal = 1;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 42;
			MaximumLandArea = 60;
			MinimumStartingMoons = 12;
			MaximumStartingMoons = 42;
			break;

			case PlanetType.Molten:
			CombatLocationType = CombatLocationType.Orbit_Molten;
			ImageTypes.Add( NodeImageType.Molten1 );
			ImageTypes.Add( NodeImageType.Molten2 );
			ImageTypes.Add( NodeImageType.Molten3 );
			AppliesToXMLOrdinal = 1;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 20;
			MaximumLandArea = 32;
			MinimumStartingMoons = 0;
			MaximumStartingMoons = 1;
			break;

			case PlanetType.HypertonicGasGiant:
			CombatLocationType = CombatLocationType.Orbit_HypertonicGasGiant;
			ImageTypes.Add( NodeImageType.HypertonicGasGiant1 );
			ImageTypes.Add( NodeImageType.HypertonicGasGiant2 );
			ImageTypes.Add( NodeImageType.HypertonicGasGiant3 );
			AppliesToXMLOrdinal = 4;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 15000;
			MaximumLandArea = 26000;
			MinimumStartingMoons = 20;
			MaximumStartingMoons = 75;
			break;

			case PlanetType.GaussGasGiant:
			CombatLocationType = CombatLocationType.Orbit_GaussGasGiant;
			ImageTypes.Add( NodeImageType.GaussGasGiant1 );
			ImageTypes.Add( NodeImageType.GaussGasGiant2 );
			ImageTypes.Add( NodeImageType.GaussGasGiant3 );
			AppliesToXMLOrdinal = 4;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 7000;
			MaximumLandArea = 9000;
			MinimumStartingMoons = 22;
			MaximumStartingMoons = 63;
			break;

			case PlanetType.EquatorialRing:
			CombatLocationType = CombatLocationType.Orbit_EquatorialRing;
			ImageTypes.Add( NodeImageType.EquatorialRing1 );
			ImageTypes.Add( NodeImageType.EquatorialRing2 );
			ImageTypes.Add( NodeImageType.EquatorialRing3 );
			AppliesToXMLOrdinal = 4;
			StartsWithUnusableLandArea = true;
			MinimumLandArea = 3000;
			MaximumLandArea = 4000;
			MinimumStartingMoons = 9;
			MaximumStartingMoons = 24;
			break;

            // Any planet type added to the enum without a case here makes Initialize throw,
            // because Initialize constructs every value below Length.
            default: throw new Exception("PlanetTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }

		if ( shouldLoadText )
		{
			Name = Language.Current.GetValue("PlanetType_Name_" + this.Type);
			Description = Language.Current.GetValue("PlanetType_Desc_" + this.Type);

			// Orbit portrait order: {Type}Orbit, then {Type}City, then TransitionDesertOrbit.
			// Existence is tested under Configuration.CurrentDirectory + "Images/" with ".png"
			// appended, while LoadImage receives the name without that prefix or extension.
			string orbitImageFileName = "PlanetPortraits/" + this.Type + "Orbit";
			string orbitPath = Configuration.CurrentDirectory + "Images/" + orbitImageFileName + ".png";
			if ( !System.IO.File.Exists( orbitPath ) )
				orbitImageFileName = "PlanetPortraits/" + this.Type + "City"; //fall back on the city one
			// Recomputed from whichever name survived the first check, so an existing orbit file
			// is simply re-tested and kept. Example: Molten with no MoltenOrbit.png but a
			// MoltenCity.png loads PlanetPortraits/MoltenCity; with neither file it loads
			// PlanetPortraits/TransitionDesertOrbit.
			orbitPath = Configuration.CurrentDirectory + "Images/" + orbitImageFileName + ".png";
			if ( !System.IO.File.Exists( orbitPath ) )
				orbitImageFileName = "PlanetPortraits/" + PlanetType.TransitionDesert + "Orbit";
			OrbitImage = Game.Instance.LoadImage( orbitImageFileName, 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );

			// The city portrait uses the orbit order in reverse: {Type}City, then {Type}Orbit,
			// then OverIndustrializedCity as the last choice.
			string cityImageFileName = "PlanetPortraits/" + this.Type + "City";
			string cityPath = Configuration.CurrentDirectory + "Images/" + cityImageFileName + ".png";
			if ( !System.IO.File.Exists( cityPath ) )
				cityImageFileName = "PlanetPortraits/" + this.Type + "Orbit"; //fall back on the orbit one
			cityPath = Configuration.CurrentDirectory + "Images/" + cityImageFileName + ".png";
			if ( !System.IO.File.Exists( cityPath ) )
				cityImageFileName = "PlanetPortraits/" + PlanetType.OverIndustrialized + "City";
			CityImage = Game.Instance.LoadImage( cityImageFileName, 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );

			// Small portraits have a single fallback, to the OverIndustrialized small portrait,
			// and are loaded with 256 where the large portraits pass 1920.
			string smallImageFileName = "PlanetPortraits/SmallPortraits/" + this.Type;
			string smallImagePath = Configuration.CurrentDirectory + "Images/" + smallImageFileName + ".png";
			if ( !System.IO.File.Exists( smallImagePath ) )
				smallImageFileName = "PlanetPortraits/SmallPortraits/" + PlanetType.OverIndustrialized; //fall back
			SmallPortraitImage = Game.Instance.LoadImage( smallImageFileName, 256, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
		}
    }

    /// <summary>
    /// Keeps Initialize from rebuilding instances, which would reload every image and drop the
    /// pairs PlanetRawResourceTypeData already added to the old instances' lists.
    /// </summary>
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // Starts at None, so that slot holds an instance rather than null; Length is excluded.
        for ( PlanetType i = PlanetType.None ; i < PlanetType.Length ; i++ )
		{
            Lookup[ (int)i ] = new PlanetTypeData( i );
		}

    }

    public void PreloadAllImages()
    {
    }
}
