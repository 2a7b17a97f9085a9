/*
 * Moves one decorative sprite around a node each frame. DoDecorationStep lazily calls
 * InitDecoration once, then pulses Scale between 0.5 and 1. It picks random destination offsets in
 * a ring of 90 to 110 units, or 45 to 55 when not around a dockable node. CurrentOffset is steered
 * toward the destination by turning at most MaxAngularVelocity per unit of time and slowing on
 * sharp turns. A stall timer forces a new destination when the sprite stops getting closer.
 */
using UnityEngine;
using System;
public class NonSimNodeDecoration {

  public Vector2 CurrentOffset;
  public Vector2 DestinationOffset;
  public Vector2 CurrentVector;
  public double CurrentAngleRadians;
  public float SecondsSinceGotCloserToDestination;
  public bool ScalingUp = false;
  /// <summary>
  /// Each instance starts at a random size between 0.5 and 1, shrinking first because ScalingUp
  /// starts false.
  /// </summary>
  public float Scale = Configuration.FrivolousRandom.NextFloat(0.5f, 1f);
  /// <summary>
  /// This is the scale change per unit of GameDeltaTime. At 1.0, a full swing from 0.5 to 1 takes
  /// 0.5 units.
  /// </summary>
  public float ScaleSpeed = Configuration.FrivolousRandom.NextFloat(0.8f, 1.4f);

  private double ClosestDistanceToDestinationSinceSet;
  public bool hasDoneDecorationStep = false;

