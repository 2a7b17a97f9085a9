/*
 * Modal confirmation popup that blocks other input. `Show` stores a message and two callbacks and
 * marks the window visible. `SubclassPreShow` word-wraps the message to a width of 450 and sizes
 * the label and window around it. The confirm and cancel handlers run their stored callback with
 * false, then hide; while hidden they do nothing. There is one shared instance, so a second `Show`
 * while visible is ignored and keeps the earlier message and callbacks.
 */
using System;

/// <summary>
/// a small window to briefly ask 'are you sure'?
/// </summary>
public class QuickConfirmPopup : AbstractZenmevelWindow
{
    public static QuickConfirmPopup Instance = new QuickConfirmPopup();

    private ZenmevelLabel label;

    public String Content = "";

    /// <summary>
    /// Either callback may be null; the handlers then just close the popup.
    /// </summary>
    private ZenmevelButtonClickDelegate ConfirmClickedDelegate = null;
    private ZenmevelButtonClickDelegate CancelClickedDelegate = null;

    private QuickConfirmPopup()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingBox = true;
        this.DrawLayer = DrawLayer.GUI_ConfirmPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextDarker;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = "";
    }

    protected override void SubclassInit()
    {
        // Placeholder label; its real position and size are set in SubclassPreShow.
        label = this.AddLabel(20, 20, Content);

        SetFromControls();

        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Wraps a local copy because the call rewrites the string through ref, leaving Content
        // unwrapped for the next measurement.
        String LocalContent = Content;
        ZenmevelSize textSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref LocalContent, 450, BitmapFontType.ZektonWhiteBold, 13);

        label.childBounds.x = 20;
        label.childBounds.y = 20;
        label.childBounds.width = textSize.Width;
        label.childBounds.height = textSize.Height;
        label.SetText(LocalContent, BitmapFontType.ZektonWhiteBold, 13);

        SetFromControls(20, 20, true);
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }
    
    public void Show(String Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
    {
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            if (this.HasInitialized == false)
                this.PreShow();

            // Content and callbacks are assigned after the first PreShow; SubclassPreShow is run
            // again below so the label is measured with this Content.
            this.Content = Content;

            this.ConfirmClickedDelegate = ConfirmClickedDelegate;
            this.CancelClickedDelegate = CancelClickedDelegate;

            this.ShouldBeDrawnNextGUIFrame = true;

            if (this.HasInitialized == true)
                this.SubclassPreShow();
        }
    }

    public void HandleConfirmClick()
    {
        if (this.ShouldBeDrawnNextGUIFrame == false)
            return;

        // The callback receives false as its click flag.
        if (this.ConfirmClickedDelegate != null)
            this.ConfirmClickedDelegate(false);
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    public void HandleCancelClick()
    {
        if (this.ShouldBeDrawnNextGUIFrame == false)
            return;

        if (this.CancelClickedDelegate != null)
            this.CancelClickedDelegate(false);
        this.ShouldBeDrawnNextGUIFrame = false;
    }
}
