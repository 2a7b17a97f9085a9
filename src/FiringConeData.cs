/*
 * Maps each FiringCone value to a FiringConeData record through the static Lookup array, which
 * Initialize fills once, and GetData reads it by the enum's integer value. The cone width is
 * parsed from the enum name, so "_90" gives 90 degrees and loads the image "Ships/FiringCones/90".
 * Names without a leading underscore keep width 0 and get no image. GetData returns null for any
 * cone until Initialize has run.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

using System.Net.Sockets;

#region FiringConeExtensionMethods
public static class FiringConeExtensionMethods
{
   #region GetData
   public static FiringConeData GetData( this FiringCone Type )
   {
      return FiringConeData.Lookup[(int)Type];
   }
   #endregion
}
#endregion
#region FiringConeData
/// <summary>
/// Immutable (aside from post-load modding)
/// </summary>
public class FiringConeData
{
   public readonly FiringCone Type;
   public readonly int AngularWidthDegrees;
   public readonly GameImage Image;
   public FiringConeData( FiringCone Type )
   {
      this.Type = Type;
      string name = this.Type.ToString();
      if ( name.StartsWith( "_" ) )
         Int32.TryParse( name.Substring( 1 ), out AngularWidthDegrees );
      if ( AngularWidthDegrees > 0 )
         Image = Game.Instance.LoadImage( "Ships/FiringCones/" + AngularWidthDegrees, 300, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
   }

   public static FiringConeData[] Lookup = new FiringConeData[(int)FiringCone.Length];

   #region Initialize
   static bool HasInitialized = false;
   #region Initialize
   public static void Initialize()
   {
      if ( HasInitialized )
         return;
      HasInitialized = true;

      for ( FiringCone type = FiringCone.Unlimited; type < FiringCone.Length; type++ )
         Lookup[(int)type] = new FiringConeData( type );
   }
   #endregion
   #region PreloadAllImages
   public void PreloadAllImages()
   {
   }
   #endregion
   #endregion
}
#endregion
