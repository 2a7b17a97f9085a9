/*
 * Defines VectorPoints, a VectorLine subtype with six constructors. They take 2D or 3D point
 * arrays with no color, per-point colors or a single color, and pass each set to the matching base
 * constructor with true as the first argument.
 */
using System;
using UnityEngine;

public class VectorPoints : VectorLine
{
    /// <summary>
    /// None of the constructors adds logic of its own; each forwards its arguments unchanged after
    /// the leading true.
    /// </summary>
    public VectorPoints( String name, Vector2[] points, float width )
        : base( true, name, points, width )
    {
    }
    public VectorPoints( string name, Vector2[] points, Color[] colors, float width )
        : base( true, name, points, colors, width )
    {
    }
    public VectorPoints( string name, Vector2[] points, Color color, float width )
        : base( true, name, points, color, width )
    {
    }
    public VectorPoints( string name, Vector3[] points, float width )
        : base( true, name, points, width )
    {
    }
    public VectorPoints( string name, Vector3[] points, Color[] colors, float width )
        : base( true, name, points, colors, width )
    {
    }
    public VectorPoints( string name, Vector3[] points, Color color, float width )
        : base( true, name, points, color, width )
    {
    }
}
