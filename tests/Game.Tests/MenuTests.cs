/*
 * These tests drive the running game through GameSession text commands ("frames N", "click x y",
 * "key K", "type text") and read back GameSession.Screen(), where each line has the form "x,y:
 * text". MenuUi turns a caption into a click by finding that text and clicking just inside it.
 * Each test class opens one menu, acts on it as a player would, and then checks Game.Instance
 * state, files in the local application data folder and the screen. All the tests share one
 * Game.Instance and the same settings files. For that reason each test starts with ToMainMenu and
 * CloseWindows and puts back what it changed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// What the menu tests share: finding a text the last frame drew and clicking on it, as a player
/// clicks on a button's caption, and closing what a test opened.
/// </summary>
public static class MenuUi
{
    /// <summary>
    /// The position of a text drawn in the last frame (the lowest one on the screen when it is
    /// drawn more than once, as a popup's caption and its button can be).
    /// </summary>
    public static bool TryFind(string text, out float x, out float y)
    {
        // When nothing matches, x stays 0 and y stays float.MinValue. Starting y at float.MinValue
        // means the first matching line always passes the comparison below.
        x = 0;
        y = float.MinValue;
        bool found = false;
        foreach (string line in GameSession.Screen())
        {
            // The first ": " separates the "x,y" prefix from the drawn text, so a caption that
            // itself holds ": " (such as "Profile: name") is still compared whole. Lines without
            // the separator are skipped.
            int split = line.IndexOf(": ");
            // The comparison is exact after trimming, so "OK" does not match "OK?" or "Name your
            // profile".
            if (split < 0 || line.Substring(split + 2).Trim() != text)
                continue;
            string[] position = line.Substring(0, split).Split(',');
            // The invariant culture makes "12.5" parse as twelve and a half even when the
            // machine's culture uses a comma for decimals.
            float lineY = float.Parse(position[1], CultureInfo.InvariantCulture);
            // A larger y is lower on the screen, so matches at "10,50: OK" and "10,200: OK" return
            // x=10, y=200.
            if (lineY > y)
            {
                x = float.Parse(position[0], CultureInfo.InvariantCulture);
                y = lineY;
                found = true;
            }
        }
        return found;
    }

    /// <summary>
    /// Returns only the vertical position and fails the test with the whole screen dump when the
    /// text is not drawn.
    /// </summary>
    public static float YOf(string text)
    {
        float x, y;
        Assert.True(TryFind(text, out x, out y), "'" + text + "' is not on the screen:\n" + string.Join("\n", GameSession.Screen()));
        return y;
    }

    /// <summary>
    /// Clicks the lowest copy of the caption, after three frames that let a window that has just
    /// opened reach its final layout.
    /// </summary>
    public static void Click(string text)
    {
        // Windows settle their layout over their first frames.
        GameSession.Run("frames 3");
        float x, y;
        Assert.True(TryFind(text, out x, out y), "'" + text + "' is not on the screen:\n" + string.Join("\n", GameSession.Screen()));
        // The drawn position is the text's corner, and the offset of 4 right and 8 down lands the
        // click inside the caption rather than on its edge.
        ClickAt(x + 4, y + 8);
    }

    public static void ClickAt(float x, float y)
    {
        // The cast to int drops any fraction, so 63.9 becomes 63. The three frames after the click
        // let the game handle it before the caller checks anything.
        GameSession.Run("click " + (int)x + " " + (int)y, "frames 3");
    }

    /// <summary>
    /// Empties the active textbox with Backspace and types the text into it.
    /// </summary>
    public static void ReplaceText(string text)
    {
        // Thirty presses empty a box of up to 30 characters. The boxes emptied here hold profile
        // names, widths and keys that are shorter than that.
        for (int i = 0; i < 30; i++)
            GameSession.Run("key Backspace");
        // Frames are run on both sides of the typing so that the box takes the input and the
        // window redraws the new text before the next lookup.
        GameSession.Run("frames 2", "type " + text, "frames 2");
    }

    /// <summary>
    /// Clicks one of the main menu's image buttons, whose clickable zones sit at fixed offsets from
    /// the bottom-left corner (Game.MainMenuHud.cs RenderMainMenuHUD).
    /// </summary>
    public static void ClickMainMenuIcon(int x, int yFromBottom)
    {
        // The offsets are added to reach the middle of the icon's zone. With a height of 768,
        // (154, 218) becomes a click at 154+64=218, 768-218+35=585.
        ClickAt(x + 42 + 22, Game.Instance.ActualHeight - yFromBottom + 20 + 15);
    }

    /// <summary>
    /// Hides every window, draws two frames, and then waits out the click block so that the next
    /// click is not ignored.
    /// </summary>
    public static void CloseWindows()
    {
        ZenmevelGUIManager.Instance.HideAllWindows(true);
        GameSession.Run("frames 2");
        WaitOutPopupBlock();
    }

    /// <summary>
    /// The game ignores clicks on its own buttons for half a second (of real time) after a popup
    /// was last open; the Player runs frames faster than that, so the test waits as a player would.
    /// </summary>
    public static void WaitOutPopupBlock()
    {
        Stopwatch watch = Stopwatch.StartNew();
        // The loop polls every 50 ms for up to 2000 ms of real time. If the block is still on
        // after that, the method returns without failing, and a later lookup or assertion shows
        // the problem.
        while (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() && watch.ElapsedMilliseconds < 2000)
            System.Threading.Thread.Sleep(50);
        // One more frame lets the game see that the block has ended before the next command.
        GameSession.Run("frames 1");
    }

    public static string Settings()
    {
        // The folder string is joined to the file name directly, so it is expected to end with a
        // separator already.
        return File.ReadAllText(Configuration.GetLocalApplicationDataFolder() + "settings.dat");
    }
}

public class MenuProfileTests
{
    /// <summary>
    /// Each profile is the file "&lt;name&gt;.profile" in this folder, which is how the tests check
    /// creation and deletion.
    /// </summary>
    private static string SaveFolder { get { return Configuration.CurrentDirectory + "Save/"; } }

    /// <summary>
    /// Two clicks on the list within 0.3 s of game time are a double click, which loads the
    /// profile, so the test waits as a player does between them.
    /// </summary>
    private static void ClickListItem(string name)
    {
        // Twenty frames between two clicks in the list keep a second click from counting as a
        // double click on the same list. Click itself runs only three frames before clicking.
        GameSession.Run("frames 20");
        MenuUi.Click(name);
    }

    private static void OpenProfileList()
    {
        // The main menu's Profile button shows the statistics window, whose button lists every
        // profile.
        ProfileStatisticsWindow.Instance.Show();
        GameSession.Run("frames 3");
        // The list window opens from the statistics window, so that window has to be drawn first.
        MenuUi.Click("View all profiles");
    }

    private static void LoadProfile(string name)
    {
        // Restores a profile without using the menus. It does nothing when that profile is already
        // current, so the finally blocks can call it on every path.
        if (Game.Instance.CurrentLocalPlayerProfile.ProfileName == name)
            return;
        Game.Instance.CurrentLocalPlayerProfile = PlayerProfile.LoadFromDisk(name);
        // Storing the name as last selected and saving settings.dat keeps the file consistent with
        // the profile restored in memory.
        Game.Instance.GameSettings.LastProfileNameSelected = name;
        Game.Instance.GameSettings.SaveToDisk();
    }

    [Fact]
    public void ProfileIsCreatedChosenAndDeleted()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        string original = Game.Instance.CurrentLocalPlayerProfile.ProfileName;
        string created = "MenuTester";
        // Removes a profile left behind by an earlier failed run. File.Delete does not throw when
        // the file does not exist.
        File.Delete(SaveFolder + created + ".profile");
        try
        {
            ProfileStatisticsWindow.Instance.Show();
            GameSession.Run("frames 3");
            // The screen dump is passed as the message so a failure shows what was drawn instead.
            Assert.True(GameSession.ScreenShows("Profile: " + original), string.Join("\n", GameSession.Screen()));
            Assert.True(GameSession.ScreenShows("Full games played"));

            // Create: Add new, type the name into the prompt, OK.
            MenuUi.Click("View all profiles");
            // The list window must now be open, because the "Add new" caption is looked for inside
            // it.
            Assert.True(LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame);
            MenuUi.Click("Add new");
            Assert.True(GameSession.ScreenShows("Name your profile"));
            MenuUi.ReplaceText(created);
            MenuUi.Click("OK");
            // Confirming the prompt writes the file at once and makes the new profile current and
            // last selected. The following checks cover each of these effects.
            Assert.True(File.Exists(SaveFolder + created + ".profile"));
            Assert.Equal(created, Game.Instance.CurrentLocalPlayerProfile.ProfileName);
            Assert.Equal(created, Game.Instance.GameSettings.LastProfileNameSelected);
            Assert.True(GameSession.ScreenShows(created));

            // Choose: select the first profile again and Load.
            OpenProfileList();
            // Clicking the name selects it and Load loads it. The wait in ClickListItem keeps this
            // from being a double click.
            ClickListItem(original);
            MenuUi.Click("Load");
            Assert.Equal(original, Game.Instance.CurrentLocalPlayerProfile.ProfileName);
            // Both the raw file text and a fresh GameSettings.LoadFromDisk are checked, so the
            // value has to be written to disk as well as held in memory.
            Assert.Contains("LastProfileNameSelected:", MenuUi.Settings());
            Assert.Equal(original, GameSettings.LoadFromDisk().LastProfileNameSelected);

            // Delete: select the new profile, Delete, confirm.
            OpenProfileList();
            ClickListItem(created);
            MenuUi.Click("Delete");
            // The confirmation prompt quotes the selected name, which shows that the right profile
            // is about to be deleted.
            Assert.True(GameSession.ScreenShows("DeleteProfile '" + created + "'?"));
            MenuUi.Click("OK");
            Assert.False(File.Exists(SaveFolder + created + ".profile"));
            // After deletion the list window stays open, with the deleted name gone and the
            // original still listed.
            Assert.True(LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.False(GameSession.ScreenShows(created));
            Assert.True(GameSession.ScreenShows(original));
        }
        finally
        {
            // The windows are closed first so that no open prompt takes input. Then the original
            // profile is restored and any file from a run that stopped midway is removed.
            MenuUi.CloseWindows();
            LoadProfile(original);
            File.Delete(SaveFolder + created + ".profile");
        }
    }

    [Fact]
    public void ProfileBackupsButtonSaysWhatItCouldNotOpenAndCancelStillCloses()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        try
        {
            // This machine has no file manager, so the folder can't be opened.
            OpenProfileList();
            // Opening the backup folder fails on this machine, and the game reports the folder in
            // its message log.
            MenuUi.Click("View profile backups");
            // The log wraps the long path across lines.
            Assert.Contains(SaveFolder + "Backup/", ZenmevelGUIManager.Instance.LocalMessages[0].DrawnText.Replace("\n", ""));
            MenuUi.Click("Cancel");
            // Cancel closes the profile list even after the failed attempt to open the folder.
            Assert.False(LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            MenuUi.CloseWindows();
        }
    }

    [Fact]
    public void NewProfileNamesAreCheckedBeforeAnythingIsWritten()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        string original = Game.Instance.CurrentLocalPlayerProfile.ProfileName;
        // The longest name is 20 characters, so adding "U" makes a 21-character name that must be
        // refused with the length message.
        string longest = "ABCDEFGHIJKLMNOPQRST";
        // The two arrays are read as pairs by index. A null message means only the refusal itself
        // is checked for that name, not its wording.
        string[] refused = { "", original, "Bad/Name", longest + "U" };
        string[] messages = { "The profile name cannot be blank.", "A profile with that name already exists.", null, "The profile name is 21 characters long; the most allowed is 20." };
        try
        {
            for (int i = 0; i < refused.Length; i++)
            {
                // The profile files are counted again on each pass, so a name that wrongly wrote a
                // file fails on that pass and not on a later one.
                int filesBefore = Directory.GetFiles(SaveFolder, "*.profile").Length;
                // The prompt is opened directly, without clicking through the statistics and list
                // windows.
                LoadProfileWindow.Instance.HandleAddNewProfile();
                GameSession.Run("frames 2");
                // Typing an empty string leaves the box empty after the Backspace presses, which
                // is how the blank name is entered.
                MenuUi.ReplaceText(refused[i]);
                MenuUi.Click("OK");
                // A refused name must leave the prompt open, write no file and keep the same
                // current profile.
                Assert.True(TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame, "'" + refused[i] + "' closed the prompt");
                Assert.Equal(filesBefore, Directory.GetFiles(SaveFolder, "*.profile").Length);
                Assert.Equal(original, Game.Instance.CurrentLocalPlayerProfile.ProfileName);
                if (messages[i] != null)
                {
                    Assert.True(GameSession.ScreenShows(messages[i]), string.Join("\n", GameSession.Screen()));
                    // The error popup is dismissed first and the prompt is cancelled after it, so
                    // each pass starts with nothing open.
                    Popup.Instance.HandleOKClick(false);
                }
                TextboxInputPopupDark.Instance.TextboxInputPopupDark_Cancel(false);
                MenuUi.CloseWindows();
            }

            // Twenty characters is the longest name taken.
            LoadProfileWindow.Instance.HandleAddNewProfile();
            GameSession.Run("frames 2");
            MenuUi.ReplaceText(longest);
            MenuUi.Click("OK");
            Assert.False(TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(File.Exists(SaveFolder + longest + ".profile"));
        }
        finally
        {
            // If an assertion above failed while the prompt was open, it is cancelled here before
            // the windows are closed.
            if (TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame)
                TextboxInputPopupDark.Instance.TextboxInputPopupDark_Cancel(false);
            MenuUi.CloseWindows();
            // An accepted name becomes the current profile, so the original is loaded back before
            // its file is removed.
            LoadProfile(original);
            File.Delete(SaveFolder + longest + ".profile");
        }
    }
}

public class MenuAchievementsTests
{
    [Fact]
    public void AchievementsWindowListsTheCountAndTheTrialRecordsNone()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        // The test depends on trial mode being in effect; the step that marks an achievement
        // complete expects nothing to be recorded.
        Assert.True(Game.Instance.IsTrialModeEffective);
        // This is the live dictionary rather than a copy, so the ContainsKey checks below see
        // anything the game adds to it.
        Dictionary<AchievementType, DateTime> done = Game.Instance.GameSettings.AllTimeStatistics.Achievements;
        int completedBefore = done.Count;
        try
        {
            // With a height of 768 this clicks at (218, 585).
            MenuUi.ClickMainMenuIcon(154, 218);
            Assert.True(AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(GameSession.ScreenShows("Description"));
            // The count shown must equal the number of completed achievements, out of a total with
            // no leading zero. With 3 of 40 done, the line ends ": 3/40 achievements completed".
            Assert.Contains(GameSession.Screen(), line => Regex.IsMatch(line, ": " + completedBefore + @"/[1-9]\d* achievements completed$"));

            // A trial records no achievement, locally or on Steam.
            AchievementType type = AchievementType.Length;
            foreach (AchievementType candidate in Achievement.AchievementTypesInDisplayOrder)
                if (!done.ContainsKey(candidate) && Achievement.Achievements.ContainsKey(candidate))
                {
                    type = candidate;
                    break;
                }
            Achievement.ImmediatelyMarkComplete(type);
            Assert.False(done.ContainsKey(type));
            // Nothing must reach either the local record or the online record.
            Assert.False(Game.Instance.GameSettings.CompletedAchievementsSteam.ContainsKey(type));

            // The window must close on Escape alone, without any click.
            GameSession.Run("key Escape", "frames 3");
            Assert.False(AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            MenuUi.CloseWindows();
        }
    }
}

public class MenuSettingsTests
{
    [Fact]
    public void SettingsAreWrittenToSettingsDatAndReadBack()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        bool old = Game.Instance.GameSettings.ShowPlanetNames;
        try
        {
            // The sleep of 600 ms is longer than the half second during which the game ignores
            // clicks after a popup.
            System.Threading.Thread.Sleep(600);
            // With a height of 768 this clicks at (154, 585).
            MenuUi.ClickMainMenuIcon(90, 218);
            Assert.True(SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame, string.Join("\n", GameSession.Screen()));
            MenuUi.Click("Show planet names");
            MenuUi.Click("Save");
            Assert.False(SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
            // Save applies the toggled value in memory, writes it to settings.dat and makes it
            // readable by a fresh load. The three checks cover each step.
            Assert.Equal(!old, Game.Instance.GameSettings.ShowPlanetNames);
            // Configuration.WriteBool produces the text the settings file uses for a bool, so the
            // check does not depend on how true and false are spelled.
            Assert.Contains("ShowPlanetNames:" + Configuration.WriteBool(!old), MenuUi.Settings());
            Assert.Equal(!old, GameSettings.LoadFromDisk().ShowPlanetNames);
        }
        finally
        {
            MenuUi.CloseWindows();
            Game.Instance.GameSettings.ShowPlanetNames = old;
            // Putting the old value back in memory is not enough for later tests, because the file
            // was changed too, so it is saved again.
            Game.Instance.GameSettings.SaveToDisk();
        }
    }

    [Fact]
    public void WindowWidthBelow800IsRefusedAnd800IsSavedAsTheLeast1024()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        int old = Game.Instance.GameSettings.WindowWidth;
        try
        {
            // Setting the flag opens the settings menu without the main menu icon and without that
            // icon's click block.
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            GameSession.Run("frames 3");
            MenuUi.Click("Graphics");
            // A click on the width box makes it the one typed into.
            MenuUi.Click(old.ToString());
            Assert.NotNull(ZenmevelGUIManager.Instance.ActiveTextbox);
            MenuUi.ReplaceText("799");
            MenuUi.Click("Save");
            // A width of 799 is refused with a popup. The menu stays open and neither memory nor
            // settings.dat changes.
            Assert.True(GameSession.ScreenShows("The window width must be from 800 to 6000."));
            Assert.True(SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.Equal(old, Game.Instance.GameSettings.WindowWidth);
            Assert.Contains("WindowWidth:" + old, MenuUi.Settings());
            // The popup is dismissed in code, and the wait lets the next clicks reach the menu.
            Popup.Instance.HandleOKClick(false);
            MenuUi.WaitOutPopupBlock();

            // The box still shows the refused 799, so that text is what is clicked to type into
            // the box again.
            MenuUi.Click("799");
            MenuUi.ReplaceText("800");
            MenuUi.Click("Save");
            Assert.False(SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
            // 800 passes the check; saving then raises every window width below 1024 to 1024.
            Assert.Equal(1024, Game.Instance.GameSettings.WindowWidth);
            Assert.Contains("WindowWidth:1024", MenuUi.Settings());
        }
        finally
        {
            MenuUi.CloseWindows();
            Game.Instance.GameSettings.WindowWidth = old;
            Game.Instance.GameSettings.SaveToDisk();
        }
    }

    [Fact]
    public void EscapeInSettingsPutsPreviewedVolumesBackLikeCancel()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        int old = Game.Instance.GameSettings.MusicVolume;
        try
        {
            // A stored level other than the default 70, so the default levels are a change.
            Game.Instance.GameSettings.MusicVolume = old == 70 ? 30 : old;
            int stored = Game.Instance.GameSettings.MusicVolume;
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            GameSession.Run("frames 3");
            MenuUi.Click("Audio");
            MenuUi.Click("Default levels");
            // Default levels applies 70 to the settings while the menu is still open, before any
            // Save.
            Assert.Equal(70, Game.Instance.GameSettings.MusicVolume);
            GameSession.Run("key Escape", "frames 3");
            Assert.False(SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
            // Escape must put back the level from before the preview, as Cancel does.
            Assert.Equal(stored, Game.Instance.GameSettings.MusicVolume);
        }
        finally
        {
            MenuUi.CloseWindows();
            // Only the in-memory value is restored. The menu was left without saving, so nothing
            // else is changed here.
            Game.Instance.GameSettings.MusicVolume = old;
        }
    }
}

public class MenuKeyBindingTests
{
    /// <summary>
    /// The binding is looked up on every read, so the values always come from the live settings.
    /// </summary>
    private static InputBindings.InputKeyBinding Pause { get { return Game.Instance.GameSettings.Bindings.Bindings[KeyBind.Pause_UKB3]; } }

    /// <summary>
    /// Settings, View and change controls, then the Edit button on the Pause row.
    /// </summary>
    private static void OpenPauseEditor()
    {
        SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        GameSession.Run("frames 3");
        MenuUi.Click("View and change controls");
        Assert.True(InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
        // The row is found through the bind's display name, and the Edit button nearest to it
        // vertically is then taken as that row's button.
        float pauseY = MenuUi.YOf(KeyBindData.GetDataForBind(KeyBind.Pause_UKB3).Name);
        // If no Edit caption is on the screen, the position stays at (0, 0). The click then lands
        // at (4, 8), and the assertion at the end fails.
        float editX = 0, editY = 0, distance = float.MaxValue;
        foreach (string line in GameSession.Screen())
            if (line.EndsWith(": Edit"))
            {
                string[] position = line.Substring(0, line.IndexOf(": ")).Split(',');
                float y = float.Parse(position[1], CultureInfo.InvariantCulture);
                // Only the vertical distance is compared. For example, with Pause at y=300 and
                // Edit buttons at 280 and 305, the one at 305 wins.
                if (Math.Abs(y - pauseY) < distance)
                {
                    distance = Math.Abs(y - pauseY);
                    editX = float.Parse(position[0], CultureInfo.InvariantCulture);
                    editY = y;
                }
            }
        MenuUi.ClickAt(editX + 4, editY + 8);
        Assert.True(EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame);
    }

    [Fact]
    public void ChangedKeyIsSavedToInputBindingsDat()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        KeyCode old = Pause.KeyboardKey2;
        // K is chosen unless K is already bound, in which case J is chosen, so the key always
        // changes.
        KeyCode chosen = old == KeyCode.K ? KeyCode.J : KeyCode.K;
        try
        {
            OpenPauseEditor();
            // Clicking the current second key's text puts the window into the state where it waits
            // for a key press.
            MenuUi.Click(InputBindings.GetKeyCodeText(old));
            Assert.True(GameSession.ScreenShows("Press the key you want to use."));
            GameSession.Run("key " + chosen, "frames 3");
            // The new key is applied to the binding as soon as it is pressed, before Save is
            // clicked.
            Assert.Equal(chosen, Pause.KeyboardKey2);
            MenuUi.Click("Save");
            Assert.False(EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame);
            // The row shows both keys separated by " / ", so the second key has to appear next to
            // the unchanged first key.
            Assert.True(GameSession.ScreenShows(InputBindings.GetKeyCodeText(Pause.KeyboardKey1) + " / " + chosen));

            string saved = File.ReadAllText(Configuration.GetLocalApplicationDataFolder() + "inputbindings.dat");
            // Each binding is stored as a line of the form "KeyBinding:<bind>|<key1>|<key2>|", so
            // both keys are checked in order.
            Assert.Contains("KeyBinding:Pause_UKB3|" + Pause.KeyboardKey1 + "|" + chosen + "|", saved);
            Assert.Equal(chosen, GameSettings.LoadFromDisk().Bindings.Bindings[KeyBind.Pause_UKB3].KeyboardKey2);
        }
        finally
        {
            MenuUi.CloseWindows();
            Pause.KeyboardKey2 = old;
            // Saving after the old key is put back rewrites the bindings file with that key.
            Game.Instance.GameSettings.SaveToDisk();
        }
    }

    [Fact]
    public void CancelPutsTheOldKeyBackAndWritesNothing()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        KeyCode old = Pause.KeyboardKey2;
        string file = Configuration.GetLocalApplicationDataFolder() + "inputbindings.dat";
        // The whole file is kept as text so that Cancel can be shown to leave it unchanged.
        string savedBefore = File.ReadAllText(file);
        try
        {
            OpenPauseEditor();
            MenuUi.Click(InputBindings.GetKeyCodeText(old));
            // The key is picked in the same way as in the saving test, so it always differs from
            // the old one.
            GameSession.Run("key " + (old == KeyCode.K ? KeyCode.J : KeyCode.K), "frames 3");
            Assert.NotEqual(old, Pause.KeyboardKey2);
            MenuUi.Click("Cancel");
            // Cancel restores the old key in memory without writing, as the file comparison below
            // checks.
            Assert.Equal(old, Pause.KeyboardKey2);
            Assert.False(EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.Equal(savedBefore, File.ReadAllText(file));
        }
        finally
        {
            MenuUi.CloseWindows();
            // Only memory is restored, because this test is not meant to have changed the file.
            Pause.KeyboardKey2 = old;
        }
    }
}

public class MenuLicenceTests
{
    [Fact]
    public void EnteredKeyIsStoredAndAnArbitraryKeyLeavesDeveloperModeOff()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        string old = Game.Instance.GameSettings.AudioCheck;
        try
        {
            // The settings menu is opened by setting its flag directly, as in the other settings
            // tests.
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            GameSession.Run("frames 3");
            MenuUi.Click("Extras");
            MenuUi.Click("License keys and expansions");
            Assert.True(LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame);
            float labelX, labelY;
            Assert.True(MenuUi.TryFind("License key:", out labelX, out labelY));
            // The key box stands to the right of its label.
            MenuUi.ClickAt(labelX + 350, labelY + 8);
            // The key is typed with a space in it to show that spaces are removed when the key is
            // stored.
            MenuUi.ReplaceText("ABCD 1234-EFGH");
            MenuUi.Click("Save");

            // Spaces are dropped, the key is kept in settings.dat and read back from it.
            Assert.False(LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.Equal("ABCD1234-EFGH", Game.Instance.GameSettings.AudioCheck);
            Assert.Contains("AudioCheck:", MenuUi.Settings());
            Assert.Equal("ABCD1234-EFGH", GameSettings.LoadFromDisk().AudioCheck);
            // An arbitrary key must leave developer mode off and trial mode on.
            Assert.False(Game.Instance.IsDeveloperMode);
            Assert.True(Game.Instance.IsTrialModeEffective);
        }
        finally
        {
            MenuUi.CloseWindows();
            Game.Instance.GameSettings.AudioCheck = old;
            Game.Instance.GameSettings.SaveToDisk();
        }
    }
}

public class MenuUpdateTests
{
    /// <summary>
    /// The port is shared by the module initializer and the server process started later, so both
    /// use the same address.
    /// </summary>
    private static int serverPort;

    /// <summary>
    /// The game reads the proxy setting once, at its first download (the update check at start),
    /// so the tests' game gets it before it starts, as `http_proxy=http://localhost:PORT dotnet run
    /// --project stubs/Player` does. The replacement update server listens on that port only
    /// during the update test; the other checks fail as offline ones do.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void PointTheGameAtTheUpdateServer()
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped right away, so
        // the port is only reserved for the moment it takes to read it.
        System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        serverPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Any download the game makes through this proxy fails while nothing listens on the port,
        // which is the offline case the other tests see.
        Environment.SetEnvironmentVariable("http_proxy", "http://localhost:" + serverPort);
    }

    private static string UpdateServerFolder()
    {
        // The search walks up from the build output folder until it finds a folder that contains
        // stubs/UpdateServer.
        string folder = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(folder, "stubs", "UpdateServer")))
            folder = Path.GetDirectoryName(folder.TrimEnd('/'));
        return Path.Combine(folder, "stubs", "UpdateServer");
    }

    /// <summary>
    /// Runs the replacement update server from the folder while the steps run, after the game has
    /// checked it for updates; then stops it and drops the updates found.
    /// </summary>
    private static void WithTheUpdateServerIn(string folder, Action steps)
    {
        // The server is started with the shared port and runs in the given folder. Both of its
        // output streams are redirected so they can be read here.
        ProcessStartInfo start = new ProcessStartInfo("python3", "server.py " + serverPort) { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true };
        using (Process server = Process.Start(start))
        {
            try
            {
                // Standard error is read in the background so that the server's output cannot fill
                // the pipe and stop it.
                server.BeginErrorReadLine();
                // The first line of output marks that the server is listening, so the update check
                // does not start before it is ready.
                Assert.StartsWith("Update server on port", server.StandardOutput.ReadLine());
                Game.Instance.CheckForUpdates(MainCameraLogic.Instance);
                WaitForTheCheck();
                steps();
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                // The updates found are dropped so the next test starts with an empty list.
                Game.Instance.OfficialUpdates.Clear();
                MenuUi.CloseWindows();
            }
        }
    }

    private static void WaitForTheCheck()
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Frames keep running while the check is in progress, for up to 60 seconds, and the check
        // must be over at the end.
        while (Game.Instance.isCheckingForUpdate && watch.Elapsed.TotalSeconds < 60)
            GameSession.Run("frames 1");
        Assert.False(Game.Instance.isCheckingForUpdate);
    }

    [Fact]
    public void OfflineCheckShowsTheErrorAsALocalMessageOnly()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        // The check that ran at start is waited out first, so the message count below reflects
        // only the check started here.
        WaitForTheCheck();
        List<TextLine> messages = ZenmevelGUIManager.Instance.LocalMessages;
        // Index 0 is the newest message, and it is kept as a marker for counting what the check
        // adds.
        TextLine lastBefore = messages.Count > 0 ? messages[0] : null;

        Game.Instance.CheckForUpdates(MainCameraLogic.Instance);
        Assert.True(Game.Instance.isCheckingForUpdate);
        WaitForTheCheck();
        GameSession.Run("frames 2");

        // The messages added are the ones in front of the marker. For example, [A, B] becoming [N,
        // A, B] gives IndexOf(A) = 1. With no earlier messages, the whole count is used.
        int added = lastBefore == null ? messages.Count : messages.IndexOf(lastBefore);
        Assert.Equal(1, added);
        Assert.Equal(ColorMath.LightRed, messages[0].InnerColor);
        // The message must hold a colour tag followed by a non-empty error text.
        Assert.Matches(@":\[#ffffff\] \S", messages[0].DrawnText);
        Assert.Empty(Game.Instance.OfficialUpdates);
        Assert.Empty(Game.Instance.BetaUpdates);
        Assert.Empty(Game.Instance.UpdatesToDownload);
        Assert.Empty(Game.Instance.DownloadedUpdates);
        // The failed check must show no popup and must leave the game at the start screen with
        // empty update lists.
        Assert.False(Popup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);

        // With the setting off, no check starts at all.
        Game.Instance.GameSettings.AutomaticallyCheckForUpdates = false;
        try
        {
            Game.Instance.CheckForUpdates(MainCameraLogic.Instance);
            Assert.False(Game.Instance.isCheckingForUpdate);
        }
        finally
        {
            // The setting is turned back on, since the check above ran only because it was on.
            Game.Instance.GameSettings.AutomaticallyCheckForUpdates = true;
        }
    }

    [Fact]
    public void TheUpdateNoticeOpensTheUpdaterWhoseDownloadEndsAtTheMissingUpdater()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        WaitForTheCheck();
        string serverFolder = UpdateServerFolder();
        WithTheUpdateServerIn(serverFolder, () =>
        {
            // The server's list must give exactly one official update, with version 1028.
            Assert.Equal(1028, Assert.Single(Game.Instance.OfficialUpdates).VersionNumber);

            // The middle of the update notice, two rows under the quick-load slot (Game.MainMenuHud.cs
            // RenderMainMenuHUD).
            GameSession.Run("frames 2");
            // The y position is the window height minus the panel sprite height plus 71. With a
            // height of 768 and a sprite 100 high, this clicks at (539, 739).
            MenuUi.ClickAt(539, Game.Instance.ActualHeight - Game.Instance.imgPanelSmallShort.SpriteHeight - 32 + 70 + 33);
            Assert.True(GameSession.ScreenShows("Update the game"));
            MenuUi.Click("Download the updates");

            string updates = Configuration.GetLocalApplicationDataFolder() + "updates/";
            Stopwatch watch = Stopwatch.StartNew();
            // The list file is written once the downloads end, so its appearance is what the wait
            // looks for, for up to 30 seconds.
            while (!File.Exists(updates + "updatelist.txt") && watch.Elapsed.TotalSeconds < 30)
                GameSession.Run("frames 1");
            // The downloaded zip must match the server's copy byte for byte, and the list must
            // name only that version.
            Assert.Equal(File.ReadAllBytes(Path.Combine(serverFolder, "1028.zip")), File.ReadAllBytes(updates + "1028.zip"));
            Assert.Equal("1028", File.ReadAllText(updates + "updatelist.txt"));
            // The game's catch reports the missing updater program in the message log.
            Assert.Contains(ZenmevelGUIManager.Instance.LocalMessages, m => m.DrawnText.Replace("\n", "").Contains("UDA/ZenmevelUpdater"));
        });
    }

    [Fact]
    public void AFailedUpdateDownloadDropsTheLaterUpdatesInsteadOfHandingThemToTheUpdater()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        WaitForTheCheck();
        // A list whose first update is missing on the server, so its download fails.
        string feed = Directory.CreateTempSubdirectory().FullName;
        File.Copy(Path.Combine(UpdateServerFolder(), "server.py"), Path.Combine(feed, "server.py"));
        File.Copy(Path.Combine(UpdateServerFolder(), "1028.zip"), Path.Combine(feed, "1028.zip"));
        File.WriteAllText(Path.Combine(feed, "TLFUpdatesList.xml"),
            "<updates><update>1028|http://updates.example/missing.zip</update><update>1029|http://updates.example/1028.zip</update></updates>");
        WithTheUpdateServerIn(feed, () =>
        {
            Assert.Equal(2, Game.Instance.OfficialUpdates.Count);
            GameSession.Run("frames 2");
            MenuUi.ClickAt(539, Game.Instance.ActualHeight - Game.Instance.imgPanelSmallShort.SpriteHeight - 32 + 70 + 33);
            MenuUi.Click("Download the updates");
            Stopwatch watch = Stopwatch.StartNew();
            // The wait ends when no update is queued, no request is in flight and none is waiting
            // to be handed over, or after 30 seconds.
            while ((Game.Instance.UpdatesToDownload.Count > 0 || Game.Instance.UpdateWWW != null || Game.Instance.DownloadedUpdates.Count > 0) && watch.Elapsed.TotalSeconds < 30)
                GameSession.Run("frames 1");

            string updates = Configuration.GetLocalApplicationDataFolder() + "updates/";
            // The second update must not be kept, and no list may be written for the updater when
            // an earlier download failed.
            Assert.False(File.Exists(updates + "1029.zip"));
            Assert.False(File.Exists(updates + "updatelist.txt"));
        });
        Directory.Delete(feed, true);
    }
}

public class MenuQuitTests
{
    [Fact]
    public void EscapeMenuQuitGoesToTheMainMenuAndItsQuitEndsTheProgram()
    {
        GameSession.NewGame();
        // A new game moves the run out of the start screen, which the quit steps then reverse.
        Assert.NotEqual(RunStatus.GameStart, Game.Instance.RunStatus);
        MenuUi.CloseWindows();
        // The escape menu refuses to open within 200 ms of a window closed by Escape, and a story
        // page still up takes the first Escape, so the player presses again.
        for (int i = 0; i < 5 && !EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame; i++)
        {
            System.Threading.Thread.Sleep(250);
            GameSession.Run("key Escape", "frames 3");
        }
        Assert.True(EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame, string.Join("\n", GameSession.Screen()));
        MenuUi.Click("Exit");
        MenuUi.Click("Quit to main menu");
        Assert.True(GameSession.ScreenShows("Did you save your game?"));
        // Quit confirms leaving without saving. The wait and the loop of up to 300 frames let the
        // game get back to its start screen.
        MenuUi.Click("Quit");
        MenuUi.WaitOutPopupBlock();
        for (int i = 0; i < 300 && Game.Instance.RunStatus != RunStatus.GameStart; i++)
            GameSession.Run("frames 1");
        Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
        // The menu is drawn again once the move out of the game has played.
        GameSession.ToMainMenu();
        Assert.True(GameSession.ScreenShows(Game.Instance.CurrentLocalPlayerProfile.ProfileName));

        // The main menu's Quit button asks the player to end the program.
        Type steam = typeof(Game).Assembly.GetType("SteamworksController");
        FieldInfo steamIsRunning = steam.GetField("IsRunning", BindingFlags.Public | BindingFlags.Static);
        bool steamWasRunning = (bool)steamIsRunning.GetValue(null);
        try
        {
            // With a height of 768 this clicks at (56, 543).
            MenuUi.ClickMainMenuIcon(-8, 260);
            Assert.True(Application.QuitRequested);
        }
        finally
        {
            // The other tests go on in this process.
            typeof(Application).GetProperty("QuitRequested").GetSetMethod(true).Invoke(null, new object[] { false });
            // Quitting shut the sign-in service down; it is started again as at launch.
            if (steamWasRunning && !(bool)steamIsRunning.GetValue(null))
                steam.GetMethod("Initialize", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
        }
    }
}

public class MenuCreditsTests
{
    [Fact]
    public void CreditsShowAndScrollAndEscapeClosesThem()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        try
        {
            // With a height of 768 this clicks at (282, 585).
            MenuUi.ClickMainMenuIcon(218, 218);
            Assert.True(CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(GameSession.ScreenShows("Programming"));
            float start = MenuUi.YOf("Alpha testers");
            GameSession.Run("frames 120");
            // After 120 frames the same caption must be higher on the screen than before, which
            // shows the credits scrolling up.
            Assert.True(MenuUi.YOf("Alpha testers") < start);
            GameSession.Run("key Escape", "frames 3");
            Assert.False(CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            // Once the window has closed, the credits text must no longer be drawn.
            Assert.False(GameSession.ScreenShows("Alpha testers"));
        }
        finally
        {
            MenuUi.CloseWindows();
        }
    }
}

public class MenuScreenshotTests
{
    [Fact]
    public void ScreenshotKeyWritesAStampedPng()
    {
        GameSession.ToMainMenu();
        MenuUi.CloseWindows();
        string folder = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
        // The screenshot folder may not exist before the first screenshot, so an empty list stands
        // for no earlier files.
        List<string> before = Directory.Exists(folder) ? new List<string>(Directory.GetFiles(folder)) : new List<string>();
        // The key pressed is the first keyboard key of the screenshot binding, so the test follows
        // the current settings.
        KeyCode key = Game.Instance.GameSettings.Bindings.Bindings[KeyBind.TakeScreenshot].KeyboardKey1;
        List<string> made = new List<string>();
        try
        {
            GameSession.Run("key " + key, "frames 2");
            // New files are found by comparing the folder with its earlier contents, and exactly
            // one must appear.
            foreach (string file in Directory.GetFiles(folder))
                if (!before.Contains(file))
                    made.Add(file);
            Assert.Single(made);
            // The name must follow the pattern Screenshot_ with a four-digit year, then two-digit
            // fields separated by dashes and an underscore, and then .png.
            Assert.Matches(@"^Screenshot_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", Path.GetFileName(made[0]));
            byte[] png = File.ReadAllBytes(made[0]);
            // A file shorter than four bytes makes the indexing throw, and the test fails there.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, new byte[] { png[0], png[1], png[2], png[3] });
        }
        finally
        {
            // Only the files this test made are deleted, and screenshots from before the test are
            // left alone.
            foreach (string file in made)
                File.Delete(file);
        }
    }
}

