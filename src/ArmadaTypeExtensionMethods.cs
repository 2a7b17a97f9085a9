/*
 * Maps an ArmadaType to its entry in ArmadaTypeData.Lookup, which holds null until Initialize
 * runs, and wraps an array indexed by ArmadaType cast to int.
 */
using System;

public static class ArmadaTypeExtensionMethods
{
  public static ArmadaTypeData GetData( this ArmadaType Type )
  {
    return ArmadaTypeData.Lookup[(int)Type];
  }
}

public class ZenmevelEnumIndexedArray_ArmadaType<T>
{
  private readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_ArmadaType( ArmadaType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ArmadaType key]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
