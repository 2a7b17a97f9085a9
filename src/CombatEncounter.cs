/*
 * Holds the state of one combat encounter as fields of a partial class: the player's ship and
 * contract, turn timing, shots, debris, sides, statistics, pending next-turn orders, and display
 * and tooltip values. The fields are grouped into regions labeled persisted, nonpersisted,
 * next-turn and visual. Only the private constructor carries logic here: it reseeds the combat
 * random generator with a seed drawn from the permanent one and sets the player-chosen simulation
 * speed back to 1, so each new encounter starts a new random sequence at normal speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CombatEncounter
{
    #region Simple field declarations

    /// <summary>
    /// These literals are the single-precision values nearest 14.39, 0.1 and 0.08, stored as
    /// doubles, so they differ from the exact decimal doubles in the low digits.
    /// </summary>
    private const double AUTORESOLVE_CREDITS_AMOUNT_TO_GAIN_WHEN_PLAYER_KILLS_SHIP = 14.390000343322754;
    private const double AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_ATTACKER = 0.10000000149011612;
    private const double AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_DEFENDER = 0.07999999821186066;
    /// <summary>
    /// Each turn plays out over this many seconds of combat time.
    /// </summary>
    public const float SECONDS_PER_TURN = 2.5f;

    #region Persisted fields
    public Ship PlayerShip;
    public Contract RelatedContract;

    public string BackgroundImageName = "";
    public float TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn;

    /// <summary>
    /// Being readonly fixes only the list reference; entries can still be added, removed or
    /// cleared.
    /// </summary>
    public readonly List<Shot> Shots = new List<Shot>();
    /// <summary>
    /// Turn numbering starts at 1, not 0.
    /// </summary>
    public int CurrentTurn = 1;

    public PlayerAttackMode PlayerCurrentAttackMode = PlayerAttackMode.SelectedTargets;
    public float PlayerCurrentAttackAngleDegrees = -1;
    public CombatLocationType Location;
    public int SpaceJunkSeverity;
    public float SecondsLeftUntilNextSpaceJunkSpawn;
    public readonly List<Debris> DebrisObjects = new List<Debris>();
    public bool _IsPlayerWithdrawing = false;
    public int TurnsLeftUntilWithdrawSuccessful;
    public int DeliveriesMade;
    public readonly List<RaceType> RacesAlerted = new List<RaceType>();
    /// <summary>
    /// Working buffer of per-side ship lists, held as a field rather than a local.
    /// </summary>
    List<System.Collections.Generic.List<Ship>> workingFlagshipSides = new List<List<Ship>>();
    public readonly List<Constellation> Constellations = new List<Constellation>();
    public readonly List<int> OtherInvolvedNodeIDs = new List<int>();
    public bool EnemyShipHasDirectlyFiredOnPlayerShip = false;
    public int TotalFullSecondsElapsedSinceLastSquadronDeployment = 0;
    public int EMPTurnsRemaining;
    public int IceChunkLevel;
    public float SecondsUntilNextIceChunkSpawn;
    public int OverallRadiusAtStart;
    public ScenarioType Scenario;
    public int CreditGainedInCombat;
    public int NumberOfMainShipKillsAttributedToPlayer = 0;
    public List<ShipSystemType> PlayerSpecialAbilitiesAlreadyHeldThisCombat = new List<ShipSystemType>();
    public readonly List<Consequence> MidCombatConsequences = new List<Consequence>();
    /// <summary>
    /// One use counter per ShipSystemType, sized by ShipSystemType.Length.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipSystemType<int> Stats_SpecialAbilityUsesByType = new ZenmevelEnumIndexedArray_ShipSystemType<int>( ShipSystemType.Length );
    public ZenmevelPoint PlayerCurrentlyDirectFiringAt;
    public int PlayerCurrentFiringAtShip_Index;
    public List<Ship> PlayerCurrentlyFiringAtShips = new List<Ship>();
    public float AbilityExplosion_Radius = 0;
    /// <summary>
    /// The countdown and alpha start at -1 and the radius at 0 before any ability explosion is set
    /// up.
    /// </summary>
    public float AbilityExplosion_CurrentTimeRemaining = -1;
    public float AbilityExplosion_Alpha = -1;

    public readonly List<string> AllShipNamesChosenThisBattle = new List<string>();

    /// <summary>
    /// Both arrays hold one pilot count per RaceType, sized by RaceType.Length.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<int> PlayerRescuedPilotsByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<int> PlayerKilledPilotsByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
    /// <summary>
    /// Fixed at nine entries; an index outside 0 to 8 throws IndexOutOfRangeException.
    /// </summary>
    public readonly int[] TurnProgressTowardReplacingAbility = new int[9];

    public int Stats_PlayerShieldDamageTaken = 0;
    public int Stats_PlayerHullDamageTaken = 0;

    public int Stats_HostileShipsSpawned = 0;
    public int Stats_NonHostileShipsSpawned = 0;
    public readonly System.Collections.Generic.List<CombatSide> Sides = new System.Collections.Generic.List<CombatSide>();
    public int Stats_KillsByPlayerSide = 0;
    public int Stats_KillsByNonHostileSides = 0;
    public int Stats_KillsByHostileSides = 0;
    public int Stats_CowardlyRetreatsByHostileSides = 0;
    public ContractConclusionType AutoResolveResult = ContractConclusionType.NotConcluded;
    public readonly ZenmevelEnumIndexedArray_RaceType<float> InfluenceLossFromShootingStuffByRace = new ZenmevelEnumIndexedArray_RaceType<float>( RaceType.Length );
    public readonly List<TemporaryCombatModifierEntry> TemporaryModifiers = new List<TemporaryCombatModifierEntry>();
    public readonly List<ZenmevelPoint> RoamingFlagshipStoogingPoints = new List<ZenmevelPoint>();
    /// <summary>
    /// Fixed at thirty entries, one click time per slot; an index outside 0 to 29 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public readonly float[] SquadronButtonRecentlyClickedTimes = new float[30];
 
    #endregion

    #region Nonpersisted fields
    public IGameImage BackgroundImage;
    public PartitionedSpace PartitionedSpace = new PartitionedSpace();
    public float NonSimWeaponsModeFadeInTime = 0.75f;
    public bool DebugLogWrite = false;
    public bool DebugLogDamageTaken = false;
    public int NonSimWithdrawTurnsAddedLastTurn = 0;
    public int NonSimDockingTurnsAddedLastTurn_FromDMG = 0;
    public int NonSimDockingTurnsAddedLastTurn_FromAbilityUse = 0;
    private ShipSystemType NonSimLastHighlightedSystem;
    private int NonSimLastHighlightedSystemTurn;
    private readonly List<Ship> NonSimLastHighlightedSystemTargets = new List<Ship>();
    /// <summary>
    /// In a steal-from-derelict mission, the ship to be captured. The first time the player comes
    /// within 1000 of it, one alert transmission is shown: visible, with its countdown started
    /// from TransmissionWarpingIn_MaxTimeBeforeReWarpIn seconds.
    /// </summary>
    public Ship CapturableShipForStealMission;
    /// <summary>
    /// Set once the alert for the capturable ship has been shown, so it is not shown again.
    /// </summary>
    public bool CapturableShipForStealMission_HasTransmittedImmediateAlert = false;
    public bool TransmissionWarpingIn_CurrentlyVisible = false;
    public float TransmissionWarpingIn_SecondsRemaining = 0f;
    /// <summary>
    /// At 2.5 seconds per turn, this is 2.5 × 4 = 10 seconds, or four turns.
    /// </summary>
    public float TransmissionWarpingIn_MaxTimeBeforeReWarpIn = SECONDS_PER_TURN * 4;
    #endregion
    #endregion

    #region Constructor
    /// <summary>
    /// Being private, the constructor can be called only from code inside this class, including its
    /// other partial parts. World.Instance must exist before construction, because the seed is
    /// applied to its CombatRandom and its simulation speed is reset. The seed is taken first from
    /// Configuration.PermanentRandom, so each encounter advances the permanent generator by one
    /// draw.
    /// </summary>
    private CombatEncounter()
    {
        int seed = Configuration.PermanentRandom.Next();
        World.Instance.CombatRandom.ReinitializeWithSeed( seed );

        World.Instance.SimulationSpeedSetByPlayer = 1;
    }
    #endregion

    #region Non-Delegate Fields    
    /// <summary>
    /// Each of these flags starts false and marks whether the player has chosen that part of the
    /// next turn's orders, stored in the fields that follow it.
    /// </summary>
    public bool NextTurn_HasSetMovement = false;
    public List<ZenmevelPoint> NextTurn_TargetMovementLocations = new List<ZenmevelPoint>();


    public bool NextTurn_HasSetAttack = false;
    public PlayerAttackMode NextTurn_PlayerAttackMode = PlayerAttackMode.Autofire;
    public float NextTurn_PlayerAttackAngleDegrees = -1;
    public ZenmevelPoint NextTurn_TargetAttackPoint;
    public List<Ship> NextTurn_PlayerFiringAtShips = new List<Ship>();

    public float NextTurn_CurrentScaleOfMovementRing;
    public float NextTurn_CurrentAlphaOfMovementRing;
    public float NextTurn_CurrentScaleOfAttackRing;
    public float NextTurn_CurrentAlphaOfAttackRing;
    #endregion

    #region Simple methods

    /// <summary>
    /// Cached result of the last effective-maximum-flagships calculation; it starts at 0.
    /// </summary>
    int LastCalculatedEffectiveMaxFlagships = 0;

    #endregion

    #region Visual and tooltip fields
    /// <summary>
    /// The dust layer starts at alpha 0, fully transparent, with its slow and fast texture offsets
    /// at the origin.
    /// </summary>
    private float blowingDust_Alpha = 0f;
    private float blowingDust_SlowUVX = 0f;
    private float blowingDust_SlowUVY = 0f;
    private float blowingDust_FastUVX = 0f;
    private float blowingDust_FastUVY = 0f;
    /// <summary>
    /// Holds last frame's combat-over value; it starts false.
    /// </summary>
    private bool wasCombatOverLastFrame = false;

    public TooltipMode CurrentTooltipMode = TooltipMode.None;
    public float RealTimeRemainingBeforeHide = 0f;
    public Squadron Tooltip_Squadron = null;
    public Ship Tooltip_Ship = null;
    public Shot Tooltip_Shot = null;
    public Debris Tooltip_Debris = null;

    /// <summary>
    /// Working list that pairs a ship system type with a float value.
    /// </summary>
    private List<RefPair<ShipSystemType, float>> workingDPSList = new List<RefPair<ShipSystemType, float>>();
    #endregion
}
