using UnityEngine;

public partial class Game
{
    public void RenderCombatHUD(UnityRenderer R)
    {
        var hud = new CombatHudState();
        hud.Owner = this;
        if (World.Instance.CurrentCombat == null)
            return;
        // Attack mode starts only once the current turn's action display has run out and movement
        // for the next turn is already set; until then the bar shows the movement layout.
        hud.isInAttackMode = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f && World.Instance.CurrentCombat.NextTurn_HasSetMovement;
        bool enableSpecialAbilitiesAndFlagshipCustomization = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled();
        // A scenario that disables special abilities overrides the global mechanic setting, so
        // both checks must pass for the ability slots to show outside attack mode.
        if (World.Instance.CurrentCombat.Scenario.GetData().DisablesSpecialAbilities)
            enableSpecialAbilitiesAndFlagshipCustomization = false;
        int x = 3;
        // The bar's background is anchored to the bottom of the screen using the sprite's own
        // height, so it keeps its place at any resolution.
        int num = Instance.ActualHeight - imgBackgroundBase.SpriteHeight;
        // Only one of the three backgrounds is drawn. The attack-mode background takes priority
        // over the ability layout.
        if (hud.isInAttackMode)
            R.DrawImage(imgBackgroundBase_Attack, x, num, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        else if (enableSpecialAbilitiesAndFlagshipCustomization)
            R.DrawImage(imgBackgroundBase, x, num, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        else
            R.DrawImage(imgBackgroundBase_NoAbilities, x, num, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        // This blocks mouse input to the world beneath the bar's 711 by 143 pixel footprint for
        // the current frame only, so it has to be added again every frame.
        AddMouseBlockingZone_ThisFrameOnly(0, Instance.ActualHeight - 143, 711, 143);
        RenderRelations(R, x, num, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        // Each button handler sets its tooltip on any mouse event over its zone, but acts only on
        // the first unhandled left-button press, so holding the button does not repeat the action.
        Helper_AddNonSystemButton(R, -45, Instance.ActualHeight - 114, 52, 16, 24, 48, imgMenuCombat, ColorMath.White, (RawGUIMouseEventHandler)(input =>
        {
            Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDTooltip_MenuHeader");
            Instance.GUIStringToDrawForTooltip = GetButtonTooltip_Menu();
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            EscapeMenu.Instance.Show();
            return true;
        }), DrawLayer.Combat_ShipSystemButtonsUnsorted);
        Helper_AddNonSystemButton(R, -20, Instance.ActualHeight - 68, 33, 28, 50, 34, imgAutoResolve, ColorMath.White, (RawGUIMouseEventHandler)(input =>
        {
            var autoResolve = new AutoResolveCheck();
            Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDTooltip_AutoResolveHeader");
            Instance.GUIStringToDrawForTooltip = Language.Current.GetValue("HUDTooltip_AutoResolve");
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            // The summary text is built whether or not the result can be applied. canBeDone
            // chooses between a confirm popup and a plain notice.
            string body = World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim(true, out autoResolve.canBeDone);
            if (autoResolve.canBeDone)
                ConfirmPopup.Instance.Show(Language.Current.GetValue("AutoResolve_Header"), body, new ZenmevelButtonClickDelegate(autoResolve.OnCalculate), null, Language.Current.GetValue("AutoResolve_Yes"), Language.Current.GetValue("AutoResolve_No"));
            else
                Popup.Instance.Show(Language.Current.GetValue("AutoResolve_WouldTakeTooManyTurns_Header"), body, false, OptOutType.None);
            return true;
        }), DrawLayer.Combat_ShipSystemButtonsUnsorted);
        int width = 68;
        int x1 = 585;
        int num1 = Instance.ActualHeight - 63;
        // Later buttons are spaced 68 pixels apart from x 585: withdraw, then pause, then ship
        // list.
        if (World.Instance.CurrentCombat != null)
        {
            var withdraw = new WithdrawButtonHandler();
            withdraw.Hud = hud;
            withdraw.isDisabled = !World.Instance.CurrentCombat.GetMayWithdraw();
            // The disabled image takes priority over the active-withdrawal image.
            GameImage drawImg = withdraw.isDisabled ? imgWithdraw_Disabled : World.Instance.CurrentCombat.IsPlayerWithdrawing ? imgWithdraw_Active : imgWithdraw;
            Helper_AddNonSystemButton(R, x1, num1, 42, 20, 44, 30, drawImg, ColorMath.White, new RawGUIMouseEventHandler(withdraw.OnWithdrawButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
        }
        int x2 = x1 + width;
        int y1 = num1;
        GameImage image1 = World.Instance.IsSimulationPaused ? imgPause_Actve : imgPause;
        Helper_AddNonSystemButton(R, x2, y1, 42, 20, 44, 30, image1, ColorMath.White, input =>
        {
            Instance.GUIStringToDrawForTooltip = GetButtonTooltip_Pause(false);
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            Instance.DoPauseButtonLogic();
            return true;
        }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        if (World.Instance.CurrentCombat != null)
        {
            int x3 = x2 + width;
            int y2 = num1;
            Helper_AddNonSystemButton(R, x3, y2, 42, 20, 44, 30, imgShipList, ColorMath.White, input =>
            {
                Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDHeader_ShipList");
                Instance.GUIStringToDrawForTooltip = string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.ShowShipDetailedStats)) + "\n" + Language.Current.GetValue("HUDTooltip_ShipList");
                if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    return true;
                ShipTypeDetailsWindow.Instance.Show();
                return true;
            }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        }
        // The hovered system is cleared before the ability buttons are drawn, so it reflects only
        // this frame's hover.
        SystemBeingHoveredOver = null;
        if (World.Instance.CurrentCombat != null && (hud.isInAttackMode || enableSpecialAbilitiesAndFlagshipCustomization))
        {
            int num3 = 632;
            int num4 = Instance.ActualHeight - 114;
            // Attack mode shows only ability slots 0 to 2; otherwise slots 3 to 8 are shown. The
            // loop's upper bound switches with the same flag, so the two ranges never overlap.
            int num5 = hud.isInAttackMode ? 0 : 3;
            while (num5 < (hud.isInAttackMode ? 3 : 9))
            {
                var ability = new SystemHolder();
                ability.system = World.Instance.CurrentCombat.PlayerShip.GetNthSpecialAbility(num5);
                if (ability.system != null)
                {
                    var button = new SpecialAbilityButtonHandler();
                    button.Holder = ability;
                    button.HudState = hud;
                    button.iForTooltip = num5;
                    // Drone bays report drones remaining rather than ammunition, and both values
                    // go into the same field.
                    button.ammoRemaining = ability.system.TypeData.Category == ShipSystemCategory.DroneBay ? ability.system.GetCurrentDronesRemaining() : ability.system.GetCurrentAmmunition();
                    button.chargeTimeRemaining = 0.0f;
                    // Charge time is shown only while the weapon has a positive charge time and
                    // has not finished charging. A fully charged or instant weapon stays at 0.
                    if ((double)ability.system.GetWeaponChargeTime() > 0.0 && (double)ability.system.SecondsSpentChargingThisShot < (double)ability.system.GetWeaponChargeTime())
                        button.chargeTimeRemaining = ability.system.GetWeaponChargeTime() - ability.system.SecondsSpentChargingThisShot;
                    // Direct-fire weapons are treated as not using ammo, so running out never
                    // greys them out or turns their label red.
                    button.weaponUsesAmmo = ability.system.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon;
                    button.isGenerallyDisabled = false;
                    AbilityUseResultType resultForDisabled = ability.system.GetCanBeFired(null, true);
                    // GetCanBeFired returns Unknown when nothing blocks firing. Any other result
                    // greys the button out, whatever its ammo or charge state.
                    if (resultForDisabled != AbilityUseResultType.Unknown)
                        button.isGenerallyDisabled = true;
                    // An ammo value of -1 means "not valid in this scenario". The label code below
                    // turns it into the Disabled text instead of an ammo count.
                    if (!ability.system.GetIsValidForThisScenario())
                        button.ammoRemaining = -1;
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon)
                    {
                        // Direct-fire weapons never show a recharge state. The one the fleet will
                        // fire next is marked for extra redraws so it stands out.
                        button.chargeTimeRemaining = 0.0f;
                        if (World.Instance.HomeFleet.NextDirectFireWeaponIndex == num5)
                            ButtonImageToDrawTwiceExtra = ability.system.TypeData.SpecialAbilityIcon;
                    }
                    // Tint priority is: generally disabled gives gray; an ammo weapon with nothing
                    // left gives darker gray; still charging gives light gray; otherwise white.
                    Helper_AddNonSystemButton(R, num3, num4, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, button.isGenerallyDisabled ? ColorMath.Gray : button.weaponUsesAmmo && (button.ammoRemaining <= 0) ? ColorMath.DarkerGray : (double)button.chargeTimeRemaining > 0.0 ? ColorMath.LightGray : ColorMath.White, new RawGUIMouseEventHandler(button.OnSpecialAbilityButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
                    // While a replacement fade-in is running, an enlarged copy of the icon is
                    // drawn over the button. At a fade time of 1 it is drawn at twice the size,
                    // shrinking back toward normal as the time runs down.
                    if ((double)ability.system.NonSimReplacementFadeInTime > 0.0)
                    {
                        Helper_DrawScaledRectForSystemButton(R, num3, num4, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + ability.system.NonSimReplacementFadeInTime * 3f, 3);
                        // The fade drains faster as it nears zero. At 0.9 it drains at 1x the game
                        // delta, at 0.45 at 1.5x, and below 0.05 at 6x, so the last part of the
                        // shrink snaps quickly into place.
                        float num6 = 1f;
                        if ((double)ability.system.NonSimReplacementFadeInTime < 0.050000000745058)
                            num6 = 6f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.100000001490116)
                            num6 = 5f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.200000002980232)
                            num6 = 4f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.300000011920929)
                            num6 = 3f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.400000005960464)
                            num6 = 2f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.5)
                            num6 = 1.5f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.600000023841858)
                            num6 = 1.3f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.699999988079071)
                            num6 = 1.2f;
                        else if ((double)ability.system.NonSimReplacementFadeInTime < 0.800000011920929)
                            num6 = 1.1f;
                        // The fade time lives on the system and is reduced here, during drawing,
                        // so the fade advances only on frames where the HUD is rendered.
                        ability.system.NonSimReplacementFadeInTime -= Game.Instance.GameDeltaTime * num6;
                    }
                    // The weapons-mode fade scales by only 0.5 per unit of time, so it pulses more
                    // gently than the replacement fade above.
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon && (double)World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                        Helper_DrawScaledRectForSystemButton(R, num3, num4, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
                    string str1 = "";
                    UnityEngine.Color diffuse = ColorMath.White;
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon)
                    {
                        // A direct-fire weapon is labelled Active only when it is the fleet's next
                        // direct-fire weapon. Other direct-fire weapons get no label at all.
                        if (World.Instance.HomeFleet.NextDirectFireWeaponIndex == ability.system.ParentShip.GetIndexOfDirectFireWeapon(ability.system))
                            str1 = Language.Current.GetValue("HUD_Active");
                    }
                    else if (button.ammoRemaining < 0)
                        str1 = Language.Current.GetValue("HUD_Disabled");
                    else if ((double)button.chargeTimeRemaining > 0.0 && button.ammoRemaining > 0)
                        str1 = string.Format(Language.Current.GetValue("HUD_Recharge"), (object)button.chargeTimeRemaining.ToString("0.0"));
                    else
                    {
                        str1 = string.Format(Language.Current.GetValue("HUD_Ammo"), (object)button.ammoRemaining);
                        if (button.ammoRemaining <= 0)
                            diffuse = ColorMath.Red;
                    }
                    // An empty label skips text drawing, which is the case for every direct-fire
                    // weapon that is not next to fire.
                    if (str1 != "")
                        ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer(num3 + 4, num4 + 52, str1, BitmapFontType.UnispaceColoredSmall, 12f, false, false, diffuse, DrawLayer.Combat_ShipSystemButtonsUnsorted);
                }
                // The x position advances by 62 pixels even when a slot has no system, so every
                // slot keeps a fixed place on the bar. For example, slot 3 outside attack mode is
                // at 632 and slot 5 is at 756.
                num3 += 62;
                ++num5;
            }
        }
        if (hud.isInAttackMode)
        {
            var attackModes = new AttackModeButtonsHandler();
            attackModes.HudState = hud;
            int x5 = 197;
            // The attack-mode row sits above the background bar, 191 pixels up from the bottom of
            // the screen.
            int num3 = Instance.ActualHeight - 165 - 26;
            int x6 = 60;
            attackModes.attack_AutoFire = imgAttack_AutoFire;
            // Storing the selected mode's image in ButtonImageToDrawTwiceExtra makes
            // Helper_AddNonSystemButton draw that button four extra times, which brightens the
            // chosen attack mode.
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.Autofire)
                ButtonImageToDrawTwiceExtra = attackModes.attack_AutoFire;
            Helper_AddNonSystemButton(R, x5, num3, 4, 4, 40, 40, attackModes.attack_AutoFire, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnAutoFireButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if ((double)World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, x5, num3, 4, 4, 40, 40, attackModes.attack_AutoFire, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            // The four attack-mode buttons sit 60 pixels apart, starting at x 197.
            int x7 = x5 + x6;
            attackModes.attack_TargetShip = imgAttack_TargetShip;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.SelectedTargets)
                ButtonImageToDrawTwiceExtra = attackModes.attack_TargetShip;
            Helper_AddNonSystemButton(R, x7, num3, 4, 4, 40, 40, attackModes.attack_TargetShip, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnTargetShipButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if ((double)World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, x7, num3, 4, 4, 40, 40, attackModes.attack_TargetShip, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            int x8 = x7 + x6;
            attackModes.attack_TargetPoint = imgAttack_TargetPoint;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.TargetPoint)
                ButtonImageToDrawTwiceExtra = attackModes.attack_TargetPoint;
            Helper_AddNonSystemButton(R, x8, num3, 4, 4, 40, 40, attackModes.attack_TargetPoint, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnTargetPointButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if ((double)World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, x8, num3, 4, 4, 40, 40, attackModes.attack_TargetPoint, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            int x9 = x8 + x6;
            attackModes.attack_HoldFire = imgAttack_HoldFire;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.HoldFire)
                ButtonImageToDrawTwiceExtra = attackModes.attack_HoldFire;
            Helper_AddNonSystemButton(R, x9, num3, 4, 4, 40, 40, attackModes.attack_HoldFire, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnHoldFireButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if ((double)World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, x9, num3, 4, 4, 40, 40, attackModes.attack_HoldFire, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
        }
    }

    public void RenderRelations(
        UnityRenderer R,
        int menuBarBGX,
        int menuBarBGY,
        DrawLayer Layer)
    {
        var relations = new MenuBarDrawState();
        relations.R = R;
        relations.menuBarBGX = menuBarBGX;
        relations.menuBarBGY = menuBarBGY;
        relations.Layer = Layer;
        relations.Owner = this;
        if (World.Instance.CurrentCombat != null)
        {
            var sideState = new RelationsDrawer();
            sideState.DrawState = relations;
            sideState.i = 0;
            // The counter starts at 0 and is carried by the side state through DoForSides, which
            // calls the processor once per combat side.
            World.Instance.CurrentCombat.DoForSides(new CombatSide.ProcessorDelegate(sideState.DrawSideRelations));
        }
    }

    private static string GetButtonTooltip_Menu()
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.OpenMenu)) + "\n" + Language.Current.GetValue("HUDTooltip_Menu");
    }

    private static string GetButtonTooltip_SlowMotion(bool IsForSolar)
    {
        // The tooltip text key is built from a prefix, "Solar" or "HUD", so both language keys
        // must exist for each button.
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.DecreaseSpeed_Combat_UKB2)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_SlowMotion");
    }

