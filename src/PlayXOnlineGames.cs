/*
 * Achievement met when ShopHandler's count of started online games reaches num; num must be set
 * before init builds the description.
 */
using UnityEngine;

public class PlayXOnlineGames : Achievement
{
    public int num;

    public PlayXOnlineGames()
    {
    }

    public override void init()
    {
   
        description = "Play at least " + num + " online games";
    }

    public override bool isAchieved()
    {    
        return ShopHandler.getNum("storage_online_games_started") >= num;
    }
}
