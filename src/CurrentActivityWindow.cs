/*
 * A fixed, non-draggable popup that lists, for each race the player has made official contact
 * with, one line per current peaceable and military action. Each line shows the remaining months
 * and, when there is one, the target. Show initializes on first use, fills the list and flags the
 * window to draw. SubclassPreRender refills the list on every render, so it follows world state.
 * Close hides the window and reinitializes it, which clears the list.
 */
using System;
using UnityEngine;

public class CurrentActivityWindow : AbstractZenmevelWindow {

    public static CurrentActivityWindow Instance = new CurrentActivityWindow();

    private ZenmevelButtonTextlineSet RaceButtons = null;
    private ZenmevelButton closeButton = null;

    private CurrentActivityWindow() {
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = true;
    }

    protected override void SubclassReinitializeForNewGame() {
        // RaceButtons exists only after SubclassInit, so clearing before initialization would
        // dereference null.
        if ( HasInitialized ) {
            RaceButtons.ClearItems();
        }
    }


    protected override void SubclassInit() {

        ZenmevelLabel lapw = AddLabel( 400, 40, Language.Current.GetValue("CurrentActivityWindow_Header"), 
                                    BitmapFontType.UnispaceWhite, 26f );
        lapw.CenterHorizontally = true;

        int columnLeftX = 600;

        int rowYMod = 80;

        // The arguments work out to 620 and 666, that is 8 rows of 80 plus 26.
        RaceButtons = AddButtonTextlineSet( columnLeftX + 20, (8 * rowYMod) + 26, null, null );


        closeButton = AddButton( 110, 26, Language.Current.GetValue("CurrentActivityWindow_Close"), delegate( bool input ) {
            this.Close();
        } );


        SetFromControls();
        CenterWindow();
    }

    public void Close() {
        this.ShouldBeDrawnNextGUIFrame = false;
        // Reinitializing runs SubclassReinitializeForNewGame, which clears the race lines, so the
        // next Show rebuilds them from scratch.
        this.ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender() {
        // Rebuilt on every render rather than only when notified.
        this.PopulateData();


        CenterWindow();
        return base.SubclassPreRender();
    }


    public void Show() {
        if ( !this.HasInitialized )
            this.Init();

        this.PopulateData();

        this.ShouldBeDrawnNextGUIFrame = true;
    }


    private void PopulateData() {
        // Every call rebuilds the whole list; without this clear, lines would pile up on each
        // render.
        RaceButtons.ClearItems();

        for ( int i = 0; i < World.Instance.RacesPlayerHasMadeOfficialContactWith.Count; i++ ) {
            RaceType type = World.Instance.RacesPlayerHasMadeOfficialContactWith[i];
            RaceState state = type.GetData().State;

            string influence = state.GetInfluenceString();

            // One temporary buffer per race, released in finally so it is returned even if
            // formatting throws.
            ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
            try {
                for ( int j = 0; j < state.CurrentPeaceableActions.Count; j++ ) {
                    RaceAction action = state.CurrentPeaceableActions[j];
                    string months;
                    // Actions that never progress show "?"; the others format RemainingMonths with
                    // "0", rounding to a whole number, e.g. 2.6 becomes "3".
                    if ( action.TypeData.NeverProgresses )
                        months = "?";
                    else
                        months = action.RemainingMonths.ToString( "0" );
                    // The localized template is chosen by whether a target exists; the target
                    // version takes the node name as its third argument.
                    if ( action.TargetNode != null )
                        buffer.Add( String.Format( Language.Current.GetValue( "RaceActionLine_WithTarget" ),
                                        action.GetFormattedName(),
                                        months,
                                        action.TargetNode.Name ) );
                    else
                        buffer.Add( String.Format( Language.Current.GetValue( "RaceActionLine" ),
                                        action.GetFormattedName(),
                                        months ) );

                    // Each line is prefixed with the race name and carries the race state as its
                    // attached object.
                    TextLine line = new TextLine( state.TypeData.Name + ": " + buffer.ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 14f, ColorMath.LightYellow, state );
                    RaceButtons.AddItem( line );
                    // Cleared after each line so the next action's text does not append to this
                    // one.
                    buffer.Clear();
                }

                for ( int j = 0; j < state.CurrentMilitaryActions.Count; j++ ) {
                    RaceAction action = state.CurrentMilitaryActions[j];
                    string months;
                    if ( action.TypeData.NeverProgresses )
                        months = "?";
                    else
                        months = action.RemainingMonths.ToString( "0" );
                    if ( action.TargetNode != null )
                        buffer.Add( String.Format( Language.Current.GetValue( "RaceActionLine_WithTarget" ),
                                        action.GetFormattedName(),
                                        months,
                                        action.TargetNode.Name ) );
                    else
                        buffer.Add( String.Format( Language.Current.GetValue( "RaceActionLine" ),
                                        action.GetFormattedName(),
                                        months ) );

                    TextLine line = new TextLine( state.TypeData.Name + ": " + buffer.ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 14f, ColorMath.LightYellow, state );
                    RaceButtons.AddItem( line );
                    buffer.Clear();
                }

                // A race with no actions still gets an empty line tied to its state.
                if ( state.CurrentPeaceableActions.Count <= 0 && state.CurrentMilitaryActions.Count <= 0 ) {
                    TextLine line = new TextLine( "", BitmapFontType.ZektonWhiteBold, 14f, ColorMath.LightYellow, state );
                    RaceButtons.AddItem( line );
                }

            } finally {
                ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
            }
        }
    }


    public void HandleNotificationOfChangeFromAbilityProcessing() {
        this.PopulateData();
    }

    protected override bool CustomHandleKeyboard(KeyBind Bind) {
        // Cancel closes the window and reports the key as handled; any other bind returns false.
        switch ( Bind ) {

            case KeyBind.Cancel:
                this.Close();
                return true;
        }
        return false;
    }
}
