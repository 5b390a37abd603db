/*
 * Popup event for an unlocked style, shown with the generic style icon and the style's name.
 */
using UnityEngine;

public class UnlockedStyle : GameEvent
{
    public UnlockedStyle(string name)
    {
        this.message = "unlocked " + name;
        this.viewStyle = ViewStyle.STYLE;
    }

    private UnlockedStyle()
    {

    }
}
