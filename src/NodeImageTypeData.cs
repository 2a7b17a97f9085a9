/*
 * Holds a fixed table of node artwork geometry: an image name, a centre point and a radius for
 * each NodeImageType, all hard-coded in the constructor's switch. Initialize creates one entry per
 * enum value in the static Lookup array, and GetData reads it by integer index, so Initialize must
 * run first or GetData returns null. Planet types come in numbered variants that share geometry,
 * while the outpost and black market entries carry an empty image name. The generic class gives an
 * array indexed directly by NodeImageType.
 */
using System;
using UnityEngine;
public static class NodeImageTypeExtensionMethods {

  /// <summary>
  /// Throws IndexOutOfRangeException for values cast outside the Lookup array, and returns null for
  /// any value before Initialize.
  /// </summary>
  public static NodeImageTypeData GetData( this NodeImageType Type ) {
    return NodeImageTypeData.Lookup[(int)Type];
  }
}//extension methods
/// <summary>
/// Works like the MetaMapNodeType wrapper. The constructor argument is the slot count, normally
/// NodeImageType.Length.
/// </summary>
public class ZenmevelEnumIndexedArray_NodeImageType<T> {
  private readonly T[] internalArray = null;

  public ZenmevelEnumIndexedArray_NodeImageType( NodeImageType Length ) {
    internalArray = new T[ (int)Length ];
  }
  public T this[ NodeImageType key ] {
    get {
      return internalArray[(int)key];
    }
    set {
      internalArray[(int)key] = value;
    }
  }
}//ZenmevelEnumIndexedArray
public class NodeImageTypeData {
  public readonly NodeImageType Type;
  /// <summary>
  /// Null for None and Length, which set nothing, and empty for the outpost and black market types.
  /// </summary>
  public readonly string ImageName;
  /// <summary>
  /// The point in this type's image treated as its centre.
  /// </summary>
  public readonly ZenmevelPoint CenterPoint;
  /// <summary>
  /// Measured in the same units as CenterPoint; it stays 0 for None and Length.
  /// </summary>
  public readonly int Radius;

