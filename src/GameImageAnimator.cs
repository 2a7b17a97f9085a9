using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This is a simple wrapper for a List of images
/// while having added pooling. Members should always be set
/// during their construction, and given that they're
/// reference types, any changes will be globally reflected.
/// </summary>
public class GameImageAnimator
{
    //static stuff
    static List<GameImageAnimator> released = new List<GameImageAnimator>();
    /// <summary>
    /// Non-global requests reuse the most recently released instance and Reset it first. Global
    /// requests always allocate, because global animators are shared and are never pooled.
    /// </summary>
    public static GameImageAnimator GetNextFree(bool IsGlobal)
    {
        if (released.Count > 0 && !IsGlobal)
        {
            GameImageAnimator toReturn = released[released.Count - 1];
            released.RemoveAt(released.Count - 1);
            toReturn.Reset();
            return toReturn;
        }
        else
        {
            return new GameImageAnimator( null, IsGlobal);
        }
    }
    /// <summary>
    /// Only empties the pool, so instances already handed out stay valid and are never reused
    /// afterwards.
    /// </summary>
    public static void ReleaseAll()
    {
        released.Clear();
    }
    /// <summary>
    /// Putting a global animator in the pool would let GetNextFree hand a shared instance to a
    /// second owner, so this throws instead.
    /// </summary>
    public static void Release(GameImageAnimator Item)
    {
        if (Item.IsGlobal)
            throw new Exception("Tried to Release global GameImageAnimator " + Item.BaseImageName);
        released.Add(Item);
    }

    //per-instance stuff below here
    public GameImage CurrentImage = null;
    public List<GameImage> ImageList = null;
    public string BaseImageName = null;
    public Dictionary<int, float> SpecialTimingsForFrames = null;
    public float MaxAnimationTimePerFrame = 0.1f;
    public bool IsAnimationLooping = true;
    public float MaxAnimationTimeAtStart = 0f;
    public float MaxAnimationTimeAtEnd = 0f;
    public int StartingAnimation = 0;
    public bool IsGlobal = false;
    public bool HasReachedEnd = false;
    public int LastAnimation = 0;
    float AnimationRemainingTimeForThisFrame = 0.0f;
    bool IsAnimationUp = true;
    bool HasJustSkippedAtEnd = false;

	public GameImageAnimator(List<GameImage> ImageList, bool IsGlobal)
	{
        this.AssignImageList(ImageList);
        this.IsGlobal = IsGlobal;
	}

    /// <summary>
    /// A null list leaves the current ImageList and CurrentImage as they were. An empty list clears
    /// CurrentImage.
    /// </summary>
    public void AssignImageList(List<GameImage> ImageList)
    {
        if ( ImageList == null )
            return;

        this.ImageList = ImageList;
        if (this.ImageList.Count > 0)
            CurrentImage = this.ImageList[0];
        else
            CurrentImage = null;
    }

    /// <summary>
    /// Puts every field back to its constructor default, except IsGlobal, which the pool never
    /// changes.
    /// </summary>
    public void Reset()
    {
        if (IsGlobal)
            throw new Exception("Tried to Reset global GameImageAnimator " + this.BaseImageName);
        this.CurrentImage = null;
        this.ImageList = null;
        this.BaseImageName = "";
        this.MaxAnimationTimePerFrame = 0.1f;
        this.IsAnimationLooping = true;
        this.MaxAnimationTimeAtStart = 0f;
        this.MaxAnimationTimeAtEnd = 0f;
        this.StartingAnimation = 0;
        this.SpecialTimingsForFrames = null;

        this.LastAnimation = this.StartingAnimation;
        AnimationRemainingTimeForThisFrame = 0.0f;
        IsAnimationUp = true;
        HasJustSkippedAtEnd = false;
        HasReachedEnd = false;
    }

