/*
 * Builds one record per ShipPriorityType, marking which priorities are available for attack duty,
 * and stores them in Lookup on the first Initialize call.
 */
using System;

public class ShipPriorityTypeData
{
  public readonly ShipPriorityType Type;
  public readonly bool AvailableForAttackDuty = false;

  public ShipPriorityTypeData( ShipPriorityType Type )
  {
    this.Type = Type;

    bool Work = true;
    // Only PeacefulPatrolling, Picket and Raiding set AvailableForAttackDuty, and every other
    // listed value keeps false. A value missing from this switch throws, so a new ShipPriorityType
    // needs a case here or Initialize fails.
    switch ( this.Type )
    {
      case ShipPriorityType.None:
      case ShipPriorityType.Length:
        Work = false;
        break;
      case ShipPriorityType.DefendPlanet: break;
      case ShipPriorityType.DefendAlliedPlanet: break;
      case ShipPriorityType.DefendOutpost: break;
      case ShipPriorityType.PeacefulPatrolling: AvailableForAttackDuty = true; break;
      case ShipPriorityType.Picket: AvailableForAttackDuty = true; break;
      case ShipPriorityType.Raiding: AvailableForAttackDuty = true; break;
      case ShipPriorityType.Suppressing: break;
      default: throw new Exception( "ShipPriorityTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
    }

    if ( !Work )
      return;
  }

  public static ShipPriorityTypeData[] Lookup = new ShipPriorityTypeData[(int)ShipPriorityType.Length];
  private static bool HasInitialized = false;
  /// <summary>
  /// Later calls return at once, and the loop covers None up to, but not including, Length.
  /// </summary>
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    HasInitialized = true;

    for ( ShipPriorityType type = ShipPriorityType.None; type < ShipPriorityType.Length; type++ )
    {
      ShipPriorityTypeData data = new ShipPriorityTypeData( type );
      Lookup[(int)type] = data;
    }
  }
  public void PreloadAllImages()
  {
  }
} //endofclass
