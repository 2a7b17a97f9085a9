using System;
using System.Linq;
using Steamworks;
using UnityEngine;

public partial class MetaMapNode
{
	//this is a performance-heavy function
	//Always try to find ways to cut time from it
	public void DoNodeStepLogic_Fleets( float effectiveDeltaTime, bool IsFirstLoop )
	{
		if ( !TypeData.IsFleetNode )
			return;

		if ( ScheduledAutoResolveCombatWithNodeID != -1 )
		{
			if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Processing Autoresolve" );

			if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Finding Node" );
			MetaMapNode Opponent = GetNodeIsAutoresolvingAgainst();
			if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Finding Node" );
			
			// The opponent counts as gone when it is null or has become one we must be friendly
			// towards; either way the scheduled combat is dropped.
			bool OpponentActuallyNull = true;
			if ( Opponent != null )
			{
				if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Checking for must-be-friendly" );
				if ( !GetMustBeFriendlyTowards( Opponent ) )
					OpponentActuallyNull = false;
				if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Checking for must-be-friendly" );
			}
			if ( OpponentActuallyNull )
			{
				ScheduledAutoResolveCombatWithNodeID = -1;
				ScheduledAutoResovleDoNextStepAfterGameSecond = 0;
				//back out of the thing, since we no longer have an opponent
			}
			else
			{
				// Autoresolve advances at most once per game second: the stored second is set to
				// now, so the next step waits until the clock moves past it.
				if ( ScheduledAutoResovleDoNextStepAfterGameSecond < World.Instance.GetGameSecond() ) //due for the next step
				{
					ScheduledAutoResovleDoNextStepAfterGameSecond = World.Instance.GetGameSecond();

					//this is where the planets can just fire on their own, regardless of Armadas being present
					if ( Opponent.TypeData.IsMajorDockableNode &&
					    Opponent.GameSecondOfLastDefensiveBuildingFire < World.Instance.GetGameSecond() ) //this prevents you from charging your fleet in and out over and over, since the binary move nonsense doesn't like moving mid-combat
					{
						Opponent.GameSecondOfLastDefensiveBuildingFire = World.Instance.GetGameSecond(); //do this immediately
						// The owner is still stamped as having fired above, so a planet in turmoil
						// also uses up its turn.
						if ( Opponent.Owner.State.RemainingMonthsOfBurlustTurmoil <= 0 ) //planets half-disabled by burlust don't get the boon on top of it either
						{
							if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
								World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Checking For Planetary Defensive Fire" );
							float TotalDamage = 0;
							//do the damage
							for ( NodeBuildingType b = NodeBuildingType.SolarShield ; b < NodeBuildingType.Length ; b++ )
							{
								if ( b.GetData().DamageDoneToLocalEnemyArmadasEveryDay <= 0 ) //shortcut
									continue;
								if ( Opponent.Buildings[b] <= 0 )
									continue;
								//nonzero damage, and is present on the node, so
								//do some stuff
								TotalDamage += b.GetData().DamageDoneToLocalEnemyArmadasEveryDay * (float)Opponent.Buildings[b];
							}
							if ( TotalDamage > 0 )
							{
								float AttackerStrengthBefore = GetTotalStrengthForAutoresolve();

								//do the actual damage. by the casting stuff, we'll attack with planet defenses only
								Autoresolve_TakePartialPowerDamage( TotalDamage, 29, null, null, Opponent );

								float AttackerStrengthAfter = this.GetTotalStrengthForAutoresolve();
								// The damage recorded is the measured drop in strength, not the
								// raw TotalDamage, so the record reflects what the attacker
								// actually lost.
								Opponent.MostRecentDay_NPCCombatRecord.RecordDamageTakenFromDefendingPlanet( this, Opponent, AttackerStrengthBefore - AttackerStrengthAfter );

								World.Instance.CleanUpShipLists( false ); //we're in autoresolve, just do the cleanup
							}
							if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
								World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Checking For Planetary Defensive Fire" );
						}
					}

					//if we made it here, we are doing autoresolve, and haven't beaten it yet
					if ( DefenseArmadas.Count > 0 )
					{
						bool Autoresolve_WasDefenderDestroyed_Armadas = true;
						//if there's no defenders, if we've arrived, this is a direct assault on an outpost we own
						if ( Opponent.GetTotalAutoresolveDefendingArmadaCount() > 0 )
						{
							if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
								World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DoOneDayOfAutoresolveCombatAgainst" );
							Autoresolve_WasDefenderDestroyed_Armadas = DoOneDayOfAutoresolveCombatAgainst( Opponent );
							if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
								World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoOneDayOfAutoresolveCombatAgainst" );
						}
						if ( Autoresolve_WasDefenderDestroyed_Armadas )
						{
							//they lost
							//see if we should do anything based on successful invasion of their territory
							if ( ( World.Instance.GetGameSecond() - ScheduledAutoResovleStartedOnGameSecond ) 
							    > World.Instance.DifficultyStrategic.AutoresolveDaysUntilMajorChangesCanStart )
							{
								if ( Opponent.GetIsPlayerOwned( true ) && World.Instance.PlayerContractedSecurity > 0 )
								{
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DoOneDayOfAutoresolveCombatAgainstPlayerSecurityGoons" );
									DoOneDayOfAutoresolveCombatAgainstPlayerSecurityGoons( Opponent );
									// With no attacking fleet left after this day, the player is
									// credited with defending the outpost this month.
									if ( Opponent.GetFirstAttackingFleet( false ) == null )
										Opponent.LastDateSuccessfullyDefendedByPlayer = World.Instance.SolarMonths;
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoOneDayOfAutoresolveCombatAgainstPlayerSecurityGoons" );
								}
								else if ( Opponent.TypeData.IsMajorDockableNode && TypeData.Type == MetaMapNodeType.AttackFleet )
								{
									//ground attack
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DoOneDayOfGroundAttackAgainst" );
									
									// Surrender is checked before bombardment and again after a
									// bombardment day that returned false.
									if ( !Opponent.CheckForSurrender( this ) )
										if ( !DoOneDayOfOrbitalBombardment( Opponent ) )
											Opponent.CheckForSurrender( this );
									
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoOneDayOfGroundAttackAgainst" );
								}
								else
								{
									//see if we should actually do anything after the autoresolve win
									ScheduledAutoResolveCombatWithNodeID = -1;
									//and then do the arrival logic
									//the autoresolve would have put us at the destination location, so this will be fine
									Destination = Opponent;
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DoArrivalLogic" );
									DoArrivalLogic( Opponent.DefenseArmadas.Count <= 0 );
									if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
										World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoArrivalLogic" );
								}
							}
						}
					}
				}
				
				//if the autoresolve is still going on, do not move, just show the combat
				if ( ScheduledAutoResolveCombatWithNodeID != -1 )
				{
					if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
						World.ProfilingStopwatchSet.StartRecordingAgainstSample( "DoDecorationStep" );
					Opponent.ScheduledAutoResolveCombatBlockingMovement = true;
					// Decoration runs only on the first loop so that the extra loops in a tick do
					// not add rendering cost.
					if ( IsFirstLoop )
					{
						for ( int i = 0 ; i < DefenseArmadas.Count ; i++ )
						{
							//just fire constantly, so the user sees the action
							DefenseArmadas[ i ].Decoration.DoDecorationStep( effectiveDeltaTime, 30f, (float)Math.PI / 2f, Opponent.TypeData.IsDockableNode );
						}
					}
					if ( World.DoProfilingLevel >= ProfilingLevel.AdvancedPerNodeOrPerShipStuff )
						World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "DoDecorationStep" );

					if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
						World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Processing Autoresolve" );
					return;
				}
			}
			if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
				World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Processing Autoresolve" );
		}

