using System;
using System.IO;
using UnityEngine;
#region LargeDebris
/// <summary>
/// Non-sim local debris. Files and images that are partially transparent, that fly around in some way, and fade away.
/// </summary>
public class NonSimLargeDebris
{
    public OtherAnimator Animator;

    public IGameImage Img;

    // Position:
    public float CenterX, CenterY;

    // Animated Scaling:
    public int ForcedXOffset;
    public int ForcedWidth;

    // Flipping:
    public bool FlipX, FlipY;

    // Rotation:
    public float RotationDegrees;
    public float RotationSpeed;

    // Opacity:
    public float Opacity = 1f;
    public float OpacityDegradation = 0f;

    // Whiteness:
    public float Whiteness = 1f;
    public float WhitenessDegradation = 0f;

    // Scale:
    public float Scale = 1f;
    public float ScaleDegradation = 0f; // lose lose this much scale per second

    // Time to Live:
    public float RemainingTimeToLive;

    // If gravity is non-zero, fall over time:
    public float GravityRate = 0f;
    public float VelocityX = 0f;
    public float VelocityY = 0f;


    /// <summary>
    /// Defaults for scale, opacity, whiteness and motion come from field initializers; the chained
    /// Set methods change them after construction and return this.
    /// </summary>
    public NonSimLargeDebris(IGameImage Img, int CenterX, int CenterY,
        bool FlipX, bool FlipY,
        float StartingRotationDegrees, float RotationSpeed,
        float OpacityDegradation, float ScaleDegradation,
        float TimeToLive)
    {
        this.Img = Img;
        this.CenterX = CenterX;
        this.CenterY = CenterY;
        this.FlipX = FlipX;
        this.FlipY = FlipY;
        this.RotationDegrees = StartingRotationDegrees;
        this.RotationSpeed = RotationSpeed;
        this.OpacityDegradation = OpacityDegradation;
        this.ScaleDegradation = ScaleDegradation;
        this.RemainingTimeToLive = TimeToLive;
    }

    public NonSimLargeDebris SetScale(float Scale)
    {
        this.Scale = Scale;
        return this;
    }

    public NonSimLargeDebris ForceXOffsetAndWidth(int ForcedXOffset,int ForcedWidth)
    {
        this.ForcedXOffset = ForcedXOffset;
        this.ForcedWidth = ForcedWidth;
        return this;
    }

    public NonSimLargeDebris SetOpacity(float Opacity)
    {
        this.Opacity = Opacity;
        return this;
    }
    public NonSimLargeDebris SetWhiteness(float Whiteness, float WhitenessDegradation)
    {
        this.Whiteness = Whiteness;
        this.WhitenessDegradation = WhitenessDegradation;
        return this;
    }

    public NonSimLargeDebris SetOtherAnimator(OtherAnimator Anim)
    {
        // The animator is copied so this debris advances its own frame counter without moving the
        // shared one; Img is taken from the copy so the first render shows its frame.
        this.Animator = Anim.CreateCopy();
        this.Img = this.Animator.Image;

        return this;
    }
    

    public NonSimLargeDebris SetToFlyOffInAnyDirection(float MovementRate, float GravityRate)
    {
        // Random.Next's upper bound is exclusive, so whole degrees 0 to 359 are picked; X and Y
        // velocity split MovementRate by that angle.
        float angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next(0, 360) );
        VelocityX = (float)(MovementRate * Mathf.Cos(angle));
        VelocityY = (float)(MovementRate * Mathf.Sin(angle));

        this.GravityRate = GravityRate;

