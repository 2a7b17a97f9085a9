// Stand-in for the Vectrosity line renderer's VectorManager (used global, as src uses it): keeps the lines
// bound to objects for visibility control, each under an index handed out as a RefInt; it draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class VectorManager
{
    private static readonly List<VectorLine> lines = new List<VectorLine>();
    private static readonly List<Transform> transforms = new List<Transform>();
    private static readonly List<RefInt> objectNumbers = new List<RefInt>();

    public static void VisibilitySetup( Transform thisTransform, VectorLine line, out RefInt objectNumber )
    {
        objectNumber = new RefInt( lines.Count );
        lines.Add( line );
        transforms.Add( thisTransform );
        objectNumbers.Add( objectNumber );
    }

    /// <summary>
    /// Removes the entry; the entries after it move down one place and their RefInts follow.
    /// </summary>
    public static void VisibilityRemove( int objectNumber )
    {
        if ( objectNumber < 0 || objectNumber >= lines.Count )
            return;
        lines.RemoveAt( objectNumber );
        transforms.RemoveAt( objectNumber );
        objectNumbers.RemoveAt( objectNumber );
        for ( int i = objectNumber; i < objectNumbers.Count; i++ )
            objectNumbers[i].i = i;
    }

    public static void DrawArrayLine2( int objectNumber )
    {
        if ( objectNumber < 0 || objectNumber >= lines.Count )
            return;
        Vector.DrawLine( lines[objectNumber] );
    }

    /// <summary>
    /// The bounds mesh only serves the engine's visibility callbacks, which no renderer raises here.
    /// </summary>
    public static void SetupBoundsMesh( GameObject obj, VectorLine line )
    {
    }
}
