/*
 * Keeps a group of combat ships that move and fight as one unit, with the first entry in Ships
 * acting as lead. ReevaluateAIOrders reads that lead, the effective behavior from
 * CalculateFlockBehavior and the front valid order, then either keeps the order or clears the
 * queue and queues a new move or attack order. GetFlockDestination and GetOffsetFor turn the
 * current order and the formation into a point for each ship. The per-ship BuddyFlockCount and
 * AttackerFlockCount tallies are zeroed by ClearPerFrameFlockCounts, rebuilt by
 * ProcessIntoPerFrameFlockCounts and raised further as ReevaluateAIOrders hands out targets, so
 * flocks spread over guard and attack targets. SerializeTo writes scalar state, ship IDs and
 * queued orders in a fixed order that DeserializeFrom reads back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class Flock {
    /// <summary>
    /// Used by every flock for QueueOrder's log text; it is cleared before and after each message
    /// so nothing carries over between messages.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer LoggingBuffer = new ZenmevelCharacterBuffer();


   
    /// <summary>
    /// Ordered member list: index 0 is the lead ship that GetLeadShip, the formations and the AI
    /// key off, so the order here decides who leads and where each follower sits.
    /// </summary>
    public readonly List<Ship> Ships = new List<Ship>();
    /// <summary>
    /// ID of the ship being fought, -1 for none; GetFindTargetO and the None behavior look it up
    /// and treat a missing ship as no target.
    /// </summary>
    public int CombatTargetID = -1;
	/// <summary>
	/// Owning side; AddShip registers ships with it, and the hostility, friendliness and
	/// scenario-flag lookups in the AI all go through it.
	/// </summary>
	public CombatSide Side;
	/// <summary>
	/// Chooses the GetOffsetFor case, and also decides GetShouldStayInMotion and
	/// GetMoveOrdersAreNeverInvalidatedByProximity.
	/// </summary>
	public FlockFormationType Formation;
	/// <summary>
	/// Stored behavior; AI branches rewrite it, and CalculateFlockBehavior may report a different
	/// effective value.
	/// </summary>
	public FlockBehaviorType Behavior;
	/// <summary>
	/// Within this class it is only written by SerializeTo and read back by DeserializeFrom.
	/// </summary>
	public ZenmevelPoint CombatDestination;
	/// <summary>
	/// Fixed point a Buddy flock follows in preference to AIRelatedShipID; the zero point means
	/// unset, so a real point at the origin cannot be used here.
	/// </summary>
	public ZenmevelPoint AIRelatedPoint;
	/// <summary>
	/// Ship a Buddy flock guards, -1 for none. The Buddy branch clears it when that ship is gone or
	/// has joined this flock, and SetTargetToGuardToSelf and SetTargetToGuardToClosestNonAlly set
	/// it directly.
	/// </summary>
	public int AIRelatedShipID = -1;
	/// <summary>
	/// When set, ReevaluateAIOrders turns a Wanderer into an Attacker, and for races with
	/// FlocksGoOnAttackIfFiredUpon any non-attacker becomes one; nothing in this class clears it.
	/// </summary>
	public bool HasBeenFiredUpon;
    /// <summary>
    /// Turn number stamped by Create from the current combat; DeserializeFrom restores the saved
    /// value instead.
    /// </summary>
    public int CreatedDuringTurn;
    /// <summary>
    /// Set by the PatrolConstellations branch when three or more same-race flagships share the home
    /// constellation; saved with the flock.
    /// </summary>
    public bool IsPermanentlyAggressive;
	/// <summary>
	/// A hunting flock skips ReevaluateAIOrders entirely, and FillPotentialTargets only considers
	/// flocks on the player side while it is set.
	/// </summary>
	public bool IsHuntingPlayer;

    /// <summary>
    /// Front entries are pruned by GetCurrentValidOrder, and the first valid one is the order the
    /// flock obeys. The AI calls ClearOrders before queuing, so the queue it builds holds one
    /// order.
    /// </summary>
    public readonly List<FlockOrder> QueuedOrders = new List<FlockOrder>();
    /// <summary>
    /// Set by the side-wide AI each frame from the flock's current target, and by the orbital
    /// bomber override. Not saved: it is rebuilt on the next frame.
    /// </summary>
    public Flock TargetFlockAtTimeOfLastAttackOrder;
    /// <summary>
    /// The standing order the side-wide AI gave this flock when it sent it after the player. Not
    /// saved.
    /// </summary>
    public SquadronOrder CurrentOrder = SquadronOrder.None;
    /// <summary>
    /// Set once the side-wide AI has sent this flock after the player or the player's bomber. Not
    /// saved.
    /// </summary>
    public bool AlertedToPlayerPresence;


    /// <summary>
    /// Short trace codes from the last ReevaluateAIOrders pass, written only while debug output is
    /// on and cleared at the start of every pass.
    /// </summary>
    public readonly ZenmevelCharacterBuffer debugAILog = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Static scratch list used by all flocks; each user clears it before filling, and the AI
    /// branches clear it again after picking so no stale ships reach the next flock's pass.
    /// </summary>
    private static readonly List<Ship> tempStatic_PotentialTargets = new List<Ship>();
    private static readonly ZenmevelRandomDrawBag<Ship> tempStatic_PotentialTargetsBag = new ZenmevelRandomDrawBag<Ship>();

    public int BuddyFlockCount;//used by a buddy to make sure that not too many ships are trying to protect the same thing
    public int AttackerFlockCount;//used by the attackers: first, to see if any other ships are attacking a given target; second, to keep a running tally of which ships have the most flocks with orders to attack them

    /// <summary>
    /// Looked up on every access, so it always follows World.Instance.CurrentCombat.
    /// </summary>
    private static CombatEncounter Combat {
        get {
            return World.Instance.CurrentCombat;
        }
    }

    /// <summary>
    /// Private, so new flocks come from Create, which stamps the turn, or from DeserializeFrom.
    /// </summary>
    private Flock(CombatSide Side) {
        this.Side = Side;
    }
    /// <summary>
    /// Needs a current combat, since it reads Combat.CurrentTurn.
    /// </summary>
    public static Flock Create(CombatSide Side) {
        return new Flock(Side) {
            CreatedDuringTurn = Combat.CurrentTurn
        };
    }
    /// <summary>
    /// Field order here must match DeserializeFrom exactly. Ships are written by PrimaryKeyID only;
    /// the side, the per-frame tallies, the cached Diamond offsets and the AI fields marked as not
    /// saved are left out.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
        Buffer.AddItem( ( int )Formation );
        Buffer.AddItem( CombatDestination.X );
        Buffer.AddItem( CombatDestination.Y );
        Buffer.AddItem( CombatTargetID );
        Buffer.AddItem( ( int )Behavior );
        Buffer.AddItem( AIRelatedPoint.X );
        Buffer.AddItem( AIRelatedPoint.Y );
        Buffer.AddItem( AIRelatedShipID );
        Buffer.AddItem( this.HasBeenFiredUpon );
        Buffer.AddItem( CreatedDuringTurn );
        Buffer.AddItem( IsPermanentlyAggressive );
        Buffer.AddItem( this.IsHuntingPlayer );

        // Count goes first so the reader knows how many IDs follow; the same pattern is used for
        // the orders below.
        Buffer.AddItem( Ships.Count );
        for ( int i = 0; i < Ships.Count; i++ ) {
            Buffer.AddItem( Ships[ i ].PrimaryKeyID );
        }

        Buffer.AddItem( QueuedOrders.Count );
        for ( int i = 0; i < QueuedOrders.Count; i++ ) {
            QueuedOrders[ i ].SerializeTo( Buffer, IsForSendingOverNetwork );
        }
    }
    /// <summary>
    /// Reads the fields in SerializeTo's order, with extra reads for older world versions. Ships
    /// are resolved through the current combat, so they must already be loaded before their flock.
    /// </summary>
    public static Flock DeserializeFrom( CombatSide Side, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
        Flock toReturn = new Flock( Side );
        toReturn.Formation = ( FlockFormationType )InputBuffer.ReadInt32();
        toReturn.CombatDestination.X = InputBuffer.ReadInt32();
        toReturn.CombatDestination.Y = InputBuffer.ReadInt32();
        toReturn.CombatTargetID = InputBuffer.ReadInt32();
        toReturn.Behavior = ( FlockBehaviorType )InputBuffer.ReadInt32();
        toReturn.AIRelatedPoint.X = InputBuffer.ReadInt32();
        toReturn.AIRelatedPoint.Y = InputBuffer.ReadInt32();
        toReturn.AIRelatedShipID = InputBuffer.ReadInt32();
        // Saves older than DevDiary6_1_6_RequiresNewSavePath hold one more int after
        // AIRelatedShipID; it is read and dropped so the later fields line up.
        if ( DeserializingWorldVersion < WorldSerializationVersion.DevDiary6_1_6_RequiresNewSavePath ) {
            InputBuffer.ReadInt32();
        }
        toReturn.HasBeenFiredUpon = InputBuffer.ReadBool();
        toReturn.CreatedDuringTurn = InputBuffer.ReadInt32();
        toReturn.IsPermanentlyAggressive = InputBuffer.ReadBool();
        toReturn.IsHuntingPlayer = InputBuffer.ReadBool();
        // Saves from AddedRacialAndSmallPointDefenses up to, but not including,
        // ShipToShipPowerExtrapolation hold two ints and a float at this spot.
        if ( DeserializingWorldVersion >= WorldSerializationVersion.AddedRacialAndSmallPointDefenses &&
             DeserializingWorldVersion < WorldSerializationVersion.ShipToShipPowerExtrapolation ) {
            //these are leftovers we need to deserialize, but no longer have variables for
            InputBuffer.ReadInt32();
            InputBuffer.ReadInt32();
            InputBuffer.ReadFloat();
        }
        
        int shipCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < shipCount; i++ ) {
            // IDs with no ship in the combat are skipped, so a loaded flock can hold fewer ships
            // than were saved, and a different lead if the first one is missing.
            Ship ship = World.Instance.CurrentCombat.GetShipByID( InputBuffer.ReadInt32() );
            if ( ship == null ) continue;
            toReturn.Ships.Add( ship );
            // The back link is set directly here; AddShip would also register the ship with the
            // side.
            ship.Flock = toReturn;
        }
        int orderCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < orderCount; i++ ) {
            toReturn.QueuedOrders.Add( FlockOrder.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }
        return toReturn;
    }

    /// <summary>
    /// Registers the ship with the side as well, skips a duplicate entry in Ships and always points
    /// ship.Flock here. New ships go to the end, so the lead only changes when the flock was empty.
    /// </summary>
    public void AddShip( Ship ship ) {
        this.Side.AddShip( ship );
        if ( !Ships.Contains( ship ) ) Ships.Add( ship );
        ship.Flock = this;
    }
    /// <summary>
    /// Leaves ship.Flock and the side untouched. Removing index 0 makes the next ship the lead.
    /// </summary>
    public void RemoveShip( Ship ship ) {
        if ( Ships.Contains( ship ) ) Ships.Remove( ship );
    }

    /// <summary>
    /// Null for an empty flock; most callers in this class return early on that.
    /// </summary>
    public Ship GetLeadShip() {
        if ( Ships.Count <= 0 ) return null;
        return Ships[ 0 ];
    }
    /// <summary>
    /// Matches by PrimaryKeyID rather than by reference; -1 when the ship is not in the flock.
    /// </summary>
    private int GetIndexFor( Ship ship ) {
        for ( int i = 0; i < Ships.Count; i++ ) {
            if ( Ships[ i ].PrimaryKeyID == ship.PrimaryKeyID ) return i;
        }
        return -1;
    }

    /// <summary>
    /// Diamond offsets kept across calls and rebuilt only when their count falls outside
    /// Ships.Count to Ships.Count + 1; they are built with the spacing of the ship whose call
    /// rebuilt them.
    /// </summary>
    private readonly List<ZenmevelPoint> savedOffsets = new List<ZenmevelPoint>();
    /// <summary>
    /// Returns either an offset (flag false) or an absolute point to steer to (flag true). Every
    /// flag-false return is the zero point, meaning no formation offset. The flock destination is
    /// computed up front, but only the Ring case uses it.
    /// </summary>
    public ZenmevelPoint GetOffsetFor( Ship ship, FlockOrder Order, out bool ResultIsAbsoluteRatherThanOffset ) {
        int currentIndex = GetIndexFor( ship );
        if ( currentIndex < 0 ) {
            ResultIsAbsoluteRatherThanOffset = false;
            return ZenmevelPoint.ZeroZeroPoint;
        }
        // Gap unit taken from the asking ship's design, so followers of different sizes get
        // different spacing.
        int spacing = ship.Design.TypeData.CollisionRadiusPositioning;
        Ship leadShip = GetLeadShip();
        ZenmevelPoint dest = GetFlockDestination( Order, ship );
        switch ( this.Formation ) {
            case FlockFormationType.Orbiting:
            case FlockFormationType.Calm: //the alpha ship perfoms the orbit, the others just follow him
                if ( currentIndex == 0 ) {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                if ( leadShip.CurrentAngleRadians < 0 ) {
                    //the ship has no movement at all, so we can just pretend it has no flock
                    //this prevents us from having units stack up on top of one another if the cause of lack of movement is terrain
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                //they go in concentric circles, with 4 nodes per circle
                int overall_circle = ( currentIndex - 1 ) / 4 + 1;
                int circle_position = ( currentIndex - 1 ) % 4;
                int distance = overall_circle * spacing * 4;
                if ( distance < 400 ) distance = 400;
                float angle = Mat.RadiansToDegrees( ( float )leadShip.CurrentAngleRadians );
                // The four slots sit on the diagonals around the lead's heading: 45, 135, 225 and
                // 315 degrees.
                switch ( circle_position ) {
                    case 0:
                        angle = Mat.SafeAngleAddDegrees( angle, 45 );
                        break;
                    case 1:
                        angle = Mat.SafeAngleAddDegrees( angle, 135 );
                        break;
                    case 2:
                        angle = Mat.SafeAngleAddDegrees( angle, 225 );
                        break;
                    case 3:
                        angle = Mat.SafeAngleAddDegrees( angle, 315 );
                        break;
                }
                ResultIsAbsoluteRatherThanOffset = true;
                return leadShip.WorldLocation.GetPointAtAngleAndDistance( angle, distance ); //main nodes
            case FlockFormationType.Diamond: //many ships, roughly in a diamond shape
                //first, we figure out how many rows to make based on the number of ships
                if ( savedOffsets.Count < this.Ships.Count || savedOffsets.Count > this.Ships.Count + 1 ) {
                    savedOffsets.Clear();
                    int rows = 0;
                    if ( Ships.Count == 0 ) {
                        rows = 0;
                    } else if ( Ships.Count == 1 ) {
                        rows = 1;
                    } else if ( Ships.Count == 2 ) {
                        rows = 2;
                    } else
                        rows = 2 + Mathf.CeilToInt( ( this.Ships.Count - 2 ) / 2f );
                    bool shouldSkipMiddle = false;
                    // With an even row count above 2, middle is a half value, so no row matches it
                    // and no left/right middle pair is added.
                    if ( rows > 2 && rows % 2 == 0 ) {
                        //an even number of rows needs a half-step gap
                        shouldSkipMiddle = true;
                    }
                    // Example with 4 ships and spacing 10: rows 3, middle 1, distance 80 and full
                    // width 80 give the offsets (0,0), (-80,80), (80,80) and (0,160) for the nose,
                    // the middle pair and the backstop.
                    float middle = ( rows - 1 ) / 2f;
                    distance = spacing * 8;
                    int full_width_at_middle = Mathf.RoundToInt( middle * distance );
                    for ( int i = 0; i < rows; i++ ) {
                        if ( i == 0 ) {
                            //zero'th row - the nose of the diamond
                            savedOffsets.Add( ZenmevelPoint.ZeroZeroPoint );
                        } else if ( i == rows - 1 ) {
                            //final row - the backstop of the diamond
                            savedOffsets.Add( ZenmevelPoint.Create( 0, full_width_at_middle * 2 ) );
                        } else if ( i == middle ) {
                            //the middle row - two left/right
                            savedOffsets.Add( ZenmevelPoint.Create( -full_width_at_middle, full_width_at_middle ) );
                            savedOffsets.Add( ZenmevelPoint.Create( full_width_at_middle, full_width_at_middle ) );
                        } else {
                            //the rest of them on either side of that, going left and right
                            if ( i < middle ) {
                                //ones before the middle, widening towards it
                                int cur_width = Mathf.RoundToInt( i * distance );
                                int second_y = cur_width;
                                // With an even row count, rows before the missing middle are
                                // pulled forward by half a row step, and rows after it are pushed
                                // back by the same amount.
                                if ( shouldSkipMiddle ) second_y -= distance / 2;
                                savedOffsets.Add( ZenmevelPoint.Create( -cur_width, second_y ) );
                                savedOffsets.Add( ZenmevelPoint.Create( cur_width, second_y ) );
                            } else {
                                //ones after the middle, narrowing towards the back
                                int cur_width = Mathf.RoundToInt( ( rows - i ) * distance );
                                int bottom_y = full_width_at_middle * 2 - cur_width;
                                if ( shouldSkipMiddle ) bottom_y += distance / 2;
                                savedOffsets.Add( ZenmevelPoint.Create( -cur_width, bottom_y ) );
                                savedOffsets.Add( ZenmevelPoint.Create( cur_width, bottom_y ) );
                            }
                        }
                    }
                }

                //then, return the one we cached above relative to the lead ship's position
                int yourIndex = this.Ships.IndexOf( ship );
                if ( yourIndex < 0 ) {
                    //not found!
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }

                if ( yourIndex == 0 ) {
                    //the zero'th always goes exactly zero
                    ResultIsAbsoluteRatherThanOffset = false;
                    // Row zero is always the zero point, so the lead gets no offset.
                    return savedOffsets[ yourIndex ];
                }

                ResultIsAbsoluteRatherThanOffset = true;
                ZenmevelPoint toReturn = leadShip.WorldLocation.ToZenmevelPoint();
                toReturn.X = toReturn.X + savedOffsets[ yourIndex ].X;
                toReturn.Y = toReturn.Y + savedOffsets[ yourIndex ].Y;
                return toReturn;
            case FlockFormationType.FollowTheLeader: //you follow whatever the ship ahead of you is doing
                if ( currentIndex == 0 ) {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                // Each follower chains off the ship just ahead of it, not off the lead.
                Ship beforeMe = this.Ships[ currentIndex - 1 ];
                if ( beforeMe.CurrentAngleRadians < 0 ) {
                    //the ship has no movement at all, so we can just pretend it has no flock
                    //this prevents us from having units stack up on top of one another if the cause of lack of movement is terrain
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                // Example: with spacing 25 the follower aims 100 units out, at a right angle to
                // the heading of the ship ahead.
                double angleRad = Mat.SafeAngleAddRadians( beforeMe.CurrentAngleRadians, Mathf.PI / 2f ); //a quarter of a circuit off the heading of the ship ahead
                distance = spacing * 4;
                ResultIsAbsoluteRatherThanOffset = true;
                return beforeMe.WorldLocation.GetPointAtAngleAndDistance( Mat.RadiansToDegrees( ( float )angleRad ), distance ); //main nodes
            case FlockFormationType.Ring:
                //this is used for special guard type stuff, where you want ships to basically boundary the lead
                //first, get the radius of the circle we would be in
                //how large our circle would need to be:
                // - 1 distance for each ship
                // - times 4, to account for a minimum size gap
                float circuitDistance = leadShip.Design.TypeData.CollisionRadiusPositioning * this.Ships.Count * 4;
                if ( ship.AIGuardTarget ) circuitDistance *= 5;
                float radius = circuitDistance / Mathf.PI;

                float leadSpeed = leadShip.GetMaxVelocity( false, false );
                // A zero circuit or a stationary lead would divide by zero below, so those cases
                // fall back to no offset.
                if ( circuitDistance > 0 && leadSpeed > 0 ) {
                    // Example: a circuit of 480 at speed 240 gives travel time 2 and a 36/2 = 18
                    // degree advance; ship 2 of 6 adds 120, so it sits 138 degrees round from the
                    // direction of the lead as seen from the destination, at the ring radius.
                    float travelTimeUntilNextTurn = circuitDistance / leadSpeed;
                    float spaceBetweenTurns = 36.0f / travelTimeUntilNextTurn;
                    float offsetForMyPosition = ( 360.0f / Ships.Count ) * currentIndex;
                    float angleToDegrees = dest.GetAngleToDegrees( leadShip.WorldLocation );
                    float angleToMeBecauseCircular = ( float )Mat.SafeAngleAddDegrees( ( double )angleToDegrees, ( double )( spaceBetweenTurns + offsetForMyPosition ) );
                    ZenmevelPoint finalPoint = dest.GetPointAtAngleAndDistance( angleToMeBecauseCircular, radius );
                    ResultIsAbsoluteRatherThanOffset = true;
                    return finalPoint;
                } else {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
        }
        ResultIsAbsoluteRatherThanOffset = false;
        return ZenmevelPoint.ZeroZeroPoint;
    }

    /// <summary>
    /// Priority: a Buddy flock's fixed point, then its guarded ship, shifted by ActualShip's
    /// AttackTargetOffset; then the current Move point or Attack target, also shifted; finally the
    /// lead's own location. An empty flock gets the zero point.
    /// </summary>
    public ZenmevelPoint GetFlockDestination( FlockOrder CurrentOrder, Ship ActualShip ) {
        Ship leadShip = GetLeadShip();
        if ( leadShip == null ) return ZenmevelPoint.ZeroZeroPoint;

        // Uses the effective behavior, so an Attacker restrained by its side counts as None here.
        FlockBehaviorType behaviorThisIteration = CalculateFlockBehavior();
        if ( behaviorThisIteration == FlockBehaviorType.Buddy ) {
            //alpha ship's dest
            if ( AIRelatedPoint != ZenmevelPoint.ZeroZeroPoint )
                return AIRelatedPoint; //following an individual point
            if ( AIRelatedShipID != -1 ) {
                Ship target = Combat.GetShipByID( AIRelatedShipID ); //we follow it individually 
                if ( target != null )
                    return target.WorldLocation.ToZenmevelPoint().Offset( ActualShip.AttackTargetOffset );
            }
        }

        if ( CurrentOrder != null ) {
            switch ( CurrentOrder.TypeData.Type ) {
                case FlockOrderType.Move:
                    return CurrentOrder.RelatedPoint;
                case FlockOrderType.Attack:
                    if ( CurrentOrder.RelatedShipID != -1 ) {
                        Ship target = Combat.GetShipByID( CurrentOrder.RelatedShipID );//we follow it individually 
                        if ( target != null )
                            return target.WorldLocation.ToZenmevelPoint().Offset( ActualShip.AttackTargetOffset );
                    }
                    // A missing attack target falls through to the lead's location.
                    break;
            }
        }

        return leadShip.WorldLocation.ToZenmevelPoint();
    }


    /// <summary>
    /// Runs one AI pass for the flock: early exits for empty, hunting, scenario-limited or
    /// suppressed flocks, then one branch per effective behavior that keeps the current order or
    /// clears the queue and queues a new one. Some branches only change Behavior, so the matching
    /// orders come on a later pass.
    /// </summary>
    public void ReevaluateAIOrders() {
        debugAILog.Clear();
        if (Game.Instance.DebugOutputOn) debugAILog.Add("AI");
        Ship leadShip = GetLeadShip();
        if ( leadShip == null ) {
                        if (Game.Instance.DebugOutputOn) debugAILog.Add(":b");
            return;
        }
        // Hunting flocks return before marking the side, so they do not use up the
        // OnlyDoesAIForFirstLivingFlock slot.
        if ( IsHuntingPlayer ) return;

        // With OnlyDoesAIForFirstLivingFlock, only the first flock with a lead ship to reach this
        // line gets AI; the flag set below blocks every later flock while it stays set.
        if ( Side.HasDoneAIForAtLeastOneLivingFlockThisFrame && Side.ScenarioFlags[ SideScenarioFlag.OnlyDoesAIForFirstLivingFlock ] ) return;
        Side.HasDoneAIForAtLeastOneLivingFlockThisFrame = true;

        // Suppressed sides still set the flag above, so the order of these two checks matters.
        if ( Side.ScenarioFlags[ SideScenarioFlag.SuppressesAllNormalAI ] ) return;

        if ( Side.ScenarioFlags[ SideScenarioFlag.OnlyDoesAIForFirstLivingFlock ] == false ) {
            //this code converts non-attacker enemies into attackers if they are hit by a player. it doesn't apply to special ones that don't attack per se
            if ( Side.Race.GetData().FlocksGoOnAttackIfFiredUpon && HasBeenFiredUpon && Behavior != FlockBehaviorType.Attacker ) {
                Behavior = FlockBehaviorType.Attacker;
            }
        }

        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ReevaluateAIOrders: get current valid order" );
        // Also drops invalid orders from the queue's front, so every later look at the queue in
        // this pass sees it pruned.
        FlockOrder first = GetCurrentValidOrder();
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ReevaluateAIOrders: get current valid order" );

        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ReevaluateAIOrders: get effective ship ai type" );
        FlockBehaviorType shipAIType = CalculateFlockBehavior();
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ReevaluateAIOrders: get effective ship ai type" );

        if (Game.Instance.DebugOutputOn) debugAILog.Add(":switch=").Add(shipAIType.ToString());
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ReevaluateAIOrders: ShipAIType." + shipAIType );
        switch ( shipAIType ) {
            case FlockBehaviorType.None:
                //no movement
                if ( leadShip.Design.TypeData.MayBeCenterpiece )
                    break;
                if ( first != null )
                    break;
                if ( CombatTargetID >= 0 && Combat.GetShipByID( CombatTargetID ) != null )
                    break;
                this.Helper_GiveIdleMovementOrder();
                break;
            case FlockBehaviorType.Attacker:
                bool alreadyShootingAtSomething = first != null && first.TypeData.Type == FlockOrderType.Attack;
                if ( alreadyShootingAtSomething )
                    break;
                // The first pass respects the per-target attacker caps; if every target is full, a
                // second pass drops the caps so the flock still picks among the least-attacked.
                this.FillPotentialTargets( leadShip, false );
                if ( tempStatic_PotentialTargets.Count <= 0 ) {
                    this.FillPotentialTargets( leadShip, true );
                }
                if ( tempStatic_PotentialTargets.Count <= 0 ) {
                    if ( first == null )
                        this.Helper_GiveIdleMovementOrder();
                } else {
                    // Draws from World.Instance.CombatRandom, so every pick here advances that
                    // stream.
                    Ship toAttack = tempStatic_PotentialTargets[
                        World.Instance.CombatRandom.Next( 0, tempStatic_PotentialTargets.Count )];

                    tempStatic_PotentialTargets.Clear();
                    ClearOrders();

                    FlockOrder exitOrder = FlockOrder.Create_Attack( FlockOrderType.Attack, toAttack.PrimaryKeyID );
                    // Bumped right away so flocks evaluated later in the same pass see the extra
                    // attacker and pick elsewhere.
                    toAttack.AttackerFlockCount++;
                    toAttack.Flock.AttackerFlockCount++;
                    QueueOrder( exitOrder );
                }
                break;
            case FlockBehaviorType.Wanderer:
                // The delegate closes over needToBreakWander; once it is set, the remaining ships
                // return early, since the iteration cannot be stopped from inside.
                Ship.ProcessorDelegate fillIt1 = null;
                bool needToBreakWander = false;
                //if we've been hit, we become an attacker
                if ( HasBeenFiredUpon ) {
                    needToBreakWander = true;
                }
                //else if something we're hostile towards is getting close, then we'll attack it
                else
                    Side.DoForShipsIAmHostileTowards( fillIt1 ?? (
                        fillIt1 = delegate( Ship drone ) {
                            if ( needToBreakWander ) return;
                            
                            // Any hostile ship within 256 of the lead wakes the wanderer.
                            if ( leadShip.GetDistanceTo( drone ) <= 256 ) 
                                needToBreakWander = true;
                        } ) );

                if ( needToBreakWander ) {
                    // Records the lead's race as alerted, once per race; the flock becomes an
                    // Attacker but gets no orders until a later pass.
                    if ( leadShip.Design.CreatedByRace != RaceType.None &&
                         !Combat.RacesAlerted.Contains( leadShip.Design.CreatedByRace ) )
                        Combat.RacesAlerted.Add( leadShip.Design.CreatedByRace );
                    Behavior = FlockBehaviorType.Attacker;
                } else {
                    // Example: the random point uses 2000/10 = 200 and 2000/2 = 1000 as its
                    // distance limits, or 400 and 2000 on a delivery-style smuggling run.
                    int startingDistance = 2000;
                    if ( Combat.Scenario.GetData().IsDeliveryStyleSmugglingRun )
                        startingDistance *= 2;

                    // A Move order already in front is kept; anything else is replaced by a new
                    // wander point nudged away from other flocks.
                    if ( first == null || first.TypeData.Type != FlockOrderType.Move ) {
                        ClearOrders();
                        ZenmevelPoint toExplore = leadShip.WorldLocation.GetRandomPointWithinDistance(
                            World.Instance.CombatRandom,
                            startingDistance / 10,
                            startingDistance / 2 );
                        toExplore = Helper_DisplacePointToAvoidClumpingWithOtherFlocks( toExplore );
                        FlockOrder exitOrder = FlockOrder.Create_Move( FlockOrderType.Move, toExplore );
                        QueueOrder( exitOrder );
                    }
                }
                break;

            case FlockBehaviorType.Buddy:
                if (Game.Instance.DebugOutputOn) debugAILog.Add(":e1:" + AIRelatedShipID);
                // A guarded ship that is gone or now sits in this flock is dropped, so a new one
                // is picked below.
                if ( AIRelatedShipID != -1 ) {
                    //clear it out if it's gone or if it's in this flock
                    Ship relatedShip = Combat.GetShipByID( AIRelatedShipID ); //we follow it individually
                    if ( relatedShip == null || relatedShip.Flock == this ) {
                        if (Game.Instance.DebugOutputOn) debugAILog.Add(":e2");
                        AIRelatedShipID = -1;//wait for the code below to pick a new one to guard
                    }
                }
                if ( AIRelatedShipID == -1 ) {
                    if (Game.Instance.DebugOutputOn) debugAILog.Add(":e3");
                    //pick a random guard target, preferring the ones with the fewest buddies
                    int countBestIndex = 999;
                    tempStatic_PotentialTargets.Clear();
                    if ( leadShip.Design.TypeData.OnlyBuddyPlayerShip ) {
                        // A MaxBuddySeekingRange of 0 or less means no range limit.
                        if ( leadShip.Design.TypeData.MaxBuddySeekingRange <= 0 ||
                             leadShip.GetDistanceTo( Combat.PlayerShip ) <= leadShip.Design.TypeData.MaxBuddySeekingRange ) {
                            tempStatic_PotentialTargets.Add( Combat.PlayerShip );
                        }
                    } else {
                        // Only flocks of this same side are searched, and only those whose lead is
                        // visible and marked AIGuardTarget; every ship of a qualifying flock
                        // becomes a candidate.
                        for ( int j = 0; j < Side.Flocks.Count; j++ ) {
                            Flock otherFlock = Side.Flocks[ j ];
                            if ( otherFlock == this ) continue;
                            Ship otherLeadShip = otherFlock.GetLeadShip();
                            if ( otherLeadShip == null ) continue;
                            if ( otherLeadShip.Design.TypeData.NeverRenders || otherLeadShip.IsCompletelyHiddenAndDisabled ) continue;
                            if ( otherLeadShip.AIGuardTarget == false ) continue;
                            if ( leadShip.Design.TypeData.OnlyBuddyPlayerShip ) {
                                if ( otherLeadShip != Combat.PlayerShip ) continue;
                            } else {
                                if ( leadShip.Design.TypeData.MaxBuddySeekingRange > 0 &&
                                     leadShip.GetDistanceTo( otherLeadShip ) >
                                     leadShip.Design.TypeData.MaxBuddySeekingRange )
                                    continue;
                            }
                            for ( int i = 0; i < otherFlock.Ships.Count; i++ ) {
                                Ship toAdd = otherFlock.Ships[ i ];
                                if ( toAdd.BuddyFlockCount > countBestIndex ) continue; //something else is better
                                if ( toAdd.BuddyFlockCount >= 3 ) continue; //this one is taken
                                if ( toAdd.BuddyFlockCount < countBestIndex ) {
                                    countBestIndex = toAdd.BuddyFlockCount;
                                    tempStatic_PotentialTargets.Clear();
                                }
                                tempStatic_PotentialTargets.Add( toAdd );
                            }
                        }
                    }                    
                    // With no candidate, a first-living-flock side just waits; any other flock
                    // drifts if it has no order and gives up buddying for attacking.
                    if ( tempStatic_PotentialTargets.Count <= 0 ) {
                        if ( Side.ScenarioFlags[ SideScenarioFlag.OnlyDoesAIForFirstLivingFlock ] )
                            break;
                        if ( first == null )
                            this.Helper_GiveIdleMovementOrder();
                        if ( this.Behavior == FlockBehaviorType.Buddy )
                            this.Behavior = FlockBehaviorType.Attacker; //if one won't work, just attack
                        break;
                    }
                    Ship buddyThisShip = tempStatic_PotentialTargets[
                        World.Instance.CombatRandom.Next( 0, tempStatic_PotentialTargets.Count )];
                    tempStatic_PotentialTargets.Clear();
                    AIRelatedShipID = buddyThisShip.PrimaryKeyID;
                    // Counted at once so flocks picking later in this pass favour less-guarded
                    // ships.
                    buddyThisShip.Flock.BuddyFlockCount++;
                    buddyThisShip.BuddyFlockCount++;
                    ClearOrders();
                    // The queue was just cleared, so first is reset to match and the code below
                    // treats the flock as having no order.
                    first = null;
                }

                //if we've followed them to here...
                if ( AIRelatedShipID != -1 ) {
                    Flock.ProcessorDelegate fillIt4 = null;
                    Ship buddyShip = Combat.GetShipByID( AIRelatedShipID );
                    if ( buddyShip != null ) {
                        // The threat scan runs only while first is null: no order at the start of
                        // this pass, or a buddy was just picked.
                        if ( first == null ) {
                            //after we've traveled to them
                            //see if anyone is chasing them
                            tempStatic_PotentialTargets.Clear();
                            // Looks at flocks hostile to the guarded ship's side and takes a
                            // flock's lead when Helper_GetShouldBuddyGoAfter accepts it and this
                            // lead has a weapon able to target it.
                            buddyShip.Side.DoForFlocksThatAreHostileToMe( fillIt4 ?? (
                                fillIt4 = delegate( Flock flock ) {
                                    Ship flockLead = flock.GetLeadShip();
                                    if ( flockLead == null ) return;
                                    if ( Helper_GetShouldBuddyGoAfter( leadShip, buddyShip, flockLead ) == false ) return;

                                    if ( leadShip.GetHasAnyWeaponThatThisTargetPassesBasicEligibilityFor( flockLead ) == false ) return;

                                    tempStatic_PotentialTargets.Add( flockLead );
                                } ) );

                            //if there's a threat, attack it
                            if ( tempStatic_PotentialTargets.Count > 0 ) {
                                Ship threat = tempStatic_PotentialTargets[
                                    World.Instance.CombatRandom.Next( 0, tempStatic_PotentialTargets.Count )];
                                tempStatic_PotentialTargets.Clear();
                                ClearOrders();
                                FlockOrder attackThreat = FlockOrder.Create_Attack( FlockOrderType.Attack, threat.PrimaryKeyID );
                                QueueOrder( attackThreat );
                            }
                        }
                        if ( Game.Instance.DebugOutputOn ) debugAILog.Add( ":e4" );
                        // first still refers to the order found at the start of the pass; a Move
                        // order is left to finish. An Attack on a target that still qualifies by
                        // Helper_GetShouldBuddyGoAfter is kept, and anything else becomes a move
                        // to a random point near the buddy, using distance limits 90 and 110.
                        if ( first == null || first.TypeData.Type != FlockOrderType.Move ) {
                            bool shouldGoAfterCurrentTarget = false;
                            if ( first != null && first.TypeData.Type == FlockOrderType.Attack ) {
                                Ship currentTarget = Combat.GetShipByID( first.RelatedShipID );
                                if ( currentTarget != null )
                                    shouldGoAfterCurrentTarget = Helper_GetShouldBuddyGoAfter( leadShip, buddyShip, currentTarget );
                            }
                            if ( !shouldGoAfterCurrentTarget ) {
                                //move near the other one, at a randomized distance
                                if (Game.Instance.DebugOutputOn) debugAILog.Add(":e7");
                                ZenmevelPoint toMoveToward = buddyShip.WorldLocation.ToZenmevelPoint();
                                ClearOrders();
                                FlockOrder moveNear = FlockOrder.Create_Move( FlockOrderType.Move,
                                                                              toMoveToward
                                                                                  .GetRandomPointWithinDistance(
                                                                                      World.Instance.CombatRandom,
                                                                                      90,
                                                                                      110 ) );
                                QueueOrder( moveNear );
                            }
                        }
                    }
                }
                break;

            case FlockBehaviorType.PatrolConstellations:
                // Any Move order in front means the flock is still travelling, so this pass leaves
                // it alone.
                bool alreadyInPlace = first != null && first.TypeData.Type == FlockOrderType.Move;
                if ( alreadyInPlace )
                    break;
                Constellation homeConstellation = leadShip.GetAssignedConstellation();
                Constellation lowestConstellation = null;
                // Picks the constellation with the fewest assigned flagships, counting the home
                // one as one fewer because this lead is among them. Ties go to the later
                // constellation: home with 3 (scored 2) against another with 2, listed after it,
                // picks the other.
                for ( int i = 0; i < Combat.Constellations.Count; i++ ) {
                    Constellation wontBeThisConstellation = Combat.Constellations[ i ];
                    if ( lowestConstellation != null )
                        if ( lowestConstellation.AssignedFlagshipIDs.Count +
                             ( lowestConstellation == homeConstellation ? -1 : 0 ) <
                             wontBeThisConstellation.AssignedFlagshipIDs.Count +
                             ( wontBeThisConstellation == homeConstellation ? -1 : 0 ) ) continue;
                    lowestConstellation = wontBeThisConstellation;
                }
                // Moves when unassigned, or when home has more than one flagship and more than the
                // least loaded constellation, comparing raw counts here.
                if ( homeConstellation == null ||
                     ( homeConstellation.AssignedFlagshipIDs.Count > lowestConstellation.AssignedFlagshipIDs.Count &&
                       homeConstellation.AssignedFlagshipIDs.Count > 1 ) ) {
                    //move
                    leadShip.SwitchConstellationAssignmentTo( lowestConstellation );
                    ClearOrders();
                    FlockOrder toPatrol = FlockOrder.Create_Move( FlockOrderType.Move, lowestConstellation.CentralPoint );
                    QueueOrder( toPatrol );
                    if (Game.Instance.DebugOutputOn) debugAILog.Add(":c3");
                } else {
                    // Counts only flagships of this side's race in home; three or more of them
                    // turn this flock into a permanent attacker that leaves constellation duty.
                    if ( homeConstellation != null && homeConstellation.AssignedFlagshipIDs.Count > 2 ) {
                        //once we get enough...
                        int numberOfOurs = 0;
                        for ( int i = 0; i < homeConstellation.AssignedFlagshipIDs.Count; i++ ) {
                            Ship him = Combat.GetShipByID( homeConstellation.AssignedFlagshipIDs[ i ] );
                            if ( him == null ) continue;
                            if ( him.Side.Race != Side.Race ) continue;
                            numberOfOurs++;
                        }
                        if ( numberOfOurs > 2 ) {
                            //if there's at least 3 of us in this one... switch over to being aggressive instead of patrolling
                            leadShip.SwitchConstellationAssignmentTo( null );
                            Behavior = FlockBehaviorType.Attacker;
                            IsPermanentlyAggressive = true;
                            ClearOrders();
                        }
                    }
                }
                break;

            case FlockBehaviorType.StoogeAround:
                bool alreadyAtSpot = first != null && first.TypeData.Type == FlockOrderType.Move;
                if ( alreadyAtSpot )
                    break;

                // A lead not deploying a squadron buddies the nearest friendly flagship that is
                // deploying one; a lead that is deploying tours the roaming stooging points.
                if ( leadShip.GetSquadronBeingDeployed() == null ) {
                    //these guys look around for the closest flagship of the same side, and buddy with it
                    var nearestSameSide = tempStatic_PotentialTargets;
                    nearestSameSide.Clear();
                    Side.DoForFlocksThatAreFriendlyToMe( delegate( Flock otherFlock ) {
                                                             if ( otherFlock == this ) return;
                                                             Ship otherFlockLead = otherFlock.GetLeadShip();
                                                             if ( otherFlockLead == null ) return;
                                                             if ( otherFlockLead.Design.TypeData.IsFlagshipType == false ) return;
                                                             if ( otherFlockLead.GetSquadronBeingDeployed() == null ) return;
                                                             nearestSameSide.Add( otherFlockLead );
                                                             // Distance is parked in each ship's WorkingInt so
                                                             // the sort below can order by it.
                                                             otherFlockLead.WorkingInt = leadShip.GetDistanceTo( otherFlockLead );
                                                         } );
                    if ( nearestSameSide.Count > 0 ) {
                        nearestSameSide.Sort( delegate( Ship Left, Ship Right ) {
                                                  return Left.WorkingInt.CompareTo( Right.WorkingInt );
                                              } );
                        //buddy with the nearest one, because there's nothing else better to do with our time
                        this.Behavior = FlockBehaviorType.Buddy;
                        this.AIRelatedShipID = nearestSameSide[ 0 ].PrimaryKeyID;
                        nearestSameSide.Clear();
                    } else {
                        //it there's not one, attack
                        this.Behavior = FlockBehaviorType.Attacker;
                    }
                } else {
                    //these guys go on to the stooging point after the one closest to them
                    int smallestDistance = -1;
                    int toChoose = -1;
                    // Finds the nearest stooging point, the first one winning ties, then heads to
                    // the next one, wrapping past the last. Example: with 4 points and the nearest
                    // at index 3, the order goes to index 0.
                    for ( int i = 0; i < Combat.RoamingFlagshipStoogingPoints.Count; i++ ) {
                        int cur = leadShip.WorldLocation.GetDistanceTo( Combat.RoamingFlagshipStoogingPoints[ i ] );
                        if ( smallestDistance != -1 && cur >= smallestDistance ) continue;
                        smallestDistance = cur;
                        toChoose = i;
                    }
                    int choice;
                    if ( toChoose == Combat.RoamingFlagshipStoogingPoints.Count - 1 ) choice = 0;
                    else choice = toChoose + 1;
                    ClearOrders();
                    FlockOrder toPatrol = FlockOrder.Create_Move( FlockOrderType.Move,
                                                                  Combat.RoamingFlagshipStoogingPoints[
                                                                      choice ] );
                    QueueOrder( toPatrol );
                }
                break;

            case FlockBehaviorType.PerimeterGuard:
                bool alreadyWhereICanGuard = first != null && first.TypeData.Type == FlockOrderType.Move;
                if ( alreadyWhereICanGuard )
                    break;

                //first, look for the nearest unbuddied buddyable
                var nearestNonMineUnbuddiedBuddyableDisadvantaged = leadShip.GetNearestUnBuddiedBuddyable();
                if ( nearestNonMineUnbuddiedBuddyableDisadvantaged != null ) {
                    this.Behavior = FlockBehaviorType.Buddy;
                    this.AIRelatedShipID = nearestNonMineUnbuddiedBuddyableDisadvantaged.PrimaryKeyID;
                } else {
                    //if there aren't any, then look for the friendly centerpieces, and move along them by their distance to the player; if none there, attack
                    var nearestSameSide = tempStatic_PotentialTargets;
                    nearestSameSide.Clear();
                    Side.DoForFlocksThatAreFriendlyToMe( delegate( Flock otherFlock ) {
                                                             if ( otherFlock == this ) return;
                                                             Ship otherFlockLead = otherFlock.GetLeadShip();
                                                             if ( otherFlockLead == null ) return;
                                                             if ( otherFlockLead.Design.TypeData
                                                                                .MayBeCenterpiece == false ) return;
                                                             if ( otherFlock.Side.SideType == CombatSideType.Player ) return;
                                                             nearestSameSide.Add( otherFlockLead );
                                                             // WorkingInt holds each centerpiece's distance to
                                                             // the player ship for the sort below.
                                                             otherFlockLead.WorkingInt =
                                                                 otherFlockLead.GetDistanceTo( Combat.PlayerShip );
                                                         } );
                    if ( nearestSameSide.Count <= 0 ) {
                        //it there's not one, attack
                        this.Behavior = FlockBehaviorType.Attacker;
                    }
                    else if ( nearestSameSide.Count == 1 ) {
                        //just hug the one that's there
                        this.Behavior = FlockBehaviorType.Buddy;
                        this.AIRelatedShipID = nearestSameSide[ 0 ].PrimaryKeyID;
                        nearestSameSide.Clear();
                    } else {
                        nearestSameSide.Sort( delegate( Ship Left, Ship Right ) {
                                                  return Left.WorkingInt.CompareTo( Right.WorkingInt );
                                              } );

                        // Centerpieces farther from the nearest one than 1.5 times the gap between
                        // the two nearest the player count as too far; the scan removes the first
                        // such entry and stops there.
                        int distanceBetweenOuterGuards = nearestSameSide[ 0 ].GetDistanceTo( nearestSameSide[ 1 ] );
                        float distanceCenterMaximum = distanceBetweenOuterGuards * 1.5f; //don't allow guards going too far from the base
                        Ship nearestToPlayer = null;
                        int nearestToPlayerWorkerInt = 0;
                        for ( int i = 0; i < nearestSameSide.Count; i++ ) {
                            Ship guard = nearestSameSide[ i ];
                            // Distances are measured from the first entry, which is at distance 0
                            // from itself, so that entry, the centerpiece nearest the player, ends
                            // up as nearestToPlayer.
                            int guardDistance = guard.GetDistanceTo( nearestSameSide[ 0 ] );
                            //exceeded maximum guard for closest
                            if ( guardDistance > distanceCenterMaximum ) {
                                nearestSameSide.RemoveAt( i-- );
                                break;
                            }
                            if ( nearestToPlayer == null || nearestToPlayerWorkerInt > guardDistance ) {
                                nearestToPlayer = guard;
                                nearestToPlayerWorkerInt = guardDistance;
                            }
                        }

                        //sort by the key ID, so we have a deterministic order to work with
                        nearestSameSide.Sort( delegate( Ship Left, Ship Right ) {
                                                  return Left.PrimaryKeyID.CompareTo( Right.PrimaryKeyID );
                                              } );
                        int nearestPlayerIndex = nearestSameSide.IndexOf( nearestToPlayer );
                        int desiredDestinationIndex;
                        if ( nearestPlayerIndex >= nearestSameSide.Count - 1 )
                            desiredDestinationIndex = 0;
                        else
                            desiredDestinationIndex = nearestPlayerIndex + 1;
                        Ship finalDestination = nearestSameSide[ desiredDestinationIndex ];

                        ClearOrders();
                        FlockOrder moveOrder = FlockOrder.Create_Move( FlockOrderType.Move,
                                                                       finalDestination.WorldLocation
                                                                                       .ToZenmevelPoint() );
                        QueueOrder( moveOrder );
                        nearestSameSide.Clear();
                    }
                }
                break;

            case FlockBehaviorType.StayAwayFromThePlayer:
                bool alreadyMoving = first != null && first.TypeData.Type == FlockOrderType.Move;
                if ( alreadyMoving )
                    break;

                // Example: a lead 500 from the player gets a point 2500 from the player along the
                // same line, straight away from it.
                float angleAway = Combat.PlayerShip.WorldLocation.GetAngleToDegrees( leadShip.WorldLocation );
                int iWorkingInt = Combat.PlayerShip.WorldLocation.GetDistanceTo( leadShip.WorldLocation );
                ZenmevelPoint destination = Combat.PlayerShip.WorldLocation.GetPointAtAngleAndDistance( angleAway,
                    iWorkingInt + 2000 );
                FlockOrder fleeOrder = FlockOrder.Create_Move( FlockOrderType.Move, destination );
                ClearOrders();
                QueueOrder( fleeOrder );
                break;
            case FlockBehaviorType.CowardlyFlight:
                bool alreadyMovingAway = first != null && first.TypeData.Type == FlockOrderType.Move;
                if ( alreadyMovingAway )
                    break;

                //find the average location of all enemies
                UnityEngine.Vector2 averageLocationOfAllEnemies = Vector2.zero;
                int enemyCount = 0;
                // Sums positions as Vector2 and divides afterwards; with no enemies the combat
                // centre stands in and the count is set to 1, so the division leaves it unchanged.
                Side.DoForShipsThatAreHostileToMe( delegate( Ship enemy ) {
                                                       averageLocationOfAllEnemies += enemy.WorldLocation;
                                                       enemyCount++;
                                                   } );
                if ( enemyCount <= 0 ) {
                    averageLocationOfAllEnemies = Configuration.CombatCenter.ToVector2();
                    enemyCount = 1;
                }
                averageLocationOfAllEnemies.x /= enemyCount;
                averageLocationOfAllEnemies.y /= enemyCount;

                // Flees 8000 from the lead along the direction from the enemy average through the
                // lead.
                float angle = averageLocationOfAllEnemies.GetAngleToDegrees( leadShip.WorldLocation );
                ZenmevelPoint fleeDestination = leadShip.WorldLocation.GetPointAtAngleAndDistance( angle, 8000d );

                ClearOrders();
                FlockOrder moveOut = FlockOrder.Create_Move( FlockOrderType.Move, fleeDestination );
                QueueOrder( moveOut );
                break;
        }
        if ( World.DoProfilingLevel >= ProfilingLevel.BasicPerNodeOrPerShipStuff ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ReevaluateAIOrders: ShipAIType." + shipAIType );
        if (Game.Instance.DebugOutputOn) debugAILog.Add(":end");
    }//ReevaluateAIOrders

    /// <summary>
    /// True only when the threat is within twice both the protector's and its own longest weapon
    /// range of the protected ship. Example: ranges 400 and 300 give limits 800 and 600; a threat
    /// 550 away qualifies, one 700 away does not.
    /// </summary>
    private static bool Helper_GetShouldBuddyGoAfter( Ship ShipDoingProtecting, Ship ShipBeingProtected, Ship PotentialThreat ) {
        float threateningRange = PotentialThreat.GetLargestWeaponAttackRange() * 2;
        float shouldBeProtectingRange = ShipDoingProtecting.GetLargestWeaponAttackRange() * 2;
        int distanceToBuddy = PotentialThreat.GetDistanceTo( ShipBeingProtected );
        if ( distanceToBuddy <= shouldBeProtectingRange && distanceToBuddy <= threateningRange ) return true;
        return false;
    }

    /// <summary>
    /// Fills the scratch list with hostile ships tied for the fewest attacking flocks. Each hostile
    /// flock needs a lead that one of our weapons can target; from such a flock the lead is always
    /// a candidate, other ships only when marked AIAttackTarget.
    /// </summary>
    private void FillPotentialTargets( Ship leadShip, bool IgnoreThreshold ) {
        tempStatic_PotentialTargets.Clear();
        var flocksHostileToMe = Side.GetFlocksIAmHostileTowards();
        int countBestIndex = 999;
        for ( int j = 0; j < flocksHostileToMe.Count; j++ ) {
            Flock otherFlock = flocksHostileToMe[ j ];
            if ( otherFlock == this ) continue;
            if ( this.IsHuntingPlayer && otherFlock.Side.SideType != CombatSideType.Player ) continue;
            Ship otherLeadShip = otherFlock.GetLeadShip();
            if ( otherLeadShip == null ) continue;
            if ( leadShip.GetHasAnyWeaponThatThisTargetPassesBasicEligibilityFor( otherLeadShip ) == false )
                continue;

            for ( int i = 0; i < otherFlock.Ships.Count; i++ ) {
                Ship toAdd = otherFlock.Ships[ i ];
                if ( i > 0 && toAdd.AIAttackTarget == false ) continue;
                if ( toAdd.AttackerFlockCount > countBestIndex ) continue;
                if ( !IgnoreThreshold ) {
                    // Cap on attacking flocks per target: 4 for AIAttackTarget ships, 2 otherwise,
                    // plus 2 when both leads are flagships. Example: a flagship lead facing an
                    // AIAttackTarget flagship skips it once 6 flocks attack it.
                    int needed = toAdd.AIAttackTarget ? 4 : 2;
                    if ( leadShip.Design.TypeData.IsFlagshipType && toAdd.Design.TypeData.IsFlagshipType )
                        needed += 2;
                    if ( toAdd.AttackerFlockCount >= needed ) continue;
                }
                if ( toAdd.AttackerFlockCount < countBestIndex ) {
                    countBestIndex = toAdd.AttackerFlockCount;
                    tempStatic_PotentialTargets.Clear();
                }
                tempStatic_PotentialTargets.Add( toAdd );
            }
        }
        // The list obtained from the side is emptied after use.
        flocksHostileToMe.Clear();
    }//FillPotentialTargets

    /// <summary>
    /// Always clears the queue first, so a flagship lead, or a lead that is its own nearest
    /// centerpiece, ends up with no order at all.
    /// </summary>
    private void Helper_GiveIdleMovementOrder() {
        Ship leadShip = GetLeadShip();
        ClearOrders();
        if ( leadShip.Design.TypeData.IsFlagshipType ) return;

        Ship nearestCenterpiece = leadShip.GetNearestFriendlyCenterpiece();
        if ( nearestCenterpiece == leadShip ) return; //don't bother
        // With no friendly centerpiece the flock drifts around its lead's own position.
        if ( nearestCenterpiece == null ) nearestCenterpiece = leadShip;

        ZenmevelPoint nearestCenterpieceLocation = nearestCenterpiece.WorldLocation.ToZenmevelPoint();
        // Flocks that keep moving aim at a random point 100 from the centerpiece instead of the
        // centerpiece itself.
        if ( this.GetShouldStayInMotion() )
            nearestCenterpieceLocation = Mat.GetRandomPointFromCircleCenter( World.Instance.CombatRandom,
                                                                             nearestCenterpieceLocation, 100, 100 );

        //see if there is enough distance with an offset; if not, push more
        ZenmevelPoint toMoveToward = Helper_DisplacePointToAvoidClumpingWithOtherFlocks( nearestCenterpieceLocation );
        FlockOrder moveOrder = FlockOrder.Create_Move( FlockOrderType.Move, toMoveToward );
        QueueOrder( moveOrder );
    }
    /// <summary>
    /// Flagship-led flocks never count as crowded when choosing their own points.
    /// </summary>
    private bool Helper_GetIsPointTooCloseToOtherFlock( Vector2 Point ) {
        Ship myLead = GetLeadShip();
        if ( myLead == null || myLead.Design.TypeData.IsFlagshipType )
            return false; //don't worry about proximity when the lead is a flagship

        return Helper_GetIsPointTooCloseToOtherFlock( Point, null );
    }
    /// <summary>
    /// Checks friendly flocks other than this one and IgnoreThisFlock whose lead shares our lead's
    /// flagship status. A point is too close within 1200 of a flagship flock's lead, order point or
    /// order ship, or 900 for the others; buddy points and guarded ships use 900 for both kinds.
    /// </summary>
    private bool Helper_GetIsPointTooCloseToOtherFlock( Vector2 Point, Flock IgnoreThisFlock ) {
        Ship myLead = GetLeadShip();
        if ( myLead == null ) return false;
        if ( myLead.Design.TypeData.IsSkippedForFlockProximityChecks )
            return false;
        if ( CalculateFlockBehavior() == FlockBehaviorType.Buddy )
            return false; //don't worry about proximity when moving around a flagship
        bool foundSomethingTooClose = false;
        Side.DoForFlocksThatAreFriendlyToMe( delegate( Flock flock ) {
                                                 if ( foundSomethingTooClose ) return;
                                                 if ( flock == this ) return;
                                                 if ( flock == IgnoreThisFlock ) return;
                                                 Ship otherLead = flock.GetLeadShip();
                                                 if ( otherLead == null ) return;
                                                 if ( otherLead.Design.TypeData.NeverRenders ||
                                                      otherLead.IsCompletelyHiddenAndDisabled ) return;
                                                 if ( otherLead.Design.TypeData.IsSkippedForFlockProximityChecks )
                                                     return;
                                                 if ( otherLead.Design.TypeData.IsFlagshipType !=
                                                      myLead.Design.TypeData.IsFlagshipType )
                                                     return; //if they are not the same thing, the concept of how big a gap we need between us doesn't really make total sense
                                                 if ( otherLead.Design.TypeData.IsFlagshipType ) {
                                                     if ( otherLead.WorldLocation.GetDistanceTo( Point ) <= 1200 ) {
                                                         foundSomethingTooClose = true;
                                                         return;
                                                     }
                                                 } else {
                                                     if ( otherLead.WorldLocation.GetDistanceTo( Point ) <= 900 ) {
                                                         foundSomethingTooClose = true;
                                                         return;
                                                     }
                                                 }

                                                 Ship alphaShip;
                                                 if ( flock.CalculateFlockBehavior() == FlockBehaviorType.Buddy ) {
                                                     if ( flock.AIRelatedPoint != ZenmevelPoint.ZeroZeroPoint ) {
                                                         if ( flock.AIRelatedPoint.GetDistanceTo( Point, false ) <= 900 ) {
                                                             foundSomethingTooClose = true;
                                                             return;
                                                         }
                                                     }
                                                     if ( flock.AIRelatedShipID != -1 ) {
                                                         alphaShip = Combat.GetShipByID( flock.AIRelatedShipID );
                                                         if ( alphaShip != null &&
                                                              alphaShip.WorldLocation.GetDistanceTo( Point ) <= 900 ) {
                                                             foundSomethingTooClose = true;
                                                             return;
                                                         }
                                                     }
                                                 }

                                                 // Calling GetCurrentValidOrder here also prunes the
                                                 // other flock's queue.
                                                 FlockOrder other = flock.GetCurrentValidOrder();
                                                 if ( other != null ) {
                                                     if ( other.RelatedPoint != ZenmevelPoint.ZeroZeroPoint ) {
                                                         if ( otherLead.Design.TypeData.IsFlagshipType ) {
                                                             if ( other.RelatedPoint.GetDistanceTo( Point, false ) <= 1200 ) {
                                                                 foundSomethingTooClose = true;
                                                                 return;
                                                             }
                                                         } else {
                                                             if ( other.RelatedPoint.GetDistanceTo( Point, false ) <= 900 ) {
                                                                 foundSomethingTooClose = true;
                                                                 return;
                                                             }
                                                         }
                                                     }
                                                     if ( other.RelatedShipID != -1 ) {
                                                         alphaShip = Combat.GetShipByID( other.RelatedShipID );
                                                         if ( otherLead.Design.TypeData.IsFlagshipType ) {
                                                             if ( alphaShip != null &&
                                                                  alphaShip.WorldLocation.GetDistanceTo( Point ) <=
                                                                  1200 ) {
                                                                 foundSomethingTooClose = true;
                                                             }
                                                         } else {
                                                             if ( alphaShip != null &&
                                                                  alphaShip.WorldLocation.GetDistanceTo( Point ) <=
                                                                  900 ) {
                                                                 foundSomethingTooClose = true;
                                                             }
                                                         }
                                                     }
                                                 }
                                             } );
        return foundSomethingTooClose;
    }
    /// <summary>
    /// Retries random points around the original point until one is clear: nine tries with both
    /// distance limits at 100, then ten each at 200, 300 and so on. Every try is measured from the
    /// original point, not from the last try. Buddy flocks and empty flocks get the point back
    /// unchanged.
    /// </summary>
    private ZenmevelPoint Helper_DisplacePointToAvoidClumpingWithOtherFlocks( ZenmevelPoint Point ) {
        Ship myLead = GetLeadShip();
        if ( myLead == null ) return Point;
        if ( CalculateFlockBehavior() == FlockBehaviorType.Buddy )
            return Point; //we don't care

        ZenmevelPoint finalResult = Point;
        int overallExtraDistance = 100;
        int offsetsThisOverallDistance = 10;
        while ( this.Helper_GetIsPointTooCloseToOtherFlock( finalResult.ToVector2() ) ) {
            offsetsThisOverallDistance--;
            if ( offsetsThisOverallDistance <= 0 ) {
                offsetsThisOverallDistance = 10;
                overallExtraDistance += 100;
            }
            finalResult = Point.GetRandomPointWithinDistance( World.Instance.CombatRandom,
                                                              overallExtraDistance,
                                                              overallExtraDistance );
        }
        return finalResult;
    }
    /// <summary>
    /// Counts every queued Move order, valid or not, without pruning the queue.
    /// </summary>
    public int GetCountOfMovementOrders() {
        int toReturn = 0;
        for ( int i = 0; i < QueuedOrders.Count; i++ ) {
            FlockOrder order = QueuedOrders[ i ];
            if ( order.TypeData.Type == FlockOrderType.Move )
                toReturn++;
        }
        return toReturn;
    }
    /// <summary>
    /// Drops invalid orders at the front until it reaches a valid one and returns it; orders behind
    /// it are not checked. An empty or all-invalid queue gives null and is left empty.
    /// </summary>
    public FlockOrder GetCurrentValidOrder() {
        for ( int i = 0; i < QueuedOrders.Count; i++ ) {
            FlockOrder first = QueuedOrders[ i ];
            if ( first.GetIsValid( this ) == false ) {
                QueuedOrders.RemoveAt( i-- );
                continue;
            }
            return first;
        }
        return null;
    }
    /// <summary>
    /// Appends without clearing, so callers wanting a single order call ClearOrders first.
    /// </summary>
    public void QueueOrder( FlockOrder order ) {
        // Logs only in a developer session with debug output and FlockOrdersGiven logging on, and
        // only for the flock of the ship under the cursor.
        bool isLogEnabled = Game.Instance.IsDeveloperMode &&
                             Game.Instance.DebugOutputOn &&
                             Configuration.GetShouldLog( LoggingType.FlockOrdersGiven ) &&
                             Game.Instance.ShipBeingHoveredOver != null &&
                             this == Game.Instance.ShipBeingHoveredOver.Flock;
        if ( isLogEnabled ) {
            LoggingBuffer.Clear();
            LoggingBuffer.Add( "* Queuing Order" ).Add( Environment.NewLine )
                    .Add( "Type : " ).Add( order.TypeData.Type.ToString() ).Add( Environment.NewLine )
                    .Add( "RelatedShipID : " ).Add( order.RelatedShipID );
            if ( order.RelatedShipID >= 0 ) {
                Ship target = Combat.GetShipByID( order.RelatedShipID );
                if ( target == null )
                    LoggingBuffer.Add( ":null" );
                else LoggingBuffer.Add( ":" ).Add( target.Design.TypeData.Type.ToString() ).Add( ":" )
                             .Add( target.PrimaryKeyID ).Add( ":" ).Add( target.Side.Race.ToString() );
            }
            LoggingBuffer.Add( Environment.NewLine )
                    .Add( "RelatedPoint : " ).Add( order.RelatedPoint.ToString() ).Add( Environment.NewLine )
                    .Add( "Stack Trace:" ).Add( Environment.NewLine )
                    .Add( Environment.StackTrace );
            ZenmevelDebugging.ZenmevelDebugLog( LoggingBuffer.ToString(), Verbosity.Silent );
            LoggingBuffer.Clear();
        }
        QueuedOrders.Add( order );
    }
    public void ClearOrders() {
        QueuedOrders.Clear();
    }
    /// <summary>
    /// Effective behavior used by the AI and its helpers; the stored Behavior is not changed here.
    /// Fleeing designs always report StayAwayFromThePlayer, powerups report Behavior as stored, and
    /// other non-player flocks report None instead of Attacker while their side still restrains
    /// attackers.
    /// </summary>
    public FlockBehaviorType CalculateFlockBehavior() {
        Ship leadShip = GetLeadShip();
        if ( leadShip == null ) return FlockBehaviorType.None;

        FlockBehaviorType toReturn = FlockBehaviorType.None;
        if ( leadShip.Design.TypeData.ShouldAlwaysFleePlayer ) return FlockBehaviorType.StayAwayFromThePlayer;

        if ( leadShip.Design.TypeData.IsPowerup ) {
            toReturn = Behavior;
        } else {
            toReturn = Behavior;
            if ( toReturn == FlockBehaviorType.Attacker &&
                 Side.AIStillRestrainingAttackers && Side.SideType != CombatSideType.Player )
                toReturn = FlockBehaviorType.None; //don't attack until we are allowed to
        }

        return toReturn;
    }

    /// <summary>
    /// Where the flock is: its lead ship's location, or the combat centre for an empty flock.
    /// </summary>
    public Vector2 WorldLocation {
        get {
            Ship leadShip = GetLeadShip();
            if ( leadShip == null ) return Configuration.CombatCenter.ToVector2();
            return leadShip.WorldLocation;
        }
    }
    /// <summary>
    /// The ship this flock is going after: its current combat target, or with
    /// IncludeQueuedAttackOrder also the target of its current attack order. Null when there is
    /// none or it is gone.
    /// </summary>
    public Ship GetFindTargetO( bool IncludeQueuedAttackOrder ) {
        // A live combat target wins over any queued attack order.
        if ( CombatTargetID >= 0 ) {
            Ship target = Combat.GetShipByID( CombatTargetID );
            if ( target != null ) return target;
        }
        if ( !IncludeQueuedAttackOrder ) return null;
        // Also prunes invalid orders from this flock's queue.
        FlockOrder order = GetCurrentValidOrder();
        if ( order == null || order.TypeData.Type != FlockOrderType.Attack ) return null;
        return Combat.GetShipByID( order.RelatedShipID );
    }
    /// <summary>
    /// Makes the flock guard the lead ship of the nearest flock that is not friendly to its side.
    /// With no such flock the guard target is cleared.
    /// </summary>
    public void SetTargetToGuardToClosestNonAlly() {
        Ship leadShip = GetLeadShip();
        // Cleared first, so the target stays -1 when no visible flock outside our friends exists.
        this.AIRelatedShipID = -1;
        if ( leadShip == null ) return;
        int bestDistance = -1;
        Combat.DoForFlocks( delegate( Flock otherFlock ) {
            if ( otherFlock == this ) return;
            if ( otherFlock.Side.GetIsFriendlyTowards( this.Side ) ) return;
            Ship otherLead = otherFlock.GetLeadShip();
            if ( otherLead == null || otherLead.Design.TypeData.NeverRenders || otherLead.IsCompletelyHiddenAndDisabled ) return;
            int distance = leadShip.GetDistanceTo( otherLead );
            // Only a strictly nearer lead replaces the pick, so among equal distances the first
            // flock visited wins.
            if ( bestDistance != -1 && distance >= bestDistance ) return;
            bestDistance = distance;
            this.AIRelatedShipID = otherLead.PrimaryKeyID;
        } );
    }
    /// <summary>
    /// Makes the flock guard its own lead ship.
    /// </summary>
    public void SetTargetToGuardToSelf() {
        Ship leadShip = GetLeadShip();
        this.AIRelatedShipID = leadShip == null ? -1 : leadShip.PrimaryKeyID;
    }
    /// <summary>
    /// Moves the whole flock so that its lead sits Radius away from Center, keeping every ship's
    /// offset from the lead. The lead goes out along the line from the combat centre through
    /// Center, or from the player ship when AwayFromPlayer is set; a lead already on that line's
    /// start keeps its own heading instead. With OnlyIfCloser, a lead already Radius or more away
    /// stays put.
    /// </summary>
    public void SertForwardBySizeToRadius( Vector2 Center, int Radius, bool OnlyIfCloser, bool AwayFromPlayer ) {
        Ship leadShip = GetLeadShip();
        if ( leadShip == null || Radius <= 0 ) return;
        if ( OnlyIfCloser && leadShip.WorldLocation.GetDistanceTo( Center, true ) >= Radius ) return;
        Vector2 from = Configuration.CombatCenter.ToVector2();
        if ( AwayFromPlayer && Combat.PlayerShip != null && Combat.PlayerShip != leadShip )
            from = Combat.PlayerShip.WorldLocation;
        float angleDegrees;
        // The heading fallback avoids taking an angle between two identical points.
        if ( from.x == Center.x && from.y == Center.y )
            angleDegrees = Mat.RadiansToDegrees( (float)leadShip.CurrentAngleRadians );
        else
            angleDegrees = from.GetAngleToDegrees( Center.ToZenmevelPoint() );
        // Example: Center (0,0), Radius 500 and a starting point of (1000,0) give an angle
        // pointing from (1000,0) toward the origin, so the lead lands at (-500,0) and every ship
        // moves by that same shift.
        Vector2 newLeadLocation = Center.GetPointAtAngleAndDistance( angleDegrees, Radius ).ToVector2();
        Vector2 shift = newLeadLocation - leadShip.WorldLocation;
        for ( int i = 0; i < Ships.Count; i++ )
            Ships[ i ].SetWorldLocation( Ships[ i ].WorldLocation + shift );
    }

    public delegate void ProcessorDelegate( Flock Item );
    /// <summary>
    /// Calls Processor on each ship in index order.
    /// </summary>
    public void DoForShips( Ship.ProcessorDelegate Processor ) {
        for ( int i = 0; i < Ships.Count; i++ ) {
            Processor( Ships[ i ] );
        }
    }
    /// <summary>
    /// True only for a non-flagship lead in Orbiting, FollowTheLeader or Ring formation;
    /// Helper_GiveIdleMovementOrder uses it to scatter the idle point.
    /// </summary>
    public bool GetShouldStayInMotion() {
        if ( Ships.Count == 0 ) return false;
        Ship first = Ships[ 0 ];
        if ( first == null ) return false;
        if ( first.Design.TypeData.IsFlagshipType ) return false; //only non-flagships
        switch ( this.Formation ) {
            case FlockFormationType.Orbiting:
            case FlockFormationType.FollowTheLeader:
            case FlockFormationType.Ring:
                return true;
        }
        return false;
    }
    /// <summary>
    /// True only for a non-flagship lead in Ring formation.
    /// </summary>
    public bool GetMoveOrdersAreNeverInvalidatedByProximity() {
        Ship leadShip = GetLeadShip();
        if ( leadShip == null || leadShip.Design.TypeData.IsFlagshipType ) return false;

        switch ( this.Formation ) {
            case FlockFormationType.Ring:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Zeros the flock tallies and each member ship's, ready for ProcessIntoPerFrameFlockCounts and
    /// ReevaluateAIOrders to count again.
    /// </summary>
    public void ClearPerFrameFlockCounts() {
        this.BuddyFlockCount = 0;
        this.AttackerFlockCount = 0;
        for ( int i = 0; i < Ships.Count; i++ ) {
            Ship ship = Ships[ i ];
            ship.BuddyFlockCount = 0;
            ship.AttackerFlockCount = 0;
        }
    }
    /// <summary>
    /// Refreshes attack offsets for designs that use them, then adds this flock's claim to the
    /// tallies: a Buddy flock marks the ship it guards and that ship's flock, others mark the
    /// target of their current valid Attack order. Reads stored Behavior, not
    /// CalculateFlockBehavior.
    /// </summary>
    public void ProcessIntoPerFrameFlockCounts(float EffectiveDeltaTime) {
        Ship leadShip = GetLeadShip();
        if ( leadShip == null ) return;
        if ( leadShip.Design.TypeData.UsesAttackTargetOffset ) {
            this.DoForShips( delegate( Ship ship ) {
                                 if ( ship.TimeUntilNextAttackTargetOffset > 0 )
                                     ship.TimeUntilNextAttackTargetOffset -= EffectiveDeltaTime;
                                 else {
                                     // Example: each time the timer runs out it is reset to 10 and
                                     // a new offset is picked; with a smallest weapon range of 250
                                     // the radius is 250-200 = 50, raised to the 100 floor, at a
                                     // random whole-degree angle from PermanentRandom rather than
                                     // CombatRandom.
                                     ship.TimeUntilNextAttackTargetOffset = 10;
                                     int guardDistance = leadShip.GetSmallestWeaponAttackRange() - 200;
                                     if ( guardDistance < 100 ) guardDistance = 100;
                                     ship.AttackTargetOffset = Mat.GetPointFromCircleCenterD( ZenmevelPoint.ZeroZeroPoint,
                                                                                              guardDistance,
                                                                                              Configuration
                                                                                                  .PermanentRandom
                                                                                                  .Next( 0, 360 ) );
                                 }
                             } );
        }
        if ( this.Behavior == FlockBehaviorType.Buddy ) {
            if ( this.AIRelatedShipID != -1 ) {
                Ship otherShip = Combat.GetShipByID( this.AIRelatedShipID );
                if ( otherShip != null ) {
                    otherShip.BuddyFlockCount++;
                    otherShip.Flock.BuddyFlockCount++;
                }
            }
        } else {
            // Also prunes invalid orders from the queue.
            FlockOrder current = GetCurrentValidOrder();
            if ( current != null ) {
                if ( current.TypeData.Type == FlockOrderType.Attack ) {
                    Ship otherShip = Combat.GetShipByID( current.RelatedShipID );
                    if ( otherShip != null ) {
                        otherShip.AttackerFlockCount++;
                        otherShip.Flock.AttackerFlockCount++;
                    }
                }
            }
        }
    }
}//Flock class
/// <summary>
/// The standing orders the side-wide AI gives a flock it sends after the player.
/// </summary>
public enum SquadronOrder {
    /// <summary>
    /// Default value of Flock.CurrentOrder.
    /// </summary>
    None,
    Defend,
    AttackMove,
    AttackFull
}
