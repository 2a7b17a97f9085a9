/*
 * Draws the combat HUD and the bottom news ticker each frame. RenderCombatHUD decides once whether
 * the player is in attack mode and keeps that in a CombatHudState, which its button handler
 * objects share. It then lays out the menu, auto-resolve, withdraw, pause, ship-list,
 * special-ability and attack-mode buttons. Each button goes through Helper_AddNonSystemButton,
 * which registers a mouse zone for this frame only and overdraws the image when it matches
 * ButtonImageToDrawTwice or ButtonImageToDrawTwiceExtra. A highlight field must therefore be set
 * before its button is drawn. The tooltip helpers all build a hotkey line followed by a localized
 * description.
 */
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Nothing is drawn and no mouse zones are added when there is no current combat. Because zones
    /// last one frame, this must run every frame for the buttons to stay clickable.
    /// </summary>
    public void RenderCombatHUD(UnityRenderer R)
    {
        var hud = new CombatHudState();
        hud.Owner = this;
        // The hud object is built before this check, but it is only used after it.
        if (World.Instance.CurrentCombat == null)
            return;
        // Attack mode means the current turn's action display has run out and movement for the
        // next turn has been set. The background, the ability slots and the attack-mode row all
        // depend on this flag.
        hud.isInAttackMode = World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f && World.Instance.CurrentCombat.NextTurn_HasSetMovement;
        // A scenario flag can switch off the abilities even when the game mechanic is enabled.
        bool enableSpecialAbilitiesAndFlagshipCustomization = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled();
        if (World.Instance.CurrentCombat.Scenario.GetData().DisablesSpecialAbilities)
            enableSpecialAbilitiesAndFlagshipCustomization = false;
        int menuBarBGX = 3;
        // Anchors the bar's top edge so that the sprite's bottom sits on the screen bottom.
        int menuBarBGY = Instance.ActualHeight - imgBackgroundBase.SpriteHeight;
        // The background is chosen in priority order: the attack-mode art first, then the art with
        // abilities, then the art without them.
        if (hud.isInAttackMode)
            R.DrawImage(imgBackgroundBase_Attack, menuBarBGX, menuBarBGY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        else if (enableSpecialAbilitiesAndFlagshipCustomization)
            R.DrawImage(imgBackgroundBase, menuBarBGX, menuBarBGY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        else
            R.DrawImage(imgBackgroundBase_NoAbilities, menuBarBGX, menuBarBGY, DrawFrom.UpperLeftScreen, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        // Covers the bar with a 711 by 143 blocking zone at the bottom left for this frame.
        AddMouseBlockingZone_ThisFrameOnly(0, Instance.ActualHeight - 143, 711, 143);
        RenderRelations(R, menuBarBGX, menuBarBGY, DrawLayer.Combat_MenuBackgroundCenterUnsorted);
        // x = -45 plus an offset of 52 gives a clickable area at X 7 and Y = height - 98, 24 wide
        // and 48 tall, so the image is centered at (19, height - 74). The handler sets the tooltip
        // on every call but acts only on the first unhandled left mouse-down. It returns true
        // either way.
        Helper_AddNonSystemButton(R, -45, Instance.ActualHeight - 114, 52, 16, 24, 48, imgMenuCombat, ColorMath.White, input =>
        {
            Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDTooltip_MenuHeader");
            Instance.GUIStringToDrawForTooltip = GetButtonTooltip_Menu();
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            EscapeMenu.Instance.Show();
            return true;
        }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        Helper_AddNonSystemButton(R, -20, Instance.ActualHeight - 68, 33, 28, 50, 34, imgAutoResolve, ColorMath.White, input =>
        {
            // A new AutoResolveCheck is made on each call. The out argument below fills its
            // canBeDone, and its OnCalculate becomes the confirm action, so the object carries
            // this click's result into the popup.
            var autoResolve = new AutoResolveCheck();
            Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDTooltip_AutoResolveHeader");
            Instance.GUIStringToDrawForTooltip = Language.Current.GetValue("HUDTooltip_AutoResolve");
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            string body = World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim(true, out autoResolve.canBeDone);
            // When auto-resolve is possible, the player gets a yes/no confirmation. Otherwise an
            // informational popup shows the same body text with no confirm action.
            if (autoResolve.canBeDone)
                ConfirmPopup.Instance.Show(Language.Current.GetValue("AutoResolve_Header"), body, new ZenmevelButtonClickDelegate(autoResolve.OnCalculate), null, Language.Current.GetValue("AutoResolve_Yes"), Language.Current.GetValue("AutoResolve_No"));
            else
                Popup.Instance.Show(Language.Current.GetValue("AutoResolve_WouldTakeTooManyTurns_Header"), body, false, OptOutType.None);
            return true;
        }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        // The bottom row places withdraw at 585, pause at 653 and ship list at 721, all at height
        // - 63.
        int buttonSpacing = 68;
        int withdrawButtonX = 585;
        int buttonRowY = Instance.ActualHeight - 63;
        if (World.Instance.CurrentCombat != null)
        {
            var withdraw = new WithdrawButtonHandler();
            withdraw.Hud = hud;
            // isDisabled is stored on the handler object, which also holds the shared hud state,
            // for use by OnWithdrawButton.
            withdraw.isDisabled = !World.Instance.CurrentCombat.GetMayWithdraw();
            // Image priority is disabled, then active while the player is withdrawing, then
            // normal.
            GameImage drawImg = withdraw.isDisabled ? imgWithdraw_Disabled : World.Instance.CurrentCombat.IsPlayerWithdrawing ? imgWithdraw_Active : imgWithdraw;
            Helper_AddNonSystemButton(R, withdrawButtonX, buttonRowY, 42, 20, 44, 30, drawImg, ColorMath.White, new RawGUIMouseEventHandler(withdraw.OnWithdrawButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
        }
        int pauseButtonX = withdrawButtonX + buttonSpacing;
        // The pause image reflects the simulation's paused state, which is read again each frame.
        GameImage pauseImage = World.Instance.IsSimulationPaused ? imgPause_Actve : imgPause;
        Helper_AddNonSystemButton(R, pauseButtonX, buttonRowY, 42, 20, 44, 30, pauseImage, ColorMath.White, input =>
        {
            // Only the tooltip body is set here. Any header left from before is not overwritten by
            // this handler.
            Instance.GUIStringToDrawForTooltip = GetButtonTooltip_Pause(false);
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            Instance.DoPauseButtonLogic();
            return true;
        }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        if (World.Instance.CurrentCombat != null)
        {
            int shipListButtonX = pauseButtonX + buttonSpacing;
            Helper_AddNonSystemButton(R, shipListButtonX, buttonRowY, 42, 20, 44, 30, imgShipList, ColorMath.White, input =>
            {
                Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue("HUDHeader_ShipList");
                // The tooltip is the formatted hotkey line for the detailed-stats key binding, a
                // newline, then the ship-list description.
                Instance.GUIStringToDrawForTooltip = string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.ShowShipDetailedStats)) + "\n" + Language.Current.GetValue("HUDTooltip_ShipList");
                if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    return true;
                ShipTypeDetailsWindow.Instance.Show();
                return true;
            }, DrawLayer.Combat_ShipSystemButtonsUnsorted);
        }
        // Cleared each frame before the ability buttons are laid out, so a value from an earlier
        // frame does not carry over.
        SystemBeingHoveredOver = null;
        // The ability row appears in attack mode, or outside it when abilities are enabled.
        if (World.Instance.CurrentCombat != null && (hud.isInAttackMode || enableSpecialAbilitiesAndFlagshipCustomization))
        {
            int abilityButtonX = 632;
            int abilityButtonY = Instance.ActualHeight - 114;
            // Attack mode walks slots 0 to 2 (three buttons). Otherwise it walks slots 3 to 8 (six
            // buttons).
            int abilitySlot = hud.isInAttackMode ? 0 : 3;
            while (abilitySlot < (hud.isInAttackMode ? 3 : 9))
            {
                var ability = new SystemHolder();
                // An empty slot returns null and draws nothing, but x still advances at the end of
                // the loop. With this, slot 5 outside attack mode sits at 632 + 2 * 62 = 756.
                ability.system = World.Instance.CurrentCombat.PlayerShip.GetNthSpecialAbility(abilitySlot);
                if (ability.system != null)
                {
                    var button = new SpecialAbilityButtonHandler();
                    button.Holder = ability;
                    button.HudState = hud;
                    button.iForTooltip = abilitySlot;
                    // Drone bays count remaining drones; every other system counts ammunition.
                    button.ammoRemaining = ability.system.TypeData.Category == ShipSystemCategory.DroneBay ? ability.system.GetCurrentDronesRemaining() : ability.system.GetCurrentAmmunition();
                    button.chargeTimeRemaining = 0.0f;
                    // Remaining charge is the charge time minus the time already spent, and it is
                    // set only while charging is incomplete. For example, a charge time of 3.0
                    // with 1.2 spent gives 1.8.
                    if (ability.system.GetWeaponChargeTime() > 0.0 && ability.system.SecondsSpentChargingThisShot < ability.system.GetWeaponChargeTime())
                        button.chargeTimeRemaining = ability.system.GetWeaponChargeTime() - ability.system.SecondsSpentChargingThisShot;
                    // Only direct-fire weapons count as not using ammo. This affects the
                    // darker-gray tint below.
                    button.weaponUsesAmmo = ability.system.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon;
                    button.isGenerallyDisabled = false;
                    // Asks with a null target. Any result other than Unknown marks the button as
                    // disabled.
                    AbilityUseResultType resultForDisabled = ability.system.GetCanBeFired(null, true);
                    if (resultForDisabled != AbilityUseResultType.Unknown)
                        button.isGenerallyDisabled = true;
                    // -1 marks a system that is not valid in this scenario. It selects the
                    // "Disabled" label below, even when ammo was counted.
                    if (!ability.system.GetIsValidForThisScenario())
                        button.ammoRemaining = -1;
                    // Direct-fire weapons never show a recharge. The one whose slot matches
                    // NextDirectFireWeaponIndex is highlighted, and the field is set here before
                    // the draw call so the helper overdraws it.
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon)
                    {
                        button.chargeTimeRemaining = 0.0f;
                        if (World.Instance.HomeFleet.NextDirectFireWeaponIndex == abilitySlot)
                            ButtonImageToDrawTwiceExtra = ability.system.TypeData.SpecialAbilityIcon;
                    }
                    // Tint priority: gray if disabled, darker gray if it uses ammo and has none,
                    // light gray while charging, otherwise white.
                    Helper_AddNonSystemButton(R, abilityButtonX, abilityButtonY, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, button.isGenerallyDisabled ? ColorMath.Gray : button.weaponUsesAmmo && (button.ammoRemaining <= 0) ? ColorMath.DarkerGray : button.chargeTimeRemaining > 0.0 ? ColorMath.LightGray : ColorMath.White, new RawGUIMouseEventHandler(button.OnSpecialAbilityButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
                    // While the replacement fade is positive, three copies of the icon are drawn
                    // at scale 1 + t * 3. For example, t = 0.5 gives 2.5, so the icon shrinks
                    // toward normal size as t falls.
                    if (ability.system.NonSimReplacementFadeInTime > 0.0)
                    {
                        Helper_DrawScaledRectForSystemButton(R, abilityButtonX, abilityButtonY, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + ability.system.NonSimReplacementFadeInTime * 3f, 3);
                        // The drain speeds up as t nears zero: 1x at 0.8 and above, 1.1x just
                        // under 0.8, and so on up to 6x below about 0.05.
                        float fadeDrainRate = 1f;
                        if (ability.system.NonSimReplacementFadeInTime < 0.050000000745058)
                            fadeDrainRate = 6f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.100000001490116)
                            fadeDrainRate = 5f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.200000002980232)
                            fadeDrainRate = 4f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.300000011920929)
                            fadeDrainRate = 3f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.400000005960464)
                            fadeDrainRate = 2f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.5)
                            fadeDrainRate = 1.5f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.600000023841858)
                            fadeDrainRate = 1.3f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.699999988079071)
                            fadeDrainRate = 1.2f;
                        else if (ability.system.NonSimReplacementFadeInTime < 0.800000011920929)
                            fadeDrainRate = 1.1f;
                        // The render path itself advances this animation by writing back into the
                        // system. If this loop stops running, the fade freezes.
                        ability.system.NonSimReplacementFadeInTime -= Game.Instance.GameDeltaTime * fadeDrainRate;
                    }
                    // The weapons-mode fade enlarges only direct-fire icons, at scale 1 + t * 0.5,
                    // and does not drain the value here.
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon && World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                        Helper_DrawScaledRectForSystemButton(R, abilityButtonX, abilityButtonY, 10, 10, 38, 38, ability.system.TypeData.SpecialAbilityIcon, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
                    // An empty label means no text is drawn for this slot.
                    string label = "";
                    UnityEngine.Color diffuse = ColorMath.White;
                    if (ability.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon)
                    {
                        // The label compares the weapon's index on its parent ship with
                        // NextDirectFireWeaponIndex. When they differ, the label stays empty.
                        if (World.Instance.HomeFleet.NextDirectFireWeaponIndex == ability.system.ParentShip.GetIndexOfDirectFireWeapon(ability.system))
                            label = Language.Current.GetValue("HUD_Active");
                    }
                    else if (button.ammoRemaining < 0)
                        label = Language.Current.GetValue("HUD_Disabled");
                    else if (button.chargeTimeRemaining > 0.0 && button.ammoRemaining > 0)
                        label = string.Format(Language.Current.GetValue("HUD_Recharge"), button.chargeTimeRemaining.ToString("0.0"));
                    else
                    {
                        // Counts of zero or below are drawn in red. -1 never reaches here, because
                        // the earlier branch catches it.
                        label = string.Format(Language.Current.GetValue("HUD_Ammo"), button.ammoRemaining);
                        if (button.ammoRemaining <= 0)
                            diffuse = ColorMath.Red;
                    }
                    // The text sits 4 pixels right of and 52 pixels below the slot's x and y.
                    if (label != "")
                        ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer(abilityButtonX + 4, abilityButtonY + 52, label, BitmapFontType.UnispaceColoredSmall, 12f, false, false, diffuse, DrawLayer.Combat_ShipSystemButtonsUnsorted);
                }
                abilityButtonX += 62;
                ++abilitySlot;
            }
        }
        // The attack-mode row has four buttons at x 197, 257, 317 and 377, at height - 191. Each
        // button gets its image from the handler object, and the mode currently selected for next
        // turn is highlighted.
        if (hud.isInAttackMode)
        {
            // The handler keeps the four image references and the shared hud state for its click
            // methods.
            var attackModes = new AttackModeButtonsHandler();
            attackModes.HudState = hud;
            int autoFireButtonX = 197;
            int attackButtonY = Instance.ActualHeight - 165 - 26;
            int attackButtonSpacing = 60;
            attackModes.attack_AutoFire = imgAttack_AutoFire;
            // The highlight field is set before this mode's button is drawn, so the helper
            // overdraws it four extra times.
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.Autofire)
                ButtonImageToDrawTwiceExtra = attackModes.attack_AutoFire;
            Helper_AddNonSystemButton(R, autoFireButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_AutoFire, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnAutoFireButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            // While the weapons-mode fade is positive, three scaled copies are drawn over the
            // button, as for the direct-fire icons.
            if (World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, autoFireButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_AutoFire, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            int targetShipButtonX = autoFireButtonX + attackButtonSpacing;
            attackModes.attack_TargetShip = imgAttack_TargetShip;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.SelectedTargets)
                ButtonImageToDrawTwiceExtra = attackModes.attack_TargetShip;
            Helper_AddNonSystemButton(R, targetShipButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_TargetShip, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnTargetShipButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if (World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, targetShipButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_TargetShip, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            int targetPointButtonX = targetShipButtonX + attackButtonSpacing;
            attackModes.attack_TargetPoint = imgAttack_TargetPoint;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.TargetPoint)
                ButtonImageToDrawTwiceExtra = attackModes.attack_TargetPoint;
            Helper_AddNonSystemButton(R, targetPointButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_TargetPoint, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnTargetPointButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if (World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, targetPointButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_TargetPoint, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
            int holdFireButtonX = targetPointButtonX + attackButtonSpacing;
            attackModes.attack_HoldFire = imgAttack_HoldFire;
            if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode == PlayerAttackMode.HoldFire)
                ButtonImageToDrawTwiceExtra = attackModes.attack_HoldFire;
            Helper_AddNonSystemButton(R, holdFireButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_HoldFire, ColorMath.White, new RawGUIMouseEventHandler(attackModes.OnHoldFireButton), DrawLayer.Combat_ShipSystemButtonsUnsorted);
            if (World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime > 0.0)
                Helper_DrawScaledRectForSystemButton(R, holdFireButtonX, attackButtonY, 4, 4, 40, 40, attackModes.attack_HoldFire, ColorMath.White, -1f, DrawLayer.Combat_ShipSystemButtonsUnsorted, 1f + World.Instance.CurrentCombat.NonSimWeaponsModeFadeInTime * 0.5f, 3);
        }
    }

    /// <summary>
    /// Packs the bar position, layer and owner into one draw state. A RelationsDrawer then calls
    /// DrawSideRelations once for each combat side, and its counter i starts at 0.
    /// </summary>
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
            World.Instance.CurrentCombat.DoForSides(new CombatSide.ProcessorDelegate(sideState.DrawSideRelations));
        }
    }

    /// <summary>
    /// Hotkey line for the menu binding, a newline, then the menu description.
    /// </summary>
    private static string GetButtonTooltip_Menu()
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.OpenMenu)) + "\n" + Language.Current.GetValue("HUDTooltip_Menu");
    }

    /// <summary>
    /// The description key is the prefix "Solar" or "HUD" plus "Tooltip_SlowMotion". With
    /// IsForSolar false, that gives "HUDTooltip_SlowMotion". The hotkey binding is the same in both
    /// contexts.
    /// </summary>
    private static string GetButtonTooltip_SlowMotion(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.DecreaseSpeed_Combat_UKB2)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_SlowMotion");
    }

    /// <summary>
    /// The same pattern with the pause binding. The combat HUD passes false, so it reads
    /// "HUDTooltip_Pause".
    /// </summary>
    private static string GetButtonTooltip_Pause(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.Pause_UKB3)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_Pause");
    }

    /// <summary>
    /// The same pattern with the super-fast-forward binding, which is the same for both prefixes.
    /// </summary>
    private static string GetButtonTooltip_UltraFastForward(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SuperFastForward_SolarMap_UKB1)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_SuperFastForward");
    }

    /// <summary>
    /// Unlike the others, the key binding itself changes with the context: the solar-map fast
    /// forward or the combat speed increase.
    /// </summary>
    private static string GetButtonTooltip_FastForward(bool IsForSolar)
    {
        return string.Format(Language.Current.GetValue("HUDTooltip_HotKey"), Instance.GameSettings.GetHumanReadableBindingDescription(IsForSolar ? KeyBind.FastForward_SolarMap_UKB1 : KeyBind.IncreaseSpeed_Combat_UKB2)) + "\n" + Language.Current.GetValue((IsForSolar ? "Solar" : "HUD") + "Tooltip_FastForward");
    }

    /// <summary>
    /// Forwards with a hue of -1, which is not above zero and so keeps the normal shader.
    /// </summary>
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

    /// <summary>
    /// Registers a mouse zone and draws the image centered on that zone, not at x and y. Any hue
    /// above zero sets the renderer's next hue shift and switches to the HSV shader before drawing.
    /// </summary>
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
        if (Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle clickableArea;
        // The clickable area is the position plus the offsets. For example, x 585 with offset 42
        // gives X 627, and a width of 44 puts the center at 649.
        clickableArea.X = x + clickableAreaXOffset;
        clickableArea.Y = y + clickableAreaYOffset;
        clickableArea.Width = clickableAreaWidth;
        clickableArea.Height = clickableAreaHeight;
        AddMouseZone_ThisFrameOnly(clickableArea, buttonDelegate);
        R.DrawImage(image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        // Matching is by reference. A match adds four more draws on top of the first, and if both
        // highlight fields match, the image is drawn nine times.
        if (ButtonImageToDrawTwice == image)
            for (int index = 0; index < 4; ++index)
                R.DrawImage(image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        if (ButtonImageToDrawTwiceExtra != image)
            return;
        for (int index = 0; index < 4; ++index)
            R.DrawImage(image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
    }

    /// <summary>
    /// The clickable area is widened to the right by WidthForText, but the image stays centered on
    /// the unwidened area. The text starts at the image area's corner plus the text offsets.
    /// </summary>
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
        if (Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle imageArea;
        imageArea.X = x + clickableAreaXOffset;
        imageArea.Y = y + clickableAreaYOffset;
        imageArea.Width = clickableAreaWidth;
        imageArea.Height = clickableAreaHeight;
        ZenmevelRectangle clickableArea = imageArea;
        clickableArea.Width += WidthForText;
        AddMouseZone_ThisFrameOnly(clickableArea, buttonDelegate);
        R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        int textX = imageArea.X + textOffsetX;
        int textY = imageArea.Y + textOffsetY;
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        // On a highlight match, the image gets four more draws and the text five more. The
        // extra-highlight match below does the same again.
        if (ButtonImageToDrawTwice == image)
        {
            R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
            R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
            R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        }
        if (ButtonImageToDrawTwiceExtra != image)
            return;
        R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawImage(image, imageArea.CenterX, imageArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, DrawFrom.CenterScreen, Layer);
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
        R.DrawSpriteText(Text, textX, textY, CharacterSize, Diffuse, FontType, DrawIn.ScreenUnits, Layer);
    }

    /// <summary>
    /// Draws only, with no mouse zone. It repeats the scaled image NumberOfTimesToDraw times,
    /// centered on the offset area the same way a button's image is.
    /// </summary>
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
        if (Hue > 0.0)
        {
            R.NextHueShift = Hue;
            Shader = ShaderType.HSV;
        }
        ZenmevelRectangle buttonArea;
        buttonArea.X = x + clickableAreaXOffset;
        buttonArea.Y = y + clickableAreaYOffset;
        buttonArea.Width = clickableAreaWidth;
        buttonArea.Height = clickableAreaHeight;
        for (int index = 0; index < NumberOfTimesToDraw; ++index)
            R.DrawImageScaled(image, buttonArea.CenterX, buttonArea.CenterY, Diffuse, Shader, 0.0f, 0.0f, ScaleToDraw, DrawFrom.CenterScreen, Layer);
    }

    /// <summary>
    /// Registers a clickable zone at exactly x, y, width and height, and draws nothing.
    /// </summary>
    public void Helper_AddInvisibleButton(
        UnityRenderer R,
        int x,
        int y,
        int width,
        int height,
        RawGUIMouseEventHandler buttonDelegate)
    {
        ZenmevelRectangle zone;
        zone.X = x;
        zone.Y = y;
        zone.Width = width;
        zone.Height = height;
        AddMouseZone_ThisFrameOnly(zone, buttonDelegate);
    }

    public void RenderBleatTicker(UnityRenderer R)
    {
        // The darkening setting draws the bar three times instead of once. A stacked stretched
        // image then renders darker.
        int drawPasses = Instance.GameSettings.DarkenChatterScroll ? 3 : 1;
        for (int index = 0; index < drawPasses; ++index)
            R.DrawImage(imgChatterBar, 0, Instance.ActualHeight - 32, ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, false, false, 0.0f, 0.0f, Instance.ActualWidth, 32f, true, UVUseType.ExtendedStretched, DrawFrom.UpperLeftScreen, DrawLayer.GUI_TickerBG);
        // Blocks the full-width, 32-pixel strip at the bottom of the screen.
        AddMouseBlockingZone_ThisFrameOnly(0, Instance.ActualHeight - 32, Instance.ActualWidth, 32);
        ZenmevelRectangle tickerZone;
        // The zone starts at x -1 and covers the lower 24 pixels of that strip. It is also where
        // the chatter icon is drawn.
        tickerZone.X = -1;
        tickerZone.Y = Instance.ActualHeight - 24;
        tickerZone.Width = Instance.ActualWidth;
        tickerZone.Height = 24;
        R.DrawImage(imgChatter, tickerZone.X, tickerZone.Y, DrawFrom.UpperLeftScreen, DrawLayer.GUI_TickerIcon);
        AddMouseZone_ThisFrameOnly(tickerZone, input =>
        {
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // At game start, a click opens the tips window. Otherwise it opens the bleats
                // window on the All tab.
                if (Instance.RunStatus == RunStatus.GameStart)
                    TipsWindow.Instance.Show();
                else
                    AlienBleatsWindow.Instance.Show(null, AliensWindow.AliensWindowTab.All);
            }
            return true;
        });
        // At game start with no bleats ever recorded, the tips file is read and shuffled three
        // times. Every non-empty line is then added as a bleat.
        if (Instance.RunStatus == RunStatus.GameStart && World.Instance.AllBleatsEver.Count == 0)
        {
            string[] tips = System.IO.File.ReadAllLines(Configuration.CurrentDirectory + "Language/en/TipsOfTheDay.txt");
            Configuration.Randomize<string>(tips, Configuration.FrivolousRandom);
            Configuration.Randomize<string>(tips, Configuration.FrivolousRandom);
            Configuration.Randomize<string>(tips, Configuration.FrivolousRandom);
            for (int index = 0; index < tips.Length; ++index)
            {
                if (tips[index].Length > 0)
                    World.Instance.AddNewBleat(tips[index]);
            }
        }
        // Items run left to right from the ticker's scroll offset. An icon adds 34, and text adds
        // its width plus a gap of 100. For example, an offset of 10 puts the icon's center at 25,
        // the text at 44 and the next item at 144 + width.
        float itemX = World.Instance.BleatNewsTickerXOffsetOfLeftmostItem;
        for (int tickerIndex = 0; tickerIndex < World.Instance.BleatNewsTicker.Count; ++tickerIndex)
        {
            IBleat bleat = World.Instance.BleatNewsTicker[tickerIndex];
            GameImage icon = bleat.GetIcon();
            if (icon != null)
            {
                R.DrawImage(icon, Mathf.RoundToInt(itemX) + 15, Mathf.RoundToInt(Instance.ActualHeight - 15), ColorMath.White, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.CenterScreen, DrawLayer.GUI_TickerText);
                itemX += 34f;
            }
            // The shadow is half-alpha black at +2, +2, drawn before the main text on the same
            // layer.
            int shadowX = Mathf.RoundToInt(itemX) + 2;
            int shadowY = Mathf.RoundToInt(Instance.ActualHeight - 30) + 2;
            R.DrawSpriteText(bleat.GetUnwrappedText(), shadowX, shadowY, 17f, ColorMath.BlackHalfA, BitmapFontType.EarthADNormal, DrawIn.ScreenUnits, DrawLayer.GUI_TickerText);
            int textX = Mathf.RoundToInt(itemX);
            int textY = Mathf.RoundToInt(Instance.ActualHeight - 30);
            R.DrawSpriteText(bleat.GetUnwrappedText(), textX, textY, 17f, BleatTypeData.BLEAT_COLOR, BitmapFontType.EarthADNormal, DrawIn.ScreenUnits, DrawLayer.GUI_TickerText);
            itemX += bleat.GetUnwrappedWidthForTicker() + 100f;
        }
    }
}
