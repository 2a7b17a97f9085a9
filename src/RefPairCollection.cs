/*
 * Keeps a list of left/right pairs without duplicates, comparing both items with Equals. Lookups
 * and inserts scan the whole list, so their cost grows linearly with its size.
 */
using System;
using System.Collections.Generic;


public class RefPairCollection<LeftType, RightType>
{
    private List<RefPair<LeftType, RightType>> internalCollection = new List<RefPair<LeftType, RightType>>();

    public bool HasPair( LeftType LeftItem, RightType RightItem )
    {
        int Count = internalCollection.Count;
        for ( int i = 0; i < Count; i++ )
        {
            RefPair<LeftType, RightType> RP = internalCollection[ i ];
            // Equals is called on the stored items, so a stored null item throws
            // NullReferenceException.
            if ( RP.LeftItem.Equals( LeftItem ) && RP.RightItem.Equals( RightItem ) )
                return true;
        }
        return false;
    }


    public void EnsureContains( LeftType LeftItem, RightType RightItem )
    {
        int Count = internalCollection.Count;
        for ( int i = 0; i < Count; i++ )
        {
            RefPair<LeftType, RightType> RP = internalCollection[ i ];
            if ( RP.LeftItem.Equals( LeftItem ) && RP.RightItem.Equals( RightItem ) )
                return;
        }
        internalCollection.Add( new RefPair<LeftType, RightType>( LeftItem, RightItem ) );
    }


    public List<RefPair<LeftType, RightType>> GetCollectionAsList()
    {
        // Returns the live internal list, not a copy, so a caller that adds to it bypasses the
        // duplicate check.
        return internalCollection;
    }
}
