//this is an optional context window, not a mandatory interrupt; right
//click UIs are not interrupts.
public class TextboxInputPopup : AbstractZenmevelWindow
{
    private TextboxInputPopup()
    {
        // This is a non-draggable palette window drawn on the lesser-popups layer.
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.GUI_LesserPopups;
    }
    /// <summary>
    /// This clears the prompt text and both callbacks so no handler outlives the popup.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        Content = "";
        InputSubmittedDelegate = null;
        CancelClickedDelegate = null;
    }

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;

    public string Content = "";
    private ZenmevelProcessStringInputDelegate InputSubmittedDelegate = null;
    private ZenmevelButtonClickDelegate CancelClickedDelegate = null;
    protected override void SubclassInit()
    {
        // Content is usually empty at init, so these labels act as spacing; the main label's text
        // is set later in SubclassPreShow.
        AddLabel(10, 10, Content);
        this.label = AddLabel(20, 20, Content);
        CanBeAutoClosed = false;

        AddLabel(10, 10, Content);
        this.txtInput = AddTextbox(300, 26, "");
        // The textbox is set to become the active textbox whenever it is visible, so typing goes
        // straight into it.
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        BeginRow();
        btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), TextboxInputPopup_Cancel);
        btnConfirm = AddButton(200, 26, Language.Current.GetValue("OK"), TextboxInputPopup_OK);
        EndRow();

        SetFromControls();
        CenterWindow();
    }

    public void TextboxInputPopup_Cancel(bool WasRightClick)
    {
        // The window is hidden before the cancel delegate runs, so that delegate may call Show
        // again, because Show only acts when the window is hidden.
        this.ShouldBeDrawnNextGUIFrame = false;
        
        if (this.CancelClickedDelegate != null)
            this.CancelClickedDelegate(WasRightClick);
    }

    /// <summary>
    /// A submit delegate that returns false keeps the window open for correction; with no delegate
    /// set, OK always closes it.
    /// </summary>
    public void TextboxInputPopup_OK(bool WasRightClick)
    {
        if (this.InputSubmittedDelegate != null)
        {
            if(this.InputSubmittedDelegate(this.txtInput.GetText()))
                this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
    }
    protected override void SubclassPreShow()
    {
        string cleanedUpConstructContent = this.Content;
        // The prompt is wrapped to 450 pixels at size 15 through a ref copy, and the measured size
        // becomes the label's bounds.
        ZenmevelSize sizeResult = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref cleanedUpConstructContent, 450f, BitmapFontType.ZektonWhiteBold, 15);
        this.label.childBounds.width = sizeResult.Width;
        this.label.childBounds.height = sizeResult.Height;
        this.label.SetText(cleanedUpConstructContent, BitmapFontType.ZektonWhiteBold, 15);
        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
        this.txtInput.childBounds.x = this.label.childBounds.x;

        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10;

        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10;

        // SetFromControls runs before centering so Bounds.width is final. For example, with width
        // 500 and two 200-wide buttons, Cancel sits at (500-200-200-10)/2=45 and OK at 255.
        this.SetFromControls();

        this.txtInput.childBounds.x = (this.Bounds.width - this.txtInput.childBounds.width)  / 2;
        this.btnCancel.childBounds.x = (this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10) / 2;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10;
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Calls made while the window is already showing are ignored, so the first caller's text and
    /// callbacks stay in place.
    /// </summary>
    public void Show(string Content, string StartingText, ZenmevelProcessStringInputDelegate InputSubmittedDelegate, ZenmevelButtonClickDelegate CancelDelegate)
    {
        if(this.ShouldBeDrawnNextGUIFrame == false)
        {
            // PreShow runs on first use so that txtInput exists before SetText is called on it.
            if (!this.HasInitialized)
                this.PreShow();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.Content = Content;
            this.txtInput.SetText(StartingText);
            this.txtInput.SetFocus();
            this.InputSubmittedDelegate = InputSubmittedDelegate;
            this.CancelClickedDelegate = CancelDelegate;
            this.txtInput.SetFocus();
            this.SetFocus();
        }
    }

    /// <summary>
    /// Because the constructor is private, this static field holds the only instance.
    /// </summary>
    public static TextboxInputPopup Instance = new TextboxInputPopup();

}