		//NOTE: always be sure that the logic performance of this can't add up over large numbers of ticks, on first loop, when there's a lot of armadas
		//But, if it must run,always be sure to use IsFirstLoop to gate on updated the models
		bool PreventOrderResetting = ScheduledAutoResolveCombatWithNodeID != -1 || ScheduledAutoResolveCombatBlockingMovement;
		ScheduledAutoResolveCombatBlockingMovement = false;

		bool OrdersChangedThisRound = false;
		if ( !PreventOrderResetting )
		{
			if ( LastOrdersChangeRound != World.Instance.OrdersChangeRound )
			{
				// At most two nodes per orders round pick up changed orders in a given world step;
				// the rest wait for later ticks. This spreads the cost of finding new
				// destinations.
				if ( World.Instance.OrdersChangedThisRound < 2 )
				{
					OrdersChangedThisRound = true;
					World.Instance.OrdersChangedThisRound++;
					// Recording the round means this node changes orders only once per round, even
					// across many ticks.
					LastOrdersChangeRound = World.Instance.OrdersChangeRound;
				}
			}
		}
		
		if ( !PreventOrderResetting )
		{
			if ( TypeData.Type == MetaMapNodeType.AttackFleet && DefenseArmadas.Count > 0 && OrdersChangedThisRound )
			{
				ShipPriorityType Priority = DefenseArmadas[0].GetPriority( this );
				if ( Priority == ShipPriorityType.Picket )
				{
					//picket is a special case .. it completely supercedes destination and such
					if ( Destination == null ||
					    !Destination.TypeData.IsFleetNode ||
					    Destination.Owner == this.Owner )
					{
						if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
							World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Picket Checking For New Orders" );
						World world = World.Instance;
						MetaMapNode NewDest = world.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
						{
							if ( !Node.TypeData.IsFleetNode ) //only fleets
								return false;
							if ( GetMustBeFriendlyTowards( Node ) ) //only enemies
								return false;
							if ( Node.TypeData.Type == MetaMapNodeType.HomeFleet ) //no picketing enemy player fleet
								return false;
							// Picket target rule: an enemy fleet that is not the player's home
							// fleet, and is either within 50 units of this fleet or within 80
							// units of any dockable node of our own faction.
							if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( Node.Location ),
							    ZenmevelPoint.FromUnityVector2( this.Location ), 50 ) < 50 ) //too close to you
								return true;
							for ( int i = 0 ; i < World.Instance.AllMetaMapNodes.Count ; i++ )
							{
								MetaMapNode fortCandidate = World.Instance.AllMetaMapNodes[i];
								if ( !fortCandidate.TypeData.IsDockableNode )
									continue;
								if ( fortCandidate.Owner == this.Owner ) //first, if they're a member of your faction
								{
									if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( Node.Location ),
									    ZenmevelPoint.FromUnityVector2( fortCandidate.Location ), 80 ) < 80 ) //and you're near one of their planets
										return true;
								}
							}
							return false; //otherwise, pass
						} );

						if ( NewDest != null )
							SetDestination( NewDest );
						if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
							World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Picket Checking For New Orders" );
					}
				}
			}


			bool HadDestination = false;
			if ( Destination != null )
			{
				HadDestination = true;
				// Reaching the destination's location clears it. An HQ heading to itself is the
				// exception, because it is still working through its offset.
				if ( Location == Destination.Location && (!TypeData.IsHQNode || Destination != this ) )
					SetDestination( null );
				else if ( Destination.GetHasBeenDestroyed() )
					SetDestination( null );
				else if ( !World.Instance.AllMetaMapNodes.Contains( Destination ) )
					SetDestination( null );
			}

			//we probably do not have a destination, so let's go to the next one
			if ( Destination == null && (
			                            OrdersChangedThisRound ||
			                            HadDestination //if we had a fleet move last turn
			    ) )
			{
				if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Getting New Destination" );
				GetNewFleetDestination();
				if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Getting New Destination" );
			}
			if ( TypeData.Type == MetaMapNodeType.HomeFleet &&
			    !World.Instance.PlayerIsInDispatch &&
			    World.Instance.PlayerMustFight_Contract != null &&
			    World.Instance.PlayerMustFight_Contract.ParentNode != null )
			{
				// A pending must-fight contract overrides any other home fleet destination, unless
				// the player is in dispatch.
				if ( Destination != World.Instance.PlayerMustFight_Contract.ParentNode )
				{
					SetDestination( World.Instance.PlayerMustFight_Contract.ParentNode );
				}
			}
			if ( Destination == null )
			{
				//special case -- HQ will target itself when not at its position, to come back home
				bool ComeHome = true;
				// An HQ with no destination but a nonzero offset targets itself so that it flies
				// back by that offset.
				if ( TypeData.IsHQNode )
				{
					if ( DestinationOffset.x != 0 ||
					    DestinationOffset.y != 0 )
					{
						ComeHome = false;
						Destination = this;
					}
				}

				//can't do anything necessarily coherent if no destination
				if ( ComeHome )
					return;
			}

			//special case: if the primary reason we're sitting still is because it will
			//launch a battle: sit still
			if ( World.Instance.PlayerMustFight_Contract != null &&
			    World.Instance.PlayerMustFight_Contract.ParentNode == this &&
			    !World.Instance.PlayerMustFight_Contract.CheckForBlockingReasons( false ) )
			{
				MetaMapNode homeFleet = World.Instance.GetHomeFleet();
				if ( homeFleet != null && homeFleet.Location == Location )
					return;
			}

			//someone needs to move
			//if we make it here, we can move
			//also calculate the targets for movement: easy: it's the destination with the offset added to it
			Vector2 DestLoc = Destination.Location;
			DestLoc.x += DestinationOffset.x;
			DestLoc.y += DestinationOffset.y;

			// GetMetaMapMoveSpeed gives 400 for the HQ and 400/3 = 133 (integer division) for
			// every other node.
			double baseSpeed = GetMetaMapMoveSpeed(); //400 for the HQ, 133 for others
			// Turn rate scales with speed relative to 200, so a speed of 133 turns at about 0.67
			// and the HQ's 400 turns at 2.0 before the HQ's extra 1.5x, which makes 3.0.
			double HowFastToTurn = baseSpeed / 200; //how smoothly does it turn in the path thing, 200 is the "100%" but can go faster or slower
			if ( TypeData.IsHQNode )
				HowFastToTurn *= 1.5f; //the HQ is allowed to be better at finding orbits faster

			double MovementDistanceThisTick = baseSpeed * effectiveDeltaTime; //see how far you could move without snapping to the next point

			double DistToDest = Location.GetDistanceTo( DestLoc );
			bool AtDestination = false;
			// Arrival happens once this tick's full uncapped move would reach the target. An HQ
			// whose destination is itself never arrives this way and instead counts its offset
			// down below.
			if ( MovementDistanceThisTick >= DistToDest &&
			    ( !TypeData.IsHQNode || Destination != this ) ) //HQ can "arrive" at its own location, but not yet, so just wait at the node it's locked onto to be at the right distance
			{
				AtDestination = true;
			}

			if ( AtDestination )
			{
				Location = DestLoc;
				DoArrivalLogic( false );
				if ( !TypeData.IsHQNode || Destination != this ) //HQ can "arrive" at its own location, but not yet, so just wait at the node it's locked onto to be at the right distance
				{
					SetDestination( null );
				}
			}
			else
			{
				if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StartRecordingAgainstSample( "Node Movement" );
				//get the angle from here to there
				double DestAngleRadians = Mat.AngleBetweenPointsRadiansDouble( Location.x, Location.y, DestLoc.x, DestLoc.y );
				double NewAngleRadians;
				if ( CurrentAngleRadians == DestAngleRadians )
				{
					//same same, pointed the same way, can just move.
					NewAngleRadians = DestAngleRadians;
				}
				else if ( CurrentAngleRadians < 0 )
				{
					//must be pointed the right way
					NewAngleRadians = Mat.SetAngleAndEnsureWithinRange( DestAngleRadians, Math.PI * 2 );
				}
				else //calculate the rate of turn, and the direction you're going to need to end up going
				{
					double twoPi = Math.PI * 2;
					//find the distance using each kind of rounding
					double distCCW;
					// The counter-clockwise and clockwise gaps always add up to 2π; the shorter
					// one is chosen, and a tie goes counter-clockwise. For example, current 0.5
					// and destination 6.0 gives CCW 5.5 and CW 0.78, so the node turns clockwise.
					if ( CurrentAngleRadians <= DestAngleRadians )
					{
						distCCW = DestAngleRadians - CurrentAngleRadians;
					}
					else
					{
						distCCW = twoPi - CurrentAngleRadians + DestAngleRadians;
					}
					double distCW;
					if ( CurrentAngleRadians >= DestAngleRadians )
					{
						distCW = CurrentAngleRadians - DestAngleRadians;
					}
					else
					{
						distCW = CurrentAngleRadians + ( twoPi - DestAngleRadians );
					}
					bool isCCWShorter = distCCW <= distCW;
					double theDistance = isCCWShorter ? distCCW : distCW;

					// Full turn rate is 2π/3 radians per second times HowFastToTurn; for example
					// the HQ at 3.0 with a delta of 0.1 may turn up to about 0.63 radians this
					// tick.
					double MaxTurnRateThisTick = ( Mathf.PI * 2f / 3f ) * effectiveDeltaTime * HowFastToTurn;
					double newDelta = theDistance;
					if ( newDelta >= 0 )
					{
						if ( newDelta > MaxTurnRateThisTick )
							newDelta = MaxTurnRateThisTick;
					}
					else
					{
						if ( -newDelta > MaxTurnRateThisTick )
							newDelta = -MaxTurnRateThisTick;
					}
					// theDistance is never negative, so the sign of the turn comes only from the
					// chosen direction, applied here.
					if ( !isCCWShorter ) //if we're going in the other direction, use the negative version. Yes, I did delta * -1, but it's a lot safer this way
						newDelta = -newDelta;
					NewAngleRadians = Mat.SetAngleAndEnsureWithinRange( CurrentAngleRadians + newDelta, twoPi );
					double distanceToPointingAtIt = Math.Abs( theDistance );
					//as we get closer to pointing at it, accelerate
					double speedChange;
					// Speed scales with how far the heading is off: 90 degrees or more moves at 1%
					// of speed, exactly on target at 100%, and in between it is linear; at 45
					// degrees off it is 1 - 0.99*0.5 = 0.505.
					if ( distanceToPointingAtIt >= Math.PI / 2 )
						speedChange = .01;
					else if ( distanceToPointingAtIt <= 0 )
						speedChange = 1.0;
					else
						speedChange = (float)( 1.0 - .99 * ( distanceToPointingAtIt / ( Math.PI / 2.0 ) ) );
					MovementDistanceThisTick *= speedChange;
				}
				
				//calculate where the node ends up, given that speed
				double dx = Math.Cos( NewAngleRadians ) * MovementDistanceThisTick;
				double dy = Math.Sin( NewAngleRadians ) * MovementDistanceThisTick;

				//finish it up
				CurrentAngleRadians = NewAngleRadians;
				this.Location.x += (float)dx;
				this.Location.y += (float)dy;
				//cap the player fleet
				if ( TypeData.Type == MetaMapNodeType.HomeFleet )
				{
					// The home fleet is clamped to the box from -100..3300 in x and -100..1650 in
					// y.
					if ( Location.x < -100.0f )
						Location.x = -100.0f;
					if ( Location.x > 3300f )
						Location.x = 3300f;
					if ( Location.y < -100.0f )
						Location.y = -100.0f;
					if ( Location.y > 1650f )
						Location.y = 1650f;
				}
				this.LastDX = (float)dx;
				this.LastDY = (float)dy;

				if ( TypeData.IsHQNode )
					Game.Instance.HomeFleetMovedSinceLastRecalculateViewport = true;
				EmitOnMovementParticleEffects();

				//check to see if we need to reset in the HQ case
				if ( TypeData.IsHQNode && Destination == this )
				{
					//at this point we are only moving cause we had the offset, so
					DestinationOffset.x -= (float)dx;
					DestinationOffset.y -= (float)dy;
					// The HQ stops returning home once both remaining offset components are within
					// 10 units, so it may end up a little away from its exact spot.
					if ( Math.Abs( DestinationOffset.x ) <= 10 &&
					    Math.Abs( DestinationOffset.y ) <= 10 )
						SetDestination( null ); //get home (to the 10 range, so probably not right exactly, but didn't want to snap) and then clear destination
				}

				if ( TypeData.Type == MetaMapNodeType.AssassinFleet )
				{
					MetaMapNode closestPlanet = null;
					World.Instance.DoForPlanets( delegate( MetaMapNode node )
					{
						float range = 75;
						if ( node.IsDerelict )
						{
							return;
						}
						if ( closestPlanet == null )
						{
							float thisRange = this.Location.GetDistanceTo( node.Location, true );
							if ( thisRange <= range )
							{
								closestPlanet = node;
							}
						}
					} );
					if ( closestPlanet != null && closestPlanet.Owner.Type == RaceType.Andor )
					{
						//assassins are killed instantly
						for ( int i = 0 ; i < DefenseArmadas.Count ; i++ )
							DefenseArmadas[ i ].LosePower( DefenseArmadas[ i ].BasePowerLevel );

						RaceAction action = RaceAction.Create( closestPlanet.Owner.State, RaceActionType.Andor_DestroyAssassins );
						action.RelatedRaceType = this.Owner.Type;
						closestPlanet.Owner.State.PassiveLogAction( action );
					}
				}
				if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff )
					World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "Node Movement" );
			}
		}
		
		SetMetaMapBounds();
	}

	public int GetTotalAutoresolveDefendingArmadaCount()
	{
		return DefenseArmadas.Count + CurrentlyDefendedByAllies_Armadas.Count;
	}

	void DoOneDayOfAutoresolveCombatAgainstPlayerSecurityGoons( MetaMapNode Opponent )
	{
		float PlayerSecurityForce = World.Instance.GetPlayerSecurityGoonPowerMultiplier();
		float OurDamageDelt = PlayerSecurityForce;

		//quantized version
		float PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage_Delta = 1f / World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Armada;
		Opponent.PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage += PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage_Delta;
		while ( Opponent.PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage >= 1.0f )
		{
			Opponent.PlayerOutpostsOnly_AutoresolveProgressTowardsTakingPowerDamage -= 1.0f;
			World.Instance.PlayerContractedSecurity--;
			if ( DefenseArmadas.Count > 0 )
				DefenseArmadas[ 0 ].DoFiringOnNodeParticles( Opponent );
		}


		//evaluate power of each side
		float DamageDealtToUs = OurDamageDelt / World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Armada;

		//and actually carry them out. Hit the defender by us first though
		Autoresolve_TakePartialPowerDamage( DamageDealtToUs, 28, null, null, Opponent );

		World.Instance.CleanUpShipLists( false );

		// Losing every armada logs a failed attack, recording how much contracted security
		// remains.
		if ( DefenseArmadas.Count <= 0 )
		{
			//a race action for when you lose the autoresolve
			RaceAction record = RaceAction.Create( Owner.State, RaceActionType.FailedAttackOnPlayerOutpsot );
			record.RelatedInt2 = World.Instance.PlayerContractedSecurity;
			Owner.State.PassiveLogAction( record );
		}
	}

	public int GetMetaMapMoveSpeed()
	{
		int MetaMapMoveSpeed = Mathf.RoundToInt( 400f );
		if ( !TypeData.IsHQNode )
			MetaMapMoveSpeed /= 3; //non-hq nodes move at a third of the speed of the hq
		return MetaMapMoveSpeed;
	}

	void DoArrivalLogic( bool FromPostAutoResolveCombat )
	{
		if ( Destination == null )
			return;
		switch ( TypeData.Type )
		{
			case MetaMapNodeType.HomeFleet:
				break;
			case MetaMapNodeType.AttackFleet:
				{
					//based on the landing location, this can go in a few ways
					if ( !GetMustBeFriendlyTowards( Destination ) ) //unfriendly, i.e. we attack it
					{
						if ( DefenseArmadas.Count > 0 )
						{
							// A fresh arrival always starts combat. After an autoresolve win,
							// combat starts again only if the target still has armadas; otherwise
							// the outpost is taken or destroyed.
							if ( !FromPostAutoResolveCombat || Destination.DefenseArmadas.Count > 0 ) //insta-defend if no armadas
							{
								ScheduleAutoResolveCombatAgainst( Destination );
							}
							else
							{
								if ( Destination.TypeData.IsDockableNode &&
								    !Destination.TypeData.IsMajorDockableNode &&
								    !Destination.TypeData.IsMarketDockable
								)
								{
									// A destroyed planet is always captured; other minor outposts
									// are captured 20% of the time and destroyed otherwise.
									if ( Destination.TypeData.IsDestroyedPlanet || Configuration.PermanentRandom.Next( 0, 100 ) < 20 )
									{
										Destination.BaseIsPlayerOwned = false;
										Destination.SwitchOwnerTo( Owner.Type );
									}
									else
									{
										//outpost escapees convert to pirate bases sometimes
										RaceTypeData PreviousOwner = Destination.Owner;
										if ( !PreviousOwner.IsNotPiratical && PreviousOwner.State.IsSpacefaring )
										{
											// Once the count passes 4, the inner check against 6
											// is always true and a new base is formed at 50%. From
											// 5 to 10 bases it is 10%, and above that 2%.
											if ( World.Instance.PirateBases.Count <= 4 )
											{
												if ( World.Instance.PirateBases.Count <= 6 )
												{
													if ( Configuration.PermanentRandom.Next( 0, 100 ) < 50 )
													{
														World.Instance.AddNewPirateBase( PreviousOwner.Type, RaceActionType.PirateBaseFormed_OutpostEscapees );
													}
												}
											}
											else if ( World.Instance.PirateBases.Count <= 10 && Configuration.PermanentRandom.Next( 0, 100 ) < 10 )
											{
												World.Instance.AddNewPirateBase( PreviousOwner.Type, RaceActionType.PirateBaseFormed_OutpostEscapees );
											}
											else if ( Configuration.PermanentRandom.Next( 0, 100 ) < 2 ) //too many pirates
											{
												World.Instance.AddNewPirateBase( PreviousOwner.Type, RaceActionType.PirateBaseFormed_OutpostEscapees );
											}
										}
										Destination.DoOnOutpostDeathParticles();

										RaceAction action = RaceAction.Create( Owner.State,
										                                      Destination.GetIsPlayerOwned( true ) ? 
										                                      RaceActionType.DestroyedPlayerOutpost :
										                                      RaceActionType.DestroyedOutpost );
										action.TargetNode = Destination;
										Owner.State.PassiveLogAction( action );
										Destination.HasBeenDestroyedByMetaMapAOE = true;
										Destination.Owner.State.ShiftAttitude( Owner.Type, AttitudeFactorType.DestroyedOurSpaceInstallations, 20f, false );
										Destination.Owner.State.ReevaluateAllArmadaPriorities(); //other raice's armadas that are near could be mad
										Owner.State.ReevaluateAllArmadaPriorities(); //ditto
									}
								}
							}
						}
					}
					// Reinforcing is checked after any attack branch and needs us to own the
					// destination. Major planets take DefendPlanet fleets and plain outposts take
					// DefendOutpost; the ships and their stock move over and the fleet empties.
					if ( Destination.Owner.Type == Owner.Type && //we arrived at an owned planet
					    Destination.TypeData.IsDockableNode && //it's dockable
					    DefenseArmadas.Count > 0 && //we have at least one armada
					    Destination.GetMayBeReinforced( false )
					) //and it is an outpost that may be reinforced
					{
						//we have not already successfully unloaded our stuff below, so do it now
						//now handle switching defend priorities to their new home
						switch ( DefenseArmadas[ 0 ].GetPriority( this ) )
						{
							case ShipPriorityType.DefendPlanet:
								if ( Destination.TypeData.IsMajorDockableNode )
								{
									Destination.AddDefenseShipRange( DefenseArmadas );
									TransferAllPopulationAndStockpileTo( Destination );
									DefenseArmadas.Clear();
								}
								break;
							case ShipPriorityType.DefendAlliedPlanet: //only for human armadas
								break;
							case ShipPriorityType.DefendOutpost:
								if ( !Destination.TypeData.IsMajorDockableNode &&
								    !Destination.TypeData.IsMarketDockable
								)
								{
									Destination.AddDefenseShipRange( DefenseArmadas );
									TransferAllPopulationAndStockpileTo( Destination );
									DefenseArmadas.Clear();
								}
								break;
							case ShipPriorityType.PeacefulPatrolling:
								break;
							case ShipPriorityType.Picket:
								break;
							case ShipPriorityType.Raiding:
								break;
							case ShipPriorityType.Suppressing:
								break;
						}
					}
					if ( Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation &&
					    Owner.State.GetHasCurrentActionOfType( RaceActionType.Andor_PacifyPirateBase ) )
					{
						Owner.State.RemoveAllActionsOfTypeSilently( RaceActionType.Andor_PacifyPirateBase );
						Owner.State.DoPacifyPirateBase( false );
					}
				}
				break;
			case MetaMapNodeType.SkirmisherFleet:
				{
					if ( !GetMustBeFriendlyTowards( Destination ) ) //unfriendly, i.e. we attack it
					{
						if ( DefenseArmadas.Count > 0 )
						{
							if ( Destination.DefenseArmadas.Count > 0 && DefenseArmadas.Count > 0 ) //insta-defend if no armadas
							{
								ScheduleAutoResolveCombatAgainst( Destination );
							}
						}
					}
				}
				break;
			case MetaMapNodeType.OutpostBuildingFleet:
				{
					if ( Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation ) //only works on potential outpost locations
					{
						Destination.SwitchNonFleetTypeTo( OutpostTypeToConstruct );
						Destination.SwitchOwnerTo( Owner.Type ); //gets our faction assigned to it
						Destination.AddDefenseShipRange( DefenseArmadas ); //move the fleet into position, moved in, etc, etc over there
						TransferAllPopulationAndStockpileTo( Destination );
						DefenseArmadas.Clear();
						Owner.State.ReevaluateAllArmadaPriorities();
					}
					else //find another spot if it's *now* unavailable
					{
						// If the site is no longer a potential outpost: try another site nearby,
						// otherwise join our own dockable node there, otherwise head to our most
						// compatible planet.
						MetaMapNode NewNode = GetNearbyNodeToBuildNewOutpost();
						if ( NewNode != null )
						{
							//just go there, as if we have a new order
							SetDestination( NewNode );
						}
						else if ( Destination.Owner == Owner &&
						         Destination.TypeData.IsDockableNode )
						{
							//we got there and there was a planet, but no good places to build, so join that planet
							Destination.AddDefenseShipRange( this.DefenseArmadas );
							TransferAllPopulationAndStockpileTo( Destination );
							DefenseArmadas.Clear();
						}
						else
						{
							//retarget directly at a planet and bail completely
							SetDestination( Owner.State.GetMostCompatibleOwnedPlanet() );
						}
					}
				}
				break;
			case MetaMapNodeType.PlanetCracker:
				{
					if ( !Destination.TypeData.IsMajorDockableNode )
						break;
					NotificationTypeData.Hook_PlanetCrackerBoom( Destination );
					DestroyAllNodesWithin( 70 );
					HasBeenDestroyedByMetaMapAOE = true;
				}
				break;
			case MetaMapNodeType.RogueAsteroid:
				{
					if ( Destination.TypeData.IsFleetNode )
					{
						for ( int i = 0 ; i < Destination.DefenseArmadas.Count ; i++ )
						{
							Destination.DefenseArmadas[ i ].LosePower( Destination.DefenseArmadas[ i ].BasePowerLevel );
							HasBeenDestroyedByMetaMapAOE = true;
						}
					}
					else
					{
						if ( Destination.DefenseArmadas.Count > 0 )
						{
							Destination.DefenseArmadas[ 0 ].LosePower( Destination.DefenseArmadas[ 0 ].BasePowerLevel );
							HasBeenDestroyedByMetaMapAOE = true;
						}
						else
						{
							if ( Destination.TypeData.IsMajorDockableNode )
							{
								//population takes up to 50%, reduced by anti-bombing protection
								Destination.KillPopulation(
								    Mathf.RoundToInt( Destination.GetTotalPopulation( true )
								                 / 2
								                 / Destination.GetAntiBombingProtectionMultiplier_Population() )
								     , false, true, true, true );
								//kill half the buildings
								int TotalPossible = Mathf.RoundToInt( Destination.GetTotalNumberOfBuildings()
								                                 / 2
								                                 / Destination.GetAntiBombingProtectionMultiplier_Buildings() );
								for ( int i = 0 ; i < TotalPossible ; i++ )
									Destination.DestroyRandomBuilding();
								HasBeenDestroyedByMetaMapAOE = true;
							}
							else
							{
								Destination.HasBeenDestroyedByMetaMapAOE = true;
								HasBeenDestroyedByMetaMapAOE = true;
							}
						}
					}
				}
				break;
			case MetaMapNodeType.PirateFleet:
				{
					if ( Destination.TypeData.Type == MetaMapNodeType.HomeFleet )
					{
						//do nothing
						break;
					}
					//again, see if we defend the planet or attack if the planet were player owned and just now some pirates showing up
					if ( Destination.Owner.Type == Owner.Type )
						break;

					if ( DefenseArmadas.Count > 0 )
					{
						if ( !FromPostAutoResolveCombat || Destination.DefenseArmadas.Count > 0 ) //insta-defend if no armadas
						{
							ScheduleAutoResolveCombatAgainst( Destination );
						}
						else
						{
							if ( Destination.TypeData.IsMajorDockableNode )
								Destination.KillPopulation( DefenseArmadas.Count * 5, false, true, true, true );
						}
					}
				}
				break;
			case MetaMapNodeType.AFAFleet: //AFA fleet stuff
				{
					if ( Destination.TypeData.Type == MetaMapNodeType.HomeFleet )
					{
						//give the AFA fleet a chance to set a contract against the player fleet
						if ( World.Instance.PlayerMustFight_Contract == null &&
						    DefenseArmadas.Count > 0 &&
						    !World.Instance.ObserverMode
						)
						{
							World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this, ContractType.DefendYourselfFromAFAFleet, null );
							Contracts.Add( World.Instance.PlayerMustFight_Contract );
						}
					}
				}
				break;
			case MetaMapNodeType.AssassinFleet:
				{
					//the assassin fleet will always force a defend-yourself with a no-resource gamble
					if ( Destination.TypeData.Type == MetaMapNodeType.HomeFleet )
					{
						if ( World.Instance.PlayerMustFight_Contract == null &&
						    DefenseArmadas.Count > 0 &&
						    !World.Instance.ObserverMode
						)
						{
							World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this, ContractType.DefendYourselfFromAssassinFleet, null );
							// The reward is half of a roll from 460 to 619, which gives 230 to
							// 309.
							World.Instance.PlayerMustFight_Contract.CreditReward = Configuration.PermanentRandom.Next( 460, 620 ) / 2;
							Contracts.Add( World.Instance.PlayerMustFight_Contract );
						}
					}
				}
				break;
			case MetaMapNodeType.ThoraxianHunterFleet:
				{
					//handle if the Thoraxian hunter fleet is actually arriving at a pirate base
					if ( Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation )
					{
						if ( World.Instance.PirateBases.Count > 0 )
						{
							// The hunter removes a random pirate base from the list rather than
							// the one it reached, and then disbands.
							World.Instance.PirateBases.RemoveAt( Configuration.PermanentRandom.Next( 0, World.Instance.PirateBases.Count ) );
							StatisticSet.RecordPirateBaseDestroyed();
						}
						DefenseArmadas.Clear(); //dump this fleet, it has become useless
					}
					if ( Destination.TypeData.Type == MetaMapNodeType.HomeFleet )
					{
						//force a defend-yourself contract against the player fleet
						if ( World.Instance.PlayerMustFight_Contract == null &&
						    DefenseArmadas.Count > 0 &&
						    !World.Instance.ObserverMode
						)
						{
							World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this, ContractType.DefendYourselfFromAssassinFleet, null );
							World.Instance.PlayerMustFight_Contract.CreditReward = Configuration.PermanentRandom.Next( 460, 620 ) / 2;
							Contracts.Add( World.Instance.PlayerMustFight_Contract );
						}
					}
				}
				break;
			case MetaMapNodeType.TradeFleet:
				DefenseArmadas.Clear(); //dump this fleet, it has become useless
				break;
			case MetaMapNodeType.PirateBaseFleet:
				{
					//this has no special arrival logic on its own
					break;
				}
			case MetaMapNodeType.PotentialOutpostLocation:
				break;
			case MetaMapNodeType.BlackMarket:
				break;
			case MetaMapNodeType.DestroyedPlanet1:
				break;
			case MetaMapNodeType.DestroyedPlanet2:
				break;
			case MetaMapNodeType.DestroyedPlanet3:
				break;
			case MetaMapNodeType.PirateSalvageFleet:
				break;
			default:
				break;
		}
	}

	public bool GetMayBeReinforced( bool WriteString )
	{
		if ( IsDerelict )
		{
			if ( WriteString )
				NotMayBeReinforcedReason = Language.Current.GetValue( "ReinforceBlocked_IsDerelict" );
			return false;
		}
		return true;
	}

	public float GetAntiBombingProtectionMultiplier_Buildings()
	{
		float best = 1;
		// Gives the largest bombing-resistance multiplier among the buildings present, with 1 as
		// the minimum. It stays at 1 during turmoil.
		if ( Owner.State.RemainingMonthsOfBurlustTurmoil <= 0 ) //entirely disabled during burlust turmoil
		{
			for ( NodeBuildingType b = NodeBuildingType.SolarShield ; b < NodeBuildingType.Length ; b++ )
			{
				// Skipping any value that is not above the current best also drops multipliers
				// below 1, so the result is never under 1.
				if ( b.GetData().LocalBuildingBombingResistance_Multiplier <= best )
					continue; //already got it, or we don't have it
				if ( Buildings[b] <= 0 )
					continue; //don't have any
				best = b.GetData().LocalBuildingBombingResistance_Multiplier;
			}
		}

		return best;
	}
	public float GetAntiBombingProtectionMultiplier_Population()
	{
		float best = 1;
		// Betrayal-controlled and Obscura-invaded races keep their protection regardless of
		// turmoil. Other races lose it during turmoil, or for Thoraxians while a hive queen
		// countdown is still running.
		if ( Owner.State.IsBetrayalControlledRace ||
				Owner.State.IsObscuraInvadedRace ||
				( Owner.State.RemainingMonthsOfBurlustTurmoil <= 0
		     && ( Owner.Type != RaceType.Thoraxian || MonthsUntilNextHiveQueen <= 0 )
				)
		)
		{
			for ( NodeBuildingType b = NodeBuildingType.SolarShield ; b < NodeBuildingType.Length ; b++ )
			{
				if ( b.GetData().LocalCitizenBombingResistance_Multiplier <= best )
					continue; //already got it, or we don't have it
				if ( Buildings[b] <= 0 )
					continue; //don't have any
				best = b.GetData().LocalCitizenBombingResistance_Multiplier;
			}
		}

		return best;
	}

	public void DestroyRandomBuilding()
	{
		// A shared static list is reused to avoid allocating each call, and it is cleared on both
		// sides of use, so this must not be re-entered.
		tempStatic_DestroyRandomBuilding.Clear();
		for ( NodeBuildingType b = NodeBuildingType.SolarShield ; b < NodeBuildingType.Length ; b++ )
			if ( Buildings[b] > 0 )
			{
				// Buildings that cannot be sabotaged are never picked; if none can be picked,
				// nothing is destroyed.
				if ( !b.GetData().CanBeSabotaged )
					continue;
				tempStatic_DestroyRandomBuilding.Add( b );
			}
		if ( tempStatic_DestroyRandomBuilding.Count <= 0 )
			return;
		NodeBuildingType BuildingType = tempStatic_DestroyRandomBuilding[ Configuration.PermanentRandom.Next( 0, tempStatic_DestroyRandomBuilding.Count ) ];
		Buildings[BuildingType]--;
		BuildingType.GetData().DoSabotageConsequences( this, false, false );
		Contract.AddConsequence( ConsequenceType.BuildingDestroyed, false, BuildingType.GetData().Name );
		tempStatic_DestroyRandomBuilding.Clear();
	}

	public int GetTotalNumberOfBuildings()
	{
		int total = 0;
		for ( NodeBuildingType b = NodeBuildingType.SolarShield ; b < NodeBuildingType.Length ; b++ )
			total += Buildings[b];
		return total;
	}
}
