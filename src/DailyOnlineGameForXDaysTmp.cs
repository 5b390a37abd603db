/*
 * Achievement met while the current daily-play streak is at least days; it is lost once a later
 * game restarts the streak.
 */
using UnityEngine;

public class DailyOnlineGameForXDaysTmp : Achievement
{
    public int days = 0;

    public DailyOnlineGameForXDaysTmp()
    {
    }

    public override void init()
    {

        description = "Play a game every day for " + days + " days";
    }

    public override bool isAchieved()
    {
        return (DailyOnlineGameForXDaysSupport.getCurrentDays() >= days);
    }
}
