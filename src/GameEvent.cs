/*
 * Base for the popup events passed to GameEventManager. Subclasses set the message, a view style
 * that picks the icon and effects in GameEventViewer, and a sprite for CUSTOM_IMAGE.
 */
using UnityEngine;

public abstract class GameEvent
{
    public enum ViewStyle
    {
        NONE,
        ONLINE_TICKET,
        STAR,
        STAR_1,
        STAR_2,
        STAR_3,
        RANK_VERY_GOOD,
        RANK_GOOD,
        RANK_BAD,
        CUSTOM_IMAGE,
        STYLE
    }

    protected string message;
    protected ViewStyle viewStyle;
    protected Sprite custom;

    public string getMessage()
    {
        return message;
    }

    public ViewStyle getViewStyle()
    {
        return viewStyle;
    }

    public Sprite getCustomImage()
    {
        return custom;
    }
}
