using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

/// <summary>
/// What the world-job tests share: clicking on texts the last frame drew, as a player clicks on a
/// caption, getting through the start of a quick game to the solar map, and the save folder.
/// </summary>
public static class WorldJobPlay
{
    public static string SaveFolder { get { return Configuration.CurrentDirectory + "Save/"; } }

    public static bool TryFind(string text, out int x, out int y)
    {
        float foundX, foundY;
        bool found = MenuUi.TryFind(text, out foundX, out foundY);
        x = (int)foundX;
        y = (int)foundY;
        return found;
    }

    /// <summary>
    /// Clicks on a caption. A dropdown ignores a click that comes less than 200 ms after it
    /// opened or closed, so there the player's pause between two clicks is kept.
    /// </summary>
    public static void Click(string text, bool pauseFirst = false)
    {
        GameSession.Run("frames 3");
        int x, y;
        Assert.True(TryFind(text, out x, out y), "'" + text + "' is not on the screen:\n" + string.Join("\n", GameSession.Screen()));
        if (pauseFirst)
            Thread.Sleep(250);
        GameSession.Run("click " + (x + 4) + " " + (y + 8), "frames 3");
    }

    public static void WaitUntilRunning()
    {
        for (int i = 0; i < 600 && Game.Instance.RunStatus != RunStatus.Running; i++)
            GameSession.Run("frames 1");
        GameSession.Run("frames 10");
        Assert.Equal(RunStatus.Running, Game.Instance.RunStatus);
        // Keys are not taken while the loading window is up or the move from the menu still
        // plays.
        for (int i = 0; i < 600 && (Game.Instance.ShouldDisableInput || Game.Instance.QueuedCrossChunkEffects.Count > 0); i++)
            GameSession.Run("frames 1");
        Assert.False(Game.Instance.ShouldDisableInput);
        Assert.Empty(Game.Instance.QueuedCrossChunkEffects);
        // The months stand still for half a second after any popup, also one of the menu's.
        Thread.Sleep(600);
    }

    /// <summary>
    /// Closes the popups that are up (explanations, tips) with their OK button, then waits out the
    /// half second in which the game still ignores clicks on the map after a popup.
    /// </summary>
    public static void ClosePopups()
    {
        for (int i = 0; i < 10 && Popup.Instance.ShouldBeDrawnNextGUIFrame; i++)
        {
            Popup.Instance.HandleOKClick(false);
            GameSession.Run("frames 3");
        }
        Thread.Sleep(600);
        GameSession.Run("frames 2");
    }

    /// <summary>
    /// Escape, once the explanations that come up at the start of a battle are read.
    /// </summary>
    public static void OpenEscapeMenu()
    {
        for (int i = 0; i < 5 && !EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame; i++)
        {
            ClosePopups();
            GameSession.Run("key Escape", "frames 3");
        }
        Assert.True(EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame);
    }

    public static void SkipIntroStory()
    {
        for (int i = 0; i < 40 && World.Instance.QueuedNarrativePages.Count > 0; i++)
        {
            NarrativeWindow.Instance.DoOKButtonClickBehavior();
            GameSession.Run("frames 2");
        }
    }

    /// <summary>
    /// Ends the first battle as the player can (there is no withdrawing from it): the auto-resolve
    /// button at the bottom left, Resolve, then Escape for the won battle and its results.
    /// </summary>
    public static void LeaveFirstCombat()
    {
        SkipIntroStory();
        ClosePopups();
        GameSession.Run("click 38 697", "frames 3");
        Click("Resolve");
        Assert.Equal(ContractConclusionType.Won, World.Instance.CurrentCombat.GetCombatConclusion());
        for (int i = 0; i < 10 && World.Instance.CurrentCombat != null; i++)
        {
            ClosePopups();
            GameSession.Run("key Escape", "frames 5");
        }
        Assert.Null(World.Instance.CurrentCombat);
        // The results of the battle; Escape is not taken in the first 200 ms of a window.
        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 5");
        Assert.False(PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame);
    }

