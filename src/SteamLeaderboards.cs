/*
 * Keeps the top entry of two Steam leaderboards, one for times and one for streaks, and uploads
 * the player's scores to them. Each frame, Update first makes sure the call-result handlers exist,
 * and then asks Steam once to find both boards. A found board triggers a download of its rank-1
 * entry, and that download fills the first-place name and score fields. The Get...FirstPlaceInfo
 * methods then format those fields for display. Every call into Steam is skipped while
 * SteamManager reports Steam as not initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamLeaderboards : MonoBehaviour
{
    // Singleton
    private static SteamLeaderboards instance;
    public static SteamLeaderboards Instance { get { return instance; } }

    // Local data
    private CGameID gameID;
    /// <summary>
    /// Board handles are filled only by the find callbacks, so downloads and uploads before that
    /// use the default handle.
    /// </summary>
    private SteamLeaderboard_t timeLeaderboard;
    private SteamLeaderboard_t streakLeaderboard;

    // Time leaderboard
    private LeaderboardID timeleaderboardName;
    private SteamLeaderboardEntries_t timeLeaderboardEntries;
    /// <summary>
    /// Holds the rank-1 row copied out of the downloaded entries; only its user ID and score are
    /// read.
    /// </summary>
    private LeaderboardEntry_t timeFirstPlaceEntry;

    // Streak leaderboard
    private LeaderboardID streakLeaderboardName = LeaderboardID.BIGGEST_STREAK;
    private SteamLeaderboardEntries_t streakLeaderboardEntries;
    private LeaderboardEntry_t streakFirstPlaceEntry;

    // Handlers
    private CallResult<LeaderboardFindResult_t> timeLeaderboardFound;
    private CallResult<LeaderboardScoresDownloaded_t> timeLeaderboardScoresDownloaded;
    private CallResult<LeaderboardScoreUploaded_t> timeLeaderboardScoreUploaded;

    private CallResult<LeaderboardFindResult_t> streakLeaderboardFound;
    private CallResult<LeaderboardScoresDownloaded_t> streakLeaderboardScoresDownloaded;
    private CallResult<LeaderboardScoreUploaded_t> streakLeaderboardScoreUploaded;

    // Info
    private bool hasSteamInitialized;
    /// <summary>
    /// Set after the first find attempt, including when Steam was not running then, so the boards
    /// are looked up at most once.
    /// </summary>
    private bool hasRequestedLeaderboard;

    // First place user name
    private string timeFirstPlaceEntryUserName;
    private string streakFirstPlaceEntryUserName;

    // First place user score
    private int timeFirstPlaceEntryUserScore = -1;
    private int streakFirstPlaceEntryUserScore = -1;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        CheckForInitialization();
    }

    private void CheckForInitialization()
    {
        // The condition reduces to "Steam is down, or Steam is up but setup has not run yet". When
        // Steam is down it keeps hasSteamInitialized false, so setup runs on the first frame Steam
        // is up and never again after that.
        if (!SteamManager.Initialized || (SteamManager.Initialized && !hasSteamInitialized))
        {
            hasSteamInitialized = SteamManager.Initialized;

            if (!SteamManager.Initialized) return;

            gameID = new CGameID(SteamUtils.GetAppID());
            InitializeCallbacks();
        }
    }

    void Update()
    {
        // Must run before the find requests below, because those call Set on CallResult fields
        // that InitializeCallbacks creates.
        CheckForInitialization();

        // Not really an Update check, used so the scripts gets the stats in the first steps of the game.
        // Update is used so the game don't crash when the script doesn't have the data that the game asks for.
        if (!hasRequestedLeaderboard)
        {
            // If Steam is not running on the first frame, the lookup is marked done and is not
            // tried again.
            if (!SteamManager.Initialized)
            {
                hasRequestedLeaderboard = true;
                return;
            }

            // Steam finds a board by its string name, so the enum member's name must match the
            // board's name on Steam.
            var timeRequest = SteamUserStats.FindLeaderboard(timeleaderboardName.ToString());
            timeLeaderboardFound.Set(timeRequest);

            var streakRequest = SteamUserStats.FindLeaderboard(streakLeaderboardName.ToString());
            streakLeaderboardFound.Set(streakRequest);

            hasRequestedLeaderboard = true;
        }
    }

    private void InitializeCallbacks()
    {
        timeLeaderboardFound = CallResult<LeaderboardFindResult_t>.Create(OnTimeLeaderboardFoundResult);
        timeLeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnTimeLeaderboardScoresDownloaded);
        timeLeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnTimeLeaderboardScoreUploaded);

        streakLeaderboardFound = CallResult<LeaderboardFindResult_t>.Create(OnStreakLeaderboardFoundResult);
        streakLeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnStreakLeaderboardScoresDownloaded);
        streakLeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnStreakLeaderboardScoreUploaded);
    }

    private void OnTimeLeaderboardFoundResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        // A found flag of 0 and an IO failure both count as not found, and the board handle stays
        // unset.
        if (pCallback.m_bLeaderboardFound == 0 || bIOFailure)
        {
            Debug.LogError("Time Leaderboard could not be found");
        }
        else
        {
            Debug.Log("Time Leaderboard found");

            timeLeaderboard = pCallback.m_hSteamLeaderboard;

            // Asking for global ranks 1 through 1 downloads only the top entry, whose result goes
            // to OnTimeLeaderboardScoresDownloaded.
            SteamAPICall_t scoresCall = SteamUserStats.DownloadLeaderboardEntries(timeLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 1);
            timeLeaderboardScoresDownloaded.Set(scoresCall);
        }
    }

    private void OnStreakLeaderboardFoundResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        if (pCallback.m_bLeaderboardFound == 0 || bIOFailure)
        {
            Debug.LogError("Streak Leaderboard could not be found");
        }
        else
        {
            Debug.Log("Streak Leaderboard found");
            streakLeaderboard = pCallback.m_hSteamLeaderboard;

            // Same chain as the time board: ranks 1 to 1, with the result routed to
            // OnStreakLeaderboardScoresDownloaded.
            SteamAPICall_t scoresCall = SteamUserStats.DownloadLeaderboardEntries(streakLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 1);
            streakLeaderboardScoresDownloaded.Set(scoresCall);
        }
    }

    private void OnTimeLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        if (!bIOFailure)
        {
            Debug.Log("Downloading times");

            timeLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
            // Index 0 is the first row of the downloaded range, which is rank 1. Passing null
            // details with a count of 0 skips the extra per-entry data.
            var success = SteamUserStats.GetDownloadedLeaderboardEntry(timeLeaderboardEntries, 0, out timeFirstPlaceEntry, null, 0);

            if (!success)
            {
                Debug.LogError("Error getting your leaderboard entry");
                // Resetting the score to -1 makes GetTimeFirstPlaceInfo return an empty string.
                timeFirstPlaceEntryUserName = string.Empty;
                timeFirstPlaceEntryUserScore = -1;
            }
            else
            {
                // Turns the leader's Steam ID into their display name.
                timeFirstPlaceEntryUserName = SteamFriends.GetFriendPersonaName(timeFirstPlaceEntry.m_steamIDUser); ;
                timeFirstPlaceEntryUserScore = timeFirstPlaceEntry.m_nScore;
            }
        }
        else
        {
            Debug.LogError("Error getting your times");
        }
    }

    private void OnStreakLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        if (!bIOFailure)
        {
            Debug.Log("Downloading streaks");

            streakLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
            var success = SteamUserStats.GetDownloadedLeaderboardEntry(streakLeaderboardEntries, 0, out streakFirstPlaceEntry, null, 0);

            if (!success)
            {
                Debug.LogError("Error getting your streak leaderboard entry");
                streakFirstPlaceEntryUserName = string.Empty;
                streakFirstPlaceEntryUserScore = -1;
            }
            else
            {
                streakFirstPlaceEntryUserName = SteamFriends.GetFriendPersonaName(streakFirstPlaceEntry.m_steamIDUser);
                streakFirstPlaceEntryUserScore = streakFirstPlaceEntry.m_nScore;
            }
        }
        else
        {
            Debug.LogError("Error getting your streak");
        }
    }

    /// <summary>
    /// Only logs on success; no field is changed by an upload result.
    /// </summary>
    private void OnTimeLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        if (!bIOFailure)
        {
            Debug.Log("Success. Score uploaded " + pCallback.m_nScore);
        }
    }

    private void OnStreakLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialized) return;

        if (!bIOFailure)
        {
            Debug.Log("Success. Streak uploaded " + pCallback.m_nScore);
        }
    }

    public void DownloadScoresFromLeaderboard() // Loads the leaderboard data in first place
    {
        if (!SteamManager.Initialized) return;

        // Re-fetches both leaders using the board handles stored by the find callbacks, and feeds
        // the same download handlers as the first load.
        var timeRequestHandle = SteamUserStats.DownloadLeaderboardEntries(timeLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 1);
        timeLeaderboardScoresDownloaded.Set(timeRequestHandle);

        var streakRequestHandle = SteamUserStats.DownloadLeaderboardEntries(streakLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 1);
        streakLeaderboardScoresDownloaded.Set(streakRequestHandle);
    }

    public void UploadScore(float seconds)
    {
        if (!SteamManager.Initialized) return;

        // Round
        bool wasSuccess = float.TryParse(seconds.ToString("0.0"), out float roundedSeconds);
        Debug.Log("parsing " + wasSuccess);
        // The score is rounded to tenths by formatting and then parsing again, both in the current
        // culture. For example, 12.46 s becomes "12.5", which gives 12500 ms. If parsing fails,
        // the raw value is converted instead, and the cast truncates.
        int scoreMilliseconds = wasSuccess ? (int)(roundedSeconds * 1000) : (int)(seconds * 1000);

        // KeepBest has Steam keep the player's better score rather than overwriting it with this
        // one.
        var scoreRequestHandle = SteamUserStats.UploadLeaderboardScore(timeLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, scoreMilliseconds, null, 0);
        timeLeaderboardScoreUploaded.Set(scoreRequestHandle);
    }

    public void UploadStreak(int streak)
    {
        if (!SteamManager.Initialized) return;

        // The streak count is uploaded as is, with no unit conversion.
        var scoreRequestHandle = SteamUserStats.UploadLeaderboardScore(streakLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, streak, null, 0);
        streakLeaderboardScoreUploaded.Set(scoreRequestHandle);
    }

    public string GetTimeFirstPlaceInfo()
    {
        // Returns nothing until a download has stored a real score.
        if (timeFirstPlaceEntryUserScore == -1)
        {
            return string.Empty;
        }

        // Turns milliseconds back into seconds; for example, 12500 becomes 12.5.
        float timeInSeconds = timeFirstPlaceEntryUserScore * 1f / 1000;

        // Max 14 characters
        string name = timeFirstPlaceEntryUserName.Length > 14 ? timeFirstPlaceEntryUserName.Substring(0, 14) : timeFirstPlaceEntryUserName;

        // The "00.0" format pads to two integer digits, so 9500 ms shows as "09.5".
        return "1° - " + name + " - " + timeInSeconds.ToString("00.0");
    }
    public string GetStreakFirstPlaceInfo()
    {
        if (streakFirstPlaceEntryUserScore == -1)
        {
            return string.Empty;
        }

        // Max 14 characters
        string name = streakFirstPlaceEntryUserName.Length > 14 ? streakFirstPlaceEntryUserName.Substring(0, 14) : streakFirstPlaceEntryUserName;

        // The streak score is shown as a whole number with no conversion.
        return "1° - " + name + " - " + streakFirstPlaceEntryUserScore;
    }
}
