/*
 * Maps each InfluenceFactorType to its InfluenceFactorTypeData entry and offers an array indexed
 * directly by the enum, both by casting the enum value to int.
 */
using System;
using System.Linq;

public static class InfluenceFactorTypeExtensionMethods
{
    public static InfluenceFactorTypeData GetData(this InfluenceFactorType Type)
    {
        return InfluenceFactorTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_InfluenceFactorType<T>
{
    #region Variables
    readonly T[] internalArray = null;
    #endregion
    #region Constructor
    public ZenmevelEnumIndexedArray_InfluenceFactorType(InfluenceFactorType Length)
    {
        // Sized by the value passed, normally Length, so keys from 0 up to, not including, it are
        // valid.
        internalArray = new T[(int)Length];
    }
    #endregion   
    #region Indexer
    public T this[InfluenceFactorType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
    #endregion
}
