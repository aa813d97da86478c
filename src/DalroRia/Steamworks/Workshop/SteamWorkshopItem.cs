using System.Collections.Generic;
using Steamworks;

namespace DalroRia.Steamworks.Workshop
{
    /// <summary>
    /// One workshop item as SteamWorkshopManager creates, updates and lists it. The Update* values
    /// are only sent with an update; UgcDetails holds what a query returned.
    /// </summary>
    public class SteamWorkshopItem
    {
        public SteamWorkshopItem()
        {
            Tags = new List<string>();
        }

        /// <summary>
        /// Invalid until Steam has created the item.
        /// </summary>
        public PublishedFileId_t FileId { get; set; } = PublishedFileId_t.Invalid;
        public string Title { get; set; }
        public string Description { get; set; }
        public string UpdateLanguage { get; set; }
        public string Metadata { get; set; }
        public ERemoteStoragePublishedFileVisibility Visibility { get; set; }
        public List<string> Tags { get; set; }
        public Dictionary<string, string> KeyValues { get; set; }
        public string UpdateContentPath { get; set; }
        public string UpdatePreviewPath { get; set; }
        public string UpdateChangeNotes { get; set; }
        public SteamUGCDetails_t UgcDetails { get; set; }
    }
}
