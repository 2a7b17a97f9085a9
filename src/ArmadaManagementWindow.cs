/*
 * A singleton window that lists the player's controllable armadas and lets the user pick one,
 * upgrade it, change its mission destination, or create a new armada. Each button and dropdown
 * action becomes a QueuedAbilityUse sent to Game, rather than a direct change to the armada. When
 * the request comes back successful, ReceiveNotificationThatRequestHasBeenProcessed calls
 * PopulateData, which rebuilds the grid, the dropdown and the labels. SelectedArmada is the shared
 * state read by the grid row drawing, the buttons, the dropdown callbacks and keyboard navigation.
 * Show runs PreShow once if needed and then PopulateData. Close hides the window and calls
 * ReinitializeForNewGame, which clears the grid, the dropdown and the selection.
 */
using System.Collections.Generic;
using UnityEngine;
public class ArmadaManagementWindow : AbstractZenmevelWindow {
    /// <summary>
    /// Created when the type is first used; the constructor is private, so this is the only
    /// instance.
    /// </summary>
    public static ArmadaManagementWindow Instance = new ArmadaManagementWindow();
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    public ZenmevelCustomDrawButtons<Armada> ArmadaGrid;
    public ZenmevelButton ImproveByResourcesButton;
    public ZenmevelButton ImproveByCreditButton;
    public ZenmevelButton CreateArmadaByCreditButton;
    public ZenmevelLabel CurrentCreditLabel;
    public ZenmevelLabel CurrentResourceLabel;
    public ZenmevelSingleSelectDropdown<MetaMapNode> DestinationDropdown = new ZenmevelSingleSelectDropdown<MetaMapNode>();

    /// <summary>
    /// Null until PopulateData picks one. The upgrade buttons and the mission dropdown callback
    /// return without queuing anything while it is null.
    /// </summary>
    public Armada SelectedArmada;

    private ArmadaManagementWindow() {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldDrawUnderlyingBox = false;
        OverrideBackgroundStyle = Game.defPanel;
    }
    /// <summary>
    /// Reached through ReinitializeForNewGame, including from Close, so every Show starts from an
    /// empty grid and dropdown and rebuilds them in PopulateData.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {
        if (this.ArmadaGrid != null)
            this.ArmadaGrid.ClearItems();
        if (this.DestinationDropdown != null) {
            this.DestinationDropdown.ClearSelectedItem();
            this.DestinationDropdown.SetItems(null);
        }

