/// <summary>
/// A single shared modal popup that shows a caption and word-wrapped body text with an OK button,
/// plus an opt-out button when an opt-out type is given. Show skips the popup if that type is
/// already opted out, closes any current popup, stores the caption, content and optional OK
/// callback, and rebuilds the wrapped text through SubclassPreShow. On each frame,
/// SubclassPreRender caps the label height to the screen and positions the buttons. An OK click
/// runs the callback, which can set SuppressAutoCloseFromClick to keep the popup open; otherwise
/// Close(true) clears the state, destroys the current ambient track and shows any follow-up queued
/// in the NextToShowOnClose fields.
/// </summary>
public class Popup : AbstractZenmevelWindow
{
    public const int POPUP_WIDTH = 600;

    private ZenmevelButtonTextlineSet label;
    private ZenmevelButton btnOK;
    private ZenmevelButton btnOKAndOptOut;

    /// <summary>
    /// An OK callback sets this to true to keep the popup open; HandleOKClick resets it to false
    /// before every callback.
    /// </summary>
    public bool SuppressAutoCloseFromClick;

    private string content = "";
    public bool ShouldApplyDoNotWorryConditions = false;
    /// <summary>
    /// This field has the same name as the enum type, which is why the enum is written as
    /// global::OptOutType throughout the class.
    /// </summary>
    private OptOutType OptOutType = global::OptOutType.None;

    /// <summary>
    /// This optional callback is run by HandleOKClick before the popup auto-closes; Show replaces
    /// it on every call, with null from the shorter overloads.
    /// </summary>
    private ZenmevelButtonClickDelegate OkClickedDelegate = null;

    private Popup()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingBox = true;
        this.AllowsKeyboardNavigation = true;

