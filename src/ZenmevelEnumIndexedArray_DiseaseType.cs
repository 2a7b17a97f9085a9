/// <summary>
/// Indexed arrays for DiseaseType
/// </summary>
public class ZenmevelEnumIndexedArray_DiseaseType<T>
{
    /// <summary>
    /// One slot per enum value, indexed by the value's integer cast.
    /// </summary>
    private readonly T[] internalArray = null;

    /// <summary>
    /// The enum value passed in is used as the element count, so every key used later must cast to
    /// a number below it.
    /// </summary>
    public ZenmevelEnumIndexedArray_DiseaseType(DiseaseType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[DiseaseType key]
    {
        get
        {
            // A key outside the array's range throws IndexOutOfRangeException.
            return this.internalArray[(int)key];
        }
        set
        {
            this.internalArray[(int)key] = value;
        }
    }
}
//end of file
