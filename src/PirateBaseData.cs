/*
 * Holds a pirate base's race and spawn countdown, built by Create or DeserializeFrom and stored in
 * a buffer as an int then a float.
 */
using System;

public class PirateBaseData
{
    public RaceType Race;
    public float SecondsLeftUntilNextSpawn;

    /// <summary>
    /// Being private, instances come only from Create or DeserializeFrom.
    /// </summary>
    private PirateBaseData() { }

    public static PirateBaseData Create(RaceType Race)
    {
        return new PirateBaseData { Race = Race };
    }

    // UTILS ================================================================================================================
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // Race goes in as its integer value before the countdown, the same order DeserializeFrom
        // reads them back.
        Buffer.AddItem((int)Race)
            .AddItem(SecondsLeftUntilNextSpawn);
    }

    public static PirateBaseData DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        return new PirateBaseData
        {
            Race = (RaceType)InputBuffer.ReadInt32(),
            SecondsLeftUntilNextSpawn = InputBuffer.ReadFloat(),
        };
    }

    public delegate void ProcessorDelegate(PirateBaseData Item);
}
