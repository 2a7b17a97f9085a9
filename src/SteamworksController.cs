using System;
using UnityEngine;

using Steamworks;

class SteamworksController {
    public static bool IsRunningAchievements {
        get {
            if( IsRunning && !Game.Instance.IsTrialModeEffective )
                return true;

            return false;
        }
    }

	public static void Initialize() {
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Steamworks Init", Verbosity.Silent );

        try {
            IsRunning = SteamAPI.Init();
        } catch ( Exception e ) {
            if( e is DllNotFoundException )
                return;

            ZenmevelDebugging.ZenmevelDebugLog( e.ToString(), Verbosity.Silent );
        }

        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Steamworks IsRunning: " + IsRunning, Verbosity.Silent );
    }

    public static void InitData() {
    }

    public static void OnOverlayChanged( GameOverlayActivated_t pCallback ) {
        isOverlayActive = (pCallback.m_bActive != 0);
    }

    public static string RunningCheck() {
        if( !IsRunning ) {
            return Game.Instance.IsSteamVersion ? "InitSteam Failed!" : "";
        }

        if (IsRunning)
            PersonaName = GetSteamPersona();

        try {
            InitData();
        }
        catch ( Exception exc ) {
            ZenmevelDebugging.ZenmevelDebugLog(exc); 
            return Game.Instance.IsSteamVersion ? "InitData Failed" : "";
        }

        ZenmevelGUIManager.Instance.AddLocalMessage("Steam User logged in: " + PersonaName, ColorMath.White);
        return "";
    }
    public static bool IsRunning = false;
    public static string PersonaName = "";
    static bool isOverlayActive = false;

    static string GetSteamPersona() {
        return SteamFriends.GetPersonaName();
    }

    public static void Shutdown() {
        if ( !IsRunning )
            return;
        IsRunning = false;

        try {
#if UNITY_5
            SteamAPI.Shutdown();
#else
            SteamAPI.Shutdown();
#endif
        } catch ( Exception exc ) {
        }
    }

    private static bool IsGettingStats = false;
    public static bool HasLoadedStats = false;

    public static void GetCurrentStats() {
        if( ! IsRunning ||
            IsGettingStats ||
            HasLoadedStats )
            return;
        IsGettingStats = true;

        try {
        } catch ( Exception exc ) {
            IsGettingStats = false;
        }
    }

    public static bool GetHasValidStats() {
        if ( ! IsRunning )
            return false;

        try {
            return true;
        } catch ( Exception exc ) {
            return false;
        }
    }

    public static void SetAchievement( string AchievementName ) {
        if ( ! IsRunning ||
              Game.Instance.IsTrialModeEffective )
            return;

        try {
            SteamUserStats.SetAchievement( AchievementName );
        } catch ( Exception exc ) {
        }
    }

    public static void FinishSetAchievements() {
        if (!IsRunning ||
              Game.Instance.IsTrialModeEffective)
            return;

        try {
            //Store them to the Steam backend
            SteamUserStats.StoreStats();
        }
        catch (Exception exc) {
        }
    }

    public static bool GetAchievement( string AchievementName ) {
        if ( ! IsRunning ||
             ! HasLoadedStats ||
               Game.Instance.IsTrialModeEffective )
            return false;

        try {
            bool result = false;
            if ( SteamUserStats.GetAchievement( AchievementName, out result ) )
                return result;
            return false;
        } catch ( Exception exc ) {
            return false;
        }
    }

    public static bool GetIsOverlayActive() {
        if ( ! IsRunning )
            return false;

        try {
            return isOverlayActive;
        } catch ( Exception e ) {
            return false;
        }
    }

    public static void LogScoreToLeaderboard( string Scoreboard, int Score ) {
        if ( ! IsRunning ||
                Game.Instance.IsTrialModeEffective )
            return;

        try {
        } catch ( Exception exc ) {
            if( Configuration.GetApplicationPlatform() == RuntimePlatform.LinuxPlayer )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( exc.ToString(), Verbosity.Displayed );
        }
    }

    public static DateTime LastChecked = DateTime.Now;
    public static bool IsOverlayActive = false;
    public static void PerCycleCheck() {
        if ( ! IsRunning )
            return;

        if( ( DateTime.Now - LastChecked ).TotalMilliseconds < 500 )
            return;

        if( Game.Instance == null || Game.Instance.GameSettings == null )
            return;
        try {
            SteamAPI.RunCallbacks();
        } catch {
        }

        IsOverlayActive = GetIsOverlayActive();

        if( ! MainMenu.Instance.ShouldBeDrawnNextGUIFrame || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( IsGettingStats ) {
            if ( GetHasValidStats() ) {
                HasLoadedStats = true;
                IsGettingStats = false;
                Game.Instance.GameSettings.CompletedAchievementsSteam.Clear();

                bool NeedToMarkSteamUserStats = false;
                string Identifier = "";
                foreach ( Achievement Achieve in Achievement.Achievements.Values ) {
                    Identifier = Achieve.Type.ToString();
                    if ( ! Achieve.IsToBeDisplayed ||
                         ! Achieve.IsValid )
                        continue;

                    //if this person has it on Steam, show it in the game
                    if ( GetAchievement( Identifier ) )
                        Game.Instance.GameSettings.CompletedAchievementsSteam[Achieve.Type] = true;
                    else {
                        //if this person completed the achievement before, but the local DB is not updated with that info, then update
                        //THIS TIME ONLY
                        if( Game.Instance.GameSettings.AllTimeStatistics != null &&
                            Game.Instance.GameSettings.AllTimeStatistics.Achievements != null &&
                            Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( Achieve.Type ) ) {
                            SetAchievement( Identifier );
                            NeedToMarkSteamUserStats = true;
                        }
                    }
                }

                if ( NeedToMarkSteamUserStats ) {
                    FinishSetAchievements();
                }
            }
        } else {
            if ( ! HasLoadedStats )
                GetCurrentStats();
        }
    }
}
