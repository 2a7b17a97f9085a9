/*
 * Shows the game's credits in a fixed-size window that recenters on every render. Two columns of
 * role headings and names stay still, and a third column scrolls and fades. Show initializes the
 * window on first use, resets the scroll and marks the window for drawing. While the window is
 * visible, SubclassUpdateNonSim advances storyScrollProgress from the game delta time, and
 * DrawRight turns that into each line's position. The three string lists are built on first render
 * and cached, with headings and closing lines pulled from Language.Current. Pressing Cancel or
 * left-clicking the close button calls Close, which hides the window and reinitializes it.
 */
using System.Collections.Generic;

/// <summary>
/// Used through the single static Instance; the private constructor means no other instance can be
/// created.
/// </summary>
public class CreditsWindow : AbstractZenmevelWindow {
    /// <summary>
    /// Sets the window up as a passive overlay: it cannot be dragged, takes no mouse input of its
    /// own and draws no underlying box. The close button is wired up separately in
    /// DoNonGUIRenderStuff.
    /// </summary>
    private CreditsWindow() {
        this.AllowsDragging = false;
        this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
        this.CanReceiveMouseInput = false;
    }
    /// <summary>
    /// Created when the type loads, through the private constructor. Sizing happens later, when
    /// Show first calls Init.
    /// </summary>
    public static CreditsWindow Instance = new CreditsWindow();

    protected override void SubclassReinitializeForNewGame() {
    }

    /// <summary>
    /// Scroll rate of the right column, in position units per second of game time.
    /// DoNonGUIRenderStuff also uses its value, 10, as the close button's vertical offset.
    /// </summary>
    private const float storyScrollProgressStepPerSecond = 10f;

    /// <summary>
    /// Accumulated scroll distance. Show resets it to 0, and it only grows while the window is
    /// drawn.
    /// </summary>
    private float storyScrollProgress = 0f;

    /// <summary>
    /// A 1000 by 700 window holds the columns drawn at x offsets 40, 300 and 684, plus the close
    /// button at 970.
    /// </summary>
    protected override void SubclassInit() {
        this.SetWidth(1000);
        this.SetHeight(700);
    }

