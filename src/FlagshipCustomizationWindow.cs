/*
 * Lets the player pick the home fleet's flagship special abilities, and which of them may be
 * swapped in mid-combat, through a single shared window. SubclassInit builds the controls once:
 * nine label-and-dropdown rows, Cancel and OK buttons, and a right-hand toggle set. Show
 * normalizes the fleet's abilities, makes the window visible and fills the controls from
 * World.Instance.HomeFleet through PopulateData. OK turns the choices into queued ability uses and
 * writes swap-in permissions onto the fleet, while Cancel, Close and the Cancel key only hide the
 * window.
 */
using UnityEngine;
using System.Collections.Generic;


public class FlagshipCustomizationWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The private constructor means this one instance is the only one, and every caller goes
    /// through it.
    /// </summary>
    public static FlagshipCustomizationWindow Instance = new FlagshipCustomizationWindow();
    private FlagshipCustomizationWindow()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldDrawUnderlyingBox = true;
        this.OverrideBackgroundStyle = Game.defPanel;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        // The player must close it themselves, through Cancel, OK or the Cancel key.
        this.CanBeAutoClosed = false;

        this.ToolbarText = Language.Current.GetValue("FlagshipCustomization_Header");

        int LabelWidth = 160;
        int MaxWidth = 290;

        this.BeginRow();
        this.AddLabel(LabelWidth, 26, Language.Current.GetValue("FlagshipCustomization_PlayerCenterpiece"), BitmapFontType.EarthADGradient, 16f);
        this.PlayerCenterpieceLabel = this.AddLabel(MaxWidth, 26, "???", BitmapFontType.EarthADGradient, 16f);
        this.EndRow();

        this.AddLabel(5, 5, ""); // padding

        // Nine rows, so dropdown index i is special-ability slot i in PopulateData,
        // Helper_PopulateNthSpecialAbilityDropdown and InnerSaveLogic.
        for (int i = 0; i < 9; i++)
        {
            this.BeginRow();
            this.SpecialAbilityLabels.Add(this.AddLabel(LabelWidth, 20, ""));
            // Items are left null here; Helper_PopulateNthSpecialAbilityDropdown fills them each
            // time data is populated.
            this.SpecialAbilityDropdowns.Add(
                this.AddSingleSelect<ShipSystemType>(
                    MaxWidth,
                    26, //height
                    null, //items
                    null, //delegate
                    delegate(ShipSystemType Item)
                    {
                        return Item.GetData().Name;
                    }
                )
            );
          
            SpecialAbilityDropdowns[i].SetItemMouseoverDelegate(
                delegate(ShipSystemType Item)
                {
                    ShipSystemTypeData Data = Item.GetData();
                    // The null check keeps a type without data from throwing while hovering; the
                    // display delegate above has no such check.
                    if (Data != null)
                        ZenmevelGUIManager.Instance.AddLineToNextTooltip(
                            Data.Name+"\n"+
                            Data.SpecialAbilityDescription
                            , TooltipLinePriorityType.DropdownItem);
                }
            );
            
            this.EndRow();
        }

        this.AddLabel(20, 20, ""); //padding
        this.AddLabel(20, 20, ""); //padding
        this.AddLabel(20, 20, ""); //padding
        this.AddLabel(20, 20, ""); //padding
        this.btnCancel = this.AddButton(120, 26, Language.Current.GetValue("Cancel"), this.FlagshipCustomizationWindow_Cancel);
        this.btnConfirm = this.AddButton(120, 26, Language.Current.GetValue("OK"), this.FlagshipCustomizationWindow_OK);


        // Three layout columns result: the left controls, a 20-pixel spacer column, and the
        // right-hand toggle column.
        this.EndLayoutColumnAndStartAnother(); //left column is done, whoo

        this.AddLabel(20, 20, ""); //padding

        this.EndLayoutColumnAndStartAnother(); //Right side now

        this.AddLabel(320, 20, Language.Current.GetValue("AbilitiesAllowedToSwapInMidCombat") ); //add the flavor text to the top of that extra land

        // A height of 26*12 = 312 pixels fits twelve 26-pixel toggle rows. A toggle that is
        // selected means the ability is allowed to swap in; InnerSaveLogic stores the inverse.
        this.DisallowedForSwapInToggles = this.AddButtonToggleSet<ShipSystemType>(
            320,
            26*12, 
            ZenmevelSize.Create(320, 26),
            null,
            null,
            delegate(ShipSystemType Item)
            {
                // Content comes from a pooled GetNextFree object, so it is rebuilt on each call
                // and not kept; the 20-pixel text offset leaves room beside each label.
                ZenmevelGUIContent Tex = ZenmevelGUIContent.GetNextFree();
                Tex.Text = Item.GetData().Name;
                Tex.TextOffset.X += 20;
                return Tex;
            }
        );

        this.SetFromControls();
        this.CenterWindow();

    }
    /// <summary>
    /// FromShow is false on refreshes after ability processing. Then only the dropdowns are
    /// rebuilt, and the toggle set, with any unsaved toggle changes, is left as it is.
    /// </summary>
    private void PopulateData(bool FromShow)
    {

        this.PlayerCenterpieceLabel.SetText( World.Instance.HomeFleet.Design.TypeData.Name );

        //Special Abilities
        for (int i = 0; i < SpecialAbilityDropdowns.Count; i++)
        {
            this.Helper_PopulateNthSpecialAbilityDropdown(i);

            // A None slot keeps whatever selection the rebuilt dropdown already restored, and the
            // next line falls back to the first item if there is none.
            ShipSystemType type = World.Instance.HomeFleet.GetNthSpecialAbility(i);
            if ( type != ShipSystemType.None)
                SpecialAbilityDropdowns[i].SetSelectedItem(type);
            SpecialAbilityDropdowns[i].SetSelectionToFirstItemIfCurrentlyNull();
        }

        if ( FromShow )
        { //don't do this stuff if not from show

            //Swap-in't
            DisallowedForSwapInToggles.ClearItems(); //empty it out first
            // The toggle list holds only unlocked abilities whose flagship category is neither
            // None nor DirectFireWeapon; each starts selected unless the fleet marks it
            // disallowed.
            for (ShipSystemType i = ShipSystemType.SingleBulletWeak; i < ShipSystemType.Length; i++)
            {
                switch (i.GetData().FlagshipAbilityType)
                {
                    case PlayerFlagshipAbilityType.None:
                    case PlayerFlagshipAbilityType.DirectFireWeapon:
                        break;
                    default:
                        if (World.Instance.PlayerUnlockedSpecialAbilities.Contains(i))
                        { //must be in the unlocked list

                            DisallowedForSwapInToggles.AddItem(i);
                            if (!World.Instance.HomeFleet.DisallowedForSwapIn[i])
                                DisallowedForSwapInToggles.AddSelectedItem(i);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Hides without saving; nothing is queued and the fleet is unchanged.
    /// </summary>
    public void FlagshipCustomizationWindow_Cancel(bool WasRightClick)
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void FlagshipCustomizationWindow_OK(bool WasRightClick)
    {
        // Guards against saving before the controls exist, since InnerSaveLogic reads the
        // dropdowns and toggles.
        if (!this.HasInitialized)
            return;

        InnerSaveLogic();

        Game.Instance.PlayRandomSound(SoundType.Interface, Configuration.InterfaceSounds_ConfirmFlagshipCustomization);
    }
    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        if (Bind == KeyBind.Cancel)
        {
            this.Close();
            // Returning true marks the key as handled; other binds fall through to the caller.
            return true;
        }
        return false;
    }
    /// <summary>
    /// Rebuilds dropdown choices after abilities change while the window is open, keeping current
    /// selections where they are still offered.
    /// </summary>
    public void HandleNotificationOfChangesFromAbilityProcessing()
    {
        this.PopulateData(false);
    }

    /// <summary>
    /// Picks the background: the docked node's planet orbit image, else that node's exterior image,
    /// and the main-menu image if there is no docked node or the chosen image is null.
    /// </summary>
    public GameImage GetImageForCustomizationWindow()
    {
        MetaMapNode Node = World.Instance.GetHomeFleetDockedNode(false, false);
        GameImage Img = null;
        if (Node != null)
        {
            if ( Node.PlanetTypeData != null )
                Img = Node.PlanetTypeData.OrbitImage;
            else
                Img = Node.TypeData.ExteriorImage;
        }

        if (Img == null)
            Img = Game.imgMainMenu;

        return Img;
    }

    /// <summary>
    /// Draws the background full screen on the pre-GUI layer while this window blocks.
    /// </summary>
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
    {
        Game.Instance.DrawSingleWholeScreenBackgroundImage(R, GetImageForCustomizationWindow(), DrawLayer.PreGUI_FreestandingStuffUnsorted);
        return true;
    }

    private void InnerSaveLogic()
    {
        // Clearing is queued first so the add uses that follow rebuild the ability list from the
        // dropdowns alone.
        QueuedAbilityUse Use = QueuedAbilityUse.Create(AbilityType.ClearSpecialAbilities);
        Game.Instance.QueueAbilityUse(Use);

        for (int i = 0; i < SpecialAbilityDropdowns.Count; i++)
        {
            ZenmevelSingleSelectDropdown<ShipSystemType> Dropdown = SpecialAbilityDropdowns[i];
            // Slots whose category has nothing unlocked show only None and are skipped, so no add
            // is queued for them.
            if (Dropdown.GetSelectedItem() == ShipSystemType.None)
                continue;

            Use = QueuedAbilityUse.Create(AbilityType.AddSpecialAbility);
            // The ability is passed as its enum's integer value.
            Use.IntMagnitude = (int)Dropdown.GetSelectedItem();
            Game.Instance.QueueAbilityUse(Use);
        }

        // Called for slots 0 through 6 in order, the same sequence Show runs before populating.
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(0);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(1);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(2);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(3);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(4);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(5);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(6);


        //Do disallowed-for-swaps
        for (ShipSystemType i = ShipSystemType.None; i < ShipSystemType.Length; i++)
        {
            World.Instance.HomeFleet.DisallowedForSwapIn[i] = false;
            if ( !DisallowedForSwapInToggles.GetItems().Contains(i) )
                continue; //don't set it to disallowed if it can't even swap in the first place

            if (DisallowedForSwapInToggles.GetIsItemSelected(i))
                continue; //don't set it to disallowed if it's selected

            World.Instance.HomeFleet.DisallowedForSwapIn[i] = true;
        }


        // Saving also hides the window; OK plays its confirm sound afterward.
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        this.SetFromControls();

        // Places OK 5 pixels to the right of Cancel on the same row once the layout has set their
        // bounds.
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 5;
        this.btnConfirm.childBounds.y = this.btnCancel.childBounds.y;
    }
    protected override bool SubclassPreRender()
    {
        // Re-centers on every render, so the window follows screen-size changes; dragging is
        // turned off in the constructor.
        this.CenterWindow();
        return base.SubclassPreRender();
    }
    public void Show()
    {
        // Calling Show while the window is already visible does nothing, so its data is not
        // re-read over the player's edits.
        if (this.ShouldBeDrawnNextGUIFrame)
            return;
        // The first Show builds the controls through PreShow before PopulateData touches them.
        if (!this.HasInitialized)
            this.PreShow();

        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(0);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(1);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(2);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(3);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(4);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(5);
        World.Instance.HomeFleet.ReplaceWithProperSpecialAbilityOfTypeIfNotPresent(6);

        // Marked visible before PopulateData(true) fills the dropdowns and rebuilds the toggle
        // list.
        this.ShouldBeDrawnNextGUIFrame = true;
        this.PopulateData(true);
        this.SetFocus();


        // The flag is set before the hook runs, so the first-time notification fires once per
        // world.
        if ( World.Instance.HasPlayerOpenedBlackMarketMercScreen == false )
        {
            World.Instance.HasPlayerOpenedBlackMarketMercScreen = true;

            NotificationTypeData.Hook_FirstTimeFlagshipCustomizationScreen();
        }
    }

    private void Helper_PopulateNthSpecialAbilityDropdown(int n)
    {
        ZenmevelSingleSelectDropdown<ShipSystemType> Dropdown = SpecialAbilityDropdowns[n];

        // The selection is remembered before the items are cleared and restored after the new list
        // is set; if it is no longer offered, the first item is chosen.
        ShipSystemType CurrentlySelected = Dropdown.GetSelectedItem();
        Dropdown.SetItems(null);

        // Slots 0 to 2 stay direct-fire weapons; slots 3 to 8 take their category from the
        // design's AbilityType4 to AbilityType9.
        PlayerFlagshipAbilityType RelevantAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon; //just default to this since we know it's valid
        switch (n)
        {
            case 3:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType4;
                break;
            case 4:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType5;
                break;
            case 5:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType6;
                break;
            case 6:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType7;
                break;
            case 7:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType8;
                break;
            case 8:
                RelevantAbilityType = World.Instance.HomeFleet.Design.TypeData.AbilityType9;
                break;
        }

        // For example, n = 4 gives the label "5 - " plus the localized name of AbilityType5.
        this.SpecialAbilityLabels[n].SetText((n + 1) + " - " + Language.Current.GetValue("Name_FlagshipAbility_" + RelevantAbilityType)); //the 1 is meant to show that it's for the first special slot, etc

        //This fills the specialAbilities with all ship abilities that the player has unlocked
        specialAbilities.Clear();
        for (ShipSystemType i = ShipSystemType.SingleBulletWeak; i < ShipSystemType.Length; i++)
        {
            if (i.GetData().FlagshipAbilityType != RelevantAbilityType)
                continue;

            //only let it if we've unlocked it
            if (!World.Instance.PlayerUnlockedSpecialAbilities.Contains(i))
                continue;

            specialAbilities.Add(i);
        }
        // Sorted alphabetically by display name, so the list order does not depend on the enum
        // order.
        specialAbilities.Sort(delegate(ShipSystemType Left, ShipSystemType Right)
        {
            int Result = Left.GetData().Name.CompareTo(Right.GetData().Name);
            return Result;
        });

        // An empty category still gets one None entry, so the dropdown always has something to
        // select and InnerSaveLogic skips it.
        if ( specialAbilities.Count == 0 )
            specialAbilities.Add(ShipSystemType.None);
        
        Dropdown.SetItems(specialAbilities);
        Dropdown.SetSelectedItem(CurrentlySelected);
        Dropdown.SetSelectionToFirstItemIfCurrentlyNull();
    }
    /// <summary>
    /// Shared scratch list reused by every Helper_PopulateNthSpecialAbilityDropdown call; it is
    /// cleared and refilled for each slot.
    /// </summary>
    private static readonly List<ShipSystemType> specialAbilities = new List<ShipSystemType>();
    
    
    public ZenmevelLabel PlayerCenterpieceLabel;
    public readonly List<ZenmevelSingleSelectDropdown<ShipSystemType>> SpecialAbilityDropdowns = new List<ZenmevelSingleSelectDropdown<ShipSystemType>>();
    public readonly List<ZenmevelLabel> SpecialAbilityLabels = new List<ZenmevelLabel>();

    /// <summary>
    /// Items come from PopulateData(true); selected means the ability is allowed to swap in
    /// mid-combat.
    /// </summary>
    public ZenmevelButtonToggleSet<ShipSystemType> DisallowedForSwapInToggles;

    private ZenmevelButton btnConfirm, btnCancel;
}
