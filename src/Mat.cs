using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// This contains many math helper functions, and is meant to be a kind of catch-all "mat" helper with things related to trigonometry.
/// </summary>
public static class Mat
{
	#region Angle Functions

	/// <summary>
	/// Returns the angle between two points in radians.
	/// </summary>
	public static double AngleBetweenPointsRadiansDouble( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		try {
			// Atan2 returns radians in the range -PI to PI, measured from the positive X axis,
			// with Y growing in whatever direction the caller's coordinates use.
			return System.Math.Atan2(P2.Y-P1.Y, P2.X-P1.X);
		}
		catch
		{
			return 0;
		}
	}
	public static double AngleBetweenPointsRadiansDouble( UnityEngine.Vector2 P1, UnityEngine.Vector2 P2 )
	{
		try {
			return System.Math.Atan2(P2.y-P1.y, P2.x-P1.x);
		}
		catch
		{
			return 0;
		}
	}
	/// <summary>
	/// Shifting P2 by P1 and then zeroing P1 leaves the same difference, so the result equals the
	/// plain overload's result.
	/// </summary>
	public static double AngleBetweenPointsRadiansDoubleAdjusted( float P1X, float P1Y, float P2X, float P2Y )
	{
		try
		{
			P2X = P2X - P1X;
			P2Y = P2Y - P1Y;
			P1X = 0;
			P1Y = 0;
			return System.Math.Atan2(P2Y-P1Y, P2X-P1X);
		}
		catch
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns the angle between two points in degrees.
	/// </summary>
    public static double AngleBetweenPointsDegreesDoubleNew( float P1X, float P1Y, float P2X, float P2Y )
    {
        return AngleBetweenPointsRadiansDoubleNew(P1X, P1Y, P2X, P2Y ) * ( 180d / PID );
    }
    /// <summary>
    /// Goes through single-precision Mathf.Atan2, so the result has float precision even though it
    /// is returned as double.
    /// </summary>
    public static double AngleBetweenPointsRadiansDoubleNew(float P1X, float P1Y, float P2X, float P2Y )
    {
        try {
            return Mathf.Atan2(P2Y-P1Y, P2X-P1X);
        }
        catch
        {
            return 0;
        }
    }

	/// <summary>
	/// Returns the angle between two points in Radians.
	/// </summary>
	public static double AngleBetweenPointsRadiansDouble( double P1X, double P1Y, double P2X, double P2Y )
	{
		try {
			return System.Math.Atan2(P2Y-P1Y, P2X-P1X);
		}
		catch
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns the angle between two points in degrees.
	/// </summary>
	public static double AngleBetweenPointsDegreesDouble( float P1X, float P1Y, float P2X, float P2Y )
	{
		// Casting the first argument picks the double overload for all four, so the float inputs
		// are widened before the subtraction.
		return AngleBetweenPointsRadiansDouble( ( double ) P1X, P1Y, P2X, P2Y ) * ( 180d / PID );
	}

	/// <summary>
	/// Returns the angle between two points in Degrees.
	/// </summary>
	public static double AngleBetweenPointsDegreesDouble( double P1X, double P1Y, double P2X, double P2Y )
	{
		return AngleBetweenPointsRadiansDouble( P1X, P1Y, P2X, P2Y ) * ( 180d / PID );
	}
    public static double AngleBetweenPointsDegreesDouble(ZenmevelPoint P1, ZenmevelPoint P2)
    {
        return AngleBetweenPointsRadiansDouble(P1.X, P1.Y, P2.X, P2.Y) * (180d / PID);
    }
    public static double AngleBetweenPointsDegreesDouble(UnityEngine.Vector2 P1, UnityEngine.Vector2 P2)
    {
        return AngleBetweenPointsRadiansDouble(P1.x, P1.y, P2.x, P2.y) * (180d / PID);
    }
	#endregion

	public static int FloatToPercent( float F )
	{
		return Mathf.RoundToInt( F * 100f );
	}

	#region Range Functions
	/// <summary>
	/// Faster than DistanceBetweenPoints... but not exactly the same. It only needs to check X and Y distance, WITHOUT doing a Sqrt.
	/// Because of lack of Sqrt, it can be used as a Max Range check, but NOT as a minimal range check.
	/// </summary>
	public static bool BasicRangeCheck( ZenmevelPoint P1, ZenmevelPoint P2, int Range )
	{
		// Axis-aligned box test: the X check returns early, so Y is only computed when X is
		// already within Range.
		int XDist = P1.X - P2.X;
		if ( XDist < 0 )
			XDist = -XDist;
		if ( XDist > Range ) return false;
		int YDist = P1.Y - P2.Y;
		if ( YDist < 0 )
			YDist = -YDist;
		return ( YDist <= Range );
	}
    public static bool BasicRangeCheck( int P1x, int P1y, int P2x, int P2y, int Range )
	{
		int XDist = P1x - P2x;
		if ( XDist < 0 )
			XDist = -XDist;
		if ( XDist > Range ) return false;
		int YDist = P1y - P2y;
		if ( YDist < 0 )
			YDist = -YDist;
		return ( YDist <= Range );
	}
	/// <summary>
	/// Returns the larger of the two axis distances (Chebyshev distance), which is never more than
	/// the true distance and at most about 1.41 times less.
	/// </summary>
	public static int VeryBasicWrongRange( int P1X, int P1Y, int P2X, int P2Y )
	{
		int XDist = P1X - P2X;
		if ( XDist < 0 )
			XDist = -XDist;

		int YDist = P1Y - P2Y;
		if ( YDist < 0 )
			YDist = -YDist;

		if ( XDist > YDist ) return XDist; else return YDist;
	}
	public static int VeryBasicWrongRange( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		int XDist = P1.X - P2.X;
		if ( XDist < 0 )
			XDist = -XDist;

		int YDist = P1.Y - P2.Y;
		if ( YDist < 0 )
			YDist = -YDist;

		if ( XDist > YDist ) return XDist; else return YDist;
	}

	public static float VeryBasicWrongRange( Vector2 P1, Vector2 P2 )
	{
		float XDist = P1.x - P2.x;
		if ( XDist < 0 )
			XDist = -XDist;

		float YDist = P1.y - P2.y;
		if ( YDist < 0 )
			YDist = -YDist;

		if ( XDist > YDist ) return XDist; else return YDist;
	}

	/// <summary>
	/// Sum of the axis distances, never less than the true distance; for example (0,0) to (3,4)
	/// gives 7 where the true distance is 5.
	/// </summary>
	public static int ManhattanDistance( int P1X, int P1Y, int P2X, int P2Y )
	{
		int XDist = P1X - P2X;
		if ( XDist < 0 )
			XDist = -XDist;
		int YDist = P1Y - P2Y;
		if ( YDist < 0 )
			YDist = -YDist;
		return XDist + YDist;
	}

	public static int ManhattanDistance( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		int XDist = P1.X - P2.X;
		if ( XDist < 0 )
			XDist = -XDist;
		int YDist = P1.Y - P2.Y;
		if ( YDist < 0 )
			YDist = -YDist;
		return XDist + YDist;
	}
	
	/// <summary>
	/// This is very fast, as it needs no Sqrt.
	/// Return value is in some ways analogous with the actual distance between points,
	/// but this will be inaccurate when they're close.
	/// </summary>
	public static int ApproxDistanceBetweenPointsFast( Vector2 P1, Vector2 P2, int ShortcutsBeyond = -1 )
	{
		// Coordinates are rounded to ints first, so sub-unit offsets are lost before the
		// approximation runs.
		return ApproxDistanceBetweenPointsFast(
			Mathf.RoundToInt(P1.x),
			Mathf.RoundToInt(P1.y),
			Mathf.RoundToInt(P2.x),
			Mathf.RoundToInt(P2.y),
			ShortcutsBeyond
			);
	}
    public static int ApproxDistanceBetweenPointsFast( ZenmevelPoint P1, ZenmevelPoint P2, int ShortcutsBeyond = -1 )
	{
		int DeltaX = P1.X - P2.X;
		int DeltaY = P1.Y - P2.Y;
		if ( DeltaX < 0 )
			DeltaX = -DeltaX;
		if ( DeltaY < 0 )
			DeltaY = -DeltaY;
		// When either axis gap exceeds ShortcutsBeyond, the larger axis gap is returned instead; a
		// zero or negative value turns this shortcut off.
		if ( ShortcutsBeyond > 0 )
		{
			if ( DeltaX > ShortcutsBeyond || DeltaY > ShortcutsBeyond )
			{
				if ( DeltaX > DeltaY ) return DeltaX; else return DeltaY;
			}
		}
		// Long is used so that Max * 1007 cannot overflow for large int deltas.
		long Min, Max;
		if ( DeltaX < DeltaY )
		{
			Min = DeltaX;
			Max = DeltaY;
		}
		else
		{
			Min = DeltaY;
			Max = DeltaX;
		}
		// Fixed-point estimate scaled by 1024; for example, deltas (3,4) give 4*1007 + 3*441 -
		// 4*40 = 5191, and (5191 + 512) >> 10 = 5.
		long ApproxDist = ( Max * 1007 ) + ( Min * 441 );
		// The correction only applies when Max is less than 16 times Min, meaning the line is not
		// close to axis-aligned.
		if ( Max < ( Min << 4 ) )
			ApproxDist -= Max * 40;

		// add 512 for proper rounding
		int ToReturn = ( int )( ApproxDist + 512 >> 10 );
		if ( ToReturn < 0 )
			return -ToReturn;
		else
			return ToReturn;
	}
    public static int ApproxDistanceBetweenPointsFast( int P1x, int P1y, int P2x, int P2y, int ShortcutsBeyond )
	{
		int DeltaX = P1x - P2x;
		int DeltaY = P1y - P2y;
		if ( DeltaX < 0 )
			DeltaX = -DeltaX;
		if ( DeltaY < 0 )
			DeltaY = -DeltaY;
		if ( ShortcutsBeyond > 0 )
		{
			if ( DeltaX > ShortcutsBeyond || DeltaY > ShortcutsBeyond )
			{
				if ( DeltaX > DeltaY ) return DeltaX; else return DeltaY;
			}
		}
		long Min, Max;
		if ( DeltaX < DeltaY )
		{
			Min = DeltaX;
			Max = DeltaY;
		}
		else
		{
			Min = DeltaY;
			Max = DeltaX;
		}
		long ApproxDist = ( Max * 1007 ) + ( Min * 441 );
		if ( Max < ( Min << 4 ) )
			ApproxDist -= Max * 40;

		// add 512 for proper rounding
		int ToReturn = ( int )( ApproxDist + 512 >> 10 );
		if ( ToReturn < 0 )
			return -ToReturn;
		else
			return ToReturn;
	}

	public static int DistanceBetweenPoints( int P1X, int P1Y, int P2X, int P2Y )
	{
		int DeltaX = P2X - P1X;
		int DeltaY = P2Y - P1Y;
		// The squares are summed in long so that they cannot overflow int, but storing them in a
		// float loses precision above about 2^24.
		float B = ( long )DeltaX * DeltaX + ( long )DeltaY * DeltaY;
		int ToReturn = Mathf.RoundToInt(Mathf.Sqrt( Abs( B ) ));
		if ( ToReturn < 0 ) ToReturn = -ToReturn;
		return ToReturn;
	}
	public static int DistanceBetweenPoints( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		int DeltaX = P2.X - P1.X;
		int DeltaY = P2.Y - P1.Y;
		float B = ( long )DeltaX * DeltaX + ( long )DeltaY * DeltaY;
		int ToReturn = Mathf.RoundToInt(Mathf.Sqrt( Abs( B ) ));
		if ( ToReturn < 0 ) ToReturn = -ToReturn;
		return ToReturn;
	}
	public static double DistanceBetweenPointsD( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		int DeltaX = P2.X - P1.X;
		int DeltaY = P2.Y - P1.Y;
		return System.Math.Abs(System.Math.Sqrt( System.Math.Abs( ( long )DeltaX * DeltaX + ( long )DeltaY * DeltaY ) ) );
	}
	public static double DistanceBetweenPointsD( float P1X, float P1Y, float P2X, float P2Y )
	{
		float DeltaX = P2X - P1X;
		float DeltaY = P2Y - P1Y;
		return System.Math.Abs(System.Math.Sqrt( System.Math.Abs( ( double )DeltaX * DeltaX + ( double )DeltaY * DeltaY ) ) );
	}
	#endregion

	#region Intersection Functions
	public static ZenmevelPoint GetCenterOfRectangle( ZenmevelRectangle Rect )
	{
		// Integer division rounds half-widths down, so a width of 5 places the centre 2 units in
		// from X.
		return ZenmevelPoint.Create( Rect.X + ( Rect.Width / 2 ), Rect.Y + ( Rect.Height / 2 ) );
	}
	public static ZenmevelPoint GetCenterOfPoints( ZenmevelPoint P1, ZenmevelPoint P2 )
	{
		int MinX, MaxX;
		if ( P1.X > P2.X )
		{
			MinX = P2.X;
			MaxX = P1.X;
		}
		else
		{
			MinX = P1.X;
			MaxX = P2.X;
		}
		int MinY, MaxY;
		if ( P1.Y > P2.Y )
		{
			MinY = P2.Y;
			MaxY = P1.Y;
		}
		else
		{
			MinY = P1.Y;
			MaxY = P2.Y;
		}
		// Working from the min corner means the halves of non-negative spans round toward the
		// lower coordinate.
		return ZenmevelPoint.Create( MinX + ( ( MaxX - MinX ) / 2 ), MinY + ( ( MaxY - MinY ) / 2 ) );
	}
	/// <summary>
	/// Tests against the circle's bounding square, so corners outside the circle but inside the
	/// square still count as hits.
	/// </summary>
	public static bool RectIntersectsCircle( ZenmevelRectangle Rect, ZenmevelPoint CircleCenter, int CircleRadius )
	{
		int CircleDiameter = CircleRadius * 2;
		ZenmevelRectangle CircleRect = ZenmevelRectangle.Create( CircleCenter.X - CircleRadius, CircleCenter.Y - CircleRadius, CircleDiameter, CircleDiameter );
		if ( !Rect.IntersectsWith( CircleRect ) ) return false;
		return true;
	}

	/// <summary>
	/// Clips the segment's X extent to the rectangle, then checks whether the segment's Y range
	/// over that clipped extent overlaps the rectangle's Y range; the edges are inclusive.
	/// </summary>
	public static bool LineIntersectsRectangle( int RectangleMinX, int RectangleMinY, int RectangleWidth, int RectangleHeight, ZenmevelPoint LineStart, ZenmevelPoint LineEnd )
	{
		float LineMinX = LineStart.X;
        float LineMaxX = LineEnd.X;

        if(LineStart.X > LineEnd.X)
        {
            LineMinX = LineEnd.X;
			LineMaxX = LineStart.X;
        }

        // Find the intersection of the segment's and rectangle's x-projections

		int RectMaxX = RectangleMinX + RectangleWidth;
        if(LineMaxX > RectMaxX)
            LineMaxX = RectMaxX;

        if(LineMinX < RectangleMinX)
            LineMinX = RectangleMinX;

		if(LineMinX > LineMaxX) // If their projections do not intersect return false
            return false;

        // Find corresponding min and max Y for min and max X we found before

        float LineMinY = LineStart.Y;
        float LineMaxY = LineEnd.Y;

        float dx = LineEnd.X - LineStart.X;

        // For a vertical segment dx is zero, so the endpoint Ys are used as they stand.
        if(Mathf.Abs(dx) > 0.0f) // Avoid division by 0
		{
			float KnownA = (LineEnd.Y - LineStart.Y)/dx;
			float KnownB = LineStart.Y - KnownA * LineStart.X;
			LineMinY = KnownA * LineMinX + KnownB;
			LineMaxY = KnownA * LineMaxX + KnownB;
		}

        if(LineMinY > LineMaxY)
		{
			float Swapper = LineMaxY;
			LineMaxY = LineMinY;
			LineMinY = Swapper;
		}

        int RectMaxY = RectangleMinY + RectangleHeight;
        if(LineMaxY > RectMaxY)
            LineMaxY = RectMaxY;

        if(LineMinY < RectangleMinY)
            LineMinY = RectangleMinY;

        if(LineMinY > LineMaxY) // If their projections do not intersect return false
		{
			return false;
		}

        return true;
	}

	#endregion

	#region Conversion Functions
	public static double DegreesToRadiansD( double Degrees )
	{
		return Degrees * PIOver180D;
	}
	
	public static float RadiansToDegrees( float Radians )
	{
		// Dividing by PI/180 is the same as multiplying by 180/PI.
		return Radians / ( Mathf.PI / 180f );
	}
	#endregion
	
	public static bool IsPointEmpty( ZenmevelPoint P )
	{
		// The point (0,0) is treated as "empty", so a real position at the origin cannot be told
		// apart from an empty one.
		return P.X == 0 && P.Y == 0;
	}
	
	#region Trig Functions
	
	public static float Sin( float i ) {
		return Mathf.Sin(i);
	}

	public static ZenmevelPoint BringPointsTogether( ZenmevelPoint P, ZenmevelPoint CenterP, int MaxRange )
	{
		// Passing MaxRange as the shortcut means the far-away case uses the largest axis gap, so a
		// point may be pulled in even when its diagonal is only slightly past MaxRange.
		int Dist = Mat.ApproxDistanceBetweenPointsFast(CenterP, P, MaxRange);
		if ( Dist <= MaxRange ) return P;
		
		return Mat.GetPointOnLine(CenterP, P, MaxRange);
	}

	public static float Cos( float i ) {
		return Mathf.Cos(i);
	}
	
	
	
	public static float Asin(float F)
	{
		return Mathf.Asin (F);
	}
	public static float Atan(float F)
	{
		// Uses the identity atan(x) = asin(x / sqrt(1 + x*x)).
		return Asin(F / Mathf.Sqrt (1.0f + F * F));
	}
	/// <summary>
	/// The arguments are in the order (y, x), like Math.Atan2; the result lies between -PI and PI,
	/// and (0,0) gives 0.
	/// </summary>
	public static float Atan2(float F1, float F2)
	{
		if ( F2 == 0f && F1 == 0f ) return 0f;
		
		float ToReturn = 0;
		if ( F2 > 0.0f )
		{
			ToReturn = Atan( F1 / F2 );
		}
		else if ( F2 < 0.0f )
		{
			if ( F1 >= 0.0f )
				ToReturn = Mathf.PI - Atan( Abs( F1 / F2 ) );
			else
				ToReturn = -(Mathf.PI - Atan( Abs( F1 / F2 ) ));
		}
		else
		{
			// When x is 0, y >= 0 gives PI/2 and y < 0 gives -PI/2.
			ToReturn = ((F1 >= 0.0f) ? Mathf.PI : -Mathf.PI) / 2f;
		}
		
		return ToReturn;
	}
	#endregion
	


	public static float Abs( float F )
	{
		if ( F < 0 ) return -F;
		return F;
	}

	/// <summary>
	/// Despite its name, this returns the smallest common divisor greater than 1, or 0 when none is
	/// found below the smaller input; for example, (12, 18) gives 2.
	/// </summary>
	public static int LeastCommonDenominator( int Number1, int Number2 )
	{
		int d;
		// Divisors equal to the smaller input itself are never tested, so (4, 8) gives 0.
		int Max = Number1 > Number2 ? Number2 : Number1;
		for ( d = 2; d < Max; d++ )
		{
			if ( Number1 % d == 0 && Number2 % d == 0 )
			{
				break;
			}
		}
		if ( d >= Max ) return 0;
		return d;
	}
	
	/// <summary>
	/// Euclid's algorithm; for example, (48, 18) goes 48 % 18 = 12, then 18 % 12 = 6, then 12 % 6 =
	/// 0, and returns 6.
	/// </summary>
	public static int GreatestCommonDivisor( int Number1, int Number2 )
	{
		int CurrentNum2 = Number2;
		while ( CurrentNum2 != 0 )
		{
			int CurrentNum1Temp = Number1;
			int CurrentNum2Temp = CurrentNum2;
			int R = CurrentNum1Temp % CurrentNum2Temp; // A Mod B
			Number1 = CurrentNum2Temp; // B becomes A
			CurrentNum2 = R; //And the remainder becomes the new B
		}
		return Number1;
	}


	/// <summary>
	/// Returns a random point from a circle, so that the returned point will be between the provided distances.  The RNG is provided.
	/// </summary>
	public static ZenmevelPoint GetRandomPointFromCircleCenter( MersenneTwister Rand, ZenmevelPoint Center, int DistanceMin, int DistanceMax )
	{		
		// Angles come in whole degrees, and the returned distance follows the given RNG's Next
		// bounds.
		float DistanceAround = Rand.Next ( 0, 360 );
		int Distance = Rand.Next(DistanceMin, DistanceMax);
		int DeltaX = Mathf.RoundToInt(Distance * Mat.Cos ( Mathf.PI * DistanceAround / 180 ));
		int DeltaY = Mathf.RoundToInt(Distance * Mat.Sin ( Mathf.PI * DistanceAround / 180 ));
        return ZenmevelPoint.Create( Center.X + DeltaX, Center.Y + DeltaY );
	}
	public static ZenmevelPoint GetPointFromCircleCenterD( ZenmevelPoint Center, double DistanceFromCenter, double DegreesAngleFromCenter )
	{
		double DeltaX = DistanceFromCenter * System.Math.Cos( System.Math.PI * DegreesAngleFromCenter / 180 );
		double DeltaY = DistanceFromCenter * System.Math.Sin( System.Math.PI * DegreesAngleFromCenter / 180 );
        return ZenmevelPoint.Create( ( int )System.Math.Round( Center.X + DeltaX ), ( int )System.Math.Round( Center.Y + DeltaY ) );
	}
	public static Vector2 GetPointFromCircleCenterV( Vector2 Center, double DistanceFromCenter, double DegreesAngleFromCenter )
	{
		double DeltaX = DistanceFromCenter * System.Math.Cos( System.Math.PI * DegreesAngleFromCenter / 180 );
		double DeltaY = DistanceFromCenter * System.Math.Sin( System.Math.PI * DegreesAngleFromCenter / 180 );
        return new Vector2( ( float )( Center.x + DeltaX ), ( float )( Center.y + DeltaY ) );
	}

	/// <summary>
	/// Moves a point along the "StartingPoint"=>"EndingPoint" line a max amount specified by "Movement".  Used for moving a current point
	/// along a spline, or moving it to a specific destination without overcompensating.
	/// 
	/// EXAMPLE: float result = Mat.ClampMovement(0,10,0.5f);
	/// returns 0.5
	/// 
	/// EXAMPLE 2: float result = Mat.ClampMovement(0,10,12f);
	/// returns 10
	/// 
	/// EXAMPLE 3: float result = Mat.ClampMovement(5,-5,-20f);
	/// returns -10
	/// </summary>	
	public static float ClampMovement( float StartingPoint, float EndingPoint, float Movement )
	{
		// Returns a delta, not a position: it is Movement, or the remaining gap when Movement
		// would carry past EndingPoint.
		if ( StartingPoint == EndingPoint ) return 0f;
		
		// Only overshoot past the end is clamped; a Movement pointing away from EndingPoint is
		// returned unchanged.
		if (StartingPoint < EndingPoint)
		{
			// Step from A -> B
			float newX = StartingPoint + Movement;
			if (newX > EndingPoint)
			{
				return (EndingPoint - StartingPoint);
			}
		}
		else
		{
			// Step from B -> A  
			float newX = StartingPoint + Movement;
			if (newX < EndingPoint)
			{
				return (EndingPoint - StartingPoint);
			}
		}
		return Movement;
	}
	public static double ClampMovement( double StartingPoint, double EndingPoint, double Movement )
	{
		if ( StartingPoint == EndingPoint ) return 0f;	
		if (StartingPoint < EndingPoint)
		{
			// Step from A -> B
			double newX = StartingPoint + Movement;
			if (newX > EndingPoint)
			{
				return (EndingPoint - StartingPoint);
			}
		}
		else
		{
			// Step from B -> A  
			double newX = StartingPoint + Movement;
			if (newX < EndingPoint)
			{
				return (EndingPoint - StartingPoint);
			}
		}
		return Movement;
	}

	
	/// <summary>
	/// Returns a point along the Point1=>Point2 line.  DistanceFromPoint1ToPoint3 must be within or equal to the points' distance
	/// from each other or this will output a point further away than point2, in the same direction.  Be careful!
	/// This ensures the output is an 'int', which is to say that it snaps to a grid, and will output the same value for nearby points.
	/// </summary>
	public static ZenmevelPoint GetPointOnLine( ZenmevelPoint LinePoint1, ZenmevelPoint LinePoint2, int DistanceFromPoint1ToPoint2, int DistanceFromPoint1ToPoint3 )
	{
		// A zero length would divide by zero, so the start point is returned instead.
		if (DistanceFromPoint1ToPoint2 == 0) return LinePoint1;

		// Percent can exceed 1 or be negative, which places the result beyond Point2 or behind
		// Point1.
		float Percent = ( float )DistanceFromPoint1ToPoint3 / ( float )DistanceFromPoint1ToPoint2;
		
		int DeltaX = LinePoint2.X - LinePoint1.X;
		int DeltaY = LinePoint2.Y - LinePoint1.Y;
		
		int FinalX = Mathf.RoundToInt(Percent * DeltaX);
		int FinalY = Mathf.RoundToInt(Percent * DeltaY);
		return ZenmevelPoint.Create ( LinePoint1.X + FinalX, LinePoint1.Y + FinalY );
	}

	/// <summary>
	/// This is the more basic version of GetPointOnLine, which will get you a point the specified distance *from the start point*,
	/// continuing on the Point1=>Point2 line (even if that goes past or ends before Point2).
	/// This ensures the output is an 'int', which is to say that it snaps to a grid, and will output the same value for nearby points.
	/// </summary>
	public static ZenmevelPoint GetPointOnLine( ZenmevelPoint LinePoint1, ZenmevelPoint LinePoint2, int DistanceFromPoint1ToResult )
	{
		int DistBetweenP1AndP2 = DistanceBetweenPoints ( LinePoint1, LinePoint2 );
		return GetPointOnLine(LinePoint1, LinePoint2, DistBetweenP1AndP2, DistanceFromPoint1ToResult);
	}

	/// <summary>
	/// Given a point and a direction along a line (perpendicular to the line), this returns N points out from the line and centered around Point1=>Point2.  The distance step to go out is specified, as well
	/// as which direction is 'up' (if you swap Point1/Point2, this will return mirrored points)
	/// Note that this does NOT return Point1/Point2, just more after those points!
	/// </summary> 
	public static void GetPointsOnPerpendicularLine( ZenmevelPoint LinePoint1, ZenmevelPoint LinePoint2, int DistanceStep, int NumberOfPoints, List<ZenmevelPoint> ListToFill )
	{
		if ( NumberOfPoints <= 0 ) return;

		// The first point lies DistanceStep from LinePoint2, at 90 degrees to the line, with the
		// angle rounded to whole degrees.
		ZenmevelPoint Top = GetPointFromCircleCenterD(LinePoint2, DistanceStep, Mathf.RoundToInt((float)Mat.AngleBetweenPointsDegreesDouble(LinePoint1, LinePoint2) + 90));
		ListToFill.Add( Top );
		for ( int i = 1; i < NumberOfPoints; i++ )
		{
			// Points after the first alternate sides: i=1 gives -1 step, i=2 gives +2, i=3 gives
			// -2, and so on, all measured from LinePoint2.
			int DistanceToUse = ((i / 2) + 1 ) * DistanceStep;
			if ( ( i % 2 ) == 1 ) {
				DistanceToUse = -DistanceToUse;
			}
			// Each step is scaled along the LinePoint2-to-Top line, whose length is DistanceStep.
			ListToFill.Add(Mat.GetPointOnLine( LinePoint2, Top, DistanceStep, DistanceToUse ));
		}
	}	
	/// <summary>
	/// Pulls a value toward 1 by dividing its distance from 1; for example, (3, 2) gives 2 and
	/// (0.5, 2) gives 0.75.
	/// </summary>
	public static float AdjustSeverityAround1Float( float Value, float DivisorOfSeverity )
	{
		if ( Value > 1f )
		{
			Value--;
			Value /= DivisorOfSeverity;
			Value++;
		}
		else if ( Value < 1f )
		{
			Value--;
			Value /= DivisorOfSeverity;
			Value++;
		}
		return Value;
	}
	public static ZenmevelPoint ConvertDesiredScreenPointToParallaxPoint( float ParallaxFactorX, float ParallaxFactorY, int DesiredPositionXScreenUnits, int DesiredPositionYScreenUnits )
	{
		ZenmevelPoint ToReturn = new ZenmevelPoint();

		ToReturn.Y = Mathf.RoundToInt(DesiredPositionYScreenUnits * ParallaxFactorY);
		// This adds back the difference, so Y always ends up equal to DesiredPositionYScreenUnits
		// and only X is scaled.
		ToReturn.Y += ( DesiredPositionYScreenUnits - ToReturn.Y );
		ToReturn.X = Mathf.RoundToInt(DesiredPositionXScreenUnits * ParallaxFactorX);

		return ToReturn;
	}


	public static int RoundToMultiple(int num, int multiple)
	{
		if ( multiple == 0 ) return 0; // Can't perform a modulus of 0

		// misBehavior is the sign of multiple (1 or -1), used so that num rounds up toward the
		// next multiple of a positive multiple; for example, (7, 5) gives 10 and (10, 5) gives 10.
		int misBehavior = multiple / System.Math.Abs(multiple);
		if ( multiple > 0 && num < 0 ) return ( num / multiple ) * multiple;

		return ( ( num + multiple - misBehavior ) / multiple) * multiple;
	}

	public static FourDirection Opposite( FourDirection Dir )
	{
		switch ( Dir )
		{
			case FourDirection.North: return FourDirection.South;
			case FourDirection.South: return FourDirection.North;
			case FourDirection.East: return FourDirection.West;
			case FourDirection.West: return FourDirection.East;
		}
		// Anything that is not one of the four cardinal directions maps to the Length sentinel.
		return FourDirection.Length;
	}
	
	/// <summary>
	/// This takes and returns invalid 'Length' FourDirection types, upon which you obviously should not act.
	/// </summary>
	public static FourDirection OppositeIfVerticalOnly( FourDirection Dir )
	{
		switch ( Dir )
		{
			case FourDirection.North: return FourDirection.South;
			case FourDirection.South: return FourDirection.North;
		}
		//otherwise, return the same direction
		//(horizontal things are the same on both sides!)
		return Dir;
	}
	
	public static float LerpF(float from, float to, float value){
		if (value < 0.0f)
			return from;
		else if (value > 1.0f)
			return to;
		// Value is clamped to the range 0 to 1, so this never extrapolates, unlike
		// Mathf.LerpUnclamped.
		return (to - from) * value + from;
	}

	public static int LerpI(int from, int to, float value){
		if (value < 0.0f)
			return from;
		else if (value > 1.0f)
			return to;
		return Mathf.RoundToInt( (float)(to - from) * value + from);
	}

	public static ZenmevelPoint LerpZenmevelPoint(ZenmevelPoint from, ZenmevelPoint to, float value){
		return ZenmevelPoint.Create( LerpI(from.X, to.X, value), LerpI(from.Y, to.Y, value) );
	}

	public static bool GetAreVector2sAtLeastOneApart( Vector2 Left, Vector2 Right )
	{
		float Diff = System.Math.Abs( Left.x - Right.x );
		if ( Diff >= 1f ) return true;

		Diff = System.Math.Abs( Left.y - Right.y );
		if ( Diff >= 1f ) return true;

		return false;
	}

    /// <summary>
    /// Wraps an angle that is at most one angleCeiling out of range back into the range from 0 up to angleCeiling.
    /// I.e., 6.283185 is the maximum angle for an angleCeiling of 2 PI, so you shouldn't be passing high values unless the ceiling is set higher.
    /// </summary>
    public static double SetAngleAndEnsureWithinRange( double newAngle, double angleCeiling )
    {
        // Only a single ceiling is added or subtracted; inputs more than one ceiling out of range
        // stay out of range.
        double ToReturn = newAngle;

        // Handle negative overflow.
        if ( ToReturn < 0.0 )
            ToReturn += angleCeiling;

        // Handle positive overflow.
        if ( ToReturn >= angleCeiling )
            ToReturn -= angleCeiling;

        return ToReturn;
    }

	/// <summary>
	/// The loops handle any size of offset, and the result always lies from 0 up to, but not
	/// including, 360.
	/// </summary>
	public static float SafeAngleAddDegrees( float Angle, int AmountToAdd )
	{
		Angle += AmountToAdd;
		while ( Angle < 0f ) Angle += 360f;
		while ( Angle >= 360f ) Angle -= 360f;
		return Angle;
	}
	public static double SafeAngleAddDegrees( double Angle, double AmountToAdd )
	{
		Angle += AmountToAdd;
		while ( Angle < 0f ) Angle += 360d;
		while ( Angle >= 360f ) Angle -= 360d;
		return Angle;
	}
    /// <summary>
    /// Wraps using the float 2*PI, so the upper bound carries float precision even though the angle
    /// is a double.
    /// </summary>
    public static double SafeAngleAddRadians(double Angle, float AmountToAdd)
	{
		Angle += AmountToAdd;
		while ( Angle < 0f ) Angle += Mathf.PI * 2f;
		while ( Angle >= Mathf.PI * 2f ) Angle -= Mathf.PI * 2f;
		return Angle;
	}
	// Function to check if a given angle is between two other angles
	public static bool GetIsAngleBetweenOtherAnglesDegrees(float angle, float minAngle, float maxAngle) {
		// If the range is normal (e.g., 0 to 180)
		if (minAngle <= maxAngle) {
			// Both bounds are inclusive; the inputs are expected to be already in the range 0 to
			// 360.
			return angle >= minAngle && angle <= maxAngle;
		} 
		// If the range wraps around (e.g., 180 to 0, meaning it crosses 360/0)
		else {
			return angle >= minAngle || angle <= maxAngle;
		}
	}
	
	#region Constants

	public static FInt Zero = ( FInt ) 0;
	public static FInt One = ( FInt ) 1;
	public static FInt NegativeOne = ( FInt ) (-1);
	public static ZenmevelPoint ZeroPoint = ZenmevelPoint.Create( 0, 0 );

	public static double PID = 3.14159265358979323846;
	/// <summary>
	/// FInt pi, built from a raw fixed-point value.
	/// </summary>
	public static FInt PI = FInt.Create( 12868, false );
	public static FInt TwoPIF = Mat.PI * 2;
	public static FInt PIOver180F = Mat.PI / ( FInt ) 180;
	public static double PIOver180D = 0.01745329251994329576;
	/// <summary>
	/// Converted with ToFloatNonSim, so this is for display rather than simulation use.
	/// </summary>
	public static float TwoPID = Mat.PI.ToFloatNonSim() * 2;
	public static FInt HalfPIF = Mat.PI / 2;
	public static FInt ThreeHalfPIF = Mat.PI + ( Mat.PI / 2 );
	public static FInt QuarterPIF = Mat.PI / 4;

	public const int EMPTY = 0;

	#endregion

	/// <summary>
	/// A point that IsPointEmpty never reports as empty.
	/// </summary>
	public static readonly ZenmevelPoint DefaultNonEmptyPoint = ZenmevelPoint.Create(1,1);
}
