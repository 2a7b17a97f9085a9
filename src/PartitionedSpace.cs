using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Uniform grid over the combat area; each object keeps its own list of partitions so it can be
/// moved between cells incrementally.
/// </summary>
public class PartitionedSpace
{
    public class Partition
    {
        public int RowIndex;
        public int ColumnIndex;

        public List<Ship> Ships = new List<Ship>();
        public List<Shot> Shots = new List<Shot>();
        public List<Debris> Debris = new List<Debris>();
        public Partition( int RowIndex, int ColumnIndex )
        {
            this.RowIndex = RowIndex;
            this.ColumnIndex = ColumnIndex;
        }

        public void DoForShips( Ship.ProcessorDelegate Processor )
        {
            for ( int i = 0; i < Ships.Count; i++ )
            {
                Processor( Ships[ i ] );
            }
        }
    }
    private const int WORLD_TO_PARTITION_SHIFT = 10;
    /// <summary>
    /// Must equal 1 &lt;&lt; WORLD_TO_PARTITION_SHIFT, because world offsets are turned into cell
    /// indices by shifting rather than dividing.
    /// </summary>
    private const int IndividualPartitionWorldSideLength = 1024;
    private const int OverallWorldSideLength = 65536;
    /// <summary>
    /// 65536 / 1024 = 64 cells per side.
    /// </summary>
    private const int OverallSideLengthInPartitions = 64;
    public static readonly ZenmevelRectangle OverallWorldAreaRectangle = ZenmevelRectangle.Create( Configuration.CombatCenter.X - ( OverallWorldSideLength / 2 ),
	                                                                                         Configuration.CombatCenter.Y - ( OverallWorldSideLength / 2 ),
                                                                                             OverallWorldSideLength * 2,
                                                                                             OverallWorldSideLength * 2 );
    /// <summary>
    /// Rows and cells are allocated lazily, the first time an object lands in them.
    /// </summary>
    public Partition[][] Partitions = new Partition[OverallSideLengthInPartitions][];

    //all shapes that overrun the boundaries of the map are placed in this special partition, so they get checked against everything anyway
    private Partition OuterArea = new Partition( -1, -1 );

    public PartitionedSpace()
    {
    }

