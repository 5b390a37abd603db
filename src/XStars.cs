/*
 * Achievement met when LevelManager's total star count is at least starNum; the description uses
 * starNum as set at init.
 */
using UnityEngine;

public class XStars : Achievement
{
    public int starNum;

    public XStars()
    {
    }

    public override void init()
    {
        description = "Get at least " + starNum + " stars";
    }

    public override bool isAchieved()
    {
        return (starNum <= LevelManager.getInstance().getNumberOfStars());
    }
}