    /// <summary>
    /// Advances LastAnimation once the current frame's time runs out. Looping lists go 0..n-1 and
    /// then back to 0. Non-looping lists bounce between the ends and set HasReachedEnd at the top.
    /// Throws if ImageList is null.
    /// </summary>
    public void SetAnimation()
    {
        //If we have none or one image there is absolutely no animation
        if (ImageList.Count <= 1)
            return;

        // Time left over is not carried into the next frame. Each step starts again from the full
        // MaxAnimationTimePerFrame.
        if (AnimationRemainingTimeForThisFrame > 0)
        {
            AnimationRemainingTimeForThisFrame -= World.Instance.GetGameDeltaTime( false );
            return;
        }

        //assign it for this frame, so this frame will keep getting these timings
        AnimationRemainingTimeForThisFrame = MaxAnimationTimePerFrame;

        //Do we go up, or do we go down ( leaping this one image .. always true if we're in a looping animation,
        //we always will go forward )
        if (IsAnimationUp)
        {
            LastAnimation++;
            if (LastAnimation >= ImageList.Count)
            {
                if (IsAnimationLooping)
                {
                    // The first call past the end holds the last frame for MaxAnimationTimeAtEnd
                    // and returns before wrapping. The second call clears the flag and wraps.
                    if (MaxAnimationTimeAtEnd > 0)
                    {
                        if (HasJustSkippedAtEnd)
                            HasJustSkippedAtEnd = false;//Reset, so the next frame will not
                        //skip ahead again
                        else
                        {
                            AnimationRemainingTimeForThisFrame = MaxAnimationTimeAtEnd;
                            HasJustSkippedAtEnd = true;

                            //weak but it's a hack anyway, skip the rest of this frame so it gets the special timings at the end
                            return;
                        }
                    }
                    LastAnimation = 0;//take this one back down to zero
                }
                else
                {
                    IsAnimationUp = false;
                    // With 3 images, the index goes 0,1,2 and then stays at 2 while the direction
                    // flips, so the downward pass starts by stepping to 1.
                    LastAnimation = ImageList.Count - 1;//set it back to the end, so it can go downwards (nonlooping)
                    HasReachedEnd = true;
                }
            }
        }
        else
        {
            LastAnimation--;
            if (LastAnimation < 0)
            {
                if (MaxAnimationTimeAtEnd > 0)
                {
                    if (HasJustSkippedAtEnd)
                        HasJustSkippedAtEnd = false;//Reset, so the next frame will not
                    //skip ahead again
                    else
                    {
                        AnimationRemainingTimeForThisFrame = MaxAnimationTimeAtEnd;
                        HasJustSkippedAtEnd = true;
                        return;
                    }
                }
                IsAnimationUp = true;
                // Restarting at 1 means frame 0 is not shown twice in a row on a back-and-forth
                // cycle.
                LastAnimation = 1;//start back at the secodn one ( the first one we usually want to skip
                //because it's been displayed for the entire animation at the end, already )
            }
        }

        // With reduced stimulation the index and timers still advance, but the shown image never
        // changes.
        if (!Cutscene.ReducedVisualStimulation)
            CurrentImage = ImageList[LastAnimation];

        // The start and per-frame extras are added on top of MaxAnimationTimePerFrame. For
        // example, 0.1 plus a 0.5 start gives 0.6 seconds on frame 0.
        if (LastAnimation == 0)
        {
            //If you set this, add in the starting time, as well
            if (MaxAnimationTimeAtStart > 0)
                AnimationRemainingTimeForThisFrame += MaxAnimationTimeAtStart;
        }

        if (SpecialTimingsForFrames != null && SpecialTimingsForFrames.ContainsKey(LastAnimation))
        {
            AnimationRemainingTimeForThisFrame += SpecialTimingsForFrames[LastAnimation];
        }
    }

    /// <summary>
    /// The copy shares ImageList and SpecialTimingsForFrames by reference, so changes to either
    /// object show in both. Playback state starts at StartingAnimation.
    /// </summary>
    public GameImageAnimator GetCopy( bool CanCopyGlobal )
    {
        if (!CanCopyGlobal)
        {
            if (this.IsGlobal)
                throw new Exception("Tried to GetCopy global GameImageAnimator " + this.BaseImageName);
        }
        GameImageAnimator GIA = GameImageAnimator.GetNextFree(false);
        GIA.AssignImageList(this.ImageList);
        GIA.SpecialTimingsForFrames = this.SpecialTimingsForFrames;

        GIA.BaseImageName = BaseImageName;
        GIA.MaxAnimationTimePerFrame = MaxAnimationTimePerFrame;
        GIA.IsAnimationLooping = IsAnimationLooping;
        GIA.MaxAnimationTimeAtStart = MaxAnimationTimeAtStart;
        GIA.MaxAnimationTimeAtEnd = MaxAnimationTimeAtEnd;
        GIA.StartingAnimation = StartingAnimation;
        GIA.LastAnimation = StartingAnimation;
        return GIA;
    }

    /// <summary>
    /// Compares image lists by filename in order. A null list on either side counts as different.
    /// </summary>
    public bool HasSameImageListAs(GameImageAnimator OtherAnimator)
    {
        if (ImageList == null || OtherAnimator.ImageList == null || ImageList.Count != OtherAnimator.ImageList.Count)
            return false;
        for (int i = 0; i < ImageList.Count; i++)
        {
            if (ImageList[i].Filename != OtherAnimator.ImageList[i].Filename)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns this animator to the pool. A global animator throws here.
    /// </summary>
    public void Destroy()
    {
        GameImageAnimator.Release(this);
    }
}
