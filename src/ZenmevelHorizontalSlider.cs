/*
 * A generic slider that steps through a list of items: dragging along the track picks the nearest
 * index, and the chosen item is shown as text to the right of the track. selectedIndex, where -1
 * means nothing is chosen, is shared by the setters, the drag handling in OnInput and the clamping
 * in RenderNonGUI. RenderNonGUI has to run before input matters, because it computes the track and
 * label rectangles that OnInput hit-tests and maps the mouse against. While there are fewer than
 * two items, nothing is drawn and those rectangles are not updated. Only a drag calls the
 * selection-changed delegate; the setters change the index without it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//A horizontal slider that allows cycling between generic items, with the ability to display a custom
//display window off to the right side of that slider
public class ZenmevelHorizontalSlider<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// Replaces the list contents but leaves selectedIndex as it was, so the index may now point
    /// past the end; GetSelectedItem returns default in that case, and the next render clamps it. A
    /// null argument just empties the list.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if (Items != null)
            this.items.AddRange(Items);
    }
    /// <summary>
    /// Looks the item up with the list's default equality. With duplicates the first match wins,
    /// and an item not in the list clears the selection to -1. No delegate is called.
    /// </summary>
    public void SetSelectedItem(ItemType NewSelectedItem)
    {
        if (this.items.Contains(NewSelectedItem))
            this.selectedIndex = this.items.IndexOf(NewSelectedItem);
        else
            this.selectedIndex = -1;
    }
    public void SetSelectedItemToRandom()
    {
        // Does nothing on an empty list; otherwise it picks an index from PermanentRandom without
        // calling the selection-changed delegate.
        if (this.items.Count == 0)
            return;
        this.selectedIndex = Configuration.PermanentRandom.Next(0, this.items.Count - 1);
    }
    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( this.selectedIndex == -1 &&
            this.items.Count > 0 )
            this.selectedIndex = 0;
    }
    public ItemType GetSelectedItem()
    {
        // Returns default(ItemType) when nothing is selected or when SetItems left the index out
        // of range. For value types this cannot be told apart from a real item.
        if (this.selectedIndex == -1 || this.selectedIndex >= this.items.Count)
            return default(ItemType);
        return this.items[this.selectedIndex];
    }
    public bool HasSelection()
    {
        // Checks only for -1, not for range. After any render with an empty list the clamping sets
        // selectedIndex to 0, so this returns true while GetSelectedItem returns default.
        return (this.selectedIndex != -1);
    }
    /// <summary>
    /// Highest valid index, Count - 1: this is -1 for an empty list and 0 for a single item.
    /// </summary>
    private int MaxScrollingOffset
    {
        get
        {
            return this.items.Count - 1;
        }
    }

    public void SetValueDisplayWidth(int NewValueDisplayWidth)
    {
        this.sliderValueDisplayWidth = NewValueDisplayWidth;
    }

    public void SetSelectionChangedDelegate(ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate)
    {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }

    public void SetItemDelegate( ZenmevelHorizontalSliderItemDelegate<ItemType> NewItemDelegate )
    {
        this.itemDelegate = NewItemDelegate;
    }

    //private variables
    private readonly List<ItemType> items = new List<ItemType>();
    private int selectedIndex = -1;
    private int sliderValueDisplayWidth = 30;
    private ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    private ZenmevelHorizontalSliderItemDelegate<ItemType> itemDelegate = null;

    //Input stuff
    /// <summary>
    /// If for some reason your graphics end up needing to be drawn in different spots altogether between the thumb and the mouseover portion,
    /// (they used to drift apart because of inconsistencies in the mouseover positions)
    /// then use this to shift the thumb (but not the mouseover area) so that they can be forced back into alignment.
    /// </summary>
    public int SliderDrawOffset = -8;

    /// <summary>
    /// The track plus label area, used to start a drag and for mouseover. The narrower track
    /// rectangle below is used to map the mouse x to an index.
    /// </summary>
    private Rect lastAdjustedScreenBoundsSliderPlusText;
    private Rect lastAdjustedScreenBoundsSlider;
    public const float ONLY_SLIDER_HEIGHT = 12f;
    private bool IsMouseDown = false;
    private Vector3 dragStartMousePositionFromTopLeft;
    private int dragStartSelectedIndex;

    public override void OnPreShow()
    {
        this.IsMouseDown = false;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        if (!this.IsVisible)
            return;
        
        //For some reason it gets input before it gets layouted
        if (this.lastAdjustedScreenBoundsSlider.width == 0)
            return;

        if (this.IsEnabled)
        {
            // A press anywhere on the track or its label starts the drag. The selection then
            // follows the mouse x, even outside those bounds, until a mouse-up is seen.
            if (!this.IsMouseDown &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
                this.lastAdjustedScreenBoundsSliderPlusText.Contains(MousePositionFromTopLeft))
            {
                //start dragging
                this.IsMouseDown = true;
            }

            //We actually might not get this, if we release off the slider itself; so just use it as an extra bail-out
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp &&
                this.IsMouseDown)
                this.IsMouseDown = false;

            if (this.IsMouseDown)
            {
                // Maps the mouse x to an index, undoing SliderDrawOffset and a 6-pixel margin.
                // Example: a track at x 100, 200 wide, with five items (MaxScrollingOffset 4) and
                // the mouse at 190 gives offset 190 - 100 + 8 = 98, then (98 - 6) / 200 * 4 =
                // 1.84, rounded to 2.
                float offsetInSlider = (MousePositionFromTopLeft.x - this.lastAdjustedScreenBoundsSlider.x - this.SliderDrawOffset);
                int newPotentialSelectedIndex = Mathf.RoundToInt(((offsetInSlider - 6) / this.lastAdjustedScreenBoundsSlider.width) * this.MaxScrollingOffset);
                // Clamping keeps a drag past either end on the first or last item.
                if (newPotentialSelectedIndex < 0)
                    newPotentialSelectedIndex = 0;
                if (newPotentialSelectedIndex > this.MaxScrollingOffset)
                    newPotentialSelectedIndex = this.MaxScrollingOffset;

                // The mouse-down is consumed on every frame of the drag, not only the first.
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

                if (this.IsEnabled && //And that other stuff
                    newPotentialSelectedIndex != this.selectedIndex &&
                    newPotentialSelectedIndex >= 0 && newPotentialSelectedIndex < this.items.Count)
                {
                    // The selection goes through SetSelectedItem, so when the list holds equal
                    // items the stored index is the first match rather than the computed one. The
                    // delegate then receives the item at the stored index.
                    this.SetSelectedItem(this.items[newPotentialSelectedIndex]);
                    if (this.selectionChangedDelegate != null)
                        this.selectionChangedDelegate(this.items[this.selectedIndex]);
                }
            }
        }
        else
        {
            // A disabled slider drops any drag in progress.
            this.IsMouseDown = false;
        }

        this.TryMouseoverEvent( this.lastAdjustedScreenBoundsSliderPlusText, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled );
    }

    public override void RenderNonGUI(UnityRenderer R,
        DrawLayer DrawLayer, Color DrawColor,
        Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        // The slider is registered for input before the visibility check here, whereas OnInput
        // returns early when the slider is not visible.
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        if ( !this.IsVisible )
            return;
        
        // Clamps into 0..MaxScrollingOffset. This also turns -1 into 0 whenever there are items,
        // so rendering selects the first item if nothing was chosen.
        if (this.selectedIndex > this.MaxScrollingOffset)
            this.selectedIndex = this.MaxScrollingOffset;
        if (this.selectedIndex < 0)
            this.selectedIndex = 0;

        // The track, thumb and label are drawn only when there are two or more items.
        if ( this.MaxScrollingOffset > 0 )
        {
            Rect bounds = this.GetBounds(ParentBounds);

            // The label takes sliderValueDisplayWidth from the right. For bounds 230 wide and the
            // default of 30, the track spans 200 pixels and the label starts 10 pixels past its
            // end, 28 wide, reaching 8 pixels beyond the bounds.
            Rect adjustedScreenBoundsSlider = new Rect( bounds.xMin, bounds.yMin, bounds.width - this.sliderValueDisplayWidth, bounds.height );
            Rect adjustedScreenBoundsText = new Rect( adjustedScreenBoundsSlider.xMax + 10, adjustedScreenBoundsSlider.yMin + 1, this.sliderValueDisplayWidth - 2, adjustedScreenBoundsSlider.height );

            this.lastAdjustedScreenBoundsSliderPlusText = ZenmevelRectangle.UnityRect_Union( adjustedScreenBoundsSlider, adjustedScreenBoundsText );
            this.lastAdjustedScreenBoundsSlider = adjustedScreenBoundsSlider;

            Rect testBounds = adjustedScreenBoundsSlider;
            // The track graphic is drawn 12 pixels tall and centered vertically; in an area 26
            // tall it starts 7 pixels down.
            if (testBounds.height != ONLY_SLIDER_HEIGHT)
            {
                testBounds.height = ONLY_SLIDER_HEIGHT;
                testBounds.y += (adjustedScreenBoundsSlider.height - testBounds.height) / 2;
            }

            R.Draw9PartSprite(Game.defHorizontalSlider,
                Mathf.RoundToInt(testBounds.x),
                Mathf.RoundToInt(testBounds.y),
                Mathf.RoundToInt(testBounds.width),
                Mathf.RoundToInt(testBounds.height),

                true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

            // The thumb x is index / MaxScrollingOffset of the track width, plus SliderDrawOffset.
            // Index 2 of 4 on a track 200 wide gives 100 - 8 = 92 pixels in. The active thumb
            // image is shown while dragging.
            float sliderThumbX = testBounds.x + (testBounds.width * ((float)this.selectedIndex / (float)MaxScrollingOffset)) + this.SliderDrawOffset;
            R.DrawImage( this.IsMouseDown ? Game.guiHorizontalSliderThumbActive : Game.guiHorizontalSliderThumb, Mathf.RoundToInt( sliderThumbX ), Mathf.RoundToInt( testBounds.y - 4), DrawFrom.UpperLeftScreen, DrawLayer);

            string text;
            // The label text comes from the item delegate when one is set, and from the item's
            // ToString otherwise.
            if (this.selectedIndex == -1 || this.selectedIndex >= this.items.Count)
                text = Language.NoneSelected;
            else if (this.itemDelegate == null)
                text = this.items[this.selectedIndex].ToString();
            else
                text = this.itemDelegate(this.items[this.selectedIndex]);
            

            R.DrawSpriteText(text,
                Mathf.RoundToInt(adjustedScreenBoundsText.x) + 5,
                Mathf.RoundToInt(adjustedScreenBoundsText.y ) - 5,
                14, ColorMath.White, BitmapFontType.ZektonWhiteSmall, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition,
            Vector3 MousePositionFromTopLeft)
    {
        //Legacy, do nothing
    }
}
