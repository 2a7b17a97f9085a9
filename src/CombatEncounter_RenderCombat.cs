 /*
  * Draws one frame of the combat encounter and builds its on-screen interface. It first finds the
  * ship, debris and shot nearest the mouse and stores them in Game.Instance's hover fields. It
  * then draws the background and the scrolling dust, switches to the zoom transform for the
  * debris, ships, shots and box selection, and switches back to the no-zoom transform for the
  * minimap, attack ranges, HUD, central popups and tooltips. The hover fields set at the start
  * feed the range and tooltip steps near the end, so hover detection has to run first. The minimap
  * click handlers change GameSettings.MinimapSize and MinimapMode and save them to disk, and the
  * next frame's minimap layout reads those settings back.
  */
 using System;

public partial class CombatEncounter
{
    #region Renders out the map and whatnot each frame
    /// <summary>
    /// Yep, renders out the current map
    /// </summary>
    public void RenderCombat(UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow) {
        // Each render starts by setting all four viewport-centre limits on the shared Game
        // instance to zero.
        Game.Instance.MaxViewportCenterX = 0;
        Game.Instance.MinViewportCenterX = 0;
        Game.Instance.MaxViewportCenterY = 0;
        Game.Instance.MinViewportCenterY = 0;

        // Grows the rectangle read from ViewportRectangle by 150 on every side. For example, a
        // 1920 by 1080 view becomes 2220 by 1380, starting 150 units further left and further up.
        ZenmevelRectangle Viewport = Game.Instance.ViewportRectangle;
        Viewport.X -= 150;
        Viewport.Width += 300;
        Viewport.Y -= 150;
        Viewport.Height += 300;

        // Whenever Zoom reads below Game.MaxZoom, the zoom field is set to Game.MaxZoom before
        // anything is drawn or hit-tested.
        if (Game.Instance.Zoom < Game.MaxZoom)
            Game.Instance.zoom = Game.MaxZoom;

        // Hover detection runs only when the mouse is not blocked. Each pass keeps a candidate
        // only if it lies within its own range and is strictly closer to the mouse than whatever
        // the matching hover field already holds, so the nearest object wins.
        if (!Game.Instance.GetIsMouseBlocked())
        {
            DoForShips((ship) =>
            {
                // Ships that are never rendered, or are completely hidden and disabled, cannot be
                // hovered, and this matches the filter used when ships are drawn.
                if (ship.Design.TypeData.NeverRenders)
                    return;
                if (ship.IsCompletelyHiddenAndDisabled)
                    return;

                // Zooming out widens the mouse pick radius. At Zoom 0.5, Offset becomes 1.0 + 0.5
                // = 1.5, so a CollisionRadiusMouse of 40 gives a Range of 60. At a zoom of 1 or
                // more the radius is used unchanged.
                float Offset = 1.0f;
                if (Game.Instance.Zoom < 1.0f)
                    Offset += (1.0f - Game.Instance.Zoom) * 1.0f;

                int Range = UnityEngine.Mathf.RoundToInt(ship.Design.TypeData.CollisionRadiusMouse * Offset);

                // Range is passed to the distance call as well as tested against its result, and
                // any result above Range rejects the ship.
                int ApproxDistance = Mat.ApproxDistanceBetweenPointsFast(
                    ship.WorldLocation,
                    ZenmevelMouseInput.Instance.WorldPoint.ToVector2(),
                    Range);
                if (ApproxDistance > Range)
                    return;

                // A tie with the ship already stored keeps the stored one, because only a strictly
                // smaller distance replaces it.
                if (Game.Instance.ShipBeingHoveredOver != null)
                    if (ApproxDistance >= Mat.ApproxDistanceBetweenPointsFast(Game.Instance.ShipBeingHoveredOver.WorldLocation, ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), Range))
                        return;

                Game.Instance.ShipBeingHoveredOver = ship;
            });
            // Debris and shots can be picked only while the simulation is paused or once the
            // current turn's action display has run down to zero or below. During playback only
            // ships respond to the mouse.
            if (World.Instance.IsSimulationPaused || TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f) {
                DoForDebris((debris) => {
                    // Debris uses its type's Radius as the pick range and GetDistanceTo rather
                    // than the fast approximate distance used for ships.
                    int Range = debris.TypeData.Radius;

                    int ApproxDistance = debris.WorldLocation.GetDistanceTo(ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), false);
                    if (ApproxDistance > Range)
                        return;

                    // Same nearest-wins rule as for ships: equal distances keep the debris already
                    // stored.
                    if (Game.Instance.DebrisBeingHoveredOver != null)
                        if (ApproxDistance >= Game.Instance.DebrisBeingHoveredOver.WorldLocation.GetDistanceTo(ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), false))
                            return;

                    Game.Instance.DebrisBeingHoveredOver = debris;
                });

                Shot shot;
                // Shots follow the same rule, with their type's CollisionRadius as the pick range.
                for (int index = 0; index < Shots.Count; index++) {
                    shot = Shots[index];
                    int Range = shot.TypeData.CollisionRadius;

                    int ApproxDistance = shot.WorldLocation.GetDistanceTo(ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), false);
                    if (ApproxDistance > Range)
                        continue;

