/*
 * Applies contract effects on race attitudes, influence and RCI values, builds the contract's
 * description text, and works out its influence and credit costs. Most effect methods take a
 * prediction flag and pass it on to ShiftAttitude, ShiftInfluence or ShiftRCIValue, and the
 * dispatch steps also rescale amounts or skip their counters when it is set, so one path serves
 * both the preview and the real outcome. Consequences added through AddConsequence collect in the
 * static LastCompletionLogicCall_Consequences list, where some types merge with earlier entries,
 * and GetSecondaryDescription later renders that list. GetPossibleRangeOfCreditCost briefly
 * overwrites the related-race fields to price each candidate, then puts the original values back.
 */
using System.Collections.Generic;
using UnityEngine;

	public partial class Contract {
		#region Andor-Style Foreign Aid
		/// <summary>
		/// Two-sided attitude shift for aid given to TargetRace. The client first gains 5 ×
		/// Multiplier of HappyToAssist toward the target, then the target's reaction depends on its
		/// race. With Multiplier 2: the client gets +10, a Peltian or Skylaxian target gets 16
		/// Grateful, a Boarine, Burlust or Evuck target gets 10 Resentful, and any other race gets
		/// 4 Grateful.
		/// </summary>
		private void DoAttitudeForAndorStyleForeignAid( RaceType TargetRace, float Multiplier, bool DoForPredictionOnly ) {
			// When the client is the target, neither race is shifted at all.
			if ( this.ClientRace == TargetRace )
				return; //no self assist
			ClientRace.GetData().State.ShiftAttitude( TargetRace, AttitudeFactorType.HappyToAssist, 5f * Multiplier, DoForPredictionOnly );
			switch ( TargetRace ) {
				case RaceType.Peltian:
				case RaceType.Skylaxian:
                    TargetRace.GetData().State.ShiftAttitude( ClientRace, AttitudeFactorType.GratefulForAssistance, 8f * Multiplier, DoForPredictionOnly );
                    break;
				case RaceType.Boarine:
				case RaceType.Burlust:
				case RaceType.Evuck:
                    TargetRace.GetData().State.ShiftAttitude( ClientRace, AttitudeFactorType.ResentfulOfAssistance, 5f * Multiplier, DoForPredictionOnly );
					break;
				default:
                    TargetRace.GetData().State.ShiftAttitude( ClientRace, AttitudeFactorType.GratefulForAssistance, 2f * Multiplier, DoForPredictionOnly );
					break;
			}
		}
		#endregion

		#region Andor-Style Emotional Aid
		/// <summary>
		/// Spreads the influence fallout of a brutal act against TargetRace across every race in
		/// World.Instance.Races. Example with OneThirdAmount 4: a target in the Federation gets 20
		/// Betrayal plus 12 Loathing. A living spacefaring Acutian, Burlust or Thoraxian bystander
		/// gets 4 Mistrust, and any other such bystander gets 12 Loathing. A bystander gets a
		/// further 12 Betrayal only when it and the target are both in the Federation. Races that
		/// are dead or not spacefaring are skipped.
		/// </summary>
		private void DoInfluenceFromExtremeBrutality( RaceType TargetRace, int OneThirdAmount, bool DoPredictionOnly ) {
			for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
				RaceState otherRace = World.Instance.Races[i];
				// The target branch runs whether or not the target is alive or spacefaring; only
				// bystanders are filtered.
				if ( TargetRace == otherRace.TypeData.Type ) { //the race being attacked
					if ( otherRace.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs, OneThirdAmount * 5, DoPredictionOnly );
					otherRace.ShiftInfluence( InfluenceFactorType.LoathingFromExtremeBrutality, OneThirdAmount * 3, DoPredictionOnly );
				} else if ( otherRace.GetIsStillAlive( true ) &&
						   otherRace.IsSpacefaring ) { //bystanders mad at us for hacking off the oliphant's head and eating it raw
					switch ( otherRace.TypeData.Type ) {
						case RaceType.Acutian:
						case RaceType.Burlust:
						case RaceType.Thoraxian: //they don't care
							otherRace.ShiftInfluence( InfluenceFactorType.MistrustDespiteExtremeBrutality, OneThirdAmount, DoPredictionOnly );
							break;
						default: //everyone else is mad
							otherRace.ShiftInfluence( InfluenceFactorType.LoathingFromExtremeBrutality, OneThirdAmount * 3, DoPredictionOnly );
							break;
					}
					if ( otherRace.CurrentAlliance == AllianceType.Federation &&
						TargetRace.GetData().State.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs, OneThirdAmount * 3, DoPredictionOnly );
				}
			}
		}
		/// <summary>
		/// Follows the same shape as DoInfluenceFromExtremeBrutality but uses the HorribleBeing
		/// factors and the HostileActsAgainstUs betrayal factor. With OneThirdAmount 2: Acutian and
		/// Burlust bystanders get 2 of PositiveLikesIt, Peltians get 2 of PositiveScaredOf, and
		/// other living spacefaring bystanders get 6 of Negative. Thoraxians fall into the default
		/// here, unlike the brutality case.
		/// </summary>
		private void DoInfluenceFromHorribleDecisions( RaceType TargetRace, int OneThirdAmount, bool DoPredictionOnly ) {
			for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
				RaceState otherRace = World.Instance.Races[i];
				if ( TargetRace == otherRace.TypeData.Type ) { //the race being attacked
					if ( otherRace.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, OneThirdAmount * 5, DoPredictionOnly );
                    otherRace.ShiftInfluence( InfluenceFactorType.HorribleBeing_Negative, OneThirdAmount * 3, DoPredictionOnly );
				} else if ( otherRace.GetIsStillAlive( true ) &&
						   otherRace.IsSpacefaring ) { //bystanders mad at us for hacking off the oliphant's head and eating it raw
					switch ( otherRace.TypeData.Type ) {
						case RaceType.Acutian:
						case RaceType.Burlust:
							otherRace.ShiftInfluence( InfluenceFactorType.HorribleBeing_PositiveLikesIt, OneThirdAmount, DoPredictionOnly );
							break;
						case RaceType.Peltian: //if horrible, then better scared
							otherRace.ShiftInfluence( InfluenceFactorType.HorribleBeing_PositiveScaredOf, OneThirdAmount, DoPredictionOnly );
							break;
						default:
							otherRace.ShiftInfluence( InfluenceFactorType.HorribleBeing_Negative, OneThirdAmount * 3, DoPredictionOnly );
							break;
					}
					if ( otherRace.CurrentAlliance == AllianceType.Federation &&
						TargetRace.GetData().State.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, OneThirdAmount * 3, DoPredictionOnly );
				}
			}
		}
		/// <summary>
		/// Spreads influence for a theft from TargetRace; the amount is a float here, so scaling
		/// keeps fractions. With OneThirdAmount 2: an unskipped target gets 12 Thief, plus 20
		/// Betrayal if it is in the Federation. Bystanders get 6 Thief, or 4 for Acutian, Burlust
		/// and Thoraxian ones, and those three get nothing unless they share the target's alliance.
		/// Federation bystanders of a Federation target get 6 more Betrayal.
		/// </summary>
		private void DoInfluenceFromThieving( RaceType TargetRace, float OneThirdAmount, bool SkipAnythingForTargetRace, bool DoPredictionOnly ) {
			for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
				RaceState otherRace = World.Instance.Races[i];
				if ( TargetRace == otherRace.TypeData.Type ) { //the race being robbed
					// Lets a caller apply only the bystander reactions, for example when the
					// target's own reaction is handled elsewhere.
					if ( SkipAnythingForTargetRace )
						continue;
					if ( otherRace.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, OneThirdAmount * 10f, DoPredictionOnly );
					otherRace.ShiftInfluence( InfluenceFactorType.Thief, OneThirdAmount * 6f, DoPredictionOnly );
				} else if ( otherRace.GetIsStillAlive( true ) &&
						   otherRace.IsSpacefaring &&
						   //For this one, I don't really care if they're friends or not...it's stealing! It's wrong!
						   !otherRace.GetIsAttacking( TargetRace.GetData().State ) && //if we're attacking them, nobody cares
						   !TargetRace.GetData().State.GetIsAttacking( otherRace ) ) {  //if they're attacking them, nobody cares
					// The bystander filter above drops any race that is at war with the target in
					// either direction, so only neutral observers react.
					switch ( otherRace.TypeData.Type ) {
						case RaceType.Acutian:
						case RaceType.Burlust:
						case RaceType.Thoraxian:
							//let aggressors not-care together
							if ( otherRace.CurrentAlliance == TargetRace.GetData().State.CurrentAlliance )
								otherRace.ShiftInfluence( InfluenceFactorType.Thief, OneThirdAmount * 2f, DoPredictionOnly );
							break;
						default:
							otherRace.ShiftInfluence( InfluenceFactorType.Thief, OneThirdAmount * 3f, DoPredictionOnly );
							break;
					}
					if ( otherRace.CurrentAlliance == AllianceType.Federation &&
						TargetRace.GetData().State.CurrentAlliance == AllianceType.Federation )
						otherRace.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, OneThirdAmount * 3f, DoPredictionOnly );
				}
			}
		}
		#endregion

		#region Helper_DoRelationsDispatchStep
		/// <summary>
		/// Applies one dispatch step in both directions between the node owner and
		/// RelatedFirstRace: owner toward related, then related toward owner. The amount is Days ×
		/// 3, divided by 20 for a real step but not for a prediction. For example, Days 10 gives 30
		/// in a preview and 1.5 when applied. A real step adds the positive results to the two
		/// dispatch counters. A prediction shifts nothing and instead logs two
		/// AttitudeChangePerMonth consequences.
		/// </summary>
		private void Helper_DoRelationsDispatchStep( int Days, bool DoPredictionOnly ) {
			// Without a related race there is no second side, so the step is a no-op.
			if ( this.RelatedFirstRace == RaceType.None )
				return;

			float RelationsShiftAmount = ( (float)( Days * 3 ) ) / ( DoPredictionOnly ? 1 : 20 );
			// The owning side comes from ParentNode.Owner, not ClientRace.
			float clientToRelated = Helper_RelationsDispatch_SingleSide( DoPredictionOnly, RelationsShiftAmount, this.ParentNode.Owner.Type, RelatedFirstRace );
			if ( !DoPredictionOnly && clientToRelated > 0f )
				DispatchAttitudeShiftFromClientToRelated += clientToRelated;
			// The value is shown with a leading "+" when positive and up to two decimals, so 30
			// becomes "+30" and 0 becomes "0".
			if ( DoPredictionOnly )
				AddConsequence( ConsequenceType.AttitudeChangePerMonth, DoPredictionOnly, ( clientToRelated > 0 ? "+" : "" ) + clientToRelated.ToString( "#,##0.##" ), this.ParentNode.Owner.ColorHex + this.ParentNode.Owner.Name, this.RelatedFirstRace.GetData().ColorHex + this.RelatedFirstRace.GetData().NamePlural );
			clientToRelated = Helper_RelationsDispatch_SingleSide( DoPredictionOnly, RelationsShiftAmount, this.RelatedFirstRace, this.ParentNode.Owner.Type );
			if ( !DoPredictionOnly && clientToRelated > 0f ) 
				DispatchAttitudeShiftFromRelatedToClient += clientToRelated;
			if ( DoPredictionOnly )
				AddConsequence( ConsequenceType.AttitudeChangePerMonth, DoPredictionOnly, ( clientToRelated > 0 ? "+" : "" ) + clientToRelated.ToString( "#,##0.##" ), this.RelatedFirstRace.GetData().ColorHex + this.RelatedFirstRace.GetData().Name, this.ParentNode.Owner.ColorHex + this.ParentNode.Owner.NamePlural );
		}

		/// <summary>
		/// Returns the amount it was given and applies it as firstRace's attitude toward
		/// secondRace. The shift happens only when the amount is positive and this is not a
		/// prediction, so in a prediction the return value is all the caller gets.
		/// AttitudeDispatch_Increase contracts use the positive persuasion factor; every other
		/// contract type uses the negative one, with the same positive amount.
		/// </summary>
		private float Helper_RelationsDispatch_SingleSide( bool DoPredictionOnly, float relationsShiftAmount, RaceType firstRace, RaceType secondRace ) {
			float toGainReal = relationsShiftAmount;
			
			AttitudeFactorType typeOfFactor;
			if ( this.TypeData.Type == ContractType.AttitudeDispatch_Increase )
				typeOfFactor = AttitudeFactorType.PersuasionFromPlayerPositive;
			else
				typeOfFactor = AttitudeFactorType.PersuasionFromPlayerNegative;

			if ( toGainReal > 0f && !DoPredictionOnly ) {
				firstRace.GetData().State.ShiftAttitude( secondRace, typeOfFactor, toGainReal, DoPredictionOnly );
			}
			return toGainReal;
		}
		#endregion

		#region Helper_DoRCIDispatchStep
		/// <summary>
		/// Shifts the node's RCI value of the contract's RCI type by Days / 20 × 10, that is half
		/// of Days, negated when IsPositive is false. For example, Days 6 gives +3, or -3 for a
		/// negative contract. The same amount is applied to every race that DoForRacesMeeting
		/// reports and that may vote in this node's locals. Only real steps add to
		/// DispatchRCIGained, which sums the signed amounts.
		/// </summary>
		private void Helper_DoRCIDispatchStep( int Days, bool IsPositive, bool DoPredictionOnly ) {
			float RCIShiftAmount = ( (float)Days ) / 20f * 10f;
			if ( !IsPositive )
				RCIShiftAmount = -RCIShiftAmount;

			ParentNode.ShiftRCIValue( TypeData.RelatedRCIType, RCIShiftAmount, DoPredictionOnly );
			if ( !DoPredictionOnly )
				DispatchRCIGained += RCIShiftAmount;

			World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
				if ( race.IsEligibleToVoteInNodesLocal( ParentNode ) )
					race.ShiftRCIValue( TypeData.RelatedRCIType, RCIShiftAmount, DoPredictionOnly ); //no multiplier
			} );
		}
		#endregion

		#region GetDispatchMonthsElapsedDuringThisSpecificContract
		/// <summary>
		/// Subtracts the month count recorded when this dispatch began from the running total. For
		/// example, 7 total minus 4 at the start gives 3.
		/// </summary>
		public float GetDispatchMonthsElapsedDuringThisSpecificContract() {
			return this.DispatchMonthsElapsed - this.DispatchMonthsAlreadyElapsedAtBeginningOfDispatch;
		}
		#endregion

		#region GetPossibleRangeOfCreditCost
		/// <summary>
		/// Prices the contract for every first race, and when needed every second race, that passes
		/// the display checks, and returns the cheapest and dearest results. Races are tried in
		/// enum order from Acutian through Burlust. Both outputs stay -1 when no combination is
		/// valid, and callers treat -1 as "no range". A first race with no valid second race adds
		/// nothing. Only contracts that require a first race are searched.
		/// </summary>
		public void GetPossibleRangeOfCreditCost( int InfluenceRequired, out int minCost, out int maxCost ) {
			minCost = -1;
			maxCost = -1;
			if ( TypeData.RequiresFirstRaceSelection ) {
				// GetCreditCost reads RelatedFirstRace and RelatedSecondRace, so both are
				// overwritten per candidate and restored afterwards; the contract must look
				// unchanged once this returns.
				RaceType origRace = this.RelatedFirstRace;
			
				for ( RaceType race = RaceType.Acutian; race <= RaceType.Burlust; race++ ) {
					// The first-race check returns a collection of reasons, and any entry at all
					// rules that race out.
					if ( TypeData.GetIsFirstRaceSelectionValidForDisplay( ParentNode, race.GetData(), InfluenceRequired ).Count > 0 )
						continue;
					//ok, valid
					this.RelatedFirstRace = race;

					//if there is a second race, let's look deeper!
					if ( TypeData.RequiresSecondRaceSelection ) {
						RaceType origSecondRace = this.RelatedSecondRace;
						for ( RaceType race2 = RaceType.Acutian; race2 <= RaceType.Burlust; race2++ ) {
							if ( !TypeData.GetIsSecondRaceSelectionValidForDisplay( ParentNode, race2.GetData(), this.RelatedFirstRace.GetData() ) )
								continue;
							
							this.RelatedSecondRace = race2;
							int possibility = this.GetCreditCost();
							if ( minCost == -1 || minCost > possibility )
								minCost = possibility;
							if ( maxCost == -1 || maxCost < possibility )
								maxCost = possibility;
						}
						this.RelatedSecondRace = origSecondRace;
					} else {
						//single race
						int src_possibility = this.GetCreditCost();
						if ( minCost == -1 || minCost > src_possibility )
							minCost = src_possibility;
						if ( maxCost == -1 || maxCost < src_possibility )
							maxCost = src_possibility;
					}
				}
				this.RelatedFirstRace = origRace;
			}
		}
		#endregion

		/// <summary>
		/// Grants the node owner influence for meddling in a local's politics. A node with a hive
		/// queen decides on her mood: Cooperative or Contemplative gives 1 GoodAdvisor, and any
		/// other mood gives 2 PoliticalMeddler. Failing that, an Evuck owner decides on whether the
		/// Evuck race's own influence is above zero. For any other owner with no hive queen,
		/// nothing happens.
		/// </summary>
		private void Helper_CheckForHiveQueenOrEvuckCouncilReaction( bool DoPredictionOnly ) {
			if ( ParentNode.HiveQueen != null ) {
				switch ( ParentNode.HiveQueenMood ) {
					case ThoraxianHiveQueenMood.Cooperative:
					case ThoraxianHiveQueenMood.Contemplative:
						ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.GoodAdvisor, 1, DoPredictionOnly );
						break;
					default:
						ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, 2, DoPredictionOnly );
						break;
				}
			} else if ( ParentNode.Owner.Type == RaceType.Evuck ) {
				bool isCouncilPresent = RaceType.Evuck.GetData().State.Influence > 0;
				if ( isCouncilPresent ) {
					ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.GoodAdvisor, 1, DoPredictionOnly );
				} else {
					ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, 2, DoPredictionOnly );
				}
			}
		}

		/// <summary>
		/// A contract counts as non-combat when its type says so, or when its type is non-combat
		/// without defenders and GetFirstAISideArmada finds none.
		/// </summary>
		public bool GetIsNonCombatMission() {
			if ( TypeData.IsNonCombatMission )
				return true;
			if ( TypeData.IsNonCombatMissionIfNoDefenders && GetFirstAISideArmada() == null )
				return true;
			return false;
		}

		#region GetPrimaryDescription
		public void DoContractsWindowMouseover() {

		}
		
		#region GetPrimaryDescription
		/// <summary>
		/// Uses the type's Name as a format string with one argument. The two Skylaxian federation
		/// contracts fill it with the plural name of RelatedFirstRace, or the localized "OtherRace"
		/// text if none is chosen yet. Every other type fills it with the client race's name, or an
		/// empty string when there is no client.
		/// </summary>
		public string GetPrimaryDescription() {
			string returnValue;
			string raceName = this.ClientRace == RaceType.None ? "" : this.ClientRace.GetData().Name;
			string otherRaceName;
			switch ( this.TypeData.BaseType ) {
				case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
				case ContractType.Skylaxian_CreateFederationWithOtherRace:
					if ( this.RelatedFirstRace != RaceType.None )
						otherRaceName = this.RelatedFirstRace.GetData().NamePlural;
					else
						otherRaceName = Language.Current.GetValue( "OtherRace" );
					break;
				default:
					otherRaceName = raceName;
					break;
			}
			returnValue = string.Format( this.TypeData.Name, otherRaceName );
			return returnValue;
		}

		/// <summary>
		/// Builds a one-line summary of what taking the contract costs or gains, with parts joined
		/// by single spaces. An influence requirement is shown only when it is above -10000 and
		/// exceeds the owner's current influence. Non-normal contracts for Peltian or Burlust
		/// owners report voting proxies or leverage; all other cases report credits. Cost methods
		/// return positive numbers for costs, so they are negated into gains here. For example, a
		/// proxy cost of -3 becomes a gain of 3 and is shown as ProxyGain 3.
		/// </summary>
		public string GetPrimaryDescription_CreditSegment() {
			string returnValue = "";

			int corporateInfluence = this.GetInfluenceRequired( this.ClientRace );
			if ( corporateInfluence > -10000 && corporateInfluence > ParentNode.Owner.State.Influence )
				returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_InfluenceRequired" ), corporateInfluence );

			if ( this.TypeData.Category != ContractCategory.Normal && ParentNode.Owner.Type == RaceType.Peltian ) {
				//electoral contracts
				int vpGain = -this.GetCostInVotingProxies();
				if ( vpGain > 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_ProxyGain" ), vpGain );
				} else if ( vpGain < 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_ProxyCost" ), -vpGain );
				}
			} else if ( this.TypeData.Category != ContractCategory.Normal && ParentNode.Owner.Type == RaceType.Burlust ) {
				//electoral contracts
				int lGain = -this.GetCostInLeverage();
				if ( lGain > 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_LeverageGain" ), lGain );
				} else if ( lGain < 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_LeverageCost" ), -lGain );
				}
			} else {
				// A credit reward of 100 against a cost of 150 gives -50, which takes the cost
				// branch below.
				int creditChange = this.GetCreditRewardAfterCommission() - this.GetCreditCost();
				if ( creditChange > 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_CreditGain" ), creditChange );
				} else if ( creditChange < 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					bool gotInitialsRightSir = false;

					int minCost, maxCost;
					// When any race choice is possible, the cost is shown as the range over all
					// valid choices, or a single value when the extremes match. Otherwise the
					// plain 50 from the example above is shown.
					GetPossibleRangeOfCreditCost( GetInfluenceRequired( ClientRace ), out minCost, out maxCost );
					if ( minCost != -1 && maxCost != -1 ) {
						gotInitialsRightSir = true;
						if ( minCost == maxCost )
							returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_CreditCost" ), minCost.ToString( "#,##0" ) );
						else
							returnValue += string.Format( Language.Current.GetValue( "ContractVariableCreditCost" ), minCost.ToString( "#,##0" ), maxCost.ToString( "#,##0" ) );
					}
					if ( !gotInitialsRightSir )
						returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_CreditCost" ), ( -creditChange ).ToString( "#,##0" ) );
				} else if ( this.TypeData.GainCreditFriendlyStyle > 0 ||
					this.TypeData.GainCreditHostileStyle > 0 ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += Language.Current.GetValue( "ContractPrimaryDescription_CreditGainByShipKills" );
				} else if ( this.TypeData.IsDispatch && this.TypeData.Dispatch_CreditMaxToGainPerDay > 0f ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_CreditGainByMonthsDispatched" ), ( this.TypeData.Dispatch_CreditMinToGainPerDay * 20f ).ToString( "0" ), ( this.TypeData.Dispatch_CreditMaxToGainPerDay * 20f ).ToString( "0" ) );
				} else if ( this.TypeData.IsDispatch && this.TypeData.Dispatch_CreditMaxToGainPerDay < 0f ) {
					if ( returnValue.Length > 0 )
						returnValue += " ";
					returnValue += string.Format( Language.Current.GetValue( "ContractPrimaryDescription_CreditSpendByMonthsDispatched" ), ( -this.TypeData.Dispatch_CreditMinToGainPerDay * 20f ).ToString( "0" ), ( -this.TypeData.Dispatch_CreditMaxToGainPerDay * 20f ).ToString( "0" ) );
				}
			}
			return returnValue;
		}
		#endregion
		#region GetSecondaryDescription
		/// <summary>
		/// Builds the multi-line details text in a shared temporary buffer, released in the finally
		/// block so it is handed back even if formatting throws. It adds the outsourcing line for
		/// non-dispatch contracts that need one, then for Acutian-only contracts a list of each
		/// industry with a positive base credit cost. It then renders the consequences already in
		/// LastCompletionLogicCall_Consequences as a numbered list, with grey numbers and white
		/// text.
		/// </summary>
		public string GetSecondaryDescription() {
			ZenmevelCharacterBuffer Buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
			try {
				if ( this.TypeData.RequiresOutsourcingType != MetaMapNodeType.None &&
					 !this.TypeData.IsDispatch )
					Buffer.Add( "\n" ).Add( string.Format( Language.Current.GetValue( "ContractOutsourcingLine" ), this.TypeData.RequiresOutsourcingType.GetData().NonRaceSpecificName, this.TypeData.GetEffectiveOutSourcingMonths() ) );

				if ( TypeData.RequiresRace.Count > 0 &&
					 TypeData.RequiresRace[0] == RaceType.Acutian ) { //industry, acutian only
					Buffer.Add( "\n" ).Add( Language.Current.GetValue( "ContractIndustryHeader" ) );
					bool isFirst = true;
					for ( AcutianIndustryType industry = AcutianIndustryType.Transportation; industry < AcutianIndustryType.Length; industry++ ) {
						if ( TypeData.AcutianBaseCreditCosts[industry] <= 0 )
							continue;
						if ( isFirst )
							isFirst = false;
						else
							Buffer.Add( ", " );
						Buffer.Add( string.Format( Language.Current.GetValue( "ContractIndustryLine" ), Language.Current.GetValue( "AcutianIndustryType_" + industry ), TypeData.AcutianBaseCreditCosts[industry].ToString( "#,##0" ) ) );
					}
				}

				// A blank line separates any header text from the consequence list; it is not
				// added when there is no header.
				if ( Buffer.GetLength() > 0 )
					Buffer.Add( "\n" );

				// This runs before the consequence list is read below, so that list reflects
				// whatever FinalizeEntries leaves in it.
				FinalizeEntries();

				if ( TypeData.IsEternalDispatch )
					Buffer.Add( "\n[#999999]" ).Add( Language.Current.GetValue( "EternalDispatchPredictionPrefix" ) );

				for ( int i = 0; i < LastCompletionLogicCall_Consequences.Count; i++ )
					Buffer.Add( "\n[#999999]" ).Add( ( i + 1 ).ToString() ).Add( ".[#ffffff] " ).Add( LastCompletionLogicCall_Consequences[i].GetPredictionString() );

				return Buffer.ToString();
			} finally {
				ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
			}
		}
		#endregion
		#endregion
		
		#region GetInfluenceRequired
		/// <summary>
		/// Starts from the type's base influence requirement. LearnTechnologyFromRace replaces it
		/// with the race's own requirement, and CooperativeSpaceOutpostDevelopment adds the race's
		/// CapturedOurOutposts factor rounded up. Direct player actions then add the client's
		/// adjustment for each race currently in the Federation, indexed by race type. The result
		/// is finally raised to the owner's requirement for the contract's category. For example,
		/// base 10 with a category need of 25 gives 25. Types that ignore the category use
		/// -1000000, which never raises anything.
		/// </summary>
		public int GetInfluenceRequired( RaceType ForRace ) {
			int returnValue = TypeData.BaseRequiresInfluence;
			if ( ForRace != RaceType.None ) {
				switch ( TypeData.Type ) {
					case ContractType.LearnTechnologyFromRace:
						returnValue = ForRace.GetData().InfluenceRequiredToLearnTechnologyFrom;
						break;
					case ContractType.CooperativeSpaceOutpostDevelopment:
						if ( ForRace.GetData().State.InfluenceFactors[InfluenceFactorType.CapturedOurOutposts] > 0 )
							returnValue += Mathf.CeilToInt( ForRace.GetData().State.InfluenceFactors[InfluenceFactorType.CapturedOurOutposts] );
						break;
				}
			}
			if ( TypeData.IsDirectPlayerAction ) {
				//now increment if they're in the fed, because that's a thing
				for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
					if ( World.Instance.Races[i].CurrentAlliance == AllianceType.Federation )
						returnValue += ClientRace.GetData().InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)World.Instance.Races[i].TypeData.Type];
				}
			}
			int cost = TypeData.IgnoresCategoryRequiredInfluence ? -1000000 : ParentNode.Owner.State.GetInfluenceRequiredToDoContractsOf( TypeData.Category );
			if ( cost > returnValue )
				returnValue = cost;
			return returnValue;
		}
		#endregion
		#region GetCreditCost

		public int GetCreditCost() {
			return GetCreditCost( null );
		}
		/// <summary>
		/// Delegates to the type data with every related selection the contract holds. The overload
		/// above passes no log target.
		/// </summary>
		public int GetCreditCost( ZenmevelCharacterBuffer LogTarget ) {
			return TypeData.GetCreditCost( ParentNode, RelatedFirstRace, RelatedSecondRace, RelatedNodeID, RelatedAndorParty, RelatedTechType, LogTarget );
		}
		/// <summary>
		/// Positive results are costs and negative results are gains;
		/// GetPrimaryDescription_CreditSegment negates them for display.
		/// </summary>
		public int GetCostInVotingProxies() {
			return TypeData.GetCostInVotingProxies( ParentNode, ClientRace, RaceToAnger );
		}
		public int GetCostInLeverage() {
			return TypeData.GetCostInLeverage( ParentNode, ClientRace, RaceToAnger );
		}
		#endregion
		#region GetCreditRewardAfterCommission
		/// <summary>
		/// Rounds CreditReward to the nearest whole credit, using Unity's rounding.
		/// </summary>
		public int GetCreditRewardAfterCommission() {
            float baseAmount = CreditReward;
			return Mathf.RoundToInt( baseAmount );
		}
		#endregion
		#region AddConsequence
		/// <summary>
		/// Always records into the static LastCompletionLogicCall_Consequences list. During a
		/// combat, real outcomes also go into that combat's MidCombatConsequences. Each list merges
		/// on its own, so the two lists may hold different objects. The returned object is the one
		/// from the static list.
		/// </summary>
		static public Consequence AddConsequence( ConsequenceType Type, bool IsOnlyForPrediction, params string[] FormatParameters ) {
            Consequence returnValue = Helper_AddConsequence_AddToList( Type, FormatParameters, LastCompletionLogicCall_Consequences );
			if ( World.Instance.CurrentCombat != null &&
				 !IsOnlyForPrediction ) //no need to have it in the combat log at all
				Helper_AddConsequence_AddToList( Type, FormatParameters, World.Instance.CurrentCombat.MidCombatConsequences );
			return returnValue;
		}

		/// <summary>
		/// Either merges the new consequence into a matching earlier one of the same type in this
		/// list, or appends a new one. The first match wins and is returned, so at most one
		/// existing entry absorbs each call.
		/// </summary>
		private static Consequence Helper_AddConsequence_AddToList( ConsequenceType Type, string[] FormatParameters, List<Consequence> consequencesList ) {
			bool canCombineLikeValues = false;
			bool canCombineDeltaValues = false;
			switch ( Type ) {
				case ConsequenceType.GainedInfluence:
				case ConsequenceType.LostInfluence:
				case ConsequenceType.PredictionOnly_LostInfluenceFromDisseminationOfSpacefaringTech:
					canCombineLikeValues = true;
					break;
				case ConsequenceType.InfluenceChanges:
				case ConsequenceType.AttitudeChanges:
				case ConsequenceType.BetrayalAmountChange:
					canCombineDeltaValues = true;
					break;
			}

			//First see if it's one of those special ones that combines with a previous one
			if ( canCombineLikeValues ) {
				for ( int i = 0; i < consequencesList.Count; i++ ) {
					Consequence existing = consequencesList[i];
					if ( existing.TypeData.Type != Type )
						continue;
					if ( existing.FormatParameters == null || FormatParameters == null )
						continue;
					if ( existing.FormatParameters.Length != FormatParameters.Length )
						continue;
					bool dontCombine = false;
					for ( int j = 0; j < existing.FormatParameters.Length; j++ ) {
						if ( existing.FormatParameters[j] == null &&
							FormatParameters[j] == null )
							continue;
						if ( existing.FormatParameters[j] == null ||
							FormatParameters[j] == null ) {
							dontCombine = true;
							break;
						}
						int intWorks;
						if ( int.TryParse( existing.FormatParameters[j], out intWorks ) &&
							int.TryParse( FormatParameters[j], out intWorks ) )
							continue;

						if ( existing.FormatParameters[j].Length == FormatParameters[j].Length ) {
							for ( int k = 0; k < existing.FormatParameters[j].Length; k++ ) {
								if ( existing.FormatParameters[j][k] == FormatParameters[j][k] )
									continue;
								dontCombine = true;
								break;
							}
							if ( dontCombine )
								break;
						} else {
							dontCombine = true;
							break;
						}
					}
					if ( dontCombine )
						continue;

					//ok, we passed the test, we have a match
					for ( int j = 0; j < existing.FormatParameters.Length; j++ ) {
						if ( existing.FormatParameters[j] == null ||
							FormatParameters[j] == null )
							continue; //one of these is null, and that's an automatic pass anyway
						switch ( Type ) {
							case ConsequenceType.GainedInfluence:
							case ConsequenceType.LostInfluence:
							case ConsequenceType.PredictionOnly_LostInfluenceFromDisseminationOfSpacefaringTech:
								if ( j == 3 || j == 4 ) {
									existing.FormatParameters[j] = FormatParameters[j];
									continue;
								}
								break;
						}
						int existV, newV;
						if ( !int.TryParse( existing.FormatParameters[j], out existV ) )
							continue;
						if ( !int.TryParse( FormatParameters[j], out newV ) )
							continue;
						existing.FormatParameters[j] = ( existV + newV ).ToString();
					}
					return existing;
				}
			}

			// Delta merge: DoParametersMatchBefore decides the match up to the delta slot. The
			// deltas are combined with AddDoubleAtIndex, then the dependent total and range-name
			// slots are rebuilt from the merged list. The order matters: each total is computed
			// after its delta slot has been updated.
			if ( canCombineDeltaValues ) {
				for ( int i = 0; i < consequencesList.Count; i++ ) {
					Consequence existing = consequencesList[i];
					if ( existing.TypeData.Type != Type )
						continue;
					if ( existing.FormatParameters == null || FormatParameters == null )
						continue;
					if ( existing.FormatParameters.Length != FormatParameters.Length )
						continue;
					switch ( Type ) {
						case ConsequenceType.InfluenceChanges:
							if ( DoParametersMatchBefore( existing.FormatParameters, FormatParameters, 1 ) ) {
								// For influence, slot 3 is rebuilt from slots 1 and 2 after slot 1
								// changes, and slot 5 becomes the name of the influence range for
								// that new slot 3 value.
								existing.FormatParameters[1] = AddDoubleAtIndex( existing.FormatParameters, FormatParameters, 1 );
								existing.FormatParameters[3] = AddDoublesAtIndexes( existing.FormatParameters, 1, 2 );
								existing.FormatParameters[5] = InfluenceRangeTypeData.GetRangeFor( (float)ParseDoubleAtIndex( existing.FormatParameters, 3 ) ).GetData().Name;
								return existing;
							}
							break;
						case ConsequenceType.AttitudeChanges:
							if ( DoParametersMatchBefore( existing.FormatParameters, FormatParameters, 2 ) ) {
								existing.FormatParameters[2] = AddDoubleAtIndex( existing.FormatParameters, FormatParameters, 2 );
								existing.FormatParameters[3] = AddDoubleAtIndex( existing.FormatParameters, FormatParameters, 3 );
								// Attitude keeps two deltas, in slots 2 and 3. Their totals in
								// slots 6 and 7 are built from slots 4 and 5. Range names in slots
								// 8 and 9 come from slots 6 and 7.
								existing.FormatParameters[6] = AddDoublesAtIndexes( existing.FormatParameters, 2, 4 );
								// Each total is rebuilt only after both deltas are merged, so
								// slots 8 and 9 name the ranges of the updated totals.
								existing.FormatParameters[7] = AddDoublesAtIndexes( existing.FormatParameters, 3, 5 );
								existing.FormatParameters[8] = AttitudeRangeTypeData.GetRangeFor( (float)ParseDoubleAtIndex( existing.FormatParameters, 6 ) ).GetData().Name;
								existing.FormatParameters[9] = AttitudeRangeTypeData.GetRangeFor( (float)ParseDoubleAtIndex( existing.FormatParameters, 7 ) ).GetData().Name;
								return existing;
							}
							break;
						case ConsequenceType.BetrayalAmountChange:
							if ( DoParametersMatchBefore( existing.FormatParameters, FormatParameters, 1 ) ) {
								// Betrayal keeps its delta in slot 1 and its total in slot 3,
								// rebuilt from slots 1 and 2, and has no range name.
								existing.FormatParameters[1] = AddDoubleAtIndex( existing.FormatParameters, FormatParameters, 1 );
								existing.FormatParameters[3] = AddDoublesAtIndexes( existing.FormatParameters, 1, 2 );
								return existing;
							}
							break;
					}
				}
			}

			// Types that never merge, and merging types with no match, both end here as a new
			// entry at the end of the list.
			consequencesList.Add( Consequence.Create( Type, FormatParameters ) );
			return consequencesList[consequencesList.Count - 1];
		}
		#endregion
	}
