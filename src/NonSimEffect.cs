/*
 * Keeps one short-lived visual effect that is not part of the simulation: its position, drift,
 * gravity, rotation, alpha fade, scale change, start delay and animation. The effect is built
 * through Create, which runs the private constructor and then copies in every per-effect setting.
 * UpdateNonSim advances that state by a frame's delta time and returns false once the effect
 * should end. Render reads the same state to draw the current animation frame. Position is held
 * twice, as an exact float and as a rounded integer point, and the location helpers keep the two
 * in step.
 */
using System;
using UnityEngine;
public class NonSimEffect
{
    /// <summary>
    /// Set in the constructor from NonSimEffectTypeData.Lookup, indexed by the integer value of the
    /// effect type; it supplies the reference animator's images and the SkipsFirstFrame flag.
    /// </summary>
    public NonSimEffectTypeData TypeData;
    public bool MirrorOnXAxis = false;
    public bool MirrorOnYAxis = false;
    public int OffsetAboveForCenter;
    public float RotationDegrees = 0;
    public float RotationSpeed = 0;
    /// <summary>
    /// In degrees. It only matters when UseDisappearAtRotation is true; the effect then ends on the
    /// frame its rotation reaches or passes this angle in the direction it spins.
    /// </summary>
    public float DisappearAtRotation = 0;
    public bool UseDisappearAtRotation = false;
    public float DXPerSecond = 0;
    public float DYPerSecond = 0;
    public float AnimatorSpeed = 40;
    public bool LoopAnimation;
    public OtherAnimator Animator;
    public ShaderType Shader = ShaderType.NormalImmuneToDiffuseOffsets;
    public Color DiffuseColor = Color.white;
    public bool NeedsToDieImmediately = false;
    /// <summary>
    /// Alpha first rises by AlphaFadeInSpeed per second up to MaximumFadeInAlpha, then falls by
    /// AlphaFadeOutSpeed per second down to MinimumFadeOutAlpha. A speed of zero turns that phase
    /// off.
    /// </summary>
    public float CurrentAlpha = 1;
    public float AlphaFadeInSpeed = 0;
    public float AlphaFadeOutSpeed = 0;
    public float MinimumFadeOutAlpha = 0;
    public float MaximumFadeInAlpha = 1;
    public bool IsFadingIn = true;
    /// <summary>
    /// Seconds left before the effect starts updating or drawing. While it is above zero,
    /// UpdateNonSim only counts it down and Render draws nothing.
    /// </summary>
    public float RemainingTimeToDelayBeforeShow = 0;

    public float CurrentScale = 1;
    public float TargetScale = 1;
    public float ScaleChangeSpeed = 0;

    public bool UseDisappearAtOffsetX = false;
    public float DisappearAtOffsetX = 0;
    public bool UseDisappearAtOffsetY = false;
    public float DisappearAtOffsetY = 0;
    /// <summary>
    /// Seeded from the type's SkipsFirstFrame; Render uses it to skip exactly one draw.
    /// </summary>
    public bool NeedsToSkipNextFrame = false;

    public float HueShift = 0;
    public float GravityRate = 0;
    /// <summary>
    /// Stays -1 when the effect has no emitting ship.
    /// </summary>
    public int EmittingShipID = -1;

    public DrawFrom DrawFrom = DrawFrom.CenterGameUnits;

    /// <summary>
    /// The float copy keeps sub-pixel movement, and the integer point is its rounded value. If only
    /// the integer were kept, per-frame steps smaller than half a unit would round away and the
    /// effect would never move.
    /// </summary>
    private ZenmevelPoint currentLocation;
    private Vector2 currentLocationF;

    /// <summary>
    /// Total distance the effect has moved on its own. The spawning profile sets it to the random
    /// spawn offset, and the disappear-at-offset checks read it.
    /// </summary>
    public Vector2 OffsetFromEntity;

