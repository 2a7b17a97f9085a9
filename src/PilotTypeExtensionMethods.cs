/*
 * Maps a PilotType to its entry in PilotTypeData.Lookup. Also supplies an array indexed by that
 * enum, sized by the given length.
 */
using System;
public static class PilotTypeExtensionMethods
{
	public static PilotTypeData GetData( this PilotType Type )
	{
		return PilotTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_PilotType<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_PilotType( PilotType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public T this[ PilotType key ]
	{
		get
		{
			return this.internalArray[(int)key];
		}
		set
		{
			this.internalArray[(int)key] = value;
		}
	}
}
