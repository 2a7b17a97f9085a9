/*
 * Runs a single shared window that charts, as horizontal bars, either one race's attitude factors
 * toward another race or its influence factors toward the player. A RightRace of None stands for
 * the player. SubclassInit builds two rows of race icons and the graph once. Clicking an icon sets
 * that side, or swaps the sides if it was already selected. Every change goes through
 * PopulateData, which refills both icon rows and the bars. Show must run before the window draws.
 * Each frame, DoNonGUIRenderStuff draws the close handling, a header, summary lines under the icon
 * rows and two half backgrounds that meet at the screen centre.
 */
using System;

/// <summary>
/// A window purely for comparing a number of things all part of one measurement
/// </summary>
public class RaceAttitudeBarGraphWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance, since the constructor is private.
    /// </summary>
    public static RaceAttitudeBarGraphWindow Instance = new RaceAttitudeBarGraphWindow();
    #region Class Members
    /// <summary>
    /// Stays null until SubclassInit has built the controls, so SubclassInit uses it as its
    /// run-once guard.
    /// </summary>
    private ZenmevelHorizontalBarGraph Graph;
    public RaceType LeftRace = RaceType.None;
    /// <summary>
    /// RaceType.None here means the player, not an empty choice.
    /// </summary>
    public RaceType RightRace = RaceType.None;
    public ZenmevelCustomDrawButtons<RaceType> LeftSelect;
    public ZenmevelCustomDrawButtons<RaceType> RightSelect;
    #endregion

    #region Constructor
    private RaceAttitudeBarGraphWindow()
    {
        AllowsDragging = false;
        DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false;
    } 
    #endregion

    #region Methods
    protected override void SubclassReinitializeForNewGame()
    {
    }
    /// <summary>
    /// Builds the layout in row order: a spacer label, the left and right icon rows, another
    /// spacer, then the graph. Later calls return at once because Graph is already set.
    /// </summary>
    protected override void SubclassInit()
    {
        if ( Graph != null )
            return;

        BeginRow();
        AddLabel( 143, 10, "" );
        // Clicking the race that is already on the left swaps the two sides. Clicking any other
        // race puts it on the left and rebuilds the data.
        LeftSelect = AddCustomDrawButtons( 340, 64, 32, 32, null, ( RaceType ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick ) =>
        {
            if ( LeftRace == ClickedItem )
            {
                SwapRaces();
            }
            else
            {
                LeftRace = ClickedItem;
                PopulateData( LeftRace, RightRace );
            }
        },
        ( RaceType Item ) =>
        {
            if ( Item == RaceType.None )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "RaceRelationsPlayerLine" ), TooltipLinePriorityType.Normal );
            else
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.GetData().Name, TooltipLinePriorityType.Normal );
        }, delegate ( RaceType Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha )
        {
            // The selection ring image is drawn 8 pixels up and to the left of the 32-pixel icon,
            // so it frames it.
            if ( LeftRace == Item )
                R.DrawImage( Game.imgSelectedRaceIcon, ScreenDrawRect.X - 8, ScreenDrawRect.Y - 8, DrawFrom.UpperLeftScreen, DrawLayer );
            R.DrawImage( Item.GetData().Icon, ScreenDrawRect.X, ScreenDrawRect.Y, DrawFrom.UpperLeftScreen, DrawLayer );
        } );
        LeftSelect.BackgroundStyle = null;
        LeftSelect.NonHighlightedItemStyle = null;
        LeftSelect.SpacingBetweenColsX = 8;
        // Works like the left row, except that None is offered here and is drawn with the
        // player-owned image.
        RightSelect = AddCustomDrawButtons( 370, 64, 32, 32, null, ( RaceType ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick ) =>
        {
            if ( RightRace == ClickedItem )
            {
                SwapRaces();
            }
            else
            {
                RightRace = ClickedItem;
                PopulateData( LeftRace, RightRace );
            }
        },
        ( RaceType Item ) =>
        {
            if ( Item == RaceType.None )
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "RaceRelationsPlayerLine" ), TooltipLinePriorityType.Normal );
            else
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.GetData().Name, TooltipLinePriorityType.Normal );
        }, delegate ( RaceType Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha )
        {
            if ( RightRace == Item )
                R.DrawImage( Game.imgSelectedRaceIcon, ScreenDrawRect.X - 8, ScreenDrawRect.Y - 8, DrawFrom.UpperLeftScreen, DrawLayer );
            if ( Item == RaceType.None )
                R.DrawImage( Game.imgPlayerOwned, ScreenDrawRect.X, ScreenDrawRect.Y, DrawFrom.UpperLeftScreen, DrawLayer );
            else
                R.DrawImage( Item.GetData().Icon, ScreenDrawRect.X, ScreenDrawRect.Y, DrawFrom.UpperLeftScreen, DrawLayer );
        } );
        RightSelect.BackgroundStyle = null;
        RightSelect.NonHighlightedItemStyle = null;
        RightSelect.SpacingBetweenColsX = 8;
        EndRow();
        AddLabel( 50, 50, "" );
        // The graph is 940 by 512, and 490 of that width goes to bar labels.
        Graph = this.AddHorizontalBarGraph( 940, 512, null );
        Graph.LabelAreaWidth = 490;
        // The bar's Tag decides which table the tooltip reads. Attitude bars show the left race's
        // value toward the right race. Influence bars show the left race's own influence value.
        // Both use the "0.#" format, so 12.0 prints "12" and 12.46 prints "12.5".
        Graph.SetItemMouseoverDelegate( ( BarGraphDataPoint Item ) =>
        {
            if ( Item == null || Item.Tag == null )
                return;
            if ( Item.Tag is AttitudeFactorType )
            {
                AttitudeFactorType AType = ( AttitudeFactorType ) Item.Tag;
                string Description = AType.GetData().GetRaceSpecificDescription( LeftRace );
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( AType.GetData().Name + " (" + LeftRace.GetData().State.AttitudeFactors[RightRace][AType].ToString( "0.#" ) + ")\n\n" + Description, TooltipLinePriorityType.Normal );
            }
            else if ( Item.Tag is InfluenceFactorType )
            {
                InfluenceFactorType IType = ( InfluenceFactorType ) Item.Tag;
                string Description = IType.GetData().GetRaceSpecificDescription( LeftRace );
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( IType.GetData().Name + " (" + LeftRace.GetData().State.InfluenceFactors[IType].ToString( "0.#" ) + ")\n\n" + Description, TooltipLinePriorityType.Normal );
            }
        } );
        SetFromControls();
        CenterWindow();
    }
    /// <summary>
    /// Does nothing when either side is None, so the player never moves to the left row. Clicking
    /// the selected player icon on the right therefore changes nothing.
    /// </summary>
    public void SwapRaces()
    {
        if ( LeftRace == RaceType.None || RightRace == RaceType.None )
            return;
        RaceType Temp = RightRace;
        RightRace = LeftRace;
        LeftRace = Temp;
        PopulateData( LeftRace, RightRace );
    }
    /// <summary>
    /// Hides the window and resets it through ReinitializeForNewGame.
    /// </summary>
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }
    protected override bool SubclassPreRender()
    {
        // Picks a random starfield background once. The index stays negative until it has been
        // chosen.
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );
        // Builds the controls on the first render if Show has not already done so. If the icon
        // rows still do not exist, the window renders without being centred.
        if ( !HasInitialized || LeftSelect == null )
            Init();
        if ( LeftSelect == null )
            return base.SubclassPreRender();

        CenterWindow();
        return base.SubclassPreRender();
    }
    /// <summary>
    /// If no race is passed, this shows the first race against the player.
    /// </summary>
    public void Show( RaceType Race )
    {
        if ( !HasInitialized || LeftSelect == null )
            Init();
        if ( LeftSelect == null )
            return;
        if ( Race == RaceType.None )
            PopulateData( RaceType.Acutian, RaceType.None );
        else
            PopulateData( Race, RaceType.None );
        ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Stores the two races, then refills both icon rows. The right row starts with None so the
    /// player appears first, followed by each race from DoForRacesMeeting that is still alive. The
    /// bars are then rebuilt from scratch.
    /// </summary>
    private void PopulateData( RaceType Left, RaceType Right )
    {
        if ( LeftSelect == null )
            return;
        LeftRace = Left;
        RightRace = Right;
        LeftSelect.ClearItems();
        RightSelect.ClearItems();

        RightSelect.AddItem( RaceType.None );
        World.Instance.DoForRacesMeeting( null, ( RaceState race ) =>
        {
            if ( !race.GetIsStillAlive( true ) )
                return;
            LeftSelect.AddItem( race.TypeData.Type );
            RightSelect.AddItem( race.TypeData.Type );
        } );

        Graph.ClearItems();
        // A real race on the right selects attitude factors, and the player selects influence
        // factors.
        if ( Right != RaceType.None )
        {
            // Walks every enum value from OriginalInherentDislike up to the Length sentinel.
            for ( AttitudeFactorType i = AttitudeFactorType.OriginalInherentDislike; i < AttitudeFactorType.Length; i++ )
            {
                // Values are rounded to whole numbers, and those that round to zero get no bar,
                // e.g. 0.4 is skipped and -2.6 becomes -3.
                int Value = UnityEngine.Mathf.RoundToInt( Left.GetData().State.AttitudeFactors[Right][i] );
                if ( Value == 0 )
                    continue;
                BarGraphDataPoint NewPoint = new BarGraphDataPoint();
                NewPoint.Tag = i;
                NewPoint.Value = Value;
                NewPoint.Label = i.GetData().Name;
                NewPoint.LabelFontSize = 14;
                // Factors marked negative get the orange bar and font, and all others get the
                // positive pair.
                if ( i.GetData().IsNegative )
                {
                    NewPoint.LineImage = Game.imgBarGraphNegative;
                    NewPoint.LabelFont = BitmapFontType.UnispaceGlowOrange;
                }
                else
                {
                    NewPoint.LineImage = Game.imgBarGraphPositive;
                    NewPoint.LabelFont = BitmapFontType.UnispaceGlow;
                }
                Graph.AddItem( NewPoint );
            }
        }
        else
        {
            for ( InfluenceFactorType i = InfluenceFactorType.HatredFromFirstRace; i < InfluenceFactorType.Length; i++ )
            {
                int Value = UnityEngine.Mathf.RoundToInt( Left.GetData().State.InfluenceFactors[i] );
                if ( Value == 0 )
                    continue;
                BarGraphDataPoint NewPoint = new BarGraphDataPoint();
                NewPoint.Tag = i;
                NewPoint.Value = Value;
                NewPoint.Label = i.GetData().Name;
                NewPoint.LabelFont = BitmapFontType.UnispaceWhite;
                NewPoint.LabelFontSize = 14;
                if ( i.GetData().IsNegative )
                {
                    NewPoint.LineImage = Game.imgBarGraphNegative;
                    NewPoint.LabelFont = BitmapFontType.UnispaceGlowOrange;
                }
                else
                {
                    NewPoint.LineImage = Game.imgBarGraphPositive;
                    NewPoint.LabelFont = BitmapFontType.UnispaceGlow;
                }
                Graph.AddItem( NewPoint );
            }
        }
    }
    /// <summary>
    /// Cancel closes this window and reopens the race relations window. Other keys return false so
    /// that other handlers can take them.
    /// </summary>
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        KeyBind bind = Bind;
        if ( bind != KeyBind.Cancel )
        {
            return false;
        }
        Close();
        RaceRelationsWindow.Instance.Show();
        return true;
    }
    /// <summary>
    /// Ignored until initialization, because Graph is null before then.
    /// </summary>
    public void HandleMouseWheel( float Delta )
    {
        if ( !HasInitialized )
            return;
        Graph.HandleMouseWheel( Delta );
    }
    /// <summary>
    /// Draws the per-frame extras only once the icon rows exist.
    /// </summary>
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        if ( !HasInitialized || LeftSelect == null )
            return;
        ZenmevelPoint WinPoint = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        // The close button sits at (977, -1) in the 1024x720 layout. The first delegate closes on
        // a fresh left click on the button.
        Game.Instance.EnableStandardCloseButton( R, WinPoint.X, WinPoint.Y, delegate ( ZenmevelMouseInput input )
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent == true )
            {
                Close();
                return true;
            }
            return true;
        }, delegate ( ZenmevelMouseInput input )
        {
            // A left click more than 512 pixels across or 360 pixels up or down from the screen
            // centre falls outside a centred 1024x720 area and closes the window.
            if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent == true )
            {
                int StuffWide = System.Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                if ( StuffWide > 512 )
                {
                    Close();
                    return true;
                }
                int StuffTall = System.Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                if ( StuffTall > 360 )
                {
                    Close();
                    return true;
                }
            }
            //always true, so we eat clicks
            return true;
        } );
        // The header and summaries are skipped when no left race is set or both sides hold the
        // same race.
        if ( LeftRace == RaceType.None || LeftRace == RightRace )
            return;
        ZenmevelPoint Blah = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized( RightRace == RaceType.None ?
            string.Format( Language.Current.GetValue( "Header_RaceRelationsVsYou" ), LeftRace.GetData().ColorHex + LeftRace.GetData().NamePlural ) :
            string.Format( Language.Current.GetValue( "Header_RaceRelationsVsRace" ), LeftRace.GetData().ColorHex + LeftRace.GetData().Name, RightRace.GetData().ColorHex + RightRace.GetData().NamePlural ),
            Blah.X, Blah.Y, 1000, 0, 0,
            AnchorLocation.Center,
            ColorMath.White,
            BitmapFontType.EarthADGradientColored,
            18,
            DrawIn.ScreenUnits,
            NonWindowFadeDisplayType.Length,
            null,
            DrawLayer.GUI_LowestFreestandingStuffUnsorted );
        // The summary lines sit just below each icon row. The window box offset is added to the
        // row bounds to turn them into screen coordinates.
        ZenmevelPoint LineOneSpot = ZenmevelPoint.FromUnityVector2( new UnityEngine.Vector2( LeftSelect.childBounds.x + windowBoxBounds.x, LeftSelect.childBounds.yMax + windowBoxBounds.y ) );
        ZenmevelPoint LineTwoSpot = ZenmevelPoint.FromUnityVector2( new UnityEngine.Vector2( RightSelect.childBounds.x + windowBoxBounds.x, RightSelect.childBounds.yMax + windowBoxBounds.y ) );
        // Against the player there is one influence line under the right row. Between two races
        // there are two lines, one for each side's attitude toward the other. Each line uses
        // orange text when its value is below zero.
        if ( RightRace == RaceType.None )
        {
            R.DrawSpriteText( string.Format( Language.Current.GetValue( "RaceAttitudeBarGraphSummary_Influence" ), LeftRace.GetData().ColorHex + LeftRace.GetData().NamePlural, LeftRace.GetData().State.GetInfluenceString() ),
                LineTwoSpot.X, LineTwoSpot.Y, 14, ColorMath.White, LeftRace.GetData().State.Influence < 0 ? BitmapFontType.UnispaceGlowOrange : BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
        }
        else
        {
            R.DrawSpriteText( string.Format( Language.Current.GetValue( "RaceAttitudeBarGraphSummary_AttitudeFirstLine" ), LeftRace.GetData().ColorHex + LeftRace.GetData().Name, RightRace.GetData().ColorHex + RightRace.GetData().NamePlural, LeftRace.GetData().State.GetAttitudeString( RightRace ) ),
                LineOneSpot.X, LineOneSpot.Y, 14, ColorMath.White, LeftRace.GetData().State.GetAttitude( RightRace ) < 0 ? BitmapFontType.UnispaceGlowOrange : BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
            R.DrawSpriteText( string.Format( Language.Current.GetValue( "RaceAttitudeBarGraphSummary_AttitudeSecondLine" ), RightRace.GetData().ColorHex + RightRace.GetData().Name, LeftRace.GetData().ColorHex + LeftRace.GetData().NamePlural, RightRace.GetData().State.GetAttitudeString( LeftRace ) ),
                LineTwoSpot.X, LineTwoSpot.Y, 14, ColorMath.White, RightRace.GetData().State.GetAttitude( LeftRace ) < 0 ? BitmapFontType.UnispaceGlowOrange : BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
        }


        // The scale is the smaller of width/1920 and height/1080, capped at 1, e.g. 1280x1024
        // gives 0.667 and 0.948, so 0.667.
        float scale = 1;

        if ( Game.Instance.ActualWidth < 1920 )
        {
            float tempMod = Game.Instance.ActualWidth / 1920f;
            scale = tempMod;
        }
        if ( Game.Instance.ActualHeight < 1080 )
        {
            float tempMod = Game.Instance.ActualHeight / 1080f;
            if ( tempMod < scale )
                scale = tempMod;
        }

        // The left half image ends at the horizontal centre and the right half starts there, and
        // both are centred vertically using their scaled half heights.
        R.DrawImageScaled( LeftRace.GetData().HalfBackground,
            UnityEngine.Mathf.RoundToInt( Game.Instance.ActualWidth / 2 - ( LeftRace.GetData().HalfBackground.SpriteWidth * scale ) ), UnityEngine.Mathf.RoundToInt( Game.Instance.ActualHeight / 2 - ( LeftRace.GetData().HalfBackground.SpriteHalfHeight * scale ) ),
            ColorMath.White, ShaderType.Normal, 0, 0, scale, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_OtherbackgroundsUnsorted );
        // The player has no race data, so a fixed player image fills the right half.
        GameImage RightImage = RightRace == RaceType.None ? Game.imgPlayerHalfBackground : RightRace.GetData().HalfBackground;
        R.DrawImageScaled( RightImage,
            Game.Instance.ActualWidth / 2, UnityEngine.Mathf.RoundToInt( Game.Instance.ActualHeight / 2 - ( RightImage.SpriteHalfHeight * scale ) ),
            ColorMath.White, ShaderType.Normal, 0, 0, scale, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_OtherbackgroundsUnsorted );
    } 
    #endregion
}
