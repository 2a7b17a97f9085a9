/*
 * A single shared chat window lets the player type a line and send it through
 * Game.Instance.ComposeAndSendIngameChat. Show makes it visible, hides any visible interrupt
 * windows, then clears and focuses the textbox. Cancel and Send each hide it again by clearing
 * ShouldBeDrawnNextGUIFrame. SubclassInit builds the controls, SubclassPreShow copies Content into
 * the top label, and the window is recentered before every render.
 */
using UnityEngine;

public class ChatPopup : AbstractZenmevelWindow
{
    /// <summary>
    /// The constructor is private, so this field is the only instance and every caller shares it.
    /// </summary>
    public static ChatPopup Instance = new ChatPopup();

    private ZenmevelLabel label;
    public ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;

    public string Content = "";

    private ChatPopup() : base()
    {
		this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_ChatPopup;
    }

	protected override void SubclassReinitializeForNewGame()
    {
        this.Content = "";
	}

    protected override void SubclassInit()
    {
		this.ToolbarText = Language.Current.GetValue("WindowHeader_Chat");
        this.label = AddLabel(70, 20, Content);
        this.CanBeAutoClosed = false;
        this.Content = "";
        this.txtInput = AddTextbox(700, 26, "");
        // The textbox takes keyboard input whenever the window is visible, without the player
        // clicking it.
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        BeginRow();
        // An extra label of width 300 with the just-reset, empty Content sits at the start of the
        // button row.
        AddLabel(300, 20, Content);
        this.btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), ChatPopup_Cancel);
        this.btnConfirm = AddButton(200, 26, Language.Current.GetValue("Send"), ChatPopup_Send);
        EndRow();
        SetFromControls();
        CenterWindow();
    }

    public void ChatPopup_Cancel(bool WasRightClick)
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    public void ChatPopup_Send(bool WasRightClick)
    {
        // The textbox text is sent as it is, even when empty, and the window then hides.
        Game.Instance.ComposeAndSendIngameChat(this.txtInput.GetText());
        ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        this.label.SetText(this.Content, BitmapFontType.ZektonWhiteSmall, 14f);
    }

	protected override bool SubclassPreRender()
	{
        // The window is recentered on every render, so it stays centered however the screen size
        // changes.
        CenterWindow();
		return base.SubclassPreRender();
	}

    public void Show()
    {
        // Calling Show while already visible does nothing, so text being typed is not wiped.
        if (!ShouldBeDrawnNextGUIFrame)
        {
            // PreShow is called here only before the window has initialized.
            if (!HasInitialized)
                PreShow();
            ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
            ShouldBeDrawnNextGUIFrame = true;
            this.txtInput.SetText("");
            this.txtInput.SetFocus();
            this.SetFocus();
        }
    }
}
