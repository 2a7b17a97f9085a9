using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Basic unit of a window in the Zenmevel GUI.
/// 
/// Your code should subclass AbstractZenmevelWindow.
/// 
/// </summary>
public abstract class AbstractZenmevelWindow {
    private const int INVALID_COORDINATE_VALUE = -999;
    public const int LAYOUT_PADDING = 2;
    public const int WINDOW_OVERFLOW = 22;
    public const int WINDOW_TOP_PADDING = 6;
    public const int WINDOW_LEFT_PADDING = 6;
    public const int WINDOW_BOTTOM_PADDING = 6;
    public const int WINDOW_RIGHT_PADDING = 6;
    public const int TOOLTIP_Y_PADDING = 30;

    #region Data Structures

    protected List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();
    protected List<ZenmevelButton> freestandingButtons = new List<ZenmevelButton>();

    private Rect bounds = new Rect( 0, 0, 0, 0 );

    protected int nextRowOfControlsXMin = 0;
    protected int nextRowOfControlsYMin = 0;

    protected int nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
    protected int nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;

    #endregion

    /// <summary>
    /// An alpha multiplier value applied to everything that this panel renders
    /// </summary>
    public float FadeInAmount = 1f;

    /// <summary>
    /// How fast the panel fades in in overall unity seconds
    /// </summary>
    public float FadeInSpeed = 3f;


    /// <summary>
    /// Set this if you want this window to be closed when there is any click that is not on this window.  This window must still be the only active one for it to do so.
    /// </summary>
    public ZenmevelButtonClickDelegate ClickOutsideThisWindowDelegate = null;


    /// <summary>
    /// If you want to prevent an autosized panel from getting too unwieldy.
    /// </summary>
    protected int MaxAutosizeWidth = 0;

    #region Toolbar related stuff
    private string toolbarText = "";
    private ZenmevelSize toolbarSize;
    #endregion

    /// <summary>
    /// varies per OnGUI call, and is passed to the controls when they render or handle the mouse wheel
    /// </summary>
    private Vector3 lastMousePositionFromTopLeft;

    public DrawLayer DrawLayer = DrawLayer.GUI_MainWindowsUnsorted;
    #region Dynamically computed

    private float controlXMax = 0;
    private float controlYMax = 0;

    #endregion

    #region Settings

    public bool CanBeAutoClosed = true;
    public bool IsPopupAndShouldPreventOtherInput = false;
    public bool IsPaletteStyleWindow = false;
    public bool SkipsRenderDuringGameOverAnimations = false;
    public bool IsTooltipStyleWindow = false;
    public bool IsWindowBackgroundDrawn = true;
    public int CenteringOffsetX = 0;

    public bool ContainsTextbox = false; //this gets set to true only if a textbox is added
    public bool ContainsDropdown = false; //this gets set to true only if a single select dropdown is added

    public bool AllowsTitleScreenWindowOpeningButtons = false;

    public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;

    public bool AllowsSettingsButton = false;

    public bool IsInterruptWindow = false;
    public bool AllowsDragging = true;

    public bool SuppressesGameHUD = false;

    public bool ShouldDrawUnderlyingBox = true;
    public bool ShouldDrawUnderlyingDarkness = false;
    public bool ShouldDrawUnderlyingWhiteness = false;
    public bool AllowsKeyboardNavigation = false;

    /// <summary>
    /// Windows have high Z, and generally only one window at a time can be open.  That's good and fine
    /// for most windows, but there are some windows (like the single player panel currently, which is actually several
    /// windows docked together visually as a single panel) where this can screw up. So you can use this to prevent
    /// a window from taking over the window logic in the priority chain.  The tradeoff being that g.GUI
    /// logic like textboxes, dropdowns, and such will not work on that control at all.
    /// </summary>
    public bool DoesNotImpactOtherWindows = false;


    /// <summary>
    /// Normally npc cutscenes will lock controls, but this can be flipped (with great caution)
    /// to allow certain windows to nonetheless still have controls
    /// </summary>
    public bool ShowEvenDuringCutscene = false;

    /// <summary>
    /// Setting this to false makes every single control on this window not respond to mouse input
    /// </summary>
    public bool CanReceiveMouseInput = true;

    /// <summary>
    /// Even if the game has a levelup or marriage chat pending, this window will
    /// show instead, and remain above that sort of interrupt.
    /// </summary>
    public bool ShowsEvenWhenHasInterruptWindow = false;

    /// <summary>
    /// You likely don't need to use this, so be wary.  If on, it just continuously says "You need to show me!";
    /// Useful only for subclass implementations of WindowFunctionCall that allow a secondary framepass to render
    /// things, such as the crafting window.
    /// </summary>
    private bool isVisible = false;
    public bool NeedsPreShow = false;

    public bool WasDrawnLastNonInterruptRepaint = false;

    #endregion

    private bool hasInitialized = false;

    /// <summary>
    /// Whether this window should be drawn.  Showing a window that is not palette style hides all the other windows first.
    /// </summary>
    public bool ShouldBeDrawnNextGUIFrame {
        get {
            return isVisible;
        }
        set {
            // Showing a non-palette window first hides every window through the manager, including
            // this one. isVisible is assigned last so the new value wins.
            if ( value && !IsPaletteStyleWindow ) ZenmevelGUIManager.Instance.HideAllWindows();
            if ( !value ) NeedsPreShow = false;
            else if ( !isVisible ) NeedsPreShow = true;
            isVisible = value;
        }
    }

    /// <summary>
    /// Every window registers itself with the manager's list on construction.
    /// ZenmevelGUIManager.Instance must therefore exist before any window is created.
    /// </summary>
    protected AbstractZenmevelWindow() {
        ZenmevelGUIManager.Instance.AllWindows.Add( this );
    }

    /// <summary>
    /// Init runs at most once until ClearAndResetWindowContent clears the flag. Layout starts
    /// LAYOUT_PADDING in from the top-left before SubclassInit adds controls.
    /// </summary>
    public void Init() {
        if ( hasInitialized ) return;
        nextControlWithinRowXMin = LAYOUT_PADDING;
        nextControlWithinRowYMin = LAYOUT_PADDING;
        
        SubclassInit();

        hasInitialized = true;
    }
    protected abstract void SubclassInit();

    /// <summary>
    /// Every layout cursor, including the unioned-area snapshots, goes back to its starting value
    /// before Init re-runs SubclassInit. Any leftover state would offset the rebuilt controls.
    /// </summary>
    public void ClearAndResetWindowContent() {
        controls.Clear();
        freestandingButtons.Clear();
        controlXMax = 0f;
        controlYMax = 0f;
        nextRowOfControlsXMin = 0;
        nextRowOfControlsYMin = 0;
        nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
        nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
        addingControlsToRow = false;
        addingControlsToVerticalGroupWithinRow = false;
        widthOfCurrentColumn = 0;
        nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
        topOfUnionedArea_ControlYMax = 0f;
        topOfUnionedArea_NextRowOfControlsYMin = 0;
        topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
        topOfUnionedArea_WidthOfCurrentColumn = 0;
        topOfUnionedArea_HeightOfCurrentRow = 0;
        topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
        bottomOfUnionedArea_ControlXMax = 0f;
        bottomOfUnionedArea_ControlYMax = 0f;
        bottomOfUnionedArea_NextRowOfControlsXMin = 0;
        bottomOfUnionedArea_NextRowOfControlsYMin = 0;
        bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
        bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
        bottomOfUnionedArea_WidthOfCurrentColumn = 0;
        bottomOfUnionedArea_HeightOfCurrentRow = 0;
        bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;

        // The flag must be cleared first, or Init would return at once and no controls would be
        // rebuilt.
        hasInitialized = false;
        Init();
    }

    /// <summary>
    /// Tells whether this panel has run the various Add Control functions yet.
    /// This is used to check whether a panel with deferred setup logic needs to
    /// have its bounds re-calculated.
    /// </summary>
    public bool HasInitialized {
        get { return hasInitialized; }
    }

    /// <summary>
    /// Called when a window is added to the window queue, or if it is the current window.
    /// </summary>
    public void PreShow() {
        // PreShow runs Init lazily, so a window that was never initialised has its controls before
        // OnPreShow reaches them.
        if ( !hasInitialized ) Init();
        NeedsPreShow = false;

        SubclassPreShow();
        for ( int i = 0; i < controls.Count; i++ )
            controls[i].OnPreShow();
    }

    /// <summary>
    /// Called just before render, when it comes time to actually start rendering the window.
    /// </summary>
    protected virtual void SubclassPreShow() {
    }

    protected virtual bool SubclassPreRender() {
        return true;
    }

    /// <summary>
    /// Called at the start of EACH render pass from the GUI pass, which means it will
    /// likely be called at least two or three times a frame. It may return false if you want to skip this specific
    /// pass for whatever reason.  In the cases where it returns false, the window will not be counted as having been
    /// rendered that pass, which will affect other pop up windows which are checking to see whether their dependency window
    /// has indeed been drawn that pass.  So bear that in mind when you are making decisions on whether to render.  This should ideally
    /// be as CHEAP as possible.
    /// </summary>
    public virtual bool SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender() {
        return true;
    }

