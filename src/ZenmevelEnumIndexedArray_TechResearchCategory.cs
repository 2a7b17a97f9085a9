/// <summary>
/// Stores one T per TechResearchCategory value in an array, using the enum's integer value as the
/// index.
/// </summary>
public class ZenmevelEnumIndexedArray_TechResearchCategory<T> {
    private readonly T[] internalArray = null;
    /// <summary>
    /// The array size is the integer value of Length, so any key that is negative or not below that
    /// value throws IndexOutOfRangeException.
    /// </summary>
    public ZenmevelEnumIndexedArray_TechResearchCategory(TechResearchCategory Length) {
        internalArray = new T[(int)Length];
    }
    public T this[TechResearchCategory key] {
        get {
            return internalArray[(int)key];
        }
        set {
            internalArray[(int)key] = value;
        }
    }
}
