/*
 * Boots the whole game in a simulated engine, drives it with keys and taps, and checks the scene
 * name, the rendered screen text and the state of the singletons. Helpers write a save as JSON
 * into a fresh temp folder. They also seed Steam stats and leaderboards before the game reads
 * them, and ScreenAt moves the menu to a given screen index. On desktop the menu runs from -1
 * (volume) through 0 (quit) and 1 to 5 (levels) up to 8 (credits).
 */
using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    /// <summary>A data folder holding a save that has played the tutorial (so the title leads to the menu).</summary>
    static string SavedData(bool thirdLevelFirstPhaseDone = false, Action<GameData> edit = null)
    {
        // A new GUID folder for each call keeps tests from sharing or overwriting each other's
        // saves.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "data");
        Directory.CreateDirectory(data);
        // Because needsTutorialAtBeginning is false, the title leads to the menu instead of the
        // tutorial.
        var save = new GameData { needsTutorialAtBeginning = false, hasCompletedThirdLevelFirstPhaseAtLeastOnce = thirdLevelFirstPhaseDone };
        // The edit runs before serialization, so its changes end up in the written file.
        edit?.Invoke(save);
        File.WriteAllText(Path.Combine(data, "savedata.json"), JsonUtility.ToJson(save));
        return data;
    }

    /// <summary>What Steam's servers hold before the game asks: per-user stats, and global sums of what was sent.</summary>
    static void SteamHolds(params (string stat, int value)[] stats)
    {
        // Stats are requested and callbacks pumped before SetStat, whose success is asserted, and
        // StoreStats then sends the values.
        SteamUserStats.RequestCurrentStats();
        SteamAPI.RunCallbacks();
        foreach (var (stat, value) in stats) Assert.True(SteamUserStats.SetStat(stat, value));
        SteamUserStats.StoreStats();
    }

    static void Upload(string board, int score)
    {
        // Once FindLeaderboard resolves, the handler uploads the score with keep-best.
        // RunCallbacks dispatches that result, so the upload is issued before Upload returns.
        var found = CallResult<LeaderboardFindResult_t>.Create((r, io) => SteamUserStats.UploadLeaderboardScore(r.m_hSteamLeaderboard,
            ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
        found.Set(SteamUserStats.FindLeaderboard(board));
        SteamAPI.RunCallbacks();
    }

    /// <summary>The save's retries in a row and its phone tallies of bad and good guys.</summary>
    static readonly Action<GameData> Tallies = save => { save.maximumRetryTimesInARow = 5; save.badGuysKilled = 11; save.goodGuysSaved = 4; };

    [Fact]
    public void AtTheIntroPKeepsThePlayersSaveAndASecondKeyMovesOn()
    {
        string data = SavedData();
        var play = new Play(data: data);
        play.WaitForScene("Intro Screen");
        // Holding P at the intro must neither leave the screen nor remove savedata.json.
        play.Key(KeyCode.P, 0.5f);
        Assert.Equal("Intro Screen", play.Scene);
        Assert.True(File.Exists(Path.Combine(data, "savedata.json")));
        play.Key(KeyCode.Space, 0.1f);
        Assert.Equal("Title Screen", play.Scene);
        play.ToTitleAndPress("Menu Screen");
    }

    [Fact]
    public void MenuArrowsReachEveryScreenFromVolumeToCreditsAndNoFurther()
    {
        // The menu opens on screen 0, the quit screen. Its text is kept here for the last check.
        var play = Play.AtMenu();
        string quit = play.Screen;
        AudioSource preview = Menu_C.Instance.compAudioPreview;
        var screens = new string[9];
        // Each Right press moves one screen. Screens 1 to 5 show level labels spr_1 to spr_5, and
        // the preview plays Song1 to Song6 on screens 1 to 6 only.
        for (int s = 1; s <= 8; s++)
        {
            play.Key(KeyCode.RightArrow, 0.4f);
            Assert.Equal(s, Menu_C.Instance.currentScreen);
            screens[s] = play.Screen;
            Assert.Contains("sprite Left Arrow", screens[s]);
            if (s <= 5) Assert.Contains("sprite Level Label Units: spr_" + s, screens[s]);
            else Assert.DoesNotContain("Level Label", screens[s]);
            Assert.Equal(s <= 6, preview.isPlaying);
            if (s <= 6) Assert.Equal("Song" + s, preview.clip.name);
        }
        Assert.Contains("text Endless: endless", screens[6]);
        Assert.Contains("text Custom: custom", screens[7]);
        Assert.Contains("text Credits: credits", screens[8]);
        Assert.DoesNotContain("Right Arrow", screens[8]);
        // Right on the last screen (8) leaves the index unchanged.
        play.Key(KeyCode.RightArrow, 0.4f);
        Assert.Equal(8, Menu_C.Instance.currentScreen);

        // The volume screen starts at 10, has no left or up arrow and keeps the preview silent.
        // Left on it stays at -1.
        play.MoveTo(-1);
        string volume = play.Screen;
        Assert.Contains("text Volume: volume: 10", volume);
        Assert.DoesNotContain("Left Arrow", volume);
        Assert.DoesNotContain("Up Arrow", volume);
        Assert.False(preview.isPlaying);
        play.Key(KeyCode.LeftArrow, 0.4f);
        Assert.Equal(-1, Menu_C.Instance.currentScreen);
        Assert.DoesNotContain("Nope", quit);
    }

    static string ScreenAt(Play play, int screen) { play.MoveTo(screen); return play.Screen; }

    [Fact]
    public void LevelScreensShowTheSavesRankOrBestTimeAndSteamsPlayersAndEndlessAlternatesItsFirstPlaces()
    {
        string data = SavedData(edit: save =>
        {
            save.levels.Add(new LevelData(2, false, 64.2f, 2, true));
            save.levels.Add(new LevelData(4, false, 12.34f, 0, false));
        });
        var play = Play.AtMenu(data: data, steam: () =>
        {
            // The uploaded score 23400 is displayed as 23.4, so the time board divides by 1000.
            SteamHolds(("ST_GLOBAL_INT_PLAYERS_LEVEL_2", 7));
            Upload("SECONDS_SURVIVED", 23400);
            Upload("BIGGEST_STREAK", 37);
        });

        string level2 = ScreenAt(play, 2);
        Assert.Contains("sprite Done: spr_done_a", level2);
        Assert.Contains("text Stats Level: played by 7 players", level2);
        Assert.DoesNotContain("text Timer", level2);
        string level4 = ScreenAt(play, 4);
        Assert.Contains("text Timer: 12.3", level4);
        Assert.DoesNotContain("Done", level4);
        Assert.DoesNotContain("Stats Level", level4);

        // Two Right presses from screen 4 reach screen 6, the endless screen. Its first place
        // alternates about every 3 s between the time board and the best-streaks board.
        play.Key(KeyCode.RightArrow, 0.4f);
        play.Key(KeyCode.RightArrow, 0.4f);
        Assert.Contains("text Stats Level: 1° - Player - 23.4", play.Screen);
        Assert.Contains("text Leaderboard Category: time", play.Screen);
        play.Run(3);
        Assert.Contains("text Stats Level: 1° - Player - 37", play.Screen);
        Assert.Contains("text Leaderboard Category: best streaks", play.Screen);
        // Away on screen 5 for 3.5 s no first place shows. On return the board resumes on best
        // streaks instead of restarting at time.
        play.Key(KeyCode.LeftArrow, 0.4f);
        play.Run(3.5f);
        Assert.DoesNotContain("1°", play.Screen);
        play.Key(KeyCode.RightArrow, 0.4f);
        Assert.Contains("text Stats Level: 1° - Player - 37", play.Screen);
        play.Run(3);
        Assert.Contains("text Stats Level: 1° - Player - 23.4", play.Screen);
    }

    [Fact]
    public void VolumeStepsByTenthsAndOutlivesARestartAndTheQuitScreenQuits()
    {
        var play = Play.AtMenu();
        play.MoveTo(-1);
        // Up at full volume stays clamped at 1. Two Downs give 0.8, one Up gives 0.9, and the
        // display reads 9. The value also goes to PlayerPrefs "volume".
        play.Key(KeyCode.UpArrow, 0.3f);
        Assert.Equal(1f, AudioListener.volume);
        play.Key(KeyCode.DownArrow, 0.3f);
        play.Key(KeyCode.DownArrow, 0.3f);
        Assert.Equal(0.8f, AudioListener.volume, 3);
        play.Key(KeyCode.UpArrow, 0.3f);
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Assert.Contains("text Volume: volume: 9", play.Screen);
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("volume"), 3);
        play.Key(KeyCode.DownArrow, 0.3f);

        // Restarting with the same data folder brings back the last value, 0.8.
        play = Play.AtMenu(data: play.Data);
        Assert.Equal(0.8f, AudioListener.volume, 3);
        Assert.Contains("text Volume: volume: 8", ScreenAt(play, -1));

        play.MoveTo(0);
        // Holding Down for 0.7 s on screen 0 asks the engine to quit.
        play.Key(KeyCode.DownArrow, 0.7f);
        Assert.True(Engine.QuitRequested, "Down on the quit screen did not quit");
    }

    [Fact]
    public void SubLevelTogglesChangeWhatUpStartsOnLevelOneAndOnLevelThreeAfterItsFirstPhase()
    {
        // Level 3 shows no sub-level toggle until its first phase has been completed. Level 1
        // defaults to spr_sublevel_a, which opens at tutorial phase 3 outside the tutorial.
        var play = Play.AtMenu();
        string level3 = ScreenAt(play, 3);
        Assert.DoesNotContain("Sub Level Label", level3);
        Assert.DoesNotContain("Menu Button", level3);
        Assert.Contains("sprite Sub Level Label: spr_sublevel_a", ScreenAt(play, 1));
        play.Open(1, "Game Screen");
        Assert.Equal(3, Overlord.Instance.tutorialPhase);
        Assert.False(Overlord.Instance.inTutorial);

        play = Play.AtMenu();
        play.MoveTo(1);
        // Down switches level 1 to spr_sublevel_b, which starts the tutorial at phase 1.
        play.Key(KeyCode.DownArrow, 0.3f);
        Assert.Contains("sprite Sub Level Label: spr_sublevel_b", play.Screen);
        play.Open(1, "Game Screen");
        Assert.Equal(1, Overlord.Instance.tutorialPhase);
        Assert.True(Overlord.Instance.inTutorial);

        // Once the first phase is recorded, sub-level a keeps hasCompletedThirdLevelFirstPhase
        // true and sub-level b opens with it false.
        string data = SavedData(thirdLevelFirstPhaseDone: true);
        play = Play.AtMenu(data: data);
        Assert.Contains("sprite Sub Level Label: spr_sublevel_a", ScreenAt(play, 3));
        play.Open(3, "Game Screen");
        Assert.True(Overlord.Instance.hasCompletedThirdLevelFirstPhase);

        play = Play.AtMenu(data: data);
        play.MoveTo(3);
        play.Key(KeyCode.DownArrow, 0.3f);
        Assert.Contains("sprite Sub Level Label: spr_sublevel_b", play.Screen);
        play.Open(3, "Game Screen");
        Assert.False(Overlord.Instance.hasCompletedThirdLevelFirstPhase);
    }

    [Fact]
    public void CreditsRunWithTheRetriesAndSteamsCountsThenReturnToTheMenu()
    {
        // The retry count of 5 comes from the save, but the bad and good counts come from Steam
        // (12 and 3), not from the save's 11 and 4. Each RunUntil has its own time limit in
        // seconds.
        var play = Play.AtMenu(data: SavedData(edit: Tallies), steam: () => SteamHolds(("ST_USER_INT_TOTAL_BAD_GUYS", 12), ("ST_USER_INT_TOTAL_GOOD_GUYS", 3)));
        play.Open(8, "Credits");
        play.Run(0.3f);
        Assert.Contains("text Credits Text: - press any key to skip -", play.Screen);
        play.RunUntil(() => play.Screen.Contains("you've completed the game!"), 2);
        play.RunUntil(() => play.Screen.Contains("once you retried /  / 5 times in a row!"), 10);
        play.RunUntil(() => play.Screen.Contains("you have destroyed /  / 12 bad guys"), 4);
        play.RunUntil(() => play.Screen.Contains("you have saved /  / 3 good guys"), 4);
        play.RunUntil(() => play.Screen.Contains("a game from"), 70);
        // After the final line the scene stays on Credits for 2.5 s. It returns to the menu within
        // 1 s more, on screen 8.
        play.Run(2.5f);
        Assert.Equal("Credits", play.Scene);
        play.WaitForScene("Menu Screen", 1);
        play.Run(0.3f);
        Assert.Equal(8, Menu_C.Instance.currentScreen);
    }

    [Fact]
    public void OnThePhoneTapsOpenTheMenuAndTheCreditsSitAtTheLastScreenCountTheSavesTalliesAndATapSkipsToTheMenu()
    {
        // On the phone, credits are the last screen (7) and show the save's own tallies, 11 and 4.
        // A tap skips back to the menu within 0.05 s.
        var play = new Play(desktop: false, data: SavedData(edit: Tallies));
        play.WaitForScene("Title Screen");
        play.Run(0.1f);
        Assert.Contains("text Tap To Start: tap to start", play.Screen);
        Play.Tap("W");
        play.WaitForScene("Menu Screen");
        play.MoveTo(7);
        Assert.Contains("text Credits: credits", play.Screen);
        Assert.DoesNotContain("Right Arrow", play.Screen);
        play.Open(7, "Credits");
        play.RunUntil(() => play.Screen.Contains("you have destroyed /  / 11 bad guys"), 16);
        play.RunUntil(() => play.Screen.Contains("you have saved /  / 4 good guys"), 4);
        Play.Tap("W");
        play.Run(0.05f);
        Assert.Equal("Menu Screen", play.Scene);
    }
}
