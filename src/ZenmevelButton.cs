/*
 * A clickable GUI control that draws a nine-part box, optional layered images and two text
 * strings, and turns mouse presses or keyboard confirms into click callbacks. RenderNonGUI
 * registers the control for input in its draw layer and stores its screen rectangle in
 * lastAdjustedScreenBounds. OnInput then hit-tests against that rectangle, so a button reacts only
 * where it was last drawn. The positions of the main and overlay text are measured once and
 * cached, and an X of -100000 marks a cache as stale; SetText, SetFont and SetOverlayText reset
 * that marker. IsMouseDown is the shared press latch: OnInput sets it, and OnPreShow or a later
 * release clears it.
 */
using System;
using UnityEngine;

public class ZenmevelButton : AbstractZenmevelControl
{
    /// <summary>
    /// Public size presets for callers laying out buttons. The text-drawing code below compares the
    /// child height with the literal 26, the same value as DEFAULT_TAB_HEIGHT and
    /// DEFAULT_LINE_HEIGHT, to decide whether to add an extra 2-pixel downward nudge.
    /// </summary>
    public const int DEFAULT_TAB_WIDTH = 140;
    public const int DEFAULT_TAB_HEIGHT = 26;
    public const int DEFAULT_LINE_HEIGHT = 26;
    public const int DEFAULT_PARTIAL_HEIGHT = 34;
    public const int DEFAULT_FULL_BUTTON_WIDTH = 190;
    public const int DEFAULT_FULL_BUTTON_HEIGHT = 40;
    public const int FREESTANDING_SPACER_X = 45;
    public const int FREESTANDING_SPACER_Y = 15;
    public const int FREESTANDING_LARGE_WIDTH = 200;
    public const int FREESTANDING_LARGE_HEIGHT = 60;
    public const int FREESTANDING_SMALL_WIDTH = 134;
    public const int FREESTANDING_SMALL_HEIGHT = 44;

    //Style
    public IGameImage UnderlayImage;
    /// <summary>
    /// Drawn instead of UnderlayImage while the button is highlighted, using its own offset. Unlike
    /// the overlay there is no fallback, so a null here means no underlay is drawn while
    /// highlighted.
    /// </summary>
    public IGameImage UnderlayImageToUseWhenHighlighted;

    /// <summary>
    /// Up to four middle images, drawn in order between the underlay and the main text. Each one is
    /// either centered in childBounds or placed at the top-left corner, and then shifted by its own
    /// offset.
    /// </summary>
    public IGameImage MiddleImage;
    public IGameImage MiddleImage2;
    public IGameImage MiddleImage3;
    public IGameImage MiddleImage4;

    public IGameImage OverlayImage;
    public IGameImage OverlayImage2;
    /// <summary>
    /// Replaces OverlayImage only while the button is highlighted and only when this is non-null;
    /// otherwise the normal overlay is still drawn.
    /// </summary>
    public IGameImage OverlayImageToUseWhenHighlighted;
    /// <summary>
    /// Screen rectangle from the most recent RenderNonGUI, which OnInput uses for hit-testing and
    /// mouseover. Before the first render it is the zero Rect, whose Contains is false for every
    /// point, so no mouse press can register.
    /// </summary>
    public Rect lastAdjustedScreenBounds;
    public bool OverlayTextUsesDrawColorAlso = true;
    private string overlayText = "";
    public Color OverlayTextColor = ColorMath.MenuTextColor;
    public ZenmevelPoint OverlayTextOffset = ZenmevelPoint.Create(0,0);
    /// <summary>
    /// Cached position of the overlay text inside the button; an X of -100000 means it must be
    /// measured again at the next render. Only SetOverlayText resets it, so a later change to
    /// OverlayFontType or OverlayCharacterSize takes effect only after another SetOverlayText call.
    /// </summary>
    private ZenmevelPoint OverlayFontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    private ZenmevelSize OverlayTextSize = ZenmevelSize.Create(0, 0);
    public BitmapFontType OverlayFontType = BitmapFontType.ZektonWhiteBold;
    public float OverlayCharacterSize = 14;
    public ZenmevelPoint UnderlayImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint UnderlayImageToUseWhenHighlightedOffset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImageCentered = true;
    public ZenmevelPoint MiddleImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage2Centered = true;
    public ZenmevelPoint MiddleImage2Offset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage3Centered = true;
    public ZenmevelPoint MiddleImage3Offset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage4Centered = true;
    public ZenmevelPoint MiddleImage4Offset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint OverlayImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public bool OverlayImageCenterBeforeOffset = false;
    public ZenmevelPoint OverlayImage2Offset = ZenmevelPoint.ZeroZeroPoint;
    public bool SkipAllDrawing = false;
    public bool IsMainTextWordWrapped = false;
    /// <summary>
    /// A value above zero draws the overlay image through DrawImageScaled with this factor. The
    /// default of -1, or zero, draws it unscaled.
    /// </summary>
    public float OverlayImageScale = -1f;
    /// <summary>
    /// Multiplied into the incoming DrawColor at the start of each render; left at white, it
    /// changes nothing.
    /// </summary>
    public Color DiffuseColor = Color.white;


