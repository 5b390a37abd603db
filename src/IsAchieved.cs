/*
 * Achievement that always reports achieved and sets itself not achievable in init.
 */
using UnityEngine;

public class IsAchieved : Achievement
{
    public IsAchieved()
    {
    }

    public override void init()
    {
        description = "is achieved";
        achieveAble = false;
    }

    public override bool isAchieved()
    {
        return true;
    }
}