        return this;
    }
    public NonSimLargeDebris SetToFlyOffInAnUpwardsDirection(float MovementRate, float GravityRate)
    {
        //defaults to pointing all the way up; here we add wiggle room from -60 (left) to 60 (right)
        float angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next(-60, 60) - 90 );
        VelocityX = (float)(MovementRate * Mathf.Cos(angle));
        VelocityY = (float)(MovementRate * Mathf.Sin(angle));

        this.GravityRate = GravityRate;

        return this;
    }
    public NonSimLargeDebris SetToFlyOffInAnUpwardsHalfDirection(float MovementRate, float GravityRate, bool IsLeft)
    {
        //defaults to pointing to the upwards left or right; here we add wiggle room from -30 to 60 in the direction they're flying
        float angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next(IsLeft ? -60 : 30,
            IsLeft ? -30 : 60 ) - 90 );
        VelocityX = (float)(MovementRate * Mathf.Cos(angle));
        VelocityY = (float)(MovementRate * Mathf.Sin(angle));

        this.GravityRate = GravityRate;

        return this;
    }

    public NonSimLargeDebris SetToRiseSlowly(float StartingMovementRate, float Acceleration)
    {
        VelocityX = 0;
        // Negative Y is up, and GravityRate is set to the negated acceleration so the rise speeds
        // up over time instead of slowing.
        VelocityY = -StartingMovementRate;

        //make it go up faster over time until it peaks
        GravityRate = -Acceleration;

        return this;
    }


    public void UpdateNonSim(float EffectiveDeltaTime)
    {
        if (RotationSpeed != 0) this.RotationDegrees += RotationSpeed * EffectiveDeltaTime;
        if (OpacityDegradation != 0) this.Opacity -= OpacityDegradation * EffectiveDeltaTime;

        // In the final quarter second of life, opacity falls at up to 3 per second on top of
        // OpacityDegradation, scaling linearly as time runs out; e.g. at 0.125s left the extra
        // rate is 1.5 per second, so debris fades rather than popping out.
        if ( RemainingTimeToLive < 0.25f ) Opacity -= ( (0.25f - RemainingTimeToLive) / 0.25f ) * 3f * EffectiveDeltaTime;

        if (WhitenessDegradation != 0)
        {
            this.Whiteness -= WhitenessDegradation * EffectiveDeltaTime;
            // Whiteness is clamped at zero so the tint color never goes negative; opacity and
            // scale are left unclamped because reaching zero ends the debris.
            if (this.Whiteness < 0) Whiteness = 0;
        }
        if (ScaleDegradation != 0) this.Scale -= ScaleDegradation * EffectiveDeltaTime;

        if (VelocityX != 0) CenterX += VelocityX * EffectiveDeltaTime;
        // Gravity changes VelocityY before CenterY moves, so this frame's acceleration already
        // affects this frame's position. Positive Y is downward here, so a positive GravityRate
        // makes debris fall.
        if (GravityRate!=0) VelocityY += GravityRate * EffectiveDeltaTime;
        if (VelocityY != 0) CenterY += VelocityY * EffectiveDeltaTime;
        

        RemainingTimeToLive -= EffectiveDeltaTime;

        // Scale or opacity at or below zero ends the debris at once, whatever time remained;
        // callers should treat RemainingTimeToLive at or below zero as dead.
        if (this.Scale <= 0) RemainingTimeToLive = 0;
        if (this.Opacity <= 0) RemainingTimeToLive = 0;

        if ( Animator != null )
        {
            Animator.UpdateNonSim(EffectiveDeltaTime);
            // Img is refreshed every update so Render always draws the animator's current frame.
            Img = Animator.Image;

            // An animator that has reached its end ends the debris too, so animated debris lives
            // no longer than its animation.
            if (Animator.Counter.HasHitEnd) RemainingTimeToLive = 0;
        }
    }

    public void Render(UnityRenderer R)
    {
        // A nonzero ForcedWidth switches to the tiled drawing path, which uses ForcedXOffset and
        // ForcedWidth and ignores Scale; zero keeps the scaled path.
        if (ForcedWidth != 0)
        {
            // Centers are stored as floats for smooth movement and rounded only here, because
            // drawing takes whole pixel positions.
            R.DrawImage(Img, Mathf.RoundToInt(CenterX), Mathf.RoundToInt(CenterY),
                new Color(Whiteness, Whiteness, Whiteness, Opacity),
                ShaderType.Normal, RotationDegrees, 0, FlipX, FlipY, ForcedXOffset, 0, ForcedWidth,
                Img.SpriteWidth,
                false, UVUseType.ExtendedTiled,
                DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebris );
        }
        else
        {
            R.DrawImageScaled(Img, Mathf.RoundToInt(CenterX), Mathf.RoundToInt(CenterY),
                new Color(Whiteness, Whiteness, Whiteness, Opacity),
                ShaderType.Normal,
                RotationDegrees, 0, Scale, FlipX, FlipY, false,
                DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebris);
        }
    }
}
#endregion
#region Rectangle
/// <summary>
/// Integer rectangle with Y growing downward: Top is Y, Bottom is Y + Height, and Right and Bottom
/// are the edges just past the covered area.
/// </summary>
public struct ZenmevelRectangle
{
    public int X;
    public int Y;
    public int Width;
    public int Height;