    /// <summary>
    /// Nine-part box drawn first, behind everything else. SelectedStyle is used while the button
    /// has keyboard focus or OverridingIsHighlighted is set, and UnselectedStyle otherwise; a null
    /// style draws no box.
    /// </summary>
    public Sprite9PartMeshDefinition SelectedStyle = Game.defButtonHighlighted;
    public Sprite9PartMeshDefinition UnselectedStyle = Game.defButton;

    private string text;
    public Color TextColor = ColorMath.MenuTextColor;
    public ZenmevelPoint TextOffset = ZenmevelPoint.Create(0, 0);
    public bool IsMainTextCentered = true;
    /// <summary>
    /// Cached position of the main text, relative to the control; -100000 in X marks it stale.
    /// SetText and SetFont reset it, but changing TextOffset, IsMainTextCentered or
    /// IsMainTextWordWrapped on its own does not cause a new measurement.
    /// </summary>
    private ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    public bool SuppressNormalFontDrawOffset = false;
    private ZenmevelSize TextSize = ZenmevelSize.Create( 0, 0 );
    public BitmapFontType FontType = BitmapFontType.ZektonWhiteBold;
    public float CharacterSize = 14;
    /// <summary>
    /// Line-broken copy of text, filled only when the cached offset is recomputed with word
    /// wrapping on.
    /// </summary>
    private string wordWrappedText;
    /// <summary>
    /// Selects the simpler input path in OnInput: a press fires the click delegate, but there is no
    /// release handling and no keyboard-confirm check.
    /// </summary>
    public bool IsRepeatButton = false;

    /// <summary>
    /// Press latch. While it is true, a new MouseDown on this button is ignored, and every OnInput
    /// call of a non-repeat button consumes the mouse-down event.
    /// </summary>
    public bool IsMouseDown = false;
    private ZenmevelButtonClickDelegate clickDelegate = null;

    /// <summary>
    /// Queued on the MouseUp that ends a press of a non-repeat button, even if the button was
    /// disabled in between.
    /// </summary>
    public ZenmevelButtonClickDelegate OnReleaseDelegate = null;
    public bool OmitMouseSupport = false;
    /// <summary>
    /// Forces the highlighted style, underlay and overlay, whatever the keyboard focus.
    /// </summary>
    public bool OverridingIsHighlighted = false;

    public void SetFont(BitmapFontType NewFontType, float NewCharacterSize)
    {
        this.FontType = NewFontType;
        this.CharacterSize = NewCharacterSize;

        // Resetting the marker makes the next RenderNonGUI measure the text again with the new
        // font and size.
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }
    public string GetText()
    {
        return this.text;
    }
    public void SetText(string NewText)
    {
        this.text = NewText;

        // Forces the next render to measure the new string, and to wrap it if wrapping is on. A
        // null or empty string simply skips drawing the main text.
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }
    public void SetOverlayText(string NewText)
    {
        this.overlayText = NewText;

        // Marks the overlay-text position as stale so it is centered again at the next render.
        this.OverlayFontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }

    public void RevertTextColorToDefault()
    {
        this.TextColor = ColorMath.AlmostWhite;
    }
    
