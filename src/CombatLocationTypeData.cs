/*
 * Builds one fixed description per combat-location enum value. Each description gives debris
 * amounts, gravity-well strength, an outpost flag, a localized name and, for orbits, a background
 * image path. Initialize constructs every value once into a lookup array indexed by the enum's
 * integer. It also sorts them into the All, PlanetaryLocations and OutpostLocations lists, so
 * those tables are empty until it runs.
 */
using System;

  public class CombatLocationTypeData {
    /// <summary>
    /// Sized by the Length sentinel. The slot for Length itself is never filled, because the loop
    /// in Initialize stops before it.
    /// </summary>
    public static readonly CombatLocationTypeData[] Lookup = new CombatLocationTypeData[(int)CombatLocationType.Length];
    public static readonly System.Collections.Generic.List<CombatLocationType> All = new System.Collections.Generic.List<CombatLocationType>();
    public static readonly System.Collections.Generic.List<CombatLocationType> PlanetaryLocations = new System.Collections.Generic.List<CombatLocationType>();
    public static readonly System.Collections.Generic.List<CombatLocationType> OutpostLocations = new System.Collections.Generic.List<CombatLocationType>();
    /// <summary>
    /// Makes Initialize a one-time step, so later calls return without rebuilding the tables or
    /// adding list entries twice.
    /// </summary>
    private static bool HasInitialized = false;
    
    public readonly CombatLocationType Type;
    public readonly int Asteroids;
    public readonly int IceChunks;
    public readonly int GravWellIntensity; //0-10. 0 means none, max should be about what's possible at a normal planet.
    public readonly bool IsOutpostLocation;
    public readonly string Name = "";
    public string SpecialBackground = "";
    
    public CombatLocationTypeData( CombatLocationType Type ) {
      this.Type = Type;
      
      // Cleared only for the None and Length sentinels, which get no localized name and keep every
      // number at zero.
      bool IsDefaultData = true;
      switch ( this.Type ) {
        case CombatLocationType.None:
        case CombatLocationType.Length:
          IsDefaultData = false;
          break;
        case CombatLocationType.EmptySpace:
          this.Asteroids = this.IceChunks = this.GravWellIntensity = 0;
          break;
        
        case CombatLocationType.AsteroidBelt:
          this.Asteroids = 75; this.IceChunks = 0; this.GravWellIntensity = 0;
          break;
        case CombatLocationType.IceBelt:
          this.Asteroids = 0; this.IceChunks = 75; this.GravWellIntensity = 0;
          break;
        case CombatLocationType.NearMilitaryOutpost:
        case CombatLocationType.NearNonMilitaryOutpost:
          this.IsOutpostLocation = true;
          this.Asteroids = 0; this.IceChunks = 0; this.GravWellIntensity = 0;
          break;
        
        // All the being-in-orbit enums, after this.
        case CombatLocationType.Orbit_Terrestrial:
        case CombatLocationType.Orbit_OverIndustrialized:
        case CombatLocationType.Orbit_TransitionDesert:
        case CombatLocationType.Orbit_IceDwarf:
        case CombatLocationType.Orbit_DenseTurbulent:
        case CombatLocationType.Orbit_HeliosalDesert:
        case CombatLocationType.Orbit_IronSilicate:
        case CombatLocationType.Orbit_Molten:
        case CombatLocationType.Orbit_HypertonicGasGiant:
        case CombatLocationType.Orbit_GaussGasGiant:
        case CombatLocationType.Orbit_EquatorialRing:
          this.Asteroids = 0; this.IceChunks =0;
          
          // Derives the image from the enum name, so Orbit_IceDwarf becomes Planets/IceDwarf. When
          // the matching PNG is missing from the battle-backgrounds folder, DenseTurbulent is used
          // instead. Constructing orbit data therefore checks the file system once per orbit type.
          this.SpecialBackground = "Planets/" + this.Type.ToString().Replace("Orbit_", "");
          if ( !System.IO.File.Exists( Configuration.CurrentDirectory + "Images/BattleBackgrounds/" + this.SpecialBackground + ".png" ) ) {
            this.SpecialBackground = "Planets/DenseTurbulent";
          }
          
          //These match the SpecialBackground
          switch ( this.Type ) {
            // Every orbit case sets an intensity of at least 1, which is what places all orbit
            // types in PlanetaryLocations.
            case CombatLocationType.Orbit_Terrestrial:
              this.GravWellIntensity = 5;
              break;
            case CombatLocationType.Orbit_OverIndustrialized:
              this.GravWellIntensity = 5;
              break;
            case CombatLocationType.Orbit_TransitionDesert:
              this.GravWellIntensity = 4;
              break;
            case CombatLocationType.Orbit_IceDwarf:
              // Ice dwarf and dense turbulent orbits also carry ice chunks, overriding the zero
              // set above.
              this.GravWellIntensity = 1; this.IceChunks = 75;
              break;
            case CombatLocationType.Orbit_DenseTurbulent:
              this.GravWellIntensity = 10; this.IceChunks = 75;
              break;
            case CombatLocationType.Orbit_HeliosalDesert:
              this.GravWellIntensity = 1;
              break;
            case CombatLocationType.Orbit_IronSilicate:
              this.GravWellIntensity = 3;
              break;
            case CombatLocationType.Orbit_Molten:
              this.GravWellIntensity = 1;
              break;
            case CombatLocationType.Orbit_HypertonicGasGiant:
              this.GravWellIntensity = 8;
              break;
            case CombatLocationType.Orbit_GaussGasGiant:
              this.GravWellIntensity = 9;
              break;
            case CombatLocationType.Orbit_EquatorialRing:
              this.GravWellIntensity = 7;
              break;
          }
          break;
        // Any enum value added without a case here makes the constructor throw, and with it
        // Initialize.
        default: throw new Exception( "CombatLocationTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!" );
      }
      
      
      if ( IsDefaultData ) {
        // The key is built from the enum name, for example CombatLocationType_Name_AsteroidBelt.
        this.Name = Language.Current.GetValueOnce( "CombatLocationType_Name_" + this.Type );
      }
    }
    
    public static void Initialize() {
      if ( HasInitialized ) return;
      HasInitialized = true;
      
      // Visits None through the last value before Length, constructing each one in enum order.
      for ( CombatLocationType eType = CombatLocationType.None ; eType < CombatLocationType.Length ; eType++ ) {
        CombatLocationTypeData Data = Lookup[(int)eType] = new CombatLocationTypeData( eType );
        
        // None is stored in Lookup but kept out of All.
        if ( eType != CombatLocationType.None ) CombatLocationTypeData.All.Add( eType );
        // Membership comes from the data rather than the Orbit_ prefix: any type with a gravity
        // well above zero counts as planetary.
        if ( Data.GravWellIntensity > 0 ) PlanetaryLocations.Add( eType );
        if ( Data.IsOutpostLocation ) OutpostLocations.Add( eType );
      }
    }
  }//CombatLocationTypeData
