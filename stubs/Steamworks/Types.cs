// Stands in for the Steamworks wrapper's handle structs, enums and callback/call-result payload structs.
using System;

namespace Steamworks
{
    /// <summary>
    /// Each enum here declares only a few members, with the same numbers Steamworks uses, and
    /// Steamworks defines many more.
    /// </summary>
    public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8, k_EResultFileNotFound = 9 }

    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0 }

    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }

    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }

    public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPrivate = 2 }

    /// <summary>
    /// Steamworks' EItemState also has LegacyItem, NeedsUpdate and DownloadPending, which are
    /// missing here.
    /// </summary>
    [Flags]
    public enum EItemState { k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4, k_EItemStateDownloading = 16 }

    // ---- handles: a number wrapped in a struct, compared by value ----

    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override bool Equals(object o) => o is AppId_t x && x == this;
        public override int GetHashCode() => m_AppId.GetHashCode();
        public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
        public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
    }

    /// <summary>A game id; for a plain app it is the app id itself.</summary>
    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public AppId_t AppID() => new AppId_t((uint)(m_GameID & 0xFFFFFF));
        public static explicit operator ulong(CGameID v) => v.m_GameID;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override bool Equals(object o) => o is CSteamID x && x == this;
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong v) { m_SteamAPICall = v; }
        public override bool Equals(object o) => o is SteamAPICall_t x && x == this;
        public override int GetHashCode() => m_SteamAPICall.GetHashCode();
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall == b.m_SteamAPICall;
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall != b.m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong v) { m_SteamLeaderboard = v; }
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
        public SteamLeaderboardEntries_t(ulong v) { m_SteamLeaderboardEntries = v; }
    }

    public struct PublishedFileId_t
    {
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0);
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong v) { m_PublishedFileId = v; }
        public override bool Equals(object o) => o is PublishedFileId_t x && x == this;
        public override int GetHashCode() => m_PublishedFileId.GetHashCode(); public override string ToString() => m_PublishedFileId.ToString();
        public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) => a.m_PublishedFileId == b.m_PublishedFileId;
        public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) => a.m_PublishedFileId != b.m_PublishedFileId;
    }

    public struct UGCUpdateHandle_t
    {
        public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(ulong.MaxValue);
        public ulong m_UGCUpdateHandle;
        public UGCUpdateHandle_t(ulong v) { m_UGCUpdateHandle = v; }
        public override bool Equals(object o) => o is UGCUpdateHandle_t x && x == this;
        public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode();
        public static bool operator ==(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => a.m_UGCUpdateHandle == b.m_UGCUpdateHandle;
        public static bool operator !=(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => a.m_UGCUpdateHandle != b.m_UGCUpdateHandle;
    }

    /// <summary>
    /// Unlike Steamworks.NET's handle, this one defines no == operator, so a check against Invalid
    /// has to compare m_UGCQueryHandle directly.
    /// </summary>
    public struct UGCQueryHandle_t
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(ulong.MaxValue);
        public ulong m_UGCQueryHandle;
        public UGCQueryHandle_t(ulong v) { m_UGCQueryHandle = v; }
    }

    // ---- payloads delivered by callbacks and call results ----

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct GlobalStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;   // 0 means unlocked
    }

    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }

    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; }

    /// <summary>
    /// This holds only the score, whereas Steamworks' payload also carries m_bSuccess, the
    /// leaderboard handle and the rank changes.
    /// </summary>
    public struct LeaderboardScoreUploaded_t { public int m_nScore; }

    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nScore; }

    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct SubmitItemUpdateResult_t { public EResult m_eResult; }
    public struct SteamUGCQueryCompleted_t { public EResult m_eResult; public uint m_unNumResultsReturned; }

    /// <summary>
    /// This has no m_eResult, which Steamworks' details carry for each item, and it lacks its other
    /// fields such as the owner and file sizes.
    /// </summary>
    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public string m_rgchTags;         // comma separated
    }
}
