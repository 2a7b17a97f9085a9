/*
 * Draws either a block of text taken from a character double buffer or, when an image is set, that
 * image alone, and turns mouse-down or keyboard-confirm presses into a queued click delegate call.
 * The sizing methods measure the buffered text, write width and height into childBounds and keep
 * the wrapped string in sizedStringToShow. RenderNonGUI draws that string once and then clears it;
 * without a sizing call beforehand, it draws the buffer content directly. RenderNonGUI also
 * records the screen bounds that OnInput tests clicks against, so input uses the bounds from the
 * latest render. All drawing happens in RenderNonGUI, and Render does nothing.
 */
using System;
using System.IO.Compression;
using UnityEngine;

public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl
{
    public bool ScrollToBottomOnNextDraw = false;
    public bool CenterHorizontally = false;
    public bool CenterVertically = false;
    public Color InnerColor = ColorMath.MenuTextColor;
    public ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();

    /// <summary>
    /// When set, RenderNonGUI draws only this image and ignores the text.
    /// </summary>
    private IGameImage image = null;
    /// <summary>
    /// Pixel shift added to the image position after centring.
    /// </summary>
    public int TextureOffsetX = 0;
    public int TextureOffsetY = 0;

    /// <summary>
    /// Shift applied to the text rectangle only, never to images.
    /// </summary>
    public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;

    /// <summary>
    /// Optional 9-part box drawn behind both text and image.
    /// </summary>
    public Sprite9PartMeshDefinition CustomBoxStyle = null;

    private BitmapFontType fType;
    private float characterSize;

    private Rect innerRect;
    /// <summary>
    /// Set on each RenderNonGUI and read by OnInput. Before the first render it is a zero-size
    /// Rect, so no mouse click can hit.
    /// </summary>
    private Rect lastAdjustedScreenBounds;

    /// <summary>
    /// If non-empty, this function as a one-frame override for the next SizeTextLabel() call.
    /// </summary>
    private string sizedStringToShow = "";

    //mouse support
    private ZenmevelButtonClickDelegate clickDelegate = null;
    /// <summary>
    /// Used to prevent the click delegate from being called several hundred times
    /// after the mouse goes down and not up.
    /// </summary>
    public bool IsMouseDown = false;
    /// <summary>
    /// Turns off mouse hits but still lets keyboard confirm presses trigger the click.
    /// </summary>
    public bool OmitMouseSupport = false;

    public ZenmevelDoubleBufferedLabel()
        : base()
    {
    }

    public void SetFontType(BitmapFontType NewFontType, float NewCharacterSize)
    {
        this.fType = NewFontType;
        this.characterSize = NewCharacterSize;
    }
    public BitmapFontType FontType
    {
        get
        {
            return this.fType;
        }
    }
    public float CharacterSize
    {
        get
        {
            return this.characterSize;
        }
    }


    public IGameImage GetImage()
    {
        return this.image;
    }

    public void SetImage(IGameImage NewImage)
    {
        this.image = NewImage;
    }

    public void SizeWidthToString()
    {
        // Creates the shared renderer on demand, so measuring works before anything has rendered.
        if (Game.Instance.renderer == null)
        {
            Game.Instance.renderer = new UnityRenderer();
        }
        // Unlike SizeTextLabel, this consumes the buffer content, and it sets only the width,
        // measured from the unwrapped string.
        this.sizedStringToShow = this.Buffer.GetStringAndResetForNextUpdate();
        this.childBounds.width = (float)Game.Instance.renderer.MeasureSpriteText(this.sizedStringToShow,
            this.fType, this.characterSize).Width;
    }

    /// <param name="ParentBounds">The bounds of the containing structure.</param>
    public ZenmevelSize SizeTextLabel(Rect ParentBounds)
    {
        if (Game.Instance.renderer == null)
        {
            Game.Instance.renderer = new UnityRenderer();
        }
        // Reads without resetting, so the buffer still holds the text after sizing.
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        // Wraps to 20 pixels less than the parent width and writes the wrapped text back into
        // sizedStringToShow.
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
            ref sizedStringToShow, ((int)ParentBounds.width) - 20, this.fType, this.characterSize);
        childBounds.width = (float)size.Width;
        childBounds.height = (float)size.Height;
        return size;
    }

    /// <param name="ParentBounds">The bounds of the containing structure.</param>
    /// <param name="MinWidth">The minimum width that this should be sized to.</param>
    public ZenmevelSize SizeTextLabel(Rect ParentBounds, int MinWidth)
    {
        if (Game.Instance.renderer == null)
        {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
            ref sizedStringToShow, ((int)ParentBounds.width) - 20, this.fType, this.characterSize);
        // Clamps the width upward only: a measured 80 with MinWidth 120 gives 120, and the height
        // stays as measured.
        if (size.Width < MinWidth) size.Width = MinWidth;
        childBounds.width = (float)size.Width;
        childBounds.height = (float)size.Height;
        return size;
    }
    public ZenmevelSize SizeTextLabel(int MinWidth, int MaxWidth)
    {
        if (Game.Instance.renderer == null)
        {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        // Wraps at MaxWidth rather than at the parent width.
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
            ref sizedStringToShow, MaxWidth, this.fType, this.characterSize);
        if (size.Width < MinWidth) size.Width = MinWidth;
        childBounds.width = (float)size.Width;
        childBounds.height = (float)size.Height;
        return size;
    }

    public void AutosizeHeightForString()
    {
        // Passing the rounded current width as both bounds wraps at that width and pads narrower
        // text back up to it, so mostly the height follows the text.
        this.SizeTextLabel(
            Mathf.RoundToInt(this.childBounds.width),
            Mathf.RoundToInt(this.childBounds.width));
    }

    public override void OnPreShow()
    {
        // Clears the held-press flag so an earlier unreleased press does not block the next click.
        this.IsMouseDown = false;
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        bool hit = false;
        if (!this.OmitMouseSupport)
        {
            // Only a fresh mouse-down inside the last rendered bounds counts, and not while a
            // previous press is still held.
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
                //MouseDown
                && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
                && !this.IsMouseDown)
            {
                hit = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
            }
        }
        hit = this.CanReceiveMouseInput ? hit : false;
        // A keyboard confirm aimed at this label counts as a hit even with mouse support off or
        // CanReceiveMouseInput false; the request is cleared so it fires once.
        if (ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this)
        {
            hit = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        // Disabled labels ignore both mouse and keyboard hits.
        hit = this.IsEnabled ? hit : false;
        // The mouse-down is also consumed while a press is held, so controls underneath do not
        // react.
        if (hit || this.IsMouseDown)
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        if (hit)
        {
            this.IsMouseDown = true;
            if (this.clickDelegate != null)
            {
                // Button 1 is the right mouse button, and that flag is passed along with the
                // delegate; without a delegate the label plays a buzz instead.
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(
                    this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            }
            else
            {
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
            }
        }
        else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp)
        {
            // Release clears the flag so the next mouse-down can hit again.
            this.IsMouseDown = false;
        }
        this.TryMouseoverEvent(this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, 
        Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        // innerRect starts each frame as the full bounds before any text or image adjustment.
        Rect adjustedBounds = GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = adjustedBounds;
        this.innerRect = adjustedBounds;
        if (this.CustomBoxStyle != null)
        {
            R.Draw9PartSprite(this.CustomBoxStyle, Mathf.RoundToInt(adjustedBounds.x), Mathf.RoundToInt(adjustedBounds.y),
                Mathf.RoundToInt(adjustedBounds.width), Mathf.RoundToInt(adjustedBounds.height),
                true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
        }
        if (this.image == null)
        {
            this.innerRect.x += this.TextOffset.X;
            this.innerRect.y += this.TextOffset.Y;
            this.innerRect.width += 10f; //pass a little extra in to prevent the text from cramping in the least bit

            // A string prepared by a sizing call is drawn once and cleared; otherwise the buffer
            // is drawn and reset.
            if (sizedStringToShow != "")
            {
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(this.innerRect,
                    sizedStringToShow,
                    this.fType, this.characterSize, this.CenterHorizontally, this.CenterVertically,
                    this.InnerColor, DrawLayer);
                sizedStringToShow = "";
            }
            else if (!this.Buffer.GetIsEmpty())
            {
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(this.innerRect,
                    this.Buffer.GetStringAndResetForNextUpdate(),
                    this.fType, this.characterSize, this.CenterHorizontally, this.CenterVertically,
                    this.InnerColor, DrawLayer);
            }
        }
        else
        {

            // Centering shifts x and y by half the spare width and height, keeping the bounds' own
            // offset.
            if (this.CenterHorizontally)
                innerRect.x += (innerRect.width - image.SpriteWidth) / 2;
            // Vertical centring works the same way: a bounds height of 40 and a sprite height of
            // 24 move y down by 8.
            if (this.CenterVertically)
                innerRect.y += (innerRect.height - image.SpriteHeight) / 2;
            innerRect.x += this.TextureOffsetX;
            innerRect.y += this.TextureOffsetY;
            // The rect takes the sprite's own size, and the image is drawn in white at the rounded
            // top-left.
            innerRect.height = image.SpriteHeight;
            innerRect.width = image.SpriteWidth;
            Game.Instance.renderer.DrawImage(this.image,
                Mathf.RoundToInt(innerRect.x), Mathf.RoundToInt(innerRect.y),
                ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer);
        }
    }

    /// <summary>
    /// Empty: this control draws nothing in the immediate GUI pass.
    /// </summary>
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
