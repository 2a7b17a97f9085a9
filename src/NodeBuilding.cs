/// <summary>
/// This file stores all the information about NodeBuildings, which are merely placeholder objects to store what types
/// of things are happening at a given Node. For example, planets can block the player, spawn enemy units, have gravity wells,
/// and otherwise interfere with flight; and this is also where the shops are.
/// </summary>
public static class NodeBuildingTypeExtensionMethods
{
    public static NodeBuildingTypeData GetData( this NodeBuildingType Type )
    {
        // Indexes the lookup by enum value, so Lookup must hold an entry for every
        // NodeBuildingType in enum order.
        return NodeBuildingTypeData.Lookup[(int)Type];
    }
}



/// <summary>
/// Fixed-size array indexed by NodeBuildingType; keys at or beyond the constructed length throw
/// IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_NodeBuildingType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_NodeBuildingType( NodeBuildingType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[NodeBuildingType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
