/*
 * Builds one read-only description per RaceActionType and scores whether a given race may and
 * should take that action. Initialize walks the enum from None up to Length-1 and stores each
 * constructed instance in the static Lookup array at its integer value. The constructor sets
 * per-type flags through one large switch. For valid types it then pulls the localized name and
 * descriptions, converts their named placeholders to positional format indices, and loads an icon.
 * GetChoiceWeight first collects every reason a race cannot take the action into a shared static
 * list and returns 0 if any exist. Otherwise it computes a per-type weight, handing the
 * spread-style actions to GetIsValid for their alliance, attitude and cooldown checks.
 */
using System;
using System.Collections.Generic;

public class RaceActionTypeData
{
    /// <summary>
    /// Indexed by (int)RaceActionType and sized to Length, so every member below Length has a slot
    /// and Length itself has none. Slots stay null until Initialize has run, so readers must call
    /// Initialize first.
    /// </summary>
    public static RaceActionTypeData[] Lookup = new RaceActionTypeData[(int)RaceActionType.Length];
    /// <summary>
    /// Guards Initialize so the table is built once; a later call returns without rebuilding, so
    /// entries already handed out keep their identity.
    /// </summary>
    private static bool HasInitialized = false;
    public readonly RaceActionType Type;
    /// <summary>
    /// Name and both descriptions default to empty strings, and invalid types keep them because
    /// localization only runs for valid ones. The empty-string test on Description near the end of
    /// the constructor relies on this default.
    /// </summary>
    public readonly string Name = "";
    public readonly string Description = "";
    public readonly string DescriptionOnStart = "";
    /// <summary>
    /// None means the action builds no map node; only the three outpost actions set a concrete node
    /// type here.
    /// </summary>
    public readonly MetaMapNodeType ConstructsThisType = MetaMapNodeType.None;
    /// <summary>
    /// Duration in months; cases that never assign it, such as the passive log entries, leave it at
    /// 0.
    /// </summary>
    public readonly int BaseMonthsToComplete;
    /// <summary>
    /// Assigned only in the SendSpyProbesToSpacefaringPlanets case of the constructor; readonly
    /// keeps it fixed afterwards.
    /// </summary>
    public readonly bool NeverProgresses = false;
    public readonly bool UsesPopulationToProduce = false;
    public readonly StockpileItemType ProducesThis;
    public readonly float ProducerToProductRatio;
    public readonly bool NeedsTargetEnemyPlanet = false;
    public readonly bool GoesInMilitaryActionSlots = false;
    public readonly bool NeverStopsUnlessLosesAllRequiredPlanetTypes = false;
    public readonly bool CausesLossOfMembershipFromAllAlliances = false;
    public readonly bool NeverStopsUnlessHasNoMoons = false;
    public readonly bool SendsShipsAtTarget = false;
    public readonly bool RequiresNonRobotic = false;
    public readonly bool RequiresRobotic = false;
    /// <summary>
    /// Defaults to true, so most actions are rejected for non-spacefaring races. Setting it false
    /// flips the test in GetChoiceWeight, which then rejects races that already are spacefaring.
    /// </summary>
    public readonly bool RequiresSpacefaringTech = true;
    public readonly int CloningRate = 0;
    public readonly int BirthRateMultiplierDelta = 0;
    /// <summary>
    /// GetChoiceWeight compares this with default(StockpileItemType), so the enum's zero value acts
    /// as "no resource required".
    /// </summary>
    public readonly StockpileItemType RequiresResource;
    public readonly int PriorityTier = 0;//0 is lower than 1, 1 is lower than 2, etc.  The higher one always gets in first, then descending down to 0.
    public readonly bool RequiresUnderAttackFromFarSuperiorFoe = false;
    public readonly bool RequiresOnlyOnePlanetHeld = false;
    public readonly bool RequiresNotUnderAttack = false;
    public readonly bool CausesPity = false;
    public readonly int AddsPirateBaseEveryXMonths = 0;
    /// <summary>
    /// Allowed race statuses. An empty list places no restriction, and the IgnoreRequiredRaceStatus
    /// argument of GetChoiceWeight bypasses the list entirely.
    /// </summary>
    public readonly List<RaceStatus> RequiredRaceStatus = new List<RaceStatus>();
    /// <summary>
    /// When non-empty, the acting race's type must appear here. It is filled either directly with
    /// Add or, as the complement of an exclusion list, by SetRequiredRacesExcludes.
    /// </summary>
    public readonly List<RaceType> RequiresRace = new List<RaceType>();
    /// <summary>
    /// Checked independently of RequiresRace: a race listed here is rejected even if RequiresRace
    /// also admits it.
    /// </summary>
    public readonly List<RaceType> ExcludesRace = new List<RaceType>();
    /// <summary>
    /// Owning any one of these planet types is enough; GetChoiceWeight stops at the first owned
    /// match.
    /// </summary>
    public readonly List<PlanetType> RequiresPlanetType = new List<PlanetType>();
    public readonly bool IsAttackAction = false;
    /// <summary>
    /// Passed to Race.GetMayGoToWar for attack actions, so the war check receives whether the
    /// attack was requested or is an honor response.
    /// </summary>
    public readonly bool IsAtBehestOfPlayerOrHonorResponse = false;
    public readonly float DeathRateMultiplier = -1f;
    public readonly List<RaceType> PreventsNewSoldiersFor = new List<RaceType>();
    public readonly MetaMapNodeType ConstructsOutOfMoon = MetaMapNodeType.None;
    /// <summary>
    /// Zero means no area effect on completion; the gas giant ignition sets 800.
    /// </summary>
    public readonly int DoesMetaMapAOEOnCompletion = 0;
    public readonly bool NeverPickRandomly = false;
    public readonly bool HasQuarantineEffect = false;
    public readonly bool HaltsRCITrends = false;
    public readonly bool HalvesEffectivenessOfDefenseShipConstruction = false;
    /// <summary>
    /// None disables the event check. Any other value needs at least one dockable node of the race
    /// whose current event has this type.
    /// </summary>
    public readonly NodeEventType RequiresEventType = NodeEventType.None;
    public readonly bool RequiresInFederation = false;
    /// <summary>
    /// Unknown remains only if a case never assigns a log type, and the constructor then logs a
    /// debug line for valid types. PassiveLoggedOnly makes GetChoiceWeight reject the action
    /// outright.
    /// </summary>
    public readonly RaceActionLogType LogType = RaceActionLogType.Unknown;
    /// <summary>
    /// Set on many peacetime and bookkeeping actions; GetChoiceWeight and GetIsValid do not read
    /// it.
    /// </summary>
    public readonly bool IsConsideredMinorAction = false;
    /// <summary>
    /// Loaded only for valid types, so it stays null for None, Length and members whose name starts
    /// with Deprecated.
    /// </summary>
    public readonly GameImage NotificationIcon;
    /// <summary>
    /// Set for None, Length and any member whose name starts with Deprecated; GetChoiceWeight turns
    /// it into the CV_Action_IsInvalid reason.
    /// </summary>
    public readonly bool IsInvalid = false;
    public readonly bool SkipsNotificationSidebarIfNotSpacefaring = false;
    /// <summary>
    /// Default sound set; individual cases swap in the attack, planet-loss, alliance, spacefaring
    /// or severe-event sounds.
    /// </summary>
    public readonly string[] SoundsOnStart = Configuration.EventSounds_GeneralNewEvent;
    public readonly bool PlayAlternateSoundsIfNoMorePlanetsLeft = false;
    public readonly bool IsDrasticAction = false;
    /// <summary>
    /// Game-second threshold; before it is reached GetChoiceWeight rejects the action. A value of 0
    /// disables the gate because only positive thresholds are checked.
    /// </summary>
    public readonly int InvalidUntilGameSecond = 0;

