/*
 * Builds one read-only description per MetaMapNodeType: behaviour flags, defence and economy
 * multipliers, localized name and description, and map, portrait and exterior images. Initialize
 * walks the enum values once and stores each entry in the static Lookup array at the value's
 * integer index. GetData reads from that array, so Initialize must run first or GetData returns
 * null. The constructor sets flags in a switch, then uses those flags to decide which text keys
 * and image files to load. The construction methods combine the player's base months with
 * World.Instance tech-adjusted months, the owner's partial progress and contracted workers to
 * estimate build time.
 */
using System;
using System.Collections.Generic;
using UnityEngine; //for Texture loading
public static class MetaMapNodeTypeExtensionMethods {

  /// <summary>
  /// Indexes Lookup by the enum's integer value. A value cast outside the array sized by Length
  /// throws IndexOutOfRangeException, and before Initialize the entry is null.
  /// </summary>
  public static MetaMapNodeTypeData GetData( this MetaMapNodeType Type ) {
    return MetaMapNodeTypeData.Lookup[( int )Type];
  }  
}//extension methods
/// <summary>
/// Fixed-size array addressed by MetaMapNodeType instead of int. The constructor argument is the
/// element count, so passing MetaMapNodeType.Length gives one slot per value below it, and a key
/// whose integer is at or beyond that count throws.
/// </summary>
public class ZenmevelEnumIndexedArray_MetaMapNodeType<T> {
  private readonly T[] internalArray = null;

  public ZenmevelEnumIndexedArray_MetaMapNodeType( MetaMapNodeType Length ) {
    internalArray = new T[ ( int )Length ];
  }
  public T this[ MetaMapNodeType key ] {
    get {
      return internalArray[ (int)key ];
    }
    set {
      internalArray[ (int)key ] = value;
    }
  }
}//ZenmevelEnumIndexedArray
public class MetaMapNodeTypeData {
  public readonly MetaMapNodeType Type;
  /// <summary>
  /// Stays empty for types whose text is not looked up: None, Length, PotentialOutpostLocation,
  /// HomeFleet and RacialHomeworld.
  /// </summary>
  public readonly string Name = "";
  /// <summary>
  /// Holds Name with a leading "{0} " placeholder stripped. For example, a localized value "{0}
  /// Outpost" gives "Outpost", while a name without that prefix is copied unchanged.
  /// </summary>
  public readonly string NonRaceSpecificName = "";
  public readonly string Description = "";
  public readonly GameImage Image;
  public readonly GameImage SmallPortraitImage;
  public readonly bool IsHQNode;
  public readonly bool IsFleetNode;
  public readonly bool IsDockableNode;
  public readonly bool IsMajorDockableNode;
  public readonly bool IsOutpost;
  public readonly bool IsMarketDockable;
  /// <summary>
  /// Left at 0 except for RacialHomeworld (1) and MilitaryOutpost (1.25).
  /// </summary>
  public readonly float DefenseShipMultiplier;
  public readonly int PreferredDefenseFleetSize;
  public readonly bool ShouldBeRemovedIfNoDefenseShips;
  public readonly bool AutomaticallyBombardsHostilePlanets;
  public readonly bool IsRogueFleet;
  public readonly bool IsPirateFleet;
  public readonly bool IsDestroyedPlanet;
  public readonly NodeImageType NonPlanetNodeImageType;
  /// <summary>
  /// The three production multipliers default to a neutral 1; only destroyed planets and the
  /// manufacturing and science outposts raise them.
  /// </summary>
  public readonly float MultiplierToShipBuilding = 1f;
  public readonly float MultiplierToScience = 1f;
  public readonly float MultiplierToManufacturing = 1f;
  public readonly bool UsesCollisionInsteadDockingLogic;
  public readonly GameImage ExteriorImage;
  /// <summary>
  /// Set only for HomeFleet, and then it is the particle pattern's own list, shared by reference
  /// rather than copied.
  /// </summary>
  public List<NonSimEffectSpawningProfile> OnMovementNonSimEffectSpawningProfiles;
  public readonly bool IsCapturableOutpost;
  //for AI and players, respectively, how many months does it take on a fully-staffed manufacturing outpost to build this
  //(half that time for science)
  //which resources are required for paid construction, how many of them for each?
  public int MonthsRequiredForPaidConstruction_Player;
  /// <summary>
  /// Both counts stay -1 until SetResourcesRequiredForPaidConstruction runs, and only the military,
  /// science and manufacturing outposts call it. MonthsRequiredForPaidConstruction_Player likewise
  /// stays 0 for every other type.
  /// </summary>
  public int ResourceCountRequiredForPaidConstruction_AI = -1;
  public int ResourceCountRequiredForPaidConstruction_Player = -1;
  public PlanetRawResourceType ResourceTypeRequiredForPaidConstruction;

