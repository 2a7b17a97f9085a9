/// <summary>
/// Wraps a T array sized by the SideScenarioFlag value given and indexes it by that enum cast to
/// int; a key past the size throws.
/// </summary>
public class ZenmevelEnumIndexedArray_SideScenarioFlag<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_SideScenarioFlag(SideScenarioFlag Length)
	{
		internalArray = new T[(int) Length];
	}
	public T this[SideScenarioFlag key]
	{
		get { return internalArray[(int) key]; }
		set { internalArray[(int) key] = value; }
	}
}
