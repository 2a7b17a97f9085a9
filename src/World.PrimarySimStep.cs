/*
 * Advances the authoritative simulation for one sim loop on any machine that is not a multiplayer
 * client. First it checks whether a pending must-fight contract should start, which closes many
 * windows, may autosave and queues a StartContract ability. Otherwise it steps either the
 * non-simulation combat or solar-map time, which runs month logic, the world step and, on loop
 * zero only, the bleat news ticker. The ticker uses two lists: BleatScrollQueue holds waiting
 * bleats and BleatNewsTicker holds the scrolling ones, with only the leftmost item's X offset
 * stored and later items laid out at width plus 100.
 */
using System;

public partial class World
{
	public bool ProcessSimStepOnPrimaryMachineOnly(int SimLoopNumber)
	{
		// Clients never run this step; they return false at once.
		if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
		{
			return false;
		}
		float gameDeltaTime = Instance.GetGameDeltaTime(ConsiderSimulationSpeed: true);
		// The forced-fight check is skipped during non-simulation combat and while the player is
		// in dispatch.
		if (!GetIsInNonSimulationCombat() && PlayerMustFight_Contract != null && !PlayerIsInDispatch)
		{
			if (PlayerMustFight_Contract.CheckForBlockingReasons(WriteReasonsIfInvalid: true))
			{
				// When blocking reasons exist, the node and contract are cleared and the step goes
				// on as normal below.
				ClearMustFightNodeAndContract(ShouldCheckForGotAwayMessage: true, "(Blocking A!)");
			}
			else
			{
				MetaMapNode homeFleet = GetHomeFleet();
				// The fight starts if the home fleet sits at the contract node's location or is
				// docked at that node.
				if ((homeFleet != null && PlayerMustFight_Contract.ParentNode.Location == homeFleet.Location) || GetHomeFleetDockedNode() == PlayerMustFight_Contract.ParentNode)
				{
					ContractsOrPoliticalDealsWindow.Instance.Close(true);
					CurrentActivityWindow.Instance.Close();
					FlagshipCustomizationWindow.Instance.Close();
					NotificationHistoryWindow.Instance.Close();
					NodeSummaryWindow.Instance.Close();
					PoliticsWindow.Instance.Close();
					AliensWindow.Instance.Close();
					AlienBleatsWindow.Instance.Close();
					TipsWindow.Instance.Close();
					BribesWindow.Instance.Close();
					RaceRelationsWindow.Instance.Close();
					RaceAttitudeBarGraphWindow.Instance.Close();
					PostContractResultsWindow.Instance.Close();
					PopulationGraphWindow.Instance.Close();
					FleetGraphWindow.Instance.Close();
					TechnologyWindow.Instance.Close();
					InventoryWindow.Instance.Close();
					PlanetaryHealthGraphWindow.Instance.Close();
					ShipTypeDetailsWindow.Instance.Close();
					RacialPowerGridWindow.Instance.Close();
					ArmadaManagementWindow.Instance.Close();
					// If a StartContract is already queued from an earlier loop, the save and
					// queueing are not repeated.
					if (!Game.Instance.GetHasQueuedAbilityUses(AbilityType.StartContract))
					{
						if (!Instance.IsIronman)
						{
							SaveGameWindow.Instance.DoSave("AutosaveAtStartOfCombat", true, false);
						}
						QueuedAbilityUse queuedAbilityUse = QueuedAbilityUse.Create(AbilityType.StartContract);
						queuedAbilityUse.IntMagnitude = PlayerMustFight_Contract.PrimaryKeyID;
						queuedAbilityUse.RelatedTech = PlayerMustFight_Contract.RelatedTechType;
						queuedAbilityUse.RelatedNodeType = PlayerMustFight_Contract.RelatedNodeType;
						queuedAbilityUse.RelatedBuilding = PlayerMustFight_Contract.RelatedBuildingType;
						queuedAbilityUse.RelatedResource = PlayerMustFight_Contract.RelatedResourceType;
						// The related node ID travels in OriginPoint.Y.
						queuedAbilityUse.OriginPoint.Y = PlayerMustFight_Contract.RelatedNodeID;
						queuedAbilityUse.RelatedFirstRace = PlayerMustFight_Contract.RelatedFirstRace;
						queuedAbilityUse.RelatedSecondRace = PlayerMustFight_Contract.RelatedSecondRace;
						queuedAbilityUse.RelatedIndustry = PlayerMustFight_Contract.RelatedAcutianIndustry;
						queuedAbilityUse.RelatedParty = PlayerMustFight_Contract.RelatedAndorParty;
						queuedAbilityUse.RelatedDisease = PlayerMustFight_Contract.RelatedDisease;
						queuedAbilityUse.RelatedEvidenceType = PlayerMustFight_Contract.RelatedEvidenceType;
						queuedAbilityUse.RelatedBribeType = PlayerMustFight_Contract.RelatedBribeType;
						queuedAbilityUse.RelatedContractQuantity = PlayerMustFight_Contract.RelatedNumber1;
						Game.Instance.QueueAbilityUse(queuedAbilityUse);
					}
					// Returns false without advancing combat or solar time this loop.
					return false;
				}
			}
		}
		// While a sim-suppressing window shows, no time advances and
		// DoHandlingOfPrimarySimPerTurnStuff is not set.
		if (!ZenmevelGUIManager.Instance.GetIsSimSuppressingWindowShowing())
		{
			if (GetIsInNonSimulationCombat())
			{
				if (DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff)
				{
					ProfilingStopwatchSet.StartRecordingAgainstSample("DoCombatStep");
				}
				CurrentCombat.DoCombatStep(gameDeltaTime);
				if (DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff)
				{
					ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoCombatStep");
				}
			}
			else
			{
				// Carries fractional seconds: a partial of 0.7 plus a delta of 0.5 gives 1.2, so
				// one whole second is added and 0.2 remains; the loop handles deltas of 2 or more.
				Instance.SolarMapRelativeSecondPartial += gameDeltaTime;
				while (Instance.SolarMapRelativeSecondPartial >= 1f)
				{
					Instance.SolarMapRelativeSeconds++;
					Instance.SolarMapRelativeSecondPartial -= 1f;
				}
				if (DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff)
				{
					ProfilingStopwatchSet.StartRecordingAgainstSample("Advance Solar Time");
				}
				double previousSolarMonths = Instance.SolarMonths;
				// Twenty units of game delta time make one month, so a delta of 0.5 adds 0.025
				// months.
				float monthsAdvanced = gameDeltaTime / 20f;
				Instance.SolarMonths += monthsAdvanced;
				// The fast-forward countdown shrinks by the months advanced and is clamped at
				// zero.
				if (RemainingMonthsToSuperFastForwardAfterContract > 0f)
				{
					RemainingMonthsToSuperFastForwardAfterContract -= monthsAdvanced;
					if (RemainingMonthsToSuperFastForwardAfterContract <= 0f)
					{
						RemainingMonthsToSuperFastForwardAfterContract = 0f;
					}
				}
				// Runs DoWorldMonthLogic once for each whole-month boundary crossed, passing the
				// month being left: going from 3.98 to 4.03 runs month 3 only, and a delta
				// crossing several boundaries runs each in order.
				int month = (int)Math.Floor(previousSolarMonths);
				for (int i = (int)Math.Floor(Instance.SolarMonths); month < i; month++)
				{
					DoWorldMonthLogic(month);
				}
				if (DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff)
				{
					ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Advance Solar Time");
				}
				if (!Popup.Instance.ShouldBeDrawnNextGUIFrame)
				{
					ExplanationType.FirstTimeToSolarMap.GetData().ShowIfNoHasAlreadyBeenShown();
				}
				// Only loop zero passes true; a true result ends the step at once, skipping the
				// ticker and the speed reset.
				if (DoWorldStepLogic(gameDeltaTime, SimLoopNumber == 0))
				{
					return true;
				}
				// The ticker only moves on the first loop, so it advances once per step however
				// many loops run.
				if (SimLoopNumber == 0)
				{
					DoBleatTickerStepLogic();
					// Over 10 queued bleats, priorities are pruned from Low upward until at most
					// 10 remain.
					if (Instance.BleatScrollQueue.Count > 10)
					{
						for (BleatPriority bleatPriority = BleatPriority.Low; bleatPriority < BleatPriority.Length; bleatPriority++)
						{
							Helper_DecongestBleatQueue(bleatPriority);
							if (Instance.BleatScrollQueue.Count <= 10)
							{
								break;
							}
						}
					}
					// The next bleat enters only if its start X would be within 10 of the right
					// edge; if it is the only item, the leftmost offset starts just off-screen
					// right.
					if (Instance.BleatScrollQueue.Count > 0 && Instance.GetHypotheticalXOffsetOfNextTickerItem() <= Game.Instance.ActualWidth + 10f)
					{
						Instance.BleatNewsTicker.Add(Instance.BleatScrollQueue[0]);
						Instance.BleatScrollQueue.RemoveAt(0);
						if (Instance.BleatNewsTicker.Count == 1)
						{
							Instance.BleatNewsTickerXOffsetOfLeftmostItem = Game.Instance.ActualWidth + 10f;
						}
					}
				}
			}
			DoHandlingOfPrimarySimPerTurnStuff = true;
		}
		// In developer or observer mode, a non-normal speed reverts to 1 once no fast-forward key
		// or mouse button is held and nothing is queued.
		if (!Instance.GetIsInNonSimulationCombat() && (Game.Instance.IsDeveloperMode || Instance.EnabledConducts.Contains(ConductType.ObserverMode)))
		{
			float normalSpeed = 1f;
			if (SimulationSpeedSetByPlayer != normalSpeed && SimulationSpeedSetByPlayer > 0f && Game.Instance.ActiveKeyBinds[(int)KeyBind.FastForward_SolarMap_UKB1] == InputSource.None && Game.Instance.ActiveKeyBinds[(int)KeyBind.SuperFastForward_SolarMap_UKB1] == InputSource.None && !ZenmevelMouseInput.Instance.LeftBeingHeldDown && !ZenmevelMouseInput.Instance.MiddleBeingHeldDown && !ZenmevelMouseInput.Instance.RightBeingHeldDown && !Game.Instance.GetHasQueuedAbilityUses())
			{
				QueuedAbilityUse speedChange = QueuedAbilityUse.Create(AbilityType.ChangeSimulationSpeed);
				speedChange.FloatMagnitude = normalSpeed;
				Game.Instance.QueueAbilityUse(speedChange);
			}
		}
		return false;
	}