  /// <summary>
  /// Does its setup once per instance: a random whole-degree heading from 0 to 359 and a starting
  /// offset anywhere within MaxDistance of the node.
  /// </summary>
  public void InitDecoration(bool IsAroundDockableNode) {
    int MinDistance = 90;
    int MaxDistance = 110;
    if ( !IsAroundDockableNode ) {
      MinDistance /= 2;
      MaxDistance /= 2;
    }

    if ( !hasDoneDecorationStep ) {
      hasDoneDecorationStep = true;
      this.CurrentAngleRadians = Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next( 0, 360 ) );
      this.CurrentOffset = ZenmevelPoint.ZeroZeroPoint.GetRandomPointWithinDistance( Configuration.PermanentRandom, 0, MaxDistance ).ToVector2();
    }

  }

  public void DoDecorationStep( float effectiveDeltaTime, float MaxVelocity, float MaxAngularVelocity, bool IsAroundDockableNode) {
    int MinDistance = 90;
    int MaxDistance = 110;
    if (!IsAroundDockableNode) {
      MinDistance /= 2;
      MaxDistance /= 2;
    }
    if ( !hasDoneDecorationStep ) {
      InitDecoration(IsAroundDockableNode);
    }

    // Scale uses Game.Instance.GameDeltaTime, not the effectiveDeltaTime passed in, and bounces
    // between 1 and 0.5 by flipping ScalingUp.
    if ( ScalingUp ) {
      this.Scale += Game.Instance.GameDeltaTime * this.ScaleSpeed;
      if(this.Scale >= 1) {
        this.Scale = 1;
        this.ScalingUp = false;
      }
    } else {
      this.Scale -= Game.Instance.GameDeltaTime * this.ScaleSpeed;
      if(this.Scale <= 0.5f) {
        this.Scale = 0.5f;
        this.ScalingUp = true;
      }
    }

    Vector2 DestinationPos = this.DestinationOffset;

    double MaxMove = MaxVelocity;
    double RangeOfMove = MaxMove * effectiveDeltaTime;

    double RemainingMove = CurrentOffset.GetDistanceTo( DestinationPos );

    // Caps destination re-rolls at 50 per call, so a frame whose move range exceeds every
    // candidate cannot loop forever.
    int Limiter = 50;
    // Picks a new destination when this frame's move would reach it, or after a full unit of time
    // without getting closer.
    while ( ( RangeOfMove >= RemainingMove || this.SecondsSinceGotCloserToDestination >= 1f ) && Limiter > 0 ) {
      Limiter--;
      DestinationPos = this.DestinationOffset = ZenmevelPoint.ZeroZeroPoint.GetRandomPointWithinDistance( Configuration.PermanentRandom, MinDistance, MaxDistance ).ToVector2();

      RemainingMove = CurrentOffset.GetDistanceTo( DestinationPos );
      this.ClosestDistanceToDestinationSinceSet = RemainingMove;
      this.SecondsSinceGotCloserToDestination = 0;
    }

    double FromX = this.CurrentOffset.x;
    double FromY = this.CurrentOffset.y;
    double IdealAngle = Mat.AngleBetweenPointsRadiansDouble( FromX, FromY, DestinationPos.x, DestinationPos.y );
    if ( this.CurrentAngleRadians < 0 ) {
      //this one is a special case, where this is the first frame
      this.CurrentAngleRadians = Mat.SetAngleAndEnsureWithinRange( IdealAngle, Math.PI * 2.0 );
    } else {
      //figure out which way we'd spin normally, since we want to only spin really in that direction
      double MaxAngle = Math.PI * 2.0;
      double ClockwiseDelta;
      // Clockwise here means increasing angle. For example, a current angle of 6.0 and an ideal of
      // 0.5 give a clockwise delta of about 0.78 and a counter-clockwise delta of 5.5, so the
      // sprite turns clockwise through the wrap.
      if ( this.CurrentAngleRadians <= IdealAngle )
        ClockwiseDelta = IdealAngle - this.CurrentAngleRadians;
      else //will automatically wraparound when we added in MaxAngle, then subtracted the CurrentAngleRadians
        ClockwiseDelta = MaxAngle - this.CurrentAngleRadians + IdealAngle;
      double CounterClockwiseDelta;
      if ( this.CurrentAngleRadians >= IdealAngle )
        CounterClockwiseDelta = this.CurrentAngleRadians - IdealAngle;
      else
        CounterClockwiseDelta = this.CurrentAngleRadians + ( MaxAngle - IdealAngle );

      //figure out if we want to go clockwise
      bool GoClockwise;
      double SignedAngleDeltaRadians;
      if ( ClockwiseDelta <= CounterClockwiseDelta ) {
        GoClockwise = true;
        SignedAngleDeltaRadians = ClockwiseDelta;
      } else {
        GoClockwise = false;
        SignedAngleDeltaRadians = CounterClockwiseDelta;
      }

      //figure out how far we want to go
      double MaxAngle_Interval = MaxAngularVelocity * effectiveDeltaTime;
      double UsedRotateAmount = SignedAngleDeltaRadians;

      if ( UsedRotateAmount >= 0 ) {
        if ( UsedRotateAmount > MaxAngle_Interval )
          UsedRotateAmount = MaxAngle_Interval;
      } else {
        if ( -UsedRotateAmount > MaxAngle_Interval )
          UsedRotateAmount = -MaxAngle_Interval;
      }
      if ( !GoClockwise )
        UsedRotateAmount = -UsedRotateAmount;

      this.CurrentAngleRadians = Mat.SetAngleAndEnsureWithinRange( this.CurrentAngleRadians + UsedRotateAmount, Math.PI * 2.0 );

      //if we're attempting to make big corrections, slow down as we go
      double AbsoluteAngle = Math.Abs( SignedAngleDeltaRadians );
      double VelocityMultiplier;
      // Speed falls linearly from full at no angle error to half at a right angle or more; a
      // quarter-pi error gives 0.75.
      if ( AbsoluteAngle >= ( Math.PI / 2.0 ) ) {
        VelocityMultiplier = 0.5;
      } else if ( AbsoluteAngle <= 0 ) {
        VelocityMultiplier = 1.0;
      } else {
        VelocityMultiplier = 1f - ( 0.5 * ( AbsoluteAngle / ( Math.PI / 2.0 ) ) );
      }

      RangeOfMove *= VelocityMultiplier;
    }

    // Movement follows the current heading, not the straight line to the destination, so the path
    // curves while the sprite turns.
    double DeltaX = Math.Cos( this.CurrentAngleRadians ) * RangeOfMove;
    double DeltaY = Math.Sin( this.CurrentAngleRadians ) * RangeOfMove;

    this.CurrentOffset.x = this.CurrentOffset.x + ( float ) DeltaX;
    this.CurrentOffset.y = this.CurrentOffset.y + ( float ) DeltaY;

    double newDistance = CurrentOffset.GetDistanceTo( DestinationPos );
    // Tracks the best distance since the destination was set. The timer grows only while no new
    // best is reached, and it feeds the re-roll test above.
    if ( newDistance >= this.ClosestDistanceToDestinationSinceSet )
      this.SecondsSinceGotCloserToDestination += effectiveDeltaTime;
    else {
      this.SecondsSinceGotCloserToDestination = 0;
      this.ClosestDistanceToDestinationSinceSet = newDistance;
    }
  }


}//NonSimNodeDecoration
