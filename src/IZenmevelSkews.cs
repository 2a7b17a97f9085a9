/*
 * Contract for skewing geometry in place: bounding values, a vertex array and four edge offsets
 * are all passed by ref and changed by the implementer, while CalculateSkews takes no arguments
 * and returns nothing.
 */
using UnityEngine;

public interface IZenmevelSkews
{
	void CalculateSkews();

	void SkewBoundingValues(ref float x, ref float y, ref float right, ref float bottom);

	void SkewVertices(ref Vector3[] vertices, float width, float height);

	void SkewOffsetValues(ref int OffsetWest, ref int OffsetNorth, ref int OffsetEast, ref int OffsetSouth);
}
