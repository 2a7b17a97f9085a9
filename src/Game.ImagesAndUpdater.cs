/*
 * Gathers popup helpers, window and expansion checks, cached image loading, sprite-list lookup by
 * texture size, shutdown handling and a self-update pipeline for the game. The LoadImage overloads
 * fill in defaults and build a path prefix, then hand off to LoadImageRaw, which keeps one
 * GameImage per lookup name in two shared dictionaries split by wrap mode. GetSpriteListForImage
 * maps an image's exact sprite width and height to one of a fixed set of sprite lists held in
 * fields. For updates, ParseUpdatesIntoList fills OfficialUpdates and BetaUpdates from an XML
 * feed, and StartUpdateProcess picks one of those lists into UpdatesToDownload and empties the
 * cache folder. StartDownloadingNextUpdate starts one download at a time, then writes
 * updatelist.txt and launches the external updater. Launching the updater closes the game through
 * ForceClose and PreQuitHandling.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using UnityEngine;

public partial class Game {

    #region Static

    #region Loggers
    /// <summary>
    /// The voice line is queued only when Popup.Instance.Show returns true, so a popup that Show
    /// reports as not shown plays no voice.
    /// </summary>
    public void ShowPopupWithVoice( string Caption, string Text, string VoiceToPlay ) {
        if ( Popup.Instance.Show( Caption, Text, false, OptOutType.None ) )
            QueueAmbientTrack( VoiceToPlay, false, false, true );
    }
    /// <summary>
    /// Same as the overload above, but passes the caller's opt-out type to Show instead of
    /// OptOutType.None.
    /// </summary>
    public void ShowPopupWithVoice( string Caption, string Text, string VoiceToPlay, OptOutType OptOutType ) {
        if ( Popup.Instance.Show( Caption, Text, false, OptOutType ) )
            QueueAmbientTrack( VoiceToPlay, false, false, true );
    }
    /// <summary>
    /// Shows the popup with no voice and ignores the result of Show.
    /// </summary>
    public void ShowModelessPopup( string Caption, string Text ) {
        Popup.Instance.Show( Caption, Text, false, OptOutType.None );
    }
    #endregion

    #endregion

    /// <summary>
    /// Rounds Unity's Input.mousePosition to whole pixels and tests it against the window bounds.
    /// The edges count as inside: an x of -0.4 rounds to 0 and passes, while -0.6 rounds to -1 and
    /// fails.
    /// </summary>
    public bool GetIsMouseCursorInsideGameWindow() {
        ZenmevelPoint mscreen = ZenmevelMouseInput.Instance.ScreenPoint;
        mscreen = ZenmevelPoint.Create( Mathf.RoundToInt( Input.mousePosition.x ), Mathf.RoundToInt( Input.mousePosition.y ) ); //The above was off by like .2 of a pixel, which was causing error messages to show up spuriously when you left the screen
        if (mscreen.X < 0) return false;
        if (mscreen.Y < 0) return false;
        // The checks use strict greater-than, so a point exactly at ActualWidth or ActualHeight
        // still counts as inside.
        if (mscreen.X > Instance.ActualWidth) return false;
        if (mscreen.Y > Instance.ActualHeight) return false;
        return true;
    }

    /// <summary>
    /// Expansion.None always counts as installed. Any other value is used as an index into
    /// ExpansionsInstalled through its integer value, so that array must have a slot for each
    /// expansion value.
    /// </summary>
    public ExpansionsStatus GetExpansionStatus(Expansion expansion) {
        if (expansion == Expansion.None) return ExpansionsStatus.Installed;
        if (!Instance.ExpansionsInstalled[(int)expansion]) return ExpansionsStatus.Missing;
        return ExpansionsStatus.Installed;
    }

    /// <summary>
    /// True if a cutscene is current or the narrative handler reports itself active; the cutscene
    /// check runs first.
    /// </summary>
    public bool GetIsCutsceneOrNarrativeActive() {
        if (Cutscene.CurrentScene != null) return true;
        if ( NarrativeSceneHandler.GetIsActive() ) return true;
        return false;
    }

    /// <summary>
    /// Returns exactly the value of IsTrialModeBaseGame.
    /// </summary>
    public bool IsTrialModeEffective { get { if (IsTrialModeBaseGame) return true; else return false; } }

    public static void ProcessSelfChecking() {
    }

    #region Multi-stage init

    /// <summary>
    /// Counts the entries still in GameImage.LoadingGameImages.
    /// </summary>
    public int RemainingItems { get { return GameImage.LoadingGameImages.Count; } }
    #endregion

    #region Multi-thread interop
    /// <summary>
    /// True when called from any thread other than the one stored in MainThread, so callers can
    /// tell that they are off the main thread.
    /// </summary>
    public bool InvokeRequired { get { return MainThread != Thread.CurrentThread; } }
    public void ProcessProducerConsumerQueue() {
    }
    #endregion

    /// <summary>
    /// If the calculation flag is unset, the stored value is set to true before it is returned;
    /// otherwise the stored field is returned as it is.
    /// </summary>
    public bool PlatformSupportsInGameResolutionChanges {
        get {
            if ( !this.haveCalculated_platformSupportsInGameResolutionChanges ) {
                this.platformSupportsInGameResolutionChanges = true;
            }
            return this.platformSupportsInGameResolutionChanges;
        }
    }

    /// <summary>
    /// Loads an animation whose frames are files named 1, 2, 3 … under Images/FolderName. The frame
    /// count comes from the number of .png files in that folder, not from their names. For example,
    /// three PNGs make the method request Images/Walk/1, Images/Walk/2 and Images/Walk/3. A missing
    /// folder leaves the list empty.
    /// </summary>
    public void FillAnimationList( List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode ) {
        // A list that already has entries is left alone, so calling this again does not add a
        // second copy of the frames.
        if ( ImageList.Count > 0 ) return; //this should never happen, but just in case!
        string dir = "Images/" + FolderName;
        string fulldir = Configuration.CurrentDirectory + dir;
        if ( !Directory.Exists( fulldir ) ) return;
        var files = Directory.GetFiles( fulldir, "*.png" );
        GameImage Image;
        // Numbering starts at 1 and must be contiguous. The lookup names carry no extension, and
        // each frame goes through the shared LoadImageRaw cache.
        for ( int i = 1; i <= files.Length; i++) {
            Image = Instance.LoadImageRaw( dir + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false );
            ImageList.Add( Image );
        }
    }

    /// <summary>
    /// Same frame loading as FillAnimationList, but FolderName is taken relative to
    /// Configuration.CurrentDirectory without the Images/ prefix, so the caller supplies the full
    /// relative folder.
    /// </summary>
    public void FillAnimationListRaw( List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode ) {
        if ( ImageList.Count > 0 ) return; //this should never happen, but just in case!
        string fulldir = Configuration.CurrentDirectory + FolderName;
        if ( !Directory.Exists( fulldir ) ) return;
        var files = Directory.GetFiles( fulldir, "*.png" );
        GameImage Image;
        for ( int i = 1; i <= files.Length; i++) {
            Image = Instance.LoadImageRaw( FolderName + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false );
            ImageList.Add( Image );
        }
    }

    #region Cached Image Load methods
    /// <summary>
    /// These overloads only fill in defaults. Expansion is None, and LoadImmediately and
    /// ShouldLoadEvenOnServer are false unless the caller passes them, before the call reaches the
    /// full overload below.
    /// </summary>
    public GameImage LoadImage( string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately ) {
        return this.LoadImage( ImageName, DesiredImageSize, Compression, WrapMode, Expansion.None, LoadImmediately, false );
    }
    public GameImage LoadImage( string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately, bool ShouldLoadEvenOnServer) {
        return this.LoadImage(ImageName, DesiredImageSize, Compression, WrapMode, Expansion.None, LoadImmediately, ShouldLoadEvenOnServer);
    }
    public GameImage LoadImage( string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode ) {
        return this.LoadImage( ImageName, DesiredImageSize, Compression, WrapMode, Expansion.None, false, false );
    }
    public GameImage LoadImage( string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, Expansion ExpansionNumber ) {
        return this.LoadImage( ImageName, DesiredImageSize, Compression, WrapMode, ExpansionNumber, false, false );
    }
    public GameImage LoadImage(string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, Expansion ExpansionNumber, bool ShouldLoadEvenOnServer) {
        return this.LoadImage(ImageName, DesiredImageSize, Compression, WrapMode, ExpansionNumber, false, ShouldLoadEvenOnServer);
    }
    /// <summary>
    /// Builds the lookup name from the expansion and image name. For example, ImageName "UI/Icon"
    /// with an expansion whose value is 2 becomes "Expansions/2/Images/UI/Icon". With
    /// Expansion.None it stays "Images/UI/Icon".
    /// </summary>
    public GameImage LoadImage( string ImageName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, Expansion ExpansionNumber, bool LoadImmediately, bool ShouldLoadEvenOnServer ) {
        string path = "Images/";
        if ( ExpansionNumber != Expansion.None )
            path = "Expansions/" + (int)ExpansionNumber + "/" + path;
        string lookupName = path + ImageName;

        return this.LoadImageRaw( lookupName, DesiredImageSize, LoadImmediately, Compression, WrapMode, ShouldLoadEvenOnServer );
    }

    /// <summary>
    /// Returns the cached GameImage for this name and wrap mode, or creates and registers one. A
    /// cache hit returns the existing image unchanged, so the size, compression and immediacy of
    /// the first request win for later callers.
    /// </summary>
    public GameImage LoadImageRaw( string TextureLookupName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode, bool ShouldLoadEvenOnServer ) {
        // Collapses a doubled prefix that appears when a caller already passes a name starting
        // with Images/. "Images/Images/X" becomes "Images/X", and an expansion path such as
        // "Expansions/2/Images/Images/X" is collapsed the same way.
        if (TextureLookupName.Contains("Images/Images")) TextureLookupName = TextureLookupName.Replace("Images/Images", "Images");
        // Clamp images and all other wrap modes are cached separately, so the same name requested
        // with both modes yields two distinct GameImage objects.
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) )
                return GameImage.GameImagesClamp[TextureLookupName];
        } else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) )
                return GameImage.GameImagesRepeat[TextureLookupName];
        }

        GameImage Image = new GameImage( TextureLookupName, true, Compression, WrapMode, ShouldLoadEvenOnServer, LoadImmediately );
        Image.IsHighPriorityLoad = false; //don't ever try to use this for the title screen! it doesn't actually get started up in time!
        Image.DesiredImageSize = DesiredImageSize;
        // The image is registered under the normalized name, so later requests for either spelling
        // hit this entry. Every wrap mode other than Clamp is stored in the Repeat dictionary.
        if ( WrapMode == TextureWrapMode.Clamp )
            GameImage.GameImagesClamp[TextureLookupName] = Image;
        else
            GameImage.GameImagesRepeat[TextureLookupName] = Image;
        return Image;
    }

    /// <summary>
    /// Returns null for a missing image or one whose texture is not ready. A non-positive sprite
    /// size gets one repair attempt; if the size is still non-positive afterwards, the result is
    /// null.
    /// </summary>
    public SpriteObjectList GetSpriteListForImage(IGameImage Img) {
        if (Img == null || !Img.IsTextureReady) return null;
        if ( Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0 ) {
            Img.TryToRepairMissingTexture();
            if ( Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0 )
                return null;
        }
        // Matches are exact width-then-height pairs, so orientation matters. 64x96 returns
        // sn64x96, but 96x64 has no case and falls through. Supporting a new size needs both a
        // sprite-list field and a case here.
        switch (Img.SpriteWidth) {
            case 2: if ( Img.SpriteHeight == 2 ) return this.sn2x2; break;
            case 4: switch ( Img.SpriteHeight ) {
                case 4: return this.sn4x4;
                case 128: return this.sn4x128;
            } break;
            case 8: if ( Img.SpriteHeight == 8 ) return this.sn8x8; break;
            case 10: if ( Img.SpriteHeight == 16 ) return this.sn10x16; break;
            case 12: if ( Img.SpriteHeight == 12 ) return this.sn12x12; break;
            case 16: switch ( Img.SpriteHeight ) {
                case 16: return this.sn16x16;
                case 32: return this.sn16x32;
            } break;
            case 18: if ( Img.SpriteHeight == 16 ) return this.sn18x16; break;
            case 22: if ( Img.SpriteHeight == 22 ) return this.sn22x22; break;
            case 24: if ( Img.SpriteHeight == 24 ) return this.sn24x24; break;
            case 32: switch ( Img.SpriteHeight ) {
                case 16: return this.sn32x16;
                case 32: return this.sn32x32;
                case 64: return this.sn32x64;
                case 128: return this.sn32x128;
            } break;
            case 48: if ( Img.SpriteHeight == 48 ) return this.sn48x48; break;
            case 54: if ( Img.SpriteHeight == 54 ) return this.sn54x54; break;
            case 64: switch ( Img.SpriteHeight ) {
                case 8: return this.sn64x8;
                case 32: return this.sn64x32;
                case 64: return this.sn64x64;
                case 96: return this.sn64x96;
                case 128: return this.sn64x128;
                case 256: return this.sn64x256;
                case 512: return this.sn64x512;
            } break;
            case 84: if ( Img.SpriteHeight == 84 ) return this.sn84x84; break;
            case 96: if ( Img.SpriteHeight == 96 ) return this.sn96x96; break;
            case 112: if ( Img.SpriteHeight == 112 ) return this.sn112x112; break;
            case 128: switch ( Img.SpriteHeight ) {
                case 4: return this.sn128x4;
                case 16: return this.sn128x16;
                case 32: return this.sn128x32;
                case 64: return this.sn128x64;
                case 72: return this.sn128x72;
                case 96: return this.sn128x96;
                case 128: return this.sn128x128;
                case 256: return this.sn128x256;
                case 512: return this.sn128x512;
                case 768: return this.sn128x768;
            } break;
            case 146: if ( Img.SpriteHeight == 146 ) return this.sn146x146; break;
            case 180: if ( Img.SpriteHeight == 180 ) return this.sn180x180; break;
            case 200: if ( Img.SpriteHeight == 200 ) return this.sn200x200; break;
            case 256: switch ( Img.SpriteHeight ) {
                case 32: return this.sn256x32;
                case 64: return this.sn256x64;
                case 96: return this.sn256x96;
                case 128: return this.sn256x128;
                case 256: return this.sn256x256;
                case 300: return this.sn256x300;
                case 512: return this.sn256x512;
                case 768: return this.sn256x768;
                case 1024: return this.sn256x1024;
            } break;
            case 280: if ( Img.SpriteHeight == 280 ) return this.sn280x280; break;
            case 300: switch ( Img.SpriteHeight ) {
                case 128: return this.sn300x128;
                case 300: return this.sn300x300;
            } break;
            case 384: switch ( Img.SpriteHeight ) {
                case 128: return this.sn384x128;
                case 384: return this.sn384x384;
            } break;
            case 400: switch ( Img.SpriteHeight ) {
                case 128: return this.sn400x128;
                case 300: return this.sn400x300;
                case 400: return this.sn400x400;
            } break;
            case 500: if ( Img.SpriteHeight == 300 ) return this.sn500x300; break;
            case 512: switch ( Img.SpriteHeight ) {
                case 16: return this.sn512x16;
                case 32: return this.sn512x32;
                case 64: return this.sn512x64;
                case 128: return this.sn512x128;
                case 256: return this.sn512x256;
                case 512: return this.sn512x512;
                case 768: return this.sn512x768;
                case 1024: return this.sn512x1024;
            } break;
            case 550: if ( Img.SpriteHeight == 300 ) return this.sn550x300; break;
            case 600: switch ( Img.SpriteHeight ) {
                case 32: return this.sn600x32;
                case 300: return this.sn600x300;
            } break;
            case 640: if ( Img.SpriteHeight == 640 ) return this.sn640x640; break;
            case 664: if ( Img.SpriteHeight == 1024 ) return this.sn664x1024; break;
            case 700: if ( Img.SpriteHeight == 300 ) return this.sn700x300; break;
            case 768: switch ( Img.SpriteHeight ) {
                case 128: return this.sn768x128;
                case 180: return this.sn768x180;
                case 256: return this.sn768x256;
                case 384: return this.sn768x384;
                case 512: return this.sn768x512;
                case 768: return this.sn768x768;
                case 1280: return this.sn768x1280;
            } break;
            case 960: if ( Img.SpriteHeight == 1080 ) return this.sn960x1080; break;
            case 1024: switch ( Img.SpriteHeight ) {
                case 32: return this.sn1024x32;
                case 64: return this.sn1024x64;
                case 256: return this.sn1024x256;
                case 512: return this.sn1024x512;
                case 768: return this.sn1024x768;
                case 1024: return this.sn1024x1024;
            } break;
            case 1100: if ( Img.SpriteHeight == 512 ) return this.sn1100x512; break;
            case 1200: if ( Img.SpriteHeight == 1200 ) return this.sn1200x1200; break;
            case 1280: if ( Img.SpriteHeight == 1280 ) return this.sn1280x1280; break;
            case 1284: if ( Img.SpriteHeight == 1284 ) return this.sn1284x1284; break;
            case 1440: switch ( Img.SpriteHeight ) {
                case 16: return this.sn1440x16;
                case 900: return this.sn1440x900;
            } break;
            case 1536: if ( Img.SpriteHeight == 1536 ) return this.sn1536x1536; break;
            case 1600: switch ( Img.SpriteHeight ) {
                case 16: return this.sn1600x16;
                case 1600: return this.sn1600x1600;
            } break;
            case 1920: switch ( Img.SpriteHeight ) {
                case 256: return this.sn1920x256;
                case 1080: return this.sn1920x1080;
                case 1280: return this.sn1920x1280;
            } break;
            case 2048: switch ( Img.SpriteHeight ) {
                case 1024: return this.sn2048x1024;
                case 2048: return this.sn2048x2048;
            } break;
            case 3072: if ( Img.SpriteHeight == 3072 ) return this.sn3072x3072; break;
            case 3152: switch ( Img.SpriteHeight ) {
                case 1280: return this.sn3152x1280;
                case 3152: return this.sn3152x3152;
            } break;
            case 4096: if ( Img.SpriteHeight == 2400 ) return this.sn4096x2400; break;
        }
        // Any size without a case is logged and written to DebugText, and the caller gets null.
        ZenmevelDebugging.ZenmevelDebugLog("Cannot Get Sprite for texture '" + Img.ImageDisplayName + "' because No standard image size " + Img.SpriteWidth + "x" + Img.SpriteHeight + "!", Verbosity.Displayed);
        Instance.DebugText = "No standard image size " + Img.SpriteWidth + "x" + Img.SpriteHeight + "!";
        return null;
    }
    /// <summary>
    /// A null list from GetSpriteListForImage passes through as null; otherwise the next sprite
    /// object is taken from the shared list for that size.
    /// </summary>
    public SpriteObject GetSpriteForImage(IGameImage Img) {
        SpriteObjectList sol = this.GetSpriteListForImage( Img );
        if (sol == null) return null;
        return sol.GetNextSpriteObject();
    }
    #endregion

    #region Launch And closing events
    /// <summary>
    /// Settings are saved only if they exist. An ironman autosave is written only outside the
    /// GameStart state, for an ironman world, when developer mode is off. Steam shutdown runs after
    /// both saves.
    /// </summary>
    public void PreQuitHandling() {
        if ( Game.Instance.GameSettings != null )
            Game.Instance.GameSettings.SaveToDisk();

        if ( Game.Instance.RunStatus != RunStatus.GameStart && World.Instance.IsIronman && !Game.Instance.IsDeveloperMode ) {
            SaveGameWindow.Instance.DoSave( World.Instance.AutosaveIronmanName, false, true );
        }

        SteamworksController.Shutdown();
    }

    /// <summary>
    /// On editor and web-player platforms only the pre-quit work runs and Application.Quit is
    /// skipped; every other platform quits after it.
    /// </summary>
    public void ForceClose() {
        this.PreQuitHandling();
        switch ( Configuration.GetApplicationPlatform() ) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                break;
            default:
                Application.Quit();
                break;
        }
    }
    #endregion

    #region Updating

    #region Checking for and downloading updates
    /// <summary>
    /// Missing settings do not block the check; only an explicit opt-out, a recorded pthread error
    /// or a check already in progress does. The coroutine runs on the MonoBehaviour the caller
    /// passes in.
    /// </summary>
    public void CheckForUpdates( MonoBehaviour Behavior ) {
        if ( GameSettings != null && !GameSettings.AutomaticallyCheckForUpdates )
            return;
        if ( HasHadPThreadError )
            return;

        if ( !isCheckingForUpdate ) Behavior.StartCoroutine( CheckForUpdatesInner() );
    }

    /// <summary>
    /// Both lists are cleared first, so unreadable or empty XML leaves them empty. Setting
    /// XmlResolver to null stops the document from resolving external resources while it loads.
    /// </summary>
    void ParseUpdatesIntoList( string Data ) {
        OfficialUpdates.Clear();
        BetaUpdates.Clear();

        XmlDocument XMLDoc = null;
        XmlElement RootElement = null;
        //Set up the document
        try {
            using ( StringReader reader = new StringReader( Data ) ) {
                XMLDoc = new XmlDocument();
                XMLDoc.XmlResolver = null;
                XMLDoc.Load( reader );
                RootElement = XMLDoc.DocumentElement;
            }
        } catch { //need a specific type of error here potentially, I think a blank file might file the above without exception
            return;
        }

        if ( RootElement == null ) return;

        // The current game version, as an integer, is the baseline that every feed entry must
        // exceed to be kept.
        int CurrVersionNumber = Configuration.GetIntForGameVersion( _GameVersion );
        int CurrOfficialVersionNumber = CurrVersionNumber;
        int CurrBetaVersionNumber = CurrVersionNumber;

        int VersionNumber;
        bool isBeta = false;
        //now read in each node
        foreach ( XmlNode doc in RootElement.GetElementsByTagName( "update" ) ) {
            try {
                // Only the first two fields are used. An entry without a '|' or with a non-numeric
                // version throws and is skipped by the empty catch.
                string[] ary = doc.InnerText.Split( '|' );
                isBeta = ary[0].StartsWith( "B" );
                // Replace removes every B in the field, not just the leading one, before the
                // number is parsed.
                VersionNumber = Convert.ToInt32( ary[0].Replace( "B", "" ) );

                if ( VersionNumber > CurrVersionNumber ) {
                    if ( isBeta ) {
                        // A beta is compared only against the highest official version seen so
                        // far. The feed order therefore matters: a beta listed before a newer
                        // official entry is still kept.
                        if ( VersionNumber < CurrOfficialVersionNumber ) continue;
                        if ( VersionNumber > CurrBetaVersionNumber ) CurrBetaVersionNumber = VersionNumber;
                        BetaUpdates.Add( VersionData.Create( VersionNumber, ary[1] ) );
                    } else {
                        if ( VersionNumber > CurrOfficialVersionNumber ) CurrOfficialVersionNumber = VersionNumber;
                        OfficialUpdates.Add( VersionData.Create( VersionNumber, ary[1] ) );
                    }
                }
            } catch { } //Just skip if something failed
        }
    }

    /// <summary>
    /// Chooses the updater executable, its arguments and its launch mode for the running platform,
    /// then ensures the local updates cache folder exists. Download and launch steps check
    /// UpdaterFile and UpdateCacheFolder, so this must run before them.
    /// </summary>
    public void SetUpdaterVariables() {
        string ZenmevelUpdaterCheckLocation = "";

        if ( Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsPlayer || //Windows
            Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsEditor ) {
            ZenmevelUpdaterCheckLocation = Configuration.CurrentBaseDirectory;
            this.UpdaterFile = ZenmevelUpdaterCheckLocation + "UDA/ZenmevelUpdater.exe";
            this.UpdaterArguments = "";
            this.UpdaterNoShell = false;
        } else if ( Configuration.GetApplicationPlatform() == RuntimePlatform.LinuxPlayer ) { //Linux
            ZenmevelUpdaterCheckLocation = Configuration.CurrentBaseDirectory;
            // On Linux, the updater binary is picked by whether the game's own command line
            // contains ".x86_64".
            if ( Environment.CommandLine.Contains( ".x86_64" ) )
                this.UpdaterFile = ZenmevelUpdaterCheckLocation + "UDA/ZenmevelUpdater_Linux.x86_64";
            else
                this.UpdaterFile = ZenmevelUpdaterCheckLocation + "UDA/ZenmevelUpdater_Linux.x86";
            this.UpdaterArguments = "";
            this.UpdaterNoShell = false;
        } else {
            ZenmevelUpdaterCheckLocation = Configuration.CurrentBaseDirectory;
            // The fallback launches the updater app through the macOS open command: -a names the
            // application and -n starts a new instance. This branch sets UpdaterNoShell, so it
            // runs without the shell.
            this.UpdaterFile = "open";
            this.UpdaterArguments = "-a '" + ZenmevelUpdaterCheckLocation + "UDA/ZenmevelUpdater.app' -n";
            this.UpdaterNoShell = true;
        }

        // An empty updater path shows an error popup instead of creating the cache folder.
        if ( this.UpdaterFile == "" ) {
            Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "Err_NoUpdater" ) );
        } else {
            UpdateCacheFolder = Configuration.GetLocalApplicationDataFolder() + "updates/";
            if ( !Directory.Exists( UpdateCacheFolder ) ) 
                Directory.CreateDirectory( UpdateCacheFolder );
        }
    }

    /// <summary>
    /// Official updates are preferred; betas are queued only when there are no official updates.
    /// Either list is sorted by ascending version so the oldest update downloads first.
    /// </summary>
    public void StartUpdateProcess() {
        SetUpdaterVariables();

        // Clearing the cancel flag lets StartDownloadingNextUpdate proceed again after an earlier
        // cancel.
        HasCanceledUpdate = false;
        //Sort through the list of updates and pick which ones we want
        UpdatesToDownload.Clear();
        if ( Game.Instance.OfficialUpdates.Count > 0 ) {
            Game.Instance.OfficialUpdates.Sort( ( v1, v2 ) => v1.VersionNumber.CompareTo( v2.VersionNumber ) );
            foreach ( VersionData vData in Game.Instance.OfficialUpdates ) {
                UpdatesToDownload.Add( vData );
            }
        } else if ( Game.Instance.BetaUpdates.Count > 0 ) {
            Game.Instance.BetaUpdates.Sort( ( v1, v2 ) => v1.VersionNumber.CompareTo( v2.VersionNumber ) );
            foreach ( VersionData vData in Game.Instance.BetaUpdates ) {
                UpdatesToDownload.Add( vData );
            }
        }

        //Cleanup and Remove any files left from pre-existing updates we may have canceled
        string[] files = System.IO.Directory.GetFiles( UpdateCacheFolder );
        // Only files directly inside the cache folder are deleted; subfolders are left in place.
        foreach ( string file in files )
            System.IO.File.Delete( file );
    }


    /// <summary>
    /// Does nothing if the updater or cache folder is unset or the update was canceled. While
    /// updates remain queued, it starts a download coroutine on MainCameraLogic.
    /// </summary>
    public void StartDownloadingNextUpdate() {
        if ( UpdaterFile == "" || UpdateCacheFolder == "" || HasCanceledUpdate ) return;
        if ( UpdatesToDownload.Count > 0 ) {
            // A non-null UpdateWWW is treated as a download in flight, so a second download is not
            // started.
            if ( UpdateWWW != null ) return;
            if ( HasHadPThreadError ) {
                ZenmevelGUIManager.Instance.AddLocalMessage( "Could not download update because of pthread_getschedparam error!  Advice: save your game and restart the program asap.", ColorMath.LightRed );
                return;
            }
            MainCameraLogic.Instance.StartCoroutine( StartDownloadingNextUpdateInner() );

        } else if ( DownloadedUpdates.Count > 0 ) {
            // When nothing is queued but downloads exist, it writes their versions in ascending
            // order, separated by spaces (for example "1003 1005"), to updatelist.txt and then
            // runs the updater.
            if ( UpdateWWW != null ) return;

            //Write the download list to disk
            DownloadedUpdates.Sort( ( v1, v2 ) => v1.VersionNumber.CompareTo( v2.VersionNumber ) );
            bool first = true;
            // The false argument overwrites any existing list instead of appending to it.
            using ( StreamWriter sw = new StreamWriter( UpdateCacheFolder + "updatelist.txt", false ) ) {
                foreach ( VersionData vData in DownloadedUpdates ) {
                    if ( first ) first = false;
                    else sw.Write( " " );
                    sw.Write( vData.VersionNumber.ToString() );
                }
                sw.Close();
            }
            // Clearing the list stops a later call from rewriting the file and relaunching the
            // updater.
            DownloadedUpdates.Clear();

            //Launch the external updater
            this.RunExternalUpdater( false );
        }
    }
    /// <summary>
    /// The updater runs at most once per session unless ForceRun is set. The flag is set before the
    /// attempt, so a failed launch is not retried without ForceRun. A successful launch closes the
    /// game.
    /// </summary>
    public void RunExternalUpdater( bool ForceRun ) {
        if ( !ForceRun ) { if ( this.hasExternalBeenRun ) return; }
        this.hasExternalBeenRun = true;
        // The no-shell path passes UpdaterArguments, and a failure shows a popup naming the file
        // and arguments.
        if ( UpdaterNoShell ) {
            try {
                System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( UpdaterFile, UpdaterArguments ) { UseShellExecute = false } );

                Game.Instance.ForceClose();
            } catch {
                Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "UpdatePackageFailed1" ) + UpdaterFile + UpdaterArguments + "\n\n" + Language.Current.GetValue( "UpdatePackageFailed2" ) );
            }
        } else {
            // The shell path starts the updater from its own folder without UpdaterArguments, and
            // logs the exception if the launch fails.
            try {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName( UpdaterFile );
                p.StartInfo.FileName = UpdaterFile;
                p.Start();

                Game.Instance.ForceClose();
            } catch ( System.Exception ex ) {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( ex.ToString(), Verbosity.Displayed );
            }
        }
    }
    #endregion
    #endregion


    #region Multi-stage init
    /// <summary>
    /// HasStartedInit is set only after the GameInit multi-stage process has been started.
    /// </summary>
    public void InitializeGame() {
        StartMultiStageProcess(MultiStageProcessType.GameInit);
        HasStartedInit = true;
    }
    #endregion

    /// <summary>
    /// Collects garbage, then allocates MegabytesToAllocate × MIN_WIDTH byte arrays of MIN_WIDTH
    /// bytes each. The total is MegabytesToAllocate × MIN_WIDTH² bytes. The arrays are dropped at
    /// once and collected again.
    /// </summary>
    public void StretchTheGC( int MegabytesToAllocate ) {
        System.GC.Collect();
        object[] megabytes = new object[MIN_WIDTH * MegabytesToAllocate];
        for ( int i = 0; i < megabytes.Length; i++ )
            megabytes[i] = new byte[MIN_WIDTH];
        megabytes = null;
        System.GC.Collect();
    }

}
