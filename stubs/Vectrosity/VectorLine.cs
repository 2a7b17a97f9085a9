// Stand-in for the Vectrosity line renderer's VectorLine (used global, as src uses it): keeps the line's
// points, colours and widths and fills its mesh with one quad per segment; it draws nothing itself.
// LineType and Joins are the project's own enums in src.
using System;
using UnityEngine;

/// <summary>
/// Every constructor passes through Setup, which sizes the per-segment width and colour arrays from
/// SegmentCount once, so the point arrays must keep their length afterwards. BuildMesh lays each
/// quad out flat at z 0, dropping the z of Vector3 points, and then calls ApplyColors to paint it.
/// </summary>
public class VectorLine
{
    public string name;
    public Vector2[] points2;
    public Vector3[] points3;
    public Color[] lineColors;
    public float lineWidth;
    public float[] lineWidths;
    public LineType lineType;
    public bool isPoints;
    public bool active = true;
    public Mesh mesh;

    public VectorLine( string name, Vector2[] points, Color color, float width, LineType lineType )
    {
        this.lineType = lineType;
        Setup( false, name, points, null, null, color, width );
    }

    public VectorLine( bool isPoints, string name, Vector2[] points, float width )
    {
        Setup( isPoints, name, points, null, null, Color.white, width );
    }

    public VectorLine( bool isPoints, string name, Vector2[] points, Color[] colors, float width )
    {
        Setup( isPoints, name, points, null, colors, Color.white, width );
    }

    public VectorLine( bool isPoints, string name, Vector2[] points, Color color, float width )
    {
        Setup( isPoints, name, points, null, null, color, width );
    }

    public VectorLine( bool isPoints, string name, Vector3[] points, float width )
    {
        Setup( isPoints, name, null, points, null, Color.white, width );
    }

    public VectorLine( bool isPoints, string name, Vector3[] points, Color[] colors, float width )
    {
        Setup( isPoints, name, null, points, colors, Color.white, width );
    }

    public VectorLine( bool isPoints, string name, Vector3[] points, Color color, float width )
    {
        Setup( isPoints, name, null, points, null, color, width );
    }

    private void Setup( bool isPoints, string name, Vector2[] points2, Vector3[] points3, Color[] colors, Color color, float width )
    {
        this.isPoints = isPoints;
        this.name = name;
        this.points2 = points2;
        this.points3 = points3;
        this.lineWidth = width;
        int segments = SegmentCount;
        this.lineWidths = new float[segments];
        for ( int i = 0; i < segments; i++ )
            this.lineWidths[i] = width;
        this.lineColors = new Color[segments];
        for ( int i = 0; i < segments; i++ )
            this.lineColors[i] = ( colors != null && i < colors.Length ) ? colors[i] : color;
        this.mesh = new Mesh();
        this.mesh.name = name;
    }

    public int PointCount
    {
        get { return points2 != null ? points2.Length : ( points3 != null ? points3.Length : 0 ); }
    }

    /// <summary>
    /// Points draw one square each, discrete lines one segment per pair of points, continuous lines
    /// one segment between each point and the next.
    /// </summary>
    public int SegmentCount
    {
        get
        {
            int count = PointCount;
            if ( isPoints )
                return count;
            if ( lineType == LineType.Discrete )
                return count / 2;
            return count > 0 ? count - 1 : 0;
        }
    }

    public Vector2 GetPoint( int index )
    {
        if ( points2 != null )
            return points2[index];
        return new Vector2( points3[index].x, points3[index].y );
    }

    /// <summary>
    /// Rebuilds the mesh: one quad per segment, as wide as the segment's width, in the segment's colour.
    /// </summary>
    public void BuildMesh()
    {
        int segments = SegmentCount;
        Vector3[] vertices = new Vector3[segments * 4];
        int[] triangles = new int[segments * 6];
        for ( int s = 0; s < segments; s++ )
        {
            Vector2 a, b;
            if ( isPoints )
            {
                a = GetPoint( s );
                b = a;
            }
            else if ( lineType == LineType.Discrete )
            {
                a = GetPoint( s * 2 );
                b = GetPoint( s * 2 + 1 );
            }
            else
            {
                a = GetPoint( s );
                b = GetPoint( s + 1 );
            }
            float half = lineWidths[s] / 2f;
            Vector2 dir = b - a;
            float length = Mathf.Sqrt( dir.x * dir.x + dir.y * dir.y );
            Vector2 across = length > 0 ? new Vector2( -dir.y / length * half, dir.x / length * half ) : new Vector2( 0, half );
            Vector2 along = length > 0 ? Vector2.zero : new Vector2( half, 0 );
            vertices[s * 4] = new Vector3( a.x - along.x + across.x, a.y + across.y, 0 );
            vertices[s * 4 + 1] = new Vector3( b.x + along.x + across.x, b.y + across.y, 0 );
            vertices[s * 4 + 2] = new Vector3( b.x + along.x - across.x, b.y - across.y, 0 );
            vertices[s * 4 + 3] = new Vector3( a.x - along.x - across.x, a.y - across.y, 0 );
            triangles[s * 6] = s * 4;
            triangles[s * 6 + 1] = s * 4 + 1;
            triangles[s * 6 + 2] = s * 4 + 2;
            triangles[s * 6 + 3] = s * 4 + 2;
            triangles[s * 6 + 4] = s * 4 + 3;
            triangles[s * 6 + 5] = s * 4;
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        ApplyColors();
    }

    /// <summary>
    /// Gives every vertex of a segment's quad that segment's colour.
    /// </summary>
    public void ApplyColors()
    {
        int segments = SegmentCount;
        Color[] colors = new Color[segments * 4];
        for ( int s = 0; s < segments; s++ )
            for ( int v = 0; v < 4; v++ )
                colors[s * 4 + v] = lineColors[s];
        mesh.colors = colors;
    }
}