    public ZenmevelPoint CurrentLocation { get { return this.currentLocation; } }

    /// <summary>
    /// Sets both copies from an integer point, so the float copy holds no fraction afterwards.
    /// </summary>
    private void SetCurrentLocation( ZenmevelPoint Location )
    {
        this.currentLocation = Location;
        this.currentLocationF.x = Location.X;
        this.currentLocationF.y = Location.Y;
    }
    /// <summary>
    /// Sets the float copy and rebuilds the integer point by rounding each axis, e.g. (10.6, 3.4)
    /// gives (11, 3).
    /// </summary>
    private void SetCurrentLocation( float X, float Y )
    {
        this.currentLocationF.x = X;
        this.currentLocationF.y = Y;
        this.currentLocation = ZenmevelPoint.Create( Mathf.RoundToInt( this.currentLocationF.x ), Mathf.RoundToInt( this.currentLocationF.y ) );
    }

    /// <summary>
    /// Moves the float X, rounds it back into the integer X and adds the same amount to
    /// OffsetFromEntity.x, so drift and gravity also count toward the disappear-at-offset
    /// thresholds.
    /// </summary>
    private void AddToLocationXRelativeOrNormal( float XDiff )
    {
        this.currentLocationF.x += XDiff;
        this.currentLocation.X = Mathf.RoundToInt( this.currentLocationF.x );
        this.OffsetFromEntity.x += XDiff;
    }
    private void AddToLocationYRelativeOrNormal( float YDiff )
    {
        this.currentLocationF.y += YDiff;
        this.currentLocation.Y = Mathf.RoundToInt( this.currentLocationF.y );
        this.OffsetFromEntity.y += YDiff;
    }

    
    
    
    /// <summary>
    /// Private, so every instance comes from Create. The animator is built from the type's
    /// reference images with this effect's own loop flag and speed.
    /// </summary>
    private NonSimEffect( NonSimEffectType Type, int OffsetAboveForCenter, float AnimatorSpeed, bool LoopAnimation )
    {
        this.AnimatorSpeed = AnimatorSpeed;
        this.TypeData = NonSimEffectTypeData.Lookup[(int)Type];
        this.LoopAnimation = LoopAnimation;
        this.OffsetAboveForCenter = OffsetAboveForCenter;
        this.Animator = OtherAnimator.Create(this.TypeData.ReferenceAnimator.BaseImageName, this.TypeData.ReferenceAnimator.Images, 
            this.LoopAnimation, //because a looping animation counter doesn't know when it hits the end
            this.AnimatorSpeed);
        this.NeedsToSkipNextFrame = this.TypeData.SkipsFirstFrame;
    }

    /// <summary>
    /// Only clears the field; the animator is not rebuilt. The next time the counter hits its end,
    /// UpdateNonSim returns false instead of rewinding.
    /// </summary>
    public void StopLooping()
    {
        this.LoopAnimation = false;
    }

