/*
 * Achievement met when the best rank ever is rank or lower, as a smaller number is a better rank.
 */
using UnityEngine;

public class RankXOrBetter : Achievement
{
    public int rank;

    public RankXOrBetter()
    {
    }

    public override void init()
    {
        description = "Achieve rank " + rank + " or better";
    }

    public override bool isAchieved()
    {
        return (DailyChallenegeHandler.getBestRankEver() <= rank);
    }
}
