/*
 * Decides which actions a race takes up when it runs short of them, and holds the helpers that
 * vet, add and start those actions. ChooseActions clears everything for a race with no planets.
 * For spacefaring races it then tries three forced attacks, and any of them that finds a target
 * ends the call. After that come race-specific and disease-driven picks, and finally a weighted
 * random fill of up to two peaceable and two military slots from the highest priority tier. New
 * actions pass through TryToAddNewAction, which picks targets, and StartNewAction, which enforces
 * the two-per-slot cap and fires the war and start notifications. Several methods reuse shared
 * tempStatic lists that are cleared on each call, so a list they hand back is only valid until the
 * next call.
 */
using System;
using System.Collections.Generic;
using System.IO;

public partial class RaceState  {

	public void ChooseActions() { //when a race runs out of either peaceable or military actions, this gets called
		// A race with no owned planets drops every current action and picks nothing new.
		if ( GetNumberOfOwnedPlanets() <= 0 ) {
			CurrentPeaceableActions.Clear();
			CurrentMilitaryActions.Clear();
			return;
		}

		if ( this.IsSpacefaring ) {
			if ( this.RemainingMonthsOfBurlustTurmoil > 0 ) {
				// The turmoil attack is only considered while turmoil months remain and its choice
				// weight, asked with both flags true, is positive.
				if ( RaceActionType.Attack_BurlustTurmoil.GetData().GetChoiceWeight( this, true, true ) > 0 ) {
					//Choose a random intended target!
					RaceState bestTargetOfOpportunity = null;
					int bestTargetPower = 0;
					// Among met races with attitude of -75 or below, each must pass a random roll,
					// and the strongest by armada power wins. A later race with equal power
					// replaces an earlier one because only a strictly lower power is skipped.
					World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
						if ( race == this ) return;
						float attitude = this.GetAttitude( race.TypeData.Type );
						if ( attitude > -75f ) return;
						// The chance grows as attitude falls. At -75 the bound is 5, giving 5
						// percent. At -100 it is 5+(-25/-5)=10, giving 10 percent. At -175 it is
						// 25, giving 25 percent.
						if ( Configuration.PermanentRandom.Next( 0, 100 ) >= 5f+((attitude+75f)/-5f) ) return;
						int targetStrength = race.GetTotalEffectiveArmadaPower();
						if ( targetStrength < bestTargetPower ) return;
						bestTargetPower = targetStrength;
						bestTargetOfOpportunity = race;
					} );
					if ( bestTargetOfOpportunity != null ) {
						// The attack aims at the chosen race's least defended planet. If there is
						// none, the code falls through to the later checks.
						MetaMapNode leastDefendedNode = bestTargetOfOpportunity.GetLeastDefendedPlanet();
						if ( leastDefendedNode != null ) {
							// An existing turmoil attack on the same node is kept rather than
							// duplicated. If both military slots are already full, StartNewAction
							// adds nothing. Either way armada priorities are re-evaluated, and the
							// return skips every later step of this call.
							if ( !this.GetHasCurrentActionOfType( RaceActionType.Attack_BurlustTurmoil, leastDefendedNode ) ) {
								RaceAction newAction = RaceAction.Create( this, RaceActionType.Attack_BurlustTurmoil );
								newAction.TargetNode = leastDefendedNode;
								newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
								this.StartNewAction( newAction, BleatType.None ); //don't reeval everything afterwards!
							}
							this.ReevaluateAllArmadaPriorities();
							return; //important!
						}
					}
				}
			}

			int wars = GetCountOfWars( true );
			int planets = GetNumberOfOwnedPlanets();
			int armadas = GetTotalArmadas();
			// The race needs three armadas per owned planet before it may attack freely. Example:
			// 4 planets need at least 12 armadas.
			bool militaryCanMargeInAnyDirection = armadas >= planets * 3; //reminder to keep this scaling current

			// Preying needs a race type that does it, a positive choice weight, ground power of at
			// least 10, no Federation membership, at most two wars, and the armada surplus from
			// above.
			if ( TypeData.WillAttackCriticallyWeakPlanets && RaceActionType.Attack_PreyOnCriticallyWeakPlanet.GetData().GetChoiceWeight( this, true, true ) > 0 && this.GetEffectiveTotalGroundPower() >= 10 
				&& this.CurrentAlliance != AllianceType.Federation && wars <= 2 && militaryCanMargeInAnyDirection ) {
				MetaMapNode target = null;
				int myStrength = GetTotalEffectiveArmadaPower();
				// Planets are scanned in AllPlanets order and the first match is taken, not a
				// random or weakest one.
				for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
					MetaMapNode node = World.Instance.AllPlanets[i];
					if ( !node.TypeData.IsMajorDockableNode ) continue;
					//not my own planet because that would mean I had no enemies
					if ( this.GetMustBeFriendlyTowards( node.Owner.Type ) ) continue;
					if ( this.GetAttitude( node.Owner.Type ) >= 10 ) continue; //not if I love them
					if ( node.GetTotalPopulation( true ) > 5 ) continue; //not a planet with more than 5 pop!
					int strength = node.Owner.State.GetTotalEffectiveArmadaPower();
					if ( myStrength < strength ) continue; //don't target overly powerful races!
					
					target = node;
					break;
				}

