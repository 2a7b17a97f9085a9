/*
 * Checks that the first run, which GameSession passes by pressing Return, saves the profile under
 * Save and shows its name on the main menu.
 */
using System.IO;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstRunSavesTheNamedProfileAndShowsTheMainMenu()
    {
        GameSession.ToMainMenu();
        Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
        string name = Game.Instance.CurrentLocalPlayerProfile.ProfileName;
        Assert.True(File.Exists(Configuration.CurrentDirectory + "Save/" + name + ".profile"));
        Assert.True(GameSession.ScreenShows(name), string.Join("\n", GameSession.Screen()));
    }
}
