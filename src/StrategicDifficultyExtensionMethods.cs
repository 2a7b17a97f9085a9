/*
 * Adds helpers keyed by StrategicDifficultyType: an extension that fetches a level's data entry,
 * and a fixed-size array indexed by the enum. Both convert the enum to its int value as the array
 * index, so they depend on the enum's numeric values, not on its names.
 */
#region using

using System;
using System.Linq;

#endregion

public static class StrategicDifficultyExtensionMethods
{
    public static StrategicDifficultyTypeData GetData( this StrategicDifficultyType Type )
    {
        // Indexes the static lookup by the enum's numeric value, so Lookup must be ordered by
        // those numbers; for example Hardest (2) reads entry 2.
        return StrategicDifficultyTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_StrategicDifficultyType< T >
{
    private readonly T[]                               internalArray = null;
    /// <summary>
    /// Length is passed as the size, normally StrategicDifficultyType.Length, giving one slot per
    /// level.
    /// </summary>
    public ZenmevelEnumIndexedArray_StrategicDifficultyType( StrategicDifficultyType Length )
    {
        this.internalArray
            = new T[(int)Length];
    }
    /// <summary>
    /// Out-of-range keys, including Length itself, throw as any array index would.
    /// </summary>
    public T this[StrategicDifficultyType key]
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
