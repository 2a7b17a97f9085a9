using UnityEngine;
using System.Diagnostics;
using System.Threading;
using System.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public partial class Game
{
    public void RenderSolarMapQuestHeaderBar(UnityRenderer R)
    {
        // This is reset before the early returns, so when there is combat or there are no quests,
        // later solar-map drawing starts from the top of the screen.
        MaxLastSolarMapY = 0;
        if (World.Instance.CurrentCombat != null)//Unless there is a combat
            return;
        if (!(World.Instance.CurrentQuests.Count > 0))//we check for the existance of any quests
            return;
        int ScreenLeft = 0;//then we set our allowable render values
        int ScreenRight = Instance.ActualWidth;

        // The banner's right edge is pulled in to the left edge of whichever visible sidebar
        // starts furthest left.
        if (NotificationSidebar.Instance.ShouldBeDrawnNextGUIFrame && NotificationSidebar.Instance.windowBoxBounds.xMin < ScreenRight)
            ScreenRight = Mathf.RoundToInt(NotificationSidebar.Instance.windowBoxBounds.xMin);
        if (AdvancedNodeDetailsSidebar.Instance.ShouldBeDrawnNextGUIFrame && AdvancedNodeDetailsSidebar.Instance.windowBoxBounds.xMin < ScreenRight)
            ScreenRight = Mathf.RoundToInt(AdvancedNodeDetailsSidebar.Instance.windowBoxBounds.xMin);

        // The 60 leaves room for the 30 px inset on the left and the same margin on the right. For
        // a 1920 px screen with no sidebar, text wraps at 1860.
        int MaxAllowedWidthToLook = ScreenRight - ScreenLeft - 60;

        // Only the first two quests are shown; any further quests are left out of the banner.
        string QuestTextLine1 = string.Format(Language.Current.GetValue("QuestTypeOption1"), World.Instance.CurrentQuests[0].GetQuestName(), Configuration.ToHoursAndMinutesString((int)Configuration.GetSecondsForSolarMonths(World.Instance.CurrentQuests[0].SolarMonthsRemainingForQuest)));//get our two quest strings
        string QuestTextLine2 = "";
        if(World.Instance.CurrentQuests.Count > 1)
            QuestTextLine2 = string.Format(Language.Current.GetValue("QuestTypeOption2"), World.Instance.CurrentQuests[1].GetQuestName(), Configuration.ToHoursAndMinutesString((int)Configuration.GetSecondsForSolarMonths(World.Instance.CurrentQuests[1].SolarMonthsRemainingForQuest)));

        ZenmevelSize sizeLine1 = R.MeasureAndWordWrapSpriteText(ref QuestTextLine1, MaxAllowedWidthToLook, BitmapFontType.UnispaceGlow, 14f);//then figure their height

        // The 8 px is added after measuring, so the height includes padding that the wrapping did
        // not account for.
        sizeLine1.Height += 8;//and set the height+8
        ZenmevelSize sizeLine2 = ZenmevelSize.ZeroZeroInstance;
        if(QuestTextLine2.Length > 0)
        {
            sizeLine2 = R.MeasureAndWordWrapSpriteText(ref QuestTextLine2, MaxAllowedWidthToLook, BitmapFontType.UnispaceGlow, 14f);//then figure their height
            sizeLine2.Height += 8;//and set the height+8
        }

        int widthToUse = sizeLine1.Width;//set first width to line 1
        if (sizeLine2.Width > widthToUse)//check for if line 2 is wider than line 1
            widthToUse = sizeLine2.Width;//if it is, set our width to use to line 2s

        // Centering uses the full ActualWidth, not ScreenRight, so a sidebar does not shift the
        // centre. Example: width 1920, text 400 gives x = 30 + 760 = 790.
        int x = ScreenLeft + 30 + (Instance.ActualWidth - widthToUse) / 2;//start by setting the x drawing at normal center of anywhere draw can happen minus the width of the window
        // Keeps 20 px clear of the sidebar or screen edge. Example: ScreenRight 1000, width 400
        // and x 790 gives x = 580.
        if (x + widthToUse + 20 > ScreenRight)//then check for everything flowing off the right side
            x = ScreenRight - widthToUse - 20;//and if it is, move it to fit inside the box

        int drawPointCenter = x + widthToUse / 2;//then we center out the drawing points

        ZenmevelRectangle mouseZone;//and our mouse zone
        mouseZone.X = x;//then we apply our allowances to the mousezone location
        mouseZone.Y = 0;
        mouseZone.Width = widthToUse;//then we apply width and height
        mouseZone.Height = (sizeLine1.Height + sizeLine2.Height + 20);//which is the total number of lines of text plus 20 pixels of padding

        // The next solar-map element starts 10 px below the banner.
        MaxLastSolarMapY = mouseZone.Bottom + 10;//and set the bottom of where we need to draw to for the solar map info follow-up

        int ImageX;// then we can center our images
        int ImageY;
        int ImageWidth;
        // The art is 128 px tall and is anchored so that its bottom sits just below the text zone.
        // The part above the screen top is clipped.
        ImageY = mouseZone.Bottom - 127;
        // The left cap starts 20 px left of the zone and is 32 px wide, so the stretched centre is
        // shortened by 38 to keep the right cap roughly inside the zone edge.
        ImageWidth = mouseZone.Width - 38;//here we take some leftover pixels and push over the image to be tighter than the mouse zone
        ImageX = mouseZone.X - 20;//and at this point we can start drawing the graphic
        R.DrawImage(imgObjective_Left, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_MetamapQuests);//first we draw the left

        ImageX += 32;//then we push back and draw from there
        R.DrawImage(imgObjective_Center, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, false, false, 0f, 0f, ImageWidth, 128, true, UVUseType.ExtendedStretched, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_MetamapQuests);//center piece

        ImageX += ImageWidth;//finally move back again and draw the right
        R.DrawImage(imgObjective_Right, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_MetamapQuests);//drawing the right

        int LinePos = drawPointCenter - sizeLine1.Width / 2;//now we adjust back to match our text size, centered on the drawing point
        // then we draw our text
        R.DrawSpriteText(QuestTextLine1, LinePos, mouseZone.Y + 4, 14f, ColorMath.White, BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.PreGUI_MetamapQuests);

        int tooltipX = mouseZone.X;
        int tooltipY = mouseZone.Bottom - 20;

        // Only the text's own rectangle is clickable, not the whole banner; zones must be re-added
        // every frame. A click offers the quest for acceptance.
        AddMouseZone_ThisFrameOnly(ZenmevelRectangle.Create(LinePos, mouseZone.Y, sizeLine1.Width, sizeLine1.Height), new QuestButtonHandler { tooltipX = tooltipX, tooltipY = tooltipY }.OnQuestButton);
        if (QuestTextLine2.Length > 0)
        {
            int LinePos2 = drawPointCenter - sizeLine2.Width / 2;
            // The second line is placed under the first, using the first line's padded height plus
            // a 2 px gap.
            int LinePos2Y = mouseZone.Y + sizeLine1.Height + 2;
            R.DrawSpriteText(QuestTextLine2, LinePos2, LinePos2Y + 4, 14f, ColorMath.White, BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.PreGUI_MetamapQuests);


            AddMouseZone_ThisFrameOnly(ZenmevelRectangle.Create(LinePos2, LinePos2Y, sizeLine2.Width, sizeLine2.Height), new py { tooltipX = tooltipX, tooltipY = tooltipY }.HandleQuestOfferZone);
        }
    }

    public void RenderCombatObjectivesHeaderBar(UnityRenderer R)
    {
        if (World.Instance.CurrentCombat == null)
            return;
        // Needs last frame's health plate and minimap bounds; before either has been drawn once,
        // the bar is skipped.
        if (Instance.BoundsOfLastPlayerHealthPlateDraw.Width <= 0 || Instance.BoundOfLastMinimapDraw.Width <= 0)
            return;//if any of the primary necessary elements are nil, return

        string objectivesString = World.Instance.CurrentCombat.GetBriefObjectivesString();
        if (objectivesString == "")
            return;

        int DrawPrimaryInfoAreaBarXMax = 265;
        int ScreenRight = Instance.BoundOfLastMinimapDraw.Left;

        // The text area runs from the fixed 265 px info area to the minimap, less 60 px of margin.
        int MaxAllowedWidthToLook = ScreenRight - DrawPrimaryInfoAreaBarXMax - 60;
        // The text is upper-cased before it is measured, so the wrap width matches what is drawn.
        objectivesString = objectivesString.ToUpper();
        ZenmevelSize objectivesSizeToDraw = R.MeasureAndWordWrapSpriteText(ref objectivesString, MaxAllowedWidthToLook, BitmapFontType.UnispaceGlow, 14f);

        int startDrawingX = DrawPrimaryInfoAreaBarXMax + 30 + (MaxAllowedWidthToLook - objectivesSizeToDraw.Width) / 2;
        
        ZenmevelRectangle mouseZone;
        mouseZone.X = startDrawingX;
        mouseZone.Y = 0;
        mouseZone.Width = objectivesSizeToDraw.Width;
        mouseZone.Height = objectivesSizeToDraw.Height + 18;

        int ImageX;
        int ImageY;
        int ImageWidth;
     
        ImageY = mouseZone.Bottom - 127;
        ImageWidth = mouseZone.Width - 38;
        ImageX = mouseZone.X - 20;
        
        R.DrawImage(imgObjective_Left, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.Combat_ObjectivesHeaderBarUnsorted);

        ImageX += 32;
        R.DrawImage(imgObjective_Center, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, false, false, 0f, 0f, ImageWidth, 128, true, UVUseType.ExtendedStretched, DrawFrom.UpperLeftScreen, DrawLayer.Combat_ObjectivesHeaderBarUnsorted);

        ImageX += ImageWidth;
        R.DrawImage(imgObjective_Right, ImageX, ImageY, ColorMath.White, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.Combat_ObjectivesHeaderBarUnsorted);


        AddMouseZone_ThisFrameOnly(mouseZone, (ZenmevelMouseInput input) =>
        {
            // The click may arrive after combat has ended, so the combat is checked again inside
            // the handler.
            if (World.Instance.CurrentCombat == null)
                return false;

            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                string objectives = World.Instance.CurrentCombat.GetFullObjectivesString();
                // An empty full-objectives string opens no popup, but the click is still reported
                // as handled.
                if (objectives != "")
                    Popup.Instance.Show(Language.Current.GetValue("CombatObjectives_Header"), objectives);
            }
            return true;
        });

        
        // The text is drawn after the zone is registered, in the same layer as the banner art.
        R.DrawSpriteText(objectivesString, mouseZone.X, mouseZone.Y, 14f, ColorMath.White, BitmapFontType.UnispaceGlow, DrawIn.ScreenUnits, DrawLayer.Combat_ObjectivesHeaderBarUnsorted);
    }



    public bool GetIsMouseBlocked()
    {
        // Within 10 px of the notification sidebar's button area counts as blocked, even with no
        // blocking zone there.
        if (ZenmevelMouseInput.Instance.WindowIAmInside == NotificationSidebar.Instance && ZenmevelMouseInput.Instance.ScreenPoint.GetIsInRect(NotificationSidebar.Instance.buttons.lastAdjustedScreenBounds, 10))
            return true;//special case so we can temporarily block on-screen input when in the bin area
        // Blocking zones only cover this frame, so a query made before the zones are filled sees
        // none of them.
        for (int i = 0; i < MouseBlockingZones_ThisFrameOnly.Count; i++)
            if (MouseBlockingZones_ThisFrameOnly[i].ScreenRectangle.ContainsPoint(ZenmevelMouseInput.Instance.ScreenPoint))
                return true;//if any of the blocking zones are in where we are, return true.
        return false;//if none were in where the mouse is, return false
    }

    public void DoSimpleMetamapParticle(ParticlePattern particlePattern, ZenmevelPoint Location, bool UseEffectiveDeltaTime)
    {
        if (particlePattern == ParticlePattern.None)
            return;
        // The lookup is indexed by the enum value, so every pattern other than None needs an
        // entry.
        ParticlePatternData ppd = ParticlePatternData.Lookup[(int)particlePattern];
        for (int i = 0; i < ppd.OnDeathNonSimEffectSpawningProfiles.Count; i++)
        {
            NonSimEffectSpawningProfile nsesp = ppd.OnDeathNonSimEffectSpawningProfiles[i];
            float OldAngle = 0f;
            // Each spawned effect gets its own zero angle. The effects come from the pattern's
            // on-death profiles, and the game delta time is passed whatever UseEffectiveDeltaTime
            // says.
            nsesp.CreateEffect(null, Location, 0f, 0f, ref OldAngle, false, false, 0f, Instance.GameDeltaTime);
        }
    }

    public void SetProcessMode(ProcessMode ProcessMode)
    {
        if (this.ProcessMode == ProcessMode)
            return;
        this.ProcessMode = ProcessMode;
    }

    #region Queued ability uses
    public void CancelAllQueuedAbilityUses()
    {
        queuedAbilityUses.Clear();
        // Both the not-yet-sent and the awaiting-response lists are dropped, so nothing waits on a
        // reply any more.
        queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Clear();
    }

    /// <summary>
    /// Utility function to ask if there are any queued ability uses right now.
    /// </summary>
    public bool GetHasQueuedAbilityUses()
    {
        return (queuedAbilityUses.Count > 0 ||
            queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count > 0);
    }

    public bool GetHasQueuedAbilityUses(params AbilityType[] AbilityTypesToCheckFor)
    {
        // A null account matches uses from every account.
        return GetAreThereAnyPendingAbilityUsesForEntity(null, AbilityTypesToCheckFor);
    }

    public void QueueAbilityUse(QueuedAbilityUse QueuedAbilityUse)
    {
        QueueAbilityUse(QueuedAbilityUse, false);
    }

    public void QueueAbilityUse(QueuedAbilityUse QueuedAbilityUse, bool IsToResolveBeingStuckInInvalidChunk)
    {
        // The session counter counts every call, including uses that are later cancelled. The
        // invalid-chunk flag has no effect on the queue.
        TotalQueuedAbilityUsesThisSession++;
        queuedAbilityUses.Add(QueuedAbilityUse);
    }


    public bool GetAreThereAnyPendingAbilityUsesForEntity(PlayerAccount Account)
    {
        // A null account returns false here, unlike the typed overload, where null means any
        // account.
        if (Account == null)
            return false;
        return GetAreThereAnyPendingAbilityUsesForEntity(Account, null);
    }

    /// <summary>
    /// Method that lets us ask if there is anything of the given types coming for this account yet.
    /// </summary>
    public bool GetAreThereAnyPendingAbilityUsesForEntity(PlayerAccount Account, params AbilityType[] AbilityTypesToCheckFor)
    {
        PlayerAccount AccountForUse;
        for (int i = 0; i < queuedAbilityUses.Count; i++)
        {
            // Each queued use is matched by resolving its sender ID to an account and comparing
            // references; an ID that resolves to null only matches when Account is null.
            AccountForUse = World.Instance.GetPlayerAccountByPrimaryID(queuedAbilityUses[i].SendingPlayerAccountID);
            if(Account != null)
                if (AccountForUse != Account)
                    continue;//if we aren't looking at the right account, and we have an account, then skip this as a possible match

            // A null type list accepts every ability type; an empty list accepts none.
            if (AbilityTypesToCheckFor != null)
                if (!ZenmevelArrayMethods.Contains(AbilityTypesToCheckFor, queuedAbilityUses[i].AbilityTypeData.Type))
                    continue;//if we don't have match, then skip this as a possible match

            return true;
        }
        // Uses already sent and waiting for a response count as pending too.
        for (int i = 0; i < queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++)
        {
            AccountForUse = World.Instance.GetPlayerAccountByPrimaryID(queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i].SendingPlayerAccountID);
            if (Account != null)
                if (AccountForUse != Account)
                    continue;//if we aren't looking at the right account, and we have an account, then skip this as a possible match

            if (AbilityTypesToCheckFor != null)
                if (!ZenmevelArrayMethods.Contains(AbilityTypesToCheckFor, queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i].AbilityTypeData.Type))
                    continue;//if we don't have match, then skip this as a possible match

            return true;
        }
        return false;
    }

    #endregion

    #region LocalPlayerAccount
    public PlayerAccount LocalPlayerAccount
    {
        get { return localPlayerAccount; }
    }

    public void SetLocalPlayerAccount(PlayerAccount PlayerAccount)
    {
        // Only reports an assertion; the assignment still goes ahead during GameStart.
        if (Instance.RunStatus == RunStatus.GameStart)
            ZenmevelDebugging.ProcessAssertionFailure("Error: attempt to get LocalPlayerAccount when RunStatus == GameStart!");
        if (localPlayerAccount == PlayerAccount)
            return;
        localPlayerAccount = PlayerAccount;
    }
    #endregion

    #region hasFinishedInitializingGUI
    private bool hasFinishedInitializingGUI = false;
    #endregion

    #region Zooming

    public float StartingScenicZoom = .4f;

    private float targetZoom = 0f;

    private float targetZoomSpeed = 0f;

    private bool isTargetZooming = false;

    private bool isCenterZooming = false;

    public float[] zoomTable = null;

    public int lastZoomTableIncrements = -1;

    #endregion



    #region specialized worldmap text messaging
    /// <summary>
    /// The info panel mode they're in right now, typically controlled by the GUI
    /// </summary>
    public SolarMapInfoPanel CurrentSolarMapInfoPanel = SolarMapInfoPanel.BasicInfo;
    /// <summary>
    /// The text to show up in a standard tooltip area they're hovering over for the solar map info panel
    /// </summary>
    public string SolarMapTooltipTextForStandardAnchoring = "";

    public int SolarMapTooltipX = 0;

    public int SolarMapTooltipY = 0;

    public int RelationsHoverIndex = -1;

    public int RaceIconHoverIndex = -1;
    #endregion
    #region GUIStringToDrawForTooltip
    public string GUIStringHeaderToDrawForTooltip = "";
    public string GUIStringToDrawForTooltip = "";
    #endregion
    #region ButtonImageToDrawTwice
    /// <summary>
    /// Usually this should be null. But when it isn't, we draw a blending version of that specific
    /// image as soon as the button is done drawing. This is an efficient way of storing state for a
    /// tiny amount of time.
    /// </summary>
    public IGameImage ButtonImageToDrawTwice = null;
    public IGameImage ButtonImageToDrawTwiceExtra = null;
    #endregion
    #region MaxLastSolarMapY
    public int MaxLastSolarMapY = 0;
    #endregion

    #region Game settings
    /// <summary>
    /// Might be single player, or the host of a multiplayer game, or one of the remote users in a multiplayer game
    /// </summary>
    public ProcessMode ProcessMode = ProcessMode.SinglePlayerOrMultiplayerHost;

    /// <summary>
    /// The PlayerProfile for the person on this computer. This is primarily info about their UI.
    /// </summary>
    public PlayerProfile CurrentLocalPlayerProfile = null;

    /// <summary>
    /// The music track we're currently playing.
    /// </summary>
    public MusicTypeData currentMusicTypeData = null;

    public GameMusic currentMusic = null;

    /// <summary>
    /// The ambient track we're currently playing.
    /// </summary>
    public GameAmbientTrack currentAmbientTrack = null;
    #endregion

    #region queued ability uses
    public long TotalQueuedAbilityUsesThisSession = 0;

    /// <summary>
    /// Used for deciding if a given race is active this game, etc.
    /// </summary>
    private readonly bool[] ExpansionsInstalled = new bool[2];

    /// <summary>
    /// Going to have queued ability uses here while we work through the client-server model with them
    /// </summary>
    readonly List<QueuedAbilityUse> queuedAbilityUses = new List<QueuedAbilityUse>();

    /// <summary>
    /// These are for when an ability use is fired off to the server. When we get a response, we then clear them out.
    /// This list exists so we know that there was something someone was waiting for, and so that nobody tiries to leave
    /// otherwise.
    /// </summary>
    readonly List<QueuedAbilityUse> queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse = new List<QueuedAbilityUse>();
    #endregion
    #region top-level game initialization
    /// <summary>
    /// The PlayerAccount for the person on this computer. This handles cities owned, abilities learned, etc.
    /// </summary>
    PlayerAccount localPlayerAccount = null;

    /// <summary>
    /// Usually this is 0, but when someone is a player number 2 in multiplayer, it will be 1, etc.
    /// Or if they are player 3 in a 4 player split screen, it will be 2...
    /// </summary>
    public int LocalPlayerNumber = 0;

    public float SecondsSinceThisHasSentHeartbeatMessage = 0f;

    /// <summary>
    /// Set to true once main menu music is loaded.  This is the main thing we need to start the main menu screen.
    /// </summary>
    bool hasLoadedFirstCriticalData = false;

    /// <summary>
    /// Used to track if the game is in the process of shutting down, so that we can stop certain threads from sleeping and whatnot.
    /// </summary>
    public bool IsApplicationExiting = false;

    /// <summary>
    /// Whether this is currently the build that is meant to run under the Steam platform
    /// </summary>
    public bool IsSteamVersion = false;

    /// <summary>
    /// If this is running a trial mode of the main game
    /// </summary>
    public bool IsTrialModeBaseGame = false;

    /// <summary>
    /// If this build is meant for devs and modders
    /// </summary>
    public bool IsDeveloperMode = false;

    /// <summary>
    /// This is generally only for the lowest developer use.
    /// Will mean that we send commands via a serialized path even in the case of a purely local game.
    /// Will help test the multiplayer and game loading processes in that case.
    /// </summary>
    public bool IsTestingMultiplayerSerializationEvenInSinglePlayer = false;

    public bool IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing = true;

    public QueuedAbilityUse IsInAbilityDeserializationOrProcessing = null;

    public int NumberOfQueuedAbilityUsesProcessedThisStep = 0;
    #endregion
    #region main game loop
    /// <summary>
    /// Optional feature that can be used for debugging gameplay.
    /// </summary>
    public int NumberOfDebuggingStepsRemaining = -1;

    /// <summary>
    /// Optional feature that can be used for debugging gameplay.
    /// </summary>
    public float DebuggingStepGameDeltaTime = 0.0167f;
    #endregion

    #region audio objs
    /// <summary>
    /// Fixed pool of 120 sound object slots.
    /// </summary>
    public GameObject[] soundObjs = new GameObject[60 * 2];

    public List<GameObject> audioObjects = new List<GameObject>();
    #endregion
    #region unsorted debugging stuff
    /// <summary>
    /// If a card needs to test something, it can set this boolean true
    /// and then code in the card can do a
    /// 
    /// if(Game.Instance.TestMode) {code goes here and be sure to add a return true or return false}
    /// 
    /// it could be anyplace that is run reasonably often.
    /// </summary>
    public bool TestMode = false;

    /// <summary>
    /// Used with debugging to test things like a cards appearance without fiddling with numbers
    /// </summary>
    public string DebugText = "";

    public bool HasLoggedUnhandledException = false;
    public bool HasLoggedServerUnhandledException = false;
    #endregion

    #region updating
    /// <summary>
    /// Regularly updated list of empire-wide-changing official game client updates
    /// </summary>
    public List<VersionData> OfficialUpdates = new List<VersionData>();
    /// <summary>
    /// Regularly updated list of empire-wide-changing Beta game client updates
    /// </summary>
    public List<VersionData> BetaUpdates = new List<VersionData>();
    #endregion
    #region audio helper
    public Dictionary<string, RefPair<AudioClip, DateTime>> InstantSounds = new Dictionary<string, RefPair<AudioClip, DateTime>>();
    #endregion
    #region bool IsMenuShowing, bool ShowMenuRegardlessOfWindowState
    /// <summary>
    /// Whether we're in a state where the menu is showing
    /// </summary>
    public bool IsMenuShowing = false;

    /// <summary>
    /// This mostly pertains to situations like the PoliticalStatementReveal window, where that window is
    /// up REGARDLESS of whether we're in the current game or not, and also happens at unexpected times (like
    /// really early in the startup process), so we have a relatively temporary flag to handle that scenario.
    /// </summary>
    public bool ShowMenuRegardlessOfWindowState = false;
    #endregion
    #region platformSupportsInGameResolutionChanges, hasCalculated
    private bool platformSupportsInGameResolutionChanges = false;
    private bool haveCalculated_platformSupportsInGameResolutionChanges = false;
    #endregion
    #region launching updater
    /// <summary>
    /// Used to count all of the downloading files that are running in parallel 
    /// </summary>
    public int inProgressWWWCount = 0;


    bool hasExternalBeenRun = false;
    /// <summary>
    /// Used to deal with a hack I have to have when two versions of mono are present. Exists this way so that it can be
    /// used in the Setup Wizard states
    /// </summary>
    public bool UpdaterNoShell = false;
    /// <summary>
    /// same as above
    /// </summary>
    public string UpdateCacheFolder = "";
    /// <summary>
    /// same as above
    /// </summary>
    public string UpdaterFile = "";
    /// <summary>
    /// same as above
    /// </summary>
    public string UpdaterArguments = "";

    #endregion
    #region Update vars
    public bool HasCanceledUpdate = false;
    public List<VersionData> UpdatesToDownload = new List<VersionData>();
    public List<VersionData> DownloadedUpdates = new List<VersionData>();
    #endregion
    #region UpdateWWW
    public WWW UpdateWWW = null;
    #endregion
    #region HasStartedInit, HasFinishedInit
    public bool HasStartedInit = false;

    public bool HasFinishedInit = false;
    #endregion
    #region LoadingItems, Images
    public int LoadingItems = 0;
    public int LoadingHighPriorityItems = 0;

    /// <summary>
    /// Amount loading. Can be used for loading images at a given point like after startup
    /// because after a certain point we can confidently draw
    /// </summary>
    public int LoadingImageCount = 0;
    #endregion
    #region ambient tracks
    /// <summary>
    /// Helper for when we need to play an ambient track before the int loop is initialized
    /// </summary>
    public List<RefPair<double, string>> QueuedAmbientTracks = new List<RefPair<double, string>>(); 
    #endregion
    #region cycles
    public int CurrentNonSimCycle = 0;
    public ColorCycle
        LowHealthDiffuse = new ColorCycle(0.3f, ColorMath.FromAlphaAndColor(ColorMath.White, 1f),
            ColorMath.FromAlphaAndColor(ColorMath.LightRed, 1f)),
        FadeInAndOutDiffuse = new ColorCycle(0.5f, ColorMath.LessDarkGray, ColorMath.White);
    #endregion
    #region crosschunk effects updating
    private bool hasUpdatedCrossChunkEffects = false;
    #endregion
    #region Networking vars
    public DateTime LastPingSent = DateTime.Now;
    public DateTime LastPingRecieved = DateTime.Now;

    public List<string> ServerReceivingDataLog = new List<string>();
    public StringBuilder ClientReceivingDataLog = new StringBuilder();
    public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
    public StringBuilder ClientMessagesSentToServer = new StringBuilder();
    #endregion
    #region Multi-stage processes
    public MultiStageProcessType CurrentMultiStageProcess = MultiStageProcessType.None;
    public int CurrentMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = "";
    public MultiStageProcessType LastGUIMultiStageProcess = MultiStageProcessType.None;
    public int LastGUIMultiStageProcessStep = -1;
    #endregion
    #region was music enabled
    public bool WasMusicJustEnabled = false;
    #endregion

    public bool DisconnectedFromServer = false;

    public DateTime LastTriedReconnect = DateTime.Now;

    /// <summary>
    /// This lets us freeze gameloop steps while we are saving files and whatnot
    /// </summary>
    public bool FreezeGameLoop = false;

    /// <summary>
    /// High-level process to track what we're doing, like whether we're in the main menu, setting up, playing a game, or whatnot
    /// </summary>
    public RunStatus RunStatus = RunStatus.GameStart;

    /// <summary>
    /// This is kind of a mutex, so griefers are unlikely to be able to slip messages in the middle of a frame
    /// </summary>
    public bool IsRunningCycle = false;

    /// <summary>
    /// This is kind of a mutex, so griefers are unlikely to be able to slip messages in the middle of a frame
    /// </summary>
    public bool IsPausing = false;

    /// <summary>
    /// The first ambient sound comes 3 to 15 seconds after construction.
    /// </summary>
    public float TimeRemainingUntilNextAmbientSound = Configuration.PermanentRandom.NextFloat(3, 15f);
    #region Nonsim effects
    public readonly List<NonSimEffect> NonSimEffectsBackground = new List<NonSimEffect>(),
                                                        NonSimEffectsPreCentral = new List<NonSimEffect>(),
                                                        NonSimEffectsPreForeground = new List<NonSimEffect>();
    public readonly List<NonSimFloatingText> NonSimFloatingTexts = new List<NonSimFloatingText>();
    public readonly List<NonSimLargeDebris> NonSimDebris = new List<NonSimLargeDebris>();
    public List<RefPair<ZenmevelPoint, DateTime>> NonSimPointsLoggedRecently = new List<RefPair<ZenmevelPoint, DateTime>>();

    #endregion
    #region Version message
    public bool LastFrameWasInGame = false, LastFrameWasInCombat = false;

    readonly ZenmevelCharacterDoubleBuffer versionMessageBufferTop = new ZenmevelCharacterDoubleBuffer();

    readonly ZenmevelCharacterDoubleBuffer versionMessageBufferBottom = new ZenmevelCharacterDoubleBuffer(); 
    #endregion


    #region Renderer and screen size and tooltips
    public UnityRenderer renderer = new UnityRenderer();

    private ZenmevelPoint lastMiddleDragPoint = ZenmevelPoint.Create(-9999, -9999);

    /// <summary>
    /// This is the actual width of the screen, while GameUnitsOffsetX is the amount the false 2:1 resolution
    /// is off from that width.
    /// </summary>
    public int ActualWidth = 0;

    /// <summary>
    /// Basically same as width
    /// </summary>
    public int ActualHeight = 0;

    /// <summary>
    /// Amount that the game has to offset itself from the actual 0,0 location to make the false 2:1 resolution work out and draw in the middle
    /// </summary>
    public int GameUnitsOffsetX = 0;

    /// <summary>
    /// Amount that the game has to offset itself from the actual 0,0 location to make the false 2:1 resolution work out and draw in the middle
    /// </summary>
    public int GameUnitsOffsetY = 0;

    private int LastWidth = 0;
    private int LastHeight = 0;

    public int relatedPlayer = 0;

    /// <summary>
    /// Are we drawing the HUD... (mostly related to a video recording context)
    /// </summary>
    public bool ShowGameHUD = true;
    /// <summary>
    /// Are we drawing the HUD... (mostly related to a video recording context)
    /// </summary>
    public bool ShowMainMenuHUD = true;

    /// <summary>
    /// This is used to make sure that the mouse doesn't briefly move the game when we are clicking on things, hovering over things, etc.
    /// </summary>
    public bool MouseCursorWasOverClickableElementSinceLastCheck = false;

    public ZenmevelRectangle BoundsOfLastPlayerHealthPlateDraw = ZenmevelRectangle.AllZerosInstance,
                            BoundOfLastMinimapDraw = ZenmevelRectangle.AllZerosInstance;

    public readonly List<ZenmevelRawGUIActiveScreenZone> MouseZones_ThisFrameOnly = new List<ZenmevelRawGUIActiveScreenZone>();
    public readonly List<ZenmevelRawGUINextMouseUpListener> MouseUpListeners_ThisFrameOnly = new List<ZenmevelRawGUINextMouseUpListener>();
    public readonly List<ZenmevelRawGUIActiveScreenZone> MouseBlockingZones_ThisFrameOnly = new List<ZenmevelRawGUIActiveScreenZone>();

    #endregion

    #region fixed Update() and KeyBind
    public bool CanDoFullInputCheck = true;

    /// <summary>
    /// Keybinds that were active this step (regardless of whether or not they were consumed).
    /// Also tracks the input sources, so that we can tell whether something is, like, CTRL+W or
    /// just W.
    /// </summary>
    public InputSource[] ActiveKeyBinds = new InputSource[71];

    /// <summary>
    /// Keybinds that were active last step (regardless of whether or not they were consumed).
    /// Also tracks the input sources, so that we can tell whether something is, like, CTRL+W or
    /// just W.
    /// </summary>
    public InputSource[] KeyBindsActiveLastStep = new InputSource[71];

    /// <summary>
    /// This is a bit tricky; only used when a keybind is part of a DirectControlInput.
    /// We need to track both the first and subsequent keypresses in this scenario so that
    /// we can guarantee that any direct control actions that cancel a queued action are processed before
    /// any queued actions that will cancel a direct control action. But once the direct control
    /// input is processed, we can then clear this out.
    /// Also tracks the input sources, so that we can tell whether something is, like, CTRL+W or
    /// just W.
    /// </summary>
    public InputSource[] DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress = new InputSource[71];

    /// <summary>
    /// Only used so we may do what amounts to a noncumulative calculation of the GUI aliases
    /// that were activated as a side effect of keybinds being activated directly. This is
    /// cleared out at the *beginning* of every keybind check.
    /// 
    /// This only works because keybinds *do not* presently have onUp (as in, when the keybind is lifted) functions, only onDown functions.
    /// </summary>
    public List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();

    /// <summary>
    /// Physical keyboard key-to-keycode for every keyboard key.
    /// </summary>
    public bool[] ActiveKeyboardKeyCodes = new bool[410];

    public int DebugKerningX = 0;
    public int DebugKerningY = 0;

    private KeyBind lastButtonDownFirstBind = KeyBind.None;
    private DateTime lastButtonDownFirstTime = DateTime.Now;
    private KeyBind nextToLastButtonDownFirstBind = KeyBind.None;
    private DateTime nextToLastButtonDownFirstTime = DateTime.Now;

    public DateTime LastTimeWindowOpened = DateTime.Now.AddSeconds(-100d);

    public FourDirection MouseMovementCurrentDirection = FourDirection.North;
    #endregion

    /// <summary>
    /// Displays the extra SolarMap data (if in a solar map data) AND the ObjectivesBar.
    /// </summary>
    public bool DisplayingExtraSolarMapData = true;

    public string NextDebugText = "";
    public bool DebugOutputOn = false;
    public bool DebugStrongAgainstSims = false;
    public bool DebugShowAllMapTilesOn = false;
    public bool DebugShowCollisionBoxes = false;
    public bool DebugShowBaseTileLayerInfo = false;
    public bool DebugShowCTLTileLayerInfo = false;
    public bool DebugHideObserver = false;
    public bool NetworkOutputOn = false;
    private DateTime lastDebugTextTime = DateTime.Now;
    private string lastDebugText = "";

    public readonly List<int> SelectedShipIDs = new List<int>();

    public bool IsRendering = false;

    /// <summary>
    /// This is used to keep the game from drawing over and over again while stuff is loading, to make sure we actually get
    /// all of the info we need!
    /// </summary>
    public bool WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;

    public int WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;

    /// <summary>
    /// Since we can only have things in the queued state once per chunk for sync purposes, we need this queue as a way of handling
    /// things during the ticking period...
    /// </summary>
    public List<CrossChunkEffect> QueuedCrossChunkEffects = new List<CrossChunkEffect>();
    #region Zoom stuff
    private int viewportX = 0;
    private int viewportY = 0;
    private int viewportWidth = 0;
    private int viewportHeight = 0;
    private float viewportCenterXActual = 0;
    private float viewportCenterYActual = 0;
    private int viewportCenterXRounded = 0;
    private int viewportCenterYRounded = 0;
    public int MaxViewportCenterX = 0;
    public int MinViewportCenterX = 0;
    public int MaxViewportCenterY = 0;
    public int MinViewportCenterY = 0;
    public float zoom = 1f;
    private float accumulatedCheckZoomTicks = 0;
    #endregion


    public float GameDeltaTime = 0f;
    public bool LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;

    public Game()
    {
    }

    public void DoFirstFixedUpdateInitialization() //This runs at the start, before fixedUpdate()
    {
        // Any argument equal to "steam" turns on the Steam flag. The match is exact and
        // case-sensitive, and the flag is never turned off here.
        string[] args = System.Environment.GetCommandLineArgs();
        if (args.Length > 0)
        {
            foreach (string arg in args)
            {
                switch (arg)
                {
                    case "steam":
                        IS_STEAM_VERSION = true;
                        break;
                }
            }
        }
    }

    public void LoadFirstCriticalData()//Runs only on first update
    {
        // This latch is set before any work, so a failure partway through is not retried on a
        // later update.
        if (hasLoadedFirstCriticalData)
            return;
        hasLoadedFirstCriticalData = true;

        // Only the directory discovery is inside the try. On failure CurrentDirectory keeps
        // whatever value it had reached, and the loading below still runs with it.
        try
        {
            Instance.MainThread = Thread.CurrentThread;

            #region figuring out CurrentDirectory
            Configuration.CurrentDirectory = Application.dataPath;
            // Backslashes become "/" so that every EndsWith and LastIndexOf check below only has
            // to handle one separator.
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace("\\", "/");

            bool figuredOutCurrentDirectory = false;
            //now let's continue...
            if (!Configuration.CurrentDirectory.EndsWith("/"))
                Configuration.CurrentDirectory += "/";
            switch (Configuration.GetApplicationPlatform())
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    if (Configuration.CurrentDirectory.EndsWith("Assets/"))
                    {
                        // Uses LastIndexOf so that an earlier "Assets/" higher up the path is left
                        // alone; only the trailing one is replaced by "RuntimeData/".
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("Assets/"));
                        Configuration.CurrentDirectory += "RuntimeData/";
                        figuredOutCurrentDirectory = true;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                    if (Configuration.CurrentDirectory.EndsWith("AVVW_Data/"))
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("AVVW_Data/"));
                        Configuration.CurrentDirectory += "RuntimeData/";
                        figuredOutCurrentDirectory = true;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    if (Configuration.CurrentDirectory.EndsWith("AVVW.app/Contents/"))
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("AVVW.app/Contents/"));
                        Configuration.CurrentDirectory += "RuntimeData/";
                        figuredOutCurrentDirectory = true;
                    }
                    break;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WiiPlayer:
                    figuredOutCurrentDirectory = false;
                    break;
            }
                
            // Web, dashboard and Wii players, any platform not listed, and a data path without the
            // expected suffix all fall back to a path resolved against the process working
            // directory.
            if (!figuredOutCurrentDirectory)
            {
                Configuration.CurrentDirectory = Path.GetFullPath("RuntimeData/");
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace("\\", "/");
            }

            // The candidate path is only trusted if it exists on disk; otherwise the search moves
            // up to a sibling RuntimeData folder.
            if (!Directory.Exists(Configuration.CurrentDirectory))//if this directory does not exist, then we are running as a development version, and should end up two directories back...
            {
                // Strips the last three "/" segments. For ".../Game/RuntimeData/" the trailing
                // slash goes first, then "RuntimeData", then "Game", which leaves the grandparent;
                // "/RuntimeData/" is then appended there. Each pass calls LastIndexOf("/"), so the
                // path must hold at least three slashes or Substring throws, and the outer catch
                // logs it.
                for(int i = 0; i < 3; i++)
                    Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("/"));
                Configuration.CurrentDirectory += "/RuntimeData/";
            }
            // Removes every "/RuntimeData" in the path, not only the last one, so a parent folder
            // with that name is removed as well.
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace("/RuntimeData", "");

            #endregion
        }
        catch (Exception ex)
        {
            MainCameraLogic.Instance.LogWritten("Load error: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
        }

        ClearErrorFileIfExists("LocalizationMissingErrors.txt");
        ClearErrorFileIfExists("MysteryErrors.txt");

        ClearErrorFileIfExists("DPS.txt");
        ClearErrorFileIfExists("AttackInfo.csv");
        ClearErrorFileIfExists("MonsterHealth.txt");

        NonWindowFadeDisplayTypeData.Initialize();
        SpriteFont.Initialize();
        Language.Initialize("en");

        #region Sprite9PartMesh initialization
        defPanel = new Sprite9PartMeshDefinition(105, 24, 24, 38);

        defPanelDark = new Sprite9PartMeshDefinition(99, 14, 14, 29);

        defPanelTrans = new Sprite9PartMeshDefinition(105, 49, 49, 65);

        defPanelTextWhite = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextWhiteFlatTop = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextDarker = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextRed = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelDarkness = new Sprite9PartMeshDefinition(0, 0, 0, 0);
        defPanelBlack = new Sprite9PartMeshDefinition(0, 0, 0, 0);
        defPanelWhiteness = new Sprite9PartMeshDefinition(0, 0, 0, 0);

        defButton = new Sprite9PartMeshDefinition(15, 15, 22, 24).Offsets(0,0).Padding(14, 15, 6, 14);
        defButtonLight = new Sprite9PartMeshDefinition(15, 15, 22, 24).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonBlack = new Sprite9PartMeshDefinition(15, 15, 22, 24).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonClear = new Sprite9PartMeshDefinition(15, 15, 22, 24).Offsets(0, 0).Padding(14, 15, 6, 14);

        defButtonDark = new Sprite9PartMeshDefinition(9, 12, 98, LAYER_SECONDARY).Offsets(0, -2).Padding(9, 10, 10, 9);
        defButtonHighlighted = new Sprite9PartMeshDefinition(15, 15, 22, 24).Offsets(0, 0).Padding(14, 15, 6, 14);

        //##### Tab design below #####
        defMenuTab = new Sprite9PartMeshDefinition(7, 12, 90, 16).Padding(4, 8, 8, 8);
        defMenuTabHighlighted = new Sprite9PartMeshDefinition(7, 12, 90, 16).Padding(4, 8, 8, 8);

        defVerticalScrollbar = new Sprite9PartMeshDefinition(5, 5, 23, 19);
        defVerticalScrollbarThumb = new Sprite9PartMeshDefinition(4, 4, 10, 8);
        defHorizontalSlider = new Sprite9PartMeshDefinition(0, 4, 10, 0);

        defTextbox = new Sprite9PartMeshDefinition(8, 8, 19, 19);
        defSingleSelectLabel = new Sprite9PartMeshDefinition(8, 11, 28, 36).Padding(6, 12, 32, 6);
        defSingleSelectEntry = new Sprite9PartMeshDefinition(9, 12, 98, LAYER_SECONDARY).Offsets(0, -2).Padding(9, 10, 10, 9);
        #endregion

        #region  Expansion detection
        // The loop bound 2 matches the length of ExpansionsInstalled. Raising one without the
        // other goes out of range.
        for (Expansion expansion = Expansion.BetrayedHope; expansion < Expansion.Length; expansion++)
        {
            string expansionDirectory = Configuration.CurrentDirectory + "Expansions/" + (int)expansion + "/";
            if (!Directory.Exists(expansionDirectory))
                continue;

            string expansionCanaryFileText = "";
            switch (expansion)
            {
                case Expansion.BetrayedHope:
                    expansionCanaryFileText = "Version.txt";
                    break;
            }
            // An expansion with no canary file name assigned is never marked installed, even when
            // its folder exists.
            if (expansionCanaryFileText == "")
                continue;
            // A folder alone is not enough; the canary file must also be present.
            if (!File.Exists(expansionDirectory + expansionCanaryFileText))
                continue;
            
            Instance.ExpansionsInstalled[(int)expansion] = true;
        }
        #endregion

        GameSettings = GameSettings.LoadFromDisk();
        // vSyncCount is only written when it differs from the wanted value, 1 for on and 0 for
        // off.
        if (GameSettings.UseVSync) {
            if (UnityEngine.QualitySettings.vSyncCount != 1)
                UnityEngine.QualitySettings.vSyncCount = 1;
        } else {
            if (UnityEngine.QualitySettings.vSyncCount != 0)
                UnityEngine.QualitySettings.vSyncCount = 0;
        }
        // Steam and the audio check only run when a UI is present; a UI-less process skips both.
        if (!IsUILess)
        {
            SteamworksController.Initialize();
            Instance.CheckAudio(Instance.GameSettings.AudioCheck);
        }
    }
    /// <summary>
    /// Delete failures are swallowed, so a locked or read-only file is left in place without any
    /// error.
    /// </summary>
    public static void ClearErrorFileIfExists(string ErrorFilename)
    {
        // The file name is appended directly, so the folder returned by
        // GetLocalApplicationDataFolder must already end in a separator.
        string FullFilename = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;

        if (File.Exists(FullFilename))
        {
            try
            {
                File.Delete(FullFilename);
            }
            catch { }
        }
    }

    public void ShowPopup(string Caption, string Text)
    {
        Popup.Instance.Show(Caption, Text);
    }
}
