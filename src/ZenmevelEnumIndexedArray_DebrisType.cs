/// <summary>
/// Wraps a T array sized by the enum value given and indexes it by DebrisType cast to int; a key at
/// or past that size throws.
/// </summary>
public class ZenmevelEnumIndexedArray_DebrisType<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_DebrisType(DebrisType Length)
	{
		internalArray = new T[(int) Length];
	}
	public T this[DebrisType key]
	{
		get { return internalArray[(int) key]; }
		set { internalArray[(int) key] = value; }
	}
}
