// Stands in for Steam's user stats, achievements and leaderboards (client cache and servers, one local user, in memory).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        // ---- stats and achievements ----
        // There is no partner-site schema: any name is a stat or achievement; stats are set as int only.
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<string> unlockedSinceStore = new List<string>();
        // Global stats: the sum of every user's value (here the one user's), its changes added when StoreStats sends them.
        static readonly Dictionary<string, long> globalInt = new Dictionary<string, long>(), pendingInt = new Dictionary<string, long>();
        // What the last RequestGlobalStats brought back (null until one arrived).
        static Dictionary<string, long> seenGlobalInt;
        static bool statsLoaded;   // set when UserStatsReceived_t is delivered, as the client has the user's stats only then

        internal static void ResetServer()
        {
            statsLoaded = false; seenGlobalInt = null; pendingInt.Clear(); unlockedSinceStore.Clear();
            intStats.Clear(); achieved.Clear(); globalInt.Clear();
            boards.Clear(); downloads.Clear(); downloadDetails.Clear(); nextEntries = 1; uploadOrder = 0;
        }

        static bool Ready => SteamStandIn.Active && statsLoaded;

        public static bool RequestCurrentStats()
        {
            if (!SteamStandIn.Active) return false;
            Dispatch.Post(new UserStatsReceived_t { m_nGameID = SteamStandIn.GameId, m_eResult = EResult.k_EResultOK },
                () => statsLoaded = true);
            return true;
        }

        public static SteamAPICall_t RequestGlobalStats(int nHistoryDays)
        {
            if (!SteamStandIn.Active || nHistoryDays < 0 || nHistoryDays > 60) return SteamAPICall_t.Invalid;
            return Dispatch.Call(new GlobalStatsReceived_t { m_nGameID = SteamStandIn.GameId, m_eResult = EResult.k_EResultOK },
                () => seenGlobalInt = new Dictionary<string, long>(globalInt));
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!Ready || pchName == null) return false;
            intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData)
        {
            pData = 0;
            return Ready && pchName != null && !intStats.ContainsKey(pchName);
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!Ready || pchName == null) return false;
            intStats.TryGetValue(pchName, out int old);
            intStats[pchName] = nData;
            pendingInt[pchName] = (pendingInt.TryGetValue(pchName, out long p) ? p : 0) + nData - old;
            return true;
        }

        public static bool GetGlobalStat(string pchStatName, out long pData)
        {
            pData = 0;
            if (!SteamStandIn.Active || seenGlobalInt == null || pchStatName == null) return false;
            seenGlobalInt.TryGetValue(pchStatName, out pData);
            return true;
        }

        public static bool GetGlobalStat(string pchStatName, out double pData)
        {
            pData = 0;
            return SteamStandIn.Active && seenGlobalInt != null && pchStatName != null && !seenGlobalInt.ContainsKey(pchStatName);
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!Ready || pchName == null) return false;
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!Ready || pchName == null) return false;
            if (achieved.Add(pchName)) unlockedSinceStore.Add(pchName);
            return true;
        }

        /// <summary>Without a schema the display name is the API name, the description is empty and nothing is hidden.</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            if (!Ready || pchName == null) return "";
            switch (pchKey)
            {
                case "name": return pchName;
                case "hidden": return "0";
                default: return "";
            }
        }

        /// <summary>Sends the changes: global sums grow, UserStatsStored_t and one UserAchievementStored_t per new unlock follow.</summary>
        public static bool StoreStats()
        {
            if (!Ready) return false;
            foreach (var kv in pendingInt) globalInt[kv.Key] = (globalInt.TryGetValue(kv.Key, out long g) ? g : 0) + kv.Value;
            pendingInt.Clear();
            Dispatch.Post(new UserStatsStored_t { m_nGameID = SteamStandIn.GameId, m_eResult = EResult.k_EResultOK });
            foreach (var name in unlockedSinceStore)
                Dispatch.Post(new UserAchievementStored_t { m_nGameID = SteamStandIn.GameId, m_rgchAchievementName = name });
            unlockedSinceStore.Clear();
            return true;
        }

        /// <summary>Clears the user's stats (and achievements if asked) on the server at once; global sums stay.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamStandIn.Active) return false;
            intStats.Clear(); pendingInt.Clear();
            if (bAchievementsToo) { achieved.Clear(); unlockedSinceStore.Clear(); }
            return true;
        }

        // ---- leaderboards: sorted descending, each user's score kept once ----
        sealed class Row { public CSteamID User; public int Score; public int[] Details; public long Order; }
        sealed class Board { public string Name; public readonly List<Row> Rows = new List<Row>(); }

        static readonly List<Board> boards = new List<Board>();    // handle = index + 1
        static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        static readonly Dictionary<ulong, int[][]> downloadDetails = new Dictionary<ulong, int[][]>();
        static ulong nextEntries = 1;
        static long uploadOrder;

        static Board BoardOf(SteamLeaderboard_t h) =>
            h.m_SteamLeaderboard >= 1 && h.m_SteamLeaderboard <= (ulong)boards.Count ? boards[(int)h.m_SteamLeaderboard - 1] : null;

        // Higher score first; on a tie the earlier upload ranks higher.
        static List<Row> Ranked(Board b) => b.Rows.OrderByDescending(r => r.Score).ThenBy(r => r.Order).ToList();

        /// <summary>Finds the named board, creating it (descending, numeric) on first use.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            if (!SteamStandIn.Active) return SteamAPICall_t.Invalid;
            var result = new LeaderboardFindResult_t();
            if (!string.IsNullOrEmpty(pchLeaderboardName) && pchLeaderboardName.Length <= 128)
            {
                int i = boards.FindIndex(b => b.Name == pchLeaderboardName);
                if (i < 0) { boards.Add(new Board { Name = pchLeaderboardName }); i = boards.Count - 1; }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)i + 1);
                result.m_bLeaderboardFound = 1;
            }
            return Dispatch.Call(result);
        }

        /// <summary>Global (the one request made): ranks nRangeStart..nRangeEnd (1-based).</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            Board b = SteamStandIn.Active ? BoardOf(hSteamLeaderboard) : null;
            if (b == null) return SteamAPICall_t.Invalid;
            var ranked = Ranked(b);
            int from = Math.Max(1, nRangeStart), to = Math.Min(nRangeEnd, ranked.Count);
            var entries = new List<LeaderboardEntry_t>();
            var details = new List<int[]>();
            for (int rank = from; rank <= to; rank++)
            {
                var r = ranked[rank - 1];
                entries.Add(new LeaderboardEntry_t { m_steamIDUser = r.User, m_nScore = r.Score });
                details.Add(r.Details);
            }
            ulong h = nextEntries++;
            downloads[h] = entries.ToArray();
            downloadDetails[h] = details.ToArray();
            return Dispatch.Call(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(h) });
        }

        /// <summary>False for an unknown handle or an index past the end; copies up to cDetailsMax details.</summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default;
            if (!SteamStandIn.Active || !downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out var list)) return false;
            if (index < 0 || index >= list.Length) return false;
            pLeaderboardEntry = list[index];
            var d = downloadDetails[hSteamLeaderboardEntries.m_SteamLeaderboardEntries][index];
            if (pDetails != null) Array.Copy(d, pDetails, Math.Min(d.Length, Math.Min(cDetailsMax, pDetails.Length)));
            return true;
        }

        /// <summary>KeepBest (the one method used) keeps the higher of the stored and new score.</summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Board b = SteamStandIn.Active ? BoardOf(hSteamLeaderboard) : null;
            if (b == null) return SteamAPICall_t.Invalid;
            var mine = b.Rows.Find(r => r.User == SteamStandIn.LocalUser);
            if (mine == null || nScore > mine.Score)
            {
                if (mine == null) b.Rows.Add(mine = new Row { User = SteamStandIn.LocalUser });
                mine.Score = nScore;
                mine.Order = uploadOrder++;
                int n = pScoreDetails == null ? 0 : Math.Clamp(Math.Min(cScoreDetailsCount, pScoreDetails.Length), 0, 64);
                mine.Details = new int[n];
                if (n > 0) Array.Copy(pScoreDetails, mine.Details, n);
            }
            return Dispatch.Call(new LeaderboardScoreUploaded_t { m_nScore = nScore });
        }
    }
}
