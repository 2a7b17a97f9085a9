/*
 * Extension methods give Vector2 the same angle, distance and random-point helpers as
 * ZenmevelPoint, rounding to integer points wherever the Mat helpers take points.
 */
using System;

using UnityEngine;

public static class _Vector2ExtensionMethods {
    public static ZenmevelPoint ToZenmevelPoint( this Vector2 Origin ) {
        return ZenmevelPoint.FromUnityVector2( Origin );
    }
    /// <summary>
    /// The angle goes through Mat.SafeAngleAddDegrees with an offset of zero before being narrowed
    /// to float, matching ZenmevelPoint.GetAngleToDegrees.
    /// </summary>
    public static float GetAngleToDegrees( this Vector2 Origin, Vector2 Other ) {
        return (float)Mat.SafeAngleAddDegrees( 0, Mat.AngleBetweenPointsDegreesDouble( Origin, Other  ) );
    }

    public static float GetAngleToDegrees( this Vector2 Origin, ZenmevelPoint Other ) {
        return (float)Mat.SafeAngleAddDegrees( 0, Mat.AngleBetweenPointsDegreesDouble( Origin, Other.ToVector2() ) );
    }

    public static ZenmevelPoint GetPointAtAngleAndDistance( this Vector2 Origin, double angle, double distance ) {
        return Mat.GetPointFromCircleCenterD( Origin.ToZenmevelPoint(), distance, angle );
    }

    /// <summary>
    /// The exact path rounds both vectors to integer points first, while the approximate path
    /// passes the unrounded vectors straight to Mat.
    /// </summary>
    public static int GetDistanceTo( this Vector2 Origin, Vector2 Other, bool ForbidApproximations = false ) {
        if ( ForbidApproximations )
            return Mat.DistanceBetweenPoints( Origin.ToZenmevelPoint(), ZenmevelPoint.FromUnityVector2( Other ) );
        else
            return Mat.ApproxDistanceBetweenPointsFast( Origin, Other );
    }

    public static int GetDistanceTo( this Vector2 Origin, ZenmevelPoint Other, bool ForbidApproximations = false ) {
        if ( ForbidApproximations )
            return Mat.DistanceBetweenPoints( Origin.ToZenmevelPoint(), Other );
        else
            return Mat.ApproxDistanceBetweenPointsFast( Origin, Other.ToVector2() );
    }

    /// <summary>
    /// MinDistance and MaxDistance are measured from the rounded origin, not the exact vector.
    /// </summary>
    public static ZenmevelPoint GetRandomPointWithinDistance( this Vector2 Origin, MersenneTwister Random, int MinDistance, int MaxDistance ) {
        return Mat.GetRandomPointFromCircleCenter( Random, Origin.ToZenmevelPoint(), MinDistance, MaxDistance );
    }
}
