/*===================================================
== AUTO-GENERATED FILE.  DO *NOT* MODIFY IT!
== 
== (Modifying it will just mean your changes disappear next time the game is built.)
==================================================*/
public static class BleatTypeExtensionMethods {

/// <summary>
/// Indexes by the enum's int value, so BleatTypeData.Initialize must have run first or this returns
/// null.
/// </summary>
public static BleatTypeData GetData( this BleatType Type ) {
	return BleatTypeData.Lookup[ (int)Type ];
}
}

public class ZenmevelEnumIndexedArray_BleatType<T>{
	private readonly T[] internalArray = null;
	/// <summary>
	/// The array is sized by the Length enum member, so every real key is in range and Length
	/// itself is not.
	/// </summary>
	public ZenmevelEnumIndexedArray_BleatType( BleatType Length ) {
		internalArray = new T[(int)Length];
	}

	public T this[BleatType key] {
		get {
			return internalArray[(int) key];
		}
		set {
			internalArray[(int)key] = value;
		}
	}


}
