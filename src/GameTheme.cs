/*
 * Loads, animates, draws and saves scene backdrops, each stored as a folder under Themes/ holding
 * background tiles, an icon, optional music files and a theme.dat description. ResetThemesList
 * scans those folders to fill the shared static lists. A theme's details are parsed lazily from
 * theme.dat into layers of sprites, and FillThemeImages then gathers every image so the loading
 * calls can queue, count or unload them. Each frame, Update and UpdateWeather advance the layers
 * and the weather, while Render and RenderWeather draw the layers, six background tiles and
 * weather through a UnityRenderer, reading static Cutscene state for offsets and static-background
 * mode. Weather animators are static and shared by all themes, and Save writes the current state
 * back in the same line format LoadDetailsFromLines reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;

public class GameTheme
{
    /// <summary>
    /// The constructor matches folder names against this list, case-sensitively, to set
    /// IsHiddenUntilFoundInAdventureMode; the list is built from the array once.
    /// </summary>
    private static readonly string[] ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode_Array = { "AIWar", "LavaFlat", "LastArea" };
    private static readonly List<string> ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode = new List<string>(ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode_Array);

    /// <summary>
    /// The three-column, two-row grid of 512-pixel tiles drawn by RenderBG spans 1536 by 1024,
    /// which exceeds THEME_WIDTH by THEME_HEIGHT by 256 in each direction.
    /// </summary>
    public const int THEME_WIDTH = 1280;
    public const int THEME_HEIGHT = 768;
    public const int THEME_MIN_WIDTH = 800;
    public const int THEME_MIN_HEIGHT = 600;
    public const int THEME_ICON_WIDTH = 180;
    public const int THEME_ICON_HEIGHT = 48;

    /// <summary>
    /// Name of the folder under Themes/; it is also this theme's key in ThemeDictionary and the
    /// base of every path built here.
    /// </summary>
    public string ThemeFolder;        
    public string MusicFilename;
    public string DireMusicFilename;

    /// <summary>
    /// Six tiles placed by RenderBG at column and row multiples of 512; any of them may be null,
    /// and a null tile is simply not drawn.
    /// </summary>
    public GameImage BackgroundUpperLeft;
    public GameImage BackgroundUpperCenter;
    public GameImage BackgroundUpperRight;
    public GameImage BackgroundLowerLeft;
    public GameImage BackgroundLowerCenter;
    public GameImage BackgroundLowerRight;
    public GameImage Icon;

    /// <summary>
    /// Filled while theme.dat is parsed. Render walks it twice, once for layers below the
    /// background and once for those above it. The layer index stored in Sprite lines refers to
    /// positions in this list.
    /// </summary>
    public List<GameThemeLayer> Layers = new List<GameThemeLayer>();

    /// <summary>
    /// Used by Render to pick the backdrop offsets when no cutscene is active; theme.dat stores it
    /// as an integer that is cast to the enum.
    /// </summary>
    public Alignment Alignment = Alignment.Center;   
    public SceneWeatherType Weather = SceneWeatherType.None;
    public PrecipitationDirection PrecipitationDirection = PrecipitationDirection.Down;
    /// <summary>
    /// Sideways drift handed to the snow, sparkle, water and last-pair animators by UpdateWeather;
    /// Randomize sets it from -4 to 4.
    /// </summary>
    public int PrecipitationDrift = 0;

    /// <summary>
    /// ResetThemesList sets this to false for folders without theme.dat and for the title menu
    /// folder, and uses it to choose InGameThemeList or NonInGameThemeList.
    /// </summary>
    public bool IsIngame = true;
    public bool IsHiddenUntilFoundInAdventureMode = false;

    /// <summary>
    /// False until LoadDetailsIfNotAlreadyLoaded checks whether Music.ogg and MusicDire.ogg exist.
    /// </summary>
    public bool HasMusic = false;
    public bool HasDireMusic = false;

    /// <summary>
    /// Every image the theme needs, rebuilt by FillThemeImages: the six background slots, null ones
    /// included, followed by each sprite's images. The loading, counting and unloading methods all
    /// work from this list.
    /// </summary>
    public List<GameImage> ThemeImages = new List<GameImage>();
    /// <summary>
    /// Set before any file is checked, so a theme whose theme.dat is missing is not probed again;
    /// loadedLines then stays null.
    /// </summary>
    private bool hasLoadedDetails = false;
    private string[] loadedLines = null;

    /// <summary>
    /// Pixel offsets of the whole backdrop. They are recomputed at the start of every Render and
    /// added to each tile and sprite position.
    /// </summary>
    public int AlignX = 0;
    public int AlignY = 0;

    /// <summary>
    /// Alpha of the heat-glow overlay. UpdateWeather bounces it between 0.35 and 0.6, and Render
    /// uses it for the additive pass.
    /// </summary>
    public float WeatherAlphaOffset = 1.0f;
    public bool WeatherOffsetIsUp = true;

    /// <summary>
    /// Shared by every theme and created on first use in UpdateWeather or RenderWeather, so two
    /// themes with the same weather and direction animate the same particles. Rain has one animator
    /// per direction, while water and the last pair have one each for left and right.
    /// </summary>
    private static WeatherAnimator RainDarkAnimator = null;
    private static WeatherAnimator RainDarkDiagonalLeftAnimator = null;
    private static WeatherAnimator RainDarkDiagonalRightAnimator = null;
    private static WeatherAnimator SnowAnimator = null;
    private static WeatherAnimator SnowLightAnimator = null;
    private static WeatherAnimator SparkleAnimator = null;
    private static WeatherAnimator WaterAnimatorLeft = null;
    private static WeatherAnimator WaterAnimatorRight = null;
    private static WeatherAnimator RainLightAnimator = null;
    private static WeatherAnimator RainLightDiagonalLeftAnimator = null;
    private static WeatherAnimator RainLightDiagonalRightAnimator = null;
    private static WeatherAnimator AIWarAnimatorLeft = null;
    private static WeatherAnimator AIWarAnimatorRight = null;

    /// <summary>
    /// Set by ResetThemesList to the folder whose path ends in titlemenu. LoadThemeImages always
    /// loads this theme at high priority, and UnloadThemeImages never unloads it.
    /// </summary>
    public static GameTheme TitleMenu = null;
    /// <summary>
    /// Static registry rebuilt by ResetThemesList. Each theme appears in ThemeList and in exactly
    /// one of InGameThemeList and NonInGameThemeList.
    /// </summary>
    public static Dictionary<string, GameTheme> ThemeDictionary = new Dictionary<string, GameTheme>();
    public static List<GameTheme> ThemeList = new List<GameTheme>();
    public static List<GameTheme> NonInGameThemeList = new List<GameTheme>();
    public static List<GameTheme> InGameThemeList = new List<GameTheme>();

    /// <summary>
    /// Private, so themes are created only by ResetThemesList. Only the icon is loaded here; the
    /// music paths are built, but their existence is checked later, and no layers exist until
    /// theme.dat is parsed.
    /// </summary>
    private GameTheme(string ThemeFolder)
    {
        this.ThemeFolder = ThemeFolder;

        string SpriteThemesFolder = "Themes/" + this.ThemeFolder + "/";

        this.Icon = Cutscene.LoadImageRaw(SpriteThemesFolder + "Icon", 32, UnityEngine.TextureWrapMode.Clamp);
        this.MusicFilename = Configuration.CurrentDirectory + SpriteThemesFolder + "Music.ogg";
        this.DireMusicFilename = Configuration.CurrentDirectory + SpriteThemesFolder + "MusicDire.ogg";

        this.IsHiddenUntilFoundInAdventureMode = GameTheme.ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode.Contains(ThemeFolder);
    }

    /// <summary>
    /// Clears the parsed state before LoadDetailsFromLines refills it. The background tile fields
    /// and WeatherAlphaOffset are left alone, and the parse reassigns the tiles right after this
    /// call.
    /// </summary>
    public void Reset()
    {
        this.Layers.Clear();
        //Sprites will be reloaded too since they're in Layers
        this.PrecipitationDrift = 0;
        this.PrecipitationDirection = PrecipitationDirection.Down;
        this.Alignment = Alignment.Center;
        this.Weather = SceneWeatherType.None;
        this.ThemeImages.Clear();
    }

    /// <summary>
    /// Runs once per instance: it checks for the music files, then reads and parses theme.dat.
    /// Without a theme.dat no layers are built and ThemeImages stays empty, so the loading checks
    /// find nothing to wait for.
    /// </summary>
    public void LoadDetailsIfNotAlreadyLoaded()
    {
        if (this.hasLoadedDetails) return;
        this.hasLoadedDetails = true;
        this.HasMusic = File.Exists(this.MusicFilename);
        this.HasDireMusic = File.Exists(this.DireMusicFilename);

        string Location = Configuration.CurrentDirectory + "Themes/" + this.ThemeFolder + "/theme.dat";
        if (!File.Exists(Location)) return;
        this.loadedLines = File.ReadAllLines(Location);
        this.LoadDetailsFromLines(this.loadedLines);
    }

    /// <summary>
    /// Re-parses the lines cached at first load, so changes to theme.dat on disk since then are not
    /// picked up. If details were marked loaded but no file existed, the else branch calls a method
    /// that returns at once, so the theme stays as it is.
    /// </summary>
    public void LoadOrReload()
    {
        if (this.hasLoadedDetails && this.loadedLines != null)
            this.LoadDetailsFromLines(this.loadedLines);
        else
            this.LoadDetailsIfNotAlreadyLoaded();
    }
    /// <summary>
    /// Rebuilds layers and sprites from lines of the form ID:data, with data fields separated by
    /// '|'; unknown IDs are ignored. Only the second piece of the ':' split is used, so every line,
    /// blank ones included, must contain a colon, and a colon inside the data cuts off the rest.
    /// Save replaces colons in names for this reason.
    /// </summary>
    public void LoadDetailsFromLines(string[] Lines)
    {
        this.Reset();

        string SpriteThemesFolder = "Themes/" + this.ThemeFolder + "/";

        // In static-background mode the Static tile images are loaded instead, and every Layer and
        // Sprite line is skipped. That leaves only the default layer added after the loop.
        if (Cutscene.ThemeShouldUseStaticBackground)
        {
            this.BackgroundUpperLeft = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundUpperLeft", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundUpperCenter = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundUpperCenter", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundUpperRight = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundUpperRight", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerLeft = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundLowerLeft", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerCenter = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundLowerCenter", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerRight = Cutscene.LoadImageRaw(SpriteThemesFolder + "StaticBackgroundLowerRight", 32, UnityEngine.TextureWrapMode.Clamp);
        }
        else
        {
            this.BackgroundUpperLeft = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundUpperLeft", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundUpperCenter = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundUpperCenter", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundUpperRight = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundUpperRight", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerLeft = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundLowerLeft", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerCenter = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundLowerCenter", 32, UnityEngine.TextureWrapMode.Clamp);
            this.BackgroundLowerRight = Cutscene.LoadImageRaw(SpriteThemesFolder + "BackgroundLowerRight", 32, UnityEngine.TextureWrapMode.Clamp);
        } 

        string[] TSplit;
        string LineID;
        string LineData;
        string[] Split;
        GameThemeLayer CurrentLayer = null;
        GameThemeSprite CurrentSprite = null;
        SpecialSpriteType SpecialSpriteType = SpecialSpriteType.None;
        
        // Stays 0 when the file has no Version line, so such files are read with the pre-2 speed
        // scaling and gzip keyframing. The Version line must come before Layer and Sprite lines,
        // because it only affects lines read after it.
        int Version = 0;

        foreach(string Line in Lines)
        {
            TSplit = Line.Split(':');
            LineID = TSplit[0];
            LineData = TSplit[1];

            switch (LineID)
            {
                case "Version": Version = Convert.ToInt32(LineData); break;
                case "Alignment":
                    this.Alignment = (Alignment)Convert.ToInt32(LineData); break;
                case "Weather":
                    this.Weather = (SceneWeatherType)Convert.ToInt32(LineData); break;
                // Layer fields are visible, drawn below background and name, followed by optional
                // scroll direction, scroll speed, drawn-here-during-cutscene and
                // skipped-during-cutscene flags; a missing trailing field keeps its default.
                case "Layer":
                    if (!Cutscene.ThemeShouldUseStaticBackground)
                    {
                        Split = LineData.Split('|');
                        CurrentLayer = new GameThemeLayer(this);
                        CurrentLayer.IsVisible = Configuration.ReadBool(Split[0]);
                        CurrentLayer.IsDrawnBelowBackground = Configuration.ReadBool(Split[1]);
                        CurrentLayer.LayerName = Split[2];
                        if (Split.Length > 3)
                            CurrentLayer.ScrollDirection = (ScrollingDirection)Convert.ToInt32(Split[3]);
                        else //default for lines without that part
                            CurrentLayer.ScrollDirection = ScrollingDirection.None;
                        int directScrollSpeed = 0;
                        if (Split.Length > 4)//old version based off frame time
                            directScrollSpeed = Convert.ToInt32(Split[4]);
                        if (Version < 2)//so multiply by updates per second
                            directScrollSpeed *= 10;
                        // For example, a Version 1 file storing 3 yields ScrollSpeedRaw 30, while
                        // a Version 2 or later file stores 30 directly.
                        CurrentLayer.ScrollSpeedRaw = directScrollSpeed;

                        if (Split.Length > 5)
                            CurrentLayer.IsCutsceneDrawnHere = Configuration.ReadBool(Split[5]);
                        if (Split.Length > 6)
                            CurrentLayer.IsSkippedDuringCutscene = Configuration.ReadBool(Split[6]);
                    }
                    break;
                case "Sprite":
                    if (!Cutscene.ThemeShouldUseStaticBackground)
                    {
                        Split = LineData.Split('|');
                        // Layers[0] is read below when no index is given, so at least one layer
                        // has to exist first.
                        if (this.Layers.Count == 0)
                            new GameThemeLayer(this);
                        // Field 4 is the layer's position in Layers, as Save writes it; an index
                        // past the end of the list throws.
                        if (Split.Length > 4)
                            CurrentLayer = this.Layers[Convert.ToInt32(Split[4])];
                        else
                            CurrentLayer = this.Layers[0];
                        // A special type other than None replaces the image: SetImage is not
                        // called, and field 0 is ignored.
                        if (Split.Length > 6)
                            SpecialSpriteType = (SpecialSpriteType)Convert.ToInt32(Split[6]);
                        else
                            SpecialSpriteType = SpecialSpriteType.None;
                        CurrentSprite = new GameThemeSprite(CurrentLayer);
                        if (SpecialSpriteType == SpecialSpriteType.None)
                            CurrentSprite.SetImage(Split[0]);
                        else
                            CurrentSprite.SpecialType = SpecialSpriteType;

                        //Split[1] is unused now
                        CurrentSprite.LocationX = (FInt)Convert.ToInt32(Split[2]);
                        CurrentSprite.LocationY = (FInt)Convert.ToInt32(Split[3]);
                        if (Split.Length > 5)
                            CurrentSprite.SpriteName = Split[5];

                        // Fields 7 and 8 are not read; Save writes placeholders there so that the
                        // later fields keep their positions.
                        if (Split.Length > 9)
                            CurrentSprite.SideLength = Convert.ToInt32(Split[9]);

                        if (Split.Length > 10)
                            CurrentSprite.UVScrollDirection = (ScrollingDirection)Convert.ToInt32(Split[10]);
                        else
                            CurrentSprite.UVScrollDirection = ScrollingDirection.None;

                        // Sprite UV scroll speed gets the same Version-based times-ten scaling as
                        // layer scroll speed.
                        int directScrollSpeed = 0;
                        if (Split.Length > 11)
                            directScrollSpeed = Convert.ToInt32(Split[11]);
                        if (Version < 2)//so multiply by updates per second
                            directScrollSpeed *= 10;
                        CurrentSprite.UVScrollSpeedRaw = directScrollSpeed;

                        if (Split.Length > 12)
                            CurrentSprite.FlipTextureX = Configuration.ReadBool(Split[12]);
                        else
                            CurrentSprite.FlipTextureX = false;

                        if (Split.Length > 13)
                            CurrentSprite.FlipTextureY = Configuration.ReadBool(Split[13]);
                        else
                            CurrentSprite.FlipTextureY = false;

                        if (Split.Length > 14)
                            CurrentSprite.Rotation = Convert.ToInt32(Split[14]);
                        else
                            CurrentSprite.Rotation = 0;

                        // Field 15 holds keyframing, base64-encoded from Version 3 on and
                        // gzip-compressed before that. An empty or absent field gives an empty
                        // string.
                        if (Split.Length > 15 && (Split[15].Length != 0))
                        {
                            if (Version >= 3)
                                CurrentSprite.Keyframing = Compressor.DecodeFrom64(Split[15]);
                            else
                                CurrentSprite.Keyframing = Compressor.DecompressStringGZip(Split[15], false);
                        }
                        else
                            CurrentSprite.Keyframing = "";

                        // Lines too short to include field 16 get an AlphaInt of 1000.
                        if (Split.Length > 16)
                            CurrentSprite.AlphaInt = Convert.ToInt32(Split[16]);
                        else
                            CurrentSprite.AlphaInt = 1000;
                    }
                    break;
                default: break;
            }
        }

        // Runs when parsing produced no layer, for example in static-background mode or for a file
        // with no Layer or Sprite lines.
        if( this.Layers.Count == 0 )
            new GameThemeLayer(this);

        // The image list is rebuilt last, after all sprites exist, so it covers every sprite
        // image.
        this.FillThemeImages();
    }
    
    /// <summary>
    /// Picks a new precipitation direction and drift for the current Weather from
    /// Configuration.PermanentRandom. The upper bound of Next is exclusive, so rain gets enum value
    /// 0, 1 or 2, water gets 3 or 4, and drift ranges from -4 to 4. UpdateWeather and RenderWeather
    /// have animators only for Down and the two diagonals under rain and for Left and Right under
    /// water; any other direction leaves the animator null, and nothing moves or draws.
    /// </summary>
    public void Randomize()
    {
        switch (this.Weather)
        {
            case SceneWeatherType.RainDark:
            case SceneWeatherType.RainLight:
                this.PrecipitationDirection = (PrecipitationDirection)Configuration.PermanentRandom.Next(0, 3);
                break;
            case SceneWeatherType.Water:
                this.PrecipitationDirection = (PrecipitationDirection)Configuration.PermanentRandom.Next(3, 5);
                break;
            case SceneWeatherType.AIWar:
                this.PrecipitationDirection = PrecipitationDirection.Right;
                break;
            case SceneWeatherType.Sparkle:
                this.PrecipitationDirection = PrecipitationDirection.Up;
                break;
            default:
                this.PrecipitationDirection = PrecipitationDirection.Down;
                break;
        }
        this.PrecipitationDrift = Configuration.PermanentRandom.Next(-4, 5);
    }
    
    /// <summary>
    /// Advances only visible layers, and nothing at all while any theme image is still waiting;
    /// that check also queues the waiting images.
    /// </summary>
    public void Update()
    {
        if (this.GetIsLoadingThemeImages())
            return;

        foreach( GameThemeLayer Layer in this.Layers )
        {
            if (Layer.IsVisible)
                Layer.Update();
        }
    }
    
    /// <summary>
    /// Draws in this order: layers below the background, shake edge fill, the six background tiles,
    /// the heat-glow overlay, then layers above the background. The cutscene is drawn inside the
    /// stack where a layer asks for it, or on top at the end.
    /// </summary>
    public void Render(UnityRenderer R)
    {
        Color BackgroundDiffuse = GetBackgroundDiffuse();

        this.AlignX = 0;
        this.AlignY = 0;

        const int BackgroundWidth  = 512;
        const int BackgroundHeight = 512;

        // During a cutscene the offsets come from the cutscene state. Otherwise they are derived
        // from Alignment, and the shared cutscene offsets are reset to 0.
        if (Cutscene.CurrentScene != null)
        {
            this.AlignX = Cutscene.ThemeOffsetX;
            this.AlignY = Cutscene.ThemeOffsetY;
        }
        else
        {
            // Three 512-wide columns span 1536 pixels, 256 more than THEME_WIDTH, so -128 centres
            // the grid and -256 lines up its right edge, while W, NW and SW keep 0. For example,
            // SE gives AlignX -256 and AlignY -48, and NW gives 0 and 0.
            switch (this.Alignment)
            {
                case Alignment.Center:
                case Alignment.N:
                case Alignment.S:
                    this.AlignX = -128;
                    break;
                case Alignment.E:
                case Alignment.NE:
                case Alignment.SE:
                    this.AlignX = -256;
                    break;
            }
            switch (this.Alignment)
            {
                case Alignment.Center:
                case Alignment.E:
                case Alignment.W:
                    this.AlignY = -24;
                    break;
                case Alignment.S:
                case Alignment.SE:
                case Alignment.SW:
                    this.AlignY = -48;
                    break;
            }
            Cutscene.ThemeOffsetX = 0;
            Cutscene.ThemeOffsetY = 0;
        }

        // Both stay null in this method, so every sprite below is drawn with BackgroundDiffuse and
        // the yellow and pink tints never apply.
        GameThemeLayer CurrentLayer = null;
        GameThemeSprite CurrentSprite = null;

        // Records whether some layer drew the cutscene, so the cutscene is drawn once at the end
        // if none did.
        bool HasRenderedDialogueinside = false;

        // First pass: visible layers drawn beneath the background, without the shake offset.
        // Layers marked as skipped are left out while a cutscene runs.
        foreach( var M in this.Layers )
        {
            GameThemeLayer Layer = M;
            if (!Layer.IsVisible) continue;
            if (!Layer.IsDrawnBelowBackground) continue;
            if (Layer.IsSkippedDuringCutscene && Cutscene.CurrentScene != null)
                continue;
            foreach (var Y in Layer.Sprites)
            {
                GameThemeSprite Sprite = Y;
                Sprite.Render(R, this.AlignX, this.AlignY, CurrentSprite == Sprite ? Color.yellow : (CurrentLayer == Layer ? ColorMath.Pink : BackgroundDiffuse));
            }
            // Every visible layer with this flag draws the cutscene at its place in the stack, so
            // two flagged layers draw it twice.
            if (Layer.IsCutsceneDrawnHere && Cutscene.CurrentScene != null)
            {
                HasRenderedDialogueinside = true;
                Cutscene.CurrentScene.RenderFromInTheme(R);
            }
        }

        // Shake stays 0 in reduced-stimulation mode or when there is no shaker.
        int ShakeOffset = 0;
        if (!Cutscene.ReducedVisualStimulation && Cutscene.CurrentBackgroundShaker != null)
            ShakeOffset = Cutscene.CurrentBackgroundShaker.ShakeOffset;

        // Before the shifted background is drawn, the edge column is drawn at its unshaken
        // position, so the strip that the shift uncovers shows that tile. A positive offset moves
        // the grid right and uncovers the left edge; a negative offset uncovers the right edge.
        if (ShakeOffset > 0)
        {
            //black out excess on the left
            if (this.BackgroundUpperLeft != null)
            {
                R.DrawImage(this.BackgroundUpperLeft,
                                                BackgroundWidth * 0 + this.AlignX
                                                , BackgroundHeight * 0+ this.AlignY
                                                , BackgroundDiffuse, ShaderType.Normal, 0, 0,
                                                DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
            }
            if (this.BackgroundLowerLeft != null)
            {
                R.DrawImage(this.BackgroundLowerLeft,
                                                BackgroundWidth * 0 + this.AlignX
                                                , BackgroundHeight + this.AlignY
                                                , 
                                                BackgroundDiffuse, ShaderType.Normal, 0, 0,
                                                DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
            }
        }
        else if (ShakeOffset < 0)
        {
            //black out excess on the right
            if (this.BackgroundUpperRight != null)
            {
                R.DrawImage(this.BackgroundUpperRight,
                                                BackgroundWidth * 2 + this.AlignX
                                                , BackgroundHeight * 0 + this.AlignY
                                                , BackgroundDiffuse, ShaderType.Normal, 0, 0,
                                                DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
            }
            if (this.BackgroundLowerRight != null)
            {
                R.DrawImage(this.BackgroundLowerRight,
                                                BackgroundWidth * 2 + this.AlignX
                                                , BackgroundHeight + this.AlignY
                                                , 
                                                BackgroundDiffuse, ShaderType.Normal, 0, 0,
                                                DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
            }
        }


        // Main background pass, shifted horizontally by the shake.
        RenderBG(R, ShakeOffset, 0, ShaderType.Normal, BackgroundDiffuse);

        // Heat glow redraws the whole grid additively in dark orange, with WeatherAlphaOffset as
        // alpha and without the shake shift. Other weathers are drawn separately by RenderWeather.
        if (!Cutscene.ThemeShouldUseStaticBackground)
        {
            switch (this.Weather)
            {
                case SceneWeatherType.HeatGlow:
                    RenderBG(R, 0, 0, ShaderType.Additive,
                        new Color(ColorMath.DarkOrange.r, ColorMath.DarkOrange.g, ColorMath.DarkOrange.b, this.WeatherAlphaOffset)
                        );
                    break;
            }
        }

        // Second pass: the remaining visible layers, drawn over the background and moved with the
        // shake.
        foreach( var M in this.Layers )
        {
            GameThemeLayer Layer = M;
            if (!Layer.IsVisible) continue;
            if (Layer.IsDrawnBelowBackground) continue;
            if (Layer.IsSkippedDuringCutscene && Cutscene.CurrentScene != null)
                continue;
            foreach (var Y in Layer.Sprites)
            {
                GameThemeSprite Sprite = Y;
                Sprite.Render(R, this.AlignX + ShakeOffset, this.AlignY, CurrentSprite == Sprite ? Color.yellow : (CurrentLayer == Layer ? ColorMath.Pink : BackgroundDiffuse));
            }
            if (Layer.IsCutsceneDrawnHere && Cutscene.CurrentScene != null)
            {
                HasRenderedDialogueinside = true;
                Cutscene.CurrentScene.RenderFromInTheme(R);
            }
        }

        // Fallback when no visible layer was flagged to host the cutscene.
        if (!HasRenderedDialogueinside && Cutscene.CurrentScene != null)
            Cutscene.CurrentScene.RenderFromInTheme(R);
    }

    /// <summary>
    /// Places each tile at its column times 512 and row times 512, plus the alignment and the given
    /// offsets, and skips null tiles. For example, with AlignX -128 and OffsetX 5, the upper-right
    /// tile lands at x = 1024 - 128 + 5 = 901.
    /// </summary>
    private void RenderBG(UnityRenderer R, int OffsetX, int OffsetY, ShaderType ShaderType, Color BackgroundDiffuse)
    {
        const int BackgroundWidth  = 512;
        const int BackgroundHeight = 512;

        if (this.BackgroundUpperLeft != null)
        {
            R.DrawImage(this.BackgroundUpperLeft,
                                            BackgroundWidth * 0 + this.AlignX + OffsetX
                                            , BackgroundHeight * 0 + this.AlignY + OffsetY
                                            , BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
        if (this.BackgroundUpperCenter != null)
        {

            R.DrawImage(this.BackgroundUpperCenter,
                                            BackgroundWidth * 1 + this.AlignX + OffsetX
                                            , BackgroundHeight * 0 + this.AlignY + OffsetY
                                            , BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
        if (this.BackgroundUpperRight != null)
        {
            R.DrawImage(this.BackgroundUpperRight,
                                            BackgroundWidth * 2 + this.AlignX + OffsetX
                                            , BackgroundHeight * 0 + this.AlignY + OffsetY
                                            , BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
        //lower
        if (this.BackgroundLowerLeft != null)
        {
            R.DrawImage(this.BackgroundLowerLeft,
                                            BackgroundWidth * 0 + this.AlignX + OffsetX
                                            , BackgroundHeight * 1 + this.AlignY + OffsetY
                                            , 
                                            BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
        if (this.BackgroundLowerCenter != null)
        {
            R.DrawImage(this.BackgroundLowerCenter,
                                            BackgroundWidth * 1 + this.AlignX + OffsetX
                                            , BackgroundHeight* 1 + this.AlignY + OffsetY
                                            , 
                                            BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
        if (this.BackgroundLowerRight != null)
        {
            R.DrawImage(this.BackgroundLowerRight,
                                            BackgroundWidth * 2 + this.AlignX + OffsetX
                                            , BackgroundHeight* 1 + this.AlignY + OffsetY
                                            , 
                                            BackgroundDiffuse, ShaderType, 0, 0,
                                            DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted);
        }
    }

    
    /// <summary>
    /// Advances the weather by one step per call. It does nothing in static-background mode, which
    /// matches RenderWeather.
    /// </summary>
    public void UpdateWeather()
    {
        if (Cutscene.ThemeShouldUseStaticBackground)
            return;

        switch ( this.Weather)
        {
            // Heat-glow alpha rises by 0.004 per call up to 0.6, then falls by 0.006 per call down
            // to 0.35, and repeats. From the initial 1.0, the first call gives 1.004, which is
            // clamped to 0.6 and turns the direction down; a full fall then takes about 42 calls
            // and a full rise about 63.
            case SceneWeatherType.HeatGlow:
                if (this.WeatherOffsetIsUp)
                {
                    this.WeatherAlphaOffset += 0.004f;
                    if (this.WeatherAlphaOffset > 0.6f)
                    {
                        this.WeatherAlphaOffset = 0.6f;
                        this.WeatherOffsetIsUp = false;
                    }
                }
                else
                {
                    this.WeatherAlphaOffset -= 0.006f;
                    if (this.WeatherAlphaOffset < 0.35f)
                    {
                        this.WeatherAlphaOffset = 0.35f;
                        this.WeatherOffsetIsUp = true;
                    }
                }
                break;

            // All three rain animators are created together, but only the one matching
            // PrecipitationDirection advances. Rain moves with drift 0, ignoring
            // PrecipitationDrift.
            case SceneWeatherType.RainDark:
                WeatherAnimator Animator = null;
                if (RainDarkAnimator == null)
                    RainDarkAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.Down);
                if (RainDarkDiagonalLeftAnimator == null)
                    RainDarkDiagonalLeftAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.DiagonalLeft);
                if (RainDarkDiagonalRightAnimator == null)
                    RainDarkDiagonalRightAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.DiagonalRight);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Down: Animator = RainDarkAnimator; break;
                    case PrecipitationDirection.DiagonalLeft: Animator = RainDarkDiagonalLeftAnimator; break;
                    case PrecipitationDirection.DiagonalRight: Animator = RainDarkDiagonalRightAnimator; break;
                }
                if (Animator != null)
                    Animator.UpdatePositions(0);
                break;

            case SceneWeatherType.RainLight:
                Animator = null;
                if (RainLightAnimator == null)
                    RainLightAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.Down);
                if (RainLightDiagonalLeftAnimator == null)
                    RainLightDiagonalLeftAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.DiagonalLeft);
                if (RainLightDiagonalRightAnimator == null)
                    RainLightDiagonalRightAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.DiagonalRight);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Down: Animator = RainLightAnimator; break;
                    case PrecipitationDirection.DiagonalLeft: Animator = RainLightDiagonalLeftAnimator; break;
                    case PrecipitationDirection.DiagonalRight: Animator = RainLightDiagonalRightAnimator; break;
                }
                if (Animator != null)
                    Animator.UpdatePositions(0);
                break;

            // Snow ignores PrecipitationDirection, always uses its single downward animator, and
            // passes the drift.
            case SceneWeatherType.Snow:
                if (SnowAnimator == null)
                    SnowAnimator = new WeatherAnimator(SceneWeatherType.Snow, PrecipitationDirection.Down);
                if (SnowAnimator != null)
                    SnowAnimator.UpdatePositions(this.PrecipitationDrift);
                break;

            case SceneWeatherType.SnowLight:
                
                if (SnowLightAnimator == null)
                    SnowLightAnimator = new WeatherAnimator(SceneWeatherType.SnowLight, PrecipitationDirection.Down);
                if (SnowLightAnimator != null)
                    SnowLightAnimator.UpdatePositions(this.PrecipitationDrift);
                break;

            case SceneWeatherType.Sparkle:
                if (SparkleAnimator == null)
                    SparkleAnimator = new WeatherAnimator(SceneWeatherType.Sparkle, PrecipitationDirection.Up);
                if (SparkleAnimator != null)
                    SparkleAnimator.UpdatePositions(this.PrecipitationDrift);
                break;

            // This case and the last one pick the left or right animator; any other direction
            // leaves both animators idle.
            case SceneWeatherType.Water:
                Animator = null;
                if (WaterAnimatorLeft == null)
                    WaterAnimatorLeft = new WeatherAnimator(SceneWeatherType.Water, PrecipitationDirection.Left);
                if (WaterAnimatorRight == null)
                    WaterAnimatorRight = new WeatherAnimator(SceneWeatherType.Water, PrecipitationDirection.Right);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Left: Animator = WaterAnimatorLeft; break;
                    case PrecipitationDirection.Right: Animator = WaterAnimatorRight; break;
                }
                if (Animator != null)
                    Animator.UpdatePositions(this.PrecipitationDrift);
                break;

            case SceneWeatherType.AIWar:
                Animator = null;
                if (AIWarAnimatorLeft == null)
                    AIWarAnimatorLeft = new WeatherAnimator(SceneWeatherType.AIWar, PrecipitationDirection.Left);
                if (AIWarAnimatorRight == null)
                    AIWarAnimatorRight = new WeatherAnimator(SceneWeatherType.AIWar, PrecipitationDirection.Right);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Left: Animator = AIWarAnimatorLeft; break;
                    case PrecipitationDirection.Right: Animator = AIWarAnimatorRight; break;
                }
                if (Animator != null)
                    Animator.UpdatePositions(this.PrecipitationDrift);
                break;
        }
    }



    /// <summary>
    /// Draws the active weather animator with the background tint, creating animators lazily
    /// exactly as UpdateWeather does, so either method may run first. Heat glow draws nothing here
    /// because Render handles it.
    /// </summary>
    public void RenderWeather(UnityRenderer R)
    {
        if (Cutscene.ThemeShouldUseStaticBackground)
            return;

        Color BackgroundDiffuse = GetBackgroundDiffuse();

        WeatherAnimator Animator;
        switch (this.Weather)
        {
            case SceneWeatherType.HeatGlow://pyre Glow

                break;

            case SceneWeatherType.RainDark://heavy rain
                Animator = null;
                if (RainDarkAnimator == null)
                    RainDarkAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.Down);
                if (RainDarkDiagonalLeftAnimator == null)
                    RainDarkDiagonalLeftAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.DiagonalLeft);
                if (RainDarkDiagonalRightAnimator == null)
                    RainDarkDiagonalRightAnimator = new WeatherAnimator(SceneWeatherType.RainDark, PrecipitationDirection.DiagonalRight);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Down: Animator = RainDarkAnimator; break;
                    case PrecipitationDirection.DiagonalLeft: Animator = RainDarkDiagonalLeftAnimator; break;
                    case PrecipitationDirection.DiagonalRight: Animator = RainDarkDiagonalRightAnimator; break;
                }
                if (Animator != null)
                    Animator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.RainLight:
                Animator = null;
                if (RainLightAnimator == null)
                    RainLightAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.Down);
                if (RainLightDiagonalLeftAnimator == null)
                    RainLightDiagonalLeftAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.DiagonalLeft);
                if (RainLightDiagonalRightAnimator == null)
                    RainLightDiagonalRightAnimator = new WeatherAnimator(SceneWeatherType.RainLight, PrecipitationDirection.DiagonalRight);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Down: Animator = RainLightAnimator; break;
                    case PrecipitationDirection.DiagonalLeft: Animator = RainLightDiagonalLeftAnimator; break;
                    case PrecipitationDirection.DiagonalRight: Animator = RainLightDiagonalRightAnimator; break;
                }
                if (Animator != null)
                    Animator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.Snow://snow
                if (SnowAnimator == null)
                    SnowAnimator = new WeatherAnimator(SceneWeatherType.Snow, PrecipitationDirection.Down);
                if (SnowAnimator != null)
                    SnowAnimator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.SnowLight://light snow
                if (SnowLightAnimator == null)
                    SnowLightAnimator = new WeatherAnimator(SceneWeatherType.SnowLight, PrecipitationDirection.Down);
                if (SnowLightAnimator != null)
                    SnowLightAnimator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.Sparkle://sparkly particles
                if (SparkleAnimator == null)
                    SparkleAnimator = new WeatherAnimator(SceneWeatherType.Sparkle, PrecipitationDirection.Up);
                if (SparkleAnimator != null)
                    SparkleAnimator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.Water://ocean
                Animator = null;
                if (WaterAnimatorLeft == null)
                    WaterAnimatorLeft = new WeatherAnimator(SceneWeatherType.Water, PrecipitationDirection.Left);
                if (WaterAnimatorRight == null)
                    WaterAnimatorRight = new WeatherAnimator(SceneWeatherType.Water, PrecipitationDirection.Right);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Left: Animator = WaterAnimatorLeft; break;
                    case PrecipitationDirection.Right: Animator = WaterAnimatorRight; break;
                }
                if (Animator != null)
                    Animator.Render(R, BackgroundDiffuse);
                break;

            case SceneWeatherType.AIWar://AI War
                Animator = null;
                if (AIWarAnimatorLeft == null)
                    AIWarAnimatorLeft = new WeatherAnimator(SceneWeatherType.AIWar, PrecipitationDirection.Left);
                if (AIWarAnimatorRight == null)
                    AIWarAnimatorRight = new WeatherAnimator(SceneWeatherType.AIWar, PrecipitationDirection.Right);
                switch (this.PrecipitationDirection)
                {
                    case PrecipitationDirection.Left: Animator = AIWarAnimatorLeft; break;
                    case PrecipitationDirection.Right: Animator = AIWarAnimatorRight; break;
                }
                if (Animator != null)
                    Animator.Render(R, BackgroundDiffuse);
                break;
        }
    }

    /// <summary>
    /// Always opaque white; every tint in Render and RenderWeather starts from this value.
    /// </summary>
    public static Color GetBackgroundDiffuse()
    {
        Color BackgroundDiffuse = Color.white;
        return BackgroundDiffuse;
    }
    

    /// <summary>
    /// Counts images that still have no texture. Images that failed to load count as done, so the
    /// total can reach 0 even when some are missing. Theme details are loaded first so the list is
    /// filled.
    /// </summary>
    public int GetLoadingThemeImageCount()
    {
        this.LoadDetailsIfNotAlreadyLoaded();//make sure the ThemeImages list is populated

        int Count = 0;
        foreach (GameImage I in this.ThemeImages)
        {
            // Entries can be null when a background tile was not loaded; those are skipped.
            if (I != null && I.Texture == null && !I.FailedToLoad)
                Count++;
        }
        return Count;
    }
    /// <summary>
    /// Returns true at the first image still without a texture and, as a side effect, queues all
    /// theme images at normal priority. Update calls this every frame, so the queueing repeats
    /// until every image has loaded or failed.
    /// </summary>
    public bool GetIsLoadingThemeImages()
    {
        this.LoadDetailsIfNotAlreadyLoaded();//make sure the ThemeImages list is populated

        foreach (GameImage I in this.ThemeImages)
        {
            if (I != null && I.Texture == null && !I.FailedToLoad)
            {
                this.LoadThemeImages(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds ThemeImages with the six background entries first, null ones included, followed by
    /// each sprite's first and second images when present.
    /// </summary>
    public void FillThemeImages()
    {
        this.ThemeImages.Clear();

        this.ThemeImages.Add(this.BackgroundUpperLeft);
        this.ThemeImages.Add(this.BackgroundUpperCenter);
        this.ThemeImages.Add(this.BackgroundUpperRight);
        this.ThemeImages.Add(this.BackgroundLowerLeft);
        this.ThemeImages.Add(this.BackgroundLowerCenter);
        this.ThemeImages.Add(this.BackgroundLowerRight);

        GameImage CurrentImage;

        foreach (var M in this.Layers)
        {
            GameThemeLayer Layer = M;
            foreach (var N in Layer.Sprites)
            {
                GameThemeSprite Sprite = N;
                CurrentImage = Sprite.GetImage1();
                if (CurrentImage != null)
                    this.ThemeImages.Add(CurrentImage);
                CurrentImage = Sprite.GetImage2();
                if (CurrentImage != null)
                    this.ThemeImages.Add(CurrentImage);
            }
        }
        // Creates the shared renderer if none exists yet, because the weather pass below needs
        // one.
        if (Game.Instance.renderer == null)
            Game.Instance.renderer = new UnityRenderer();
        //To avoid having to actually load the graphics, we will set this flag so that we don't actually
        //draw. This bypasses the slowest step by far of loading the sprites, which is texture.SetPixel.
        Game.Instance.renderer.ActuallyDrawImages = false;
        // Running RenderWeather with drawing switched off creates the shared animators for this
        // theme's weather before the first real frame. The flag is set back to true afterwards.
        this.RenderWeather(Game.Instance.renderer);
        Game.Instance.renderer.ActuallyDrawImages = true;
    }
    /// <summary>
    /// Queues every non-null theme image for loading. The title menu theme is always high priority,
    /// and a high-priority flag set on an image is not cleared here.
    /// </summary>
    public void LoadThemeImages(bool IsHighPriority)
    {
        LoadDetailsIfNotAlreadyLoaded();//make sure the ThemeImages list is populated

        if (this == GameTheme.TitleMenu)
            IsHighPriority = true;

        foreach(GameImage I in this.ThemeImages)
        {
            if (I != null)
            {
                if (IsHighPriority)
                    I.IsHighPriorityLoad = true;
                I.QueueForLoading();
            }
        }
    }
    
    /// <summary>
    /// Releases the textures of all theme images, except for the title menu theme or while a
    /// cutscene is running. The images stay in ThemeImages.
    /// </summary>
    public void UnloadThemeImages()
    {
        if (this == GameTheme.TitleMenu)
            return;

        if (Cutscene.CurrentScene != null)
            return;//don't unload title menu ones, if a cutscene is in progress

        foreach (GameImage I in this.ThemeImages)
        {
            if (I != null)
                I.UnloadTexture();
        }
    }


    /// <summary>
    /// Rebuilds the static registry from the subfolders of Themes/, skipping names that start with
    /// '.'. A folder counts as in-game only if it contains theme.dat; a folder whose lowercased
    /// path ends in titlemenu becomes TitleMenu and is kept out of the in-game list. Any exception,
    /// such as a missing Themes folder, is swallowed, and the lists keep whatever was added before
    /// it.
    /// </summary>
    public static void ResetThemesList()
    {
        GameTheme.ThemeDictionary.Clear();
        GameTheme.ThemeList.Clear();
        GameTheme.NonInGameThemeList.Clear();
        GameTheme.InGameThemeList.Clear();
        GameTheme.TitleMenu = null;
        try
        {
            string[] Folders = Directory.GetDirectories(Configuration.CurrentDirectory + "Themes/");
            string TName = "";
            GameTheme T;
            foreach (var S in Folders)
            {
                string Folder = S;
                TName = Path.GetFileName(Folder);
                if (TName.StartsWith(".") || TName == "")
                    continue;
                T = new GameTheme(TName);
                GameTheme.ThemeList.Add(T);
                // Indexed assignment, so a repeated folder name replaces the earlier entry instead
                // of throwing.
                GameTheme.ThemeDictionary[T.ThemeFolder] = T;
                T.IsIngame = File.Exists(Folder + "/theme.dat");
                if (Folder.ToLower().EndsWith("titlemenu"))
                {
                    T.IsIngame = false;//don't appear in list
                    GameTheme.TitleMenu = T;
                }
                if (T.IsIngame)
                    GameTheme.InGameThemeList.Add(T);
                else
                    GameTheme.NonInGameThemeList.Add(T);
            }
        }
        catch (Exception ) { }
    }

    /// <summary>
    /// Writes the theme in the format LoadDetailsFromLines reads, always as Version 3. All Layer
    /// lines come first and all Sprite lines after them, so every layer exists before a sprite
    /// refers to its index.
    /// </summary>
    public void Save(bool ShowPopup)
    {
        string Location = Configuration.CurrentDirectory + "Themes/" + this.ThemeFolder + "/theme.dat";

        StringBuilder SB = new StringBuilder();
        SB.AppendLine("Version:3");//Version 3 switches gzip to 64
        SB.AppendLine("Alignment:" + (int)this.Alignment);
        SB.AppendLine("Weather:" + (int)this.Weather);
        GameThemeLayer Layer;
        int j;
        foreach (var S in this.Layers)
        {
            Layer = S;
            // Layer fields are written in the order the reader expects. Any '|' or ':' in the name
            // becomes '-', because the reader splits on both characters.
            SB.AppendLine("Layer:" + Configuration.WriteBool(Layer.IsVisible) + "|" + Configuration.WriteBool(Layer.IsDrawnBelowBackground) + "|" + Layer.LayerName.Replace("|", "-").Replace(":", "-")
                + "|" + (int)Layer.ScrollDirection + "|" + Layer.ScrollSpeedRaw + "|" + Layer.IsCutsceneDrawnHere
                 + "|" + Layer.IsSkippedDuringCutscene);
        }
        // j tracks the current layer's position in Layers; it is written as sprite field 4, and
        // the reader uses it as an index.
        j = 0;
        foreach (var S in this.Layers)
        {
            Layer = S;
            foreach (GameThemeSprite Sprite in Layer.Sprites)
            {
                // Seventeen fields matching the reader's indexes 0 to 16. The obsolete slots 1, 7
                // and 8 keep the later fields in place, and keyframing is written in base64 to
                // match Version 3.
                SB.AppendLine("Sprite:" + Sprite.ImageName + "|"
                    + 0 /*obsolete*/ + "|" +
                    Sprite.LocationX.IntValue + "|" + Sprite.LocationY.IntValue + "|" + j.ToString() + "|" + Sprite.SpriteName.Replace("|", "-").Replace(":", "-")
                    + "|" + (int)Sprite.SpecialType + "|" + Configuration.WriteBool(false) /*obsolete*/ + "|" + 0 /*obsolete*/ + "|" + Sprite.SideLength
                    + "|" + ((int)Sprite.UVScrollDirection) + "|" + Sprite.UVScrollSpeedRaw
                    + "|" + Configuration.WriteBool(Sprite.FlipTextureX) + "|" + Configuration.WriteBool(Sprite.FlipTextureY) + "|" + Sprite.Rotation +
                    "|" + Compressor.EncodeTo64(Sprite.Keyframing) + "|" + Sprite.AlphaInt);
            }
            j++;
        }

        // The old file is deleted first, so the append below starts a new file.
        if (File.Exists(Location))
            File.Delete(Location);
        Configuration.AppendTextToFile(Location, SB.ToString(), 0);

        // Optional confirmation message built from the Theme_Saved text.
        if (ShowPopup)
            ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("Theme_Saved"), ColorMath.LightGreen);
    }
}
