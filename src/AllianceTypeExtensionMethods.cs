/*
 * Gives AllianceType values direct access to their settings records and provides a generic array
 * indexed by AllianceType.
 */
using System;
using UnityEngine;

public static class AllianceTypeExtensionMethods
{
    public static AllianceTypeData GetData( this AllianceType Type )
    {
        // A plain array read that returns null before AllianceTypeData.Initialize runs.
        return AllianceTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_AllianceType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_AllianceType(AllianceType Length)
    {
        internalArray = new T[(int)Length];
    }

    public T this[AllianceType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
