/*
 * Achievement met once the longest recorded daily-play streak reaches days, so it stays achieved
 * after the current streak breaks.
 */
using UnityEngine;

public class DailyOnlineGameForXDays : Achievement
{
    public int days = 0;

    public DailyOnlineGameForXDays()
    {
    }

    public override void init()
    {
        description = "Play a game every day for " + days + " days (Stays once achieved)";
    }

    public override bool isAchieved()
    {
        return (DailyOnlineGameForXDaysSupport.getMaxDays() >= days);
    }
}
