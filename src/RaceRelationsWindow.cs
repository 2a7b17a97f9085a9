/*
 * Draws a race-relations map each frame. It shows a background, a crest for the player and for
 * each living race met, lines between crests, a header, a close button and tooltips. The player's
 * lines are coloured by influence range, and race-to-race lines by each side's attitude range,
 * with overlaid red war lines and blue alliance lines. Mouse-zone callbacks set the hover fields.
 * The line passes read them, and the end of each render clears them. Clicking a crest closes this
 * window and opens RaceAttitudeBarGraphWindow, and Cancel or the close button also close it.
 */
using System;
using System.Linq;
using UnityEngine;

public class RaceRelationsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance, since the constructor is private; Show and Close are called on it.
    /// </summary>
    public static RaceRelationsWindow Instance = new RaceRelationsWindow();

    /// <summary>
    /// Race whose crest the mouse zone last reported. While set, player influence lines are skipped
    /// and race-to-race lines are limited to pairs that include it; cleared at the end of each
    /// render.
    /// </summary>
    private RaceState HoverRace = null;

    /// <summary>
    /// Set by the player crest's mouse zone; while true, no race-to-race attitude lines are drawn
    /// and the default tooltip is suppressed; cleared at the end of each render.
    /// </summary>
    private bool HoveringOverSelf = false;

    /// <summary>
    /// Static and shared by every tooltip callback, so each callback resets it before building and
    /// takes its text with a reset afterwards.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    /// <summary>
    /// Loaded lazily on the first render and then reused.
    /// </summary>
    private GameImage imgRaceRelationsMiddleGround = null;

    #region constructor

    /// <summary>
    /// Fixed window setup: no dragging, drawn on a low pre-GUI world-map popup layer, and no
    /// underlying box behind the content.
    /// </summary>
    private RaceRelationsWindow()
    {
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
    }

    /// <summary>
    /// Hides the window from the next GUI frame and reinitializes it, so a later Show starts from a
    /// fresh state.
    /// </summary>
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // A starfield index is chosen at random only while it is still negative, so the same
        // background stays for as long as the index is kept.
        if (DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
        return base.SubclassPreRender();
    }

    #endregion

    /// <summary>
    /// Runs Init only on the first Show, refreshes data, then marks the window to be drawn.
    /// </summary>
    public void Show()
    {
        if (!HasInitialized)
            Init();
        PopulateData();
        ShouldBeDrawnNextGUIFrame = true;
    }

    private void PopulateData()
    {
    }

    /// <summary>
    /// Uses the same refresh path that Show runs.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        PopulateData();
    }

    /// <summary>
    /// Cancel closes the window and reports the key as handled; every other bind returns false so
    /// that other handlers can use it.
    /// </summary>
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            case KeyBind.Cancel:
                Close();
                return true;
        }
        return false;
    }


    #region rendering
    public override bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R )
    {
        return false; //just so it will draw during those renders
    }

    /// <summary>
    /// Order per frame: background, player crest and its influence lines, each race's crest with
    /// attitude lines, header, close button, default tooltip, then the hover fields are reset.
    /// Everything is redrawn and mouse zones are re-registered each call.
    /// </summary>
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // One anchor is computed per frame and captured by every tooltip lambda below, so all
        // tooltips appear at the same place.
        ZenmevelPoint tooltipLocation = Game.Instance.GetOffsetBasedOn1024x720Display_Inner_ShiftLeft( 270, 680, 200);

        if (imgRaceRelationsMiddleGround == null)
            imgRaceRelationsMiddleGround = Game.Instance.LoadImage("Misc/ExtraGUIParts/RaceRelations", 1920, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);

        ZenmevelPoint topOfBackgroundStart = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer(0, 0);

        // Alpha is 0.5 plus half of BackgroundAlpha; for example, BackgroundAlpha 0 gives 0.5 and
        // 1 gives 1.0, so the middle-ground image is never drawn below half opacity for values in
        // that range.
        R.DrawImage( imgRaceRelationsMiddleGround, topOfBackgroundStart.X, topOfBackgroundStart.Y,
            ColorMath.FromAlphaAndColor( ColorMath.White, 0.5f + Game.BackgroundAlpha / 2f), ShaderType.Normal, 0f, 0f,
            DrawFrom.UpperLeftScreen, DrawLayer.RaceRelations_LinesUnsorted );

        //PLAYER
        GameImage playerCrestImg = Game.imgPlayerOwnedCrest;
        ZenmevelPoint playerCrestOffset = GetOffsetForPlayerCrest();
        R.DrawImage( playerCrestImg, playerCrestOffset.X, playerCrestOffset.Y,
                DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
        // When the hover callback has chosen this crest as the image to brighten, it is drawn four
        // more times, five times in total, to make it brighter.
        if (Game.Instance.ButtonImageToDrawTwice == playerCrestImg)
        {
            //draw the same exact image many more times to make it brighter
            R.DrawImage(playerCrestImg, playerCrestOffset.X, playerCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            R.DrawImage(playerCrestImg, playerCrestOffset.X, playerCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            R.DrawImage(playerCrestImg, playerCrestOffset.X, playerCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            R.DrawImage(playerCrestImg, playerCrestOffset.X, playerCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests);
        }
        // Crests are drawn from their center, so the hit rectangle starts half a sprite up and
        // left of the crest position and covers the sprite's full size.
        Game.Instance.AddMouseZone_ThisFrameOnly
            (
                playerCrestOffset.X - playerCrestImg.SpriteHalfWidth,
                playerCrestOffset.Y - playerCrestImg.SpriteHalfHeight,
                playerCrestImg.SpriteWidth,
                playerCrestImg.SpriteHeight,
                input =>
                {
                    // The shared buffer must be cleared first, or text from another tooltip could
                    // be mixed in.
                    tooltipBuffer.EnsureResetForNextUpdate();
                    tooltipBuffer.Add( Language.Current.GetValue("RaceRelationsPlayerLine" ) ).Add( "\n" );
                    tooltipBuffer.Add( Language.Current.GetValue( "RaceRelationsInfluencePrefix" ) );
                    // Adds one line per living race met, giving the player's influence with it;
                    // dead races are left out.
                    World.Instance.DoForRacesMeeting( null, delegate( RaceState otherRace )
                    {
                        if ( !otherRace.GetIsStillAlive() )
                            return;
                        String influenceString = otherRace.GetInfluenceString();
                        tooltipBuffer.Add( "\n" ).Add( String.Format( Language.Current.GetValue( "RaceRelationsInfluenceLine" ),
                            otherRace.TypeData.Name, influenceString ) );
                    });
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( tooltipBuffer.GetStringAndResetForNextUpdate(),
                        TooltipLinePriorityType.Normal, tooltipLocation.X, tooltipLocation.Y, TooltipAnchoringType.Up );

                    Game.Instance.ButtonImageToDrawTwice = Game.imgPlayerOwnedCrest;
                    HoveringOverSelf = true;

                    // Only the first unhandled left-button press acts; it closes this window and
                    // opens the bar graph with RaceType.None instead of a specific race.
                    if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    {
                        Close();
                        RaceAttitudeBarGraphWindow.Instance.Show( RaceType.None );
                    }
                    // Returns true for every event inside the zone, hover included.
                    return true;
                } );

        // Player influence lines. Each race is skipped while a race crest is hovered, when it is
        // dead, or when its influence is in the Neutral range, so a neutral race gets no line at
        // all.
        World.Instance.DoForRacesMeeting( null, delegate( RaceState otherRace )
        {
            if ( HoverRace != null )
                return;
            if ( !otherRace.GetIsStillAlive() )
                return;
            InfluenceRangeType influenceRange = InfluenceRangeTypeData.GetRangeFor( otherRace.Influence );
            if ( influenceRange == InfluenceRangeType.Neutral )
                return;

            ZenmevelPoint startingPoint = playerCrestOffset;
            ZenmevelPoint endingPoint = GetOffsetForRaceCrest( otherRace.TypeData.Type );
            // When both crests share a row, the leftmost endpoint is moved 2 units down, so the
            // line ends up sloped by 2 units.
            if ( startingPoint.Y == endingPoint.Y )
            {
                if ( startingPoint.X < endingPoint.X )
                    startingPoint.Y += 2;
                else
                    endingPoint.Y += 2;
            }
            // Integer midpoint of the two crests; for example, (100,200) and (300,260) give
            // (200,230). The tiled image is centered there, rotated by the angle and stretched to
            // the crest distance, so it spans from crest to crest.
            ZenmevelPoint middlePoint = startingPoint;
            middlePoint.X += endingPoint.X;
            middlePoint.Y += endingPoint.Y;
            middlePoint.X /= 2;
            middlePoint.Y /= 2;
            double angle = Mat.AngleBetweenPointsDegreesDouble( startingPoint, endingPoint );

            R.DrawImage( influenceRange.GetData().RelationLineImage,
                middlePoint.X, middlePoint.Y, ColorMath.White, ShaderType.Normal, (float)angle, 0f,
                false, false, 0f, 0f,
                Mat.ApproxDistanceBetweenPointsFast( startingPoint, endingPoint ),
                influenceRange.GetData().RelationLineImage.SpriteHeight,
                false, UVUseType.ExtendedTiled, DrawFrom.CenterScreen, DrawLayer.RaceRelations_LinesUnsorted );
        } );

        // Per-race pass for each living race met: portrait, name, alliance icon, hover zone, then
        // attitude lines to other races.
        World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
            if ( !race.GetIsStillAlive() )
                return;

            ZenmevelPoint raceCrestOffset = GetOffsetForRaceCrest( race.TypeData.Type );
            R.DrawImage( race.TypeData.Portrait, raceCrestOffset.X, raceCrestOffset.Y,
                DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            if ( Game.Instance.ButtonImageToDrawTwice == race.TypeData.Portrait )
            {  
                //draw the same exact image many more times to make it brighter
                R.DrawImage( race.TypeData.Portrait, raceCrestOffset.X, raceCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
                R.DrawImage( race.TypeData.Portrait, raceCrestOffset.X, raceCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
                R.DrawImage( race.TypeData.Portrait, raceCrestOffset.X, raceCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
                R.DrawImage( race.TypeData.Portrait, raceCrestOffset.X, raceCrestOffset.Y,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            }

            string raceName = race.TypeData.Name;
            const BitmapFontType RaceNameFont = BitmapFontType.EarthADGradientColored;
            const float RaceNameCharacterSize = 16f;
            // The name is centered horizontally on the crest, and its vertical center sits on the
            // portrait's bottom edge.
            ZenmevelSize textSize = R.MeasureSpriteText( raceName, RaceNameFont, RaceNameCharacterSize );
            R.DrawSpriteText( raceName, raceCrestOffset.X - textSize.Width/2,
                raceCrestOffset.Y + race.TypeData.Portrait.SpriteHalfHeight - textSize.Height/2,
                RaceNameCharacterSize, race.TypeData.Color, RaceNameFont, DrawIn.ScreenUnits,
                DrawLayer.RaceRelations_RaceNamesUnsorted );
            // The alliance icon is drawn from its center at the portrait's upper-left corner, so
            // it overlaps that corner.
            if ( race.CurrentAlliance != AllianceType.None )
            {
                GameImage icon32Img = race.CurrentAlliance.GetData().Icon32;
                R.DrawImage( icon32Img,
                    raceCrestOffset.X - race.TypeData.Portrait.SpriteWidth/2,
                    raceCrestOffset.Y - race.TypeData.Portrait.SpriteHeight/2,
                    DrawFrom.CenterScreen, DrawLayer.RaceRelations_Crests );
            }

            ZenmevelRectangle mouseRect;
            mouseRect.X = raceCrestOffset.X - race.TypeData.Portrait.SpriteHalfWidth;
            mouseRect.Y = raceCrestOffset.Y - race.TypeData.Portrait.SpriteHalfHeight;
            mouseRect.Width = race.TypeData.Portrait.SpriteWidth;
            mouseRect.Height = race.TypeData.Portrait.SpriteHeight;
            // Local copy used by the tooltip callback to build its text and to record the hovered
            // race.
            RaceState raceForDelegate = race;
            Game.Instance.AddMouseZone_ThisFrameOnly( mouseRect, input =>
                {
                    tooltipBuffer.EnsureResetForNextUpdate();
                    tooltipBuffer.Add( raceForDelegate.TypeData.Name );
                    if ( raceForDelegate.CurrentAlliance != AllianceType.None )
                    {
                        String colorString;
                        // The Federation alliance is shown in light green and any other alliance
                        // in light purple; the white string afterwards returns the rest of the
                        // text to white.
                        if ( raceForDelegate.CurrentAlliance == AllianceType.Federation )
                            colorString = ColorMath.LightGreenString;
                        else
                            colorString = ColorMath.LightPurpleString;
                        tooltipBuffer.Add( "\n" ).Add( colorString ).Add( String.Format( Language.Current.GetValue( "RaceAlliance" ),
                            raceForDelegate.CurrentAlliance.GetData().Name ) ).Add( ColorMath.WhiteString );
                    }

                    // Influence is shown after the name and alliance; the attitude lines follow
                    // it.
                    String influenceString = raceForDelegate.GetInfluenceString();
                    tooltipBuffer.Add( "\n" ).Add( String.Format( Language.Current.GetValue("RaceInfluence"),
                        influenceString ) );

                    tooltipBuffer.Add( "\n" ).Add( Language.Current.GetValue( "AttitudesPrefix" ) );
                    World.Instance.DoForRacesMeeting( null, delegate( RaceState otherRace )
                    {
                        // The race's own entry and dead races are left out of its attitude list.
                        if ( otherRace == raceForDelegate )
                            return;
                        if ( !otherRace.GetIsStillAlive() )
                            return;
                        String attitudeString = raceForDelegate.GetAttitudeString( otherRace.TypeData.Type );
                        tooltipBuffer.Add( "\n" ).Add( String.Format( Language.Current.GetValue( "AttitudesLine" ),
                            otherRace.TypeData.Name, attitudeString ) );
                    } );
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( tooltipBuffer.GetStringAndResetForNextUpdate(),
                        TooltipLinePriorityType.Normal, tooltipLocation.X, tooltipLocation.Y, TooltipAnchoringType.Up );

                    // The portrait is marked for brightening and this race is recorded as hovered,
                    // which limits which attitude lines are drawn.
                    Game.Instance.ButtonImageToDrawTwice = race.TypeData.Portrait;
                    HoverRace = raceForDelegate;
                    // A first unhandled left press closes this window and opens the bar graph for
                    // this race's type.
                    if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    {
                        Close();
                        RaceAttitudeBarGraphWindow.Instance.Show( race.TypeData.Type );
                    }
                    return true;
                });

            World.Instance.DoForRacesMeeting(null, delegate(RaceState otherRace)
            {
                // While the player crest is hovered, no race-to-race lines are drawn.
                if ( HoveringOverSelf )
                    return;
                // With a race hovered, only pairs that include it keep their lines.
                if ( HoverRace != null && HoverRace != race && HoverRace != otherRace )
                    return;
                // A pair is drawn only from the race with the smaller RaceType value. This draws
                // each pair once and never a line from a race to itself.
                if ( otherRace.TypeData.Type <= race.TypeData.Type )
                    return;
                if (!otherRace.GetIsStillAlive())
                    return;
                // Each side's attitude is measured separately, because the line can show a
                // different range on each half.
                AttitudeRangeType howMuchRaceLikesOtherRace =
                    AttitudeRangeTypeData.GetRangeFor(race.GetAttitude(otherRace.TypeData.Type));
                AttitudeRangeType howMuchOtherRaceLikesRace =
                    AttitudeRangeTypeData.GetRangeFor(otherRace.GetAttitude(race.TypeData.Type));

                ZenmevelPoint startingPoint = raceCrestOffset;
                ZenmevelPoint endingPoint = GetOffsetForRaceCrest(otherRace.TypeData.Type);
                // Same 2-unit nudge of the leftmost endpoint as in the influence lines.
                if ( startingPoint.Y == endingPoint.Y )
                {
                    if ( startingPoint.X < endingPoint.X )
                        startingPoint.Y += 2;
                    else
                        endingPoint.Y += 2;
                }
                ZenmevelPoint middlePoint = startingPoint;
                middlePoint.X += endingPoint.X;
                middlePoint.Y += endingPoint.Y;
                middlePoint.X /= 2;
                middlePoint.Y /= 2;
                double angle = Mat.AngleBetweenPointsDegreesDouble( startingPoint, endingPoint );

                // A red line is drawn if either race is attacking the other. A blue line is drawn
                // if both share a non-None alliance. Both can be drawn, and they lie under the
                // attitude image on the same layer.
                if ( race.GetIsAttacking( otherRace ) || otherRace.GetIsAttacking( race ) )
                {
                    //just do an overlapping RED LINE of warfare across the two chevrons that know them
                    R.DrawLineAngled( startingPoint.X, startingPoint.Y, endingPoint.X, endingPoint.Y, 5f,
                        ColorMath.LightRed, AnchorLocation.Length, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                }
                if ( race.CurrentAlliance != AllianceType.None
                    && race.CurrentAlliance == otherRace.CurrentAlliance )
                {
                    //just do an overlapping Blue LINE of camaraderie across the two chevrons that know them
                    R.DrawLineAngled( startingPoint.X, startingPoint.Y, endingPoint.X, endingPoint.Y, 5f,
                        ColorMath.LightBlue, AnchorLocation.Length, DrawIn.ScreenUnits, DrawLayer.RaceRelations_LinesUnsorted );
                }

                //now just do the usual middle-sectiony line
                if ( howMuchRaceLikesOtherRace == AttitudeRangeType.Neutral 
                    && howMuchOtherRaceLikesRace == AttitudeRangeType.Neutral )
                {
                    //do nothing!
                }
                else if ( howMuchRaceLikesOtherRace == howMuchOtherRaceLikesRace )
                {
                    // Both sides are in the same range and not both Neutral, so one image covers
                    // the whole length. When both are Neutral, no attitude image is drawn at all.
                    R.DrawImage( howMuchRaceLikesOtherRace.GetData().RelationLineImage,
                        middlePoint.X, middlePoint.Y,
                        ColorMath.White, ShaderType.Normal, (float)angle/* angle*/, 0f,
                        false, false, 0f, 0f,
                        Mat.ApproxDistanceBetweenPointsFast(startingPoint, endingPoint),
                        howMuchRaceLikesOtherRace.GetData().RelationLineImage.SpriteHeight,
                        false, UVUseType.ExtendedTiled, DrawFrom.CenterScreen, DrawLayer.RaceRelations_LinesUnsorted );
                }
                else
                {
                    //by drawing from the middle to one point, we get half of the desired color for that zone
                    ZenmevelPoint colorOnePoint = startingPoint;
                    // Each half-image is centered on a quarter point and stretched to half the
                    // length, so the two halves meet at the middle. For example, start (100,200)
                    // and end (300,300) give middle (200,250), first center (150,225) and second
                    // center (250,275).
                    colorOnePoint.X += middlePoint.X;
                    colorOnePoint.Y += middlePoint.Y;
                    colorOnePoint.X /= 2;
                    colorOnePoint.Y /= 2;
                    ZenmevelPoint colorTwoPoint = middlePoint;
                    colorTwoPoint.X += endingPoint.X;
                    colorTwoPoint.Y += endingPoint.Y;
                    colorTwoPoint.X /= 2;
                    colorTwoPoint.Y /= 2;

                    // Both offsets start at 0, so a sloped line gets no shift. For an axis-aligned
                    // line, they move the first half 5 units toward the end and the second half 5
                    // units toward the start, so both halves are pulled toward the middle.
                    int xOffsetAccomodateForAngle = 0;
                    if ( endingPoint.Y == startingPoint.Y )
                    {
                        if ( endingPoint.X > startingPoint.X )
                            xOffsetAccomodateForAngle += 5;
                        else
                            xOffsetAccomodateForAngle -= 5;
                    }
                    int yOffsetAccomodateForAngle = 0;
                    if(endingPoint.X == startingPoint.X)
                    {
                        if(endingPoint.Y > startingPoint.Y)
                            yOffsetAccomodateForAngle += 5;
                        else
                            yOffsetAccomodateForAngle -= 5;
                    }

                    // The first half, nearest this race, shows how this race feels about the
                    // other; a Neutral side still draws its Neutral image here.
                    R.DrawImage( howMuchRaceLikesOtherRace.GetData().RelationLineImage,
                        colorOnePoint.X + xOffsetAccomodateForAngle, colorOnePoint.Y + yOffsetAccomodateForAngle,
                        ColorMath.White, ShaderType.Normal,
                        (float)angle/* angle*/, 0f, false, false, 0f, 0f,
                        Mat.ApproxDistanceBetweenPointsFast(startingPoint, middlePoint),
                        howMuchRaceLikesOtherRace.GetData().RelationLineImage.SpriteHeight,
                        false, UVUseType.ExtendedTiled, DrawFrom.CenterScreen, DrawLayer.RaceRelations_LinesUnsorted );
                    // The second half, nearest the other race, shows how the other race feels
                    // about this one, using the same offsets with their sign reversed.
                    R.DrawImage( howMuchOtherRaceLikesRace.GetData().RelationLineImage,
                        colorTwoPoint.X - xOffsetAccomodateForAngle,
                        colorTwoPoint.Y - yOffsetAccomodateForAngle,
                        ColorMath.White, ShaderType.Normal,
                        (float)angle/* angle*/, 0f, false, false, 0f, 0f,
                        Mat.ApproxDistanceBetweenPointsFast(middlePoint, endingPoint),
                        howMuchOtherRaceLikesRace.GetData().RelationLineImage.SpriteHeight,
                        false, UVUseType.ExtendedTiled, DrawFrom.CenterScreen, DrawLayer.RaceRelations_LinesUnsorted );
                }
            } );
        } );

        ZenmevelPoint headerOffset = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );

        R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_RaceRelations"), headerOffset.X, headerOffset.Y,
                1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits,
                NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint closeButtonOffset = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );
        // The first callback handles the close button itself and highlights its image. The second
        // callback closes the window on a left press more than 512 units horizontally or 360
        // vertically from the screen center. For example, on a 1920-wide screen a press at x=300
        // is 660 units off center, so the window closes.
        Game.Instance.EnableStandardCloseButton(R, closeButtonOffset.X, closeButtonOffset.Y,
            input =>
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;

                if( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    Close();
                    return true;
                }
                // Both branches return true, so the close-button zone always consumes the event.
                return true;
            },
            input =>
            {
                if(input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    const int halfWidth = 512;
                    int xOffset = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                    if(xOffset > halfWidth)
                    {
                        Close();
                        return true;
                    }

                    const int halfHeight = 360;
					int yOffset = Math.Abs(Game.Instance.ActualHeight/2 - input.ScreenPoint.Y);
                    if(yOffset > halfHeight)
                    {
                        Close();
                        return true;
                    }
                }
                return true;
            } );

        // The default tooltip is shown only when no crest reported a hover.
        if (HoverRace == null && !HoveringOverSelf)
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RaceRelations_DefaultTooltip"),
                TooltipLinePriorityType.Normal, tooltipLocation.X, tooltipLocation.Y, TooltipAnchoringType.Up, 130);
        }


        // The hover state is cleared at the end of each render, so a highlight lasts only until a
        // mouse zone sets it again.
        HoverRace = null;
        HoveringOverSelf = false;
    }
    private ZenmevelPoint GetOffsetForPlayerCrest()
    {
        // Fixed player crest position at the center of the race layout, converted by the outer
        // 1920x1080 offset helper.
        return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 966,263 );
    }
    private ZenmevelPoint GetOffsetForRaceCrest( RaceType Race )
    {
        // Each known race has a fixed crest position in the same layout. Any other value, such as
        // RaceType.None, falls through to the zero point.
        switch ( Race )
        {
                case RaceType.Skylaxian:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 732, 344 );
                case RaceType.Andor:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 1180,344 );
                case RaceType.Boarine:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 612,498 );
                case RaceType.Peltian:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 1312,498 );
                case RaceType.Acutian:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 676,690 );
                case RaceType.Evuck:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 1244,690 );
                case RaceType.Thoraxian:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 860, 815 );
                case RaceType.Burlust:
                    return Game.Instance.GetOffsetBasedOn1920x1080Display_Outer( 1060, 815 );
        }
        return ZenmevelPoint.ZeroZeroPoint;
    }
    #endregion

}
