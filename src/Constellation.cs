/*
 * Holds one placed constellation in a combat: its central point, its radius, the ID of its central
 * ship, and the IDs of its turret and assigned flagship ships. It round-trips through a buffer,
 * with each ID list written as a count followed by the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


public class Constellation
{
    public delegate void ProcessorDelegate( Constellation Item );

    //instance values
    public ZenmevelPoint CentralPoint;
    public int OverallRadius;
    /// <summary>
    /// Starts at 1 and is overwritten by PlaceTemplate when the template's first node yields a
    /// ship.
    /// </summary>
    public int CentralShipID = 1;
    public readonly List<int> TurretIDs = new List<int>();
    public readonly List<int> AssignedFlagshipIDs = new List<int>();

    private Constellation()
    {
    }
    public static Constellation Create()
    {
        Constellation toReturn = new Constellation();

        return toReturn;
    }

    /// <summary>
    /// The fixed fields are written first in the order ship ID, X, Y, radius; each list is then
    /// written as a count followed by that many IDs. DeserializeFrom reads them back in exactly
    /// this order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( CentralShipID ).AddItem( CentralPoint.X )
                .AddItem( CentralPoint.Y ).AddItem( OverallRadius );
        Buffer.AddItem( TurretIDs.Count );
        for ( int i = 0; i < TurretIDs.Count; i++ )
            Buffer.AddItem( TurretIDs[i] );
        Buffer.AddItem( AssignedFlagshipIDs.Count );
        for ( int i = 0; i < AssignedFlagshipIDs.Count; i++ )
            Buffer.AddItem( AssignedFlagshipIDs[i] );
    }
    /// <summary>
    /// An empty list is read back as a count of 0 with no entries.
    /// </summary>
    public static Constellation DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        Constellation toReturn = new Constellation();
        toReturn.CentralShipID = InputBuffer.ReadInt32();
        toReturn.CentralPoint.X = InputBuffer.ReadInt32();
        toReturn.CentralPoint.Y = InputBuffer.ReadInt32();
        toReturn.OverallRadius = InputBuffer.ReadInt32();
        int numItems = InputBuffer.ReadInt32();
        for ( int i = 0; i < numItems; i++ )
            toReturn.TurretIDs.Add( InputBuffer.ReadInt32() );
        numItems = InputBuffer.ReadInt32();
        for ( int i = 0; i < numItems; i++ )
            toReturn.AssignedFlagshipIDs.Add( InputBuffer.ReadInt32() );
        return toReturn;
    }
}
