/*
 * Holds a localized name for each political issue, built once by Initialize into the static Lookup
 * and read back through GetData by enum value. The constructor gives None and Length an empty name
 * and throws for any value it does not list. The generic wrapper indexes a plain array by
 * PoliticalIssueType.
 */
using UnityEngine;

public static class PoliticalIssueTypeExtensionMethods
{
  public static PoliticalIssueTypeData GetData( this PoliticalIssueType Type )
  {
    return PoliticalIssueTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_PoliticalIssueType<T>
{
  private readonly T[] internalArray = null;
  public ZenmevelEnumIndexedArray_PoliticalIssueType( PoliticalIssueType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ PoliticalIssueType key ]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}


public class PoliticalIssueTypeData
{
  /// <summary>
  /// Ten slots, None through ProHealthcare; GetData returns null for every issue until Initialize
  /// runs.
  /// </summary>
  public static PoliticalIssueTypeData[] Lookup = new PoliticalIssueTypeData[10];

  public readonly PoliticalIssueType Type;
  public readonly string Name = "";

  public PoliticalIssueTypeData( PoliticalIssueType Type )
  {
    this.Type = Type;
    bool doRCIDefault = true;
    switch ( this.Type )
    {
      case PoliticalIssueType.None:
      case PoliticalIssueType.Length:
        doRCIDefault = false;
        break;
      case PoliticalIssueType.ProWar: break;
      case PoliticalIssueType.ProTechnologySpread: break;
      case PoliticalIssueType.ProTrade: break;
      case PoliticalIssueType.ProFederation: break;
      case PoliticalIssueType.ProInfrastructure: break;
      case PoliticalIssueType.AntiTax: break;
      case PoliticalIssueType.AntiCrime: break;
      case PoliticalIssueType.ProEnvironment: break;
      case PoliticalIssueType.ProHealthcare: break;
      default: throw new System.Exception( "PoliticalIssueTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }
    if ( doRCIDefault )
    {
      // The key is the prefix plus the enum name, e.g. PoliticalIssueType_Name_ProWar.
      this.Name = Language.Current.GetValue( "PoliticalIssueType_Name_" + this.Type );
    }
  }
  private static bool HasInitialized = false;
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    // The flag is set first, so repeat calls do nothing.
    HasInitialized = true;
    for ( PoliticalIssueType type = PoliticalIssueType.None; type < PoliticalIssueType.Length; type++ )
      Lookup[(int)type] = new PoliticalIssueTypeData( type );
  }

  public void PreloadAllImages()
  {
  }
}
