/*
 * Builds and updates the four-vertex quad meshes used to draw one sprite, in three variants.
 * MeshNone maps the whole texture at the fixed size. MeshBasic adds flipping, an atlas cell from
 * BasicIndexer and optional skewed vertices. MeshExtended also tiles, scrolls and fades. All three
 * share the same vertices, uvs, colors and faces arrays, so each Set or Calc method rewrites those
 * arrays and then assigns them to its own mesh. Each Init method creates its mesh once and must
 * run before that mesh's Set or Calc methods, which dereference it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteObject
{
    /// <summary>
    /// Scroll offsets in pixels; SetUVsMeshExtended reduces values above the fixed size by whole
    /// widths or heights.
    /// </summary>
    public float ExtendedUVX, ExtendedUVY;

    public Mesh MeshNone = null;
    public Mesh MeshBasic = null;
    public Mesh MeshExtended = null;

    /// <summary>
    /// These start equal to the fixed size; a larger draw size makes SetUVsMeshExtended repeat the
    /// texture across the quad.
    /// </summary>
    public float ExtendedDrawWidth = 0;
    public float ExtendedDrawHeight = 0;
    public bool ExtendedFlipX = false;
    public bool ExtendedFlipY = false;
    public TileType ExtendedTileType = TileType.XY;
    public FadeType ExtendedFadeType = FadeType.None;

    public bool BasicFlipX = false;
    public bool BasicFlipY = false;
    public GameImageIndexer BasicIndexer = null;
    /// <summary>
    /// When set, this replaces the plain rectangle in both CalcSizeMeshBasic and
    /// CalcSizeMeshExtended.
    /// </summary>
    public IZenmevelSkews BasicSkews = null;

    /// <summary>
    /// Scratch arrays shared by all three meshes; a mesh only receives new values when one of its
    /// own methods assigns the arrays again.
    /// </summary>
    protected Vector3[] vertices = new Vector3[4];
    protected Vector2[] uvs = new Vector2[4];
    protected Color[] colors = new Color[4];
    protected int[] faces = new int[6];

    public static List<SpriteObject> AllSpriteObjects = new List<SpriteObject>();

    public int fixedWidth = 0;
    public int fixedHalfWidth = 0;
    public int fixedHeight = 0;
    public int fixedHalfHeight = 0;

    public SpriteObject(int FixedWidth, int FixedHalfWidth, int FixedHeight, int FixedHalfHeight)
    {
        this.fixedWidth = FixedWidth;
        this.fixedHalfWidth = FixedHalfWidth;
        this.fixedHeight = FixedHeight;
        this.fixedHalfHeight = FixedHalfHeight;

        this.ExtendedDrawWidth = this.fixedWidth;
        this.ExtendedDrawHeight = this.fixedHeight;

        // Two triangles, (0,3,1) and (3,2,1), over vertices placed by the CalcSize methods at v0
        // (0,H), v1 (0,0), v2 (W,0) and v3 (W,H).
        faces[0] = 0;
        faces[1] = 3;
        faces[2] = 1;
        faces[3] = 3;
        faces[4] = 2;
        faces[5] = 1;
    }

    public void InitMeshNone()
    {
        // Returns early, so repeated calls keep the existing mesh and its current UVs and
        // vertices.
        if (this.MeshNone != null)
            return;

        this.MeshNone = new Mesh();
        this.MeshNone.Clear();
        // Vertices are assigned before triangles so the indices 0 to 3 are in range; positions are
        // still zero here and are filled in by CalcSizeMeshNone.
        this.MeshNone.vertices = vertices;
        this.MeshNone.uv = uvs;
        this.MeshNone.triangles = faces;
        SetUVsMeshNone();

        this.MeshNone.Optimize();
        CalcSizeMeshNone();
    }

    public void InitMeshBasic()
    {
        if (this.MeshBasic != null)
            return;

        this.MeshBasic = new Mesh();
        this.MeshBasic.Clear();
        this.MeshBasic.vertices = vertices;
        this.MeshBasic.uv = uvs;
        this.MeshBasic.triangles = faces;
        SetUVsMeshBasic();

        this.MeshBasic.Optimize();
        CalcSizeMeshBasic();
    }

    public void InitMeshExtended()
    {
        if (this.MeshExtended != null)
            return;

        this.MeshExtended = new Mesh();
        this.MeshExtended.Clear();
        this.MeshExtended.vertices = vertices;
        this.MeshExtended.uv = uvs;
        this.MeshExtended.triangles = faces;
        SetUVsMeshExtended(ColorMath.White);

        this.MeshExtended.Optimize();
        CalcSizeMeshExtended();
    }


    /// <summary>
    /// Each vertex gets UVs matching its corner, with no flipping: v0 (0,1), v1 (0,0), v2 (1,0), v3
    /// (1,1).
    /// </summary>
    public void SetUVsMeshNone()
    {
        int BoundLeftAndBottom = 0;
        int BoundLeftAndTop = 1;
        int BoundRightAndTop = 2;
        int BoundRightAndBottom = 3;

        int BoundLeftAndBottomFlipY = 0;
        int BoundLeftAndTopFlipY = 1;
        int BoundRightAndTopFlipY = 2;
        int BoundRightAndBottomFlipY = 3;

        this.uvs[BoundLeftAndBottom].x = 0;
        this.uvs[BoundLeftAndBottomFlipY].y = 1;
        this.uvs[BoundLeftAndTop].x = 0;
        this.uvs[BoundLeftAndTopFlipY].y = 0;
        this.uvs[BoundRightAndTop].x = 1;
        this.uvs[BoundRightAndTopFlipY].y = 0;
        this.uvs[BoundRightAndBottom].x = 1;
        this.uvs[BoundRightAndBottomFlipY].y = 1;

        MeshNone.uv = uvs;
    }

    /// <summary>
    /// The colors array is shared, so this also overwrites whatever another mesh's method last
    /// wrote to it.
    /// </summary>
    public void SetColorMeshNone(Color Diffuse)
    {
        colors[0] = Diffuse;
        colors[1] = Diffuse;
        colors[2] = Diffuse;
        colors[3] = Diffuse;

        MeshNone.colors = colors;
    }

    public void CalcSizeMeshNone()
    {
        float NewWidth = this.fixedWidth;
        float NewHeight = this.fixedHeight;

        this.vertices[0].x = 0;
        this.vertices[0].y = NewHeight;
        this.vertices[0].z = 0;
        this.vertices[1].x = 0;
        this.vertices[1].y = 0;
        this.vertices[1].z = 0;
        this.vertices[2].x = NewWidth;
        this.vertices[2].y = 0;
        this.vertices[2].z = 0;
        this.vertices[3].x = NewWidth;
        this.vertices[3].y = NewHeight;
        this.vertices[3].z = 0;

        MeshNone.vertices = vertices;
        MeshNone.RecalculateBounds();
    }

    public void SetUVsMeshBasic()
    {
        int BoundLeftAndBottom,
            BoundLeftAndTop,
            BoundRightAndTop,
            BoundRightAndBottom,
            BoundLeftAndBottomFlipY,
            BoundLeftAndTopFlipY,
            BoundRightAndTopFlipY,
            BoundRightAndBottomFlipY;

        // Both branches use the same slot swap: FlipX exchanges indices 0 and 2 and indices 1 and
        // 3 for U, and FlipY does the same for V independently. With FlipX set, for example,
        // vertices 2 and 3 get U 0 and vertices 0 and 1 get U 1.
        if (this.BasicIndexer == null)
        {
            //calculate draw slots prior to flipping
            BoundLeftAndBottom = this.BasicFlipX ? 2 : 0;
            BoundLeftAndTop = this.BasicFlipX ? 3 : 1;
            BoundRightAndTop = this.BasicFlipX ? 0 : 2;
            BoundRightAndBottom = this.BasicFlipX ? 1 : 3;
            BoundLeftAndBottomFlipY = this.BasicFlipY ? 2 : 0;
            BoundLeftAndTopFlipY = this.BasicFlipY ? 3 : 1;
            BoundRightAndTopFlipY = this.BasicFlipY ? 0 : 2;
            BoundRightAndBottomFlipY = this.BasicFlipY ? 1 : 3;

            this.uvs[BoundLeftAndBottom].x = 0;
            this.uvs[BoundLeftAndBottomFlipY].y = 1;
            this.uvs[BoundLeftAndTop].x = 0;
            this.uvs[BoundLeftAndTopFlipY].y = 0;
            this.uvs[BoundRightAndTop].x = 1;
            this.uvs[BoundRightAndTopFlipY].y = 0;
            this.uvs[BoundRightAndBottom].x = 1;
            this.uvs[BoundRightAndBottomFlipY].y = 1;
        }
        else
        {
            //calculate draw slots prior to flipping
            BoundLeftAndBottom = this.BasicFlipX ? 2 : 0;
            BoundLeftAndTop = this.BasicFlipX ? 3 : 1;
            BoundRightAndTop = this.BasicFlipX ? 0 : 2;
            BoundRightAndBottom = this.BasicFlipX ? 1 : 3;
            BoundLeftAndBottomFlipY = this.BasicFlipY ? 2 : 0;
            BoundLeftAndTopFlipY = this.BasicFlipY ? 3 : 1;
            BoundRightAndTopFlipY = this.BasicFlipY ? 0 : 2;
            BoundRightAndBottomFlipY = this.BasicFlipY ? 1 : 3;

            // The cell rectangle in UV space is the index times the cell fraction; fractions of
            // 0.25 with IndexX 2 and IndexY 1 give U 0.5 to 0.75 and V 0.25 to 0.5.
            float WidthPercentage = this.BasicIndexer.Draw_WidthPercentage;
            float HeightPercentage = this.BasicIndexer.Draw_HeightPercentage;
            float TopLeftX = this.BasicIndexer.Draw_IndexX * WidthPercentage;
            float TopLeftY = this.BasicIndexer.Draw_IndexY * HeightPercentage;
            float BottomRightX = TopLeftX + WidthPercentage;
            float BottomRightY = TopLeftY + HeightPercentage;

            // TopLeftY fills the slots that take V 0 in the branch without an indexer, so the cell
            // keeps the same orientation as the full texture.
            uvs[BoundLeftAndBottom].x = TopLeftX;
            uvs[BoundLeftAndBottomFlipY].y = BottomRightY;
            uvs[BoundLeftAndTop].x = TopLeftX;
            uvs[BoundLeftAndTopFlipY].y = TopLeftY;
            uvs[BoundRightAndTop].x = BottomRightX;
            uvs[BoundRightAndTopFlipY].y = TopLeftY;
            uvs[BoundRightAndBottom].x = BottomRightX;
            uvs[BoundRightAndBottomFlipY].y = BottomRightY;
        }

        MeshBasic.uv = uvs;
    }

    public void SetColorMeshBasic(Color Diffuse)
    {
        colors[0] = Diffuse;
        colors[1] = Diffuse;
        colors[2] = Diffuse;
        colors[3] = Diffuse;

        MeshBasic.colors = colors;
    }

    public void CalcSizeMeshBasic()
    {
        float NewWidth = this.fixedWidth;
        float NewHeight = this.fixedHeight;
        // The skews write all four vertices themselves; otherwise the plain fixed-size rectangle
        // is used.
        if (BasicSkews != null)
            BasicSkews.SkewVertices(ref vertices, NewWidth, NewHeight);
        else
        {
            this.vertices[0].x = 0;
            this.vertices[0].y = NewHeight;
            this.vertices[0].z = 0;
            this.vertices[1].x = 0;
            this.vertices[1].y = 0;
            this.vertices[1].z = 0;
            this.vertices[2].x = NewWidth;
            this.vertices[2].y = 0;
            this.vertices[2].z = 0;
            this.vertices[3].x = NewWidth;
            this.vertices[3].y = NewHeight;
            this.vertices[3].z = 0;
        }

        MeshBasic.vertices = vertices;
        MeshBasic.RecalculateBounds();
    }


    public void SetUVsMeshExtended(Color Diffuse)
    {
        // Tile factors count how many texture repeats span the draw size; XY with
        // ExtendedDrawWidth 96 and fixedWidth 32 gives 3 across. Any TileType not listed leaves
        // both factors at 1.
        float AdjustedWidthPercent = 1;
        float AdjustedHeightPercent = 1;

        switch (ExtendedTileType)
        {
            case TileType.XY:
                if (this.ExtendedDrawWidth != fixedWidth)
                    AdjustedWidthPercent = this.ExtendedDrawWidth / fixedWidth;
                if (this.ExtendedDrawHeight != fixedHeight)
                    AdjustedHeightPercent = this.ExtendedDrawHeight / fixedHeight;

                break;
            case TileType.X:
                if (this.ExtendedDrawWidth != fixedWidth)
                    AdjustedWidthPercent = this.ExtendedDrawWidth / fixedWidth;
                break;
            case TileType.Y:
                if (this.ExtendedDrawHeight != fixedHeight)
                    AdjustedHeightPercent = this.ExtendedDrawHeight / fixedHeight;

                break;
        }

        // For example, 70 with width 32 becomes 6; a value exactly equal to the width stays as it
        // is and gets offset 1 below, and negative values are left unchanged.
        while (this.ExtendedUVX > fixedWidth)
        {
            this.ExtendedUVX -= fixedWidth;
        }

        while (this.ExtendedUVY > fixedHeight)
        {
            this.ExtendedUVY -= fixedHeight;
        }

        float UVOffsetX = 0;
        float UVOffsetY = 0;
        // U is offset from the right edge, so UVX 8 on width 32 gives (32-8)/32 = 0.75, while V
        // uses UVY divided by the height directly, so 8 on 32 gives 0.25.
        if (ExtendedUVX != 0)
        {
            if (ExtendedUVX == fixedWidth)
                UVOffsetX = 1;
            else
                UVOffsetX = (float)(fixedWidth - ExtendedUVX) / fixedWidth;
        }
        if (ExtendedUVY != 0)
        {
            if (ExtendedUVY == fixedHeight)
                UVOffsetY = 1;
            else
                UVOffsetY = ExtendedUVY / fixedHeight;
        }

        // Adding the offset to the far edge keeps the visible span the same length; a tile factor
        // of 1 with offset 0.75 spans U 0.75 to 1.75.
        AdjustedWidthPercent += UVOffsetX;
        AdjustedHeightPercent += UVOffsetY;


        int BoundLeftAndBottom = this.ExtendedFlipX ? 2 : 0;
        int BoundLeftAndTop = this.ExtendedFlipX ? 3 : 1;
        int BoundRightAndTop = this.ExtendedFlipX ? 0 : 2;
        int BoundRightAndBottom = this.ExtendedFlipX ? 1 : 3;

        int BoundLeftAndBottomFlipY = this.ExtendedFlipY ? 2 : 0;
        int BoundLeftAndTopFlipY = this.ExtendedFlipY ? 3 : 1;
        int BoundRightAndTopFlipY = this.ExtendedFlipY ? 0 : 2;
        int BoundRightAndBottomFlipY = this.ExtendedFlipY ? 1 : 3;
        // With an indexer, the start stays at the cell corner and the far edge is the cell
        // fraction times the tile factor, e.g. a 0.25 cell with factor 2 ends 0.5 past TopLeftX.
        if (BasicIndexer == null)
        {
            this.uvs[BoundLeftAndBottom].x = UVOffsetX;
            this.uvs[BoundLeftAndBottomFlipY].y = AdjustedHeightPercent;
            this.uvs[BoundLeftAndTop].x = UVOffsetX;
            this.uvs[BoundLeftAndTopFlipY].y = UVOffsetY;
            this.uvs[BoundRightAndTop].x = AdjustedWidthPercent;
            this.uvs[BoundRightAndTopFlipY].y = UVOffsetY;
            this.uvs[BoundRightAndBottom].x = AdjustedWidthPercent;
            this.uvs[BoundRightAndBottomFlipY].y = AdjustedHeightPercent;
        }
        else
        {
            float WidthPercentage = this.BasicIndexer.Draw_WidthPercentage;
            float HeightPercentage = this.BasicIndexer.Draw_HeightPercentage;
            float TopLeftX = this.BasicIndexer.Draw_IndexX * WidthPercentage;
            float TopLeftY = this.BasicIndexer.Draw_IndexY * HeightPercentage;
            float BottomRightX = TopLeftX + WidthPercentage * AdjustedWidthPercent;
            float BottomRightY = TopLeftY + HeightPercentage * AdjustedHeightPercent;

            uvs[BoundLeftAndBottom].x = TopLeftX;
            uvs[BoundLeftAndBottomFlipY].y = BottomRightY;
            uvs[BoundLeftAndTop].x = TopLeftX;
            uvs[BoundLeftAndTopFlipY].y = TopLeftY;
            uvs[BoundRightAndTop].x = BottomRightX;
            uvs[BoundRightAndTopFlipY].y = TopLeftY;
            uvs[BoundRightAndBottom].x = BottomRightX;
            uvs[BoundRightAndBottomFlipY].y = BottomRightY;
        }

        MeshExtended.uv = uvs;

        // FadeType.Top uses fixed indices, making vertices 0 and 3 (y = height in the unskewed
        // layout) transparent regardless of flipping. Any other fade type leaves the shared colors
        // array as last written.
        switch (ExtendedFadeType)
        {
            case FadeType.None:
                colors[BoundLeftAndBottom] = Diffuse;
                colors[BoundLeftAndTop] = Diffuse;
                colors[BoundRightAndTop] = Diffuse;
                colors[BoundRightAndBottom] = Diffuse;
                break;
            case FadeType.Top:
                colors[0] = ColorMath.Transparent;
                colors[1] = Diffuse;
                colors[2] = Diffuse;
                colors[3] = ColorMath.Transparent;
                break;
        }


        MeshExtended.colors = colors;

    }


    public void CalcSizeMeshExtended()
    {
        // Uses the draw size rather than the fixed size, so the quad grows to cover the tiled
        // area.
        float NewWidth = ExtendedDrawWidth;
        float NewHeight = ExtendedDrawHeight;

        if (BasicSkews != null)
            BasicSkews.SkewVertices(ref vertices, NewWidth, NewHeight);
        else
        {
            vertices[0].x = 0;
            vertices[0].y = NewHeight;
            vertices[0].z = 0;
            vertices[1].x = 0;
            vertices[1].y = 0;
            vertices[1].z = 0;
            vertices[2].x = NewWidth;
            vertices[2].y = 0;
            vertices[2].z = 0;
            vertices[3].x = NewWidth;
            vertices[3].y = NewHeight;
            vertices[3].z = 0;
        }

        MeshExtended.vertices = vertices;
        MeshExtended.RecalculateBounds();
    }

    /// <summary>
    /// Each mesh that was created is passed to Unity's Destroy; meshes never initialised are
    /// skipped.
    /// </summary>
    public void DestroyInternals()
    {
        if (this.MeshBasic != null)
        {
            GameObject.Destroy(this.MeshBasic);
        }
        if (this.MeshExtended != null)
        {
            GameObject.Destroy(this.MeshExtended);
        }
        if (this.MeshNone != null)
        {
            GameObject.Destroy(this.MeshNone);
        }
    }

}