    /// <summary>
    /// Each case assigns only the fields that differ from their initializers, so a type's full
    /// configuration is the initializer defaults plus its own case.
    /// </summary>
    public RaceActionTypeData( RaceActionType Type )
    {
        this.Type = Type;
        // Local mirror of IsInvalid that decides whether localization and icon loading run after
        // the switch.
        bool IsValid = true;
        //Deprecated ones simply get blocked.
        if ( this.Type.ToString().StartsWith("Deprecated") )
        {
            // Handled before the switch so these members need no case of their own; without this
            // branch they would reach the default label and throw.
            IsInvalid = true;
            IsValid = false;
        }
        else
        switch ( this.Type )
        {
            // None and Length get no data. Length is also the array size and loop bound elsewhere
            // in this class, and Initialize stops before reaching it.
            case RaceActionType.None:
            case RaceActionType.Length:
                {
                    IsInvalid = true;
                    IsValid = false;
                }
                break;
            case RaceActionType.BuildManufacturingOutpost:
                {
                    // The four allowed statuses include default(RaceStatus), the enum's zero
                    // value; a race in any other status fails the RequiredRaceStatus check.
                    SetRequiredRaceStatus( default( RaceStatus ), RaceStatus.Crowded, RaceStatus.Truce, RaceStatus.UneasyTruce );
                    ConstructsThisType = MetaMapNodeType.ManufacturingOutpost;
                    // The three outpost kinds differ mainly in duration: manufacturing 45, science
                    // 90 and military 135 months.
                    BaseMonthsToComplete = 45;

                    LogType = RaceActionLogType.OnEnd;
                }
                break;
            case RaceActionType.BuildMilitaryOutpost:
                {
                    SetRequiredRaceStatus( default( RaceStatus ), RaceStatus.Crowded, RaceStatus.Truce, RaceStatus.UneasyTruce );
                    ConstructsThisType = MetaMapNodeType.MilitaryOutpost;
                    BaseMonthsToComplete = 135;

                    LogType = RaceActionLogType.OnEnd;
                }
                break;
            case RaceActionType.BuildScienceOutpost:
                {
                    SetRequiredRaceStatus( default( RaceStatus ), RaceStatus.Crowded, RaceStatus.Truce, RaceStatus.UneasyTruce );
                    ConstructsThisType = MetaMapNodeType.ScienceOutpost;
                    BaseMonthsToComplete = 90;

                    LogType = RaceActionLogType.OnEnd;
                }
                break;
            case RaceActionType.ResearchNewShipTechnology:
                {
                    // Fully configured, but GetChoiceWeight returns 0 for this type, so it never
                    // earns a positive weight there.
                    BaseMonthsToComplete = 30;

                    LogType = RaceActionLogType.OnEnd;
                }
                break;
            case RaceActionType.DevelopSpacefaringTechnology:
                {
                    // Inverts the spacefaring gate, so only races that are not yet spacefaring
                    // pass GetChoiceWeight for this action.
                    RequiresSpacefaringTech = false;

                    LogType = RaceActionLogType.OnEnd;
					IsConsideredMinorAction = true;
                }
                break;
			case RaceActionType.SendSpyProbesToSpacefaringPlanets:
				{
					RequiresSpacefaringTech = false;
					// Like DevelopSpacefaringTechnology, this case turns off the spacefaring
					// requirement, so only races without spacefaring tech pass; it also uses a
					// military slot.
					NeverProgresses = true;

					LogType = RaceActionLogType.OnEnd;
					IsConsideredMinorAction = true;
					GoesInMilitaryActionSlots = true;
				}
				break;
            case RaceActionType.Old_InternalWar:
                {
                    // Restricted to races currently in InternalWar status. Its weight is 1 only
                    // when an existing action is being revalidated, so a new one scores 0 in
                    // GetChoiceWeight.
                    SetRequiredRaceStatus( RaceStatus.InternalWar );
                    PriorityTier = 1;//has highest priority
                    LogType = RaceActionLogType.OnBegin;

                    SoundsOnStart = Configuration.ActionTypeSounds_AttackDeclared;
                }
                break;
            case RaceActionType.BurlustSpreadHate:
                {
                    BaseMonthsToComplete = 30;
                    // Each SpreadX action is locked to one race by RequiresRace and gets its
                    // deeper alliance, attitude and cooldown checks from GetIsValid.
                    RequiresRace.Add( RaceType.Burlust );
                    LogType = RaceActionLogType.OnBegin;
                    // Hate, mistrust, fear and defenses use military action slots; love, calm,
                    // science and industry do not.
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.AndorSpreadLove:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Andor );
                    LogType = RaceActionLogType.OnBegin;
                }
                break;
            case RaceActionType.EvuckSpreadMistrust:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Evuck );
                    LogType = RaceActionLogType.OnBegin;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.ThoraxianSpreadFear:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Thoraxian );
                    LogType = RaceActionLogType.OnBegin;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.PeltianSpreadCalm:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Peltian );
                    LogType = RaceActionLogType.OnBegin;
                }
                break;
            case RaceActionType.SkylaxianSpreadScience:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Skylaxian );
                    LogType = RaceActionLogType.OnBegin;
                }
                break;
            case RaceActionType.AcutianSpreadIndustry:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Acutian );
                    LogType = RaceActionLogType.OnBegin;
                }
                break;
            case RaceActionType.BoarineSpreadDefenses:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Boarine );
                    LogType = RaceActionLogType.OnBegin;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.EvuckGasGiantIgnition:
                {
                    // 240 * 60 = 14400 game seconds must pass before this can get through
                    // GetChoiceWeight.
                    InvalidUntilGameSecond = 240 * 60;
                    RequiresRace.Add( RaceType.Evuck );
                    // Holding any one of these four planet types satisfies the planet requirement.
                    RequiresPlanetType.Add( PlanetType.DenseTurbulent );
                    RequiresPlanetType.Add( PlanetType.EquatorialRing );
                    RequiresPlanetType.Add( PlanetType.GaussGasGiant );
                    RequiresPlanetType.Add( PlanetType.HypertonicGasGiant );
                    // Together with RequiresOnlyOnePlanetHeld, this demands a race down to exactly
                    // one planet while under attack from a far superior foe.
                    RequiresUnderAttackFromFarSuperiorFoe = true;
                    RequiresOnlyOnePlanetHeld = true;
                    BaseMonthsToComplete = 60;
                    DoesMetaMapAOEOnCompletion = 800;
                    PriorityTier = 2;//has higher priority
                    IsDrasticAction = true;
                    NeverStopsUnlessLosesAllRequiredPlanetTypes = true;
                    CausesLossOfMembershipFromAllAlliances = true;
                    LogType = RaceActionLogType.OnBeginAndEnd;

                    SoundsOnStart = Configuration.ActionTypeSounds_ReallyBadThing;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.BuildAcutianPlanetCracker:
                {
                    // Same 14400-second gate as the gas giant ignition.
                    InvalidUntilGameSecond = 240 * 60;
                    IsAttackAction = true;
                    RequiresRace.Add( RaceType.Acutian );
                    // Only Warlike races qualify, unlike the ordinary attacks, which also accept
                    // Crowded, UneasyTruce and the default status.
                    SetRequiredRaceStatus( RaceStatus.Warlike );
                    BaseMonthsToComplete = 60;
                    // Built from a moon, so GetChoiceWeight requires the race to own a planet with
                    // UncolonizedMoons in its stockpile.
                    ConstructsOutOfMoon = MetaMapNodeType.PlanetCracker;
                    UsesPopulationToProduce = true;
                    NeedsTargetEnemyPlanet = true;
                    PriorityTier = 2;//has higher priority
                    IsDrasticAction = true;
                    NeverStopsUnlessHasNoMoons = true;
                    RequiresUnderAttackFromFarSuperiorFoe = true;

                    LogType = RaceActionLogType.OnBeginAndEnd;
                    SoundsOnStart = Configuration.ActionTypeSounds_ReallyBadThing;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            // These eight attack types share one configuration. Their choice weight is 1 only when
            // an existing attack is revalidated, so GetChoiceWeight gives a new one weight 0.
            case RaceActionType.Old_AttackingPlanet:
            case RaceActionType.Old_PeltianSuicideBombers:
            case RaceActionType.Attack_BurlustTurmoil:
            case RaceActionType.Attack_BoarineBacklashAfterAssassination:
            case RaceActionType.Attack_PreyOnCriticallyWeakPlanet:
            case RaceActionType.Attack_TargetOfOpportunity:
            case RaceActionType.Attack_LowAttitude:
            case RaceActionType.Attack_UtterHatred:
                {
                    // IsAttackAction routes validation through Race.GetMayGoToWar, and that call's
                    // failure reasons are appended to the invalid list.
                    IsAttackAction = true;
                    SetRequiredRaceStatus( RaceStatus.Warlike, RaceStatus.Crowded, default( RaceStatus ), RaceStatus.UneasyTruce );
                    BaseMonthsToComplete = 30;
                    NeedsTargetEnemyPlanet = true;
                    SendsShipsAtTarget = true;

                    LogType = RaceActionLogType.OnBegin;
                    SoundsOnStart = Configuration.ActionTypeSounds_AttackDeclared;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            // Identical to the group above except for IsAtBehestOfPlayerOrHonorResponse, which is
            // handed on to the war check.
            case RaceActionType.Attack_HonorResponse:
            case RaceActionType.Attack_HydralRequest:
                {
                    IsAttackAction = true;
                    IsAtBehestOfPlayerOrHonorResponse = true;
                    SetRequiredRaceStatus( RaceStatus.Warlike, RaceStatus.Crowded, default( RaceStatus ), RaceStatus.UneasyTruce );
                    BaseMonthsToComplete = 30;
                    NeedsTargetEnemyPlanet = true;
                    SendsShipsAtTarget = true;

                    LogType = RaceActionLogType.OnBegin;
                    SoundsOnStart = Configuration.ActionTypeSounds_AttackDeclared;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.CloningProgram:
                {
                    // Only the default status is allowed, so a race in any other status cannot run
                    // the cloning program.
                    SetRequiredRaceStatus( default( RaceStatus ) );
                    // Tested with the far-superior-foe query in GetChoiceWeight, so only an attack
                    // of that kind blocks it.
                    RequiresNotUnderAttack = true;
                    BaseMonthsToComplete = 30;
                    CloningRate = 5;
                    // Cloning and BreedingFrenzy need organic races; SelfAssemblyProgram is the
                    // robotic counterpart, with the same birth-rate delta of 3 as BreedingFrenzy.
                    RequiresNonRobotic = true;

                    LogType = RaceActionLogType.OnEnd;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.BreedingFrenzy:
                {
                    SetRequiredRaceStatus( default( RaceStatus ) );
                    RequiresNotUnderAttack = true;
                    BaseMonthsToComplete = 30;
                    BirthRateMultiplierDelta = 3;
                    RequiresNonRobotic = true;

                    LogType = RaceActionLogType.OnEnd;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.SelfAssemblyProgram:
                {
                    SetRequiredRaceStatus( default( RaceStatus ) );
                    RequiresNotUnderAttack = true;
                    BaseMonthsToComplete = 30;
                    BirthRateMultiplierDelta = 3;
                    RequiresRobotic = true;

                    LogType = RaceActionLogType.OnEnd;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.PiteousPlight:
                {
                    // Not restricted by status, race or duration; its weight depends on a
                    // 180-month cooldown and on birth rate versus death rate.
                    CausesPity = true;
                    PriorityTier = 1;//has higher priority
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.PiraticalExodus:
                {
                    // 60 * 60 = 3600 game seconds must pass before it can be chosen.
                    InvalidUntilGameSecond = 60 * 60;
                    // Expands into RequiresRace holding every race from Acutian up except Andor
                    // and Thoraxian.
                    SetRequiredRacesExcludes( RaceType.Andor, RaceType.Thoraxian );
                    PriorityTier = 1;//has higher priority
                    // CeilToInt of a whole float leaves it unchanged, so the interval is 300.
                    AddsPirateBaseEveryXMonths = UnityEngine.Mathf.CeilToInt( 300f );
                    LogType = RaceActionLogType.OnBegin;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.TradeRouteBrokeOffSuccessfully:
            case RaceActionType.TradeRouteBrokeOffFromSkylaxianContract:
            case RaceActionType.TradeRouteBrokeOffSensitiveInfo:
                {
                    // PassiveLoggedOnly entries exist for the log. For them GetChoiceWeight always
                    // adds the PassiveLoggedOnly reason and returns 0.
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                }
                break;
            case RaceActionType.Andor_DestroyAssassins:
                {
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                    SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
                }
                break;
            case RaceActionType.SurrenderedPlanet:
            case RaceActionType.WentDownFightingOnPlanet:
            case RaceActionType.LostPlanetToResistanceFighters:
                {
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                    // Planet-loss entries carry the alternate-sound flag for the case where the
                    // race has no planets left.
                    PlayAlternateSoundsIfNoMorePlanetsLeft = true;
                    SoundsOnStart = Configuration.ActionTypeSounds_LostPlanet;
                }
                break;
            case RaceActionType.BecomeSpacefaringViaSmuggling:
            case RaceActionType.RaceBecomesSpacefaringOnOwn:
                {
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                    SoundsOnStart = Configuration.ActionTypeSounds_RaceBecomesSpacefaring;
                }
                break;
            case RaceActionType.FormedFederation:
            case RaceActionType.JoinedFederation:
                {
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                    SoundsOnStart = Configuration.ActionTypeSounds_FederationHappiness;
                }
                break;
            case RaceActionType.FormedSolarAxisPact:
            case RaceActionType.FormedFearEmpire:
            case RaceActionType.FormedThoraxianProtectorate:
            case RaceActionType.FormedUnionOfIndependentStates:
            case RaceActionType.FormedTrifectaOfSuperiority:
            case RaceActionType.BetrayedAndLeftTheFederation:
            case RaceActionType.DevolvedIntoSmugglerEmpire:
				{
					LogType = RaceActionLogType.PassiveLoggedOnly;
					SoundsOnStart = Configuration.ActionTypeSounds_BadAlliance;
				}
				break;
            // The largest group: passive log entries that need nothing beyond their log type and
            // keep the default sound.
            case RaceActionType.TechnologyHasBeenResearched:
            case RaceActionType.ScouredPopulationAndCapturedPlanet:
            case RaceActionType.CapturedPlanet:
            case RaceActionType.RecapturedPlanetViaResistanceFighters:
            case RaceActionType.FailedAttackOnPlayerOutpsot:
            case RaceActionType.DestroyedOutpost:
            case RaceActionType.DestroyedPlayerOutpost:
            case RaceActionType.NewQuest:
            case RaceActionType.FailedQuest:
            case RaceActionType.QuestIgnored:
            case RaceActionType.NewHydralSignal:
            case RaceActionType.NewPirateConvoySignal:
            case RaceActionType.LeftUnionOfIndependentStates:
            case RaceActionType.LeftSolarAxisPact:
            case RaceActionType.LeftTrifectaOfSuperiority:
            case RaceActionType.QuestCanceled:
            case RaceActionType.QuestRejected:
            case RaceActionType.TechnologyHasBeenGifted:
            case RaceActionType.TechnologyHasBeenStolen:
            case RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough:
            case RaceActionType.TechnologyHasBeenLearnedViaRawResourceExpenditure:
            case RaceActionType.TechnologyGiftedFromPlayer:
            case RaceActionType.TechnologyHasBeenResearchedWithPlayer:
            case RaceActionType.TechnologyHasBeenDiscoveredFromAncientArtifact:
            case RaceActionType.TechnologyHasBeenGiftedBecauseOfAlliance:
            case RaceActionType.FearEmpireHasFallen:
            case RaceActionType.TheMireFound:
            case RaceActionType.TheMireLost:
            case RaceActionType.TheArkFound:
            case RaceActionType.TheArkLost:
            case RaceActionType.LostRuins:
            case RaceActionType.CapturedRuins:
            case RaceActionType.LostOutpost:
            case RaceActionType.CapturedOutpost:
            case RaceActionType.PirateBaseFormed_DyingRaceEscapesOutposts:
            case RaceActionType.PirateBaseFormed_DyingRace:
            case RaceActionType.PirateBaseFormed_PlanetEscapees:
            case RaceActionType.PirateBaseFormed_OutpostEscapees:
            case RaceActionType.PirateBaseFormed_PiraticalExodus:
            case RaceActionType.PirateBaseFormed_MartialLaw:
            case RaceActionType.PirateBaseFormed_SpacefaringAndDislikesHydral:
            case RaceActionType.PirateBaseFormed_500mAFA:
            case RaceActionType.PirateBaseFormed_PirateEmpire:
            case RaceActionType.PirateBaseFormed_TerriblePublicOrder:
            case RaceActionType.PirateBaseFormed_TerribleEconomy:
            case RaceActionType.PirateBaseFormed_TerribleMedical:
            case RaceActionType.PirateBaseFormed_TerribleEnvironmental:
                    {
                        LogType = RaceActionLogType.PassiveLoggedOnly;
                    }
                    break;
            case RaceActionType.CaughtDisease_MaggotPox:
            case RaceActionType.CaughtDisease_Teethworms:
            case RaceActionType.CaughtDisease_BlackBubbles:
            case RaceActionType.CaughtDisease_Redrash:
            case RaceActionType.CaughtDisease_PlumpingTubers:
            case RaceActionType.CaughtVirus_i42:
            case RaceActionType.CaughtVirus_LxA:
            case RaceActionType.CaughtVirus_Adai4870:
            case RaceActionType.CaughtDisease_TheFuzz:
            case RaceActionType.KillInformant:
                    {
                        // Diseases, viruses and informant kills are passive entries that play the
                        // severe-event sound.
                        SoundsOnStart = Configuration.ActionTypeSounds_ReallyBadThing;
                        LogType = RaceActionLogType.PassiveLoggedOnly;
                    }
                    break;
            case RaceActionType.SkylaxianElection:
            case RaceActionType.HiveQueenMoodSwing:
            case RaceActionType.HiveQueenMoonRemainsStable:
            case RaceActionType.BoarineRegentDiesFromOldAge:
            case RaceActionType.AndorElection:
                {
                    LogType = RaceActionLogType.PassiveLoggedOnly;
                    SkipsNotificationSidebarIfNotSpacefaring = true;//But we do still want 'em on other planets....
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.EvuckInfectEnemyPlanet:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Evuck );
                    // Evuck infection is restricted to Evuck and skips random picking; it is
                    // scored by a 180-month cooldown in GetChoiceWeight.
                    NeverPickRandomly = true;
                    LogType = RaceActionLogType.OnEnd;

                    SoundsOnStart = Configuration.ActionTypeSounds_ReallyBadThing;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.EvuckTechnologySpyProbes:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Evuck );
                    NeverPickRandomly = true;
                    LogType = RaceActionLogType.OnEnd;
                    GoesInMilitaryActionSlots = true;

                    //No sound here, this is the opposite of a really bad thing
                }
                break;
            case RaceActionType.Quarantine:
                {
                    BaseMonthsToComplete = 30;
                    RequiresNonRobotic = true;
                    NeverPickRandomly = true;
                    // Quarantine and Antivirus are the organic and robotic variants of the same
                    // effect; both score 1 when any owned planet carries a disease.
                    HasQuarantineEffect = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.Antivirus:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRobotic = true;
                    NeverPickRandomly = true;
                    HasQuarantineEffect = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.Privateering:
                {
                    // The call fills RequiresRace with every race except Andor and Thoraxian, and
                    // ExcludesRace then rejects Andor and Skylaxian. Both lists are checked
                    // separately, so the races left are those from Acutian up other than Andor,
                    // Thoraxian and Skylaxian.
                    SetRequiredRacesExcludes( RaceType.Andor, RaceType.Thoraxian );
                    BaseMonthsToComplete = 30;
                    ExcludesRace.Add( RaceType.Andor );
                    ExcludesRace.Add( RaceType.Skylaxian );
                    HaltsRCITrends = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.ReinvestmentPeriod:
                {
                    BaseMonthsToComplete = 30;
                    // Burlust races cannot use it; like Privateering, it is scored from the race's
                    // lowest Economic bar.
                    ExcludesRace.Add( RaceType.Burlust );
                    HaltsRCITrends = true;
                    HalvesEffectivenessOfDefenseShipConstruction = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.HarvestSpaceJunk:
                {
                    BaseMonthsToComplete = 30;
                    //No excludes
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.MassDieOff:
                {
                    BaseMonthsToComplete = 30;
                    RequiresNonRobotic = true;
                    //No excludes
                    HaltsRCITrends = true;
                    // Mass die-off and chop shopping are the organic and robotic forms of the same
                    // effect, both scored from the lowest Medical bar.
                    DeathRateMultiplier = 3f;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.ChopShopping:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRobotic = true;
                    //No excludes
                    HaltsRCITrends = true;
                    DeathRateMultiplier = 3f;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.SwordsToNeedles:
                {
                    BaseMonthsToComplete = 30;
                    RequiresNonRobotic = true;
                    // Excludes Burlust and Thoraxian on top of requiring an organic race.
                    ExcludesRace.Add( RaceType.Burlust );
                    ExcludesRace.Add( RaceType.Thoraxian );
                    HaltsRCITrends = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.GreenRevolution:
                {
                    BaseMonthsToComplete = 30;
                    //No excludes
                    HaltsRCITrends = true;
                    HalvesEffectivenessOfDefenseShipConstruction = true;
                    // Four races get the soldier restriction while this action runs.
                    PreventsNewSoldiersFor.Add( RaceType.Boarine );
                    PreventsNewSoldiersFor.Add( RaceType.Evuck );
                    PreventsNewSoldiersFor.Add( RaceType.Peltian );
                    PreventsNewSoldiersFor.Add( RaceType.Skylaxian );
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.MartialLaw:
                {
                    BaseMonthsToComplete = 30;
                    //No excludes
                    HaltsRCITrends = true;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.Andor_SendInAssistance:
                {
                    BaseMonthsToComplete = 30;
                    // Locked to Andor; scored 1 when some foreign planet is struggling and its
                    // owner is not hostile.
                    RequiresRace.Add( RaceType.Andor );
                    //No excludes
                    LogType = RaceActionLogType.OnEnd;
                    IsConsideredMinorAction = true;
                }
                break;
            case RaceActionType.Andor_PacifyPirateBase:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Andor );
                    // Both Federation-only Andor actions also require the race's current alliance
                    // to be Federation.
                    RequiresInFederation = true;
                    //No excludes
                    LogType = RaceActionLogType.OnEnd;

                    GoesInMilitaryActionSlots = true;
                }
                break;
            case RaceActionType.Andor_SpreadFederationPropaganda:
                {
                    BaseMonthsToComplete = 30;
                    RequiresRace.Add( RaceType.Andor );
                    RequiresInFederation = true;
                    //No excludes
                    LogType = RaceActionLogType.OnEnd;
                }
                break;
            case RaceActionType.SabotageIntrusiveSpaceInstallation:
                {
                    BaseMonthsToComplete = 30;
                    // Two races are listed, so either a Boarine or an Evuck race passes the
                    // RequiresRace check.
                    RequiresRace.Add( RaceType.Boarine );
                    RequiresRace.Add( RaceType.Evuck );
                    //No excludes
                    LogType = RaceActionLogType.OnEnd;

                    SoundsOnStart = Configuration.ActionTypeSounds_ReallyBadThing;
                    GoesInMilitaryActionSlots = true;
                }
                break;
            // Four diplomacy actions share this configuration, but each has its own weight formula
            // in GetChoiceWeight.
            case RaceActionType.GrumbleAboutHydral:
            case RaceActionType.CollaborateOnSelfImprovement:
            case RaceActionType.Embargo:
            case RaceActionType.WarmUpToHydral:
            {
                    BaseMonthsToComplete = 30;
                    LogType = RaceActionLogType.OnBegin;
                    IsConsideredMinorAction = true;
                }
                break;
            // Any member whose name does not start with Deprecated needs a case here, or
            // Initialize throws while building the table.
            default: throw new Exception( "RaceActionTypeData.ctor: no switch case defined for Type '" + Type + "'!" );
        }

        // Multiplying by 1f and rounding returns the same whole number, for example 45 becomes
        // 45.0 and then 45 again.
        BaseMonthsToComplete = UnityEngine.Mathf.RoundToInt( BaseMonthsToComplete * 1f );

        // Everything below runs only for valid types, so invalid entries never query the language
        // table or load an icon.
        if ( IsValid )
        {
            // A missing log type is reported but does not stop construction.
            if ( LogType == RaceActionLogType.Unknown )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No RaceActionLogType for " + Type, Verbosity.Displayed );

            // Localization keys are built from the enum name, for example
            // RaceAction_Name_BuildMilitaryOutpost.
            this.Name = Language.Current.GetValue( "RaceAction_Name_" + Type );

            // The icon path also uses the enum name under Misc/Actions, with the argument 32 and
            // clamped texture wrapping.
            NotificationIcon = Game.Instance.LoadImage( "Misc/Actions/" + Type, 32, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp );

            // Only actions logged at their start get a start description; the others keep
            // DescriptionOnStart empty.
            switch (LogType)
            {
                case RaceActionLogType.OnBegin:
                case RaceActionLogType.OnBeginAndEnd:
                    DescriptionOnStart = Language.Current.GetValue( "RaceAction_DescOnStart_" + Type );
                    // When no RaceAction_Desc_ key exists, the start text doubles as the main
                    // description. That also makes the empty check below skip the second lookup.
                    if ( !Language.Current.Contains( "RaceAction_Desc_" + Type ) )
                        Description = DescriptionOnStart; //We copy it over if there is no separate ending
                    break;
            }

            //Could have already been set
            if ( Description == "" )
                Description = Language.Current.GetValue( "RaceAction_Desc_" + Type );

            // Runs last, so copied and freshly loaded texts alike get their placeholders
            // converted.
            Name = TranslateHumanReadableFormatParametersToMachineReadableOnes(Name);
            Description = TranslateHumanReadableFormatParametersToMachineReadableOnes(Description);
            DescriptionOnStart = TranslateHumanReadableFormatParametersToMachineReadableOnes(DescriptionOnStart);
        }
    }
    /// <summary>
    /// Converts named placeholders into positional composite-format indices such as string.Format
    /// uses. For example "{ActingRace} attacks {TargetNode}" becomes "{0} attacks {7}".
    /// </summary>
    private string TranslateHumanReadableFormatParametersToMachineReadableOnes( string text )
    {
        // Empty strings, which invalid types and actions without a start description produce, are
        // returned untouched.
        if ( text.Length <= 0 )
            return text;

        // Each token includes its closing brace, so "{ActingRace}" cannot match inside
        // "{ActingRacePlur}" and "{RelatedInt}" cannot match inside "{RelatedInt2}". The
        // replacement order therefore does not change the result.
        text = text.Replace("{ActingRace}", "{0}");
        text = text.Replace("{RelatedDisease}", "{1}");
        text = text.Replace("{RelatedHiveQueenMood}", "{2}");
        text = text.Replace("{RelatedInt}", "{3}");
        text = text.Replace("{RelatedRace}", "{4}");
        text = text.Replace("{RelatedShipType}", "{5}");
        text = text.Replace("{RelatedTech}", "{6}");
        text = text.Replace("{TargetNode}", "{7}");
        text = text.Replace("{RelatedInt2}", "{8}");
        text = text.Replace("{ActingRacePlur}", "{9}");
        // Tokens not listed here are left as written.
        text = text.Replace("{RelatedRacePlur}", "{10}");

        return text;
    }
    /// <summary>
    /// Turns an exclusion list into an inclusion list: every race from Acutian up to Length-1 that
    /// is not among the arguments is added to RequiresRace. For example, excluding Andor and
    /// Thoraxian adds all other races. Enum members before Acutian are never added.
    /// </summary>
    private void SetRequiredRacesExcludes( params RaceType[] Races )
    {
        for ( RaceType i = RaceType.Acutian; i < RaceType.Length; i++)
            //If we don't match any of the provided races, add it to the required races
            if ( !Configuration.ArrayContains( Races, i ) )
                RequiresRace.Add( i );
    }

    /// <summary>
    /// Appends rather than replaces, so statuses from repeated calls accumulate.
    /// </summary>
    private void SetRequiredRaceStatus( params RaceStatus[] AllowedStatuses )
    {
        this.RequiredRaceStatus.AddRange( AllowedStatuses );
    }

    /// <summary>
    /// Must run before Lookup is read; it builds one entry for every member from None to Length-1.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        // Starts at None, so even the None slot holds an entry, flagged invalid.
        for ( RaceActionType i = RaceActionType.None; i < RaceActionType.Length; i++ )
            Lookup[(int) i] = new RaceActionTypeData( i );
    }

    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Reused across calls to avoid allocating. The list handed out through WhyThisIsInvalidList is
    /// this same instance, so its contents hold only until the next GetChoiceWeight call.
    /// </summary>
    private static readonly List<AbilityUseResultType> tempStatic_GetChoiceWeight = new List<AbilityUseResultType>();

    /// <summary>
    /// Convenience overload that discards the reasons list.
    /// </summary>
    public int GetChoiceWeight( RaceState Race, bool IgnoreRequiredRaceStatus, bool IsSimplyCheckingForValidityOfExisting )
    {
        List<AbilityUseResultType> techList;
        return GetChoiceWeight(Race, IgnoreRequiredRaceStatus, IsSimplyCheckingForValidityOfExisting, out techList );
    }
    /// <summary>
    /// Returns 0 when any reason is collected or the per-type rule rejects the action, and a
    /// positive weight otherwise. IsSimplyCheckingForValidityOfExisting waives cooldowns and lets
    /// attack-type actions report 1.
    /// </summary>
    public int GetChoiceWeight( RaceState Race, bool IgnoreRequiredRaceStatus, 
        //if this is true, then we're just checking to see if IsValid is true for an existing action in progress
        //Therefore, things like going to war are allowed since we kind have to have started the war to get here...
        bool IsSimplyCheckingForValidityOfExisting, out List<AbilityUseResultType> WhyThisIsInvalidList )
    {
        //0 means not valid

        tempStatic_GetChoiceWeight.Clear();
        // The shared list is cleared just above. Every check below appends instead of returning
        // early, so the caller sees all failing reasons at once.
        WhyThisIsInvalidList = tempStatic_GetChoiceWeight;

        if (IsInvalid)
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_IsInvalid);

        switch (LogType)
        {
            // Passive log entries can never be chosen; this reason alone forces the 0 result
            // further down.
            case RaceActionLogType.PassiveLoggedOnly:
                WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_PassiveLoggedOnly);
                break;
        }
        
        // This test and the next cover both directions of the spacefaring requirement, chosen by
        // RequiresSpacefaringTech.
        if (RequiresSpacefaringTech && Race.IsNotSpacefaring)
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresSpacefaring); //Not even going to fight about it....
        if (!RequiresSpacefaringTech && Race.IsSpacefaring)
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresNotSpacefaring); //Not even going to fight about it....

        // With a threshold of 14400, for example, the check fails while GetGameSecond() is below
        // 14400; a threshold of 0 is skipped.
        if (InvalidUntilGameSecond > 0 && World.Instance.GetGameSecond() < InvalidUntilGameSecond)
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_InvalidUntilGameSecond);

		// Skipped when the caller ignores status or the list is empty; otherwise the race's
		// current status must be one of the allowed values.
		if ( !IgnoreRequiredRaceStatus && 
      	    RequiredRaceStatus.Count > 0 && !RequiredRaceStatus.Contains( Race.CurrentState ) )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiredRaceStatus); 
		if ( RequiresRobotic && !Race.TypeData.IsRobotic )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresRobotic); 
        if ( RequiresNonRobotic && Race.TypeData.IsRobotic )
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiredNonRobotic); 
        // The enum's zero value means no resource is needed; otherwise any stockpile above 0
        // passes.
        if ( RequiresResource != default( StockpileItemType ) )
        {
            if ( Race.GetTotalStockpileOfResource( RequiresResource ) <= 0f )
                WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresResource); 
        }

        // The far-superior-foe query runs once and serves both opposite requirements.
        if ( RequiresUnderAttackFromFarSuperiorFoe || RequiresNotUnderAttack )
        {
            bool underAttackFromFarSuperiorFoe = Race.GetIsUnderAttackFromFarSuperiorFoe();
			if (RequiresUnderAttackFromFarSuperiorFoe && !underAttackFromFarSuperiorFoe)
				WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresUnderAttackFromFarSuperiorFoe); 
			if (RequiresNotUnderAttack && underAttackFromFarSuperiorFoe)
				WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresNotUnderAttack); 
		}
        // Exactly one owned planet passes; zero, or two or more, fail.
        if ( RequiresOnlyOnePlanetHeld && Race.GetNumberOfOwnedPlanets() != 1 )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresOnlyOnePlanetHeld); 

        if ( RequiresRace.Count > 0 && !RequiresRace.Contains( Race.TypeData.Type ) )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresRace); 
        if ( ExcludesRace.Count > 0 && ExcludesRace.Contains( Race.TypeData.Type ) )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_ExcludesRace); 
        // Stops at the first owned planet of any listed type.
        if ( RequiresPlanetType.Count > 0 )
        {
            bool foundRequiredPlanet = false;
            for ( int i = 0; i < RequiresPlanetType.Count; i++ )
            {
                if ( Race.GetHasPlanetOfType( RequiresPlanetType[i] ) )
                {
                    foundRequiredPlanet = true;
                    break;
                }
            }
            if ( !foundRequiredPlanet )
				WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresPlanetType); 
        }

        // Computed for every action, and a null result adds NoPlanets. The per-type rules below
        // can therefore use compatiblePlanet without a null check, because a null value already
        // returns 0.
        MetaMapNode compatiblePlanet = Race.GetMostCompatibleOwnedPlanet();
        if ( compatiblePlanet == null )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_NoPlanets); 

        if ( RequiresEventType != NodeEventType.None )
        {
            bool foundRequiredEvent = false;
            // The delegate cannot break out of the iteration, so it keeps setting the flag; any
            // dockable node with a matching current event is enough.
            Race.DoForDockables( delegate( MetaMapNode node )
            {
                if ( node.CurrentEvent != null && node.CurrentEvent.Type == RequiresEventType )
                        foundRequiredEvent = true;
            } );
            if (!foundRequiredEvent)
				WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresEventType); 
        }

        if ( IsAttackAction )
        {
            List<AbilityUseResultType> ResultTypeList;
            // The war check's own failure reasons are copied in, so the caller sees why the race
            // may not go to war.
            if ( !Race.GetMayGoToWar( out ResultTypeList, IsAtBehestOfPlayerOrHonorResponse ) )
                WhyThisIsInvalidList.AddRange( ResultTypeList );
		}

        if ( RequiresInFederation && Race.CurrentAlliance != AllianceType.Federation )
			WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_RequiresInFederation); 

        if ( ConstructsOutOfMoon != MetaMapNodeType.None )
        {
            // A null result means no owned planet has uncolonized moons in its stockpile, which
            // moon-based constructions need.
            MetaMapNode moonNode = Race.GetPlanetWithResource( StockpileItemType.UncolonizedMoons );
            if ( moonNode == null )
				WhyThisIsInvalidList.Add(AbilityUseResultType.CV_Action_ConstructsOutOfMoon); 
        }

        // Any collected reason makes the action invalid; the weight rules below run only for
        // actions that passed every check.
        if ( WhyThisIsInvalidList.Count > 0 )
            return 0;

        #region

        // Each case returns its weight directly; 0 still means the action is not worth choosing,
        // even after passing the checks above.
        switch ( Type )
        {
            // Attack actions and the two drastic actions report 1 only when an existing action is
            // revalidated, so a new one gets weight 0 here.
            case RaceActionType.Old_AttackingPlanet:
            case RaceActionType.Old_PeltianSuicideBombers:
            case RaceActionType.BuildAcutianPlanetCracker:
            case RaceActionType.EvuckGasGiantIgnition:
            case RaceActionType.Attack_HonorResponse:
            case RaceActionType.Attack_HydralRequest:
            case RaceActionType.Attack_BurlustTurmoil:
            case RaceActionType.Attack_BoarineBacklashAfterAssassination:
            case RaceActionType.Attack_PreyOnCriticallyWeakPlanet:
            case RaceActionType.Attack_TargetOfOpportunity:
            case RaceActionType.Attack_LowAttitude:
            case RaceActionType.Attack_UtterHatred:
                {
                    if (IsSimplyCheckingForValidityOfExisting)
                        return 1;
                    else
                        return 0;
                }
            // Fixed weight of 1 once the generic checks pass; cloning, self-assembly, spacefaring
            // development and spy probes do the same.
            case RaceActionType.BreedingFrenzy:
                {
                    return 1;
                }
            // Outpost weights come from the race's own priority for that node type.
            case RaceActionType.BuildManufacturingOutpost:
                {
                    return Race.GetPriorityOfBuildingOutpostType(MetaMapNodeType.ManufacturingOutpost);
                }
            case RaceActionType.BuildMilitaryOutpost:
                {
                    return Race.GetPriorityOfBuildingOutpostType(MetaMapNodeType.MilitaryOutpost);
                }
            case RaceActionType.BuildScienceOutpost:
                {
                    return Race.GetPriorityOfBuildingOutpostType(MetaMapNodeType.ScienceOutpost);
                }
            // Weight 0, so this action never scores as a choice, even after passing the checks.
            case RaceActionType.ResearchNewShipTechnology:
                {
                    return 0;
                }
            case RaceActionType.CloningProgram:
                {
                    return 1;
                }
            case RaceActionType.DevelopSpacefaringTechnology:
                {
                    return 1;
                }
            case RaceActionType.Old_InternalWar:
                {
                    if (IsSimplyCheckingForValidityOfExisting)
                        return 1;
                    else
                        return 0;
                }
            case RaceActionType.SelfAssemblyProgram:
                {
                    return 1;
                }
			case RaceActionType.SendSpyProbesToSpacefaringPlanets:
				{
					return 1;
				}
            // 180 months (6 * 30) must have passed since the last use, unless an existing action
            // is revalidated. Then the midpoint of the birth rate is compared with the midpoint of
            // the death rate on the most compatible planet. For example, birth 2..6 (midpoint 4)
            // against death 1..5 (midpoint 3) gives 0; the action scores 1 only when births do not
            // outpace deaths.
            case RaceActionType.PiteousPlight:
                {
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 6 * 30 )
                        return 0;
                    else if ( ( compatiblePlanet.GetMinimumBirthRate( compatiblePlanet.Owner.Type ) + compatiblePlanet.GetMaximumBirthRate( compatiblePlanet.Owner.Type ) ) / 2 >
                        ( compatiblePlanet.GetMinimumDeathRate( compatiblePlanet.Owner.Type ) + compatiblePlanet.GetMaximumDeathRate( compatiblePlanet.Owner.Type ) ) / 2 )
                        return 0;
                    else
                        return 1;
                }
            // Same cooldown and birth-versus-death test as PiteousPlight, applied to the same most
            // compatible planet.
            case RaceActionType.PiraticalExodus:
                {
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 6 * 30 )
                        return 0;
                    else if ( ( compatiblePlanet.GetMinimumBirthRate( compatiblePlanet.Owner.Type ) + compatiblePlanet.GetMaximumBirthRate( compatiblePlanet.Owner.Type ) ) / 2 >
                        ( compatiblePlanet.GetMinimumDeathRate( compatiblePlanet.Owner.Type ) + compatiblePlanet.GetMaximumDeathRate( compatiblePlanet.Owner.Type ) ) / 2 )
                        return 0;
                    else
                        return 1;
                }
            // Only Federation members with Influence at or below -100 qualify. The weight is the
            // Federation's planet count plus one per full 100 of negative influence; for example,
            // 5 planets and Influence -250 give 5 + 2 = 7.
            case RaceActionType.GrumbleAboutHydral:
                {
                    if ( Race.CurrentAlliance != AllianceType.Federation )
                        return 0;
                    else
                    {
                        if ( Race.Influence > -100 )
                            return 0;
                        int result = World.Instance.GetNumberOfPlanetsInAlliance( AllianceType.Federation );
                        result += UnityEngine.Mathf.FloorToInt( Race.Influence / -100 );
                        return result;
                    }
                }
            case RaceActionType.WarmUpToHydral:
                {
                    // Needs Influence of at least 50 and no negative value recorded for the
                    // grumbling betrayal factor.
                    if ( Race.Influence < 50f )
                        return 0;
                    else if ( Race.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] < 0f )
                        return 0;
                    else
                        return 1;
                }
            // Needs one of the race's own planets with some RCI bar below -100, plus at least one
            // friendly partner race with such a planet too. The weight is 1 + partners +
            // floor(accumulated negative RCI / 200).
            case RaceActionType.CollaborateOnSelfImprovement:
                {
                    //Must be at least one planet where RCI < -100
                    bool foundValidPlanet = false;
                    float totalNegativeRCI = 0f;
                    // Planets are visited until the first qualifying bar is found, and negative
                    // impacts are summed only up to that point, since later calls return at once.
                    // For example, a first planet whose first two bars are -30 and -120 gives a
                    // total of 150 and ends the search.
                    Race.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        if ( foundValidPlanet )
                            return;
                        for ( RCIBarType type = RCIBarType.Economic; type < RCIBarType.Length; type++ )
                        {
                            if ( planet.GetRCIImpact( type, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) < 0f )
                                totalNegativeRCI += -planet.GetRCIImpact( type, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                            if ( planet.GetRCIImpact( type, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) >= -100 )
                                continue;
                            foundValidPlanet = true;
                            break;
                        }
                    } );
                    if ( !foundValidPlanet )
                        return 0;
                    //Must be at least one other race where they like us, and are allied, and we like them
                    int validTargetsFound = 0;
                    // A partner must be another race with non-negative attitude in both
                    // directions, no attack either way, and a planet of its own with a bar below
                    // -100.
                    World.Instance.DoForRacesMeeting( null, delegate( RaceState OtherRace )
                     {
                         if ( OtherRace.TypeData.Type == Race.TypeData.Type )
                             return;
                         if ( OtherRace.GetAttitude( Race.TypeData.Type ) < 0 )
                             return;
                         if ( Race.GetAttitude( OtherRace.TypeData.Type ) < 0 )
                             return;
                         if ( Race.GetIsAttacking( OtherRace ) )
                             return;
                         if ( OtherRace.GetIsAttacking( Race ) )
                             return;
                         //Must be at least one planet where RCI < -100
                         bool foundValidOtherPlanet = false;
                         OtherRace.DoForPlanets( delegate( MetaMapNode planet )
                         {
                             if ( foundValidOtherPlanet )
                                 return;
                             for ( RCIBarType type = RCIBarType.Economic; type < RCIBarType.Length; type++ )
                             {
                                 if ( planet.GetRCIImpact( type, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) >= -100 )
                                     continue;
                                 foundValidOtherPlanet = true;
                                 break;
                             }
                         } );
                         if ( !foundValidOtherPlanet )
                             return;
                         validTargetsFound++;
                     } );
                    if ( validTargetsFound == 0 )
                        return 0;
                    // For example, two partners and a total of 450 give 1 + 2 + floor(2.25) = 5.
                    int multiplier = 1 + validTargetsFound;
                    multiplier += UnityEngine.Mathf.FloorToInt( totalNegativeRCI / 200f );
                    return multiplier;
                }
            // Scans the other races this race regards negatively that own a planet whose Economic
            // impact exceeds 25, tallying them and the size of the dislike.
            case RaceActionType.Embargo:
                {
                    int validTargetsFound = 0;
                    float totalNegativeAttitude = 0;
                    World.Instance.DoForRacesMeeting( null, delegate( RaceState OtherRace )
                     {
                         if ( OtherRace.TypeData.Type == Race.TypeData.Type )
                             return;
                         float myAttitudeToard = Race.GetAttitude( OtherRace.TypeData.Type );
                         if ( myAttitudeToard >= 0 )
                             return;
                         //Must be at least one other planet where Economic > 25
                         bool foundValidOtherPlanet = false;
                         OtherRace.DoForPlanets( delegate( MetaMapNode planet )
                         {
                             if ( foundValidOtherPlanet )
                                 return;
                             if ( planet.GetRCIImpact( RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) <= 25f )
                                 return;
                             foundValidOtherPlanet = true;
                         } );
                         if ( !foundValidOtherPlanet )
                             return;
                         totalNegativeAttitude += -myAttitudeToard;
                         validTargetsFound++;
                     } );
                    if ( validTargetsFound == 0 )
                        return 0;
                    int multiplier = validTargetsFound;
                    multiplier += UnityEngine.Mathf.FloorToInt( totalNegativeAttitude / 100f );
                    return 0;
                }
            // Spread actions score 1 exactly when GetIsValid accepts them, so GetIsValid holds
            // their real conditions.
            case RaceActionType.BurlustSpreadHate:
            case RaceActionType.AndorSpreadLove:
            case RaceActionType.EvuckSpreadMistrust:
            case RaceActionType.ThoraxianSpreadFear:
            case RaceActionType.PeltianSpreadCalm:
            case RaceActionType.SkylaxianSpreadScience:
            case RaceActionType.AcutianSpreadIndustry:
            case RaceActionType.BoarineSpreadDefenses:
                {
                    if ( !GetIsValid( Race, IsSimplyCheckingForValidityOfExisting ) )
                        return 0;
                    else
                        return 1;
                }
            case RaceActionType.EvuckInfectEnemyPlanet:
                {
					// Same 180-month cooldown as PiteousPlight, waived when an existing action is
					// revalidated.
					if (!IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed(Type) < 6 * 30)
						return 0;
					return 1;
                }
            case RaceActionType.EvuckTechnologySpyProbes:
                {
                    return 1;
                }
            // Needs a planet with buildup of at least 100. The weight is the race-wide total
            // buildup divided by 100 with integer truncation, so 120 + 50 = 170 gives 1.
            case RaceActionType.HarvestSpaceJunk:
                {
                    bool foundAnyEqualToOrGreaterThan100 = false;
                    int counter = 0;
                    Race.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        if ( planet.SpaceJunkBuildup >= 100 )
                            foundAnyEqualToOrGreaterThan100 = true;
                        counter += planet.SpaceJunkBuildup;
                    } );
                    if ( !foundAnyEqualToOrGreaterThan100 )
                        return 0;
                    return counter / 100;
                }
            // Scores 1 if any owned planet has a current disease, otherwise 0.
            case RaceActionType.Quarantine:
            case RaceActionType.Antivirus:
                {
                    bool foundAnyMatching = false;
                    Race.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        if ( planet.CurrentDisease == DiseaseType.None )
                            return;
                        foundAnyMatching = true;
                    } );
                    return foundAnyMatching ? 1 : 0;
                }
            // Uses the worst Economic bar across the race's planets. For example, -73 gives
            // ceil(-23 / -5) = ceil(4.6) = 5, and -51 already gives 1.
            case RaceActionType.Privateering:
            case RaceActionType.ReinvestmentPeriod:
                {
                    float val = Race.GetLowestOfAnyPlanet( RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                    if ( val >= -50 )
                        return 0;
                    return UnityEngine.Mathf.CeilToInt( ( val + 50 ) / -5 );//At -50 you get zero, at -100 you would get 10
                }
            case RaceActionType.MassDieOff:
            case RaceActionType.ChopShopping:
            case RaceActionType.SwordsToNeedles:
                {
                    // Same curve on the worst Medical bar.
                    float val = Race.GetLowestOfAnyPlanet( RCIBarType.Medical, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                    if ( val >= -50 )
                        return 0;
                    return UnityEngine.Mathf.CeilToInt( ( val + 50 ) / -5 );//At -50 you get zero, at -100 you would get 10
                }
            // Same curve on the worst Environmental bar; MartialLaw below uses PublicOrder.
            case RaceActionType.GreenRevolution:
                {
                    float val = Race.GetLowestOfAnyPlanet( RCIBarType.Environmental, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                    if ( val >= -50 )
                        return 0;
                    return UnityEngine.Mathf.CeilToInt( ( val + 50 ) / -5 );//At -50 you get zero, at -100 you would get 10
                }
            case RaceActionType.MartialLaw:
                {
                    float val = Race.GetLowestOfAnyPlanet( RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue );
                    if ( val >= -50 )
                        return 0;
                    return UnityEngine.Mathf.CeilToInt( ( val + 50 ) / -5 );//At -50 you get zero, at -100 you would get 10
                }
            // Searches every planet in the world except the race's own. A candidate needs a
            // wellbeing multiplier under 0.5, an owner whose attitude toward this race is
            // non-negative, and this race's attitude toward that owner of at least -50.
            case RaceActionType.Andor_SendInAssistance:
                {
                    //Must be at least one other planet with wellbeing below 50% whose owner doesn't dislike us
                    bool foundEligiblePlanet = false;
                    World.Instance.DoForPlanets( delegate( MetaMapNode node )
                    {
                        if ( node.Owner.Type == Race.TypeData.Type )
                            return;
                        if ( node.GetWellbeingMultiplier() >= 0.50f )
                            return;
                        if ( node.Owner.State.GetAttitude( Race.TypeData.Type ) < 0
                             || Race.GetAttitude( node.Owner.State.TypeData.Type ) < -50 )
                            return;
                        foundEligiblePlanet = true;
                    } );
                    if ( !foundEligiblePlanet )
                        return 0;
                    return 1;//Just in case we have unused slots...
                }
            case RaceActionType.Andor_PacifyPirateBase:
                {
                    // Eligibility is decided entirely by the race state.
                    return Race.GetCanDoPacifyPirateBase() ? 1 : 0;
                }
            // Needs some planet whose owner regards this race at 50 or more and which holds any
            // anti-Federation demonstrators or insurgents.
            case RaceActionType.Andor_SpreadFederationPropaganda:
                {
                    //Must be at least one planet where A >= 50 that has anti-federation demonstrators or insurgents
                    bool foundEligiblePlanet = false;
                    World.Instance.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        if ( planet.Owner.State.GetAttitude( Race.TypeData.Type ) < 50 )
                            return;
                        if ( planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] <= 0f
                            && planet.Stockpile[StockpileItemType.AntiFederationInsurgents] <= 0f )
                            return;
                        foundEligiblePlanet = true;
                    } );
                    if ( !foundEligiblePlanet )
                        return 0;
                    return 1;
                }
            // Both an intrusive installation to hit and an armada to send must exist.
            case RaceActionType.SabotageIntrusiveSpaceInstallation:
                {
                    if ( Race.FindIntrusiveSpaceInstallation() == null )
                        return 0;
                    if ( Race.GetPicketOrRaidArmada() == null )
                        return 0;
                    return 1;
                }

            // Reached only by types that pass every generic check yet have no case here; passive
            // and invalid types return 0 earlier and never get this far.
            default: throw new Exception( "Error! GetChoiceWeight has no case defined for " + Type );
        }
        #endregion

    }

    /// <summary>
    /// Extra checks for the spread actions; every other type is treated as valid.
    /// IsSimplyCheckingForValidityOfExisting waives only the 80-month cooldown, not the alliance or
    /// attitude conditions.
    /// </summary>
    public bool GetIsValid( RaceState Race, bool IsSimplyCheckingForValidityOfExisting )
    {
        switch ( Type )
        {
            // Outside the Federation, and it needs another race whose attitude toward us is at
            // least 10 plus another race we regard below -50.
            case RaceActionType.BurlustSpreadHate:
                {
                    if ( Race.CurrentAlliance == AllianceType.Federation )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    //Must be at least one other race whose attitude toward us is positive
                    bool foundRaceTarget = false;
                    // The flag turns later callbacks into no-ops once a match is found, since the
                    // delegate cannot stop the iteration.
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceTarget )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( OtherRace.GetAttitude( Race.TypeData.Type ) < 10f )
                            return;
                        foundRaceTarget = true;
                    } );
                    if ( !foundRaceTarget )
                        return false;
                    //Must be at least one other race whom we hate
                    bool foundRaceSource = false;
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceSource )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( Race.GetAttitude( OtherRace.TypeData.Type ) >= -50f )
                            return;
                        foundRaceSource = true;
                    } );
                    if ( !foundRaceSource )
                        return false;
                    return true;
                }
            // Mirror of BurlustSpreadHate: inside the Federation, with a loved race (our attitude
            // above 50) as the source.
            case RaceActionType.AndorSpreadLove:
                {
                    if ( Race.CurrentAlliance != AllianceType.Federation )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    //Must be at least one other race whose attitude toward us is positive
                    bool foundRaceTarget = false;
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceTarget )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( OtherRace.GetAttitude( Race.TypeData.Type ) < 10f )
                            return;
                        foundRaceTarget = true;
                    } );
                    if ( !foundRaceTarget )
                        return false;
                    //Must be at least one other race whom we love
                    bool foundRaceSource = false;
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceSource )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( Race.GetAttitude( OtherRace.TypeData.Type ) <= 50f )
                            return;
                        foundRaceSource = true;
                    } );
                    if ( !foundRaceSource )
                        return false;
                    return true;
                }
            // Outside the Federation, and only once it has formed. A grudge exists if Influence is
            // at most -50 or we regard some Federation race at -50 or below. The target must be a
            // non-Federation race regarding us at 10 or more.
            case RaceActionType.EvuckSpreadMistrust:
                {
                    if ( Race.CurrentAlliance == AllianceType.Federation )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    if ( !World.Instance.HasFederationFormed )
                        return false;
                    //Must be at least one other race who is in the Federation, where our attitude toward them is negative
                    bool doWeHaveAGrudge = Race.Influence <= -50f;
                    if ( !doWeHaveAGrudge )
                        Race.DoForRaces( delegate( RaceState OtherRace )
                        {
                            if ( doWeHaveAGrudge )
                                return;
                            if ( OtherRace == Race )
                                return;
                            if ( OtherRace.CurrentAlliance != AllianceType.Federation )
                                return;
                            if ( Race.GetAttitude( OtherRace.TypeData.Type ) > -50f )
                                return;
                            doWeHaveAGrudge = true;
                        } );
                    if ( !doWeHaveAGrudge )
                        return false;
                    //Must be at least one other race who is not in the federation, and with whom we don't dislike
                    bool foundRaceTarget = false;
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceTarget )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( OtherRace.CurrentAlliance == AllianceType.Federation )
                            return;
                        if ( OtherRace.GetAttitude( Race.TypeData.Type ) < 10f )
                            return;
                        foundRaceTarget = true;
                    } );
                    if ( !foundRaceTarget )
                        return false;
                    return true;
                }
            // Only Federation membership and the cooldown are checked.
            case RaceActionType.ThoraxianSpreadFear:
                {
                    if ( Race.CurrentAlliance != AllianceType.Federation )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    return true;
                }
            // Like EvuckSpreadMistrust but based on trust: Influence of at least 10, or a
            // Federation race we regard at 10 or more.
            case RaceActionType.PeltianSpreadCalm:
                {
                    if ( Race.CurrentAlliance == AllianceType.Federation )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    if ( !World.Instance.HasFederationFormed )
                        return false;
                    //Must be at least one other race who is in the Federation, where our attitude toward them is positive
                    bool doWeHaveATrust = Race.Influence >= 10;
                    if ( !doWeHaveATrust )
                        Race.DoForRaces( delegate( RaceState OtherRace )
                        {
                            if ( doWeHaveATrust )
                                return;
                            if ( OtherRace == Race )
                                return;
                            if ( OtherRace.CurrentAlliance != AllianceType.Federation )
                                return;
                            if ( Race.GetAttitude( OtherRace.TypeData.Type ) < 10f )
                                return;
                            doWeHaveATrust = true;
                        } );
                    if ( !doWeHaveATrust )
                        return false;                    
                    //Must be at least one other race who is not in the federation, and with whom we don't dislike
                    bool foundRaceTarget = false;
                    Race.DoForRaces( delegate( RaceState OtherRace )
                    {
                        if ( foundRaceTarget )
                            return;
                        if ( OtherRace == Race )
                            return;
                        if ( OtherRace.CurrentAlliance == AllianceType.Federation )
                            return;
                        if ( OtherRace.GetAttitude( Race.TypeData.Type ) < 10f )
                            return;
                        foundRaceTarget = true;
                    } );
                    if ( !foundRaceTarget )
                        return false;
                    return true;
                }
            // Requires membership in a shared, non-individualized alliance and an ally with mutual
            // attitude of at least 10.
            case RaceActionType.SkylaxianSpreadScience:
            case RaceActionType.AcutianSpreadIndustry:
            case RaceActionType.BoarineSpreadDefenses:
                {
                    if ( Race.CurrentAlliance == AllianceType.None )
                        return false;
                    // Individualized alliances are rejected, so only alliances that are not
                    // individualized count.
                    if ( Race.CurrentAlliance.GetData().IsIndividualizedAlliance )
                        return false;
                    if ( !IsSimplyCheckingForValidityOfExisting && Race.GetMonthsSinceActionLastUsed( Type ) < 80 )
                        return false;
                    //Must be at least one other race, allied with us, not ourselves, where our attitude toward them and theirs toward ourselves are both either positive or nearly neutral
                    bool foundValidTarget = false;
                    Race.DoForRaces( delegate( RaceState OtherRace1 )
                    {
                        if ( foundValidTarget )
                            return;
                        if ( OtherRace1 == Race )
                            return;
                        if ( OtherRace1.CurrentAlliance != Race.CurrentAlliance )
                            return;
                        if ( Race.GetAttitude( OtherRace1.TypeData.Type ) < 10f )
                            return;
                        if ( OtherRace1.GetAttitude( Race.TypeData.Type ) < 10f )
                            return;

                        foundValidTarget = true;
                    } );
                    if ( !foundValidTarget )
                        return false;
                    return true;
                }
            // Types without extra rules pass, so GetIsValid alone never rejects them.
            default:
                return true;
        }
    }
}
