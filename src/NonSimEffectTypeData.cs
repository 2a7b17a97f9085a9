/// <summary>
/// Holds per-type settings for effects that sit outside the simulation, plus a reference animator
/// built from those settings. Initialize runs once and fills the static Lookup table, indexed by
/// enum value, with one entry for each NonSimEffectType from None up to but not including Length.
/// The constructor picks frame count, sprite size and sprite dictionary for each type and, when a
/// resource path was set, creates the animator at 40 frames per second. PreloadAllImages and
/// UnloadAllImages then load or release that animator's images, and entries flagged
/// LoadImmediatelyAndNeverUnload are exempt from unloading. ParseFromString maps text to the enum,
/// falling back to None.
/// </summary>
public class NonSimEffectTypeData
{
    /// <summary>
    /// Sized to Length so every enum value below Length has a slot; all slots stay null until
    /// Initialize runs.
    /// </summary>
    public static NonSimEffectTypeData[] Lookup = new NonSimEffectTypeData[(int)NonSimEffectType.Length];
    /// <summary>
    /// Guards Initialize so a second call doesn't build new entries and animators.
    /// </summary>
    private static bool HasInitialized = false;

    public NonSimEffectType Type;

    /// <summary>
    /// Stays null for None and Length, and that null is what skips animator creation in the
    /// constructor.
    /// </summary>
    private string AnimatorCreationString;
    private int AnimatorFrames;
    public OtherAnimator ReferenceAnimator = null;
    public AnchorLocation AnchorType = AnchorLocation.Center;

    private SpriteDict AnimatorCreationSpriteDict = SpriteDict.None;
    /// <summary>
    /// Readonly, so it can only be set by the switch in the constructor.
    /// </summary>
    public readonly int AnimatorSpriteSize = 0;

    /// <summary>
    /// Stays 0 in this class and is passed straight to OtherAnimator.Create.
    /// </summary>
    private int NumberOfTimesToCopySingleFrame = 0;
    public NonSimEffectLevel NonSimEffectLevel = NonSimEffectLevel.PreForeground;
    public int ViewportCullingDistance = 256;

    public bool SkipsFirstFrame = false;
    /// <summary>
    /// When true, UnloadAllImages returns early; the flag is also passed to OtherAnimator.Create.
    /// </summary>
    public bool LoadImmediatelyAndNeverUnload = false;

