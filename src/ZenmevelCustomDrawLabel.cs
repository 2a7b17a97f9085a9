using UnityEngine;

/// <summary>
/// Just a filler with which to draw something in a fixed screen spot. Can draw its own style behind it.
/// Also still has mouseover and clicking support. Just use Bounds for its bounds.
/// </summary>
public class ZenmevelCustomDrawLabel : AbstractZenmevelControl
{
    public Rect lastAdjustedScreenBounds;

    /// <summary>
    /// Clears any press left over from before the control was last hidden.
    /// </summary>
    public override void OnPreShow()
    {
        this.IsMouseDown = false;
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate)
    {
        this.clickDelegate = NewClickDelegate;
    }

    public void SetItemDrawDelegate(ZenmevelCustomDrawLabelDelegate NewItemDrawDelegate)
    {
        this.itemDrawDelegate = NewItemDrawDelegate;
    }

    public Sprite9PartMeshDefinition CustomBoxStyle = null;
    public bool IsMouseDown = false;
    public bool OmitMouseSupport = false;
    private ZenmevelButtonClickDelegate clickDelegate = null;
    private ZenmevelCustomDrawLabelDelegate itemDrawDelegate = null;

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {

        // Only a fresh press lands on the label; a press while already down is ignored.
        bool downOnButton = false;
        if (!this.OmitMouseSupport)
        {
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
                !this.IsMouseDown)
                downOnButton = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        }
        downOnButton = this.CanReceiveMouseInput ? downOnButton : false;

        // A keyboard confirm counts as a press even with mouse support off or mouse input blocked.
        // It is consumed here so it fires only once.
        if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this )
        {
            downOnButton = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        // Disabled wins over every source, including the keyboard confirm.
        downOnButton = this.IsEnabled ? downOnButton : false;

        // Keeps consuming the press while held so controls underneath do not react.
        if (downOnButton || this.IsMouseDown)
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

        if (downOnButton)
        {
            this.IsMouseDown = true;
            //mouse was pressed while over us, plus we are enabled (and not something else down already)
            if (this.clickDelegate != null)
            {
                // The call is queued rather than made here; the flag marks a right mouse button
                // press.
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            }
            else
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
        }
        else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp)
            this.IsMouseDown = false; //We release it even if NOT enabled, because our visual state might have changed... so best to play it safe. Shouldn't hurt anything.

        // Passed false, so mouseover never marks the label as clickable.
        this.TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false );
    }
    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer,
        Color DrawColor,
        Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect screenBounds = this.GetBounds(ParentBounds);
        // Saved for the next OnInput, so hit testing uses the bounds from the last draw.
        this.lastAdjustedScreenBounds = screenBounds;
        if (this.CustomBoxStyle != null)
            R.Draw9PartSprite(this.CustomBoxStyle, Mathf.RoundToInt(screenBounds.x), Mathf.RoundToInt(screenBounds.y), Mathf.RoundToInt(screenBounds.width), Mathf.RoundToInt(screenBounds.height),
                true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

        if (this.itemDrawDelegate != null)        
            this.itemDrawDelegate( R, DrawLayer, ZenmevelRectangle.FromUnityRect( screenBounds ), DrawColor.a );
    }
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition,
            Vector3 MousePositionFromTopLeft)
    {
        //Legacy, do nothing
    }
}
