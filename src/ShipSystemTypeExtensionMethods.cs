public static class ShipSystemTypeExtensionMethods
{
    /// <summary>
    /// Valid only after ShipSystemTypeData.Initialize has run; before that every slot is null.
    /// </summary>
    public static ShipSystemTypeData GetData( this ShipSystemType Type )
    {
        return ShipSystemTypeData.Lookup[(int)Type];
    }
}

/// <summary>
/// Array indexed directly by ShipSystemType; the constructor's argument is the element count,
/// normally ShipSystemType.Length.
/// </summary>
public class ZenmevelEnumIndexedArray_ShipSystemType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_ShipSystemType( ShipSystemType Length )
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[ShipSystemType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}
