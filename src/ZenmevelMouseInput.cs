/*
 * Tracks mouse position and button state in one shared instance. UpdateMouseLocationFromUpdate
 * turns Unity's bottom-left mouse position into top-left screen coordinates, then derives a world
 * point and window-containment flags from it. UpdateMouseLocationFromGUI, run while a GUI event is
 * current, copies that event, refreshes the location, advances the click timers and sets the
 * per-event press, double-click and held flags. Other code reads the public flags and calls
 * ConsumeMouseDownEvent to mark a press as handled, so that later readers skip it.
 */
using UnityEngine;

public class ZenmevelMouseInput {
    /// <summary>
    /// Sole instance: the constructor is private, so all input state lives here and is shared by
    /// every reader.
    /// </summary>
    public static readonly ZenmevelMouseInput Instance = new ZenmevelMouseInput();

    /// <summary>
    /// Copy of the GUI event taken in UpdateMouseLocationFromGUI; it stays null until that method
    /// runs, so GetOriginalEventClickType needs that call first.
    /// </summary>
    private UnityEngine.Event OriginalEvent = null;
    public UnityEngine.EventType OriginalEventType = UnityEngine.EventType.Ignore;

    private UnityEngine.Event extendedUseEvent = null;
    /// <summary>
    /// Returns the live current event rather than a stored copy, and a fresh blank event when none
    /// exists, so callers never receive null.
    /// </summary>
    public UnityEngine.Event ExtendedUseEvent {
        get {
            if (UnityEngine.Event.current == null)
                return new UnityEngine.Event();
            return UnityEngine.Event.current;
        }
    }

    /// <summary>
    /// Screen coordinates with the origin at top left; WorldPoint is derived from them through
    /// Game.Instance.PointFromCursor.
    /// </summary>
    public ZenmevelPoint ScreenPoint = ZenmevelPoint.Create( 0, 0 );
    public ZenmevelPoint WorldPoint = ZenmevelPoint.Create( 0, 0 );

    /// <summary>
    /// The ClickType retrieved from the original event
    /// This may not reflect the your customized mouse controls
    /// </summary>
    public ClickType GetOriginalEventClickType() {
        // Any binding other than None on the swap key counts as swapped, so buttons 0 and 1 trade
        // meanings while button 2 stays Middle.
        if( Game.Instance.ActiveKeyBinds[ (int)KeyBind.SwapLeftAndRightMouseButtons ] != InputSource.None )
        {//if the left and right mouse buttons are swapped
            switch ( OriginalEvent.button ) {
            case 0: return ClickType.Right;
            case 1: return ClickType.Left;
            case 2: return ClickType.Middle;
            default: return ClickType.Unrecognized;
            }
        } else {
            switch ( OriginalEvent.button ) {
            case 0: return ClickType.Left;
            case 1: return ClickType.Right;
            case 2: return ClickType.Middle;
            default: return ClickType.Unrecognized;
            }
        }
    }

    /// <summary>
    /// Recomputes WorldPoint for the current ScreenPoint without reading the mouse again.
    /// </summary>
    public void UpdateWorldPointFromScreenPoint() {
        WorldPoint = Game.Instance.PointFromCursor( ScreenPoint );
    }

    public void UpdateMouseLocationFromUpdate() {
        // Y is flipped because Input.mousePosition counts from the bottom; with ActualHeight 1080
        // and a raw y of 100.4, Y becomes 1080 - 100 = 980.
        int newScreenPointX = Mathf.RoundToInt( Input.mousePosition.x );
        int newScreenPointY = Game.Instance.ActualHeight - Mathf.RoundToInt( Input.mousePosition.y );

        /* this is to prevent the mouse going to 0,0 on OS X,
         * which would then prevent drag and drop from being able to execute
         * a move on the main menu.
         * It seems harmless enough since the mouse can't be at 0,0
         * in the main menu without manually overriding the move.
         */
        switch (Configuration.GetApplicationPlatform()) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
                // Returning here leaves ScreenPoint, WorldPoint and every window flag at their
                // previous values.
                if (newScreenPointX == 0 && newScreenPointY == 0) {
                    return;
                } else {
                    break;
                }
        }
        
        if( newScreenPointY < 0 )//fullscreen from video mode change, for example
            newScreenPointY = ScreenPoint.Y;//get rid of the negative number

        ScreenPoint.X = newScreenPointX;
        ScreenPoint.Y = newScreenPointY;

        WorldPoint = Game.Instance.PointFromCursor(ScreenPoint);

