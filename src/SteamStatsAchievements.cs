using Steamworks;
using System;
using UnityEngine;

/// <summary>
/// A stat ID is split on '_'. The second part "GLOBAL" marks a global stat, and the third part
/// picks the type. Example: A_GLOBAL_FLOAT is a global float. An ID with fewer than three parts
/// throws IndexOutOfRangeException.
/// </summary>
[System.Serializable]
public class GameStat
{
    public string ID;
    public StatType type;
    /// <summary>
    /// Int and float hold per-user values. Long and double hold global totals.
    /// </summary>
    public float currentFloatValue;
    public int currentIntValue;
    public double currentDoubleValue;
    public long currentLongValue;

    public bool isGlobal;

    public GameStat(string ID) // Constructor
    {
        this.ID = ID;

        SetGlobalTypeFromName();
        SetVariableTypeFromName();
    }

    private void SetGlobalTypeFromName()
    {
        string[] ID_Splits = ID.Split('_');

        isGlobal = ID_Splits[1] == "GLOBAL";
    }

    private void SetVariableTypeFromName()
    {
        string[] ID_Splits = ID.Split('_');

        if (ID_Splits[2] == "INT")
        {
            type = StatType.INT;
        }
        else if (ID_Splits[2] == "FLOAT")
        {
            type = StatType.FLOAT;
        }
        else
        {
            // Any third part other than INT or FLOAT becomes AVG.
            type = StatType.AVG;
        }
    }
}

/// <summary>
/// Title and description stay empty until Steam returns the achievement with its display
/// attributes.
/// </summary>
[System.Serializable]
public class GameAchievement
{
    public string ID;
    public string title;
    public string description;
    public bool isAchieved;

    public GameAchievement(string ID) // Constructor
    {
        this.ID = ID;
    }
}

/// <summary>
/// Builds its stat and achievement lists from the StatID and AchievementID enum names and keeps
/// them in sync with Steam. Nothing is saved on Steam until StoreStats runs.
/// </summary>
public class SteamStatsAchievements : MonoBehaviour
{
    // Singleton
    private static SteamStatsAchievements instance;
    public static SteamStatsAchievements Instance { get { return instance; } }

    // Local data
    private CGameID gameID;
    /// <summary>
    /// Serialized for viewing only. InitializeAchievements and InitializeStats replace both arrays
    /// with fresh objects.
    /// </summary>
    [SerializeField] private GameAchievement[] achievements;
    [SerializeField] private GameStat[] stats;

    // Stats callbacks
    protected Callback<UserStatsReceived_t> userStatsReceived;
    protected CallResult<GlobalStatsReceived_t> globalStatsReceived;

    // Achievement callbacks
    protected Callback<UserStatsStored_t> userStatsStored;
    protected Callback<UserAchievementStored_t> userAchievementStored;

