/*
 * Provides one shared data object per ConstellationNodeType, stored in a static lookup array
 * indexed by the enum's int value and reached through the GetData extension method.
 * ConstellationNodeTypeData.Initialize must run before GetData or ConstellationNode.Create, or the
 * lookup returns an empty slot. A ConstellationNode pairs that type data with an offset, a
 * rotation and an optional ship type for the template to place.
 */
using System;
using System.Linq;
using System.Xml.Serialization;


public static class ConstellationNodeTypeExtensionMethods
{
    public static ConstellationNodeTypeData GetData( this ConstellationNodeType Type )
    {
        // Indexes by the enum's int value, so the entry exists only after Initialize has filled
        // the array.
        return ConstellationNodeTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// Wraps an array sized by the passed Length value, so any key from None up to one below Length
/// maps to a slot.
/// </summary>
public class ZenmevelEnumIndexedArray_ConstellationNodeType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_ConstellationNodeType( ConstellationNodeType Length )
    {
        this.internalArray = new T[ (int)Length ];
    }
    public T this[ConstellationNodeType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}
public class ConstellationNodeTypeData
{
    public readonly ConstellationNodeType Type;

    /// <summary>
    /// Sized by Length, so it holds exactly one slot for each value below Length.
    /// </summary>
    public static readonly ConstellationNodeTypeData[] Lookup = new ConstellationNodeTypeData[(int)ConstellationNodeType.Length];

    private static bool HasInitialized = false;

    public ConstellationNodeTypeData( ConstellationNodeType Type )
    {
        this.Type = Type;

        // None and Length are bounding values rather than real node types, so they skip the common
        // setup.
        bool doCommonInit = true;

        switch ( this.Type )
        {
            case ConstellationNodeType.None:
            case ConstellationNodeType.Length:
                doCommonInit = false;
                break;
            default:
                break;
        }

        if ( doCommonInit )
        {
        }
    }

    /// <summary>
    /// Guarded by a static flag, so repeated calls do nothing after the first. The loop fills every
    /// slot from None up to one below Length.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( ConstellationNodeType type = ConstellationNodeType.None ; type < ConstellationNodeType.Length; type++ )
        {
            ConstellationNodeTypeData data = Lookup[(int)type] = new ConstellationNodeTypeData( type );
        }
    }
}
public class ConstellationNode
{
    public ConstellationNodeTypeData TypeData;
    public ZenmevelPoint Offset;
    public float RotationAngleDegrees;
    public ShipType RelatedShipType;

    private ConstellationNode( ConstellationNodeType Type )
    {
        // Looks up the shared type data at construction, so ConstellationNodeTypeData.Initialize
        // must already have run.
        this.TypeData = Type.GetData();
    }
    public static ConstellationNode Create( ConstellationNodeType Type )
    {
        ConstellationNode toReturn = new ConstellationNode( Type );

        return toReturn;
    }
}
