/*
 * Checks small interface rules: how long a message stays and that a new one replaces it, and where
 * a line from the screen centre to an off-screen point crosses the screen edge. It also checks the
 * leave-race confirmation and the reset-data confirmation, along with what a reset clears.
 */
using UnityEngine;
using Xunit;

public class UiRulesTest : GameTest
{
    [Fact]
    public void MessagesShowForTwoSecondsAndOnlyTheNewestOne()
    {
        MessageViewer mv = Find<LevelChooserHandler>().mv;
        mv.showMessage("first");
        // The first message is still there 1.5 s after being shown.
        Do("wait 1.5");
        Assert.Contains("Messages/MessageText: first", Screen());
        mv.showMessage("second");
        Do("wait 0.1");
        Assert.Contains("Messages/MessageText: second", Screen());
        Assert.DoesNotContain("first", Screen());
        // The second message keeps its own two seconds: it is present 1.9 s after being shown and
        // gone at 2.1 s.
        Do("wait 1.8");
        Assert.Contains("Messages/MessageText: second", Screen());
        Do("wait 0.2");
        Assert.DoesNotContain("Messages/MessageText", Screen());
    }

    [Fact]
    public void ScreenBorderPointIsWhereTheLineToAnOffScreenPointLeaves()
    {
        Vector2 center = new Vector2(400, 240), origin = Vector2.zero;
        // The screen is 800x480 at the origin with its centre at (400,240), so the line to
        // (1200,240) leaves through the right edge.
        Assert.Equal(new Vector2(800, 240), Geometric.intersectionRectangle(center, new Vector2(1200, 240), origin, 800, 480));
        // Towards (-400,640) the step is (-800,400). It meets x 0 halfway along, at y 240 + 200 =
        // 440.
        Assert.Equal(new Vector2(0, 440), Geometric.intersectionRectangle(center, new Vector2(-400, 640), origin, 800, 480));
        Assert.Equal(new Vector2(400, 0), Geometric.intersectionRectangle(center, new Vector2(400, -1000), origin, 800, 480));
        // A point on the screen, including the corner (800,480) itself, gives VECTOR2_NULL.
        Assert.Equal(Geometric.VECTOR2_NULL, Geometric.intersectionRectangle(center, new Vector2(100, 100), origin, 800, 480));
        Assert.Equal(Geometric.VECTOR2_NULL, Geometric.intersectionRectangle(center, new Vector2(800, 480), origin, 800, 480));
    }

    [Fact]
    public void LeavingARaceAsksFirstAndOnlyYesLeaves()
    {
        RulesKit.Best(("Tutorial 1", 10f));
        Do("press Solo Solo.OnClick", "press Pack1Level1 LevelHandler.startLevel", "wait 0.1", "press Back BackToMenu.OnClick", "wait 0.1");
        Assert.Contains("dialog: Do you really want to leave this race?", Screen());
        // Answering No keeps the Tutorial1 scene loaded and closes the dialog.
        Do("dialog No", "wait 0.1");
        Assert.Equal("Tutorial1", Application.loadedLevelName);
        Assert.DoesNotContain("dialog:", Screen());

        Do("press Back BackToMenu.OnClick", "wait 0.1", "dialog Yes");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void ResetAfterNoKeepsEverythingAndAfterYesClearsStarsTicketsAndStyle()
    {
        // Tutorial 1 at 4 s and Tutorial 2 at 7 s give 3 + 2 = 5 stars.
        RulesKit.Best(("Tutorial 1", 4f), ("Tutorial 2", 7f));
        DailyManager.checkForLevelDailyNoDeath(0, RulesKit.Level("Tutorial 1"));   // earns a ticket
        RulesKit.DropEvents();
        ShopHandler.buy("20_online_game_tickets");
        Soomla.Store.SoomlaStore.MarkPurchasePaid("_20_online_game_tickets");
        StyleSingleton.getInstance().setTrail(StyleSingleton.Trail.TRAIL1);
        StyleSingleton.getInstance().setCharacterModelId(3);

        Do("press Options Button.onClick", "press ResetButton ResetUserData.OnClick", "wait 0.1");
        // The screen text shows the dialog's line break as " | ".
        Assert.Contains("dialog: Do you really want to reset\nthe userdata?".Replace("\n", " | "), Screen());
        Do("dialog No", "wait 0.1");
        Assert.Equal(5, LevelManager.getInstance().getNumberOfStars());
        // 41 is the starting 20, plus 1 from the daily, plus the 20 bought.
        Assert.Equal(41, RulesKit.Tickets());
        Assert.Equal(StyleSingleton.Trail.TRAIL1, StyleSingleton.getInstance().getTrail());

        Do("press ResetButton ResetUserData.OnClick", "wait 0.1", "dialog Yes", "wait 0.1");
        Assert.DoesNotContain("dialog:", Screen());
        Assert.Equal(0, LevelManager.getInstance().getNumberOfStars());
        Assert.Equal(LevelInformation.NO_BEST_TIME, RulesKit.Level("Tutorial 1").getBestTime());
        Assert.Equal(StyleSingleton.Trail.NONE, StyleSingleton.getInstance().getTrail());
        Assert.Equal(0, StyleSingleton.getInstance().getCharacterModelId());
        // The shown star total and the ticket count, both as a fresh start has them.
        string stars = System.Array.Find(Screen().Split('\n'), l => l.StartsWith("MainMenu/Stars:"));
        // After Yes the stars, best times, trail and model are cleared and the ticket count is
        // back to 20.
        Assert.Equal(("MainMenu/Stars: 0", 20), (stars, RulesKit.Tickets()));
    }
}
