/*
 * Answers diplomacy questions for one race and carries out the moves that follow from them, from
 * federation eligibility and tech trades to quest armadas, wars and pirate bases. Eligibility
 * checks append AbilityUseResultType reasons to a list instead of returning false, and the
 * federation invite check ends by running the candidate's own GetCanJoinFederation. Most methods
 * read global state through World.Instance and walk nodes with delegate visitors that set captured
 * locals. Scratch lists such as workingArmadas, workingTechTypes and the Boarine eligibility list
 * are fields reused across calls. Intrusive-outpost handling chains
 * FindIntrusiveSpaceInstallation, GetPicketOrRaidArmada and SetDestination.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Main race state class - handles races, traits, attitudes, etc
/// </summary>
public partial class RaceState
{
	///////////////////////
	// Methods and Functions
	///////////////////////
	
	public void GetCanInviteIntoFederationOrCreateWith ( RaceState OtherRace, List<AbilityUseResultType> WhyThisIsInvalidList, int RequiredInfluence, FederationCheckKind CheckKind, bool IsDirectPlayerAction )
	{
		// Appends reasons to the caller's list rather than returning a bool, and never clears it,
		// so an empty list afterwards means no blocker only if it started empty. "this" is the
		// race inviting or creating and OtherRace the candidate; every path ends with OtherRace's
		// own join checks.
		if ( OtherRace.CurrentAlliance == AllianceType.Federation )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_AlreadyInFederation );
		
		// Kinds without a case here get only the membership check above and the join checks at the
		// end.
		switch ( CheckKind )
		{
			case FederationCheckKind.Creation:
				// Only the candidate is checked for being Thoraxian, and in that case the attitude
				// tests are skipped.
				if ( OtherRace.TypeData.Type == RaceType.Thoraxian )
				{
					WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_ThoraxiansWillNotFormFederation );
				}
				else
				{
					// Creation needs at least 100 attitude both ways; 100 toward the candidate but
					// 99.9 back adds only the second reason.
					if ( this.GetAttitude ( OtherRace.TypeData.Type ) < 100f )
						WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationCreation );
					if ( OtherRace.GetAttitude ( this.TypeData.Type ) < 100f )
						WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationCreation );
				}
				break;
			
			case FederationCheckKind.JoinByOtherRaceConvincing:
			{
				// Being convinced by another race asks for 300 each way, three times the creation
				// bar.
				if ( this.GetAttitude ( OtherRace.TypeData.Type ) < 300f )
					WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationInvitation );
				
				if ( OtherRace.GetAttitude ( this.TypeData.Type ) < 300f )
					WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationInvitation );
				
				break;
			}
			
			case FederationCheckKind.JoinByPlayerConvincing_Base:
			case FederationCheckKind.JoinByPlayerConvincing_Desperation:
			case FederationCheckKind.JoinByPlayerInviting_Smug:
				
				//count the other federation races
				int federationRaceCount = 0;
				// Races are matched by TypeData.Type, so OtherRace itself is left out, while this
				// race is counted if it is already in the Federation.
				for ( int i = 0; i < World.Instance.Races.Count; i++ )
				{
					RaceState otherRace = World.Instance.Races[i];
					if ( otherRace.TypeData.Type == OtherRace.TypeData.Type )
						continue;
					if ( otherRace.CurrentAlliance != AllianceType.Federation )
						continue;
					
					federationRaceCount++;
				}
				
				//only do this check if there are other federation races
				if ( federationRaceCount > 0 )
				{
					// Both averages come from OtherRace's side: its attitude toward federation
					// members and theirs toward it. With no other members this block is skipped,
					// so a player invitation then has no attitude requirement at all.
					float thisRaceAverageAttitudeTowardFederation = OtherRace.GetAverageAttitudeTowardFederationRaces ();
					float averageFederationAttitudeTowardThisRace = OtherRace.GetAverageAttitudeFromFederationRaces ();
			
					// Desperation needs averages of at least 0, Smug at least -100, and the base
					// convincing case at least 100; an average of -50 passes Smug but fails the
					// other two.
					switch ( CheckKind )
					{
						case FederationCheckKind.JoinByPlayerConvincing_Desperation:
						{
							if ( thisRaceAverageAttitudeTowardFederation < 0f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation );
							
							if ( averageFederationAttitudeTowardThisRace < 0f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation );
							
							break;
						}
						case FederationCheckKind.JoinByPlayerInviting_Smug:
						{
							if ( thisRaceAverageAttitudeTowardFederation < -100f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug );
							
							if ( averageFederationAttitudeTowardThisRace < -100f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug );
							
							break;
						}
						default:
						{
							if ( thisRaceAverageAttitudeTowardFederation < 100f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Base );
							
							if ( averageFederationAttitudeTowardThisRace < 100f )
								WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Base );
		
							break;
						}
					}
				}
				
				break;
		}
		
		// Passes false for the invitation flag, so the per-member influence adjustment loop in
		// GetCanJoinFederation is skipped and only its queen, alliance and war checks can add
		// reasons.
		OtherRace.GetCanJoinFederation ( WhyThisIsInvalidList, -10000, false );
	}
	
	public bool GetCanGiftTech ( TechType Tech, RaceState Race )
	{
		// A tech can be gifted only if this race has it, the receiver lacks it, and the receiver
		// could research it directly on its own (TechResearchKind.RaceAlone) with no invalidating
		// reasons.
		if ( !this.ResearchedTechs.Contains ( Tech ) )
			return false;
		if ( Race.ResearchedTechs.Contains ( Tech ) )
			return false;
		if ( Tech.GetData ().CheckForInvalidatingReasonsForDirectResearchBy ( Race, true, TechResearchKind.RaceAlone ).Count > 0 )
			return false;
		
		return true;
	}
	
	public bool GetCanGiftAnyTech ( RaceState OtherRace )
	{
		// Stops at the first tech that GetCanGiftTech accepts.
		for ( int i = 0; i < this.ResearchedTechs.Count; i++ )
		{
			if ( this.GetCanGiftTech ( this.ResearchedTechs[i], OtherRace ) )
				return true;
		}
		return false;
	}
	
	public bool GetHasEventAnywhere ( NodeEventType eventType )
	{
		bool result = false;
		// Walks every planet and outpost in the world and filters by owner type; the delegate
		// cannot stop the walk, so all nodes are visited even after a match.
		World.Instance.DoForPlanetsAndOutposts ( delegate (MetaMapNode planet)
		                                        {
			// Only nodes this race owns count.
			if ( planet.Owner.Type != this.TypeData.Type )
				return;
			if ( planet.CurrentEvent == null )
				return;
			if ( planet.CurrentEvent.Type != eventType )
				return;
			result = true;
		} );
		return result;
	}
	public bool GetHasDiseaseAnywhere ( DiseaseType diseaseType )
	{
		bool result = false;
		// Unlike GetHasEventAnywhere, no owner filter is applied here; the nodes are whatever this
		// race's DoForPlanets visits.
		DoForPlanets ( delegate (MetaMapNode planet)
		{
			if ( planet.CurrentDisease != diseaseType )
				return;
			result = true;
		} );
		return result;
	}
	
	public bool GetImmuneToRCINegative ( RCIBarType Bar )
	{
		// The conduct that disables RCI makes every bar immune in both directions before any race
		// data is consulted.
		if ( World.Instance.EnabledConducts.Contains ( ConductType.DisableRCICompletely ) )
			return true;
		
		if ( TypeData.RCIImmuneToNegative.Contains ( Bar ) )
			return true;
		
		// Betrayal control blocks only the PublicOrder bar; other bars fall through to the later
		// checks.
		if ( IsBetrayalControlledRace )
		{
			switch ( Bar )
			{
				case RCIBarType.PublicOrder: return true;
			}
		}
		
		// Obscura invasion blocks every negative change; GetImmuneToRCIPositive has no matching
		// case, so such a race can still gain.
		if ( IsObscuraInvadedRace )
			return true;
		
		return false;
	}
	public bool GetImmuneToRCIPositive ( RCIBarType Bar )
	{
		if ( World.Instance.EnabledConducts.Contains ( ConductType.DisableRCICompletely ) )
			return true;
		
		if ( TypeData.RCIImmuneToPositive.Contains ( Bar ) )
			return true;
		
		if ( IsBetrayalControlledRace )
		{
			switch ( Bar )
			{
				case RCIBarType.PublicOrder: return true;
			}
		}
		return false;
	}
	public int GetRCIFloor ( RCIBarType Bar )
	{
		// The same floor is returned for every bar; Bar does not affect the result.
		int floor = -100000;
		
		return floor;
	}
	
	
	public int GetScarinessScore ( RaceState InEyesOf )
	{
		// Allies score 0, but two races that both have AllianceType.None are not treated as
		// allies.
		if ( InEyesOf.CurrentAlliance != AllianceType.None && InEyesOf.CurrentAlliance == this.CurrentAlliance )
			return 0; //you're my dude
		
		int myMilitary = this.GetTotalEffectiveArmadaPower ();
		// The cut-off below uses integer division: with the viewer at 9, 9 / 2 is 4, so a race
		// with 4 is still scored while one with 3 returns 0.
		int inEyesOfMilitary = InEyesOf.GetTotalEffectiveArmadaPower ();
		
		//if they have more than 2x my... military... then NO! >_>
		if ( myMilitary < inEyesOfMilitary / 2 )
			return 0;
		
		// One is taken off each planet count; the offsets cancel in the difference below, so only
		// the gap matters.
		int myPlanets = this.GetNumberOfOwnedPlanets () - 1;
		int inEyesOfPlanets = InEyesOf.GetNumberOfOwnedPlanets () - 1;
		
		// Worked example: an Acutian with military 5 and 4 planets, in an alliance, seen by an
		// alliance-less race with military 8 and 2 planets, scores 10 + 10*2 + 10*5 + 30 - 2*8 =
		// 94, plus 15 if its alliance is a scary non-solo one.
		int scarinessScore = 0;
		
		if ( this.IsBetrayalControlledRace || this.IsObscuraInvadedRace )
			scarinessScore += 40;
		
		if ( this.TypeData.Type == RaceType.Thoraxian || this.TypeData.Type == RaceType.Burlust )
			scarinessScore += 20;
		
		if ( this.TypeData.Type == RaceType.Acutian )
			scarinessScore += 10;
		
		if ( myPlanets > inEyesOfPlanets )
		{
			//10 for each more planet than an inEyesOf race
			scarinessScore += 10 * (myPlanets - inEyesOfPlanets);
		}
		
		//10 for each point of military score
		scarinessScore += 10 * myMilitary;
		
		//if they are alliance-less, while I am in an alliance, 30 points (to help prevent divide and conquer)
		if ( InEyesOf.CurrentAlliance == AllianceType.None && this.CurrentAlliance != AllianceType.None )
			scarinessScore += 30;
		
		//2 for each point they have more military score
		scarinessScore -= 2 * inEyesOfMilitary;
		
		// This 15-point bonus depends only on this race's alliance data, not the viewer's.
		if ( this.CurrentAlliance.GetData ().IsScaryNonSoloAlliance )
			scarinessScore += 15;
		
		return scarinessScore;
	}
	
	public bool GetCanPlayerSteal(TechType Tech)
	{
		// Stealing requires that this race knows the tech, the player does not, and the player
		// already meets its prerequisites.
		if ( !this.ResearchedTechs.Contains ( Tech ) )
			return false;
		if ( World.Instance.PlayerTechs.Contains ( Tech ) )
			return false;
		
		if ( !Tech.GetData ().GetDoesPlayerHavePrerequisites () )
			return false;

		return true;
	}

	public bool GetCanPlayerGift ( TechType Tech )
	{
		// Mirrors GetCanPlayerSteal, but asks whether this race may ever research the tech rather
		// than whether prerequisites are met now.
		if ( !World.Instance.PlayerTechs.Contains ( Tech ) )
			return false;
		if ( this.ResearchedTechs.Contains ( Tech ) )
			return false;
		
		if ( !Tech.GetData ().GetMayEverBeResearchedBy ( this, true ) )
			return false;
		
		return true;
	}
	
	public string GenerateNewName ()
	{
		// Each race type has its own scheme; most retry until the name is absent from
		// PreviouslyGeneratedNames, while Skylaxian, Thoraxian and Boarine names are produced in a
		// single pass.
		string result = "";
		switch ( TypeData.Type )
		{
			case RaceType.Burlust:
				while ( true )
				{
					// Both Burlust parts come from FirstNamePartList and must differ, so the list
					// needs at least two distinct entries for the inner loop to finish; "gor" and
					// "mak" give "Gormak".
					string first = TypeData.FirstNamePartList [ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
					string second = "";
					while ( true )
					{
						second = TypeData.FirstNamePartList[ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
						if ( second != first )
							break;
					}
					result = char.ToUpper(first[0]) + first.Substring(1) + second;
					if ( !PreviouslyGeneratedNames.Contains ( result ) )
						break;
				}
				break;
			case RaceType.Peltian:
				while ( true )
				{
					// Peltian parts may repeat and are not capitalised, so drawing "ta" twice
					// gives "tata".
					string first = TypeData.FirstNamePartList [ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
					string last = TypeData.FirstNamePartList [ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
					result = first + last;
					if ( !PreviouslyGeneratedNames.Contains ( result ) )
						break;
				}
				break;
			case RaceType.Andor:
				while ( true )
				{
					// Letter, digit, digit, letter, such as "K47B"; the bounds are written as 'Z'
					// + 1 and '9' + 1 so the last letter and digit can be drawn when Next excludes
					// its upper bound.
					result =
		                ((char)Configuration.PermanentRandom.Next ( (int)'A', ( (int)'Z' + 1 ) )).ToString()
						+ (char)Configuration.PermanentRandom.Next ( (int)'0', ( (int)'9' + 1 ) )
						+ (char)Configuration.PermanentRandom.Next ( (int)'0', ( (int)'9' + 1 ) )
						+ (char)Configuration.PermanentRandom.Next ( (int)'A', ( (int)'Z' + 1 ) )
						;
					if ( !PreviouslyGeneratedNames.Contains ( result ) )
						break;
				}
				break;
			case RaceType.Acutian:
				while ( true )
				{
					// Two letters, a hyphen and two digits, such as "QX-07".
					result =
		                ((char)Configuration.PermanentRandom.Next ( (int)'A', ( (int)'Z' + 1 ) )).ToString()
						+ (char)Configuration.PermanentRandom.Next ( (int)'A', ( (int)'Z' + 1 ) )
						+ '-'
						+ (char)Configuration.PermanentRandom.Next ( (int)'0', ( (int)'9' + 1 ) )
						+ (char)Configuration.PermanentRandom.Next ( (int)'0', ( (int)'9' + 1 ) )
						;
					if ( !PreviouslyGeneratedNames.Contains ( result ) )
						break;
				}
				break;
			case RaceType.Evuck:
				while ( true )
				{
					// Evuck names join a first part and two distinct second parts, neither equal
					// to the first, with a space after the first part and only the second part
					// capitalised: "ka", "lor", "en" give "ka Loren". SecondNamePartList needs at
					// least two entries that differ from the chosen first part.
					string first = TypeData.FirstNamePartList [ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
					string second = "";
					while ( true )
					{
						second = TypeData.SecondNamePartList[ Configuration.PermanentRandom.Next ( 0, TypeData.SecondNamePartList.Count ) ];
						if ( second != first )
							break;
					}
					string third = "";
					while ( true )
					{
						third = TypeData.SecondNamePartList[ Configuration.PermanentRandom.Next ( 0, TypeData.SecondNamePartList.Count ) ];
						if ( third != first && third != second )
							break;
					}
					result = first + " " + char.ToUpper(second[0]) + second.Substring(1) + third;
					if ( !PreviouslyGeneratedNames.Contains ( result ) )
						break;
				}
				break;
			case RaceType.Skylaxian:
				while ( true )
				{
					string first = TypeData.FirstNamePartList[ Configuration.PermanentRandom.Next ( 0, TypeData.FirstNamePartList.Count ) ];
					// Each first part keeps its own counter, seeded from NextInclus(1, 9) the
					// first time it is drawn and raised by one per use, so a part seeded at 3
					// yields "Vel III", then "Vel IV". The loop always breaks after one pass and
					// does no duplicate check.
					if ( !CurrentSuffixIntegerByName.GetHasKey ( first ) )
						CurrentSuffixIntegerByName[first] = Configuration.PermanentRandom.NextInclus(1,9);
					
					int suffixInteger = CurrentSuffixIntegerByName[first];
					CurrentSuffixIntegerByName[first] = CurrentSuffixIntegerByName[first] + 1;
					result = first + ' ' + Configuration.GetRomanNumeralStringForInteger(suffixInteger);
					break;
				}
				break;
			case RaceType.Thoraxian:
				// Every Thoraxian gets the same localised name.
				result = Language.Current.GetValue ( "ThoraxianName" );
				break;
			case RaceType.Boarine:
				// The running number is shared by all Boarine names and advances by NextInclus(3,
				// 4) after each one, so numbers climb in small uneven steps.
				result = string.Format ( Language.Current.GetValue ( "BoarineName" ), this.CurrentSuffixItntegerForAllNames );
				this.CurrentSuffixItntegerForAllNames += Configuration.PermanentRandom.NextInclus(3,4);
				break;
		}
		// The guard keeps the history free of duplicates, so the fixed Thoraxian name is stored
		// once.
		if ( !PreviouslyGeneratedNames.Contains ( result ) )
			PreviouslyGeneratedNames.Add ( result );
		return result;
	}
	
	public bool GetIsPacifist ()
	{
		bool result = false;
		// A single planet with a pacifism-causing disease is enough; the walk continues after a
		// match because the delegate cannot stop it.
		DoForPlanets ( delegate (MetaMapNode planet)
		{
			// A disease that causes pacifism on any of its planets makes the race pacifist.
			if ( planet.CurrentDisease == DiseaseType.None )
				return;
			if ( !planet.CurrentDisease.GetData().CausesPacifism )
				return;
			result = true;
		} );
		return result;
	}
	
	
	public void GetCanJoinFederation ( List<AbilityUseResultType> WhyThisIsInvalidList, int RequiredInfluence, bool IsDirectInvitationFromPlayer )
	{
		// A Thoraxian candidate is blocked if any visited planet lacks a HiveQueen; several
		// queenless planets still add the reason once.
		if ( this.TypeData.Type == RaceType.Thoraxian )
		{
			//Thoraxians can't join the Federation without Queens on every planet.
			bool foundQueenlessPlanet = false;
			DoForPlanets ( delegate (MetaMapNode planet)
			{
				if ( planet.HiveQueen == null )
					foundQueenlessPlanet = true;
			} );
			
			if ( foundQueenlessPlanet )
				WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_CannotJoinFedBecause_QueenlessPlanet );
		}
		
		// Alliance data is looked up only when the race is in some alliance.
		if ( this.CurrentAlliance != AllianceType.None && this.CurrentAlliance.GetData ().PreventsJoiningFederation )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_CannotJoinFedBecause_InAntiFederationAlliance );
		
		if ( IsDirectInvitationFromPlayer )
		{
			// For a direct player invitation, each race currently in the Federation adjusts
			// RequiredInfluence by an entry of this race's table, indexed by the member's RaceType
			// value.
			for ( int i = 0; i < World.Instance.Races.Count; i++ )
			{
				if ( World.Instance.Races[i].CurrentAlliance == AllianceType.Federation )
					RequiredInfluence += this.TypeData.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)World.Instance.Races[i].TypeData.Type];
			}
		}
		
		// War with the Federation blocks joining whatever the invitation kind.
		if ( this.GetIsAtWarWithAlliance ( AllianceType.Federation ) )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_CannotJoinFedBecause_IsAtWarWithFed );
	}
	
	
	public void CheckForGainedSpacefaringBleat ()
	{
		int spacefaringCount = 0;
		// Counts the races passed to DoForRacesMeeting with a null filter that are now in the
		// Federation.
		World.Instance.DoForRacesMeeting ( null, delegate ( RaceState OtherRace )
		{
			if ( OtherRace.CurrentAlliance == AllianceType.Federation )
				spacefaringCount++;
		} );

		BleatType bleatType = BleatType.None;
		// Counts of 1, 2 and 8 map to dedicated bleats; every other count, including 0, maps to
		// OtherRacesGetIntoSpace, so a bleat is created on every call.
		switch ( spacefaringCount )
		{
			case 1:
				bleatType = BleatType.FirstRaceInSpace;
				break;
			case 2:
				bleatType = BleatType.SecondRaceGetsIntoSpace;
				break;
			case 8:
				bleatType = BleatType.LastRaceGetsIntoSpace;
				break;
			default:
					bleatType = BleatType.OtherRacesGetIntoSpace;
				break;
		}
		if ( bleatType != BleatType.None )
		{
			RacialBleat bleat = RacialBleat.Create ( bleatType, this.TypeData.Type );
			World.Instance.AddNewBleat ( bleat );
		}
	}
	
	public bool GetIsOutpostIntrusive ( MetaMapNode Outpost )
	{
		// Major and market dockable nodes, this race's own nodes, and nodes of a non-player owner
		// sharing this race's alliance are never intrusive.
		if ( Outpost.TypeData.IsMajorDockableNode )
			return false;
		
		if ( Outpost.TypeData.IsMarketDockable )
			return false;
		
		if ( Outpost.Owner == this.TypeData )
			return false;
		
		if ( !Outpost.GetIsPlayerOwned ( true ) && Outpost.Owner.State.CurrentAlliance != AllianceType.None && Outpost.Owner.State.CurrentAlliance == this.CurrentAlliance )
			return false;
		
		// -1 means no planet measured yet; if this race has no planets it stays -1, passes the 200
		// test below, and the node can still count as intrusive.
		int distanceToMyNearestPlanet = -1;
		DoForPlanets ( delegate (MetaMapNode planet)
		{
			int dist = planet.GetDistanceTo ( Outpost, false );
			if ( distanceToMyNearestPlanet == -1 || distanceToMyNearestPlanet > dist )
				distanceToMyNearestPlanet = dist;
		} );
		
		// Only nodes within 200 of this race's nearest planet can be intrusive: a nearest planet
		// at 180 qualifies, one at 201 does not.
		if ( distanceToMyNearestPlanet > 200 )
			return false;
		
		// A player-owned node within range is tolerated by a Federation member or by a race with
		// Influence of 50 or more; at 49 outside the Federation it counts as intrusive.
		if ( Outpost.GetIsPlayerOwned ( true ) )
		{
			//normally voluntary strong races would not consider the presence of the player
			//intrusive, but if the player threw a huge wad of money at them, then they
			//might change their mind...
			if ( this.CurrentAlliance == AllianceType.Federation )
				return false;
			else if ( this.Influence >= 50f )
				return false;
		}
		
		return true;
	}
	
	public MetaMapNode FindIntrusiveSpaceInstallation ()
	{
		MetaMapNode foundItem = null;
		// Each match overwrites the last, so the result is the last intrusive node in
		// DoForPlanetsAndOutposts order, or null if there is none.
		World.Instance.DoForPlanetsAndOutposts ( delegate ( MetaMapNode planet )
		{
			if ( GetIsOutpostIntrusive ( planet ) )
				foundItem = planet;
		} );
		
		return foundItem;
	}
	
	public bool GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest ()
	{
		// Uses 30 power plus 30 left behind, while the matching YoinkSplitOrCreateArmadaForQuest
		// overload uses 30 and 20, so this check asks for 60 where the yoink accepts 50.
		return GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest ( 30, 30 );
	}

	public bool GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest ( int BasePowerToYoink, int MinRemainingAfterYoink )
	{
		bool foundOne = false;
		DoForArmadas ( delegate ( Armada a )
		{
			// An armada qualifies if it can give up BasePowerToYoink and keep
			// MinRemainingAfterYoink (60 or more with the defaults), or if its node is otherwise
			// empty for this race and holds enough emergency reserves.
			if ( a.BasePowerLevel >= BasePowerToYoink + MinRemainingAfterYoink )
				foundOne = true;
			else if ( a.ParentNode.GetIsEmptyOf ( a, this.TypeData.Type ) && a.ParentNode.EmergencyReserveSquadrons >= BasePowerToYoink )
				foundOne = true;
		} );
		
		//if we found one, we might be able to use a fleet based on a planet as well, so go ahead and return true here
		if ( foundOne )
			return foundOne;
		
		// Planet reserves use greater-or-equal here, whereas the yoink's draw-from-reserves branch
		// needs strictly more than BasePowerToYoink, so exactly 30 passes this check but is not
		// drawn from there.
		DoForPlanets ( delegate ( MetaMapNode planet )
		{
			if ( planet.EmergencyReserveSquadrons >= BasePowerToYoink )
				foundOne = true;
		} );
		
		return foundOne;
	}

	public Armada YoinkSplitOrCreateArmadaForQuest ( ZenmevelPoint LocationToYoinkTo )
	{
		return YoinkSplitOrCreateArmadaForQuest ( LocationToYoinkTo, 30, 20 );
	}
	public Armada YoinkSplitOrCreateArmadaForQuest ( ZenmevelPoint LocationToYoinkTo, int BasePowerToYoink, int MinRemainingAfterYoink )
	{
		// workingArmadas is a shared scratch list; it is cleared on entry and again once a
		// candidate is chosen.
		workingArmadas.Clear();
		
		//first check about reserves or shifting down
		bool foundAnyFleetBasedOnes = false;
		DoForArmadas ( delegate ( Armada a )
		{
			// Only armadas whose parent node is otherwise empty for this race are candidates.
			if ( a.ParentNode.GetIsEmptyOf ( a, this.TypeData.Type ) )
			{
				if ( a.BasePowerLevel >= BasePowerToYoink + MinRemainingAfterYoink )
				{
					this.workingArmadas.Add ( a );
					//if the thing we just added is a fleet, then we definitely
					//choose it.  It just doesn't make sense to yoink reserves
					//out from one fleet to another when we've got a guy who really
					//fits the bill here.
					if ( a.ParentNode.TypeData.IsFleetNode )
						foundAnyFleetBasedOnes = true;
				}
				else if ( !foundAnyFleetBasedOnes )
				{
					// Once a fleet-based candidate is found, reserve-backed candidates met later
					// are skipped, but any added earlier stay in the list, so the outcome depends
					// on DoForArmadas order.
					if ( a.ParentNode.EmergencyReserveSquadrons >= BasePowerToYoink )
						this.workingArmadas.Add ( a );
				}
			}
		} );
		
		Armada resultArmada = null;
		// With no candidate the method still returns an armada: it draws from the planet with most
		// reserves if that planet has more than BasePowerToYoink, and otherwise creates a fleet
		// from nothing.
		if ( this.workingArmadas.Count == 0 )
		{
			MetaMapNode nodeWithMostReserves = null;
			DoForPlanets ( delegate ( MetaMapNode planet )
			{
				if ( nodeWithMostReserves == null || nodeWithMostReserves.EmergencyReserveSquadrons < planet.EmergencyReserveSquadrons )
				{
					nodeWithMostReserves = planet;
				}
			} );
			if ( nodeWithMostReserves != null && nodeWithMostReserves.EmergencyReserveSquadrons > BasePowerToYoink )
			{
				MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly ( MetaMapNodeType.SkirmisherFleet, nodeWithMostReserves.Location, this.TypeData );
				resultArmada = Armada.Create ( BasePowerToYoink );
				newNode.AddDefenseArmada ( resultArmada );
				// With 45 reserves and BasePowerToYoink 30, 15 remain.
				nodeWithMostReserves.EmergencyReserveSquadrons -= BasePowerToYoink;
				if ( nodeWithMostReserves.EmergencyReserveSquadrons < 0f )
					nodeWithMostReserves.EmergencyReserveSquadrons = 0f;
			}
			
			if ( resultArmada == null )
			{
				//we didn't find any reserves we could yoink, so let's just generate a new fleet from nothing.
				//to balance that out, we'll remove this quantity from a planet's economy (the one with the
				//most)
				MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly ( MetaMapNodeType.SkirmisherFleet, LocationToYoinkTo.ToVector2(), this.TypeData );
				resultArmada = Armada.Create ( BasePowerToYoink );
				newNode.AddDefenseArmada ( resultArmada );
				
				MetaMapNode nodeWithHighestEconomy = null;
				DoForPlanets ( delegate ( MetaMapNode planet )
				{
					// Compares literal economic RCI values; only a strictly larger value replaces
					// the current pick, so the first planet with the top value is kept.
					if ( nodeWithHighestEconomy == null || nodeWithHighestEconomy.GetRCIImpact(RCIBarType.Economic, RCIImpact.DisplayOnly_LiteralValue) < planet.GetRCIImpact(RCIBarType.Economic, RCIImpact.DisplayOnly_LiteralValue) )
					{
						nodeWithHighestEconomy = planet;
					}
				} );
				if ( nodeWithHighestEconomy != null )
					nodeWithHighestEconomy.ShiftRCIValue ( RCIBarType.Economic, -BasePowerToYoink / 4f, false );
			}
		}
		else
		{
			// One candidate is picked at random with equal weight.
			Armada chosenArmada = this.workingArmadas [ Configuration.PermanentRandom.Next ( 0, this.workingArmadas.Count ) ];
			workingArmadas.Clear();
	
			// An armada on a non-fleet node never leaves with its node; a new SkirmisherFleet at
			// the same spot receives either a split-off part or the whole armada.
			if ( !chosenArmada.ParentNode.TypeData.IsFleetNode )
			{
				MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly ( MetaMapNodeType.SkirmisherFleet, chosenArmada.ParentNode.Location, this.TypeData );
				// Splitting needs strictly more than BasePowerToYoink: 55 becomes a new 30 plus 25
				// left behind, while exactly 30 is moved whole.
				if ( chosenArmada.BasePowerLevel > BasePowerToYoink )
				{
					resultArmada = Armada.Create ( BasePowerToYoink );
					newNode.AddDefenseArmada ( resultArmada );
					chosenArmada.BasePowerLevel -= BasePowerToYoink;
				}
				else
				{
					// Removing from the old node before adding to the new one keeps the armada in
					// only one DefenseArmadas list.
					chosenArmada.ParentNode.DefenseArmadas.Remove ( chosenArmada );
					newNode.AddDefenseArmada ( chosenArmada );
					resultArmada = chosenArmada;
				}
				resultArmada.ParentNode.SetMetaMapBounds();
			}
			else
			{
				if ( chosenArmada.BasePowerLevel > BasePowerToYoink )
				{
					MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly ( MetaMapNodeType.SkirmisherFleet, chosenArmada.ParentNode.Location, this.TypeData );
					resultArmada = Armada.Create ( BasePowerToYoink );
					newNode.AddDefenseArmada ( resultArmada );
					chosenArmada.BasePowerLevel -= BasePowerToYoink;
					resultArmada.ParentNode.SetMetaMapBounds();
				}
				else
				{
					// An armada already on a fleet node and no larger than BasePowerToYoink is
					// used as is, so its existing fleet node is the one relocated below.
					resultArmada = chosenArmada;
				}
			}
		}
		
		// ZeroZeroPoint means leave the result where it was created.
		if ( LocationToYoinkTo != ZenmevelPoint.ZeroZeroPoint && resultArmada != null )
		{
			resultArmada.ParentNode.Location = LocationToYoinkTo.ToVector2();
			resultArmada.ParentNode.SetMetaMapBounds();
		}
		
		return resultArmada;
	}


	public MetaMapNode GetPicketOrRaidArmada ()
	{
		MetaMapNode foundItem = null;
		// Returns the last attack fleet visited, or null when this race has none.
		DoForAttackFleets ( delegate ( MetaMapNode apply )
		{
			foundItem = apply;
		} );
		return foundItem;
	}

	public void SendPicketOrRaidShipAfterIntrusiveSpaceInstallation ()
	{
		// Both an intrusive node and an attack fleet are needed; otherwise nothing changes.
		MetaMapNode intrusiveStuff = FindIntrusiveSpaceInstallation();
		if ( intrusiveStuff == null )
			return;
		MetaMapNode picketRaidShipToSendToForceOut = GetPicketOrRaidArmada ();
		if ( picketRaidShipToSendToForceOut == null )
			return;
		picketRaidShipToSendToForceOut.SetDestination ( intrusiveStuff  );
	}

	public bool GetAmSendingShipAfterIntrusiveSpaceInstallation()
	{
		bool foundIt = false;
		DoForAttackFleets ( delegate ( MetaMapNode fleet )
		{
			if ( fleet.Destination == null )
				return;
			// FindIntrusiveSpaceInstallation runs again for each fleet with a destination, and
			// only that one node counts, so a fleet heading for a different intrusive node is not
			// reported.
			MetaMapNode ifi = FindIntrusiveSpaceInstallation();
			if ( ifi != null && fleet.Destination == ifi )
				foundIt = true;
		} );
		
		return foundIt;
	}

	public bool GetIsEligibleForBoarineSubvertRelations()
	{	
		List<AbilityUseResultType> WhyThisIsInvalidList;
		return GetIsEligibleForBoarineSubvertRelations ( out WhyThisIsInvalidList );
	}
	public bool GetIsEligibleForBoarineSubvertRelations(out List<AbilityUseResultType> WhyThisIsInvalidList)
	{
		// Both Boarine eligibility checks hand back the same list, cleared at the start of each
		// call, so the out list holds only until the next check by either method.
		tempStatic_GetIsEligibleForBoarineManipulation.Clear();
		WhyThisIsInvalidList = tempStatic_GetIsEligibleForBoarineManipulation;
		
		if ( !this.GetIsStillAlive ( true ) )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_UnspecifiedBlocking );
		if ( TypeData.Type == RaceType.Boarine )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_UnspecifiedBlocking );
		
		// Sharing an alliance blocks subversion only when that alliance is not None.
		if ( CurrentAlliance != AllianceType.None && this.CurrentAlliance == RaceType.Boarine.GetData().State.CurrentAlliance )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_BoarineSubversion_SameAllianceAsBoarine );
		
		return WhyThisIsInvalidList.Count <= 0;
	}

	
	public bool GetIsEligibleForBoarineEncourageRelations()
	{	
		List<AbilityUseResultType> WhyThisIsInvalidList;
		return GetIsEligibleForBoarineEncourageRelations ( out WhyThisIsInvalidList );
	}
	public bool GetIsEligibleForBoarineEncourageRelations(out List<AbilityUseResultType> WhyThisIsInvalidList)
	{
		tempStatic_GetIsEligibleForBoarineManipulation.Clear();
		WhyThisIsInvalidList = tempStatic_GetIsEligibleForBoarineManipulation;
		
		if ( !this.GetIsStillAlive ( true ) )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_UnspecifiedBlocking );
		if ( TypeData.Type == RaceType.Boarine )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_UnspecifiedBlocking );
		
		// War in either direction gives the same reason; the else keeps it from being added twice.
		if ( this.GetIsAttacking ( RaceType.Boarine.GetData().State ) )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_BoarineEncouragement_AtWarWithBoarines );
		else if ( RaceType.Boarine.GetData().State.GetIsAttacking ( this ) )
			WhyThisIsInvalidList.Add ( AbilityUseResultType.CV_BoarineEncouragement_AtWarWithBoarines );
		
		return WhyThisIsInvalidList.Count <= 0;
	}
	
	public float GetBadInfluenceMultiplier ()
	{
		float influence = this.Influence;
		// Negative influence gives a multiplier near 4 that shrinks with the debt: -1 gives about
		// 3.94 and -100 exactly 1. Non-negative influence gives just under 1, from about 0.999 at
		// 0 to 0.9 at 100. Neither branch clamps, so values past those ends keep moving the same
		// way.
		if ( influence < 0f )
			return 4f * ( 1f - ( ((-influence) + 1f) / 101f * 0.75f ) );
		else
			return 1f - ( ((influence) + 1f) / 101f * 0.1f );
	}
	
	public TechType GetRandomTechTypeThatPlayerAndRaceCouldLearnTogether()
	{
		workingTechTypes.Clear();
		// Candidates are techs neither side has that raise no invalidating reasons for joint
		// research (TechResearchKind.RaceAndPlayer); workingTechTypes is a shared scratch list
		// cleared before and after use.
		for ( int i = 0; i < TechTypeData.Sorted.Count; i++ )
		{
			TechTypeData t = TechTypeData.Sorted[i];
			if ( this.ResearchedTechs.Contains ( t.Type ) )
				continue;
			if ( World.Instance.PlayerTechs.Contains ( t.Type ) )
				continue;
			if ( t.CheckForInvalidatingReasonsForDirectResearchBy ( this, false, TechResearchKind.RaceAndPlayer ).Count > 0 )
				continue; //invalid for this race to be using for anything, due to having the player's scan bonuses in effect.
			
			workingTechTypes.Add ( t.Type );
		}
		
		if ( workingTechTypes.Count == 0 )
			return TechType.None;
		
		// Returns TechType.None when nothing qualifies; otherwise each candidate is equally
		// likely.
		TechType result = workingTechTypes[ Configuration.PermanentRandom.Next ( 0, workingTechTypes.Count ) ];
		workingTechTypes.Clear();
		return result;
	}
	
	
	public void DeclareWarOn ( RaceState Other, RaceActionType WarReasonType )
	{
		//war is special, we automatically replace part of what we were doing with this stuff.

		//first, let's end fluff actions if we're going to hit the limit of two
		if ( this.CurrentMilitaryActions.Count >= 2 )
		{
			// At most two military actions may run. Non-attack actions are ended in order until a
			// slot frees, and i is stepped back when EndAction returns true so that index is
			// checked again; [patrol, attack] ends the patrol, leaving room for the war.
			for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ )
			{
				RaceAction act = this.CurrentMilitaryActions[i];
				if ( act.TypeData.IsAttackAction )
					continue;
				if ( this.EndAction ( i, true, false ) )
					i--;
				
				//in case we used that up with the first one
				if ( this.CurrentMilitaryActions.Count < 2 )
					break;
			}
		}
		
		//now, create the war itself!  Assuming we didn't just fail to remove a few fluff actions
		if ( this.CurrentMilitaryActions.Count >= 2 )
			return; //nothing we can do, they've got enough actions already
		
		// Reached only with fewer than two military actions; when both are attack actions or could
		// not be ended, no war is declared.
		RaceAction newAct = RaceAction.Create ( this, WarReasonType );
		TryToAddNewAction ( newAct, Other.TypeData.Type );
	}
	
	
	public int GetNumberOfRacesIHaveMoreMilitaryThan ()
	{
		int racesIAmBetterThan = 0;
		int myMilitarySize = this.GetTotalEffectiveArmadaPower ();
		// Ties are not counted: another race must have strictly less effective armada power.
		World.Instance.DoForRacesMeeting ( null, delegate ( RaceState OtherRace )
		{
			//the normal get effective power does not consider partial ships.  It is based on actual built armadas.
			if ( myMilitarySize <= OtherRace.GetTotalEffectiveArmadaPower () )
				return;
	
			racesIAmBetterThan++;
		} );
		
		return racesIAmBetterThan;
	}
	
	
	public bool GetCanDoPacifyPirateBase ()
	{
		//have to have military-cable pirate bases in order to do this
		if ( World.Instance.PirateBases.Count < 1 )
			return false;
		
		bool eligiblePirateBaseFound = false;
		// Only pirate bases of the five listed races make the action available; the scan does not
		// stop at the first match.
		for ( int i = 0; i < World.Instance.PirateBases.Count; i++ )
		{
			switch ( World.Instance.PirateBases[i].Race )
			{
				case RaceType.Acutian:
				case RaceType.Boarine:
				case RaceType.Evuck:
				case RaceType.Peltian:
				case RaceType.Skylaxian:
					eligiblePirateBaseFound = true;
					break;
				default:
					break;
			}
		}
		if ( !eligiblePirateBaseFound )
			return false;
		
		bool foundEligibleShip = false;
		// With a cap of 1000, a normal armada of power up to 50 qualifies, since 50 * 20 = 1000.
		this.DoForArmadas ( delegate ( Armada a )
		{
			// A normal (military) armada qualifies when its power times 20 stays within the
			// configured pirate-base destruction cap.
			if ( a.GetArmadaType() == ArmadaType.Normal && a.BasePowerLevel * 20 <= Configuration.CurrentConfiguration.PirateBaseDestructionMax )
				foundEligibleShip = true;
		} );
		if ( !foundEligibleShip )
			return false;
		
		return true;
	}
	
	public void DoPacifyPirateBase(bool DoPredictionOnly)
	{
		// Takes the first pirate base in list order that is not Burlust or Thoraxian, so it can be
		// a race outside the five that GetCanDoPacifyPirateBase looks for.
		RaceType pirateBaseConsumed = RaceType.None;
		for ( int i = 0; i < World.Instance.PirateBases.Count; i++ )
		{
			switch ( World.Instance.PirateBases[i].Race )
			{
				case RaceType.Burlust:
				case RaceType.Thoraxian:
					continue; //these guys are just off limits!
				default:
					break;
			}
			
			pirateBaseConsumed = World.Instance.PirateBases[i].Race;
			// In prediction mode the base list, statistics and population are untouched; only the
			// consequence is recorded, with the prediction flag.
			if ( !DoPredictionOnly )
			{
				World.Instance.PirateBases.RemoveAt( i );
			
				StatisticSet.RecordPirateBaseDestroyed();
			}
			break;
		}
		
		if ( pirateBaseConsumed != RaceType.None )
		{
			// If this race owns no compatible planet, a real run still removes the base but adds
			// no consequence and no population.
			MetaMapNode planetToGivePopTo = this.GetMostCompatibleOwnedPlanet();
			if ( planetToGivePopTo != null )
			{
				Contract.AddConsequence ( ConsequenceType.PacifyPirateBase, DoPredictionOnly, pirateBaseConsumed.GetData().Name, planetToGivePopTo.Name );
				// The consumed race gains one expatriate on the chosen planet.
				if ( !DoPredictionOnly )
					planetToGivePopTo.MinorityPopulation[pirateBaseConsumed][MinorityPopulationType.Expatriate]++;
			}
		}
	}
	
	public void JoinFederation ()
	{
		// Performs no eligibility checks itself. It sets the world flag, notifies, drops pending
		// Evuck gas giant ignitions, and only then changes CurrentAlliance, so the notification
		// hook runs while this race still holds its old alliance.
		World.Instance.HasFederationFormed = true;
		NotificationTypeData.Hook_RaceJoinsFederation ( TypeData.Type, false );
		this.RemoveAllActionsOfTypeSilently ( RaceActionType.EvuckGasGiantIgnition );
		this.CurrentAlliance = AllianceType.Federation;
	}
}
