/*
 * Draws one ship in combat each frame through the renderer R. For the player's own ship it first
 * draws the turn-planning overlays: predicted movement, the attack-mode cursor, the weapon range
 * ring and aim trail, and the ability explosion. It then builds the damage and status popup text,
 * counts down the hit-flash timers and decides whether cloaking hides the ship. Finally it draws
 * the ship in one of three ways: sliding in while warping, flying off toward lightspeed, or
 * normally with firing cones, shields, underlay, body, damage mask, overlays and target highlight.
 * Several fields are both read and advanced here, such as fade timers, shield fade state,
 * lightspeed distance and explosion alpha, so these effects move on only while this method keeps
 * being called. R.SkipRenderScaleForActualScale is reset to false only at the end of the normal
 * drawing path.
 */
using UnityEngine;
using System;

public partial class Ship 
{
    /// <summary>
    /// Checks run in a fixed order: hidden, then destroyed, then the player-only overlays, then
    /// NeverRenders, then popups, then cloaking, and only then the ship body. Each early return
    /// skips everything after it.
    /// </summary>
    public void RenderShip( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
    {
        // A fully hidden and disabled ship draws nothing at all, not even the player overlays or
        // popups.
        if ( this.IsCompletelyHiddenAndDisabled )
            return;

        // The layer is picked once and reused for the body, shield, underlay and overlays. Firing
        // cones and the spy drone range always go to the separate underlay layer instead.
        DrawLayer renderLayer = DrawLayer.Combat_ShipsUnsorted;
        if ( this.Design.TypeData.DrawsBelowShips )
            renderLayer = DrawLayer.Combat_ShipsThatDrawBelowOthersUnsorted;
        
        // Destroyed ships return before the player-only section, so the planning overlays
        // disappear as soon as the player's ship is destroyed.
        if ( GetHasBeenDestroyed() )
            return;

        //Pre-render section
        if ( Combat.PlayerShip == this )
        {
            // The corner combat GUI is drawn for the player ship in every turn phase, before any
            // check on turn timing.
            Helper_NonStaticRenderCombatTopCornerGUI( R, false, 0 );

            // Planning overlays are drawn only while no turn action is playing out, that is, while
            // the remaining display time is at or below zero.
            if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0 )
            {
                ZenmevelPoint relativeLocation = ZenmevelPoint.FromUnityVector2(  this.WorldLocation );

                // The list is reused between frames, so it is cleared first; otherwise points from
                // earlier frames would pile up. The queued targets are copied in so that adding
                // the mouse point below leaves the combat's own list unchanged.
                this.workingMovementPoints.Clear();
                for ( int i = 0; i < World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count; i++ )
                    this.workingMovementPoints.Add( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations[ i ] );

                // Until the player has committed a movement, and while the mouse is not over a GUI
                // window, the mouse world point is added as a tentative last waypoint so the
                // prediction follows the cursor.
                if ( !World.Instance.CurrentCombat.NextTurn_HasSetMovement
                    && !ZenmevelMouseInput.Instance.InsideGUIWindow
                     )
                {
                    this.workingMovementPoints.Add(ZenmevelMouseInput.Instance.WorldPoint);
                }
                // The prediction gets the queued waypoints plus the cursor point, if one was
                // added.
                Helper_PredictMovement(R, this.workingMovementPoints);

                // Once movement is set, the overlay switches from movement planning to attack
                // planning: a cursor, range ring and aim preview.
                if ( World.Instance.CurrentCombat.NextTurn_HasSetMovement )
                {
                    // Every listed mode except TargetPoint clears this flag, so the aim trail or
                    // beam below is drawn only in TargetPoint mode or in a mode this switch does
                    // not list.
                    bool activeCursor = true;
                    // The cursor grows as the view zooms out. At Zoom 1 the scale is 1.0, at Zoom
                    // 0.5 it is 1 + 0.5 * 1.6 = 1.8, and at Zoom 1.25 it shrinks to 0.6.
                    float cursorScale = 1.0f + (1.0f - Game.Instance.Zoom)*1.6f;
                    switch ( World.Instance.CurrentCombat.NextTurn_PlayerAttackMode )
                    {
                        case PlayerAttackMode.Autofire:
                            {
                                activeCursor = false;
                                R.DrawImageScaled( Game.imgCursor_Autofire, ZenmevelMouseInput.Instance.WorldPoint.X, ZenmevelMouseInput.Instance.WorldPoint.Y, ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, cursorScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_AttackRangesUnsorted);
                            }
                            break;

                        case PlayerAttackMode.SelectedTargets:
                            {
                                activeCursor = false;

                                // The cursor stays white unless the hovered ship belongs to a side
                                // that is hostile to the player.
                                Color cursorColor = ColorMath.White;
                                if ( Game.Instance.ShipBeingHoveredOver != null
                                    && Game.Instance.ShipBeingHoveredOver.Side.GetIsPlayerHostileTowardsMe() )
                                {
                                    // While the select-more-than-one key is held, a hostile
                                    // hover shows gold instead of red.
                                    if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.SelecteTargets_SelectMoreThanOne_Combat ] != InputSource.None )
                                        cursorColor = ColorMath.Gold;
                                    else
                                        cursorColor = ColorMath.Red;
                                }
                                // The selected-targets cursor uses the same image as TargetPoint,
                                // tinted by the hover check above.
                                R.DrawImageScaled( Game.imgTargetPointDisplay, ZenmevelMouseInput.Instance.WorldPoint.X, ZenmevelMouseInput.Instance.WorldPoint.Y, cursorColor, ShaderType.Normal, 0.0f, 0.0f, cursorScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_AttackRangesUnsorted);
                            }
                            break;

                        case PlayerAttackMode.TargetPoint:
                            R.DrawImageScaled(Game.imgTargetPointDisplay, ZenmevelMouseInput.Instance.WorldPoint.X, ZenmevelMouseInput.Instance.WorldPoint.Y, ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, cursorScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_AttackRangesUnsorted);
                            break;

                        case PlayerAttackMode.HoldFire:
                            {
                                activeCursor = false;
                                R.DrawImageScaled( Game.imgCursor_HoldFire, ZenmevelMouseInput.Instance.WorldPoint.X, ZenmevelMouseInput.Instance.WorldPoint.Y, ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, cursorScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_AttackRangesUnsorted);
                            }
                            break;
                    }

                    // When the mouse is inside a GUI window, the aim trail is suppressed even in
                    // TargetPoint mode.
                    if ( ZenmevelMouseInput.Instance.InsideGUIWindow )
                        activeCursor = false;

                    // shotScale is fixed at 1 here. It scales both the preview beam width and the
                    // spacing of the trail images.
                    float shotScale = 1;
                    // The previewed weapon is the one the home fleet will fire next. A null result
                    // means no range ring and no aim preview are drawn.
                    ShipSystem weapon = GetDirectFireWeaponByIndex(World.Instance.HomeFleet.NextDirectFireWeaponIndex);
                    if ( weapon != null )
                    {
                        relativeLocation = ZenmevelPoint.FromUnityVector2(  this.WorldLocation );
                        
                        // The ring's alpha and scale are read from the combat state each frame;
                        // this method does not animate them.
                        R.DrawImageScaled( Game.imgAttackRing800, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor( ColorMath.White, World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfAttackRing ), ShaderType.Normal, 0.0f, 0.0f, World.Instance.CurrentCombat.NextTurn_CurrentScaleOfAttackRing, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );

                        if (activeCursor)
                        {
                            //render autotracker
                            if ( weapon.TypeData.ShotType.GetData().UsesInstaFireAnimation )
                            {
                                // Weapons using the insta-fire animation preview as a half-alpha
                                // beam from the ship to the mouse point. Their friend animator is
                                // advanced by GameDeltaTime here so the preview animates.
                                ShotTypeData data = weapon.TypeData.ShotType.GetData();
                                data.AnimatorToCopy_Friend.UpdateNonSim( Game.Instance.GameDeltaTime );
                                Shot.DrawBeam( R, this.WorldLocation, ZenmevelMouseInput.Instance.WorldPoint.ToVector2(), ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint, ColorMath.WhiteHalfA, 
                                    data.Type, data.BeamWidthMultiplier*shotScale, data.AnimatorToCopy_Friend.Image, DrawLayer.Combat_SpaceGridUnsorted );
                                
                            }
                            else
                            {
                                // The trail images are rotated to the shot angle plus 90 degrees,
                                // the same +90 offset used for the ship's own rotation further
                                // down.
                                double degreesShot = Mat.AngleBetweenPointsDegreesDouble( this.WorldLocation, ZenmevelMouseInput.Instance.WorldPoint.ToVector2() );
                                float imageRotation = (float)Mat.SafeAngleAddDegrees( degreesShot, 90 );
                                ZenmevelPoint imageLocation = ZenmevelMouseInput.Instance.WorldPoint;
                                int range = weapon.GetAttackRange( true, true );
                                
                                IGameImage imageToDraw = null;
                                
                                // The animator's current frame is preferred, and the static friend
                                // image is used when there is no animator or it has no image.
                                if ( weapon.TypeData.ShotType.GetData().AnimatorToCopy_Friend != null )
                                    imageToDraw = weapon.TypeData.ShotType.GetData().AnimatorToCopy_Friend.Image;

                                if ( imageToDraw == null )
                                    imageToDraw = weapon.TypeData.ShotType.GetData().SingleImage_Friend;

                                // At shotScale 1 the trail places one image every 50 world units.
                                int interval = Mathf.RoundToInt( 50 * shotScale );
                                // The trail starts at the mouse point and steps back toward the
                                // ship. For a distance of 230, images are drawn at 230, 180, 130
                                // and 80 units from the ship, and the loop stops when 30 is left.
                                // The 500-step cap limits it to about 25000 units at this spacing.
                                int distanceLeft = Mat.ApproxDistanceBetweenPointsFast( this.WorldLocation, imageLocation.ToVector2() );
                                for ( int checkcount = 0; distanceLeft > interval && checkcount < 500; checkcount++ )
                                {
                                    //visual
                                    R.DrawImageScaled( imageToDraw, imageLocation.X, imageLocation.Y, ColorMath.White, ShaderType.Normal, imageRotation, 0.0f, shotScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_SpaceGridUnsorted );

                                    distanceLeft -= interval;
                                    // Each next point is placed at the reduced distance from the
                                    // ship along the shot angle, so all the images stay on the
                                    // ship-to-mouse line.
                                    imageLocation = Mat.GetPointFromCircleCenterD( ZenmevelPoint.FromUnityVector2(this.WorldLocation), distanceLeft, degreesShot );
                                }
                            }
                        }
                    }
                }
            }

