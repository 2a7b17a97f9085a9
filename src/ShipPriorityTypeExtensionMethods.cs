/*
 * Adds helpers to ShipPriorityType: GetData reads ShipPriorityTypeData.Lookup, and GetUpTo lazily
 * yields a range of values. The wrapper class stores one T per enum value, indexed by its int.
 */
using System;

public static class ShipPriorityTypeExtensionMethods
{
  public static ShipPriorityTypeData GetData( this ShipPriorityType Type )
  {
    return ShipPriorityTypeData.Lookup[(int)Type];
  }
  /// <summary>
  /// Every value from Type up to, but not including, End, in enum order.
  /// </summary>
  public static System.Collections.Generic.IEnumerable<ShipPriorityType> GetUpTo( this ShipPriorityType Type, ShipPriorityType End )
  {
    // The loop steps the enum with ++, so the range follows the underlying integers. If End is not
    // greater than Type, nothing is yielded.
    for ( ShipPriorityType type = Type; type < End; type++ )
      yield return type;
  }
}

public class ZenmevelEnumIndexedArray_ShipPriorityType<T>
{
  private readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_ShipPriorityType( ShipPriorityType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ShipPriorityType key]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