        // Both flags are reset first so that a cursor leaving a window clears them;
        // WindowIAmInside is cleared here and is not filled in by this method.
        InsideGUIWindow = false;
        WindowIAmInside = null;
        if (ZenmevelGUIManager.Instance.GetIsZenmevelPointWithinAShownWindow( ScreenPoint ))
            InsideGUIWindow = true;

        // The bounds are inclusive, so an X equal to ActualWidth still counts as inside the game
        // window.
        InsideGameWindow = true;
        if ( ScreenPoint.X < 0 ||
             ScreenPoint.Y < 0 ||
             ScreenPoint.X > Game.Instance.ActualWidth ||
             ScreenPoint.Y > Game.Instance.ActualHeight ) {
            InsideGameWindow = false;
            WindowIAmInside = null;
        }
    }

    //good to know:  http://answers.unity3d.com/questions/26120/can-you-suppress-input-messages-to-the-main-window.html
    public void UpdateMouseLocationFromGUI() {
        // Copies are taken because Event.current is shared and can be marked Used by later GUI
        // code, which would otherwise change the type and button read below.
        OriginalEvent = new UnityEngine.Event( UnityEngine.Event.current );
        OriginalEventType = OriginalEvent.type;

        extendedUseEvent = new UnityEngine.Event( UnityEngine.Event.current );
        UpdateMouseLocationFromUpdate();

        // Timers grow by game delta time on every GUI event and reset to zero on a press, so a
        // second press within the threshold counts as a double click.
        SecondsSinceLastLeftClick += Game.Instance.GameDeltaTime; //isn't quite right, but close enough
        SecondsSinceLastRightClick += Game.Instance.GameDeltaTime;

        // Per-event flags are cleared on each call, so they are true only during the GUI event
        // that raised them; the Ongoing and BeingHeldDown flags persist until a MouseUp.
        IsLeftDoubleClick = false;
        IsRightDoubleClick = false;
        IsUnhandledLeftMouseDownFirstEvent = false;
        RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
        RawZoneOnly_IsUnhandledRightMouseDownFirstEvent = false;
        IsUnhandledRightMouseDownFirstEvent = false;
        IsMouseUpEvent = false;
        switch ( OriginalEventType ) {
        case UnityEngine.EventType.MouseDown:
            if (OriginalEvent.button == 0) {
                IsUnhandledLeftMouseDownFirstEvent = true;
                RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = true;
                IsUnhandledLeftMouseDownOngoingEvent = true;
                // The setting is in milliseconds, so 300 gives a threshold of 0.3 seconds; the
                // check runs before the timer is reset, so it measures the gap since the previous
                // press.
                if ( SecondsSinceLastLeftClick < Game.Instance.GameSettings.DoubleClickMilliseconds / 1000f )
                    IsLeftDoubleClick = true;
                SecondsSinceLastLeftClick = 0;
            }
            if (OriginalEvent.button == 1) {
                IsUnhandledRightMouseDownFirstEvent = true;
                IsUnhandledRightMouseDownOngoingEvent = true;
                RawZoneOnly_IsUnhandledRightMouseDownFirstEvent = true;
                // Right presses use the DoubleTapMilliseconds setting for their threshold.
                if( SecondsSinceLastRightClick < Game.Instance.GameSettings.DoubleTapMilliseconds / 1000f )
                    IsRightDoubleClick = true;
                SecondsSinceLastRightClick = 0;
            }
            // Held flags follow the swap binding through ForGUI_GetClickType, whereas the
            // Unhandled flags above use raw button numbers.
            switch ( Instance.ForGUI_GetClickType() ) {
                case ClickType.Left:   Instance.LeftBeingHeldDown = true;   break;
                case ClickType.Right:  Instance.RightBeingHeldDown = true;  break;
                case ClickType.Middle: Instance.MiddleBeingHeldDown = true; break;
            }
            break;
        case UnityEngine.EventType.MouseUp:
            // Each ongoing flag is cleared only for the button that was released; a middle release
            // changes only MiddleBeingHeldDown.
            IsMouseUpEvent = true;
            if (OriginalEvent.button == 0)
                IsUnhandledLeftMouseDownOngoingEvent = false;
            if (OriginalEvent.button == 1)
                IsUnhandledRightMouseDownOngoingEvent = false;
            switch ( Instance.ForGUI_GetClickType() ) {
                case ClickType.Left:   Instance.LeftBeingHeldDown = false;   break;
                case ClickType.Right:  Instance.RightBeingHeldDown = false;  break;
                case ClickType.Middle: Instance.MiddleBeingHeldDown = false; break;
            }
            break;
        }
    }

    private ZenmevelMouseInput() {
        
    }

    public override string ToString() {
        return "ScreenPoint: " + ScreenPoint + "\nWorldPoint: " + WorldPoint;
    }
    
    /// <summary>
    /// Recomputed on each location update; ConsumeMouseDownEvent can also set InsideGUIWindow so
    /// that later code treats the press as over a window.
    /// </summary>
    public bool InsideGUIWindow = false;
    public bool InsideGameWindow = false;
    public AbstractZenmevelWindow WindowIAmInside = null;

    /// <summary>
    /// The RawZoneOnly copies of the first-press flags survive ConsumeMouseDownEvent when it is
    /// told to mark the GUI window as hit, and are cleared only when it is not.
    /// </summary>
    public bool RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
    public bool RawZoneOnly_IsUnhandledRightMouseDownFirstEvent = false;
    public bool IsUnhandledLeftMouseDownFirstEvent = false;
    public bool IsUnhandledLeftMouseDownOngoingEvent = false;
    public bool IsUnhandledRightMouseDownFirstEvent = false;
    public bool IsUnhandledRightMouseDownOngoingEvent = false;
    public bool IsMouseUpEvent = false;
    public bool LeftBeingHeldDown = false;
    public bool RightBeingHeldDown = false;
    public bool MiddleBeingHeldDown = false;
    public float SecondsSinceLastLeftClick = 0;
    public bool IsLeftDoubleClick = false;
    public float SecondsSinceLastRightClick = 0;
    public bool IsRightDoubleClick = false;

    /// <summary>
    /// BAIL FROM EVERYTHING - usually doesn't need to be called
    /// </summary>
    public void ConsumeMouseDownEvent() {
        // With both arguments true, the press is marked as over a GUI window and the ongoing flags
        // are cleared, while the RawZoneOnly flags are kept.
        ConsumeMouseDownEvent( true, true );
    }

    public void ConsumeMouseDownEvent( bool SetIsInsideGUIWindow, bool ConsumeOngoing ) {
        // Only a MouseDown is turned into Used; other event types and a missing current event are
        // left alone.
        if ( UnityEngine.Event.current != null ) {
            if ( UnityEngine.Event.current.type == UnityEngine.EventType.MouseDown )
                UnityEngine.Event.current.type = UnityEngine.EventType.Used;
        }
        // The GUI manager's saved initial type is marked the same way, so code that checks it also
        // sees the press as handled.
        if ( ZenmevelGUIManager.Instance.InitialEventType == UnityEngine.EventType.MouseDown )
            ZenmevelGUIManager.Instance.InitialEventType = UnityEngine.EventType.Used;

        if ( SetIsInsideGUIWindow )
            InsideGUIWindow = true;
        IsUnhandledLeftMouseDownFirstEvent = false;
        if ( !SetIsInsideGUIWindow ) {
            RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
            RawZoneOnly_IsUnhandledRightMouseDownFirstEvent = false;
        }
        // With ConsumeOngoing false, the first-press flags are still cleared but a drag already in
        // progress keeps its ongoing flags.
        if ( ConsumeOngoing )
            IsUnhandledLeftMouseDownOngoingEvent = false;
        IsUnhandledRightMouseDownFirstEvent = false;
        if ( ConsumeOngoing )
            IsUnhandledRightMouseDownOngoingEvent = false;
    }

    /// <summary>
    /// The ClickType retrieved from the current event
    /// This takes your customized mouse controls into account
    /// </summary>
    public ClickType ForGUI_GetClickType() {
        // Reads Event.current directly, so it must be called while a GUI event is being processed;
        // UpdateMouseLocationFromGUI calls it while the event it copied is still current.
        if( Game.Instance.ActiveKeyBinds[ (int)KeyBind.SwapLeftAndRightMouseButtons ] != InputSource.None )
        {//if the left and right mouse buttons are swapped
            switch ( UnityEngine.Event.current.button ) {
            case 0: return ClickType.Right;
            case 1: return ClickType.Left;
            case 2: return ClickType.Middle;
            default: return ClickType.Unrecognized;
            }
        } else {
            switch ( UnityEngine.Event.current.button ) {
            case 0: return ClickType.Left;
            case 1: return ClickType.Right;
            case 2: return ClickType.Middle;
            default: return ClickType.Unrecognized;
            }
        }
    }
}
