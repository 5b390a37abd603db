/*
 * Achievement met when ShopHandler's STORAGE_PLEDGE count reaches 200; init sets achieveAble,
 * which is already its default.
 */
using UnityEngine;

public class WizardPledge : Achievement
{
    public WizardPledge()
    {
    }

    public override void init()
    {
        description = "be a huge supporter of this game";
        achieveAble = true;
    }

    public override bool isAchieved()
    {
        return (ShopHandler.getNum("STORAGE_PLEDGE") >= 200);
    }
}
