/*
 * Shows the player's logbook as a scrolling list of one-row buttons that merges three kinds of
 * entries: logbook pages, narrative page groups and already-shown explanations. Show rebuilds the
 * list through PopulateData each time the window opens, sorted newest first. One draw delegate
 * renders each row according to its entry type, and a click delegate opens the matching popup or
 * queues the narrative pages again. The window closes on the cancel key, the close button, or a
 * click outside the central 1024x720 area, and it re-centers itself before every render.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LogbookWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the private constructor prevents any other instance from being made.
    /// </summary>
    public static LogbookWindow Instance = new LogbookWindow();

    private ZenmevelCustomDrawButtons<ILogBookLineItem> buttons;
    private List<ILogBookLineItem> workingItems = new List<ILogBookLineItem>();

    private LogbookWindow()
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldDrawUnderlyingBox = false;
        OverrideBackgroundStyle = Game.defPanel;
    }



    protected override void SubclassReinitializeForNewGame()
    {
        // buttons is null until SubclassInit has run, so a new game started before the first
        // opening skips the clear.
        if ( buttons != null )
            buttons.ClearItems();
    }

    protected override void SubclassInit()
    {
        int itemHeight = 32;
        int itemWidth = 850;
        // The list area is 850 wide and 20 rows of 32 pixels (640) tall, and each row is 850 by
        // 32.
        buttons = AddCustomDrawButtons<ILogBookLineItem>( itemWidth, itemHeight * 20, itemWidth, itemHeight, null,
            delegate( ILogBookLineItem BaseClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick )
            {
                // Joins the page's result strings with a newline between each one, with none
                // before the first or after the last, and shows them in one untitled popup.
                if ( BaseClickedItem is LogBookPage )
                {
                    LogBookPage clicked = (LogBookPage)BaseClickedItem;
                    ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
                    for ( int i = 0; i < clicked.ResultStrings.Count; i++ )
                    {
                        if ( i > 0 )
                            buffer.Add( '\n' );
                        buffer.Add( clicked.ResultStrings[ i ] );
                    }
                    Popup.Instance.Show( "", buffer.ToString(), false, OptOutType.None );
                }
                else if ( BaseClickedItem is NarrativePageGroupEntry )
                {
                    NarrativePageGroupEntry clicked = (NarrativePageGroupEntry)BaseClickedItem;
                    // Queues every page of the group, in order, for the narrative display.
                    for ( int i = 0; i < clicked.Pages.Count; i++ )
                        World.Instance.QueueNarrativePage( clicked.Pages[ i ], false );
                }
                else if ( BaseClickedItem is ExplanationTypeLogEntry )
                {
                    ExplanationTypeLogEntry clicked = (ExplanationTypeLogEntry)BaseClickedItem;
                    // The header and body come from language keys built from the explanation type;
                    // the row text uses the same header key.
                    Game.Instance.ShowPopup( Language.Current.GetValue( "ExplanationHeader_" + clicked.Type ), Language.Current.GetValue( "ExplanationBody_" + clicked.Type ) );
                }
            },
            delegate( ILogBookLineItem Item )
            {

            },
            delegate( ILogBookLineItem BaseItem, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha )
            {
                // Each row is drawn left to right starting 10 pixels in, and point.X advances by
                // each measured width plus a 20-pixel gap.
                Color defaultColor = ColorMath.FromAlphaAndColor( ColorMath.White, Alpha );
                BitmapFontType font = BitmapFontType.ZektonWhiteBold;
                float fontSize = 14f;
                ZenmevelPoint point;
                point.X = ScreenDrawRect.X + 10;
                point.Y = ScreenDrawRect.Y;
                if ( BaseItem is LogBookPage )
                {
                    LogBookPage item = (LogBookPage)BaseItem;
                    GameImage image;
                    // Icon precedence: pirate pages come first, then pages with no race use the
                    // player-owned icon, and any other page uses its race's own icon.
                    if ( item.ForPirate )
                        image = Game.imgPirateIcon;
                    else if ( item.Race == RaceType.None )
                        image = Game.imgPlayerOwned;
                    else
                        image = item.Race.GetData().Icon;
                    R.DrawImage( image, point.X, point.Y, defaultColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer );
                    point.X += image.SpriteWidth + 20;

                    string text = item.Name;
                    ZenmevelSize size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;

                    text = Language.Current.GetValue( "Logbook_Conclusion_" + item.Conclusion );
                    size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;

                    // The month text carries an inline color-tag prefix, so only that part is
                    // tinted differently.
                    text = "[#999999]" + Configuration.GetStringForSolarMonths( item.SolarMonth, true );
                    size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;
                }
                else if ( BaseItem is NarrativePageGroupEntry )
                {
                    NarrativePageGroupEntry item = (NarrativePageGroupEntry)BaseItem;

                    // Rows of the other two kinds have no icon, so their text starts 10 pixels
                    // further in instead.
                    point.X += 10;
                    string text = Language.Current.GetValue( "NarrativePageGroup_" + item.Group );
                    ZenmevelSize size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;

                    text = "[#999999]" + Configuration.GetStringForSolarMonths( item.SolarMonth, true );
                    size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;
                }
                else if ( BaseItem is ExplanationTypeLogEntry )
                {
                    ExplanationTypeLogEntry item = (ExplanationTypeLogEntry)BaseItem;

                    point.X += 10;
                    string text = Language.Current.GetValue( "ExplanationLogPrefix" ) + Language.Current.GetValue( "ExplanationHeader_" + item.Type );
                    ZenmevelSize size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;

                    text = "[#999999]" + Configuration.GetStringForSolarMonths( item.SolarMonth, true );
                    size = R.MeasureSpriteText( text, font, fontSize );
                    R.DrawSpriteText( text, point.X, point.Y, fontSize, defaultColor, font, DrawIn.ScreenUnits, DrawLayer );
                    point.X += size.Width + 20;
                }
            }
        );
        buttons.CenterTextHorizontally = false;
        buttons.TextOffset.X = 20;
        buttons.SecondaryTextOffset.X = 40;
        buttons.SecondaryTextOffset.Y = 16;
        buttons.NonHighlightedItemStyle = Game.defButton;
        buttons.BackgroundStyle = null;

        SetFromControls();

        CenterWindow();
    }

    private void PopulateData()
    {
        // Both collections are rebuilt from World on every call, so entries added since the last
        // opening appear.
        buttons.ClearItems();
        workingItems.Clear();
        for ( int i = 0; i < World.Instance.LogBookPages.Count; i++ )
            workingItems.Add( World.Instance.LogBookPages[ i ] );
        for ( int i = 0; i < World.Instance.NarrativePageLog.Count; i++ )
            workingItems.Add( World.Instance.NarrativePageLog[ i ] );
        for ( int i = 0; i < World.Instance.AlreadyExplained.Count; i++ )
            workingItems.Add( new ExplanationTypeLogEntry( World.Instance.AlreadyExplained[ i ] ) );

        // Comparing Right to Left sorts by solar month in descending order: months 3, 9, 5 become
        // 9, 5, 3. List.Sort is not stable, so entries from the same month may come out in any
        // order.
        workingItems.Sort( delegate( ILogBookLineItem Left, ILogBookLineItem Right )
        {
            return Right.GetSolarMonth().CompareTo( Left.GetSolarMonth() );
        } );
        for ( int i = 0; i < workingItems.Count; i++ )
            buttons.AddItem( workingItems[ i ] );
        // Cleared after copying, so the scratch list holds no entries between openings.
        workingItems.Clear();
    }


    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        if ( Bind == KeyBind.Cancel )
        {
            Close();
            // Returns true only for Cancel, marking that key as handled; every other bind returns
            // false.
            return true;
        }
        return false;
    }

    protected override void SubclassPreShow()
    {
        SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        // A negative index means no background has been chosen yet, so one light starfield is
        // picked at random once and then kept.
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );

        // Centering on every frame keeps the window in the middle after a screen resize.
        CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show()
    {
        // Calling Show while the window is already visible does nothing, so the data is not
        // rebuilt while it is being viewed.
        if ( !ShouldBeDrawnNextGUIFrame )
        {
            if ( !HasInitialized )
                PreShow();

            ShouldBeDrawnNextGUIFrame = true;
            PopulateData();

            ExplanationType.FirstTimeOpeningYourLogbook.GetData().ShowIfNoHasAlreadyBeenShown();

            SetFocus(); //set focus last so we are the top
        }
    }

    public void HandleMouseWheel( float Delta )
    {
        // Wheel input before initialization is ignored, because buttons may not exist yet.
        if ( !HasInitialized )
            return;
        buttons.HandleMouseWheel( Delta );
    }

    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // Positions are given in a 1024x720 layout and offset to the real screen; X 512 is that
        // layout's horizontal center.
        ZenmevelPoint point = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized( Language.Current.GetValue( "Logbook_Header" ), point.X, point.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, global::DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        ZenmevelPoint p = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        Game.Instance.EnableStandardCloseButton( R, p.X, p.Y,
            delegate( ZenmevelMouseInput input )
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                // Only the first unhandled left-button press closes the window; both delegates
                // return true on every path.
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    this.Close();
                    return true;
                }
                return true;
            },
            delegate( ZenmevelMouseInput input )
            {
                //closes the window on a click outside its 1024x720 area; there is no actual button here
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    // A click more than 512 pixels horizontally or 360 pixels vertically from the
                    // screen center lies outside the 1024x720 area and closes the window. On a
                    // 1920-wide screen the center is 960, so a click at X 300 is 660 away and
                    // closes it, while a click at X 500 is 460 away and does not.
                    int deltaX = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                    if ( deltaX > 512 )
                    {
                        Close();
                        return true;
                    }
                    int deltaY = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                    if ( deltaY > 360 )
                    {
                        Close();
                        return true;
                    }
                }
                return true;
            }
        );

    }
}
