/*
 * Runs a single full-screen window that lists the contracts or political deals offered where the
 * home fleet is docked, collects whatever parameters the selected contract's type data requires
 * through a column of dropdowns, and queues a StartContract ability when GO is pressed. Show
 * records the category, division and mode, then PopulateData filters and colors the list and
 * rebuilds every dropdown while keeping earlier choices. Validity checks and descriptions work by
 * copying dropdown choices onto SelectedContract with PopulateContractDropdownRelatedFields(true),
 * querying the contract, then resetting it with false. SubclassPreRender restacks the visible
 * dropdowns and updates the credit label each frame.
 */
using System;
using UnityEngine;

public class ContractsOrPoliticalDealsWindow : AbstractZenmevelWindow {
    /// <summary>
    /// The only instance, since the constructor is private; Show calls Init on it the first time it
    /// is used.
    /// </summary>
    public static ContractsOrPoliticalDealsWindow Instance = new ContractsOrPoliticalDealsWindow();

    /// <summary>
    /// Contract list on the left. Each row wraps one Contract plus the color tag PopulateData
    /// picked for it, and clicking a row makes that contract SelectedContract.
    /// </summary>
    private ZenmevelCustomDrawButtons<ContractDisplayLineItem> ContractButtons;

    /// <summary>
    /// Right-hand text panel that Helper_RefreshSecondaryDescription fills with the selected
    /// contract's descriptions, its previewed outcome and any invalidity reasons.
    /// </summary>
    private ZenmevelButtonTextlineSet SelectedContractInfoLines;

    private ZenmevelSingleSelectDropdown<TechTypeData> TechDropdown;
    private ZenmevelSingleSelectDropdown<NodeBuildingTypeData> BuildingDropdown;
    private ZenmevelSingleSelectDropdown<PlanetRawResourceTypeData> ResourceDropdown;
    /// <summary>
    /// Items are MetaMapNode primary key IDs, not nodes; the label delegate and the GO handler
    /// resolve them through World.Instance.FindMetaMapNodeByID each time.
    /// </summary>
    private ZenmevelSingleSelectDropdown<int> PlanetDropdown;
    private ZenmevelSingleSelectDropdown<RaceTypeData> FirstRaceDropdown;
    private ZenmevelSingleSelectDropdown<RaceTypeData> SecondRaceDropdown;
    private ZenmevelSingleSelectDropdown<AcutianIndustryType> AcutianIndustryDropdown;
    private ZenmevelSingleSelectDropdown<AndorPartyType> AndorPartyDropdown;
    private ZenmevelSingleSelectDropdown<DiseaseTypeData> DiseaseDropdown;
    private ZenmevelSingleSelectDropdown<EvidenceTypeData> EvidenceDropdown;
    private ZenmevelSingleSelectDropdown<BribeTypeData> BribeItemDropdown;
    /// <summary>
    /// Quantity choice. A value of 0 is how the GO handler reads "nothing chosen" when the contract
    /// type requires a number.
    /// </summary>
    private ZenmevelSingleSelectDropdown<int> NumberDropdown;
    private ZenmevelSingleSelectDropdown<MetaMapNodeTypeData> NodeTypeDropdown;

    private ZenmevelLabel CurrentCreditLabel; 
    private ZenmevelButton StartContractButton;
    private ZenmevelLabel SpacerLabel;

    /// <summary>
    /// Every parameter dropdown, in the top-to-bottom order SubclassPreRender stacks them; hidden
    /// ones are skipped and take no vertical space.
    /// </summary>
    private readonly System.Collections.Generic.List<AbstractZenmevelControl> Dropdowns = new System.Collections.Generic.List<AbstractZenmevelControl>();

    /// <summary>
    /// Scratch buffer shared by the tooltip delegates and Helper_RefreshSecondaryDescription.
    /// Because it is static and shared, each user clears it before writing, and no caller may rely
    /// on its contents surviving another call.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer workingBuffer = new ZenmevelCharacterBuffer();

    public ContractCategory RelatedCategory;
    public ContractDivision RelatedDivision;
    /// <summary>
    /// The contract whose parameters the dropdowns edit. Its Related* fields are only filled in
    /// between paired PopulateContractDropdownRelatedFields(true) and (false) calls.
    /// </summary>
    private Contract SelectedContract;

    /// <summary>
    /// True when opened as the ordinary contracts screen; when false, Close may hand control back
    /// to PoliticsWindow.
    /// </summary>
    private bool InNormalContractsMode;
    /// <summary>
    /// Type of the last contract sent through GO. Refresh reads it to decide whether to hide the
    /// window instead of repopulating it.
    /// </summary>
    private ContractType LastStartedContractType = ContractType.None;
    /// <summary>
    /// Title drawn centered at the top by DoNonGUIRenderStuff; PopulateData rebuilds it from the
    /// industry, party, category or division in that order of precedence.
    /// </summary>
    private string headerText = "";

    #region SubclassInitAndSetup
    private ContractsOrPoliticalDealsWindow() {
        // Fixed, non-draggable window in the low world-map popup layer; the toolbar text style is
        // set here so it is in place before SubclassInit builds the controls.
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
    }

