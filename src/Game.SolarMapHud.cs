/*
 * Draws the solar map HUD and registers its clickable buttons on every call, reading live state
 * from World.Instance and from fields of this class. The docked node fetched first decides the
 * portrait, where the right frame sits and whether the docked-node panel appears. The center panel
 * builds the buttons of one of two tabs, chosen by CurrentSolarMapInfoPanel. Buttons get delegates
 * or small handler objects; the delegates here act only on the first unhandled left mouse-down,
 * opening a window or flipping shared state such as the tab, overlay, armada-hover or pause flag,
 * and later calls draw the changed state. Two private helpers run right after toggles so the
 * change shows at once, and a static helper formats the flagship's hull percentage.
 */
using System;
using System.Collections.Generic;//for lists
using System.ComponentModel;//for sorting
using System.Xml; //used for serialization
using System.Diagnostics; //for stack traces
using UnityEngine; //for mathf

public partial class Game {
	
  /// <summary>
  /// Layout is built from left to right and then along the bottom: left frame and portrait, center
  /// panel with its tabs, an optional docked-node panel to the right of it, then the control
  /// buttons and the notifications button. Vertical positions hang off Instance.ActualHeight, so
  /// the HUD stays pinned to the screen's bottom edge whatever the height.
  /// </summary>
  public void RenderMetamapHUD( UnityRenderer R ) {
    // A null result means the home fleet is not docked anywhere. That gives the empty-space
    // portrait, keeps the right frame at its base spot and skips the docked-node panel further
    // down.
    MetaMapNode oldDockedNode = World.Instance.GetHomeFleetDockedNode(false, false);

    // Running x position of the HUD's right edge: 0 here, then basicInfoX + 432 after the center
    // panel (183 + 432 = 615), then 178 or 294 more once the docked panel is drawn (793 or 909).
    int LeftSideWidth = 0;

    //the main left-side portrait
    int basicInfoY = Instance.ActualHeight - this.imgLeftFrame.SpriteHeight - 2;
    // Marks the 182 by 208 portrait area, starting 24 pixels below the frame top, as
    // mouse-blocking for this frame only, so it has to be added again on every call.
    AddMouseBlockingZone_ThisFrameOnly( LeftSideWidth,
                                        basicInfoY + 24, 182, 208 );
    // Portrait preference: the planet type's small portrait, else the node type's, else the
    // empty-space image. A docked node with neither portrait also ends up with the empty-space
    // image.
    GameImage portrait = this.emptySpacePortrait;
    if ( oldDockedNode != null ) {
      if ( oldDockedNode.PlanetTypeData != null &&
           oldDockedNode.PlanetTypeData.SmallPortraitImage != null )
        portrait = oldDockedNode.PlanetTypeData.SmallPortraitImage;
      else if ( oldDockedNode.TypeData != null &&
                oldDockedNode.TypeData.SmallPortraitImage != null )
        portrait = oldDockedNode.TypeData.SmallPortraitImage;
    }
    // Order matters here: the portrait, 30 pixels below the frame top, is drawn before the frame
    // image, and both go on the menu background layer.
    R.DrawImage( portrait, LeftSideWidth,
                       basicInfoY + 30, DrawFrom.UpperLeftScreen,
                       DrawLayer.GUI_MenuBackgroundCenterUnsorted );
    R.DrawImage( this.imgLeftFrame, LeftSideWidth, basicInfoY,
                       DrawFrom.UpperLeftScreen,
                       DrawLayer.GUI_MenuBackgroundCenterUnsorted );

    int rightOffset = 0; //doing this here as otherwise it would draw over the tooltips
    // When docked, the right frame shifts 178 pixels right, the same width the small docked panel
    // adds to LeftSideWidth, so it lands beyond that panel: 559 + 178 = 737 pixels from the left.
    if ( oldDockedNode != null )
      rightOffset += 178;
    R.DrawImage( this.imgRightFrame,
                       LeftSideWidth + 559 + rightOffset,
                       basicInfoY - 20, DrawFrom.UpperLeftScreen,
                       DrawLayer.GUI_MenuBackgroundCenterUnsorted );



    ///CENTER INFO PANELS
    ///----------------------------------
    int basicInfoX = 178 + 5;
    // basicInfoY is reused for the center panel, now a fixed 193 pixels above the bottom edge; at
    // a height of 1080 the panel top is at 887. The docked panel and the tooltip anchor below both
    // derive from this value.
    basicInfoY = Instance.ActualHeight - 161 - 32;
    bool drewASystemDetailsPanelLastTime = true;
    // The tooltip anchor is shared state: the button handler objects in the switch copy it from
    // these fields, so it has to be set before they are created. It sits 18 pixels below the panel
    // top.
    this.SolarMapTooltipX = basicInfoX;
    this.SolarMapTooltipY = basicInfoY + 18;
    // In dispatch or observer mode the anchor moves 114 pixels right. The same two conditions also
    // add the fast-forward buttons near the bottom of this method.
    if ( World.Instance.PlayerIsInDispatch ||
         World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
      this.SolarMapTooltipX += 116 - 2;
    R.DrawImage( this.imgPanelLarge, basicInfoX, basicInfoY,
                       DrawFrom.UpperLeftScreen,
                       DrawLayer.GUI_MenuBackgroundCenterUnsorted );
    // The 432-pixel width is the same amount LeftSideWidth grows by once the panel is done.
    AddMouseBlockingZone_ThisFrameOnly( basicInfoX, basicInfoY, 432, 427 );

    // The active tab's label is full white and the other one half transparent. The DetailedIntel
    // label sits VIEWPORT_SCROLL_CUTOFF pixels to the right of this one.
    R.DrawSpriteText( Language.Current.GetValue( "Tab_BasicInfo" ),
                            basicInfoX + 13, basicInfoY - 5, 10,
                            this.CurrentSolarMapInfoPanel ==
                            SolarMapInfoPanel.BasicInfo
                              ? ColorMath.White
                              : ColorMath.WhiteHalfA,
                            BitmapFontType.UnispaceTabHeader,
                            DrawIn.ScreenUnits,
                            DrawLayer.GUI_ButtonsUnsorted );
    R.DrawSpriteText( Language.Current.GetValue( "Tab_DetailedIntel" ),
                            basicInfoX + 13 +
                            VIEWPORT_SCROLL_CUTOFF, basicInfoY - 5, 10,
                            this.CurrentSolarMapInfoPanel ==
                            SolarMapInfoPanel.DetailedIntel
                              ? ColorMath.White
                              : ColorMath.WhiteHalfA,
                            BitmapFontType.UnispaceTabHeader,
                            DrawIn.ScreenUnits,
                            DrawLayer.GUI_ButtonsUnsorted );
    // Tab buttons are tinted white when active and quarter-alpha otherwise; the second tab starts
    // 85 pixels to the right of this one.
    Helper_AddNonSystemButton( R, basicInfoX - 15, basicInfoY - 2, 85 - 38,
                                     0, 85 + 17, 18, this.imgTab1,
                                     this.CurrentSolarMapInfoPanel ==
                                     SolarMapInfoPanel.BasicInfo
                                       ? ColorMath.White
                                       : ColorMath.WhiteQuarterA,
                                     new RawGUIMouseEventHandler( delegate(
                                                                       ZenmevelMouseInput
                                                                         input ) {
      // Only an inactive tab sets ButtonImageToDrawTwice to its image, so hovering the tab already
      // shown changes nothing.
      if ( this.CurrentSolarMapInfoPanel !=
           SolarMapInfoPanel.BasicInfo )
        Instance.ButtonImageToDrawTwice = this.imgTab1;
      if ( !input
           .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
        return
          true; //we didn't handle it - let it fall through to the next zone
      // Only a first unhandled left mouse-down switches tabs. The switch statement below reads
      // this field to decide which panel's buttons get registered.
      this.CurrentSolarMapInfoPanel =
        SolarMapInfoPanel.BasicInfo;
      return true;
    } ), DrawLayer.GUI_ButtonsUnsorted );
    Helper_AddNonSystemButton( R, basicInfoX - 15 + 85, basicInfoY - 2,
                                     85 - 38, 0, 85 + 48, 18, this.imgTab2,
                                     this.CurrentSolarMapInfoPanel ==
                                     SolarMapInfoPanel.DetailedIntel
                                       ? ColorMath.White
                                       : ColorMath.WhiteQuarterA,
                                     new RawGUIMouseEventHandler( delegate(
                                                                       ZenmevelMouseInput
                                                                         input ) {
      if ( this.CurrentSolarMapInfoPanel !=
           SolarMapInfoPanel.DetailedIntel )
        Instance.ButtonImageToDrawTwice = this.imgTab2;
      if ( !input
           .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
        return
          true; //we didn't handle it - let it fall through to the next zone
      this.CurrentSolarMapInfoPanel =
        SolarMapInfoPanel.DetailedIntel;
      return true;
    } ), DrawLayer.GUI_ButtonsUnsorted );
    // Only the selected tab's buttons are registered, so the buttons of the hidden tab cannot be
    // clicked.
    switch ( this.CurrentSolarMapInfoPanel ) {
      case SolarMapInfoPanel.BasicInfo: {
        RawGUIMouseEventHandler hiddenHandler = null;
        RawGUIMouseEventHandler hiddenHandler2 = null;
        RawGUIMouseEventHandler hiddenHandler3 = null;
        // The button handlers anchor their tooltips where the solar map tooltip sits.
        HudButtonScope hudButtons = new HudButtonScope();
        // The handler objects are given the anchor after the dispatch and observer shift above has
        // already been applied.
        hudButtons.tooltipX = this.SolarMapTooltipX;
        hudButtons.tooltipY = this.SolarMapTooltipY;
        TechnologyButtonHandler technologyButton = new TechnologyButtonHandler();
        technologyButton.tooltipX = this.SolarMapTooltipX;
        technologyButton.tooltipY = this.SolarMapTooltipY;
        // Button grid origin: columns step 130 pixels, rows step 34 pixels, and each new row
        // starts again at initialX.
        int x1 = basicInfoX - 36;
        int y1 = basicInfoY + 3;
        int initialX = x1;
        // The month string drives both the date text and which calendar art is chosen below.
        string currentMonth = Configuration.GetStringForSolarMonths
                                               ( World.Instance.SolarMonths,
                                                 false );
        string date = string.Format( Language.Current.GetValue( "SolarDate" ),
                                           currentMonth );
        float monthsPercent =
          Configuration.GetPercentThroughTheYear
                        ( World.Instance.SolarMonths );
        // Clamped to at most 1 so the progress line never grows past its full 387-pixel width.
        if ( monthsPercent > 1 )
          monthsPercent = 1;
        GameImage icon = null, barBG = null;
        // The month name picks a matching icon and bar background by substring. The names are
        // tested in this order and the first match wins.
        if ( currentMonth.Contains( "Helia" ) ) {
          icon = imgCalendar_HeliaIcon;
          barBG = imgCalendar_HeliaBackground;
        }
        else if ( currentMonth.Contains( "Proto" ) ) {
          icon = imgCalendar_ProtoIcon;
          barBG = imgCalendar_ProtoBackground;
        }
        else if ( currentMonth.Contains( "Pyran" ) ) {
          icon = imgCalendar_PyranIcon;
          barBG = imgCalendar_PyranBackground;
        }
        else if ( currentMonth.Contains( "Thermo" ) ) {
          icon = imgCalendar_ThermoIcon;
          barBG = imgCalendar_ThermoBackground;
        }
        else if ( currentMonth.Contains( "Ultra" ) ) {
          icon = imgCalendar_UltraIcon;
          barBG = imgCalendar_UltraBackground;
        }
        // The calendar parts are drawn in this order: background, faceplate, the month icon 353
        // pixels in, then the progress line.
        int barY = basicInfoY + 10;
        int barX = basicInfoX + 25;
        R.DrawImage( barBG, barX, barY, DrawFrom.UpperLeftScreen, DrawLayer.GUI_ButtonsUnsorted);
        R.DrawImage( this.imgCalendar_BarFaceplate, barX, barY, DrawFrom.UpperLeftScreen,
                           DrawLayer.GUI_ButtonsUnsorted );
        R.DrawImage( icon, barX + 353, barY + 9,
                           DrawFrom.UpperLeftScreen,
                           DrawLayer.GUI_ButtonsUnsorted );
        // The progress line is 387 pixels times the year fraction, tiled: at 0.5 it is 193.5
        // pixels wide. At 0 nothing is drawn.
        if ( monthsPercent > 0 )
          R.DrawImage( this.imgCalendar_BarLine, barX + 2,
                             barY + 13, ColorMath.White,
                             ShaderType.Normal, 0, 0, false, false, 0, 0,
                             387 * monthsPercent, 8, false,
                             UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen,
                             DrawLayer.GUI_ButtonsUnsorted );
        R.DrawSpriteText( date, barX + 154, barY + 23, 11,
                                ColorMath.White,
                                BitmapFontType.ZektonWhiteBoldForParagraphs
                                , DrawIn.ScreenUnits,
                                DrawLayer.GUI_ButtonsUnsorted );
        R.DrawSpriteText( date, barX + 154, barY + 23, 11,
                                ColorMath.White,
                                BitmapFontType.ZektonWhiteBoldForParagraphs
                                , DrawIn.ScreenUnits,
                                DrawLayer.GUI_ButtonsUnsorted );
        // Counts only races still alive. Each counted race adds to the total, spacefaring ones
        // also to their own count, Federation members to the member count, and members of any
        // other alliance to the non-Federation count; unallied races appear only in the total.
        // With 5 living races, 2 in the Federation, 1 in another alliance and 2 unallied, the last
        // three values are 2, 1 and 5.
        int numFedMemberRaces = 0;
        int totalConsideredRaces = 0;
        int numNonFedRaces = 0;
        int numSpacefaringRaces = 0;
        for ( int j = 0; j < World.Instance.Races.Count; j++ ) {
          RaceState race = World.Instance.Races[j];
          if ( !race.GetIsStillAlive( true ) )
            continue;
          totalConsideredRaces++;
          if ( race.IsSpacefaring )
            numSpacefaringRaces++;
          if ( race.CurrentAlliance == AllianceType.Federation )
            numFedMemberRaces++;
          else if ( race.CurrentAlliance != AllianceType.None )
            numNonFedRaces++;
        }
        // One text block: a leading blank line, then credits with thousands separators (1234567
        // shows as 1,234,567), then the pirate base count with a grey label chosen by
        // PirateEmpireExists, then the race summary. The four race numbers fill the RaceStatusText
        // slots in the order spacefaring, Federation, non-Federation, total.
        R.DrawSpriteText
          ( "\n" +
            string.Format( Language.Current.GetValue( "Credit" ),
                                 World.Instance.Credit.ToString( "#,##0" ) ) +
            "\n[#999999]" +
            Language.Current.GetValue
              ( World.Instance.PirateEmpireExists
                  ? "PirateBasePrefix_Empire"
                  : "PirateBasePrefix_Normal" ) + ": [#ffffff]" +
            World.Instance.PirateBases.Count + "\n" +
            string.Format( Language.Current.GetValue( "RaceStatusText" ),
                                 numSpacefaringRaces, numFedMemberRaces,
                                 numNonFedRaces, totalConsideredRaces ),
            basicInfoX + 32, basicInfoY + 14, 11, ColorMath.White,
            BitmapFontType.ZektonWhiteBoldForParagraphs, DrawIn.ScreenUnits,
            DrawLayer.GUI_ButtonsUnsorted );

        x1 = initialX;
        y1 += 34;

        // Two row steps (68 pixels) clear the calendar and status text, so the first button row
        // sits at basicInfoY + 71.
        y1 += 34;
        // First row: logbook, adviser, then Federation or armada management, all handled by
        // HudButtonScope methods.
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         imgButtonLogbook, ColorMath.White,
                                         new RawGUIMouseEventHandler( hudButtons
                                                                          .HandleLogbookButton ), DrawLayer.GUI_ButtonsUnsorted );
        x1 += 130;
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         imgButtonAdviser, ColorMath.White,
                                         new RawGUIMouseEventHandler( hudButtons
                                                                          .HandleAdviserButton ), DrawLayer.GUI_ButtonsUnsorted );
        x1 += 130;
        // Outside Betrayal mode, the third slot holds the Federation button only when alliances
        // are enabled, and otherwise stays empty. Betrayal mode always puts armada management in
        // that slot.
        if ( World.Instance.GameMode != GameModeType.Betrayal_EXP1 ) {
          if (GameMechanicType.AlliancesIncludingFederation.GetData().GetIsEnabled())
          Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                           imgButtonFederation,
                                           ColorMath.White,
                                           hiddenHandler =
                                             new RawGUIMouseEventHandler( hudButtons
                                                                            .HandleFederationButton ), DrawLayer.GUI_ButtonsUnsorted );
        }
        else
          Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                           imgButtonArmadaManagement,
                                           ColorMath.White,
                                           hiddenHandler2 =
                                             new RawGUIMouseEventHandler( hudButtons
                                                                            .HandleArmadaManagementButton ), DrawLayer.GUI_ButtonsUnsorted );
        x1 = initialX;
        y1 += 34;
        // Second row: racial power grid and race relations, then the tech progress button, which
        // is added only when the technology tree is enabled.
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         imgButtonRacialPowerGrid,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( hudButtons
                                                                          .HandleRacialPowerGridButton ), DrawLayer.GUI_ButtonsUnsorted );
        x1 += 130;
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         imgButtonRaceRelations,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( hudButtons
                                                                          .HandleRaceRelationsButton ), DrawLayer.GUI_ButtonsUnsorted );
        x1 += 130;
        if (GameMechanicType.TechnologyTree.GetData().GetIsEnabled())
         Helper_AddNonSystemButton
            ( R, x1, y1, 64, 17, 126, 32, imgButtonTechProgress,
              ColorMath.White,
              hiddenHandler3 = new RawGUIMouseEventHandler
                                 ( technologyButton
                                     .OnTechnologyButton ), DrawLayer.GUI_ButtonsUnsorted );

