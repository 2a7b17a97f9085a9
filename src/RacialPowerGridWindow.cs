/*
 * Shows a full-screen table that compares the player, every race and the pirates, one row each,
 * across fourteen fixed-width columns such as armadas, ground power, population, alliance,
 * outposts, wars, techs and multipliers. SubclassInit builds the grid and its header row once.
 * Show and HandleNotificationOfChangesFromAbilityProcessing call PopulateData, which clears the
 * data rows and appends fresh ones from World.Instance in a set order. Most cells carry a
 * mouseover delegate that builds its tooltip at hover time in one shared static character buffer.
 * DoNonGUIRenderStuff draws the title, the translucent backdrop, the footer and the close handling
 * around the grid.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using Steamworks;

/// <summary>
/// Single-instance window: the constructor is private, so Instance is the only object, and all
/// callers reach the table through it.
/// </summary>
public class RacialPowerGridWindow : AbstractZenmevelWindow {
    /// <summary>
    /// The one shared window object; Show, Close and the refresh hook are called on it.
    /// </summary>
    public static RacialPowerGridWindow Instance = new RacialPowerGridWindow();
    /// <summary>
    /// One buffer shared by every tooltip delegate in all rows. Each delegate first calls
    /// EnsureResetForNextUpdate, appends its lines, and then hands the text to the GUI manager with
    /// GetStringAndResetForNextUpdate, so no delegate relies on what another left behind.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
    /// <summary>
    /// Null until SubclassInit runs; PopulateData and Helper_AddColumn both use it, so they need
    /// SubclassInit to have run first.
    /// </summary>
    private ZenmevelGrid Grid = null;
    /// <summary>
    /// Loaded lazily on the first DoNonGUIRenderStuff call and kept afterwards, so the image file
    /// is read only once.
    /// </summary>
    public GameImage imgRacialPowerGridMiddleGround = null;

    /// <summary>
    /// Sets fixed look and behaviour: the window cannot be dragged, sits on a low popup layer and
    /// skips the underlying box, because DoNonGUIRenderStuff draws its own backdrop image.
    /// </summary>
    private RacialPowerGridWindow() {
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame() {
    }
    /// <summary>
    /// Builds the static part of the window: a row holding an empty 40 by 20 label, then the grid
    /// with its header row and one fixed-width column per header. The column order set here must
    /// match the order in which PopulateData and AddRaceRow add cells, or values will land under
    /// the wrong heading.
    /// </summary>
    protected override void SubclassInit() {
        BeginRow();
        AddLabel(40, 20, "");

        //Toolbar Stuff Here
        int width_race = 30;
        int width_armadas = 80;
        int width_spacepower = 90;
        int width_groundpower  = 90;
        int width_pop = 80;
        int width_planets = 40;
        int width_outposts = 55;
        int width_alliance = 80;
        int width_wars = 50;
        int width_techs = 50;
        int width_science = 60;
        int width_manufacturing = 60;
        int width_shipMult = 60;
        int width_shipPirateMult = 60;

        // Grid width is the sum of the fourteen column widths plus 2 for each of the thirteen gaps
        // between them: 885 + 26 = 911.
        int total_width = width_race
            + 2 + width_armadas
            + 2 + width_spacepower
            + 2 + width_groundpower
            + 2 + width_pop
            + 2 + width_alliance
            + 2 + width_planets
            + 2 + width_outposts
            + 2 + width_wars
            + 2 + width_techs
            + 2 + width_science
            + 2 + width_manufacturing
            + 2 + width_shipMult
            + 2 + width_shipPirateMult;

        // The grid is 911 wide and 430 high; rows taller than that must fit within this area.
        Grid = this.AddZenmevelGrid(total_width, 430);
        Grid.BackgroundStyle = null;

        // This first row becomes Rows[0], the header that Helper_AddColumn writes into. It has to
        // exist before the first Helper_AddColumn call.
        ZenmevelGridRow row = Grid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        // Header order: race, armadas, space power, ground power, population, alliance, planets,
        // outposts, wars, techs, science, manufacturing, ship multiplier, pirate ship multiplier.
        // Note that alliance comes before planets here, while total_width lists them the other way
        // round; the sum is the same either way.
        Helper_AddColumn("RacialPowerGrid_Header_Race", width_race, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Armadas", width_armadas, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_SpacePower", width_spacepower, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_GroundPower", width_groundpower, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_TotalPopulation", width_pop, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Alliance", width_alliance, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Planets", width_planets, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Outposts", width_outposts, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Wars", width_wars, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Techs", width_techs, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Science", width_science, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_Manufacturing", width_manufacturing, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_ShipMult", width_shipMult, BitmapFontType.ZektonWhiteBold, 10);

        Helper_AddColumn("RacialPowerGrid_Header_ShipPirateMult", width_shipPirateMult, BitmapFontType.ZektonWhiteBold, 10);

        EndRow();
        this.SetFromControls();
    }

    /// <summary>
    /// Adds one header cell with localized text to Rows[0] and one grid column whose minimum and
    /// maximum width are both Width, so the column can neither grow nor shrink. Calling it once per
    /// header keeps header cells and column definitions at the same index.
    /// </summary>
    private void Helper_AddColumn(string LocaKey, int Width, BitmapFontType FontType, float FontSize) {
        ZenmevelGridCell cellItem = this.Grid.Rows[0].AddCell(Language.Current.GetValue(LocaKey), FontType, FontSize);
        ZenmevelGridColumnDefinition columnId = this.Grid.AddColumn();
        columnId.MinimumWidth = Width;
        columnId.MaximumWidth = Width;
    }

    /// <summary>
    /// Centers the window before it is first shown.
    /// </summary>
    protected override void SubclassPreShow() {
        this.CenterWindow();
    }

    /// <summary>
    /// Chooses a random light starfield background once. The index stays negative until it is set,
    /// and Next(0, Length) returns 0 to Length - 1, so it is a valid index into
    /// LightStarfieldMenus. The window is re-centered every frame, so it follows any change in
    /// screen size.
    /// </summary>
    protected override bool SubclassPreRender() {
        if ( this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );
        this.CenterWindow();
        return true;
    }

    /// <summary>
    /// Does nothing if the window is already set to draw, so repeated calls do not rebuild rows. On
    /// the first open it runs PreShow if the window has not been initialized, and each fresh open
    /// reloads the data from the world.
    /// </summary>
    public void Show() {
        if ( !this.ShouldBeDrawnNextGUIFrame ) {
            if ( !this.HasInitialized ) this.PreShow();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.PopulateData();
        }
    }

    /// <summary>
    /// Rebuilds every data row in a fixed order: the player row unless the game mode is
    /// Betrayal_EXP1, then Betrayal-controlled races, then all other races that are neither
    /// Betrayal-controlled nor Obscura-invaded, then Obscura-invaded races, and finally one pirate
    /// row. Each row must add exactly fourteen cells in header order.
    /// </summary>
    private void PopulateData() {
        // Index 1 is the first row after the header built in SubclassInit. Rows are then added
        // again with AddRow, so this call has to come before any of them.
        this.Grid.ClearRowCellContents( 1, true );

        //Player Stuff Here
        if ( World.Instance.GameMode != GameModeType.Betrayal_EXP1 )
        {
            // Player row. Most columns are left blank; it shows an owned-planet image, the text
            // "1" in the population column, the Federation icon in the alliance column, the
            // outpost count, the tech count, the two multipliers and the ship multiplier.
            ZenmevelGridRow row = Grid.AddRow();
            row.MinimumHeight = 20;
            row.MaximumHeight = 200;
            ZenmevelGridCell cell;
            cell = row.AddCell(Game.imgPlayerOwned);
            // Tooltip built at hover time: the player's race name followed by one influence line
            // for each race that is still alive. Because the name and a newline are always added,
            // the length check below always passes.
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(()=>
            {
                tooltipBuffer.EnsureResetForNextUpdate();
                tooltipBuffer.Add(RaceType.None.GetData().Name);
                tooltipBuffer.Add("\n");
                World.Instance.DoForRacesMeeting( null,
                    (RaceState them)=> {
                        if (!them.GetIsStillAlive(true))
                            return;

                        tooltipBuffer.Add("\n")
                            .Add(
                            string.Format(
                                Language.Current.GetValue("RacePowerGrid_RaceTooltip_InfluenceLine"), 
                                them.TypeData.Name, 
                                them.GetInfluenceString() ) );
                } );

                if(tooltipBuffer.GetLength()>0)
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(),TooltipLinePriorityType.Normal);
            });
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 13);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 13);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("1", BitmapFontType.ZektonWhiteBold, 13);
            cell = row.AddCell(AllianceType.Federation.GetData().Icon32);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);

            // An empty string is shown instead of 0 so the cell stays blank when the player owns
            // no outposts.
            int outpostCount = RaceType.None.GetData().State.GetNumberOfOwnedOutposts();
            cell = row.AddCell(outpostCount == 0 ? "" : outpostCount.ToString(), BitmapFontType.ZektonWhiteBold, 13);
            // Counts outposts owned by the player, by node type, scanning every node in the world
            // at hover time. Only types from HomeFleet up to Length are listed, and only when
            // their count is above zero.
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
                tooltipBuffer.EnsureResetForNextUpdate();
                ZenmevelEnumIndexedArray_MetaMapNodeType<int> countByType = new ZenmevelEnumIndexedArray_MetaMapNodeType<int>(MetaMapNodeType.Length);
                World.Instance.DoForNodesMeeting(null, (node) =>
                {
                    if (!node.TypeData.IsOutpost) return;
                    if (!node.GetIsPlayerOwned(true)) return;
                    countByType[node.TypeData.Type]++;
                });
                for (MetaMapNodeType type = MetaMapNodeType.HomeFleet; type < MetaMapNodeType.Length; type++)
                {
                    var data = type.GetData();
                    if (countByType[type] > 0)
                        tooltipBuffer.Add("\n").Add(string.Format(Language.Current.GetValue("RacePowerGrid_OutpostsTooltip_OutpostTypeLine"), data.NonRaceSpecificName, countByType[type]));
                }

                if (tooltipBuffer.GetLength() > 0)
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
            });
            
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell(World.Instance.PlayerTechs.Count.ToString(), BitmapFontType.ZektonWhiteBold, 13);
            // The science multiplier is computed for the player's techs under RaceType.None.
            // ScienceMultiplierParts is read straight after that call and stored in a local, so
            // the tooltip keeps this row's breakdown even after later rows call
            // GetScienceMultiplier again.
            float scienceMult = World.Instance.GetScienceMultiplier(World.Instance.PlayerTechs, RaceType.None, true);
            string techString = World.Instance.ScienceMultiplierParts;
            // "#,##0.0" gives one decimal with thousands separators, for example 1234.56 becomes
            // "1,234.6".
            cell = row.AddCell(scienceMult.ToString( "#,##0.0" ), BitmapFontType.ZektonWhiteBold, 13);
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ScienceTooltip") + techString, TooltipLinePriorityType.Normal);
            });

            // Same pattern as science: the parts string is copied into a local right after
            // GetManufacturingMultiplier, so later calls made for race rows do not change this
            // tooltip.
            float manufacturingMult = World.Instance.GetManufacturingMultiplier(World.Instance.PlayerTechs, RaceType.None, true);
            string manufactString = World.Instance.ManufacturingMultiplierParts;
            cell = row.AddCell(manufacturingMult.ToString("#,##0.0"), BitmapFontType.ZektonWhiteBold, 13);
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ManufacturingTooltip") + manufactString, TooltipLinePriorityType.Normal);
            });

            // "0.00" always shows two decimals, for example 1.2 becomes "1.20". The pirate
            // multiplier column that follows stays blank for the player.
            cell = row.AddCell(RaceType.None.GetData().State.GetShipAutoResolveMultiplier(ShipGroup.Normal).ToString("0.00"), BitmapFontType.ZektonWhiteBold, 13);
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_PlayerShipMultTooltip"), TooltipLinePriorityType.Normal);
            });
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
        }

        //Control Stuff Here
        World.Instance.DoForRacesMeeting(null, (RaceState item) =>
        {
            if (item.IsBetrayalControlledRace)
                AddRaceRow(item);
        });

        //Rest of Stuff Here
        World.Instance.DoForRacesMeeting(null, (RaceState item) =>
        {
            if (item.IsBetrayalControlledRace || item.IsObscuraInvadedRace)
                return;

            AddRaceRow(item);
        });

        //Obscura Invader Stuff Here
        World.Instance.DoForRacesMeeting(null, (RaceState item) =>
        {
            if (item.IsObscuraInvadedRace)
                AddRaceRow(item);
        });

        //Pirate Stuff Here
        int pirateArmadaCount = 0;
        // Adds up the defense armadas on every PirateFleet node to get the pirate armada count.
        World.Instance.DoForNodesMeeting(null, node =>
        {
            if (node.TypeData.Type != MetaMapNodeType.PirateFleet) return;
            pirateArmadaCount += node.DefenseArmadas.Count;
        });
        int pirateEffectivePower = 0;
        // Second scan over the same nodes that adds up each armada's effective power level.
        World.Instance.DoForNodesMeeting(null, node =>
        {
            if (node.TypeData.Type != MetaMapNodeType.PirateFleet) return;
            for (int i = 0; i < node.DefenseArmadas.Count; i++)
                pirateEffectivePower += node.DefenseArmadas[i].GetEffectivePowerLevel();
        });

        {
            // Pirate row: icon, armada count, total power, two blanks, the pirate empire icon when
            // one exists (otherwise no image), a blank planets column, the pirate base count, and
            // six blanks for the remaining columns.
            ZenmevelGridRow row = Grid.AddRow();
            row.MinimumHeight = 20;
            row.MaximumHeight = 200;

            ZenmevelGridCell cell;
            cell = row.AddCell(Game.imgPirateIcon);
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacialPowerGrid_Pirates"), TooltipLinePriorityType.Normal); ;
            });
            cell = row.AddCell(pirateArmadaCount.ToString(), BitmapFontType.ZektonWhiteBold, 13);
            // "#,##0" rounds to a whole number with separators, for example 12345 becomes
            // "12,345".
            cell = row.AddCell(pirateEffectivePower.ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 13);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell(World.Instance.PirateEmpireExists ? Game.imgPirateEmpireIcon : null);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell(World.Instance.PirateBases.Count.ToString(), BitmapFontType.ZektonWhiteBold, 13);
            // Groups pirate bases by their Race value at hover time and lists one line per race
            // that has at least one base.
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
                tooltipBuffer.EnsureResetForNextUpdate();
                ZenmevelEnumIndexedArray_RaceType<int> countByRaceType = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);
                for (int i = 0; i < World.Instance.PirateBases.Count; i++)
                {
                    RaceType race = World.Instance.PirateBases[i].Race;
                    countByRaceType[race]++;
                }
                // Only races from Acutian up to Length are listed. Bases counted
                // under other race values do not appear in the tooltip.
                for (RaceType type = RaceType.Acutian; type < RaceType.Length; type++)
                {
                    var data = type.GetData();
                    if (countByRaceType[type] > 0)
                        tooltipBuffer.Add("\n").Add(string.Format(Language.Current.GetValue("RacePowerGrid_OutpostsTooltip_PirateBaseLine"), data.Name, countByRaceType[type]));
                }

                if (tooltipBuffer.GetLength() > 0)
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
            });
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 10);
        }
    }

    /// <summary>
    /// Appends one fourteen-cell row for a race. Values shown in cells, plus isAlive, isSpacefaring
    /// and the Betrayal flag, are fixed when the row is built. Most tooltips instead read the
    /// race's live state through the captured me when the mouse is over the cell, so they can
    /// differ from the cell text until PopulateData runs again.
    /// </summary>
    public void AddRaceRow(RaceState item)
    {
        ZenmevelGridRow row = this.Grid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 200;

        //basic data
        RaceState me = item;
        ZenmevelGridCell cell;
        UnityEngine.Color labelColor = ColorMath.White;

        //ship stuff
        bool isSpacefaring = me.IsSpacefaring;
        // Captured by the display logic below: a dead race gets blank or "not alive" cells in most
        // columns, but the tech, multiplier and ship multiplier columns are filled in regardless.
        bool isAlive = me.GetIsStillAlive(false);

        //ground stuff
        bool isHydralRaceStandin = me.IsBetrayalControlledRace;

        cell = row.AddCell(me.TypeData.Icon);
        // Tooltip for the race icon. For a Betrayal-controlled race it lists influence for every
        // living race. For any other living race it lists mutual attitude lines toward every other
        // living race and then its own influence. A dead, non-Betrayal race gets only its name.
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
            ZenmevelCharacterDoubleBuffer tooltip = RacialPowerGridWindow.tooltipBuffer;
            tooltip.EnsureResetForNextUpdate();
            tooltip.Add(me.TypeData.Name);
            if (isHydralRaceStandin)
            {
                World.Instance.DoForRacesMeeting(null, (RaceState them) =>
                {
                    if (!them.GetIsStillAlive(true))
                        return;

                    tooltip.Add("\n").Add(
                        string.Format(
                            Language.Current.GetValue("RacePowerGrid_RaceTooltip_InfluenceLine"),
                            them.TypeData.Name,
                            them.GetInfluenceString()));
                });
            }
            else if (isAlive)
            {
                // Adds a blank line between the race name and the attitude lines; each attitude
                // line starts with its own newline.
                tooltip.Add("\n");
                World.Instance.DoForRacesMeeting(null, (RaceState them) =>
                {
                    if (them == me) return;
                    if (!them.GetIsStillAlive(true)) return;

                    tooltip.Add("\n").Add(
                        string.Format(
                            Language.Current.GetValue("RacePowerGrid_RaceTooltip_AttitudeLine"),
                            me.TypeData.Name,
                            them.TypeData.Name,
                            me.GetAttitudeString(them.TypeData.Type),
                            them.GetAttitudeString(me.TypeData.Type)));
                });

                tooltip.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue("RacePowerGrid_RaceTooltip_InfluenceLine"),
                        me.TypeData.Name,
                        me.GetInfluenceString())
                    );
            }
            if (tooltip.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltip.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
        // The armada count is shown only for a race that is alive and spacefaring; otherwise the
        // cell is blank.
        cell = row.AddCell(isAlive && isSpacefaring ? me.GetTotalArmadas().ToString() : "", BitmapFontType.ZektonWhiteBold, 13);
        // The power breakdown has three blocks separated by blank lines: each planet with its
        // armada count and summed power, each outpost the same way, and then one line per ship
        // priority with its armada count and power. The outpost name is built by using the outpost
        // type name as a format string filled with the owner name.
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            tooltipBuffer.EnsureResetForNextUpdate();
            me.DoForPlanets((planet) =>
            {
                int armadaCount = planet.DefenseArmadas.Count;
                int effectivePower = 0;
                for (int i = 0; i < planet.DefenseArmadas.Count; i++)
                    effectivePower += planet.DefenseArmadas[i].GetEffectivePowerLevel();
                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue("RacePowerGrid_PowerTooltip_PlanetLine"),
                        planet.Name, armadaCount, effectivePower));
            });
            tooltipBuffer.Add("\n");
            me.DoForOutposts((outpost) =>
            {
                int armadaCount = outpost.DefenseArmadas.Count;
                int effectivePower = 0;
                for (int i = 0; i < outpost.DefenseArmadas.Count; i++)
                    effectivePower += outpost.DefenseArmadas[i].GetEffectivePowerLevel();
                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue("RacePowerGrid_PowerTooltip_PlanetLine"),
                        string.Format( outpost.TypeData.Name, outpost.Owner.Name ),
                        armadaCount, effectivePower));
            });
            tooltipBuffer.Add("\n");
            // Runs DoForArmadas once per priority value and keeps only armadas whose
            // CurrentPriority matches, so priorities with no armadas produce no line. The
            // localization key is built from the enum name, for example "ShipPriorityType_None".
            for (ShipPriorityType i = ShipPriorityType.None; i < ShipPriorityType.Length; i++)
            {
                int count = 0;
                int power = 0;
                me.DoForArmadas(armada =>
                {
                    if (armada.CurrentPriority != i) return;
                    count++;
                    power += armada.GetEffectivePowerLevel();
                });
                if (count > 0)
                    tooltipBuffer.Add("\n").Add(
                        string.Format(
                            Language.Current.GetValue("RacePowerGrid_PowerTooltip_PriorityLine"),
                            Language.Current.GetValue("ShipPriorityType_" + i), count, power));
            }
            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
        // The armada cell's delegate is kept so the space power cell can reuse it, giving both
        // cells the same breakdown tooltip.
        ZenmevelGridCell armadaCell = cell;
        // The checks run in order: a dead race shows the "not alive" text, a living
        // non-spacefaring race shows the "not spacefaring" text in size 9, and otherwise total
        // effective armada power is shown as, for example, "12,345". The font size depends only on
        // isSpacefaring, so a dead spacefaring race's text uses size 13.
        cell = row.AddCell(!isAlive ? Language.Current.GetValue("RacialPowerGrid_NotAlive") : !isSpacefaring ? Language.Current.GetValue("RacialPowerGrid_NotSpacefaring") : me.GetTotalEffectiveArmadaPower().ToString("#,##0"), BitmapFontType.ZektonWhiteBold, isSpacefaring ? 13 : 9);
        cell.MouseoverDelegate = armadaCell.MouseoverDelegate;

        //ground power stuff
        double effectiveGroundPower = me.GetEffectiveTotalGroundPower();
        int groundSoldiers = me.GetTotalPopulationOfProfession(ProfessionType.GroundSoldiers);
        string groundPowerString = effectiveGroundPower.ToString("#,##0");
        cell = row.AddCell(isAlive ? groundPowerString : "", BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(ProfessionType.GroundSoldiers.GetData().Name + ": " + Configuration.GetNumberFormattedMillionsBillions(groundSoldiers, true, false) + "\n\n" + Language.Current.GetValue("PlanetInventoryTooltip_GroundPower"), TooltipLinePriorityType.Normal);
        });

        //population
        int civilians = me.GetTotalPopulationOfProfession(ProfessionType.Civilians);
        int children = me.GetTotalPopulationOfChildren(); ;

        // Transport population is rounded down to a whole number, for example 3.7 becomes 3.
        int personnelTransports = UnityEngine.Mathf.FloorToInt( me.GetTotalPopulationOfPersonnelTransports() );

		// The total population is formatted in millions or billions, and only for a living race; a
		// dead race's cell is blank.
		int totalPop = me.GetTotalPopulationOfAllProfessions();
		string totalPopString;
		if ( isAlive )
			totalPopString = Configuration.GetNumberFormattedMillionsBillions( totalPop, false );
		else
			totalPopString = "";
        cell = row.AddCell(totalPopString, BitmapFontType.ZektonWhiteBold, 13);
        // A Betrayal-controlled race's tooltip shows only ground soldiers and personnel transports
        // under its own label. Other races get soldiers, civilians, children and transports, each
        // on its own line. All of these counts were captured when the row was built.
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            if (isHydralRaceStandin)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("HydralStandinRace_Population") +
                    Configuration.GetNumberFormattedMillionsBillions(groundSoldiers, true, false) +
                    "\n" + StockpileItemType.PersonnelTransports.GetData().Name + ": " + Configuration.GetNumberFormattedMillionsBillions(personnelTransports, true, false), TooltipLinePriorityType.Normal);
            else
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(ProfessionType.GroundSoldiers.GetData().Name + ": " +
                    Configuration.GetNumberFormattedMillionsBillions(groundSoldiers, true, false) +
                    "\n" + ProfessionType.Civilians.GetData().Name + ": " +
                    Configuration.GetNumberFormattedMillionsBillions(civilians, true, false) +
                    "\n" + ProfessionType.Children1.GetData().Name + ": " +
                    Configuration.GetNumberFormattedMillionsBillions(children, true, false) +
                    "\n" + StockpileItemType.PersonnelTransports.GetData().Name + ": " +
                    Configuration.GetNumberFormattedMillionsBillions(personnelTransports, true, false), TooltipLinePriorityType.Normal);
        });

        //alliance
        cell = row.AddCell((me.CurrentAlliance != AllianceType.None && isAlive) ? me.CurrentAlliance.GetData().Icon32 : null);
        // The icon is shown only when there is an alliance and the race is alive. The tooltip
        // reads CurrentAlliance at hover time and exits early when it is None. Otherwise it shows
        // the alliance name, its description and one member line for every race in the same
        // alliance, including this race itself.
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            if(me.CurrentAlliance == AllianceType.None)
                return;

            tooltipBuffer.EnsureResetForNextUpdate();
            tooltipBuffer.Add(me.CurrentAlliance.GetData().Name);
            tooltipBuffer.Add("\n");
            tooltipBuffer.Add("\n").Add(me.CurrentAlliance.GetData().Description);
            World.Instance.DoForRacesMeeting(null, (RaceState them) =>
            {
                if (them.CurrentAlliance != me.CurrentAlliance) return;
                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue("RacePowerGrid_AllianceTooltip_MemberLine"),
                        them.TypeData.Name, me.CurrentAlliance.GetData().Name));
             });
            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
        
        // The planet count is blank for a dead race. The tooltip lists each planet's name, type,
        // population and this race's compatibility with it to one decimal.
        cell = row.AddCell(isAlive ? me.GetNumberOfOwnedPlanets().ToString() : "", BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            tooltipBuffer.EnsureResetForNextUpdate();
            me.DoForPlanets((planet) =>
            {
                int pop = planet.GetTotalPopulation(false);
                string popString = Configuration.GetNumberFormattedMillionsBillions(pop, true);
                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue("RacePowerGrid_PlanetsTooltip_PlanetLine"),
                        planet.Name, planet.PlanetTypeData.Name, popString, me.GetCompatibilityForNonRCISpecific(planet).ToString("0.0")));
            });
            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
        
        //outposts
        int outpostCount = me.GetNumberOfOwnedOutposts();
        // Blank when the race is dead or owns no outposts; otherwise the count, with a tooltip
        // that groups the race's outposts by node type from HomeFleet upward.
        cell = row.AddCell(!(isAlive && outpostCount > 0) ? "" : outpostCount.ToString(), BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() => {
            tooltipBuffer.EnsureResetForNextUpdate();
            ZenmevelEnumIndexedArray_MetaMapNodeType<int> countByType = new ZenmevelEnumIndexedArray_MetaMapNodeType<int>(MetaMapNodeType.Length);
            me.DoForOutposts((outpost) =>
            {
                countByType[outpost.TypeData.Type]++;
            });
            for (MetaMapNodeType type = MetaMapNodeType.HomeFleet; type < MetaMapNodeType.Length; type++)
            {
                var data = type.GetData();
                if (countByType[type] > 0)
                    tooltipBuffer.Add("\n").Add(string.Format(Language.Current.GetValue("RacePowerGrid_OutpostsTooltip_OutpostTypeLine"), data.NonRaceSpecificName, countByType[type]));
            }

            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });

        // Blank when there are no wars or the race is dead. The tooltip lists every other race
        // where either side is attacking the other, and adds an internal-war line when
        // CurrentState is InternalWar.
        int warCount = me.GetCountOfWars(false);
        cell = row.AddCell(warCount <= 0 || !isAlive? "" : warCount.ToString(), BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            tooltipBuffer.EnsureResetForNextUpdate();
            World.Instance.DoForRacesMeeting(null, (RaceState them) =>
            {
                if (me == them)
                    return;

                if (!me.GetIsAttacking(them) && !them.GetIsAttacking(me))
                    return;

                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue(
                            "RacePowerGrid_WarsTooltip_WarWithRaceLine"), 
                            me.TypeData.Name, 
                            them.TypeData.Name));
                                             
            });
            if (me.CurrentState == RaceStatus.InternalWar)
                tooltipBuffer.Add("\n").Add(
                    string.Format(
                        Language.Current.GetValue(
                            "RacePowerGrid_WarsTooltip_InternalWarLine"),
                            me.TypeData.Name));

            if (tooltipBuffer.GetLength() > 0)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        });
        
            //techs
        cell = row.AddCell(me.ResearchedTechs.Count == 0 ? "" : me.ResearchedTechs.Count.ToString(), BitmapFontType.ZektonWhiteBold, 13);
        // As in the player row, the parts string is copied right after the multiplier call, so
        // each row's tooltip keeps its own breakdown.
        float scienceMult = World.Instance.GetScienceMultiplier(me.ResearchedTechs, me.TypeData.Type, true);
        string techString = World.Instance.ScienceMultiplierParts;
        cell = row.AddCell(scienceMult.ToString("#,##0.0"), BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ScienceTooltip") + techString, TooltipLinePriorityType.Normal);
        });
        float manufacturingMult = World.Instance.GetManufacturingMultiplier(me.ResearchedTechs, me.TypeData.Type, true);
        string manufactString = World.Instance.ManufacturingMultiplierParts;
        cell = row.AddCell(manufacturingMult.ToString("#,##0.0"), BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ManufacturingTooltip") + manufactString, TooltipLinePriorityType.Normal);
        });
        
            //ship mult
        cell = row.AddCell(me.GetShipAutoResolveMultiplier(ShipGroup.Normal).ToString("0.00"), BitmapFontType.ZektonWhiteBold, 13);
        cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(()=>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ShipMultTooltip"), TooltipLinePriorityType.Normal);
        });
        // Races whose type data is flagged IsNotPiratical get a blank pirate multiplier cell with
        // no tooltip. All other races show their pirate-group multiplier to two decimals.
        if (me.TypeData.IsNotPiratical)
            cell = row.AddCell("", BitmapFontType.ZektonWhiteBold, 13);
        else
        {
            cell = row.AddCell(item.GetShipAutoResolveMultiplier(ShipGroup.Pirate).ToString("0.00"), BitmapFontType.ZektonWhiteBold, 13);
            cell.MouseoverDelegate = new ZenmevelControlMouseoverDelegate(()=>
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("RacePowerGrid_ShipPirateMultTooltip"), TooltipLinePriorityType.Normal);
            });
        }
    }

    /// <summary>
    /// Hides the window by clearing the draw flag; the rows stay in the grid until the next
    /// PopulateData call.
    /// </summary>
    public void Close() {
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    
    /// <summary>
    /// Returning true marks the Cancel key as handled by this window after closing it. Any other
    /// key returns false so it can be handled elsewhere.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind) {
        if ( Bind == KeyBind.Cancel ) {
            this.Close();
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Rebuilds all rows so the table reflects changes reported by ability processing.
    /// </summary>
    public void HandleNotificationOfChangesFromAbilityProcessing() {
        this.PopulateData();
    }
    
    /// <summary>
    /// Draws the parts outside the grid each frame: the title, the half-to-fully opaque backdrop
    /// image, the close button with its click-outside handling, and the footer note. Positions come
    /// from 1024x720 inner or 1920x1080 outer layout coordinates, converted to the current screen.
    /// </summary>
    public override void DoNonGUIRenderStuff( UnityRenderer R ) {

        // Point (512, 5) is the horizontal middle of the 1024-wide layout at its top edge, and the
        // title is anchored there by its center.
        ZenmevelPoint titlePosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );
        R.DrawSpriteTextAutosized( Language.Current.GetValue( "Header_RacialPowerGrid" ), titlePosition.X, titlePosition.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        //middle ground
        if (imgRacialPowerGridMiddleGround == null)
            imgRacialPowerGridMiddleGround = Game.Instance.LoadImage("Misc/ExtraGUIParts/RacialPowerGrid", 1920, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);

        ZenmevelPoint middleGroundPosition = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer(0, 0);
        // Alpha is 0.5 + BackgroundAlpha / 2, so BackgroundAlpha 0 gives 0.5 and 1 gives 1.0; the
        // backdrop never drops below half opacity.
        R.DrawImage(imgRacialPowerGridMiddleGround, middleGroundPosition.X, middleGroundPosition.Y, ColorMath.FromAlphaAndColor(ColorMath.White, .5f + Game.BackgroundAlpha / 2f), ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        //close button
        ZenmevelPoint closeButtonPosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512 + 465, 0 - 1 );
        // The first handler closes on the first unhandled left mouse down over the button. The
        // second handler closes on a left click outside a 1024 by 720 box centered on the screen.
        // Both handlers return true in every case.
        Game.Instance.EnableStandardCloseButton(R, closeButtonPosition.X, closeButtonPosition.Y, (input)=>{
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                Close();
                return true;
            }
            return true;
        }, (input) => {
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // For example, on a screen 1920 wide, a click at X 300 is 660 from the center,
                // which is over 512, so the window closes.
                int xDist = System.Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                if (xDist > 512)
                {
                    Close();
                    return true;
                }
                // The vertical check uses 360, half of 720, so a click above or below the central
                // box also closes the window.
                int yDist = System.Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                if (yDist > 360)
                {
                    Close();
                    return true;
                }
            }
            return true;
        } );

        //footer text
        ZenmevelPoint footerTextPosition = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 690);
        // The footer note is anchored by its center at (512, 690) near the bottom of the 1024x720
        // layout, in the same font family as the grid cells.
        R.DrawSpriteTextAutosized(Language.Current.GetValue("Note_RacialPowerGrid"), footerTextPosition.X, footerTextPosition.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.ZektonWhiteBold, 13, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);
    }
}
