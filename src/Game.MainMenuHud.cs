/*
 * Draws background images and builds the main-menu HUD for the partial Game class. Three of the
 * background helpers share the BackgroundAlpha field: each call raises it by GameDeltaTime until
 * it reaches 1, so calling them once per frame fades the image in over about a second.
 * RenderMainMenuHUD positions frames and panels from ActualWidth and ActualHeight on every call
 * and registers mouse-blocking zones that last one frame. It then adds buttons whose handlers set
 * ButtonImageToDrawTwice and act only on an unhandled first left-mouse-down event.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public partial class Game
{
    #region Draw static backgrounds
    public void DrawSingleWholeScreenBackgroundImageDontMessWithAlpha(UnityRenderer R, IGameImage background, Color Diffuse, DrawLayer DrawLayer)
    {
        // Picks a zoom that makes a 1920x1080 layout cover the screen: width ratio first, height
        // ratio if that leaves rows uncovered. For 1280x1024, 1280/1920 is about 0.667, and
        // 0.667*1080 is 720, which is less than 1024, so zoom becomes 1024/1080 (about 0.948). The
        // image is then about 1820 wide, and the excess runs past the right edge because drawing
        // starts at the upper left.
        float zoomFactor = ((float)ActualWidth) / 1920f;
        if ((zoomFactor * 1080f) < ActualHeight)
            zoomFactor = ((float)ActualHeight) / 1080f;

        R.DrawImageScaled(background, 0, 0,
            Diffuse, ShaderType.Normal,
            0, 0,
            zoomFactor, DrawFrom.UpperLeftScreen, DrawLayer);
    }

    public void DrawSingleScreenBackgroundImageCentered(UnityRenderer R, IGameImage background, Color Diffuse, DrawLayer DrawLayer)
    {
        // Fade-in step shared with the other centered helpers; once clamped to 1, later calls
        // leave it there.
        if (BackgroundAlpha >= 1f)
            BackgroundAlpha = 1f;
        else
            BackgroundAlpha += GameDeltaTime * 1f;

        // Integer division centers the whole sprite; a sprite larger than the screen gets negative
        // offsets and overflows equally on both sides.
        R.DrawImage(background,
            (ActualWidth - background.SpriteWidth) / 2, (ActualHeight - background.SpriteHeight) / 2,
                ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), ShaderType.Normal,
            0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
    }

    public void DrawSingleScreenBackgroundImageTopCentered(UnityRenderer R, int YOffset, IGameImage background, Color Diffuse, ZenmevelRectangle NonTransparentBoundsInImage, Sprite9PartMeshDefinition Def, DrawLayer DrawLayer)
    {
        if (BackgroundAlpha >= 1f)
            BackgroundAlpha = 1f;
        else
            BackgroundAlpha += GameDeltaTime * 1f;

        // Centers only the non-transparent region horizontally, not the full sprite; the vertical
        // position is the caller's YOffset unchanged.
        int left = (ActualWidth - NonTransparentBoundsInImage.Width) / 2;
        int top = YOffset;

        // The optional 9-part frame is drawn first, sized to the opaque region, so the image lands
        // over it on the same layer.
        if (Def != null)
            R.Draw9PartSprite(Def, left, top, NonTransparentBoundsInImage.Width, NonTransparentBoundsInImage.Height, true, DrawIn.ScreenUnits, ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), DrawLayer);

        // Subtracting the bounds' X and Y puts the opaque region's corner at (left, top); with
        // bounds X=20, Y=10 and left=100, top=50, the sprite is drawn at (80, 40).
        R.DrawImage(background,
            left - NonTransparentBoundsInImage.X, top - NonTransparentBoundsInImage.Y,
                ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), ShaderType.Normal,
            0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
    }

    public void DrawSingleScreenBackgroundImageCentered(UnityRenderer R, int TopAreaToDefinitelyNotCross, int BottomAreaToTryNotToGoInto, IGameImage background, Color Diffuse, ZenmevelRectangle NonTransparentBoundsInImage, Sprite9PartMeshDefinition Def, DrawLayer DrawLayer)
    {
        if (BackgroundAlpha >= 1f)
            BackgroundAlpha = 1f;
        else
            BackgroundAlpha += GameDeltaTime * 1f;

        int left = (ActualWidth - NonTransparentBoundsInImage.Width) / 2;
        int top = (ActualHeight - NonTransparentBoundsInImage.Height) / 2;

        // Moves the panel up when its bottom plus a 10 px margin would enter the reserved bottom
        // strip. With height 1080, bounds height 800 and bottom strip 200: top starts at 140,
        // 140+800+10=950 exceeds 880, so top becomes 1080-200-800-10=70.
        if (top + NonTransparentBoundsInImage.Height + 10 > Game.Instance.ActualHeight - BottomAreaToTryNotToGoInto)
            top = Game.Instance.ActualHeight - BottomAreaToTryNotToGoInto - NonTransparentBoundsInImage.Height - 10;

        // Applied after the bottom rule, so the top limit wins. With a top area of 100, the
        // example above ends at top=100 and the panel dips 30 px into the bottom strip.
        if (top < TopAreaToDefinitelyNotCross)
            top = TopAreaToDefinitelyNotCross;

        if (Def != null)
            R.Draw9PartSprite(Def, left, top, NonTransparentBoundsInImage.Width, NonTransparentBoundsInImage.Height, true, DrawIn.ScreenUnits, ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), DrawLayer);

        R.DrawImage(background,
            left - NonTransparentBoundsInImage.X, top - NonTransparentBoundsInImage.Y,
                ColorMath.FromAlphaAndColor(Diffuse, BackgroundAlpha), ShaderType.Normal,
            0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
    }
    #endregion

    #region Main Menu
    public void RenderMainMenuHUD(UnityRenderer R)
    {
        int panelX = 0;
        // The left frame sits 2 px above the screen bottom; the portrait behind it is drawn first,
        // 30 px lower, on the same layer.
        int panelY = Instance.ActualHeight - imgLeftFrame.SpriteHeight - 2;
        R.DrawImage(mainMenuPortraitImage, panelX, panelY + 30, DrawFrom.UpperLeftScreen, DrawLayer.GUI_MenuBackgroundCenterUnsorted);
        R.DrawImage(imgLeftFrame, panelX, panelY, DrawFrom.UpperLeftScreen, DrawLayer.GUI_MenuBackgroundCenterUnsorted);
        R.DrawImage(imgRightFrame, panelX + 559, panelY - 20, DrawFrom.UpperLeftScreen, DrawLayer.GUI_MenuBackgroundCenterUnsorted);

        panelX = 183;
        panelY = Instance.ActualHeight - imgPanelSmallShort.SpriteHeight - 32;
        R.DrawImage(imgPanelSmallShort, panelX, panelY, DrawFrom.UpperLeftScreen, DrawLayer.GUI_MenuBackgroundCenterUnsorted);
        // Covers the play panel so clicks on it are not passed to whatever lies underneath; it has
        // to be registered again each frame.
        AddMouseBlockingZone_ThisFrameOnly(panelX, panelY, 177, 127);
        R.DrawSpriteText(Language.Current.GetValue("MainMen_Play"), panelX + 13, panelY - 5, 10f, ColorMath.White, BitmapFontType.UnispaceTabHeader, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);

        int buttonX = panelX - 36;
        int buttonY = panelY;

        // Buttons start 36 px left of the panel. The handler records its image on every call,
        // before the click test, and returns true in both paths.
        Helper_AddNonSystemButton(R, buttonX, buttonY, 64, 17, 126, 32, imgButtonQuickStart, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgButtonQuickStart;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            // Quick start and advanced start open the same popup, with false here and true below.
            MainMenu.Instance.DoStartNewWorldPopup(false);
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        // Each button in this column sits 34 px below the previous one.
        buttonY += 34;

        Helper_AddNonSystemButton(R, buttonX, buttonY, 64, 17, 126, 32, imgButtonAdvancedStart, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgButtonAdvancedStart;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            MainMenu.Instance.DoStartNewWorldPopup(true);
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        buttonY += 34;

        Helper_AddNonSystemButton(R, buttonX, buttonY, 64, 17, 126, 32, imgButtonLoadGame, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgButtonLoadGame;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        // The profile panel starts 178 px to the right of the play panel, with its own 256x127
        // blocking zone.
        panelX += 178;
        R.DrawImage(imgPanelUpperMidsize, panelX, panelY, DrawFrom.UpperLeftScreen, DrawLayer.GUI_MenuBackgroundCenterUnsorted);
        AddMouseBlockingZone_ThisFrameOnly(panelX, panelY, 256, 127);
        // Like the statistics below, the profile name is only drawn when a profile is loaded.
        if (Instance.CurrentLocalPlayerProfile != null)
            R.DrawSpriteText(Instance.CurrentLocalPlayerProfile.ProfileName, panelX + 13, panelY - 5, 10f, ColorMath.White, BitmapFontType.UnispaceTabHeader, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);

        buttonX = panelX - 36;
        buttonY = panelY;
        // The profile button is shifted another 43 px left and uses different size arguments from
        // the other panel buttons.
        Helper_AddNonSystemButton(R, buttonX - 43, buttonY, 107, 17, 83, 32, imgButtonProfile, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgButtonProfile;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            ProfileStatisticsWindow.Instance.Show();
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        // buttonX is advanced even when the quick-load button is skipped, so the update button
        // below keeps the same column.
        buttonX += 87;
        if (MainMenu.Instance.lastSavegameExisted == true)
        {
            Helper_AddNonSystemButton(R, buttonX, buttonY, 64, 17, 126, 32, imgButtonQuickLoad, ColorMath.White, delegate (ZenmevelMouseInput input)
            {
                Instance.ButtonImageToDrawTwice = imgButtonQuickLoad;
                if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    return true;

                MainMenu.Instance.LoadGame(Instance.GameSettings.LastSavegame);
                return true;
            }, DrawLayer.GUI_ButtonsUnsorted);
        }
        // The update button sits 70 px below the profile row.
        buttonY += 70;

        // Shown only while an official or beta update is listed and nothing has been downloaded
        // yet; an official update takes the image before a beta one.
        if ((Instance.OfficialUpdates.Count > 0 || Instance.BetaUpdates.Count > 0) && Instance.DownloadedUpdates.Count == 0)
        {
            GameImage updateImage = Instance.OfficialUpdates.Count > 0 ? imgButtonVersionOfficial : imgButtonVersionBeta;
            Helper_AddNonSystemButton(R, buttonX, buttonY, 64, 17, 126, 32, updateImage, ColorMath.White, new UpdateButtonScope { updateImage = updateImage }.HandleUpdateButton, DrawLayer.GUI_ButtonsUnsorted);
        }

        if (Instance.CurrentLocalPlayerProfile != null)
        {
            // Format arguments in order: games played, won and lost (counts of unique
            // identifiers), top score with thousands separators, three literal zeros, then the
            // last save name or an empty string when no save exists.
            R.DrawSpriteText(string.Format(Language.Current.GetValue("ProfileStats"),
            Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersPlayed.Count,
            Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersWon.Count,
            Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Count,
            Instance.CurrentLocalPlayerProfile.TopScore.ToString("#,##0"),
            "0", "0", "0",
            MainMenu.Instance.lastSavegameExisted == true ? Instance.GameSettings.LastSavegame : ""),
                panelX + 32, panelY + 48, 11f, ColorMath.White, BitmapFontType.ZektonWhiteBoldForParagraphs, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);
        }

        // The negative x puts the quit button partly past the left screen edge.
        buttonX = -8;
        buttonY = Instance.ActualHeight - 260;
        Helper_AddNonSystemButton(R, buttonX, buttonY, 42, 20, 44, 30, imgQuit, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgQuit;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            Instance.ForceClose();
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        // Settings, achievements, credits and changelog form a row spaced 64 px apart.
        buttonX = 90;
        buttonY = Instance.ActualHeight - 218;
        Helper_AddNonSystemButton(R, buttonX, buttonY, 42, 20, 44, 30, imgSettings, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgSettings;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        buttonX += 64;
        Helper_AddNonSystemButton(R, buttonX, buttonY, 42, 20, 44, 30, imgAchievements, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgAchievements;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.Achievements);
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);

        buttonX += 64;
        Helper_AddNonSystemButton(R, buttonX, buttonY, 42, 20, 44, 30, imgCredits, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgCredits;
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            CreditsWindow.Instance.Show();
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);
        buttonX += 64;
        Helper_AddNonSystemButton(R, buttonX, buttonY, 42, 20, 44, 30, imgChangelog, ColorMath.White, delegate (ZenmevelMouseInput input)
        {
            Instance.ButtonImageToDrawTwice = imgChangelog;
            // Unlike the other buttons, this one adds a tooltip line on every call, before the
            // click test.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("MainMen_btnWhatsNew"), TooltipLinePriorityType.Normal);
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;

            // Any exception from opening the release notes in the shell is shown as a light-red
            // local message instead of leaving the handler.
            try
            {
                Process.Start(new ProcessStartInfo("http://wiki.example/index.php?title=Release_Notes") { UseShellExecute = true });
            }
            catch (Exception e)
            {
                ZenmevelGUIManager.Instance.AddLocalMessage(e.Message, ColorMath.LightRed);
            }
            return true;
        }, DrawLayer.GUI_ButtonsUnsorted);
    }
    #endregion
}
