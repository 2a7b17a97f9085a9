/*
 * A single shared dark popup that shows a prompt, a one-line text box and Cancel/OK buttons, and
 * passes the typed text to a delegate the caller supplies. Show stores the prompt, the starting
 * text and the callbacks. SubclassPreShow word-wraps the prompt and stacks the text box and
 * buttons beneath it. SubclassPreRender re-centres the window and keeps the text box active every
 * frame. OK closes the popup only when the submit delegate accepts the text, while Cancel always
 * closes it before notifying its delegate.
 */
using UnityEngine;

public class TextboxInputPopupDark : AbstractZenmevelWindow
{
    #region data

    /// <summary>
    /// This is the one shared instance; the constructor is private, so callers go through
    /// Instance.Show.
    /// </summary>
    public static TextboxInputPopupDark Instance = new TextboxInputPopupDark();

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    /// <summary>
    /// Prompt text, which SubclassPreShow wraps and places in the label.
    /// </summary>
    public string Content = "";
    private ZenmevelProcessStringInputDelegate InputSubmittedDelegate = null;
    private ZenmevelButtonClickDelegate CancelClickedDelegate = null;

    private TextboxInputPopupDark()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;
    }
    #endregion
    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = "";
        this.InputSubmittedDelegate = null;
        this.CancelClickedDelegate = null;
    }
		protected override void SubclassInit()
    {
        base.AddLabel( 10, 10, this.Content );
        this.label = base.AddLabel( 20, 20, this.Content );

        this.CanBeAutoClosed = false;
        base.AddLabel( 10, 10, this.Content );
        this.txtInput = base.AddTextbox( 300, 26, "" );
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        this.BeginRow();
        this.btnCancel = base.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), this.TextboxInputPopupDark_Cancel );
        this.btnConfirm = base.AddButton( 200, 26, Language.Current.GetValue( "OK" ), this.TextboxInputPopupDark_OK );
        this.EndRow();



        this.SetFromControls();
        this.CenterWindow();
    }

    public void TextboxInputPopupDark_Cancel( bool WasRightClick )
    {
        // The window is hidden before the callback runs, so the callback is free to call Show
        // again; Show does nothing while the popup is visible.
        this.ShouldBeDrawnNextGUIFrame = false;
        if ( this.CancelClickedDelegate != null )
            this.CancelClickedDelegate( WasRightClick );
    }

    public void TextboxInputPopupDark_OK( bool WasRightClick )
    {
        if ( this.InputSubmittedDelegate != null )
        {
            // A false return leaves the popup open with the typed text intact, which lets the
            // delegate reject the input; a true return closes it.
            if ( this.InputSubmittedDelegate( this.txtInput.GetText() ) == true )
                this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            // When there is no submit delegate, OK simply closes the popup.
            this.ShouldBeDrawnNextGUIFrame = false;
        }
    }

		protected override void SubclassPreShow()
    {
        string Label = this.Content;
        // Word-wraps the prompt in place to 450 pixels at size 15 and returns the wrapped size,
        // which becomes the label's size.
        ZenmevelSize LabelSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Label, 450f
            , BitmapFontType.ZektonWhiteBold, 15f );
        this.label.childBounds.width = LabelSize.Width;
        this.label.childBounds.height = LabelSize.Height;
        this.label.SetText( Label, BitmapFontType.ZektonWhiteBold, 15f );
        // Stacks the controls: the text box sits 10 pixels under the label, and both buttons sit
        // 10 pixels under the text box.
        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
        this.txtInput.childBounds.x = this.label.childBounds.x;

        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10;
        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10;
        // SetFromControls runs before the centring lines below, which read Bounds.width.
        this.SetFromControls();

        this.txtInput.childBounds.x = ( this.Bounds.width - this.txtInput.childBounds.width ) / 2;
        // Centres the two buttons as a pair with a 10-pixel gap: with a window width of 500 and
        // 200-pixel buttons, Cancel goes to x 45 and OK to x 255.
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10 ) / 2;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        this.txtInput.SetAsActiveTextbox();
        return base.SubclassPreRender();
    }

    public void Show( string Content, string StartingText, ZenmevelProcessStringInputDelegate InputSubmittedDelegate, ZenmevelButtonClickDelegate CancelDelegate )
    {
        // Ignored while the popup is already showing, so a second Show cannot replace callbacks
        // that are still pending.
        if ( !this.ShouldBeDrawnNextGUIFrame )
        {
            // Initialises the controls on first use so that txtInput exists before SetText below.
            if ( !this.HasInitialized )
                this.PreShow();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.Content = Content;
            this.txtInput.SetText( StartingText );
            this.txtInput.SetFocus();
            this.InputSubmittedDelegate = InputSubmittedDelegate;
            this.CancelClickedDelegate = CancelDelegate;
            this.txtInput.SetFocus();
            this.SetFocus();
            this.txtInput.SetFocus();
        }
    }
}
//end of file
