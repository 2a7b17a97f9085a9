public partial class Game
{
	#region Instance Methods

	/// <summary>
	/// Runs once per call to apply direct-control input. The early returns come first, so nothing
	/// below runs during game start, without a local account, during a super fast forward outside
	/// non-simulation combat, while any listed menu or popup is drawn, or while narrative pages are
	/// queued.
	/// </summary>
	public void ProcessChangesFromDirectControls()
	{
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			return;
		if ( this.LocalPlayerAccount == null )
			return; //this happens early on in the init sequence, or when someone just gets disconnected
		if ( World.Instance.GetIsInNonSimulationCombat() == false &&
			World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0 )
			return;
		if ( SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
			InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
			EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
			EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame ||
			ChatPopup.Instance.ShouldBeDrawnNextGUIFrame )
			return;
        if (World.Instance.QueuedNarrativePages.Count > 0)
            return;

        // This runs on every call while a combat exists, so the player's ship is put back into the
        // selection even if it was deselected.
        if ( World.Instance.CurrentCombat != null )
		{
			TryAddingShipToSelection( World.Instance.CurrentCombat.PlayerShip ); //hacky, but selects the player's ship by default in combat
		}

		if ( Game.Instance.GetBlockingWindowShowing() == null )
		{
			// Pan speed is in world units and scales inversely with zoom, so lower zoom values pan
			// faster across the world. Example: BasePanSpeed 10 at Zoom 0.5 gives CeilToInt(20) =
			// 20, and at Zoom 4 it gives CeilToInt(2.5) = 3. The clamp below keeps at least 1 unit
			// per second of delta time.
			int maxPanSpeed = UnityEngine.Mathf.CeilToInt( GameSettings.BasePanSpeed / this.Zoom );
			if ( maxPanSpeed < 1 )
				maxPanSpeed = 1;

			// Up is checked before down and right before left, so when both keys of a pair are
			// held, only up or right moves the viewport.
			if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportUp ] != InputSource.None )
			{
				this.viewportCenterYActual -= maxPanSpeed * World.Instance.GetGameDeltaTime( false );
			}
			else if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportDown ] != InputSource.None )
			{
				this.viewportCenterYActual += maxPanSpeed * World.Instance.GetGameDeltaTime( false );
			}

			if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportRight ] != InputSource.None )
			{
				this.viewportCenterXActual += maxPanSpeed * World.Instance.GetGameDeltaTime( false );
			}
			else if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportLeft ] != InputSource.None )
			{
				this.viewportCenterXActual -= maxPanSpeed * World.Instance.GetGameDeltaTime( false );
			}

			// The four pan binds are cleared after use, so a pan lasts one call unless input sets
			// the bind again. This reset is inside the blocking-window check, so while a blocking
			// window is showing, the binds stay set until it closes.
			Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportUp ] = InputSource.None;
			Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportDown ] = InputSource.None;
			Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportRight ] = InputSource.None;
			Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ingame_MoveViewportLeft ] = InputSource.None;
		}

		// Slot 15 of the pending direct-control binds is reset whenever it is set, so a later call
		// does not see the same press still pending.
		if ( Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[ 15 ] != InputSource.None )
		{
			Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[ 15 ] = InputSource.None;
		}
	}

    /// <summary>
    /// Routes one wheel movement to exactly one consumer, in priority order. An expanded dropdown
    /// comes first, then drawn windows in AllWindows order that accept it, then map zoom when no
    /// window is open. Otherwise the first drawn window in the fixed chain below gets it.
    /// </summary>
    public void MouseWheel(float MouseWheelDelta)
    {
        //process the top G UI first, if there is one
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
        {
            ZenmevelGUIManager.Instance.ExpandedDropdown.HandleMouseWheel(MouseWheelDelta);
            return;
        }

        //next process open windows before the map itself
        for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
        {
            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
            if (window.ShouldBeDrawnNextGUIFrame == false)
                continue;
            // A drawn window that returns false lets the wheel continue to later windows and then
            // to the fallback logic below.
            if (window.TryHandleMouseWheelInternal(MouseWheelDelta) == true)
                return;
        }

        // Map zoom only happens while the game is running or paused. A negative delta zooms out by
        // one table step. The cursor-centred setting is inverted into the CenterZoom flag.
        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) == false )
        {
            if ( this.RunStatus != RunStatus.Running &&
                this.RunStatus != RunStatus.Paused)
                return;
            this.DoZoom( 1, MouseWheelDelta < 0, !this.GameSettings.MouseZoomInCenterOnCursor, this.GameSettings.WheelZoomSpeed );
        }
        else
        {
            // Only the first drawn window in this chain receives the wheel, so if two are drawn,
            // the one listed earlier wins.
            if (NotificationHistoryWindow.Instance.ShouldBeDrawnNextGUIFrame)
                NotificationHistoryWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (AlienBleatsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                AlienBleatsWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (TipsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                TipsWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame)
                TechnologyWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (ShipTypeDetailsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                ShipTypeDetailsWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame)
                RaceAttitudeBarGraphWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if(PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame)
                PostContractResultsWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (LogbookWindow.Instance.ShouldBeDrawnNextGUIFrame)
                LogbookWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if (AdviserWindow.Instance.ShouldBeDrawnNextGUIFrame)
                AdviserWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if(FederationWindow.Instance.ShouldBeDrawnNextGUIFrame)
                FederationWindow.Instance.HandleMouseWheel(MouseWheelDelta);
            else if(InventoryWindow.Instance.ShouldBeDrawnNextGUIFrame)
                InventoryWindow.Instance.HandleMouseWheel(MouseWheelDelta);
        }
    }

    /// <summary>
    /// Moves the zoom along a precomputed table of levels instead of multiplying it, so repeated
    /// wheel ticks always land on the same set of values. The table is built lazily and rebuilt
    /// when GameSettings.ZoomIncrements changes.
    /// </summary>
    private void DoZoom(int Ticks, bool ZoomOut, bool CenterZoom, float Speed)
    {
        if ( this.zoomTable == null || this.lastZoomTableIncrements != Game.Instance.GameSettings.ZoomIncrements )
        {
            // The table has ZoomIncrements + 1 entries, so index 0 through ZoomIncrements are all
            // valid zoom levels.
            zoomTable = new float[Game.Instance.GameSettings.ZoomIncrements + 1];
            this.lastZoomTableIncrements = Game.Instance.GameSettings.ZoomIncrements;
            // The table is split into three bands with different step sizes. Example:
            // ZoomIncrements 11 gives Length 12, firstQuart 2, secondQuart 4 and thirdQuart 6.
            // Steps after indices 0–1 use difference, steps after 2–5 use difference2, and steps
            // after 6–11 use difference3.
            int firstQuart = zoomTable.Length / 6;
            int secondQuart = firstQuart + firstQuart;
            int thirdQuart = firstQuart + firstQuart + firstQuart;
            FInt difference = ( FInt.FromParts( 1, 0 ) - FInt.FromParts( 0, 400 ) ) / firstQuart;
            FInt difference2 = ( FInt.FromParts( 0, 400 ) - FInt.FromParts( 0, 150 ) ) / secondQuart;
            FInt difference3 = ( FInt.FromParts( 0, 150 ) - FInt.FromParts( 0, 8 ) ) / thirdQuart;

            // The second and third step sizes are floored at FInt.Smallest so each step in those
            // bands still changes the value.
            if ( difference2 < FInt.Smallest )
                difference2 = FInt.Smallest;
            if ( difference3 < FInt.Smallest )
                difference3 = FInt.Smallest;

            float currentFloat = 1f;
            for ( int i = 0; i < zoomTable.Length; i++ )
            {
                zoomTable[ i ] = currentFloat;
                if ( i < firstQuart )
                    currentFloat -= difference.ToFloatNonSim();
                else if ( i < thirdQuart )
                    currentFloat -= difference2.ToFloatNonSim();
                else
                    currentFloat -= difference3.ToFloatNonSim();
                // Any value that passes Game.FullMaxZoom is pinned to it. The check on i also
                // forces the final entry to FullMaxZoom, so the last table index is always that
                // limit.
                if ( currentFloat < Game.FullMaxZoom || i >= this.zoomTable.Length - 2 )
                    currentFloat = Game.FullMaxZoom;
            }
        }

        // The search starts from GetAdditiveZoom rather than this.Zoom directly, and the flag
        // passed depends on the zoom direction.
        float zoomToStartAt = GetAdditiveZoom( !ZoomOut );

        // The result is the first entry equal to or below the starting zoom. If no entry
        // qualifies, index 0 is kept.
        int indexClosestToZoom = 0;
        for( int i = 0; i < this.zoomTable.Length; i++ )
        {
            if ( this.zoomTable[ i ] == zoomToStartAt )
            {
                indexClosestToZoom = i;
                break;
            }
            else if ( this.zoomTable[ i ] < zoomToStartAt )
            {
                indexClosestToZoom = i;
                break;
            }
        }

        // Holding the ZoomAtDoubleSpeed bind doubles the number of table steps taken by this call.
        if ( this.ActiveKeyBinds[ (int)KeyBind.ZoomAtDoubleSpeed ] != InputSource.None )
            Ticks *= 2;
        // Zooming out moves toward the end of the table, where values approach FullMaxZoom.
        // Zooming in moves toward index 0.
        if ( ZoomOut )
            indexClosestToZoom += Ticks;
        else
            indexClosestToZoom -= Ticks;

        // The index is clamped to the table bounds, so extra ticks at either end leave the zoom on
        // the first or last entry.
        if ( indexClosestToZoom < 0 )
            indexClosestToZoom = 0;
        else if ( indexClosestToZoom >= this.zoomTable.Length )
            indexClosestToZoom = this.zoomTable.Length - 1;

        zoomToStartAt = zoomTable[ indexClosestToZoom ];

        // SetZoomWithSpeed is only called when the target differs, so wheel ticks at a table limit
        // start no zoom change.
        if ( zoomToStartAt != this.Zoom )
            this.SetZoomWithSpeed( zoomToStartAt, false, CenterZoom, Speed );
    }

    public ZenmevelPoint PointFromCursor( ZenmevelPoint P )
    {
        return this.PointFromCursor( P.X, P.Y );
    }

    /// <summary>
			/// Converts a point in screen space to a point on the world map.
			/// </summary>
			public ZenmevelPoint PointFromCursor(int X, int Y)
            {
                // The screen offset is divided by Zoom, rounded, and then shifted by the viewport
                // origin. Example: Zoom 0.5, ViewportX 100 and X 30 give RoundToInt(60) + 100 =
                // 160.
                return ZenmevelPoint.Create(this.GetWorldDistanceFromScreenDistance(X) + this.ViewportX, this.GetWorldDistanceFromScreenDistance(Y) + this.ViewportY);
            }

            public int GetWorldDistanceFromScreenDistance( int Distance )
    {
        return UnityEngine.Mathf.RoundToInt( Distance / this.Zoom );
    }

    /// <summary>
    /// Converts a point on the world map to a point of screen space.
    /// </summary>
    public ZenmevelPoint PointToCursor( ZenmevelPoint P )
    {
        ZenmevelPoint ConvertedP = this.PointToCursor( P.X, P.Y );
        return ZenmevelPoint.Create( ConvertedP.X, ConvertedP.Y );
    }

    /// <summary>
    /// Converts a point on the world map to a point of screen space.
    /// </summary>
    public ZenmevelPoint PointToCursor( int X, int Y )
    {
        // This is the inverse of PointFromCursor: subtract the viewport origin, then multiply by
        // Zoom. Example: X 160, ViewportX 100 and Zoom 0.5 give RoundToInt(30) = 30. Rounding in
        // both directions means a round trip can be off by a unit at fractional zooms.
        X -= this.ViewportX;
        Y -= this.ViewportY;
        X = UnityEngine.Mathf.RoundToInt( X * this.Zoom );
        Y = UnityEngine.Mathf.RoundToInt( Y * this.Zoom );
        return ZenmevelPoint.Create( X, Y );
    }

    /// <summary>
    /// Single-axis versions of PointToCursor that use the same subtract-then-scale steps, for
    /// callers that need only one coordinate.
    /// </summary>
    public int XToCursor( int X )
    {
        X -= this.ViewportX;
        X = UnityEngine.Mathf.RoundToInt( X * this.Zoom );
        return X;
    }

    public int YToCursor( int Y )
    {
        Y -= this.ViewportY;
        Y = UnityEngine.Mathf.RoundToInt( Y * this.Zoom );
        return Y;
    }

    /// <summary>
    /// Builds a two-section CSV in a temporary buffer and writes it as EventsExport.csv. The first
    /// section has a header of Planet, Race and one column per RCIBarType, from Economic up to but
    /// not including Length, followed by rows the writer adds for each planet. The second section
    /// has a header of Planet, Race, EventType and Likelihood, followed by its own planet rows.
    /// </summary>
    private void DoExportEventsSpreadsheet()
    {
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
            return;

        using ( ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer() )
        {
            buffer.Add( "Planet" );
            buffer.Add( "," ).Add( "Race" );
            for ( RCIBarType barType = RCIBarType.Economic; barType < RCIBarType.Length; barType++ )
                buffer.Add( "," ).Add( barType.ToString() );
            // One NodeReportWriter shares the buffer, so both DoForPlanets passes append to the
            // same text in order.
            NodeReportWriter writer = new NodeReportWriter { buffer = buffer };
            World.Instance.DoForPlanets( writer.AppendRCIImpacts );
            // Two line breaks end the first section's data and leave a blank line before the
            // second header.
            buffer.Add( System.Environment.NewLine );
            buffer.Add( System.Environment.NewLine );
            buffer.Add( "Planet" );
            buffer.Add( "," ).Add( "Race" );
            buffer.Add( "," ).Add( "EventType" );
            buffer.Add( "," ).Add( "Likelihood" );
            World.Instance.DoForPlanets( writer.AppendEventLikelihoods );
            // Any same-named error file is cleared before the export is written through
            // WriteToInfoFile.
            ClearErrorFileIfExists( "EventsExport.csv" );
            Configuration.WriteToInfoFile( "EventsExport.csv", buffer.ToString(), false );
        }
    }

    /// <summary>
    /// Pausing is a toggle sent as a queued ChangeSimulationSpeed ability, not a direct speed
    /// change. A nonzero player-set speed requests 0, and a speed of 0 requests regularSpeed.
    /// </summary>
    public void DoPauseButtonLogic()
    {
        Game.Instance.PlaySound( "Pause", SoundType.Interface );
        float regularSpeed = 1f;
        if ( World.Instance.GetIsInNonSimulationCombat() )
            regularSpeed = 1f;
        QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        Ability.FloatMagnitude = World.Instance.SimulationSpeedSetByPlayer != 0 ? 0 : regularSpeed;
        Game.Instance.QueueAbilityUse( Ability );
    }

    /// <summary>
    /// Fast forward is refused during non-simulation combat. It is also refused unless the player
    /// is in dispatch or ObserverMode is an enabled conduct. Turning it on queues speed 5 and
    /// turning it off queues speed 1.
    /// </summary>
    public void DoFastForwardButtonLogic_SolarMap( bool TurnOn )
    {
        if ( World.Instance.GetIsInNonSimulationCombat() )
            return;
        if ( World.Instance.PlayerIsInDispatch == false &&
            World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) == false )
            return;
        float speedToSetTo = 1f;
        float fastForwardSpeed = 5f;
        QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        Ability.FloatMagnitude = TurnOn ? fastForwardSpeed : speedToSetTo;
        Game.Instance.QueueAbilityUse( Ability );
    }

    /// <summary>
    /// Uses the same gates as DoFastForwardButtonLogic_SolarMap, but turning it on queues speed 80.
    /// Turning it off also returns to speed 1.
    /// </summary>
    public void DoSuperFastForwardButtonLogic_SolarMap( bool TurnOn )
    {
        if ( World.Instance.GetIsInNonSimulationCombat() )
            return;
        if ( World.Instance.PlayerIsInDispatch == false &&
            World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) == false)
            return;
        float speedToSetTo = 1f;
        float fastForwardSpeed = 80f;
        QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        Ability.FloatMagnitude = TurnOn ? fastForwardSpeed : speedToSetTo;
        Game.Instance.QueueAbilityUse( Ability );
    }

    /// <summary>
    /// Only applies in non-simulation combat. It queues the first COMBAT_SPEED_INCREMENTS entry,
    /// scanning from the start, that is greater than the current requested speed. Example: entries
    /// {0.5, 1, 2, 4} with a current speed of 1 queue 2. When no entry is greater, nothing is
    /// queued.
    /// </summary>
    public void DoCombatSpeedIncrement()
    {
        if ( World.Instance.GetIsInNonSimulationCombat() == false )
            return;
        for ( int i = 0; i < Configuration.COMBAT_SPEED_INCREMENTS.Length; i++ )
        {
            if ( Configuration.COMBAT_SPEED_INCREMENTS[ i ] > World.Instance.CombatSpeedRequestedByPlayer )
            {
                QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.ChangeCombatSimulationSpeed );
                Ability.FloatMagnitude = Configuration.COMBAT_SPEED_INCREMENTS[ i ];
                Game.Instance.QueueAbilityUse( Ability );
                return;
            }
        }
    }

    /// <summary>
    /// Mirrors DoCombatSpeedIncrement by scanning from the end for the first entry below the
    /// current requested speed. Example: entries {0.5, 1, 2, 4} with a current speed of 1 queue
    /// 0.5. When no entry is lower, nothing is queued.
    /// </summary>
    public void DoCombatSpeedDecrement()
    {
        if ( World.Instance.GetIsInNonSimulationCombat() == false )
            return;
        for ( int i = Configuration.COMBAT_SPEED_INCREMENTS.Length - 1; i >= 0; i-- )
        {
            if ( Configuration.COMBAT_SPEED_INCREMENTS[ i ] < World.Instance.CombatSpeedRequestedByPlayer )
            {
                QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.ChangeCombatSimulationSpeed );
                Ability.FloatMagnitude = Configuration.COMBAT_SPEED_INCREMENTS[ i ];
                Game.Instance.QueueAbilityUse( Ability );
                return;
            }
        }
    }

    /// <summary>
    /// Does nothing outside combat. Otherwise it shows a confirmation popup, and the StartWithdraw
    /// ability is queued from the popup's callback rather than here.
    /// </summary>
    public void DoWithdrawButtonLogic()
    {
        if ( World.Instance.CurrentCombat == null )
            return;
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "ConfirmPopup_WithdrawHeader" ), Language.Current.GetValue( "ConfirmPopup_WithdrawBody" ),
                delegate ( bool Yes )
                {
                    QueuedAbilityUse Ability = QueuedAbilityUse.Create( AbilityType.StartWithdraw );
                    Game.Instance.QueueAbilityUse( Ability );
                }, null );
    }

    /// <summary>
    /// The button is the one with the red 'X'.
    /// </summary>
    public void EnableStandardCloseButton( UnityRenderer R, int Left,
        int Top, RawGUIMouseEventHandler ClickDelegate, RawGUIMouseEventHandler NonEventDelegate )
    {
        // Uses the same drawing and hit zone as the full overload, on the
        // DrawLayer.GUI_LowestFreestandingStuffUnsorted layer.
        this.EnableStandardCloseButton( R, Left, Top, ClickDelegate, NonEventDelegate,
            DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    }

    /// <summary>
    /// The button is the one with the red 'X'.
    /// </summary>
    public void EnableStandardCloseButton( UnityRenderer R, int Left,
        int Top, RawGUIMouseEventHandler ClickDelegate, RawGUIMouseEventHandler NonEventDelegate, DrawLayer Layer )
    {
        R.DrawImage( imgCloseButton, Left, Top, DrawFrom.UpperLeftScreen, Layer );
        // When this image is the one flagged in ButtonImageToDrawTwice, it is drawn four more
        // times on the same spot and layer, stacked over the first draw.
        if ( Game.Instance.ButtonImageToDrawTwice == imgCloseButton )
        {
            R.DrawImage( imgCloseButton, Left, Top, DrawFrom.UpperLeftScreen, Layer );
            R.DrawImage( imgCloseButton, Left, Top, DrawFrom.UpperLeftScreen, Layer );
            R.DrawImage( imgCloseButton, Left, Top, DrawFrom.UpperLeftScreen, Layer );
            R.DrawImage( imgCloseButton, Left, Top, DrawFrom.UpperLeftScreen, Layer );
        }

            // The clickable area is a fixed 32 by 36 box centred inside the sprite. Example: a 40
            // by 40 sprite gives xAdjust 4 and yAdjust 2, so the zone starts at Left + 4 and Top +
            // 2. The zone is registered for this frame only, so the method must be called every
            // frame the button should respond.
            int xAdjust = (imgCloseButton.SpriteWidth - 32) / 2;
            int yAdjust = (imgCloseButton.SpriteHeight - 36) / 2;
            ZenmevelRectangle MouseZone = new ZenmevelRectangle { X = Left + xAdjust, Y = Top + yAdjust, Width = 32, Height = 36 };
            Game.Instance.AddMouseZone_ThisFrameOnly( MouseZone, ClickDelegate );
    }

    public void CheckForLogicWhenNoMouseButtonIsBeingHeld()
    {
    }

    public void DoNetworkHandling()
    {
    }

    /// <summary>
    /// Only ConnectionIndex is used to find the account. An unknown index, or a call during game
    /// start, does nothing.
    /// </summary>
    public void ServerHasDisconnectedClient( int PlayerNumber, int ConnectionIndex )
    {
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
            return;
        PlayerAccount DisconnectedAccount = World.Instance.GetPlayerAccountByConnectionIndex( ConnectionIndex );
        if ( DisconnectedAccount != null )
        {
            DisconnectedAccount.HandleAccountHasDisconnected();
        }
    }

    public void ClientDisconnectedFromServer( string Message )
    {
        // WasClient must be read before the reset below, because those lines change the process
        // mode and run status it depends on. It decides whether the popup reports a failed
        // connection or a dropped one.
        bool WasClient = Game.Instance.ProcessMode == ProcessMode.MultiplayerClient &&
            Game.Instance.RunStatus != RunStatus.GameStart;
        // The order matters: the game loop is unfrozen and the old game cleared before status
        // switches to GameStart and single-player or host mode. Only then is the client wrapper
        // shut down and the main menu shown.
        this.FreezeGameLoop = false;
        this.ClearAllTraceOfExistingGame();
        this.DisconnectedFromServer = true;
        Game.Instance.SetRunStatus(RunStatus.GameStart);
        Game.Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        NetworkClientWrapper.Instance.ShutDown(false);
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        if (WasClient == false)
        {
            Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1") + "\n" + Message);
        }
        else
        {
            Instance.ShowModelessPopup(Language.Current.GetValue("DisconnectedT"), Language.Current.GetValue("Disconnected1") + "\n" + Message);
        }
    }

    /// <summary>
    /// Server-side dispatch for one incoming message. Any exception in the switch is logged to
    /// ServerReceivingData.txt instead of escaping to the network layer.
    /// </summary>
    public void ServerReceivingData( int ConnectionIndex, NetworkMessageType Type, string Message )
    {
        // Receipt is noted for any known account before the message type is checked, so even
        // heartbeats and unknown types count as activity.
        PlayerAccount PlayerAccount = World.Instance.GetPlayerAccountByConnectionIndex( ConnectionIndex );
        if ( PlayerAccount != null )
            PlayerAccount.ServerOnly_NoteJustReceivedMessageFromThisAccount();
        try
        {
            switch ( Type )
            {
                case NetworkMessageType.S_RequestAbilityUse:
                    using ( ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer() )
                    {
                        buffer.ClearAndSwitchTo( Message );
                        QueuedAbilityUse QueuedAbility = QueuedAbilityUse.DeserializeFrom( buffer );
                        // The counter increases for every ability request received, including ones
                        // that fail deserialization below.
                        Game.NumberAbilityUsesInMultiplayer++;
                        if ( QueuedAbility == null || QueuedAbility.AbilityTypeData == null )
                            break;
                        // A connection index of -1 does not queue the ability here. The raw
                        // message goes to the client-side handler as a C_NotifyOfAbilityUse. Any
                        // other index is stamped on the ability before queuing, so its source
                        // connection travels with it.
                        if ( ConnectionIndex == -1 )
                            Game.Instance.ClientReceivingData( NetworkMessageType.C_NotifyOfAbilityUse, Message );
                        else
                        {
                            QueuedAbility.CameFromMultiplayerClientConnectionIndex = ConnectionIndex;
                            Game.Instance.QueueAbilityUse( QueuedAbility );
                        }
                    }
                    break;
                case NetworkMessageType.S_ChatMessage:
                    using ( ZenmevelSerializationBuffer outbuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
                    {
                        outbuffer.AddRaw( Message );
                        this.SendIngameChat( outbuffer );
                    }
                    break;
                case NetworkMessageType.S_ReportPause:
                    NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_ReportPause, Message );
                    break;
                // The message carries a UserCD string, a GameVersion as Int32 and a credentials
                // flag, read in that order. Each early return below exits the whole method, not
                // just the switch.
                case NetworkMessageType.S_ReceiveCustomerID:
                    if ( World.Instance.GetIsLoaded() == false )
                        return; //should never happen, but protect in case it does happen somehow
                    string UserCD = "";
                    GameVersion ReceivedGameVersion = GameVersion.None;
                    bool WillNeedCredentials = false;
                    using ( ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer() )
                    {
                        buffer.ClearAndSwitchTo( Message );
                        UserCD = buffer.ReadString();
                        ReceivedGameVersion = (GameVersion)buffer.ReadInt32();
                        WillNeedCredentials = buffer.ReadBool();
                        // A version mismatch is refused with both version strings, the received
                        // one first, separated by a comma.
                        if ( ReceivedGameVersion != Game._GameVersion )
                        {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch,
                                Configuration.GetStringForGameVersion( ReceivedGameVersion ) + "," + Game.GameVersionString, ConnectionIndex );
                            return;
                        }
                        // A client whose UserCD equals the host's profile name is refused.
                        if ( UserCD == Game.Instance.CurrentLocalPlayerProfile.ProfileName )
                        {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost, "", ConnectionIndex );
                            return;
                        }
                    }
                    // A known UserCD reuses its existing account. If that account is still marked
                    // connected, it is kicked first, then bound to the new connection index.
                    PlayerAccount account = World.Instance.FindPlayerAccountByCustomerIDAndUsername( UserCD );
                    if ( account != null )
                    {
                        if ( account.DoNotReferenceOnClient_IsConnected )
                            account.KickPlayer( true );//will then also get disconnected from the server's perspective
                        account.CurrentConnectionIndex = ConnectionIndex;
                        account.ServerOnly_NoteJustReceivedMessageFromThisAccount();
                    }
                    // The room check applies only to new accounts and to existing ones not
                    // currently marked connected. It counts every account in AllPlayerAccounts,
                    // connected or not. Example: LastMaxConnectedPlayers 4 with 4 stored accounts
                    // refuses the login.
                    if ( account == null || account.DoNotReferenceOnClient_IsConnected == false )
                    {
                        if ( World.Instance.AllPlayerAccounts.Count >= Instance.GameSettings.LastMaxConnectedPlayers )
                        {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom, "", ConnectionIndex );
                            return;
                        }
                    }

                    //generate a new account here, if appropriate
                    if ( account == null )
                    {
                        account = PlayerAccount.CreateBrandNew( UserCD );
                        account.CurrentConnectionIndex = ConnectionIndex;

                        //tell all the other players we've got a new player
                        using ( ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
                        {
                            // The new account is serialized once, and the same buffer is sent to
                            // every other account in AllPlayerAccounts.
                            account.SerializeTo( buffer, true );
                            for ( int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++ )
                            {
                                PlayerAccount otherAccount = World.Instance.AllPlayerAccounts[ i ];
                                if ( otherAccount == account )
                                    continue; //skip the one we're adding
                                otherAccount.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_NotifyOfNewPlayerAccount, buffer );
                            }
                        }
                    }

                    //now, we need to do the expensive steps of bundling up the world data
                    if ( account != null )
                    {
                        // The account is marked connected before the slot search. The search picks
                        // the lowest of slots 0–7 that has no account or only a disconnected one.
                        // Example: slots 0 and 1 held by connected accounts and slot 2 empty gives
                        // slot 2.
                        account.SetIsConnected( true );
                        account.SlotOnServer = -1;
                        for ( int i = 0; i < 8; i++ )
                        {
                            PlayerAccount checkingAccount = World.Instance.GetPlayerAccountBySlotOnServer( i );
                            if ( checkingAccount == null || checkingAccount.DoNotReferenceOnClient_IsConnected == false )
                            {
                                account.SlotOnServer = i;
                                break;
                            }
                        }
                        // If all eight slots are taken, the connected flag is rolled back and the
                        // method returns before any chat announcement or world data goes out.
                        if ( account.SlotOnServer == -1 )
                        {
                            account.SetIsConnected( false );
                            ZenmevelDebugging.ProcessAssertionFailure( "ServerReceivingData:S_SendCredentials: no available player slots!" );
                            return;
                        }

                        Instance.ComposeAndSendIngameChat(string.Format(Language.Current.GetValue("PlayerConnected"), account.GetNameForShowingToOtherPlayers()));
                        // The connection is announced in chat first, then the full per-account
                        // world data is built and sent.
                        this.SendWorldDataForFirstTime( account);
                    }
                    break;
                case NetworkMessageType.S_Heartbeat:
                    break;
                default:
                    // Unknown types are logged with the type and raw message, and the method
                    // continues without throwing.
                    Configuration.WriteToErrorFile( "ServerReceivingData.txt", "Unknown server message type", Type + "|" + Message );
                    break;
            }
        }
        catch (System.Exception e)
        {
            Configuration.WriteToErrorFile("ServerReceivingData.txt", "Server Receiving Data", e.ToString());
        }
    }

    /// <summary>
    /// Host-only. The shared world string is computed lazily on the first remote connected account
    /// and reused for the rest. No string is built if no such account exists. It carries -1 for
    /// both ids and true for WasRunningSameWorld.
    /// </summary>
    public void SendWorldDataToAllConnectedPlayers()
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        string WorldDataForEveryone = "";
        for ( int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++ )
        {
            PlayerAccount account = World.Instance.AllPlayerAccounts[ i ];
            if ( account == Game.Instance.LocalPlayerAccount )
                continue;
            if ( account.DoNotReferenceOnClient_IsConnected == false )
                continue;
            if ( WorldDataForEveryone == "" )
                WorldDataForEveryone = this.CalculateWorldDataString(-1,-1, true);
            this.SendWorldDataInner( WorldDataForEveryone, account );
        }
    }

    public void SendWorldDataForFirstTime( PlayerAccount playerAccount)
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        // Unlike the broadcast, this string is built per account with that account's key and slot,
        // and WasRunningSameWorld is false.
        string wholeGameEncoded = this.CalculateWorldDataString(playerAccount.PlayerPrimaryKeyID, playerAccount.SlotOnServer, false);
        this.SendWorldDataInner( wholeGameEncoded, playerAccount );
    }

    private void SendWorldDataInner( string compressedWorldData, PlayerAccount playerAccount )
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        using ( ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            buffer.AddItem( compressedWorldData );
            playerAccount.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_SendWorldData, buffer );

            // After the world data, a host that has logged an unhandled exception also sends an
            // empty C_NotifyOfServerHadFatalError message to the same account.
            if ( Game.Instance.HasLoggedUnhandledException )
            {
                ZenmevelSerializationBuffer notifyBuffer = new ZenmevelSerializationBuffer();
                playerAccount.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_NotifyOfServerHadFatalError, notifyBuffer );
            }
        }
    }

    /// <summary>
    /// The header is the key, slot and flag in that order, followed by the world metadata, all
    /// GZip-compressed into one string. A reader must take the three header items in this order
    /// before the metadata. Client processes return an empty string.
    /// </summary>
    public string CalculateWorldDataString(int PlayerPrimaryKeyID, int SlotOnServer, bool WasRunningSameWorld)
    {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
            return "";
        string result;
        using (ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
        {
            buffer.AddItem(PlayerPrimaryKeyID);
            buffer.AddItem(SlotOnServer);
            buffer.AddItem(WasRunningSameWorld);
            World.Instance.SerializeWorldMetadataTo( buffer, true);

            result = Compressor.CompressStringGZip(buffer.ToString(), false);
        }
        return result;
    }

    /// <summary>
    /// Expects "type|contents" and splits at the first '|'. Example: "12|a|b" gives type 12 and
    /// contents "a|b". Input is dropped if the '|' is missing, the type has a non-digit character
    /// (as in "-3|x"), the type is empty (TryParse fails), or the type is above 255 (as in
    /// "300|x").
    /// </summary>
    public void ClientReceivingEncodedData( string EncodedMessage )
    {
        if ( EncodedMessage == "" || EncodedMessage.IndexOf( "|" ) < 0 )
            return;
        string TypeStr = EncodedMessage.Substring( 0, EncodedMessage.IndexOf( "|" ) );
        string Contents = EncodedMessage.Substring( EncodedMessage.IndexOf( "|" ) + 1 );
        NetworkMessageType type = NetworkMessageType.None;
        for ( int i = 0; i < TypeStr.Length; i++ )
            if ( !char.IsDigit( TypeStr[ i ] ) )
                return;
        int typeInt;
        if ( !int.TryParse( TypeStr, out typeInt ) )
            return;
        if ( typeInt > 255 )
            return;
        // The cast goes through byte, which the 255 limit above keeps in range.
        type = (NetworkMessageType)(byte)typeInt;

        this.ClientReceivingData( type, Contents );
    }
    #endregion Instance Methods

}
