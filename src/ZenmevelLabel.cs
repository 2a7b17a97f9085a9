using System;
using UnityEngine;

/// <summary>
/// Label that draws text, an image, or both, with an optional 9-part box and optional click
/// handling.
/// </summary>
public class ZenmevelLabel : AbstractZenmevelControl
{
    private String text;
    private BitmapFontType fType;
    private float characterSize;

    public int TextOffsetX;
    public int TextOffsetY;

    public bool ScrollToBottomOnNextDraw = false;

    public Rect innerRect;

    public bool CenterHorizontally = false;
    public bool CenterVertically = false;
    public Color InnerColor = ColorMath.MenuTextColor;

    public Rect lastAdjustedScreenBounds;

    public IGameImage Image = null;

    public int TextureOffsetX = 0;
    public int TextureOffsetY = 0;
    /// <summary>
    /// when this is set, it will attempt to draw text on top of the image instead of replacing the image!
    /// </summary>
    public bool ShouldDrawTextEvenWhenImageNotNull = false;
    /// <summary>
    /// if you want to someitmes draw boxes around things
    /// </summary>
    public Sprite9PartMeshDefinition CustomBoxStyle = null;
    /// <summary>
    /// rather than stretching the box style to cover the whole drawn rectangle, only draw it covering the text rectangle itself.
    /// apply padding with the BufferX and BufferY below. This is realy annoyingly implemented, but oh well.
    /// </summary>
    public bool DrawBoxStyleAroundActualTextSizeOnly = false;
    public int DrawBoxStyleAroundActualTextSize_BufferX = 0;
    public int DrawBoxStyleAroundActualTextSize_BufferY = 0;

    public bool UseTextureScale = false;
    public float TextureScale = 1.0f;

    public float AllowedOverflowWidthBuffer = 10f;

    private ZenmevelButtonClickDelegate clickDelegate = null;

    public bool IsMouseDown = false;

    public bool OmitMouseSupport = false;

    public ZenmevelLabel()
    {
    }

    public void SetText(String NewText)
    {
        // Skips the reassignment when the text is unchanged; font and size are kept.
        if (this.text == NewText)
            return;
        SetText(NewText, this.fType, this.characterSize);
    }

    public void SetText(String NewText, BitmapFontType FType, float CharacterSize)
    {
        this.text = NewText;
        this.fType = FType;
        this.characterSize = CharacterSize;
    }

    /// <summary>
    /// Note: this will totally mess up layout of rows after it in the ZenmevelGUIManager, if you call it after the parent is already done being inited!
    /// </summary>
    public void SetSizeToText()
    {
        ZenmevelSize textSize = Game.Instance.renderer.MeasureSpriteText(this.text, this.fType, this.characterSize);
        this.SetWidth(textSize.Width);
        this.SetHeight(textSize.Height);
    }

