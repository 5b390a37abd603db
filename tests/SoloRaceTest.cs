/*
 * Plays the first tutorial level from end to end with on-screen buttons and timed waits. It covers
 * the countdown, a checkpoint, a death and respawn, and a three-star finish. It then returns to
 * the menu, where unlock pop-ups queue one after another and the new best time and star total are
 * shown.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class SoloRaceTest : GameTest
{
    [Fact]
    public void SoloRaceCountsDownDiesRespawnsFinishesWithStarsAndSavesTheBestTime()
    {
        // Right held from the load: the start cage holds the runner until GO.
        Do("press Solo Solo.OnClick", "press Pack1Level1 LevelHandler.startLevel", "press Right ButtonHandler.SetAxisPositiveState Horizontal", "wait 1.5");
        // 1.5 s after the load the countdown shows 4. Three seconds later it reads GO!, and no
        // checkpoint has been reached before then.
        Assert.Contains("Countdown: 4", Screen());
        Do("wait 3");
        Assert.Contains("Go: GO!", Screen());
        Assert.DoesNotContain("Checkpoint!", Screen());
        Do("wait 1.5");
        string run = Screen();
        Assert.Contains("Checkpoint1/CheckpointEffect: Checkpoint!", run);
        Assert.Matches("DeathInfo: O(ops|uch)!", run);
        // After the death the runner is back between x 10 and 14.
        Assert.InRange(Find<BotControlScript>().transform.position.x, 10f, 14f);
        Do("press Jump ButtonHandler.SetDownState Jump", "wait 0.3", "press Jump ButtonHandler.SetUpState Jump", "wait 1.5");
        string goal = Screen();
        // The finish time is 3 or 4 seconds with hundredths. It is kept so it can be matched
        // against the menu later.
        Assert.Matches(@"TimeToGoal: 0:0[34]\.\d\d", goal);
        Assert.Contains("GoalMessage: 3 stars", goal);
        Assert.Contains("GoalStars/Goal3Star: ***", goal);
        Assert.Equal(1, Find<GeneralSoundManager>().cheers.playCount);
        string time = Regex.Match(goal, @"TimeToGoal: (\S+)").Groups[1].Value;

        // A solo race records no route; the menu's uploader must not fail on an empty one.
        TextWriter error = Console.Error;
        // Console.Error is captured while going back to the menu and restored before any
        // assertion, so a failing check can't leave it redirected.
        StringWriter log = new StringWriter();
        Console.SetError(log);
        Do("press Back BackToMenu.OnClick", "press Solo Solo.OnClick", "wait 0.1");
        Console.SetError(error);
        Assert.DoesNotContain("exception:", log.ToString());
        // The two unlocks show one pop-up at a time, and closing one brings up the next.
        Assert.Contains("PopupMessage: unlocked Tutorial 2", Screen());
        Do("press PopupClose Button.onClick", "wait 0.1");
        Assert.Contains("PopupMessage: unlocked Tutorial 3", Screen());
        Do("press PopupClose Button.onClick", "wait 0.1");
        string menu = Screen();
        Assert.Contains("Pack1Level1/BestTime: " + time, menu);
        Assert.Contains("MainMenu/Stars: 3", menu);
    }
}
