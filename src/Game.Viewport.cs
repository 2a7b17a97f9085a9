/*
 * Holds the camera viewport state, the zoom and edge-panning logic, and the on-screen debug
 * overlay. The viewport keeps a float "actual" center and a rounded center. CenterViewportOn and
 * SetZoomInner both go through RecalculateViewport, which snaps to the flagship, pans to keep the
 * player ship in view, clamps, derives the world-space rectangle from zoom, and then refreshes the
 * mouse world point. CheckZoom moves the zoom a step per 0.032 s of accumulated game time, either
 * from held zoom binds or toward a target set by SetZoomWithSpeed, and can keep the world point
 * under the cursor fixed. DrawDebugText rebuilds its overlay text at most every 200 ms but draws
 * the cached text on every call. Smaller helpers cover focus checks, modal-window detection, GUI
 * texture setup, clamping a rectangle to the screen, letterbox bars and a full-screen background
 * image.
 */
using System;
using System.Text;
using UnityEngine;

public partial class Game
{
	/// <summary>
	/// Only the text-building part is throttled to 200 ms; the draw at the end runs on every call
	/// with lastDebugText, so the overlay stays visible between rebuilds.
	/// </summary>
	public void DrawDebugText()
	{
		if ((DateTime.Now - this.lastDebugTextTime).TotalMilliseconds >= 200.0)
		{
			this.lastDebugTextTime = DateTime.Now;
			// Outside GameStart, each race with non-empty DebugText adds a "Name: text" line,
			// joined by newlines. For example, races A and B with texts x and y give "A: x\nB: y",
			// and races with empty text are skipped.
			if (Game.Instance.RunStatus != RunStatus.GameStart)
			{
				string raceDebugText = "";
				for (int i = 0; i < World.Instance.Races.Count; i++)
				{
					if (World.Instance.Races[i].DebugText != "")
					{
						if (raceDebugText.Length > 0)
						{
							raceDebugText += "\n";
						}
						raceDebugText = raceDebugText + World.Instance.Races[i].TypeData.Name + ": " + World.Instance.Races[i].DebugText;
					}
				}
				// NextDebugText is overwritten only when at least one race had text, so a value
				// already pending there survives a pass where every race is silent.
				if (raceDebugText != "")
				{
					this.NextDebugText = raceDebugText;
				}
			}
			// Pending text is promoted to DebugText only while Running, and is then cleared so the
			// same text is not promoted again; in any other run status it waits in NextDebugText.
			if (this.NextDebugText != "" && this.RunStatus == RunStatus.Running)
			{
				this.DebugText = this.NextDebugText;
				this.NextDebugText = "";
			}
			// Only one of the three modes applies: DebugOutputOn takes precedence over
			// NetworkOutputOn, and with neither on, just DebugText is shown.
			string debugTextToShow;
			if (this.DebugOutputOn)
			{
				int activeImageCount;
				int inactiveImageCount;
				int customImageCount;
				int permanentImageCount;
				// The unmanaged image counts are gathered up front because the MEMORY section
				// further down prints them.
				GameImage.CountImagesInUnmanagedMemory(out activeImageCount, out inactiveImageCount, out customImageCount, out permanentImageCount);
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("------------- GAME SPEED -----------------");
				// Indirect and direct draw totals each add the renderer and text counts from the
				// last frame that DelayedRenderer recorded.
				stringBuilder.Append("FPS: ").Append(AverageFramesPerSecond.ToString("0.0")).Append(" Delta Time: ").Append(this.GameDeltaTime.ToString("0.0000")).Append(" Indirect Draws: ").Append((DelayedRenderer.LastIndirect_RendererCount + DelayedRenderer.LastIndirect_TextCount).ToString()).Append(" Direct Draws: ").Append((DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount).ToString()).Append(" Direct Texture Swaps: ").AppendLine(DelayedRenderer.LastDirect_MaterialSetCount.ToString());
				stringBuilder.Append("NonSimDebris:").Append(this.NonSimDebris.Count);
				stringBuilder.Append(",NonSimEffectsBackground:").Append(this.NonSimEffectsBackground.Count);
				stringBuilder.Append(",NonSimEffectsPreCentral:").Append(this.NonSimEffectsPreCentral.Count);
				stringBuilder.Append(",NonSimEffectsPreForeground:").Append(this.NonSimEffectsPreForeground.Count);
				stringBuilder.Append(",NonSimFloatingTexts:").Append(this.NonSimFloatingTexts.Count);
				stringBuilder.Append(",NonSimPointsLoggedRecently:").Append(this.NonSimPointsLoggedRecently.Count);
				stringBuilder.AppendLine();
				// Ship and flock totals come from counting through the combat's callbacks, while
				// shots and debris are read directly from their collections.
				if (World.Instance.CurrentCombat != null)
				{
					int shipCount = 0;
					// The counting callbacks visit every ship and flock.
					World.Instance.CurrentCombat.DoForShips(delegate(Ship ship)
					{
						shipCount++;
					});
					int flockCount = 0;
					World.Instance.CurrentCombat.DoForFlocks(delegate(Flock flock)
					{
						flockCount++;
					});
					int shotCount = World.Instance.CurrentCombat.Shots.Count;
					int debrisCount = World.Instance.CurrentCombat.DebrisObjects.Count;
					stringBuilder.Append("Ships:").Append(shipCount);
					stringBuilder.Append(", Flocks:").Append(flockCount);
					stringBuilder.Append(", Shots:").Append(shotCount);
					stringBuilder.Append(", Debris:").Append(debrisCount);
					stringBuilder.AppendLine();
					// The player position is printed relative to the top-left of
					// PartitionedSpace.OverallWorldAreaRectangle. For example, X 5000 with Left
					// -20000 prints 25000.
					stringBuilder.Append("PlayerShip.PartitionedWorldLocation:").Append(World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint().X - PartitionedSpace.OverallWorldAreaRectangle.Left).Append(",").Append(World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint().Y - PartitionedSpace.OverallWorldAreaRectangle.Top).AppendLine();
				}
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("------------- MEMORY -----------------");
				// GC.GetTotalMemory(false) reads the managed heap size without forcing a
				// collection. The two collection counts are for generation 0 and for the highest
				// generation.
				stringBuilder.Append("Managed Memory: ").Append(GC.GetTotalMemory(false).ToString("#,##0")).Append(" / Max Gen: ").Append(GC.MaxGeneration.ToString()).Append(" / Collect0: ").Append(GC.CollectionCount(0).ToString()).Append(" / CollectMax: ").AppendLine(GC.CollectionCount(GC.MaxGeneration).ToString());
				stringBuilder.Append("Active Images In Unmanaged Mem: ").Append(activeImageCount.ToString("#,##0")).Append(" / Inactive: ").Append(inactiveImageCount.ToString("#,##0")).Append(" / Custom: ").Append(customImageCount.ToString("#,##0")).Append(" / Permanent: ").Append(permanentImageCount.ToString("#,##0")).Append(" / Texture Loads: ").AppendLine(GameImage.LoadedTextureCallCounts.ToString("#,##0"));
				stringBuilder.Append("NV: ").Append(DelayedRenderer.matNormalVectors.Count.ToString("#,##0")).Append(" ND: ").Append(DelayedRenderer.matNormalDelayeds.Count.ToString("#,##0")).Append(" NI: ").Append(DelayedRenderer.matNormalImmediates.Count.ToString("#,##0")).Append(" A: ").Append(DelayedRenderer.matAdditives.Count.ToString("#,##0")).Append(" E: ").Append(DelayedRenderer.matExperimentals.Count.ToString("#,##0")).Append(" H: ").Append(DelayedRenderer.matHSVs.Count.ToString("#,##0")).Append(" HA: ").Append(DelayedRenderer.matHSVAdditives.Count.ToString("#,##0")).Append(" IA: ").Append(DelayedRenderer.matInverseAdditives.Count.ToString("#,##0")).Append(" IAA: ").Append(DelayedRenderer.matInverseAdditiveWithAlphas.Count.ToString("#,##0")).Append(" IS: ").Append(DelayedRenderer.matInverseSubtractives.Count.ToString("#,##0")).Append(" M: ").Append(DelayedRenderer.matMultiplicatives.Count.ToString("#,##0")).Append(" PB: ").Append(DelayedRenderer.matPartialBlends.Count.ToString("#,##0")).AppendLine();
				stringBuilder.AppendLine("------------- COMMANDS -----------------");
				stringBuilder.Append("Total Ability Uses: ").Append(this.TotalQueuedAbilityUsesThisSession.ToString("#,##0")).Append(" / Current Queue: ").Append(this.queuedAbilityUses.Count.ToString("#,##0")).Append(" / Current Waiting-on-response: ").AppendLine(this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count.ToString("#,##0"));
				stringBuilder.Append("Run status: ").Append(this.RunStatus.ToString());
				stringBuilder.AppendLine("------------- MISC STATS -----------------");
				// These counter lines appear only once the matching counters are above zero, which
				// keeps the section short in single-player runs.
				if (Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus > 0L)
				{
					stringBuilder.Append("Skipped Frames While Application Did Not Have Focus: ").AppendLine(Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus.ToString("#,##0"));
				}
				if (Game.NumberEntityUpdatesInMultiplayer > 0L || Game.NumberAbilityUsesInMultiplayer > 0L)
				{
					stringBuilder.Append("MP Entity Updates: ").Append(Game.NumberEntityUpdatesInMultiplayer.ToString("#,##0")).Append(" MP Ability Uses: ").AppendLine(Game.NumberAbilityUsesInMultiplayer.ToString("#,##0"));
				}
				// A missing music or ambient track prints "None" instead of a file name.
				stringBuilder.Append("Music: ").Append((this.currentMusic == null) ? "None" : this.currentMusic.PartialFilename).Append(" / Ambient: ").Append((this.currentAmbientTrack == null) ? "None" : this.currentAmbientTrack.PartialFilename).Append(" / Disk Theads: ").AppendLine(this.inProgressWWWCount.ToString());
				stringBuilder.Append("Screen: ").Append(this.ActualWidth).Append("x").Append(this.ActualHeight).Append(" / Viewport: ").Append(this.ViewportWidth).Append("x").AppendLine(this.ViewportHeight.ToString());
				stringBuilder.Append("Viewport Center: ").Append(this.ViewportCenterX.ToString()).Append("x").Append(this.ViewportCenterY.ToString()).Append(" Fades Active: ").Append(this.QueuedCrossChunkEffects.Count.ToString()).Append(" Zoom: ").Append(this.Zoom.ToString()).Append(" Diffuse: ").Append(this.renderer.UseDiffuseOffset.ToString()).Append(",").AppendLine(this.renderer.BaseUseDiffuseAlternative.ToString());
				// The hover readouts are skipped at GameStart. Each hover target prints "null"
				// when unset, or otherwise its type plus whatever identifying fields are listed.
				if (Game.Instance.RunStatus != RunStatus.GameStart)
				{
					stringBuilder.AppendLine("------------- GAME STATE -----------------");
					stringBuilder.Append("MetaMapNodeBeingHoveredOver_Tooltip: ");
					if (this.MetaMapNodeBeingHoveredOver_Tooltip == null)
					{
						stringBuilder.Append("null").AppendLine();
					}
					else
					{
						stringBuilder.Append(this.MetaMapNodeBeingHoveredOver_Tooltip.TypeData.Type.ToString()).Append(",").Append(this.MetaMapNodeBeingHoveredOver_Tooltip.PrimaryKeyID).Append(",").Append(this.MetaMapNodeBeingHoveredOver_Tooltip.WorkingInt).AppendLine();
					}
					stringBuilder.Append("ShipBeingHoveredOver: ");
					if (this.ShipBeingHoveredOver == null)
					{
						stringBuilder.Append("null").AppendLine();
					}
					else
					{
						stringBuilder.Append(this.ShipBeingHoveredOver.Design.TypeData.Type.ToString()).Append(",").Append(this.ShipBeingHoveredOver.PrimaryKeyID);
						// The distance from the player ship is added only when a combat and its
						// player ship both exist.
						if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null)
						{
							stringBuilder.Append(",").Append(World.Instance.CurrentCombat.PlayerShip.GetDistanceTo(this.ShipBeingHoveredOver, false));
						}
						stringBuilder.AppendLine();
					}
					stringBuilder.Append("ShotBeingHoveredOver: ");
					if (this.ShotBeingHoveredOver == null)
					{
						stringBuilder.Append("null").AppendLine();
					}
					else
					{
						stringBuilder.Append(this.ShotBeingHoveredOver.TypeData.Type.ToString()).AppendLine();
					}
					stringBuilder.Append("DebrisBeingHoveredOver: ");
					if (this.DebrisBeingHoveredOver == null)
					{
						stringBuilder.Append("null").AppendLine();
					}
					else
					{
						stringBuilder.Append(this.DebrisBeingHoveredOver.TypeData.Type.ToString()).AppendLine();
					}
					stringBuilder.Append("SystemBeingHoveredOver: ");
					if (this.SystemBeingHoveredOver == null)
					{
						stringBuilder.Append("null").AppendLine();
					}
					else
					{
						stringBuilder.Append(this.SystemBeingHoveredOver.TypeData.Type.ToString()).AppendLine();
					}
					stringBuilder.Append("DebugKerning: ");
					stringBuilder.Append(Game.Instance.DebugKerningX);
					stringBuilder.Append(",");
					stringBuilder.Append(Game.Instance.DebugKerningY);
					stringBuilder.AppendLine();
				}
				stringBuilder.AppendLine();
				// The generated sections are appended after DebugText, so race or game messages
				// stay at the top of the overlay.
				debugTextToShow = this.DebugText + stringBuilder.ToString();
			}
			else if (this.NetworkOutputOn)
			{
				// Network mode shows DebugText followed by the client and server performance
				// strings under their own banners.
				debugTextToShow = string.Concat(new string[]
				{
					this.DebugText,
					"\n\n**************CLIENT**************\n",
					NetworkClientWrapper.Instance.GetPerformanceString(),
					"\n**************SERVER**************\n",
					NetworkServerWrapper.Instance.GetPerformanceString()
				});
			}
			else
			{
				debugTextToShow = this.DebugText;
			}
			// The cached string is what the draw below uses until the next 200 ms rebuild.
			this.lastDebugText = debugTextToShow;
		}
		// An empty cache means nothing is drawn. Otherwise the text is drawn at (10,10) in screen
		// units, autosized to a width of ActualWidth minus 10.
		if (this.lastDebugText != "")
		{
			this.renderer.DrawSpriteTextAutosized(this.lastDebugText, 10, 10, Mathf.FloorToInt((float)(this.ActualWidth - 10)), 0, 0, AnchorLocation.DownLeft, ColorMath.LightGray, BitmapFontType.SommetBlackTinyPlain, 12f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.DebugText, false, Game.defPanelTextWhite, DrawLayer.DebugText);
		}
	}

	private void WriteDebugBuildingProgessTo(StringBuilder debugStringBuilder)
	{
	}

	/// <summary>
	/// The viewport fields behind these getters are written only by RecalculateViewport. ViewportX
	/// and ViewportY are the top-left corner of ViewportRectangle in world units.
	/// </summary>
	public int ViewportX
	{
		get
		{
			return this.viewportX;
		}
	}

	public int ViewportY
	{
		get
		{
			return this.viewportY;
		}
	}

	public int ViewportWidth
	{
		get
		{
			return this.viewportWidth;
		}
	}

	public int ViewportHeight
	{
		get
		{
			return this.viewportHeight;
		}
	}

	/// <summary>
	/// This returns the rounded center, which RecalculateViewport refreshes only outside GameStart;
	/// at GameStart it keeps its last value even if the actual center moves.
	/// </summary>
	public int ViewportCenterX
	{
		get
		{
			return this.viewportCenterXRounded;
		}
	}

	public int ViewportCenterY
	{
		get
		{
			return this.viewportCenterYRounded;
		}
	}

	/// <summary>
	/// The requested center is not final: RecalculateViewport may still pan it to keep the player
	/// ship in view, and will clamp it to the current bounds.
	/// </summary>
	public void CenterViewportOn(int X, int Y)
	{
		this.viewportCenterXActual = (float)X;
		this.viewportCenterYActual = (float)Y;
		this.RecalculateViewport();
	}

	/// <summary>
	/// In combat the bounds are the player ship's position plus or minus 6000 horizontally and 4800
	/// vertically. For example, a ship at (10000,2000) gives X 4000..16000 and Y -2800..6800.
	/// Outside combat the box is fixed at X 176..3176 and Y -60..1140. A combat with no player ship
	/// returns early and leaves both the center and the stored bounds unchanged.
	/// </summary>
	public void ClampViewportCenter()
	{
		ZenmevelPoint boundsCenter;
		int rangeLeft;
		int rangeRight;
		int rangeUp;
		int rangeDown;
		if (World.Instance.CurrentCombat != null)
		{
			if (World.Instance.CurrentCombat.PlayerShip == null)
			{
				return;
			}
			boundsCenter = World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint();
			rangeLeft = 6000;
			rangeRight = 6000;
			rangeUp = 4800;
			rangeDown = 4800;
		}
		else
		{
			boundsCenter.X = 1576;
			boundsCenter.Y = 640;
			rangeLeft = 1400;
			rangeRight = 1600;
			rangeUp = 700;
			rangeDown = 500;
		}
		this.MinViewportCenterX = boundsCenter.X - rangeLeft;
		this.MaxViewportCenterX = boundsCenter.X + rangeRight;
		this.MinViewportCenterY = boundsCenter.Y - rangeUp;
		this.MaxViewportCenterY = boundsCenter.Y + rangeDown;
		// All four ranges are positive constants, so Min is always below Max and the order of
		// these checks cannot conflict.
		if (this.viewportCenterXActual > (float)this.MaxViewportCenterX)
		{
			this.viewportCenterXActual = (float)this.MaxViewportCenterX;
		}
		if (this.viewportCenterXActual < (float)this.MinViewportCenterX)
		{
			this.viewportCenterXActual = (float)this.MinViewportCenterX;
		}
		if (this.viewportCenterYActual > (float)this.MaxViewportCenterY)
		{
			this.viewportCenterYActual = (float)this.MaxViewportCenterY;
		}
		if (this.viewportCenterYActual < (float)this.MinViewportCenterY)
		{
			this.viewportCenterYActual = (float)this.MinViewportCenterY;
		}
	}

	/// <summary>
	/// Only the actual center is set here; the caller must run RecalculateViewport for the rounded
	/// center and rectangle to follow. A missing player ship, or a missing home fleet outside
	/// combat, makes the call a no-op.
	/// </summary>
	public void CenterOnPlayerFlagship()
	{
		if (World.Instance.CurrentCombat != null)
		{
			if (World.Instance.CurrentCombat.PlayerShip == null)
			{
				return;
			}
			this.viewportCenterXActual = World.Instance.CurrentCombat.PlayerShip.WorldLocation.x;
			this.viewportCenterYActual = World.Instance.CurrentCombat.PlayerShip.WorldLocation.y;
		}
		else
		{
			MetaMapNode homeFleet = World.Instance.GetHomeFleet();
			if (homeFleet == null)
			{
				return;
			}
			this.viewportCenterXActual = homeFleet.Location.x;
			this.viewportCenterYActual = homeFleet.Location.y;
		}
	}

	/// <summary>
	/// The order of steps matters. Snap and pan adjust the actual center, clamping then bounds it,
	/// and only after that are the size, rounded center and rectangle derived, so every later
	/// reader sees consistent values.
	/// </summary>
	public void RecalculateViewport()
	{
		bool isInGame = Game.Instance.RunStatus != RunStatus.GameStart;
		bool isInCombat = World.Instance.CurrentCombat != null;
		// The CenterOnFlagship bind, or a change between in-game and out-of-game or in and out of
		// combat, snaps the camera back onto the flagship. The Last* flags are updated only here, so
		// each transition triggers just one snap.
		if (this.ActiveKeyBinds[(int)KeyBind.CenterOnFlagship] != InputSource.None || isInGame != this.LastFrameWasInGame || isInCombat != this.LastFrameWasInCombat)
		{
			this.CenterOnPlayerFlagship();
			this.LastFrameWasInGame = isInGame;
			this.LastFrameWasInCombat = isInCombat;
		}
		// By default the keep-in rectangle is the whole screen. While a turn's action display is
		// still counting down, it is inset by 400 on the left and right and by 200 on the top and
		// bottom; on a 1920x1080 screen that leaves 1120x680 starting at (400,200).
		bool keepPlayerShipInRectangle = false;
		ZenmevelRectangle keepInRectangle;
		keepInRectangle.X = 0;
		keepInRectangle.Y = 0;
		keepInRectangle.Width = this.ActualWidth;
		keepInRectangle.Height = this.ActualHeight;
		ZenmevelPoint playerShipScreenPoint = ZenmevelPoint.ZeroZeroPoint;
		if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0f && World.Instance.CurrentCombat.PlayerShip != null)
		{
			keepPlayerShipInRectangle = true;
			keepInRectangle.X += 400;
			keepInRectangle.Width -= 800;
			keepInRectangle.Y += 200;
			keepInRectangle.Height -= 400;
			// playerShipScreenPoint is the ship's position in screen coordinates. When the ship is
			// inside the inset rectangle, all four differences below are zero or negative and no
			// pan happens.
			playerShipScreenPoint = this.PointToCursor(World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint());
		}
		// Each edge the ship overshoots pans the center toward the ship by a frame-rate-scaled
		// amount from Helper_GetAmountForFastPan, so the camera eases after the ship instead of
		// jumping.
		if (keepPlayerShipInRectangle)
		{
			int distanceOutside = keepInRectangle.X - playerShipScreenPoint.X;
			if (distanceOutside > 0)
			{
				this.viewportCenterXActual = this.viewportCenterXActual - this.Helper_GetAmountForFastPan((float)distanceOutside);
			}
			distanceOutside = keepInRectangle.Y - playerShipScreenPoint.Y;
			if (distanceOutside > 0)
			{
				this.viewportCenterYActual = this.viewportCenterYActual - this.Helper_GetAmountForFastPan((float)distanceOutside);
			}
			distanceOutside = playerShipScreenPoint.X - keepInRectangle.Right;
			if (distanceOutside > 0)
			{
				this.viewportCenterXActual = this.viewportCenterXActual + this.Helper_GetAmountForFastPan((float)distanceOutside);
			}
			distanceOutside = playerShipScreenPoint.Y - keepInRectangle.Bottom;
			if (distanceOutside > 0)
			{
				this.viewportCenterYActual = this.viewportCenterYActual + this.Helper_GetAmountForFastPan((float)distanceOutside);
			}
		}
		// Clamping after the pan means the pan can never carry the center outside the allowed
		// bounds.
		this.ClampViewportCenter();
		// The viewport size in world units is the screen size divided by zoom. For example, a
		// 1920-wide screen at zoom 0.5 covers 3840 world units.
		this.viewportWidth = Mathf.RoundToInt((float)this.ActualWidth / this.zoom);
		this.viewportHeight = Mathf.RoundToInt((float)this.ActualHeight / this.zoom);
		if (this.RunStatus != RunStatus.GameStart)
		{
			this.viewportCenterXRounded = Mathf.RoundToInt(this.viewportCenterXActual);
			this.viewportCenterYRounded = Mathf.RoundToInt(this.viewportCenterYActual);
		}
		// The rectangle is centered on the rounded center, and the shift by one halves the size.
		// For example, center X 1000 with width 3840 gives X = 1000 - 1920 = -920.
		this.ViewportRectangle = ZenmevelRectangle.Create(this.viewportCenterXRounded - (this.viewportWidth >> 1), this.viewportCenterYRounded - (this.viewportHeight >> 1), this.viewportWidth, this.viewportHeight);
		this.viewportX = this.ViewportRectangle.X;
		this.viewportY = this.ViewportRectangle.Y;
		// This runs last so the mouse's world point is computed from the rectangle just set.
		ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
	}

	/// <summary>
	/// The speed is the overshoot divided by 0.33, per second, with a floor of 50; the frame's step
	/// is that speed times GameDeltaTime, capped at the full overshoot so it never passes the edge.
	/// For example, a 100 overshoot at delta 0.016 gives about 303 per second and a 4.85 step,
	/// while a 10 overshoot uses the floor of 50 and gives a 0.8 step.
	/// </summary>
	private float Helper_GetAmountForFastPan(float TotalDesiredMovement)
	{
		double panSpeed = (double)(TotalDesiredMovement / 0.33f);
		if (panSpeed < 50.0)
		{
			panSpeed = 50.0;
		}
		double panStep = panSpeed * (double)Game.Instance.GameDeltaTime;
		if (panStep > (double)TotalDesiredMovement)
		{
			panStep = (double)TotalDesiredMovement;
		}
		return (float)panStep;
	}

	/// <summary>
	/// Smaller zoom values are further out, so this is the lower limit that SetZoomInner applies:
	/// 0.35 while the meta map is drawn and 0.15 otherwise. The upper limit is 1.
	/// </summary>
	public static float MaxZoom
	{
		get
		{
			if (Game.Instance.GetShouldDrawMetaMap())
			{
				return 0.35f;
			}
			return 0.15f;
		}
	}

	public float Zoom
	{
		get
		{
			return this.zoom;
		}
	}

	/// <summary>
	/// IsForZoomIn is compared with whether the target lies above the current zoom. When a target
	/// zoom is running in the requested direction, the target is returned so a further step can
	/// build on where the zoom is heading; in every other case the current zoom is returned.
	/// </summary>
	public float GetAdditiveZoom(bool IsForZoomIn)
	{
		if (this.isTargetZooming)
		{
			if (this.Zoom < this.targetZoom == IsForZoomIn)
			{
				return this.targetZoom;
			}
			return this.zoom;
		}
		else
		{
			return this.zoom;
		}
	}

	/// <summary>
	/// The cursor's screen point is stored as the anchor for a later non-centered zoom.
	/// GoImmediately drops any pending target and applies the value at once as a center zoom.
	/// Otherwise only the target, its speed and the centering choice are stored, and CheckZoom
	/// moves toward the target over later frames.
	/// </summary>
	public void SetZoomWithSpeed(float value, bool GoImmediately, bool CenterZoom, float Speed)
	{
		this.nonCenterZoomScreenPoint = ZenmevelMouseInput.Instance.ScreenPoint;
		if (GoImmediately)
		{
			this.targetZoom = 0f;
			this.targetZoomSpeed = 0f;
			this.isTargetZooming = false;
			this.isCenterZooming = true;
			this.SetZoomInner(value);
			return;
		}
		this.targetZoom = value;
		this.targetZoomSpeed = Speed;
		this.isTargetZooming = true;
		this.isCenterZooming = CenterZoom;
	}

	/// <summary>
	/// Any value is clamped into the range from MaxZoom to 1 before the viewport is recalculated.
	/// For example, 1.2 becomes 1, and 0.1 becomes 0.15 or 0.35 depending on whether the meta map
	/// is shown.
	/// </summary>
	private void SetZoomInner(float value)
	{
		this.zoom = value;
		if (this.zoom > 1f)
		{
			this.zoom = 1f;
		}
		if (this.zoom < Game.MaxZoom)
		{
			this.zoom = Game.MaxZoom;
		}
		this.RecalculateViewport();
	}

	/// <summary>
	/// No zoom input or target progress is processed while loading, during cross-chunk effects,
	/// while any popup is due to draw, or while any GUI window is open.
	/// </summary>
	public void CheckZoom()
	{
		if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
		{
			return;
		}
		if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, false, false))
		{
			return;
		}
		// Direct zoom input (the SmoothZoomIn or SmoothZoomOut bind) cancels any target zoom in
		// progress. The ZoomAtDoubleSpeed bind doubles the speed.
		bool zoomInBindActive = this.ActiveKeyBinds[(int)KeyBind.SmoothZoomIn] == InputSource.Keyboard || this.ActiveKeyBinds[(int)KeyBind.SmoothZoomIn] == InputSource.Mouse;
		bool zoomOutBindActive = this.ActiveKeyBinds[(int)KeyBind.SmoothZoomOut] == InputSource.Keyboard || this.ActiveKeyBinds[(int)KeyBind.SmoothZoomOut] == InputSource.Mouse;
		if (zoomInBindActive || zoomOutBindActive)
		{
			this.targetZoom = 0f;
			this.targetZoomSpeed = 0f;
			this.isTargetZooming = false;
			float directZoomStep = this.GameSettings.KeyboardDirectZoomSpeed;
			if (this.ActiveKeyBinds[(int)KeyBind.ZoomAtDoubleSpeed] != InputSource.None)
			{
				directZoomStep *= 2f;
			}
			// Below zoom 0.5 the step shrinks in proportion to zoom. For example, at zoom 0.25 it
			// is half the configured speed, which gives finer steps when zoomed far out.
			if (this.zoom < 0.5f)
			{
				directZoomStep *= this.zoom / 0.5f;
			}
			// Game time accumulates until at least 0.032 s has passed, and the step is then
			// multiplied by the accumulated time, so the zoom rate per second does not depend on
			// frame rate. For example, speed 1 at zoom 0.8 over two 0.016 frames gives a step of
			// 0.032.
			this.accumulatedCheckZoomTicks += World.Instance.GetGameDeltaTime(false);
			if ((double)this.accumulatedCheckZoomTicks < 0.032)
			{
				return;
			}
			directZoomStep *= this.accumulatedCheckZoomTicks;
			// A non-positive step returns without resetting the accumulator, so the elapsed time
			// carries over to the next call.
			if (directZoomStep <= 0f)
			{
				return;
			}
			this.accumulatedCheckZoomTicks = 0f;
			if (zoomInBindActive)
			{
				// The world point under the cursor is measured before and after the zoom, and the
				// center is shifted by the difference so that same point stays under the cursor.
				// For example, a point at (500,300) before and (520,310) after moves the center by
				// (-20,-10).
				ZenmevelPoint worldPointBeforeZoom = this.PointFromCursor(ZenmevelMouseInput.Instance.ScreenPoint);
				this.SetZoomInner(this.Zoom + directZoomStep);
				if (this.GameSettings.KeyboardZoomInCenterOnCursor)
				{
					ZenmevelPoint worldPointAfterZoom = this.PointFromCursor(ZenmevelMouseInput.Instance.ScreenPoint);
					int newCenterX = this.ViewportCenterX + (worldPointBeforeZoom.X - worldPointAfterZoom.X);
					int newCenterY = this.ViewportCenterY + (worldPointBeforeZoom.Y - worldPointAfterZoom.Y);
					this.CenterViewportOn(newCenterX, newCenterY);
					return;
				}
			}
			else
			{
				// Zooming out through the held bind always keeps the current center; only zooming
				// in can anchor on the cursor.
				this.SetZoomInner(this.Zoom - directZoomStep);
			}
			return;
		}
		if (!this.isTargetZooming)
		{
			return;
		}
		float targetZoomStep = this.targetZoomSpeed;
		if (this.zoom < 0.5f)
		{
			targetZoomStep *= this.zoom / 0.5f;
		}
		this.accumulatedCheckZoomTicks += World.Instance.GetGameDeltaTime(false);
		if ((double)this.accumulatedCheckZoomTicks < 0.032)
		{
			return;
		}
		targetZoomStep *= this.accumulatedCheckZoomTicks;
		if (targetZoomStep <= 0f)
		{
			return;
		}
		this.accumulatedCheckZoomTicks = 0f;
		// Zooming in moves toward the target and never past it. Reaching the target ends the
		// target zoom, and a non-centered zoom then re-anchors on the screen point saved by
		// SetZoomWithSpeed.
		if (this.Zoom < this.targetZoom)
		{
			ZenmevelPoint worldPointBeforeZoom = this.PointFromCursor(this.nonCenterZoomScreenPoint);
			float newZoom = this.Zoom + targetZoomStep;
			if (newZoom >= this.targetZoom)
			{
				newZoom = this.targetZoom;
			}
			this.SetZoomInner(newZoom);
			if (newZoom >= this.targetZoom)
			{
				this.targetZoom = 0f;
				this.targetZoomSpeed = 0f;
				this.isTargetZooming = false;
			}
			if (!this.isCenterZooming)
			{
				ZenmevelPoint worldPointAfterZoom = this.PointFromCursor(this.nonCenterZoomScreenPoint);
				int newCenterX = this.ViewportCenterX + (worldPointBeforeZoom.X - worldPointAfterZoom.X);
				int newCenterY = this.ViewportCenterY + (worldPointBeforeZoom.Y - worldPointAfterZoom.Y);
				this.CenterViewportOn(newCenterX, newCenterY);
				return;
			}
		}
		else
		{
			// Zooming out always keeps the center and turns center zooming back on. Once the zoom
			// reaches or drops below the target, it is set to the target exactly and the target
			// zoom ends.
			this.SetZoomInner(this.Zoom - targetZoomStep);
			this.isCenterZooming = true;
			if (this.Zoom <= this.targetZoom)
			{
				this.SetZoomInner(this.targetZoom);
				this.targetZoom = 0f;
				this.targetZoomSpeed = 0f;
				this.isTargetZooming = false;
			}
		}
	}

	/// <summary>
	/// Render scaling is enabled only when zoomed out below 1. The no-zoom variant turns scaling
	/// off for screen-space drawing but still keeps RenderScale in step with zoom.
	/// </summary>
	public void ApplyZoomTransform()
	{
		this.renderer.UseRenderScale = (this.zoom < 1f);
		this.renderer.RenderScale = this.zoom;
	}

	public void ApplyNoZoomTransform()
	{
		this.renderer.UseRenderScale = false;
		this.renderer.RenderScale = this.zoom;
	}

	/// <summary>
	/// The windows are checked in a fixed order and the first one due to draw next GUI frame is
	/// returned, so that order decides which window is reported when several are open. If none is
	/// open, the result is null.
	/// </summary>
	public AbstractZenmevelWindow GetBlockingWindowShowing()
	{
		if (PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return PoliticsWindow.Instance;
		}
		if (ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return ContractsOrPoliticalDealsWindow.Instance;
		}
		if (BribesWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return BribesWindow.Instance;
		}
		if (RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return RaceRelationsWindow.Instance;
		}
		if (RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return RaceAttitudeBarGraphWindow.Instance;
		}
		if (PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return PostContractResultsWindow.Instance;
		}
		if (NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return NodeSummaryWindow.Instance;
		}
		if (NotificationHistoryWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return NotificationHistoryWindow.Instance;
		}
		if (FlagshipCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return FlagshipCustomizationWindow.Instance;
		}
		if (LogbookWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return LogbookWindow.Instance;
		}
		if (AdviserWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return AdviserWindow.Instance;
		}
		if (FederationWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return FederationWindow.Instance;
		}
		if (PopulationGraphWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return PopulationGraphWindow.Instance;
		}
		if (FleetGraphWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return FleetGraphWindow.Instance;
		}
		if (TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return TechnologyWindow.Instance;
		}
		if (InventoryWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return InventoryWindow.Instance;
		}
		if (PlanetaryHealthGraphWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return PlanetaryHealthGraphWindow.Instance;
		}
		if (CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return CreditsWindow.Instance;
		}
		if (ShipTypeDetailsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return ShipTypeDetailsWindow.Instance;
		}
		if (AlienBleatsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return AlienBleatsWindow.Instance;
		}
		if (TipsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return TipsWindow.Instance;
		}
		if (RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return RacialPowerGridWindow.Instance;
		}
		if (ArmadaManagementWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return ArmadaManagementWindow.Instance;
		}
		return null;
	}

	/// <summary>
	/// This pans the view when the cursor sits within one pixel of a screen edge. It is ignored
	/// without focus, while narrative pages are queued, while a blocking window or popup shows, and
	/// at GameStart.
	/// </summary>
	public void MouseScroll()
	{
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(false, false))
		{
			return;
		}
		if (World.Instance.QueuedNarrativePages.Count > 0)
		{
			return;
		}
		if (Game.Instance.GetBlockingWindowShowing() != null)
		{
			return;
		}
		if (this.RunStatus == RunStatus.GameStart)
		{
			return;
		}
		// Edge panning runs when it is generally allowed, or when the fullscreen-only option is
		// set and the game is fullscreen.
		if (!this.GameSettings.AllowEdgePanning && (!this.GameSettings.AllowEdgePanningInFullscreenMode || !this.GameSettings.IsFullscreen))
		{
			return;
		}
		if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		// The step is in world units: BasePanSpeed times delta divided by zoom, rounded up, with a
		// minimum of 1. For example, speed 1000, delta 0.016 and zoom 0.5 give 32, so the
		// on-screen pan speed stays the same at any zoom.
		int panStep = Mathf.CeilToInt(this.GameSettings.BasePanSpeed * World.Instance.GetGameDeltaTime(false) / this.Zoom);
		if (panStep < 1)
		{
			panStep = 1;
		}
		int newCenterX = this.ViewportCenterX;
		int newCenterY = this.ViewportCenterY;
		if (ZenmevelMouseInput.Instance.ScreenPoint.X <= 1)
		{
			newCenterX -= panStep;
		}
		else if (ZenmevelMouseInput.Instance.ScreenPoint.X >= this.ActualWidth - 1)
		{
			newCenterX += panStep;
		}
		if (ZenmevelMouseInput.Instance.ScreenPoint.Y <= 1)
		{
			newCenterY -= panStep;
		}
		else if (ZenmevelMouseInput.Instance.ScreenPoint.Y >= this.ActualHeight - 1)
		{
			newCenterY += panStep;
		}
		// CenterViewportOn, and with it the full recalculation, runs only when the cursor is
		// actually at an edge.
		if (newCenterX != this.ViewportCenterX || newCenterY != this.ViewportCenterY)
		{
			this.CenterViewportOn(newCenterX, newCenterY);
		}
	}

	/// <summary>
	/// With ReturnFalseIfWindowed set and the game windowed, the result is always false whatever
	/// the focus. In all other cases the result is simply the opposite of ApplicationHasFocus.
	/// </summary>
	public static bool GetApplicationShouldActAsIfItDoesNotHaveFocus(bool ConsiderAutoPauseDisablingToggle, bool ReturnFalseIfWindowed)
	{
		if (Game.Instance != null && Game.Instance.GameSettings != null && ReturnFalseIfWindowed && !Game.Instance.GameSettings.IsFullscreen)
		{
			return false;
		}
		return !Game.ApplicationHasFocus;
	}

	/// <summary>
	/// The textbox texture is applied to the normal, active and focused states of the text field.
	/// All three are checked on every call so each gets its chance to load, and the finished flag
	/// is set only once all three are ready, so the method retries until then.
	/// </summary>
	public void InitializeGUIIfNotInitialized()
	{
		if (this.hasFinishedInitializingGUI)
		{
			return;
		}
		bool anyStateNotReady = false;
		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.normal, Game.Instance.guiTextboxActive))
		{
			anyStateNotReady = true;
		}
		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.active, Game.Instance.guiTextboxActive))
		{
			anyStateNotReady = true;
		}
		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.focused, Game.Instance.guiTextboxActive))
		{
			anyStateNotReady = true;
		}
		if (anyStateNotReady)
		{
			return;
		}
		this.hasFinishedInitializingGUI = true;
	}

	/// <summary>
	/// A null image fails. An image whose texture is not yet loaded is queued for loading and fails
	/// for now. Once loaded, the texture fills the background only if that background is still
	/// empty, so a background already set is never overwritten.
	/// </summary>
	private bool CheckForGUIImageInit_CustomStyleNormalBackground(int CustomStyle, GameImage Image)
	{
		if (Image == null)
		{
			return false;
		}
		if (Image.Texture == null)
		{
			Image.QueueForLoading();
			return false;
		}
		if (MainCameraLogic.Instance.CurrentSkin.customStyles[CustomStyle].normal.background == null)
		{
			MainCameraLogic.Instance.CurrentSkin.customStyles[CustomStyle].normal.background = Image.Texture;
		}
		return true;
	}

	private bool CheckForGUIImageInit_GUIStyleStateBackground(GUIStyleState State, GameImage Image)
	{
		if (Image == null)
		{
			return false;
		}
		if (Image.Texture == null)
		{
			Image.QueueForLoading();
			return false;
		}
		if (State.background == null)
		{
			State.background = Image.Texture;
		}
		return true;
	}

	/// <summary>
	/// The top-left is clamped so the rectangle fits on screen, with a top margin of 14. The
	/// minimum is applied before the maximum on each axis, so a rectangle larger than the screen
	/// ends up aligned to the bottom or right edge. For example, a height of 100 at Y 1050 on a
	/// 1080 screen moves to Y 980.
	/// </summary>
	public static ZenmevelPoint SnapPointToScreen(int DrawingRectangleWidth, int DrawingRectangleHeight, ZenmevelPoint DrawingRectangleCurrentTopLeft)
	{
		if (DrawingRectangleCurrentTopLeft.Y < 14)
		{
			DrawingRectangleCurrentTopLeft.Y = 14;
		}
		if (DrawingRectangleCurrentTopLeft.Y > Game.Instance.ActualHeight - DrawingRectangleHeight)
		{
			DrawingRectangleCurrentTopLeft.Y = Game.Instance.ActualHeight - DrawingRectangleHeight;
		}
		if (DrawingRectangleCurrentTopLeft.X < 0)
		{
			DrawingRectangleCurrentTopLeft.X = 0;
		}
		if (DrawingRectangleCurrentTopLeft.X > Game.Instance.ActualWidth - DrawingRectangleWidth)
		{
			DrawingRectangleCurrentTopLeft.X = Game.Instance.ActualWidth - DrawingRectangleWidth;
		}
		return DrawingRectangleCurrentTopLeft;
	}

	/// <summary>
	/// Black bars are drawn in screen units on the LetterboxingLow layer, each half of
	/// GameUnitsOffset thick and a little wider so no gap shows. Top and bottom bars appear only
	/// with a vertical offset, and left and right bars only with a horizontal one. At GameStart
	/// nothing is drawn unless OverrideGameStart is true.
	/// </summary>
	private void DrawLetterboxing(bool OverrideGameStart)
	{
		if (this.RunStatus == RunStatus.GameStart && !OverrideGameStart)
		{
			return;
		}
		int minWidth = Game.MIN_WIDTH;
		int minHeight = Game.MIN_HEIGHT;
		int leftRightBarWidth = this.GameUnitsOffsetX >> 1;
		int topBottomBarHeight = this.GameUnitsOffsetY >> 1;
		if (topBottomBarHeight > 0)
		{
			this.renderer.DrawLineHorizontal(this.GameUnitsOffsetX - 1, this.GameUnitsOffsetX + minWidth + 1, topBottomBarHeight - 1, ZenmevelLineType.Normal, (float)(topBottomBarHeight + 1), ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
			this.renderer.DrawLineHorizontal(this.GameUnitsOffsetX - 1, this.GameUnitsOffsetX + minWidth + 1, this.GameUnitsOffsetY + minHeight + topBottomBarHeight + 2, ZenmevelLineType.Normal, (float)(topBottomBarHeight + 2), ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
		}
		if (leftRightBarWidth > 0)
		{
			this.renderer.DrawLineVertical(leftRightBarWidth - 1, -1, this.ActualHeight + 1, ZenmevelLineType.Normal, (float)(leftRightBarWidth + 1), ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
			this.renderer.DrawLineVertical(this.GameUnitsOffsetX + minWidth + leftRightBarWidth + 2, -1, this.ActualHeight + 1, ZenmevelLineType.Normal, (float)(leftRightBarWidth + 2), ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
		}
	}

	/// <summary>
	/// This overload draws with a white diffuse, which leaves the image's own colors unchanged.
	/// </summary>
	public void DrawSingleWholeScreenBackgroundImage(UnityRenderer R, IGameImage background, DrawLayer DrawLayer)
	{
		this.DrawSingleWholeScreenBackgroundImage(R, background, ColorMath.White, DrawLayer);
	}

	/// <summary>
	/// BackgroundAlpha rises by GameDeltaTime each call, fading in over about one second, and is
	/// then held at 1. The scale is the larger of width/1920 and height/1080 so a 1920x1080 image
	/// covers the whole screen. For example, 1920x1200 gives 1.111, and any overhang extends past
	/// the right or bottom edge because the image is drawn from the upper left.
	/// </summary>
	public void DrawSingleWholeScreenBackgroundImage(UnityRenderer R, IGameImage background, Color Diffuse, DrawLayer DrawLayer)
	{
		if (BackgroundAlpha >= 1f)
		{
			BackgroundAlpha = 1f;
		}
		else
		{
			BackgroundAlpha += this.GameDeltaTime * 1f;
		}
		float scale = (float)this.ActualWidth / 1920f;
		if (scale * 1080f < (float)this.ActualHeight)
		{
			scale = (float)this.ActualHeight / 1080f;
		}
		R.DrawImageScaled(background, 0, 0, ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), ShaderType.Normal, 0f, 0f, scale, DrawFrom.UpperLeftScreen, DrawLayer);
	}
}
