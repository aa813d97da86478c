// Stands in for the Steam client's entry points (SteamAPI, SteamUtils, SteamFriends, SteamApps) plus the host's settings.
namespace Steamworks
{
    /// <summary>Stand-in-only settings the host (or a test) sets before SteamAPI.Init.</summary>
    public static class SteamStandIn
    {
        /// <summary>Whether the Steam client is up. Init fails while false; every call does nothing while false.</summary>
        public static bool Running;
        public static string PersonaName = "Player";
        /// <summary>Steam's language name, e.g. "english", "spanish", "schinese".</summary>
        public static string GameLanguage = "english";
        public static uint AppId = 480;

        /// <summary>The one local user.</summary>
        public static readonly CSteamID LocalUser = new CSteamID(76561197960265729UL);

        /// <summary>Back to defaults: client down, not initialised, no stats, leaderboards, items, queued results or callbacks.</summary>
        public static void Reset()
        {
            Running = false;
            PersonaName = "Player";
            GameLanguage = "english";
            AppId = 480;
            SteamAPI.initialized = false;
            Dispatch.Reset();
            SteamUserStats.ResetServer();
            SteamUGC.ResetServer();
            global::SteamManager.ResetStandIn();
        }

        internal static bool Active => SteamAPI.initialized && Running;
        internal static ulong GameId => AppId;
        internal static uint Now => (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        internal static string Clip(string s, uint cch) => s == null ? "" : cch == 0 ? "" : s.Length >= cch ? s.Substring(0, (int)cch - 1) : s;
    }

    public static class SteamAPI
    {
        internal static bool initialized;

        public static bool Init()
        {
            if (!SteamStandIn.Running) return false;
            initialized = true;
            return true;
        }

        public static void RunCallbacks()
        {
            if (SteamStandIn.Active) Dispatch.Run();
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => SteamStandIn.Active ? new AppId_t(SteamStandIn.AppId) : AppId_t.Invalid;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamStandIn.Active ? SteamStandIn.PersonaName ?? "" : "";

        /// <summary>The local user is the only user known; anyone else is "[unknown]".</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (!SteamStandIn.Active) return "";
            return steamIDFriend == SteamStandIn.LocalUser ? SteamStandIn.PersonaName ?? "" : "[unknown]";
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() => SteamStandIn.Active ? SteamStandIn.GameLanguage ?? "" : "";
    }
}
