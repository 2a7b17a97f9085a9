/*
 * A scrollable grid of toggle buttons, one per item, whose selection lives in selectionStates, a
 * list kept parallel to items by index. RenderNonGUI lays the items out in wrapping rows, draws
 * the visible ones with a fade near the edges, and stores each item's screen rectangle and the
 * control's bounds. OnInput and HandleMouseWheel hit-test against those stored rectangles, so
 * input acts on the layout from the last render. A click toggles an item, clearing the others
 * first when AllowMultiSelect is false, and queues the click delegate through ZenmevelGUIManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZenmevelButtonToggleSet<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// Items in display order; index i here matches index i in selectionStates and in
    /// itemLastRects.
    /// </summary>
    private List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Created on first use by MemorizeSelectionStates; it holds only the items that were selected,
    /// keyed by equality.
    /// </summary>
    private Dictionary<ItemType, bool> rememberedSelectionStates;
    public ZenmevelScrollbarVertical Scrollbar;
    /// <summary>
    /// Screen rectangles from the last RenderNonGUI, one per rendered item. The list only grows;
    /// entries beyond items.Count are left over but never read, because every loop stops at
    /// items.Count.
    /// </summary>
    private List<Rect> itemLastRects = new List<Rect>();
    private List<bool> selectionStates = new List<bool>();
    /// <summary>
    /// Width and height of every cell; it stays 0 by 0 until SetSizePerItem is called.
    /// </summary>
    private ZenmevelSize sizePerItem = ZenmevelSize.Create( 0, 0 );

    public bool AllowMultiSelect = true;

    public bool IsPrimaryTextCenteredHorizontally = false;
    public bool IsSecondaryTextCenteredHorizontally = false;
    public bool IsPrimaryTextCenteredVertically = true;
    public bool IsSecondaryTextCenteredVertically = true;

    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate = null;

    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;

    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

    /// <summary>
    /// Time.time of the last click that landed on an item, used for the 0.3-second double-click
    /// test.
    /// </summary>
    private float lastClicked;
    /// <summary>
    /// Control bounds from the last render; OnInput and HandleMouseWheel ignore the mouse when it
    /// is outside these bounds.
    /// </summary>
    private Rect lastAdjustedScreenBounds;

	/// <summary>
	/// Blank space in pixels above the first row, which is also added to the measured content
	/// height.
	/// </summary>
	public int TopOffsetY = 12;
	/// <summary>
	/// Content height measured by the previous render, used to set the scrollbar's range.
	/// </summary>
	public float LastMaxInnerY = 0f;

	public ZenmevelButtonToggleSet()
    {
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }

	/// <summary>
	/// Replaces all items and starts each one deselected; a null argument leaves the set empty.
	/// Earlier selections are lost, so a caller who wants to keep them calls
	/// MemorizeSelectionStates before this and RecallSelectionStates after it.
	/// </summary>
	public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        this.selectionStates.Clear();
        if ( Items != null )
        {
            this.items.AddRange( Items );
            while ( this.selectionStates.Count < this.items.Count )
                this.selectionStates.Add( false );
        }
    }

    /// <summary>
    /// Memorize previous selection states
    /// </summary>
    public void MemorizeSelectionStates()
    {
        // Reuses one dictionary and empties it, so each call replaces the previous snapshot.
        if ( this.rememberedSelectionStates == null )
            this.rememberedSelectionStates = new Dictionary<ItemType, bool>();
        else
            this.rememberedSelectionStates.Clear();

        for ( int i = 0; i < this.selectionStates.Count; i++ )
            if ( this.selectionStates[ i ] )
                this.rememberedSelectionStates[ this.items[ i ] ] = true;
    }

    /// <summary>
    /// Restore selection states
    /// </summary>
    public void RecallSelectionStates()
    {
        if ( this.rememberedSelectionStates == null )
            return;

        // This only sets flags to true: items not in the snapshot keep their current state.
        // Matching uses key equality, so new item objects that compare equal to old ones are
        // selected again.
        for ( int i = 0; i < this.items.Count; i++ )
            if ( this.rememberedSelectionStates.ContainsKey( this.items[ i ] ) )
                this.selectionStates[ i ] = true;
    }

    public void AddSelectedItem( ItemType NewSelectedItem )
    {
        // In single-select mode, the new selection replaces any earlier one.
        if ( !this.AllowMultiSelect )
            this.ClearSelection();
        // Null matches null, and other items match by Equals; every equal item is selected, so
        // duplicates are all selected together.
        for ( int i = 0; i < this.items.Count; i++ )
            if ( ( this.items[ i ] == null && NewSelectedItem == null )
                || ( this.items[ i ] != null && NewSelectedItem != null && this.items[ i ].Equals( NewSelectedItem ) ) )
                this.selectionStates[ i ] = true;
    }

	public void AddItems( IEnumerable<ItemType> NewItem )
    {
        foreach ( ItemType Item in NewItem )
            this.AddItem( Item );
    }

    public void AddSelectedItems( IEnumerable<ItemType> NewSelectedItem )
    {
        foreach ( ItemType Selected in NewSelectedItem )
            this.AddSelectedItem( Selected );
    }

    public void RemoveSelectedItem( ItemType NewSelectedItem )
    {
        // Deselects each item equal to the argument; an item not in the list changes nothing.
        for ( int i = 0; i < this.items.Count; i++ )
            if ( this.items[ i ].Equals( NewSelectedItem ) )
                this.selectionStates[ i ] = false;
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < this.items.Count; i++ )
            this.selectionStates[ i ] = false;
    }

    public void SetAllSelected()
    {
        for ( int i = 0; i < this.items.Count; i++ )
            this.selectionStates[ i ] = true;
    }
	
	public void RandomizeSelection()
    {
        // Each item gets an independent random flag regardless of AllowMultiSelect, so several
        // items may end up selected.
        for ( int i = 0; i < this.items.Count; i++ )
            this.selectionStates[ i ] = Configuration.PermanentRandom.NextBool();
    }

    public List<ItemType> GetItems()
    {
        // Returns the internal list itself. Adding or removing through it leaves selectionStates
        // out of step, so use AddItem, SetItems or ClearItems instead.
        return this.items;
    }

    public void ClearItems()
    {
        this.items.Clear();
        this.selectionStates.Clear();
    }

    public void AddItem( ItemType Item )
    {
        this.items.Add( Item );
        this.selectionStates.Add( false ); //select it off by default
    }

    public IEnumerable<ItemType> GetSelectedItems()
    {
        // This runs lazily: the states are read while the caller enumerates the result, not when
        // the method is called.
        for ( int i = 0; i < this.items.Count; i++ )
            if ( this.selectionStates[ i ] )
                yield return this.items[ i ];
        yield break;
    }

    /// <summary>
    /// Returns the first selected item, or null if there is nothing selected
    /// </summary>
    public ItemType GetFirstSelectedItemOrNull()
    {
        for ( int i = 0; i < this.items.Count; i++ )
            if ( this.selectionStates[ i ] )
                return this.items[ i ];
        // For value types this returns the type's default value, which cannot be told apart from a
        // selected item that holds that same value.
        return default( ItemType );
    }

    public int SelectedItemCount
    {
        get
        {
            // Recounts every time the property is read.
            int SelectedTotal = 0;
            for ( int i = 0; i < this.items.Count; i++ )
                if ( this.selectionStates[ i ] )
                    SelectedTotal++;
            return SelectedTotal;
        }
    }

    public int TotalItemCount
    {
        get
        {
            return this.items.Count;
        }
    }

    public void SetSizePerItem( ZenmevelSize SizePerItem )
    {
        this.sizePerItem = SizePerItem;
    }

    public override void OnPreShow()
    {
        this.Scrollbar.OnPreShow();
    }

	public override void OnInput( Vector3 MousePositionFromTopLeft )
    {
        // The scrollbar sees every input call first, wherever the mouse is.
        this.Scrollbar.OnInput( MousePositionFromTopLeft );

        if ( this.CanReceiveMouseInput
            && this.IsEnabled
            && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
            && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
            && this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
        {
            bool IsDoubleClick = false;
            // A click within 0.3 seconds of the last item click counts as a double click. Clicks
            // on empty space do not reset the timer, because lastClicked is updated only when an
            // item was hit.
            if ( Time.time - this.lastClicked < 0.3f )
                IsDoubleClick = true;
            bool clickedOnItem = false;
            for ( int i = 0; i < this.items.Count; i++ )
            {
                ItemType Item = this.items[ i ];
                // Items added since the last render have no rectangle yet, so they cannot be
                // clicked.
                if ( this.itemLastRects.Count <= i )
                    continue;

                Rect LastRect = this.itemLastRects[ i ];
                if ( LastRect.Contains( MousePositionFromTopLeft ) )
                {
                    clickedOnItem = true;
                    if ( this.itemClickedDelegate != null )
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<ItemType>( this.itemClickedDelegate, Item, IsDoubleClick, ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                    if ( this.IsEnabled && this.CanReceiveMouseInput )
                    {
                        // The state is read before ClearSelection. This way, in single-select
                        // mode, clicking the selected item turns it off: clicking the selected
                        // item 2 leaves nothing selected, while clicking item 4 when 2 is selected
                        // leaves only 4 selected.
                        bool IsCurrentlySelected = this.selectionStates[ i ];

                        if ( !this.AllowMultiSelect )
                            this.ClearSelection();

                        this.selectionStates[ i ] = !IsCurrentlySelected;
                    }
                }
            }
            if ( clickedOnItem )
                this.lastClicked = Time.time;
        }

        // Hover needs no button press: the delegate runs on each input call for every item whose
        // last rectangle contains the mouse.
        if ( this.itemMouseoverDelegate != null && this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
        {
            for ( int i = 0; i < this.items.Count; i++ )
            {
                ItemType Item = this.items[ i ];
                if ( this.itemLastRects.Count <= i )
                    continue;

                Rect LastRect = this.itemLastRects[ i ];
                if ( LastRect.Contains( MousePositionFromTopLeft ) )
                    this.itemMouseoverDelegate.Invoke( Item );
            }
        }
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        // Registers this control for input in the draw layer on each frame it is drawn.
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        Rect MyBounds = this.GetBounds( ParentBounds );

        this.lastAdjustedScreenBounds = MyBounds;

        // The scroll range comes from the content height measured on the previous frame, because
        // LastMaxInnerY is recomputed in the loop below.
        this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
        this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, this.lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );

        // Right edge used for wrapping, 26 pixels in from the control's width.
        float x = MyBounds.width - 26f;

        float curY = this.TopOffsetY;
        float curX = 0;
        int i = 0;
        bool IsSelected = false;

        Color SelectedColor = ColorMath.Yellow;

        this.LastMaxInnerY = 0f;

        // The visible band in screen units, used by the scrollbar's culling and fade tests.
        float VisibleTop = MyBounds.y + this.TopOffsetY;
        float VisibleBottom = MyBounds.yMax;
        // Caps the fade distance at 18 pixels even for tall cells.
        float HalfCellThreshold = 18f;

        ZenmevelGUIContent Content;
        Sprite9PartMeshDefinition DefaultStyle = null;
        foreach ( ItemType Item in this.items )
        {
            // Without a content delegate, each item is labelled with its ToString text.
            if ( this.itemToGUIContentDelegate == null )
                Content = ZenmevelGUIContent.GetNextFree( Item.ToString() );
            else
                Content = this.itemToGUIContentDelegate( Item );

            IsSelected = this.selectionStates[ i ];
            // A style supplied by the content takes priority; otherwise the highlighted or plain
            // button look follows the selection flag.
            if ( Content.Style != null )
                DefaultStyle = Content.Style;
            else if ( IsSelected )
                DefaultStyle = Game.defButtonHighlighted;
            else
                DefaultStyle = Game.defButton;
            // The cell rectangle starts with local y, so LastMaxInnerY measures content height
            // independent of the control's position and the scroll offset.
            Rect InnerBounds = new Rect( MyBounds.x + curX, curY, this.sizePerItem.Width, this.sizePerItem.Height );
            if ( this.LastMaxInnerY < InnerBounds.yMax )
                this.LastMaxInnerY = InnerBounds.yMax;
            // The rectangle is then moved into screen space and shifted up by the scroll offset;
            // this is the rectangle OnInput hit-tests.
            InnerBounds.y += MyBounds.y;
            InnerBounds.y -= this.Scrollbar.CurrentScrollingOffset;
            if ( this.itemLastRects.Count <= i )
                this.itemLastRects.Add( InnerBounds );
            else
                this.itemLastRects[ i ] = InnerBounds;

            float HalfHeight = InnerBounds.height / 2f;
            if ( HalfHeight > HalfCellThreshold )
                HalfHeight = HalfCellThreshold;
            // Cells outside the visible band are not drawn, but they are still laid out and
            // recorded, so both the hit rectangles and the content height stay complete.
            if ( this.Scrollbar.CalculateShouldDrawElementAtAll( InnerBounds.y, HalfHeight, VisibleTop, VisibleBottom ) )
            {
				Color GUITabColor = ColorMath.White;
                // Alpha from the scrollbar fades cells near the edges of the band.
                GUITabColor.a = this.Scrollbar.CalculateFadeColorAlpha( InnerBounds.y, HalfHeight, VisibleTop, VisibleBottom );
                if ( DefaultStyle != null )
                    R.Draw9PartSprite( DefaultStyle, Mathf.RoundToInt( InnerBounds.x ), Mathf.RoundToInt( InnerBounds.y ), Mathf.RoundToInt( InnerBounds.width ), Mathf.RoundToInt( InnerBounds.height ), true, DrawIn.ScreenUnits, DrawColor * GUITabColor, DrawLayer );

                if ( Content.BottomImage != null )
                {
                    // Centres the bottom image in the cell, then applies its offset.
                    float usedUpperLeftX = InnerBounds.x + ( InnerBounds.width - Content.BottomImage.SpriteWidth ) / 2f;
                    float usedUpperLeftY = InnerBounds.y + ( InnerBounds.height - Content.BottomImage.SpriteHeight ) / 2f;

                    if ( Content.BottomImageScale != 1 )
                        Game.Instance.renderer.DrawImageScaled( Content.BottomImage, Mathf.RoundToInt( usedUpperLeftX + Content.BottomImageOffset.X ), Mathf.RoundToInt( usedUpperLeftY + Content.BottomImageOffset.Y ), DrawColor * GUITabColor, ShaderType.Normal, 0, 0, Content.BottomImageScale, DrawFrom.UpperLeftScreen, DrawLayer );
                    else
                        Game.Instance.renderer.DrawImage( Content.BottomImage, Mathf.RoundToInt( usedUpperLeftX + Content.BottomImageOffset.X ), Mathf.RoundToInt( usedUpperLeftY + Content.BottomImageOffset.Y ), DrawColor * GUITabColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer );

                }

                Rect TransformedBounds;
                if ( Content.Text != null && Content.Text != "" )
                {
                    TransformedBounds = InnerBounds;
                    TransformedBounds.x += Content.TextOffset.X;
                    TransformedBounds.y += Content.TextOffset.Y;
                    // The text colour is the content colour multiplied by yellow when selected or
                    // by the menu colour when not, then by the draw colour and the fade.
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( TransformedBounds, Content.Text, Content.TextFont, Content.TextSize, this.IsPrimaryTextCenteredHorizontally, this.IsPrimaryTextCenteredVertically, Content.TextColor * ( IsSelected ? SelectedColor : ColorMath.MenuTextColor ) * DrawColor * GUITabColor, DrawLayer );
                }
                if ( Content.SecondaryText != null && Content.SecondaryText != "" )
                {
                    TransformedBounds = InnerBounds;
                    TransformedBounds.x += Content.SecondaryTextOffset.X;
                    TransformedBounds.y += Content.SecondaryTextOffset.Y;
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( TransformedBounds, Content.SecondaryText, Content.SecondaryTextFont, Content.SecondaryTextSize, this.IsSecondaryTextCenteredHorizontally, this.IsSecondaryTextCenteredVertically, Content.SecondaryTextColor * ( IsSelected ? SelectedColor : ColorMath.MenuTextColor ) * DrawColor * GUITabColor, DrawLayer );
                }
            }

            // Steps right one cell and wraps to a new row when the next cell would pass x. A width
            // of 300 gives x 274, so 100-wide cells fit two per row: cells sit at 0 and 100, and
            // since 200 + 100 > 274, the next one wraps.
            curX += this.sizePerItem.Width;
            if ( curX + this.sizePerItem.Width > x )
            {
                curX = 0;
                curY += this.sizePerItem.Height;
            }
            i++;
        }

        // Adds TopOffsetY as bottom padding: five 30-high cells, two per row, starting at y 12 end
        // at 102, giving a content height of 114.
        this.LastMaxInnerY += this.TopOffsetY;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        return; //old now
    }

    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate( ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate )
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public override bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent )
    {
        // Returns false, leaving the wheel event for other controls, when the mouse is outside the
        // last rendered bounds.
        if ( !this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
            return false;

        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );
        return true;
    }

    public void EnsureItemWithThisIndexIsWithinScrollArea( int ItemIndex )
    {
        if ( ItemIndex < 0 || this.items == null || ItemIndex >= this.items.Count )
            return;

        // Treats the list as one item per row. With 30-high items, index 10 and a 100-high
        // control, the start is 300 and the end is 230. An offset below 230 becomes 230, putting
        // the item at the bottom; an offset above 300 becomes 300, putting it at the top.
        int YCoordStart = this.sizePerItem.Height * ItemIndex;
        int YCoordEnd = YCoordStart - ( int ) this.childBounds.height + this.sizePerItem.Height;
        if ( this.Scrollbar.CurrentScrollingOffset < YCoordEnd )
            this.Scrollbar.CurrentScrollingOffset = YCoordEnd;
        if ( this.Scrollbar.CurrentScrollingOffset > YCoordStart )
            this.Scrollbar.CurrentScrollingOffset = YCoordStart;
    }

    public bool GetIsItemSelected( ItemType i )
    {
        // IndexOf finds the first equal item; an item that is not present reports false.
        int Index = this.items.IndexOf( i );
        if ( Index < 0 || Index >= this.selectionStates.Count )
            return false;

        return this.selectionStates[ Index ];
    }
} //end of ZenmevelButtonToggleSet
//end of file
