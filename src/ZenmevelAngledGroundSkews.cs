
/*
 * Holds four vertical skew amounts, one for each corner of a ground quad, and applies them to the
 * quad's vertices. Of the IZenmevelSkews methods, only SkewVertices acts, and the other three
 * leave their arguments unchanged. Equals compares all four skews.
 */
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

using System.Net.Sockets;

#region ZenmevelAngledGroundSkews
[ZenmevelDoNotSaveToFile] //since I don't support delta/deflate saving of skews anyway
public class ZenmevelAngledGroundSkews : IZenmevelSkews
{
   public int NWYSkew = 0;
   public int SWYSkew = 0;
   public int NEYSkew = 0;
   public int SEYSkew = 0;
   public ZenmevelAngledGroundSkews(int NWYSkew, int SWYSkew, int NEYSkew, int SEYSkew)
   {
      this.NWYSkew = NWYSkew;
      this.SWYSkew = SWYSkew;
      this.NEYSkew = NEYSkew;
      this.SEYSkew = SEYSkew;
   }
   public override bool Equals(object obj)
   {
      if (obj == null || !(obj is ZenmevelAngledGroundSkews))
         return false;
      ZenmevelAngledGroundSkews other = (ZenmevelAngledGroundSkews)obj;
      return ( this.NWYSkew == other.NWYSkew &&
               this.SWYSkew == other.SWYSkew &&
               this.NEYSkew == other.NEYSkew &&
               this.SEYSkew == other.SEYSkew );
   }
   public override int GetHashCode()
   {
      return base.GetHashCode();
   }
   public void CalculateSkews()
   {
   }
   public void SkewBoundingValues(ref float x, ref float y, ref float right, ref float bottom)
   {
   }
   public void SkewOffsetValues(ref int OffsetWest, ref int OffsetNorth, ref int OffsetEast, ref int OffsetSouth)
   {
   }
   /// <summary>
   /// Writes the corners in the order NW, SW, SE, NE. Unskewed they would be (0,height), (0,0),
   /// (width,0) and (width,height). Each skew lowers its corner's y and shifts x left, except SE,
   /// which shifts right. With width 100, height 50 and all skews 10, the result is (-10,40),
   /// (-10,-10), (110,-10) and (90,40). The array needs at least four elements.
   /// </summary>
   public void SkewVertices( ref Vector3[] vertices, float width, float height )
   {
      vertices[0].x = -NWYSkew; vertices[0].y = height - NWYSkew; vertices[0].z = 0;
      vertices[1].x = -SWYSkew; vertices[1].y = -SWYSkew; vertices[1].z = 0;
      vertices[2].x = 0 + width + SEYSkew; vertices[2].y = -SEYSkew; vertices[2].z = 0;
      vertices[3].x = 0 + width - NEYSkew; vertices[3].y = height - NEYSkew; vertices[3].z = 0;
   }
}
#endregion
