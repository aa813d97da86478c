/*
 * Checks progress that outlives a single run: tutorial checkpoints, the flag that sends later
 * starts to the menu, best times, ranks and retry counts kept in the save, and label language and
 * font. Restarts are simulated by building a new Play from the old one's Data, so the second
 * program sees the first one's save. Some tests call SaveLoad directly instead of playing.
 */
using System.IO;
using System.Linq;
using Controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void TheTutorialRestartsAtItsLastCheckpointAndOncePlayedThroughTheTitleLeadsToTheMenu()
    {
        // A fresh save, so the title leads into the tutorial's game screen.
        var play = new Play();
        play.ToTitleAndPress("Game Screen");
        play.Run(1);
        Assert.Contains("shoot the bad guys", play.Screen);
        play.RunUntil(() => Overlord.Instance.tutorialPhase == 2, 25, play.ShootEnemies);
        Assert.Contains("let the good guys through!", play.Screen);
        // The tutorial still counts as needed until its last phase is reached.
        Assert.True(SaveLoad.Instance.gameData.needsTutorialAtBeginning);

        play.RunUntil(() => Game_C.Instance.hasLost, 10);
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow, 0.2f);
        Assert.Equal(2, Overlord.Instance.tutorialPhase);
        // Losing in phase 2 and retrying keeps phase 2 and restarts the song at its checkpoint,
        // about 22.38–23 s.
        Assert.InRange(Game_C.Instance.compAudio.time, 22.38f, 23f);

        play.RunUntil(() => Overlord.Instance.tutorialPhase == 3, 35, play.ShootEnemies);
        play.Run(1);
        Assert.Contains("now the real thing", play.Screen);
        Assert.Contains("text Streak Label: streak", play.Screen);
        play.RunUntil(() => play.Screen.Contains("text Streak Number Label: x1"), 15, play.ShootEnemies);
        // Reaching the first streak in the real part clears the tutorial flag.
        Assert.False(SaveLoad.Instance.gameData.needsTutorialAtBeginning);

        // Reusing the save in a new program, the title now leads to the menu.
        var again = new Play(data: play.Data);
        again.ToTitleAndPress("Menu Screen");
    }

    [Fact]
    public void BestTimesAndTheThirdLevelsFirstPhaseSurviveARestartOfTheProgram()
    {
        var play = Play.AtMenu();
        play.Open(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        float best = SaveLoad.Instance.GetBestTime(2, false);
        Assert.True(best > 0);
        // The flag is set directly to check only that it is saved.
        SaveLoad.Instance.RegisterThirdLevelFirstPhaseCompletion();

        var again = new Play(data: play.Data);
        again.ToTitleAndPress("Menu Screen");
        again.Open(2, "Game Screen");
        Assert.Equal(best, SaveLoad.Instance.GetBestTime(2, false));
        Assert.True(SaveLoad.Instance.gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce);
    }

    [Fact]
    public void TheSaveKeepsTheBestOfEachLevelAndTellsCustomLevelsApart()
    {
        var play = new Play();
        SaveLoad save = SaveLoad.Instance;
        save.SetBestTime(2, 30f, false);
        save.SetBestTime(2, 20f, false);
        save.SetLevelAsCompleted(2, 64.2f, 3, false);
        // The best time keeps the largest value, so 64.2 wins over 30 and 20. The rank keeps the
        // highest, so a later rank of 1 leaves 3.
        save.SetLevelAsCompleted(2, 64.2f, 1, false);
        // Custom level 2 is stored apart from original level 2: its time is 12 and it is not
        // completed.
        save.SetBestTime(2, 12f, true);
        Assert.Equal(64.2f, save.GetBestTime(2, false));
        Assert.Equal(3, save.GetRank(2, false));
        Assert.True(save.GetCompletedStatusFromOriginalLevel(2));
        Assert.False(save.GetCompletedStatusFromCustomLevel(2));
        Assert.Equal(12f, save.GetBestTime(2, true));
        Assert.False(save.AreOriginalLevelsWithPerfectRank());
        foreach (int level in new[] { 1, 3, 4, 5 }) save.SetLevelAsCompleted(level, 64, 3, false);
        // Perfect rank needs rank 3 on all five original levels, 1 to 5.
        Assert.True(save.AreOriginalLevelsWithPerfectRank());
    }

    [Fact]
    public void RetriesInARowAreKeptAndTheSixtyFourthEarnsTheAchievement()
    {
        var play = Play.AtMenu();
        play.Open(4, "Game Screen");
        play.Run(0.1f);
        // Starting the counter at 63 makes the next retry the 64th.
        Overlord.Instance.numberOfTimesBeingPlayed = 63;
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow);
        Assert.Equal(64, SaveLoad.Instance.gameData.maximumRetryTimesInARow);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_RETRY_LEVEL_64_TIMES", out bool achieved) && achieved);

        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        play.Key(KeyCode.LeftArrow);
        play.WaitForScene("Menu Screen");
        play.Open(4, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow);
        // Going through the menu resets the counter, so the next retry counts 1; the saved maximum
        // stays 64.
        Assert.Equal(1, Overlord.Instance.numberOfTimesBeingPlayed);
        Assert.Equal(64, SaveLoad.Instance.gameData.maximumRetryTimesInARow);
    }

    static Text Label(string name) => GameObject.Find(name).GetComponent<Text>();

    [Fact]
    public void LabelsFollowTheSystemLanguageWithoutSteamAndSteamsLanguageWithIt()
    {
        var spanish = new Play(steam: false, language: SystemLanguage.Spanish);
        spanish.ToTitleAndPress("Game Screen");
        spanish.Run(0.5f);
        // Without Steam, the system language picks the labels.
        Assert.Equal("menú", Label("Menu Label").text);

        var steamSpanish = new Play(language: SystemLanguage.English);
        // With Steam, Steam's game language ("spanish") wins over the English system language.
        Steamworks.SteamStandIn.GameLanguage = "spanish";
        steamSpanish.ToTitleAndPress("Game Screen");
        steamSpanish.Run(0.5f);
        Assert.Equal("menú", Label("Menu Label").text);

        var japanese = new Play(steam: false, language: SystemLanguage.Japanese);
        japanese.ToTitleAndPress("Game Screen");
        japanese.Run(0.5f);
        Assert.Equal("menu", Label("Menu Label").text);
        // Japanese falls back to the English text at size 40, while German gives 48.
        Assert.Equal(40, Label("Menu Label").fontSize);

        var german = new Play(steam: false, language: SystemLanguage.German);
        german.ToTitleAndPress("Game Screen");
        german.Run(0.5f);
        Assert.Equal(48, Label("Menu Label").fontSize);

        var chinese = new Play(steam: false, language: SystemLanguage.ChineseSimplified);
        chinese.ToTitleAndPress("Game Screen");
        chinese.Run(0.5f);
        Assert.Equal("菜单", Label("Menu Label").text);
        // Simplified Chinese gets both its own text and its own font.
        Assert.Equal("IndienovaBC", Label("Menu Label").font.name);
    }
}
