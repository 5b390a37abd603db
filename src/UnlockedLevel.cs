/*
 * Popup event for an unlocked level, using the level pack's shop image as its icon along with the
 * level's shown name.
 */
using UnityEngine;

public class UnlockedLevel :GameEvent
{
    public UnlockedLevel(LevelInformation li)
    {
        this.custom = li.getLevelpack().getShopImage();
        this.message = "unlocked " + li.getShownName();
        this.viewStyle = ViewStyle.CUSTOM_IMAGE;
    }

    private UnlockedLevel()
    {

    }
}
