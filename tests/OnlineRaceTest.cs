/*
 * Follows one online race from the chooser to the result board. It covers the first-player ticket
 * bonus, queueing with another player, the countdown and level load, and the ticket cost. Bob's
 * position and finish reach the game as Photon RPCs, and the board orders Bob and the player. The
 * online game counts are updated after the race. A second test checks the message when the
 * connection fails.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineRaceTest : GameTest
{
    [Fact]
    public void OnlineRaceQueuesCountsDownShowsOtherRacersAndCountsTheGame()
    {
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice", "press Online Online.OnClick", "wait 0.2");
        string chooser = Screen();
        Assert.Contains("ChooserCanvas/Header: MULTI-PLAYER", chooser);
        // 520 tickets are the starting 20 plus the 500 bonus reported in the pop-up.
        Assert.Contains("ChooserCanvas/OnlineTickets: 520", chooser);
        Assert.Contains("PopupMessage: You just earned 500 multiplayer tickets by being under the first players!", chooser);
        Assert.DoesNotContain("LoadingScreen", Do("press PopupClose Button.onClick", "press Online Online.OnClick", "screen"));   // connected

        QueueOnline();
        Assert.Equal("Tutorial 1", PhotonNetwork.room.customProperties["MAP"]);
        // Bob joins the same room, so the queue shows 2/10.
        PhotonPlayer bob = PhotonNetwork.AddOtherPlayer("Bob");
        Do("wait 1");
        Assert.Contains("QueuePlayers: 2/10", Screen());
        Do("wait 10");
        // The countdown starts once the queue is ten seconds old.
        Assert.Matches("Countdown: [0-4]", Screen());
        Do("wait 5");
        Assert.Equal("Tutorial1", Application.loadedLevelName);
        // Starting the race costs one ticket: 520 − 1 = 519.
        Assert.Equal(519, ShopHandler.getNumOfOnlineGameTickets());

        GameObject remote = EngineHost.SceneObjects().First(g => g.name == "Player" && g.GetComponent<BotControlScript>() == null);
        Assert.Equal("Bob", remote.transform.Find("NameLabel").GetComponent<TextMesh>().text);
        for (int i = 0; i < 2; i++)
        {
            // Bob's synced position at x = 60 puts him far from the player, so the arrow with its
            // distance shows.
            Find<NetworkPlayerSync>().photonView.ReceiveRPC("syncPosition", new Vector3(60, 0, 0), new Vector2(10, 0), bob.ID);
            Do("wait 0.5");
        }
        Assert.Contains("Arrow/distance:", Screen());

        // Bob finishes in 9.5 s; the board below shows it as 0:09.50.
        Find<NetworkPlayerSync>().photonView.ReceiveRPC("playerFinished", bob.ID, 9.5f);
        Do("wait 0.1");
        Assert.Contains("Messages/MessageText: Bob finished.", Screen());
        Do("wait 3");
        RunToGoal();
        string board = Screen();
        // The player beats Bob's 9.5 s, so the player places first and Bob second.
        Assert.Matches(@"Place: 1\.\nscoreRow/PlayerName: Alice\n.*\n.*Place: 2\.\nscoreRow/PlayerName: Bob\nscoreRow/Time: 0:09.50", board);

        Do("press Back BackToMenu.OnClick");
        // The race counts as a win, so four wins remain for the online quest.
        Assert.Matches("Win <color=[^>]*>4 multiplayer games", Find<DailyVisualizer>().text.text);
        Assert.True(DailyOnlineGameForXDaysSupport.getCurrentDays() == 1 && PlayXOnlineGamesCount() == 1);
    }

    /// <summary>
    /// Reads the stored count of started online games.
    /// </summary>
    static int PlayXOnlineGamesCount() { return ShopHandler.getNum("storage_online_games_started"); }

    [Fact]
    public void FailedConnectionSaysSo()
    {
        // With the connection set to fail, pressing Online shows a message.
        PhotonNetwork.connectFails = true;
        Do("press Online Online.OnClick", "wait 0.1");
        Assert.Contains("Messages/MessageText: No connection to race server", Screen());
    }
}