    /// <summary>
    /// The Cancel key and the close button both call this, so both exits hide and reinitialize the
    /// window in the same way.
    /// </summary>
    public void Close() {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    /// <summary>
    /// Centers the window before every render instead of once, so its position always follows the
    /// current centering.
    /// </summary>
    protected override bool SubclassPreRender() {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Init runs only the first time. Each later Show just restarts the right column's scroll from
    /// its starting position.
    /// </summary>
    public void Show() {
        if (!this.HasInitialized) {
            Init();
        }
        this.storyScrollProgress = 0f;
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// The parameter tells whether the window will be drawn next frame, and scrolling pauses when
    /// it will not. A hidden window keeps its progress until Show resets it. Each frame adds the
    /// delta time times 10, so a 0.5-second frame adds 5.
    /// </summary>
    public override void SubclassUpdateNonSim(bool ShouldBeDrawnNextGUIFrame) {
        if (!ShouldBeDrawnNextGUIFrame) {
            return;
        }
        this.storyScrollProgress += World.Instance.GetGameDeltaTime(false) * storyScrollProgressStepPerSecond;
    }

    public void HandleNotificationOfChangeFromAbilityProcessing() {
    }

    /// <summary>
    /// Only Cancel closes the window and reports the key as handled. Any other bind returns false
    /// so that other handlers can take it.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind) {
        switch (Bind) {
            case KeyBind.Cancel: break;
            default: return false;
        }
        Close();
        return true;
    }
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R) {
        return false;
    }
    /// <summary>
    /// Places the close button 970 units right of the window's left edge and 10 below its top. The
    /// position is recomputed each call, so it follows the recentering.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R) {
        ZenmevelPoint closePoint = ZenmevelPoint.Create(
            UnityEngine.Mathf.RoundToInt(this.windowBoxBounds.x) + 970,
            UnityEngine.Mathf.RoundToInt(this.windowBoxBounds.y + storyScrollProgressStepPerSecond));
        Game.Instance.EnableStandardCloseButton(
            R,
            closePoint.X, closePoint.Y,
            delegate(ZenmevelMouseInput input) {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent) {
                    this.Close();
                    return true;
                } else {
                    return true;
                }
            },
            null);
    }

    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
    /// <summary>
    /// Draws the two fixed columns, then the scrolling one; each call reads its cached string list.
    /// </summary>
    protected override void SubclassCustomRender(UnityRenderer R) {
        this.DrawLeft(R);
        this.DrawCenter(R);
        this.DrawRight(R);
    }
    /// <summary>
    /// Draws one line per string, starting 80 below the window top and 40 right of its left edge.
    /// The third string (i = 2), for example, lands at top + 120.
    /// </summary>
    public void DrawLeft(UnityRenderer R) {
        List<string> stringsLeft = this.GetStringsLeft();
        UnityEngine.Color color;

        float top = this.windowBoxBounds.y;
        float yOffsetNew = top + 80;
        for ( int i = 0; i < stringsLeft.Count; i++ ) {
            float xOffset, yOffset;
            float yOffset_raw = yOffsetNew - top;
                color = ColorMath.White;
            xOffset = 0;
            yOffset = yOffset_raw;
            int xOffsetInt = (int)xOffset, yOffsetInt = (int)yOffsetNew;

            R.DrawSpriteText(
                        stringsLeft[i],
                        UnityEngine.Mathf.RoundToInt(this.windowBoxBounds.x) + xOffsetInt + 40,
                        yOffsetInt,
                        15, color,
                        BitmapFontType.ZektonColoredSmall,
                        DrawIn.ScreenUnits,
                        DrawLayer.GUI_LowestFreestandingStuffUnsorted);

            // A fixed 20-unit step for every string, including the blank spacer strings, so each
            // blank adds one empty row.
            yOffsetNew += 20;
        }
    }
    /// <summary>
    /// Same layout as DrawLeft, but 300 right of the left edge; lines start at top + 80 and step by
    /// 20.
    /// </summary>
    public void DrawCenter(UnityRenderer R) {
        List<string> stringsCenter = this.GetStringsCenter();
        UnityEngine.Color color;

        float top = this.windowBoxBounds.y + 80;
        float yOffsetNew = top;
        for (int i = 0; i < stringsCenter.Count; i++) {
            float xOffset, yOffset;
            float yOffset_raw = yOffsetNew - top;
                color = ColorMath.White;
            xOffset = 0;
            yOffset = yOffset_raw;
            int xOffsetInt = (int)xOffset, yOffsetInt = (int)yOffsetNew;

            R.DrawSpriteText(
                        stringsCenter[i],
                        UnityEngine.Mathf.RoundToInt(this.windowBoxBounds.x) + xOffsetInt + 300,
                        yOffsetInt,
                        15, color,
                        BitmapFontType.ZektonColoredSmall,
                        DrawIn.ScreenUnits,
                        DrawLayer.GUI_LowestFreestandingStuffUnsorted);

            yOffsetNew += 20;
        }
    }
    /// <summary>
    /// Lines are drawn only between 30 and 530 below the window top. Line i starts at top + 510 +
    /// 20i and moves toward top + 30 as storyScrollProgress grows. At progress 0, only the first
    /// line is in range.
    /// </summary>
    public void DrawRight(UnityRenderer R) {
        List<string> scrollingStringsRight = this.GetScrollingStringsRight();
        UnityEngine.Color color;
        
        // The names bottom and top here only mark the two band edges: bottom is the window top +
        // 30, and top is bottom + 500.
        float bottom = this.windowBoxBounds.y + 30;
        float top = bottom + 500;

        // The first line starts 20 inside the far edge of the band, so it is already partly
        // visible before any scrolling.
        float yOffsetNew = top - storyScrollProgress - 20;
        float xOffset = this.windowBoxBounds.x + 684;
        for (int i = 0; i < scrollingStringsRight.Count; i++) {
            float yOffset_raw = yOffsetNew - bottom;
            float stillRemaining = top - yOffsetNew;
            // Takes the distance to the nearer edge of the band. At progress 0 the first line sits
            // at top + 510, which is 480 from one edge and 20 from the other, so alpha is 20.
            float alpha = yOffset_raw > stillRemaining ? stillRemaining : yOffset_raw;
            // Lines outside the band are skipped but still advance the position, so later lines
            // keep their 20-unit spacing.
            if ( alpha <= 0 ) {
                //either we're too low or too high
                yOffsetNew += 20;
                continue;
            }
            // Within 40 units of either edge, the line fades linearly; the alpha of 20 from the
            // example above gives 0.5 opacity.
            if ( alpha < 40 ) {
                color = ColorMath.FromAlphaAndColor(ColorMath.White, alpha / 40f);
            } else {
                color = ColorMath.White;
            }
            float xOffsetInt2 = 0,
                  yOffsetInt = (int)yOffsetNew;

            // Here the x position is truncated to an int, while the fixed columns round the window
            // x before adding their offsets.
            R.DrawSpriteText(
                        scrollingStringsRight[i],
                        (int)(xOffset + xOffsetInt2),
                        (int)yOffsetNew,
                        15, color,
                        BitmapFontType.ZektonColoredSmall,
                        DrawIn.ScreenUnits,
                        DrawLayer.GUI_LowestFreestandingStuffUnsorted);

            yOffsetNew += 20;
        }
    }

    private List<string> stringsLeft = null;
    /// <summary>
    /// Built on the first call and cached for the life of the instance, so the localized headings
    /// reflect the language active at that time. Blank strings act as spacer rows between sections.
    /// </summary>
    private List<string> GetStringsLeft() {
        if ( this.stringsLeft == null ) {
            this.stringsLeft = new List<string>();
            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsDesign"));
            this.stringsLeft.Add("Alden R. Frost");
            this.stringsLeft.Add("Miles Oberg");
            this.stringsLeft.Add(" ");
			
            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsProgramming"));
            this.stringsLeft.Add("Rowan Patel");
            this.stringsLeft.Add(" ");

            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsMusicAndSound"));
            this.stringsLeft.Add("Tobin Quill");
            this.stringsLeft.Add(" ");

            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsArtDirector"));
            this.stringsLeft.Add("Sera \"Teal\" Holm");
            this.stringsLeft.Add(" ");

            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsArtwork"));
            this.stringsLeft.Add("Sera \"Teal\" Holm");
            this.stringsLeft.Add("Ingrid L Osterveld");
            this.stringsLeft.Add(" ");

            this.stringsLeft.Add(Language.Current.GetValue("Intro_creditsWriting"));
            this.stringsLeft.Add("Alden R. Frost");
            this.stringsLeft.Add("Darren Welk");
            this.stringsLeft.Add(" ");

            this.stringsLeft.Add(Language.Current.GetValue("Intro_copyright"));
        }
        return this.stringsLeft;
    }
    private List<string> stringsCenter = null;
    /// <summary>
    /// Cached the same way as the left column. Each group is a localized heading followed by names,
    /// groups are separated by blank strings, and the last group has no trailing blank.
    /// </summary>
    private List<string> GetStringsCenter() {
        if ( this.stringsCenter == null ) {
            this.stringsCenter = new List<string>();
            this.stringsCenter.Add(Language.Current.GetValue("Intro_creditsMarketing"));
            this.stringsCenter.Add("Darren Welk");
            this.stringsCenter.Add(" ");

            this.stringsCenter.Add(Language.Current.GetValue("Intro_creditsTrailer"));
            this.stringsCenter.Add("Colm Astley");
            this.stringsCenter.Add(" ");

            this.stringsCenter.Add(Language.Current.GetValue("Intro_creditsQALead"));
            this.stringsCenter.Add("Miles Oberg");
            this.stringsCenter.Add(" ");

            this.stringsCenter.Add(Language.Current.GetValue("Intro_creditsVoiceActing"));
            this.stringsCenter.Add("Computer: Nora Fenwick");
            this.stringsCenter.Add("Hydral: Gideon Marsh");
            this.stringsCenter.Add(" ");

            this.stringsCenter.Add(Language.Current.GetValue("Intro_creditsSpecialThanks"));
            this.stringsCenter.Add("Lena Frost");
            this.stringsCenter.Add("Owen Quill");
            this.stringsCenter.Add("Maple Welk");
            this.stringsCenter.Add("Ivy Dorsett");
            this.stringsCenter.Add("The Unity 3D Team");
            this.stringsCenter.Add("Tomas Verholt (Networking Library)");
        }
        return this.stringsCenter;
    }

    private List<string> scrollingStringsRight = null;
    private List<string> GetScrollingStringsRight() {
        if ( this.scrollingStringsRight == null ) {
            this.scrollingStringsRight = new List<string>();
            this.scrollingStringsRight.Add(Language.Current.GetValue("Intro_creditsAlphaTest"));
            this.PopulateAlphaTesters();
            for (int i = 0; i < this.alphaTesterStrings.Count; i++) {
                this.scrollingStringsRight.Add(this.alphaTesterStrings[i]);
            }
            this.scrollingStringsRight.Add(" ");
            
            string specialText = Language.Current.GetValue("Intro_creditsSpecial");
            // The special text and its spacer are added only when the localized value is
            // non-empty.
            if (specialText.Length > 0) {
                this.scrollingStringsRight.Add(specialText);
                this.scrollingStringsRight.Add(" ");
            }
            this.scrollingStringsRight.Add(" ");

            this.scrollingStringsRight.Add(Language.Current.GetValue("Intro_copyright"));
            this.scrollingStringsRight.Add(Language.Current.GetValue("Intro_creditsEnd"));
        }
        return this.scrollingStringsRight;
    }

    /// <summary>
    /// Created at construction but empty until PopulateAlphaTesters appends to it.
    /// GetScrollingStringsRight then copies it into the scrolling list.
    /// </summary>
    private List<string> alphaTesterStrings = new List<string>();
    private void PopulateAlphaTesters() {
        this.alphaTesterStrings.Add("_Q7_");
        this.alphaTesterStrings.Add("7arvo");
        this.alphaTesterStrings.Add("ferrowisp");
        this.alphaTesterStrings.Add("Harlan T. Voss, Sr.");
        this.alphaTesterStrings.Add("GlideRunnerOtto");
        this.alphaTesterStrings.Add("Brevik");
        this.alphaTesterStrings.Add("MossSprite");
        this.alphaTesterStrings.Add("Dario Menzotti");
        this.alphaTesterStrings.Add("ATallTurnip");
        this.alphaTesterStrings.Add("Listless");
        this.alphaTesterStrings.Add("Velmor");
        this.alphaTesterStrings.Add("Tulvo");
        this.alphaTesterStrings.Add("Cobaltine");
        this.alphaTesterStrings.Add("dunkwhistle");
        this.alphaTesterStrings.Add("Parrow");
        this.alphaTesterStrings.Add("Core Fragment");
        this.alphaTesterStrings.Add("greyglow");
        this.alphaTesterStrings.Add("Rampart");
        this.alphaTesterStrings.Add("bitcascade");
        this.alphaTesterStrings.Add("Ventorino");
        this.alphaTesterStrings.Add("mineral_craft");
        this.alphaTesterStrings.Add("Gnawler");
        this.alphaTesterStrings.Add("Vorla");
        this.alphaTesterStrings.Add("Martin \"Codewraith\" Dunleavy");
        this.alphaTesterStrings.Add("Telvix");
        this.alphaTesterStrings.Add("Founder");
        this.alphaTesterStrings.Add("Android");
        this.alphaTesterStrings.Add("Lumera");
        this.alphaTesterStrings.Add("k7rsfan");
        this.alphaTesterStrings.Add("nightwarden");
        this.alphaTesterStrings.Add("Fenmoor");
        this.alphaTesterStrings.Add("reTwister");
        this.alphaTesterStrings.Add("dieraccoon");
        this.alphaTesterStrings.Add("nursetoad");
        this.alphaTesterStrings.Add("Plonk4418");
        this.alphaTesterStrings.Add("VoltaXRP");
        this.alphaTesterStrings.Add("Reuben Callow");
        this.alphaTesterStrings.Add("Quiet Fog");
        this.alphaTesterStrings.Add("Elias Korvenmaa");
        this.alphaTesterStrings.Add("Fortified Couchdweller");
        this.alphaTesterStrings.Add("Ostvane");
        this.alphaTesterStrings.Add("molvaris");
        this.alphaTesterStrings.Add("Old Potter");
        this.alphaTesterStrings.Add("grendar");
        this.alphaTesterStrings.Add("RisenKorath");
        this.alphaTesterStrings.Add("Broken Reason");
        this.alphaTesterStrings.Add("Knuckle");
        this.alphaTesterStrings.Add("Blimbart");
        this.alphaTesterStrings.Add("Quartzy");
        this.alphaTesterStrings.Add("AdmLyrax");
        this.alphaTesterStrings.Add("Tiago Mourato");
        this.alphaTesterStrings.Add("Silverfox31");
        this.alphaTesterStrings.Add("SludgerQ");
        this.alphaTesterStrings.Add("quarterbolts17");
        this.alphaTesterStrings.Add("Gerbil");
        this.alphaTesterStrings.Add("Tyrosine");
        this.alphaTesterStrings.Add("Cwmbrello");
        this.alphaTesterStrings.Add("Oryx8");
        this.alphaTesterStrings.Add("HBertramFairley");
        this.alphaTesterStrings.Add("Lukas Brenneke");
        this.alphaTesterStrings.Add("Oliver Pennick");
        this.alphaTesterStrings.Add("timmyk");
        this.alphaTesterStrings.Add("peteron");
        this.alphaTesterStrings.Add("Honcho");
        this.alphaTesterStrings.Add("Bambolo");
        this.alphaTesterStrings.Add("duke_of_crockery");
        this.alphaTesterStrings.Add("Ringleader48");
        this.alphaTesterStrings.Add("Zervv");
        this.alphaTesterStrings.Add("Vulmark");
        this.alphaTesterStrings.Add("Taln");
        this.alphaTesterStrings.Add("Pikeduelist");
        this.alphaTesterStrings.Add("cohors271");
        this.alphaTesterStrings.Add("Mirthel");
        this.alphaTesterStrings.Add("Samuel Dorrit");
        this.alphaTesterStrings.Add("Grafkommandant");
        this.alphaTesterStrings.Add("Stephen \"wildbull\"");
        this.alphaTesterStrings.Add("crazytracer");
        this.alphaTesterStrings.Add("velkin");
        this.alphaTesterStrings.Add("ChaosCharlie");
        this.alphaTesterStrings.Add("Pollo");
        this.alphaTesterStrings.Add("gandalus34");
        this.alphaTesterStrings.Add("Alloymelt");
        this.alphaTesterStrings.Add("toufun");
        this.alphaTesterStrings.Add("Ned");
        this.alphaTesterStrings.Add("vuro");
        this.alphaTesterStrings.Add("Grindsow");
        this.alphaTesterStrings.Add("Sorrow");
        this.alphaTesterStrings.Add("pkorvet");
        this.alphaTesterStrings.Add("Gordon R. Pask");
        this.alphaTesterStrings.Add("Vandrek");
        this.alphaTesterStrings.Add("DustyP");
        this.alphaTesterStrings.Add("msbellow");
        this.alphaTesterStrings.Add("Nathan \"SirRift\" Calloway");
        this.alphaTesterStrings.Add("Velgorofruin");
        this.alphaTesterStrings.Add("rul4x");
        this.alphaTesterStrings.Add("pim_722");
        this.alphaTesterStrings.Add("Minus9");
        this.alphaTesterStrings.Add("Borlax");
        this.alphaTesterStrings.Add("Tsevlor");
        this.alphaTesterStrings.Add("Stubbify");
        this.alphaTesterStrings.Add("Graham Tolliver");
        this.alphaTesterStrings.Add("Rui Valdemar");
        this.alphaTesterStrings.Add("Tiberan");
        this.alphaTesterStrings.Add("sokolik");
        this.alphaTesterStrings.Add("Rivonel");
        this.alphaTesterStrings.Add("merrowyn");
        this.alphaTesterStrings.Add("Tankko");
        this.alphaTesterStrings.Add("ku7o");
        this.alphaTesterStrings.Add("Quorvel");
        this.alphaTesterStrings.Add("Twilit");
        this.alphaTesterStrings.Add("Grommb");
        this.alphaTesterStrings.Add("Simon Ashgrove");
        this.alphaTesterStrings.Add("Ceres042");
        this.alphaTesterStrings.Add("Doctor Hugo5521");
        this.alphaTesterStrings.Add("FumerZ");
        this.alphaTesterStrings.Add("Victor Hale");
        this.alphaTesterStrings.Add("Montvert");
        this.alphaTesterStrings.Add("tvellingham");
        this.alphaTesterStrings.Add("Sunto");
        this.alphaTesterStrings.Add("qorvx57");
        this.alphaTesterStrings.Add("gearmania");
        this.alphaTesterStrings.Add("lo_vetra");
        this.alphaTesterStrings.Add("Dale Montrose");
        this.alphaTesterStrings.Add("keniro");
        this.alphaTesterStrings.Add("CogDrone");
        this.alphaTesterStrings.Add("koumatsu");
        this.alphaTesterStrings.Add("Finchy");
        this.alphaTesterStrings.Add("Bootsy42");
        this.alphaTesterStrings.Add("Nodding Baron");
        this.alphaTesterStrings.Add("tovenbrightmoon");
        this.alphaTesterStrings.Add("ladyaleflask");
        this.alphaTesterStrings.Add("Wrightboon");
        this.alphaTesterStrings.Add("CivicEngine");
        this.alphaTesterStrings.Add("Echoes");
        this.alphaTesterStrings.Add("OrbitFancier");
        this.alphaTesterStrings.Add("cometq8");
        this.alphaTesterStrings.Add("Amber_Red");
        this.alphaTesterStrings.Add("TheMightyNil");
        this.alphaTesterStrings.Add("Bonky");
        this.alphaTesterStrings.Add("Caspian Lowell Brandt");
        this.alphaTesterStrings.Add("capper");
        this.alphaTesterStrings.Add("Haldorino");
        this.alphaTesterStrings.Add("Quadrix");
        this.alphaTesterStrings.Add("Abbott \"TenPennyNail\" Crane");
        this.alphaTesterStrings.Add("Vexox");
        this.alphaTesterStrings.Add("WheelsForDeals");
        this.alphaTesterStrings.Add("Sarvamanda");
        this.alphaTesterStrings.Add("Pugno");
        this.alphaTesterStrings.Add("Morgan \"Kestral\" Whitlock");
        this.alphaTesterStrings.Add("Brennari");
        this.alphaTesterStrings.Add("Glen Ostrow aka 'Morvanth");
        this.alphaTesterStrings.Add("Irrsal");
        this.alphaTesterStrings.Add("Harold Brisco");
        this.alphaTesterStrings.Add("qusp");
        this.alphaTesterStrings.Add("darvin207");
        this.alphaTesterStrings.Add("tidegale");
        this.alphaTesterStrings.Add("gustmaker");
        this.alphaTesterStrings.Add("Featherglide");
        this.alphaTesterStrings.Add("drake61");
        this.alphaTesterStrings.Add("SpiritValley");
        this.alphaTesterStrings.Add("ReiMatsudaFan");
        this.alphaTesterStrings.Add("Frederick Orme");
        this.alphaTesterStrings.Add("qelmuth");

        // Passes the list to Configuration.Randomize three times with
        // Configuration.PermanentRandom before it is copied. The displayed order is therefore
        // whatever those calls leave, not necessarily the order written above.
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
    }
}
