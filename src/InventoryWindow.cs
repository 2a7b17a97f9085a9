/*
 * Shows a non-draggable inventory window listing what the player holds: credit, captive pilots,
 * bribe and evidence items, resource cargo, contracted staff, owned outposts and researched techs.
 * SubclassInit builds a three-column grid of fixed widths with a header row, once. Show
 * initializes the window if needed, marks it for drawing and calls PopulateData, which clears the
 * grid and adds rows from World.Instance, skipping empty counts. Each data row gets a mouseover
 * delegate that adds tooltip text while hovered. The window closes through Close, the Cancel key,
 * the close button, or a left click outside the centered 1024 by 720 area handled in
 * DoNonGUIRenderStuff.
 */
using System;

public class InventoryWindow : AbstractZenmevelWindow
{
 #region The instance itself and construction/destruction. Note how we don't have any progress bars in this
/// <summary>
/// Single shared instance; the constructor is private, so callers reach the window only through
/// this field.
/// </summary>
public static InventoryWindow Instance = new InventoryWindow();
/// <summary>
/// Stays null until SubclassInit runs, which is why HandleMouseWheel checks HasInitialized before
/// touching it.
/// </summary>
private ZenmevelGrid Grid = null;
/// <summary>
/// Sets only presentation flags; the grid and its contents are built later, in SubclassInit and
/// PopulateData.
/// </summary>
private InventoryWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false;
    }
 #endregion The instance itself and construction/destruction

 #region Cleanup and Init
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        //indicate exactly how big our window should be, in pixels on the screen
        //you should have exactly one "window size" for all of your "Set()" calls,
        //  rather than adjusting the sizes of objects within if at all possible
        //you can adjust things like stick-to-top and center-on-x below, though, with those lines
        //this is all you need to do for resolution-independent sizing

        const int Width1 = 350;
        // Giving a column the same minimum and maximum fixes its width, so these three values are
        // the exact column widths.
        const int Width2 = 150;
        const int Width3 = 350;
        // Adds 2 pixels between neighbouring columns: 350 + 2 + 150 + 2 + 350 gives a window 854
        // pixels wide.
        const int windowWidthPixels = Width1 + 2 + Width2 + 2 + Width3;
        const int windowHeightPixels = 620;

        //make the grid itself, which we put stuff into
        this.Grid = this.AddZenmevelGrid( windowWidthPixels, windowHeightPixels );

        //make a header row
        //incidentally: theoretically you can skip making ZenmevelGridRow and ZenmevelGridColumnDefinition variables entirely if you want
        //  but they let you set more specific stuff about each row/column.  This mostly lets you set height/width min/max
        ZenmevelGridColumnDefinition column;
        ZenmevelGridRow headerRow = this.Grid.AddRow();
        headerRow.MinimumHeight = 32;
        headerRow.MaximumHeight = 32;
        // The header's three cells line up, in order, with the three columns added after each one:
        // name, type and notes.
        ZenmevelGridCell cell = headerRow.AddCell( Language.Current.GetValue( "InventoryGrid_Name" ), true );
        column = this.Grid.AddColumn();
        column.MinimumWidth = Width1;
        column.MaximumWidth = Width1;

        cell = headerRow.AddCell( Language.Current.GetValue( "InventoryGrid_Type" ), true );
        column = this.Grid.AddColumn();
        column.MinimumWidth = Width2;
        column.MaximumWidth = Width2;

        cell = headerRow.AddCell( Language.Current.GetValue( "InventoryGrid_Notes" ), true );
        column = this.Grid.AddColumn();
        column.MinimumWidth = Width3;
        column.MaximumWidth = Width3;

        // Runs only after the grid, header row and all three columns exist, so it sees the
        // finished layout.
        SetFromControls();
    }



    protected override void SubclassPreShow()
    {
        // Centering happens before the first draw as well as on every frame in SubclassPreRender.
        CenterWindow();
    }
    protected override bool SubclassPreRender()
    {
        // A negative index means no background has been picked yet, so one is chosen once and
        // kept. Random.Next excludes its upper bound, so with 4 light menus the index falls in
        // 0..3.
        if( this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
        // Recentering on every frame keeps the window centered if the screen size changes while it
        // is open.
        CenterWindow();
        return true;
    }
    public void Show()
    {
        // Already visible: returning here avoids rebuilding the rows a second time.
        if( this.ShouldBeDrawnNextGUIFrame )
            return;

        // PreShow has to run first, because PopulateData writes into Grid, which only SubclassInit
        // creates.
        if( !this.HasInitialized )
            this.PreShow(); //sets up the window if needed
            
        this.ShouldBeDrawnNextGUIFrame = true;

        // Rows are rebuilt on every opening, so the list reflects current world state rather than
        // the state when the window was first built.
        PopulateData();
    }

    /// <summary>
    /// Lets ProcessNodeForOutposts be passed as a MetaMapNode.ProcessorDelegate while still
    /// reaching this window's grid through CurrentWindowRef. PopulateData also reuses its recordRow
    /// and cell fields as scratch variables for every other row.
    /// </summary>
    private sealed class Holder
    {
        public ZenmevelGridRow recordRow;
        public ZenmevelGridCell cell;
        public InventoryWindow CurrentWindowRef;
        public void ProcessNodeForOutposts(MetaMapNode node)
        {
            // Called for each node the world visits; nodes the player does not own add no row.
            if (!node.GetIsPlayerOwned(true))
                return;

            this.recordRow = CurrentWindowRef.Grid.AddRow();

            this.cell = this.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Outpost"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // The node type's name acts as the format string, with the owner's name as argument
            // {0}.
            this.cell = this.recordRow.AddCell(string.Format(node.TypeData.Name, node.Owner.Name), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // The third column holds an empty image cell, so outpost rows show no notes.
            this.cell = recordRow.AddCell(null as IGameImage);
            this.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(node.TypeData.Description, TooltipLinePriorityType.Normal);
            });
        }
    }

    /// <summary>
    /// Rebuilds every data row, in a fixed group order: credit, captives, bribes, evidence,
    /// resources, security, scientists, construction workers, outposts, techs. Groups with nothing
    /// held add no rows, apart from credit, which always gets one.
    /// </summary>
    private void PopulateData()
    {
        Holder holder = new Holder();
        holder.CurrentWindowRef = this;

        // Clearing comes before any row is added. The header is the only row SubclassInit adds, so
        // it is row 0, which the starting index of 1 lines up with.
        Grid.ClearRowCellContents(1, true);

        holder.recordRow = Grid.AddRow();

        holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Credit"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

        // An empty image cell fills the middle column, so the credit amount lands in the third
        // column.
        holder.cell = holder.recordRow.AddCell((IGameImage)null);

        holder.cell = holder.recordRow.AddCell(World.Instance.Credit.ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

        holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ContractScreenExplanation_Credit"), TooltipLinePriorityType.Normal);
        });

        // Visits RaceType.None and the eight values after it, nine consecutive enum values in all,
        // and adds a row only for races with at least one held pilot.
        for (RaceType raceType = RaceType.None; raceType < RaceType.None + 9; ++raceType)
        {
            if (World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[raceType] <= 0)
                continue;

            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Captives"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // ColorHex is prefixed directly to the name, in the same way as the "[#999999]" color
            // tag used in the tech tooltip.
            holder.cell = holder.recordRow.AddCell(raceType.GetData().ColorHex + raceType.GetData().Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // "#,##0" adds group separators and drops decimals, so 12345 shows as "12,345".
            holder.cell = holder.recordRow.AddCell(World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[raceType].ToString("#,##0"), BitmapFontType.UnispaceWhite, 12f);

            // The loop variable is shared across iterations, so each row's delegate needs its own
            // copy; without it every tooltip would see the value left after the loop ended.
            RaceType itemForDelegate = raceType;
            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                string description = string.Empty;
                // Three races get their own tooltip text key, and every other race falls back to
                // the standard one. All four texts take the race name as {0}.
                switch (itemForDelegate)
                {
                    case RaceType.Peltian:
                        description = string.Format(Language.Current.GetValue("InventoryGrid_Captives_Tooltip_Peltian"), itemForDelegate.GetData().Name);
                        break;
                    case RaceType.Burlust:
                        description = string.Format(Language.Current.GetValue("InventoryGrid_Captives_Tooltip_Burlust"), itemForDelegate.GetData().Name);
                        break;
                    case RaceType.Thoraxian:
                        description = string.Format(Language.Current.GetValue("InventoryGrid_Captives_Tooltip_Thoraxian"), itemForDelegate.GetData().Name);
                        break;
                    default:
                        description = string.Format(Language.Current.GetValue("InventoryGrid_Captives_Tooltip_Standard"), itemForDelegate.GetData().Name);
                        break;
                }

                ZenmevelGUIManager.Instance.AddLineToNextTooltip(description, TooltipLinePriorityType.Normal);
            });
        }

        // Walking SortedByName puts bribe rows in name order, whatever order the bribe types have
        // in their enum.
        for (int sortedIndex = 0; sortedIndex < BribeTypeData.SortedByName.Count; ++sortedIndex)
        {
            if (World.Instance.PlayerBribeItems[BribeTypeData.SortedByName[sortedIndex].Type] <= 0)
                continue;

            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_BribeItem"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(BribeTypeData.SortedByName[sortedIndex].Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // Plain ToString has no group separators, unlike the captive counts, so 1500 shows as
            // "1500".
            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerBribeItems[BribeTypeData.SortedByName[sortedIndex].Type].ToString(), BitmapFontType.UnispaceWhite, 12f);

            BribeType itemForDelegate = BribeTypeData.SortedByName[sortedIndex].Type;
            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(itemForDelegate.GetData().Name + "\n" + itemForDelegate.GetData().GeneralizedDescription, TooltipLinePriorityType.Normal);
            });
        }

        // Covers every evidence value from EvidenceOfBetrayal on, in enum order.
        for (EvidenceType evidenceType = EvidenceType.EvidenceOfBetrayal; evidenceType < EvidenceType.Length; ++evidenceType)
        {
            if (World.Instance.PlayerEvidenceItems[evidenceType] <= 0)
                continue;

            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_EvidenceItem"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(evidenceType.GetData().Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerEvidenceItems[evidenceType].ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // A per-row copy for the closure, for the same reason as in the captive loop.
            EvidenceType itemForDelegate = evidenceType;
            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(itemForDelegate.GetData().Description, TooltipLinePriorityType.Normal);
            });
        }

        // Covers every resource value from Cesium on, in enum order; empty cargo is skipped.
        for (PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; ++resourceType)
        {
            if (World.Instance.PlayerResourceCargo[resourceType] <= 0)
                continue;

            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_ResourceItem"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(resourceType.GetData().Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerResourceCargo[resourceType].ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            PlanetRawResourceType itemForDelegate = resourceType;
            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                // The tooltip stacks a shared cargo heading, a blank line, then the resource name
                // and its description.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("InventoryTooltip_PlayerResourceCargo") + "\n\n" + itemForDelegate.GetData().Name + "\n" + itemForDelegate.GetData().Description, TooltipLinePriorityType.Normal);
            });
        }

        // Contracted security, scientists and construction workers each add at most one row, all
        // under the same "Goons" label, and their tooltips reuse the matching black-market
        // contract description.
        if (World.Instance.PlayerContractedSecurity > 0)
        {
            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Goons"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Security"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerContractedSecurity.ToString(), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(ContractType.HireSecurity_AtBlackMarket.GetData().Description, TooltipLinePriorityType.Normal);
            });
        }

        if (World.Instance.PlayerContractedScientists > 0.0)
        {
            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Goons"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Scientists"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // Scientist and construction worker counts are fractional. "0.##" keeps at most two
            // decimals and drops trailing zeros: 2.5 shows "2.5", 3.0 shows "3", 1.256 shows
            // "1.26".
            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerContractedScientists.ToString("0.##"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(ContractType.HireScientists_AtBlackMarket.GetData().Description, TooltipLinePriorityType.Normal);
            });
        }

        if (World.Instance.PlayerContractedConstructionWorkers > 0.0)
        {
            holder.recordRow = this.Grid.AddRow();

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Goons"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_ConstructionWorkers"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.cell = holder.recordRow.AddCell(World.Instance.PlayerContractedConstructionWorkers.ToString("0.##"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(ContractType.HireConstructionWorkers_AtBlackMarket.GetData().Description, TooltipLinePriorityType.Normal);
            });
        }

        // A null filter hands every node to ProcessNodeForOutposts, which does its own ownership
        // check and appends rows through the shared holder.
        World.Instance.DoForNodesMeeting(null, new MetaMapNode.ProcessorDelegate(holder.ProcessNodeForOutposts));

        // Sorts the world's PlayerTechs list in place, by SortGroup first and then by Name, so the
        // world list itself is reordered, not a copy.
        World.Instance.PlayerTechs.Sort((Left, Right) => {
            int compareTo = Left.GetData().SortGroup.CompareTo(Right.GetData().SortGroup);

            return compareTo == 0 ? Left.GetData().Name.CompareTo(Right.GetData().Name) : compareTo; });

        for (int index = 0; index < World.Instance.PlayerTechs.Count; ++index)
        {
            holder.recordRow = this.Grid.AddRow();

            // The localized sort-group label is concatenated straight onto the tech name, so any
            // spacing between them has to come from the label text.
            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("TechSortGroup_" + World.Instance.PlayerTechs[index].GetData().SortGroup) + World.Instance.PlayerTechs[index].GetData().Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            TechType techForDelegate = World.Instance.PlayerTechs[index];

            holder.recordRow.SetMouseoverDelegateForAllExistingCells(delegate ()
            {
                // The finally block releases the temporary buffer even if building the tooltip
                // throws, which keeps every acquire paired with a release.
                try
                {
                    ZenmevelCharacterBuffer tempBuffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                    {
                        // Lists only races that are alive, have not researched this tech, and
                        // could ever research it.
                        if (!race.GetIsStillAlive(true) || race.ResearchedTechs.Contains(techForDelegate) || !techForDelegate.GetData().GetMayEverBeResearchedBy(race, true))
                            return;
                        // The grey separator goes before every race except the first: two races A
                        // and B give colorA + "A" + "[#999999], " + colorB + "B".
                        if (tempBuffer.GetLength() > 0)
                            tempBuffer.Add("[#999999], ");
                        tempBuffer.Add(race.TypeData.ColorHex).Add(race.TypeData.Name);
                    });
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TechSortGroup_" + techForDelegate.GetData().SortGroup) + techForDelegate.GetData().Name + "\n" + techForDelegate.GetData().Description + "\n\n" + string.Format(Language.Current.GetValue("InventoryTech_RacesWithoutThis"), tempBuffer.ToString()), TooltipLinePriorityType.Normal);
                }
                finally
                {
                    ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                }
            });

            holder.cell = holder.recordRow.AddCell(Language.Current.GetValue("InventoryGrid_Tech"), BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);

            // Builds the notes column from the tech's bonuses, joined with ",  ". Multipliers are
            // shown only above 1.0 and minimum credit only above 0, so a tech with no bonuses gets
            // an empty notes cell.
            string description = "";

            if (techForDelegate.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer > 1.0)
            {
                // Hull and shield multipliers are formatted with one decimal each, so 1.25 shows
                // as "1.3".
                description = description + string.Format(Language.Current.GetValue("InventoryTech_BonusForYourHullAndShields"), techForDelegate.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer.ToString("0.0"), techForDelegate.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer_Shield.ToString("0.0"));
            }

            if (techForDelegate.GetData().ScientificResearchMultiplier > 1.0)
            {
                if (description != "")
                    description += ",  ";
                description += string.Format(Language.Current.GetValue("InventoryTech_BonusForYourScience"), techForDelegate.GetData().ScientificResearchMultiplier.ToString("0.0"));
            }

            if (techForDelegate.GetData().ScienceOutpostBenefitMultiplier > 1.0)
            {
                if (description != "")
                    description += ",  ";
                description += string.Format(Language.Current.GetValue("InventoryTech_BonusForYourSciencePerOutpost"), techForDelegate.GetData().ScienceOutpostBenefitMultiplier.ToString("0.0"));
            }

            if (techForDelegate.GetData().OutpostAndBuildingConstructionSpeedMultiplier > 1.0)
            {
                if (description != "")
                    description += ",  ";
                description += string.Format(Language.Current.GetValue("InventoryTech_BonusForYourConstruction"), techForDelegate.GetData().OutpostAndBuildingConstructionSpeedMultiplier.ToString("0.0"));
            }

            if (techForDelegate.GetData().MinimumCreditForPlayer > 0)
            {
                if (description != "")
                    description += ",  ";
                description += string.Format(Language.Current.GetValue("InventoryTech_MinimumCreditForPlayer"), techForDelegate.GetData().MinimumCreditForPlayer);
            }

            holder.cell = holder.recordRow.AddCell(description, BitmapFontType.ZektonWhiteBoldForParagraphs, 12f);
        }
    }

    #region Actions and IO
    /// <summary>
    /// Only stops drawing; the rows stay in the grid until the next PopulateData call rebuilds
    /// them.
    /// </summary>
    public void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion Actions and IO
 #endregion Cleanup and Init

 #region Event Handling
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        // Cancel closes the window and reports the key as handled; any other key returns false.
        if( Bind == KeyBind.Cancel )
        {
            this.Close();
            return true;
        }

        return false;
    }
    public void HandleNotificationOfChangesFromAbilityProcessing()
    {
        // Rebuilds all rows from current world state.
        PopulateData();
    }
    public void HandleMouseWheel(float Delta)
    {
        if (!this.HasInitialized)
            return;

        this.Grid.HandleMouseWheel(Delta);
    }
 #endregion Event Handling

 #region Rendering
 #region Raw
    /// <summary>
    /// Positions are given on a 1024x720 reference layout and mapped to the real screen: x 512
    /// centers the title, and x 977 places the close button near the right edge.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        ZenmevelPoint titlePosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_InventoryWindow"), titlePosition.X, titlePosition.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);
        ZenmevelPoint closeButtonPosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        // The first handler serves the close button itself, the second every other input. Both
        // return true on every path.
        Game.Instance.EnableStandardCloseButton(R, closeButtonPosition.X, closeButtonPosition.Y, input =>
        {
            // Set on each call to the button handler, before the click check, so the image is
            // requested even when there is no click.
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            // Only the first unhandled left mouse-down closes the window; hovering or holding the
            // button does nothing more.
            if (!input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                return true;
            this.Close();
            return true;
        }, input =>
        {
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // A click more than 512 pixels left or right of the screen center, or more than
                // 360 above or below it, lies outside the 1024 by 720 area and closes the window.
                // On a 1920-wide screen the center is 960, so a click at x 400 is 560 away and
                // closes it.
                if (Math.Abs((Game.Instance.ActualWidth / 2) - input.ScreenPoint.X) > 512)
                {
                    this.Close();
                    return true;
                }
                if (Math.Abs((Game.Instance.ActualHeight / 2) - input.ScreenPoint.Y) > 360)
                {
                    this.Close();
                    return true;
                }
            }
            return true;
        });
    }
    #endregion
 #endregion Rendering
}
