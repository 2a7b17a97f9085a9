/*
 * Runs game start-up as a series of numbered steps, doing one step per call, chosen by
 * CurrentMultiStageProcessStep while CurrentMultiStageProcess is GameInit. The early steps read
 * the vendor file and a trial-mode marker file, count the instant sound clips, and load the
 * expansion logos, the main menu ship pictures and the GUI skin images, which are then attached to
 * the shared def styles. Step 4 sets up screen resolution, the form and audio. Step 7 loads the
 * large batch of menu, HUD and battle images into Game and UnityRenderer fields. Steps 8 to 10
 * check for updates, restore the last profile and mark init finished. The step counter is only
 * read here, never advanced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Schema;
using UnityEngine;
using Steamworks;

public partial class Game {
  /// <summary>
  /// Returns false when no GameInit process is running, and after step 10 has flagged init as
  /// finished. Returns true after every other step value, including 5, 6 and anything above 10,
  /// which match no case and do nothing. A caller can therefore keep calling while it gets true,
  /// moving the step value on between calls. Each numbered step relies on the fields set by the
  /// earlier steps.
  /// </summary>
  private bool ContinueInitializeGame(){
    // Guard so that calls made while another multi-stage process is current do no work and report
    // that nothing is left to do.
    if ( this.CurrentMultiStageProcess != MultiStageProcessType.GameInit ) return false;
    // Steps are handled one per call, so a long load such as step 7 happens in its own call and
    // not together with the others.
    switch (this.CurrentMultiStageProcessStep) {
      case 0:
        // Step 0 passes VIEWPORT_SCROLL_CUTOFF to StretchTheGC and does nothing else.
        this.StretchTheGC( VIEWPORT_SCROLL_CUTOFF );
        break;
      case 1:
        // Reading vendor.dat is optional: if the file is absent or the read throws, VendorLines
        // keeps the value it had, which may be null, and start-up carries on.
        try {
          // The folder string is joined to the file name with no separator, so
          // GetLocalApplicationDataFolder must return a path that already ends with one.
          string fileName = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
          if ( File.Exists( fileName ) )
            this.VendorLines = File.ReadAllLines( fileName );
        } catch {
          //not worried about it
        }
        // Parsing sits in its own try so that a failure while reading the lines cannot skip the
        // trial-mode check further down.
        try {
          // Null means no vendor file was read, and then VendorURL and IsSteamVersion stay as they
          // were.
          if ( this.VendorLines != null ) {
            for ( int i = 0; i < this.VendorLines.Length; i++ ) {
              string line = this.VendorLines[i];
              // StartsWith here is case-sensitive, so a line beginning "HTTP" or "steamworks"
              // matches neither branch and is ignored. The http test comes first, so a line
              // starting with "http" is never also tested for "Steamworks".
              if ( line.StartsWith( "http" ) )
                this.VendorURL = line;
              else if ( line.StartsWith( "Steamworks" ) )
                Game.Instance.IsSteamVersion = true;
            }
          }
        } catch {
          //not worried about it
        }
        // Trial mode is decided only by whether this one image file is present under
        // Images/Misc/Actions. The flag is only ever set to true here, never cleared, so a value
        // already true stays true.
        if ( !File.Exists( Configuration.CurrentDirectory + "/Images/Misc/Actions/BoarineRegentDiesFromAssassination.png" ) )
          this.IsTrialModeBaseGame = true;
        // The audio count is logged in a step of its own (step 2), separate from the file checks
        // above.
        break;
      case 2:
        // Resources.LoadAll loads every AudioClip under the InstantSounds resources folder. Only
        // the length of the returned array is used, and it goes to the log at Silent verbosity. No
        // try wraps this call.
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "audio load: " + Resources.LoadAll( "InstantSounds", typeof( AudioClip ) ).Length, Verbosity.Silent );
        break;
      case 3:
        // Logos, ship pictures and GUI skins share one try, so a failure at any load skips every
        // later assignment in this step, including the def style images, and is logged once.
        try {
          // The loop walks the enum from BetrayedHope up to the Length entry, which only ends the
          // loop. Slots of expansionLogos below BetrayedHope are not set here.
          for ( Expansion expansion = Expansion.BetrayedHope ; expansion < Expansion.Length ; expansion++ ) {
            // An expansion whose status is Missing gets no logo load, and its slot keeps whatever
            // it held before.
            if ( Game.Instance.GetExpansionStatus( expansion ) == ExpansionsStatus.Missing ) continue;
            // The enum value is cast to int to index expansionLogos, so the array must have at
            // least as many slots as the value of Expansion.Length.
            expansionLogos[ (int)expansion ] = Game.Instance.LoadImage( "Logo", 256, CompressionType.None, TextureWrapMode.Clamp, expansion, true );
          }
          // A fresh ten-slot array is made on each run of this step, replacing any earlier set of
          // main menu ship images.
          mainMenuShipImages = new GameImage[10];
          // Every PNG in the Sideview folder is a candidate; names are turned into
          // Ships/Sideview/<name> paths without the extension, the form LoadImage takes.
          string[] shipImageFiles = Directory.GetFiles( Configuration.CurrentDirectory + "Images/Ships/Sideview", "*.png" );
          List<string> ShipsLeftToDo = new List<string>();
          for ( int index = 0 ; index < shipImageFiles.Length; index++ )
            ShipsLeftToDo.Add( "Ships/Sideview/" + Path.GetFileNameWithoutExtension( shipImageFiles[ index ] ) );
          // Ten distinct ships are drawn without repeats: each pick is removed from ShipsLeftToDo
          // before the next draw.
          for ( int index = 0 ; index < mainMenuShipImages.Length; index++ ) {
            // Next(0, Count) draws an index into the list of ships still left. With 14 files, the
            // first draw picks among 14 entries and the last among 5, and 4 ships are never
            // loaded. Because it is the PermanentRandom source, the choice depends on that
            // generator's state.
            int roll = Configuration.PermanentRandom.Next( 0, ShipsLeftToDo.Count );
            mainMenuShipImages[ index ] = Game.Instance.LoadImage( ShipsLeftToDo[ roll ], 256, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
            // Removing the picked entry keeps the same file from filling two slots, and it shrinks
            // the range of the next roll by one.
            ShipsLeftToDo.RemoveAt( roll );
          }
          // The main menu portrait and the empty-space outpost portrait are loaded before the GUI
          // skins. Like the rest of this step, they are reached only if the ship loading above did
          // not throw.
          this.mainMenuPortraitImage = Game.Instance.LoadImage( "Misc/MainMenuHydralImage", 256, CompressionType.None, TextureWrapMode.Clamp, true );
          emptySpacePortrait = Game.Instance.LoadImage( "OutpostPortraits/EmptySpace", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          //GUI parts
          guiButton = Game.Instance.LoadImage( "GUI/Button", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          // Every GUI/ skin load in this run, starting with guiButton just above, uses the same
          // argument list and differs only by file name. Each field has to be loaded before the
          // def assignments below read it.
          guiButtonLight = Game.Instance.LoadImage( "GUI/ButtonLight", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiButtonBlack = Game.Instance.LoadImage( "GUI/ButtonBlack", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiButtonClear = Game.Instance.LoadImage( "GUI/ButtonClear", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiButtonDark = Game.Instance.LoadImage( "GUI/ButtonDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHighlighedMenuTab = Game.Instance.LoadImage( "GUI/HighlighedMenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHighlightedButton = Game.Instance.LoadImage( "GUI/HighlightedButton", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHorizontalScrollbar = Game.Instance.LoadImage( "GUI/HorizontalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHorizontalScrollbarThumb = Game.Instance.LoadImage( "GUI/HorizontalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHorizontalSlider = Game.Instance.LoadImage( "GUI/HorizontalSlider", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHorizontalSliderThumb = Game.Instance.LoadImage( "GUI/HorizontalSliderThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiHorizontalSliderThumbActive = Game.Instance.LoadImage( "GUI/HorizontalSliderThumbActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiMenuTab = Game.Instance.LoadImage( "GUI/MenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanel = Game.Instance.LoadImage( "GUI/Panel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelDark = Game.Instance.LoadImage( "GUI/PanelDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelDarkness = Game.Instance.LoadImage( "GUI/PanelDarkness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelWhiteness = Game.Instance.LoadImage( "GUI/PanelWhiteness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelTextWhite = Game.Instance.LoadImage( "GUI/PanelTextWhite", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelTextWhiteFlatTop = Game.Instance.LoadImage( "GUI/PanelTextWhiteFlatTop", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelTextDarker = Game.Instance.LoadImage( "GUI/PanelTextDarker", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelBlack = Game.Instance.LoadImage( "GUI/PanelBlack", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiPanelTextRed = Game.Instance.LoadImage( "GUI/PanelTextRed", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiSingleSelectEntry = Game.Instance.LoadImage( "GUI/SingleSelectEntry", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiSingleSelectLabel = Game.Instance.LoadImage( "GUI/SingleSelectLabel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiTextBox = Game.Instance.LoadImage( "GUI/TextBox", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiTextboxActive = Game.Instance.LoadImage( "GUI/TextboxActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiToggle = Game.Instance.LoadImage( "GUI/Toggle", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiToggleOn = Game.Instance.LoadImage( "GUI/ToggleOn", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiVerticalScrollbar = Game.Instance.LoadImage( "GUI/VerticalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          guiVerticalScrollbarThumb = Game.Instance.LoadImage( "GUI/VerticalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true );
          // Attaching the loaded skins to the def styles must come after all GUI loads in this
          // try; if an exception cut the loads short, none of these assignments run.
          defPanel.Image = guiPanel;
          defPanelDark.Image = guiPanelDark;
          // defPanelTrans gets the same guiPanel image as defPanel, so the two styles share one
          // texture.
          defPanelTrans.Image = guiPanel;
          defPanelTextWhite.Image = guiPanelTextWhite;
          defPanelTextWhiteFlatTop.Image = guiPanelTextWhiteFlatTop;
          defPanelTextDarker.Image = guiPanelTextDarker;
          defPanelBlack.Image = guiPanelBlack;
          defPanelTextRed.Image = guiPanelTextRed;
          defPanelDarkness.Image = guiPanelDarkness;
          defPanelWhiteness.Image = guiPanelWhiteness;
          defButton.Image = guiButton;
          defButtonLight.Image = guiButtonLight;
          defButtonBlack.Image = guiButtonBlack;
          defButtonClear.Image = guiButtonClear;
          defButtonDark.Image = guiButtonDark;
          // The highlighted button and the highlighted menu tab come from their own images, not
          // from guiButton or guiMenuTab.
          defButtonHighlighted.Image = guiHighlightedButton;
          defMenuTab.Image = guiMenuTab;
          defMenuTabHighlighted.Image = guiHighlighedMenuTab;
          defVerticalScrollbar.Image = guiVerticalScrollbar;
          defVerticalScrollbarThumb.Image = guiVerticalScrollbarThumb;
          defHorizontalSlider.Image = guiHorizontalSlider;
          defTextbox.Image = guiTextBox;
          defSingleSelectLabel.Image = guiSingleSelectLabel;
          defSingleSelectEntry.Image = guiSingleSelectEntry;
        } catch ( Exception e ) {
          // The message and stack trace go to the debug log at Displayed verbosity, and the full
          // exception also goes to the error log below. Neither rethrows, so init goes on to the
          // next step.
          ZenmevelDebugging.ZenmevelDebugLogSingleLine( e.Message + "\n-------------\n" + e.StackTrace, Verbosity.Displayed );
          MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
        break;
      case 4:
        try {
          // ScreenResolutionData is initialized before GameForm_Load and SetScreenResolution run.
          // If one of these calls throws, the ones after it in this block are skipped and only the
          // error log entry is written.
          ScreenResolutionData.Initialize();
          Game.Instance.GameForm_Load();
          SetScreenResolution();
          // CheckAudio reads GameSettings.AudioCheck only after GameForm_Load has run in the same
          // block.
          Game.Instance.CheckAudio( Game.Instance.GameSettings.AudioCheck );
        } catch ( Exception e ) {
          MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
        break;
      // Step 7 loads the bulk of the menu, HUD and battle art. Steps 5 and 6 have no case, so they
      // return true without work.
      case 7:
        try {
          // One battle background is picked at random from the PNG files for the main menu, using
          // FrivolousRandom rather than the PermanentRandom used for ships and the menu offset.
          string[] files = Directory.GetFiles( Configuration.CurrentDirectory + "Images/BattleBackgrounds", "*.png" );
          // If the folder holds no PNG files, the pick fails and the empty catch below ends the
          // whole step silently, leaving every later image in this step unassigned.
          imgMainMenu = Game.Instance.LoadImage( "BattleBackgrounds/" + Path.GetFileNameWithoutExtension( files[ Configuration.FrivolousRandom.Next( 0, files.Length ) ] ), MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
          files = Directory.GetFiles( Configuration.CurrentDirectory + "Images/BattleBackgrounds/LightColored", "*.png" );
          // The array is sized to the number of light-coloured files, so it is empty when the
          // folder has none, and each slot i holds the image for files[i].
          LightStarfieldMenus = new GameImage[files.Length];
          for ( int i = 0; i < files.Length ; i++ )
            LightStarfieldMenus[i] = Game.Instance.LoadImage( "BattleBackgrounds/LightColored/" + Path.GetFileNameWithoutExtension( files[ i ] ), MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, false );
          // The spy drone range is built as an animator through OtherAnimator.Create instead of
          // LoadImage, taking a SpriteDict layout value.
          animSpyDroneRange = OtherAnimator.Create( "Misc/SpyDroneRange", 64, true, 30f, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, 512, SpriteDict.d2048_2048_2048_2048, false );
          imgAbilityExplosion_Orange = Game.Instance.LoadImage( "Misc/AbilityExplosion_Orange", MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
          imgAbilityExplosion_Inner = Game.Instance.LoadImage( "Misc/AbilityExplosion_Inner", MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
          imgAbilityExplosion_Outer = Game.Instance.LoadImage( "Misc/AbilityExplosion_Outer", MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
          this.imgMainMenuOverlay = Game.Instance.LoadImage( "MainMenuOverlay", 512, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
          // The starfield uses Repeat wrapping, which makes the texture tile when UV coordinates
          // go past its edges; most other images here use Clamp.
          this.imgStarfield = Game.Instance.LoadImage( "Starfield", 512, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat, true );
          this.imgChatter = Game.Instance.LoadImage( "Misc/Chatter", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCredit = Game.Instance.LoadImage( "Misc/Credit", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The calendar art comes in a background and icon pair for each of five names. Only
          // BarLine among them is loaded with Repeat wrapping.
          this.imgCalendar_BarFaceplate = Game.Instance.LoadImage( "Misc/Calendar/BarFaceplate", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_BarLine = Game.Instance.LoadImage( "Misc/Calendar/BarLine", 64, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true );
          this.imgCalendar_HeliaBackground = Game.Instance.LoadImage( "Misc/Calendar/HeliaBackground", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_HeliaIcon = Game.Instance.LoadImage( "Misc/Calendar/HeliaIcon", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_ProtoBackground = Game.Instance.LoadImage( "Misc/Calendar/ProtoBackground", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_ProtoIcon = Game.Instance.LoadImage( "Misc/Calendar/ProtoIcon", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_PyranBackground = Game.Instance.LoadImage( "Misc/Calendar/PyranBackground", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_PyranIcon = Game.Instance.LoadImage( "Misc/Calendar/PyranIcon", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_ThermoBackground = Game.Instance.LoadImage( "Misc/Calendar/ThermoBackground", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_ThermoIcon = Game.Instance.LoadImage( "Misc/Calendar/ThermoIcon", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_UltraBackground = Game.Instance.LoadImage( "Misc/Calendar/UltraBackground", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCalendar_UltraIcon = Game.Instance.LoadImage( "Misc/Calendar/UltraIcon", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The MetaMap HUD frames and panels use MIN_WIDTH like the battle backgrounds. The
          // exception is OlderNotificationsButton, which is given 146.
          this.imgChatterBar = Game.Instance.LoadImage( "MetaMap/HUD/ChatterBar", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgLeftFrame = Game.Instance.LoadImage( "MetaMap/HUD/LeftFrame", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgRightFrame = Game.Instance.LoadImage( "MetaMap/HUD/RightFrame", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPanelLarge = Game.Instance.LoadImage( "MetaMap/HUD/PanelLarge", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPanelUpperMidsize = Game.Instance.LoadImage( "MetaMap/HUD/PanelUpperMidsize", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPanelSmallTall = Game.Instance.LoadImage( "MetaMap/HUD/PanelSmallTall", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPanelSmallShort = Game.Instance.LoadImage( "MetaMap/HUD/PanelSmallShort", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPanelUpperUpperMidsizeTall = Game.Instance.LoadImage( "MetaMap/HUD/PanelUpperUpperMidsizeTall", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgOlderNotificationsButton = Game.Instance.LoadImage( "MetaMap/HUD/OlderNotificationsButton", 146, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgTab1 = Game.Instance.LoadImage( "MetaMap/HUD/Tab1", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgTab2 = Game.Instance.LoadImage( "MetaMap/HUD/Tab2", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The main menu buttons all share the same size and compression arguments; only their
          // names and the final flag differ.
          this.imgQuit = Game.Instance.LoadImage( "Misc/ButtonQuit", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgSettings = Game.Instance.LoadImage( "Misc/ButtonSettings", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCredits = Game.Instance.LoadImage( "Misc/ButtonCredits", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgAchievements = Game.Instance.LoadImage( "Misc/ButtonAchievements", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgChangelog = Game.Instance.LoadImage( "Misc/ButtonChangelog", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // Some fields in this step are assigned without the this prefix. They are still assigned
          // in the same order, so they are set only if every load before them succeeded.
          imgInfo = Game.Instance.LoadImage( "Misc/Info", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonAdvancedStart = Game.Instance.LoadImage( "Misc/ButtonAdvancedStart", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonCancel = Game.Instance.LoadImage( "Misc/ButtonCancel", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonVersionBeta = Game.Instance.LoadImage( "Misc/ButtonVersionBeta", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonVersionOfficial = Game.Instance.LoadImage( "Misc/ButtonVersionOfficial", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonLoadGame = Game.Instance.LoadImage( "Misc/ButtonLoadGame", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonProfile = Game.Instance.LoadImage( "Misc/ButtonProfile", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonQuickLoad = Game.Instance.LoadImage( "Misc/ButtonQuickLoad", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonQuickStart = Game.Instance.LoadImage( "Misc/ButtonQuickStart", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonStartNewGame = Game.Instance.LoadImage( "Misc/ButtonStartNewGame", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The MetaMap HUD button images run from here through the graph buttons, all loaded with
          // the same size and compression.
          this.imgButtonCustomizeFlagship = Game.Instance.LoadImage( "MetaMap/HUD/ButtonCustomizeFlagship", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonLogbook = Game.Instance.LoadImage( "MetaMap/HUD/ButtonYourLogbook", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonAdviser = Game.Instance.LoadImage( "MetaMap/HUD/ButtonAdviser", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonNegotiateWithMercenaries = Game.Instance.LoadImage( "MetaMap/HUD/ButtonNegotiateWithMercenaries", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonFriendlyActs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonFriendlyActs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonHostileActs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonHostileActs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonSkylaxianSenate = Game.Instance.LoadImage( "MetaMap/HUD/ButtonSkylaxianSenate", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonAndorParliament = Game.Instance.LoadImage( "MetaMap/HUD/ButtonAndorParliament", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonAcutianCEOs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonAcutianCEOs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonBoarineRegent = Game.Instance.LoadImage( "MetaMap/HUD/ButtonBoarineRegent", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonEvuckElders = Game.Instance.LoadImage( "MetaMap/HUD/ButtonEvuckElders", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonThoraxianQueen = Game.Instance.LoadImage( "MetaMap/HUD/ButtonThoraxianQueen", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonPeltianCollective = Game.Instance.LoadImage( "MetaMap/HUD/ButtonPeltianCollective", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonBurlustWarlords = Game.Instance.LoadImage( "MetaMap/HUD/ButtonBurlustWarlords", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonInventory = Game.Instance.LoadImage( "MetaMap/HUD/ButtonInventory", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonRaceRelations = Game.Instance.LoadImage( "MetaMap/HUD/ButtonRaceRelations", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonFederation = Game.Instance.LoadImage( "MetaMap/HUD/ButtonFederation", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonRacialPowerGrid = Game.Instance.LoadImage( "MetaMap/HUD/ButtonRacialPowerGrid", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonTechProgress = Game.Instance.LoadImage( "MetaMap/HUD/ButtonTechProgress", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonArmadaManagement = Game.Instance.LoadImage( "MetaMap/HUD/ButtonArmadaManagement", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonPlanetDetails = Game.Instance.LoadImage( "MetaMap/HUD/ButtonPlanetDetails", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonOutpostDetails = Game.Instance.LoadImage( "MetaMap/HUD/ButtonOutpostDetails", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The overlay, sidebar, armada and click-to-attack buttons come as enable and disable
          // pairs, one image for each state.
          this.imgButtonEnablePlanetOverlays = Game.Instance.LoadImage( "MetaMap/HUD/ButtonEnablePlanetOverlays", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonDisablePlanetOverlays = Game.Instance.LoadImage( "MetaMap/HUD/ButtonDisablePlanetOverlays", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonDisablePlanetSidebar = Game.Instance.LoadImage( "MetaMap/HUD/ButtonDisablePlanetSidebar", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonEnablePlanetSidebar = Game.Instance.LoadImage( "MetaMap/HUD/ButtonEnablePlanetSidebar", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonEnableArmada = Game.Instance.LoadImage( "MetaMap/HUD/ButtonEnableArmada", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonDisableArmada = Game.Instance.LoadImage( "MetaMap/HUD/ButtonDisableArmada", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonDisableClickToAttack = Game.Instance.LoadImage( "MetaMap/HUD/ButtonDisableClickToAttack", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgButtonEnableClickToAttack = Game.Instance.LoadImage( "MetaMap/HUD/ButtonEnableClickToAttack", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgButtonPopulationGraphs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonPopulationGraphs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonPlanetHealthGraphs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonPlanetHealthGraphs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgButtonPlanetInventories = Game.Instance.LoadImage( "MetaMap/HUD/ButtonPlanetInventories", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgButtonArmadaGraphs = Game.Instance.LoadImage( "MetaMap/HUD/ButtonArmadaGraphs", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPlayerOwned = Game.Instance.LoadImage( "Misc/PlayerOwned", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPirateIcon = Game.Instance.LoadImage( "Misc/Pirate", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgSatellite = Game.Instance.LoadImage( "Ships/MetaMap/Satellite", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgSelectedRaceIcon = Game.Instance.LoadImage( "Misc/SelectedRaceIcon", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgUnusedEnergy = Game.Instance.LoadImage( "Misc/Battle/UnusedEnergy", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // The three power chunk images are loaded with Clamp wrapping, while the hull and shield
          // chunks that follow use Repeat.
          imgPower_EnginesChunk = Game.Instance.LoadImage( "Misc/Battle/Power_Engines", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPower_ShieldsChunk = Game.Instance.LoadImage( "Misc/Battle/Power_Shields", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPower_WeaponsChunk = Game.Instance.LoadImage( "Misc/Battle/Power_Weapons", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgHullBarChunk = Game.Instance.LoadImage( "Misc/Battle/Hull", 32, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true );
          // The hull partial is an animator built from a sequence rather than a single image, and
          // the shield partial below is built the same way.
          HullPartial = OtherAnimator.Create( "Misc/Battle/HullPartial", 11, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, 32, SpriteDict.d128, true );
          imgShieldBarChunk = Game.Instance.LoadImage( "Misc/Battle/Shields", 32, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true );
          ShieldPartial = OtherAnimator.Create( "Misc/Battle/ShieldsPartial", 10, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, 32, SpriteDict.d128, true );
          // The player hull and shield bar background and the combat corner and side pieces
          // follow. LeftSide uses Repeat wrapping, so it tiles along its length.
          imgPlayerHullShieldBarBackground = Game.Instance.LoadImage( "Misc/Battle/PlayerHealth", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgCombatGUI_CornerBottomLeft = Game.Instance.LoadImage( "Misc/Battle/CornerBottomLeft", 300, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgCombatGUI_CornerTopRight = Game.Instance.LoadImage( "Misc/Battle/CornerTopRight", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgCombatGUI_LeftSide = Game.Instance.LoadImage( "Misc/Battle/LeftSide", 128, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true );
          this.imgBackgroundBase = Game.Instance.LoadImage( "Misc/Battle/BackgroundBase", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgBackgroundBase_Attack = Game.Instance.LoadImage( "Misc/Battle/BackgroundBase_Attack", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgBackgroundBase_NoAbilities = Game.Instance.LoadImage( "Misc/Battle/BackgroundBase_NoAbilities", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPause = Game.Instance.LoadImage( "Misc/Battle/Pause", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgPause_Actve = Game.Instance.LoadImage( "Misc/Battle/Pause_Actve", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgFF = Game.Instance.LoadImage( "Misc/Battle/FF", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgFF_Active = Game.Instance.LoadImage( "Misc/Battle/FF_Active", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgFF2 = Game.Instance.LoadImage( "Misc/Battle/FF2", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgFF2_Active = Game.Instance.LoadImage( "Misc/Battle/FF2_Active", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgMenuMetamap = Game.Instance.LoadImage( "Misc/Battle/Menu", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgMenuCombat = Game.Instance.LoadImage( "Misc/Battle/Menu2", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgAutoResolve = Game.Instance.LoadImage( "Misc/Battle/AutoResolve", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgPausePopup = Game.Instance.LoadImage( "Misc/Battle/PausePopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgEndCombat = Game.Instance.LoadImage( "Misc/Battle/EndCombat", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgWithdraw = Game.Instance.LoadImage( "Misc/Battle/Withdraw", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgWithdraw_Active = Game.Instance.LoadImage( "Misc/Battle/Withdraw_Active", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgWithdraw_Disabled = Game.Instance.LoadImage( "Misc/Battle/Withdraw_Disabled", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgWithdrawingPopup = Game.Instance.LoadImage( "Misc/Battle/WithdrawingPopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgShipList = Game.Instance.LoadImage( "Misc/Battle/ShipList", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // Each minimap background has a matching border in the same size band, Large, Middle and
          // Small, followed by the enlarge and shrink controls and the two colour-mode toggles.
          imgMinimap_Large = Game.Instance.LoadImage( "Misc/Battle/Minimap/BG_Large", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimap_Middle = Game.Instance.LoadImage( "Misc/Battle/Minimap/BG_Middle", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimap_Small = Game.Instance.LoadImage( "Misc/Battle/Minimap/BG_Small", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapBorder_Large = Game.Instance.LoadImage( "Misc/Battle/Minimap/Box_Large", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapBorder_Middle = Game.Instance.LoadImage( "Misc/Battle/Minimap/Box_Middle", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapBorder_Small = Game.Instance.LoadImage( "Misc/Battle/Minimap/Box_Small", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapEnlarge = Game.Instance.LoadImage( "Misc/Battle/Minimap/Enlarge", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapShrink = Game.Instance.LoadImage( "Misc/Battle/Minimap/Shrink", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapViewByRaceColor = Game.Instance.LoadImage( "Misc/Battle/Minimap/ViewByRaceColor", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgMinimapViewBySideColor = Game.Instance.LoadImage( "Misc/Battle/Minimap/ViewBySideColor", 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The minimap blips are loaded at 8, 2 and 16, much smaller than the other minimap
          // images.
          this.imgFlagshipFlockBlip = Game.Instance.LoadImage( "Misc/Battle/Minimap/FlagshipFlockBlip", 8, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgNormalFlockBlip = Game.Instance.LoadImage( "Misc/Battle/Minimap/NormalFlockBlip", 2, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgOutpostOrCivilianGoodieBlip = Game.Instance.LoadImage( "Misc/Battle/Minimap/OutpostOrCivilianGoodieBlip", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgCancelDispatch = Game.Instance.LoadImage( "Misc/CancelDispatch", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgDispatchingPopup = Game.Instance.LoadImage( "Misc/DispatchingPopup", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgAttack_AutoFire = Game.Instance.LoadImage( "Misc/Battle/Attack_AutoFire", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgAttack_HoldFire = Game.Instance.LoadImage( "Misc/Battle/Attack_HoldFire", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgAttack_TargetPoint = Game.Instance.LoadImage( "Misc/Battle/Attack_TargetPoint", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgAttack_TargetShip = Game.Instance.LoadImage( "Misc/Battle/Attack_TargetShip", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgOrders_SetMovementPopup = Game.Instance.LoadImage( "Misc/Battle/Orders_SetMovementPopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgOrders_HoldFirePopup = Game.Instance.LoadImage( "Misc/Battle/Orders_HoldFirePopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgOrders_TargetShipsPopup = Game.Instance.LoadImage( "Misc/Battle/Orders_TargetShipsPopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgOrders_AttackPointPopup = Game.Instance.LoadImage( "Misc/Battle/Orders_AttackPointPopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgOrders_AutofirePopup = Game.Instance.LoadImage( "Misc/Battle/Orders_AutofirePopup", 400, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgTargetPointDisplay = Game.Instance.LoadImage( "Misc/Battle/TargetPointDisplay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgCursor_Autofire = Game.Instance.LoadImage( "Misc/Battle/Cursor_Autofire", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgCursor_HoldFire = Game.Instance.LoadImage( "Misc/Battle/Cursor_HoldFire", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // The attack ring is the only image in this run of orders and cursor graphics that uses
          // AlwaysCompressed rather than OptionalCompressed.
          imgAttackRing800 = Game.Instance.LoadImage( "Misc/Battle/AttackRing800", 128, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, false );
          imgSpeedControlOverlay = Game.Instance.LoadImage( "Misc/Battle/SpeedControlOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgObjective_Left = Game.Instance.LoadImage( "Misc/Battle/Objective_Left", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgObjective_Center = Game.Instance.LoadImage( "Misc/Battle/Objective_Center", 128, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true );
          this.imgObjective_Right = Game.Instance.LoadImage( "Misc/Battle/Objective_Right", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The solar indicator icons all share the same size and settings; only the file names
          // differ.
          imgArmadaAttack = Game.Instance.LoadImage( "Misc/SolarIndicators/ArmadaAttack", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgArmadaDefense = Game.Instance.LoadImage( "Misc/SolarIndicators/ArmadaDefense", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgArmadaPowerAttack = Game.Instance.LoadImage( "Misc/SolarIndicators/ArmadaPowerAttack", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgArmadaPowerDefense = Game.Instance.LoadImage( "Misc/SolarIndicators/ArmadaPowerDefense", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgPopulation = Game.Instance.LoadImage( "Misc/SolarIndicators/Population", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgTimeTillSpaceFaring = Game.Instance.LoadImage( "Misc/SolarIndicators/TimeTillSpaceFaring", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgInfluence = Game.Instance.LoadImage( "Misc/SolarIndicators/Influence", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgPlanetCompatibility = Game.Instance.LoadImage( "Misc/SolarIndicators/PlanetCompatibility", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgSoldiers = Game.Instance.LoadImage( "Misc/SolarIndicators/Soldiers", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgSoldiersAttack = Game.Instance.LoadImage( "Misc/SolarIndicators/SoldiersAttack", 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // The two armada map icons come from the Ships/MetaMap folder, not from Misc.
          imgBetrayalControlledArmada = Game.Instance.LoadImage( "Ships/MetaMap/Armada_Robotic", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgObscuraArmada = Game.Instance.LoadImage( "Ships/MetaMap/Armada_Obscura", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // Both blowing dust layers use Repeat wrapping so they tile across the battle view.
          imgBlowingDustFast = Game.Instance.LoadImage( "Misc/Battle/BlowingDust/Fast", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, false );
          imgBlowingDustSlow = Game.Instance.LoadImage( "Misc/Battle/BlowingDust/Slow", MIN_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, false );
          imgCloseButton = Game.Instance.LoadImage( "Misc/ButtonClose", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The bounding box alone uses MAX_OPTIMAL_WIDTH instead of a fixed size or MIN_WIDTH.
          imgBoundingBox = Game.Instance.LoadImage( "BoundingBox", MAX_OPTIMAL_WIDTH, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPlayerOwnedCrest = Game.Instance.LoadImage( "Misc/PlayerOwnedCrest", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgObscuraCrest = Game.Instance.LoadImage( "Misc/ObscuraCrest", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgObscura = Game.Instance.LoadImage( "Misc/Obscura", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          imgBarGraphPositive = Game.Instance.LoadImage( "Misc/BarGraphBlue", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgBarGraphNegative = Game.Instance.LoadImage( "Misc/BarGraphRed", 512, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgPlayerHalfBackground = Game.Instance.LoadImage( "Aliens/HalfBackgrounds/Hydral", 960, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // The three home fleet ring layers are loaded one after another with the same settings;
          // the middle layer comes from the file MyShip_NonRotatingDetail.
          this.imgHomeFleetInnerRing = Game.Instance.LoadImage( "MetaMap/MyShip_InnerRing", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgHomeFleetMiddleRing = Game.Instance.LoadImage( "MetaMap/MyShip_NonRotatingDetail", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgHomeFleetOuterRing = Game.Instance.LoadImage( "MetaMap/MyShip_OuterRing", 256, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          this.imgCheckMark = Game.Instance.LoadImage( "Misc/CheckMark", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgCheckMarkBlank = Game.Instance.LoadImage( "Misc/CheckMarkBlank", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgCheckMarkEmpty = Game.Instance.LoadImage( "Misc/CheckMarkEmpty", 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          this.imgPlayerFlagship = Game.Instance.LoadImage( "Ships/MetaMap/PlayerFlagship", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
          // The line textures are stored in static UnityRenderer fields, not in Game fields. All
          // of them are uncompressed, and all but the dashed line use Repeat wrapping.
          UnityRenderer.imgLine = Game.Instance.LoadImage( "Line", 8, CompressionType.None, TextureWrapMode.Repeat, true );
          UnityRenderer.imgLineDashed = Game.Instance.LoadImage( "LineDashed", 8, CompressionType.None, TextureWrapMode.Clamp, true );
          UnityRenderer.imgBasicLine = Game.Instance.LoadImage( "BasicLine", 2, CompressionType.None, TextureWrapMode.Repeat, true );
          UnityRenderer.imgDottedLine = Game.Instance.LoadImage( "DottedLine", 8, CompressionType.None, TextureWrapMode.Repeat, true );
          imgRelationsAttack = Game.Instance.LoadImage( "Misc/Battle/Relations/Attack", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          imgRelationsNotAttack = Game.Instance.LoadImage( "Misc/Battle/Relations/NotAttack", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          // Five relation levels are loaded for ally, enemy and neutral. The file number is i+1,
          // so slot 0 holds "1Ally" and slot 4 holds "5Ally". Each of the three arrays must
          // already exist with at least five slots, or the step stops here.
          for ( int i = 0; i < 5; i++ ) {
            imgRelationsAlly[i] = Game.Instance.LoadImage( "Misc/Battle/Relations/" + (i+1) + "Ally", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
            imgRelationsEnemy[i] = Game.Instance.LoadImage( "Misc/Battle/Relations/" + (i+1) + "Enemy", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
            imgRelationsNeutral[i] = Game.Instance.LoadImage( "Misc/Battle/Relations/" + (i+1) + "Neutral", 96, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true );
          }

          // Half of the spare width between a 2048-wide image and the screen. At 1280 wide this
          // gives (2048 - 1280) >> 1 = 384, and at 1365 it gives 683 >> 1 = 341, since the shift
          // drops the odd pixel.
          int maxOffset = ( 2048 - GetScreenWidth() ) >> 1;
          // The offset is drawn between -maxOffset and maxOffset from PermanentRandom. Because it
          // comes last in the try, an earlier failure leaves MainMenuImageOffset unchanged.
          this.MainMenuImageOffset = Configuration.PermanentRandom.Next( -maxOffset, maxOffset );
        } catch {
        }
        // The empty catch above means any failure in step 7 ends the step with nothing logged, and
        // init still moves on.
        break;
      case 8:
        try {
          // Update checking gets MainCameraLogic.Instance. A failure is only written to the debug
          // log at Displayed verbosity and does not stop init.
          Game.Instance.CheckForUpdates( MainCameraLogic.Instance );
        } catch ( Exception e ) {
          ZenmevelDebugging.ZenmevelDebugLogSingleLine( e.ToString(), Verbosity.Displayed );
        }
        break;
      case 9:
        // A null or empty saved profile name skips loading, so CurrentLocalPlayerProfile keeps
        // whatever value it had before this step.
        if ( Game.Instance.GameSettings.LastProfileNameSelected != null && Game.Instance.GameSettings.LastProfileNameSelected != "" )
          Game.Instance.CurrentLocalPlayerProfile = PlayerProfile.LoadFromDisk( Game.Instance.GameSettings.LastProfileNameSelected );

        // Whether loading was skipped or LoadFromDisk gave back null, a null profile makes the
        // profile window show on the next GUI frame.
        if ( Game.Instance.CurrentLocalPlayerProfile == null ) LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        break;
      case 10:
        // The final step sets the asset-wait flag before the run status changes to GameStart, and
        // sets HasFinishedInit only after that change.
        Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;
        this.SetRunStatus( global::RunStatus.GameStart );
        Game.Instance.HasFinishedInit = true;
        // Returning false here, as in the guard at the top, marks the end of the init sequence.
        return false;
    }
    // Every step except 10 and the non-GameInit guard ends here, including step values that match
    // no case.
    return true;
  }
}
