/*
 * Resolves a BribeType to its BribeTypeData through the static Lookup, and offers a fixed-size
 * array indexed directly by BribeType values.
 */
using System;
using UnityEngine;


public static class BribeTypeExtensionMethods
{
    public static BribeTypeData GetData( this BribeType Type )
    {
        // Returns null until BribeTypeData.Initialize has filled Lookup.
        return BribeTypeData.Lookup[( int ) Type];
    }
}

public class ZenmevelEnumIndexedArray_BribeType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_BribeType(BribeType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[BribeType key]
    {
        get
        {
            return this.internalArray[(int)key];
        }
        set
        {
            this.internalArray[(int)key] = value;
        }
    }
}
