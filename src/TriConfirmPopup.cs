/*
 * Shows a single modal confirmation popup with three buttons (cancel, special action and confirm)
 * and routes whichever one is chosen to a caller-supplied delegate. A caller uses Show to set the
 * header, body text, button labels and the three delegates, and to mark the window visible.
 * SubclassPreShow rebuilds the wrapped body text and the keyboard map. SubclassPreRender then
 * sizes the text area and lays out the buttons under it on every frame. Each click handler, and
 * the Enter and Cancel keys, fire at most one delegate and then hide the popup, so Show must be
 * called again for the next prompt.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached only through the static Instance, because the constructor is private.
/// </summary>
public class TriConfirmPopup : AbstractZenmevelWindow {
    public const int POPUP_WIDTH = 850;
    private ZenmevelButtonTextlineSet label;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnSpecialAction;
    private ZenmevelButton btnCancel;
    public string Content = "";
    private ZenmevelButtonClickDelegate ConfirmClickedDelegate = null;
    private ZenmevelButtonClickDelegate SpecialActionClickedDelegate = null;
    private ZenmevelButtonClickDelegate CancelClickedDelegate = null;
    /// <summary>
    /// Filled by Show with every other window that was marked to draw at that moment, and emptied
    /// again by the next Show or when a new game starts.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();

    private TriConfirmPopup() {
        // These window flags are set once, here, before any init runs, so they hold for every
        // showing of the popup.
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingBox = true;
        this.AllowsKeyboardNavigation = true;
        this.DrawLayer = global::DrawLayer.GUI_ConfirmPopups;
        this.OverrideBackgroundStyle = Game.defPanelDark;
    }

    protected override void SubclassReinitializeForNewGame() {
        this.Content = "";
        this.windowsVisibleOnLastShow.Clear();
    }

    protected override void SubclassInit() {
        
        // The label spans the full popup width, so text wrapped to POPUP_WIDTH in SubclassPreShow
        // fits it.
        this.label = this.AddButtonTextlineSet( POPUP_WIDTH, 20, null, null );
        this.label.childBounds.y = 40;
        this.label.CenterTextHorizontally = false;

        // The buttons are added in the order cancel, special, confirm, which is also their
        // left-to-right order once SubclassPreRender places them.
        this.BeginRow( );
        this.btnCancel = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ),
            new ZenmevelButtonClickDelegate( this.HandleCancelClick ) );
        this.btnSpecialAction = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ),
            new ZenmevelButtonClickDelegate( this.HandleSpecialActionClick ) );
        this.btnConfirm = this.AddButton( 200, 26, Language.Current.GetValue( "OK" ),
            new ZenmevelButtonClickDelegate( this.HandleConfirmClick ) );

        EndRow();

        SetFromControls();

        CenterWindow();
    }

    protected override void SubclassPreShow() {
        // The label position is reset on every show, replacing the y of 40 set in SubclassInit.
        this.label.childBounds.x = 20;
        this.label.childBounds.y = 20;

        this.label.ClearItems();
        // This only raises a flag; the label applies the scroll reset on its next draw, so long
        // text opens at the top.
        this.label.ResetScrollPosition();

        this.label.AddAndWrapTextAsIndependentItems( Content, POPUP_WIDTH, BitmapFontType.ZektonWhiteBoldForParagraphs, 14 );

        // The map is rebuilt on each show, so keyboard focus starts fresh for each prompt.
        KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }

    protected override bool SubclassPreRender() {
        CenterWindow();
        // Any active textbox is dropped on every frame the popup renders, so none keeps focus
        // while it is up.
        if ( ZenmevelGUIManager.Instance.ActiveTextbox != null )
            ZenmevelGUIManager.Instance.ActiveTextbox = null;

        // LastMaxInnerY comes from the label's previous draw. Example: with ActualHeight 900 and
        // 1000 pixels of text, the height is capped at 750 and the label scrolls for the rest.
        float maxHeight = label.LastMaxInnerY;
        if (maxHeight > Game.Instance.ActualHeight - 150) {
            maxHeight = Game.Instance.ActualHeight - 150;
        }
        label.SetHeight(maxHeight);
        // The buttons sit 10 pixels below the label's bottom edge, so they move when the label
        // height changes.
        this.btnConfirm.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnSpecialAction.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnCancel.childBounds.y = this.btnConfirm.childBounds.y;

        this.btnCancel.childBounds.x = (POPUP_WIDTH - this.btnCancel.childBounds.width - this.btnSpecialAction.childBounds.width - this.btnConfirm.childBounds.width - 20) / 2;
        btnSpecialAction.childBounds.x = btnCancel.childBounds.xMax + 10;
        btnConfirm.childBounds.x = btnSpecialAction.childBounds.xMax + 10;

        // These three lines set the positions that are kept. They center the three buttons in the
        // window's real width, with two 10-pixel gaps. Example: width 890 and three 200-wide
        // buttons give x = (890 − 600 − 20) / 2 = 135, then 345 and 555.
        this.btnCancel.childBounds.x = (Bounds.width - this.btnCancel.childBounds.width - this.btnSpecialAction.childBounds.width - this.btnConfirm.childBounds.width - 20) / 2;
        btnSpecialAction.childBounds.x = btnCancel.childBounds.xMax + 10;
        btnConfirm.childBounds.x = btnSpecialAction.childBounds.xMax + 10;

        SetFromControls( 20, 20, true );
        return base.SubclassPreRender();
    }

    public void Show(
            string Header,
            string Content,
            ZenmevelButtonClickDelegate ConfirmClickedDelegate,
            ZenmevelButtonClickDelegate CancelClickedDelegate,
            ZenmevelButtonClickDelegate SpecialActionClickedDelegate,
            string SpecialActionButtonContent
            )
    {
            // Passing null for both custom labels makes the full overload fall back to the
            // localized "OK" and "Cancel".
            Show( Header, Content, ConfirmClickedDelegate, CancelClickedDelegate, SpecialActionClickedDelegate, null, null, SpecialActionButtonContent );
    }

    public void Show(
        string Header,
        string Content,
        ZenmevelButtonClickDelegate ConfirmClickedDelegate,
        ZenmevelButtonClickDelegate CancelClickedDelegate,
        ZenmevelButtonClickDelegate SpecialActionClickedDelegate,
        string CustomConfirmButtonContent,
        string CustomCancelButtonContent,
        string SpecialActionButtonContent
        ) {
        
        // A call made while the popup is already showing is ignored, so the first prompt's text
        // and delegates stay in place.
        if ( this.ShouldBeDrawnNextGUIFrame )
            return;

        this.ToolbarText = Header;

        // PreShow runs here only on the first use. On later calls, SubclassPreShow runs directly
        // at the end, after Content is assigned, so the label is rebuilt with the new text.
        if ( !HasInitialized )
            this.PreShow();

        this.windowsVisibleOnLastShow.Clear();

        foreach ( var forWindow in ZenmevelGUIManager.Instance.AllWindows ) {
            if ( forWindow.ShouldBeDrawnNextGUIFrame && forWindow != this )
                this.windowsVisibleOnLastShow.Add( forWindow );
        }

        this.Content = Content;
        this.ConfirmClickedDelegate = ConfirmClickedDelegate;
        this.SpecialActionClickedDelegate = SpecialActionClickedDelegate;
        this.CancelClickedDelegate = CancelClickedDelegate;

        if ( CustomConfirmButtonContent == null )
            btnConfirm.SetText( Language.Current.GetValue( "OK" ) );
        else
            btnConfirm.SetText( CustomConfirmButtonContent );
        if ( CustomCancelButtonContent == null )
            btnCancel.SetText( Language.Current.GetValue( "Cancel" ) );
        else
            btnCancel.SetText( CustomCancelButtonContent );

        // The special button has no default text; its label comes only from this argument.
        btnSpecialAction.SetText( SpecialActionButtonContent );

        this.ShouldBeDrawnNextGUIFrame = true;

        if ( HasInitialized )
            SubclassPreShow();
    }

    public void HandleConfirmClick(bool WasRightClick) {
        // This guard stops a queued or repeated click from firing a delegate after the popup has
        // already closed.
        if ( !this.ShouldBeDrawnNextGUIFrame )
            return;

        // The delegate runs before the popup is hidden. If it calls Show again, the guard in Show
        // ignores that call, and the line below then hides the popup.
        if ( ConfirmClickedDelegate != null )
            ConfirmClickedDelegate( WasRightClick );

        ShouldBeDrawnNextGUIFrame = false;
    }

    public void HandleSpecialActionClick( bool WasRightClick ) {
        if ( !this.ShouldBeDrawnNextGUIFrame )
            return;

        if ( SpecialActionClickedDelegate != null )
            SpecialActionClickedDelegate( WasRightClick );

        ShouldBeDrawnNextGUIFrame = false;
    }

    public void HandleCancelClick( bool WasRightClick ) {
        if ( !this.ShouldBeDrawnNextGUIFrame )
            return;

        if ( CancelClickedDelegate != null )
            CancelClickedDelegate( WasRightClick );

        ShouldBeDrawnNextGUIFrame = false;
    }

    private WindowKeyNavigationMap GetKeyboardNavigationMap()
    {
        // Only the confirm and cancel buttons are placed in the map, at row 0, columns 0 and 1.
        WindowKeyNavigationMap retVal = WindowKeyNavigationMap.Create();
        retVal.AddControl(btnConfirm, 0, 0, 1, 1, false);
        retVal.AddControl(btnCancel, 0, 1, 1, 1, true);
        return retVal;
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind ) {

        switch ( Bind ) {
            case KeyBind.Ingame_ConfirmOrAction:
            AbstractZenmevelControl selectedControl = KeyboardNavigationMap.GetCurrentControl();
            // With no control selected, Enter confirms. With a selected control other than
            // btnConfirm, Enter takes the cancel path.
            if (selectedControl == null)
            {
                HandleConfirmClick(false);
            }
            else
            {
                if (selectedControl == btnConfirm)
                {
                    HandleConfirmClick(false);
                }
                else
                {
                    HandleCancelClick(false);
                }
            }
                return true;

            case KeyBind.Cancel:
                HandleCancelClick( false );
                return true;
        }

        // Returning false leaves other keys to the base window's handling.
        return false;
    }

    /// <summary>
    /// Created once when the class loads, so every caller shares this one popup and its state.
    /// </summary>
    public static TriConfirmPopup Instance = new TriConfirmPopup();
}
