/*
 * Reports the consequences of a finished contract. Show does nothing when there are none.
 * Non-combat missions get a generic popup listing numbered results, while other contracts fill a
 * 900 by 600 text line set shown in this window. DoNonGUIRenderStuff draws the header, the close
 * button and a footer note around that list. The window closes on the Cancel key, on the close
 * button, or on a left click outside the central 1024 by 720 area. Closing hides the window and
 * reinitializes it.
 */
using System;
using UnityEngine;
public class PostContractResultsWindow : AbstractZenmevelWindow
{
    #region Fields & Init
    #region Init
    /// <summary>
    /// The constructor is private, so the static Instance is the only window. It draws at the
    /// lowest world-map popup layer.
    /// </summary>
    PostContractResultsWindow()
    {
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;

        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false; //this one just doesn't need to
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }
    #region Window Vars



    ZenmevelButtonTextlineSet ResultLines;
    #endregion

    #region Instance
    public static PostContractResultsWindow Instance = new PostContractResultsWindow();
    #endregion
    protected override void SubclassInit()
    {
        // The line set gets no delegates.
        ResultLines = AddButtonTextlineSet( 900, 600, null, null );
        ResultLines.Style = null; //we have our own, inferior, model
        ResultLines.CenterTextHorizontally = false;
        SetFromControls();

        CenterWindow();
    }
    /// <summary>
    /// Set by PopulateData and drawn into the header by DoNonGUIRenderStuff.
    /// </summary>
    string headerText = "";
    #endregion
    #endregion

    #region Public Methods

    #region Close
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        // Reinitializes after hiding.
        this.ReinitializeForNewGame();
    }
    #endregion
    #region PreRender
    protected override bool SubclassPreRender()
    {
        // Picks a random light starfield background only while the index is negative and the array
        // exists. Next's upper bound is exclusive.
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );
        CenterWindow();
        return base.SubclassPreRender();
    }
    #endregion

    #region Show
    public void Show( Contract Contract )
    {
        if ( Contract.LastCompletionLogicCall_Consequences.Count <= 0 )
            ShouldBeDrawnNextGUIFrame = false; //show nothing if we didn't actually get anything from this
        else
        {
            if ( Contract.TypeData.IsNonCombatMission )
            {
                string header = Contract.GetPrimaryDescription();
                string lastCompletionDetail = "";
                // Entries are finalized before the result strings are read.
                Contract.FinalizeEntries();
                for ( int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++ )
                {
                    if ( lastCompletionDetail.Length > 0 )
                        lastCompletionDetail += "\n";
                    // Numbers each line in gray before white text, such as "1." for the first
                    // consequence. Lines are joined with newlines.
                    lastCompletionDetail += "[#999999]" + ( i + 1 ) + ".[#ffffff]    " + Contract.LastCompletionLogicCall_Consequences[i].GetResultString();
                }

                Game.Instance.ShowPopup( header, lastCompletionDetail );
            }
            else
            {
                // Initializes lazily, the first time a combat contract needs this window.
                if ( !HasInitialized )
                    Init();
                PopulateData( Contract );
                ShouldBeDrawnNextGUIFrame = true;
            }
        }
    }
    #endregion
    #region PopulateData
    void PopulateData( Contract Contract )
    {
        headerText = Contract.GetPrimaryDescription();
        // Clears the previous contract's lines before adding the new ones.
        ResultLines.ClearItems();
        Contract.FinalizeEntries();
        for ( int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++ )
            AddResultLine( Contract.LastCompletionLogicCall_Consequences[i].GetResultString() );
    }
    #endregion

    #endregion
    #region Protected Methods

    #region HandleKeyboard
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            default: return false;
            case KeyBind.Cancel:
                Close();
                // Cancel always closes the window; other binds return false so they are not
                // consumed.
                return true; //consume it always
        }
    }
    #endregion

    #region HandleMouseWheel
    public void HandleMouseWheel( float Delta )
    {
        if( !HasInitialized )
            return;
        ResultLines.HandleMouseWheel( Delta );
    }
    #endregion

    #endregion

    #region Public Methods

    #region AddResultLine
    public void AddResultLine( string Text )
    {
        // The number comes from the current item count plus one, so with 2 lines already present
        // the next reads "3.". The wrap width is the set's width minus 50.
        ResultLines.AddItem( new TextLine(
            "[#999999]" + ( ResultLines.GetItems().Count + 1 ) + ".[#ffffff]    " + Text,
            BitmapFontType.ZektonWhiteBoldForParagraphsTight,
            14f,
            ColorMath.White,
            Mathf.RoundToInt( ResultLines.childBounds.width - 50 ) //indent it 50 so we can line up the number with the min/maxes
            ) );
    }
    #endregion

    #region DoNonGUIRenderStuff
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // Positions are given in a 1024 by 720 reference layout; the header is centered at x 512,
        // near the top.
        ZenmevelPoint header = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized(
            string.Format( Language.Current.GetValue( "Header_ContractComplete" ), headerText ),
            header.X, header.Y, 1000,
            0, 0, AnchorLocation.Center,
            ColorMath.White, BitmapFontType.EarthADGradientColored, 18f,
            DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        //and now draw the close box
        ZenmevelPoint close = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        Game.Instance.EnableStandardCloseButton(
            R,
            close.X,
            close.Y,
            delegate ( ZenmevelMouseInput input )
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                // Closes on the first unhandled left mouse-down and returns true either way.
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    Close();
                    return true;
                }
                return true;
            },
            delegate ( ZenmevelMouseInput input )
            {
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    //so if it's beyond +-512 horizontally or +-360 vertically, treat it as if it's outside of our background drawing box, and close
                    int horiz = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                    if ( horiz > 512 )
                    {
                        Close();
                        return true;
                    }
                    int vert = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                    if ( vert > 360 )
                    {
                        Close();
                        return true;
                    }
                }
                return true;
            } );

        // The note sits 30 units above the bottom of the 720-high reference area.
        ZenmevelPoint note = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 720 - 30 );
        R.DrawSpriteTextAutosized(
            Language.Current.GetValue( "Note_ContractComplete" ),
            note.X, note.Y, 1000,
            0, 0, AnchorLocation.Center,
            ColorMath.White, BitmapFontType.ZektonWhiteBold, 13f,
            DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    }
    #endregion

    #endregion
}
