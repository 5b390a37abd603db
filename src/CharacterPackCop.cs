/*
 * Achievement met when the cop pack or all-pack count in ShopHandler is above zero, or the
 * STORAGE_PLEDGE count is at least ten.
 */
using UnityEngine;

public class CharacterPackCop : Achievement
{
    public CharacterPackCop()
    {
    }

    public override void init()
    {
        description = "Buy the cop character pack";
        shop = ShopViewHandler.ViewType.CHAR;
    }

    public override bool isAchieved()
    {
        if (ShopHandler.getNum("STORAGE_PLEDGE") >= 10)
        {
            return true;
        }

        var value = (ShopHandler.getNum("character_pack_cop") > 0);
        if (!value)
        {
            value = (ShopHandler.getNum("character_pack_all") > 0);
        }
        return value;
    }
}