    private static string GetButtonTooltip_Pause(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.Pause_UKB3)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_Pause");
    }

    private static string GetButtonTooltip_UltraFastForward(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SuperFastForward_SolarMap_UKB1)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_SuperFastForward");
    }

    private static string GetButtonTooltip_FastForward(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(IsForSolar ? KeyBind.FastForward_SolarMap_UKB1 : KeyBind.IncreaseSpeed_Combat_UKB2)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_FastForward");
    }

    public void Helper_AddNonSystemButton(
        UnityRenderer R,
        int x,
        int y,
        int clickableAreaXOffset,
        int clickableAreaYOffset,
        int clickableAreaWidth,
        int clickableAreaHeight,
        IGameImage image,
        UnityEngine.Color Diffuse,
        RawGUIMouseEventHandler buttonDelegate,
        DrawLayer Layer)
    {
        Helper_AddNonSystemButton(R, x, y, clickableAreaXOffset, clickableAreaYOffset, clickableAreaWidth, clickableAreaHeight, image, Diffuse, buttonDelegate, -1f, Layer);
    }

    public void Helper_AddNonSystemButton(
        UnityRenderer R,
        int x,
        int y,
        int clickableAreaXOffset,
        int clickableAreaYOffset,
        int clickableAreaWidth,
        int clickableAreaHeight,
        IGameImage image,
        UnityEngine.Color Diffuse,
        RawGUIMouseEventHandler buttonDelegate,
        float Hue,
        DrawLayer Layer)
    {
        ShaderType Shader = ShaderType.Normal;
        // Hue shifting is turned on only for a positive hue; callers pass -1 to draw with the
        // normal shader.
        if ((double)Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle zenmevelRectangle;
        zenmevelRectangle.X = x + clickableAreaXOffset;
        zenmevelRectangle.Y = y + clickableAreaYOffset;
        zenmevelRectangle.Width = clickableAreaWidth;
        zenmevelRectangle.Height = clickableAreaHeight;
        AddMouseZone_ThisFrameOnly(zenmevelRectangle, buttonDelegate);
        R.DrawImage(image, zenmevelRectangle.CenterX, zenmevelRectangle.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        // A matching image is drawn four more times on top of the first draw, five passes in all,
        // which brightens it. If both marker fields match, the image is drawn nine times.
        if (ButtonImageToDrawTwice == image)
            for (int index = 0; index < 4; ++index)
                R.DrawImage(image, zenmevelRectangle.CenterX, zenmevelRectangle.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        if (ButtonImageToDrawTwiceExtra != image)
            return;
        for (int index = 0; index < 4; ++index)
            R.DrawImage(image, zenmevelRectangle.CenterX, zenmevelRectangle.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
    }

    public void Helper_AddNonSystemButtonWithText(
        UnityRenderer R,
        int x,
        int y,
        int clickableAreaXOffset,
        int clickableAreaYOffset,
        int clickableAreaWidth,
        int clickableAreaHeight,
        IGameImage image,
        UnityEngine.Color Diffuse,
        RawGUIMouseEventHandler buttonDelegate,
        float Hue,
        int textOffsetX,
        int textOffsetY,
        BitmapFontType FontType,
        float CharacterSize,
        string Text,
        int WidthForText,
        DrawLayer Layer)
    {
        ShaderType Shader = ShaderType.Normal;
        if ((double)Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle zenmevelRectangle1;
        zenmevelRectangle1.X = x + clickableAreaXOffset;
        zenmevelRectangle1.Y = y + clickableAreaYOffset;
        zenmevelRectangle1.Width = clickableAreaWidth;
        zenmevelRectangle1.Height = clickableAreaHeight;
        ZenmevelRectangle zenmevelRectangle2 = zenmevelRectangle1;
        // The text width extends the click zone only to the right of the icon, so clicks on the
        // label also trigger the button.
        zenmevelRectangle2.Width += WidthForText;
        AddMouseZone_ThisFrameOnly(zenmevelRectangle2, buttonDelegate);
        R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        int x1 = zenmevelRectangle1.X + textOffsetX;
        int y1 = zenmevelRectangle1.Y + textOffsetY;
        // Text is drawn with the same tint as the image, so a greyed button also greys its label.
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        if (ButtonImageToDrawTwice == image)
        {
            R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        }
        if (ButtonImageToDrawTwiceExtra != image)
            return;
        R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, zenmevelRectangle1.CenterX, zenmevelRectangle1.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, x1, y1, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
    }

    public void Helper_DrawScaledRectForSystemButton(
        UnityRenderer R,
        int x,
        int y,
        int clickableAreaXOffset,
        int clickableAreaYOffset,
        int clickableAreaWidth,
        int clickableAreaHeight,
        IGameImage image,
        UnityEngine.Color Diffuse,
        float Hue,
        DrawLayer Layer,
        float ScaleToDraw,
        int NumberOfTimesToDraw)
    {
        ShaderType Shader = ShaderType.Normal;
        if ((double)Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle zenmevelRectangle;
        zenmevelRectangle.X = x + clickableAreaXOffset;
        zenmevelRectangle.Y = y + clickableAreaYOffset;
        zenmevelRectangle.Width = clickableAreaWidth;
        zenmevelRectangle.Height = clickableAreaHeight;
        // Unlike the button helpers, this one adds no mouse zone; it only draws a scaled overlay
        // the given number of times.
        for (int index = 0; index < NumberOfTimesToDraw; ++index)
            R.DrawImageScaled(image, zenmevelRectangle.CenterX, zenmevelRectangle.CenterY, Diffuse, Shader, 0.0f, 0.0f, ScaleToDraw, DrawFrom.CenterScreen, Layer);
    }

    public void Helper_AddInvisibleButton(
        UnityRenderer R,
        int x,
        int y,
        int width,
        int height,
        RawGUIMouseEventHandler buttonDelegate)
    {
        ZenmevelRectangle zenmevelRectangle;
        zenmevelRectangle.X = x;
        zenmevelRectangle.Y = y;
        zenmevelRectangle.Width = width;
        zenmevelRectangle.Height = height;
        AddMouseZone_ThisFrameOnly(zenmevelRectangle, buttonDelegate);
    }

    public void RenderBleatTicker(UnityRenderer R)
    {
        // The darken setting draws the same bar three times on top of itself to make it more
        // opaque, instead of using a darker image.
        int num1 = Instance.GameSettings.DarkenChatterScroll ? 3 : 1;
        for (int index = 0; index < num1; ++index)
            R.DrawImage(imgChatterBar, 0, Instance.ActualHeight - 32, ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, false, false, 0.0f, 0.0f, Instance.ActualWidth, 32f, true, UVUseType.ExtendedStretched, DrawFrom.UpperLeftScreen, DrawLayer.GUI_TickerBG);
        // The whole bottom strip, 32 pixels high, blocks mouse input to whatever lies underneath.
        AddMouseBlockingZone_ThisFrameOnly(0, Instance.ActualHeight - 32, Instance.ActualWidth, 32);
        ZenmevelRectangle zenmevelRectangle;
        zenmevelRectangle.X = -1;
        zenmevelRectangle.Y = Instance.ActualHeight - 24;
        zenmevelRectangle.Width = Instance.ActualWidth;
        zenmevelRectangle.Height = 24;
        R.DrawImage(imgChatter, zenmevelRectangle.X, zenmevelRectangle.Y, DrawFrom.UpperLeftScreen, DrawLayer.GUI_TickerIcon);
        AddMouseZone_ThisFrameOnly(zenmevelRectangle, (RawGUIMouseEventHandler)(input =>
        {
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // At game start the ticker opens the tips window; at other times it opens the
                // chatter history.
                if (Instance.RunStatus == RunStatus.GameStart)
                    TipsWindow.Instance.Show();
                else
                    AlienBleatsWindow.Instance.Show(null, AliensWindow.AliensWindowTab.All);
            }
            return true;
        }));
        // Tips are seeded only at game start and only while no chatter has ever been added. Once
        // the first tip is added, the count is no longer zero, so this runs once.
        if (Instance.RunStatus == RunStatus.GameStart && World.Instance.AllBleatsEver.Count == 0)
        {
            // Tips are always read from the English file. The program throws if that file is
            // missing.
            string[] strArray = System.IO.File.ReadAllLines(Configuration.CurrentDirectory + "Language/en/TipsOfTheDay.txt");
            // The tip order is shuffled three times in place before the tips are queued.
            Configuration.Randomize<string>(strArray, Configuration.FrivolousRandom);
            Configuration.Randomize<string>(strArray, Configuration.FrivolousRandom);
            Configuration.Randomize<string>(strArray, Configuration.FrivolousRandom);
            for (int index = 0; index < strArray.Length; ++index)
            {
                // Blank lines in the tips file are skipped, so they never become empty ticker
                // entries.
                if (strArray[index].Length > 0)
                    World.Instance.AddNewBleat(strArray[index]);
            }
        }
        // The ticker scrolls by moving the leftmost item's offset. Every later item is placed
        // relative to it, so the items never overlap.
        float a = World.Instance.BleatNewsTickerXOffsetOfLeftmostItem;
        for (int index1 = 0; index1 < World.Instance.BleatNewsTicker.Count; ++index1)
        {
            IBleat bleat = World.Instance.BleatNewsTicker[index1];
            GameImage icon = bleat.GetIcon();
            // An item with an icon shifts its text 34 pixels to the right; items without an icon
            // start their text right at the offset.
            if (icon != null)
            {
                R.DrawImage(icon, Mathf.RoundToInt(a) + 15, Mathf.RoundToInt(Instance.ActualHeight - 15), ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.CenterScreen, DrawLayer.GUI_TickerText);
                a += 34f;
            }
            // A half-transparent black copy of the text, offset 2 pixels right and down, is drawn
            // first as a drop shadow under the coloured text.
            int x1 = Mathf.RoundToInt(a) + 2;
            int num2 = Mathf.RoundToInt(Instance.ActualHeight - 30) + 2;
            R.DrawSpriteText(bleat.GetUnwrappedText(), x1, num2, 17f, ColorMath.BlackHalfA, BitmapFontType.EarthADNormal, DrawIn.ScreenUnits, DrawLayer.GUI_TickerText);
            int x2 = Mathf.RoundToInt(a);
            int y = Mathf.RoundToInt(Instance.ActualHeight - 30);
            UnityEngine.Color bleatColor = BleatTypeData.BLEAT_COLOR;
            R.DrawSpriteText(bleat.GetUnwrappedText(), x2, y, 17f, bleatColor, BitmapFontType.EarthADNormal, DrawIn.ScreenUnits, DrawLayer.GUI_TickerText);
            // Each item is followed by a 100-pixel gap before the next one starts.
            a += bleat.GetUnwrappedWidthForTicker() + 100f;
        }
    }
}
