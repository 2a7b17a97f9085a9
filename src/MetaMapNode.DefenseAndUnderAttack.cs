/*
 * Works out each map node's defensive picture: it sums its own armadas' power, picks out the
 * strongest ones, tallies the armadas and ground troops attacking it and the allied fleets
 * guarding it, and decides from those tallies whether troops can land. The tallies are rebuilt in
 * three steps. A pre-loop step resets the counters, an in-loop step has each fleet node add its
 * armadas' strength into the node it targets or is docked at, and a post-loop step sets the
 * landing flag from the finished sums. The in-loop step can instead fill per-race strength arrays
 * without touching any counters. Budget shares under attack, throttled bombing and ground-fight
 * effects, home fleet moves, consequence logging, and per-step and day-start upkeep make up the
 * rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode
{
    #region Rendering specific elements
    private static readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    #endregion
    
    /// <summary>
    /// Draws the 150-unit circle image scaled so it matches Radius at the current zoom, centred on
    /// this node's screen position. For example, Radius 300 at zoom 0.5 gives a scale of 300/150 ×
    /// 0.5 = 1.0.
    /// </summary>
    private void Helper_DrawDebugCollisionCircle( UnityRenderer R, int Radius, Color color )
    {
        float imageScale = Radius / 150f;
        imageScale *= Game.Instance.Zoom;

        ZenmevelPoint center = Game.Instance.PointToCursor( Location.ToZenmevelPoint() );
        R.DrawImageScaled( Circle.Circle150.Image, center.X, center.Y,
            color, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, 0, imageScale, DrawFrom.CenterScreen, DrawLayer.MetaMapNodeOverlayDataUnsorted );
    }

    #region Game logic & ongoing per-frame updates

    /// <summary>
    /// Sum of BasePowerLevel over this node's own armadas, or 0 when it has none.
    /// CalculateCanLandTroops adds the allied base power to it before comparing with 50.
    /// </summary>
    public int GetTotalBaseDefensiveArmadaPower()
    {
        int retVal = 0;
        for (int index = 0; index < DefenseArmadas.Count; index++)
        {
            Armada a = DefenseArmadas[index];
            retVal += a.BasePowerLevel;
        }
        return retVal;
    }

    /// <summary>
    /// Sum of GetEffectivePowerLevel over this node's own armadas, or 0 with none.
    /// CalculateCanLandTroops uses it as the defence side of its 50-times comparison.
    /// </summary>
    public int GetTotalEffectiveDefensiveArmadaPower()
    {
        int retVal = 0;
        for (int index = 0; index < DefenseArmadas.Count; index++)
        {
            Armada a = DefenseArmadas[index];
            retVal += a.GetEffectivePowerLevel();
        }
        return retVal;
    }

    /// <summary>
    /// Sum of GetCurrentStrengthForAutoresolve over this node's own armadas. This is the same
    /// per-armada figure Helper_ProcessAttacker adds into a target's
    /// CurrentlyUnderAttackBy_ArmadaPower.
    /// </summary>
    public float GetTotalStrengthForAutoresolve()
    {
        float retVal = 0f;
        for ( int index = 0; index < DefenseArmadas.Count; index++ )
        {
            Armada a = DefenseArmadas[index];
            retVal += a.GetCurrentStrengthForAutoresolve();
        }
        return retVal;
    }

    /// <summary>
    /// Each matching entry counts separately, so two copies of the same modifier give 2.
    /// GetEffectiveBudgetPercentage relies on this to stack penalties.
    /// </summary>
    public int GetCountOfActiveModifiersOfType(MetagameModifierType Type)
    {
        int retVal = 0;
        for (int index = 0; index < Modifiers.Count; index++)
            if (Modifiers[index].Modifier == Type)
                retVal++;
        return retVal;
    }

    /// <summary>
    /// The stored share for Category, adjusted for attack and armada count, then reduced once for
    /// every active BudgetEffectiveness_Penalty_10 modifier.
    /// </summary>
    public float GetEffectiveBudgetPercentage( PlanetaryBudgetCategory Category )
    {
        float retVal = BudgetPercentages[Category];

        // Under an overwhelming attack, a race that is not betrayal-controlled drops its normal
        // shares and puts everything into armadas.
        if ( WasUnderOverwhelmingAttackOnLastCheck && Owner.State.IsBetrayalControlledRace == false )
        {
            switch ( Category )
            {
                case PlanetaryBudgetCategory.ArmadaConstruction:
                    //for the first armada, default to 100%
                    if (this.DefenseArmadas.Count <= 0)
                        retVal = 1f;
                    else
                        retVal = 0.5f;
                    break;
                // With no armada yet there is nothing to improve, so improvement gets 0 while
                // construction gets 1. Once one exists, the two split 0.5 each.
                case PlanetaryBudgetCategory.ArmadaImprovement:
                    if (this.DefenseArmadas.Count <= 0)
                        retVal = 0f;
                    else
                        retVal = 0.5f;
                    break;
                // Every category other than the two armada ones is shut off during the attack.
                default:
                    retVal = 0f;
                    break;
            }
        }
        else
        {
            //if no armadas, move the ArmadaImprovement pool into ArmadaConstruction pool
            switch ( Category )
            {
                // Only the construction share is raised here. ArmadaImprovement still reports its
                // own stored share when asked for directly.
                case PlanetaryBudgetCategory.ArmadaConstruction:
                    if (this.DefenseArmadas.Count <= 0)
                        retVal += BudgetPercentages[PlanetaryBudgetCategory.ArmadaImprovement];
                    break;
            }
        }

        // Penalties compound rather than add. A 0.3 share with two penalties gives 0.3 × 0.9 × 0.9
        // = 0.243, and three give 0.3 × 0.729.
        float retModifier = 1f;
        int budgetPenaltiesActive = GetCountOfActiveModifiersOfType(MetagameModifierType.BudgetEffectiveness_Penalty_10);
        for ( int modIndex = 0; modIndex < budgetPenaltiesActive; modIndex++ )
        {
            retModifier *= 0.9f;
        }

        return retVal * retModifier;
    }

    /// <summary>
    /// Removes up to Amount insurgents, capped at the whole number in the stockpile, and kills that
    /// many people through KillPopulation.
    /// </summary>
    public void KillInsurgents(int Amount)
    {
        int insurgentsLeft = Amount;
        // Flooring keeps the fractional part. With 3.7 in stock and Amount 5, three are removed
        // and killed and 0.7 stays.
        int insurgentsInStockpile = Mathf.FloorToInt(this.Stockpile[StockpileItemType.AntiFederationInsurgents]);

        // A negative stockpile is treated as empty, so nobody is killed.
        if (insurgentsInStockpile < 0)
            insurgentsInStockpile = 0;

        if (insurgentsLeft > insurgentsInStockpile)
            insurgentsLeft = insurgentsInStockpile;

        this.Stockpile[StockpileItemType.AntiFederationInsurgents] -= insurgentsLeft;

        KillPopulation(insurgentsLeft, false, false, false, false);
    }
    #endregion

    #region Armadas

    /// <summary>
    /// Strongest armada by effective power among those not in AlreadySeededList. It returns null
    /// when this node has no armadas or every one is listed. On a tie the earlier armada in
    /// DefenseArmadas wins, because an equal one is skipped.
    /// </summary>
    public Armada GetStrongestDefenseArmadaNotIn( List<Armada> AlreadySeededList )
    {
        Armada retVal = null;
        for ( int index = 0; index < DefenseArmadas.Count; index++ )
        {
            Armada a = DefenseArmadas[index];
            // List.Contains compares references here, so only these exact armada objects are
            // excluded.
            if ( AlreadySeededList.Contains( a ) )
                continue;
            if ( retVal != null && retVal.GetEffectivePowerLevel() >= a.GetEffectivePowerLevel() )
                continue;
            retVal = a;
        }

        return retVal;
    }

    /// <summary>
    /// Returns StrongestArmadaSoFar unless one of this node's armadas is strictly stronger, in
    /// which case it returns the strongest of those. A caller can pass the result from one node
    /// into the next to find the strongest armada across several nodes. With a null seed, the first
    /// armada becomes the seed.
    /// </summary>
    public Armada GetStrongestDefenseArmadaIfStrongerThan( Armada StrongestArmadaSoFar )
    {
        for ( int index = 0; index < DefenseArmadas.Count; index++ )
        {
            Armada a = DefenseArmadas[index];
            // Equal power keeps the current holder, so a tie never replaces the seed or an earlier
            // armada.
            if ( StrongestArmadaSoFar != null && StrongestArmadaSoFar.GetEffectivePowerLevel() >= a.GetEffectivePowerLevel() )
                continue;
            StrongestArmadaSoFar = a;
        }

        return StrongestArmadaSoFar;
    }

    /// <summary>
    /// Null when this node has no armadas.
    /// </summary>
    public Armada GetStrongestDefenseArmada()
    {
        return GetStrongestDefenseArmadaIfStrongerThan( null );
    }

    /// <summary>
    /// The strongest armada after the strongest one, or null when this node has fewer than two.
    /// </summary>
    public Armada GetSecondStrongestDefenseArmada()
    {
        Armada strongest = GetStrongestDefenseArmada();
        if ( strongest == null )
            return null;
        // Exclusion is by reference. If two armadas share the top power, this returns the other
        // one at that same power.
        return GetStrongestDefenseArmadaNotIn( new List<Armada> { strongest } );
    }

    /// <summary>
    /// True when no armada of Race other than ArmadaToSpare is based here. The armadas of a node
    /// belong to its owner, so a node owned by another race holds none of Race's.
    /// </summary>
    public bool GetIsEmptyOf( Armada ArmadaToSpare, RaceType Race )
    {
        // A node of another owner counts as empty at once, without looking at its armadas.
        if ( this.Owner.Type != Race )
            return true;
        for ( int index = 0; index < DefenseArmadas.Count; index++ )
        {
            // Any armada other than ArmadaToSpare makes the node non-empty. A null ArmadaToSpare
            // spares nothing.
            if ( DefenseArmadas[index] != ArmadaToSpare )
                return false;
        }
        return true;
    }

    /// <summary>
    /// With IncludeUnderConstruction, a building that is one of this node's current construction
    /// projects counts as well.
    /// </summary>
    public bool DoesPlanetHaveBuilding( NodeBuildingType BuildingType, bool IncludeUnderConstruction )
    {
        // A finished building of that type answers true whatever IncludeUnderConstruction says.
        if ( this.Buildings[BuildingType] > 0 )
            return true;
        if ( !IncludeUnderConstruction )
            return false;
        // Four project slots are checked: the normal and extra construction projects and the
        // normal and extra Acutian industrial buildings.
        return this.NormalConstructionProjectType == BuildingType || this.ExtraConstructionProjectType == BuildingType
            || this.NormalAcutianIndustrialBuildingUnderConstruction == BuildingType || this.ExtraAcutianIndustrialBuildingUnderConstruction == BuildingType;
    }

    /// <summary>
    /// A node can be the subject of a quest of this kind while it still stands and can be hurt.
    /// </summary>
    public bool CanGiveQuest( QuestType Type )
    {
        // A destroyed node is refused before the invincibility check runs.
        if ( this.GetHasBeenDestroyed() )
            return false;
        return !this.GetIsInvincible();
    }

    /// <summary>
    /// Planets and outposts of other races are worth raiding for Race's pirates; the black market
    /// and Race's own holdings are not.
    /// </summary>
    public bool GetIsSortaImportantToPirates( RaceType Race )
    {
        // Nodes that cannot be docked at, and market docks, are never of interest.
        if ( !this.TypeData.IsDockableNode || this.TypeData.IsMarketDockable )
            return false;
        return this.Owner.Type != Race;
    }

    private readonly List<MetaMapNode> neighbors = new List<MetaMapNode>();
    /// <summary>
    /// The solar map has no lanes, so every other planet is a neighbour, as in the expatriate
    /// spread between planets. The list is refilled on each read.
    /// </summary>
    public List<MetaMapNode> Neighbors
    {
        get
        {
            // The same list object is cleared and returned each time. A caller still holding an
            // earlier result sees it refilled by the next read.
            neighbors.Clear();
            for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
            {
                MetaMapNode planet = World.Instance.AllPlanets[i];
                // This node itself and any planet that is not a major dockable node are left out.
                if ( planet == this || !planet.TypeData.IsMajorDockableNode )
                    continue;
                neighbors.Add( planet );
            }
            return neighbors;
        }
    }

    /// <summary>
    /// This and the two readers below return counters built by the pre-loop, in-loop and post-loop
    /// steps. They hold complete values only after that whole pass has finished.
    /// </summary>
    public int GetNumberOfArmadasAttackingMe()
    {
        return CurrentlyUnderAttackBy_ArmadaCount;
    }

    /// <summary>
    /// Rounds the float power up, so 12.2 reads as 13.
    /// </summary>
    public int GetEffectivePowerLevelOfArmadasAttackingMe()
    {
        return Mathf.CeilToInt(this.CurrentlyUnderAttackBy_ArmadaPower);
    }

    public int GetEffectiveGroundPowerAttackingMe()
    {
        return this.CurrentlyUnderAttackBy_GroundPower;
    }

    /// <summary>
    /// Symmetric test: true if either node has a scheduled autoresolve against the other, or either
    /// is docked at the other.
    /// </summary>
    public bool GetShouldBePulledIntoCombatInvolving( MetaMapNode Other )
    {
        if ( this.ScheduledAutoResolveCombatWithNodeID == Other.PrimaryKeyID )
            return true;
        if ( Other.ScheduledAutoResolveCombatWithNodeID == this.PrimaryKeyID )
            return true;
        if ( Other.GetNodeIsDockedAt( false, false ) == this )
            return true;
        if ( this.GetNodeIsDockedAt( false, false ) == Other )
            return true;
        
        return false;
    }

    #endregion Armadas

    #region raceData
    /// <summary>
    /// Adds the probe counts of every race from Acutian up to the Length sentinel.
    /// </summary>
    public int GetTotalLocalSpyProbes()
    {
        int retVal = 0;
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race += 1)
            retVal += this.SpyProbesByRace[race];
        return retVal;
    }
    #endregion raceData

    #region Big planetary events

    /// <summary>
    /// Shows one bombing effect and sound at a random spot on the planet and shakes it briefly.
    /// Nothing happens while a combat is running.
    /// </summary>
    public void DoOnBombedParticles()
    {
        if ( World.Instance.CurrentCombat != null )
            return; //the combat particles are the whole giant old combat being rendered

        // Throttled by wall-clock time. The timestamp moves only when an effect actually plays, so
        // calls every frame at 60 fps still produce about four effects a second.
        if ( this.TimeSinceLastBombed.AddMilliseconds( 250 ) >= DateTime.Now )
            return;
        this.TimeSinceLastBombed = DateTime.Now;

        // The radius minus 10 keeps the random spot inside the planet's edge.
        ZenmevelPoint targetPlace = this.Location.GetRandomPointWithinDistance( Configuration.PermanentRandom, 0, this.GetEffectiveRadius() - 10 );
        ParticlePattern p = Configuration.MetaMapPlanetBombed_Particles[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapPlanetBombed_Particles.Length )];
        Game.Instance.DoSimpleMetamapParticle( p, targetPlace, true );
        string bombingSound = Configuration.MetaMapPlanetBombed_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapPlanetBombed_Sounds.Length )];
        Game.Instance.PlaySound( bombingSound, World.Instance.GetMetaMapContextualSoundMultiplier( targetPlace.ToVector2(), MetamapSoundType.PlanetsBombing ) );
        this.RemainingShakeTime = 0.2f;
    }

    /// <summary>
    /// Same as the bombing effect but with ground-assault patterns and sounds. It keeps its own
    /// timestamp, so bombing and ground fighting are throttled independently.
    /// </summary>
    public void DoOnGroundAttackedParticles()
    {
        if (World.Instance.CurrentCombat != null)
            return; //the combat particles are the whole giant old combat being rendered

        if (this.TimeSinceLastGroundAttacked.AddMilliseconds(250) >= DateTime.Now)
            return;
        this.TimeSinceLastGroundAttacked = DateTime.Now;

        ZenmevelPoint targetPlace = this.Location.GetRandomPointWithinDistance(Configuration.PermanentRandom, 0, this.GetEffectiveRadius() - 10);
        ParticlePattern p = Configuration.MetaMapPlanetGroundAssault_Particles[Configuration.PermanentRandom.Next(0, Configuration.MetaMapPlanetGroundAssault_Particles.Length)];
        Game.Instance.DoSimpleMetamapParticle(p, targetPlace, true);
        string bombingSound = Configuration.MetaMapPlanetGroundAssault_Sounds[Configuration.PermanentRandom.Next(0, Configuration.MetaMapPlanetGroundAssault_Sounds.Length)];
        Game.Instance.PlaySound(bombingSound, World.Instance.GetMetaMapContextualSoundMultiplier(targetPlace.ToVector2(), MetamapSoundType.PlanetGroundFighting));
        this.RemainingShakeTime = 0.2f;
    }

    /// <summary>
    /// Unlike the two effects above, this one has no throttle and no shake. It plays at the node's
    /// centre, once per call.
    /// </summary>
    public void DoOnOutpostDeathParticles()
    {
        if ( World.Instance.CurrentCombat != null )
            return; //the combat particles are the whole giant old combat being rendered

        ZenmevelPoint targetPlace = this.Location.ToZenmevelPoint();
        ParticlePattern p = Configuration.MetaMapOutpostDestroyed_Particles[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapOutpostDestroyed_Particles.Length )];
        Game.Instance.DoSimpleMetamapParticle( p, targetPlace, false );
        string bombingSound = Configuration.MetaMapOutpostDestroyed_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapOutpostDestroyed_Sounds.Length )];
        Game.Instance.PlaySound( bombingSound, World.Instance.GetMetaMapContextualSoundMultiplier( targetPlace.ToVector2(), MetamapSoundType.MajorExplosionEvents ) );
    }

    #endregion

    #region Special fighting logic

    /// <summary>
    /// Resets every counter the in-loop step adds into. The in-loop step writes into other nodes
    /// through Helper_ProcessAttacker and Helper_ProcessDefender. Resetting a node after another
    /// node has already added to it would therefore erase that contribution, so this should run on
    /// the nodes before the in-loop pass starts.
    /// </summary>
    public void DoUpdateUnderAttackCount_PreLoopLogic()
    {
        this.CurrentlyUnderAttackBy_ArmadaCount = 0;
        this.CurrentlyUnderAttackBy_ArmadaPower = 0f;
        this.CurrentlyUnderAttackBy_GroundPower = 0;

        for (int index = 0; index < DefenseArmadas.Count; index++)
            DefenseArmadas[index].NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame = 0;

        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race += 1)
            this.CurrentlyUnderGroundInvasiontBy_ArmadaCount[race] = 0;

        this.CurrentlyDefendedByAllies_ArmadaBasePower = 0f;
        this.CurrentlyDefendedByAllies_ArmadaEffectivePower = 0f;
        this.CurrentlyDefendedByAllies_Armadas.Clear();
        this.CurrentlyMarkedAsDefendingAnAlly = false;
        // Stays false until the post-loop step works it out from the completed sums.
        this.CanTroopsLandHere = false;
    }

    /// <summary>
    /// Runs after the in-loop pass, when the attack and allied-defence sums for this node are
    /// complete.
    /// </summary>
    public void DoUpdateUnderAttackCount_PostLoopLogic()
    {
        CalculateCanLandTroops();
    }

    /// <summary>
    /// Troops can land in three cases. The combined base power of own and allied defenders is under
    /// 50, or the combined effective power is 0 or less, or the attackers' power is more than 50
    /// times that effective power. For example, with defence 10, attackers at 501 allow landing,
    /// while attackers at exactly 500 do not, because the test is strict.
    /// </summary>
    private void CalculateCanLandTroops()
    {
        float myTotalBasePowerLevel = this.GetTotalBaseDefensiveArmadaPower() + this.CurrentlyDefendedByAllies_ArmadaBasePower;
        if ( myTotalBasePowerLevel < 50f )
        {
            CanTroopsLandHere = true;
            return;
        }
        // Own armadas count by GetEffectivePowerLevel here, while allied and attacking armadas
        // were summed by GetCurrentStrengthForAutoresolve.
        float myTotalPowerLevel = this.GetTotalEffectiveDefensiveArmadaPower() + this.CurrentlyDefendedByAllies_ArmadaEffectivePower;
        if ( myTotalPowerLevel <= 0 )
        {
            CanTroopsLandHere = true;
            return;
        }
        float multFactor = 50f;
        float enemyTotalPowerLevel = this.CurrentlyUnderAttackBy_ArmadaPower;
        if ( myTotalPowerLevel * multFactor < enemyTotalPowerLevel )
        {
            CanTroopsLandHere = true;
            return;
        }

        CanTroopsLandHere = false;
    }


    /// <summary>
    /// In gameplay mode both arrays are null, and this adds ground power to this node and armada
    /// counts and power to the nodes this fleet targets or defends. In the other mode it only adds
    /// autoresolve strength into the given per-race, per-node-type array. It can be restricted to
    /// fleets aimed at AlternateUse_OnlyConsiderStuffTargetingThisNode.
    /// </summary>
    public void DoUpdateUnderAttackCount_InLoopLogic(ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> AlternateUse_PopulateThisArrayForAttacker,
        ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> AlternateUse_PopulateThisArrayForDefender,
        MetaMapNode AlternateUse_OnlyConsiderStuffTargetingThisNode)
    {
        // Ground power is added only in gameplay mode and only on major dockable nodes. Resistance
        // fighters and invading troops of each race are summed, scaled by that race's ground
        // combat multiplier and rounded up per race, so 7 troops at 1.5 add 11.
        if ( this.TypeData.IsMajorDockableNode && AlternateUse_PopulateThisArrayForAttacker == null && AlternateUse_PopulateThisArrayForDefender == null )
        {
            for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race += 1 )
            {
                int count = 0;
                if ( this.MinorityPopulation[race][MinorityPopulationType.ResistanceFighter] > 0 )
                    count += this.MinorityPopulation[race][MinorityPopulationType.ResistanceFighter];
                if ( this.MinorityPopulation[race][MinorityPopulationType.InvadingGroundTroop] > 0 )
                    count += this.MinorityPopulation[race][MinorityPopulationType.InvadingGroundTroop];
                if ( count > 0 )
                    this.CurrentlyUnderAttackBy_GroundPower += Mathf.CeilToInt( count * race.GetData().State.GetGroundCombatMultiplier() );
            }
        }

        // Everything below needs a fleet node that has at least one armada.
        if ( this.TypeData.IsFleetNode == false )
            return;
        if ( this.DefenseArmadas.Count <= 0 )
            return;

        MetaMapNode nodeIAmDockedAt = this.GetNodeIsDockedAt( false, false );
        // In restricted mode the docked-at node is dropped unless it is the node being examined.
        if ( nodeIAmDockedAt != null && AlternateUse_OnlyConsiderStuffTargetingThisNode != null && AlternateUse_OnlyConsiderStuffTargetingThisNode.PrimaryKeyID != nodeIAmDockedAt.PrimaryKeyID )
            nodeIAmDockedAt = null;

        // A scheduled autoresolve target ID of 0 or more marks this fleet as an attacker.
        // Otherwise it is treated as a possible defender of where it is docked.
        if ( this.ScheduledAutoResolveCombatWithNodeID >= 0 )
        {
            if ( AlternateUse_PopulateThisArrayForDefender != null ) return; //We are an attacker, we don't want to run this logic if we are doing data checks on defenders

            MetaMapNodeType target_Type = this.TypeData.Type;
            switch ( target_Type )
            {
                case MetaMapNodeType.AttackFleet:
                case MetaMapNodeType.PirateFleet:
                case MetaMapNodeType.SkirmisherFleet:
                    break;
                default: return; //only certain fleet types should ever do this
            }
            

            MetaMapNode targetNode = null;
            // In restricted mode the autoresolve target is used only when it is the node being
            // examined. Otherwise it stays null and Helper_ProcessAttacker does nothing for it.
            if ( AlternateUse_OnlyConsiderStuffTargetingThisNode == null || AlternateUse_OnlyConsiderStuffTargetingThisNode.PrimaryKeyID == this.ScheduledAutoResolveCombatWithNodeID )
                targetNode = this.GetNodeIsAutoresolvingAgainst();

            this.Helper_ProcessAttacker( AlternateUse_PopulateThisArrayForAttacker, targetNode );
            if ( nodeIAmDockedAt != targetNode ) //don't do it twice if it's the same
                this.Helper_ProcessAttacker( AlternateUse_PopulateThisArrayForAttacker, nodeIAmDockedAt );
        }
        else
        {
            if ( AlternateUse_PopulateThisArrayForAttacker != null ) return; //We are a defender, we don't want to run this logic if we are doing data checks on attackers

            switch ( this.TypeData.Type )
            {
                case MetaMapNodeType.AttackFleet: break;
                default: return; //only attack fleets defend the node they are docked at
            }


            // The node this fleet is docked at is the one it helps defend. A null value means
            // nothing is added.
            this.Helper_ProcessDefender( AlternateUse_PopulateThisArrayForDefender, nodeIAmDockedAt );
        }
    }

    /// <summary>
    /// Adds this fleet's armadas to targetNode's attack tallies, or to the caller's strength array
    /// in the other mode. A null, friendly or destroyed target adds nothing.
    /// </summary>
    private void Helper_ProcessAttacker( ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> AlternateUse_PopulateThisArray, MetaMapNode targetNode )
    {
        if ( targetNode == null )
            return; //nothing to do
        
        //if it's good ally of mine, then we shouldn't be attacking it in the first place
        //so we should skip it
        if ( this.GetMustBeFriendlyTowards( targetNode ) )
            return;
        
        if ( targetNode.GetHasBeenDestroyed() )
            return; //just as well

        if ( AlternateUse_PopulateThisArray != null ) //If we're rendering stuff, we want to use this data all together
        {
            // The per-race row is created on first use, sized to MetaMapNodeType.Length, and
            // strength is summed under this fleet's own node type.
            if ( AlternateUse_PopulateThisArray[this.Owner.Type] == null )
                AlternateUse_PopulateThisArray[this.Owner.Type] = new ZenmevelEnumIndexedArray_MetaMapNodeType<float>( MetaMapNodeType.Length );
            ZenmevelEnumIndexedArray_MetaMapNodeType<float> ourDataArray = AlternateUse_PopulateThisArray[this.Owner.Type];

            for ( int index = 0; index < this.DefenseArmadas.Count; index++ )
                ourDataArray[this.TypeData.Type] += this.DefenseArmadas[index].GetCurrentStrengthForAutoresolve();
        }
        else //If we're doing gameplay logic, we want to do it here:
        {
            targetNode.CurrentlyUnderAttackBy_ArmadaCount += this.DefenseArmadas.Count;

            // Counts one per attack fleet, not per armada, under the attacking fleet owner's race.
            if ( this.TypeData.Type == MetaMapNodeType.AttackFleet )
                targetNode.CurrentlyUnderGroundInvasiontBy_ArmadaCount[this.Owner.Type]++;

            for ( int index = 0; index < this.DefenseArmadas.Count; index++ )
            {
                targetNode.CurrentlyUnderAttackBy_ArmadaPower += this.DefenseArmadas[index].GetCurrentStrengthForAutoresolve();
            }
        }
    }

    /// <summary>
    /// Adds this fleet's armadas to the allied-defence tallies of the node it is docked at, or to
    /// the caller's strength array in the other mode.
    /// </summary>
    private void Helper_ProcessDefender( ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> AlternateUse_PopulateThisArray, MetaMapNode targetNode )
    {
        //our category is the race that we are defending;
        //the target node ... it has an owner too, so we aren't guaranteed it's the same.

        if ( targetNode == null )
            return; //nothing to do
        if (targetNode == this)
            return; //not our intended use case

        // Outside Betrayal_EXP1 mode, a player-owned node gets no help counted from NPC fleets
        // docked there.
        if ( targetNode.GetIsPlayerOwned( true ) && World.Instance.GameMode != GameModeType.Betrayal_EXP1 )
            return;

        // A node of another owner is helped only when both races are in the same alliance, and
        // AllianceType.None never counts as shared.
        if ( targetNode.Owner.Type != this.Owner.Type )
        {
            if ( targetNode.Owner.State.CurrentAlliance == AllianceType.None
            || targetNode.Owner.State.CurrentAlliance != this.Owner.State.CurrentAlliance )
                return;
        }

        if ( targetNode.GetHasBeenDestroyed() )
            return; //just as well

        if ( AlternateUse_PopulateThisArray != null ) //If we're rendering stuff, we want to use this data all together
        {
            if ( AlternateUse_PopulateThisArray[this.Owner.Type] == null )
                AlternateUse_PopulateThisArray[this.Owner.Type] = new ZenmevelEnumIndexedArray_MetaMapNodeType<float>( MetaMapNodeType.Length );
            ZenmevelEnumIndexedArray_MetaMapNodeType<float> ourDataArray = AlternateUse_PopulateThisArray[this.Owner.Type];

            for ( int index = 0; index < this.DefenseArmadas.Count; index++ )
                ourDataArray[this.TypeData.Type] += this.DefenseArmadas[index].GetCurrentStrengthForAutoresolve();
        }
        else //If we're doing gameplay logic, we want to do it here:
        {
            // These sums feed CalculateCanLandTroops and DoNodeDayStartLogic. The list gets each
            // armada once for every in-loop pass since the last pre-loop reset.
            this.CurrentlyMarkedAsDefendingAnAlly = true;
            for ( int index = 0; index < this.DefenseArmadas.Count; index++ )
            {
                targetNode.CurrentlyDefendedByAllies_Armadas.Add( this.DefenseArmadas[index] );
                targetNode.CurrentlyDefendedByAllies_ArmadaBasePower += this.DefenseArmadas[index].BasePowerLevel;
                targetNode.CurrentlyDefendedByAllies_ArmadaEffectivePower += this.DefenseArmadas[index].GetCurrentStrengthForAutoresolve();
            }
        }
    }
    
    #endregion

    #region Gameplay logic

    /// <summary>
    /// In dispatch mode this only offers to cancel. If the home fleet is already docked here, it
    /// opens the black market or assist-locals contracts, and opens nothing for a destroyed planet.
    /// Otherwise it sends the home fleet here.
    /// </summary>
    public void CheckForMovingHomeFleetOrOpeningContractScreen()
    {
        if ( World.Instance.PlayerIsInDispatch )
        {
            Game.Instance.HelperShowCancelDispatchOption();
            return;
        }

        //If home fleet is here, open up the contract window if we have one
        if ( this == World.Instance.GetHomeFleetDockedNode( false, false ) )
        {
            if ( this.TypeData.IsMarketDockable )
                ContractsOrPoliticalDealsWindow.Instance.Show( ContractCategory.Normal, ContractDivision.BlackMarket, true );
            else if ( this.TypeData.IsDestroyedPlanet == false )
                ContractsOrPoliticalDealsWindow.Instance.Show( ContractCategory.Normal, ContractDivision.AssistLocals, true );
        }
        else //Otherwise, move home fleet
        {
            // Heading for a fleet node that has armadas counts as a surprise attack, so the move
            // waits for confirmation. The confirm handler ignores WasRightClick, and declining
            // does nothing.
            if ( this.TypeData.IsFleetNode && this.DefenseArmadas.Count > 0 )
            {
                ConfirmPopup.Instance.Show( Language.Current.GetValue( "Confirm_SurpriseAttackFleet_Header" ), Language.Current.GetValue( "Confirm_SurpriseAttackFleet_Body" ),
                    delegate( bool WasRightClick )
                    {
                        Game.Instance.Inner_DoSetHomeFleetDestinationTo( this );
                    }, null );
            }
            else
                Game.Instance.Inner_DoSetHomeFleetDestinationTo( this );
        }
    }

    /// <summary>
    /// Zero counts as a positive shift. The message carries six values: node name, bar name,
    /// amount, current literal RCI value, that value's range name, and owner colour with plural
    /// name. The "0.##" format keeps up to two decimals, so 2.0 prints as "2" and 0.333 as "0.33".
    /// </summary>
    public void LogRCIShift( RCIBarType Bar, float Amount, bool DoPredictionOnly )
    {
        ConsequenceType type = ( Amount >= 0) ? ConsequenceType.ShiftRCIValue_Positive : ConsequenceType.ShiftRCIValue_Negative;

        float RCIValue = this.GetRCIImpact(Bar, RCIImpact.DisplayOnly_LiteralValue);

        Contract.AddConsequence(type, DoPredictionOnly, new string[] { this.Name, Bar.GetData().Name, Amount.ToString("0.##"), RCIValue.ToString("0.##"), RCIRangeTypeData.GetRangeFor(RCIValue).GetData().Name, this.Owner.ColorHex + this.Owner.NamePlural });
    }

    #endregion

    #region PerStep logic

    /// <summary>
    /// Only in Betrayal_EXP1 mode, and only on player-owned major dockable nodes, each positive
    /// resource store is moved into the player's cargo and set to zero. Zero or negative stores are
    /// left alone.
    /// </summary>
    public void DoNodePerStep()
    {
        if (World.Instance.GameMode == GameModeType.Betrayal_EXP1
            && this.TypeData.IsMajorDockableNode && this.GetIsPlayerOwned(true))
        {
            for (PlanetRawResourceType Type = PlanetRawResourceType.Cesium; Type < PlanetRawResourceType.Length; ++Type)
            {
                if (ResourceStoresInternal[Type] > 0)
                {
                    World.Instance.PlayerResourceCargo[Type] += ResourceStoresInternal[Type];
                    ResourceStoresInternal[Type] = 0;
                }
            }
        }
    }

    private static readonly List<MetaMapNode.PlanetFigures> tempStatic_CheckForRenderOverlayData = new List<PlanetFigures>();
    /// <summary>
    /// One icon-and-text entry with its tooltip. The two Create overloads set either a fixed
    /// tooltip string or a tooltip delegate, leaving the other at its default.
    /// </summary>
    public struct PlanetFigures
    {
        public GameImage Icon;
        public string Text;
        public BitmapFontType Font;
        public int TextSpacing;

        public string TooltipText;
        public ZenmevelControlMouseoverDelegate TooltipDelegate;

        public static PlanetFigures Create( GameImage Icon, string Text, BitmapFontType Font, int TextSpacing, string TooltipText )
        {
            return new PlanetFigures { Icon = Icon, Text = Text, Font = Font, TextSpacing = TextSpacing, TooltipText = TooltipText };
        }
        public static PlanetFigures Create( GameImage Icon, string Text, BitmapFontType Font, int TextSpacing, ZenmevelControlMouseoverDelegate TooltipDelegate )
        {
            return new PlanetFigures { Icon = Icon, Text = Text, Font = Font, TextSpacing = TextSpacing, TooltipDelegate = TooltipDelegate };
        }
    };

    /// <summary>
    /// Clears the day's NPC combat record. On a major dockable node it checks for ground attacks
    /// and clears IsDerelict. It then feeds daily improvement progress to this node's armadas and
    /// to same-owner allied defenders.
    /// </summary>
    public void DoNodeDayStartLogic()
    {
        this.MostRecentDay_NPCCombatRecord.ClearForNewDay();

        if (this.TypeData.IsMajorDockableNode)
        {
            for (RaceType race = RaceType.Acutian; race < RaceType.Length; race += 1)
            {
                // The loop stops at the first race whose check returns true, so at most one race's
                // attack is handled per day and races earlier in the enum come first.
                if (this.CheckForGroundAttackBy(race))
                    break;
            }
        }

        if (this.TypeData.IsMajorDockableNode)
            this.IsDerelict = false;

        float amountPerDay = 0f;
        if ( this.TypeData.Type == MetaMapNodeType.MilitaryOutpost 
            && this.IsDerelict == false
            && this.GetIsPlayerOwned(true) == false )
        {
            // A non-derelict military outpost not owned by the player gives four times the rate of
            // the else branch below.
            amountPerDay = 0.008333334f; 
        }
        else if ( this.TypeData.IsDockableNode 
            && this.TypeData.IsMarketDockable == false )
        {
            amountPerDay = 0.0020833334f;
        }

        if ( amountPerDay > 0 )
        {
            for ( int index = 0; index < DefenseArmadas.Count; index++ )
                DefenseArmadas[index].AddPartialProgressTowardsImprovementFromMilitaryOutpost( amountPerDay );

            // Uses the allied list left by the last per-frame pass. Armadas whose home node has a
            // different owner get no progress.
            for ( int index = 0; index < CurrentlyDefendedByAllies_Armadas.Count; index++ )
            {
                if ( CurrentlyDefendedByAllies_Armadas[index].ParentNode.Owner.Type != this.Owner.Type )
                    continue;
                CurrentlyDefendedByAllies_Armadas[index].AddPartialProgressTowardsImprovementFromMilitaryOutpost( amountPerDay );
            }
        }
    }

    /// <summary>
    /// A category tied to no industry can always be done. Otherwise at least one CEO here must run
    /// that industry, so a node with no CEOs returns false.
    /// </summary>
    public bool GetCanAcutianContractCategoryBeDone( ContractCategory Category )
    {
        AcutianIndustryType industry = World.Instance.GetAcutianIndustryTypeForContractCategory( Category );
        if ( industry == AcutianIndustryType.None )
            return true;

        for ( int index = 0; index < AcutianCEOs.Count; index++ )
        {
            Alien ceo = AcutianCEOs[index];
            if ( ceo.AcutianCEOIndustry == industry )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Being static, these scratch collections are one set shared by every MetaMapNode rather than
    /// one per node.
    /// </summary>
    private readonly static List<ProfessionType> tempStatic_eligibleProfessions = new List<ProfessionType>();
    private readonly static List<MinorityPopulationType> tempStatic_eligibleMinorityTypes = new List<MinorityPopulationType>();
    private readonly static List<RaceType> tempStatic_eligibleRaces = new List<RaceType>();
    static float[] tempStatic_MaturationTargetByProfession = new float[12];

    private static readonly List<NodeBuildingType> tempStatic_DestroyRandomBuilding = new List<NodeBuildingType>();
    private static readonly List<int> tempStatic_InnerGetNewFleetDestination = new List<int>();
    private static readonly List<DiseaseType> tempStatic_GetEligibleDiseases = new List<DiseaseType>();

    #region Island Things

    /// <summary>
    /// Unlike the static lists around them, these two belong to each node instance.
    /// </summary>
    private readonly List<NodeBuildingType> eligibleBuildingTypes = new List<NodeBuildingType>();
    private readonly List<TechType> eligibleTechTypes = new List<TechType>();

    private static readonly List<NodeBuildingType> tempStatic_GetAcutianIndustryBuildingToBuild = new List<NodeBuildingType>();

    #endregion

    private static readonly List<PlanetRawResourceType> tempList_DoColonizeMoon = new List<PlanetRawResourceType>();
    private static readonly ZenmevelRandomDrawBag<ThoraxianHiveQueenMood> tempStatic_DoHiveQueenMoodSwingLogic = ZenmevelRandomDrawBag<ThoraxianHiveQueenMood>.Create();

    public static readonly List<AcutianIndustryType> tempStatic_DoAcutianIndustryQuorum = new List<AcutianIndustryType>();
    private static readonly ZenmevelRandomDrawBag<AcutianIndustryType> tempStatic_DoAcutianTakeoverLogic_Industries = new ZenmevelRandomDrawBag<AcutianIndustryType>();
    private static readonly ZenmevelRandomDrawBag<NodeBuildingType> tempStatic_DoAcutianTakeoverLogic_Buildings = new ZenmevelRandomDrawBag<NodeBuildingType>();
    #endregion
}
