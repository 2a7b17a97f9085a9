/*
 * Fades a color through a list of colors in order, looping back to the first after the last. Each
 * call to Update checks whether CurrentColor has reached the target entry; if so it picks the next
 * entry and works out a rate for each channel. It then moves every channel toward the target by
 * that rate times the game's delta time, clamping so the channel lands exactly on the target.
 */
using System;
using UnityEngine;

public class ColorCycle
{
    /// <summary>
    /// Must hold at least one color, because the constructor reads element 0.
    /// </summary>
    public Color[] ColorList;
    public Color CurrentColor;
    /// <summary>
    /// Index of the color being approached. It starts at 0, which equals the starting CurrentColor,
    /// so the first Update moves straight on to index 1, or back to 0 for a one-color list.
    /// </summary>
    public int CurrentColorIndex = 0;
    public float NumberOfStepsPerChange = 1.0f;

    /// <summary>
    /// Per-channel rate: the absolute distance to the target divided by NumberOfStepsPerChange,
    /// recomputed only when a target is reached. Example: r going from 0.2 to 0.8 with 2 steps
    /// gives 0.3, and with a delta time of 0.1 the channel moves 0.03 per Update.
    /// </summary>
    private float ChangeAmountForR = 0.0f;
    private float ChangeAmountForG = 0.0f;
    private float ChangeAmountForB = 0.0f;
    private float ChangeAmountForA = 0.0f;

    public ColorCycle( float NumberOfStepsPerChange, params Color[] ColorList )
    {
        this.NumberOfStepsPerChange = NumberOfStepsPerChange;
        this.ColorList = ColorList;
        this.CurrentColor = ColorList[0];
    }

    public void Update()
    {
        Color NewColor = ColorList[CurrentColorIndex];
        Color OldColor = CurrentColor;
        // Exact equality is reliable here because the clamps below set each channel to the target
        // value once it would pass it.
        if ( OldColor.r == NewColor.r && OldColor.g == NewColor.g && OldColor.b == NewColor.b && OldColor.a == NewColor.a )
        {
            CurrentColorIndex++;
            if ( CurrentColorIndex >= ColorList.Length )
                CurrentColorIndex = 0;
            NewColor = ColorList[CurrentColorIndex];

            ChangeAmountForR = Math.Abs( OldColor.r - NewColor.r ) / NumberOfStepsPerChange;
            ChangeAmountForG = Math.Abs( OldColor.g - NewColor.g ) / NumberOfStepsPerChange;
            ChangeAmountForB = Math.Abs( OldColor.b - NewColor.b ) / NumberOfStepsPerChange;
            ChangeAmountForA = Math.Abs( OldColor.a - NewColor.a ) / NumberOfStepsPerChange;
        }
        float r = OldColor.r;
        float g = OldColor.g;
        float b = OldColor.b;
        float a = OldColor.a;
        float OurAmount = 0.0f;

        if ( r != NewColor.r )
        {
            OurAmount = ChangeAmountForR * World.Instance.GetGameDeltaTime( false );
            // The rates are absolute values, so the direction of travel comes from this
            // comparison, and the clamp stops the channel from overshooting.
            if ( r > NewColor.r )
            {
                r -= OurAmount;
                if ( r < NewColor.r )
                    r = NewColor.r;
            }
            else
            {
                r += OurAmount;
                if ( r > NewColor.r )
                    r = NewColor.r;
            }
        }
        if ( g != NewColor.g )
        {
            OurAmount = ChangeAmountForG * World.Instance.GetGameDeltaTime( false );
            if ( g > NewColor.g )
            {
                g -= OurAmount;
                if ( g < NewColor.g )
                    g = NewColor.g;
            }
            else
            {
                g += OurAmount;
                if ( g > NewColor.g )
                    g = NewColor.g;
            }
        }
        if ( b != NewColor.b )
        {
            OurAmount = ChangeAmountForB * World.Instance.GetGameDeltaTime( false );
            if ( b > NewColor.b )
            {
                b -= OurAmount;
                if ( b < NewColor.b )
                    b = NewColor.b;
            }
            else
            {
                b += OurAmount;
                if ( b > NewColor.b )
                    b = NewColor.b;
            }
        }
        if ( a != NewColor.a )
        {
            OurAmount = ChangeAmountForA * World.Instance.GetGameDeltaTime( false );
            if ( a > NewColor.a )
            {
                a -= OurAmount;
                if ( a < NewColor.a )
                    a = NewColor.a;
            }
            else
            {
                a += OurAmount;
                if ( a > NewColor.a )
                    a = NewColor.a;
            }
        }

        CurrentColor = new Color( r, g, b, a );
    }
}
