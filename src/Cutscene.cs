/*
 * Loads cutscenes from XML files in the Scenes folder and plays one at a time through the static
 * CurrentScene. Load reads a file, and LoadFromString builds its segments, each holding text
 * displays and sprite displays whose phases inherit unset attributes from the prior phase. Start
 * must run before playback: it resets timers and segments and saves the running theme, which End
 * restores. On each fixed step DoFixedTimingUpdates advances the timers, auto-advances segments
 * and eases the shared theme offset, while DrawCutscene renders text and then sprites. The first
 * render sets HasRenderedYet, which the timing update waits for.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public partial class Cutscene {
	/// <summary>
	/// The scene being played; the static helpers and Start and End read and set it, and null means
	/// no scene is running.
	/// </summary>
	public static Cutscene CurrentScene = null;
	public static GameTheme CurrentTheme = null;
	public static bool ThemeShouldUseStaticBackground = false;

	/// <summary>
	/// Shared theme scroll offset; DoFixedTimingUpdates moves it toward the current segment's
	/// offset by one unit per step unless that segment jumps.
	/// </summary>
	public static int ThemeOffsetX = 0;
	public static int ThemeOffsetY = 0;

	public SceneSegment CurrentSegment {
		get {
			// Returns null before Start (index -1) and once the index has run past the last
			// segment.
			if ( this.CurrentSegmentIndex < 0 || this.CurrentSegmentIndex >= this.Segments.Count ) return null;
			return this.Segments[this.CurrentSegmentIndex];
		}
	}
	public readonly string FileName;
	public readonly string StringData;
	public readonly List<SceneSegment> Segments = new List<SceneSegment>();
	/// <summary>
	/// -1 means not started or ended; Start sets 0, and TriggerNextSegment can push it one past the
	/// last segment, which DoFixedTimingUpdates treats as finished.
	/// </summary>
	private int CurrentSegmentIndex = -1;
	/// <summary>
	/// Seconds since the current segment began; sprite position, alpha, rotation, scale and UV
	/// values are all sampled at this time.
	/// </summary>
	private float CurrentSecondWithinSegment = -1;
	/// <summary>
	/// Seconds counted toward the segment's SecondsUntilAutoAdvance; restarted at each auto-advance
	/// attempt.
	/// </summary>
	private float CurrentSecondWithinSubSegment = -1;
	/// <summary>
	/// Theme in force before Start, put back by End.
	/// </summary>
	private GameTheme ThemeWhenSceneStarted = null;

	public ZenmevelButtonClickDelegate CallOnEndDelegate = null;
	
	/// <summary>
	/// When set, the next manual TriggerNextSegment call is swallowed; an auto-timeout call clears
	/// it and still advances.
	/// </summary>
	public bool IgnoreNextTriggerNextSegment = false;
	public bool HasRenderedYet = false;

	public static bool ReducedVisualStimulation = false;
	public static Shaker CurrentBackgroundShaker = null;
	public static bool RenderedAnySceneLastFrame = false;

	private Cutscene( string FileName, string StringData, bool ShowImmediately ) {
		this.FileName = FileName;
		this.StringData = StringData;
	}
	
	/// <summary>
	/// Filled by ResetInstanceCollections and keyed by file name without extension.
	/// </summary>
	public static Dictionary<string, Cutscene> Dictionary = new Dictionary<string, Cutscene>();
	public static List<Cutscene> List = new List<Cutscene>();
	public static List<string> ListOfNames = new List<string>();
	public static Cutscene DefaultPlushyPileScene = null;
	public static Cutscene DefaultCreditsScene = null;
	
	/// <summary>
	/// Loads a fresh instance from disk on every call instead of reusing the Dictionary entry; a
	/// missing or unparsable file leaves CurrentScene null.
	/// </summary>
	public static void StartCutscene( string Name ) {
		CurrentScene = Load( Name );
		if ( CurrentScene != null )
			CurrentScene.Start();
	}
	public static void StartTestCutscene() {
		CurrentScene = Load( "Testing" );
		if ( CurrentScene != null )
			CurrentScene.Start();
	}
	public static void StartTeaserCutscene() {
		CurrentScene = Load( "Teaser" );
		if ( CurrentScene != null )
			CurrentScene.Start();
	}

	public static void ProcessSimForCurrentCutscene() {
		if ( CurrentScene != null )
			CurrentScene.DoFixedTimingUpdates();
	}

	/// <summary>
	/// Text is drawn before sprites; RenderFromInTheme also marks the scene as rendered, which
	/// unblocks DoFixedTimingUpdates.
	/// </summary>
	public static void DrawCutscene( UnityRenderer R ) {
		if ( CurrentScene != null ) {
			CurrentScene.RenderGUI( R );
			CurrentScene.RenderFromInTheme( R );
		}
	}

	public static void RecalculateThemeShouldUseStaticBackground() {
		// True only while no scene plays, so Start (after setting CurrentScene) turns it off and
		// End (after clearing it) turns it on.
		if (CurrentScene == null) ThemeShouldUseStaticBackground = true; else ThemeShouldUseStaticBackground = false;
	}

	public void Start() {
		this.CurrentSegmentIndex = 0;
		this.CurrentSecondWithinSegment = 0;
		this.CurrentSecondWithinSubSegment = 0;
		CurrentScene = this;
		foreach ( SceneSegment Segment in this.Segments ) Segment.Reset(true);
		this.ClearTransitionalData();
		// Saved before clearing so End can restore the theme the game had; CurrentTheme then
		// becomes the first segment's theme.
		this.ThemeWhenSceneStarted = CurrentTheme;
		CurrentTheme = null;
		RecalculateThemeShouldUseStaticBackground();

		// A scene with no segments ends at once, which restores the saved theme and fires
		// CallOnEndDelegate.
		if ( this.Segments.Count > 0 )
			CurrentTheme = this.Segments[0].Theme;
		else
			this.End();
	}

	public void End() {
		CurrentScene = null;
		RecalculateThemeShouldUseStaticBackground();
		CurrentTheme = this.ThemeWhenSceneStarted;
		this.ThemeWhenSceneStarted = null;
		this.CurrentSegmentIndex = -1;
		this.CurrentSecondWithinSegment = -1;
		this.CurrentSecondWithinSubSegment = -1;
		foreach ( SceneSegment Segment in this.Segments ) Segment.Reset(false);
		// The delegate is called with false and then cleared, so it fires once per assignment even
		// if End runs again.
		if ( this.CallOnEndDelegate != null) {
			this.CallOnEndDelegate( false );
			this.CallOnEndDelegate = null;
		}
	}
	
	/// <summary>
	/// Moves to the next segment only when the current one agrees through TryAdvance. It then hands
	/// off sprites that continue from the old segment, so they glide from where they were last
	/// drawn instead of jumping.
	/// </summary>
	public void TriggerNextSegment( bool IsFromAutoTimeOut ) {
		if ( this.IgnoreNextTriggerNextSegment ) {
			this.IgnoreNextTriggerNextSegment = false;
			// A timed-out auto-advance is never blocked by the flag; it only consumes it.
			if ( !IsFromAutoTimeOut ) return;
		}
		SceneSegment PriorSegment = null;
		if ( this.CurrentSegmentIndex < this.Segments.Count ) {
			PriorSegment = this.Segments[this.CurrentSegmentIndex];
			if ( !PriorSegment.TryAdvance() ) return;//if it cannot advance yet, cancel out of the function
		}

		// Captured before the reset below so the old segment's sprite speeds are sampled at that
		// segment's own elapsed time.
		float NumberOfSecondsSinceLastFullReset = this.CurrentSecondWithinSegment;

		this.CurrentSegmentIndex++;
		this.CurrentSecondWithinSegment = 0;
		this.CurrentSecondWithinSubSegment = 0;

		if ( this.CurrentSegmentIndex < this.Segments.Count ) {
			SceneSegment NextSegment = this.Segments[this.CurrentSegmentIndex];

			//now look for an exact comparison, equal prefixes, where we'd have prior and next both having the same image
			int NumberOfDupes;
			SceneSpriteDisplay DupeDisplay;
			// For each new sprite, counts prior sprites that use the same resource, stopping at
			// two; only an exact single match is treated as the same sprite, since two or more
			// would be ambiguous.
			foreach ( SceneSpriteDisplay NextDisplay in NextSegment.SpriteDisplays ) {
				NumberOfDupes = 0;
				DupeDisplay = null;
				foreach ( SceneSpriteDisplay PriorDisplay in PriorSegment.SpriteDisplays ) {
					if ( NextDisplay.GetUsesSameResourceAs( PriorDisplay ) ) {
						DupeDisplay = PriorDisplay;
						NumberOfDupes++;
					}
					if ( NumberOfDupes >= 2 ) break;
				}
				if ( NumberOfDupes == 1 ) {
					// Both sprites must be moving: the prior one at its last elapsed time, the new
					// one at time zero because the segment timer was just reset. The new sprite
					// then starts from the prior sprite's last drawn point, and RenderFromInTheme
					// eases it onto its own path.
					if ( DupeDisplay.GetAverageSpeed( NumberOfSecondsSinceLastFullReset ) != 0 && NextDisplay.GetAverageSpeed( this.CurrentSecondWithinSegment ) != 0 ) {
						NextDisplay.InTransition = true;
						NextDisplay.TransitionalCoordinates = DupeDisplay.LastCoordinatesDrawnAt;
					}
				}
			}
		}
	}

	public void DoFixedTimingUpdates() {
		if ( !this.HasRenderedYet ) return;//don't update, since we don't want to play through without even having looked at anything
		// An index past the end means the scene finished; End clears CurrentScene.
		if ( this.CurrentSegmentIndex >= this.Segments.Count ) { End(); return; }

		this.CurrentSecondWithinSegment += World.Instance.GetGameDeltaTime( false );
		this.CurrentSecondWithinSubSegment += World.Instance.GetGameDeltaTime( false );

		SceneSegment CurrentSegment = this.Segments[this.CurrentSegmentIndex];
		// A negative SecondsUntilAutoAdvance disables timed advance.
		if ( CurrentSegment.SecondsUntilAutoAdvance >= 0 && this.CurrentSecondWithinSubSegment >= CurrentSegment.SecondsUntilAutoAdvance ) {
			this.TriggerNextSegment( true );
			// Restarted even when TryAdvance refused, so a refused auto-advance is retried only
			// after another full interval, while the segment timer keeps running.
			this.CurrentSecondWithinSubSegment = 0;

			// Advancing from the last segment leaves the index at Count, so the scene ends in the
			// same step.
			if ( this.CurrentSegmentIndex >= this.Segments.Count ) { End(); return; }
			
			CurrentSegment = this.Segments[this.CurrentSegmentIndex];
		}

		CurrentSegment.Update();

		// A jump snaps the offset. Otherwise it steps one unit per axis per update: going from 5
		// toward 2, it reads 4, 3, then 2 over three updates and then holds.
		if ( CurrentSegment.JumpToThemeOffset ) {
			ThemeOffsetX = CurrentSegment.ThemeOffsetX;
			ThemeOffsetY = CurrentSegment.ThemeOffsetY;
		} else {
			if ( ThemeOffsetX > CurrentSegment.ThemeOffsetX ) ThemeOffsetX--; else if ( ThemeOffsetX < CurrentSegment.ThemeOffsetX ) ThemeOffsetX++;
			if ( ThemeOffsetY > CurrentSegment.ThemeOffsetY ) ThemeOffsetY--; else if ( ThemeOffsetY < CurrentSegment.ThemeOffsetY ) ThemeOffsetY++;
		} 
	}

	public void RenderFromInTheme( UnityRenderer R ) {
		this.HasRenderedYet = true;

		if ( this.CurrentSegmentIndex < this.Segments.Count ) {
			RenderedAnySceneLastFrame = true;
			SceneSegment CurrentSegment = this.Segments[this.CurrentSegmentIndex];
	
			// Keeps the global theme in step with the segment shown, including after
			// TriggerNextSegment, which does not touch the theme.
			if ( CurrentTheme != CurrentSegment.Theme )
				CurrentTheme = CurrentSegment.Theme;
	
			foreach ( SceneSpriteDisplay Display in CurrentSegment.SpriteDisplays ) {
				Display.SetAnimationIfAny();

				Vector2 CurrentPosition = Display.GetPosition( this.CurrentSecondWithinSegment );

				// Moves the drawn point toward the phase position by the display's average speed,
				// per axis and per frame, snapping when closer than one step. With x at 100, a
				// target of 90 and a speed of 4, it draws 96, then 92, then 90, and the transition
				// ends.
				if ( Display.InTransition ) {
					//do the transition
					float HorizontalDifference = CurrentPosition.x - Display.TransitionalCoordinates.x;
					float VerticalDifference = CurrentPosition.y - Display.TransitionalCoordinates.y;
					float SpeedForMove = Display.GetAverageSpeed( this.CurrentSecondWithinSegment );
					
					if ( HorizontalDifference < 0 ) {
						if ( -HorizontalDifference < SpeedForMove ) Display.TransitionalCoordinates.x = CurrentPosition.x;
						else Display.TransitionalCoordinates.x -= SpeedForMove;
					} else if ( HorizontalDifference > 0 ) {
						if ( HorizontalDifference < SpeedForMove ) Display.TransitionalCoordinates.x = CurrentPosition.x;
						else Display.TransitionalCoordinates.x += SpeedForMove;
					}

					if ( VerticalDifference < 0 ) {
						if ( -VerticalDifference < SpeedForMove ) Display.TransitionalCoordinates.y = CurrentPosition.y;
						else Display.TransitionalCoordinates.y -= SpeedForMove;
					} else if ( VerticalDifference > 0 ) {
						if ( VerticalDifference < SpeedForMove ) Display.TransitionalCoordinates.y = CurrentPosition.y;
						else Display.TransitionalCoordinates.y += SpeedForMove;
					}

					//if it is complete, end the transition
					if ( Display.TransitionalCoordinates.x == CurrentPosition.x && Display.TransitionalCoordinates.y == CurrentPosition.y )
						Display.InTransition = false;
					
					CurrentPosition = Display.TransitionalCoordinates;
				}
				// Stored every frame so a matching sprite in the next segment can start from here.
				Display.LastCoordinatesDrawnAt = CurrentPosition;
				float CurrentAlpha = Display.GetAlpha( this.CurrentSecondWithinSegment );
				float CurrentRotation = Display.GetRotation( this.CurrentSecondWithinSegment );
				AnchorLocation CurrentAnchor = Display.GetRotationAnchor( this.CurrentSecondWithinSegment );
				bool CurrentFlipHorizontal = Display.GetFlipHorizontally( this.CurrentSecondWithinSegment );
				bool CurrentFlipVertical = Display.GetFlipVertically( this.CurrentSecondWithinSegment );
				float CurrentHorizontalScale = Display.GetHorizontalScale( this.CurrentSecondWithinSegment );
				float CurrentVerticalScale = Display.GetVerticalScale( this.CurrentSecondWithinSegment );
				float CurrentUVWidth = Display.GetUVWidth( this.CurrentSecondWithinSegment );
				float CurrentUVHeight = Display.GetUVHeight( this.CurrentSecondWithinSegment );
				Vector2 CurrentUVOffset = Display.GetUVOffset( this.CurrentSecondWithinSegment );

				// Any nonzero UV width or height selects ExtendedTiled; otherwise a flip or a
				// nonzero UV offset selects Basic; with none of these the image is drawn without
				// UV handling.
				UVUseType CurrentUVUseType = UVUseType.None;
				if ( CurrentUVWidth != 0 || CurrentUVHeight != 0 )
					CurrentUVUseType = UVUseType.ExtendedTiled;
				else if ( CurrentFlipHorizontal || CurrentFlipVertical || CurrentUVOffset.x != 0 || CurrentUVOffset.y != 0 )
					CurrentUVUseType = UVUseType.Basic;

				// Position is rounded to whole pixels, and alpha is applied as a tint of white.
				R.DrawImage(
					Display.CurrentImage, Mathf.RoundToInt(CurrentPosition.x), Mathf.RoundToInt(CurrentPosition.y),
					ColorMath.FromAlphaAndColor( ColorMath.White, CurrentAlpha ), ShaderType.Normal,
					CurrentRotation, 0, CurrentHorizontalScale, CurrentVerticalScale,
					CurrentFlipHorizontal, CurrentFlipVertical, CurrentUVOffset.x, CurrentUVOffset.y, CurrentUVWidth, CurrentUVHeight,
					false, CurrentUVUseType, DrawFrom.UpperLeftScreen, CurrentAnchor, ZenmevelPoint.ZeroZeroPoint, (IZenmevelSkews) null, TileType.XY, FadeType.None,
					DrawLayer.CutsceneGraphicsUnsorted );
			}
		}
	}

	/// <summary>
	/// Lays out points as a growing triangle: row n holds n points spaced
	/// DesiredDistanceBetweenPoints apart, and each row sits one distance lower and half a distance
	/// further left, so it stays centred. With 4 points and a distance of 10 it yields (0,0),
	/// (-5,10), (5,10) and (-10,20). Each point gets a random rotation from 0 to 359 degrees, and
	/// both lists are appended to rather than cleared.
	/// </summary>
	private void FillListsWithOffsetsAndRotationsForPlushies( List<ZenmevelPoint> OffsetListToFill, List<int> RotationListToFill, int PointsDesired, int DesiredDistanceBetweenPoints ) {
		if ( PointsDesired <= 0 ) return;

		int PointsRemaining = PointsDesired;
		int DesiredHalfDistanceBetweenPoints = DesiredDistanceBetweenPoints / 2;
		int TargetLineWidth = 0;
		int CollectedVerticalOffset = 0;
		int CollectedHorizontalOffset = 0;
		while ( PointsRemaining > 0 ) {
			TargetLineWidth++;

			for ( int i = 0 ; i < TargetLineWidth ; i++ ) {
				OffsetListToFill.Add( ZenmevelPoint.Create( CollectedHorizontalOffset + (i * DesiredDistanceBetweenPoints), CollectedVerticalOffset * DesiredDistanceBetweenPoints ) );
				RotationListToFill.Add( Configuration.PermanentRandom.Next( 0, 360 ) );
				PointsRemaining--;
				if ( PointsRemaining <= 0 )
					return;
			}

			//now that we are done with the line, prepare for the next

			CollectedVerticalOffset++;
			CollectedHorizontalOffset -= DesiredHalfDistanceBetweenPoints;
		}
	}

	public void RenderGUI( UnityRenderer R ) {
		// Draws nothing once the scene has run past its last segment.
		if ( this.CurrentSegmentIndex < this.Segments.Count ) {
			SceneSegment CurrentSegment = this.Segments[this.CurrentSegmentIndex];

			foreach ( SceneTextDisplay Display in CurrentSegment.TextDisplays ) {
				Display.Render( R );
			}
		}
	}

	public void ClearTransitionalData() {
		foreach ( SceneSegment Segment in this.Segments )
			Segment.ClearTransitionalData();
	}

	/// <summary>
	/// Rebuilds the catalogues from every .xml file in Scenes; a missing folder leaves them empty,
	/// and files that fail to load are skipped. A file whose name starts with
	/// DefaultPlushyPileScene or DefaultCreditsScene becomes that default, and with several matches
	/// the last one enumerated wins.
	/// </summary>
	public static void ResetInstanceCollections() {
		Dictionary.Clear();
		List.Clear();
		ListOfNames.Clear();
		DefaultPlushyPileScene = null;
		DefaultCreditsScene = null;

		string TextPath = "Scenes/";
		string FullPath = Configuration.CurrentDirectory + TextPath;
		if ( !System.IO.Directory.Exists( FullPath ) )
			return;

		string[] FilesInDir = System.IO.Directory.GetFiles( FullPath, "*.xml" );

		Cutscene AddedScene;
		foreach ( string FullFilePath in FilesInDir ) {
			AddedScene = Load( System.IO.Path.GetFileNameWithoutExtension( FullFilePath ) );
			if ( AddedScene == null ) continue;
			List.Add( AddedScene );
			ListOfNames.Add( AddedScene.FileName );
			Dictionary[AddedScene.FileName] = AddedScene;
			if ( AddedScene.FileName.StartsWith( "DefaultPlushyPileScene" ) ) DefaultPlushyPileScene = AddedScene;
			else if ( AddedScene.FileName.StartsWith( "DefaultCreditsScene" ) ) DefaultCreditsScene = AddedScene;
		}
	}
	/// <summary>
	/// Logs an error and returns null when the file is missing; parse errors are handled in
	/// LoadFromString.
	/// </summary>
	public static Cutscene Load( string FileName ) {
		string TextPath = "Scenes/";
		string FullPath = Configuration.CurrentDirectory + TextPath + FileName + ".xml";
		if ( !System.IO.File.Exists( FullPath ) ) {
			LogError( "Missing scene: " + FileName );
			return null;
		}

		string StringData = System.IO.File.ReadAllText( FullPath );

		return LoadFromString( FileName, StringData );
	}
	public static Cutscene LoadFromString( string FileName, string StringData ) {
		XmlDocument doc = null;
		XmlElement root = null;

		try {
			doc = new XmlDocument();
			using ( System.IO.TextReader Reader = new System.IO.StringReader( StringData ) ) {
				doc.Load( Reader );
			}
			root = doc.DocumentElement;
		} catch ( Exception e ) {
			// Malformed XML yields null, with the exception text in the log.
			LogError( "Error opening scene: " + FileName + System.Environment.NewLine + e ); return null;
		}
		if ( root == null ) {
			LogError( "Blank scene: " + FileName ); return null;
		}

		bool ShowImmediately = GetAttributeAsBool( root, "ShowImmediately", false );

		Cutscene ToReturn = new Cutscene( FileName, StringData, ShowImmediately );

		// Incremented before the try so a segment that throws still uses up its index, keeping
		// translation keys aligned with the XML order.
		int SegmentIndex = -1;
		// GetElementsByTagName matches descendants at any depth, not just direct children, in
		// document order.
		foreach ( XmlElement SegmentElement in root.GetElementsByTagName( "SceneSegment" ) ) {
			SegmentIndex++;
			try {
				GameTheme Theme = null;
				string ThemeFolder = GetAttributeAsString( SegmentElement, "ThemeFolder", null );
				if ( ThemeFolder != null && ThemeFolder != "" ) {
					if ( GameTheme.ThemeDictionary.ContainsKey( ThemeFolder ) )
						Theme = GameTheme.ThemeDictionary[ThemeFolder];
				}
				string OverrideMusicTrackPath = GetAttributeAsString( SegmentElement, "OverrideMusicTrackPath", null );
				// Whole milliseconds become seconds, so 2500 gives 2.5; the default of -1 gives a
				// negative value that turns auto-advance off.
				float MillisecondsUntilAutoAdvance = GetAttributeAsInt( SegmentElement, "MillisecondsUntilAutoAdvance", -1 ) / 1000.0f;

				int ThemeOffsetX = GetAttributeAsInt( SegmentElement, "ThemeOffsetX", 0 );
				int ThemeOffsetY = GetAttributeAsInt( SegmentElement, "ThemeOffsetY", 0 );
				bool JumpToThemeOffset = GetAttributeAsBool( SegmentElement, "JumpToThemeOffset", false );

				SceneSegment NewSegment = new SceneSegment( Theme, OverrideMusicTrackPath, MillisecondsUntilAutoAdvance, ThemeOffsetX, ThemeOffsetY, JumpToThemeOffset );
				ToReturn.Segments.Add( NewSegment );

				int TextSegmentIndex = -1;
				foreach ( XmlElement TextDisplayElement in SegmentElement.GetElementsByTagName( "TextDisplay" ) ) {
					TextSegmentIndex++;

					List<SceneTextDisplaySegment> TextSegments = new List<SceneTextDisplaySegment>();
					XmlNodeList SubTexts = TextDisplayElement.GetElementsByTagName( "TextSegment" );
					// Without TextSegment children, the whole element text becomes one segment
					// with sub-index 0. A translation found for the file, segment, display and
					// sub-index replaces the XML text.
					if ( SubTexts.Count == 0 ) {
						//try and find translated line
						string TranslatedTextIfAny = Language.GetTranslatedSceneTextIfAny( ToReturn.FileName, SegmentIndex, TextSegmentIndex, 0 );
						if ( TranslatedTextIfAny == null )
							TranslatedTextIfAny = TextDisplayElement.InnerText;

						TextSegments.Add( new SceneTextDisplaySegment( Language.FormatInnerText( TranslatedTextIfAny ), false, 1, "", "" ) );
					} else {
						int SubTextIndex = -1;
						foreach ( XmlElement SubTextElement in SubTexts ) {
							SubTextIndex++;
							//try and find translated line
							string TranslatedTextIfAny = Language.GetTranslatedSceneTextIfAny( ToReturn.FileName, SegmentIndex, TextSegmentIndex, SubTextIndex );
							if ( TranslatedTextIfAny == null )
								TranslatedTextIfAny = SubTextElement.InnerText;

							TextSegments.Add( new SceneTextDisplaySegment(
								Language.FormatInnerText( TranslatedTextIfAny ),
								GetAttributeAsBool( SubTextElement, "ShowsImmediatelyAfterPrior", false ),
								GetAttributeAsInt( SubTextElement, "MaxDisplaySkip", 1 ),
								GetAttributeAsString( SubTextElement, "BorderColor", "" ),
								GetAttributeAsString( SubTextElement, "SoundOnShow", "" )
							) );
						}
					}

					BitmapFontType Font = GetAttributeAsEnum( TextDisplayElement, "FontName", BitmapFontType.ZektonWhiteBold );
					int Width = GetAttributeAsInt( TextDisplayElement, "Width", 300 );
					int UpperLeftCornerX = GetAttributeAsInt( TextDisplayElement, "LocationX", 0 );
					int UpperLeftCornerY = GetAttributeAsInt( TextDisplayElement, "LocationY", 0 );
					bool ShowBackground = GetAttributeAsBool( TextDisplayElement, "ShowBackground", true );
					SceneTextDisplay CreatedDisplay = new SceneTextDisplay( TextSegments, Font, Width, UpperLeftCornerX, UpperLeftCornerY, ShowBackground );
					NewSegment.TextDisplays.Add( CreatedDisplay );
				}

				foreach ( XmlElement SpriteDisplayElement in SegmentElement.GetElementsByTagName( "SpriteDisplay" ) ) {
					GameImageAnimator Animator = null;
					GameImage Image = null;

					int ImageSize = GetAttributeAsInt( SpriteDisplayElement, "ImageSize", 32 );
					bool TilesImage = GetAttributeAsBool( SpriteDisplayElement, "TilesImage", false );
					string AnimatorPath = GetAttributeAsString( SpriteDisplayElement, "AnimatorPath", null );
					if ( AnimatorPath != null ) {
						List<GameImage> Images = new List<GameImage>();
						Game.Instance.FillAnimationList( Images, AnimatorPath, ImageSize, false, CompressionType.None, TilesImage ? TextureWrapMode.Repeat : TextureWrapMode.Clamp );
						Animator = LoadAnimator( AnimatorPath, Images, false );
					}
					string ImageRawPath = GetAttributeAsString( SpriteDisplayElement, "ImageRawPath", null );
					int SideLength = GetAttributeAsInt( SpriteDisplayElement, "ImageSideLength", 0 );
					if ( ImageRawPath != null )
						Image = LoadImageRaw( ImageRawPath, SideLength, TilesImage ? TextureWrapMode.Repeat : TextureWrapMode.Clamp);

					bool LoopsMovement = GetAttributeAsBool( SpriteDisplayElement, "LoopsMovement", false );

					SceneSpriteDisplay CreatedDisplay = new SceneSpriteDisplay( Animator, Image, LoopsMovement );
					NewSegment.SpriteDisplays.Add( CreatedDisplay );
					// Each phase's unset attributes default to the prior phase's values; the first
					// phase uses fixed defaults.
					SceneSpriteDisplayPhase PriorDisplayPhase = null;
					foreach ( XmlElement PhaseElement in SpriteDisplayElement.GetElementsByTagName( "Phase" ) ) {
						float Duration = GetAttributeAsInt( PhaseElement, "DurationInMilliseconds", 0 ) / 1000.0f;
						ZenmevelPoint StartingLocation;
						StartingLocation.X = GetAttributeAsInt( PhaseElement, "StartingX", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingLocation.X );
						StartingLocation.Y = GetAttributeAsInt( PhaseElement, "StartingY", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingLocation.Y );
						SceneSpriteMovementType MovementType = GetAttributeAsEnum( PhaseElement, "MovementType", PriorDisplayPhase == null ? SceneSpriteMovementType.STRAIGHT_LINE : PriorDisplayPhase.MovementType );
						int SpecialMovementMaximumMagnitude = GetAttributeAsInt( PhaseElement, "SpecialMovementMaximumMagnitude", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.SpecialMovementMaximumMagnitude );
						// Percent integers become fractions and are converted back for
						// inheritance: 50 gives 0.5, and a following phase without the attribute
						// reads 50 again.
						float StartingAlpha = GetAttributeAsInt( PhaseElement, "StartingAlphaPercent", PriorDisplayPhase == null ? 100 : Mathf.RoundToInt( PriorDisplayPhase.StartingAlpha * 100 ) ) / 100.0f;
						float StartingRotation = GetAttributeAsInt( PhaseElement, "StartingRotationDegrees", PriorDisplayPhase == null ? 0 : Mathf.RoundToInt( PriorDisplayPhase.StartingRotationDegrees ) );
						AnchorLocation RotationAnchorType = GetAttributeAsEnum( PhaseElement, "RotationAnchorType", PriorDisplayPhase == null ? AnchorLocation.Center : PriorDisplayPhase.RotationAnchorType );
						float StartingHorizontalScale = GetAttributeAsInt( PhaseElement, "StartingHorizontalScalePercent", PriorDisplayPhase == null ? 100 : Mathf.RoundToInt( PriorDisplayPhase.StartingHorizontalScale * 100 ) ) / 100.0f;
						float StartingVerticalScale = GetAttributeAsInt( PhaseElement, "StartingVerticalScalePercent", PriorDisplayPhase == null ? 100 : Mathf.RoundToInt( PriorDisplayPhase.StartingVerticalScale * 100 ) ) / 100.0f;
						bool FlipHorizontally = GetAttributeAsBool( PhaseElement, "FlipHorizontally", PriorDisplayPhase == null ? false : PriorDisplayPhase.FlipHorizontally );
						bool FlipVertically = GetAttributeAsBool( PhaseElement, "FlipVertically", PriorDisplayPhase == null ? false : PriorDisplayPhase.FlipVertically );
						int StartingUVWidth = GetAttributeAsInt( PhaseElement, "StartingUVWidth", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingUVWidth );
						int StartingUVHeight = GetAttributeAsInt( PhaseElement, "StartingUVHeight", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingUVHeight );
						ZenmevelPoint StartingUVOffset;
						StartingUVOffset.X = GetAttributeAsInt( PhaseElement, "StartingU", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingUV.X );
						StartingUVOffset.Y = GetAttributeAsInt( PhaseElement, "StartingV", PriorDisplayPhase == null ? 0 : PriorDisplayPhase.StartingUV.Y );

						SceneSpriteDisplayPhase CreatedPhase = new SceneSpriteDisplayPhase(
							Duration, StartingLocation, MovementType, SpecialMovementMaximumMagnitude,
							StartingAlpha, StartingRotation, RotationAnchorType, StartingHorizontalScale, StartingVerticalScale,
							FlipHorizontally, FlipVertically, StartingUVWidth, StartingUVHeight, StartingUVOffset );
						CreatedDisplay.Phases.Add( CreatedPhase );
						
						PriorDisplayPhase = CreatedPhase;
					}
				}
			} catch ( Exception e ) {
				// A failing segment, for example one with an unknown enum name, is logged and
				// loading moves on. A segment already added to Segments stays, holding whatever
				// displays were built before the failure.
				LogError( "Error loading scene: " + FileName + System.Environment.NewLine + e );
			}
		}
		return ToReturn;
	}
	public static void LogError( string Text ) {
		// Shows the message in the game in light red and also writes it to the debug log.
		ZenmevelGUIManager.Instance.AddLocalMessage( Text, ColorMath.LightRed );
		ZenmevelDebugging.ZenmevelDebugLog( Text, Verbosity.Silent );
	}

	/// <summary>
	/// Only the exact strings true and false count; anything else, including True, falls back to
	/// the default.
	/// </summary>
	private static bool GetAttributeAsBool( XmlElement Element, string AttributeName, bool DefaultValue ) {
		if ( Element.HasAttribute( AttributeName ) ) {
			if ( Element.GetAttribute( AttributeName ) == "false" ) return false;
			else if ( Element.GetAttribute( AttributeName ) == "true" ) return true;
		}
		return DefaultValue;
	}
	private static string GetAttributeAsString( XmlElement Element, string AttributeName, string DefaultValue ) {
		if ( Element.HasAttribute( AttributeName ) ) return Element.GetAttribute( AttributeName );
		return DefaultValue;
	}
	/// <summary>
	/// Non-numeric or out-of-range text falls back to the default.
	/// </summary>
	private static int GetAttributeAsInt( XmlElement Element, string AttributeName, int DefaultValue ) {
		if ( Element.HasAttribute( AttributeName ) ) {
			int result;
			if ( Int32.TryParse( Element.GetAttribute( AttributeName ), out result ) ) return result;
		}
		return DefaultValue;
	}
	/// <summary>
	/// Enum.Parse throws on an unknown or misspelled name instead of using the default; in
	/// LoadFromString that exception is caught per segment.
	/// </summary>
	private static T GetAttributeAsEnum<T>( XmlElement Element, string AttributeName, T DefaultValue ) {
		if ( Element.HasAttribute( AttributeName ) ) {
			return (T) Enum.Parse( typeof( T ), Element.GetAttribute( AttributeName ) );
		}
		return DefaultValue;
	}

	public static GameImage LoadImageRaw( string TextureLookupName, int SideLength, TextureWrapMode WrapMode ) {
		return Game.Instance.LoadImage( TextureLookupName, SideLength, CompressionType.None, WrapMode );
	}

	/// <summary>
	/// Wraps the frames loaded from AnimatorPath in an animator with the default timings.
	/// </summary>
	public static GameImageAnimator LoadAnimator( string AnimatorPath, List<GameImage> Images, bool IsGlobal ) {
		// LoadFromString always passes IsGlobal as false.
		GameImageAnimator Animator = GameImageAnimator.GetNextFree( IsGlobal );
		Animator.BaseImageName = AnimatorPath;
		Animator.AssignImageList( Images );
		return Animator;
	}
}
