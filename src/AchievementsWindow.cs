/*
 * Builds and shows a window that lists every displayable achievement in a grid, marking completed
 * ones and, when Steam is running, whether Steam also records them. SubclassInit builds the grid
 * headers, a summary label and an OK button once. It registers the grid and label as controls of
 * the Achievements tab. Show or a tab switch hides all tab controls, reveals the chosen tab's
 * controls and rebuilds the grid rows from the game settings. The Steam column is added in both
 * the header and each data row only while SteamworksController.IsRunning is true, so the two
 * checks must agree.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementsWindow : AbstractZenmevelWindow
{
	public static AchievementsWindow Instance = new AchievementsWindow();

	#region classes
	/// <summary>
	/// Per-achievement row data gathered before the grid is filled; Icon is fixed at construction
	/// from Complete, so changing Complete later does not change the icon.
	/// </summary>
	public class AchievementStatus
	{
		public Achievement Achievement;
		public GameImage Icon;
		public bool Complete, SteamComplete;
		public DateTime CompletionDate;

		public AchievementStatus(bool Complete, DateTime CompletionDate, bool SteamComplete ,Achievement Achievement)
		{
			this.Achievement = Achievement;
			this.Complete = Complete;
			this.CompletionDate = CompletionDate;
			this.SteamComplete = SteamComplete;
			this.Icon = this.Complete ? Achievement.OnImage : Achievement.OffImage;
		}
	}
	#endregion

	/// <summary>
	/// Length is not a tab; it counts the tabs and sizes tabButtons and the SubclassInit title
	/// loop.
	/// </summary>
	public enum AchievementsWindowTab
	{
		Achievements,

		Length
	}

	const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;
	const int GRID_HEIGHT = 600;
	const AchievementsWindowTab DEFAULT_TAB = AchievementsWindowTab.Achievements;

	AchievementsWindowTab currentTab = AchievementsWindowTab.Achievements;
	readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)AchievementsWindowTab.Length];
	/// <summary>
	/// Maps each tab to the controls registered under it, so tab switches can hide every control
	/// and then show just one tab's list.
	/// </summary>
	Dictionary<AchievementsWindowTab,List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>>();
	/// <summary>
	/// Target list for AddControlToCurrentTab; set by StartAddingControlsToTab, which must run
	/// first so the dictionary entry exists.
	/// </summary>
	AchievementsWindowTab tabCurrentlyAddingControlsTo = AchievementsWindowTab.Achievements;

	ZenmevelGrid achievementsGrid = null;
	ZenmevelLabel achievementsSummaryLabel = null;

	ZenmevelButton closeButton = null;

	AchievementsWindow()
	{
		AllowsDragging = false;
		SuppressesGameHUD = true;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

	void SwitchToTab(AchievementsWindowTab NewTab, bool IsForPreShow)
	{
		// IsForPreShow forces the refresh even when NewTab is already current, so the highlight
		// and grid are rebuilt on first display.
		if (currentTab != NewTab || IsForPreShow)
		{
			tabButtons[(int)currentTab].RevertTextColorToDefault();
			currentTab = NewTab;
			tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;

			HideAllTabSpecificElements();
			ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
			ShowElementsForTab(currentTab);
		}
	}

	void StartAddingControlsToTab(AchievementsWindowTab Tab)
	{
		tabCurrentlyAddingControlsTo = Tab;
		if ( tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo) == false)
			tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
		// Starts a new alternate content block in the unioned area, so each tab's controls share
		// the same screen region.
		StartNewAlternateContentForUnionedArea();
	}

	void AddControlToCurrentTab(AbstractZenmevelControl Control)
	{
		tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
	}

	void HideAllTabSpecificElements()
	{
		//hide all
		foreach (KeyValuePair<AchievementsWindowTab, List<AbstractZenmevelControl>> kv in tabSpecificControls)
			foreach (AbstractZenmevelControl control in kv.Value)
				control.IsVisible = false;
	}

	void ShowElementsForTab(AchievementsWindowTab Tab)
	{
		List<AbstractZenmevelControl> tabSpecificControlList;
		// The indexer throws if no controls were ever registered for Tab; SubclassInit registers
		// the Achievements tab.
		tabSpecificControlList = tabSpecificControls[Tab];

		foreach (AbstractZenmevelControl control in tabSpecificControlList)
			control.IsVisible = true;

		switch (Tab)
		{
			// The grid is rebuilt on every show, so completions earned since the last show appear
			// without reinitialising.
			case AchievementsWindowTab.Achievements:
				PopulateAchievementsGrid();
				break;
		}
	}

	protected override void SubclassInit()
	{
		ZenmevelLabel achievementsTitle = null;
		BeginRow();
		// Adds one title label per tab; only the last label is kept in achievementsTitle and
		// centred at the end of SubclassInit.
		for (AchievementsWindowTab Tab = 0; Tab < AchievementsWindowTab.Length; Tab++)
		{
			AchievementsWindowTab tab = Tab;
			achievementsTitle = AddLabel(120, 26, Language.Current.GetValue("AchievementsWindowTab_" + Tab.ToString()), BitmapFontType.ZektonWhiteBold,13f);
		}
		EndRow();
		EndLayoutHorizontalSectionAndStartAnother();

		BeginUnionedArea();

		StartAddingControlsToTab(AchievementsWindowTab.Achievements);
		// With Steam running this is 90+2+90+2+68+2+190+2+320 = 766; without it, 674.
		int achievementsWidth = 90 /*time*/ + 2 + (SteamworksController.IsRunning ? 90+2 : 0) + 68 /*icon*/ + 2 + 190 + 2 + 320; // this should be the sum of the column widths below
		AddControlToCurrentTab(achievementsGrid = AddZenmevelGrid(achievementsWidth, GRID_HEIGHT));

		ZenmevelGridColumnDefinition columnDefinition;

		ZenmevelGridRow headerRow = achievementsGrid.AddRow();
		// Header row height ranges from 20 to 60, the constant being 20.
		headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
		headerRow.MaximumHeight = 60;

		//date
		ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Complete"), true);
		cell.ForegoundColor = ColorMath.LightYellow;
		cell.BackgroundColor = Color.black;
		columnDefinition = achievementsGrid.AddColumn();
		columnDefinition.MinimumWidth = 90;
		columnDefinition.MaximumWidth = 90;

		if(SteamworksController.IsRunning == true)
		{
			//steam
			cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Steam"), true);
			cell.ForegoundColor = ColorMath.LightYellow;
			cell.BackgroundColor = Color.black;
			columnDefinition = achievementsGrid.AddColumn();
			columnDefinition.MinimumWidth = 90;
			columnDefinition.MaximumWidth = 90;
		}

		//icon
		cell = headerRow.AddCell("", true);
		columnDefinition = achievementsGrid.AddColumn();
		columnDefinition.MinimumWidth = 68;
		columnDefinition.MaximumWidth = 68;

		//name
		cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Name"), true);
		cell.ForegoundColor = ColorMath.LightYellow;
		cell.BackgroundColor = Color.black;
		columnDefinition = achievementsGrid.AddColumn();
		columnDefinition.MinimumWidth = 190;
		columnDefinition.MaximumWidth = 190;

		//description
		cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Description"), true);
		cell.ForegoundColor = ColorMath.LightYellow;
		cell.BackgroundColor = Color.black;
		columnDefinition = achievementsGrid.AddColumn();
		columnDefinition.MinimumWidth = 320;
		columnDefinition.MaximumWidth = 320;

		AddControlToCurrentTab(achievementsSummaryLabel = AddLabel(achievementsWidth, MAXIMUM_HIGH_SCORES_TO_SHOW, "", BitmapFontType.ZektonWhiteBold,13f));

		// OK only hides the window; unlike the Cancel key it does not reopen the escape menu.
		closeButton = AddButton(200, 26, Language.Current.GetValue("OK"), delegate (bool a)
		{
			ShouldBeDrawnNextGUIFrame = false;
		});

		SetFromControls();

		// Runs after SetFromControls so Bounds.width reflects the laid-out window before the title
		// is centred in it.
		achievementsTitle.childBounds.x = Bounds.width / 2 - achievementsTitle.childBounds.width / 2;
		achievementsTitle.CenterHorizontally = true;
	}

	protected override void SubclassPreShow()
	{
		// Pins the close button to the bottom-right corner of the window bounds.
		closeButton.childBounds.y = Bounds.height - closeButton.childBounds.height;
		closeButton.childBounds.x = Bounds.width - closeButton.childBounds.width;
		CenterWindow();
	}

	protected override bool SubclassPreRender()
	{
		CenterWindow();
		return true;
	}

	#region methods
	public void Show(AchievementsWindowTab Tab)
	{
		// Does nothing if the window is already visible, so Tab is ignored in that case.
		if (ShouldBeDrawnNextGUIFrame == false)
		{
			if (HasInitialized == false)
				PreShow();

			ShouldBeDrawnNextGUIFrame = true;

			// Sets the tab directly instead of calling SwitchToTab, so tab button colours are not
			// touched here.
			currentTab = Tab;

			HideAllTabSpecificElements();
			ShowElementsForTab(currentTab);
		}
	}
	#endregion

	void PopulateAchievementsGrid()
	{
		// Starts clearing at row 1; row 0 is the header row built in SubclassInit.
		achievementsGrid.ClearRowCellContents(1, true);

		bool achievementComplete = false;
		bool hs_achievementComplete = false; // steam

		int numberOfCompletedAchievements = 0;
		int totalAchievements = 0;

		int bronzeAchievements = 0;
		int silverAchivements = 0;
		int goldAchivements = 0;

		int bronzeAchievementsAchieved = 0;
		int silverAchivementsAchieved = 0;
		int goldAchivementsAchieved = 0;
		
		List<AchievementStatus> sortedList = new List<AchievementStatus>();
		foreach (AchievementType achType in Achievement.AchievementTypesInDisplayOrder)
		{
			// Types in the display order that have no registered achievement are skipped silently.
			if (Achievement.Achievements.ContainsKey(achType) == false)
				continue;

			Achievement achievement = Achievement.Achievements[achType];

			if (achievement.IsToBeDisplayed == false)
				continue;

			achievementComplete = false;
			hs_achievementComplete = false;

			// Completion comes from the all-time statistics dictionary, whose value for the type
			// is the completion date used below.
			if (Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey(achievement.Type))
			{
				achievementComplete = true;
				numberOfCompletedAchievements++;
			}
			
			if (Game.Instance.GameSettings.CompletedAchievementsSteam.ContainsKey(achievement.Type))
				hs_achievementComplete = true;

			// Incomplete entries get DateTime.Now as a date, but the date cell is left blank for
			// them, so it is never shown.
			sortedList.Add(new AchievementStatus(achievementComplete, achievementComplete ? Game.Instance.GameSettings.AllTimeStatistics.Achievements[achievement.Type] : DateTime.Now, hs_achievementComplete, achievement));
			
			totalAchievements ++;
			switch (achievement.Level)
			{
				case AchievementLevel.Gold: 
					goldAchivements++;
					if (achievementComplete)
						goldAchivementsAchieved++;
					break;

				case AchievementLevel.Silver: 
					silverAchivements++;
					if (achievementComplete)
						silverAchivementsAchieved++;
					break;

				// Any level other than Gold or Silver is counted as bronze.
				default:
					bronzeAchievements++;
					if (achievementComplete)
						bronzeAchievementsAchieved++;
					break;
			}
		}

		// For example, 12 completed of 40 displayed gives "12/40 " followed by the localised total
		// text.
		achievementsSummaryLabel.SetText(numberOfCompletedAchievements+"/"+totalAchievements+" "+Language.Current.GetValue("Achievements_Header_Total"));

		ZenmevelGridRow dataRow;
		ZenmevelGridCell cell;

		// Cells are added in the same order as the header columns (date, Steam, icon, name,
		// description); a different order would misalign the columns.
		foreach (AchievementStatus status in sortedList)
		{
			dataRow = achievementsGrid.AddRow();
			dataRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
			dataRow.MaximumHeight = 200;

			cell = dataRow.AddCell(status.Complete ? status.CompletionDate.ToShortDateString() : "", BitmapFontType.ZektonWhiteBoldForParagraphsTight, 10f);
			if (status.Complete) cell.ForegoundColor = ColorMath.LightGreen;

			if (SteamworksController.IsRunning)
			{
				cell = dataRow.AddCell(status.SteamComplete ? Language.Current.GetValue( "Yes" ) : "", BitmapFontType.ZektonWhiteBoldForParagraphsTight, 10f);
			}

			cell = dataRow.AddCell(status.Icon);

			cell = dataRow.AddCell(status.Achievement.Name, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 11f);
			if (status.Complete) cell.ForegoundColor = ColorMath.LightGreen;

			cell = dataRow.AddCell(status.Achievement.Description, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 11f);
			if (status.Complete) cell.ForegoundColor = ColorMath.LightGreen;
		}
	}

	public void Close()
	{
		ShouldBeDrawnNextGUIFrame = false;
	}

	protected override bool CustomHandleKeyboard(KeyBind Bind)
	{
		if (Bind == KeyBind.Cancel)
		{
			Close();
			// At GameStart there is no escape menu to return to, so Cancel only closes the window.
			if ( Game.Instance.RunStatus != RunStatus.GameStart)
				EscapeMenu.Instance.Show();
			// Returning true marks the key as handled.
			return true;
		}

		return false;
	}
}
