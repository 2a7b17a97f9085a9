/*
 * Holds the image and pixel measurements that Sprite9PartMesh uses to slice and lay out a
 * nine-part sprite. The constructor sets the borders, and Offsets and Padding set further values
 * and return the same instance so calls can be chained.
 */
using UnityEngine;

public class Sprite9PartMeshDefinition
{
	public Sprite9PartMeshDefinition(int BorderTop, int BorderLeft, int BorderRight, int BorderBottom)
	{
		this.BorderTop = BorderTop;
		this.BorderLeft = BorderLeft;
		this.BorderRight = BorderRight;
		this.BorderBottom = BorderBottom;
	}

	public Sprite9PartMeshDefinition Offsets(int OffsetX, int OffsetY)
	{
		this.OffsetX = OffsetX;
		this.OffsetY = OffsetY;
		return this;
	}

	/// <summary>
	/// Padding is in the same pixel units as the borders and takes its arguments in the
	/// constructor's order: top, left, right, bottom.
	/// </summary>
	public Sprite9PartMeshDefinition Padding(int PaddingTop, int PaddingLeft, int PaddingRight, int PaddingBottom)
	{
		this.PaddingTop = PaddingTop;
		this.PaddingLeft = PaddingLeft;
		this.PaddingRight = PaddingRight;
		this.PaddingBottom = PaddingBottom;
		return this;
	}

	public GameImage Image;
	public int BorderTop = 0;
	public int BorderLeft = 0;
	public int BorderRight = 0;
	public int BorderBottom = 0;
	public int OffsetX = 0;
	public int OffsetY = 0;
	public int PaddingTop = 0;
	public int PaddingLeft = 0;
	public int PaddingRight = 0;
	public int PaddingBottom = 0;
}