    public override void OnPreShow()
    {
        // Clears any press latch left from an earlier showing, so the first press after showing is
        // accepted.
        this.IsMouseDown = false;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        // Repeat path: a press needs a mouse-down over the last drawn bounds while the button is
        // enabled and can receive mouse input. Keyboard confirm presses are not checked here.
        if (this.IsRepeatButton)
        {
            bool downOnButton = false;
            if (!this.OmitMouseSupport)
            {
                if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                    ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
                    !this.IsMouseDown)
                    downOnButton = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
            }
            downOnButton = this.IsEnabled && this.CanReceiveMouseInput ? downOnButton : false;

            if (downOnButton)
            {
                // Consumes the mouse-down through the shared input singleton, then latches the
                // press and queues the click. The flag passed is true when Unity reports mouse
                // button 1, the right button.
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                this.IsMouseDown = true;
                //mouse was pressed while over us
                if ( this.clickDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
                        
                // If the shared event now reports Used, the latch is cleared at once so the next
                // press can fire again. There is no MouseUp handling on this path to clear it any
                // other way.
                if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.Used)
                    this.IsMouseDown = false;
            }
        }
        else
        {

            bool downOnButton = false;
            if (!this.OmitMouseSupport)
            {
                if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                    ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
                    !this.IsMouseDown)
                    downOnButton = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
            }
            // Only the mouse part of the press depends on CanReceiveMouseInput; a keyboard confirm
            // below still counts.
            downOnButton = this.CanReceiveMouseInput ? downOnButton : false;

            // A keyboard confirm aimed at this control counts as a press. Clearing the manager's
            // field makes it fire only once.
            if (ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this)
            {
                downOnButton = true;
                ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
            }

            // A disabled button ignores both mouse and keyboard presses.
            downOnButton = this.IsEnabled ? downOnButton : false;

            // While the button is held, every mouse-down event that reaches it is consumed, not
            // only the one that started the press.
            if (downOnButton || this.IsMouseDown)
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

