/*
 * Achievement met when every level pack is bought; the first unbought pack ends the check, and no
 * packs counts as achieved.
 */
using UnityEngine;

public class UnlockAllPacks : Achievement
{
    public UnlockAllPacks()
    {
    }

    public override void init()
    {
        description = "Unlock all levelpacks";
    }

    public override bool isAchieved()
    {
        foreach (LevelPack pack in LevelManager.getInstance().getLevelPacks())
        {
            if (!pack.isBought())
            {
                return false;
            }
        }
        return true;
    }
}
