/*
 * Maps a NavyPriorityType to its entry in NavyPriorityTypeData.Lookup. Also supplies an array
 * indexed by that enum, sized by the value passed as its length.
 */
using System;
public static class NavyPriorityTypeExtensionMethods
{
	public static NavyPriorityTypeData GetData( this NavyPriorityType Type )
	{
		return NavyPriorityTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_NavyPriorityType<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_NavyPriorityType( NavyPriorityType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public T this[ NavyPriorityType key ]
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