    public static ZenmevelRectangle AllZerosInstance = Create(0, 0, 0, 0);

    public static ZenmevelRectangle Create(int X, int Y, int Width, int Height)
    {
        ZenmevelRectangle toReturn;
        toReturn.X = X;
        toReturn.Y = Y;
        toReturn.Width = Width;
        toReturn.Height = Height;
        return toReturn;
    }

    #region stuff from XNA: Public members
    public static ZenmevelRectangle Create( ZenmevelPoint p, ZenmevelSize s )
    {
        return Create(p.X, p.Y, s.Width, s.Height);
    }
    public static ZenmevelRectangle Create( UnityEngine.Rect UnityRect )
    {
        return Create((int)UnityRect.x, (int)UnityRect.y,
            (int)UnityRect.width, (int)UnityRect.height);
    }
    /// <summary>
    /// Calculates the center point of this rectangle, rounded down to the nearest pixel.
    /// </summary>
    /// <returns></returns>
    public ZenmevelPoint CalculateCenterPoint()
    {
        ZenmevelPoint toReturn;
        // Integer division rounds toward zero, so a width of 5 at X 10 gives a center X of 12.
        toReturn.X = X + Width / 2;
        toReturn.Y = Y + Height / 2;
        return toReturn;
    }
    public ZenmevelPoint CalculateCenterPointYOffset(int YOffset)
    {
        ZenmevelPoint toReturn;
        toReturn.X = X + Width / 2;
        toReturn.Y = Y + Height / 2 + YOffset;
        return toReturn;
    }
    public ZenmevelPoint CalculateBottomCenterPoint(int ExtraYOffset)
    {
        ZenmevelPoint toReturn;
        toReturn.X = X + Width / 2;
        toReturn.Y = Y + Height + ExtraYOffset;
        return toReturn;
    }
    public ZenmevelPoint CalculateTopCenterPoint()
    {
        ZenmevelPoint toReturn;
        toReturn.X = X + Width / 2;
        toReturn.Y = Y;
        return toReturn;
    }
    
    /// <summary>
    /// Gets a copy of the x-coordinate of the right edge of this 
    /// <see cref="T:ZenmevelRectangle"/>. This property is read-only.
    /// </summary>
    public int Right
    {
        get { return (X + Width); }
    }

    public int Left
    {
        get { return X; }
    }
    /// <summary>
    /// Gets a copy of the y-coordinate of the bottom edge of this 
    /// <see cref="T:ZenmevelRectangle"/>. This property is read-only.
    /// </summary>
    public int Bottom
    {
        get { return (Y + Height); }
    }
    /// <summary>
    /// Gets a copy of the y-coordinate of the top edge of this 
    /// <see cref="T:ZenmevelRectangle"/>. This property is read-only.
    /// </summary>
    public int Top
    {
        get { return Y; }
    }
    
    public int CenterY
    {
        get { return Y + Height / 2; }
    }
    
    public int CenterX
    {
        get { return X + Width / 2; }
    }
    public bool ContainsPoint(int X, int Y)
    {
        // Both edges count as inside, so a point on Right or Bottom is contained; rectangles with
        // zero or negative size never contain anything.
        if (X < this.Left)
            return false;
        else if (X > this.Right)
            return false;
        else if (Y < this.Top)
            return false;
        else if (Y > this.Bottom)
            return false;
        else if (this.Width <= 0)
            return false;
        else if (this.Height <= 0)
            return false;

        return true;
    }

