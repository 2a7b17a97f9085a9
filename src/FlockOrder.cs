/*
 * Represents a single command given to a flock of ships in combat: either move to a point, or
 * attack a ship identified by ID. Orders are built by the two factory methods, or rebuilt by
 * DeserializeFrom, which reads back the four ints that SerializeTo writes, in the same order:
 * type, X, Y, ship ID. GetIsValid checks an order against a flock and returns false once the order
 * has nothing left to do. For move orders under buddy behaviour it can also move RelatedPoint onto
 * the buddy ship, so an order can change after it is created. TypeData comes from
 * FlockOrderTypeData.Lookup, which must already be filled.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
public class FlockOrder
{
    public readonly FlockOrderTypeData TypeData;
    public ZenmevelPoint RelatedPoint;
    public readonly int RelatedShipID = -1;

    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

    private FlockOrder( FlockOrderType Type, ZenmevelPoint RelatedPoint, int RelatedShipID )
    {
        this.TypeData = Type.GetData();
        this.RelatedPoint = RelatedPoint;
        this.RelatedShipID = RelatedShipID;
    }

    public static FlockOrder Create_Move( FlockOrderType Type, ZenmevelPoint RelatedPoint )
    {
        // Move orders store ship ID 0, and GetIsValid never reads the ID for a move.
        FlockOrder result = new FlockOrder(Type, RelatedPoint, 0);
        return result;
    }

    public static FlockOrder Create_Attack( FlockOrderType Type, int RelatedShipID )
    {
        // Attack orders carry the zero point, and GetIsValid does not read RelatedPoint for
        // attacks.
        FlockOrder result = new FlockOrder(Type, ZenmevelPoint.ZeroZeroPoint, RelatedShipID);
        return result;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The network flag does not change the layout. These four ints must stay in the same order
        // as the reads in DeserializeFrom.
        Buffer.AddItem((int)this.TypeData.Type).AddItem(this.RelatedPoint.X).AddItem(this.RelatedPoint.Y).AddItem(this.RelatedShipID);
    }
    public static FlockOrder DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
		// Fields are read back in exactly the order SerializeTo wrote them, and the type goes
		// through the private constructor so TypeData is looked up again.
		FlockOrderType type = (FlockOrderType)InputBuffer.ReadInt32();
		ZenmevelPoint relatedPoint = new ZenmevelPoint();
		relatedPoint.X = InputBuffer.ReadInt32();
		relatedPoint.Y = InputBuffer.ReadInt32();
		int relatedShipID = InputBuffer.ReadInt32();

		FlockOrder result = new FlockOrder(type, relatedPoint, relatedShipID);
        return result;
    }

    public bool GetIsValid( Flock flock )
    {
        // Without a lead ship the order is invalid, whatever its type.
        Ship leadShip = flock.GetLeadShip();
        if (leadShip == null) return false;

        switch (this.TypeData.Type)
        {
            case FlockOrderType.Move:
                // Under buddy behaviour, if the buddy ship still exists and the
                // Mat.VeryBasicWrongRange measure from it to the target exceeds 400, the target
                // jumps to the buddy's current location. This happens before the proximity check
                // below, which then tests against the new point.
                if (flock.CalculateFlockBehavior() == FlockBehaviorType.Buddy)
                {
                    if (flock.AIRelatedShipID >= 0)
                    {
                        Ship otherShip = World.Instance.CurrentCombat.GetShipByID(flock.AIRelatedShipID);
                        if (otherShip != null)
                        {
                            ZenmevelPoint theirLoc = ZenmevelPoint.FromUnityVector2(otherShip.WorldLocation);
                            if (Mat.VeryBasicWrongRange(theirLoc, this.RelatedPoint) > 400)
                            {
                                this.RelatedPoint = theirLoc;
                            }
                        }
                    }
                }

                // Unless the flock exempts its move orders, a move counts as finished once ships
                // reach the point. A flock that stays in motion checks only its lead ship;
                // otherwise every ship must be in position. When no checked ship is off position,
                // the order is invalid.
                if (!flock.GetMoveOrdersAreNeverInvalidatedByProximity())
                {
                    bool isSomeoneFarFromItIsLoc = false;
                    if (flock.GetShouldStayInMotion())
                        isSomeoneFarFromItIsLoc = !leadShip.GetIsInOrderedPosition(this);
                    else
                    {
                        for (int i = 0; i < flock.Ships.Count; i++) if (!flock.Ships[i].GetIsInOrderedPosition(this))
                        {
                            isSomeoneFarFromItIsLoc = true;
                            break;
                        }
                    }
                    if (!isSomeoneFarFromItIsLoc)
                        return false;
                }
                break;
            case FlockOrderType.Attack:
                // An attack order lapses when the target no longer exists, is cloaking, or is no
                // longer hostile to the lead ship's side.
                Ship target = Combat.GetShipByID(this.RelatedShipID);
                if (target == null)
                    return false;

                if (target.CloakingType == CloakingType.Cloaking)
                    return false;

                if (!leadShip.Side.GetIsHostileTowards(target.Side))
                    return false;
                break;
        }

        // Types with no case here, such as None, count as valid whenever a lead ship exists.
        return true;
    }

    public delegate void ProcessorDelegate( FlockOrder Item );
}
