/*
 * Drives DailyManager directly to check the daily quest rules. The tests cover which level and
 * time or death count meet a quest, and that a quest pays only once. A new day from
 * RulesKit.DaysPass opens fresh quests. QuestLevel reads the level out of a quest's text, so the
 * tests can meet quests they did not choose.
 */
using System.Text.RegularExpressions;
using Xunit;

public class DailyRulesTest : GameTest
{
    /// <summary>The level a quest names, e.g. "Tutorial: Tutorial 2".</summary>
    static LevelInformation QuestLevel(Daily quest)
    {
        // The lazy group stops before an optional " without dying"; e.g. "Tutorial: Tutorial
        // 2</color>" gives "Tutorial 2".
        return RulesKit.Level(Regex.Match(quest.getInformation(), @"\w+: (.+?)( without dying)?</color>").Groups[1].Value);
    }

    static string MenuQuests()
    {
        // The online quest is always listed, so "Win" confirms the right line was found even when
        // the level quests are gone.
        string line = System.Array.Find(Screen().Split('\n'), l => l.StartsWith("MainMenu/DailyQuests:"));
        Assert.Contains("Win", line);
        return line;
    }

    [Fact]
    public void LevelQuestsPayOnceOnTheirOwnLevelAndOpenAgainOnANewDay()
    {
        // The menu picked today's quest levels while only the first level was open.
        RulesKit.Best(("Tutorial 1", 10f));
        LevelInformation first = RulesKit.Level("Tutorial 1"), second = RulesKit.Level("Tutorial 2");
        Daily quest = DailyManager.getLevelDaily();
        // Tutorial 1's two-star time is 8.00 in the chooser, so this quest needs 8 s or less
        // there.
        Assert.Contains("2 stars</color> at <color=\"#00000000\">Tutorial: Tutorial 1</color>", quest.getInformation());

        // 9 s is too slow, and 5 s on Tutorial 2 is the wrong level, so neither meets the quest.
        DailyManager.checkForLevelDaily(9f, first);
        DailyManager.checkForLevelDaily(5f, second);
        Assert.False(DailyManager.getLevelDaily().isAchieved());
        DailyManager.checkForLevelDaily(8f, first);
        Assert.True(DailyManager.getLevelDaily().isAchieved());
        // A faster repeat pays nothing more: 20 tickets plus the quest's 1 make 21.
        DailyManager.checkForLevelDaily(4f, first);
        Assert.Equal(21, RulesKit.Tickets());

        // A run with 1 as the first argument fails the no-death quest, as does a run with 0 on the
        // wrong level.
        DailyManager.checkForLevelDailyNoDeath(1, first);
        DailyManager.checkForLevelDailyNoDeath(0, second);
        Assert.False(DailyManager.getLevelDailyNoDeath().isAchieved());
        DailyManager.checkForLevelDailyNoDeath(0, first);
        // The repeated call pays no second time, so the total is 21 + 1 = 22.
        DailyManager.checkForLevelDailyNoDeath(0, first);
        Assert.True(DailyManager.getLevelDailyNoDeath().isAchieved());
        Assert.Equal(22, RulesKit.Tickets());
        Assert.Equal(2, RulesKit.DropEvents().FindAll(e => e is DailyCompleted).Count);
        Play.LoadMenu();
        // Both level quests are done, so the menu line lists neither.
        Assert.DoesNotMatch("Get|Finish", MenuQuests());

        RulesKit.DaysPass(1);
        Play.LoadMenu();
        Assert.Matches("Get.*Finish", MenuQuests());
        Daily levelQuest = DailyManager.getLevelDaily(), noDeathQuest = DailyManager.getLevelDailyNoDeath();
        Assert.False(levelQuest.isAchieved() || noDeathQuest.isAchieved());
        LevelInformation level = QuestLevel(levelQuest);
        // The three-star time is fast enough for whatever star count the new quest asks.
        DailyManager.checkForLevelDaily(level.getTimeForStars(3), level);
        DailyManager.checkForLevelDailyNoDeath(0, QuestLevel(noDeathQuest));
        Assert.True(DailyManager.getLevelDaily().isAchieved() && DailyManager.getLevelDailyNoDeath().isAchieved());
        // Each new level quest pays 1 ticket: 22 + 1 + 1 = 24.
        Assert.Equal(24, RulesKit.Tickets());
    }

    [Fact]
    public void OnlineQuestNeedsFiveFirstPlacesWithinOneDay()
    {
        // A call with 2 as the first argument does not count; the four calls with 1 leave one win
        // to go.
        DailyManager.checkForOnlineDaily(2, 4);
        for (int i = 0; i < 4; i++) DailyManager.checkForOnlineDaily(1, 4);
        Assert.Contains("Win <color=\"#00000000\">1 multiplayer game</color>", DailyManager.getOnlineDaily().getInformation());

        RulesKit.DaysPass(1);
        // The new day sets the goal back to five wins.
        Assert.Contains("Win <color=\"#00000000\">5 multiplayer games</color>", DailyManager.getOnlineDaily().getInformation());
        for (int i = 0; i < 4; i++) DailyManager.checkForOnlineDaily(1, 4);
        Assert.False(DailyManager.getOnlineDaily().isAchieved());
        // Four wins pay nothing yet, so the tickets stay at the starting 20.
        Assert.Equal(20, RulesKit.Tickets());
        DailyManager.checkForOnlineDaily(1, 4);
        DailyManager.checkForOnlineDaily(1, 4);
        Assert.True(DailyManager.getOnlineDaily().isAchieved());
        // The fifth win pays 3 tickets (20 + 3 = 23), and the sixth adds nothing.
        Assert.Equal(23, RulesKit.Tickets());
        // Exactly one completion event comes from the online quest.
        Assert.IsType<DailyCompleted>(Assert.Single(RulesKit.DropEvents()));
    }
}