    public bool ContainsPoint(ZenmevelPoint ZenmevelPoint)
    {
        return ContainsPoint(ZenmevelPoint.X, ZenmevelPoint.Y);
    }
    public bool ContainsPoint(UnityEngine.Vector2 Point)
    {
        return ContainsPoint(Mathf.RoundToInt(Point.x), Mathf.RoundToInt(Point.y));
    }

    public bool IntersectsWith(ZenmevelRectangle Rect)
    {
        ZenmevelRectangle intersection = this.GetIntersectionWith(Rect);
        //https://msdn.microsoft.com/en-us/library/f6eqf8ae(v=vs.110).aspx
        //give it a zero width / height rect if no intersection check
        return intersection.Width > 0 && intersection.Height > 0;
    }

    private bool BasicIntersectionTest( ZenmevelRectangle Rect )
    {
        // Touching edges fail this test, so rectangles that only share a border do not intersect,
        // and the intersection returned for them is all zeros.
        if (Rect.X >= this.Right) return false;
        if (Rect.Right <= this.X) return false;
        if (Rect.Y >= this.Bottom) return false;
        if (Rect.Bottom <= this.Y) return false;
        return true;
    }

    public ZenmevelRectangle GetIntersectionWith( ZenmevelRectangle Rect )
    {
        ZenmevelRectangle toReturn = new ZenmevelRectangle();

        if (!this.BasicIntersectionTest(Rect))
        {
            toReturn.X = 0;
            toReturn.Y = 0;
            toReturn.Width = 0;
            toReturn.Height = 0;
        }
        else
        {
            toReturn.X = (X > Rect.X ? X : Rect.X);
            toReturn.Y = (Y > Rect.Y ? Y : Rect.Y);
            // Width runs from the larger left edge to the smaller right edge; e.g. X 0 to 10
            // against X 5 to 20 gives X 5, Width 5.
            toReturn.Width = (Right < Rect.Right ? Right : Rect.Right) - toReturn.X;
            toReturn.Height = (Bottom < Rect.Bottom ? Bottom : Rect.Bottom) - toReturn.Y;
        }

        return toReturn;
    }

    /// <summary>
    /// Gets a <see cref="T:ZenmevelRectangle"/> which contains the union of this
    /// <see cref="T:ZenmevelRectangle"/> and <paramref name="Other"/>.
    /// </summary>
    /// <returns></returns>
    public ZenmevelRectangle GetUnionWith(ZenmevelRectangle Other)
    {
        // The union spans both rectangles and any gap between them, so two distant rectangles give
        // one large bounding box.
        int x0 = (X < Other.X) ? X : Other.X;
        int y0 = (Y < Other.Y) ? Y : Other.Y;
        int x1 = (Right > Other.Right) ? Right : Other.Right;
        int y1 = (Bottom > Other.Bottom) ? Bottom : Other.Bottom;

        ZenmevelRectangle toReturn;

        toReturn.X = x0;
        toReturn.Y = y0;
        toReturn.Width = x1 - x0;
        toReturn.Height = y1 - y0;

        return toReturn;
    }

    public ZenmevelRectangle ExtendHorizontallyToCoverAreaOf(ZenmevelRectangle Other)
    {
        int x0 = (X < Other.X) ? X : Other.X;
        int x1 = (Right > Other.Right) ? Right : Other.Right;

        ZenmevelRectangle toReturn;

        toReturn.X = x0;
        toReturn.Y = Y;
        toReturn.Width = x1 - x0;
        toReturn.Height = Height;

        return toReturn;
    }

    public ZenmevelRectangle ExtendVerticallyToCoverAreaOf(ZenmevelRectangle Other)
    {
        int y0 = (Y < Other.Y) ? Y : Other.Y;
        int y1 = (Bottom > Other.Bottom) ? Bottom : Other.Bottom;

        ZenmevelRectangle toReturn;

        toReturn.X = X;
        toReturn.Y = y0;
        toReturn.Width = Width;
        toReturn.Height = y1 - y0;

        return toReturn;
    }

