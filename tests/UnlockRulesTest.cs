/*
 * Checks what opens levels, packs, characters, achievements and style options: star totals, shop
 * purchases, pledges read from the game server, and daily challenge ranks. Server state is set
 * through the shared server fixture and RulesKit's signed uploads, after which ReloadMenu lets the
 * menu fetch it. Pack state is re-read with updateBought before each check, and achievements are
 * built with RulesKit.Achievement so their thresholds are set before init.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

public class UnlockRulesTest : GameTest
{
    /// <summary>
    /// Read once, the same id serves as this player's device in every server call.
    /// </summary>
    static readonly string device = SystemInfo.deviceUniqueIdentifier;

    static void ReloadMenu()
    {
        Play.LoadMenu();
        Do("wait 0.1");   // the challenge handler reads the server's reply a frame after Start
    }

    static bool Bought(int pack)
    {
        LevelPack p = LevelManager.getInstance().getLevelPacks()[pack];
        // updateBought refreshes the pack first, so a pledge or rank that changed since the last
        // reload is seen.
        p.updateBought();
        return p.isBought();
    }

    [Fact]
    public void LevelUnlocksNeedEnoughStarsAndTheBoughtPack()
    {
        LevelManager levels = LevelManager.getInstance();
        Assert.True(levels.isLevelUnlocked("Tutorial 1"));
        Assert.False(levels.isLevelUnlocked("Tutorial 2"));
        // Any best time on Tutorial 1 opens Tutorial 2, here a 10 s run.
        RulesKit.Best(("Tutorial 1", 10f));
        Assert.True(levels.isLevelUnlocked("Tutorial 2"));

        RulesKit.Best(("Tutorial 1", 5f), ("Tutorial 2", 5.5f), ("Tutorial 3", 6f), ("Tutorial 4", 20f));
        // These four times total 10 stars.
        Assert.Equal(10, levels.getNumberOfStars());
        // City 1 stays closed without its pack even at 10 stars. Holding the pack opens it, City 2
        // stays closed, and an unknown name gives false.
        Assert.False(levels.isLevelUnlocked("City 1"));
        ShopHandler.give("level_pack_city", 1);
        Assert.True(levels.isLevelUnlocked("City 1"));
        Assert.False(levels.isLevelUnlocked("City 2"));
        Assert.False(levels.isLevelUnlocked("No such level"));
    }

    [Fact]
    public void EarnedStarsAndABoughtPackUnlockLevelsOnceTheSceneChangerBringsTheMenuBack()
    {
        RulesKit.Best(("Tutorial 1", 5f), ("Tutorial 2", 5.5f), ("Tutorial 3", 6f), ("Tutorial 4", 20f));
        Do("press Solo Solo.OnClick", "wait 0.1", "press Pack2Level1 LevelHandler.unlockLevel", "wait 0.1");
        // Tapping a locked City level asks the player to buy the pack instead of opening the
        // level.
        Assert.Contains("Messages/MessageText: buy City level pack", Screen());
        Do("press LevelPackItem1 Button.onClick");
        Assert.True(SoomlaStore.MarkPurchasePaid("_level_pack_city"));

        // The unlocks are checked when SceneChanger brings the menu back.
        Find<SceneChanger>().changeScene("Menu");
        Do("wait 0.1");
        string popups = "";
        // Closes up to 10 pop-ups and saves each screen's text, so every unlock message can be
        // searched afterwards.
        for (int i = 0; i < 10 && Screen().Contains("PopupMessage"); i++) popups += Do("screen", "press PopupClose Button.onClick", "wait 0.1");
        Assert.Contains("PopupMessage: unlocked City 1", popups);
        Do("press Solo Solo.OnClick", "wait 0.1");
        string chooser = Screen();
        Assert.DoesNotContain("Pack1Level4/Locked", chooser);
        Assert.DoesNotContain("Pack2Level1/Locked", chooser);
        // Only City 1 opens, and City 2 stays locked.
        Assert.Contains("Pack2Level2/Locked", chooser);
        Do("press Pack2Level1 LevelHandler.startLevel", "wait 0.1");
        Assert.Equal("City1", Application.loadedLevelName);
    }

    [Fact]
    public void PacksCountAsBoughtForTheTutorialAPledgeOfFiveOrAFirstChallengeRank()
    {
        Assert.True(Bought(0));
        Assert.False(Bought(1));
        // A pledge of 4 leaves pack 1 unbought, while 5 buys packs 1 and 3.
        server.SetPledge(device, 4);
        ReloadMenu();
        Assert.False(Bought(1));
        server.SetPledge(device, 5);
        ReloadMenu();
        Assert.True(Bought(1));
        Assert.True(Bought(3));

        server.SetPledge(device, 0);
        ReloadMenu();
        Assert.False(Bought(1));
        // With the pledge gone, a first place in a closed challenge buys the packs instead. The
        // only upload, 6.5 s, takes rank 1.
        RulesKit.UploadTime(device, RulesKit.ChallengeLevel(), "6.5");
        server.CloseChallenge();
        ReloadMenu();
        Assert.Equal(1, DailyChallenegeHandler.getRankAchieved());
        Assert.True(Bought(1));
        Assert.True(Bought(2));
    }

    [Fact]
    public void SpecialCharactersOpenDownToTheLastChallengeRankAndRankTwoBuysNoPack()
    {
        int level = RulesKit.ChallengeLevel();
        RulesKit.UploadTime("rival", level, "3.0");
        RulesKit.UploadTime(device, level, "4.0");
        server.CloseChallenge();
        ReloadMenu();
        // The rival's 3.0 beats this device's 4.0, so rank 2 is reached, and rank 2 buys no pack.
        Assert.Equal(2, DailyChallenegeHandler.getRankAchieved());
        Assert.False(Bought(1));

        Do("press StyleButton Style.show", "wait 0.1");
        string style = Screen();
        Assert.Contains("Char14/Name: Champion 1", style);
        Assert.Contains("Char14/Locked: locked", style);
        // Rank 2 opens champion characters 15 to 18 but not 14, which needs rank 1.
        for (int i = 15; i <= 18; i++) Assert.DoesNotContain("Char" + i + "/Locked", style);
        Do("press Char14 StyleMenuCharacterModelHandler.tapped");
        Assert.Contains("Messages/MessageText: Get rank 1 at the end of this daily challenge.", Screen());
        Do("press Char15 StyleMenuCharacterModelHandler.tapped");
        // An open character can be picked, and Char15 becomes the model.
        Assert.Equal(15, StyleSingleton.getInstance().getCharacterModelId());
    }

    [Fact]
    public void StarAchievementsCountTotalStarsAndLevelsWithEnoughStarsInclusively()
    {
        XStars total = RulesKit.Achievement<XStars>(a => a.starNum = 5);
        XStarsOnXLevel perLevel = RulesKit.Achievement<XStarsOnXLevel>(a => { a.starNum = 3; a.levelNum = 2; });
        RulesKit.Best(("Tutorial 1", 5f), ("Tutorial 2", 9f));
        // After the first two times the total is below 5. The better Tutorial 2 time lifts it to
        // at least 5, which counts.
        Assert.False(total.isAchieved());
        RulesKit.Best(("Tutorial 2", 8.5f));
        Assert.True(total.isAchieved());
        // There are not yet two levels with three stars, and the Tutorial 3 time of 6 s adds the
        // second.
        Assert.False(perLevel.isAchieved());
        RulesKit.Best(("Tutorial 3", 6f));
        Assert.True(perLevel.isAchieved());
    }

    [Fact]
    public void ShopAndOnlineAchievementsFollowPacksPledgeGamesAndTickets()
    {
        CharacterPackCop cop = RulesKit.Achievement<CharacterPackCop>();
        CharacterPackNinja ninja = RulesKit.Achievement<CharacterPackNinja>();
        CharacterPackZombie zombie = RulesKit.Achievement<CharacterPackZombie>();
        Assert.False(cop.isAchieved());
        ShopHandler.give("character_pack_cop", 1);
        Assert.True(cop.isAchieved());
        Assert.False(ninja.isAchieved());
        ShopHandler.set("STORAGE_PLEDGE", 9);
        // A pledge of 9 isn't enough, while 10 opens both ninja and zombie.
        Assert.False(ninja.isAchieved());
        ShopHandler.set("STORAGE_PLEDGE", 10);
        Assert.True(ninja.isAchieved() && zombie.isAchieved());
        ShopHandler.set("STORAGE_PLEDGE", 0);
        Assert.False(zombie.isAchieved());
        // With the pledge back at 0, the all-characters pack opens them as well.
        ShopHandler.give("character_pack_all", 1);
        Assert.True(ninja.isAchieved() && zombie.isAchieved());

        PlayXOnlineGames games = RulesKit.Achievement<PlayXOnlineGames>(a => a.num = 2);
        XOnlineTickets tickets = RulesKit.Achievement<XOnlineTickets>(a => a.num = 100);
        ShopHandler.increaseNumOfOnlineGamesStarted();
        // Two games meet num 2 inclusively.
        Assert.False(games.isAchieved());
        ShopHandler.increaseNumOfOnlineGamesStarted();
        Assert.True(games.isAchieved());
        ShopHandler.give("1_online_game_tickets", 82);   // 20 + 82 - 2 games
        Assert.True(tickets.isAchieved());
        ShopHandler.increaseNumOfOnlineGamesStarted();
        // A third game costs a ticket, dropping 100 to 99, so the ticket goal is lost again
        // because it follows the current count.
        Assert.False(tickets.isAchieved());
    }

    [Fact]
    public void RankAchievementUsesTheBestRankEverInclusively()
    {
        RankXOrBetter contender = RulesKit.Achievement<RankXOrBetter>(a => a.rank = 10);
        int level = RulesKit.ChallengeLevel();
        // Rivals at 1.0 to 10.0 s take ranks 1 to 10, so 10.5 s ranks 11.
        for (int i = 1; i <= 10; i++) RulesKit.UploadTime("rival" + i, level, i + ".0");
        RulesKit.UploadTime(device, level, "10.5");
        ReloadMenu();
        Assert.Equal(11, DailyChallenegeHandler.getBestRankEver());
        Assert.False(contender.isAchieved());

        // 9.5 s ranks 10, which meets rank 10 inclusively.
        RulesKit.UploadTime(device, level, "9.5");
        ReloadMenu();
        Assert.True(contender.isAchieved());

        RulesKit.UploadTime("rival11", level, "0.5");
        RulesKit.UploadTime("rival12", level, "0.6");
        ReloadMenu();
        // Two faster rivals push the current rank to 12, but the best rank ever stays 10 and the
        // achievement still holds.
        Assert.Equal(12, RulesKit.Challenge().GetProperty("rank").GetInt32());
        Assert.Equal(10, DailyChallenegeHandler.getBestRankEver());
        Assert.True(contender.isAchieved());
    }

    [Fact]
    public void DailyStreakAchievementKeepsTheLongestStreakWhileTheTemporaryOneFollowsTheCurrent()
    {
        DailyOnlineGameForXDays ever = RulesKit.Achievement<DailyOnlineGameForXDays>(a => a.days = 2);
        DailyOnlineGameForXDaysTmp now = RulesKit.Achievement<DailyOnlineGameForXDaysTmp>(a => a.days = 2);
        ShopHandler.increaseNumOfOnlineGamesStarted();
        ShopHandler.increaseNumOfOnlineGamesStarted();   // a second game on the same day adds nothing
        Assert.False(ever.isAchieved() || now.isAchieved());
        // Moves today's stored dates to yesterday, so the next game falls on a second day in a
        // row.
        RulesKit.DaysPass(1);
        ShopHandler.increaseNumOfOnlineGamesStarted();   // two days in a row: the two-day goal is met
        Assert.True(ever.isAchieved() && now.isAchieved());

        // Moving two days back leaves a gap before this game, so the current streak restarts while
        // the longest stays at 2.
        RulesKit.DaysPass(2);
        ShopHandler.increaseNumOfOnlineGamesStarted();
        Assert.True(ever.isAchieved());
        Assert.False(now.isAchieved());
    }

    [Fact]
    public void StyleOptionsOpenAtTheirStarCountAndRichOnlyThroughTheShop()
    {
        RulesKit.Best(("Tutorial 1", 5f), ("Tutorial 2", 5.5f), ("Tutorial 3", 6f), ("Tutorial 4", 20f));
        Do("press StyleButton Style.show", "wait 0.1");
        // Ten stars leave the ring locked.
        Assert.Equal("pRingToggle is not interactable", Do("press pRingToggle Style.ringParticelHit"));
        RulesKit.Best(("Tutorial 4", 9.5f));   // 11 stars, what the ring needs
        Do("wait 0.1");
        Assert.Equal("", Do("press pRingToggle Style.ringParticelHit"));
        Assert.Equal(StyleSingleton.Particel.RING, StyleSingleton.getInstance().getParticel());
        // The first trail stays locked at 11 stars.
        Assert.Equal("t1Toggle is not interactable", Do("press t1Toggle Style.trail1Hit"));

        Assert.Equal("pRichToggle is not interactable", Do("press pRichToggle Style.richParticelHit"));
        // Ordering rich without paying only shows the buy message and leaves its lock button in
        // place.
        Do("press lockButton Style.unlockRichTouched", "press SpecialShop BuySpecialHandler.buyRich", "wait 0.1");
        Assert.Contains("Messages/MessageText: buy the RICH item", Screen());
        Assert.Contains("RichRow/lockButton", Screen());
        Assert.True(SoomlaStore.MarkPurchasePaid("_rich"));
        Do("wait 0.1");
        Assert.DoesNotContain("RichRow/lockButton", Screen());
        Assert.Equal("", Do("press pRichToggle Style.richParticelHit"));
        Assert.Equal(StyleSingleton.Particel.RICH, StyleSingleton.getInstance().getParticel());
    }
}
