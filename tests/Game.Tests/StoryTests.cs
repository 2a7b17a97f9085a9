using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>
/// Small helpers for the story tests: a fresh quick-start game (intro story and first battle), a
/// fresh game on the solar map with every mechanic on, and closing what a test opened.
/// </summary>
public static class StoryGame
{
    /// <summary>
    /// Leaves any running game and quick-starts a new one, so the intro pages are queued again.
    /// </summary>
    public static void FreshQuickStart()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
    }

    /// <summary>
    /// Starts a game as Advanced Start's OK does, with the conduct that turns every mechanic
    /// (sidebar, graphs) on from the start; skips the intro with Escape, auto-resolves the first
    /// battle and ends it as the HUD buttons do, and closes the results: the solar map, running.
    /// </summary>
    public static void FreshSolarMapGame()
    {
        GameSession.ToMainMenu();
        MainMenu.Instance.StartGameButton_HandleClick(MetaMapType.Default, CombatDifficultyType.LowerNormal, StrategicDifficultyType.Normal, RaceType.Acutian,
            new List<ConductType> { ConductType.AllGameMechanicsOnFromStart }, false, false, 0, SolarMapBackgroundType.Random, GameModeType.Standard);
        RunUntil(() => Game.Instance.RunStatus != RunStatus.GameStart, 600);
        GameSession.Run("frames 10");
        // The intro pages come up once the art has loaded and the move from the menu has played;
        // keys are not taken before.
        RunUntil(() => NarrativeWindow.Instance.ShouldBeDrawnNextGUIFrame && !Game.Instance.ShouldDisableInput && Game.Instance.QueuedCrossChunkEffects.Count == 0, 600);
        // Escape skips the intro pages; a press inside the escape latch is ignored, so the
        // player presses again.
        for (int i = 0; i < 5 && (i == 0 || NarrativeWindow.Instance.ShouldBeDrawnNextGUIFrame); i++)
        {
            Thread.Sleep(250);
            GameSession.Run("key Escape", "frames 2");
        }
        CloseWindows();
        bool canBeDone;
        World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim(false, out canBeDone);
        QueuedAbilityUse endCombat = QueuedAbilityUse.Create(AbilityType.EndCombat);
        endCombat.RelatedBool = World.Instance.CurrentCombat.CurrentTurn <= 1;
        Game.Instance.QueueAbilityUse(endCombat);
        RunUntil(() => World.Instance.CurrentCombat == null, 300);
        CloseWindows();
        // The solar map's art loads behind the loading screen first.
        GameSession.Run("frames 5");
        RunUntil(() => !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame, 600);
        GameSession.Run("frames 5");
    }

    /// <summary>
    /// The open windows and the texts of the last frame, for failure messages.
    /// </summary>
    public static string Describe()
    {
        List<string> open = new List<string>();
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            if (window.ShouldBeDrawnNextGUIFrame)
                open.Add(window.GetType().Name);
        return "open: " + string.Join(", ", open) + "\n" + string.Join("\n", GameSession.Screen());
    }

    /// <summary>
    /// Runs frames until the condition holds (or the frames run out); true if it held.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
                return true;
            GameSession.Run("frames 1");
        }
        return condition();
    }

    /// <summary>
    /// Closes what is open and goes back to the main menu, so the next test finds no game of ours.
    /// </summary>
    public static void Leave()
    {
        NarrativeSceneHandler.End();
        CloseWindows();
        GameSession.ToMainMenu();
    }

    /// <summary>
    /// Hides every window but the always-on ones, then waits out the input latches the game keeps
    /// in real time (200 ms after a window opens, 500 ms after a popup).
    /// </summary>
    public static void CloseWindows()
    {
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            if (window.ShouldBeDrawnNextGUIFrame && !(window is MessagesWindow) && !(window is NotificationSidebar))
                window.ShouldBeDrawnNextGUIFrame = false;
        Thread.Sleep(550);
        GameSession.Run("frames 3");
    }
}