    public ZenmevelRectangle ExpandInAllDirections(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.X -= Amount;
        toReturn.Y -= Amount;
        // Shifting left by one doubles Amount, since the rectangle grows by Amount on each side;
        // e.g. Amount 3 adds 6 to width and height. A negative Amount shrinks it.
        toReturn.Width += Amount << 1; //basically doubling:
        toReturn.Height += Amount << 1;

        return toReturn;
    }
    public ZenmevelRectangle ExpandLeft(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.X -= Amount;
        toReturn.Width += Amount;

        return toReturn;
    }
    public ZenmevelRectangle ExpandRight(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.Width += Amount;

        return toReturn;
    }
    public ZenmevelRectangle ExpandUp(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.Y -= Amount;
        toReturn.Height += Amount;

        return toReturn;
    }
    public ZenmevelRectangle ExpandDown(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.Height += Amount;

        return toReturn;
    }
    public ZenmevelRectangle ExpandInDirection(FourDirection Direction, int Amount)
    {
        switch (Direction)
        {
            case FourDirection.North: return this.ExpandUp(Amount);
            case FourDirection.East: return this.ExpandRight(Amount);
            case FourDirection.South: return this.ExpandDown(Amount);
            case FourDirection.West: return this.ExpandLeft(Amount);
            // Any direction other than the four named ones returns the rectangle unchanged.
            default: return this;
        }
    }

    public ZenmevelRectangle ExpandHorizontally(int Amount)
    {
        // Each call returns a new copy, so chaining grows the left and right sides by Amount each,
        // widening by 2 * Amount in total.
        return this.ExpandLeft(Amount).ExpandRight(Amount);
    }
    public ZenmevelRectangle ExpandVertically(int Amount)
    {
        return this.ExpandUp(Amount).ExpandDown(Amount);
    }

    public ZenmevelRectangle MoveLeft(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.X -= Amount;
        return toReturn;
    }
    public ZenmevelRectangle MoveRight(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.X += Amount;
        return toReturn;
    }
    public ZenmevelRectangle MoveUp(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.Y -= Amount;
        return toReturn;
    }
    public ZenmevelRectangle MoveDown(int Amount)
    {
        ZenmevelRectangle toReturn = this; //copy it
        toReturn.Y += Amount;
        return toReturn;
    }
    public ZenmevelRectangle MoveInDirection(FourDirection Direction, int Amount)
    {
        switch (Direction)
        {
            case FourDirection.North: return this.MoveUp(Amount);
            case FourDirection.East: return this.MoveRight(Amount);
            case FourDirection.South: return this.MoveDown(Amount);
            case FourDirection.West: return this.MoveLeft(Amount);
            default: return this;
        }
    }