                    if (Game.Instance.ShotBeingHoveredOver != null)
                        if (ApproxDistance >= Game.Instance.ShotBeingHoveredOver.WorldLocation.GetDistanceTo(ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), false))
                            continue;

                    Game.Instance.ShotBeingHoveredOver = shot;
                }
            }
        }

        //sprite + shield
        if (BackgroundImage != null)
        {
            // Brightness is a 0 to 1 setting scaled to a grey level. For example, 0.8 gives
            // RoundToInt(204) = 204, so the background is tinted with RGB(204, 204, 204).
            Game.BackgroundAlpha = 1f;
            int asInt = UnityEngine.Mathf.RoundToInt(255f*Game.Instance.GameSettings.CombatBackgroundBrightness);
            UnityEngine.Color diffuse = ColorMath.FromRGB(asInt, asInt, asInt);
            Game.Instance.DrawSingleWholeScreenBackgroundImage(R, BackgroundImage, diffuse, DrawLayer.Combat_BackgroundUnsorted);
        }

        if (PlayerShip != null) {
            //combat blowing dust
            if ( PlayerShip.LastActualDX == 0 && PlayerShip.LastActualDY == 0 ) {
                if ( blowingDust_Alpha > 0 ) {
                    // Alpha changes by 2 per second of GameDeltaTime, so a full fade in either
                    // direction takes half a second. It is clamped to the range 0 to 1.
                    blowingDust_Alpha -= Game.Instance.GameDeltaTime * 2f;
                    if ( blowingDust_Alpha < 0 )
                        blowingDust_Alpha = 0;
                }
            } else {
                if ( blowingDust_Alpha < 1 ) {
                    blowingDust_Alpha += Game.Instance.GameDeltaTime * 2f;
                    if ( blowingDust_Alpha > 1 )
                        blowingDust_Alpha = 1;
                }
                // The dust texture offsets only advance while the simulation runs, so a paused
                // game keeps the dust still even though its alpha can still fade.
                if ( !World.Instance.IsSimulationPaused ) {
                    // Damps the player's speed setting so the dust scrolls with it but less
                    // strongly. Below 1 the gap to 1 is quartered: 0.5 becomes 1 - 0.5/4 = 0.875.
                    // Above 1 the excess is divided by five: 3 becomes 1 + 2/5 = 1.4.
                    float Speed = World.Instance.SimulationSpeedSetByPlayer;
                    if ( Speed < 1f ) {
                        Speed = 1f-Speed;
                        Speed /= 4f;
                        Speed = 1f-Speed;
                    } else if ( Speed > 1f ) {
                        Speed -= 1f;
                        Speed /= 5f;
                        Speed += 1f;
                    }
                    // The slow layer scrolls opposite to the ship's last movement, scaled by the
                    // damped speed.
                    blowingDust_SlowUVX -= PlayerShip.LastActualDX * Speed;
                    blowingDust_SlowUVY -= PlayerShip.LastActualDY * Speed;
                    // Wraps each offset into the range 0 to 1024 (1024 excluded). For example, -10
                    // becomes 1014 and 1030 becomes 6. The loops handle movement of more than one
                    // wrap in a frame.
                    while ( blowingDust_SlowUVX < 0 )
                        blowingDust_SlowUVX += 1024;
                    while ( blowingDust_SlowUVY < 0 )
                        blowingDust_SlowUVY += 1024;
                    while ( blowingDust_SlowUVX >= 1024 )
                        blowingDust_SlowUVX -= 1024;
                    while ( blowingDust_SlowUVY >= 1024 )
                        blowingDust_SlowUVY -= 1024;

                    // The fast layer moves three times as far per frame as the slow one, giving
                    // two depths of parallax from the same movement.
                    blowingDust_FastUVX -= PlayerShip.LastActualDX * Speed * 3f;
                    blowingDust_FastUVY -= PlayerShip.LastActualDY * Speed * 3f;
                    while ( blowingDust_FastUVX < 0 )
                        blowingDust_FastUVX += 1024;
                    while ( blowingDust_FastUVY < 0 )
                        blowingDust_FastUVY += 1024;
                    while ( blowingDust_FastUVX >= 1024 )
                        blowingDust_FastUVX -= 1024;
                    while ( blowingDust_FastUVY >= 1024 )
                        blowingDust_FastUVY -= 1024;
                }
            }

            if ( blowingDust_Alpha > 0 ) {

                // Both dust layers cover the whole screen from the upper-left corner at the shared
                // alpha, with the scroll offsets applied as tiled UVs, on the space-grid layer.
                R.DrawImage(
                    Game.imgBlowingDustSlow,
                    0,
                    0,
                    ColorMath.FromAlphaAndColor( ColorMath.White, blowingDust_Alpha ),
                    ShaderType.Normal,
                    0,
                    0,
                    false,
                    false,
                    blowingDust_SlowUVX,
                    blowingDust_SlowUVY,
                    Game.Instance.ActualWidth,
                    Game.Instance.ActualHeight,
                    false,
                    UVUseType.ExtendedTiled,
                    DrawFrom.UpperLeftScreen,
                    DrawLayer.Combat_SpaceGridUnsorted );

                R.DrawImage(
                    Game.imgBlowingDustFast,
                    0,
                    0,
                    ColorMath.FromAlphaAndColor( ColorMath.White, blowingDust_Alpha ),
                    ShaderType.Normal,
                    0,
                    0,
                    false,
                    false,
                    blowingDust_FastUVX,
                    blowingDust_FastUVY,
                    Game.Instance.ActualWidth,
                    Game.Instance.ActualHeight,
                    false,
                    UVUseType.ExtendedTiled,
                    DrawFrom.UpperLeftScreen,
                    DrawLayer.Combat_SpaceGridUnsorted );
            }
        }

        // World-space objects below are drawn under the zoom transform. The GUI later switches to
        // the no-zoom transform.
        Game.Instance.ApplyZoomTransform();

        // World objects are submitted in this order: debris, then ships, then shots.
        DoForDebris((debris) => {
            debris.RenderDebris(R, HasOpenWindowOrMouseIsOverWindow);
        });

        DoForShips((ship) =>
        {
            // Uses the same visibility filter as the hover pass, so anything that can be hovered
            // is also drawn.
            if (ship.Design.TypeData.NeverRenders)
                return;
            if (ship.IsCompletelyHiddenAndDisabled)
                return;
                
            ship.RenderShip(R, HasOpenWindowOrMouseIsOverWindow );
        });

        PlayerShip.Helper_NonStaticRenderCombatTopCornerGUI( R, false, 0 );

        for (int k = 0; k < Shots.Count; k++)
        {
            Shot theShot = Shots[k];
            // Null entries in Shots are skipped here.
            if (theShot == null)
                continue;
            theShot.RenderShot( R, HasOpenWindowOrMouseIsOverWindow );
        }

        // A box selection is in progress whenever BoxSelectFirstPoint differs from ZeroZeroPoint.
        // A first point exactly at that point therefore draws no rectangle.
        if (Game.Instance.BoxSelectFirstPoint != ZenmevelPoint.ZeroZeroPoint)
        {
            // Render scaling is switched off for the selection box and restored afterwards, so
            // later draws keep the renderer's previous setting.
            bool oldRenderScale = R.UseRenderScale;
            R.UseRenderScale = false;

            // Both the anchor and the current mouse world point are converted with PointToCursor
            // before the enclosing rectangle is taken, so dragging in any direction gives a box
            // with positive size.
            ZenmevelRectangle rect = ZenmevelRectangle.GetSmallestRectangleEncapsulatingPoints( new ZenmevelPoint[] { Game.Instance.PointToCursor( Game.Instance.BoxSelectFirstPoint ), Game.Instance.PointToCursor( ZenmevelMouseInput.Instance.WorldPoint ) } );
            R.DrawUnityRect( ZenmevelRectangle.UnityRect_FromZenmevelRectangle( rect ), ZenmevelLineType.Basic, 1f, ColorMath.LightGreen, DrawIn.ScreenUnits, DrawLayer.Combat_OffscreenArrowsUnsorted );

            R.UseRenderScale = oldRenderScale;
        }

        // Tracks whether a ship, shot or debris tooltip was chosen this frame. Once it is set, the
        // withdraw, capture and default tooltips below are skipped.
        bool didSetTooltipHover = false;
        Game.Instance.ApplyNoZoomTransform();

        //actual GUI stuff
        if (!Game.Instance.GetIsMainGameInterfaceDisabled()) {
            #region Minimap
            GameImage minimapImage = null;
            GameImage minimapBorderImage = null;
            int minimapWidth = 0;
            int minimapHeight = 0;
            int minimapOffsetX = 0;
            int minimapOffsetY = 0;
            int minimapButtonOffsetX = 0;
            int minimapButtonOffsetY = 0;
            // Each minimap size sets its underlay and border images, the pixel size of the visible
            // map area, the underlay offset from the border, and the offset of the button column.
            switch ( Game.Instance.GameSettings.MinimapSize ) {
                case MinimapSize.Small:
                    minimapImage = Game.imgMinimap_Small;
                    minimapBorderImage = Game.imgMinimapBorder_Small;
                    minimapWidth = 164;
                    minimapHeight = 100;
                    minimapOffsetX = -15;
                    minimapOffsetY = 32;
                    minimapButtonOffsetX = -23;
                    minimapButtonOffsetY = 37;
                    break;
                case MinimapSize.Medium:
                    minimapImage = Game.imgMinimap_Middle;
                    minimapBorderImage = Game.imgMinimapBorder_Middle;
                    minimapWidth = 274;
                    minimapHeight = 166;
                    minimapOffsetX = -14;
                    minimapOffsetY = 27;
                    minimapButtonOffsetX = -24;
                    minimapButtonOffsetY = 31;
                    break;
                case MinimapSize.Large:
                    minimapImage = Game.imgMinimap_Large;
                    minimapBorderImage = Game.imgMinimapBorder_Large;
                    minimapWidth = 400;
                    minimapHeight = 242;
                    minimapOffsetX = -13;
                    minimapOffsetY = 24;
                    minimapButtonOffsetX = -21;
                    minimapButtonOffsetY = 30;
                    break;
            }
            // The mode button shows the icon for the current colouring mode.
            GameImage minimapModeImage = null;
            switch ( Game.Instance.GameSettings.MinimapMode ) {
                case MinimapMode.Normal:
                    minimapModeImage = Game.imgMinimapViewBySideColor;
                    break;
                case MinimapMode.ColorByTeams:
                    minimapModeImage = Game.imgMinimapViewByRaceColor;
                    break;
            }

            // The border is right-aligned using the underlay sprite's width. When the messages
            // window will be drawn, the minimap sits 10 pixels below that window's bottom edge;
            // otherwise it sits at the top of the screen.
            int minimapBorderX = Game.Instance.ActualWidth - minimapImage.SpriteWidth;
            int minimapBorderY = MessagesWindow.Instance.ShouldBeDrawnNextGUIFrame ? UnityEngine.Mathf.RoundToInt( MessagesWindow.Instance.Bounds.yMax + 10f ) : 0;
            int minimapUnderlayX = minimapBorderX + minimapOffsetX;
            // The visible map area is right-aligned by minimapWidth rather than by the sprite
            // width, so the blips and view box line up with the drawn map.
            int minimapVisualX = Game.Instance.ActualWidth - minimapWidth + minimapOffsetX;
            int minimapUnderlayY = minimapBorderY + minimapOffsetY;
            int minimapVisualY = minimapUnderlayY;
            R.DrawImage( minimapImage, minimapUnderlayX, minimapUnderlayY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MinimapUnderlayUnsorted );
            R.DrawImage( minimapBorderImage, minimapBorderX, minimapBorderY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MinimapOverlayUnsorted );

            // The visible map rectangle is saved in BoundOfLastMinimapDraw and registered as a
            // mouse-blocking zone for this frame only, so clicks over the minimap do not reach the
            // world below.
            Game.Instance.BoundOfLastMinimapDraw.X = minimapVisualX;
            Game.Instance.BoundOfLastMinimapDraw.Y = minimapVisualY;
            Game.Instance.BoundOfLastMinimapDraw.Width = minimapWidth;
            Game.Instance.BoundOfLastMinimapDraw.Height = minimapHeight;
            Game.Instance.AddMouseBlockingZone_ThisFrameOnly( Game.Instance.BoundOfLastMinimapDraw );

            // The three buttons are stacked in a column to the left of the map area. All three use
            // the enlarge sprite's width for their X position, and each next button is placed
            // below the previous one by that button's sprite height.
            int minimapButtonX = Game.Instance.ActualWidth - minimapWidth - Game.imgMinimapEnlarge.SpriteWidth + minimapButtonOffsetX;
            int minimapButtonY = minimapBorderY + minimapButtonOffsetY;
            Game.Instance.AddMouseZone_ThisFrameOnly( minimapButtonX, minimapButtonY, Game.imgMinimapEnlarge, DrawLayer.Combat_MinimapOverlayUnsorted,
                (input) => OnMinimapEnlargeClicked( input ) );
            minimapButtonY += Game.imgMinimapEnlarge.SpriteHeight;
            Game.Instance.AddMouseZone_ThisFrameOnly( minimapButtonX, minimapButtonY, Game.imgMinimapShrink, DrawLayer.Combat_MinimapOverlayUnsorted,
                (input) => OnMinimapShrinkClicked( input ) );
            minimapButtonY += Game.imgMinimapShrink.SpriteHeight;
            Game.Instance.AddMouseZone_ThisFrameOnly( minimapButtonX, minimapButtonY, minimapModeImage, DrawLayer.Combat_MinimapOverlayUnsorted,
                (input) => OnMinimapModeClicked( input ) );

            int minimapScreenHalfWidth = minimapWidth / 2;
            int minimapScreenHalfHeight = minimapHeight / 2;

            // The area the minimap covers always includes the current viewport, and then grows to
            // include every shown ship.
            ZenmevelRectangle boundsOfAllBlips = new ZenmevelRectangle();
            boundsOfAllBlips.X = Game.Instance.ViewportCenterX - Game.Instance.ViewportWidth / 2;
            boundsOfAllBlips.Y = Game.Instance.ViewportCenterY - Game.Instance.ViewportHeight / 2;
            boundsOfAllBlips.Width = Game.Instance.ViewportWidth;
            boundsOfAllBlips.Height = Game.Instance.ViewportHeight;
            DoForFlocks( (flock) => {
                ExpandMinimapBoundsToIncludeFlock( flock, ref boundsOfAllBlips );
            } );

            // The extents are measured outward from the viewport centre and the larger side is
            // kept on each axis, so the view centre stays at the minimap's centre. For example,
            // with ships 300 left and 900 right of centre, halfWorldWidth is 900.
            float extentLeft = Game.Instance.ViewportCenterX - boundsOfAllBlips.Left;
            float extentRight = boundsOfAllBlips.Right - Game.Instance.ViewportCenterX;
            float extentTop = Game.Instance.ViewportCenterY - boundsOfAllBlips.Top;
            float extentBottom = boundsOfAllBlips.Bottom - Game.Instance.ViewportCenterY;
            float halfWorldWidth = extentLeft > extentRight ? extentLeft : extentRight;
            float halfWorldHeight = extentTop > extentBottom ? extentTop : extentBottom;
            // Keeps the covered area at least 3:2 wide to high. With halfWorldWidth 1000 and
            // halfWorldHeight 400, the height is raised to 666.67, while the width stays 1000
            // because 1.5 × 400 = 600 is smaller.
            float minHalfHeightFromWidth = halfWorldWidth * 0.6666667f;
            float minHalfWidthFromHeight = halfWorldHeight * 1.5f;
            if ( halfWorldWidth < minHalfWidthFromHeight )
                halfWorldWidth = minHalfWidthFromHeight;
            if ( halfWorldHeight < minHalfHeightFromWidth )
                halfWorldHeight = minHalfHeightFromWidth;
            // Rounds the half sizes to whole world sizes and halves them again. Continuing the
            // example, 2000 by 1333 gives halves of 1000 and 666.
            int minimapWorldWidth = UnityEngine.Mathf.RoundToInt( halfWorldWidth * 2f );
            int minimapWorldHeight = UnityEngine.Mathf.RoundToInt( halfWorldHeight * 2f );
            int minimapWorldHalfWidth = minimapWorldWidth / 2;
            int minimapWorldHalfHeight = minimapWorldHeight / 2;

            // The view box is the viewport's share of the covered world, drawn centred on the
            // minimap. A 1600-wide viewport over a 2000-wide world gives a ratio of 0.8, and on
            // the 164-wide small map RoundToInt(82 × 0.8) = 66, so the box is 132 pixels wide.
            float viewportRatioX = (float)Game.Instance.ViewportWidth / (float)minimapWorldWidth;
            int viewBoxHalfWidth = UnityEngine.Mathf.RoundToInt( minimapScreenHalfWidth * viewportRatioX );
            float viewportRatioY = (float)Game.Instance.ViewportHeight / (float)minimapWorldHeight;
            int viewBoxHalfHeight = UnityEngine.Mathf.RoundToInt( minimapScreenHalfHeight * viewportRatioY );
            UnityEngine.Rect viewBox = ZenmevelRectangle.UnityRect_Empty;
            viewBox.x = (float)( minimapVisualX + minimapScreenHalfWidth - viewBoxHalfWidth );
            viewBox.y = (float)( minimapVisualY + minimapScreenHalfHeight - viewBoxHalfHeight );
            viewBox.width = (float)( viewBoxHalfWidth * 2 );
            viewBox.height = (float)( viewBoxHalfHeight * 2 );
            R.DrawUnityRect( viewBox, ZenmevelLineType.Basic, 0.5f, ColorMath.MinimapBox, DrawIn.ScreenUnits, DrawLayer.Combat_MinimapUnderlayUnsorted );

            // A second pass over the flocks draws the blips, using the world half-sizes fixed by
            // the first pass.
            DoForFlocks( (flock) => {
                RenderFlockOnMinimap( R, flock, minimapVisualX, minimapVisualY, minimapScreenHalfWidth, minimapScreenHalfHeight, minimapWorldHalfWidth, minimapWorldHalfHeight );
            } );
            #endregion

            Game.Instance.RenderCombatObjectivesHeaderBar( R );

            #region Attack ranges
            // Hovering any ship other than the player's shows its range. The player's own range
            // only shows while the ShowRanges bind is active.
            if ( Game.Instance.ShipBeingHoveredOver != null && Game.Instance.ShipBeingHoveredOver != PlayerShip )
                Game.Instance.ShipBeingHoveredOver.RenderAttackRange( R );
            // The ShowRanges bind counts as active whenever its ActiveKeyBinds entry is anything
            // other than InputSource.None.
            if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowRanges_UKB1] != InputSource.None ) {
                // The player's own ship shows its range here when it is the hovered ship. The
                // per-ship helper below skips the hovered ship, so no range is drawn twice.
                if ( Game.Instance.ShipBeingHoveredOver != null && Game.Instance.ShipBeingHoveredOver == PlayerShip )
                    Game.Instance.ShipBeingHoveredOver.RenderAttackRange( R );
                DoForShips( (ship) => {
                    RenderShipAttackRangeForKeyBind( R, ship );
                } );
            }

            if ( Game.Instance.SystemBeingHoveredOver != null ) {
                // Hovering a ship system always draws its range. Target preview beams are added
                // only for the player's non-direct-fire weapons with a positive
                // RangeToLiveMultiplier, and only once the turn's action display has finished.
                Game.Instance.SystemBeingHoveredOver.RenderAttackRange( R, null, true );
                if ( PlayerShip != null
                    && Game.Instance.SystemBeingHoveredOver.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon
                    && Game.Instance.SystemBeingHoveredOver.TypeData.Category == ShipSystemCategory.Weapon
                    && Game.Instance.SystemBeingHoveredOver.TypeData.RangeToLiveMultiplier > 0f
                    && TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f ) {
                    // The target list is rebuilt only when the hovered system type or the turn
                    // number differs from the cached ones. It is keyed by type, so a different
                    // system of the same type reuses the cached targets within a turn.
                    if ( NonSimLastHighlightedSystem != Game.Instance.SystemBeingHoveredOver.TypeData.Type || NonSimLastHighlightedSystemTurn != CurrentTurn ) {
                        NonSimLastHighlightedSystemTargets.Clear();
                        // The list is cleared and then filled by ActuallyFireSalvo. Its contents
                        // after the call are the targets drawn below.
                        Game.Instance.SystemBeingHoveredOver.ActuallyFireSalvo( true, NonSimLastHighlightedSystemTargets );
                        NonSimLastHighlightedSystem = Game.Instance.SystemBeingHoveredOver.TypeData.Type;
                        NonSimLastHighlightedSystemTurn = CurrentTurn;
                    }
                    // One laser-styled beam is drawn from the player ship to each cached target on
                    // the attack-ranges layer.
                    for ( int t = 0; t < NonSimLastHighlightedSystemTargets.Count; t++ ) {
                        Ship target = NonSimLastHighlightedSystemTargets[t];
                        Shot.DrawBeam( R, PlayerShip.WorldLocation, target.WorldLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.White, ShotType.Laser, 1f, ShotType.Laser.GetData().AnimatorToCopy_Friend.Image, DrawLayer.Combat_AttackRangesUnsorted );
                    }
                }
            }

            // Debug ranges draw the collision ranges of every rendered ship and of every shot in
            // Shots.
            if ( Game.Instance.DebugRanges ) {
                DoForShips( (ship) => {
                    DebugRenderShipRanges( R, ship );
                } );
                for ( int d = 0; d < Shots.Count; d++ )
                    Shots[d].DebugRenderCollisionRanges( R );
            }
            #endregion

            Game.Instance.RenderCombatHUD( R );

            // Once a central popup has been drawn, this flag stops the lower-priority popups from
            // drawing on the same frame.
            bool highlightedAsPowered = false;
            // Combat counts as over whenever GetCombatConclusion returns anything other than
            // NotConcluded.
            bool shouldShowEndCombat = GetCombatConclusion() != ContractConclusionType.NotConcluded;
            if (shouldShowEndCombat) {
                // wasCombatOverLastFrame latches on the first frame combat is over, so the ironman
                // automatic end-combat request is queued only once.
                if (!wasCombatOverLastFrame) {
                    wasCombatOverLastFrame = true;
                    if (World.Instance.IsIronman)
                    {
                        QueuedAbilityUse data = QueuedAbilityUse.Create(AbilityType.EndCombat);
                        // RelatedBool is true when the combat ends on turn 1 or earlier. The
                        // manual button below sets it the same way.
                        data.RelatedBool = (CurrentTurn <= 1);
                        Game.Instance.QueueAbilityUse(data);
                    }
                }
                highlightedAsPowered = true;

                #region End combat

                // The end-combat button sits at X 650 and Y = ActualHeight - 225. For example, a
                // height of 1080 gives Y 855.
                int buttonPlusItemHeightX = 650;
                int buttonPlusItemWidthY = Game.Instance.ActualHeight + 120 - 320 + -25;
                GameImage button = Game.imgEndCombat;

                Game.Instance.Helper_AddNonSystemButton( R, buttonPlusItemHeightX, buttonPlusItemWidthY,
                    48, 36, 175, 60, button, Game.Instance.FadeInAndOutDiffuse.CurrentColor,
                    (input) =>
                    {
                        // Only the first unhandled left mouse-down queues the end-combat request.
                        // Every event reports true.
                        if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                            return true;

                        QueuedAbilityUse data = QueuedAbilityUse.Create(AbilityType.EndCombat);
                        data.RelatedBool = (CurrentTurn <= 1);
                        Game.Instance.QueueAbilityUse(data);
                        return true;
                    }, DrawLayer.Combat_ShipSystemButtonsUnsorted );

                // The caption's localisation key is built from the conclusion's name, e.g.
                // "Popup_End_" followed by that value. It is centred under the button and pulses
                // with the same fade colour.
                R.DrawSpriteTextAutosized(
                        Language.Current.GetValue("Popup_End_" + GetCombatConclusion()),
                        buttonPlusItemHeightX + 207 - 66,
                        buttonPlusItemWidthY + 76 + 20,
                        10000,
                        0,
                        0,
                        AnchorLocation.Center,
                        Game.Instance.FadeInAndOutDiffuse.CurrentColor,
                        BitmapFontType.UnispaceGlow,
                        13,
                        DrawIn.ScreenUnits,
                        NonWindowFadeDisplayType.Length,
                        false,
                        null,
                        SpriteText.Alignment_Type.Center,
                        DrawLayer.Combat_CentralPopups );

                #endregion
            }
            else {
                // In this branch highlightedAsPowered is still false, so these checks run on every
                // frame while combat is not concluded.
                if (!highlightedAsPowered)
                {
                    CombatDifficultyTypeData diff = World.Instance.DifficultyCombat;
                    // Misery difficulty forces power management and special abilities on at once.
                    // Other difficulties force only power management, from turn 12 onward.
                    switch (diff.Difficulty)
                    {
                        case CombatDifficultyType.Misery:
                            GameMechanicType.FlagshipPowerManagement.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
                            GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
                            break;
                        default:
                            if (CurrentTurn >= 12)
                                GameMechanicType.FlagshipPowerManagement.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
                            break;
                    }
                    // Each scenario type shows its one-time explanation through
                    // ShowIfNoHasAlreadyBeenShown, so calling it every frame has an effect only
                    // the first time.
                    switch (Scenario.GetData().Type)
                    {
                        case ScenarioType.FirstEncounter:
                            // In the first encounter, the welcome explanation shows before the
                            // player has set movement for the next turn, and the attack-mode one
                            // shows after. The objectives explanation is added from turn 6.
                            if (NextTurn_HasSetMovement)
                                ExplanationType.CombatFirstTimeAttackMode.GetData().ShowIfNoHasAlreadyBeenShown();
                            else
                                ExplanationType.WelcomeToCombat.GetData().ShowIfNoHasAlreadyBeenShown();

                            if (CurrentTurn >= 6)
                                ExplanationType.CombatFirstCombatObjectives.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        case ScenarioType.DeliverSpacefaringTech:
                        case ScenarioType.Quest_DeliverTechnicalDocuments:
                            ExplanationType.FirstTimeToDeliverTechnicalDocuments.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        case ScenarioType.ExposedConflict:
                        case ScenarioType.ConflictInterventionEmptySpace:
                        case ScenarioType.ConflictInterventionHighOrbit:
                        case ScenarioType.ConflictInterventionMiddleOrbit:
                        case ScenarioType.ConflictInterventionLowOrbit:
                        case ScenarioType.ConflictInterventionNearCivilianOutpost:
                        case ScenarioType.ConflictInterventionNearMilitaryOutpost:
                        case ScenarioType.PirateDefenseHighOrbit:
                        case ScenarioType.PirateDefenseMiddleOrbit:
                        case ScenarioType.PirateDefenseLowOrbit:
                        case ScenarioType.PirateDefenseNearCivilianOutpost:
                        case ScenarioType.AttackPlanetaryDefensiveArmadas:
                        case ScenarioType.AttackMilitaryOutpostDefensiveArmadas:
                        case ScenarioType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                            // General battle scenarios explain fighting many foes only when ten or
                            // more hostile flocks are counted.
                            if (PlayerShip.Side.CountFlocksThatAreHostileToMe(true) >= 10)
                                ExplanationType.FirstTimeInBigGeneralBattleAgainstManyFoes.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        case ScenarioType.AttackLocalSmugglers:
                            ExplanationType.FirstTimeInAttackLocalSmugglers.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        case ScenarioType.AttackLocalSpyProbes:
                            ExplanationType.FirstTimeInAttackLocalSpyProbes.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        case ScenarioType.RaidHydralTechnologyLab:
                        case ScenarioType.CaptureTechnology:
                        case ScenarioType.Quest_ScientistDefection:
                            ExplanationType.FirstTimeInACaptureStyleMission.GetData().ShowIfNoHasAlreadyBeenShown();
                            break;
                        default:
                            break;
                    }
                    if (Scenario.GetData().DisablesSpecialAbilities && GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled())
                        ExplanationType.FirstTimeToDisabledAbilitiesMission.GetData().ShowIfNoHasAlreadyBeenShown();
                    // The multiple-sides explanation needs at least one hostile flock and at least
                    // one non-hostile flock.
                    if (PlayerShip.Side.CountFlocksThatAreHostileToMe(true) >= 1 && PlayerShip.Side.CountFlocksThatAreNotHostileToMe(true) >= 1)
                        ExplanationType.FirstTimeWithMultipleSidesWithFlagships.GetData().ShowIfNoHasAlreadyBeenShown();
                }

                bool renderedSomething = false;

                // While the turn's action display has finished, a popup shows the order the player
                // still has to give: movement first, and then the chosen attack mode.
                if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0 ) {
                    int normalX = 590;
                    // Popups are placed at X 590 and Y = ActualHeight - 210. For example, a height
                    // of 1080 gives Y 870.
                    int normalY = Game.Instance.ActualHeight + 120 - 305 + -25;
                    IGameImage bottomImage = null;
                    string impliedText = "";
                    if (!World.Instance.CurrentCombat.NextTurn_HasSetMovement) {
                        bottomImage = Game.imgOrders_SetMovementPopup;
                        // The prompt text puts the player's current key binding into the localised
                        // format string, so the text follows rebinding.
                        impliedText = string.Format( Language.Current.GetValue( "Popup_Movement" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.SkipMovementOrAttack_Combat ) );
                    }
                    else {
                        switch (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode) {
                            case PlayerAttackMode.Autofire:
                                bottomImage = Game.imgOrders_AutofirePopup;
                                impliedText = string.Format( Language.Current.GetValue( "Popup_Autofire" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.PlayerAttackMode_Autofire_Combat_UKB1 ) );
                                break;
                            case PlayerAttackMode.HoldFire:
                                bottomImage = Game.imgOrders_HoldFirePopup;
                                impliedText = string.Format( Language.Current.GetValue( "Popup_HoldFire" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.SkipMovementOrAttack_Combat ) );
                                break;
                            case PlayerAttackMode.SelectedTargets:
                                bottomImage = Game.imgOrders_TargetShipsPopup;
                                impliedText = string.Format( Language.Current.GetValue( "Popup_SelectedTargets" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.SelecteTargets_SelectMoreThanOne_Combat ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1 ) );
                                break;
                            case PlayerAttackMode.TargetPoint:
                                bottomImage = Game.imgOrders_AttackPointPopup;
                                impliedText = Language.Current.GetValue( "Popup_TargetPoint" );
                                break;
                        }
                    }
                    // The image and the text are each drawn only when they were set. Unlisted
                    // attack modes leave both empty and draw nothing.
                    if ( bottomImage != null )
                        R.DrawImage( bottomImage, normalX, normalY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_CentralPopups );
                    if (impliedText != "")
                        R.DrawSpriteTextAutosized(
                            impliedText,
                            normalX + 207,
                            normalY + 81,
                            10000,
                            0,
                            0,
                            AnchorLocation.Center,
                            ColorMath.White,
                            BitmapFontType.UnispaceGlow,
                            12,
                            DrawIn.ScreenUnits,
                            NonWindowFadeDisplayType.Length,
                            false,
                            null,
                            SpriteText.Alignment_Type.Center,
                            DrawLayer.Combat_CentralPopups );
                }
                else {
                    // While the action display is still running, the pause popup takes the popup
                    // slot if the simulation is paused.
                    renderedSomething = true;
                    if ( !highlightedAsPowered && World.Instance.IsSimulationPaused ) {
                        highlightedAsPowered = true;
                        int normalX = 590;
                        int normalY = Game.Instance.ActualHeight + 120 - 305 + -25;
                        R.DrawImage(Game.imgPausePopup, normalX, normalY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_CentralPopups);
                    }
                }
                // The withdrawing popup shows only if no earlier popup claimed the slot this
                // frame.
                if ( !highlightedAsPowered && IsPlayerWithdrawing ) {
                    int normalX = 590;
                    // When the orders popup was drawn, renderedSomething is false and the
                    // withdrawing popup moves 60 pixels higher, so it stacks above the orders
                    // popup instead of covering it.
                    int normalY = Game.Instance.ActualHeight + 120 - 305 + -25 - (renderedSomething ? 0 : 60);
                    highlightedAsPowered = true;
                    R.DrawImage(Game.imgWithdrawingPopup, normalX, normalY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_CentralPopups);
                    R.DrawSpriteTextAutosized(string.Format(Language.Current.GetValue("Popup_Withdraw"), TurnsLeftUntilWithdrawSuccessful), normalX + 207, normalY + 76, 10000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.UnispaceGlow, 12, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, false, null, SpriteText.Alignment_Type.Center, DrawLayer.Combat_CentralPopups);
                }
            }

            // Capture beams are drawn while a redocking countdown is active and combat is not
            // concluded.
            if (PlayerShip != null && PlayerShip.CurrentRedockingCountdownThreshold > 0 && GetCombatConclusion() == ContractConclusionType.NotConcluded ) {
                // Beam intensity grows with progress. With 3 of 6 units spent, amt = 0.1 + 0.5 × 3
                // = 1.6, and it reaches 3.1 at completion.
                float amt = 0.1f + (PlayerShip.TimeSpentRedocking / PlayerShip.CurrentRedockingCountdownThreshold) * 3f;
                // A target centre of exactly (0, 0) counts as having no target, and no beams are
                // drawn.
                if ( PlayerShip.CurrentRedockingTargetCenter.x != 0f || PlayerShip.CurrentRedockingTargetCenter.y != 0f ) {
                    ShotTypeData data = ShotType.CaptureBeam.GetData();
                    // The shared capture-beam animator is advanced once per frame here, by
                    // GameDeltaTime, before its current image is used for all nine beams.
                    data.AnimatorToCopy_Friend.UpdateNonSim( Game.Instance.GameDeltaTime );
                    // Nine beams run from the player ship to the target: one without an offset,
                    // four offset by 32 along the axes, and four offset by 16 diagonally.
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( -32, 0 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( 32, 0 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( 0, -32 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( 0, 32 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( -16, 16 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( 16, -16 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( -16, -16 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                    Shot.DrawBeam( R, PlayerShip.WorldLocation, PlayerShip.CurrentRedockingTargetCenter, ZenmevelPoint.Create( 16, 16 ), ZenmevelPoint.ZeroZeroPoint, ColorMath.White, data.Type, amt, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_ShotsUnsorted );
                }
            }
            // Three invisible buttons whose handlers do nothing and return true cover fixed screen
            // areas: the top-left 102 by 182, the bottom-left 179 by 321, and a 980 by 141 strip
            // along the bottom edge.
            Game.Instance.Helper_AddInvisibleButton(R, 0, 0, 102, 182, (input) => { return true; });
            Game.Instance.Helper_AddInvisibleButton(R, 0, Game.Instance.ActualHeight - 321, 179, 321, (input) => { return true; });
            Game.Instance.Helper_AddInvisibleButton(R, 0, Game.Instance.ActualHeight - 141, 980, 141, (input) => { return true; });

            // Hover tooltips are chosen only when the mouse is not inside a GUI window, with
            // priority ship, then shot, then debris. The first hovered one found sets the mode and
            // the rest are skipped.
            if ( !ZenmevelMouseInput.Instance.InsideGUIWindow ) {
                if ( Game.Instance.ShipBeingHoveredOver != null && !didSetTooltipHover ) {
                    didSetTooltipHover = true;
                    SetTooltipMode( TooltipMode.Ship );

                    Tooltip_Ship = Game.Instance.ShipBeingHoveredOver;
                }
                if ( Game.Instance.ShotBeingHoveredOver != null && !didSetTooltipHover ) {
                    didSetTooltipHover = true;
                    SetTooltipMode( TooltipMode.Shot );

                    Tooltip_Shot = Game.Instance.ShotBeingHoveredOver;
                }
                if ( Game.Instance.DebrisBeingHoveredOver != null && !didSetTooltipHover ) {
                    didSetTooltipHover = true;
                    SetTooltipMode( TooltipMode.Debris );

                    Tooltip_Debris = Game.Instance.DebrisBeingHoveredOver;
                }
            } 
            // The withdrawing tooltip fills in only when no hover tooltip was set, no other
            // tooltip text exists yet, and combat is not over.
            if ( !didSetTooltipHover && IsPlayerWithdrawing && Game.Instance.GUIStringToDrawForTooltip == "" && !shouldShowEndCombat ) {
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue( "CurrentlyWithdrawingHeader" );
                Game.Instance.GUIStringToDrawForTooltip = string.Format( Language.Current.GetValue( "CurrentlyWithdrawingTooltip" ), TurnsLeftUntilWithdrawSuccessful.ToString() );
            }
            if ( !didSetTooltipHover && PlayerShip != null && PlayerShip.CurrentRedockingCountdownThreshold > 0 && Game.Instance.GUIStringToDrawForTooltip == "" && !shouldShowEndCombat ) {
                float secondsLeft = ( PlayerShip.CurrentRedockingCountdownThreshold - PlayerShip.TimeSpentRedocking );
                if ( secondsLeft > 0f ) {
                    Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue( "CurrentlyCapturingHeader" );
                    // The remaining capture time is shown in steps of 2.5 and rounded up. For
                    // example, 6 left gives CeilToInt(2.4) = 3.
                    Game.Instance.GUIStringToDrawForTooltip = string.Format( Language.Current.GetValue( "CurrentlyCapturingTooltip" ), (UnityEngine.Mathf.CeilToInt( secondsLeft / 2.5f)).ToString() );
                }
            }

            // The fallback tooltip describes the chosen attack mode when the orders popup applies,
            // and otherwise shows the scenario's name and description. Any text already set by
            // withdraw or capture keeps this block from running.
            if ( !didSetTooltipHover && Game.Instance.GUIStringToDrawForTooltip == "" && !shouldShowEndCombat ) {
                didSetTooltipHover = true;
                if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0
                    && World.Instance.CurrentCombat.NextTurn_HasSetMovement) {
                    ShowTooltipForAttackMode(World.Instance.CurrentCombat.NextTurn_PlayerAttackMode);
                }
                else {
                    Game.Instance.GUIStringHeaderToDrawForTooltip = Scenario.GetData().Name;
                    Game.Instance.GUIStringToDrawForTooltip = Scenario.GetData().Description;
                }
            }
            // Any non-empty tooltip text switches to HUD tooltip mode, including text written by
            // the withdraw, capture or fallback steps above.
            if ( Game.Instance.GUIStringToDrawForTooltip != "" )
                SetTooltipMode( TooltipMode.HUDTooltip );
            // Textbox rendering runs last, and only while the main game interface is enabled.
            RenderTextboxStuff( R, HasOpenWindowOrMouseIsOverWindow );
        }
    }
    #endregion

    #region Minimap and range helpers
    /// <summary>
    /// Steps the minimap one size up (Small, Medium, Large) and saves the setting, like the
    /// ToggleMinimapSize key but without wrapping around.
    /// </summary>
    private bool OnMinimapEnlargeClicked( ZenmevelMouseInput input ) {
        // Only the first unhandled left mouse-down changes anything. Every event reports true.
        if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return true;
        // Large has no case here, so clicking at Large leaves the size unchanged, although the
        // setting is still saved.
        switch ( Game.Instance.GameSettings.MinimapSize ) {
            case MinimapSize.Small:
                Game.Instance.GameSettings.MinimapSize = MinimapSize.Medium;
                break;
            case MinimapSize.Medium:
                Game.Instance.GameSettings.MinimapSize = MinimapSize.Large;
                break;
        }
        // The new size is saved straight away, and the next frame's minimap layout reads it.
        Game.Instance.GameSettings.SaveToDisk();
        return true;
    }
    /// <summary>
    /// Steps the minimap one size down (Large, Medium, Small) and saves the setting.
    /// </summary>
    private bool OnMinimapShrinkClicked( ZenmevelMouseInput input ) {
        if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return true;
        // Small has no case, so shrinking at Small leaves the size as it is, and the setting is
        // still saved.
        switch ( Game.Instance.GameSettings.MinimapSize ) {
            case MinimapSize.Large:
                Game.Instance.GameSettings.MinimapSize = MinimapSize.Medium;
                break;
            case MinimapSize.Medium:
                Game.Instance.GameSettings.MinimapSize = MinimapSize.Small;
                break;
        }
        Game.Instance.GameSettings.SaveToDisk();
        return true;
    }
    /// <summary>
    /// Switches the blip colouring between side colours and race colours and saves the setting.
    /// </summary>
    private bool OnMinimapModeClicked( ZenmevelMouseInput input ) {
        if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return true;
        // Normal and ColorByTeams swap with each other. Any other mode value is left unchanged,
        // and the setting is saved either way.
        switch ( Game.Instance.GameSettings.MinimapMode ) {
            case MinimapMode.Normal:
                Game.Instance.GameSettings.MinimapMode = MinimapMode.ColorByTeams;
                break;
            case MinimapMode.ColorByTeams:
                Game.Instance.GameSettings.MinimapMode = MinimapMode.Normal;
                break;
        }
        Game.Instance.GameSettings.SaveToDisk();
        return true;
    }
    /// <summary>
    /// Only ships that are drawn in the world get a blip, so hidden markers and spawners neither
    /// show nor stretch the minimap.
    /// </summary>
    private static bool GetShouldShowOnMinimap( Ship ship ) {
        // Null and destroyed ships are excluded as well as unrendered ones. After that, the ship's
        // own ShowsOnMinimap flag decides.
        if ( ship == null ) return false;
        if ( ship.Design.TypeData.NeverRenders || ship.IsCompletelyHiddenAndDisabled ) return false;
        if ( ship.GetHasBeenDestroyed() ) return false;
        return ship.ShowsOnMinimap;
    }
    /// <summary>
    /// Grows Bounds so that it covers every shown ship of the flock.
    /// </summary>
    private void ExpandMinimapBoundsToIncludeFlock( Flock flock, ref ZenmevelRectangle Bounds ) {
        for ( int i = 0; i < flock.Ships.Count; i++ ) {
            Ship ship = flock.Ships[i];
            if ( !GetShouldShowOnMinimap( ship ) )
                continue;
            // Each shown ship counts as a 1 by 1 rectangle at its rounded world position. The
            // union result is assigned back, so Bounds only grows across calls.
            int x = UnityEngine.Mathf.RoundToInt( ship.WorldLocation.x );
            int y = UnityEngine.Mathf.RoundToInt( ship.WorldLocation.y );
            Bounds = Bounds.GetUnionWith( ZenmevelRectangle.Create( x, y, 1, 1 ) );
        }
    }
    /// <summary>
    /// Draws one blip per shown ship of the flock. The world is mapped around the viewport centre,
    /// WorldHalfWidth by WorldHalfHeight onto ScreenHalfWidth by ScreenHalfHeight. Flagships and
    /// outposts or civilian goodies get their own larger blips on their own layers.
    /// </summary>
    private void RenderFlockOnMinimap( UnityRenderer R, Flock flock, int MinimapX, int MinimapY, int ScreenHalfWidth, int ScreenHalfHeight, int WorldHalfWidth, int WorldHalfHeight ) {
        // The world half-sizes are divisors below, so zero or negative halves draw nothing.
        if ( WorldHalfWidth <= 0 || WorldHalfHeight <= 0 )
            return;
        Ship leadShip = flock.GetLeadShip();
        // Colour comes from the lead ship's side, so the whole flock shares one colour. Flocks
        // without a lead ship or a side are not drawn.
        if ( leadShip == null || leadShip.Side == null )
            return;
        UnityEngine.Color color;
        // In team mode, non-player sides use their race colour, or white when no race data is
        // found. Otherwise player and friendly sides are green, hostile sides red, and all others
        // yellow.
        if ( Game.Instance.GameSettings.MinimapMode == MinimapMode.ColorByTeams && leadShip.Side.SideType != CombatSideType.Player ) {
            RaceTypeData raceData = leadShip.Side.Race.GetData();
            color = raceData != null ? raceData.Color : ColorMath.White;
        }
        else if ( leadShip.Side.SideType == CombatSideType.Player || leadShip.Side.GetIsFriendlyTowardsPlayer() )
            color = ColorMath.LightGreen;
        else if ( leadShip.Side.GetIsHostileTowardsPlayer() )
            color = ColorMath.LightRed;
        else
            color = ColorMath.LightYellow;
        for ( int i = 0; i < flock.Ships.Count; i++ ) {
            Ship ship = flock.Ships[i];
            if ( !GetShouldShowOnMinimap( ship ) )
                continue;
            GameImage blip;
            DrawLayer layer;
            if ( ship.Design.TypeData.IsFlagshipType ) {
                blip = Game.Instance.imgFlagshipFlockBlip;
                layer = DrawLayer.Combat_MinimapBlipsFlagshipUnsorted;
            }
            else if ( ship.Design.TypeData.IsOutpostCategory || ship.Design.TypeData.IsCivilianGoodie ) {
                blip = Game.Instance.imgOutpostOrCivilianGoodieBlip;
                layer = DrawLayer.Combat_MinimapBlipsKeyStuffUnsorted;
            }
            else {
                blip = Game.Instance.imgNormalFlockBlip;
                layer = DrawLayer.Combat_MinimapBlipsSmallUnsorted;
            }
            // Positions are scaled into the range -1 to 1 around the viewport centre, and ships
            // outside that square are skipped. A ship 500 right of centre with WorldHalfWidth 1000
            // gets 0.5, which places it 41 pixels right of the centre on the 164-wide map.
            float offsetX = ( ship.WorldLocation.x - Game.Instance.ViewportCenterX ) / WorldHalfWidth;
            float offsetY = ( ship.WorldLocation.y - Game.Instance.ViewportCenterY ) / WorldHalfHeight;
            if ( offsetX < -1f || offsetX > 1f || offsetY < -1f || offsetY > 1f )
                continue;
            int x = MinimapX + ScreenHalfWidth + UnityEngine.Mathf.RoundToInt( offsetX * ScreenHalfWidth );
            int y = MinimapY + ScreenHalfHeight + UnityEngine.Mathf.RoundToInt( offsetY * ScreenHalfHeight );
            R.DrawImage( blip, x, y, color, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, layer );
        }
    }
    /// <summary>
    /// Used while the show-all-ranges bind is held. The hovered ship has had its range drawn
    /// already, and ships that are not drawn have no range to show.
    /// </summary>
    private void RenderShipAttackRangeForKeyBind( UnityRenderer R, Ship ship ) {
        // Skipping the hovered ship avoids drawing its range twice, because the caller has already
        // drawn it.
        if ( ship == Game.Instance.ShipBeingHoveredOver )
            return;
        if ( ship.Design.TypeData.NeverRenders || ship.IsCompletelyHiddenAndDisabled )
            return;
        ship.RenderAttackRange( R );
    }
    /// <summary>
    /// Draws a ship's collision ranges for the debug-ranges view, skipping ships that are never
    /// rendered or are completely hidden and disabled, the same filter the drawing pass uses.
    /// </summary>
    private void DebugRenderShipRanges( UnityRenderer R, Ship ship ) {
        if ( ship.Design.TypeData.NeverRenders || ship.IsCompletelyHiddenAndDisabled )
            return;
        ship.DebugRenderCollisionRanges( R );
    }
    #endregion
}
