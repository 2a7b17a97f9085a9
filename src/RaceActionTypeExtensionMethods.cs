/*
 * Gives each RaceActionType a GetData lookup into RaceActionTypeData.Lookup through an integer
 * cast, and provides a fixed-size array indexed directly by RaceActionType whose constructor takes
 * the element count as an enum value.
 */
using System;
using System.Linq;

public static class RaceActionTypeExtensionMethods
{
    public static RaceActionTypeData GetData( this RaceActionType Type)
    {
        return RaceActionTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_RaceActionType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_RaceActionType(RaceActionType Length)
    {
        this.internalArray = new T[(int)Length];
    }
    public T this[RaceActionType key]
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