  /// <summary>
  /// Throws for any value without a case, so a new NodeImageType needs its own case before
  /// Initialize can complete.
  /// </summary>
  public NodeImageTypeData( NodeImageType Type ) {
    this.Type = Type;
    bool UseImages = true;
    switch ( this.Type ) {
      case NodeImageType.None:
      case NodeImageType.Length: //silly C#, here so that it considers everything handled default
        UseImages = false;
        break;
      
      
      // Variants 1 to 3 of each planet kind share centre and radius. Only ImageName differs, and
      // it matches the enum name.
      case NodeImageType.DenseTurbulent1:
        ImageName = "DenseTurbulent1";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 85;
        break;
      case NodeImageType.DenseTurbulent2:
        ImageName = "DenseTurbulent2";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 85;
        break;
      case NodeImageType.DenseTurbulent3:
        ImageName = "DenseTurbulent3";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 85;
        break;
      case NodeImageType.EquatorialRing1:
        ImageName = "EquatorialRing1";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 58;
        break;
      case NodeImageType.EquatorialRing2:
        ImageName = "EquatorialRing2";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 58;
        break;
      case NodeImageType.EquatorialRing3:
        ImageName = "EquatorialRing3";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 58;
        break;
      case NodeImageType.GaussGasGiant1:
        ImageName = "GaussGasGiant1";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 95;
        break;
      case NodeImageType.GaussGasGiant2:
        ImageName = "GaussGasGiant2";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 95;
        break;
      case NodeImageType.GaussGasGiant3:
        ImageName = "GaussGasGiant3";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 95;
        break;
      // Desert, molten, ice, iron, industrial and terrestrial kinds use smaller centres and radii
      // than the gas giants, for example 64 and 50 here against 128 and 95.
      case NodeImageType.HeliosalDesert1:
        ImageName = "HeliosalDesert1";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 50;
        break;
      case NodeImageType.HeliosalDesert2:
        ImageName = "HeliosalDesert2";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 50;
        break;
      case NodeImageType.HeliosalDesert3:
        ImageName = "HeliosalDesert3";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 50;
        break;
      case NodeImageType.HypertonicGasGiant1:
        ImageName = "HypertonicGasGiant1";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 90;
        break;
      case NodeImageType.HypertonicGasGiant2:
        ImageName = "HypertonicGasGiant2";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 90;
        break;
      case NodeImageType.HypertonicGasGiant3:
        ImageName = "HypertonicGasGiant3";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 90;
        break;
      case NodeImageType.IceDwarf1:
        ImageName = "IceDwarf1";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.IceDwarf2:
        ImageName = "IceDwarf2";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.IceDwarf3:
        ImageName = "IceDwarf3";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.IronSilicate1:
        ImageName = "IronSilicate1";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.IronSilicate2:
        ImageName = "IronSilicate2";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.IronSilicate3:
        ImageName = "IronSilicate3";
        CenterPoint = ZenmevelPoint.Create( 48, 48 );
        Radius = 37;
        break;
      case NodeImageType.Molten1:
        ImageName = "Molten1";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 44;
        break;
      case NodeImageType.Molten2:
        ImageName = "Molten2";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 44;
        break;
      case NodeImageType.Molten3:
        ImageName = "Molten3";
        CenterPoint = ZenmevelPoint.Create( 64, 64 );
        Radius = 44;
        break;
      case NodeImageType.OverIndustrialized1:
        ImageName = "OverIndustrialized1";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 60;
        break;
      case NodeImageType.OverIndustrialized2:
        ImageName = "OverIndustrialized2";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 60;
        break;
      case NodeImageType.OverIndustrialized3:
        ImageName = "OverIndustrialized3";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 60;
        break;
      case NodeImageType.Terrestrial1:
        ImageName = "Terrestrial1";
        CenterPoint = ZenmevelPoint.Create( 90, 90 );
        Radius = 73;
        break;
      case NodeImageType.Terrestrial2:
        ImageName = "Terrestrial2";
        CenterPoint = ZenmevelPoint.Create( 90, 90 );
        Radius = 73;
        break;
      case NodeImageType.Terrestrial3:
        ImageName = "Terrestrial3";
        CenterPoint = ZenmevelPoint.Create( 90, 90 );
        Radius = 73;
        break;
      case NodeImageType.TransitionDesert1:
        ImageName = "TransitionDesert1";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 62;
        break;
      case NodeImageType.TransitionDesert2:
        ImageName = "TransitionDesert2";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 62;
        break;
      case NodeImageType.TransitionDesert3:
        ImageName = "TransitionDesert3";
        CenterPoint = ZenmevelPoint.Create( 73, 73 );
        Radius = 62;
        break;
      // Non-planet entries have no ImageName. MetaMapNodeTypeData points the outposts and black
      // market here through NonPlanetNodeImageType.
      case NodeImageType.BlackMarket:
        ImageName = "";
        CenterPoint = ZenmevelPoint.Create( 128, 128 );
        Radius = 49;
        break;
      case NodeImageType.ManufacturingOutpost:
        ImageName = "";
        // Outpost centres use different x and y values, unlike every planet entry, where both
        // coordinates match.
        CenterPoint = ZenmevelPoint.Create( 36, 33 );
        Radius = 28;
        break;
      case NodeImageType.MilitaryOutpost:
        ImageName = "";
        CenterPoint = ZenmevelPoint.Create( 49, 52 );
        Radius = 41;
        break;
      case NodeImageType.ScienceOutpost:
        ImageName = "";
        CenterPoint = ZenmevelPoint.Create( 31, 33 );
        Radius = 28;
        break;

 

      default:
        // Reached only by values with no case above.
        throw new Exception("NodeImageTypeData.ctor: no switch case defined for '" + Type.ToString() + "'!");
    }//switch

    if ( UseImages ) {
    }
  }//ctor

  /// <summary>
  /// Runs once. The flag is set before the loop, so a throwing constructor leaves later slots null
  /// and a second call does not retry.
  /// </summary>
  public static void Initialize() {
    if ( HasInitialized ) return;
    HasInitialized = true;

    // Covers None up to but not including Length, relying on consecutive enum values.
    for ( NodeImageType Type = NodeImageType.None;
      Type < NodeImageType.Length;
      Type++ ) {

      Lookup[(int)Type] = new NodeImageTypeData( Type );
    }
  }//Initialize

  /// <summary>
  /// The static initializer runs before Initialize first touches the array, even though it is
  /// declared after the method. The field is not readonly, so other code may replace the array.
  /// </summary>
  public static NodeImageTypeData[] Lookup = new NodeImageTypeData[(int)NodeImageType.Length];
  private static bool HasInitialized = false;

  public void PreloadAllImages() {
  }
}//NodeImageTypeData