    /// <summary>
    /// A quick-started game on the solar map, unpaused, with the first explanations read.
    /// </summary>
    public static void SolarMapGame()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        LeaveFirstCombat();
        // The months the battle took pass quickly first, and the solar map explains itself the
        // first time its months pass.
        for (int i = 0; i < 200 && (World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0 ||
            !World.Instance.AlreadyExplained.Contains(ExplanationType.FirstTimeToSolarMap)); i++)
        {
            if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
                ClosePopups();
            Thread.Sleep(20);
            GameSession.Run("frames 5");
        }
        ClosePopups();
        if (World.Instance.IsSimulationPaused)
            GameSession.Run("key Space", "frames 3");
        Assert.False(World.Instance.IsSimulationPaused);
        Assert.Equal(0f, World.Instance.RemainingMonthsToSuperFastForwardAfterContract);
    }

    public static string Serialize()
    {
        ZenmevelSerializationBuffer buffer = new ZenmevelSerializationBuffer();
        World.Instance.SerializeWorldMetadataTo(buffer, false);
        return buffer.ToString();
    }

    public static void DeleteSaves(params string[] names)
    {
        foreach (string name in names)
            foreach (string extension in new string[] { ".save", ".bak" })
                if (File.Exists(SaveFolder + name + extension))
                    File.Delete(SaveFolder + name + extension);
    }

    public static string SettingsFile()
    {
        return File.ReadAllText(Configuration.GetLocalApplicationDataFolder() + "settings.dat");
    }
}

public class WorldJobQuickStart
{
    [Fact]
    public void QuickStartGeneratesTheDefaultMapAndTellsTheIntroStory()
    {
        GameSession.ToMainMenu();
        GameSession.Run(MainMenuButtons.QuickStart, "frames 3");
        WorldJobPlay.Click("OK");
        WorldJobPlay.WaitUntilRunning();

        // The eight homeworlds are named planets of Images/MetaMap/Default.xml, one per race.
        XmlDocument map = new XmlDocument();
        map.Load(Configuration.CurrentDirectory + "Images/MetaMap/Default.xml");
        List<string> names = new List<string>();
        foreach (XmlElement node in map.DocumentElement.GetElementsByTagName("node"))
            names.Add(node.GetAttribute("name"));
        List<RaceType> owners = new List<RaceType>();
        foreach (MetaMapNode node in World.Instance.AllMetaMapNodes)
            if (node.TypeData.Type == MetaMapNodeType.RacialHomeworld)
            {
                Assert.Contains(node.Name, names);
                Assert.DoesNotContain(node.Owner.Type, owners);
                owners.Add(node.Owner.Type);
            }
        Assert.Equal(8, owners.Count);
        Assert.Equal(RaceType.Acutian, World.Instance.PlayerRace);
        Assert.NotNull(World.Instance.GetHomeFleetDockedNode(false, false));
        Assert.Equal(MetaMapType.Default, Game.Instance.GameSettings.LastMapType);

        // The intro story: seven pages, each shown with its text; the button hurries the
        // typing, then turns the page.
        Assert.Equal(7, World.Instance.QueuedNarrativePages.Count);
        GameSession.Run("frames 60");
        for (int page = 0; page < 7; page++)
        {
            string text = World.Instance.QueuedNarrativePages[0].Text;
            Assert.DoesNotContain("MISSING", text);
            WorldJobPlay.Click("Hurry up");
            string firstLine = text.Split(' ')[0];
            Assert.True(GameSession.Screen().Exists(line => line.Contains(": " + firstLine)), text + "\n" + string.Join("\n", GameSession.Screen()));
            WorldJobPlay.Click(page < 6 ? "Next" : "OK");
        }
        Assert.Empty(World.Instance.QueuedNarrativePages);
        // The story ends in the first battle.
        Assert.NotNull(World.Instance.CurrentCombat);
        GameSession.ToMainMenu();
    }
}

/// <summary>
/// Clicks on the main menu's image buttons, in the middle of the zones Game.MainMenuHud.cs RenderMainMenuHUD
/// lays out on its bottom panels.
/// </summary>
public static class MainMenuButtons
{
    public const string QuickStart = "click 274 593";
    public const string AdvancedStart = "click 274 627";
    public const string LoadGame = "click 274 661";
    public const string QuickLoad = "click 539 593";
}

public class WorldJobAdvancedStart
{
    private static void OpenAdvancedStart()
    {
        GameSession.Run(MainMenuButtons.AdvancedStart, "frames 3");
        // The hot tips come up over the window each time it opens.
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.HandleOKClick(false);
        GameSession.Run("frames 3");
        Assert.True(GameSession.ScreenShows("Advanced start"), string.Join("\n", GameSession.Screen()));
    }

