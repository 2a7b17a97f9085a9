/*
 * Lists the .save files in the Save folder and lets the player load one, delete one, or switch to
 * newest-first order. SubclassPreShow rebuilds the list whenever the window is shown, and again
 * after a delete or a sort change. The static tempFileDataList is shared scratch space for
 * listing, deleting and loading, so each use clears it first. Loading needs exactly one selected
 * save.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class LoadGameMenu : AbstractZenmevelWindow {
    public static LoadGameMenu Instance = new LoadGameMenu();
    private ZenmevelButtonFileDataSet saveGameToggleSet = null;
    private LoadGameMenu () {
        this.AllowsDragging = false;
    }
    protected override void SubclassReinitializeForNewGame() { }
    protected override void SubclassInit() {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_LoadGame");
        this.saveGameToggleSet = this.AddButtonFileDataSet(550, 500, ZenmevelSize.Create(540,20), null, delegate(ZenmevelButtonFileDataSet.FileData Item, Boolean IsDoubleClick, Boolean IsRightClick) {
            // A left double-click with at most one save selected selects the clicked save and
            // loads it. Any click while several are selected collapses the selection to the
            // clicked save.
            if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick && this.saveGameToggleSet.SelectedItemCount <= 1) {
                this.saveGameToggleSet.AddSelectedItem(Item);
                HandleRequestToActuallyLoadGame();
            } else if (this.saveGameToggleSet.SelectedItemCount > 1) {
                this.saveGameToggleSet.ClearSelection();
                this.saveGameToggleSet.AddSelectedItem(Item);
            }
        });
        this.BeginRow();
        this.AddLabel(((int)this.saveGameToggleSet.childBounds.width - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140), 20, "");
        this.AddLabel(20, 20, "");
        this.AddButton(100, 26, Language.Current.GetValue("Cancel"), delegate(Boolean a) {
            this.ShouldBeDrawnNextGUIFrame = false;
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.AddLabel(20, 20, "");
        this.AddButton(100, 26, Language.Current.GetValue("Delete"), delegate(Boolean a) {
            // Deletion only proceeds with exactly one save selected. Otherwise a popup asks for a
            // selection.
            tempFileDataList.Clear();
            tempFileDataList.AddRange(saveGameToggleSet.GetSelectedItems());
            if (tempFileDataList.Count == 1) {
                String fileToDelete = tempFileDataList[0].Filename;
                ConfirmPopup.Instance.Show("", "DeleteSave '" + fileToDelete + "'?", delegate(bool b) {
                    // The path is rebuilt the same way SubclassPreShow lists files. After the
                    // deletion, the list is reloaded.
                    File.Delete(Configuration.CurrentDirectory + "Save/" + fileToDelete + ".save");
                    this.SubclassPreShow();
                }, null);
            } else
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("DeleteNoSaveSelected"));
        });
        this.AddLabel(20, 20, "");
        this.AddButton(140, 26, Language.Current.GetValue("SortByDate"), delegate(Boolean a) {
            // The setting is flipped and kept in GameSettings, then the list is rebuilt in the new
            // order.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            this.SubclassPreShow();
        });
        this.AddLabel(20, 20, "");
        this.AddButton(140, 26, Language.Current.GetValue("Load"), delegate(Boolean a) {
            HandleRequestToActuallyLoadGame();
        });
        this.EndRow();
        this.SetFromControls();
    }
    /// <summary>
    /// Static and reused, so its contents are valid only until the next Clear.
    /// </summary>
    private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();
    protected override void SubclassPreShow() {
        try {
            String folder = Configuration.CurrentDirectory + "Save/";

            // Creates the Save folder on first use, so listing an empty folder yields no items
            // instead of failing.
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            String[] files = Directory.GetFiles(folder, "*.save", SearchOption.TopDirectoryOnly);
            
            tempFileDataList.Clear();
            foreach (String file in files)
                tempFileDataList.Add(new ZenmevelButtonFileDataSet.FileData(Path.GetFileNameWithoutExtension(file), File.GetLastWriteTime(file)));
            
            if (Game.Instance.GameSettings.LastShowSaveLoadByDate) { //sort the list by the date
                // Sorts newest first, and breaks ties by filename. Without this setting, the order
                // is whatever Directory.GetFiles returns.
                tempFileDataList.Sort(delegate(ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2) {
                    int ret = s2.LastUpdated.CompareTo(s1.LastUpdated);
                    if (ret != 0) return ret;
                    return s1.Filename.CompareTo(s2.Filename);
                });
            }
            
            this.saveGameToggleSet.SetItems(tempFileDataList);
        } catch (Exception) {
        }
    }
    protected override bool SubclassPreRender() {
        // Re-centers the window on every frame.
        this.CenterWindow();
        return true;
    }

    private void HandleRequestToActuallyLoadGame() {
        tempFileDataList.Clear();
        tempFileDataList.AddRange(saveGameToggleSet.GetSelectedItems());
        if (tempFileDataList.Count == 1) {
            this.ShouldBeDrawnNextGUIFrame = false;
            // Records the chosen save as the last one used and writes the settings to disk before
            // the load begins.
            Game.Instance.GameSettings.LastSavegame = tempFileDataList[0].Filename;
            Game.Instance.GameSettings.SaveToDisk();
            MainMenu.Instance.LoadGame(tempFileDataList[0].Filename);
        } else
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("SelectSave"));
    }
}