  public readonly float AutoresolveStrengthMultiplier = 1;
  /// <summary>
  /// Types that never assign a side, such as HomeFleet, planets and outposts, keep Unknown.
  /// </summary>
  public CombatSideType CombatSideType = CombatSideType.Unknown;

  /// <summary>
  /// Throws for any enum value without a case, so a new MetaMapNodeType needs a case here or
  /// Initialize fails partway. UseImages turns off all text and image loading.
  /// HandleTextKeyProperly turns off only the name and description lookup, and UseNameKey only the
  /// 64-pixel map icon.
  /// </summary>
  public MetaMapNodeTypeData( MetaMapNodeType Type ) {
    this.Type = Type;
    bool UseImages = true;
    bool HandleTextKeyProperly = true;
    bool UseNameKey = true;
    // This is the key used for text lookups. It lets DestroyedPlanet2 and DestroyedPlanet3 read
    // the DestroyedPlanet1 name and description, while images still use the real Type.
    MetaMapNodeType NameForType = this.Type;
    switch ( this.Type ) {
      case MetaMapNodeType.None:
      case MetaMapNodeType.Length: //silly C#, here so that it considers everything handled default
        UseImages = false;
        UseNameKey = false;
        break;
      // Still gets a small portrait if its file exists, but no localized text and no map icon.
      case MetaMapNodeType.PotentialOutpostLocation:
        HandleTextKeyProperly = false;
        UseNameKey = false;
        break;

      case MetaMapNodeType.DestroyedPlanet1:
      case MetaMapNodeType.DestroyedPlanet2:
      case MetaMapNodeType.DestroyedPlanet3:
      case MetaMapNodeType.DestroyedHydralPlanet:
        //hand everything above to show shared text
        if ( this.Type != MetaMapNodeType.DestroyedHydralPlanet )
          NameForType = MetaMapNodeType.DestroyedPlanet1;

        // Destroyed planets are plain dockable nodes, so after the switch they get their exterior
        // from the override switch below rather than an outpost portrait.
        IsDestroyedPlanet = true;
        this.IsDockableNode = true;
        PreferredDefenseFleetSize = 2;
        AutoresolveStrengthMultiplier = 1.5f;
        MultiplierToScience = 2f;
        MultiplierToManufacturing = 2f;
        break;
      case MetaMapNodeType.HomeFleet:
        IsHQNode = true; //this is the home node for the player
        IsFleetNode = true;
        IsRogueFleet = true;
        HandleTextKeyProperly = false; //the Home node is a special case with special text...
        // If ParticlePatternData.Lookup holds no entry for FighterExhaust when this runs, the home
        // fleet ends up with no movement effects, so that table needs filling before this
        // constructor runs.
        AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern( ParticlePattern.FighterExhaust );
        break;
      case MetaMapNodeType.AttackFleet: 
        IsFleetNode = true;
        // Setting this also clears UseNameKey after the switch, so every fleet that is removed
        // when empty gets no MetaMap icon.
        ShouldBeRemovedIfNoDefenseShips = true;
        AutomaticallyBombardsHostilePlanets = true;
        this.CombatSideType = global::CombatSideType.MainGovernment;
        break;
      case MetaMapNodeType.SkirmisherFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        this.CombatSideType = global::CombatSideType.MainGovernment;
        break;
      case MetaMapNodeType.OutpostBuildingFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        this.CombatSideType = global::CombatSideType.MainGovernment;
        break;
      case MetaMapNodeType.TradeFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        this.CombatSideType = global::CombatSideType.MainGovernment;
        break;
      case MetaMapNodeType.PirateFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        IsPirateFleet = true;
        this.CombatSideType = global::CombatSideType.Pirates;
        // Pirate fleets are not dockable, so the dockable-node block after the switch never
        // replaces this exterior. All three pirate types load the same file.
        ExteriorImage = Game.Instance.LoadImage( "OutpostPortraits/PirateBaseExterior", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        break;
      case MetaMapNodeType.PirateBaseFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        IsPirateFleet = true;
        this.CombatSideType = global::CombatSideType.Pirates;
        ExteriorImage = Game.Instance.LoadImage( "OutpostPortraits/PirateBaseExterior", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        break;
      case MetaMapNodeType.PirateSalvageFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        IsPirateFleet = true;
        this.CombatSideType = global::CombatSideType.Pirates;
        ExteriorImage = Game.Instance.LoadImage( "OutpostPortraits/PirateBaseExterior", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        break;
      case MetaMapNodeType.PlanetCracker:
        IsFleetNode = true;
        // Collision movers still count as fleets, but CanDockAt returns false for them.
        UsesCollisionInsteadDockingLogic = true;
        break;
      case MetaMapNodeType.AFAFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        this.CombatSideType = global::CombatSideType.AFA;
        break;
      case MetaMapNodeType.AssassinFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        this.CombatSideType = global::CombatSideType.Assassins;
        break;

      case MetaMapNodeType.RacialHomeworld:
        HandleTextKeyProperly = false;
        IsDockableNode = true;
        // Major dockable nodes are skipped by the exterior-image block, so homeworlds get no
        // ExteriorImage.
        this.IsMajorDockableNode = true;
        DefenseShipMultiplier = 1;
        PreferredDefenseFleetSize = 4;
        AutoresolveStrengthMultiplier = 2f;
        break;
      // Keeps every default: no flags, an Unknown side, and text and icon loaded from its own
      // keys.
      case MetaMapNodeType.WarpGate:
        break;
      case MetaMapNodeType.MilitaryOutpost:
        this.IsDockableNode = true;
        this.IsOutpost = true;
        DefenseShipMultiplier = 1.25f;
        PreferredDefenseFleetSize = 4;
        this.NonPlanetNodeImageType = NodeImageType.MilitaryOutpost;
        // Player builds take 120 months. The AI needs 60000 Xenotime and the player half that,
        // 30000.
        this.SetResourcesRequiredForPaidConstruction( 120, PlanetRawResourceType.Xenotime, 60000 ); 
        AutoresolveStrengthMultiplier = 2.5f;
        break;
      case MetaMapNodeType.ScienceOutpost:
        this.IsDockableNode = true;
        this.IsOutpost = true;
        PreferredDefenseFleetSize = 2;
        MultiplierToScience = 1.1f;
        this.NonPlanetNodeImageType = NodeImageType.ScienceOutpost;
        IsCapturableOutpost = true;
        // Takes 80 months, with 50000 Terbium for the AI and 25000 for the player.
        this.SetResourcesRequiredForPaidConstruction( 80, PlanetRawResourceType.Terbium, 50000 );
        AutoresolveStrengthMultiplier = 1.5f;
        break;
      case MetaMapNodeType.ManufacturingOutpost:
        this.IsDockableNode = true;
        this.IsOutpost = true;
        PreferredDefenseFleetSize = 3;
        MultiplierToShipBuilding = 1.25f;
        MultiplierToManufacturing = 1.5f;
        this.NonPlanetNodeImageType = NodeImageType.ManufacturingOutpost;
        IsCapturableOutpost = true;
        // Uses the same 80 months and 50000/25000 split as the science outpost, but in Cesium.
        this.SetResourcesRequiredForPaidConstruction( 80, PlanetRawResourceType.Cesium, 50000 );
        AutoresolveStrengthMultiplier = 1.5f;
        break;
      case MetaMapNodeType.BlackMarket:
        this.IsDockableNode = true;
        this.IsMarketDockable = true;
        this.NonPlanetNodeImageType = NodeImageType.BlackMarket;
        // Market dockables skip the generic exterior block, so the black market loads its own
        // exterior here.
        ExteriorImage = Game.Instance.LoadImage( "OutpostPortraits/BlackMarketExterior", 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        break;
      case MetaMapNodeType.RogueAsteroid:
        IsFleetNode = true;
        UsesCollisionInsteadDockingLogic = true;
        break;
      case MetaMapNodeType.ThoraxianHunterFleet:
        IsFleetNode = true;
        ShouldBeRemovedIfNoDefenseShips = true;
        IsRogueFleet = true;
        this.CombatSideType = global::CombatSideType.MainGovernment;
        break;
      default:
        throw new Exception("MetaMapNodeTypeData.ctor: no switch case defined for Type '" + Type.ToString() + "'!");
    }//switch

    if ( ShouldBeRemovedIfNoDefenseShips )
      UseNameKey = false;

    if ( UseImages ) {
      string UseString;
      if ( HandleTextKeyProperly ) {
        //specific name/description only exists for the types listed above in sections that have their own switch cases.
        //In other cases, they are handled specially
        Name = Language.Current.GetValue( "MetaMapNode_Name_" + NameForType );
        UseString = "{0} ";
        if ( Name.StartsWith(UseString) )
          NonRaceSpecificName = Name.Substring( UseString.Length );
        else
          NonRaceSpecificName = Name;

        Description = Language.Current.GetValue( "MetaMapNode_Desc_" + NameForType );
      }
      if ( UseNameKey ) {
        // The map icon path uses the real Type, not NameForType, so each destroyed planet variant
        // has its own icon.
        Image = Game.Instance.LoadImage( "MetaMap/" + this.Type, 64, CompressionType.None, TextureWrapMode.Repeat, true );
      }
      string SmallImagePath = "OutpostPortraits/" + this.Type + "Small";
      string RawFilePath = Configuration.CurrentDirectory + "Images/" + SmallImagePath + ".png";
      // The small portrait is optional. The file is checked on disk under
      // Configuration.CurrentDirectory and Images, and when it is missing SmallPortraitImage stays
      // null for callers to handle.
      if ( System.IO.File.Exists( RawFilePath ) )
        SmallPortraitImage = Game.Instance.LoadImage( SmallImagePath, 256, CompressionType.OptionalCompressed, TextureWrapMode.Repeat );

      // Reached only by destroyed planets and the three outposts, the plain dockable types.
      if ( IsDockableNode && !IsMajorDockableNode && !IsMarketDockable ) {

        string UseImagePath = "OutpostPortraits/" + this.Type + "Exterior";
        //override handling
        switch ( this.Type ) {
          case MetaMapNodeType.DestroyedHydralPlanet:
            UseImagePath = "Aliens/Backgrounds/Hydral";
            break;
          case MetaMapNodeType.DestroyedPlanet1:
          case MetaMapNodeType.DestroyedPlanet2:
          case MetaMapNodeType.DestroyedPlanet3:
            UseImagePath = "Scenes/PersonnelPodLands";
            break;
        }

        // Whatever path was chosen, a missing file falls back to the military outpost exterior, so
        // every plain dockable node still requests some exterior image.
        string UseCompleteFilePath = Configuration.CurrentDirectory + "Images/" + UseImagePath + ".png";
        if ( !System.IO.File.Exists( UseCompleteFilePath ) )
          UseImagePath = "OutpostPortraits/" + MetaMapNodeType.MilitaryOutpost + "Exterior"; //anything else that doesn't have one falls back to this
        ExteriorImage = Game.Instance.LoadImage( UseImagePath, 1920,
                                                 CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
      }
    }//UseImages
  }

  /// <summary>
  /// Sets the same build months for AI and player; only the resource count differs, the player
  /// paying half, rounded up.
  /// </summary>
  /// <summary>
  /// A fleet type that docks (rather than collides) can dock at any dockable node.
  /// </summary>
  public bool CanDockAt( MetaMapNode Node ) {
    return this.IsFleetNode && !this.UsesCollisionInsteadDockingLogic && Node.TypeData.IsDockableNode;
  }
  /// <summary>
  /// The distance from Node within which a node of this type overlaps it; it is the same reach
  /// as docking, the node's effective radius plus 50.
  /// </summary>
  public int GetOverlapRadiusAt( MetaMapNode Node ) {
    return Node.GetEffectiveRadius() + 50;
  }
  /// <summary>
  /// Pirates leave their own fleets and the black market alone.
  /// </summary>
  public bool IsIgnoredByAIPirates {
    get { return this.IsPirateFleet || this.IsMarketDockable; }
  }
  /// <summary>
  /// Example: a Count of 60001 gives the AI 60001 and the player CeilToInt(30000.5) = 30001, while
  /// an even 50000 splits into 50000 and 25000.
  /// </summary>
  public void SetResourcesRequiredForPaidConstruction( int MonthsRequiredForPlayer, PlanetRawResourceType ResourceType, int Count ) {
    MonthsRequiredForPaidConstruction_Player = MonthsRequiredForPlayer;
    ResourceTypeRequiredForPaidConstruction = ResourceType;
    ResourceCountRequiredForPaidConstruction_AI = Count;
    ResourceCountRequiredForPaidConstruction_Player = Mathf.CeilToInt( Count / 2f );
  }

  /// <summary>
  /// One slot per enum value below Length. Initialize fills every slot, including None, whose entry
  /// has no text or images.
  /// </summary>
  public static readonly MetaMapNodeTypeData[] Lookup = new MetaMapNodeTypeData[ (int )MetaMapNodeType.Length];
  /// <summary>
  /// Holds DestroyedPlanet1 to 3 in enum order. DestroyedHydralPlanet is also a destroyed planet
  /// but is left out.
  /// </summary>
  public static readonly List<MetaMapNodeTypeData> DestroyedTypes = new List<MetaMapNodeTypeData>();
  /// <summary>
  /// Runs once. The flag is set before the loop, so if a constructor throws, later calls return at
  /// once and the remaining Lookup slots stay null.
  /// </summary>
  private static bool HasInitialized = false;  public static void Initialize() {
    if ( HasInitialized ) return;
    HasInitialized = true;

    // Steps through the values by incrementing the enum, which relies on the values from None to
    // Length being consecutive.
    for ( MetaMapNodeType Type = MetaMapNodeType.None;
      Type < MetaMapNodeType.Length;
      Type++ ) {

      MetaMapNodeTypeData Data = new MetaMapNodeTypeData( Type );
      Lookup[ ( int )Type ] = Data;

      if ( Data.IsDestroyedPlanet && Type != MetaMapNodeType.DestroyedHydralPlanet )
        DestroyedTypes.Add( Data );
    }//for
  }//Initialize

  /// <summary>
  /// Asks the map icon and each movement effect's type data to load. The small portrait and
  /// exterior images are not touched here.
  /// </summary>
  public void PreloadAllImages() {
    if ( Image != null )
      Image.CheckIfNeedsToLoad();

    if ( OnMovementNonSimEffectSpawningProfiles != null ) {
      for ( int i = 0; i < OnMovementNonSimEffectSpawningProfiles.Count; i++ ) {
        OnMovementNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
      }//for i
    }
  }//PreloadAllImages

  private void AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern( ParticlePattern Pattern ) {
    ParticlePatternData Data = ParticlePatternData.Lookup[(int)Pattern];
    // A missing pattern entry leaves OnMovementNonSimEffectSpawningProfiles null, which
    // PreloadAllImages checks for.
    if ( Data == null ) return;
    OnMovementNonSimEffectSpawningProfiles = Data.PerFrameNonSimEffectSpawningProfiles;
  }//AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern

  public int GetEffectiveDispatchDurationToBuild( bool IsForPlayerLoneConstruction ) {
    // Returns tech-adjusted months from World.Instance, multiplied by 6 when the player builds
    // alone; for example, 80 adjusted months become 480.
    return World.Instance.GetManufacturingEffectiveMonths( MonthsRequiredForPaidConstruction_Player, World.Instance.PlayerTechs, RaceType.None ) * ( IsForPlayerLoneConstruction ? 6 : 1 );
  }

  /// <summary>
  /// Convenience overloads that discard the out values of the full version below.
  /// </summary>
  public float GetExpectedBuildingDispatchDurationWithConstructionWorkers( MetaMapNode Node, bool IsForPlayerLoneConstruction ) {
    float NumberOfWorkersThatWouldBeConsumed;
    return GetExpectedBuildingDispatchDurationWithConstructionWorkers( Node, IsForPlayerLoneConstruction, out NumberOfWorkersThatWouldBeConsumed );
  }

  public float GetExpectedBuildingDispatchDurationWithConstructionWorkers( MetaMapNode Node, bool IsForPlayerLoneConstruction, out float NumberOfWorkersThatWouldBeConsumed ) {
    float MonthsThatWouldBeSaved;
    return GetExpectedBuildingDispatchDurationWithConstructionWorkers( Node, IsForPlayerLoneConstruction, out NumberOfWorkersThatWouldBeConsumed, out MonthsThatWouldBeSaved );
  }

  public float GetExpectedBuildingDispatchDurationWithConstructionWorkers( MetaMapNode Node, bool IsForPlayerLoneConstruction, out float NumberOfWorkersThatWouldBeConsumed, out float MonthsThatWouldBeSaved ) {
    // Subtracts the owner's stored progress for this node type, so Node.Owner and its State must
    // exist. Progress larger than the full duration gives a value of 1 or less, even negative,
    // which is returned as is.
    float Result = GetEffectiveDispatchDurationToBuild( IsForPlayerLoneConstruction ) - Node.Owner.State.PartialOutpostDispatchProgress[Type];
    // Workers can only shorten time beyond the final month. With one month saved per worker, a
    // Result of 10 leaves 9 months to cover and needs 9 workers. With 4 contracted, 4 are
    // consumed, 4 months are saved and 6 is returned; with 20 contracted, 9 are consumed and 1 is
    // returned.
    if ( Result > 1.0f ) {
      float MonthsThatWouldBePerformingConstruction = Result - 1.0f;
      float MonthsSavedPerConstructionWorker = GetMonthsSavedPerConstructionWorker();
      float WorkersToExhaustPerConstructionWorkerAmount = MonthsThatWouldBePerformingConstruction / MonthsSavedPerConstructionWorker;
      NumberOfWorkersThatWouldBeConsumed = Math.Min( WorkersToExhaustPerConstructionWorkerAmount, World.Instance.PlayerContractedConstructionWorkers );
      MonthsThatWouldBeSaved = NumberOfWorkersThatWouldBeConsumed * MonthsSavedPerConstructionWorker;
      // Clamps the saving so the result never falls below the one-month floor.
      if ( MonthsThatWouldBeSaved > MonthsThatWouldBePerformingConstruction )
        MonthsThatWouldBeSaved = MonthsThatWouldBePerformingConstruction;
      Result -= MonthsThatWouldBeSaved;
    } else {
      NumberOfWorkersThatWouldBeConsumed = 0f;
      MonthsThatWouldBeSaved = 0f;
    }

    return Result;
  }

  /// <summary>
  /// Returns the ratio of base months to tech-adjusted months; for example, 80 base months reduced
  /// to 60 gives about 1.33. Any non-positive value or an equal pair gives 1 instead, which also
  /// avoids dividing by zero.
  /// </summary>
  public float GetEffectiveRewardMultiplierPerMonth() {
    int FullTime = World.Instance.GetManufacturingEffectiveMonths( MonthsRequiredForPaidConstruction_Player, World.Instance.PlayerTechs, RaceType.None );
    if ( FullTime <= 0 ) return 1;
    if ( MonthsRequiredForPaidConstruction_Player <= 0 ) return 1;
    if ( FullTime == MonthsRequiredForPaidConstruction_Player ) return 1;

    return ( float )MonthsRequiredForPaidConstruction_Player / ( float )FullTime;
  }

  /// <summary>
  /// Fixed at one month per worker. It divides the remaining months above, so it must never return
  /// 0.
  /// </summary>
  public static float GetMonthsSavedPerConstructionWorker() { 
    return 1f;
  }
}//MetaMapNodeTypeData