    [Fact]
    public void AdvancedStartUsesTheChosenRaceYearsConductAndIronmanName()
    {
        GameSession.ToMainMenu();
        GameSettings settings = Game.Instance.GameSettings;
        RaceType oldRace = settings.LastPlayerRace;
        string oldLastSave = settings.LastSavegame;
        WorldJobPlay.DeleteSaves("Ironman_1", "Ironman_2");
        File.WriteAllText(WorldJobPlay.SaveFolder + "Ironman_1.save", "0");
        try
        {
            OpenAdvancedStart();
            WorldJobPlay.Click(oldRace == RaceType.None ? "Random race" : oldRace.GetData().Name, true);
            WorldJobPlay.Click("Andor", true);
            WorldJobPlay.Click(settings.LastStartingYearsIntoGame.ToString(), true);
            WorldJobPlay.Click("20", true);
            WorldJobPlay.Click("Skip Intro Story");
            WorldJobPlay.Click("Ironman");
            WorldJobPlay.Click("OK");
            // Ironman asks first.
            Assert.True(GameSession.ScreenShows("Start an ironman game?"), string.Join("\n", GameSession.Screen()));
            ConfirmPopup.Instance.HandleConfirmClick(false);
            WorldJobPlay.WaitUntilRunning();

            Assert.Equal(RaceType.Andor, World.Instance.PlayerRace);
            Assert.True(World.Instance.SolarMonths >= 20 * 20);
            Assert.Contains(ConductType.SkipIntroStory, World.Instance.EnabledConducts);
            Assert.Empty(World.Instance.QueuedNarrativePages);
            Assert.True(World.Instance.IsIronman);
            // Ironman_1 is taken, so the game's single save is the next free name.
            Assert.Equal("Ironman_2", World.Instance.AutosaveIronmanName);
            // The choices are kept for the next time.
            Assert.Equal(RaceType.Andor, settings.LastPlayerRace);
            Assert.Equal(20, settings.LastStartingYearsIntoGame);
            Assert.True(settings.LastIronman);
            Assert.Contains("LastPlayerRace:" + (int)RaceType.Andor, WorldJobPlay.SettingsFile());

            // The escape menu's Save and quit writes that save and leaves for the main menu.
            WorldJobPlay.OpenEscapeMenu();
            WorldJobPlay.Click("Save and quit");
            for (int i = 0; i < 100 && Game.Instance.RunStatus != RunStatus.GameStart; i++)
                GameSession.Run("frames 2");
            Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
            Assert.True(File.Exists(WorldJobPlay.SaveFolder + "Ironman_2.save"));
            Assert.Equal("Ironman_2", settings.LastSavegame);
        }
        finally
        {
            GameSession.ToMainMenu();
            // Back to the window's earlier choices.
            OpenAdvancedStart();
            WorldJobPlay.Click("Andor", true);
            WorldJobPlay.Click(oldRace == RaceType.None ? "Random race" : oldRace.GetData().Name, true);
            WorldJobPlay.Click("20", true);
            WorldJobPlay.Click("0", true);
            WorldJobPlay.Click("Skip Intro Story");
            WorldJobPlay.Click("Ironman");
            WorldJobPlay.Click("Cancel");
            settings.LastPlayerRace = oldRace;
            settings.LastStartingYearsIntoGame = 0;
            settings.LastIronman = false;
            settings.LastConducts.Clear();
            settings.LastSavegame = oldLastSave;
            settings.SaveToDisk();
            WorldJobPlay.DeleteSaves("Ironman_1", "Ironman_2");
        }
    }
}

