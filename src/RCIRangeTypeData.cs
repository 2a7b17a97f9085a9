/*
 * Maps a number to one of nineteen bands, each with a localized name, an inclusive minimum and
 * maximum, and an effectiveness multiplier. Initialize fills the static Lookup by enum value, and
 * GetRangeFor then scans it from worst to best, so Initialize must run first: before that GetData
 * returns null and the scan throws a NullReferenceException. The enum-indexed wrapper lets other
 * code keep per-band values without casting.
 */
using UnityEngine;

public static class RCIRangeTypeExtensionMethods
{
  public static RCIRangeTypeData GetData( this RCIRangeType Type )
  {
    return RCIRangeTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_RCIRangeType<T>
{
  private readonly T[] internalArray = null;
  public ZenmevelEnumIndexedArray_RCIRangeType( RCIRangeType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ RCIRangeType key ]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}


public class RCIRangeTypeData
{
  /// <summary>
  /// Twenty slots, None through Good10.
  /// </summary>
  public static RCIRangeTypeData[] Lookup = new RCIRangeTypeData[20];

  public readonly RCIRangeType Type;
  public readonly string Name = "";
  public readonly int MinimumValue;
  public readonly int MaximumValue;
  /// <summary>
  /// Below 1 for Bad bands and above 1 for Good bands, moving further from 1 the further the band
  /// lies from zero; Bad1 at 0.99 and Good1 at 1.01 put even the smallest values on one side or the
  /// other.
  /// </summary>
  public readonly float EffectivenessMultiplier = 1f;

  public RCIRangeTypeData( RCIRangeType Type )
  {
    this.Type = Type;
    bool doRCIDefault = true;
    switch ( this.Type )
    {
      case RCIRangeType.None:
      case RCIRangeType.Length:
        doRCIDefault = false;
        break;
      // Neighbouring bands share their end points, e.g. Bad1 ends at 0 where Good1 starts;
      // GetRangeFor settles such shared points on the lower band.
      case RCIRangeType.Bad9:             this.MinimumValue = -10000000; this.MaximumValue = -2000; this.EffectivenessMultiplier = 0.2f; break;
      case RCIRangeType.Bad8:             this.MinimumValue = -2000; this.MaximumValue = -800; this.EffectivenessMultiplier = 0.3f; break;
      case RCIRangeType.Bad7:             this.MinimumValue = -800; this.MaximumValue = -500; this.EffectivenessMultiplier = 0.4f; break;
      case RCIRangeType.Bad6:             this.MinimumValue = -500; this.MaximumValue = -200; this.EffectivenessMultiplier = 0.5f; break;
      case RCIRangeType.Bad5:             this.MinimumValue = -200; this.MaximumValue = -100; this.EffectivenessMultiplier = 0.6f; break;
      case RCIRangeType.Bad4:             this.MinimumValue = -100; this.MaximumValue = -75; this.EffectivenessMultiplier = 0.7f; break;
      case RCIRangeType.Bad3:             this.MinimumValue = -75; this.MaximumValue = -50; this.EffectivenessMultiplier = 0.8f; break;
      case RCIRangeType.Bad2:             this.MinimumValue = -50; this.MaximumValue = -25; this.EffectivenessMultiplier = 0.9f; break;
      case RCIRangeType.Bad1:             this.MinimumValue = -25; this.MaximumValue = 0; this.EffectivenessMultiplier = 0.99f; break;
      case RCIRangeType.Good1:            this.MinimumValue = 0; this.MaximumValue = 25; this.EffectivenessMultiplier = 1.01f; break;
      case RCIRangeType.Good2:            this.MinimumValue = 25; this.MaximumValue = 50; this.EffectivenessMultiplier = 1.1f; break;
      case RCIRangeType.Good3:            this.MinimumValue = 50; this.MaximumValue = 75; this.EffectivenessMultiplier = 1.15f; break;
      case RCIRangeType.Good4:            this.MinimumValue = 75; this.MaximumValue = 100; this.EffectivenessMultiplier = 1.2f; break;
      case RCIRangeType.Good5:            this.MinimumValue = 100; this.MaximumValue = 250; this.EffectivenessMultiplier = 1.25f; break;
      case RCIRangeType.Good6:            this.MinimumValue = 250; this.MaximumValue = 500; this.EffectivenessMultiplier = 1.3f; break;
      case RCIRangeType.Good7:            this.MinimumValue = 500; this.MaximumValue = 1000; this.EffectivenessMultiplier = 1.35f; break;
      case RCIRangeType.Good8:            this.MinimumValue = 1000; this.MaximumValue = 5000; this.EffectivenessMultiplier = 1.4f; break;
      case RCIRangeType.Good9:            this.MinimumValue = 5000; this.MaximumValue = 99999; this.EffectivenessMultiplier = 1.5f; break;
      case RCIRangeType.Good10:           this.MinimumValue = 10000; this.MaximumValue = 10000000; this.EffectivenessMultiplier = 1.75f; break;
      default: throw new System.Exception( "RCIRangeTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }
    if ( doRCIDefault )
    {
      // Keyed by prefix plus enum name, e.g. RCIRangeType_Good3; None and Length stay empty.
      this.Name = Language.Current.GetValue( "RCIRangeType_" + this.Type );
    }
  }
  private static bool HasInitialized = false;
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    HasInitialized = true;
    for ( RCIRangeType type = RCIRangeType.None; type < RCIRangeType.Length; type++ )
      Lookup[(int)type] = new RCIRangeTypeData( type );
  }

  public static RCIRangeType GetRangeFor( float Value )
  {
    // Starting at Bad9 skips None; the first band whose inclusive range holds Value wins. Value 0
    // matches Bad1 (-25 to 0) before Good1 is checked, 0.5 lands in Good1, and -2000 lands in
    // Bad9.
    for ( RCIRangeType type = RCIRangeType.Bad9; type < RCIRangeType.Length; type++ )
    {
      // The int bounds are compared as floats, so fractional values fall cleanly between them.
      if ( type.GetData().MinimumValue > Value )
        continue;
      if ( type.GetData().MaximumValue < Value )
        continue;
      return type;
    }
    // Reached only for values below -10,000,000 or above 10,000,000, which then count as Good1.
    return RCIRangeType.Good1;
  }
}
