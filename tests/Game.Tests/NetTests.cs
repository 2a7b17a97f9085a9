using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Xunit;

/// <summary>
/// Job 28: LAN multiplayer. The game runs as a trial here, so the multiplayer menu refuses both
/// ways in, and nothing may start a server, a client or a LAN search.
/// </summary>
public class NetMultiplayerTests
{
    [Fact]
    public void MultiplayerMenuRefusesBothWaysInDuringTheTrialAndStartsNothing()
    {
        GameSession.ToMainMenu();
        Assert.True(Game.Instance.IsTrialModeEffective);
        MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        GameSession.Run("frames 3");
        try
        {
            foreach (string button in new string[] { "Direct connect", "Local network game" })
            {
                Assert.False(Popup.Instance.ShouldBeDrawnNextGUIFrame);
                NetHelpers.ClickText(button);
                GameSession.Run("frames 3");
                Assert.True(GameSession.ScreenShows("Multiplayer is not available in the trial version."), string.Join("\n", GameSession.Screen()));
                Assert.False(DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame);
                Assert.False(FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame);
                Assert.False(ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame);
                Assert.False(NetworkServerWrapper.Instance.IsServerRunning);
                Assert.False(NetworkClientWrapper.Instance.IsClientRunning);
                Assert.False(NetworkClientWrapper.Instance.IsDiscovering);
                Popup.Instance.Close(false);
                GameSession.Run("frames 3");
            }
            NetHelpers.ClickText("Cancel");
            GameSession.Run("frames 3");
            Assert.False(MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(MainMenu.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
            Popup.Instance.Close(false);
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            GameSession.Run("frames 3");
        }
    }
}

/// <summary>
/// The game's own networking (NetworkServerWrapper, NetworkClientWrapper, NetworkMessageConnection)
/// on loopback only: the server's listener is a loopback one on a free port, the client connects to
/// 127.0.0.1, and the game's own messages go both ways through the frames the Player runs.
/// </summary>
public class NetLoopbackTests
{
    private const int WAIT_MILLISECONDS = 10000;

    [Fact]
    public void HostAsksTheJoiningClientWhoItIsAndRefusesTheHostsOwnProfileName()
    {
        NetHelpers.NewGamePastTheIntro();
        int accountsBefore = World.Instance.AllPlayerAccounts.Count;
        // StartServer listens on every address of the machine, as a LAN host must; the test puts a
        // loopback listener in its place so that nothing outside this machine can reach it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        FieldInfo listenerField = typeof(NetworkServerWrapper).GetField("listener", BindingFlags.NonPublic | BindingFlags.Instance);
        listenerField.SetValue(NetworkServerWrapper.Instance, listener);
        try
        {
            Assert.True(NetworkServerWrapper.Instance.IsServerRunning);
            NetworkClientWrapper.Instance.ConnectClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            Assert.True(NetworkClientWrapper.Instance.IsClientRunning);
            // Server: C_ReceiveRequestForCustomerID; client: S_ReceiveCustomerID with its profile
            // name; server: C_NotifyOfRefusedLoginDueToSameProfileNameAsHost, and the client stops.
            NetHelpers.RunFramesUntil(() => !NetworkClientWrapper.Instance.IsClientRunning, WAIT_MILLISECONDS);
            GameSession.Run("frames 2");
            Assert.False(NetworkClientWrapper.Instance.IsClientRunning);
            Assert.True(GameSession.ScreenShows("The host refused the login: your profile has the same name as the host's."), string.Join("\n", GameSession.Screen()));
            Assert.Equal(ProcessMode.SinglePlayerOrMultiplayerHost, Game.Instance.ProcessMode);
            Assert.Equal(accountsBefore, World.Instance.AllPlayerAccounts.Count);
        }
        finally
        {
            NetworkClientWrapper.Instance.ShutDown(false);
            NetworkServerWrapper.Instance.ShutDown(false);
            Game.Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
            ConnectionStatusWindow.Instance.Close(false);
            GameSession.Run("frames 2");
        }
        Assert.False(NetworkServerWrapper.Instance.IsServerRunning);
    }

    [Fact]
    public void ConnectingWhereNoHostListensShowsConnectionFailedAndStopsTheClient()
    {
        GameSession.ToMainMenu();
        // A loopback port that was free a moment ago and now has no listener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        try
        {
            ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            NetworkClientWrapper.Instance.ConnectClient("127.0.0.1", port);
            NetHelpers.RunFramesUntil(() => !NetworkClientWrapper.Instance.IsClientRunning, WAIT_MILLISECONDS);
            GameSession.Run("frames 2");
            Assert.False(NetworkClientWrapper.Instance.IsClientRunning);
            Assert.True(GameSession.ScreenShows("Connection failed"), string.Join("\n", GameSession.Screen()));
            Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
            Assert.Equal(ProcessMode.SinglePlayerOrMultiplayerHost, Game.Instance.ProcessMode);
        }
        finally
        {
            NetworkClientWrapper.Instance.ShutDown(false);
            ConnectionStatusWindow.Instance.Close(false);
            Popup.Instance.Close(false);
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            GameSession.Run("frames 2");
        }
    }
}

/// <summary>
/// Job 30: chat. The Return key opens the chat popup in a running game, single-player included;
/// the host shows its own lines in the message log, and takes "cmd:" lines as commands.
/// </summary>
public class NetChatTests
{
    [Fact]
    public void ReturnOpensTheChatAndSendingShowsTheLineInTheMessageLog()
    {
        NetHelpers.NewGamePastTheIntro();
        ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
        GameSession.Run("frames 3");
        try
        {
            NetHelpers.Chat("hello crew");
            Assert.False(ChatPopup.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(GameSession.ScreenShows(Game.Instance.LocalPlayerAccount.GetNameForShowingToOtherPlayers() + ": hello crew"), string.Join("\n", GameSession.Screen()));

            // A command is answered by the server console and not shown as the player's line.
            NetHelpers.Chat("cmd:kick_player");
            Assert.True(GameSession.ScreenShows("Server: kick_player: give the player's number."), string.Join("\n", GameSession.Screen()));
            Assert.False(GameSession.ScreenShows(": cmd:kick_player"));
        }
        finally
        {
            ChatPopup.Instance.ChatPopup_Cancel(false);
            GameSession.Run("frames 2");
        }
    }
}

/// <summary>
/// Job 34: developer tools. Developer mode is off (only the licence key's literal turns it on), so
/// the debug menu key and the other gated debug keys do nothing.
/// </summary>
public class NetDeveloperToolsTests
{
    [Fact]
    public void WithoutDeveloperModeTheDebugMenuKeyAndTheGatedDebugKeysDoNothing()
    {
        GameSession.ToMainMenu();
        Assert.False(Game.Instance.IsDeveloperMode);
        int kerningX = Game.Instance.DebugKerningX;
        int kerningY = Game.Instance.DebugKerningY;
        bool hueShifting = Game.Instance.InHueShiftingMode;
        int debuggingSteps = Game.Instance.NumberOfDebuggingStepsRemaining;

        // The ungated network overlay key shows that keys reach the game here.
        bool networkOutput = Game.Instance.NetworkOutputOn;
        GameSession.Run("key F2", "frames 2");
        Assert.NotEqual(networkOutput, Game.Instance.NetworkOutputOn);
        GameSession.Run("key F2", "frames 2");
        Assert.Equal(networkOutput, Game.Instance.NetworkOutputOn);

        GameSession.Run("key L", "frames 3");
        Assert.False(DeveloperHijinksWindow.Instance.ShouldBeDrawnNextGUIFrame);
        GameSession.Run("key Equals", "frames 2", "key Minus", "frames 2", "key F7", "frames 2",
            "key F10", "frames 2", "key F11", "frames 2");
        Assert.Equal(kerningX, Game.Instance.DebugKerningX);
        Assert.Equal(kerningY, Game.Instance.DebugKerningY);
        Assert.Equal(hueShifting, Game.Instance.InHueShiftingMode);
        Assert.Equal(debuggingSteps, Game.Instance.NumberOfDebuggingStepsRemaining);
        Assert.False(DeveloperHijinksWindow.Instance.ShouldBeDrawnNextGUIFrame);
    }
}

/// <summary>
/// Small helpers for the Net tests.
/// </summary>
public static class NetHelpers
{
    /// <summary>
    /// Clicks a little inside the first text drawn in the last frame that is exactly Text.
    /// </summary>
    public static void ClickText(string Text)
    {
        foreach (string line in GameSession.Screen())
        {
            int colon = line.IndexOf(": ");
            if (colon < 0 || line.Substring(colon + 2) != Text)
                continue;
            string[] position = line.Substring(0, colon).Split(',');
            GameSession.Run("click " + (int.Parse(position[0]) + 4) + " " + (int.Parse(position[1]) + 6));
            return;
        }
        throw new InvalidOperationException("Not on screen: " + Text + "\n" + string.Join("\n", GameSession.Screen()));
    }

    /// <summary>
    /// Opens the chat with Return, types the text and sends it with Return.
    /// </summary>
    public static void Chat(string Text)
    {
        GameSession.Run("key Return", "frames 3");
        Assert.True(ChatPopup.Instance.ShouldBeDrawnNextGUIFrame, string.Join("\n", GameSession.Screen()));
        GameSession.Run("type " + Text, "frames 2", "key Return", "frames 3");
    }

    /// <summary>
    /// A running game with the intro pages read, as the user does with their OK button.
    /// </summary>
    public static void NewGamePastTheIntro()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        for (int i = 0; i < 100 && World.Instance.QueuedNarrativePages.Count > 0; i++)
        {
            NarrativeWindow.Instance.DoOKButtonClickBehavior();
            GameSession.Run("frames 2");
        }
        GameSession.Run("frames 10");
    }

    /// <summary>
    /// Runs frames, giving the sockets a moment between them, until Done or the time is up.
    /// </summary>
    public static void RunFramesUntil(Func<bool> Done, int Milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!Done() && watch.ElapsedMilliseconds < Milliseconds)
        {
            GameSession.Run("frames 1");
            Thread.Sleep(5);
        }
    }
}
