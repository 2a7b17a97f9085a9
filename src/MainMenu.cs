/*
 * Acts as the landing window and the entry point for starting or loading a game. A new game is
 * started by writing the chosen settings into World.Instance and then generating the world.
 * Loading checks that the save file exists, loads the world, and matches the local profile to a
 * player account before starting. PerformPreGUILogic decides each frame whether the menu shows,
 * and it stays hidden whenever another window that affects other windows is being drawn.
 * Pre-render keeps the last-save existence flag and the measured beta status text up to date.
 */
using UnityEngine;


/// <summary>
/// Our landing window. Quite simple.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    #region Constants

    public const int WindowPaddingHorizontal = 24;

    #endregion

    #region Fields

    /// <summary>
    /// The instance is created when the class is first used, and the private constructor below
    /// leaves this as the only one.
    /// </summary>
    public static MainMenu Instance = new MainMenu();

    /// <summary>
    /// The string and its measured size are kept together so the text is measured again only when
    /// the string changes or has not been measured yet.
    /// </summary>
    private string betaStatusString = "";
    private ZenmevelSize betaStatusSize = ZenmevelSize.ZeroZeroInstance;

    /// <summary>
    /// Holds the save name that lastSavegameExisted was computed for, so the disk is checked again
    /// only when the LastSavegame setting changes.
    /// </summary>
    private string lastSavegameChecked = "";

    public bool lastSavegameExisted = false;

    #endregion
    
    private MainMenu() // Since is a Singleton, the constructor should be private.
	{
		AllowsDragging = false;
		IsWindowBackgroundDrawn = true;
        ShouldDrawUnderlyingBox = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
		// We don't need to do anything here. What is needed is in .Reinitialize, and SubclassInit for initial setup.
	}

	public void SetMenuDisplay()
	{
		FadeInAmount = 1f;

		// The setting is applied only when it differs from the current screen mode, so it is not
		// assigned again every time the menu is shown.
		if ( Screen.fullScreen != Game.Instance.GameSettings.IsFullscreen )
			Screen.fullScreen = Game.Instance.GameSettings.IsFullscreen;
	}

	protected override void SubclassInit()
	{
		SetMenuDisplay();
	}

	/// <summary>
	/// A simple helper, just so we can all do the new game loader
	/// </summary>
	public void DoStartNewWorldPopup(bool IsAdvancedMode)
	{
		if (IsAdvancedMode)
		{
			NewGameAdvancedStart.Instance.Show();
		}
		else
		{
			NewGameQuickStart.Instance.Show();
		}
	}

	public void StartGameButton_HandleClick(MetaMapType MapType, CombatDifficultyType CombatDifficulty, StrategicDifficultyType StrategicDifficulty, RaceType PlayerFactionType, System.Collections.Generic.List<ConductType> Conducts, bool IsMultiplayer, bool IsIronman, int StartingYears, SolarMapBackgroundType SolarMapBackground, GameModeType GameMode)
	{
		Game.Instance.ClearAllTraceOfExistingGame();

		// A Random background becomes a concrete type picked uniformly from the valid list,
		// because Next's upper bound is exclusive and matches Count.
		if (SolarMapBackground == SolarMapBackgroundType.Random)
			SolarMapBackground = SolarMapBackgroundTypeData.ValidSolarMapTypesNoRand[Configuration.PermanentRandom.Next(0, SolarMapBackgroundTypeData.ValidSolarMapTypesNoRand.Count)].Type;

		World.Instance.UniqueGameIdentifier = System.Guid.NewGuid().ToString();
		World.Instance.MetaMapType = MapType;
		World.Instance.MapRandomSeed = Configuration.PermanentRandom.Next();
		World.Instance.DifficultyStrategic = StrategicDifficulty.GetData();
		World.Instance.DifficultyCombat = CombatDifficulty.GetData();
		World.Instance.PlayerRace = PlayerFactionType;
		// Each starting year counts as 20 solar months, so 3 years gives 60.
		World.Instance.SolarMonths = StartingYears * 20;
		World.Instance.SolarMapBackground = SolarMapBackground;
		World.Instance.GameMode = GameMode;

		World.Instance.IsMultiplayer = IsMultiplayer;
		World.Instance.IsIronman = IsIronman;
        if(Conducts != null)
		    World.Instance.EnabledConducts.AddRange(Conducts);

		// The expansion list is rebuilt from install status by walking the enum from BetrayedHope
		// up to the Length sentinel, which itself is not included.
		World.Instance.EnabledExpansions.Clear();
		for ( Expansion i = Expansion.BetrayedHope; i < Expansion.Length; i++ )
		{
			if ( Game.Instance.GetExpansionStatus( i ) == ExpansionsStatus.Installed )
				World.Instance.EnabledExpansions.Add( i );
		}

		if (World.Instance.IsIronman)
		{
			//What we're doing here: pick a free name for the ironman autosave, so 
			//that is the more or less pure save
			try
			{
				// Finds the lowest free numbered name: if Ironman_1.save and Ironman_2.save exist,
				// the autosave name becomes Ironman_3. Any exception is swallowed, and
				// AutosaveIronmanName is then left unchanged.
				string pathToDir = Configuration.CurrentDirectory + "Save/";
				string base_filename = "Ironman_";
				int counter = 1;
				while (true)
				{
					string new_filename = base_filename + counter;
					string full_filename = pathToDir + new_filename + ".save";
					if (!System.IO.File.Exists( full_filename ))
					{
						World.Instance.AutosaveIronmanName = new_filename;
						break;
					}
					counter++;
				}
			}
			catch { }
		}

		// The run status and local account are set before the world is generated, and server
		// listening and local start happen only after generation.
		Game.Instance.SetRunStatus(RunStatus.Running);
		PlayerAccount tempPlayerAccount = PlayerAccount.CreateBrandNew(Game.Instance.CurrentLocalPlayerProfile.ProfileName);
		Game.Instance.SetLocalPlayerAccount(tempPlayerAccount);

		World.Instance.GenerateNewGame(World.Instance.MetaMapType);

		Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;

		World.Instance.StartedPlayingAt = System.DateTime.Now;

		World.Instance.CheckForStartOrStopServerListening();
		World.Instance.HandleLocalWorldStart();
	}

	public bool GetDoesSavegameExist(string Savename)
	{
		string pathToDir = Configuration.CurrentDirectory + "Save/";
		// Saves are looked up as CurrentDirectory + "Save/" + name + ".save", the same layout used
		// by the error popups and by the ironman naming.
		string pathToFile = pathToDir + Savename + ".save";
		if (!System.IO.File.Exists(pathToFile))
			return false;
		else
			return true;
	}

	public void LoadGame(string Savename)
	{
		if (!GetDoesSavegameExist(Savename))
		{
			Game.Instance.ShowInternalPopup(Language.Current.GetValue("ErrorCouldNotLoadWorld"), Language.Current.GetValue("ErrorCouldNotLoadWorldDetails") + Configuration.CurrentDirectory + "Save/" + Savename + ".save");
			return;
		}

		LoadGameInner(Savename, true);
	}

	public void LoadGameInner(string Savename, bool DoTransitions)
	{
		Game.Instance.QueuedCrossChunkEffects.Clear(); // In case there were any earlier.

		if (!World.Instance.LoadWorldFromDisk(Savename))
		{
			// The generic failure popup is shown only when no popup is already set to draw, so one
			// that is already pending is not replaced.
			if (!Popup.Instance.ShouldBeDrawnNextGUIFrame)
			{
				Game.Instance.ShowInternalPopup(Language.Current.GetValue("ErrorCouldNotLoadWorld"), Language.Current.GetValue("ErrorCouldNotLoadWorldDetails") + Configuration.CurrentDirectory + "Save/" + Savename + ".save");
			}
		}
		else
		{
			// The settings are written to disk only when the last-played save actually changes.
			if (Game.Instance.GameSettings.LastSavegame != Savename)
			{
				Game.Instance.GameSettings.LastSavegame = Savename;
				Game.Instance.GameSettings.SaveToDisk();
			}
			World.Instance.StartedPlayingAt = System.DateTime.Now;

			PlayerAccount playerAccount = World.Instance.FindPlayerAccountByCustomerIDAndUsername(Game.Instance.CurrentLocalPlayerProfile.ProfileName);

			if (playerAccount == null && World.Instance.AllPlayerAccounts.Count > 0)
			{
				//We'll just use the first one then, allows us to cheat in testing
				playerAccount = World.Instance.AllPlayerAccounts[0];
			}

			//First, see what people are in this world.
			if (playerAccount == null)
			{
				//We didn't find this account, so ***don't do anything that touches the sim- or playerAccount-level ***
				//we use the popup here because that portion of GUI also doesn't use the account
				System.Text.StringBuilder usernames = new System.Text.StringBuilder();

				// Builds a comma-separated list of every account's username for the popup, adding
				// a separator only between names.
				for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++)
				{
					if (usernames.Length > 0)
						usernames.Append(", ");
					usernames.Append(World.Instance.AllPlayerAccounts[i].Username);
				}

				Game.Instance.ShowPopup(Language.Current.GetValue("UsernameNotFoundHeader"), string.Format(Language.Current.GetValue("UsernameNotFoundBody"), Game.Instance.CurrentLocalPlayerProfile.ProfileName, usernames.ToString()));
				if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
					Game.Instance.QueuedCrossChunkEffects.Clear(); // Because the load was aborted.
			}
			else
				DoActualStartWorldWithPlayerAccount( DoTransitions, playerAccount );
		}
	}

	private static bool DoActualStartWorldWithPlayerAccount(bool DoTransitions, PlayerAccount playerAccount)
    {
		// Returns true on every path.
		Game.Instance.SetRunStatus(RunStatus.Running);
		if (playerAccount == null)
		{
			playerAccount = PlayerAccount.CreateBrandNew(Game.Instance.CurrentLocalPlayerProfile.ProfileName);
			Game.Instance.SetLocalPlayerAccount(playerAccount);
		}
		else
		{
			Game.Instance.SetLocalPlayerAccount(playerAccount);
		}

		if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
			Game.Instance.QueuedCrossChunkEffects.Clear();

		if (Game.Instance.LocalPlayerAccount != null)
		{
			QueuedAbilityUse queuedAbilityUse = QueuedAbilityUse.Create(AbilityType.PlayExitCrossChunkEffectFromMainMenu);
			// Other queued ability uses are cancelled first, so the exit effect is the only queued
			// use.
			Game.Instance.CancelAllQueuedAbilityUses();
			Game.Instance.QueueAbilityUse(queuedAbilityUse);
		}

		World.Instance.CheckForStartOrStopServerListening();

		ZenmevelGUIManager.Instance.HideAllWindows();

		World.Instance.HandleLocalWorldStart();

		// Only when transitions are requested does drawing wait for all assets to load.
		if (DoTransitions)
			Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;

		return true;
	}

    public override void PerformPreGUILogic()
    {
		// The menu is hidden unless the game is at GameStart with no multi-stage process, no
		// loading items and no loading window showing. It is also hidden before init has started,
		// whatever the other conditions are.
		bool shouldBeHidden = !(Game.Instance.RunStatus == RunStatus.GameStart &&
		    Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None &&
		    Game.Instance.LoadingItems <= 0 &&
		    !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame) || !Game.Instance.HasStartedInit;

		bool newShouldBeDrawn = ShouldBeDrawnNextGUIFrame;
        if (shouldBeHidden)
        {
            newShouldBeDrawn = false;
        }
        else
        {
            // Even when allowed, any other visible window that affects other windows hides the
            // menu. Windows flagged DoesNotImpactOtherWindows and the menu itself are skipped.
            newShouldBeDrawn = true;
            foreach (AbstractZenmevelWindow gui in ZenmevelGUIManager.Instance.AllWindows)
            {
                if (gui == this)
                    continue;
                if (!gui.ShouldBeDrawnNextGUIFrame)
                    continue;
                if (gui.DoesNotImpactOtherWindows)
                    continue;
                newShouldBeDrawn = false;
                break;
            }
        }
        if (newShouldBeDrawn != ShouldBeDrawnNextGUIFrame)
        {
            ShouldBeDrawnNextGUIFrame = newShouldBeDrawn;
        }
    }

    protected override void SubclassPreShow()
	{
	}

	protected override bool SubclassPreRender()
	{
		// Can't remove this here, it would break the load profile system.
		if (Game.Instance.CurrentLocalPlayerProfile == null)
			LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame = true;

		// An empty LastSavegame means no save, without touching the disk.
		if ( Game.Instance.GameSettings.LastSavegame == "" )
			lastSavegameExisted = false;
		else if ( lastSavegameChecked != Game.Instance.GameSettings.LastSavegame )
		{
			lastSavegameChecked = Game.Instance.GameSettings.LastSavegame;
			lastSavegameExisted = GetDoesSavegameExist( Game.Instance.GameSettings.LastSavegame );
		}

		SetFromControls();
		CenterLeftWindow(30);

		// Measuring the beta status text is skipped while the loading window is drawn.
		if ( !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame )
		{
			string newBetaStatusString = Language.Current.GetValue("BetaStatus");
			if (betaStatusSize.Width == 0 || newBetaStatusString != betaStatusString)
			{
				betaStatusString = newBetaStatusString;
				betaStatusSize = Game.Instance.renderer.MeasureSpriteText(betaStatusString, BitmapFontType.ZektonWhiteBold, 11.0f);
			}
		}
		return base.SubclassPreRender();
	}

	private void AlignButton(ZenmevelButton ButtonToBeAligned, float ButtonX, ref float ButtonY)
	{
		ButtonToBeAligned.childBounds.x = ButtonX;
		ButtonToBeAligned.childBounds.y = ButtonY;

		if (ButtonToBeAligned.IsVisible)
		{
			// Only visible buttons move the cursor down, so a hidden button takes no space. For
			// example, with ButtonY at 100, a visible 30-high button leaves it at 134.
			ButtonY += ButtonToBeAligned.childBounds.height + 4f;
		}
	}
}
