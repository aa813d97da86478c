using System;
using System.Collections.Generic;
using Steamworks;

namespace DalroRia.Steamworks.Workshop
{
    /// <summary>
    /// Lazily created singleton with no locking, so the first access from two threads at once could
    /// build two managers; Steam call results are dispatched on whichever thread runs the
    /// Steamworks callback pump.
    /// </summary>
    class SteamWorkshopManager 
    {
        private static SteamWorkshopManager instance;

        public static SteamWorkshopManager Instance
        {
            get
            {
                // Created on first use, so nothing here talks to Steam until a member is called;
                // Steam must already be initialised by then.
                if (instance == null)
                {
                    instance = new SteamWorkshopManager();
                }

                return instance;
            }
        }

        #region Event handlers
        // Event args classes..
        public class ItemCreatedEventArgs : EventArgs
        {
            public ItemCreatedEventArgs(SteamWorkshopItem item, bool success, CreateItemResult_t result)
            {
                Item = item;
                Success = success;
                Result = result;
            }

            public SteamWorkshopItem Item { get; private set; }
            public bool Success { get; private set; }
            public CreateItemResult_t Result { get; private set; }
        }

        public class ItemUpdatedEventArgs : EventArgs
        {
            public ItemUpdatedEventArgs(SteamWorkshopItem item, bool success, SubmitItemUpdateResult_t result)
            {
                Item = item;
                Success = success;
                Result = result;
            }

            public SteamWorkshopItem Item { get; private set; }
            public bool Success { get; private set; }
            public SubmitItemUpdateResult_t Result { get; private set; }
        }

        public class UgcQueryCompletedEventArgs : EventArgs
        {
            public UgcQueryCompletedEventArgs(List<SteamWorkshopItem> items, bool success, SteamUGCQueryCompleted_t result)
            {
                Items = items;
                Success = success;
                Result = result;
            }

            public List<SteamWorkshopItem> Items { get; private set; }
            public bool Success { get; private set; }
            public SteamUGCQueryCompleted_t Result { get; private set; }
        }

        // Private member variables so we can unregister the callbacks.
        private List<CallResult<CreateItemResult_t>> createItemCallResults = new List<CallResult<CreateItemResult_t>>();
        /// <summary>
        /// Holding each CallResult keeps it reachable until its handler runs; an entry is removed
        /// inside its own handler once Steam answers.
        /// </summary>
        private List<CallResult<SubmitItemUpdateResult_t>> submitItemUpdateCallResults = new List<CallResult<SubmitItemUpdateResult_t>>();
        private List<CallResult<SteamUGCQueryCompleted_t>> ugcQueryCompletedCallResults = new List<CallResult<SteamUGCQueryCompleted_t>>();
        #endregion

        #region Events
        public event EventHandler<ItemCreatedEventArgs> ItemCreated;
        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        public event EventHandler<UgcQueryCompletedEventArgs> UgcQueryCompleted;
        #endregion

        #region Methods
        /// <summary>
        /// Begin creation of workshop item, currently creates empty item.
        /// Use ItemCreated event to be notified of when it has finished.
        /// </summary>
        /// <param name="item">Item to create.</param>
        public void CreateFromWorkshopItem(SteamWorkshopItem item, EWorkshopFileType fileType)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Call Steam to create an empty item, I don't think we can do a content upload right away so it will still upload the preview.
            SteamAPICall_t createItemCallHandle = SteamUGC.CreateItem(SteamUtils.GetAppID(), fileType);

            // Get a callback(?) for when Create completes.
            var callResult = CallResult<CreateItemResult_t>.Create();
            // The handler runs later, when Steamworks callbacks are pumped, not during this
            // method.
            callResult.Set(createItemCallHandle, (param, ioFailure) =>
            {
                // FileId is copied before the success check, so on failure the item may carry an
                // invalid or zero ID.
                item.FileId = param.m_nPublishedFileId;

                // This gets called when Steam servers actually tell us the call completed.
                if (ItemCreated != null)
                {
                    // Success needs both no IO failure and an OK result; either alone can be set
                    // while the other fails.
                    ItemCreated(this, new ItemCreatedEventArgs(item, !ioFailure && param.m_eResult == EResult.k_EResultOK, param));
                }

                // Removing from the list inside the handler is fine here because the list is not
                // being enumerated at this point.
                createItemCallResults.Remove(callResult);

                // On success the new ID is used at once to push title, content and preview, so
                // creation is a two-step create-then-submit; ItemUpdated fires later for the
                // second step.
                if (!ioFailure && param.m_eResult == EResult.k_EResultOK)
                {
                    UGCUpdateHandle_t updateHandle;
                    // The returned bool and handle are ignored here; failures surface only through
                    // the ItemUpdated event or as an exception from UpdateItem.
                    UpdateItem(item, out updateHandle);
                }
            });

