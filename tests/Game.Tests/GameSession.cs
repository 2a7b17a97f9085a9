using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The game is one set of singletons, so every test runs in one collection, one at a time, on the
// one game that GameSession starts through the Player, as `dotnet run --project stubs/Player` does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game once through the Player in a scratch folder holding a copy of RuntimeData (the
/// per-user folder goes there too), past the first run's profile window to the main menu.
/// </summary>
public static class GameSession
{
    private static bool started = false;

    public static string Folder { get; private set; }

    public static void EnsureStarted()
    {
        if (started)
            return;
        started = true;
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "RuntimeData")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        CopyFolder(Path.Combine(root, "RuntimeData"), Path.Combine(Folder, "RuntimeData"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "user"));
        Directory.SetCurrentDirectory(Folder);
        Program.Start();
        Run("frames 60", "key Return", "frames 30");
    }

    /// <summary>
    /// Runs Player commands (frames N, key K, mouse X Y, click X Y [right], type TEXT).
    /// </summary>
    public static void Run(params string[] commands)
    {
        EnsureStarted();
        foreach (string command in commands)
            Program.RunCommand(command);
    }

    /// <summary>
    /// The texts drawn in the last frame, as "x,y: text". The game word-wraps a text to its box by
    /// turning spaces into line breaks, so a text is read with its line breaks as spaces, and what
    /// a test looks for is found wherever the text wraps.
    /// </summary>
    public static List<string> Screen()
    {
        return SpriteText.DrawnThisFrame.ConvertAll(text => text.Replace('\n', ' '));
    }

    public static bool ScreenShows(string text)
    {
        return Screen().Exists(line => line.Contains(text));
    }

    /// <summary>
    /// Leaves a running game for the main menu, as the escape menu's quit does.
    /// </summary>
    public static void ToMainMenu()
    {
        EnsureStarted();
        if (Game.Instance.RunStatus != RunStatus.GameStart)
        {
            Game.QuitGameAndTransitionToMainMenu();
            Run("frames 10");
        }
        // The main menu fades in after a game is left, once the move out of the game has played
        // and the menu's art has loaded.
        for (int i = 0; i < 600 && !(ScreenShows("Play") && Game.Instance.QueuedCrossChunkEffects.Count == 0); i++)
            Run("frames 1");
        WaitOutInputLatches();
    }

    /// <summary>
    /// The game ignores clicks for half a second of real time after a popup closes, and Escape for
    /// a fifth of a second after a window opens; the Player runs frames faster than that, so each
    /// test starts after that time, as a player would.
    /// </summary>
    private static void WaitOutInputLatches()
    {
        System.Threading.Thread.Sleep(600);
        Run("frames 2");
    }

    /// <summary>
    /// Makes sure a game is running: from the main menu, Quick Start with its defaults and OK.
    /// </summary>
    public static void NewGame()
    {
        EnsureStarted();
        if (Game.Instance.RunStatus != RunStatus.GameStart)
        {
            WaitOutInputLatches();
            return;
        }
        WaitOutInputLatches();
        MainMenu.Instance.DoStartNewWorldPopup(false);
        Run("frames 2");
        NewGameQuickStart.Instance.NewGameQuickStart_OK(false);
        for (int i = 0; i < 600 && Game.Instance.RunStatus == RunStatus.GameStart; i++)
            Run("frames 1");
        Run("frames 10");
        // Keys are not taken while the art loads or the move from the menu still plays.
        for (int i = 0; i < 600 && (Game.Instance.ShouldDisableInput || Game.Instance.QueuedCrossChunkEffects.Count > 0); i++)
            Run("frames 1");
    }

    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from))
            if (Path.GetFileName(dir) != "Save")
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
    }
}
