/*
 * A checkbox control drawn as an on or off image with optional label text. RenderNonGUI stores the
 * screen bounds it drew at, and OnInput tests the mouse against those stored bounds. A mouse-down
 * inside them, or a keyboard confirm aimed at this control, flips the state and asks the changed
 * delegate. A false reply from the delegate reverts the flip and plays a buzz.
 */
using UnityEngine;

public class ZenmevelToggle : AbstractZenmevelControl
{
    /// <summary>
    /// Stays a zero-size Rect until the first render, and no point falls inside it, so clicks miss
    /// until the control has been drawn.
    /// </summary>
    private Rect lastAdjustedScreenBounds;

    private bool isOn = false;

    public BitmapFontType FontType = BitmapFontType.ZektonWhiteBold;

    public float CharacterSize = 14f;

    /// <summary>
    /// Added to the label's pixel y; -5 draws the text 5 pixels above the box top.
    /// </summary>
    public int CharacterYOffset = -5;

    private string labelText = "";

    private ZenmevelToggleChangedDelegate changedDelegate = null;

    /// <summary>
    /// Latches after a hit until mouse up, so a held button can't toggle again.
    /// </summary>
    private bool IsMouseDown = false;

    /// <summary>
    /// Does not call the changed delegate.
    /// </summary>
    public void SetIsOn(bool NewValue)
    {
        this.isOn = NewValue;
    }

    public bool GetIsOn()
    {
        return this.isOn;
    }

    public void SetLabelText(string NewLabelText)
    {
        this.labelText = NewLabelText;
    }

    public void SetChangedDelegate(ZenmevelToggleChangedDelegate NewChangedDelegate)
    {
        this.changedDelegate = NewChangedDelegate;
    }

    public override void OnPreShow()
    {
        // Clears any latch left from a previous showing.
        this.IsMouseDown = false;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        if (!IsVisible)
            return;
        bool IsHit = false;
        if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && !this.IsMouseDown)
            IsHit = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        IsHit = this.CanReceiveMouseInput ? IsHit : false;
        // A keyboard confirm counts as a hit even when mouse input is off, though IsEnabled still
        // applies. Clearing it makes it fire once.
        if (object.ReferenceEquals(ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress, this))
        {
            IsHit = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }
        IsHit = this.IsEnabled ? IsHit : false;
        // The event is consumed while latched as well as on a hit, so other controls don't receive
        // it.
        if (IsHit || this.IsMouseDown)
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        if (IsHit)
        {
            this.IsMouseDown = true;
            this.isOn = !this.isOn;
            if (this.changedDelegate != null)
            {
                if (!this.changedDelegate(this.isOn))
                {
                    this.isOn = !this.isOn;
                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
            }
        }
        else
        {
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp)
                this.IsMouseDown = false;
        }
        if (this.CanReceiveMouseInput)
            this.TryMouseoverEvent(this.lastAdjustedScreenBounds, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled);
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);
        Rect screenBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = screenBounds;
        R.DrawImage(this.isOn ? Game.guiToggleOn : Game.guiToggle, Mathf.RoundToInt(screenBounds.x), Mathf.RoundToInt(screenBounds.y), DrawFrom.UpperLeftScreen, DrawLayer);
        if (this.labelText != null && this.labelText != "")
        {
            // The label starts 20 pixels right of the box.
            R.DrawSpriteText(this.labelText, Mathf.RoundToInt(screenBounds.x + 20f), Mathf.RoundToInt(screenBounds.y) + this.CharacterYOffset, this.CharacterSize, ColorMath.MenuTextColor * DrawColor, this.FontType, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