    /// <summary>
    /// Should only be called by the main thread
    /// </summary>
    public bool UpdateNonSim( float EffectiveDeltaTime )
    {
        // Set from outside this class to end the effect on its next update, before any other state
        // changes.
        if ( this.NeedsToDieImmediately )
            return false;

        // No fading, movement or animation happens while the delay runs. Once it reaches zero or
        // below, the next call goes on to the full update.
        if ( RemainingTimeToDelayBeforeShow > 0 )
            {
            RemainingTimeToDelayBeforeShow -= EffectiveDeltaTime;
                return true;
            }

        // Fade-in runs first. When it reaches the cap it sets IsFadingIn to false, and fade-out
        // can then start on a later call. With AlphaFadeInSpeed at zero, fade-out runs from the
        // first frame.
        if ( this.AlphaFadeInSpeed > 0 && this.IsFadingIn )
        {
            this.CurrentAlpha += this.AlphaFadeInSpeed * EffectiveDeltaTime;
            if ( this.CurrentAlpha >= this.MaximumFadeInAlpha )
            {
                this.CurrentAlpha = this.MaximumFadeInAlpha;
                this.IsFadingIn = false; //and continue on to the next branch
            }
        }
        else if ( this.AlphaFadeOutSpeed > 0 && ( !this.IsFadingIn || this.AlphaFadeInSpeed <= 0 ) )
        {
            // Alpha clamps at the floor and stays there; reaching it does not end the effect.
            this.CurrentAlpha -= this.AlphaFadeOutSpeed * EffectiveDeltaTime;
            if ( this.CurrentAlpha <= this.MinimumFadeOutAlpha )
                this.CurrentAlpha = this.MinimumFadeOutAlpha;
        }

        // Scale moves toward TargetScale and snaps to it if it would overshoot. ScaleChangeSpeed
        // is then set to zero, so the block stops running. Example: scale 1, target 2, speed 4,
        // delta 0.3 gives 2.2, which is clamped to 2.
        if ( this.ScaleChangeSpeed > 0 )
        {
            if ( this.TargetScale < this.CurrentScale )
            {
                this.CurrentScale -= this.ScaleChangeSpeed * EffectiveDeltaTime;
                if ( this.TargetScale >= this.CurrentScale )
                {
                    this.CurrentScale = this.TargetScale;
                    this.ScaleChangeSpeed = 0;
                }
            }
            else if ( this.TargetScale > this.CurrentScale )
            {
                this.CurrentScale += this.ScaleChangeSpeed * EffectiveDeltaTime;
                if ( this.TargetScale <= this.CurrentScale )
                {
                    this.CurrentScale = this.TargetScale;
                    this.ScaleChangeSpeed = 0;
                }
            }
            else
                this.ScaleChangeSpeed = 0;
        }

        bool NeedsToDie = false;
        // Positive RotationSpeed counts as clockwise here. The distance still to travel to
        // DisappearAtRotation is measured before the rotation is applied.
        if ( this.RotationSpeed != 0 )
        {
            float DiffToAdd = this.RotationSpeed * EffectiveDeltaTime;

            if ( this.UseDisappearAtRotation )
            {
                //determine if we've hit it since our last frame
                float DiffToHit = 0;
                // Example, clockwise: rotation 350 and target 10 give 360 - 350 + 10 = 20 degrees
                // to go. Counterclockwise: rotation 10 and target 350 give 10 + (360 - 350) = 20.
                if ( this.RotationSpeed > 0 ) //clockwise
                {
                    if ( this.DisappearAtRotation < this.RotationDegrees )
                        DiffToHit = 360 - this.RotationDegrees + this.DisappearAtRotation;
                    else
                        DiffToHit = this.DisappearAtRotation - this.RotationDegrees;
                }
                else //counterclockwise
                {
                    if ( this.DisappearAtRotation < this.RotationDegrees )
                        DiffToHit = this.RotationDegrees - this.DisappearAtRotation;
                    else
                        DiffToHit = this.RotationDegrees + ( 360 - this.DisappearAtRotation );
                }
                // The effect dies if this frame's step covers the remaining distance; the rotation
                // is still applied first.
                if ( Mathf.Abs( DiffToAdd ) >= Mathf.Abs( DiffToHit ) )
                    NeedsToDie = true;
            }

            // Wraps once per frame into the 0 to 360 range, e.g. -5 becomes 355 and 365 becomes 5.
            // A single step larger than 360 would stay out of range.
            this.RotationDegrees += DiffToAdd;
            if ( this.RotationDegrees < 0 )
                this.RotationDegrees = 360 + this.RotationDegrees;
            if ( this.RotationDegrees > 360 )
                this.RotationDegrees -= 360;
        }

        // The offset is captured before movement so the checks below can spot a threshold being
        // crossed between the old and new offset.
        float OldOffsetFromEntityX = this.OffsetFromEntity.x;
        float OldOffsetFromEntityY = this.OffsetFromEntity.y;
        if ( this.DXPerSecond != 0 || this.DYPerSecond != 0 )
        {
            if ( this.DXPerSecond != 0 )
            {
                float XDiff = this.DXPerSecond * EffectiveDeltaTime;
                this.AddToLocationXRelativeOrNormal( XDiff );
            }
            if ( this.DYPerSecond != 0 )
            {
                float YDiff = this.DYPerSecond * EffectiveDeltaTime;
                this.AddToLocationYRelativeOrNormal( YDiff );
            }
        }

        // Gravity adds a constant per-second amount to Y only, on top of DYPerSecond.
        if ( this.GravityRate != 0 )
            this.AddToLocationYRelativeOrNormal( this.GravityRate * EffectiveDeltaTime );

        bool KillForDisappearAt = false;
        // Either direction of crossing ends the effect. Because the comparisons include equality,
        // an offset that already sits on the threshold also counts as a crossing.
        if ( this.UseDisappearAtOffsetX )
        {
            if ( OldOffsetFromEntityX <= this.DisappearAtOffsetX && this.OffsetFromEntity.x >= this.DisappearAtOffsetX )
                KillForDisappearAt = true;
            if ( OldOffsetFromEntityX >= this.DisappearAtOffsetX && this.OffsetFromEntity.x <= this.DisappearAtOffsetX )
                KillForDisappearAt = true;
        }
        if ( this.UseDisappearAtOffsetY )
        {
            if ( OldOffsetFromEntityY <= this.DisappearAtOffsetY && this.OffsetFromEntity.y >= this.DisappearAtOffsetY )
                KillForDisappearAt = true;
            if ( OldOffsetFromEntityY >= this.DisappearAtOffsetY && this.OffsetFromEntity.y <= this.DisappearAtOffsetY )
                KillForDisappearAt = true;
        }

        // The animator's end flag is only honoured when rotation is not driving the lifetime. A
        // looping effect clears the flag and keeps going; a non-looping one ends here.
        this.Animator.UpdateNonSim( EffectiveDeltaTime );

        if ( !this.UseDisappearAtRotation && this.Animator.Counter.HasHitEnd )
        {
            if ( this.LoopAnimation )
                this.Animator.Counter.HasHitEnd = false; //we gotta clear the 'hit end' thing ourselves, if we're just using the rollup function
            else
                return false;
        }
        
        // Reaching here with no kill condition returns true, meaning the effect should be kept.
        if ( NeedsToDie || KillForDisappearAt )
            return false;

        return true;
    }

