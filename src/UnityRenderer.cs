/*
 * Queues sprites, lines, bitmap text and nine-part panels for later drawing instead of drawing
 * them at once. Each draw call checks its image, moves game-unit coordinates into screen space and
 * applies render scaling and colour offsets. Most calls then flip Y into a Y-up space, cull
 * off-screen work, add the per-platform pixel offset, and hand a matrix and colour to a Delayed*
 * object taken per DrawLayer. Every DrawImage overload forwards straight to the one taking
 * explicit X and Y scales. Shared instance state (render scale, diffuse offsets and the one-shot
 * NextXScale, NextYScale and DrawNextNoMatterWhat) is read at call time, so setters must run
 * before the draw they target. Reset copies the game's height into ActualHeight, which the image
 * and line paths need before they can place anything.
 */
using System;
using System.Linq;
using UnityEngine;

//This is a collection of functions (and other resources) that are mostly just thin wrappers around Unity's built-in rendering.
//This is so that it is easier to make adjustments to the Unity rendering engine in our own codebase somewhere, since those API calls may change or may be less than desirable
//This way I have a standard centralized place to, for instance, change behavior to account for non-PC platforms that I can't remember off the top of my head now

public class UnityRenderer
{
	//These are specific texture assets that can be used for rendering UI elements without the use of hardcoded textures
	public static GameImage imgLine = null;
	/// <summary>
	/// These static line textures are picked by the line methods from ZenmevelLineType. They stay
	/// null until assigned elsewhere, and while imgLine, imgBasicLine or imgDottedLine is null the
	/// matching line draw returns false.
	/// </summary>
	public static GameImage imgLineDashed = null;
	public static GameImage imgBasicLine = null;
	public static GameImage imgDottedLine = null;

	//each of our various platforms renders things slightly differently in terms of Pixel Offsets
	public readonly float platformPixelOffset = 0;

	//any color offsets that are happening at the time, used to adjust rendering depending on game state
	public Color DiffuseOffsets = Color.black;
	//a global override that is used to apply those offsets
	public bool UseDiffuseOffset = false;

	/// <summary>
	/// When false, the image, line and nine-part paths return without queuing, while the sprite
	/// text methods ignore it. The nine-part and horizontal and vertical line paths still queue
	/// missing textures for loading first, since that check comes earlier.
	/// </summary>
	public bool ActuallyDrawImages = true;  //we might want to accumulate the draws without doing them, which is why we can have it be true/false. Otherwise don't touch. We can use it to preload rendering data for the UI
	public bool UseMiddlingLightingModel = false; //a secondary lighting model with some different offsets and defaults to the primary model, to help assist on lower end hardware
	/// <summary>
	/// ApplyDiffuseOffsets passes 1 - this value as the strength of the subtraction: 0 subtracts
	/// the full DiffuseOffsets, 0.25 passes 0.75, and 1 passes 0.
	/// </summary>
	public float DiffuseOffsetResistance = 0; //this allows us to not apply the diffuse offset up to this amount, by subtracting the DiffuseOffsets * (1-DiffuseOffsetResistance)
	/// <summary>
	/// Height used to flip Y in DrawImage, DrawImageScaled and the line methods. The constructor
	/// leaves it 0 and Reset copies Game.Instance.ActualHeight into it, so Reset must run before
	/// those draws. Draw9PartSprite reads Game.Instance.ActualHeight directly instead.
	/// </summary>
	public int ActualHeight = 0; //to account for different project resolutions
	/// <summary>
	/// Read only through GetUseDiffuseAlternative; when on, draws below DrawLayer.UnitLayer_01 have
	/// their colour multiplied component-wise by DiffuseAlternative.
	/// </summary>
	public bool BaseUseDiffuseAlternative = false; //does another color offset, but set on a pretty high level. Best used to stop rendering in the first place and is the most aggressive color offset
	/// <summary>
	/// Applied to sprite text alpha only when below 1, so values above 1 never brighten text.
	/// Example: alpha 0.8 with TextAlpha 0.5 is queued at 0.4.
	/// </summary>
	public float TextAlpha = 1f; //adjustment for text
	public Color DiffuseAlternative = Color.white;  //another alternative diffuse that is used when offsets are called. Set more like a final override.
	/// <summary>
	/// When set, DrawImage builds its matrix from the caller's XScale and YScale, and
	/// DrawImageScaled from Scale, and both leave the half sizes unscaled. The X and Y positions
	/// are still multiplied by the render scale.
	/// </summary>
	public bool SkipRenderScaleForActualScale = false; //uses the given scale for the drawn sprite instead of the render scale

	/// <summary>
	/// When on, image positions and sizes are multiplied by RenderScale; in DrawImage this replaces
	/// the caller's XScale and YScale rather than multiplying them. Line methods also scale their
	/// thickness, while text and nine-part sprites use it only when drawn in game units.
	/// </summary>
	public bool UseRenderScale = false; //allows the UI to be rendered at larger or smaller resolution than we might normally. This value changes with resolution in the rest of the game code.
	public float RenderScale = 1; //this is tied to the project resolution
	/// <summary>
	/// Blends RenderScale toward 1: the effective scale is 1 - (1 - RenderScale) *
	/// RenderScaleMMultiplier, so 0 ignores RenderScale and 1 uses it as is. DrawImage, the text
	/// methods and Draw9PartSprite read it; DrawImageScaled and the line methods do not.
	/// </summary>
	public bool UseRenderScaleMultiplier = false; //another way to optionally scale the UI, usable everywhere, mostly used to scale to the zoom value
	public float RenderScaleMMultiplier = 1; //This one we can set externally

	/// <summary>
	/// One-shot factors read only by the full DrawImage: any value of 0 or more multiplies that
	/// axis of the next image's scale and is then set back to -1. Calls that return before that
	/// step, and every other draw method, leave a pending value in place for a later DrawImage.
	/// </summary>
	public float NextXScale = -1; //allow external scaling for the next image drawn only; reset after use
	public float NextYScale = -1; //same as above
	/// <summary>
	/// Passed as-is to every renderer filled by DrawImage, DrawImageScaled and the line methods,
	/// and stays in effect for all following draws until set again.
	/// </summary>
	public float NextHueShift = 0; //shifts the hue of an sprite

	/// <summary>
	/// Checked only by the full DrawImage and cleared there right after its culling block;
	/// DrawImageScaled and the line methods cull without looking at it.
	/// </summary>
	public bool DrawNextNoMatterWhat = false; //skips the culling stage, best used only when something off screen explictly intersects with things onscreen or other situations we can't otherwise adjust
	/// <summary>
	/// Read only by DrawLineAngled, where it turns off both the under-0.2 thickness rejection and
	/// the under-5 length rejection.
	/// </summary>
	public bool DoNotCareAboutFullThickness = false; //skips a safety check when drawing certain thin lines

