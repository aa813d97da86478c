// The workshop library's example: creates an item with DemoCreateItem and lists the subscribed items, on the Steam stand-in.
using System;
using System.IO;
using DalroRia.Steamworks.Workshop;
using Steamworks;

public static class WorkshopExample
{
    /// <summary>
    /// Returns 0 once the subscribed-item listing has come back, and 1 if Steam fails to start or
    /// no listing arrives.
    /// </summary>
    public static int Run()
    {
        if (!SteamAPI.Init())
        {
            Console.WriteLine("Steam is not running");
            return 1;
        }
        string content = Path.Combine(Path.GetTempPath(), "workshop-example");
        // The folder lives under the temp path and is reused between runs; both files are written
        // over each time.
        Directory.CreateDirectory(content);
        File.WriteAllText(Path.Combine(content, "level.json"), "{\"rankC\": 1, \"1\": [[64, \"none\"]]}");
        string preview = Path.Combine(content, "preview.png");
        File.WriteAllBytes(preview, new byte[] { 137, 80, 78, 71 });

        SteamWorkshopManager manager = SteamWorkshopManager.Instance;
        manager.ItemCreated += (s, e) => Console.WriteLine("Item created: {0} ({1})", e.Item.FileId, e.Success ? "ok" : "failed");
        // An update starts the listing, so the items are listed only after the new item's update
        // callback.
        manager.ItemUpdated += (s, e) =>
        {
            Console.WriteLine("Item updated: {0} ({1})", e.Item.FileId, e.Success ? "ok" : "failed");
            manager.QueryInstalledWorkshopItems();
        };
        bool listed = false;
        manager.UgcQueryCompleted += (s, e) =>
        {
            // listed is set before the success check, so a failed query still counts as listed.
            listed = true;
            if (!e.Success) { Console.WriteLine("Failed to get installed UGCs"); return; }
            foreach (SteamWorkshopItem item in e.Items)
            {
                EItemState state = manager.GetItemState(item);
                Console.WriteLine("Item file ID {0}: {1} - {2} [{3}] tags: {4}", item.FileId, item.Title, item.Description, state, string.Join(",", item.Tags));
                if (manager.GetItemInstallInfo(item, out long size, out string folder, out DateTime stamp))
                    Console.WriteLine("\tInstall info: Size: {0}, Path: {1}, Timestamp: {2:u}", size, folder, stamp);
            }
        };

        SteamWorkshopManager.DemoCreateItem(content, preview);
        // At most ten rounds of callbacks; the loop stops early once the listing has arrived, even
        // a failed one, so 0 means it finished, not that it succeeded.
        for (int i = 0; i < 10 && !listed; i++) SteamAPI.RunCallbacks();
        return listed ? 0 : 1;
    }
}
