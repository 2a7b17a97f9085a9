/*
 * Looks up a scenario's ScenarioTypeData by enum value in its static Lookup, and wraps a plain
 * array so it can be indexed by ScenarioType without casting.
 */
using UnityEngine;

public static class ScenarioTypeExtensionMethods
{
  public static ScenarioTypeData GetData( this ScenarioType Type )
  {
    return ScenarioTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_ScenarioType<T>
{
  private readonly T[] internalArray = null;
  public ZenmevelEnumIndexedArray_ScenarioType( ScenarioType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ ScenarioType key ]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
