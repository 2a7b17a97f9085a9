/*
 * A popup that shows every bleat recorded in the world, newest first, in a scrollable flow list.
 * Show initializes on first use, rebuilds the list, flags drawing and plays an interface sound.
 * Unlike the activity window, the list refreshes only on Show or on a change notification, not on
 * every render. DoNonGUIRenderStuff draws the header and registers a close button together with a
 * click handler that closes the window outside a central 1024 by 720 area.
 */
using System;
using UnityEngine;

public class TipsWindow : AbstractZenmevelWindow {

    public static TipsWindow Instance = new TipsWindow();

    private ZenmevelFlowButtons log = null;

    private TipsWindow() {
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
    }

    /// <summary>
    /// Nothing is reset here; the log is rebuilt on the next Show.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {

    }


    protected override void SubclassInit() {

        // The list text is left-aligned with a 10-unit indent.
        log = AddFlowButtons( 820, 600, 820, 86, null, null, null );
        log.CenterTextHorizontally = false;
        log.TextOffset.X = 10;
		
		SetFromControls();
        CenterWindow();
    }

    public void Close() {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender() {
        // Chooses a light background once, while the index is negative, picking a value in [0,
        // Length).
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );

        CenterWindow();
        return base.SubclassPreRender();
    }


    public void Show() {
        if ( !this.HasInitialized )
            this.Init();

        this.PopulateData();

        this.ShouldBeDrawnNextGUIFrame = true;

        Game.Instance.PlayRandomSound( SoundType.Interface, Configuration.InterfaceSounds_ChatterOpen );
    }

    private void PopulateData() {
        log.ClearItems();

        BitmapFontType font = BitmapFontType.ZektonWhiteBoldForParagraphsTight;
        float size = 12.5f;
        Color color = ColorMath.White;

        // Walks backwards so the most recently added bleat appears first.
        for ( int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i-- ) {
            IBleat bleat = World.Instance.AllBleatsEver[i];

            GameImage img = null;
            // Lines carry no image, and -1 is passed as the attached object.
            TextLine line = new TextLine( bleat.GetWrappedText(), font, size, color, -1 );
            line.Image = img;

            log.AddItem( line );
        }
    }


    public void HandleNotificationOfChangeFromAbilityProcessing() {
        this.PopulateData();
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind ) {
        switch ( Bind ) {
            case KeyBind.Cancel:
                this.Close();
                return true;
        }
        return false;
    }

    public void HandleMouseWheel( float Delta ) {
        // The log is null until SubclassInit, so wheel input before initialization is ignored.
        if ( !HasInitialized )
            return;

        this.log.HandleMouseWheel( Delta );
    }

    public override void DoNonGUIRenderStuff( UnityRenderer R ) {
        // The header is anchored at 512,5 on a 1024x720 reference layout, which is mapped to the
        // actual screen.
        ZenmevelPoint p = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized( Language.Current.GetValue( "TipsWindow_Header" ), //text
                                   p.X, //x
                                   p.Y, //y
                                   1000, //w
                                   0, //xOffset
                                   0, //yOffset
                                   AnchorLocation.Center, //a
                                   ColorMath.White,
                                   BitmapFontType.EarthADGradientColored, //font
                              18, //size
                              DrawIn.ScreenUnits,
                              NonWindowFadeDisplayType.Length, //fade
                              null, //sliceMesh,
                              global::DrawLayer.GUI_LowestFreestandingStuffUnsorted );



        // The close button sits at 977,-1 in the same reference layout.
        ZenmevelPoint point = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        Game.Instance.EnableStandardCloseButton( R, point.X, point.Y,
                                                 delegate ( ZenmevelMouseInput input ) {
                                                     // Closes on the first unhandled left mouse-down, and
                                                     // returns true on every path.
                                                     Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                                                     if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                                                         Close();
                                                         return true;
                                                     }

                                                     return true;
                                                 },
                                                 delegate ( ZenmevelMouseInput input ) {
                                                     // Closes when the click is more than 512 pixels
                                                     // horizontally or 360 vertically from the screen
                                                     // centre; e.g. on a 1920-wide screen a click at x
                                                     // 400 is 560 away and closes the window.
                                                     if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                                                         int distanceX = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                                                         if ( distanceX > 512 ) {
                                                             Close();
                                                             return true;
                                                         }
                                                         int distanceY = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                                                         if ( distanceY > 360 ) {
                                                             Close();
                                                             return true;
                                                         }
                                                     }

                                                     return true;
                                                 } );
    }
}
