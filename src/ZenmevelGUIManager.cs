/*
 * Acts as the single shared coordinator for the game's immediate-mode GUI: it holds the registered
 * windows and floating controls, sets their visibility flags, and answers queries about which of
 * them are open, take keys or sit under a screen point. Each OnGUI pass calls DrawGUI. It captures
 * the incoming event, runs floating controls, clamps and renders visible windows, forwards key
 * presses, and lays out at most one tooltip from lines that callers added during that same pass.
 * Render later draws windows, a fading central message and that tooltip through the renderer, and
 * a flag handshake between the two keeps a laid-out tooltip alive until Render has drawn it.
 * UpdateNonSim ticks windows and the message timer, and a queued click delegate, if any, runs at
 * the end of DrawGUI outside cutscenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static Singleton Instance that manages the registration and restoration of windows. Also fixes GUI skins per OnGUI() loop,
/// and prompts their correct rendering order. Tooltips also get stored and rendered via this class.
/// Any UnityGUI object needs one of these classes to call its OnInput() and Render() in the OnGUI() if it is to work properly.
/// </summary>
public class ZenmevelGUIManager
{
    //general constants
    public const int SCROLLBAR_INNER_PADDING = 6;
    public const int SCROLLBAR_INNER_WIDTH = 14;
    /// <summary>
    /// Total width reserved for a scrollbar, padding on both sides plus the bar: 6 + 14 + 6 = 26.
    /// </summary>
    public const int SCROLLBAR_FULL_WIDTH = SCROLLBAR_INNER_PADDING + SCROLLBAR_INNER_WIDTH + SCROLLBAR_INNER_PADDING;
    public const int SCROLLBAR_HEIGHT = 20;
    /// <summary>
    /// While this stays true, the side-snapping block in DrawGUI never runs, and tooltips over an
    /// expanded dropdown are placed like any other tooltip.
    /// </summary>
    private static bool DISABLE_DROPDOWN_TOOLTIP_SNAPPING = true;
    public const int NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW = 10;
    public const int NECESSARY_SPACE_BETWEEN_WINDOWS = 15;
    /// <summary>
    /// Screen area of the currently expanded dropdown. It is only consulted while ExpandedDropdown
    /// is non-null, both for hit testing in GetIsPointWithinAShownWindow and for tooltip
    /// side-snapping.
    /// </summary>
    public Rect ExpandedDropdownWindowBounds;
    private const BitmapFontType DefaultTooltipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;
    private const float DefaultTooltipCharacterSize = 13;

    public const float CRAFTING_SUCCESSFUL_MESSAGE_TIME = 3f;
    public const BitmapFontType CRAFTING_SUCCESSFUL_MESSAGE_FONT_TYPE = BitmapFontType.UnispaceWhite;
    public const float CRAFTING_SUCCESSFUL_MESSAGE_FONT_SIZE = 32f;
    /// <summary>
    /// Starting value of InitialCharacter before DrawGUI has captured any event.
    /// </summary>
    public const char NoCharacterReceived = '\0';

    /// <summary>
    /// Size of the wrapped tooltip text from the last layout in DrawGUI; it becomes the tooltip box
    /// width and height.
    /// </summary>
    ZenmevelSize tooltipSize = new ZenmevelSize();
    /// <summary>
    /// Reset to zero by DrawGUI on the last OnGUI call before a real repaint; nothing in this class
    /// adds to it.
    /// </summary>
    public float DeltaTimeSinceLastRepaint = 0f;
    /// <summary>
    /// Read by ShowLastShownWindowOrThis; this class never assigns it.
    /// </summary>
    public AbstractZenmevelWindow LastShownWindow = null;

    //we store the floating controls here rather than a window, in case someone does not want to create a whole window just for a control like an autocomplete
    public List<AbstractZenmevelControl> FloatingControls = new List<AbstractZenmevelControl>();
    /// <summary>
    /// Registration order matters: every loop walks this list front to back, so earlier windows
    /// render first, receive key presses first and win ties in GetWindowThatIsTakingKeyboardInput.
    /// </summary>
    public List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// Cache of the last skin assigned by EnsureSkinIsSet.
    /// </summary>
    GUISkin lastSkinSet = null;
    /// <summary>
    /// Snapshot filled by PushCurrentVisibleWindowSet and emptied by PopAndShowLastPushedWindowSet.
    /// Only one level is kept, so a second push replaces the first.
    /// </summary>
    readonly List<AbstractZenmevelWindow> lastPushedWindowSet = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// Checked by DrawGUI and GetIsPointWithinAShownWindow, but not by Render.
    /// </summary>
    public bool ShouldRenderAnyGUI = true; //this is used for the special screenshot screen, as certain popups like the settings menu will continue to appear despite the GUI being turned off

    /// <summary>
    /// When false, DrawGUI skips floating controls, and GetIsPointWithinAShownWindow returns false
    /// before checking them or the screen mouse zones.
    /// </summary>
    bool shouldShowFloatingControls = true;

    /// <summary>
    /// Updated by CloseExpandedDropdownAndActiveTextbox only when a dropdown was actually open.
    /// </summary>
    public DateTime LastDropdownExpandedChangedTime = DateTime.Now;
    public AbstractZenmevelControl ActiveTextbox = null;
    /// <summary>
    /// Cleared by CloseExpandedDropdownAndActiveTextbox. DrawGUI derives
    /// RenderedExpandedDropdownLastFrame from it on each non-cutscene pass.
    /// </summary>
    public AbstractZenmevelControl ExpandedDropdown = null;
    /// <summary>
    /// Written on each non-cutscene DrawGUI and read by AddLineToNextTooltip on the following pass,
    /// which then refuses every line except dropdown-item lines.
    /// </summary>
    public bool RenderedExpandedDropdownLastFrame = false;
    /// <summary>
    /// Private, so the static Instance at the end of the class stays the only object.
    /// </summary>
    private ZenmevelGUIManager() { }

    /// <summary>
    /// Assigns the skin when either the cached value or the live GUI.skin differs, so a skin
    /// changed from outside this class is still restored.
    /// </summary>
    public void EnsureSkinIsSet( GUISkin Skin )
    {
        if ( this.lastSkinSet != Skin ||
                GUI.skin != Skin )
        {
            GUI.skin = Skin;
            this.lastSkinSet = Skin;
        }
    }

    /// <summary>
    /// Only raises the visibility flag; preshow, initialization and drawing happen in the next
    /// DrawGUI. A null window is ignored.
    /// </summary>
    public void ShowWindow( AbstractZenmevelWindow Window )
    {
        if ( Window == null ) return;

        Window.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Prefers the remembered window. Window is only touched when no last window is recorded, and
    /// then it must be non-null because it is not checked.
    /// </summary>
    public void ShowLastShownWindowOrThis(AbstractZenmevelWindow Window)
    {
        if (this.LastShownWindow != null) this.LastShownWindow.ShouldBeDrawnNextGUIFrame = true;
        else Window.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Records every window flagged visible, in registration order, replacing any earlier snapshot.
    /// The windows themselves are not changed.
    /// </summary>
    public void PushCurrentVisibleWindowSet()
    {
        this.lastPushedWindowSet.Clear();
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame )
                this.lastPushedWindowSet.Add( window );
        }
    }
    /// <summary>
    /// Flags the snapshot windows visible again without hiding windows opened since the push, then
    /// empties the snapshot, so a second pop does nothing.
    /// </summary>
    public void PopAndShowLastPushedWindowSet()
    {
        foreach ( AbstractZenmevelWindow window in this.lastPushedWindowSet )
        {
            this.ShowWindow( window );
        }

        this.lastPushedWindowSet.Clear();
    }
    public void HideAllWindows()
    {
        this.HideAllWindows( false );
    }
    /// <summary>
    /// Hides visible windows that allow auto closing, or every visible window when forced, and then
    /// always drops the expanded dropdown and the active textbox.
    /// </summary>
    public void HideAllWindows( bool ReallyForceCloseEverything )
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame && (window.CanBeAutoClosed || ReallyForceCloseEverything) )
                window.ShouldBeDrawnNextGUIFrame = false;
        }
        this.CloseExpandedDropdownAndActiveTextbox();
    }
    /// <summary>
    /// Unlike HideAllWindows, this ignores CanBeAutoClosed and leaves the dropdown and textbox
    /// alone.
    /// </summary>
    public void HideAnyVisibleInterruptWindows()
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame && window.IsInterruptWindow )
                window.ShouldBeDrawnNextGUIFrame = false;
        }
    }
    

    /// <summary>
    /// True as soon as any visible window is flagged as a popup that should stop other input; false
    /// for an empty window list.
    /// </summary>
    public bool GetIsPopupBlockingOtherInput()
    {
        foreach (AbstractZenmevelWindow window in this.AllWindows)
        {
            if (window.ShouldBeDrawnNextGUIFrame && window.IsPopupAndShouldPreventOtherInput)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshed by DrawGUI outside cutscenes and left unchanged during them, so focus queries use
    /// the value from the last non-cutscene pass.
    /// </summary>
    public AbstractZenmevelWindow WindowTakingKeyboardInput = null;
    /// <summary>
    /// Returns null when no visible window allows keyboard navigation.
    /// </summary>
    public AbstractZenmevelWindow GetWindowThatIsTakingKeyboardInput()
    {
        AbstractZenmevelWindow toReturn = null;
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame && window.AllowsKeyboardNavigation )
            {
                // Selection rule: the first visible keyboard window wins, an interrupt window
                // replaces a non-interrupt one, and later non-interrupt windows are skipped once
                // an interrupt window is chosen. Later candidates of the same kind are skipped, so
                // the earliest registered one wins ties.
                if ( toReturn == null ||
                    ( (!toReturn.IsInterruptWindow) && window.IsInterruptWindow ) )
                    toReturn = window;
                else if ( toReturn != null &&
                    ( toReturn.IsInterruptWindow && (!window.IsInterruptWindow) ) )
                    continue; //this would be used to explicitly exclude the non-interrupt window
                else
                    continue;
            }
        }

        return toReturn;
    }
    /// <summary>
    /// Compares the control with the current control of the keyboard window's navigation map. A
    /// missing window or map means no focus, and a missing map is also logged.
    /// </summary>
    public bool GetDoesThisControlHaveKeyboardFocus( AbstractZenmevelControl Control )
    {
        if ( this.WindowTakingKeyboardInput == null )
            return false;
        WindowKeyNavigationMap currentWindow = this.WindowTakingKeyboardInput.KeyboardNavigationMap;
        if ( currentWindow == null )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Missing keyboard navigation map! " + this.WindowTakingKeyboardInput.GetType(), Verbosity.Displayed );
            return false;
        }
        return currentWindow.GetCurrentControl() == Control;
    }
    /// <summary>
    /// These three are overwritten from the current event at the start of each DrawGUI.
    /// </summary>
    public EventType InitialEventType = EventType.Ignore;
    public KeyCode InitialKeyCode = KeyCode.None;
    public char InitialCharacter = NoCharacterReceived;
    public AbstractZenmevelControl ControlLastReceivingKeyboardConfirmPress = null;
    public MessageLogScale CurrentMessageLogScale = MessageLogScale.Disappears;

    public void HideFloatingControls()
    {
        this.shouldShowFloatingControls = false;
    }

    public void ShowFloatingControls()
    {
        this.shouldShowFloatingControls = true;
    }

    /// <summary>
    /// Hidden and tooltip-style windows are always skipped; the three flags decide whether
    /// palette-style windows and windows that allow title-screen or settings buttons still count.
    /// For example, with all three false, a visible window that allows the settings button is
    /// ignored.
    /// </summary>
    public bool GetHasOpenWindow( bool IncludePaletteStyleWindows, bool IncludeWindowsThatAllowTitleScreenWindowOpeningButtons, bool IncludeWindwosThatAllowSettingsButton )
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( window.IsTooltipStyleWindow )
                continue;
            if ( !IncludePaletteStyleWindows && window.IsPaletteStyleWindow )
                continue;
            if ( !IncludeWindowsThatAllowTitleScreenWindowOpeningButtons && window.AllowsTitleScreenWindowOpeningButtons )
                continue;
            if ( !IncludeWindwosThatAllowSettingsButton && window.AllowsSettingsButton )
                continue;
            return true;
        }
        return false;
    }
    /// <summary>
    /// This and the next three checks share one shape: true on the first visible window with the
    /// tested property, false when none has it or the list is empty.
    /// </summary>
    public bool GetHasOpenInterruptWindow()
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame && window.IsInterruptWindow )
                return true;
        }

        return false;
    }
    public bool GetHasOpenTextboxWindow()
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame && window.ContainsTextbox )
                return true;
        }

        return false;
    }
    public bool GetHasOpenTextboxOrDropdownWindow()
    {
        foreach (AbstractZenmevelWindow window in this.AllWindows)
        {
            if (window.ShouldBeDrawnNextGUIFrame && (window.ContainsTextbox || window.ContainsDropdown))
                return true;
        }

        return false;
    }
    public bool GetHasOpenGameHUDSuppressingWindow()
    {
        foreach (AbstractZenmevelWindow window in this.AllWindows)
        {
            if (window.ShouldBeDrawnNextGUIFrame && window.SuppressesGameHUD )
                return true;
        }

        return false;
    }
    /// <summary>
    /// Sets the flag off and back on for each visible window. The set of visible windows ends up
    /// the same, so any effect comes from the assignments themselves.
    /// </summary>
    public void ReOpenOpenWindows()
    {
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                window.ShouldBeDrawnNextGUIFrame = false;
                window.ShouldBeDrawnNextGUIFrame = true;
            }
        }
    }
    /// <summary>
    /// Checks, in order, the visible click-consuming windows, the expanded dropdown, visible
    /// floating controls and this frame's mouse zones, returning on the first hit. Always false
    /// while GUI is turned off.
    /// </summary>
    public bool GetIsPointWithinAShownWindow( Vector2 Point )
    {
        if ( !this.ShouldRenderAnyGUI ) return false;
        if ( Game.Instance.DisableGUI ) return false;

        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( !window.ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
                continue;

            // Window bounds are inflated by 30 on each side, so a window at (100, 100) sized 200
            // by 150 catches points from (70, 70) up to (330, 280).
            Rect Bounds = window.Bounds;
            Bounds.x -= 30;
            Bounds.y -= 30;
            Bounds.width += 60;
            Bounds.height += 60;
            if ( Bounds.Contains( Point ) )
            {
                // Side effect: records the hit window for the mouse input code. The dropdown,
                // control and zone checks below do not set it.
                ZenmevelMouseInput.Instance.WindowIAmInside = window;
                return true;
            }
        }

        if (ExpandedDropdown != null && ExpandedDropdownWindowBounds.Contains(Point)) {
            return true;
        }

        // Hidden floating controls end the search here, so the mouse zones below are not checked
        // either.
        if ( !this.shouldShowFloatingControls )
            return false;

        foreach ( AbstractZenmevelControl control in this.FloatingControls )
        {
            if ( !control.IsVisible )
                continue;

            if ( control.childBounds.Contains( Point ) )
                return true;
        }

        // Blocking zones are checked before plain zones, but both count as hits.
        foreach ( ZenmevelRawGUIActiveScreenZone zone in Game.Instance.MouseBlockingZones_ThisFrameOnly )
        {
            if ( zone.ScreenRectangle.ContainsPoint( Point ) )
                return true;
        }
        foreach ( ZenmevelRawGUIActiveScreenZone zone in Game.Instance.MouseZones_ThisFrameOnly )
        {
            if ( zone.ScreenRectangle.ContainsPoint( Point ) )
                return true;
        }

        return false;
    }

    /// <summary>
    /// Converts by casting the integer coordinates to float.
    /// </summary>
    public bool GetIsZenmevelPointWithinAShownWindow( ZenmevelPoint ZenmevelPoint )
    {
        return this.GetIsPointWithinAShownWindow( new Vector2( (float)ZenmevelPoint.X, (float)ZenmevelPoint.Y ) );
    }

    /// <summary>
    /// Records the change time only when a dropdown was open, then clears both, so calling it with
    /// nothing open leaves the timestamp alone.
    /// </summary>
    public void CloseExpandedDropdownAndActiveTextbox()
    {
        if (ExpandedDropdown != null) Instance.LastDropdownExpandedChangedTime = DateTime.Now;
        this.ExpandedDropdown = null;
        this.ActiveTextbox = null;
    }
    /// <summary>
    /// Scroll offset handed to the floating controls' Render; it is never changed here.
    /// </summary>
    Vector2 FloatingControlsScrollArea = new Vector2();

    /// <summary>
    /// The public overloads all funnel into the private nine-argument version and fill in defaults:
    /// the paragraph font, DefaultTooltipCharacterSize, white, anchor (0, 0) meaning follow the
    /// mouse, no anchoring type, and a maximum width of 500 unless one is given.
    /// </summary>
    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType )
    {
        this.AddLineToNextTooltip( Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, 500 );
    }
    public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, TooltipAnchoringType AnchorType)
    {
        this.AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, AnchorType, 500);
    }
    public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int MaximumWidth)
    {
        this.AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, MaximumWidth);
    }
    public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY)
    {
        this.AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, TooltipAnchoringType.None, 500);
    }
    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchorType)
    {
        this.AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchorType, 500);
    }
    public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchorType, int MaximumWidth)
    {
        this.AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchorType, MaximumWidth);
    }
    public void AddLineToNextTooltip( string Line, Color Color, TooltipLinePriorityType PriorityType )
    {
        this.AddLineToNextTooltip( Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, Color, PriorityType, 0, 0, TooltipAnchoringType.None, 500 );
    }
    public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType)
    {
        this.AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, 500);
    }
    public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType, TooltipAnchoringType AnchoringType )
    {
        this.AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, 0 , 0, AnchoringType, 500);
    }
    public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchoringType, int MaximumWidth)
    {
        this.AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchoringType, MaximumWidth);
    }

    /// <summary>
    /// Only the first caller per pass may start a tooltip: any non-dropdown-item line is dropped
    /// once text is pending, or while a dropdown was rendered last pass. Dropdown-item lines bypass
    /// both rules and are appended. Each accepted line overwrites every formatting field, so the
    /// last accepted line sets font, color, anchor and width for the whole text. Empty lines are
    /// ignored. Pending text is cleared by every non-cutscene DrawGUI, so callers must add lines
    /// again on each pass.
    /// </summary>
    private void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, Color Color, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchoringType, int MaximumWidth)
    {
        //we don't allow tooltips in two circumstances
        //we will allow in the sole case of a dropdown item, as we need the special behavior of this to give them tooltips
        if (PriorityType != TooltipLinePriorityType.DropdownItem && this.NextToolTipText != null && this.NextToolTipText != "")
            return;
        if (PriorityType != TooltipLinePriorityType.DropdownItem && this.RenderedExpandedDropdownLastFrame )
            return;

        if (Line == "")
            return;

        this.NextToolTipFont = Font;
        this.NextToolTipCharacterSize = CharacterSize;
        this.NextToolTipColor = Color;
        this.NextTooltipAnchoringType = AnchoringType;
        this.NextToolTipAnchorX = AnchorX;
        this.NextToolTipAnchorY = AnchorY;
        this.NextToolTipMaximumWidth = MaximumWidth;

        // Lines are joined with a newline, so adding Damage and then a dropdown-item line Range
        // yields the two words on separate lines.
        if ( this.NextToolTipText == null || this.NextToolTipText.Length == 0 )
        {
            this.NextToolTipText = Line;
        }
        else
        {
            this.NextToolTipText = this.NextToolTipText + "\n" + Line;
        }
    }
    /// <summary>
    /// The Next fields collect the tooltip being built during the current pass. DrawGUI copies them
    /// into the Current fields when it lays the tooltip out, and Render reads only the Current
    /// ones.
    /// </summary>
    string NextToolTipText = "";
    BitmapFontType NextToolTipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;
    float NextToolTipCharacterSize = DefaultTooltipCharacterSize;
    Color NextToolTipColor = ColorMath.White;
    TooltipAnchoringType NextTooltipAnchoringType = TooltipAnchoringType.None;
    int NextToolTipAnchorX = 0;
    int NextToolTipAnchorY = 0;
    int NextToolTipMaximumWidth = 0;

    string CurrentToolTipText = "";
    string CurrentWrappedToolTipText = "";
    BitmapFontType CurrentToolTipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;
    float CurrentToolTipCharacterSize = DefaultTooltipCharacterSize;
    Color CurrentToolTipColor = ColorMath.White;
    TooltipAnchoringType CurrentTooltipAnchoringType = TooltipAnchoringType.None;
    int CurrentToolTipAnchorX = 0;
    int CurrentToolTipAnchorY = 0;
    int CurrentToolTipMaximumWidth = 0;
    /// <summary>
    /// Placeholder until the first layout; Render ignores it because shouldDrawTooltip starts
    /// false.
    /// </summary>
    Rect tooltipWindowBoxBounds = new Rect( -1, -1, -1, -1 );
    bool shouldDrawTooltip = false;
    /// <summary>
    /// Handshake with Render: DrawGUI sets it false when it lays out a tooltip, Render sets it true
    /// after drawing, and DrawGUI only drops shouldDrawTooltip once it is true. Starting true lets
    /// the first pass clear the draw flag. As a result, a tooltip survives extra OnGUI passes until
    /// one Render has drawn it.
    /// </summary>
    bool haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = true;

    /// <summary>
    /// Scans every stored message each time it is read; true if any line is still flagged new.
    /// </summary>
    public bool HasNewMessage
    {
        get
        {
            foreach ( TextLine line in this.LocalMessages )
            {
                if ( line.IsNew )
                    return true;
            }

            return false;
        }
    }


    /// <summary>
    /// Remaining and total seconds drive the fade in Render, where alpha is remaining divided by
    /// total.
    /// </summary>
    float CentralScreenMessageRemainingSeconds = 0f;
    float CentralScreenMessageTotalSeconds = 0f;
    string CentralScreenMessage = "";
    
    /// <summary>
    /// Zeroing the timers stops Render from drawing the message at once.
    /// </summary>
    public void ClearCentralScreenMessage()
    {
        this.CentralScreenMessageRemainingSeconds = 0f;
        this.CentralScreenMessageTotalSeconds = 0f;
        this.CentralScreenMessage = "";
    }

    /// <summary>
    /// Only newline, tab and space count as blank; any other character, including carriage return,
    /// counts as content. An empty string gives false. A null string is not accepted, so callers
    /// check for null first.
    /// </summary>
    bool ContainsNonWhitespace(string text) { 
        for (int i = 0; i < text.Length; i++) { 
            char c = text[i];
            switch (c) { 
                case '\n':
                case '\t':
                case ' ':
                    break;
                default:
                    return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Defaults the color to the menu text color.
    /// </summary>
    public ZenmevelRectangle DrawSpriteTextViaRenderer( Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer )
    {
        return this.DrawSpriteTextViaRenderer( Bounds, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer );
    }
    /// <summary>
    /// Wraps Text in place to the bounds width, centers it within the bounds if asked, and returns
    /// the rectangle the text actually covers. Example: bounds at x 100 and 300 wide, with wrapped
    /// text 200 wide, gives RealX = 100 + (300 - 200) / 2 = 150.
    /// </summary>
    public ZenmevelRectangle DrawSpriteTextViaRenderer( Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer )
    {
        ZenmevelSize Size = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Text, Mathf.RoundToInt( Bounds.width ), FontType, CharacterSize );

        int RealX;
        int RealY;
        if ( CenterHorizontally )
            RealX = (int)Mathf.Round( Bounds.x + ( Bounds.width - Size.Width ) / 2 );
        else
            RealX = (int)Mathf.Round( Bounds.x );

        if ( CenterVertically )
            RealY = (int)Mathf.Round( Bounds.y + ( Bounds.height - Size.Height ) / 2 );
        else
            RealY = (int)Mathf.Round( Bounds.y );

        ZenmevelRectangle toReturn;
        toReturn.X = RealX;
        toReturn.Y = RealY;
        toReturn.Width = Size.Width;
        toReturn.Height = Size.Height;

        Game.Instance.renderer.DrawSpriteText( Text, RealX, RealY, Mathf.RoundToInt( Bounds.width ) + 100, Mathf.RoundToInt( Bounds.height ), CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer );

        return toReturn;
    }
    /// <summary>
    /// Defaults the color to the menu text color.
    /// </summary>
    public void DrawSpriteTextNowrapViaRenderer( Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer )
    {
        this.DrawSpriteTextNowrapViaRenderer( Bounds, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer );
    }
    /// <summary>
    /// Uses the same placement as the wrapping version but measures the text on one line, so text
    /// wider than the bounds is not wrapped, and centering shifts it left of Bounds.x. Returns
    /// nothing.
    /// </summary>
    public void DrawSpriteTextNowrapViaRenderer( Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer )
    {
        ZenmevelSize Size = Game.Instance.renderer.MeasureSpriteText( Text, FontType, CharacterSize );

        int RealX;
        int RealY;
        if ( CenterHorizontally )
            RealX = (int)Mathf.Round( Bounds.x + ( Bounds.width - Size.Width ) / 2 );
        else
            RealX = (int)Mathf.Round( Bounds.x );

        if ( CenterVertically )
            RealY = (int)Mathf.Round( Bounds.y + ( Bounds.height - Size.Height ) / 2 );
        else
            RealY = (int)Mathf.Round( Bounds.y );

        Game.Instance.renderer.DrawSpriteText( Text, RealX, RealY, Mathf.RoundToInt( Bounds.width ), Mathf.RoundToInt( Bounds.height ), CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer );
    }
    public void DrawSpriteTextNowrapViaRenderer( int X, int Y, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer )
    {
        this.DrawSpriteTextNowrapViaRenderer( X, Y, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer );
    }
    /// <summary>
    /// When centering, treats (X, Y) as the center point and uses integer halves: text 101 wide
    /// centered at X 500 starts at 450.
    /// </summary>
    public void DrawSpriteTextNowrapViaRenderer( int X, int Y, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer )
    {
        ZenmevelSize Size = Game.Instance.renderer.MeasureSpriteText( Text, FontType, CharacterSize );

        int RealX;
        int RealY;
        if ( CenterHorizontally )
            RealX = X - (Size.Width / 2);
        else
            RealX = X;

        if ( CenterVertically )
            RealY = Y - (Size.Height / 2);
        else
            RealY = Y;

        Game.Instance.renderer.DrawSpriteText( Text, RealX, RealY, 999999, 999999, CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer );
    }
    /// <summary>
    /// Thin pass-throughs to the renderer; the wrapping one changes Text in place.
    /// </summary>
    public ZenmevelSize MeasureSpriteTextViaRenderer( string Text, BitmapFontType FontType, float CharacterSize )
    {
        return Game.Instance.renderer.MeasureSpriteText( Text, FontType, CharacterSize );
    }
    public ZenmevelSize MeasureAndWordWrapSpriteTextViaRenderer( ref string Text, BitmapFontType FontType, float CharacterSize, int MaxWidth )
    {
        return Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Text, MaxWidth, FontType, CharacterSize );
    }


    /// <summary>
    /// Runs once per OnGUI call. The order matters: the event fields are captured before controls
    /// and windows handle it, floating controls run before windows, and windows render before the
    /// tooltip is laid out, so lines added while rendering are seen on the same pass. The queued
    /// click runs last.
    /// </summary>
    public void DrawGUI()
    {
        if ( !this.ShouldRenderAnyGUI )
            return;
        if ( Game.Instance.DisableGUI )
            return;
        bool DuringCutscene = Game.Instance.GetIsCutsceneOrNarrativeActive();

        //first check to see if the textbox should be closed
        if ( !DuringCutscene )
        {
            // Drops textbox focus once the window the textbox was last drawn in is hidden; a
            // textbox drawn outside any window keeps it.
            if ( this.ActiveTextbox != null &&
                    this.ActiveTextbox.LastDrawnInWindow != null &&
                    !this.ActiveTextbox.LastDrawnInWindow.ShouldBeDrawnNextGUIFrame )
                this.ActiveTextbox = null;
        }

        // Snapshot of the event as it arrived on this pass, kept in public fields for other code
        // to compare against.
        this.InitialEventType = ZenmevelMouseInput.Instance.ExtendedUseEvent.type;
        this.InitialKeyCode = ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode;
        this.InitialCharacter = ZenmevelMouseInput.Instance.ExtendedUseEvent.character;
        // Outside cutscenes the keyboard window is recomputed; during them the previous choice is
        // kept.
        if ( !DuringCutscene )
        {
            this.WindowTakingKeyboardInput = this.GetWindowThatIsTakingKeyboardInput();
        }
        // Clears the draw flag only once Render has drawn the previous tooltip.
        if ( this.haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo )
            this.shouldDrawTooltip = false;

        Vector3 MousePosition = ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;

        bool HasInterruptWindow = this.GetHasOpenInterruptWindow();
        // Floating controls are skipped entirely, both input and drawing, while any interrupt
        // window is visible or they are hidden. They get the whole screen as bounds.
        if ( this.shouldShowFloatingControls && !HasInterruptWindow )
        {
            Rect FloatingControlsBounds = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
            for ( int i = 0; i < this.FloatingControls.Count; i++ )
            {
                AbstractZenmevelControl control = this.FloatingControls[i];
                if ( !control.IsVisible )
                    continue;
                control.OnInput( MousePosition );
                control.Render( FloatingControlsBounds, this.FloatingControlsScrollArea, MousePosition );
            }
        }

        // Pre-GUI logic runs once per real repaint rather than on every OnGUI call; the narrative
        // window's logic also runs during cutscenes.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
        {
            NarrativeWindow.Instance.PerformPreGUILogic();

            if ( !DuringCutscene )
            {
                LoadingWindow.Instance.PerformPreGUILogic();
                MessagesWindow.Instance.PerformPreGUILogic();
                ManagePlayersMenu.Instance.PerformPreGUILogic();
                HueShiftingWindow.Instance.PerformPreGUILogic();
                NotificationSidebar.Instance.PerformPreGUILogic();
                AdvancedNodeDetailsSidebar.Instance.PerformPreGUILogic();
                CombatSpeedTinyWindow.Instance.PerformPreGUILogic();
                MainMenu.Instance.PerformPreGUILogic();
            }

        }

        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            //we need to render some windows because we have to render them every frame
            //if during narrative, we don't moving on to render unless it is set to shown
            //obviously, if we're not in a narrative, we *do* move on to render
            if ( !(window.ShowEvenDuringCutscene || !DuringCutscene) )
                continue;

            // On the first OnGUI call of a GUI frame, and only when no interrupt window is open,
            // each eligible window's last-drawn flag is reset; with an interrupt window open the
            // flag keeps its previous value.
            if ( Game.IsFirstOnGUICallOfGUIFrame )
            {
                if ( !HasInterruptWindow )
                    window.WasDrawnLastNonInterruptRepaint = false;
            }
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                // PreShow runs whenever the window asks for it, and Init runs until the window
                // reports itself initialized, both before the window renders.
                if ( window.NeedsPreShow )
                    window.PreShow();

                if ( !window.HasInitialized )
                    window.Init();


                // Keeps the window's top-left corner on screen with at least 30 pixels to spare at
                // the right and bottom; on a 1080-high screen, a window at y 1200 is moved to
                // 1050. Only the corner is clamped, not the far edges.
                if ( window.Bounds.y < 0 )
                    window.SetY( 0 );
                else if ( window.Bounds.y > Game.Instance.ActualHeight - 30 )
                    window.SetY( Game.Instance.ActualHeight - 30 );

                if ( window.Bounds.x < 0 )
                    window.SetX( 0 );
                else if ( window.Bounds.x > Game.Instance.ActualWidth - 30 )
                    window.SetX( Game.Instance.ActualWidth - 30 );


                window.Render( MousePosition );

                // Every visible window renders, but key presses reach only windows not covered by
                // an interrupt window: all of them when none is open, otherwise interrupt windows
                // and windows flagged to show anyway. Each such window receives the same key.
                if ( !HasInterruptWindow ||
                        window.IsInterruptWindow ||
                        window.ShowsEvenWhenHasInterruptWindow )
                {
                    if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode != KeyCode.None )
                    {
                        window.HandleKeyDown( ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode, ZenmevelMouseInput.Instance.ExtendedUseEvent.modifiers );
                    }
                }
            }
        }

        //add vars to prevent the nullrefs you get in the repaint call when the input position is outside the screen
        if (!DuringCutscene)
        {
            // The expanded dropdown still renders under an interrupt window only if it belongs to
            // that interrupt window. A dropdown drawn in no window does not render while an
            // interrupt window is open.
            bool RenderingExpandedDropdownThisFrame = this.ExpandedDropdown != null && (!HasInterruptWindow || (this.ExpandedDropdown.LastDrawnInWindow != null && this.ExpandedDropdown.LastDrawnInWindow.IsInterruptWindow));
            // A tooltip is laid out only if the pending text has at least one non-blank character.
            bool RenderingTooltipThisFrame = this.NextToolTipText != null && this.ContainsNonWhitespace(this.NextToolTipText);

            // Recorded for AddLineToNextTooltip on the next pass.
            if (RenderingExpandedDropdownThisFrame)
            {
                this.RenderedExpandedDropdownLastFrame = true;
            }
            else
            {
                this.RenderedExpandedDropdownLastFrame = false;
            }

            // Tooltips are suppressed while any of the three shared popups is visible; the pending
            // text is still cleared below.
            if (Popup.Instance.ShouldBeDrawnNextGUIFrame || ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame) RenderingTooltipThisFrame = false;

            if ( RenderingTooltipThisFrame )
            {
                // Copies the pending tooltip into the Current fields that Render reads.
                this.CurrentToolTipText = this.NextToolTipText;
                this.CurrentToolTipFont = this.NextToolTipFont;
                this.CurrentToolTipCharacterSize = this.NextToolTipCharacterSize;
                this.CurrentToolTipColor = this.NextToolTipColor;
                this.CurrentTooltipAnchoringType = this.NextTooltipAnchoringType;
                this.CurrentToolTipAnchorX = this.NextToolTipAnchorX;
                this.CurrentToolTipAnchorY = this.NextToolTipAnchorY;
                this.CurrentToolTipMaximumWidth = this.NextToolTipMaximumWidth;

                // Measuring below needs a renderer, so one is created if missing.
                if (Game.Instance.renderer == null)
                    Game.Instance.renderer = new UnityRenderer();
                
                // A non-zero anchor in either coordinate places the tooltip relative to the
                // anchor, while anchor (0, 0) makes it follow the mouse. Unless the anchoring type
                // names a left alignment, an anchored tooltip is right-aligned and ends at or left
                // of the anchor.
                bool WantsTooltipItLeftAligned = (CurrentToolTipAnchorX != 0 || CurrentToolTipAnchorY != 0);
                bool WantsTooltipItRightAligned = true;
                int maxTooltipWidth = -1;

                if (this.CurrentTooltipAnchoringType == TooltipAnchoringType.TopLeftAlign)
                    WantsTooltipItRightAligned = false;
                if (this.CurrentTooltipAnchoringType == TooltipAnchoringType.BottomLeftAlign)
                {
                    WantsTooltipItRightAligned = false;
                    this.tooltipWindowBoxBounds.x = this.CurrentToolTipAnchorX;
                }


                // Side-snapping applies only to unanchored tooltips over an expanded dropdown, and
                // only when snapping is enabled. It anchors the tooltip beside the dropdown on the
                // side with more room, level with the mouse, and limits the width to that room.
                // Example: a dropdown spanning x 300 to 600 on a 1920-wide screen leaves 290 on
                // the left and 1310 on the right, so the anchor becomes 605, left-aligned, with a
                // limit of 1310. Ties go to the left.
                if (!WantsTooltipItLeftAligned)
                {
                    bool overridingToSideSnap = false;
                    Rect dropdownWindowBounds = ZenmevelRectangle.UnityRect_Empty;
                    if (this.ExpandedDropdown != null && ExpandedDropdownWindowBounds.Contains(MousePosition))
                    {
                        if (!DISABLE_DROPDOWN_TOOLTIP_SNAPPING)
                        {
                            overridingToSideSnap = true;
                            dropdownWindowBounds = this.ExpandedDropdownWindowBounds;
                        }
                    }

                    if (overridingToSideSnap)
                    {
                        WantsTooltipItLeftAligned = true;
                        int RemainingSpaceOnLeft = (int)dropdownWindowBounds.x - ZenmevelGUIManager.NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW;
                        int RemainingSpaceOnRight = Game.Instance.ActualWidth - ZenmevelGUIManager.NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW - (int)dropdownWindowBounds.xMax;
                        if (RemainingSpaceOnRight > RemainingSpaceOnLeft)
                        {
                            this.CurrentToolTipAnchorX = (int)dropdownWindowBounds.xMax + 5;
                            WantsTooltipItRightAligned = false;
                            maxTooltipWidth = RemainingSpaceOnRight;
                        }
                        else
                        {
                            this.CurrentToolTipAnchorX = (int)dropdownWindowBounds.x - 5;
                            WantsTooltipItRightAligned = true;
                            maxTooltipWidth = RemainingSpaceOnLeft;
                        }
                        this.CurrentToolTipAnchorY = (int)MousePosition.y;
                    }
                }
                int tooltipMaxWidth;
                // Anchored tooltips start from a fixed width of 250, shrunk to the side-snap room
                // when one was computed. Right-aligned ones begin 256 pixels left of the anchor,
                // and all of them sit 30 pixels below the anchor y.
                if (WantsTooltipItLeftAligned)
                {
                    if (WantsTooltipItRightAligned)
                        this.tooltipWindowBoxBounds.x = this.CurrentToolTipAnchorX - TOOLTIP_MAX_WIDTH_WHEN_SPECIFIED_LOCATION - ZenmevelGUIManager.SCROLLBAR_INNER_PADDING;
                    else
                        this.tooltipWindowBoxBounds.x = this.CurrentToolTipAnchorX;

                    this.tooltipWindowBoxBounds.y = this.CurrentToolTipAnchorY + TOOLTIP_MOUSE_POINTER_SPACE;

                    tooltipMaxWidth = TOOLTIP_MAX_WIDTH_WHEN_SPECIFIED_LOCATION;
                    if (maxTooltipWidth >= 0 && tooltipMaxWidth > maxTooltipWidth )
                        tooltipMaxWidth = maxTooltipWidth;
                }
                else
                {
                    // Mouse-following tooltips start 6 pixels left of and 30 pixels below the
                    // pointer, and may use the remaining screen width minus border and padding,
                    // but never less than 250. Example: on a 1920-wide screen with the pointer at
                    // x 1800, the box starts at 1794 and the room is 1920 - 1794 - 6 - 6 = 114,
                    // which is raised to 250. The right-edge check below then pulls the box back
                    // on screen.
                    this.tooltipWindowBoxBounds.x = MousePosition.x - 6;
                    this.tooltipWindowBoxBounds.y = MousePosition.y + TOOLTIP_MOUSE_POINTER_SPACE;

                    tooltipMaxWidth = Game.Instance.ActualWidth - Mathf.RoundToInt(this.tooltipWindowBoxBounds.x) - TOOLTIP_BORDER_SIZE_TO_ONE_SIDE - ZenmevelGUIManager.SCROLLBAR_INNER_PADDING;
                    if (tooltipMaxWidth < TOOLTIP_MAX_WIDTH_WHEN_SPECIFIED_LOCATION)
                        tooltipMaxWidth = TOOLTIP_MAX_WIDTH_WHEN_SPECIFIED_LOCATION;
                }

                // An explicit maximum width from the caller overrides every width chosen above,
                // including the side-snap limit, and also turns off the widening step below. The
                // short overloads pass 500 here.
                if (this.CurrentToolTipMaximumWidth > 0)
                    tooltipMaxWidth = this.CurrentToolTipMaximumWidth;

                // Wrapping happens in place through ref, so the unwrapped text is kept separately
                // and copied again before any re-measure.
                this.CurrentWrappedToolTipText = this.CurrentToolTipText;

                tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
                    ref this.CurrentWrappedToolTipText, tooltipMaxWidth, this.CurrentToolTipFont, this.CurrentToolTipCharacterSize );

                //auto-expand to height 500 if it would previously exceed
                if (this.CurrentToolTipMaximumWidth <= 0)
                {
                    // When wrapping at the current width makes the text too tall, it is re-wrapped
                    // wider. The widths 500, 400 and 300 are tried in that order, and the first is
                    // taken whose height threshold is exceeded, which is wider than the current
                    // width, and which fits any side-snap limit. Example: text wrapped at 250 that
                    // is 620 tall is re-wrapped at 500, and text 350 tall is re-wrapped at 300. At
                    // most one re-wrap happens.
                    if (tooltipSize.Height > TOOLTIP_HEIGHT_500 && tooltipMaxWidth < TOOLTIP_HEIGHT_500 && (maxTooltipWidth < 0 || maxTooltipWidth >= TOOLTIP_HEIGHT_500))
                    {
                        tooltipMaxWidth = TOOLTIP_HEIGHT_500;
                        this.CurrentWrappedToolTipText = this.CurrentToolTipText;
                        this.tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
                            ref this.CurrentWrappedToolTipText, tooltipMaxWidth, this.CurrentToolTipFont, this.CurrentToolTipCharacterSize);
                    }
                    else if (tooltipSize.Height > TOOLTIP_HEIGHT_400 && tooltipMaxWidth < TOOLTIP_HEIGHT_400 && (maxTooltipWidth < 0 || maxTooltipWidth >= TOOLTIP_HEIGHT_400))
                    {
                        tooltipMaxWidth = TOOLTIP_HEIGHT_400;
                        this.CurrentWrappedToolTipText = this.CurrentToolTipText;
                        this.tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
                            ref this.CurrentWrappedToolTipText, tooltipMaxWidth, this.CurrentToolTipFont, this.CurrentToolTipCharacterSize);
                    }
                    else if (tooltipSize.Height > TOOLTIP_HEIGHT_300 && tooltipMaxWidth < TOOLTIP_HEIGHT_300 && (maxTooltipWidth < 0 || maxTooltipWidth >= TOOLTIP_HEIGHT_300))
                    {
                        tooltipMaxWidth = TOOLTIP_HEIGHT_300;
                        this.CurrentWrappedToolTipText = this.CurrentToolTipText;
                        this.tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(
                            ref this.CurrentWrappedToolTipText, tooltipMaxWidth, this.CurrentToolTipFont, this.CurrentToolTipCharacterSize);
                    }
                }

                // The box takes the measured text size; Render adds its own border around it.
                this.tooltipWindowBoxBounds.width = this.tooltipSize.Width;
                this.tooltipWindowBoxBounds.height = this.tooltipSize.Height;

                if (WantsTooltipItLeftAligned)
                {
                    if (WantsTooltipItRightAligned)
                    {
                        // If the measured box reaches past the anchor, it is moved so its right
                        // edge lands on the anchor.
                        if (this.tooltipWindowBoxBounds.xMax > this.CurrentToolTipAnchorX)
                            this.tooltipWindowBoxBounds.x = this.CurrentToolTipAnchorX - this.tooltipWindowBoxBounds.width;
                    }
                    // Up and BottomLeftAlign both put the box above the anchor with a 30-pixel
                    // gap, replacing the below-anchor y.
                    if (this.CurrentTooltipAnchoringType == TooltipAnchoringType.Up)
                        this.tooltipWindowBoxBounds.y = this.CurrentToolTipAnchorY - 30 - this.tooltipWindowBoxBounds.height;
                    if (this.CurrentTooltipAnchoringType == TooltipAnchoringType.BottomLeftAlign)
                        this.tooltipWindowBoxBounds.y = this.CurrentToolTipAnchorY - 30 - this.tooltipWindowBoxBounds.height;
                    // Anchored boxes keep 23 pixels clear of the right screen edge;
                    // mouse-following ones keep 50.
                    if (this.tooltipWindowBoxBounds.xMax + 23 > Game.Instance.ActualWidth)
                        this.tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - 23 - this.tooltipWindowBoxBounds.width;
                }
                else
                {
                    if (this.tooltipWindowBoxBounds.xMax + 50 > Game.Instance.ActualWidth)
                        this.tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - 50 - this.tooltipWindowBoxBounds.width;
                    // Up moves a mouse-following box from below the pointer to above it, from
                    // pointer y + 30 to pointer y minus the box height.
                    if (this.CurrentTooltipAnchoringType == TooltipAnchoringType.Up)
                        this.tooltipWindowBoxBounds.y -= this.tooltipWindowBoxBounds.height + 30;
                }

                // The box is then kept 10 pixels above the screen bottom and never above the top.
                if (this.tooltipWindowBoxBounds.yMax + 10 > Game.Instance.ActualHeight)
                    this.tooltipWindowBoxBounds.y = Game.Instance.ActualHeight - this.tooltipWindowBoxBounds.height - 10;

                if (this.tooltipWindowBoxBounds.y < 0)
                    this.tooltipWindowBoxBounds.y = 0;

                // For tooltips whose anchoring type is None, including anchored ones, a box pushed
                // up onto the pointer is moved above it instead. Example: screen height 1080,
                // pointer y 1000, box height 200. The box starts at y 1030, the bottom clamp gives
                // 870, which is under 1030, so y becomes 1000 - 30 - 200 = 770. A negative result
                // is pinned to 0.
                if (this.tooltipWindowBoxBounds.y < MousePosition.y + 30 && this.CurrentTooltipAnchoringType == TooltipAnchoringType.None)
                {
                    float RelocatedTooltipBoundsY = MousePosition.y - 30 - this.tooltipWindowBoxBounds.height;
                    if (RelocatedTooltipBoundsY > 0)
                        this.tooltipWindowBoxBounds.y = RelocatedTooltipBoundsY;
                    else this.tooltipWindowBoxBounds.y = 0;
                }

                // This anchoring type overrides all placement above: the box is flush with the
                // right edge and centered vertically, so a box 200 high on a 1080 screen sits at y
                // 440.
                if ( this.CurrentTooltipAnchoringType == TooltipAnchoringType.RightEdgeOfTheScreenCenteredVertically )
                {
                    this.tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - tooltipWindowBoxBounds.width;
                    this.tooltipWindowBoxBounds.y = ( Game.Instance.ActualHeight >> 1 ) - this.tooltipWindowBoxBounds.height / 2;
                }
            }
            
            // Pending text is cleared on every non-cutscene pass, whether or not it was laid out,
            // so tooltips must be re-added on each pass.
            this.NextToolTipText = "";
            if ( RenderingTooltipThisFrame )
            {
                this.shouldDrawTooltip = true;
                this.haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = false;
            }

            // Reset once per real repaint.
            if ( Game.IsLastOnGUICallBeforeActualRepaint ) DeltaTimeSinceLastRepaint = 0f;

            //For doubleclicks we just really need Immediate rather than waiting for next update
            if ( this.queuedClickDelegate != null ) this.queuedClickDelegate.Execute();
        }
        // Clearing happens even during cutscenes, so a click queued then is dropped.
        this.ClearQueuedDelegates();
    }
    /// <summary>
    /// Every window eligible for the current cutscene state ticks, whether visible or not. The
    /// central message timer counts down in game time and is frozen during cutscenes; when it
    /// reaches zero, all of its state is reset.
    /// </summary>
    public void UpdateNonSim()
    {
        bool DuringCutscene = Game.Instance.GetIsCutsceneOrNarrativeActive();

        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( !(window.ShowEvenDuringCutscene || !DuringCutscene) )
                continue;
            window.UpdateNonSim();
        }

        if ( !DuringCutscene )
        {
            if ( this.CentralScreenMessageRemainingSeconds > 0f )
            {
                this.CentralScreenMessageRemainingSeconds -= World.Instance.GetGameDeltaTime(false);

                if ( this.CentralScreenMessageRemainingSeconds <= 0f )
                {
                    this.CentralScreenMessageRemainingSeconds = 0f;
                    this.CentralScreenMessageTotalSeconds = 0f;
                    this.CentralScreenMessage = "";
                }
            }
        }
    }
    
    /// <summary>
    /// Draw pass through the renderer. Only DisableGUI is checked here, not ShouldRenderAnyGUI.
    /// Each eligible window gets its pre-render call even when hidden, and is drawn only if that
    /// call returns true and the window is visible.
    /// </summary>
    public void Render( UnityRenderer R )
    {
        if ( Game.Instance.DisableGUI )
            return;

        bool DuringCutscene = Game.Instance.GetIsCutsceneOrNarrativeActive();

        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            if ( !(window.ShowEvenDuringCutscene || !DuringCutscene) )
                continue;

            if ( !window.SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender() )
                continue;

            if ( window.ShouldBeDrawnNextGUIFrame )
                window.Render( R );
        }

        if ( !DuringCutscene )
        {
            ZenmevelRectangle outter = default( ZenmevelRectangle );
            if ( this.CentralScreenMessageRemainingSeconds > 0f && this.CentralScreenMessageTotalSeconds > 0f )
            {
                // Progress falls from 1 to 0 as the timer runs down and is used as alpha for both
                // the band and the text.
                float Progress = this.CentralScreenMessageRemainingSeconds / this.CentralScreenMessageTotalSeconds;
                string displayText = this.CentralScreenMessage;

                ZenmevelSize textSize = Game.Instance.renderer.MeasureSpriteText( displayText, BitmapFontType.UnispaceWhite, ZenmevelGUIManager.CRAFTING_SUCCESSFUL_MESSAGE_FONT_SIZE );
                ZenmevelRectangle toReturn = new ZenmevelRectangle();
                // The text is centered horizontally at y 100: a 400-wide text on a 1920 screen
                // starts at 960 - 200 = 760.
                toReturn.X = ( Game.Instance.ActualWidth >> 1 ) - ( textSize.Width >> 1 );
                toReturn.Y = 100;
                toReturn.Width = textSize.Width;
                toReturn.Height = textSize.Height;

                // The dark band runs from x -10 across the screen to 10 past the right edge, is 20
                // pixels taller than the text, and shares its vertical center.
                outter.X = -10;
                outter.Width = Game.Instance.ActualWidth - ( outter.X << 1 );
                outter.Height = toReturn.Height + ZenmevelGUIManager.SCROLLBAR_HEIGHT;
                outter.Y = toReturn.CenterY - ( outter.Height >> 1 );

                Game.Instance.renderer.DrawLineHorizontal( outter.Left, outter.Right, outter.CenterY, ZenmevelLineType.Normal, outter.Height >> 1, ColorMath.FromAlphaAndColor( ColorMath.Black, Progress ), DrawIn.ScreenUnits, DrawLayer.GUI_CentralScreenMessage );
                Game.Instance.renderer.DrawSpriteText( displayText, toReturn.X, toReturn.Y, ZenmevelGUIManager.CRAFTING_SUCCESSFUL_MESSAGE_FONT_SIZE, ColorMath.FromAlphaAndColor( ColorMath.White, Progress ), BitmapFontType.UnispaceWhite, DrawIn.ScreenUnits, DrawLayer.GUI_CentralScreenMessage );
            }

            // The box extends 15 pixels past the laid-out bounds on each side and 10 below them;
            // the text itself is drawn at the bounds' corner.
            if ( this.shouldDrawTooltip )
            {
                int outterBuffer = NECESSARY_SPACE_BETWEEN_WINDOWS;
                int rightBuffer = NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW;
                R.Draw9PartSprite( Game.defButtonBlack, Mathf.RoundToInt( this.tooltipWindowBoxBounds.x ) - outterBuffer, Mathf.RoundToInt( this.tooltipWindowBoxBounds.y ), Mathf.RoundToInt( this.tooltipWindowBoxBounds.width ) + outterBuffer + outterBuffer, Mathf.RoundToInt( this.tooltipWindowBoxBounds.height ) + rightBuffer, true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.GUI_TooltipWindows );

                if ( this.CurrentToolTipText != null && this.CurrentToolTipText != "" && ContainsNonWhitespace(CurrentToolTipText))
                {
                    Game.Instance.renderer.DrawSpriteText( this.CurrentWrappedToolTipText, Mathf.RoundToInt( this.tooltipWindowBoxBounds.x ), Mathf.RoundToInt( this.tooltipWindowBoxBounds.y ),
                        this.CurrentToolTipCharacterSize, this.CurrentToolTipColor, this.CurrentToolTipFont, DrawIn.ScreenUnits, DrawLayer.GUI_TooltipWindows );
                }

                // Tells the next DrawGUI that this tooltip has been shown.
                this.haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = true;
            }
        }
    }
    

    /// <summary>
    /// Clears the message log, lets each window reset itself and hides it regardless of
    /// CanBeAutoClosed, then drops dropdown and textbox focus.
    /// </summary>
    public void ReinitializeForNewGame()
    {
        this.LocalMessages.Clear();
        foreach ( AbstractZenmevelWindow window in this.AllWindows )
        {
            window.ReinitializeForNewGame();
            window.ShouldBeDrawnNextGUIFrame = false;
        }

        this.CloseExpandedDropdownAndActiveTextbox();
    }


    /// <summary>
    /// Newest first: messages are inserted at index 0 and trimmed from the end.
    /// </summary>
    public readonly List<TextLine> LocalMessages = new List<TextLine>();
    public void AddLocalMessage( TextLine MessageTextLine )
    {
        MessageTextLine.IsNew = true;
        // Trimming happens before the insert, so the list holds at most 201 lines. At 200 nothing
        // is removed and the insert makes 201; at 201 one line is removed first.
        while( this.LocalMessages.Count > 200 )
            this.LocalMessages.RemoveAt( this.LocalMessages.Count - 1 ); //don't let it get huge

        this.LocalMessages.Insert( 0, MessageTextLine );
    }

    /// <summary>
    /// Empty or null text is ignored. Otherwise the text is prefixed with the current time in the
    /// markup shown and stored at size 14 in the given color.
    /// </summary>
    public void AddLocalMessage( string MessageText, Color TextColor )
    {
        if ( MessageText == "" || MessageText == null )
            return;

        TextLine line = new TextLine(
            "[#999999]" + Configuration.ToTimeWithSecondsString( DateTime.Now ) + ":[#ffffff] " + MessageText,
            BitmapFontType.ZektonWhiteBoldForParagraphs,
            14f,
            TextColor
        );

        this.AddLocalMessage( line );
    }



    /// <summary>
    /// Holds at most one click to run at the end of DrawGUI.
    /// </summary>
    ZenmevelQueuedClickDelegate queuedClickDelegate = null;
    /// <summary>
    /// Starts one second in the past, so the 500 ms block in GetShouldBlockInteractionWithGame is
    /// not active at startup.
    /// </summary>
    DateTime lastTimeShouldBlockInteractionWithGame = DateTime.Now.AddSeconds( -1 );

    /// <summary>
    /// Each overload replaces any earlier queued click, so only the last click set before DrawGUI
    /// finishes is run.
    /// </summary>
    public void SetClickDelegateToBeCalled( ZenmevelButtonClickDelegate Delegate, bool WasRightClick )
    {
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedButtonClickDelegate( Delegate, WasRightClick );
    }
    public void SetClickDelegateToBeCalled<T>( ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick, bool IsRightClick )
    {
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedButtonSetItemClickDelegate<T>( Delegate, Item, IsDoubleClick, IsRightClick );
    }
    public void SetClickDelegateToBeCalled<T>( ZenmevelCustomDrawItemClicked<T> Delegate, T Item, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick )
    {
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedCustomDrawItemClickedDelegate<T>( Delegate, Item, ScreenDrawRect, ClickPoint, IsDoubleClick, IsRightClick );
    }
    public void SetClickDelegateToBeCalled<T>( ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item )
    {
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedSingleSelectItemClickDelegate<T>( Delegate, Item );
    }

    private void ClearQueuedDelegates()
    {
        this.queuedClickDelegate = null;
    }



    #region TooltipData
    const int TOOLTIP_BORDER_SIZE_TO_ONE_SIDE = 6;
    const int TOOLTIP_MOUSE_POINTER_SPACE = 30;
    /// <summary>
    /// 250 serves both as the default anchored width and as the floor for the mouse-following
    /// width.
    /// </summary>
    const int TOOLTIP_MAX_WIDTH_WHEN_SPECIFIED_LOCATION = 250;
    /// <summary>
    /// These values are used as height thresholds and as the wider wrap widths in DrawGUI.
    /// </summary>
    const int TOOLTIP_HEIGHT_500 = 500;
    const int TOOLTIP_HEIGHT_400 = 400;
    const int TOOLTIP_HEIGHT_300 = 300;
    #endregion

    /// <summary>
    /// Remaining and total time start equal, so the message begins fully opaque; a non-positive
    /// duration draws nothing.
    /// </summary>
    public void StartCentralScreenMessage( string Message, float SecondsToShow )
    {
        this.CentralScreenMessage = Message;
        this.CentralScreenMessageTotalSeconds = this.CentralScreenMessageRemainingSeconds = SecondsToShow;
    }
    /// <summary>
    /// Returns true while a shared popup is visible, and for 500 ms after the last call that saw
    /// one, which is recorded by stamping the time. The stamp is only refreshed when this method
    /// runs and sees a popup.
    /// </summary>
    public bool GetShouldBlockInteractionWithGame()
    {
        bool inPopupLastFrame = ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || Popup.Instance.ShouldBeDrawnNextGUIFrame;
        if ( inPopupLastFrame || TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
        {
            //Why yes, this is a terrible workaround and there HAS to be a better way to implement network popups without a centralized dedicated popup management class instance
            //Since network popups often take away focus from the party performing the diplomacy call, but have to interrupt other kinds of popups, they should block this for 500ms
            this.lastTimeShouldBlockInteractionWithGame = DateTime.Now;
            return true;
        }

        // Example: a popup last seen at time T keeps this true until T + 500 ms.
        if ( DateTime.Now.AddMilliseconds( -500 ) <= this.lastTimeShouldBlockInteractionWithGame )
            return true;
        return false;
    }
    /// <summary>
    /// True if interaction is blocked, a cutscene or narrative is active, or any listed window is
    /// visible. The first check also refreshes the popup timestamp.
    /// </summary>
    public bool GetIsSimSuppressingWindowShowing()
    {
        if ( this.GetShouldBlockInteractionWithGame() ) return true;
        if ( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( Game.Instance.GetIsCutsceneOrNarrativeActive() ) return true;
        if ( ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( FlagshipCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( LogbookWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( AdviserWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( FederationWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( NotificationHistoryWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( AlienBleatsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( AliensWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( BribesWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( PopulationGraphWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( FleetGraphWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( InventoryWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( PlanetaryHealthGraphWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( ShipTypeDetailsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( TipsWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;
        if ( ArmadaManagementWindow.Instance.ShouldBeDrawnNextGUIFrame ) return true;

        return false;
    }

    /// <summary>
    /// Created when the class is first used; every caller shares this object.
    /// </summary>
    public static ZenmevelGUIManager Instance = new ZenmevelGUIManager();
}
