/*
 * Draws the combat HUD, previews a ship's movement path, and runs per-turn ship bookkeeping. The
 * public top-corner entry turns current and maximum hull and shield values into 0..1 fractions.
 * The static corner renderer uses them to draw the frame and turn counter, then hands off to
 * RenderHullAndShieldBar. That method draws chunked bars and registers invisible buttons whose
 * delegates show tooltips and edit the home fleet's Next power levels within a 12-point budget.
 * Helper_PredictMovement steps the movement model on local copies of the ship's state and draws
 * the path as beams. The begin, before-turn and after-turn methods reset counters, age modifiers
 * and run system logic.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#endregion

public partial class Ship
{
    /// <summary>
    /// Returns true only when four checks all pass: fade-in time remains, the ship records a
    /// deployer ID, that ID resolves to a ship through Combat.GetShipByID, and that ship's design
    /// type is ShipType.InvisibleSpot. If any check fails, the method returns false.
    /// </summary>
    private bool GetIsWarpingInSim()
    {
        if (this.RemainingFadeInTime <= 0f)
            return false;
        // A negative DeployedByShipID means no deployer, so the lookup below is skipped.
        if (this.DeployedByShipID < 0)
            return false;
        Ship deployinShip = Combat.GetShipByID(this.DeployedByShipID);
        if (deployinShip == null)
            return false;
        if (deployinShip.Design.TypeData.Type != ShipType.InvisibleSpot)
            return false;
        return true;
    }
    /// <summary>
    /// Simulates about 2.5 seconds of movement toward the waypoint list without touching the ship.
    /// When R is given, it draws the predicted path. It returns whether the simulation reached the
    /// last waypoint.
    /// </summary>
    private bool Helper_PredictMovement(UnityRenderer R, List<ZenmevelPoint> TargetMovementPoints)
    {
        // If the ship cannot move or has no waypoints, it returns true at once and draws nothing,
        // as if the path end had been reached.
        double maxVelocity = this.GetMaxVelocity(true, false);
        if (maxVelocity <= 0 || TargetMovementPoints.Count <= 0)
            return true;

        // 2.5 s in 0.05 s steps gives about 50 iterations. The float accumulation can add or drop
        // one.
        float predictionDuration = 2.5f;//seconds
        float segmentStep = 0.05f;

        // nextLocation is the simulated position. oldLocation is the start of the beam not yet
        // drawn and only moves when a beam is drawn.
        Vector2 nextLocation = this.WorldLocation;
        Vector2 actualLocation = this.WorldLocation;
        Vector2 oldLocation = this.WorldLocation;

        // These are local copies of the ship's turning, angle and speed, so the prediction never
        // changes the real ship. turningVelocity is updated by ref on each step.
        double turningVelocity = this.CurrentTurningVelocityMultiplier;
        double angleRadians = this.CurrentAngleRadians;
        float currentVelocity = this.CurrentVelocity;

        bool targetPointIsAnEnd = false;
        int targetPointIndex = 0;

        for (float time = 0; time < predictionDuration; time += segmentStep)
        {
            // A waypoint counts as reached within the positioning collision radius plus 60. For a
            // radius of 40, that is 100 units.
            if (nextLocation.GetDistanceTo(TargetMovementPoints[targetPointIndex], false) 
                    <= this.Design.TypeData.CollisionRadiusPositioning + 60)
            {
                // On the last waypoint, the index stays put and the end flag is set. The flag is
                // never cleared, so the rest of the simulation steers at the final point.
                if (targetPointIndex >= TargetMovementPoints.Count - 1)
                {
                    targetPointIsAnEnd = true;
                }
                else
                {
                    targetPointIndex++;
                }
            }

            // The call gets the waypoints still ahead, counting the current one. For example, 3
            // points at index 1 passes 2.
            this.Helper_GetMovementPoint(segmentStep,
                false,
                TargetMovementPoints[targetPointIndex].ToVector2(),
                nextLocation,
                actualLocation,
                angleRadians,
                currentVelocity,
                maxVelocity,
                targetPointIsAnEnd,
                TargetMovementPoints.Count - targetPointIndex,
                true,
                ref turningVelocity,
                out _,
                out double deltaX,
                out double deltaY,
                out double newAngle,
                out double newVelocity);

            // The step's deltas are added to the current position, giving the position after this
            // segment.
            Vector2 actualNextLocation = nextLocation;
            actualNextLocation.x += (float)deltaX;
            actualNextLocation.y += (float)deltaY;

            // Beams are batched: one is drawn only once the Mat.VeryBasicWrongRange result between
            // the last drawn vertex and the new point exceeds 24. Many small steps therefore
            // become fewer, longer beams.
            if (R != null)
                if (Mat.VeryBasicWrongRange(oldLocation, actualNextLocation) > 24)
                {
                    ShotTypeData shotData = ShotType.TargetAngleDisplay.GetData();
                    // After the end is reached, beams run from the new point back to the old one
                    // in quarter-alpha white. Before that, they run forward in full white.
                    if (targetPointIsAnEnd)
                        Shot.DrawBeam(R, actualNextLocation, oldLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.WhiteQuarterA, shotData.Type, 0.4f, shotData.AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted);
                    else
                        Shot.DrawBeam(R, oldLocation, actualNextLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.White, shotData.Type, 0.4f, shotData.AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted);
                    oldLocation = actualNextLocation;
                }

            // The simulated state always advances, whether or not a beam was drawn this step.
            nextLocation = actualNextLocation;
            currentVelocity = (float)newVelocity;
            angleRadians = newAngle;
        }

        // After the loop, the undrawn tail is drawn if it is longer than 5, so short final
        // stretches still appear.
        if (R != null)
            if (Mat.VeryBasicWrongRange(oldLocation, nextLocation) > 5)
            {
                ShotTypeData shotData = ShotType.TargetAngleDisplay.GetData();
                if (targetPointIsAnEnd)
                    Shot.DrawBeam(R, nextLocation, oldLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.WhiteQuarterA, shotData.Type, 0.4f, shotData.AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted);
                else
                    Shot.DrawBeam(R, oldLocation, nextLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.White, shotData.Type, 0.4f, shotData.AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted);
            }

        return targetPointIsAnEnd;
    }

    /// <summary>
    /// Passes the ship's hull and shield as fractions, with an empty name. Each maximum is clamped
    /// to at least 1 so the division never divides by zero. For example, current 0 with max 0 gives
    /// 0/1 = 0.
    /// </summary>
    public void Helper_NonStaticRenderCombatTopCornerGUI(UnityRenderer R, bool flipX, int FlagshipIndex)
    {
        int maxShield = this.GetMaxShieldStrength();
        if (maxShield < 1)
            maxShield = 1;
        int maxHull = this.GetMaxHullStrength();
        if (maxHull < 1)
            maxHull = 1;
        Helper_RenderCombatTopCornerGUI(R, flipX, FlagshipIndex, "",
            (float)this.GetCurrentHullStrength() / (float)maxHull,
            (float)this.GetCurrentShieldStrength() / (float)maxShield);
    }

    /// <summary>
    /// Draws only for FlagshipIndex 0 to 4. Any other index returns before any transform change or
    /// drawing.
    /// </summary>
    private static void Helper_RenderCombatTopCornerGUI(UnityRenderer R, bool flipX, int FlagshipIndex, string Name, float HullPortion, float ShieldPortion)
    {
        if (FlagshipIndex < 0 || FlagshipIndex > 4)
            return;

        // Switches to the unzoomed screen transform for HUD drawing. Both branches call
        // ApplyZoomTransform before returning, which restores the zoom.
        Game.Instance.ApplyNoZoomTransform();
        // The flipped path draws only the frame pieces for index 0, namely the side strip and two
        // corners. It draws no bars or text.
        if (flipX)
        {
            if (FlagshipIndex == 0)
            {
                // The side strip starts at y 3 and is tiled to ActualHeight minus 152. On a
                // 1080-high screen that is 928.
                int heightOfBackground = Game.Instance.ActualHeight - 149 - 3;
                R.DrawImage(Game.imgCombatGUI_LeftSide, Game.Instance.ActualWidth - Game.imgCombatGUI_LeftSide.SpriteWidth, 3, ColorMath.White,
                ShaderType.Normal, 0, 0, true, false, 0, 0, Game.imgCombatGUI_LeftSide.SpriteWidth, heightOfBackground, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen, DrawLayer.Combat_GUIBackgroundLowestUnsorted);
            }
            if (FlagshipIndex == 0)
            {
                if (flipX)
                {
                    R.DrawImage(Game.imgCombatGUI_CornerBottomLeft, Game.Instance.ActualWidth - Game.imgCombatGUI_CornerBottomLeft.SpriteWidth, Game.Instance.ActualHeight - Game.imgCombatGUI_CornerBottomLeft.SpriteHeight,
                        ColorMath.White, ShaderType.Normal, 0, 0, true, false, false, DrawFrom.UpperLeftScreen, DrawLayer.Combat_GUIBackgroundMidUnsorted);
                    R.DrawImage(Game.imgCombatGUI_CornerTopRight, 0, 0,
                        ColorMath.White, ShaderType.Normal, 0, 0, true, false, false, DrawFrom.UpperLeftScreen, DrawLayer.Combat_GUIBackgroundMidUnsorted);
                }
            }
            Game.Instance.ApplyZoomTransform();
        }
        else
        {
            // Each flagship row is 54 px below the previous one, starting at 38. Index 2 gives
            // 146.
            int offsetDown = (38 + (54 * FlagshipIndex));

            if (flipX)
            {
                R.DrawSpriteText(Name, Game.Instance.ActualWidth - Game.imgCombatGUI_LeftSide.SpriteWidth - 65 + (FlagshipIndex > 0? 20: 0),
                3 + offsetDown -7, 14f, ColorMath.White, BitmapFontType.EarthADGradient, DrawIn.ScreenUnits, DrawLayer.Combat_ShipTitlesUnsorted);
            }
            else
            {
                string title;
                // A limit of 0 or less shows the current turn number. Otherwise it shows turns
                // left, for example max 20 at turn 7 shows 13.
                if (Combat.Scenario.GetData().MaxTurnsInBattleBeforeFail <= 0)
                    title = string.Format(Language.Current.GetValue("CombatTurns_NoLimit"), Combat.CurrentTurn);
                else
                    title = string.Format(Language.Current.GetValue("CombatTurns_Limit"), Combat.Scenario.GetData().MaxTurnsInBattleBeforeFail - Combat.CurrentTurn);

                R.DrawSpriteText(title, 50, 3 + offsetDown, 14f, ColorMath.White, BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.Combat_ShipTitlesUnsorted);
            }

            // The plate origin starts at 0,0. showForCalcs is only assigned in the unflipped
            // branch below, and its width is passed on as FlippedOffset.
            ZenmevelPoint HealthPlateDrawOrigin = ZenmevelPoint.ZeroZeroPoint;
            GameImage showForCalcs = null;
            if (flipX)
            {
            }
            else
            {
                // The hull and shield plate background sets both the stored mouse bounds and the
                // width used for flipped bar placement.
                showForCalcs = Game.imgPlayerHullShieldBarBackground;
                {
                    HealthPlateDrawOrigin = ZenmevelPoint.ZeroZeroPoint;

                    if (flipX)
                    {
                        HealthPlateDrawOrigin.X = Game.Instance.ActualWidth - showForCalcs.SpriteWidth;
                        HealthPlateDrawOrigin.Y = 0;
                        //Mouse so we don't have to recalc anything
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.X = HealthPlateDrawOrigin.X;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Y = HealthPlateDrawOrigin.Y;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Width = showForCalcs.SpriteWidth;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Height = showForCalcs.SpriteHeight;
                    }
                    else
                    {
                        HealthPlateDrawOrigin.X = 0;
                        HealthPlateDrawOrigin.Y = 0;
                        //Mouse so we don't have to recalc anything
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.X = HealthPlateDrawOrigin.X;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Y = HealthPlateDrawOrigin.Y;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Width = showForCalcs.SpriteWidth;
                        Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Height = showForCalcs.SpriteHeight;
                    }
                    // The plate is drawn at the position just stored in
                    // BoundsOfLastPlayerHealthPlateDraw, so the drawing and the stored bounds
                    // match.
                    R.DrawImage(showForCalcs, Game.Instance.BoundsOfLastPlayerHealthPlateDraw.X, Game.Instance.BoundsOfLastPlayerHealthPlateDraw.Y,
                        ColorMath.White, ShaderType.Normal, 0, 0,
                        flipX,
                        false,
                        false, DrawFrom.UpperLeftScreen, DrawLayer.Combat_ShipBarBackgroundsUnsorted);
                }
            }

            // The bars are shifted after the plate is drawn: 54 px down per index and 20 px right
            // for any index above 0. Index 2 puts the bars at y +108, x +20.
            HealthPlateDrawOrigin.Y += (54 * FlagshipIndex);
            HealthPlateDrawOrigin.X += FlagshipIndex > 0 ? 20 : 0;
            RenderHullAndShieldBar(R, HullPortion, ShieldPortion, FlagshipIndex, 
                flipX, HealthPlateDrawOrigin, showForCalcs.SpriteWidth,
                DrawLayer.Combat_ShipBarsUnsorted);
            // This restores the zoom transform changed at the start of the method.
            Game.Instance.ApplyZoomTransform();
        }
    }
    /// <summary>
    /// Draws hull and shield bars as rows of fixed chunks plus one partial image. It registers
    /// hover tooltips over them. When flagship power management is enabled, it also draws three
    /// clickable power columns and an unused-energy indicator.
    /// </summary>
    public static void RenderHullAndShieldBar(UnityRenderer R, float HullPortion, float ShieldPortion,
        int FlagshipIndex, bool flipX, ZenmevelPoint backgroundTopLeft, int FlippedOffset, DrawLayer Layer)
    {
        // Returns when there is no combat or player ship. The tooltip delegates below read
        // PlayerShip directly.
        if (World.Instance.CurrentCombat == null || World.Instance.CurrentCombat.PlayerShip == null)
            return;

        ZenmevelPoint drawPoint = ZenmevelPoint.ZeroZeroPoint;
        ZenmevelPoint shieldDrawPoint = ZenmevelPoint.ZeroZeroPoint;

        // Chunks are 10 px apart. The step is negative when flipped, so the bars grow leftward.
        int deltaPerHullChunk = flipX ? -10 : 10;

        {
            float hullPortion = HullPortion;
            // Index 0 uses 0.05 per chunk, so a full bar is 20 chunks. Other indices use 1/15, so
            // a full bar is 15 chunks. For index 0 at 0.73: 14.6 points, so 14 whole chunks and
            // 0.6 left over.
            float hullPoints = hullPortion / ((FlagshipIndex == 0) ? 0.05f : 1f / 15f);
            int hullChunks = Mathf.FloorToInt(hullPoints);
            float hullPartialDecimal = hullPoints - hullChunks;
            // The remainder picks one of the partial images. With 4 images, 0.6 gives
            // floor(0.6×5)−1 = 2. A remainder under 1/(n+1) gives −1, and then no partial is
            // drawn.
            int hullPartialIndex = Mathf.FloorToInt(hullPartialDecimal * (Game.HullPartial.Images.Length + 1)) - 1;

            drawPoint = ZenmevelPoint.ZeroZeroPoint;
            // The hull row starts 24 px below the plate top. It is then raised 7 px and placed
            // near the right edge when flipped, or raised 2 px and placed 54 px in when not.
            drawPoint.Y = backgroundTopLeft.Y + 24;
            if (flipX)
            {
                drawPoint.X = backgroundTopLeft.X + FlippedOffset - 91;
                drawPoint.Y -= 7;
            }
            else
            {
                drawPoint.X = backgroundTopLeft.X + 54;
                drawPoint.Y -= 2;
            }

            Color hullDiffuse = ColorMath.White;
            // Below 40% hull, the chunks take the animated low-health colour.
            if (hullPortion < 0.4f) hullDiffuse = Game.Instance.LowHealthDiffuse.CurrentColor;

            for (int i = 0; i < hullChunks; i++)
            {
                R.DrawImage(Game.imgHullBarChunk, drawPoint.X + (i * deltaPerHullChunk), drawPoint.Y, hullDiffuse, ShaderType.Normal, 0f, 0f, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);
            }
            if (hullPartialIndex >= 0)
            {
                // The clamp keeps the partial index inside the image array.
                if (hullPartialIndex >= Game.HullPartial.Images.Length)
                    hullPartialIndex = Game.HullPartial.Images.Length - 1;
                // The partial image is placed right after the last whole chunk.
                R.DrawImage(Game.HullPartial.Images[hullPartialIndex], drawPoint.X + (hullChunks * deltaPerHullChunk), drawPoint.Y, hullDiffuse, ShaderType.Normal, 0f, 0f, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);
            }
        }

        {
            shieldDrawPoint = ZenmevelPoint.ZeroZeroPoint;
            // The shield row sits 11 px below the hull row and 11 px sideways, toward the bar's
            // start.
            shieldDrawPoint.Y = drawPoint.Y + 11;
            if (flipX)
                shieldDrawPoint.X = drawPoint.X + 11;
            else
                shieldDrawPoint.X = drawPoint.X - 11;

            // The shield chunks are skipped at 0 or below. The hull row is always processed, and
            // its buttons and the shield tooltip button are still registered.
            if (ShieldPortion > 0f)
            {
                float shieldPortion = ShieldPortion;
                // Index 0 uses 0.05/0.85 per chunk, about 0.0588, so a full bar is 17 chunks.
                // Other indices use 1/12, so 12 chunks.
                float shieldPoints = shieldPortion / ((FlagshipIndex == 0) ? 0.05f / 0.85f : 1.0f / 12f);
                int shieldChunks = Mathf.FloorToInt(shieldPoints);
                float shieldPartialDecimal = shieldPoints - shieldChunks;
                int shieldPartialIndex = Mathf.FloorToInt(shieldPartialDecimal * (Game.ShieldPartial.Images.Length + 1)) - 1;

                for (int i = 0; i < shieldChunks; i++)
                {
                    R.DrawImage(Game.imgShieldBarChunk, shieldDrawPoint.X + (i * deltaPerHullChunk), shieldDrawPoint.Y, ColorMath.White, ShaderType.Normal, 0, 0, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);
                }
                if (shieldPartialIndex >= 0)
                {
                    if (shieldPartialIndex >= Game.ShieldPartial.Images.Length)
                        shieldPartialIndex = Game.ShieldPartial.Images.Length - 1;
                    R.DrawImage(Game.ShieldPartial.Images[shieldPartialIndex], shieldDrawPoint.X + (shieldChunks * deltaPerHullChunk), shieldDrawPoint.Y, ColorMath.White, ShaderType.Normal, 0, 0, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);
                }
            }
        }
        // A 210×13 hover zone over the hull row shows current and maximum hull. Every path returns
        // true.
        Game.Instance.Helper_AddInvisibleButton(R, drawPoint.X, drawPoint.Y - 2,
            210, 13, delegate (ZenmevelMouseInput input)
            {
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("AboutHealth_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(
                    Language.Current.GetValue("AboutHealth"), World.Instance.CurrentCombat.PlayerShip.GetCurrentHullStrength().ToString("#,##0"), World.Instance.CurrentCombat.PlayerShip.GetMaxHullStrength().ToString("#,##0"));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    return true;
                }
                return true;
            });

        // The shield hover zone is 178×13. It also shows the recharge rate, passing whether the
        // turn playback time has run out.
        Game.Instance.Helper_AddInvisibleButton(R, shieldDrawPoint.X, shieldDrawPoint.Y,
            178, 13, delegate (ZenmevelMouseInput input)
            {
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("AboutShields_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(
                    Language.Current.GetValue("AboutShields"), World.Instance.CurrentCombat.PlayerShip.GetCurrentShieldStrength().ToString("#,##0"), World.Instance.CurrentCombat.PlayerShip.GetMaxShieldStrength().ToString("#,##0"),
                    World.Instance.CurrentCombat.PlayerShip.GetShieldRechargeRate(World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0).ToString("#,##0.00"));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    return true;
                }
                return true;
            });

        // Without the power management mechanic, the method stops here, after the bars and their
        // tooltips.
        if (!GameMechanicType.FlagshipPowerManagement.GetData().GetIsEnabled())
            return;

        // While planning, the Next levels are shown. While a turn plays out (time remaining above
        // 0), the Last levels committed for that turn are shown.
        int nextPowerLevel_Weapons = World.Instance.HomeFleet.NextPowerLevel_Weapons;
        int nextPowerLevel_Shields = World.Instance.HomeFleet.NextPowerLevel_Shields;
        int nextPowerLevel_Engines = World.Instance.HomeFleet.NextPowerLevel_Engines;
        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
        {
            nextPowerLevel_Weapons = World.Instance.HomeFleet.LastPowerLevel_Weapons;
            nextPowerLevel_Shields = World.Instance.HomeFleet.LastPowerLevel_Shields;
            nextPowerLevel_Engines = World.Instance.HomeFleet.LastPowerLevel_Engines;
        }

        // The power columns sit 77 px below the plate top, at x +42, +57 and +72 for weapons,
        // shields and engines. Each chunk is 10 px below the previous one.
        ZenmevelPoint tempDrawPoint = ZenmevelPoint.ZeroZeroPoint;
        tempDrawPoint.Y = backgroundTopLeft.Y + 77;
        tempDrawPoint.X = backgroundTopLeft.X + 42;
        for (int i = 0; i < nextPowerLevel_Weapons; i++)
        {
            R.DrawImage(Game.imgPower_WeaponsChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);


            // When this column's image is the one the hover handler below stored in
            // ButtonImageToDrawTwice, an extra 1.1-scaled copy is drawn over each chunk.
            if (Game.Instance.ButtonImageToDrawTwice == Game.imgPower_WeaponsChunk)
            {
                R.DrawImageScaled(Game.imgPower_WeaponsChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, 1.1f, flipX, false, false, DrawFrom.UpperLeftScreen, AnchorLocation.Center, Layer);
            }
        }
        // The hit zone is 15×124 and starts 28 px above the column.
        Game.Instance.Helper_AddInvisibleButton(R,
            tempDrawPoint.X, tempDrawPoint.Y - 28,
            15, 124, delegate (ZenmevelMouseInput input)
            {
                // All three systems share a budget of 12 points. unusedLevel is what is left after
                // the Next levels, or after the Last levels during playback.
                int unusedLevel = 12 - (World.Instance.HomeFleet.NextPowerLevel_Weapons + World.Instance.HomeFleet.NextPowerLevel_Shields + World.Instance.HomeFleet.NextPowerLevel_Engines);
                bool isSelected = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0;
                int chunks = World.Instance.HomeFleet.NextPowerLevel_Weapons;
                if (isSelected)
                {
                    unusedLevel = 12 - (World.Instance.HomeFleet.LastPowerLevel_Weapons + World.Instance.HomeFleet.LastPowerLevel_Shields + World.Instance.HomeFleet.LastPowerLevel_Engines);
                    chunks = World.Instance.HomeFleet.LastPowerLevel_Weapons;
                }
                Game.Instance.ButtonImageToDrawTwice = Game.imgPower_WeaponsChunk;
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("Power_Weapons_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(
                    Language.Current.GetValue("Power_ExpanationStart"), chunks, unusedLevel);
                Game.Instance.GUIStringToDrawForTooltip += "\n" + string.Format(Language.Current.GetValue("Power_Weapons"), World.Instance.HomeFleet.GetAttackPowerMultiplierFromPowerLevel(chunks).ToString("0.00"), World.Instance.HomeFleet.GetAttackRangeMultiplierFromPowerLevel(chunks).ToString("0.00"));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);

                // During turn playback, the column only shows its tooltip. Clicks cannot change
                // levels.
                if (isSelected)
                    return true;

                // A left click raises weapons, up to 8. It takes a free point first, else one from
                // shields, else from engines, never taking a donor below 1. Otherwise it buzzes.
                // For example, W6 S4 E2 with 0 free gives W7 S3.
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    if (World.Instance.HomeFleet.NextPowerLevel_Weapons < 8)
                    {
                        if (unusedLevel > 0)
                            World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                        else if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Shields -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                        }
                        else if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Engines -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Weapons += 1;
                        }
                        else
                            Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    }
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                else if (input.RawZoneOnly_IsUnhandledRightMouseDownFirstEvent)
                {
                    // A right click lowers weapons by one, down to a minimum of 1, and frees the
                    // point into the unused pool.
                    if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                        World.Instance.HomeFleet.NextPowerLevel_Weapons -= 1;
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                return true;
            });

        tempDrawPoint = ZenmevelPoint.ZeroZeroPoint;
        tempDrawPoint.Y = backgroundTopLeft.Y + 77;
        tempDrawPoint.X = backgroundTopLeft.X + 42 + 15;
        // The shields column draws like the weapons column, one slot to the right.
        for (int i = 0; i < nextPowerLevel_Shields; i++)
        {
            R.DrawImage(Game.imgPower_ShieldsChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);


            if (Game.Instance.ButtonImageToDrawTwice == Game.imgPower_ShieldsChunk)
            {
                R.DrawImageScaled(Game.imgPower_ShieldsChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, 1.1f, flipX, false, false, DrawFrom.UpperLeftScreen, AnchorLocation.Center, Layer);
            }
        }
        Game.Instance.Helper_AddInvisibleButton(R,
            tempDrawPoint.X, tempDrawPoint.Y - 28,
            15, 124, delegate (ZenmevelMouseInput input)
            {
                int unusedLevel = 12 - (World.Instance.HomeFleet.NextPowerLevel_Weapons + World.Instance.HomeFleet.NextPowerLevel_Shields + World.Instance.HomeFleet.NextPowerLevel_Engines);
                bool isSelected = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0;
                int chunks = World.Instance.HomeFleet.NextPowerLevel_Shields;
                if (isSelected)
                {
                    unusedLevel = 12 - (World.Instance.HomeFleet.LastPowerLevel_Weapons + World.Instance.HomeFleet.LastPowerLevel_Shields + World.Instance.HomeFleet.LastPowerLevel_Engines);
                    chunks = World.Instance.HomeFleet.LastPowerLevel_Shields;
                }
                Game.Instance.ButtonImageToDrawTwice = Game.imgPower_ShieldsChunk;
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("Power_Shields_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(
                    Language.Current.GetValue("Power_ExpanationStart"), chunks, unusedLevel);
                Game.Instance.GUIStringToDrawForTooltip += "\n" + string.Format(Language.Current.GetValue("Power_Shields"), World.Instance.HomeFleet.GetShieldRechargeMultiplierFromPowerLevel(chunks).ToString("0.00"), World.Instance.HomeFleet.GetShieldIncomingDamageMultiplierFromPowerLevel(chunks).ToString("0.00"));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);

                if (isSelected)
                    return true;

                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    // Shields follow the same rules, taking a point from weapons before engines.
                    if (World.Instance.HomeFleet.NextPowerLevel_Shields < 8)
                    {
                        if (unusedLevel > 0)
                            World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                        else if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Weapons -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                        }
                        else if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Engines -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Shields += 1;
                        }
                        else
                            Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    }
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                else if (input.RawZoneOnly_IsUnhandledRightMouseDownFirstEvent)
                {
                    if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                        World.Instance.HomeFleet.NextPowerLevel_Shields -= 1;
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                return true;
            });

        tempDrawPoint = ZenmevelPoint.ZeroZeroPoint;
        tempDrawPoint.Y = backgroundTopLeft.Y + 77;
        tempDrawPoint.X = backgroundTopLeft.X + 42 + 15 + 15;
        // The engines column is the third slot.
        for (int i = 0; i < nextPowerLevel_Engines; i++)
        {
            R.DrawImage(Game.imgPower_EnginesChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, flipX, false, false, DrawFrom.UpperLeftScreen, Layer);


            if (Game.Instance.ButtonImageToDrawTwice == Game.imgPower_EnginesChunk)
            {
                R.DrawImageScaled(Game.imgPower_EnginesChunk, tempDrawPoint.X, tempDrawPoint.Y + (10 * i), ColorMath.White, ShaderType.Normal, 0, 0, 1.1f, flipX, false, false, DrawFrom.UpperLeftScreen, AnchorLocation.Center, Layer);
            }
        }
        Game.Instance.Helper_AddInvisibleButton(R,
            tempDrawPoint.X, tempDrawPoint.Y - 28,
            15, 124, delegate (ZenmevelMouseInput input)
            {
                int unusedLevel = 12 - (World.Instance.HomeFleet.NextPowerLevel_Weapons + World.Instance.HomeFleet.NextPowerLevel_Shields + World.Instance.HomeFleet.NextPowerLevel_Engines);
                bool isSelected = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0;
                int chunks = World.Instance.HomeFleet.NextPowerLevel_Engines;
                if (isSelected)
                {
                    unusedLevel = 12 - (World.Instance.HomeFleet.LastPowerLevel_Weapons + World.Instance.HomeFleet.LastPowerLevel_Shields + World.Instance.HomeFleet.LastPowerLevel_Engines);
                    chunks = World.Instance.HomeFleet.LastPowerLevel_Engines;
                }
                Game.Instance.ButtonImageToDrawTwice = Game.imgPower_EnginesChunk;
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("Power_Engines_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(
                    Language.Current.GetValue("Power_ExpanationStart"), chunks, unusedLevel);
                Game.Instance.GUIStringToDrawForTooltip += "\n" + string.Format(Language.Current.GetValue("Power_Engines"), World.Instance.HomeFleet.GetMoveSpeedMultiplierFromPowerLevel(chunks).ToString("0.00"));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);

                if (isSelected)
                    return true;

                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    // Engines follow the same rules, taking a point from weapons before shields.
                    if (World.Instance.HomeFleet.NextPowerLevel_Engines < 8)
                    {
                        if (unusedLevel > 0)
                            World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                        else if (World.Instance.HomeFleet.NextPowerLevel_Weapons > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Weapons -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                        }
                        else if (World.Instance.HomeFleet.NextPowerLevel_Shields > 1)
                        {
                            World.Instance.HomeFleet.NextPowerLevel_Shields -= 1;
                            World.Instance.HomeFleet.NextPowerLevel_Engines += 1;
                        }
                        else
                            Game.Instance.PlaySound("Buzz", SoundType.Interface);
                    }
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                else if (input.RawZoneOnly_IsUnhandledRightMouseDownFirstEvent)
                {
                    if (World.Instance.HomeFleet.NextPowerLevel_Engines > 1)
                        World.Instance.HomeFleet.NextPowerLevel_Engines -= 1;
                    else
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                }
                return true;
            });

        // The unused count uses the displayed levels, Next or Last. The indicator sits at a fixed
        // screen position, 128,75, regardless of backgroundTopLeft or flipX, and only appears when
        // the count is not zero.
        int unusedEnergy = 12 - (nextPowerLevel_Engines + nextPowerLevel_Shields + nextPowerLevel_Weapons);
        if (unusedEnergy != 0)
        {
            R.DrawImage(Game.imgUnusedEnergy, 128, 75,
                ColorMath.White, ShaderType.Normal, 0, 0, false, false, false, DrawFrom.UpperLeftScreen, Layer);

            // While hovered, four more copies are drawn at the same spot on top of the first.
            if (Game.Instance.ButtonImageToDrawTwice == Game.imgUnusedEnergy)
            {
                R.DrawImage(Game.imgUnusedEnergy, 128, 75,
                    ColorMath.White, ShaderType.Normal, 0, 0, false, false, false, DrawFrom.UpperLeftScreen, Layer);
                R.DrawImage(Game.imgUnusedEnergy, 128, 75,
                    ColorMath.White, ShaderType.Normal, 0, 0, false, false, false, DrawFrom.UpperLeftScreen, Layer);
                R.DrawImage(Game.imgUnusedEnergy, 128, 75,
                    ColorMath.White, ShaderType.Normal, 0, 0, false, false, false, DrawFrom.UpperLeftScreen, Layer);
                R.DrawImage(Game.imgUnusedEnergy, 128, 75,
                    ColorMath.White, ShaderType.Normal, 0, 0, false, false, false, DrawFrom.UpperLeftScreen, Layer);
            }

            R.DrawSpriteText(unusedEnergy.ToString(), 160, 84, 12f, ColorMath.White, BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, Layer);

            // The 50×32 hover zone over the indicator shows 12 minus the displayed level total. It
            // changes nothing.
            Game.Instance.Helper_AddInvisibleButton(R, 128, 75, 50, 32, delegate (ZenmevelMouseInput input)
            {
                int chunks = (World.Instance.HomeFleet.NextPowerLevel_Weapons + World.Instance.HomeFleet.NextPowerLevel_Shields + World.Instance.HomeFleet.NextPowerLevel_Engines);
                bool isSelected = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0;
                if (isSelected)
                {
                    chunks = (World.Instance.HomeFleet.LastPowerLevel_Weapons + World.Instance.HomeFleet.LastPowerLevel_Shields + World.Instance.HomeFleet.LastPowerLevel_Engines);
                }
                Game.Instance.ButtonImageToDrawTwice = Game.imgUnusedEnergy;
                Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("Power_Unused_Header");
                Game.Instance.GUIStringToDrawForTooltip = string.Format(Language.Current.GetValue("Power_Unused"), (12 - chunks));
                World.Instance.CurrentCombat.SetTooltipMode(CombatEncounter.TooltipMode.HUDTooltip);
                return true;
            });
        }
    }

    public void UpdateNonFixedAnimations()
    {
    }

    /// <summary>
    /// Runs at combat start. It records the starting location, skips null systems, and gives every
    /// other system a charging time of 1200 seconds.
    /// </summary>
    public void DoBeginningOfCombatLogic()
    {
        OriginalLocationThisTurn = WorldLocation;
        for (int index = 0; index < Systems.Count; index++)
        {
            ShipSystem system = Systems[index];
            if (system == null)
                continue;

            system.SecondsSpentChargingThisShot = 1200;
        }

        // Ships that may be a centerpiece get a random starting angle between 0 and 2π. It is
        // drawn from the combat's random source, so the result depends on that source's state.
        if (Design.TypeData.MayBeCenterpiece)
            CurrentAngleRadians = World.Instance.CombatRandom.NextFloat(0f, 2f * (float)Math.PI);
    }
    /// <summary>
    /// Clears the per-turn damage flag, the player damage tallies and the triggered-modifier list.
    /// These need to be fresh before the turn's events record into them.
    /// </summary>
    public void DoShipBeforeTurnLogic()
    {
        HasBeenDamagedThisTurn = false;
        HullDamageDoneToOrByPlayerThisTurnNonSim = 0;
        ShieldDamageDoneToOrByPlayerThisTurnNonSim = 0;
        ModifiersTriggeredByPlayerNonSim.Clear();
    }

    /// <summary>
    /// Runs after a turn. It records the new starting location, applies and ages temporary
    /// modifiers, counts down cloaking, and runs each system's per-turn logic.
    /// </summary>
    public void DoShipAfterTurnLogic()
    {
        OriginalLocationThisTurn = WorldLocation;
        for (int index = 0; index < TemporaryModifiers.Count; index++)
        {
            TemporaryShipModifierEntry entry = TemporaryModifiers[index];
            ShipModifierEffectType type = entry.Modifier.GetData().EffectType;
            if (type == ShipModifierEffectType.BurstRadiationDOT)
            {
                // Radiation damage is applied every turn, rounded up: a magnitude of 2.3 deals 3.
                // It happens before the turn-count checks, so it also applies on the final turn
                // and to permanent entries.
                TakeDamage(Mathf.CeilToInt(entry.Modifier.GetData().Magnitude), null, null, true, true);
            }

            // RemainingTurns of −1 marks an entry that never expires.
            if (entry.RemainingTurns == -1)
                continue;

            entry.RemainingTurns--;
            if (entry.RemainingTurns <= 0)
                TemporaryModifiers.RemoveAt(index--);
        }

        // The cloak counter never drops below 0. When it reaches 0, which includes going from 1 to
        // 0 in this call, the cloak type resets to None.
        if (CurrentAnyTypeCloakTurns > 0)
            CurrentAnyTypeCloakTurns--;
        if (CurrentAnyTypeCloakTurns <= 0)
            CloakingType = CloakingType.None;
        for (int index = 0; index < Systems.Count; index++)
            Systems[index].DoSystemPerTurnLogic();
    }
}
