/*
 * A mutable value type holding two doubles. It compares by exact value through Equals, == and !=,
 * and prints as "(X,Y)".
 */
using System.Numerics;

using UnityEngine;

using System.Net.Sockets;

#region ZenmevelDoublePoint
public struct ZenmevelDoublePoint
{
   public double X;
   public double Y;
   public static ZenmevelDoublePoint Create(double X, double Y)
   {
      ZenmevelDoublePoint toReturn;
      toReturn.X = X;
      toReturn.Y = Y;
      return toReturn;
   }
   public override bool Equals(object obj)
   {
      if (obj == null || !(obj is ZenmevelDoublePoint))
         return false;
      ZenmevelDoublePoint other = (ZenmevelDoublePoint)obj;
      return ( this.X == other.X &&
               this.Y == other.Y );
   }
   public override int GetHashCode()
   {
      return base.GetHashCode();
   }
   public static bool operator ==(ZenmevelDoublePoint one, ZenmevelDoublePoint other)
   {
      return one.X == other.X && one.Y == other.Y;
   }
   public static bool operator !=(ZenmevelDoublePoint one, ZenmevelDoublePoint other)
   {
      return
         one.X != other.X ||
         one.Y != other.Y;
   }
   /// <summary>
   /// The height is halved by an arithmetic shift, so 7 adds 3 and -7 adds -4. Y is changed in
   /// place on the variable the method is called on, and that changed copy is returned.
   /// </summary>
   public ZenmevelDoublePoint CalculateCenterOfMass( int HeightToCenterOn )
   {
      Y += ( HeightToCenterOn >> 1 );
      return this;
   }

   public static ZenmevelDoublePoint ZeroZeroPoint = Create(0.0, 0.0);

   public override string ToString()
   {
      return "("+X.ToString()+","+Y.ToString()+")";
   }
}
#endregion
