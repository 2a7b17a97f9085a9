// Stand-in for the Vectrosity line renderer's static Vector class (used global, as src uses it): sets the
// colours, widths and activity kept on a VectorLine and rebuilds its mesh; it draws nothing itself.
using System;
using UnityEngine;

public static class Vector
{
    public static bool UseOrthographicCamera = false;

    public static void SetCamera( bool useOrtho )
    {
        UseOrthographicCamera = useOrtho;
    }

    public static void DrawLine( VectorLine line )
    {
        if ( line == null || !line.active )
            return;
        line.BuildMesh();
    }

    public static void Active( VectorLine line, bool active )
    {
        if ( line == null )
            return;
        line.active = active;
        if ( !active )
            line.mesh.Clear();
    }

    public static void DestroyLine( ref VectorLine line )
    {
        if ( line == null )
            return;
        line.mesh.Clear();
        line.mesh = null;
        line = null;
    }

    public static void UpdateLineColors( VectorLine line )
    {
        if ( line == null || line.mesh == null )
            return;
        if ( line.mesh.vertices == null || line.mesh.vertices.Length != line.SegmentCount * 4 )
            return; // no quads built yet; DrawLine builds them with the colours
        line.ApplyColors();
    }

    public static void SetColorForLine( VectorLine line, int index, Color color, bool updateNow )
    {
        line.lineColors[index] = color;
        if ( updateNow )
            UpdateLineColors( line );
    }

    public static void SetHalfThicknessOfLine( VectorLine line, int index, float halfThickness )
    {
        line.lineWidths[index] = halfThickness * 2f;
    }
}