    public void Render( UnityRenderer R, DrawLayer Layer )
    {
        // Drawing is skipped while the current image is still loading and while the start delay
        // runs, so a delayed effect shows nothing.
        IGameImage CurrentDrawable = this.Animator.Image;
        if ( CurrentDrawable.CheckIfNeedsToLoad() )
            return;
        if ( RemainingTimeToDelayBeforeShow > 0 )
            return;

        // The skip flag is cleared as it is used, so only a single draw is dropped.
        if ( this.NeedsToSkipNextFrame )
        {
            NeedsToSkipNextFrame = false;
            return;
            //because very VERY rarely we get a newly created animation with a 0ms frame, given the way the normal animations work
        }

        //to clarify, there are different diffuse colors: the per-effect one, and the one as a result of both that and possible alpha blending
        ShaderType ShaderToUse = this.Shader;
        // Alpha is folded into the color only when it is below 1; otherwise the stored color is
        // used as is.
        Color CurrentDiffuseColor = this.CurrentAlpha < 1 ? ColorMath.FromAlphaAndColor( this.DiffuseColor, this.CurrentAlpha ) : this.DiffuseColor;
        switch ( ShaderToUse )
        {
            case ShaderType.HSV:
            case ShaderType.HSVAdditive:
                R.NextHueShift = this.HueShift;
                break;
        }

        //any effect at this zoom level is really tiny, so slowly scale it up
        float ScaleMultiplierIfZoomIsVeryOut = 1;
        // When zoomed out, the size grows linearly with the zoom shortfall, e.g. zoom 0.5 gives 1
        // + 0.5 = 1.5. This boost only applies on the branch below where CurrentScale is exactly
        // 1; an effect with any other scale draws at its own scale.
        if ( Game.Instance.Zoom < 1 )
            ScaleMultiplierIfZoomIsVeryOut += ( 1 - Game.Instance.Zoom ) * 1;

        if ( this.CurrentScale != 1 )
        {
            R.DrawImageScaled( CurrentDrawable, this.CurrentLocation.X, this.CurrentLocation.Y - this.OffsetAboveForCenter,
                CurrentDiffuseColor, ShaderToUse,
                this.RotationDegrees, 0,
                this.CurrentScale,
                this.MirrorOnXAxis, this.MirrorOnYAxis, false, this.DrawFrom, AnchorLocation.Center,
                Layer );
        }
        else
        {
            R.DrawImageScaled( CurrentDrawable, this.CurrentLocation.X, this.CurrentLocation.Y - this.OffsetAboveForCenter,
                CurrentDiffuseColor, ShaderToUse,
                this.RotationDegrees, 0, ScaleMultiplierIfZoomIsVeryOut,
                this.MirrorOnXAxis, this.MirrorOnYAxis, false, this.DrawFrom, AnchorLocation.Center, Layer );
        }
    }


