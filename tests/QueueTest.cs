/*
 * Checks the level choice and queue buttons: Random, Queue again after a race, Quick join, and
 * Leave queue during the countdown. QuickJoin picks the room with the most queued players, and
 * otherwise makes one on a random level. Leave queue must disconnect and bring back the plain
 * menu.
 */
using UnityEngine;
using Xunit;

public class QueueTest : GameTest
{
    /// <summary>Online race on Tutorial 1 with another player in the room, up to the race's start.</summary>
    static void RaceWithOtherPlayer()
    {
        QueueOnline();
        // Bob in the room gives the race another player.
        PhotonNetwork.AddOtherPlayer("Bob");
        Do("wait 15.5", "wait 4");
    }

    [Fact]
    public void RandomStartsAnUnlockedLevel()
    {
        // With only Tutorial 1 unlocked, Random can start no other level.
        Do("press Solo Solo.OnClick", "press Random LevelChooserHandler.randomRaceTouched");
        Assert.Equal("Tutorial1", Application.loadedLevelName);
    }

    [Fact]
    public void QueueAgainGoesBackToTheMenuAndQueuesForTheSameLevel()
    {
        RaceWithOtherPlayer();
        RunToGoal();
        Do("press QueueAgain QueueAgain.OnClick", "wait 0.2");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal("Tutorial 1", PhotonNetwork.room.customProperties["MAP"]);
        // Back in the menu, the player is queued again in a room for the same level.
        Assert.Contains("LeaveQueue: Leave queue", Screen());
    }

    [Fact]
    public void QuickJoinTakesTheRoomWithTheMostQueuedPlayersElseARandomLevel()
    {
        // With no rooms open, Quick join creates one.
        Do("press Online Online.OnClick", "wait 0.2", "press QuickJoin LevelChooserHandler.quickJoinTouched", "wait 0.2");
        Assert.Equal("Tutorial 1", PhotonNetwork.room.customProperties["MAP"]);
        Do("press LeaveQueue LeaveQueue.OnClick", "press Online Online.OnClick", "wait 0.2");

        ExitGames.Client.Photon.Hashtable busy = new ExitGames.Client.Photon.Hashtable { { "MAP", "Tutorial 1" }, { "CREATION", -1.0 }, { "MAX_PLAYER", 10 }, { "NUM_BOTS", 2 } };
        // The busy room holds more queued players than any other, so Quick join picks it.
        PhotonNetwork.AddOtherRoom("busy", busy, 3);
        Do("wait 0.1", "press QuickJoin LevelChooserHandler.quickJoinTouched", "wait 0.2");
        Assert.Equal("busy", PhotonNetwork.room.name);
    }

    [Fact]
    public void LeaveQueueDisconnectsAndBringsTheMenuBack()
    {
        QueueOnline();
        Assert.NotNull(PhotonNetwork.room);
        Do("wait 11");
        Assert.Matches(@"Countdown: \d", Screen());
        // Leaving during the countdown, then waiting past the start time, leaves the player
        // disconnected in the menu.
        Do("press LeaveQueue LeaveQueue.OnClick", "wait 6");
        Assert.Null(PhotonNetwork.room);
        Assert.False(PhotonNetwork.connected);
        string menu = Screen();
        Assert.DoesNotContain("LeaveQueue", menu);
        Assert.DoesNotContain("Countdown:", menu);
        Assert.DoesNotContain("QueuePlayers:", menu);
        Assert.Contains("MainMenu/Online: Online", menu);
    }
}
