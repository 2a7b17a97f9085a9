/// <summary>
/// Maps each RaceType value to its data record and to a typed array slot by casting the enum to an
/// int index.
/// </summary>
public static class RaceTypeExtensionMethods {
public static RaceTypeData GetData( this RaceType Type ) {
return RaceTypeData.Lookup[(int)Type];
}
}
public partial class World {
}
public class ZenmevelEnumIndexedArray_RaceType<T> {
private readonly T[] internalArray = null;
public ZenmevelEnumIndexedArray_RaceType( RaceType Length ) {
// The RaceType argument's int value sets the array size, so any key whose int value is at or above
// it throws IndexOutOfRangeException.
internalArray = new T[(int)Length];
}
public T this[RaceType key] {
get {
return internalArray[(int)key];
}
set {
internalArray[(int)key] = value;
}
}
}
