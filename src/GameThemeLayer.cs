/*
 * Scrolls and animates the sprites of a theme layer, drifts tiled weather overlays, and draws both
 * through UnityRenderer. A GameThemeLayer adds itself to its theme's Layers on construction, and
 * each GameThemeSprite adds itself to its layer's Sprites the same way, so neither needs separate
 * registration. Each frame, the layer's Update shifts every sprite as one wrapping strip and then
 * calls each sprite's Update, which scrolls texture coordinates and advances keyframing; sprites
 * are then drawn with Render. WeatherAnimator stands apart: its constructor picks images from type
 * and direction, UpdatePositions moves the layer offsets with random sway, and Render draws them
 * over the screen.
 */
using UnityEngine;
using Random = UnityEngine.Random;

using System.Collections.Generic;

public class GameThemeLayer
{
	public GameTheme Theme = null;


	public string LayerName = "";


	public bool	IsVisible = true;
	public bool	IsDrawnBelowBackground = false;
	public bool	IsCutsceneDrawnHere = false;
	public bool IsSkippedDuringCutscene = false;

	public ScrollingDirection	ScrollDirection = ScrollingDirection.None;

	int scrollSpeedRaw;
	/// <summary>
	/// Speed is given in tenths of a unit per Update, and the setter caches the FInt quotient, so
	/// 25 moves sprites 2.5 units each call. Zero or negative values turn layer scrolling off.
	/// </summary>
	public int ScrollSpeedRaw
	{
		get { return scrollSpeedRaw; }
		set
		{
			scrollSpeedRaw = value;
			scrollSpeedInternal = (FInt)value / (FInt)10;
		}
	}

	// Doing the divide each cycle seems to slow things down noticeably, so computing it just once when the value changes
	FInt scrollSpeedInternal = Mat.Zero;

	/// <summary>
	/// The wrap range is computed on the first scrolling Update after all sprites report a size and
	/// is not recomputed afterwards, so sprites added, resized or moved later do not change
	/// ScrollingLoopsFrom or ScrollingLoopsTo.
	/// </summary>
	bool	HasFoundScrollingLoopsTo = false;
	bool	AllScrollingSpritesLoaded = false;
	FInt		ScrollingLoopsTo = Mat.Zero;
	FInt		ScrollingLoopsFrom = Mat.Zero;


	public List<GameThemeSprite>	Sprites = new List<GameThemeSprite>();


	/// <summary>
	/// Adds itself to Theme.Layers, so Theme must not be null.
	/// </summary>
	public GameThemeLayer( GameTheme	Theme )
	{
		this.Theme = Theme;
		Theme.Layers.Add( this );
	}


