/*
 * Holds the data and per-frame state of cutscene segments. Each segment owns text displays, which
 * type out lists of text pieces page by page, and sprite displays, which move position, alpha,
 * rotation, scale and UV values across a list of timed phases. SceneSegment passes Update,
 * TryAdvance, Reset and ClearTransitionalData down to its children, so a caller can drive a whole
 * segment through it. Text progress lives in each piece's visibility and character counters and in
 * each display's CurrentMinSegmentShow, and Reset zeroes them so a segment can be replayed. The
 * sprite getters that take elapsed seconds compute their values from that time alone, through one
 * shared phase lookup that handles looping by bouncing back and forth through the phases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///
/// A single timed segment of a cutscene
/// A segment can have multiple text displays
/// 

public class SceneSegment
{

    /// <summary>
    /// When Theme is non-null, Reset loads its images if preloading is requested. The music name,
    /// auto-advance time and theme offsets are only stored here, for callers to read.
    /// </summary>
    public readonly GameTheme Theme;
    public readonly string OverrideMusicTrackName;
    public readonly float SecondsUntilAutoAdvance;

    public readonly int ThemeOffsetX = 0;
    public readonly int ThemeOffsetY = 0;
    public readonly bool JumpToThemeOffset = false;

    public readonly List<SceneTextDisplay> TextDisplays = new List<SceneTextDisplay>();
    public readonly List<SceneSpriteDisplay> SpriteDisplays = new List<SceneSpriteDisplay>();

    /// <summary>
    /// The constructor overwrites the zero and false initializers on the offset fields with
    /// whatever the caller passes.
    /// </summary>
    public SceneSegment( GameTheme Theme, string OverrideMusicTrackName, float SecondsUntilAutoAdvance, int ThemeOffsetX, int ThemeOffsetY, bool JumpToThemeOffset )
    {
        this.Theme = Theme;
        this.OverrideMusicTrackName = OverrideMusicTrackName;
        this.SecondsUntilAutoAdvance = SecondsUntilAutoAdvance;

        this.ThemeOffsetX = ThemeOffsetX;
        this.ThemeOffsetY = ThemeOffsetY;
        this.JumpToThemeOffset = JumpToThemeOffset;
    }

    /// <summary>
    /// Advances the typing of every text display by one tick. Sprite displays need no per-frame
    /// step because their getters work from elapsed seconds.
    /// </summary>
    public void Update()
    {
        foreach ( SceneTextDisplay Display in TextDisplays )
            Display.Update();
    }

    /// <summary>
    /// Calls TryAdvance on every text display without stopping at the first false, so each display
    /// reveals or completes its current text on the same press. Returns true only when every
    /// display reports it had nothing left to show, which is also the result when there are no text
    /// displays.
    /// </summary>
    public bool TryAdvance()
    {
        bool ToReturn = true;
        foreach ( SceneTextDisplay Display in TextDisplays )
            if ( !Display.TryAdvance() )
                ToReturn = false;
        return ToReturn;
    }

    /// <summary>
    /// Text state is always reset. Image loading happens only on request, with the theme loaded
    /// first and then each sprite display's images queued at high priority.
    /// </summary>
    public void Reset( bool ShouldPreload )
    {
        foreach ( SceneTextDisplay Display in TextDisplays )
            Display.Reset();

        if ( ShouldPreload )
        {
            if ( Theme != null )
                Theme.LoadThemeImages( true );
            foreach ( SceneSpriteDisplay Display in SpriteDisplays )
                Display.PreloadImages();
        }
    }

    /// <summary>
    /// Clears only the sprite displays' drawn and transitional coordinates. Text progress is left
    /// alone, since Reset handles that.
    /// </summary>
    public void ClearTransitionalData()
    {
        foreach ( SceneSpriteDisplay Display in SpriteDisplays )
            Display.ClearTransitionalData();
    }
}

/// <summary>
/// Shows its pieces in pages. A piece whose ShowsImmediatelyAfterPrior is false starts a new page,
/// and the chained pieces after it join that page once the text before them has finished typing.
/// </summary>
public class SceneTextDisplay
{
    public readonly List<SceneTextDisplaySegment> Segments;
    public readonly BitmapFontType TextFont;
    public readonly int Width;
    public readonly int LocationX;
    public readonly int LocationY;
    public readonly bool ShowBackground;

    /// <summary>
    /// Index of the first piece of the page being shown. Pieces below it are skipped by Update and
    /// Render, which is how older pages disappear.
    /// </summary>
    public int CurrentMinSegmentShow = 0;

    public SceneTextDisplay( List<SceneTextDisplaySegment> Segments, BitmapFontType TextFont, int Width, int LocationX, int LocationY, bool ShowBackground )
    {
        this.Segments = Segments;
        this.TextFont = TextFont;
        this.Width = Width;
        this.LocationX = LocationX;
        this.LocationY = LocationY;
        this.ShowBackground = ShowBackground;
    }

    /// <summary>
    /// Walks the pieces from the current page start. It reveals and types each one in turn and
    /// stops at the first piece that is still typing or not yet allowed to show. Example: pieces A
    /// (new page), B (chained), C (new page) start with only A typing. B appears after A finishes,
    /// and C waits until TryAdvance makes it visible, at which point the page start moves to C's
    /// index.
    /// </summary>
    public void Update()
    {
        int Index = 0;
        foreach ( SceneTextDisplaySegment Display in Segments )
        {
            //don't bother with it if we're already done with this index
            if ( CurrentMinSegmentShow <= Index )
            {
                // A hidden piece may appear on its own only at the page start or when chained. A
                // hidden piece that starts a new page blocks the loop until TryAdvance reveals it.
                if ( !Display.CurrentIsVisible )
                {
                    if ( Index <= CurrentMinSegmentShow || Display.ShowsImmediatelyAfterPrior )
                        //go ahead and set it to visible
                        Display.CurrentIsVisible = true;
                    else
                        //just have to stop here, until later
                        break;
                }

                //if we're visible,then this should always be true; but we'll keep the check here as a note that we need to remember this path is possible
                if ( Display.CurrentIsVisible )
                {
                    // A visible piece that starts a page and lies beyond the current start becomes
                    // the new page start. From then on, earlier pieces are skipped in Update and
                    // hidden in Render.
                    if ( !Display.ShowsImmediatelyAfterPrior )
                    {
                        if ( CurrentMinSegmentShow < Index )
                            //this is the new highest, because we're starting a new one anyway
                            CurrentMinSegmentShow = Index;
                    }
                }

                //if it's not done in this cycle, it's not done, so don't continue to the next ones
                if ( !Display.Update( TextFont, Width ) )
                    break;
            }

            //at the end of the loop, move to the next one
            Index++;
        }
    }

    /// <summary>
    /// Asks each piece in order to advance and stops at the first one that takes the action.
    /// Finished pieces return true and are passed over, so one call either reveals the next
    /// page-starting piece or completes the typing of the first unfinished one. The result is true
    /// only when every piece is already fully shown.
    /// </summary>
    public bool TryAdvance()
    {
        int Index = 0;
        foreach ( SceneTextDisplaySegment Display in Segments )
        {
            if ( Index > CurrentMinSegmentShow )
                Index = CurrentMinSegmentShow;

            if ( !Display.TryAdvance() )
                return false;
            Index++;
        }
        return true;
    }


    /// <summary>
    /// Returns to the first page, and each piece drops its visibility, typed count, sound flag and
    /// measured size.
    /// </summary>
    public void Reset()
    {
        CurrentMinSegmentShow = 0;
        foreach ( SceneTextDisplaySegment Display in Segments )
            Display.Reset();
    }

    /// <summary>
    /// Draws an optional background panel sized to the whole current page, then the typed text of
    /// the visible pieces on that page, stacked downward from LocationX and LocationY.
    /// </summary>
    public void Render( UnityRenderer R )
    {
        int X = LocationX;
        int Y = LocationY;
        if ( ShowBackground )
        {
            // The background pass measures the current page: pieces before the page start are
            // skipped, and the loop ends at the next piece that starts a new page.
            int MaxWidth = 0;
            int TotalHeight = 0;
            int Index = 0;
            foreach ( SceneTextDisplaySegment Display in Segments )
            {
                //not yet in range
                if ( CurrentMinSegmentShow > Index )
                {
                    Index++;
                    continue;
                }

                // A piece beyond the page start that is not chained belongs to the next page, so
                // it ends the measurement.
                if ( CurrentMinSegmentShow < Index )
                {
                    if ( !Display.ShowsImmediatelyAfterPrior )
                        break;
                }

                //always fill this, so that later segments that haven't been unlocked yet can have a guaranteed size
                Display.EnsureHasSetSize( TextFont, Width );

                if ( Display.TextSize.Width > MaxWidth )
                    MaxWidth = Display.TextSize.Width;

                TotalHeight += Display.TextSize.Height;

                Index++;
            }

            // The panel is 10 units wider than the widest piece and as tall as the sum of the
            // page's piece heights. Because even pieces not yet visible are measured, the panel
            // keeps the same size while text appears. Example: pieces 120 by 16 and 90 by 32 give
            // a 130 by 48 panel.
            R.Draw9PartSprite( Game.defPanelTextWhite, X, Y, MaxWidth + 10, TotalHeight, true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.CutsceneGUIAndText );
        }

        //now actually print
        {
            int Index = 0;
            foreach ( SceneTextDisplaySegment Display in Segments )
            {
                //only visible ones in range that have at least one character showing
                if ( Display.CurrentIsVisible && CurrentMinSegmentShow <= Index && Display.CurrentCharactersDisplayed > 0 )
                {
                    // Draws only the typed prefix. Example: text "Hello" with 3 characters
                    // displayed draws "Hel", and the full string is used once the count reaches or
                    // passes the length, since Update keeps counting past the end.
                    R.DrawSpriteText( Display.CurrentCharactersDisplayed >= Display.Text.Length ? Display.Text : Display.Text.Substring(0, Display.CurrentCharactersDisplayed), X, Y, 14f, Display.TextInnerColor, TextFont, DrawIn.ScreenUnits, DrawLayer.CutsceneGUIAndText );

                    // Only drawn pieces move the pen down, so a hidden or empty piece leaves no
                    // gap.
                    Y += Display.TextSize.Height;
                }

                Index++;
            }
        }
    }
}

/// <summary>
/// One piece of text typed out a character at a time, with an optional sound played on its first
/// typing tick.
/// </summary>
public class SceneTextDisplaySegment
{
    /// <summary>
    /// Not readonly because EnsureHasSetSize passes it by ref to the renderer's
    /// measure-and-word-wrap call, and that call can replace it with wrapped text.
    /// </summary>
    public string Text;
    public readonly bool ShowsImmediatelyAfterPrior;
    public readonly Color TextInnerColor;
    public readonly Color TextOuterColor;
    public readonly string SoundOnShow;

    /// <summary>
    /// Filled once by EnsureHasSetSize. Render uses its width and height for both the panel size
    /// and the line spacing.
    /// </summary>
    public ZenmevelSize TextSize;

    /// <summary>
    /// Number of Update calls per revealed character. The initializer of 1 is always replaced by
    /// the constructor's argument.
    /// </summary>
    public readonly int MaxDisplaySkip = 1;
    public bool CurrentIsVisible = false;
    public int CurrentCharactersDisplayed = 0;
    public int CurrentCharactersDisplaySkip = 0;
    public bool HasSetSize = false;
    public bool HasPlayedSound = false;

    public SceneTextDisplaySegment( string Text, bool ShowsImmediatelyAfterPrior, int MaxDisplaySkip, string TextBorderColorName, string SoundOnShow )
    {
        this.Text = Text;
        this.ShowsImmediatelyAfterPrior = ShowsImmediatelyAfterPrior;
        this.MaxDisplaySkip = MaxDisplaySkip;
        this.SoundOnShow = SoundOnShow;

        // "darkred" selects light red text with a darker red outline color. Any other name, null
        // included, falls back to the gray pair.
        switch ( TextBorderColorName )
        {
            case "darkred":
                this.TextInnerColor = ColorMath.LightestRed;
                this.TextOuterColor = ColorMath.DarkerRed;
                break;
            default:
                this.TextInnerColor = ColorMath.LightestGray;
                this.TextOuterColor = ColorMath.DarkerGray;
                break;
        }
    }

    /// <summary>
    /// One typing tick: measures the text if needed, plays the show sound once, and reveals a
    /// character every MaxDisplaySkip ticks. Example: with MaxDisplaySkip 3, ticks 1 and 2 reveal
    /// nothing, tick 3 reveals one character and resets the counter, so a 10-character text takes
    /// 30 ticks. A value of 0 or 1 reveals one character per tick.
    /// </summary>
    public bool Update( BitmapFontType TextFont, int Width )
    {
        EnsureHasSetSize( TextFont, Width );

        // HasPlayedSound is set even when no sound name is given, so the check runs only on the
        // first tick after each Reset.
        if ( !this.HasPlayedSound )
        {
            if ( this.SoundOnShow != "" )
                Game.Instance.PlaySound( this.SoundOnShow, SoundType.GeneralSound );
            this.HasPlayedSound = true;
        }
        this.CurrentCharactersDisplaySkip++;
        if ( this.CurrentCharactersDisplaySkip >= this.MaxDisplaySkip )
        {
            this.CurrentCharactersDisplaySkip = 0;
            this.CurrentCharactersDisplayed++;
        }

        // True once every character is shown. Empty text reports done on its first tick. The count
        // keeps rising on later calls, which Render tolerates.
        return this.CurrentCharactersDisplayed >= this.Text.Length;
    }

    /// <summary>
    /// Measures and word-wraps only once per Reset, because the wrap rewrites Text. It is called
    /// from both Update and Render, so whichever runs first does the measuring.
    /// </summary>
    public void EnsureHasSetSize( BitmapFontType TextFont, int Width )
    {
        if ( !this.HasSetSize )
        {
            this.HasSetSize = true;
            this.TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Text, Width, TextFont, 14f );
        }
    }

    /// <summary>
    /// Each call takes one step: a hidden piece becomes visible, a visible but unfinished piece
    /// jumps to fully typed, and only an already finished piece returns true to let the caller move
    /// on. Example: a fresh piece needs two false-returning calls before a third returns true,
    /// assuming Update has not finished it in between.
    /// </summary>
    public bool TryAdvance()
    {
        if ( !this.CurrentIsVisible )
        {
            this.CurrentIsVisible = true;
            return false;
        }

        //if still went beyond... well, just fill it to the end anyway
        if ( this.CurrentCharactersDisplayed < this.Text.Length )
        {
            this.CurrentCharactersDisplayed = this.Text.Length;
            return false;
        }


        return true;
    }

    /// <summary>
    /// Clearing HasSetSize makes the next Update or Render measure again, starting from the text as
    /// the previous wrap left it.
    /// </summary>
    public void Reset()
    {
        this.CurrentIsVisible = false;
        this.CurrentCharactersDisplayed = 0;
        this.CurrentCharactersDisplaySkip = 0;
        this.HasSetSize = false;
        this.HasPlayedSound = false;
    }
}

/// <summary>
/// A sprite shown either through an animator or through a single image, moved by its list of timed
/// phases. It can also hold several desynchronized copies of the animator for randomized variants.
/// </summary>
public class SceneSpriteDisplay
{
    private readonly GameImageAnimator animator;
    /// <summary>
    /// The animator, when present, takes precedence over the single image.
    /// </summary>
    public GameImage CurrentImage
    {
        get
        {
            if ( animator != null )
                return animator.CurrentImage;
            else
                return img;
        }
    }
    private readonly GameImage img;
    public readonly bool LoopsMovement;

    /// <summary>
    /// Restarts the main animator and every randomized copy together.
    /// </summary>
    public void SetAnimationIfAny()
    {
        if ( animator != null )
            animator.SetAnimation();
        if ( animatorCopies != null )
            foreach ( GameImageAnimator Copy in animatorCopies )
                Copy.SetAnimation();
    }

    /// <summary>
    /// Example: with 3 copies, index 7 wraps to 7 − 3 − 3 = 1. When there are no copies, only one
    /// copy, or a negative index, the single image is returned instead, not the animator's image.
    /// </summary>
    public GameImage GetCurrentRandomizedImage( int RandomizedImage )
    {
        if ( animatorCopies != null && RandomizedImage >= 0 && animatorCopies.Length > 1 )
        {
            while ( RandomizedImage >= animatorCopies.Length )
                RandomizedImage -= animatorCopies.Length;
            return animatorCopies[ RandomizedImage ].CurrentImage;
        }
        else
        {
            return img;
        }
    }

    GameImageAnimator[] animatorCopies = null;
    /// <summary>
    /// Clones the animator NumberToCreate times and pushes each clone's start and end hold times
    /// out by random amounts, so copies shown side by side do not animate in step.
    /// </summary>
    public void CreateRandomizedAnimatorCopies( int NumberToCreate, float MaxStartOffsetBig, float MaxStartOffsetSmall )
    {
        // Does nothing without an animator or when copies already exist, so repeated calls keep
        // the first set.
        if ( animator == null || animatorCopies != null )
            return;

        animatorCopies = new GameImageAnimator[ NumberToCreate ];
        for ( int i = 0; i < animatorCopies.Length; i++ )
        {
            GameImageAnimator AnimatorCopy = animator.GetCopy(true);
            animatorCopies[i] = AnimatorCopy;

            // Offsets apply only when both limits are positive. A coin flip then decides whether
            // the start gets up to the big limit and the end up to the small one, or the other way
            // round.
            if (MaxStartOffsetBig > 0 && MaxStartOffsetSmall > 0)
            {
                if (Configuration.PermanentRandom.Next(0, 100) > 50)
                {
                    AnimatorCopy.MaxAnimationTimeAtStart += Configuration.PermanentRandom.NextFloat(0, MaxStartOffsetBig);
                    AnimatorCopy.MaxAnimationTimeAtEnd += Configuration.PermanentRandom.NextFloat(0, MaxStartOffsetSmall);
                }
                else
                {
                    AnimatorCopy.MaxAnimationTimeAtStart += Configuration.PermanentRandom.NextFloat(0, MaxStartOffsetSmall);
                    AnimatorCopy.MaxAnimationTimeAtEnd += Configuration.PermanentRandom.NextFloat(0, MaxStartOffsetBig);
                }
            }
        }
    }

    /// <summary>
    /// Per-display coordinate and transition state. Here it is only reset to zero and false by
    /// ClearTransitionalData.
    /// </summary>
    public Vector2 LastCoordinatesDrawnAt = ZenmevelPoint.ZeroZeroPoint.ToVector2();
    public Vector2 TransitionalCoordinates = ZenmevelPoint.ZeroZeroPoint.ToVector2();
    public bool InTransition = false;

    public readonly List<SceneSpriteDisplayPhase> Phases = new List<SceneSpriteDisplayPhase>();

    public SceneSpriteDisplay( GameImageAnimator Animator, GameImage Img, bool LoopsMovement )
    {
        this.animator = Animator;
        this.img = Img;
        this.LoopsMovement = LoopsMovement;
    }

    /// <summary>
    /// Marks the single image and every non-null animator frame as high priority and queues it for
    /// loading. Null entries in the frame list are skipped.
    /// </summary>
    public void PreloadImages()
    {
        if ( img != null )
        {
            img.IsHighPriorityLoad = true;
            img.QueueForLoading();
        }
        if ( animator != null )
            foreach ( GameImage Image in animator.ImageList )
            {
                if ( Image == null )
                    continue;
                Image.IsHighPriorityLoad = true;
                Image.QueueForLoading();
            }
    }

    public void ClearTransitionalData()
    {
        LastCoordinatesDrawnAt = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        TransitionalCoordinates = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        InTransition = false;
    }

    /// <summary>
    /// When this display has an animator, a match requires the other display to have an animator
    /// with the same image list. Otherwise both single images must exist and share a filename. The
    /// other display's animator is not checked in that second case.
    /// </summary>
    public bool GetUsesSameResourceAs( SceneSpriteDisplay OtherSpriteDisplay )
    {
        if ( animator != null )
        {
            if ( OtherSpriteDisplay.animator == null || !animator.HasSameImageListAs( OtherSpriteDisplay.animator ) )
                return false;
        }
        else
        {
            if ( img == null || OtherSpriteDisplay.img == null || img.Filename != OtherSpriteDisplay.img.Filename )
                return false;
        }
        return true;
    }

    /// <summary>
    /// Turns seconds into the segment into a phase index, the phase to interpolate toward (−1 when
    /// there is none), and the seconds inside the current phase. Example: durations 2, 3, 1 at 4
    /// seconds gives phase 1, next phase 2 and 2 seconds in, subtracting 2 then stopping because 3
    /// &gt; 2. An empty list gives −1 for both indices, which is why every caller checks for −1.
    /// </summary>
    private void GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref float CurrentSegmentSecondsElapsed, out int CurrentPhaseIndex, out int NextPhaseIndex )
    {
        bool GoingBackwards = false;
        while ( true )
        {
            //works forwards
            if ( !GoingBackwards )
            {
                for ( int i = 0; i < Phases.Count; i++ )
                {
                    // A phase is chosen only if its duration exceeds the remaining time, so
                    // zero-length phases are always passed over and the chosen duration is
                    // positive whenever the elapsed input is not negative.
                    if ( Phases[ i ].DurationInSeconds > CurrentSegmentSecondsElapsed )
                    {
                        CurrentPhaseIndex = i;
                        // Without looping, the last phase has no partner, so callers hold its
                        // starting values for its whole duration instead of interpolating.
                        if ( CurrentPhaseIndex == Phases.Count - 1 )
                        {
                            //we are looping, and this is about to wrap
                            if ( LoopsMovement )
                                NextPhaseIndex = 0;
                            else
                                NextPhaseIndex = -1;
                        }
                        else
                        {
                            NextPhaseIndex = i + 1;
                        }
                        return;
                    }
                    else
                    {
                        CurrentSegmentSecondsElapsed -= Phases[ i ].DurationInSeconds;
                    }
                }
            }
            //works backwards
            else
            {
                // The reverse pass runs from the last phase down, continuing to subtract. Example
                // with looping durations 2, 3, 1 at 7 seconds: the forward pass leaves 1, phase 2
                // uses it up to 0, and phase 1 is chosen with next phase 0.
                for ( int i = Phases.Count - 1; i >= 0; i-- )
                {
                    if ( Phases[ i ].DurationInSeconds > CurrentSegmentSecondsElapsed )
                    {
                        // The remaining seconds are flipped to duration minus remaining, so
                        // callers' PercentComplete falls from 1 toward 0 as time passes. In the
                        // 7-second example this gives 3 of 3, a percent of 1. At phase 0 the
                        // partner wraps to the last phase, because this pass is reached only when
                        // looping.
                        CurrentPhaseIndex = i;
                        if ( i == 0 )
                        {
                            //we are looping, and this is about to wrap
                            if ( LoopsMovement )
                                NextPhaseIndex = Phases.Count - 1;
                            else
                                NextPhaseIndex = -1;
                        }
                        else
                        {
                            NextPhaseIndex = i - 1;
                        }
                        //our elapsed seconds is now going backwards
                        CurrentSegmentSecondsElapsed = Phases[ i ].DurationInSeconds - CurrentSegmentSecondsElapsed;
                        return;
                    }
                    else
                    {
                        CurrentSegmentSecondsElapsed -= Phases[ i ].DurationInSeconds;
                    }
                }
            }

            //got this far?
            if ( LoopsMovement && Phases.Exists( p => p.DurationInSeconds > 0 ) )
            {
                // Reached when a full pass used up all phases. Looping switches direction and
                // repeats, so time bounces back and forth. The check for a positive duration
                // matters because all-zero durations would never reduce the remaining time and the
                // loop would never end.
                GoingBackwards = !GoingBackwards;
                //and it'll now repeat in reverse if we looped forward, or vice versa
            }
            else
            {
                //if we're not looping, that means that we went past the end, and so seconds effectively stop
                CurrentPhaseIndex = Phases.Count - 1;
                // Without looping, time past the end holds at the last phase. An empty list lands
                // here as well, giving −1 for both indices.
                NextPhaseIndex = -1;
                //note that if we are looping, we shouldn't do any of this, and should go back around again
                return;
            }
        }
    }

    /// <summary>
    /// Returns 0 when there is no phase or no partner phase, such as on an empty list or when
    /// holding at the end.
    /// </summary>
    public float GetAverageSpeed( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 || NextPhaseIndex == -1 )
            return 0;

        return this.GetAverageSpeed( CurrentPhaseIndex, NextPhaseIndex );
    }

    /// <summary>
    /// Speed is Manhattan distance over the current phase's duration, plus the wave magnitude for
    /// any curved movement. Example: from (0,0) to (30,40) over 2 seconds gives 70 / 2 = 35, and a
    /// magnitude of 10 on a wave phase gives 80 / 2 = 40.
    /// </summary>
    private float GetAverageSpeed( int FromIndex, int ToIndex )
    {
        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ FromIndex ];
        SceneSpriteDisplayPhase NextPhase = this.Phases[ ToIndex ];

        //first, the simple straight-line speed
        int DeltaX = CurrentPhase.StartingLocation.X - NextPhase.StartingLocation.X;
        if ( DeltaX < 0 )
            DeltaX = -DeltaX;
        int DeltaY = CurrentPhase.StartingLocation.Y - NextPhase.StartingLocation.Y;
        if ( DeltaY < 0 )
            DeltaY = -DeltaY;
        int TotalDiff = DeltaX + DeltaY;

        //now, we add in a little of the trignometric effects just for completeness
        if ( CurrentPhase.MovementType != SceneSpriteMovementType.STRAIGHT_LINE )
            TotalDiff += CurrentPhase.SpecialMovementMaximumMagnitude;

        // Stationary phases return 0 before the division.
        if ( TotalDiff == 0 )
            return 0;

        float TotalSpeed = ( (float)TotalDiff ) / CurrentPhase.DurationInSeconds;

        return TotalSpeed;
    }

    /// <summary>
    /// With an empty list the result is (0,0), and while holding it is the current phase's starting
    /// location.
    /// </summary>
    public Vector2 GetPosition( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return ZenmevelPoint.ZeroZeroPoint.ToVector2();

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingLocation.ToVector2();
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then move the proportionate amount
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        // Straight-line interpolation between the two phases' starting locations. Example: from
        // (10,20) to (50,20) at 0.5 gives (30,20).
        Vector2 ToReturn;
        ToReturn.x = 0;
        ToReturn.y = 0;


        float XDiff = NextPhase.StartingLocation.X - CurrentPhase.StartingLocation.X;
        float XDiffToMove = XDiff * PercentComplete;
        ToReturn.x = CurrentPhase.StartingLocation.X + XDiffToMove;

        float YDiff = NextPhase.StartingLocation.Y - CurrentPhase.StartingLocation.Y;
        float YDiffToMove = YDiff * PercentComplete;
        ToReturn.y = CurrentPhase.StartingLocation.Y + YDiffToMove;

        //to create circles and waves and etc
        if ( CurrentPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_X || CurrentPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
        {
            //one full sine cycle over the course of the phase
            double sin = Math.Sin( 2 * Math.PI * PercentComplete );
            // Adds one full sine cycle across the phase, so the wave offset is 0 at the phase's
            // start, middle and end, and peaks at plus or minus the magnitude at 25 and 75
            // percent.
            ToReturn.x += CurrentPhase.SpecialMovementMaximumMagnitude * (float)sin;
        }

        if ( CurrentPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_Y || CurrentPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
        {
            //one full sine cycle over the course of the phase
            double sin = Math.Sin( 2 * Math.PI*PercentComplete );
            ToReturn.y += CurrentPhase.SpecialMovementMaximumMagnitude * (float)sin;
        }
        return ToReturn;
    }

    /// <summary>
    /// With an empty list the result is fully opaque, and while holding it is the current phase's
    /// starting alpha.
    /// </summary>
    public float GetAlpha( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingAlpha;
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate proportion of alpha
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float AlphaDiff = NextPhase.StartingAlpha - CurrentPhase.StartingAlpha;
        // Linear interpolation. Example: from alpha 0 to 1 at 40 percent gives 0.4.
        float AlphaToApply = AlphaDiff * PercentComplete;
        return CurrentPhase.StartingAlpha + AlphaToApply;
    }

    /// <summary>
    /// Linear interpolation of degrees between phases, using the same hold and empty-list rules as
    /// GetAlpha. In the reverse pass the percent runs from 1 down, so the values play backwards.
    /// </summary>
    public float GetRotation( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingRotationDegrees;
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate amount of rotation
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float RotationDiff = NextPhase.StartingRotationDegrees - CurrentPhase.StartingRotationDegrees;
        float RotationToApply = RotationDiff * PercentComplete;
        return CurrentPhase.StartingRotationDegrees + RotationToApply;
    }

    /// <summary>
    /// The anchor and the flip flags in the getters below are not interpolated. They switch to the
    /// new phase's value as soon as the time crosses into it.
    /// </summary>
    public AnchorLocation GetRotationAnchor( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return AnchorLocation.Center;

        return this.Phases[ CurrentPhaseIndex ].RotationAnchorType;
    }

    public bool GetFlipHorizontally( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return false;

        return this.Phases[ CurrentPhaseIndex ].FlipHorizontally;
    }

    public bool GetFlipVertically( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return false;

        return this.Phases[ CurrentPhaseIndex ].FlipVertically;
    }

    /// <summary>
    /// The scale and UV getters below all follow one pattern: an empty list gives the fallback
    /// value, holding gives the current phase's starting value, and otherwise the value is
    /// interpolated linearly toward the next phase's starting value.
    /// </summary>
    public float GetHorizontalScale( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingHorizontalScale;
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate amount of scale
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float ScaleDiff = NextPhase.StartingHorizontalScale - CurrentPhase.StartingHorizontalScale;
        float ScaleToApply = ScaleDiff * PercentComplete;
        return CurrentPhase.StartingHorizontalScale + ScaleToApply;
    }

    public float GetVerticalScale( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingVerticalScale;
        SceneSpriteDisplayPhase NextPhase = Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate amount of scale
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float ScaleDiff = NextPhase.StartingVerticalScale - CurrentPhase.StartingVerticalScale;
        float ScaleToApply = ScaleDiff * PercentComplete;
        return CurrentPhase.StartingVerticalScale + ScaleToApply;
    }

    /// <summary>
    /// The UV width and height are stored as integers, but the interpolated result is fractional.
    /// </summary>
    public float GetUVWidth( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingUVWidth;
        SceneSpriteDisplayPhase NextPhase = Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate amount of width
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float ScaleDiff = NextPhase.StartingUVWidth - CurrentPhase.StartingUVWidth;
        float ScaleToApply = ScaleDiff * PercentComplete;
        return CurrentPhase.StartingUVWidth + ScaleToApply;
    }

    public float GetUVHeight( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        if ( CurrentPhaseIndex == -1 )
            return 1f;

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingUVHeight;
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];

        //now we figure out how far into the current sprite we should be for this duration, and then set the proportionate amount of height
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        //easy linear diff for now
        float ScaleDiff = NextPhase.StartingUVHeight - CurrentPhase.StartingUVHeight;
        float ScaleToApply = ScaleDiff * PercentComplete;
        return CurrentPhase.StartingUVHeight + ScaleToApply;
    }

    /// <summary>
    /// Interpolates the UV origin in the same way as GetPosition, but without any wave term.
    /// </summary>
    public Vector2 GetUVOffset( float CurrentSegmentSecondsElapsed )
    {
        int CurrentPhaseIndex;
        int NextPhaseIndex;

        GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out CurrentPhaseIndex, out NextPhaseIndex );

        Vector2 ToReturn;
        ToReturn.x = 0;
        ToReturn.y = 0;

        if ( CurrentPhaseIndex == -1 )
            return ToReturn;

        SceneSpriteDisplayPhase CurrentPhase = this.Phases[ CurrentPhaseIndex ];
        if ( NextPhaseIndex == -1 )
            return CurrentPhase.StartingUV.ToVector2();
        SceneSpriteDisplayPhase NextPhase = this.Phases[ NextPhaseIndex ];


        //now we figure out how far into the current sprite we should be for this duration, and then move the proportionate amount
        float PercentComplete = CurrentSegmentSecondsElapsed/ CurrentPhase.DurationInSeconds;

        float XDiff = NextPhase.StartingUV.X - CurrentPhase.StartingUV.X;
        float XDiffToMove = XDiff * PercentComplete;
        ToReturn.x = CurrentPhase.StartingUV.X + XDiffToMove;

        float YDiff = NextPhase.StartingUV.Y - CurrentPhase.StartingUV.Y;
        float YDiffToMove = YDiff * PercentComplete;
        ToReturn.y = CurrentPhase.StartingUV.Y + YDiffToMove;

        return ToReturn;
    }
}


/// <summary>
/// One keyframe of a sprite's movement. Its starting values are in effect when the phase begins,
/// and the next phase's starting values are the target it moves toward over DurationInSeconds.
/// </summary>
public class SceneSpriteDisplayPhase
{
    public readonly float DurationInSeconds;
    public readonly ZenmevelPoint StartingLocation;
    public readonly SceneSpriteMovementType MovementType;
    public readonly int SpecialMovementMaximumMagnitude;
    public readonly float StartingAlpha;
    public readonly float StartingRotationDegrees;
    public readonly AnchorLocation RotationAnchorType;
    public readonly float StartingHorizontalScale;
    public readonly float StartingVerticalScale;
    public readonly bool FlipHorizontally;
    public readonly bool FlipVertically;
    public readonly int StartingUVWidth;
    public readonly int StartingUVHeight;
    public readonly ZenmevelPoint StartingUV;

    public SceneSpriteDisplayPhase( float DurationInSeconds, ZenmevelPoint StartingLocationOffset, SceneSpriteMovementType MovementType, int SpecialMovementMaximumMagnitude, float StartingAlpha, float StartingRotationDegrees, AnchorLocation RotationAnchorType, float StartingHorizontalScale, float StartingVerticalScale, bool FlipHorizontally, bool FlipVertically, int StartingUVWidth, int StartingUVHeight, ZenmevelPoint StartingUV )
    {
        this.DurationInSeconds = DurationInSeconds;
        // The constructor takes the location as StartingLocationOffset and stores it as
        // StartingLocation, and all getters read it under that name.
        this.StartingLocation = StartingLocationOffset;
        this.MovementType = MovementType;
        this.SpecialMovementMaximumMagnitude = SpecialMovementMaximumMagnitude;
        this.StartingAlpha = StartingAlpha;
        this.StartingRotationDegrees = StartingRotationDegrees;
        this.RotationAnchorType = RotationAnchorType;
        this.StartingHorizontalScale = StartingHorizontalScale;
        this.StartingVerticalScale = StartingVerticalScale;
        this.FlipHorizontally = FlipHorizontally;
        this.FlipVertically = FlipVertically;
        this.StartingUVWidth = StartingUVWidth;
        this.StartingUVHeight = StartingUVHeight;
        this.StartingUV = StartingUV;
    }
}