            // The ability explosion shows only while a turn action is playing out, and only while
            // both its radius and its alpha are positive. Once the fade below drives alpha to
            // zero, it stops drawing.
            if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0
                && World.Instance.CurrentCombat.AbilityExplosion_Radius > 0
                && World.Instance.CurrentCombat.AbilityExplosion_Alpha > 0 )
            {
                //big explosion on us because we activated an ability -- do do it
                float workingImageSize = World.Instance.CurrentCombat.AbilityExplosion_Radius / 1200f;
                // The base size is radius / 1200 * 1.5, so a radius of 1200 gives 1.5. The first
                // trio is drawn at 1.5 * 1.5 = 2.25, the cloud pass at 1.5 + 1.5 = 3.0 with
                // quarter alpha, the faint outer ring at 4.5 with alpha / 15, and the flash at
                // 1.5. For a radius of 600 the base is 0.75 and the squared size is only 0.5625,
                // so the first trio grows faster than the others as the radius rises.
                workingImageSize *= 1.5f;
                ZenmevelPoint relativeLocation = ZenmevelPoint.FromUnityVector2(  this.WorldLocation );
            
                R.DrawImageScaled( Game.imgAbilityExplosion_Outer, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Normal, 0.0f, 0.0f, workingImageSize*workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Inner, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Normal, 0.0f, 0.0f, workingImageSize*workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Orange, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Additive, 0.0f, 0.0f, workingImageSize*workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );

                //draw it a little bigger, to represent that these explosions tend to outlive immediate impact, and instead leave clouds
                R.DrawImageScaled( Game.imgAbilityExplosion_Outer, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha/4f), ShaderType.Normal, 0.0f, 0.0f, workingImageSize+workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Inner, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha/4f), ShaderType.Normal, 0.0f, 0.0f, workingImageSize+workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Orange, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha/4f), ShaderType.Additive, 0.0f, 0.0f, workingImageSize+workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                
                R.DrawImageScaled( Game.imgAbilityExplosion_Outer, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha/15f), ShaderType.Normal, 0.0f, 0.0f, workingImageSize+workingImageSize+workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                
                //draw it again, for the impact flash
                R.DrawImageScaled( Game.imgAbilityExplosion_Outer, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Normal, 0.0f, 0.0f, workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Inner, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Normal, 0.0f, 0.0f, workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
                R.DrawImageScaled( Game.imgAbilityExplosion_Orange, relativeLocation.X, relativeLocation.Y, ColorMath.FromAlphaAndColor(ColorMath.White,World.Instance.CurrentCombat.AbilityExplosion_Alpha), ShaderType.Additive, 0.0f, 0.0f, workingImageSize, DrawFrom.CenterGameUnits, DrawLayer.Combat_SpaceGridUnsorted );
            
                // The fade lives in this render path. Alpha drops by 1 per second once less than
                // 0.4 seconds remain, and by 3 per second after the time runs out. Above 0.4
                // seconds it holds steady.
                if ( World.Instance.CurrentCombat.AbilityExplosion_CurrentTimeRemaining <= 0 )
                    World.Instance.CurrentCombat.AbilityExplosion_Alpha -= Game.Instance.GameDeltaTime * 3;
                else if ( World.Instance.CurrentCombat.AbilityExplosion_CurrentTimeRemaining <= 0.4f )
                    World.Instance.CurrentCombat.AbilityExplosion_Alpha -= Game.Instance.GameDeltaTime;
            }
        }

        // This is checked after the player-only section, so a ship flagged NeverRenders still gets
        // its planning overlays but no popup or body.
        if (this.Design.TypeData.NeverRenders)
            return;

        //draw our stuff to say how much damage we did last turn
        if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0 && !World.Instance.CurrentCombat.NextTurn_HasSetMovement
             && Game.Instance.GameSettings.ShowBattlePopups
             )
        {
            // The popup is built as one multi-line string. A newline is added before each part
            // only when text already precedes it, so there are never leading or doubled breaks. It
            // is shown only during planning before movement is set, and only when battle popups
            // are enabled.
            string workingResult = "";
            // The "#,##0" format groups thousands with no decimals, so 12345 shows as "12,345".
            if (this.ShieldDamageDoneToOrByPlayerThisTurnNonSim > 0)
                workingResult += string.Format(Language.Current.GetValue("ShieldDamageDealth"), this.ShieldDamageDoneToOrByPlayerThisTurnNonSim.ToString("#,##0"));
            if (this.HullDamageDoneToOrByPlayerThisTurnNonSim > 0)
            {
                if ( workingResult.Length > 0 )
                    workingResult += "\n";
                workingResult += string.Format(Language.Current.GetValue("HullDamageDealth"), this.HullDamageDoneToOrByPlayerThisTurnNonSim.ToString("#,##0"));
            }
            // Each modifier string this ship recorded is appended as its own line, in list order.
            for ( int i = 0; i < this.ModifiersTriggeredByPlayerNonSim.Count; i++ )
            {
                if (workingResult.Length > 0)
                    workingResult += "\n";
                workingResult += this.ModifiersTriggeredByPlayerNonSim[i];
            }
            // The withdraw and docking turn lines appear only on the popup of the player's own
            // ship.
            if (this == World.Instance.CurrentCombat.PlayerShip
                && World.Instance.CurrentCombat.NonSimWithdrawTurnsAddedLastTurn > 0
                 )
            {
                if (workingResult.Length > 0)
                    workingResult += "\n";
                workingResult += string.Format(Language.Current.GetValue("WithdrawTurnsAdded"), World.Instance.CurrentCombat.NonSimWithdrawTurnsAddedLastTurn);
            }
            if (this == World.Instance.CurrentCombat.PlayerShip
                && World.Instance.CurrentCombat.NonSimDockingTurnsAddedLastTurn_FromDMG > 0
                 )
            {
                if (workingResult.Length > 0)
                    workingResult += "\n";
                workingResult += string.Format(Language.Current.GetValue("DockingTurnsAdded_FromDMG"), World.Instance.CurrentCombat.NonSimDockingTurnsAddedLastTurn_FromDMG);
            }
            if (this == World.Instance.CurrentCombat.PlayerShip
                && World.Instance.CurrentCombat.NonSimDockingTurnsAddedLastTurn_FromAbilityUse > 0
                )
            {
                if (workingResult.Length > 0)
                    workingResult += "\n";
                workingResult += string.Format(Language.Current.GetValue("DockingTurnsAdded_FromAbilityUse"), World.Instance.CurrentCombat.NonSimDockingTurnsAddedLastTurn_FromAbilityUse);
            }

            // The redocking countdown is shown over the ship the player is docking with, not over
            // the player's ship.
            if ( World.Instance.CurrentCombat.PlayerShip != null
                 && this == World.Instance.CurrentCombat.PlayerShip.CurrentRedockingTarget )
            {
                float remain = World.Instance.CurrentCombat.PlayerShip.CurrentRedockingCountdownThreshold - World.Instance.CurrentCombat.PlayerShip.TimeSpentRedocking;
                if (remain > 0)
                {
                    if ( workingResult.Length > 0 )
                        workingResult += "\n";
                    // Remaining time becomes whole turns by rounding up in steps of 2.5. With a
                    // threshold of 6 and 1 spent, 5 remaining gives 2 turns, while 5.1 remaining
                    // gives 3.
                    int turns = Mathf.CeilToInt(remain / 2.5f);
                    workingResult += string.Format(Language.Current.GetValue("TurnsLeftToDock"), turns);
                }
            }

            if ( workingResult.Length > 0 )
            {
                // The popup is drawn in screen units, so the ship's world position is converted
                // through PointToCursor first. The player's own ship gets the larger font.
                ZenmevelPoint relativeLocation = Game.Instance.PointToCursor( ZenmevelPoint.FromUnityVector2(  this.WorldLocation ) );
                R.DrawSpriteTextAutosized( workingResult,
                        relativeLocation.X, relativeLocation.Y, 10000, 0, 0, AnchorLocation.Center, ColorMath.White, Combat.PlayerShip == this ? BitmapFontType.SourceCodePro_22_LooseOutline : BitmapFontType.SourceCodePro_20_LooseOutline, 14f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length,
                        false, null, SpriteText.Alignment_Type.Center, DrawLayer.Combat_ShipTitlesUnsorted);
            }
        }
            
        // 0.4 is the divisor for both the shield and hull hit flashes below, so the flash strength
        // is measured against 0.4 seconds.
        float timeDamagedShieldFade = 0.4f;
        // Both hit timers are counted down here, before any cloak or off-map return, so they keep
        // falling even on frames where the ship is not drawn. They are clamped at zero.
        if ( this.RemainingRecentlyHitShieldsEffectNonSim > 0 )
        {
            this.RemainingRecentlyHitShieldsEffectNonSim -= Game.Instance.GameDeltaTime;
            if (this.RemainingRecentlyHitShieldsEffectNonSim <= 0)
                this.RemainingRecentlyHitShieldsEffectNonSim = 0;
        }
        if ( this.RemainingRecentlyHitHullEffectNonSim > 0 )
        {
            this.RemainingRecentlyHitHullEffectNonSim -= Game.Instance.GameDeltaTime;
            if (this.RemainingRecentlyHitHullEffectNonSim <= 0)
                this.RemainingRecentlyHitHullEffectNonSim = 0;
        }
            
        // Cloaking ships hostile to the player are never drawn. Hostile Shadow ships are drawn
        // only while some player-side ship is within its first system's RangeActual plus 5.
        // Friendly cloaked ships continue on and are drawn as silhouettes below.
        switch ( this.CloakingType )
        {
            case CloakingType.Cloaking:
                {
                    if (this.Side.GetIsHostileTowardsPlayer())
                        return;
                }
                break;

            case CloakingType.Shadow:
                {
                    if ( this.Side.GetIsHostileTowardsPlayer() )
                    {
                        //if the player has anything in range of you, and you're an enemy, don't
                        //allow the cloak to function

                        bool foundIt = false;
                        // foundIt is captured by the delegate and set by any player ship in range.
                        // It is never reset inside the loop, so one ship in range is enough.
                        Combat.GetPlayerSide().DoForShips( delegate(Ship s)
                        {
                            if ( Mat.ApproxDistanceBetweenPointsFast(this.WorldLocation, s.WorldLocation, (int)s.Systems[0].TypeData.RangeActual + 5 ) <= (int)s.Systems[0].TypeData.RangeActual + 5 )
                                foundIt = true;
                        } );
                        if (!foundIt)
                            return;
                    }
                }
                break;
        }

        Color mainColor = ColorMath.White;

        // Zooming out enlarges ships to stay visible: scale = 2 - Zoom, so at Zoom 0.5 the scale
        // is 1.5 and the ship shows at 0.75 of its full size on screen instead of 0.5.
        float scale = 1.0f;
        if ( Game.Instance.Zoom < 1 )
        {
            scale += (1-Game.Instance.Zoom)*1.0f;
            float activeScaleSize = scale * Game.Instance.Zoom;
            if ( activeScaleSize > 1.0f )
            {
                R.SkipRenderScaleForActualScale = true;
                scale = 1.0f;
            }
        }

        // Warping in takes the separate branch below. Otherwise, fade-in sets both alpha and scale
        // to 1 - RemainingFadeInTime, so 0.25 remaining gives 0.75.
        bool isWarping = GetIsWarpingInSim();
        if (!isWarping)
        {
            if (this.RemainingFadeInTime > 0)
            {
                float workingAmount = 1 - this.RemainingFadeInTime / 1f;
                mainColor = ColorMath.FromAlphaAndColor(mainColor, workingAmount);
                scale *= workingAmount;
            }
            else if (this.TimeSpentRedocking > 0 && !this.Design.TypeData.IsFlagshipType)
            {
                // Redocking non-flagship ships fade out over 0.5 time units: 0.25 spent gives
                // alpha 0.5.
                float workingAlpha = 1 - this.TimeSpentRedocking / 0.5f;
                mainColor = ColorMath.FromAlphaAndColor(mainColor, workingAlpha);
            }
        }

        Vector2 location = this.WorldLocation;
        // Ships with a negative x position are not drawn. This check comes after the popup, so
        // their popup text can still show.
        if (location.x < 0)
            return;
            
        // The ship's heading in radians is converted to degrees and offset by 90. The result is
        // used for the body and for every overlay drawn on it.
        float rotation = ((float)Mat.SafeAngleAddDegrees(90, Mat.RadiansToDegrees((float)CurrentAngleRadians)));

        // While warping in, the unlit image is drawn offset from the true position along rotation
        // + 90 by 3000 * RemainingFadeInTime. At 0.5 remaining that is 1500 units, so the ship
        // slides into place as the fade runs out.
        if ( isWarping )
        {
            this.SetHueVariables( false );

            R.NextHueShift = this.nextHueShift;

            // The warp sound is requested only once the fade-in time has run out.
            if (RemainingFadeInTime <= 0)
                Game.Instance.PlayRandomSound(SoundType.GeneralSound, "WarpOut1", "WarpOut2", "WarpOut3");

            float effectiveDistance = 3000f * (RemainingFadeInTime / 1f);
            if (effectiveDistance < 0)
                effectiveDistance = 0;
            float warpSpinrotationDegrees = Mat.SafeAngleAddDegrees(rotation, 90);
            ZenmevelPoint newLocationToDrawAt = Mat.GetPointFromCircleCenterD( ZenmevelPoint.FromUnityVector2(location), effectiveDistance, warpSpinrotationDegrees );

            IGameImage imageToDraw = this.Design.TypeData.UnlitImage;
            R.DrawImageScaled(imageToDraw, newLocationToDrawAt.X, newLocationToDrawAt.Y, mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                              DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
        }
        else 
        {
            // A living ship warps out when combat has concluded and it is either the player's ship
            // or a type flagged to jump afterward. It also warps out if it was alerted in a
            // scenario its type lists for leaving when alerted.
            bool isWarpingOut = false;
            if ( this.GetCurrentHullStrength() > 0 )
            {
                if ( World.Instance.CurrentCombat.GetCombatConclusion() != ContractConclusionType.NotConcluded )
                {
                    if ( this == World.Instance.CurrentCombat.PlayerShip )
                        isWarpingOut = true;
                    if ( this.Design.TypeData.DoesNonPlayerStyleMoveToLightspeedAfterCombat )
                        isWarpingOut = true;
                }
                if ( this.Design.TypeData.DoesNonPlayerStyleMoveToLightspeedWhenAlertedInThisScenario.Count > 0
                    && this.Design.TypeData.DoesNonPlayerStyleMoveToLightspeedWhenAlertedInThisScenario.Contains( Combat.Scenario )
                     && this.wasFirstAlerted
                     )
                    isWarpingOut = true;
            }
            if ( isWarpingOut )
            {
                this.SetHueVariables( false );

                R.NextHueShift = this.nextHueShift;

                bool isPlayer = Combat.PlayerShip == this;
                // The sound is requested only while the lightspeed distance is still at or below
                // zero, before it starts growing.
                if (this.workingTimeAtLightspeed <= 0)
                    Game.Instance.PlayRandomSound(SoundType.GeneralSound, "WarpOut1", "WarpOut2", "WarpOut3");
                if ( this.workingTimeAtLightspeed < 3000 )
                {
                    // The distance speeds up with the square of itself: speed = 600 * (1 + (d /
                    // 1000)^2 * 100) units per second. At d = 0 that is 600, and at d = 500 it is
                    // 600 * 26 = 15600.
                    float ultraWarpMultiplier = 1.0f + ((this.workingTimeAtLightspeed/1000) * (this.workingTimeAtLightspeed/1000)) * 100;
                    this.workingTimeAtLightspeed += Game.Instance.GameDeltaTime * ( 600f * ultraWarpMultiplier );
                }
                else
                {
                    // At 3000 units, non-player ships have their lost hull set to max + 10, taking
                    // their hull past zero. The player's ship is simply held at that distance.
                    if ( !isPlayer )
                        this.HullStrengthLost = this.GetMaxHullStrength() + 10;
                }
                // The warp-out offset runs along rotation - 90, the opposite side from the warp-in
                // offset.
                float warpSpinrotationDegrees = Mat.SafeAngleAddDegrees(rotation, -90);
                ZenmevelPoint newLocationToDrawAt = Mat.GetPointFromCircleCenterD( ZenmevelPoint.FromUnityVector2(location), workingTimeAtLightspeed, warpSpinrotationDegrees );
                
                // The player's ship uses its lightspeed image. Other ships use their lit
                // animator's frame when they have one, and otherwise the unlit image.
                IGameImage imageToDraw = !isPlayer ? (this.LitAnimator != null ? this.LitAnimator.Image : this.Design.TypeData.UnlitImage) : this.Design.TypeData.LightspeedImage;
                R.DrawImageScaled(imageToDraw, newLocationToDrawAt.X, newLocationToDrawAt.Y, mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                  DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
            }
            else
            {
                // Hostile Cloaking ships have already returned, so this branch only sees friendly
                // cloaked ships and hostile Shadow ships within range. Without a shadow image, a
                // half-alpha black silhouette (Cloaking) or purple one (Shadow) is drawn instead.
                // Either way the method returns, skipping cones, shields and everything after.
                switch ( CloakingType )
                {
                    case CloakingType.Cloaking:
                    case CloakingType.Shadow:
                        {
                            if ( this.Design.TypeData.ShadowImage != null )
                            {
                                this.SetHueVariables( false );
                                
                                R.NextHueShift = this.nextHueShift;

                                R.DrawImageScaled(this.Design.TypeData.ShadowImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f,
                                        scale, false, false, true,
                                        DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                            }
                            else
                                R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( this.CloakingType == CloakingType.Cloaking ? ColorMath.Black : ColorMath.Purple, 0.5f), ShaderType.Experimental, rotation, 0.0f,
                                        scale, false, false, true,
                                        DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );

                            return;
                        }
                }
                                
                // Hue variables are refreshed and passed to R before the hue-aware draws that
                // follow.
                this.SetHueVariables( false );

                R.NextHueShift = this.nextHueShift;

                // Wandering spy probes in delivery-style smuggling runs show a red range image
                // under the ship, sized by the difficulty's alert radius multiplier.
                if ( this.Design.TypeData.Type == ShipType.SpyProbe
                     && this.Flock.Behavior == FlockBehaviorType.Wanderer
                     && Combat.Scenario.GetData().IsDeliveryStyleSmugglingRun
                     )
                {
                    R.DrawImageScaled(Game.animSpyDroneRange.Image, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.Red, ShaderType.Normal, rotation, 0.0f,
                                        scale * World.Instance.DifficultyCombat.SpyDroneAlertRadiusMultiplier, false, false, true,
                                        DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_ShipsUnderlaysUnsorted);
                }

                // Systems with no positive cone width draw no cone. Hostility adds a 0.5 hue shift
                // and a range at or beyond WeaponRange.Length adds 0.2, so a hostile long-range
                // cone gets 0.7. Either one switches the cone to the HSV shader.
                for ( int i = 0; i < this.Systems.Count; i++ )
                {
                    ShipSystem system = this.Systems[i];
                    if ( system.TypeData.Cone.GetData().AngularWidthDegrees <= 0 )
                        continue;
                    bool makeRed = false;
                    float multi = 0;
                    if ( this.Side.GetIsHostileTowardsPlayer() )
                    {
                        makeRed = true;
                        multi = 0.5f;
                    }
                    if ( (int)system.TypeData.RangeActual >= (int)WeaponRange.Length )
                    {
                        makeRed = true;
                        multi += 0.2f;
                    }
                    if ( makeRed )
                        R.NextHueShift = multi;
                    // The cone sprite is rotated to the middle of its arc: with a start of 30 and
                    // a width of 60, it sits 60 degrees from the ship's rotation.
                    R.DrawImageScaled(system.TypeData.Cone.GetData().Image, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( ColorMath.White, FiringConeOpacity ), makeRed ? ShaderType.HSV : ShaderType.Normal, Mat.SafeAngleAddDegrees(rotation, system.TypeData.LimitedAngleConeStartDegrees + (system.TypeData.Cone.GetData().AngularWidthDegrees/2)), 0.0f,
                                      scale, false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_ShipsUnderlaysUnsorted );
                }
                                
                switch ( this.CloakingType )
                {
                    case CloakingType.Cloaking:
                        {
                            // The cloak pulse scales the silhouette by 1.2 plus or minus 0.1,
                            // following a sine of time.
                            R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( this.CloakingType == CloakingType.Cloaking ? ColorMath.LightBlue : ColorMath.LightPurple, 0.5f), ShaderType.Experimental, rotation, 0.0f,
                                    (scale * (1.2f + Mathf.Sin( Time.time*8 )*0.1f)), false, false, true,
                                    DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );

                        }
                        break;
                }

                //render shield first, if it's above 0
                float shields = this.GetCurrentShieldStrength();
                // Zero crossings start the shield fades. A drop from positive to zero or below
                // starts a 0.5 fade-out; a rise from zero or below to positive starts a 0.5
                // fade-in. The stored value updates on every change so each crossing triggers only
                // once.
                if ( shields != this.workingLastShieldValue )
                {
                    if ( shields <= 0 && this.workingLastShieldValue > 0 )
                    {
                        this.workingLastShieldFadeOutTime = 0.5f;
                        this.workingLastShieldFadeInTime = 0.0f;
                    }
                    else if ( this.workingLastShieldValue <= 0 && shields > 0 )
                    {
                        this.workingLastShieldFadeOutTime = 0.00f;
                        this.workingLastShieldFadeInTime = 0.5f;
                    }
                    this.workingLastShieldValue = shields;
                }
                if ( shields > 0 )
                {
                    //we figure out the opacity with which we use on top of the shields, to indicate possible vulnerabilities
                    //below 25% shields left, you start seeing some effect on the main hull vulnerability
                    float amt = shields / this.GetMaxShieldStrength();

                    // Shield alpha comes from the shield fraction. Below 0.25, the dampening
                    // factor is amt / 0.25 and the hole layer is 0.1, so at 0.1 shields the base
                    // draw is 0.4 * 0.1 = 0.04. Otherwise the hole layer is amt - 0.25 with a
                    // floor of 0.1, so it is 0.75 at full shields and 0.1 at 0.3.
                    float shieldDampeningOpacity = 1;
                    float holeOpacity = 0;
                    if ( amt < 0.25f )
                    {
                        shieldDampeningOpacity *= amt / 0.25f;
                        holeOpacity = 0.1f;
                    }
                    else if ( shieldDampeningOpacity >= 1 )
                    {
                        holeOpacity = amt - 0.25f;
                        if ( holeOpacity < 0.1f )
                            holeOpacity = 0.1f;
                    }

                    //check for fade in/out
                    if ( this.workingLastShieldFadeOutTime > 0
                         || this.workingLastShieldFadeInTime > 0 )
                    {
                        // Both fade timers tick together only while either one is positive, so the
                        // idle one can end up below zero.
                        this.workingLastShieldFadeOutTime -= Game.Instance.GameDeltaTime;
                        this.workingLastShieldFadeInTime -= Game.Instance.GameDeltaTime;
                    }
                    if ( this.workingLastShieldFadeOutTime <= 0
                         && this.workingLastShieldFadeInTime <= 0
                         )
                    {
                        if ( shieldDampeningOpacity > 0 )
                        {
                            // The first shield draw uses dampening * hole alpha on the ship's
                            // layer. The second uses the hole alpha alone, one layer above.
                            R.DrawImageScaled(this.Design.TypeData.ShieldImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( mainColor, shieldDampeningOpacity*holeOpacity ), ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                              DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                            if (holeOpacity > 0)
                            {
                                R.DrawImageScaled(this.Design.TypeData.ShieldImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( mainColor, holeOpacity ), ShaderType.Normal, rotation, 0.0f, scale,
                                                  false, false, true,
                                                  DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer+1 );
                            }
                        }
                    }
                    else
                    {
                        float extraMulti = 1;
                        // A fade-out runs the multiplier from 1 down to 0, and a fade-in runs it
                        // from 0 up to 1. With 0.2 of the fade-in left, it is 1 - 0.2 / 0.5 = 0.6.
                        if ( this.workingLastShieldFadeOutTime > 0 )
                            extraMulti = this.workingLastShieldFadeOutTime / 0.5f;
                        else
                            extraMulti = 1.0f - this.workingLastShieldFadeInTime / 0.5f;

                        if ( shieldDampeningOpacity > 0 )
                        {
                            R.DrawImageScaled(this.Design.TypeData.ShieldImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( mainColor, shieldDampeningOpacity*holeOpacity*extraMulti ), ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                              DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                            if (holeOpacity > 0)
                            {
                                R.DrawImageScaled(this.Design.TypeData.ShieldImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( mainColor, holeOpacity*extraMulti ), ShaderType.Normal, rotation, 0.0f, scale,
                                                  false, false, true,
                                                  DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer+1 );
                            }
                        }
                    }
                
                    if (this.RemainingRecentlyHitShieldsEffectNonSim > 0)
                    {
                        // The flash strengthens as the timer falls: 0.1 remaining gives (1 - 0.1 /
                        // 0.4) * 0.75 = 0.5625. It is then scaled by the shield dampening, so low
                        // shields flash faintly.
                        float shieldHitAmount = 1 - this.RemainingRecentlyHitShieldsEffectNonSim / timeDamagedShieldFade;
                        shieldHitAmount *= 0.75f;
                        R.DrawImageScaled(this.Design.TypeData.ShieldImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( ColorMath.Red, shieldDampeningOpacity*shieldHitAmount ), ShaderType.Experimental, rotation, 0.0f, scale, false, false, true,
                                          DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                    }
                }

                    
                //now draw the underlay
                if ( this.Design.TypeData.SpinningUnderlayImage != null )
                {
            
                    // The underlay turns with both its own spin and the ship's heading. It is
                    // wrapped once when above 360.
                    float rotationUpdateBasedOffCurrentRotation = (this.SpinningUnderlayRotationDegrees + rotation);
                    if (rotationUpdateBasedOffCurrentRotation > 360)
                        rotationUpdateBasedOffCurrentRotation -= 360;

                    R.DrawImageScaled(this.Design.TypeData.SpinningUnderlayImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotationUpdateBasedOffCurrentRotation, 0.0f, scale,
                                      false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                }

                    
                //finally, the normal graphic itself
                bool animatorAlreadyDrawn = false;
                // Powerups that are not captured always show their inactive image, whatever their
                // movement state.
                if ( this.Design.TypeData.IsPowerup && !this.IsCaptured )
                    R.DrawImageScaled(this.Design.TypeData.InactiveImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                else if ( this.IsShipTryingToMoveNonSim
                    && this.LitAnimator != null )
                {
                    // While moving with a lit animator, the animator frame replaces the unlit
                    // image unless the type treats it as an overlay. In that case the unlit image
                    // is drawn here and the animator is drawn on top further down. Both paths
                    // reset the 0.5 grace timer.
                    animatorAlreadyDrawn = this.Design.TypeData.TreatLitAnimatorAsTransparentOverlay;
                    if ( !animatorAlreadyDrawn )
                    {
                        R.DrawImageScaled(this.LitAnimator.Image, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                          DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                        this.TimeSinceLitAnimatorWasNotDesiredToBeDrawn = 0.5f;
                    }
                    else
                    {
                        R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                          DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                        this.TimeSinceLitAnimatorWasNotDesiredToBeDrawn = 0.5f;
                    }
                }
                else
                    R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );

                if ( this.Design.TypeData.DamageMask != null )
                {
                    int index = -1;
                    // Damage frames follow the hull fraction: above 0.9 none, 0.9 or less frame 0,
                    // 0.7 frame 1, 0.5 frame 2, 0.3 frame 3, 0.1 frame 4. A ratio of 0.45 picks
                    // frame 2.
                    float ratio = (float)this.GetCurrentHullStrength() / (float)this.GetMaxHullStrength();
                    if ( ratio <= 0.1f )
                        index = 4;
                    else if ( ratio <= 0.3f )
                        index = 3;
                    else if ( ratio <= 0.5f )
                        index = 2;
                    else if ( ratio <= 0.7f )
                        index = 1;
                    else if ( ratio <= 0.9f )
                        index = 0;

                    // A frame index past the end of the mask's images draws nothing; it is not
                    // clamped to the last frame.
                    if ( index >= 0 && index < this.Design.TypeData.DamageMask.Images.Length )
                    {
                        R.DrawImageScaled(this.Design.TypeData.DamageMask.Images[index], Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.White, ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                          DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                    }
                }

                if ( this.RemainingRecentlyHitHullEffectNonSim > 0 )
                {
                    // The hull flash uses the same 0.4 divisor and 0.75 cap as the shield flash.
                    // It is drawn in red over the unlit image.
                    float shieldHitAmount = 1 - this.RemainingRecentlyHitHullEffectNonSim / timeDamagedShieldFade;
                    shieldHitAmount *= 0.75f;
                    R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor( ColorMath.Red, shieldHitAmount ), ShaderType.Experimental, rotation, 0.0f, scale, false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                }

                if ( this.Design.TypeData.TreatLitAnimatorAsTransparentOverlay
                     && this.LitAnimator != null)
                {
                    // The overlay animator draws while the ship is moving, and for the leftover
                    // grace time after it stops. That time only runs down while a turn action is
                    // playing out, so a stopped ship keeps its overlay for 0.5 units of action
                    // time.
                    if ( animatorAlreadyDrawn || this.TimeSinceLitAnimatorWasNotDesiredToBeDrawn > 0 )
                    {
                        if ( !animatorAlreadyDrawn )
                        {
                            if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0 )
                                this.TimeSinceLitAnimatorWasNotDesiredToBeDrawn -= Game.Instance.GameDeltaTime;
                        }

                        R.DrawImageScaled(this.LitAnimator.Image, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), mainColor, this.useHSV ? ShaderType.HSV : ShaderType.Normal, rotation, 0.0f, scale, false, false, true,
                                          DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                    }
                }
                //now draw the modes, if we have them
                if ( this.Design.TypeData.ModeImage != null )
                {
                    // The mode glow applies only to non-player sides that have a flock. Hostile
                    // ships glow red only when the red-glow setting is on or the type may be a
                    // centerpiece; non-hostile ships glow yellow.
                    if (this.Flock != null && this.Side.SideType != CombatSideType.Player)
                    {
                        Color display = ColorMath.White;
                        bool doIt = false;
                            
                        if (this.Side.SideType != CombatSideType.Player)
                        {
                            doIt = true;
                            if (this.Side.GetIsHostileTowardsPlayer())
                            {
                                if (Game.Instance.GameSettings.ShowRedGlowOnAllEnemies || this.Design.TypeData.MayBeCenterpiece)
                                    display = ColorMath.Red;
                                else
                                    doIt = false;
                            }
                            else
                                display = ColorMath.Yellow;
                        }

                        if ( doIt )
                        {
                            // The two additive glows pulse at different rates, with alpha ranges
                            // of -0.3 to 0.7 and 0.1 to 0.7, so the combined glow flickers rather
                            // than beating evenly.
                            R.DrawImageScaled(this.Design.TypeData.ModeImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor(display,0.2f+Mathf.Sin(Time.time*12)*0.5f), ShaderType.Additive, rotation, 0.0f, scale,
                                              false, false, true,
                                              DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                            R.DrawImageScaled(this.Design.TypeData.ModeImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.FromAlphaAndColor(display,0.4f+Mathf.Sin(Time.time*8)*0.3f), ShaderType.Additive, rotation, 0.0f, scale,
                                              false, false, true,
                                              DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                        }
                    }
                }

                // The player's current target gets a half-alpha red overlay on top of everything
                // else.
                if ( this.GetIsCurrentTargetOfPlayer() )
                {
                    R.DrawImageScaled(this.Design.TypeData.UnlitImage, Mathf.RoundToInt(location.x), Mathf.RoundToInt(location.y), ColorMath.RedHalfA, ShaderType.Experimental, rotation, 0.0f, scale, false, false, true,
                                      DrawFrom.CenterGameUnits, AnchorLocation.Center, renderLayer );
                }

                // Restores normal render scaling so later draws are not affected by the zoom
                // handling above.
                R.SkipRenderScaleForActualScale = false;
            }
        }
    }
}