    // Others
    public bool hasRequestedStats;
    private bool hasSteamInitialized;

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
        // Runs once after Steam comes up. This keeps the arrays and callbacks from being rebuilt
        // every frame.
        if (!SteamManager.Initialized || (SteamManager.Initialized && !hasSteamInitialized))
        {
            hasSteamInitialized = SteamManager.Initialized;

            if (!SteamManager.Initialized) return;

            gameID = new CGameID(SteamUtils.GetAppID());
            // The arrays are built before the callbacks, so a stats callback always has lists to
            // fill.
            InitializeAchievements();
            InitializeStats();
            InitializeCallbacks();
        }
    }

    void Update()
    {
        CheckForInitialization();

        // Not really an Update check, used so the scripts gets the stats in the first steps of the game.
        // Update is used so the game don't crash when the script doesn't have the data that the game asks for.
        if (!hasRequestedStats)
        {
            if (!SteamManager.Initialized)
            {
                hasRequestedStats = true;
                return;
            }

            // A false return leaves hasRequestedStats false, so the next frame retries. The global
            // request below is then sent again as well.
            bool ret = SteamUserStats.RequestCurrentStats();

            // 60 is the number of days of global history requested.
            SteamAPICall_t requestGlobalStats = SteamUserStats.RequestGlobalStats(60);
            globalStatsReceived.Set(requestGlobalStats);

            hasRequestedStats = ret;
        }
    }

    private void InitializeAchievements()
    {
        int achievmentsCount = Enum.GetNames(typeof(AchievementID)).Length;
        achievements = new GameAchievement[achievmentsCount];

        for (int i = 0; i < achievements.Length; i++)
        {
            string achievementNameTemp = Enum.GetNames(typeof(AchievementID))[i];

            achievements[i] = new GameAchievement(achievementNameTemp);
        }
    }

    private void InitializeStats()
    {
        int statsCount = Enum.GetNames(typeof(StatID)).Length;
        stats = new GameStat[statsCount];

        for (int i = 0; i < stats.Length; i++)
        {
            string statsNameTemp = Enum.GetNames(typeof(StatID))[i];

            stats[i] = new GameStat(statsNameTemp);
        }
    }

    private void InitializeCallbacks()
    {
        userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        globalStatsReceived = CallResult<GlobalStatsReceived_t>.Create(OnGlobalStatsReceived);

        userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        Debug.Log("Receieved stats");
        if (!SteamManager.Initialized) return;

        // Steam can report stats for other app IDs. Only this game's are read.
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                GetAchievementDataFromServer();
                GetUserStatsDataFromServer();
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnGlobalStatsReceived(GlobalStatsReceived_t pCallback, bool bIOFailure)
    {
        Debug.Log("Receieved global stats");
        if (!SteamManager.Initialized) return;

        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult != EResult.k_EResultOK || bIOFailure)
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
            else
            {
                GetGlobalStatsDataFromServer();
            }
        }
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("StoreStats - success");
            }
            else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                Debug.Log("StoreStats - some failed to validate");

                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // Reuses the normal read path so local values pick up Steam's reverted ones.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = gameID.m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            // A max progress of 0 means a full unlock. Anything else is a progress notification.
            if (pCallback.m_nMaxProgress == 0)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    public void GetAchievementDataFromServer()
    {
        foreach (GameAchievement item in achievements)
        {
            bool ret = SteamUserStats.GetAchievement(item.ID, out item.isAchieved);

            if (ret)
            {
                item.title = SteamUserStats.GetAchievementDisplayAttribute(item.ID, "name");
                item.description = SteamUserStats.GetAchievementDisplayAttribute(item.ID, "desc");
            }
            else
            {
                Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + item.ID + "\nIs it registered in the Steam Partner site?");
            }
        }
    }

    public void GetUserStatsDataFromServer()
    {
        foreach (GameStat item in stats)
        {
            if (!item.isGlobal)
            {
                if (item.type == StatType.INT) // INT or AVG
                {
                    SteamUserStats.GetStat(item.ID, out int fetchedStat);
                    item.currentIntValue = fetchedStat;
                }
                else if (item.type == StatType.FLOAT)
                {
                    SteamUserStats.GetStat(item.ID, out float fetchedStat);
                    item.currentFloatValue = fetchedStat;
                }
            }
        }
    }

    public void GetGlobalStatsDataFromServer()
    {
        if (!SteamManager.Initialized) return;

        foreach (GameStat item in stats)
        {
            if (item.isGlobal)
            {
                if (item.type == StatType.INT) // INT or AVG
                {
                    // Global totals are read with the 64-bit overloads, long here and double
                    // below.
                    SteamUserStats.GetGlobalStat(item.ID, out long fetchedStat);
                    item.currentLongValue = fetchedStat;
                    Debug.Log(item.ID + " / " + item.currentLongValue);
                }
                else if (item.type == StatType.FLOAT)
                {
                    SteamUserStats.GetGlobalStat(item.ID, out double fetchedStat);
                    item.currentDoubleValue = fetchedStat;
                    Debug.Log(item.ID + " / " + item.currentDoubleValue);
                }
            }
        }
    }

    /// <summary>
    /// Modify the current stats int value
    /// </summary>
    /// <param name="ID"></param> - The internal name for the stats
    /// <param name="modification"></param> - Positive or negative int
    public void ModifyStat(StatID ID, int modification)
    {
        if (!SteamManager.Initialized) return;

        GameStat TempStats = GetStatFromID(ID);

        if (TempStats != null)
        {
            // Only INT stats are changed. Others are ignored.
            if (TempStats.type == StatType.INT) // INT or AVG
            {
                if (TempStats.isGlobal)
                {
                    // currentLongValue holds the global total read from Steam. Steam is sent this
                    // user's own running value, which it sums into the global total.
                    TempStats.currentLongValue += modification;
                    SteamUserStats.GetStat(TempStats.ID, out int userValue);
                    SteamUserStats.SetStat(TempStats.ID, userValue + modification);
                }
                else
                {
                    TempStats.currentIntValue += modification;
                    // User stats send the new running total. Example: 5 plus 2 sends 7.
                    SteamUserStats.SetStat(TempStats.ID, TempStats.currentIntValue);
                }
            }
        }
    }

    /// <summary>
    /// Store stats in the Steam database. Although you compare with local achievements and stats or set local ones,
    /// at the very end they HAVE to be saved in the server by using this method.
    /// </summary>
    public void SaveStatsToServer()
    {
        if (!SteamManager.Initialized) return;

        Debug.Log("guardando");
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Awards the specified achievement
    /// </summary>
    /// <param name="ID"></param> - The internal name for the achievement
    public void AwardAchievement(AchievementID ID)
    {
        if (!SteamManager.Initialized) return;

        GameAchievement temp = GetAchievementFromID(ID);

        if (temp != null)
        {
            if (!temp.isAchieved) // This check is not really necessary but used just in case, so SteamUserStats don't get unecessary loops
            {
                // Marked locally first, so a repeat call is skipped before Steam confirms.
                temp.isAchieved = true;

                SteamUserStats.SetAchievement(temp.ID);
                SteamUserStats.StoreStats(); // Required to save the achievements information into the server
            }
        }
    }

    /// <summary>
    /// Used to get information in other scripts, for example how many times the player paused the game for a funny achievement
    /// </summary>
    /// <param name="ID"></param> - ID is the key used to search the item, the name given from steamworks
    /// <returns></returns>
    public GameAchievement GetAchievementFromID(AchievementID ID)
    {
        // Returns null when Steam is down or no achievement has this enum's name. Callers must
        // check for null.
        if (!SteamManager.Initialized) return null;

        foreach (GameAchievement temp in achievements)
        {
            if (temp.ID == (ID.ToString()))
            {
                return temp;
            }
        }

        return null;
    }


    public GameStat GetStatFromID(StatID ID)
    {
        // Returns null when Steam is down or no stat has this enum's name.
        if (!SteamManager.Initialized) return null;

        foreach (GameStat temp in stats)
        {
            if (temp.ID == (ID.ToString()))
            {
                return temp;
            }
        }

        return null;
    }

    public void ResetAchievementsAndStats()
    {
        if (!SteamManager.Initialized) return;

        // true also clears achievements. RequestCurrentStats then reloads, and OnUserStatsReceived
        // refreshes the local lists.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.RequestCurrentStats();
    }
}
