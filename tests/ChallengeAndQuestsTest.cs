/*
 * Checks the daily challenge screen and the daily quests through menu actions. The challenge
 * screen shows its level, rank, time left and rewards, and starting its level races it online.
 * Once the server closes the challenge, the next menu load pays the rank reward one time. The
 * quest test runs Tutorial 1 twice and counts the ticket pop-ups and the ticket total.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeAndQuestsTest : GameTest
{
    [Fact]
    public void DailyChallengeShowsRanksRacesOnlineAndPaysTheRewardsOnce()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a device that writes decimals with a comma
        Do("press PlayerName PlayerNameInput.OnEndEdit Alice", "press ChallengeButton DailyChallenegeHandler.showDailyChallengeScreen", "wait 1");
        string screen = Screen();
        Assert.Contains("ChallengeLevel/Name: Tutorial 1", screen);
        // "-" stands for no rank yet, before any run.
        Assert.Contains("ChallengeScreen/Rank: -", screen);
        Assert.Matches(@"TimeLeft: \d+:\d\d:\d\d", screen);
        Assert.Contains("Rank 1: 5 special character + All level packs", screen);

        // Starting the challenge level goes online: the room's MAP property names the level.
        Do("press ChallengeLevel LevelHandler.startLevel", "wait 0.2");
        Assert.Equal("Tutorial 1", PhotonNetwork.room.customProperties["MAP"]);
        Do("wait 15.5", "wait 4");
        RunToGoal();
        Do("press Back BackToMenu.OnClick", "wait 1.5", "press ChallengeButton DailyChallenegeHandler.showDailyChallengeScreen", "wait 0.2");
        string ranked = Screen();
        // Rank and time read as "rank - m:ss.hh"; the run takes under ten seconds, so the pattern
        // pins the minute and ten-second digits to 0.
        Assert.Matches(@"ChallengeScreen/Rank: 1 - 0:0\d\.\d\d", ranked);
        Assert.Contains(">1. Alice</color>", ranked);
        Assert.Matches(@"RanklistTimes: <color=""#[0-9A-F]{8}"">0:0\d\.\d\d</color>", ranked);
        // The best rank is kept beyond the current challenge.
        Assert.Equal(1, DailyChallenegeHandler.getBestRankEver());

        // With the challenge closed on the server, reloading the menu and opening the challenge
        // screen makes the game read the final result.
        server.CloseChallenge();
        Play.LoadMenu();
        Do("press ChallengeButton DailyChallenegeHandler.showDailyChallengeScreen", "press ChallengeClose DailyChallenegeHandler.hideDailyChallengeScreen");
        // After the screen closes, the reward pop-ups name the rank and what it unlocked.
        Assert.Contains("You achieved <color=red>rank 1</color> in the last challenge\n\n5 special character + All level packs unlocked during this challenge", ClosePopups());
        Assert.Equal(1, DailyChallenegeHandler.getRankAchieved());
        // The packs are not bought yet after the pop-up; only the scene change to Menu below
        // applies them.
        Assert.DoesNotContain(LevelManager.getInstance().getLevelPacks(), p => p.isBought() && p.getShopId() == "level_pack_city");
        Do("press SceneChanger SceneChanger.changeScene Menu");
        Assert.All(LevelManager.getInstance().getLevelPacks(), p => Assert.True(p.isBought()));
        Do("press StyleButton Style.show", "wait 1.1");
        // Char18 is no longer shown as locked once the reward is applied.
        Assert.DoesNotContain("Char18/Locked", Screen());

        Play.LoadMenu();
        Do("press ChallengeButton DailyChallenegeHandler.showDailyChallengeScreen", "press ChallengeClose DailyChallenegeHandler.hideDailyChallengeScreen");
        // A second menu load shows no rank pop-up, so the reward is paid once.
        Assert.DoesNotContain(ClosePopups(), m => m.StartsWith("You achieved"));
    }

    [Fact]
    public void DailyQuestsAreListedAndADoneQuestPaysTickets()
    {
        // DailyVisualizer's text holds the listed quests.
        string quests = Find<DailyVisualizer>().text.text;
        Assert.Matches("Get <color=[^>]*>1 star</color> at <color=[^>]*>Tutorial: Tutorial 1</color> to earn 1 multiplayer tickets", quests);
        Assert.Matches("Finish <color=[^>]*>Tutorial: Tutorial 1 without dying</color>", quests);
        Assert.Matches("Win <color=[^>]*>5 multiplayer games</color>", quests);

        // Two solo runs to the goal on Tutorial 1 meet both of its level quests.
        for (int race = 0; race < 2; race++)
        {
            Do("press Solo Solo.OnClick", "press Pack1Level1 LevelHandler.startLevel", "wait 4.5");
            RunToGoal();
            Do("press Back BackToMenu.OnClick");
        }
        Do("press Solo Solo.OnClick");
        // Two pop-ups of 1 ticket each move the total from 20 to 22.
        Assert.Equal(2, ClosePopups().Count(m => m == "You just earned 1 multiplayer tickets by completing a daily quest"));
        Assert.Equal(22, ShopHandler.getNumOfOnlineGameTickets());
        Play.LoadMenu();
        // After a menu reload, completed quests drop out of the list.
        Assert.DoesNotContain("Tutorial: Tutorial 1", Find<DailyVisualizer>().text.text);
    }
}
