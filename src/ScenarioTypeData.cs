/*
 * Builds one record of rules for every ScenarioType and decides whether the current combat is won,
 * lost or still running. Initialize constructs a ScenarioTypeData for each enum value from None up
 * to, but not including, Length. It stores each record in the static Lookup array by enum value,
 * then builds SortedScenarios and SortedScenarioTypes ordered by group and then display name. Each
 * constructor fills its settings through one large switch, then derives a flag, loads localized
 * text and calls the two auto-resolve helpers. GetCombatConclusion later checks the stored victory
 * and defeat conditions against World.Instance.CurrentCombat. ReloadText re-reads localized names
 * for the records already in Lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Every per-type setting is a public field. Those marked readonly can only be assigned by their
/// initializers or by the constructor, so a new scenario type's settings must go into the
/// constructor's switch rather than being set afterwards.
/// </summary>
public class ScenarioTypeData {
    /// <summary>
    /// Indexed by (int)ScenarioType. Every slot is null until Initialize runs; after that, every
    /// value below Length has an entry, including None.
    /// </summary>
    public static readonly ScenarioTypeData[] Lookup = new ScenarioTypeData[(int)ScenarioType.Length];
    #region instance fields and properties
    /// <summary>
    /// Assigned before the switch because that switch, the nested switches and both auto-resolve
    /// helpers all branch on it.
    /// </summary>
    public readonly ScenarioType Type;
    /// <summary>
    /// Left writable, unlike most fields, because SetText replaces it. It holds the localized name
    /// wrapped in a group tag. It stays empty for None and Length, because SetText never runs for
    /// those two.
    /// </summary>
    public string Name = "";
    public string Description = "";
    public readonly bool EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships;
    /// <summary>
    /// Only the DuelingBurlustWarlord case replaces this default.
    /// </summary>
    public readonly MusicType Music = MusicType.GeneralCombatMusic;
    /// <summary>
    /// Set only by SmuggleInResistanceFighters, DeliverSpacefaringTech and
    /// Quest_DeliverTechnicalDocuments. AutoResolve_GetNumberOfDeliveriesToLog returns 0 for every
    /// other type.
    /// </summary>
    public readonly bool IsDeliveryStyleSmugglingRun;
    public readonly bool IsSpyProbeAlertRun;
    public readonly bool SecondSideHasTheConstellations;
    /// <summary>
    /// The first sort key in Initialize and the selector for the name tag in SetText. Any case that
    /// doesn't assign it keeps BlahCombat.
    /// </summary>
    public readonly ScenarioGroupForOrder OrderGroup = ScenarioGroupForOrder.BlahCombat;
    /// <summary>
    /// Set only by PirateDefenseLowOrbit and PirateDefenseNearCivilianOutpost. After the switch, it
    /// also switches on IsWonWhenAllEnemyDronesGone.
    /// </summary>
    public readonly bool IsProtecctionMission;
    /// <summary>
    /// No case assigns this directly. It is copied from IsProtecctionMission once the switch has
    /// run, so for every loaded type the two flags hold the same value.
    /// </summary>
    public readonly bool IsWonWhenAllEnemyDronesGone;
    /// <summary>
    /// Changes GetCombatConclusion_Inner from requiring every standard victory condition to
    /// returning Won on the first fulfilled one. Only FirstEncounter sets it.
    /// </summary>
    public readonly bool IsWonWhenAnyVictoryConditionMet;
    public readonly bool DisablesSpecialAbilities;
    /// <summary>
    /// Both this field and OpportunisticAlliedSides are 2 for the two
    /// Attack...OutpostDefensiveArmadas types and 0 for every other type.
    /// </summary>
    public readonly int OpportunisticEnemySides;
    public readonly int OpportunisticAlliedSides;
    public readonly bool PreventsSidesAfterTheFirst;
    /// <summary>
    /// 4 for HoldOffOverwhelmingAttack, 3 for AttackPlanetaryDefensiveArmadas, and 0 elsewhere.
    /// </summary>
    public readonly int TryForXInvolvedNodesAttackingMainNode;
    public readonly bool VictoryDestroysAllParentNodeArmadas;
    public readonly bool IsDuelScenario;
    public readonly bool CanOnlySeedCivilianGoodiesRelatedToThisScenarioType;
    /// <summary>
    /// 60 for DuelingBurlustWarlord and 10000 for FirstEncounter; every other type keeps 0.
    /// </summary>
    public readonly int PreventsWithdrawForXTurns;
    /// <summary>
    /// Only AttackLocalSmugglers sets this, to 40. Note that this field and MaxTurnsCanTake are
    /// separate fields.
    /// </summary>
    public readonly int MaxTurnsInBattleBeforeFail;
    public readonly bool IsInescapeableBattle;
    public readonly bool PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth;

    /// <summary>
    /// Entries stay in the order AddAllegianceRule is called. Each entry holds a source group, a
    /// target group and a result. Several cases add rules in both directions between the first and
    /// second AI sides.
    /// </summary>
    public readonly List<AllegianceRule> AllegianceRules = new List<AllegianceRule>();
    /// <summary>
    /// Each entry pairs a target group with a flag and a boolean, in the order AddSideFlagRule is
    /// called.
    /// </summary>
    public readonly List<SideFlagRule> SideFlagRules = new List<SideFlagRule>();

    /// <summary>
    /// Each Min/Max array pair below has exactly five slots, filled by SetArrayValues. A type that
    /// never fills a pair keeps zeros in every slot. In every case in the constructor, each Min
    /// entry is no greater than the matching Max entry. For example, DestroyPirateBase gets 3 and 5
    /// in slot 2 of ConstellationMin and ConstellationMax.
    /// </summary>
    public readonly int[] ConstellationMin = new int[5];
    public readonly int[] ConstellationMax = new int[5];
    public readonly int[] HydralTechMin = new int[5];
    public readonly int[] HydralTechMax = new int[5];
    public readonly int[] DefensiveGoodiesMin = new int[5];
    public readonly int[] DefensiveGoodiesMax = new int[5];
    public readonly int[] CivilianGoodiesMin = new int[5];
    public readonly int[] CivilianGoodiesMax = new int[5];
    public readonly int[] AlternateShipsToSeedMin = new int[5];
    public readonly int[] AlternateShipsToSeedMax = new int[5];
    /// <summary>
    /// Filled only by DuelingBurlustWarlord and RaidHydralTechnologyLab, with each item added using
    /// 1 as its second argument. Those same two types are the only ones that set
    /// AlternateShipsToSeedMin and AlternateShipsToSeedMax.
    /// </summary>
    public readonly ZenmevelRandomDrawBag<ShipType> AlternateEnemyShipTypes = new ZenmevelRandomDrawBag<ShipType>();

    /// <summary>
    /// Remains empty for cases that add nothing to it, such as ExposedConflict, FreighterConvoy,
    /// DuelingBurlustWarlord and the AFA and assassin cases.
    /// </summary>
    public readonly List<CombatLocationType> AllowedLocationTypes = new List<CombatLocationType>();
    /// <summary>
    /// Checked in insertion order by GetCombatConclusion_Inner. SmuggleInResistanceFighters and
    /// ExploringLowOrbitAlliedOrNeutralSpace add no entries, so the victory check is skipped for
    /// them.
    /// </summary>
    public readonly List<ScenarioCondition> StandardVictoryConditions = new List<ScenarioCondition>();
    /// <summary>
    /// A loss requires every entry to be fulfilled at the same time. A type whose only entry is
    /// PlayerWithdrew is therefore lost as soon as the player withdraws.
    /// </summary>
    public readonly List<ScenarioCondition> StandardDefeatConditions = new List<ScenarioCondition>();

    /// <summary>
    /// Only AttackPlanetaryDefensiveArmadas lowers this default, to 4.
    /// </summary>
    public readonly int MaxInvolvedNodes = 5;
    public readonly bool AllowsRacialSpecialFlagships = true;
    public readonly bool AllowedToRescuePilotsDuringAutoResolve = true;
    public readonly bool IsAllowedToSpawnNearAlliesOrEnemies = true;
    /// <summary>
    /// These are four defaults. Only Quest_FreighterDistressCall changes one of them, raising
    /// EnemyToPlayer from 1000 to 5000.
    /// </summary>
    public readonly int StoogingFlagshipDistanceWhenNoConstellations_FriendToPlayer = 3000;
    public readonly int StoogingFlagshipDistanceWhenNoConstellations_EnemyToPlayer = 1000;
    public readonly int StoogingFlagshipDistanceWhenConstellations_FriendToConstellationSide = 1000;
    public readonly int StoogingFlagshipDistanceWhenConstellations_EnemyToConstellationSide = 4000;
    /// <summary>
    /// Many cases assign Unknown explicitly even though it is already the default.
    /// </summary>
    public readonly CombatSideType FirstAISideType = CombatSideType.Unknown;
    /// <summary>
    /// global:: names the enum type explicitly, because this field has the same name as its type.
    /// The constructor logs a line for any loaded type that leaves this as Unknown.
    /// </summary>
    public readonly AutoResolveRules AutoResolveRules = global::AutoResolveRules.Unknown;
    /// <summary>
    /// 2 for DeliverSpacefaringTech, 1.5 for Quest_DeliverTechnicalDocuments, and 1 elsewhere.
    /// </summary>
    public readonly float SpyProbeSeedingCountMultiplier = 1f;
    /// <summary>
    /// Most mission-style cases lower this to 999, and FirstEncounter lowers it to 100. Cases that
    /// don't assign it keep 100000.
    /// </summary>
    public readonly int MaxTurnsCanTake = 100000;

    #endregion instance fields and properties
    #region constructor, initialization, or reloading
    /// <summary>
    /// Initialize calls this once per type. Each case assigns only what differs from the field
    /// defaults. After the switch, each loaded type derives the drone-win flag, warns if no
    /// auto-resolve rule was chosen, loads its text and calls both auto-resolve helpers. The
    /// helpers' return values are discarded here.
    /// </summary>
    public ScenarioTypeData( ScenarioType Type ) {
        this.Type = Type;
        // Cleared only for the None and Length sentinels. A type with no matching case still
        // counts as loaded, so it keeps the default settings and also hits the AutoResolveRules
        // warning below.
        bool loadedSuccessfully = true;
        switch ( this.Type ) {
            // Sentinel values carry no settings, so SetText and the helpers are skipped for them
            // and Name stays empty.
            case ScenarioType.None:
            case ScenarioType.Length:
                loadedSuccessfully = false;
                break;
            case ScenarioType.ExposedConflict:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                // Calling AddVictoryCondition with no ship types passes an empty params array, so
                // the condition's RelatedShipTypes is empty rather than null.
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.ConflictInterventionEmptySpace:
                this.OrderGroup = ScenarioGroupForOrder.BlahCombat;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Won once no Freighter remains. Because PlayerWithdrew is the only defeat condition,
            // withdrawing alone makes this a loss. MaxTurnsCanTake drops from 100000 to 999.
            case ScenarioType.FreighterConvoy:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.Freighter );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.DestroySpecificTargets;
                this.MaxTurnsCanTake = 999;
                break;
            // The three allegiance rules make pirates and their allies hostile to the player, and
            // make any later AI side hostile to the first side but allied to the player. Winning
            // requires that no PirateBase remains.
            case ScenarioType.DestroyPirateBase:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.PirateBase );
                this.AllowedLocationTypes.Add( CombatLocationType.IceBelt );
                this.AllowedLocationTypes.Add( CombatLocationType.AsteroidBelt );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true );
                // Slot by slot, the constellation range runs from 1 to 2 in slot 0 up to 5 to 8 in
                // slot 4. HydralTech is 0 for both min and max in slot 4.
                this.SetArrayValues( this.ConstellationMin,   1, 2, 3, 4, 5 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.HydralTechMin,      0, 1, 1, 1, 0 );
                this.SetArrayValues( this.HydralTechMax,      1, 2, 2, 2, 0 );
                this.VictoryDestroysAllParentNodeArmadas = true;
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Pirates;
                this.AutoResolveRules = AutoResolveRules.DestroySpecificTargets;
                this.MaxTurnsCanTake = 999;
                break;
            // No victory condition is added here. GetCombatConclusion_Inner instead settles this
            // type through its own TroopShip and DeliveriesMade branch. Only CivilianGoodiesMax is
            // set, so CivilianGoodiesMin stays 0 in every slot.
            case ScenarioType.SmuggleInResistanceFighters:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.IsDeliveryStyleSmugglingRun = true;
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.SetArrayValues( this.ConstellationMin, 2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax, 2, 3, 3, 4, 5 );
                this.SetArrayValues( this.CivilianGoodiesMax,  1, 1, 1, 1, 1 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.LoiterACertainAmountOfTime;
                this.MaxTurnsCanTake = 999;
                break;
            // This case and the other orbit-intervention and exploring cases below leave
            // OrderGroup at BlahCombat.
            case ScenarioType.ConflictInterventionHighOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.ConflictInterventionMiddleOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                // The mid-orbit variant is the only orbit intervention that also seeds defensive
                // goodies. The low-orbit variant only seeds more civilian goodies.
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 4 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.ConflictInterventionLowOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // This type adds no victory or defeat conditions. GetCombatConclusion_Inner therefore
            // returns any auto-resolve result, OverButInconclusive once the withdraw check passes,
            // and NotConcluded otherwise.
            case ScenarioType.ExploringLowOrbitAlliedOrNeutralSpace:
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                // Every AI side is allied with every other AI side and neutral toward the player.
                // The enemy-space variant below differs only by making them hostile and adding a
                // victory condition.
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.ExploringLowOrbitEnemy:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Civilian outposts use the lower constellation table and cap HydralTech at 0 in slot
            // 4. The military outpost case below uses the 4-to-14 table.
            case ScenarioType.ConflictInterventionNearCivilianOutpost:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.NearNonMilitaryOutpost );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.HydralTechMin,      0, 1, 1, 1, 0 );
                this.SetArrayValues( this.HydralTechMax,      1, 2, 2, 2, 0 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 2 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 3 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.ConflictInterventionNearMilitaryOutpost:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.NearMilitaryOutpost );
                this.SetArrayValues( this.ConstellationMin,   4, 4, 6, 6, 8 );
                this.SetArrayValues( this.ConstellationMax,   4, 8, 10, 12, 14 );
                this.SetArrayValues( this.HydralTechMin,      1, 2, 2, 2, 1 );
                this.SetArrayValues( this.HydralTechMax,      2, 3, 3, 3, 1 );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // The first AI side is allied to the player and flagged HasNoArmada, its enemies use
            // pirate ships, and later sides are prevented. The middle and low orbit variants keep
            // the pirate flag but drop HasNoArmada and PreventsSidesAfterTheFirst.
            case ScenarioType.PirateDefenseHighOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddSideFlagRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true );
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.PirateDefenseMiddleOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 4 );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // One of only two protection missions. Setting IsProtecctionMission here also turns on
            // IsWonWhenAllEnemyDronesGone after the switch. The enemies of the first side use
            // uninvolved spawners instead of flagships.
            case ScenarioType.PirateDefenseLowOrbit:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true );
                this.EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships = true;
                this.IsProtecctionMission = true;
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Unlike the other pirate-defense cases, this adds no rule toward the player; it only
            // makes all AI sides allied with each other.
            case ScenarioType.PirateDefenseNearCivilianOutpost:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.NearNonMilitaryOutpost );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true );
                this.EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships = true;
                this.IsProtecctionMission = true;
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.HydralTechMin,      0, 1, 1, 1, 0 );
                this.SetArrayValues( this.HydralTechMax,      1, 2, 2, 2, 0 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 2 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 3 );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // The first side is allied with the player, and every later side is hostile to both.
            // The case asks for four involved nodes attacking the main node.
            case ScenarioType.HoldOffOverwhelmingAttack:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.TryForXInvolvedNodesAttackingMainNode = 4;
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 4 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Has no defeat condition. The single victory condition already covers a player
            // withdrawal. The battle is inescapable, and surviving enemy flagship health raises
            // the post-combat cost.
            case ScenarioType.AttackedByAFA:
                this.OrderGroup = ScenarioGroupForOrder.Attacked;
                this.AddVictoryCondition( ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddSideFlagRule( AllegianceRuleGroup.ALL_AI_SIDES, SideScenarioFlag.UsesPirateAndNormalShips, true );
                this.PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth = true;
                this.IsInescapeableBattle = true;
                this.PreventsSidesAfterTheFirst = true;
                this.FirstAISideType = CombatSideType.AFA;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Won once no AFAOrbitalBarracks remains. Unlike AttackedByAFA, it is not inescapable
            // and adds no post-combat cost.
            case ScenarioType.CleaningUpAFA:
                this.OrderGroup = ScenarioGroupForOrder.Attacked;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.AFAOrbitalBarracks );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddSideFlagRule( AllegianceRuleGroup.ALL_AI_SIDES, SideScenarioFlag.UsesPirateAndNormalShips, true );
                this.PreventsSidesAfterTheFirst = true;
                this.FirstAISideType = CombatSideType.AFA;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Matches AttackedByAFA, except that the AI sides use only pirate ships and the first
            // side type is Assassins.
            case ScenarioType.AttackedByAssassins:
                this.OrderGroup = ScenarioGroupForOrder.Attacked;
                this.AddVictoryCondition( ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddSideFlagRule( AllegianceRuleGroup.ALL_AI_SIDES, SideScenarioFlag.UsesPirateShips, true );
                this.PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth = true;
                this.PreventsSidesAfterTheFirst = true;
                this.IsInescapeableBattle = true;
                this.FirstAISideType = CombatSideType.Assassins;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Exactly one BurlustLongshipWarlord is seeded in every slot. Withdrawal is blocked
            // for 60 turns, special abilities are disabled, pilots can't be rescued during
            // auto-resolve, and auto-resolve uses KillEnemiesToAndPastDeath.
            case ScenarioType.DuelingBurlustWarlord:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AlternateEnemyShipTypes.AddItem( ShipType.BurlustLongshipWarlord, 1 );
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues( this.AlternateShipsToSeedMin, 1, 1, 1, 1, 1 );
                this.SetArrayValues( this.AlternateShipsToSeedMax, 1, 1, 1, 1, 1 );
                this.PreventsWithdrawForXTurns = 60;
                this.IsDuelScenario = true;
                this.IsInescapeableBattle = true;
                this.DisablesSpecialAbilities = true;
                this.AllowedToRescuePilotsDuringAutoResolve = false;
                this.Music = MusicType.BurlustsBattleTheme;
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesToAndPastDeath;
                break;
            // Uses the same three allegiance rules as DestroyPirateBase. The difference is that it
            // flags the first side and its allies with UsesPirateShips and wins when only allied
            // or neutral main ships remain.
            case ScenarioType.ApproachingPirateBase:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.IceBelt );
                this.AllowedLocationTypes.Add( CombatLocationType.AsteroidBelt );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, SideScenarioFlag.UsesPirateShips, true );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Pirates;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Shares the Freighter victory condition and PlayerWithdrew defeat condition with
            // FreighterConvoy. The side rules and location types are those of the pirate-base
            // cases.
            case ScenarioType.RaidPirateConvoy:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.Freighter );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.Add( CombatLocationType.IceBelt );
                this.AllowedLocationTypes.Add( CombatLocationType.AsteroidBelt );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true );
                this.AllowsRacialSpecialFlagships = false;
                this.FirstAISideType = CombatSideType.Pirates;
                this.AutoResolveRules = AutoResolveRules.DestroySpecificTargets;
                this.MaxTurnsCanTake = 999;
                break;
            // Won by capturing the first HydralTechnologyLab. Three alternate enemy types are
            // drawn from the bag, seeding 6 to 9 ships in slot 0 up to 14 to 21 in slot 4. The
            // constellation arrays stay zero.
            case ScenarioType.RaidHydralTechnologyLab:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition( ScenarioConditionType.FirstShipOfTypeIsCaptured, ShipType.HydralTechnologyLab );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.Add( CombatLocationType.IceBelt );
                this.AllowedLocationTypes.Add( CombatLocationType.AsteroidBelt );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AlternateEnemyShipTypes.AddItem( ShipType.Golem_NonPowerup, 1 );
                this.AlternateEnemyShipTypes.AddItem( ShipType.WanderingHydralSentinel_NonPowerup, 1 );
                this.AlternateEnemyShipTypes.AddItem( ShipType.MissileOutpost_NonPowerup, 1 );
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues( this.AlternateShipsToSeedMin,  6, 8, 10, 12, 14 );
                this.SetArrayValues( this.AlternateShipsToSeedMax,  9, 12, 14, 17, 21 );
                this.VictoryDestroysAllParentNodeArmadas = true;
                this.AllowsRacialSpecialFlagships = false;
                this.AllowedToRescuePilotsDuringAutoResolve = false;
                this.FirstAISideType = CombatSideType.Pirates;
                this.AutoResolveRules = AutoResolveRules.Docking;
                this.MaxTurnsCanTake = 999;
                break;
            case ScenarioType.CaptureCivilianOutpost:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                // Both ship types go into one condition's RelatedShipTypes array.
                this.AddVictoryCondition( ScenarioConditionType.FirstShipOfTypeIsCaptured, ShipType.ManufacturingOutpost, ShipType.ScienceOutpost );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.Add( CombatLocationType.NearNonMilitaryOutpost );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.HydralTechMin,      0, 1, 1, 1, 0 );
                this.SetArrayValues( this.HydralTechMax,      1, 2, 2, 2, 0 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 2 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 3 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.Docking;
                this.MaxTurnsCanTake = 999;
                break;
            // Pairs the military-outpost location with the higher constellation and HydralTech
            // tables, and wins when no MilitaryOutpost remains.
            case ScenarioType.DestroyMilitaryOutpost:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.MilitaryOutpost );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.Add( CombatLocationType.NearMilitaryOutpost );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   4, 4, 6, 6, 8 );
                this.SetArrayValues( this.ConstellationMax,   4, 8, 10, 12, 14 );
                this.SetArrayValues( this.HydralTechMin,      1, 2, 2, 2, 1 );
                this.SetArrayValues( this.HydralTechMax,      2, 3, 3, 3, 1 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.DestroySpecificTargets;
                this.MaxTurnsCanTake = 999;
                break;
            // Both types run this shared setup. The nested switch below then adds each variant's
            // own differences.
            case ScenarioType.AttackPlanetaryDefensiveArmadas:
            case ScenarioType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 4 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                // For the OnYourOwn variant, the only change is that later sides are blocked. The
                // other variant adds two rules for enemies of the first side, lowers
                // MaxInvolvedNodes from 5 to 4 and asks for three attacking nodes.
                switch ( this.Type ) {
                    case ScenarioType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                        this.PreventsSidesAfterTheFirst = true;
                        break;
                    case ScenarioType.AttackPlanetaryDefensiveArmadas:
                        this.AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE );
                        this.AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL );
                        this.MaxInvolvedNodes = 4;
                        this.TryForXInvolvedNodesAttackingMainNode = 3;
                        break;
                }
                break;
            // This case and the military-outpost case below are the only ones that set
            // OpportunisticEnemySides and OpportunisticAlliedSides. Both also block sides after
            // the first.
            case ScenarioType.AttackCivilianOutpostDefensiveArmadas:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.NearNonMilitaryOutpost );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.OpportunisticEnemySides = 2;
                this.OpportunisticAlliedSides = 2;
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.HydralTechMin,      0, 1, 1, 1, 0 );
                this.SetArrayValues( this.HydralTechMax,      1, 2, 2, 2, 0 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    0, 0, 1, 2, 2 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 2, 3, 3, 3 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.AttackMilitaryOutpostDefensiveArmadas:
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AllowedLocationTypes.Add( CombatLocationType.NearMilitaryOutpost );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.OpportunisticEnemySides = 2;
                this.OpportunisticAlliedSides = 2;
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues( this.ConstellationMin,   4, 4, 6, 6, 8 );
                this.SetArrayValues( this.ConstellationMax,   4, 8, 10, 12, 14 );
                this.SetArrayValues( this.HydralTechMin,      1, 2, 2, 2, 1 );
                this.SetArrayValues( this.HydralTechMax,      2, 3, 3, 3, 1 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Both types win only when every OrbitalScienceLab is captured, counted as parts of
            // one whole. The nested switch below changes only their defensive goodies.
            case ScenarioType.CaptureTechnology:
            case ScenarioType.Quest_ScientistDefection:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AllShipsOfTypeAreCapturedConsideredPartsOfWhole, ShipType.OrbitalScienceLab );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   4, 4, 6, 6, 8 );
                this.SetArrayValues( this.ConstellationMax,   4, 8, 10, 12, 14 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.Docking;
                this.MaxTurnsCanTake = 999;

                // Quest_ScientistDefection seeds far more defensive goodies, from 8 to 10 in slot
                // 0 up to 12 to 14 in slot 4. CaptureTechnology uses the common 0-to-3 table.
                switch ( this.Type ) {
                    case ScenarioType.CaptureTechnology:
                        this.SetArrayValues( DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                        this.SetArrayValues( DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                        break;
                    case ScenarioType.Quest_ScientistDefection:
                        this.SetArrayValues( DefensiveGoodiesMin, 8, 9, 10, 11, 12 );
                        this.SetArrayValues( DefensiveGoodiesMax, 10, 11, 12, 13, 14 );
                        break;
                }
                break;
            // Uses the largest constellation table in the constructor, 14 to 14 in slot 0 up to 18
            // to 19 in slot 4, plus the heavy defensive-goodie table.
            case ScenarioType.Quest_AttackDetentionFacility:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.DetentionFacility );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   14, 14, 16, 16, 18 );
                this.SetArrayValues( this.ConstellationMax,   14, 18, 18, 19, 19 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 8, 9, 10, 11, 12 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 10, 11, 12, 13, 14 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.DestroySpecificTargets;
                this.MaxTurnsCanTake = 999;
                break;
            // Both allegiance rules set AI sides hostile to the player, one for the first side
            // only and one for all AI sides. Auto-resolve loiters, using a base of 30 turns in
            // AutoResolve_GetNumberOfTurnsHasToLoiter.
            case ScenarioType.AssistOrbitalBombardment:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.OrbitalBomber );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.SetArrayValues( this.ConstellationMin,   4, 4, 6, 6, 8 );
                this.SetArrayValues( this.ConstellationMax,   4, 8, 10, 12, 14 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues(   this.CivilianGoodiesMin,    3, 3, 4, 4, 5 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    3, 5, 6, 7, 9 );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.LoiterACertainAmountOfTime;
                break;
            // Flags this type as a delivery run, a spy-probe alert run and a run where the second
            // side has the constellations. No constellation array is set here, so all of them stay
            // zero. Auto-resolve logs one delivery.
            case ScenarioType.DeliverSpacefaringTech:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition( ScenarioConditionType.DeliveriesMade );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.PreventsSidesAfterTheFirst = true;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.IsDeliveryStyleSmugglingRun = true;
                this.SecondSideHasTheConstellations = true;
                this.IsSpyProbeAlertRun = true;
                this.DisablesSpecialAbilities = true;
                this.SpyProbeSeedingCountMultiplier = 2;
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.AllowedToRescuePilotsDuringAutoResolve = false;
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.LoiterACertainAmountOfTime;
                this.MaxTurnsCanTake = 999;
                break;
            // Differs from DeliverSpacefaringTech by setting constellations of 8 to 10 up to 12 to
            // 14. It is not a spy-probe alert run, it uses a 1.5 multiplier, and it leaves pilot
            // rescue allowed.
            case ScenarioType.Quest_DeliverTechnicalDocuments:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition( ScenarioConditionType.DeliveriesMade );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.PreventsSidesAfterTheFirst = true;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.IsDeliveryStyleSmugglingRun = true;
                this.SecondSideHasTheConstellations = true;
                this.SetArrayValues( this.ConstellationMin,   8, 9, 10, 11, 12 );
                this.SetArrayValues( this.ConstellationMax,   10, 11, 12, 13, 14 );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.DisablesSpecialAbilities = true;
                this.SpyProbeSeedingCountMultiplier = 1.5f;
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.LoiterACertainAmountOfTime;
                this.MaxTurnsCanTake = 999;
                break;
            // Won once no SpyProbe remains. No allegiance rule is added here.
            case ScenarioType.AttackLocalSpyProbes:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.SpyProbe );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.DisablesSpecialAbilities = true;
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.AttackLocalSmugglers:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.SmugglerFreighter );
                // Gives this type a 40-turn limit in MaxTurnsInBattleBeforeFail. MaxTurnsCanTake
                // stays at its 100000 default.
                this.MaxTurnsInBattleBeforeFail = 40;
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.PreventsSidesAfterTheFirst = true;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.FirstAISideType = CombatSideType.Pirates;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Adds two victory conditions with IsWonWhenAnyVictoryConditionMet set. Either
            // clearing the enemy main ships or capturing every SurveyPlatform wins. Only the
            // related civilian goodies can seed, exactly one in each slot.
            case ScenarioType.FirstEncounter:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AddVictoryCondition( ScenarioConditionType.AllShipsOfTypeAreCapturedConsideredPartsOfWhole, ShipType.SurveyPlatform );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.PreventsSidesAfterTheFirst = true;
                this.PreventsWithdrawForXTurns = 10000;
                this.CanOnlySeedCivilianGoodiesRelatedToThisScenarioType = true;
                this.SetArrayValues(   this.CivilianGoodiesMin,    1, 1, 1, 1, 1 );
                this.SetArrayValues(   this.CivilianGoodiesMax,    1, 1, 1, 1, 1 );
                this.AllowsRacialSpecialFlagships = false;
                this.IsWonWhenAnyVictoryConditionMet = true;
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesToAndPastDeath;
                this.MaxTurnsCanTake = 100;
                break;
            // The first side is allied with the player and has no armada. The second side is
            // hostile to both, with hostility recorded in both directions between the two AI
            // sides.
            case ScenarioType.Quest_BringSomethingToRaceWhileBlockedByAnotherRace:
                this.OrderGroup = ScenarioGroupForOrder.Quests;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues( this.CivilianGoodiesMin,  0, 0, 1, 2, 3 );
                this.SetArrayValues( this.CivilianGoodiesMax,  1, 2, 3, 3, 4 );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesToAndPastDeath;
                this.MaxTurnsCanTake = 999;
                break;
            // Same rules as the previous quest, except the second side holds the constellations.
            case ScenarioType.Quest_PunchAHoleForRacInDefensesOfAnotherRace:
                this.OrderGroup = ScenarioGroupForOrder.Quests;
                this.AddVictoryCondition( ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.SetArrayValues( this.DefensiveGoodiesMin, 0, 0, 1, 1, 2 );
                this.SetArrayValues( this.DefensiveGoodiesMax, 1, 1, 2, 2, 3 );
                this.SetArrayValues( this.CivilianGoodiesMin,  0, 0, 1, 2, 3 );
                this.SetArrayValues( this.CivilianGoodiesMax,  1, 2, 3, 3, 4 );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.SecondSideHasTheConstellations = true;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesToAndPastDeath;
                this.MaxTurnsCanTake = 999;
                break;
            // The AI sides are neutral toward each other and hostile to the player. A withdrawal
            // counts as a loss only if the player has not destroyed at least one main enemy ship.
            case ScenarioType.Quest_DestroyFlagshipsForBounty_EnemyAll:
                this.OrderGroup = ScenarioGroupForOrder.Quests;
                this.AddVictoryCondition( ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrewWithoutDestroyingAtLeastOneMainEnemyShip );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.NEUTRAL );
                this.FirstAISideType = CombatSideType.Unknown;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // Uses the same bounty conditions as the previous case, but with the allied-first-side
            // rule set used by the quest cases above.
            case ScenarioType.Quest_DestroyFlagshipsForBounty_AlliedFirst:
                this.OrderGroup = ScenarioGroupForOrder.Quests;
                this.AddVictoryCondition( ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrewWithoutDestroyingAtLeastOneMainEnemyShip );
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.SetArrayValues( this.ConstellationMin,   2, 2, 3, 3, 4 );
                this.SetArrayValues( this.ConstellationMax,   2, 4, 5, 6, 8 );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            case ScenarioType.Quest_FreighterDistressCall:
                this.OrderGroup = ScenarioGroupForOrder.Quests;
                this.AddVictoryCondition( ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral );
                this.AddDefeatCondition( ScenarioConditionType.PlayerWithdrew );
                // The defeat check requires every defeat condition to hold, so this type is lost
                // only when the player has withdrawn and no Freighter remains.
                this.AddDefeatCondition( ScenarioConditionType.AbsenceOfShipType, ShipType.Freighter );
                this.AllowedLocationTypes.AddRange( new CombatLocationType[] {
                    CombatLocationType.AsteroidBelt,
                    CombatLocationType.EmptySpace,
                    CombatLocationType.IceBelt
                } );
                // Assigns the default value explicitly. The only real override in this case is the
                // wider enemy stooging distance below.
                this.IsAllowedToSpawnNearAlliesOrEnemies = true;
                this.StoogingFlagshipDistanceWhenNoConstellations_EnemyToPlayer = 5000;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.SECOND_AI_SIDE, AllegianceRuleResult.HOSTILE );
                this.FirstAISideType = CombatSideType.MainGovernment;
                this.AutoResolveRules = AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
                break;
            // An unmatched type keeps every default, and loadedSuccessfully stays true, so this
            // message is followed by the AutoResolveRules warning.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ScenarioTypeData.ctor: no switch case defined for Type '" + this.Type + "'!", Verbosity.Displayed );
                break;
        } //switch
        // Post-switch steps run only for real types, never for None or Length.
        if ( loadedSuccessfully ) {
            if ( this.IsProtecctionMission )
                this.IsWonWhenAllEnemyDronesGone = true;
            if ( this.AutoResolveRules == AutoResolveRules.Unknown )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ScenarioTypeData.ctor: no AutoResolveRules defined for Type '" + this.Type + "'!", Verbosity.Displayed );
            // Passing true forces the text load even though Name is still empty at this point.
            this.SetText( true );
            // Both results are thrown away. With no current combat, each helper returns 0 for the
            // types that need one.
            this.AutoResolve_GetNumberOfTurnsHasToLoiter();
            this.AutoResolve_GetNumberOfDeliveriesToLog();
        }
    } //ctor

    /// <summary>
    /// Returns 0 unless IsDeliveryStyleSmugglingRun is set. The two document-style types always
    /// report one delivery, and SmuggleInResistanceFighters reports one per TroopShip in the
    /// current combat.
    /// </summary>
    public int AutoResolve_GetNumberOfDeliveriesToLog() {
        if ( !this.IsDeliveryStyleSmugglingRun )
            return 0;
        CombatEncounter encounter = World.Instance.CurrentCombat;
        switch ( this.Type ) {
            case ScenarioType.DeliverSpacefaringTech:
            case ScenarioType.Quest_DeliverTechnicalDocuments:
                return 1;
            // When there is no current combat, this case breaks out and the method returns 0.
            case ScenarioType.SmuggleInResistanceFighters:
                if ( encounter!=null )
                    return encounter.GetCountOfShipsOfTypes( ShipType.TroopShip);
                break;
            // The three types that set IsDeliveryStyleSmugglingRun each have a case above, so with
            // the constructor's data this branch is not reached.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ScenarioTypeData.GetNumberOfDeliveriesToLog: no switch case defined for Type '" + this.Type + "'!", Verbosity.Displayed );
                break;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 unless the type loiters. Otherwise it returns a base plus three capped terms:
    /// ships times a per-type factor, capped at 150; turrets divided by 10, capped at 30; and
    /// defensive goodies times 2, capped at 15. Each case returns 0 when there is no current
    /// combat.
    /// </summary>
    public int AutoResolve_GetNumberOfTurnsHasToLoiter() {
        if ( this.AutoResolveRules != AutoResolveRules.LoiterACertainAmountOfTime )
            return 0;
        CombatEncounter encounter = World.Instance.CurrentCombat;
        int numberOfDeliveryShips, numberOfTurretsCount, numberOfDefensiveGoodies, numberOfSpyProbes, numberOfShipsToLast;
        switch ( this.Type ) {
            case ScenarioType.SmuggleInResistanceFighters:
                if ( encounter != null ) {
                    // Example: 5 troop ships give 40, 87 turrets give 8 through integer division,
                    // and 3 goodies give 6, so the result is 10 + 40 + 8 + 6 = 64 turns. The
                    // largest possible result is 10 + 150 + 30 + 15 = 205.
                    numberOfDeliveryShips = encounter.GetCountOfShipsOfTypes( ShipType.TroopShip) * 8;
                    if ( numberOfDeliveryShips > 150 )
                        numberOfDeliveryShips = 150;

                    numberOfTurretsCount = encounter.GetCountOfTurrets() / 10;
                    if ( numberOfTurretsCount > 30 )
                        numberOfTurretsCount = 30;

                    numberOfDefensiveGoodies = encounter.GetCountOfDefensiveGoodies() * 2;
                    if ( numberOfDefensiveGoodies > 15 )
                        numberOfDefensiveGoodies = 15;

                    return 10 + numberOfDeliveryShips + numberOfTurretsCount + numberOfDefensiveGoodies;
                }
                break;
            case ScenarioType.Quest_DeliverTechnicalDocuments:
                if ( encounter != null ) {
                    // Each spy probe is worth 14 turns, so 11 probes already reach the 150 cap.
                    numberOfSpyProbes = encounter.GetCountOfShipsOfTypes( ShipType.SpyProbe) * 14;
                    if ( numberOfSpyProbes > 150 )
                        numberOfSpyProbes = 150;

                    numberOfTurretsCount = encounter.GetCountOfTurrets() / 10;
                    if ( numberOfTurretsCount > 30 )
                        numberOfTurretsCount = 30;

                    numberOfDefensiveGoodies = encounter.GetCountOfDefensiveGoodies() * 2;
                    if ( numberOfDefensiveGoodies > 15 )
                        numberOfDefensiveGoodies = 15;

                    return 10 + numberOfSpyProbes + numberOfTurretsCount + numberOfDefensiveGoodies;
                }
                break;
            case ScenarioType.DeliverSpacefaringTech:
                if ( encounter != null ) {
                    // DeliverSpacefaringTech weighs each spy probe at 10 turns, against 14 for the
                    // documents quest, so it needs 15 probes to reach the cap.
                    numberOfSpyProbes = encounter.GetCountOfShipsOfTypes( ShipType.SpyProbe) * 10;
                    if ( numberOfSpyProbes > 150 )
                        numberOfSpyProbes = 150;

                    numberOfTurretsCount = encounter.GetCountOfTurrets() / 10;
                    if ( numberOfTurretsCount > 30 )
                        numberOfTurretsCount = 30;

                    numberOfDefensiveGoodies = encounter.GetCountOfDefensiveGoodies() * 2;
                    if ( numberOfDefensiveGoodies > 15 )
                        numberOfDefensiveGoodies = 15;

                    return 10 + numberOfSpyProbes + numberOfTurretsCount + numberOfDefensiveGoodies;
                }
                break;
            case ScenarioType.AssistOrbitalBombardment:
                if ( encounter != null ) {
                    // Each orbital bomber adds 20 turns on top of a 30-turn base. Eight bombers
                    // hit the 150 cap, making 225 the largest result.
                    numberOfShipsToLast = encounter.GetCountOfShipsOfTypes( ShipType.OrbitalBomber) * 20;
                    if ( numberOfShipsToLast > 150 )
                        numberOfShipsToLast = 150;

                    numberOfTurretsCount = encounter.GetCountOfTurrets() / 10;
                    if ( numberOfTurretsCount > 30 )
                        numberOfTurretsCount = 30;

                    numberOfDefensiveGoodies = encounter.GetCountOfDefensiveGoodies() * 2;
                    if ( numberOfDefensiveGoodies > 15 )
                        numberOfDefensiveGoodies = 15;

                    return 30 + numberOfShipsToLast + numberOfTurretsCount + numberOfDefensiveGoodies;
                }
                break;
            // Each of the four types that use LoiterACertainAmountOfTime has a case above, so with
            // the constructor's data this message is not reached.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ScenarioTypeData.GetNumberOfTurnsHasToLast: no switch case defined for Type '" + this.Type + "'!", Verbosity.Displayed );
                break;
        }
        return 0;
    }

    /// <summary>
    /// With OverrideSet false, it refreshes only records whose Name is already non-empty. The
    /// constructor passes true for the first load.
    /// </summary>
    private void SetText( bool OverrideSet ) {
        if ( !OverrideSet && ( this.Name == "" || this.Name == null ) )
            return;
        // The keys are built from the enum member's name, giving keys such as
        // Scenario_Name_FirstEncounter.
        this.Name = Language.Current.GetValue( "Scenario_Name_" + this.Type );
        this.Description = Language.Current.GetValue( "Scenario_Desc_" + this.Type );
        // The Quests group has no case here, so quest names keep no tag. Every other group gets
        // its own opening tag and the same closing tag.
        switch ( this.OrderGroup ) {
            case ScenarioGroupForOrder.VeryBasic:
                this.Name = "[#acebff]" + this.Name + "[#ffffff]";
                break;
            case ScenarioGroupForOrder.Unusual:
                this.Name = "[#f8ffac]" + this.Name + "[#ffffff]";
                break;
            case ScenarioGroupForOrder.Attacked:
                this.Name = "[#ffacb4]" + this.Name + "[#ffffff]";
                break;
            case ScenarioGroupForOrder.Outposts:
                this.Name = "[#ffdbac]" + this.Name + "[#ffffff]";
                break;
            case ScenarioGroupForOrder.BlahCombat:
                this.Name = "[#e3e3e3]" + this.Name + "[#ffffff]";
                break;
        }
    }
    /// <summary>
    /// Re-runs SetText for every non-null entry in Lookup. SortedScenarios is not re-sorted here,
    /// so its order still reflects the names present when Initialize ran.
    /// </summary>
    public static void ReloadText() {
        ScenarioTypeData data;
        for ( int index = 0; index < ScenarioTypeData.Lookup.Length; ++index ) {
            data = ScenarioTypeData.Lookup[index];
            if ( data != null )
                data.SetText( false );
        }
    }

    /// <summary>
    /// Writes into the caller's array in place, which is why the readonly array fields can still be
    /// filled. An array with fewer than five slots throws IndexOutOfRangeException.
    /// </summary>
    public void SetArrayValues( int[] Array, int Val1, int Val2, int Val3, int Val4, int Val5 ) {
        Array[0] = Val1;
        Array[1] = Val2;
        Array[2] = Val3;
        Array[3] = Val4;
        Array[4] = Val5;
    }

    /// <summary>
    /// Makes Initialize a one-time call; any later call returns immediately.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Holds every record except None, ordered by OrderGroup and then Name. SortedScenarioTypes
    /// holds the same order as enum values.
    /// </summary>
    public static readonly List<ScenarioTypeData> SortedScenarios = new List<ScenarioTypeData>();
    public static readonly List<ScenarioType> SortedScenarioTypes = new List<ScenarioType>();
    /// <summary>
    /// Must run before Lookup, SortedScenarios or SortedScenarioTypes are read. Each constructor
    /// call also reads World.Instance.CurrentCombat through the auto-resolve helpers.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        ScenarioTypeData data;
        // Steps the enum with ++, so every value from None up to, but not including, Length gets a
        // record, including values with no case of their own.
        for ( ScenarioType i = ScenarioType.None; i < ScenarioType.Length; ++i ) {
            data = Lookup[(int)i] = new ScenarioTypeData( i );
            // The null test always passes right after new, so only the None check filters
            // anything.
            if ( data != null && i > ScenarioType.None )
                SortedScenarios.Add( data );
        }
        // Within a group, every Name begins with the same tag, so ties fall back to comparing the
        // localized names. String.CompareTo uses the current culture, and List.Sort is not stable
        // for equal keys.
        SortedScenarios.Sort(//comparison func 
            ( Left, Right ) => {
                int groupCompare = Left.OrderGroup.CompareTo( Right.OrderGroup );
                if ( groupCompare == 0 )
                    return Left.Name.CompareTo( Right.Name );
                return groupCompare;
            } );
        // Built after sorting, so index i here always names the same type as SortedScenarios[i].
        for ( int i = 0; i < SortedScenarios.Count; ++i ) {
            SortedScenarioTypes.Add( SortedScenarios[i].Type );
        }
    }
    #endregion
    #region allegiance setup
    /// <summary>
    /// Appends to AllegianceRules without checking for duplicates or conflicting earlier rules.
    /// </summary>
    public void AddAllegianceRule( AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result ) {
        AllegianceRule Rule = new AllegianceRule( Source, Target, Result );
        this.AllegianceRules.Add( Rule );
    }
    #endregion
    #region side flag setup
    /// <summary>
    /// Appends to SideFlagRules, again without any duplicate check.
    /// </summary>
    public void AddSideFlagRule( AllegianceRuleGroup Target, SideScenarioFlag Flag, bool Result ) {
        SideFlagRule Rule = new SideFlagRule( Target, Flag, Result );
        this.SideFlagRules.Add( Rule );
    }
    #endregion
    #region victory and defeat conditions
    /// <summary>
    /// Builds the condition through ScenarioCondition.Create and attaches the related ship types.
    /// </summary>
    public void AddVictoryCondition( ScenarioConditionType Condition, params ShipType[] RelatedShipTypes ) {
        ScenarioCondition NewCondition = ScenarioCondition.Create( Condition );
        NewCondition.RelatedShipTypes = RelatedShipTypes;
        // A params argument is null only when a caller passes null explicitly. Replacing it keeps
        // RelatedShipTypes non-null.
        if ( NewCondition.RelatedShipTypes == null )
            NewCondition.RelatedShipTypes = new ShipType[0];
        this.StandardVictoryConditions.Add( NewCondition );
    }
    /// <summary>
    /// Same construction as AddVictoryCondition, but appends to StandardDefeatConditions.
    /// GetCombatConclusion_Inner treats that list as a loss only when every entry holds.
    /// </summary>
    public void AddDefeatCondition( ScenarioConditionType Condition, params ShipType[] RelatedShipTypes ) {
        ScenarioCondition NewCondition = ScenarioCondition.Create( Condition );
        NewCondition.RelatedShipTypes = RelatedShipTypes;
        if ( NewCondition.RelatedShipTypes == null )
            NewCondition.RelatedShipTypes = new ShipType[0];
        this.StandardDefeatConditions.Add( NewCondition );
    }
    /// <summary>
    /// These static lists are shared by every instance and cleared on each call to
    /// FillNonStandardConditions. Each entry pairs a condition type with one ship type.
    /// </summary>
    public static List<RefPair<ScenarioConditionType, ShipType>> workingNonStandardVictoryConditions = new List<RefPair<ScenarioConditionType, ShipType>>();
    public static List<RefPair<ScenarioConditionType, ShipType>> workingNonStandardLossConditions = new List<RefPair<ScenarioConditionType, ShipType>>();
    /// <summary>
    /// Clears both shared lists, then GetCombatConclusion_Inner reads them.
    /// </summary>
    public static void FillNonStandardConditions( ScenarioType Type ) {
        ScenarioTypeData.workingNonStandardVictoryConditions.Clear();
        ScenarioTypeData.workingNonStandardLossConditions.Clear();
    }
    #endregion
    #region retrieval
    /// <summary>
    /// Starts a strict evaluation. The inner method switches to partial fulfillment by itself only
    /// after a withdrawal.
    /// </summary>
    public ContractConclusionType GetCombatConclusion() {
        return this.GetCombatConclusion_Inner( false );
    }
    /// <summary>
    /// Order matters here. Checks run in this sequence: an auto-resolve result, non-standard wins,
    /// non-standard losses, the TroopShip special case, standard victory, standard defeat, and
    /// finally the withdraw fallback. The first check that gives an answer returns it.
    /// </summary>
    private ContractConclusionType GetCombatConclusion_Inner( bool PartialFulfillmentIsOkay ) {
        // A concluded auto-resolve overrides every condition below.
        if ( World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.AutoResolveResult != ContractConclusionType.NotConcluded )
            return World.Instance.CurrentCombat.AutoResolveResult;
        ScenarioType Type = this.Type;
        ScenarioTypeData.FillNonStandardConditions( Type );
        // Non-standard victory requires every entry to hold, and the loop stops at the first one
        // that fails.
        if ( ScenarioTypeData.workingNonStandardVictoryConditions.Count > 0 ) {
            bool AllWon = true;
            for ( int index = 0; index < ScenarioTypeData.workingNonStandardVictoryConditions.Count; ++index ) {
                if ( !ScenarioCondition.GetIsFulfilled( ScenarioTypeData.workingNonStandardVictoryConditions[index].LeftItem, PartialFulfillmentIsOkay, ScenarioTypeData.workingNonStandardVictoryConditions[index].RightItem ) ) {
                    AllWon = false;
                    break;
                }
            }
            if ( AllWon )
                return ContractConclusionType.Won;
        }
        // In contrast, any single fulfilled non-standard loss condition ends the combat as Lost.
        for ( int index = 0; index < ScenarioTypeData.workingNonStandardLossConditions.Count; ++index ) {
            if ( ScenarioCondition.GetIsFulfilled( ScenarioTypeData.workingNonStandardLossConditions[index].LeftItem, PartialFulfillmentIsOkay, ScenarioTypeData.workingNonStandardLossConditions[index].RightItem ) )
                return ContractConclusionType.Lost;
        }
        // Only SmuggleInResistanceFighters reaches the check below; other types fall through to
        // the standard conditions. Once no TroopShip is left, it wins if deliveries were made and
        // loses otherwise.
        ScenarioType scenarioType = Type;
        if ( scenarioType != ScenarioType.SmuggleInResistanceFighters ) {
             
        } else if ( ScenarioCondition.GetIsFulfilled( ScenarioConditionType.AbsenceOfShipType, false, ShipType.TroopShip ) ) {
            if ( ScenarioCondition.GetIsFulfilled( ScenarioConditionType.DeliveriesMade, PartialFulfillmentIsOkay ) )
                return ContractConclusionType.Won;
            else
                return ContractConclusionType.Lost;
        }
        // An empty victory list skips this block entirely, so such types can end only through the
        // defeat or withdraw checks.
        if ( this.StandardVictoryConditions.Count > 0 ) {
            bool OneFailed = false;
            int i;
            // The loop continues past a failed condition instead of breaking, so a later fulfilled
            // condition can still trigger the any-condition win. For example, FirstEncounter wins
            // when only the SurveyPlatform capture holds.
            for ( i = 0; i < this.StandardVictoryConditions.Count; i++ ) {
                if ( !this.StandardVictoryConditions[i].GetIsFulfilled( PartialFulfillmentIsOkay ) ) {
                    OneFailed = true;
                    continue;
                } else {
                    if ( this.IsWonWhenAnyVictoryConditionMet )
                        return ContractConclusionType.Won;
                }
            }
            // Without the any-condition flag, this is the only win path here, and it needs every
            // condition to be fulfilled.
            if ( !OneFailed )
                return ContractConclusionType.Won;
        }
        // A loss requires all defeat conditions to hold; the first unfulfilled one ends the check.
        if ( this.StandardDefeatConditions.Count > 0 ) {
            bool OneFailed = false;
            int i;
            for ( i = 0; i < this.StandardDefeatConditions.Count; i++ ) {
                if ( !this.StandardDefeatConditions[i].GetIsFulfilled( PartialFulfillmentIsOkay ) ) {
                    OneFailed = true;
                    break;
                }
            }
            if ( !OneFailed )
                return ContractConclusionType.Lost;
        }
        // After a withdrawal, the strict pass reruns once with partial fulfillment allowed. That
        // second pass cannot recurse again, so if it still finds no win or loss it returns
        // OverButInconclusive.
        if ( ScenarioCondition.GetIsFulfilled( ScenarioConditionType.PlayerWithdrew, PartialFulfillmentIsOkay ) ) {
            if ( !PartialFulfillmentIsOkay )
                return this.GetCombatConclusion_Inner( true );
            else
                return ContractConclusionType.OverButInconclusive;
        } else
            return ContractConclusionType.NotConcluded;
    }
    #endregion
}
