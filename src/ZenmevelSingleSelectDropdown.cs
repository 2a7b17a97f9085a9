/// <summary>
/// A generic single-select dropdown control that holds a list of items and a selected index, draws
/// the current selection as text or images, and opens or closes its own popup through the GUI
/// manager's ExpandedDropdown slot. RenderNonGUI registers the control for input and caches its
/// screen bounds, which OnInput then uses to hit-test clicks, so input handling depends on an
/// earlier render. Optional delegates turn each item into a string or image for display and
/// auto-sizing. Selection-changed callbacks are queued on the GUI manager rather than invoked
/// directly.
/// </summary>
public class ZenmevelSingleSelectDropdown<ItemType> : AbstractZenmevelControl {

    private ZenmevelSingleSelectDropdownPopup<ItemType> Popup;
    public int AmountToAddToPopupWidth = 0;
    public bool CenterHorizontally = false;
    public int NonCenteredLeftOffset = 8;
    public System.Collections.Generic.Dictionary<int, UnityEngine.Color> ItemTextColors = null;

    public string PrefixForNonPopup = "";

    private UnityEngine.Vector3 lastMousePositionFromTopLeft;
    /// <summary>
    /// Screen rectangle from the most recent RenderNonGUI. OnInput and the mouseover check hit-test
    /// against it, so until the first render it is the default empty rect and no click can land.
    /// </summary>
    internal UnityEngine.Rect lastAdjustedScreenBounds;

    /// <summary>
    /// Handed to the popup in the constructor and never reassigned here. SetItems clears and
    /// refills this same list instance instead of replacing it.
    /// </summary>
    private System.Collections.Generic.List<ItemType> items = new System.Collections.Generic.List<ItemType>();
    /// <summary>
    /// -1 means no selection. Other values are not range-checked when set, so readers such as
    /// GetSelectedItem and FireSelectionChangedEvent check against items.Count themselves.
    /// </summary>
    private int selectedIndex = -1;
    internal int heightPerItemMain = -1;
    internal int heightPerItemPopup = -1;
    private bool autoSizesWidthToItems = false;
    public bool IncludeClearingButtonInDropdown = false;

    internal ZenmevelSingleSelectSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    internal ZenmevelSingleSelectItemDelegate<ItemType> itemDelegateMain = null;
    internal ZenmevelSingleSelectItemDelegate<ItemType> itemDelegatePopup = null;
    internal ZenmevelSingleSelectItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

