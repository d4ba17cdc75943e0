/*
 * Runs the command-line player with an Android platform and a script of commands, and captures
 * everything it prints. Bad commands each print a line starting with "!". The "show" command lists
 * the active screens and the pieces with their grid cells.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class PlayerTests : EngineTest
{
    [Fact]
    public void TheStartIsTheDeviceHandsOnTheInputShowsTheScreenAndReportsWhatItCannotDo()
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is redirected so the text can be searched. The finally block restores it
        // even if Run throws.
        Console.SetOut(log);
        try
        {
            PlayerHost.Run(new[] { "--platform", "Android", "2.5" }, new StringReader(string.Join("\n", "wait 2.1",
                "click UIStart/bgTop/BtnStart", "click UIStart/NoSuchButton", "type UITopBar/BtnGuide 1", "slide UILevelMap/TextChapter x", "jump",
                "focus false", "focus true", "focus maybe", "click UITopBar/BtnGuide", "click UIHintAtHomePage/BtnClose",
                "click UILevelMap/PanelLevel/Grid0/GridLevel/LevelItem (1)", "show")));
        }
        finally
        {
            Console.SetOut(stdout);
        }
        string text = log.ToString();
        Assert.Contains("! no active object at UIStart/NoSuchButton", text);
        Assert.Contains("! no input field at UITopBar/BtnGuide", text);
        Assert.Contains("! slide needs a path and a number", text);
        Assert.Contains("! unknown command: jump", text);
        Assert.Contains("! focus needs true or false", text);
        // Of the three focus commands, only the two valid ones are accepted, and together they
        // produce exactly one screen-focus ad call.
        Assert.Single(Regex.Matches(text, "\nPlayScreenFocusAds\n"));
        Assert.Contains("\nUILevelMap/TextChapter: Chapter 1\n", text);
        Assert.Contains("\nUILevelMap/TipNormal\n", text);
        Assert.DoesNotContain("TipExtra", text);
        Assert.DoesNotContain("\nUIHintAtHomePage\n", text);
        // The Bing of level 0 stands at (2,3), which is cell 3*8+2 = 26.
        Assert.Contains("\nMap/MyBing(Clone) at 26\n", text);
        Assert.Contains("\nUITopBar/BtnGuide\n", text);
        Assert.DoesNotContain("UITopBar/BtnShop", text);
        Assert.Contains("currentActivity.ShowBannerAd", text);
    }
}
