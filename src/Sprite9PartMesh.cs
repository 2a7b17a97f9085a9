/*
 * Builds and updates a Unity mesh of nine quads that stretches a bordered texture to any size:
 * corners keep their pixel size, edges stretch along one axis and the centre along both. The
 * constructor fixes the triangle layout once, and each SetFromDefinition call then rewrites
 * colours, UVs and vertex positions from a Sprite9PartMeshDefinition. Panels are numbered 0 to 8
 * from the bottom-left, row by row upward. Each panel owns four consecutive vertices, so panel i
 * uses slots 4i to 4i+3.
 */
using UnityEngine;

public class Sprite9PartMesh
{
	public Mesh mesh;

	protected int[] faces = new int[9 * 6]; //Six indices being set per item

	protected Vector3[] vertices = new Vector3[9 * 4]; //Four points each for the nine panels
	protected Vector2[] uvs = new Vector2[9 * 4]; //Four uvs each for the nine panels
	protected Color[] colors = new Color[9 * 4]; //four colors each for the nine panels
	/// <summary>
	/// Cache of the colour last written; it starts black so the white set in the constructor is
	/// actually applied.
	/// </summary>
	private Color lastColor = Color.black;

	public Sprite9PartMesh()
	{
		mesh = new Mesh();
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.normals = new Vector3[9 * 4];


		// Each quad becomes triangles (0,3,1) and (3,2,1) over its corners top-left, bottom-left,
		// bottom-right and top-right; for panel 2 that gives indices 8,11,9,11,10,9.
		for(int i = 0; i < 9; i++)
		{
			faces[i * 6 + 0] = i * 4 + 0;
			faces[i * 6 + 1] = i * 4 + 3;
			faces[i * 6 + 2] = i * 4 + 1;
			faces[i * 6 + 3] = i * 4 + 3;
			faces[i * 6 + 4] = i * 4 + 2;
			faces[i * 6 + 5] = i * 4 + 1;
		}

		mesh.triangles = faces;
		mesh.Optimize();
		this.SetColor(ColorMath.White);
	}

	private void SetColor(Color Diffuse)
	{
		// Skips rewriting the whole colour array when the colour has not changed.
		if(Diffuse == lastColor)
		{
			return;
		}

		lastColor = Diffuse;

		for(int i = 0; i < colors.Length; i++)
			colors[i] = Diffuse;
		mesh.colors = colors;
	}

	public void SetFromDefinition(Sprite9PartMeshDefinition Def, Color Diffuse, float X, float Y, int Width, int Height)
	{
		if(Def.Image == null) return;
		// An unloaded texture has no width or height for the UV maths, so loading is queued and
		// the mesh keeps its previous shape until a later call finds the texture ready.
		if(Def.Image.Texture == null)
		{
			Def.Image.QueueForLoading();
			return;
		}

		SetColor(Diffuse);

		SetUVs(Def);
		CalcVertices(Def, X, Y, Width, Height);
	}

	/// <summary>
	/// UV v grows upward from 0 at the texture's bottom, matching the bottom-first panel order.
	/// With a 64-pixel-wide texture and 8-pixel left and right borders, the columns span 0 to
	/// 0.125, 0.125 to 0.875 and 0.875 to 1.
	/// </summary>
	private void SetUVs(Sprite9PartMeshDefinition Def)
	{
		//Start with the 'bottom' row of squares
		SetUVForIndex(0, 0f, UVXFromX(Def.BorderLeft, Def), UVYFromY(0f, Def), UVYFromY(Def.BorderBottom, Def));
		SetUVForIndex(1, UVXFromX(Def.BorderLeft, Def), UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), UVYFromY(0f, Def), UVYFromY(Def.BorderBottom, Def));
		SetUVForIndex(2, UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1f, UVYFromY(0f, Def), UVYFromY(Def.BorderBottom, Def));

