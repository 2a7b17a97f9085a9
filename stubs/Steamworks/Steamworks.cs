// Stand-in for the Steamworks.NET sign-in/overlay/achievement service (namespace Steamworks), holding only
// what SteamworksController.cs calls. Steam is not rebuilt: Init answers as a running client whose persona
// is the OS user's name, achievements set are kept in memory for the run, the overlay never opens and
// RunCallbacks has nothing to deliver.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool IsInitialized = false;

        public static bool Init()
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// The overlay never opens, so no GameOverlayActivated_t or other callback is ever due.
        /// </summary>
        public static void RunCallbacks()
        {
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }
    }

    public static class SteamUserStats
    {
        // Achievements set during this run; StoreStats has no backend to send them to.
        private static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement( string pchName )
        {
            if ( !SteamAPI.IsInitialized || pchName == null )
                return false;
            achieved.Add( pchName );
            return true;
        }

        public static bool GetAchievement( string pchName, out bool pbAchieved )
        {
            pbAchieved = false;
            if ( !SteamAPI.IsInitialized || pchName == null )
                return false;
            pbAchieved = achieved.Contains( pchName );
            return true;
        }

        public static bool StoreStats()
        {
            return SteamAPI.IsInitialized;
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
