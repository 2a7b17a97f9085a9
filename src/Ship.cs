/*
 * Defines ship state in a combat and the rules that change it. The factory methods build ships:
 * the server-side path takes a fresh ID from the world, adds one system per design weapon and
 * picks a name that is unique within the battle, and both paths set cosmetic values at random.
 * SerializeTo writes fields in a fixed order that DeserializeFrom reads back, skipping or
 * defaulting fields by save version. Derived values such as hull, shields, speed and damage
 * multipliers are computed from the design, side and pilot on every call. TakeDamage runs a hit
 * through shields, then hull, then the withdraw and redocking timers, and the members share the
 * world's current combat through the Combat property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using UnityEngine;
using System.Security.Cryptography;
public partial class Ship
{
    private static readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Reads the world's current combat on every access. SetWorldLocation and the damage helpers
    /// dereference it, so they need a combat in progress.
    /// </summary>
    private static CombatEncounter Combat
    {
        get
        {
            return World.Instance.CurrentCombat;
        }
    }
    public readonly int PrimaryKeyID;
    public ShipDesign Design;
    /// <summary>
    /// Backing store for WorldLocation. Writing it directly skips the partition update that
    /// SetWorldLocation performs.
    /// </summary>
    public Vector2 neverWriteDirectly_worldLocation;
    public Vector2 OriginalLocationThisTurn;
    public readonly List<ShipSystem> Systems = new List<ShipSystem>();
    private static readonly List<ShipSystem> tempStatic_DisableableSystems = new List<ShipSystem>();
    /// <summary>
    /// Hull and shields are stored as amounts lost rather than amounts left. Current values are max
    /// minus lost, clamped at zero, so a change to the max shifts the current value without any
    /// extra bookkeeping.
    /// </summary>
    public int HullStrengthLost;
    public int ShieldStrengthLost;
    public float PartialShieldRechargeCounter;
    public float RemainingShieldBoostCooldown;
    public float RemainingStrafingTime;
    public float RemainingFadeInTime;
    public ZenmevelPoint FadingInFromOffset;
    public float CurrentVelocity;
    public Vector2 CurrentVector; 
    private List<ZenmevelPoint> workingMovementPoints = new List<ZenmevelPoint>(15);
    public bool IsInContactWithDebris;
    public PilotType PilotType;
    public string Name = "";
    public string LastUsedNamePrefix = "";
    /// <summary>
    /// Starts at -1. It is written by SerializeTo as a float, so precision beyond a float does not
    /// survive a save and load.
    /// </summary>
    public double CurrentAngleRadians = -1.0f;
    public double CurrentTurningVelocityMultiplier = 1d;
    public float TimeSpentRedocking;
    public float TimeSpentChargingDeployment;
    public float LastEffectiveSpeed;
    public float SecondsSinceLastJinkChange;
    public CloakingType CloakingType;
    public CombatSide Side;
    public bool IsCaptured;
    public Flock Flock;
    public bool AIGuardTarget;
    public bool AIAttackTarget;
    public bool PlayerNotAllowedToShoot;
    public bool PlayerMayBoardToStealRawResources; public bool PlayerMayBoardToStealBribeItem;
    public int DamageDoneByPlayer;
    public int CurrentAnyTypeCloakTurns;
    /// <summary>
    /// Static, so every ship draws from one shared generator.
    /// </summary>
    public static readonly MersenneTwister anglePickingRandom = new MersenneTwister();
    public bool HasBeenDamagedThisTurn;
    public bool IsCompletelyHiddenAndDisabled;
    public ZenmevelPoint AttackTargetOffset;
    public float TimeUntilNextAttackTargetOffset;
    public readonly List<Squadron> Squadrons = new List<Squadron>();
    public int SquadronIndex = -1;
    public readonly List<TemporaryShipModifierEntry> TemporaryModifiers = new List<TemporaryShipModifierEntry>();
    public int NumberOfConsumedLaserHits;
    /// <summary>
    /// These -1 defaults mark that no deploying ship, origin node, armada or deployment turn has
    /// been recorded. OriginNodeID is set only when OriginArmadaIndex is found.
    /// </summary>
    public int DeployedByShipID = -1;
    public int OriginNodeID = -1;
    public int OriginArmadaIndex = -1;
    public int DeployedOnTurn = -1;
    public readonly NonSimNodeDecoration DockedDecoration = new NonSimNodeDecoration();
    public OtherAnimator LitAnimator;
    public float FiringConeOpacity = 1f;
    /// <summary>
    /// Passed by reference to the partition update in SetWorldLocation, which keeps this list in
    /// step with the partitions the ship overlaps.
    /// </summary>
    public List<PartitionedSpace.Partition> PartitionsIAmCurrentlyWithin = new List<PartitionedSpace.Partition>();
    public int WorkingInt;
    public float WorkingFloat;
    private static List<int> tempStatic_RenderAttackRange = new List<int>();
    private static List<Ship> tempStatic_GetNearestUnBuddiedBuddyable = new List<Ship>();
    private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_CheckForAIDeploymentChange = new ZenmevelRandomDrawBag<ShipType>();
    private static string[] playerFlagshipWasHitWithoutShields;
    private static string[] playerFlagshipWasHitWithShields;
    private static string[] playerFlagshipWasDestroyed;
    private static string[] otherGiantShipWasDestroyed;
    private static string[] regularShipWasDestroyed;
    #region AIState
    public bool ToBeRemovedAtEndOfThisFrame;
    public bool FiringConeOpacityIsCountingUp;
    public float SpinningUnderlayRotationDegrees;
    public float CurrentRedockingCountdownThreshold;
    public int BuddyFlockCount;
    public int AttackerFlockCount;
    public float LastActualDX;
    public float LastActualDY;
    public Vector2 CurrentRedockingTargetCenter;
    public Ship CurrentRedockingTarget;
    #endregion
    #region NonSimDamageChecks
    /// <summary>
    /// Holds localized modifier names, each added at most once, when a flagship-ability shot fired
    /// this turn triggers a low shield or low hull multiplier.
    /// </summary>
    public List<string> ModifiersTriggeredByPlayerNonSim = new List<string>();
    public float RemainingRecentlyHitShieldsEffectNonSim;
    public float RemainingRecentlyHitHullEffectNonSim;
    /// <summary>
    /// A running per-turn tally. TakeDamage adds each hull hit to it and then rescales the whole
    /// tally by any weakness or resistance modifiers.
    /// </summary>
    public int HullDamageDoneToOrByPlayerThisTurnNonSim;
    public int ShieldDamageDoneToOrByPlayerThisTurnNonSim;
    #endregion
    private bool hasAlreadyDoneOnDeath = false;
    public bool useHSV = false;
    public float nextHueShift = -1.0f;
    private float TimeSinceLitAnimatorWasNotDesiredToBeDrawn = 0.0f;
    public bool wasFirstAlerted = false;
    private float workingLastShieldFadeOutTime = 0;
    private float workingLastShieldFadeInTime = 0;
    private float workingLastShieldValue = 0;
    private float workingTimeAtLightspeed = 0;
    public bool IsShipTryingToMoveNonSim = false;
    private float accumulatedOnMovementSeconds = 0.0f;
    public double AutoResolve_FightingStrengthRemaining = 0f;
    /// <summary>
    /// Sets only the ID. Design, flock, systems and cosmetics are filled in by
    /// CreateNewWithExistingID or DeserializeFrom.
    /// </summary>
    private Ship( int PrimaryKeyID )
    {
        this.PrimaryKeyID = PrimaryKeyID;
    }
    /// <summary>
    /// Convenience overload that creates a ship that is not the player's flagship.
    /// </summary>
    public static Ship CreateNewOnServerOnly( Flock Flock, ShipType Type, PilotType PilotType = PilotType.None, Armada FromArmada = null )
    {
                return CreateNewOnServerOnly(Flock, Type, PilotType, FromArmada, false);
    }
    /// <summary>
    /// Builds a brand-new ship with a fresh world ID, adds its weapon systems and, for named types,
    /// picks a name. Ships restored from a buffer go through DeserializeFrom instead.
    /// </summary>
    public static Ship CreateNewOnServerOnly( Flock Flock, ShipType Type, PilotType PilotType, Armada FromArmada, bool IsPlayerShip )
    {
        // New IDs come from the world counter, so a multiplayer client must not mint them.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "CreateNewOnServerOnly called on client!" );
        Ship toReturn = CreateNewWithExistingID( Flock, World.Instance.GetNextShipPrimaryKeyID(), Type, PilotType, FromArmada, IsPlayerShip );
        // Adds one system per weapon slot in the design, chosen for this pilot type. The list
        // order therefore follows the design's weapon indices.
        for ( int i = 0; i < toReturn.Design.GetWeaponCount(); i++ )
            toReturn.Systems.Add( ShipSystem.Create( toReturn, toReturn.Design.GetWeaponTypeByIndex( PilotType, i ) ) );
        // Only types that may be a centerpiece and that actually render get a name.
        if ( toReturn.Design.TypeData.MayBeCenterpiece && !toReturn.Design.TypeData.NeverRenders )
        {
            // Base names come from PermanentRandom, kept apart from the FrivolousRandom used for
            // cosmetics.
            toReturn.Name = World.Instance.AllPossibleShipBaseNames[Configuration.PermanentRandom.Next( 0, World.Instance.AllPossibleShipBaseNames.Count )];
            if ( toReturn.Design.TypeData.UsesRaceBasedShipPrefix )
                toReturn.LastUsedNamePrefix = Flock.Side.Race.GetData().ShipNamePrefixAcronym;
            else
                toReturn.LastUsedNamePrefix = toReturn.Design.TypeData.ShipNamePrefixAcronym;
            string finalName = toReturn.LastUsedNamePrefix + " " + toReturn.Name;
            int chooseTries = 1;
            // Outside a combat no uniqueness check runs, and Name keeps only the base name with no
            // prefix.
            if ( World.Instance.CurrentCombat != null )
            {
                // Rerolls the base name while prefix plus name has already been used this battle.
                // chooseTries starts at 1 and is checked before each reroll, so the loop stops
                // after 100 rerolls.
                while ( World.Instance.CurrentCombat.AllShipNamesChosenThisBattle.Contains( finalName ) )
                {
                    if ( chooseTries > 100 )
                    { 
                        toReturn.Name += " " + toReturn.PrimaryKeyID;
                        break;
                    }
                    chooseTries++;
                    toReturn.Name = World.Instance.AllPossibleShipBaseNames[Configuration.PermanentRandom.Next( 0, World.Instance.AllPossibleShipBaseNames.Count )];
                    finalName = toReturn.LastUsedNamePrefix + " " + toReturn.Name;
                }
                // The stored Name includes the prefix. For example, prefix "AB" and base "Star"
                // give "AB Star", and that full string is recorded as taken for this battle.
                toReturn.Name = finalName;
                World.Instance.CurrentCombat.AllShipNamesChosenThisBattle.Add( toReturn.Name );
            }
        }
        toReturn.PreloadAllImages();
        return toReturn;
    }
    /// <summary>
    /// Creates the ship object and attaches it to the flock, the design and the combat stats
    /// without adding systems or a name. CreateNewOnServerOnly builds on this.
    /// </summary>
    public static Ship CreateNewWithExistingID( Flock Flock, int PrimaryKeyID, ShipType Type, PilotType PilotType, Armada FromArmada, bool IsPlayerShip )
    {
        Ship toReturn = new Ship( PrimaryKeyID );
        // Needs a current combat whenever IsPlayerShip is true.
        if (IsPlayerShip) World.Instance.CurrentCombat.PlayerShip = toReturn;
        Flock.AddShip( toReturn );
        toReturn.Design = World.Instance.GetDesignOrNull( Type, Flock.Side.Race );
        // Player-side ships are not counted. Other ships count as hostile if their side is hostile
        // to the player's side, and as non-hostile otherwise.
        if (toReturn.GetCountsForCombatStats())
        {

            if (toReturn.Side.SideType == CombatSideType.Player)
            {
            } 
            else if (toReturn.Side.GetIsHostileTowards(Ship.Combat.GetPlayerSide()))
            {
                Ship.Combat.Stats_HostileShipsSpawned++;
            } 
            else
            {
                Combat.Stats_NonHostileShipsSpawned++;
            }
        }
        // Each ship gets its own animator copy starting on a random frame, so ships of one type
        // need not share a frame.
        if ( toReturn.Design.TypeData.LitAnimatorToCopy != null )
            toReturn.LitAnimator = toReturn.Design.TypeData.LitAnimatorToCopy.CreateCopyStartingOnRandomFrame();
        toReturn.PilotType = PilotType;
        if ( FromArmada != null && FromArmada.ParentNode != null )
        {
            // Stays -1 when the armada is not in its parent node's DefenseArmadas, and
            // OriginNodeID is then left at -1.
            toReturn.OriginArmadaIndex = FromArmada.ParentNode.DefenseArmadas.IndexOf( FromArmada );
            if ( toReturn.OriginArmadaIndex >= 0 ) //and it should be, but just in case!
                toReturn.OriginNodeID = FromArmada.ParentNode.PrimaryKeyID;
        }
        // Cosmetic values are rolled here and again in DeserializeFrom rather than being saved.
        toReturn.FiringConeOpacity = Configuration.FrivolousRandom.NextFloat( 0.25f, 1f );
        toReturn.FiringConeOpacityIsCountingUp = Configuration.FrivolousRandom.NextBool();
        toReturn.SpinningUnderlayRotationDegrees = Configuration.FrivolousRandom.Next( 0, 360 );
        toReturn.PreloadAllImages();
        return toReturn;
    }
    /// <summary>
    /// Writes every persisted field in a fixed order followed by three counted lists.
    /// DeserializeFrom must read the same sequence, so any field added here needs a matching read,
    /// gated on a new WorldSerializationVersion.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( PrimaryKeyID )
              .AddItem( (int)Design.TypeData.Type )
              .AddItem( (int)Design.CreatedByRace )
              .AddItem( WorldLocation.x )
              .AddItem( WorldLocation.y )
              .AddItem( OriginalLocationThisTurn.x )
              .AddItem( OriginalLocationThisTurn.y )
              .AddItem( HullStrengthLost )
              .AddItem( ShieldStrengthLost )
              .AddItem( PartialShieldRechargeCounter )
              .AddItem( RemainingShieldBoostCooldown )
              .AddItem( RemainingFadeInTime )
              .AddItem( FadingInFromOffset.X )
              .AddItem( FadingInFromOffset.Y )
              .AddItem( Name )
              .AddItem( LastUsedNamePrefix )
              .AddItem( (float)CurrentAngleRadians )
              .AddItem( CurrentVelocity )
              .AddItem( CurrentVector.x )
              .AddItem( CurrentVector.y )
              .AddItem( SquadronIndex )
              .AddItem( IsInContactWithDebris )
              .AddItem( (int)PilotType )
              .AddItem( TimeSpentRedocking )
              .AddItem( TimeSpentChargingDeployment )
              .AddItem( LastEffectiveSpeed )
              .AddItem( SecondsSinceLastJinkChange )
              .AddItem( (int)CloakingType )
              .AddItem( DeployedByShipID )
              .AddItem( IsCaptured )
              .AddItem( AIGuardTarget )
              .AddItem( AIAttackTarget )
              .AddItem( PlayerNotAllowedToShoot )
              .AddItem( PlayerMayBoardToStealRawResources )
              .AddItem( DamageDoneByPlayer )
              .AddItem( OriginNodeID )
              .AddItem( OriginArmadaIndex )
              .AddItem( CurrentAnyTypeCloakTurns )
              .AddItem( HasBeenDamagedThisTurn )
              .AddItem( IsCompletelyHiddenAndDisabled )
              .AddItem( AttackTargetOffset.X )
              .AddItem( AttackTargetOffset.Y )
              .AddItem( TimeUntilNextAttackTargetOffset )
              .AddItem( DeployedOnTurn )
              .AddItem( NumberOfConsumedLaserHits );

        //All systems (weapons) on the ship
        Buffer.AddItem( Systems.Count );
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem System = Systems[i];
            // A presence flag goes before each system, so null slots survive a round trip as
            // nulls.
            Buffer.AddItem( System != null );
            if ( System != null )
                System.SerializeTo( Buffer, IsForSendingOverNetwork );
        }
        //Next, all the attached squadrons
        Buffer.AddItem( Squadrons.Count );
        for ( int i = 0; i < Squadrons.Count; i++ )
            Squadrons[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        Buffer.AddItem( TemporaryModifiers.Count );
        for ( int i = 0; i < TemporaryModifiers.Count; i++ )
            TemporaryModifiers[i].SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    /// <summary>
    /// Rebuilds a ship by reading the buffer in the order SerializeTo writes it. Fields added in
    /// later save versions are read only when DeserializingWorldVersion is new enough, and keep
    /// their defaults otherwise.
    /// </summary>
    public static Ship DeserializeFrom( CombatSide Side, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        int primaryKeyID = InputBuffer.ReadInt32();
        Ship toReturn = new Ship( primaryKeyID );
        // The side is assigned directly. The flock is not set by this method.
        toReturn.Side = Side; 
        ShipType type = (ShipType)InputBuffer.ReadInt32();
        RaceType createdByRace = (RaceType)InputBuffer.ReadInt32();
        // Design must be set before SetWorldLocation, which reads the design's collision radius
        // for partitioning.
        toReturn.Design = World.Instance.GetDesignOrNull( type, createdByRace );
        // Arguments are evaluated left to right, so x is read before y. A location of (0,0) equals
        // the fresh field and returns early without a partition update.
        toReturn.SetWorldLocation( InputBuffer.ReadFloat(), InputBuffer.ReadFloat() );
        // Saves older than version 71 have no original location, so the current location is used
        // in its place.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._71_OriginalLocationThisTurnOnShips )
        {
            toReturn.OriginalLocationThisTurn.x = InputBuffer.ReadFloat();
            toReturn.OriginalLocationThisTurn.y = InputBuffer.ReadFloat();
        }
        else
        {
            toReturn.OriginalLocationThisTurn.x = toReturn.WorldLocation.x;
            toReturn.OriginalLocationThisTurn.y = toReturn.WorldLocation.y;
        }
        toReturn.HullStrengthLost = InputBuffer.ReadInt32();
        toReturn.ShieldStrengthLost = InputBuffer.ReadInt32();
        toReturn.PartialShieldRechargeCounter = InputBuffer.ReadFloat();
        toReturn.RemainingShieldBoostCooldown = InputBuffer.ReadFloat();
        // Saves before version 59 hold an extra float here. It is read and discarded to keep the
        // following reads aligned.
        if ( DeserializingWorldVersion < WorldSerializationVersion._59_ShipFlashingOnHit )
            InputBuffer.ReadFloat();
        toReturn.RemainingFadeInTime = InputBuffer.ReadFloat();
        toReturn.FadingInFromOffset.X = InputBuffer.ReadInt32();
        toReturn.FadingInFromOffset.Y = InputBuffer.ReadInt32();
        toReturn.Name = InputBuffer.ReadString();
        toReturn.LastUsedNamePrefix = InputBuffer.ReadString();
        toReturn.CurrentAngleRadians = InputBuffer.ReadFloat();
        toReturn.CurrentVelocity = InputBuffer.ReadFloat();
        toReturn.CurrentVector.x = InputBuffer.ReadFloat();
        toReturn.CurrentVector.y = InputBuffer.ReadFloat();
        toReturn.SquadronIndex = InputBuffer.ReadInt32();
        toReturn.IsInContactWithDebris = InputBuffer.ReadBool();
        toReturn.PilotType = (PilotType)InputBuffer.ReadInt32();
        toReturn.TimeSpentRedocking = InputBuffer.ReadFloat();
        toReturn.TimeSpentChargingDeployment = InputBuffer.ReadFloat();
        toReturn.LastEffectiveSpeed = InputBuffer.ReadFloat();
                // Saves before version 41 hold two more floats that are read only to skip past
                // them.
                if ( DeserializingWorldVersion < WorldSerializationVersion._41_ShiftToTurnBased )
        {
            
            InputBuffer.ReadFloat();
            InputBuffer.ReadFloat();

        }
                toReturn.SecondsSinceLastJinkChange = InputBuffer.ReadFloat();
        toReturn.CloakingType = (CloakingType)InputBuffer.ReadInt32();
        toReturn.DeployedByShipID = InputBuffer.ReadInt32();
        toReturn.IsCaptured = InputBuffer.ReadBool();
        toReturn.AIGuardTarget = InputBuffer.ReadBool();
        toReturn.AIAttackTarget = InputBuffer.ReadBool();
        toReturn.PlayerNotAllowedToShoot = InputBuffer.ReadBool();
        toReturn.PlayerMayBoardToStealRawResources = InputBuffer.ReadBool();
        toReturn.DamageDoneByPlayer = InputBuffer.ReadInt32();
        toReturn.OriginNodeID = InputBuffer.ReadInt32();
        toReturn.OriginArmadaIndex = InputBuffer.ReadInt32();
        toReturn.CurrentAnyTypeCloakTurns = InputBuffer.ReadInt32();
        // Fields from later versions keep their defaults (false, -1 or 0) when loading older
        // saves.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._82_HasBeenDamagedThisTurn )
            toReturn.HasBeenDamagedThisTurn = InputBuffer.ReadBool();
        if ( DeserializingWorldVersion >= WorldSerializationVersion._86_IsCompletelyHiddenAndDisabled )
            toReturn.IsCompletelyHiddenAndDisabled = InputBuffer.ReadBool();
        if ( DeserializingWorldVersion >= WorldSerializationVersion._90_AttackTargetOffsetMovedToShip )
        {
            toReturn.AttackTargetOffset.X = InputBuffer.ReadInt32();
            toReturn.AttackTargetOffset.Y = InputBuffer.ReadInt32();
            toReturn.TimeUntilNextAttackTargetOffset = InputBuffer.ReadFloat();
        }
        if ( DeserializingWorldVersion >= WorldSerializationVersion._113_DeployedOnTurn )
            toReturn.DeployedOnTurn = InputBuffer.ReadInt32();
        if ( DeserializingWorldVersion >= WorldSerializationVersion._137_TemporaryCombatModifiers )
            toReturn.NumberOfConsumedLaserHits = InputBuffer.ReadInt32();
        // systemCount is reused for the system, squadron and modifier counts in turn.
        int systemCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < systemCount; i++ )
        {
            bool isThere = InputBuffer.ReadBool();
            if ( !isThere )
            {
                toReturn.Systems.Add( null );
                continue;
            }
            toReturn.Systems.Add( ShipSystem.DeserializeFrom( toReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }
        //next, attached squadrons
        systemCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < systemCount; i++ )
            toReturn.Squadrons.Add( Squadron.DeserializeFrom( Side, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        systemCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < systemCount; i++ )
            toReturn.TemporaryModifiers.Add( TemporaryShipModifierEntry.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        // Raises the world's highest ship ID to at least this ship's ID, so IDs restored from a
        // save are reflected in the world's counter.
        if ( toReturn.PrimaryKeyID > World.Instance.GlobalLastShipPrimaryKeyID )
            World.Instance.GlobalLastShipPrimaryKeyID = toReturn.PrimaryKeyID;
        if (toReturn.Design.TypeData.LitAnimatorToCopy != null)
            toReturn.LitAnimator = toReturn.Design.TypeData.LitAnimatorToCopy.CreateCopyStartingOnRandomFrame();
        toReturn.FiringConeOpacity = Configuration.FrivolousRandom.NextFloat( 0.25f, 1f );
        toReturn.FiringConeOpacityIsCountingUp = Configuration.FrivolousRandom.NextBool();
        toReturn.SpinningUnderlayRotationDegrees = Configuration.FrivolousRandom.Next( 0, 360 );
        toReturn.PreloadAllImages();
        return toReturn;
    }
    /// <summary>
    /// Falls back to 100 when there is no design.
    /// </summary>
    public int GetMaxHullStrength()
    {
        if (Design == null) return 100;
        return Design.GetMaxHullStrength(Side, PilotType );
    }
    /// <summary>
    /// Clamped at zero. For example, max 500 and lost 620 gives 0, not -120.
    /// </summary>
    public int GetCurrentHullStrength()
    {
        int toReturn = GetMaxHullStrength() - HullStrengthLost;
        if ( toReturn < 0 )
            toReturn = 0;
        return toReturn;
    }
    public bool GetHasBeenDestroyed()
    {
        return GetCurrentHullStrength() <= 0;
    }
    /// <summary>
    /// Multiplies the design's base speed by each applicable factor in turn, then clamps and
    /// rounds. For example, base 100 with a +0.2 speed effect gives 120, and cowardly flight then
    /// gives 480. IsForPrediction picks the engine power level for the next turn rather than the
    /// last one, and IgnorePowerLevels skips that factor entirely.
    /// </summary>
    public int GetMaxVelocity( bool IsForPrediction, bool IgnorePowerLevels )
    {
        
        float baseFloat = Design.GetBaseSpeed( Side, PilotType );
        
        baseFloat *= 1f + GetEffectMagnitude( ShipModifierEffectType.Speed );
        if ( Flock.Behavior == FlockBehaviorType.CowardlyFlight )
            baseFloat *= 4f; 
        // Applied only when the type's multiplier is above 1 and the flock is not wandering.
        if ( Design.TypeData.SpeedMultiplierWhenNotInWandererMode > 1f && Flock.Behavior != FlockBehaviorType.Wanderer )
            baseFloat *= Design.TypeData.SpeedMultiplierWhenNotInWandererMode; 
        // Enemies hostile to the player move faster in inescapable battles, by the difficulty
        // setting.
        if (World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.Scenario.GetData().IsInescapeableBattle && Side.GetIsHostileTowardsPlayer() )
            baseFloat *= World.Instance.DifficultyCombat.InescapeableBattleEnemySpeedMultipliers;
        if ( !IgnorePowerLevels && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip == this )
        {
                        baseFloat *= World.Instance.HomeFleet.GetMoveSpeedMultiplierFromPowerLevel( IsForPrediction ? World.Instance.HomeFleet.NextPowerLevel_Engines : World.Instance.HomeFleet.LastPowerLevel_Engines );
        }
        // A speed effect below -1 would make the product negative. The result is floored at zero.
        if ( baseFloat < 0 )
            baseFloat = 0;
        return Mathf.RoundToInt( baseFloat );
    }
    public float GetIncomingHullDamageMultiplier( DamageType DamageType )
    {
        
        
        // The current shield value goes to the design's multiplier and also decides whether the
        // shields-down modifiers apply.
        float currentShields = GetCurrentShieldStrength();
        float toReturn = Design.GetIncomingHullDamageMultiplier( Side, PilotType, DamageType, currentShields );

        // Each shields-down modifier multiplies in turn: 0.5 gives x1.5.
        if ( currentShields <= 0 )
            DoForModifiers( delegate( ShipModifierTypeData Type ) { toReturn *= 1f + Type.DamageMultiplierWhenShieldsAreDown; } );
        if ( toReturn < 0 )
            toReturn = 0;
        return toReturn;
    }
    public int GetMaxShieldStrength()
    {
        return Design.GetMaxShieldStrength( Side, PilotType );
    }
    public int GetCurrentShieldStrength()
    {
        int toReturn = GetMaxShieldStrength() - ShieldStrengthLost;
        if ( toReturn < 0 )
            toReturn = 0;
        return toReturn;
    }
    /// <summary>
    /// Returns null for an out-of-range index. A slot restored from a save may itself hold null.
    /// </summary>
    public ShipSystem GetSystemByIndex( int Index )
    {
        if ( Index < 0 || Index >= Systems.Count ) return null;
        return Systems[Index];
    }
    /// <summary>
    /// Index counts only direct-fire weapons. For example, with Systems [A direct, B other, C
    /// direct], index 1 returns C, and any index past the last match returns null.
    /// </summary>
    public ShipSystem GetDirectFireWeaponByIndex( int Index )
    {
        int curY = 0;
        ShipSystem system;
        for ( int i = 0; i < Systems.Count; i++ )
        {
            system = Systems[i];
            if ( system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon )
            {
                if ( curY == Index )
                    return system;
                curY++;
            }
        }
        return null;
    }
    /// <summary>
    /// The inverse of GetDirectFireWeaponByIndex: with the same list, C gives 1. Returns -1 when
    /// the system is absent or not a direct-fire weapon.
    /// </summary>
    public int GetIndexOfDirectFireWeapon( ShipSystem System )
    {
        int curY = 0;
        ShipSystem system;
        for ( int i = 0; i < Systems.Count; i++ )
        {
            system = Systems[i];
            if ( system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon )
            {
                if ( system == System )
                    return curY;
                curY++;
            }
        }
        return -1;
    }
    public Vector2 WorldLocation
    {
        get
        {
            return neverWriteDirectly_worldLocation;
        }
    }
    /// <summary>
    /// Skips the partition update when the position is unchanged. Otherwise it needs a current
    /// combat and a design, because it uses the mouse collision radius as the partition extent.
    /// </summary>
    public void SetWorldLocation( float x, float y )
    {
        if (x == neverWriteDirectly_worldLocation.x && y == neverWriteDirectly_worldLocation.y) return;
        neverWriteDirectly_worldLocation.x = x;
        neverWriteDirectly_worldLocation.y = y;
        Combat.PartitionedSpace.UpdatePartitioningFor( PartitionsIAmCurrentlyWithin, WorldLocation.ToZenmevelPoint(), Design.TypeData.CollisionRadiusMouse, this, null, null );
    }
    public void SetWorldLocation( Vector2 point )
    {
        SetWorldLocation( point.x, point.y );
    }
    /// <summary>
    /// Shorthand for a hit with no shot object and with modifiers allowed.
    /// </summary>
    public void TakeDamage( int OriginalDamage, ShipSystem FiringSystem, bool AllowHittingShield )
    {
        TakeDamage( OriginalDamage, FiringSystem, null, false, AllowHittingShield );
    }
    /// <summary>
    /// Applies a hit: early exits, weapon multipliers, then shields, then hull, then stats, effects
    /// and the death, withdraw and redocking follow-ups. DisallowModifiers bypasses the immunity,
    /// shadow-cloak and weapon multiplier steps, but not the hidden or never-renders checks.
    /// </summary>
    public void TakeDamage( int OriginalDamage, ShipSystem FiringSystem, Shot ShotThatHit, bool DisallowModifiers, bool AllowHittingShields )
    {
        if ( IsCompletelyHiddenAndDisabled )
            return;
        if ( Design.TypeData.ImmuneToAllDamage && !DisallowModifiers )
            return;
        if ( this.CloakingType == CloakingType.Shadow && !DisallowModifiers )
            return;
        if ( Design.TypeData.NeverRenders )
            return;
        // Adjusts damage by the firing weapon's ship-specific multipliers and rounds it to an int
        // before shields see it.
        if ( !DisallowModifiers && FiringSystem != null )
            OriginalDamage = Mathf.RoundToInt(FiringSystem.TypeData.ApplyShipSpecificMultipliersToAttackPower( FiringSystem.ParentShip.Side, this, OriginalDamage ));
        // This checks the receiving ship's own side, not the firer's.
        bool isFromPlayer = Side.SideType == CombatSideType.Player;
        bool firingSystemIsFromPlayer =  FiringSystem != null && FiringSystem.ParentShip.Side.SideType == CombatSideType.Player;
        int damageThatIsLeft = OriginalDamage;
        bool shouldntDoHitEffect = false;
        // When shields are up and the weapon does not ignore them, the whole hit goes to the
        // shields. Hull damage then comes only from leak-through and overflow. For example, 40
        // damage with a 0.25 through-shields multiplier sends 10 to the hull, plus any overflow
        // reported by TakeShieldDamage.
        if ( AllowHittingShields && GetCurrentShieldStrength() > 0 && ( FiringSystem == null || !FiringSystem.TypeData.IgnoresShields ) )
        {
            damageThatIsLeft = 0;
            int extraDamage;
            int actualShieldDamaged = TakeShieldDamage( OriginalDamage, FiringSystem, out extraDamage );
            if ( actualShieldDamaged > 0 )
            {
                if ( this == Combat.PlayerShip ) Combat.Stats_PlayerShieldDamageTaken += actualShieldDamaged;
                RemainingRecentlyHitShieldsEffectNonSim = 0.4f;
                // Every hit that reaches the shields keeps the boost cooldown at 0.25 or above.
                if ( this.RemainingShieldBoostCooldown < 0.25f ) this.RemainingShieldBoostCooldown = 0.25f;
                if ( ShotThatHit != null )
                    ShotThatHit.EmitOnHitShieldParticleEffects( this );
                // The shield particle effect replaces the debris effect that would otherwise play
                // when nothing reaches the hull.
                shouldntDoHitEffect = true;
            }
            if ( FiringSystem != null )
                damageThatIsLeft = Mathf.RoundToInt( OriginalDamage * FiringSystem.TypeData.DamageThroughShieldsMultiplier );
            if ( extraDamage > 0 )
                damageThatIsLeft += extraDamage;
            if ( isFromPlayer || firingSystemIsFromPlayer )
            {
                ShieldDamageDoneToOrByPlayerThisTurnNonSim += actualShieldDamaged;
                if ( firingSystemIsFromPlayer && FiringSystem != null && FiringSystem.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None && ShotThatHit != null && ShotThatHit.WasFiredThisTurnNonSim)
                {
                    if ( FiringSystem.TypeData.DamageMultiplierVsShields < 0f )
                    {
                        string name = Language.Current.GetValue( "LowDamageMultiplierVsShields" );
                        if ( !this.ModifiersTriggeredByPlayerNonSim.Contains( name ) )
                            this.ModifiersTriggeredByPlayerNonSim.Add( name );
                    }
                }
            }
        }
        // This sound plays for any shot hit on the player flagship, even one the shields fully
        // absorbed.
        if ( ShotThatHit != null && this == World.Instance.CurrentCombat.PlayerShip )
        {
            Game.Instance.PlayRandomSound(SoundType.GeneralSound, Configuration.CombatSounds_OurFlagshipTakesAnyDamage);
        }
        // Set even when the hull takes nothing, so shield-only hits also count as being damaged
        // this turn.
        HasBeenDamagedThisTurn = true;
        if ( damageThatIsLeft <= 0 )
        {
            if (!shouldntDoHitEffect && ShotThatHit != null) ShotThatHit.EmitOnHitDebrisParticleEffects( );
            return;
        }
        int cachedCurrentStr = GetCurrentHullStrength();
        // Clamps to the hull left. For example, 30 hull and 50 damage applies 30. On a ship
        // already at zero this leaves 0, and the follow-up block below is then skipped.
        if ( damageThatIsLeft > cachedCurrentStr )
            damageThatIsLeft = cachedCurrentStr;
        // Read after the clamp but before the loss is applied, so it reflects the state before
        // this hit.
        bool wasAliveWhenStartingToTakeDamage = GetCurrentHullStrength() > 0;
        this.HullStrengthLost += damageThatIsLeft;
        if ( this == Combat.PlayerShip )
        {
            Combat.Stats_PlayerHullDamageTaken += damageThatIsLeft;
            // Without permadeath the player flagship cannot fall below 1 hull, and dropping to it
            // forces a withdrawal. For example, max 200 taking a lethal hit ends with lost = 199.
            // The stat above has already counted the full clamped damage.
            if ( !World.Instance.EnabledConducts.Contains( ConductType.Permadeath ) )
            {
                if ( GetCurrentHullStrength() <= 1 )
                {
                    this.HullStrengthLost = GetMaxHullStrength() - 1;
                    World.Instance.CurrentCombat.IsPlayerWithdrawing = true;
                }
            }
        }
        if ( ShotThatHit != null && this == World.Instance.CurrentCombat.PlayerShip )
        {
            
                Game.Instance.PlayRandomSound(SoundType.GeneralSound, Configuration.CombatSounds_OurFlagshipTakesHullSpecificDamage);
        }
        if ( isFromPlayer || firingSystemIsFromPlayer )
        {
            HullDamageDoneToOrByPlayerThisTurnNonSim += damageThatIsLeft;
            if ( firingSystemIsFromPlayer && FiringSystem != null && FiringSystem.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None && ShotThatHit != null && ShotThatHit.WasFiredThisTurnNonSim)
            {
                if ( FiringSystem.TypeData.DamageMultiplierVsHull < 0f )
                {
                    string name = Language.Current.GetValue( "LowDamageMultiplierVsHull" );
                    if ( !this.ModifiersTriggeredByPlayerNonSim.Contains( name ) )
                        this.ModifiersTriggeredByPlayerNonSim.Add( name );
                }
                // Each modifier rescales the whole per-turn tally, not just this hit. For example,
                // an earlier 20 plus this 10 gives 30, and a 0.5 weakness makes it 45.
                DamageType firingDamage = FiringSystem.TypeData.DamageType;
                if (firingDamage != DamageType.None)
                    DoForModifiers(delegate(ShipModifierTypeData Type)
                    {
                        float extraDamageMult = 1;
                        if (Type.HasWeaknessOrResistance)
                        {
                            // A multiplier of roughly zero is treated as an immunity-style
                            // modifier: a weakness adds 10% and a resistance zeroes the
                            // tally. Otherwise a weakness multiplies by 1+m (m=0.5 gives 1.5),
                            // and a resistance divides by the same amount.
                            if (Mathf.Approximately(Type.MultipleByThisWhenHitWithType, 0)) //immunity
                            {
                                if (Type.IsWeakness(firingDamage))
                                    extraDamageMult = 1 + 0.1f; 
                                else if (Type.IsResistance(firingDamage))
                                    extraDamageMult = 0;
                            }
                            else if (Type.IsWeakness(firingDamage))
                            {
                                extraDamageMult = (Type.MultipleByThisWhenHitWithType + 1);
                            }
                            else if (Type.IsResistance(firingDamage))
                            {
                                extraDamageMult = (1f / (Type.MultipleByThisWhenHitWithType + 1));
                            }
                            HullDamageDoneToOrByPlayerThisTurnNonSim = Mathf.RoundToInt(HullDamageDoneToOrByPlayerThisTurnNonSim*extraDamageMult);
                        }
                    });
            }
        }
        // Every hull hit sets the hit flash and the minimum shield boost cooldown, the same as the
        // shield path does.
        RemainingRecentlyHitHullEffectNonSim = 0.4f;
        if ( this.RemainingShieldBoostCooldown < 0.25f ) this.RemainingShieldBoostCooldown = 0.25f;
        if ( ShotThatHit != null )
            ShotThatHit.EmitOnHitHullParticleEffects( this );
        // damageThatIsLeft is the clamped amount actually applied, so player damage and the
        // follow-ups below see real hull loss.
        if ( damageThatIsLeft > 0 )
        {
            if ( FiringSystem != null && FiringSystem.ParentShip.Side.SideType == CombatSideType.Player )
                DamageDoneByPlayer += damageThatIsLeft;
            // The first argument is true only when this hit moved the ship from alive to zero
            // hull.
            Helper_CheckForAllegianceConsequencesFromDamage( wasAliveWhenStartingToTakeDamage && !(GetCurrentHullStrength() > 0), FiringSystem );
            Helper_CheckForWithdrawTimerIncrease();
            Helper_CheckForCaptureTimerIncrease( false );
            if ( !(GetCurrentHullStrength() > 0))
            {
                // Requiring wasAliveWhenStartingToTakeDamage means a ship already at zero does not
                // run its death logic again.
                if ( wasAliveWhenStartingToTakeDamage && Combat != null )
                {
                    DoOnDeathInCombatLogic( FiringSystem, false );
                }
            }
            else
            {
                if ( Design.TypeData.IsCoward )
                {
                    // Coward types panic at 60% hull or less. For example, max 100 triggers at 60,
                    // and the firing ship is passed when there is one.
                    if ( GetCurrentHullStrength() <= GetMaxHullStrength() * 0.6f )
                        PanicCheck_CivilianShipBelow60PercentHull( FiringSystem != null ? FiringSystem.ParentShip : null );
                }
            }
        }
    }
    /// <summary>
    /// Runs only while the player is withdrawing and only for the player flagship, skipping
    /// powerups and protection objectives. Math.Min(0, value + 1) moves the count up by one but
    /// never above zero: -3 becomes -2, and 0 stays 0. Any rise is added to
    /// NonSimWithdrawTurnsAddedLastTurn.
    /// </summary>
    private void Helper_CheckForWithdrawTimerIncrease()
    {
        if ( !Combat.IsPlayerWithdrawing ) return; //not really warping out
        if ( this != World.Instance.CurrentCombat.PlayerShip ) return; //this isn't the player's ship, and only the player's ship's destruction stops the warp out operation safely
        if (Design.TypeData.IsPowerup) return; //player ship = powerup weirdness
        if ( GetIsProtectionObjective() ) return; //protection objective
        int oldVal = Combat.TurnsLeftUntilWithdrawSuccessful;
        Combat.TurnsLeftUntilWithdrawSuccessful = Math.Min( 0, Combat.TurnsLeftUntilWithdrawSuccessful + 1 ); 
        if ( oldVal < Combat.TurnsLeftUntilWithdrawSuccessful )
            Combat.NonSimWithdrawTurnsAddedLastTurn += Combat.TurnsLeftUntilWithdrawSuccessful - oldVal;
    }
    /// <summary>
    /// Runs only for the player flagship while redocking time is positive. Each call removes 2.5
    /// from TimeSpentRedocking, floored at 0, and counts how many 2.5-sized steps of remaining time
    /// were added. For example, threshold 10 and time spent 6 give ceil(4/2.5) = 2, and after the
    /// call time spent 3.5 gives ceil(6.5/2.5) = 3, so 1 is added. IsFromAbilityUse picks which
    /// counter receives it, and TakeDamage passes false.
    /// </summary>
    public void Helper_CheckForCaptureTimerIncrease( bool IsFromAbilityUse )
    {
        if ( this != World.Instance.CurrentCombat.PlayerShip ) return; //this isn't the player's ship
        if ( TimeSpentRedocking <= 0f) return; //we're not actually redocking now, so nothing to do
        int curMinutes = Mathf.CeilToInt( (CurrentRedockingCountdownThreshold - TimeSpentRedocking) / 2.5f );
        TimeSpentRedocking -= 2.5f;
        if ( TimeSpentRedocking < 0f ) TimeSpentRedocking = 0f;
        int newMinutes = Mathf.CeilToInt( (CurrentRedockingCountdownThreshold - TimeSpentRedocking) / 2.5f );
        if ( curMinutes < newMinutes && newMinutes > 0 )
        {
            if ( IsFromAbilityUse )
                Combat.NonSimDockingTurnsAddedLastTurn_FromAbilityUse += newMinutes - curMinutes;
            else
                Combat.NonSimDockingTurnsAddedLastTurn_FromDMG += newMinutes - curMinutes;
        }
    }
    /// <summary>
    /// Asks the ship's side whether this ship is one of its protection objectives.
    /// </summary>
    public bool GetIsProtectionObjective()
    {
        return Side.GetIsProtectionObjective( this );
    }
}