public class StoryNarrativeTests
{
    [Fact]
    public void IntroPagesAdvanceOnReturnSkipOnEscapeAndReplayFromTheLogbook()
    {
        StoryGame.FreshQuickStart();
        int pages = World.Instance.QueuedNarrativePages.Count;
        Assert.True(pages > 1, "the intro story should be queued");
        GameSession.Run("frames 300");
        Assert.True(GameSession.ScreenShows("For ages the Hydral"), string.Join("\n", GameSession.Screen()));

        // Return (Ingame_ConfirmOrAction) turns the page, even in game where Return also opens chat.
        GameSession.Run("key Return", "frames 2");
        Assert.Equal(pages - 1, World.Instance.QueuedNarrativePages.Count);
        Assert.False(ChatPopup.Instance.ShouldBeDrawnNextGUIFrame);

        // Escape (Cancel) skips the rest of the intro.
        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 2");
        Assert.Empty(World.Instance.QueuedNarrativePages);
        StoryGame.CloseWindows();

        // The escape menu's Logbook button: the intro is listed and a click plays it again.
        LogbookWindow.Instance.Show();
        GameSession.Run("frames 30");
        string row = GameSession.Screen().Find(line => line.Contains(": Introduction"));
        Assert.True(row != null, string.Join("\n", GameSession.Screen()));
        string[] at = row.Substring(0, row.IndexOf(':')).Split(',');
        GameSession.Run("click " + (int.Parse(at[0]) + 20) + " " + (int.Parse(at[1]) + 8), "frames 300");
        Assert.Equal(pages, World.Instance.QueuedNarrativePages.Count);
        Assert.True(GameSession.ScreenShows("For ages the Hydral"), string.Join("\n", GameSession.Screen()));
        StoryGame.Leave();
    }

    [Fact]
    public void OptedOutPagesAreNeitherShownNorLoggedAndGroupsShareOneLogEntry()
    {
        StoryGame.FreshQuickStart();
        NarrativeSceneHandler.End();
        int logEntries = World.Instance.NarrativePageLog.Count;
        bool[] optOuts = Game.Instance.GameSettings.OptOutStatuses;
        OptOutType optOut = OptOutType.GasGiantIgnitionStart;
        bool wasOptedOut = optOuts[(int)optOut];
        try
        {
            optOuts[(int)optOut] = true;
            World.Instance.QueueNarrativePage(NarrativePage.Create("", "Opted out", NotificationTypeData.STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal,
                optOut, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[1], "", NarrativePageGroup.BlackMarket), true);
            Assert.Empty(World.Instance.QueuedNarrativePages);
            Assert.Equal(logEntries, World.Instance.NarrativePageLog.Count);

            // Two pages of one group in a row make one log entry; another group starts a new one.
            for (int i = 0; i < 2; i++)
                World.Instance.QueueNarrativePage(NarrativePage.Create("", "Market page " + i, NotificationTypeData.STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal,
                    OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[1], "", NarrativePageGroup.BlackMarket), true);
            World.Instance.QueueNarrativePage(NarrativePage.Create("", "Later page", NotificationTypeData.STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal,
                OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[1], "", NarrativePageGroup.FlagshipCustomization), true);
            Assert.Equal(logEntries + 2, World.Instance.NarrativePageLog.Count);
            Assert.Equal(2, World.Instance.NarrativePageLog[logEntries].Pages.Count);

            // Escape skips only the leading run of one group; the next group's page stays.
            GameSession.Run("frames 5");
            Thread.Sleep(250);
            GameSession.Run("key Escape", "frames 2");
            Assert.Single(World.Instance.QueuedNarrativePages);
            Assert.Equal("Later page", World.Instance.QueuedNarrativePages[0].Text);
        }
        finally
        {
            optOuts[(int)optOut] = wasOptedOut;
            StoryGame.Leave();
        }
    }

