/*
 * Renders one frame of the game and registers the mouse zones that stay valid for that frame only.
 * DrawGame first disables and drops the previous frame's zones and mouse-up listeners. It then
 * takes one path: the asset wait, a full-screen takeover (hue shifting, narrative or cutscene),
 * the sky background behind menus, a blocking window, or the metamap or non-simulation combat,
 * followed by non-simulation effects and debris. DrawMetaMap works out which metamap nodes the
 * mouse is over, then draws the nodes, the background and the movement marker, switching between
 * zoomed and unzoomed transforms as it goes. The AddMouseZone and listener helpers fill per-frame
 * lists that the next DrawGame call empties, so zones must be added again on every frame they
 * should stay live.
 */
using UnityEngine;
using System;
using System.Linq;





public partial class Game {

    /// <summary>
    /// Called once per frame. The order of the blocks matters because later blocks read flags set
    /// by earlier ones, such as DoSkyBackgroundLogic and IsBlockOfMenusShowing, along with the
    /// shared BackgroundAlpha, hover fields and per-frame mouse lists.
    /// </summary>
    public void DrawGame()
    {
		//Clear these out
		for ( int i = 0; i < MouseZones_ThisFrameOnly.Count; i++ )
			MouseZones_ThisFrameOnly[i].Disable();
		// Last frame's zones are disabled before the list is cleared, so none of them stay enabled
		// once the list no longer tracks them.
		MouseZones_ThisFrameOnly.Clear();
        // Blocking zones are only dropped, not disabled; the helper that creates them never
        // enables them.
        MouseBlockingZones_ThisFrameOnly.Clear();
        for ( int i = 0; i < MouseUpListeners_ThisFrameOnly.Count; i++ )
            MouseUpListeners_ThisFrameOnly[i].Disable();
        // Listeners follow the same rule as click zones: they are disabled first and then
        // forgotten.
        MouseUpListeners_ThisFrameOnly.Clear();

        //Preloader loading stuff
        if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame)
        {
            // The loading window's non-GUI drawing runs whenever either the loading window or the
            // main menu is due, before any path below is chosen.
            LoadingWindow.Instance.DoNonGUIRenderStuff(renderer);
        }
        if (CombatSpeedTinyWindow.Instance.ShouldBeDrawnNextGUIFrame)
            CombatSpeedTinyWindow.Instance.DoNonGUIRenderStuff(renderer);
		
