/*
 * Builds per-bar display data: a localized name and description, a tint color and three trend
 * icons. Initialize creates one entry for every value from None to PublicOrder in the static
 * Lookup, which GetData indexes by enum value, so entries are null until it runs. The enum-indexed
 * array wraps a plain array and reports its slot count through Length.
 */
using UnityEngine;

public static class RCIBarTypeExtensionMethods
{
  public static RCIBarTypeData GetData( this RCIBarType Type )
  {
    return RCIBarTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_RCIBarType<T>
{
  private readonly T[] internalArray = null;
  public ZenmevelEnumIndexedArray_RCIBarType( RCIBarType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ RCIBarType key ]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
  /// <summary>
  /// Equals the size given to the constructor, e.g. 5 for RCIBarType.Length.
  /// </summary>
  public int Length { get { return internalArray.Length; } }
}


public class RCIBarTypeData
{
  public static RCIBarTypeData[] Lookup = new RCIBarTypeData[5];

  public readonly RCIBarType Type;
  public readonly string Name = "";
  public readonly string Description = "";
  public readonly GameImage IconStable;
  public readonly GameImage IconRising;
  public readonly GameImage IconFalling;
  public readonly Color Color = ColorMath.White;

  public RCIBarTypeData( RCIBarType Type )
  {
    this.Type = Type;
    bool doRCIDefault = true;
    // Icon file stem, set per bar rather than taken from the enum name, so it must match the file
    // names under Misc/RCI.
    string diskName = "";
    switch ( this.Type )
    {
      case RCIBarType.None:
      case RCIBarType.Length:
        // None and Length keep white color, empty text and null icons.
        doRCIDefault = false;
        break;
      case RCIBarType.Economic:
        this.Color = ColorMath.FromRGB( 128, 216, 244 );
        diskName = "Economic";
        break;
      case RCIBarType.Medical:
        this.Color = ColorMath.FromRGB( 240, 245, 91 );
        diskName = "Medical";
        break;
      case RCIBarType.Environmental:
        this.Color = ColorMath.FromRGB( 126, 193, 37 );
        diskName = "Enviroment";
        break;
      case RCIBarType.PublicOrder:
        this.Color = ColorMath.FromRGB( 170, 102, 233 );
        diskName = "PublicOrder";
        break;
      default: throw new System.Exception( "RCIBarTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }
    if ( doRCIDefault )
    {
      this.Name = Language.Current.GetValue( "RCIBarType_Name_" + this.Type );
      this.Description = Language.Current.GetValue( "RCIBarType_Description_" + this.Type );
      // Each bar loads three images: the stem alone for stable, and the stem with _Rising or
      // _Falling added.
      this.IconStable = Game.Instance.LoadImage( "Misc/RCI/" + diskName, 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
      this.IconRising = Game.Instance.LoadImage( "Misc/RCI/" + diskName + "_Rising", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
      this.IconFalling = Game.Instance.LoadImage( "Misc/RCI/" + diskName + "_Falling", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
    }
  }
  private static bool HasInitialized = false;
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    HasInitialized = true;
    for ( RCIBarType type = RCIBarType.None; type < RCIBarType.Length; type++ )
      Lookup[(int)type] = new RCIBarTypeData( type );
  }

  public void PreloadAllImages()
  {
  }
}