    public NonSimEffectTypeData(NonSimEffectType Type)
    {
        this.Type = Type;

        // No case in the switch sets either flag, so both stay false and the two image loops below
        // are skipped.
        bool TopOrBottomOnly = false;
        bool SortTopToBottom = false;

        switch (this.Type)
        {
            case NonSimEffectType.None:
            // Initialize never constructs Length, since its loop stops below it; None gets an
            // entry with no animator.
            case NonSimEffectType.Length: //do nothing for defaults
                break;

            case NonSimEffectType.DustCloud:
                // The path is "Particles/" plus the enum name twice, e.g. DustCloud gives
                // Particles/DustCloud/DustCloud.
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 23;
                this.AnimatorSpriteSize = 32;
                this.AnimatorCreationSpriteDict = SpriteDict.d256;
                LoadImmediatelyAndNeverUnload = false;
                break;

            case NonSimEffectType.ShotHitShip:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 44;
                this.AnimatorSpriteSize = 256;
                this.AnimatorCreationSpriteDict = SpriteDict.d2048;
                LoadImmediatelyAndNeverUnload = true;
                break;
            
            case NonSimEffectType.ShotHitShield:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 48;
                this.AnimatorSpriteSize = 64;
                this.AnimatorCreationSpriteDict = SpriteDict.d512;
                LoadImmediatelyAndNeverUnload = true;
                break;
            
            case NonSimEffectType.ExplosionShipSmall:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 32;
                this.AnimatorSpriteSize = 128;
                this.AnimatorCreationSpriteDict = SpriteDict.d1024;
                LoadImmediatelyAndNeverUnload = true;
                break;
            
            case NonSimEffectType.ExplosionShipMedium:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 48;
                this.AnimatorSpriteSize = 256;
                this.AnimatorCreationSpriteDict = SpriteDict.d2048;
                LoadImmediatelyAndNeverUnload = true;
                break;

            case NonSimEffectType.ExplosionShipLarge:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 48;
                this.AnimatorSpriteSize = 256;
                this.AnimatorCreationSpriteDict = SpriteDict.d2048;
                LoadImmediatelyAndNeverUnload = true;
                break;

            case NonSimEffectType.ExplosionShipGiant:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 38;
                this.AnimatorSpriteSize = 512;
                this.AnimatorCreationSpriteDict = SpriteDict.d2048_2048_2048;
                LoadImmediatelyAndNeverUnload = true;
                break;

            case NonSimEffectType.Exhaust:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 1;
                this.AnimatorSpriteSize = 16;
                this.AnimatorCreationSpriteDict = SpriteDict.d16;
                LoadImmediatelyAndNeverUnload = false;
                break;
                
            case NonSimEffectType.Bombing:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 87;
                this.AnimatorSpriteSize = 128;
                this.AnimatorCreationSpriteDict = SpriteDict.d2048;
                LoadImmediatelyAndNeverUnload = false;
                break;

            case NonSimEffectType.ExplosionArmada:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 49;
                this.AnimatorSpriteSize = 64;
                this.AnimatorCreationSpriteDict = SpriteDict.d512;
                LoadImmediatelyAndNeverUnload = false;
                break;

            case NonSimEffectType.GroundFighting:
                this.AnimatorCreationString = "Particles/" + this.Type.ToString() + "/" + this.Type.ToString();
                this.AnimatorFrames = 60;
                this.AnimatorSpriteSize = 64;
                this.AnimatorCreationSpriteDict = SpriteDict.d512;
                LoadImmediatelyAndNeverUnload = false;
                break;

            // An enum value added without its own case makes the constructor throw here, which
            // aborts Initialize.
            default:
                throw new System.Exception("NonSimEffectTypeData.ctor: no switch case defined for NonSimEffectType '" + this.Type.ToString() + "'!");
        }

        // Null only for None and Length, so those entries keep a null ReferenceAnimator and
        // callers must check for it.
        if (this.AnimatorCreationString != null)
        {
            //works out to 40fps for each one
            ReferenceAnimator = OtherAnimator.Create(this.AnimatorCreationString, this.AnimatorFrames, this.NumberOfTimesToCopySingleFrame, false, 40, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp, this.AnimatorSpriteSize, this.AnimatorCreationSpriteDict, LoadImmediatelyAndNeverUnload);
            // The Images null check lets an animator with no image array skip the per-image flag.
            if (TopOrBottomOnly && ReferenceAnimator.Images != null)
            {
                for (int i = 0; i < ReferenceAnimator.Images.Length; i++)
                    ReferenceAnimator.Images[i].ShouldSkipSortingBasedOnShader = TopOrBottomOnly;
            }

            if (SortTopToBottom && ReferenceAnimator.Images != null)
            {
                for (int i = 0; i < ReferenceAnimator.Images.Length; i++)
                    ReferenceAnimator.Images[i].ShouldInvertSortingBasedOnDrawOrder = SortTopToBottom;
            }
        }
    }

    public static void Initialize()
    {
        if (NonSimEffectTypeData.HasInitialized)
            return;
        // The flag is set before any entry is built, so if a constructor throws, later calls
        // return early and don't retry.
        NonSimEffectTypeData.HasInitialized = true;
        // Incrementing the enum steps through every integer from None to Length minus one; any gap
        // in the enum values would land in the default case and throw.
        for (NonSimEffectType i = NonSimEffectType.None; i < NonSimEffectType.Length; i++)
            NonSimEffectTypeData.Lookup[(int)i] = new NonSimEffectTypeData(i);
    }

    public void PreloadAllImages()
    {
        if (this.ReferenceAnimator != null)
        {
            // The assertion records which effect type failed, and then the same exception is
            // rethrown to the caller.
            try
            {
                this.ReferenceAnimator.PreloadAllImages();
            }
            catch
            {
                ZenmevelDebugging.ProcessAssertionFailure("NonSimEffectTypeData.PreloadAllImages:exception thrown for NonSimEffectType." + this.Type);
                throw;
            }
        }
    }

    public void UnloadAllImages()
    {
        // Effects loaded at start-up keep their images loaded for the whole run.
        if (this.LoadImmediatelyAndNeverUnload)
            return;

        if (this.ReferenceAnimator != null)
            this.ReferenceAnimator.UnloadAllImages();
    }

    public static NonSimEffectType ParseFromString(string Value)
    {
        try
        {
            // Passing true makes matching case-insensitive, so "dustcloud" parses as DustCloud.
            return (NonSimEffectType)System.Enum.Parse(typeof(NonSimEffectType), Value, true);
        }
        catch
        {
            // For null or unrecognised text, a local on-screen message and a debug log entry are
            // added, and None is returned instead of throwing.
            ZenmevelGUIManager.Instance.AddLocalMessage("Unknown NonSimEffectType '" + Value + "'", ColorMath.LightRed);
            ZenmevelDebugging.ZenmevelDebugLog("Unknown NonSimEffectType '" + Value + "'", Verbosity.Displayed);

            return NonSimEffectType.None;
        }
    }
}
