/*
 * Holds one integer sample stamped with the month it was recorded in. It is serialized as two
 * 32-bit values, Value then SolarMonth, and DeserializeFrom must read them back in that same
 * order.
 */
using System;
using UnityEngine;

public class HistoricalDataPoint
{
    public int SolarMonth;
    public int Value;

    /// <summary>
    /// The constructor is private, so instances come only from Create or DeserializeFrom.
    /// </summary>
    private HistoricalDataPoint() { }
    public static HistoricalDataPoint Create( int Value )
    {
        HistoricalDataPoint toReturn = new HistoricalDataPoint();
        toReturn.Value = Value;
        // Rounds the world's current SolarMonths to the nearest whole month, so 12.6 becomes 13.
        toReturn.SolarMonth = Mathf.RoundToInt( World.Instance.SolarMonths );
        return toReturn;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( this.Value ).AddItem( this.SolarMonth );
    }
    public static HistoricalDataPoint DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        HistoricalDataPoint toReturn = new HistoricalDataPoint();
        toReturn.Value = InputBuffer.ReadInt32();
        toReturn.SolarMonth = InputBuffer.ReadInt32();
        // For data saved by world versions older than this one, the stored month is divided by 20
        // using integer division, so a stored 250 becomes 12.
        if ( DeserializingWorldVersion < WorldSerializationVersion._99_DeserializeMonthsInHistorical )
            toReturn.SolarMonth = toReturn.SolarMonth / 20;

        return toReturn;
    }

    public delegate void ProcessorDelegate( HistoricalDataPoint Item );

}