        break;
      }
      case SolarMapInfoPanel.DetailedIntel: {
        RawGUIMouseEventHandler hiddenHandler1 = null;
        RawGUIMouseEventHandler hiddenHandler2 = null;
        RawGUIMouseEventHandler hiddenHandler3 = null;
        // The graph buttons anchor their tooltips where the solar map tooltip sits.
        EmpireButtonsHandler empireButtons = new EmpireButtonsHandler();
        empireButtons.tooltipX = this.SolarMapTooltipX;
        empireButtons.tooltipY = this.SolarMapTooltipY;
        // Same grid as the basic tab: 130-pixel columns and 34-pixel rows, with each row
        // restarting at basicInfoX - 36.
        int startX = basicInfoX - 36;
        int startY = basicInfoY + 3;
        int firstX = startX;
        int firstY = startY;
        // Row one holds inventory, then flagship customization unless that mechanic is off or
        // observer mode is on. When the second button is missing its slot stays empty.
        Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                         this.imgButtonInventory,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( delegate(
                                                                           ZenmevelMouseInput
                                                                             input ) {
          Instance.ButtonImageToDrawTwice = this.imgButtonInventory;
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          // Unlike the toggles below, this handler sets the highlight image before checking the
          // mouse event, so hovering alone also sets it.
          InventoryWindow.Instance.Show();
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );
        firstX += 130;
        if (GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().GetIsEnabled() &&
            !World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
          Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                           this.imgButtonCustomizeFlagship,
                                           ColorMath.White,
                                           new RawGUIMouseEventHandler( delegate(
                                                                             ZenmevelMouseInput
                                                                               input ) {
            Instance.ButtonImageToDrawTwice = this.imgButtonCustomizeFlagship;
            if ( !input
                 .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
              return
                true; //we didn't handle it - let it fall through to the next zone
            FlagshipCustomizationWindow.Instance.Show();
            return true;
          } ), DrawLayer.GUI_ButtonsUnsorted );
        firstX += 130;

        firstX = basicInfoX - 36;
        firstY += 34;

        // Row two appears only when graphs are enabled, and the planet health graph also needs RCI
        // data. With graphs off the row stays blank, but the toggles still start one row lower.
        bool allowGraphs_RCI = GameMechanicType.Graphs.GetData().GetIsEnabled();

        if ( allowGraphs_RCI) {
          Helper_AddNonSystemButton
            ( R, firstX, firstY, 64, 17, 126, 32, imgButtonArmadaGraphs,
              ColorMath.White,
              hiddenHandler1 = new RawGUIMouseEventHandler
                                 ( empireButtons
                                     .OnFleetGraphButton ), DrawLayer.GUI_ButtonsUnsorted );
          firstX += 130;
          Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                           imgButtonPopulationGraphs,
                                           ColorMath.White,
                                           hiddenHandler2 =
                                             new RawGUIMouseEventHandler( empireButtons
                                                                             .OnPopulationGraphButton ), DrawLayer.GUI_ButtonsUnsorted );
          firstX += 130;
          if (GameMechanicType.RCIData.GetData().GetIsEnabled())
            Helper_AddNonSystemButton
              ( R, firstX, firstY, 64, 17, 126, 32,
                imgButtonPlanetHealthGraphs, ColorMath.White,
                hiddenHandler3 = new RawGUIMouseEventHandler
                                   ( empireButtons
                                       .OnPlanetHealthGraphButton ), DrawLayer.GUI_ButtonsUnsorted );
        }

        firstX = basicInfoX - 36;
        firstY += 34;

        // Row three toggles: each image shows the action a click will take, disable while the
        // state is on and enable while it is off, and it is chosen again on every call.
        GameImage imgTogglePlanetOverlay =
          Instance.DisplayingExtraSolarMapData
            ? this.imgButtonDisablePlanetOverlays
            : this.imgButtonEnablePlanetOverlays;
        Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                         imgTogglePlanetOverlay,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( delegate(
                                                                           ZenmevelMouseInput
                                                                             input ) {
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          // The toggle happens only on the first left mouse-down, once per click.
          // SoftRender_MetaMap is called right after so the overlay change shows without waiting
          // for a full redraw.
          this.DisplayingExtraSolarMapData =
            !this.DisplayingExtraSolarMapData;
          // The captured local is overwritten so that ButtonImageToDrawTwice gets the image for
          // the new state rather than the one drawn this frame.
          imgTogglePlanetOverlay =
            this.DisplayingExtraSolarMapData
              ? this.imgButtonDisablePlanetOverlays
              : this.imgButtonEnablePlanetOverlays;
          this.SoftRender_MetaMap();
          this.ButtonImageToDrawTwice = imgTogglePlanetOverlay;
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );

        firstX += 130;

        // The sidebar toggle appears only when detailed planet stats are enabled. Its image
        // depends on whether the current overlay is AdvancedNodeDetails.
        if (GameMechanicType.DetailedPlanetStats.GetData().GetIsEnabled()) {
          GameImage imgTogglePlanetSidebar =
          World.Instance.CurrentOverlay == OverlayType.AdvancedNodeDetails
            ? this.imgButtonDisablePlanetSidebar
            : this.imgButtonEnablePlanetSidebar;
          // The handler object receives the shared EmpireButtonsHandler and this frame's image
          // before it is registered.
          PlanetSidebarButtonHandler planetSidebarButton = new PlanetSidebarButtonHandler();
          planetSidebarButton.Buttons = empireButtons;
          planetSidebarButton.imgTogglePlanetSidebar = imgTogglePlanetSidebar;
        Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                         imgTogglePlanetSidebar,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( planetSidebarButton
                                                                          .OnPlanetSidebarToggle ), DrawLayer.GUI_ButtonsUnsorted );
        }

        firstX += 130;

        // The armada-hover toggle picks its image with the same disable/enable pattern as the
        // overlay toggle.
        GameImage imgToggleArmada = World.Instance.AllowHoveringOverArmadas
                                   ? this.imgButtonDisableArmada
                                   : this.imgButtonEnableArmada;
        Helper_AddNonSystemButton( R, firstX, firstY, 64, 17, 126, 32,
                                         imgToggleArmada,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( delegate(
                                                                           ZenmevelMouseInput
                                                                             input ) {
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          // The armada-hover flag flips only on the first left mouse-down, like the overlay toggle
          // above. DetermineNodeToDisplayWhenSolarMapIdle is rerun so the idle solar map display
          // reflects the new hover setting at once.
          World.Instance.AllowHoveringOverArmadas =
            !World.Instance.AllowHoveringOverArmadas;
          // As in the overlay toggle, the captured local is replaced so the highlighted image
          // matches the new state.
          imgToggleArmada = World.Instance.AllowHoveringOverArmadas
                                   ? this.imgButtonDisableArmada
                                   : this.imgButtonEnableArmada;
          this.DetermineNodeToDisplayWhenSolarMapIdle();
          this.ButtonImageToDrawTwice = imgToggleArmada;
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );
        firstX = basicInfoX - 36;
        firstY += 34;

        // In observer mode click-to-attack is forced off on every call and no button is drawn.
        // Otherwise its toggle sits at the start of row four.
        if (World.Instance.EnabledConducts.Contains(ConductType.ObserverMode)) 
          World.Instance.AllowClickToAttackArmadas = false;
        else
        {
          GameImage imgToggleClickToAttack = World.Instance.AllowClickToAttackArmadas
                                   ? this.imgButtonDisableClickToAttack
                                   : this.imgButtonEnableClickToAttack;

          ClickToAttackButtonHandler clickToAttackButton = new ClickToAttackButtonHandler();
          clickToAttackButton.Buttons = empireButtons;
          clickToAttackButton.imgToggleClickToAttack = imgToggleClickToAttack;
          Helper_AddNonSystemButton(R, firstX, firstY, 64, 17, 126, 32,
            imgToggleClickToAttack,
            ColorMath.White,
            new RawGUIMouseEventHandler(clickToAttackButton.OnClickToAttackToggle), DrawLayer.GUI_ButtonsUnsorted);
        }

        break;
      }
    }


    // Everything from here on is placed to the right of the center panel. With basicInfoX at 183,
    // the docked panel starts at x 615 and shares the center panel's top.
    LeftSideWidth = basicInfoX + 432;


    int rightSideX = LeftSideWidth;
    int rightSideY = basicInfoY;

    //drawing a dockset info panel (only if actually docked)
    if ( oldDockedNode != null && drewASystemDetailsPanelLastTime ) {
      // Dispatch uses a wider panel: 293 pixels of mouse blocking against 177, and LeftSideWidth
      // later grows by 294 or 178 to match.
      bool isDispatching = World.Instance.PlayerIsInDispatch;
      R.DrawImage( isDispatching
                         ? this.imgPanelUpperUpperMidsizeTall
                         : this.imgPanelSmallTall, rightSideX, rightSideY,
                         DrawFrom.UpperLeftScreen,
                         DrawLayer.GUI_MenuBackgroundCenterUnsorted );
      AddMouseBlockingZone_ThisFrameOnly( rightSideX, rightSideY,
                                          isDispatching ? 293 : 177,
                                          127 );

      // The panel has three exclusive contents: dispatch details while dispatched, a black market
      // panel when docked at one, and otherwise the node's action buttons.
      if ( World.Instance.PlayerIsInDispatch ) {
        R.DrawSpriteText( Language.Current.GetValue( "SolarMen_Dispatch" ),
                                rightSideX + 13, rightSideY - 5, 10,
                                ColorMath.White,
                                BitmapFontType.UnispaceTabHeader,
                                DrawIn.ScreenUnits,
                                DrawLayer.GUI_ButtonsUnsorted );
        // While dispatched, the panel shows the contract's dispatch details instead of anything
        // about the docked node.
        R.DrawSpriteText
          ( World.Instance.PlayerMustFight_Contract.GetDispatchDetailsString(),
            rightSideX + 22, rightSideY + 12, 13, ColorMath.White,
            BitmapFontType.ZektonWhiteBoldForParagraphsTight,
            DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted );
      }
      else if ( oldDockedNode.TypeData.Type ==
                MetaMapNodeType.BlackMarket ) {
        R.DrawSpriteText( Language.Current.GetValue
                            ( "SolarMen_BlackMarket" ), rightSideX + 13,
                                rightSideY - 5, 10,
                                ColorMath.White,
                                BitmapFontType.UnispaceTabHeader,
                                DrawIn.ScreenUnits,
                                DrawLayer.GUI_ButtonsUnsorted );


        // Both the black market and the node branches start their button column 36 pixels left of
        // the panel's left edge.
        int x1 = rightSideX - 36;
        int y1 = rightSideY;

        // The mercenary button appears only when the black market mechanic is enabled; it opens
        // the contracts window on the BlackMarket division.
        if (GameMechanicType.BlackMarket.GetData().GetIsEnabled()) {
          Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                           this.imgButtonNegotiateWithMercenaries,
                                           ColorMath.White,
                                           new RawGUIMouseEventHandler( delegate(
                                                                             ZenmevelMouseInput
                                                                               input ) {
            Instance.ButtonImageToDrawTwice =
              this.imgButtonNegotiateWithMercenaries;
            if ( !input
                 .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
              return
                true; //we didn't handle it - let it fall through to the next zone
            ContractsOrPoliticalDealsWindow.Instance.Show
              ( ContractCategory.Normal, ContractDivision.BlackMarket, true
              );
            return true;
          } ), DrawLayer.GUI_ButtonsUnsorted );
        }
      }
      else {
        // A null or empty node name falls back to the node type's NonRaceSpecificName.
        R.DrawSpriteText( oldDockedNode.Name == "" ||
                          oldDockedNode.Name == null
                            ? oldDockedNode.TypeData.NonRaceSpecificName
                            : oldDockedNode.Name, rightSideX + 13,
                                rightSideY - 5, 10,
                                ColorMath.White,
                                BitmapFontType.UnispaceTabHeader,
                                DrawIn.ScreenUnits,
                                DrawLayer.GUI_ButtonsUnsorted );
        // A node counts as a planet only if it has planet data whose type is not None. That choice
        // picks the planet or the outpost details button and also gates the politics button.
        bool isPlanet = oldDockedNode.PlanetTypeData != null &&
                        oldDockedNode.PlanetTypeData.Type !=
                        PlanetType.None;

        // Action buttons stack in one column, 34 pixels apart, from the panel top. Each optional
        // button adds its own step, so later buttons move up when an earlier one is absent.
        int x1 = rightSideX - 36;
        int y1 = rightSideY;
        GameImage detailsImage = isPlanet
                                   ? this.imgButtonPlanetDetails
                                   : this.imgButtonOutpostDetails;
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         detailsImage,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( delegate(
                                                                           ZenmevelMouseInput
                                                                             input ) {
          this.ButtonImageToDrawTwice = detailsImage;
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          // The node passed here is the one captured at the top of this call, not a fresh lookup
          // at click time.
          NodeSummaryWindow.Instance.Show( oldDockedNode );
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );
        y1 += 34;
        Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                         this.imgButtonFriendlyActs,
                                         ColorMath.White,
                                         new RawGUIMouseEventHandler( delegate(
                                                                           ZenmevelMouseInput
                                                                             input ) {
          Instance.ButtonImageToDrawTwice = this.imgButtonFriendlyActs;
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          ContractsOrPoliticalDealsWindow.Instance.Show
            ( ContractCategory.Normal, ContractDivision.AssistLocals, true );
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );
        // Hostile acts are offered only where the owner is spacefaring, has a race type other than
        // None, and is not the player. The empty first branch covers the excluded owners.
        if ( oldDockedNode.Owner.State.IsNotSpacefaring ||
             oldDockedNode.Owner.Type == RaceType.None )
        {/*do nothing*/
        }
        else if ( oldDockedNode.GetIsPlayerOwned( true ) == false ) {
          y1 += 34;
          Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                           this.imgButtonHostileActs,
                                           ColorMath.White,
                                           new RawGUIMouseEventHandler( delegate(
                                                                             ZenmevelMouseInput
                                                                               input ) {
            Instance.ButtonImageToDrawTwice = this.imgButtonHostileActs;
            if ( !input
                 .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
              return
                false; //we didn't handle it - let it fall through to the next zone
            ContractsOrPoliticalDealsWindow.Instance.Show
              ( ContractCategory.Normal, ContractDivision.HinderLocals, true
              );
            return true;
          } ), DrawLayer.GUI_ButtonsUnsorted );
        }
        // The politics button needs a planet with a spacefaring owner, a major dockable node type
        // and an owner other than the player. The owner's race type picks the button image.
        if ( isPlanet &&
             oldDockedNode.Owner.State.IsNotSpacefaring == false &&
             oldDockedNode.TypeData.IsMajorDockableNode &&
             oldDockedNode.GetIsPlayerOwned( true ) == false ) {
          GameImage politicsImage = null;
          switch ( oldDockedNode.Owner.Type ) {
            case RaceType.Acutian:
              politicsImage = this.imgButtonAcutianCEOs;
              break;
            case RaceType.Andor:
              politicsImage = this.imgButtonAndorParliament;
              break;
            case RaceType.Boarine:
              politicsImage = this.imgButtonBoarineRegent;
              break;
            case RaceType.Burlust:
              politicsImage = this.imgButtonBurlustWarlords;
              break;
            case RaceType.Evuck:
              politicsImage = this.imgButtonEvuckElders;
              break;
            case RaceType.Peltian:
              politicsImage = this.imgButtonPeltianCollective;
              break;
            case RaceType.Skylaxian:
              politicsImage = this.imgButtonSkylaxianSenate;
              break;
            case RaceType.Thoraxian:
              politicsImage = this.imgButtonThoraxianQueen;
              break;
          }
          y1 += 34;
          Helper_AddNonSystemButton( R, x1, y1, 64, 17, 126, 32,
                                           politicsImage, ColorMath.White,
                                           new RawGUIMouseEventHandler( delegate(
                                                                             ZenmevelMouseInput
                                                                               input ) {
            this.ButtonImageToDrawTwice = politicsImage;
            if ( !input
                 .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
              return
                true; //we didn't handle it - let it fall through to the next zone
            PoliticsWindow.Instance.Show();
            return true;
          } ), DrawLayer.GUI_ButtonsUnsorted );
        }
      }

      // Grows by the docked panel's width plus one pixel beyond its blocking zone: 294 when
      // dispatching, 178 otherwise.
      LeftSideWidth += isDispatching ? 294 : 178;
    }


    int leftOffset = 0;
    // The bottom controls sit 260 pixels above the screen's bottom edge, and the pause and
    // dispatching popups are placed relative to the same offset.
    int bottomOffset = 260;

    ///other UI buttons
    ///----------------------------------
    int x = -8 + leftOffset;
    int y = Instance.ActualHeight - bottomOffset;
    Helper_AddNonSystemButton( R, x, y, 42, 20, 44, 30, this.imgMenuMetamap,
                                     ColorMath.White,
                                     new RawGUIMouseEventHandler( delegate(
                                                                       ZenmevelMouseInput
                                                                         input ) {
      // Hovering sets the menu tooltip text; only a first left mouse-down opens the escape menu.
      Instance.ButtonImageToDrawTwice = this.imgMenuMetamap;
      Instance.SolarMapTooltipTextForStandardAnchoring = GetButtonTooltip_Menu();
      if ( !input
           .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
        return
          true; //we didn't handle it - let it fall through to the next zone
      EscapeMenu.Instance.Show();
      return true; //this is not cosmetic; it means we handled it
    } ), DrawLayer.GUI_ButtonsUnsorted );

    // Each further control steps 64 pixels right of the menu button: pause at +64, fast-forward at
    // +128, the faster one at +192 and cancel dispatch at +256.
    int x2 = x + 64;
    int y2 = Instance.ActualHeight - bottomOffset;
    // The pause image reflects the paused state as of this call.
    GameImage pauseButtonImage = World.Instance.IsSimulationPaused
                             ? this.imgPause_Actve
                             : this.imgPause;
    Helper_AddNonSystemButton( R, x2, y2, 42, 20, 44, 30, pauseButtonImage,
                                     ColorMath.White,
                                     new RawGUIMouseEventHandler( delegate(
                                                                       ZenmevelMouseInput
                                                                         input ) {
      this.ButtonImageToDrawTwice = this.imgMenuMetamap;
      this.SolarMapTooltipTextForStandardAnchoring = GetButtonTooltip_Pause( true );
      if ( !input
           .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
        return
          true; //we didn't handle it - let it fall through to the next zone
      // On unpause, the speed saved before pausing is restored, except when the player speed is 5
      // or 80. Those are the values the two fast-forward buttons below show as active, and they
      // are kept as they are.
      if ( World.Instance.IsSimulationPaused ) {
        if ( World.Instance.SimulationSpeedSetByPlayer == 5 )
        {/*do nothing*/
        }
        else if ( World.Instance.SimulationSpeedSetByPlayer == 80 )
        {/*do nothing*/
        }
        else
          World.Instance.SimulationSpeedSetByPlayer =
            Configuration.SimulationSpeedSavedFromBeforePause;
        World.Instance.IsSimulationPaused = false;
        // Only the captured local changes here; the drawn image is picked again from
        // IsSimulationPaused on the next call.
        pauseButtonImage = this.imgPause;
      }
      else {
        World.Instance.IsSimulationPaused = true;
        pauseButtonImage = this.imgPause_Actve;
      }
      return false;
    } ), DrawLayer.GUI_ButtonsUnsorted );
    // The pause popup sits 80 pixels above the bottom controls. The dispatching popup moves up a
    // further 70 pixels while this one shows, so the two do not overlap.
    if ( World.Instance.IsSimulationPaused )
      R.DrawImage( imgPausePopup, -10 + leftOffset,
                         Instance.ActualHeight - bottomOffset - 80,
                         DrawFrom.UpperLeftScreen,
                         DrawLayer.GUI_ButtonsUnsorted );

    // Fast-forward controls appear only in dispatch or observer mode. Each is highlighted when the
    // player speed equals its value, 5 or 80.
    if ( World.Instance.PlayerIsInDispatch ||
         World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) ) {
      int button4X = x + 128;
      GameImage ffButtonImage =
        World.Instance.SimulationSpeedSetByPlayer == 5
          ? this.imgFF_Active
          : this.imgFF;
      // Each handler object receives the image chosen for this frame before it is registered.
      FastForwardButtonHandler ffButton = new FastForwardButtonHandler();
      ffButton.ffButtonImage = ffButtonImage;
      Helper_AddNonSystemButton( R, button4X, y2, 42, 20, 44, 30, ffButtonImage,
                                       ColorMath.White,
                                       new RawGUIMouseEventHandler( ffButton
                                                                        .OnFastForwardButton ), DrawLayer.GUI_ButtonsUnsorted );
      int button5X = x + 128 + 64;
      GameImage ff2ButtonImage =
        World.Instance.SimulationSpeedSetByPlayer == 80
          ? this.imgFF2_Active
          : this.imgFF2;
      UltraFastForwardButtonHandler ff2Button = new UltraFastForwardButtonHandler();
      ff2Button.ff2ButtonImage = ff2ButtonImage;
      Helper_AddNonSystemButton( R, button5X, y2, 42, 20, 44, 30, ff2ButtonImage,
                                       ColorMath.White,
                                       new RawGUIMouseEventHandler( ff2Button
                                                                        .OnUltraFastForwardButton ), DrawLayer.GUI_ButtonsUnsorted );
      // Cancel dispatch, the dispatching popup and the contract text appear only while dispatched.
      if ( World.Instance.PlayerIsInDispatch ) {
        int buttonCancelX = x + 128 + (2 * 64);
        Helper_AddNonSystemButton
          ( R, buttonCancelX, y2 + 4, 42, 20, 44, 30, this.imgCancelDispatch,
            ColorMath.White, new RawGUIMouseEventHandler( delegate(
                                                               ZenmevelMouseInput
                                                                 input ) {
          Instance.ButtonImageToDrawTwice = this.imgCancelDispatch;
          // Hovering shows the cancel-contract confirmation body as the tooltip; a click hands off
          // to HelperShowCancelDispatchOption.
          Instance.SolarMapTooltipTextForStandardAnchoring = Language.Current.GetValue("Confirm_CancelContract_Body");
          if ( !input
               .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
            return
              true; //we didn't handle it - let it fall through to the next zone
          Instance.HelperShowCancelDispatchOption();
          return true;
        } ), DrawLayer.GUI_ButtonsUnsorted );
        R.DrawImage( this.imgDispatchingPopup, -10 + leftOffset,
                           Instance.ActualHeight - bottomOffset - 110 -
                             ( World.Instance.IsSimulationPaused ? 70 : 0 ),
                           DrawFrom.UpperLeftScreen,
                           DrawLayer.GUI_ButtonsUnsorted );
        // The primary description is centred at half the screen width, 10 pixels below
        // MaxLastSolarMapY, and the remaining-months line goes 20 pixels below it.
        R.DrawSpriteTextAutosized
          ( World.Instance.PlayerMustFight_Contract.GetPrimaryDescription(),
            Instance.ActualWidth / 2, this.MaxLastSolarMapY + 10, 1000, 0, 0,
            AnchorLocation.Center, ColorMath.White,
            BitmapFontType.UnispaceGlow,
            20, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, false,
            null, SpriteText.Alignment_Type.Center,
            DrawLayer.GUI_ButtonsUnsorted );
        // Remaining time is the duration minus the elapsed months, shown with at most two
        // decimals: 6 minus 2.5 gives 3.5. A negative duration skips the line.
        float monthsDuration =
          World.Instance.PlayerMustFight_Contract
              .GetDispatchDurationInMonths();
        if ( monthsDuration >= 0 )
          R.DrawSpriteTextAutosized
            ( string.Format
                ( Language.Current.GetValue( "DispatchMonthsLeft" ),
                        (monthsDuration -
                         World.Instance.PlayerMustFight_Contract
                             .DispatchMonthsElapsed)
                          .ToString( "0.##" ) ), Instance.ActualWidth / 2,
              this.MaxLastSolarMapY + 30, 1000, 0, 0, AnchorLocation.Center,
              ColorMath.White, BitmapFontType.UnispaceGlow,
              16, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, false,
              null, SpriteText.Alignment_Type.Center,
              DrawLayer.GUI_ButtonsUnsorted );
      }
    }

    // The notification history button is placed 200 pixels in from the right edge. It opens the
    // history window with RaceType.None and an empty string, marked as coming from the solar map.
    if ( GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled() ) {
      int notificationsButtonY = Instance.ActualHeight - MAX_INPROGRESS_WWW;
      Helper_AddNonSystemButton( R, Instance.ActualWidth - 200,
                                       notificationsButtonY, 56, 0, 90, 90,
                                       this.imgOlderNotificationsButton,
                                       ColorMath.White,
                                       new RawGUIMouseEventHandler( delegate(
                                                                         ZenmevelMouseInput
                                                                           input ) {
        Instance.ButtonImageToDrawTwice = this.imgOlderNotificationsButton;
        if ( !input
             .RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
          return
            true; //we didn't handle it - let it fall through to the next zone
        NotificationHistoryWindow.Instance.Show( RaceType.None, "",
                                                  NotificationHistoryWindow
                                                    .CameFromType.SolarMap );
        return true;
      } ), DrawLayer.GUI_ButtonsUnsorted );
    }
  }

  /// <summary>
  /// Settles at once what the solar map shows beside the map after an overlay toggle: the planet
  /// sidebar decides again whether it is drawn, instead of waiting for the next GUI pass.
  /// </summary>
  private void SoftRender_MetaMap() {
    AdvancedNodeDetailsSidebar.Instance.PerformPreGUILogic();
  }

  /// <summary>
  /// Picks again the node the idle solar map shows a tooltip for, under the current hover
  /// setting: an armada stops being that node once armadas may not be hovered over.
  /// </summary>
  private void DetermineNodeToDisplayWhenSolarMapIdle() {
    // Only clears a hovered fleet node. It never picks another node in its place, and hovered
    // nodes that are not fleets are left as they are.
    if ( this.MetaMapNodeBeingHoveredOver_Tooltip != null &&
         this.MetaMapNodeBeingHoveredOver_Tooltip.TypeData.IsFleetNode &&
         !World.Instance.AllowHoveringOverArmadas )
      this.MetaMapNodeBeingHoveredOver_Tooltip = null;
  }

  private static string GetFlagshipString() {
    // Returns an empty string when there is no home fleet or the fleet has no design.
    if ( World.Instance.HomeFleet == null ||
         World.Instance.HomeFleet.Design == null )
      return "";
    int maxHull = World.Instance.HomeFleet.Design.GetMaxHullStrength( null, PilotType.None );
    int currentHull = maxHull - World.Instance.HomeFleet.LostHullHealth;
    // The hull percent is current hull times 100 over maximum hull, rounded to a whole number: a
    // 400 maximum with 100 lost gives 300 * 100 / 400 = 75, shown as 75.
    float percent = currentHull * 100f / maxHull;
    string line = string.Format( Language.Current.GetValue( "SolarFlagshipLine" ),
                                 percent.ToString( "0" ) );
    return line;
  }

}