    [Fact]
    public void OneEscapeSkipsAStoryPageOnTheMapWithoutOpeningTheEscapeMenu()
    {
        StoryGame.FreshSolarMapGame();
        World.Instance.QueueNarrativePage(NarrativePage.Create("", "A page of the story", NotificationTypeData.STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal,
            OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[1], "", NarrativePageGroup.BlackMarket), true);
        GameSession.Run("frames 60");
        Assert.True(GameSession.ScreenShows("A page of the story"), StoryGame.Describe());

        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 5");
        Assert.Empty(World.Instance.QueuedNarrativePages);
        Assert.False(EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame, StoryGame.Describe());
        Assert.True(GameSession.ScreenShows(World.Instance.GetHomeFleetDockedNode(false, false).Name), StoryGame.Describe());
        StoryGame.Leave();
    }
}

public class StoryCutsceneTests
{
    private const string Scene = "<Scene><SceneSegment MillisecondsUntilAutoAdvance=\"500\"><TextDisplay LocationX=\"100\" LocationY=\"100\">First part</TextDisplay></SceneSegment>"
        + "<SceneSegment><TextDisplay LocationX=\"100\" LocationY=\"100\">Second part</TextDisplay></SceneSegment></Scene>";

    [Fact]
    public void SceneTypesOutAdvancesOnItsTimerAndEndsOnEscape()
    {
        GameSession.ToMainMenu();
        Cutscene scene = Cutscene.LoadFromString("StoryTest", Scene);
        Assert.Equal(2, scene.Segments.Count);
        scene.Start();
        GameSession.Run("frames 20");
        Assert.Same(scene, Cutscene.CurrentScene);
        Assert.True(GameSession.ScreenShows("First"), string.Join("\n", GameSession.Screen()));
        GameSession.Run("frames 60");
        Assert.True(GameSession.ScreenShows("Second"), string.Join("\n", GameSession.Screen()));
        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 2");
        Assert.Null(Cutscene.CurrentScene);

        // A scene file that is not there is refused with a message.
        Cutscene.StartCutscene("NoSuchScene");
        GameSession.Run("frames 2");
        Assert.Null(Cutscene.CurrentScene);
        Assert.True(GameSession.ScreenShows("Missing scene: NoSuchScene"), string.Join("\n", GameSession.Screen()));
        StoryGame.CloseWindows();
    }
}

