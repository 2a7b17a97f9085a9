using System;
using UnityEngine;

public static class NodeEventTypeExtensionMethods
{
    public static NodeEventTypeData GetData(this NodeEventType Type)
    {
        // The enum value is used directly as the index, so the Lookup order must match the enum
        // order.
        return NodeEventTypeData.Lookup[(int)Type];
    }
}


public class ZenmevelEnumIndexedArray_NodeEventType<T>
{
    readonly T[] internalArray = null;
    //the enums have to match exactly in length and order, or you'll get exceptions. Using this
    //class just avoid stupid mistakes like "int Evuck = 0, Human = 1;"
    public ZenmevelEnumIndexedArray_NodeEventType( NodeEventType Length )
    {
        // The enum value passed in is the array length, so it is normally the count entry after
        // the last real type.
        this.internalArray = new T[(int)Length];
    }
    public T this[NodeEventType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
