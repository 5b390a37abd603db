/*
 * Achievement met while the player holds at least num online game tickets, read from ShopHandler
 * on each check.
 */
using UnityEngine;

public class XOnlineTickets : Achievement
{
    public int num;

    public XOnlineTickets()
    {
    }

    public override void init()
    {

        description = "Get at least " + num + " online tickets";
    }

    public override bool isAchieved()
    {
        return (num <= ShopHandler.getNumOfOnlineGameTickets());
    }
}
