/*
 * Shows a single line of text in a small tooltip window on the tooltip draw layer. The window
 * takes no mouse input and does not consume clicks. ShowDataFor rebuilds the content and places
 * the window next to a button or label, or at a fallback spot when neither is set.
 * SubclassPostRender clears the draw flag after every render, so callers must call ShowDataFor
 * every frame to keep the tooltip visible. SubclassPreRender measures and places the window again
 * before each draw.
 */
using UnityEngine;


/// <summary>
/// This is the little tooltip window, meant to show extra information related to what is being highlighted.
/// </summary>
public class SmallTextTooltip : AbstractZenmevelWindow
{
    /// <summary>
    /// The fade-in value restored by SubclassReinitializeForNewGame.
    /// </summary>
    public const float STARTING_FADE_IN_AMOUNT = 1f;

    public const int MAIN_WIDTH = 650;
    public const int EXTENDED_WIDTH = 700;

    private ZenmevelLabel parentTextLabel;
    
    public string ParentString = "";

    public const float WAIT_TIME = 0f;

    /// <summary>
    /// Single shared instance; the constructor is private.
    /// </summary>
    public static SmallTextTooltip Instance = new SmallTextTooltip();

    private static readonly ZenmevelCharacterDoubleBuffer entityMissionEffectsBuffer = new ZenmevelCharacterDoubleBuffer();

    public ZenmevelLabel LabelToAlignTo = null;
    public ZenmevelButton ButtonToAlignTo = null;
    public AnchorLocation ButtonAnchorType = AnchorLocation.Center;

    /// <summary>
    /// Mouse input and click consumption are both off, so hovering or clicking over the tooltip
    /// never takes input away from what lies underneath.
    /// </summary>
    private SmallTextTooltip()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_TooltipSpecial;
        this.CanBeAutoClosed = false;
        this.OverrideBackgroundStyle = Game.defPanelTextDarker;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
        this.CanReceiveMouseInput = false;
        this.FadeInSpeed = 3f;
        this.OverrideBackgroundStyle = Game.defPanelTextDarker;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        // Clears the text and both alignment targets so nothing from the previous game is shown or
        // followed.
        this.ParentString = "";
        this.ButtonToAlignTo = null;
        this.LabelToAlignTo = null;
        this.FadeInAmount = SmallTextTooltip.STARTING_FADE_IN_AMOUNT;
    }

    protected override void SubclassInit()
    {
    }

    /// <summary>
    /// Both targets are cleared, so the placement done inside this call always uses the fallback,
    /// and the DownRight anchor has no effect here.
    /// </summary>
    public void ShowDataFor(string ParentString)
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = null;

        this.ShowDataFor(ParentString, AnchorLocation.DownRight);
    }

    private void ShowDataFor(string ParentString, AnchorLocation ButtonAnchorType)
    {
        // Returns without changing the draw flag when the HUD is hidden, when the ShowRanges bind
        // is active, or when the mouse is outside the game window.
        if (!Game.Instance.ShowGameHUD || Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowRanges_UKB1] != InputSource.None)
            return;

        if (!ZenmevelMouseInput.Instance.InsideGameWindow)
            return;
        
        this.ShouldBeDrawnNextGUIFrame = true;

        // An empty string only hides the window; the previous ParentString stays stored.
        if (ParentString == "")
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            this.ParentString = ParentString;
            this.ButtonAnchorType = ButtonAnchorType;

            // Content is rebuilt on every call: clear, add one autosized label, size the window to
            // it, then place it.
            this.ClearAndResetWindowContent();

            
            this.parentTextLabel = this.AddAutosizedOneLineLabel(26, this.ParentString, BitmapFontType.ZektonWhiteBold, 15f);

            this.SetFromControls();
            this.DoWindowPlacement();
        }
    }

    public void DoWindowPlacement()
    {
        // A button target takes priority over a label target. Down puts the window under the
        // target's left edge with a 12 px gap. Right puts it beside the target's top edge with the
        // same gap. DownRight does both, and Up or any other anchor leaves the position unchanged.
        if (this.ButtonToAlignTo != null)
        {
            switch (this.ButtonAnchorType)
            {
                case AnchorLocation.Down:
                    this.SetX(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.x));
                    this.SetY(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f));
                    break;
                case AnchorLocation.Right:
                    this.SetX(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f));
                    this.SetY(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.y));
                    break;
                case AnchorLocation.DownRight:
                    this.SetX(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f));
                    this.SetY(Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f));
                    break;
                case AnchorLocation.Up:
                    break;
            }

            // Only the right and bottom edges are clamped, to 6 px inside the screen. For example,
            // a 300 px wide window whose xMax passes 1920 moves to X = 1920 - 300 - 6 = 1614.
            if (this.windowBoxBounds.xMax > Game.Instance.ActualWidth)
                SetX(Game.Instance.ActualWidth - Mathf.RoundToInt(this.windowBoxBounds.width) - 6);
            if (this.windowBoxBounds.yMax > Game.Instance.ActualHeight)
                SetY(Game.Instance.ActualHeight - Mathf.RoundToInt(this.windowBoxBounds.height) - 6);
        }
        else if (this.LabelToAlignTo != null)
        {
            switch (this.ButtonAnchorType)
            {
                case AnchorLocation.Down:
                    this.SetX(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.x));
                    this.SetY(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f));
                    break;
                case AnchorLocation.Right:
                    this.SetX(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f));
                    this.SetY(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.y));
                    break;
                case AnchorLocation.DownRight:
                    this.SetX(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f));
                    this.SetY(Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f));
                    break;
                case AnchorLocation.Up:
                    break;
            }

            if (this.windowBoxBounds.xMax > Game.Instance.ActualWidth)
                SetX(Game.Instance.ActualWidth - Mathf.RoundToInt(this.windowBoxBounds.width) - 6);
            if (this.windowBoxBounds.yMax > Game.Instance.ActualHeight)
                SetY(Game.Instance.ActualHeight - Mathf.RoundToInt(this.windowBoxBounds.height) - 6);
        }
        else //we're not aligning to a button or a label
        {
            // Used when no button or label is set.
            this.CenterBottomLeftWindow(10, 10);
        }
    }

    #region Give Our Window a little life

    protected override bool SubclassPreRender()
    {
        // Measuring and placing again each frame keeps the window attached to a target that moves.
        this.SetFromControls();
        this.DoWindowPlacement();
        
        return true;
    }

    public override void SubclassUpdateNonSim(bool ShouldBeDrawnNextGUIFrame)
    {
    }

    protected override void SubclassPostRender()
    {
        // Limits the tooltip to one frame unless ShowDataFor runs again before the next render.
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion
}
