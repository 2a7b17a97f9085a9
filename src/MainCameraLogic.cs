/*
 * Connects Unity's camera lifecycle callbacks to the shared Game singleton for startup, per-frame
 * updates, rendering, GUI drawing and error logging. Start and OnEnable register
 * LogWrittenFromUnity as the engine log handler, and engine messages and caught exceptions both
 * pass through LogWritten into error files. StartInternal is reached only through
 * Proxy_StartInternal and runs once, guarded by HasStarted, before OnGUI, OnPostRender or
 * ActuallyRender do any work. Focus is tracked through shared Game counters: Update calls
 * ActuallyRender, which counts updates since the last OnPostRender, and OnPostRender resets that
 * count and marks the application focused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MainCameraLogic : MonoBehaviour
{
    /// <summary>
    /// Set by StartInternal before its initialization runs, and checked there, in OnGUI,
    /// OnPostRender and ActuallyRender, so none of them does real work before startup.
    /// </summary>
    public static bool HasStarted = false;
    /// <summary>
    /// Assigned in Start and again in StartInternal, so it points at whichever component ran either
    /// of them last.
    /// </summary>
    public static MainCameraLogic Instance = null;

    /// <summary>
    /// Log texts already passed on by LogWrittenFromUnity. Outside the editors a text found here is
    /// dropped. Entries are only added, so each distinct message stays here for the rest of the
    /// run.
    /// </summary>
    private readonly List<string> errorMessagesReceivedFromUnityDuringThisExecution = new List<string>();
    /// <summary>
    /// Records that AlertAndClose has been called once, so the next call exits instead.
    /// </summary>
    private static bool hasAlerted = false;
    /// <summary>
    /// When true, StartInternal does nothing and OnGUI returns before drawing.
    /// </summary>
    public bool HasHadError = false;


    /// <summary>
    /// Registers the log handler first so that errors from the logo loads below are already
    /// captured. runInBackground keeps Update running while the window is unfocused.
    /// </summary>
    private void Start()
    {
        Instance = this;
        RegisterLogCallback();
        Application.runInBackground = true;
        Game.gameLogo = Game.Instance.LoadImage("Logo", 512, CompressionType.None, TextureWrapMode.Clamp, true, true);
        Game.zenmevelLogo = Game.Instance.LoadImage("ZenmevelLogo", 512, CompressionType.None, TextureWrapMode.Clamp, true, true);
    }

    /// <summary>
    /// Initializes Steamworks and registers the log handler again. Unity keeps a single handler for
    /// this callback, so repeated registration replaces it rather than adding a second one.
    /// </summary>
    private void OnEnable()
    {
        SteamworksController.Initialize();
        RegisterLogCallback();
    }

    /// <summary>
    /// NOTE: This seems to be able to go missing sometimes, even though IMO it should always be an OnEnable.
    /// So, we have an alternate callback, Proxy_RegisterLogCallback, which we will call via javascript via the 
    /// unitypost.html
    /// </summary>
    private void RegisterLogCallback()
    {
        Application.RegisterLogCallback(new Application.LogCallback(LogWrittenFromUnity));
    }

    /// <summary>
    /// Public entry point so the registration can be requested from outside this component.
    /// </summary>
    public void Proxy_RegisterLogCallback()
    {
        RegisterLogCallback();
    }

    /// <summary>
    /// Public wrapper, because StartInternal itself is private.
    /// </summary>
    public void Proxy_StartInternal()
    {
        StartInternal();
    }

    /// <summary>
    /// One-time initialization: logs hardware details, builds the sprite lists, shaders, sound
    /// objects and camera settings, then loads critical data. It must finish before OnGUI or
    /// rendering will do anything.
    /// </summary>
    private void StartInternal()
    {
        // A second call through Proxy_StartInternal returns here, so the setup below runs at most
        // once.
        if (HasStarted || HasHadError)
            return;
        // Logged as LogType.Log, so the handler records the text, but LogWritten writes no error
        // file for it.
        Debug.Log(
              "graphicsShaderLevel:" + SystemInfo.graphicsShaderLevel
            + "\ngraphicsDeviceID:" + SystemInfo.graphicsDeviceID
            + "\ngraphicsDeviceName:" + SystemInfo.graphicsDeviceName
            + "\ngraphicsDeviceVendor:" + SystemInfo.graphicsDeviceVendor
            + "\ngraphicsDeviceVendorID:" + SystemInfo.graphicsDeviceVendorID
            + "\ngraphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion
            + "\ngraphicsMemorySize:" + SystemInfo.graphicsMemorySize
            + "\ngraphicsPixelFillrate:" + SystemInfo.graphicsPixelFillrate
            + "\noperatingSystem:" + SystemInfo.operatingSystem
            + "\nprocessorCount:" + SystemInfo.processorCount
            + "\nprocessorType:" + SystemInfo.processorType
            + "\nsupportsImageEffects:" + SystemInfo.supportsImageEffects
            + "\nsupportsRenderTextures:" + SystemInfo.supportsRenderTextures
            + "\nsupportsShadows:" + SystemInfo.supportsShadows
            + "\nsupportsVertexPrograms:" + SystemInfo.supportsVertexPrograms
            + "\nsystemMemorySize:" + SystemInfo.systemMemorySize            
        );
        Instance = this;
        // Set before the try block, so HasStarted stays true and nothing is retried even if the
        // setup below throws partway through.
        HasStarted = true;
        try
        {
            Game.Instance.DoFirstFixedUpdateInitialization();
            // Each list gets a width, half that width, a height and half that height, e.g. 64, 32,
            // 128, 64.
            Game.Instance.sn2x2 = new SpriteObjectList(2, 1, 2, 1);
			Game.Instance.sn4x4 = new SpriteObjectList(4, 2, 4, 2);
			Game.Instance.sn4x128 = new SpriteObjectList(4, 2, 128, 64);
			Game.Instance.sn8x8 = new SpriteObjectList(8, 4, 8, 4);
			Game.Instance.sn10x16 = new SpriteObjectList(10, 5, 16, 8);
			Game.Instance.sn16x16 = new SpriteObjectList(16, 8, 16, 8);
			Game.Instance.sn16x32 = new SpriteObjectList(16, 8, 32, 16);
			Game.Instance.sn24x24 = new SpriteObjectList(24, 12, 24, 12);
			Game.Instance.sn32x16 = new SpriteObjectList(32, 16, 16, 8);
			Game.Instance.sn32x32 = new SpriteObjectList(32, 16, 32, 16);
			Game.Instance.sn32x64 = new SpriteObjectList(32, 16, 64, 32);
			Game.Instance.sn32x128 = new SpriteObjectList(32, 16, 128, 64);
			Game.Instance.sn48x48 = new SpriteObjectList(48, 24, 48, 24);
			Game.Instance.sn54x54 = new SpriteObjectList(54, 27, 54, 27);
			Game.Instance.sn84x84 = new SpriteObjectList(84, 42, 84, 42);
			Game.Instance.sn64x8 = new SpriteObjectList(64, 32, 8, 4);
			Game.Instance.sn64x32 = new SpriteObjectList(64, 32, 32, 16);
			Game.Instance.sn64x64 = new SpriteObjectList(64, 32, 64, 32);
			Game.Instance.sn64x96 = new SpriteObjectList(64, 32, 96, 48);
			Game.Instance.sn64x128 = new SpriteObjectList(64, 32, 128, 64);
			Game.Instance.sn64x256 = new SpriteObjectList(64, 32, 256, 128);
			Game.Instance.sn64x512 = new SpriteObjectList(64, 32, 512, 256);
			Game.Instance.sn96x96 = new SpriteObjectList(96, 48, 96, 48);
			Game.Instance.sn112x112 = new SpriteObjectList(112, 56, 112, 56);
			Game.Instance.sn128x4 = new SpriteObjectList(128, 64, 4, 2);
			Game.Instance.sn128x16 = new SpriteObjectList(128, 64, 16, 8);
			Game.Instance.sn128x32 = new SpriteObjectList(128, 64, 32, 16);
			Game.Instance.sn128x64 = new SpriteObjectList(128, 64, 64, 32);
			Game.Instance.sn128x72 = new SpriteObjectList(128, 64, 72, 36);
			Game.Instance.sn128x96 = new SpriteObjectList(128, 64, 96, 48);
			Game.Instance.sn128x128 = new SpriteObjectList(128, 64, 128, 64);
			Game.Instance.sn128x256 = new SpriteObjectList(128, 64, 256, 128);
			Game.Instance.sn128x512 = new SpriteObjectList(128, 64, 512, 256);
			Game.Instance.sn128x768 = new SpriteObjectList(128, 64, 768, 384);
			Game.Instance.sn146x146 = new SpriteObjectList(146, 73, 146, 73);
			Game.Instance.sn180x180 = new SpriteObjectList(180, 90, 180, 90);
			Game.Instance.sn192x96 = new SpriteObjectList(192, 96, 96, 48);
			Game.Instance.sn200x200 = new SpriteObjectList(200, 100, 200, 100);
			Game.Instance.sn256x32 = new SpriteObjectList(256, 128, 32, 16);
			Game.Instance.sn256x64 = new SpriteObjectList(256, 128, 64, 32);
			Game.Instance.sn256x96 = new SpriteObjectList(256, 128, 96, 48);
			Game.Instance.sn256x128 = new SpriteObjectList(256, 128, 128, 64);
			Game.Instance.sn256x256 = new SpriteObjectList(256, 128, 256, 128);
			Game.Instance.sn256x300 = new SpriteObjectList(256, 128, 300, 150);
			Game.Instance.sn256x512 = new SpriteObjectList(256, 128, 512, 256);
			Game.Instance.sn256x1024 = new SpriteObjectList(256, 128, 1024, 512);
			Game.Instance.sn280x280 = new SpriteObjectList(280, 140, 280, 140);
			Game.Instance.sn300x128 = new SpriteObjectList(300, 150, 128, 64);
			Game.Instance.sn300x300 = new SpriteObjectList(300, 150, 300, 150);
			Game.Instance.sn400x128 = new SpriteObjectList(400, 200, 128, 64);
			Game.Instance.sn400x400 = new SpriteObjectList(400, 200, 400, 200);
			Game.Instance.sn512x16 = new SpriteObjectList(512, 256, 16, 8);
			Game.Instance.sn512x32 = new SpriteObjectList(512, 256, 32, 16);
			Game.Instance.sn512x64 = new SpriteObjectList(512, 256, 64, 32);
			Game.Instance.sn512x128 = new SpriteObjectList(512, 256, 128, 64);
			Game.Instance.sn512x256 = new SpriteObjectList(512, 256, 256, 128);
			Game.Instance.sn512x512 = new SpriteObjectList(512, 256, 512, 256);
			Game.Instance.sn512x768 = new SpriteObjectList(512, 256, 768, 384);
			Game.Instance.sn512x1024 = new SpriteObjectList(512, 256, 1024, 512);
			Game.Instance.sn664x1024 = new SpriteObjectList(664, 332, 1024, 512);
			Game.Instance.sn700x300 = new SpriteObjectList(700, 350, 300, 150);
			Game.Instance.sn1024x1024 = new SpriteObjectList(1024, 512, 1024, 512);
			Game.Instance.sn1024x768 = new SpriteObjectList(1024, 512, 768, 384);
			Game.Instance.sn1024x512 = new SpriteObjectList(1024, 512, 512, 256);
			Game.Instance.sn1024x256 = new SpriteObjectList(1024, 512, 256, 128);
			Game.Instance.sn1024x64 = new SpriteObjectList(1024, 512, 64, 32);
			Game.Instance.sn1024x32 = new SpriteObjectList(1024, 512, 32, 16);
			Game.Instance.sn1100x512 = new SpriteObjectList(1100, 550, 512, 256);
			Game.Instance.sn1200x1200 = new SpriteObjectList(1200, 600, 1200, 600);
			Game.Instance.sn1284x1284 = new SpriteObjectList(1284, 642, 1284, 642);
			Game.Instance.sn1440x900 = new SpriteObjectList(1440, 720, 900, 450);
			Game.Instance.sn1536x1536 = new SpriteObjectList(1536, 768, 1536, 768);
			Game.Instance.sn1920x256 = new SpriteObjectList(1920, 960, 256, 128);
			Game.Instance.sn1920x1080 = new SpriteObjectList(1920, 960, 1080, 540);
			Game.Instance.sn1920x1280 = new SpriteObjectList(1920, 960, 1280, 640);
			Game.Instance.sn1280x1280 = new SpriteObjectList(1280, 640, 1280, 640);
			Game.Instance.sn2048x2048 = new SpriteObjectList(2048, 1024, 2048, 1024);
			Game.Instance.sn2048x1024 = new SpriteObjectList(2048, 1024, 1024, 512);
			Game.Instance.sn3072x3072 = new SpriteObjectList(3072, 1536, 3072, 1536);
			Game.Instance.sn768x512 = new SpriteObjectList(768, 384, 512, 256);
			Game.Instance.sn768x384 = new SpriteObjectList(768, 384, 384, 192);
			Game.Instance.sn768x768 = new SpriteObjectList(768, 384, 768, 384);
			Game.Instance.sn256x768 = new SpriteObjectList(256, 128, 768, 384);
			Game.Instance.sn768x256 = new SpriteObjectList(768, 384, 256, 128);
			Game.Instance.sn384x128 = new SpriteObjectList(384, 192, 128, 64);
			Game.Instance.sn384x384 = new SpriteObjectList(384, 192, 384, 192);
			Game.Instance.sn768x180 = new SpriteObjectList(768, 384, 180, 90);
			Game.Instance.sn4096x2400 = new SpriteObjectList(4096, 2048, 2400, 1200);
			Game.Instance.sn768x1280 = new SpriteObjectList(768, 384, 1280, 640);
			Game.Instance.sn768x128 = new SpriteObjectList(768, 384, 128, 64);
			Game.Instance.sn640x640 = new SpriteObjectList(640, 320, 640, 320);
			Game.Instance.sn3152x1280 = new SpriteObjectList(3152, 1576, 1280, 640);
			Game.Instance.sn3152x3152 = new SpriteObjectList(3152, 1576, 3152, 1576);
			Game.Instance.sn400x300 = new SpriteObjectList(400, 200, 300, 150);
			Game.Instance.sn500x300 = new SpriteObjectList(500, 250, 300, 150);
			Game.Instance.sn550x300 = new SpriteObjectList(550, 275, 300, 150);
			Game.Instance.sn600x32 = new SpriteObjectList(600, 300, 32, 16);
			Game.Instance.sn600x300 = new SpriteObjectList(600, 300, 300, 150);
			Game.Instance.sn12x12 = new SpriteObjectList(12, 6, 12, 6);
			Game.Instance.sn18x16 = new SpriteObjectList(18, 9, 16, 8);
			Game.Instance.sn22x22 = new SpriteObjectList(22, 11, 22, 11);
			Game.Instance.sn1600x16 = new SpriteObjectList(1600, 800, 16, 8);
			Game.Instance.sn1600x1600 = new SpriteObjectList(1600, 800, 1600, 800);
			Game.Instance.sn1440x16 = new SpriteObjectList(1440, 720, 16, 8);
			Game.Instance.sn960x1080 = new SpriteObjectList(960, 480, 1080, 540);
			// Shader.Find returns null for a name that is not present in the build. A missing
			// shader therefore shows up later as a null field, not as an exception here.
			Game.Instance.ssNormal = Shader.Find("Sprite Shader Main");
			Game.Instance.ssAdditive = Shader.Find("Sprite Shader Additive");
            Game.Instance.ssPartialBlend = Shader.Find("Sprite Shader Partial Blend");
			Game.Instance.ssMultiplicative = Shader.Find("Sprite Shader Multiplicative");
			Game.Instance.ssInverseAdditive = Shader.Find("Sprite Shader Inverse Additive");
			Game.Instance.ssInverseAdditiveWithAlpha = Shader.Find("Sprite Shader Inverse Additive With Alpha");
			Game.Instance.ssInverseSubtractive = Shader.Find("Sprite Shader Inverse Subtractive");
			Game.Instance.ssExperimental = Shader.Find("Sprite Shader Experimental");
			Game.Instance.ssExperimentalCutoff = Shader.Find("Sprite Shader Experimental Cutoff");
			Game.Instance.ssHSV = Shader.Find("Sprite Shader HSV");
			Game.Instance.ssHSVAdditive = Shader.Find("Sprite Shader HSV Additive");


            //sound -- do this here to keep all thread-limited tasks on the main thread
            Game.Instance.musicObj = GameObject.Find("audio");
            // Each slot of the pre-sized soundObjs array gets its own clone of the "audio" object
            // found above.
            for (int i = 0; i < Game.Instance.soundObjs.Length; i++)
            {
                Game.Instance.soundObjs[i] = (GameObject)GameObject.Instantiate(Game.Instance.musicObj);
            }
            // The camera clears to solid black every frame before anything is drawn.
            Game.Instance.MainCameraCamera = this.gameObject.camera;
            Game.Instance.MainCameraCamera.backgroundColor = Color.black;
            Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.SolidColor;
        } catch ( Exception e )
        {
            // Passed with a Cause, so CameFromUnity is false: the report goes to
            // UnhandledErrors.txt and may notify players.
            this.LogWritten("StartInternal: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }


        // Outside the try block, so it still runs after a failed setup above.
        Game.Instance.LoadFirstCriticalData();
    }

    /// <summary>
    /// Outside the Windows and OSX editors, only the first occurrence of each exact text reaches
    /// LogWritten. In an editor every occurrence passes. For example, the same error string logged
    /// twice in a player build is handled once, and the second call returns at the Contains check.
    /// </summary>
    public void LogWrittenFromUnity(string LogString, string StackTrace, LogType Type)
    {
        if (Configuration.GetApplicationPlatform() != RuntimePlatform.WindowsEditor
            && Configuration.GetApplicationPlatform() != RuntimePlatform.OSXEditor)
        {
            if (this.errorMessagesReceivedFromUnityDuringThisExecution.Contains(LogString))
                return; //no need to take up time dealing with previously seen errors; only the first instance of each one will fire up this way
        }
        this.errorMessagesReceivedFromUnityDuringThisExecution.Add(LogString);
        // Marked as engine-originated, so it is written to ErrorsReportedByEngine.txt rather than
        // UnhandledErrors.txt.
        LogWritten(LogString, StackTrace, Type, null, true);
    }
    /// <summary>
    /// Overload for errors caught in game code. These are treated as not coming from the engine.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause)
    {
        LogWritten(LogString, StackTrace, Type, Cause, false);
    }
    /// <summary>
    /// Ignores Warning and Log entries. Every other LogType is formatted into a report, sent to the
    /// debug log and appended to an error file chosen by CameFromUnity.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause, bool CameFromUnity)
    {
        switch (Type)
        {
            case LogType.Warning:
            case LogType.Log:
                break;
            default:
                // The first pthread_getschedparam error gets diagnostic counts appended and shows
                // an in-game warning. Every later one returns before any report or file write.
                if (LogString.Contains("pthread_getschedparam"))
                {
                    if (!Game.HasHadPThreadError)
                    {
                        // Counts are formatted with "#,##0", so 1234567 prints as "1,234,567".
                        // Each bracketed value is the matching Errors counter for that kind of
                        // loader.
                        LogString += " (audioObjects: " + Game.Instance.audioObjects.Count
                                + ", inProgressWWWs: " + Game.Instance.inProgressWWWCount
                                + ", GC.GetTotalMemory: " + System.GC.GetTotalMemory(false).ToString("#,##0")
                                + ", LoadedTextureWWWs: " + GameImage.LoadedTextureWWWs.ToString("#,##0") + " [" + GameImage.LoadedTextureWWWErrors.ToString("#,##0") + "]"
                                + ", LoadedMusicWWWs: " + GameMusic.LoadedMusicWWWs.ToString("#,##0") + " [" + GameMusic.LoadedMusicWWWErrors.ToString("#,##0") + "]"
                                + ", LoadedAmbientWWWs: " + GameAmbientTrack.LoadedAmbientWWWs.ToString("#,##0") + " [" + GameAmbientTrack.LoadedAmbientWWWErrors.ToString("#,##0") + "]"
                                + ", LoadedWebServiceWWWs: " + ZenmevelWebServices.LoadedWebServiceWWWs.ToString("#,##0") + " [" + ZenmevelWebServices.LoadedWebServiceWWWErrors.ToString("#,##0") + "]"
                                + ", LoadedUpdateWWWs: " + Game.LoadedUpdateWWWs.ToString("#,##0") + " [" + Game.LoadedUpdateWWWErrors.ToString("#,##0") + "]"
                                + ")";
                        Game.HasHadPThreadError = true;
                        ZenmevelGUIManager.Instance.AddLocalMessage("Sound disabled by pthread_getschedparam error! " +
                                                                 " Advice: save your game and restart the program asap.", ColorMath.LightRed);
                    }
                    else
                    {
                        //No need to keep popping this over and over
                        return;
                    }
                }
                // Report layout is a dashed separator line, the message line, then "Stack Trace: "
                // followed by the trace. A null message or trace becomes empty text.
                string report = "-----------"
                            + "\r\n" + (LogString == null ? "" : LogString + "\r\n")
                            + "Stack Trace: " + (StackTrace == null ? "" : StackTrace)
                            + "\r\n";
                ZenmevelDebugging.ZenmevelDebugLog(report, Verbosity.Silent);
                // Engine messages and code-caught errors go to separate files.
                if (CameFromUnity)
                    Configuration.WriteToErrorFile("ErrorsReportedByEngine.txt", "ErrorsReportedByEngine", report);
                else
                {
                    // Only the first code-caught error of the run sets the flag. When this process
                    // is single player or host, it also sends an empty-payload fatal-error message
                    // to all players. Later errors are still written to the file below.
                    if (!Game.Instance.HasLoggedUnhandledException)
                    {
                        Game.Instance.HasLoggedUnhandledException = true;
                        if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
                        {
                            ZenmevelSerializationBuffer Buffer = new ZenmevelSerializationBuffer();
                            World.Instance.ServerOnlySendToAllPlayers(NetworkMessageType.C_NotifyOfServerHadFatalError, Buffer);
                        }
                    }

                    Configuration.WriteToErrorFile("UnhandledErrors.txt", "", report);
                }
                break;
        }
    }

    /// <summary>
    /// The first call only sets hasAlerted. The second and later calls open the error file and
    /// close the game.
    /// </summary>
    private static void AlertAndClose(string LogString, LogType Type)
    {
        if (hasAlerted)
        {
            ExitAndOpen();
        }
        else
            hasAlerted = true;
    }

    /// <summary>
    /// Tries to open UnhandledErrors.txt through the shell's associated program. Any failure is
    /// swallowed so that ForceClose still runs.
    /// </summary>
    private static void ExitAndOpen()
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt") { UseShellExecute = true });
        }
        catch
        {
        }
        Game.Instance.ForceClose();
    }

    private void OnGUI()
    {
        // While unfocused, every GUI event just clears input. The early return also skips the
        // counter increment at the end.
        if (!Game.ApplicationHasFocus)
        {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
            return;
        }

        // An active Steam overlay clears input but does not stop drawing.
        if (SteamworksController.IsOverlayActive)
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        
        GUI.depth = 1;
        

        if (!Game.ApplicationHasFocus)
            return;
        if ( !HasStarted || this.HasHadError )
            return;

        Game.Instance.InitializeGUIIfNotInitialized();
        // Within one GUI frame, the Layout event comes first and the Repaint event comes last,
        // which is what these two flags record.
        Game.IsFirstOnGUICallOfGUIFrame = (Event.current.rawType == EventType.Layout); //layout lines up more closely with when we would want to update
        Game.IsLastOnGUICallBeforeActualRepaint = (Event.current.rawType == EventType.Repaint);
        if (Game.IsLastOnGUICallBeforeActualRepaint)
            Game.Instance.SetLastGUIMultiStageProcess();
        // OnApplicationFocus resets the counter to 0, and it increments once per completed call.
        // The calls that see 0 through 20, 21 in all, therefore skip the mouse checks here and
        // after drawing.
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
            Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
        Screen.showCursor = true;

        try
        {
            // Drawing waits until both settings and a language are loaded. An exception while
            // drawing is logged, and the after-draw mouse check below still runs.
            if (Game.Instance.GameSettings != null && Language.Current != null)
            {
                ZenmevelGUIManager.Instance.EnsureSkinIsSet(CurrentSkin);
                ZenmevelGUIManager.Instance.DrawGUI();
                DelayedRenderer.RunInputForAll();
            }
        }
        catch ( Exception e )
        {
            this.LogWritten("OnGUI: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }


        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
            Game.Instance.CheckMouseInputFromGUIAfterDrawGUI();
        if (ZenmevelRawGUIManager.Instance.DebugDisplayOn)
            ZenmevelRawGUIManager.Instance.DrawAllEnabledScreenZones(Game.Instance.renderer);
        // Capped at 10000 so the counter cannot overflow over a long session.
        Game.OnGUICallsSinceApplicationLastGotFocus++;
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 10000)
            Game.OnGUICallsSinceApplicationLastGotFocus = 10000;
    }

    /// <summary>
    /// Runs the main update, then ActuallyRender, timed under a profiling sample only when
    /// profiling is enabled, then self-checking.
    /// </summary>
    private void Update()
    {
        ZenmevelMainCameraImplementations.MainUpdateLogic();

        if (World.DoProfilingLevel > ProfilingLevel.None)
            World.ProfilingStopwatchSet.StartRecordingAgainstSample("ActuallyRender");
        ActuallyRender();
        if (World.DoProfilingLevel > ProfilingLevel.None)
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ActuallyRender");

        Game.ProcessSelfChecking();
    }


    /// <summary>
    /// Runs after the camera has rendered. That proves the application is active, so it resets the
    /// update count, restores focus and performs the post-render draw pass.
    /// </summary>
    void OnPostRender()
    {
        // Calls that arrive before startup, or before the Game instance exists, are counted as
        // skipped.
        if ( !HasStarted  || Game.Instance == null)
        {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }

        // Coming back from an unfocused state clears stale input before focus is set below.
        if (!Game.ApplicationHasFocus)
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        Game.NumberUpdateCallsSinceLastPostRender = 0;
        Game.ApplicationHasFocus = true;

        DelayedRenderer.RenderAll(true);
    }
    

    /// <summary>
    /// Runs the per-update draw pass, keeps the frames-per-second history and detects lost focus.
    /// </summary>
    private void ActuallyRender()
    {
        if (!Game.ApplicationHasFocus)
        {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }

        if (!HasStarted || Game.Instance == null)
            return;
        // OnPostRender resets this count to 0. Updates that see 0 and then 1 pass, but a third
        // Update with no render between sees 2, marks the application unfocused and stops
        // rendering until OnPostRender runs again.
        if (Game.NumberUpdateCallsSinceLastPostRender > 1)
        {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            Game.ApplicationHasFocus = false;
            return;
        }
        Game.NumberUpdateCallsSinceLastPostRender++;

        // Framerate
        int i;
        // FramesPerSecond[0] counts frames in the current wall-clock second. When the second
        // changes, entries shift one place toward the end, the oldest is dropped and slot 0
        // restarts at 0.
        if (Game.lastUpdateSecond != DateTime.Now.Second)
        {
            Game.lastUpdateSecond = DateTime.Now.Second;
            for (i = Game.FramesPerSecond.Length - 1; i > 0; i--)
                Game.FramesPerSecond[i] = Game.FramesPerSecond[i - 1];
            Game.FramesPerSecond[0] = 0;
        }
        Game.FramesPerSecond[0]++;

        float sum = 0f;
        float count = 0f;
        int value = 0;
        // The average skips slot 0, which holds a partial second, and any zero entries. For
        // example, [17, 60, 58, 0] gives (60 + 58) / 2 = 59.
        for (i = 1; i < Game.FramesPerSecond.Length; i++)
        {
            value = Game.FramesPerSecond[i];
            if (value == 0)
                continue;
            sum += value;
            count++;
        }
        // With no completed seconds yet, the previous average is kept.
        if (count > 0f)
            Game.AverageFramesPerSecond = sum / count;

        // The mouse location is updated before the draw pass that uses it.
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        DelayedRenderer.RenderAll(false);
    }

    void OnApplicationPause()
    {

    }

    /// <summary>
    /// Restores focus, restarts the OnGUI call count that delays the mouse checks, and drops any
    /// input held from before.
    /// </summary>
    void OnApplicationFocus()
    {
        Game.ApplicationHasFocus = true;
        Game.OnGUICallsSinceApplicationLastGotFocus = 0;
        Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
    }
    
    /// <summary>
    /// Hands quit handling to the Game instance.
    /// </summary>
    void OnApplicationQuit()
    {
        Game.Instance.PreQuitHandling();
    }   
}