        //Miscellaneous
		if (WaitUntilAllAssetsAreLoadedBeforeTryingToDraw && !IsCrossChunkEffectExit)
		{
            // While waiting on assets, nothing else is drawn; only the cross-chunk render
            // variables are kept current.
            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
            if(Instance.RemainingItems == 0)
            {
                // Each call that finds no items remaining adds one, and the count is not reset
                // when items remain. On the 31st such call the wait flag clears, and normal
                // drawing starts on the next frame.
                WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount++;
                if (WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount > 30)
                {
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;
                }
			}
		}
		else
		{
			// The honor index steps up once per frame and wraps back to 1 once it passes last
			// cycle's call count; with a count of 4 it runs 1, 2, 3, 4, 1. Both per-cycle tallies
			// are then zeroed so they count only this frame's draw calls.
			UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle++;
			if ( UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle > UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle )
				UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle = 1;
			UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle		= 0;
			UnityRenderer.Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;
			// Re-entry guard: a call that arrives while a frame is still drawing returns without
			// drawing. The finally block below clears the flag on every exit from the try, early
			// returns included.
			if (IsRendering)
                return; //If we're only partway through, and a new frame call comes, there's nothing we can do but just wait for another unimportant frame.
            IsRendering = true;
            
            // Drawing starts in screen space, and each zoomed section below switches back to
            // no-zoom when it is done.
            ApplyNoZoomTransform();
            try
            {
                // Each of these three takeovers owns the whole frame and returns at once. For that
                // frame the menus, metamap, effects and the UseDiffuseOffset reset further down
                // are all skipped.
                if (HueShiftingWindow.Instance.ShouldBeDrawnNextGUIFrame)
                {
                    HueShiftingWindow.Instance.DoNonGUIRenderStuff(renderer);
                    return;
                }
                if (NarrativeSceneHandler.GetIsActive())
                {
                    NarrativeSceneHandler.RenderNarrative(renderer);
                    return;
                }
                if (Cutscene.CurrentScene != null)
                {
                    Cutscene.DrawCutscene(renderer);
                    //Draw letterboxing
                    DrawLetterboxing(true);
                    return;
                }
                
                // True when any of these full-screen menus is due. It suppresses the world,
                // effects and floating text further down, and it enables the sky background.
                bool IsBlockOfMenusShowing = false;
                if (CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   NewGameQuickStart.Instance.ShouldBeDrawnNextGUIFrame ||
                   NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame ||
                   SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                   EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                   LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                   SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                   LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   ProfileStatisticsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                   TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame)
                    IsBlockOfMenusShowing = true;

				// The viewport is refreshed before any world drawing below reads it.
				RecalculateViewport();


                bool DoSkyBackgroundLogic = false;
				// The sky background draws only at game start or behind a menu block. It also
				// requires that loading is finished, no multi-stage process is running, both menu
				// images are loaded and the GUI is enabled.
				if ((Instance.RunStatus == RunStatus.GameStart || IsBlockOfMenusShowing ) &&
                    (!LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame && 
                    Instance.CurrentMultiStageProcess == MultiStageProcessType.None &&
                    !imgMainMenu.CheckIfNeedsToLoad() &&
                    !imgMainMenuOverlay.CheckIfNeedsToLoad()) &&
					!Instance.DisableGUI)
				{
					//Draw our background so the menu windows that are used early always have one to show through.
					DoSkyBackgroundLogic = true;
					// BackgroundAlpha fades in at half a unit per second of game time and is
					// capped at 1, so from 0 it reaches full opacity after two seconds. It drops
					// back to 0 at the end of any frame that draws no sky background.
					if (BackgroundAlpha >= 1)
                        BackgroundAlpha = 1;
                    else
                        BackgroundAlpha += World.Instance.GetGameDeltaTime(false) * 0.5f;
                    
                    //8-15-16 THIS NEXT BIT is the magic behind immediately stretching the image (That's also used for loading screens)
                    //in both directions in the furthest one is, so we get no ugly black bars on runs with larger resolutions 
                    float ScaleForIMG = ((float)ActualWidth) / 1920;
                    // Cover-fit scale for 1920x1080 art: take the width ratio, and if that leaves
                    // the image short vertically, use the height ratio instead. At 2560x1600 the
                    // width ratio of 1.333 gives 1440 rows, which is under 1600, so the scale
                    // becomes 1600/1080, about 1.48. The image then overflows horizontally rather
                    // than leaving bars.
                    if ( ScaleForIMG * 1080 < ActualHeight )
                        ScaleForIMG = ((float)ActualHeight) / 1080;

                    UnityEngine.Color COlrForBackground = ColorMath.White;
                    // Behind a menu block the art is tinted dark gray instead of white.
                    if (IsBlockOfMenusShowing)
                        COlrForBackground = ColorMath.DarkerGray;
                    renderer.DrawImageScaled(imgMainMenu, 0, 0, ColorMath.FromAlphaAndColor(COlrForBackground, BackgroundAlpha), ShaderType.Normal, 0, 0, ScaleForIMG, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_ShipFlybysUnsorted);
                    
                    //Ships Flybys on the main menu
                    MainMenuShipFlyby.ProcessNonSimStep();
                    MainMenuShipFlyby.RenderAll( renderer );
                    
                    //Need to re-draw this with lower alpha 
                    if (!MainMenu.Instance.ShouldBeDrawnNextGUIFrame)
                    {
                        // When the main menu is not up, a second copy is drawn after the flybys at
                        // 70% of the current alpha, so the flybys are overlaid by a fainter copy
                        // of the background.
                        renderer.DrawImageScaled(imgMainMenu, 0, 0, ColorMath.FromAlphaAndColor(COlrForBackground, BackgroundAlpha * 0.7f), ShaderType.Normal, 0, 0, ScaleForIMG, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_ShipFlybysUnsorted);
                    }
                    // The overlay is drawn at full white and ignores the fade.
                    renderer.DrawImageScaled(imgMainMenuOverlay, 0, 0, ColorMath.White, ShaderType.Normal, 0, 0, ScaleForIMG, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_ShipFlybysUnsorted);

                    if (CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                    {
                        // The logo is pinned 5 pixels from the left edge, with its top 87 pixels
                        // above the bottom of the screen.
                        Instance.renderer.DrawImage(zenmevelLogo, 5, Instance.ActualHeight - 87, ColorMath.White, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.GUI_ButtonsUnsorted);
                    }
				}

                int ViewportRight = ViewportX + ViewportWidth;
                int ViewportBottom = ViewportY + ViewportHeight;

                //Main Menu
				if ( MainMenu.Instance.ShouldBeDrawnNextGUIFrame && !Instance.DisableGUI && Instance.ShowMainMenuHUD )
				{
                    // The main menu HUD and ticker draw only while the GUI is enabled and
                    // ShowMainMenuHUD is set.
                    Instance.RenderMainMenuHUD(renderer);
					Instance.RenderBleatTicker( renderer );
                }
                // A blocking window takes precedence over the metamap and combat branch below.
                AbstractZenmevelWindow BlockingWindow = GetBlockingWindowShowing();

                //Modal Windows - Blocking
				if ( BlockingWindow != null )
				{
					if ( !Instance.DisableGUI )
					{
                        // Clearing the flag here lets the effects and floating text at the end
                        // still draw behind a blocking window once the run has left game start.
                        IsBlockOfMenusShowing = false;
                        
                        
                        // A blocking window without a light background index decides, through its
                        // return value, whether the sky background stays on.
                        if (BlockingWindow.DrawLightBackgroundIndex < 0)
                            DoSkyBackgroundLogic = BlockingWindow.DoBlockingWindowNonGUIRenderLogic(renderer);

                        // Every due window gets its non-GUI drawing, not only the blocking one.
                        // Any window with a light background index also gets that starfield drawn
                        // under and over the flybys, as on the main menu path.
                        for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++ )
						{
                            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
							if ( window.ShouldBeDrawnNextGUIFrame )
							{
								window.DoNonGUIRenderStuff( renderer );
                                if (window.DrawLightBackgroundIndex >= 0)
                                {
                                    DoSkyBackgroundLogic = true;

                                    //8-15-16 THIS NEXT BIT is the magic behind immediately stretching the image (That's also used for loading screens) 
                                    //in both directions in the furthest one is, so we get no ugly black bars on runs with larger resolutions 
                                    float ScaleForIMG = ((float)ActualWidth) / 1920;
                                    if ( ScaleForIMG * 1080 < ActualHeight )
                                        ScaleForIMG = ((float)ActualHeight) / 1080;

                                    renderer.DrawImageScaled(LightStarfieldMenus[window.DrawLightBackgroundIndex], 0, 0, ColorMath.FromAlphaAndColor(ColorMath.White, BackgroundAlpha), ShaderType.Normal, 0, 0, ScaleForIMG, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_ShipFlybysUnsorted);
                                    MainMenuShipFlyby.ProcessNonSimStep();
                                    MainMenuShipFlyby.RenderAll(renderer);
                                    renderer.DrawImageScaled(LightStarfieldMenus[window.DrawLightBackgroundIndex], 0, 0, ColorMath.FromAlphaAndColor(ColorMath.White, BackgroundAlpha * 0.7f), ShaderType.Normal, 0, 0, ScaleForIMG, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_ShipFlybysUnsorted);


                                    // This fade uses GameDeltaTime. With several such windows due,
                                    // BackgroundAlpha advances once per window in the same frame.
                                    if (BackgroundAlpha >= 1)
                                        BackgroundAlpha = 1;
                                    else
                                        BackgroundAlpha += Instance.GameDeltaTime * 0.5f;

                                    // The bounding box is anchored at the outer top-left offset of
                                    // the 1920x1080 layout. Its alpha runs from 0.5 with no fade
                                    // to 1 at full fade.
                                    if (!window.GetShouldSuppressBoundingBox())
                                    {
                                        ZenmevelPoint TopLeft = GetOffsetBasedOn1920x1080Display_Outer(0, 0);
                                        renderer.DrawImage(imgBoundingBox, TopLeft.X, TopLeft.Y, ColorMath.FromAlphaAndColor(ColorMath.White, 0.5f + (BackgroundAlpha / 2)), ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted);
                                    }
								}
							}
						}
					}
				}
				else if ( Instance.RunStatus != RunStatus.GameStart && !IsBlockOfMenusShowing)
				{
                    //Don't update this stuff during the preloader loading
                    ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
					// Hover targets are cleared every frame, and DrawMetaMap sets the two metamap
					// ones again when the mouse is over a node. In combat, or while the mouse is
					// blocked, they therefore stay null.
					Instance.MetaMapNodeBeingHoveredOver_DockableOnly = null;
                    Instance.MetaMapNodeBeingHoveredOver_Tooltip = null;
					Instance.ShipBeingHoveredOver = null;
					Instance.DebrisBeingHoveredOver = null;
					Instance.ShotBeingHoveredOver = null;
					
                    // This is also true when the HUD is hidden, not only when a window is open or
                    // under the mouse; both metamap and combat rendering receive it.
                    bool hasOpenWindowOrMouseIsOverWindow = ( ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true ) || ZenmevelMouseInput.Instance.InsideGUIWindow ) || !Instance.ShowGameHUD;
                    if (Instance.GetShouldDrawMetaMap())
					{
						// The metamap draws under the zoom transform, then drawing returns to
						// screen space for the windows' non-GUI drawing.
						ApplyZoomTransform();
                        DrawMetaMap( hasOpenWindowOrMouseIsOverWindow );
                        ApplyNoZoomTransform();

						if ( !Instance.DisableGUI )
						{
							for ( int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++ )
							{
                                AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
								if ( window.ShouldBeDrawnNextGUIFrame )
                                    window.DoNonGUIRenderStuff( renderer );
                            }
						}

                        // A line as thick as the screen, drawn across its middle, acts as a
                        // full-screen white fill. Its alpha is the remaining seconds over 3, so 3
                        // seconds or more is opaque and 1.5 is half. It counts down by game delta
                        // time each frame.
                        if (Instance.WhiteoutSeconds > 0)
                        {
                            renderer.DrawLineHorizontal(-10, Instance.ActualWidth + 10, Instance.ActualHeight / 2, ZenmevelLineType.Basic, Instance.ActualHeight, ColorMath.FromAlphaAndColor(ColorMath.White, Instance.WhiteoutSeconds / 3), DrawIn.ScreenUnits, DrawLayer.MetaMap_WhiteOut );
                            Instance.WhiteoutSeconds -= World.Instance.GetGameDeltaTime(true);
                        }
					}
				    else if (World.Instance.GetIsInNonSimulationCombat())
					{
						// In non-simulation combat, the player ship is put into the selection on
						// every frame before the combat renders.
						Instance.TryAddingShipToSelection(World.Instance.CurrentCombat.PlayerShip);
                        World.Instance.CurrentCombat.RenderCombat(renderer, hasOpenWindowOrMouseIsOverWindow);
					}
                }
                //Shared stuff for multiple game modes
                if (CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                    CreditsWindow.Instance.DoNonGUIRenderStuff(renderer);
                
				// Resetting to 0 makes the background fade in again from transparent the next time
				// it appears.
				if (!DoSkyBackgroundLogic)
					BackgroundAlpha = 0;

                // Floating text, effects, logged points and debris are handled only outside game
                // start and menu blocks.
                if ( !IsBlockOfMenusShowing && Instance.RunStatus != RunStatus.GameStart )
                {
					for ( int i = 0; i < NonSimFloatingTexts.Count; i++ )
					{
						NonSimFloatingText floatingText = NonSimFloatingTexts[i];
						floatingText.Render(renderer);
					}

					//zoom drawing stuff
					ApplyZoomTransform();
                    // Outside combat, every effect list draws on the metamap decoration layer; in
                    // combat, each list has its own layer.
                    for ( int i = 0; i < NonSimEffectsBackground.Count; i++ )
                    {
                        NonSimEffect effect = NonSimEffectsBackground[i];
                        effect.Render(renderer, World.Instance.CurrentCombat == null ? DrawLayer.MetaMapNodeDecorationsUnsorted : DrawLayer.NonSimEffects_Background );
					}
					for ( int i = 0; i < NonSimEffectsPreCentral.Count; i++ )
					{
						NonSimEffect effect = NonSimEffectsPreCentral[i];
						effect.Render(renderer, World.Instance.CurrentCombat == null ? DrawLayer.MetaMapNodeDecorationsUnsorted : DrawLayer.NonSimEffects_PreCenterEntities );
					}
                    for ( int i = 0; i < NonSimEffectsPreForeground.Count; i++ )
					{
						NonSimEffect effect = NonSimEffectsPreForeground[i];
						effect.Render(renderer, World.Instance.CurrentCombat == null ? DrawLayer.MetaMapNodeDecorationsUnsorted : DrawLayer.NonSimEffects_PreCentralTileLayers );
					}


                    // Logged points older than two seconds of wall-clock time are dropped. Walking
                    // the list backwards keeps RemoveAt from shifting entries that have not been
                    // checked yet.
                    DateTime cutoff = DateTime.Now.AddSeconds(-2);
                    for ( int p = NonSimPointsLoggedRecently.Count - 1; p >= 0; p-- )
                    {
                        if ( NonSimPointsLoggedRecently[p].RightItem <= cutoff )
                            NonSimPointsLoggedRecently.RemoveAt( p );
                    }

                    for ( int d = 0; d < NonSimDebris.Count; d++ )
                    {
                        NonSimLargeDebris debris = NonSimDebris[d];
                        debris.Render( renderer );
					}
					
					// Drawing returns to screen space after the zoomed debris.
					ApplyNoZoomTransform();
                }

				// This is reached only when no takeover returned early.
				renderer.UseDiffuseOffset = false;
			} finally {
				// Always runs, so a throw or early return never leaves rendering locked out for
				// later frames.
				IsRendering = false;
			}
		}
		
    }

    public void DrawTunnelZoom(DrawLayer Layer)
    {
        
    }
    /// <summary>
    /// Built fresh from the viewport fields on each call, so it reflects the last
    /// RecalculateViewport.
    /// </summary>
    public ZenmevelRectangle GetViewportRectangle()
	{
		ZenmevelRectangle returnThis = ZenmevelRectangle.Create(ViewportX, ViewportY, ViewportWidth, ViewportHeight);
		return returnThis;
	}

	#region Metamap
	/// <summary>
	/// The metamap is the default view: it draws whenever the world is not in non-simulation
	/// combat.
	/// </summary>
	public bool GetShouldDrawMetaMap()
	{
		return !World.Instance.GetIsInNonSimulationCombat();
    }
    /// <summary>
    /// Expects the zoom transform on entry and leaves it active on exit; DrawGame switches back
    /// afterwards. The hover passes run before node drawing, so tooltips follow this frame's mouse
    /// position.
    /// </summary>
    private void DrawMetaMap(bool hasOpenWindowOrMouseIsOverWindow)
	{
		// The viewport center limits are zeroed each time the metamap draws.
		MaxViewportCenterX = 0;
		MinViewportCenterX = 0;
		MaxViewportCenterY = 0;
		MinViewportCenterY = 0;

		ZenmevelRectangle expandedViewportRectangle = ViewportRectangle;
		expandedViewportRectangle.X -= 150;
		expandedViewportRectangle.Width += 300;
		expandedViewportRectangle.Y -= 150;
		expandedViewportRectangle.Height += 300;

		// Raises the zoom field to MaxZoom whenever Zoom is below it.
		if (Zoom < MaxZoom )
			zoom = MaxZoom;

		if ( !imgStarfield.CheckIfNeedsToLoad() )
		{
		    // The starfield is tiled over the viewport with its UV offset negated by the viewport
		    // origin, so it scrolls with the view.
		    renderer.DrawImage( imgStarfield, ViewportRectangle.X, ViewportRectangle.Y, ColorMath.White, ShaderType.Normal, 0f, 0f, false, false, -ViewportRectangle.X, -ViewportRectangle.Y, (float)ViewportRectangle.Width, (float)ViewportRectangle.Height, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftGameUnits, DrawLayer.SkyboxUnsorted );
		}


		// The HUD bars draw in screen space, and then the zoom is restored for world drawing.
		ApplyNoZoomTransform();
		if ( !Instance.GetIsMainGameInterfaceDisabled() )
		{
			Instance.RenderMetamapHUD(renderer);
			Instance.RenderBleatTicker( renderer );
			Instance.RenderSolarMapQuestHeaderBar(renderer);
        }
		ApplyZoomTransform();

		// Observer mode forces click-to-attack off on every metamap frame.
		if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
			World.Instance.AllowClickToAttackArmadas = false; //neither player NOR enemy Armadas can be attacked in observer mode

		// Both hover passes are skipped while the mouse is blocked, which leaves the hover fields
		// null as DrawGame cleared them.
		if (!Instance.GetIsMouseBlocked() )
		{
			// Each matching node overwrites the previous one, so the last match in AllMetaMapNodes
			// wins when nodes overlap. Hidden and HQ nodes never match. A node must be dockable,
			// or a fleet while click-to-attack is allowed.
			for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
			{
				MetaMapNode node = World.Instance.AllMetaMapNodes[i];
				if ( !node.CalculateShouldDraw() || node.TypeData.IsHQNode )
					continue;
				if ( !node.TypeData.IsDockableNode && ( !World.Instance.AllowClickToAttackArmadas || !node.TypeData.IsFleetNode ) )
					continue;

				// A positive radius means a circular hit test using an approximate distance; zero
				// or less falls back to the node's bounds rectangle.
				int radius = node.GetEffectiveRadius();
				if ( radius > 0 )
				{
                    if ( Mat.ApproxDistanceBetweenPointsFast( node.Bounds.CalculateCenterPoint(), ZenmevelMouseInput.Instance.WorldPoint, radius ) > radius )
                    {
                        continue;
                    }
				}
				else
				{
                    if ( !node.Bounds.ContainsPoint( ZenmevelMouseInput.Instance.WorldPoint ) )
                    {
                        continue;
                    }
				}

				Instance.MetaMapNodeBeingHoveredOver_DockableOnly = node; //this is the one that can be clicked on to open the screen
			}

			// The second pass picks the tooltip node. Fleet nodes drop out only when hovering over
			// armadas is disabled, so this pass can match nodes that the click pass rejected.
			for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
			{
				MetaMapNode node = World.Instance.AllMetaMapNodes[i];
				if ( !node.CalculateShouldDraw() || node.TypeData.IsHQNode )
                    continue;
				if ( !World.Instance.AllowHoveringOverArmadas && node.TypeData.IsFleetNode ) //mouse can't hover over fleets
                    continue;

				int radius = node.GetEffectiveRadius();
				if ( radius > 0 )
				{
					if ( Mat.ApproxDistanceBetweenPointsFast( node.Bounds.CalculateCenterPoint(), ZenmevelMouseInput.Instance.WorldPoint, radius ) > radius )
					{
						continue;
					}
				}
				else
				{
					if ( !node.Bounds.ContainsPoint( ZenmevelMouseInput.Instance.WorldPoint ))
					{
						continue;
                    }
				}

                // A fleet scheduled to auto-resolve against a node that still exists gets no
                // tooltip. An ID of -1 or a null lookup lets it through.
                if ( node.TypeData.IsFleetNode && node.ScheduledAutoResolveCombatWithNodeID != -1 )
                {
                    MetaMapNode theirNode = node.GetNodeIsAutoresolvingAgainst();
                    if ( theirNode != null )
                        continue;
				}

				Instance.MetaMapNodeBeingHoveredOver_Tooltip = node; //this is the one that should generate a metamap tooltip
			}
		}

        // Only one node's tooltip is rendered per frame, the last match from the pass above.
        if ( Instance.MetaMapNodeBeingHoveredOver_Tooltip != null )
            Instance.MetaMapNodeBeingHoveredOver_Tooltip.RenderTooltipForThisNode();

		// The fast-forward tooltip is queued only when no other standard tooltip text is pending
		// and the mouse is outside GUI windows. Its two numbers are the remaining months and that
		// value times 20, each to one decimal place.
		if ( World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0 && SolarMapTooltipTextForStandardAnchoring == "" && !ZenmevelMouseInput.Instance.InsideGUIWindow )
        {
            SolarMapTooltipTextForStandardAnchoring = string.Format(Language.Current.GetValue("RemainingMonthsToSuperFastForwardAfterContract_Tooltip"), World.Instance.RemainingMonthsToSuperFastForwardAfterContract.ToString("0.0"), (World.Instance.RemainingMonthsToSuperFastForwardAfterContract * 20).ToString("0.0"));
        }
		if ( SolarMapTooltipTextForStandardAnchoring != "" )
		{
		    // The text is handed to the tooltip manager and then cleared, so it must be set again
		    // each frame to stay visible.
		    ZenmevelGUIManager.Instance.AddLineToNextTooltip(SolarMapTooltipTextForStandardAnchoring, TooltipLinePriorityType.Normal, SolarMapTooltipX, SolarMapTooltipY, TooltipAnchoringType.BottomLeftAlign, 600);
		    SolarMapTooltipTextForStandardAnchoring = "";
        }

		GameImage backgroundImage = World.Instance.SolarMapBackground.GetData().Image; //this goes so far out into metamap land that we just center it around 0,0
        if ( backgroundImage != null && !backgroundImage.CheckIfNeedsToLoad() )
        {
            // Centers the image on a 3152 by 1280 area that starts at the origin; a 4152-wide
            // sprite gives x = -500, overflowing 500 units on each side.
            int x = -(backgroundImage.SpriteWidth - 3152) / 2;
        	int y = -(backgroundImage.SpriteHeight - 1280) / 2;
        	renderer.DrawImage( backgroundImage, x, y, DrawFrom.UpperLeftGameUnits, DrawLayer.MetaMapBackgroundUnsorted );
        }


		// The movement marker sits on the line from origin to target, DistanceRemaining back from
		// the target, so it reaches the target as the distance falls to 0.
		if ( World.Instance.AnimatingMetamapMovement_DistanceRemaining > 0 )
		{
			float angle = World.Instance.AnimatingMetamapMovement_Origin.GetAngleToDegrees(World.Instance.AnimatingMetamapMovement_Target);
			float reverseAngle = (float)Mat.SafeAngleAddDegrees(angle, 180);
			ZenmevelPoint dotLocation = World.Instance.AnimatingMetamapMovement_Target.GetPointAtAngleAndDistance(reverseAngle, World.Instance.AnimatingMetamapMovement_DistanceRemaining);

			// The hue shift applies to the next draw, which uses the HSV shader. The sprite is
			// turned 90 degrees from the travel angle and drawn at half scale.
			renderer.NextHueShift = 0.35f;
			renderer.DrawImageScaled( ArmadaType.Normal.GetData().ImagesByRace[ RaceType.None ], dotLocation.X, dotLocation.Y, ColorMath.White, ShaderType.HSV, (float)Mat.SafeAngleAddDegrees( 90, angle ), 0, 0.5f, DrawFrom.CenterGameUnits, DrawLayer.MetaMapNodeDecorationsUnsorted);
		}

		// The profiling sample wraps only the node drawing loop, and only at the per-node
		// profiling level or above.
		if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
			World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DrawMetaMap:AllMetaMapNodes" );
        // Every visible node draws, whatever the hover passes found.
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
			if ( !node.CalculateShouldDraw() )
				continue;
            node.RenderNode(renderer, hasOpenWindowOrMouseIsOverWindow);
        }
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DrawMetaMap:AllMetaMapNodes" );

        // Debug collision ranges draw in screen space, and then the zoom transform is restored for
        // the caller.
        if ( Instance.DebugRanges )
        {
            ApplyNoZoomTransform();

            for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
            {
                MetaMapNode node = World.Instance.AllMetaMapNodes[i];
                if ( !node.CalculateShouldDraw() )
                    continue;
                node.DebugRenderCollisionRanges(renderer);
            }
            ApplyZoomTransform();
        }
	}

	#endregion Metamap

	#region UI

	/// <summary>
	/// Currently this reflects only DisableGUI.
	/// </summary>
	public bool GetIsMainGameInterfaceDisabled()
	{
		if ( DisableGUI )
			return true;
		return false;
    }

    /// <summary>
    /// Registers a per-frame click zone and draws the button image and label at x. It then advances
    /// x for the next button.
    /// </summary>
    private void Helper_AddNavButton( UnityRenderer R, ref int x, int y, int spaceBetweenButtons, GameImage image, string debugText, bool isDim, RawGUIMouseEventHandler buttonDelegate, DrawLayer Layer )
	{
		// Dim buttons still get a zone, but with a null handler.
		Instance.AddMouseZone_ThisFrameOnly( x+8, y, 85, 40, isDim ? null : buttonDelegate );

		UnityEngine.Color drawColor = isDim ? ColorMath.WhiteHalfA : ColorMath.White;
		R.DrawImage(image, x - 23, y - 12, drawColor, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, Layer );
		R.DrawSpriteText(debugText, x + 2, y - 3, 13f, ColorMath.White, BitmapFontType.EarthADGradient, DrawIn.ScreenUnits, Layer);

		// x is passed by ref, so successive calls lay buttons out left to right; x = 100 with
		// spacing 110 puts the next button at 210.
		x += spaceBetweenButtons;
	}

	#endregion UI

	#region RawGUI
	/// <summary>
	/// Unpacks the rectangle into the integer overload.
	/// </summary>
	public void AddMouseBlockingZone_ThisFrameOnly( ZenmevelRectangle Rect )
    {
        AddMouseBlockingZone_ThisFrameOnly(Rect.X, Rect.Y, Rect.Width, Rect.Height);
    }
    public void AddMouseBlockingZone_ThisFrameOnly ( int X, int Y, int Width, int Height )
    {
        // The name comes from the current count plus one, so it is unique only within a frame.
        // Unlike click zones, blocking zones are not enabled here, and they are added even when
        // interaction with the game is blocked.
        ZenmevelRawGUIActiveScreenZone mouseZone = ZenmevelRawGUIActiveScreenZone.Create( "this_frame_only_Blocking_" + (MouseBlockingZones_ThisFrameOnly.Count + 1), true ); //true: dispose when done
        mouseZone.ScreenRectangle.X = X;
        mouseZone.ScreenRectangle.Y = Y;
        mouseZone.ScreenRectangle.Width = Width;
        mouseZone.ScreenRectangle.Height = Height;
        
        MouseBlockingZones_ThisFrameOnly.Add( mouseZone );
    }

    /// <summary>
    /// Unpacks the rectangle into the integer overload, including its interaction-blocked check.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly( ZenmevelRectangle Rect, RawGUIMouseEventHandler handler )
	{
        AddMouseZone_ThisFrameOnly(Rect.X, Rect.Y, Rect.Width, Rect.Height, handler);
    }
    /// <summary>
    /// When interaction with the game is blocked, this returns before drawing, so the image itself
    /// is not drawn either. Otherwise the zone covers the sprite's size at X, Y.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly ( int X, int Y, IGameImage Image, DrawLayer DrawLayer, RawGUIMouseEventHandler handler )
    {
        //If the mouse is blocked from interacting with the game, then don't add a zone context.
        if ( ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() )
            return;
        Instance.renderer.DrawImage( Image, X, Y, DrawFrom.UpperLeftScreen, DrawLayer );
        ZenmevelRawGUIActiveScreenZone mouseZone = ZenmevelRawGUIActiveScreenZone.Create( "this_frame_only_" + (MouseZones_ThisFrameOnly.Count + 1), true ); //true: dispose when done
        mouseZone.HandleMouseEventDelegate = handler;
        mouseZone.ScreenRectangle.X = X;
        mouseZone.ScreenRectangle.Y = Y;
        mouseZone.ScreenRectangle.Width = Image.SpriteWidth;
        mouseZone.ScreenRectangle.Height = Image.SpriteHeight;
        MouseZones_ThisFrameOnly.Add( mouseZone );
        mouseZone.Enable( );
    }
    /// <summary>
    /// Zones are enabled at once and live until the start of the next DrawGame call, which disables
    /// and clears them.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly ( int X, int Y, int Width, int Height, RawGUIMouseEventHandler handler )
    {
        //If the mouse is blocked from interacting with the game, then don't add a zone context.
        if ( ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() )
            return;

		ZenmevelRawGUIActiveScreenZone mouseZone = ZenmevelRawGUIActiveScreenZone.Create( "this_frame_only_" + (MouseZones_ThisFrameOnly.Count + 1), true ); //true: dispose when done
        mouseZone.HandleMouseEventDelegate = handler;
        mouseZone.ScreenRectangle.X = X;
        mouseZone.ScreenRectangle.Y = Y;
        mouseZone.ScreenRectangle.Width = Width;
		mouseZone.ScreenRectangle.Height = Height;
		MouseZones_ThisFrameOnly.Add( mouseZone );
		mouseZone.Enable();
	}
    /// <summary>
    /// The listener is enabled immediately and tracked so the next DrawGame call can disable and
    /// drop it; the caller gets it back in case it needs it sooner.
    /// </summary>
    private ZenmevelRawGUINextMouseUpListener AddMouseUpListener_ThisFrameOnly(RawGUIMouseEventHandler handler)
    {
        ZenmevelRawGUINextMouseUpListener listener = new ZenmevelRawGUINextMouseUpListener( );
        listener.Delegate = handler;
        MouseUpListeners_ThisFrameOnly.Add( listener );
        listener.Enable( );
        return listener;
    }

	#endregion RawGUI
}
