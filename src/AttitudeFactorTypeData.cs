public static class AttitudeFactorTypeExtensionMethods
{
    public static AttitudeFactorTypeData GetData( this AttitudeFactorType Type )
    {
        return AttitudeFactorTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// Array indexed by AttitudeFactorType, sized by the Length argument. An out-of-range key throws.
/// </summary>
public class ZenmevelEnumIndexedArray_AttitudeFactorType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_AttitudeFactorType(AttitudeFactorType Length)
    {
        internalArray = new T[(int)Length];
    }
    public T this[AttitudeFactorType key]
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