		//'Middle' row
		SetUVForIndex(3, 0f, UVXFromX(Def.BorderLeft, Def), UVYFromY(Def.BorderBottom, Def), UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));
		SetUVForIndex(4, UVXFromX(Def.BorderLeft, Def), UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), UVYFromY(Def.BorderBottom, Def), UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));
		SetUVForIndex(5, UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1f, UVYFromY(Def.BorderBottom, Def), UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));

		//And then the 'top'
		SetUVForIndex(6, 0f, UVXFromX(Def.BorderLeft, Def), UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def), UVYFromY(Def.Image.Texture.height, Def));
		SetUVForIndex(7, UVXFromX(Def.BorderLeft, Def), UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def), UVYFromY(Def.Image.Texture.height, Def));
		SetUVForIndex(8, UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1f, UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def), UVYFromY(Def.Image.Texture.height, Def));
		
		mesh.uv = uvs;
	}

	private void SetUVForIndex(int Index, float XStart, float XEnd, float YStart, float YEnd)
	{
		// Corner order matches SetVertexesForIndex, so slot 0 gets the top-left UV and slot 2 the
		// bottom-right, keeping the texture upright.
		uvs[Index * 4 + 0].x = XStart;
		uvs[Index * 4 + 0].y = YEnd;
		uvs[Index * 4 + 1].x = XStart;
		uvs[Index * 4 + 1].y = YStart;
		uvs[Index * 4 + 2].x = XEnd;
		uvs[Index * 4 + 2].y = YStart;
		uvs[Index * 4 + 3].x = XEnd;
		uvs[Index * 4 + 3].y = YEnd;
	}

	private void CalcVertices(Sprite9PartMeshDefinition Def, float X, float Y, int Width, int Height)
	{
		// Padding moves the whole grid in from X and Y and is taken off the middle size, while
		// borders keep their full pixel size. For example, Width 100 with 8-pixel borders and
		// 2-pixel side padding leaves a middle of 80 that starts at X+10.
		X += Def.PaddingLeft;
		Y += Def.PaddingBottom;

		int middleWidth = Width - Def.BorderLeft - Def.BorderRight - Def.PaddingLeft - Def.PaddingRight;
		// If borders and padding exceed the requested size, the middle collapses to zero and the
		// corners still draw at full size, so the result is larger than requested.
		if(middleWidth < 0) middleWidth = 0;

		int middleHeight = Height - Def.BorderTop-Def.BorderBottom - Def.PaddingTop - Def.PaddingBottom;
		if(middleHeight < 0) middleHeight = 0;

		SetVertexesForIndex(0, X, Def.BorderLeft, Y, Def.BorderBottom);
		SetVertexesForIndex(1, X + Def.BorderLeft, middleWidth, Y, Def.BorderBottom);
		SetVertexesForIndex(2, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y, Def.BorderBottom);

		SetVertexesForIndex(3, X, Def.BorderLeft, Y + Def.BorderBottom, middleHeight);
		SetVertexesForIndex(4, X + Def.BorderLeft, middleWidth, Y + Def.BorderBottom, middleHeight);
		SetVertexesForIndex(5, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y + Def.BorderBottom, middleHeight);

		SetVertexesForIndex(6, X, Def.BorderLeft, Y + Def.BorderBottom + middleHeight, Def.BorderTop);
		SetVertexesForIndex(7, X + Def.BorderLeft, middleWidth, Y + Def.BorderBottom + middleHeight, Def.BorderTop);
		SetVertexesForIndex(8, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y + Def.BorderBottom + middleHeight, Def.BorderTop);

		mesh.vertices = vertices;
		// Bounds follow the moved vertices so Unity's culling sees the mesh's new extent.
		mesh.RecalculateBounds();
	}

	private void SetVertexesForIndex(int Index, float X, float Width, float Y, float Height)
	{
		vertices[Index * 4 + 0] = new Vector3(X, Y + Height, 0);
		vertices[Index * 4 + 1] = new Vector3(X, Y, 0);
		vertices[Index * 4 + 2] = new Vector3(X + Width, Y, 0);
		vertices[Index * 4 + 3] = new Vector3(X + Width, Y + Height, 0); 
	}

	private float UVXFromX(float SpriteX, Sprite9PartMeshDefinition Def)
	{
		// Converts a pixel coordinate to a 0-to-1 texture coordinate by dividing by the texture
		// width; 16 on a 64-wide texture gives 0.25.
		return SpriteX / Def.Image.Texture.width;
	}

	private float UVYFromY(float SpriteY, Sprite9PartMeshDefinition Def)
	{
		return SpriteY / Def.Image.Texture.height;
	}
}
