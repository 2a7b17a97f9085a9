/*
 * Runs a stream of decorative ships that cross the main menu horizontally. ProcessNonSimStep moves
 * every ship, drops those past the far edge and tops the shared static list back up to ten.
 * RenderAll sorts the list by Scale, then ID, so smaller ships draw first and larger ones draw
 * over them. Each new ship gets a random size, hue, image, speed, direction and row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything in this file is flavor text, old code, or base gameplay settings, so ##PGST
/// </summary>
public class MainMenuShipFlyby
{
   public const int DIST_OFFSCREEN = 300;
   public int ID;
   public float X;
   public float Y;
   public float XSpeed;
   public GameImage Image;
   public float Hue;
   public float Scale;
   public MainMenuShipFlyby()
   {
      ID = MAXID++;
      // Each size band has its own roll. A 2 in 100 roll gives 0.9–1.0. Otherwise a fresh roll
      // under 30 gives 0.6–0.8, and the rest get 0.1–0.5.
      if ( Configuration.PermanentRandom.Next( 0, 100 ) < 2 )
         Scale = Configuration.PermanentRandom.NextFloat( 0.9f, 1.0f );
      else if ( Configuration.PermanentRandom.Next( 0, 100 ) < 30 )
         Scale = Configuration.PermanentRandom.NextFloat( 0.6f, 0.8f );
      else
         Scale = Configuration.PermanentRandom.NextFloat( 0.1f, 0.5f );
      Hue = ValidHueShifts[Configuration.PermanentRandom.Next( 0, ValidHueShifts.Length )];
      Image = Game.mainMenuShipImages[Configuration.PermanentRandom.Next( 0, Game.mainMenuShipImages.Length )];
      XSpeed = Configuration.PermanentRandom.Next( 50, 700 ) * ( Configuration.PermanentRandom.NextBool() ? -1 : 1 );
      // A positive speed moves right, so the ship starts off the left edge by 300 times its scale.
      // A negative speed starts it the same distance past the right edge.
      if ( XSpeed > 0 )
         X = -300 * Scale;
      else
         X = Game.Instance.ActualWidth + ( 300 * Scale );
      Y = Configuration.PermanentRandom.Next( 80, Game.Instance.ActualHeight - 80 );
   }

   static float[] ValidHueShifts = new float[] { 0.35f, 0.20f, 0.1f, 0.75f, 0.99f, 0.65f, 0.45f, 0.85f, 0.55f };

   void Render(UnityRenderer R)
   {
      bool flipX = XSpeed > 0;

      R.NextHueShift = Hue;
      R.DrawImageScaled( Image, Mathf.RoundToInt( X ), Mathf.RoundToInt( Y ),
         ColorMath.White, ShaderType.HSV, 0f, 0f, this.Scale,
           flipX, false, true,
           DrawFrom.CenterScreen, AnchorLocation.Center, DrawLayer.PreGUI_ShipFlybysUnsorted );
   }
   #region static methods
   static List<MainMenuShipFlyby> flybys = new List<MainMenuShipFlyby>();
   public static int MAXID = 0;
   public static void ProcessNonSimStep()
   {
      MainMenuShipFlyby flyby;
      // The loop counts down so that RemoveAt does not shift an unvisited ship into the current
      // index.
      for ( int index = flybys.Count - 1 ; index >= 0; index-- )
      {
         flyby = flybys[index];
         // Speed is multiplied by Scale, so small ships look more distant and slower. A speed of
         // 400 at scale 0.5 moves 200 units per second of delta time.
         flyby.X += flyby.XSpeed * flyby.Scale * Game.Instance.GameDeltaTime;
         if ( flyby.XSpeed > 0 )
         {
            if ( flyby.X >= Game.Instance.ActualWidth + DIST_OFFSCREEN )
               flybys.RemoveAt( index );
         }
         else
         {
            if ( flyby.X <= -300 )
               flybys.RemoveAt( index );
         }
      }
      while ( flybys.Count < 10 )
         flybys.Add( new MainMenuShipFlyby() );
   }

   public static void RenderAll(UnityRenderer R)
   {
      flybys.Sort( ( Left, Right ) =>
      {
         int val = Left.Scale.CompareTo( Right.Scale );
         if ( val == 0 )
            return Left.ID.CompareTo( Right.ID );
         else
            return val;
      } );
      for ( int index = 0; index < flybys.Count; index++ )
         flybys[index].Render( R );
   }
   #endregion


   
}
