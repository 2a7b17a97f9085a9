/*
 * Builds and shows a full-screen adviser panel that lists suggestion notes in three sections:
 * races worth allying with, the strongest races outside the Federation, and military or mark-level
 * technologies the player lacks. Show runs PopulateData, which clears the button list and calls
 * each category builder in turn. Every builder fills the shared workingItems list between
 * StartPopulation and FinishPopulation, and FinishPopulation moves those notes into the button
 * list beneath a localized header note. The race builders also share workingRaces, which they
 * fill, score through World sorting helpers, read and then clear. Clicking a row opens a popup
 * with the note's full text, while each row draws the title and a cached preview from AdviserNote.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AdviserWindow : AbstractZenmevelWindow {
    /********** INITIALIZE TIME VARIABLES **********/

    #region initialize variables
    public static AdviserWindow Instance = new AdviserWindow(); //singleton instance

    /// <summary>
    /// Scratch list for the category being built; StartPopulation and FinishPopulation both clear
    /// it, so it only holds notes between those two calls.
    /// </summary>
    private List<AdviserNote> workingItems = new List<AdviserNote>();
    
    /// <summary>
    /// Created in SubclassInit, so it is null until the window has initialized; HandleMouseWheel
    /// and SubclassReinitializeForNewGame check for that before using it.
    /// </summary>
    private ZenmevelCustomDrawButtons<AdviserNote> buttons;

    #endregion

    /// <summary>
    /// The constructor is private, so the static Instance is the only copy; it sets up a
    /// non-draggable palette-style window with no underlying box and the default panel background.
    /// </summary>
    private AdviserWindow() {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldDrawUnderlyingBox = false;
        OverrideBackgroundStyle = Game.defPanel;
    }

    /// <summary>
    /// Only the rows are dropped here; they are rebuilt on the next Show through PopulateData.
    /// </summary>
    protected override void SubclassReinitializeForNewGame() {
        if ( this.buttons != null )
            this.buttons.ClearItems();
    }
    
    /********** OBJECT INIT TIME **********/

    #region object init

    protected override void SubclassInit() {
        // The list area is 850 wide and 16 rows of 40 tall (640), with each row 850 by 40.
        int windowWidth = 850;
        int singleLineHeight = 40;

        this.buttons = this.AddCustomDrawButtons<AdviserNote>( windowWidth, singleLineHeight * 16, windowWidth, singleLineHeight, null,
            delegate ( AdviserNote ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick ) {
                // Clicking any row, header or not, opens a popup with that note's title and full
                // text.
                Game.Instance.ShowPopup( ClickedItem.Title, ClickedItem.FullText );
            },
            delegate ( AdviserNote Item ) {
            },
            delegate ( AdviserNote Item, UnityRenderer R, DrawLayer Layer, ZenmevelRectangle ScreenDrawRect, float Alpha ) {
                Color titleColor = ColorMath.FromAlphaAndColor( ColorMath.White, Alpha );
                Color previewColor = ColorMath.FromAlphaAndColor( ColorMath.Gray, Alpha );
                BitmapFontType titleFont = BitmapFontType.ZektonWhiteBold;
                float titleSize = 14f;
                BitmapFontType previewFont = BitmapFontType.ZektonWhiteBold;
                float previewSize = 13f;
                ZenmevelPoint pos = new ZenmevelPoint();
                pos.X = ScreenDrawRect.X + 10;
                pos.Y = ScreenDrawRect.Y;
                // Text starts 16 units in from the row's left edge (10 plus 6).
                pos.X += 6;
                // Header rows get an info icon drawn 8 units lower, and the title moves 32 units
                // right to clear it, in a larger orange font.
                if ( Item.IsHeader ) {
                    R.DrawImage( Game.imgInfo, pos.X, pos.Y + 8, titleColor, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, Layer );
                    pos.X += 32;
                    titleFont = BitmapFontType.UnispaceGlowOrange;
                    titleSize = 15f;
                }
                R.DrawSpriteText( Item.Title, pos.X, pos.Y, titleSize, titleColor, titleFont, DrawIn.ScreenUnits, Layer );
                // The preview line sits 14 units under the title, or 16 for ordinary notes, so
                // non-header previews get two extra units of spacing.
                pos.Y += 14;
                if ( !Item.IsHeader )
                    pos.Y += 2;
                R.DrawSpriteText( Item.GetFullTextPreview(), pos.X, pos.Y, previewSize, previewColor, previewFont, DrawIn.ScreenUnits, Layer );
            } );
        this.buttons.CenterTextHorizontally = false;
        this.buttons.TextOffset.X = 20;
        this.buttons.SecondaryTextOffset.X = 40;
        this.buttons.SecondaryTextOffset.Y = 16;
        this.buttons.NonHighlightedItemStyle = Game.defButton;
        // Rows use the default button style when not highlighted; the list itself draws no
        // background.
        this.buttons.BackgroundStyle = null; //no background at all, since we're making this largely non-functional
        
        SetFromControls();

        CenterWindow();
    }

    #endregion

    /// <summary>
    /// Order of calls sets the on-screen order: each category appends its header and notes after
    /// the previous one, so the button list is cleared once at the start, not per category.
    /// </summary>
    private void PopulateData() {

        this.buttons.ClearItems();
        this.PopulateCategory_SuggestedAllies();
        this.PopulateCategory_TopNonAlliedPowers();
        this.PopulateCategory_MilitaryTechnologyYouAreBehindOn();
    }

    /// <summary>
    /// Shared between the two race categories; each one fills it, uses it and clears it before
    /// calling FinishPopulation.
    /// </summary>
    private List<RaceState> workingRaces = new List<RaceState>();

    /// <summary>
    /// Must be set before SortAndEliminateRacesByScoreD runs, because del_AllyRank reads it to pick
    /// its weighting.
    /// </summary>
    private int val_LargestArmadas = 0;

    /// <summary>
    /// These static delegates give World's ranking helpers a single statistic per race, so each
    /// line of the ally text can show a value and its rank.
    /// </summary>
    private static RaceState.IntScoreDelegate val_RaceArmadaCountDelegate_Int = Race => Race.GetTotalArmadas();
    private static RaceState.DoubleScoreDelegate val_SA_OwnPlanetCompatibility = Race => Race.GetTotalOwnedPlanetCompatibility();
    private static RaceState.DoubleScoreDelegate val_SA_NumberOfArmadas = Race => Race.GetTotalArmadas();
    private static RaceState.DoubleScoreDelegate val_SA_EffectiveArmadaPower = Race => Race.GetTotalEffectiveArmadaPower();
    private static RaceState.DoubleScoreDelegate val_SA_NumberOfPlanets = Race => Race.GetNumberOfOwnedPlanets();
    private static RaceState.DoubleScoreDelegate val_SA_ScienceScore = Race => World.Instance.GetScienceMultiplier(Race.ResearchedTechs, Race.TypeData.Type, false);
    private static RaceState.DoubleScoreDelegate val_SA_TechCount = Race => Race.ResearchedTechs.Count;
    private void PopulateCategory_SuggestedAllies() {
        
        // Clears any notes left in workingItems before this category collects its own.
        this.StartPopulation();

        //filter the list of races down to ones that are still alive, neutral, and not too hostile
        foreach (RaceState race in World.Instance.Races ) {
            if ( !race.GetIsStillAlive( true ) )
                continue;
            // Races already in any alliance are skipped, as are races whose influence is -90 or
            // lower.
            if ( race.CurrentAlliance != AllianceType.None ||
                 race.Influence <= -90f )
                continue;
            this.workingRaces.Add( race );
        }
        //determine what the top score is that we had, so when doing the final scoring we can scale it to not be nearly as insane as it otherwise would be
        this.val_LargestArmadas = World.Instance.GetRaceTopscoreI( this.workingRaces, val_RaceArmadaCountDelegate_Int );

        // The filtered list is sorted by del_AllyRank with 3 as the limit argument; the loop below
        // turns whatever remains into notes, in list order.
        World.Instance.SortAndEliminateRacesByScoreD( this.workingRaces, 3, false, this.del_AllyRank );

        // Each note's title is the race color prefix plus plural name, with the sort score
        // appended when debug output is on; the text fills the localized ally template with six
        // value and rank pairs.
        for ( int i = 0; i < this.workingRaces.Count; i++ ) {
            RaceState race = this.workingRaces[i];
            this.workingItems.Add( new AdviserNote( false,
                                                    race.TypeData.ColorHex + race.TypeData.NamePlural + ( Game.Instance.DebugOutputOn ? " " + race.WorkingScoreForSortOnlyD : "" ),
                                                    string.Format( Language.Current.GetValue( "Adviser_SuggestedAllyInfo" ),
                                                                   race.GetTotalOwnedPlanetCompatibility().ToString( "0.00" ),
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_OwnPlanetCompatibility ),
                                                                   race.GetTotalArmadas(),
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_NumberOfArmadas ),
                                                                   race.GetTotalEffectiveArmadaPower().ToString( "#,##0" ),
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_EffectiveArmadaPower ),
                                                                   race.GetNumberOfOwnedPlanets(),
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_NumberOfPlanets ),
                                                                   World.Instance.GetScienceMultiplier(race.ResearchedTechs, race.TypeData.Type, false).ToString("0.00"),
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_ScienceScore ),
                                                                   race.ResearchedTechs.Count,
                                                                   World.Instance.GetRankOfRaceD( race, val_SA_TechCount ),
                                                                   "" ) ) );
        }
        // Cleared here so the next race category starts with an empty working list.
        this.workingRaces.Clear();
        // The empty-case text depends on whether the Federation has formed, so the player sees a
        // different reason when no ally is suggested.
        this.FinishPopulation( false, "Adviser_SuggestedAllies", "Adviser_SuggestedAllies_Desc", "Adviser_NoSuggestedAllies_Header", World.Instance.HasFederationFormed ? "Adviser_NoSuggestedAllies_Federation" : "Adviser_NoSuggestedAllies_NoFederation" );
    }

    /// <summary>
    /// Both weightings multiply the summed score by the number of owned planets, so a race with no
    /// planets always scores 0.
    /// </summary>
    private double del_AllyRank( RaceState Race ) {
        double score = 0.0;

        // When the largest armada count is under 10, planet compatibility weighs more:
        // compatibility 2.0, armada power 500, science multiplier 1.5 and 4 techs give (2000 + 500
        // + 15 + 40) x 3 planets = 7665.
        if ( this.val_LargestArmadas < 10 ) {
            score = Race.GetTotalOwnedPlanetCompatibility() * 1000;
            score += Race.GetTotalEffectiveArmadaPower();
            score += World.Instance.GetScienceMultiplier(Race.ResearchedTechs, Race.TypeData.Type, false) * 10;
            score += Race.ResearchedTechs.Count * 10;
            score *= Race.GetNumberOfOwnedPlanets();
        } else {
            // With 10 or more armadas, tech count weighs more and compatibility less: the same
            // race gives (200 + 500 + 3 + 400) x 3 planets = 3309.
            score = Race.GetTotalOwnedPlanetCompatibility() * 100;
            score += Race.GetTotalEffectiveArmadaPower();
            score += World.Instance.GetScienceMultiplier(Race.ResearchedTechs, Race.TypeData.Type, false) * 2;
            score += Race.ResearchedTechs.Count * 100;
            score *= Race.GetNumberOfOwnedPlanets();
        }

        return score;
    }

    /// <summary>
    /// Method-group counterparts of the val_SA_ delegates, used to rank races in the non-allied
    /// powers text, which adds ground power and population.
    /// </summary>
    private static double aa_OwnPlanetCompatibility( RaceState Race ) {
        return Race.GetTotalOwnedPlanetCompatibility();
    }
    private static double aa_NumberOfArmadas( RaceState Race ) {
        return Race.GetTotalArmadas();
    }
    private static double aa_EffectiveArmadaPower( RaceState Race ) {
        return Race.GetTotalEffectiveArmadaPower();
    }
    private static double aa_NumberOfPlanets( RaceState Race ) {
        return Race.GetNumberOfOwnedPlanets();
    }
    private static double aa_EffectiveGroundPower( RaceState Race ) {
        return Race.GetEffectiveTotalGroundPower();
    }
    private static double aa_NumberOfPops( RaceState Race ) {
        return Race.GetTotalPopulationOfAllProfessions();
    }

    private void PopulateCategory_TopNonAlliedPowers() {
        
        this.StartPopulation();

        //filter the list of races down to ones that are still alive and not in the federation
        foreach ( RaceState race in World.Instance.Races ) {
            if ( !race.GetIsStillAlive( true ) )
                continue;
            // Only Federation members are excluded here; neutral races and races in other
            // alliances all stay in the list.
            if ( race.CurrentAlliance == AllianceType.Federation )
                continue;
            this.workingRaces.Add( race );
        }
        // Sorted by del_EnemyRank with the same limit argument of 3 as the ally category.
        World.Instance.SortAndEliminateRacesByScoreD( this.workingRaces, 3, false, this.del_EnemyRank );
        
        for ( int i = 0; i < this.workingRaces.Count; i++ ) {
            RaceState race = this.workingRaces[i];
            this.workingItems.Add(new AdviserNote(false, 
                                                    race.TypeData.ColorHex + race.TypeData.NamePlural + ( Game.Instance.DebugOutputOn ? " " + race.WorkingScoreForSortOnlyD : "" ),
                                                    string.Format(Language.Current.GetValue("Adviser_TopNonAlliedPowerInfo"), 
                                                                  race.GetTotalOwnedPlanetCompatibility().ToString("0.00"), 
                                                                  World.Instance.GetRankOfRaceD(race, aa_OwnPlanetCompatibility),
                                                                  race.GetTotalArmadas(),
                                                                  World.Instance.GetRankOfRaceD(race, aa_NumberOfArmadas),
                                                                  race.GetTotalEffectiveArmadaPower().ToString("#,##0"),
                                                                  World.Instance.GetRankOfRaceD(race, aa_EffectiveArmadaPower),
                                                                  race.GetNumberOfOwnedPlanets(),
                                                                  World.Instance.GetRankOfRaceD(race, aa_NumberOfPlanets),
                                                                  race.GetEffectiveTotalGroundPower(),
                                                                  World.Instance.GetRankOfRaceD(race, aa_EffectiveGroundPower),
                                                                  race.GetTotalPopulationOfAllProfessions(),
                                                                  World.Instance.GetRankOfRaceD(race, aa_NumberOfPops),
                                                                  "") ) );
        }
        this.workingRaces.Clear();
        this.FinishPopulation( false, "Adviser_TopNonAlliedPowers", "Adviser_TopNonAlliedPowers_Desc", "Adviser_NoTopNonAlliedPowers_Header", "Adviser_NoTopNonAlliedPowers" );
    }

    /// <summary>
    /// Ground power counts at one thirtieth of armada power, then the total scales by planet count:
    /// armada power 1200 and ground 3000 on 2 planets give (1200 + 100) x 2 = 2600.
    /// </summary>
    private double del_EnemyRank( RaceState Race ) {
        double score = 0.0;

        score = Race.GetTotalEffectiveArmadaPower();
        score += Race.GetEffectiveTotalGroundPower() / 30.0;
        score *= Race.GetNumberOfOwnedPlanets();
        
        return score;
    }

    private void PopulateCategory_MilitaryTechnologyYouAreBehindOn() {
        // This category is skipped entirely, header included, unless both the technology tree and
        // the black market mechanics are enabled.
        if ( !GameMechanicType.TechnologyTree.GetData().GetIsEnabled() ||
             !GameMechanicType.BlackMarket.GetData().GetIsEnabled() )
            return;
        
        this.StartPopulation();

        //now, iterate and row

        for ( TechType type = TechType.SolettaArray; type < TechType.Length; type++ ) {
            if ( World.Instance.PlayerTechs.Contains( type ) )
                continue;
            // Three comma-separated name lists are built per tech: living races that have it,
            // those of them with no invalidating reason for the PlayerLearningFromRace kind, and
            // living races lacking it with no invalidating reason for the RaceAndPlayer kind.
            string raceStringManyHad = "";
            string raceStringNoPlayerButSomeRaceHas = "";
            string raceStringNoPlayerHasIt = "";
            //means that we've got a shot. iterate all races to find out who had it
            for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
                RaceState race = World.Instance.Races[i];
                if ( !race.GetIsStillAlive( true ) )
                    continue;
                if ( race.ResearchedTechs.Contains( type ) ) {
                    // A separator is added only when the list already has a name, so "A" becomes
                    // "A, B" with no leading comma.
                    if ( raceStringManyHad != "" )
                        raceStringManyHad += ", ";
                    raceStringManyHad += race.TypeData.Name;
                    if ( type.GetData().CheckForInvalidatingReasonsForDirectResearchBy(race, false, TechResearchKind.PlayerLearningFromRace).Count <= 0 ) {
                        if ( raceStringNoPlayerButSomeRaceHas != "" )
                            raceStringNoPlayerButSomeRaceHas += ", ";
                        raceStringNoPlayerButSomeRaceHas += race.TypeData.Name;
                    }
                } else {
                    if ( type.GetData().CheckForInvalidatingReasonsForDirectResearchBy(race, false, TechResearchKind.RaceAndPlayer).Count <= 0 ) {
                        if ( raceStringNoPlayerHasIt != "" )
                            raceStringNoPlayerHasIt += ", ";
                        raceStringNoPlayerHasIt += race.TypeData.Name;
                    }
                }
            }
            // Only the third list falls back to the localized "None"; the second may stay empty
            // and is passed to the template as such.
            if ( raceStringNoPlayerHasIt == "" )
                raceStringNoPlayerHasIt = Language.Current.GetValue( "None" );
            // Techs no living race has are skipped before any note is made.
            if ( raceStringManyHad == "" )
                continue; //means that nobody had it, so nothing else to do on that
            // Only techs with a ship multiplier or a research multiplier above 1 become notes; the
            // title is the localized sort-group name followed by the tech name.
            if ( type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer > 1 || type.GetData().ScientificResearchMultiplier > 1 )
                this.workingItems.Add(new AdviserNote(false, Language.Current.GetValue("TechSortGroup_" + type.GetData().SortGroup) + type.GetData().Name, 
                                                       string.Format(Language.Current.GetValue("Adviser_MilitaryTechInfo"), raceStringManyHad, type.GetData().Description, raceStringNoPlayerButSomeRaceHas, raceStringNoPlayerHasIt) ) );
        }

        //now, just iterate and find tech that we're missing that is *only* mark level techs currently
        double currentYear = Configuration.GetYearsForSolarMonths( World.Instance.SolarMonths );
        // Second pass: techs boosted for the Unique ship scale whose research start year has been
        // reached and which the player lacks, each with the mark-level template.
        for ( TechType type = TechType.SolettaArray; type < TechType.Length; type++ ) {
            if ( type.GetData().SpecialBoostForScale != ShipScale.Unique )
                continue;
            if ( type.GetData().MinYearForResearchStart > currentYear )
                continue;
            if ( World.Instance.PlayerTechs.Contains( type ) )
                continue;
            this.workingItems.Add(new AdviserNote(false, Language.Current.GetValue("TechSortGroup_" + type.GetData().SortGroup) + type.GetData().Name, 
                                                   string.Format(Language.Current.GetValue("Adviser_MarkLevelTechInfo"), type.GetData().Description ) ) );
        }

        // Passing true sorts this category's notes by title before they are added, which groups
        // them by the sort-group prefix.
        this.FinishPopulation( true, "Adviser_MilitaryTechnologyYouAreBehindOn", "Adviser_MilitaryTechnologyYouAreBehindOn_Desc", "Adviser_MilitaryTechnologyYouAreBehindOn_Header", "Adviser_MilitaryTechnologyYouAreBehindOn_None" );
    }

    private void StartPopulation() {
        this.workingItems.Clear();
    }
    /// <summary>
    /// Adds the header first, then either one placeholder note when nothing was found or all
    /// collected notes, so every category shows at least two rows.
    /// </summary>
    private void FinishPopulation( bool SortByTitle, string HeaderTitle, string HeaderFullText, string NoSuggestionHeader, string NoSuggestionFullText ) {
        if ( SortByTitle ) {
            this.workingItems.Sort( ( AdviserNote Left, AdviserNote Right ) => {
                // Comparing Right to Left sorts in descending order: titles "A" and "B" end up as
                // "B" then "A".
                return Right.Title.CompareTo( Left.Title );
            } );
        }
    
        this.buttons.AddItem( new AdviserNote( true,
                                               Language.Current.GetValue( HeaderTitle ),
                                               Language.Current.GetValue( HeaderFullText ) ) );
        if ( this.workingItems.Count == 0 )
            this.buttons.AddItem( new AdviserNote( false,
                                                   Language.Current.GetValue( NoSuggestionHeader ),
                                                   Language.Current.GetValue( NoSuggestionFullText ) ) );
        for ( int i = 0; i < this.workingItems.Count; i++ )
            this.buttons.AddItem( this.workingItems[i] );

        this.workingItems.Clear();
    }

    public void Close() {
        // Closing only stops drawing; the rows stay until the next Show rebuilds them.
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    
    protected override bool CustomHandleKeyboard( KeyBind Bind ) {
        // Cancel closes the window and returns true to mark the key handled; any other binding
        // returns false.
        if ( Bind == KeyBind.Cancel ) {
            Close();
            return true;
        }
        return false;
    }

    /********** RENDER TIME **********/

    #region render

    protected override void SubclassPreShow() {
        SetFromControls();
    }

    protected override bool SubclassPreRender() {
        // A random light starfield background is chosen once, while the index is still negative,
        // and kept afterward.
        if ( DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null )
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next( 0, Game.LightStarfieldMenus.Length );

        // The window is recentered every frame before the base pre-render step runs.
        CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show() {
        // Calling Show while already visible does nothing, so the list is not rebuilt on repeated
        // calls.
        if ( ShouldBeDrawnNextGUIFrame )
            return;
        // PreShow runs first if needed so that buttons exists before PopulateData uses it.
        if ( !HasInitialized )
            PreShow();

        ShouldBeDrawnNextGUIFrame = true;

        PopulateData();

        ExplanationType.FirstTimeOpeningYourLogbook.GetData().ShowIfNoHasAlreadyBeenShown();

        SetFocus();
    }

    public void HandleMouseWheel( float Delta ) {
        // Before initialization buttons is still null, so wheel input is ignored.
        if ( !HasInitialized )
            return;
        
        this.buttons.HandleMouseWheel( Delta );
    }
    
    public override void DoNonGUIRenderStuff( UnityRenderer R ) {
        // Positions are given on a 1024x720 reference layout: the header is centered at 512, 5 and
        // the close button sits at 977, -1.
        ZenmevelPoint windowPos = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 512, 5 );

        R.DrawSpriteTextAutosized( Language.Current.GetValue( "Adviser_Header" ),
                                   windowPos.X, windowPos.Y, 1000,
                                   0, 0,
                                   AnchorLocation.Center,
                                   ColorMath.White,
                                   BitmapFontType.EarthADGradientColored,
                                   18,
                                   DrawIn.ScreenUnits,
                                   NonWindowFadeDisplayType.Length,
                                   null,
                                   DrawLayer.GUI_LowestFreestandingStuffUnsorted );

        ZenmevelPoint closeButtonPos = Game.Instance.GetOffsetBasedOn1024x720Display_Inner( 977, -1 );

        Game.Instance.EnableStandardCloseButton( R,
                                                 closeButtonPos.X,
                                                 closeButtonPos.Y,
                                                 delegate ( ZenmevelMouseInput input ) {
                                                     // Hovering the close button draws its image twice; a
                                                     // first unhandled left mouse-down on it closes the
                                                     // window.
                                                     Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                                                     if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                                                         this.Close();
                                                         return true;
                                                     }
                                                     return true;
                                                 },
                                                 delegate ( ZenmevelMouseInput input ) {
                                                     if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                                                         // A click more than 512 units left or right of
                                                         // screen center, or more than 360 above or below it,
                                                         // falls outside a centered 1024x720 area and closes
                                                         // the window: on a 1920-wide screen, a click at X
                                                         // 300 gives |960 - 300| = 660, which closes it.
                                                         int absX = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                                                         if ( absX > 512 ) {
                                                             this.Close();
                                                             return true;
                                                         }
                                                         int absY = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                                                         if ( absY > 360 ) {
                                                             this.Close();
                                                             return true;
                                                         }
                                                     }
                                                     // Both handlers return true on every path, including
                                                     // inside the 1024x720 area.
                                                     return true;
                                                 } );
    }
    #endregion
}

