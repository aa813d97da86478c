/*
 * Checks the first boot on a fresh save, which goes from the splash through the intro and title
 * into the level 1 tutorial. It also checks that the Steam workshop creates an item both during
 * game start and from the standalone example.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsThroughIntroAndTitleToTheTutorialOnAFreshSave()
    {
        var play = new Play();
        Assert.Equal("Splash", play.Scene);
        // The splash holds for at least 3.7 s and hands over to the intro within the next 0.5 s.
        play.Run(3.7f);
        Assert.Equal("Splash", play.Scene);
        play.WaitForScene("Intro Screen", 0.5f);
        play.Run(1.5f);
        Assert.Contains("text Intro Text:", play.Screen);
        play.WaitForScene("Title Screen", 5);
        play.Run(2.2f);
        foreach (string mover in new[] { "Red", "Blue", "Yellow", "Green" })
            Assert.Contains("sprite " + mover + " Mover: spr_" + mover + "_Mover", play.Screen);
        Assert.Contains("press any key", play.Screen);
        // A single frame after Space, the loading text is shown while the game scene is still
        // loading.
        Engine.PressKey(KeyCode.Space);
        Engine.Step();
        Assert.Contains("text Loading Desktop: loading...", play.Screen);
        play.WaitForScene("Game Screen");
        // On a fresh save the first key press starts level 1 at tutorial phase 1.
        Assert.Equal(1, Overlord.Instance.currentLevel);
        Assert.Equal(1, Overlord.Instance.tutorialPhase);
        play.Run(1);
        Assert.Contains("shoot the bad guys", play.Screen);
    }

    [Fact]
    public void WithSteamRunningTheWorkshopComponentCreatesAnItemAtStart()
    {
        var play = new Play();
        // There are no subscribed items before the first frames run and exactly one after 0.1 s.
        Assert.Equal(0u, Steamworks.SteamUGC.GetNumSubscribedItems());
        play.Run(0.1f);
        Assert.Equal(1u, Steamworks.SteamUGC.GetNumSubscribedItems());
    }

    [Fact]
    public void TheWorkshopExampleCreatesAnItemAndListsItAsSubscribedAndInstalled()
    {
        new Play();
        var output = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        // Console output is captured to check the listing. The finally block restores the console
        // even if Run throws.
        System.Console.SetOut(output);
        try { Assert.Equal(0, WorkshopExample.Run()); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("Item file ID 1: This is a Test", output.ToString());
        Assert.Contains("k_EItemStateInstalled", output.ToString());
    }
}
