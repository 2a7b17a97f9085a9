/// <summary>
/// Lets TechType values act as indices: GetData reads a type's data from TechTypeData.Lookup at its
/// integer value, and the generic array holds one T per value below the given length.
/// </summary>
public static class TechTypeExtensionMethods
{
    public static TechTypeData GetData(this TechType Type)
    {
        return TechTypeData.Lookup[(int)Type];
    }
} //TechTypeExtensionMethods

public class ZenmevelEnumIndexedArray_TechType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_TechType(TechType Length)
    {
        this.internalArray = new T[(int)Length];
    }
    public T this[TechType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
} //ZenmevelEnumIndexedArray
