using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

	public partial class MetaMapNode {
		/// <summary>
		/// Unless the race is crowded, the limit is 5 percent above equilibrium, rounded up: 100
		/// becomes 105.
		/// </summary>
		int GetMaxPopulation() {
			int limit = this.GetEquilibriumPopulation();
			if (this.Owner.State.EqulibriumConsequenceState != RaceStatus.Crowded)
				limit = Mathf.CeilToInt(limit * 1.05f); //if we're crowded, skip this bonus
			return limit;
		}
		/// <summary>
		/// Sums the power of every defending armada with the owner's auto-resolve multiplier,
		/// applies each researched tech multiplier, then divides by 70*30*20 = 42000.
		/// </summary>
		float GetOrbitalBombardmentStrength() {
			float orbitalBombardmentStrength = 0;
			for ( int i = 0; i < this.DefenseArmadas.Count; i++ ) {
				Armada armada = this.DefenseArmadas[i];
				float shipPowerLevel = armada.BasePowerLevel;
				shipPowerLevel *= this.Owner.State.GetShipAutoResolveMultiplier( armada.IsConsideredShipGroup );
				orbitalBombardmentStrength += shipPowerLevel;
			}
			// An empty orbit returns early, skipping the tech loop.
			if ( orbitalBombardmentStrength <= 0 )
				return 0;//orbital bombardment strength is already 0
			for ( int i = 0; i < this.Owner.State.ResearchedTechs.Count; i++ ) {
				TechType tech = this.Owner.State.ResearchedTechs[i];
				if ( tech.GetData().OrbitalBombardmentMultiplier == 1 ) continue;
				orbitalBombardmentStrength *= tech.GetData().OrbitalBombardmentMultiplier;
			}
			orbitalBombardmentStrength /= 70.0f; //this is a lot, but some races get a bit more than this from various settings in their race file
			orbitalBombardmentStrength /= 30.0f; //balance rate
			orbitalBombardmentStrength /= 20.0f; //balance rate (but more)
			return orbitalBombardmentStrength;
		}
		/// <summary>
		/// Friendliness checks in this order: obscura kinship, player outposts, betrayal kinship,
		/// race-level rules, then pirates.
		/// </summary>
		bool GetMustBeFriendlyTowards( MetaMapNode Other ) {
			if ( this.Owner.State.IsObscuraInvadedRace || Other.Owner.State.IsObscuraInvadedRace ) {
				//if either is obscura, they're only nice to their own kind
				if ( this.Owner.Type != Other.Owner.Type ) return false;
			}
			// For player outposts, a recent successful defence gives a grace period first; after
			// that, safety depends on how many outposts the player holds.
			if ( Other.GetIsPlayerOwned( true ) && World.Instance.GameMode != GameModeType.Betrayal_EXP1 ) {
				if ( Other.LastDateSuccessfullyDefendedByPlayer > 0 &&
					Other.LastDateSuccessfullyDefendedByPlayer > World.Instance.SolarMonths - World.Instance.DifficultyStrategic.MinMonthsBetweenPlayerOutpostDefenseAndNextAttack ) {
					//if it was just recently defended by the player, we don't want to harass them again.
					return true;//thus, they must be friendly here
				}

				//smaller maps need a more stringent rule now...if the player has more than four outposts, then they only survive on friendliness
				//otherwise the AI might systematically take out half of them by using all sorts of non-kiting type tricks
				int ownedOutposts = World.Instance.GetNumberOfPlayerOwnedOutposts();
				// With more than four outposts, only pirates and races with influence of zero or
				// less turn hostile; every other race reaches the default case below.
				if ( ownedOutposts > 4 ) { //if there are more than four...
					if ( this.TypeData.IsPirateFleet ) return false; //pirates always hate the player
					if ( this.Owner.State.Influence <= 0 ) return false; //if their allegiance is with the player
				}

				// Fewer outposts mean each one is harder to attack: the influence needed drops
				// from above -90 for one outpost to above -20 for four.
				switch ( ownedOutposts ) {
					case 1:
						return this.Owner.State.Influence > -90;
					case 2: //the second outpost is almost as safe...
						return this.Owner.State.Influence > -75;
					case 3: //the third...
						return this.Owner.State.Influence > -50;
					case 4: //the fourth...
						return this.Owner.State.Influence > -20;
					default: //and the fifth and beyond are totally safe (unless you're a pirate)
						return true;
				}
			}
			if ( !Other.TypeData.IsPirateFleet && !this.TypeData.IsPirateFleet ) {
				if ( this.Owner.State.IsBetrayalControlledRace || Other.Owner.State.IsBetrayalControlledRace ) {
					//if either is bt, they're only nice to their own kind
					if ( this.Owner.Type != Other.Owner.Type ) return false;
				}
				if ( this.Owner.State.GetMustBeFriendlyTowards( Other.Owner.Type ) ) return true;
				// Outposts are spared by races whose attitude toward the owner is above -10.
				if ( Other.TypeData.IsOutpost && this.Owner.State.GetAttitude( Other.Owner.Type ) > -10 ) return true;
				// A trade fleet heading to one of this race's nodes is left alone.
				if ( Other.TypeData.Type == MetaMapNodeType.TradeFleet &&
						Other.Destination != null &&
						Other.Destination.Owner.Type == this.Owner.Type ) {
					return true;
				}
				return false;
			} else if ( Other.TypeData.IsPirateFleet && this.TypeData.IsPirateFleet ) {
				return true; //pirate fleets are always nice to other pirate fleets (probably!)
			}
			return false;
		}
		public bool GetIsValidSpyTarget( RaceType SpyingRace ) {
			if ( SpyingRace == this.Owner.Type ) return false; //can't spy yourself
			if ( SpyingRace == RaceType.Evuck ) return true; //EVUCK can spy on anyone

			//can't spy on allies
			if ( SpyingRace.GetData().State.CurrentAlliance != AllianceType.None &&
					SpyingRace.GetData().State.CurrentAlliance == this.Owner.State.CurrentAlliance ) {
				return false;
			}

			//in all other cases, let's do an attitude check
			float requiredAttitude;
			if ( SpyingRace.GetData().IsHonorable )
				requiredAttitude = 0;
			else
				requiredAttitude = 50;
			// An honorable race spies only with attitude below 0, others below 50; any attitude at
			// or above this blocks spying.
			if ( SpyingRace.GetData().State.GetAttitude( this.Owner.Type ) >= requiredAttitude )
				return false;
			return true;
		}
		void DoArmadaImprovement() {
			//the top of the defensive force's armada will grow stronger a bit
			if ( this.DefenseArmadas.Count <= 0 ) return;

			// Only armadas below the race average plus 5 can grow, so one grows by 1 per call,
			// chosen at random.
			int average = this.Owner.State.GetAverageBaseArmadaPower();
			int cap = average + 5;

			//now we need to find which ones are weaker than that
			List<Armada> allEligible = new List<Armada>();
			for ( int i = 0; i < this.DefenseArmadas.Count; i++ ) {
				Armada arm = this.DefenseArmadas[i];
				if ( arm.BasePowerLevel >= cap ) continue;
				allEligible.Add( arm );
			}

			//if none meet that, then we skip this round
			if ( allEligible.Count <= 0 ) return;

			//choose at random and improve them
			Armada fleetToImprove = allEligible[Configuration.PermanentRandom.Next( 0, allEligible.Count )];
			fleetToImprove.AddPower( 1 );
			fleetToImprove.DoConsistencyChecks();
		}
		public void ImmediatelyChangeRCITrend( RCIBarType trendType, bool trendDirection, bool DoPredictionOnly ) {
			if ( this.Owner.State.IsBetrayalControlledRace ) return; //don't do this to BT
			// Replacing a running trend with a different category records a consequence for the
			// one being dropped, and prediction mode records it too.
			if ( this.TrendingRCIValue != trendType && this.TrendingRCIValue != RCIBarType.None ) {
				//if there's already an existing trend, there are consequences for switching to a different category
				float impact = this.GetRCIImpact( this.TrendingRCIValue, RCIImpact.DisplayOnly_LiteralValue );
				if ( this.TrendingPositive ) {
					Contract.AddConsequence( ConsequenceType.RCITrendEnd_Positive, DoPredictionOnly, this.Name, this.TrendingRCIValue.GetData().Name, impact.ToString(), RCIRangeTypeData.GetRangeFor( impact ).GetData().Name );
				} else {
					Contract.AddConsequence( ConsequenceType.RCITrendEnd_Negative, DoPredictionOnly, this.Name, this.TrendingRCIValue.GetData().Name, impact.ToString(), RCIRangeTypeData.GetRangeFor( impact ).GetData().Name );
				}
			}

			// In prediction mode no state changes; only the consequences are recorded.
			if ( !DoPredictionOnly ) {
				this.TrendingRCIValue = trendType;
				this.TrendingPositive = trendDirection;
				// The result is NextInclus(3,15)/0.1, rounded up; a roll of 3 gives 30 months and
				// 15 gives 150, assuming NextInclus includes both ends.
				this.TrendRemainingMonths = Mathf.CeilToInt( Configuration.PermanentRandom.NextInclus( 3, 15 ) / 0.1f );
			}
			float newTrendImpact = this.GetRCIImpact( trendType, RCIImpact.DisplayOnly_LiteralValue );
			if ( trendDirection ) {
				Contract.AddConsequence( ConsequenceType.ImmediatelyChangeRCITrend_Positive, DoPredictionOnly, this.Name, trendType.GetData().Name, newTrendImpact.ToString(), RCIRangeTypeData.GetRangeFor( newTrendImpact ).GetData().Name );
			} else {
				Contract.AddConsequence( ConsequenceType.ImmediatelyChangeRCITrend_Negative, DoPredictionOnly, this.Name, trendType.GetData().Name, newTrendImpact.ToString(), RCIRangeTypeData.GetRangeFor( newTrendImpact ).GetData().Name );
			}
		}
		public bool GetHasTrendStopper() {
			if ( this.Owner.State.IsBetrayalControlledRace ) return true; //can't get trend changes after BT is in
			if ( World.Instance.EnabledConducts.Contains( ConductType.DisableRCITrends ) ) return true;
			bool foundTrendStopper = false;
			// Any current action of the owner that halts RCI trends stops them.
			this.Owner.State.DoForActions( delegate ( RaceAction action ) {
				if ( action.TypeData.HaltsRCITrends )
					foundTrendStopper = true;
			} );
			return foundTrendStopper;
		}
		public void EndCurrentEvent( bool FromNormalExpiration ) {
			if ( this.CurrentEvent == null ) return;
			// End logic runs while CurrentEvent is still set, before it is cleared.
			this.CurrentEvent.Type.GetData().DoEventEndLogic( this, FromNormalExpiration );
			this.CurrentEvent.EndingDate = World.Instance.SolarMonths;
			this.CurrentEvent = null;
			int eventSlotCooldown = Configuration.PermanentRandom.NextInclus( World.Instance.DifficultyStrategic.EventSlotCooldownMin, World.Instance.DifficultyStrategic.EventSlotCooldownMax );
			// A cooldown is queued only when the roll is positive.
			if ( eventSlotCooldown > 0 ) World.Instance.EventSlotCooldowns.Add( eventSlotCooldown );
		}
		public Armada GetRandomNonPlayerShipInOrbit() {
			List<Armada> eligibleTargets = new List<Armada>();
			eligibleTargets.AddRange( this.DefenseArmadas );
			World.Instance.DoForNodesMeeting( delegate ( MetaMapNode node ) {
				// Ships from nodes docked here are added, but not those of this node itself or of
				// the home fleet.
				if ( node.GetNodeIsDockedAt( false, false ) != this ) return false;
				if ( node == this ) return false;
				if ( node.TypeData.Type == MetaMapNodeType.HomeFleet ) return false; //the player's fleet doesn't count
				return true;
			}, delegate ( MetaMapNode node ) {
				eligibleTargets.AddRange( node.DefenseArmadas );
			} );
			Armada targetArmada = null;
			if ( eligibleTargets.Count > 0 )
				targetArmada = eligibleTargets[Configuration.PermanentRandom.Next( 0, eligibleTargets.Count )];
			return targetArmada;
		}
		public void AddMinorityPopulation( RaceType Race, MinorityPopulationType Minority, int Amount ) {
			// The per-race minority array is created on first use.
			if ( this.MinorityPopulation[Race] == null )
				this.MinorityPopulation[Race] = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>(MinorityPopulationType.Length);
			this.MinorityPopulation[Race][Minority] += Amount;
		}
		public bool CheckForSurrender( MetaMapNode Attacker ) {
			if ( !this.TypeData.IsMajorDockableNode ) return false;
			int totalPop = this.GetTotalPopulation( false );
			// Surrender needs population at or below the owner's threshold and an attacker that
			// allows it.
			if ( totalPop > this.Owner.SurrenderThreshold ) return false; //enough people alive that the planet won't surrender
			if ( Attacker.Owner.NeverAllowsSurrender ) return false;
			// Races that call truces set a 30-month truce on both sides, and the planet stays with
			// its owner.
			if ( Attacker.Owner.DoesTruceInsteadOfSurrender ) {
				//truce is like surrender, but lasts 30 months
				Attacker.Owner.State.MonthTruceStartedTowardsRace[this.Owner.Type] = 30;
				this.Owner.State.MonthTruceStartedTowardsRace[Attacker.Owner.Type] = 30;
				return false;
			}
			// 75 to 90 percent of the people become prisoners and the rest resistance fighters;
			// for example, 100 people with a roll of 0.8 give 80 prisoners and 20 fighters.
			int np = Mathf.RoundToInt( Configuration.PermanentRandom.NextFloat( 0.75f, 0.9f ) * totalPop );
			int resistanceFighters = totalPop - np;
			this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner] += np;
			this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.ResistanceFighter] += resistanceFighters;
			// All population is killed before the takeover, so the new owner starts with only
			// these minorities.
			this.KillPopulation( totalPop, true, true, false, false );
			RaceType surrenderedRace = this.Owner.Type;
			DoActualPlanetTakeoverLogic( Attacker.Owner.Type, this );
			RaceAction surrender = RaceAction.Create( surrenderedRace.GetData().State, RaceActionType.SurrenderedPlanet );
			surrender.TargetNode = this;
			surrender.RelatedRaceType = Attacker.Owner.Type;
			surrenderedRace.GetData().State.PassiveLogAction( surrender );
			RaceAction captured = RaceAction.Create( Attacker.Owner.State, RaceActionType.CapturedPlanet );
			captured.TargetNode = this;
			captured.RelatedRaceType = surrenderedRace;
			Attacker.Owner.State.PassiveLogAction( captured );
			return true;
		}
		bool DoOneDayOfOrbitalBombardment( MetaMapNode Target ) {
			bool shouldLog = Configuration.GetShouldLog( LoggingType.GroundCombatAndOrbitalBombardment ) && Target == World.Instance.GetHomeFleetDockedNode( false, false );
			if ( shouldLog ) {
				loggingBuffer.Clear();
				loggingBuffer.Add( "DoOneDayOfOrbitalBombardment" );
			}
			if ( this.Owner.WillNotCapturePlanets ) {
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "we're sissy utopian robots, NO we're not going to bombard or invade a planet.  We're just going to fly around up here and get shot at.  Done here" );
					ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
					loggingBuffer.Clear();
				}
				return false; //Andors and Zendo don't take planets...
			}
			if ( Target.GetIsInvincible() ) {
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "planet is invincible, done here" );
					ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
					loggingBuffer.Clear();
				}
				return false;
			}
			// Honorable races never bombard, but they can still take a planet whose population is
			// already at 1 or less, checked below.
			if ( this.Owner.IsHonorable ) {
				this.MostRecentDay_NPCCombatRecord.RecordHonorableAttackerRefrainedFromOrbitalBombardment( this, Target );
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "Skipping orbital bombardment check because we (" ).Add( this.Owner.Type.ToString() ).Add( ") are too honorable to bombard an inhabited planet." );
				}
			} else {
				if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Orbital Bombardment" );
				double rawStrength = GetOrbitalBombardmentStrength();
				double divisor = World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Bombing;
				// The divisor comes from difficulty times the race's bombing speed; the result is
				// then divided by the target's protection.
				double orbitalBombardmentStrength = rawStrength / ( divisor * this.Owner.BombingSpeedMultiplier );
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "Doing Orbital Bombardment Check" ).
						Add( Environment.NewLine ).Add( "Target:" ).Add( Target.TypeData.Type.ToString() ).Add( Target.Name ).
						Add( Environment.NewLine ).Add( "rawStrength = this.GetOrbitalBombardmentStrength() = " ).Add( rawStrength.ToString() ).
						Add( Environment.NewLine ).Add( "divisor = World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Bombing = " ).Add( divisor.ToString() ).
						Add( Environment.NewLine ).Add( "orbitalBombardmentStrength = rawStrength / divisor = " ).Add( orbitalBombardmentStrength.ToString() );
				}
				double resistance = Target.GetAntiBombingProtectionMultiplier_Population();
				orbitalBombardmentStrength /= resistance;
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "resistance = Target.GetAntiBombingProtectionMultiplier_Population() = " ).Add( resistance.ToString() ).
						Add( Environment.NewLine ).Add( "orbitalBombardmentStrength /= resistance = " ).Add( orbitalBombardmentStrength.ToString() );
				}
				Target.Autoresolve_TakePartialPopulationDamageFromOrbitalBombardment( orbitalBombardmentStrength, this );
				if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Orbital Bombardment" );
			}

			// At a population of 1 or less, the planet changes hands right away instead of through
			// a ground battle.
			if ( Target.GetTotalPopulation( false ) <= 1 && !this.Owner.WillNotCapturePlanets ) {
				//no point in running a one-off ground attack, when the planet would get flipped immediately
				FlipPlanet( this.Owner.Type, this, Target, true ); //really this is pilots going down
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "checked for bombardment and flipping-by-landing-pilots, flipped!  Done here" );
					ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
					loggingBuffer.Clear();
				}
				return true;
			}
			else {
				if ( shouldLog ) {
					loggingBuffer.Add( Environment.NewLine ).Add( "checked for bombardment and flipping-by-landing-pilots, no flip done here" );
					ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
					loggingBuffer.Clear();
				}
				return false;
			}
		}
		static void FlipPlanet( RaceType AttackingRace, MetaMapNode OriginNodeOrNull, MetaMapNode Target, bool isDroppingShipCrews ) {
			RaceType ResistanceFighters = Target.OriginalOwner;
			RaceType NewOwner;
			ZenmevelEnumIndexedArray_RaceType<int> resistanceTotals = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);
			bool DoesResistanceWinHonorably = false;
			RaceType LeadingResistanceRace = RaceType.None;
			int LeadingResistanceFids = 0;
			// Totals every race except the owner, from Acutian up to but not including Length,
			// weighted by that race's ground combat multiplier.
			for ( RaceType r = RaceType.Acutian; r < RaceType.Length; r++ ) {
				if ( r == Target.Owner.Type ) continue;
				int val = Target.MinorityPopulation[r][MinorityPopulationType.ResistanceFighter] + Target.MinorityPopulation[r][MinorityPopulationType.InvadingGroundTroop];
				if ( val <= 0 ) continue;
				resistanceTotals[r] = Mathf.CeilToInt( val * r.GetData().State.GetGroundCombatMultiplier() );
				// The honorable flag is set by any such race, even one other than the original
				// owner.
				if (r.GetData().IsHonorable &&
					ResistanceFighters != RaceType.None &&
					r.GetData().State.GetAttitude( ResistanceFighters ) >= 0 &&
					ResistanceFighters.GetData().State.GetAttitude( r ) >= 0) {
					//if it's an honorable race on good terms with the original owners, then they may win in an honorable fashion
					DoesResistanceWinHonorably = true;
				}
				// On a tie, the first race in the loop is kept as leader.
				if ( LeadingResistanceRace == RaceType.None || LeadingResistanceFids < resistanceTotals[r] ) {
					LeadingResistanceRace = r;
					LeadingResistanceFids = resistanceTotals[r];
				}
			}
			//we need to determine who flipped this planet, and what kind of resistance force it was
			if ( ResistanceFighters != RaceType.None &&
					ResistanceFighters != Target.Owner.Type &&
					DoesResistanceWinHonorably ) {
				//the original owners took the planet back in an honorable fashion
				NewOwner = ResistanceFighters;
			} else if ( ResistanceFighters != RaceType.None &&
					ResistanceFighters != Target.Owner.Type &&
					resistanceTotals[ResistanceFighters] > 0 ) {
				//the original owners took the planet back, but were backstabby about it
				NewOwner = ResistanceFighters;
			} else if ( LeadingResistanceRace != RaceType.None &&
					LeadingResistanceRace != Target.Owner.Type ) {
				//the biggest batch of resistance fighters took over -- but they had to be a leading one, and not the old owners
				NewOwner = LeadingResistanceRace;
			} else {
				//finally, the ground troops themselves brought it over
				NewOwner = AttackingRace;
			}
			RaceType oldOwner = Target.Owner.Type;
			DoActualPlanetTakeoverLogic( NewOwner, Target );
			// Only a flip caused by dropping crews costs the first defending armada 10 power.
			if ( isDroppingShipCrews && OriginNodeOrNull != null && OriginNodeOrNull.DefenseArmadas.Count > 0 ) {
				//if they're being invaded, then they also take the hit from the total loss
				OriginNodeOrNull.DefenseArmadas[0].LosePower( 10 );
			}
			//and add the history events
			RaceActionType forTheNewOwner = RaceActionType.CapturedPlanet;
			RaceActionType forTheOldOwner = RaceActionType.WentDownFightingOnPlanet;
			// Thoraxians not under betrayal control, and any obscura-invaded race, record a
			// scouring capture instead.
			if ( NewOwner == RaceType.Thoraxian && !NewOwner.GetData().State.IsBetrayalControlledRace ) forTheNewOwner = RaceActionType.ScouredPopulationAndCapturedPlanet;
			if ( NewOwner.GetData().State.IsObscuraInvadedRace ) forTheNewOwner = RaceActionType.ScouredPopulationAndCapturedPlanet; //obscura do the scouring too

			RaceAction newAction = RaceAction.Create( NewOwner.GetData().State, forTheNewOwner );
			newAction.TargetNode = Target;
			newAction.RelatedRaceType = oldOwner;
			NewOwner.GetData().State.PassiveLogAction( newAction );

			newAction = RaceAction.Create( oldOwner.GetData().State, forTheOldOwner );
			newAction.TargetNode = Target;
			newAction.RelatedRaceType = NewOwner;
			oldOwner.GetData().State.PassiveLogAction( newAction );
		}
		bool CheckForGroundAttackBy( RaceType AttackingRace ) {
			RaceState attackerRaceState = AttackingRace.GetData().State;
			RaceState defenderRaceState = this.Owner.State;
			// Allied races no longer fight here: any landed troops or resistance fighters become
			// expatriates and no ground combat is run.
			if ( attackerRaceState.CurrentAlliance != AllianceType.None &&
					attackerRaceState.CurrentAlliance == defenderRaceState.CurrentAlliance ) {
				//if it's a friendly planet now, any lingering troops transfer to being expats
				if ( this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] > 0 ) {
					// This overwrites the expatriate count, so any earlier expatriates of this
					// race are replaced by the troop count.
					this.MinorityPopulation[AttackingRace][MinorityPopulationType.Expatriate] = this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop];
					this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] = 0;
				}
				if ( this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] > 0 ) {
					// Also overwrites rather than adds, so when both troops and resistance
					// fighters exist, only the resistance fighters remain as expatriates.
					this.MinorityPopulation[AttackingRace][MinorityPopulationType.Expatriate] = this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter];
					this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] = 0;
				}
				return false;
			}
			if (this.CanTroopsLandHere) {
				if ( AttackingRace.GetData().WillNotCapturePlanets ) {
					//record that we're ignoring an andor attack, because it'd take too many ships to take
					if ( this.CurrentlyUnderGroundInvasiontBy_ArmadaCount[AttackingRace] > 0 &&
						this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] <= 0 ) {
						this.MostRecentDay_NPCCombatRecord.RecordAndorAttackerRefrainedFromInvasion( AttackingRace, this );
					}
				} else {
					// Ten troops are wanted for each armada invading on the ground; for example, 3
					// armadas aim for 30 troops, and with 12 already landed the shortfall is 18.
					int desiredTroops = this.CurrentlyUnderGroundInvasiontBy_ArmadaCount[AttackingRace] * 10;
					int desiredThisRound = desiredTroops - this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop];
					//now we check our supply lines to see if we have enough troops and transport ships to get that many down
					if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
						World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Troop/Transport Supply" );
					// Each pass moves at most one troop, so this runs once per missing troop; it
					// ends when the target is reached, no source planet is found, or a Peltian
					// source is drawn from.
					while ( this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] < desiredTroops ) {
						MetaMapNode bestPlanetToDrawFrom = null;
						attackerRaceState.DoForPlanets( delegate ( MetaMapNode node ) {
							// Skips a node when it has no soldiers or less than one transport
							// in stock.
							if ( node.Stockpile[StockpileItemType.PersonnelTransports] < 1
								|| node.Population[ProfessionType.GroundSoldiers] < 1 )
								return;
							// The first node that passes the filter is always taken, and so is any
							// node with no destination or one headed to a player node; after that,
							// a node replaces the current pick only by having more ground
							// soldiers, and only while this node has a destination.
							if ( bestPlanetToDrawFrom == null || node.Destination == null ||
								node.Destination.GetIsPlayerOwned( true ) || //if player, we'll go anywhere
								( this.Destination != null &&
								node.Population[ProfessionType.GroundSoldiers] > bestPlanetToDrawFrom.Population[ProfessionType.GroundSoldiers] ) )
								bestPlanetToDrawFrom = node;
						} );
						if ( bestPlanetToDrawFrom == null ) {
							//we've already tried to pull from all the connected planets, and none of them have troops and transports saved up
							//we're going to have to wait for another month
							break;
						}
						else {
							//we found one
							float amountUsed = 10.0f / 10.0f;
							if ( amountUsed > 0 ) {
								bestPlanetToDrawFrom.Stockpile[StockpileItemType.PersonnelTransports] -= amountUsed;
							}
							// Troops from a diseased source with at least one infected unit carry
							// the disease: one more infected unit if this node already has the
							// same disease, otherwise the disease is started here.
							if (bestPlanetToDrawFrom.CurrentDisease != DiseaseType.None &&
								bestPlanetToDrawFrom.Stockpile[StockpileItemType.InfectedPopulation] >= 1f &&
								bestPlanetToDrawFrom.CurrentDisease.GetData().GetIsEligibleFor( this, true )) {
								if (this.CurrentDisease == bestPlanetToDrawFrom.CurrentDisease)
									this.Stockpile[StockpileItemType.InfectedPopulation] += 1f;
								else
									bestPlanetToDrawFrom.CurrentDisease.GetData().DoDiseaseStartLogic( this );
							}
							// The source planet always loses one ground soldier per draw, whether
							// the troop lands here or not.
							bestPlanetToDrawFrom.KillPopulation( ProfessionType.GroundSoldiers, 1, false, true, false, false );
							// A draw from a Peltian planet kills one of this node's population in
							// place of landing a troop, then stops the loop, so at most one such
							// kill happens per call.
							if ( bestPlanetToDrawFrom.Owner.Type == RaceType.Peltian ) {
								this.KillPopulation( 1, true, true, true, true );
								break;
							} else {
								//only increase our ground troops if this is not peltians
								this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] += 1;
							}
						}
					}
					if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
						World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Troop/Transport Supply" );
				}
			}
			if ( this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] > 0 ) {
				// Troops of a race that must be friendly to the owner leave the fight and join
				// that race's most compatible planet as soldiers; with no such planet they are
				// simply removed.
				if ( attackerRaceState.GetMustBeFriendlyTowards( this.Owner.Type ) ) {
					//if they must be nice towards the other guy, then they send their troops down to be part of a nice garrison
					MetaMapNode best = attackerRaceState.GetMostCompatibleOwnedPlanet();
					if ( best != null ) {
						best.Population[ProfessionType.GroundSoldiers] += this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop];
					}
					//either way, transfer it over
					this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] = 0;
				}
			}
			// Landed troops and this race's resistance fighters fight as one force; below one in
			// total there is no battle.
			float totalTroops = this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] + this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter];
			if ( totalTroops < 1 ) return false;
			bool doProfilingLog = Configuration.GetShouldLog( LoggingType.GroundCombatAndOrbitalBombardment ) && this == World.Instance.GetHomeFleetDockedNode( false, false );
			if ( doProfilingLog ) {
				loggingBuffer.Clear();
				loggingBuffer.Add( Environment.NewLine ).Add( "Doing Invasion Check for " ).Add( this.Name )
					.Add( " (owner=" ).Add( this.Owner.Type.ToString() )
					.Add( ") by attacker " ).Add( AttackingRace.ToString() );
			}
			if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
				World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Ground Invasion" );
			if (this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] > 0) {
				this.SolarDateOfLastGroundAttack = World.Instance.SolarMonths;
				if ( this.Owner.State.GetAttitude( AttackingRace ) > -50)
					this.Owner.State.ShiftAttitude( AttackingRace, AttitudeFactorType.InvadedOurPlanet, 0.3f, false );
			}
			// The force is scaled down by the difficulty divisor, so every loss below is per day
			// at this rate, not for the whole force.
			totalTroops /= World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_GroundCombat;
			float resmultiplier = 1.0f;
			// The player's ground invasion support contract on this node doubles the attacker's
			// strength.
			if ( World.Instance.PlayerMustFight_Contract != null &&
					World.Instance.PlayerMustFight_Contract.TypeData.Type == ContractType.SupportGroundInvasion &&
					World.Instance.PlayerMustFight_Contract.ParentNode == this )
				resmultiplier *= 2;

			// Pod attacks go straight to the population instead of through the soldier exchange;
			// the doubled value is used for the damage dealt, the unscaled one for the attacker's
			// own losses.
			if ( attackerRaceState.TypeData.UsesPodsAsDirectAttack ) {
				Autoresolve_TakePartialPopulationDamageFromPeltianQuoteInvasionUnquote( totalTroops * resmultiplier, AttackingRace );
				Autoresolve_TakePartialPopulationDamageAsInvasionAggressor( totalTroops, AttackingRace );
			} else {
				float attackerMultiplier = 1.0f;
				float defenderMultiplier = 1.0f;
				// The gap in armada counts gives a multiplier: 2 surplus attackers give 3x to the
				// attacker, the cap; 4 unmatched defenders give 5x to the defender, capped at 10x.
				int attackerSurplus = this.CurrentlyUnderAttackBy_ArmadaCount - this.DefenseArmadas.Count;
				if ( attackerSurplus > 0 ) {
					//if the attacker has more ships than the defender, then the defender is outnumbered and their groundcombat sucks
					attackerMultiplier += attackerSurplus; //+1 for every surplus, unmatched fleet
					if ( attackerMultiplier > 3 ) attackerMultiplier = 3; //with a maximum bonus of 3x
				} else if ( attackerSurplus < 0 ) {
					//opposite is true if the attacker has fewer ships
					defenderMultiplier += -attackerSurplus; //+1 for every unmatched fleet
					if ( defenderMultiplier > 10 ) defenderMultiplier = 10; //we should be enough of a threat to take them seriously if attackers are anywhere near this number of armadas
				}
				attackerMultiplier *= resmultiplier;
				//finally let's set up our effectiveness ratios so we know how much the defender can do to us vs. ground invaders
				float attackerEffectiveness = attackerMultiplier * attackerRaceState.GetGroundCombatMultiplier();
				float defenderEffectiveness = this.GetLocalGroundCombatMultiplier( true ); //EXPENSIVE, so we store the value
				// For example, attacker effectiveness 2 against defender 1 gives 2 defenders
				// killed per attacker lost; 5 troops could then kill 10 soldiers, but with only 6
				// soldiers alive the attacker loses 3.
				float troopkillsPerAttackersDeadTroop = attackerEffectiveness / defenderEffectiveness; //just convenience for how many defender troops die for the attacker to lose one
				float troopsThattheAttackerCanDieInTheirRaid = troopkillsPerAttackersDeadTroop * totalTroops;
				int defenderTroopPopulation = this.Population[ProfessionType.GroundSoldiers];
				if ( troopsThattheAttackerCanDieInTheirRaid > defenderTroopPopulation ) troopsThattheAttackerCanDieInTheirRaid = defenderTroopPopulation; //can't die more than the population you have
				float attackerTroopLosses = troopsThattheAttackerCanDieInTheirRaid / troopkillsPerAttackersDeadTroop;
				if ( attackerTroopLosses > totalTroops ) attackerTroopLosses = totalTroops; //attack can't last more than a day, due to starvation
				if ( attackerTroopLosses < 0 ) attackerTroopLosses = 0;
				Autoresolve_TakePartialPopulationDamageAsInvasionAggressor( attackerTroopLosses, AttackingRace );
				totalTroops -= attackerTroopLosses;
				//alright, now we need to find out how many invaders die because of the civilians defending their planet
				Autoresolve_TakePartialPopulationDamageAsInvasionDefender( troopsThattheAttackerCanDieInTheirRaid, AttackingRace );
				//civilians are 10x less effective personally than armed soldiers
				troopkillsPerAttackersDeadTroop = 10 * attackerEffectiveness / defenderEffectiveness;
				float personThatDiesToTurnPlanetOverInstead = troopkillsPerAttackersDeadTroop * totalTroops;
				int totalPop = this.GetTotalPopulation( false );
				if ( personThatDiesToTurnPlanetOverInstead > totalPop ) personThatDiesToTurnPlanetOverInstead = totalPop; //can't die more than the population you have
				float attackerDirectLosses = personThatDiesToTurnPlanetOverInstead / troopkillsPerAttackersDeadTroop;
				if ( attackerDirectLosses > totalTroops ) attackerDirectLosses = totalTroops; //attack can't last more than a day, due to starvation
				if ( attackerDirectLosses < 0 ) attackerDirectLosses = 0;
				Autoresolve_TakePartialPopulationDamageAsInvasionAggressor( attackerDirectLosses, AttackingRace );
				totalTroops -= attackerDirectLosses;
				// The fraction carries over between days: with a ratio of 0.5 and 3 civilians
				// killed, 1.5 is added, 1 prisoner is made now and 0.5 is kept for later.
				this.RemainingCiviliansLeftToKillBeforePOW += personThatDiesToTurnPlanetOverInstead * attackerRaceState.TypeData.PrisonerTakingRatio;
				int prisonersToGenerate = 0;
				if ( this.RemainingCiviliansLeftToKillBeforePOW >= 1 )
					prisonersToGenerate = Mathf.FloorToInt( this.RemainingCiviliansLeftToKillBeforePOW );
				this.RemainingCiviliansLeftToKillBeforePOW -= prisonersToGenerate;
				Autoresolve_TakePartialPopulationDamageAsInvasionDefender( personThatDiesToTurnPlanetOverInstead, AttackingRace );
				this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner] += prisonersToGenerate;
			}

			bool planetFlipped = false;
			// The planet changes hands only once its total population reaches zero, after this
			// day's losses.
			if ( this.GetTotalPopulation( false ) <= 0 ) {
				//the planet just got flipped
				FlipPlanet( AttackingRace, null, this, false );
				planetFlipped = true;
			}
			if ( World.DoProfilingLevel > ProfilingLevel.BasicPerNodeOrPerShipStuff )
				World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Ground Invasion" );
			if ( doProfilingLog ) {
				loggingBuffer.Add( Environment.NewLine ).Add( "done checking ground attack, planetFlipped = " ).Add( planetFlipped );
				ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );
				loggingBuffer.Clear();
			}
			return planetFlipped;
		}
		void Autoresolve_TakePartialPopulationDamageAsInvasionAggressor( float amountToLose, RaceType Attacker ) {
			int damage = Inner_PartialResistanceFighterAndGroundTroopDamage( amountToLose, true, Attacker );
			// Losses come from landed troops first, then from resistance fighters, each capped at
			// what exists.
			if ( damage > 0 ) {
				if ( this.MinorityPopulation[Attacker][MinorityPopulationType.InvadingGroundTroop] > 0 ) {
					int count = damage;
					if ( count > this.MinorityPopulation[Attacker][MinorityPopulationType.InvadingGroundTroop] )
						count = this.MinorityPopulation[Attacker][MinorityPopulationType.InvadingGroundTroop];
					this.MinorityPopulation[Attacker][MinorityPopulationType.InvadingGroundTroop] -= count;
					damage -= count;
				}
				if ( damage > 0 ) {
					//if we need more, we can take it from ResistanceFighters
					int count = damage;
					if ( count > this.MinorityPopulation[Attacker][MinorityPopulationType.ResistanceFighter] )
						count = this.MinorityPopulation[Attacker][MinorityPopulationType.ResistanceFighter];
					this.MinorityPopulation[Attacker][MinorityPopulationType.ResistanceFighter] -= count;
					damage -= count;
				}
			}
		}
		void Autoresolve_TakePartialPopulationDamageAsInvasionDefender( float amountToLose, RaceType Attacker ) {
			int damage = Inner_PartialPopDamage( amountToLose, false, false, null, Attacker, false );
			if ( damage > 0 ) {
				// Soldiers take the damage first, up to their number; any excess kills the
				// rest of the population.
				if ( this.Population[ProfessionType.GroundSoldiers] > 0 ) {
					int count = Math.Min( damage, this.Population[ProfessionType.GroundSoldiers] );
					this.Population[ProfessionType.GroundSoldiers] -= count;
					damage -= count;
				}
				if ( damage > 0 )
					this.KillPopulation( damage, true, true, false, true );
			}
		}
		void Autoresolve_TakePartialPopulationDamageFromPeltianQuoteInvasionUnquote( float amountToLose, RaceType Attacker ) {
			int damage = Inner_PartialPopDamage( amountToLose, true, false, null, Attacker, false );
			if ( damage > 0 )
				this.KillPopulation( damage, true, true, true, true );
		}
		public void Autoresolve_TakePartialPopulationDamageFromOrbitalBombardment( double amountToLose, MetaMapNode Attacker ) {
			int damage = Inner_PartialPopDamage( amountToLose, true, false, Attacker, RaceType.None, true );
			if ( damage > 0 )
				this.KillPopulation( damage, false, true, true, true );
		}
	}
