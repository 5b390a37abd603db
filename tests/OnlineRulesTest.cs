/*
 * Checks the queue and bot rules of online rooms against the queue's creation time. The rules
 * cover the ten-second wait, a countdown that stops and restarts as the room empties and fills,
 * players joining late, and bots from uploaded routes. Bots enter at their entry time, count
 * toward a full room and stop joining once it is full. A route reply that fails to parse loads no
 * bots. JoinQueue records the creation time in created, and QueueAge runs frames until real time
 * since startup is that many seconds past it. The last test checks RunRoute's text form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class OnlineRulesTest : GameTest
{
    /// <summary>
    /// Creation time of the current queue, set by JoinQueue and read by QueueAge.
    /// </summary>
    float created;

    /// <summary>Online, tap the first level: no room yet, so one is made and we queue in it.</summary>
    void JoinQueue()
    {
        Do("press Online Online.OnClick", "wait 0.1", "press Pack1Level1 LevelHandler.startLevel", "wait 0.1");
        Assert.NotNull(PhotonNetwork.room);
        created = Find<NetworkQueueManager>().getGameCreationTime();
    }

    /// <summary>Runs frames until the queue is that many seconds old.</summary>
    void QueueAge(float seconds)
    {
        while (Time.realtimeSinceStartup - created < seconds) EngineHost.Frame();
    }

    /// <summary>
    /// Returns the countdown line without its "LeaveQueue/" prefix, or null when none is shown.
    /// </summary>
    static string Countdown() { return Array.Find(Screen().Split('\n'), l => l.StartsWith("LeaveQueue/Countdown:"))?.Substring("LeaveQueue/".Length); }

    [Fact]
    public void QueueNeedsTenForTenSecondsThenStartsWithWhoIsThereAndLoadsTheLevelAtZero()
    {
        JoinQueue();
        PhotonNetwork.AddOtherPlayer("Rival");
        QueueAge(9.9f);
        Assert.Contains("QueuePlayers: 2/10", Screen());
        // Just before ten seconds only two are queued and no countdown runs.
        Assert.Null(Countdown());

        QueueAge(10.2f);
        // At ten seconds the room's size shrinks to the players present, so 2/2 counts as full.
        Assert.Contains("QueuePlayers: 2/2", Screen());
        Assert.Equal("Countdown: 4", Countdown());
        QueueAge(12.7f);
        // The counts shown fit the whole seconds left to 15 s: at 10.2 s that is 4, at 12.7 s 2,
        // at 14.9 s 0.
        Assert.Equal("Countdown: 2", Countdown());
        QueueAge(14.9f);
        Assert.Equal("Countdown: 0", Countdown());
        Assert.Equal("Menu", Application.loadedLevelName);
        // The level loads only after the count has shown 0.
        QueueAge(15.2f);
        Assert.Equal("Tutorial1", Application.loadedLevelName);
    }

    [Fact]
    public void APlayerLeavingDuringTheCountdownCancelsItUntilTheRoomIsFullAgain()
    {
        JoinQueue();
        List<PhotonPlayer> others = new List<PhotonPlayer>();
        // Nine others plus the player fill 10/10 at once, so the countdown starts without the
        // ten-second wait.
        for (int i = 1; i <= 9; i++) others.Add(PhotonNetwork.AddOtherPlayer("Racer" + i));
        QueueAge(0.5f);
        Assert.Equal("Countdown: 4", Countdown());

        QueueAge(2f);
        // One leaving drops the room below full and stops the countdown.
        PhotonNetwork.RemoveOtherPlayer(others[0]);
        Do("wait 0.1");
        Assert.Null(Countdown());
        Assert.Contains("QueuePlayers: 9/10", Screen());
        QueueAge(7f);
        // Without a full room, the level has not loaded by 7 s.
        Assert.Equal("Menu", Application.loadedLevelName);

        // Filling the room again restarts the count at 4, and the level loads about 5 s later.
        PhotonNetwork.AddOtherPlayer("Racer10");
        Do("wait 0.1");
        Assert.Equal("Countdown: 4", Countdown());
        Do("wait 5.1");
        Assert.Equal("Tutorial1", Application.loadedLevelName);
    }

    [Fact]
    public void APlayerJoiningAndLeavingDuringTheCountdownKeepsItWhileABotStillFillsTheRoom()
    {
        // BotA's routes are uploaded for two levels before the queue exists.
        RulesKit.UploadRoute("BotA", "", Route(0, 0));
        RulesKit.UploadRoute("BotA", "1", Route(1, 30));
        JoinQueue();
        QueueAge(10.2f);
        // At ten seconds the bot and the player make a full 2/2 room.
        Assert.Contains("QueuePlayers: 2/2", Screen());
        QueueAge(11f);
        PhotonPlayer late = PhotonNetwork.AddOtherPlayer("Late");
        Do("wait 0.1");
        Assert.Equal("Countdown: 3", Countdown());   // the start time reaches everyone as network time
        // Losing the late player still leaves the room full, so the count goes on.
        PhotonNetwork.RemoveOtherPlayer(late);
        Do("wait 0.1");
        Assert.Equal("Countdown: 3", Countdown());   // the bot still fills the room
        QueueAge(15.2f);
        Assert.Equal("Tutorial1", Application.loadedLevelName);
    }

    [Fact]
    public void APlayerWhoConnectsDuringTheRaceMakesItAMultiplayerGame()
    {
        JoinQueue();
        QueueAge(15.2f);
        Assert.Equal("Tutorial1", Application.loadedLevelName);
        // Bob joins only after the level has loaded.
        PhotonPlayer bob = PhotonNetwork.AddOtherPlayer("Bob");
        Do("wait 4");
        Find<NetworkPlayerSync>().photonView.ReceiveRPC("playerFinished", bob.ID, 9.5f);
        RunToGoal();
        // Bob's finish puts him on the board, so the race counts as multiplayer.
        Assert.Contains("scoreRow/PlayerName: Bob", Screen());
    }

    [Fact]
    public void ABotReplyThatFailsToParseLoadsNoBotsForThatRoomAndTheNextRoomLoadsAgain()
    {
        // This reply carries a route with version 2.0, which RunRoute.fromString refuses.
        RulesKit.Signed("uploadRunRoute", "routeupload", "BotA", "level", "", "version", "1.0", "name", "BotA",
            "runroute", "2.0_0_0.00_0.00_0.00_1.00_0.00_0.00", "numofwaypoints", "1", "routelengthinsec", "0", "finishtime", "0");
        RulesKit.UploadRoute("BotA", "1", Route(1, 30));
        JoinQueue();
        QueueAge(1.5f);
        // The failed parse loads no bot for this room, not even from the valid route uploaded
        // next, so only the player is queued.
        Assert.Contains("QueuePlayers: 1/10", Screen());

        Do("press LeaveQueue LeaveQueue.OnClick", "wait 0.5");
        RulesKit.UploadRoute("BotA", "", Route(0, 0));
        // Once the route is replaced with a valid one, the next room loads the bot and shows 2/10.
        JoinQueue();
        QueueAge(1.5f);
        Assert.Contains("QueuePlayers: 2/10", Screen());
    }

    /// <summary>
    /// Builds 31 waypoints from x = 0 to 30 at height y, moving at 1 unit per second with time i,
    /// so the route covers 30 s.
    /// </summary>
    static RunRoute Route(float y, float finish)
    {
        RunRoute route = new RunRoute { finishTime = finish };
        for (int i = 0; i <= 30; i++) route.addWaypoint(new Waypoint(new Vector3(i, y, 0), new Vector2(1, 0), i));
        return route;
    }

    [Fact]
    public void BotsJoinAfterTheirEntryTimeCountTowardAFullRoomStopWhenItIsFullAndOnlyQueuedOnesRace()
    {
        // The server hands out the newest level route first: BotA enters after 1 s, BotB after 2 s.
        foreach (string bot in new[] { "BotB", "BotA" })
        {
            RulesKit.UploadRoute(bot, "", Route(0, 0));
            RulesKit.UploadRoute(bot, "1", Route(1, 30));
        }
        JoinQueue();
        for (int i = 1; i <= 8; i++) PhotonNetwork.AddOtherPlayer("Racer" + i);
        QueueAge(0.95f);
        // At 0.95 s the eight racers and the player make 9/10, with BotA not due until 1 s.
        Assert.Contains("QueuePlayers: 9/10", Screen());
        Assert.Null(Countdown());

        QueueAge(1.5f);
        // BotA's entry fills the room, which starts the countdown.
        Assert.Contains("QueuePlayers: 10/10", Screen());
        Assert.Equal("Countdown: 4", Countdown());
        QueueAge(2.8f);
        string queue = Screen();
        Assert.Contains("QueuePlayers: 10/10", queue);
        Assert.Contains("Player/NameLabel: BotA", queue);
        // BotB, due at 2 s, stays out of the full room.
        Assert.DoesNotContain("BotB", queue);

        QueueAge(7f);
        // The countdown from about 1 s of queue age loads the level by 7 s.
        Assert.Equal("Tutorial1", Application.loadedLevelName);
        Do("wait 0.5");
        string race = Screen();
        // Only queued racers take part: BotA and the players, not BotB.
        Assert.Contains("Player/NameLabel: BotA", race);
        Assert.Contains("Player/NameLabel: Racer8", race);
        Assert.DoesNotContain("BotB", race);
    }

    [Fact]
    public void RunRouteTextKeepsEveryWaypointAndRefusesAnotherVersion()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // routes cross devices with a dot on every locale
        RunRoute route = new RunRoute { finishTime = 12.5f };
        route.addWaypoint(new Waypoint(new Vector3(1.5f, -2f, 0.25f), new Vector2(3f, -1.25f), 0.1f));
        route.addWaypoint(new Waypoint(new Vector3(10.75f, 0.5f, 0f), new Vector2(0f, 4f), 2.75f));
        string text = route.toString();
        // The text starts with version 1.0 and the finish time. Each waypoint follows as x, y, z,
        // velocity x, y and time with two decimals, joined by underscores and written with dots.
        Assert.StartsWith("1.0_12.5_1.50_-2.00_0.25_3.00_-1.25_0.10_", text);
        RunRoute back = RunRoute.fromString(text);
        Assert.Equal(12.5f, back.finishTime);
        Assert.Equal(2, back.waypoints.Count);
        for (int i = 0; i < 2; i++)
        {
            // Reading the text back gives the same values, so two decimals are enough for these
            // inputs.
            Assert.Equal(route.waypoints[i].position, back.waypoints[i].position);
            Assert.Equal(route.waypoints[i].velocity, back.waypoints[i].velocity);
            Assert.Equal(route.waypoints[i].time, back.waypoints[i].time);
        }
        Assert.Equal(text, back.toString());
        // Only the version is changed, and a text with version 2.0 is refused with an exception.
        Assert.Throws<Exception>(() => RunRoute.fromString("2.0" + text.Substring(3)));
    }
}