    /// <summary>
    /// Unlike the Expand methods, this changes the rectangle in place, growing it by X on both
    /// sides horizontally and by Y on both sides vertically.
    /// </summary>
    public void Inflate(int X, int Y)
    {
        this.X -= X;
        this.Width += X + X;
        this.Y -= Y;
        this.Height += Y + Y;
    }
    //return 0 if no change is necessary
    public int GetXOffsetNeededToHaveHorizontalOverlapWith(ZenmevelRectangle Other, 
        int AmountOfRequiredOverlap)
    {
        //see if our left side is to the right of their left side
        if ( this.Left > Other.Left )
        {
            //if it is, see how far left is the furthest we can move it and still meet the required 
            //amount of overlap
            int furthestOkLeft = Other.Right - AmountOfRequiredOverlap;
            //if our left side is to the right of that furthest left, return the negative of the amount we'd
            //have to move
            if (this.Left > furthestOkLeft)
                return furthestOkLeft - this.Left;
            else //negative number takes us this far to the left
                return 0; //otherwise, fine
        }
        else //our left side is at or to the left of theirs
        {
            //see how far right is the furthest we can move it and still meet the required 
            //amount of overlap
            int furthestOkRight = Other.Left + AmountOfRequiredOverlap;
            //if our right side is to the left of that furthest right, return the amount we'd have to move
            if (this.Right < furthestOkRight)
                return furthestOkRight - this.Right;
            else //positive number takes us this far to the right
                return 0; //otherwise, fine
        }
    }
    //return 0 if no change is necessary
    public int GetYOffsetNeededToHaveVerticalOverlapWith(ZenmevelRectangle Other,
        int AmountOfRequiredOverlap)
    {
        //see if our top is below their top
        if (this.Top > Other.Top)
        {
            //if it is, see how far up is the furthest we can move it and still meet the required 
            //amount of overlap
            int furthestOkUp = Other.Bottom - AmountOfRequiredOverlap;
            //if our top is below the furthest up, return the negative of the amount we'd
            //have to move
            if (this.Top > furthestOkUp)
                return furthestOkUp - this.Top;
            else //negative number takes us this far up
                return 0; //otherwise, fine
        }
        else //our top is at or above theirs
        {
            //see how far down is the furthest we can move it and still meet the required 
            //amount of overlap
            int furthestOkDown = Other.Top + AmountOfRequiredOverlap;
            //if our bottom is above the furthest down, return the amount we'd have to move
            if (this.Bottom < furthestOkDown)
                return furthestOkDown - this.Bottom;
            else //positive number takes us this far down
                return 0; //otherwise, fine
        }
    }

    /// <summary>
    /// Returns the manhattan distance between this rect and another.  This returns 0 if they intersect.
    /// http://en.wikipedia.org/wiki/Taxicab_geometry
    /// </summary>
    /// <param name="Other"></param>
    /// <returns></returns>
    public int GetManhattanDistanceTo(ZenmevelRectangle Other)
    {
        // After the intersection check, a required overlap of 0 gives the gap on each axis; e.g. a
        // rectangle 3 to the right of and 4 below another gives 7.
        if (this.IntersectsWith(Other))
            return 0;

        int howFarToFixHoriz = Math.Abs(this.GetXOffsetNeededToHaveHorizontalOverlapWith(Other, 0));
        int howFarToFixVert = Math.Abs(this.GetYOffsetNeededToHaveVerticalOverlapWith(Other, 0));
        return howFarToFixHoriz + howFarToFixVert;
    }

    public ZenmevelPoint GetMidpointOfSide( FourDirection Side )
    {
        //get these two lines
        ZenmevelPoint sideStart = ZenmevelPoint.ZeroZeroPoint;
        ZenmevelPoint sideEnd = ZenmevelPoint.ZeroZeroPoint;
        switch (Side)
        {
            case FourDirection.North:
                sideStart.X = this.Left;
                sideStart.Y = this.Top;

                sideEnd.X = this.Right;
                sideEnd.Y = this.Top;

                break;
            case FourDirection.East:
                sideStart.X = this.Right;
                sideStart.Y = this.Top;

                sideEnd.X = this.Right;
                sideEnd.Y = this.Bottom;

                break;
            case FourDirection.South:
                sideStart.X = this.Left;
                sideStart.Y = this.Bottom;

                sideEnd.X = this.Right;
                sideEnd.Y = this.Bottom;

                break;
            case FourDirection.West:
                sideStart.X = this.Left;
                sideStart.Y = this.Top;

                sideEnd.X = this.Left;
                sideEnd.Y = this.Bottom;

                break;
        }

        ZenmevelPoint toReturn = sideStart;
        // Only the axis along which the side runs is averaged; the other coordinate stays on the
        // edge. An unnamed direction leaves both ends at zero and returns (0,0).
        if ( sideStart.X != sideEnd.X )
        {
            toReturn.X = (sideStart.X + sideEnd.X) / 2;
        }
        if ( sideStart.Y != sideEnd.Y )
        {
            toReturn.Y = (sideStart.Y + sideEnd.Y) / 2;
        }

        return toReturn;
    }

    public ZenmevelPoint GetTopLeftPoint()
    {
        return ZenmevelPoint.Create(this.X, this.Y);
    }

