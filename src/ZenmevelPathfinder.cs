using System;
using System.Collections.Generic;

/// <summary>
/// Breadth-first flood over an abstract graph; nodes are compared by reference, so each distinct
/// node object appears at most once.
/// </summary>
public abstract class ZenmevelPathfinder<N> where N : class {
    protected abstract int GetNeighborCount( N node );
    protected abstract N GetNeighborOfNodeByIndex( N node, int neighborIndex );
    protected abstract bool GetIsNodePassable( N node );

    /// <summary>
    /// Entry i holds nodes exactly i steps from the origin; inner lists are reused between calls
    /// and are emptied rather than removed, so trailing entries may stay empty.
    /// </summary>
    public readonly List<List<N>> LastWrittenDistanceFloodResult = new List<List<N>>();
    private readonly List<N> openList = new List<N>();


    protected ZenmevelPathfinder() {
    }

    protected void WriteDistanceFloodFor( N Origin, int Distance ) {
        for (int i = 0; i < LastWrittenDistanceFloodResult.Count; i++) {
            LastWrittenDistanceFloodResult[i].Clear();
        }
        if (Origin == null) return;
        openList.Clear();
        openList.Add( Origin );

        int distanceIndex = 0;
        int openListIndex = 0;

        // A negative Distance floods until no new nodes are found.
        while (Distance < 0 || distanceIndex <= Distance) {
            // Nodes added after this point belong to the next distance ring.
            int breakAfterHere = openList.Count;
            if (LastWrittenDistanceFloodResult.Count == distanceIndex)
                LastWrittenDistanceFloodResult.Add( new List<N>() );

            List<N> distanceList = LastWrittenDistanceFloodResult[distanceIndex];

            while (openListIndex < breakAfterHere) {
                N node = openList[openListIndex];
                distanceList.Add( node );

                if (distanceIndex == Distance) {
                    //no need to look at this one's neighbors, since it's outside the distance list we're going to use!
                } else {
                    //look at all of this one's neighbors, because it's within our distance still
                    if (GetIsNodePassable( node )) { //as long as it's passable--it'll contribute to the flood if it's an edge
                        int neighborCount = GetNeighborCount( node );
                        for (int i = 0; i < neighborCount; i++) {
                            N neighbor = GetNeighborOfNodeByIndex( node, i );
                            if (neighbor == null) continue;
                            // Linear search keeps each node at its first, shortest distance but
                            // makes the flood quadratic in the number of nodes reached.
                            if (openList.Contains( neighbor ))
                                continue;
                            openList.Add( neighbor );
                        }
                    }
                }
                openListIndex++;
            }
            distanceIndex++;
            if (openList.Count <= breakAfterHere)
                break; //we didn't add anything to the list, meaning that we return no more results, which we might as well do here
        }

        openList.Clear();
    }

}
