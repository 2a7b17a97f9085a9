/*
 * Holds one action that a race is running: its static type data, an optional target node, a
 * countdown of months and a set of related values. These values drive the action's effects and
 * fill the placeholders in its text. Instances come from Create for live play or from
 * DeserializeFrom for loads, and both go through the private constructor that computes the
 * starting months and preloads images. Time moves through two entry points: DoActionMonthLogic
 * counts RemainingMonths down and applies ongoing monthly effects, while DoActionStepLogic sends
 * fleets and, once the count reaches zero, runs DoCompletionLogic and returns true so the caller
 * drops the action. DoActionStartLogic applies the one-time war reactions and bleats, GetIsValid
 * decides whether the action may start or continue, and the formatting methods turn the related
 * fields into display text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceAction
{
    /// <summary>
    /// Resolved from the RaceActionType in the constructor; only its Type is written out by
    /// SerializeTo, and the rest is rebuilt from that type on load.
    /// </summary>
    public RaceActionTypeData TypeData;
    /// <summary>
    /// Owning race. It is always assigned in the constructor, and nearly every method dereferences
    /// it without a null check, so an action cannot work detached from a race.
    /// </summary>
    public RaceState Race = null;
    /// <summary>
    /// Starts at no less than 3, is lowered by DoActionMonthLogic, and DoActionStepLogic treats any
    /// value at or below zero as finished.
    /// </summary>
    public int RemainingMonths;
    /// <summary>
    /// May be null. It is saved as the node's PrimaryKeyID, or -1 when null, and sabotage actions
    /// reassign it while they run.
    /// </summary>
    public MetaMapNode TargetNode;
    /// <summary>
    /// Value of World.Instance.SolarMonths when the action was created. The interval effects
    /// measure whole months since this value, and GetNeedsToWaitMoreBeforeAttacking compares
    /// against it.
    /// </summary>
    public float StartTime;
    public float EndTime;
    /// <summary>
    /// Guard that keeps DoCompletionLogic from applying its effects more than once for the same
    /// instance.
    /// </summary>
    public bool DidComplete = false;

    /// <summary>
    /// The Related* fields feed the placeholders in Helper_GetFormattedActionString. Completion and
    /// monthly logic overwrite some of them, for example RelatedDiseaseType after an infection and
    /// RelatedInt with the number of stolen techs.
    /// </summary>
    public ShipType RelatedShipType;
    public RaceType RelatedRaceType;
    public TechType RelatedTechType;
    public NodeBuildingType RelatedBuildingType;
    public DiseaseType RelatedDiseaseType;
    public int RelatedInt;
    /// <summary>
    /// Shown as placeholder {8}. It is only read from saves at version _53_RaceActionRelatedInt2 or
    /// later, so older saves leave it at 0.
    /// </summary>
    public int RelatedInt2;
    public ThoraxianHiveQueenMood RelatedHiveQueenMood;

    public delegate void ProcessorDelegate( RaceAction Item );

    /// <summary>
    /// Race and TypeData must be assigned before SetStartingRemainingMonths runs, because that
    /// method reads both. StartTime is left at its default here; callers set it afterwards.
    /// </summary>
    private RaceAction( RaceState Race, RaceActionType Type )
    {
        this.Race = Race;
        TypeData = Type.GetData();
        RemainingMonths = SetStartingRemainingMonths();
        PreloadAllImages();
    }

    /** Do not use during network load */
    public static RaceAction Create(RaceState Race, RaceActionType Type)
    {
        // The object initializer runs after the constructor, so StartTime is stamped with the
        // current solar month only for newly created actions. DeserializeFrom reads StartTime from
        // the buffer instead.
        return new RaceAction( Race, Type ) { StartTime = World.Instance.SolarMonths };
    }

    /// <summary>
    /// Writes 13 values in a fixed order that DeserializeFrom reads back item for item. RelatedInt2
    /// is written last so the reader can skip it for saves older than that field. Any new field has
    /// to be appended at the end in both methods, together with a version check.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // Enums are written as their int values, so renumbering any of these enums would change
        // what old saves load as.
        Buffer.AddItem( (int)TypeData.Type )
            .AddItem( RemainingMonths )
            .AddItem( TargetNode == null ? -1 : TargetNode.PrimaryKeyID )
            .AddItem( StartTime )
            .AddItem( EndTime )
            .AddItem( (int)RelatedShipType )
            .AddItem( (int)RelatedRaceType )
            .AddItem( (int)RelatedTechType )
            .AddItem( (int)RelatedBuildingType )
            .AddItem( (int)RelatedDiseaseType )
            .AddItem( RelatedInt )
            .AddItem( (int)RelatedHiveQueenMood )
            .AddItem( RelatedInt2 );
    }

    /// <summary>
    /// Builds the action through the private constructor, which computes a fresh RemainingMonths
    /// and preloads images. The saved values then overwrite the computed RemainingMonths, and the
    /// reads follow the same order SerializeTo wrote them in.
    /// </summary>
    public static RaceAction DeserializeFrom(RaceState Race, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        RaceActionType type = (RaceActionType)InputBuffer.ReadInt32();
        RaceAction result = new RaceAction(Race, type);
        result.RemainingMonths = InputBuffer.ReadInt32();
        // The -1 that SerializeTo writes for a missing target is passed straight to the node
        // lookup.
        result.TargetNode = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
        result.StartTime = InputBuffer.ReadFloat();
        result.EndTime = InputBuffer.ReadFloat();
        result.RelatedShipType = (ShipType)InputBuffer.ReadInt32();
        result.RelatedRaceType = (RaceType)InputBuffer.ReadInt32();
        result.RelatedTechType = (TechType)InputBuffer.ReadInt32();
        result.RelatedBuildingType = (NodeBuildingType)InputBuffer.ReadInt32();
        result.RelatedDiseaseType = (DiseaseType)InputBuffer.ReadInt32();
        result.RelatedInt = InputBuffer.ReadInt32();
        result.RelatedHiveQueenMood = (ThoraxianHiveQueenMood)InputBuffer.ReadInt32();

        // Saves made before this version end after RelatedHiveQueenMood, so reading another int
        // there would consume data that belongs to the next record.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._53_RaceActionRelatedInt2 )
            result.RelatedInt2 = InputBuffer.ReadInt32();

        result.PreloadAllImages();

        return result;
    }



    /// <summary>
    /// Forwards to the type data, which holds the images for this action type.
    /// </summary>
    public void PreloadAllImages()
    {
        TypeData.PreloadAllImages();
    }

    /// <summary>
    /// The game seconds left until this action completes, for display only. A month lasts 20
    /// seconds of game time.
    /// </summary>
    public int GetSecondsToTargetDisplayOnly()
    {
        // For example, 12 remaining months displays as 240 seconds.
        return RemainingMonths * 20;
    }

    /// <summary>
    /// Computes the starting countdown. It begins with the type's base months. For construction
    /// types it replaces that with the world's manufacturing-adjusted months for this race's techs,
    /// passing the base rounded to an int. It then divides by 0.1, which scales the value by ten,
    /// rounds up, and clamps to at least 3. For example, a base of 2.25 for a non-construction type
    /// gives about 22.5, which rounds up to 23. A base of 0.05 gives 0.5, which rounds up to 1 and
    /// is then raised to 3.
    /// </summary>
    private int SetStartingRemainingMonths()
    {
        float monthsFloat = TypeData.BaseMonthsToComplete;
        if ( TypeData.ConstructsThisType != MetaMapNodeType.None )
            monthsFloat = World.Instance.GetManufacturingEffectiveMonths( Mathf.RoundToInt( monthsFloat ), Race.ResearchedTechs, Race.TypeData.Type );

        monthsFloat /= 0.1f;
        
        int monthsInt = Mathf.CeilToInt( monthsFloat );

        if ( monthsInt < 3 )
            monthsInt = 3;

        return monthsInt;
    }

    /// <summary>
    /// Answers whether the action may start, or keep running when IsAlreadyInProgress is true. The
    /// checks run in a fixed order and several return early, so moving one changes which later
    /// checks still apply.
    /// </summary>
    public bool GetIsValid(bool IsAlreadyInProgress)
    {
        // A race that is not spacefaring may only run these two types; for them the method returns
        // true without any of the checks below.
        if(!Race.IsSpacefaring )
        {
            switch( TypeData.Type )
            {
                case RaceActionType.DevelopSpacefaringTechnology:
                case RaceActionType.SendSpyProbesToSpacefaringPlanets:
                    return true;
                default:
                    return false;
            }
        }

        if ( !TypeData.GetIsValid( Race, IsAlreadyInProgress ) )
            return false;
        
        // In-progress actions of this kind stay valid as long as the race still owns at least one
        // of the required planet types, or when no types are listed. They skip the choice weight,
        // attack and per-type checks that follow.
        if ( IsAlreadyInProgress && TypeData.NeverStopsUnlessLosesAllRequiredPlanetTypes )
        {
            if ( TypeData.RequiresPlanetType.Count > 0 )
            {
                bool anyValid = false;
                for( int i = 0; i < TypeData.RequiresPlanetType.Count; i++ )
                {
                    if ( Race.GetHasPlanetOfType( TypeData.RequiresPlanetType[i] ) )
                    {
                        anyValid = true;
                        break;
                    }
                }
                if ( !anyValid )
                    return false;
            }

            return true;
        }

        // Building out of a moon needs an owned planet with an UncolonizedMoons stockpile.
        // DoCompletionLogic looks that planet up again and uses it up.
        if (TypeData.ConstructsOutOfMoon != MetaMapNodeType.None )
        {
            MetaMapNode node = Race.GetPlanetWithResource( StockpileItemType.UncolonizedMoons );
            if (node == null)
                return false;
        }

        // This comes after the moon check, so an in-progress action of this kind ends once no moon
        // remains and otherwise skips the remaining checks.
        if ( IsAlreadyInProgress && TypeData.NeverStopsUnlessHasNoMoons )
            return true;
        
        if ( TypeData.GetChoiceWeight( Race, true, true ) <= 0 )
            return false;

        // Attacks need a target with an owner state, and that owner must not be a race this race
        // is required to stay friendly towards.
        if ( TypeData.IsAttackAction)
        {
            if ( TargetNode == null )
                return false;
            if ( TargetNode.Owner == null || TargetNode.Owner.State == null )
                return false;
            if ( Race.GetMustBeFriendlyTowards( TargetNode.Owner.Type ) )
                return false;
        }

        float numberOfThoraxians;
        float numberOfBurlust;
        switch( TypeData.Type )
        {
            case RaceActionType.ResearchNewShipTechnology:
                return false;
            case RaceActionType.EvuckInfectEnemyPlanet:
                if ( TargetNode == null || TargetNode.CurrentDisease != DiseaseType.None )
                    return false;
                break;
            case RaceActionType.EvuckTechnologySpyProbes:
                return false;

            case RaceActionType.HarvestSpaceJunk:
                break;
            case RaceActionType.Privateering:
            case RaceActionType.ReinvestmentPeriod:
                // Despite the variable's name, this holds the lowest Economic value of any planet
                // the race owns. The action stays valid only while some planet is below zero. The
                // Medical, Environmental and PublicOrder cases below follow the same rule for
                // their own bars.
                numberOfThoraxians = Race.GetLowestOfAnyPlanet( RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                if ( numberOfThoraxians >= 0 )
                    return false;
                break;
            case RaceActionType.MassDieOff:
            case RaceActionType.ChopShopping:
            case RaceActionType.SwordsToNeedles:
                numberOfThoraxians = Race.GetLowestOfAnyPlanet( RCIBarType.Medical, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                if ( numberOfThoraxians >= 0 )
                    return false;
                
                break;
            case RaceActionType.GreenRevolution:
                numberOfBurlust = Race.GetLowestOfAnyPlanet( RCIBarType.Environmental, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                if ( numberOfBurlust >= 0 )
                    return false;
                break;
            case RaceActionType.MartialLaw:
                numberOfBurlust = Race.GetLowestOfAnyPlanet( RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                if ( numberOfBurlust >= 0 )
                    return false;
                break;
            case RaceActionType.Andor_SendInAssistance:
                // Assistance is only valid while the target's wellbeing multiplier is below 0.5.
                if ( TargetNode.GetWellbeingMultiplier() >= 0.5f )
                    return false;
                break;

            // These types add no extra condition and fall through to the final true.
            case RaceActionType.DeprecatedDoNotRemove_GrantShipTechnology:
            case RaceActionType.DeprecatedDoNotRemove_ReceiveNewShipTechnology:
            case RaceActionType.DeprecatedDoNotRemove_ResearchNewFleetTechnologyLevel:
            case RaceActionType.BecomeSpacefaringViaSmuggling:
            case RaceActionType.DeprecatedDoNotRemove_ReceiveSmuggledShipTechnology:
            case RaceActionType.Quarantine:
            case RaceActionType.Antivirus:
            case RaceActionType.BoarineRegentDiesFromOldAge:
                break;
        }

        return true;
    }

    /** Returns true to remove us as an action upon return of this method */
    public bool DoActionStepLogic( float effectiveDeltaTime )
    {
        // Each step stamps the current solar month into both races' MonthMostRecentlyAtWarWithRace
        // maps, keyed by the other race.
        if ( TypeData.IsAttackAction && TargetNode != null && TargetNode.Owner.Type != Race.TypeData.Type )
        {
            Race.MonthMostRecentlyAtWarWithRace[TargetNode.Owner.Type] = World.Instance.SolarMonths;
            TargetNode.Owner.State.MonthMostRecentlyAtWarWithRace[Race.TypeData.Type] = World.Instance.SolarMonths;
        }

        // Actions that never progress return false before the fleet dispatch and completion, so
        // this method never removes them.
        if( TypeData.NeverProgresses )
            return false;

        //take all attack fleets and send them at their target - important that this go before the half way point
        if ( TypeData.SendsShipsAtTarget && !GetNeedsToWaitMoreBeforeAttacking() )
        {
            //first, any rogue attack fleets that aren't going anywhere should be sent at the location
            for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
            {
                // First pass: send idle fleet nodes owned by this race at the target. A node
                // qualifies only when it has an armada, its first armada's priority allows attack
                // duty, and it has no destination yet.
                MetaMapNode node = World.Instance.AllMetaMapNodes[i];
                if ( !node.TypeData.IsFleetNode )
                    continue;
                if ( node.Owner.Type != Race.TypeData.Type )
                    continue;
                if ( node.DefenseArmadas.Count <= 0 )
                    continue;
                if( !node.DefenseArmadas[0].GetPriority( node ).GetData().AvailableForAttackDuty )
                    continue;
                if ( node.Destination != null )
                    continue;
                node.SetDestination( TargetNode );
            }

            //now all that are defending will be converted into attack fleets and sent out there
            for(int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
            {
                // Second pass: each owned dockable keeps PreferredDefenseFleetSize armadas at
                // home, or none during Burlust turmoil. Every armada above that count is moved one
                // at a time from index 0 into a new AttackFleet node aimed at the target. For
                // example, a node with 5 armadas and a preferred size of 2 spawns 3 attack fleets.
                MetaMapNode node = World.Instance.AllMetaMapNodes[i];
                if ( !node.TypeData.IsDockableNode )
                    continue;
                if ( node.Owner.Type != Race.TypeData.Type )
                    continue;
                int fleetSizeFinal = node.TypeData.PreferredDefenseFleetSize;
                if ( Race.RemainingMonthsOfBurlustTurmoil > 0 )
                    fleetSizeFinal = 0;
                // Nodes holding fewer armadas than they keep are skipped. A node holding exactly
                // that many passes this check, but the loop below then moves nothing.
                if ( node.DefenseArmadas.Count <= 0 || node.DefenseArmadas.Count < fleetSizeFinal )
                    continue;
                while ( node.DefenseArmadas.Count > 0 && node.DefenseArmadas.Count > fleetSizeFinal )
                {
                    MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, node.Location, node.Owner );
                    newNode.SetDestination( TargetNode );
                    newNode.AddDefenseArmada( node.DefenseArmadas[0] );
                    node.DefenseArmadas.RemoveAt(0);
                }
            }
        }

        switch ( TypeData.Type )
        {
            // Each step the sabotage target is refreshed to the race's current intrusive
            // installation. The action asks to be removed when no installation remains or when the
            // race has no picket or raid armada, and it only sends a ship when none is already on
            // its way.
            case RaceActionType.SabotageIntrusiveSpaceInstallation:
                {
                    //See if there's any to attack
                    MetaMapNode node = Race.FindIntrusiveSpaceInstallation();
                    if ( node == null )
                        return true; //they no longer exist, bail out
                    this.TargetNode = node;
                    RelatedRaceType = TargetNode.Owner.Type;

                    //Do we have anything to do the attack?
                    MetaMapNode picketOrRaidArmada = Race.GetPicketOrRaidArmada();
                    if ( picketOrRaidArmada == null )
                        return true;

                    //Do we have anyone already attacking?
                    if ( !Race.GetAmSendingShipAfterIntrusiveSpaceInstallation() )
                        Race.SendPicketOrRaidShipAfterIntrusiveSpaceInstallation();
                }
                break;
        }

        // Completion waits until the monthly countdown has reached zero.
        if ( RemainingMonths > 0 )
            return false;

        //do not remove this!!! it is marked obsolete because it needs to stay, but forces us to jump through hoops to stay this way.  Also do not remove the #pragma lines around this...
#pragma warning disable 618
        if ( TypeData.Type == RaceActionType.DevelopSpacefaringTechnology )
            Race.DoGainedSpacefaringLogic( false, true, false );

#pragma warning restore 618

        DoCompletionLogic();
        return true;
    }

    /// <summary>
    /// Applies the completion effects. The construction, moon and AOE blocks each depend on their
    /// own type data field, so one action type can trigger several of them, and the per-type switch
    /// runs after them.
    /// </summary>
    public void DoCompletionLogic()
    {
        if ( DidComplete )
            return;
        DidComplete = true;

        if (TypeData.ConstructsThisType != MetaMapNodeType.None )
        {
            //Send a mining barge out
            MetaMapNode node = Race.GetMostCompatibleOwnedPlanet();
            if ( node != null )
            {
                MetaMapNode sentFleet = node.GetNearbyNodeToBuildNewOutpost();
                if ( sentFleet != null )
                {
                    MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.OutpostBuildingFleet, node.Location, node.Owner );
                    newNode.SetDestination( sentFleet );
                    newNode.OutpostTypeToConstruct = TypeData.ConstructsThisType;
                    newNode.AddDefenseArmada( Race.CreateNewRaceArmada() );
                }
            }
        }

        if ( TypeData.ConstructsOutOfMoon != MetaMapNodeType.None )
        {
            // One moon is taken from that planet's stockpile, and a node of the
            // ConstructsOutOfMoon type is spawned there and sent at TargetNode.
            MetaMapNode node = Race.GetPlanetWithResource( StockpileItemType.UncolonizedMoons );
            if ( node != null )
            {
                node.Stockpile[StockpileItemType.UncolonizedMoons] = node.Stockpile[StockpileItemType.UncolonizedMoons] - 1;
                MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly( TypeData.ConstructsOutOfMoon, node.Location, node.Owner );
                newNode.SetDestination( TargetNode );
            }
        }

        // The value is used as the radius for destroying all nodes around the race's most
        // compatible planet. The gas giant notification fires before the destruction.
        if ( TypeData.DoesMetaMapAOEOnCompletion > 0 )
        {
            MetaMapNode node = Race.GetMostCompatibleOwnedPlanet();
            if ( node != null )
            {
                if ( TypeData.Type == RaceActionType.EvuckGasGiantIgnition )
                    NotificationTypeData.Hook_GasGiantBoom( node );
                    
                node.DestroyAllNodesWithin( TypeData.DoesMetaMapAOEOnCompletion );
            }
        }

        switch ( TypeData.Type )
        {
            case RaceActionType.EvuckInfectEnemyPlanet:
                if ( TargetNode != null )
                    RelatedDiseaseType = TargetNode.InfectWithRandomEligibleDisease();
                break;
            case RaceActionType.EvuckTechnologySpyProbes:
                {
                    // Steals from the target owner with a random factor between 0.25 and 0.5, and
                    // stores the number of techs learned for placeholder {3}.
                    int numberOfTechsLearned = Race.StealTechsFrom( TargetNode.Owner.Type, Configuration.PermanentRandom.NextFloat( 0.25f, 0.5f ) );
                    RelatedInt = numberOfTechsLearned;
                }
                break;
        }
    }

    /// <summary>
    /// Lowers the countdown and applies the ongoing effects for one month. Month is the world month
    /// and is used only for the pirate base interval. Once RemainingMonths is zero, no monthly
    /// effects happen until DoActionStepLogic completes the action.
    /// </summary>
    public void DoActionMonthLogic(int Month)
    {
        if ( RemainingMonths <= 0 )
            return;

        //do not remove this!!! it is marked obsolete because it needs to stay, but forces us to jump through hoops to stay this way.  Also do not remove the #pragma lines around this...
        bool becomeTwiceAsStrategicToFinish = false;
#pragma warning disable 618
        // Developing spacefaring tech speeds up in two situations: when at most one race is
        // spacefaring after 1800 game seconds, or when any race visited owns 4 or more planets. In
        // either case the countdown drops by 40 months at once, for example from 100 to 60, with a
        // floor of 0.
        if ( TypeData.Type == RaceActionType.DevelopSpacefaringTechnology )
        {
            if ( World.Instance.GetNumberOfSpacefaringRaces() <= 1 && World.Instance.GetGameSecond() >= 1800 )
                becomeTwiceAsStrategicToFinish = true;
            else
            {
                int highestNumberOfPlanetsOwned = 0;
                // The delegate records the largest planet count among the races it visits.
                World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
                {
                    int numberOfOwnedPlanets = race.GetNumberOfOwnedPlanets();
                    if ( numberOfOwnedPlanets > highestNumberOfPlanetsOwned )
                        highestNumberOfPlanetsOwned = numberOfOwnedPlanets;
                } );

                if ( highestNumberOfPlanetsOwned >= 4 )
                    becomeTwiceAsStrategicToFinish = true;
            }
        }
#pragma warning restore 618

        if ( becomeTwiceAsStrategicToFinish )
        {
            RemainingMonths -= 40;
            if ( RemainingMonths < 0 )
                RemainingMonths = 0;
        }
        else
            RemainingMonths--;

        //if something is sounding threatening then all other races don't like it
        for( int i = 0; i < World.Instance.Races.Count; i++ )
        {
            RaceState race = World.Instance.Races[i];
            if ( race.TypeData.Type == RaceType.None || race.TypeData.Type == Race.TypeData.Type )
                continue;

            if ( race.GetNumberOfOwnedPlanets() <= 0 )
                continue;
            
            float attitude = Race.GetAttitude( race.TypeData.Type );
            if ( attitude <= -100 )
                continue;

            switch ( TypeData.Type )
            {
                case RaceActionType.EvuckGasGiantIgnition:
                    race.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.GasGiantIgnitionAttempt, 2.2f );
                    break;
            }
        }

        // Each other race shifts its attitude towards this race by 0.1 per month. Races with
        // InvertedPity always use the inverted factor, even towards a race marked NobodyPitiesMe.
        // Other races add pity only when this race is not marked NobodyPitiesMe.
        if ( TypeData.CausesPity )
        {
            for ( int i = 0; i < World.Instance.Races.Count; i++ )
            {
                RaceState race = World.Instance.Races[i];
                if ( race == Race )
                    continue;
                if (race.TypeData.InvertedPity)
                    race.ShiftAttitude(Race.TypeData.Type, AttitudeFactorType.InvertedPity, 0.1f);
                else if( !Race.TypeData.NobodyPitiesMe )
                    race.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.Pity, 0.1f );
            }
        }

        // The nonzero check prevents a modulo by zero. A base is added on every multiple of the
        // interval and also in the month that leaves 1 remaining. For example, an interval of 6
        // adds bases at months 6, 12 and so on, plus one near the end.
        if ( TypeData.AddsPirateBaseEveryXMonths != 0 && ( Month % TypeData.AddsPirateBaseEveryXMonths == 0 || RemainingMonths == 1 ) )
            World.Instance.AddNewPirateBase( Race.TypeData.Type, RaceActionType.PirateBaseFormed_PiraticalExodus );
        
        // While an attack runs, both sides lose 0.1 attitude towards each other every month.
        if ( TypeData.IsAttackAction && TargetNode != null && TargetNode.Owner != Race.TypeData && TargetNode.Owner.Type != RaceType.None )
        {
            TargetNode.Owner.State.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.War, 0.1f );
            Race.ShiftAttitude( TargetNode.Owner.Type, AttitudeFactorType.War, 0.1f );
        }

        switch ( TypeData.Type )
        {
            // Each month, space junk drops by 5 per planet with a floor of 0. The armada timers
            // also shrink by one but never go below 1, so this action never finishes them. Planets
            // without junk return early and skip the timer part too.
            case RaceActionType.HarvestSpaceJunk:
                Race.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.SpaceJunkBuildup <= 0 )
                        return;
                    planet.SpaceJunkBuildup -= 5;
                    if ( planet.SpaceJunkBuildup < 0 )
                        planet.SpaceJunkBuildup = 0;

                    //do not remove this!!! it is marked obsolete because it needs to stay, but forces us to jump through hoops to stay this way.  Also do not remove the #pragma lines around this...
