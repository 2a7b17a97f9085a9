/*
 * Stores the localized name of each ProfessionType in a static array indexed by the enum value,
 * and GetData reads from it. Initialize builds the entries once. Each constructor throws for a
 * value that has no case in its switch, so a new enum member needs a case here before Initialize
 * can complete. The enum-indexed array generic here also reports its slot count.
 */
using System;

public static class ProfessionTypeExtensionMethods
{
    /// <summary>
    /// Returns null for any value that Initialize skipped, and throws for values at or past Length.
    /// </summary>
    public static ProfessionTypeData GetData( this ProfessionType Type )
    {
        return ProfessionTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_ProfessionType<T>
{
    private readonly MetaMapNode debug_Parent;
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_ProfessionType(ProfessionType Length, MetaMapNode debug_Parent)
    {
        internalArray = new T[(int)Length];
        this.debug_Parent = debug_Parent;
    }
    /// <summary>
    /// The slot count fixed at construction, equal to the int value of the member that was passed
    /// in.
    /// </summary>
    public int Length
    {
        get
        {
            return internalArray.Length;
        }
    }
    public T this[ProfessionType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}
public class ProfessionTypeData
{
    public readonly ProfessionType Type;
    public readonly string Name = "";
    public ProfessionTypeData( ProfessionType Type )
    {
        this.Type = Type;
        // The switch only checks that the type is known. Every listed case, None and Length
        // included, goes on to load a name.
        switch (this.Type)
        {
            case ProfessionType.None:
            case ProfessionType.Length:
                break;

            case ProfessionType.Children1:
            case ProfessionType.GroundSoldiers:
            case ProfessionType.Civilians:
            case ProfessionType.Children2:
            case ProfessionType.Children3:
            case ProfessionType.Children4:
            case ProfessionType.Children5:
            case ProfessionType.Children6:
            case ProfessionType.Children7:
            case ProfessionType.Children8:
            case ProfessionType.Children9:
                break;

            // Any value not listed above stops construction. Because Initialize constructs every
            // value in its range, a missing case makes Initialize throw.
            default:
                throw new Exception("ProfessionTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }
        // The key is ProfessionType_Name_ followed by the member name, for example
        // ProfessionType_Name_Civilians.
        Name = Language.Current.GetValue( "ProfessionType_Name_" + Type );
    }
    public static void Initialize()
    {
        if (HasInitialized == true)
            return;

        HasInitialized = true;
        // Starts at Children1 rather than None, so slots for values before Children1 stay null and
        // GetData returns null for them. The < test excludes Length.
        for ( ProfessionType type = ProfessionType.Children1; type < ProfessionType.Length; type = ( ProfessionType )( (int)type + 1 ) )
        {
            ProfessionTypeData newData = new ProfessionTypeData( type );
            Lookup[ ( int ) type ] = newData;
        }
    }
    public static ProfessionTypeData[] Lookup = new ProfessionTypeData[ ( int ) ProfessionType.Length ];
    private static bool HasInitialized = false;
    public void PreloadAllImages()
    {
    }
}
