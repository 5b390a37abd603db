/*
 * Checks how a level turns a finish time into stars, when a new time becomes the stored best and
 * queues a record pop-up, and how times are formatted for display. Each case reads levels through
 * RulesKit and drains queued events with RulesKit.DropEvents, so one step's pop-ups don't show up
 * in the next check.
 */
using Xunit;

public class RaceRulesTest : GameTest
{
    [Fact]
    public void StarsForTimeTakeGoldAndSilverInclusiveAndNoTimeGivesNone()
    {
        LevelInformation level = RulesKit.Level("Tutorial 1");   // gold 5 s, silver 8 s
        // Called with no argument, it rates the level's stored best time, and before any time is
        // set that gives 0.
        Assert.Equal(0, level.getStarsForTime());
        // Both limits count inclusively: 5 s still earns three stars and 8 s still earns two,
        // while 0.01 s slower drops a star.
        Assert.Equal(3, level.getStarsForTime(5f));
        Assert.Equal(2, level.getStarsForTime(5.01f));
        Assert.Equal(2, level.getStarsForTime(8f));
        Assert.Equal(1, level.getStarsForTime(8.01f));

        RulesKit.Best(("Tutorial 1", 6f));
        Assert.Equal(2, level.getStarsForTime());
        Assert.Equal(2, LevelManager.getInstance().getNumberOfStars());
    }

    [Fact]
    public void BetterOrEqualTimesReplaceTheBestAndRaiseTheRecordExceptOnFirstLaunch()
    {
        LevelInformation first = RulesKit.Level("Tutorial 1"), second = RulesKit.Level("Tutorial 2");
        // The very first best time returns true yet queues no event, unlike the later Tutorial 2
        // time.
        Assert.True(first.setNewBestTimeIfNeeded(9f));
        Assert.Empty(RulesKit.DropEvents());

        Assert.True(second.setNewBestTimeIfNeeded(7f));
        GameEvent record = Assert.Single(RulesKit.DropEvents());
        Assert.IsType<NewBestTime>(record);
        Assert.Equal("You just got a new record\n0:07.00", record.getMessage());
        Assert.Equal(GameEvent.ViewStyle.STAR_2, record.getViewStyle());

        // A slower time is refused and the best stays at 7 s. An equal 7 s is accepted again and
        // queues another pop-up.
        Assert.False(second.setNewBestTimeIfNeeded(7.5f));
        Assert.Empty(RulesKit.DropEvents());
        Assert.Equal(7f, second.getBestTime());

        Assert.True(second.setNewBestTimeIfNeeded(7f));
        Assert.Single(RulesKit.DropEvents());
        Assert.True(first.setNewBestTimeIfNeeded(4f));
        Assert.Equal(GameEvent.ViewStyle.STAR_3, Assert.Single(RulesKit.DropEvents()).getViewStyle());

        // After a reload the stored best times come back unchanged.
        LevelManager.reload();
        Assert.Equal(4f, RulesKit.Level("Tutorial 1").getBestTime());
        Assert.Equal(7f, RulesKit.Level("Tutorial 2").getBestTime());
    }

    [Fact]
    public void NiceTimeStringShowsHoursOnlyWhenThereAreAndRoundsOrCutsTheFraction()
    {
        Assert.Equal("1:05.25", GuiHelper.toNiceTimeString(65.25f, true));
        // Without the fraction the seconds are cut, so 59.999 gives 0:59. With the fraction they
        // are rounded to hundredths, which carries over into 1:00.00.
        Assert.Equal("0:59", GuiHelper.toNiceTimeString(59.999f, false));
        Assert.Equal("1:00.00", GuiHelper.toNiceTimeString(59.999f, true));
        // 3725.5 s is 1 h 2 min 5.5 s, so the hours field appears.
        Assert.Equal("1:02:05", GuiHelper.toNiceTimeString(3725.5f, false));
        Assert.Equal("1:02:05.50", GuiHelper.toNiceTimeString(3725.5f, true));
    }
}
