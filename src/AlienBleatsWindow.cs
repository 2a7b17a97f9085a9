/*
 * Shows a scrollable feed of bleats from the world history: either every bleat, or only the racial
 * bleats written by one chosen alien. Show records the alien and the AliensWindow tab it came
 * from, rebuilds the list through PopulateData and makes the single shared instance visible. Close
 * hides it again and, when an alien was set, reopens AliensWindow at the remembered tab.
 * DoNonGUIRenderStuff draws the header and close button every frame and closes the window on
 * clicks outside a 1024 by 720 area centred on the screen.
 */
using System;
using System.IO.Compression;
using UnityEngine;

public class AlienBleatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance; the constructor is private, so callers reach the window through this
    /// field.
    /// </summary>
    public static AlienBleatsWindow Instance = new AlienBleatsWindow();
    /// <summary>
    /// Null selects the unfiltered view of every bleat; otherwise only racial bleats authored by
    /// this alien are listed, and Close goes back to the aliens list.
    /// </summary>
    Alien RelatedAlien = null;
    /// <summary>
    /// Tab of AliensWindow to reopen on Close.
    /// </summary>
    AliensWindow.AliensWindowTab FromTab = AliensWindow.AliensWindowTab.All;
    /// <summary>
    /// Created in SubclassInit, so it stays null until the window initialises; HandleMouseWheel
    /// checks HasInitialized before touching it.
    /// </summary>
    ZenmevelFlowButtons log = null;

    AlienBleatsWindow()
    {
        AllowsDragging = false;
        DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.ZektonWhiteBold;

        ShouldDrawUnderlyingBox = false;
    }

    /// <summary>
    /// Returns to the unfiltered view and the All tab.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.RelatedAlien = null;
        this.FromTab = AliensWindow.AliensWindowTab.All;
    }

    #region Building the Window

    protected override void SubclassInit()
    {
        log = AddFlowButtons(720, 600, 720, 64, null, null, null);
        log.ImageScale = 0.5f;
        log.CenterTextHorizontally = false;
        log.TextOffset.X = 70;

        SetFromControls();

        CenterWindow();
    }

    public void Close()
    {
        // Both fields are read before the window state is reset below; AliensWindow is reopened
        // only when this window was open with an alien selected.
        if (this.ShouldBeDrawnNextGUIFrame && RelatedAlien != null)
            AliensWindow.Instance.Show(this.FromTab);
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // Picks a random light starfield background once; the index stays fixed while it is zero
        // or more, and nothing is picked while LightStarfieldMenus is null.
        if (this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);

        CenterWindow();

        return base.SubclassPreRender();
    }

    #endregion

    #region Opening and Closing
    public void Show(Alien RelatedAlien, AliensWindow.AliensWindowTab FromTab)
    {
        // Init creates the log control that PopulateData fills.
        if(!this.HasInitialized)
            this.Init();
        this.RelatedAlien = RelatedAlien;
        this.FromTab = FromTab;
        PopulateData();
        ShouldBeDrawnNextGUIFrame = true;

        //pop-open sound
        Game.Instance.PlayRandomSound(SoundType.Interface, Configuration.InterfaceSounds_ChatterOpen);
    }

    private void PopulateData()
    {
        this.log.ClearItems();

        BitmapFontType defaultFont = BitmapFontType.ZektonWhiteBoldForParagraphs;
        float defaultSize = 12;
        Color defaultColor = ColorMath.White;

        // Walks the history from the last index down to zero, so the most recently stored bleat is
        // added first.
        for (int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i--)
        {
            IBleat bleat = World.Instance.AllBleatsEver[i];
            GameImage bleatImage = null;
            if (bleat is RacialBleat)
            {
                RacialBleat racBleat = (RacialBleat)bleat;

                // With an alien selected, racial bleats by any other author are skipped, and the
                // else branch skips non-racial bleats. Example: with alien A selected, the bleats
                // [racial by A, plain, racial by B] leave only the first.
                if (RelatedAlien != null && RelatedAlien != racBleat.Author)
                    continue;

                // A racial bleat with no author is still listed, just without a portrait.
                if (racBleat.Author != null)
                    bleatImage = RaceTypeExtensionMethods.GetData(racBleat.Author.Race).Portrait;
            }
            else if (RelatedAlien != null)
                continue;
            TextLine line = new TextLine(bleat.GetWrappedText(), defaultFont, defaultSize, defaultColor);
            line.Image = bleatImage;
            log.AddItem(line);
        }
    }
    #endregion


    /// <summary>
    /// Rebuilds the whole list from the world history rather than updating it in place.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        this.PopulateData();
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch (Bind)
        {
            case KeyBind.Cancel:
                Close();
                return true;
        }

        return false;
    }

    public void HandleMouseWheel(float Delta)
    {
        if (!this.HasInitialized)
            return;
        log.HandleMouseWheel( Delta );
    }

    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        string header = "";
        if (RelatedAlien == null)
            header = string.Format(Language.Current.GetValue("AlienBleatsWindow_Header_NullAlien"));
        else
            header = string.Format(Language.Current.GetValue("AlienBleatsWindow_Header"), this.RelatedAlien.Name);

        // Positions are given in a 1024 by 720 layout converted to the actual display, so x 512 is
        // the horizontal centre.
        ZenmevelPoint textEnd = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(header, textEnd.X, textEnd.Y, 1000, 0, 0,
                                AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored,
                                18, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        ZenmevelPoint closeBottomRight = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        Game.Instance.EnableStandardCloseButton(R, closeBottomRight.X, closeBottomRight.Y,
                                delegate(ZenmevelMouseInput input)
                                {
                    Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                    // Any other input over the close button is consumed without closing.
                    if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                    {
                        Close();
                        return true;
                    }else
                        return true;
                                },
                                delegate(ZenmevelMouseInput input)
                                {
                                    // Left clicks outside a 1024 by 720 box centred on the screen
                                    // close the window. Example: on a 1920-wide screen a click at
                                    // x 300 gives |960 - 300| = 660, which exceeds 512, so the
                                    // window closes.
                                    if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                                    {
                                        int boundaryToCheckAgainstX = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                                        if (boundaryToCheckAgainstX > 512)
                                        {
                                            Close();
                                            return true;
                                        }
                                        int boundaryToCheckAgainstY = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                                        if (boundaryToCheckAgainstY > 360)
                                        {
                                            Close();
                                            return true;
                                        }
                                    }
                                    // Clicks inside that box, and all other input, are swallowed
                                    // so nothing under the window reacts.
                                    return true;//consume the click
                                });
    }
}
