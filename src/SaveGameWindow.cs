/*
 * A singleton save dialog lists the .save files in the Save folder, takes a name in a textbox and
 * offers Cancel, Delete, Sort and Save buttons. SubclassInit builds the controls once.
 * SubclassPreShow rescans the folder, and the delete and sort handlers call it again to refresh
 * the list. Saving runs from DoSave() through DoSave(name, flags), which checks the name and may
 * ask before overwriting, to FinishSaving, which hides the window, writes the world and records
 * the last save. The static tempFileDataList is scratch space shared by the rescan and the delete
 * handler.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

public class SaveGameWindow : AbstractZenmevelWindow 
{
	public static SaveGameWindow Instance = new SaveGameWindow();
	
    private ZenmevelButtonFileDataSet saveGameToggleSet = null;
	private ZenmevelTextbox saveNameTextbox = null;

	/// <summary>
	/// Scratch list cleared at the start of each use, so it carries nothing meaningful between
	/// calls.
	/// </summary>
	private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();

	private SaveGameWindow()
	{
		this.AllowsDragging = false;
	}
	protected override void SubclassReinitializeForNewGame ()
	{
	}

	protected override void SubclassInit ()
	{
		this.ToolbarText = Language.Current.GetValue( "EscapeMen_SaveGame" );

        // A click copies the file's name into the textbox. A left double-click with at most one
        // item selected saves straight away. Otherwise, if several items are selected, the
        // selection shrinks to the clicked item. saveNameTextbox is assigned below, but this
        // delegate only runs on a click, after init has finished.
        this.saveGameToggleSet = this.AddButtonFileDataSet( 550, 500, ZenmevelSize.Create(540,20), null, delegate ( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick, bool IsRightClick )
        {
			this.saveNameTextbox.SetText( Item.Filename );

			if ( ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick == true && this.saveGameToggleSet.SelectedItemCount <= 1 )
			{
				this.saveGameToggleSet.AddSelectedItem( Item );
				DoSave();
			}
			else if ( this.saveGameToggleSet.SelectedItemCount > 1 )
			{
				this.saveGameToggleSet.ClearSelection();
				this.saveGameToggleSet.AddSelectedItem( Item );
			}
        } );
        this.saveNameTextbox = this.AddTextbox( 550, 26, "" );

        this.BeginRow();
            // Spacer width is the list width minus 580: the 560 taken by the four gaps and four
            // buttons that follow, plus 20. This pushes the buttons to the right edge.
            this.AddLabel( (int)this.saveGameToggleSet.childBounds.width - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, "" );
			this.AddLabel( 20, 20, "" );
            this.AddButton( 100, 26, Language.Current.GetValue( "Cancel" ), delegate ( bool a )
			{
				this.ShouldBeDrawnNextGUIFrame = false;
				MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
			} );
            this.AddLabel( 20, 20, "" );
            this.AddButton( 100, 26, Language.Current.GetValue( "Delete" ), delegate ( bool a )
			{
				tempFileDataList.Clear();
				tempFileDataList.AddRange( this.saveGameToggleSet.GetSelectedItems() );
				// Exactly one selection is required; zero or several selected items only show a
				// popup.
				if ( tempFileDataList.Count != 1 )
				{
					Game.Instance.ShowModelessPopup( Language.Current.GetValue( "NoSave" ), Language.Current.GetValue( "DeleteNoSaveSelected" ) );
					return;
				}
				else
				{
					// The name is copied to a local so the confirm callback still has it after
					// tempFileDataList is cleared and reused.
					string fileToDelete = tempFileDataList[0].Filename;
					ConfirmPopup.Instance.Show( "","DeleteSave '" + fileToDelete + "'?", delegate ( bool b )
					{
						File.Delete( Configuration.CurrentDirectory + "Save/" + fileToDelete + ".save" );
						// Rescans the folder so the deleted file drops out of the list.
						this.SubclassPreShow();
					}, null );
				}
			} );
			this.AddLabel( 20, 20, "" );
			this.AddButton( 140, 26, Language.Current.GetValue( "SortByDate" ), delegate ( bool a )
			{
				// Flips the persisted sort flag, then rescans so the new order shows. When the
				// flag is false, no sort runs and files stay in the order Directory.GetFiles
				// returns them.
				Game.Instance.GameSettings.LastShowSaveLoadByDate = ! Game.Instance.GameSettings.LastShowSaveLoadByDate;
				this.SubclassPreShow();
			} );
			this.AddLabel( 20, 20, "" );
			this.AddButton( 140, 26, Language.Current.GetValue( "Save" ), delegate ( bool a )
			{
				DoSave();
			} );
		this.EndRow();

		this.SetFromControls();
	}
	protected override void SubclassPreShow ()
	{
		try
		{
			string rootDir = Configuration.CurrentDirectory + "Save/";
			// Creating the folder first means a fresh install lists nothing instead of failing in
			// GetFiles.
			if ( !Directory.Exists(rootDir) )
				Directory.CreateDirectory(rootDir);

			string[] files = Directory.GetFiles( rootDir, "*.save", SearchOption.TopDirectoryOnly );

			tempFileDataList.Clear();

			foreach ( string path in files )
			{
				tempFileDataList.Add( new ZenmevelButtonFileDataSet.FileData( Path.GetFileNameWithoutExtension(path), File.GetLastWriteTime( path ) ) );
			}

			if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
            {
				// Newest first, with ties ordered by name ascending; a file written at 12:00 comes
				// before one written at 10:00.
				tempFileDataList.Sort(
					delegate ( ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 )
					{
						var result = s2.LastUpdated.CompareTo( s1.LastUpdated );
						if ( result != 0 )
							return result;
						return s1.Filename.CompareTo( s2.Filename );
					} );
            }

			// Any IO exception above skips this line, so the list keeps whatever it showed before.
			this.saveGameToggleSet.SetItems( tempFileDataList );
		}
		catch ( Exception ) //probably can't access a folder or something
		{
			//do nothing
		}
	}

	protected override bool SubclassPreRender ()
	{
		this.CenterWindow();
		return true;
	}

	private void DoSave()
	{
		string fileName = this.saveNameTextbox.GetText();
		DoSave( fileName, false, false );
	}
	/// <summary>
	/// Only manual saves are held to 20 characters; a 25-character name shows the limit 20 and the
	/// length 25. Empty or invalid names, and calls made while the game is at GameStart, return
	/// without any message.
	/// </summary>
	public void DoSave( string fileName, bool IsAutomaticSave, bool IsSaveAndQuitSave )
	{
		if ( fileName.Length > 20 && !IsAutomaticSave && !IsSaveAndQuitSave )
		{
			Popup.Instance.Show( "", String.Format( Language.Current.GetValue( "SavegameNameTooLong" ), 20, fileName.Length ), false, OptOutType.None );
			return;
		}
		if ( fileName == null || fileName == "" )
			return;
		if ( !Configuration.ValidateFilename( fileName ) )
			return;
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			return;


		string fullFileName = Configuration.CurrentDirectory + "Save/" + fileName + ".save";
		// Only manual saves ask before overwriting; automatic and save-and-quit saves replace the
		// file silently.
		if ( System.IO.File.Exists( fullFileName ) &&
		     ! IsAutomaticSave &&
		     ! IsSaveAndQuitSave )
		{
			ConfirmPopup.Instance.Show( Language.Current.GetValue( "SaveOverwrite_Header" ), String.Format( Language.Current.GetValue( "SaveOverwrite_Text" ), fileName ), delegate ( bool a )
			                            {
				FinishSaving( fileName, IsAutomaticSave );
			}, null );
		}
		else
			FinishSaving( fileName, IsAutomaticSave );
	}
	private void FinishSaving( string fileName, bool IsAutomaticSave )
	{
		this.ShouldBeDrawnNextGUIFrame = false;

		World.Instance.SaveEverythingRightNow( fileName );

		// Manual saves always record their name as LastSavegame, automatic saves only in ironman.
		// Settings are written to disk only when the name actually changes.
		if ( Game.Instance.GameSettings.LastSavegame != fileName &&
		     ( ! IsAutomaticSave ||
		       World.Instance.IsIronman ) )
		{
			Game.Instance.GameSettings.LastSavegame = fileName;
			Game.Instance.GameSettings.SaveToDisk();
		}

		// A manual ironman save ends the session. Other queued uses are cancelled first so that
		// QuitGame is the only one queued.
		if ( World.Instance.IsIronman && !IsAutomaticSave )
		{
			QueuedAbilityUse QAU = QueuedAbilityUse.Create( AbilityType.QuitGame );
			Game.Instance.CancelAllQueuedAbilityUses();
			Game.Instance.QueueAbilityUse( QAU );
		}
	}
}
