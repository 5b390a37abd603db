/*
 * Achievement met when every level from LevelManager is unlocked; it stops at the first locked
 * level, and an empty list counts as achieved.
 */
using UnityEngine;

public class UnlockAllLevel : Achievement
{
    public UnlockAllLevel()
    {
    }

    public override void init()
    {
        description = "Unlock all level";
    }

    public override bool isAchieved()
    {
         var levels = LevelManager.getInstance().getAllLevelInformations();
        foreach (LevelInformation info in levels)
        {
            if (!info.isUnlocked())
            {
                return false;
            }
        }
        return true;
    }
}