        this.SelectedArmada = null;
    }

    protected override void SubclassInit() {
        this.AddLabel(20, 40, "");

        // The click delegate selects the armada and moves the dropdown to that armada's current
        // destination. The draw delegate renders one row as a series of columns, advancing point.X
        // after each piece of text.
        this.ArmadaGrid = this.AddCustomDrawButtons<Armada>(800, 400, 800, 26, null, delegate (Armada armada, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick) {
            this.SelectedArmada = armada;
            this.UpdateDestinationDropdownFromSelectionChange();
        }, null, delegate(Armada armada, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha) {
            Color c = ColorMath.FromAlphaAndColor(ColorMath.White, Alpha);
            BitmapFontType f = BitmapFontType.ZektonWhiteBold;
            float size = 14f;
            ZenmevelPoint point;
            point.X = ScreenDrawRect.X + 16;
            point.Y = ScreenDrawRect.Y;

            // The "****" marker is drawn only on the selected row, but its width is always added,
            // so the columns stay aligned across selected and unselected rows.
            string thisText = "****";
            if (this.SelectedArmada == armada)
                R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            point.X = point.X + (20 + R.MeasureSpriteText(thisText, f, size).Width);

            MetaMapNode node;
            // For an armada in a fleet node, the node shown is the one the fleet is docked at,
            // which can be null. Otherwise the armada's own parent node is used.
            if (armada.ParentNode.TypeData.IsFleetNode)
                node = armada.ParentNode.GetNodeIsDockedAt(false, false);
            else
                node = armada.ParentNode;
            MetaMapNode destination = armada.ParentNode.Destination;

            string localizedName;
            if (node == null)
                localizedName = Language.Current.GetValue("DockedAtNone");
            else if (node.Name.Length > 0)
                localizedName = node.Name;
            else
                localizedName = node.TypeData.NonRaceSpecificName;
            thisText = localizedName;
            thisText = string.Format(Language.Current.GetValue("ArmadaManagement_DockedAt"), thisText);
            R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            // Each column advances by its text width plus 20, but by at least 50. For example,
            // text 20 px wide gives 40, which is raised to 50; text 100 px wide advances 120.
            point.X = point.X + System.Math.Max(50, 20 + R.MeasureSpriteText(thisText, f, size).Width);

            thisText = string.Format(Language.Current.GetValue("ArmadaManagement_BasePower"), armada.BasePowerLevel.ToString("#,##0"));
            R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            point.X = point.X + System.Math.Max(50, 20 + R.MeasureSpriteText(thisText, f, size).Width);

            thisText = string.Format(Language.Current.GetValue("ArmadaManagement_EffectivePower"), armada.GetCurrentStrengthForAutoresolve().ToString("#,##0"));
            R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            point.X = point.X + System.Math.Max(50, 20 + R.MeasureSpriteText(thisText, f, size).Width);

            string name;
            // The mission text is chosen in three ways. With no destination and no docked node, it
            // shows "None". With no destination but a docked node, it shows defend for that node's
            // name. With a destination, it shows defend when the destination owner's type matches
            // the armada's owner type, and attack otherwise.
            if (destination == null)
            {
                if (node == null)
                {
                    thisText = Language.Current.GetValue("BetrayalArmadaMission_None");
                    name = "";
                }
                else
                {
                    thisText = Language.Current.GetValue("BetrayalArmadaMission_Defend");
                    name = localizedName;
                }
            }
            else
            {
                // Major dockable nodes use their own name. For other nodes, the type name is a
                // format string filled with the owner's name.
                if (destination.TypeData.IsMajorDockableNode)
                    name = destination.Name;
                else
                    name = string.Format(destination.TypeData.Name, destination.Owner.Name);
                if (destination.Owner.Type == armada.ParentNode.Owner.Type)
                    thisText = Language.Current.GetValue("BetrayalArmadaMission_DefendDestination");
                else
                    thisText = Language.Current.GetValue("BetrayalArmadaMission_AttackDestination");
            }
            thisText = string.Format(thisText, name);
            thisText = string.Format(Language.Current.GetValue("ArmadaManagement_Mission"), thisText);

            R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            point.X = point.X + R.MeasureSpriteText(thisText, f, size).Width;

            thisText = "****";
            if (this.SelectedArmada == armada)
                R.DrawSpriteText(thisText, point.X, point.Y, size, c, f, DrawIn.ScreenUnits, DrawLayer);
            point.X = point.X + (20 + R.MeasureSpriteText(thisText, f, size).Width);
        });

        this.BeginRow();
        this.ImproveByResourcesButton = this.AddButton(300, 26, string.Format(Language.Current.GetValue("ArmadaManagement_UpgradeWithResources"), 100.ToString("#,##0"), PlanetRawResourceType.Molybdenum.GetData().Name), delegate (bool a) {
            if (this.SelectedArmada == null)
                return;
            // The armada is identified by its parent node's key in TargetPoint.X and by its
            // position in that node's DefenseArmadas list in TargetPoint.Y. List.IndexOf gives -1
            // when the armada is not in the list.
            QueuedAbilityUse requestToQueue = QueuedAbilityUse.Create(AbilityType.Betrayal_ImproveArmadaViaResources);
            requestToQueue.TargetPoint.X = this.SelectedArmada.ParentNode.PrimaryKeyID;
            requestToQueue.TargetPoint.Y = this.SelectedArmada.ParentNode.DefenseArmadas.IndexOf(this.SelectedArmada);
            Game.Instance.QueueAbilityUse(requestToQueue);
        });
        this.ImproveByCreditButton = this.AddButton(300, 26, string.Format(Language.Current.GetValue("ArmadaManagement_UpgradeWithCredit"), 1000.ToString("#,##0")), delegate (bool a) {
            if (this.SelectedArmada == null)
                return;
            QueuedAbilityUse requestToQueue = QueuedAbilityUse.Create(AbilityType.Betrayal_ImproveArmadaViaCredit);
            requestToQueue.TargetPoint.X = this.SelectedArmada.ParentNode.PrimaryKeyID;
            requestToQueue.TargetPoint.Y = this.SelectedArmada.ParentNode.DefenseArmadas.IndexOf(this.SelectedArmada);
            Game.Instance.QueueAbilityUse(requestToQueue);
        });
        this.EndRow();

        this.AddLabel(20, 20, "");

        this.BeginRow();
        this.AddAutosizedOneLineLabel(Language.Current.GetValue("ArmadaManagement_ChangeMission"));
        // The selection callback puts the armada's identity in OriginPoint, as the upgrade buttons
        // do in TargetPoint. TargetPoint.X carries the chosen node's key, or -1 for the null
        // "none" entry.
        this.DestinationDropdown = this.AddSingleSelect<MetaMapNode>(300, 26, null, delegate (MetaMapNode NewSelection) {
            if (this.SelectedArmada == null)
                return;
            QueuedAbilityUse requestToQueue = QueuedAbilityUse.Create(AbilityType.Betrayal_SetArmadaMission);
            requestToQueue.OriginPoint.X = this.SelectedArmada.ParentNode.PrimaryKeyID;
            requestToQueue.OriginPoint.Y = this.SelectedArmada.ParentNode.DefenseArmadas.IndexOf(this.SelectedArmada);
            requestToQueue.TargetPoint.X = NewSelection == null ? -1 : NewSelection.PrimaryKeyID;
            Game.Instance.QueueAbilityUse(requestToQueue);
        }, delegate (MetaMapNode Item) {
            if (this.SelectedArmada == null)
                return "";
            else if (Item == null)
                return Language.Current.GetValue("BetrayalArmadaMission_None");
            else {
                string name;
                if (Item.TypeData.IsMajorDockableNode)
                    name = Item.Name;
                else
                    name = string.Format(Item.TypeData.Name, Item.Owner.Name);
                MetaMapNode node;
                // When the selected armada is not docked anywhere, its own parent node's owner is
                // compared instead.
                if (this.SelectedArmada.ParentNode.TypeData.IsFleetNode)
                    node = this.SelectedArmada.ParentNode.GetNodeIsDockedAt(false, false);
                else
                    node = this.SelectedArmada.ParentNode;
                // An undocked fleet has no docked node, so the fleet's own node is used for the
                // owner comparison instead.
                if (node == null)
                    node = this.SelectedArmada.ParentNode;
                string localized;
                if (Item.Owner.Type == node.Owner.Type)
                    localized = Language.Current.GetValue("BetrayalArmadaMission_DefendDestination");
                else
                    localized = Language.Current.GetValue("BetrayalArmadaMission_AttackDestination");
                return string.Format(localized, name);
            }
        });

        this.EndRow();

        this.AddLabel(20, 20, "");

        this.CreateArmadaByCreditButton = this.AddButton(400, 26, string.Format(Language.Current.GetValue("ArmadaManagement_CreateWithCredit"), 10000.ToString("#,##0")), delegate (bool a) {
            QueuedAbilityUse requestToQueue = QueuedAbilityUse.Create(AbilityType.Betrayal_CreateArmadaViaCredit);
            Game.Instance.QueueAbilityUse(requestToQueue);
        });

        this.AddLabel(20, 20, "");

        this.CurrentCreditLabel = this.AddLabel(500, 20, "");
        this.CurrentResourceLabel = this.AddLabel(500, 20, "");

        this.SetFromControls();
        this.CenterWindow();
    }

    private void PopulateData () {
        this.ArmadaGrid.ClearItems();

        List<Armada> armadaList = new List<Armada>();
        // Fleet nodes other than attack fleets are skipped. Armadas on non-fleet nodes and on
        // attack fleets are kept.
        World.Instance.PlayerRace.GetData().State.DoForArmadas(delegate (Armada armada) {
            if (armada.ParentNode.TypeData.IsFleetNode
                && armada.ParentNode.TypeData.Type != MetaMapNodeType.AttackFleet)
                return; // we don't allow controlling defense fleets
            armadaList.Add(armada);
        });
        // With the bool comparison reversed, armadas whose docked node is null sort first. The
        // rest follow in ascending order of their docked node's PrimaryKeyID. For example,
        // undocked A, B docked at node 7 and C docked at node 3 come out as A, C, B.
        armadaList.Sort(delegate(Armada Left, Armada Right) {
            MetaMapNode leftNode = Left.ParentNode.GetNodeIsDockedAt(false, false);
            MetaMapNode rightNode = Right.ParentNode.GetNodeIsDockedAt(false, false);
            int comparison = (rightNode == null).CompareTo(leftNode == null);
            if (comparison != 0)
                return comparison;
            if (rightNode == null && leftNode == null)
                return 0;
            else
                return leftNode.PrimaryKeyID.CompareTo(rightNode.PrimaryKeyID);
        });
        for (int i = 0; i < armadaList.Count; i++) {
            Armada armada = armadaList[i];
            this.ArmadaGrid.AddItem(armada);
        }
        // An existing selection is kept if it is still listed; otherwise the first armada is
        // selected. When the list is empty, SelectedArmada is left as it was.
        if (SelectedArmada == null || !armadaList.Contains(SelectedArmada)) {
            if (armadaList.Count > 0)
                SelectedArmada = armadaList[0];
        }

        // The dropdown is rebuilt from scratch, and the null item goes in first so it becomes the
        // "None" mission entry at the top.
        this.DestinationDropdown.ClearSelectedItem();
        this.DestinationDropdown.SetItems(null);
        this.DestinationDropdown.AddItem(null);
        List<MetaMapNode> nodeList = new List<MetaMapNode>();
        World.Instance.DoForPlanetsAndOutposts(delegate (MetaMapNode node) {
            //we don't allow ordering them to travel to markets - even allies
            if (node.TypeData.IsMarketDockable)
                return;
            nodeList.Add(node);
        });
        // The same reversed bool comparison puts nodes owned by the player's race first, then
        // major dockable nodes within each group, then ascending PrimaryKeyID.
        nodeList.Sort(delegate (MetaMapNode Left, MetaMapNode Right) {
            int comparison = (Right.Owner.Type == World.Instance.PlayerRace).CompareTo(Left.Owner.Type == World.Instance.PlayerRace);
            if (comparison != 0)
                return comparison; //race ownership major
            comparison = (Right.TypeData.IsMajorDockableNode).CompareTo(Left.TypeData.IsMajorDockableNode);
            if (comparison != 0)
                return comparison; //major type minor
            return Left.PrimaryKeyID.CompareTo(Right.PrimaryKeyID); //pkid minor
        });
        for (int i = 0; i < nodeList.Count; i++)
            this.DestinationDropdown.AddItem(nodeList[i]);
        // Must run after the items are added, because SetSelectedItem can only match a destination
        // that is already in the list.
        this.UpdateDestinationDropdownFromSelectionChange();

        this.CurrentCreditLabel.SetText(string.Format(Language.Current.GetValue("ArmadaManagement_CurrentCredit"), World.Instance.Credit.ToString("#,##0")));

        // The resource figure comes from the selection's docked node, or from its own node when it
        // is not a fleet. It stays 0 with no selection or no docked node.
        int currentResource = 0;
        if (SelectedArmada != null) {
            MetaMapNode node;
            if (SelectedArmada.ParentNode.TypeData.IsFleetNode)
                node = SelectedArmada.ParentNode.GetNodeIsDockedAt(false, false);
            else
                node = SelectedArmada.ParentNode;
            if (node != null)
                currentResource = node.GetStoredResourceAmount(PlanetRawResourceType.Molybdenum);
        }
        this.CurrentResourceLabel.SetText(string.Format(Language.Current.GetValue("ArmadaManagement_CurrentResource"), PlanetRawResourceType.Molybdenum.GetData().Name, currentResource.ToString("#,##0")));
    }
    
    /// <summary>
    /// Moves the dropdown to the selected armada's destination.
    /// SetSelectionToFirstItemIfCurrentlyNull then handles the case where the dropdown is left with
    /// a null selection.
    /// </summary>
    private void UpdateDestinationDropdownFromSelectionChange () {
        if (this.SelectedArmada != null)
            this.DestinationDropdown.SetSelectedItem(this.SelectedArmada.ParentNode.Destination);
        this.DestinationDropdown.SetSelectionToFirstItemIfCurrentlyNull();
    }

    public void Close() {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    /// <summary>
    /// Cancel closes the window. Up and down step through the grid's current items with wraparound:
    /// with three armadas, up from index 0 selects index 2, and down from index 2 selects index 0.
    /// Both keys are consumed even when nothing can move.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind) {
        switch (Bind) {
            case KeyBind.Cancel:
                this.Close();
                return true;
            case KeyBind.Ingame_MoveViewportDown:
            case KeyBind.Ingame_MoveViewportUp:
                if (this.ArmadaGrid == null)
                    return true;
                List<Armada> armadaList = this.ArmadaGrid.GetItems();
                if (armadaList == null || armadaList.Count <= 0)
                    return true;
                if (this.SelectedArmada == null)
                    return true;
                int currentIndex = armadaList.IndexOf(this.SelectedArmada);
                if (currentIndex < 0)
                    return true; //shouldn't happen
                if (Bind == KeyBind.Ingame_MoveViewportUp) {
                    if (currentIndex == 0)
                        this.SelectedArmada = armadaList[armadaList.Count - 1];
                    else
                        this.SelectedArmada = armadaList[currentIndex - 1];
                } else {
                    if (currentIndex == armadaList.Count - 1)
                        this.SelectedArmada = armadaList[0];
                    else
                        this.SelectedArmada = armadaList[currentIndex + 1];
                }
                this.UpdateDestinationDropdownFromSelectionChange();
                return true;
            default:
                return false;
        }
    }

    protected override void SubclassPreShow() {
        this.SetFromControls();
    }

    /// <summary>
    /// A light starfield background index is picked at random only once, while the index is still
    /// negative, and the window is re-centered on every render.
    /// </summary>
    protected override bool SubclassPreRender() {
        if (this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Does nothing if the window is already showing, so repeated calls do not repopulate it.
    /// PreShow runs only before the first initialization.
    /// </summary>
    public void Show() {
        if (!this.ShouldBeDrawnNextGUIFrame) {
            if (!this.HasInitialized)
                this.PreShow();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.PopulateData();

            this.SetFocus();
        }
    }

    /// <summary>
    /// Ignored before initialization, because ArmadaGrid is created in SubclassInit.
    /// </summary>
    public void HandleMouseWheel(float Delta) {
        if (!this.HasInitialized)
            return;
        this.ArmadaGrid.HandleMouseWheel(Delta);
    }


    /// <summary>
    /// Positions are given on a 1024x720 layout and converted through
    /// GetOffsetBasedOn1024x720Display_Inner before the header and close button are drawn.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R) {
        ZenmevelPoint headerLoc = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(Language.Current.GetValue("ArmadaManagementWindow_Header"), headerLoc.X, headerLoc.Y, 1000, 0, 0, AnchorLocation.Center,
            ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length,
            null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint closeLoc = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        Game.Instance.EnableStandardCloseButton(R, closeLoc.X, closeLoc.Y,
            delegate (ZenmevelMouseInput input) {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent) {
                    Close();
                    return true;
                }
                return true;
            }, delegate (ZenmevelMouseInput input) {
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent) {
                    int absDeltaX = System.Math.Abs((Game.Instance.ActualWidth / 2) - input.ScreenPoint.X);
                    if (absDeltaX > 512) {
                        Close();
                        return true;
                    }
                    int absDeltaY = System.Math.Abs((Game.Instance.ActualHeight / 2) - input.ScreenPoint.Y);
                    if (absDeltaY > 360) {
                        Close();
                        return true;
                    }
                }
                return true;
            }
        );
    }

    /// <summary>
    /// Ignored while the window is hidden. On success the data is rebuilt from the new game state.
    /// On failure, a popup shows the message under the key "ArmadaManagementErrorMessage_" plus the
    /// ability and result names, or a generic message naming both when that key is missing.
    /// </summary>
    public void ReceiveNotificationThatRequestHasBeenProcessed(AbilityType Ability, AbilityUseResultType Result) {
        if (!this.ShouldBeDrawnNextGUIFrame)
            return;
        switch (Result) {
            case AbilityUseResultType.Success:
                this.PopulateData();
                break;
            default: {
                    string message;
                    string key = "ArmadaManagementErrorMessage_" + Ability + "_" + Result;
                    if (!Language.Current.Contains(key)) {
                        message = string.Format(Language.Current.GetValue("ArmadaManagementError_Unexpected"), Ability.ToString(), Result.ToString());
                    } else {
                        string localized = Language.Current.GetValue(key);
                        // The localized text receives a fixed argument order: the creation,
                        // credit-upgrade and resource-upgrade figures that the buttons show, the
                        // resource type name, the resource figure again, and the race's armada
                        // cap.
                        message = string.Format(localized, 10000.ToString("#,##0"), 1000.ToString("#,##0"), 100.ToString("#,##0"), PlanetRawResourceType.Molybdenum.ToString(), 100.ToString("#,##0"), World.Instance.PlayerRace.GetData().State.GetBetrayalControlledRaceArmadaCap().ToString("#,##0"));
                    }
                    Popup.Instance.Show(Language.Current.GetValue("ArmadaManagementErrorHeader"), message, false, OptOutType.None);
                }
                break;
        }
    }
}
