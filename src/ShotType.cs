/*
 * Builds one ShotTypeData per ShotType value into the static Lookup array, which the GetData
 * extension reads by enum index. For each type, the constructor's switch sets the collision
 * radius, homing, beam and animation values. It then loads art from Images/Shots: an animator when
 * a "_Dict.png" sheet exists, otherwise a single image, with the enemy version falling back to the
 * friend one. It also links hit-particle lists from ParticlePatternData.Lookup and preloads the
 * images, so that table must be filled before Initialize runs. ZenmevelEnumIndexedArray_ShotType
 * is a plain array indexed by ShotType.
 */
using System;

public static class ShotTypeExtensionMethods
{

    public static ShotTypeData GetData(this ShotType Type)
    {
        // Entries are null until ShotTypeData.Initialize has filled Lookup.
        return ShotTypeData.Lookup[(int)Type];
    }

}

/// <summary>
/// Construct it with ShotType.Length to get one slot per value; a key at or beyond that length
/// throws IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_ShotType<T>
{
    private readonly T[] internalArray = null;

    public ZenmevelEnumIndexedArray_ShotType(ShotType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[ShotType key]
    {
        get
        {
            return this.internalArray[(int)key];
        }
        set
        {
            this.internalArray[(int)key] = value;
        }
    }
}

public class ShotTypeData
{

    /// <summary>
    /// The array is sized by ShotType.Length, which serves as the count of values and is never
    /// stored as an entry itself.
    /// </summary>
    public static ShotTypeData[] Lookup = new ShotTypeData[(int)ShotType.Length];
    /// <summary>
    /// This guard makes a second call to Initialize return without rebuilding entries or reloading
    /// images.
    /// </summary>
    private static bool HasInitialized = false;

    public readonly ShotType Type;
    public readonly GameImage SingleImage_Friend;
    public readonly OtherAnimator AnimatorToCopy_Friend;
    public readonly GameImage SingleImage_Enemy;
    public readonly OtherAnimator AnimatorToCopy_Enemy;
    public readonly bool UsesInstaFireAnimation;
    public readonly bool IsHoming;

    //These ship and shield arrays are from the ParticlePatternData class
    //Images are stored there, but can be accessed here through those Lists
    public System.Collections.Generic.List<NonSimEffectSpawningProfile> OnHitHullParticles;
    public System.Collections.Generic.List<NonSimEffectSpawningProfile> OnHitShieldParticles;
    public System.Collections.Generic.List<NonSimEffectSpawningProfile> OnHitDebrisParticles;

    /// <summary>
    /// None of the sound arrays are set in the constructor; each stays null until its Set method is
    /// called.
    /// </summary>
    public string[] PlayerShotGenerationSounds;
    public string[] EnemyShotGenerationSounds;
    public string[] PlayerShotHitSounds;
    public string[] EnemyShotHitSounds;

    /// <summary>
    /// Only the GravityLance, SolarMapIonCannon and TargetAngleDisplay cases set these two values;
    /// every other type leaves them at 0.
    /// </summary>
    public float ScaleExtraDeltaSpeed;
    public float ScaleExtra;
    public float MaxAngularVelocityRadiansPerSecond = (float)(Math.PI / 2);//around 90 degrees per second default
    /// <summary>
    /// The multiplier stays 1 unless a beam case lowers it, for example to 0.5 for
    /// GravityLanceWeak.
    /// </summary>
    public float BeamWidthMultiplier = 1;

    /// <summary>
    /// Being readonly, the radius can only be set in the constructor's switch. A value of 0 means
    /// unset and triggers a log entry unless the type uses the insta-fire animation.
    /// </summary>
    public readonly int CollisionRadius = 0;


    public ShotTypeData(ShotType Type)
    {
        this.Type = Type;
        bool Valid = true;
        int FrameCount = 0;
        int FrameCols = 0;
        // Types that set no frame data keep these defaults, which only matter if a "_Dict.png"
        // sheet exists for them.
        float DefaultFPS = 40;
        SpriteDict linkedDict = SpriteDict.d512; //unless specified, this is what it'll link to
        // TypeString is the file-name stem for all art lookups below; ConcussiveHoming swaps it so
        // it loads Concussive's images.
        string TypeString = this.Type.ToString();
        switch (this.Type)
        {
            case ShotType.None:
            case ShotType.Length:
                // None and Length skip every check and all loading, so their entries have no art
                // and no particle lists.
                Valid = false;//don't bother with these other ones
                break;
            case ShotType.BulletSingle: CollisionRadius = 20; break;
            // These frame count, columns, dictionary and FPS values are passed unchanged to
            // OtherAnimator.Create if the missile's "_Dict.png" sheet exists.
            case ShotType.MissileSmall: IsHoming = true; FrameCount = 60; linkedDict = SpriteDict.d1024; FrameCols = 128; DefaultFPS = 80; CollisionRadius = 24; break;
            case ShotType.InterceptorMissile: IsHoming = true; FrameCount = 60; linkedDict = SpriteDict.d1024; FrameCols = 128; DefaultFPS = 80; CollisionRadius = 24; break;
            case ShotType.GravityLanceWeak: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.5f; FrameCount = 1; linkedDict = SpriteDict.d1024; FrameCols = 1024; DefaultFPS = 60; ScaleExtraDeltaSpeed = 12; ScaleExtra = .05f; break;
            case ShotType.GravityLanceStrong: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.5f; FrameCount = 1; linkedDict = SpriteDict.d1024; FrameCols = 1024; DefaultFPS = 60; ScaleExtraDeltaSpeed = 12; ScaleExtra = .05f; break;
            case ShotType.SolarMapLance: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.2f; FrameCount = 1; linkedDict = SpriteDict.d256; FrameCols = 256; DefaultFPS = 60; break;
            case ShotType.SolarMapIonCannon: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.5f; FrameCount = 1; linkedDict = SpriteDict.d128; FrameCols = 128; DefaultFPS = 60; ScaleExtraDeltaSpeed = 12; ScaleExtra = .1f; break;
            case ShotType.CaptureBeam: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.15f; FrameCount = 16; linkedDict = SpriteDict.d2048; FrameCols = 512; DefaultFPS = 60; break;
            case ShotType.TargetAngleDisplay: UsesInstaFireAnimation = true; BeamWidthMultiplier = 1; FrameCount = 1; linkedDict = SpriteDict.d1024; FrameCols = 1024; DefaultFPS = 60; ScaleExtraDeltaSpeed = 12; ScaleExtra = .02f; break;
            case ShotType.BulletAngleDisplay: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.15f; FrameCount = 1; linkedDict = SpriteDict.d512; FrameCols = 512; DefaultFPS = 60; break;
            case ShotType.Laser: UsesInstaFireAnimation = true; BeamWidthMultiplier = 0.3f; FrameCount = 1; linkedDict = SpriteDict.d512; FrameCols = 512; DefaultFPS = 2; break;
            case ShotType.DoubleLaser: CollisionRadius = 20; break;
            case ShotType.Disruptor: CollisionRadius = 20; break;
            case ShotType.Energy: CollisionRadius = 20; break;
            case ShotType.Concussive: CollisionRadius = 20; break;
            case ShotType.Ion: CollisionRadius = 20; break;
            case ShotType.Piercing: CollisionRadius = 20; break;
            case ShotType.Healing: CollisionRadius = 16; break;
            case ShotType.ConcussiveHoming: TypeString = ShotType.Concussive.ToString(); CollisionRadius = 20; IsHoming = true; break;
            case ShotType.EnergyActive: CollisionRadius = 16; break;
            case ShotType.HoleShot: CollisionRadius = 16; break;
            case ShotType.Pointer: CollisionRadius = 16; break;
            case ShotType.BulletDouble: CollisionRadius = 20; break;
            case ShotType.OrbitalBomb: FrameCount = 20; linkedDict = SpriteDict.d512; FrameCols = 64; DefaultFPS = 80; CollisionRadius = 20; break;
            case ShotType.BountyHunterShot: CollisionRadius = 20; break;
            case ShotType.Crawler: CollisionRadius = 20; break;
            case ShotType.CurveBar: CollisionRadius = 20; break;
            case ShotType.ObscuraBullet: CollisionRadius = 20; break;
            case ShotType.ObscuraConcussive: CollisionRadius = 20; break;
            case ShotType.ObscuraEnergy: CollisionRadius = 20; break;
            case ShotType.ObscuraGravityWave: CollisionRadius = 20; break;
            case ShotType.ObscuraPiercing: CollisionRadius = 20; break;
            // Every new ShotType value needs a case here, or the first call to Initialize throws.
            default: throw new Exception("ShotTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!");
        }
        if (Valid)
        {
            // This only logs a warning when the radius is unset; construction continues
            // regardless.
            if (this.CollisionRadius == 0 && !this.UsesInstaFireAnimation)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("No CollisionRadius set for shot " + this.Type + "!", Verbosity.Displayed);

            // Whether the animated sheet file exists decides between an animator and a single
            // image, so a type ends up with one kind or the other, never both.
            if (System.IO.File.Exists(Configuration.CurrentDirectory + "Images/Shots/" + TypeString + "_Dict.png"))
            {
                this.AnimatorToCopy_Friend = OtherAnimator.Create("Shots/" + TypeString, FrameCount, true, DefaultFPS, CompressionType.None, UnityEngine.TextureWrapMode.Clamp, FrameCols, linkedDict, true);
                if (System.IO.File.Exists(Configuration.CurrentDirectory + "Images/Shots/" + TypeString + "_Enemy_Dict.png"))
                    this.AnimatorToCopy_Enemy = OtherAnimator.Create("Shots/" + TypeString + "_Enemy", FrameCount, true, DefaultFPS, CompressionType.None, UnityEngine.TextureWrapMode.Clamp, FrameCols, linkedDict, true);
                else
                    this.AnimatorToCopy_Enemy = this.AnimatorToCopy_Friend.CreateCopy();
            }
            else
            {
                // Insta-fire beam art uses Repeat texture wrapping while every other shot clamps.
                this.SingleImage_Friend = Game.Instance.LoadImage("Shots/" + TypeString, 32, CompressionType.AlwaysCompressed, this.UsesInstaFireAnimation ? UnityEngine.TextureWrapMode.Repeat : UnityEngine.TextureWrapMode.Clamp, true);
                if (System.IO.File.Exists(Configuration.CurrentDirectory + "Images/Shots/" + TypeString + "_Enemy.png"))
                    this.SingleImage_Enemy = Game.Instance.LoadImage("Shots/" + TypeString + "_Enemy", 32, CompressionType.AlwaysCompressed, this.UsesInstaFireAnimation ? UnityEngine.TextureWrapMode.Repeat : UnityEngine.TextureWrapMode.Clamp, true);
                else
                    this.SingleImage_Enemy = this.SingleImage_Friend;
            }


            // Every valid type links the same three particle patterns; a pattern missing from the
            // lookup leaves its list null.
            this.AddOnHitHullParticleListsFromParticlePattern(ParticlePattern.ShotHitShip);
            this.AddOnHitShieldParticleListsFromParticlePattern(ParticlePattern.ShotHitShield);
            this.AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern.ShotHitDebris);

            // Images are preloaded at construction, so Initialize loads art for every shot type up
            // front.
            this.PreloadAllImages();
        }
    }

    public static void Initialize()
    {
        if (ShotTypeData.HasInitialized)
            return;
        ShotTypeData.HasInitialized = true;

        // One entry is constructed for each value from None up to, but not including, Length.
        for (ShotType Type = ShotType.None; (int)Type < (int)ShotType.Length; Type++)
            ShotTypeData.Lookup[(int)Type] = new ShotTypeData(Type);
    }

    /// <summary>
    /// Each reference is null-checked because a type has either single images or animators, and
    /// invalid types have neither.
    /// </summary>
    public void PreloadAllImages()
    {
        if (this.SingleImage_Friend != null)
            this.SingleImage_Friend.CheckIfNeedsToLoad();
        if (this.SingleImage_Enemy != null)
            this.SingleImage_Enemy.CheckIfNeedsToLoad();

        if (this.AnimatorToCopy_Friend != null)
            this.AnimatorToCopy_Friend.PreloadAllImages();
        if (this.AnimatorToCopy_Enemy != null)
            this.AnimatorToCopy_Enemy.PreloadAllImages();

        // A list is null when its ParticlePatternData entry was missing, so it is skipped here.
        if (this.OnHitHullParticles != null)
        {
            for (int i = 0; i < this.OnHitHullParticles.Count; i++)
            {
                this.OnHitHullParticles[i].TypeData.PreloadAllImages();
            }
        }
        if (this.OnHitShieldParticles != null)
        {
            for (int i = 0; i < this.OnHitShieldParticles.Count; i++)
            {
                this.OnHitShieldParticles[i].TypeData.PreloadAllImages();                    
            }
        }
        if (this.OnHitDebrisParticles != null)
        {
            for (int i = 0; i < this.OnHitDebrisParticles.Count; i++)
            {
                this.OnHitDebrisParticles[i].TypeData.PreloadAllImages();
            }
        }
    }

    private void AddOnHitHullParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData data = ParticlePatternData.Lookup[(int)Pattern];
        if (data == null) return;
        // The pattern's list object itself is stored here, not a copy of its items.
        this.OnHitHullParticles = data.PerFrameNonSimEffectSpawningProfiles;
    }
    private void AddOnHitShieldParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData data = ParticlePatternData.Lookup[(int)Pattern];
        if (data == null) return;
        this.OnHitShieldParticles = data.PerFrameNonSimEffectSpawningProfiles;
    }
    private void AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData data = ParticlePatternData.Lookup[(int)Pattern];
        if (data == null) return;
        this.OnHitDebrisParticles = data.PerFrameNonSimEffectSpawningProfiles;
    }

    /// <summary>
    /// With params, callers can pass file names inline; the resulting array is stored as given.
    /// </summary>
    public void SetPlayerShotGenerationSounds(params string[] SoundFilenames)
    {
        this.PlayerShotGenerationSounds = SoundFilenames;
    }
    public void SetEnemyShotGenerationSounds(params string[] SoundFilenames)
    {
        this.EnemyShotGenerationSounds = SoundFilenames;
    }
    public void SetPlayerShotHitSounds(params string[] SoundFilenames)
    {
        this.PlayerShotHitSounds = SoundFilenames;
    }
    public void SetEnemyShotHitSounds(params string[] SoundFilenames)
    {
        this.EnemyShotHitSounds = SoundFilenames;
    }
}
