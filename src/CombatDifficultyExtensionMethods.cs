using UnityEngine;





public static class CombatDifficultyExtensionMethods {
    /// <summary>
    /// The Lookup table must be ordered by the enum's integer value. A value outside its range
    /// throws an index exception.
    /// </summary>
    public static CombatDifficultyTypeData GetData(this CombatDifficultyType Type) {
        return CombatDifficultyTypeData.Lookup[(int)Type];
    }
}

///<summary>
/// An array with an extra overload to take a CombatDifficultyType
/// as the index.
///</summary>
public class ZenmevelEnumIndexedArray_CombatDifficultyType<T> {
    private readonly T[] internalArray = null;

    /// <summary>
    /// The enum value passed in is cast to int and used as the array length. A value used as a key
    /// must cast below it, or the indexer throws IndexOutOfRangeException.
    /// </summary>
    public ZenmevelEnumIndexedArray_CombatDifficultyType(CombatDifficultyType Length) {
        this.internalArray = new T[(int)Length];
        
    }

    public T this[CombatDifficultyType key] {
        get {
            return this.internalArray[(int)key];
        }
        set {
            this.internalArray[(int)key] = value;
        }
    }
}
