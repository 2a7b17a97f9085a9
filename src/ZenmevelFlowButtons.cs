/*
 * Lays out a list of TextLine items as fixed-size tiles that run left to right and wrap into rows
 * under a vertical scrollbar, and sends clicks and mouseover to caller-set delegates. Callers fill
 * the owned list and set the delegates. Each RenderNonGUI draws the visible tiles, saves each
 * tile's screen rect in its LastAdjustedScreenBounds and the control's rect in
 * lastAdjustedScreenBounds, and measures the content height in LastMaxInnerY for the scrollbar.
 * OnInput and HandleMouseWheel test against those saved rects, so hits follow the most recent
 * render. Scroll requests are flags that take effect at the start of the next render.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class ZenmevelFlowButtons : AbstractZenmevelControl
    {
        #region Creation
        public ZenmevelFlowButtons()
        {
            // The scrollbar's maximum offset is not known here; RenderNonGUI sets it every frame
            // from the measured content height.
            Scrollbar = new ZenmevelScrollbarVertical();
        }
        #endregion Creation

        #region Properties
        public void SetItems( IEnumerable<TextLine> Items )
        {
            // Replaces the contents of the owned list with the given items. Passing null leaves
            // the list empty.
            items.Clear();
            if ( Items != null )
                items.AddRange( Items );

            // Only SetItems asks each image and overlay image to load; items added through AddItem
            // skip this step.
            for ( int i = 0; i < items.Count; i++ )
            {
                TextLine line = items[i];
                if ( line.Image != null )
                    line.Image.CheckIfNeedsToLoad();
                if ( line.OverlayImage != null)
                    line.OverlayImage.CheckIfNeedsToLoad();
            }
        }
        /// <summary>
        /// Dangerous.  Only really here for special case stuff.
        /// </summary>
        public List<TextLine> GetItems()
        {
            // Returns the live list, not a copy, so any change the caller makes alters what
            // renders and what OnInput hit-tests.
            return items;
        }
        public void AddItem( TextLine NewItem )
        {
            items.Add( NewItem );
        }
        public void ClearItems()
        {
            items.Clear();
        }
        public void RemoveItem( TextLine ItemToRemove )
        {
            // Only the first matching entry is removed, so a duplicate added twice through AddItem
            // stays in the list once.
            if (items.Contains(ItemToRemove))
                items.Remove(ItemToRemove);
        }
        public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate )
        {
            itemClickedDelegate = NewItemClickedDelegate;
        }
        public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate )
        {
            itemMouseoverDelegate = NewItemMouseoverDelegate;
        }
        public void SetLackOfMouseoverActivityDelegate( ZenmevelLackOfMouseoverActivityDelegate NewDelegate )
        {
            lackOfMouseoverActivityDelegate = NewDelegate;
        }
        public void ResetScrollPosition()
        {
            // Nothing moves yet; RenderNonGUI sees the flag at its start, sets the offset to 0,
            // and clears the flag.
            resetScrollPositionNext = true;
        }
        #endregion Properties

        #region Methods
        public override void OnPreShow()
        {
            Scrollbar.OnPreShow();
        }
        public override void OnInput( Vector3 MousePositionFromTopLeft )
        {
            // While disabled, neither tile clicks nor scrollbar input are processed.
            if (!this.IsEnabled)
                return;
            // A click counts only when a click delegate is set, the event is a mouse-down, and the
            // point lies inside the control's rect from the last render.
            if ( CanReceiveMouseInput && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && itemClickedDelegate != null &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
                lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
            {
                bool DoubleClicked = false;
                // A second hit within 0.3 seconds of the last tile hit counts as a double click.
                // With lastClicked at 10.0, a click at 10.25 is a double click.
                if ( Time.time - lastClicked < 0.3 )
                    DoubleClicked = true;

                bool DidSomething = false;
                // The loop does not stop at the first match, so every tile whose saved rect
                // contains the point gets a call queued. Calls go through
                // SetClickDelegateToBeCalled rather than running here, with a flag set for right
                // clicks.
                for ( int i = 0; i < items.Count; i++ )
                {
                    TextLine line = items[i];
                    if ( line.LastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
                    {
                        DidSomething = true;
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( itemClickedDelegate, line, DoubleClicked,
                            ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                    }
                }
                // Clicks on empty space leave lastClicked unchanged, so they do not start a
                // double-click window.
                if ( DidSomething )
                    lastClicked = Time.time;
            }

            // The scrollbar gets input even when no tile was clicked, unless it is hidden for
            // good.
            if ( !NeverShowScrollbar )
                Scrollbar.OnInput( MousePositionFromTopLeft );
        }
        public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, 
            Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
        {
            // This becomes true when some tile ran the mouseover delegate this frame; otherwise
            // the lack-of-mouseover delegate fires after the loop.
            bool fullyDeselectedThisFrame = false;

            // The control registers for input in its draw layer on every render.
            DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

            Rect bounds = GetBounds( ParentBounds );

            // OnInput and HandleMouseWheel hit-test against this saved rect.
            lastAdjustedScreenBounds = bounds;

            bool mouseIsOver = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );

            float innerX = 0;
            float innerY = 0;

            // MaxScrollingOffset still holds the value from the previous render at this point, so
            // scrolling to the bottom uses last frame's content height.
            if ( ScrollToBottomOnNextDraw )
            {
                Scrollbar.CurrentScrollingOffset = Scrollbar.MaxScrollingOffset;
                ScrollToBottomOnNextDraw = false;
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 1", Verbosity.Displayed);
            }

            // This runs after the bottom jump, so when both flags are set the list ends at offset
            // 0.
            if (resetScrollPositionNext)
            {
                Scrollbar.CurrentScrollingOffset = 0;
                resetScrollPositionNext = false;
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 2", Verbosity.Displayed);
            }

            if ( BackgroundStyle != null )
                R.Draw9PartSprite( BackgroundStyle, Mathf.RoundToInt(bounds.x), Mathf.RoundToInt(bounds.y),
                    Mathf.RoundToInt(bounds.width), Mathf.RoundToInt(bounds.height), true, DrawIn.ScreenUnits, DrawColor,
                    DrawLayer );

            // LastMaxInnerY still holds the previous render's content height here, because it is
            // reset and measured again in the loop below.
            Scrollbar.MaxScrollingOffset = LastMaxInnerY - childBounds.height;
            Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition,
                MousePositionFromTopLeft );

            innerY += TopOffsetY;

            float buttonOffsetX = innerX;
            float buttonOffsetY = innerY;

            // Rows wrap against a limit 26 pixels narrower than the control.
            float innerXToUse = bounds.width - 26;

            LastMaxInnerY = 0;

            // Tiles fade and cull between these two edges: the top sits below the top offset, and
            // the bottom is the control's bottom edge.
            float effectiveScrollingTop = bounds.y + TopOffsetY;
            float effectiveScrollingBottom = bounds.yMax;

            int rowsRenderedAlready = 0;
            // Layout walks every item, including hidden ones. With ItemWidth 64 and a width of
            // 300, the limit is 274: tiles sit at x = 0, 64, 128 and 192, then the fourth advance
            // reaches 256, and 256 + 64 >= 274 wraps to a new row.
            for (int i = 0; i < items.Count; i++)
            {
                TextLine line = items[i];
                Rect childBounds = new Rect( bounds.x + buttonOffsetX, bounds.y + buttonOffsetY,
                    ItemWidth, ItemHeight );

                // This holds the unscrolled bottom edge of the latest tile, because the scroll
                // shift is applied only after it.
                LastMaxInnerY = buttonOffsetY + childBounds.height;

                if (!NeverShowScrollbar)
                    childBounds.y -= Scrollbar.CurrentScrollingOffset;

                // Cheap vertical overlap test against the control; the scrollbar's own checks
                // below decide drawing and fade alpha.
                if (lastAdjustedScreenBounds.y <= childBounds.yMax &&
                    lastAdjustedScreenBounds.yMax > childBounds.yMin)
                {
                    //Render the stuff
                    float halfHeightOfElement = childBounds.height / 2f;
                    if (Scrollbar.CalculateShouldDrawElementAtAll(childBounds.y, halfHeightOfElement, effectiveScrollingTop, 
                        effectiveScrollingBottom))
                    {
                        Color drawColorWithScrollbarAlphaAccountedFor = ColorMath.White;
                        drawColorWithScrollbarAlphaAccountedFor.a = Scrollbar.CalculateFadeColorAlpha( childBounds.y, 
                            halfHeightOfElement, effectiveScrollingTop, effectiveScrollingBottom );
                        
                        // A per-line style overrides the control's style. A highlighted tile with
                        // neither highlight style falls through to the normal style.
                        if ((HighlightedIndex == i && (HighlightedItemStyle != null || line.defHighlighted != null)))
                            R.Draw9PartSprite(line.defHighlighted == null ? HighlightedItemStyle : line.defHighlighted,
                                Mathf.RoundToInt(childBounds.x), Mathf.RoundToInt(childBounds.y),
                                Mathf.RoundToInt(childBounds.width), Mathf.RoundToInt(childBounds.height),
                                true, DrawIn.ScreenUnits,
                                DrawColor * drawColorWithScrollbarAlphaAccountedFor, DrawLayer);
                        else if(NonHighlightedItemStyle != null || line.defNormal != null)
                            R.Draw9PartSprite(line.defNormal == null ? NonHighlightedItemStyle : line.defNormal,
                                Mathf.RoundToInt(childBounds.x), Mathf.RoundToInt(childBounds.y),
                                Mathf.RoundToInt(childBounds.width), Mathf.RoundToInt(childBounds.height),
                                true, DrawIn.ScreenUnits,
                                DrawColor * drawColorWithScrollbarAlphaAccountedFor, DrawLayer);

                        // Null or empty primary text is skipped; only the box and images are
                        // drawn.
                        if (line.DrawnText != "" && line.DrawnText != null)
                        {
                            ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(
                                new Rect(childBounds.x + TextOffset.X, childBounds.y + 0 + TextOffset.Y,
                                         childBounds.width - 2, childBounds.height + 0),
                                line.DrawnText, line.DrawnFontType, line.DrawnFontCharacterSize,
                                CenterTextHorizontally, CenterTextVertically, line.InnerColor * DrawColor * drawColorWithScrollbarAlphaAccountedFor, DrawLayer);
                        }

                        // Right alignment measures the text and ends it 20 pixels left of the
                        // tile's right edge. A tile ending at 300 with text 50 wide puts x at 230,
                        // and horizontal centering is turned off for it.
                        if (line.SecondaryText.Length > 0)
                        {
                            float xValueToPassIn = childBounds.x + SecondaryTextOffset.X;
                            if (RightAlignSecondaryText)
                            {
                                ZenmevelSize size = R.MeasureSpriteText(line.SecondaryText, SecondaryFontType, SecondaryFontCharacterSize);
                                xValueToPassIn = childBounds.xMax - size.Width - 20f;
                            }
                            ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(
                                new Rect(xValueToPassIn, childBounds.y + 0 + SecondaryTextOffset.Y,
                                         childBounds.width - 2, childBounds.height + 0),
                                line.SecondaryText, SecondaryFontType, SecondaryFontCharacterSize,
                                CenterTextHorizontally && !RightAlignSecondaryText, CenterTextVertically,line.InnerColor * DrawColor * drawColorWithScrollbarAlphaAccountedFor, DrawLayer);
                        }

                        // The image follows the same centering flags as the text, then ImageOffset
                        // shifts it.
                        if (line.Image != null)
                        {
                            var spriteCenterOffsetX = CenterTextHorizontally ? childBounds.width / 2 - line.Image.SpriteWidth / 2 : 0;
                            var spriteCenterOffsetY = CenterTextVertically ? childBounds.height / 2 - line.Image.SpriteHeight / 2 : 0;
                            // A positive HueShift switches the draw to the HSV shader; zero or
                            // less draws normally.
                            if (line.HueShift > 0)
                                R.NextHueShift = line.HueShift;
                            Game.Instance.renderer.DrawImageScaled(line.Image,
                                Mathf.RoundToInt(childBounds.x + spriteCenterOffsetX + ImageOffset.X),
                                Mathf.RoundToInt(childBounds.y + spriteCenterOffsetY + ImageOffset.Y),
                                DrawColor * drawColorWithScrollbarAlphaAccountedFor,
                                line.HueShift > 0 ? ShaderType.HSV : ShaderType.Normal, 0, 0, ImageScale,
                                DrawFrom.UpperLeftScreen, DrawLayer);
                        }

                        // The overlay is centered only horizontally, sits at the tile's top, and
                        // ignores ImageOffset.
                        if ( line.OverlayImage != null )
                        {
                            var spriteCenterOffsetX = CenterTextHorizontally ? childBounds.width / 2 - line.OverlayImage.SpriteWidth / 2 : 0;
                            var spriteCenterOffsetY = 0;

                            Game.Instance.renderer.DrawImageScaled( line.OverlayImage,
                                Mathf.RoundToInt( childBounds.x + spriteCenterOffsetX),
                                Mathf.RoundToInt( childBounds.y + spriteCenterOffsetY),
                                DrawColor * drawColorWithScrollbarAlphaAccountedFor,
                                ShaderType.Normal, 0, 0, ImageScale,
                                DrawFrom.UpperLeftScreen, DrawLayer );
                        }

                    }
                }

                // Advancing even for culled tiles keeps every position the same whatever the
                // scroll offset is.
                buttonOffsetX += childBounds.width; //this is the same whether or not we are rendering it

                // Wraps when the next tile would reach the limit, and adds the row height plus
                // SpacingBetweenRowsY.
                if ( buttonOffsetX + childBounds.width >= innerXToUse )
                {
                    buttonOffsetX = innerX;
                    rowsRenderedAlready++;
                    buttonOffsetY += childBounds.height;
                    buttonOffsetY += SpacingBetweenRowsY;
                }

                // The scrolled rect is stored even for culled tiles; OnInput requires the point to
                // be inside the control, so off-screen tiles cannot be clicked.
                line.LastAdjustedScreenBounds = childBounds;

                // Mouseover fires during render, once per tile under the mouse, and only while the
                // mouse is inside the control.
                if ( CanReceiveMouseInput && mouseIsOver && this.itemMouseoverDelegate != null &&
                    childBounds.Contains( MousePositionFromTopLeft ) )
                {
                    this.itemMouseoverDelegate( line );
                    fullyDeselectedThisFrame = true;
                }
            }

            // Fires on every render in which no tile was hovered, not only when hovering first
            // stops.
            if (!fullyDeselectedThisFrame && this.lackOfMouseoverActivityDelegate != null)
                this.lackOfMouseoverActivityDelegate();

            // buttonOffsetY already included TopOffsetY, and it is added again here: a last tile
            // ending at 140 with TopOffsetY 12 gives 152. With no items the result is just
            // TopOffsetY.
            LastMaxInnerY += TopOffsetY;
        }
        /// <summary>
        /// All drawing happens in RenderNonGUI; this IMGUI pass does nothing.
        /// </summary>
        public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
        {
        }
        public override bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent )
        {
            // Returning false leaves the wheel event for other controls when the pointer is
            // outside this control's last rect.
            if ( !lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
                return false;

            Scrollbar.HandleMouseWheel( MouseWheelDelta );

            return true;
        }
        public override void HandleMouseWheel( float MouseWheelDelta )
        {
            // This overload has no position, so it always scrolls.
            Scrollbar.HandleMouseWheel( MouseWheelDelta );
        }
        #endregion Methods

        #region Instance Data
        private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate = null; 
        private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate = null; 
        private ZenmevelLackOfMouseoverActivityDelegate lackOfMouseoverActivityDelegate = null; 

        /// <summary>
        /// Time.time of the last click that hit a tile; it is compared against the 0.3-second
        /// double-click window.
        /// </summary>
        private float lastClicked = 0;
        private bool resetScrollPositionNext = false;

        public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelTextWhite;
        public Sprite9PartMeshDefinition HighlightedItemStyle = Game.defButtonClear;
        public Sprite9PartMeshDefinition NonHighlightedItemStyle = Game.defButtonClear;

        /// <summary>
        /// -1 highlights no tile, since no loop index matches it.
        /// </summary>
        public int HighlightedIndex = -1;

        /// <summary>
        /// RenderNonGUI overwrites this every frame; it is public and can be read from outside.
        /// </summary>
        public Rect lastAdjustedScreenBounds;

        private List<TextLine> items = new List<TextLine>();

        public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;
        public ZenmevelPoint SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;
        public ZenmevelPoint ImageOffset = ZenmevelPoint.ZeroZeroPoint;
        public float ImageScale = 1f;
        public BitmapFontType SecondaryFontType = BitmapFontType.ZektonWhiteBold;
        public float SecondaryFontCharacterSize = 12f;
        public bool RightAlignSecondaryText;

        public bool CenterTextHorizontally = true;
        public bool CenterTextVertically = false;

        public bool CenterSecondaryTextHorizontally = true;
        public bool CenterSecondaryTextVertically = true;

        /// <summary>
        /// Every tile takes this size, and the wrap and row steps are computed from it.
        /// </summary>
        public int ItemWidth = 64;
        public int ItemHeight = 64;

        /// <summary>
        /// Pushes the first row down and moves the top of the fade region.
        /// </summary>
        public int TopOffsetY = 12;
        public int SpacingBetweenRowsY = 0;
        public int OverridingHeightForEmptyLines = 0;

        public ZenmevelScrollbarVertical Scrollbar;
        public bool NeverShowScrollbar = false;

        public bool ScrollToBottomOnNextDraw = false;

        /// <summary>
        /// Content height from the last render; the next render subtracts the height read at that
        /// step from it to get the scrollbar's maximum offset.
        /// </summary>
        public float LastMaxInnerY = 0;
        #endregion Instance Data

    }
