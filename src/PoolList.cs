/// <summary>
/// A fixed-size circular FIFO queue of object references. AddItem writes at indexToPutNextItem and
/// GetAndRemoveItem reads at indexOfFirstValidItem; each index wraps from maximumValidIndex back to
/// 0. One slot always stays empty, so equal indices mean empty and at most maximumSize - 1 items
/// are held. AddItem silently drops the item when the queue is full, and GetAndRemoveItem returns
/// null when it is empty. The two "AtBeginningOfMethodCall" fields and GetAndRemoveItem_result are
/// instance fields, so every call on the same pool writes to them.
/// </summary>
public class PoolList<ItemType> where ItemType : class{
    private ItemType[] internalArray;
    private int maximumValidIndex;
    private int indexOfFirstValidItem;
    private int indexToPutNextItem;
    
    private int AddItem_firstValidItemIndexAtBeginningOfMethodCall;
    
    private int GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall;
    private ItemType GetAndRemoveItem_result;

    public PoolList( int maximumSize )
    {
        // Because one slot stays empty, a size of 2 holds a single item.
        if( maximumSize < 2 )
            maximumSize = 2;

        internalArray = new ItemType[maximumSize];
        maximumValidIndex = maximumSize - 1;
        indexOfFirstValidItem = 0;
        indexToPutNextItem = 0;
    }

    public void AddItem( ItemType item )
    {
        AddItem_firstValidItemIndexAtBeginningOfMethodCall = indexOfFirstValidItem;

        // Full means advancing the write index would land on the first valid item. For example,
        // with size 4, first = 0 and put = 3, three items are held and the new one is discarded.
        if(  indexToPutNextItem == AddItem_firstValidItemIndexAtBeginningOfMethodCall - 1
                || ( indexToPutNextItem == maximumValidIndex && AddItem_firstValidItemIndexAtBeginningOfMethodCall == 0 ) )
        {
            //we are full, just exit
        }
        else
        {
            internalArray[indexToPutNextItem] = item;

            if( indexToPutNextItem == maximumValidIndex )
                indexToPutNextItem = 0;
            else
                indexToPutNextItem++;
        }
    }

    public ItemType GetAndRemoveItem()
    {
        GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall = indexToPutNextItem;

        //if equal, we have no next item
        if( GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall == indexOfFirstValidItem )
        {
            return null;
        }
        else
        {
            GetAndRemoveItem_result = internalArray[indexOfFirstValidItem];

            // The read index wraps in the same way as the write index in AddItem, so the two
            // indices chase each other around the array.
            if( indexOfFirstValidItem == maximumValidIndex )
                indexOfFirstValidItem = 0;
            else
                indexOfFirstValidItem++;

            return GetAndRemoveItem_result;
        }
    }

    public int Debug_PoolItemCount {
        get {
                // In the wrapped case with size 5 (max 4), first = 3 and put = 1, the count is 4 +
                // 1 - 3 + 1 = 3, for the items at 3, 4 and 0.
                if( indexOfFirstValidItem == indexToPutNextItem )
                    return 0;
                else if( indexOfFirstValidItem < indexToPutNextItem )//the simpler situation, no overlap
                    return indexToPutNextItem - indexOfFirstValidItem;
                else //complicated overlapping situation
                    return maximumValidIndex + 1 - indexOfFirstValidItem + indexToPutNextItem;
        }
    }
}