    public static ZenmevelRectangle GetSmallestRectangleEncapsulatingPoints( params ZenmevelPoint[] Points )
    {
        // Null or empty input returns the all-zero rectangle rather than throwing.
        if (Points == null || Points.Length <= 0)
            return ZenmevelRectangle.AllZerosInstance;

        int minX = Points[0].X;
        int minY = Points[0].Y;
        int maxX = minX;
        int maxY = minY;

        for (int i = 1; i < Points.Length; i++)
        {
            minX = Math.Min(minX, Points[i].X);
            minY = Math.Min(minY, Points[i].Y);
            maxX = Math.Max(maxX, Points[i].X);
            maxY = Math.Max(maxY, Points[i].Y);
        }

        // The + 1 makes a single point a 1x1 rectangle; e.g. points (2,3) and (5,3) give X 2, Y 3,
        // Width 4, Height 1.
        return ZenmevelRectangle.Create(minX, minY,
            //the + 1 is to help with drawing, because we consider something a 1x1 square at 0,0 to mean the one
            //tiny point at 0,0 -- not 0,0 and 0.5,0.5 diagonally!
            (maxX - minX) + 1, (maxY - minY) + 1);
    }
    #endregion
    public bool Equals( ZenmevelRectangle Other )
    {
        if (this.X != Other.X)
            return false;
        if (this.Y != Other.Y)
            return false;
        if (this.Width != Other.Width)
            return false;
        if (this.Height != Other.Height)
            return false;

        return true;
    }

    public override string ToString()
    {
        return string.Concat(new object[] { "{(", X, ",", Y, "),(", X + Width, ",", Y + Height, "),(W", Width, ",H", Height, ")}" });
    }

    /// <summary>
    /// Transforms from the screen space we're using in our code to Unity's coordinate space (using pixels)
    /// First calls Mathf.RoundToInt() on it
    /// </summary>
    public ZenmevelRectangle ToScreenFromGame()
    {
        // Only the top-left corner goes through the cursor mapping; size is scaled by RenderScale
        // when it is in use and rounded to whole pixels.
        ZenmevelPoint startingPoint = Game.Instance.PointToCursor(this.X, this.Y);

        ZenmevelRectangle ret;
        ret.X = startingPoint.X;
        ret.Y = startingPoint.Y;
        ret.Width = Mathf.RoundToInt(this.Width * (Game.Instance.renderer.UseRenderScale ? Game.Instance.renderer.RenderScale : 1f));
        ret.Height = Mathf.RoundToInt(this.Height * (Game.Instance.renderer.UseRenderScale ? Game.Instance.renderer.RenderScale : 1f));

        return ret;
    }

    #region Unity functions
    /// <summary>
    /// Check if a Rect overlaps with another
    /// Normally you wouldn't want to use this -- better to actually use ZenmevelRect versions!
    /// </summary>
    /// <param name="Rectangle1"></param>
    /// <param name="Rectangle2"></param>
    /// <returns></returns>
    public static bool UnityRect_Intersects(Rect Rectangle1, Rect Rectangle2)
    {
        // Unlike the integer test, touching edges count as overlapping here, so the intersection
        // of rectangles that share a border has zero width or height.
        if (Rectangle2.x > Rectangle1.xMax)
            return false;
        if (Rectangle2.xMax < Rectangle1.x)
            return false;
        if (Rectangle2.y > Rectangle1.yMax)
            return false;
        if (Rectangle2.yMax < Rectangle1.y)
            return false;

        return true;
    }

    public static readonly Rect UnityRect_Empty = new Rect(0f, 0f, 0f, 0f);
    /// <summary>
    /// Normally you wouldn't want to use this -- better to actually use ZenmevelRect versions!
    /// </summary>
    public static Rect UnityRect_GetIntersection(Rect Rectangle1, Rect Rectangle2)
    {
        if (!UnityRect_Intersects(Rectangle1, Rectangle2))
            return UnityRect_Empty;

        Rect result = new Rect();
        result.x = Rectangle1.x;
        if (result.x < Rectangle2.x)
            result.x = Rectangle2.x;
        result.y = Rectangle1.y;
        if (result.y < Rectangle2.y)
            result.y = Rectangle2.y;
        result.xMax = Rectangle1.xMax;
        if (result.xMax > Rectangle2.xMax)
            result.xMax = Rectangle2.xMax;
        result.yMax = Rectangle1.yMax;
        if (result.yMax > Rectangle2.yMax)
            result.yMax = Rectangle2.yMax;

        return result;
    }