    /// <summary>
    /// Should only be called by the main thread
    /// </summary>
    public static NonSimEffect Create( NonSimEffectType Type, int OffsetAboveForCenter, ZenmevelPoint Location, float DXPerSecond, float DYPerSecond, 
        float RotationDegrees, float RotationSpeed, Color DiffuseColor, float AnimatorSpeed, bool LoopAnimation,
        ShaderType Shader, bool MirrorOnXAxis, bool MirrorOnYAxis, float CurrentAlpha, float AlphaFadeInSpeed, float AlphaFadeOutSpeed,
        float MinimumFadeOutAlpha, float MaximumFadeInAlpha, float RemainingTimeToDelayBeforeShow,
        float CurrentScale, float TargetScale, float ScaleChangeSpeed, float HueShift, float GravityRate )
    {
        // The constructor runs first because it builds the animator and type data.
        // SetCurrentLocation then fills both position copies, and OffsetFromEntity starts at zero.
        NonSimEffect toReturn = new NonSimEffect( Type, OffsetAboveForCenter, AnimatorSpeed, LoopAnimation );
        toReturn.SetCurrentLocation( Location );
        toReturn.DXPerSecond = DXPerSecond;
        toReturn.DYPerSecond = DYPerSecond;
        toReturn.RotationDegrees = RotationDegrees;
        toReturn.RotationSpeed = RotationSpeed;
        toReturn.DiffuseColor = DiffuseColor;
        toReturn.Shader = Shader;
        toReturn.MirrorOnXAxis = MirrorOnXAxis;
        toReturn.MirrorOnYAxis = MirrorOnYAxis;
        toReturn.CurrentAlpha = CurrentAlpha;
        toReturn.AlphaFadeInSpeed = AlphaFadeInSpeed;
        toReturn.AlphaFadeOutSpeed = AlphaFadeOutSpeed;
        toReturn.MinimumFadeOutAlpha = MinimumFadeOutAlpha;
        toReturn.MaximumFadeInAlpha = MaximumFadeInAlpha;
        toReturn.RemainingTimeToDelayBeforeShow = RemainingTimeToDelayBeforeShow;
        toReturn.CurrentScale = CurrentScale;
        toReturn.TargetScale = TargetScale;
        toReturn.ScaleChangeSpeed = ScaleChangeSpeed;
        toReturn.HueShift = HueShift;
        toReturn.GravityRate = GravityRate;
        return toReturn;
    }
}
