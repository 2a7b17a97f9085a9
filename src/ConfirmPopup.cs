/// <summary>
/// A single shared modal dialog that shows wrapped text with Cancel and OK buttons, plus a third
/// button that confirms and also records the choice when an opt-out type is given. Callers use a
/// Show overload, which stores the text and callbacks, records the other windows set to draw, and
/// marks the popup to be drawn. SubclassPreShow then wraps the text into the label and rebuilds the
/// keyboard map, and SubclassPreRender sizes the label and places the buttons on every frame. Mouse
/// clicks and key binds all end in HandleConfirmClick or HandleCancelClick, which hide the popup
/// before running the stored callback.
/// </summary>
public class ConfirmPopup : AbstractZenmevelWindow
{
    public const int POPUP_WIDTH = 610;
    /// <summary>
    /// Every Show goes through this one object, and Show ignores requests while it is already set
    /// to draw, so at most one confirm dialog is pending at a time.
    /// </summary>
    public static ConfirmPopup Instance = new ConfirmPopup( );
    ZenmevelButtonTextlineSet label;
    ZenmevelButton btnConfirm;
    ZenmevelButton btnCancel;
    ZenmevelButton btnConfirmAndOptOut;
    /// <summary>
    /// Replaced by each accepted Show and wrapped into the label by SubclassPreShow; cleared when a
    /// new game starts.
    /// </summary>
    public string Content = "";
    /// <summary>
    /// While this is None the third button is hidden and disabled.
    /// </summary>
    OptOutType OptOutType = OptOutType.None;
    ZenmevelButtonClickDelegate ConfirmClickedDelegate = null;
    ZenmevelButtonClickDelegate CancelClickedDelegate = null;

    /// <summary>
    /// Filled by Show with every other window that was set to draw when the popup opened, and
    /// cleared again on a new game.
    /// </summary>
    readonly System.Collections.Generic.List<AbstractZenmevelWindow> windowsVisibleOnLastShow =
        new System.Collections.Generic.List<AbstractZenmevelWindow>( );

