using System;

using UnityEngine;

/// <summary>
/// Unless specifically stated, all values on here are "game" values,
/// which is to say that they are relative to the 1900x1200 pixel world.
/// There are some mouse-related ones that express screen coords, though.
/// </summary>
public struct ZenmevelPoint {
    /// <summary>
    /// Plain value struct. Copies are independent, and the mutating methods below change only the
    /// copy they are called on.
    /// </summary>
    public static readonly ZenmevelPoint ZeroZeroPoint = Create( 0, 0 );

    public int X;
    public int Y;

    public static ZenmevelPoint Create( int X, int Y ) {
        ZenmevelPoint toReturn;
        toReturn.X = X;
        toReturn.Y = Y;
        return toReturn;
    }

    public override bool Equals( object obj ) {
        if ( obj == null )
            return false;
        if ( !( obj is ZenmevelPoint ) )
            return false;
        ZenmevelPoint other = (ZenmevelPoint)obj;
        return ( this.X == other.X && this.Y == other.Y );
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    //Note:  Some of these modify what they find, and return it back so that you can do an inline call.
    //If you use this inline on a field, it will fail, and you need to save it first!
    public ZenmevelPoint Offset( int X, int Y ) {
        // This changes the point and also returns the changed copy. Called on a readonly field or
        // a property, it alters a temporary and the source keeps its value.
        this.X += X;
        this.Y += Y;
        return this;
    }

    public ZenmevelPoint Offset( ZenmevelPoint Other ) {
        this.X += Other.X;
        this.Y += Other.Y;
        return this;
    }

    public ZenmevelPoint Subtract( ZenmevelPoint Other ) {
        this.X -= Other.X;
        this.Y -= Other.Y;
        return this;
    }

    /// <summary>
    /// Compares X and Y only, matching Equals.
    /// </summary>
    public static bool operator ==( ZenmevelPoint one, ZenmevelPoint other ) {
        return ( one.X == other.X && one.Y == other.Y );
    }

    public static bool operator !=( ZenmevelPoint one, ZenmevelPoint other ) {
        return ( one.X != other.X || one.Y != other.Y );
    }

    public ZenmevelPoint GetPointInDirection( FourDirection Direction, int Distance ) {
        ZenmevelPoint toReturn = this;
        switch ( Direction ) {
            // Y grows southward in these coordinates, so North subtracts.
            case FourDirection.North: toReturn.Y -= Distance; break;
            case FourDirection.East: toReturn.X += Distance; break;
            case FourDirection.South: toReturn.Y += Distance; break;
            case FourDirection.West: toReturn.X -= Distance; break;
        }
        return toReturn;
    }

    /// <summary>
    /// Returns a string form of this point, using "(X,Y)"
    /// </summary>
    public override string ToString() {
        return "(" + X.ToString() + "," + Y.ToString() + ")";
    }

    public ZenmevelDoublePoint ToZenmevelDoublePoint() {
        ZenmevelDoublePoint toReturn;
        toReturn.X = this.X;
        toReturn.Y = this.Y;
        return toReturn;
    }

    public Vector2 ToVector2() {
        Vector2 toReturn;
        toReturn.x = X;
        toReturn.y = Y;
        return toReturn;
    }

    public static ZenmevelPoint FromUnityVector2( Vector2 UnityVector ) {
        ZenmevelPoint toReturn;
        // Math.Round's default rounding applies, so halves go to the even neighbour: 2.5 gives 2
        // and 3.5 gives 4.
        toReturn.X = Mathf.RoundToInt( UnityVector.x );
        toReturn.Y = Mathf.RoundToInt( UnityVector.y );
        return toReturn;
    }

    public ZenmevelRectangle GetRectangleCenteredOnThis( int Width, int Height ) {
        // Integer division puts any extra cell on the right or bottom. Width 3 gives 1 on each
        // side, while width 4 gives 1 left and 2 right.
        int Width_Left = ( Width - 1 ) / 2;//the -1 here is because if someone says 3x3, then the point needs to be at 1,1 of that for centering to work
        int Height_Up = ( Height - 1 ) / 2;//same here

        ZenmevelRectangle toReturn = ZenmevelRectangle.AllZerosInstance;
        toReturn.X = this.X - Width_Left;
        toReturn.Y = this.Y - Height_Up;
        toReturn.Width = Width;
        toReturn.Height = Height;
        return toReturn;
    }

    public bool GetIsInRect( Rect R, int ShrinkFromLeft ) {
        // Moving x right and cutting width by the same amount keeps the right edge fixed.
        R.x += ShrinkFromLeft;
        R.width -= ShrinkFromLeft;
        if ( R.Contains( ToVector2() ) )
            return true;
        return false;
    }

    public ZenmevelRectangle GetRectangleEncapsulatingThisAnd( ZenmevelPoint Other ) {
        int toReturn_X = Math.Min( this.X, Other.X );
        int toReturn_Y = Math.Min( this.Y, Other.Y );
        int toReturn_X2 = Math.Max( this.X, Other.X );
        int toReturn_Y2 = Math.Max( this.Y, Other.Y );
        // Both corner points are included. (2,5) and (4,1) give X 2, Y 1, Width 3, Height 5.
        return ZenmevelRectangle.Create( toReturn_X, toReturn_Y, ( toReturn_X2 - toReturn_X ) + 1, ( toReturn_Y2 - toReturn_Y ) + 1 );
    }

    /// <summary>
    /// Other is rounded to whole coordinates before either distance is measured.
    /// </summary>
    public int GetDistanceTo( Vector2 Other, bool ForbidApproximations ) {
        if ( ForbidApproximations )
            return Mat.DistanceBetweenPoints( this, ZenmevelPoint.FromUnityVector2( Other ) );
        else
            return Mat.ApproxDistanceBetweenPointsFast( this, ZenmevelPoint.FromUnityVector2( Other ) );
    }

    public int GetDistanceTo( ZenmevelPoint Other, bool ForbidApproximations ) {
        if ( ForbidApproximations )
            return Mat.DistanceBetweenPoints( this, Other );
        else
            return Mat.ApproxDistanceBetweenPointsFast( this, Other );
    }

    public float GetAngleToDegrees( Vector2 Other ) {
        return (float)Mat.SafeAngleAddDegrees( 0, Mat.AngleBetweenPointsDegreesDouble( this.ToVector2(), Other ) );
    }

    public float GetAngleToDegrees( ZenmevelPoint Other ) {
        return (float)Mat.SafeAngleAddDegrees( 0, Mat.AngleBetweenPointsDegreesDouble( this.ToVector2(), Other.ToVector2() ) );
    }

    public ZenmevelPoint GetPointAtAngleAndDistance( double angle, double distance ) {
        return Mat.GetPointFromCircleCenterD( this, distance, angle );
    }

    public ZenmevelPoint GetRandomPointWithinDistance( MersenneTwister Random, int MinDistance, int MaxDistance ) {
        return Mat.GetRandomPointFromCircleCenter( Random, this, MinDistance, MaxDistance );
    }
}
