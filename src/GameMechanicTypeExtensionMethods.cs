/*
 * Maps a GameMechanicType to its entry in GameMechanicTypeData.Lookup. Also supplies an array
 * indexed by that enum, sized by the value passed as its length.
 */
using System;
public static class GameMechanicTypeExtensionMethods
{
	public static GameMechanicTypeData GetData( this GameMechanicType Type )
	{
		return GameMechanicTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_GameMechanicType<T>
{
	private readonly T[] internalArray = null;
	public ZenmevelEnumIndexedArray_GameMechanicType( GameMechanicType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public T this[ GameMechanicType key ]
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
