/*
 * Keeps one data object per scenario condition type in a static array indexed by the enum's
 * integer value, reached through the GetData extension. Initialize must run before GetData returns
 * anything but null. It fills every index from the first real type up to Length minus one, leaving
 * None at index 0 null, and a flag makes later calls do nothing. The generic indexed array maps a
 * condition type to a slot in an array sized by the value passed in.
 */
using System;
using System.Linq;
using UnityEngine;

#region Namespaces

#endregion

public static class ScenarioConditionTypeExtensionMethods {
    public static ScenarioConditionTypeData GetData(this ScenarioConditionType Type) {
        // The cast to int works because the enum values run from 0 upward without gaps; Length or
        // any larger value is out of range.
        return ScenarioConditionTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_ScenarioConditionType<T>
{
    private readonly T[] internalArray = null;

    /// <summary>
    /// Passing ScenarioConditionType.Length gives one slot per enum value before Length.
    /// </summary>
    public ZenmevelEnumIndexedArray_ScenarioConditionType(ScenarioConditionType Length)
    {
        internalArray = new T[(int)Length];

    }

    public T this[ScenarioConditionType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

public class ScenarioConditionTypeData
{
    #region fields
    public readonly ScenarioConditionType Type;
    #endregion
    #region constructor
    public ScenarioConditionTypeData( ScenarioConditionType Type ) {
        this.Type = Type;
        switch ( this.Type ) {
            case ScenarioConditionType.None: break;
            case ScenarioConditionType.Length: break;
            default:
                break;
        }
    }
    #endregion
    #region static
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;

        for ( ScenarioConditionType type = ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral; type < ScenarioConditionType.Length; type++ )
            Lookup[(int)type] = new ScenarioConditionTypeData( type );
    }
    /// <summary>
    /// Sized by Length so every real type has a slot; the static field initializer runs before
    /// Initialize can fill it.
    /// </summary>
    public static ScenarioConditionTypeData[] Lookup = new ScenarioConditionTypeData[(int)ScenarioConditionType.Length];
    private static bool HasInitialized = false;
    #endregion
}
