/*
 * Represents a ship modifier that lasts a set number of turns, along with its save format: the
 * modifier's int value followed by the remaining turns. Streams from older world versions store a
 * float duration, which is converted to turns on load.
 */
using UnityEngine;

public class TemporaryShipModifierEntry
{
    public ShipModifierType Modifier;
    public int RemainingTurns;

    private TemporaryShipModifierEntry() { }
    /// <summary>
    /// The only way to build an entry outside deserialization. The duration is stored as given,
    /// with no check for zero or negative values.
    /// </summary>
    public static TemporaryShipModifierEntry CreateWithTurnDuration(ShipModifierType Modifier, int DurationInTurns)
    {
        TemporaryShipModifierEntry toReturn = new TemporaryShipModifierEntry();
        toReturn.Modifier = Modifier;
        toReturn.RemainingTurns = DurationInTurns;

        return toReturn;
    }
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // The order must match DeserializeFrom: modifier first, then turns.
        Buffer.AddItem((int)Modifier)
            .AddItem(RemainingTurns);
    }
    public static TemporaryShipModifierEntry DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        TemporaryShipModifierEntry toReturn = new TemporaryShipModifierEntry();

        toReturn.Modifier = (ShipModifierType)InputBuffer.ReadInt32();
        // Streams from world versions below 13 hold a float here. It is divided by 2.5 and rounded
        // up, so 6.0 becomes 2.4 and then 3 turns, while 5.0 becomes exactly 2.
        if ( (int)DeserializingWorldVersion < 13 )
            toReturn.RemainingTurns = Mathf.CeilToInt( InputBuffer.ReadFloat() / 2.5f );
        else
            toReturn.RemainingTurns = InputBuffer.ReadInt32();

        return toReturn;
    }
}
