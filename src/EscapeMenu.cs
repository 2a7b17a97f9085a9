/*
 * A single pause-menu window with two pages: the outer menu and an exit submenu. SubclassInit
 * builds a button list for each page, and SetMenuDisplay shows one page's list and rebuilds
 * keyboard navigation for it. Before each render, SubclassPreRender switches the conditional
 * buttons on or off, stacks the visible ones vertically, sizes and places the window, and
 * refreshes the cached status text. SubclassCustomRender then draws that text in a panel at the
 * bottom-right of the screen. Showing is suppressed at game start, while a multi-stage process
 * runs, and for 200 ms after a Cancel key press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EscapeMenu : AbstractZenmevelWindow
{
	/// <summary>
	/// The values double as indices into MenuDisplayControls through an (int) cast, so their order
	/// must match the page lists filled in SubclassInit.
	/// </summary>
	public enum EscapeMenuDisplay
	{
		OuterMenu,
		ExitMenu,
		Length
	}
	/// <summary>
	/// Created eagerly; the constructor is private, so every delegate below reaches the menu
	/// through this field.
	/// </summary>
	public static EscapeMenu Instance = new EscapeMenu();
	public const int WindowPaddingHorizontal = 24;
	private ZenmevelButton btnBackToOuter;
	private ZenmevelButton btnSave;
	private ZenmevelButton btnLoad;
	private ZenmevelButton btnNotificationHistory;
	private ZenmevelButton btnExit;
	private EscapeMenu.EscapeMenuDisplay menuDisplay = EscapeMenu.EscapeMenuDisplay.OuterMenu;
	private ZenmevelButton btnManagePlayers = null;
	private ZenmevelButton btnToggleMultiplayer = null;
	/// <summary>
	/// In ironman mode this saves straight to the ironman autosave name instead of opening the save
	/// window; SubclassPreRender relabels the button to match.
	/// </summary>
	private static ZenmevelButtonClickDelegate onSaveClicked = new ZenmevelButtonClickDelegate((bool a) =>
	{
		if (World.Instance.IsIronman)
		{
			SaveGameWindow.Instance.DoSave(World.Instance.AutosaveIronmanName, false, true);
		}
		else
		SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
	}
	);
	private static ZenmevelButtonClickDelegate onLoadClicked = new ZenmevelButtonClickDelegate((bool a) => {
		LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
	});
	/// <summary>
	/// Hides this menu so the logbook takes its place rather than stacking on top of it.
	/// </summary>
	private static ZenmevelButtonClickDelegate onLogbookClicked = new ZenmevelButtonClickDelegate((bool a) => {
		LogbookWindow.Instance.Show();
		Instance.ShouldBeDrawnNextGUIFrame = false;
	});
	/// <summary>
	/// Unlike the logbook and settings buttons, this leaves the escape menu open.
	/// </summary>
	private static ZenmevelButtonClickDelegate onNotificationHistoryClicked = new ZenmevelButtonClickDelegate((bool a) => {
		NotificationHistoryWindow.Instance.Show(RaceType.None, "", NotificationHistoryWindow.CameFromType.SolarMap);
	});
	private static ZenmevelButtonClickDelegate onSettingsClicked = new ZenmevelButtonClickDelegate((bool a) => {
		Instance.ShouldBeDrawnNextGUIFrame = false;
		SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
	});
	private static ZenmevelButtonClickDelegate onAchievementsClicked = new ZenmevelButtonClickDelegate((bool a) => {
		Instance.ShouldBeDrawnNextGUIFrame = false;
		AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.Achievements);
	});
	private static ZenmevelButtonClickDelegate onExitClicked = new ZenmevelButtonClickDelegate((bool a) => {
		Instance.SetMenuDisplay(EscapeMenu.EscapeMenuDisplay.ExitMenu);
	});
	private static ZenmevelButtonClickDelegate onBackToGameClicked = new ZenmevelButtonClickDelegate((bool a) => {
		Instance.ShouldBeDrawnNextGUIFrame = false;
	});
	/// <summary>
	/// Asks for confirmation first: the first callback quits to the main menu, and the second opens
	/// the save window and hides this menu instead.
	/// </summary>
	private static ZenmevelButtonClickDelegate onQuitToMainMenuClicked = new ZenmevelButtonClickDelegate((bool a) => {
		ConfirmPopup.Instance.Show(Language.Current.GetValue("ExitDidYouSave_Header"), Language.Current.GetValue("ExitDidYouSave_Text"), new ZenmevelButtonClickDelegate((bool b) => {
			EscapeMenu.HandleQuit(false);
		}), new ZenmevelButtonClickDelegate((bool c) => {
			SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
			Instance.ShouldBeDrawnNextGUIFrame = false;
		}), Language.Current.GetValue("ExitDidYouSave_Yes"), Language.Current.GetValue("ExitDidYouSave_No"));
	});
	/// <summary>
	/// Same confirmation flow as quitting to the main menu, but the first callback passes true so
	/// HandleQuit exits to the OS.
	/// </summary>
	private static ZenmevelButtonClickDelegate onExitToOSClicked = new ZenmevelButtonClickDelegate((bool a) => {
		ConfirmPopup.Instance.Show(Language.Current.GetValue("ExitDidYouSave_Header"), Language.Current.GetValue("ExitDidYouSave_Text"), new ZenmevelButtonClickDelegate((bool b) => {
			EscapeMenu.HandleQuit(true);
		}), new ZenmevelButtonClickDelegate((bool c) => {
			SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
			Instance.ShouldBeDrawnNextGUIFrame = false;
		}), Language.Current.GetValue("ExitDidYouSave_Yes"), Language.Current.GetValue("ExitDidYouSave_No"));
	});
	private static ZenmevelButtonClickDelegate onBackToOuterClicked = new ZenmevelButtonClickDelegate((bool a) => {
		Instance.SetMenuDisplay(EscapeMenu.EscapeMenuDisplay.OuterMenu);
	});
	/// <summary>
	/// One control list per page. A control may appear in more than one list; visibility is
	/// switched per list by SetMenuDisplay.
	/// </summary>
	private List<AbstractZenmevelControl>[] MenuDisplayControls = new List<AbstractZenmevelControl>[2];
	/// <summary>
	/// Cleared and refilled on each pre-render with only the visible controls of the current page;
	/// these are the controls that get stacked and sized.
	/// </summary>
	private List<AbstractZenmevelControl> workingButtons = new List<AbstractZenmevelControl>();
	/// <summary>
	/// The status strings are cached with their measured sizes so text is only re-measured when it
	/// changes; a Width of 0 means not yet measured.
	/// </summary>
	private string gameStatusString = "";
	private ZenmevelSize gameStatusSize = ZenmevelSize.ZeroZeroInstance;
	private string listeningStatusString = "";
	private ZenmevelSize listeningStatusSize = ZenmevelSize.ZeroZeroInstance;
	/// <summary>
	/// Starts one minute in the past so the 200 ms Cancel guard in Show cannot block the first
	/// opening.
	/// </summary>
	public DateTime LastTimeAWindowCanceled = DateTime.Now.AddMinutes(-1.0);
	
	private EscapeMenu()
	{
		this.AllowsDragging = false;
		this.IsWindowBackgroundDrawn = true;
	}
	
	protected override void SubclassReinitializeForNewGame()
	{
	}
	
	/// <summary>
	/// Hides every control on every page, then shows only the chosen page. menuDisplay must be
	/// assigned before SetKeyboardNavigationMap, which reads it. It needs the lists built by
	/// SubclassInit, because an unfilled slot is null.
	/// </summary>
	public void SetMenuDisplay(EscapeMenu.EscapeMenuDisplay MenuDisplay)
	{
		this.menuDisplay = MenuDisplay;
        this.FadeInAmount = 1f;
		for (int i = 0; i < this.MenuDisplayControls.Length; i++)
		{
			List<AbstractZenmevelControl> pageControls = this.MenuDisplayControls[i];
			for (int j = 0; j < pageControls.Count; j++)
			{
				pageControls[j].IsVisible = false;
			}
		}
		List<AbstractZenmevelControl> selectedPageControls = this.MenuDisplayControls[(int)MenuDisplay];
		for (int k = 0; k < selectedPageControls.Count; k++)
		{
			selectedPageControls[k].IsVisible = true;
		}
		this.SetKeyboardNavigationMap();
	}
	
	/// <summary>
	/// Resets the keyboard selection to column 0, row 0, which is the first button of the page.
	/// </summary>
	private void SetKeyboardNavigationMap()
	{
		this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
		this.KeyboardNavigationMap.SetColumnManually(0);
		this.KeyboardNavigationMap.SetRowManually(0);
	}
	
	/// <summary>
	/// Each button is 240 by 40. The outer page gets eight buttons and the exit page two. The loop
	/// then adds the shared back button to every page from index 1 upward, which leaves only the
	/// outer page without it.
	/// </summary>
	protected override void SubclassInit()
	{
		for (int i = 0; i < this.MenuDisplayControls.Length; i++)
		{
			this.MenuDisplayControls[i] = new List<AbstractZenmevelControl>();
		}
		int subwindowWidth = 240;
		int subwindowHeight = 40;
		this.MenuDisplayControls[0].Add(this.btnSave = (ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_SaveGame"), BitmapFontType.ZektonWhiteBold, onSaveClicked));
		this.MenuDisplayControls[0].Add(this.btnLoad = (ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("MainMen_btnLoadSavegame"), BitmapFontType.ZektonWhiteBold, onLoadClicked));
		this.MenuDisplayControls[0].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("MainMen_btnShowYourLogbook"), BitmapFontType.ZektonWhiteBold, onLogbookClicked));
		this.MenuDisplayControls[0].Add(this.btnNotificationHistory = (ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("MainMen_btnNotificationHistory"), BitmapFontType.ZektonWhiteBold, onNotificationHistoryClicked));
		this.MenuDisplayControls[0].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("MainMen_btnSetting"), onSettingsClicked));
		this.MenuDisplayControls[0].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("MainMen_btnAchievements"), onAchievementsClicked));
		this.MenuDisplayControls[0].Add(this.btnExit = (ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_btnExit"), onExitClicked));
		this.MenuDisplayControls[0].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_btnBackToGame"), onBackToGameClicked));
		this.MenuDisplayControls[1].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_System_Quit"), onQuitToMainMenuClicked));
		this.MenuDisplayControls[1].Add((ZenmevelButton)this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_System_ExitToOS"), onExitToOSClicked));
		this.btnBackToOuter = this.AddButton(subwindowWidth, subwindowHeight, Language.Current.GetValue("EscapeMen_btnBackToEscapeMenu"), onBackToOuterClicked);
		for (int j = 1; j < 2; j++)
		{
			this.MenuDisplayControls[j].Add(this.btnBackToOuter);
		}
		// Hides the exit page's controls, which start out visible after AddButton.
		this.SetMenuDisplay(EscapeMenu.EscapeMenuDisplay.OuterMenu);
	}
	
	public override void PerformPreGUILogic()
	{
		// Forces the menu closed if it is already open when game start or a multi-stage process
		// begins.
		if (GetShouldNotShow()) this.ShouldBeDrawnNextGUIFrame = false;
	}
	
	private static bool GetShouldNotShow() {
		bool shouldNotShow = Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None;
		return shouldNotShow;
	}
	
	/// <summary>
	/// Stops and clears the ambient track, always reopens on the outer page, and writes the local
	/// player profile to disk each time the menu is shown.
	/// </summary>
	protected override void SubclassPreShow()
	{
		if (GetShouldNotShow()) return;
		if (Game.Instance.currentAmbientTrack != null)
		{
			Game.Instance.currentAmbientTrack.Destroy();
			Game.Instance.currentAmbientTrack = null;
		}
		this.SetMenuDisplay(EscapeMenu.EscapeMenuDisplay.OuterMenu);
		Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
	}
	
	protected override bool SubclassPreRender()
	{
		// Returns false instead of the base result whenever the menu must not appear.
		if (GetShouldNotShow()) return false;
		List<AbstractZenmevelControl> pageControls = this.MenuDisplayControls[(int)this.menuDisplay];
		// The Contains check keeps conditional buttons hidden while another page is active;
		// otherwise this per-frame assignment would undo SetMenuDisplay. Visible and enabled are
		// always set together.
		this.btnNotificationHistory.IsEnabled = (this.btnNotificationHistory.IsVisible = (pageControls.Contains(this.btnNotificationHistory) && GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled()));
		this.btnExit.IsEnabled = (this.btnExit.IsVisible = (pageControls.Contains(this.btnExit) && !World.Instance.IsIronman));
		this.btnLoad.IsEnabled = (this.btnLoad.IsVisible = (pageControls.Contains(this.btnLoad) && !World.Instance.IsIronman));
		this.btnSave.SetText(World.Instance.IsIronman ? Language.Current.GetValue("EscapeMen_SaveAndQuit") : Language.Current.GetValue("EscapeMen_SaveGame"));
		if (this.btnToggleMultiplayer != null && this.btnManagePlayers != null)
		{
			this.btnManagePlayers.IsEnabled = (this.btnManagePlayers.IsVisible = (World.Instance.IsMultiplayer && pageControls.Contains(this.btnManagePlayers) && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost));
			this.btnToggleMultiplayer.IsEnabled = (this.btnToggleMultiplayer.IsVisible = (pageControls.Contains(this.btnToggleMultiplayer) && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost));
			if (this.btnToggleMultiplayer.IsVisible)
				if (World.Instance.IsMultiplayer)
			this.btnToggleMultiplayer.SetText(string.Format(Language.Current.GetValue("btnToggleMultiplayer_On"), Game.Instance.GameSettings.NetworkPort));
			else
				this.btnToggleMultiplayer.SetText(Language.Current.GetValue("btnToggleMultiplayer_Off"));
		}
		// Only the visible controls are laid out, so hidden buttons leave no gap. The outer page
		// always has unconditional buttons, so the list is never empty there.
		this.workingButtons.Clear();
		for (int i = 0; i < pageControls.Count; i++)
		{
			if (pageControls[i].IsVisible)
				this.workingButtons.Add(pageControls[i]);
		}
		// The last visible control supplies both the window width and the left margin.
		AbstractZenmevelControl c = this.workingButtons[this.workingButtons.Count - 1];
		// Example: with a width of 240, the margin is 100 - 240 = -140, which is clamped to 30;
		// with a width of 50, the margin stays at 50.
		int leftMargin = 100;
		leftMargin -= Mathf.CeilToInt(c.childBounds.width);
		if (leftMargin < 30)
		{
			leftMargin = 30;
		}
		// Example: three 40-high buttons land at y = 0, 44 and 88, and totalHeight ends at 132,
		// which includes a trailing 4-pixel gap.
		float totalHeight = 0f;
		for (int i = 0; i < this.workingButtons.Count; i++)
		{
			AlignButton(this.workingButtons[i], 0f, ref totalHeight);
		}
		this.SetWidth(Mathf.CeilToInt(c.childBounds.width));
		this.SetHeight(Mathf.CeilToInt(totalHeight));
		this.SetX(leftMargin);
		// Centres the window vertically on the screen.
		this.SetY(Mathf.RoundToInt((Game.Instance.ActualHeight - this.windowBoxBounds.height) / 2f));
		// Status text is only rebuilt while no loading window is shown, and SubclassCustomRender
		// uses the same test before drawing it.
		if (!LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			// The arguments fill the localized template by position, so their order must match the
			// "GameStatus" entry. A missing difficulty shows as "???".
			string gameStatus = string.Format(
				Language.Current.GetValue("GameStatus"),
				World.Instance.DifficultyCombat == null ? "???" : World.Instance.DifficultyCombat.JustTheName,
				Game.Instance.CurrentLocalPlayerProfile.ProfileName,
				"",
				Configuration.ToHoursAndMinutesString((int)World.Instance.SolarMapRelativeSeconds),
				0,
				Configuration.ToHoursAndMinutesString((int)World.Instance.CampaignRealSecondsPlayed),
				Configuration.GetStringForSolarMonths(World.Instance.SolarMonths, false),
				World.Instance.SolarMonths.ToString("#,##0.#"),
				Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths).ToString("#,##0.#"),
				World.Instance.DifficultyStrategic == null ? "???" : World.Instance.DifficultyStrategic.JustTheName);
			// Measures again only on the first pass or when the text differs from the cached
			// string.
			if (this.gameStatusSize.Width == 0 || gameStatus != this.gameStatusString)
			{
				this.gameStatusString = gameStatus;
				this.gameStatusSize = Game.Instance.renderer.MeasureSpriteText(this.gameStatusString, BitmapFontType.ZektonWhiteBold, 13f);
			}
			string listeningStatus;
			// Stays empty unless this process is the host of a multiplayer world; an empty string
			// hides the second line in SubclassCustomRender.
			if (Game.Instance.ProcessMode != ProcessMode.SinglePlayerOrMultiplayerHost || !World.Instance.IsMultiplayer)
				listeningStatus = "";
			else
			{
				if (NetworkServerWrapper.Instance.IsServerRunning)
					listeningStatus = string.Format(Language.Current.GetValue("ServerListeningStatus_Listening"), Game.Instance.GameSettings.NetworkPort);
				else
					listeningStatus = string.Format(Language.Current.GetValue("ServerListeningStatus_NotListening"), Game.Instance.GameSettings.NetworkPort);
			}
			if (this.listeningStatusSize.Width == 0 || listeningStatus != this.listeningStatusString)
			{
				this.listeningStatusString = listeningStatus;
				this.listeningStatusSize = Game.Instance.renderer.MeasureSpriteText(this.listeningStatusString, BitmapFontType.ZektonWhiteBold, 13f);
			}
		}
		return base.SubclassPreRender();
	}
	
	/// <summary>
	/// The panel is as wide as the wider line; a second line adds 4 px plus its height. Example:
	/// lines of 300x13 and 200x13 give a 300x30 panel placed at (ActualWidth - 310, ActualHeight -
	/// 40), 10 px in from the corner.
	/// </summary>
	protected override void SubclassCustomRender(UnityRenderer R)
	{
		if (!LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			int panelWidth = this.gameStatusSize.Width;
			int panelHeight = this.gameStatusSize.Height;
			if (this.listeningStatusString != "")
			{
				if (this.listeningStatusSize.Width > panelWidth)
					panelWidth = this.listeningStatusSize.Width;
				panelHeight += 4 + this.listeningStatusSize.Height;
			}
			int x = Game.Instance.ActualWidth - panelWidth - 10;
			int y = Game.Instance.ActualHeight - panelHeight - 10;
			Game.Instance.renderer.Draw9PartSprite(Game.defPanelTextWhite, x, y, panelWidth, panelHeight, true, DrawIn.ScreenUnits, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), DrawLayer.PreGUI_Popups);
			Game.Instance.renderer.DrawSpriteText(this.gameStatusString, x, y, 13f, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), BitmapFontType.ZektonWhiteBold, SpriteText.Alignment_Type.Right, DrawIn.ScreenUnits, DrawLayer.PreGUI_Popups);
			if (this.listeningStatusString != "")
				Game.Instance.renderer.DrawSpriteText(this.listeningStatusString, x, y + 4 + this.gameStatusSize.Height, 13f, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), BitmapFontType.ZektonWhiteBold, SpriteText.Alignment_Type.Right, DrawIn.ScreenUnits, DrawLayer.PreGUI_Popups);
		}
	}
	
	/// <summary>
	/// Places the control at the given x and y, then advances y by its height plus a 4-pixel gap
	/// for the next control.
	/// </summary>
	private static void AlignButton(AbstractZenmevelControl ButtonToBeAligned, float ButtonX, ref float ButtonY)
	{
		ButtonToBeAligned.childBounds.x = ButtonX;
		ButtonToBeAligned.childBounds.y = ButtonY;
		ButtonY += ButtonToBeAligned.childBounds.height + 4;
	}
	
	/// <summary>
	/// Shuts down both network roles, then cancels pending ability uses so the quit request is
	/// queued on its own.
	/// </summary>
	private static void HandleQuit(bool ExitToOS)
	{
		NetworkClientWrapper.Instance.ShutDown(ExitToOS);
		NetworkServerWrapper.Instance.ShutDown(ExitToOS);
		QueuedAbilityUse quitAbilityUse = QueuedAbilityUse.Create(ExitToOS ? AbilityType.QuitGameAndExitToOS : AbilityType.QuitGame);
		Game.Instance.CancelAllQueuedAbilityUses();
		Game.Instance.QueueAbilityUse(quitAbilityUse);
	}
	
	/// <summary>
	/// Puts each button in column 0, with the row taken from its index in the page list. Non-button
	/// controls leave a gap in the rows, and hidden buttons are still added.
	/// </summary>
	private WindowKeyNavigationMap GetKeyboardNavigationMap()
	{
		WindowKeyNavigationMap result = WindowKeyNavigationMap.Create();
		List<AbstractZenmevelControl> pageControls = this.MenuDisplayControls[(int)this.menuDisplay];
		for (int i = 0; i < pageControls.Count; i++)
		{
			if (pageControls[i] is ZenmevelButton)
				result.AddControl(pageControls[i], 0, i, 1, 1, false);
		}
		return result;
	}
	
	/// <summary>
	/// Only Cancel is handled, and its time is recorded for Show. On the exit page, where the back
	/// button is usable, Cancel goes to that button and returns to the outer page; on the outer
	/// page it closes the menu. It returns false only before SubclassInit has created the back
	/// button.
	/// </summary>
	protected override bool CustomHandleKeyboard(KeyBind Bind)
	{
		if (Bind != KeyBind.Cancel)
		{
		}
		else
		{
			this.LastTimeAWindowCanceled = DateTime.Now;
			if (this.btnBackToOuter != null)
			{
				if (this.btnBackToOuter.IsEnabled && this.btnBackToOuter.IsVisible)
					ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = this.btnBackToOuter;
				else
					ShouldBeDrawnNextGUIFrame = false;
				return true;
			}
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Example: a Cancel at time t followed by Show at t + 150 ms gives Now - 200 ms = t - 50 ms,
	/// which is at or before t, so the call is ignored.
	/// </summary>
	public void Show()
	{
		if (GetShouldNotShow()) return;
		if (DateTime.Now.AddMilliseconds(-200.0) <= this.LastTimeAWindowCanceled)
			return;
		this.ShouldBeDrawnNextGUIFrame = true;
	}
}
