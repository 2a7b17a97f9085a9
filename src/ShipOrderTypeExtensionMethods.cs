/*
 * Maps a FlockOrderType to its entry in FlockOrderTypeData.Lookup. Also supplies an array indexed
 * by FlockOrderType, sized by the value passed as its length.
 */
using System;
public static class ShipOrderTypeExtensionMethods
{
	public static FlockOrderTypeData GetData( this FlockOrderType Type )
	{
		return FlockOrderTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_ShipOrderType<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_ShipOrderType( FlockOrderType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public T this[ FlockOrderType key ]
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
