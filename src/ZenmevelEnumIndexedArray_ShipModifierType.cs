/// <summary>
/// Looks up ShipModifierType data by the enum's integer value, and provides an array indexed
/// directly by ShipModifierType.
/// </summary>
public static class ShipModifierTypeExtensionMethods {
    public static ShipModifierTypeData GetData(this ShipModifierType Type) {
        return ShipModifierTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_ShipModifierType<T> {
    private readonly T[] internalArray = null;
    /// <summary>
    /// The enum value passed in sets the array length. Keys must lie below it.
    /// </summary>
    public ZenmevelEnumIndexedArray_ShipModifierType(ShipModifierType Length) { internalArray = new T[(int)Length]; }
    public T this[ShipModifierType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
