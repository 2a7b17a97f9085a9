/*
 * Shows the input bindings in four tabs, each tied to one visible context, with fifteen rows per
 * page, and lets the player load a saved binding set. SubclassInit builds a fixed pool of row
 * control sets once. Switching tabs selects that context's binding list and resets paging.
 * UpdatePagingAfterPageChange then fills or hides each pooled row from the current page. On show,
 * the window either only redraws the page, when the skip flag is set, or resets to the first tab
 * and rescans the saved sets folder. Closing reopens the settings menu unless
 * WasNotOpenedFromSettingsThisTime was set.
 */
using System;
using System.Collections.Generic;
using System.IO;


using UnityEngine;
using Random = UnityEngine.Random;

    public class InputBindingsMenu : AbstractZenmevelWindow
    {
        /// <summary>
        /// When true, Close does not reopen the settings menu and clears the flag, so it covers a
        /// single opening.
        /// </summary>
        public bool WasNotOpenedFromSettingsThisTime = false;
        /// <summary>
        /// Consumed by the next SubclassPreShow, which clears it and only redraws the current page
        /// instead of resetting the tab and rescanning saved sets.
        /// </summary>
        public bool SkipReinitializationOnNextPreShow = false;

        /// <summary>
        /// Length is a count, not a tab. SubclassInit loops up to it, and the tab values index
        /// tabButtons, whose fixed size of 4 matches the four real tabs.
        /// </summary>
        private enum InputBindingsWindowTab : int
        {
            InGameBasics,
            InGameSolarMap,
            InGameCombat,
            UtilityAnytime,
            Length
        }
        private const InputBindingsMenu.InputBindingsWindowTab DefaultTab = InputBindingsMenu.InputBindingsWindowTab.InGameBasics;
        public static InputBindingsMenu Instance = new InputBindingsMenu();

        private InputBindingsMenu()
            : base()
        {
            this.AllowsDragging = false;
            this.SuppressesGameHUD = true;
        }
        protected override void SubclassReinitializeForNewGame()
        {
        }

        #region Tabs

        private InputBindingsMenu.InputBindingsWindowTab currentTab = InputBindingsMenu.InputBindingsWindowTab.InGameBasics;
        private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[4];
        
        /// <summary>
        /// Controls that appear only on one tab, keyed by tab. ShowElementsForTab indexes this
        /// directly, so each tab needs an entry, which StartAddingControlsToTab creates.
        /// </summary>
        private Dictionary<InputBindingsMenu.InputBindingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<InputBindingsMenu.InputBindingsWindowTab, List<AbstractZenmevelControl>>();

        /// <summary>
        /// The tab that AddControlToCurrentTab files new controls under. It is set by
        /// StartAddingControlsToTab.
        /// </summary>
        private InputBindingsMenu.InputBindingsWindowTab tabCurrentlyAddingControlsTo = InputBindingsMenu.InputBindingsWindowTab.InGameBasics;

        /// <summary>
        /// Does nothing when the tab is already current, unless IsForPreShow forces a full refresh,
        /// as SubclassPreShow does for the first tab.
        /// </summary>
        private void SwitchToTab(InputBindingsMenu.InputBindingsWindowTab NewTab, bool IsForPreShow)
        {
            if (this.currentTab != NewTab || IsForPreShow)
            {
                // The old button is reverted before currentTab changes, because both the old and
                // new buttons are found through currentTab as an index.
                tabButtons[(int)currentTab].RevertTextColorToDefault();
                tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTab;
                currentTab = NewTab;
                tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
                tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTabHighlighted;
                // All tab-specific controls are hidden before the new tab's controls are shown.
                // Any open dropdown or text box is closed, and paging then restarts on the new
                // tab's bindings.
                HideAllTabSpecificElements();
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                ShowElementsForTab(currentTab);
                UpdatePagingAfterTabChange(NewTab);
            }
        }
        /// <summary>
        /// Creates the tab's list only if it is missing, so repeated calls keep the existing list.
        /// Each call also opens a new alternate content block in the window's unioned area.
        /// </summary>
        private void StartAddingControlsToTab(InputBindingsMenu.InputBindingsWindowTab Tab)
        {
            this.tabCurrentlyAddingControlsTo = Tab;
            if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
                tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

            this.StartNewAlternateContentForUnionedArea();
        }
        private void AddControlToCurrentTab(AbstractZenmevelControl Control)
        {
            tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
        }
        private void HideAllTabSpecificElements()
        {
            foreach (KeyValuePair<InputBindingsMenu.InputBindingsWindowTab, List<AbstractZenmevelControl>> kvp in tabSpecificControls)
            {
                foreach (AbstractZenmevelControl ctrl in kvp.Value)
                    ctrl.IsVisible = false;
            }
        }
        private void ShowElementsForTab(InputBindingsMenu.InputBindingsWindowTab Tab)
        {
            // Throws if the tab has no entry, which is why SubclassInit registers all four tabs.
            List<AbstractZenmevelControl> list = tabSpecificControls[Tab];
            foreach (AbstractZenmevelControl ctrl in list)
                ctrl.IsVisible = true;
        }





        #endregion





        #region Building UI

        /// <summary>
        /// Pool of MAX_BINDINGS_PER_PAGE rows, created once and reused for every tab and page. Row
        /// i shows the binding at page start plus i.
        /// </summary>
        private readonly List<InputBindingLineItemControlSet> visibleInputBindingControlSets = new List<InputBindingLineItemControlSet>();
        private ZenmevelSingleSelectDropdown<string> savedInputBindingSetSelect = null;

        /// <summary>
        /// The rows and paging controls are shared by all tabs rather than filed per tab. Only the
        /// binding list behind them changes with the tab.
        /// </summary>
        protected override void SubclassInit()
        {
            ToolbarText = Language.Current.GetValue("WindowHeader_ViewInputBinding");


            this.BeginRow();
            // The loop stops at the Length sentinel.
            for (InputBindingsMenu.InputBindingsWindowTab tab = InputBindingsMenu.InputBindingsWindowTab.InGameBasics; tab < InputBindingsMenu.InputBindingsWindowTab.Length; ++tab)
            {
                // The for variable is shared across iterations, so each button's lambda captures
                // this per-iteration copy and switches to its own tab.
                InputBindingsMenu.InputBindingsWindowTab tabForDelegate = tab;
                // The localization key is built from the enum name, for example
                // InputBindingsWindowTab_Name_InGameCombat.
                this.tabButtons[(int)tab] = this.AddButton(140, 26, Language.Current.GetValue("InputBindingsWindowTab_Name_" + tab.ToString()), (bool _) => { this.SwitchToTab(tabForDelegate, false); });
                this.tabButtons[(int)tab].UnselectedStyle = Game.defMenuTab;
                this.tabButtons[(int)tab].TextColor = ColorMath.AlmostWhite;
            }
            this.EndRow();


            // The tab buttons sit in their own horizontal section. The unioned area after them
            // holds the paged rows and paging controls.
            this.EndLayoutHorizontalSectionAndStartAnother();
            this.BeginUnionedArea();
            // Registers a control list for every tab so that ShowElementsForTab and
            // HideAllTabSpecificElements find all four keys.
            this.StartAddingControlsToTab(InputBindingsMenu.InputBindingsWindowTab.InGameBasics);
            this.StartAddingControlsToTab(InputBindingsMenu.InputBindingsWindowTab.InGameSolarMap);
            this.StartAddingControlsToTab(InputBindingsMenu.InputBindingsWindowTab.InGameCombat);
            this.StartAddingControlsToTab(InputBindingsMenu.InputBindingsWindowTab.UtilityAnytime);

            this.StartNewAlternateContentForUnionedArea();




            // The empty labels here and below act only as spacers.
            this.AddLabel(20, 28, "");
            for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++)
            {
                this.BeginRow();
                // Each row's constructor adds its label and button controls to this window inside
                // the current row.
                this.visibleInputBindingControlSets.Add(new InputBindingLineItemControlSet(this));
                this.EndRow();
            }





            this.AddLabel(20, 30, "");
            this.BeginRow();
            this.previousBindingPageButton = this.AddButton(30, 26, "<", (bool _) =>
            {
                // Stays at page 0 when already there. The redraw still runs either way.
                if (currentPageOfInputBindings > 0)
                    currentPageOfInputBindings--;
                UpdatePagingAfterPageChange();
            });
            this.AddLabel(20, 5, "");
            this.pagingDescriptionLabel = this.AddLabel(100, 20, "");
            this.nextBindingPageButton = this.AddButton(30, 26, ">", (bool _) =>
            {
                // Stops at the last page: with 3 pages the index can rise only to 2.
                if (currentPageOfInputBindings + 1 < numberOfPagesInCurrentKeyBindList)
                    currentPageOfInputBindings++;
                UpdatePagingAfterPageChange();
            });
            this.EndRow();
            this.EndUnionedArea();








            this.AddLabel(20, 30, "");
            this.BeginRow();
            ZenmevelButton button = this.AddButton(150, 26, Language.Current.GetValue("Back"), (bool _) => { this.Close(); });
            this.AddLabel(100, 20, "");
            // Gives each saved set's display text: the localized string if the language has
            // SavedInputBindingSetsLocalization_ plus the name, otherwise the file name itself.
            this.savedInputBindingSetSelect = this.AddSingleSelect<string>(250, 26, null, null, (string Item) => { 
                string Text;
                string key = "SavedInputBindingSetsLocalization_" + Item;
                if (Language.Current.Contains(key))
                    Text = Language.Current.GetValue(key);
                else
                    Text = Item;


                return Text;
            });
            this.AddButton(200, 26, Language.Current.GetValue("LoadSavedBindings"), (bool _) =>
            {
                string set = this.savedInputBindingSetSelect.GetSelectedItem();
                // Returns before any popup when nothing is selected.
                if (set == null || set.Length <= 0)
                    return;

                ConfirmPopup.Instance.Show(Language.Current.GetValue("LoadSavedBindings_Confirm_Header"), Language.Current.GetValue("LoadSavedBindings_Confirm_Content"), (bool doIt) =>
                {
                    // Reads the selection again when the popup calls back, then reads that set
                    // from the SavedInputBindingSets folder and redraws the current page.
                    string set2 = this.savedInputBindingSetSelect.GetSelectedItem();
                    if (set2 == null || set2.Length <= 0)
                        return;

                    Game.Instance.GameSettings.ReadInputBindings("SavedInputBindingSets/", set2);
                    UpdatePagingAfterPageChange();
                }, null);
            });
            this.EndRow();









            this.SetFromControls();
            this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        }
        protected override void SubclassPreShow()
        {
            if (SkipReinitializationOnNextPreShow)
            {
                // The flag is cleared here, so the skip applies to one show only.
                SkipReinitializationOnNextPreShow = false;
                UpdatePagingAfterPageChange();
            } else {
                // Forces the first tab even if it is already current, so highlight, visibility and
                // paging are rebuilt.
                SwitchToTab(InputBindingsMenu.InputBindingsWindowTab.InGameBasics, true);
                try
                {
                    // Cleared first, so if the scan throws (Directory.GetFiles does when the
                    // folder is missing), the dropdown stays empty and the empty catch drops the
                    // error.
                    savedInputBindingSetSelect.SetItems(null);
                    //Go through, and get the names from the directory
                    string dir = Configuration.GetLocalApplicationDataFolder() + "SavedInputBindingSets/";
                    // Only top-level .dat files count. Names are kept without extension, so
                    // Default.dat becomes Default.
                    string[] FileNameList = Directory.GetFiles(dir, "*.dat", SearchOption.TopDirectoryOnly);
                    for (int i = 0; i < FileNameList.Length; i++)
                        FileNameList[i] = Path.GetFileNameWithoutExtension(FileNameList[i]);

                    savedInputBindingSetSelect.SetItems(FileNameList);
                    // Prefers the set named Default. Otherwise it selects the first item, but only
                    // if nothing is selected yet.
                    if (ZenmevelArrayMethods.Contains<string>(FileNameList, "Default"))
                        savedInputBindingSetSelect.SetSelectedItem("Default");
                    else
                        savedInputBindingSetSelect.SetSelectionToFirstItemIfCurrentlyNull();
                }
                catch { }
            }
        }
        protected override bool SubclassPreRender()
        {
            // Re-centers on every render, so the window never moves from the center, matching
            // AllowsDragging being false.
            CenterWindow();
            return base.SubclassPreRender();
        }


        public void Close() {
            // Hides this window on the next GUI frame. The settings menu is shown instead unless
            // the one-time flag was set, which is cleared here.
            ShouldBeDrawnNextGUIFrame = false;
            if (WasNotOpenedFromSettingsThisTime)
                WasNotOpenedFromSettingsThisTime = false;
            else
                SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        }
        /// <summary>
        /// Cancel closes the window and returns true to mark the key as handled. Every other bind
        /// returns false.
        /// </summary>
        protected override bool CustomHandleKeyboard(KeyBind Bind) {
            if (Bind == KeyBind.Cancel) {
                this.Close();
                return true;
            }
            return false;
        }
        #endregion UI











        #region Paging

        /// <summary>
        /// Rows per page. This also sets the size of the pooled row list and the page arithmetic.
        /// </summary>
        private const int MAX_BINDINGS_PER_PAGE = 15;

        private int currentPageOfInputBindings = 0;

        private ZenmevelButton previousBindingPageButton = null;
        private ZenmevelButton nextBindingPageButton = null;
        private ZenmevelLabel pagingDescriptionLabel = null;

        /// <summary>
        /// The live list from the game settings for the current tab. It is not copied, and the rows
        /// read from it on each page change.
        /// </summary>
        private List<InputBindings.InputKeyBinding> keyBindsCurrentlyBeingWorkedWith = null;
        private int numberOfPagesInCurrentKeyBindList = 0;

        private void UpdatePagingAfterTabChange(InputBindingsMenu.InputBindingsWindowTab NewTab) {

            // Paging controls are made visible again on every tab change. They are not in any
            // tab's control list.
            this.previousBindingPageButton.IsVisible = true;
            this.nextBindingPageButton.IsVisible = true;
            this.pagingDescriptionLabel.IsVisible = true;

            InputVisibleContext key;
            switch(NewTab)
            {
                case InputBindingsMenu.InputBindingsWindowTab.InGameBasics: key = InputVisibleContext.InGameBasics; break;
                case InputBindingsMenu.InputBindingsWindowTab.InGameSolarMap: key = InputVisibleContext.InGameSolarMap; break;
                case InputBindingsMenu.InputBindingsWindowTab.InGameCombat: key = InputVisibleContext.InGameCombat; break;
                case InputBindingsMenu.InputBindingsWindowTab.UtilityAnytime: key = InputVisibleContext.UtilityAnytime; break;
                default: key = InputVisibleContext.InGameBasics; break;
            }

            // A context with no bindings gets an empty list stored for it, so the lookup below
            // succeeds and the tab shows zero pages.
            if (!Game.Instance.GameSettings.Bindings.BindingsByVisibleContext.ContainsKey(key))
                Game.Instance.GameSettings.Bindings.BindingsByVisibleContext[key] = new List<InputBindings.InputKeyBinding>();
            this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByVisibleContext[key];
            currentPageOfInputBindings = 0;

            // Ceiling division by 15: 31 bindings give 2 whole pages plus a remainder of 1, so 3
            // pages; 30 give exactly 2; 0 give 0.
            this.numberOfPagesInCurrentKeyBindList = this.keyBindsCurrentlyBeingWorkedWith.Count / MAX_BINDINGS_PER_PAGE;

            if (this.keyBindsCurrentlyBeingWorkedWith.Count % MAX_BINDINGS_PER_PAGE > 0)
                this.numberOfPagesInCurrentKeyBindList++;

            UpdatePagingAfterPageChange();
        }

        /// <summary>
        /// The label shows a one-based page, so index 0 of 3 reads Page 1 Of 3. With 0 bindings it
        /// reads Page 1 Of 0.
        /// </summary>
        private void UpdatePagingAfterPageChange() {
            this.pagingDescriptionLabel.SetText(Language.Current.GetValue("Page") + " " + (currentPageOfInputBindings + 1) + " " + Language.Current.GetValue("Of") + " " + this.numberOfPagesInCurrentKeyBindList);

            // With page index 2 of 31 bindings, start is 30: row 0 gets binding 30 and rows 1 to
            // 14 are hidden.
            int startingIndex = currentPageOfInputBindings * MAX_BINDINGS_PER_PAGE;
            for ( int i = 0; i < MAX_BINDINGS_PER_PAGE; i++ ) {
                int indexToUse = startingIndex + i;
                if (this.keyBindsCurrentlyBeingWorkedWith.Count > indexToUse)
                    this.visibleInputBindingControlSets[i].InitializeFromKeyBind(this.keyBindsCurrentlyBeingWorkedWith[indexToUse]);
                else
                    this.visibleInputBindingControlSets[i].Hide();
            }
        }
        #endregion Paging


    }