        this.DrawLayer = global::DrawLayer.GUI_MainPopupOnly;
        this.OverrideBackgroundStyle = Game.defPanelDark;
    }
    /// <summary>
    /// This clears the caption, body, visibility and opt-out state so a closed popup carries
    /// nothing over to the next message.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.ToolbarText = "";
        this.content = "";
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ShouldApplyDoNotWorryConditions = false;
        this.OptOutType = global::OptOutType.None;
    }

    protected override void SubclassInit()
    {
        // A height of 20 is only a starting size; SubclassPreRender resets the height from the
        // wrapped content on every frame.
        label = AddButtonTextlineSet(POPUP_WIDTH, 20, null, null);
        label.childBounds.y = 40;
        label.CenterTextHorizontally = false;

        btnOK = AddButton(200, 30, Language.Current.GetValue("OK"), HandleOKClick);
        btnOKAndOptOut = AddButton(100, 30, Language.Current.GetValue("OptOutAndOKButton"), HandleOKAndOptOutClick);
        // The opt-out button is sized to its measured label width plus 40, so the button grows
        // with longer translated text.
        btnOKAndOptOut.SetWidth(ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(Language.Current.GetValue("OptOutAndOKButton"), btnOKAndOptOut.FontType, btnOKAndOptOut.CharacterSize).Width + 40);

        this.SetFromControls();
        this.CenterWindow();

        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }

    /// <summary>
    /// These hold a queued follow-up message. An empty header means nothing is queued; Close(true)
    /// shows the message once and then clears all three fields.
    /// </summary>
    public string NextToShowOnClose_Header = "";
    public string NextToShowOnClose_Body = "";
    public OptOutType NextToShowOnClose_OptOutType = global::OptOutType.None;

    protected override void SubclassPreShow()
    {
        this.label.childBounds.x = 20;
        this.label.childBounds.y = 20;
        this.label.ClearItems();
        this.label.ResetScrollPosition();
        // The body is wrapped to POPUP_WIDTH at size 14, and each wrapped line becomes its own
        // item in the label.
        this.label.AddAndWrapTextAsIndependentItems(this.content, POPUP_WIDTH, BitmapFontType.ZektonWhiteBoldForParagraphs, 14);
        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();

        // Any active textbox is cleared on every frame while the popup draws, so no textbox behind
        // it keeps keyboard input.
        if (ZenmevelGUIManager.Instance.ActiveTextbox != null)
            ZenmevelGUIManager.Instance.ActiveTextbox = null;

        // The label height is capped at the screen height minus 100; for example, with
        // ActualHeight 720 and 900 pixels of text, the label gets 620.
        float height = this.label.LastMaxInnerY;
        if (height > Game.Instance.ActualHeight - 100)
            height = Game.Instance.ActualHeight - 100;
        this.label.SetHeight(height);

        this.btnOK.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnOK.childBounds.x = this.label.childBounds.x;

        // The opt-out button is both visible and clickable only when an opt-out type is set.
        this.btnOKAndOptOut.IsEnabled = this.btnOKAndOptOut.IsVisible = this.OptOutType != global::OptOutType.None;
        if (this.btnOKAndOptOut.IsVisible)
        {
            // This centers the button pair: with a width of 640, OK 200 and opt-out 180, OK starts
            // at (640-200-180-10)/2=125 and opt-out at 335.
            this.btnOK.childBounds.x = (this.Bounds.width - this.btnOK.childBounds.width - this.btnOKAndOptOut.childBounds.width - 10) / 2;
            this.btnOKAndOptOut.childBounds.y = this.btnOK.childBounds.y;
            this.btnOKAndOptOut.childBounds.x = this.btnOK.childBounds.xMax + 10;
        }
        else
            this.btnOK.childBounds.x = (this.Bounds.width - this.btnOK.childBounds.width) / 2;

        // This runs after every control has been placed, so the bounds it derives see the final
        // button positions.
        this.SetFromControls(20, 20, true);
        return base.SubclassPreRender();
    }

    public bool Show(string Caption, string Content, bool ApplyDoNotWorryConditions = false, OptOutType OptOutType = OptOutType.None)
    {
        return this.Show(Caption, Content, ApplyDoNotWorryConditions, OptOutType, null, null, false);
    }

    public bool Show(string Caption, string Content, bool ApplyDoNotWorryConditions, OptOutType OptOutType, ZenmevelButtonClickDelegate OkClickedDelegate)
    {
        return this.Show(Caption, Content, ApplyDoNotWorryConditions, OptOutType, OkClickedDelegate, null, false);
    }
    /// <summary>
    /// If the opt-out type is already opted out according to World.GetOptOut, nothing is shown and
    /// the method returns false. Otherwise the type's entry in ThisSessionOptOutStatuses is set to
    /// true before showing.
    /// </summary>
    public bool Show(string Caption, string Content, bool ApplyDoNotWorryConditions, OptOutType OptOutType, ZenmevelButtonClickDelegate OkClickedDelegate, string OkButtonText, bool OmitMouseSupport)
    {
        if (OptOutType != global::OptOutType.None)
        {
            if (World.Instance.GetOptOut(OptOutType))
                return false;
            else
                World.Instance.ThisSessionOptOutStatuses[(int)OptOutType] = true;
        }

        // Close(false) drops the current popup without opening any queued follow-up, but it still
        // destroys the ambient track.
        this.Close(false);
        // PreShow runs on first use so that btnOK and btnOKAndOptOut exist before they are used
        // below.
        if (!this.HasInitialized)
            this.PreShow();

        this.ToolbarText = Caption;
        this.content = Content;
        this.OkClickedDelegate = OkClickedDelegate;
        this.ShouldBeDrawnNextGUIFrame = true;
        this.ShouldApplyDoNotWorryConditions = ApplyDoNotWorryConditions;
        this.OptOutType = OptOutType;

        this.btnOK.OmitMouseSupport = OmitMouseSupport;
        this.btnOKAndOptOut.OmitMouseSupport = OmitMouseSupport;

        if (OkButtonText == null)
            this.btnOK.SetText(Language.Current.GetValue("OK"));
        else
            this.btnOK.SetText(OkButtonText);

        // This is called directly so the label is rebuilt from the new content right away rather
        // than on a later show.
        this.SubclassPreShow();

        return true;
    }

    /// <summary>
    /// AllowNext basically lets you know if you're being closed by the mouse or otherwise - if not, then you do *NOT* allow the next one to be opened.
    /// </summary>
    /// <param name="AllowNext"></param>
    public void Close(bool AllowNext)
    {
        this.ReinitializeForNewGame();

        if (Game.Instance.currentAmbientTrack != null)
        {
            // The current ambient track is destroyed on every close, including the Close(false) at
            // the start of each Show.
            Game.Instance.currentAmbientTrack.Destroy();
            Game.Instance.currentAmbientTrack = null;
        }

        // Show calls Close(false), which never recurses into the queue. The fields are cleared
        // after Show returns, so the follow-up appears once.
        if (AllowNext && this.NextToShowOnClose_Header != "")
        {
            this.Show(this.NextToShowOnClose_Header, this.NextToShowOnClose_Body, false, this.NextToShowOnClose_OptOutType);
            this.NextToShowOnClose_Header = "";
            this.NextToShowOnClose_Body = "";
            this.NextToShowOnClose_OptOutType = global::OptOutType.None;
        }
    }

    public void HandleOKClick(bool WasRightClick)
    {
        // This is reset before the callback so that only the callback of this click can keep the
        // popup open.
        this.SuppressAutoCloseFromClick = false;
        if (this.OkClickedDelegate != null)
        {
            this.OkClickedDelegate(WasRightClick);
        }

        if (!this.SuppressAutoCloseFromClick)
            Instance.Close(true);

    }
    public void HandleOKAndOptOutClick(bool WasRightClick)
    {
        if (this.OptOutType == global::OptOutType.None)
            this.HandleOKClick(WasRightClick);
        else
        {
            // The opt-out is saved to disk only the first time it is set, and the click then
            // continues as a normal OK.
            if (!Game.Instance.GameSettings.OptOutStatuses[(int)this.OptOutType])
            {
                Game.Instance.GameSettings.OptOutStatuses[(int)this.OptOutType] = true;
                Game.Instance.GameSettings.SaveToDisk();
            }
            this.HandleOKClick(WasRightClick);
        }
    }

    private WindowKeyNavigationMap GetKeyboardNavigationMap()
    {
        WindowKeyNavigationMap output = WindowKeyNavigationMap.Create();
        output.AddControl(this.btnOK, 0, 0, 1, 1, true);
        // The opt-out button joins the navigation map only while it is visible; OK is always
        // added.
        if (this.btnOKAndOptOut.IsVisible)
            output.AddControl(this.btnOKAndOptOut, 1, 0, 1, 1, false);
        return output;
    }

    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch (Bind)
        {
            // The Cancel key acts as a click on the focused button. It means opt-out when that
            // button is focused and OK otherwise, so Cancel still runs the OK callback.
            case KeyBind.Cancel:
                AbstractZenmevelControl current = this.KeyboardNavigationMap.GetCurrentControl();
                if (current == null)
                    this.HandleOKClick(false);
                else
                {
                    if (current == this.btnOKAndOptOut)
                        this.HandleOKAndOptOutClick(false);
                    else
                        this.HandleOKClick(false);
                }
                // Returning true marks Cancel as handled; every other key is left to the caller by
                // returning false.
                return true;
        }
        return false;
    }


    public static Popup Instance = new Popup();
}
