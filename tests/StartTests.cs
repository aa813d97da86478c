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

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EverySceneOpensWithoutAnExceptionAndShowsItsLabels(bool desktop)
    {
        var play = Play.AtMenu(desktop);
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(play.Home, "Documents", "selnovan", "64.0", "levels"));
        if (desktop)
        {
            play.OpenFromMenu(7, "Custom Levels Screen");
            play.Run(0.5f);
            Assert.Contains("text Level Name: tutorial", play.Screen);
            play.Shoot("S");
            play.WaitForScene("Menu Screen");
        }
        play.OpenFromMenu(desktop ? 8 : 7, "Credits");
        play.Run(2);
        Assert.Contains("text Credits Text:", play.Screen);
        if (desktop) play.Key(KeyCode.Space); else Engine.Tap(Vector2.zero);
        play.Run(0.1f);
        play.WaitForScene("Menu Screen");
        play.OpenFromMenu(2, "Game Screen");
        play.Run(1);
        Assert.True(play.Screen.Contains("text Screen Timer: 0"), play.Screen + string.Join("\n", play.Log.TakeLast(10)));
        Assert.DoesNotContain(play.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheWorkshopExampleCreatesAnItemAndListsItAsSubscribedAndInstalled()
    {
        new Play();
        var output = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try { Assert.Equal(0, WorkshopExample.Run()); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("Item file ID 1: This is a Test", output.ToString());
        Assert.Contains("k_EItemStateInstalled", output.ToString());
    }
}
