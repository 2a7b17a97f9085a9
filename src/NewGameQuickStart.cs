/*
 * Quick-start dialog with dropdowns for strategic difficulty and combat difficulty. It adds a
 * game-mode dropdown only when more than one valid mode exists. Each dropdown is preselected from
 * the last-used settings. OK writes the choices back to GameSettings, saves them, and starts a
 * game through `MainMenu.StartGameButton_HandleClick`, passing fixed values for map, race,
 * conducts and background; Cancel only hides the window. `Show` runs `PreShow` on first use, so
 * the controls are built lazily.
 */
using System.Collections.Generic;

public class NewGameQuickStart : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the private constructor prevents others.
    /// </summary>
    public static NewGameQuickStart Instance = new NewGameQuickStart();

    private ZenmevelSingleSelectDropdown<StrategicDifficultyTypeData> cboStrategicDifficulty;
    private ZenmevelSingleSelectDropdown<CombatDifficultyTypeData> cboCombatDifficulty;
    /// <summary>
    /// Stays null when the game-mode row is not built, which the OK logic checks for.
    /// </summary>
    private ZenmevelSingleSelectDropdown<GameModeTypeData> cboGameMode;

    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;

    private NewGameQuickStart()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldDrawUnderlyingBox = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.CanBeAutoClosed = false;
        this.ToolbarText = Language.Current.GetValue("QuickStart_Header");

        int labelWidth = 180;
        int controlWidth = 300;

        this.BeginRow();
        this.AddLabel(labelWidth, 26, Language.Current.GetValue("QuickStart_StrategicDifficulty"));
        // The selection callback is empty; the chosen item is read only when OK is pressed.
        this.cboStrategicDifficulty = this.AddSingleSelect<StrategicDifficultyTypeData>(controlWidth, 26, null, delegate (StrategicDifficultyTypeData NewSelection)
        {
            //nothing
        }, delegate (StrategicDifficultyTypeData Item)
        {
            return Item.JustTheName;
        });
        this.cboStrategicDifficulty.SetItems(StrategicDifficultyTypeData.Sorted);
        this.cboStrategicDifficulty.SetSelectedItem(Game.Instance.GameSettings.LastStrategicDifficulty.GetData());
        this.cboStrategicDifficulty.SetItemMouseoverDelegate((StrategicDifficultyTypeData Item) =>
        {
            // No dropdown tooltip is added while the shared Popup is being drawn.
            if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
                return;

            // Tooltip shows the item name on the first line and its description beneath.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.JustTheName + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem, 650);
        });
        this.EndRow();
        
        // An empty 5x5 label serves as vertical spacing between rows.
        this.AddLabel(5, 5, "");


        this.BeginRow();
        this.AddLabel(labelWidth, 26, Language.Current.GetValue("QuickStart_CombatDifficulty"));
        this.cboCombatDifficulty = this.AddSingleSelect<CombatDifficultyTypeData>(controlWidth, 26, null, delegate (CombatDifficultyTypeData NewSelection)
        {
            //nothing
        }, delegate (CombatDifficultyTypeData Item)
        {
            return Item.JustTheName;
        });
        // Combat uses the SortedQuickStart list, not the same list shape as strategic difficulty's
        // Sorted.
        this.cboCombatDifficulty.SetItems(CombatDifficultyTypeData.SortedQuickStart);
        this.cboCombatDifficulty.SetSelectedItem(Game.Instance.GameSettings.LastCombatDifficulty_MainGame.GetData());
        this.cboCombatDifficulty.SetItemMouseoverDelegate((CombatDifficultyTypeData Item) =>
        {
            if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
                return;

            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.JustTheName + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem, 650);
        });
        this.EndRow();

        // With one or zero valid modes the row is skipped and cboGameMode stays null.
        if (GameModeTypeData.ValidModeTypes.Count > 1)
        {
            this.AddLabel(5, 5, "");

            this.BeginRow();
            this.AddLabel(labelWidth, 26, Language.Current.GetValue("AdvancedStart_GameMode"));
            this.cboGameMode = this.AddSingleSelect<GameModeTypeData>(controlWidth, 26, null, (GameModeTypeData NewSelection) =>
            {
            }, (Item) =>
            {
                // A null item is shown as "???" rather than throwing.
                if (Item == null) return "???";
                return Item.Name;
            });
            this.cboGameMode.SetItems(GameModeTypeData.ValidModeTypes);
            this.cboGameMode.SetSelectedItem(Game.Instance.GameSettings.LastGameModeType == GameModeType.Standard
                ? GameModeType.Standard.GetData()
                : Game.Instance.GameSettings.LastGameModeType.GetData());
            this.cboGameMode.SetItemMouseoverDelegate((Item) =>
            {
                if (Popup.Instance.ShouldBeDrawnNextGUIFrame) return;
                string desc;
                if (Item == null) desc = "???";
                else desc = Item.Description;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(desc, TooltipLinePriorityType.DropdownItem, 650);
            });
            this.EndRow();
        }
        
        this.AddLabel(5, 10, "");
        // Cancel is added before Confirm; SubclassPreShow then moves Confirm beside Cancel.
        this.btnCancel = this.AddButton(120, 26, Language.Current.GetValue("Cancel"), this.NewGameQuickStart_Cancel);
        this.btnConfirm = this.AddButton(120, 26, Language.Current.GetValue("OK"), this.NewGameQuickStart_OK);
        this.SetFromControls();
        this.CenterWindow();
    }

    public void NewGameQuickStart_Cancel(bool WasRightClick)
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    public void NewGameQuickStart_OK(bool WasRightClick)
    {
        // Clicks before initialization are ignored, since the dropdowns would not exist yet.
        if (this.HasInitialized == false)
            return;

        this.InnerDoStartNewWorldOKLogic();
    }

    private void InnerDoStartNewWorldOKLogic()
    {
        // Quick start always passes an empty conduct list.
        List<ConductType> conducts = new List<ConductType>();

        // Quick start always records the Default map type.
        Game.Instance.GameSettings.LastMapType = MetaMapType.Default;
        Game.Instance.GameSettings.LastCombatDifficulty_MainGame = this.cboCombatDifficulty.GetSelectedItem().Difficulty;
        Game.Instance.GameSettings.LastStrategicDifficulty = this.cboStrategicDifficulty.GetSelectedItem().Difficulty;
        // Falls back to Standard when the mode row is absent or has no selection; this value is
        // both saved and passed to the start call.
        if (cboGameMode != null && this.cboGameMode.GetSelectedItem() != null)
            Game.Instance.GameSettings.LastGameModeType = this.cboGameMode.GetSelectedItem().Type;
        else
            Game.Instance.GameSettings.LastGameModeType = GameModeType.Standard;
        // Settings are saved before the game starts, so the next dialog preselects these choices.
        Game.Instance.GameSettings.SaveToDisk();
        // Besides the chosen difficulties and mode, the arguments are fixed: Default map, Acutian
        // race, no conducts, false, false, 0 and a random background.
        MainMenu.Instance.StartGameButton_HandleClick(
            MetaMapType.Default,
            this.cboCombatDifficulty.GetSelectedItem().Difficulty,
            this.cboStrategicDifficulty.GetSelectedItem().Difficulty,
            RaceType.Acutian,
            conducts,
            false,
            false,
            0,
            SolarMapBackgroundType.Random,
            Game.Instance.GameSettings.LastGameModeType
            );

        


        // Hidden after the start call returns.
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        this.SetFromControls();
        // Puts Confirm 5 units right of Cancel on the same row.
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 5;
        this.btnConfirm.childBounds.y = this.btnCancel.childBounds.y;
    }

    protected override bool SubclassPreRender()
    {
       

        // Recentered every frame, so it stays centered if the screen size changes.
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    
    public void Show()
    {
        // Calling Show while already visible does nothing.
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            if (this.HasInitialized == false)
                this.PreShow();

            this.ShouldBeDrawnNextGUIFrame = true;
            this.SetFocus();
        }
    }

    
}
