/*
 * Holds one side of a combat: its ordinary ships, spawners and protection objectives kept in
 * separate lists, its flocks, and its one-way hostile and allied relations, which are stored as
 * positions in the current combat's Sides list. Sides are made only by Create or DeserializeFrom,
 * and SerializeTo writes fields in exactly the order DeserializeFrom reads them. Several DoFor and
 * Count helpers reach other sides through World.Instance.CurrentCombat, filter them by relation,
 * and return at once when no combat is active. SetAutoResolveStartingValuesNonSim, helped by
 * AutoResolve_GetOriginalHealthinessForShip, fills the AutoResolve_ fields from the ships present.
 * The static tables at the end give relation scores and forced relations by side type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatSide{
    /// <summary>
    /// Flocks group this side's ships. DoForFlocks and GetFlocksIAmHostileTowards skip any flock
    /// whose lead ship is missing, never renders or is fully hidden.
    /// </summary>
    public readonly List<Flock> Flocks = new List<Flock>();
    public RaceType Race;
    /// <summary>
    /// Create rolls this for every non-player side between the race's minimum and maximum, both
    /// inclusive. The Player side keeps 0.
    /// </summary>
    public int AISquadronAttackThreshold;
    /// <summary>
    /// These hold positions in CurrentCombat.Sides, not references, so they point at the right
    /// sides only while that list keeps its order. They record only this side's view, so hostility
    /// can be one-way. MakeHostileTo, MakeFriendlyTo and MakeNeutralTo keep an index in at most one
    /// of the two lists.
    /// </summary>
    private readonly List<int> SideIndicesIAmHostileTo = new List<int>();
    private readonly List<int> SideIndicesIAmAlliedWith = new List<int>();
    public bool AIStillRestrainingAttackers = true;
    public bool DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted;
    public CombatSideType SideType = CombatSideType.Unknown;
    public bool IsOpportunisticSide;
    public bool IsConstellationSide;
    /// <summary>
    /// Ordinary ships only. The player ship is never stored here: AddShip only sets its Side, and
    /// the ship walkers add it by hand for the Player side.
    /// </summary>
    private readonly List<Ship> Ships = new List<Ship>();
    /// <summary>
    /// AddUninvolvedSpawner takes ships out of Ships, so DoForShips never reaches them. Only
    /// DoSpawnLogic and DoForSpawners step through this list.
    /// </summary>
    private readonly List<Ship> UninvolvedSpawners = new List<Ship>();
    /// <summary>
    /// AddProtectionObjective also takes ships out of Ships. These still count for GetHasShips and
    /// are searched by GetShipByID.
    /// </summary>
    private readonly List<Ship> ProtectionObjectives = new List<Ship>();
    public readonly List<ShipModifierType> ModifiersForThisFrame = new List<ShipModifierType>();
    /// <summary>
    /// Sized by SideScenarioFlag.Length. It is saved with its count, so loading reads as many flags
    /// as were stored.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_SideScenarioFlag<bool> ScenarioFlags = new ZenmevelEnumIndexedArray_SideScenarioFlag<bool>(SideScenarioFlag.Length);
    public bool HasDoneAIForAtLeastOneLivingFlockThisFrame;
    public int WorkingFlagshipsHasSeededForSide_PRE = 0;
    public int WorkingFlagshipsHasSeededForSide_ACTUAL = 0;
    /// <summary>
    /// Strength bonuses scale by 1 + MinYearCanAppear / 900, so a design first seen in year 450
    /// weighs 1.5 times the base amount.
    /// </summary>
    public const double AUTORESOLVE_RESEARCH_YEAR_DIVISOR = 900;
    public const double AUTORESOLVE_ADD_PER_TURRET_MINE = 0.0001;
    public const double AUTORESOLVE_ADD_PER_TURRET_ALLYORNEUTRAL = 0.00005;
    public const double AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_MINE = 0.001;
    public const double AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_ALLYORNEUTRAL = 0.0005;
    /// <summary>
    /// Both per-deployable tables are indexed by the ship's Scale cast to int, so every scale used
    /// must map to 0 through 4. The helper also uses this table for squadron ships.
    /// </summary>
    public static double[] AUTORESOLVE_ADD_PER_DEPLOYABLE_MINE = new double[] { 0.0005, 0.001, 0.002, 0.004, 0.006 };
    public static double[] AUTORESOLVE_ADD_PER_DEPLOYABLE_ALLYORNEUTRAL = new double[] { 0.00005, 0.0001, 0.0002, 0.0004, 0.0006 };
    public const double AUTORESOLVE_ADD_PER_FLAGSHIP_ALLYORNEUTRAL = 0.0001;
    public const double AUTORESOLVE_ADD_PER_POWERUP_NOTENEMY = 0.05;
    /// <summary>
    /// For a non-player side, the pilot interval is its pilot-weighted ship total times this value;
    /// 5 effective ships give 0.25.
    /// </summary>
    public const double AUTORESOLVE_PILOT_MULTIPLIER = 0.05f;
    /// <summary>
    /// Every AutoResolve_ field below is reset and then refilled by
    /// SetAutoResolveStartingValuesNonSim.
    /// </summary>
    public double AutoResolve_BaseStrengthMultiplier = 1;
    public double AutoResolve_FullStrengthMultiplier = 1;
    public int AutoResolve_CountOfOriginalFlagshipsOrCenterpieces = 0;
    public double AutoResolve_OriginalHealthinessOfFlagshipsOrCenterpieces = 0;
    public double AutoResolve_FightingStrengthRemaining = 0;
    public double AutoResolve_FightingStrengthAtStart = 0;
    public int AutoResolve_TotalInvolvedShips_Literal = 0;
    public double AutoResolve_TotalInvolvedShips_EffectiveForPilots = 0;
    public double AutoResolve_TotalInvolvedShips_EffectiveForShipKills = 0;
    public double AutoResolve_InfluenceLossFactor = 0;
    public double AutoResolve_ShipKillFactor = 0;
    public double AutoResolve_PilotGrantedEvery = 0;
    public double AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff = 0;
    public double AutoResolve_TotalInfluencePlayerHasLostViaAutoResolve = 0;
    public double AutoResolve_ProgressTowardGrantedPilot = 0;
    public double AutoResolve_TotalKillsByThisSide = 0;
    public int AutoResolve_CountOfRescuedPilots = 0;
    public double AutoResolve_CountOfShipsRemaining = 0;
    public int AutoResolve_FlagshipCount = 0;
    public System.Collections.Generic.List<Armada> AutoResolve_ReferencedArmadas = new System.Collections.Generic.List<Armada>();
    public int AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll = 0;
    /// <summary>
    /// A buffer shared by all sides and returned by GetFlocksIAmHostileTowards. Each call clears
    /// and refills it, so a caller must finish with the list before the next call.
    /// </summary>
    private static readonly List<Flock> tempStatic_GetFlocksIAmHostileTowards = new List<Flock>();

    public delegate void ProcessorDelegate(CombatSide Item);

    /// <summary>
    /// The constructor is private, so sides come only from Create or DeserializeFrom.
    /// </summary>
    private CombatSide() {
    }

    /// <summary>
    /// Sorts this side's flocks by their lead ship. Flocks that deploy (DeploySpeedMultiplier above
    /// zero) and can take damage count as active enemies. Other deployable flocks count as
    /// objectives, and the rest count as neither. Flocks with a missing or fully hidden lead ship
    /// are skipped.
    /// </summary>
    public float CalculateSpawningMultiplierFromActiveFlocks() {
        int activeEnemies = 0;
        int validObjectives = 0;
        foreach (Flock f in Flocks) {
            Ship leadShip = f.GetLeadShip();
            if (leadShip == null) continue;
            if (leadShip.IsCompletelyHiddenAndDisabled) continue;
            if (  leadShip.Design.TypeData.DeploySpeedMultiplier > 0 &&
                !leadShip.Design.TypeData.ImmuneToAllDamage
                )
                activeEnemies++;
            else if (
                !leadShip.Design.TypeData.IsNonDeployable
                )
                validObjectives++;
        }
        // Ten or more objectives return a near-zero multiplier at once.
        if (validObjectives >= 10)
            return 0.0001f;
        
        float result = 1.0f;
        // This is objectives divided by active enemies plus one; the plus one keeps the divisor
        // above zero when there are no active enemies.
        float ratioActiveEnemiesToObjectives = ((float)validObjectives) / ((float)(activeEnemies + 1));
        // Below 1 the result is (1 - ratio) * 5. For example, 2 objectives and 3 enemies give 2/4
        // = 0.5, so the result is 2.5.
        if (ratioActiveEnemiesToObjectives < 1) {
            ratioActiveEnemiesToObjectives = 1 - ratioActiveEnemiesToObjectives;
            result *= ratioActiveEnemiesToObjectives * 5;
        } else if (ratioActiveEnemiesToObjectives < 2) {
            ratioActiveEnemiesToObjectives = 2.1f - ratioActiveEnemiesToObjectives;
            result *= ratioActiveEnemiesToObjectives;
        }
        for ( int i = validObjectives - 10; i > 0; i-- ) result *= 0.4f;

        // Fewer than two objectives multiply the result by 8 on top. With no objectives at all the
        // ratio is 0, so the result is 5 * 8 = 40.
        if (validObjectives < 2)
            result *= 8;
        return result;
    }

    #region Creation and Destruction
    /// <summary>
    /// A side type of Unknown becomes MainGovernment, so a created side never keeps Unknown.
    /// </summary>
    public static CombatSide Create(CombatSideType SideType, RaceType Race) {
        CombatSide result = new CombatSide();

        if ( SideType == CombatSideType.Unknown ) SideType = CombatSideType.MainGovernment;
        result.SideType = SideType;
        result.Race = Race;

        // The draw uses World.Instance.CombatRandom, so it advances that shared random stream. The
        // Player side draws nothing.
        if( result.SideType != CombatSideType.Player )
            result.AISquadronAttackThreshold = World.Instance.CombatRandom.NextInclus(
                RaceTypeExtensionMethods.GetData(result.Race).MinimumSquadronAttackThreshold,
                RaceTypeExtensionMethods.GetData(result.Race).MaximumSquadronAttackThreshold
            );
        return result;
    }

    /// <summary>
    /// The field order here must match DeserializeFrom exactly, and each list is written as its
    /// count followed by its items. IsOpportunisticSide, IsConstellationSide, the per-frame AI flag
    /// and the AutoResolve_ values are not written to this stream.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork) {
        Buffer.AddItem((int)this.SideType);
        Buffer.AddItem((int)this.Race);
        Buffer.AddItem(this.AISquadronAttackThreshold);
        Buffer.AddItem(this.AIStillRestrainingAttackers);
        Buffer.AddItem(this.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted);

        // Relations are saved as raw side indices, so Sides must be rebuilt in the same order for
        // them to point at the same sides again.
        Buffer.AddItem(this.SideIndicesIAmHostileTo.Count);
        for (int i = 0; i < this.SideIndicesIAmHostileTo.Count; i++)
            Buffer.AddItem(this.SideIndicesIAmHostileTo[i]);

        Buffer.AddItem(this.SideIndicesIAmAlliedWith.Count);
        for (int i = 0; i < this.SideIndicesIAmAlliedWith.Count; i++)
            Buffer.AddItem(this.SideIndicesIAmAlliedWith[i]);

        Buffer.AddItem(this.Ships.Count);
        for ( int i = 0; i < this.Ships.Count; i++ )
            this.Ships[i].SerializeTo(Buffer, IsForSendingOverNetwork);

        Buffer.AddItem(this.UninvolvedSpawners.Count);
        for ( int i = 0; i < this.UninvolvedSpawners.Count; i++ )
            this.UninvolvedSpawners[i].SerializeTo(Buffer, IsForSendingOverNetwork);

        Buffer.AddItem(this.ProtectionObjectives.Count);
        for ( int i = 0; i < this.ProtectionObjectives.Count; i++ )
            this.ProtectionObjectives[i].SerializeTo(Buffer, IsForSendingOverNetwork);

        Buffer.AddItem(this.ModifiersForThisFrame.Count);
        for ( int i = 0; i < this.ModifiersForThisFrame.Count; i++ )
            Buffer.AddItem((int)this.ModifiersForThisFrame[i]);

        // Flocks are written after all ship lists, matching the read order in DeserializeFrom.
        Buffer.AddItem(this.Flocks.Count);
        for ( int i = 0; i < this.Flocks.Count; i++ )
            this.Flocks[i].SerializeTo(Buffer, IsForSendingOverNetwork);

        // The flag count goes first, so the reader loops over the stored count rather than the
        // current enum length.
        Buffer.AddItem((int)SideScenarioFlag.Length);
        for ( SideScenarioFlag i = SideScenarioFlag.None; i < SideScenarioFlag.Length; i++ )
            Buffer.AddItem(this.ScenarioFlags[i]);
    }

    /// <summary>
    /// Reads the stream written by SerializeTo. The world version decides how the side type was
    /// stored.
    /// </summary>
    public static CombatSide DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion) {
        CombatSide result = new CombatSide();
        // The side joins CurrentCombat.Sides before any ship or flock is read, so GetSideIndex
        // already returns its position while they are built against it. CurrentCombat must exist
        // when this runs.
        World.Instance.CurrentCombat.Sides.Add(result);

        // Streams older than _114_CombatSideType stored only a bool: true meant Player and false
        // meant MainGovernment.
        if ( DeserializingWorldVersion < WorldSerializationVersion._114_CombatSideType )
            result.SideType = InputBuffer.ReadBool() ? CombatSideType.Player : CombatSideType.MainGovernment;
        else
            result.SideType = (CombatSideType)InputBuffer.ReadInt32();
        result.Race = (RaceType)InputBuffer.ReadInt32();
        result.AISquadronAttackThreshold = InputBuffer.ReadInt32();
        result.AIStillRestrainingAttackers = InputBuffer.ReadBool();
        result.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = InputBuffer.ReadBool();

        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.SideIndicesIAmHostileTo.Add(InputBuffer.ReadInt32());

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.SideIndicesIAmAlliedWith.Add(InputBuffer.ReadInt32());

        Count = InputBuffer.ReadInt32();
        // Each ship is rebuilt with this side passed in as its owner.
        for ( int i = 0; i < Count; i++ )
            result.Ships.Add(Ship.DeserializeFrom(result, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.UninvolvedSpawners.Add(Ship.DeserializeFrom(result, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.ProtectionObjectives.Add(Ship.DeserializeFrom(result, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.ModifiersForThisFrame.Add((ShipModifierType)InputBuffer.ReadInt32());

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.Flocks.Add(Flock.DeserializeFrom(result, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            result.ScenarioFlags[(SideScenarioFlag)i] = InputBuffer.ReadBool();

        return result;
    }
    #endregion


    #region Processing for all ships etc.
    /// <summary>
    /// Reads this side's own hostile list, so it reaches sides this one attacks even if they are
    /// not hostile back. Indices outside Sides are skipped.
    /// </summary>
    public void DoForShipsIAmHostileTowards(Ship.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        for ( int i = 0; i < this.SideIndicesIAmHostileTo.Count; i++ ) {
            int indexOfSide = this.SideIndicesIAmHostileTo[i];
            if ( indexOfSide < 0 || indexOfSide >= World.Instance.CurrentCombat.Sides.Count ) continue;
            CombatSide side = World.Instance.CurrentCombat.Sides[indexOfSide];
            side.DoForShips(Processor);
        }
    }
    /// <summary>
    /// This side's own ships are handled first, then each allied side in list order. Indices
    /// outside Sides are skipped.
    /// </summary>
    public void DoForShipsIAmFriendlyTowards(Ship.ProcessorDelegate Processor) {
        //also process our own ships
        if (World.Instance.CurrentCombat == null) return;
        this.DoForShips(Processor);
        for ( int i = 0; i < this.SideIndicesIAmAlliedWith.Count; i++ ) {
            int indexOfSide = this.SideIndicesIAmAlliedWith[i];
            if ( indexOfSide < 0 || indexOfSide >= World.Instance.CurrentCombat.Sides.Count ) continue;
            CombatSide side = World.Instance.CurrentCombat.Sides[indexOfSide];
            side.DoForShips(Processor);
        }
    }
    /// <summary>
    /// Neutral here means any other side that is in neither of this side's lists.
    /// </summary>
    public void DoForShipsIAmNeutralTowards(Ship.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( side == this ) return;
                int indexOfSide = side.GetSideIndex();
                if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) ) return;
                if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) ) return;
                side.DoForShips(Processor);
            }
        );
    }

    /// <summary>
    /// The ThatAre...ToMe walkers ask each other side for its view of this one, the reverse of the
    /// IAm... walkers above.
    /// </summary>
    public void DoForShipsThatAreHostileToMe(Ship.ProcessorDelegate Processor){
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsHostileTowards(this) ) return;
                side.DoForShips(Processor);
            }
        );
    }
    /// <summary>
    /// A side is always friendly toward itself, so this side's own ships are included.
    /// </summary>
    public void DoForShipsThatAreFriendlyToMe(Ship.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsFriendlyTowards(this) ) return;
                side.DoForShips(Processor);
            }
        );
    }
    public void DoForShipsThatAreNeutralToMe(Ship.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsNeutralTowards(this) ) return;
                side.DoForShips(Processor);
            }
        );
    }
    /// <summary>
    /// For any one side the friendly and neutral tests exclude each other, and this side counts
    /// only as friendly, so no side is walked twice.
    /// </summary>
    public void DoForShipsThatAreFriendlyOrNeutralToMe(Ship.ProcessorDelegate Processor) {
        this.DoForShipsThatAreFriendlyToMe(Processor);
        this.DoForShipsThatAreNeutralToMe(Processor);
    }
    /// <summary>
    /// Uses the same test as GetIsHostileTowards, done directly on the other side's list. Only
    /// spawners are handed to the processor, not ships.
    /// </summary>
    public void DoForSpawnersThatAreHostileToMe(Ship.ProcessorDelegate Processor){
        if ( World.Instance.CurrentCombat == null ) return;
        int myIndex = this.GetSideIndex();
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( side == this ) return;
                if ( !side.SideIndicesIAmHostileTo.Contains(myIndex) ) return;
                side.DoForSpawners(Processor);
            }
        );
    }

    /// <summary>
    /// Counts flocks of sides that list this side as hostile, skipping null flocks and flocks
    /// without a lead ship. With CountFlagshipsOnly, only flocks whose lead ship is a flagship type
    /// count. Unlike DoForFlocks, hidden or never-rendering lead ships still count.
    /// </summary>
    public int CountFlocksThatAreHostileToMe(bool CountFlagshipsOnly) {
        if ( World.Instance.CurrentCombat == null ) return 0;
        int count = 0;
        int myIndex = this.GetSideIndex();
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( side == this ) return;
                if ( !side.SideIndicesIAmHostileTo.Contains(myIndex) ) return;
                for ( int i = 0; i < side.Flocks.Count; i++ ) {
                    Flock f = side.Flocks[i];
                    if ( f == null ) continue;
                    Ship leadShip = f.GetLeadShip();
                    if ( leadShip == null ) continue;
                    if ( !CountFlagshipsOnly ) {
                        count++;
                        continue;
                    }
                    if ( leadShip.Design.TypeData.IsFlagshipType )
                        count++;
                }
            }
        );
        return count;
    }
    /// <summary>
    /// Mirrors the count above over every other side that does not list this side as hostile, so
    /// allied and neutral sides both count.
    /// </summary>
    public int CountFlocksThatAreNotHostileToMe(bool CountFlagshipsOnly) {
        if ( World.Instance.CurrentCombat == null ) return 0;
        int count = 0;
        int myIndex = this.GetSideIndex();
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( side == this ) return;
                if ( side.SideIndicesIAmHostileTo.Contains(myIndex) ) return;
                for ( int i = 0; i < side.Flocks.Count; i++ ) {
                    Flock f = side.Flocks[i];
                    if ( f == null ) continue;
                    Ship leadShip = f.GetLeadShip();
                    if ( leadShip == null ) continue;
                    if ( !CountFlagshipsOnly ) {
                        count++;
                        continue;
                    }
                    if ( leadShip.Design.TypeData.IsFlagshipType )
                        count++;
                }
            }
        );
        return count;
    }

    /// <summary>
    /// On the Player side the player ship is processed first, because it is not stored in Ships.
    /// </summary>
    public void DoForShips(Ship.ProcessorDelegate Processor) {
        if (SideType==CombatSideType.Player && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null)
            Processor(World.Instance.CurrentCombat.PlayerShip);
        for (int i = 0; i < Ships.Count; i++) {
            Ship S = Ships[i];
            if (S != null)
                Processor(S);
            else {
                Ships.RemoveAt(i);
                i--;
                continue;
            }
        }
    }
    /// <summary>
    /// Returns the first ship with hull above zero that the evaluator accepts, checking the player
    /// ship first on the Player side. A null evaluator takes the first living ship. Returns null
    /// when nothing matches.
    /// </summary>
    public Ship GetFirstShipMatching(Ship.EvaluatorDelegate Evaluator) {
        if (SideType == CombatSideType.Player && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null &&
            World.Instance.CurrentCombat.PlayerShip.GetCurrentHullStrength() > 0) {
            if (Evaluator == null || Evaluator(World.Instance.CurrentCombat.PlayerShip))
                return World.Instance.CurrentCombat.PlayerShip;
        }
        for (int i = 0; i < Ships.Count; i++) {
            if (Ships[i].GetCurrentHullStrength() <= 0)
                continue;
            if (Evaluator == null || Evaluator(Ships[i]))
                return Ships[i];
        }
        return null;
    }
    /// <summary>
    /// Counts the player ship on the Player side plus the entries in Ships; a null evaluator counts
    /// them all. Spawners and protection objectives are left out.
    /// </summary>
    public int GetCountOfShipsMatching(Ship.EvaluatorDelegate Evaluator) {
        int count = 0;
        if (SideType == CombatSideType.Player && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null) {
            if (Evaluator == null || Evaluator(World.Instance.CurrentCombat.PlayerShip))
                count++;
        }
        for (int i = 0; i < Ships.Count; i++) {
            if (Evaluator == null || Evaluator(Ships[i]))
                count++;
        }
        return count;
    }
    public void DoForSpawners(Ship.ProcessorDelegate Processor) {
        for (int i = 0; i < UninvolvedSpawners.Count; i++)
            Processor(UninvolvedSpawners[i]);
    }
    /// <summary>
    /// Returns true as soon as one spawner is held, whatever state that spawner is in.
    /// </summary>
    public bool GetHasInvisibleSpawners() {
        return UninvolvedSpawners.Count > 0;
    }
    /// <summary>
    /// Spawners are kept out of Ships, so DoForShips never steps them. This runs their step logic,
    /// which charges and launches their squadrons.
    /// </summary>
    public void DoSpawnLogic(float EffectiveDeltaTime) {
        for (int i = 0; i < UninvolvedSpawners.Count; i++)
            UninvolvedSpawners[i].DoShipStepLogic(EffectiveDeltaTime);
    }
    /// <summary>
    /// Gives every flock of this side its first AI orders. This runs once the base armadas are
    /// seeded, because targets and guard picks depend on which flocks exist. The per-frame AI flag
    /// is cleared before and after, so the first combat frame starts clean.
    /// </summary>
    public void SetupMissions() {
        this.HasDoneAIForAtLeastOneLivingFlockThisFrame = false;
        for (int i = 0; i < Flocks.Count; i++)
            Flocks[i].ReevaluateAIOrders();
        this.HasDoneAIForAtLeastOneLivingFlockThisFrame = false;
    }
    public void DoForProtectionObjectives(Ship.ProcessorDelegate Processor) {
        for (int i = 0; i < ProtectionObjectives.Count; i++)
            Processor(ProtectionObjectives[i]);
    }
    #endregion

    #region Adding / Removing etc.
    /// <summary>
    /// The player ship is only tagged with this side and never stored in Ships, and CurrentCombat
    /// must be set. A ship already in Ships returns early, leaving its Side as it was.
    /// </summary>
    public void AddShip(Ship ship) {
        if (ship != World.Instance.CurrentCombat.PlayerShip) {
            if (Ships.Contains(ship))
                return;
            Ships.Add(ship);
        }
        ship.Side = this;
    }
    /// <summary>
    /// Taking the ship out of Ships keeps it away from the ordinary ship walkers. A repeated add
    /// returns before Side is set again.
    /// </summary>
    public void AddUninvolvedSpawner(Ship Spawner) {
        if (Ships.Contains(Spawner))
            Ships.Remove(Spawner);
        if (UninvolvedSpawners.Contains(Spawner))
            return;
        UninvolvedSpawners.Add(Spawner);
        Spawner.Side = this;
    }
    /// <summary>
    /// Like spawners, objectives leave Ships so each ship sits in only one of the three lists.
    /// </summary>
    public void AddProtectionObjective(Ship Objective) {
        if (Ships.Contains(Objective))
            Ships.Remove(Objective);
        if (ProtectionObjectives.Contains(Objective))
            return;
        ProtectionObjectives.Add(Objective);
        Objective.Side = this;
    }
    /// <summary>
    /// True if this side is the constellation side itself, or if any of its allied indices points
    /// at one.
    /// </summary>
    public bool GetIsFriendlyTowardsConstellationSide() {
        if ( this.IsConstellationSide ) return true;

        for ( int i = 0; i < SideIndicesIAmAlliedWith.Count; i++ )
            if ( World.Instance.CurrentCombat.Sides[SideIndicesIAmAlliedWith[i]].IsConstellationSide )
                return true;

        return false;
    }
    /// <summary>
    /// Reads only this side's allied list; Other may see this side differently.
    /// </summary>
    public bool GetIsFriendlyTowards( CombatSide Other ) {
        if ( this == Other ) return true;

        int indexOfSide = Other.GetSideIndex();

        if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) )
            return true;

        return false;
    }
    /// <summary>
    /// A side is never hostile toward itself.
    /// </summary>
    public bool GetIsHostileTowards( CombatSide Other ) {
        if ( this == Other ) return false;

        int indexOfSide = Other.GetSideIndex();

        if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) )
            return true;

        return false;
    }
    /// <summary>
    /// Neutral means neither allied nor hostile in this side's lists, and a side is never neutral
    /// toward itself.
    /// </summary>
    public bool GetIsNeutralTowards( CombatSide Other ) {
        if ( this == Other ) return false;

        int indexOfSide = Other.GetSideIndex();

        if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) )
            return false;
        if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) )
            return false;

        return true;
    }
    /// <summary>
    /// The Player side returns at once. Every other side is compared against the player ship's
    /// side, so CurrentCombat and PlayerShip must be set.
    /// </summary>
    public bool GetIsFriendlyTowardsPlayer() {
        if ( this.SideType == CombatSideType.Player ) return true;
        return GetIsFriendlyTowards(World.Instance.CurrentCombat.PlayerShip.Side);
    }
    public bool GetIsHostileTowardsPlayer() {
        if ( this.SideType == CombatSideType.Player ) return false;
        return GetIsHostileTowards(World.Instance.CurrentCombat.PlayerShip.Side);
    }
    public bool GetIsNeutralTowardsPlayer() {
        if ( this.SideType == CombatSideType.Player ) return false;
        return GetIsNeutralTowards(World.Instance.CurrentCombat.PlayerShip.Side);
    }
    /// <summary>
    /// Works in the reverse direction: it asks the player's side whether that side lists this one
    /// as hostile.
    /// </summary>
    public bool GetIsPlayerHostileTowardsMe() {
        if ( this.SideType == CombatSideType.Player ) return false;
        return World.Instance.CurrentCombat.PlayerShip.Side.GetIsHostileTowards(this);
    }
    /// <summary>
    /// Returns -1 when there is no combat or when this side is not in Sides.
    /// </summary>
    public int GetSideIndex() {
        if ( World.Instance.CurrentCombat == null ) return -1;
        return World.Instance.CurrentCombat.Sides.IndexOf(this);
    }

    public bool GetIsProtectionObjective(Ship ship) {
        return ProtectionObjectives.Contains(ship);
    }
    /// <summary>
    /// Changes only this side's lists and ignores a side with no index. Removing the index from the
    /// allied list first keeps it in at most one list, and a repeat call adds no duplicate.
    /// </summary>
    public void MakeHostileTo( CombatSide Other ) {
        int indexOfSide = Other.GetSideIndex();
        if ( indexOfSide < 0 ) return;
        if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) )
            this.SideIndicesIAmAlliedWith.Remove(indexOfSide);
        if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) ) return;
        this.SideIndicesIAmHostileTo.Add(indexOfSide);
    }
    /// <summary>
    /// Works like MakeHostileTo with the two lists swapped.
    /// </summary>
    public void MakeFriendlyTo( CombatSide Other ) {
        int indexOfSide = Other.GetSideIndex();
        if ( indexOfSide < 0 ) return;
        if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) )
            this.SideIndicesIAmHostileTo.Remove(indexOfSide);
        if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) ) return;
        this.SideIndicesIAmAlliedWith.Add(indexOfSide);
    }
    /// <summary>
    /// Clearing the index from both lists makes GetIsNeutralTowards true for Other.
    /// </summary>
    public void MakeNeutralTo( CombatSide Other ) {
        int indexOfSide = Other.GetSideIndex();
        if ( indexOfSide < 0 ) return;
        if ( this.SideIndicesIAmHostileTo.Contains(indexOfSide) )
            this.SideIndicesIAmHostileTo.Remove(indexOfSide);
        if ( this.SideIndicesIAmAlliedWith.Contains(indexOfSide) )
            this.SideIndicesIAmAlliedWith.Remove(indexOfSide);
    }
    public bool GetHasProtectionObjectives() {
        return ProtectionObjectives.Count > 0;
    }
    /// <summary>
    /// Protection objectives count as ships here and spawners do not. The player ship counts only
    /// while it is not destroyed.
    /// </summary>
    public bool GetHasShips() {
        if (Ships.Count > 0)
            return true;
        if (ProtectionObjectives.Count > 0)
            return true;
        if (SideType == CombatSideType.Player && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null
            && !World.Instance.CurrentCombat.PlayerShip.GetHasBeenDestroyed())
            return true;
        return false;
    }
    /// <summary>
    /// Searches the player ship, then ordinary ships, then protection objectives, then spawners.
    /// The first match wins, and null means no ship has that ID.
    /// </summary>
    public Ship GetShipByID(int ID) {
        //player
        if ( SideType == CombatSideType.Player && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null
            && World.Instance.CurrentCombat.PlayerShip.PrimaryKeyID == ID )
            return World.Instance.CurrentCombat.PlayerShip;
        
        //general ships
        for ( int i = 0; i < Ships.Count; i++ )
            if ( Ships[i].PrimaryKeyID == ID )
                return Ships[i];

        //protection objectives
        for ( int i = 0; i < ProtectionObjectives.Count; i++ )
            if ( ProtectionObjectives[i].PrimaryKeyID == ID )
                return ProtectionObjectives[i];

        //uninvolved spawners
        for ( int i = 0; i < UninvolvedSpawners.Count; i++ )
            if ( UninvolvedSpawners[i].PrimaryKeyID == ID )
                return UninvolvedSpawners[i];

        return null;
    }
    public int GetShipCount() {
        return Ships.Count;
    }
    public Ship GetShipAtIndex(int Index) {
        return Ships[Index];
    }
    /// <summary>
    /// Takes the ship out of Ships, out of ProtectionObjectives and out of its flock, so
    /// Drone.Flock must be set.
    /// </summary>
    public void RemoveShip(Ship Drone, bool WasDestroyed) {
        if (Ships.Contains(Drone))
            Ships.Remove(Drone);
        if (ProtectionObjectives.Contains(Drone))
            ProtectionObjectives.Remove(Drone);

        Drone.Flock.RemoveShip(Drone);

        if (WasDestroyed) {
            //if we died, decrement spawns on our original flagship
            if (Drone.SquadronIndex >= 0) { //negative numbers are never redeployable
                // The launching ship is looked up on this same side only. If it is found, the
                // squadron slot is in range and its count is above zero, the count drops by one,
                // for example from 3 to 2.
                Ship deployingShip = this.GetShipByID(Drone.DeployedByShipID);
                if (deployingShip != null && Drone.SquadronIndex >= 0 && Drone.SquadronIndex < deployingShip.Squadrons.Count &&
                    deployingShip.Squadrons[Drone.SquadronIndex].CurrentCount > 0)
                    deployingShip.Squadrons[Drone.SquadronIndex].CurrentCount--;
            }

            // A loss on the Player side counts as a death in the local profile's stats. A
            // destroyed ship on any other side counts as a kill, allies included.
            if (SideType == CombatSideType.Player)
                Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalDeaths++;
            else Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalKills++;
        }
    }
    public void CheckForRemovedOrDestroyedObjects() {
        //a faster form of removing any destroyed ships on this side
        for (int i = 0; i < Ships.Count; i++) {
            Ship S = Ships[i];
            if (S.GetHasBeenDestroyed() || S.ToBeRemovedAtEndOfThisFrame) {
                // The loop relies on RemoveFromGame taking S out of Ships; the i-- then keeps the
                // next ship from being skipped.
                S.RemoveFromGame();
                i--;
                continue;
            }
        }

        for (int i = 0; i < ProtectionObjectives.Count; i++) {
            Ship Drone = ProtectionObjectives[i];
            if (Drone.GetHasBeenDestroyed() || Drone.ToBeRemovedAtEndOfThisFrame) {
                // Protection objectives are only dropped from this list here; they are not passed
                // to RemoveFromGame.
                ProtectionObjectives.Remove(Drone);
                i--;
                continue;
            }
        }
    }

    /// <summary>
    /// Skips flocks whose lead ship is missing, never renders or is fully hidden.
    /// </summary>
    public void DoForFlocks(Flock.ProcessorDelegate Processor) {
        for ( int i = 0; i < this.Flocks.Count; i++ ) {
            Flock f = Flocks[i];
            Ship leadShip = f.GetLeadShip();
            if ( leadShip == null ) continue;
            if ( leadShip.Design.TypeData.NeverRenders || leadShip.IsCompletelyHiddenAndDisabled )
                continue;
            Processor(Flocks[i]);
        }
    }
    public void DoForFlocksThatAreNeutralToMe(Flock.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsNeutralTowards(this) ) return;
                side.DoForFlocks(Processor);
            }
        );
    }
    public void DoForFlocksThatAreHostileToMe(Flock.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsHostileTowards(this) ) return;
                side.DoForFlocks(Processor);
            }
        );
    }
    public void DoForFlocksThatAreFriendlyToMe(Flock.ProcessorDelegate Processor) {
        if ( World.Instance.CurrentCombat == null ) return;
        World.Instance.CurrentCombat.DoForSides(
            delegate( CombatSide side ) {
                if ( !side.GetIsFriendlyTowards(this) ) return;
                side.DoForFlocks(Processor);
            }
        );
    }
    public void DoForFlocksThatAreFriendlyOrNeutralToMe(Flock.ProcessorDelegate Processor) {
        this.DoForFlocksThatAreFriendlyToMe(Processor);
        this.DoForFlocksThatAreNeutralToMe(Processor);
    }
    /// <summary>
    /// Returns the shared static list, so holding it across calls or nesting calls leaves it
    /// overwritten. Flocks are filtered as in DoForFlocks, and only sides in this side's hostile
    /// list are walked.
    /// </summary>
    public List<Flock> GetFlocksIAmHostileTowards() {
        List<Flock> result = tempStatic_GetFlocksIAmHostileTowards;
        result.Clear();

        if (World.Instance.CurrentCombat == null) return result;
        for (int sideIndex = 0; sideIndex < this.SideIndicesIAmHostileTo.Count; sideIndex++) {
            int indexOfSide = this.SideIndicesIAmHostileTo[sideIndex];
            if (indexOfSide < 0 || indexOfSide >= World.Instance.CurrentCombat.Sides.Count) continue;
            CombatSide combatSide = World.Instance.CurrentCombat.Sides[indexOfSide];
            for (int flockIndex = 0; flockIndex < combatSide.Flocks.Count; flockIndex++) {
                Flock f = combatSide.Flocks[flockIndex];
                Ship leadShip = f.GetLeadShip();
                if (leadShip == null) continue;
                if (leadShip.Design.TypeData.NeverRenders || leadShip.IsCompletelyHiddenAndDisabled) continue;
                result.Add(f);
            }
        }
        return result;
    }

    /// <summary>
    /// Creates a flock tied to this side and registers it in Flocks.
    /// </summary>
    public Flock GetNewFlock() {
        Flock result = Flock.Create(this);
        this.Flocks.Add(result);
        return result;
    }
    #endregion

    /// <summary>
    /// Opportunistic sides always use spawners. Other sides do so only when the scenario asks for
    /// it and they are hostile toward the side at index 1, which must exist.
    /// </summary>
    public bool GetUsesUninvolvedSpawnersInsteadOfFlagships() {
        if ( this.IsOpportunisticSide ) return true;

        if ( World.Instance.CurrentCombat.Scenario.GetData().EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships &&
            this.GetIsHostileTowards(World.Instance.CurrentCombat.Sides[1]) )
            return true;

        return false;
    }

    /// <summary>
    /// The score depends on this side's type first, so the table is not symmetric: MainGovernment
    /// toward AFA falls through to 0, while AFA toward MainGovernment gives -999. Pairs not named,
    /// and the Unknown type, end at 0.
    /// </summary>
    public float GetRelationsValueWith( CombatSide Other ) {
        //it might be better to do this table if... if... logic, but there are enough side types there that it doesn't seem worth it

        switch ( this.SideType ) {
            // The Player side rates every side at 100.
            case CombatSideType.Player:
                return 100;
            case CombatSideType.Obscura:
                switch ( Other.SideType ) {
                    case CombatSideType.Obscura:
                        return 100;
                    default:
                        return -999;
                }
            case CombatSideType.MainGovernment:
                switch ( Other.SideType ) {
                    case CombatSideType.Player:
                        // Toward the player, a government side uses its race's Influence. Toward
                        // other governments and assassins, it uses its race's attitude toward the
                        // other side's race.
                        return RaceTypeExtensionMethods.GetData(this.Race).State.Influence;
                    case CombatSideType.MainGovernment:
                    case CombatSideType.Assassins:
                        return RaceTypeExtensionMethods.GetData(this.Race).State.GetAttitude(Other.Race);
                    case CombatSideType.Pirates:
                        return -999;
                }
                break;
            case CombatSideType.Assassins:
                switch ( Other.SideType ) {
                    case CombatSideType.Player:
                        return -999;
                    case CombatSideType.MainGovernment:
                    case CombatSideType.Assassins:
                        return RaceTypeExtensionMethods.GetData(this.Race).State.GetAttitude(Other.Race);
                }
                break;
            case CombatSideType.AFA:
            case CombatSideType.Pirates:
                switch ( Other.SideType ) {
                    case CombatSideType.AFA:
                    case CombatSideType.Pirates:
                        // AFA and Pirates score 999 with each other and with their own type, and
                        // -999 with every other type.
                        return 999;
                    default:
                        return -999;
                }
        }

        return 0;
    }

    /// <summary>
    /// True only if this side is friendly toward a constellation side and at least one
    /// constellation has a turret ID.
    /// </summary>
    public bool GetHasAlliedTurrets () {
        if ( !this.GetIsFriendlyTowardsConstellationSide() ) return false;

        for(int i = 0; i < World.Instance.CurrentCombat.Constellations.Count; i++ ) {
            Constellation c = World.Instance.CurrentCombat.Constellations[i];
            if ( c.TurretIDs.Count <= 0 ) continue;
            return true;
        }
        
        return false;
    }
    /// <summary>
    /// Assassins, AFA and Pirates use localized templates, filled with the race's color hex joined
    /// to its name. The Player side has its own string, and every other type falls back to the
    /// colored plural race name.
    /// </summary>
    public string GetSideName() {
        switch ( this.SideType ) {
            case CombatSideType.Player:
                return Language.Current.GetValue("Side_You");
            case CombatSideType.Assassins:
                return string.Format(Language.Current.GetValue("Side_Assassins"),
                    RaceTypeExtensionMethods.GetData(this.Race).ColorHex + RaceTypeExtensionMethods.GetData(this.Race).Name);
            case CombatSideType.AFA:
                return string.Format(Language.Current.GetValue("Side_AFA"),
                    RaceTypeExtensionMethods.GetData(this.Race).ColorHex + RaceTypeExtensionMethods.GetData(this.Race).Name);
            case CombatSideType.Pirates:
                return string.Format(Language.Current.GetValue("Side_Pirates"),
                    RaceTypeExtensionMethods.GetData(this.Race).ColorHex + RaceTypeExtensionMethods.GetData(this.Race).Name);
        }
        
        return RaceTypeExtensionMethods.GetData(this.Race).ColorHex + RaceTypeExtensionMethods.GetData(this.Race).NamePlural;
    }
    /// <summary>
    /// Hostility is checked first, then friendliness; anything else reads as neutral.
    /// </summary>
    public string GetAutoResolveStanceName() {
        if ( this.GetIsHostileTowardsPlayer() ) return Language.Current.GetValue("AutoResolve_Enemy");
        if ( this.GetIsFriendlyTowardsPlayer() ) return Language.Current.GetValue("AutoResolve_Ally");
        return Language.Current.GetValue("AutoResolve_Neutral");
    }

    /// <summary>
    /// A contract with hostile-style credit grants credit on every side. With friendly-style
    /// credit, it is granted only when this side and the side at index 1 are hostile in either
    /// direction. Called on Sides[1] itself this returns false, since a side is never hostile to
    /// itself.
    /// </summary>
    public bool GetShouldShipKillsAgainsMeGrantCredit() {
        if ( World.Instance.CurrentCombat == null ) return false;
        bool result = false;
        if ( World.Instance.CurrentCombat.RelatedContract.TypeData.GainCreditHostileStyle > 0 )
            result = true;
        else if ( World.Instance.CurrentCombat.RelatedContract.TypeData.GainCreditFriendlyStyle > 0 &&
            World.Instance.CurrentCombat.Sides.Count > 1 ) {
            CombatSide otherSide = World.Instance.CurrentCombat.Sides[1];
            if ( otherSide.GetIsHostileTowards(this) || this.GetIsHostileTowards(otherSide) )
                result = true;
        }
        return result;
    }

    /// <summary>
    /// Does nothing unless a combat and a player ship exist. It appends this side's spy probes to
    /// spyProbes, and on sides hostile to the player it appends minor flagship-like ships to
    /// shipsToSlowlyDestroy. Neither list is cleared first.
    /// </summary>
    public void SetAutoResolveStartingValuesNonSim( System.Collections.Generic.List<Ship> shipsToSlowlyDestroy, System.Collections.Generic.List<Ship> spyProbes ) {
        if ( World.Instance.CurrentCombat == null || World.Instance.CurrentCombat.PlayerShip == null ) return;

        this.AutoResolve_BaseStrengthMultiplier = 1;
        this.AutoResolve_FullStrengthMultiplier = 1;
        this.AutoResolve_CountOfOriginalFlagshipsOrCenterpieces = 0;
        this.AutoResolve_OriginalHealthinessOfFlagshipsOrCenterpieces = 0;
        this.AutoResolve_FightingStrengthRemaining = 0;
        this.AutoResolve_FightingStrengthAtStart = 0;
        this.AutoResolve_TotalInvolvedShips_Literal = 0;
        this.AutoResolve_TotalInvolvedShips_EffectiveForPilots = 0;
        this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills = 0;
        this.AutoResolve_InfluenceLossFactor = 0;
        this.AutoResolve_ShipKillFactor = 0;
        this.AutoResolve_PilotGrantedEvery = 0;
        this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff = 0;
        this.AutoResolve_TotalInfluencePlayerHasLostViaAutoResolve = 0;
        this.AutoResolve_ProgressTowardGrantedPilot = 0;
        this.AutoResolve_TotalKillsByThisSide = 0;
        this.AutoResolve_CountOfRescuedPilots = 0;
        this.AutoResolve_CountOfShipsRemaining = 0;
        this.AutoResolve_FlagshipCount = 0;

        this.AutoResolve_ReferencedArmadas.Clear();
        this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll = 0;

        // Assassins, AFA and Pirates use the Pirate group, Obscura uses its own group, and every
        // other type uses Normal.
        ShipGroup cumulativeGroup = ShipGroup.Normal;
        switch ( SideType ) {
            case CombatSideType.Assassins:
            case CombatSideType.AFA:
            case CombatSideType.Pirates:
                cumulativeGroup = ShipGroup.Pirate;
                break;
            case CombatSideType.Obscura:
                cumulativeGroup = ShipGroup.Obscura;
                break;
        }

        // The race's hull and shield multipliers are recalculated first, so the auto-resolve
        // multiplier reads current values.
        RaceTypeExtensionMethods.GetData(Race).State.RecalculateHullAndShieldMultipliers();
        this.AutoResolve_BaseStrengthMultiplier = RaceTypeExtensionMethods.GetData(Race).State.GetShipAutoResolveMultiplier(cumulativeGroup);
        this.AutoResolve_FullStrengthMultiplier = this.AutoResolve_BaseStrengthMultiplier;
                
        //add in the player
        if ( this.SideType == CombatSideType.Player ) {
            // The player ship counts as one literal ship, five pilot-weighted ships, one
            // kill-weighted ship and one flagship, plus its healthiness.
            this.AutoResolve_TotalInvolvedShips_Literal++;
            this.AutoResolve_TotalInvolvedShips_EffectiveForPilots += 5;
            this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills++;
            this.AutoResolve_CountOfOriginalFlagshipsOrCenterpieces++;

            this.AutoResolve_OriginalHealthinessOfFlagshipsOrCenterpieces += CombatSide.AutoResolve_GetOriginalHealthinessForShip(World.Instance.CurrentCombat.PlayerShip,
                ref this.AutoResolve_TotalInvolvedShips_Literal, ref this.AutoResolve_TotalInvolvedShips_EffectiveForPilots,
                ref this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills, ref this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll,
                ref this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff);
        }

        this.DoForShips(
            delegate( Ship S ) {
                if ( S.Design.TypeData.Type == ShipType.SpyProbe )
                    spyProbes.Add(S);
                // Ships immune to all damage, capturables that are not powerups, and civilian
                // goodies add nothing.
                if ( S.Design.TypeData.ImmuneToAllDamage ||
                    ( S.Design.TypeData.IsCapturable && !S.Design.TypeData.IsPowerup ) ||
                    S.Design.TypeData.IsCivilianGoodie )
                    return;

                // For example, a MinYearCanAppear of 450 gives 1 + 450/900 = 1.5, so a turret adds
                // 0.0001 * 1.5 = 0.00015 to the multiplier.
                double researchYearMultiplier = 1 + (S.Design.TypeData.MinYearCanAppear / AUTORESOLVE_RESEARCH_YEAR_DIVISOR);

                //store the armada, if any
                Armada arm = S.GetArmadaIfAny();
                if ( arm != null && !this.AutoResolve_ReferencedArmadas.Contains(arm) )
                    this.AutoResolve_ReferencedArmadas.Add(arm);

                // The branches are tried in order and each ship takes the first one that fits. A
                // flagship-type ship that also has a turret frequency is therefore counted only as
                // a flagship.
                if ( S.Design.TypeData.IsFlagshipType ||
                     S.Design.TypeData.MayBeCenterpiece ||
                     S.Design.TypeData.IsMinorFlagshipLikeThing ) {
                    
                    if ( S.Design.TypeData.IsFlagshipType ) this.AutoResolve_FlagshipCount += 1;
                    // On a side hostile to the player, these ships are queued for gradual
                    // destruction, prepared for it, and counted toward FlagshipCount.
                    if ( S.Design.TypeData.IsMinorFlagshipLikeThing && this.GetIsHostileTowardsPlayer() ) {
                        shipsToSlowlyDestroy.Add(S);
                        S.SetAutoResolveStartingValuesNonSim_OnlyForTargetShipsToDestroy();
                        this.AutoResolve_FlagshipCount += 1;
                    }
                    
                    this.AutoResolve_TotalInvolvedShips_Literal++;
                    this.AutoResolve_TotalInvolvedShips_EffectiveForPilots += 5;
                    this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills++;
                    this.AutoResolve_CountOfOriginalFlagshipsOrCenterpieces++;

                    // The reference credit and influence totals use the same call shape for every
                    // kind of ship: the ship's type with 100, 100 and true.
                    this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll += Ship.ApplyAmountOfCreditToGain(this,
                        S.Design.TypeData.Type, 100, 100, true);
                    this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff += Ship.ApplyInfluenceLosses(this,
                        S.GetArmadaIfAny(), S.Design.TypeData.Type, 100, 100, true);

                    // Adds the ship's health-based weight. The helper also adds its undeployed
                    // squadrons to the weight and to the totals passed by reference.
                    this.AutoResolve_OriginalHealthinessOfFlagshipsOrCenterpieces += CombatSide.AutoResolve_GetOriginalHealthinessForShip(S, 
                                                    ref this.AutoResolve_TotalInvolvedShips_Literal, ref this.AutoResolve_TotalInvolvedShips_EffectiveForPilots,
                                                    ref this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills, ref this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll,
                                                    ref this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff);
                }
                else if ( S.Design.TypeData.TurretWithSeedingFrequency > 0 ) {
                    // Turrets raise only the strength multiplier and the literal ship count.
                    this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_TURRET_MINE * researchYearMultiplier;
                    this.AutoResolve_TotalInvolvedShips_Literal++;
                } else if ( S.Design.TypeData.IsDefensiveGoodie ) {
                    this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_MINE * researchYearMultiplier;
                    this.AutoResolve_TotalInvolvedShips_Literal += 1;
                    this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills += 1;
                    this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll += Ship.ApplyAmountOfCreditToGain(S.Side,
                        S.Design.TypeData.Type, 100, 100, true);
                    this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff += Ship.ApplyInfluenceLosses(S.Side,
                        S.GetArmadaIfAny(), S.Design.TypeData.Type, 100, 100, true);
                } else if ( !S.Design.TypeData.IsNonDeployable) {
                    // For other deployable ships, pilot weight grows by 0.15 for Medium, 0.25 for
                    // Large and 0.35 for Giant or Unique; other scales add none.
                    this.AutoResolve_TotalInvolvedShips_Literal++;
                    this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills++;
                    this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll += Ship.ApplyAmountOfCreditToGain(S.Side,
                        S.Design.TypeData.Type, 100, 100, true);
                    this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff += Ship.ApplyInfluenceLosses(S.Side,
                        S.GetArmadaIfAny(), S.Design.TypeData.Type, 100, 100, true);
                    switch ( S.Design.TypeData.Scale ) {
                        case ShipScale.Medium:
                            this.AutoResolve_TotalInvolvedShips_EffectiveForPilots += 0.15;
                            break;
                        case ShipScale.Large:
                            this.AutoResolve_TotalInvolvedShips_EffectiveForPilots += 0.25;
                            break;
                        case ShipScale.Giant:
                        case ShipScale.Unique:
                            this.AutoResolve_TotalInvolvedShips_EffectiveForPilots += 0.35;
                            break;
                    }
                    this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEPLOYABLE_MINE[(int)S.Design.TypeData.Scale] * researchYearMultiplier;
                } else if ( S.Design.TypeData.IsPowerup ) {
                    if ( !this.GetIsHostileTowardsPlayer() )
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_POWERUP_NOTENEMY * researchYearMultiplier;
                } else if ( S.Design.TypeData.Scale == ShipScale.Unique ) {
                    // Unique-scale ships that fit no earlier branch are weighed like defensive
                    // goodies.
                    this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_MINE * researchYearMultiplier;
                    this.AutoResolve_TotalInvolvedShips_Literal += 1;
                    this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills += 1;
                    this.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll += Ship.ApplyAmountOfCreditToGain(S.Side,
                        S.Design.TypeData.Type, 100, 100, true);
                    this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff += Ship.ApplyInfluenceLosses(S.Side,
                        S.GetArmadaIfAny(), S.Design.TypeData.Type, 100, 100, true);
                }
                else ZenmevelDebugging.ZenmevelDebugLogSingleLine("No SetAutoResolveStartingValuesNonSim A entry defined for "+S.Design.TypeData.Type+"!", Verbosity.Displayed );
            }
        );

        
        if ( this.AutoResolve_FightingStrengthRemaining > 0 ) {
            double preExistingFightingStrength = this.AutoResolve_FightingStrengthRemaining;
            //allies and neutrals give us a bonus based on their size/strength
            this.DoForShipsThatAreFriendlyOrNeutralToMe(
                delegate ( Ship S ) {
                    if ( S.Side == this ) return; //skip us; we cluster our own multipliers above

                    if ( S.Design.TypeData.ImmuneToAllDamage ||
                        ( S.Design.TypeData.IsCapturable && !S.Design.TypeData.IsPowerup ) ||
                        S.Design.TypeData.IsCivilianGoodie )
                        return;
                        
                    double researchYearMultiplier = 1 + (S.Design.TypeData.MinYearCanAppear / AUTORESOLVE_RESEARCH_YEAR_DIVISOR);

                    if ( S.Design.TypeData.IsFlagshipType ||
                        S.Design.TypeData.MayBeCenterpiece ||
                        S.Design.TypeData.IsMinorFlagshipLikeThing ) {
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_FLAGSHIP_ALLYORNEUTRAL * researchYearMultiplier;
                    } else if ( S.Design.TypeData.TurretWithSeedingFrequency > 0 ) {
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_TURRET_ALLYORNEUTRAL * researchYearMultiplier;
                    } else if ( S.Design.TypeData.IsDefensiveGoodie ) {
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_ALLYORNEUTRAL * researchYearMultiplier;
                    } else if ( !S.Design.TypeData.IsNonDeployable ) {
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEPLOYABLE_ALLYORNEUTRAL[(int)S.Design.TypeData.Scale] * researchYearMultiplier;
                    } else if ( S.Design.TypeData.IsPowerup ) {
                        if ( !this.GetIsHostileTowardsPlayer() )
                            this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_POWERUP_NOTENEMY * researchYearMultiplier;
                    } else if ( S.Design.TypeData.Scale == ShipScale.Unique )
                        this.AutoResolve_FullStrengthMultiplier += AUTORESOLVE_ADD_PER_DEFENSIVEGOODIE_ALLYORNEUTRAL * researchYearMultiplier;
                    else ZenmevelDebugging.ZenmevelDebugLogSingleLine("No SetAutoResolveStartingValuesNonSim B entry defined for "+S.Design.TypeData.Type+"!", Verbosity.Displayed );
                }
            );

            //cap the total possible powerup bonus
            double preBonusStrength = this.AutoResolve_FightingStrengthRemaining - preExistingFightingStrength;
            double maxPreBonus = preExistingFightingStrength * AUTORESOLVE_ADD_PER_POWERUP_NOTENEMY;

            if ( preBonusStrength > maxPreBonus )
                this.AutoResolve_FightingStrengthRemaining = preExistingFightingStrength + maxPreBonus;
        }

        //apply the final aggregate damage rating based on ships
        this.AutoResolve_FightingStrengthRemaining = this.AutoResolve_OriginalHealthinessOfFlagshipsOrCenterpieces;
        // Strength starts as the summed healthiness of flagships and centerpieces. If that sum is
        // zero but extras raised the multiplier, it starts at 1 instead, so a side whose
        // multiplier rose to 1.01 ends with strength 1.01.
        if ( this.AutoResolve_FightingStrengthRemaining <= 0 && this.AutoResolve_FullStrengthMultiplier > this.AutoResolve_BaseStrengthMultiplier )
            this.AutoResolve_FightingStrengthRemaining = 1;
        this.AutoResolve_FightingStrengthRemaining *= this.AutoResolve_FullStrengthMultiplier;

        // The Player side, and any side with no pilot weight, gets an interval of 999999. Every
        // other side uses its pilot weight times 0.05.
        if ( this.AutoResolve_TotalInvolvedShips_EffectiveForPilots <= 0 || this.SideType == CombatSideType.Player )
            this.AutoResolve_PilotGrantedEvery = 999999;
        else this.AutoResolve_PilotGrantedEvery = this.AutoResolve_TotalInvolvedShips_EffectiveForPilots * AUTORESOLVE_PILOT_MULTIPLIER;
        // Influence loss per point of strength, scaled by 0.7370. For example, 100 influence at
        // stake over strength 2 gives 36.85.
        if ( this.AutoResolve_FightingStrengthRemaining <= 0 || this.SideType == CombatSideType.Player )
            this.AutoResolve_InfluenceLossFactor = 0;
        else this.AutoResolve_InfluenceLossFactor = this.AutoResolve_TotalInfluencePlayerWouldLoseByShootingStuff / this.AutoResolve_FightingStrengthRemaining * 0.7370;
        // Kill-weighted ships per point of strength; 10 kill-weighted ships over strength 2 give
        // 5.
        if ( this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills <= 0 || this.SideType == CombatSideType.Player )
            this.AutoResolve_ShipKillFactor = 0;
        else this.AutoResolve_ShipKillFactor = this.AutoResolve_TotalInvolvedShips_EffectiveForShipKills / this.AutoResolve_FightingStrengthRemaining;
        // The starting strength and the ship count are snapshots of the values just computed.
        this.AutoResolve_FightingStrengthAtStart = this.AutoResolve_FightingStrengthRemaining;
        this.AutoResolve_CountOfShipsRemaining = this.AutoResolve_TotalInvolvedShips_Literal;
    }

    /// <summary>
    /// Returns a ship's auto-resolve weight. Shields give up to 0.2 and hull up to 0.8, each by
    /// current over max, and a zero max drops that part. For example, 50 of 100 shields and 300 of
    /// 400 hull give 0.1 + 0.6 = 0.7. The player ship is first scaled by the difficulty multiplier
    /// times 2; for every other ship, each undeployed squadron adds to the weight and to the totals
    /// passed by reference.
    /// </summary>
    public static double AutoResolve_GetOriginalHealthinessForShip(Ship S, ref int TotalInvolvedShips_Literal, ref double TotalInvolvedShips_EffectiveForPilots,
            ref double TotalInvolvedShips_EffectiveForShipKills, ref int Reference_CreditsWouldHaveIf100PercentKilledAll,
            ref double TotalInfluencePlayerWouldLoseByShootingStuff) {
        //First, start with modifiers
        double healthiness = 1;

        //player flagship starts boosted, if desired
        if ( S == World.Instance.CurrentCombat.PlayerShip ) healthiness *= World.Instance.DifficultyCombat.PlayerFlagshipHealthinessMultiplierForAutoresolve * 2;

        //factor in their health and shieldedness
        int maxShields = S.Design.GetMaxShieldStrength(S.Side, S.PilotType);
        int maxHull = S.Design.GetMaxHullStrength(S.Side, S.PilotType);

        double shieldComponent = 0.2f;
        if ( maxShields <= 0 )
            shieldComponent = 0;
        else shieldComponent *= (double)S.GetCurrentShieldStrength() / (double)maxShields;
                
        double hullComponent = 0.8f;
        if ( maxHull <= 0 )
            hullComponent = 0;
        else hullComponent *= (double)S.GetCurrentHullStrength() / (double)maxHull;
        healthiness *= shieldComponent + hullComponent;

        //don't double-count if this is the player
        if ( S == World.Instance.CurrentCombat.PlayerShip ) {}
        else
            //add in squadrons
            for ( int k = 0; k < S.Squadrons.Count; k++ ) {
                Squadron s = S.Squadrons[k];
                // Squadrons with a negative count, and squadrons already deployed, add nothing
                // here.
                if ( s.CurrentCount < 0 || s.GetIsAlreadyDeployed(k, S) ) continue;
                healthiness += CombatSide.AUTORESOLVE_ADD_PER_DEPLOYABLE_MINE[(int)s.Type.GetData().Scale] * s.CurrentCount;
                TotalInvolvedShips_Literal += s.CurrentCount;
                // Each squadron ship counts as half a ship for kill purposes, so four of them add
                // 2.
                TotalInvolvedShips_EffectiveForShipKills += s.CurrentCount * 0.5;
                Reference_CreditsWouldHaveIf100PercentKilledAll += s.CurrentCount * Ship.ApplyAmountOfCreditToGain(S.Side,
                    s.Type, 100, 100, true);
                TotalInfluencePlayerWouldLoseByShootingStuff += s.CurrentCount * Ship.ApplyInfluenceLosses(S.Side,
                    S.GetArmadaIfAny(), s.Type, 100, 100, true);
                // Squadron ships add 0.10, 0.20 or 0.30 pilot weight each, below the 0.15, 0.25
                // and 0.35 given to deployable ships counted on their own.
                switch ( s.Type.GetData().Scale ) {
                    case ShipScale.Medium:
                        TotalInvolvedShips_EffectiveForPilots += 0.10 * s.CurrentCount;
                        break;
                    case ShipScale.Large:
                        TotalInvolvedShips_EffectiveForPilots += 0.20 * s.CurrentCount;
                        break;
                    case ShipScale.Giant:
                    case ShipScale.Unique:
                        TotalInvolvedShips_EffectiveForPilots += 0.30 * s.CurrentCount;
                        break;
                }
            }

        return healthiness;
    }
    /// <summary>
    /// Gives fixed relations by side type, with Type1 as the viewer. The table is not symmetric:
    /// MainGovernment toward Assassins is Hostile, but Assassins toward MainGovernment ends at
    /// Whatever. Every pair not listed returns Whatever, for example Player with MainGovernment.
    /// </summary>
    public static CombatSideResult GetForcedCombatSideResultBetween( CombatSideType Type1, CombatSideType Type2 ) {
        switch ( Type1 ) {
            case CombatSideType.Player:
            case CombatSideType.MainGovernment:
                switch ( Type2 ) {
                    case CombatSideType.Assassins:
                    case CombatSideType.AFA:
                    case CombatSideType.Pirates:
                    case CombatSideType.Obscura:
                        return CombatSideResult.Hostile;
                }
                break;
            // Assassins are friendly to their own type, neutral toward AFA and Pirates, and
            // hostile to Player and Obscura.
            case CombatSideType.Assassins:
                switch ( Type2 ) {
                    case CombatSideType.Player:
                    case CombatSideType.Obscura:
                        return CombatSideResult.Hostile;
                    case CombatSideType.AFA:
                    case CombatSideType.Pirates:
                        return CombatSideResult.Neutral;
                    case CombatSideType.Assassins:
                        return CombatSideResult.Friendly;
                }
                break;
            case CombatSideType.AFA:
            case CombatSideType.Pirates:
                switch ( Type2 ) {
                    case CombatSideType.Player:
                    case CombatSideType.MainGovernment:
                    case CombatSideType.Obscura:
                        return CombatSideResult.Hostile;
                    case CombatSideType.Assassins:
                    case CombatSideType.AFA:
                    case CombatSideType.Pirates:
                        return CombatSideResult.Neutral;
                }
                break;
            // Obscura is friendly only to its own type and hostile to every other type, Unknown
            // included.
            case CombatSideType.Obscura:
                switch ( Type2 ) {
                    case CombatSideType.Obscura:
                        return CombatSideResult.Friendly;
                    default:
                        return CombatSideResult.Hostile;
                }
        }

        return CombatSideResult.Whatever;
    }
}
