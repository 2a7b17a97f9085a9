/*
 * Resolves a StockpileItemType to its shared data object through the static lookup table, and
 * wraps an array indexed by the enum's integer value.
 */
using System;
using UnityEngine;

public static class StockpileItemTypeExtensionMethods
{   
    public static StockpileItemTypeData GetData( this StockpileItemType Type )
    {
        // Gives null for any entry of the lookup that was never filled.
        return StockpileItemTypeData.Lookup[(int)Type];
    }
}


/// <summary>
/// Indexed by StockpileItemType.
/// </summary>
public class ZenmevelEnumIndexedArray_StockpileItemType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_StockpileItemType( StockpileItemType Length )
    {
        // A key whose integer value is at or past Length throws IndexOutOfRangeException.
        internalArray = new T[(int)Length];
    }
	
    /// <summary>
    /// Indexed by StockpileItemType.
    /// </summary>
    public T this[StockpileItemType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    } // endthis

}
