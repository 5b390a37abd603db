/*
 * Achievement met when at least levelNum levels each give starNum or more stars, checking levels
 * in LevelManager order and stopping as soon as enough are found.
 */
using UnityEngine;

public class XStarsOnXLevel : Achievement
{
    public int starNum;
    public int levelNum;

    public XStarsOnXLevel()
    {
    }

    public override void init()
    {
       
        description = "Get at least " + starNum + " stars on " + levelNum + " different level";
    }



    public override bool isAchieved()
    {
        int currentLevel = 0;
        var allLevel = LevelManager.getInstance().getAllLevelInformations();
        foreach (LevelInformation info in allLevel)
        {
            // Stars come from getStarsForTime called with NO_BEST_TIME. Example: starNum 3 and
            // levelNum 2 return true at the second level with three stars; a levelNum of 0 still
            // needs one qualifying level.
            if (info.getStarsForTime(LevelInformation.NO_BEST_TIME) >= starNum)
            {
                if (++currentLevel >= levelNum)
                {
                    return true;
                }
            }
        }
        return false;
        
    }
}
