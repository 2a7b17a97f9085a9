/*
 * Resolves armada combat between two map nodes one day at a time, and also moves population,
 * destroys nodes in an area and places fleets at a destination. ScheduleAutoResolveCombatAgainst
 * records the opponent and timing and blocks the opponent's movement.
 * DoOneDayOfAutoresolveCombatAgainst then pairs this node's unfired armadas with the opponent's
 * least-engaged armadas, trades fractional damage through Autoresolve_TakePartialPowerDamage, and
 * adds the power lost to a chosen node's space junk. Each armada's
 * NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame is shared state: the two selection
 * helpers read it and the day loop increments it, but nothing here resets it.
 * GetNewFleetDestination sets a destination and then picks a random offset around it.
 */
using System;
using UnityEngine;

public partial class MetaMapNode
{
    public void ScheduleAutoResolveCombatAgainst( MetaMapNode Opponent )
    {
        // The timers restart only when the opponent changes, so calling this again for the same
        // opponent keeps the schedule already running.
        if ( ScheduledAutoResolveCombatWithNodeID != Opponent.PrimaryKeyID )
        {
            ScheduledAutoResolveCombatWithNodeID = Opponent.PrimaryKeyID;
            // Both timestamps take the current game second, so the first step becomes due at once
            // and elapsed time counts from this call.
            this.ScheduledAutoResovleDoNextStepAfterGameSecond = World.Instance.GetGameSecond();
            this.ScheduledAutoResovleStartedOnGameSecond = World.Instance.GetGameSecond();
        }
        // This is set on every call, even when the opponent was already scheduled.
        Opponent.ScheduledAutoResolveCombatBlockingMovement = true;
    }
    /// <summary>
    /// This is the heart of the auto resolve behavior.
    /// 
    /// Returns false when this node has no armadas left, true once no further engagement could take place
    /// </summary>
    private bool DoOneDayOfAutoresolveCombatAgainst( MetaMapNode Opponent )
    {
        if (DefenseArmadas.Count <= 0)
            return false;//if our armada is already dead, this is over already
        if (Opponent.GetTotalAutoresolveDefendingArmadaCount() <= 0)
            return true;//if their armada is already dead, we are already in the state where this resolves with a victory immediately

        // Logging is limited to fights involving the node the home fleet is docked at, which keeps
        // the buffer work off most node pairs.
        bool shouldLog = Configuration.GetShouldLog(LoggingType.NPCFleetCombat) &&
            ( this == World.Instance.GetHomeFleetDockedNode() ||
             Opponent == World.Instance.GetHomeFleetDockedNode() );

        if (shouldLog)
        {
            // loggingBuffer is a field shared across calls, so it is cleared first to drop text
            // left over from a previous use.
            loggingBuffer.Clear();

            loggingBuffer.Add( "* DoOneDayOfAutoresolveCombatAgainst called by " ).Add( Environment.NewLine )
                .Add(Owner.Type.ToString()).Add(" " ).Add(TypeData.Type.ToString()).Add(" Armadas: ").Add( DefenseArmadas.Count )
                .Add( " Base Power: " ).Add( this.GetTotalBaseDefensiveArmadaPower() )
                .Add( " Effective Power: " ).Add( this.GetTotalEffectiveDefensiveArmadaPower() )
                .Add( Environment.NewLine ).Add( "Against " )
                .Add( Opponent.Owner.Type.ToString() ).Add( " " ).Add( Opponent.TypeData.Type.ToString() ).Add( " Armadas: " ).Add( Opponent.GetTotalAutoresolveDefendingArmadaCount() )
                .Add( " Base Power: " ).Add( Opponent.GetTotalBaseDefensiveArmadaPower() + Opponent.CurrentlyDefendedByAllies_ArmadaBasePower )
                .Add( " Effective Power: " ).Add( Opponent.GetTotalEffectiveDefensiveArmadaPower() + Opponent.CurrentlyDefendedByAllies_ArmadaEffectivePower );
        }

        // Junk goes to the first match in this order: this node if it is major dockable, then the
        // opponent if it is, then the node this one is docked at, then the node the opponent is
        // docked at. If none matches, the junk is discarded.
        MetaMapNode nodeForSpaceJunk = null;
        if ( this.TypeData.IsMajorDockableNode )
            nodeForSpaceJunk = this;
        else if ( Opponent.TypeData.IsMajorDockableNode )
            nodeForSpaceJunk = Opponent;
        else
        {
            MetaMapNode docked = GetNodeIsDockedAt();
            if ( docked != null )
                nodeForSpaceJunk = docked;
            else
            {
                docked = Opponent.GetNodeIsDockedAt();
                if ( docked != null )
                    nodeForSpaceJunk = docked;
            }
        }

        // Each unit of strength deals this much damage. For example, a divisor of 50 gives 0.02
        // per unit.
        float amountToLosePerShot = 1f / World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Armada;
        
        if ( shouldLog )
        {
            loggingBuffer.Add( Environment.NewLine ).Add( "amountToLosePerShot = 1f / World.Instance.DifficultyStrategic.AutoresolveRateOfChangeDivisor_Armada = " ).Add( amountToLosePerShot.ToString() );
        }

        // The round number is passed on as the shot-animation slot index, and
        // Autoresolve_TakePartialPowerDamage clamps it to the array length.
        int numberOfRounds = 0;

        // Power lost by both sides is summed here, since all of it becomes space junk.
        int totalPowerLost = 0;

        // The method returns the negation of this, so it returns true when no pair of armadas
        // could be formed at all.
        bool hadAtLeastOneBattle = false;

        // Besides one side running out of armadas, the loop ends through the breaks when no
        // unfired armada of ours is left or no opponent armada is eligible.
        while ( DefenseArmadas.Count > 0 && Opponent.GetTotalAutoresolveDefendingArmadaCount() > 0 )
        {
            // An armada with a count above zero is skipped and the count is raised right away, so
            // each of our armadas fires at most once until the counters are reset.
            Armada myArmada = GetFirstArmadaThatHasNotFiredUponAnNPCFleetInAutoresolveCombatThisFrame();
            if ( myArmada == null )
                break;
            else
                myArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame++;
            
            //note: This may be null, if we ran out of safe things to be shot at.
            //That means all the remaining ones are suicidal/dangerous
            int allowedToUseAlreadyTargetedDefendersThreshold = 2;
            // With threshold 2, an opponent armada that has already fought three or more rounds
            // cannot be chosen again. With 9999, a fleet node's armadas can take almost any number
            // of engagements.
            if ( Opponent.TypeData.IsFleetNode )
                allowedToUseAlreadyTargetedDefendersThreshold = 9999; //this is a cheat, please forgive.  to allow it to go essentially infinite, since that worked nicely for pirates!  can change to whatever you want I guess
            Armada opponentArmada = Opponent.GetArmadaWithLowestNumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame( allowedToUseAlreadyTargetedDefendersThreshold );
            if ( opponentArmada == null )
                break;
            else
            {
                hadAtLeastOneBattle = true;
                // The count is raised before the divisors are computed, so even a first engagement
                // uses exponent 1, giving divisors of 1.15 and 1.4.
                opponentArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame++;
            }

            float superRepeatedAttackerDivisor = 1f;
            float superRepeatedDefenderDivisor = 1f;
            // For a defender on its third round this gives an attacker divisor of 1.15^3 ≈ 1.52
            // and a defender divisor of 1.4^3 ≈ 2.74. A defender engaged many times therefore
            // fires back far less, while attacks on it weaken only slightly.
            for ( int i = 0; i < opponentArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame; i++ )
            {
                superRepeatedAttackerDivisor *= 1.15f;
                superRepeatedDefenderDivisor *= 1.4f;
            }
            float opponentPower = opponentArmada.GetCurrentStrengthForAutoresolve();
            float myPower = myArmada.GetCurrentStrengthForAutoresolve();

            // The shots each side fires scale with its current strength, reduced by the
            // repeat-engagement divisors.
            float shotsForOpponentToFire = opponentPower / superRepeatedDefenderDivisor;
            float shotsForMeToFire = myPower / superRepeatedAttackerDivisor;

            // These owner-state multipliers divide incoming damage, so a higher value means the
            // armada takes less.
            float myArmadaAutoresolveDefensiveMultiplier = myArmada.ParentNode.Owner.State.GetShipAutoResolveMultiplier( myArmada.IsConsideredShipGroup );
            float opponentArmadaAutoresolveDefensiveMultiplier = opponentArmada.ParentNode.Owner.State.GetShipAutoResolveMultiplier( opponentArmada.IsConsideredShipGroup );

            // Example: opponentPower 100, defender divisor 1.4, amountToLosePerShot 0.02 and
            // multiplier 1 give 100 / 1.4 × 0.02 ≈ 1.43 damage.
            float damageForMeToTake = ( shotsForOpponentToFire * amountToLosePerShot ) / myArmadaAutoresolveDefensiveMultiplier;
            float damageForOpponentToTake = ( shotsForMeToFire * amountToLosePerShot ) / opponentArmadaAutoresolveDefensiveMultiplier;
            if ( shouldLog )
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "myArmada selected, base power: " ).Add( myArmada.BasePowerLevel );
                loggingBuffer.Add( Environment.NewLine ).Add( "opponentArmada selected, base power: " ).Add( opponentArmada.BasePowerLevel).Add(" NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame: ").Add(opponentArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame);

                loggingBuffer.Add( Environment.NewLine ).Add( "defenderDivisorFromRepeatedDefenderEngagements = 1.4 ^ opponentArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame = " ).Add( superRepeatedDefenderDivisor );
                loggingBuffer.Add( Environment.NewLine ).Add( "shotsForOpponentToFire = opponentArmada.GetCurrentStrengthForAutoresolve() / defenderDivisorFromRepeatedDefenderEngagements = " ).Add( shotsForOpponentToFire.ToString("0.##") );
                loggingBuffer.Add( Environment.NewLine ).Add( "myArmadaAutoresolveDefensiveMultiplier = myArmada.ParentNode.Owner.State.GetShipAutoResolveMultiplier( myArmada.IsConsideredShipGroup ) = " ).Add( myArmadaAutoresolveDefensiveMultiplier.ToString("0.##") );
                loggingBuffer.Add( Environment.NewLine ).Add( "damageForMeToTake = ( shotsForOpponentToFire * amountToLosePerShot ) / myArmadaAutoresolveMultiplier = " ).Add(damageForMeToTake);

                loggingBuffer.Add( Environment.NewLine ).Add( "attackerDivisorFromRepeatedDefenderEngagements = 1.15 ^ opponentArmada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame = " ).Add( superRepeatedAttackerDivisor );
                loggingBuffer.Add( Environment.NewLine ).Add( "shotsForMeToFire = myArmada.GetCurrentStrengthForAutoresolve() / attackerDivisorFromRepeatedDefenderEngagements= " ).Add( shotsForMeToFire.ToString("0.##") );
                loggingBuffer.Add( Environment.NewLine ).Add( "opponentArmadaAutoresolveDefensiveMultiplier = opponentArmada.ParentNode.Owner.State.GetShipAutoResolveMultiplier( opponentArmada.IsConsideredShipGroup ) = " ).Add( opponentArmadaAutoresolveDefensiveMultiplier.ToString("0.##") );
                loggingBuffer.Add( Environment.NewLine ).Add( "damageForOpponentToTake = ( shotsForMeToFire * amountToLosePerShot ) / opponentArmadaAutoresolveMultiplier = " ).Add( damageForOpponentToTake );
            }

