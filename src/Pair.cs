/*
 * Bundles two values of any types into one object. Pair is a struct, so assigning it copies both
 * fields. RefPair is a class passed by reference, so a change made through one holder is seen by
 * every other holder of the same RefPair.
 */
using System.IO;
using UnityEngine;

#region Namespaces

#endregion

public struct Pair<LeftType, RightType>
{
    #region fields
    public LeftType LeftItem;
    public RightType RightItem;
    #endregion

    #region create
    public static Pair<LeftType, RightType> Create(LeftType LeftTypeItem, RightType RightTypeItem)
    {
        // Both fields are assigned before the return, so the uninitialized local struct counts as
        // definitely assigned.
        Pair<LeftType, RightType> toReturn;
        toReturn.LeftItem = LeftTypeItem;
        toReturn.RightItem = RightTypeItem;
        return toReturn;
    }
    #endregion
}

public class RefPair<LeftType, RightType>      
{
    #region fields
    public LeftType LeftItem;
    public RightType RightItem;
    #endregion

    #region constructor
    public RefPair( LeftType LeftItem, RightType RightItem ) {
        this.LeftItem = LeftItem;
        this.RightItem = RightItem;
    }
    #endregion

    #region create
    public static RefPair<LeftType, RightType> Create( LeftType LeftItem, RightType RightItem ) {
        RefPair<LeftType, RightType> toReturn = new RefPair<LeftType, RightType>( LeftItem, RightItem );
        return toReturn;
    }
    #endregion

    #region clone
    /// <summary>
    /// Builds a new RefPair from the current field values; reference-type items end up shared
    /// between the copy and the original.
    /// </summary>
    public RefPair<LeftType, RightType> Clone()
    {
        return RefPair<LeftType, RightType>.Create( LeftItem, RightItem );
    }
    #endregion
}