    /// <summary>
    /// This tells you what partitions the ship lives in, and if it hasn't yet been removed or added to them, fixes that.
    /// 
    /// Note that this looks at the given radius, and if the object is far enough outside of the edge of the map, sticks it in the virtual last partition (neg 1, neg 1)
    /// </summary>
    public void UpdatePartitioningFor( List<Partition> PartitionList, ZenmevelPoint CenterPoint, int Radius, Ship ShipOrNull, Shot ShotOrNull, Debris DebrisOrNull )
    {
        // Without a player ship nothing is repartitioned, so PartitionList is left exactly as it
        // was.
        if ( World.Instance.CurrentCombat.PlayerShip == null )
            return;

        ZenmevelPoint C = CenterPoint;
        int R = Radius;

        //Find our corner coordinates for this ship
        ZenmevelRectangle TargetSpace;
        {
            // Offsets are relative to the rectangle's top-left corner, so an on-map coordinate is
            // non-negative and shifts to a cell index 0..63; for example an offset of 3000 gives
            // 3000 >> 10 = 2.
            TargetSpace.X = C.X - R - OverallWorldAreaRectangle.Left;
            TargetSpace.Y = C.Y - R - OverallWorldAreaRectangle.Top;
            TargetSpace.Width = R + R;//cover both the positive and negative side
            TargetSpace.Height = R + R;//cover both the positive and negative side
        }


        //Switch those corners to be partition-space coordinates, not world space coordinates
        int TargetSpace_ColumnIndex_Left = -1;
        int TargetSpace_ColumnIndex_Right = -1;
        int TargetSpace_RowIndex_Top = -1;
        int TargetSpace_RowIndex_Bottom = -1;
        {       TargetSpace_ColumnIndex_Left = TargetSpace.X >> WORLD_TO_PARTITION_SHIFT; //so very fast!  
                TargetSpace_ColumnIndex_Right = TargetSpace.Right >> WORLD_TO_PARTITION_SHIFT; //so very fast!  
                TargetSpace_RowIndex_Top = TargetSpace.Y >> WORLD_TO_PARTITION_SHIFT; //so very fast!  
                TargetSpace_RowIndex_Bottom = TargetSpace.Bottom >> WORLD_TO_PARTITION_SHIFT; //so very fast!  
        }


        //we need to put the ship or shot into the outer area partition, regardless, if it's all the way off the board
        bool AddToOuterArea = false;
        {
            // Any edge outside the grid is clamped to the nearest valid cell and also flags the
            // object for OuterArea, so it stays in the border cells and in the shared outer
            // partition.
            if (TargetSpace_ColumnIndex_Left < 0) { TargetSpace_ColumnIndex_Left = 0; AddToOuterArea = true;}
            else if (TargetSpace_ColumnIndex_Left >= OverallSideLengthInPartitions) { TargetSpace_ColumnIndex_Left = OverallSideLengthInPartitions-1; AddToOuterArea = true;}

            if (TargetSpace_ColumnIndex_Right < 0) { TargetSpace_ColumnIndex_Right = 0; AddToOuterArea = true;}
            else if (TargetSpace_ColumnIndex_Right >= OverallSideLengthInPartitions) { TargetSpace_ColumnIndex_Right = OverallSideLengthInPartitions-1; AddToOuterArea = true;}

            if (TargetSpace_RowIndex_Top < 0) { TargetSpace_RowIndex_Top = 0; AddToOuterArea = true;}
            else if (TargetSpace_RowIndex_Top >= OverallSideLengthInPartitions) { TargetSpace_RowIndex_Top = OverallSideLengthInPartitions-1; AddToOuterArea = true;}

            if (TargetSpace_RowIndex_Bottom < 0) { TargetSpace_RowIndex_Bottom = 0; AddToOuterArea = true;}
            else if (TargetSpace_RowIndex_Bottom >= OverallSideLengthInPartitions) { TargetSpace_RowIndex_Bottom = OverallSideLengthInPartitions-1; AddToOuterArea = true;}
        }

        //Now remove it from every partition it's already in that isn't in its new list
        for ( int i = PartitionList.Count - 1; i >= 0; i-- )
        {
            Partition P = PartitionList[ i ];
            if ( P == OuterArea )
            {
                if ( AddToOuterArea )
                    continue;
            }
            else
            {
                if (    TargetSpace_RowIndex_Top <= P.RowIndex &&
                        P.RowIndex <= TargetSpace_RowIndex_Bottom &&
                        TargetSpace_ColumnIndex_Left <= P.ColumnIndex &&
                        P.ColumnIndex <= TargetSpace_ColumnIndex_Right )
                    continue;
            }
            //otherwise, it no longer belongs there, so we need to remove it
            if ( ShipOrNull != null ) P.Ships.Remove( ShipOrNull );
            else if ( ShotOrNull != null ) P.Shots.Remove( ShotOrNull );
            else if ( DebrisOrNull != null ) P.Debris.Remove( DebrisOrNull );
            PartitionList.RemoveAt( i );
        }//end for loop

        // Contains keeps OuterArea from being added twice when the object was already there.
        if ( AddToOuterArea && !PartitionList.Contains( OuterArea ) )
        {
            PartitionList.Add( OuterArea );
            if ( ShipOrNull != null )  OuterArea.Ships.Add( ShipOrNull );
            else if ( ShotOrNull != null ) OuterArea.Shots.Add( ShotOrNull );
            else if ( DebrisOrNull != null ) OuterArea.Debris.Add( DebrisOrNull );
        }

        //Then go through and get the partitions that it should be in, and add it to all those
        for ( int TargetRow = TargetSpace_RowIndex_Top; TargetRow <= TargetSpace_RowIndex_Bottom; TargetRow++ )
        {
            for ( int TargetColumn = TargetSpace_ColumnIndex_Left; TargetColumn <= TargetSpace_ColumnIndex_Right; TargetColumn++ )
            {
                Partition[] thisRow = Partitions[ TargetRow ];
                if ( thisRow == null )
                    thisRow = Partitions[ TargetRow ] = new Partition[ OverallSideLengthInPartitions ];
                //at this point, thisRow cannot be null!
                Partition thisPartition = thisRow[ TargetColumn ];
                if ( thisPartition == null )
                    thisPartition = thisRow[ TargetColumn ] = new Partition( TargetRow, TargetColumn );
                //at this point, thisPartition cannot be null!
                if ( !PartitionList.Contains( thisPartition ) )
                {
                    PartitionList.Add( thisPartition );
                    if ( ShipOrNull != null ) thisPartition.Ships.Add( ShipOrNull );
                    else if ( ShotOrNull != null ) thisPartition.Shots.Add( ShotOrNull );
                    else if ( DebrisOrNull != null ) thisPartition.Debris.Add( DebrisOrNull );
                }
            }//end for loop on columns
        }//end for loop on rows
    }//end method
}