public class StoryNotificationTests
{
    [Fact]
    public void SidebarClickClearsANotificationTheHistoryKeepsItAndTheTickerOpensTheChatter()
    {
        StoryGame.FreshSolarMapGame();
        Assert.True(StoryGame.RunUntil(() => World.Instance.SidebarNotifications.Count > 0 && NotificationSidebar.Instance.ShouldBeDrawnNextGUIFrame, 3000),
            "the sidebar should show the game's first notifications\n" + StoryGame.Describe());
        int all = World.Instance.AllNotifications.Count;
        int onSidebar = World.Instance.SidebarNotifications.Count;
        Notification first = World.Instance.SidebarNotifications[0];

        // Hovering the top icon of the sidebar names it; a click clears it from the sidebar only.
        int x = (int)(NotificationSidebar.Instance.Bounds.x + NotificationSidebar.Instance.Bounds.width / 2);
        int y = (int)NotificationSidebar.Instance.Bounds.y + 50;
        GameSession.Run("mouse " + x + " " + y, "frames 5");
        Assert.True(GameSession.ScreenShows(first.Name.Substring(first.Name.LastIndexOf(']') + 1)), StoryGame.Describe());
        GameSession.Run("click " + x + " " + y, "frames 3");
        Assert.Equal(onSidebar - 1, World.Instance.SidebarNotifications.Count);
        Assert.DoesNotContain(first, World.Instance.SidebarNotifications);
        Assert.Equal(all, World.Instance.AllNotifications.Count);

        // The older-notifications button beside the sidebar opens the full history.
        StoryGame.CloseWindows();
        GameSession.Run("click 1180 620", "frames 5");
        Assert.True(NotificationHistoryWindow.Instance.ShouldBeDrawnNextGUIFrame, StoryGame.Describe());
        Assert.True(GameSession.ScreenShows("Notification history"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(first.Description.Split('\n')[0].Substring(0, 10)), string.Join("\n", GameSession.Screen()));
        StoryGame.CloseWindows();

        // Chatter from a race that has not reached space is dropped; a spacefaring race's is kept.
        RaceState grounded = World.Instance.Races.Find(race => !race.IsSpacefaring);
        RaceState spacefaring = World.Instance.Races.Find(race => race.IsSpacefaring);
        int bleats = World.Instance.AllBleatsEver.Count;
        if (grounded != null)
            World.Instance.AddNewBleat(RacialBleat.Create(BleatType.LargestMilitary, grounded.TypeData.Type));
        Assert.Equal(bleats, World.Instance.AllBleatsEver.Count);
        World.Instance.AddNewBleat(RacialBleat.Create(BleatType.LargestMilitary, spacefaring.TypeData.Type));
        Assert.Equal(bleats + 1, World.Instance.AllBleatsEver.Count);

        // The chatter ticker at the bottom opens the chatter log, newest first, "author: text (date)".
        GameSession.Run("click 640 710", "frames 5");
        Assert.True(AlienBleatsWindow.Instance.ShouldBeDrawnNextGUIFrame, StoryGame.Describe());
        Assert.True(GameSession.ScreenShows(": Our military is now the largest in the system. (Helia"), StoryGame.Describe());
        StoryGame.Leave();
    }

    [Fact]
    public void MenuTickerShowsTheTipsFileAndOpensTheTipsWindow()
    {
        GameSession.ToMainMenu();
        string[] tips = File.ReadAllLines(Configuration.CurrentDirectory + "Language/en/TipsOfTheDay.txt");
        GameSession.Run("frames 200");
        Assert.Contains(GameSession.Screen(), line => Array.Exists(tips, tip => tip.Length > 0 && line.EndsWith(tip)));
        GameSession.Run("click 640 710", "frames 30");
        Assert.True(TipsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Tips"), string.Join("\n", GameSession.Screen()));
        Thread.Sleep(250);
        GameSession.Run("key Escape", "frames 2");
        Assert.False(TipsWindow.Instance.ShouldBeDrawnNextGUIFrame);
    }

    [Fact]
    public void MessageLogKeyCyclesThroughItsScalesAndSaysSo()
    {
        GameSession.ToMainMenu();
        MessageLogScale before = ZenmevelGUIManager.Instance.CurrentMessageLogScale;
        try
        {
            ZenmevelGUIManager.Instance.CurrentMessageLogScale = MessageLogScale.Disappears;
            // From Disappears the key wraps round to Off (Full is only for the chat), then Normal.
            GameSession.Run("key BackQuote", "frames 2");
            Assert.Equal(MessageLogScale.Off, ZenmevelGUIManager.Instance.CurrentMessageLogScale);
            GameSession.Run("key BackQuote", "frames 2");
            Assert.Equal(MessageLogScale.Normal, ZenmevelGUIManager.Instance.CurrentMessageLogScale);
            Assert.True(GameSession.ScreenShows("Messages stay on screen; press ~"), string.Join("\n", GameSession.Screen()));
        }
        finally
        {
            ZenmevelGUIManager.Instance.CurrentMessageLogScale = before;
        }
    }
}

public class StoryGraphTests
{
    /// <summary>
    /// The graph's value labels, and the given values, are drawn in the strip left of its vertical axis.
    /// </summary>
    private static void AssertShowsAxisValues(ZenmevelNonGUILineGraph graph, params string[] values)
    {
        string strip = (graph.Bounds.X + graph.Padding) + ",";
        List<string> texts = new List<string>(values);
        Assert.True(graph.YAxisLabels.Count > 1, "no values on the vertical axis");
        foreach (RefPair<int, string> label in graph.YAxisLabels)
            texts.Add(label.RightItem);
        foreach (string text in texts)
            Assert.True(GameSession.Screen().Exists(line => line.StartsWith(strip) && line.EndsWith(": " + text)), "'" + text + "' is not beside the vertical axis:\n" + string.Join("\n", GameSession.Screen()));
    }

    [Fact]
    public void GraphsFromTheHudGrowAsTheMonthsPass()
    {
        StoryGame.FreshSolarMapGame();
        RaceState race = World.Instance.Races[0];
        int recorded = race.HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Population].Count;
        Assert.True(recorded > 0, "the game's start should be recorded");

        // The HUD's super fast forward button, until a few months have passed; then pause.
        float start = (float)World.Instance.SolarMonths;
        World.Instance.IsSimulationPaused = false;
        World.Instance.SimulationSpeedSetByPlayer = 80;
        Assert.True(StoryGame.RunUntil(() => World.Instance.SolarMonths >= start + 3, 6000), "months should pass: " + World.Instance.SolarMonths + "\n" + StoryGame.Describe());
        World.Instance.SimulationSpeedSetByPlayer = 0;
        GameSession.Run("frames 2");
        Assert.True(race.HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Population].Count >= recorded + 2);
        Assert.True(race.HistoricalShipsDataByScale[FleetGraphWindowDisplayType.EffectivePower].Count >= recorded + 2);

        // Detailed Intel tab, then the population graph button: one line per race over the months.
        StoryGame.CloseWindows();
        GameSession.Run("click 350 533", "frames 2", "click 380 586", "frames 5");
        Assert.True(PopulationGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.Equal(World.Instance.Races.Count, PopulationGraphWindow.Instance.Graph.Series.Count);
        Assert.True(PopulationGraphWindow.Instance.Graph.XAxisMax > PopulationGraphWindow.Instance.Graph.XAxisMin);
        Assert.True(GameSession.ScreenShows("Population graphs"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(race.TypeData.Name), string.Join("\n", GameSession.Screen()));
        // The top of the vertical axis reads the largest population recorded.
        int most = 0;
        foreach (RaceState each in World.Instance.Races)
            foreach (HistoricalDataPoint point in each.HistoricalPopulationGraphData[PopulationGraphWindowDisplayType.Population])
                most = Math.Max(most, point.Value);
        AssertShowsAxisValues(PopulationGraphWindow.Instance.Graph, most.ToString("#,##0") + "m");
        StoryGame.CloseWindows();

        // The armada graph beside it.
        GameSession.Run("click 350 533", "frames 2", "click 250 586", "frames 5");
        Assert.True(FleetGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Armada graphs"), string.Join("\n", GameSession.Screen()));
        AssertShowsAxisValues(FleetGraphWindow.Instance.Graph);
        StoryGame.CloseWindows();

        // The planetary health graph beside that: health from -100 to 100, and the same month labels
        // when it is opened again.
        List<string> months = null;
        for (int i = 0; i < 2; i++)
        {
            GameSession.Run("click 350 533", "frames 2", "click 510 586", "frames 5");
            Assert.True(PlanetaryHealthGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
            AssertShowsAxisValues(PlanetaryHealthGraphWindow.Instance.Graph, "100", "0", "-100");
            List<string> shown = GameSession.Screen().FindAll(line => line.EndsWith("yrs"));
            Assert.NotEmpty(shown);
            Assert.Equal(months ?? shown, shown);
            months = shown;
            StoryGame.CloseWindows();
        }

        // The planet overlay and armada hover toggles below the graphs: the mouse rests on each,
        // then one click flips it once.
        bool overlay = Game.Instance.DisplayingExtraSolarMapData;
        bool armadas = World.Instance.AllowHoveringOverArmadas;
        GameSession.Run("click 350 533", "frames 2", "mouse 250 630", "frames 5", "click 250 630", "frames 3");
        GameSession.Run("mouse 510 630", "frames 5", "click 510 630", "frames 3");
        Assert.Equal(!overlay, Game.Instance.DisplayingExtraSolarMapData);
        Assert.Equal(!armadas, World.Instance.AllowHoveringOverArmadas);

        // The racial power grid on the Basic Info tab.
        GameSession.Run("click 250 533", "frames 2", "click 250 654", "frames 5");
        Assert.True(RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Racial power grid"), string.Join("\n", GameSession.Screen()));
        StoryGame.Leave();
    }
}

public class StoryErrorLogTests
{
    private static IEnumerator<object> Throwing(string message)
    {
        yield return null;
        throw new InvalidOperationException(message);
    }

    private static string Read(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public void GameErrorsGoToUnhandledErrorsAndEngineErrorsToTheirOwnFileOnce()
    {
        GameSession.ToMainMenu();
        string folder = Configuration.GetLocalApplicationDataFolder();
        Assert.StartsWith(Path.Combine(GameSession.Folder, "user"), folder);
        string unhandled = folder + "UnhandledErrors.txt";
        string engine = folder + "ErrorsReportedByEngine.txt";
        string unhandledBefore = Read(unhandled);
        string engineBefore = Read(engine);
        bool loggedBefore = Game.Instance.HasLoggedUnhandledException;
        try
        {
            // An error the game catches (as its Update and OnGUI do) is written and flagged on screen.
            Exception caught = new InvalidOperationException("story test failure");
            MainCameraLogic.Instance.LogWritten("StoryTest: " + caught, "story stack", UnityEngine.LogType.Exception, caught);
            Assert.Contains("StoryTest: System.InvalidOperationException: story test failure", Read(unhandled));
            GameSession.Run("frames 2");
            Assert.True(GameSession.ScreenShows("An error occurred"), string.Join("\n", GameSession.Screen()));

            // An exception inside a coroutine is reported by the engine, to its own file, once.
            for (int i = 0; i < 2; i++)
            {
                Game.Instance.StartCoroutine(Throwing("story coroutine failure"));
                GameSession.Run("frames 3");
            }
            string engineText = Read(engine).Substring(engineBefore.Length);
            Assert.Contains("story coroutine failure", engineText);
            Assert.Equal(engineText.IndexOf("story coroutine failure"), engineText.LastIndexOf("story coroutine failure"));
            Assert.DoesNotContain("story coroutine failure", Read(unhandled));

            // So is an exception that escapes a component's Update, here for want of the camera.
            UnityEngine.Camera camera = Game.Instance.MainCameraCamera;
            try
            {
                Game.Instance.MainCameraCamera = null;
                GameSession.Run("frames 1");
            }
            finally
            {
                Game.Instance.MainCameraCamera = camera;
            }
            Assert.Contains("MainUpdateLogic", Read(engine).Substring(engineBefore.Length));
            Assert.DoesNotContain("MainUpdateLogic", Read(unhandled).Substring(unhandledBefore.Length));

            // Plain log lines are not errors.
            UnityEngine.Debug.Log("story plain log line");
            Assert.DoesNotContain("story plain log line", Read(engine) + Read(unhandled));

            // A missing text is shown as such and noted once.
            Assert.Equal("MISSING LOCALIZATION:StoryTestNoSuchKey", Language.Current.GetValue("StoryTestNoSuchKey"));
            Language.Current.GetValue("StoryTestNoSuchKey");
            string missing = Read(folder + "LocalizationMissingErrors.txt");
            Assert.Equal(missing.IndexOf("StoryTestNoSuchKey"), missing.LastIndexOf("StoryTestNoSuchKey"));
            Assert.True(missing.IndexOf("StoryTestNoSuchKey") >= 0);
        }
        finally
        {
            File.WriteAllText(unhandled, unhandledBefore);
            File.WriteAllText(engine, engineBefore);
            Game.Instance.HasLoggedUnhandledException = loggedBefore;
        }
    }
}
