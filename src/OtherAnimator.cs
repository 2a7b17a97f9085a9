/*
 * Keeps a sequence of frames and a Counter that turns elapsed time into a frame index, exposing
 * the current frame as Image. Frames come from a single image, a caller-supplied array, numbered
 * image files, or one or more sprite sheets sliced into equal tiles by GameImageIndexer. The
 * public Create overloads are the only way in, and they forward to three private constructors.
 * UpdateNonSim advances the counter and swaps Image. CreateCopy shares the same frame objects but
 * gives the copy its own counter, so copies animate independently.
 */
using System;
using UnityEngine;

  /// <summary>
  /// So... here's the deal. GameImage and IGameImage exist in core, and thus know about the base
  /// types of Game and such. This class, on the other hand, exists in external, and thus can do
  /// the sorts of things like do detailed layouts, or rendering. The pain point is GameImage,
  /// which can't use OtherAnimator the way the older version of OtherAnimation could, since
  /// core doesn't know what it is. And I don't want to have a massive 'unused by all but one'
  /// pile of code required for an interface in core to be handled by the class in external. So...
  /// here we are. This is the animation class that can be assumed, which focusing on shuffling
  /// the images, not on rendering itself, or declaring any special mouse over or whatever behavior.
  /// </summary>
  public class OtherAnimator {
    /// <summary>
    /// Frame list that Counter indexes into. Its length is the counter's upper bound, and several
    /// entries may hold the same image object.
    /// </summary>
    public IGameImage[] Images;
    /// <summary>
    /// Null for animators made from a single image; UpdateNonSim skips those because their
    /// BaseImageName is empty.
    /// </summary>
    public Counter Counter;
    /// <summary>
    /// Copies the array slots but not the images behind them, so loading or unloading through one
    /// animator affects the other. The copy's counter keeps the original's increment and
    /// up-and-down setting but is rebuilt from 0 over the frame count. Indexing Images[0] requires
    /// a non-empty frame list.
    /// </summary>
    public OtherAnimator CreateCopy() {
      OtherAnimator animator = new OtherAnimator( null );
      animator.BaseImageName = this.BaseImageName;
      animator.Images = new IGameImage[this.Images.Length];
      for ( int i = 0; i < this.Images.Length; i++ )
        animator.Images[i] = this.Images[i];
      animator.Image = animator.Images[0];
      animator.LastAnimation = 0;
      animator.Counter = this.Counter == null ? null : new Counter( this.Counter.Increment, 0, this.Images.Length, this.Counter.CountsUpAndDown );
      return animator;
    }
    /// <summary>
    /// Next(0, Length) excludes the upper bound, so with 8 frames the start is one of 0 through 7.
    /// Only LastAnimation and Image move; the counter built by CreateCopy is left as it was.
    /// </summary>
    public OtherAnimator CreateCopyStartingOnRandomFrame() {
      OtherAnimator animator = this.CreateCopy();
      animator.LastAnimation = Configuration.FrivolousRandom.Next( 0, this.Images.Length );
      animator.Image = animator.Images[animator.LastAnimation];
      return animator;
    }
    public string BaseImageName = "";
    public IGameImage Image = null;
    /// <summary>
    /// Index of the frame currently in Image. UpdateNonSim compares the counter's result against it
    /// so an unchanged frame is not reassigned.
    /// </summary>
    public int LastAnimation = 0;

    /// <summary>
    /// Numbers successive sprite-sheet loads: the first call reads BaseImageName_Dict, the second
    /// BaseImageName_Dict2, the third BaseImageName_Dict3. It rises only after a sheet has been
    /// sliced without an exception.
    /// </summary>
    private int dictionaryAddCallNumber = 1;

    /// <summary>
    /// Leaves BaseImageName empty and Counter null, making this a still, single-frame animator.
    /// </summary>
    private OtherAnimator( GameImage SoleImage ) {
      this.Images = new IGameImage[] { SoleImage };
      this.Image = SoleImage;
    }
    /// <summary>
    /// This implies that you can just count up eg foo1.png, foo2.png, foo3.png, and so on. Make the distinction
    /// between numbered and not by having one be foo.png and extrapolating. foo1.png is not valid.
    /// </summary>
    private OtherAnimator( string BaseImageName, int MaxAnimationIndex, int NumberOfTimesToCopySingleFrame, bool IsAnimationLooping, float AnimationSpeed,
                           CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, Expansion Expansion, bool LoadImmediately ) {
      this.BaseImageName = BaseImageName;
      // Shared write position across every sheet loaded below. It is passed by ref so each later
      // sheet continues where the previous one stopped.
      int LastAddedImageIndex = 0;
      // Each sheet case sizes the array to MaxAnimationIndex and loads one sheet per listed size,
      // in order. For example, d1024_512 with SpriteImageSize 256 yields 16 tiles from the 1024
      // sheet and 4 from the 512 sheet. With MaxAnimationIndex 18 the second sheet contributes
      // only 2 tiles, and with MaxAnimationIndex 24 the last 4 slots stay null.
      switch ( SpriteDict ) {
        case SpriteDict.d16:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 16, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d32:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 32, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d64:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 64, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d128:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 128, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d128_128:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 128, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 128, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d256:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 256, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d512:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d512_512:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_1024:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_1024_1024:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_1024_512:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_1024_256:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 256, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_512:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d1024_1024_1024_1024:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048_512:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 512, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048_1024:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 1024, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048_2048:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048_2048_2048:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.d2048_2048_2048_2048:
          this.Images = new IGameImage[MaxAnimationIndex];
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          this.AddImagesFromDictionary( 2048, SpriteImageSize, Compression, WrapMode, ref LastAddedImageIndex, Expansion, LoadImmediately );
          break;
        case SpriteDict.None:
          if ( this.BaseImageName != "" ) {
            //Actual images!
            if ( MaxAnimationIndex > 1 ) {
              this.Images = new IGameImage[MaxAnimationIndex];
              for ( int i = 0; i < this.Images.Length; i++ ) {
                string DesiredImageName;
                // The first frame uses the unnumbered base file and later frames append i + 1, so
                // MaxAnimationIndex 3 loads foo, foo2 and foo3.
                if ( i == 0 ) DesiredImageName = this.BaseImageName;
                else DesiredImageName = this.BaseImageName + ( i + 1 );
                GameImage image =  Game.Instance.LoadImage(DesiredImageName, 0, Compression, WrapMode, LoadImmediately);
                // A missing frame aborts construction with the localized CouldNotLoadImage text
                // followed by the name that failed.
                if ( image == null ) throw new Exception( Language.Current.GetValue( "CouldNotLoadImage" ) + " " + DesiredImageName );
                this.Images[i] = image;
              }
            } else {
              // One file is reused for every slot. NumberOfTimesToCopySingleFrame 2 gives three
              // entries pointing at the same image, and the counter ranges over all three.
              this.Images = new IGameImage[1+NumberOfTimesToCopySingleFrame];
              GameImage image = Game.Instance.LoadImage( this.BaseImageName, 0, Compression, WrapMode, LoadImmediately );
              if ( image == null ) throw new Exception( Language.Current.GetValue( "CouldNotLoadImage" ) + " " + this.BaseImageName );
              for ( int i = 0; i < this.Images.Length; i++ ) this.Images[i] = image;
            }
            this.Image = this.Images[0];
          }
          break;
      }
      // The fourth argument is the setting CreateCopy reads back as CountsUpAndDown, so a
      // non-looping animator passes true there.
      this.Counter = new Counter( AnimationSpeed, 0, this.Images.Length, !IsAnimationLooping );
      // Sets the starting frame on every path, including the sprite-sheet cases, which do not set
      // Image themselves.
      if ( Images != null && Images.Length > 0 )
        this.Image = this.Images[0];
    }
    /// <summary>
    /// Loads one sheet and slices it into square tiles of SpriteImageSize. The tiles go into Images
    /// from CurrentIndex onward, and slicing stops as soon as the array is full.
    /// </summary>
    private void AddImagesFromDictionary( int DictionaryImageSize, int SpriteImageSize, CompressionType Compression,
                                          TextureWrapMode WrapMode, ref int CurrentIndex, Expansion Expansion, bool LoadImmediately) {
      try {
      // Integer division: a 2048 sheet with 128-pixel sprites gives 16 per side, so 256 tiles. A
      // SpriteImageSize of 0 throws DivideByZeroException, which the catch below wraps like any
      // other failure.
      int TerrainGridImageFactor = DictionaryImageSize / SpriteImageSize;
      int TerrainGridImagesPerRegularImage = TerrainGridImageFactor * TerrainGridImageFactor;
      GameImage gridImage = Game.Instance.LoadImage( this.BaseImageName + "_Dict" +
                                                     ( this.dictionaryAddCallNumber > 1 ? this.dictionaryAddCallNumber.ToString() : "" ),
                                                     0, Compression, WrapMode, Expansion, LoadImmediately, false );
      for ( int iSetIndex = 0; iSetIndex < TerrainGridImagesPerRegularImage; iSetIndex++ ) {
        if ( CurrentIndex >= this.Images.Length ) break;
        // Each tile is an indexer onto the shared sheet, so many frames refer to one loaded image.
        this.Images[CurrentIndex] = new GameImageIndexer( gridImage, SpriteImageSize, iSetIndex );
        CurrentIndex++;
      }
      this.dictionaryAddCallNumber++;
      } catch ( Exception e ) {
        // Rethrows with BaseImageName in front and the original exception text appended, so the
        // message names the animation that failed.
        throw new Exception( this.BaseImageName + "," + e );
      }
    }
    /// <summary>
    /// Wraps one already-loaded image; the result never animates.
    /// </summary>
    public static OtherAnimator Create( GameImage SoleImage ) {
      return new OtherAnimator( SoleImage );
    }
    //////Most common of the 3
    private OtherAnimator( string BaseImageName, IGameImage[] Images, bool IsAnimationLooping, float AnimationSpeed ) {
      // Stores the caller's array itself, so later changes to that array show up in this animator.
      // With an empty array, Image stays null and the counter's range is empty.
      this.BaseImageName = BaseImageName;
      this.Images = Images;
      if ( this.Images.Length > 0 )
        this.Image = this.Images[0];
      this.Counter = new Counter( AnimationSpeed, 0, this.Images.Length, !IsAnimationLooping );
    }
    public static OtherAnimator Create( string BaseImageName, int MaxAnimationIndex, CompressionType Compression, TextureWrapMode WrapMode,
                                        int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately ) {
      // Fixed defaults for the shortest overload: looping, speed 40, no repeated single frame and
      // no expansion.
      return new OtherAnimator( BaseImageName, MaxAnimationIndex, 0, true, 40f, Compression, WrapMode, SpriteImageSize, SpriteDict, Expansion.None, LoadImmediately );
    }
    //Second most common
    public static OtherAnimator Create( string BaseImageName, int MaxAnimationIndex, bool IsAnimationLooping, float AnimationSpeed, CompressionType Compression,
                                        TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately ) {
      // This and the following overloads forward to the file-loading constructor. Any omitted
      // NumberOfTimesToCopySingleFrame becomes 0, and any omitted Expansion becomes
      // Expansion.None.
      return new OtherAnimator( BaseImageName, MaxAnimationIndex, 0, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, Expansion.None, LoadImmediately );
    }
    //Third most common
    public static OtherAnimator Create( string BaseImageName, int MaxAnimationIndex, bool IsAnimationLooping, float AnimationSpeed, CompressionType Compression,
                                        TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, Expansion Expansion, bool LoadImmediately ) {
      return new OtherAnimator( BaseImageName, MaxAnimationIndex, 0, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, Expansion, LoadImmediately );
    }
    public static OtherAnimator Create( string BaseImageName, int MaxAnimationIndex, int NumberOfTimesToCopySingleFrame, bool IsAnimationLooping, float AnimationSpeed,
                                        CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately ) {
      return new OtherAnimator( BaseImageName, MaxAnimationIndex, NumberOfTimesToCopySingleFrame, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, Expansion.None, LoadImmediately );
    }
    public static OtherAnimator Create( string BaseImageName, int MaxAnimationIndex, int NumberOfTimesToCopySingleFrame, bool IsAnimationLooping, float AnimationSpeed,
                                        CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, Expansion Expansion, bool LoadImmediately ) {
      return new OtherAnimator( BaseImageName, MaxAnimationIndex, NumberOfTimesToCopySingleFrame, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, Expansion, LoadImmediately );
    }
    /// <summary>
    /// Uses prebuilt frames, so nothing is loaded and no SpriteDict applies.
    /// </summary>
    public static OtherAnimator Create( string BaseImageName, IGameImage[] Images, bool IsAnimationLooping, float AnimationSpeed) {
      return new OtherAnimator( BaseImageName, Images, IsAnimationLooping, AnimationSpeed );
    }
    


    /// <summary>
    /// The early return on an empty BaseImageName also covers single-image animators, whose Counter
    /// is null. The counter's result is used directly as an index into Images.
    /// </summary>
    public void UpdateNonSim( float EffectiveDeltaTime ) {
      if ( this.BaseImageName == "" ) return;
      int NewAnimation = this.Counter.UpdateNormal( EffectiveDeltaTime );
      if ( NewAnimation != this.LastAnimation ) {
        this.LastAnimation = NewAnimation;
        this.Image = this.Images[this.LastAnimation];
      }
    }
    
    /// <summary>
    /// Asks every frame to load if needed. Sprite-sheet frames share one sheet, and a repeated
    /// single frame fills every slot, so the same image object may be asked more than once.
    /// </summary>
    public void PreloadAllImages() {
      for ( int i = 0; i < this.Images.Length; i++ ) {
        IGameImage Image = this.Images[i];
        Image.CheckIfNeedsToLoad();
      }
    }
    /// <summary>
    /// Unloads through each frame. This also affects any copy made with CreateCopy, since copies
    /// share these image objects.
    /// </summary>
    public void UnloadAllImages() {
      for ( int i = 0; i < this.Images.Length; i++ ) {
        IGameImage Image = this.Images[i];
        Image.UnloadTexture();
      }
    }
  }//OtherAnimator class