    /// <summary>
    /// Word-wraps, with no effect on height or width whatsoever. Make sure the size is the width you want, first!
    /// </summary>
    public void WordWrap()
    {
        // Rewrites text in place with line breaks; size is unchanged.
        Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref text, this.childBounds.width, this.fType, this.characterSize);
    }

    /// <summary>
    /// Note: this will totally mess up layout of rows after it in the ZenmevelGUIManager, if you call it after the parent is already done being inited!
    /// </summary>
    public void SetHeightToTextAndWordWrap()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref text, this.childBounds.width, this.fType, this.characterSize);
        this.SetHeight(size.Height);
    }

    /// <summary>
    /// Note: this will totally mess up layout of rows after it in the ZenmevelGUIManager, if you call it after the parent is already done being inited!
    /// </summary>
    public void SetSizeToTextForSingleLineDisplay()
    {
        // A width of 10000 effectively keeps the text on one line before measuring it.
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref text, 10000, this.fType, this.characterSize);
        this.SetWidth(size.Width);
        this.SetHeight(size.Height);
    }

    /// <summary>
    /// Note: this will totally mess up layout of rows after it in the ZenmevelGUIManager, if you call it after the parent is already done being inited!
    /// </summary>
    public void SetWidthToTextForSingleLineDisplay()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref text, 10000, this.fType, this.characterSize);
        this.SetWidth(size.Width);
    }

    public String GetText()
    {
        return this.text;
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

    public ZenmevelSize GetTextSize()
    {
        return ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(this.text, this.fType, this.characterSize);
    }

    public void AutosizeToImage()
    {
        // With no image the label collapses to zero size.
        if (this.Image == null)
        {
            this.childBounds.width = 0;
            this.childBounds.height = 0;
            return;
        }
        this.childBounds.width = this.Image.SpriteWidth;
        this.childBounds.height = this.Image.SpriteHeight;
    }

    public override void OnPreShow()
    {
        this.IsMouseDown = false;
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        bool isClickingMe = false;

        if (this.OmitMouseSupport == false)
        {
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseDown &&
                this.IsMouseDown == false)
                isClickingMe = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        }

        if (this.CanReceiveMouseInput == false)
            isClickingMe = false;
        
        if (ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this)
        {
            isClickingMe = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        if (this.IsEnabled == false)
            isClickingMe = false;

        // Consumes the mouse-down while pressed so controls beneath do not get the same click.
        if (isClickingMe || this.IsMouseDown)
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

        if (isClickingMe)
        {
            this.IsMouseDown = true;
            if (this.clickDelegate != null)
            {
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            }
            else
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
        }
        else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseUp)
            this.IsMouseDown = false;

        // Labels always report a non-interactive mouseover.
        this.TryMouseoverEvent(this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        //register in input layers
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect adjustedRect = this.GetBounds(ParentBounds);
        // Stored for hit-testing in OnInput, which runs on the next frame.
        this.lastAdjustedScreenBounds = adjustedRect;

        if (this.CustomBoxStyle != null && this.DrawBoxStyleAroundActualTextSizeOnly == false)
            R.Draw9PartSprite(this.CustomBoxStyle, (int)Math.Round(adjustedRect.x), (int)Math.Round(adjustedRect.y), (int)Math.Round(adjustedRect.width), (int)Math.Round(adjustedRect.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);


        innerRect = adjustedRect;

        Color color = this.InnerColor;
        // Tints only when needed; multiplying by white would leave the colour unchanged.
        if (DrawColor != ColorMath.White)
            color *= DrawColor;

        if (this.Image == null || this.ShouldDrawTextEvenWhenImageNotNull)
        {
            if (!string.IsNullOrEmpty(this.text))
            {
                innerRect.y += this.TextOffsetY;
                innerRect.x += this.TextOffsetX;
                // Extra width, 10 by default, so text slightly wider than the label is not
                // wrapped. The width is not restored afterwards, so image centring below also sees
                // it.
                innerRect.width += AllowedOverflowWidthBuffer; //let's add a little space to the right

                ZenmevelRectangle dimensions = ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(innerRect, this.text, this.fType, this.characterSize, this.CenterHorizontally, this.CenterVertically, color, DrawLayer);

                // Undoes the text offset so the image is placed from the label bounds, not from
                // the shifted text.
                innerRect.y -= this.TextOffsetY;
                innerRect.x -= this.TextOffsetX;

                if (this.CustomBoxStyle != null && this.DrawBoxStyleAroundActualTextSizeOnly == true)
                    R.Draw9PartSprite(this.CustomBoxStyle, dimensions.X - this.DrawBoxStyleAroundActualTextSize_BufferX, dimensions.Y - this.DrawBoxStyleAroundActualTextSize_BufferY,
                        dimensions.Width + this.DrawBoxStyleAroundActualTextSize_BufferX + this.DrawBoxStyleAroundActualTextSize_BufferX, dimensions.Height + this.DrawBoxStyleAroundActualTextSize_BufferY + this.DrawBoxStyleAroundActualTextSize_BufferY, true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

            }
        }

        if (this.Image != null)
        {
            float textureWidth = this.Image.SpriteWidth;
            float textureHeight = this.Image.SpriteHeight;
            if (this.UseTextureScale)
            {
                textureHeight *= this.TextureScale;
                textureWidth *= this.TextureScale;
            }
            if (CenterHorizontally)
                innerRect.x += (innerRect.width - textureWidth) / 2;
            if (CenterVertically)
                innerRect.y += (innerRect.height - textureHeight) / 2;

            innerRect.x += this.TextureOffsetX;
            innerRect.y += this.TextureOffsetY;
            innerRect.width = textureWidth;
            innerRect.height = textureHeight;

            if (this.UseTextureScale)
            {
                Game.Instance.renderer.DrawImageScaled(this.Image,
                    (int)Math.Round(innerRect.x), (int)Math.Round(innerRect.y),
                    color, ShaderType.Normal, 0, 0, this.TextureScale, DrawFrom.UpperLeftScreen, DrawLayer);
            }
            else
            {
                Game.Instance.renderer.DrawImage(this.Image,
                    (int)Math.Round(innerRect.x), (int)Math.Round(innerRect.y),
                    color, ShaderType.Normal, 0, 0, false, false, 0, 0, innerRect.width, innerRect.height,
                    false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen, DrawLayer);
            }
        }
    }

    //some common overrides that are not needed here
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
