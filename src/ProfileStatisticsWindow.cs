/*
 * Shows the current local profile's statistics as a two-column grid inside a popup, with Close and
 * View All Profiles buttons. SubclassInit fetches the stat labels once and builds one row per
 * label with an empty value cell. Every SubclassPreShow refetches the values into those cells,
 * sets the title from the profile name and lays out the buttons. There is a single tab, but hiding
 * and showing go through the same tab-control list used elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileStatisticsWindow : AbstractZenmevelWindow
{
	public static ProfileStatisticsWindow Instance = new ProfileStatisticsWindow();

	enum StatisticsWindowTab
	{
		PlayerSquadStats,

		Length
	}

	private const int GRID_HEIGHT = 395;

	ZenmevelGrid PlayerSquadStatsGrid = null;

    /// <summary>
    /// Filled once at init; its count fixes the number of data rows and drives the value loop in
    /// SubclassPreShow.
    /// </summary>
    readonly List<string> factionStatsLabels = new List<string>();
    /// <summary>
    /// Cleared and refilled on each PreShow; it must hold at least as many entries as
    /// factionStatsLabels, or the copy loop indexes past its end.
    /// </summary>
    readonly List<string> PlayerSquadStatsValues = new List<string>();

	ZenmevelButton closeButton = null;
	ZenmevelButton openProfilesButton = null;

	StatisticsWindowTab currentTab = StatisticsWindowTab.PlayerSquadStats;
	List<AbstractZenmevelControl> tabSpecificControls = new List<AbstractZenmevelControl>();

	ProfileStatisticsWindow()
	{
		IsPopupAndShouldPreventOtherInput = true;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}


	void SwitchToTab(StatisticsWindowTab NewTab)
	{
		// Returns early when the tab is unchanged, so the controls are not hidden and reshown.
		if (currentTab == NewTab)
			return;

		currentTab = NewTab;

		HideAllTabSpecificElements();
		ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
		ShowElementsForTab(currentTab);
	}

	protected override void SubclassInit()
	{
		SetSize(770, 530);
        Game.Instance.CurrentLocalPlayerProfile.PopulateLabels(factionStatsLabels, true, true);


        PlayerSquadStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT);
		tabSpecificControls.Add(PlayerSquadStatsGrid);
		PlayerSquadStatsGrid.DisableDrawingOfDividers = true;

		ZenmevelGridColumnDefinition columnDefinition;

		ZenmevelGridRow headerRow = PlayerSquadStatsGrid.AddRow();
		headerRow.MinimumHeight = 20;
		headerRow.MaximumHeight = 60;
		ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true);
		cell.ForegoundColor = ColorMath.LightYellow;
		cell.BackgroundColor = Color.black;
		columnDefinition = PlayerSquadStatsGrid.AddColumn();
		columnDefinition.MinimumWidth = 20;
		columnDefinition.MaximumWidth = 450;
		columnDefinition.Alignment = TextAlign.Right;

		cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true);
		cell.ForegoundColor = ColorMath.LightYellow;
		cell.BackgroundColor = Color.black;
		columnDefinition = PlayerSquadStatsGrid.AddColumn();
		columnDefinition.MinimumWidth = 140;
		columnDefinition.MaximumWidth = 240;
		columnDefinition.Alignment = TextAlign.Right;

		ZenmevelGridRow dataRow;
		for (int i = 0; i < factionStatsLabels.Count; i++)
		{
			dataRow = PlayerSquadStatsGrid.AddRow();
			dataRow.MinimumHeight = 20;
			dataRow.MaximumHeight = 200;
			// Column 0 gets the label and every other column gets an empty cell, which
			// SubclassPreShow later fills.
			for (int k = 0; k < PlayerSquadStatsGrid.ColumnDefinitions.Count; k++)
				if (k == 0)
					dataRow.AddCell(factionStatsLabels[i], false);
				else
					dataRow.AddCell("", false);
		}

		closeButton = AddButton(200, 26, Language.Current.GetValue("Close"), delegate (bool WasRightClick)
		{
			ShouldBeDrawnNextGUIFrame = false;
		});
		openProfilesButton = AddButton(200, 26, Language.Current.GetValue("ViewAllProfiles"), delegate (bool WasRightClick)
		{
			LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
		});

		CenterWindow();
	}
    protected override void SubclassPreShow()
	{
        ToolbarText = string.Format(Language.Current.GetValue("ProfileStatisticsHeader"), Game.Instance.CurrentLocalPlayerProfile.ProfileName);

        PlayerSquadStatsValues.Clear();
        Game.Instance.CurrentLocalPlayerProfile.PopulateValues(PlayerSquadStatsValues, true, false, true, false);
        for (int i = 0; i < factionStatsLabels.Count; i++)
        {
            // Row i+1 because row 0 is the header; column 1 is the value column.
            PlayerSquadStatsGrid.Rows[i + 1].Cells[1].Text = PlayerSquadStatsValues[i];
        }

        // Two buttons with a 4-pixel gap are centred together: if Bounds.width is 770 and each
        // button is 200 wide, the total is 404, Close goes at x = 183 and the other at 387.
        float closeOpenProfilesWidth = closeButton.childBounds.width + 4f + openProfilesButton.childBounds.width;
        // Raised by ToolbarHeight so the buttons sit above the bottom edge.
        closeButton.childBounds.y = Bounds.height - closeButton.childBounds.height - ToolbarHeight;
		closeButton.childBounds.x = (Bounds.width - closeOpenProfilesWidth) / 2f;
		openProfilesButton.childBounds.y = closeButton.childBounds.y;
		openProfilesButton.childBounds.x = closeButton.childBounds.xMax + 4f;

		CenterWindow();
	}

	public void Show()
	{
		// Only acts when hidden; if not yet initialised, PreShow runs first so the grid values and
		// layout are ready.
		if (ShouldBeDrawnNextGUIFrame == false)
		{
			if (HasInitialized == false)
				PreShow();

			ShouldBeDrawnNextGUIFrame = true;

			HideAllTabSpecificElements();
			ShowElementsForTab(currentTab);
		}
	}

	void HideAllTabSpecificElements()
	{
		//hide all
		foreach (AbstractZenmevelControl control in tabSpecificControls)
			control.IsVisible = false;
	}

	void ShowElementsForTab(StatisticsWindowTab Tab)
	{
		// The grid is placed at the top of the content area, 2 pixels from the left.
		float nextY = 0f;

		switch (Tab)
		{
			case StatisticsWindowTab.PlayerSquadStats:
				PlayerSquadStatsGrid.IsVisible = true;
				PlayerSquadStatsGrid.childBounds.x = 2;
				PlayerSquadStatsGrid.childBounds.y = nextY;
				break;
		}
	}
}
