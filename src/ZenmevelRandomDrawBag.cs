using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

using System.Net.Sockets;

#region ZenmevelRandomDrawBag<>
/// <summary>
/// A bag of items from which we can draw at random. They are still included in the bag when picked - if you don't want replacement after multiple draws,
/// call RemoveItem after each draw. This can also be used for querying things without ranodmness, like "how many items of a given type are in this bag", etc.
/// Note that having multiple items in the bag that are .Equals() of one another is allowed, but these merge during itemadd so that they are treated as
/// one item during drawing, with the aggregate weighting being maintained.
/// </summary>
public class ZenmevelRandomDrawBag<T>
{
   /// <summary>
   /// Each pair holds an item and its weight. Equal items share one entry, and totalCount is meant
   /// to match the sum of all weights.
   /// </summary>
   readonly List<RefPair<T, int>> internalList = new List<RefPair<T, int>>();
   int totalCount = 0;
   public ZenmevelRandomDrawBag()
   {
   }

   public static ZenmevelRandomDrawBag<T> Create()
   {
      ZenmevelRandomDrawBag<T> toReturn = new ZenmevelRandomDrawBag<T>();
      return toReturn;
   }
   #region AddItem
   public void AddItem(T Item, int Count)
   {
      // Counts of zero or less are ignored, so no weight can be zero or negative after an add.
      if ( Count <= 0 )
         return;
      int index = GetIndexOfItem( Item );
      if ( index >= 0 )
         internalList[index].RightItem += Count;
      else
         internalList.Add( RefPair<T,int>.Create( Item, Count ) );
      totalCount += Count;
   }
   #endregion
   #region InternalList stuff
   public int InternalListSize
   {
      get
      {
         return internalList.Count;
      }
   }
   public T GetInternalListItemAtIndex( int Index )
   {
      return internalList[Index].LeftItem;
   }
   public RefPair<T, int> GetInternalListItemPairAtIndex( int Index )
   {
      return internalList[Index];
   }
   #endregion
   #region AddItems (several of a single type)
   public void AddItems( int Count, params T[] Items )
   {
      for ( int i = 0; i < Items.Length; i++ )
         AddItem( Items[i], Count );
   }
   #endregion
   #region CopyFrom
   /// <summary>
   /// Does not call postconstruct
   /// </summary>
   public void CopyFrom( ZenmevelRandomDrawBag<T> OtherBag )
   {
      // Clear runs first so the copy replaces the current contents. New pairs are created so the
      // two bags don't share any weight.
      Clear();
      for ( int i = 0; i < OtherBag.internalList.Count; i++ )
         internalList.Add( RefPair<T, int>.Create( OtherBag.internalList[i].LeftItem, OtherBag.internalList[i].RightItem ) );
      this.totalCount = OtherBag.totalCount;
   }
   #endregion
   #region PickRandomItemAndReplace
   public T PickRandomItemAndReplace( MersenneTwister RandomToUse )
   {
      if ( internalList.Count == 0 )
         return default( T );
      // The roll runs from 1 to totalCount inclusive, so each value lands on exactly one item. With
      // weights 2 and 3 (total 5), the values 1 and 2 pick the first item and 3 to 5 pick the
      // second.
      int whichItem = RandomToUse.NextWithInclusiveUpperBound( 1, totalCount );

      RefPair<T, int> pair;
      for (int i = 0; i < internalList.Count; i++)
      {
         pair = internalList[i];
         whichItem -= pair.RightItem;
         if ( whichItem <= 0 )
            return pair.LeftItem;
      }
      ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelRandomDrawBag.PickRandomItemAndReplace did not pick an item, returning default value", Verbosity.Silent );
      return default( T );
   }
   #endregion
   #region PickRandomItemAndDoNotReplace
   public T PickRandomItemAndDoNotReplace( MersenneTwister RandomToUse )
   {
      if ( internalList.Count == 0 )
         return default( T );
      int whichItem = RandomToUse.NextWithInclusiveUpperBound( 1, totalCount );

      T toReturn;
      RefPair<T, int> pair;
      for ( int i = 0; i < internalList.Count; i++ )
      {
         pair = internalList[i];
         whichItem -= pair.RightItem;
         if ( whichItem <= 0 )
         {
            toReturn = pair.LeftItem;
            // Drawing lowers that item's weight by one, and an item is removed once its weight
            // reaches zero, so the total keeps matching the sum of the weights.
            pair.RightItem--;
            totalCount--;
            if ( pair.RightItem <= 0 )
               internalList.RemoveAt( i );
            return toReturn;
         }
      }
      ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelRandomDrawBag.PickRandomItemAndDoNotReplace did not pick an item, returning default value", Verbosity.Silent );
      return default( T );
   }
   #endregion
   #region Clear
   public void Clear()
   {
      internalList.Clear();
      totalCount = 0;
   }
   #endregion
   #region GetHasItems
   public bool GetHasItems()
   {
      return totalCount > 0;
   }
   #endregion
   #region GetIndexOfItem
   public int GetIndexOfItem( T Item )
   {
      for ( int i = 0; i < internalList.Count; i++ )
      {
         // This calls Equals on the stored item, so a null stored item would throw.
         if ( internalList[i].LeftItem.Equals( Item ) )
            return i;
      }
      return -1;
   }
   #endregion
   #region GetItemByIndex
   public T GetItemByIndex( int Index )
   {
      if ( Index < 0 || Index >= internalList.Count )
         return default(T);
      return internalList[Index].LeftItem;
   }
   #endregion
   #region GetHasItem
   public bool GetHasItem( T Item )
   {
      for ( int i = 0; i < internalList.Count; i++ )
      {
         if ( internalList[i].LeftItem.Equals( Item ) )
            return true;
      }
      return false;
   }

   #endregion
   #region GetTotalCountOfItemInListHasItem
   public int GetTotalCountOfItemInListHasItem( T Item )
   {
      int retVal = 0;
      RefPair<T, int> pair;
      for ( int i = 0; i < internalList.Count; i++ )
      {
         pair = internalList[i];
         if ( pair.LeftItem.Equals( Item ) )
            retVal += pair.RightItem;
      }
      return retVal;
   }
   #endregion
   #region GetPortionOfTotalThatMatchesItem
   public float GetPortionOfTotalThatMatchesItem( T Item )
   {
      int retUp = 0;
      int retDown = 0;
      RefPair<T, int> pair;
      for ( int i = 0; i < internalList.Count; i++ )
      {
         pair = internalList[i];
         retDown += pair.RightItem;
         if ( pair.LeftItem.Equals( Item ) )
            retUp += pair.RightItem;
      }
      // If the bag is empty the divisor is 0, which gives NaN.
      return (float)retUp / (float)retDown;
   }

   #endregion
   #region RemoveAnyItemsMatching
   public void RemoveAnyItemsMatching( T Item )
   {
      for ( int i = 0; i < internalList.Count; i++ )
      {
         if (internalList[i].LeftItem.Equals( Item ) )
         {
            totalCount -= internalList[i].RightItem;
            internalList.RemoveAt( i );
            // The index is stepped back after RemoveAt so that the entry that moved into this slot
            // still gets checked.
            i--;
         }
      }
   }
   #endregion
}
#endregion
