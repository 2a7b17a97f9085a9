/*
 * Manages images read from PNG files, or wrapped around a given texture, so that all images with
 * the same lookup name share one loaded texture through a nested TextureData. The file constructor
 * registers the image and links it to the TextureData for its name. QueueForLoading either takes a
 * wrap-matched texture from already loaded data or adds the image to LoadingGameImages.
 * StartLoading checks the file and starts a coroutine that reads it through WWW and stores the
 * result as the data's root texture, and CheckLoad then gives the image a clamp or repeat version
 * of that root. UnloadTexture clears the texture of every image sharing the data and destroys the
 * data's textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameImage : IGameImage
{
  /// <summary>
  /// Both constructors take the next value and increment it, so IDs start at 1 and rise by one per
  /// image.
  /// </summary>
  private static int NextID = 1;
  /// <summary>
  /// One entry per distinct lookup name, found by a linear search in the file constructor.
  /// </summary>
  public static List<GameImage.TextureData> AllGameImageTextureDatas = new List<GameImage.TextureData>();
  public string Filename = "";
  public string TextureLookupName = "";
  public string OtherText = "";
  /// <summary>
  /// Assigned only by the file constructor; images made from a Texture2D leave it null.
  /// </summary>
  public readonly GameImage.TextureData Data;
  private static List<GameImage> AllGameImages = new List<GameImage>();
  /// <summary>
  /// Keyed by lookup name; the constructor only reads these two dictionaries, to warn about
  /// duplicates.
  /// </summary>
  public static Dictionary<string, GameImage> GameImagesClamp = new Dictionary<string, GameImage>();
  public static Dictionary<string, GameImage> GameImagesRepeat = new Dictionary<string, GameImage>();
  /// <summary>
  /// Holds at most one image per lookup name, because QueueForLoading checks by name before adding.
  /// </summary>
  public static List<GameImage> LoadingGameImages = new List<GameImage>();
  /// <summary>
  /// WWW requests started, requests that failed, and root textures stored, in that order.
  /// </summary>
  public static int LoadedTextureWWWs = 0;
  public static int LoadedTextureWWWErrors = 0;
  public static int LoadedTextureCallCounts = 0;
  /// <summary>
  /// Counts the placeholder textures made in SetTexture.
  /// </summary>
  public static int NumberOfMissingImages = 0;
  private Texture2D texture = null;
  public bool IsCurrentlyLoading = false;
  public bool IsQueuedForLoading = false;
  public bool IsHighPriorityLoad = false;
  public bool FailedToLoad = false;
  public bool shouldSkipSortingBasedOnShader = false;
  public bool shouldInvertSortingBasedOnDrawOrder = false;
  public bool isImmuneToOverallRotations = false;
  public bool ExtraData_ValidForUVAnimation = true;
  public bool ExtraData_RememberToFlipY = false;
  public int ImageHalfWidth = 0;
  public int ImageWidth = 0;
  public int ImageHalfHeight = 0;
  public int ImageHeight = 0;
  /// <summary>
  /// -1 means unset; SetTexture uses it as the placeholder size only when it is at least 2.
  /// </summary>
  public int DesiredImageSize = -1;
  public int id = -1;
  public ShaderType PreferredShader = ShaderType.Normal;
  public bool IsCustomTexture = false;
  public CompressionType Compression = CompressionType.None;
  public TextureWrapMode wrapMode = TextureWrapMode.Clamp;
  private float textureScale = 1f;
  private bool useTextureScale = false;
  private bool shouldLoadEvenOnServer = false;
  /// <summary>
  /// Such images are skipped by UnloadTexture unless IsCurrentlyForcingUnloadOfEverything is set.
  /// </summary>
  public bool IsImageNeverToUnload = false;
  public static bool IsCurrentlyForcingUnloadOfEverything = false;

  public Texture2D Texture
  {
    get => this.texture;
    set => this.texture = value;
  }

  public bool IsImmuneToOverallRotations
  {
    get => this.isImmuneToOverallRotations;
    set => this.isImmuneToOverallRotations = value;
  }

  public bool UseTextureScale => this.useTextureScale;

  /// <summary>
  /// Setting any value also switches on UseTextureScale, which nothing here switches off again.
  /// </summary>
  public float TextureScale
  {
    get => this.textureScale;
    set
    {
      this.textureScale = value;
      this.useTextureScale = true;
    }
  }

  public GameImage(
    string TextureLookupName,
    bool IsRaw,
    CompressionType Compression,
    TextureWrapMode WrapMode,
    bool ShouldLoadEvenOnServer,
    bool LoadImmediately)
  {
    // Collapses a doubled folder, e.g. "Images/Images/ui/x" becomes "Images/ui/x" before it serves
    // as the lookup name and in Filename.
    if (TextureLookupName.Contains("Images/Images"))
      TextureLookupName = TextureLookupName.Replace("Images/Images", "Images");
    // The duplicate checks only warn; construction carries on and the new image shares the
    // existing TextureData.
    if (WrapMode == TextureWrapMode.Clamp)
    {
      if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
        ZenmevelDebugging.TellTheDeveloper("Already loaded " + TextureLookupName + " GameImagesClamp!");
      if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
        ZenmevelDebugging.TellTheDeveloper("Note on clamped texture " + TextureLookupName + " GameImagesRepeat!");
    }
    else
    {
      if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
        ZenmevelDebugging.TellTheDeveloper("Already loaded " + TextureLookupName + " GameImagesRepeat!");
      if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
        ZenmevelDebugging.TellTheDeveloper("Note on repeated texture " + TextureLookupName + " GameImagesClamp!");
    }
    // The first match wins; images with the same name share data whatever their wrap mode, and
    // GetClamp and GetRepeat make copies where the modes differ.
    GameImage.TextureData existingData = null;
    for (int index = 0; index < GameImage.AllGameImageTextureDatas.Count; ++index)
    {
      GameImage.TextureData textureData = GameImage.AllGameImageTextureDatas[index];
      if (textureData.TextureLookupName == TextureLookupName)
      {
        existingData = textureData;
        break;
      }
    }
    if (existingData != null)
    {
      this.Data = existingData;
    }
    else
    {
      GameImage.TextureData newData = new GameImage.TextureData();
      this.Data = newData;
      newData.TextureLookupName = TextureLookupName;
      GameImage.AllGameImageTextureDatas.Add(newData);
    }
    this.Data.ImagesUsingThis.Add(this);
    // Images loaded at once or on the server are pinned against UnloadTexture.
    if (LoadImmediately || ShouldLoadEvenOnServer)
      this.IsImageNeverToUnload = true;
    // Non-raw names get the "Images/" prefix, and ".png" is always added; e.g. "ui/x" gives
    // "Images/ui/x.png", relative to Configuration.CurrentDirectory.
    this.Filename = (IsRaw ? "" : "Images/") + TextureLookupName + ".png";
    this.TextureLookupName = TextureLookupName;
    this.Compression = Compression;
    this.wrapMode = WrapMode;
    this.shouldLoadEvenOnServer = ShouldLoadEvenOnServer;
    this.id = GameImage.NextID;
    ++GameImage.NextID;
    GameImage.AllGameImages.Add(this);
    // Otherwise loading waits until QueueForLoading is called, e.g. through CheckIfNeedsToLoad.
    if (!LoadImmediately)
      return;
    this.QueueForLoading();
  }

  /// <summary>
  /// Has no lookup name and no TextureData; a null Tex gets the placeholder through SetTexture.
  /// </summary>
  public GameImage(Texture2D Tex)
  {
    this.IsCustomTexture = true;
    this.SetTexture(Tex);
    this.id = GameImage.NextID;
    ++GameImage.NextID;
    GameImage.AllGameImages.Add(this);
  }

  /// <summary>
  /// Each image counts as either active or inactive; the custom and permanent counts are taken
  /// independently, so one image can add to both.
  /// </summary>
  public static void CountImagesInUnmanagedMemory(
    out int countActive,
    out int countInactive,
    out int countCustom,
    out int countPermanent)
  {
    countActive = 0;
    countInactive = 0;
    countCustom = 0;
    countPermanent = 0;
    foreach (GameImage allGameImage in GameImage.AllGameImages)
    {
      if (allGameImage.Texture != null)
        ++countActive;
      else
        ++countInactive;
      if (allGameImage.IsCustomTexture)
        ++countCustom;
      if (allGameImage.IsImageNeverToUnload)
        ++countPermanent;
    }
  }

  public static bool LoadingGameImagesContains(string Key)
  {
    foreach (GameImage loadingGameImage in GameImage.LoadingGameImages)
    {
      if (loadingGameImage.TextureLookupName == Key)
        return true;
    }
    return false;
  }

  public void QueueForLoading()
  {
    // Does nothing if there is already a texture, no name, a known failure, a missing file, or a
    // load already in progress or queued.
    if (this.IsTextureReady || this.TextureLookupName == "" || this.FailedToLoad || this.Data.IsNullFile || this.IsCurrentlyLoading || this.IsQueuedForLoading)
      return;
    // Another image with this name has already loaded the root, so a wrap-matched version is taken
    // at once without reading the file.
    if (this.Data.HasRootTexture)
    {
      this.SetTexture(this.WrapMode != TextureWrapMode.Clamp ? this.Data.GetRepeat() : this.Data.GetClamp());
    }
    else
    {
      // A second image with the same name is neither queued nor flagged, so a later call can pick
      // up the shared root once it exists.
      if (GameImage.LoadingGameImagesContains(this.TextureLookupName))
        return;
      GameImage.LoadingGameImages.Add(this);
      this.IsQueuedForLoading = true;
    }
  }

  public void TryToRepairMissingTexture() => this.CheckIfNeedsToLoad();

  /// <summary>
  /// Returns false when no attempt is made: texture present, no name, null file, already loading,
  /// 140 or more requests in flight, or no focus. A root that is already loaded is applied through
  /// CheckLoad and also returns false. It returns true after passing those gates, even when the
  /// file was missing or an exception was caught.
  /// </summary>
  public bool StartLoading()
  {
    if (this.Texture != null || this.TextureLookupName == "" || this.Data.IsNullFile)
      return false;
    if (this.Data.HasRootTexture) {
      this.CheckLoad();
      return false;
    }
    if (this.IsCurrentlyLoading)
      return false;
    // The coroutine raises and lowers this counter, so the cap limits concurrent file reads.
    if (Game.Instance.inProgressWWWCount >= 140) {
      return false;
    }
    if (!Game.ApplicationHasFocus)
      return false;
    try
    {
      FileInfo fileInfo = new FileInfo(Configuration.CurrentDirectory + this.Filename);
      // IsNullFile sits on the shared data, so every image with this name stops trying to load.
      if (!fileInfo.Exists || fileInfo.Length <= 0L)
      {
        this.Data.IsNullFile = true;
        this.FailedToLoad = true;
        ZenmevelDebugging.TellTheDeveloper("File " + this.TextureLookupName + " does not exist!");
      }
      else if (Game.HasHadPThreadError)
      {
        ZenmevelGUIManager.Instance.AddLocalMessage("Could not load image '" + this.TextureLookupName + "' because of pthread_getschedparam error!  Advice: save your game and restart the program asap.", ColorMath.LightRed);
        this.Data.IsNullFile = true;
      }
      else
        MainCameraLogic.Instance.StartCoroutine(this.LoadTextureFromFileAsyncInner(this.Filename, this.TextureLookupName));
    }
    catch (Exception ex)
    {
      this.Data.IsNullFile = true;
      ZenmevelDebugging.TellTheDeveloper("File " + this.TextureLookupName + " error: " + ex.ToString());
      Configuration.WriteToErrorFile("GameImageErrors.txt", "StartLoading Error", ex.ToString());
    }
    // Set on the failure paths too; IsNullFile is set there as well and stops QueueForLoading and
    // StartLoading retrying.
    this.IsCurrentlyLoading = true;
    return true;
  }

  private IEnumerator LoadTextureFromFileAsyncInner(string Filename, string TextureLookupName) {
      // A file with the same relative path inside the current texture pack is preferred over the
      // default file.
      string startFilePath = Configuration.CurrentDirectory + Filename;
      if (Game.Instance.GameSettings != null && Game.Instance.GameSettings.CurrentTexturePack != null && Game.Instance.GameSettings.CurrentTexturePack != "") {
          string testTexturePackPath = Configuration.CurrentDirectory + "TexturePacks/" + Game.Instance.GameSettings.CurrentTexturePack + "/" + Filename;
          if (File.Exists(testTexturePackPath)) { 
              startFilePath = testTexturePackPath;
          }
      }
      startFilePath = "file://" + startFilePath;

      Texture2D tex;
      using ( WWW www = new WWW( startFilePath ) )
      {
          www.threadPriority = UnityEngine.ThreadPriority.High;
          GameImage.LoadedTextureWWWs++;
          Game.Instance.inProgressWWWCount++;
          // Suspends the coroutine until the read completes.
          yield return www;

          if ( www.error == null )
          {
              // Checked again after the wait, because the data may have gained a root or been
              // marked null meanwhile. Only the shared root is stored here; this image's Texture
              // is set later by CheckLoad or QueueForLoading.
              if ( this.Texture == null && !this.Data.IsNullFile && ! this.Data.HasRootTexture )
              {
                  GameImage.LoadedTextureCallCounts++;
                  tex = www.texture;
                  // The root gets bilinear filtering and this image's wrap mode.
                  if ( tex.filterMode != FilterMode.Bilinear )
                      tex.filterMode = FilterMode.Bilinear;
                  if ( tex.wrapMode != this.wrapMode )
                      tex.wrapMode = this.WrapMode;
                  switch ( this.Compression )
                  {
                      case CompressionType.None:
                          break;

                      // Compress(true) asks Unity for high-quality compression.
                      case CompressionType.AlwaysCompressed:
                          tex.Compress( true );
                          break;
                  }
                  this.Data.SetTexture( tex, TextureLookupName );
              }
          }
          else
          {
              GameImage.LoadedTextureWWWErrors++;
              // Any WWW error marks the shared data as a null file, stopping retries for every
              // image with this name.
              this.Data.IsNullFile = true;
              ZenmevelDebugging.ZenmevelDebugLog( "Error loading " + TextureLookupName + " " + www.error, Verbosity.Displayed );
          }
          Game.Instance.inProgressWWWCount--;
      }
  }

  public bool ShouldSkipSortingBasedOnShader
  {
    get => this.shouldSkipSortingBasedOnShader;
    set => this.shouldSkipSortingBasedOnShader = value;
  }

  public bool ShouldInvertSortingBasedOnDrawOrder
  {
    get => this.shouldInvertSortingBasedOnDrawOrder;
    set => this.shouldInvertSortingBasedOnDrawOrder = value;
  }

  /// <summary>
  /// Returns true if a texture already exists or the shared root does; in the second case it takes
  /// the clamp or repeat version and clears both loading flags.
  /// </summary>
  public bool CheckLoad()
  {
    if (this.Texture != null)
      return true;
    if (!this.Data.HasRootTexture)
      return false;
    Texture2D wrappedTexture = null;
    if (this.WrapMode == TextureWrapMode.Clamp)
      wrappedTexture = this.Data.GetClamp();
    else
      wrappedTexture = this.Data.GetRepeat();
    this.SetTexture(wrappedTexture);
    this.IsCurrentlyLoading = false;
    this.IsQueuedForLoading = false;
    return true;
  }

  /// <summary>
  /// Also used for custom textures: a null texture is replaced by a hot-pink square placeholder and
  /// FailedToLoad is set, e.g. 32x32 when DesiredImageSize is -1, or 64x64 when it is 64.
  /// </summary>
  private void SetTexture(Texture2D OrigTex)
  {
    this.Texture = OrigTex;
    if (this.Texture == null)
    {
      this.FailedToLoad = true;
      int placeholderSize = this.DesiredImageSize >= 2 ? this.DesiredImageSize : 32;
      if (placeholderSize <= 2)
        placeholderSize = 2;
      this.Texture = ColorMath.CreateColoredTexture(placeholderSize, placeholderSize, ColorMath.HotPink, false);
      ++GameImage.NumberOfMissingImages;
      ZenmevelDebugging.ZenmevelDebugLog("Could not load image '" + this.Filename + "'", Verbosity.Displayed);
    }
    else
      this.FailedToLoad = false;
    // Only a chat-log notice; failures are logged silently and do not stop the size update below.
    try
    {
      if (Game.Instance.GameSettings != null && Game.Instance.GameSettings.ShowImagesLoadingDuringGameplayInChatLog && !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame && Game.Instance.RunStatus != RunStatus.GameStart && this.Filename != null && this.Filename != "" && Game.Instance.LocalPlayerAccount != null)
      {
        ZenmevelGUIManager.Instance.AddLocalMessage("Loaded texture:" + this.Filename, UnityEngine.Color.white);
      }
    }
    catch (Exception ex)
    {
      ZenmevelDebugging.ZenmevelDebugLog((this.Filename == null ? "null" : this.Filename) + " SetTexture Part 2: " + ex, Verbosity.Silent);
    }
    try
    {
      this.ImageWidth = this.Texture.width;
      // The halves use a shift, so odd sizes round down, e.g. a width of 33 gives 16.
      this.ImageHalfWidth = this.ImageWidth >> 1;
      this.ImageHeight = this.Texture.height;
      this.ImageHalfHeight = this.ImageHeight >> 1;
      if (Game.Instance.GetSpriteListForImage(this) == null)
        ZenmevelDebugging.ZenmevelDebugLog("missing sn" + this.ImageWidth + "x" + this.ImageHeight);
    }
    catch (Exception ex)
    {
      ZenmevelDebugging.ZenmevelDebugLog("SetTexture Part 3: " + ex, Verbosity.Silent);
    }
    // The debug text is written only when the width is not positive, e.g. for a zero-width texture
    // or if the block above threw before setting ImageWidth.
    if (this.ImageWidth > 0)
      return;

    Game instance = Game.Instance;
    string[] debugTextParts = new string[9];
    debugTextParts[0] = this.Filename;
    debugTextParts[1] = "   ";
    debugTextParts[2] = this.Texture.width.ToString();
    debugTextParts[3] = "   ";
    debugTextParts[4] = this.Texture.height.ToString();
    debugTextParts[5] = "     ";
    debugTextParts[6] = this.ImageWidth.ToString();
    debugTextParts[7] = "    ";
    debugTextParts[8] = this.ImageHeight.ToString();
    instance.DebugText = string.Concat(debugTextParts);
  }

  /// <summary>
  /// Returns false once the texture is ready; otherwise returns true, queueing the image only when
  /// neither loading nor queued.
  /// </summary>
  public bool CheckIfNeedsToLoad()
  {
    if (this.IsTextureReady)
      return false;
    if (!this.IsCurrentlyLoading && !this.IsQueuedForLoading)
      this.QueueForLoading();
    return true;
  }

  public bool IsTextureReady => this.Texture != null;

  public int SpriteWidth => this.ImageWidth;

  public int SpriteHalfWidth => this.ImageHalfWidth;

  public int SpriteHeight => this.ImageHeight;

  public int SpriteHalfHeight => this.ImageHalfHeight;

  public string ImageDisplayName => this.TextureLookupName;

  public Texture2D GetTexture() => this.Texture;

  public int ID => this.id;

  public TextureWrapMode WrapMode => this.wrapMode;

  /// <summary>
  /// Additive types fall back to Normal when additive blending is disabled in settings; Invalid and
  /// InvisibleAffectsLighting map to DontDrawAtAll, and so does any unlisted value, after a
  /// warning.
  /// </summary>
  public static FinalShaderType GetFinalShaderType(ShaderType ShaderType)
  {
    switch (ShaderType)
    {
      case ShaderType.Normal:
      case ShaderType.NormalAffectsLighting:
      case ShaderType.NormalImmuneToDiffuseOffsets:
        return FinalShaderType.Normal;
      case ShaderType.Additive:
      case ShaderType.AdditiveAffectsLighting:
        if (Game.Instance.GameSettings.DisableAdditiveBlending)
          return FinalShaderType.Normal;
        return FinalShaderType.Additive;
      case ShaderType.PartialBlend:
        return FinalShaderType.PartialBlend;
      case ShaderType.Multiplicative:
        return FinalShaderType.Multiplicative;
      case ShaderType.InverseAdditive:
        return FinalShaderType.InverseAdditive;
      case ShaderType.InverseAdditiveWithAlpha:
        return FinalShaderType.InverseAdditiveWithAlpha;
      case ShaderType.InverseSubtractive:
        return FinalShaderType.InverseSubtractive;
      case ShaderType.Experimental:
        return FinalShaderType.Experimental;
      case ShaderType.ExperimentalCutoff:
        return FinalShaderType.ExperimentalCutoff;
      case ShaderType.HSV:
        return FinalShaderType.HSV;
      case ShaderType.HSVAdditive:
        return FinalShaderType.HSVAdditive;
      case ShaderType.Invalid:
      case ShaderType.InvisibleAffectsLighting:
        return FinalShaderType.DontDrawAtAll;
      default:
        ZenmevelDebugging.TellTheDeveloper("GetFinalShaderType: no switch definition for ShaderType: " + ShaderType);
        return FinalShaderType.DontDrawAtAll;
    }
  }

  /// <summary>
  /// Returns null without a texture. Each call takes the next material from DelayedRenderer for the
  /// type and sets its main texture; DontDrawAtAll shares Normal's material, and only Normal
  /// chooses between immediate and delayed materials.
  /// </summary>
  public Material GetMaterial(FinalShaderType ShaderType, bool IsForImmediateDraw)
  {
    if (this.Texture == null)
      return null;
    Material material;
    switch (ShaderType)
    {
      case FinalShaderType.Additive:
        material = DelayedRenderer.GetNextMatAdditive();
        break;
      case FinalShaderType.Experimental:
        material = DelayedRenderer.GetNextMatExperimental();
        break;
      case FinalShaderType.ExperimentalCutoff:
        material = DelayedRenderer.GetNextMatExperimentalCutoff();
        break;
      case FinalShaderType.InverseAdditive:
        material = DelayedRenderer.GetNextMatInverseAdditive();
        break;
      case FinalShaderType.InverseAdditiveWithAlpha:
        material = DelayedRenderer.GetNextMatInverseAdditiveWithAlpha();
        break;
      case FinalShaderType.InverseSubtractive:
        material = DelayedRenderer.GetNextMatInverseSubtractive();
        break;
      case FinalShaderType.Multiplicative:
        material = DelayedRenderer.GetNextMatMultiplicative();
        break;
      case FinalShaderType.HSV:
        material = DelayedRenderer.GetNextMatHSV();
        break;
      case FinalShaderType.HSVAdditive:
        material = DelayedRenderer.GetNextMatHSVAdditive();
        break;
      case FinalShaderType.DontDrawAtAll:
      case FinalShaderType.Normal:
        material = !IsForImmediateDraw ? DelayedRenderer.GetNextMatNormalDelayed() : DelayedRenderer.GetNextMatNormalImmediate();
        break;
      case FinalShaderType.PartialBlend:
        material = DelayedRenderer.GetNextMatPartialBlend();
        break;
      default:
        throw new Exception("ShaderType " + ShaderType + " not defined for GetMaterial!");
    }
    material.mainTexture = this.Texture;
    return material;
  }

  public void UnloadTexture()
  {
    // Returns early for pinned images unless a forced unload is under way, and for images with no
    // texture, no name, a load in progress, a failure or no shared root.
    if (this.IsImageNeverToUnload && !GameImage.IsCurrentlyForcingUnloadOfEverything || this.Texture == null || this.TextureLookupName == "" || this.IsCurrentlyLoading || this.FailedToLoad || !this.Data.HasRootTexture)
      return;
    // Unloading is per shared data: every image with this lookup name loses its texture, not only
    // this one.
    for (int index = 0; index < this.Data.ImagesUsingThis.Count; ++index)
      this.Data.ImagesUsingThis[index].DerefernceTextureInternal();
    this.Data.UnloadTextureRaw();
  }

  /// <summary>
  /// Also clears both loading flags so that a later QueueForLoading can load the image again.
  /// </summary>
  private void DerefernceTextureInternal()
  {
    this.IsCurrentlyLoading = false;
    this.IsQueuedForLoading = false;
    if (!(this.Texture != null))
      return;
    UnityEngine.Object.Destroy(this.Texture);
    this.Texture = null;
  }

  /// <summary>
  /// Holds the single loaded root texture for one lookup name, derives clamp and repeat versions on
  /// demand and lists the images that share it.
  /// </summary>
  public class TextureData
  {
    private Texture2D rootTexture = null;
    private Texture2D clampTexture = null;
    private Texture2D repeatTexture = null;
    public string TextureLookupName;
    public bool IsNullFile = false;
    public List<GameImage> ImagesUsingThis = new List<GameImage>();

    public bool HasRootTexture => this.rootTexture != null;

    /// <summary>
    /// The first root stored is kept; later calls only warn, and Filename is used only in that
    /// message.
    /// </summary>
    public void SetTexture(Texture2D Texture, string Filename)
    {
      if (this.HasRootTexture)
        ZenmevelDebugging.TellTheDeveloper("tried to set the same TextureData root texture more than once! " + Filename);
      else
        this.rootTexture = Texture;
    }

    /// <summary>
    /// Reuses the root itself unless the clamp version already holds it, in which case the pixels
    /// are copied into a new ARGB32 texture without mipmaps; e.g. if clamp is asked for first it
    /// takes the root, and a later repeat request gets a copy.
    /// </summary>
    public Texture2D GetRepeat()
    {
      if (this.repeatTexture != null)
        return this.repeatTexture;
      if (this.clampTexture == this.rootTexture)
      {
        this.repeatTexture = new Texture2D(this.rootTexture.width, this.rootTexture.height, TextureFormat.ARGB32, false);
        this.repeatTexture.SetPixels(this.rootTexture.GetPixels());
        this.repeatTexture.Apply();
      }
      else
        this.repeatTexture = this.rootTexture;
      this.repeatTexture.wrapMode = TextureWrapMode.Repeat;
      return this.repeatTexture;
    }

    /// <summary>
    /// Mirror of GetRepeat: the root is reused unless the repeat version already holds it.
    /// </summary>
    public Texture2D GetClamp()
    {
      if (this.clampTexture != null)
        return this.clampTexture;
      if (this.repeatTexture == this.rootTexture)
      {
        this.clampTexture = new Texture2D(this.rootTexture.width, this.rootTexture.height, TextureFormat.ARGB32, false);
        this.clampTexture.SetPixels(this.rootTexture.GetPixels());
        this.clampTexture.Apply();
      }
      else
        this.clampTexture = this.rootTexture;
      this.clampTexture.wrapMode = TextureWrapMode.Clamp;
      return this.clampTexture;
    }

    /// <summary>
    /// Copies are destroyed only when distinct from the root, then the root itself; with all three
    /// references cleared HasRootTexture turns false, so the next load reads the file again.
    /// </summary>
    public void UnloadTextureRaw()
    {
      if (this.clampTexture != null && this.clampTexture != this.rootTexture)
        UnityEngine.Object.Destroy(this.clampTexture);
      this.clampTexture = null;
      if (this.repeatTexture != null && this.repeatTexture != this.rootTexture)
        UnityEngine.Object.Destroy(this.repeatTexture);
      this.repeatTexture = null;
      if (!(this.rootTexture != null))
        return;
      UnityEngine.Object.Destroy(this.rootTexture);
      this.rootTexture = null;
    }
  }
}
