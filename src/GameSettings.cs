/*
 * Keeps the player's options and last-used choices, and stores them as plain-text "Key:Value"
 * lines in settings.dat and binding lines in inputbindings.dat under the local application data
 * folder. SaveToDisk writes both files, and .bak copies are kept so they can be read back.
 * LoadFromDisk reads settings.dat, falls back to settings.bak, and then to defaults. It then
 * applies the saved key bindings on top of the defaults that the object already holds. The volume
 * properties keep float copies that other code can read without converting. The binding helpers
 * turn a binding into display text and fall back to a localized "Unbound" label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;

#region GameSettings
/// <summary>
/// Serialized and deserialized from the settings file. Note that some values cannot change without restarts, or at least reboots of the simulation. Pretty tricky stuff
/// </summary>
public class GameSettings
{
    /// <summary>
    /// The writer compares NumberOfMinutesToAllowPlay against this value and writes the key only
    /// when it differs. A file without the key therefore loads back as -1.
    /// </summary>
    private const int DEFAULT_NumberOfMinutesToAllowPlay = -1; // Should always be -1 for shipping!
    public const int DEFAULT_ZOOM_INCREMENTS = 20;

    public const string Default_UpdateCheckFilenameWithoutExtension = "TLFUpdatesList";

    public bool DisableSound;
    public bool DisableMusic;
    public bool DisableVoice;
    public bool AutomaticallyCheckForUpdates = true;
    public bool SizeWindow;
    public int WindowWidth = 1024;
    public int WindowHeight = 768;
    public bool IsFullscreen = true;
    public int FullscreenWidth = 1024;
    public int FullscreenHeight = 768;
    public int FullscreenPreferredRefreshRate;
    public int FogOfWarDimness = 100; // what proportion is visible
    public int TargetFramerate = 120;
    public bool UseVSync = true;
    public bool DisableContrails;
    public bool DisableExplosions;
    public bool ShowFPSInChatLog;
    public bool ShowImagesLoadingDuringGameplayInChatLog;
    public bool DarkenChatterScroll;
    public bool ShowRedGlowOnAllEnemies = false;
    public bool AllowToRunInBackground;
    public bool UnitPlaybacks_PauseAfterEach;
    public bool ShowDamageNumbers;
    public float CombatBackgroundBrightness = 1f;
    public bool ShowPlanetNames;
    public MinimapSize MinimapSize = MinimapSize.Medium;
    public MinimapMode MinimapMode = MinimapMode.Normal;
    public string LastSavegame = "";
    public bool LastIronman = false;
    public MetaMapType LastMapType = MetaMapType.Default;
    public StrategicDifficultyType LastStrategicDifficulty = StrategicDifficultyType.Normal;
    public CombatDifficultyType LastCombatDifficulty_MainGame = CombatDifficultyType.LowerNormal;
    public CombatDifficultyType LastCombatDifficulty_Practice = CombatDifficultyType.LowerNormal;
    public SolarMapBackgroundType LastSolarMapBackgroundType = SolarMapBackgroundType.Standard;
    public GameModeType LastGameModeType = GameModeType.Standard;
    public RaceType LastPlayerRace = RaceType.Acutian;
    public int LastStartingYearsIntoGame = 0;
    /// <summary>
    /// The list itself is readonly, so loading adds entries to the list the new object already
    /// holds instead of replacing it.
    /// </summary>
    public readonly List<ConductType> LastConducts = new List<ConductType>();
    public bool LastShowSaveLoadByDate = true; // Last toggle for save/load by date vs game name on the Save/Load screen
    public int NetworkPort = 32327;
    public int MaximumTransmissionUnit = 1400;
    public int DoubleTapMilliseconds = 200;
    public int DoubleClickMilliseconds = 500;
    public bool ReduceVisualStimulation;
    public string LastManualServerIP = "";
    public string LastServerName = "";
    /// <summary>
    /// This value is never written, and the loader recognises its key but discards the value. It
    /// therefore starts at 8 on every load.
    /// </summary>
    public int LastMaxConnectedPlayers = 8;
    public string AdminPassword = "";
    public string AudioCheck = "";
    public string CurrentTexturePack = "";
    public string LastProfileNameSelected;
    public int NumberOfMinutesToAllowPlay = DEFAULT_NumberOfMinutesToAllowPlay;
    public ControlMode CurrentControlMode = ControlMode.KeyboardAction;
    public bool EnableChatLogOffMode;
    public bool KeyboardZoomInCenterOnCursor;
    public bool MouseZoomInCenterOnCursor = true;
    public bool AllowEdgePanning = true;
    public bool AllowEdgePanningInFullscreenMode = true;
    public bool ShowBattlePopups = true;
    public bool ShowDetailedAttitudeEntries = false; // Do not change this to true by default, there needs to be a very strong case made for performance issues in huge games
    public bool ShowDetailedInfluenceEntries = false; // As above
    public bool SuppressMinorNotificationsOnSidebar = true;
    public bool ShowRCIValuesOnAllPlanetOverlays = true;
    /// <summary>
    /// ZoomIncrements, BasePanSpeed, the three zoom speeds, UpdateCheckFilenameWithoutExtension and
    /// DoubleClickMilliseconds are not written or read by this class's serializer. Each load
    /// therefore gives them these initial values.
    /// </summary>
    public int ZoomIncrements = DEFAULT_ZOOM_INCREMENTS;
    public int BasePanSpeed = 400;
    public float KeyboardDirectZoomSpeed = 1f;
    public float WheelZoomSpeed = 3f;
    public float ScenicZoomSpeed = 0.5f;
    public string UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;
    /// <summary>
    /// These start as the defaults. LoadFromDisk then overlays whatever inputbindings.dat holds,
    /// one ReassignBinding call per line.
    /// </summary>
    public InputBindings Bindings = InputBindings.CreateDefaultInputBindings();
    /// <summary>
    /// This can be null until the settings are written or loaded. Both paths create an empty
    /// per-installation set when none exists.
    /// </summary>
    public StatisticSet AllTimeStatistics;
    /// <summary>
    /// These initializers set only the int fields, so the Effective floats would stay 0. The
    /// constructor assigns through the properties to fill them.
    /// </summary>
    private int musicVolume = MUSIC_DEFAULT;
    private int ambientTrackVolume = AMBIENT_DEFAULT;
    private int soundVolume = SOUND_DEFAULT;
    private int voiceTrackVolume = VOICE_DEFAULT;
    /// <summary>
    /// Neither the settings writer nor the settings reader touches this dictionary.
    /// </summary>
    public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();
    /// <summary>
    /// The length is fixed at five. The loader fills at most five entries, ignores extra values and
    /// leaves missing ones false.
    /// </summary>
    public bool[] OptOutStatuses = new bool[5];

    #region Converted to floats for performance (since integer conversions every frame these were VERY slow)
    /// <summary>
    /// Each value is the matching int volume divided by 100 and is kept in step only by the
    /// property setters below. For example, MusicVolume = 70 makes EffectiveMusicVolume 0.7.
    /// </summary>
    public float EffectiveSoundVolume = 0f;
    public float EffectiveMusicVolume = 0f;
    public float EffectiveAmbientTrackVolume = 0f;
    public float EffectiveVoiceTrackVolume = 0f;
    private const double MIN_VOL = -5000;
    #endregion

    public const int AMBIENT_DEFAULT = 20;
    public const int MUSIC_DEFAULT = 70;
    public const int SOUND_DEFAULT = 50;
    public const int VOICE_DEFAULT = 90;
    /// <summary>
    /// This is written as the first line of settings.dat under the key SettingsVersion.
    /// </summary>
    private const int SETTINGS_VERSION = 2;

    public bool DisableAdditiveBlending;
    public bool DestroyMaterialsBetweenFrames;
    public bool DestroySpriteObjectsBetweenFrames;
    /// <summary>
    /// The writer emits this key only when it is true. A file without the key loads it as false.
    /// </summary>
    public bool SimulateLatency = false; //No UI for this, must manually edit setting file!

    /// <summary>
    /// Returns the short description of the first keyboard binding, obeying the current control
    /// mode. When the description is null or empty, it returns the localized "Unbound" text.
    /// </summary>
    public string GetHumanReadableBindingDescription(KeyBind Bind)
    {
        string Result = "";
        // The null check reads this object's Bindings, but the description is taken from
        // Game.Instance.GameSettings. The two are the same only when this is called on the game's
        // current settings object. The same pattern appears in the three helpers below.
        if (Bindings.Bindings[Bind] != null) Result = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(GetFirstOnly: true, GetMouseAndGamepadOnly: false, BindingDisplayPurpose: BindingDisplayPurpose.None, ShouldObeyControlMode: true, ResponseType: ResponseType.Short);

        if (Result == null || Result == "") Result = Language.Current.GetValue("Unbound");
        return Result;
    }
    /// <summary>
    /// Same as the first helper except that it passes SecondaryKeyboardDisplay, so the text comes
    /// from the secondary keyboard display purpose.
    /// </summary>
    public string GetSecondKeyboardHumanReadableBindingDescription(KeyBind Bind)
    {
        string Result = "";
        if (Bindings.Bindings[Bind] != null) Result = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(GetFirstOnly: true, GetMouseAndGamepadOnly: false, BindingDisplayPurpose: BindingDisplayPurpose.SecondaryKeyboardDisplay, ShouldObeyControlMode: true, ResponseType: ResponseType.Short);

        if (Result == null || Result == "") Result = Language.Current.GetValue("Unbound");
        return Result;
    }
    /// <summary>
    /// This overload lets the caller pick the ResponseType instead of always getting the short
    /// form.
    /// </summary>
    public string GetHumanReadableBindingDescription(KeyBind Bind, ResponseType ResponseType)
    {
        string Result = "";
        if (Bindings.Bindings[Bind] != null) Result = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(GetFirstOnly: true, GetMouseAndGamepadOnly: false, BindingDisplayPurpose: BindingDisplayPurpose.None, ShouldObeyControlMode: true, ResponseType: ResponseType);

        if (Result == null || Result == "") Result = Language.Current.GetValue("Unbound");
        return Result;
    }
    /// <summary>
    /// This helper looks only at mouse and gamepad inputs and ignores the control mode. The display
    /// purpose is passed through from the caller.
    /// </summary>
    public string GetHumanReadableMouseBindingDescription(KeyBind Bind, bool ReturnEmptyStringForUnbound, BindingDisplayPurpose BindingDisplayPurpose)
    {
        string Result = "";
        if (Bindings.Bindings[Bind] != null) Result = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(GetFirstOnly: true, GetMouseAndGamepadOnly: true, BindingDisplayPurpose: BindingDisplayPurpose, ShouldObeyControlMode: false, ResponseType: ResponseType.Short);

        // When ReturnEmptyStringForUnbound is true, the raw result is returned as it came back,
        // which may be empty or null, instead of the "Unbound" label.
        if (Result == null || Result == "")
        {
            if (ReturnEmptyStringForUnbound == false) Result = Language.Current.GetValue("Unbound");
        }
        return Result;
    }

    #region Custom volume properties
    /// <summary>
    /// Each setter stores the 0–100 style int and recomputes its Effective float at once. Code that
    /// writes the private fields directly would leave the floats stale.
    /// </summary>
    public int SoundVolume
    {
        get { return soundVolume; }
        set { soundVolume = value; EffectiveSoundVolume = (soundVolume / 100f); }
    }

    public int MusicVolume
    {
        get { return musicVolume; }
        set { musicVolume = value; EffectiveMusicVolume = (musicVolume / 100f); }
    }

    public int AmbientTrackVolume
    {
        get { return ambientTrackVolume; }
        set { ambientTrackVolume = value; EffectiveAmbientTrackVolume = (ambientTrackVolume / 100f); }
    }

    public int VoiceTrackVolume
    {
        get { return voiceTrackVolume; }
        set { voiceTrackVolume = value; EffectiveVoiceTrackVolume = (voiceTrackVolume / 100f); }
    }
    #endregion

	/////////////////////////////////////////////////////////////////////////

	public GameSettings() // constructor
	{
		//initial defaults
		this.FullscreenWidth = Screen.currentResolution.width;
        // Both the fullscreen and the window size start at the current desktop resolution,
        // replacing the 1024 by 768 field initializers. Because the loader builds on a fresh
        // object, a file missing these keys gets the desktop size, later raised to at least 1024
        // by 720.
        this.FullscreenHeight = Screen.currentResolution.height;
        this.FullscreenPreferredRefreshRate = Screen.currentResolution.refreshRate;

        this.WindowWidth = Screen.currentResolution.width;
        this.WindowHeight = Screen.currentResolution.height;

        // Assigning through the properties rather than the fields is what gives the Effective
        // volumes their starting values. For example, 50 becomes 0.5.
        this.SoundVolume = GameSettings.SOUND_DEFAULT;
        this.MusicVolume = GameSettings.MUSIC_DEFAULT;
        this.AmbientTrackVolume = GameSettings.AMBIENT_DEFAULT;
        this.VoiceTrackVolume = GameSettings.VOICE_DEFAULT;
	}

    /// <summary>
    /// Returns an empty string, so every path below is the application data folder followed
    /// directly by the file name.
    /// </summary>
    public static string FileAddendum {
        get {
            ProcessMode mode = Game.Instance.ProcessMode;
            return "";
        }
    }

    /// <summary>
    /// Each file is saved in steps, and every step has its own try block, so one failed step does
    /// not stop the next. For settings.dat, the current file is renamed to settings.bak and then
    /// the new text is written. The bindings file goes through different steps, described below.
    /// </summary>
    public void SaveToDisk()
    {
        string SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
        string SettingsFilepathBackup = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";

        //make the backups
        try
        {
            // Any existing backup is deleted first because File.Move throws when the target
            // already exists. After the move, settings.bak holds the previous settings.
            if (File.Exists(SettingsFilepath))
            {
                if (File.Exists(SettingsFilepathBackup)) File.Delete(SettingsFilepathBackup);
                File.Move(SettingsFilepath, SettingsFilepathBackup);
            }
        }
        catch
        {
            // nevermind, just keep going
        }

        // save original to disk
        StringBuilder FileBuilder = new StringBuilder();
        //serialize to a string builder
        this.WriteStateToStringBuilder(FileBuilder);

        //delete original
        try
        {
            // The old file is removed so the append call writes the new text into a fresh file
            // rather than after old content. After the move above, this normally finds nothing to
            // remove.
            if (File.Exists(SettingsFilepath)) File.Delete(SettingsFilepath);
        }
        catch { }

        //save to original
        try
        {
            // If this write fails, settings.dat may be missing. LoadFromDisk then falls back to
            // settings.bak, which holds the previous save.
            Configuration.AppendTextToFile(SettingsFilepath, FileBuilder.ToString(), 0);
        }
        catch
        {
            //failure, nevermind, we'll try to repair with the backup next boot
        }

        // Input bindings go to a second pair of files with the same folder and addendum.
        SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.dat";
        SettingsFilepathBackup = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
        //make the backups
        try
        {
            // The current inputbindings.dat is renamed to inputbindings.bak, but the steps below
            // then delete that backup and write the new bindings into it.
            if (File.Exists(SettingsFilepath))
            {
                if (File.Exists(SettingsFilepathBackup)) File.Delete(SettingsFilepathBackup);
                File.Move(SettingsFilepath, SettingsFilepathBackup);
            }
        }
        catch
        {
            // nevermind, just keep going
        }

        FileBuilder = new StringBuilder();
        //serialize to a string builder
        this.WriteInputBindingsStateToStringBuilder(FileBuilder);

        //delete backup
        try
        {
            // From here on, the backup file receives the new bindings text first, and the main
            // file receives it after. When every step succeeds, both files hold the same new
            // content.
            if (File.Exists(SettingsFilepathBackup)) File.Delete(SettingsFilepathBackup);
        }
        catch { }

        //save to backup
        try
        {
            Configuration.AppendTextToFile(SettingsFilepathBackup, FileBuilder.ToString(), 0);
        }
        catch { }

        //delete original
        try
        {
            if (File.Exists(SettingsFilepath)) File.Delete(SettingsFilepath);
        }
        catch { }

        //save to original
        try
        {
            Configuration.AppendTextToFile(SettingsFilepath, FileBuilder.ToString(), 0);
        }
        catch
        {
            //failure, nevermind, we'll try to repair with the backup next boot
        }
    }

    /// <summary>
    /// Writes one "Key:Value" line per setting. The key names must match the cases in
    /// DeserializeFromLines exactly, and in several places they differ from the field names:
    /// UseVSync2, AllowEdgePanningInMetaMap, ShowBattlePopups2, DisplayDamageNumbers, NetworkPort2
    /// and TargetFramerate2. Reader and writer must therefore be changed together.
    /// </summary>
    public void WriteStateToStringBuilder( StringBuilder Builder )
	{
        bool useSteamCloud = false;

        // Bools go through Configuration.WriteBool and are read back with Configuration.ReadBool,
        // so the text form is whatever that pair agrees on.
        Builder.AppendLine("SettingsVersion:" + SETTINGS_VERSION.ToString());
        Builder.AppendLine("DisableSound:" + Configuration.WriteBool(this.DisableSound));
        Builder.AppendLine("DisableMusic:" + Configuration.WriteBool(this.DisableMusic));
        Builder.AppendLine("DisableVoice:" + Configuration.WriteBool(this.DisableVoice));
        Builder.AppendLine("UnitPlaybacks_PauseAfterEach:" + Configuration.WriteBool(this.UnitPlaybacks_PauseAfterEach));
        Builder.AppendLine("AutomaticallyCheckForUpdates:" + Configuration.WriteBool(this.AutomaticallyCheckForUpdates));
        Builder.AppendLine("SizeWindow:" + Configuration.WriteBool(this.SizeWindow));
        Builder.AppendLine("UseVSync2:" + Configuration.WriteBool(this.UseVSync));
        Builder.AppendLine("DisableContrails:" + Configuration.WriteBool(this.DisableContrails));
        Builder.AppendLine("DisableExplosions:" + Configuration.WriteBool(this.DisableExplosions));
        Builder.AppendLine("ShowFPSInChatLog:" + Configuration.WriteBool(this.ShowFPSInChatLog));
        Builder.AppendLine("ShowImagesLoadingDuringGameplayInChatLog:" + Configuration.WriteBool(this.ShowImagesLoadingDuringGameplayInChatLog));
        Builder.AppendLine("DarkenChatterScroll:" + Configuration.WriteBool(this.DarkenChatterScroll));
        Builder.AppendLine("ShowRedGlowOnAllEnemies:" + Configuration.WriteBool(this.ShowRedGlowOnAllEnemies));
        Builder.AppendLine("AllowToRunInBackground:" + Configuration.WriteBool(this.AllowToRunInBackground));
        Builder.AppendLine("LastShowSaveLoadByDate:" + Configuration.WriteBool(this.LastShowSaveLoadByDate));
        Builder.AppendLine("IsFullscreen:" + Configuration.WriteBool(this.IsFullscreen));
        Builder.AppendLine("ReduceVisualStimulation:" + Configuration.WriteBool(this.ReduceVisualStimulation));
        Builder.AppendLine( "EnableChatLogOffMode:" + Configuration.WriteBool(this.EnableChatLogOffMode) );
        Builder.AppendLine( "KeyboardZoomInCenterOnCursor:" + Configuration.WriteBool(this.KeyboardZoomInCenterOnCursor) );
        Builder.AppendLine( "MouseZoomInCenterOnCursor:" + Configuration.WriteBool(this.MouseZoomInCenterOnCursor) );
        Builder.AppendLine( "AllowEdgePanningInMetaMap:" + Configuration.WriteBool(this.AllowEdgePanning) );
        Builder.AppendLine( "AllowEdgePanningInFullscreenMode:" + Configuration.WriteBool(this.AllowEdgePanningInFullscreenMode) );
        Builder.AppendLine( "ShowBattlePopups2:" + Configuration.WriteBool(this.ShowBattlePopups) );
        Builder.AppendLine( "ShowDetailedAttitudeEntries:" + Configuration.WriteBool(this.ShowDetailedAttitudeEntries) );
        Builder.AppendLine( "ShowDetailedInfluenceEntries:" + Configuration.WriteBool(this.ShowDetailedInfluenceEntries) );
        Builder.AppendLine( "SuppressMinorNotificationsOnSidebar2:" + Configuration.WriteBool(this.SuppressMinorNotificationsOnSidebar) );
        Builder.AppendLine( "ShowRCIValuesOnAllPlanetOverlays2:" + Configuration.WriteBool(this.ShowRCIValuesOnAllPlanetOverlays) );
        Builder.AppendLine( "DisableAdditiveBlending:" + Configuration.WriteBool(this.DisableAdditiveBlending) );
        Builder.AppendLine( "DestroyMaterialsBetweenFrames:" + Configuration.WriteBool(this.DestroyMaterialsBetweenFrames) );
        Builder.AppendLine( "DestroySpriteObjectsBetweenFrames:" + Configuration.WriteBool(this.DestroySpriteObjectsBetweenFrames) );
        if (this.SimulateLatency) Builder.AppendLine( "SimulateLatency:" + Configuration.WriteBool(this.SimulateLatency) );
        Builder.AppendLine( "LastIronman:" + Configuration.WriteBool(this.LastIronman) );
        Builder.AppendLine( "DisplayDamageNumbers:" + Configuration.WriteBool(this.ShowDamageNumbers) );
        Builder.AppendLine( "ShowPlanetNames:" + Configuration.WriteBool(this.ShowPlanetNames) );

        Builder.AppendLine("WindowWidth:" + this.WindowWidth.ToString());
        Builder.AppendLine("WindowHeight:" + this.WindowHeight.ToString());
        Builder.AppendLine("NetworkPort2:" + this.NetworkPort.ToString());
        Builder.AppendLine( "MaximumTransmissionUnit:" + this.MaximumTransmissionUnit.ToString() );
        // These keys are the private field names. The loader assigns them through the public
        // properties, which also rebuilds the Effective floats.
        Builder.AppendLine("soundVolume:" + this.soundVolume.ToString());
        Builder.AppendLine("musicVolume:" + this.musicVolume.ToString());
        Builder.AppendLine("ambientTrackVolume:" + this.ambientTrackVolume.ToString());
		Builder.AppendLine("voiceTrackVolume:" + this.voiceTrackVolume.ToString());
		Builder.AppendLine("FullscreenWidth:" + this.FullscreenWidth.ToString());
		Builder.AppendLine("FullscreenHeight:" + this.FullscreenHeight.ToString());
        Builder.AppendLine("FogOfWarDimness:" + this.FogOfWarDimness.ToString());
		Builder.AppendLine("FullscreenPreferredRefreshRate:" + this.FullscreenPreferredRefreshRate.ToString());
		Builder.AppendLine("TargetFramerate2:" + this.TargetFramerate.ToString());
        Builder.AppendLine("DoubleTapMilliseconds:" + this.DoubleTapMilliseconds.ToString());
        // Enums are written as their int values. Reading casts the number back without checking
        // it, so an out-of-range number loads as an undefined enum value without an error.
        Builder.AppendLine( "LastMapType:" + (int)this.LastMapType );
        Builder.AppendLine( "LastStrategicDifficulty:" + (int)this.LastStrategicDifficulty );
        Builder.AppendLine( "LastCombatDifficulty_MainGame:" + (int)this.LastCombatDifficulty_MainGame );
        Builder.AppendLine( "LastCombatDifficulty_Practice:" + (int)this.LastCombatDifficulty_Practice );
        Builder.AppendLine( "LastSolarMapBackgroundType:" + (int)this.LastSolarMapBackgroundType );
        Builder.AppendLine( "LastGameModeType:" + (int)this.LastGameModeType );
        Builder.AppendLine( "LastPlayerRace:" + (int)this.LastPlayerRace );
        if (NumberOfMinutesToAllowPlay != DEFAULT_NumberOfMinutesToAllowPlay)
            Builder.AppendLine("NumberOfMinutesToAllowPlay:" + this.NumberOfMinutesToAllowPlay.ToString());
        Builder.AppendLine("LastStartingYearsIntoGame:" + this.LastStartingYearsIntoGame.ToString());
        Builder.AppendLine( "MinimapSize:" + ( (int)this.MinimapSize ).ToString() );
        Builder.AppendLine( "MinimapMode:" + ( (int)this.MinimapMode ).ToString() );
        // This is written with float.ToString and read with Convert.ToSingle, and both use the
        // current culture's number format.
        Builder.AppendLine("CombatBackgroundBrightness:" + this.CombatBackgroundBrightness.ToString());
        // Plain strings are written as they are. The loader keeps only the text between the first
        // and second colon, so a value such as "a:b" loads back as "a".
        Builder.AppendLine( "LastManualServerIP:" + this.LastManualServerIP );
        Builder.AppendLine("LastSavegame:" + this.LastSavegame);
        Builder.AppendLine( "LastServerName:" + this.LastServerName );
        Builder.AppendLine("AdminPassword:" + this.AdminPassword);
        // AudioCheck is written only when it is non-empty. Together with the next two strings, it
        // passes through Compressor.CompressStringGZip with the flag false, and the loader
        // reverses this with DecompressStringGZip.
        if (AudioCheck != null && AudioCheck != "")
            Builder.AppendLine("AudioCheck:" + Compressor.CompressStringGZip(AudioCheck, useSteamCloud));
        Builder.AppendLine("CurrentTexturePack:" + Compressor.CompressStringGZip(this.CurrentTexturePack, useSteamCloud));
        Builder.AppendLine("LastProfileNameSelected:" + Compressor.CompressStringGZip(this.LastProfileNameSelected, useSteamCloud));
        Builder.AppendLine("CurrentControlMode:" + ((int)this.CurrentControlMode).ToString());
        // Writes the conduct values as comma-separated ints with no trailing comma. For example,
        // conducts 2 and 5 give "LastConducts:2,5", and an empty list gives "LastConducts:", which
        // the loader skips.
        Builder.Append("LastConducts:");
        for (int i = 0; i < this.LastConducts.Count; i++)
        {
            if (i != 0) Builder.Append(",");
            Builder.Append((int)this.LastConducts[i]);
        }
        Builder.AppendLine();
        // Each flag is written with Append(bool), the First flag puts commas only between values,
        // and the loader reads each piece with Configuration.ReadBool.
        Builder.Append("OptOutStatuses:");
        bool First = true;
        for (int i = 0; i < this.OptOutStatuses.Length; i++)
        {
            if (First) First = false; else Builder.Append(',');
            Builder.Append(this.OptOutStatuses[i]);
        }
        Builder.AppendLine();

        // Makes sure a statistics set exists, then lets it write its own block tagged "AllTime".
        // The loader matches that tag on a BeginningOfStatisticSet line.
        if ( this.AllTimeStatistics == null ) this.AllTimeStatistics = new StatisticSet( StatisticsSetType.PerInstallation );
        this.AllTimeStatistics.SerializeToStringBuilder( Builder, "AllTime" );
    }

	/// <summary>
	/// The settings come from settings.dat, then settings.bak if the first gives no result, and
	/// otherwise fresh defaults. A missing file, an exception while reading, or a null from
	/// DeserializeFromLines each count as no result. After that, the audio check runs and the
	/// bindings file is applied.
	/// </summary>
	public static GameSettings LoadFromDisk()
	{
        GameSettings Result = null;

        string SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
        if (File.Exists(SettingsFilepath))
        {
            try
            {
                string[] Lines = File.ReadAllLines(SettingsFilepath);
                Result = DeserializeFromLines(Lines);
            }
            catch ( Exception e )
            {
                ZenmevelDebugging.ZenmevelDebugLog(e);
                //failure, nevermind, we'll simply fall back on the backup
            }
        }
        //attempt to fallback on the backup
        if (Result == null)
        {
            // Reaching this point means settings.dat was absent, unreadable or rejected by the
            // parser.
            SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
            if (File.Exists(SettingsFilepath))
            {
                try
                {
                    string[] Lines = File.ReadAllLines(SettingsFilepath);
                    Result = DeserializeFromLines(Lines);
                }
                catch ( Exception e )
                {
                    ZenmevelDebugging.ZenmevelDebugLog(e);
                }
            }
        }

        // Fresh defaults come from the constructor: desktop resolution, default volumes and
        // default bindings.
        if ( Result == null ) Result = new GameSettings();

        Game.Instance.CheckAudio(Result.AudioCheck);
        // In developer mode the bindings are reset to defaults here. The saved bindings file is
        // still applied on top by the next call.
        if (Game.Instance.IsDeveloperMode) Result.Bindings = InputBindings.CreateDefaultInputBindings(); //Developer gets fresh default bindings
        // Bindings are read after the settings object exists because they are applied to its
        // Bindings through ReassignBinding.
        Result.ReadInputBindings("", "inputbindings");
        
        return Result;
	}

    /// <summary>
    /// Builds the path from the folder, the subdirectory, the addendum and the file name plus
    /// ".dat". For example, ("", "inputbindings") reads inputbindings.dat.
    /// </summary>
    public void ReadInputBindings( string SubdirectoryName, string FilenameWithoutExtension )
    {
        string SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + SubdirectoryName + FileAddendum + FilenameWithoutExtension + ".dat";
        // The backup is tried only when this file does not exist. If the file exists but reading
        // it throws, the error is logged and no backup is read.
        if (File.Exists(SettingsFilepath))
        {
            try
            {
                string[] Lines = File.ReadAllLines(SettingsFilepath);
                DeserializeInputBindingsStateFromLines(Lines);
            }
            catch ( Exception e )
            {
                ZenmevelDebugging.ZenmevelDebugLog(e);
            }
        }
        else
        {
            // The fallback path uses neither SubdirectoryName nor FilenameWithoutExtension. It
            // always points to inputbindings.bak in the folder root.
            SettingsFilepath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
            if (File.Exists(SettingsFilepath))
            {
                try
                {
                    string[] Lines = File.ReadAllLines(SettingsFilepath);
                    DeserializeInputBindingsStateFromLines(Lines);
                }
                catch ( Exception e )
                {
                    ZenmevelDebugging.ZenmevelDebugLog(e);
                }
            }
        } 
    }

    /// <summary>
    /// Starts from a constructor-made object, so any key absent from the file keeps its default.
    /// Unknown keys match no case and are skipped. Any exception on a line logs it and makes the
    /// whole call return null, which sends LoadFromDisk to the backup file.
    /// </summary>
    public static GameSettings DeserializeFromLines( string[] Lines )
    {
        GameSettings Result = new GameSettings();

        int DataVersion = -1;
        for (int i = 0; i < Lines.Length; i++)
        {
            string Line = Lines[i];
            try
            {
                // Lines with no colon are skipped. Only Split[1] is used, so any text after a
                // second colon is dropped.
                string[] Split = Line.Split(':');
                if (Split.Length < 2) continue;
                string MainPart = Split[0];
                string SubPart = Split[1];
                switch (MainPart)
                {
                    case "DisableSound": Result.DisableSound = Configuration.ReadBool(SubPart); break;
                    case "DisableMusic": Result.DisableMusic = Configuration.ReadBool(SubPart); break;
                    case "DisableVoice": Result.DisableVoice = Configuration.ReadBool(SubPart); break;
                    case "UnitPlaybacks_PauseAfterEach": Result.UnitPlaybacks_PauseAfterEach = Configuration.ReadBool(SubPart); break;
                    case "AutomaticallyCheckForUpdates": Result.AutomaticallyCheckForUpdates = Configuration.ReadBool(SubPart); break;
                    case "SizeWindow": Result.SizeWindow = Configuration.ReadBool(SubPart); break;
                    case "UseVSync2": Result.UseVSync = Configuration.ReadBool(SubPart); break;
                    case "DisableContrails": Result.DisableContrails = Configuration.ReadBool(SubPart); break;
                    case "DisableExplosions": Result.DisableExplosions = Configuration.ReadBool(SubPart); break;
                    case "ShowFPSInChatLog": Result.ShowFPSInChatLog = Configuration.ReadBool(SubPart); break;
                    case "ShowImagesLoadingDuringGameplayInChatLog": Result.ShowImagesLoadingDuringGameplayInChatLog = Configuration.ReadBool(SubPart); break;
                    case "DarkenChatterScroll": Result.DarkenChatterScroll = Configuration.ReadBool(SubPart); break;
                    case "ShowRedGlowOnAllEnemies": Result.ShowRedGlowOnAllEnemies = Configuration.ReadBool(SubPart); break;
                    case "AllowToRunInBackground": Result.AllowToRunInBackground = Configuration.ReadBool(SubPart); break;
                    case "LastShowSaveLoadByDate": Result.LastShowSaveLoadByDate = Configuration.ReadBool(SubPart); break;
                    case "IsFullscreen": Result.IsFullscreen = Configuration.ReadBool(SubPart); break;
                    case "ReduceVisualStimulation": Result.ReduceVisualStimulation = Configuration.ReadBool(SubPart); break;
                    case "EnableChatLogOffMode": Result.EnableChatLogOffMode = Configuration.ReadBool(SubPart); break;
                    case "KeyboardZoomInCenterOnCursor": Result.KeyboardZoomInCenterOnCursor = Configuration.ReadBool(SubPart); break;
                    case "MouseZoomInCenterOnCursor": Result.MouseZoomInCenterOnCursor = Configuration.ReadBool(SubPart); break;
                    case "AllowEdgePanningInMetaMap": Result.AllowEdgePanning = Configuration.ReadBool(SubPart); break;
                    case "AllowEdgePanningInFullscreenMode": Result.AllowEdgePanningInFullscreenMode = Configuration.ReadBool(SubPart); break;
                    case "ShowBattlePopups2": Result.ShowBattlePopups = Configuration.ReadBool(SubPart); break;
                    case "ShowDetailedAttitudeEntries": Result.ShowDetailedAttitudeEntries = Configuration.ReadBool(SubPart); break;
                    case "ShowDetailedInfluenceEntries": Result.ShowDetailedInfluenceEntries = Configuration.ReadBool(SubPart); break;
                    case "ShowRCIValuesOnAllPlanetOverlays2": Result.ShowRCIValuesOnAllPlanetOverlays = Configuration.ReadBool(SubPart); break;
                    case "SuppressMinorNotificationsOnSidebar2": Result.SuppressMinorNotificationsOnSidebar = Configuration.ReadBool(SubPart); break;
                    case "DisableAdditiveBlending": Result.DisableAdditiveBlending = Configuration.ReadBool(SubPart); break;
                    case "DestroyMaterialsBetweenFrames": Result.DestroyMaterialsBetweenFrames = Configuration.ReadBool(SubPart); break;
                    case "DestroySpriteObjectsBetweenFrames": Result.DestroySpriteObjectsBetweenFrames = Configuration.ReadBool(SubPart); break;
                    case "SimulateLatency": Result.SimulateLatency = Configuration.ReadBool(SubPart); break;
                    case "LastIronman": Result.LastIronman = Configuration.ReadBool(SubPart); break;
                    case "DisplayDamageNumbers": Result.ShowDamageNumbers = Configuration.ReadBool(SubPart); break;
                    case "ShowPlanetNames": Result.ShowPlanetNames = Configuration.ReadBool(SubPart); break;

                    // DataVersion is set from the file, but nothing after the loop reads it.
                    case "SettingsVersion": DataVersion = Convert.ToInt32(SubPart); break;
                    case "WindowWidth": Result.WindowWidth = Convert.ToInt32(SubPart); break;
                    case "WindowHeight": Result.WindowHeight = Convert.ToInt32(SubPart); break;
                    case "NetworkPort2": Result.NetworkPort = Convert.ToInt32(SubPart); break;
                    case "MaximumTransmissionUnit": Result.MaximumTransmissionUnit = Convert.ToInt32(SubPart); break;
                    // Assigning through the properties keeps the Effective floats in step. For
                    // example, "soundVolume:50" gives SoundVolume 50 and EffectiveSoundVolume 0.5.
                    case "soundVolume": Result.SoundVolume = Convert.ToInt32(SubPart); break;
                    case "musicVolume": Result.MusicVolume = Convert.ToInt32(SubPart); break;
                    case "ambientTrackVolume": Result.AmbientTrackVolume = Convert.ToInt32(SubPart); break;
                    case "voiceTrackVolume": Result.VoiceTrackVolume = Convert.ToInt32(SubPart); break;
                    case "FullscreenWidth": Result.FullscreenWidth = Convert.ToInt32(SubPart); break;
                    case "FullscreenHeight": Result.FullscreenHeight = Convert.ToInt32(SubPart); break;
                    case "FullscreenPreferredRefreshRate": Result.FullscreenPreferredRefreshRate = Convert.ToInt32(SubPart); break;
                    case "FogOfWarDimness": Result.FogOfWarDimness = Convert.ToInt32(SubPart); break;
                    case "TargetFramerate2": Result.TargetFramerate = Convert.ToInt32(SubPart); break;
                    case "DoubleTapMilliseconds": Result.DoubleTapMilliseconds = Convert.ToInt32(SubPart); break;
                    // The key is recognised, but its value is discarded.
                    case "LastMaxConnectedPlayers": break;
                    case "NumberOfMinutesToAllowPlay": Result.NumberOfMinutesToAllowPlay = Convert.ToInt32(SubPart); break;
                    case "LastMapType": Result.LastMapType = (MetaMapType)Convert.ToInt32(SubPart); break;
                    case "LastStrategicDifficulty": Result.LastStrategicDifficulty = (StrategicDifficultyType)Convert.ToInt32(SubPart); break;
                    case "LastCombatDifficulty_MainGame": Result.LastCombatDifficulty_MainGame = (CombatDifficultyType)Convert.ToInt32(SubPart); break;
                    case "LastCombatDifficulty_Practice": Result.LastCombatDifficulty_Practice = (CombatDifficultyType)Convert.ToInt32(SubPart); break;
                    case "LastSolarMapBackgroundType": Result.LastSolarMapBackgroundType = (SolarMapBackgroundType)Convert.ToInt32(SubPart); break;
                    case "LastGameModeType": Result.LastGameModeType = (GameModeType)Convert.ToInt32(SubPart); break;
                    case "LastPlayerRace": Result.LastPlayerRace = (RaceType)Convert.ToInt32(SubPart); break;
                    case "LastStartingYearsIntoGame": Result.LastStartingYearsIntoGame = Convert.ToInt32(SubPart); break;
                    case "MinimapSize": Result.MinimapSize = (MinimapSize)Convert.ToInt32(SubPart); break;
                    case "MinimapMode": Result.MinimapMode = (MinimapMode)Convert.ToInt32(SubPart); break;
                    case "CombatBackgroundBrightness": Result.CombatBackgroundBrightness = Convert.ToSingle(SubPart); break;
                    case "LastManualServerIP": Result.LastManualServerIP = SubPart; break;
                    case "LastSavegame": Result.LastSavegame = SubPart; break;
                    case "LastServerName": Result.LastServerName = SubPart; break;
                    case "AdminPassword": Result.AdminPassword = SubPart; break;
                    case "CurrentControlMode": Result.CurrentControlMode = (ControlMode)Convert.ToInt32(SubPart); break;
                    case "AudioCheck": Result.AudioCheck = Compressor.DecompressStringGZip(SubPart, false); break;
                    case "CurrentTexturePack": Result.CurrentTexturePack = Compressor.DecompressStringGZip(SubPart, false); break;
                    case "LastProfileNameSelected": Result.LastProfileNameSelected = Compressor.DecompressStringGZip(SubPart, false); break;
                    // An empty value adds nothing. Otherwise every comma-separated piece must
                    // parse as an int, or the exception makes the whole load return null.
                    case "LastConducts":
                        {
                            if (SubPart.Length > 0)
                            {
                                string[] SubSplit = SubPart.Split(',');
                                for (int j = 0; j < SubSplit.Length; j++)
                                {
                                    Result.LastConducts.Add((ConductType)Convert.ToInt32(SubSplit[j]));
                                }
                            }
                        }
                        break;
                    case "OptOutStatuses":
                        {
                            if (SubPart.Length > 0)
                            {
                                string[] SubSplit = SubPart.Split(',');
                                // The loop stops at whichever is shorter, the pieces or the
                                // five-slot array. For example, "True,False,True" sets the first
                                // three slots and leaves the last two false.
                                for (int j = 0; j < SubSplit.Length && j < Result.OptOutStatuses.Length; j++)
                                {
                                    Result.OptOutStatuses[j] = Configuration.ReadBool( SubSplit[j]);
                                }
                            }
                        }
                        break;
                    case "BeginningOfStatisticSet":
                        {
                            // The index i is passed by ref, so the statistics reader can move the
                            // outer loop's position. Only the "AllTime" tag is read; any other tag
                            // leaves the line ignored.
                            if ( SubPart ==  "AllTime" ) Result.AllTimeStatistics = StatisticSet.ReadFromStringArray( Lines, ref i, StatisticsSetType.PerInstallation );
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Returning null here discards every value read so far instead of keeping a
                // partial result.
                MainCameraLogic.Instance.LogWritten("GS1: " + e.ToString(), e.StackTrace, LogType.Error, e);
                return null;
            }
        }
        // Resolution clamping runs only after a successful parse. Statistics are filled in if the
        // file had no "AllTime" block.
        Result.ClampResolutionValues();
        if ( Result.AllTimeStatistics == null ) Result.AllTimeStatistics = new StatisticSet( StatisticsSetType.PerInstallation );
        return Result;
	}
    /// <summary>
    /// Raises each width to at least 1024 and each height to at least 720, and leaves larger values
    /// alone. For example, a window of 800 by 600 becomes 1024 by 720, while 1920 by 1080 stays.
    /// </summary>
    public void ClampResolutionValues()
    {
        if (WindowWidth < 1024) WindowWidth = 1024;
        if (WindowHeight < 720) WindowHeight = 720;
        if (FullscreenWidth < 1024) FullscreenWidth = 1024;
        if (FullscreenHeight < 720) FullscreenHeight = 720;
    }

    /// <summary>
    /// Writes one line per binding in this form: "KeyBinding:" followed by the bind name, then
    /// eight fields separated by "|" (two keys, two modifiers, mouse, joystick, axis,
    /// noise-canceling index). Enum names are written as text, so renaming an enum member makes
    /// older lines fail to parse later.
    /// </summary>
    private void WriteInputBindingsStateToStringBuilder( StringBuilder Builder )
    {
        foreach (KeyValuePair<KeyBind, InputBindings.InputKeyBinding> pair in this.Bindings.Bindings)
        {
            Builder.Append("KeyBinding:");
            Builder.Append(pair.Key.ToString());
            if (pair.Value != null)
            {
                Builder.Append("|").Append(pair.Value.KeyboardKey1.ToString());
                Builder.Append("|").Append(pair.Value.KeyboardKey2.ToString());
                Builder.Append("|").Append(pair.Value.KeyboardModifierKey1.ToString());
                Builder.Append("|").Append(pair.Value.KeyboardModifierKey2.ToString());
                Builder.Append("|").Append(pair.Value.MouseKey.ToString());
                Builder.Append("|").Append(pair.Value.JoystickKey.ToString());
                Builder.Append("|").Append(pair.Value.Axis.ToString());
                Builder.Append("|").Append(pair.Value.AxisNoiseCancelingIndex);
            }
            else
            {
                // A null binding is written as seven "None" fields and an index of 0. On reading,
                // this parses as a real binding with every key set to None rather than as null.
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("0");
            }
            Builder.AppendLine();
        }
    }
    /// <summary>
    /// Applies each parsable "KeyBinding" line to the existing Bindings, so binds absent from the
    /// file keep their current values. A failure on one line is logged or swallowed, and the rest
    /// of the lines still load.
    /// </summary>
    private void DeserializeInputBindingsStateFromLines( string[] Lines )
    {
        // The shared reassignment buffer is emptied before the lines are applied.
        InputBindings.tempReassignBindingBuffer.Clear();
        for (int i = 0; i < Lines.Length; i++)
        {
            string Line = Lines[i];
            try
            {
                // A line without a colon throws at Split[1]. The outer catch logs it and moves on
                // to the next line.
                string[] Split = Line.Split(':');
                string MainPart = Split[0];
                string SubPart = Split[1];
                switch (MainPart)
                {
                    case "KeyBinding":
                        try
                        {
                            string[] Data = SubPart.Split('|');
                            // A line needs at least seven fields: the bind name and six key codes.
                            // Shorter lines are silently ignored. If any name fails Enum.Parse,
                            // the inner catch skips the line and that binding keeps its current
                            // value.
                            if (Data.Length >= 7)
                            {
                                KeyBind Bind = (KeyBind)Enum.Parse(typeof(KeyBind), Data[0]);
                                KeyCode KeyboardKey1 = (KeyCode)Enum.Parse(typeof(KeyCode), Data[1]);
                                KeyCode KeyboardKey2 = (KeyCode)Enum.Parse(typeof(KeyCode), Data[2]);
                                KeyCode KeyboardModifierKey1 = (KeyCode)Enum.Parse(typeof(KeyCode), Data[3]);
                                KeyCode KeyboardModifierKey2 = (KeyCode)Enum.Parse(typeof(KeyCode), Data[4]);
                                KeyCode MouseKey = (KeyCode)Enum.Parse(typeof(KeyCode), Data[5]);
                                KeyCode JoystickKey = (KeyCode)Enum.Parse(typeof(KeyCode), Data[6]);
                                CustomAxis Axis = CustomAxis.None;
                                int CancelingIndex = 5;
                                // Lines with only seven fields take the axis and noise-canceling
                                // index from the bindings' own per-bind defaults. The index 5 set
                                // above is replaced in both branches.
                                if (Data.Length > 7) Axis = (CustomAxis)Enum.Parse(typeof(CustomAxis), Data[7]);
                                else Axis = Bindings.GetCustomAxisForBinding(Bind);
                                if (Data.Length > 8) CancelingIndex = Convert.ToInt32(Data[8]);
                                else CancelingIndex = Bindings.GetCustomAxisNoiseCancelingIndexForBinding(Bind);

                                // Every parsed field is handed to ReassignBinding at once, so the
                                // axis and index travel together with the key codes.
                                Bindings.ReassignBinding(Bind, KeyboardKey1, KeyboardKey2, KeyboardModifierKey1, KeyboardModifierKey2, MouseKey, JoystickKey, Axis, CancelingIndex);
                            }
                        }
                        catch
                        {
                            //nevermind these
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MainCameraLogic.Instance.LogWritten("IB1: " + e.ToString(), e.StackTrace, LogType.Error, e);
            }
        }
    }
}
#endregion