public class WorldJobSave
{
    [Fact]
    public void SaveFromTheEscapeMenuWritesACompressedSaveABackupAndTheLastSaveName()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        WorldJobPlay.SkipIntroStory();
        WorldJobPlay.ClosePopups();
        WorldJobPlay.DeleteSaves("WJSaved");
        try
        {
            WorldJobPlay.OpenEscapeMenu();
            WorldJobPlay.Click("Save game");
            int x, y;
            Assert.True(WorldJobPlay.TryFind("Cancel", out x, out y));
            // The name box sits right above the buttons.
            GameSession.Run("click " + (x + 100) + " " + (y - 23), "frames 2", "type WJSaved", "frames 2");
            WorldJobPlay.Click("Save");

            string path = WorldJobPlay.SaveFolder + "WJSaved.save";
            Assert.True(File.Exists(path));
            string content = File.ReadAllText(path);
            // "1" then Base64 of the GZip of the world's text.
            Assert.Equal('1', content[0]);
            string text = Compressor.DecompressStringGZip(content, true);
            Assert.StartsWith("s", text);
            Assert.Contains(World.Instance.UniqueGameIdentifier, text);
            Assert.Equal("WJSaved", Game.Instance.GameSettings.LastSavegame);
            Assert.Contains("LastSavegame:WJSaved", WorldJobPlay.SettingsFile());
            Assert.False(SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame);

            // Saving again under the same name asks first, then keeps the old file as .bak.
            SaveGameWindow.Instance.DoSave("WJSaved", false, false);
            GameSession.Run("frames 3");
            Assert.True(GameSession.ScreenShows("Overwrite save?"), string.Join("\n", GameSession.Screen()));
            Assert.False(File.Exists(WorldJobPlay.SaveFolder + "WJSaved.bak"));
            ConfirmPopup.Instance.HandleConfirmClick(false);
            Assert.True(File.Exists(WorldJobPlay.SaveFolder + "WJSaved.bak"));
            Assert.True(File.Exists(path));
        }
        finally
        {
            WorldJobPlay.DeleteSaves("WJSaved");
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void SaveNamesAreCheckedAndAutomaticSavesSkipTheLengthLimit()
    {
        GameSession.ToMainMenu();
        // No game, no save.
        SaveGameWindow.Instance.DoSave("WJNoGame", false, false);
        Assert.False(File.Exists(WorldJobPlay.SaveFolder + "WJNoGame.save"));

        GameSession.NewGame();
        WorldJobPlay.SkipIntroStory();
        WorldJobPlay.ClosePopups();
        string tooLong = "WJNameOfTwentyOneChr";
        tooLong += "s";
        string autoName = "WJAutomaticSaveWithALongName";
        try
        {
            SaveGameWindow.Instance.DoSave(tooLong, false, false);
            GameSession.Run("frames 3");
            Assert.False(File.Exists(WorldJobPlay.SaveFolder + tooLong + ".save"));
            Assert.True(GameSession.ScreenShows("at most 20 characters; this one has 21"), string.Join("\n", GameSession.Screen()));
            WorldJobPlay.ClosePopups();

            foreach (string bad in new string[] { "", "WJ/Sub", "WJ:Colon", "WJ?" })
                SaveGameWindow.Instance.DoSave(bad, false, false);
            Assert.Empty(Directory.GetFiles(WorldJobPlay.SaveFolder, "WJ*.save"));
            Assert.False(Directory.Exists(WorldJobPlay.SaveFolder + "WJ"));

            // An automatic save is not held to 20 characters and leaves the last save name alone.
            string lastSave = Game.Instance.GameSettings.LastSavegame;
            SaveGameWindow.Instance.DoSave(autoName, true, false);
            Assert.True(File.Exists(WorldJobPlay.SaveFolder + autoName + ".save"));
            Assert.Equal(lastSave, Game.Instance.GameSettings.LastSavegame);
        }
        finally
        {
            WorldJobPlay.DeleteSaves(autoName, tooLong);
            GameSession.ToMainMenu();
        }
    }
}

public class WorldJobAutosave
{
    [Fact]
    public void AttackingAnArmadaOnTheMapAutosavesBeforeTheBattle()
    {
        WorldJobPlay.SolarMapGame();
        WorldJobPlay.DeleteSaves(World.AutosavePreCombatName);
        string lastSave = Game.Instance.GameSettings.LastSavegame;
        try
        {
            // The Detailed Intel tab's toggle lets a click on an armada attack it.
            World.Instance.AllowClickToAttackArmadas = true;
            for (int i = 0; i < 40 && Game.Instance.Zoom > 0.4f; i++)
                GameSession.Run("key PageDown", "frames 3");
            MetaMapNode armada = null;
            for (int i = 0; i < 200 && armada == null; i++)
            {
                foreach (MetaMapNode node in World.Instance.AllMetaMapNodes)
                    if (node.TypeData.IsFleetNode && node.DefenseArmadas.Count > 0 && node.CalculateShouldDraw())
                        armada = node;
                if (armada == null)
                    GameSession.Run("frames 10");
            }
            Assert.NotNull(armada);
            WorldJobPlay.ClosePopups();
            // The map is dragged over to the armada.
            ZenmevelPoint center = armada.Bounds.CalculateCenterPoint();
            Game.Instance.CenterViewportOn(center.X, center.Y + 200);
            GameSession.Run("frames 1");
            ZenmevelPoint point = Game.Instance.PointToCursor(armada.Bounds.CalculateCenterPoint());
            Assert.True(point.X > 40 && point.X < 1240 && point.Y > 40 && point.Y < 500, point.X + "," + point.Y);
            GameSession.Run("mouse " + point.X + " " + point.Y, "frames 1", "click " + point.X + " " + point.Y, "frames 2");
            Assert.True(ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame, string.Join("\n", GameSession.Screen()));
            ConfirmPopup.Instance.HandleConfirmClick(false);
            for (int i = 0; i < 100 && World.Instance.CurrentCombat == null; i++)
                GameSession.Run("frames 2");
            Assert.NotNull(World.Instance.CurrentCombat);
            Assert.True(File.Exists(WorldJobPlay.SaveFolder + World.AutosavePreCombatName + ".save"));
            Assert.Equal(lastSave, Game.Instance.GameSettings.LastSavegame);
        }
        finally
        {
            WorldJobPlay.DeleteSaves(World.AutosavePreCombatName);
            GameSession.ToMainMenu();
        }
    }
}

public class WorldJobLoad
{
    [Fact]
    public void LoadGameListsTheSavesAndLoadsTheWorldAsItWasSaved()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        WorldJobPlay.SkipIntroStory();
        WorldJobPlay.ClosePopups();
        try
        {
            SaveGameWindow.Instance.DoSave("WJLoadMe", false, false);
            string saved = WorldJobPlay.Serialize();
            MetaMapNode docked = World.Instance.GetHomeFleetDockedNode(false, false);
            string dockedName = docked.Name;
            RaceType race = World.Instance.PlayerRace;

            GameSession.ToMainMenu();
            Assert.Equal(0, World.Instance.AllMetaMapNodes.Count);
            GameSession.Run(MainMenuButtons.LoadGame, "frames 3");
            Assert.True(GameSession.ScreenShows("Load game"), string.Join("\n", GameSession.Screen()));
            Assert.True(GameSession.ScreenShows("WJLoadMe"), string.Join("\n", GameSession.Screen()));
            GameSession.Run("frames 3");
            string item = GameSession.Screen().Find(line => line.Contains("WJLoadMe"));
            string[] position = item.Substring(0, item.IndexOf(": ")).Split(',');
            GameSession.Run("click " + (int.Parse(position[0]) + 60) + " " + (int.Parse(position[1]) + 4), "frames 2");
            WorldJobPlay.Click("Load");
            for (int i = 0; i < 600 && Game.Instance.RunStatus != RunStatus.Running; i++)
                GameSession.Run("frames 1");
            // Read back, the world writes itself out exactly as it was saved (compared before the
            // time played moves on).
            Assert.Equal(saved, WorldJobPlay.Serialize());

            Assert.Equal("WJLoadMe", Game.Instance.GameSettings.LastSavegame);
            Assert.Equal(race, World.Instance.PlayerRace);
            Assert.Equal(dockedName, World.Instance.GetHomeFleetDockedNode(false, false).Name);
            Assert.NotNull(World.Instance.CurrentCombat);
        }
        finally
        {
            WorldJobPlay.DeleteSaves("WJLoadMe");
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void QuickLoadDeleteAndAMissingSave()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        WorldJobPlay.SkipIntroStory();
        WorldJobPlay.ClosePopups();
        string oldLast = Game.Instance.GameSettings.LastSavegame;
        try
        {
            SaveGameWindow.Instance.DoSave("WJQuick", false, false);
            SaveGameWindow.Instance.DoSave("WJDeleteMe", false, false);
            SaveGameWindow.Instance.DoSave("WJQuick", true, false);
            Assert.Equal("WJDeleteMe", Game.Instance.GameSettings.LastSavegame);
            Game.Instance.GameSettings.LastSavegame = "WJQuick";
            string identifier = World.Instance.UniqueGameIdentifier;
            GameSession.ToMainMenu();

            // The Quick Load button of the main menu's profile panel loads the last save.
            GameSession.Run("frames 3", MainMenuButtons.QuickLoad);
            WorldJobPlay.WaitUntilRunning();
            Assert.Equal(identifier, World.Instance.UniqueGameIdentifier);
            GameSession.ToMainMenu();

            // Delete from the load list, after a confirmation.
            GameSession.Run(MainMenuButtons.LoadGame, "frames 3");
            string item = GameSession.Screen().Find(line => line.Contains("WJDeleteMe"));
            Assert.NotNull(item);
            string[] position = item.Substring(0, item.IndexOf(": ")).Split(',');
            GameSession.Run("click " + (int.Parse(position[0]) + 60) + " " + (int.Parse(position[1]) + 4), "frames 2");
            WorldJobPlay.Click("Delete");
            ConfirmPopup.Instance.HandleConfirmClick(false);
            GameSession.Run("frames 3");
            Assert.False(File.Exists(WorldJobPlay.SaveFolder + "WJDeleteMe.save"));
            Assert.False(GameSession.ScreenShows("WJDeleteMe"));
            Assert.True(GameSession.ScreenShows("WJQuick"));
            WorldJobPlay.Click("Cancel");

            // A save that is not there is reported, and the menu stays.
            MainMenu.Instance.LoadGame("WJNotThere");
            GameSession.Run("frames 3");
            Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
            Assert.True(GameSession.ScreenShows("Could not load the game"), string.Join("\n", GameSession.Screen()));
            WorldJobPlay.ClosePopups();
        }
        finally
        {
            WorldJobPlay.DeleteSaves("WJQuick", "WJDeleteMe");
            Game.Instance.GameSettings.LastSavegame = oldLast;
            Game.Instance.GameSettings.SaveToDisk();
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void FloatsReadBackAsTheyWereWritten()
    {
        float[] values = { 0f, 3.25f, -1.25f, -0.25f, -3f, 0.05f, 0.09996f, 2.99996f, 1234.5f, 300000.75f, -98765.5f };
        ZenmevelSerializationBuffer buffer = new ZenmevelSerializationBuffer();
        foreach (float value in values)
            buffer.AddItem(value);
        ZenmevelDeserializationBuffer reader = ZenmevelDeserializationBuffer.Create(buffer.ToString());
        foreach (float value in values)
            Assert.Equal(value, reader.ReadFloat(), 3);
    }
}

public class WorldJobSimulation
{
    [Fact]
    public void PauseStopsTheMonthsAndRunningRecordsHistory()
    {
        WorldJobPlay.SolarMapGame();
        int history = World.Instance.HistoricalPlayerShipsData[FleetGraphWindowDisplayType.ArmadaCount].Count;
        int month = (int)World.Instance.SolarMonths;

        // Fast forward is for dispatches and observers only: the keys leave the speed as it is.
        GameSession.Run("key LeftBracket", "frames 2", "key RightBracket", "frames 2");
        Assert.Equal(1f, World.Instance.SimulationSpeedSetByPlayer);

        for (int i = 0; i < 3000 && (int)World.Instance.SolarMonths == month; i++)
            GameSession.Run("frames 5");
        Assert.Equal(month + 1, (int)World.Instance.SolarMonths);
        Assert.True(World.Instance.HistoricalPlayerShipsData[FleetGraphWindowDisplayType.ArmadaCount].Count > history);
        Assert.True(GameSession.ScreenShows(Configuration.GetStringForSolarMonths(World.Instance.SolarMonths, false)), string.Join("\n", GameSession.Screen()));

        GameSession.Run("key Space", "frames 3");
        Assert.True(World.Instance.IsSimulationPaused);
        double paused = World.Instance.SolarMonths;
        GameSession.Run("frames 120");
        Assert.Equal(paused, World.Instance.SolarMonths);
        GameSession.ToMainMenu();
    }

    /// <summary>
    /// A game with the advanced start's Observer Mode conduct, on the solar map.
    /// </summary>
    internal static void ObserverGame()
    {
        GameSession.ToMainMenu();
        MainMenu.Instance.StartGameButton_HandleClick(MetaMapType.Default, CombatDifficultyType.LowerNormal, StrategicDifficultyType.Normal,
            RaceType.Peltian, new List<ConductType> { ConductType.ObserverMode }, false, false, 0, SolarMapBackgroundType.Random, GameModeType.Standard);
        WorldJobPlay.WaitUntilRunning();
        Assert.Null(World.Instance.CurrentCombat);
    }

    /// <summary>
    /// The months that pass per frame on the solar map, over Frames frames in which they pass;
    /// story pages and messages that stop them on the way are closed as a player would.
    /// </summary>
    private static double MonthsPerFrame(int frames)
    {
        double months = 0;
        int running = 0;
        for (int i = 0; i < frames * 10 && running < frames; i++)
        {
            double before = World.Instance.SolarMonths;
            GameSession.Run("frames 1");
            if (World.Instance.SolarMonths > before)
            {
                months += World.Instance.SolarMonths - before;
                running++;
            }
            else
            {
                PoliticsGame.ReadPages();
                PoliticsGame.CloseTheMessages();
            }
        }
        Assert.True(running == frames, "the months stood still:\n" + PoliticsGame.ShownWindows());
        return months / running;
    }

    [Fact]
    public void ADispatchFastForwardsFromTheHudButtonUntilPaused()
    {
        try
        {
            // A dispatch taken at the docked planet, with credit to pay for it for months.
            PoliticsGame.StartDocked();
            World.Instance.Credit = 50000;
            PoliticsGame.Click(PoliticsGame.FriendlyActsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Assist With Armada Construction");
            PoliticsGame.ClickText("Take action");
            Assert.True(World.Instance.PlayerIsInDispatch, PoliticsGame.ShownWindows());
            double normal = MonthsPerFrame(120);

            // The fast-forward button at the bottom left of the solar map, clicked once and left
            // alone (its tooltip is not looked for: a planet under it shows the planet's instead).
            PoliticsGame.ReadPages();
            PoliticsGame.CloseTheMessages();
            PoliticsGame.Click("click 184 495");
            double fast = MonthsPerFrame(120);
            Assert.True(fast > 3 * normal, normal + " months a frame at normal speed, " + fast + " fast");
            MonthsPerFrame(600);
            double later = MonthsPerFrame(120);
            Assert.True(later > 3 * normal, normal + " months a frame at normal speed, " + later + " later on");

            // Until paused.
            PoliticsGame.ReadPages();
            PoliticsGame.CloseTheMessages();
            PoliticsGame.Key("Space");
            Assert.True(World.Instance.IsSimulationPaused);
            double paused = World.Instance.SolarMonths;
            GameSession.Run("frames 120");
            Assert.Equal(paused, World.Instance.SolarMonths);
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void PlumpingTubersTakesFewOfAPlanetsPeopleAMonth()
    {
        try
        {
            WorldJobPlay.SolarMapGame();
            // The most populous planet that can catch the disease catches it, as in a disease
            // outbreak event.
            DiseaseTypeData tubers = DiseaseType.PlumpingTubers.GetData();
            MetaMapNode node = null;
            World.Instance.DoForPlanets(planet =>
            {
                if (tubers.GetIsEligibleFor(planet, false) && (node == null || planet.GetTotalPopulation(false) > node.GetTotalPopulation(false)))
                    node = planet;
            });
            Assert.NotNull(node);
            tubers.DoDiseaseStartLogic(node);
            // A month of it takes a few of the people at most; the fewest the planet has in two
            // months is looked at, since the disease may pass a month by and the people regrow.
            int before = node.GetTotalPopulation(false);
            int fewest = before;
            int month = (int)World.Instance.SolarMonths;
            for (int i = 0; i < 3000 && (int)World.Instance.SolarMonths < month + 2; i++)
            {
                GameSession.Run("frames 5");
                fewest = Math.Min(fewest, node.GetTotalPopulation(false));
                PoliticsGame.ReadPages();
                PoliticsGame.CloseTheMessages();
            }
            Assert.True((int)World.Instance.SolarMonths >= month + 2, "the months stood still:\n" + PoliticsGame.ShownWindows());
            Assert.True(fewest > before * 3 / 4, before + " people before the disease, " + fewest + " at the fewest in two months of it");
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

public class WorldJobEventsExport
{
    [Fact]
    public void F8WritesARowPerPlanetAndPerLikelyEvent()
    {
        WorldJobSimulation.ObserverGame();
        GameSession.Run("key Space", "frames 3", "key F8", "frames 2");
        List<string> planets = new List<string>();
        List<string> events = new List<string>();
        World.Instance.DoForPlanets(node =>
        {
            planets.Add(node.Name + "," + node.Owner.Type + ",");
            for (NodeEventType type = NodeEventType.PatritotismRises; type < NodeEventType.Length; type++)
                if (type.GetData().GetLikelihoodFor(node) > 0)
                    events.Add(node.Name + "," + node.Owner.Type + "," + type + "," + type.GetData().GetLikelihoodFor(node));
        });
        Assert.NotEmpty(events);

        List<string> lines = new List<string>(File.ReadAllLines(Configuration.GetLocalApplicationDataFolder() + "EventsExport.csv"));
        Assert.Equal("Planet,Race,Economic,Medical,Environmental,PublicOrder", lines[0]);
        int blank = lines.IndexOf("");
        Assert.Equal(planets.Count, blank - 1);
        for (int i = 0; i < planets.Count; i++)
        {
            Assert.StartsWith(planets[i], lines[1 + i]);
            Assert.Equal(6, lines[1 + i].Split(',').Length);
        }
        Assert.Equal("Planet,Race,EventType,Likelihood", lines[blank + 1]);
        Assert.Equal(events, lines.GetRange(blank + 2, lines.Count - blank - 2));
        GameSession.ToMainMenu();
    }
}

public class WorldJobFlagship
{
    private static bool OnScreen(MetaMapNode node)
    {
        // Clear of the screen's edges and of the panels at the bottom.
        ZenmevelPoint point = Game.Instance.PointToCursor(node.Bounds.CalculateCenterPoint());
        return point.X > 40 && point.X < 1240 && point.Y > 40 && point.Y < 500;
    }

    private static MetaMapNode NearestHomeworld(MetaMapNode from)
    {
        MetaMapNode nearest = null;
        foreach (MetaMapNode node in World.Instance.AllMetaMapNodes)
            if (node.TypeData.Type == MetaMapNodeType.RacialHomeworld && node != from &&
                (nearest == null || Mat.ApproxDistanceBetweenPointsFast(node.Location, from.Location, -1) < Mat.ApproxDistanceBetweenPointsFast(nearest.Location, from.Location, -1)))
                nearest = node;
        return nearest;
    }

    [Fact]
    public void ClickingAPlanetFliesTheFlagshipThereAndItsDetailsShow()
    {
        WorldJobPlay.SolarMapGame();
        MetaMapNode start = World.Instance.GetHomeFleetDockedNode(false, false);
        // Zoomed out (Page Down), the other homeworlds come into view.
        for (int i = 0; i < 40 && Game.Instance.Zoom > 0.4f; i++)
            GameSession.Run("key PageDown", "frames 3");
        MetaMapNode target = NearestHomeworld(start);
        // If it is still off the screen, the map is dragged over to it.
        if (!OnScreen(target))
        {
            ZenmevelPoint center = target.Bounds.CalculateCenterPoint();
            Game.Instance.CenterViewportOn(center.X, center.Y + 200);
            GameSession.Run("frames 2");
        }
        Assert.True(OnScreen(target));
        ZenmevelPoint point = Game.Instance.PointToCursor(target.Bounds.CalculateCenterPoint());
        GameSession.Run("mouse " + point.X + " " + point.Y, "frames 2");
        Assert.Same(target, Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly);
        WorldJobPlay.ClosePopups();
        GameSession.Run("click " + point.X + " " + point.Y, "frames 5");
        Assert.Same(target, World.Instance.GetHomeFleetDockedNode(false, false));
        Assert.True(GameSession.ScreenShows(target.Name), string.Join("\n", GameSession.Screen()));

        // The docked panel's details button opens the node's summary, and the sidebar with it.
        NodeSummaryWindow.Instance.Show(target);
        GameSession.Run("frames 3");
        Assert.True(AdvancedNodeDetailsSidebar.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.Equal(2, GameSession.Screen().FindAll(line => line.EndsWith(": " + target.Name)).Count);
        int x, y;
        Assert.True(WorldJobPlay.TryFind("Location", out x, out y), string.Join("\n", GameSession.Screen()));
        // The section opens with a click on its row.
        GameSession.Run("click " + (x + 4) + " " + (y + 8), "frames 3");
        Assert.True(GameSession.ScreenShows("Location type"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(target.PlanetTypeData.Name), string.Join("\n", GameSession.Screen()));
        GameSession.Run("click " + (x + 4) + " " + (y + 8), "frames 3");
        // Escape is not taken as closing in the first 200 ms after a window opens.
        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 3");
        Assert.False(NodeSummaryWindow.Instance.ShouldBeDrawnNextGUIFrame);
        GameSession.ToMainMenu();
    }

    [Fact]
    public void AThoraxianHiveInTheProtectorateStillBuildsArmadas()
    {
        try
        {
            PoliticsGame.StartDocked();
            PoliticsGame.Unlock(GameMechanicType.DetailedPlanetStats);
            RaceState thoraxians = RaceType.Thoraxian.GetData().State;
            thoraxians.DoGainedSpacefaringLogic(false, true, false);
            thoraxians.CurrentAlliance = AllianceType.ThoraxianProtectorate;
            PoliticsGame.FlyTo(RaceType.Thoraxian);
            // The docked panel's details button, then the construction quality section.
            PoliticsGame.Click("click 706 560");
            PoliticsGame.ClickText("Construction quality");
            Assert.NotEqual("0", PoliticsGame.TechCountShownFor("Armada construction"));
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

