/*
 * Clickable button that draws a nine-part background, an optional image near its left edge, and
 * text lines offset 72 units to the right. `RenderNonGUI` registers the control for input and
 * records its screen rectangle. `OnInput` hit-tests mouse-down against that recorded rectangle and
 * also accepts a keyboard confirm press routed by `ZenmevelGUIManager`. A click queues the
 * delegate through the manager rather than calling it directly. `IsMouseDown` blocks further
 * clicks until mouse-up and is cleared on `PreShow`. `Render` is empty; all drawing happens in
 * `RenderNonGUI`.
 */
using System;
using UnityEngine;

public class ZenmevelCraftingButton : AbstractZenmevelControl
{
    /// <summary>
    /// Written by RenderNonGUI and read by OnInput, so hit-testing uses the rectangle from the most
    /// recent render.
    /// </summary>
    private Rect lastAdjustedScreenBounds;

    public String MainText = "";
    public String SecondaryText = "";
    public String ErrorText = "";
    /// <summary>
    /// SelectedStyle is drawn while the button has keyboard focus, UnselectedStyle otherwise.
    /// </summary>
    public Sprite9PartMeshDefinition SelectedStyle = Game.defButtonHighlighted;
    public Sprite9PartMeshDefinition UnselectedStyle = Game.defButton;

    public bool IsMouseDown = false;

    public IGameImage Image = null;
    /// <summary>
    /// Any value of zero or less draws the image at its own size.
    /// </summary>
    public float ImageScale = -1f;

    public BitmapFontType MainTextFont = BitmapFontType.ZektonWhiteBold;
    public float MainTextCharacterSize = 14.5f;
    public int MainTextXOffset = 0;

    public Color ErrorColor = ColorMath.LightRed;

    public BitmapFontType SecondaryTextFont = BitmapFontType.ZektonWhiteBold;
    public float SecondaryTextCharacterSize = 14.5f;
    public int SecondaryTextXOffset = 0;

    private ZenmevelButtonClickDelegate clickDelegate = null;

    public bool OmitMouseSupport = false;

    public ZenmevelCraftingButton()
    {
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void OnPreShow()
    {
        this.IsMouseDown = false;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        bool isClickingMe = false;

        // A mouse-down counts only inside the last drawn bounds and only when no press is already
        // held.
        if (this.OmitMouseSupport == false)
        {
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseDown &&
                this.IsMouseDown == false)
                isClickingMe = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        }

        // Blocks mouse clicks only; the keyboard confirm check below can still set the click.
        if (this.CanReceiveMouseInput == false)
            isClickingMe = false;
        
        // The routed confirm press is cleared here so it fires once.
        if (ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this)
        {
            isClickingMe = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        // A disabled button ignores both mouse and keyboard clicks.
        if (this.IsEnabled == false)
            isClickingMe = false;

        // When there is no click, a mouse-up event releases IsMouseDown so the next press can
        // register.
        if (isClickingMe)
        {
            this.IsMouseDown = true;
            // A click with no delegate plays the Buzz sound instead.
            if (this.clickDelegate != null)
            {
                // Mouse button 1 is passed as the right-click flag.
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            }
            else
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
        }
        else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseUp)
            this.IsMouseDown = false;

        // Mouseover is highlighted only when input is allowed, the button is enabled and a
        // delegate is set.
        if (this.OmitMouseSupport == false)
            this.TryMouseoverEvent(this.lastAdjustedScreenBounds, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled && this.clickDelegate != null);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        //register in input layers
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect adjustedRect = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = adjustedRect;

        bool areWeHighlighted;
        // Highlighting follows keyboard focus only, not mouse hover.
        if (ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus(this))
            areWeHighlighted = true;
        else
            areWeHighlighted = false;
        
        Sprite9PartMeshDefinition style = (areWeHighlighted == true) ? this.SelectedStyle : this.UnselectedStyle;
        if (style != null)
            R.Draw9PartSprite(style, (int)Math.Round(adjustedRect.x), (int)Math.Round(adjustedRect.y),
                (int)Math.Round(adjustedRect.width), (int)Math.Round(adjustedRect.height),
                true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

        if (this.Image != null)
        {
            float spriteOffsetHalfY;

            if (ImageScale > 0)
            {
                // Centers vertically from the control height; e.g. height 64, sprite 32 and scale
                // 1.5 give 32 - 24 = 8. The image sits 10 units from the left.
                spriteOffsetHalfY = this.childBounds.height / 2 - this.Image.SpriteHeight * this.ImageScale / 2;

                Game.Instance.renderer.DrawImageScaled(this.Image, (int)Math.Round(adjustedRect.x + 10), (int)Math.Round(adjustedRect.y + spriteOffsetHalfY), ColorMath.White, ShaderType.Normal, 0, 0, this.ImageScale, DrawFrom.UpperLeftScreen, DrawLayer);
            }
            else
            {
                // Unscaled example: height 64 and sprite 40 give an offset of 32 - 20 = 12.
                spriteOffsetHalfY = this.childBounds.height / 2 - this.Image.SpriteHeight / 2;

                Game.Instance.renderer.DrawImage(this.Image, (int)Math.Round(adjustedRect.x + 10), (int)Math.Round(adjustedRect.y + spriteOffsetHalfY), DrawFrom.UpperLeftScreen, DrawLayer);
            }
        }


        // Main text sits at x+72, y+16 and wraps within width-82; ErrorText is drawn only with
        // MainText, 30 units lower at size 11.
        if (this.MainText != "")
        {
            Game.Instance.renderer.DrawSpriteText(this.MainText, (int)Mathf.Round(adjustedRect.x + 72) + this.MainTextXOffset, (int)Mathf.Round(adjustedRect.y + 16), (int)Mathf.Round(adjustedRect.width - 82), 100000, this.MainTextCharacterSize, ColorMath.MenuTextColor, this.MainTextFont, DrawIn.ScreenUnits, DrawLayer);

            if (this.ErrorText != "")
            {
                Game.Instance.renderer.DrawSpriteText(this.ErrorText, (int)Mathf.Round(adjustedRect.x + 72) + this.MainTextXOffset, (int)Mathf.Round(adjustedRect.y + 46), (int)Mathf.Round(adjustedRect.width - 82), 100000, 11, this.ErrorColor, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer);
            }
        }

        // Secondary text uses the same top offset as MainText, so if both are set they overlap
        // apart from their X offsets.
        if (this.SecondaryText != "")
        {
            Game.Instance.renderer.DrawSpriteText(this.SecondaryText, (int)Mathf.Round(adjustedRect.x + 72) + this.SecondaryTextXOffset, (int)Mathf.Round(adjustedRect.y + 16), (int)Mathf.Round(adjustedRect.width - 82), 100000, SecondaryTextCharacterSize, ColorMath.MenuTextColor, this.SecondaryTextFont, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    //some common overrides that are not needed here
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