    /// <summary>
    /// Drops every reference into game data. Close also reaches this through
    /// ReinitializeForNewGame, so a closed window keeps no Contract pointer.
    /// LastStartedContractType and headerText are not reset here.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        // ContractButtons stays null until SubclassInit has run, so this guard lets a reset happen
        // even if the window was never initialized.
        if ( this.ContractButtons != null )
        {
            this.ContractButtons.ClearItems();
        }
        this.RelatedCategory = ContractCategory.None;
        this.RelatedDivision = ContractDivision.None;
        this.SelectedContract = null;
        this.InNormalContractsMode = false;
        // NumberDropdown is likewise null before initialization; the other dropdowns are rebuilt
        // by PopulateData the next time the window is shown.
        if (NumberDropdown != null) NumberDropdown.SetItems(null);
    }

    protected override void SubclassInit()
    {
        // The contract list is 475 px wide with 14 rows of 40 px, so 560 px of rows; the info
        // panel's height is later taken from this list's bounds.
        int boxWidth = 475;
        int contractLineHeight = 40;
        this.ContractButtons = this.AddCustomDrawButtons<ContractDisplayLineItem>(boxWidth, contractLineHeight * 14, boxWidth, contractLineHeight, null, (ContractDisplayLineItem ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick) =>
        {
            // Clicks on rows without a contract are ignored. Otherwise the clicked contract
            // becomes the selection and PopulateData rebuilds the list colors, every dropdown and
            // the description for it.
            if ( ClickedItem.C == null )
            {
                return;
            }
            this.SelectedContract = ClickedItem.C;
            PopulateData();
        }, (ContractDisplayLineItem Item) =>
        {
            // Hovering a row lets the contract add its own tooltip content.
            if (Item.C == null) return;
            Item.C.DoContractsWindowMouseover();
        }, delegate ( ContractDisplayLineItem Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha )
        {
            // Each row draws two lines: the localized sort group label, the row's color tag and
            // the primary description at size 14, then the credit segment 18 px lower at size 12.
            // Both lines fade with Alpha.
            if ( Item.C == null )
            {
                return;
            }
            R.DrawSpriteText( Language.Current.GetValue("ContractSortDisplay_" + Item.C.TypeData.SortAndDisplay) + Item.itemPortionColor + Item.C.GetPrimaryDescription(), ScreenDrawRect.X + 20, ScreenDrawRect.Y - 3, 14, ColorMath.FromAlphaAndColor( ColorMath.White, Alpha ), BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer );
            R.DrawSpriteText( Item.C.GetPrimaryDescription_CreditSegment(), ScreenDrawRect.X + 20, ScreenDrawRect.Y + 15, 12, ColorMath.FromAlphaAndColor( ColorMath.White, Alpha ), BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer );
        });
        this.ContractButtons.CenterTextHorizontally = false;
        this.ContractButtons.TextOffset.X = 20;
        this.ContractButtons.SecondaryTextOffset.X = 40;
        this.ContractButtons.SecondaryTextOffset.Y = 16;
        this.ContractButtons.NonHighlightedItemStyle = Game.defButtonBlack;
        this.ContractButtons.BackgroundStyle = null;
        // Empty 30x30 label that only reserves space before the dropdown column.
        this.AddLabel(30, 30, "");

        // Each dropdown gets a change handler and a label delegate, and is appended to Dropdowns,
        // whose order fixes the on-screen stacking. A first-race change cascades into the second
        // race, tech and number lists, because those filter on the chosen first race.
        this.Dropdowns.Add( this.FirstRaceDropdown = this.AddSingleSelect<RaceTypeData>(boxWidth, 26, null, (RaceTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            DoOnFirstRaceDropdownChangeLogic();
        }, delegate(RaceTypeData Item)
        {
            // Races that the type reports as invalid for the parent node, given the influence the
            // client race requires, are labeled in light red. With no contract selected the label
            // is empty.
            if ( this.SelectedContract == null )
            {
                return "";
            }

            string color = "";
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.TypeData.GetIsFirstRaceSelectionValidForDisplay(this.SelectedContract.ParentNode, Item, this.SelectedContract.GetInfluenceRequired(this.SelectedContract.ClientRace));
            if (list.Count > 0) color = ColorMath.LightRedString;
            return color + Item.Name;
        } ) );
        // Explanations are added only for contract types that list invalid-but-not-blocking races;
        // for other types invalid races never appear, so there is nothing to explain. The tooltip
        // takes dropdown-item priority only while this dropdown is expanded.
        this.FirstRaceDropdown.SetItemMouseoverDelegate((RaceTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            if (!this.SelectedContract.TypeData.ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking) return;
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.TypeData.GetIsFirstRaceSelectionValidForDisplay(this.SelectedContract.ParentNode, Item, this.SelectedContract.GetInfluenceRequired(this.SelectedContract.ClientRace));
            if ( list.Count > 0 )
            {
                // A local buffer is used here, not workingBuffer, and the reasons are written by
                // the type data rather than the contract, with every other selection passed as
                // None.
                ZenmevelCharacterBuffer invalidBuffer = new ZenmevelCharacterBuffer();
                invalidBuffer.Add(Language.Current.GetValue("WhyFirstRelatedRaceCannotBeChosen_Header"));
                this.SelectedContract.TypeData.WriteInvalidityReasonsToBuffer( this.SelectedContract.ParentNode, MetaMapNodeType.None, NodeBuildingType.None, TechType.None, Item.Type, invalidBuffer, ContractCategory.None, this.SelectedContract.GetInfluenceRequired( this.SelectedContract.ClientRace ), list, true );
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( invalidBuffer.ToString(), ZenmevelGUIManager.Instance.ExpandedDropdown == this.FirstRaceDropdown ? TooltipLinePriorityType.DropdownItem : TooltipLinePriorityType.Normal );
            }
        } );

        // Second race labels are plain names; validity filtering happens when the list is built in
        // Helper_RepopulateSecondRaceDropdown.
        this.Dropdowns.Add( this.SecondRaceDropdown = this.AddSingleSelect<RaceTypeData>(boxWidth, 26, null, (RaceTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, 
        (RaceTypeData Item) =>
        {
            return Item.Name;
        } ) );

        this.Dropdowns.Add( this.TechDropdown = this.AddSingleSelect<TechTypeData>(boxWidth, 26, null, (TechTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(TechTypeData ItemForDisplay)
        {
            // Each tech is labeled by what the contract would report if it were chosen: current
            // choices are copied onto the contract, RelatedTechType is overridden with this item,
            // any invalidating reason turns the label light red, and the false call resets the
            // fields. This runs once per listed item, so each label costs a full validity check.
            if (ItemForDisplay == null) return "";
            if (this.SelectedContract == null) return "";
            if (this.SelectedContract.TypeData == null) return "";
            string color = "";
            this.PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedTechType = ItemForDisplay.Type;
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (list.Count > 0) color = ColorMath.LightRedString;
            this.PopulateContractDropdownRelatedFields(false);
            return Language.Current.GetValue("TechSortGroup_" + ItemForDisplay.SortGroup) + color + this.SelectedContract.TypeData.GetDropdownStringForTechSelection(this.SelectedContract.ParentNode, ItemForDisplay);
        } ) );
        // Tooltip is the sort group, name, a newline and the description, followed by invalidity
        // reasons found with the same populate, override, check and reset steps as the label.
        this.TechDropdown.SetItemMouseoverDelegate((TechTypeData ItemForMouseover) =>
        {
            if (ItemForMouseover == null) return;
            if (this.SelectedContract == null) return;
            if (this.SelectedContract.TypeData == null) return;
            // Clearing first matters because workingBuffer is static and may still hold text from
            // another delegate.
            workingBuffer.Clear();
            workingBuffer.Add(Language.Current.GetValue("TechSortGroup_" + ItemForMouseover.SortGroup));
            workingBuffer.Add(ItemForMouseover.Name);
            workingBuffer.Add("\n");
            workingBuffer.Add(ItemForMouseover.Description);

            PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedTechType = ItemForMouseover.Type;
            System.Collections.Generic.List<AbilityUseResultType> invalidatingReasons = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (invalidatingReasons.Count > 0)
                this.SelectedContract.WriteInvalidityReasonsToBuffer(workingBuffer, this.RelatedCategory, invalidatingReasons);
            PopulateContractDropdownRelatedFields(false);

            ZenmevelGUIManager.Instance.AddLineToNextTooltip(workingBuffer.ToString(), ZenmevelGUIManager.Instance.ExpandedDropdown == this.TechDropdown ? TooltipLinePriorityType.DropdownItem : TooltipLinePriorityType.Normal);
        });

        this.Dropdowns.Add( this.NodeTypeDropdown = this.AddSingleSelect<MetaMapNodeTypeData>(boxWidth, 26, null, (MetaMapNodeTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(MetaMapNodeTypeData Item)
        {
            // Same populate, override, check and reset steps as the tech label, applied to
            // RelatedNodeType.
            if (this.SelectedContract == null) return "";
            string color = "";
            this.PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedNodeType = Item.Type;
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (list.Count > 0) color = ColorMath.LightRedString;
            this.PopulateContractDropdownRelatedFields(false);
            return color + this.SelectedContract.TypeData.GetDropdownStringForNodeTypeSelection(this.SelectedContract.ParentNode, Item);
        } ) );
        this.NodeTypeDropdown.SetItemMouseoverDelegate((MetaMapNodeTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            workingBuffer.Clear();
            // The name goes through string.Format with an empty argument, so a {0} placeholder in
            // the name disappears from the tooltip.
            workingBuffer.Add(string.Format(Item.Name, ""));
            workingBuffer.Add("\n");
            workingBuffer.Add(Item.Description);

            PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedNodeType = Item.Type;
            System.Collections.Generic.List<AbilityUseResultType> invalidatingReasons = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (invalidatingReasons.Count > 0)
                this.SelectedContract.WriteInvalidityReasonsToBuffer(workingBuffer, this.RelatedCategory, invalidatingReasons);
            PopulateContractDropdownRelatedFields(false);

            ZenmevelGUIManager.Instance.AddLineToNextTooltip(workingBuffer.ToString(), ZenmevelGUIManager.Instance.ExpandedDropdown == this.NodeTypeDropdown ? TooltipLinePriorityType.DropdownItem : TooltipLinePriorityType.Normal);
        });

        this.Dropdowns.Add( this.BuildingDropdown = this.AddSingleSelect<NodeBuildingTypeData>(boxWidth, 26, null, (NodeBuildingTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(NodeBuildingTypeData Item)
        {
            // Unlike the other labels, the color is handed to
            // GetDropdownStringForBuildingSelection rather than prefixed, so the type data decides
            // where it appears.
            if (this.SelectedContract == null) return "";
            string color = "";
            this.PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedBuildingType = Item.Type;
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (list.Count > 0) color = ColorMath.LightRedString;
            this.PopulateContractDropdownRelatedFields(false);
            return  this.SelectedContract.TypeData.GetDropdownStringForBuildingSelection(color, this.SelectedContract.ParentNode, Item);
        } ) );
        this.BuildingDropdown.SetItemMouseoverDelegate((NodeBuildingTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            workingBuffer.Clear();
            // Building tooltips separate the name from the description with a blank line.
            workingBuffer.Add(Language.Current.GetValue("BuildingSortGroup_" + Item.SortGroup));
            workingBuffer.Add(Item.Name);
            workingBuffer.Add("\n\n");

            workingBuffer.Add(Item.Description);

            PopulateContractDropdownRelatedFields(true);
            this.SelectedContract.RelatedBuildingType = Item.Type;
            System.Collections.Generic.List<AbilityUseResultType> invalidatingReasons = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            if (invalidatingReasons.Count > 0)
                this.SelectedContract.WriteInvalidityReasonsToBuffer(workingBuffer, this.RelatedCategory, invalidatingReasons);
            PopulateContractDropdownRelatedFields(false);

            ZenmevelGUIManager.Instance.AddLineToNextTooltip(workingBuffer.ToString(), ZenmevelGUIManager.Instance.ExpandedDropdown == this.BuildingDropdown ? TooltipLinePriorityType.DropdownItem : TooltipLinePriorityType.Normal);
        });

        // A resource change rebuilds the number list as well, because number validity is checked
        // against the chosen resource.
        this.Dropdowns.Add( this.ResourceDropdown = this.AddSingleSelect<PlanetRawResourceTypeData>(boxWidth, 26, null, (PlanetRawResourceTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            DoRawResourceDropdownChangeLogic();
        }, delegate(PlanetRawResourceTypeData Item)
        {
            return Item.Name;
        } ) );
        this.ResourceDropdown.SetItemMouseoverDelegate((PlanetRawResourceTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Name + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
        });

        // A planet is labeled "name (owner name)"; an ID that no longer resolves to a node shows
        // as blank.
        this.Dropdowns.Add( this.PlanetDropdown = this.AddSingleSelect<int>(boxWidth, 26, null, (int a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(int Item)
        {
            if (this.SelectedContract == null) return "";
            MetaMapNode node = World.Instance.FindMetaMapNodeByID(Item);
            if (node == null) return "";
            return node.Name + " (" + node.Owner.Name + ")";
        } ) );

        this.Dropdowns.Add( this.AcutianIndustryDropdown = this.AddSingleSelect<AcutianIndustryType>(boxWidth, 26, null, (AcutianIndustryType a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, (AcutianIndustryType Item) =>
        {
            if (this.SelectedContract == null) return "";
            // Industry labels come from the localization key "AcutianIndustryType_" plus the enum
            // name.
            return Language.Current.GetValue("AcutianIndustryType_" + Item);
        } ) );

        this.Dropdowns.Add( this.AndorPartyDropdown = this.AddSingleSelect<AndorPartyType>(boxWidth, 26, null, (AndorPartyType a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, (AndorPartyType Item) =>
        {
            if (this.SelectedContract == null) return "";
            return Language.Current.GetValue("AndorPartyType_" + Item);
        } ) );
        this.AndorPartyDropdown.SetItemMouseoverDelegate((AndorPartyType Item) =>
        {
            if (this.SelectedContract == null) return;
            // The party tooltip reads the party name key and the same key with "_Desc" appended.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("AndorPartyType_" + Item) +"\n"+Language.Current.GetValue("AndorPartyType_" + Item+"_Desc"), TooltipLinePriorityType.DropdownItem);
        });

        this.Dropdowns.Add( this.DiseaseDropdown = this.AddSingleSelect<DiseaseTypeData>(boxWidth, 26, null, (DiseaseTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(DiseaseTypeData Item)
        {
            if (this.SelectedContract == null) return "";
            return Item.Name;
        } ) );

        this.Dropdowns.Add( this.EvidenceDropdown = this.AddSingleSelect<EvidenceTypeData>(boxWidth, 26, null, (EvidenceTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(EvidenceTypeData Item)
        {
            if (this.SelectedContract == null) return "";
            return Item.Name;
        } ) );
        this.EvidenceDropdown.SetItemMouseoverDelegate((EvidenceTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Name + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
        });

        // A bribe change rebuilds the number list, because number validity also depends on the
        // chosen bribe.
        this.Dropdowns.Add( this.BribeItemDropdown = this.AddSingleSelect<BribeTypeData>(boxWidth, 26, null, (BribeTypeData a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            DoBribeItemDropdownChangeLogic();
        }, delegate(BribeTypeData Item)
        {
            if (this.SelectedContract == null) return "";
            // Buy contracts show the item's effectiveness for the seller race and its buy price,
            // sell contracts show the sell price, and every other contract type shows just the
            // name.
            switch ( this.SelectedContract.TypeData.Type )
            {
                case ContractType.BuyBribeItem_Acutians:
                case ContractType.BuyBribeItem_Boarines:
                case ContractType.BuyBribeItem_Burlusts:
                case ContractType.BuyBribeItem_Evucks:
                case ContractType.BuyBribeItem_Peltians:
                case ContractType.BuyBribeItem_Thoraxians:
                case ContractType.BuyBribeItem_Skylaxians:
                    // Only the effectiveness entry for the race named by the contract type is
                    // read; for example, BuyBribeItem_Evucks reads Effectiveness[RaceType.Evuck].
                    int effectiveness = 0;
                    switch ( this.SelectedContract.TypeData.Type )
                    {
                        case ContractType.BuyBribeItem_Acutians:
                            effectiveness = Item.Effectiveness[RaceType.Acutian];
                            break;
                        case ContractType.BuyBribeItem_Boarines:
                            effectiveness = Item.Effectiveness[RaceType.Boarine];
                            break;
                        case ContractType.BuyBribeItem_Burlusts:
                            effectiveness = Item.Effectiveness[RaceType.Burlust];
                            break;
                        case ContractType.BuyBribeItem_Evucks:
                            effectiveness = Item.Effectiveness[RaceType.Evuck];
                            break;
                        case ContractType.BuyBribeItem_Peltians:
                            effectiveness = Item.Effectiveness[RaceType.Peltian];
                            break;
                        case ContractType.BuyBribeItem_Thoraxians:
                            effectiveness = Item.Effectiveness[RaceType.Thoraxian];
                            break;
                        case ContractType.BuyBribeItem_Skylaxians:
                            effectiveness = Item.Effectiveness[RaceType.Skylaxian];
                            break;
                    }
                    // For effectiveness 3 and a buy price of 12500 that the player can't cover,
                    // the label becomes "3: [#ff0000]Name [#cccccc](12,500)"; the "#,##0" format
                    // adds thousands separators.
                    string ToReturn = effectiveness + ": ";
                    if (Item.BuyPrice > World.Instance.Credit) ToReturn += "[#ff0000]";
                    ToReturn += Item.Name;
                    ToReturn += " [#cccccc](" + Item.BuyPrice.ToString("#,##0") + ")";
                    return ToReturn;
                case ContractType.SellBribeItem:
                    // Sell labels show the sell price and never the red affordability tag.
                    ToReturn = Item.Name;
                    ToReturn += " [#cccccc](" + Item.SellPrice.ToString("#,##0") + ")";
                    return ToReturn;
                default:
                    return Item.Name;
            }
        } ) );
        this.BribeItemDropdown.SetItemMouseoverDelegate((BribeTypeData Item) =>
        {
            if (this.SelectedContract == null) return;
            // The bribe tooltip uses the generalized description, not per-race details.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.Name + "\n" + Item.GeneralizedDescription, TooltipLinePriorityType.DropdownItem);
        });

        this.Dropdowns.Add( this.NumberDropdown = this.AddSingleSelect<int>(boxWidth, 26, null, (int a) =>
        {
            if ( this.SelectedContract == null )
            {
                return;
            }
            Helper_RefreshSecondaryDescription();
        }, delegate(int Item)
        {
            if (this.SelectedContract == null) return "";
            string suffix = this.SelectedContract.TypeData.NumberSelectionSuffix;
            // The label is the number with the contract type's NumberSelectionSuffix appended
            // directly.
            return Item + suffix;
        } ) );
        // The dropdown column ends here; an empty label and another column break come before the
        // info panel column.
        this.EndLayoutColumnAndStartAnother();

        this.AddLabel(20, 20, "");
        this.EndLayoutColumnAndStartAnother();
        this.AddLabel(10, 10, "");

        // The info panel is 380 px wide and 12 px shorter than the contract list, whose height was
        // fixed above.
        this.SelectedContractInfoLines = this.AddButtonTextlineSet(380, Mathf.RoundToInt(this.ContractButtons.childBounds.height - 12), null, null);
        this.BeginRow();
        // The spacer and GO button share a row; Helper_RefreshSecondaryDescription later moves
        // both down under the credit label.
        this.SpacerLabel = this.AddLabel(260, 26, "");
        this.StartContractButton = this.AddButton(130, 26, "GO", (bool a) =>
        {
            // Checks each parameter the type requires in a fixed order and stops at the first
            // missing or invalid one with a localized popup. Tech, node type, building and first
            // race are also checked for validity; the remaining parameters are only checked for
            // presence.
            if (this.SelectedContract == null) return;
            if (this.SelectedContract.TypeData.RequiresTechSelection)
            {
                if (this.TechDropdown.GetSelectedItem() == null)
                {
                    Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoTechSelected"));
                    return;
                }
                else
                {
                    if (this.SelectedContract.TypeData.GetIsTechSelectionValidForExecution(this.SelectedContract.ParentNode, this.TechDropdown.GetSelectedItem()).Count > 0)
                    {
                        Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_TechSelectedNotValid"));
                        return;
                    }
                }
            }
            if (this.SelectedContract.TypeData.RequiresNodeTypeSelection)
            {
                if (this.NodeTypeDropdown.GetSelectedItem() == null)
                {
                    Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoOutpostTypeSelected"));
                    return;
                }
                else
                {
                    if (this.SelectedContract.TypeData.GetIsNodeTypeSelectionValidForExecution(this.SelectedContract.ParentNode, this.NodeTypeDropdown.GetSelectedItem()).Count > 0)
                    {
                        Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_OutpostTypeSelectedNotValid"));
                        return;
                    }
                }
            }
            if (this.SelectedContract.TypeData.RequiresBuildingTypeSelection)
            {
                if (this.BuildingDropdown.GetSelectedItem() == null)
                {
                    Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoBuildingSelected"));
                    return;
                }
                else
                {
                    if (this.SelectedContract.TypeData.GetIsBuildingTypeSelectionValidForExecution(this.SelectedContract.ParentNode, this.BuildingDropdown.GetSelectedItem()).Count > 0)
                    {
                        Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_BuildingSelectedNotValid"));
                        return;
                    }
                }
            }
            // Planet presence is tested by resolving the stored ID, so an ID that no longer maps
            // to a node counts as no selection.
            if (this.SelectedContract.TypeData.RequiresResourceSelection)       { if (this.ResourceDropdown.GetSelectedItem() == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoResourceSelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresPlanetSelection)         { if (World.Instance.FindMetaMapNodeByID(this.PlanetDropdown.GetSelectedItem()) == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoPlanetSelected")); return; } }
            if ( this.SelectedContract.TypeData.RequiresFirstRaceSelection )
            {
                if (this.FirstRaceDropdown.GetSelectedItem() == null)
                {
                    Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoRaceSelected"));
                    return;
                }
                else
                {
                    System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.TypeData.GetIsFirstRaceSelectionValidForDisplay(this.SelectedContract.ParentNode, this.FirstRaceDropdown.GetSelectedItem(), this.SelectedContract.GetInfluenceRequired(this.SelectedContract.ClientRace));
                    if (list.Count > 0)
                    {
                        Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_RaceSelectedNotValid"));
                        return;
                    }
                }
            }
            if (this.SelectedContract.TypeData.RequiresSecondRaceSelection) { if (this.SecondRaceDropdown.GetSelectedItem() == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoSecondRaceSelected")); return; } }
            // The enum dropdowns use None as their empty value and the number dropdown uses 0, so
            // those are the values compared here.
            if (this.SelectedContract.TypeData.RequiresAcutianIndustrySelection) { if (this.AcutianIndustryDropdown.GetSelectedItem() == AcutianIndustryType.None) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoAcutianIndustrySelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresAndorPartySelection) { if (this.AndorPartyDropdown.GetSelectedItem() == AndorPartyType.None) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoAndorPartySelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresDiseaseSelection)        { if (this.DiseaseDropdown.GetSelectedItem() == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoDiseaseSelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresEvidenceSelection)       { if (this.EvidenceDropdown.GetSelectedItem() == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoEvidenceSelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresBribeItemSelection)      { if (this.BribeItemDropdown.GetSelectedItem() == null) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoBribeSelected")); return; } }
            if (this.SelectedContract.TypeData.RequiresNumberSelection) { if (this.NumberDropdown.GetSelectedItem() == 0) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_NoNumberSelected")); return; } }

            // Final check with every chosen parameter on the contract, which catches reasons that
            // no single dropdown check covers. The fields are reset straight after so the contract
            // doesn't keep them. One reason gives the singular message; three give the plural
            // message formatted with 3.
            this.PopulateContractDropdownRelatedFields(true);
            int reasonCount = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory).Count;
            this.PopulateContractDropdownRelatedFields(false);
            if (reasonCount > 0)
            { //This helps us quickly figure out what went wrong with one of these alerts
                if (reasonCount == 1) { Game.Instance.ShowPopup("", Language.Current.GetValue("ContractExecuteInvalid_OtherReasons_Singular")); return; }
                else { Game.Instance.ShowPopup("", string.Format(Language.Current.GetValue("ContractExecuteInvalid_OtherReasons_Plural"), reasonCount)); return; }
            }

            // Read once here so the race used for the ability matches the one that was just
            // validated.
            RaceType firstRace = this.FirstRaceDropdown.GetSelectedItem() == null ? RaceType.None : this.FirstRaceDropdown.GetSelectedItem().Type;

            // Ironman games skip this autosave.
            if ( !World.Instance.IsIronman )
            {
                //This autosave is important for contracts; if they do bad updates to the save, this indicates that.
                SaveGameWindow.Instance.DoSave( "AutosaveJustBeforeStartingContract", true, false );
            }

            // The ability identifies the contract by PrimaryKeyID in IntMagnitude and carries
            // every dropdown value, with None or the dropdown's raw value where nothing applies;
            // the planet's node ID goes into OriginPoint.Y.
            QueuedAbilityUse ability = QueuedAbilityUse.Create( AbilityType.StartContract );
            ability.IntMagnitude = this.SelectedContract.PrimaryKeyID;
            // When the type needs no tech choice, the contract's own RelatedTechType is passed on
            // instead of the hidden dropdown's value.
            if (!this.SelectedContract.TypeData.RequiresTechSelection) ability.RelatedTech = this.SelectedContract.RelatedTechType; else ability.RelatedTech = this.TechDropdown.GetSelectedItem() == null ? TechType.None : this.TechDropdown.GetSelectedItem().Type;
            ability.RelatedNodeType = this.NodeTypeDropdown.GetSelectedItem() == null ? MetaMapNodeType.None : this.NodeTypeDropdown.GetSelectedItem().Type;
            ability.RelatedBuilding = this.BuildingDropdown.GetSelectedItem() == null ? NodeBuildingType.None : this.BuildingDropdown.GetSelectedItem().Type;
            ability.RelatedResource = this.ResourceDropdown.GetSelectedItem() == null ? PlanetRawResourceType.None : this.ResourceDropdown.GetSelectedItem().Type;
            ability.OriginPoint.Y = this.PlanetDropdown.GetSelectedItem();
            ability.RelatedFirstRace = firstRace;
            ability.RelatedSecondRace = this.SecondRaceDropdown.GetSelectedItem() == null ? RaceType.None : this.SecondRaceDropdown.GetSelectedItem().Type;
            ability.RelatedIndustry = this.AcutianIndustryDropdown.GetSelectedItem();
            ability.RelatedParty = this.AndorPartyDropdown.GetSelectedItem();
            ability.RelatedDisease = this.DiseaseDropdown.GetSelectedItem() == null ? DiseaseType.None : this.DiseaseDropdown.GetSelectedItem().Type;
            ability.RelatedEvidenceType = this.EvidenceDropdown.GetSelectedItem() == null ? EvidenceType.None : this.EvidenceDropdown.GetSelectedItem().Type;
            ability.RelatedBribeType = this.BribeItemDropdown.GetSelectedItem() == null ? BribeType.None : this.BribeItemDropdown.GetSelectedItem().Type;
            ability.RelatedContractQuantity = this.NumberDropdown.GetSelectedItem();

            Game.Instance.QueueAbilityUse( ability );

            // Recorded so Refresh can hide the window after a federation deal action.
            LastStartedContractType = this.SelectedContract.TypeData.Type;

            // Non-combat missions keep this window open and repopulate it. In the other branch the
            // argument always evaluates to true, so Close suppresses reopening PoliticsWindow.
            if (this.SelectedContract.TypeData.IsNonCombatMission) Refresh();
            else Close(!this.SelectedContract.TypeData.IsNonCombatMission); //maintain the politics screen if and only if it is a non-combat dispatch
        });
        this.EndRow();

        // Text and tooltip for this label are chosen each frame in SubclassPreRender.
        this.CurrentCreditLabel = this.AddLabel( 300, 20, "", BitmapFontType.EarthADGradient, 14 );
        this.SetFromControls();
        this.CenterWindow();
        // The window is centered and then its top is set 5 px below the window box's y;
        // SubclassPreRender repeats this each frame with 15 px.
        this.SetY(Mathf.RoundToInt(this.windowBoxBounds.y+5));
    }
    #endregion
    #region CloseAndCheckingForShowOrRefreshAndPopulateData
    public void Close( bool SuppressPoliticalReopenCheck )
    {
        // Worked out before ShouldBeDrawnNextGUIFrame is cleared. PoliticsWindow reopens only if
        // this window was showing, it wasn't opened as the normal contracts screen, no combat is
        // running and the caller did not suppress it. The Cancel key and both close clicks pass
        // false.
        bool needsToReopen = this.ShouldBeDrawnNextGUIFrame && !this.InNormalContractsMode && World.Instance.CurrentCombat == null && !SuppressPoliticalReopenCheck;

        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame(); //We do this, because all the pointers in here are worthless after the battle

        if ( needsToReopen )
        {
            PoliticsWindow.Instance.Show();
        }
    }

    protected override bool SubclassPreRender()
    {
        // Without a docked home fleet this returns false and skips all layout and label updates.
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( false, false );
        if ( dockedNode == null )
        {
            return false;
        }

        // GO is visible and clickable only when a contract is selected and reports no invalidating
        // reasons with the current dropdown values applied.
        bool canExecute = false;
        if ( this.SelectedContract != null )
        {
            PopulateContractDropdownRelatedFields(true);
            System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
            PopulateContractDropdownRelatedFields(false);
            if ( list.Count <= 0 )
            {
                canExecute = true;
            }
        }
        this.StartContractButton.IsVisible = this.StartContractButton.IsEnabled = canExecute;

        int sumOfVisibleDropdowns = 0;
        // The first dropdown's y is read before the loop and anchors the stack even when that
        // dropdown is hidden. Visible dropdowns follow with a 2 px gap, so three visible 26 px
        // dropdowns starting at 100 sit at 100, 128 and 156.
        float yForFollowingDropdown = this.Dropdowns[0].childBounds.y;
        for ( int i = 0; i < this.Dropdowns.Count; i++ )
        {
            AbstractZenmevelControl control = this.Dropdowns[i];
            if ( !control.IsVisible )
            {
                continue;
            }
            this.Dropdowns[i].childBounds.y = yForFollowingDropdown;
            yForFollowingDropdown += this.Dropdowns[i].childBounds.height + 2;
            sumOfVisibleDropdowns++;
        }

        // Outside the Normal category, a Peltian owner shows the node's voting proxies and a
        // Burlust owner shows warlord leverage; every other case shows the player's credit.
        if (this.RelatedCategory != ContractCategory.Normal && dockedNode.Owner.Type == RaceType.Peltian)
        {
            this.CurrentCreditLabel.SetText(string.Format(Language.Current.GetValue("CurrentVotingProxies"), dockedNode.PeltianVotingProxies.ToString( "#,##0" )));
            this.CurrentCreditLabel.SetMouseoverDelegate(() =>
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ContractScreenExplanation_VotingProxies"), TooltipLinePriorityType.Normal);
            });
        }
        else if (this.RelatedCategory != ContractCategory.Normal && dockedNode.Owner.Type == RaceType.Burlust)
        {
            string firstStringParamForCategory = "";
            int leverage = 0;
            // If the category has no warlord, the label shows leverage 0 and an empty name.
            Alien potentialWarlord = dockedNode.GetWarlordForCategory(this.RelatedCategory);
            if (potentialWarlord != null)
            {
                firstStringParamForCategory = potentialWarlord.Name;
                leverage = potentialWarlord.Leverage;
            }
            this.CurrentCreditLabel.SetText(string.Format(Language.Current.GetValue("CurrentLeverage"), leverage.ToString("#,##0"), firstStringParamForCategory));
            this.CurrentCreditLabel.SetMouseoverDelegate(()=> {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ContractScreenExplanation_Leverage"), TooltipLinePriorityType.Normal);
            });
        }
        else
        {
            this.CurrentCreditLabel.SetText(string.Format(Language.Current.GetValue("CurrentCredit"), World.Instance.Credit.ToString( "#,##0" )));
            this.CurrentCreditLabel.SetMouseoverDelegate(() =>
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ContractScreenExplanation_Credit"), TooltipLinePriorityType.Normal);
            });
        }

        // Layout is recomputed from the controls each frame because dropdown positions and the
        // info panel height change with the selection.
        this.SetFromControls(0, 0, true);
        this.CenterWindow();
        this.SetY(Mathf.RoundToInt(this.windowBoxBounds.y+15));
        return base.SubclassPreRender();
    }

    /// <summary>
    /// You can call this on sustained basis
    /// </summary>
    public void Show( ContractCategory Category, ContractDivision RelatedDivision, bool InNormalContractsMode )
    {
        // Builds the controls on first use. Without a docked node the call returns before any
        // state changes, so the window stays as it was.
        if (!base.HasInitialized)
        {
            this.Init();
        }
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( false, false );
        if (dockedNode == null)
        {
            return;
        }
        // Category, division and mode must be set before PopulateData, which uses them to filter
        // contracts and build the header.
        this.RelatedCategory = Category;
        this.RelatedDivision = RelatedDivision;
        this.InNormalContractsMode = InNormalContractsMode;
        this.PopulateData();
        this.ShouldBeDrawnNextGUIFrame = true;
        // The first-open notification fires once per division and is skipped for a
        // betrayal-controlled owner race; the division stays unmarked in that case, so it can fire
        // on a later visit.
        if (RelatedDivision != ContractDivision.None && !World.Instance.HasPlayerOpenedContractsScreen[RelatedDivision] && !dockedNode.Owner.State.IsBetrayalControlledRace)
        {
            World.Instance.HasPlayerOpenedContractsScreen[RelatedDivision] = true;
            NotificationTypeData.Hook_FirstTimeContractsScreen(dockedNode, RelatedDivision);
        }
        // Contracts are also asked to repopulate through the ability queue, separate from the
        // immediate PopulateData above.
        Game.Instance.QueueAbilityUse(QueuedAbilityUse.Create(AbilityType.RepopulateContracts));
    }

    /// <summary>
    /// Careful how you call this! We can use this ONLY on refresh situations.
    /// </summary>
    public void Refresh()
    {
        // After creating or joining a federation deal the window is hidden instead of refreshed;
        // hiding it this way leaves its state and the PoliticsWindow check in Close untouched.
        if (LastStartedContractType.GetData().IsFederationCreateNewDeal || LastStartedContractType.GetData().IsFederationJoinExistingDeal)
        {
            ShouldBeDrawnNextGUIFrame = false; //close it after any action relative to forming new political deals
            return;
        }
        this.PopulateData();
        Game.Instance.QueueAbilityUse(QueuedAbilityUse.Create(AbilityType.RepopulateContracts));
    }

    /// <summary>
    /// Rebuilds the header, the filtered and colored contract list, and every dropdown for the
    /// current selection. Dropdowns are rebuilt in an order where a list that filters on another
    /// dropdown comes after it, and the description is refreshed last, once all values are in
    /// place.
    /// </summary>
    private void PopulateData()
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( false, false );
        if ( dockedNode == null )
        {
            return;
        }

        //determine if we're filtering to just one deal group from a conglomerated race
        AcutianIndustryType relatedIndustry = AcutianIndustryType.None;
        // Acutian and Andor owners split their deals by industry or party; the category picks
        // which one, and None means no such split applies.
        if ( dockedNode.Owner.Type == RaceType.Acutian )
        {
            relatedIndustry = World.Instance.GetAcutianIndustryTypeForContractCategory(this.RelatedCategory);
        }
        AndorPartyType relatedParty = AndorPartyType.None;
        if ( dockedNode.Owner.Type == RaceType.Andor )
        {
            relatedParty = World.Instance.GetAndorPartyForContractCategory(this.RelatedCategory);
        }

        // The header uses the industry name, then the party name, then the category name outside
        // Normal, and otherwise the division name; each localized string gets the category's first
        // parameter as {0}.
        string firstStringParamForCategory = PoliticsWindow.GetFirstStringParamForCategory( dockedNode, this.RelatedCategory );
        if ( relatedIndustry != AcutianIndustryType.None )
        {
            this.headerText = string.Format( Language.Current.GetValue( "AcutianIndustryType_" + relatedIndustry ), firstStringParamForCategory );
        }
        else if ( relatedParty != AndorPartyType.None )
        {
            this.headerText = string.Format( Language.Current.GetValue( "AndorPartyType_" + relatedParty ), firstStringParamForCategory );
        }
        else if ( this.RelatedCategory != ContractCategory.Normal )
        {
            this.headerText = string.Format( Language.Current.GetValue( "ContractCategory_" + this.RelatedCategory ), firstStringParamForCategory );
        }
        else
        {
            this.headerText = string.Format( Language.Current.GetValue( "ContractDivision_" + this.RelatedDivision ), firstStringParamForCategory );
        }

        // add all contracts (or political deals) to the buttons
        this.ContractButtons.ClearItems();
        // Ordered by SortAndDisplay, then by type name. The sort is applied to
        // dockedNode.Contracts itself, so the loop below and ResetSelectedContract see this order.
        dockedNode.Contracts.Sort((Contract s1, Contract s2) =>
        {
            int sortCompare = s1.TypeData.SortAndDisplay.CompareTo(s2.TypeData.SortAndDisplay);
            if (sortCompare != 0) return sortCompare;
            sortCompare = s1.TypeData.Name.CompareTo(s2.TypeData.Name);
            return sortCompare;
        });
        for ( int i = 0; i < dockedNode.Contracts.Count; i++ )
        {
            Contract contract = dockedNode.Contracts[i];
            // With an industry set, a contract is listed if it has a positive base credit cost for
            // that industry or ignores industry restrictions; the category is not compared in this
            // branch.
            if ( relatedIndustry != AcutianIndustryType.None )
            {
                if ( contract.TypeData.AcutianBaseCreditCosts[relatedIndustry] <= 0 && !contract.TypeData.IgnoresAcutianIndustryAndBoarinePriorityRestrictions )
                {
                    continue;
                }
            }
            else if ( relatedParty != AndorPartyType.None )
            {
                // With a party set, only contracts whose RequiredParties include that party are
                // listed.
                if ( !contract.TypeData.RequiredParties.Contains(relatedParty) )
                {
                    continue;
                }
            }
            else if ( contract.TypeData.Category != this.RelatedCategory )
            {
                continue;
            }
            else if (RelatedDivision != ContractDivision.None && contract.TypeData.Division != RelatedDivision) continue;

            // Valid rows are white, or yellow when selected. Invalid rows are light red, or strong
            // red when selected, unless any reason hides the contract from the list entirely.
            string colorTag = "[#ffffff]";
            System.Collections.Generic.List<AbilityUseResultType> invalidatingReasons = contract.CheckForInvalidatingReasons(this.RelatedCategory);
            bool doNotInclude = false;
            if ( invalidatingReasons.Count > 0 )
            {
                colorTag = "[#ff5f5f]";
                if ( this.SelectedContract == contract )
                {
                    colorTag = "[#ff0000]";
                }
                doNotInclude = false;
                for ( int j = 0; j < invalidatingReasons.Count; j++ )
                {
                    if ( contract.TypeData.GetShouldInvalidatingReasonPreventDisplayAtAll(invalidatingReasons[j]) )
                    {
                        doNotInclude = true;
                        break;
                    }
                }
                if ( doNotInclude )
                {
                    continue;
                }
            }
            else
            {
                if ( this.SelectedContract == contract )
                {
                    colorTag = "[#fbff8b]";
                }
            }

            this.ContractButtons.AddItem( new ContractDisplayLineItem( contract, colorTag ) );
        }
        // Tech and node type are rebuilt first; tech is rebuilt again after the first race changes
        // below.
        this.Helper_RepopulateTechDropdown();
        this.Helper_RepopulateNodeTypeDropdown();

        // add all the nodebuilding types to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresBuildingTypeSelection)
        {
            this.BuildingDropdown.SetItems(null);
            this.BuildingDropdown.IsEnabled = this.BuildingDropdown.IsVisible = false;
        }
        else
        {
            // Each rebuild saves the current choice before clearing, re-adds only entries valid
            // for display at the docked node, restores the saved choice and then applies
            // SetSelectionToFirstItemIfCurrentlyNull. The same steps repeat for every dropdown
            // below.
            NodeBuildingTypeData selectedBuilding = this.BuildingDropdown.GetSelectedItem();
            this.BuildingDropdown.SetItems(null);
            for (int i = 0; i < NodeBuildingTypeData.ListByAlpha.Count; i++)
            {
                if (NodeBuildingTypeData.ListByAlpha[i] == null) continue;
                if (!this.SelectedContract.TypeData.GetIsBuildingTypeSelectionValidForDisplay(dockedNode, NodeBuildingTypeData.ListByAlpha[i])) continue;
                this.BuildingDropdown.AddItem(NodeBuildingTypeData.ListByAlpha[i]);
            }
            this.BuildingDropdown.IsEnabled = this.BuildingDropdown.IsVisible = true;
            BuildingDropdown.SetSelectedItem(selectedBuilding);
            BuildingDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }


        // add all the planetary resource types to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresResourceSelection)
        {
            this.ResourceDropdown.SetItems(null);
            this.ResourceDropdown.IsEnabled = this.ResourceDropdown.IsVisible = false;
        }
        else
        {
            PlanetRawResourceTypeData selectedResource = this.ResourceDropdown.GetSelectedItem();
            this.ResourceDropdown.SetItems(null);
            // Resource types are walked from Cesium up to Length, which serves as the end marker.
            for (PlanetRawResourceType typeLoop = PlanetRawResourceType.Cesium; typeLoop < PlanetRawResourceType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsResourceSelectionValidForDisplay(dockedNode, typeLoop.GetData())) continue;
                this.ResourceDropdown.AddItem(typeLoop.GetData());
            }
            this.ResourceDropdown.IsEnabled = this.ResourceDropdown.IsVisible = true;
            ResourceDropdown.SetSelectedItem(selectedResource);
            ResourceDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
        // This runs whether or not the resource dropdown is shown, so the number list and
        // description are refreshed at this point either way.
        DoRawResourceDropdownChangeLogic();

        // add all the planets in the galaxy to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresPlanetSelection)
        {
            this.PlanetDropdown.SetItems(null);
            this.PlanetDropdown.IsEnabled = this.PlanetDropdown.IsVisible = false;
        }
        else
        {
            // The saved planet is a node ID, not a reference, so it is restored by value after the
            // list is rebuilt from World.Instance.DoForPlanets.
            int selectedPlanet = this.PlanetDropdown.GetSelectedItem();
            this.PlanetDropdown.SetItems(null);
            World.Instance.DoForPlanets(planet =>
            {
                if (!this.SelectedContract.TypeData.GetIsPlanetSelectionValidForDisplay(dockedNode, planet)) return;
                this.PlanetDropdown.AddItem(planet.PrimaryKeyID);
            });
            this.PlanetDropdown.IsEnabled = this.PlanetDropdown.IsVisible = true;
            PlanetDropdown.SetSelectedItem(selectedPlanet);
            PlanetDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }

        // add all the races to the race dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresFirstRaceSelection)
        {
            this.FirstRaceDropdown.SetItems(null);
            this.FirstRaceDropdown.IsEnabled = this.FirstRaceDropdown.IsVisible = false;
        }
        else
        {
            RaceTypeData selectedRace = this.FirstRaceDropdown.GetSelectedItem(); ;
            this.FirstRaceDropdown.SetItems(null);
            // A race the type reports as invalid is still listed only if the type shows
            // invalid-but-not-blocking options and none of its reasons are blocking; such races
            // then get the light red label.
            for (RaceType typeLoop = RaceType.Acutian; typeLoop < RaceType.Length; typeLoop++)
            {
                System.Collections.Generic.List<AbilityUseResultType> invalidityList = this.SelectedContract.TypeData.GetIsFirstRaceSelectionValidForDisplay(dockedNode, typeLoop.GetData(), this.SelectedContract.GetInfluenceRequired( this.SelectedContract.ClientRace) );
                if ( invalidityList.Count > 0 )
                {
                    if ( !this.SelectedContract.TypeData.ShouldShowFirstRelatedRaceOptionsIfInvalidButNotBlocking )
                    {
                        continue;
                    }
                    if ( this.SelectedContract.TypeData.CheckForBlockingReasons( invalidityList ) )
                    {
                        continue;
                    }
                }
                this.FirstRaceDropdown.AddItem(typeLoop.GetData());
            }
            this.FirstRaceDropdown.IsEnabled = this.FirstRaceDropdown.IsVisible = true;
            FirstRaceDropdown.SetSelectedItem(selectedRace);
            FirstRaceDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
        // Called after the first race list is final, since the second race, tech and number lists
        // all filter on the chosen first race.
        DoOnFirstRaceDropdownChangeLogic();
        // The second race list is rebuilt once more with the same first race after the cascade
        // above.
        Helper_RepopulateSecondRaceDropdown();

        // add all the acutian industry types to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresAcutianIndustrySelection)
        {
            this.AcutianIndustryDropdown.SetItems(null);
            this.AcutianIndustryDropdown.IsEnabled = this.AcutianIndustryDropdown.IsVisible = false;
        }
        else
        {
            AcutianIndustryType selectedIndustry = this.AcutianIndustryDropdown.GetSelectedItem();
            this.AcutianIndustryDropdown.SetItems(null);
            // Industries are walked from Transportation up to Length, which serves as the end
            // marker.
            for (AcutianIndustryType typeLoop = AcutianIndustryType.Transportation; typeLoop < AcutianIndustryType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsIndustrySelectionValidForDisplay(dockedNode, typeLoop)) continue;
                this.AcutianIndustryDropdown.AddItem(typeLoop);
            }
            this.AcutianIndustryDropdown.IsEnabled = this.AcutianIndustryDropdown.IsVisible = true;
            AcutianIndustryDropdown.SetSelectedItem(selectedIndustry);
            AcutianIndustryDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }

        // add all the andor parties to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresAndorPartySelection)
        {
            this.AndorPartyDropdown.SetItems(null);
            this.AndorPartyDropdown.IsEnabled = this.AndorPartyDropdown.IsVisible = false;
        }
        else
        {
            AndorPartyType selectedParty = this.AndorPartyDropdown.GetSelectedItem();
            this.AndorPartyDropdown.SetItems(null);
            // Parties are walked from Roboticists up to Length, which serves as the end marker.
            for (AndorPartyType typeLoop = AndorPartyType.Roboticists; typeLoop < AndorPartyType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsPartySelectionValidForDisplay(dockedNode, typeLoop)) continue;
                this.AndorPartyDropdown.AddItem(typeLoop);
            }
            this.AndorPartyDropdown.IsEnabled = this.AndorPartyDropdown.IsVisible = true;
            AndorPartyDropdown.SetSelectedItem(selectedParty);
            AndorPartyDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }

        // add all the diseases to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresDiseaseSelection)
        {
            this.DiseaseDropdown.SetItems(null);
            this.DiseaseDropdown.IsEnabled = this.DiseaseDropdown.IsVisible = false;
        }
        else
        {
            DiseaseTypeData selectedDisease = this.DiseaseDropdown.GetSelectedItem();
            this.DiseaseDropdown.SetItems(null);
            for (DiseaseType typeLoop = DiseaseType.MaggotPox; typeLoop < DiseaseType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsDiseaseSelectionValidForDisplay(dockedNode, typeLoop.GetData())) continue;
                this.DiseaseDropdown.AddItem(typeLoop.GetData());
            }
            this.DiseaseDropdown.IsEnabled = this.DiseaseDropdown.IsVisible = true;
            DiseaseDropdown.SetSelectedItem(selectedDisease);
            DiseaseDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }

        // add all the evidences to the dropdown
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresEvidenceSelection)
        {
            this.EvidenceDropdown.SetItems(null);
            this.EvidenceDropdown.IsEnabled = this.EvidenceDropdown.IsVisible = false;
        }
        else
        {
            EvidenceTypeData selectedEvidence = this.EvidenceDropdown.GetSelectedItem();
            this.EvidenceDropdown.SetItems(null);
            for (EvidenceType typeLoop = EvidenceType.EvidenceOfBetrayal; typeLoop < EvidenceType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsEvidenceSelectionValidForDisplay(dockedNode, typeLoop.GetData())) continue;
                this.EvidenceDropdown.AddItem(typeLoop.GetData());
            }
            this.EvidenceDropdown.IsEnabled = this.EvidenceDropdown.IsVisible = true;
            EvidenceDropdown.SetSelectedItem(selectedEvidence);
            EvidenceDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }

        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresBribeItemSelection)
        {
            this.BribeItemDropdown.SetItems(null);
            this.BribeItemDropdown.IsEnabled = this.BribeItemDropdown.IsVisible = false;
        }
        else
        {
            BribeTypeData selectedBribe = this.BribeItemDropdown.GetSelectedItem();
            this.BribeItemDropdown.SetItems(null);
            // The name-sorted list is the default; buy contracts switch to that race's list,
            // indexed by (int)RaceType.
            System.Collections.Generic.List<BribeTypeData> target = BribeTypeData.SortedByName;
            switch ( this.SelectedContract.TypeData.Type )
            {
                case ContractType.BuyBribeItem_Acutians: target = BribeTypeData.SortedByRace[(int)RaceType.Acutian]; break;
                case ContractType.BuyBribeItem_Boarines: target = BribeTypeData.SortedByRace[(int)RaceType.Boarine]; break;
                case ContractType.BuyBribeItem_Burlusts: target = BribeTypeData.SortedByRace[(int)RaceType.Burlust]; break;
                case ContractType.BuyBribeItem_Evucks: target = BribeTypeData.SortedByRace[(int)RaceType.Evuck]; break;
                case ContractType.BuyBribeItem_Peltians: target = BribeTypeData.SortedByRace[(int)RaceType.Peltian]; break;
                case ContractType.BuyBribeItem_Thoraxians: target = BribeTypeData.SortedByRace[(int)RaceType.Thoraxian]; break;
                case ContractType.BuyBribeItem_Skylaxians: target = BribeTypeData.SortedByRace[(int)RaceType.Skylaxian]; break;
            }
            for (int i = 0; i < target.Count; i++)
            {
                if (!this.SelectedContract.TypeData.GetIsBribeItemSelectionValidForDisplay( dockedNode, target[i])) continue;
                this.BribeItemDropdown.AddItem(target[i]);
            }
            this.BribeItemDropdown.IsEnabled = this.BribeItemDropdown.IsVisible = true;
            BribeItemDropdown.SetSelectedItem(selectedBribe);
            BribeItemDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
        DoBribeItemDropdownChangeLogic();

        // Final number list and description, built now that every other dropdown holds its final
        // value.
        this.Helper_RepopulateNumberDropdown();
        this.Helper_RefreshSecondaryDescription();

        // change the button text to the appropriate string
        if ( this.SelectedContract != null )
        {
            // The button text comes from the key built from the type's DealExecutionType; with
            // nothing selected the previous text is kept.
            this.StartContractButton.SetText( Language.Current.GetValue("ContractDealExecutionType_" + this.SelectedContract.TypeData.DealExecutionType + "_ButtonText") );
        }
    }

    /// <summary>
    /// Writes the selected contract's primary description, type description, previewed result and
    /// invalidity reasons into the info panel, then positions the credit label, spacer and GO
    /// button below it. With no contract or type data the panel is emptied and only the layout
    /// runs.
    /// </summary>
    private void Helper_RefreshSecondaryDescription()
    {
        for ( int i = 0; i < this.ContractButtons.GetItems().Count; i++ )
        {
            ContractDisplayLineItem item = this.ContractButtons.GetItems()[i];
            if (item == null) continue;
            if (item.C == null) continue;
            if (item.C == this.SelectedContract) PopulateContractDropdownRelatedFields(true);
            if (item.C == this.SelectedContract) PopulateContractDropdownRelatedFields(false);
        }
        if ( this.SelectedContract == null || this.SelectedContract.TypeData == null )
        {
            this.SelectedContractInfoLines.ClearItems();
        }
        else
        {
            workingBuffer.Clear();
            try
            {
                string appendString = this.SelectedContract.GetPrimaryDescription();
                if ( appendString != null && appendString != "" )
                {
                    // The primary description is tinted cyan and the type description grey, with
                    // white reset afterwards so later text is unaffected.
                    workingBuffer.Add("[#76fff7]").Add(appendString);
                }
                appendString = this.SelectedContract.TypeData.Description;
                if (appendString != null && appendString != "")
                {
                    if (!workingBuffer.GetIsEmpty()) workingBuffer.Add("\n");
                    workingBuffer.Add("[#dddddd]").Add(appendString);
                }
                workingBuffer.Add("[#ffffff]");

                // Everything from here to the false call runs with the dropdown values copied onto
                // the contract, so the duration, completion preview and reasons all reflect the
                // current choices.
                PopulateContractDropdownRelatedFields(true);
                // Dispatch contracts get DispatchMonthsElapsed set before the completion preview.
                // A number choice sets it directly, and the type cases below may replace that with
                // a duration computed from the chosen tech, outpost or building.
                if (this.SelectedContract.TypeData.IsDispatch)
                {
                    bool hadDispatchFilled = false;
                    if (this.SelectedContract.TypeData.RequiresNumberSelection)
                    {
                        this.SelectedContract.DispatchMonthsElapsed = this.NumberDropdown.GetSelectedItem();
                        hadDispatchFilled = true;
                    }
                    switch ( this.SelectedContract.TypeData.Type )
                    {
                        case ContractType.CooperativeResearchTechnology:
                        case ContractType.PersonalResearchTechnology_BlackMarket:
                        case ContractType.LearnTechnologyFromRace:
                        case ContractType.PersonalResearchTechnology_AtMyPlanet:
                            // A missing tech gives 0 months; otherwise the duration comes from the
                            // tech's expected dispatch time for the owner race and node type. When
                            // TechResearchTimes logging is on, the computation is written into the
                            // shared logging buffer and flushed to the debug log.
                            if (TechDropdown.GetSelectedItem() == null)
                                SelectedContract.DispatchMonthsElapsed = 0;
                            else
                            {
                                bool logging = Configuration.GetShouldLog(LoggingType.TechResearchTimes);
                                if (logging)
                                {
                                    Configuration.loggingBuffer.Clear();
                                    Configuration.loggingBuffer.Add("Logging computation for how long ResearchTechnology would take for ").Add(TechDropdown.GetSelectedItem().Type.ToString());
                                }
                                SelectedContract.DispatchMonthsElapsed = TechDropdown.GetSelectedItem().GetExpectedTechDispatchDurationWithScientists(this.SelectedContract.ParentNode.Owner.Type, this.SelectedContract.ParentNode.TypeData.Type, logging ? Configuration.loggingBuffer : (ZenmevelCharacterBuffer)null);
                                if (logging)
                                {
                                    ZenmevelDebugging.ZenmevelDebugLog(Configuration.loggingBuffer.ToString());
                                    Configuration.loggingBuffer.Clear();
                                }
                            }
                            hadDispatchFilled = true;
                            break;
                        // Cooperative outpost development passes false and the personal variants
                        // pass true to the same duration computation.
                        case ContractType.CooperativeSpaceOutpostDevelopment:
                            if (NodeTypeDropdown.GetSelectedItem() == null)
                                SelectedContract.DispatchMonthsElapsed = 0;
                            else
                                SelectedContract.DispatchMonthsElapsed = NodeTypeDropdown.GetSelectedItem().GetExpectedBuildingDispatchDurationWithConstructionWorkers(this.SelectedContract.ParentNode, false);
                            hadDispatchFilled = true;
                            break;
                        case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                        case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                            if (NodeTypeDropdown.GetSelectedItem() == null)
                                SelectedContract.DispatchMonthsElapsed = 0;
                            else
                                SelectedContract.DispatchMonthsElapsed = NodeTypeDropdown.GetSelectedItem().GetExpectedBuildingDispatchDurationWithConstructionWorkers(this.SelectedContract.ParentNode, true);
                            hadDispatchFilled = true;
                            break;
                        case ContractType.PropertyDevelopment_NotPlayerOwned:
                        case ContractType.PropertyDevelopment_PlayerOwned:
                            if (BuildingDropdown.GetSelectedItem() == null)
                                SelectedContract.DispatchMonthsElapsed = 0;
                            else
                                SelectedContract.DispatchMonthsElapsed = BuildingDropdown.GetSelectedItem().GetExpectedBuildingDispatchDurationWithConstructionWorkers(this.SelectedContract.ParentNode);
                            hadDispatchFilled = true;
                            break;
                        // These types leave hadDispatchFilled false unless a number was chosen, so
                        // they fall through to the 1-month default below.
                        case ContractType.HarvestSpaceJunk_PlayerOwned:
                        case ContractType.ExpandUsableLandArea_PlayerOwned:
                            break;
                    }
                    if (!hadDispatchFilled)
                    {
                        // Any dispatch type left unfilled uses 1 month, so the preview always runs
                        // with a nonzero duration.
                        SelectedContract.DispatchMonthsElapsed = 1;
                        hadDispatchFilled = true;
                    }
                }
                // DoCompletionLogic is called with a Won conclusion before GetSecondaryDescription
                // is read, and the secondary description is appended after that call.
                SelectedContract.DoCompletionLogic(ContractConclusionType.Won, false, true, ConsequenceType.None);
                appendString = this.SelectedContract.GetSecondaryDescription();
                if ( appendString != null && appendString != "" )
                {
                    if (!workingBuffer.GetIsEmpty()) workingBuffer.Add("\n");
                    workingBuffer.Add(appendString);
                }

                System.Collections.Generic.List<AbilityUseResultType> list = this.SelectedContract.CheckForInvalidatingReasons(this.RelatedCategory);
                if ( list.Count > 0 )
                {
                    this.SelectedContract.WriteInvalidityReasonsToBuffer( workingBuffer, this.RelatedCategory, list );
                }
                PopulateContractDropdownRelatedFields(false);

                if ( workingBuffer.GetIsEmpty() )
                {
                    this.SelectedContractInfoLines.ClearItems();
                }
                else
                {
                    this.SelectedContractInfoLines.ClearItems();
                    this.SelectedContractInfoLines.AddAndWrapTextAsIndependentItems( workingBuffer.ToString(), 380f, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f );
                }
            }
            finally
            {
                // workingBuffer is cleared even if building the text throws, so the shared buffer
                // never keeps partial text.
                workingBuffer.Clear();
            }
        }
        this.SelectedContractInfoLines.CenterTextHorizontally = false;
        this.SelectedContractInfoLines.CustomBoxStyle = Game.defButtonBlack;
        this.SelectedContractInfoLines.DrawBoxStyleAroundActualTextSizeOnly = true;
        this.SelectedContractInfoLines.DrawBoxStyleAroundActualTextSize_BufferXLeft = 20;
        this.SelectedContractInfoLines.DrawBoxStyleAroundActualTextSize_BufferXRight = 5;
        this.SelectedContractInfoLines.DrawBoxStyleAroundActualTextSize_BufferY = 10;
        this.SelectedContractInfoLines.AddedWidthOnTextDraw = 1000;
        // The credit label sits 47 px below the info panel, but never above y 450. For a panel
        // ending at 380 the label moves to 450; with its 20 px height the spacer and GO land at
        // 480.
        this.CurrentCreditLabel.childBounds.y = this.SelectedContractInfoLines.childBounds.yMax + 47;
        if (this.CurrentCreditLabel.childBounds.y < 450) this.CurrentCreditLabel.childBounds.y = 450;
        this.SpacerLabel.childBounds.y = this.CurrentCreditLabel.childBounds.yMax + 10;
        this.StartContractButton.childBounds.y = this.SpacerLabel.childBounds.y;
    }

    /// <summary>
    /// With true, copies every dropdown's current choice onto SelectedContract so its validity and
    /// description code can see them; with false, resets the same fields to None, -1 for the
    /// planet, and the first number item or 0. Calls must come in true/false pairs around each
    /// query.
    /// </summary>
    private void PopulateContractDropdownRelatedFields(bool PopulateFromDropdowns)
    {
        if (FirstRaceDropdown == null) return;
        if ( this.SelectedContract == null )
        {
            return;
        }
        RaceType effectiveFirstRace = RaceType.None;
        // Each field is set inside its own try so that a failure in one dropdown is logged with
        // its name and the rest are still set.
        try { effectiveFirstRace = this.FirstRaceDropdown.GetSelectedItem() == null ? RaceType.None : this.FirstRaceDropdown.GetSelectedItem().Type; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("FirstRaceDropdown: " + e, Verbosity.Displayed); }

        // The tech field is only written when the type requires a tech choice, so on other
        // contracts it keeps its own value on both calls; the GO handler relies on that.
        try { if ( this.SelectedContract.TypeData.RequiresTechSelection ) this.SelectedContract.RelatedTechType = PopulateFromDropdowns ? this.TechDropdown.GetSelectedItem() == null ? TechType.None : this.TechDropdown.GetSelectedItem().Type : TechType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("TechDropdown: " + e, Verbosity.Displayed); }


        try { this.SelectedContract.RelatedNodeType = PopulateFromDropdowns ? this.NodeTypeDropdown.GetSelectedItem() == null ? MetaMapNodeType.None : this.NodeTypeDropdown.GetSelectedItem().Type : MetaMapNodeType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("NodeTypeDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedBuildingType = PopulateFromDropdowns ? this.BuildingDropdown.GetSelectedItem() == null ? NodeBuildingType.None : this.BuildingDropdown.GetSelectedItem().Type : NodeBuildingType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("BuildingDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedResourceType = PopulateFromDropdowns ? this.ResourceDropdown.GetSelectedItem() == null ? PlanetRawResourceType.None : this.ResourceDropdown.GetSelectedItem().Type : PlanetRawResourceType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("ResourceDropdown: " + e, Verbosity.Displayed); }
        // The planet field takes the raw node ID on populate and -1 on reset.
        try { this.SelectedContract.RelatedNodeID = PopulateFromDropdowns ? PlanetDropdown.GetSelectedItem() : -1; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("PlanetDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedFirstRace = PopulateFromDropdowns ? effectiveFirstRace : RaceType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("effectiveFirstRace: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedSecondRace = PopulateFromDropdowns ? this.SecondRaceDropdown.GetSelectedItem() == null ? RaceType.None : this.SecondRaceDropdown.GetSelectedItem().Type : RaceType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("SecondRaceDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedAcutianIndustry = PopulateFromDropdowns ? this.AcutianIndustryDropdown.GetSelectedItem() : AcutianIndustryType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("AcutianIndustryDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedAndorParty = PopulateFromDropdowns ? this.AndorPartyDropdown.GetSelectedItem() : AndorPartyType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("AndorPartyDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedDisease = PopulateFromDropdowns ? this.DiseaseDropdown.GetSelectedItem() == null ? DiseaseType.None : this.DiseaseDropdown.GetSelectedItem().Type : DiseaseType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("DiseaseDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedEvidenceType = PopulateFromDropdowns ? this.EvidenceDropdown.GetSelectedItem() == null ? EvidenceType.None : this.EvidenceDropdown.GetSelectedItem().Type : EvidenceType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("EvidenceDropdown: " + e, Verbosity.Displayed); }
        try { this.SelectedContract.RelatedBribeType = PopulateFromDropdowns ? this.BribeItemDropdown.GetSelectedItem() == null ? BribeType.None : this.BribeItemDropdown.GetSelectedItem().Type : BribeType.None; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("BribeItemDropdown: " + e, Verbosity.Displayed); }
        // On reset the number falls back to the first listed quantity, or 0 when the list is
        // empty, rather than to 0 outright.
        try { this.SelectedContract.RelatedNumber1 = PopulateFromDropdowns ? this.NumberDropdown.GetSelectedItem() : this.NumberDropdown.GetItems().Count > 0 ? this.NumberDropdown.GetItems()[0] : 0; }
        catch ( System.Exception e ) { ZenmevelDebugging.ZenmevelDebugLogSingleLine("NumberDropdown: " + e, Verbosity.Displayed); }
    }

    /// <summary>
    /// Order matters: the second race, tech and number lists are rebuilt from the new first race
    /// before the description reads them.
    /// </summary>
    private void DoOnFirstRaceDropdownChangeLogic()
    {
        this.Helper_RepopulateSecondRaceDropdown();
        this.Helper_RepopulateTechDropdown();
        this.Helper_RepopulateNumberDropdown();
        this.Helper_RefreshSecondaryDescription();
    }
    private void DoBribeItemDropdownChangeLogic()
    {
        this.Helper_RepopulateNumberDropdown();
        this.Helper_RefreshSecondaryDescription();
    }
    private void DoRawResourceDropdownChangeLogic()
    {
        this.Helper_RepopulateNumberDropdown();
        this.Helper_RefreshSecondaryDescription();
    }

    private void Helper_RepopulateTechDropdown()
    {
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresTechSelection)
        {
            this.TechDropdown.SetItems(null);
            this.TechDropdown.IsEnabled = this.TechDropdown.IsVisible = false;
        }
        else
        {
            TechTypeData selectedTech = this.TechDropdown.GetSelectedItem();
            this.TechDropdown.SetItems(null);
            for (int i = 0; i < TechTypeData.Sorted.Count; i++)
            {
                // The tech list is filtered against the chosen first race, or RaceType.None when
                // no race is selected.
                if (!this.SelectedContract.TypeData.GetIsTechSelectionValidForDisplay(this.SelectedContract.ParentNode, this.FirstRaceDropdown.GetSelectedItem() == null ? RaceType.None : this.FirstRaceDropdown.GetSelectedItem().Type, TechTypeData.Sorted[i])) continue;
                this.TechDropdown.AddItem(TechTypeData.Sorted[i]);
            }
            this.TechDropdown.IsEnabled = this.TechDropdown.IsVisible = true;
            this.TechDropdown.SetSelectedItem(selectedTech);
            this.TechDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
    }
    private void Helper_RepopulateNodeTypeDropdown()
    {
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresNodeTypeSelection)
        {
            this.NodeTypeDropdown.SetItems(null);
            this.NodeTypeDropdown.IsEnabled = this.NodeTypeDropdown.IsVisible = false;
        }
        else
        {
            MetaMapNodeTypeData selectedNodeType = this.NodeTypeDropdown.GetSelectedItem();
            this.NodeTypeDropdown.SetItems(null);
            // Node types are walked from HomeFleet up to Length, which serves as the end marker.
            for (MetaMapNodeType typeLoop = MetaMapNodeType.HomeFleet; typeLoop < MetaMapNodeType.Length; typeLoop++)
            {
                if (!this.SelectedContract.TypeData.GetIsNodeTypeSelectionValidForDisplay(this.SelectedContract.ParentNode, typeLoop.GetData())) continue;
                this.NodeTypeDropdown.AddItem(typeLoop.GetData());
            }
            this.NodeTypeDropdown.IsEnabled = this.NodeTypeDropdown.IsVisible = true;
            this.NodeTypeDropdown.SetSelectedItem(selectedNodeType);
            this.NodeTypeDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
    }
    private void Helper_RepopulateSecondRaceDropdown()
    {
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresSecondRaceSelection)
        {
            this.SecondRaceDropdown.SetItems(null);
            this.SecondRaceDropdown.IsEnabled = this.SecondRaceDropdown.IsVisible = false;
        }
        else
        {
            RaceTypeData selectedRace = this.SecondRaceDropdown.GetSelectedItem();
            this.SecondRaceDropdown.SetItems(null);
            for (RaceType typeLoop = RaceType.Acutian; typeLoop < RaceType.Length; typeLoop++)
            {
                // Each candidate second race is checked against the chosen first race, so this
                // list has to be rebuilt whenever the first race changes.
                if (!this.SelectedContract.TypeData.GetIsSecondRaceSelectionValidForDisplay(this.SelectedContract.ParentNode, typeLoop.GetData(), this.FirstRaceDropdown.GetSelectedItem())) continue;
                this.SecondRaceDropdown.AddItem(typeLoop.GetData());
            }
            this.SecondRaceDropdown.IsEnabled = this.SecondRaceDropdown.IsVisible = true;
            this.SecondRaceDropdown.SetSelectedItem(selectedRace);
            this.SecondRaceDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
    }
    private void Helper_RepopulateNumberDropdown()
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode(false, false);
        // Without a docked node the number list is left exactly as it was.
        if (dockedNode == null) return;
        if (this.SelectedContract == null || !this.SelectedContract.TypeData.RequiresNumberSelection)
        {
            this.NumberDropdown.SetItems(null);
            this.NumberDropdown.IsEnabled = this.NumberDropdown.IsVisible = false;
        }
        else
        {
            int selectedNumber = this.NumberDropdown.GetSelectedItem();
            this.NumberDropdown.SetItems(null);
            // Values run from the minimum to the maximum in steps, and the minimum is always
            // listed. Min 1, max 10, step 3 gives candidates 1, 4, 7 and 10, each above 1 kept
            // only if valid for the race, bribe and resource choices. NumberSelectionStep must be
            // positive for the loop to end.
            for (int l = this.SelectedContract.TypeData.NumberSelectionMinimum; l <= this.SelectedContract.TypeData.NumberSelectionMaximum; l += this.SelectedContract.TypeData.NumberSelectionStep)
            {
                if (l > this.SelectedContract.TypeData.NumberSelectionMinimum && !this.SelectedContract.TypeData.GetIsNumberSelectionValidForDisplay(dockedNode, l, FirstRaceDropdown.GetSelectedItem() == null ? RaceType.None : FirstRaceDropdown.GetSelectedItem().Type, BribeItemDropdown.GetSelectedItem() == null ? BribeType.None : BribeItemDropdown.GetSelectedItem().Type, ResourceDropdown.GetSelectedItem() == null ? PlanetRawResourceType.None : ResourceDropdown.GetSelectedItem().Type)) continue;
                this.NumberDropdown.AddItem(l);
            }
            this.NumberDropdown.IsEnabled = this.NumberDropdown.IsVisible = true;
            this.NumberDropdown.SetSelectedItem(selectedNumber);

            // If a positive earlier choice no longer appears in the list, the highest remaining
            // value is chosen instead. With 10 chosen and only 1 and 4 now valid, the selection
            // becomes 4.
            if (selectedNumber > 0 && this.NumberDropdown.GetSelectedItem() != selectedNumber)
            {
                //If our number dropdown lowered, attempt to not go below the highest that the user previously intended through a rollover
                System.Collections.Generic.List<int> numbers = this.NumberDropdown.GetItems();
                if (numbers.Count > 0) this.NumberDropdown.SetSelectedItem(numbers[numbers.Count - 1]);
            }

            this.NumberDropdown.SetSelectionToFirstItemIfCurrentlyNull();
        }
    }

    #endregion
    /// <summary>
    /// This is used externally
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing( bool DoRefresh )
    {
        // Called before the repopulate so PopulateData works with the current Contract object for
        // the selected ID, and again afterwards to re-resolve the selection once the list has been
        // rebuilt.
        this.ResetSelectedContract();
        if ( DoRefresh )
            this.Refresh();
        else
            this.PopulateData();
        this.ResetSelectedContract();
    }

    /// <summary>
    /// Re-binds SelectedContract to the world's current object with the same PrimaryKeyID. If that
    /// ID is gone, it picks the first contract of the same type on the docked node, or leaves the
    /// selection null.
    /// </summary>
    public void ResetSelectedContract()
    {
        if ( this.SelectedContract != null )
        {
            Contract updatedVersionOfOldContract = World.Instance.FindContractByID( this.SelectedContract.PrimaryKeyID );
            if ( updatedVersionOfOldContract != null )
            {
                this.SelectedContract = updatedVersionOfOldContract;
            }
            if ( updatedVersionOfOldContract == null )
            {
                // The type is read before the reference is cleared, since it is needed to find the
                // replacement.
                ContractType type = this.SelectedContract.TypeData.Type;
                this.SelectedContract = null;

                // that contract ended; try to find the same one that happened because we coloned something
                MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( false, false );
                if ( dockedNode != null )
                {
                    for ( int i = 0; i < dockedNode.Contracts.Count; i++ )
                    {
                        if ( dockedNode.Contracts[i].TypeData.Type == type)
                        {
                            this.SelectedContract = dockedNode.Contracts[i];
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancel closes the window without suppressing the PoliticsWindow reopen check and reports the
    /// key as handled; every other bind is passed on.
    /// </summary>
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        KeyBind bind = Bind;
        if (bind != KeyBind.Cancel)
        {
        }
        else
        {
            this.Close(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws the whole-screen backdrop: the black market image for an ownerless node, otherwise the
    /// owner race's background. The AssistLocals and HinderLocals divisions prefer the planet's
    /// city image, then the node type's exterior image. Returns true only when an image was drawn.
    /// </summary>
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
    {
        GameImage background = null;
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode(false, false);
        if (dockedNode != null)
        {
            if (dockedNode.Owner.Type == RaceType.None) background = PoliticsWindow.Instance.imgBlackMarket;
            else background = dockedNode.Owner.BackgroundImage;

            switch (RelatedDivision)
            {
                case ContractDivision.AssistLocals:
                case ContractDivision.HinderLocals:
                    if (dockedNode.PlanetTypeData != null && dockedNode.PlanetTypeData.CityImage != null) background = dockedNode.PlanetTypeData.CityImage;
                    else if (dockedNode.TypeData.ExteriorImage != null) background = dockedNode.TypeData.ExteriorImage;
                    break;
            }
        }

        // Nothing is drawn while the image still needs loading, and false tells the caller no
        // background was drawn this frame.
        if (background != null && !background.CheckIfNeedsToLoad())
        {
            Game.Instance.DrawSingleWholeScreenBackgroundImage(R, background, DrawLayer.PreGUI_FreestandingStuffUnsorted);
            return true;
        }
        return false;
    }

    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        // The 955x100 panel behind the credit label and GO button is placed 535 px left and 26 px
        // above the label, offset by the window's screen position.
        R.Draw9PartSprite(Game.defButton, Mathf.RoundToInt(this.CurrentCreditLabel.childBounds.x - 360 - 175+this.windowBoxBounds.x), Mathf.RoundToInt(this.CurrentCreditLabel.childBounds.y - 26 + this.windowBoxBounds.y), 955, 100, true, DrawIn.ScreenUnits, ColorMath.White, this.DrawLayer);
        // The header and close button are placed in a 1024x720 reference layout, converted to
        // screen coordinates.
        ZenmevelPoint textPos = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(this.headerText, textPos.X, textPos.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint center = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        // Pressing the close button closes the window; every mouse event over it returns true, so
        // none passes through.
        Game.Instance.EnableStandardCloseButton(R, center.X, center.Y, delegate (ZenmevelMouseInput input)
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                this.Close(false);
                return true;
            }
            return true;
        }, delegate (ZenmevelMouseInput input)
        {
            // A left-click farther than 512 px horizontally or 360 px vertically from the screen
            // center closes the window. On a 1920 px wide screen a click at x 300 is 660 px away
            // and closes it.
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                int xa = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                if (xa > 512)
                {
                    this.Close(false);
                    return true;
                }
                int ya = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                if (ya > 360)
                {
                    this.Close(false);
                    return true;
                }
            }
            return true;
        });
    }
}