            // Both sides take damage computed from strengths read before either volley, so the
            // exchange is simultaneous. FromNode is null, so the particles come from the firing
            // armada.
            totalPowerLost += this.Autoresolve_TakePartialPowerDamage( damageForMeToTake, numberOfRounds, myArmada, opponentArmada, null );
            totalPowerLost += Opponent.Autoresolve_TakePartialPowerDamage( damageForOpponentToTake, numberOfRounds, opponentArmada, myArmada, null );

            numberOfRounds++;
            
            if ( shouldLog )
            {
                loggingBuffer.Add( Environment.NewLine ).Add( "*** myArmada post-firing, base power: " ).Add( myArmada.BasePowerLevel );
                loggingBuffer.Add( Environment.NewLine ).Add( "*** opponentArmada post-firing, base power: " ).Add( opponentArmada.BasePowerLevel );
            }

            // The record stores each armada's strength drop over this one exchange, and only for
            // dockable opponents.
            if ( Opponent.TypeData.IsDockableNode )
            {
                Opponent.MostRecentDay_NPCCombatRecord.RecordDamageTakenFromDefendingFleet( myArmada, opponentArmada, myPower - myArmada.GetCurrentStrengthForAutoresolve() );
                Opponent.MostRecentDay_NPCCombatRecord.RecordDamageDoneToDefendingFleet( myArmada, opponentArmada, opponentPower - opponentArmada.GetCurrentStrengthForAutoresolve() );
            }
        }
        // Junk is added once, after all rounds, using the power lost by both sides.
        if ( nodeForSpaceJunk != null )
            nodeForSpaceJunk.SpaceJunkBuildup += totalPowerLost;

        if ( shouldLog )
        {
            // The whole day's log is written in one call and the shared buffer is then emptied.
            ZenmevelDebugging.ZenmevelDebugLog( loggingBuffer.ToString(), Verbosity.Silent );

            loggingBuffer.Clear();
        }
        return !hadAtLeastOneBattle;
    }
    /// <summary>
    /// Returns the first armada in list order whose round count is zero, so list order decides
    /// which of our armadas fires first. Returns null once all have fought.
    /// </summary>
    private Armada GetFirstArmadaThatHasNotFiredUponAnNPCFleetInAutoresolveCombatThisFrame()
    {
        for ( int i = 0; i < DefenseArmadas.Count; i++ )
        {
            Armada armada = DefenseArmadas[i];
            if ( armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame > 0 )
                continue;

            return armada;
        }
        return null;//none found
    }
    /// <summary>
    /// Checks this node's own armadas first and then its allies. Any armada with zero rounds is
    /// returned at once. Otherwise the result is the armada with the fewest rounds not above
    /// MaxAllowedPreviousRounds. For example, own counts [2, 1, 3] with a maximum of 2 return the
    /// armada with 1.
    /// </summary>
    private Armada GetArmadaWithLowestNumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame( int MaxAllowedPreviousRounds )
    {
        Armada lowestFound = null;
        
        //this should always use the player armada if at all possible.  Only when the player armada
        //is actually already overmatched should this consider other attackers
        for ( int i = 0; i < DefenseArmadas.Count; i++ )
        {
            Armada armada = DefenseArmadas[i];
            if ( armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame <= 0 )
                return armada;

            if ( armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame > MaxAllowedPreviousRounds )
                continue;
            // Using <= keeps the earlier armada on a tie, so own armadas win ties against allies.
            if ( lowestFound != null && lowestFound.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame <= armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame )
                continue;
            
            lowestFound = armada;
        }
        // Allies are reached only when none of this node's own armadas is still fresh.
        for ( int i = 0; i < this.CurrentlyDefendedByAllies_Armadas.Count; i++ )
        {
            Armada armada = CurrentlyDefendedByAllies_Armadas[i];
            if ( armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame <= 0 )
                return armada;

            if ( armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame > MaxAllowedPreviousRounds )
                continue;
            if ( lowestFound != null && lowestFound.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame <= armada.NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame )
                continue;
            
            lowestFound = armada;
        }

        // Returns null when every armada has exceeded the maximum, and the day loop then stops.
        return lowestFound;
    }


    private int Autoresolve_TakePartialPowerDamage( float amountToLose, int FiringIndex, Armada ToArmada, Armada FromArmada, MetaMapNode FromNode )
    {
        // Returns 0 when this node has no own armadas, even if ToArmada is an allied armada.
        if ( DefenseArmadas.Count <= 0 )
            return 0;

        // A target that belongs neither to this node nor to its allies is replaced by this node's
        // first armada.
        if ( ToArmada != null && !DefenseArmadas.Contains( ToArmada ) && !CurrentlyDefendedByAllies_Armadas.Contains( ToArmada ) )
            ToArmada = null;
        if ( ToArmada == null )
            ToArmada = DefenseArmadas[0];

        // Rounds past the end of the array all share its last slot.
        if ( FiringIndex >= NextMetaMapRemainingForActualShotAnimations.Length )
            FiringIndex = NextMetaMapRemainingForActualShotAnimations.Length - 1;

        int totalPowerLost = 0;

        // Progress carries fractional damage between calls. For example, 0.7 followed by 0.5
        // reaches 1.2: one power is lost and 0.2 remains.
        ToArmada.AutoresolveProgressTowardsTakingPowerDamage += amountToLose;
        // Each slot counts down by the damage dealt. When it reaches zero, a particle effect plays
        // and the slot is refilled with a small random amount, so effects appear roughly in
        // proportion to damage.
        this.NextMetaMapRemainingForActualShotAnimations[FiringIndex] -= amountToLose;
        if (this.NextMetaMapRemainingForActualShotAnimations[FiringIndex] <= 0 )
        {
            this.NextMetaMapRemainingForActualShotAnimations[FiringIndex] =
                Configuration.FrivolousRandom.NextFloat( 0.0025f, 0.00875f );

            if ( FromArmada != null )
                FromArmada.DoFiringOnArmadaParticles( ToArmada );
            else if ( FromNode != null )
                ToArmada.DoBeingFiredOnByNodeParticles( FromNode );
        }
        while ( ToArmada.AutoresolveProgressTowardsTakingPowerDamage >= 1 )
        {
            ToArmada.AutoresolveProgressTowardsTakingPowerDamage--;
            ToArmada.LosePower( 1 );
            totalPowerLost++;

            // The loop stops at zero base power, and any progress of 1 or more that is left stays
            // on the armada.
            if ( ToArmada.BasePowerLevel <= 0 )
                break;
        }
        return totalPowerLost;
    }


    /// <summary>
    /// Every profession and stockpile entry from the starting enum value up to Length is added to
    /// Other and then zeroed here. If Other is this node, the totals are zeroed after being added,
    /// so everything is lost.
    /// </summary>
    public void TransferAllPopulationAndStockpileTo( MetaMapNode Other )
    {
        for ( ProfessionType type = ProfessionType.Children1; type < ProfessionType.Length; type++ )
        {
            Other.Population[type] += this.Population[type];
            this.Population[type] = 0;
        }
        for ( StockpileItemType type = StockpileItemType.UncolonizedMoons; type < StockpileItemType.Length; type++ )
        {
            Other.Stockpile[type] += this.Stockpile[type];
            this.Stockpile[type] = 0;
        }
    }
    /// <summary>
    /// Flags every node within Distance, including this node itself at distance zero, unless it is
    /// exempt. Planet crackers are always exempt. The home fleet is exempt in observer mode or
    /// while the player is in dispatch. Major dockable nodes also run their destruction logic
    /// before being flagged.
    /// </summary>
    public void DestroyAllNodesWithin( int Distance )
    {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode other = World.Instance.AllMetaMapNodes[i];

            // The distance is approximate, so nodes close to the boundary may fall on either side
            // of it.
            if ( Mat.ApproxDistanceBetweenPointsFast(
                ZenmevelPoint.FromUnityVector2( this.Location ),
                ZenmevelPoint.FromUnityVector2( other.Location )
                ) > Distance )
                continue;

            if ( other.TypeData.Type == MetaMapNodeType.PlanetCracker )
                continue;//ignore planet crackers
            if ( other.TypeData.Type == MetaMapNodeType.HomeFleet )
            {
                if ( World.Instance.ObserverMode )
                    continue;
                if ( World.Instance.PlayerIsInDispatch )
                    continue;
            }

            if ( other.TypeData.IsMajorDockableNode )
                other.DoPlanetOnDestroyedLogic();

            other.HasBeenDestroyedByMetaMapAOE = true;
        }
    }
    /// <summary>
    /// The destination is set first, because picking the offset reads Destination and its radius.
    /// </summary>
    private void GetNewFleetDestination()
	{
        SetDestination( InnerGetNewFleetDestination() );
        PickRandomDestinationOffset();
	}
    /// <summary>
    /// Where this node ends up: its destination's location plus its offset there while it has a
    /// destination, else its own location.
    /// </summary>
    public Vector2 GetMergedLocation()
    {
        if ( this.Destination == null )
            return this.Location;
        // While a destination is set, the node's own Location plays no part in the result.
        return this.Destination.Location + this.DestinationOffset;
    }
    /// <summary>
    /// How far from Position this node comes to rest, measured from its merged location.
    /// </summary>
    public int GetTravelRadiusAroundPosition( Vector2 Position )
    {
        // The result is rounded to the nearest whole unit.
        return Mathf.RoundToInt( Vector2.Distance( this.GetMergedLocation(), Position ) );
    }
    private void PickRandomDestinationOffset()
    {
        // The offset is zero when there is no destination, when the destination's radius is zero
        // or less, or when this node uses collision rather than docking.
        if ( this.Destination == null || this.Destination.GetEffectiveRadius() <= 0 ||
            this.TypeData.UsesCollisionInsteadDockingLogic )
        {
            SetDestinationOffset( 0, 0 );
            return;
        }
        int destinationNodeRadius = this.Destination.GetEffectiveRadius();
        
        //keep our destination near our destination
        float offsetAngle = Configuration.PermanentRandom.NextFloat( 0, Mathf.PI * 2f );
        // The candidate lies on a ring around the destination. Its distance is the destination
        // radius plus a random extra drawn from 0 up to SPACING_FOR_RCI_TEXT.
        int offsetRadius = Configuration.PermanentRandom.Next( 0, SPACING_FOR_RCI_TEXT );

        Vector2 possibleOffset = new Vector2();
        possibleOffset.x = (float)Math.Cos( offsetAngle ) * ( offsetRadius + destinationNodeRadius );
        possibleOffset.y = (float)Math.Sin( offsetAngle ) * ( offsetRadius + destinationNodeRadius );

        //this won't succeed every time, but it'll be done it in a few tries or we just accept
        //whatever random offset we found
        for ( int i = 0; i < 5; i++ )
        {
            // This makes at most five attempts. Each one scans nodes through DoForNodesMeeting and
            // flags a collision unless the node is exempt or within the allowed overlap.
            bool foundCollision = false;
            World.Instance.DoForNodesMeeting( null, delegate( MetaMapNode node )
            {
                // Collision-based nodes and dockable targets with zero radius are never counted as
                // collisions.
                if ( node.TypeData.UsesCollisionInsteadDockingLogic )
                {
                    return;
                }
                if ( this.TypeData.CanDockAt( node ) && node.GetEffectiveRadius() == 0 )
                {
                    return;
                }

                // travelRadius is the distance from this node's merged location to its
                // destination's location, rounded.
                int travelRadius = this.GetTravelRadiusAroundPosition( Destination.Location );

                //see if this could still dock at them.  if so, then don't add this one
                float distance = Vector2.Distance( GetMergedLocation(), node.GetMergedLocation() );
                // A node counts as clear when the distance between merged locations plus
                // travelRadius stays under the overlap radius this node's type allows for it.
                if ( distance + travelRadius < this.TypeData.GetOverlapRadiusAt( node ) )
                {
                    return;
                }

                foundCollision = true;
            } );
            if ( foundCollision )//if the destination we selected would be within the radius of another ship going to their destination, try again
            {
                offsetAngle = Configuration.PermanentRandom.NextFloat( 0, Mathf.PI * 2f );
                offsetRadius = Configuration.PermanentRandom.Next( 0, SPACING_FOR_RCI_TEXT );

                possibleOffset.x = (float)Math.Cos( offsetAngle ) * ( offsetRadius + destinationNodeRadius );
                possibleOffset.y = (float)Math.Sin( offsetAngle ) * ( offsetRadius + destinationNodeRadius );
            }
            else
                break;
        }

        // The offset is assigned directly here, while the zero case above goes through
        // SetDestinationOffset.
        this.DestinationOffset = possibleOffset;
    }
}
