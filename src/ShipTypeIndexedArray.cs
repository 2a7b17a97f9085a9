/*
 * GetData looks up a ShipType's data by its integer value. Two generic wrappers hold arrays sized
 * by an enum value and are indexed by casting enum keys to int.
 */
using System;

/// <summary>
/// Containing various enumerated-indexed collections of ship classes and their helper classes.
/// </summary>
public static class ShipTypeExtensionMethods
{
	public static ShipTypeData GetData( this ShipType Type )
	{
		return ShipTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_ShipType<T>
{
	private readonly T[] internalArray = null;

	/// <summary>
	/// The array length is the integer value of the enum passed in; any key whose value is at or
	/// above it throws IndexOutOfRangeException.
	/// </summary>
	public ZenmevelEnumIndexedArray_ShipType( ShipType Length )
	{
		this.internalArray = new T[(int)Length];
	}

	public int Length
	{
		get { return this.internalArray.Length; }
	}

	/// <summary>
	/// Paired with Length, this lets callers loop over the slots by plain int.
	/// </summary>
	public T GetByIndex( int i )
	{
		return this.internalArray[i];
	}

	public T this[ShipType key]
	{
		get { return this.internalArray[(int)key]; }
		set { this.internalArray[(int)key] = value; }
	}
}
public class ZenmevelEnumIndexedArray_ShipScale<T>
{
	private readonly T[] internalArray = null;

	public ZenmevelEnumIndexedArray_ShipScale( ShipScale Length )
	{
		this.internalArray = new T[(int)Length];
	}

	public T this[ShipScale key]
	{
		get { return this.internalArray[(int)key]; }
		set { this.internalArray[(int)key] = value; }
	}
}