    public ZenmevelSingleSelectDropdown() {
        // The popup is created once per control and receives this control and the items list.
        Popup = new ZenmevelSingleSelectDropdownPopup<ItemType>(this, items);
        IsDropdown = true;
    }
    public void AddItem( ItemType Item ) {
        items.Add( Item );
    }
    public void SetItems( System.Collections.Generic.IEnumerable<ItemType> Items ) {
        items.Clear();
        if ( Items != null )
            items.AddRange( Items );
        // A new item set always drops the previous selection, even if the old selected item is
        // also in the new set.
        selectedIndex = -1; //clear the selected index

        // Sizes the control to the largest rendered item. Each item is first turned into what
        // would be drawn: the main delegate's result, otherwise ToString, and null items are
        // skipped.
        if ( AutoSizesToItems ) {
            object getter;
            //new automatic width/height calculation
            float maxWidth = 0;
            float maxHeight = 0;
            for ( int i = 0; i < items.Count; i++ ) {
                ItemType item = items[i];
                //what we want is the actual image or string we're going to use
                if ( this.itemDelegateMain != null )
                    getter = itemDelegateMain( item );
                else if ( item == null )
                    getter = null; //just leave it
                else
                    getter = item.ToString();

                if ( getter != null ) {
                    if ( getter is UnityEngine.Texture2D ) {
                        UnityEngine.Texture2D asTextureSingle = (UnityEngine.Texture2D)getter;
                        if ( maxWidth < asTextureSingle.width )
                            maxWidth = asTextureSingle.width;
                        if ( maxHeight < asTextureSingle.height )
                            maxHeight = asTextureSingle.height;
                    } else if ( getter is GameImage[] ) {
                        GameImage[] asLayeredImage = (GameImage[])getter;
                        if ( asLayeredImage.Length > 0 && asLayeredImage[0].Texture != null ) {
                            // A layered image is measured from its first layer, scaled by the
                            // layer count in both directions. For example, 3 layers whose first
                            // texture is 32x32 count as 96x96.
                            float width = asLayeredImage[0].Texture.width * asLayeredImage.Length;
                            float height = asLayeredImage[0].Texture.height * asLayeredImage.Length;
                            if ( maxWidth < width )
                                maxWidth = width;
                            if ( maxHeight < height )
                                maxHeight = height;
                        }
                    } else if ( getter is string ) {
                        // Strings are measured in the small font at size 14, while RenderNonGUI
                        // draws them in the bold font at size 13.
                        ZenmevelSize size = Game.Instance.renderer.MeasureSpriteText( getter.ToString(), BitmapFontType.ZektonWhiteSmall, 14 );
                        if ( maxWidth < size.Width )
                            maxWidth = size.Width;
                        if ( maxHeight < size.Height )
                            maxHeight = size.Height;
                    }
                }
            }
            // These are the largest width and height found across all items, which need not come
            // from the same item. An empty list sets both to 0.
            SetWidth( maxWidth );
            SetHeight( maxHeight );
        }
    }
    public System.Collections.Generic.List<ItemType> GetItems() {
        return items;
    }
    public void SetSelectedItem( ItemType NewSelectedItem ) {
        // IndexOf returns the first equal item, so with duplicates the selection lands on the
        // earliest match.
        if ( items.Contains( NewSelectedItem ) )
            selectedIndex = items.IndexOf( NewSelectedItem );
        else
            selectedIndex = -1;
    }
    public void SetSelectedItemByIndex( int NewIndex ) {
        selectedIndex = NewIndex;
    }
    public void SetSelectedItemToRandom() {
        // An empty list leaves the selection untouched.
        if ( items.Count == 0 )
            return;
        selectedIndex = Configuration.PermanentRandom.Next( 0, items.Count - 1 );
    }
    public void SetSelectionToFirstItemIfCurrentlyNull() {
        if ( selectedIndex == -1 && items.Count > 0 )
            selectedIndex = 0;
    }
    public void ClearSelectedItem() {
        selectedIndex = -1;
    }
    public ItemType GetSelectedItem() {
        // Returns default(ItemType) both for no selection and for a stale index beyond the list.
        // Callers cannot tell these apart from a selected null item.
        if ( selectedIndex == -1 || selectedIndex >= items.Count )
            return default( ItemType );
        else
            return items[selectedIndex];
    }
    public int GetIndexOfSelection() {
        return selectedIndex;
    }
    public bool HasSelectedItem() {
        return !( selectedIndex == -1 );
    }
    public void SetHeightPerItemMain( int HeightPerItemMain ) {
        this.heightPerItemMain = HeightPerItemMain;
    }
    public void SetHeightPerItemPopup( int HeightPerItemPopup ) {
        this.heightPerItemPopup = HeightPerItemPopup;
    }
    public bool AutoSizesToItems {
        get {
            return this.autoSizesWidthToItems;
        }
        set {
            this.autoSizesWidthToItems = value;
        }
    }
    public void SetSelectionChangedDelegate( ZenmevelSingleSelectSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate ) {
        selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    public void FireSelectionChangedEvent() {
        if ( selectionChangedDelegate != null ) {
            // The delegate is handed to the GUI manager to be called later, not invoked here. When
            // the index is invalid it receives default(ItemType).
            if ( selectedIndex >= 0 && selectedIndex < items.Count )
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( selectionChangedDelegate, items[selectedIndex] );
            else
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( selectionChangedDelegate, default( ItemType ) );
        }
    }
    public void SetItemDelegateMain( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegateMain ) {
        itemDelegateMain = NewItemDelegateMain;
    }
    public void SetItemDelegatePopup( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegatePopup ) {
        itemDelegatePopup = NewItemDelegatePopup;
    }
    public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ) {
        itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    public bool DebugThis = false;
    public int InternalContentDrawingOffsetX = 0;
    public int InternalContentDrawingOffsetY = 0;

    private bool IsMouseDown = false;
    public override void OnPreShow() {
        this.IsMouseDown = false;
        this.Popup.OnPreShow();
    }
    public override void OnInput( UnityEngine.Vector3 MousePositionFromTopLeft ) {
        bool hasClicked = false;
        // A click counts only for a mouse-down event inside the cached bounds.
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
            && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseDown
            && !IsMouseDown //so we don't collapse repeatedly
            && this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
            hasClicked = true;
        
        // The mouse-down is consumed even when the control is disabled, so clicks on a disabled
        // dropdown still do not reach controls beneath it.
        if ( hasClicked || IsMouseDown ) {
            //then consume the mouse down event, so we don't get click-through
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        }
        if ( hasClicked && IsEnabled ) {
            // The click toggles: if this dropdown is already expanded, or any dropdown's expanded
            // state changed less than 200 ms ago, the expanded dropdown and active textbox are
            // closed. Otherwise this one becomes the expanded dropdown and the time is recorded,
            // so a second click within 200 ms closes it again.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this
                || ( System.DateTime.Now - ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime ).TotalMilliseconds < 200 ) { //if it HAS recently opened because of the mouse...just close it
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            } else {
                ZenmevelGUIManager.Instance.ExpandedDropdown = this;
                ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime = System.DateTime.Now;
            }
        } else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseUp ) {
            IsMouseDown = false;
        }
        // The mouseover delegate receives the selected item only while the pointer is over the
        // control and no dropdown is expanded, so it stays silent while any popup is open.
        if ( TryMouseoverEvent( lastAdjustedScreenBounds, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled ) ) {
            if ( itemMouseoverDelegate != null
                && lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft )
                && selectedIndex > -1
                && selectedIndex < this.items.Count
                && ZenmevelGUIManager.Instance.ExpandedDropdown == null ) 
                itemMouseoverDelegate( this.items[selectedIndex] );
        }
    }
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, UnityEngine.Color DrawColor, UnityEngine.Rect ParentBounds, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft ) {
        // Input registration happens here during rendering. This is why Render does nothing and
        // why OnInput depends on this method having run first.
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        UnityEngine.Rect adjustedScreenBounds = this.GetBounds( ParentBounds );
        lastAdjustedScreenBounds = adjustedScreenBounds;
        lastMousePositionFromTopLeft = MousePositionFromTopLeft;

        //first draw the base layer of the dropdown
        R.Draw9PartSprite( Game.defSingleSelectLabel, UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.x ), UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.y ), UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.width ), UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );

        //then draw our current selection
        
        object toDisplay = null;
        GameImage imageToDisplay = null;
        GameImage[] imagesToDisplay = null;
        if ( selectedIndex == -1 || selectedIndex >= this.items.Count ) {
            // With no valid selection, the placeholder text from Language.NoneSelected is shown.
            toDisplay = Language.NoneSelected;
        } else {
            //pull the object, either directly or through the delegate
            if ( this.itemDelegateMain == null ) {
                toDisplay = this.items[selectedIndex].ToString();
            } else {
                // The delegate may return a string, a single GameImage or a GameImage array. Any
                // other type is passed on unchanged and not drawn by the branches below.
                toDisplay = this.itemDelegateMain( this.items[selectedIndex] );
                if ( toDisplay is GameImage ) {
                    imageToDisplay = (GameImage)toDisplay;
                } else if ( toDisplay is GameImage[] ) {
                    imagesToDisplay = (GameImage[])toDisplay;
                }
            }
        }
        if ( DebugThis ) {
            Game.Instance.DebugText = ( imageToDisplay == null ).ToString();
        }
        //now do we have a string?
        if ( toDisplay is string ) {
            UnityEngine.Color textColor = ColorMath.DropdownTextColor;
            // Per-item colors are keyed by index in the current list, so they follow positions,
            // not items, after SortItems or SetItems. The chosen color is multiplied by DrawColor.
            if ( ItemTextColors != null && ItemTextColors.ContainsKey( this.selectedIndex ) )
                textColor = ItemTextColors[selectedIndex];

            UnityEngine.Rect textPosition = adjustedScreenBounds;
            // Uncentered text is shifted right by NonCenteredLeftOffset. Centered text uses the
            // full bounds.
            if ( !CenterHorizontally )
                textPosition.x += NonCenteredLeftOffset;

            ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( textPosition, PrefixForNonPopup + toDisplay.ToString(), BitmapFontType.ZektonWhiteBold, 13, this.CenterHorizontally, true, textColor * DrawColor, DrawLayer );
        }
        
        //or do we have an actual image?
        if ( imageToDisplay != null ) {
            // A single image is placed 2 pixels inside the top-left corner, plus the internal
            // content offsets.
            Game.Instance.renderer.DrawImage( imageToDisplay, UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.xMin + 2 + InternalContentDrawingOffsetX ), UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.yMin + 2 + InternalContentDrawingOffsetY ), DrawFrom.UpperLeftScreen, DrawLayer );
        } else if ( imagesToDisplay != null ) {
            //a multilayer image
            float currentX = adjustedScreenBounds.xMin + 2;
            // Layers are drawn side by side from left to right, each advanced by the previous
            // texture's width, without the internal content offsets. For example, two 16-wide
            // layers are drawn at xMin+2 and xMin+18. A layer with no texture is drawn without
            // advancing x.
            for ( int i = 0; i < imagesToDisplay.Length; i++ ) {
                GameImage thisImage = imagesToDisplay[i];
                Game.Instance.renderer.DrawImage( thisImage, UnityEngine.Mathf.RoundToInt( currentX ), UnityEngine.Mathf.RoundToInt( adjustedScreenBounds.yMin + 2 ), DrawFrom.UpperLeftScreen, DrawLayer );
                if ( thisImage.Texture != null )
                    currentX += thisImage.Texture.width;
            }
        }




        //now draw the popup itself, if applicable
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this ) {
            // The popup is drawn only while this control is the expanded dropdown, on its own
            // GUI_ExpandedDropdown layer rather than the control's layer.
            Popup.RenderNonGUI( R, global::DrawLayer.GUI_ExpandedDropdown, DrawColor, ParentBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
        }
    }
    public override void Render( UnityEngine.Rect ParentBounds, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft ) {
        //nothing to do here; we never add ourselves to CalledRenderersInLayer
        //we do that via RegisterControlForInputInLayer
    }
    public void SortItems( System.Comparison<ItemType> Sorter ) {
        // Sorting reorders the list; selectedIndex is moved so it still points at the same item.
        bool hadSelection = selectedIndex >= 0 && selectedIndex < this.items.Count;
        ItemType selectedItem = hadSelection ? this.items[selectedIndex] : default( ItemType );
        this.items.Sort( Sorter );
        if ( hadSelection )
            selectedIndex = this.items.IndexOf( selectedItem );
    }

    public override void HandleMouseWheel( float MouseWheelDelta ) {
        // Wheel input is always forwarded to the popup, whether or not this dropdown is expanded.
        this.Popup.HandleMouseWheel( MouseWheelDelta );
    }
}
