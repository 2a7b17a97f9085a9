/// <summary>
/// Enum values serve as array indexes: GetData reads a lookup table at the ContractType's integer
/// value, and two generic wrappers keep arrays sized by an enum value and indexed by that enum cast
/// to int.
/// </summary>
public static class ContractTypeExtensionMethods
{
    public static ContractTypeData GetData(this ContractType Type)
    {
        return ContractTypeData.Lookup[(int)Type];
    }
}

//For better Inspector Visibility
public class ZenmevelEnumIndexedArray_ContractType<T>
{
    private readonly T[] internalArray = null;
    /// <summary>
    /// Length sets the array size, so any key whose int value is at least Length throws
    /// IndexOutOfRangeException.
    /// </summary>
    public ZenmevelEnumIndexedArray_ContractType(ContractType Length) { internalArray = new T[(int)Length]; }
    public T this[ContractType key] { get { return internalArray[(int)key]; } set { internalArray[(int)key] = value; } }
}

//For better Inspector Visibility
public class ZenmevelEnumIndexedArray_ContractDivision<T>
{
    private readonly T[] internalArray = null;
    /// <summary>
    /// As above, a key whose int value is at least Length throws IndexOutOfRangeException.
    /// </summary>
    public ZenmevelEnumIndexedArray_ContractDivision(ContractDivision Length) { internalArray = new T[(int)Length]; }
    public T this[ContractDivision key] { get { return internalArray[(int)key]; } set { internalArray[(int)key] = value; } }
}
