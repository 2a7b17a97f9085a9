/*
 * Draws a vertical list of text lines inside a control's bounds, scrolling it with an optional
 * vertical scrollbar and reporting clicks and mouseovers on single lines. Text can be added as
 * whole TextLine items, or wrapped to a width and split into one item per line, carrying an inline
 * color tag from each line to the next. RenderNonGUI stacks the items top to bottom, skips or
 * fades those outside the visible band, and stores each item's screen rectangle along with the
 * total content height in LastMaxInnerY. OnInput hit-tests against the rectangles from the last
 * draw, so drawing must happen before clicks resolve. Scroll requests are flags that take effect
 * on the next draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class ZenmevelButtonTextlineSet : AbstractZenmevelControl {

        /// <summary>
        /// This is the only backing list; GetItems returns it directly, so callers can change it in
        /// place.
        /// </summary>
        private readonly List<TextLine> items = new List<TextLine>();

        public Sprite9PartMeshDefinition Style = null;

        public bool CenterTextHorizontally = true;
        public bool CenterTextVertically = false;
        public bool CenterSecondaryTextHorizontally = true;
        public bool CenterSecondaryTextVertically = true;
        public int SpacingBetweenItems = 0;

        public Sprite9PartMeshDefinition CustomBoxStyle = null;
        public bool DrawBoxStyleAroundActualTextSizeOnly = false;
        public int DrawBoxStyleAroundActualTextSize_BufferXLeft = 0;
        public int DrawBoxStyleAroundActualTextSize_BufferXRight = 0;
        public int DrawBoxStyleAroundActualTextSize_BufferY = 0;

        /// <summary>
        /// Extra width added to each line's text rectangle at draw time, on top of the row width.
        /// </summary>
        public int AddedWidthOnTextDraw = 10;

        public Vector2 ImageOffset = new Vector2( 0, 0 );
        public Vector2 TextOffset = new Vector2( 0, 0 );
        public Vector2 SecondaryTextOffset = new Vector2( 0, 0 );

        public bool NeverShowScrollbar = false;

        public bool ScrollToBottomOnNextDraw = false;

        /// <summary>
        /// OnInput ignores clicks while this is null.
        /// </summary>
        private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate = null;
        private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate = null;
        private bool resetScrollPositionNext = false;

        public ZenmevelScrollbarVertical Scrollbar;

        /// <summary>
        /// Time of the last click that hit an item, used to detect double clicks.
        /// </summary>
        private float lastClicked;

        public int TopOffsetY = 12;
        public int OverridingHeightForEmptyLines = 0;

        /// <summary>
        /// This is the content height from the most recent draw, including the top offset added
        /// before and after the rows. Owners read it to size the control, and the next draw reads
        /// it to set the scroll range.
        /// </summary>
        public float LastMaxInnerY = 0;

        /// <summary>
        /// Set on every draw and used by OnInput and the wheel handler to decide whether the mouse
        /// is over the control.
        /// </summary>
        public Rect lastAdjustedScreenBounds;

        public ZenmevelButtonTextlineSet() {
            this.Scrollbar = new ZenmevelScrollbarVertical();
        }

        public void SetItems( IEnumerable<TextLine> Items ) {
            items.Clear();
            // A null sequence leaves the list empty rather than throwing.
            if ( Items != null )
                items.AddRange( Items );
        }

        public void AddAndWrapTextAsIndependentItems( string Text, float MaxWidth, BitmapFontType FontType, float CharacterSize ) {
            string result = Text;
            // Word wrapping inserts newlines into result, and the split below turns each wrapped
            // line into its own item.
            Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref result, MaxWidth, FontType, CharacterSize );

            string[] texts = result.Split( '\n' );
            string currentColor = "";
            string current = "";
            for ( int i = 0; i < texts.Length; i++ ) {
                current = texts[i];
                // A line that opens with its own tag drops the carried tag, so the two tags are
                // not stacked.
                if ( current.StartsWith( "[#" ) )
                    currentColor = "";
                items.Add( new TextLine( currentColor + current, FontType, CharacterSize, ColorMath.White, 10000 ) );
                int lastTag = current.LastIndexOf( "[#" );
                // The 9-character substring at the last "[#" is carried to the next line only when
                // at least one more character follows it. Example: on a 20-character line, a tag
                // at index 5 is carried (5 < 11), but a tag at index 11 is not.
                if ( lastTag >= 0 && lastTag < current.Length - 9 )
                    currentColor = current.Substring( lastTag, 9 );
            }
        }

        public List<TextLine> GetItems() {
            return items;
        }

        public void AddItem( TextLine NewItem ) {
            items.Add( NewItem );
        }
        public void PrependItem( TextLine NewItem ) {
            items.Insert(0, NewItem);
        }

        public void ClearItems() {
            items.Clear();
        }

        public void RemoveItem( TextLine ItemToRemove ) {
            // Only the first matching entry is removed.
            if ( items.Contains( ItemToRemove ) )
                items.Remove( ItemToRemove );
        }

        public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate ) {
            this.itemClickedDelegate = NewItemClickedDelegate;
        }

        public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate ) {
            this.itemMouseoverDelegate = NewItemMouseoverDelegate;
        }

        public void ResetScrollPosition() {
            // This only sets a flag; RenderNonGUI applies the reset on the next draw.
            this.resetScrollPositionNext = true;
        }

        public override void OnPreShow() {
            Scrollbar.OnPreShow();
        }

        public override void OnInput( Vector3 MousePositionFromTopLeft ) {
            if ( this.CanReceiveMouseInput && this.IsEnabled && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && this.itemClickedDelegate != null && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft) ) {

                bool isDoubleClick = false;
                // A hit within 0.3 seconds of the last click that landed on an item counts as a
                // double click.
                if( Time.time - lastClicked < 0.3 ) {
                    isDoubleClick = true;
                }

                bool handledClick = false;
                // Every item whose last rectangle holds the mouse gets a queued delegate call, so
                // overlapping rectangles can queue more than one.
                for( int i = 0; i < items.Count; i++ ) {
                    TextLine forLine = items[i];
                    if ( forLine.LastAdjustedScreenBounds.Contains(MousePositionFromTopLeft) ) {
                        handledClick = true;
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(itemClickedDelegate,forLine,isDoubleClick,ZenmevelMouseInput.Instance.ForGUI_GetClickType()==ClickType.Right);
                    }
                }

                if ( handledClick ) {
                    lastClicked = Time.time;
                }

            }

            if ( !NeverShowScrollbar )
                Scrollbar.OnInput( MousePositionFromTopLeft );
        }

        public override void HandleMouseWheel( float MouseWheelDelta ) {
            Scrollbar.HandleMouseWheel( MouseWheelDelta );
        }

        public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
            // Registration repeats on every draw, so the control takes input only in frames where
            // it is drawn.
            DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
            Rect myBounds = GetBounds(ParentBounds);
            this.lastAdjustedScreenBounds = myBounds;

            bool isInBounds = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);

            if ( Style != null ) {
                R.Draw9PartSprite( Style,
                    Mathf.RoundToInt( myBounds.x ),
                    Mathf.RoundToInt(myBounds.y),
                    Mathf.RoundToInt(myBounds.width),
                    Mathf.RoundToInt(myBounds.height),
                    true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
            }

            if(CustomBoxStyle!=null && DrawBoxStyleAroundActualTextSizeOnly && items.Count>0) {
                R.Draw9PartSprite(CustomBoxStyle,
                    Mathf.RoundToInt(myBounds.x - DrawBoxStyleAroundActualTextSize_BufferXLeft),
                    Mathf.RoundToInt(myBounds.y - DrawBoxStyleAroundActualTextSize_BufferY),
                    Mathf.RoundToInt(myBounds.width + DrawBoxStyleAroundActualTextSize_BufferXLeft + DrawBoxStyleAroundActualTextSize_BufferXRight),
                    Mathf.RoundToInt(LastMaxInnerY > myBounds.height ? myBounds.height : LastMaxInnerY) + DrawBoxStyleAroundActualTextSize_BufferY + DrawBoxStyleAroundActualTextSize_BufferY,
                    true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
            }

            float currentPosX = 0;
            float currentPosY = 0;
            if ( !NeverShowScrollbar ) {

                // Scroll-to-bottom is applied before the reset, so if both flags are set in one
                // frame the offset ends at 0. It also uses the maximum offset from the previous
                // frame, because that value is updated below.
                if ( ScrollToBottomOnNextDraw ) {
                    Scrollbar.CurrentScrollingOffset = Scrollbar.MaxScrollingOffset;
                    ScrollToBottomOnNextDraw = false;
                }

                if ( resetScrollPositionNext ) {
                    Scrollbar.CurrentScrollingOffset = 0;
                    resetScrollPositionNext = false;
                }

                // This uses the previous draw's content height. When the content fits, the value
                // is zero or negative.
                Scrollbar.MaxScrollingOffset = LastMaxInnerY - this.childBounds.height;
                Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
            } else {
                // With no scrollbar, positions start at zero, and myBounds is added in
                // returnBounds.
                currentPosX = 0;
                currentPosY = 0;
            }

            currentPosY += TopOffsetY;

            float startingXPos = currentPosX;
            float startingYPos = currentPosY;

            // Each row is drawn 26 pixels narrower than the control.
            float width = myBounds.width - 26;

            LastMaxInnerY = 0;
            float miniMinY = myBounds.y + TopOffsetY; //We really want to avoid drawing these things if they would be offscreen (because of performance concerns)
            float miniMaxY = myBounds.yMax;

            int numDrawn = 0;
            for ( int index = 0; index < items.Count; index++ ) {
                var singleRenderWindow = items[index];
                
                int height;

                // Empty lines can use OverridingHeightForEmptyLines, so blank spacer lines take a
                // fixed height.
                if ( singleRenderWindow.DrawnText != null && singleRenderWindow.DrawnText.Length > 0 )
                    height = singleRenderWindow.TextSize.Height;
                else {
                    if ( OverridingHeightForEmptyLines != 0 )
                        height = OverridingHeightForEmptyLines;
                    else
                        height = singleRenderWindow.TextSize.Height;
                }
                Rect returnBounds = new Rect(myBounds.x + startingXPos, myBounds.y + startingYPos, width, height);
                
                // This is worked out before the scroll offset is applied, so the content height
                // does not change with scrolling.
                LastMaxInnerY = startingYPos + returnBounds.height;

                if ( !NeverShowScrollbar )
                    returnBounds.y -= Scrollbar.CurrentScrollingOffset;

                if ( singleRenderWindow.DrawnText != null && singleRenderWindow.DrawnText != "" ) {

                    float forTextX = returnBounds.xMin + TextOffset.x;
                    float forTextY = returnBounds.yMin + TextOffset.y;
                    
                    // Half the row height, used as the margin when culling rows and fading them at
                    // the visible band's edges.
                    float halfHeight = returnBounds.height / 2;
                    if ( halfHeight > 18 ) //to stop huge outliers, which still look funny, but less funny
                        halfHeight = 18;

                    // Rows outside the band between miniMinY and miniMaxY are skipped. Rows near
                    // its edges are drawn with reduced alpha.
                    if ( Scrollbar.CalculateShouldDrawElementAtAll( forTextY, halfHeight, miniMinY, miniMaxY ) ) {
                        var forColor = ColorMath.White;
                        forColor.a = Scrollbar.CalculateFadeColorAlpha( forTextY, halfHeight, miniMinY, miniMaxY );
                        ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( new Rect( forTextX, forTextY + 0, returnBounds.width + this.AddedWidthOnTextDraw, returnBounds.height + 0 ), singleRenderWindow.DrawnText, singleRenderWindow.DrawnFontType, singleRenderWindow.DrawnFontCharacterSize, CenterTextHorizontally, CenterTextVertically, singleRenderWindow.InnerColor * DrawColor * forColor, DrawLayer );
                    }
                }

                numDrawn++;
                // Rows advance by their height plus SpacingBetweenItems, whether or not they were
                // drawn.
                startingYPos += returnBounds.height + SpacingBetweenItems;

                // The rectangle is stored even for rows that were not drawn, so OnInput can still
                // match a scrolled-away row by its position.
                singleRenderWindow.LastAdjustedScreenBounds = returnBounds;
                //I want this separate, don't combine it with "if"
                if ( CanReceiveMouseInput && isInBounds != false && itemMouseoverDelegate != null ) {
                    if ( returnBounds.Contains( MousePositionFromTopLeft ) )
                        itemMouseoverDelegate( singleRenderWindow );
                }
            }

            // Example: TopOffsetY 12 and three 20-pixel lines with no spacing give 12 + 60 = 72,
            // then 84 after adding the bottom padding.
            LastMaxInnerY += TopOffsetY;
                
        }

        /// <summary>
        /// Left empty; all drawing for this control happens in RenderNonGUI.
        /// </summary>
        public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {

        }

    public override bool HandleMouseWheel(float MouseWheelDelta,Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent)
    {
        // This overload scrolls only when the mouse is over the last drawn bounds, and returns
        // true when it has used the wheel. The single-argument overload above scrolls no matter
        // where the mouse is.
        if(!lastAdjustedScreenBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent)) {
            return false;
        } else {
            Scrollbar.HandleMouseWheel(MouseWheelDelta);
            return true;
        }
    }
}
