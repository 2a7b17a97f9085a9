/*
 * Maps each WeaponRange value to a WeaponRangeData record through the static Lookup array, which
 * Initialize fills once from None up to Length. GetData reads it by the enum's integer value and
 * returns null before Initialize. Range is parsed from the enum name, so "_500" gives 500. A name
 * without a leading underscore gives 0.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

using System.Net.Sockets;

#region WeaponRangeExtensionMethods
public static class WeaponRangeExtensionMethods
{
   #region GetData
   public static WeaponRangeData GetData( this WeaponRange Type )
   {
      return WeaponRangeData.Lookup[(int)Type];
   }
   #endregion
}
#endregion
#region WeaponRangeData
/// <summary>
/// Immutable (aside from post-load modding)
/// </summary>
public class WeaponRangeData
{
   public readonly WeaponRange Type;
   /// <summary>
   /// For most, this is equal to the Type. For ShortRange, though, it's arbitrarily set by the modder.
   /// </summary>
   public readonly int Range;
   public WeaponRangeData( WeaponRange Type )
   {
      this.Type = Type;
      string name = this.Type.ToString();
      if ( name.StartsWith( "_" ) )
         Int32.TryParse( name.Substring( 1 ), out Range );
   }

   public static WeaponRangeData[] Lookup = new WeaponRangeData[(int)WeaponRange.Length];
   #region Initialize
   static bool HasInitialized = false;
   #region Initialize
   public static void Initialize()
   {
      if ( HasInitialized )
         return;
      HasInitialized = true;

      // The loop starts at None, so None also gets a record. Its Range comes from its name, as for
      // every other value.
      for ( WeaponRange type = WeaponRange.None; type < WeaponRange.Length; type++ )
         Lookup[(int)type] = new WeaponRangeData( type );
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
