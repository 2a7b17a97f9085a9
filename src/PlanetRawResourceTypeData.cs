/*
 * Builds one PlanetRawResourceTypeData per raw resource value and stores it in a static array
 * indexed by the enum's int value, which the GetData extension returns. A resource's constructor
 * does not keep its spawn ranges on itself. Instead it pushes a (resource, (min, max)) pair into
 * the ResourceFrequencyMultipliers list of each planet type it names, reached through
 * PlanetType.GetData. Because of that, PlanetTypeData.Initialize must fill its Lookup before
 * Initialize here runs, or GetData yields a null entry. Name and Description come from the current
 * language table after the switch.
 */
using System;


public static class PlanetRawResourceTypeExtensionMethods
{
    /// <summary>
    /// Plain array read with no extra check: the slot is null before Initialize runs, and a value
    /// outside 0 to Length-1 throws IndexOutOfRangeException.
    /// </summary>
    public static PlanetRawResourceTypeData GetData( this PlanetRawResourceType Type )
    {
        return PlanetRawResourceTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_PlanetRawResourceType<T>
{
    private readonly T[] internalArray = null;
    /// <summary>
    /// The Length value is used as the array size, so passing PlanetRawResourceType.Length gives
    /// one slot per enum value, each starting at default(T).
    /// </summary>
    public ZenmevelEnumIndexedArray_PlanetRawResourceType( PlanetRawResourceType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[PlanetRawResourceType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}

public class PlanetRawResourceTypeData
{
    /// <summary>
    /// Sized to Length so every enum value from None upward has a slot; Initialize fills all of
    /// them except Length itself.
    /// </summary>
    public static PlanetRawResourceTypeData[] Lookup = new PlanetRawResourceTypeData[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Guards Initialize so the loop runs once; a second run would construct new instances and
    /// append a second copy of every pair to the planet types' lists.
    /// </summary>
    private static bool HasInitialized = false;

    public readonly PlanetRawResourceType Type;
    public readonly string Name = "";
    public readonly string Description = "";

    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // Starts at None, so None gets an instance too, with no planet pairs and empty text.
        for ( PlanetRawResourceType type = PlanetRawResourceType.None; type < PlanetRawResourceType.Length; type++ )
            Lookup[(int)type] = new PlanetRawResourceTypeData( type );
    }

    public void PreloadAllImages()
    {
    }

    public PlanetRawResourceTypeData( PlanetRawResourceType Type )
    {
        this.Type = Type;
        bool hasVars = true;
        // Case order does not matter in a C# switch, so the default throw listed first still fires
        // only for values with no case; None and Length skip both the planet pairs and the text
        // lookup.
        switch ( Type )
        {
            default: throw new Exception( "PlanetRawResourceTypeData.ctor: no switch case defined for '" + Type + "'!" );
            case PlanetRawResourceType.None:
            case PlanetRawResourceType.Length:
                hasVars = false;
                break;
            case PlanetRawResourceType.Molybdenum:
                #region Molybdenum
                // Each call tags every listed planet type with this resource and one min/max pair;
                // here Terrestrial and OverIndustrialized each gain (Molybdenum, (5, 10)). A
                // planet type left out of every call for a resource gets no entry for it.
                SetResourceFrequencyMultipliersOnPlanetTypes( 5f, 10f,
                    PlanetType.Terrestrial,
                    PlanetType.OverIndustrialized );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.25f, 0.40f,
                    PlanetType.HeliosalDesert,
                    PlanetType.Molten,
                    PlanetType.IronSilicate,
                    PlanetType.TransitionDesert,
                    PlanetType.IceDwarf );
                SetResourceFrequencyMultipliersOnPlanetTypes( 1f, 2f,
                    PlanetType.DenseTurbulent,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.GaussGasGiant,
                    PlanetType.EquatorialRing );
                #endregion
                break;
            case PlanetRawResourceType.Cesium:
                #region Cesium
                SetResourceFrequencyMultipliersOnPlanetTypes( 10f, 20f,
                    PlanetType.IceDwarf );
                SetResourceFrequencyMultipliersOnPlanetTypes( 8f, 12f,
                    PlanetType.DenseTurbulent );
                SetResourceFrequencyMultipliersOnPlanetTypes( 4f, 7f,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.GaussGasGiant,
                    PlanetType.EquatorialRing );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.75f, 0.9f,
                    PlanetType.Terrestrial,
                    PlanetType.OverIndustrialized,
                    PlanetType.TransitionDesert );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.25f, 0.40f,
                    PlanetType.HeliosalDesert,
                    PlanetType.IronSilicate,
                    PlanetType.Molten );
                #endregion
                break;
            case PlanetRawResourceType.Xenotime:
                #region Xenotime
                SetResourceFrequencyMultipliersOnPlanetTypes( 10f, 20f,
                    PlanetType.TransitionDesert,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.GaussGasGiant,
                    PlanetType.EquatorialRing );
                // The int literals 5 and 8 convert implicitly to float, giving the pair (5, 8).
                SetResourceFrequencyMultipliersOnPlanetTypes( 5, 8,
                    PlanetType.Terrestrial,
                    PlanetType.OverIndustrialized,
                    PlanetType.HeliosalDesert );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.75f, 0.9f,
                    PlanetType.IronSilicate,
                    PlanetType.DenseTurbulent );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.25f, 0.40f,
                    PlanetType.IceDwarf,
                    PlanetType.Molten );
                #endregion
                break;
            case PlanetRawResourceType.Perovskite:
                #region Perovskite
                SetResourceFrequencyMultipliersOnPlanetTypes( 10f, 20f,
                    PlanetType.Molten );
                SetResourceFrequencyMultipliersOnPlanetTypes( 3f, 4f,
                    PlanetType.TransitionDesert );
                SetResourceFrequencyMultipliersOnPlanetTypes( 2f, 3f,
                    PlanetType.Terrestrial,
                    PlanetType.OverIndustrialized );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.25f, 0.40f,
                    PlanetType.IceDwarf,
                    PlanetType.DenseTurbulent );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.9f, 1.5f,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.GaussGasGiant,
                    PlanetType.EquatorialRing );
                #endregion
                break;
            case PlanetRawResourceType.Terbium:
                #region Terbium
                SetResourceFrequencyMultipliersOnPlanetTypes( 20f, 30f,
                    PlanetType.IronSilicate );
                SetResourceFrequencyMultipliersOnPlanetTypes( 10f, 20f, 
                    PlanetType.EquatorialRing,
                    PlanetType.IceDwarf );
                SetResourceFrequencyMultipliersOnPlanetTypes( 4f, 7f,
                    PlanetType.TransitionDesert,
                    PlanetType.OverIndustrialized,
                    PlanetType.Terrestrial );
                SetResourceFrequencyMultipliersOnPlanetTypes( 2f, 3f,
                    PlanetType.DenseTurbulent,
                    PlanetType.HeliosalDesert );
                SetResourceFrequencyMultipliersOnPlanetTypes( 0.9f, 1.5f,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.GaussGasGiant,
                    PlanetType.Molten );
                #endregion
                break;
            case PlanetRawResourceType.Uranium:
                #region Uranium
                SetResourceFrequencyMultipliersOnPlanetTypes( 20f, 30f,
                    PlanetType.Terrestrial,
                    PlanetType.OverIndustrialized );
                SetResourceFrequencyMultipliersOnPlanetTypes( 10f, 20f,
                    PlanetType.TransitionDesert,
                    PlanetType.HeliosalDesert );
                SetResourceFrequencyMultipliersOnPlanetTypes( 4f, 7f,
                    PlanetType.IronSilicate,
                    PlanetType.GaussGasGiant,
                    PlanetType.HypertonicGasGiant,
                    PlanetType.EquatorialRing,
                    PlanetType.DenseTurbulent );
                SetResourceFrequencyMultipliersOnPlanetTypes( 2f, 3f,
                    PlanetType.IceDwarf,
                    PlanetType.Molten );
                #endregion
                break;
        }
        // Only real resource types look up text, with keys built from the enum name, such as
        // PlanetRawResourceType_Name_Cesium and PlanetRawResourceType_Desc_Cesium.
        if ( hasVars )
        {
            this.Name = Language.Current.GetValue( "PlanetRawResourceType_Name_" + this.Type );
            this.Description = Language.Current.GetValue( "PlanetRawResourceType_Desc_" + this.Type );
        }
    }
    /// <summary>
    /// Appends and never replaces, so naming a planet type twice for one resource would leave two
    /// pairs for it in that planet's list. this.Type must already be set, which the constructor
    /// does before the switch.
    /// </summary>
    private void SetResourceFrequencyMultipliersOnPlanetTypes( float Min, float Max, params PlanetType[] IncludedList )
    {
        for ( int i = 0; i < IncludedList.Length; i++ )
            IncludedList[i].GetData().ResourceFrequencyMultipliers.Add( RefPair<PlanetRawResourceType, RefPair<float, float>>.Create( this.Type, RefPair<float, float>.Create( Min, Max ) ) );
    }
}