				if ( target != null ) {
					if ( !this.GetHasCurrentActionOfType( RaceActionType.Attack_PreyOnCriticallyWeakPlanet, target ) ) {
						// Clearing first matters because StartNewAction refuses a military action
						// when two are already held. Without the clear, the prey attack could be
						// silently dropped.
						this.CurrentMilitaryActions.Clear();//critical prey wipes out everything else!
						RaceAction newAction = RaceAction.Create( this, RaceActionType.Attack_PreyOnCriticallyWeakPlanet );
						newAction.TargetNode = target;
						newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
						this.StartNewAction( newAction, BleatType.None ); //don't reeval everything afterwards!
					}
					this.ReevaluateAllArmadaPriorities();
					return; //important!
					
				}
			}

			if ( RaceActionType.Attack_TargetOfOpportunity.GetData().GetChoiceWeight( this, true, true ) > 0 && wars <= 1 && militaryCanMargeInAnyDirection ) {
				//Choose a random intended target!
				RaceState bestTargetOfOpportunity = null;
				int bestTargetPower = 0;
				// The type's attitude ceiling is adjusted by alliance, using integer math. In
				// FearEmpire a negative ceiling becomes 0, otherwise it grows by half (30 becomes
				// 45). In Federation a positive ceiling is quartered (30 becomes 7).
				int attitudeThreshold = this.TypeData.AttacksOfOpportunity_AttitudeCannotBeHigherThan;
				if ( this.CurrentAlliance == AllianceType.FearEmpire ) {
					if ( attitudeThreshold < 0 ) attitudeThreshold = 0;
					else attitudeThreshold += attitudeThreshold/2;
				}
				if ( this.CurrentAlliance == AllianceType.Federation ) {
					if ( attitudeThreshold > 0 ) attitudeThreshold = attitudeThreshold / 4;
				}
				// Race status then shifts the ceiling: an uneasy truce by -100, a truce by -300,
				// internal war by -200, and warlike by +100. Example: a ceiling of 45 under Truce
				// becomes -255.
				switch ( this.CurrentState ) {
				case RaceStatus.UneasyTruce:
					attitudeThreshold -= 100;
					break;
				case RaceStatus.Truce:
					attitudeThreshold -= 300;
					break;
				case RaceStatus.Warlike:
					attitudeThreshold += 100;
					break;
				case RaceStatus.InternalWar:
					attitudeThreshold -= 200;
					break;
				}
				float myPowerThreshold = GetTotalEffectiveArmadaPower()*TypeData.AttacksOfOpportunity_MustOutnumberBy;
				bestTargetOfOpportunity = null;
				bestTargetPower = 0;
				World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
					if ( race == this ) return;
					float attitude = this.GetAttitude( race.TypeData.Type);
					if ( attitude > attitudeThreshold ) return; //too high to attack

					if ( this.CurrentAlliance != AllianceType.None
						&& race.CurrentAlliance == this.CurrentAlliance ) 
						return; //obviously not my ally!

					int targetStrength = race.GetTotalEffectiveArmadaPower();
					// myPowerThreshold is our own armada power times the outnumber factor; the
					// target's power is scaled by it before comparing with our own armada power.
					// Example: our power 10, factor 0.5 and target power 2 give 10, which still
					// qualifies, while target power 3 gives 15 and is skipped.
					if ( targetStrength * myPowerThreshold > GetTotalEffectiveArmadaPower() ) return; 
					// Of the races that pass, the strongest one is kept, and ties go to the race
					// visited later.
					if ( targetStrength < bestTargetPower ) return;
					bestTargetPower = race.GetTotalEffectiveArmadaPower();
					bestTargetOfOpportunity = race;
				} );
				if ( bestTargetOfOpportunity != null ) {
					MetaMapNode leastDefendedNode = bestTargetOfOpportunity.GetLeastDefendedPlanet();
					if ( leastDefendedNode != null ) {
						if ( !this.GetHasCurrentActionOfType( RaceActionType.Attack_TargetOfOpportunity, leastDefendedNode ) ) {
							RaceAction newAction = RaceAction.Create( this, RaceActionType.Attack_TargetOfOpportunity );
							newAction.TargetNode = leastDefendedNode;
							newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
							this.StartNewAction( newAction, BleatType.None ); //don't reeval everything afterwards!
						}
						this.ReevaluateAllArmadaPriorities();
						return; //important!
					}
				}
			}
		}

		// Only race types listed in RequiresRace try the infection action. They also need a free
		// military slot and no infection action already running.
		RaceActionTypeData actionType = RaceActionType.EvuckInfectEnemyPlanet.GetData();
		if ( actionType.RequiresRace.Contains( TypeData.Type ) ) {
			if ( CurrentMilitaryActions.Count < 2 && !GetHasCurrentActionOfType( actionType.Type ) ) {
				// The shared scratch list gathers planet node IDs and is cleared first so no IDs
				// linger from an earlier call.
				tempStatic_ChooseActionsTargets.Clear();
				World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
					if ( race == this ) return;
					float ownAttitude = GetAttitude( race.TypeData.Type );
					if ( ownAttitude > -75 ) return;
					// The roll is the same as the turmoil one: 5 percent at attitude -75, rising
					// by 1 point for every 5 points lower.
					if ( Configuration.PermanentRandom.Next( 0, 100 ) >= 5+(((ownAttitude+75f)/-5f))  ) return;
					race.DoForPlanets( delegate( MetaMapNode node ) {
						if ( node.GetEligibleDiseases( false ).Count > 0 ) 
							tempStatic_ChooseActionsTargets.Add( node.PrimaryKeyID );
					} );
				} );
				if ( tempStatic_ChooseActionsTargets.Count > 0 ) {
					// One collected planet is picked uniformly at random, and the action targets
					// that planet's owner.
					MetaMapNode target = World.Instance.FindMetaMapNodeByID( tempStatic_ChooseActionsTargets[Configuration.PermanentRandom.Next( 0, tempStatic_ChooseActionsTargets.Count)] );
					RaceAction newAction = RaceAction.Create( this, actionType.Type );
					newAction.TargetNode = target;
					newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
					// Unlike the forced attacks above, this step does not return, so the later
					// steps still run and may fill the remaining slots.
					StartNewAction( newAction, BleatType.None );
					newAction.DoActionJustChosenLogic();
				}
			}
		}
		
		//Check for EvUCK if a tech can be stolen
		actionType = RaceActionType.EvuckTechnologySpyProbes.GetData();
		// This step applies the same slot and duplicate checks as the infection step. The scratch
		// list is cleared again so the infection step's IDs are not reused.
		if ( actionType.RequiresRace.Contains( TypeData.Type ) ) {
			if ( CurrentMilitaryActions.Count < 2 && !GetHasCurrentActionOfType( actionType.Type ) ) {
				tempStatic_ChooseActionsTargets.Clear();

				int highestStealableTechsFoundYet = 0;
				World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
					if ( race == this ) return;
				} );
				if ( tempStatic_ChooseActionsTargets.Count > 0 ) {
					MetaMapNode target = World.Instance.FindMetaMapNodeByID( tempStatic_ChooseActionsTargets[Configuration.PermanentRandom.Next( 0, tempStatic_ChooseActionsTargets.Count)] );
					RaceAction newAction = RaceAction.Create( this, actionType.Type );
					newAction.TargetNode = target;
					newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
					StartNewAction( newAction, BleatType.None );
					newAction.DoActionJustChosenLogic();
				}
			}
		}

		//peaceable
		actionType = RaceActionTypeExtensionMethods.GetData( TypeData.IsRobotic ? RaceActionType.SelfAssemblyProgram : RaceActionType.BreedingFrenzy );
		// This needs a free peaceable slot and no action of this type already running. Robotic
		// races use SelfAssemblyProgram and others use BreedingFrenzy.
		if ( CurrentPeaceableActions.Count < 2 && !GetHasCurrentActionOfType( actionType.Type ) ) {
			DiseaseType firstDiseaseFound = DiseaseType.None;
			int counter = 0;
			DoForPlanets( delegate( MetaMapNode node ) { //called for every planet owned by the race, not star nodes
				if ( node.CurrentDisease == DiseaseType.None ) return;
				// Each diseased planet adds 25; the disease kept is the last one visited, because
				// the action carries a single related disease.
				firstDiseaseFound = node.CurrentDisease;
				counter += 25;
			} );
			if ( counter > 0 ) {
				// The count across all owned planets acts as a percent chance: one diseased planet
				// gives 25 percent, and four or more always trigger.
				if ( Configuration.PermanentRandom.Next(0,100) < counter ) {
					RaceAction newAction = RaceAction.Create( this, actionType.Type );
					newAction.RelatedDiseaseType = firstDiseaseFound;
					StartNewAction( newAction, BleatType.None );
					newAction.DoActionJustChosenLogic();
				}
			}
		}

		RaceAction action;
		tempStatic_ChoosePeaceableActions.Clear();
		tempStatic_ChooseMilitaryActions.Clear();
		// Despite their names, these end up holding the highest PriorityTier among candidates of
		// each kind. With no candidates they stay at -999, so the removal loops below remove
		// nothing.
		int minPeaceableAction = -999;
		int minMilitaryAction = -999;
		// These loops rely on the RaceActionType values running contiguously from
		// BuildManufacturingOutpost up to Length.
		for ( RaceActionType actionTypeLoop = RaceActionType.BuildManufacturingOutpost; actionTypeLoop < RaceActionType.Length; actionTypeLoop++ ) {
			// Every action type from BuildManufacturingOutpost onward with a positive weight, and
			// not marked NeverPickRandomly, becomes a weighted candidate in the list for its slot
			// kind.
			RaceActionTypeData typeData = actionTypeLoop.GetData();
			if ( typeData.NeverPickRandomly ) continue;
			int weight = typeData.GetChoiceWeight( this, false, false );
			if ( weight <= 0 ) continue;
			if ( typeData.GoesInMilitaryActionSlots ) {
				tempStatic_ChooseMilitaryActions.AddItem( actionTypeLoop, weight );
				if ( minMilitaryAction < typeData.PriorityTier ) minMilitaryAction = typeData.PriorityTier;
			} else {
				tempStatic_ChoosePeaceableActions.AddItem( actionTypeLoop, weight );
				if ( minPeaceableAction < typeData.PriorityTier ) minPeaceableAction = typeData.PriorityTier;
			}
		}
		for ( RaceActionType actionTypeLoop = RaceActionType.BuildManufacturingOutpost; actionTypeLoop < RaceActionType.Length; actionTypeLoop++ ) {
			RaceActionTypeData typeData = actionTypeLoop.GetData();
			// Every candidate below the top tier is dropped, so only actions of the highest tier
			// can be picked. Example: candidate tiers 1, 1 and 3 leave just the tier 3 action.
			if ( typeData.PriorityTier >= minPeaceableAction ) continue;
			tempStatic_ChoosePeaceableActions.RemoveAnyItemsMatching( actionTypeLoop );
		}
		for ( RaceActionType actionTypeLoop = RaceActionType.BuildManufacturingOutpost; actionTypeLoop < RaceActionType.Length; actionTypeLoop++ ) {
			RaceActionTypeData typeData = actionTypeLoop.GetData();
			if ( typeData.PriorityTier >= minMilitaryAction ) continue;
			tempStatic_ChooseMilitaryActions.RemoveAnyItemsMatching( actionTypeLoop );
		}
		for ( int i = 0; i < CurrentPeaceableActions.Count; i++ ) { //in case of lingering actions of a higher priority that were held back by a low-priority-thus-deleted peaceable action, remove all of those, so we don't double up
			action = CurrentPeaceableActions[i];
			tempStatic_ChoosePeaceableActions.RemoveAnyItemsMatching( action.TypeData.Type );
		}
		for ( int i = 0; i < CurrentMilitaryActions.Count; i++ ) { //in case of lingering actions of a higher priority that were held back by a low-priority-thus-deleted military action, remove all of those, so we don't double up
			action = CurrentMilitaryActions[i];
			tempStatic_ChooseMilitaryActions.RemoveAnyItemsMatching( action.TypeData.Type );
		}

		if ( tempStatic_ChoosePeaceableActions.GetHasItems() 
			&& !this.IsObscuraInvadedRace ) { //races that have been controlled by Obscura must not choose an action
			// Held actions below the top tier are ended to make room. When EndAction returns true,
			// i steps back so that the entry moved into this index is not skipped.
			for ( int i = 0; i < CurrentPeaceableActions.Count; i++ ) {
				action = CurrentPeaceableActions[i];
				if ( action.TypeData.PriorityTier >= minPeaceableAction ) continue;
				if ( EndAction( i, false, false ) ) i--;
			}


			//==============================
			//Actually pick a couple more now
			//==============================
			while ( CurrentPeaceableActions.Count < 2 && tempStatic_ChoosePeaceableActions.GetHasItems() ) {
				// The picked type is removed from the candidates afterwards. This way each pass
				// shrinks the list, and the loop ends even when TryToAddNewAction adds nothing.
				RaceAction newAction = RaceAction.Create(this,tempStatic_ChoosePeaceableActions.PickRandomItemAndReplace( Configuration.PermanentRandom ));
				TryToAddNewAction( newAction, RaceType.None );

				tempStatic_ChoosePeaceableActions.RemoveAnyItemsMatching( newAction.TypeData.Type );
			}
		}

		// The military fill mirrors the peaceable one but has no Obscura check here, because
		// StartNewAction only blocks peaceable actions for Obscura races.
		if ( tempStatic_ChooseMilitaryActions.GetHasItems() ) {
			for ( int i = 0; i < CurrentMilitaryActions.Count; i++ ) {
				action = CurrentMilitaryActions[i];
				if ( action.TypeData.PriorityTier >= minMilitaryAction ) continue;

				if ( EndAction( i, true, false ) ) i--;
			}

			//==============================
			//Actually pick a couple more now
			//==============================
			while ( CurrentMilitaryActions.Count < 2 && tempStatic_ChooseMilitaryActions.GetHasItems() ) {
				RaceAction newAction = RaceAction.Create(this,tempStatic_ChooseMilitaryActions.PickRandomItemAndReplace( Configuration.PermanentRandom ));

				TryToAddNewAction( newAction, RaceType.None );
				tempStatic_ChooseMilitaryActions.RemoveAnyItemsMatching( newAction.TypeData.Type );
			}
		}
	}

	/// <summary>
	/// This returns 0 once the race owns the cap from GetMaxNumberOfOutpostType. Below the cap, the
	/// value scales with how many outposts short of the desired number the race is.
	/// </summary>
	public int GetPriorityOfBuildingOutpostType( MetaMapNodeType OutpostType ) {
		int current = GetCurrentNumberOfOutpostType(OutpostType);
		int maxNum = GetMaxNumberOfOutpostType(OutpostType);
		if ( current >= maxNum )
			return 0;
		else {
			int desiredNum = GetDesiredNumberOfOutpostType( OutpostType );

			switch ( OutpostType ) {
			case MetaMapNodeType.MilitaryOutpost :
				// Qualifying starports are owned major dockable nodes whose economic compatibility
				// is below 1. The count is the same as the one in GetDesiredNumberOfOutpostType.
				int qualifyingStarports = World.Instance.GetCountOfNodesThatMeet( delegate( MetaMapNode Node ) {
					if ( Node.Owner != this.TypeData ) return false; //not owned by us
					if ( !Node.TypeData.IsMajorDockableNode ) return false; //not a starport
					if ( GetCompatibilityFor( RCIBarType.Economic, Node, RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) >= 1 ) return false; //total utopia, no outposts here
					return true;
				} ); //how many do we control right now?
				// Example: with 2 qualifying starports and 1 military outpost, the priority jumps
				// to 100. It is then raised further only if (desired-current) times the multiplier
				// is larger.
				int priority = 1;
				if ( current < qualifyingStarports )
					priority = 100; //if a planet got taken over, we want to rebuild
				if ( current < desiredNum ) {
					int desiredMax = (desiredNum-current)*this.TypeData.DesiredMilitaryOutpostsMultiplier;
					if ( desiredMax > priority )
						priority = desiredMax;
				}
				return priority;
			// Science and manufacturing return the shortfall times the type's multiplier, or 1
			// when the race already has the desired number but is still under the cap.
			case MetaMapNodeType.ScienceOutpost:
				if ( current < desiredNum )
					return (desiredNum-current)*this.TypeData.DesiredScienceOutpostsMultiplier;
				else
					return 1;
			case MetaMapNodeType.ManufacturingOutpost:
				if ( current < desiredNum )
					return (desiredNum-current)*this.TypeData.DesiredManufacturingOutpostsMultiplier;
				else
					return 1;
			
			default:
				throw new Exception("No GetPriorityOfBuildingOutpostType defined for "+OutpostType );
			}
		}
	}

	public int GetCurrentNumberOfOutpostType( MetaMapNodeType OutpostType ) {
		// This counts every node in the world owned by this race whose node type equals the
		// requested outpost type.
		return World.Instance.GetCountOfNodesThatMeet( delegate( MetaMapNode Node ) {
			if ( Node.Owner != this.TypeData ) return false; //not owned by us
			if ( Node.TypeData.Type != OutpostType ) return false; //not the outpost type we're looking for
			return true;
		} );
	}
	public int GetDesiredNumberOfOutpostType( MetaMapNodeType OutpostType ) {
		int desired = 0;
		switch ( OutpostType ) {
		case MetaMapNodeType.MilitaryOutpost :
			int qualifyingStarports = World.Instance.GetCountOfNodesThatMeet( delegate( MetaMapNode Node ) {
				if ( Node.Owner != this.TypeData ) return false; //not owned by us
				if ( !Node.TypeData.IsMajorDockableNode ) return false; //not a starport
				if ( GetCompatibilityFor( RCIBarType.Economic, Node, RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) >= 1 ) return false; //total utopia, no outposts here
				return true;
			} ); //how many do we control right now?
			// Example: 2 qualifying starports and DesiredMilitaryOutposts of 1 give a desired
			// count of 3.
			desired = qualifyingStarports + this.TypeData.DesiredMilitaryOutposts;
			break;
		case MetaMapNodeType.ScienceOutpost:
			desired = this.TypeData.DesiredScienceOutposts;
			break;
		case MetaMapNodeType.ManufacturingOutpost:
			desired = this.TypeData.DesiredManufacturingOutposts;
			break;
		
		default:
			throw new Exception("No GetPriorityOfBuildingOutpostType defined for "+OutpostType );
		}
		return desired;
	}
	public int GetMaxNumberOfOutpostType( MetaMapNodeType OutpostType ) {
		int desired = this.GetDesiredNumberOfOutpostType( OutpostType );
		// The cap is twice the desired count, limited to 3, then raised to at least 1 and never
		// below the desired count. So desired 0 gives 1, 1 gives 2, 2 gives 3, and 5 gives 5.
		int maxNum = desired+desired;
		if ( maxNum > 3 ) maxNum = 3;
		if ( maxNum < 1 ) maxNum = 1;
		if ( maxNum < desired ) maxNum = desired;
		return maxNum;
	}

	/// <summary>
	/// Both steal methods fill and return the same shared list. A caller must copy the result
	/// before calling either method again.
	/// </summary>
	public List<TechType> GetTechsICouldStealFrom( RaceState race ) {
		tempStatic_GetTechsICouldStealFrom.Clear();
		for ( int i = 0; i < race.ResearchedTechs.Count; i++ ) {
			TechType type = race.ResearchedTechs[i];
			if ( this.ResearchedTechs.Contains( type ) ) continue;
			// A tech qualifies only if this race lacks it, may ever research it, and has no
			// invalidating reason for direct research on its own.
			if ( !type.GetData().GetMayEverBeResearchedBy( this, true ) ) continue;
			if ( type.GetData().CheckForInvalidatingReasonsForDirectResearchBy( this, true, TechResearchKind.RaceAlone ).Count > 0 ) continue;
			tempStatic_GetTechsICouldStealFrom.Add( type );
		}
		return tempStatic_GetTechsICouldStealFrom;
	}
	public List<TechType> GetTechsPlayerCouldStealFromMe() {
		tempStatic_GetTechsICouldStealFrom.Clear();
		// This lists techs the player lacks but already has the prerequisites for.
		for ( int i = 0; i < this.ResearchedTechs.Count; i++ ) {
			TechType type = ResearchedTechs[i];
			if ( World.Instance.PlayerTechs.Contains( type ) ) continue;
			if ( !type.GetData().GetDoesPlayerHavePrerequisites() ) continue;
			tempStatic_GetTechsICouldStealFrom.Add( type );
		}
		return tempStatic_GetTechsICouldStealFrom;
	}

	public void PassiveLogAction( RaceAction Action ) {
		PassiveLogAction( Action, "", "" );
	}
	public void PassiveLogAction( RaceAction Action, string ExtraTitleText, string ExtraDescriptionText ) {
		// Nothing is logged for a race that is no longer alive.
		if ( !GetIsStillAlive( false ) ) return;
		NotificationTypeData.Hook_RaceActionPassiveLogged( Action, TypeData.Type, ExtraTitleText, ExtraDescriptionText );
	}
	public void PassiveLogAction( RaceActionType ActionType ) {
		PassiveLogAction( ActionType, "", "" );
	}
	public void PassiveLogAction( RaceActionType ActionType, string ExtraTitleText, string ExtraDescriptionText ) {
		if ( !GetIsStillAlive( false ) ) return;
		// The RaceAction is created only to hand to the notification hook; this method does not
		// start it.
		RaceAction action = RaceAction.Create( this, ActionType );
		NotificationTypeData.Hook_RaceActionPassiveLogged( action, TypeData.Type, ExtraTitleText, ExtraDescriptionText );
	}


	public void StartNewAction( RaceAction Action, BleatType OverrideBleatType ) {
		if ( !GetIsStillAlive( true ) ) return;
		if ( this.IsBetrayalControlledRace ) return; //Betrayal is fully in control
		// This is computed before the action is added. Afterwards, GetIsAttacking would see the
		// new action itself and always report war. Attack actions must already have TargetNode
		// set.
		bool wasAlreadyAtWar = Action.TypeData.IsAttackAction && ( GetIsAttacking( Action.TargetNode.Owner.State ) || Action.TargetNode.Owner.State.GetIsAttacking( this ) );
		if ( Action.TypeData.GoesInMilitaryActionSlots ) {
			// Each kind holds at most two actions, and a third is dropped silently.
			if ( CurrentMilitaryActions.Count >= 2 ) return;
			CurrentMilitaryActions.Add( Action );
		} else {
			if ( CurrentPeaceableActions.Count >= 2 ) return;
			if ( this.IsObscuraInvadedRace ) return; //Obscura must not have peaceable actions
			CurrentPeaceableActions.Add( Action );
		}

		// A declaration of war is announced only when neither side was already attacking the
		// other.
		if ( Action.TypeData.IsAttackAction ) {
			if ( !wasAlreadyAtWar ) //if no current war
				NotificationTypeData.Hook_DeclarationOfWar( this.TypeData.Type, Action.TargetNode.Owner.Type, Action.TargetNode );
		}

		// The order is: add to the slot, announce war, run the action's start logic, and then fire
		// the started notification.
		Action.DoActionStartLogic( OverrideBleatType );

		NotificationTypeData.Hook_RaceActionStarted( Action, TypeData.Type );
	}

	/// <summary>
	/// Will check if the ActionToAdd is valid, and either add it to a race, or fail silently
	/// </summary>
	public void TryToAddNewAction( RaceAction newAction, RaceType TargetRaceIfAny ) {
		if ( !GetIsStillAlive( true ) ) return;
		bool add = true;
		// Candidates are major dockable nodes not owned by a race this one must be friendly
		// towards, optionally limited to the target race. If there are none, the action is not
		// added.
		if ( newAction.TypeData.NeedsTargetEnemyPlanet ) {
			List<MetaMapNode> eligiblePlanets = new List<MetaMapNode>();
			for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ ) {
				MetaMapNode node = World.Instance.AllPlanets[i];
				if ( !node.TypeData.IsMajorDockableNode ) continue;
				if ( TargetRaceIfAny != RaceType.None && node.Owner.Type != TargetRaceIfAny ) continue;
				if ( GetMustBeFriendlyTowards( node.Owner.Type ) ) continue;
				eligiblePlanets.Add( node );
			}
			if ( eligiblePlanets.Count > 0 ) {
				// Sorting by strength puts the weakest planet first. Shuffling beforehand means
				// equally weak planets are chosen in random order.
				Configuration.Randomize( eligiblePlanets, Configuration.PermanentRandom );
				eligiblePlanets.Sort( delegate( MetaMapNode Left, MetaMapNode Right ) {
					return Left.GetTotalStrengthForAutoresolve().CompareTo( Right.GetTotalStrengthForAutoresolve() );
				} );

				newAction.TargetNode = eligiblePlanets[0];
				newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
			} else
				add = false;
		} else {
			//Handling the non-attack ones specially
			switch ( newAction.TypeData.Type ) {
				#region Andor_SendInAssistance
				// Candidates are populated own planets with civilians and one of the listed node
				// types. If none qualify, the action is still added with no target.
				case RaceActionType.Andor_SendInAssistance:
				List<MetaMapNode> eligiblePlanets = new List<MetaMapNode>();
				World.Instance.DoForPlanets( delegate( MetaMapNode node ) {
					if ( node.Owner != this.TypeData ) return;
					if ( node.GetTotalPopulation( true ) == 0 ) return;
					if ( node.Population[ProfessionType.Civilians] == 0 ) return;
					switch ( node.TypeData.Type ) {
						case MetaMapNodeType.RacialHomeworld:
						case MetaMapNodeType.ConstructionFactory:
						case MetaMapNodeType.ManufacturingOutpost:
						case MetaMapNodeType.MilitaryOutpost:
						case MetaMapNodeType.ResearchInstitute:
						case MetaMapNodeType.ScienceOutpost:
						case MetaMapNodeType.TerraformingNode:
							break;
						default:
							return;
					}
					eligiblePlanets.Add( node );
				} );
				if ( eligiblePlanets.Count > 0 ) {
					newAction.TargetNode = eligiblePlanets[Configuration.PermanentRandom.Next(0,eligiblePlanets.Count)];
					newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
				}
				break;
				#endregion

				#region Andor_SpreadFederationPropaganda
				// One race type is recorded per qualifying own planet, and one is picked at random
				// as RelatedRaceType. If none qualify, the action is added without it.
				case RaceActionType.Andor_SpreadFederationPropaganda:
				List<RaceType> eligibleRaces = new List<RaceType>();
				World.Instance.DoForPlanets( delegate( MetaMapNode node ) {
					if ( node.Owner != this.TypeData ) return;
					if ( node.GetTotalPopulation( true ) == 0 ) return;
					if ( node.Population[ProfessionType.Civilians] == 0 ) return;
					if ( node.Owner.State.CurrentAlliance != AllianceType.None ) return;
					if ( node.Owner.State.ResearchedTechs.Contains( TechType.Federation_1_Unlocker ) ) return;
					eligibleRaces.Add( node.Owner.Type );
				} );
				if ( eligibleRaces.Count > 0 )
					newAction.RelatedRaceType = eligibleRaces[Configuration.PermanentRandom.Next(0,eligibleRaces.Count)];
				break;
				#endregion

				#region Andor_PacifyPirateBase
				case RaceActionType.Andor_PacifyPirateBase:
				MetaMapNode fleetToSend = null;
				// A fleet can be sent only if it has defense armadas and no destination yet.
				this.DoForAttackFleets( delegate( MetaMapNode fleet ) {
					// Only the first idle fleet that still has armadas is sent. The return skips
					// the remaining fleets once one is chosen.
					if ( fleetToSend != null ) return;
					if ( fleet.DefenseArmadas.Count <= 0 ) return;
					if ( fleet.Destination != null ) return;
					fleetToSend = fleet;
				} );
				if ( fleetToSend != null ) {
					List<MetaMapNode> eligibleTargets = new List<MetaMapNode>();
					// The fleet is sent at a random pirate base fleet node. The action is added
					// whether or not a fleet or target was found.
					World.Instance.DoForNodesMeeting( null, delegate( MetaMapNode node ) {
						if ( node.TypeData.Type != MetaMapNodeType.PirateBaseFleet ) return;
						eligibleTargets.Add( node );
					} );
					if ( eligibleTargets.Count > 0 )
						fleetToSend.SetDestination( eligibleTargets[Configuration.PermanentRandom.Next(0,eligibleTargets.Count)] );
				}
				break;
				#endregion
			}
		} //if has target enemy planet

		// add is false only when an enemy planet was needed and none was eligible.
		if ( add ) {
			StartNewAction( newAction, BleatType.None ); //LogForStart() not called here
			newAction.DoActionJustChosenLogic();
		}
	} //end function TryToAddNewAction


	/// <summary>
	/// Returns true if this race has reason to be friendly towards the one passed in.
	/// </summary>
	public bool GetMustBeFriendlyTowards( RaceType RaceType ) {
		List<AbilityUseResultType> why;
		return GetMustBeFriendlyTowards( RaceType, out why );
	}
	/// <summary>
	/// Returns true if there's reason to be friendly. Optionally passes the reasons back as a list
	/// </summary>
	public bool GetMustBeFriendlyTowards( RaceType RaceType, out List<AbilityUseResultType> WhyMustBeFriendlyList ) {
		// The out list is the shared scratch list, cleared on each call. Reasons from one call are
		// lost at the next call.
		tempStatic_GetMustBeFriendlyTowards.Clear();
		WhyMustBeFriendlyList = tempStatic_GetMustBeFriendlyTowards;
		if ( RaceType == RaceType.None )
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsNone );
		if ( this.TypeData.Type == RaceType )
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsSameRace );
		// Betrayal- or Obscura-controlled races on either side skip every later reason. They are
		// friendly only if the target is None or their own race.
		if ( this.IsBetrayalControlledRace || RaceType.GetData().State.IsBetrayalControlledRace ) {
			if ( WhyMustBeFriendlyList.Count == 0 ) return false;
		}
		if ( this.IsObscuraInvadedRace || RaceType.GetData().State.IsObscuraInvadedRace ) {
			if ( WhyMustBeFriendlyList.Count == 0 ) return false;
		}
		if ( RaceType.GetData().State.IsNotSpacefaring )
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_TargetIsNotSpacefaring );
		if ( this.IsNotSpacefaring )
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_IAmNotSpacefaring );
		// While this race has turmoil months left, the grace-period, truce and attitude reasons
		// are skipped.
		if ( RemainingMonthsOfBurlustTurmoil <= 0 ) {
			if ( World.Instance.SolarMonths - this.MonthBecameSpacefaring < World.Instance.DifficultyStrategic.MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar )
				WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Me );
			if ( World.Instance.SolarMonths - RaceType.GetData().State.MonthBecameSpacefaring < World.Instance.DifficultyStrategic.MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar )
				WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar_Target );
			// A recorded truce forces friendliness for 30 solar months after it started. A start
			// month of 0 counts as no truce.
			if ( this.MonthTruceStartedTowardsRace[RaceType] > 0 && World.Instance.SolarMonths - MonthTruceStartedTowardsRace[RaceType] < 30 )
				WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_ForcedTruce );
			// Friendliness is forced only when both sides hold each other at 60 or higher.
			if ( GetAttitude( RaceType ) >= 60 && RaceType.GetData().State.GetAttitude( this.TypeData.Type ) >= 60 )
				WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_MutualAttitudeTooHigh);
		}
		if ( CurrentAlliance != AllianceType.None && CurrentAlliance == RaceType.GetData().State.CurrentAlliance && CurrentAlliance.GetData().ForbidHostilitiesBetweenMembers 
			&& !World.Instance.GetHasEveryoneGoneStarkRavingMad()) //famous last words
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_InSameAlliance);
		// Two non-warlike races outside the Federation must stay friendly once the Federation has
		// formed and at most 4 planets remain outside it.
		if ( World.Instance.HasFederationFormed && CurrentAlliance != AllianceType.Federation && RaceType.GetData().State.CurrentAlliance != AllianceType.Federation
			&& !this.TypeData.IsWarlikeRace && !RaceType.GetData().IsWarlikeRace ) {
			int nonFederationPlanets = 0;
			World.Instance.DoForPlanets( delegate( MetaMapNode node ) {
				if ( node.Owner.State.CurrentAlliance == AllianceType.Federation ) return;
				nonFederationPlanets++;
			} );
			if ( nonFederationPlanets <= 4 ) // arbitrary
				WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_FederationControlsAtLeastHalfOfSolarSystem);
		}
		bool fearEmpireExists = false;
		for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
			if ( World.Instance.Races[i].CurrentAlliance == AllianceType.FearEmpire ) {
				fearEmpireExists = true;
				break;
			}
		}
		// While any race is in the FearEmpire, two non-warlike races that belong to neither the
		// Federation nor the FearEmpire must stay friendly.
		if ( fearEmpireExists
			&& CurrentAlliance != AllianceType.Federation && RaceType.GetData().State.CurrentAlliance != AllianceType.Federation
			&& CurrentAlliance != AllianceType.FearEmpire && RaceType.GetData().State.CurrentAlliance != AllianceType.FearEmpire
			&& !this.TypeData.IsWarlikeRace && !RaceType.GetData().IsWarlikeRace ) {
			WhyMustBeFriendlyList.Add( AbilityUseResultType.CV_MustBeFriendlyTowards_FearEmpireExists );
		}


		if ( WhyMustBeFriendlyList.Count == 0 ) return false;
		else return true;
			
	}

	public bool GetIsUnderAttackFromFarSuperiorFoe() {
		// This returns true at the first attacker that passes either test. One test is this race
		// having under 5 armadas against more than 40. The other is the attacker having over 20
		// times this race's armada power.
		int myPlanets = GetTotalArmadas();
		int myMilPower = GetTotalEffectiveArmadaPower();
		for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
			RaceState race = World.Instance.Races[i];
			if ( race == this ) continue;
			if ( !race.GetIsAttacking( this ) ) continue;
			int otherPlanets = race.GetTotalArmadas();
			int otherMilPower = race.GetTotalEffectiveArmadaPower();
			//these are placeholders for now
			if ( myPlanets < 5 && otherPlanets > 40 )
				return true;
			// Example: power 3 against 61 gives 60 < 61, which is true, while 3 against 60 is
			// false.
			if ( myMilPower*20 < otherMilPower )
				return true;

			continue;
		}

		return false;
	}

	public bool GetIsUnderAttack() {
		// The race counts as under attack if any other race holds an attack action aimed at a
		// planet this race currently owns.
		for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
			RaceState race = World.Instance.Races[i];
			if ( race == this ) continue;
			if ( !race.GetIsAttacking( this ) ) continue;

			return true;
		}

		return false;
	}

	public bool GetIsAnyAllyUnderAttack() {
		// Only races sharing this race's non-None alliance are checked, so a race with no alliance
		// never finds an ally here.
		for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
			RaceState race = World.Instance.Races[i];
			if ( race == this ) continue;
			if ( race.CurrentAlliance == AllianceType.None ) continue;
			if ( race.CurrentAlliance != this.CurrentAlliance ) continue;
			if ( !race.GetIsUnderAttack() ) continue;

			return true;
		}

		return false;
	}

	public bool GetIsAttacking( RaceState Other ) {
		// Both slot lists are searched. A match is an attack action whose target node is currently
		// owned by Other, so a captured target changes the answer.
		for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ ) {
			RaceAction action = this.CurrentPeaceableActions[i];
			if ( !action.TypeData.IsAttackAction ) continue;
			if ( action.TargetNode == null ) continue;
			if ( action.TargetNode.Owner != Other.TypeData ) continue;
			return true;
		}
		for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ ) {
			RaceAction action = this.CurrentMilitaryActions[i];
			if ( !action.TypeData.IsAttackAction ) continue;
			if ( action.TargetNode == null ) continue;
			if ( action.TargetNode.Owner != Other.TypeData ) continue;
			return true;
		}
		return false;
	}
} //class
