using System.IO;
using System.Linq;
using Controller;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>A save that has played the tutorial, so the title leads to the menu.</summary>
    static Play AtMenu(bool desktop = true)
    {
        var play = new Play(desktop);
        play.WaitForScene("Title Screen");
        SaveLoad.Instance.gameData.needsTutorialAtBeginning = false;
        play.ToTitleAndPress("Menu Screen");
        return play;
    }

    [Fact]
    public void ShootingEveryBadGuyWinsLevelTwoWithRankAPlus()
    {
        var play = AtMenu();
        play.OpenFromMenu(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasWon, 70, play.ShootEnemies);
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(Game_C.Instance.biggestStreak >= 60, "streak " + Game_C.Instance.biggestStreak);
        play.RunUntil(() => play.Screen.Contains("text Rank Label: A+"), 8);
        Assert.True(SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(2));
        Assert.Equal(3, SaveLoad.Instance.GetRank(2, false));
        play.WaitForScene("Menu Screen", 20);
        play.Run(0.5f);
        Assert.Contains("sprite Done: spr_done_a_plus", play.Screen);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_COMPLETED_LEVEL_2", out bool achieved) && achieved);
    }

    [Fact]
    public void ABadGuyReachingThePlayerLosesAndAgainRestartsCountingTheRetry()
    {
        var play = AtMenu();
        play.OpenFromMenu(2, "Game Screen");
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        string screen = play.Screen;
        Assert.Contains("text Reason: a bad guy got you!", screen);
        Assert.Contains("sprite Again: spr_arrow_again", screen);
        float lostAt = Game_C.Instance.timer;
        Assert.Equal(lostAt, SaveLoad.Instance.GetBestTime(2, false));

        play.Key(KeyCode.RightArrow, 1);
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(Game_C.Instance.timer < lostAt);
        Assert.Equal(1, SaveLoad.Instance.gameData.maximumRetryTimesInARow);
        Assert.DoesNotContain("sprite Again", play.Screen);
        play.RunUntil(() => Game_C.Instance.hasLost, 20);
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow, 1);
        Assert.Equal(2, SaveLoad.Instance.gameData.maximumRetryTimesInARow);
    }

    [Fact]
    public void ShootingAGoodGuyLosesAndTheMenuArrowLeaves()
    {
        var play = AtMenu();
        play.OpenFromMenu(2, "Game Screen");
        play.RunUntil(() => Engine.Objects.Any(g => g.GetComponent<Mover.Model>() is Mover.Model m
            && m.state == Enums.MoverState.OnScene && m.type == Enums.MoverType.Friend && m.transform.position.magnitude < 20), 40, play.ShootEnemies);
        var friend = Engine.Objects.Select(g => g.GetComponent<Mover.Model>()).First(m => m != null && m.state == Enums.MoverState.OnScene && m.type == Enums.MoverType.Friend);
        play.Key(new[] { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow }[(int)friend.direction], 1.5f);
        Assert.True(Game_C.Instance.hasLost);
        Assert.Contains("text Reason: you killed a good guy!", play.Screen);
        play.Key(KeyCode.LeftArrow);
        play.WaitForScene("Menu Screen");
    }
}
