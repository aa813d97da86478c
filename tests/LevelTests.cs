/*
 * Plays the built-in levels from the menu through the Play harness and checks wins, losses,
 * retries, phases and the endless mode against game state, save data, Steam stats, log lines and
 * screen text. ShootEnemies is passed as the per-frame action of RunUntil whenever the run should
 * survive. Leaving it out lets a bad guy reach the player and end the run.
 */
using System.IO;
using System.Linq;
using Controller;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void ShootingEveryBadGuyWinsLevelTwoWithRankAPlus()
    {
        var play = Play.AtMenu();
        play.Open(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasWon, 70, play.ShootEnemies);
        Assert.False(Game_C.Instance.hasLost);
        // The streak is put in the failure message so a short streak shows its count.
        Assert.True(Game_C.Instance.biggestStreak >= 60, "streak " + Game_C.Instance.biggestStreak);
        // Rank A+ on the result screen corresponds to GetRank 3 in the save.
        play.RunUntil(() => play.Screen.Contains("text Rank Label: A+"), 8);
        Assert.True(SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(2));
        Assert.Equal(3, SaveLoad.Instance.GetRank(2, false));
        play.WaitForScene("Menu Screen", 20);
        play.Run(0.5f);
        Assert.Contains("sprite Done: spr_done_a_plus", play.Screen);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_COMPLETED_LEVEL_2", out bool achieved) && achieved);
    }

    [Fact]
    public void ABadGuyReachingThePlayerLosesEndingTheStreakAndAgainRestartsCountingTheRetry()
    {
        var play = Play.AtMenu();
        play.Open(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.currentStreak == 7, 30, play.ShootEnemies);
        // On a fresh save the global kill stat equals the seven bad guys shot in this run.
        Assert.True(Steamworks.SteamUserStats.GetStat("ST_GLOBAL_INT_TOTAL_BAD_GUYS", out int killed));
        Assert.Equal(7, killed);
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        string screen = play.Screen;
        Assert.Contains("text Reason: a bad guy got you!", screen);
        Assert.Contains("sprite Again: spr_arrow_again", screen);
        float best = Game_C.Instance.timer;
        Assert.Equal(best, SaveLoad.Instance.GetBestTime(2, false));

        // Right arrow on the loss screen retries. The run restarts, so the timer drops below the
        // stored best and the retry count becomes 1.
        play.Key(KeyCode.RightArrow, 1);
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(Game_C.Instance.timer < best);
        Assert.Equal(1, SaveLoad.Instance.gameData.maximumRetryTimesInARow);
        Assert.DoesNotContain("sprite Again", play.Screen);
        play.RunUntil(() => play.Screen.Contains("text Streak Number Label"), 10, play.ShootEnemies);
        // The streak restarts from x1 after the retry.
        Assert.Contains("text Streak Number Label: x1", play.Screen);

        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        Assert.Contains("text Best Time Label: best time", play.Screen);
        // The loss screen shows the stored best time with the "00.0" format, e.g. 17.34 shows as
        // "17.3".
        Assert.Equal(best.ToString("00.0"), Event_C.Instance.textBestTimeAmount.text);
    }

    [Fact]
    public void RythmKeepsTheTimesOfTheKeysPressedInAGame()
    {
        var play = Play.AtMenu();
        play.Open(2, "Game Screen");
        var rythm = GameObject.Find("Rythm").GetComponent<Rythm>();
        play.Key(KeyCode.LeftArrow, 0.5f);
        play.Key(KeyCode.UpArrow);
        Assert.Equal(2, rythm.inputTimes.Count);
        // Two keys pressed 0.5 s apart give input times 0.5 apart, to two decimals.
        Assert.Equal(0.5f, rythm.inputTimes[1] - rythm.inputTimes[0], 2);
    }

    [Fact]
    public void ShootingAGoodGuyLosesAndTheMenuArrowLeaves()
    {
        var play = Play.AtMenu();
        play.Open(2, "Game Screen");
        // Waits until a good guy is on screen within 20 units of the origin, shooting only bad
        // guys meanwhile.
        play.RunUntil(() => Engine.Objects.Any(g => g.GetComponent<Mover.Model>() is Mover.Model m
            && m.state == Enums.MoverState.OnScene && m.type == Enums.MoverType.Friend && m.transform.position.magnitude < 20), 40, play.ShootEnemies);
        var friend = Engine.Objects.Select(g => g.GetComponent<Mover.Model>()).First(m => m != null && m.state == Enums.MoverState.OnScene && m.type == Enums.MoverType.Friend);
        // The key array follows the order of Enums.Direction (Left, Up, Right, Down), so casting
        // the direction picks the key that shoots toward that side.
        play.Key(new[] { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow }[(int)friend.direction], 1.5f);
        Assert.True(Game_C.Instance.hasLost);
        Assert.Contains("text Reason: you killed a good guy!", play.Screen);
        play.Key(KeyCode.LeftArrow);
        play.WaitForScene("Menu Screen");
    }
}

