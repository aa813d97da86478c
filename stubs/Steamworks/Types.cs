// Stands in for the Steamworks wrapper's handle structs, enums and callback/call-result payload structs.
using System;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3,
        k_EResultInvalidParam = 8, k_EResultFileNotFound = 9, k_EResultAccessDenied = 15, k_EResultLimitExceeded = 25,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2, k_ELeaderboardDataRequestUsers = 3,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0, k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }

    public enum EWorkshopFileType
    {
        k_EWorkshopFileTypeCommunity = 0, k_EWorkshopFileTypeMicrotransaction = 1, k_EWorkshopFileTypeCollection = 2,
    }

    public enum ERemoteStoragePublishedFileVisibility
    {
        k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
        k_ERemoteStoragePublishedFileVisibilityPrivate = 2, k_ERemoteStoragePublishedFileVisibilityUnlisted = 3,
    }

    [Flags]
    public enum EItemState
    {
        k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateLegacyItem = 2, k_EItemStateInstalled = 4,
        k_EItemStateNeedsUpdate = 8, k_EItemStateDownloading = 16, k_EItemStateDownloadPending = 32,
    }

    // ---- handles: a number wrapped in a struct, compared by value ----

    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override bool Equals(object o) => o is AppId_t x && x == this;
        public override int GetHashCode() => m_AppId.GetHashCode(); public override string ToString() => m_AppId.ToString();
        public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
        public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
        public static explicit operator AppId_t(uint v) => new AppId_t(v); public static explicit operator uint(AppId_t v) => v.m_AppId;
    }

    /// <summary>A game id; for a plain app it is the app id itself.</summary>
    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(ulong gameId) { m_GameID = gameId; }
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public AppId_t AppID() => new AppId_t((uint)(m_GameID & 0xFFFFFF));
        public override bool Equals(object o) => o is CGameID x && x == this;
        public override int GetHashCode() => m_GameID.GetHashCode(); public override string ToString() => m_GameID.ToString();
        public static bool operator ==(CGameID a, CGameID b) => a.m_GameID == b.m_GameID;
        public static bool operator !=(CGameID a, CGameID b) => a.m_GameID != b.m_GameID;
        public static explicit operator CGameID(ulong v) => new CGameID(v); public static explicit operator ulong(CGameID v) => v.m_GameID;
    }

    public struct CSteamID
    {
        public static readonly CSteamID Nil = new CSteamID(0);
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override bool Equals(object o) => o is CSteamID x && x == this;
        public override int GetHashCode() => m_SteamID.GetHashCode(); public override string ToString() => m_SteamID.ToString();
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public static explicit operator CSteamID(ulong v) => new CSteamID(v); public static explicit operator ulong(CSteamID v) => v.m_SteamID;
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong v) { m_SteamAPICall = v; }
        public override bool Equals(object o) => o is SteamAPICall_t x && x == this;
        public override int GetHashCode() => m_SteamAPICall.GetHashCode(); public override string ToString() => m_SteamAPICall.ToString();
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall == b.m_SteamAPICall;
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall != b.m_SteamAPICall;
        public static explicit operator SteamAPICall_t(ulong v) => new SteamAPICall_t(v); public static explicit operator ulong(SteamAPICall_t v) => v.m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong v) { m_SteamLeaderboard = v; }
        public override bool Equals(object o) => o is SteamLeaderboard_t x && x == this;
        public override int GetHashCode() => m_SteamLeaderboard.GetHashCode(); public override string ToString() => m_SteamLeaderboard.ToString();
        public static bool operator ==(SteamLeaderboard_t a, SteamLeaderboard_t b) => a.m_SteamLeaderboard == b.m_SteamLeaderboard;
        public static bool operator !=(SteamLeaderboard_t a, SteamLeaderboard_t b) => a.m_SteamLeaderboard != b.m_SteamLeaderboard;
        public static explicit operator SteamLeaderboard_t(ulong v) => new SteamLeaderboard_t(v); public static explicit operator ulong(SteamLeaderboard_t v) => v.m_SteamLeaderboard;
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
        public SteamLeaderboardEntries_t(ulong v) { m_SteamLeaderboardEntries = v; }
        public override bool Equals(object o) => o is SteamLeaderboardEntries_t x && x == this;
        public override int GetHashCode() => m_SteamLeaderboardEntries.GetHashCode(); public override string ToString() => m_SteamLeaderboardEntries.ToString();
        public static bool operator ==(SteamLeaderboardEntries_t a, SteamLeaderboardEntries_t b) => a.m_SteamLeaderboardEntries == b.m_SteamLeaderboardEntries;
        public static bool operator !=(SteamLeaderboardEntries_t a, SteamLeaderboardEntries_t b) => a.m_SteamLeaderboardEntries != b.m_SteamLeaderboardEntries;
        public static explicit operator SteamLeaderboardEntries_t(ulong v) => new SteamLeaderboardEntries_t(v); public static explicit operator ulong(SteamLeaderboardEntries_t v) => v.m_SteamLeaderboardEntries;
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
        public static explicit operator PublishedFileId_t(ulong v) => new PublishedFileId_t(v); public static explicit operator ulong(PublishedFileId_t v) => v.m_PublishedFileId;
    }

    public struct UGCUpdateHandle_t
    {
        public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(ulong.MaxValue);
        public ulong m_UGCUpdateHandle;
        public UGCUpdateHandle_t(ulong v) { m_UGCUpdateHandle = v; }
        public override bool Equals(object o) => o is UGCUpdateHandle_t x && x == this;
        public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode(); public override string ToString() => m_UGCUpdateHandle.ToString();
        public static bool operator ==(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => a.m_UGCUpdateHandle == b.m_UGCUpdateHandle;
        public static bool operator !=(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => a.m_UGCUpdateHandle != b.m_UGCUpdateHandle;
        public static explicit operator UGCUpdateHandle_t(ulong v) => new UGCUpdateHandle_t(v); public static explicit operator ulong(UGCUpdateHandle_t v) => v.m_UGCUpdateHandle;
    }

    public struct UGCQueryHandle_t
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(ulong.MaxValue);
        public ulong m_UGCQueryHandle;
        public UGCQueryHandle_t(ulong v) { m_UGCQueryHandle = v; }
        public override bool Equals(object o) => o is UGCQueryHandle_t x && x == this;
        public override int GetHashCode() => m_UGCQueryHandle.GetHashCode(); public override string ToString() => m_UGCQueryHandle.ToString();
        public static bool operator ==(UGCQueryHandle_t a, UGCQueryHandle_t b) => a.m_UGCQueryHandle == b.m_UGCQueryHandle;
        public static bool operator !=(UGCQueryHandle_t a, UGCQueryHandle_t b) => a.m_UGCQueryHandle != b.m_UGCQueryHandle;
        public static explicit operator UGCQueryHandle_t(ulong v) => new UGCQueryHandle_t(v); public static explicit operator ulong(UGCQueryHandle_t v) => v.m_UGCQueryHandle;
    }

    // ---- payloads delivered by callbacks and call results ----

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
    public struct GlobalStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public bool m_bGroupAchievement;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;   // 0 means unlocked
    }

    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;   // 0 if the user had no entry
    }

    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; public int m_cDetails; }

    public struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }

    public struct SubmitItemUpdateResult_t
    {
        public EResult m_eResult;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }

    public struct SteamUGCQueryCompleted_t
    {
        public UGCQueryHandle_t m_handle;
        public EResult m_eResult;
        public uint m_unNumResultsReturned;
        public uint m_unTotalMatchingResults;
        public bool m_bCachedData;
    }

    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public EWorkshopFileType m_eFileType;
        public AppId_t m_nCreatorAppID;
        public AppId_t m_nConsumerAppID;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeCreated;       // unix seconds
        public uint m_rtimeUpdated;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public string m_rgchTags;         // comma separated
        public string m_pchFileName;      // the preview file's name
        public int m_nFileSize;           // content bytes
        public int m_nPreviewFileSize;
    }
}
