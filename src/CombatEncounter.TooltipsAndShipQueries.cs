/*
 * Draws the combat tooltip box for the active subject (a ship, debris, a shot, a squadron or HUD
 * text), and answers encounter-wide questions about ships, flocks, debris and gravity.
 * SetTooltipMode starts a one-second countdown. RenderTextboxStuff runs that countdown down on
 * each call and draws the box through RenderTextbox_Tooltip, clearing the mode once the countdown
 * reaches zero. The renderer reads shared state set elsewhere: CurrentTooltipMode and the
 * Tooltip_Ship, Tooltip_Debris, Tooltip_Shot and Tooltip_Squadron fields. ShowTooltipForAttackMode
 * fills the Game-level header and body strings that the HUDTooltip case draws. The enumeration and
 * counting methods pass their work to each side through DoForSides.
 */
using System;
using System.IO;
using System.Linq;

/// <summary>
/// A combat encounter has one 'side' for each race that is fighting.  It also keeps track of turn counters.
/// </summary>
public partial class CombatEncounter
{
    /// <summary>
    /// Fills the Game-wide tooltip header and body strings for one attack mode; the HUDTooltip case
    /// of RenderTextbox_Tooltip draws them. The localized text is looked up as "PlayerAttackMode_"
    /// or "PlayerAttackMode_Desc_" plus the mode name, and key-binding descriptions are formatted
    /// into it.
    /// </summary>
    public void ShowTooltipForAttackMode(PlayerAttackMode AttackMode)
    {
        // Format slots for the header: {0} autofire, {1} selected targets, {2} an empty string,
        // {3} target point, {4} the select-more-than-one modifier, {5} skip. The body below reuses
        // the same order and adds {6} clear all and {7} select all in range, so the localized
        // texts must use these positions.
        Game.Instance.GUIStringHeaderToDrawForTooltip = string.Format(Language.Current.GetValue("PlayerAttackMode_" + AttackMode), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_Autofire_Combat_UKB1), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1), "", Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_TargetPoint_Combat_UKB1), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SelecteTargets_SelectMoreThanOne_Combat), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SkipMovementOrAttack_Combat));
        Game.Instance.GUIStringToDrawForTooltip = string.Format(Language.Current.GetValue("PlayerAttackMode_Desc_" + AttackMode), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_Autofire_Combat_UKB1), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1), "", Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.PlayerAttackMode_TargetPoint_Combat_UKB1), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SelecteTargets_SelectMoreThanOne_Combat), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SkipMovementOrAttack_Combat), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SelectedTargets_ClearAll_Combat), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.SelectedTargets_SelectAllInRange_Combat));
    }
    /// <summary>
    /// Called each frame. It counts the tooltip timer down, draws the tooltip across the full
    /// screen area, and hides it when time runs out. To keep a tooltip visible, the caller must
    /// call SetTooltipMode again before one second of game delta time has passed.
    /// </summary>
    public void RenderTextboxStuff(UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow)
    {
        // Forcing the timer to zero still lets the box draw once more this call; the check after
        // drawing then sets the mode to None.
        if(HasOpenWindowOrMouseIsOverWindow)
            RealTimeRemainingBeforeHide = 0f; // if we are over something, hide

        if (this.CurrentTooltipMode != TooltipMode.None)
        {
            // The timer uses Game.Instance.GameDeltaTime. Example: timer 1.0 and 0.016 per frame
            // leaves 0.984 after one frame, so with no refresh the tooltip lasts about 63 frames.
            this.RealTimeRemainingBeforeHide -= Game.Instance.GameDeltaTime;

            // The box is drawn before the expiry check, so the frame on which the timer reaches
            // zero still shows it.
            this.RenderTextbox_Tooltip(R, 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight, DrawLayer.Combat_TextboxStuff);

            if (this.RealTimeRemainingBeforeHide <= 0f)
                CurrentTooltipMode = TooltipMode.None;
        }
        else
        {
            // With no mode active the timer is pinned at zero, so only SetTooltipMode can start a
            // new countdown.
            this.RealTimeRemainingBeforeHide = 0f;
        }
    }
    /// <summary>
    /// Selects which tooltip subject to show and resets the visible time to one second. Calling it
    /// again each frame keeps the tooltip up indefinitely.
    /// </summary>
    public void SetTooltipMode(TooltipMode Mode)
    {
        this.CurrentTooltipMode = Mode;
        this.RealTimeRemainingBeforeHide = 1f;
    }

    /// <summary>
    /// Draws the body of the current tooltip mode in screen units. The anchor is near the
    /// bottom-left of the given rectangle. Each header is drawn 40 units right of and 20 units
    /// above the anchor, and body rows grow downward from it.
    /// </summary>
    public void RenderTextbox_Tooltip(UnityRenderer R, int LeftX, int TopY, int Width, int Height, DrawLayer Layer)
    {
        // The offset comes to 78: with LeftX 0 the text starts at x = 78. With TopY 0 and Height
        // 1080, y = 968.
        int x = LeftX + 178 + (-100);
        int y = TopY + Height - 112;
        int curX = x;
        int curY = y;
        string s;
        
        switch (CurrentTooltipMode)
        {
            // Ship tooltip. The first line is a header naming the ship. In debug mode, AI details
            // follow; otherwise come stance, health, damage, death consequences and a description.
            case TooltipMode.Ship:
                {
                    if (Tooltip_Ship != null)
                    {
                        s = "";
                        int row = 18;
                        float tosSize = 13f;
                        BitmapFontType topFont = BitmapFontType.ZektonWhiteBold;

                        // True means the header line carries the race and stance. False means a
                        // separate design-info line shows them instead. Flagship types, ships with
                        // squadrons, and uncaptured powerups take the separate line.
                        bool NoSpecialDescription = true;

                        if (Tooltip_Ship.Design.TypeData.IsFlagshipType || Tooltip_Ship.Squadrons.Count > 0)
                            NoSpecialDescription = false;
                        if (Tooltip_Ship.Design.TypeData.IsPowerup && !Tooltip_Ship.IsCaptured)
                            NoSpecialDescription = false;

                        // For the player's own ship the header names it as yours, in a Permadeath
                        // variant when that conduct is enabled. The race and stance suffix below
                        // is skipped for it.
                        if(Tooltip_Ship == PlayerShip)
                        {
                            NoSpecialDescription = true; // the acting ship isn't really something, you know.  We want this to show that it's you!
                            if (World.Instance.EnabledConducts.Contains(ConductType.Permadeath))
                                s = string.Format(Language.Current.GetValue("ShipTooltip_YourFlagship_Permadeath"), Tooltip_Ship.Design.TypeData.Name);
                            else
                                s = string.Format(Language.Current.GetValue("ShipTooltip_YourFlagship_Normal"), Tooltip_Ship.Design.TypeData.Name);
                        }
                        else if (Tooltip_Ship.Name != "" && Tooltip_Ship.Name != null && Tooltip_Ship.Design.TypeData.IsFlagshipType)
                            s = string.Format(Language.Current.GetValue("ShipTooltip_NameAndType"), Tooltip_Ship.Name, Tooltip_Ship.Design.TypeData.Name);
                        else
                            s = Tooltip_Ship.Design.TypeData.Name;
                        // For other ships with no special description the header gains the race's
                        // color markup and plural name, then a color tag and an allied, enemy or
                        // neutral label. Friendliness is checked before hostility, so a side that
                        // reports both counts as allied.
                        if (Tooltip_Ship != PlayerShip)
                        {
                            if (NoSpecialDescription)
                            {
                                s += " - " + Tooltip_Ship.Side.Race.GetData().ColorHex + Tooltip_Ship.Side.Race.GetData().NamePlural;
                                if (Tooltip_Ship.Side.GetIsFriendlyTowardsPlayer())
                                {
                                    s += "[#ffffff] - " + Language.Current.GetValue("ShipTooltip_AlliedShip");
                                }
                                else if (Tooltip_Ship.Side.GetIsHostileTowardsPlayer())
                                {
                                    s += "[#ffffff] - " + Language.Current.GetValue("ShipTooltip_EnemyShip");
                                }
                                else
                                {
                                    s += "[#ffffff] - " + Language.Current.GetValue("ShipTooltip_NeutralShip");
                                }
                            }
                        }
                        // Each header ends with the localized scale name, looked up as
                        // "ShipScale_" plus the design's scale.
                        s += "    " + Language.Current.GetValue("ShipScale_" + Tooltip_Ship.Design.TypeData.Scale);
                        R.DrawSpriteText(s, curX + 40, curY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);

                        // In debug output mode, three AI lines replace the normal body: formation
                        // and behavior with a lead-ship flag, the current valid order, and the
                        // flock's debug log.
                        if (Game.Instance.DebugOutputOn)
                        {
                            // The buffer is cleared after each ToString so the next line starts
                            // empty.
                            ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();
                            tempBuffer.Add("FlockAIType : ").Add(Tooltip_Ship.Flock.Formation.ToString());
                            tempBuffer.Add(" ").Add("ShipAIType : ").Add(Tooltip_Ship.Flock.Behavior.ToString());
                            tempBuffer.Add(" ").Add("Is lead ship : ").Add(Tooltip_Ship.Flock.GetLeadShip() == Tooltip_Ship ? "T" : "F");
                            s = tempBuffer.ToString();
                            tempBuffer.Clear();
                            R.DrawSpriteText(s, curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                            curY += row;

                            // A Move order shows its RelatedPoint. An Attack order looks up its
                            // target by ID and reports it as null if the target is gone. Other
                            // order types show only the type.
                            FlockOrder order = Tooltip_Ship.Flock.GetCurrentValidOrder();
                            if (order == null)
                                tempBuffer.Add("No currently valid order");
                            else
                            {
                                tempBuffer.Add("Current order type : ").Add(order.TypeData.Type.ToString());
                                if (order.TypeData.Type == FlockOrderType.Move)
                                    tempBuffer.Add(" ").Add("Order RelatedPoint").Add(order.RelatedPoint.ToString());
                                else if (order.TypeData.Type == FlockOrderType.Attack)
                                {
                                    Ship TargetShip = GetShipByID(order.RelatedShipID);
                                    if (TargetShip == null)
                                        tempBuffer.Add(" ").Add("Target is null");
                                    else
                                        tempBuffer.Add(" ").Add("Target is #").Add(TargetShip.PrimaryKeyID).Add(" (").Add(TargetShip.Design.TypeData.Type.ToString()).Add(", created by ").Add(TargetShip.Design.CreatedByRace.ToString()).Add(")");
                                }
                            }
                            s = tempBuffer.ToString();
                            tempBuffer.Clear();
                            R.DrawSpriteText(s, curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                            curY += row;

                            s = Tooltip_Ship.Flock.debugAILog.ToString();
                            R.DrawSpriteText(s, curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                            curY += row;
                        }
                        else
                        {
                            // Design-info line, shown only for flagships, ships with squadrons and
                            // uncaptured powerups. An uncaptured powerup shows the
                            // inactive-technology text in place of a stance label.
                            if (!NoSpecialDescription)
                            {
                                string designInfo = "";
                                if (Tooltip_Ship.Design.TypeData.IsPowerup && !Tooltip_Ship.IsCaptured)
                                    designInfo = Language.Current.GetValue("ShipTooltip_InactiveHydralTechnology");
                                else if (Tooltip_Ship.Side.GetIsFriendlyTowardsPlayer())
                                {
                                    designInfo = Language.Current.GetValue("ShipTooltip_AlliedShip");
                                }
                                else if (Tooltip_Ship.Side.GetIsHostileTowardsPlayer())
                                {
                                    designInfo = Language.Current.GetValue("ShipTooltip_EnemyShip");
                                }
                                else
                                {
                                    designInfo = Language.Current.GetValue("ShipTooltip_NeutralShip");
                                }
                                designInfo = Tooltip_Ship.Side.Race.GetData().ColorHex + Tooltip_Ship.Side.Race.GetData().NamePlural + "  [#ffffff] -   " + designInfo;

                                // Counts squadrons that still have ships and are not yet deployed.
                                // Example: 3 squadrons, one empty and one deployed, gives 1,
                                // formatted together with the total of 3.
                                int squadCount = 0;
                                for (int i = 0; i < Tooltip_Ship.Squadrons.Count; i++)
                                {
                                    if (Tooltip_Ship.Squadrons[i].CurrentCount > 0
                                        && !Tooltip_Ship.Squadrons[i].GetIsAlreadyDeployed(i, Tooltip_Ship))
                                        squadCount++;
                                }
                                if (Tooltip_Ship.Squadrons.Count > 0)
                                    designInfo = designInfo + "    " + string.Format(Language.Current.GetValue("ShipTooltip_Squadrons"), squadCount, Tooltip_Ship.Squadrons.Count);

                                R.DrawSpriteText(designInfo, curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                                curY += row;
                            }

                            // Whole-design DPS with no specific target. The flag says whether this
                            // is the player ship, and the last argument is true once the current
                            // turn-action display time has run out.
                            int dps = Tooltip_Ship.Design.GetDPS(Tooltip_Ship.Side, Tooltip_Ship.PilotType, null, Tooltip_Ship == World.Instance.CurrentCombat.PlayerShip, World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f);
                            string damageTypeInfo = "";
                            // With zero or negative DPS, no damage text is added at all.
                            if (dps > 0)
                            {
                                damageTypeInfo = " " + string.Format(Language.Current.GetValue("ShipTooltip_DPS"), dps.ToString("#,##0"));

                                ShipSystem mostUsedDamageSystem = null;
                                float mostUsedDamageTypeDamage = 0;
                                int countDamageTypes = 0;
                                // Finds the single system that deals the most damage; its damage
                                // type names the ship's damage type. A later system must deal
                                // strictly more to replace the current pick, so on a tie the
                                // earlier system in the list wins.
                                for (int i = 0; i < Tooltip_Ship.Systems.Count; i++)
                                {
                                    ShipSystem sys = Tooltip_Ship.Systems[i];
                                    float damage = sys.TypeData.GetDPS(Tooltip_Ship.Design, Tooltip_Ship.Side, Tooltip_Ship.PilotType, null, Tooltip_Ship == World.Instance.CurrentCombat.PlayerShip, World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f);
                                    if (damage <= 0)
                                        continue; // not something we actually do damage with

                                    countDamageTypes++;

                                    if (mostUsedDamageSystem != null && mostUsedDamageTypeDamage >= damage)
                                        continue; // we already have something that's a bigger type

                                    mostUsedDamageSystem = sys;
                                    mostUsedDamageTypeDamage = damage;
                                }
                                if (mostUsedDamageSystem != null)
                                {
                                    string complexity = Language.Current.GetValue("DamageType_Name_" + mostUsedDamageSystem.TypeData.DamageType);
                                    string lookup = "ShipTooltip_SingleDamageType";
                                    damageTypeInfo = damageTypeInfo + " " + string.Format(Language.Current.GetValue(lookup), complexity);
                                }
                            }

                            // Damageable ships show current and maximum hull, shield only when
                            // maximum shield is above zero, then the damage text. Ships immune to
                            // all damage show the invincible text in place of the health numbers.
                            if (!Tooltip_Ship.Design.TypeData.ImmuneToAllDamage)
                            {
                                R.DrawSpriteText(string.Format(Language.Current.GetValue("ShipTooltip_HullHealth"), Tooltip_Ship.GetCurrentHullStrength().ToString("#,##0"), Tooltip_Ship.GetMaxHullStrength().ToString("#,##0"))
                                    + (Tooltip_Ship.GetMaxShieldStrength() <= 0 ? "" : "  " + string.Format(Language.Current.GetValue("ShipTooltip_ShieldHealth"), Tooltip_Ship.GetCurrentShieldStrength().ToString("#,##0"), Tooltip_Ship.GetMaxShieldStrength().ToString("#,##0")))
                                    + damageTypeInfo
                                    , curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                                curY += row;
                            }
                            else
                            {
                                R.DrawSpriteText(string.Format(Language.Current.GetValue("ShipTooltip_Invincible"))
                                    + damageTypeInfo
                            , curX, curY, tosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);
                                curY += row;
                            }


                            BitmapFontType type = BitmapFontType.ZektonWhiteBoldForParagraphsTight;
                            float CustomFontSize = 12.5f;
                            ZenmevelCharacterBuffer cBuffer = new ZenmevelCharacterBuffer();

                            // Prediction of what destroying this ship would cause. The shared
                            // static consequence list is cleared, the ship's death logic is run
                            // with a null argument and true, and the entries are finalized, read
                            // and joined with commas. The list is cleared again afterwards so
                            // these predicted entries do not reach later readers of the list.
                            Contract.LastCompletionLogicCall_Consequences.Clear();
                            Tooltip_Ship.DoOnDeathInCombatLogic(null, true);
                            Contract.FinalizeEntries();
                            for (int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++)
                            {
                                Consequence consequence = Contract.LastCompletionLogicCall_Consequences[i];
                                if (cBuffer.GetLength() > 0)
                                    cBuffer.Add(", ");
                                cBuffer.Add(consequence.GetPredictionString());
                            }
                            Contract.LastCompletionLogicCall_Consequences.Clear();
                            if (cBuffer.GetLength() > 0)
                            {
                                s = cBuffer.ToString();
                                // Wrapped to a width of 500; curY then moves down by the measured
                                // height, because the line count varies.
                                ZenmevelSize size = R.MeasureAndWordWrapSpriteText(ref s, 500f, type, CustomFontSize);
                                R.DrawSpriteText(s, curX, curY, CustomFontSize, ColorMath.White, type, DrawIn.ScreenUnits, Layer);
                                curY += size.Height;
                            }

                            // By default the description is the design's short description in a
                            // color tag. The branch below replaces it for hostile, damageable,
                            // non-civilian, non-powerup ships.
                            string description = "[#a0ffeb]" + Tooltip_Ship.Design.TypeData.DescriptionShort;
                            if (!Tooltip_Ship.Design.TypeData.ImmuneToAllDamage
                                && !Tooltip_Ship.Design.TypeData.IsCivilianGoodie
                                && !Tooltip_Ship.Design.TypeData.IsPowerup
                                && Tooltip_Ship.Side.GetIsHostileTowardsPlayer()
                                )
                            {
                                // workingDPSList is a reused field. Clearing it here keeps entries
                                // from an earlier call out of this ranking.
                                workingDPSList.Clear();
                                // For flagships and deployable ships the special note replaces the
                                // short description; an empty note adds no color tag.
                                if (Tooltip_Ship.Design.TypeData.IsFlagshipType || !Tooltip_Ship.Design.TypeData.IsNonDeployable)
                                {
                                    description = Tooltip_Ship.Design.TypeData.SpecialNote;
                                    if (description.Length > 0)
                                        description = "[#a0ffeb]" + description;
                                }

                                // Special abilities other than direct-fire weapons are listed only
                                // when this game mechanic is enabled and the scenario does not
                                // disable special abilities.
                                bool enableFlagshipHardCounter = GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled();
                                if (World.Instance.CurrentCombat.Scenario.GetData().DisablesSpecialAbilities)
                                    enableFlagshipHardCounter = false;

                                description = description + "[#cccccc]" + Language.Current.GetValue("EffectsOfYourWeaponsOnThisShip");
                                // Checks the player's special ability slots 0 through 8. Each
                                // filter drops abilities that could not affect this ship now:
                                // death-only abilities, flagship-only weapons against
                                // non-flagships, abilities invalid in this scenario, planetary
                                // bombing, and damaged-target-only weapons against a ship with no
                                // hull lost.
                                for (int i = 0; i < 9; i++)
                                {
                                    ShipSystem sys = World.Instance.CurrentCombat.PlayerShip.GetNthSpecialAbility(i);
                                    if (sys == null || sys.TypeData.OnlyFiresOnDeath)
                                        continue; // meh

                                    if (sys.TypeData.OnlyTargetsNearestFlagship && !Tooltip_Ship.Design.TypeData.IsFlagshipType)
                                        continue; // don't fire at non-flagships if it's a flagship weapon
                                    // Unknown is the result that means no reason was found against
                                    // using the ability.
                                    if (sys.TypeData.GetReasonInvalidForCombatScenario(this, null) != AbilityUseResultType.Unknown)
                                        continue; // we can't use this anyway, so don't even show it in the list
                                    if (sys.TypeData.IsPlanetaryBombingWeapon)
                                        continue; // not in combat!
                                    if (sys.TypeData.TargetsMustHaveLessThanFullHealth && Tooltip_Ship.HullStrengthLost <= 0)
                                        continue; // can't be used

                                    if (!enableFlagshipHardCounter && sys.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon)
                                        continue; // either hard counter or direct fire weapon needed to be enabled for it to apply

                                    // Only direct-fire and offensive abilities that have a shot
                                    // type are ranked; every other ability type falls through
                                    // without being added.
                                    switch (sys.TypeData.FlagshipAbilityType)
                                    {
                                        case PlayerFlagshipAbilityType.DirectFireWeapon:
                                        case PlayerFlagshipAbilityType.Offensive:
                                            {
                                                if (sys.TypeData.ShotType == ShotType.None)
                                                    continue; // not an actual weapon

                                                // Several slots can hold the same system type, so
                                                // only the first of each type is added. Its DPS is
                                                // computed against this ship as the target.
                                                bool had = false;
                                                for (int j = 0; j < this.workingDPSList.Count; j++)
                                                {
                                                    if (this.workingDPSList[j].LeftItem == sys.TypeData.Type)
                                                    {
                                                        had = true;
                                                        break;
                                                    }
                                                }
                                                if (had)
                                                    continue; // we've got this one already, because we can have more than one weapon of the same type

                                                float weaponDPS = sys.TypeData.GetDPS(World.Instance.CurrentCombat.PlayerShip.Design, World.Instance.CurrentCombat.PlayerShip.Side, World.Instance.CurrentCombat.PlayerShip.PilotType, Tooltip_Ship, true, true);

                                                this.workingDPSList.Add(RefPair<ShipSystemType, float>.Create(sys.TypeData.Type, weaponDPS));
                                            }
                                            break;
                                    }
                                }

                                // Sorts by DPS from highest to lowest, breaking ties by system
                                // name in ascending order. Example: DPS values 120, 80 and 80 give
                                // the 120 entry first, then the two 80 entries in name order.
                                this.workingDPSList.Sort(
                                    delegate(RefPair<ShipSystemType, float> s1, RefPair<ShipSystemType, float> s2)
                                    {
                                        int result = s2.RightItem.CompareTo(s1.RightItem);
                                        if (result != 0)
                                            return result; // simple case -- are the DPSes different?
                                        result = s1.LeftItem.GetData().Name.CompareTo(s2.LeftItem.GetData().Name);
                                        return result;
                                    }
                                    );

                                // The weapon at the home fleet's next direct-fire index is
                                // highlighted in a separate color. If there is no such weapon, the
                                // type stays None and nothing is highlighted.
                                ShipSystemType currentCannonType = ShipSystemType.None;
                                ShipSystem directFireWeapon = PlayerShip.GetDirectFireWeaponByIndex(World.Instance.HomeFleet.NextDirectFireWeaponIndex);
                                if (directFireWeapon != null)
                                    currentCannonType = directFireWeapon.TypeData.Type;
                                for (int i = 0; i < this.workingDPSList.Count; i++)
                                {
                                    RefPair<ShipSystemType, float> pair = this.workingDPSList[i];

                                    // The first entry is preceded by a space, later entries by a
                                    // comma, and the color tag differs for the highlighted weapon.
                                    if (currentCannonType == pair.LeftItem)
                                    {
                                        if (i > 0)
                                            description += "[#feed7a], ";
                                        else
                                            description += " [#feed7a]";
                                    }
                                    else
                                    {
                                        if (i > 0)
                                            description += "[#cccccc], ";
                                        else
                                            description += " [#cccccc]";
                                    }

                                    // Each entry reads rank, ordinal suffix, name and DPS, for
                                    // example "1st: " followed by the name and "1,200" when DPS is
                                    // 1200.
                                    description += (i + 1) + Configuration.GetOrdinalSuffixForNumber(i + 1) + ": ";
                                    description = description + pair.LeftItem.GetData().Name + (currentCannonType == pair.LeftItem ? " [#70ff76]" : " [#a0ffa4]") + pair.RightItem.ToString("#,##0");
                                }
                            }

                            // Wrapped to 500 units; nothing is drawn after it, so its height is
                            // not measured.
                            R.MeasureAndWordWrapSpriteText(ref description, 500f, type, CustomFontSize);
                            R.DrawSpriteText(description, curX, curY, CustomFontSize, ColorMath.White, type, DrawIn.ScreenUnits, Layer);
                        }
                    }
                }
                break;
            // Debris tooltip. The header names the debris kind, and an escape pod's header gives
            // its count with the singular race name when the count is 1 and the plural otherwise.
            // Debris matching none of the four flags gets an empty header.
            case TooltipMode.Debris:
                {
                    if (Tooltip_Debris != null)
                    {
                        s = "";
                        float TosSize = 13f;
                        BitmapFontType TopFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

                        if (Tooltip_Debris.TypeData.IsAsteroid)
                            s = Language.Current.GetValue("DebrisTooltip_Asteroid");
                        else if (Tooltip_Debris.TypeData.IsIceChunk)
                            s = Language.Current.GetValue("DebrisTooltip_IceChunk");
                        else if (Tooltip_Debris.TypeData.IsSpaceJunk)
                            s = Language.Current.GetValue("DebrisTooltip_SpaceJunk");
                        else if (Tooltip_Debris.TypeData.IsEscapePod)
                            s = string.Format(Language.Current.GetValue("DebrisTooltip_EscapePod"), Tooltip_Debris.TypeData.CountOfRelatedRace, Tooltip_Debris.TypeData.CountOfRelatedRace == 1 ? Tooltip_Debris.TypeData.RelatedRace.GetData().Name : Tooltip_Debris.TypeData.RelatedRace.GetData().NamePlural);

                        R.DrawSpriteText(s, curX + 40, curY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);

                        // Escape pods show the turns left before they disappear, wrapped to 500
                        // units; other debris shows its radius.
                        if (Tooltip_Debris.TypeData.IsEscapePod)
                        {
                            s = string.Format(Language.Current.GetValue("DebrisTooltip_EscapePodDetails"), Tooltip_Debris.TurnsRemainingBeforeDisappear);
                            R.MeasureAndWordWrapSpriteText(ref s, 500f, TopFont, TosSize);
                            R.DrawSpriteText(s, curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                        }
                        else
                            R.DrawSpriteText(string.Format(Language.Current.GetValue("DebrisTooltip_Size"), Tooltip_Debris.TypeData.Radius), curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                    }
                }
                break;
            // Shot tooltip. The header names the firing system's type. The next line gives the
            // parent ship's race and stance, without the race color markup that the ship tooltip
            // uses, and then the attack power, computed with false as its argument.
            case TooltipMode.Shot:
                {
                    if (Tooltip_Shot != null)
                    {
                        s = "";
                        int Row = 18;
                        float TosSize = 13f;
                        BitmapFontType TopFont = BitmapFontType.ZektonWhiteBold;

                        s = string.Format(Language.Current.GetValue("ShotTooltip_Header"), Tooltip_Shot.Origin.TypeData.Name);
                        R.DrawSpriteText(s, curX + 40, curY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);

                        string designInfo = "";
                        if (Tooltip_Shot.Origin.ParentShip.Side.GetIsFriendlyTowardsPlayer())
                        {
                            designInfo = Language.Current.GetValue("ShipTooltip_AlliedShip");
                        }
                        else if (Tooltip_Shot.Origin.ParentShip.Side.GetIsHostileTowardsPlayer())
                        {
                            designInfo = Language.Current.GetValue("ShipTooltip_EnemyShip");
                        }
                        else
                        {
                            designInfo = Language.Current.GetValue("ShipTooltip_NeutralShip");
                        }
                        designInfo = Tooltip_Shot.Origin.ParentShip.Side.Race.GetData().NamePlural + "   -   " + designInfo;
                        R.DrawSpriteText(designInfo, curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                        curY += Row;
                        R.DrawSpriteText(string.Format(Language.Current.GetValue("ShotTooltip_Power"), Tooltip_Shot.Origin.GetAttackPower(false)), curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                    }
                }
                break;
            // Squadron tooltip for one of the player ship's squadrons. Its index in that list
            // decides whether it counts as already deployed.
            case TooltipMode.Squadron:
                {
                    int index = World.Instance.CurrentCombat.PlayerShip.Squadrons.IndexOf(Tooltip_Squadron);
                    bool alreadyDeployed = Tooltip_Squadron.GetIsAlreadyDeployed(index, PlayerShip);
                    ShipDesign optionalSquadronDesign = Tooltip_Squadron.GetDesignOrNull();

                    s = string.Format(Language.Current.GetValue("SquadronTooltip_Name"), Tooltip_Squadron.Type.GetData().Name);
                    int Row = 18;
                    float TosSize = 13f;
                    BitmapFontType TopFont = BitmapFontType.ZektonWhiteBold;

                    // One line is built from the name, the surviving or in-hangar count against
                    // the maximum, the deploy tank cost (only while still in the hangar) and the
                    // scale.
                    s += string.Format(Language.Current.GetValue(alreadyDeployed ? "SquadronTooltip_Surviving" : "SquadronTooltip_InHangar"), Tooltip_Squadron.CurrentCount, Tooltip_Squadron.GetMaximumShipsInSquadron());
                    if(!alreadyDeployed)
                        s += string.Format(Language.Current.GetValue( "SquadronTooltip_DeployTanks"), Tooltip_Squadron.Type.GetData().DeployTanks);

                    s += "    " + Language.Current.GetValue("ShipScale_" + Tooltip_Squadron.Type.GetData().Scale);

                    R.DrawSpriteText(s, curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                    curY += Row;

                    // The pilot line appears only for a real pilot type whose modifier for this
                    // squadron type is not None and has a non-empty name.
                    if (Tooltip_Squadron.PilotType != PilotType.None)
                    {
                        PilotModifierType pilotModifier = Tooltip_Squadron.Type.GetData().PilotModifierByPilotType[Tooltip_Squadron.PilotType];
                        if (pilotModifier != PilotModifierType.None && pilotModifier.GetData().Name != "" && pilotModifier.GetData().Name != null)
                        {
                            R.DrawSpriteText(string.Format(Language.Current.GetValue("ShipTooltip_PilotType"), Tooltip_Squadron.PilotType.GetData().Name, pilotModifier.GetData().Name), curX, curY, TosSize, ColorMath.White, TopFont, DrawIn.ScreenUnits, Layer);
                            curY += Row;
                        }
                    }

                    BitmapFontType type = BitmapFontType.ZektonWhiteBoldForParagraphsTight;
                    // Click instructions on their own line come first, but only while the squadron
                    // is in the hangar; the short description follows.
                    string description = (alreadyDeployed ? "" : Language.Current.GetValue("SquadronTooltip_ClickInstructions") + "\n") + "[#a0ffeb]" + Tooltip_Squadron.Type.GetData().DescriptionShort;
                    float CustomFontSize = 12.5f;
                    R.MeasureAndWordWrapSpriteText(ref description, 500f, type, CustomFontSize);

                    R.DrawSpriteText(description, curX, curY, CustomFontSize, ColorMath.White, type, DrawIn.ScreenUnits, Layer);
                }
                break;
            // Draws the strings placed on Game.Instance, for example by ShowTooltipForAttackMode.
            // Nothing is drawn when the body is empty, and the header is drawn above the body only
            // when it is non-empty.
            case TooltipMode.HUDTooltip:
                {
                    if (Game.Instance.GUIStringToDrawForTooltip != "")
                    {
                        float TosSize = 13f;
                        BitmapFontType topFont = BitmapFontType.ZektonWhiteBoldForParagraphsTight;

                        string description = Game.Instance.GUIStringToDrawForTooltip;
                        R.MeasureAndWordWrapSpriteText(ref description, 500f, topFont, TosSize);
                        R.DrawSpriteText(description, curX, curY, TosSize, ColorMath.White, topFont, DrawIn.ScreenUnits, Layer);

                        if (Game.Instance.GUIStringHeaderToDrawForTooltip != "")
                        {
                            R.DrawSpriteText(Game.Instance.GUIStringHeaderToDrawForTooltip, curX + 40, curY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);
                        }
                    }
                }
                break;
        }
    }
                     
    #region Ship Enumeration
    /// <summary>
    /// Loops through every ship in the main game
    /// </summary>
    public void DoForShips(Ship.ProcessorDelegate Processor)
    {
        // A null processor makes every enumeration here do nothing.
        if (Processor == null)
            return;

        // Every side is visited in turn.
        this.DoForSides(side =>
        {
            side.DoForShips(Processor);
        }
        );
    }
    /// <summary>
    /// Returns the first match, searching sides in DoForSides order. Once a match is found, later
    /// sides are still visited but not searched. Returns null if no side has a match.
    /// </summary>
    public Ship GetFirstShipMatching(Ship.EvaluatorDelegate Evaluator)
    {
        Ship result = null;
        this.DoForSides(side =>
        {
            if (result == null)
                result = side.GetFirstShipMatching(Evaluator);
        }
        );
        return result;
    }
    /// <summary>
    /// Adds up each side's count; with no sides or no matches it returns 0.
    /// </summary>
    public int GetCountOfShipsMatching(Ship.EvaluatorDelegate Evaluator)
    {
        int result = 0;
        this.DoForSides(side =>
        {
            result += side.GetCountOfShipsMatching(Evaluator);
        }
        );
        return result;
    }
    /// <summary>
    /// Counts ships whose design type is one of the given types in World.Instance.CurrentCombat,
    /// not necessarily in this instance. With no types given it returns 0.
    /// </summary>
    public int GetCountOfShipsOfTypes(params ShipType[] RelatedShipTypes)
    {
        return World.Instance.CurrentCombat.GetCountOfShipsMatching(delegate(Ship ship)
        {
            return RelatedShipTypes.Contains(ship.Design.TypeData.Type);
        }
        );
    }
    /// <summary>
    /// A ship counts as a turret when its design's TurretWithSeedingFrequency is above zero.
    /// </summary>
    public int GetCountOfTurrets()
    {
        return World.Instance.CurrentCombat.GetCountOfShipsMatching(delegate(Ship ship)
        {
            if (ship.Design.TypeData.TurretWithSeedingFrequency <= 0)
                return false;
            return true;
        }
        );
    }
    /// <summary>
    /// Counts ships whose design is marked as a defensive goodie, again in the current combat.
    /// </summary>
    public int GetCountOfDefensiveGoodies()
    {
        return World.Instance.CurrentCombat.GetCountOfShipsMatching(delegate(Ship ship)
        {
            if (!ship.Design.TypeData.IsDefensiveGoodie)
                return false;
            return true;
        }
        );
    }
    public void DoForFlocks(Flock.ProcessorDelegate Processor)
    {
        if (Processor == null)
            return;

        this.DoForSides(side =>
        {
            side.DoForFlocks(Processor);
        }
        );
    }
    #endregion

    #region Debris Enumeration
    /// <summary>
    /// Loops through every debris in the main game
    /// </summary>
    public void DoForDebris(Debris.ProcessorDelegate Processor)
    {
        if (Processor == null)
            return;

        // Count is read on every pass, so debris the processor adds to DebrisObjects during the
        // loop is also visited.
        for (int i = 0; i < this.DebrisObjects.Count; i++)
            Processor(this.DebrisObjects[i]);
    }
    #endregion

    #region Location Data
    /// <summary>
    /// Returns a signed offset, not a multiplier, from the location's gravity-well intensity of 1
    /// to 10. Upward movement gets a negative offset, downward a positive one, and ships are
    /// affected more than shots. Any other intensity leaves the multiplier at 1, so the result is
    /// 0.
    /// </summary>
    public float GetGravityModifierFor(bool IsForShipInsteadOfShot, bool IsForUpwardMovementInsteadOfDownward)
    {
        float multiplier = 1;
        // Example: intensity 3 gives 0.85 - 1 = -0.15 for a ship moving up and 1.15 - 1 = 0.15
        // moving down. A shot at intensity 3 gets -0.10 and 0.10.
        switch (this.Location.GetData().GravWellIntensity)
        {
            case 1:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.95f;
                    else
                        multiplier = 0.97f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.05f;
                    else
                        multiplier = 1.03f;
                }
                break;
            case 2:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.90f;
                    else
                        multiplier = 0.94f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.10f;
                    else
                        multiplier = 1.06f;
                }
                break;
            case 3:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.85f;
                    else
                        multiplier = 0.90f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.15f;
                    else
                        multiplier = 1.10f;
                }
                break;
            case 4:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.80f;
                    else
                        multiplier = 0.86f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.20f;
                    else
                        multiplier = 1.14f;
                }
                break;
            case 5:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.76f;
                    else
                        multiplier = 0.82f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.24f;
                    else
                        multiplier = 1.18f;
                }
                break;
            case 6:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.72f;
                    else
                        multiplier = 0.79f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.28f;
                    else
                        multiplier = 1.21f;
                }
                break;
            case 7:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.69f;
                    else
                        multiplier = 0.77f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.31f;
                    else
                        multiplier = 1.23f;
                }
                break;
            case 8:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.67f;
                    else
                        multiplier = 0.75f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.33f;
                    else
                        multiplier = 1.25f;
                }
                break;
            case 9:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.65f;
                    else
                        multiplier = 0.74f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.35f;
                    else
                        multiplier = 1.26f;
                }
                break;
            case 10:
                if (IsForUpwardMovementInsteadOfDownward)
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 0.62f;
                    else
                        multiplier = 0.73f;
                }
                else
                {
                    if (IsForShipInsteadOfShot)
                        multiplier = 1.38f;
                    else
                        multiplier = 1.27f;
                }
                break;
        }
        // Subtracting 1 turns the multiplier into an offset. Example: intensity 10 with a ship
        // moving up gives 0.62 - 1 = -0.38.
        return multiplier - 1;
    }

    #endregion
}
