/// <summary>
/// Shows the first page of the world's narrative queue as a near-fullscreen panel. Each frame,
/// `PerformPreGUILogic` makes it visible only while `NarrativeSceneHandler` reports a scene as
/// active. Before drawing, it sizes the window to the screen minus a 20-unit margin, labels the
/// button from the page's reveal state, and positions the button from the page's text area. The
/// button first reveals the rest of the text and advances on a later click, while the toggle flips
/// and saves the page's opt-out setting.
/// </summary>
public class NarrativeWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance created at type load; the constructor is private, so no other
    /// instance can be made.
    /// </summary>
    public static NarrativeWindow Instance = new NarrativeWindow();

    public ZenmevelButton OKButton;
    public ZenmevelToggle OptOutToggle;

    private NarrativeWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
        // Keeps the window drawable while a cutscene runs.
        this.ShowEvenDuringCutscene = true;
        this.IsPaletteStyleWindow = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        OKButton = this.AddButton(100, 26, "", BitmapFontType.EarthADGradient, (bool a) =>
        {
            DoOKButtonClickBehavior();
        });
        OKButton.TextOffset.Y -= 12;

        OptOutToggle = this.AddToggle(200, 26, "", (bool a) =>
        {
            // With an empty queue the toggle reports false and settings are left unchanged.
            if (World.Instance.QueuedNarrativePages.Count <= 0)
                return false;
            // The page's OptOutType is cast to int and used as an index, so each opt-out value
            // must be a valid index into OptOutStatuses.
            Game.Instance.GameSettings.OptOutStatuses[(int)World.Instance.QueuedNarrativePages[0].OptOutType] = !Game.Instance.GameSettings.OptOutStatuses[(int)World.Instance.QueuedNarrativePages[0].OptOutType];
            // Saved at once, so the flipped status persists even if the page is never advanced.
            Game.Instance.GameSettings.SaveToDisk();
            return true;
        });
        OptOutToggle.FontType = BitmapFontType.EarthADGradient;
    }

    public override void PerformPreGUILogic()
    {
        ShouldBeDrawnNextGUIFrame = NarrativeSceneHandler.GetIsActive();
    }

    protected override bool SubclassPreRender()
    {
        // With no queued page this returns false and skips the base pre-render.
        if (World.Instance.QueuedNarrativePages.Count <= 0)
            return false;

        // Worked example: on a 1920x1080 screen the window becomes 1880x1040 at (20,20), then is
        // centered.
        SetX(20);
        SetY(20);
        SetWidth(Game.Instance.ActualWidth - 40);
        SetHeight(Game.Instance.ActualHeight - 40);
        CenterWindow();

        // Visible and enabled are set together, only when the page has an OptOutType other than
        // None.
        OptOutToggle.IsVisible = OptOutToggle.IsEnabled = World.Instance.QueuedNarrativePages[0].OptOutType != OptOutType.None;
        if (OptOutToggle.IsVisible)
            OptOutToggle.SetLabelText(World.Instance.QueuedNarrativePages[0].OptOutString);

        // Three labels: HurryUp while text is still revealing, Next if more pages are queued,
        // otherwise OK.
        if (!World.Instance.QueuedNarrativePages[0].DrewFullTextLastFrame)
            OKButton.SetText(Language.Current.GetValue("HurryUp"));
        else if (World.Instance.QueuedNarrativePages.Count > 1)
            OKButton.SetText(Language.Current.GetValue("Next"));
        else
            OKButton.SetText(Language.Current.GetValue("OK"));

        ZenmevelRectangle textArea = World.Instance.QueuedNarrativePages[0].TextAreaWithXYFromBottomLeft;
        int availableWidthForButton = textArea.X + textArea.Width;
        // The text area's Y is measured from the bottom, so subtracting it from screen height
        // gives a top-left Y.
        int topOfBox = Game.Instance.ActualHeight - textArea.Y;
        NarrativeGUILayoutStyle layoutStyle = World.Instance.QueuedNarrativePages[0].GUILayout;
        switch (layoutStyle)
        {
            case NarrativeGUILayoutStyle.Normal:
                break;
            case NarrativeGUILayoutStyle.Center:
                // Center layout example: screen width 1920 and text width 1000 give 460 + 1000 - 5
                // = 1455, then 1445 after the shared 10-unit cut below.
                availableWidthForButton = (Game.Instance.ActualWidth - World.Instance.QueuedNarrativePages[0].TextAreaWithXYFromBottomLeft.Width) / 2;
                availableWidthForButton += textArea.Width;
                topOfBox -= 15;
                availableWidthForButton -= 5; //account for the scroll bar here
                break;
        }

        availableWidthForButton -= 10;
        topOfBox += 5;

        // Places the button 4 units inside the computed right edge and 4 units above the adjusted
        // box top.
        OKButton.childBounds.x = availableWidthForButton - OKButton.childBounds.width - 4;
        OKButton.childBounds.y = topOfBox - OKButton.childBounds.height - 4;

        // The toggle sits 50 units left of the button and 3 units lower.
        OptOutToggle.childBounds.x = OKButton.childBounds.x - OptOutToggle.childBounds.width - 50;
        OptOutToggle.childBounds.y = OKButton.childBounds.y + 3;

        return base.SubclassPreRender();
    }

    public void DoOKButtonClickBehavior()
    {
        if (World.Instance.QueuedNarrativePages.Count <= 0)
            return;

        // The first click completes the reveal by showing every character; only once a frame has
        // drawn the full text does a click advance.
        if (!World.Instance.QueuedNarrativePages[0].DrewFullTextLastFrame)
            World.Instance.QueuedNarrativePages[0].NumberOfCharactersToShow = World.Instance.QueuedNarrativePages[0].Text.Length;
        else
            NarrativeSceneHandler.AdvanceToNextPage();
    }
}