	//initalizes some data
	public UnityRenderer()
	{
		// platformPixelOffset is readonly, so this switch is the only place it is set. The Windows
		// player, web player and editor get 0.5, and every other platform keeps 0. Each draw path
		// adds it to both coordinates after any culling.
		switch (Configuration.GetApplicationPlatform())
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.WindowsEditor:
				platformPixelOffset = 0.5f;
				break;
		}
	}


	/// <summary>
	/// Copies the game's current height for the Y flip and turns the secondary lighting model off.
	/// Call it again whenever Game.Instance.ActualHeight changes, since the copy does not follow
	/// the source.
	/// </summary>
	public void Reset()
	{
		ActualHeight = Game.Instance.ActualHeight;
		UseMiddlingLightingModel = false;
	}

	/// <summary>
	/// Relies on the declared order of DrawLayer: any layer whose value is at or above UnitLayer_01
	/// is exempt. Where a new layer sits in the enum therefore decides whether the tint reaches it.
	/// </summary>
	public bool GetUseDiffuseAlternative(DrawLayer Layer)
	{
		if (!BaseUseDiffuseAlternative)
			return false;

		if (Layer >= DrawLayer.UnitLayer_01)   //layers from here up are immune to UseDiffuseAlternative
			return false;

		return true;
	}
	#region drawing images
	/// <summary>
	/// Every overload from here down fills defaults and forwards to the full DrawImage: white tint,
	/// no rotation, scale 1, no flip, centre anchor, zero rotation offset, no skews, tiling XY and
	/// no fade. Overloads without flip arguments use UVUseType.None, and those taking FlipX and
	/// FlipY switch to UVUseType.Basic, since only the Basic and Extended renderer setups receive
	/// the flip flags.
	/// </summary>
	public bool DrawImage(IGameImage Img, int X, int Y, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, Color.white, ShaderType.Normal, 0, 0, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, Color.white, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, IZenmevelSkews BasicSkews, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, BasicSkews, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, RotationOffset, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType.XY, FadeType.None, Layer);
	}

	/// <summary>
	/// UVX, UVY, DrawWidth and DrawHeight pass through unchanged and only matter for the two
	/// Extended UV types.
	/// </summary>
	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
	}

	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType.XY, FadeType.None, Layer);
	}

	/// <summary>
	/// The arguments 1, 1 fill XScale and YScale and so select the full overload below rather than
	/// calling this one again.
	/// </summary>
	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, TileType TileType, FadeType FadeType, DrawLayer Layer)
	{
		return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType, FadeType, Layer);
	}

	/// <summary>
	/// Core image path. In order it rejects a null or still-loading image, disabled drawing, a
	/// missing sprite and near-invisible colour. It then converts the point to screen space, scales
	/// it, finds the lower-left corner, culls, rotates and hands the data to a DelayedRenderer for
	/// Layer. It returns false when nothing was handed over, and true once handed over or when the
	/// shader type says to skip silently.
	/// </summary>
	public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float XScale, float YScale, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, TileType TileType, FadeType FadeType, DrawLayer Layer)
	{
		// With Debug_DrawImage on, the colour is logged at three stages and each early return logs
		// its own letter tag.
		if (Debug_DrawImage)
			ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:1:" + DiffuseColor, Verbosity.Silent);

		//this is the massive core function used to actually prepare all images to be drawn to the screen
		//most of the rest of the rendering functions call this one at their heart, with different parameters

		if (Img == null)
		{
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:a", Verbosity.Silent);
			return false;
		}
		// Images that still need loading are skipped for this call and return false, so a caller
		// that draws every frame picks them up once loaded.
		if (Img.CheckIfNeedsToLoad())
		{
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:b", Verbosity.Silent);
			return false;
		}
		if (!ActuallyDrawImages)
		{
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:c", Verbosity.Silent);
			return false;
		}

		// The layer tint is multiplied in before the diffuse offsets below, so the offsets are
		// subtracted from the already tinted colour.
		if (this.GetUseDiffuseAlternative(Layer))
			DiffuseColor *= DiffuseAlternative;

		if (Debug_DrawImage)
			ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:2:" + DiffuseColor, Verbosity.Silent);

		// Resolved here but acted on only after positioning: a DontDrawAtAll result still goes
		// through culling and rotation, then returns true without handing anything over.
		FinalShaderType ShaderFinal = GameImage.GetFinalShaderType(ShaderType);

		SpriteObject sprite = Game.Instance.GetSpriteForImage(Img);
		if (sprite == null)
		{
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:e", Verbosity.Silent);
			return false;
		}

		// Game-unit positions are moved to screen pixels by subtracting the viewport origin;
		// example X 500 with ViewportX 320 becomes 180. The screen modes and any unlisted value
		// stay unchanged.
		switch (DrawFrom)
		{
			default:
			case DrawFrom.CenterScreen:
			case DrawFrom.UpperLeftScreen:
			case DrawFrom.BottomCenterScreen:
				break;
			case DrawFrom.UpperLeftGameUnits:
			case DrawFrom.CenterGameUnits:
			case DrawFrom.BottomCenterGameUnits:
				X -= Game.Instance.ViewportX;
				Y -= Game.Instance.ViewportY;
				break;
		}

		#region ci test
		// Applied before the alpha test below, so the test sees the colour that would be queued.
		DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);
		#endregion

		if (Debug_DrawImage)
			ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:3:" + DiffuseColor, Verbosity.Silent);

		// Alpha at or under 0.01 counts as invisible and returns false, so fades close to zero
		// stop adding draws.
		if (DiffuseColor.a <= 0.01f)
		{
			//transparent, so don't bother
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1e", Verbosity.Silent);
			return false;
		}

		// A single wrap step, not a modulo: 370 becomes 10 and -30 becomes 330, but 730 only
		// reaches 370 and -400 only reaches -40. Exactly 360 is left alone.
		if (RotationDegrees > 360)
			RotationDegrees -= 360;
		if (RotationDegrees < 0)
			RotationDegrees += 360;

		Vector3 scale;

		float xScale = XScale;
		float yScale = YScale;
		// With render scaling on, the caller's XScale and YScale are replaced by RenderScale, and
		// only NextXScale and NextYScale can still change the size after this. The position is
		// scaled too, so the layout shrinks or grows about the screen origin.
		if (UseRenderScale)
		{
			xScale = RenderScale;
			yScale = RenderScale;
		
			if (UseRenderScaleMultiplier)
			{
				// Example: RenderScale 0.8 with RenderScaleMMultiplier 0.5 gives 1 - 0.2 * 0.5 =
				// 0.9 on each axis.
				xScale = 1 - ((1 - xScale) * RenderScaleMMultiplier);
				yScale = 1 - ((1 - yScale) * RenderScaleMMultiplier);
			}
			// Rounding keeps positions on whole pixels; X 101 at scale 0.5 gives 50.5, which
			// Mathf.RoundToInt rounds to the even value 50.
			X = Mathf.RoundToInt(X * xScale);
			Y = Mathf.RoundToInt(Y * yScale);
		}

		{
			// Tracks whether the half sizes must be scaled along with the matrix, so that
			// placement, culling and the rotation pivot use the size actually drawn.
			bool AdjustWidthAndHeight = UseRenderScale;
			// A pending NextXScale multiplies on top of the render scale and is reset to -1 here,
			// so it touches exactly one image that gets this far; 0 is accepted and collapses that
			// axis.
			if (NextXScale >= 0)
			{
				AdjustWidthAndHeight = true;
				xScale *= NextXScale;
				NextXScale = -1;
			}
			if (NextYScale >= 0)
			{
				AdjustWidthAndHeight = true;
				yScale *= NextYScale;
				NextYScale = -1;
			}
			// With SkipRenderScaleForActualScale the matrix uses the caller's raw XScale and
			// YScale, ignoring both the render scale and any NextXScale or NextYScale consumed
			// above.
			if (SkipRenderScaleForActualScale)
				scale = new Vector3(XScale, YScale, 1);
			else
				scale = new Vector3(xScale, yScale, 1);

			// Half sizes start from the sprite's fixed dimensions. Example: a 64 by 32 sprite with
			// xScale and yScale 0.5 and AdjustWidthAndHeight true gives halfWidth 16 and
			// halfHeight 8.
			float halfHeight = sprite.fixedHalfHeight;
			float halfWidth = sprite.fixedHalfWidth;
			if (AdjustWidthAndHeight && !SkipRenderScaleForActualScale)
			{
				halfWidth *= xScale;
				halfHeight *= yScale;
			}

			// A half height under 1 is treated as not ready and returns false, which also drops
			// sprites scaled below about two pixels of height.
			if (halfHeight < 1)
			{
				if (Debug_DrawImage)
					ZenmevelDebugging.ZenmevelDebugLog("DrawImage:f", Verbosity.Silent);
				return false; //looks like we might not have loaded it yet
			}

			// For ExtendedTiled the drawn area comes from DrawWidth and DrawHeight instead of the
			// sprite, halved to match the other half sizes. Example: DrawWidth 300 and DrawHeight
			// 40 give halfWidth 150 and halfHeight 20 before scaling.
			if (UVUseType == UVUseType.ExtendedTiled)
			{
				halfHeight = DrawHeight / 2f;
				if (AdjustWidthAndHeight)
					halfHeight *= yScale;

				halfWidth = DrawWidth / 2f;
				if (AdjustWidthAndHeight)
					halfWidth *= yScale;
			}

			// CalculateSkews runs before the bounds are read, so SkewBoundingValues and the
			// renderer both see the current skew values.
			if (BasicSkews != null)
				BasicSkews.CalculateSkews();

			Vector3 position;
			// Position is the sprite's lower-left corner in a Y-up space, found by flipping Y
			// against ActualHeight. Example with ActualHeight 1080, Y 100 and halfHeight 20:
			// centre modes give y 960, bottom-centre 980 and upper-left 940. Unlisted DrawFrom
			// values use the upper-left rule.
			switch (DrawFrom)
			{
				case DrawFrom.CenterScreen:
				case DrawFrom.CenterGameUnits:
					position = new Vector3(X - halfWidth, ActualHeight - Y - halfHeight, 0);
					break;
				case DrawFrom.BottomCenterGameUnits:
				case DrawFrom.BottomCenterScreen:
					position = new Vector3(X - halfWidth, ActualHeight - Y, 0);
					break;
				default:
				case DrawFrom.UpperLeftScreen:
				case DrawFrom.UpperLeftGameUnits:
					position = new Vector3(X, ActualHeight - Y - (halfHeight + halfHeight), 0);
					break;
			}

			// Culling runs only when the angle is within 5 degrees of upright (at least 355, or
			// from -5 to 5). Other angles are always handed over, since the unrotated box would
			// not match what is drawn.
			if (!DrawNextNoMatterWhat)
			{
				if (RotationDegrees >= 355 || (RotationDegrees <= 5 && RotationDegrees >= -5))
				{
					//never cull a thing rotated
					float skewCullX1 = position.x;
					float skewCullY1 = position.y;
					float skewCullX2 = skewCullX1 + halfWidth + halfWidth;
					float skewCullY2 = skewCullY1 + halfHeight + halfHeight;

					if (BasicSkews != null)
						BasicSkews.SkewBoundingValues(ref skewCullX1, ref skewCullY1, ref skewCullX2, ref skewCullY2);

					// The box is in the flipped Y-up space and is compared with the game's width
					// and height. An image is dropped only when it lies wholly past one edge, so
					// partly visible ones are kept; with Debug_DisableCulling set, dropped images
					// are still handed over.
					if (skewCullX2 < 0 || skewCullY2 < 0 || skewCullX1 > Game.Instance.ActualWidth || skewCullY1 > Game.Instance.ActualHeight)
					{
						//sprite culling
						if (Debug_DrawImage)
							ZenmevelDebugging.ZenmevelDebugLog("DrawImage:g:" + skewCullX1 + "," + skewCullY1 + "|" + skewCullX2 + "," + skewCullY2 + "|   " + X + "," + Y, Verbosity.Silent);
						if (!Debug_DisableCulling)
							return false; 
					}
				}
			}
			// Cleared after the culling block, so it covers exactly one image that gets this far;
			// the early returns above leave it set for the next DrawImage.
			DrawNextNoMatterWhat = false;

			// The platform offset is added after culling, so it never changes which images are
			// dropped, and before rotation, so the pivot moves with it.
			position.x += platformPixelOffset;
			position.y += platformPixelOffset;

			Quaternion rotatedBy = Quaternion.identity;

			// Only positive angles rotate: 0, and angles still negative after the wrap, skip this.
			// The angle is negated before the quaternion about +Z is built.
			if (RotationDegrees > 0)
			{
				RotationDegrees = -RotationDegrees;
				switch (Anchor)
				{
					default:
					case AnchorLocation.Center:
						// RotateAround moves the corner around the pivot and returns the
						// quaternion. TRS then turns the mesh by that same quaternion at the moved
						// corner, so together the sprite turns about the pivot. Center pivots on
						// the middle of the sprite and ignores RotationOffset.
						rotatedBy = RotateAround(new Vector3(position.x + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
						break;
					case AnchorLocation.Up:
						// Up pivots on the middle of the top edge and Down on the middle of the
						// bottom edge, both shifted by RotationOffset; the default zero point
						// leaves the edge midpoint as is.
						rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + (halfHeight + halfHeight) + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);						
						break;
					case AnchorLocation.Down:
						rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);						
						break;
					case AnchorLocation.CenterLeft:
						// CenterLeft pivots on the middle of the right edge (x + 2 * halfWidth),
						// and CenterRight on the middle of the left edge; neither uses
						// RotationOffset.
						rotatedBy = RotateAround(new Vector3(position.x + halfWidth + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
						break;
					case AnchorLocation.CenterRight:
						rotatedBy = RotateAround(new Vector3(position.x, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
						break;
				}
			}
			
			// The second angle tilts about the X axis through the corner itself, so position stays
			// put and only the orientation changes. When an in-plane turn already exists, the two
			// quaternions are multiplied with the in-plane turn on the left.
			if (ZRotationDegrees > 0)
			{
				ZRotationDegrees = -ZRotationDegrees;
				if (rotatedBy != Quaternion.identity)
					rotatedBy = rotatedBy * RotateAround(new Vector3(position.x + 0, position.y + 0, position.z), ref position, new Vector3(1, 0, 0), ref ZRotationDegrees);
				else
					rotatedBy = RotateAround(new Vector3(position.x + 0, position.y + 0, position.z), ref position, new Vector3(1, 0, 0), ref ZRotationDegrees);
			}

			// Returns true although nothing is handed over, so callers count hidden shader types
			// as drawn.
			if (ShaderFinal == FinalShaderType.DontDrawAtAll)
			{
				if (Debug_DrawImage)
					ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
				return true; //don't actually draw it
			}

			// TRS scales first, then rotates, then translates, so the mesh is scaled about its own
			// origin before being turned and placed at the corner.
			Matrix4x4 matrix = Matrix4x4.TRS(position, rotatedBy, scale);

			// GetNextFree supplies a DelayedRenderer for Layer that receives all drawing data;
			// this method issues no Unity draw call itself.
			DelayedRenderer renderer = DelayedRenderer.GetNextFree(Layer);
			// None passes no flips or skews, and Basic adds flips and skews. Both Extended kinds
			// also pass the draw size and UV offsets, ExtendedStretched being the same call with
			// TileType forced to None.
			switch (UVUseType)
			{
				case UVUseType.None:
					renderer.SetUVUseTypeNone(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, NextHueShift);
					break;
				case UVUseType.Basic:
					renderer.SetUVUseTypeBasic(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, NextHueShift);
					break;
				case UVUseType.ExtendedTiled:
					renderer.SetUVUseTypeExtended(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, DrawWidth, DrawHeight, UVX, UVY, NextHueShift, TileType, FadeType);
					break;
				case UVUseType.ExtendedStretched:
					renderer.SetUVUseTypeExtended(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, DrawWidth, DrawHeight, UVX, UVY, NextHueShift, TileType.None, FadeType);
					break;
			}

			// Debug_LastDebugDrawnIndex is updated only while Debug_DrawImage is on, so otherwise
			// it keeps -1 or an old index.
			if (Debug_DrawImage)
			{
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:h:" + renderer.DrawIndex + ":" + renderer.ShouldBeDrawn + ":" + DiffuseColor, Verbosity.Silent);
				Debug_LastDebugDrawnIndex = renderer.DrawIndex;
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:h2:" + position + ":" + rotatedBy + ":" + scale, Verbosity.Silent);
			}
			// Each image overwrites the game's debug text, so it ends up showing the last image
			// that reached this point.
			if (Debug_DrawImage_DebugTextOnly)
			{
				Game.Instance.DebugText = position + ":" + rotatedBy + ":" + scale;
			}

			return true;
		}
	}
	#endregion

	/// <summary>
	/// Returns the colour unchanged for the listed shader types and whenever UseDiffuseOffset is
	/// off. Otherwise it subtracts DiffuseOffsets through ColorMath.SubtractColors, weakened by
	/// DiffuseOffsetResistance.
	/// </summary>
	public Color ApplyDiffuseOffsets(Color Diffuse, ShaderType Shader)
	{
		//these shaders are immune to diffuse offsets, as they don't use diffuse colors
		switch (Shader)
		{
			case ShaderType.InverseAdditive:
			case ShaderType.InverseAdditiveWithAlpha:
			case ShaderType.AdditiveAffectsLighting:
			case ShaderType.NormalAffectsLighting:
			case ShaderType.NormalImmuneToDiffuseOffsets:
				return Diffuse;
		}

		// The strength passed is 1 - DiffuseOffsetResistance; example resistance 0.25 passes 0.75.
		if (UseDiffuseOffset)
			return ColorMath.SubtractColors(Diffuse, DiffuseOffsets, 1f - DiffuseOffsetResistance);
		else
			return Diffuse;
	}


	//rotates position around point, and returns the rotation that was used
	public Quaternion RotateAround(Vector3 point, ref Vector3 position, Vector3 axis, ref float angle)
	{
		// Translates position so the pivot is the origin, rotates that offset and translates back.
		// Example: corner (0, 0) about pivot (10, 0) by 90 degrees about +Z ends at (10, -10). The
		// angle is passed by ref but only read.
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		// subtract the point, to move the rotation to happen around the origin
		Vector3 v = position - point;
		// rotate the point around the origin
		v = q * v;
		// add the point back, to move the rotation back to the point.
		position = point + v;
		// The quaternion is returned so callers can give the mesh the same turn through the TRS
		// matrix.
		return q;
	}

	#region wrappers
	public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, DrawFrom DrawFrom, DrawLayer Layer)
	{
		return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, Scale, false, false, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, Layer);
	}

	public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation RotationAnchor, DrawLayer Layer)
	{
		return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, Scale, FlipX, FlipY, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, RotationAnchor, ZenmevelPoint.ZeroZeroPoint, null, Layer);
	}

	/// <summary>
	/// Uniform-scale variant with its own copy of the pipeline. Scale exactly 1 hands off to
	/// DrawImage, zero or negative returns false, and otherwise the half sizes are multiplied by
	/// Scale. This path does not read NextXScale, NextYScale, DrawNextNoMatterWhat or
	/// RenderScaleMMultiplier, and it runs the box cull at any rotation.
	/// </summary>
	public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, bool FlipX, bool FlipY, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation RotationAnchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
	{
		// Only exactly 1 is forwarded, with a zero UV rectangle; a value such as 1.0001 stays on
		// this path.
		if (Scale == 1)
			return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType, DrawFrom, RotationAnchor, RotationOffset, BasicSkews, Layer);
		if (Scale <= 0)
			return false;

		if (Img == null)
			return false;
		if (Img.CheckIfNeedsToLoad())
			return false;
		if (!ActuallyDrawImages)
			return false;

		if (this.GetUseDiffuseAlternative(Layer))
			DiffuseColor *= DiffuseAlternative;

		FinalShaderType ShaderFinal = GameImage.GetFinalShaderType(ShaderType);

		SpriteObject sprite = Game.Instance.GetSpriteForImage(Img);
		if (sprite == null)
			return false;

		switch (DrawFrom)
		{
			default:
			case DrawFrom.CenterScreen:
			case DrawFrom.UpperLeftScreen:
			case DrawFrom.BottomCenterScreen:
				break;
			case DrawFrom.UpperLeftGameUnits:
			case DrawFrom.CenterGameUnits:
			case DrawFrom.BottomCenterGameUnits:
				X -= Game.Instance.ViewportX;
				Y -= Game.Instance.ViewportY;
				break;
		}

		#region ci test
		DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);
		#endregion

		if (DiffuseColor.a <= 0.01f)
		{
			//transparent, so don't bother
			return false;
		}

		if (RotationDegrees > 360)
			RotationDegrees -= 360;
		if (RotationDegrees < 0)
			RotationDegrees += 360;

		// Example: a 64 by 32 sprite at Scale 1.5 gives halfWidth 48 and halfHeight 24 before any
		// render scale.
		float halfWidth = sprite.fixedHalfWidth * Scale;
		float halfHeight = sprite.fixedHalfHeight * Scale;


		Vector3 scale;
		
		// Render scale always moves the position; unless SkipRenderScaleForActualScale is set, it
		// also multiplies both half sizes and the matrix scale. Example: Scale 1.5 at RenderScale
		// 0.5 gives a matrix scale of 0.75.
		if (UseRenderScale)
		{
			if (!SkipRenderScaleForActualScale)
			{
				halfWidth *= RenderScale;
				halfHeight *= RenderScale;
			}
			X = Mathf.RoundToInt(X * RenderScale);
			Y = Mathf.RoundToInt(Y * RenderScale);
			if (SkipRenderScaleForActualScale)
				scale = new Vector3(Scale, Scale, 1);
			else
				scale = new Vector3(RenderScale * Scale, RenderScale * Scale, 1);
		}
		else
		{
			scale = new Vector3(Scale, Scale, 1);
		}
		if (BasicSkews != null)
			BasicSkews.CalculateSkews();

		Vector3 position;
		switch (DrawFrom)
		{
			case DrawFrom.CenterScreen:
			case DrawFrom.CenterGameUnits:
				position = new Vector3(X - halfWidth, ActualHeight - Y - halfHeight, 0);
				break;
			case DrawFrom.BottomCenterGameUnits:
			case DrawFrom.BottomCenterScreen:
				position = new Vector3(X - halfWidth, ActualHeight - Y, 0);
				break;
			default:
			case DrawFrom.UpperLeftScreen:
			case DrawFrom.UpperLeftGameUnits:
				position = new Vector3(X, ActualHeight - Y - (halfHeight + halfHeight), 0);
				break;
		}

		//culling

		float cullX1 = position.x;
		// This box check runs whatever the rotation, on the unrotated but skewed bounds, and uses
		// the same screen limits as DrawImage.
		float cullY1 = position.y;
		float cullX2 = cullX1 + halfWidth + halfWidth;
		float cullY2 = cullY1 + halfHeight + halfHeight;
		if (BasicSkews != null)
			BasicSkews.SkewBoundingValues(ref cullX1, ref cullY1, ref cullX2, ref cullY2);

		if (cullX2 < 0 || cullY2 < 0 || cullX1 > Game.Instance.ActualWidth || cullY1 > Game.Instance.ActualHeight)
		{
			//sprite culling
			if (Debug_DrawImage)
				ZenmevelDebugging.ZenmevelDebugLog("DrawImage:g:" + cullX1 + "," + cullY1 + "|" + cullX2 + "," + cullY2 + "|   " + X + "," + Y, Verbosity.Silent);
			if (!Debug_DisableCulling)
				return false; 
		}

		position.x += platformPixelOffset;
		position.y += platformPixelOffset;

		Quaternion rotatedBy = Quaternion.identity;

		if (RotationDegrees > 0)
		{
			RotationDegrees = -RotationDegrees;
			switch (RotationAnchor)
			{
				default:
				case AnchorLocation.Center:
					rotatedBy = RotateAround(new Vector3(position.x + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
					break;
				case AnchorLocation.Up:
					rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + (halfHeight + halfHeight) + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);					
					break;
				case AnchorLocation.Down:
					rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);					
					break;
				case AnchorLocation.CenterLeft:
					rotatedBy = RotateAround(new Vector3(position.x + halfWidth + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
					break;
				case AnchorLocation.CenterRight:
					rotatedBy = RotateAround(new Vector3(position.x, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref RotationDegrees);
					break;
			}
		}
		
		if (ZRotationDegrees > 0)
		{
			ZRotationDegrees = -ZRotationDegrees;
			if (rotatedBy != Quaternion.identity)
				rotatedBy = rotatedBy * RotateAround(new Vector3(position.x + 0, position.y + 0, position.z), ref position, new Vector3(1, 0, 0), ref ZRotationDegrees);
			else
				rotatedBy = RotateAround(new Vector3(position.x + 0, position.y + 0, position.z), ref position, new Vector3(1, 0, 0), ref ZRotationDegrees);
		}

		// As in DrawImage, hidden shader types return true with nothing handed over.
		if (ShaderFinal == FinalShaderType.DontDrawAtAll)
			return true; //don't actually draw it


		Matrix4x4 matrix = Matrix4x4.TRS(position, rotatedBy, scale);

		DelayedRenderer renderer = DelayedRenderer.GetNextFree(Layer);
		switch (UVUseType)
		{
			case UVUseType.None:
				renderer.SetUVUseTypeNone(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, NextHueShift);
				break;
			case UVUseType.Basic:
				renderer.SetUVUseTypeBasic(Img.ID, Img, ShaderFinal, matrix, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, NextHueShift);
				break;
		}

		return true;
	}
	#endregion
	#region fonts
	/// <summary>
	/// Maps a FontType to the matching style held by MainCameraLogic.Instance; any value without a
	/// case returns null, so callers must check before using the style.
	/// </summary>
	public static GUIStyle GetGUIStyle(FontType Type)
	{
		GUIStyle styleToUse = null;
		switch (Type)
		{
			case FontType.LightNormal:
				styleToUse = MainCameraLogic.Instance.StyleLightNormal;
				break;
			case FontType.LightNormalNowrap:
				styleToUse = MainCameraLogic.Instance.StyleLightNormalNowrap;
				break;
			case FontType.LightSmall:
				styleToUse = MainCameraLogic.Instance.StyleLightSmall;
				break;
			case FontType.BlackSemiSmall:
				styleToUse = MainCameraLogic.Instance.StyleBlackSemiSmall;
				break;
			case FontType.BlackSemiTiny:
				styleToUse = MainCameraLogic.Instance.StyleBlackSemiTiny;
				break;
			case FontType.ChatText:
				styleToUse = MainCameraLogic.Instance.StyleChatText;
				break;
			case FontType.BlackSmall:
				styleToUse = MainCameraLogic.Instance.StyleBlackSmall;
				break;
			case FontType.BlackTiny:
				styleToUse = MainCameraLogic.Instance.StyleBlackTiny;
				break;
		}
		return styleToUse;
	}

	/// <summary>
	/// Measures without wrapping, at a ratio of CharacterSize / font.PixelSize, rounding both sides
	/// up. Example: CharacterSize 24 on a 16-pixel font gives ratio 1.5, and a width of 100.2
	/// becomes 101. Null text measures as empty, and an unknown font gives a zero size.
	/// </summary>
	public ZenmevelSize MeasureSpriteText(string Text, BitmapFontType Type, float CharacterSize)
	{
		if (Text == null)
			Text = "";

		SpriteFont font = SpriteFont.GetFont(Type);
		if (font == null)
			return ZenmevelSize.ZeroZeroInstance;

		float pixelRatio = CharacterSize / font.PixelSize;
		float height;
		float width = font.GetWidthAndHeight(Text, pixelRatio, out height, true);
		return ZenmevelSize.Create(Mathf.CeilToInt(width), Mathf.CeilToInt(height));
	}

	/// <summary>
	/// Same measurement, but the font also wraps Text to MaxWidth and writes the wrapped string
	/// back through the ref, so the caller must draw that returned Text for the size to match.
	/// </summary>
	public ZenmevelSize MeasureAndWordWrapSpriteText(ref string Text, float MaxWidth, BitmapFontType Type, float CharacterSize)
	{
		if (Text == null)
			Text = "";

		SpriteFont font = SpriteFont.GetFont(Type);
		if (font == null)
			return ZenmevelSize.ZeroZeroInstance;

		float pixelRatio = CharacterSize / font.PixelSize;
		float height;
		float width = font.GetWidthAndHeightAndWordwrap(ref Text, pixelRatio, out height, true, MaxWidth);
		return ZenmevelSize.Create(Mathf.CeilToInt(width), Mathf.CeilToInt(height));
	}

	public void DrawSpriteTextAutosized(string Text, int X, int Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color DiffuseColor, BitmapFontType Type, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType FadeType, Sprite9PartMeshDefinition Def, DrawLayer Layer)
	{
		DrawSpriteTextAutosized(Text, X, Y, MaxWidth, PaddingX, PaddingY, Anchor, DiffuseColor, Type, CharacterSize, DrawIn, FadeType, false, Def, SpriteText.Alignment_Type.Left, Layer);
	}

	public void DrawSpriteTextAutosized(string Text, int X, int Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color DiffuseColor, BitmapFontType Type, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType FadeType, bool KeepOnscreen, Sprite9PartMeshDefinition Def, DrawLayer Layer)
	{
		DrawSpriteTextAutosized(Text, X, Y, MaxWidth, PaddingX, PaddingY, Anchor, DiffuseColor, Type, CharacterSize, DrawIn, FadeType, KeepOnscreen, Def, SpriteText.Alignment_Type.Left, Layer);
	}

	/// <summary>
	/// Wraps and measures the text, then shifts the point so Anchor picks which part of the text
	/// box sits at (X, Y), and optionally clamps it on screen. It then queues the text and, if Def
	/// is given, a padded nine-part panel around it.
	/// </summary>
	public void DrawSpriteTextAutosized(string Text, int X, int Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color DiffuseColor, BitmapFontType Type, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType FadeType, bool KeepOnscreen, Sprite9PartMeshDefinition Def, SpriteText.Alignment_Type Alignment, DrawLayer Layer)
	{
		// PointToCursor converts game units before measuring, so the anchor shifts and the clamp
		// below work in screen pixels.
		if (DrawIn == DrawIn.GameUnits)
		{
			ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
			X = P.X;
			Y = P.Y;
		}

		// Text is replaced by its wrapped form here, and the wrapped form is what gets queued
		// below.
		ZenmevelSize S = this.MeasureAndWordWrapSpriteText(ref Text, MaxWidth, Type, CharacterSize);

		// Down variants leave Y alone, Up variants subtract the full height, and the centre and
		// side anchors subtract half. Example: height 40 with Anchor Center moves Y by 20.
		switch (Anchor)
		{
			default:
			case AnchorLocation.Down:
			case AnchorLocation.DownLeft:
			case AnchorLocation.DownRight:
				break;
			case AnchorLocation.Up:
			case AnchorLocation.UpLeft:
			case AnchorLocation.UpRight:
				Y -= S.Height;
				break;
			case AnchorLocation.Center:
			case AnchorLocation.Left:
			case AnchorLocation.Right:
			case AnchorLocation.CenterLeft:
			case AnchorLocation.CenterRight:
				Y -= (S.Height / 2);
				break;
		}
		// Width 200 gives these shifts: CenterLeft 50, Center, Up and Down 100, CenterRight 100 +
		// 50 = 150, and the right anchors the full 200. Integer division drops remainders, so
		// width 201 still gives 100 for halves and 50 for quarters.
		switch (Anchor)
		{
			default:
			case AnchorLocation.Left:
			case AnchorLocation.DownLeft:
			case AnchorLocation.UpLeft:
				break;
			case AnchorLocation.CenterLeft:
				X -= S.Width / 4;
				break;
			case AnchorLocation.Center:
			case AnchorLocation.Up:
			case AnchorLocation.Down:
				X -= S.Width / 2;
				break;
			case AnchorLocation.CenterRight:
				X -= (S.Width / 2) + (S.Width / 4);
				break;
			case AnchorLocation.Right:
			case AnchorLocation.UpRight:
			case AnchorLocation.DownRight:
				X -= S.Width;
				break;
		}

		// The right and bottom edges are clamped before the left and top, so text wider or taller
		// than the screen ends up pinned at 0.
		if (KeepOnscreen)
		{
			if (X + S.Width > Game.Instance.ActualWidth)
				X = Game.Instance.ActualWidth - S.Width;
			if (X < 0)
				X = 0;
			
			if (Y + S.Height > Game.Instance.ActualHeight)
				Y = Game.Instance.ActualHeight - S.Height;
			if (Y < 0)
				Y = 0;
		}

		// Skips text whose box lies wholly off screen; after KeepOnscreen clamping X and Y are
		// never negative or past the edge, so this only acts without it.
		if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -S.Width || Y < -S.Height)
			return;

		if (TextAlpha < 1)
			DiffuseColor.a = DiffuseColor.a * TextAlpha;

		// Render scale reaches text only in game units and only through CharacterSize; the
		// position was already converted by PointToCursor above.
		float pixelSize = 1;
		if (UseRenderScale && DrawIn == DrawIn.GameUnits)
		{
			pixelSize = RenderScale;
			if (UseRenderScaleMultiplier)
				pixelSize = (1f - (1f - pixelSize) * RenderScaleMMultiplier);
			CharacterSize *= pixelSize; //if we allow zoom scaling, we need to adjust the character size here because SpriteText doesn't know about that
		}

		// The fade is applied after the TextAlpha step, so both reductions combine on alpha.
		DiffuseColor = NonWindowFadeDisplayTypeData.Fade(FadeType, DiffuseColor);

		float correctedX = X + platformPixelOffset;
		float correctedY = Y + platformPixelOffset;

		// The 100000 bounds are passed in place of a box, since the text was already wrapped to
		// MaxWidth while measuring.
		DelayedSpriteText spriteText = DelayedSpriteText.GetNextFree(Layer);
		spriteText.SetTextToDisplay(Text, correctedX, correctedY, 100000, 100000, CharacterSize, DiffuseColor, Type, Alignment);

		// The panel grows by the padding on every side: PaddingX 8 turns width 200 into 216 and
		// moves X left by 8. It is drawn in screen units because X and Y were converted above, and
		// AutoOffsetForBorders widens it further by the definition's borders.
		if (Def != null)
		{
			X -= PaddingX;
			Y -= PaddingY;
			S.Width += (PaddingX + PaddingX);
			S.Height += (PaddingY + PaddingY);
			this.Draw9PartSprite(Def, X, Y, S.Width, S.Height, true, DrawIn.ScreenUnits, NonWindowFadeDisplayTypeData.Fade(FadeType, ColorMath.White), Layer);
		}
	}

	public void DrawSpriteText(string Text, int X, int Y, float CharacterSize, Color DiffuseColor, BitmapFontType Type, DrawIn DrawIn, DrawLayer Layer)
	{
		DrawSpriteText(Text, X, Y, 10000, 10000, CharacterSize, DiffuseColor, Type, SpriteText.Alignment_Type.Left, DrawIn, Layer);
	}

	public void DrawSpriteText(string Text, int X, int Y, int Width, int Height, float CharacterSize, Color DiffuseColor, BitmapFontType Type, DrawIn DrawIn, DrawLayer Layer)
	{
		DrawSpriteText(Text, X, Y, Width, Height, CharacterSize, DiffuseColor, Type, SpriteText.Alignment_Type.Left, DrawIn, Layer);
	}

	public void DrawSpriteText(string Text, int X, int Y, float CharacterSize, Color DiffuseColor, BitmapFontType Type, SpriteText.Alignment_Type Alignment, DrawIn DrawIn, DrawLayer Layer)
	{
		DrawSpriteText(Text, X, Y, 10000, 10000, CharacterSize, DiffuseColor, Type, Alignment, DrawIn, Layer);
	}

	/// <summary>
	/// Queues text at a screen point without measuring or wrapping. Width and Height are used only
	/// for culling and as the box handed to the text object, and the short overloads pass 10000 for
	/// both.
	/// </summary>
	public void DrawSpriteText(string Text, int X, int Y, int Width, int Height, float CharacterSize, Color DiffuseColor, BitmapFontType Type, SpriteText.Alignment_Type Alignment, DrawIn DrawIn, DrawLayer Layer)
	{
		if (DrawIn == DrawIn.GameUnits)
		{
			ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
			X = P.X;
			Y = P.Y;
		}

		// Culls when the point is past the right or bottom edge, or when the box lies wholly left
		// of or above the screen, treating X and Y as the box's top-left in screen units.
		if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Width || Y < -Height)
			return;

		if (TextAlpha < 1)
			DiffuseColor.a = DiffuseColor.a * TextAlpha;

		float pixelSize = 1;
		if (UseRenderScale && DrawIn == DrawIn.GameUnits)
		{
			pixelSize = RenderScale;
			if (UseRenderScaleMultiplier)
				pixelSize = (1f - (1f - pixelSize) * RenderScaleMMultiplier);
			CharacterSize *= pixelSize; //if we allow zoom scaling, we need to adjust the character size here because SpriteText doesn't know about that
		}

		float correctedX = X;
		float correctedY = Y;
		correctedX += platformPixelOffset;
		correctedY += platformPixelOffset;

		DelayedSpriteText spriteText = DelayedSpriteText.GetNextFree(Layer);
		spriteText.SetTextToDisplay(Text, correctedX, correctedY, Width, Height, CharacterSize, DiffuseColor, Type, Alignment);
	}
	#endregion
	#region 9-part sprites
	/// <summary>
	/// A missing texture is queued for loading unless it already failed, and an empty texture is
	/// skipped. The rectangle is optionally grown by the borders, converted from game units, scaled
	/// and flipped to a Y-up bottom-left corner before Delayed9PartSprite receives it.
	/// </summary>
	public void Draw9PartSprite(Sprite9PartMeshDefinition Def, int X, int Y, int Width, int Height, bool AutoOffsetForBorders, DrawIn DrawIn, Color DiffuseColor, DrawLayer Layer)
	{
		if (Def == null || Def.Image == null)
			return;
		// Loading is requested before the ActuallyDrawImages check, so a panel asked for while
		// drawing is off still starts its texture load.
		if (Def.Image.Texture == null)
		{
			if (!Def.Image.FailedToLoad)
				Def.Image.QueueForLoading();
			return;
		}
		if (!ActuallyDrawImages)
			return;

		if (Def.Image.Texture.width <= 0 || Def.Image.Texture.height <= 0)
			return;

		float pixelSize = 1;
		if (UseRenderScale && DrawIn == DrawIn.GameUnits)
		{
			pixelSize = RenderScale;
			if (UseRenderScaleMultiplier)
				pixelSize = (1f - (1f - pixelSize) * RenderScaleMMultiplier);
		}
		// AutoOffsetForBorders treats the given rectangle as the inner area and grows it to take
		// in the borders. Example: borders 6 left, 6 right, 4 top and 4 bottom at pixelSize 1 turn
		// (100, 50, 200, 80) into (94, 46, 212, 88).
		if (AutoOffsetForBorders)
		{
			X -= Mathf.RoundToInt(Def.BorderLeft * pixelSize);
			Y -= Mathf.RoundToInt(Def.BorderTop * pixelSize);
			Width += Mathf.RoundToInt((Def.BorderLeft + Def.BorderRight) * pixelSize);
			Height += Mathf.RoundToInt((Def.BorderTop + Def.BorderBottom) * pixelSize);
		}

		if (DrawIn == DrawIn.GameUnits)
		{
			ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
			X = P.X;
			Y = P.Y;
		}

		// Width and Height are scaled after the border growth, and Y becomes the bottom edge in
		// Y-up space using Game.Instance.ActualHeight. Example: height 1080, Y 100 and Height 200
		// give Y 780.
		Width = Mathf.RoundToInt(Width * pixelSize);
		Height = Mathf.RoundToInt(Height * pixelSize);
		Y = Game.Instance.ActualHeight - (Y + Height);

		float correctedX = X;
		float correctedY = Y;
		correctedX += platformPixelOffset;
		correctedY += platformPixelOffset;

		Delayed9PartSprite del = Delayed9PartSprite.GetNextFree(Layer);
		del.Set9PartMeshToDisplay(Def, correctedX, correctedY, Width, Height, DiffuseColor);
	}
	#endregion
	#region drawing lines
	public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
	{
		return DrawLineAngled(P1X, P1Y, P2X, P2Y, ZenmevelLineType.Normal, FullThickness, DiffuseColor, ShaderType.Normal, null, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
	}

	public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, ZenmevelLineType LineType, float FullThickness, Color DiffuseColor, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
	{
		return DrawLineAngled(P1X, P1Y, P2X, P2Y, LineType, FullThickness, DiffuseColor, ShaderType.Normal, null, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
	}

	public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
	{
		return DrawLineAngled(P1X, P1Y, P2X, P2Y, ZenmevelLineType.Normal, FullThickness, DiffuseColor, ShaderType, OverridingImage, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
	}

	/// <summary>
	/// Draws a line between two points as one rotated quad. It picks a line texture, moves the
	/// points to screen space and scales them, orders them, and shifts both by half the thickness
	/// along the perpendicular. It then rotates about the anchor and hands the quad to a renderer.
	/// It returns false for no image or a line under 0.2 thick or under 5 long (unless
	/// DoNotCareAboutFullThickness is set), and true once handed over.
	/// </summary>
	public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, ZenmevelLineType LineType, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, float UVX, float UVY, UVUseType UVUseType, DrawIn DrawIn, bool DisallowPointFlipping, bool FlipWhenGoingSouth, AnchorLocation Anchor, DrawLayer Layer)
	{
		IGameImage img;
		if (OverridingImage != null)
			img = OverridingImage;
		else
		{
			// Thickness is adjusted per texture: Normal multiplies by 8, Dotted divides by 4, and
			// Basic keeps it; an OverridingImage skips this switch and keeps the caller's
			// thickness.
			switch (LineType)
			{
				case ZenmevelLineType.Normal:
					img = imgLine;
					FullThickness *= 8; //so that the size roughly is like it was before
					break;
				case ZenmevelLineType.Basic:
					img = imgBasicLine;
					break;
				case ZenmevelLineType.Dotted:
					img = imgDottedLine;
					FullThickness /= 4;
					break;
				default:
					img = null;
					break;
			}
		}
		if (img == null)
			return false;

		if (img.CheckIfNeedsToLoad())
			return false;
		if (!ActuallyDrawImages)
			return false;

		FinalShaderType ShaderFinal = GameImage.GetFinalShaderType(ShaderType);

		SpriteObject sprite = Game.Instance.GetSpriteForImage(img);
		if (sprite == null)
			return false;

		// Game-unit points get the viewport shift and are then multiplied by RenderScale even when
		// UseRenderScale is off; only the UseRenderScale branch also scales the thickness.
		if (DrawIn == DrawIn.GameUnits)
		{
			P1X -= Game.Instance.ViewportX;
			P1Y -= Game.Instance.ViewportY;
			P2X -= Game.Instance.ViewportX;
			P2Y -= Game.Instance.ViewportY;
		}
		if (UseRenderScale)
		{
			FullThickness *= RenderScale;
			P1X *= RenderScale;
			P1Y *= RenderScale;
			P2X *= RenderScale;
			P2Y *= RenderScale;
		}
		else if (DrawIn == DrawIn.GameUnits)
		{
			P1X *= RenderScale;
			P1Y *= RenderScale;
			P2X *= RenderScale;
			P2Y *= RenderScale;
		}

		// Tested after render scaling, so a line thick enough at scale 1 can be rejected when
		// scaled down; example a Basic line of thickness 1 at RenderScale 0.15 becomes 0.15 and
		// returns false.
		if (!DoNotCareAboutFullThickness)
		{
			if (FullThickness < .2)
				return false; //not a big enough piece to render at the moment
		}

		#region ci test
		DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);
		#endregion

		//we're going to point the line in the right direction here, and attach its end to the start
		float swap;
		// Swaps the points whenever P1 is less than P2 on either axis; example (0, 0) to (10, 0)
		// becomes (10, 0) to (0, 0). DisallowPointFlipping keeps the caller's order.
		if (!DisallowPointFlipping && (P1X < P2X || P1Y < P2Y))
		{
			swap = P2X;
			float swap2y = P2Y;
			P2X = P1X;
			P2Y = P1Y;
			P1X = swap;
			P1Y = swap2y;
		}

		bool didSouthFlip = false;
		// Swaps again when P1Y is still below P2Y and records it in didSouthFlip, which is passed
		// as the X flip flag to the Extended UV setups below.
		if (FlipWhenGoingSouth && P1Y < P2Y)
		{
			swap = P2X;
			float swap2y = P2Y;
			P2X = P1X;
			P2Y = P1Y;
			P1X = swap;
			P1Y = swap2y;
			didSouthFlip = true;
		}

		// Measured after the swaps and before the perpendicular shift; that shift moves both ends
		// by the same vector, so the length does not change.
		float length = (float)Mat.DistanceBetweenPointsD(P1X, P1Y, P2X, P2Y);
		if (!DoNotCareAboutFullThickness)
		{
			if (length < 5)
				return false; //too short to bother with
		}

		float halfThickness = FullThickness / 2f;
		float perpendicularXComponent;
		float perpendicularYComponent;

		// The shift is the unit perpendicular (-dy, dx) / length times half the thickness.
		// Example: dx 3, dy 4 and thickness 4 give length 5 and a shift of (-1.6, 1.2).
		// Axis-aligned lines skip the division: dx 0 shifts by halfThickness in X, and dy 0 shifts
		// by it in Y.
		float dx = P2X - P1X;
		float dy = P2Y - P1Y;
		if (dx == 0)
		{
			perpendicularXComponent = halfThickness;
			perpendicularYComponent = 0;
		}
		else if (dy == 0)
		{
			perpendicularXComponent = 0;
			perpendicularYComponent = halfThickness;
		}
		else
		{
			float perpendicularX = -(dy / length);
			float perpendicularY = dx / length;
			perpendicularXComponent = (halfThickness * perpendicularX);
			perpendicularYComponent = (halfThickness * perpendicularY);
		}
		P1X = P1X + perpendicularXComponent;
		P1Y = P1Y + perpendicularYComponent;
		P2X = P2X + perpendicularXComponent;
		P2Y = P2Y + perpendicularYComponent;
       
		// The angle from the shifted points equals the original direction, and position is the
		// shifted start flipped into Y-up space.
		float angle = (float)Mat.AngleBetweenPointsDegreesDouble(P1X, P1Y, P2X, P2Y);
		Vector3 position = new Vector3(P1X, ActualHeight - P1Y, 0);

		// The pivots treat the line as a square of the full thickness, so Center turns about a
		// point halfThickness in from the start corner rather than the line's midpoint.
		float halfWidth = FullThickness / 2f;
		float halfHeight = FullThickness / 2f;

		position.x += platformPixelOffset;
		position.y += platformPixelOffset;

		// Always the zero point here, so the Up, Down and DownLeft pivots use the plain edge
		// positions.
		ZenmevelPoint RotationOffset = ZenmevelPoint.ZeroZeroPoint;

		Quaternion rotatedBy = Quaternion.identity;
		angle = -angle;
		switch (Anchor)
		{
			default:
			case AnchorLocation.Center:
				rotatedBy = RotateAround(new Vector3(position.x + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref angle);
				break;
			case AnchorLocation.Up:
				rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + (halfHeight + halfHeight) + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref angle);				
				break;
			case AnchorLocation.Down:
				rotatedBy = RotateAround(new Vector3(position.x + halfWidth + RotationOffset.X, position.y + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref angle);				
				break;
			case AnchorLocation.CenterLeft:
				rotatedBy = RotateAround(new Vector3(position.x + halfWidth + halfWidth, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref angle);
				break;
			case AnchorLocation.DownLeft:
				rotatedBy = RotateAround(new Vector3(position.x + halfWidth + halfWidth, position.y + RotationOffset.Y, position.z), ref position, new Vector3(0, 0, 1), ref angle);
				break;
			case AnchorLocation.CenterRight:
				rotatedBy = RotateAround(new Vector3(position.x, position.y + halfHeight, position.z), ref position, new Vector3(0, 0, 1), ref angle);
				break;
			// Length pivots on the start corner itself, so position stays put and only the
			// orientation changes.
			case AnchorLocation.Length:
				rotatedBy = RotateAround(new Vector3(position.x, position.y, position.z), ref position, new Vector3(0, 0, 1), ref angle);
				break;
		}

		#region ci test
		// The layer tint is multiplied in after ApplyDiffuseOffsets here, the reverse of the order
		// DrawImage uses.
		if (this.GetUseDiffuseAlternative(Layer))
			DiffuseColor *= DiffuseAlternative;
		#endregion

		DelayedRenderer renderer = DelayedRenderer.GetNextFree(Layer);
		switch (UVUseType)
		{
			// The sprite is stretched to the line: scale X is length / SpriteWidth and scale Y is
			// thickness / SpriteHeight. Example: a 100-pixel line with a 32-pixel-wide sprite
			// gives scale X 3.125.
			case UVUseType.None:
			{
				float scaleX = length / img.SpriteWidth;
				float scaleY = FullThickness / img.SpriteHeight;
				Matrix4x4 matrix = Matrix4x4.TRS(position, rotatedBy, new Vector3(scaleX, scaleY, 1));
				renderer.SetUVUseTypeNone(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, NextHueShift);
			}
				break;
			// ExtendedTiled keeps scale X at 1 and passes the length as the draw width with
			// TileType.XY, rather than stretching the sprite along the line.
			case UVUseType.ExtendedTiled:
			{
				float scaleY = FullThickness / img.SpriteHeight;
				Matrix4x4 matrix = Matrix4x4.TRS(position, rotatedBy, new Vector3(1, scaleY, 1));
				renderer.SetUVUseTypeExtended(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, didSouthFlip, false, null, length, img.SpriteHeight, UVX, UVY, NextHueShift, TileType.XY, FadeType.None);
			}
				break;
			// ExtendedStretched scales like None but goes through the Extended setup with the
			// sprite height as both draw sizes, so UVX, UVY and the south flip reach the renderer.
			case UVUseType.ExtendedStretched:
			{
				float scaleX = length / img.SpriteWidth;
				float scaleY = FullThickness / img.SpriteHeight;
				Matrix4x4 matrix = Matrix4x4.TRS(position, rotatedBy, new Vector3(scaleX, scaleY, 1));
				renderer.SetUVUseTypeExtended(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, didSouthFlip, false, null, img.SpriteHeight, img.SpriteHeight, UVX, UVY, NextHueShift, TileType.XY, FadeType.None);
			}
				break;
		}

		return true;
	}

	public bool DrawLineHorizontal(int X1, int X2, int Y, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer)
	{
		return DrawLineHorizontal(X1, X2, Y, LineType, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, false, Layer);
	}

	/// <summary>
	/// Draws a horizontal line from X1 to X2 centred on Y as an unrotated quad. A missing texture
	/// is queued for loading unless it is already loading, and the line is culled against the
	/// viewport size. IsImmuneToUseDiffuseAlternative skips the layer tint.
	/// </summary>
	public bool DrawLineHorizontal(int X1, int X2, int Y, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, bool IsImmuneToUseDiffuseAlternative, DrawLayer Layer)
	{
		GameImage img;

		#region Determine image and its values, etc
		//Every call to DrawLine doesn't really deserve a new sprite, so, we're just going to do a basic rectangle
		switch (LineType)
		{
			// HalfThickness is multiplied by 8 for Normal and by 4 for Dotted, and Basic keeps it
			// as given.
			case ZenmevelLineType.Normal:
				img = imgLine;
				HalfThickness *= 8; //so that the size roughly is like it was before
				break;
			case ZenmevelLineType.Basic:
				img = imgBasicLine;
				break;
			case ZenmevelLineType.Dotted:
				img = imgDottedLine;
				HalfThickness *= 4;
				break;
			default:
				img = null;
				break;
		}
		if (img == null)
			return false; //don't have a line to use
		if (img.Texture == null)
		{
			if (!img.IsCurrentlyLoading)
				img.QueueForLoading();
			return false;
		}
		if (!ActuallyDrawImages)
			return false;

		#region is this one worth drawing at all
		// As in DrawLineAngled, game-unit coordinates get the viewport shift and then RenderScale
		// even with UseRenderScale off; only the UseRenderScale branch scales the thickness.
		if (DrawIn == DrawIn.GameUnits)
		{
			X1 -= Game.Instance.ViewportX;
			X2 -= Game.Instance.ViewportX;
			Y -= Game.Instance.ViewportY;
		}
		if (UseRenderScale)
		{
			HalfThickness *= RenderScale;
			X1 = Mathf.RoundToInt(X1 * RenderScale);
			X2 = Mathf.RoundToInt(X2 * RenderScale);
			Y = Mathf.RoundToInt(Y * RenderScale);
		}
		else if (DrawIn == DrawIn.GameUnits)
		{
			X1 = Mathf.RoundToInt(X1 * RenderScale);
			X2 = Mathf.RoundToInt(X2 * RenderScale);
			Y = Mathf.RoundToInt(Y * RenderScale);
		}

		// The cull test and the widths below take X1 as the left end and X2 as the right, and
		// compare against Game.Instance.ViewportWidth and ViewportHeight.
		if (X2 < 0 || Y + HalfThickness < 0 || X1 > Game.Instance.ViewportWidth || Y - HalfThickness > Game.Instance.ViewportHeight)
			return false; //culling
		#endregion

		FinalShaderType ShaderFinal = GameImage.GetFinalShaderType(ShaderType);

		SpriteObject sprite = Game.Instance.GetSpriteForImage(img);
		if (sprite == null)
			return false;
		#endregion

		#region ci test
		DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

		if (this.GetUseDiffuseAlternative(Layer) && !IsImmuneToUseDiffuseAlternative)
			DiffuseColor *= DiffuseAlternative;
		#endregion

		// position is the lower-left corner in Y-up space: Y 100 with HalfThickness 4 and
		// ActualHeight 1080 gives y 976.
		Vector3 position = new Vector3(X1, ActualHeight - Y - HalfThickness, 0);
		position.x += platformPixelOffset;
		position.y += platformPixelOffset;
		Quaternion quat = Quaternion.identity;

		DelayedRenderer renderer = DelayedRenderer.GetNextFree(Layer);
		switch (LineType)
		{
			case ZenmevelLineType.Normal:
			default:
			{
				// The quad is scaled by half the span in X and by HalfThickness in Y; example X1
				// 100 and X2 300 give scale X 100. The shift halves toward negative infinity for
				// odd or negative spans.
				Matrix4x4 matrix = Matrix4x4.TRS(position, quat, new Vector3((X2 - X1) >> 1, HalfThickness, 1));
				renderer.SetUVUseTypeNone(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, NextHueShift);
			}
				break;
			case ZenmevelLineType.Dotted:
			{
				Matrix4x4 matrix = Matrix4x4.TRS(position, quat, new Vector3(1, 1, 1));
				// Dotted lines keep scale 1 and pass the real width X2 - X1 and the full thickness
				// 2 * HalfThickness as draw sizes to the Extended setup.
				renderer.SetUVUseTypeExtended(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, false, false, null, X2 - X1, HalfThickness + HalfThickness, 0f, 0f, NextHueShift, TileType.XY, FadeType.None);
			}
				break;
		}

		return true;
	}

	public bool DrawLineVertical(int X, int Y1, int Y2, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer)
	{
		return DrawLineVertical(X, Y1, Y2, LineType, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, false, Layer);
	}

	/// <summary>
	/// Vertical counterpart of DrawLineHorizontal: X is the centre line and Y1 to Y2 the span, with
	/// Y1 the upper end and Y2 the lower on screen. Dotted keeps the caller's thickness here, and
	/// the layer tint is applied whenever the layer allows it.
	/// </summary>
	public bool DrawLineVertical(int X, int Y1, int Y2, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, bool IsImmuneToOverallRotationsWithoutColorization, DrawLayer Layer)
	{
		GameImage img;

		#region Determine image and its values, etc
		//Every call to DrawLine doesn't really deserve a new sprite, so, we're just going to do a basic rectangle
		switch (LineType)
		{
			case ZenmevelLineType.Normal:
				img = imgLine;
				HalfThickness *= 8; //so that the size roughly is like it was before
				break;
			case ZenmevelLineType.Basic:
				img = imgBasicLine;
				break;
			case ZenmevelLineType.Dotted:
				img = imgDottedLine;
				break;
			default:
				img = null;
				break;
		}
		if (img == null)
			return false; //don't have a line to use
		if (img.Texture == null)
		{
			if (!img.IsCurrentlyLoading)
				img.QueueForLoading();
			return false;
		}
		if (!ActuallyDrawImages)
			return false;

		#region is this one worth drawing at all
		if (DrawIn == DrawIn.GameUnits)
		{
			X -= Game.Instance.ViewportX;
			Y1 -= Game.Instance.ViewportY;
			Y2 -= Game.Instance.ViewportY;
		}
		if (UseRenderScale)
		{
			HalfThickness *= RenderScale;
			X = Mathf.RoundToInt(X * RenderScale);
			Y1 = Mathf.RoundToInt(Y1 * RenderScale);
			Y2 = Mathf.RoundToInt(Y2 * RenderScale);
		}
		else if (DrawIn == DrawIn.GameUnits)
		{
			X = Mathf.RoundToInt(X * RenderScale);
			Y1 = Mathf.RoundToInt(Y1 * RenderScale);
			Y2 = Mathf.RoundToInt(Y2 * RenderScale);
		}

		if (X + HalfThickness < 0 || Y2 < 0 || X - HalfThickness > Game.Instance.ViewportWidth || Y1 > Game.Instance.ViewportHeight)
			return false; //culling
		#endregion


		FinalShaderType ShaderFinal = GameImage.GetFinalShaderType(ShaderType);

		SpriteObject sprite = Game.Instance.GetSpriteForImage(img);
		if (sprite == null)
			return false;
		#endregion

		#region ci test
		DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

		if (this.GetUseDiffuseAlternative(Layer))
			DiffuseColor *= DiffuseAlternative;
		#endregion

		// The corner sits at X - HalfThickness and at Y2 flipped. Example: X 50, HalfThickness 3,
		// Y2 400 and ActualHeight 1080 give (47, 680).
		Vector3 position = new Vector3(X - HalfThickness, ActualHeight - Y2, 0);
		position.x += platformPixelOffset;
		position.y += platformPixelOffset;
		Quaternion quat = Quaternion.identity;

		DelayedRenderer renderer = DelayedRenderer.GetNextFree(Layer);
		switch (LineType)
		{
			case ZenmevelLineType.Normal:
			default:
			{
				// Scale X is HalfThickness and scale Y is half the span; Y1 100 and Y2 300 give
				// 100.
				Matrix4x4 matrix = Matrix4x4.TRS(position, quat, new Vector3(HalfThickness, (Y2 - Y1) >> 1, 1));
				renderer.SetUVUseTypeNone(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, NextHueShift);
			}
				break;
			case ZenmevelLineType.Dotted:
			{
				Matrix4x4 matrix = Matrix4x4.TRS(position, quat, new Vector3(1, 1, 1));
				renderer.SetUVUseTypeExtended(img.ID, img, ShaderFinal, matrix, sprite, DiffuseColor, false, false, null, HalfThickness + HalfThickness, Y2 - Y1, 0f, 0f, NextHueShift, TileType.XY, FadeType.None);
			}
				break;
		}


		return true;
	}

	/// <summary>
	/// Outlines Rect with two horizontal and two vertical lines, rounding its edges to whole
	/// pixels. Thickness is passed as the half thickness, so the line type multipliers apply on
	/// top.
	/// </summary>
	public void DrawUnityRect(Rect Rect, ZenmevelLineType LineType, float Thickness, Color Color, DrawIn DrawIn, DrawLayer Layer)
	{
		DrawLineHorizontal(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMin), LineType, Thickness, Color, DrawIn, Layer);
		DrawLineHorizontal(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
		DrawLineVertical(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.yMin), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
		DrawLineVertical(Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMin), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
	}

	/// <summary>
	/// Fills the rectangle as one thick Basic horizontal line through its vertical middle; Top 10
	/// and Bottom 50 give Y 30 and half thickness 20, covering 10 to 50. Top must be the smaller
	/// value.
	/// </summary>
	public void DrawFilledRectangle(int Left, int Top, int Right, int Bottom, Color color, DrawIn DrawIn, DrawLayer DrawLayer)
	{
		DrawLineHorizontal(Left, Right, (Top + Bottom) / 2, ZenmevelLineType.Basic, (Bottom - Top) / 2f, color, DrawIn, DrawLayer);
	}
	#endregion

	#region Debugs
	/// <summary>
	/// Static switches shared by every renderer instance: Debug_DrawImage turns on the step logs in
	/// DrawImage, and Debug_DisableCulling keeps images that the box checks would drop.
	/// </summary>
	public static bool Debug_DrawImage = false;
	public static bool Debug_DrawImage_DebugTextOnly = false;
	public static int Debug_NumberOfDrawImageCallsLastCycle = 0;
	public static int Debug_NumberOfDrawImageCallsToHonorThisCycle = 0;
	public static int Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;
	public static bool Debug_DisableCulling = false;
	public static int Debug_LastDebugDrawnIndex = -1; //-1 means none known, or the system has been restarted - 0 means that it was actually 0, so actually don't do anything special
	#endregion
}