    /// <summary>
    /// Called on each render pass, whether or not this window will actually need to render
    /// </summary>
    protected virtual void SubclassCustomRender( UnityRenderer R ) {
    }

    /// <summary>
    /// Called on each render pass, when this window is actually doing a render.
    /// This can be useful to make some final window adjustments depending on what happened,
    /// for instance when the textbox has mouseover logic that renames the button.
    /// </summary>
    protected virtual void SubclassPostRender() {
    }

    /// <summary>
    /// Called once per sim per window; useful for managing state that the renderer looks at
    /// </summary>
    public virtual void PerformPreGUILogic() {
    }

    /// <summary>
    /// Called after some new game logic is done (start, load, exit, whatever)
    /// </summary>
    public void ReinitializeForNewGame() {
        SubclassReinitializeForNewGame();
    }
    protected abstract void SubclassReinitializeForNewGame();

    #region Rectangle functions

    protected void SetBounds( Rect Rectangle ) {
        bounds = Rectangle;
    }

    protected void SetSize( int Width, int Height ) {
        bounds = new Rect( 0, 0, Width, Height );
    }

    protected void SetPosition( float NewX, float NewY ) {
        // Positions are compared after rounding, so a sub-pixel difference is treated as no move.
        // Both bounds and windowBoxBounds are rebuilt only on a real change.
        if ( NewX == Mathf.RoundToInt( bounds.x ) && NewY == Mathf.RoundToInt( bounds.y ) ) return; //nothing to do
        bounds = new Rect( NewX, NewY, bounds.width, bounds.height );
        // windowBoxBounds is bounds grown by the window padding on all four sides. With every
        // padding at 6, a 200x100 window at (50,40) gets a box of 212x112 at (44,34).
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void SetPositionSuchThatWillRemainFullyWithinRectangle( int NewX, int NewY, ZenmevelRectangle PermittedRectangle ) {
        ZenmevelRectangle ResultRectangle = ZenmevelRectangle.Create( NewX, NewY, (int) bounds.width, (int) bounds.height );
        int NudgeX = 0;
        int NudgeY = 0;
        int Amount;
        // Each axis is nudged toward the permitted rectangle only as far as the room on the
        // opposite side allows. For example, X -20 with 15 pixels spare on the right moves by 15,
        // not 20, so one edge may still stick out. A window larger than the permitted rectangle
        // gets no nudge at all.
        if ( ResultRectangle.X < PermittedRectangle.X ) {
            Amount = PermittedRectangle.X - ResultRectangle.X;
            if ( Amount > 0 ) {
                int Max = PermittedRectangle.Right - ResultRectangle.Right;
                if ( Max > 0 ) {
                    if ( Amount < Max ) NudgeX = Amount;
                    else NudgeX = Max;
                }
            }
        } else if ( ResultRectangle.Right > PermittedRectangle.Right ) {
            Amount = ResultRectangle.Right - PermittedRectangle.Right;
            if ( Amount > 0 ) {
                // Max is the room left of the window before it would cross the left edge. This
                // caps how far a right overflow can pull it back.
                int Max = ResultRectangle.X - PermittedRectangle.X; //these are flipped because this is negative logic
                if ( Max > 0 ) {
                    if ( Amount < Max ) NudgeX = -Amount;
                    else NudgeX = -Max;
                }
            }
        }
        if ( ResultRectangle.Y < PermittedRectangle.Y ) {
            Amount = PermittedRectangle.Y - ResultRectangle.Y;
            if ( Amount > 0 ) {
                int Max = PermittedRectangle.Bottom - ResultRectangle.Bottom;
                if ( Max > 0 ) {
                    if ( Amount < Max ) NudgeY = Amount;
                    else NudgeY = Max;
                }
            }
        } else if ( ResultRectangle.Bottom > PermittedRectangle.Bottom ) {
            Amount = ResultRectangle.Bottom - PermittedRectangle.Bottom;
            if ( Amount > 0 ) {
                int Max = ResultRectangle.Y - PermittedRectangle.Y; //these are flipped because this is negative logic
                if ( Max > 0 ) {
                    if ( Amount < Max ) NudgeY = -Amount;
                    else NudgeY = -Max;
                }
            }
        }
        SetPosition( NewX + NudgeX, NewY + NudgeY );
    }

    public void SetY( int NewY ) {
        if ( NewY == Mathf.RoundToInt( bounds.y ) ) return; //nothing to do
        SetPosition( (int) bounds.x, NewY );
    }

    public void SetX( int NewX ) {
        if ( NewX == Mathf.RoundToInt( bounds.x ) ) return; //nothing to do
        SetPosition( NewX, (int) bounds.y );
    }

    public void SetWidth( int NewWidth ) {
        if ( NewWidth == Mathf.RoundToInt( bounds.width ) ) return; //nothing to do
        bounds.width = NewWidth;
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    public void SetHeight( int NewHeight ) {
        if ( NewHeight == Mathf.RoundToInt( bounds.height ) ) return; //nothing to do
        bounds.height = NewHeight;
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    /// <summary>
    /// Sets the bounds automatically based on the required area for the controls.
    /// If these are toolbar windows, this is a function to call when all the controls are in place.
    /// </summary>
    protected void SetFromControls() {
        SetFromControls(0, 0);
    }

    /// <summary>
    /// Sets the bounds automatically based on the required area for the controls, with some extra
    /// width or height (so, for instance, you can make sure there is an extra empty downward column or rightward row for spacing).
    /// If these are toolbar windows, this is a function to call when all the controls are in place.
    /// </summary>
    protected void SetFromControls(int ExtraWidth, int ExtraHeight ) {
        SetFromControls(ExtraWidth, ExtraHeight, false);
    }

    /// <summary>
    /// Sets the bounds automatically based on the required area for the controls, with some extra
    /// width or height (so, for instance, you can make sure there is an extra empty downward column or rightward row for spacing).
    /// If these are toolbar windows, this is a function to call when all the controls are in place.
    /// </summary>
    protected void SetFromControls( int ExtraWidth, int ExtraHeight, bool OmitInvisibleControls ) {
        // The debug flag is one-shot. It is read and cleared at entry, so only this call logs.
        bool OutputDebug = Debug_SetFromControls;
        Debug_SetFromControls = false;
        // The size starts from the toolbar text size, so a window never autosizes narrower than
        // its title.
        float MaxWidth = toolbarSize.Width;
        float MaxHeight = toolbarSize.Height;
        if ( OutputDebug ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + this.GetType().Name.ToString() + ":from toolbar:" + MaxWidth + "," + MaxHeight, Verbosity.Silent );
        for ( int i = 0; i < controls.Count; i++ ) {
            AbstractZenmevelControl Control = controls[ i ];
            if ( OmitInvisibleControls && !Control.IsVisible ) continue;
            
            if ( Control.childBounds.xMax > MaxWidth ) {
                MaxWidth = Control.childBounds.xMax;
                if ( OutputDebug ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + this.GetType().Name.ToString() + ":expanding width from control index " + i + " type " + Control.GetType().Name.ToString() + " visibile " + Control.IsVisible + ":" + MaxWidth, Verbosity.Silent );
            }
            if ( Control.childBounds.yMax > MaxHeight ) {
                MaxHeight = Control.childBounds.yMax;
                if ( OutputDebug ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + this.GetType().Name.ToString() + ":expanding height from control index " + i + " type " + Control.GetType().Name.ToString() + " visibile " + Control.IsVisible + ":" + MaxHeight, Verbosity.Silent );
            }
        }

        MaxWidth += ExtraWidth;
        MaxHeight += ExtraHeight;
        if ( OutputDebug ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + this.GetType().Name.ToString() + ":after applying ExtraWidth and ExtraHeight:" + MaxWidth + ":" + MaxHeight, Verbosity.Silent );
        bounds.width = MaxWidth;
        // Toolbar height is added again on top of the control height, because controls are drawn
        // below the toolbar.
        bounds.height = MaxHeight + toolbarSize.Height;
        // MaxAutosizeWidth clamps only the width, and only when it is positive.
        if ( this.MaxAutosizeWidth > 0 && this.MaxAutosizeWidth < bounds.width ) bounds.width = this.MaxAutosizeWidth;

        // The box is resized only once it has been given a real size. The initial -1 width marks
        // it as not yet computed.
        if ( windowBoxBounds.width > 0 ) {
            windowBoxBounds.width = bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING;
            windowBoxBounds.height = bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING;
        }
    }

    protected void CenterWindow() {
        // Centring subtracts half the size and then the left and top padding. The box, which is
        // padding-wide around bounds, is what ends up centred.
        bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - WINDOW_LEFT_PADDING, Game.Instance.ActualHeight / 2 - bounds.height / 2 - WINDOW_TOP_PADDING, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterLeftWindow( int LeftPadding ) {
        bounds = new Rect( WINDOW_LEFT_PADDING + LeftPadding, Game.Instance.ActualHeight / 2 - bounds.height / 2 - WINDOW_TOP_PADDING, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterRightWindow( int RightPadding ) {
        bounds = new Rect( Game.Instance.ActualWidth - WINDOW_RIGHT_PADDING - RightPadding - bounds.width, Game.Instance.ActualHeight / 2 - bounds.height / 2 - WINDOW_TOP_PADDING, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterTopRightWindow( int RightPadding, int TopPadding ) {
        bounds = new Rect( Game.Instance.ActualWidth - WINDOW_RIGHT_PADDING - RightPadding - bounds.width, WINDOW_TOP_PADDING + TopPadding, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterTopLeftWindow( int LeftPadding, int TopPadding ) {
        bounds = new Rect( WINDOW_LEFT_PADDING + LeftPadding, WINDOW_TOP_PADDING + TopPadding, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterTopWindow( int TopPadding ) {
        bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - WINDOW_LEFT_PADDING, WINDOW_TOP_PADDING + TopPadding, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterBottomWindow( int BottomPadding ) {
        bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - WINDOW_LEFT_PADDING, Game.Instance.ActualHeight - WINDOW_BOTTOM_PADDING - BottomPadding - bounds.height, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
    }

    protected void CenterBottomRightWindow( int RightPadding, int BottomPadding ) {
        bounds = new Rect( Game.Instance.ActualWidth - WINDOW_RIGHT_PADDING - RightPadding - bounds.width, Game.Instance.ActualHeight - WINDOW_BOTTOM_PADDING - BottomPadding - bounds.height, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
        }

    protected void CenterBottomLeftWindow( int LeftPadding, int BottomPadding ) {
        bounds = new Rect( WINDOW_LEFT_PADDING + LeftPadding, Game.Instance.ActualHeight - WINDOW_BOTTOM_PADDING - BottomPadding - bounds.height, bounds.width, bounds.height );
        windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
        }

    /// <summary>
    /// FillScreen changes only bounds and leaves windowBoxBounds unchanged.
    /// </summary>
    protected void FillScreen() {
        bounds = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
    }

    #endregion

    #region Toolbar functions

    public string ToolbarText {
        get {
            return toolbarText;
        }
        set {
            if ( toolbarText != value ) {
                toolbarText = value;
                // An empty title zeroes the toolbar size without measuring. Any other change is
                // measured with the font and character size current at that moment, so set those
                // before the text.
                if ( value == "" ) {
                    toolbarSize.Width = 0;
                    toolbarSize.Height = 0;
                } else toolbarSize = Game.Instance.renderer.MeasureSpriteText( toolbarText, ToolbarTextFont, ToolbarTextCharacterSize );
            }
        }
    }

    public BitmapFontType ToolbarTextFont = BitmapFontType.EarthADGradientColored;
    public float ToolbarTextCharacterSize = 18f;

    public int ToolbarHeight { get { return toolbarSize.Height; } }
    public int ToolbarWidth { get { return toolbarSize.Width; } }

    #endregion

    #region Layout Functions

    protected bool autoLayoutEnabled = true;

    private bool addingControlsToRow = false;
    private bool addingControlsToVerticalGroupWithinRow = false;
    private int widthOfCurrentColumn = 0;
    private int nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
    private int heightOfCurrentRow = 0;
    private int widthOfCurrentVerticalGroupWithinRow = 0;
    private float topOfUnionedArea_ControlYMax = 0;
    private int topOfUnionedArea_NextRowOfControlsYMin = 0;
    private int topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    private int topOfUnionedArea_WidthOfCurrentColumn = 0;
    private int topOfUnionedArea_HeightOfCurrentRow = 0;
    private int topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
    private float bottomOfUnionedArea_ControlXMax = 0;
    private float bottomOfUnionedArea_ControlYMax = 0;
    private int bottomOfUnionedArea_NextRowOfControlsXMin = 0;
    private int bottomOfUnionedArea_NextRowOfControlsYMin = 0;
    private int bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
    private int bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
    private int bottomOfUnionedArea_WidthOfCurrentColumn = 0;
    private int bottomOfUnionedArea_HeightOfCurrentRow = 0;
    private int bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
    protected bool OutputBoundsComputationDebug = false;
    /// <summary>
    /// Ends a layout column, starting (X, Y) location for the next column being NextRowOfControlsXMin, NextRowOfControlsYMin.
    /// </summary>
    protected void EndLayoutColumnAndStartAnother() {
        // The next column starts to the right of the widest row or control placed in this one. The
        // Y restarts from the saved section base.
        nextRowOfControlsXMin += widthOfCurrentColumn;
        widthOfCurrentColumn = 0;
        nextRowOfControlsYMin = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    /// <summary>
    /// Ends a layout horizontal section of the window, basically ending a layout column and then performing a
    /// kerning adjustment to NextRowOfControlsYMin equal to the farthest left of the prior set of columns.
    /// </summary>
    protected void EndLayoutHorizontalSectionAndStartAnother() {
        // The current Y is saved as the base for later columns before the column ends. X then
        // returns to 0, so the new section starts under everything laid out so far.
        nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMin; //for how we are resetting the Y back to its base position after a column ends
        EndLayoutColumnAndStartAnother();
        //for below, we want to go back to the base of the prior column
        nextRowOfControlsXMin = 0;
    }

    /// <summary>
    /// Begins a row of controls.  End with EndRow.
    /// </summary>
    public void BeginRow() {
        addingControlsToRow = true;
        heightOfCurrentRow = 0;
        // Row placement starts at the current column cursor. The INVALID_COORDINATE_VALUE markers
        // are replaced here and restored by EndRow.
        nextControlWithinRowXMin = nextRowOfControlsXMin;
        nextControlWithinRowYMin = nextRowOfControlsYMin;
    }
    /// <summary>
    /// Ends a row of controls, and adds to NextRowOfControlsYMin enough to reflect the height of the row.
    /// </summary>
    public void EndRow() {
        addingControlsToRow = false;
        // The column cursor moves down by the tallest control in the row. The row's total width
        // can widen the column.
        nextRowOfControlsYMin += heightOfCurrentRow;
        heightOfCurrentRow = 0;
        if (widthOfCurrentColumn < nextControlWithinRowXMin - nextRowOfControlsXMin) widthOfCurrentColumn = nextControlWithinRowXMin - nextRowOfControlsXMin;
        nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
        nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
        return;
    }

    /// <summary>
    /// Begins a vertical grouping of controls within a row.  End with EndVerticalGroupWithinRow.
    /// </summary>
    protected void BeginVerticalGroupWithinRow() {
        addingControlsToVerticalGroupWithinRow = true;
        widthOfCurrentVerticalGroupWithinRow = 0;
    }
    /// <summary>
    /// Ends a vertical grouping of controls within a row.
    /// </summary>
    protected void EndVerticalGroupWithinRow() {
        addingControlsToVerticalGroupWithinRow = false;
        // After a vertical group, the row continues to the right of its widest member and back at
        // the row's top Y.
        nextControlWithinRowXMin += widthOfCurrentVerticalGroupWithinRow;
        widthOfCurrentVerticalGroupWithinRow = 0;
        nextControlWithinRowYMin = nextRowOfControlsYMin;
    }
    protected void KerningAdjustNextControlWithinRowYMin( int AmountToAdjustBy ) {
        nextControlWithinRowYMin += AmountToAdjustBy;
    }
    public void KerningAdjustNextControlWithinRowXMin( int AmountToAdjustBy ) {
        nextControlWithinRowXMin += AmountToAdjustBy;
    }
    /// <summary>
    /// You probably don't need this one very often, but it can be good for lining up multiple columns within a row.
    /// </summary>
    protected void KerningAdjustNextRowOfControlsXMin( int AmountToAdjustBy ) {
        nextRowOfControlsXMin += AmountToAdjustBy;
    }
    /// <summary>
    /// You probably don't need this one very often, but it can be good for lining up multiple columns within a row.
    /// </summary>
    protected void KerningAdjustNextRowOfControlsYMin( int AmountToAdjustBy ) {
        nextRowOfControlsYMin += AmountToAdjustBy;
    }

    /// <summary>
    /// Starts a vertical area that is expected to be followed later by another layout area that starts at the same Y, "unioning" them such that
    /// they both have the same minimum Y, and control rendering will wait until the other area updates the bottom of the union area.
    /// This can be used for, say, a left window (listing description) and right window (listing detail) having content vertically aligned at the top,
    /// without having any required connection in terms of the layout columns.  All controls within the area will thus be drawn relative to the same Y,
    /// and the bottom height will be the greater of both unioned areas when each one of them ends.
    /// 
    /// This is most likely to be used for children of horizontally stacked window layouts, hence the naming.
    /// </summary>
    protected void BeginUnionedArea() {
        // Every layout value is snapshotted so that alternate content can restart from the same
        // top Y.
        topOfUnionedArea_ControlYMax = controlYMax;
        topOfUnionedArea_NextRowOfControlsYMin = nextRowOfControlsYMin;
        topOfUnionedArea_NextControlWithinRowYMin = nextControlWithinRowYMin;
        topOfUnionedArea_WidthOfCurrentColumn = widthOfCurrentColumn;
        topOfUnionedArea_HeightOfCurrentRow = heightOfCurrentRow;
        topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    /// <summary>
    /// Clears rendering/kerning without setting alternate min/max points, useful if you want two tops of a union being differently-sized.
    /// This also starts a new XMins.
    /// 
    /// tl;dr: "left top" packs controls from top, left, while "left bottom" packs controls from bottom, right (which will end up at a right window).
    /// </summary>
    protected void StartNewAlternateContentForUnionedArea() {
        // The bottom is recorded before rewinding, so each alternate area contributes its extent
        // to the union's maximum.
        UpdateBottomOfUnionedArea();

        controlXMax = 0;
        controlYMax = topOfUnionedArea_ControlYMax;
        nextRowOfControlsXMin = 0;
        nextRowOfControlsYMin = topOfUnionedArea_NextRowOfControlsYMin;
        nextControlWithinRowXMin = 0;
        nextControlWithinRowYMin = topOfUnionedArea_NextControlWithinRowYMin;
        widthOfCurrentColumn = topOfUnionedArea_WidthOfCurrentColumn;
        heightOfCurrentRow = topOfUnionedArea_HeightOfCurrentRow;
        nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    private void UpdateBottomOfUnionedArea() {
        // Each value keeps the larger of the recorded and current value. The union therefore ends
        // at the bottom of whichever area reached furthest.
        if ( bottomOfUnionedArea_ControlXMax < controlXMax ) bottomOfUnionedArea_ControlXMax = controlXMax;
        if ( bottomOfUnionedArea_ControlYMax < controlYMax ) bottomOfUnionedArea_ControlYMax = controlYMax;
        if ( bottomOfUnionedArea_NextRowOfControlsXMin < nextRowOfControlsXMin ) bottomOfUnionedArea_NextRowOfControlsXMin = nextRowOfControlsXMin;
        if ( bottomOfUnionedArea_NextRowOfControlsYMin < nextRowOfControlsYMin ) bottomOfUnionedArea_NextRowOfControlsYMin = nextRowOfControlsYMin;
        if ( bottomOfUnionedArea_NextControlWithinRowXMin < nextControlWithinRowXMin ) bottomOfUnionedArea_NextControlWithinRowXMin = nextControlWithinRowXMin;
        if ( bottomOfUnionedArea_NextControlWithinRowYMin < nextControlWithinRowYMin ) bottomOfUnionedArea_NextControlWithinRowYMin = nextControlWithinRowYMin;
        if ( bottomOfUnionedArea_WidthOfCurrentColumn < widthOfCurrentColumn ) bottomOfUnionedArea_WidthOfCurrentColumn = widthOfCurrentColumn;
        if ( bottomOfUnionedArea_HeightOfCurrentRow < heightOfCurrentRow ) bottomOfUnionedArea_HeightOfCurrentRow = heightOfCurrentRow;
        if ( bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother < nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother ) bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    /// <summary>
    /// Ends a vertical area that is expected to be followed later by another layout area that started at the same Y, "unioning" them such that
    /// they both have the same minimum Y, and control rendering will wait until the other area updates the bottom of the union area.
    /// This can be used for, say, a left window (listing description) and right window (listing detail) having content vertically aligned at the top,
    /// without having any required connection in terms of the layout columns.  All controls within the area will thus be drawn relative to the same Y,
    /// and the bottom height will be the greater of both unioned areas when each one of them ends.
    /// 
    /// This is most likely to be used for children of horizontally stacked window layouts, hence the naming.
    /// 
    /// Note that if you don't follow this up with another BeginUnionedArea, the bottom of the area will not be accounted for until the end of the
    /// next column from this one, I believe.  Annoying, but lots of weird edge cases where it really won't matter.
    /// 
    /// And also bear in mind that any controls after this will use the union area as the basis for their vertical offset, so if you, say,
    /// are planning on doing a "stagger from bottom" operation, you'd want to make sure you're not planning on putting a few more of those
    /// stuck on the end of this one (with normal add controll).  Instead do an EndUnionArea and then set up those types of controls.
    /// 
    /// </summary>
    protected void EndUnionedArea() {
        // After the union, layout continues from the maximum reached by any of its areas. X
        // returns to 0.
        UpdateBottomOfUnionedArea();

        controlXMax = 0;
        controlYMax = bottomOfUnionedArea_ControlYMax;
        nextRowOfControlsXMin = 0;
        nextRowOfControlsYMin = bottomOfUnionedArea_NextRowOfControlsYMin;
        nextControlWithinRowXMin = 0;
        nextControlWithinRowYMin = bottomOfUnionedArea_NextControlWithinRowYMin;
        widthOfCurrentColumn = bottomOfUnionedArea_WidthOfCurrentColumn;
        heightOfCurrentRow = bottomOfUnionedArea_HeightOfCurrentRow;
        nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
    }

    private void AddControl( AbstractZenmevelControl ControlToAdd, int Width, int Height ) {
        if ( ControlToAdd is ZenmevelTextbox ) this.ContainsTextbox = true;
        if ( ControlToAdd.IsDropdown ) this.ContainsDropdown = true;

        if ( OutputBoundsComputationDebug ) {
            ZenmevelDebugging.ZenmevelDebugLog( "Start", Verbosity.Silent );
            ZenmevelDebugging.ZenmevelDebugLog( nextRowOfControlsXMin.ToString(), Verbosity.Silent );
            ZenmevelDebugging.ZenmevelDebugLog( nextRowOfControlsYMin.ToString(), Verbosity.Silent );
            ZenmevelDebugging.ZenmevelDebugLog( nextControlWithinRowXMin.ToString(), Verbosity.Silent );
            ZenmevelDebugging.ZenmevelDebugLog( nextControlWithinRowYMin.ToString(), Verbosity.Silent );
        }

        int DestinationX;
        int DestinationY;
        if ( autoLayoutEnabled ) {
            // Outside a row, controls stack downward in a single column and the column width
            // tracks the widest control. Inside a row they advance rightward, and inside a
            // vertical group they advance downward.
            if ( !addingControlsToRow ) {
                DestinationX = nextRowOfControlsXMin;
                DestinationY = nextRowOfControlsYMin;
                nextRowOfControlsYMin += Height + LAYOUT_PADDING;
                if (widthOfCurrentColumn < Width + LAYOUT_PADDING) widthOfCurrentColumn = Width + LAYOUT_PADDING;
            } else {
                if ( !addingControlsToVerticalGroupWithinRow ) {
                    DestinationX = nextControlWithinRowXMin;
                    DestinationY = nextControlWithinRowYMin;
                    nextControlWithinRowXMin += Width + LAYOUT_PADDING;
                    // Row height is measured from the row's top Y, so kerning adjustments that
                    // push a control down also make the row taller.
                    if ( heightOfCurrentRow < ( DestinationY - nextRowOfControlsYMin ) + Height + LAYOUT_PADDING ) heightOfCurrentRow = ( DestinationY - nextRowOfControlsYMin ) + Height + LAYOUT_PADDING;
                } else {
                    DestinationX = nextControlWithinRowXMin;
                    DestinationY = nextControlWithinRowYMin;
                    nextControlWithinRowYMin += Height + LAYOUT_PADDING;
                    if ( widthOfCurrentVerticalGroupWithinRow < Width + LAYOUT_PADDING ) widthOfCurrentVerticalGroupWithinRow = Width + LAYOUT_PADDING;

                    // Unlike the horizontal case, row height here takes no trailing padding.
                    if ( heightOfCurrentRow < ( DestinationY - nextRowOfControlsYMin ) + Height ) heightOfCurrentRow = ( DestinationY - nextRowOfControlsYMin ) + Height;
                }
            }
        } else {
            // With auto layout off, every control is placed at (0,0) and the subclass must
            // position it.
            DestinationX = 0;
            DestinationY = 0;
        }
        
        Rect ControlBounds = new Rect( DestinationX, DestinationY, Width, Height );
        if ( OutputBoundsComputationDebug ) ZenmevelDebugging.ZenmevelDebugLog( ControlBounds.ToString(), Verbosity.Silent );
        ControlToAdd.SetBounds( ControlBounds );

        if ( ControlToAdd.childBounds.xMax > controlXMax ) controlXMax = ControlToAdd.childBounds.xMax;
        if ( ControlToAdd.childBounds.yMax > controlYMax ) controlYMax = ControlToAdd.childBounds.yMax;

        // Mouse input is switched off both before and after the control is added. Either flag, or
        // a window-wide CanReceiveMouseInput of false, leaves it off.
        if ( AllNewlyAddedControlsDoNotTakeMouseInput || !ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
            ControlToAdd.CanReceiveMouseInput = false;
        
        controls.Add( ControlToAdd );
        if ( !CanReceiveMouseInput || !ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
            ControlToAdd.CanReceiveMouseInput = false;

        if ( OutputBoundsComputationDebug ) ZenmevelDebugging.ZenmevelDebugLog( "Stop", Verbosity.Silent );
    }


    /// <summary>
    /// Adds a control which is mostly an empty canvas you will do your own drawing into, whereas most
    /// controls have some basic interactions already built in.
    /// </summary>
    public ZenmevelCustomDrawLabel AddCustomDrawLabel( int Width, int Height ) {
        ZenmevelCustomDrawLabel NewControl = new ZenmevelCustomDrawLabel();
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    /// <summary>
    /// Adds a label, using the defaults for the rarest bool
    /// </summary>
    public ZenmevelLabel AddLabel( int Width, int Height, string Text ) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, BitmapFontType.ZektonWhiteSmall, 14f );
            AddControl( NewLabel, Width, Height );
        return NewLabel;
    }

    /// <summary>
    /// Adds a label
    /// </summary>
    public ZenmevelLabel AddLabel( int Width, int Height, string Text, BitmapFontType FontType, float CharacterSize ) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, FontType, CharacterSize );
        AddControl( NewLabel, Width, Height );
        return NewLabel;
    }
    /// <summary>
    /// Adds a label
    /// </summary>
    public ZenmevelLabel AddLabel(int Width, int Height, string Text, BitmapFontType FontType, float CharacterSize, bool CenterVertically) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.CenterVertically = CenterVertically;
        NewLabel.SetText(Text, FontType, CharacterSize);
        AddControl(NewLabel, Width, Height);
        return NewLabel;
    }

    public ZenmevelLabel AddAutosizedOneLineLabel( string Text ) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, BitmapFontType.ZektonWhiteSmall, 14f );
        ZenmevelSize Size = NewLabel.GetTextSize();
        // Autosized one-line labels are the text width plus the left padding, with a fixed height
        // of 26 unless one is passed.
        AddControl( NewLabel, Size.Width + WINDOW_LEFT_PADDING, 26 );
        return NewLabel;
    }

    public ZenmevelLabel AddAutosizedOneLineLabel( string Text, BitmapFontType FontType, float CharacterSize ) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, FontType, CharacterSize );
        ZenmevelSize Size = NewLabel.GetTextSize();
        AddControl( NewLabel, Size.Width + WINDOW_LEFT_PADDING, 26);
        return NewLabel;
    }

    public ZenmevelLabel AddAutosizedOneLineLabel( int Height, string Text, BitmapFontType FontType, float CharacterSize ) {
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, FontType, CharacterSize );
        ZenmevelSize Size = NewLabel.GetTextSize();
        AddControl( NewLabel, Size.Width + WINDOW_LEFT_PADDING, Height );
        return NewLabel;
    }

    /// <summary>
    /// Adds a label, autosizing to the Width and Height needed.
    /// </summary>
    public ZenmevelLabel AddAutosizedMultiLineLabel( string Text, BitmapFontType FontType, float CharacterSize, int MaximumWidth ) {
        // The text is word-wrapped in place through ref, so the label gets the wrapped string
        // together with its measured size.
        ZenmevelSize BestWidthAndHeight = ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer( ref Text, FontType, CharacterSize, MaximumWidth );
        ZenmevelLabel NewLabel = new ZenmevelLabel();
        NewLabel.SetText( Text, FontType, CharacterSize );
        AddControl( NewLabel, BestWidthAndHeight.Width + WINDOW_LEFT_PADDING, BestWidthAndHeight.Height + WINDOW_TOP_PADDING );
        return NewLabel;
    }

    /// <summary>
    /// Adds a label, using the defaults for the rarest booll
    /// </summary>
    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height ) {
        ZenmevelDoubleBufferedLabel NewLabel = new ZenmevelDoubleBufferedLabel();
        NewLabel.SetFontType( BitmapFontType.ZektonWhiteSmall, 14f );
        AddControl( NewLabel, Width, Height );
        return NewLabel;
    }

    /// <summary>
    /// Adds a label
    /// </summary>
    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height, BitmapFontType FontType, float CharacterSize ) {
        ZenmevelDoubleBufferedLabel NewLabel = new ZenmevelDoubleBufferedLabel();
        NewLabel.SetFontType( FontType, CharacterSize );
        AddControl( NewLabel, Width, Height );
        return NewLabel;
    }

    /// <summary>
    /// Adds a label
    /// </summary>
    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel(int Width, int Height, BitmapFontType FontType, float CharacterSize, bool CenterVertically) {
        ZenmevelDoubleBufferedLabel NewLabel = new ZenmevelDoubleBufferedLabel();
        NewLabel.CenterVertically = CenterVertically;
        NewLabel.SetFontType(FontType, CharacterSize);
        AddControl(NewLabel, Width, Height);
        return NewLabel;
    }

    public ZenmevelTextbox AddTextbox( int Width, int Height, string InitialText ) {
        ZenmevelTextbox NewControl = new ZenmevelTextbox();
        NewControl.SetText( InitialText );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelButton AddButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate ) {
        ZenmevelButton NewControl = new ZenmevelButton();
        NewControl.SetText( Text );
        NewControl.SetClickDelegate( ClickDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }
    public ZenmevelButton AddButton( int Width, int Height, string Text, BitmapFontType FontType, ZenmevelButtonClickDelegate ClickDelegate ) {
        ZenmevelButton NewControl = new ZenmevelButton();
        NewControl.FontType = FontType;
        NewControl.SetText( Text );
        NewControl.SetClickDelegate( ClickDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelCraftingButton AddCraftingButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate ) {
        ZenmevelCraftingButton NewControl = new ZenmevelCraftingButton();
        NewControl.MainText = Text;
        NewControl.SetClickDelegate( ClickDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelToggle AddToggle( int Width, int Height, string LabelText, ZenmevelToggleChangedDelegate ChangedDelegate ) {
        ZenmevelToggle NewControl = new ZenmevelToggle();
        NewControl.SetLabelText( LabelText );
        NewControl.SetChangedDelegate( ChangedDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }
    public ZenmevelToggle AddSimpleToggle( ZenmevelToggleChangedDelegate ChangedDelegate ) {
        ZenmevelToggle NewControl = new ZenmevelToggle();
        NewControl.SetLabelText("");
        NewControl.SetChangedDelegate(ChangedDelegate);
        AddControl(NewControl, 20, 20);
        return NewControl;
    }

    public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>( int Width, int Height, IEnumerable<ItemType> Items, ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate = null, ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegate = null ) {
        ZenmevelSingleSelectDropdown<ItemType> NewControl = new ZenmevelSingleSelectDropdown<ItemType>();
        NewControl.SetItems( Items );
        NewControl.SetSelectionChangedDelegate( SelectionChangedDelegate );
        NewControl.SetItemDelegateMain( ItemDelegate );
        NewControl.SetItemDelegatePopup( ItemDelegate );
        NewControl.SetHeightPerItemMain( Height );
        NewControl.SetHeightPerItemPopup( Height );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    /// <summary>
    /// If you want a different look/layout for the main vs popup dropdowns.
    /// </summary>
    public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>( int Width, int Height, IEnumerable<ItemType> Items, ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate, ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegateMain, ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegatePopup ) {
        ZenmevelSingleSelectDropdown<ItemType> NewControl = new ZenmevelSingleSelectDropdown<ItemType>();
        NewControl.SetItems( Items );
        NewControl.SetSelectionChangedDelegate( SelectionChangedDelegate );
        NewControl.SetItemDelegateMain( ItemDelegateMain );
        NewControl.SetItemDelegatePopup( ItemDelegatePopup );
        NewControl.SetHeightPerItemMain( Height );
        NewControl.SetHeightPerItemPopup( Height );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelHorizontalSlider<ItemType> AddHorizontalSlider<ItemType>( int Width, int Height, int ValueDisplayWidth, IEnumerable<ItemType> Items, ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> SelectionChangedDelegate, ZenmevelHorizontalSliderItemDelegate<ItemType> ItemToStringDelegate ) {
        ZenmevelHorizontalSlider<ItemType> NewControl = new ZenmevelHorizontalSlider<ItemType>();
        NewControl.SetItems( Items );
        NewControl.SetValueDisplayWidth( ValueDisplayWidth );
        NewControl.SetSelectionChangedDelegate( SelectionChangedDelegate );
        NewControl.SetItemDelegate( ItemToStringDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    //This probably isn't for single player, for the most part.  I doubt single player windows
    //would ever want a bleh list like this so much.
    public ZenmevelButtonTextlineSet AddButtonTextlineSet( int Width, int Height, IEnumerable<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate ) {
        // 26 pixels are added to the requested width to leave room for a right-side scrollbar.
        Width += 26; //account for the right scrollbar
        ZenmevelButtonTextlineSet NewControl = new ZenmevelButtonTextlineSet();
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    /// <summary>
    /// For bar graphs with a fixed number of rows, based on BarGraphDataPoint items
    /// </summary>
    public ZenmevelHorizontalBarGraph AddHorizontalBarGraph( int Width, int Height, ZenmevelButtonSetItemClicked<BarGraphDataPoint> ItemClickedDelegate ) {
        Width += 26; //account for the right scrollbar
        ZenmevelHorizontalBarGraph NewControl = new ZenmevelHorizontalBarGraph();
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    /// <summary>
    /// A full grid of flowing buttons that will expand out vertically each time sideways progress is finished
    /// </summary>
    public ZenmevelFlowButtons AddFlowButtons( int Width, int Height, int ItemWidth, int ItemHeight, IEnumerable<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, ZenmevelButtonSetItemMouseoverDelegate<TextLine> ItemMouseoverDelegate ) {
        Width += 26; //account for the right scrollbar
        ZenmevelFlowButtons NewControl = new ZenmevelFlowButtons();
        NewControl.ItemWidth = ItemWidth;
        NewControl.ItemHeight = ItemHeight;
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        NewControl.SetItemMouseoverDelegate( ItemMouseoverDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelCustomDrawButtons<ItemType> AddCustomDrawButtons<ItemType>( int Width, int Height, int ItemWidth, int ItemHeight, IEnumerable<ItemType> Items, ZenmevelCustomDrawItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemMouseoverDelegate<ItemType> ItemMouseoverDelegate, ZenmevelCustomDrawItemDelegate<ItemType> ItemDrawDelegate ) {
        Width += 26; //account for the right scrollbar
        ZenmevelCustomDrawButtons<ItemType> NewControl = new ZenmevelCustomDrawButtons<ItemType>();
        NewControl.ItemWidth = ItemWidth;
        NewControl.ItemHeight = ItemHeight;
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        NewControl.SetItemMouseoverDelegate( ItemMouseoverDelegate );
        NewControl.SetItemDrawDelegate( ItemDrawDelegate );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    //This probably isn't for single player, for the most part.  You basically only use this with
    //things that have an Equals for them, to mimic something akin to radio buttons most of the time
    public ZenmevelButtonToggleSet<ItemType> AddButtonToggleSet<ItemType>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate ) {
        Width += 26; //account for the right scrollbar
        ZenmevelButtonToggleSet<ItemType> NewControl = new ZenmevelButtonToggleSet<ItemType>();
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        NewControl.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
        NewControl.SetSizePerItem( SizePerItem );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    public ZenmevelButtonToggleSet_KeyboardNavigable<ItemType> AddKeyboardNavigableButtonToggleSet<ItemType>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items, ZenmevelButtonSetItemClickedReversible<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate ) {
        ZenmevelButtonToggleSet_KeyboardNavigable<ItemType> NewControl = new ZenmevelButtonToggleSet_KeyboardNavigable<ItemType>();
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        NewControl.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
        NewControl.SetSizePerItem( SizePerItem );
        AddControl( NewControl, Width, Height );
        return NewControl;
    }

    //This probably isn't for single player, for the most part.
    public ZenmevelButtonFileDataSet AddButtonFileDataSet( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ZenmevelButtonFileDataSet.FileData> Items, ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> ItemClickedDelegate ) {
        Width += 26; //account for the right scrollbar
        ZenmevelButtonFileDataSet NewControl = new ZenmevelButtonFileDataSet();
        NewControl.SetItems( Items );
        NewControl.SetItemClickedDelegate( ItemClickedDelegate );
        AddControl( NewControl, Width, Height );
        // Size per item is set after AddControl here, unlike the other set builders.
        NewControl.SetSizePerItem( SizePerItem );
        return NewControl;
    }

    /// <summary>
    /// A grid of infinite cells, horizontally and vertically, supporting all the regular ZenmevelUI control types in any cell,
    /// and supporting different sizes of cell, including a cell position vs a cell span (with support for overlapping controls, that will draw and respond to input in the
    /// order they were added to the grid).
    /// 
    /// For window size purposes, remember that this is intended/expected to be very large.
    /// </summary>
    public ZenmevelGrid AddZenmevelGrid( int Width, int Height ) {
        Width += 26; //account for the right scrollbar
        ZenmevelGrid NewControl = new ZenmevelGrid();
        AddControl( NewControl, Width, Height );
        return NewControl;
    }


    /// <summary>
    /// Useful for windows that need a lot of access to specific controls and where you want to snap them into specific places
    /// (such as the bottom left or the right corners, typically)
    /// </summary>
    protected void StaggerControlsFromBottomBottomRight( int Bottom, int Right, int UpperMin, int XSpacer, int YSpacer, int ControlWidth, int ControlHeight, bool UseMainMenuOffsets, bool GroupControlPairsOnSameRow, bool IgnoreInvisibleControls) {
        // An empty control list returns before the later divisions by controls.Count, which would
        // otherwise divide by zero.
        if ( controls.Count == 0 ) return;
        // The top limit is never above 160, and the bottom and right limits are held at least 5
        // pixels inside the screen.
        if ( UpperMin < 160 ) UpperMin = 160;
        if ( Bottom > Game.Instance.ActualHeight - 5 ) Bottom = Game.Instance.ActualHeight - 5;
        if ( Right > Game.Instance.ActualWidth - 5) Right = Game.Instance.ActualWidth - 5;
        
        // X starts far enough left that every control can step right by XSpacer and the last one
        // still ends at Right minus its width.
        int DestinationX = Right - ControlWidth - ( controls.Count * XSpacer );
        // When the stagger would start closer than 10 pixels to the left edge, XSpacer shrinks so
        // the whole run fits. For example, Right 500, width 100 and 10 controls give a spacer of
        // (500-100-10)/10 = 39. X is then clamped to 10 in case that still falls short.
        if ( DestinationX < 10 ) {
            XSpacer = ( Right - ControlWidth - 10 ) / controls.Count;
            DestinationX = Right - ControlWidth - ( controls.Count * XSpacer );
            if ( DestinationX < 10 ) DestinationX = 10;
        }

        
        int ControlHeights = 0;
        float HeightForCurrentPairing = 0;
        bool FirstOfPair = true;
        for ( int i = 0; i < controls.Count; i++ ) {
            AbstractZenmevelControl Control = controls[ i ];
            if ( IgnoreInvisibleControls && !Control.IsVisible ) continue;
            if ( GroupControlPairsOnSameRow ) {
                if ( FirstOfPair ) {
                    HeightForCurrentPairing = Control.childBounds.height;
                    FirstOfPair = false;
                } else {
                    if ( HeightForCurrentPairing < Control.childBounds.height ) HeightForCurrentPairing = Control.childBounds.height;
                    ControlHeights += Mathf.RoundToInt( HeightForCurrentPairing );
                    FirstOfPair = true;
                }
            } else {
                ControlHeights += Mathf.RoundToInt( Control.childBounds.height );
            }
        }
        // The per-control spacer is the leftover vertical room split evenly across every control,
        // visible or not. For example, Bottom 700, UpperMin 160 and 400 pixels of control heights
        // give (700-160-400)/count. With 7 controls that is 20 each, and it is clamped to at least
        // 1 so controls never overlap.
        int OriginalYSpacer = ( Bottom - UpperMin - ControlHeights ) / controls.Count;
        if ( OriginalYSpacer < 1 ) OriginalYSpacer = 1;

        if ( OriginalYSpacer < YSpacer ) YSpacer = OriginalYSpacer;
        // In paired mode only half as many spacers are counted, since two controls share each row.
        // Integer division drops the spacer for an unpaired last control.
        int FullHeightAfterAdjustments = ControlHeights + ( YSpacer * ( GroupControlPairsOnSameRow ? controls.Count / 2 : controls.Count ) );
        if ( FullHeightAfterAdjustments < Bottom - UpperMin ) {
            // When the stack is shorter than the permitted span, the bottom is raised by half the
            // slack so the group sits centred between UpperMin and Bottom. For example, a span of
            // 540 with content of 440 moves Bottom up by 50.
            Bottom -= ( Bottom - UpperMin - FullHeightAfterAdjustments ) / 2;
        }

        DestinationX = Right - ControlWidth;
        int DestinationY = Bottom;
        AbstractZenmevelControl ControlOther = null;
        FirstOfPair = true;
        // Controls are placed last-to-first, starting from Bottom and moving upward. Each step
        // shifts X left by XSpacer, so earlier controls end up higher and further left.
        for ( int i = controls.Count - 1; i >= 0; i-- ) {
            AbstractZenmevelControl Control = controls[ i ];
            if ( IgnoreInvisibleControls && !Control.IsVisible ) continue;
            
            if ( GroupControlPairsOnSameRow ) {
                if ( FirstOfPair ) {
                    DestinationY -= Mathf.RoundToInt( Control.childBounds.height );
                    Control.childBounds.x = DestinationX;
                    Control.childBounds.y = DestinationY;
                    FirstOfPair = false;
                } else {
                    // In paired mode the second of a pair sits to the right of the control placed
                    // just before it. That neighbour is the first of the pair, because iteration
                    // runs backwards. The pair shares one Y, and the spacers advance only after
                    // the pair is complete.
                    if ( ControlOther == null ) Control.childBounds.x = DestinationX;
                    else Control.childBounds.x = DestinationX + WINDOW_LEFT_PADDING + ControlOther.childBounds.width;
                    Control.childBounds.y = DestinationY;
                    DestinationX -= XSpacer;
                    DestinationY -= YSpacer;
                    FirstOfPair = true;
                }
            } else {
                DestinationY -= Mathf.RoundToInt( Control.childBounds.height );
                Control.childBounds.x = DestinationX;
                Control.childBounds.y = DestinationY;
                DestinationX -= XSpacer;
                DestinationY -= YSpacer;
            }
            ControlOther = Control;
        }
    }
    #endregion

    #region Render functions

    public void Render( UnityRenderer R ) {
        SubclassCustomRender( Game.Instance.renderer );
        DelayedRenderer.RegisterControlForInputInLayer( this.DrawLayer, this );

        // Every colour in this render is white with FadeInAmount as alpha, so the whole window
        // fades together.
        Color ColorForThisWindow = ColorMath.FromAlphaAndColor( Color.white, FadeInAmount );
        
        if ( ShouldDrawUnderlyingDarkness ) {
            Sprite9PartMeshDefinition DefToUse = Game.defPanelDarkness;
            R.Draw9PartSprite( DefToUse, -5, -5, Game.Instance.ActualWidth + 5 + 5, Game.Instance.ActualHeight + 5 + 5, true, DrawIn.ScreenUnits, ColorForThisWindow, this.DrawLayer );
        }

        if ( ShouldDrawUnderlyingWhiteness ) {
            Sprite9PartMeshDefinition DefToUse = Game.defPanelWhiteness;
            // The white overlay is drawn one layer below the window's DrawLayer.
            R.Draw9PartSprite( DefToUse, -5, -5, Game.Instance.ActualWidth + 5 + 5, Game.Instance.ActualHeight + 5 + 5, true, DrawIn.ScreenUnits, ColorForThisWindow, this.DrawLayer - 1 );
        }

        if ( ShouldDrawUnderlyingBox ) {
            Sprite9PartMeshDefinition DefToUse = Game.defPanel;
            if ( OverrideBackgroundStyle != null ) DefToUse = OverrideBackgroundStyle;
            R.Draw9PartSprite( DefToUse, Mathf.RoundToInt(bounds.x), Mathf.RoundToInt(bounds.y),
                Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ), true, DrawIn.ScreenUnits, ColorForThisWindow, this.DrawLayer );

        }

        // The title is drawn 8 pixels above the window's top. It gets toolbar height plus 6, or
        // zero height when there is no title.
        Rect ToolbarBoundsForRenderCalc = new Rect( LastWindowLeftX,
            //-8 since that puts the toolbar text roughly at the top (or at any rate above the window box)
            LastWindowTopY - 8,
            bounds.width, toolbarSize.Height > 0 ? toolbarSize.Height + 6 : 0 );
        if ( IsWindowBackgroundDrawn ) {
            if ( toolbarText != "" )
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( ToolbarBoundsForRenderCalc, toolbarText, ToolbarTextFont, ToolbarTextCharacterSize, true, true, this.DrawLayer );
        }

        Rect WindowBounds = new Rect( LastWindowLeftX, LastWindowTopY, bounds.width, bounds.height );
        Rect InnerContentBoundsForControlsRenderCalc = new Rect( LastWindowLeftX + WINDOW_LEFT_PADDING, LastWindowTopY + WINDOW_TOP_PADDING + toolbarSize.Height, bounds.width, bounds.height );

        //enlarge the window as needed
        bool EnlargedObjects = true;
        float oldMaxWidthControls = controlXMax;
        float oldMaxHeightControls = controlYMax;
        AbstractZenmevelControl controlToUse;
        Vector2 lastMousePositionFromTopLeft_V2 = this.lastMousePositionFromTopLeft;
        Vector2 lastMousePositionFromTopLeft_Clicks = lastMousePositionFromTopLeft_V2;
        float controlRenderAdjustment = 0;
        Rect Temp1 = new Rect();
        Rect NextPanelArea = InnerContentBoundsForControlsRenderCalc;
        // Controls are drawn in insertion order and skipped unless visible and overlapping the
        // window rectangle. Any control that has grown by more than 1 pixel widens the tracked
        // maxima.
        for ( int i = 0; i < controls.Count; i++ ) {
            controlToUse = controls[ i ];
            Temp1.x = LastWindowLeftX + controlToUse.childBounds.x;
            Temp1.y = LastWindowTopY + controlToUse.childBounds.y - controlRenderAdjustment;
            Temp1.width = controlToUse.childBounds.width;
            Temp1.height = controlToUse.childBounds.height;

            if ( controlToUse.IsVisible && DoRectanglesIntersect( WindowBounds, Temp1 ) ) {
                controlToUse.LastDrawnInWindow = this;
                controlToUse.RenderNonGUI( R, this.DrawLayer, ColorForThisWindow, NextPanelArea, Vector2.zero, lastMousePositionFromTopLeft_Clicks );

                //allow for some mouseovers when not clicking the game
                if ( Game.Instance.GetIsCutsceneOrNarrativeActive() )
                    controlToUse.OnInput( lastMousePositionFromTopLeft_Clicks );

                if ( controlToUse.childBounds.xMax - controlXMax > 1f ) {
                    EnlargedObjects = true;
                    controlXMax = controlToUse.childBounds.xMax;
                }
                if ( controlToUse.childBounds.yMax - controlYMax > 1f ) {
                    EnlargedObjects = true;
                    controlYMax = controlToUse.childBounds.yMax;
                }
            }
        }
        // With auto-reposition on, the window is re-sized from its controls. It then shifts up and
        // left by half of any growth, so it stays centred on the same point.
        if ( EnlargedObjects && ShouldRepositionAutomaticallyWithChangeInControlSize ) {
            SetFromControls();
            bounds.x -= ( controlXMax - oldMaxWidthControls ) / 2;
            bounds.y -= ( controlYMax - oldMaxHeightControls ) / 2;
        }
    }

    /// <summary>
    ///  Consumes the mouse down event if it landed on (or near) this visible window, and tells the
    ///  click-outside delegate, if any, about mouse downs elsewhere.
    /// </summary>
    public void OnInput( Vector3 MousePositionFromTopLeft ) {
        if ( !ShouldBeDrawnNextGUIFrame ) return;
        // Clicks within 30 pixels of the window box count as on the window.
        Rect ExtendedBounds = new Rect( windowBoxBounds.x - 30, windowBoxBounds.y - 30, windowBoxBounds.width + 60, windowBoxBounds.height + 60 );
        bool TriggeredByClick = false;
        // A mouse down counts as a new click only while no press is already held.
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && !IsMouseDown ) {
            TriggeredByClick = ExtendedBounds.Contains( MousePositionFromTopLeft );
        }
        if ( ClickOutsideThisWindowDelegate != null ) {
            if ( !TriggeredByClick ) {
                if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown ) {
                    // Any mouse down outside the extended area fires the delegate, with true for a
                    // right click. A window that ignores mouse input still reports outside clicks.
                    ClickOutsideThisWindowDelegate( ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                }
            }
        }
        TriggeredByClick = !CanReceiveMouseInput ? false : TriggeredByClick;
        
        // A press that started on the window keeps consuming mouse events until mouse up, so a
        // drag off the window does not leak to the game.
        if ( TriggeredByClick || IsMouseDown ) ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

        if ( TriggeredByClick ) {
            IsMouseDown = true;
        } else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp ) IsMouseDown = false;
    }

    /// <summary>
    /// Called once per frame BEFORE any rendering
    /// </summary>
    public void UpdateNonSim() {
        //This is where you'd do fade in stuff
        if ( ShouldBeDrawnNextGUIFrame ) {
            if ( FadeInAmount < 1f ) {
                // Fade advances by FadeInSpeed per game second and is capped at 1. For example, at
                // speed 3 a fade from 0 takes about a third of a second. A hidden window resets to
                // fully opaque.
                FadeInAmount = FadeInAmount + FadeInSpeed * World.Instance.GetGameDeltaTime( false );
                if ( FadeInAmount > 1f ) FadeInAmount = 1f;
            }
        } else FadeInAmount = 1f;

        SubclassUpdateNonSim( ShouldBeDrawnNextGUIFrame );
    }

    public virtual void SubclassUpdateNonSim( bool ThisWindowShouldActuallyBeDrawing ) {
    }
    public virtual void HandleKeyDown( KeyCode KeyCode, EventModifiers EventModifiers ) {

    }
    /// <summary>
    /// This is called each OnGUI pass
    /// </summary>
    public void Render( Vector3 MousePositionFromTopLeft ) {
        if ( ShouldSetFocusOnNextRender ) {
            ShouldSetFocusOnNextRender = false;
        }

        lastMousePositionFromTopLeft = MousePositionFromTopLeft;

        shouldRender = SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender();
        
        // On the last OnGUI call before repaint, SubclassPreRender's answer replaces the earlier
        // one.
        if ( Game.IsLastOnGUICallBeforeActualRepaint ) shouldRender = SubclassPreRender();
        if ( !shouldRender ) return;

        if ( IsWindowBackgroundDrawn ) {
            // A negative width marks the box as never computed, so it is built from bounds on the
            // first draw.
            if ( windowBoxBounds.width < 0 ) {
                windowBoxBounds = new Rect( bounds.x - WINDOW_LEFT_PADDING, bounds.y - WINDOW_TOP_PADDING, bounds.width + WINDOW_RIGHT_PADDING + WINDOW_LEFT_PADDING, bounds.height + WINDOW_TOP_PADDING + WINDOW_BOTTOM_PADDING );
                }
            WindowFunctionCall( (int) windowBoxBounds.xMin, (int) windowBoxBounds.yMin );
            WasDrawnLastNonInterruptRepaint = true;
            // After drawing, bounds is taken back from the box position, so bounds follows any
            // move of the box.
            bounds.x = windowBoxBounds.x + WINDOW_LEFT_PADDING;
            bounds.y = windowBoxBounds.y + WINDOW_TOP_PADDING;
        } else WindowFunctionCall( (int) windowBoxBounds.xMin, (int) windowBoxBounds.yMin );
    }

    private bool IsMouseDown = false;
    public Rect windowBoxBounds = new Rect(-1, -1, -1, -1);
    private bool shouldRepositionAutomaticallyWithChangeInControlSize = false;
    protected bool ShouldRepositionAutomaticallyWithChangeInControlSize {
        get {
            return shouldRepositionAutomaticallyWithChangeInControlSize;
        }
        set {
            shouldRepositionAutomaticallyWithChangeInControlSize = value;
        }
    }

    protected Sprite9PartMeshDefinition OverrideBackgroundStyle = null;

    private bool shouldRender = true;
    private int LastWindowLeftX = 0;
    private int LastWindowTopY = 0;
    public void WindowFunctionCall( int WindowLeftX, int WindowTopY ) {
        // Nothing is drawn without a main camera, which happens when panels persist after
        // returning to the main menu.
        if ( MainCameraLogic.Instance == null ) return; //this happens when return to main menu but there are subsisting control panels
        LastWindowLeftX = WindowLeftX;
        LastWindowTopY = WindowTopY;

        // GUI.color is global. The finally block always restores it to white, so a throw inside a
        // control cannot tint other GUI.
        if ( FadeInAmount < 1f ) GUI.color = ColorMath.FromAlphaAndColor( Color.white, FadeInAmount );
        try {
            Rect WindowBounds = new Rect( WindowLeftX, WindowTopY, bounds.width, bounds.height );
            Rect InnerContentBoundsForControlsRenderCalc = new Rect( WindowLeftX + WINDOW_LEFT_PADDING, WindowTopY + WINDOW_TOP_PADDING + toolbarSize.Height, bounds.width, bounds.height );

            //enlarge the window as needed
            bool EnlargedObjects = true;
            float oldMaxWidthControls = controlXMax;
            float oldMaxHeightControls = controlYMax;
            AbstractZenmevelControl controlToUse;
            Vector2 lastMousePositionFromTopLeft_V2 = this.lastMousePositionFromTopLeft;
            Vector2 lastMousePositionFromTopLeft_Clicks = lastMousePositionFromTopLeft_V2;
            float controlRenderAdjustment = 0;
            Rect Temp1 = new Rect();
            Rect NextPanelArea = InnerContentBoundsForControlsRenderCalc;

            for ( int i = 0; i < controls.Count; i++ ) {
                controlToUse = controls[ i ];
                Temp1.x = WindowLeftX + controlToUse.childBounds.x;
                Temp1.y = WindowTopY + controlToUse.childBounds.y - controlRenderAdjustment;
                Temp1.width = controlToUse.childBounds.width;
                Temp1.height = controlToUse.childBounds.height;

                if ( controlToUse.IsVisible && DoRectanglesIntersect( WindowBounds, Temp1 ) ) {
                    controlToUse.LastDrawnInWindow = this;
                    controlToUse.Render( NextPanelArea, Vector2.zero, lastMousePositionFromTopLeft_Clicks );

                    if ( controlToUse.childBounds.xMax - controlXMax > 1f ) {
                        EnlargedObjects = true;
                        controlXMax = controlToUse.childBounds.xMax;
                    }
                    if ( controlToUse.childBounds.yMax - controlYMax > 1f ) {
                        EnlargedObjects = true;
                        controlYMax = controlToUse.childBounds.yMax;
                    }
                }
            }
            if ( EnlargedObjects && ShouldRepositionAutomaticallyWithChangeInControlSize ) {
                SetFromControls();
                bounds.x -= ( controlXMax - oldMaxWidthControls ) / 2;
                bounds.y -= ( controlYMax - oldMaxHeightControls ) / 2;
            }
        } finally {
            GUI.color = Color.white;
        }

        SubclassPostRender();
    }

    /// <summary>
    /// If this returns true, it indicates that the event was handled and the button should be consumed
    /// by the game before it can hit any other buttons.
    /// </summary>
    public bool TryHandleMouseWheelInternal( float MousewheelDelta ) {
        if ( MainCameraLogic.Instance == null ) return false; //this happens when return to main menu but there are subsisting control panels

            // Wheel hit-testing uses the position from the last draw. The first control that
            // handles the wheel stops the search.
            int WindowLeftX = LastWindowLeftX;
            int WindowTopY = LastWindowTopY;
            Rect WindowBounds = new Rect( WindowLeftX, WindowTopY, bounds.width, bounds.height );

            Vector2 lastMousePositionFromTopLeft_V2 = this.lastMousePositionFromTopLeft;
            Vector2 lastMousePositionFromTopLeft_Clicks = lastMousePositionFromTopLeft_V2;
            float controlRenderAdjustment = 0;
            Rect Temp1 = new Rect();
            
            for ( int i = 0; i < controls.Count; i++ ) {
                AbstractZenmevelControl controlToUse = controls[ i ];
                Temp1.x = WindowLeftX + controlToUse.childBounds.x;
                Temp1.y = WindowTopY + controlToUse.childBounds.y - controlRenderAdjustment;
                Temp1.width = controlToUse.childBounds.width;
                Temp1.height = controlToUse.childBounds.height;

                if ( controlToUse.IsVisible && DoRectanglesIntersect( WindowBounds, Temp1 ) ) {
                    if ( controlToUse.HandleMouseWheel( MousewheelDelta, lastMousePositionFromTopLeft_Clicks ) ) return true;
                }
            }
        return false;
    }

    /// <summary>
    /// Edges that touch count as intersecting.
    /// </summary>
    private static bool DoRectanglesIntersect( Rect Rectangle1, Rect Rectangle2 ) {
        if ( Rectangle1.xMax < Rectangle2.xMin ) return false;
        else if ( Rectangle2.xMax < Rectangle1.xMin ) return false;
        else if ( Rectangle1.yMax < Rectangle2.yMin ) return false;
        else if ( Rectangle2.yMax < Rectangle1.yMin ) return false;
        else return true;
    }

    private bool ShouldSetFocusOnNextRender = false;
    public void SetFocus() {
        ShouldSetFocusOnNextRender = true;
    }

    public int GetTooltipAnchorX() {
        // While a dropdown is expanded, tooltips anchor to the dropdown's bounds instead of the
        // window's.
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) {
            return (int) ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.xMin;
        } else {
            return (int) Bounds.xMin;
        }
    }
    public int GetTooltipAnchorY() {
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) {
            return (int) ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.yMin;
        } else {
            return (int) Bounds.yMin;
        }
    }

    public Rect Bounds {
        get {
            return bounds;
        }
    }

    public WindowKeyNavigationMap KeyboardNavigationMap = null;
    public int DrawLightBackgroundIndex = -1;
    public bool AllNewlyAddedControlsDoNotTakeMouseInput = false;

    #endregion


    #region InputHandling

    public bool HandleKeyboardNavigation( KeyBind Bind ) {
        // The subclass gets the key first. Once a navigation map exists, every key bind is
        // reported as handled, even those that do nothing.
        if ( CustomHandleKeyboard( Bind ) ) return true;
        if ( KeyboardNavigationMap == null ) return false;

        switch ( Bind ) {
            case KeyBind.Ingame_MoveViewportDown: KeyboardNavigationMap.MoveCursorInDirection( WindowKeyNavigationDirection.Down ); break;
            case KeyBind.Ingame_MoveViewportUp: KeyboardNavigationMap.MoveCursorInDirection( WindowKeyNavigationDirection.Up ); break;
            case KeyBind.Ingame_MoveViewportLeft: KeyboardNavigationMap.MoveCursorInDirection( WindowKeyNavigationDirection.Left ); break;
            case KeyBind.Ingame_MoveViewportRight: KeyboardNavigationMap.MoveCursorInDirection( WindowKeyNavigationDirection.Right ); break;
            case KeyBind.Ingame_ConfirmOrAction:
                ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = KeyboardNavigationMap.GetCurrentControl();
                break;
        }

        return true;
    }
    public virtual bool GetShouldSuppressBoundingBox() {
        return false;
    }

    /// <summary>
    /// Lets a subclass handle a key bind before the keyboard navigation map does; return true if it was handled.
    /// </summary>
    protected virtual bool CustomHandleKeyboard( KeyBind Bind ) {
        return false;
    }

    #endregion

    public virtual void DoNonGUIRenderStuff( UnityRenderer R ) {
    }

    public virtual bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R ) {
        return false;
    }

    #region Magic Debug functions

    /// <summary>
    /// When set, the next SetFromControls call logs which controls determine the window's size, then turns this back off.
    /// </summary>
    public static bool Debug_SetFromControls = false;

    #endregion
}
