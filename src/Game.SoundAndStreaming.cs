public partial class Game {

	/// <summary>
	/// Applies the saved display settings to the Unity screen, and does nothing on platforms that
	/// can't change resolution in game. Fullscreen uses the fullscreen size and refresh rate;
	/// windowed mode uses the window size and ignores refresh rate.
	/// </summary>
	public static void SetScreenResolution() {
		if ( !Game.Instance.PlatformSupportsInGameResolutionChanges ) return;
		bool wantFullscreen = Game.Instance.GameSettings.IsFullscreen;
		int gameScreenWidth = Game.Instance.GameSettings.FullscreenWidth; 
		int gameScreenHeight = Game.Instance.GameSettings.FullscreenHeight;
		int gameScreenRefreshRate = Game.Instance.GameSettings.FullscreenPreferredRefreshRate;

        if ( !wantFullscreen ) {
			gameScreenWidth = Game.Instance.GameSettings.WindowWidth;
			gameScreenHeight = Game.Instance.GameSettings.WindowHeight;
		}

		// Both axes are raised to at least MIN_WIDTH by MIN_HEIGHT, so a zero or too-small saved
		// size still gives a usable screen.
		if ( gameScreenWidth < Game.MIN_WIDTH ) gameScreenWidth = Game.MIN_WIDTH;
		if ( gameScreenHeight < Game.MIN_HEIGHT ) gameScreenHeight = Game.MIN_HEIGHT;
		// SetResolution runs only when something differs from the current screen; a matching state
		// leaves both the screen and the offsets alone. Refresh rate is compared only when
		// fullscreen is wanted.
		if ( gameScreenWidth != Game.GetScreenWidth() || gameScreenHeight != Game.GetScreenHeight() || wantFullscreen != UnityEngine.Screen.fullScreen
                || (wantFullscreen && gameScreenRefreshRate != UnityEngine.Screen.currentResolution.refreshRate) ) {
                if(wantFullscreen) UnityEngine.Screen.SetResolution(gameScreenWidth, gameScreenHeight, wantFullscreen, gameScreenRefreshRate );
                else UnityEngine.Screen.SetResolution(gameScreenWidth, gameScreenHeight, wantFullscreen);
			Game.Instance.ActualWidth = Game.GetScreenWidth();
			Game.Instance.ActualHeight = Game.GetScreenHeight();
			// The offsets center a MIN_WIDTH by MIN_HEIGHT game area in the real screen. For
			// example, a screen 200 units wider than MIN_WIDTH gives GameUnitsOffsetX of 100;
			// integer division means an odd surplus of 201 also gives 100.
			Game.Instance.GameUnitsOffsetX = (Instance.ActualWidth - Game.MIN_WIDTH) / 2;
			Game.Instance.GameUnitsOffsetY = (Instance.ActualHeight - Game.MIN_HEIGHT) / 2;
			Game.Instance.SetOrthographicPerfect();
		}
	}

    /// <summary>
    /// Loads the static data tables at startup. In UI-less mode only Circle and the "Line" image
    /// are set up; the tables, audio check, run status and update check all need a UI.
    /// </summary>
    private void GameForm_Load() {
        if ( !Game.IsUILess ) {
            string SteamIssue = SteamworksController.RunningCheck();
        }

		if ( !Game.IsUILess ) {
			KeyBindData.Initialize();
        }

        Circle.Initialize(Game.IsUILess);
        if ( !Game.IsUILess ) {
            MusicTypeData.Initialize();
        }

        LoadImage("Line", 2, CompressionType.None, UnityEngine.TextureWrapMode.Repeat); // start early on this as it looks bad if it appears in the loading of music units, which would otherwise be the first thing that calls it

        if (!Game.IsUILess) {
            CustomAxisInternalData.Initialize();
            CustomAxisData.Initialize();
            NonSimEffectTypeData.Initialize();
            ParticlePatternData.Initialize();
            BulletPatternData.Initialize();
            
            // Fills the ship base-name pool from a text file in the Configuration folder.
            World.Instance.ReadNameParts(World.Instance.AllPossibleShipBaseNames, "Configuration/ShipNames.txt");

            ScenarioConditionTypeData.Initialize();
            MetagameModifierTypeData.Initialize();
            FiringConeData.Initialize();
            ConstellationStyleData.Initialize();
            ConstellationNodeTypeData.Initialize();
            ConsequenceTypeData.Initialize();
            CombatLocationTypeData.Initialize();
            ScenarioTypeData.Initialize();
            ArmadaTypeData.Initialize();
            WeaponRangeData.Initialize();
            SpaceJunkSeverityData.Initialize();
            CombatModifierTypeData.Initialize();
            ShipModifierTypeData.Initialize();
            PilotModifierTypeData.Initialize();
            DebrisTypeData.Initialize();
            FlockOrderTypeData.Initialize();
            AttitudeRangeTypeData.Initialize();
            InfluenceRangeTypeData.Initialize();
            RCIRangeTypeData.Initialize();
            NodeImageTypeData.Initialize();
            SolarMapBackgroundTypeData.Initialize();
            GameModeTypeData.Initialize();

            EvidenceTypeData.Initialize();
            BleatTypeData.Initialize();
            PoliticalIssueTypeData.Initialize();
            DiseaseTypeData.Initialize();
            NodeEventTypeData.Initialize();
            RCIBarTypeData.Initialize();
            ConductTypeData.Initialize();
            InfluenceFactorTypeData.Initialize();
            AttitudeFactorTypeData.Initialize();
            ShipPriorityTypeData.Initialize();
            NavyPriorityTypeData.Initialize();
            AllianceTypeData.Initialize();
            StockpileItemTypeData.Initialize();
            ProfessionTypeData.Initialize();
            RaceActionTypeData.Initialize();
            PlanetTypeData.Initialize();
            PlanetRawResourceTypeData.Initialize();
            ContractTypeData.Initialize();
            ShotTypeData.Initialize();
            ShipSystemTypeData.Initialize();
            RaceTypeData.Initialize();
            BribeTypeData.Initialize();
            NodeBuildingTypeData.Initialize();
            TechTypeData.Initialize();
            ShipTypeData.Initialize();
            PilotTypeData.Initialize();
            AbilityTypeData.Initialize();
            CombatDifficultyTypeData.Initialize();
            StrategicDifficultyTypeData.Initialize();
            Achievement.Initialize();
            MetaMapNodeTypeData.Initialize();
            MetaMapTypeData.Initialize();
            GameMechanicTypeData.Initialize();
            ExplanationTypeData.Initialize();
            QuestTypeData.Initialize();
            
            // Called only after every Initialize call above has run, so keep it after them.
            AbilityTypeData.PostInitializeAll();

            Game.Instance.CheckAudio(Game.Instance.GameSettings.AudioCheck);
            // GameStart is the title-screen state: UpdateStreaming uses it to pick the title theme
            // and to clear ambient tracks.
            SetRunStatus(RunStatus.GameStart);
            if ( Game.Instance.GameSettings.AutomaticallyCheckForUpdates) Game.Instance.CheckForUpdates( MainCameraLogic.Instance );
        }
    }

	/// <summary>
	/// Compares the saved AudioCheck setting against fixed values. Null or empty returns at once,
	/// the one recognized value switches on developer mode, and any other value does nothing.
	/// </summary>
	public void CheckAudio( string AudioCheck ) {
		if ( AudioCheck == null || AudioCheck == "" ) return;
		switch( AudioCheck ) {
			case "grabtagyambottle": {
				Game.Instance.IsDeveloperMode = true;
				break;
			}
		}

	}

    public bool IsValidExpansionKey( string LicenseKey, int ExpansionNumber, bool IsFirstCall ) {
        return true;
    }

	/// <summary>
	/// Resets shared state between games: world state, client mode, server listening, the
	/// frame-skip flag and both GUI managers. Returns at once if there is no Game instance.
	/// </summary>
	public void ClearAllTraceOfExistingGame() {
        if (Game.Instance == null ) return;
        DisconnectedFromServer = false;
        World.Instance.ClearAllState();

        // A client drops back to single-player/host mode before the listening check, so that check
        // sees the reset mode.
        if (ProcessMode == ProcessMode.MultiplayerClient) SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        World.Instance.CheckForStartOrStopServerListening();

        LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;

        ZenmevelGUIManager.Instance.ReinitializeForNewGame();

        ZenmevelRawGUIManager.Instance.ReinitializeForNewGame();

        // Forces a full garbage collection only when managed memory is above a fixed byte
        // threshold; passing false reads the size without collecting first.
        if ( System.GC.GetTotalMemory( false ) > 576716800L ) System.GC.Collect();
    }

	/// <summary>
	/// Sets a wall-clock deadline, and UpdateStreaming pauses the music until DateTime.Now passes
	/// it. A zero or negative duration puts the deadline at or before now, so nothing pauses.
	/// </summary>
	public void PauseMusicForDuration( int Milliseconds ) {
		MusicPausedUntil = System.DateTime.Now.AddMilliseconds( Milliseconds );
	}

	public void PlayRandomSound( SoundType Type, params string[] Filenames ) {
		if ( Filenames == null || Filenames.Length == 0 ) return;
		// Next's upper bound is exclusive, so every index from 0 to Length-1 can be chosen, each
		// with equal chance.
		string Filename = Filenames[Configuration.FrivolousRandom.Next(0, Filenames.Length)];
		if ( Filename == "" ) return;//this is to cover a certain situation

		Game.Instance.PlaySound( Filename, Type );
	}
	public bool PlaySound( string Filename, SoundType Type ) {
		return PlaySound( Filename, Type, true, 200, 1f );
	}
	public bool PlaySound( string Filename, SoundType Type, float ContextualVolumeMultiplier ) {
		return PlaySound( Filename, Type, true, 200, ContextualVolumeMultiplier );
	}
	/// <summary>
	/// Every path returns true, including disabled sound, a missing clip and a busy sound pool, so
	/// callers can't tell whether anything played. InitializeSound loads and caches the clip on
	/// first use.
	/// </summary>
	public bool PlaySound( string Filename, SoundType Type, bool PlayEvenIfMightAlreadyBePlaying, int MaxMsPerSound, float ContextualVolumeMultiplier ) {
		if ( Filename == "" || this.GameSettings.DisableSound ) return true;

  		InitializeSound( Filename );

		RefPair<UnityEngine.AudioClip, System.DateTime> Data = InstantSounds[Filename];
		if ( Data == null || Data.LeftItem == null ) return true;

		// If every pooled sound object is busy, the sound is dropped, not queued.
		UnityEngine.GameObject Out = GetFirstAvailableSoundObject();
		if ( Out != null ) {
			// IsSoundPotentiallyPlaying measures from the play time stamped here.
			Data.RightItem = System.DateTime.Now;
			Out.audio.volume = GetVolume( Type, Filename, ContextualVolumeMultiplier );
			Out.audio.clip = Data.LeftItem;
			Out.audio.Play();
		}
		return true;
	}
	public bool PlaySound( string Filename ) {
		return PlaySound( Filename, SoundType.GeneralSound, true, 200, 1f );
	}
	public bool PlaySound( string Filename, float ContextualVolumeMultiplier ) {
		return PlaySound( Filename, SoundType.GeneralSound, true, 200, ContextualVolumeMultiplier );
	}

	/// <summary>
	/// Caches each filename once, whether found or not. The InstantSounds folder is tried first,
	/// then its Weapons subfolder.
	/// </summary>
	public void InitializeSound( string Filename ) {
		if ( !InstantSounds.ContainsKey( Filename ) ) {
			UnityEngine.AudioClip Clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load( "InstantSounds/" + Filename );
			if ( Clip == null ) Clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load( "InstantSounds/Weapons/" + Filename );
			if ( Clip == null ) {
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", Verbosity.Silent );
				ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", ColorMath.LightRed );
				// A null entry marks a missing clip, so the load and the warning aren't repeated
				// on later plays. PlaySound and IsSoundPotentiallyPlaying treat null as nothing to
				// play.
				InstantSounds[Filename] = null;
			} else  InstantSounds[Filename] = RefPair<UnityEngine.AudioClip, System.DateTime>.Create( Clip, System.DateTime.Now.AddMinutes(-1) );
		}
	}

	/// <summary>
	/// Estimates from the last play time, not from the audio sources. A 2.5 s clip played 1 s ago
	/// gives true and one played 3 s ago gives false, while any clip counts as playing for 400 ms
	/// after a play. Names never loaded give false.
	/// </summary>
	public bool IsSoundPotentiallyPlaying( string Filename ) {
		if ( !InstantSounds.ContainsKey( Filename ) ) return false;
		RefPair<UnityEngine.AudioClip, System.DateTime> Data = InstantSounds[Filename];
		if ( Data == null || Data.LeftItem == null ) return false;

		//if we played something in the last 400ms, just treat it as if it were playing regardless
		if ( System.DateTime.Now.Subtract( Data.RightItem ).TotalMilliseconds < 400 ) return true;

		if ( System.DateTime.Now.Subtract( Data.RightItem ).TotalSeconds < Data.LeftItem.length ) return true;

		return false;
	}

	/// <summary>
	/// Scans the shared pool in order and returns the first object that has an audio source not
	/// currently playing, or null when every slot is busy or empty.
	/// </summary>
	public static UnityEngine.GameObject GetFirstAvailableSoundObject() {
		UnityEngine.GameObject Out;
		for ( int i = 0; i < Instance.soundObjs.Length; i++ ) {
			Out = Instance.soundObjs[i];
			if ( Out == null || Out.audio == null || Out.audio.isPlaying ) continue;
			return Out;
		}
		return null;
	}
	/// <summary>
	/// For example, a general sound at 0.9 for "ExplosionMagicHuge1" becomes 1.35, is clamped to 1,
	/// then scaled by 0.8 to 0.8; a ContextualMultiplier of 0.5 then gives 0.4. Multipliers of 1 or
	/// more are ignored, so context can only lower the volume.
	/// </summary>
	public static float GetVolume( SoundType Type, string Filename, float ContextualMultiplier ) {
		float Toret;
		switch ( Type ) {
			case SoundType.GeneralSound: Toret = Game.Instance.GameSettings.EffectiveSoundVolume; break;
			case SoundType.Interface: Toret = Game.Instance.GameSettings.EffectiveSoundVolume; break;
			case SoundType.Ambience: Toret = Game.Instance.GameSettings.EffectiveAmbientTrackVolume; break;
            case SoundType.VoiceNormal: Toret = Game.Instance.GameSettings.EffectiveVoiceTrackVolume; break;
            case SoundType.VoiceLoud: Toret = Game.Instance.GameSettings.EffectiveVoiceTrackVolume * 1.5f; break;
                // Any SoundType not listed throws, so a new sound type needs a case here.
                default:
					throw new System.Exception( "Unknown sound type!" );
		}
		switch( Filename ) {
			case "ExplosionMagicHuge1":
			case "ExplosionMagicHuge2":
			case "ExplosionMagicHuge3":
			case "ExplosionMagicHuge4": Toret *= 1.5f; break;
			case "Electric1":
			case "Electric2":
			case "Electric3":
			case "Electric4": Toret *= 0.35f; break;
			case "Explosion4": Toret *= 0.45f; break;
			case "ScaryEnemy": Toret *= 0.25f; break;
			case "LaserBouncy1":
			case "LaserBouncy2":
			case "LaserBouncy3":
			case "LaserBouncy4": Toret *= .5f; break;
		}
		// This clamp comes before the 0.8 scale, so boosted sounds end at no more than 0.8.
		if ( Toret > 1f ) Toret = 1f;

        Toret *= 0.8f; // Overall reduce volume of all sounds

        if(ContextualMultiplier < 1f) {
            Toret *= ContextualMultiplier;
        }

        if ( Toret > 1f ) Toret = 1f;

		return Toret;
	}

    /// <summary>
    /// Adds a track to the queue that UpdateStreaming plays from, stamped with the current
    /// SolarMonths so stale entries can be dropped later. Voice tracks obey DisableVoice and all
    /// others obey DisableSound. ClearCurrentAmbientTrack has effect only when
    /// ClearPastAmbientTracks is true.
    /// </summary>
    public void QueueAmbientTrack( string PartialFilename, bool ClearPastAmbientTracks, bool ClearCurrentAmbientTrack, bool IsVoice ) {
        if ( IsVoice ) {
            if ( this.GameSettings.DisableVoice ) return;
        } else {
            if ( this.GameSettings.DisableSound ) return;
        }
        if ( ClearPastAmbientTracks ) {
            QueuedAmbientTracks.Clear();
            if ( currentAmbientTrack != null && ClearCurrentAmbientTrack)
            {
                currentAmbientTrack.Destroy();
                currentAmbientTrack = null;
            }
        }

        QueuedAmbientTracks.Add( RefPair<double,string>.Create( World.Instance.SolarMonths, PartialFilename ) );
	}

    public void PlayVoiceTrack(bool ClearPastTracks, bool ClearCurrentTrack, string TrackName)
    {
        // Voice tracks share the ambient queue, told apart only by the Voice/ prefix on the name.
        QueueAmbientTrack("Voice/" + TrackName, ClearPastTracks, ClearCurrentTrack, true);
    }

    public void PlayRandomVoiceTrack(bool ClearPastTracks, bool ClearCurrentTrack, params string[] TrackNames) {
        if ( TrackNames == null || TrackNames.Length == 0 ) return;
        // One name is picked with equal chance; a null or empty list queues nothing.
        QueueAmbientTrack("Voice/" + TrackNames[Configuration.FrivolousRandom.Next(0, TrackNames.Length)], ClearPastTracks, ClearCurrentTrack, true);
    }

    //called at a speed independent of graphics, so things are smooth even if the user's fps just totally craters
    public void UpdateNonFixedAnimations() {
        ZenmevelGUIManager.Instance.UpdateNonSim();
        NonWindowFadeDisplayTypeData.UpdateAllNonSim();
        if(!Game.Instance.GameSettings.ReduceVisualStimulation) Circle.UpdateCircleRotationNonSim();

        // Clears the guard flag so that UpdateCrossChunkEffects can run once during this update.
        hasUpdatedCrossChunkEffects = false;
        if ( Game.animSpyDroneRange != null ) {
            // With ReduceVisualStimulation on, the drone range shows one fixed frame instead of
            // animating.
            if ( Game.Instance.GameSettings.ReduceVisualStimulation ) Game.animSpyDroneRange.Image = Game.animSpyDroneRange.Images[13]; else Game.animSpyDroneRange.UpdateNonSim( Instance.GameDeltaTime );
        }
        if ( Instance.RunStatus == RunStatus.GameStart ) {
            // The menu image pans back and forth between -MaxWidth and MaxWidth at half the game
            // delta. A 1280-wide screen gives (2048-1280)>>1 = 384, and the direction flips at
            // -384 and 384.
            int MaxWidth = (2048 - Game.GetScreenWidth()) >> 1;
            if ( MainMenuImageIsMovingLeft ) {
                MainMenuImageOffset -= World.Instance.GetGameDeltaTime( false ) * 0.5f;
                if ( MainMenuImageOffset <= -MaxWidth ) {
                    MainMenuImageOffset = -MaxWidth;
                    MainMenuImageIsMovingLeft = false;
                }
            } else {
                MainMenuImageOffset += World.Instance.GetGameDeltaTime( false ) * 0.5f;
                if ( MainMenuImageOffset >= MaxWidth ) {
                    MainMenuImageOffset = MaxWidth;
                    MainMenuImageIsMovingLeft = true;
                }
            }
        }


        //anything that is here must go above the check for IsPaused

		NonSimFloatingText ft;
		// Floating texts advance even while the simulation is paused. Each is removed once
		// UpdateNonSim returns false, and the i-- after RemoveAt keeps the next item from being
		// skipped.
		for ( int i = 0; i < NonSimFloatingTexts.Count; i++ ) {
			ft = NonSimFloatingTexts[i];
			if ( !ft.UpdateNonSim() ) {
				NonSimFloatingTexts.RemoveAt( i );
				i--;
				continue;
			}
		}

		if ( !World.Instance.IsSimulationPaused ) {
            // One delta is read and shared by all three effect layers and the debris, so they
            // advance in step. None of these lists advance while the simulation is paused.
            float Delta = World.Instance.GetGameDeltaTime(true, true);
			NonSimEffect nse;
			for ( int i = 0; i < NonSimEffectsBackground.Count; i++ ) {
				nse = NonSimEffectsBackground[i];
                if(!nse.UpdateNonSim(Delta)) {
					NonSimEffectsBackground.RemoveAt(i);
					i--;
					continue;
				}
			}

			for ( int i = 0; i < NonSimEffectsPreCentral.Count; i++ ) {
				nse = NonSimEffectsPreCentral[i];
                if ( !nse.UpdateNonSim( Delta ) ) {
					NonSimEffectsPreCentral.RemoveAt( i );
					i--;
					continue;
				}
			}

			for ( int i = 0; i < NonSimEffectsPreForeground.Count; i++ ) {
				nse = NonSimEffectsPreForeground[i];
                if ( !nse.UpdateNonSim( Delta ) ) {
					NonSimEffectsPreForeground.RemoveAt( i );
					i--;
					continue;
				}
			}

			for ( int i = 0; i < NonSimDebris.Count; i++ ) {
				NonSimLargeDebris ld = NonSimDebris[i];
                ld.UpdateNonSim( Delta );
				// Debris is removed once its time to live reaches zero or below after this update.
				if ( ld.RemainingTimeToLive <= 0 ) {
					NonSimDebris.RemoveAt( i );
					i--;
					continue;
				}
			}
		}

		// While the loading window would be shown, only the cross-chunk effect runs, in fade-out
		// mode. Machine steps, the cycle counter and the diffuse effects wait until it closes.
		if ( LoadingWindow.Instance.WouldBeShownIfNotBlocked ) {
            UpdateCrossChunkEffects( true );

            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();

        } else {
            World.Instance.ProcessNonSimStepOsOnAllMachines();

            // Fade-out mode is forced while any image is still streaming; LoadingImageCount is the
            // value from the last UpdateStreaming.
            if ( LoadingImageCount > 0 ) UpdateCrossChunkEffects( true ); else UpdateCrossChunkEffects( false );

            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();

            CurrentNonSimCycle++;
            // The cycle counter wraps to 0 after it passes 200000000, which keeps it far from int
            // overflow.
            if ( CurrentNonSimCycle > 200000000 ) CurrentNonSimCycle = 0;

			LowHealthDiffuse.Update();
			FadeInAndOutDiffuse.Update();
		}
	}

	public static int GetScreenWidth() {
		return UnityEngine.Screen.width;
	}
	public static int GetScreenHeight() {
		return UnityEngine.Screen.height;
    }

    /// <summary>
    /// Runs at most once per UpdateNonFixedAnimations call, through the guard flag. Only the head
    /// of the queue advances; when fade-out is required or assets must load first and the head
    /// isn't fading out, it waits. The head is dequeued when its UpdateNonSim returns true.
    /// </summary>
    public void UpdateCrossChunkEffects(bool MustBeFadingOut) {
        if ( hasUpdatedCrossChunkEffects ) return;
        hasUpdatedCrossChunkEffects = true;
        CrossChunkEffect.UpdateStaticNonSim();
        if(QueuedCrossChunkEffects.Count > 0) {
            CrossChunkEffect cce = QueuedCrossChunkEffects[0];

            if((MustBeFadingOut || WaitUntilAllAssetsAreLoadedBeforeTryingToDraw) && !cce.IsFadingOut ) return;

            if(cce.UpdateNonSim()) {
                QueuedCrossChunkEffects.RemoveAt( 0 );
            }
        }
    }
	
    /// <summary>
    /// Runs once per tick and drives image streaming, music choice, the ambient and voice queue,
    /// and update downloads.
    /// </summary>
    public void UpdateStreaming() {
		int HighPriorityCount = 0;
		int HighPriorityCanLoad = 0;
        // The start budget is MAX_INPROGRESS_WWW minus images already loading: a max of 4 with 1
        // loading leaves 3 new starts. During a cross-chunk exit the budget is zero and the image
        // pass is skipped.
        int TotalStreamsThatCanStart = Game.MAX_INPROGRESS_WWW;
		if(Instance.IsCrossChunkEffectExit) TotalStreamsThatCanStart = 0;
		LoadingImageCount = 0;

		if(GameImage.LoadingGameImages.Count > 0 && !IsCrossChunkEffectExit ) {

            GameImage gi;
            for(int i = 0; i < GameImage.LoadingGameImages.Count; i++) {
                gi = GameImage.LoadingGameImages[i];

                if(gi.IsHighPriorityLoad)
                    HighPriorityCount++;

                if(gi.IsCurrentlyLoading) {
                    LoadingImageCount++;

                    TotalStreamsThatCanStart--;
                } else {
                    // Counts high-priority images still waiting; while any remain, only
                    // high-priority images may start.
                    if(gi.IsHighPriorityLoad)
                        HighPriorityCanLoad++;
                }
            }

            for(int i = 0; i < GameImage.LoadingGameImages.Count; i++) {
                gi = GameImage.LoadingGameImages[i];
                // Images that have finished loading leave the list, and i-- keeps the index on the
                // next entry.
                if(gi.IsCurrentlyLoading || gi.CheckLoad()) {
                    if(gi.CheckLoad()) {
                        GameImage.LoadingGameImages.RemoveAt(i);
                        i--;
                    }
                } else {
                    if(TotalStreamsThatCanStart > 0 && (HighPriorityCanLoad <= 0 || gi.IsHighPriorityLoad)) {
                        if(gi.StartLoading()) {
                            TotalStreamsThatCanStart--;
                            LoadingImageCount++;
                            if(gi.IsHighPriorityLoad) HighPriorityCanLoad--;
                        }
                    }
                }
                
                // Images that failed or point at a null file are dropped from the list as well.
                if (gi.FailedToLoad || gi.Data.IsNullFile ) {
                    GameImage.LoadingGameImages.RemoveAt(i);
                    i--;
                }
            }
            
        }

        // Stores the number of high-priority images still in the list for other code to read.
        LoadingHighPriorityItems = HighPriorityCount;

		if ( !Game.IsUILess ) {
            // Disabled music or an unloaded music table stops and clears any current track.
            if (this.GameSettings.DisableMusic || MusicTypeData.Lookup == null) {
                if( currentMusic != null ) {
                    currentMusic.Destroy();
                    currentMusic = null;
                }
            } else {
                bool LimitMusic = false;
                // Music is chosen in this order: a queued narrative page's music, then the title
                // theme at GameStart, then the campaign outcome, then combat state, and last the
                // home fleet's location.
                if ( World.Instance.QueuedNarrativePages.Count > 0 ) currentMusicTypeData = World.Instance.QueuedNarrativePages[0].Music;
                else if ( this.RunStatus == global::RunStatus.GameStart ) currentMusicTypeData = MusicTypeData.Lookup[(int)MusicType.TitleTheme];
                else {
                    MusicType Type = MusicType.None;
                    switch( World.Instance.ConclusionType ) {
                        case CampaignConclusionType.Won: Type = MusicType.VictoryEntireGame; break;
                        case CampaignConclusionType.Lost: Type = MusicType.DefeatEntireGame; break;
                        default:
                            if( World.Instance.GetIsInNonSimulationCombat() ) {
                                switch(World.Instance.CurrentCombat.GetCombatConclusion()) {
                                    case ContractConclusionType.Won: Type = MusicType.VictoryBattle; break;
                                    // A lost battle uses the defeat-entire-game music.
                                    case ContractConclusionType.Lost: Type = MusicType.DefeatEntireGame; break;
                                    default: Type = World.Instance.CurrentCombat.Scenario.GetData().Music;break;
                                }
                            } else {
                                // Uses the node the fleet is docked at, else the nearest dockable
                                // node. A major node plays its owner's music, a market node
                                // black-market music, and other dockable nodes outpost music.
                                MetaMapNode NearestLocation = World.Instance.GetHomeFleetDockedNode(false, false);
                                if ( NearestLocation == null )  NearestLocation = World.Instance.GetHomeFleetNearestDockableNode();

                                if ( NearestLocation != null && NearestLocation.TypeData.IsMajorDockableNode ) {
                                    Type = NearestLocation.Owner.MusicType;
                                } else if ( NearestLocation != null && NearestLocation.TypeData.IsMarketDockable ) {
                                    Type = MusicType.BlackMarket;
                                } else if(NearestLocation != null && NearestLocation.TypeData.IsDockableNode) {
                                    Type = MusicType.Outpost;
                                } else {
                                    // With no node found, Type stays None and only a debug text is
                                    // set.
                                    Instance.DebugText = "Error finding location for music. " + System.DateTime.Now;
                                }
                            }
                            break;
                    }
                    // Type None leaves currentMusicTypeData as an earlier call set it. A type
                    // whose full list is empty clears it, which stops the music below.
                    if ( Type != MusicType.None ) {
                        if ( MusicTypeData.Lookup[(int)Type].MusicListFull.Count > 0 ) currentMusicTypeData = MusicTypeData.Lookup[(int)Type];
                        else currentMusicTypeData = null;
                    }
                }

                // True while the deadline set by PauseMusicForDuration is still ahead.
                if ( System.DateTime.Now < MusicPausedUntil ) LimitMusic = true;


                if (currentMusicTypeData != null) {
                    //destroy, to make way for a new one, if needed
                    if( currentMusic != null && (currentMusic.HasFinishedPlaying || currentMusic.MusicType != currentMusicTypeData.Type) ) {
                        currentMusic.Destroy();
                        currentMusic = null;
                    }
                    if ( currentMusic == null && currentMusicTypeData.Type != MusicType.None ) {
                        // The working list acts as a shuffle bag: it is refilled from the full
                        // list and shuffled only once empty, so each track plays once per cycle
                        // before any repeats.
                        if ( currentMusicTypeData.MusicListWorking.Count <= 0 ) {
                            currentMusicTypeData.MusicListWorking.AddRange( currentMusicTypeData.MusicListFull );
                            if ( currentMusicTypeData.MusicListWorking.Count > 0 ) {
                                //Do a few iterations since our randomizer is a little weak
                                Configuration.Randomize( currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom );
                                Configuration.Randomize( currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom );
                                Configuration.Randomize( currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom );
                            }
                        }

                        if ( currentMusicTypeData.MusicListWorking.Count > 0 ) {
                            string FileToPlay = currentMusicTypeData.MusicListWorking[0];
                            currentMusicTypeData.MusicListWorking.RemoveAt( 0 );
                            // The drawn file is removed from the working list even when the
                            // download limit blocks starting it, so no music starts on this call.
                            if ( Game.Instance.inProgressWWWCount < MAX_INPROGRESS_WWW ) currentMusic = new GameMusic( FileToPlay, currentMusicTypeData.Type, 0.2f, 0.005f );
                        }
                    }
                    if ( currentMusic != null ) {
                        // Music plays only when no multi-stage process is running and the pause
                        // deadline has passed; otherwise it pauses with 0.2.
                        if ( Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None && !LimitMusic ) currentMusic.EnsurePlaying(); else currentMusic.Pause( 0.2f );
                    }
                } else {
                    //destroy music if there is no longer music
                    if ( currentMusic != null ) {
                        currentMusic.Destroy();
                        currentMusic = null;
                    }
                }
            }
			#region Queued ambient tracks
			// Entries more than 20 SolarMonths old are dropped unplayed. Only one ambient track
			// plays at a time, and the next starts after the current one is cleared.
			if ( !this.GameSettings.DisableSound ) {
				if ( QueuedAmbientTracks.Count > 0 ) {
					RefPair<double, string> QATrack = QueuedAmbientTracks[0];
					if ( World.Instance.SolarMonths - QATrack.LeftItem > 20 ) {
						//we have had it in the queue for too long, wipe it out
						QueuedAmbientTracks.RemoveAt( 0 );
					}
				}
				// The age is checked again on the entry taken here, because the check above
				// removes at most one stale entry.
				if ( QueuedAmbientTracks.Count > 0 && currentAmbientTrack == null ) {
					RefPair<double, string> QATrack = QueuedAmbientTracks[0];
					QueuedAmbientTracks.RemoveAt( 0 );
					if ( World.Instance.SolarMonths - QATrack.LeftItem > 20 ) {
						//this is at least the second time this hit in a row, so... bah
					} else {
						currentAmbientTrack = new GameAmbientTrack( QATrack.RightItem, 1f, 1f );
					}
				}
				if ( currentAmbientTrack != null ) {
					if ( Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None ) currentAmbientTrack.EnsurePlaying(); else currentAmbientTrack.Pause( 0.2f );

					// A completed track is destroyed and set to null, so the next queued one can
					// start on a later tick.
					if ( currentAmbientTrack.HasCompleted ) {
						currentAmbientTrack.Destroy();
						currentAmbientTrack = null;
					}
				}
			}
		#endregion
        }

        if (!Game.IsUILess) {
            // At the title screen or with sound disabled, the whole queue, voice included, is
            // wiped on every tick, so anything queued then never plays.
            if ( this.GameSettings.DisableSound || Instance.RunStatus == RunStatus.GameStart ) {
                QueuedAmbientTracks.Clear();
                if ( currentAmbientTrack != null ) {
                    currentAmbientTrack.Destroy();
                    currentAmbientTrack = null;
                }
            }
        }


		// While updates are queued or one is downloading, the progress display is shown. Once only
		// downloaded updates remain, it is hidden but StartDownloadingNextUpdate is still called.
		if ( Instance.UpdatesToDownload.Count > 0 || Instance.UpdateWWW != null ) {
            if (!UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame)
                UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = true;

            Instance.StartDownloadingNextUpdate();
		} else {
			if ( Instance.DownloadedUpdates.Count > 0 ) {
				UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
				Instance.StartDownloadingNextUpdate();
			} else 
                UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
		}
	}

	public void PingHandling() {
    }

    #region MP Controls

    public void SetRunStatus( RunStatus Status ) {
        RunStatus = Status;
	}


    #endregion
}
