// Stands in for Steam Workshop (user generated content): items, updates, subscriptions, queries, install state; in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public static class SteamUGC
    {
        sealed class Item
        {
            public ulong Id; public AppId_t App; public CSteamID Owner;
            public string Title = "", Description = "", Metadata = "", Content;
            public ERemoteStoragePublishedFileVisibility Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
            public List<string> Tags = new List<string>();
            public uint Updated;
        }

        sealed class Update
        {
            public Item Item; public string Title, Description, Metadata, Content, Preview;
            public ERemoteStoragePublishedFileVisibility? Visibility; public List<string> Tags;
        }

        sealed class Query { public ulong[] Ids; public bool Metadata; public SteamUGCDetails_t[] Results; public string[] Metas; }

        static readonly SortedDictionary<ulong, Item> items = new SortedDictionary<ulong, Item>();
        static readonly SortedSet<ulong> subscribed = new SortedSet<ulong>();
        static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
        static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
        static ulong nextItem = 1, nextHandle = 1;

        internal static void ResetServer()
        {
            items.Clear(); subscribed.Clear(); updates.Clear(); queries.Clear();
            nextItem = 1; nextHandle = 1;
        }

        static Item Find(PublishedFileId_t id) => SteamStandIn.Active && items.TryGetValue(id.m_PublishedFileId, out var it) ? it : null;
        static Update Edit(UGCUpdateHandle_t h) => SteamStandIn.Active && updates.TryGetValue(h.m_UGCUpdateHandle, out var u) ? u : null;
        static Query Ask(UGCQueryHandle_t h) => SteamStandIn.Active && queries.TryGetValue(h.m_UGCQueryHandle, out var q) ? q : null;
        static bool Installed(Item it) => it != null && subscribed.Contains(it.Id) && it.Content != null;

        static ulong FolderSize(string folder)
        {
            try { return Directory.Exists(folder) ? (ulong)new DirectoryInfo(folder).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0; }
            catch (IOException) { return 0; }
            catch (UnauthorizedAccessException) { return 0; }
        }

        // ---- creating and updating ----

        /// <summary>Creates an empty item owned by (and subscribed for) the local user; only for this app.</summary>
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            if (!SteamStandIn.Active) return SteamAPICall_t.Invalid;
            var result = new CreateItemResult_t { m_eResult = EResult.k_EResultInvalidParam };
            if (nConsumerAppId.m_AppId == SteamStandIn.AppId)
            {
                var it = new Item { Id = nextItem++, App = nConsumerAppId, Owner = SteamStandIn.LocalUser, Updated = SteamStandIn.Now };
                items[it.Id] = it;
                subscribed.Add(it.Id);
                result.m_eResult = EResult.k_EResultOK;
                result.m_nPublishedFileId = new PublishedFileId_t(it.Id);
            }
            return Dispatch.Call(result);
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            var it = Find(nPublishedFileID);
            if (it == null || it.App != nConsumerAppId || it.Owner != SteamStandIn.LocalUser) return UGCUpdateHandle_t.Invalid;
            ulong h = nextHandle++;
            updates[h] = new Update { Item = it };
            return new UGCUpdateHandle_t(h);
        }

        static bool Change(UGCUpdateHandle_t h, string value, int max, Action<Update> apply)
        {
            var u = Edit(h);
            if (u == null || value == null || value.Length > max) return false;
            apply(u);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Change(handle, pchTitle, 128, u => u.Title = pchTitle);
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Change(handle, pchDescription, 8000, u => u.Description = pchDescription);
        /// <summary>
        /// The language is checked for length and then dropped. In Steam it selects which language
        /// the title and description of this update belong to.
        /// </summary>
        public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) => Change(handle, pchLanguage, 64, u => { });
        public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) => Change(handle, pchMetaData, 5000, u => u.Metadata = pchMetaData);
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Change(handle, pszContentFolder, 1024, u => u.Content = pszContentFolder);
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Change(handle, pszPreviewFile, 1024, u => u.Preview = pszPreviewFile);

        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility)
        {
            var u = Edit(handle);
            if (u == null) return false;
            u.Visibility = eVisibility;
            return true;
        }

        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags)
        {
            var u = Edit(updateHandle);
            if (u == null || pTags == null || pTags.Any(t => t == null || t.Length > 255 || t.Contains(','))) return false;
            u.Tags = pTags.ToList();
            return true;
        }

        /// <summary>Applies the update; the content folder and preview file must exist (else k_EResultFileNotFound). The handle is used up.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            // pchChangeNote is never used here, whereas Steam records it as the change note of
            // this update.
            var u = Edit(handle);
            if (u == null) return SteamAPICall_t.Invalid;
            updates.Remove(handle.m_UGCUpdateHandle);
            var it = u.Item;
            var result = new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultOK };
            // This only checks that the folder and preview file exist. Nothing is uploaded or
            // copied, while Steam uploads the content as part of the submission.
            if (!items.ContainsKey(it.Id) || (u.Content != null && !Directory.Exists(u.Content)) || (u.Preview != null && !File.Exists(u.Preview)))
                result.m_eResult = EResult.k_EResultFileNotFound;
            else
            {
                it.Title = u.Title ?? it.Title; it.Description = u.Description ?? it.Description;
                it.Metadata = u.Metadata ?? it.Metadata; it.Content = u.Content ?? it.Content;
                it.Visibility = u.Visibility ?? it.Visibility; it.Tags = u.Tags ?? it.Tags;
                it.Updated = SteamStandIn.Now;
            }
            return Dispatch.Call(result);
        }

        // ---- subscriptions and state ----

        public static uint GetNumSubscribedItems() => SteamStandIn.Active ? (uint)subscribed.Count : 0;

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            if (!SteamStandIn.Active || pvecPublishedFileID == null) return 0;
            uint n = 0;
            foreach (var id in subscribed)
            {
                if (n >= cMaxEntries || n >= pvecPublishedFileID.Length) break;
                pvecPublishedFileID[n++] = new PublishedFileId_t(id);
            }
            return n;
        }

        /// <summary>EItemState flags: Subscribed, and Installed once a subscribed item's content was set.</summary>
        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            var it = Find(nPublishedFileID);
            if (it == null || !subscribed.Contains(it.Id)) return (uint)EItemState.k_EItemStateNone;
            // States such as downloading or needs-update are never reported here. A subscribed
            // item counts as installed as soon as its content folder is set, whereas Steam first
            // downloads it.
            return (uint)(EItemState.k_EItemStateSubscribed | (Installed(it) ? EItemState.k_EItemStateInstalled : 0));
        }

        /// <summary>Folder = the content path, size = its files' bytes, timestamp = last update (unix seconds).</summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            var it = Find(nPublishedFileID);
            punSizeOnDisk = 0; pchFolder = ""; punTimeStamp = 0;
            if (!Installed(it)) return false;
            punSizeOnDisk = FolderSize(it.Content);
            // The folder given back is the uploader's own content path, whereas Steam gives the
            // folder of its downloaded copy.
            pchFolder = SteamStandIn.Clip(it.Content, cchFolderSize);
            punTimeStamp = it.Updated;
            return true;
        }

        /// <summary>An installed item is fully downloaded (both numbers are its size); otherwise false.</summary>
        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            var it = Find(nPublishedFileID);
            punBytesDownloaded = punBytesTotal = 0;
            if (!Installed(it)) return false;
            punBytesDownloaded = punBytesTotal = FolderSize(it.Content);
            return true;
        }

        // ---- queries ----

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            if (!SteamStandIn.Active || pvecPublishedFileID == null) return UGCQueryHandle_t.Invalid;
            ulong h = nextHandle++;
            queries[h] = new Query { Ids = pvecPublishedFileID.Take((int)Math.Min(unNumPublishedFileIDs, (uint)pvecPublishedFileID.Length)).Select(p => p.m_PublishedFileId).ToArray() };
            return new UGCQueryHandle_t(h);
        }

        public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata)
        {
            var q = Ask(handle);
            if (q == null || q.Results != null) return false;
            q.Metadata = bReturnMetadata;
            return true;
        }

        /// <summary>Answers with one details record per requested id (k_EResultFileNotFound for unknown ids).</summary>
        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            var q = Ask(handle);
            if (q == null || q.Results != null) return SteamAPICall_t.Invalid;
            q.Results = q.Ids.Select(Details).ToArray();
            q.Metas = q.Ids.Select(id => items.TryGetValue(id, out var it) ? it.Metadata : "").ToArray();
            uint n = (uint)q.Results.Length;
            return Dispatch.Call(new SteamUGCQueryCompleted_t { m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = n });
        }

        static SteamUGCDetails_t Details(ulong id)
        {
            var d = new SteamUGCDetails_t { m_nPublishedFileId = new PublishedFileId_t(id), m_rgchTitle = "", m_rgchDescription = "", m_rgchTags = "" };
            if (!items.TryGetValue(id, out var it)) return d;
            d.m_rgchTitle = it.Title; d.m_rgchDescription = it.Description; d.m_eVisibility = it.Visibility;
            d.m_rgchTags = string.Join(",", it.Tags);
            return d;
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            pDetails = default;
            var q = Ask(handle);
            if (q?.Results == null || index >= q.Results.Length) return false;
            pDetails = q.Results[index];
            return true;
        }

        /// <summary>Only when SetReturnMetadata(true) was asked for; cut to cchMetadatasize - 1 characters.</summary>
        public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
        {
            pchMetadata = "";
            var q = Ask(handle);
            if (q?.Results == null || !q.Metadata || index >= q.Metas.Length) return false;
            pchMetadata = SteamStandIn.Clip(q.Metas[index], cchMetadatasize);
            return true;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) => SteamStandIn.Active && queries.Remove(handle.m_UGCQueryHandle);
    }
}
