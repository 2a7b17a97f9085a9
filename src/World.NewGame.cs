/*
 * Sets up a fresh campaign and supports the running game. GenerateNewGame creates a state for each
 * race, randomizes their mutual attitudes, generates the meta map, rolls planet resources and RCI
 * values, runs race-specific and political setup, schedules AI spacefaring, outfits the player's
 * home fleet, and seeds influence, pirate bases, contracts, techs and the Ark and Mire. Outside
 * observer mode and Betrayal mode it also opens a first pirate battle. Most steps draw from the
 * shared Configuration.PermanentRandom, and later steps read state earlier ones set, so their
 * order matters. The remaining members handle flagship ability draws, contract refills, pruning of
 * destroyed armadas, and per-frame loop counts and delta time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class World
{

/// <summary>
/// World.Instance.PlayerRace must already be set, because both the race loop and the tech steps
/// compare against it. The MetaMapType parameter only selects which map generator runs.
/// </summary>
public void GenerateNewGame(MetaMapType MetaMapType)
{
    List<RaceType> nonplayerRaces = new List<RaceType>();
    // Walks the enum from Acutian up to Length, so a RaceState is created for every type in that
    // range, the player's race included.
    for ( RaceType race = RaceType.Acutian; race<RaceType.Length; race++ )
    {   //this will always create them all
        RaceState newRace = RaceState.Create(race.GetData());
        this.Races.Add(newRace);
        
        // The player race still gets a RaceState and attitudes. It is only left out of the list
        // that later fills the official-contact list after the player race itself.
        if ( race == World.Instance.PlayerRace )
            continue; //the player race never goes in the non-player list
            
        nonplayerRaces.Add(race);
    }
    
    //now go through all races that are not betrayal-controlled and set up their starting attitudes at random
    for (int i = 0; i < this.Races.Count; i++)
    {
        RaceState race = this.Races[i];
        if (race.IsBetrayalControlledRace)
            continue;
        
        // Sets how many of the other races this race starts out liking, drawn between its type's
        // minimum and maximum. Every remaining candidate becomes a dislike.
        int likeRandomRacePoolSize = Configuration.PermanentRandom.NextInclus(race.TypeData.MinimumRacesToLike, race.TypeData.MaximumRacesToLike);
        List<RaceType> racesToChooseFrom = new List<RaceType>();
        //get a list of races that we can 'like' that doesn't include us
        for ( int index=0; index<this.Races.Count; index++)
        {
            // The pool holds every other race except betrayal-controlled and Obscura-invaded ones.
            // No race gets an inherent like or dislike toward those two kinds here.
            if (i==index)
                continue;
            //these always hate everything
            if ( this.Races[index].IsBetrayalControlledRace || this.Races[index].IsObscuraInvadedRace )
                continue;
                
            racesToChooseFrom.Add(this.Races[index].TypeData.Type);
        }
        
        // After the shuffle, the first likeRandomRacePoolSize entries are liked and the rest
        // disliked. For example, with 7 candidates and a pool size of 2, shuffled entries 0–1 get
        // OriginalInherentLike and entries 2–6 get OriginalInherentDislike, each with its own
        // random strength.
        Configuration.Randomize(racesToChooseFrom, Configuration.PermanentRandom);
        
        for (int likeRaceIndex = 0; likeRaceIndex < likeRandomRacePoolSize; likeRaceIndex++)
            race.ShiftAttitude( racesToChooseFrom[likeRaceIndex],
                AttitudeFactorType.OriginalInherentLike,
                Configuration.PermanentRandom.NextInclus(race.TypeData.MinimumStartingAttitudeTowardsLike, race.TypeData.MaximumStartingAttitudeTowardsLike), false );
        for (int dislikeRaceIndex = likeRandomRacePoolSize; dislikeRaceIndex < racesToChooseFrom.Count; dislikeRaceIndex++)
            race.ShiftAttitude( racesToChooseFrom[dislikeRaceIndex],
                AttitudeFactorType.OriginalInherentDislike,
                Configuration.PermanentRandom.NextInclus(race.TypeData.MinimumStartingAttitudeTowardsDislike, race.TypeData.MaximumStartingAttitudeTowardsDislike), false );
        
        // An Obscura-invaded race still goes through the like/dislike pass above. It then also
        // gets an ObscuraHatred influence of 3000 and an ObscuraHatred attitude factor of 3000
        // toward every race type.
        if ( race.IsObscuraInvadedRace )
        {
            race.InfluenceFactors[InfluenceFactorType.ObscuraHatred] = 3000;
            for ( RaceType otherRace = RaceType.Acutian; otherRace<RaceType.Length; otherRace++ )
            {
                // A race type that ShiftAttitude has not touched may have no factor array yet, so
                // one is created before the write.
                if ( race.AttitudeFactors[otherRace] == null )
                    race.AttitudeFactors[otherRace] = new ZenmevelEnumIndexedArray_AttitudeFactorType<float>(AttitudeFactorType.Length);
                race.AttitudeFactors[otherRace][AttitudeFactorType.ObscuraHatred] = 3000; //you pretty much always want this as they're the #1 threat
            }
        }
    }
    //sort by name
    nonplayerRaces.Sort(delegate(RaceType Left, RaceType Right) {
        return Left.GetData().Name.CompareTo(Right.GetData().Name);
    });

    // The player race is listed first, followed by the non-player races in alphabetical order of
    // display name from the sort above.
    this.RacesPlayerHasMadeOfficialContactWith.Add(this.PlayerRace);
    this.RacesPlayerHasMadeOfficialContactWith.AddRange( nonplayerRaces );
    
    
    MetaMapTypeData metamapType = MetaMapType.GetData();
    // The map generator gets its own MersenneTwister, seeded with a value drawn from
    // PermanentRandom in the range 0 to 1,000,000,000.
    metamapType.GenerateMap( new MersenneTwister( Configuration.PermanentRandom.Next(0,1000000000) ) );

    // ResourceGenerationPerMonth is stored in hundredths. For each raw resource type, a planet
    // type that lists a multiplier range gets ceil(100 × a random float in that range). For
    // example, a range of 0.5–1.5 that draws 0.734 gives ceil(73.4) = 74. Any other resource gets
    // the default of 100.
    this.DoForPlanets(delegate(MetaMapNode node)
    {
        for ( PlanetRawResourceType restype = PlanetRawResourceType.Cesium; restype<PlanetRawResourceType.Length; restype++ )
        {
            bool foundIt = false;
            for (int i=0; i < node.PlanetTypeData.ResourceFrequencyMultipliers.Count; i++)
            {
                RefPair<PlanetRawResourceType, RefPair<float,float>> pair = node.PlanetTypeData.ResourceFrequencyMultipliers[i];
                // If a resource appears more than once in the list, each match overwrites the
                // previous one, so the last matching entry wins.
                if ( pair.LeftItem != restype )
                    continue;
                
                foundIt = true;
                node.ResourceGenerationPerMonth[restype] = Mathf.CeilToInt(100 * Configuration.PermanentRandom.NextFloat(pair.RightItem.LeftItem, pair.RightItem.RightItem) );
            }

            if ( !foundIt )
            {
                node.ResourceGenerationPerMonth[restype] = 100; //by default this is 1 per month; we need to divide these out
            }
        }
    });

    //and more random set-up of RCI boosts
    for (int i=0; i<this.AllPlanets.Count; i++)
    {
        MetaMapNode node = this.AllPlanets[i];
        // Only major dockable nodes get starting RCI values. Each bar from Economic up to Length
        // is set to a random value between -30 and 10.
        if ( !node.TypeData.IsMajorDockableNode )
            continue;
        for ( RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++ )
        {
            node.SetRCIValue(bar, Configuration.PermanentRandom.NextInclus(-30,10), false);
        }
    }

    //then once it's all set, establish owners and any init on that
    for (int i=0; i<this.AllPlanets.Count; i++)
    {
        MetaMapNode node = this.AllPlanets[i];
        if ( !node.TypeData.IsMajorDockableNode )
            continue;
        // Owner-based initialization runs after the RCI values above are in place. Nodes whose
        // planet type is None are skipped.
        if ( node.PlanetTypeData.Type == PlanetType.None )
            continue;
        
        node.SetInitialGameValuesFromOwningFaction();
    }
    
    // Each owner race gets its own installation routine, and Acutian planets get two. Owners not
    // listed here get none.
    this.DoForPlanets(delegate(MetaMapNode planet)
    {
        if ( planet.Owner.Type == RaceType.Thoraxian )
            planet.DoHiveQueenInstallationLogic();
        else if ( planet.Owner.Type == RaceType.Peltian )
            planet.DoSpokespeltianInstallationLogic();
        else if ( planet.Owner.Type == RaceType.Boarine )
            planet.DoBoarineRegentInstallationLogic();
        else if ( planet.Owner.Type == RaceType.Burlust )
            planet.DoBurlustWarlordTrioInstallationLogic();
        else if ( planet.Owner.Type == RaceType.Acutian )
        {
            planet.DoAcutianTakeoverLogic();
            planet.DoAcutianIndustryQuorum();
        }
    });

    // Political bodies are filled first: Skylaxian speaker, Evuck council, then Andor parliament.
    // Only after that do the Skylaxian and Andor states run CheckForPoliticalChanges(0).
    this.ElectNewSkylaxianSpeaker();
    
    this.RepopulateEvuckCouncilMembers();
    
    this.DoInitialAndorParliamentSetup();
    
    RaceType.Skylaxian.GetData().State.CheckForPoliticalChanges(0);
    RaceType.Andor.GetData().State.CheckForPoliticalChanges(0);
    
    //pick player homeworld
    MetaMapNode playerHomeworld;
    {
        // The player race becomes spacefaring at once. Its most compatible owned planet is then
        // read as the homeworld.
        RaceState state = this.PlayerRace.GetData().State;
        state.DoGainedSpacefaringLogic( true, false, false );
        playerHomeworld = state.GetMostCompatibleOwnedPlanet();
    }
    //and set up spacefaring time for all AIs
    List<RaceState> Spacefarings = new List<RaceState>();
    // Every race except the player's gets a spacefaring countdown. They are collected here and
    // ranked by the prowess sort below.
    for ( int index=0; index<this.Races.Count; index++)
    {
        RaceState state = this.Races[index];
        if ( state.TypeData.Type == this.PlayerRace )
            continue;
        Spacefarings.Add(state);
    }
    // Races with a higher technical prowess sort first and so receive the shorter
    // spacefaring delays in the switch below.
    Spacefarings.Sort(delegate(RaceState Left, RaceState Right) {
        if ( Left.TechnicalProwess > Right.TechnicalProwess )
            return -1;
        return 1;
    });
    for ( int index=0; index<Spacefarings.Count; index++ )
    {
        RaceState state = Spacefarings[index];
        RaceAction action = RaceAction.Create( state, RaceActionType.DevelopSpacefaringTechnology );
        // The delay depends on rank. Rank 0 gets 2 months and rank 6 gets 264; every rank from 7
        // up shares 291. The delay is then divided by the strategic difficulty divisor and floored
        // at 2 months.
        switch ( index )
        {
            case 0: action.RemainingMonths =  2; break;
            case 1: action.RemainingMonths = 45; break;
            case 2: action.RemainingMonths = 78; break;
            case 3: action.RemainingMonths = 93; break;
            case 4: action.RemainingMonths = 162; break;
            case 5: action.RemainingMonths = 174; break;
            case 6: action.RemainingMonths = 264; break;
            default: action.RemainingMonths = 291; break;
        }
        action.RemainingMonths /= this.DifficultyStrategic.SpacefaringSpeedDivisor;
        action.RemainingMonths = Mathf.RoundToInt( action.RemainingMonths * 1 );
        if ( action.RemainingMonths < 2 )
            action.RemainingMonths = 2;
        
        MetaMapNode mostCompatiblePlanet = state.GetMostCompatibleOwnedPlanet();
        if ( mostCompatiblePlanet != null )
        {
            // Ranks 0 and 1 are divided by the quarter compatibility only when it exceeds 1, so
            // good planets can only speed them up. Ranks 2 and up are always divided. For example,
            // rank 3 at 93 months with a quarter of 1.5 becomes round(62) = 62; with a quarter of
            // 0.5 it becomes 186.
            float quarter = state.GetQuarterCompatibilityForNonRCISpecific(mostCompatiblePlanet);
            if ( index > 1 || quarter > 1 )
                action.RemainingMonths = Mathf.RoundToInt( action.RemainingMonths / quarter );
        }
        
        // Besides the countdown, each AI race also starts a SendSpyProbesToSpacefaringPlanets
        // action.
        state.StartNewAction(action, BleatType.None);
        
        action = RaceAction.Create(state, RaceActionType.SendSpyProbesToSpacefaringPlanets);
        state.StartNewAction(action, BleatType.None);
    }
        
    
    //flagship purchase
    this.Credit = 0;
    //give it the first ship purchase, free
    ShipType playerFlagshipType = this.PlayerRace.GetData().GetRacialFlagshipTypeForPlayer();
    // The home fleet is built from the player race's racial flagship type. Its three fixed
    // starting abilities are unlocked and attached. The attached entries come from the type data,
    // not from UnlockSpecialAbility's return value.
    this.HomeFleet = PlayerShipMetaGameData.Create(playerFlagshipType);
    this.UnlockSpecialAbility(this.HomeFleet.Design.TypeData.StartingAbility1);
    this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(this.HomeFleet.Design.TypeData.StartingAbility1) );
    this.UnlockSpecialAbility(this.HomeFleet.Design.TypeData.StartingAbility2);
    this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(this.HomeFleet.Design.TypeData.StartingAbility2) );
    this.UnlockSpecialAbility(this.HomeFleet.Design.TypeData.StartingAbility3);
    this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(this.HomeFleet.Design.TypeData.StartingAbility3) );
    {
        // For ability slots 4 to 9, the first random draw is attached to the fleet. The second
        // draw of the same type is only unlocked, not attached. Because the draw bag excludes
        // abilities already unlocked, the second draw cannot repeat the first.
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType4, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType4, true);
    }
    {
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType5, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType5, true);
    }
    {
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType6, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType6, true);
    }
    
    {
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType7, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType7, true);
    }
    {
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType8, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType8, true);
    }
    {
        ShipSystemType abilityType = this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType9, true);
        this.HomeFleet.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create(abilityType) );
        this.UnlockRandomSpecialAbility(this.HomeFleet.Design.TypeData.AbilityType9, true);
    }
    
    

    // In Betrayal mode, every non-player race gets shock influence of 40–90 and the player race
    // gets nothing. Otherwise the player race gets HatredFromFirstRace of 50 and every other race
    // gets HydralOppression of 10–20.
    if ( GameMode == GameModeType.Betrayal_EXP1 )
    {
        for ( int i=0; i<this.Races.Count; i++ )
        {
            RaceState loopRace = this.Races[i];
            if ( loopRace.TypeData.Type != this.PlayerRace )
                loopRace.ShiftInfluence(InfluenceFactorType.ShockAtMurderOfFirstRace, Configuration.PermanentRandom.NextInclus(40, 90) );
            //nobody likes you
        }
    }
    else
    {
        for ( int i=0; i<this.Races.Count; i++ )
        {
            RaceState loopRace = this.Races[i];
            if ( loopRace.TypeData.Type == this.PlayerRace )
                loopRace.ShiftInfluence(InfluenceFactorType.HatredFromFirstRace, 50 );
            else
                loopRace.ShiftInfluence(InfluenceFactorType.HydralOppression, Configuration.PermanentRandom.NextInclus(10, 20) );
        }
    }
    
    
    //pirate bases
    for ( int i=0; i<this.DifficultyStrategic.StartingPirateBases; i++ )
    {
        // Tries to place up to StartingPirateBases bases. Placement stops early once
        // GetRandomPirateRace returns None.
        RaceType race = this.GetRandomPirateRace();
        if (race == RaceType.None)
            //we've run out of pirate kinds
            break;
        
        this.AddNewPirateBase(race, RaceActionType.None);
    }
    
    //contracts
    this.RepopulateContracts();
    
    
    //record initial data
    this.DoForPlanets(delegate(MetaMapNode node)
    {
        // Records the first data point of history for planets and races right after the starting
        // state is set.
        node.RecordHistoricalData();
    });
    this.DoForRacesMeeting(null, delegate(RaceState race)
    {
        race.RecordHistoricalData();
    });
    
    //techs

	var techsUnlockedAtStart = new List<TechType>();
	//random races
	for ( int index=0; index<World.Instance.Races.Count; index++)
	{
		RaceState race = World.Instance.Races[index];
		// Every race rolls a starting tech count, the player race included. Each tech it gets is
		// also recorded in techsUnlockedAtStart, which later supplies the player's shared techs.
		int totalTechCount = Configuration.PermanentRandom.Next( race.TypeData.MinStartingTechs, race.TypeData.MaxStartingTechs );
		
		for ( int techCount=0; techCount<totalTechCount; techCount++ )
		{
			TechType type = race.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(race.GetEffectiveTechnologyPreference());
			// When nothing is left to research, that draw is simply lost, so the race ends up with
			// fewer techs than it rolled.
			if ( type == TechType.None )
			{
			    //nothing left to research in that category
			    continue;
			}
			
			race.UnlockTech(type);
			
			techsUnlockedAtStart.Add(type);
		}
		
		// Fixed racial bonus techs are not added to techsUnlockedAtStart, so the player can never
		// receive them through the sharing pass below.
		switch ( race.TypeData.Type )
		{
		    case RaceType.Evuck:

			race.UnlockTech(TechType.PlanetaryIonCannon);
			break;
		    case RaceType.Peltian:
		    
			race.UnlockTech(TechType.BombShelter);
			race.UnlockTech(TechType.Firebombs);
			break;
		    case RaceType.Thoraxian:

			race.UnlockTech(TechType.UndergroundTunnels);
			break;
		    case RaceType.Burlust:

			race.UnlockTech(TechType.WarzoneGroundWeaponry);
			break;
		}
	}
	//pick the ark planet
	List<MetaMapNode> planetsForArk = new List<MetaMapNode>();
	// Candidates for the Ark and the Mire are racial homeworlds that the player does not own,
	// whose owner is not IsNeverArkAdjacent, and whose planet type is not in the excluded list.
	this.DoForPlanets(delegate(MetaMapNode planet)
	{
		if ( planet.TypeData.Type != MetaMapNodeType.RacialHomeworld )
		    return;
		if ( planet.Owner.Type == World.Instance.PlayerRace ) //can't be the player race
		    return;
		if ( planet.Owner.IsNeverArkAdjacent )
		    return;
		switch ( planet.PlanetTypeData.Type )
		{
		    case PlanetType.AsteroidFarm:
		    case PlanetType.Island:
		    case PlanetType.PenalColony:
		    case PlanetType.BackwaterWorld:
		    case PlanetType.ArmedCitadel:
		    case PlanetType.Fortress:
		    case PlanetType.Hive:
		    case PlanetType.RingForge:
		    case PlanetType.EvuckCapital:
		    case PlanetType.AsteroidMine:
		    case PlanetType.TelevisionStudio:
		    case PlanetType.Satellite:
		    case PlanetType.Lab:
		    case PlanetType.AcutianForgeworld:
		    case PlanetType.BoarinePalace:
		    case PlanetType.BurlustCapital:
		    case PlanetType.PeltianAcropolis:
		    case PlanetType.TheCradle:
		    case PlanetType.CulinaryCitadel:
		    case PlanetType.TheHub: //center of the galaxy
		    case PlanetType.ThoraxianTeleporterHub:
		    case PlanetType.Videocenter:
		    case PlanetType.TheArchives:
		    	return;
		}
		planetsForArk.Add(planet);
		});
		// The Ark planet is removed before the Mire is drawn, so the two always land on different
		// planets. This needs at least two candidates. Each placement logs a passive found action
		// on the owner's state, with the owner's type as the related race.
		int link = Configuration.PermanentRandom.Next(0, planetsForArk.Count);
		planetsForArk[link].Buildings[NodeBuildingType.TheArk] = 1;
		//ARK attractor message
		{
		    RaceAction action = RaceAction.Create(planetsForArk[link].Owner.State, RaceActionType.TheArkFound);
		    action.RelatedRaceType = planetsForArk[link].Owner.Type;
		    planetsForArk[link].Owner.State.PassiveLogAction(action);
		}
		planetsForArk.RemoveAt(link);
		
		int linkMire = Configuration.PermanentRandom.Next(0, planetsForArk.Count);
		planetsForArk[linkMire].Buildings[NodeBuildingType.TheMire] = 1;
		//MIRE attractor message
		{
		    RaceAction action = RaceAction.Create(planetsForArk[linkMire].Owner.State, RaceActionType.TheMireFound);
		    action.RelatedRaceType = planetsForArk[linkMire].Owner.Type;
		    planetsForArk[linkMire].Owner.State.PassiveLogAction(action);
		}
		planetsForArk.RemoveAt(linkMire);

    // Gives the player up to 3 of the AI starting techs. A drawn tech the player already owns, or
    // one with any prerequisite missing from PlayerTechs, is removed and the slot is retried with
    // i--. The loop ends early once the list is empty.
    for ( int i=0; i<3 && techsUnlockedAtStart.Count > 0; i++ )
    {
        int index = Configuration.PermanentRandom.Next(0, techsUnlockedAtStart.Count);
        if ( this.PlayerTechs.Contains( techsUnlockedAtStart[index] ) )
        {
            //already have it, so pick another
            techsUnlockedAtStart.RemoveAt(index);
            i--;
            continue;
        }
        if ( techsUnlockedAtStart[index].GetData().AllPrerequisites != null )
        {
            bool allOK = true;
            for (int preIndex=0; preIndex < techsUnlockedAtStart[index].GetData().AllPrerequisites.Count; preIndex++ )
            {
                if ( World.Instance.PlayerTechs.Contains(techsUnlockedAtStart[index].GetData().AllPrerequisites[preIndex]) )
                    continue;
                
                allOK = false;
                break;
            }
            
            if ( !allOK )
            {
                techsUnlockedAtStart.RemoveAt(index);
                i--;
                continue;
            }
        }
        this.PlayerTechs.Add( techsUnlockedAtStart[index] );
        techsUnlockedAtStart.RemoveAt(index);
    }
    
    //random techs for the player race
    RaceState playerRaceState = this.PlayerRace.GetData().State;
    
    List<TechType> techsToUnlock = new List<TechType>();
    // Draws 8 techs for the player race, redrawing while the tech is already in PlayerTechs.
    // tryCount only advances on a collision, so a run of 1000 collisions keeps the last draw. The
    // Contains check below still keeps PlayerTechs free of duplicates.
    for ( int i=0; i<8; i++ )
    {
        TechType type = playerRaceState.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(playerRaceState.GetEffectiveTechnologyPreference());
        int tryCount = 0;
        while ( World.Instance.PlayerTechs.Contains(type) && tryCount++ < 1000 )
            type = playerRaceState.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(playerRaceState.GetEffectiveTechnologyPreference());
        
        techsToUnlock.Add(type);
        
        playerRaceState.UnlockTech(type);
        if ( !World.Instance.PlayerTechs.Contains(type) )
            World.Instance.PlayerTechs.Add(type);
    }
    //unlock the research in the race's pool for further research and not auto unlocking
    for ( int i=0; i<techsToUnlock.Count; i++ )
    {
        // The race state keeps these techs unlocked but drops them from ResearchedTechs.
        if ( playerRaceState.ResearchedTechs.Contains(techsToUnlock[i]) )
            playerRaceState.ResearchedTechs.Remove( techsToUnlock[i] );
    }

    // Runs after all tech grants, so each race's hull, shield and per-cycle values reflect its
    // starting techs.
    for ( int i=0; i<this.Races.Count; i++ )
    {
        this.Races[i].RecalculateHullAndShieldMultipliers();
        this.Races[i].RecalculatePreCyclePerCycleStuff();
    }

	//planet budgets
	this.DoForPlanets(delegate(MetaMapNode planet)
	{
		// Every planet's budget is evaluated once, with 0 passed in, after ownership, techs and
		// multipliers are final.
		planet.ReevaluateBudget(0);
	});
	
	// Observer mode skips the game-start notification hook.
	if ( !World.Instance.EnabledConducts.Contains(ConductType.ObserverMode) )
	{
	    NotificationTypeData.Hook_GameStart(this.PlayerRace);
	}
	
	//first combat against pirates
	if ( ( !World.Instance.EnabledConducts.Contains(ConductType.ObserverMode) && this.GameMode != GameModeType.Betrayal_EXP1 ) )
	{

// The first battle is fought at the node where the home fleet is docked. Its FirstBattle contract
// carries a pirate armada sized by the combat difficulty's FirstBattlePower.
MetaMapNode defenseNode = this.GetHomeFleetDockedNode(false, false);
ContractType confirmationContractType;
confirmationContractType = ContractType.FirstBattle;
ScenarioType nextScenarioType = ScenarioType.FirstEncounter;
Contract newContract = Contract.CreateNewOnServerOnly( defenseNode, confirmationContractType,
    World.Instance.CreateNewPirateArmada( this.DifficultyCombat.FirstBattlePower ) );
defenseNode.Contracts.Add(newContract);

CombatLocationType locationType = CombatLocationType.EmptySpace;
// The combat location comes from the node's planet type when it defines one. Otherwise the battle
// uses EmptySpace.
if ( defenseNode.PlanetTypeData != null && defenseNode.PlanetTypeData.CombatLocationType != CombatLocationType.None )
{
    locationType = defenseNode.PlanetTypeData.CombatLocationType;
}

int progressLevel = 0;
List<MetaMapNode> additionalSubcomponents = null;



// The code reads World.Instance.CurrentCombat straight after this call, so it relies on
// CombatEncounter.Create to leave the new encounter there.
CombatEncounter.Create( World.Instance.GetRandomCombatBackgroundName
                (locationType.GetData().GravWellIntensity), newContract,
                nextScenarioType,
                nextScenarioType.GetData().FirstAISideType, additionalSubcomponents, locationType,
                progressLevel );

// Every centerpiece ship hostile to the player receives each squadron type listed for the first
// battle. Each squadron is filled to its maximum size, with pilots from the ship's creating race.
World.Instance.CurrentCombat.PlayerShip.DoForAllCenterpieceHostileTowardsMe( delegate( Ship ship )
{
    for (int index = 0; index < World.Instance.DifficultyCombat.FirstBattleEnemySqaudrons.Count; index++)
    {
        ShipType shipType = World.Instance.DifficultyCombat.FirstBattleEnemySqaudrons[index];
        Squadron squad = Squadron.Create(shipType, PilotTypeData.GetRandomPilotTypeForRace(ship.Design.CreatedByRace), ship.Design.CreatedByRace);
        squad.CurrentCount = squad.GetMaximumShipsInSquadron();
        ship.Squadrons.Add(squad);
    }
} );

	}
}



/// <summary>
/// Unlocks a particular special ability. Use extremely sparingly.
/// </summary>
/// <param name="SpecialAbilityType"></param>
public ShipSystemType UnlockSpecialAbility ( ShipSystemType SpecialAbilityType )
{
    // An ability from a disabled expansion returns None and leaves the unlocked list unchanged.
    // Otherwise the ability is added at most once.
    if ( !World.Instance.GetIsExpansionEnabled(SpecialAbilityType.GetData().AssociatedExpansion) )
        return ShipSystemType.None;

    // RaceType.None's state recomputes its hull and shield multipliers after every enabled call,
    // even when the ability was already unlocked.
    if ( !this.PlayerUnlockedSpecialAbilities.Contains(SpecialAbilityType) )
        this.PlayerUnlockedSpecialAbilities.Add(SpecialAbilityType);
    
    //have to recalc adjustments now
    RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
    
    return SpecialAbilityType;
}

/// <summary>
/// Counts the unlocked abilities whose data maps to the given flagship ability type. Returns 0 when
/// none match.
/// </summary>
public int GetCountOfUnlockedSpecialAbilitiesOfType ( PlayerFlagshipAbilityType Type )
{
    int unlockedCount = 0;
    for ( int i=0; i<this.PlayerUnlockedSpecialAbilities.Count; i++)
    {
        if ( this.PlayerUnlockedSpecialAbilities[i].GetData().FlagshipAbilityType == Type )
            unlockedCount++;
    }
    return unlockedCount;
}

public void ClearAllSpecialAbilitiesOfType ( PlayerFlagshipAbilityType Type )
{
    for ( int i=0; i<this.PlayerUnlockedSpecialAbilities.Count; i++)
    {
        if ( this.PlayerUnlockedSpecialAbilities[i].GetData().FlagshipAbilityType == Type )
        {
            // RemoveAt shifts later items down by one, so i-- revisits the same index and no
            // adjacent match is skipped.
            this.PlayerUnlockedSpecialAbilities.RemoveAt(i);
            i--;
            continue;
        }
    }
}

public bool GetAreThereAnyUnlockableSpecialAbilities ( PlayerFlagshipAbilityType LimitedToType, bool LimitedByYear )
{
    // The year limit is chosen by the caller here, whereas UnlockRandomSpecialAbility always
    // applies it.
    return GetUnlockableSpecialAbilitiesBag(LimitedToType, LimitedByYear).GetHasItems();
}

/// <summary>
/// Unlocks a random special ability of a particular type, picked from all eligible ones for the current year.
/// </summary>
public ShipSystemType UnlockRandomSpecialAbility ( PlayerFlagshipAbilityType LimitedToType, bool FromGenerateNewGame )
{
    // A fresh bag is built on every call, so the pick-and-replace draw does not affect later
    // calls. If nothing is eligible, None is returned and nothing is added.
    ZenmevelRandomDrawBag<ShipSystemType> filteredBag = GetUnlockableSpecialAbilitiesBag(LimitedToType, true);
    if ( !filteredBag.GetHasItems() )
        return ShipSystemType.None;
    
    ShipSystemType chosen = filteredBag.PickRandomItemAndReplace(Configuration.PermanentRandom);
    // The bag already excludes unlocked abilities and disabled expansions, so this add needs no
    // further check.
    this.PlayerUnlockedSpecialAbilities.Add(chosen);
    //If we performed it on GenerateNewGame it was not player controlled
    if(!FromGenerateNewGame)
        StatisticSet.RecordUnlockedHydralTech( chosen );

    return chosen;
}

/// <param name="LimitedByYear">
/// When true, only abilities whose unlock year range includes the current solar year are eligible.
/// </param>
private ZenmevelRandomDrawBag<ShipSystemType> GetUnlockableSpecialAbilitiesBag ( PlayerFlagshipAbilityType LimitedToType, bool LimitedByYear )
{
    // Every eligible ability is added with weight 1, so each has an equal chance of being drawn.
    ZenmevelRandomDrawBag<ShipSystemType> filteredBag = new ZenmevelRandomDrawBag<ShipSystemType>();
    double solarYear = Configuration.GetYearsForSolarMonths( this.SolarMonths );
    for ( ShipSystemType type = ShipSystemType.SingleBulletWeak; type < ShipSystemType.Length; type++ )
    {
        if ( type.GetData().FlagshipAbilityType == PlayerFlagshipAbilityType.None )
            continue;
        if ( !World.Instance.GetIsExpansionEnabled( type.GetData().AssociatedExpansion ) )
            continue;
        // Passing None as LimitedToType allows any flagship ability type. Types with no flagship
        // ability type are always excluded.
        if ( LimitedToType != PlayerFlagshipAbilityType.None && type.GetData().FlagshipAbilityType != LimitedToType )
            continue;

        //ensure we get the right modules based on the in game year
        if ( LimitedByYear && type.GetData().FlagshipAbilityMinYearForUnlock > solarYear )
            continue;
        // When limited by year, the current year must fall within the ability's min and max years,
        // both ends included. For example, with a range of 3–7, year 5.2 is eligible and year 7.5
        // is not.
        if ( LimitedByYear && type.GetData().FlagshipAbilityMaxYearForUnlock < solarYear )
            continue;

        if ( this.PlayerUnlockedSpecialAbilities.Contains( type ) )
            continue; //already have it

        filteredBag.AddItem(type, 1);
    }

    return filteredBag;
}

public string GetRandomCombatBackgroundName(int GravityWellIntensity)
{
    // Picks a random .png file from the battle backgrounds folder and returns its name without the
    // extension. Falls back to "GreenAsteroids" if the folder is missing or holds no .png files.
    string path = Configuration.CurrentDirectory + "Images/BattleBackgrounds/";
    if ( !System.IO.Directory.Exists(path) )
        return "GreenAsteroids";
        
    string extension = "*.png";
    
    string[] clipNames = System.IO.Directory.GetFiles(path, extension);
    if ( clipNames.Length <= 0 )
        return "GreenAsteroids";
    
    return System.IO.Path.GetFileNameWithoutExtension( clipNames[Configuration.PermanentRandom.Next(0, clipNames.Length)] );
}

/// <summary>
/// Rebuilds the contract list of each dockable node. Contract types are tried in
/// ContractTypeData.Sorted order, and each unblocked type decides for itself what to add.
/// </summary>
public void RepopulateContracts()
{
    for ( int nodeIndex = 0; nodeIndex < this.AllMetaMapNodes.Count; nodeIndex++ )
    {
        MetaMapNode node = this.AllMetaMapNodes[nodeIndex];
        if ( !node.TypeData.IsDockableNode )
            continue;
        // Contracts on the node are wiped before refilling, so a contract the node already held
        // stays only if its type adds it again.
        node.Contracts.Clear();
        for ( int j=0;j<ContractTypeData.Sorted.Count; j++ )
        {
            ContractTypeData typeData = ContractTypeData.Sorted[j];
            //we won't add a contract if it has blockers
            if ( typeData.CheckForBlockingReasons( node, typeData.BaseRequiresInfluence, true ) )
                continue;

            typeData.CheckForAddingContracts(node);
        }
    }
}

public void CleanUpShipLists( bool FromPlayerCombat )
{
    //remove destroyed defense armadas
    for ( int nodeIndex=0; nodeIndex<this.AllMetaMapNodes.Count; nodeIndex++ )
    {
        MetaMapNode node = this.AllMetaMapNodes[nodeIndex];
        for ( int i = 0; i < node.DefenseArmadas.Count; i++ )
        {
            Armada armada = node.DefenseArmadas[i];
            if ( armada.GetHasBeenDestroyed() )
            {
                // Losing a defense armada at an AFAFleet node kills 10 insurgents on the owner's
                // planet that holds AntiFederationInsurgents, if such a planet exists.
                if ( node.TypeData.Type == MetaMapNodeType.AFAFleet )
                {
                    MetaMapNode antiFederationInsurgentsHere = node.Owner.State.GetPlanetWithResource(StockpileItemType.AntiFederationInsurgents);
                    if ( antiFederationInsurgentsHere != null )
                    {
                        antiFederationInsurgentsHere.KillInsurgents(10);
                    }
                }

                // The post-decrement removes the armada and then steps i back, so the armada that
                // shifted into this slot is checked next.
                node.DefenseArmadas.RemoveAt(i--);

                //the AI can't get a proper power rank if its defenders have been reduced
                if ( !node.TypeData.IsRogueFleet )
                    node.Owner.State.ReevaluateAllArmadaPriorities();
            }
        }
    }

    //check to see if the contract is still valid
    if ( this.PlayerMustFight_Contract != null && !this.PlayerIsInDispatch )
    {
        // The must-fight contract is dropped if it has become blocked or its node has no defense
        // armadas left. The flag passed is the opposite of FromPlayerCombat. This check is skipped
        // while the player is in dispatch.
        if ( this.PlayerMustFight_Contract.CheckForBlockingReasons(true) )
            this.ClearMustFightNodeAndContract( !FromPlayerCombat, "(Blocking B!)" );
        
        if ( this.PlayerMustFight_Contract.ParentNode.DefenseArmadas.Count <= 0 )
            this.ClearMustFightNodeAndContract( !FromPlayerCombat, "(No Defense Armadas!)" );
    }
}

/// <summary>
/// Note that this also happens on any machine that loads a save, auto-resolve or otherwise, so keep that in mind
/// </summary>
public void GeneralPerLoopCleanupOnAllMachines()
{
    // Fills in unset difficulties with defaults: LowerNormal for combat and Normal for strategy.
    if ( this.DifficultyCombat == null )
        this.DifficultyCombat = CombatDifficultyType.LowerNormal.GetData();
    if ( this.DifficultyStrategic == null )
        this.DifficultyStrategic = StrategicDifficultyType.Normal.GetData();
}

/// <summary>
/// Returns how many simulation loops to run this frame, never fewer than 1. Super fast-forward
/// outside combat gives 60. Otherwise the player's speed is multiplied by the combat speed during
/// combat. Observer mode outside combat and dispatch also multiplies speeds above 1 by 10, or by 6
/// at 80 and above. For example, speed 4 in observer mode gives 40, and speed 0.3 rounds to 0 and
/// is raised to 1.
/// </summary>
public int GetNumberOfSimLoopsToRun()
{
    float val = 1;
    if ( this.RemainingMonthsToSuperFastForwardAfterContract > 0 && World.Instance.CurrentCombat == null )
        val *= 60;
    else
    {
        val *= this.SimulationSpeedSetByPlayer;
        
        if ( this.CurrentCombat != null )
            val *= this.CombatSpeedRequestedByPlayer;
        
        //this is just a GAMEPLAY hack so as to make observer mode moderately more playable given that all combats are full speed
        if ( World.Instance.ObserverMode && !World.Instance.PlayerIsInDispatch && World.Instance.CurrentCombat == null )
        {
            if ( this.SimulationSpeedSetByPlayer > 1 )
            {
                if ( this.SimulationSpeedSetByPlayer < 80 )
                    val *= 10;
                else
                    val *= 6;
            }
        }
    }
    
    int result = Mathf.RoundToInt( val );
    if ( result < 1 )
        result = 1;
    
    return result;
}

public float GetGameDeltaTime(bool ConsiderSimulationSpeed )
{
    return GetGameDeltaTime(ConsiderSimulationSpeed, false);
}
/// <summary>
/// Speeds below 1 shrink the delta time, while speeds above 1 are handled by
/// GetNumberOfSimLoopsToRun instead. The animation flag applies both multipliers whatever their
/// value. The condition reads as (in combat and combat speed &lt; 1) or the flag.
/// </summary>
public float GetGameDeltaTime(bool ConsiderSimulationSpeed, bool AllowSpeedingUp_UseThisForAnimationsOnly)
{
    float val = Game.Instance.GameDeltaTime;
    if ( ConsiderSimulationSpeed )
    {
        if ( this.CurrentCombat != null && this.CombatSpeedRequestedByPlayer < 1 || AllowSpeedingUp_UseThisForAnimationsOnly )
            val *= this.CombatSpeedRequestedByPlayer;
        if ( this.SimulationSpeedSetByPlayer < 1 || AllowSpeedingUp_UseThisForAnimationsOnly )
            val *= this.SimulationSpeedSetByPlayer;
        if ( World.Instance.CurrentCombat != null )
        {
            float multiplierForStuff = 1;
            
            // While a turn's action display is running, delta time is slowed near both ends of it.
            // Under 0.15 remaining uses the remaining time directly; otherwise 2.5 minus the
            // remaining time is graded the same way. For example, 0.03 remaining gives 0.7, 2.46
            // remaining gives a value of 0.04 and so 0.7, and 1.0 remaining gives a value of 1.5
            // and leaves the multiplier at 1.
            if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0 )
            {
                if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn < 0.01f )
                    multiplierForStuff = 0.6f;
                else if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn < 0.05f )
                    multiplierForStuff = 0.7f;
                else if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn < 0.1f  )
                    multiplierForStuff = 0.8f;
                else if ( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn < 0.15f )
                    multiplierForStuff = 0.9f;
                else
                {
                    float value = 2.5f - World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn;
                    if ( value < 0.01f )
                        multiplierForStuff = 0.6f;
                    else if ( value < 0.05f )
                        multiplierForStuff = 0.7f;
                    else if ( value < 0.1f  )
                        multiplierForStuff = 0.8f;
                    else if ( value < 0.15f )
                        multiplierForStuff = 0.9f;
                }
            }
            val *= multiplierForStuff;
        }
        else
        {
            // Outside combat, the animation flag returns the raw delta times the loop count,
            // discarding the speed scaling above. Super fast-forward returns the raw delta.
            if ( AllowSpeedingUp_UseThisForAnimationsOnly )
                return Game.Instance.GameDeltaTime*this.GetNumberOfSimLoopsToRun();
            else if ( World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0 )
                return Game.Instance.GameDeltaTime;
        }
    }
    return val;
}

}
