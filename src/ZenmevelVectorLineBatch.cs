/*
 * Collects screen-space line segments into one VectorLine and draws them in a single call. The
 * calls follow a fixed order: Create registers the batch in the static lineBatches list,
 * StartDefiningVectors allocates room for a given number of lines, AddVector fills them one at a
 * time, and EndAddingVectors pushes the colours and draws. Clear destroys the line and resets the
 * tracked bounds. MinX and MaxY hold the leftmost X and highest flipped Y added since the last
 * Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZenmevelVectorLineBatch
{
    #region data

    public VectorLine vectorsObject = null;
    /// <summary>
    /// Number of lines written since the last StartDefiningVectors; line k occupies points 2k and
    /// 2k+1.
    /// </summary>
    private int numberOfVectorsAlreadyDefined = 0;
    public DrawLayer DrawLayer = DrawLayer.BottommostHiddenJunkUnsorted;

    /// <summary>
    /// MinX starts at 100000 and MaxY at 0 so that the first AddVector replaces both; Clear
    /// restores these starting values.
    /// </summary>
    public int MinX = 100000;
    public int MaxY = 0;
    public int OffsetX = 0;
    public int OffsetY = 0;

    /// <summary>
    /// The constructor adds every batch it creates to this list; Clear does not remove it.
    /// </summary>
    public static List<ZenmevelVectorLineBatch> lineBatches = new List<ZenmevelVectorLineBatch>();

    private ZenmevelVectorLineBatch( DrawLayer DrawLayer )
    {
        this.DrawLayer = DrawLayer;
        lineBatches.Add( this );
    }
    #endregion

    public static ZenmevelVectorLineBatch Create( DrawLayer DrawLayer )
    {
        return new ZenmevelVectorLineBatch( DrawLayer );
    }

    public bool AddVector( int X1, int Y1, int X2, int Y2, float HalfThickness, Color DiffuseColor, DrawIn DrawIn )
    {
        return AddVector( X1, Y1, X2, Y2, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, false );
    }
    bool AddVector( int X1, int Y1, int X2, int Y2, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, bool IsImmuneToOverallRotationsWithoutColorization )
    {
        if( DrawIn == DrawIn.GameUnits )
        {
            // Only screen units are accepted; game units throw before anything is written.
            throw new Exception( "AddVector does not support drawing in GameUnits right now; need to work out how Y-flipping works there, since normally the vector stuff wants to start from the bottom of the screen not the top." );
        }
        
        // Flips Y so callers can pass top-left coordinates while the line points count from the
        // bottom: a height of 1080 turns Y 100 into 980.
        Y1 = Game.Instance.ActualHeight - Y1;
        Y2 = Game.Instance.ActualHeight - Y2;
        int LineStart = this.numberOfVectorsAlreadyDefined * 2;
        // Capacity check: StartDefiningVectors(3) gives 6 points, so the fourth line, starting at
        // point 6, throws. StartDefiningVectors must have run first, because vectorsObject is null
        // until then.
        if( LineStart + 1 >= this.vectorsObject.points2.Length )
        {
            throw new Exception( "AddVector:insufficient point array size! ReinitializeVectors was not called with a high enough number of lines." );
        }

        this.vectorsObject.points2[ LineStart ].x = X1;
        this.vectorsObject.points2[ LineStart ].y = Y1;
        this.vectorsObject.points2[ LineStart + 1 ].x = X2;
        this.vectorsObject.points2[ LineStart + 1 ].y = Y2;
        Vector.SetColorForLine( this.vectorsObject, this.numberOfVectorsAlreadyDefined, DiffuseColor, false );
        Vector.SetHalfThicknessOfLine( this.vectorsObject, this.numberOfVectorsAlreadyDefined, HalfThickness );
        this.numberOfVectorsAlreadyDefined += 1;

        // The bounds use the flipped Y values and build up across StartDefiningVectors calls until
        // Clear resets them.
        if (X1 < MinX) MinX = X1;
        if (X2 < MinX) MinX = X2;
        if (Y1 > MaxY) MaxY = Y1;
        if (Y2 > MaxY) MaxY = Y2;

        return true;
    }

    public bool GetHasVectorsDefined()
    {
        return this.numberOfVectorsAlreadyDefined > 0;
    }

    public void Clear()
    {
        if( this.vectorsObject != null )
        {
            Vector.DestroyLine( ref this.vectorsObject );
            this.vectorsObject = null;
        }
        MinX = 100000;
        MaxY = 0;
    }

    /// <summary>
    /// Specify the number of lines, and this takes care of the vector points. No lines defined to begin with,
    /// or, you may have a non-deterministic number of lines, in which case depending on your worst case scenario
    /// you otherwise may not be able to call us.
    /// </summary>
    /// <param name="ExpectedNumberOfLines"></param>
    public void StartDefiningVectors( int ExpectedNumberOfLines )
    {
        Vector2[] ExpectedNumberOfPoints = new Vector2[ ExpectedNumberOfLines * 2 ];
        for( int i = 0; i < ExpectedNumberOfPoints.Length; i++ )
        {
            ExpectedNumberOfPoints[ i ] = new Vector2( 0, 0 );
        }

        // The Discrete type makes each point pair its own segment. White and 5 are starting
        // values; AddVector sets each line's own colour and half-thickness.
        this.vectorsObject = new VectorLine( "ZenmevelVectorLineBatch.vectorsObject", ExpectedNumberOfPoints
                                             , ColorMath.White, 5, LineType.Discrete );
        this.numberOfVectorsAlreadyDefined = 0;
    }

    /// <summary>
    /// All done; this locks us and draws us for real
    /// </summary>
    public void EndAddingVectors()
    {
        // The per-line colours set in AddVector are pushed to the line before it is drawn.
        Vector.UpdateLineColors( this.vectorsObject );
        Vector.DrawLine( this.vectorsObject );
    }

    public void MoveAllPointsBy( int X, int Y )
    {
        // Stores the offsets, replacing any earlier values rather than adding to them.
        this.OffsetX = X;
        this.OffsetY = Y;
    }
}
