/*
 * Reads each CombatLocationType's data from CombatLocationTypeData.Lookup by enum value, and
 * offers a generic array indexed directly by CombatLocationType.
 */
using System;


public static class CombatLocationTypeExtensionMethods
{
    public static CombatLocationTypeData GetData( this CombatLocationType Type )
    {
        return CombatLocationTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_CombatLocationType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_CombatLocationType( CombatLocationType Length )
    {
        // The array holds Length slots, so keys 0 to Length minus one work; a larger key throws
        // IndexOutOfRangeException.
        internalArray = new T[(int)Length];
    }

    public T this[CombatLocationType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}