            // Push our callback to a list so we can remove it when it completes.
            createItemCallResults.Add(callResult);
        }

        /// <summary>
        /// Updates an existing workshop item, must have a valid file ID first.
        /// </summary>
        /// <param name="item">Item to update.</param>
        /// <param name="updateHandle">OUT: Update handle on success else Invalid.</param>
        /// <returns>Returns True if the call went through to Steam, any other issues will be given by the callback.</returns>
        public bool UpdateItem(SteamWorkshopItem item, out UGCUpdateHandle_t updateHandle)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // An item that was never created or queried has no ID and cannot be updated; create it
            // first with CreateFromWorkshopItem.
            if (item.FileId == PublishedFileId_t.Invalid)
            {
                throw new ArgumentException("Item does not have a valid published file ID.", "item");
            }

            // Get handle to change item.
            updateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), item.FileId);

            // Throws rather than returning false, so callers inside the create handler get an
            // exception thrown from a callback.
            if (updateHandle == UGCUpdateHandle_t.Invalid)
            {
                throw new Exception("Unable to get update handle.");
            }

            // Set various properties of the item, they return success or not but the final call to send will also return it.
            bool success = true;
            // A null property is skipped and keeps its current value on Steam; an empty string is
            // sent as a value.
            if (item.Title != null)
            {
                success &= SteamUGC.SetItemTitle(updateHandle, item.Title);
            }

            if (item.Description != null)
            {
                success &= SteamUGC.SetItemDescription(updateHandle, item.Description);
            }

            // 'English' for example..
            if (item.UpdateLanguage != null)
            {
                success &= SteamUGC.SetItemUpdateLanguage(updateHandle, item.UpdateLanguage);
            }

            // Custom metadata, could contain pretty anything (it took a while to tickbox XML for this, don't know why).
            if (item.Metadata != null)
            {
                success &= SteamUGC.SetItemMetadata(updateHandle, item.Metadata);
            }

            // Set visibility, required.
            success &= SteamUGC.SetItemVisibility(updateHandle, item.Visibility);

            // Set any tags here, might want a preset list and then allow custom ones on top.
            if (item.Tags != null)
            {
                success &= SteamUGC.SetItemTags(updateHandle, item.Tags);
            }

            // Specify the content directory to use, this the pretty much what your uploading and where your thumbnail is.
            if (item.UpdateContentPath != null)
            {
                success &= SteamUGC.SetItemContent(updateHandle, item.UpdateContentPath);
            }

            // Finally the preview image to use, this is largely for your IMAGE upload side.
            if (item.UpdatePreviewPath != null)
            {
                success &= SteamUGC.SetItemPreview(updateHandle, item.UpdatePreviewPath);
            }

            // Lastly use the handle to send items to Steam, including change log notes.
            SteamAPICall_t submitItemUpdateCallHandle = SteamUGC.SubmitItemUpdate(updateHandle, item.UpdateChangeNotes);

            var callResult = CallResult<SubmitItemUpdateResult_t>.Create();
            callResult.Set(submitItemUpdateCallHandle, (param, ioFailure) =>
            {
                if (ItemUpdated != null)
                {
                    ItemUpdated(this, new ItemUpdatedEventArgs(item, !ioFailure && param.m_eResult == EResult.k_EResultOK, param));
                }

                submitItemUpdateCallResults.Remove(callResult);
            });

            submitItemUpdateCallResults.Add(callResult);

            // True means only that every setter accepted its value; the submit result arrives
            // later via ItemUpdated.
            return success;
        }

        /// <summary>
        /// Query Steam Workshop for all subscribed items. Use UgcQueryCompleted event to be notified when the call completes.
        /// </summary>
        /// <returns>True if the call went through else false and will not call event handler.</returns>
        public bool QueryInstalledWorkshopItems()
        {
            // Get list of subscribed items, as you might expect these are actual workshop items though, not our local cached items.
            uint numSubscribedItems = SteamUGC.GetNumSubscribedItems();
            // With zero subscriptions the array is empty and the query still goes out, giving an
            // empty result list.
            PublishedFileId_t[] publishedFileIds = new PublishedFileId_t[numSubscribedItems];

            // Get the actual list, don't know if the number will change between calls but hence the return of actual count.
            if (SteamUGC.GetSubscribedItems(publishedFileIds, (uint)publishedFileIds.Length) != numSubscribedItems)
            {
                // Something went wrong.
                return false;
            }

            // Use a query to find out more about the items, this is the initial call to create a detail request.
            var query = SteamUGC.CreateQueryUGCDetailsRequest(publishedFileIds, (uint)publishedFileIds.Length);

            // Request the metadata as well as item details, see comment in GetQueryUGCMetadata also.
            SteamUGC.SetReturnMetadata(query, true);
            
            // Initiate a request to get the details..
            SteamAPICall_t queryUGCRequestCallHandle = SteamUGC.SendQueryUGCRequest(query);

            var callResult = CallResult<SteamUGCQueryCompleted_t>.Create();
            // The query handle must stay valid until this runs, so it is released only inside the
            // handler.
            callResult.Set(queryUGCRequestCallHandle, (param, ioFailure) =>
            {
                UgcQueryCompletedEventArgs args;

                if (!ioFailure && param.m_eResult == EResult.k_EResultOK)
                {
                    List<SteamWorkshopItem> itemResults = new List<SteamWorkshopItem>();

                    SteamUGCDetails_t ugcDetails;
                    string metadata;
                    for (uint itemIndex = 0; itemIndex < param.m_unNumResultsReturned; ++itemIndex)
                    {
                        SteamWorkshopItem currentItem = new SteamWorkshopItem();

                        // The metadata request is optional but we need to ask for it if we want it..
                        SteamUGC.GetQueryUGCMetadata(query, itemIndex, out metadata, 5000);
                        currentItem.Metadata = metadata;

                        // Returns details as in Steam info such as name, however it's in a struct that we might want to put in the XML etc.
                        SteamUGC.GetQueryUGCResult(query, itemIndex, out ugcDetails);

                        currentItem.FileId = ugcDetails.m_nPublishedFileId;
                        currentItem.Title = ugcDetails.m_rgchTitle;
                        currentItem.Description = ugcDetails.m_rgchDescription;
                        currentItem.Visibility = ugcDetails.m_eVisibility;
                        // Empty entries are dropped, so an item without tags gets no tag. This
                        // assumes Tags was already created by the SteamWorkshopItem constructor.
                        currentItem.Tags.AddRange(ugcDetails.m_rgchTags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        currentItem.UgcDetails = ugcDetails;

                        itemResults.Add(currentItem);
                    }

                    args = new UgcQueryCompletedEventArgs(itemResults, true, param);
                } else
                {
                    // On failure Items is null, so handlers must check Success before enumerating.
                    args = new UgcQueryCompletedEventArgs(null, false, param);
                }
                
                // The call result is removed and the query released before the event is raised, so
                // handlers cannot use the query handle.
                ugcQueryCompletedCallResults.Remove(callResult);

                // Release the query.
                SteamUGC.ReleaseQueryUGCRequest(query);

                // Raise event no matter what.
                if (UgcQueryCompleted != null)
                {
                    UgcQueryCompleted(this, args);
                }
            });

            // Push our callback to a list so we can remove it when it completes.
            ugcQueryCompletedCallResults.Add(callResult);

            return true;
        }

        /// <summary>
        /// Gets the install state of the item.
        /// </summary>
        public EItemState GetItemState(SteamWorkshopItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.FileId == PublishedFileId_t.Invalid)
            {
                throw new ArgumentException("Workshop item has no file ID.", "item");
            }

            // The value is a bit mask, so test flags with & rather than comparing for equality.
            EItemState state = (EItemState)SteamUGC.GetItemState(item.FileId);

            return state;
        }

        /// <summary>
        /// Returns whether the workshop item has a valid install, and if so also the data from this.
        /// </summary>
        public bool GetItemInstallInfo(SteamWorkshopItem item, out long sizeOnDisk, out string folder, out DateTime timeStamp)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.FileId == PublishedFileId_t.Invalid)
            {
                throw new ArgumentException("Workshop item has no file ID.", "item");
            }

            // Don't forget 'out' for non-ref types.
            ulong diskSize;
            uint timestamp;
            // 1024 is the buffer size for the folder path; a longer path may come back truncated.
            bool success = SteamUGC.GetItemInstallInfo(item.FileId, out diskSize, out folder, 1024, out timestamp);
            if (success)
            {
                sizeOnDisk = (long)diskSize;
                // The timestamp is Unix seconds in UTC; for example 86400 gives 2 January 1970.
                timeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
            } else
            {
                sizeOnDisk = 0;
                // On failure the time is DateTime.MinValue and the size is zero, and folder is
                // whatever Steam returned.
                timeStamp = new DateTime();
            }

            return success;
        }

        /// <summary>
        /// Returns information about the download progress.
        /// </summary>
        public bool GetItemDownloadInfo(SteamWorkshopItem item, out long bytesDownloaded, out long bytesTotal)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            
            if (item.FileId == PublishedFileId_t.Invalid)
            {
                throw new ArgumentException("Workshop item has no file ID.", "item");
            }

            bool success = SteamUGC.GetItemDownloadInfo(item.FileId, out ulong downloaded, out ulong total);
            // The casts wrap to negative only above long.MaxValue bytes.
            bytesDownloaded = (long)downloaded;
            bytesTotal = (long)total;

            return success;
        }

        /// <summary>
        /// Builds a workshop item from the given paths, sets some random properties and publishes it (upload).
        /// </summary>
        public static SteamWorkshopItem DemoCreateItem(string contentPath, string previewPath)
        {
            // Private visibility keeps the test item hidden from other players.
            SteamWorkshopItem item = new SteamWorkshopItem()
            {
                Title = "This is a Test",
                Description = "This is the test description.",
                UpdateLanguage = "english",
                Metadata = "This is the test metadata.",
                Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate,
                Tags = new List<string>() { "Skin" },
                KeyValues = new Dictionary<string, string>() { { "TestKey", "TestValue" } },
                UpdateContentPath = contentPath,
                UpdatePreviewPath = previewPath
            };

            // This returns at once; FileId is still unset when the item is returned and is filled
            // in later by the create handler.
            Instance.CreateFromWorkshopItem(item, EWorkshopFileType.k_EWorkshopFileTypeCommunity);

            return item;
        }

        #region Samples
        /// <summary>
        /// Sample event handler of UGC query callback in action.
        /// </summary>
        private static void demoHandleQueryInstalledUgcs(object sender, UgcQueryCompletedEventArgs e)
        {
            var instance = Instance;

            if (e.Success)
            {
                Console.WriteLine("Got installed UGCs");

                // Display..
                foreach (var item in e.Items)
                {
                    // General.
                    Console.WriteLine("Item file ID {0}: {1}", item.FileId, item.Title);
                    Console.WriteLine("\t{0}", item.Description);

                    // Installed information.
                    var itemState = instance.GetItemState(item);
                    Console.WriteLine("\tState: {0}", itemState);

                    // Install info is read only when the Installed bit is set, since it fails
                    // otherwise.
                    if ((itemState & EItemState.k_EItemStateInstalled) != 0)
                    {
                        long sizeOnDisk;
                        string folder;
                        DateTime timeStamp;
                        instance.GetItemInstallInfo(item, out sizeOnDisk, out folder, out timeStamp);
                        Console.WriteLine("\tInstall info: Size: {0}, Path: {1}, Timestamp: {2}", sizeOnDisk, folder, timeStamp);
                    }

                    // Download information, not necessary as long as we don't need to track how much has downloaded.
                    if ((itemState & EItemState.k_EItemStateDownloading) != 0)
                    {
                        long bytesDownloaded, bytesTotal;
                        instance.GetItemDownloadInfo(item, out bytesDownloaded, out bytesTotal);
                        Console.WriteLine("\tDownload info: {0}/{1} bytes downloaded", bytesDownloaded, bytesTotal);
                    }

                    Console.WriteLine();
                }
            } else
            {
                Console.WriteLine("Failed to get installed UGCs");
            }
        }
        #endregion
        #endregion
    }
}