public class LevelPhaseTests
{
    [Fact]
    public void LevelThreesFirstPhaseEndsInAFalseWinAndTheNextTryStartsAtPatternThree()
    {
        var play = Play.AtMenu();
        play.Open(3, "Game Screen");
        bool rotated = false;
        // rotated records whether the walls turned at any frame of the first phase.
        play.RunUntil(() => Overlord.Instance.hasCompletedThirdLevelFirstPhase, 70, () => { play.ShootEnemies(); rotated |= Game_C.Instance.areWallsRotated; });
        Assert.True(rotated);
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(SaveLoad.Instance.gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce);
        play.Run(3);
        Assert.False(Game_C.Instance.hasWon);
        Assert.True(Game_C.Instance.canCount);
        // After the false win the run keeps counting with a restarted timer below 1 s and a streak
        // reset to 0.
        Assert.True(Game_C.Instance.timer < 1, "timer " + Game_C.Instance.timer);
        Assert.Equal(0, Game_C.Instance.biggestStreak);

        play.RunUntil(() => Game_C.Instance.hasLost, 30);
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow, 0.5f);
        // A retry after that phase starts at pattern 3, with the song at about 67.3–68 s.
        Assert.Equal(3, Game_C.Instance.pattern_spawner.pattern_to_spawn);
        Assert.InRange(Game_C.Instance.compAudio.time, 67.3f, 68f);
    }

    [Fact]
    public void LevelFivesWinPlaysTheEndingWithTheAutomaticShootersAndOpensTheCredits()
    {
        var play = Play.AtMenu();
        play.Open(5, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasWon, 70, play.ShootEnemies);
        play.RunUntil(() => Game_C.Instance.inCinematic, 15);
        var shooters = Game_C.Instance.goAutomaticShooterContainers;
        Assert.True(shooters.activeInHierarchy);
        play.Run(5);
        // At least one automatic shooter must have turned or be placed away from its local
        // position, which shows its parent has moved.
        Assert.Contains(shooters.GetComponentsInChildren<AutomaticPlayer>(), p => p.transform.eulerAngles.z != 0 || p.transform.position != p.transform.localPosition);
        Assert.Contains(play.Log, l => l.Contains("ACH_COMPLETED_LEVEL_5"));
        play.WaitForScene("Credits", 20);
    }

    [Fact]
    public void EndlessLapsItsSongAndAtTheEndUploadsTimeAndStreakAndEarnsThe64SecondAchievement()
    {
        var play = Play.AtMenu();
        play.Open(6, "Game Screen");
        // A lap ends after about 64 s of song, hence a timer above 64.1.
        play.RunUntil(() => Game_C.Instance.numLaps >= 1, 75, play.ShootEnemies);
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(Game_C.Instance.timer > 64.1f);
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_ENDLESS_MODE_64_SECONDS", out bool achieved) && achieved);
        // The uploaded score is the timer rounded to one decimal, times 1000 and cut to an int:
        // 70.26 becomes 70.3, then 70300.
        Assert.Contains(play.Log, l => l.Contains("Score uploaded " + (int)(float.Parse(Game_C.Instance.timer.ToString("0.0")) * 1000)));
        Assert.Contains(play.Log, l => l.Contains("Streak uploaded " + Game_C.Instance.biggestStreak));
    }

    [Fact]
    public void OnMobileTheTouchPadPlaysAndTheSaveCountsTheBadAndGoodGuys()
    {
        // With desktop false, Steam is expected not to start; the save's own counters still record
        // the guys.
        var play = Play.AtMenu(desktop: false);
        Assert.False(SteamManager.Initialized);
        play.Open(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasWon, 70, play.ShootEnemies);
        Assert.True(SaveLoad.Instance.GetBadGuysKilled() >= 60);
        Assert.True(SaveLoad.Instance.GetGoodGuysSaved() >= 10);
    }
}
