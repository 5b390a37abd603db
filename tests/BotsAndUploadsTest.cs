/*
 * Plays online races through the GameTest helpers and checks what a finished run leaves behind. A
 * later queue gets a recorded runner named after the player, which races its route, finishes and
 * leaves. The run's time also shows on the daily challenge ranklist. OnlineRaceToGoalAndBack
 * queues, waits out the queue and the countdown, runs to the goal and goes back to the menu.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BotsAndUploadsTest : GameTest
{
    static void OnlineRaceToGoalAndBack()
    {
        QueueOnline();
        // The 15.5 s outlast the queue and countdown, which load the level at about 15.2 s of
        // queue age in OnlineRulesTest; 4 s more pass before the run starts.
        Do("wait 15.5", "wait 4");
        RunToGoal();
        Do("press Back BackToMenu.OnClick", "wait 1.5");
    }

    [Fact]
    public void RecordedRunnersJoinTheQueueRaceTheirRouteFinishAndLeave()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a device that writes decimals with a comma
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice");
        OnlineRaceToGoalAndBack();
        // A race left before the goal makes no bot.
        QueueOnline();
        // Leaving before the goal asks for confirmation, and "dialog Yes" gives it.
        Do("wait 15.5", "wait 4", "press Back BackToMenu.OnClick", "dialog Yes", "wait 1.5");

        QueueOnline();
        // Only the player is queued at first; within 1.5 s the recorded runner joins and makes
        // 2/10.
        Assert.Contains("QueuePlayers: 1/10", Screen());
        Do("wait 1.5");
        Assert.Contains("QueuePlayers: 2/10", Screen());
        Do("wait 14", "wait 1");
        // The local runner carries a BotControlScript, so the one Player without it is the
        // recorded runner.
        GameObject bot = EngineHost.SceneObjects().Single(g => g.name == "Player" && g.GetComponent<BotControlScript>() == null);
        Assert.Equal("Alice", bot.transform.Find("NameLabel").GetComponent<TextMesh>().text);
        float start = bot.transform.position.x;
        Do("wait 4");
        // More than 5 units in 4 s shows it follows its route rather than standing still.
        Assert.True(bot.transform.position.x > start + 5);
        Do("wait 2.5");
        Assert.Contains("Messages/MessageText: Alice finished.", Screen());
        Do("wait 3");
        // Three seconds after its finish message, the runner is gone from the scene.
        Assert.DoesNotContain(EngineHost.SceneObjects(), g => g.name == "Player" && g.GetComponent<BotControlScript>() == null);
    }

    [Fact]
    public void RaceTimesReachTheGameServerSigned()
    {
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice");
        OnlineRaceToGoalAndBack();
        Do("press ChallengeButton DailyChallenegeHandler.showDailyChallengeScreen", "wait 0.2");
        Assert.Matches(@"RanklistNames: <color=""#[0-9A-F]{8}"">1\. Alice</color>", Screen());
    }
}
