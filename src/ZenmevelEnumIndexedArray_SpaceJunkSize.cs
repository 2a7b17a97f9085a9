/// <summary>
/// Wraps a T array sized by the SpaceJunkSize value given and indexes it by that enum cast to int;
/// slots start null for reference types.
/// </summary>
public class ZenmevelEnumIndexedArray_SpaceJunkSize<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_SpaceJunkSize(SpaceJunkSize Length)
	{
		internalArray = new T[(int) Length];
	}
	public T this[SpaceJunkSize key]
	{
		get { return internalArray[(int) key]; }
		set { internalArray[(int) key] = value; }
	}
}
