/*
 * Builds and shows a full-screen table of ship types, with one row per distinct design, pilot and
 * combat side, each row holding alive counts and combat stats. A singleton lays out a fixed-width
 * header grid in SubclassInit. Show then marks the window for drawing and calls PopulateData.
 * PopulateData clears the data rows, gathers entries while a combat is running through
 * Helper_CheckForAddToList, sorts them, and adds cells in the same order the header columns were
 * added. Tooltip lambdas on cells build their text only on mouseover, from the captured entry.
 * DoNonGUIRenderStuff draws the title, a footer note and a close button around the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

//does what it sounds like
public class ShipTypeDetailsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the constructor is private, so every caller reaches the window
    /// through this field.
    /// </summary>
    public static ShipTypeDetailsWindow Instance = new ShipTypeDetailsWindow();

    /// <summary>
    /// Created in SubclassInit and null until then, which is why HandleMouseWheel checks
    /// HasInitialized before touching it.
    /// </summary>
    private ZenmevelGrid Grid = null;

    /// <summary>
    /// Sets only fixed visual options; the grid and its columns are built later in SubclassInit.
    /// </summary>
    private ShipTypeDetailsWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false; //don't need underlying box for a full-screen window
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        //So the window ends up the right spot
        AddLabel(40, 40, "");

        int scaleWidth = 30;
        int countWidth = 40;
        int nameWidth = 150;
        int hostRaceWidth = 100;
        int maxHealthWidth = 80;
        int maxShieldsWidth = 50;
        int maxSpeedWidth = 50;
        int dpsWidth = 80;
        int attackRangeWidth = 50;
        int pilotWidth = 90;
        int weaponsWidth = 200;
        // Sums the eleven column widths plus a 2-pixel gap between each pair: 920 + 10 × 2 = 940
        // pixels. The terms are added in a different order from the columns, but the sum is the
        // same.
        int totalWidth = scaleWidth + 2 +
                            countWidth + 2 +
                            nameWidth + 2 +
                            hostRaceWidth + 2 +
                            maxHealthWidth + 2 +
                            dpsWidth + 2 +
                            pilotWidth + 2 +
                            maxShieldsWidth + 2 +
                            maxSpeedWidth + 2 +
                            attackRangeWidth + 2 +
                            weaponsWidth;
        // The grid is 940 wide and 600 tall; rows beyond that height are reached with the mouse
        // wheel through HandleMouseWheel.
        this.Grid = this.AddZenmevelGrid(totalWidth, 600);
        Grid.BackgroundStyle = null;

        //****************** header row

        ZenmevelGridRow row;

        // This header row is row index 0; Helper_AddColumn writes into Grid.Rows[0], so it must
        // exist before any column is added.
        row = Grid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;

        // The order of these calls sets the column order, and PopulateData adds each row's cells
        // in exactly this sequence. Reordering one side without the other puts values under the
        // wrong headers.
        Helper_AddColumn("ShipTypeDetailsGrid_Scale", scaleWidth, BitmapFontType.ZektonWhiteBold, 10 );
        Helper_AddColumn("ShipTypeDetailsGrid_Count", countWidth, BitmapFontType.ZektonWhiteBold, 11 );
        Helper_AddColumn("ShipTypeDetailsGrid_ShipName", nameWidth, BitmapFontType.ZektonWhiteBold, 12 );
        Helper_AddColumn("ShipTypeDetailsGrid_HostRaceName", hostRaceWidth, BitmapFontType.ZektonWhiteBold, 11 );
        Helper_AddColumn("ShipTypeDetailsGrid_MaxHealth", maxHealthWidth, BitmapFontType.ZektonWhiteBold, 12 );
        Helper_AddColumn("ShipTypeDetailsGrid_MaxShields", maxShieldsWidth, BitmapFontType.ZektonWhiteBold, 11 );
        Helper_AddColumn("ShipTypeDetailsGrid_MaxSpeed", maxSpeedWidth, BitmapFontType.ZektonWhiteBold, 11 );
        Helper_AddColumn("ShipTypeDetailsGrid_DPS", dpsWidth, BitmapFontType.ZektonWhiteBold, 12 );
        Helper_AddColumn("ShipTypeDetailsGrid_AttackRange", attackRangeWidth, BitmapFontType.ZektonWhiteBold, 11 );
        Helper_AddColumn("ShipTypeDetailsGrid_PilotName", pilotWidth, BitmapFontType.ZektonWhiteBold,  12);
        Helper_AddColumn("ShipTypeDetailsGrid_Weapons", weaponsWidth, BitmapFontType.ZektonWhiteBold, 12 );

        SetFromControls();
        return;
    }

    /// <summary>
    /// Adds a localized header cell to row 0 and a matching grid column. Minimum and maximum width
    /// are set to the same value, so the column never stretches or shrinks.
    /// </summary>
    private void Helper_AddColumn( string LocaKey, int Width, BitmapFontType FontType, float FontSize )
    {
        ZenmevelGridCell headerCell = Grid.Rows[0].AddCell(Language.Current.GetValue( LocaKey ), FontType, FontSize );
        ZenmevelGridColumnDefinition column = Grid.AddColumn();
        column.MinimumWidth = Width;
        column.MaximumWidth = Width;
    }

    protected override void SubclassPreShow()
    {
        this.CenterWindow();
    }

    /// <summary>
    /// Picks a random light starfield background once, only while the index is still negative and
    /// the array exists. It then re-centers the window every frame and always returns true.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        if (DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);

        this.CenterWindow();

        return true;
    }

    /// <summary>
    /// Does nothing while the window is already showing, so repeated calls do not rebuild the rows.
    /// PreShow runs only when HasInitialized is false, before PopulateData reads Grid.
    /// </summary>
    public void Show()
    {
        if ( !this.ShouldBeDrawnNextGUIFrame )
        {
            if ( !this.HasInitialized )
                this.PreShow();

            this.ShouldBeDrawnNextGUIFrame = true;
            PopulateData();
        }
    }

    /// <summary>
    /// Rebuilds every data row from scratch. When no combat is running, nothing is gathered, so
    /// only the header row remains.
    /// </summary>
    private void PopulateData()
    {
        List<ShipDetailsEntry> items = new List<ShipDetailsEntry>();

        // Passes 1, the index of the first row after the header row built in SubclassInit.
        Grid.ClearRowCellContents( 1, true );
        
        //first, check if we're in combat
        bool HasCombat = World.Instance.CurrentCombat != null;
        if ( HasCombat )
        {
            //if so, then the ships won't be removed from the arrays immediately--they're dead, but they're still there for UI
            // so, instead, we check what's actually alive anyhow
            Ship ship = World.Instance.CurrentCombat.PlayerShip;
            // The player ship is added first, using its own PilotType as part of the grouping key.
            Helper_CheckForAddToList(ship, ship.PilotType, items);
            // Every other ship in the combat passes through the filters below. The player ship is
            // skipped because it was already counted above.
            World.Instance.CurrentCombat.DoForShips( otherShip =>
            {
                //don't show off-screen deployment ships
                if ( otherShip == World.Instance.CurrentCombat.PlayerShip )
                    return;
    
                if ( !ship.Design.TypeData.IsNonDeployable )
                    return;
    
                Helper_CheckForAddToList( otherShip, otherShip.PilotType, items );
            } );
        }

        // Sort keys in priority order: the player's home-fleet type built by humanity
        // (CreatedByRace None), then larger Scale, then flagship types, then type name A to Z,
        // then creating race's name A to Z.
        items.Sort( ( a, b ) =>
        {
            int result;

            //player first, if at all
            result = ( b.Design.CreatedByRace == RaceType.None && b.Design.TypeData.Type == World.Instance.HomeFleet.ShipType ).CompareTo( a.Design.CreatedByRace == RaceType.None && a.Design.TypeData.Type == World.Instance.HomeFleet.ShipType );
            // Comparing b to a puts entries with a true condition first, because bool true sorts
            // above false. The same reversal is used for Scale and the flagship flag.
            if ( result != 0 )
                return result;

            //bigger ships before smaller ships
            result = b.Design.TypeData.Scale.CompareTo( a.Design.TypeData.Scale );
            if ( result != 0 )
                return result;

            //flagships before non-flagships
            result = b.Design.TypeData.IsFlagshipType.CompareTo( a.Design.TypeData.IsFlagshipType );
            if ( result != 0 )
                return result;

            //first, group the ship types together
            result = a.Design.TypeData.Name.CompareTo( b.Design.TypeData.Name );
            if ( result != 0 )
                return result;

            //then use race
            return a.Design.CreatedByRace.GetData().Name.CompareTo( b.Design.CreatedByRace.GetData().Name );
        } );

        for ( int i = 0; i < items.Count; i++ ) 
        {
            ShipDetailsEntry item = items[i];

            ZenmevelGridRow row = Grid.AddRow();
            row.MinimumHeight = 20;
            row.MaximumHeight = 200;

            ShipDetailsEntry itemForTooltip = item; //a temp local so we dont use a lot of old allocations for tooltipping

            // Humanity is represented by RaceType.None here, which is the same test the sort uses
            // for the player's own ships.
            bool hostIsHumanity = item.Design.CreatedByRace == RaceType.None;

            Color lineColor;
            // Outside combat the colour depends only on whether humanity built the design. In
            // combat it follows the entry's side: player yellow, friendly blue, neutral orange,
            // otherwise red. Side is read only in combat, since entries from the design-only
            // overload keep Side null.
            if ( !HasCombat )
                lineColor = hostIsHumanity ? ColorMath.LightBlue : ColorMath.LightRed;
            else if ( item.Side.SideType == CombatSideType.Player )
                lineColor = ColorMath.LightYellow;
            else if ( item.Side.GetIsFriendlyTowardsPlayer() )
                lineColor = ColorMath.LightBlue;
            else if ( item.Side.GetIsNeutralTowardsPlayer() )
                lineColor = ColorMath.LightOrange;
            else
                lineColor = ColorMath.LightRed;

            //scale representation
            ZenmevelGridCell cell = row.AddCell(Language.Current.GetValue( "ShipScale_" + item.Design.TypeData.Scale ), BitmapFontType.ZektonWhiteBold, 10 );

            string count;
            // Shows one number when every alive ship is visible, e.g. "1,234". Otherwise it shows
            // visible over total, e.g. 2 visible of 5 gives "2 / 5".
            if ( item.CurrentAliveAndVisibleCount == item.CurrentAliveOverallCount )
                count = item.CurrentAliveOverallCount.ToString("#,##0");
            else
                count = item.CurrentAliveAndVisibleCount.ToString("#,##0") + " / " + item.CurrentAliveOverallCount.ToString("#,##0");

            //count
            cell = row.AddCell(count, BitmapFontType.ZektonWhiteBold, 12 );
            // Greys the count when none of the alive ships are visible.
            if ( item.CurrentAliveAndVisibleCount == 0 )
                cell.ForegoundColor = ColorMath.LightGray;
            else
                cell.ForegoundColor = ColorMath.White;

            //weapons
            int attackSystemCount = 0;
            string AttackSystemDescriptions = "";
            // Iterates every system slot for this pilot, keeping only those whose category is
            // Weapon, and joins their names with ", ", e.g. "A, B".
            for ( int j = 0; j < item.Design.GetWeaponCount(); j++ )
            {
                ShipSystemType weapon = item.Design.GetWeaponTypeByIndex( item.Pilot, j );
                if ( weapon.GetData().Category != ShipSystemCategory.Weapon )
                    continue;
                if ( AttackSystemDescriptions.Length > 0 )
                    AttackSystemDescriptions += ", ";
                AttackSystemDescriptions += weapon.GetData().Name;
                attackSystemCount++;
            }

            //define name
            cell = row.AddCell( item.Design.TypeData.Name, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 12 );
            cell.ForegoundColor = lineColor;
            // The tooltip is built only on mouseover, from the captured entry: the type name, then
            // its long description in grey.
            cell.MouseoverDelegate = () =>
            { 
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( itemForTooltip.Design.TypeData.Name + "\n[#999999]" + itemForTooltip.Design.TypeData.DescriptionLong, TooltipLinePriorityType.Normal, TooltipAnchoringType.Up );
            };

            //host race name
            cell = row.AddCell(item.Design.CreatedByRace.GetData().NamePlural, BitmapFontType.ZektonWhiteBold, 11 );
            cell.ForegoundColor = lineColor;

            //max health
            if ( item.Design.TypeData.ImmuneToAllDamage )
            {
                cell = row.AddCell( Language.Current.GetValue("ShipTooltip_Invincible"), BitmapFontType.ZektonWhiteBold, 12 );
                cell.ForegoundColor = lineColor;
            }
            else
            {
                // Hull strength depends on both the side and the pilot, so the same design can
                // show different values on different rows.
                cell = row.AddCell(item.Design.GetMaxHullStrength(item.Side, item.Pilot).ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 12 );
                cell.ForegoundColor = lineColor;
                // Lists only modifiers whose effect is IncomingDamage, one per line. Each line
                // reads as the modifier type followed by its per-damage-type factors as percents,
                // e.g. a value of 0.5 prints "50% " plus the key. If none qualify, a localized
                // no-modifiers line is shown instead.
                cell.MouseoverDelegate = () => {
                    //so that we can print out info about modifiers, and the like
                    string modifiersTooltip = "";

                    itemForTooltip.Design.DoForModifiers(itemForTooltip.Side, itemForTooltip.Pilot, ( modifier ) =>
                    {
                        if ( modifier.EffectType != ShipModifierEffectType.IncomingDamage )
                            return;

                        if ( modifiersTooltip.Length > 0 )
                            modifiersTooltip += "\n";

                    modifiersTooltip += modifier.Type + ": [#999999]";

                    //printing modifier string
                    ZenmevelSparseLookupPair<DamageType, float> pair;

                    // Pairs are separated by ", ", with no separator before the first.
                    for ( int pairIndex = 0; pairIndex < modifier.DamageModifierByShotType.GetPairCount(); pairIndex++ )
                    {
                        if ( pairIndex > 0 )
                            modifiersTooltip += ", ";

                        pair = modifier.DamageModifierByShotType.GetPairByIndex(pairIndex);

                        modifiersTooltip += (pair.Value*100) + "% " + pair.Key;
                    }
                    
                    } );

                    // An empty string here means no IncomingDamage modifier was found for this
                    // side and pilot.
                    if ( modifiersTooltip.Length <= 0 )
                        modifiersTooltip = "[#999999]" + Language.Current.GetValue("ShipSystemTooltip_NoHullModifiers");

                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( itemForTooltip.Design.TypeData.Name + "\n" + modifiersTooltip, TooltipLinePriorityType.Normal, 700 );
                };
            }

            //max shields
            cell = row.AddCell(item.Design.GetMaxShieldStrength(item.Side, item.Pilot).ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 11 );
            cell.ForegoundColor = lineColor;

            //max speed
            cell = row.AddCell(item.Design.GetBaseSpeed(item.Side, item.Pilot).ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 12 );
            cell.ForegoundColor = lineColor;

            //dps
            cell = row.AddCell(item.Design.GetDPS(item.Side, item.Pilot, null, false, false).ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 12 );
            cell.ForegoundColor = lineColor;

            //attack range
            cell = row.AddCell(item.Design.GetAttackRange(item.Side, item.Pilot, true, true).ToString("#,##0"), BitmapFontType.ZektonWhiteBold, 12 );
            cell.ForegoundColor = lineColor;

            //pilot
            cell = row.AddCell(item.Pilot.GetData().ShortName, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 11 );
            cell.ForegoundColor = lineColor;
            // The pilot tooltip is attached only when a pilot is set and the design's per-pilot
            // table exists and holds a non-None modifier for that pilot. Every other pilot cell
            // has no mouseover.
            if ( itemForTooltip.Pilot != PilotType.None && itemForTooltip.Design != null && itemForTooltip.Design.TypeData.PilotModifierByPilotType != null &&
                    itemForTooltip.Design.TypeData.PilotModifierByPilotType[itemForTooltip.Pilot] != PilotModifierType.None )
            {
                cell.MouseoverDelegate = () =>
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( itemForTooltip.Pilot.GetData().Name + " - " +
                            itemForTooltip.Design.TypeData.Name + "\n[#999999]" + itemForTooltip.Design.TypeData.PilotModifierByPilotType[itemForTooltip.Pilot].GetData().Name, TooltipLinePriorityType.Normal, TooltipAnchoringType.Up );
                };
            }

            //weapons
            cell = row.AddCell( AttackSystemDescriptions, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 12 );
            cell.ForegoundColor = lineColor;
            // Builds one line per weapon from a localized format string with four values: name,
            // attack power, shots per salvo, and the reciprocal of the fire rate. The player ship
            // is passed into the rate and power lookups only during combat, otherwise null.
            cell.MouseoverDelegate = () => 
            {
                string suffix = "";

                for (int weaponIndex = 0; weaponIndex < itemForTooltip.Design.GetWeaponCount(); weaponIndex++)
                {
                    ShipSystemType weapon = itemForTooltip.Design.GetWeaponTypeByIndex(itemForTooltip.Pilot, weaponIndex);
                    if (weapon.GetData().Category != ShipSystemCategory.Weapon)
                        continue;
                    // A rate of zero or less prints "0" below instead of dividing. Otherwise 1 /
                    // rate is shown with at most one decimal, e.g. a rate of 0.5 shows "2".
                    float rate = weapon.GetData().GetWeaponFireRate( World.Instance.CurrentCombat == null ? null : World.Instance.CurrentCombat.PlayerShip, itemForTooltip.Design, itemForTooltip.Pilot );
                    string damageTypeName = Language.Current.GetValue( "DamageType_Name_" + weapon.GetData().DamageType.ToString() );

                    if (suffix.Length > 0)
                        suffix += "\n";
                    suffix += string.Format(
                        Language.Current.GetValue("ShipSystemTooltip_WeaponStatsLine1" ),
                        weapon.GetData().Name,
                        weapon.GetData().GetAttackPower( itemForTooltip.Side, World.Instance.CurrentCombat == null ? null : World.Instance.CurrentCombat.PlayerShip, itemForTooltip.Design, itemForTooltip.Pilot, false, false ),
                        weapon.GetData().NumberOfShotsPerSalvo,
                        rate <= 0 ? "0" : (1 / rate ).ToString("0.#" ) );
                    // The ammo suffix appears only for weapons with a positive base ammunition.
                    if ( weapon.GetData().BaseMaxAmmunition > 0 )
                    {
                        suffix += string.Format( Language.Current.GetValue("ShipSystemTooltip_WeaponStatsLine1_MaxAmmoSuffix" ), weapon.GetData().BaseMaxAmmunition );
                    }
                    // The damage type is appended in parentheses only when its localized name is
                    // non-empty.
                    if ( damageTypeName.Length > 0 )
                        suffix += "  (" + damageTypeName + ")";
                }

                ZenmevelGUIManager.Instance.AddLineToNextTooltip( itemForTooltip.Design.TypeData.Name + "\n" + suffix, TooltipLinePriorityType.Normal, 700 );
            };
        }
    }

    /// <summary>
    /// Groups by design alone, matching only entries with no pilot and a null side. A match adds
    /// one to both counts; otherwise a new entry starts at 1 and 1. The list search is linear, so
    /// each call costs time in proportion to the entries already gathered.
    /// </summary>
    public void Helper_CheckForAddToList( ShipDesign Design, List<ShipDetailsEntry> List )
    {
        if ( !Design.GetShouldBeDisplayed() )
            return;

        for ( int i = 0; i < List.Count; i++ )
        {
            ShipDetailsEntry check = List[i];
            if ( check.Design != Design )
                continue;
            if ( check.Pilot != PilotType.None )
                continue;
            if ( check.Side != null )
                continue;
            check.CurrentAliveAndVisibleCount++; //because it was necessarily visible, by telling us to deploy into a solar system view
            check.CurrentAliveOverallCount++;
            return;
        }

        ShipDetailsEntry entry = new ShipDetailsEntry();
        entry.Design = Design;
        entry.Pilot = PilotType.None;
        entry.Side = null;
        entry.CurrentAliveAndVisibleCount = 1; //because it was necessarily visible, by telling us to deploy into a solar system view
        entry.CurrentAliveOverallCount = 1;
        List.Add( entry );
    }
    /// <summary>
    /// Groups ships by the triple of design, pilot and side. A ship always adds to the overall
    /// count but adds to the visible count only when it is not completely hidden and disabled. For
    /// example, three matching ships with one hidden give 2 visible and 3 overall.
    /// </summary>
    public void Helper_CheckForAddToList( Ship RawShip, PilotType Pilot, List<ShipDetailsEntry> List )
    {
        if ( !RawShip.Design.GetShouldBeDisplayed() )
            return;

        for ( int i = 0; i < List.Count; i++ )
        {
            ShipDetailsEntry check = List[i];
            if ( check.Design != RawShip.Design )
                continue;
            if ( check.Pilot != Pilot )
                continue;
            if ( check.Side != RawShip.Side )
                continue;
            if ( !RawShip.IsCompletelyHiddenAndDisabled )
                check.CurrentAliveAndVisibleCount++;
            check.CurrentAliveOverallCount++;
            return;
        }

        ShipDetailsEntry entry = new ShipDetailsEntry();
        entry.Design = RawShip.Design;
        entry.Pilot = Pilot;
        entry.Side = RawShip.Side;
        // Visible starts from the default 0 and becomes 1 only for a ship that isn't hidden, so a
        // hidden first ship leaves it at 0.
        if ( !RawShip.IsCompletelyHiddenAndDisabled )
            entry.CurrentAliveAndVisibleCount++;
        entry.CurrentAliveOverallCount = 1;
        List.Add( entry );
    }

    /// <summary>
    /// Only stops drawing; the grid rows stay until the next PopulateData clears them.
    /// </summary>
    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Cancel closes the window and reports the key as handled; any other bind returns false and is
    /// left unhandled.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        if ( Bind == KeyBind.Cancel )
        {
            this.Close();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds all rows in the same way Show does.
    /// </summary>
    public void HandleNotificationOfChangesFromAbilityProcessing()
    {
        PopulateData();
    }

    public void HandleMouseWheel( float Delta)
    {
        if (!this.HasInitialized)
            return;
        this.Grid.HandleMouseWheel(Delta);
    }
    
    /// <summary>
    /// Positions are given on a 1024x720 reference layout: the title centred at (512, 5), the close
    /// button at (977, -1), and the footer note at (512, 690). Each text uses its combat or
    /// solar-system key, depending on whether a combat is running.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        ZenmevelPoint point = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        if ( World.Instance.CurrentCombat == null )
            R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_ShipClassSolarSystem"), point.X, point.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
        else
            R.DrawSpriteTextAutosized(Language.Current.GetValue("Header_ShipClassCombat"), point.X, point.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        //close button stuff
        ZenmevelPoint offsetPoint = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        Game.Instance.EnableStandardCloseButton(R, offsetPoint.X, offsetPoint.Y, (input) =>
        {
            //these two lambdas are OnDraw and RawZoneOnly_Handler
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                this.Close();
                return true;
            }
            return true;
        }
        , (input) =>
        {
            //block out the map clicking so that stuff doesn't go flying off to the map when you click here
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                // The window spans 1024 by 720 around the screen centre. A first unhandled left
                // click more than 512 pixels sideways or 360 pixels vertically from the centre
                // closes the window.
                int mouseXDiffFromCenter = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                if (mouseXDiffFromCenter > 512)
                {
                    this.Close();
                    return true;
                }
                int mouseYDiffFromCenter = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                if (mouseYDiffFromCenter > 360)
                {
                    this.Close();
                    return true;
                }
            }
            // Returns true even for clicks inside the area, so the click is consumed here and
            // never reaches the map.
            return true;
        });

        ZenmevelPoint point2 = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 690);
        if ( World.Instance.CurrentCombat == null )
            R.DrawSpriteTextAutosized(Language.Current.GetValue("Note_ShipClassSolarSystem"), point2.X, point2.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.ZektonWhiteBold, 13, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
        else
            R.DrawSpriteTextAutosized(Language.Current.GetValue("Note_ShipClassCombat"), point2.X, point2.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.ZektonWhiteBold, 13, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    }

}

//what's on one line
public class ShipDetailsEntry
{
    public ShipDesign Design;
    /// <summary>
    /// Null for entries created by the design-only Helper_CheckForAddToList overload.
    /// </summary>
    public CombatSide Side;
    public PilotType Pilot; //expressed this way so we can have a specified pilot for a given ship design
    /// <summary>
    /// Counts only ships not completely hidden and disabled; it never exceeds
    /// CurrentAliveOverallCount.
    /// </summary>
    public int CurrentAliveAndVisibleCount;
    /// <summary>
    /// Counts every ship grouped into this entry, hidden or not; the row shows both values only
    /// when they differ.
    /// </summary>
    public int CurrentAliveOverallCount;
}