#pragma warning disable 618
                    if( planet.ArmadaImprovementMonthsRemaining > 0 )
                    {
                        planet.ArmadaImprovementMonthsRemaining--;
                        if ( planet.ArmadaImprovementMonthsRemaining < 1 )
                            planet.ArmadaImprovementMonthsRemaining = 1;
                    }
#pragma warning restore 618

                    if ( planet.ArmadaConstructionMonthsRemaining > 0 )
                    {
                        planet.ArmadaConstructionMonthsRemaining--;
                        if ( planet.ArmadaConstructionMonthsRemaining < 1 )
                            planet.ArmadaConstructionMonthsRemaining = 1;
                    }
                } );
                break;
            // The interval starts at 6 months. Every dockable with a positive construction
            // multiplier lowers it by 1, or by 0.5 when its event makes the outpost half as
            // effective, and the result is clamped to at least 1 and rounded up. For example,
            // three normal dockables and one halved one give 2.5, which rounds up to 3, so every
            // planet gains +1 Economic every third month since the start, counting month 0.
            case RaceActionType.ReinvestmentPeriod:
                {
                    float monthInterval = 6;
                    Race.DoForDockables( delegate ( MetaMapNode node )
                    {
                        if ( node.GetDefenseShipConstructionMultiplier(false) <= 0 )
                            return;
                        if ( node.CurrentEvent != null && node.CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective )
                            monthInterval -= 0.5f;
                        else
                            monthInterval--;
                    } );
                    if ( monthInterval < 1 )
                        monthInterval = 1;

                    int solarMonthsSinceStart = Mathf.FloorToInt( World.Instance.SolarMonths ) - Mathf.FloorToInt( StartTime );
                    if ( solarMonthsSinceStart % Mathf.CeilToInt( monthInterval ) == 0 )
                    {
                        Race.DoForPlanets( delegate ( MetaMapNode planet )
                        {
                            planet.ShiftRCIValue( RCIBarType.Economic, 1 );
                    } );
                    }
                }
                break;
            // Every 3 months for MassDieOff and every 4 for ChopShopping, counted from the start
            // month, each planet gains +1 Medical.
            case RaceActionType.MassDieOff:
            case RaceActionType.ChopShopping:
                {
                    int intervalInSolarMonths;
                    if ( TypeData.Type == RaceActionType.MassDieOff )
                        intervalInSolarMonths = 3;
                    else
                        intervalInSolarMonths = 4;
                    int solarMonthsSinceStart = Mathf.FloorToInt( World.Instance.SolarMonths ) - Mathf.FloorToInt( StartTime );
                    if ( solarMonthsSinceStart % intervalInSolarMonths == 0 )
                    {
                        Race.DoForPlanets( delegate ( MetaMapNode planet )
                        {
                            planet.ShiftRCIValue( RCIBarType.Medical, 1 );
                        } );
                    }
                }
                break;
            // Each month, every planet with at least 10 ground soldiers turns 10 of them into
            // civilians and gains +3 Medical. Planets with fewer than 10 are left unchanged.
            case RaceActionType.SwordsToNeedles:
                Race.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.Population[ProfessionType.GroundSoldiers] < 10 )
                        return;
                    planet.Population[ProfessionType.GroundSoldiers] -= 10;
                    planet.Population[ProfessionType.Civilians] += 10;
                    planet.ShiftRCIValue( RCIBarType.Medical, 3 );
                } );
                break;
            // Uses the same dockable-based interval rule as ReinvestmentPeriod, but raises the
            // Environmental bar.
            case RaceActionType.GreenRevolution:
                {
                    float monthInterval = 6;
                    Race.DoForDockables( delegate ( MetaMapNode node )
                    {
                        if ( node.GetDefenseShipConstructionMultiplier( false ) <= 0 )
                            return;
                        if ( node.CurrentEvent != null && node.CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective )
                            monthInterval -= 0.5f;
                        else
                            monthInterval--;
                    } );
                    if ( monthInterval < 1 )
                        monthInterval = 1;

                    int solarMonthsSinceStart = Mathf.FloorToInt( World.Instance.SolarMonths ) - Mathf.FloorToInt( StartTime );
                    if ( solarMonthsSinceStart % Mathf.CeilToInt( monthInterval ) == 0 )
                    {
                        Race.DoForPlanets( delegate ( MetaMapNode planet )
                        {
                            planet.ShiftRCIValue( RCIBarType.Environmental, 1 );
                        } );
                    }
                }
                break;
            // Every 60 months since the start, including month 0, each planet with negative public
            // order loses up to 20 ground soldiers and gains +20 public order. A pirate base is
            // added for each such planet whose owner has IsNotPiratical set to false.
            case RaceActionType.MartialLaw:
                {
                    int intervalInSolarMonths = Mathf.CeilToInt( 60f );
                    int solarMonthsSinceStart = Mathf.FloorToInt( World.Instance.SolarMonths ) - Mathf.FloorToInt( StartTime );
                    if ( solarMonthsSinceStart % intervalInSolarMonths == 0 )
                    {
                        Race.DoForPlanets( delegate ( MetaMapNode planet )
                        {
                            if ( planet.GetRCIImpact( RCIBarType.PublicOrder ) >= 0 )
                                return;
                            int pop = planet.Population[ProfessionType.GroundSoldiers];
                            if ( pop > 20 )
                                pop = 20;
                            planet.KillPopulation( ProfessionType.GroundSoldiers, pop );
                            planet.ShiftRCIValue( RCIBarType.PublicOrder, 20 );
                            if( !planet.Owner.IsNotPiratical )
                                World.Instance.AddNewPirateBase( Race.TypeData.Type, RaceActionType.PirateBaseFormed_MartialLaw );
                        } );
                    }
                }
                break;
            case RaceActionType.Andor_SendInAssistance:
                {
                    RCIBarType lowestBar = RCIBarType.None;
                    // Picks the worst bar between Economic and Length, not counting
                    // that bar itself. Ties keep the earlier bar.
                    for(RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++ )
                    {
                        if ( lowestBar == RCIBarType.None || TargetNode.GetRCIImpact( bar ) < TargetNode.GetRCIImpact( lowestBar ) )
                            lowestBar = bar;
                    }
                    // The target owner's reaction depends on its race: Peltian and Skylaxian gain
                    // 2 gratitude, Boarine, Burlust and Evuck gain 2 resentment, and any other
                    // race gains 1 gratitude.
                    TargetNode.ShiftRCIValue( lowestBar, 1 ); //they're just SO GOOD that they make it up 1 bar, hard-coded power!

                    Race.ShiftAttitude( TargetNode.Owner.Type, AttitudeFactorType.HappyToAssist, 2 );
                    switch ( TargetNode.Owner.Type )
                    {
                        case RaceType.Peltian:
                        case RaceType.Skylaxian:
                            TargetNode.Owner.State.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.GratefulForAssistance, 2 );
                            break;
                        case RaceType.Boarine:
                        case RaceType.Burlust:
                        case RaceType.Evuck:
                            TargetNode.Owner.State.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.ResentfulOfAssistance, 2 );
                            break;
                        default:
                            TargetNode.Owner.State.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.GratefulForAssistance, 1 );
                            break;
                    }
                }
                break;
            case RaceActionType.Andor_SpreadFederationPropaganda:
                // A planet is skipped only when its owner is not RelatedRaceType and also likes
                // this race less than 50. Each month a processed planet loses one demonstrator and
                // turns one insurgent into a demonstrator. Because the steps run in that order, a
                // planet with 0 demonstrators and 1 insurgent ends with 1 demonstrator and no
                // insurgents.
                World.Instance.DoForPlanetsMeeting( null, delegate ( MetaMapNode planet )
                {
                    if ( planet.Owner != RelatedRaceType.GetData() && planet.Owner.State.GetAttitude(Race.TypeData.Type) < 50 )
                        return;

                    if(planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] >= 1)
                        planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] = planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] - 1;
                    if ( planet.Stockpile[StockpileItemType.AntiFederationInsurgents] >= 1 )
                    {
                        planet.Stockpile[StockpileItemType.AntiFederationInsurgents] = planet.Stockpile[StockpileItemType.AntiFederationInsurgents] - 1;
                        planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] = planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] + 1;
                    }
                } );
                break;
            case RaceActionType.BurlustSpreadHate:
                // Each race that likes this race at 10 or more has its attitude pushed down
                // towards every race this race dislikes below -50. The step is 0.1 times the
                // dislike divided by 100, rounded up; for example, a dislike of -200 gives 0.2.
                Race.DoForRaces( delegate ( RaceState OtherRace1 )
                {
                    if ( OtherRace1 != Race && OtherRace1.GetAttitude(Race.TypeData.Type) >= 10 )
                    {
                        Race.DoForRaces( delegate ( RaceState OtherRace2 )
                        {
                            if ( OtherRace2 != Race && OtherRace1 != Race && Race.GetAttitude( OtherRace2.TypeData.Type ) < -50 )
                            {
                                float amountToGain = 0.1f * Mathf.CeilToInt( -Race.GetAttitude( OtherRace2.TypeData.Type ) / 100 );
                                OtherRace1.ShiftAttitude( OtherRace2.TypeData.Type, AttitudeFactorType.HateSpreadFromBurlusts, amountToGain );
                            }
                        } );
                    }
                } );
                break;
            // This mirrors hate spreading. Races that like this race at 10 or more warm towards
            // each race this race likes above 50, by 0.1 per started hundred of that liking; for
            // example, 200 gives 0.2.
            case RaceActionType.AndorSpreadLove:
                Race.DoForRaces( delegate ( RaceState OtherRace1 )
                {
                    if ( OtherRace1 != Race && OtherRace1.GetAttitude(Race.TypeData.Type) >= 10 )
                    {
                        Race.DoForRaces( delegate ( RaceState OtherRace2 )
                        {
                            if ( OtherRace2 != Race && OtherRace1 != Race && Race.GetAttitude( OtherRace2.TypeData.Type ) > 50 )
                            {
                                float amountToGain = 0.1f * Mathf.CeilToInt( Race.GetAttitude( OtherRace2.TypeData.Type ) / 100 );
                                OtherRace1.ShiftAttitude( OtherRace2.TypeData.Type, AttitudeFactorType.LoveSpreadFromAndors, amountToGain );
                            }
                        } );
                    }
                } );
                break;
            case RaceActionType.EvuckSpreadMistrust:
                // Negative influence raises the step to 0.1 per hundred, rounded up, so an
                // influence of -300 gives 0.3. An influence of zero or above gives 0.1, and the
                // result never drops below 0.1.
                float amountToGain = 0.1f * ( Race.Influence < 0 ? Mathf.CeilToInt( -Race.Influence / 100 ) : 1 );
                if ( amountToGain < 0.1f )
                    amountToGain = 0.1f;
                    

                Race.DoForRaces( delegate ( RaceState OtherRace1 )
                {
                    // Only races outside the Federation that like this race at 10 or more are
                    // affected. Each gains mistrust influence and cools towards every Federation
                    // member by the same amount.
                    if(OtherRace1 != Race && OtherRace1.CurrentAlliance != AllianceType.Federation && OtherRace1.GetAttitude( Race.TypeData.Type ) >= 10 )
                    {
                        OtherRace1.ShiftInfluence( InfluenceFactorType.MistrustSpreadFromEvucks, amountToGain );
                        Race.DoForRaces( delegate ( RaceState OtherRace2 )
                        {
                            if ( OtherRace2 != Race && OtherRace1 != Race && OtherRace2.CurrentAlliance == AllianceType.Federation )
                            {
                                OtherRace1.ShiftAttitude( OtherRace2.TypeData.Type, AttitudeFactorType.MistrustSpreadFromEvucks, amountToGain );
                            }
                        } );
                    }
                } );
                break;
            case RaceActionType.ThoraxianSpreadFear:
                Race.DoForRaces( delegate ( RaceState OtherRace1 )
                {
                    float otherRaceToUsAttitude = OtherRace1.GetAttitude( Race.TypeData.Type );
                    // The step grows by 0.1 for every 50 points of dislike towards this race, for
                    // example 0.2 at -100, with a minimum of 0.1. There is no liking threshold:
                    // every race outside the Federation other than Burlust is affected.
                    float fearAmountToGain = 0.1f * ( otherRaceToUsAttitude < 0 ? Mathf.CeilToInt( -otherRaceToUsAttitude / 50 ) : 1 );
                    if ( fearAmountToGain < 0.1f )
                        fearAmountToGain = 0.1f;
                    
                    if ( OtherRace1 != Race && OtherRace1.CurrentAlliance != AllianceType.Federation && OtherRace1.TypeData.Type != RaceType.Burlust )
                    {
                        OtherRace1.ShiftInfluence( InfluenceFactorType.FearSpreadFromThoraxians, fearAmountToGain );
                        Race.DoForRaces( delegate ( RaceState OtherRace2 )
                        {
                            if ( OtherRace2 != Race && OtherRace1 != Race && OtherRace2.CurrentAlliance == AllianceType.Federation )
                            {
                                OtherRace1.ShiftAttitude( OtherRace2.TypeData.Type, AttitudeFactorType.FearSpreadFromThoraxians, fearAmountToGain );
                            }
                        } );
                    }
                } );
                break;
            case RaceActionType.PeltianSpreadCalm:
                // There is no declaration here because switch sections share one scope, so this
                // reuses the amountToGain local from the EvuckSpreadMistrust case. Positive
                // influence gives 0.05 per 300, rounded up, so 600 gives 0.1; otherwise the step
                // is 0.05.
                amountToGain = 0.05f * ( Race.Influence > 0 ? Mathf.CeilToInt( Race.Influence / 300 ) : 1 );
                if ( amountToGain < 0.05f )
                    amountToGain = 0.05f;
                Race.DoForRaces( delegate ( RaceState OtherRace1 )
                {
                    if ( OtherRace1 != Race && OtherRace1.CurrentAlliance != AllianceType.Federation && OtherRace1.GetAttitude( Race.TypeData.Type ) >= 10 )
                    {
                        OtherRace1.ShiftInfluence( InfluenceFactorType.CalmSpreadFromPeltians, amountToGain );
                        Race.DoForRaces( delegate ( RaceState OtherRace2 )
                        {
                            if ( OtherRace2 != Race && OtherRace1 != Race && OtherRace2.CurrentAlliance == AllianceType.Federation )
                            {
                                OtherRace1.ShiftAttitude( OtherRace2.TypeData.Type, AttitudeFactorType.CalmSpreadFromPeltians, amountToGain );
                            }
                        } );
                    }
                } );
                break;
            case RaceActionType.SkylaxianSpreadScience:
            case RaceActionType.AcutianSpreadIndustry:
            case RaceActionType.BoarineSpreadDefenses:
                // Only races in an alliance spread buildings, and only to members of the same
                // alliance where both sides' attitude is at least 10. Each month every such planet
                // gains one building until it reaches MaxPerPlanet. The owner's cached stats are
                // recalculated after every addition.
                if ( Race.CurrentAlliance != AllianceType.None )
                {
                    Race.DoForRaces( delegate ( RaceState OtherRace1 )
                    {
                        if ( OtherRace1 != Race && OtherRace1.CurrentAlliance == Race.CurrentAlliance && Race.GetAttitude( OtherRace1.TypeData.Type ) >= 10 && OtherRace1.GetAttitude(Race.TypeData.Type) >= 10 )
                        {
                            NodeBuildingType buildingType = NodeBuildingType.None;
                            switch( TypeData.Type )
                            {
                                case RaceActionType.SkylaxianSpreadScience:
                                    buildingType = NodeBuildingType.SkylaxianMicroLab;
                                    break;
                                case RaceActionType.AcutianSpreadIndustry:
                                    buildingType = NodeBuildingType.AcutianMicroFactory;
                                    break;
                                case RaceActionType.BoarineSpreadDefenses:
                                    buildingType = NodeBuildingType.BoarineGroundDefenseTurret;
                                    break;
                            }
                            if ( buildingType != NodeBuildingType.None )
                            {
                                 OtherRace1.DoForPlanets( delegate( MetaMapNode Planet )
                                 {
                                     if( Planet.Buildings[buildingType] < buildingType.GetData().MaxPerPlanet )
                                     {
                                         Planet.Buildings[buildingType] = Planet.Buildings[buildingType] + 1;
                                         Planet.Owner.State.RecalculatePreCyclePerCycleStuff();
                                         Planet.Owner.State.RecalculateHullAndShieldMultipliers();
                                     }
                                 });
                            }
                        }
                    } );
                }
                break;
            case RaceActionType.SabotageIntrusiveSpaceInstallation:
                {
                    //Continually deteriorate the attitude towards whoever is in our space
                    MetaMapNode node = Race.FindIntrusiveSpaceInstallation();
                    // This race's attitude towards the installation's owner drops by 0.1 each
                    // month, unless the player owns the installation.
                    if ( node != null && !node.GetIsPlayerOwned( true ) ) //don't spam them for the action that's doing the thing
                        Race.ShiftAttitude( node.Owner.Type, AttitudeFactorType.ResentfulOfIntrusionIntoLocalSpace, 0.1f );
                }
                break;
            case RaceActionType.GrumbleAboutHydral:
                {
                    // Grumbling only adds influence while Influence is below -100. For example,
                    // -150 gives an increase of 50, applied as 0.5.
                    float increase = -(Race.Influence+100);
                    if ( increase <= 0 )
                        break;
                    Race.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral, increase*0.01f );
                }
                break;
            case RaceActionType.WarmUpToHydral:
                {
                    // Warming up requires Influence of at least 50 and a non-negative grumble
                    // factor. It lowers that factor by 0.1 a month, clamped at 0, so 0.25 becomes
                    // about 0.15.
                    if ( Race.Influence < 50 )
                        break;
                    if ( Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] < 0 )
                        break;

                    Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] = Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] - 0.1f;
                    if ( Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] < 0 )
                        Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] = 0;
                }
                break;
            case RaceActionType.CollaborateOnSelfImprovement:
                // The acting race always takes part. Another race takes part when both sides'
                // attitudes are non-negative, neither is attacking the other, and it has a planet
                // with some bar below -100. Every bar on every planet of a participating race
                // rises by 0.01.
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState OtherRace )
                {
                    bool addIt = false;
                    if ( OtherRace.TypeData.Type == Race.TypeData.Type )
                        addIt = true;
                    else
                    {
                        if ( OtherRace.GetAttitude( Race.TypeData.Type ) >= 0 && Race.GetAttitude( OtherRace.TypeData.Type ) >= 0 && !Race.GetIsAttacking( OtherRace ) && !OtherRace.GetIsAttacking( Race ) )
                        {
                            bool foundValidOtherPlanet = false;
                            OtherRace.DoForPlanets( delegate ( MetaMapNode planet )
                            {
                                if ( foundValidOtherPlanet )
                                    return;
                                // The return leaves the per-planet delegate, so the found flag is
                                // what stops checks on later planets.
                                for ( RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++ )
                                {
                                    if ( planet.GetRCIImpact( bar ) >= -100 )
                                        continue;
                                    foundValidOtherPlanet = true;
                                    return;
                                }
                            } );
                            if ( foundValidOtherPlanet )
                                addIt = true;
                        }
                    }

                    if ( addIt )
                    {
                        OtherRace.DoForPlanets( delegate ( MetaMapNode planet )
                        {
                            for ( RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++ )
                                planet.ShiftRCIValue( bar, 0.01f );
                        } );
                    }
                } );
                break;
            case RaceActionType.Embargo:
                // Races this race dislikes, with attitude below zero, lose 0.01 Economic on every
                // planet, but only while at least one of their planets has an Economic impact
                // above 25.
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState OtherRace )
                {
                    if ( OtherRace.TypeData.Type == Race.TypeData.Type )
                        return;

                    float attitude = Race.GetAttitude( OtherRace.TypeData.Type );
                    if ( attitude >= 0 )
                        return;

                    bool foundValidOtherPlanet = false;
                    OtherRace.DoForPlanets( delegate ( MetaMapNode planet )
                    {
                        if ( foundValidOtherPlanet )
                            return;
                        if ( planet.GetRCIImpact( RCIBarType.Economic ) <= 25 )
                            return;
                        foundValidOtherPlanet = true;
                    } );
                    if ( !foundValidOtherPlanet )
                        return;

                    OtherRace.DoForPlanets( delegate ( MetaMapNode planet )
                    {
                        planet.ShiftRCIValue( RCIBarType.Economic, -0.01f );
                    } );
                } );
                break;
        }
    }


    public void DoActionJustChosenLogic()
    {
        //nothing here so far
    }

    /// <summary>
    /// For attack actions this applies, in order, the honour penalties, the defender's anger,
    /// possible honourable joiners, the redirection of raiders by threatened races, and the war
    /// bleats. An override bleat, when given, replaces the aggression bleat and is posted for any
    /// action type.
    /// </summary>
    public void DoActionStartLogic( BleatType OverrideBleatType )
    {
        if ( TypeData.IsAttackAction )
        {
            World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
            {
                if ( !race.TypeData.IsHonorable )
                    return;
                if ( race == Race )
                    return;
                race.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.Warmonger, 2 );
            } );
            if ( TargetNode != null && TargetNode.Owner != null && TargetNode.Owner.State != null )
            {
                // The target's owner gains 8 DeclarationOfWar attitude against the aggressor, on
                // top of the 2 Warmonger from each honourable race.
                TargetNode.Owner.State.ShiftAttitude( Race.TypeData.Type, AttitudeFactorType.DeclarationOfWar, 8 );
            }

            if ( TargetNode != null && TargetNode.Owner != null && TargetNode.Owner.State != null )
            {
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
                {
                    if ( !race.TypeData.IsHonorable )
                        return;
                    if ( race == Race )
                        return;
                    if ( race.GetIsUnderAttack() || race.GetIsAttackingAny() )
                        return;
                    if ( !race.GetMayGoToWar( true ) )
                        return;
                    if ( !race.GetCanDeclareWarOn( Race, false ) )
                        return;

                    // The chance to join is built up step by step. For example, a Thoraxian
                    // aggressor gives 4+20, the bystander sharing the target's alliance adds 30,
                    // liking the target at 60 adds 12, and an aggressor with 3 planets adds 40,
                    // for 106 in total. The race joins only when the random roll is below the
                    // total. Liking the target below -90 subtracts 130 in all.
                    int chance = 4;
                    if ( Race.TypeData.Type == RaceType.Thoraxian || Race.TypeData.Type == RaceType.Burlust )
                        chance += 20;
                    if ( race.CurrentAlliance != AllianceType.None && race.CurrentAlliance == TargetNode.Owner.State.CurrentAlliance )
                        chance += 30;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) < -25 )
                        chance -= 10;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) < -50 )
                        chance -= 10;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) < -75 )
                        chance -= 10;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) < -90 )
                        chance -= 100;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) > 25 )
                        chance += 6;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) > 50 )
                        chance += 6;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) > 75 )
                        chance += 6;
                    if ( race.GetAttitude( TargetNode.Owner.Type ) > 90 )
                        chance += 20;
                    chance += 20 * ( Race.GetNumberOfOwnedPlanets() - 1 );
                    if ( Race.CurrentAlliance != AllianceType.None && Race.CurrentAlliance.GetData().IsHostileToPlayer )
                        chance += 10;
                    if ( Configuration.PermanentRandom.Next( 0, 100 ) >= chance )
                        return;

                    // A bystander that already runs two military actions must end the first one
                    // before it can join, and it gives up if that fails.
                    if ( race.CurrentMilitaryActions.Count >= 2 )
                    {
                        if (!race.EndAction( 0 ))
                            return;
                    }

                    // The response attack is created for the bystander and handed to
                    // TryToAddNewAction along with the aggressor's race type.
                    RaceAction attack = Create( race, RaceActionType.Attack_HonorResponse );
                    race.TryToAddNewAction( attack, Race.TypeData.Type );
                } );
            }

            // Races that are under attack but not attacking anyone, excluding those with inverted
            // pity, look for the attacker that scores scariest against them. Only when that score
            // is at least 100 do they redirect their raiding and picket attack fleets to random
            // nodes owned by this race.
            World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
            {
                if ( race.TypeData.InvertedPity )
                    return;
                if ( race.GetIsAttackingAny() )
                    return;
                if ( !race.GetIsUnderAttack() )
                    return;

                RaceState scariestRace = null;
                int scariestRaceScore = 0;
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState thirdRace )
                {
                    if ( !thirdRace.GetIsAttackingAny() )
                        return;
                    int score = thirdRace.GetScarinessScore( race );
                    // The comparison is strictly less-than, so when scores tie the first race
                    // found stays the scariest.
                    if ( scariestRace == null || scariestRaceScore < score )
                    {
                        scariestRace = thirdRace;
                        scariestRaceScore = score;
                    }
                } );

                if ( scariestRace == null )
                    return;
                if ( scariestRaceScore < 100 )
                    return;

                List<MetaMapNode> eligibleNodes = new List<MetaMapNode>();
                World.Instance.DoForNodesMeeting( null, delegate ( MetaMapNode otherNode )
                {
                    if ( otherNode.Owner != Race.TypeData )
                        return;
                    eligibleNodes.Add( otherNode );
                } );

                if ( eligibleNodes.Count <= 0 )
                    return;

                race.DoForAttackFleets( delegate ( MetaMapNode node )
                {
                    if ( node.DefenseArmadas.Count <= 0 )
                        return;
                    if ( node.DefenseArmadas[0].GetPriority(node) != ShipPriorityType.Raiding && node.DefenseArmadas[0].GetPriority(node) != ShipPriorityType.Picket )
                        return;
                    // Fleets already heading at a node of this race keep their destination.
                    if ( node.Destination != null && node.Destination.Owner == Race.TypeData )
                        return;
                    node.SetDestination( eligibleNodes[Configuration.PermanentRandom.Next(0,eligibleNodes.Count)] );
                } );
            } );

            if ( OverrideBleatType == BleatType.None )
            {
                RacialBleat bleat = RacialBleat.Create(BleatType.RaceDeclaresWarOfAggression, Race.TypeData.Type );
                bleat.RelatedRace = TargetNode.Owner.Type;
                World.Instance.AddNewBleat( bleat );
            }

            {
                // The defender's bleat is added for every attack, whether or not an override bleat
                // was given.
                RacialBleat bleat = RacialBleat.Create( BleatType.RaceDeclaresWarOfDefense, TargetNode.Owner.Type );
                bleat.RelatedRace = Race.TypeData.Type;
                World.Instance.AddNewBleat( bleat );
            }
        }

        if( OverrideBleatType != BleatType.None )
        {
            RacialBleat bleat = RacialBleat.Create( OverrideBleatType, Race.TypeData.Type );
            // The related race is filled only when a target exists, so non-attack override bleats
            // may carry none.
            if ( TargetNode != null )
                bleat.RelatedRace = TargetNode.Owner.Type;
            World.Instance.AddNewBleat( bleat );
        }

    }

    public string GetFormattedName()
    {
        return Helper_GetFormattedActionString( TypeData.Name );
    }
    public string GetFormattedDescription()
    {
        return Helper_GetFormattedActionString( TypeData.Description );
    }
    public string GetFormattedDescriptionOnStart()
    {
        return Helper_GetFormattedActionString( TypeData.DescriptionOnStart );
    }

    /// <summary>
    /// Fills the placeholders in a type data string: {0} race name, {1} disease, {2} hive queen
    /// mood, {3} RelatedInt, {4} related race, {5} ship, {6} tech, {7} node name, {8} RelatedInt2,
    /// {9} race plural, {10} related race plural. Every GetData name is looked up even when the
    /// text does not use it.
    /// </summary>
    private string Helper_GetFormattedActionString( string text )
    {
        string moodName = "";
        // The language key is built from the enum member's name, so renaming a mood changes the
        // lookup key.
        if ( RelatedHiveQueenMood != ThoraxianHiveQueenMood.None )
            moodName = Language.Current.GetValue( "ThoraxianQueenMood_Name_" + RelatedHiveQueenMood );

        string nodeName = "";
        if ( TargetNode != null )
        {
            // Major dockable nodes use their own name. Other nodes format the type name with the
            // owner's name.
            if (TargetNode.TypeData.IsMajorDockableNode)
                nodeName = TargetNode.Name;
            else
                nodeName = string.Format( TargetNode.TypeData.Name, TargetNode.Owner.Name );
        }
        return string.Format( text
            , Race.TypeData.Name
            , RelatedDiseaseType.GetData().Name
            , moodName
            , RelatedInt
            , RelatedRaceType.GetData().Name
            , RelatedShipType.GetData().Name
            , RelatedTechType.GetData().Name
            , nodeName
            , RelatedInt2
            , Race.TypeData.NamePlural
            , RelatedRaceType.GetData().NamePlural
            );
    }

    /// <summary>
    /// During Burlust turmoil attacks never wait. Otherwise fleets wait until the difficulty's
    /// month threshold has passed since StartTime; for example, with a threshold of 6, starting at
    /// month 10 and now at month 14 gives 4 months elapsed, so they still wait.
    /// </summary>
    public bool GetNeedsToWaitMoreBeforeAttacking()
    {
        if ( Race.RemainingMonthsOfBurlustTurmoil > 0 )
            return false;
        if ( World.Instance.SolarMonths - StartTime < World.Instance.DifficultyStrategic.MonthsBeforeAttackActionInfluencesFleetBehavior )
            return true;
        return false;
    }
}