    ConfirmPopup( )
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        IsInterruptWindow = true;
        ShouldDrawUnderlyingBox = true;
        AllowsKeyboardNavigation = true;
        DrawLayer = DrawLayer.GUI_ConfirmPopups;
        OverrideBackgroundStyle = Game.defPanelDark;
    }

    protected override void SubclassReinitializeForNewGame( )
    {
        Content = "";
        windowsVisibleOnLastShow.Clear( );
        OptOutType = OptOutType.None;
    }

    protected override void SubclassInit( )
    {
        label = AddButtonTextlineSet( POPUP_WIDTH, 20, null, null );
        label.childBounds.y = 40;
        label.CenterTextHorizontally = false;
        BeginRow( );
        // Cancel and OK share one row here, but their positions are worked out again in
        // SubclassPreRender on every frame.
        btnCancel = AddButton(
            300, 26, Language.Current.GetValue( "Cancel" ), HandleCancelClick );
        btnConfirm =
            AddButton( 300, 26, Language.Current.GetValue( "OK" ), HandleConfirmClick );
        EndRow( );
        btnConfirmAndOptOut = AddButton( 450,
                                         26,
                                         Language.Current.GetValue( "OptOutAndOKButton" ),
                                         HandleConfirmAndOptOutClick );
        SetFromControls( );
        CenterWindow( );
    }

    protected override void SubclassPreShow( )
    {
        label.childBounds.x = 20;
        label.childBounds.y = 20;
        // The label is cleared and scrolled back to the top before wrapping, so no text from an
        // earlier Show remains and a long message starts at its first line.
        label.ClearItems( );
        label.ResetScrollPosition( );
        label.AddAndWrapTextAsIndependentItems(
            Content, POPUP_WIDTH, BitmapFontType.ZektonWhiteBoldForParagraphs, 14 );

        // Rebuilt on each show because the opt-out button can appear or disappear; it reads the
        // button's IsVisible, which only SubclassPreRender sets.
        KeyboardNavigationMap = GetKeyboardNavigationMap( );
    }

    protected override bool SubclassPreRender( )
    {
        CenterWindow( );
        // Any active text box loses focus on every frame this popup renders.
        if ( ZenmevelGUIManager.Instance.ActiveTextbox != null )
            ZenmevelGUIManager.Instance.ActiveTextbox = null;

        // The label grows with its text but stops 150 px short of the screen height. For example,
        // on a 900 px screen a message 1000 px tall is cut to 750 px and the rest has to be
        // scrolled.
        float maxHeight = label.LastMaxInnerY;
        if ( maxHeight > Game.Instance.ActualHeight - 150 )
            maxHeight = Game.Instance.ActualHeight - 150;
        label.SetHeight( maxHeight );

        // The button row sits 10 px below the bottom of the label.
        btnConfirm.childBounds.y = label.childBounds.yMax + 10;
        btnCancel.childBounds.y = btnConfirm.childBounds.y;
        btnCancel.childBounds.x =
            ( POPUP_WIDTH - btnCancel.childBounds.width - btnConfirm.childBounds.x - 10 ) / 2;
        btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 10;

        // Visibility and enabled state come from the same test, so a hidden opt-out button cannot
        // be triggered either.
        btnConfirmAndOptOut.IsEnabled = btnConfirmAndOptOut.IsVisible =
            ( OptOutType != OptOutType.None );
        if ( btnConfirmAndOptOut.IsVisible )
        {
            btnConfirmAndOptOut.childBounds.y = btnCancel.childBounds.yMax + 10;
            btnConfirmAndOptOut.childBounds.x = btnCancel.childBounds.x;
        }
        // This last horizontal pass uses the real window width; when the opt-out button is shown
        // it is centered on its own row.
        btnCancel.childBounds.x =
            ( Bounds.width - btnCancel.childBounds.width -
              btnConfirm.childBounds.x - 10 ) / 2;
        btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 10;
        if ( btnConfirmAndOptOut.IsVisible )
            btnConfirmAndOptOut.childBounds.x =
                ( Bounds.width - btnConfirmAndOptOut.childBounds.width ) / 2;

        SetFromControls( 20, 20, true );

        return base.SubclassPreRender( );
    }

    public void Show( string Header,
                      string Content,
                      ZenmevelButtonClickDelegate ConfirmClickedDelegate,
                      ZenmevelButtonClickDelegate CancelClickedDelegate )
    {
        // The plain two-button form: no opt-out, default OK/Cancel labels, and mouse input left
        // on.
        Show( Header,
              Content,
              OptOutType.None,
              ConfirmClickedDelegate,
              CancelClickedDelegate,
              null,
              null,
              false );
    }

    public void Show( string Header,
                      string Content,
                      ZenmevelButtonClickDelegate ConfirmClickedDelegate,
                      ZenmevelButtonClickDelegate CancelClickedDelegate,
                      string CustomConfirmButtonContent,
                      string CustomCancelButtonContent )
    {
        // Custom button labels; passing null for either one keeps its default text.
        Show( Header,
              Content,
              OptOutType.None,
              ConfirmClickedDelegate,
              CancelClickedDelegate,
              CustomConfirmButtonContent,
              CustomCancelButtonContent,
              false );
    }

    public void Show( string Header,
                      string Content,
                      OptOutType OptOutType,
                      ZenmevelButtonClickDelegate ConfirmClickedDelegate,
                      ZenmevelButtonClickDelegate CancelClickedDelegate,
                      string CustomConfirmButtonContent,
                      string CustomCancelButtonContent,
                      bool OmitMouseSupport )
    {
        // While the popup is already set to draw, the call does nothing, so the first pending text
        // and callbacks stay until the user answers.
        if ( !ShouldBeDrawnNextGUIFrame )
        {
            ToolbarText = Header;
            // If the popup is not yet initialized, PreShow runs here before the button fields
            // below are touched. Otherwise SubclassPreShow runs at the end, once Content has been
            // stored.
            if ( !HasInitialized )
                PreShow( );

            if ( OptOutType != OptOutType.None )
            {
                // When World reports this opt-out as set, no dialog appears: the confirm callback
                // runs at once with false, and the cancel callback is never called on this path.
                if ( World.Instance.GetOptOut( OptOutType ) )
                {
                    if ( ConfirmClickedDelegate != null )
                        ConfirmClickedDelegate( false );
                    return;
                }
                else
                    World.Instance.ThisSessionOptOutStatuses[(int)OptOutType] = true;
            }

            windowsVisibleOnLastShow.Clear( );
            foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
                if ( window.ShouldBeDrawnNextGUIFrame && window != this )
                    windowsVisibleOnLastShow.Add( window );

            this.Content = Content;
            this.ConfirmClickedDelegate = ConfirmClickedDelegate;
            this.CancelClickedDelegate = CancelClickedDelegate;
            // A null label restores the default text, so a custom label from an earlier call does
            // not carry over.
            if ( CustomConfirmButtonContent == null )
                btnConfirm.SetText( Language.Current.GetValue( "OK" ) );
            else
                btnConfirm.SetText( CustomConfirmButtonContent );
            if ( CustomCancelButtonContent == null )
                btnCancel.SetText( Language.Current.GetValue( "Cancel" ) );
            else
                btnCancel.SetText( CustomCancelButtonContent );

            btnConfirm.OmitMouseSupport = OmitMouseSupport;
            btnCancel.OmitMouseSupport = OmitMouseSupport;
            btnConfirmAndOptOut.OmitMouseSupport = OmitMouseSupport;

            ShouldBeDrawnNextGUIFrame = true;

            this.OptOutType = OptOutType;

            // SubclassPreShow wraps this.Content, so it has to run after the fields above are set.
            if ( HasInitialized )
                SubclassPreShow( );
        }
    }

    public void HandleConfirmAndOptOutClick( bool WasRightClick )
    {
        // With no opt-out type, this button acts exactly like OK.
        if ( OptOutType == OptOutType.None )
        {
            HandleConfirmClick( WasRightClick );
            return;
        }

        // The setting is written and saved to disk only when it changes from false to true; after
        // that the click goes through the same guarded confirm path.
        if ( !Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType] )
        {
            Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType] = true;
            Game.Instance.GameSettings.SaveToDisk( );
        }

        HandleConfirmClick( WasRightClick );
    }

    /// <summary>
    /// Guarded by visibility so a stray second click or key press cannot fire the callback twice.
    /// The popup hides before the callback runs, so a callback can open a follow-up popup.
    /// </summary>
    public void HandleConfirmClick( bool WasRightClick )
    {
        if ( !ShouldBeDrawnNextGUIFrame )
            return;

        ShouldBeDrawnNextGUIFrame = false;
        if ( ConfirmClickedDelegate != null )
            ConfirmClickedDelegate( WasRightClick );
    }

    public void HandleCancelClick( bool WasRightClick )
    {
        // Same guard as for confirm: cancel input that arrives after the popup has been hidden
        // does nothing.
        if ( !ShouldBeDrawnNextGUIFrame )
            return;

        ShouldBeDrawnNextGUIFrame = false;
        if ( CancelClickedDelegate != null )
            CancelClickedDelegate( WasRightClick );
    }

    WindowKeyNavigationMap GetKeyboardNavigationMap( )
    {
        WindowKeyNavigationMap navMap = WindowKeyNavigationMap.Create( );
        // Confirm is at grid row 0, Cancel at row 1, and the opt-out button, when visible, at row
        // 2, all in column 0.
        navMap.AddControl( btnConfirm, 0, 0, 1, 1, false );
        navMap.AddControl( btnCancel, 0, 1, 1, 1, true );
        if ( btnConfirmAndOptOut.IsVisible )
            navMap.AddControl( btnConfirmAndOptOut, 0, 2, 1, 1, true );

        return navMap;
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            case KeyBind.Ingame_ConfirmOrAction:
            {
                AbstractZenmevelControl ctrl = KeyboardNavigationMap.GetCurrentControl( );
                // With no control selected, the confirm key means OK. A selected control that is
                // neither OK nor the opt-out button, which leaves Cancel, cancels.
                if ( ctrl == null )
                    HandleConfirmClick( false );
                else
                {
                    if ( ctrl == btnConfirm )
                        HandleConfirmClick( false );
                    else if ( ctrl == btnConfirmAndOptOut )
                        HandleConfirmAndOptOutClick( false );
                    else
                        HandleCancelClick( false );
                }
                // Both handled binds report the key as consumed; every other bind falls through
                // with false.
                return true;
            }
            case KeyBind.Cancel:
            {
                HandleCancelClick( false );
                return true;
            }
        }
        return false;
    }
}