	public void	Update()
	{
		GameThemeSprite	Sprite;

		if ( ScrollDirection != ScrollingDirection.None && scrollSpeedInternal > Mat.Zero )
		{
			// Rechecked on each Update until every sprite reports a nonzero ImageSize; scrolling
			// and the wrap range wait for that because both use the size. With no sprites the
			// check passes at once.
			if ( !AllScrollingSpritesLoaded )
			{
				AllScrollingSpritesLoaded = true;
				foreach ( GameThemeSprite sprite in Sprites )
				{
					Sprite = sprite;
					if ( Sprite.ImageSize == 0 )
						AllScrollingSpritesLoaded = false;
				}
			}

			// Just standing by, in case we ever change scroll directions
			if ( AllScrollingSpritesLoaded )
			{
				// ImageSize is the sprite's width (or its cached size), and it serves as the
				// sprite's extent on both axes below.
				switch( ScrollDirection )
				{
					case ScrollingDirection.Up:
						if ( !HasFoundScrollingLoopsTo )
						{
							// The ±10000 values are starting points for the max and min searches.
							// For Up, ScrollingLoopsTo becomes the highest LocationY and
							// ScrollingLoopsFrom the lowest.
							ScrollingLoopsTo = (FInt)( -10000 );
							ScrollingLoopsFrom = (FInt)10000;
							foreach ( GameThemeSprite sprite in Sprites )
							{
								Sprite = sprite;
								if ( Sprite.LocationY > ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationY;
								if ( Sprite.LocationY < ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationY;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite sprite in Sprites )
						{
							Sprite = sprite;
							Sprite.LocationY -= scrollSpeedInternal;
							// A sprite wraps once its far edge passes above the lowest starting Y,
							// and lands at the highest starting Y plus the overshoot. Example:
							// sprites at 0, 256 and 512, size 256, speed 0.5; the first reaches
							// -256.5 with its edge at -0.5, so it moves to 512 - 0.5 = 511.5,
							// right below the last one, which is now at 255.5.
							if ( Sprite.LocationY + Sprite.ImageSize < ScrollingLoopsFrom )
                                Sprite.LocationY = ScrollingLoopsTo + ( Sprite.LocationY + Sprite.ImageSize - ScrollingLoopsFrom );
						}
						break;
					case ScrollingDirection.Left:
						if ( !HasFoundScrollingLoopsTo )
						{
							// Same searches as Up, on the X axis.
							ScrollingLoopsTo = (FInt)( -10000 );
							ScrollingLoopsFrom = (FInt)10000;
							foreach ( GameThemeSprite sprite in Sprites )
							{
								Sprite = sprite;
								if ( Sprite.LocationX > ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationX;
								if ( Sprite.LocationX < ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationX;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite sprite in Sprites )
						{
							Sprite = sprite;
							Sprite.LocationX -= scrollSpeedInternal;
							if ( Sprite.LocationX + Sprite.ImageSize < ScrollingLoopsFrom )
                                Sprite.LocationX = ScrollingLoopsTo + ( Sprite.LocationX + Sprite.ImageSize - ScrollingLoopsFrom );
						}
						break;
					case ScrollingDirection.Down:
						if ( !HasFoundScrollingLoopsTo )
						{
							// For Down the ends swap: ScrollingLoopsTo is the lowest LocationY and
							// ScrollingLoopsFrom the greatest bottom edge, LocationY + ImageSize.
							ScrollingLoopsTo = (FInt)10000;
							ScrollingLoopsFrom = (FInt)( -10000 );
							foreach ( GameThemeSprite sprite in Sprites )
							{
								Sprite = sprite;
								if ( Sprite.LocationY < ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationY;
								if ( Sprite.LocationY + Sprite.ImageSize > ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationY + Sprite.ImageSize;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite sprite in Sprites )
						{
							Sprite = sprite;
							Sprite.LocationY += scrollSpeedInternal;
							// Here the test compares the sprite's top edge with that bottom edge.
							// Example: sprites at 0, 256 and 512, size 256, speed 0.5 give a range
							// of 0..768; the last reaches 768.5 and wraps to 0.5, directly above
							// the first, which is now at 256.5.
							if ( Sprite.LocationY > ScrollingLoopsFrom )
								Sprite.LocationY = ScrollingLoopsTo + ( Sprite.LocationY - ScrollingLoopsFrom );
						}
						break;
					case ScrollingDirection.Right:
						if ( !HasFoundScrollingLoopsTo )
						{
							// Right mirrors Down on the X axis.
							ScrollingLoopsTo = (FInt)10000;
							ScrollingLoopsFrom = (FInt)( -10000 );
							foreach ( GameThemeSprite sprite in Sprites )
							{
								Sprite = sprite;
								if ( Sprite.LocationX < ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationX;
								if ( Sprite.LocationX + Sprite.ImageSize > ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationX + Sprite.ImageSize;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite sprite in Sprites )
						{
							Sprite = sprite;
							Sprite.LocationX += scrollSpeedInternal;
							if ( Sprite.LocationX > ScrollingLoopsFrom )
                                Sprite.LocationX = ScrollingLoopsTo + ( Sprite.LocationX - ScrollingLoopsFrom );
						}
						break;
				}
			}
		}

		// Each sprite will handle its own animation handling
		foreach ( GameThemeSprite sprite in Sprites )
		{
			Sprite = sprite;
			// Runs whether or not the layer scrolled or all its sprites have loaded.
			Sprite.Update();
		}
	}
}


/// <summary>
/// Layer offsets are updated even for layers whose image is null; Render just skips those layers.
/// </summary>
public class	WeatherAnimator
{
	public const int TILE_SIZE = 512;//for these, tile size == game world unit size
	/// <summary>
	/// DRAW_WIDTH and DRAW_HEIGHT are passed to DrawImage with each layer's offset on every draw;
	/// at 1536 by 1024 they span three by two tiles.
	/// </summary>
	public const int DRAW_WIDTH = 1536;
	public const int DRAW_HEIGHT = 1024;

	public SceneWeatherType			Type;
	public PrecipitationDirection   Direction;
	public bool						AreLayersAdditive = false;

	public GameImage				Layer1Image = null;
	public GameImage				Layer2Image = null;
	public GameImage				Layer3Image = null;

	/// <summary>
	/// Texture offsets per layer, kept within 0..TILE_SIZE by AddToLocation.
	/// </summary>
	int								Layer1X = 0;
	int								Layer1Y = 0;

	int								Layer2X = 0;
	int								Layer2Y = 0;

	int								Layer3X = 0;
	int								Layer3Y = 0;

	/// <summary>
	/// Sway state: each global offset steps by one toward its target whenever
	/// GlobalOffsetRemainingTime runs out, and a new random target is drawn once it is reached.
	/// Only the Water and AIWar branch changes GlobalYOffset, so it stays 0 for the other types.
	/// </summary>
	int GlobalXOffset = 0;
	int TargetGlobalXOffset = 0;

	int GlobalYOffset = 0;
	int TargetGlobalYOffset = 0;
	float GlobalOffsetRemainingTime = 0;

	/// <summary>
	/// Loads images by type, and for rain the direction picks the image set. Any other type, or a
	/// rain direction other than Down or a diagonal, leaves every layer null, so Render draws
	/// nothing. Direction is also kept for UpdatePositions.
	/// </summary>
	public WeatherAnimator( SceneWeatherType Type, PrecipitationDirection Direction )
	{
		this.Type = Type;
		this.Direction = Direction;
		string	BasePath;

		switch( this.Type )
		{
			case SceneWeatherType.RainDark:
			case SceneWeatherType.RainLight:
				BasePath = ( this.Type == SceneWeatherType.RainLight ? "Images/Weather/RainLight/" : "Images/Weather/RainDark/" );
				switch( this.Direction )
				{
					case PrecipitationDirection.Down:
						Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
						Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
						break;
					case PrecipitationDirection.DiagonalLeft:
						Layer1Image = Cutscene.LoadImageRaw( BasePath + "DiagonalLeft1", 32, TextureWrapMode.Clamp );
						Layer2Image = Cutscene.LoadImageRaw( BasePath + "DiagonalLeft2", 32, TextureWrapMode.Clamp );
						break;
					case PrecipitationDirection.DiagonalRight:
						Layer1Image = Cutscene.LoadImageRaw( BasePath + "DiagonalRight1", 32, TextureWrapMode.Clamp );
						Layer2Image = Cutscene.LoadImageRaw( BasePath + "DiagonalRight2", 32, TextureWrapMode.Clamp );
						break;
				}
				break;

			case SceneWeatherType.Snow:
				BasePath = "Images/Weather/Snow/";
				Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
				// Layer 3 reuses image 1; UpdatePositions gives it its own vertical speed of 3,
				// between layers 1 and 2, so it reads as a separate layer.
				Layer3Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				break;

			case SceneWeatherType.SnowLight:
				BasePath = "Images/Weather/SnowLight/";
				Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
				break;

			case SceneWeatherType.Sparkle:
				BasePath = "Images/Weather/Sparkle/";
				Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
				// Only Sparkle sets additive blending, which Render then applies to every layer.
				AreLayersAdditive = true;
				break;

			case SceneWeatherType.Water:
				BasePath = "Images/Weather/Water/";
				Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
				break;

			case SceneWeatherType.AIWar:
				BasePath = "Images/Weather/AIWar/";
				Layer1Image = Cutscene.LoadImageRaw( BasePath + "1", 32, TextureWrapMode.Clamp );
				Layer2Image = Cutscene.LoadImageRaw( BasePath + "2", 32, TextureWrapMode.Clamp );
				break;
		}
	}


	/// <summary>
	/// Moves each layer by a fixed number of units per call, not scaled by frame time; only the
	/// sway timer uses GetGameDeltaTime. PrecipitationDrift is the horizontal step for Snow,
	/// SnowLight and Sparkle.
	/// </summary>
	public void	UpdatePositions( int PrecipitationDrift )
	{
		switch( Type )
		{
			case SceneWeatherType.RainLight:
			case SceneWeatherType.RainDark:
				if ( GlobalOffsetRemainingTime > 0 )
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime(false);
				else
				{
					// If the target equals the current value, the offset first moves one step
					// away. Example, starting from 0 with target 0: the offset goes to -1 and
					// keeps target 0, returns to 0 on the next expiry, and only then is a new
					// target drawn.
					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -12, 12 );
					// The timer is reset after every step, whether or not a target was reached.
					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat( 0.6f, 5.0f );
				}
				switch( Direction )
				{
					case PrecipitationDirection.Down:
						 // Rain moves 6 and 9 units per call on its two layers; GlobalYOffset
						 // stays 0 here, so the falling speed doesn't sway.
						 AddToLocation( ref Layer1Y, 6, GlobalYOffset );
						 AddToLocation( ref Layer2Y, 9, GlobalYOffset );
						 break;
					case PrecipitationDirection.DiagonalLeft:
						 // X motion is negative here, so AddToLocation drops positive sway: the
						 // rain can slant more steeply but never slants the other way.
						 AddToLocation( ref Layer1X, -3, GlobalXOffset );
						 AddToLocation( ref Layer2X, -6, GlobalXOffset );
						 AddToLocation( ref Layer1Y, 6, GlobalYOffset );
						 AddToLocation( ref Layer2Y, 9, GlobalYOffset );
						 break;
					case PrecipitationDirection.DiagonalRight:
						 AddToLocation( ref Layer1X, 3, GlobalXOffset );
						 AddToLocation( ref Layer2X, 6, GlobalXOffset );
						 AddToLocation( ref Layer1Y, 6, GlobalYOffset );
						 AddToLocation( ref Layer2Y, 9, GlobalYOffset );
						 break;
				}
				break;

			case SceneWeatherType.Snow:
				if ( GlobalOffsetRemainingTime > 0 )
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime(false);
				else
				{
					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -12, 12 );
					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat( 0.6f, 5.0f );
				}
				 // PrecipitationDrift and the sway both act on X; when their signs differ, the
				 // sway is dropped.
				 AddToLocation( ref Layer1X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer1Y, 2, GlobalYOffset );
				 AddToLocation( ref Layer2X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer2Y, 4, GlobalYOffset );
				 AddToLocation( ref Layer3X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer3Y, 3, GlobalYOffset );
				break;

			case SceneWeatherType.SnowLight:
				 // No sway update runs for SnowLight or Sparkle, so their GlobalXOffset stays 0
				 // and only PrecipitationDrift moves them sideways.
				 AddToLocation( ref Layer1X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer1Y, 1, GlobalYOffset );
				 AddToLocation( ref Layer2X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer2Y, 2, GlobalYOffset );
				break;

			case SceneWeatherType.Sparkle:
				 AddToLocation( ref Layer1X, PrecipitationDrift, GlobalXOffset );
				 // The Y steps are negative, the reverse of every other type's vertical motion.
				 AddToLocation( ref Layer1Y, -1, GlobalYOffset );
				 AddToLocation( ref Layer2X, PrecipitationDrift, GlobalXOffset );
				 AddToLocation( ref Layer2Y, -2, GlobalYOffset );
				break;

			case SceneWeatherType.Water:
			case SceneWeatherType.AIWar:
				if ( GlobalOffsetRemainingTime > 0 )
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime(false);
				else
				{
					// Water and AIWar sway on both axes, with narrower target ranges than rain and
					// snow.
					if ( TargetGlobalYOffset > GlobalYOffset )
						GlobalYOffset++;
					else
						GlobalYOffset--;
					if ( GlobalYOffset == TargetGlobalYOffset )
						TargetGlobalYOffset = Configuration.PermanentRandom.Next( -6, 6 );

					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -4, 4 );

					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat( 0.6f, 5.0f );
				}
				switch( Direction )
				{
					case PrecipitationDirection.Left:
						 // Here the X sway is folded into ToAdd with an offset of 0, so
						 // AddToLocation never drops it: with GlobalXOffset at 3, layer 1 moves -7
						 // and layer 2 -3 per call. The Y offsets move only by GlobalYOffset and
						 // wrap both ways, since ToAdd is 0.
						 AddToLocation( ref Layer1X, -10 + GlobalXOffset, 0 );
						 AddToLocation( ref Layer1Y, 0, GlobalYOffset );
						 AddToLocation( ref Layer2X, -6 + GlobalXOffset, 0 );
						 AddToLocation( ref Layer2Y, 0, GlobalYOffset );
						 break;
					case PrecipitationDirection.Right:
						 AddToLocation( ref Layer1X, 10 + GlobalXOffset, 0 );
						 AddToLocation( ref Layer1Y, 0, GlobalYOffset );
						 AddToLocation( ref Layer2X, 6 + GlobalXOffset, 0 );
						 AddToLocation( ref Layer2Y, 0, GlobalYOffset );
						 break;
				}
				break;
		}
	}


	/// <summary>
	/// An offset that opposes ToAdd is dropped, so sway can slow or speed the motion but never
	/// reverse it. The result wraps into 0..TILE_SIZE. A ToAdd of 0 wraps in both directions.
	/// </summary>
	public void	AddToLocation( ref int Value, int ToAdd, int OffstToAdd )
	{
		// Example: Value 500, ToAdd 9, offset -3; the offset is dropped and Value becomes 509,
		// which stays. The next call gives 518, which wraps to 6.
		if ( ToAdd > 0 && OffstToAdd < 0 )
			OffstToAdd = 0;
		else if ( ToAdd < 0 && OffstToAdd > 0 )
			OffstToAdd = 0;
		Value = Value + ( ToAdd + OffstToAdd );
		if ( ToAdd > 0 )
		{
			// A Value of exactly TILE_SIZE is kept, so the range is 0..TILE_SIZE inclusive; the
			// loop also handles steps larger than one tile.
			while ( Value > TILE_SIZE )
                Value = Value - TILE_SIZE;
		}
		else if ( ToAdd < 0 )
		{
			while ( Value < 0 )
				Value = TILE_SIZE + Value;
		}
		else
		{
			while ( Value > TILE_SIZE )
				Value = Value - TILE_SIZE;
			while ( Value < 0 )
				Value = TILE_SIZE + Value;
		}
	}


	/// <summary>
	/// Draws layers 1, 2 and 3 in that order from the screen's upper left, each with its own offset
	/// and the same Diffuse.
	/// </summary>
	public void	Render( UnityRenderer R, Color Diffuse )
	{
		if ( Layer1Image != null )
			R.DrawImage( Layer1Image, 0, 0, Diffuse, (AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal ), 0, 0, false, false, Layer1X, Layer1Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
		if ( Layer2Image != null )
			R.DrawImage( Layer2Image, 0, 0, Diffuse, (AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal ), 0, 0, false, false, Layer2X, Layer2Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
		if ( Layer3Image != null )
			R.DrawImage( Layer3Image, 0, 0, Diffuse, (AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal ), 0, 0, false, false, Layer3X, Layer3Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
	}
}


public class GameThemeSprite
{
	public GameThemeLayer	Layer = null;

	GameImage Image1 = null;
	GameImage Image2 = null;

	public string SpriteName = "";
	public FInt		LocationX = Mat.Zero;
	public FInt		LocationY = Mat.Zero;
	public ScrollingDirection	UVScrollDirection = ScrollingDirection.None;
	public int		SideLength = 0;
	public bool FlipTextureX = false;
	public bool FlipTextureY = false;
	public int  Rotation = 0;
	/// <summary>
	/// AlphaInt is in thousandths and the setter caches the float, so 500 gives 0.5. Render skips
	/// the sprite at 0 or below and blends Diffuse below 1; values above 1000 draw with Diffuse
	/// unchanged.
	/// </summary>
	float alphaFloat = 1.0f;
	int alphaInt = 1000;
	public int AlphaInt
	{
		get { return alphaInt; }
		set
		{
			alphaInt = value;
			alphaFloat = alphaInt / 1000.0f;
		}
	}


	/// <summary>
	/// A non-empty Keyframing string makes Update create KeyframeAnimation on the first call, named
	/// from the layer and sprite names, and advance it on later calls.
	/// </summary>
	public string	Keyframing = "";
	public KeyframeAnimation KeyframeAnimation = null;

	int uvScrollSpeedRaw;
	/// <summary>
	/// Tenths of a unit per Update, as with the layer's scroll speed.
	/// </summary>
	public int UVScrollSpeedRaw
	{
		get { return uvScrollSpeedRaw; }
		set
		{
			uvScrollSpeedRaw = value;
			uvScrollSpeedInternal = (FInt)value / (FInt)10;
		}
	}

	// Doing the divide each cycle seems to slow things down noticeably, so computing it just once when the value changes
	FInt uvScrollSpeedInternal = Mat.Zero;

	/// <summary>
	/// Update sets UseUV once UV scrolling runs, and nothing here clears it; UVX and UVY are kept
	/// within Image1's width and height.
	/// </summary>
	public bool		UseUV = false;
	public FInt			UVX = Mat.Zero;
	public FInt			UVY = Mat.Zero;


	public GameThemeSprite( GameThemeLayer Layer )
	{
		this.Layer = Layer;
		this.Layer.Sprites.Add( this );
	}


	public void SetLocationFromCursor( ZenmevelPoint NewLocation )
	{
		SetLocationFromCursor( (FInt)NewLocation.X, (FInt)NewLocation.Y );
	}
	/// <summary>
	/// Stores the position and rebuilds the bounds; unlike the lazy fill in Bounds, these bounds
	/// include the theme's AlignX and AlignY.
	/// </summary>
	public void SetLocationFromCursor( FInt X, FInt Y )
	{
		if ( LocationX == X && LocationY == Y && !boundsHaveBeenInitialized )
			return;

		LocationX = X;
		LocationY = Y;
		bounds.X = X.IntValue + Layer.Theme.AlignX;
		bounds.Y = Y.IntValue + Layer.Theme.AlignY;

		// A cached imageSize gives square bounds; otherwise Image1's size is used, widened by
		// Image2 for a two-part sprite.
		if ( imageSize > 0 )
		{
			bounds.Width = imageSize;
			bounds.Height = imageSize;
		}
		else if ( Image1 != null )
		{
			bounds.Width = Image1.SpriteWidth;
			bounds.Height = Image1.SpriteHeight;
			if ( Image2 != null )
				bounds.Width += Image2.SpriteWidth;
		}

		boundsHaveBeenInitialized = true;
	}

	public GameImage	GetImage1()
	{
		return Image1;
	}
	public GameImage	GetImage2()
	{
		return Image2;
	}


	ZenmevelRectangle bounds = ZenmevelRectangle.Create(0,0,0,0);
	bool boundsHaveBeenInitialized = false;
	/// <summary>
	/// Filled lazily only while all four fields are zero, from the unaligned location and the image
	/// sizes; with no image loaded it stays zero and is rebuilt on each read.
	/// </summary>
	public ZenmevelRectangle Bounds
	{
		get
		{
			if ( bounds.X == 0 && bounds.Y == 0 && bounds.Width == 0 && bounds.Height == 0 )
			{
				bounds.X = LocationX.IntValue;
				bounds.Y = LocationY.IntValue;

				if ( Image1 != null )
				{
					bounds.Width = Image1.SpriteWidth;
					bounds.Height = Image1.SpriteHeight;
					if ( Image2 != null )
						bounds.Width += Image2.SpriteWidth;
				}
			}

			return bounds;
		}
	}

	string imageName = "";
	public string ImageName
	{
		get
		{
			return imageName;
		}
	}
	int imageSize = 0;
	/// <summary>
	/// Returns Image1's width once it is loaded, else the cached size; GameThemeLayer uses it both
	/// as the sprite's extent and as its loaded flag.
	/// </summary>
	public int ImageSize
	{
		get
		{
			if ( Image1 != null )
				return Image1.SpriteWidth;
			return imageSize;
		}
	}


	/// <summary>
	/// Reloads only when the name changes. The cached size is first refreshed from the current
	/// image, then replaced by the new image's width; an empty name leaves Image1 as it was.
	/// </summary>
	public void	SetImage( string ImageName )
	{
		if ( imageName == ImageName )
			return;

		this.imageName = ImageName;

		imageSize = ImageSize;

		if ( imageName != "" )
		{
			// The path is Themes/, then the theme's folder, then the image name.
			Image1 = Cutscene.LoadImageRaw( "Themes/" + this.Layer.Theme.ThemeFolder + "/" + ImageName, 32, TextureWrapMode.Clamp );
			imageSize = Image1.SpriteWidth;
		}
	}


	SpecialSpriteType	specialType = SpecialSpriteType.None;

	public SpecialSpriteType	SpecialType
	{
		get
		{
			return specialType;
		}
		set
		{
			if ( specialType == value )
				return;
			specialType = value;
		}
	}


	public void	Update()
	{
		// UV scrolling needs a direction, a loaded image with positive width and height, and a
		// positive speed; the size checks keep the wrap loops below from running forever.
		if ( UVScrollDirection != ScrollingDirection.None && Image1 != null && uvScrollSpeedInternal > Mat.Zero && Image1.SpriteHeight > 0 && Image1.SpriteWidth > 0 )
		{
			UseUV = true;

			switch( UVScrollDirection )
			{
				case ScrollingDirection.Up:
					UVY -= uvScrollSpeedInternal;
					// Example: height 256, UVY 1, speed 2.5; UVY becomes -1.5, then 254.5.
					while (UVY < 0)
                        UVY = Image1.SpriteHeight + UVY;
					break;
				case ScrollingDirection.Left:
					UVX -= uvScrollSpeedInternal;
					while (UVX < 0)
                        UVX = Image1.SpriteWidth + UVX;
					break;
				case ScrollingDirection.Down:
					UVY += uvScrollSpeedInternal;
					// Down and Right wrap only above the size, so a value exactly equal to it is
					// kept.
					while (UVY > Image1.SpriteHeight)
                        UVY -= Image1.SpriteHeight;
					break;
				case ScrollingDirection.Right:
					UVX += uvScrollSpeedInternal;
					while (UVX > Image1.SpriteWidth)
                        UVX -= Image1.SpriteWidth;
					break;
			}
		}

		if ( Keyframing != "" )
		{
			if ( this.KeyframeAnimation == null )
				this.KeyframeAnimation = new KeyframeAnimation( Keyframing, this.Layer.LayerName + ": " + this.SpriteName );
			else
				 this.KeyframeAnimation.FixedTimingUpdate();
		}
	}


	/// <summary>
	/// OffsetX and OffsetY are added to the sprite's location; nothing is drawn when Image1 is
	/// null, whatever the special type.
	/// </summary>
	public void	Render( UnityRenderer R, int OffsetX, int OffsetY, Color Diffuse )
	{
		if ( Image1 != null )
		{
			if ( alphaFloat <= 0 )
				return;
			if ( alphaFloat < 1 )
				Diffuse = ColorMath.FromAlphaAndColor( Diffuse, alphaFloat );

			// Once a KeyframeAnimation exists, this method makes neither of the two draws below;
			// only the special-type draw further down can still run.
			if ( this.KeyframeAnimation != null )
			{
			}
			else if ( UseUV )
				 R.DrawImage( Image1, LocationX.IntValue + OffsetX, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, Rotation, 0, FlipTextureX, FlipTextureY, UVX.ToFloatNonSim(), UVY.ToFloatNonSim(), Image1.SpriteWidth, Image1.SpriteHeight, uvScrollSpeedInternal > Mat.Zero || Rotation != 0, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
			else
				 R.DrawImage( Image1, LocationX.IntValue + OffsetX, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, Rotation, 0, FlipTextureX, FlipTextureY, Rotation != 0, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );

			// GameLogo draws Image2 directly to the right of Image1, with the same rotation but no
			// flipping.
			SpecialSpriteType T = this.SpecialType;
			switch ( T )
			{
				case SpecialSpriteType.GameLogo:
					R.DrawImage( Image2, LocationX.IntValue + OffsetX + Image1.SpriteWidth, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, Rotation, 0, false, false, Rotation != 0, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
					break;
			}
		}
	}


	/// <summary>
	/// Outlines Image1's area at the offset location with a 1.5-wide line on the debug layer;
	/// nothing is drawn without Image1.
	/// </summary>
	public void RenderBorder(UnityRenderer R, int OffsetX, int OffsetY, Color BorderColor)
	{
		if (Image1 != null)
		{
			R.DrawUnityRect(new Rect(LocationX.ToFloatNonSim() + OffsetX, LocationY.ToFloatNonSim() + OffsetY, Image1.SpriteWidth, Image1.SpriteHeight), ZenmevelLineType.Basic, 1.5f, BorderColor, DrawIn.GameUnits, DrawLayer.DebugText);
		}
	}
}
