/*
 * Collects every reason a contract type cannot be offered or taken at a map node, returning result
 * codes, where an empty list means the contract is valid. Deprecated types return at once. Other
 * types go through general checks driven by the type's requirement flags and thresholds, then
 * checks tied to the base contract type, and finally a pass that strips duplicate codes. Several
 * helper calls on the owner's race state append their own reasons to the same list, which is why
 * duplicates can appear. The list is a reused field cleared at the start of each call, so a result
 * a caller still holds is emptied and refilled by the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class ContractTypeData
{
	/// <summary>
	/// Race1 feeds the credit cost and several race-relative checks below. Race2, RelatedNodeID and
	/// AndorParty only feed the credit cost. An InfluenceRequired of -10000 or lower turns its
	/// check off. IsForAddingToContractsWindow adds two checks that apply only when filling the
	/// contracts window.
	/// </summary>
	public List<AbilityUseResultType> CheckForInvalidatingReasons(MetaMapNode Node, RaceType Race1, RaceType Race2, int RelatedNodeID, AndorPartyType AndorParty, int InfluenceRequired, bool IsForAddingToContractsWindow)
	{
		// Clearing first matters because the list is reused; without it, codes from the previous
		// contract or node would leak into this answer.
		tempStatic_WhyThisIsInvalidList.Clear();

		#region check replacements
		// A deprecated type gets just this one code and skips every other check, so in that case
		// the list holds a single entry.
		if(IsDeprecated)
		{
			tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NeverShownOnContractsWindow);
			return tempStatic_WhyThisIsInvalidList;
		}
		#endregion

		#region check general invalidations
		// Observer mode blocks contracts unless developer mode is on.
		if (World.Instance.ObserverMode && !Game.Instance.IsDeveloperMode) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InObserverMode);
		// A node whose owner race is None only accepts contracts from the black market division.
		if (Node.Owner.Type == RaceType.None && Division != ContractDivision.BlackMarket) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_IneligibleForBlackMarket);

		if(IsForAddingToContractsWindow)
		{
			if (IsNeverOnContractsWindow) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NeverShownOnContractsWindow);
			if (Node.GetHasContractOfType(Type)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyHaveContractOfThatType);
		}

		// The credit cost, computed with no tech chosen, must not exceed the world's credit; an
		// equal amount is accepted. Example: a cost of 500 with 500 credit passes, while 501
		// fails.
		if (GetCreditCost(Node, Race1, Race2, RelatedNodeID, AndorParty, TechType.None, null) > World.Instance.Credit) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientCredit);
		if (!World.Instance.GetCanAndorContractCategoryBeDone(Category)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_WrongAndorPoliticalParty);
		if (!Node.GetCanAcutianContractCategoryBeDone(Category)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet);

		// Alliance and spacefaring checks run only for nodes with an owner race. Here an owner
		// counts as an ally when it is in some alliance that is not hostile to the player; no
		// alliance, or a hostile one, counts as a non-ally.
		if(Node.Owner.Type != RaceType.None)
		{
			if(RequiresNonAlly && Node.Owner.State.CurrentAlliance != AllianceType.None && !Node.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNonAlly);
			if(RequiresAlly && (Node.Owner.State.CurrentAlliance == AllianceType.None || Node.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresAlly);
			if(RequiresSpacefaring && Node.Owner.State.IsNotSpacefaring) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSpacefaring);
			if(RequiresNonSpacefaring && Node.Owner.State.IsSpacefaring) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNonSpacefaring);
		}

		// A requirement of None accepts any node type.
		if (RequiresMetaMapNodeType != MetaMapNodeType.None && RequiresMetaMapNodeType != Node.TypeData.Type) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresAnotherMetaMapNodeType);
		if (NeverForDestroyedPlanets && Node.TypeData.IsDestroyedPlanet) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_DestroyedPlanet);
		if (RequiresMajorDockableNode && !Node.TypeData.IsMajorDockableNode) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanet);
		// Here an outpost means dockable but neither major dockable nor market dockable. When the
		// outpost check adds its reason, the else skips the planet-or-destroyed check, so this
		// pair never reports both.
		if (RequiresOutpost && (!Node.TypeData.IsDockableNode || Node.TypeData.IsMajorDockableNode || Node.TypeData.IsMarketDockable)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresOutpost);
		else if (RequiresMajorDockableOrDestroyedPlanetNode && !Node.TypeData.IsMajorDockableNode && !Node.TypeData.IsDestroyedPlanet) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanet);
		// An informant is demanded only on major dockable nodes; other nodes pass without one.
		if (RequiresLocalInformant && Node.TypeData.IsMajorDockableNode && !Node.HasPlayerInformant) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresLocalInformant);
		// One flag covers two races, and each race has its own reason code.
		if (BlockedByThoraxianHivemindsAndAndorUtopias && Node.Owner.Type == RaceType.Andor) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BlockedByAndorUtopia);
		if (BlockedByThoraxianHivemindsAndAndorUtopias && Node.Owner.Type == RaceType.Thoraxian) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BlockedByThoraxianHivemind);
		if (RequiresNonMajorDockableNode && Node.TypeData.IsMajorDockableNode) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresOutpost);
		// Both ownership flags use the same GetIsPlayerOwned(true) test, so at most one of the two
		// can pass for a given node.
		if (RequiresPlayerOwned && !Node.GetIsPlayerOwned(true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlayerOwned);
		if (RequiresNotPlayerOwned && Node.GetIsPlayerOwned(true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNotPlayerOwned);
		if (RequiresNotBetrayalMode_AndHides && World.Instance.GameMode == GameModeType.Betrayal_EXP1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNotBetrayalMode_AndHides);
		if (RequiresNotBetrayalMode_ButShows && World.Instance.GameMode == GameModeType.Betrayal_EXP1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNotBetrayalMode_ButShows);
		if (RequiresPresenceOfDefenseShips && Node.DefenseArmadas.Count <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresDefenseShips);
		if (RequiresLocalSpyProbes && Node.GetTotalLocalSpyProbes() <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSpyProbes);
		// Smugglers need both a piratical owner and at least one smuggler in the stockpile. The
		// two are tested separately and can both be reported.
		if (RequiresLocalSmugglers && Node.Owner.IsNotPiratical) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequriesPiraticalRace);
		if (RequiresLocalSmugglers && Node.Stockpile[StockpileItemType.Smugglers] < 1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSmugglers);
		if (RequiresLocalOverwhelmingAttack && !Node.WasUnderOverwhelmingAttackOnLastCheck) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresLocalOverwhelmingAttack);
		// The lambda scans the owner's planets for any that was under overwhelming attack at its
		// last check, and one such planet is enough.
		if (RequiresRequiresOverwhelmingAttackAnywhere)
		{
			bool foundOverwhelmingAttack = false;
			Node.Owner.State.DoForPlanets((MetaMapNode planetNode) =>
			{
				if (planetNode.WasUnderOverwhelmingAttackOnLastCheck) foundOverwhelmingAttack = true;
			});
			if (!foundOverwhelmingAttack) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresOverwhelmingAttackAnywhere);
		}
		// Thresholds of 10000 or more turn these four checks off. Otherwise the owner's lowest
		// value of that bar across its planets must not exceed the limit. Example: a limit of 30
		// passes when the lowest planet is at 25 and fails when it is at 35.
		if (RequiresPlanetWithAtMost_RCI_Economic < 10000)
		{
			if (Node.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Economic) > RequiresPlanetWithAtMost_RCI_Economic) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Economic);
		}
		if (RequiresPlanetWithAtMost_RCI_Environmental < 10000)
		{
			if (Node.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Environmental) > RequiresPlanetWithAtMost_RCI_Environmental) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Environmental);
		}
		if (RequiresPlanetWithAtMost_RCI_PublicOrder < 10000)
		{
			if (Node.Owner.State.GetLowestOfAnyPlanet(RCIBarType.PublicOrder) > RequiresPlanetWithAtMost_RCI_PublicOrder) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_PublicOrder);
		}
		if (RequiresPlanetWithAtMost_RCI_Medical < 10000)
		{
			if (Node.Owner.State.GetLowestOfAnyPlanet(RCIBarType.Medical) > RequiresPlanetWithAtMost_RCI_Medical) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPlanetWithAtMost_RCI_Medical);
		}
		// In the mirror case, thresholds of -10000 or less turn the checks off. The value tested
		// is this node's own RCI impact, which must be at least the threshold.
		if (RequiresThisPlanetAtLeast_RCI_Economic > -10000)
		{
			if (Node.GetRCIImpact(RCIBarType.Economic) < RequiresThisPlanetAtLeast_RCI_Economic) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Economic);
		}
		if (RequiresThisPlanetAtLeast_RCI_Environmental > -10000)
		{
			if (Node.GetRCIImpact(RCIBarType.Environmental) < RequiresThisPlanetAtLeast_RCI_Environmental) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Environmental);
		}
		if (RequiresThisPlanetAtLeast_RCI_PublicOrder > -10000)
		{
			if (Node.GetRCIImpact(RCIBarType.PublicOrder) < RequiresThisPlanetAtLeast_RCI_PublicOrder) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_PublicOrder);
		}
		if (RequiresThisPlanetAtLeast_RCI_Medical > -10000)
		{
			if (Node.GetRCIImpact(RCIBarType.Medical) < RequiresThisPlanetAtLeast_RCI_Medical) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresThisPlanetAtLeast_RCI_Medical);
		}
		// The contract stays blocked until the world reaches the configured solar month.
		if (MustBeAtLeastSolarMonthBeforeShows > World.Instance.SolarMonths) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresHigherSolarMonth);
		if (RequiresAbsenceOfDefenseShips && Node.DefenseArmadas.Count > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresAbsencesOfDefenseShips);
		// The proxy cost is computed with no races chosen. A cost of zero skips the check;
		// otherwise the node must hold at least that many proxies.
		if (GetCostInVotingProxies(Node, RaceType.None, RaceType.None) > 0 && Node.PeltianVotingProxies < GetCostInVotingProxies(Node, RaceType.None, RaceType.None)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientVotingProxies);
		// Leverage is read for this contract's category at the node and compared against the cost
		// in the same way.
		if (GetCostInLeverage(Node, RaceType.None, RaceType.None) > 0 && Node.GetLeverageForCategory(Category) < GetCostInLeverage(Node, RaceType.None, RaceType.None)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientLeverage);
		// An empty race list accepts any owner race.
		if (RequiresRace.Count > 0 && !RequiresRace.Contains(Node.Owner.Type)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresDifferentRace);
		if (RequiresFederationNode && Node.Owner.State.CurrentAlliance != AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresFederationNode);
		if (RequiresNonFederationNode && Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNonFederationNode);
		// An empty mood list sets no requirement. With moods listed, a node with no hive queen
		// fails, as does one whose queen's mood is not in the list.
		if (RequiredMoods.Count > 0 && (Node.HiveQueen == null || !RequiredMoods.Contains(Node.HiveQueenMood))) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresDifferentMood);
		// The owner's influence must reach the required amount.
		if (InfluenceRequired > -10000 && Node.Owner.State.Influence < InfluenceRequired) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientInfluence_General);

		// On Acutian nodes, every category other than Normal needs at least one CEO present whose
		// industry has a positive base credit cost for this contract. A node with no CEOs fails.
		// The same code may already have come from the category check above, and the final pass
		// removes the repeat.
		if(!IgnoresAcutianIndustryAndBoarinePriorityRestrictions && Node.Owner.Type == RaceType.Acutian && Category != ContractCategory.Normal)
		{
			bool foundCEOWithNecessaryCodekey = false;
			for (int i = 0; i < Node.AcutianCEOs.Count; i++)
			{
				if(AcutianBaseCreditCosts[Node.AcutianCEOs[i].AcutianCEOIndustry] > 0)
				{
					foundCEOWithNecessaryCodekey = true;
					break;
				}
			}
			if (!foundCEOWithNecessaryCodekey) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet);
		}
		// An empty party list accepts any ruling party.
		if (RequiredParties.Count > 0 && !RequiredParties.Contains(World.Instance.AndorRulingParty)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_WrongAndorPoliticalParty);
		// A Boarine node with a regent fails when this contract's cost change for the regent's
		// priority is exactly zero, while a node with no regent passes. The Ignores flag lifts
		// both this and the Acutian restriction above.
		if (Node.Owner.Type == RaceType.Boarine && Category != ContractCategory.Normal && Node.BoarineRegent != null && CreditCostChangesWithBoarinePriority[Node.BoarineRegent.BoarinePriority] == 0 && !IgnoresAcutianIndustryAndBoarinePriorityRestrictions) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoBoarineRegentWithSuitablePriority);

		// The consumed ship type must appear at least once among the other player ships.
		if(ConsumesShipType != ShipType.None)
		{
			bool foundShipType = false;
			for(int i = 0; i < World.Instance.OtherPlayerShips.Count; i++)
			{
				ShipType st = World.Instance.OtherPlayerShips[i];
				if(st == ConsumesShipType)
				{
					foundShipType = true;
					break;
				}
			}
			if (!foundShipType) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSpecificShipType);
		}

		// A missing event and a different event report the same code.
		if(RequiresEventType != NodeEventType.None)
		{
			if (Node.CurrentEvent == null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSpecificEvent);
			else if (Node.CurrentEvent.Type != RequiresEventType) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresSpecificEvent);
		}

		// Outsourcing needs two things: the player must hold an outpost of that type that can be
		// outsourced, and no node anywhere may already carry an outsourced contract that needs
		// that outpost type. Only one outsourcing per outpost type can run at a time.
		if(RequiresOutsourcingType != MetaMapNodeType.None)
		{
			if (!World.Instance.GetDoesPlayerHaveOutsourceableOutpostOfType(RequiresOutsourcingType)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresOutsourceablePlayerOutpost);
			if (World.Instance.GetDoesAnyNodeMeet((MetaMapNode node) =>
			{
				return node.OutsourcedContract != null && node.OutsourcedContract.TypeData.RequiresOutsourcingType == RequiresOutsourcingType;
			})) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_ThatOutsourcingNeedIsAlreadyBeingMet);
		}

		// At least one other race must rate the owner above -100; a race at exactly -100 does not
		// count.
		if(RequiresFirstRaceSelection)
		{
			bool foundOne = false;
			World.Instance.DoForRacesMeeting(null, (rState) =>
			{
				if(rState != Node.Owner.State && rState.GetAttitude(Node.Owner.Type) > -100)
				{
					foundOne = true;
				}
			});
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidRaceSelection);
		}
		// The lambda visits every planet and sets the flag when any is a valid selection for
		// display; the visit does not stop early.
		if(RequiresPlanetSelection)
		{
			bool foundOne = false;
			World.Instance.DoForPlanets((MetaMapNode potentialNode) =>
			{
				if (GetIsPlanetSelectionValidForDisplay(Node, potentialNode))
				{
					foundOne = true;
				}
			});
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidPlanetSelection);
		}

		// Each selection check below walks its enum from a named first member up to Length, stops
		// at the first value valid for display, and adds one code when none is.
		if(RequiresDiseaseSelection)
		{
			bool foundOne = false;
			for(DiseaseType type = DiseaseType.MaggotPox; type < DiseaseType.Length; type++)
			{
				if(GetIsDiseaseSelectionValidForDisplay(Node, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidDiseaseSelection);
		}
		if (RequiresEvidenceSelection)
		{
			bool foundOne = false;
			for (EvidenceType type = EvidenceType.EvidenceOfBetrayal; type < EvidenceType.Length; type++)
			{
				if (GetIsEvidenceSelectionValidForDisplay(Node, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidEvidenceSelection);
		}
		if (RequiresResourceSelection)
		{
			bool foundOne = false;
			for (PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++)
			{
				if (GetIsResourceSelectionValidForDisplay(Node, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidResourceSelection);
		}
		if(RequiresTechSelection)
		{
			bool foundOne = false;
			for (TechType type = TechType.SolettaArray; type < TechType.Length; type++)
			{
				if (GetIsTechSelectionValidForDisplay(Node, RaceType.None, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidTechSelection);
		}
		if(RequiresNodeTypeSelection)
		{
			bool foundOne = false;
			for (MetaMapNodeType type = MetaMapNodeType.HomeFleet; type < MetaMapNodeType.Length; type++)
			{
				if (GetIsNodeTypeSelectionValidForDisplay(Node, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidNodeTypeSelection);
		}
		if(RequiresBuildingTypeSelection)
		{
			bool foundOne = false;
			for (NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++)
			{
				if (GetIsBuildingTypeSelectionValidForDisplay(Node, type.GetData()))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidBuildingSelection);
		}
		if(RequiresBribeItemSelection)
		{
			bool foundOne = false;
			// Bribe items come from the name-sorted list rather than from an enum walk.
			for (int i = 0; i < BribeTypeData.SortedByName.Count; i++)
			{
				if(GetIsBribeItemSelectionValidForDisplay(Node, BribeTypeData.SortedByName[i]))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidBribeItemSelection);
		}
		if(RequiresNumberSelection)
		{
			bool foundOne = false;
			// Values are tried from the minimum up to and including the maximum in steps of
			// NumberSelectionStep, which must be positive for the loop to advance. Example: 100 to
			// 500 by 100 tries 100, 200, 300, 400 and 500. A minimum above the maximum tries
			// nothing and fails.
			for(int i = NumberSelectionMinimum; i <= NumberSelectionMaximum; i += NumberSelectionStep)
			{
				if(GetIsNumberSelectionValidForDisplay(Node, i, RaceType.None, BribeType.None, PlanetRawResourceType.None))
				{
					foundOne = true;
					break;
				}
			}
			if (!foundOne) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresValidNumberSelection);
		}

		// A required game mechanic must currently be enabled.
		if (RequiredGameMechanicType != GameMechanicType.None && !RequiredGameMechanicType.GetData().GetIsEnabled())
		{
			tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiredGameMechanicTypeNotUnlocked);
		}

		// In betrayal mode, contracts that create or join federation deals are barred.
		if(World.Instance.GameMode == GameModeType.Betrayal_EXP1)
		{
			if(IsFederationCreateNewDeal || IsFederationJoinExistingDeal)
			{
				tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BetrayalModePreventsFederationDeals);
			}
		}

		#endregion

		#region check individual contract types

		// Switching on BaseType lets variants of a contract share one set of checks.
		switch (BaseType)
		{
			// Derelict nodes, outposts that cannot be captured and outposts of a
			// betrayal-controlled race are each reported with their own code.
			case ContractType.CaptureScienceOutpost:
			case ContractType.CaptureManufacturingOutpost:
				{
					if (Node.IsDerelict) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotCaptureDerelict);
					if (!Node.TypeData.IsCapturableOutpost) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeDestroyedNotCaptured);
					if (Node.Owner.State.IsBetrayalControlledRace) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotCaptureOutpostYourRaceAlreadyOwnsInBetrayalMode);
				}
				break;
			case ContractType.DestroyMilitaryOutpost:
				{
					// The capturable flag splits outposts: capture contracts need it set, and this
					// contract needs it clear.
					if (Node.TypeData.IsCapturableOutpost) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeCapturedNotDestroyed);
				}
				break;
			case ContractType.GiftOutpost:
				{
					if (Node.OutsourcedContract != null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotGiftOutsourcedOutpost);
				}
				break;
			case ContractType.LaunchPlanetcrackerAtPlanet:
				{
					if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUncolonizedMoonsToStrapRocketsTo);
				}
				break;
			case ContractType.FindAndDestroyPirateBaseWithHelp:
			case ContractType.RaidPirateConvoyForLootWithHelp:
				{
					// If no pirate bases remain, the else skips the second lookup. Otherwise the
					// pirate base race lookup, given the owner's race, must not come back as None.
					if (World.Instance.PirateBases.Count <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
					else if (World.Instance.GetRandomPirateBaseRace(Node.Owner.Type) == RaceType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPirateBasesOfOtherRaces);

					// Nodes the player does not own need an owner influence of at least zero.
					if (!Node.GetIsPlayerOwned(true) && Node.Owner.State.Influence < 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientInfluence_0);

					if(BaseType == ContractType.RaidPirateConvoyForLootWithHelp)
					{
						// Raiding a convoy also needs a remaining convoy signal.
						if (World.Instance.RemainingPirateConvoySignals <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresPirateConvoySignal);
					}
				}
				break;
			case ContractType.BuyHydralTech:
				{
					// The two calls differ only in their boolean, and their reason codes separate
					// two cases: nothing left to unlock at all, or nothing unlockable right now.
					// The else lets only one of the two appear. The typed variants below follow
					// the same pattern.
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeft);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesAvailableNowButMoreLater);
				}
				break;
			case ContractType.BuyHydralTech_Weapons:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.DirectFireWeapon, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeftOfType);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.DirectFireWeapon, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesOfTypeAvailableNowButMoreLater);
				}
				break;
			case ContractType.BuyHydralTech_Offensive:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Offensive, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeftOfType);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Offensive, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesOfTypeAvailableNowButMoreLater);
				}
				break;
			case ContractType.BuyHydralTech_Operations:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Operations, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeftOfType);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Operations, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesOfTypeAvailableNowButMoreLater);
				}
				break;
			case ContractType.BuyHydralTech_SpecialAbility:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Specialty, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeftOfType);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.Specialty, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesOfTypeAvailableNowButMoreLater);
				}
				break;
			case ContractType.SearchNearbyIceBeltForHydralTechnology:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeft);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesAvailableNowButMoreLater);
					// Searches also need a race that could turn pirate, a remaining tech signal,
					// and a node location inside an ice belt.
					if (World.Instance.GetRandomSpacefaringPotentialPiraticalRace(RaceType.None) == RaceType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPotentialPirates);

					if (!Node.GetIsPlayerOwned(true) && Node.Owner.State.Influence < 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientInfluence_0);

					if (World.Instance.RemainingHydralTechSignals <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresHydralTechSignal);
					if (!World.Instance.GetIsPointInIceBelt(Node.Location)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresIceBelt);
				}
				break;
			case ContractType.DefendOutpost:
			case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
			case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
			case ContractType.HelpInvaderArmadasWithAttack:
				{
					// All four defend and assist contracts need an attacking fleet at the node,
					// looked up with the same argument.
					if (Node.GetFirstAttackingFleet(true) == null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoAttackingFleet);
				}
				break;
			case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
				{
					if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, false)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesLeft);
					else if (!World.Instance.GetAreThereAnyUnlockableSpecialAbilities(PlayerFlagshipAbilityType.None, true)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoUnlockableSpecialAbilitiesAvailableNowButMoreLater);
					if (World.Instance.GetRandomSpacefaringPotentialPiraticalRace(RaceType.None) == RaceType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPotentialPirates);

					if (!Node.GetIsPlayerOwned(true) && Node.Owner.State.Influence < 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientInfluence_0);

					if (World.Instance.RemainingHydralTechSignals <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresHydralTechSignal);
					// The asteroid belt search repeats the ice belt checks, swapping in the
					// asteroid belt location test.
					if (!World.Instance.GetIsPointInAsteroidBelt(Node.Location)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresAsteroidBelt);
				}
				break;
			case ContractType.Skylaxian_PacifyAFADemonstrators:
			case ContractType.AttackAFAOnFederationPlanet:
			case ContractType.AttackAFAOnNonFederationPlanet:
				{
					if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
					// The BaseType test in each line picks the requirement: insurgents for the two
					// attack contracts, demonstrators for the pacify contract.
					if (Node.Stockpile[StockpileItemType.AntiFederationInsurgents] < 1 && BaseType != ContractType.Skylaxian_PacifyAFADemonstrators) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoInsurgents);
					if (Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] < 1 && BaseType == ContractType.Skylaxian_PacifyAFADemonstrators) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoDemonstrators);
				}
				break;
			case ContractType.BuyInformant:
				{
					if (Node.HasPlayerInformant) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NodeHasInformant);
				}
				break;
			case ContractType.HireDiplomat:
				{
					if (Node.Owner.State.HasPlayerDiplomat) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaceAlreadyHasDiplomat);
				}
				break;
			case ContractType.FireDiplomat:
				{
					if (!Node.Owner.State.HasPlayerDiplomat) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaceAlreadyHasNoDiplomat);
				}
				break;
			case ContractType.HelpResearchVaccine:
				{
					// The else keeps disease data from being looked up when there is no disease.
					if (Node.CurrentDisease == DiseaseType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoDisease);
					else if (Node.Owner.State.ResearchedTechs.Contains(Node.CurrentDisease.GetData().PreventedBy)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_ClientAlreadyHasVaccine);
				}
				break;
			case ContractType.HireBioTerrorists:
				{
					if (Node.CurrentDisease == DiseaseType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoDisease);
					if (Node.Owner.State.ResearchedTechs.Contains(Node.CurrentDisease.GetData().PreventedBy)) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_ClientHasVaccine);
				}
				break;
			case ContractType.Skylaxian_VoteToJoinExistingFederation:
				{
					// These federation helpers write their own codes into the same list, so the
					// checks after them may repeat codes the helpers already added.
					Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Node.Owner.State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.JoinByPlayerConvincing_Base, false);
					if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyInFederation);
					if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
					Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
				}
				break;
			case ContractType.Skylaxian_AttackAnotherRace:
				{
					List<AbilityUseResultType> attackInvalidReasons;
					// The attack action's choice weight for the owner decides. When it is zero or
					// below, all the reasons returned through the out list are copied in.
					if (RaceActionType.Attack_HydralRequest.GetData().GetChoiceWeight(Node.Owner.State, false, true, out attackInvalidReasons) <= 0) tempStatic_WhyThisIsInvalidList.AddRange(attackInvalidReasons);
				}
				break;
			case ContractType.Skylaxian_StopAttacking:
				{
					if (Node.Owner.State.RemainingMonthsOfBurlustTurmoil > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotStopAttackingDuringTurmoil);
				}
				break;
			case ContractType.Skylaxian_DestroyPirateBase:
				{
					if (World.Instance.PirateBases.Count <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
					// Owners with base armada power under 30 are reported; exactly 30 passes.
					if (Node.Owner.State.GetTotalBaseArmadaPower() < 30) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaceHasToLittleArmadaPowerToBeWillingToSendAfterPirates);
				}
				break;
			case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
				{
					if (Node.Owner.State.CurrentAlliance != AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaceIsNotInFederation);
				}
				break;
			case ContractType.Skylaxian_AccelerateWarshipMobilization:
				{
					if (Node.HasDoubledShipConstructionRateForXMonths > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_WarshipMobilizationIsAlreadyAccelerated);
				}
				break;
			case ContractType.Skylaxian_PrioritizeTheEnvironment:
				{
					if (Node.GetHasTrendStopper()) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
					// A trend stopper blocks these four contracts. A positive trend already on the
					// same bar also blocks, while a negative trend on that bar, or any trend on
					// another bar, does not.
					if (Node.TrendingRCIValue == RCIBarType.Environmental && Node.TrendingPositive) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
				}
				break;
			case ContractType.Skylaxian_Industrialize:
				{
					if (Node.GetHasTrendStopper()) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
					if (Node.TrendingRCIValue == RCIBarType.Economic && Node.TrendingPositive) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
				}
				break;
			case ContractType.Skylaxian_InvestInMedicine:
				{
					if (Node.GetHasTrendStopper()) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
					if (Node.TrendingRCIValue == RCIBarType.Medical && Node.TrendingPositive) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
				}
				break;
			case ContractType.Skylaxian_CrackDownOnCrime:
				{
					if (Node.GetHasTrendStopper()) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
					if (Node.TrendingRCIValue == RCIBarType.PublicOrder && Node.TrendingPositive) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
				}
				break;
			case ContractType.HireSaboteurs:
				{
					bool foundProperBuilding = false;
					for (NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++)
					{
						// A building type counts only when the node has at least one of it and its
						// data allows sabotage.
						if (Node.Buildings[type] <= 0) continue;
						if (!type.GetData().CanBeSabotaged) continue;
						foundProperBuilding = true;
						break;
					}
					if (!foundProperBuilding) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoBuildingsToSabotage);
				}
				break;
			case ContractType.RepairOutpost:
				{
					if (!Node.IsDerelict) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_OutpostDoesNotNeedRepairs);
				}
				break;
			case ContractType.HireSaboteursAgainstMoonColony:
				{
					bool foundProperBuilding = false;
					for (PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++)
					{
						// Any resource with at least one colonized moon is enough.
						if (Node.ColonizedMoonsForResources[type] > 0)
						{
							foundProperBuilding = true;
							break;
						}
					}
					if (!foundProperBuilding) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoColonizedMoonsToSabotage);
				}
				break;
			case ContractType.Skylaxian_ColonizeMoon:
				{
					if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoMoonsToColonize);
				}
				break;
			case ContractType.MineUncolonizedMoon_NotPlayerOwned:
			case ContractType.MineUncolonizedMoon_AtMyPlanet:
				{
					if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoMoonsToMine);
				}
				break;
			case ContractType.RCIDispatch_Economy_Positive:
			case ContractType.RCIDispatch_Environment_Positive:
			case ContractType.RCIDispatch_Medical_Positive:
			case ContractType.RCIDispatch_PublicOrder_Positive:
			case ContractType.RCIDispatch_Economy_Negative:
			case ContractType.RCIDispatch_Environment_Negative:
			case ContractType.RCIDispatch_Medical_Negative:
			case ContractType.RCIDispatch_PublicOrder_Negative:
				{
					// no special checks required
				}
				break;
			case ContractType.HarvestSpaceJunk_NotPlayerOwned:
			case ContractType.HarvestSpaceJunk_PlayerOwned:
				{
					// The node needs at least 200 space junk.
					if (Node.SpaceJunkBuildup < 200) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientSpaceJunk);
				}
				break;
			case ContractType.Skylaxian_BrokerTradeRoute:
				{
					// A route needs another owned planet where both races rate each other at 60 or
					// more, and the two ends must not both be science outposts or both be
					// manufacturing outposts. It also needs a third race that rates both sides
					// above 0, is not anti-trade and whose navy is not set only to defend its own planets.
					bool foundAnyPotentialTradeRoutes = false;
					// Returning from the lambda skips only that planet, and the visit goes on with
					// the rest.
					World.Instance.DoForPlanets((MetaMapNode potentialNode) =>
					{
						if(potentialNode != Node)
						{
							if (potentialNode.Owner.Type == RaceType.None) return;
							if (potentialNode.Owner.State.GetAttitude(Node.Owner.Type) < 60) return;
							if (Node.Owner.State.GetAttitude(potentialNode.Owner.Type) < 60) return;
							if (Node.TypeData.Type == MetaMapNodeType.ScienceOutpost && potentialNode.TypeData.Type == MetaMapNodeType.ScienceOutpost) return;
							if (Node.TypeData.Type == MetaMapNodeType.ManufacturingOutpost && potentialNode.TypeData.Type == MetaMapNodeType.ManufacturingOutpost) return;
							// Third races are walked from Acutian up to Length. The node's own
							// owner can count as the third race only when the player owns the
							// node, and the other planet's owner never can. The break leaves only
							// this inner loop.
							for(RaceType otherRace = RaceType.Acutian; otherRace < RaceType.Length; otherRace++)
							{
								if(!Node.GetIsPlayerOwned(true) && otherRace == Node.Owner.Type) continue;
								if(otherRace == potentialNode.Owner.Type) continue;
								if(RaceTypeExtensionMethods.GetData(otherRace).State.GetAttitude(Node.Owner.Type) <= 0) continue;
								if(RaceTypeExtensionMethods.GetData(otherRace).State.GetAttitude(potentialNode.Owner.Type) <= 0) continue;
								if(RaceTypeExtensionMethods.GetData(otherRace).IsAntiTrade) continue;
								if(RaceTypeExtensionMethods.GetData(otherRace).State.CurrentNavalPriority == NavyPriorityType.DefendPlanets) continue;
								foundAnyPotentialTradeRoutes = true;
								break;
							}
						}
					});
					if (!foundAnyPotentialTradeRoutes) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPossibleTradeRoutes);
				}
				break;
			case ContractType.Skylaxian_BreakOffTradeRoute:
				{
					bool foundAnyPotentialTradeRoutes = false;
					World.Instance.DoForPlanets((MetaMapNode potentialNode) =>
					{
						if (potentialNode != Node)
						{
							if (potentialNode.Owner.Type == RaceType.None) return;
							// Only an existing route to the other planet can be broken off.
							if (!Node.GetMayBreakTradeRouteWith(potentialNode)) return;
							foundAnyPotentialTradeRoutes = true;
						}
					});
					if (!foundAnyPotentialTradeRoutes) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoExistingTradeRoutes);
				}
				break;
			case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
				{
					bool foundAnyPotentialTradeRoutes = false;
					World.Instance.DoForPlanets((MetaMapNode potentialNode) =>
					{
						if (potentialNode != Node)
						{
							if (potentialNode.Owner.Type == RaceType.None) return;
							// Only a route to the other planet without a tariff yet is open to a
							// new tariff. The eliminate check needs a tariff in place.
							if (!Node.GetMayAddTariffAgainst(potentialNode)) return;
							foundAnyPotentialTradeRoutes = true;
						}
					});
					if (!foundAnyPotentialTradeRoutes) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoExistingUntariffedTradeRoutes);
				}
				break;
			case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
				{
					bool foundAnyPotentialTradeRoutes = false;
					World.Instance.DoForPlanets((MetaMapNode potentialNode) =>
					{
						if (potentialNode != Node)
						{
							if (potentialNode.Owner.Type == RaceType.None) return;
							if (!Node.GetMayLiftTariffAgainst(potentialNode)) return;
							foundAnyPotentialTradeRoutes = true;
						}
					});
					if (!foundAnyPotentialTradeRoutes) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoExistingTariffedTradeRoutes);
				}
				break;
			case ContractType.Skylaxian_CreateFederationWithOtherRace:
				{
					if (World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationAlreadyExists);
					Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
					// Race1 is the proposed partner. The owner's join checks and the pairing check
					// with the partner both write into the list.
					Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Race1.GetData().State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.Creation, false);
				}
				break;
			case ContractType.Burlust_CreateStrongFederation:
				{
					if (World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationAlreadyExists);
					Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
					// Both races must be alive, with attitudes of at least 90 in both directions.
					// Example: an Acutian rating of 95 toward the owner still fails if the owner
					// rates the Acutians at 89.
					if (!RaceType.Acutian.GetData().State.GetIsStillAlive(true) || RaceType.Acutian.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Acutian) < 90 ||
						!RaceType.Boarine.GetData().State.GetIsStillAlive(true) || RaceType.Boarine.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Boarine) < 90)
						tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresBothAcutianAndBoarine);
				}
				break;
			case ContractType.Peltian_CreateFederationForSafety:
				{
					if (World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationAlreadyExists);
					Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
					// The same rule applies here, with Andor and Skylaxian as the two races.
					if (!RaceType.Andor.GetData().State.GetIsStillAlive(true) || RaceType.Andor.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Andor) < 90 ||
						!RaceType.Skylaxian.GetData().State.GetIsStillAlive(true) || RaceType.Skylaxian.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Skylaxian) < 90)
						tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresBothAndorAndSkylaxian);
				}
				break;
			case ContractType.Skylaxian_InvestInInfrastructure:
				{
					// This needs both a building left to build and no extra construction project
					// already running.
					if (Node.GetRandomBuildableBuilding(true) == NodeBuildingType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoBuildingsLeftToBuild);
					if (Node.ExtraConstructionProjectMonthsRemaining > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_SpecialBuildingProjectAlreadyUnderway);
				}
				break;
			case ContractType.RaidTraderConvoy:
				{
					bool foundAnyRaidableResources = false;
					// Only nodes the player does not own are searched, so a player-owned node
					// always gets the reason. Otherwise any raw resource stored at 800 or more is
					// enough.
					if(!Node.GetIsPlayerOwned(true))
					{
						for (PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++)
						{
							if(Node.GetStoredResourceAmount(type) >= 800)
							{
								foundAnyRaidableResources = true;
								break;
							}
						}
					}
					if (!foundAnyRaidableResources) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoRawResourcesToSteal);
				}
				break;
			case ContractType.Burlust_BuyGossip:
			case ContractType.Burlust_HireBurlustSpies:
				{
					// The ban applies whenever the owner is in the federation.
					if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotBuyGossipFromBurlustsInFederation);
				}
				break;
			case ContractType.Burlust_ChallengePrimeWarlordToDuel:
			case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
			case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
				{
					// Turmoil months above zero block all three duels.
					if (Node.Owner.State.RemainingMonthsOfBurlustTurmoil > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotDuelDuringTurmoil);
				}
				break;
			case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
				{
					// The owner must rate the Burlusts below zero, and the two must not share an
					// alliance. Two races that both have alliance None do not count as sharing
					// one.
					if (Node.Owner.State.GetAttitude(RaceType.Burlust) >= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_EvucksDontHateBurlustsEnoughToSellBlackmail);
					if (Node.Owner.State.CurrentAlliance != AllianceType.None && Node.Owner.State.CurrentAlliance == RaceType.Burlust.GetData().State.CurrentAlliance) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_EvucksInAllianceWithBurlustsAndCannotSellBlackmail);
				}
				break;
			case ContractType.RaidPlanetForTechnology:
				{
					bool foundOneThatsStealable = false;
					// Scans the owner's researched techs for any the player can steal, stopping at
					// the first.
					for(int i = 0; i < Node.Owner.State.ResearchedTechs.Count; i++)
					{
						if(Node.Owner.State.GetCanPlayerSteal(Node.Owner.State.ResearchedTechs[i]))
						{
							foundOneThatsStealable = true;
							break;
						}
					}
					if (!foundOneThatsStealable) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoTechToSteal);
				}
				break;
			case ContractType.GiftTechnology:
				{
					bool foundOneThatsGiftable = false;
					// Scans the player's techs for any the owner can receive as a gift, stopping
					// at the first.
					for (int i = 0; i < World.Instance.PlayerTechs.Count; i++)
					{
						if (Node.Owner.State.GetCanPlayerGift(World.Instance.PlayerTechs[i]))
						{
							foundOneThatsGiftable = true;
							break;
						}
					}
					if (!foundOneThatsGiftable) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_YouHaveNoTechToGift);
				}
				break;
			case ContractType.AssassinateHiveQueen:
				{
					if (Node.HiveQueen == null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoHiveQueenToAssassinate);
				}
				break;
			case ContractType.AssassinateBoarineRegent:
				{
					if (Node.BoarineRegent == null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoBoarineRegentToAssassinate);
				}
				break;
			case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
				{
					if (Node.BirthRateDoubledForXMonths > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BirthRateAlreadyIncreased);
				}
				break;
			case ContractType.Thoraxian_RecallRaidShips:
				{
					// Recalling raid ships needs raid behaviour that is not already suppressed and
					// at least one owned armada set to raid. Armadas with no owner race
					// are skipped.
					if (Node.Owner.State.SuppressRaidBehaviorForXMonths > 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaidBehaviorAlreadySuppressed);
					bool foundRaider = false;
					Node.Owner.State.DoForArmadas((Armada tempArmada) =>
					{
						if (tempArmada.ParentNode.Owner == null) return;
						if (tempArmada.ParentNode.Owner.Type == RaceType.None) return;
						if (tempArmada.CurrentPriority != ShipPriorityType.Raiding) return;
						foundRaider = true;
					});
					if (!foundRaider) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoRaidingShips);
				}
				break;
			case ContractType.BoostOutpostAndBuildingConstruction:
				{
					if (Node.NormalConstructionProjectType == NodeBuildingType.None && Node.ExtraConstructionProjectType == NodeBuildingType.None) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoOngoingGeneralConstructionProject);
				}
				break;
			case ContractType.SubvertRelationsBetweenRaces:
				{
					if (Node.BoarineRegent != null && Node.BoarineRegent.BoarinePriority == BoarineRegentPriority.SolarUnity) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BoarinesWillNotSubvertRelationsWhenSolarUnity);
					// Counts living races, other than the owner and Race1, that rate the owner
					// below zero and Race1 above zero, and at least two are needed. Example: races
					// rating the owner and Race1 at -10/20, -5/5 and -3/0 give two that count,
					// which just passes.
					int eligibleFound = 0;
					World.Instance.DoForRacesMeeting(null, (rState) => 
					{
						if (rState.GetIsStillAlive(true))
						{
							if (rState.TypeData.Type == Node.Owner.Type || rState.TypeData.Type == Race1)
							{
								// they're skipped and don't count
							}
							else
							{
								if(rState.GetAttitude(Node.Owner.Type) < 0)
								{
									if(rState.GetAttitude(Race1) > 0)
									{
										eligibleFound++;
									}
								}
							}
						}
					});
					if (eligibleFound < 2) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NotEnoughRacesEligibleForSubversion);
				}
				break;
			case ContractType.EncourageRelationsBetweenRaces:
				{
					if (Node.BoarineRegent != null && Node.BoarineRegent.BoarinePriority == BoarineRegentPriority.Defense) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BoarinesWillNotEncourageRelationsWhenDefensive);
					// Encouragement counts races that rate both the owner and Race1 at zero or
					// more. Here zero counts, unlike in the subversion check.
					int eligibleFound = 0;
					World.Instance.DoForRacesMeeting(null, (rState) =>
					{
						if (rState.GetIsStillAlive(true))
						{
							if (rState.TypeData.Type == Node.Owner.Type || rState.TypeData.Type == Race1)
							{
								// they're skipped and don't count
							}
							else
							{
								if (rState.GetAttitude(Node.Owner.Type) >= 0)
								{
									if (rState.GetAttitude(Race1) >= 0)
									{
										eligibleFound++;
									}
								}
							}
						}
					});
					if (eligibleFound < 2) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NotEnoughRacesEligibleForEncouragement);
				}
				break;

			case ContractType.Evuck_InviteIntoFederationWhenMilitarilySupreme:
			case ContractType.Acutian_InviteIntoFederationWhenMilitarilySupreme:
			case ContractType.Boarine_InviteIntoFederationWhenMilitarilySupreme:
			case ContractType.Skylaxian_InviteIntoFederationWhenMilitarilySupreme:
			case ContractType.Andor_InviteIntoFederationWhenMilitarilySupreme:
			case ContractType.Peltian_InviteIntoFederationWhenMilitarilySupreme:
				// The inner switch lists the same six types as the outer cases, so for these types
				// the power checks always run before the shared federation checks.
				switch (BaseType)
				{
					case ContractType.Evuck_InviteIntoFederationWhenMilitarilySupreme:
					case ContractType.Acutian_InviteIntoFederationWhenMilitarilySupreme:
					case ContractType.Boarine_InviteIntoFederationWhenMilitarilySupreme:
					case ContractType.Skylaxian_InviteIntoFederationWhenMilitarilySupreme:
					case ContractType.Andor_InviteIntoFederationWhenMilitarilySupreme:
					case ContractType.Peltian_InviteIntoFederationWhenMilitarilySupreme:
						{
							// Holds the largest effective power among living races other than the
							// owner and Race1, and stays 0 when there are none.
							int highestEffectivePower = 0;
							World.Instance.DoForRacesMeeting(null, (rState) =>
							{
								if (rState.GetIsStillAlive(true))
								{
									if (rState.TypeData.Type == Node.Owner.Type || rState.TypeData.Type == Race1)
									{
										// they're skipped and don't count
									}
									else
									{
										int rEffectivePower = rState.GetTotalEffectiveArmadaPower();
										if (rEffectivePower > highestEffectivePower) highestEffectivePower = rEffectivePower;
									}
								}
							});
							int thisEffectivePower = Node.Owner.State.GetTotalEffectiveArmadaPower();
							// The owner must have at least ten times the largest rival's power.
							// For example, an owner with 15000 is blocked by a rival at 1600,
							// since 15000 < 16000, but passes against a rival at 1500.
							if(thisEffectivePower < highestEffectivePower * 10) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_MustHaveArmadaPower10xLargerThanAnyOtherRace);
							// An absolute floor of 10000 applies as well as the ratio.
							if(thisEffectivePower < 10000) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_MustHaveArmadaPowerOfAtLeast10000);
						}
						break;
				}
				Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Node.Owner.State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.JoinByPlayerInviting_Smug, false);
				if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyInFederation);
				if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
				Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
				break;
			
			case ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder:
			case ContractType.Skylaxian_PressureToJoinFederationDueToOverwhelmingAttacks:
			case ContractType.Acutian_JoinFederationDueToDesperateEconomy:
			case ContractType.Andor_JoinFederationDueToDesperateEnvironmental:
			case ContractType.Evuck_JoinFederationDueToDesperateMedical:
				// These types pass the desperation check kind, where the military supremacy
				// invites above pass the Smug kind.
				Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Node.Owner.State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.JoinByPlayerConvincing_Desperation, false);
				if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyInFederation);
				if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
				Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
				break;
			case ContractType.Burlust_ConvinceToJoinStrongFederation:
				Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Node.Owner.State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.JoinByPlayerConvincing_Desperation, false);
				if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyInFederation);
				if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
				// The reason is added only when neither the Acutians nor the Thoraxians are both
				// alive and in the federation. Example: dead Acutians with Thoraxians in the
				// federation still pass.
				if (!RaceType.Acutian.GetData().State.GetIsStillAlive(true) || RaceType.Acutian.GetData().State.CurrentAlliance != AllianceType.Federation)
				{
					if (!RaceType.Thoraxian.GetData().State.GetIsStillAlive(true) || RaceType.Thoraxian.GetData().State.CurrentAlliance != AllianceType.Federation)
						tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresEitherAcutianOrThoraxian);
				}
				int otherRacesInFed = 0;
				World.Instance.DoForRacesMeeting(null, (rState) =>
				{
					// This counts living federation members other than the owner, the Burlusts and the
					// Peltians.
					// More than one of them blocks the contract.
					if (rState.GetIsStillAlive(true) && rState.TypeData.Type != Node.Owner.Type && rState.TypeData.Type != RaceType.Burlust && rState.TypeData.Type != RaceType.Peltian && rState.CurrentAlliance == AllianceType.Federation) otherRacesInFed++;
				});
				// Zero or one such member passes, while two or more fail.
				if (otherRacesInFed > 1) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RequiresNoMoreThanOneNonStrongRaceInFederation);
				Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
				break;
			case ContractType.Burlust_PressureToJoinFederation:
				Node.Owner.State.GetCanInviteIntoFederationOrCreateWith(Node.Owner.State, tempStatic_WhyThisIsInvalidList, InfluenceRequired, FederationCheckKind.JoinByPlayerConvincing_Desperation, false);
				if (Node.Owner.State.CurrentAlliance == AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_AlreadyInFederation);
				if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
				Node.Owner.State.GetCanJoinFederation(tempStatic_WhyThisIsInvalidList, InfluenceRequired, IsDirectPlayerAction);
				int fedFleetSize = 0;
				int burFleetSize = 0;
				World.Instance.DoForRacesMeeting(null, (rState) =>
				{
					if (!rState.GetIsStillAlive(true)) return;
					// The owner's power is tallied on its own, and the federation total sums the
					// other living members.
					if (rState.TypeData.Type == Node.Owner.Type) burFleetSize += rState.GetTotalEffectiveArmadaPower();
					else if (rState.CurrentAlliance == AllianceType.Federation) fedFleetSize += rState.GetTotalEffectiveArmadaPower();
				});
				// The federation's power must be more than 20 times the owner's. Example: with
				// owner power 100, a federation total of 2000 fails and 2001 passes.
				if (burFleetSize * 20 >= fedFleetSize) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_BurlustsNotImpressedEnoughToJoinFederation);
				break;
			case ContractType.Skylaxian_LaudRace:
			case ContractType.Skylaxian_DenounceRace:
				{
					bool canPotentiallyBeCompliedWith = false;
					// Walks the world race list directly. One living race, other than the owner
					// and Race1, that rates the owner at zero or more is enough.
					for (int i = 0; i < World.Instance.Races.Count; i++)
					{
						RaceState otherRace = World.Instance.Races[i];
						if (otherRace.GetIsStillAlive(true) && otherRace.TypeData.Type != Node.Owner.Type && otherRace.TypeData.Type != Race1)
						{
							if (otherRace.GetAttitude(Node.Owner.Type) >= 0)
							{
								canPotentiallyBeCompliedWith = true;
								break;
							}
						}
					}
					if(!canPotentiallyBeCompliedWith)
					{
						tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoOneWillingToListen);
					}
				}
				break;
			case ContractType.PropertyDevelopment_PlayerOwned:
			case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
			case ContractType.PersonalResearchTechnology_AtMyPlanet:
				// no special validations needed
				break;
			case ContractType.ExpandUsableLandArea_NotPlayerOwned:
			case ContractType.ExpandUsableLandArea_PlayerOwned:
				{
					// The node needs at least 100 unusable land area.
					if (Node.UnusableLandArea < 100) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientUnusableLand);
				}
				break;
			case ContractType.Skylaxian_PrisonerExchange:
			case ContractType.Skylaxian_ReleasePrisoners:
				{
					// The home fleet must hold at least one pilot of the owner's race.
					if (World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[Node.Owner.Type] <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPrisonersOfThatRace);
				}
				break;
			case ContractType.PacifyPirateBase:
				{
					if (!Node.Owner.State.GetCanDoPacifyPirateBase()) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_CannotPacifyPirates);
				}
				break;
			case ContractType.Andor_DestroyAPirateBase:
				{
					if (World.Instance.PirateBases.Count <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
					if (Node.Owner.State.GetTotalBaseArmadaPower() < 30) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_RaceHasToLittleArmadaPowerToBeWillingToAttackPirateBase);
				}
				break;
			case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
			case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
				{
					// Having no warlords and having no warlord for this category share one code.
					// The leverage check runs only when a warlord is found, and it needs leverage
					// above zero.
					if (Node.BurlustWarlords.Count <= 0 || Node.GetWarlordForCategory(Category) == null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoBurlustWarlordsPresent);
					else if (Node.GetWarlordForCategory(Category).Leverage <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_InsufficientLeverage);
				}
				break;
			case ContractType.PacifyDistantAFADemonstrators:
				{
					if (!World.Instance.HasFederationFormed) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_FederationDoesNotExist);
				}
				break;
			case ContractType.TacticalSupportForResistanceFighters:
				{
					// The planet needs a resistance fighter population above zero.
					if (Node.GetTotalMinorityPopulation(MinorityPopulationType.ResistanceFighter) <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_PlanetLacksResistance);
				}
				break;
			case ContractType.Acutian_PacifyAFADemonstrators:
				{
					if (Node.Owner.State.CurrentAlliance != AllianceType.Federation) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NotInFederation);
				}
				break;
			case ContractType.HelpAcutianWarEffort:
				{
					if (Helper_GetValidTargetForHelpAcutianWarEffort()
						== null) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoValidTargetsToAttackToHelpAcutianWarEffort);
				}
				break;
			case ContractType.SupportGroundInvasion:
				{
					// The planet needs an invading ground troop population above zero.
					if (Node.GetTotalMinorityPopulation(MinorityPopulationType.InvadingGroundTroop) <= 0) tempStatic_WhyThisIsInvalidList.Add(AbilityUseResultType.CV_NoGroundInvasionToSupport);
				}
				break;
		}
		#endregion

		#region remove duplicates and return
		// Removes repeated codes and keeps each first occurrence in place. After RemoveAt(j), the
		// next element shifts into slot j, so j is decremented to examine it. Example: [A, B, A,
		// A] becomes [A, B], because both later A entries are removed in the same pass.
		for(int i = 0; i < tempStatic_WhyThisIsInvalidList.Count; i++)
		{
			for(int j = i + 1; j < tempStatic_WhyThisIsInvalidList.Count; j++)
			{
				if(tempStatic_WhyThisIsInvalidList[i] == tempStatic_WhyThisIsInvalidList[j])
				{
					tempStatic_WhyThisIsInvalidList.RemoveAt(j--);
				}
			}
		}
		return tempStatic_WhyThisIsInvalidList;
		#endregion
	}
}