    public static Rect UnityRect_FromZenmevelRectangle(ZenmevelRectangle Rectangle)
    {
        Rect result = UnityRect_Empty;
        result.x = Rectangle.X;
        result.y = Rectangle.Y;
        result.width = Rectangle.Width;
        result.height = Rectangle.Height;
        return result;
    }

    public static ZenmevelRectangle FromUnityRect(Rect UnityRect)
    {
        ZenmevelRectangle ret;
        // Casting to int truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2; width and
        // height are truncated on their own rather than from the far edge.
        ret.X = (int)UnityRect.x;
        ret.Y = (int)UnityRect.y;
        ret.Width = (int)UnityRect.width;
        ret.Height = (int)UnityRect.height;
        return ret;
    }

    /// <summary>
    /// If all you have are UnityRects, well, have fun!
    /// </summary>
    public static Rect UnityRect_Union(Rect Left, Rect Right)
    {
        // Find the minimum and maximum extents of the rectangle.
        float x0 = (Left.x < Right.x) ? Left.x : Right.x;
        float y0 = (Left.y < Right.y) ? Left.y : Right.y;
        float x1 = (Left.xMax > Right.xMax) ? Left.xMax : Right.xMax;
        float y1 = (Left.yMax > Right.yMax) ? Left.yMax : Right.yMax;

        // Copy the result to the destination Rect.
        Rect destinationRectangle = UnityRect_Empty;
        destinationRectangle.x = x0;
        destinationRectangle.y = y0;
        destinationRectangle.width = x1 - x0;
        destinationRectangle.height = y1 - y0;
        return destinationRectangle;
    }
    #endregion
}
#endregion
#region VisibilityControl
/// <summary>
/// This script is used with the VectorManager when using UseDraw3D type vectors, to save drawing when they are not visible.
/// VectorManager.SetupUseDraw3D and VectorManager.ObjectSetup will handle this automatically; you don't have to do anything.
/// </summary>
[AddComponentMenu("Vectrosity/VisibilityControl")]
public class VisibilityControl : MonoBehaviour
{
	private RefInt m_objectNumber;	// Index into the array for the points and colors and normals
	public RefInt objectNumber {
		get {
			return m_objectNumber;
		}
	}
	private VectorLine vectorLine;
	
	/// <summary>
	/// Use this to initialize VisibilityControl. VectorManager.SetupUseDraw3D and VectorManager.ObjectSetup use this, so you shouldn't need to call it yourself.
	/// </summary>
	/// <param name="line">Line.</param> 
	/// <param name="makeBounds">If true, will make a bounds mesh. Don't use this if calling this from VectorManager.ObjectSetup, since it will make a bounds mesh based on the GameObject's renderer.</param>
	public void Setup (VectorLine line, bool makeBounds)
	{
		if (makeBounds) {
			VectorManager.SetupBoundsMesh (gameObject, line);	// This only gets done if this script was not attached when calling VectorObject3D.VectorObject
		}
		// The object number from VisibilitySetup is used later for drawing and removal, so Setup
		// must run before any visibility callback or destroy.
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		vectorLine = line;
	}
	
	private void OnBecameVisible ()
	{
		// Becoming visible reactivates the line and redraws it at once, so it does not appear
		// stale for the first visible frame.
		Vector.Active(vectorLine, true);
		VectorManager.DrawArrayLine2 (m_objectNumber.i);
	}
	
	private void OnBecameInvisible ()
	{
		Vector.Active(vectorLine, false);
	}

	bool destroyed = false;
	private void OnDestroy ()
	{
		// The flag stops a repeated OnDestroy from removing the entry and destroying the line
		// twice.
		if (destroyed) return;
		destroyed = true;
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
#endregion
