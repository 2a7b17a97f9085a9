/*
 * Tracks a fade-in amount for each NonWindowFadeDisplayType so that elements appear gradually once
 * they start being drawn. Initialize fills the static Lookup with one instance per type. While
 * drawing, Fade stamps the type with CurrentFrameDrawCycle and applies that type's current fade to
 * the colour. UpdateAllNonSim advances or resets every type's fade, and IncrementDrawCycle moves
 * the current cycle into LastFrameDrawCycle. A type stamped in the current or previous cycle keeps
 * fading in; otherwise its fade drops back to zero.
 */
using System;
using System.Linq;
using UnityEngine;

public class NonWindowFadeDisplayTypeData
{
    public NonWindowFadeDisplayType Type;
    public int MostRecentDisplayedFrameDrawCycle = 0;
    public float FadeInAmount = 0f;
    public float FadeSpeed = 3f;

    public NonWindowFadeDisplayTypeData( NonWindowFadeDisplayType Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            case NonWindowFadeDisplayType.MessageNPC:
            case NonWindowFadeDisplayType.MessageDeadCharacter:
            case NonWindowFadeDisplayType.MessageFoundBag:
            case NonWindowFadeDisplayType.MessageEntrance:
            case NonWindowFadeDisplayType.DialogueNPC:
            case NonWindowFadeDisplayType.TextInterjection:
                // These message, dialogue and interjection types fade in three times faster than
                // the default of 3.
                FadeSpeed = 9f;
                break;
        }
    }

    public static Color Fade( NonWindowFadeDisplayType Type, Color Color )
    {
        // Length is a count rather than a real type and has no Lookup slot, so the colour passes
        // straight through.
        if ( Type == NonWindowFadeDisplayType.Length )
            return Color;

        NonWindowFadeDisplayTypeData Data = NonWindowFadeDisplayTypeData.Lookup[ (int)Type ];
        Data.MostRecentDisplayedFrameDrawCycle = NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle;

        if ( Data.FadeInAmount < 1f )
            return ColorMath.FromAlphaAndColor( Color, Data.FadeInAmount );
        else
            return Color;
    }

    public void UpdateNonSim()
    {
        if ( MostRecentDisplayedFrameDrawCycle != NonWindowFadeDisplayTypeData.LastFrameDrawCycle &&
             MostRecentDisplayedFrameDrawCycle != NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle )
        {
            // -1 lies outside the 0 to 200 cycle range, so it matches neither cycle until Fade
            // stamps the type again.
            MostRecentDisplayedFrameDrawCycle = -1;
            FadeInAmount = 0f;
        }
        else
        {
            if ( FadeInAmount < 1f )
            {
                // Example: FadeSpeed 3 with a delta of 0.1 gives 0.3, 0.6 and 0.9, then 1.2, which
                // is clamped to 1.
                FadeInAmount += FadeSpeed * World.Instance.GetGameDeltaTime( false );
                if ( FadeInAmount > 1f )
                    FadeInAmount = 1f;
            }
        }
    }

    public static int LastFrameDrawCycle = 0;
    public static int CurrentFrameDrawCycle = 0;
    public static NonWindowFadeDisplayTypeData[] Lookup = new NonWindowFadeDisplayTypeData[ (int)NonWindowFadeDisplayType.Length ];
    public static void Initialize()
    {
        NonWindowFadeDisplayTypeData Data;
        for ( NonWindowFadeDisplayType i = NonWindowFadeDisplayType.MessageNPC; i < NonWindowFadeDisplayType.Length; i++ )
        {
            Data = new NonWindowFadeDisplayTypeData( i );
            NonWindowFadeDisplayTypeData.Lookup[ (int)Data.Type ] = Data;
        }
    }

    public static void UpdateAllNonSim()
    {
        NonWindowFadeDisplayTypeData Data;
        for ( NonWindowFadeDisplayType i = NonWindowFadeDisplayType.MessageNPC; i < NonWindowFadeDisplayType.Length; i++ )
        {
            Data = NonWindowFadeDisplayTypeData.Lookup[ (int)i ];
            Data.UpdateNonSim();
        }
    }

    public static void IncrementDrawCycle()
    {
        NonWindowFadeDisplayTypeData.LastFrameDrawCycle = NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle;
        NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle++;
        // The counter wraps from 201 back to 0, so stamps are only ever compared for equality,
        // never ordered.
        if ( NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle > 200 )
            NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle = 0;
    }
}
