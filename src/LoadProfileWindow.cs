/*
 * A singleton window lists the .profile files in the Save folder under
 * Configuration.CurrentDirectory and lets the user load, delete or create a profile, or open the
 * backup folder. SubclassPreShow rescans the folder into the static tempProfileList, passes it to
 * the toggle set, and opens the new-profile popup at once if there are no files. tempProfileList
 * is shared scratch space for the rescan, Delete and Load, and each of them clears it first. A
 * load only succeeds while RunStatus is GameStart. Both Cancel and cancelling the name popup
 * refuse to leave while no profile is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

public class LoadProfileWindow : AbstractZenmevelWindow
{
    public static LoadProfileWindow Instance = new LoadProfileWindow();
    /// <summary>
    /// Shared scratch list. Each user clears it before filling it, so its contents only hold until
    /// the next rescan, delete or load.
    /// </summary>
    private static readonly List<string> tempProfileList = new List<string>();

    /// <summary>
    /// Items are profile names: file names with the .profile extension removed.
    /// </summary>
    private ZenmevelButtonToggleSet<string> profileToggleSet = null;

    private LoadProfileWindow()
    {
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_LoadProfile");
        this.profileToggleSet = this.AddButtonToggleSet<string>(550, 200, ZenmevelSize.Create(540, 20), null,
                                                                delegate (string Item, bool IsDoubleClick, bool IsRightClick)
                                                                {
                                                                    // A left double-click with at most one item selected
                                                                    // selects the clicked profile and tries to load it;
                                                                    // otherwise a multi-selection collapses to the
                                                                    // clicked item.
                                                                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left
                                                                            && IsDoubleClick
                                                                            && this.profileToggleSet.SelectedItemCount <= 1)
                                                                    {
                                                                        // HandleRequestToActuallyLoadProfile reads the
                                                                        // current selection, so the clicked row is added to
                                                                        // it first.
                                                                        this.profileToggleSet.AddSelectedItem(Item);
                                                                        if (HandleRequestToActuallyLoadProfile())
                                                                            this.ShouldBeDrawnNextGUIFrame = false;
                                                                    }
                                                                    else if (this.profileToggleSet.SelectedItemCount > 1)
                                                                    {
                                                                        this.profileToggleSet.ClearSelection();
                                                                        this.profileToggleSet.AddSelectedItem(Item);
                                                                    }
                                                                }, null);



        this.BeginRow();
        AddLabel(10, 20, "");
        AddButton(300, 26, Language.Current.GetValue("ViewProfileBackups"), (bool a) =>
        {
            // The backup folder is created if needed, so the shell always has a folder to open.
            if (!Directory.Exists(Configuration.CurrentDirectory + "Save/Backup/"))
                Directory.CreateDirectory(Configuration.CurrentDirectory + "Save/Backup/");
            try
            {
                // UseShellExecute makes the operating system open the folder with its default
                // handler instead of launching it as a program.
                Process.Start(new ProcessStartInfo(Configuration.CurrentDirectory + "Save/Backup/") { UseShellExecute = true });
            }
            catch (Exception e)
            {
                // A failure to open the folder becomes an on-screen message instead of an
                // exception.
                ZenmevelGUIManager.Instance.AddLocalMessage(e.Message, ColorMath.LightRed);
            }
        });
        this.EndRow();
        this.BeginRow();
        AddLabel(10, 20, "");
        this.AddButton(100, 26, Language.Current.GetValue("Cancel"),
                       delegate
                       {
                           // While no profile is loaded, Cancel only buzzes; otherwise the main
                           // menu takes over.
                           if (Game.Instance.CurrentLocalPlayerProfile == null)
                           {
                               Game.Instance.PlaySound("Buzz", SoundType.Interface);
                           }
                           else
                           {
                               this.ShouldBeDrawnNextGUIFrame = false;
                               MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                           }
                       });
        AddLabel(10, 20, "");
        this.AddButton(130, 26, Language.Current.GetValue("Delete"),
                       delegate
                       {
                           // Delete needs exactly one selected profile; zero or several selected
                           // profiles get the same popup.
                           tempProfileList.Clear();
                           tempProfileList.AddRange(profileToggleSet.GetSelectedItems());
                           if (tempProfileList.Count != 1)
                           {
                               Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoProfile"), Language.Current.GetValue("DeleteNoProfileSelected"));
                               return;
                           }

                           string fileToDelete = tempProfileList[0];
                           ConfirmPopup.Instance.Show("", "DeleteProfile '" + fileToDelete + "'?",
                                                      delegate
                                                      {
                                                          // Deletes Save/<name>.profile and then rescans. If
                                                          // that was the last profile, the rescan opens the
                                                          // new-profile popup.
                                                          File.Delete(Configuration.CurrentDirectory + "Save/" + fileToDelete + ".profile");
                                                          this.SubclassPreShow();
                                                      }, null);
                       });
        AddLabel(10, 20, "");
        this.AddButton(140, 26, Language.Current.GetValue("AddNew"),
                       delegate
                       {
                           this.HandleAddNewProfile();
                       });
        AddLabel(10, 20, "");
        this.AddButton(140, 26, Language.Current.GetValue("Load"), 
                       delegate
                       {
                           if (HandleRequestToActuallyLoadProfile())
                               this.ShouldBeDrawnNextGUIFrame = false;
                       });
        this.EndRow();
        this.SetFromControls();
    } //SubclassInit

    public void HandleAddNewProfile()
    {
        // A second request while the popup is already up is ignored, so the popup's callbacks
        // never stack.
        if (TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame) return; //if it's already up, ignore this

        // This window hides while the popup is up; the cancel responder shows it again.
        ShouldBeDrawnNextGUIFrame = false;
        TextboxInputPopupDark.Instance.Show(Language.Current.GetValue("NameProfile_Header"), "Hydral",
                                            delegate (string Value) //The validator
                                            {
                                                // The checks run in order: blank name, existing
                                                // file, filename rule, then length. The first
                                                // failing check rejects the name.
                                                if (Value == null || Value == "")
                                                {
                                                    Game.Instance.ShowPopup("", Language.Current.GetValue("InvalidProfile_Blank"));
                                                    return false;
                                                }
                                                // A name is a duplicate when Save/<name>.profile
                                                // already exists on disk.
                                                if (File.Exists(Configuration.CurrentDirectory + "Save/" + Value + ".profile"))
                                                {
                                                    Game.Instance.ShowPopup("", Language.Current.GetValue("InvalidProfile_Duplicate"));
                                                    return false;
                                                }

                                                // This check shows no popup of its own here; it only
                                                // rejects the name.
                                                if (!Configuration.ValidateFilename(Value)) return false;

                                                // A 25-character name is rejected, and the
                                                // ProfileTooLong text is formatted with 25 and the
                                                // limit 20.
                                                if (Value.Length > 20)
                                                {
                                                    Game.Instance.ShowPopup("", string.Format(Language.Current.GetValue("ProfileTooLong"), Value.Length, 20));
                                                    return false;
                                                }
                                                // The profile is only created and saved after every
                                                // check passes, so a rejected name writes nothing to
                                                // disk.
                                                Game.Instance.CurrentLocalPlayerProfile = PlayerProfile.CreateBrandNew(Value);
                                                Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();

                                                // The new name is stored as the last profile
                                                // selected and saved with the settings.
                                                Game.Instance.GameSettings.LastProfileNameSelected = Value;
                                                Game.Instance.GameSettings.SaveToDisk();

                                                return true;
                                            },
                                            delegate //The responder if they say cancelled
                                            {
                                                // Cancelling with no profile loaded buzzes and shows
                                                // the popup again, so the user cannot leave without
                                                // creating one. Otherwise the list window comes
                                                // back.
                                                if (Game.Instance.CurrentLocalPlayerProfile == null)
                                                {
                                                    Game.Instance.PlaySound("Buzz", SoundType.Interface);
                                                    TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame = true; //go back and let them set it
                                                }
                                                else
                                                    ShouldBeDrawnNextGUIFrame = true; //go back and let them set it
                                            });
    }

    protected override void SubclassPreShow()
    {
        // Any exception during the scan is caught and dropped, and the window then shows whatever
        // items the toggle set already held.
        try
        {
            string dir = Configuration.CurrentDirectory + "Save/";
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // Only top-level *.profile files count, so files under Save/Backup/ are never listed.
            string[] realfiles = Directory.GetFiles(dir, "*.profile", SearchOption.TopDirectoryOnly);
            tempProfileList.Clear();

            foreach (string profileFile in realfiles)
            {
                // For example, Save/Pilot.profile becomes the entry "Pilot".
                string filename = Path.GetFileNameWithoutExtension(profileFile);
                tempProfileList.Add(filename);
            }

            profileToggleSet.SetItems(tempProfileList);

            // With no profiles on disk, the user is sent straight to naming a new one.
            if (tempProfileList.Count == 0)
                HandleAddNewProfile(); //we need to make at least one profile somewhere in here
        }
        catch (Exception)
        {
        }
    } //SubclassPreShow

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }

    /// <summary>
    /// Returns true only when exactly one profile is selected, the game is in GameStart, and
    /// PlayerProfile.LoadFromDisk returns a profile.
    /// </summary>
    private bool HandleRequestToActuallyLoadProfile()
    {
        tempProfileList.Clear();
        tempProfileList.AddRange(this.profileToggleSet.GetSelectedItems());
        if (tempProfileList.Count != 1)
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoProfile"), Language.Current.GetValue("SelectProfile"));
            return false;
        }
        if (Game.Instance.RunStatus == RunStatus.GameStart)
        {
            // The name is saved to settings before the load is tried, so it is recorded even when
            // LoadFromDisk returns null.
            Game.Instance.GameSettings.LastProfileNameSelected = tempProfileList[0];
            Game.Instance.GameSettings.SaveToDisk();
            Game.Instance.CurrentLocalPlayerProfile = PlayerProfile.LoadFromDisk(tempProfileList[0]);
            if (Game.Instance.CurrentLocalPlayerProfile != null)
                ShouldBeDrawnNextGUIFrame = false;

            return Game.Instance.CurrentLocalPlayerProfile != null;
        }
        else
        {
            // Outside GameStart the load is refused with no popup, so pressing Load has no visible
            // effect.
            return false;
        }
    }
} //LoadProfileWindow