/// <summary>
/// One row of the adviser list: a header flag, a title, the full popup text and a preview built
/// from that text on demand.
/// </summary>
public class AdviserNote {
    public bool IsHeader = false;
    public string Title = "";
    public string FullText = "";

    /// <summary>
    /// Longest preview kept before it is cut and "..." is appended.
    /// </summary>
    private const int PREVIEW_CHAR_LENGTH = 100;
    private string _workingFullTextPreview = "";

    public AdviserNote( bool IsHeader, string Title, string FullText ) {
        this.IsHeader = IsHeader;
        this.Title = Title;
        this.FullText = FullText;
    }

    public string GetFullTextPreview() {
        // The preview is built from FullText on the first call and returned from the cache
        // afterward.
        if ( this._workingFullTextPreview != "" )
            return this._workingFullTextPreview;
        // Newlines become four spaces and carriage returns are dropped, so "a\r\nb" gives "a    b"
        // on one line.
        string workingList = this.FullText.Replace( "\n", "    " ).Replace( "\r", "" );
        // Text under 100 characters is kept whole; anything longer is cut to its first 100
        // characters plus "...", 103 in total.
        if ( workingList.Length < PREVIEW_CHAR_LENGTH )
            this._workingFullTextPreview = workingList;
        else
            this._workingFullTextPreview = workingList.Substring( 0, PREVIEW_CHAR_LENGTH ) + "...";
        return this._workingFullTextPreview;
    }
}
