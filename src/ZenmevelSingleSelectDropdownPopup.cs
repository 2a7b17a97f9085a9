/*
 * Draws the opened list of a single-select dropdown as a floating, scrollable panel and turns
 * clicks in it into a selection. RenderNonGUI sizes the panel from the dropdown's last screen
 * rectangle and item count, puts it below or above the dropdown depending on the free space, and
 * clamps it to the screen. It publishes the padded bounds to the GUI manager, draws an optional
 * clear row followed by one row per item, and caches each row's rectangle. OnInput tests the mouse
 * against the rectangles cached by the previous draw. On a mouse down it updates the owning
 * dropdown, queues its selection-changed delegate, closes the dropdown and consumes the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZenmevelSingleSelectDropdownPopup<ItemType> : AbstractZenmevelControl {

    /// <summary>
    /// The list passed in is stored by reference, so later changes the caller makes to it show up
    /// in both drawing and input.
    /// </summary>
    private List<ItemType> items;
    private readonly ZenmevelSingleSelectDropdown<ItemType> Dropdown;
    private readonly ZenmevelScrollbarVertical Scrollbar;

    //some things calculated from rendering
    private readonly List<Rect> itemLastRects = new List<Rect>();
    /// <summary>
    /// Full content height before any clamping, also used as the scroll range.
    /// </summary>
    private int maxPossibleHeight;

    private Rect popupBounds;
    /// <summary>
    /// Rectangle of the clear row from the last draw; it is set only when the dropdown includes
    /// that row.
    /// </summary>
    private Rect clearButtonRect;

    public ZenmevelSingleSelectDropdownPopup( ZenmevelSingleSelectDropdown<ItemType> Dropdown, List<ItemType> items ) {
        this.Dropdown = Dropdown;
        this.items = items;
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }

    public override void OnPreShow() {
        Scrollbar.OnPreShow();
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {

        // The scrollbar receives input even when the mouse is outside popupBounds.
        Scrollbar.OnInput( MousePositionFromTopLeft );

        //should we even bother with all this?
        if ( !popupBounds.Contains( MousePositionFromTopLeft ) )
            return;

        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown ) {

            if ( clearButtonRect.Contains( MousePositionFromTopLeft ) ) {
                Dropdown.ClearSelectedItem();
                if ( Dropdown.selectionChangedDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( Dropdown.selectionChangedDelegate, default( ItemType ) );
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

                return;
            }

            for ( int index = 0; index < items.Count; index++ ) {
                var forItem = items[index];

                if ( itemLastRects.Count <= index ) 
                    continue; //If we don't have anything stored, that's fine -- we just won't draw that one, and there's no way we could be interacting with that anyway

                var bounds = itemLastRects[index];

                if ( bounds.Contains( MousePositionFromTopLeft ) ) {
                    // The first item whose cached rectangle holds the click wins, and the method
                    // returns right away.
                    Dropdown.SetSelectedItem( forItem );
                    if ( Dropdown.selectionChangedDelegate != null )
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( Dropdown.selectionChangedDelegate, forItem );
                    ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                    ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

                    return;
                }
            }


        }

        // Mouseover is reported for every hovered item on each input pass, whether or not a button
        // is down.
        if ( Dropdown.itemMouseoverDelegate != null ) {
            for ( int index = 0; index < items.Count; index++ ) {
                var forItem = items[index];

                if ( itemLastRects.Count <= index )
                    continue; //If we don't have anything stored, that's fine -- we just won't draw that one, and there's no way we could be interacting with that anyway

                var bounds = itemLastRects[index];

                if ( bounds.Contains( MousePositionFromTopLeft ) )
                    Dropdown.itemMouseoverDelegate( forItem );
            }
        }

        // Any other mouse down inside the popup is consumed as well, for example on the scrollbar
        // or the panel's edge.
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );


        int heightWasteToLeaveAbovePopup = 12;
        
        // Example: 8 items of 25 pixels with a clear row give 25 × 9 = 225.
        maxPossibleHeight = Dropdown.heightPerItemPopup * items.Count + ( Dropdown.IncludeClearingButtonInDropdown ? Dropdown.heightPerItemPopup : 0 );
        popupBounds = Dropdown.lastAdjustedScreenBounds;
        popupBounds.height = maxPossibleHeight;

        popupBounds.width += 26 + Dropdown.AmountToAddToPopupWidth;

        if ( popupBounds.height > Game.Instance.ActualHeight - 30 ) {
            popupBounds.height = Game.Instance.ActualHeight - 30;
        }

        // Both spaces leave a 12-pixel gap next to the dropdown. The panel goes below if it fits
        // there, then above if it fits there. Otherwise it takes the larger side and is shortened
        // to fill it.
        int spaceToBottom = Game.Instance.ActualHeight - ( (int)Dropdown.lastAdjustedScreenBounds.yMax + heightWasteToLeaveAbovePopup );
        int spaceToTop = (int)Dropdown.lastAdjustedScreenBounds.yMin - heightWasteToLeaveAbovePopup;
        if ( popupBounds.height < spaceToBottom ) {
            popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMax + heightWasteToLeaveAbovePopup;
        } else if ( popupBounds.height < spaceToTop ) {
            // Example: screen height 1080 and a dropdown spanning y 900 to 930 give 138 below and
            // 888 above, so a 225-pixel panel is placed at y = 900 − 12 − 225 = 663.
            popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMin - heightWasteToLeaveAbovePopup - popupBounds.height;
        } else if ( spaceToBottom > spaceToTop ) {
            popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMax + heightWasteToLeaveAbovePopup;
            popupBounds.height = Game.Instance.ActualHeight - heightWasteToLeaveAbovePopup - popupBounds.yMin;
        } else {
            popupBounds.y = heightWasteToLeaveAbovePopup;
            popupBounds.height = Dropdown.lastAdjustedScreenBounds.yMin - heightWasteToLeaveAbovePopup;
        }

        //clip to screen if necessary
        if ( popupBounds.xMax > Game.Instance.ActualWidth ) {
            popupBounds.x = Game.Instance.ActualWidth - popupBounds.width;
        }

        // A value of −1 turns this limit off. Otherwise only the height is cut, and the panel's
        // top stays where it is.
        if(RestrictExpandedDropdownToBeAboveThisY!=-1) {
            if(popupBounds.yMax > RestrictExpandedDropdownToBeAboveThisY) {
                popupBounds.height = RestrictExpandedDropdownToBeAboveThisY - popupBounds.y;
            }
        }

        //for the text boxes and dropdown window to know when to allow themselves to be clicked
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = new Rect(
            popupBounds.x - 6,
            popupBounds.y - 6,
            popupBounds.width + 12,
            popupBounds.height + 12
        );

        // The panel's width depends on whether the scrollbar drew on its previous attempt, so it
        // can change one frame after the scroll range does.
        R.Draw9PartSprite(
            Game.defPanelTextWhite,
            Mathf.RoundToInt( popupBounds.x ),
            Mathf.RoundToInt( popupBounds.y ),
            Mathf.RoundToInt( popupBounds.width - ( this.Scrollbar.DidRenderOnLastAttempt ? 0 : 20 ) ), //If we placed it on the very edge of the screen, we need to make sure that it accounts for the scrollbar
            Mathf.RoundToInt(popupBounds.height),
            true, DrawIn.ScreenUnits,
            DrawColor,
            DrawLayer
        );

        // The scroll range is the content that does not fit. Every row's y below subtracts
        // CurrentScrollingOffset.
        Scrollbar.MaxScrollingOffset = maxPossibleHeight - popupBounds.height;
        Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, popupBounds, Vector2.zero, MousePositionFromTopLeft );

        Rect modifiedPopupBounds = popupBounds;
        // Rows are 20 pixels narrower than the panel.
        modifiedPopupBounds.width -= 20;

        float miniMinY = popupBounds.y;
        float miniMaxY = popupBounds.yMax;

        float halfHeight = Dropdown.heightPerItemPopup / 2f;

        // This is the running y offset of the next row inside the content. The clear row, when
        // present, adds one row height before the items.
        float yAdjustForClear = 0;

        object asObject;
        GameImage asImage = null;
        GameImage[] asArrayOfImages = null;
        Rect forRect;

        Color forColor = ColorMath.White;
        if ( Dropdown.IncludeClearingButtonInDropdown ) {
            forRect = new Rect( popupBounds.x, popupBounds.y + yAdjustForClear - Scrollbar.CurrentScrollingOffset, modifiedPopupBounds.width, Dropdown.heightPerItemPopup );
            // The rectangle is recorded even when the row is culled, so a click in that spot is
            // still matched to the clear row.
            this.clearButtonRect = forRect;

            if ( Scrollbar.CalculateShouldDrawElementAtAll( forRect.y, halfHeight, miniMinY, miniMaxY ) ) {
                forColor.a = Scrollbar.CalculateFadeColorAlpha( forRect.y, halfHeight, miniMinY, miniMaxY );
                R.Draw9PartSprite( Game.defSingleSelectEntry,
                    Mathf.RoundToInt( forRect.x ),
                    Mathf.RoundToInt( forRect.y ),
                    Mathf.RoundToInt( forRect.width ),
                    Mathf.RoundToInt( forRect.height ),
                    true, DrawIn.ScreenUnits, DrawColor * forColor, DrawLayer );

                if ( !Dropdown.CenterHorizontally )
                    forRect.x += Dropdown.NonCenteredLeftOffset;

                ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( forRect, Language.Current.GetValue( "ClearSelection" ), BitmapFontType.ZektonWhiteBold, 13, Dropdown.CenterHorizontally, true, DrawColor * forColor, DrawLayer );
            }

            yAdjustForClear += forRect.height;
        }


        for ( int index = 0; index < items.Count; index++ ) {
            var forItem = items[index];

            asObject = null;
            asImage = null;
            asArrayOfImages = null;

            // Without itemDelegatePopup each item is shown as its ToString text. The delegate may
            // return a string, a GameImage or a GameImage array; any other type draws only the row
            // background.
            if ( Dropdown.itemDelegatePopup == null )
                asObject = forItem.ToString();
            else {
                asObject = Dropdown.itemDelegatePopup( forItem );
                if ( asObject is GameImage )
                    asImage = (GameImage)asObject;
                else if ( asObject is GameImage[] )
                    asArrayOfImages = (GameImage[])asObject;
            }

            forRect = new Rect( popupBounds.x, popupBounds.y + yAdjustForClear - Scrollbar.CurrentScrollingOffset, modifiedPopupBounds.width, Dropdown.heightPerItemPopup );
            // The cache grows to match the item count but never shrinks. OnInput loops only up to
            // items.Count, so stale entries beyond it are never read.
            if ( itemLastRects.Count <= index )
                itemLastRects.Add( forRect );
            else
                itemLastRects[index] = forRect;

            if ( Scrollbar.CalculateShouldDrawElementAtAll( forRect.y, halfHeight, miniMinY, miniMaxY ) ) {
                forColor.a = Scrollbar.CalculateFadeColorAlpha( forRect.y, halfHeight, miniMinY, miniMaxY );
                R.Draw9PartSprite( Game.defSingleSelectEntry,
                    Mathf.RoundToInt( forRect.x ),
                    Mathf.RoundToInt( forRect.y ),
                    Mathf.RoundToInt( forRect.width ),
                    Mathf.RoundToInt( forRect.height ),
                    true, DrawIn.ScreenUnits, DrawColor * forColor, DrawLayer );

                if ( asImage != null )
                    Game.Instance.renderer.DrawImage( asImage,
                        Mathf.RoundToInt( forRect.xMin + 2 + Dropdown.InternalContentDrawingOffsetX ),
                        Mathf.RoundToInt( forRect.yMin + 2 + Dropdown.InternalContentDrawingOffsetY ),
                        DrawColor * forColor, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer );
                else if ( asArrayOfImages != null ) {
                    // Images are laid out left to right by texture width, and an image with no
                    // texture takes no space.
                    float xPosition = forRect.xMin + 2;
                    foreach ( var forImage in asArrayOfImages ) {
                        Game.Instance.renderer.DrawImage( forImage, Mathf.RoundToInt( xPosition ), Mathf.RoundToInt( forRect.yMin + 2 ), DrawColor * forColor, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer );
                        if ( forImage.Texture != null )
                            xPosition += forImage.Texture.width;
                    }
                }
                if ( asObject is string ) {
                    Color forTextColor = ColorMath.MenuTextColor;
                    // ItemTextColors is keyed by the item's index in the list, not by the item
                    // itself.
                    if ( Dropdown.ItemTextColors != null && Dropdown.ItemTextColors.ContainsKey(index) )
                        forTextColor = Dropdown.ItemTextColors[index];
                    
                    if ( !Dropdown.CenterHorizontally )
                        forRect.x += Dropdown.NonCenteredLeftOffset;
                    ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( forRect, asObject.ToString(), BitmapFontType.ZektonWhiteBold, 13, Dropdown.CenterHorizontally, true, forTextColor * DrawColor * forColor, DrawLayer );
                }
            }

            // Every row advances the offset, including culled ones, so the rows below stay in
            // place.
            yAdjustForClear += forRect.height;
        }
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {

    }

    /// <summary>
    /// The wheel scrolls the popup wherever the mouse is.
    /// </summary>
    public override void HandleMouseWheel( float MouseWheelDelta ) {
        Scrollbar.HandleMouseWheel( MouseWheelDelta );
    }
}