	public static void DoBleatTickerStepLogic()
	{
		if (Instance.BleatNewsTicker.Count > 0)
		{
			// Scrolls left 50 per unit of GameDeltaTime.
			Instance.BleatNewsTickerXOffsetOfLeftmostItem -= Game.Instance.GameDeltaTime * 50f;
			float itemXOffset = Instance.BleatNewsTickerXOffsetOfLeftmostItem;
			// While the leftmost item has scrolled fully past the left edge, it is dropped and the
			// next becomes leftmost: offset -310 with width 300 gives -310 + 400 = 90.
			while (Instance.BleatNewsTickerXOffsetOfLeftmostItem < (float)(-Instance.BleatNewsTicker[0].GetUnwrappedWidthForTicker()))
			{
				itemXOffset += (float)(Instance.BleatNewsTicker[0].GetUnwrappedWidthForTicker() + 100);
				Instance.BleatNewsTicker.RemoveAt(0);
				if (Instance.BleatNewsTicker.Count <= 0)
				{
					Instance.BleatNewsTickerXOffsetOfLeftmostItem = 0f;
					break;
				}
				Instance.BleatNewsTickerXOffsetOfLeftmostItem = itemXOffset;
			}
			itemXOffset = Instance.BleatNewsTickerXOffsetOfLeftmostItem;
			for (int i = 0; i < Instance.BleatNewsTicker.Count; i++)
			{
				// Out-of-date items starting past the right edge are removed without advancing the
				// offset, so later items close the gap; i-- rechecks the shifted index.
				if (itemXOffset > Game.Instance.ActualWidth && Instance.BleatNewsTicker[i].GetIsOutOfDate())
				{
					Instance.BleatNewsTicker.RemoveAt(i);
					i--;
				}
				else
				{
					itemXOffset += (float)(Instance.BleatNewsTicker[i].GetUnwrappedWidthForTicker() + 100);
				}
			}
		}
		// Out-of-date bleats still waiting in the queue are discarded.
		for (int j = 0; j < Instance.BleatScrollQueue.Count; j++)
		{
			if (Instance.BleatScrollQueue[j].GetIsOutOfDate())
			{
				Instance.BleatScrollQueue.RemoveAt(j);
				j--;
			}
		}
	}

	/// <summary>
	/// True if any race still alive holds the given alliance.
	/// </summary>
	public bool GetDoesAllianceExist(AllianceType Alliance)
	{
		for (int i = 0; i < Races.Count; i++)
		{
			RaceState raceState = Races[i];
			if (raceState.CurrentAlliance == Alliance && raceState.GetIsStillAlive())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes, front to back, every non-racial bleat and any racial bleat of the given priority,
	/// stopping once at most 10 remain.
	/// </summary>
	public void Helper_DecongestBleatQueue(BleatPriority PriorityToPrune)
	{
		for (int i = 0; i < Instance.BleatScrollQueue.Count; i++)
		{
			IBleat iBleat = Instance.BleatScrollQueue[i];
			if (iBleat is RacialBleat)
			{
				RacialBleat racialBleat = (RacialBleat)iBleat;
				if (racialBleat.TypeData.Priority != PriorityToPrune)
				{
					continue;
				}
				Instance.BleatScrollQueue.RemoveAt(i);
				i--;
			}
			else
			{
				Instance.BleatScrollQueue.RemoveAt(i);
				i--;
			}
			if (Instance.BleatScrollQueue.Count <= 10)
			{
				break;
			}
		}
	}
}
