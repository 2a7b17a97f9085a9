/*
 * Gives ExplanationType a GetData lookup into ExplanationTypeData.Lookup, which holds null until
 * Initialize runs, and an array wrapper indexed by ExplanationType cast to int.
 */
using System;

public static class ExplanationTypeExtensionMethods
{
  public static ExplanationTypeData GetData( this ExplanationType Type )
  {
    return ExplanationTypeData.Lookup[(int)Type];
  }
}

public class ZenmevelEnumIndexedArray_ExplanationType<T>
{
  private readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_ExplanationType( ExplanationType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ExplanationType key]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
