/*
 * Shows a set of selectable items as a grid of fixed-size buttons, and lets a keyboard confirm
 * press toggle an item's selection. Each item lives in a ZenmevelButtonToggle_KeyboardNavigable
 * sub-control that holds the item and its IsSelected flag, and the set's own methods fill, query
 * and change those flags. RenderNonGUI lays the buttons out left to right, wraps rows to the
 * control's width and records LastMaxInnerY as the content height. OnInput reacts to the
 * sub-control that the GUI manager last marked as receiving a keyboard confirm, and can ask the
 * clicked delegate before flipping its selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// But with the keyboard! :)
/// </summary>
public class ZenmevelButtonToggleSet_KeyboardNavigable<ItemType>: AbstractZenmevelControl
{
    private float lastClicked = 0;
    private Rect lastAdjustedScreenBounds;

    /// <summary>
    /// One sub-control per item, in display order. SetItems reuses entries by index, so the same
    /// objects are kept as long as enough exist.
    /// </summary>
    public readonly List<ZenmevelButtonToggle_KeyboardNavigable<ItemType>> SubControls = new List<ZenmevelButtonToggle_KeyboardNavigable<ItemType>>();

    /// <summary>
    /// Width and height of every button cell. It starts at zero, so the cells have no area until
    /// SetSizePerItem is called.
    /// </summary>
    private ZenmevelSize sizePerItem = ZenmevelSize.Create(0, 0);

    /// <summary>
    /// When false, AddSelectedItem clears all selections first; toggling in OnInput and
    /// SetAllSelected do not look at this flag.
    /// </summary>
    public bool AllowMultiSelect = true;

    /// <summary>
    /// Called from OnInput with the item and the state it would toggle to; its return value decides
    /// whether the toggle is applied.
    /// </summary>
    private ZenmevelButtonSetItemClickedReversible<ItemType> itemClickedDelegate = null;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
    /// <summary>
    /// Vertical gap in pixels above the first row. It is also added to LastMaxInnerY at the end of
    /// rendering.
    /// </summary>
    public int TopOffsetY = 12;

    public float LastMaxInnerY = 0;

    public ZenmevelButtonToggleSet_KeyboardNavigable()
    {
    }

    /// <summary>
    /// Resets every existing sub-control to the default item, which also clears its selection, then
    /// assigns the new items by index, adding sub-controls when the list is longer. If Items is
    /// null, the sub-controls stay in place, each holding the default item.
    /// </summary>
    public void SetItems(IEnumerable<ItemType> Items)
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            SubControls[i].SetItem(default(ItemType));

        if ( Items != null )
        {
            int index = 0;
            foreach ( ItemType Item in Items )
            {
                if ( index >= SubControls.Count )
                    SubControls.Add(new ZenmevelButtonToggle_KeyboardNavigable<ItemType>());

                ZenmevelButtonToggle_KeyboardNavigable<ItemType> subControl = SubControls[index];
                subControl.SetItem(Item);

                index++;
            }

            
            //Then delete any excess ones
            for ( int i = SubControls.Count - 1; i >= 0; i-- )
            {
                // index now equals the number of items, so every entry from index upward is
                // surplus. Walking down from the end removes them until the first kept one: 5
                // sub-controls and 3 items remove indices 4 and 3, and an empty sequence removes
                // all of them.
                if ( i >= index )
                {
                    SubControls.RemoveAt(i);//destroying it in this case
                    continue;//keep going down
                }
                else
                    break;//we are done
            }
        }
    }

    /// <summary>
    /// Selects every sub-control whose item matches: two nulls match, otherwise Equals decides.
    /// With AllowMultiSelect false the earlier selection is dropped first, even when no entry
    /// matches.
    /// </summary>
    public void AddSelectedItem(ItemType NewSelectedItem)
    {
        if ( !AllowMultiSelect )
            ClearSelection();

        for ( int i = 0; i < SubControls.Count; i++ )
            if ( SubControls[i].Item == null && NewSelectedItem == null ||
                 SubControls[i].Item != null && NewSelectedItem != null && SubControls[i].Item.Equals(NewSelectedItem) )
                SubControls[i].IsSelected = true;
    }
    /// <summary>
    /// A null sequence throws from the foreach. With AllowMultiSelect false each call clears the
    /// one before it, so only the last listed item stays selected.
    /// </summary>
    public void AddSelectedItems(IEnumerable<ItemType> NewSelectedItem)
    {
        foreach ( ItemType Item in NewSelectedItem )
            AddSelectedItem(Item);
    }
    /// <summary>
    /// Uses the same null-or-Equals match as AddSelectedItem and unselects every matching entry.
    /// </summary>
    public void RemoveSelectedItem(ItemType NewSelectedItem)
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            if ( SubControls[i].Item == null && NewSelectedItem == null ||
                 SubControls[i].Item != null && NewSelectedItem != null && SubControls[i].Item.Equals(NewSelectedItem) )
                SubControls[i].IsSelected = false;
    }
    public void ClearSelection()
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            SubControls[i].IsSelected = false;
    }
    public void SetAllSelected()
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            SubControls[i].IsSelected = true;
    }

    /// <summary>
    /// Resets each entry before dropping them all, so a sub-control still referenced elsewhere no
    /// longer holds its item.
    /// </summary>
    public void ClearItems()
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            SubControls[i].SetItem(default(ItemType));

        SubControls.Clear();
    }
    /// <summary>
    /// Appends one entry without checking for duplicates. The new entry starts unselected because
    /// SetItem clears the flag.
    /// </summary>
    public void AddItem( ItemType Item )
    {
        ZenmevelButtonToggle_KeyboardNavigable<ItemType> subControl = new ZenmevelButtonToggle_KeyboardNavigable<ItemType>();
        SubControls.Add(subControl);
        subControl.SetItem( Item );

    }
    /// <summary>
    /// Only the first matching entry's state is returned, even when duplicates exist; false when
    /// nothing matches.
    /// </summary>
    public bool GetIsItemSelected(ItemType Item)
    {
        for ( int i = 0; i < SubControls.Count; i++ )
            if ( SubControls[i].Item == null && Item == null ||
                 SubControls[i].Item != null && Item != null && SubControls[i].Item.Equals(Item) )
                return SubControls[i].IsSelected;

        return false;
    }
    /// <summary>
    /// Lazy iterator: the flags are read when the result is enumerated, not when the method is
    /// called.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < SubControls.Count; i++ )
        {
            if ( SubControls[i].IsSelected )
                yield return SubControls[i].Item;
        }
    }
    /// <summary>
    /// Returns default(ItemType) when nothing is selected. For a value type this cannot be told
    /// apart from a selected item equal to that default.
    /// </summary>
    public ItemType GetFirstSelectedItemOrNull()
    {
        for ( int i = 0; i < SubControls.Count; i++ )
        {
            if ( SubControls[i].IsSelected )
                return SubControls[i].Item;
        }
        return default(ItemType);
    }
    public int SelectedItemCount
    {
        get
        {
            int toReturn = 0;
            for ( int i = 0; i < SubControls.Count; i++ )
            {
                if ( SubControls[i].IsSelected )
                    toReturn++;
            }
            return toReturn;
        }
    }

    public int TotalItemCount
    {
        get
        {
            return SubControls.Count;
        }
    }


    public void SetSizePerItem(ZenmevelSize SizePerItem)
    {
        this.sizePerItem = SizePerItem;
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClickedReversible<ItemType> NewItemClickedDelegate)
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }
    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate)
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }


    public override void OnPreShow()
    {
    }
    /// <summary>
    /// Consumes a keyboard confirm press aimed at one of the sub-controls, matched by reference
    /// against the manager's field. Without a delegate the entry always toggles; with one, it
    /// toggles only if the delegate returns true for the item and its proposed new state.
    /// </summary>
    public override void OnInput( Vector3 MousePositionFromTopLeft )
    {
        ZenmevelButtonToggle_KeyboardNavigable<ItemType> subControl;
        for ( int i = 0; i < SubControls.Count; i++ )
        {
            subControl = SubControls[i];

            bool isValid = false;
            if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == subControl )
            {
                isValid = true;
                ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;//so we don't do other stuff in future frames
            }

            if ( isValid && itemClickedDelegate != null )
                isValid = itemClickedDelegate( subControl.Item, !subControl.IsSelected );

            if ( isValid )
            {
                subControl.IsSelected = !subControl.IsSelected;
            }
        }

    }

    /// <summary>
    /// Draws one cell per item, row by row: the button frame, a centered bottom image and up to two
    /// text lines. Cell positions are computed relative to the control and then shifted by
    /// safeBounds.
    /// </summary>
    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);


        Rect safeBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = safeBounds;

        float maxWidth = safeBounds.width;
        float curX = 0;
        float curY = TopOffsetY;
        bool thisIsSelected = false;
        Color highlightColor = ColorMath.Yellow;

        LastMaxInnerY = 0;

        // Max and min for the range of things that we will actually draw anything in
        float minDrawBarY = safeBounds.y + TopOffsetY;
        float maxDrawBarY = safeBounds.yMax;

        ZenmevelGUIContent subContent;
        Sprite9PartMeshDefinition style = null;
        for ( int i = 0; i < this.SubControls.Count; i++ )
        {
            ItemType subItem = this.SubControls[i].Item;
            // Without a content delegate, the item's ToString text is used.
            if ( itemToGUIContentDelegate == null )
                subContent = ZenmevelGUIContent.GetNextFree(subItem.ToString());
            else
                subContent = itemToGUIContentDelegate(subItem);

            // The highlight follows keyboard focus on the sub-control, not its IsSelected flag.
            thisIsSelected = ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus(this.SubControls[i]);

            // A style supplied by the content wins; otherwise keyboard focus picks the highlighted
            // or the default button frame.
            if ( subContent.Style != null )
                style = subContent.Style;
            else if ( thisIsSelected )
                style = Game.defButtonHighlighted;
            else
                style = Game.defButton;

            Rect subBounds = new Rect(safeBounds.x + curX, curY, this.sizePerItem.Width, this.sizePerItem.Height);
            // Recorded before safeBounds.y is added, so LastMaxInnerY stays relative to the
            // control's top.
            if ( LastMaxInnerY < subBounds.yMax )
                LastMaxInnerY = subBounds.yMax;
            
            subBounds.y += safeBounds.y;

            float innerFrameDistFromEdge = subBounds.height / 2;
            if ( innerFrameDistFromEdge > 18 )
                innerFrameDistFromEdge = 18;

            if ( style != null )
                R.Draw9PartSprite(style,
                                  Mathf.RoundToInt(subBounds.x),
                                  Mathf.RoundToInt(subBounds.y),
                                  Mathf.RoundToInt(subBounds.width),
                                  Mathf.RoundToInt(subBounds.height),
                                  true,
                                  DrawIn.ScreenUnits,
                                  DrawColor,
                                  DrawLayer);

            // Draw bottom image.
            float bottomImageX;
            float bottomImageY;
            if ( subContent.BottomImage != null )
            {
                // Centers the image in the cell: a 100-wide cell and a 60-wide sprite give an x
                // offset of 20, before BottomImageOffset is added.
                bottomImageX = subBounds.x + (subBounds.width - subContent.BottomImage.SpriteWidth) / 2;
                bottomImageY = subBounds.y + (subBounds.height - subContent.BottomImage.SpriteHeight) / 2;

                if ( subContent.BottomImageScale != 1 )
                    Game.Instance.renderer.DrawImageScaled(subContent.BottomImage,
                                                            Mathf.RoundToInt(bottomImageX + subContent.BottomImageOffset.X),
                                                            Mathf.RoundToInt(bottomImageY + subContent.BottomImageOffset.Y),
                                                            DrawColor,
                                                            ShaderType.Normal,
                                                            0, 0,
                                                            subContent.BottomImageScale,
                                                            DrawFrom.UpperLeftScreen,
                                                            DrawLayer);
                else
                    Game.Instance.renderer.DrawImage(subContent.BottomImage,
                                                    Mathf.RoundToInt(bottomImageX + subContent.BottomImageOffset.X),
                                                    Mathf.RoundToInt(bottomImageY + subContent.BottomImageOffset.Y),
                                                    DrawColor,
                                                    ShaderType.Normal,
                                                    0, 0,
                                                    DrawFrom.UpperLeftScreen,
                                                    DrawLayer);

            }


            // Draw button text.   
            Rect subRect;
            // The text color is the content's color, times yellow when focused or the menu text
            // color otherwise, times the DrawColor passed in.
            if ( subContent.Text != null && subContent.Text != "" )
            {
                subRect = subBounds;
                subRect.x += subContent.TextOffset.X;
                subRect.y += subContent.TextOffset.Y;

                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(subRect,
                                                                subContent.Text,
                                                                subContent.TextFont,
                                                                subContent.TextSize,
                                                                true,
                                                                true,
                                                                subContent.TextColor * (thisIsSelected ? highlightColor : ColorMath.MenuTextColor) * DrawColor,
                                                                DrawLayer);
            }

            // Draw button secondary text.
            if ( subContent.SecondaryText != null && subContent.SecondaryText != "" )
            {
                subRect = subBounds;
                subRect.x += subContent.SecondaryTextOffset.X;
                subRect.y += subContent.SecondaryTextOffset.Y;

                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(subRect,
                                                                subContent.SecondaryText,
                                                                subContent.SecondaryTextFont,
                                                                subContent.SecondaryTextSize,
                                                                true,
                                                                true,
                                                                subContent.SecondaryTextColor * (thisIsSelected ? highlightColor : ColorMath.MenuTextColor) * DrawColor,
                                                                DrawLayer);
            }

            // Advances one cell and starts a new row when the next cell would pass the right edge.
            // With width 300 and cells 100 wide, curX goes 100, 200, 300; since 300 + 100 exceeds
            // 300, a new row starts after the third cell.
            curX += this.sizePerItem.Width;
            if ( curX + this.sizePerItem.Width > maxWidth )
            {
                curX = 0;
                curY += this.sizePerItem.Height;
            }
        }

        // With TopOffsetY 12 and two rows of 40-high cells, the lowest yMax is 12 + 40 + 40 = 92,
        // which becomes 104 here.
        LastMaxInnerY += TopOffsetY;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