            if (downOnButton)
            {
                this.IsMouseDown = true;
                //mouse was pressed while over us, plus we are enabled (and not something else down already)
                if (this.clickDelegate != null)
                {
                    // During a cutscene or narrative the click runs at once, inside OnInput;
                    // otherwise it is handed to the GUI manager to be called later.
                    if (Game.Instance.GetIsCutsceneOrNarrativeActive())
                        this.clickDelegate.Invoke(ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
                    else
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
                }
            }
            else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp)
            {
                // Only a latched button fires OnReleaseDelegate. A mouse-up anywhere ends the
                // press, because no bounds check is made here.
                if (this.IsMouseDown)
                {
                    if (this.OnReleaseDelegate != null)
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.OnReleaseDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
                    this.IsMouseDown = false; //We release it even if NOT enabled, because our visual state might have changed... so best to play it safe. Shouldn't hurt anything.
                }
            }
        }

        // Mouseover is tested against the last drawn bounds. The flag passed is true only when the
        // button is enabled, can receive mouse input and has a click delegate.
        if (!this.OmitMouseSupport)
            this.TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled && this.clickDelegate != null );
    }
    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer,
        Color DrawColor,
        Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        // Returns before RegisterControlForInputInLayer, so a button with SkipAllDrawing is
        // neither drawn nor registered for input in this layer for this frame.
        if (this.SkipAllDrawing)
            return;

        if (this.DiffuseColor != Color.white)
            DrawColor = DrawColor * this.DiffuseColor;

        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        // Stored for OnInput, which hit-tests against the place where the button was last drawn.
        Rect screenBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = screenBounds;

        // Highlighting comes from keyboard focus or OverridingIsHighlighted, not from mouse hover.
        bool isHighlighted;
        if (ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus(this))
            isHighlighted = true;
        else
            isHighlighted = false;
        
        if (this.OverridingIsHighlighted)
            isHighlighted = true;


        Sprite9PartMeshDefinition myStyle = isHighlighted ? this.SelectedStyle : this.UnselectedStyle;
        if (myStyle != null)
            R.Draw9PartSprite(myStyle, Mathf.RoundToInt(screenBounds.x), Mathf.RoundToInt(screenBounds.y), Mathf.RoundToInt(screenBounds.width), Mathf.RoundToInt(screenBounds.height),
                true, DrawIn.ScreenUnits, DrawColor, DrawLayer);


        IGameImage myUnderlayImage;
        ZenmevelPoint myUnderlayOffset;
        if (isHighlighted)
        {
            myUnderlayImage = this.UnderlayImageToUseWhenHighlighted;
            myUnderlayOffset = this.UnderlayImageToUseWhenHighlightedOffset;
        }
        else
        {
            myUnderlayImage = this.UnderlayImage;
            myUnderlayOffset = this.UnderlayImageOffset;
        }
        float myX;
        float myY;
        // The underlay and the middle images use the DrawImage overload that takes no color
        // argument, unlike the overlays below, which pass DrawColor.
        if (myUnderlayImage != null)
        {
            myX = myUnderlayOffset.X;
            myY = myUnderlayOffset.Y;
            Game.Instance.renderer.DrawImage(myUnderlayImage, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawFrom.UpperLeftScreen, DrawLayer);
        }

        if ( this.MiddleImage != null )
        {
            // Centering uses childBounds, not screenBounds. For a child area 190 wide and a sprite
            // 32 wide, the image starts at 95 - 16 = 79 pixels from the left edge, plus
            // MiddleImageOffset.X.
            myX = (this.IsMiddleImageCentered ? this.childBounds.width / 2 - this.MiddleImage.SpriteWidth / 2 : 0) + this.MiddleImageOffset.X;
            myY = (this.IsMiddleImageCentered ? this.childBounds.height / 2 - this.MiddleImage.SpriteHeight / 2 : 0) + this.MiddleImageOffset.Y;
            Game.Instance.renderer.DrawImage(this.MiddleImage, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawFrom.UpperLeftScreen, DrawLayer);
        }
        if (this.MiddleImage2 != null)
        {
            myX = (this.IsMiddleImage2Centered ? this.childBounds.width / 2 - this.MiddleImage2.SpriteWidth / 2 : 0) + this.MiddleImage2Offset.X;
            myY = (this.IsMiddleImage2Centered ? this.childBounds.height / 2 - this.MiddleImage2.SpriteHeight / 2 : 0) + this.MiddleImage2Offset.Y;
            Game.Instance.renderer.DrawImage(this.MiddleImage2, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawFrom.UpperLeftScreen, DrawLayer);
        }
        if (this.MiddleImage3 != null)
        {
            myX = (this.IsMiddleImage3Centered ? this.childBounds.width / 2 - this.MiddleImage3.SpriteWidth / 2 : 0) + this.MiddleImage3Offset.X;
            myY = (this.IsMiddleImage3Centered ? this.childBounds.height / 2 - this.MiddleImage3.SpriteHeight / 2 : 0) + this.MiddleImage3Offset.Y;
            Game.Instance.renderer.DrawImage(this.MiddleImage3, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawFrom.UpperLeftScreen, DrawLayer);
        }
        if (this.MiddleImage4 != null)
        {
            myX = (this.IsMiddleImage4Centered ? this.childBounds.width / 2 - this.MiddleImage4.SpriteWidth / 2 : 0) + this.MiddleImage4Offset.X;
            myY = (this.IsMiddleImage4Centered ? this.childBounds.height / 2 - this.MiddleImage4.SpriteHeight / 2 : 0) + this.MiddleImage4Offset.Y;
            Game.Instance.renderer.DrawImage(this.MiddleImage4, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawFrom.UpperLeftScreen, DrawLayer);
        }

        if (this.text != null && this.text.Length > 0)
        {
            // The cached wrapped copy is used only when wrapping is on; when the cache is stale,
            // the branch below replaces it before drawing.
            string textToDraw = this.IsMainTextWordWrapped ? this.wordWrappedText : this.text;
            if (this.FontDrawOffset.X == -100000)
            {
                // The wrapping width is the drawn width minus 20, for example 170 pixels for a
                // button 190 wide. The result is stored in wordWrappedText so later frames skip
                // the wrap.
                if (this.IsMainTextWordWrapped)
                {
                    textToDraw = this.text;
                    this.TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref textToDraw, Mathf.RoundToInt( screenBounds.width ) - 20, this.FontType, this.CharacterSize);
                    this.wordWrappedText = textToDraw;
                    // TextOffset is subtracted here and added again when drawing, so the net shift
                    // is half of it. With a child area 190 wide, text 90 wide and TextOffset.X of
                    // 10, the offset is (190 - 10 - 90) / 2 = 45 and the text lands at 55, five
                    // pixels right of the 50 it gets with no offset. Vertical centering is always
                    // applied; horizontal centering only when IsMainTextCentered is set.
                    this.FontDrawOffset = ZenmevelPoint.Create(this.IsMainTextCentered ? (int)Mathf.Round((this.childBounds.width - this.TextOffset.X - this.TextSize.Width) / 2) : 0,
                        (int)Mathf.Round((this.childBounds.height - this.TextOffset.Y - this.TextSize.Height) / 2));
                }
                else
                {
                    // Unwrapped text is measured as a single string, and the same centering rule
                    // applies.
                    this.TextSize = Game.Instance.renderer.MeasureSpriteText(textToDraw, this.FontType, this.CharacterSize);
                    this.FontDrawOffset = ZenmevelPoint.Create(this.IsMainTextCentered ? (int)Mathf.Round((this.childBounds.width - this.TextOffset.X - this.TextSize.Width) / 2) : 0,
                        (int)Mathf.Round((this.childBounds.height - this.TextOffset.Y - this.TextSize.Height) / 2));
                }
            }

            // With SuppressNormalFontDrawOffset set, the text starts at the top-left corner plus
            // TextOffset and is not centered.
            ZenmevelPoint myOffsetToUse = this.SuppressNormalFontDrawOffset ? ZenmevelPoint.ZeroZeroPoint : this.FontDrawOffset;
            // Any child height other than exactly 26 adds 2 pixels downward. A button 40 tall with
            // text 14 tall draws at screen y + 13 + 2.
            Game.Instance.renderer.DrawSpriteText(textToDraw,
                (int)Mathf.Round(screenBounds.x + myOffsetToUse.X + this.TextOffset.X),
                (int)Mathf.Round(screenBounds.y + myOffsetToUse.Y + this.TextOffset.Y + (this.childBounds.height==26 ? 0 : 2)),
                this.CharacterSize, this.TextColor * DrawColor, this.FontType, DrawIn.ScreenUnits, DrawLayer);
        }

        IGameImage myOverlay = this.OverlayImage;
        if (isHighlighted && this.OverlayImageToUseWhenHighlighted != null)
            myOverlay = this.OverlayImageToUseWhenHighlighted;
        if ( myOverlay != null )
        {
            myX = this.OverlayImageOffset.X;
            myY = this.OverlayImageOffset.Y;
            // With OverlayImageCenterBeforeOffset set, the offset is added on top of centering
            // within childBounds; otherwise it is measured from the top-left corner.
            if ( this.OverlayImageCenterBeforeOffset )
            {
                myX += this.childBounds.width / 2 - myOverlay.SpriteWidth / 2;
                myY += this.childBounds.height / 2 - myOverlay.SpriteHeight / 2;
            }
            if (this.OverlayImageScale > 0)
                Game.Instance.renderer.DrawImageScaled(myOverlay, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawColor, ShaderType.Normal, 0, 0, this.OverlayImageScale, DrawFrom.UpperLeftScreen, DrawLayer);
            else
                Game.Instance.renderer.DrawImage(myOverlay, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
        }
        if (this.OverlayImage2 != null)
        {
            myX = this.OverlayImage2Offset.X;
            myY = this.OverlayImage2Offset.Y;
            Game.Instance.renderer.DrawImage(this.OverlayImage2, Mathf.RoundToInt(screenBounds.x + myX), Mathf.RoundToInt(screenBounds.y + myY), DrawColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
        }

        // Overlay text is centered on both axes in childBounds without the TextOffset adjustment
        // used for the main text, and OverlayTextOffset is then added as a plain shift.
        if (this.overlayText != null && this.overlayText.Length > 0)
        {
            string textToDraw = this.overlayText;
            if (this.OverlayFontDrawOffset.X == -100000)
            {
                this.OverlayTextSize = Game.Instance.renderer.MeasureSpriteText(textToDraw, this.OverlayFontType, this.OverlayCharacterSize);
                this.OverlayFontDrawOffset = ZenmevelPoint.Create((int)Mathf.Round((this.childBounds.width - this.OverlayTextSize.Width) / 2),
                    (int)Mathf.Round((this.childBounds.height - this.OverlayTextSize.Height) / 2));
            }
            // When OverlayTextUsesDrawColorAlso is false, the text keeps OverlayTextColor
            // unchanged, unaffected by DrawColor or DiffuseColor.
            Game.Instance.renderer.DrawSpriteText(textToDraw,
                (int)Mathf.Round(screenBounds.x + this.OverlayFontDrawOffset.X + this.OverlayTextOffset.X), (int)Mathf.Round(screenBounds.y + this.OverlayFontDrawOffset.Y + this.OverlayTextOffset.Y),
                this.OverlayCharacterSize,
                this.OverlayTextUsesDrawColorAlso ? this.OverlayTextColor * DrawColor : this.OverlayTextColor,
                this.OverlayFontType, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    /// <summary>
    /// The click delegate also decides whether mouseover reports the button as interactive. With a
    /// null delegate, presses are still latched and consumed, but nothing is queued.
    /// </summary>
    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate )
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition,
            Vector3 MousePositionFromTopLeft )
    {
        //Legacy, do nothing
    }
}
