/*
 * Shows a scrollable grid of file entries, each a filename and a timestamp, that the user can
 * select by clicking. The lists items and selectionStates run in parallel and are kept the same
 * length by SetItems, AddItem and ClearItems; every selection method indexes both together.
 * RenderNonGUI lays the items out, records each item's screen rectangle in itemLastRects and
 * measures the content height in LastMaxInnerY, which becomes the scrollbar limit on the next
 * render. OnInput hit-tests clicks against those stored rectangles, so items can only be clicked
 * after at least one render. MemorizeSelectionStates and RecallSelectionStates keep a selection
 * across a reload of the items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelButtonFileDataSet : AbstractZenmevelControl {
  
  /// <summary>
  /// FileData does not override Equals or GetHashCode, so AddSelectedItem, RemoveSelectedItem and
  /// the remembered dictionary all match entries by reference.
  /// </summary>
  public class FileData {
    public string Filename;
    public DateTime LastUpdated;
    public FileData(string Filename, DateTime LastUpdated) {
      this.Filename = Filename;
      this.LastUpdated = LastUpdated;
    }
  }
  private List<FileData> items = new List<FileData>();
  /// <summary>
  /// Filled only by RenderNonGUI and never cleared by SetItems or ClearItems, so it may hold more
  /// entries than items; the loops that read it stop at items.Count.
  /// </summary>
  private List<Rect> itemLastRects = new List<Rect>();
  private List<bool> selectionStates = new List<bool>();
  private ZenmevelSize sizePerItem = ZenmevelSize.Create(0,0);
  public bool AllowMultiSelect = true;
  public bool AllowDeselectByClick = true;
  public bool AlwaysShowScrollbar = false;
  public bool IsTextCenteredHorizontally = false;
  /// <summary>
  /// Created on the first MemorizeSelectionStates call; until then RecallSelectionStates does
  /// nothing.
  /// </summary>
  private Dictionary<FileData, bool> rememberedSelectionStates;

  public ZenmevelScrollbarVertical Scrollbar;

  /// <summary>
  /// Time.time of the last click that hit an item; a new hit less than 0.3 seconds later counts as
  /// a double click.
  /// </summary>
  private float lastClicked = 0f;

  private ZenmevelButtonSetItemClicked<FileData> itemClickedDelegate = null;
  private ZenmevelButtonSetItemToGUIContentDelegate<FileData> itemToGUIContentDelegate = null;
  private ZenmevelButtonSetItemMouseoverDelegate<FileData> itemMouseoverDelegate = null;
  public int TopOffsetY = 12;
  /// <summary>
  /// Bottom edge of the laid-out content plus TopOffsetY, measured in content coordinates before
  /// scrolling.
  /// </summary>
  public float LastMaxInnerY = 0f;

  /// <summary>
  /// Bounds from the most recent render, used by all input handling to decide whether the mouse is
  /// over this control.
  /// </summary>
  private Rect lastAdjustedScreenBounds = new Rect();

  public ZenmevelButtonFileDataSet() : base() {
    Scrollbar = new ZenmevelScrollbarVertical();
  }

  /// <summary>
  /// A null argument leaves the list empty; otherwise every new item starts unselected.
  /// </summary>
  public void SetItems(IEnumerable<FileData> Items) {
    items.Clear();
    selectionStates.Clear();
    if ( Items != null ) {
      items.AddRange(Items);
      while ( selectionStates.Count < items.Count )
        selectionStates.Add(false);
    }
  }
  
  /// <summary>
  /// Only selected items are stored, keyed by object reference, so an equal but newly created
  /// FileData is not recognised later.
  /// </summary>
  public void MemorizeSelectionStates() {
    if ( rememberedSelectionStates == null )
      rememberedSelectionStates = new Dictionary<FileData, bool>();
    else
      rememberedSelectionStates.Clear();
    for ( int i = 0; i < selectionStates.Count; i++ ) {
      if ( selectionStates[i] )
        rememberedSelectionStates[items[i]] = true;
    }
  }
  
  /// <summary>
  /// Only sets states to true: an item already selected stays selected even if it was not
  /// remembered.
  /// </summary>
  public void RecallSelectionStates() {
    if ( rememberedSelectionStates == null )
      return;
    for ( int i = 0; i < items.Count; i++ ) {
      if ( rememberedSelectionStates.ContainsKey(items[i]) )
        selectionStates[i] = true;
    }
  }
  
  /// <summary>
  /// In single-select mode the old selection is cleared first. Every index holding a matching entry
  /// is selected, so the same reference listed twice selects both, and a null argument selects the
  /// null entries.
  /// </summary>
  public void AddSelectedItem(FileData NewSelectedItem) {
    if ( !AllowMultiSelect )
      ClearSelection();
    for ( int i = 0; i < items.Count; i++ )
      if ( (items[i] == null && NewSelectedItem == null )
        ||( items[i] != null && NewSelectedItem != null && items[i].Equals(NewSelectedItem) ) )
          selectionStates[i] = true;
  }
  
  public void AddSelectedItems(IEnumerable<FileData>NewSelectedItem) {
    foreach ( FileData cb in NewSelectedItem )
      AddSelectedItem(cb);
  }

  /// <summary>
  /// Calls Equals on each entry directly, so the list must not contain null entries here.
  /// </summary>
  public void RemoveSelectedItem(FileData NewSelectedItem) {
    for ( int i = 0; i < items.Count; i++ )
      if ( items[i].Equals(NewSelectedItem) )
        selectionStates[i] = false;
  }

  public void ClearSelection() {
    for ( int i = 0; i < items.Count; i++ )
      selectionStates[i] = false;
  }

  public void SetAllSelected() {
    for ( int i = 0; i < items.Count; i++ )
      selectionStates[i] = true;
  }
  
  /// <summary>
  /// AllowMultiSelect is not consulted, so several items may end up selected even in single-select
  /// mode.
  /// </summary>
  public void RandomizeSelection() {
    for ( int i = 0; i < items.Count; i++ )
      selectionStates[i] = Configuration.PermanentRandom.NextBool();
  }

  public List<FileData> GetItems() {
    return items;
  }
  
  public FileData GetItem(int Index) {
    return items[Index];
  }
  
  /// <summary>
  /// Fails with an out-of-range error when the list is empty.
  /// </summary>
  public FileData GetLastItem() {
    return items[items.Count-1];
  }

  public void ClearItems() {
    items.Clear();
    selectionStates.Clear();
  }

  public void AddItem(FileData Item) {
    items.Add(Item);
    selectionStates.Add(false);
  }

  public IEnumerable<FileData> GetSelectedItems() {
    for ( int i = 0; i < items.Count; i++ ) {
      if ( selectionStates[i] )
        yield return items[i];
    }
  }

  /// <summary>
  /// Returns the lowest-indexed selected item, or null when none is selected;
  /// GetFirstSelectedItemOrNull below behaves the same.
  /// </summary>
  public FileData GetFirstSelectedItem() {
    for ( int i = 0; i < items.Count; i++ ) {
      if ( selectionStates[i] )
        return items[i];
    }
    return null;
  }

  public FileData GetFirstSelectedItemOrNull() {
    for ( int i = 0; i < items.Count; i++ ) {
      if ( selectionStates[i] )
        return items[i];
    }
    return null;
  }

  /// <summary>
  /// Counted by a full scan on each read.
  /// </summary>
  public int SelectedItemCount {
    get {
      int toReturn = 0;
      for ( int i = 0; i < items.Count; i++ ) {
        if ( selectionStates[i] )
          toReturn ++;
      }
      return toReturn;
    }
  }

  public int TotalItemCount {
    get {
      return items.Count;
    }
  }

  public void SetSizePerItem(ZenmevelSize SizePerItem) {
    sizePerItem = SizePerItem;
  }

  public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<FileData> NewItemClickedDelegate) {
    itemClickedDelegate = NewItemClickedDelegate;
  }
  public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<FileData> NewItemToGUIContentDelegate) {
    itemToGUIContentDelegate = NewItemToGUIContentDelegate;
  }
  public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<FileData> NewItemMouseoverDelegate) {
    itemMouseoverDelegate = NewItemMouseoverDelegate;
  }
  public override void OnPreShow() {
    Scrollbar.OnPreShow();
  }

  /// <summary>
  /// Handles, in order, a click that selects an item, a wheel scroll and hover reporting. Both the
  /// item-clicked and the mouseover delegates receive the item itself.
  /// </summary>
  public override void OnInput(Vector3 MousePositionFromTopLeft) {
    Scrollbar.OnInput(MousePositionFromTopLeft);
    if ( CanReceiveMouseInput && IsEnabled && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
        && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
        && lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
      // The double-click flag comes from the previous hit, before lastClicked is updated below.
      bool wasDoubleClick = false;
      if ( Time.time - lastClicked < 0.3f )
        wasDoubleClick = true;
      bool clickAddressed = false;
      for ( int i = 0; i < items.Count; i++ ) {
        FileData item = items[i];
        // Items not yet rendered have no rectangle and cannot be hit.
        if ( itemLastRects.Count <= i ) continue;
        Rect theRect = itemLastRects[i];
        if ( theRect.Contains(MousePositionFromTopLeft) ) {
          clickAddressed = true;
          if ( itemClickedDelegate != null ) {
            // The click delegate is handed to the GUI manager to run later, with the item, the
            // double-click flag and whether the click was a right click.
            ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<FileData>(itemClickedDelegate, item, wasDoubleClick, ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right);
          }
          if ( IsEnabled && CanReceiveMouseInput ) {
            // The old state is read before ClearSelection. Example: single-select with deselect
            // allowed, clicking the selected item clears everything and then sets it to false,
            // leaving nothing selected.
            bool wasSelected = selectionStates[i];
            if ( !AllowMultiSelect )
              ClearSelection();
            if ( AllowDeselectByClick )
              selectionStates[i] = !wasSelected;
            else
              selectionStates[i] = true;
          }
        }
      }
      if ( clickAddressed )
        lastClicked = Time.time;
    }
    if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y != 0
        && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.ScrollWheel
        && lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
      // Each wheel step moves the offset by ten times the wheel delta, then it is clamped to
      // MaxScrollingOffset and zero; zero wins when everything fits and the maximum is negative.
      Scrollbar.CurrentScrollingOffset += ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y * 10;
      if ( Scrollbar.CurrentScrollingOffset > Scrollbar.MaxScrollingOffset )
        Scrollbar.CurrentScrollingOffset = Scrollbar.MaxScrollingOffset;
      if ( Scrollbar.CurrentScrollingOffset < 0 )
        Scrollbar.CurrentScrollingOffset = 0;
    }
    // Runs on every input call while the mouse is inside, whatever IsEnabled says, once for each
    // item under the mouse.
    if ( itemMouseoverDelegate != null && lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft) ) {
      for ( int i = 0; i < items.Count; i++ ) {
        FileData item = items[i];
        if ( itemLastRects.Count <= i ) continue;
        Rect theRect = itemLastRects[i];
        if ( theRect.Contains(MousePositionFromTopLeft) ) {
          itemMouseoverDelegate.Invoke(item);
        }
      }
    }
  }
  
  /// <summary>
  /// Draws each visible item and records the layout that OnInput and the scrollbar rely on. The
  /// input registration comes first so the control receives OnInput in this layer.
  /// </summary>
  public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
    DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);
    Rect effectiveBounds = this.GetBounds(ParentBounds);
    lastAdjustedScreenBounds = effectiveBounds;
    // Uses LastMaxInnerY from the previous render, so the limit lags one frame and is negative
    // before anything has been laid out.
    Scrollbar.MaxScrollingOffset = LastMaxInnerY-childBounds.height;
    Scrollbar.RenderNonGUI(R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft);
    // Items wrap before the last 26 units of width. Example: width 326 and item width 100 give
    // maxX 300; x runs 0, 100, 200, then 300 + 100 > 300 wraps, giving three items per row.
    float maxX = effectiveBounds.width-26;
    float x = 0;
    float y = TopOffsetY;
    int i = 0;
    bool selected = false;
    Color yellow = ColorMath.Yellow;
    // Reset so that the loop below measures it again from this frame's layout.
    LastMaxInnerY = 0;
    ZenmevelGUIContent content;
    float MinRenderY = effectiveBounds.y+TopOffsetY;
    float MaxRenderY = effectiveBounds.yMax;
    Rect innerBounds;
    Sprite9PartMeshDefinition style = null;
    Color checkColor = ColorMath.White;
    for ( int itemIndex = 0; itemIndex < items.Count; itemIndex++ ) {
      FileData item = items[itemIndex];
      // Without a delegate, the text is the padded filename followed by the short date and time of
      // LastUpdated.
      if ( itemToGUIContentDelegate  == null )
        content = ZenmevelGUIContent.GetNextFree("          "+item.Filename+"         [#999999]"+item.LastUpdated.ToShortDateString()+" "+item.LastUpdated.ToShortTimeString());
      else
        content = itemToGUIContentDelegate.Invoke(item);
      
      // The counter i advances in step with itemIndex, so it indexes the same item.
      selected = selectionStates[i];
      if ( content.Style != null )
        style = content.Style;
      else if ( selected )
        style = Game.defButton;
      else
        style = Game.defButtonDark;
      // LastMaxInnerY is measured here, before the shift to screen space and the scroll offset.
      innerBounds = new Rect(effectiveBounds.x+x, y, sizePerItem.Width, sizePerItem.Height);
      if ( LastMaxInnerY < innerBounds.yMax )
        LastMaxInnerY = innerBounds.yMax;
      innerBounds.y += effectiveBounds.y;
      innerBounds.y -= Scrollbar.CurrentScrollingOffset;
      // Saved after scrolling, so the stored rectangles match what is on screen for the next
      // OnInput.
      if ( itemLastRects.Count <= itemIndex )
        itemLastRects.Add(innerBounds);
      else
        itemLastRects[itemIndex] = innerBounds;
      // Half the item height, capped at 18, is the margin used for the visibility test and the
      // edge fade.
      float boundsHeightForRender = innerBounds.height/2;
      if ( boundsHeightForRender > 18 )
        boundsHeightForRender = 18;
      if ( Scrollbar.CalculateShouldDrawElementAtAll(innerBounds.y, boundsHeightForRender, MinRenderY, MaxRenderY ) ) {
        checkColor.a = Scrollbar.CalculateFadeColorAlpha(innerBounds.y, boundsHeightForRender, MinRenderY, MaxRenderY);
        // The background is drawn 3 units further left and 6 units taller than the item rectangle.
        if ( style != null )
          R.Draw9PartSprite(style, Mathf.RoundToInt(innerBounds.x)-3, Mathf.RoundToInt(innerBounds.y), Mathf.RoundToInt(innerBounds.width), Mathf.RoundToInt(innerBounds.height)+6, true, DrawIn.ScreenUnits, DrawColor * checkColor, DrawLayer);
        if ( content.BottomImage != null ) {
          // Centres the image in the item rectangle, then shifts it by BottomImageOffset.
          float bottomImageX = innerBounds.x + (innerBounds.width  - content.BottomImage.SpriteWidth) / 2.0f;
          float bottomImageY = innerBounds.y + (innerBounds.height - content.BottomImage.SpriteHeight) / 2.0f;
          Game.Instance.renderer.DrawImage(content.BottomImage, Mathf.RoundToInt(bottomImageX+content.BottomImageOffset.X), Mathf.RoundToInt(bottomImageY+content.BottomImageOffset.Y), DrawColor * checkColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
        }
      
        if ( content.Text != null && content.Text != "" ) {
          ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(innerBounds, content.Text, BitmapFontType.ZektonWhiteBold, 14, this.IsTextCenteredHorizontally, true, (selected?yellow:ColorMath.MenuTextColor)*DrawColor * checkColor, DrawLayer);
        }
      }
      // Moves to the next column, wrapping to a new row as traced at maxX above.
      x += sizePerItem.Width;
      if ( x+sizePerItem.Width > maxX ) {
        x = 0;
        y += sizePerItem.Height;
      }
      i++;
    }
    LastMaxInnerY += TopOffsetY; //so we have a little space at the bottom
  }

  public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
    // everything is drawn in RenderNonGUI
  }
  
  /// <summary>
  /// Returns true to consume the wheel only when the mouse is inside the last rendered bounds.
  /// </summary>
  public override bool HandleMouseWheel(float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent) {
    if ( !lastAdjustedScreenBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent) )
      return false;
    Scrollbar.HandleMouseWheel( MouseWheelDelta );
    return true;
  }

  /// <summary>
  /// Places rows as if there were one item per row, with no TopOffsetY. Example: height 30, index
  /// 10 and view height 100 give minY 300 and maxY 230, so the offset is clamped into the range 230
  /// to 300.
  /// </summary>
  public void EnsureItemWithThisIndexIsWithinScrollArea(int ItemIndex) {
    if ( ItemIndex < 0 || items == null || ItemIndex >= items.Count )
      return;
    int minY = this.sizePerItem.Height*ItemIndex;
    int maxY = minY - (int)this.childBounds.height + this.sizePerItem.Height;
    if ( Scrollbar.CurrentScrollingOffset < maxY )
      Scrollbar.CurrentScrollingOffset = maxY;
    if ( Scrollbar.CurrentScrollingOffset > minY )
      Scrollbar.CurrentScrollingOffset = minY;
  }
}
