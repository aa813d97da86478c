using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsThroughIntroAndTitleToTheTutorialOnAFreshSave()
    {
        var play = new Play();
        Assert.Equal("Splash", play.Scene);
        play.Run(3.7f);
        Assert.Equal("Splash", play.Scene);
        play.WaitForScene("Intro Screen", 0.5f);
        play.Run(1.5f);
        Assert.Contains("text Intro Text:", play.Screen);
        play.WaitForScene("Title Screen", 5);
        play.Run(0.1f);
        Assert.Contains("press any key", play.Screen);
        play.ToTitleAndPress("Game Screen");
        Assert.Equal(1, Overlord.Instance.currentLevel);
        Assert.Equal(1, Overlord.Instance.tutorialPhase);
        play.Run(1);
        Assert.Contains("shoot the bad guys", play.Screen);
    }

    [Fact]
    public void SteamObjectsAndOverlordOutliveTheSplash()
    {
        var play = new Play();
        play.WaitForScene("Intro Screen");
        Assert.True(SteamManager.Initialized);
        Assert.NotNull(GameObject.Find("Steam"));
        Assert.NotNull(Overlord.Instance);
        Assert.Contains(play.Log, l => l.EndsWith("] Player"));
    }
}
