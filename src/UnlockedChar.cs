/*
 * Popup event for an unlocked character, showing its name and the character's own image through
 * the CUSTOM_IMAGE style.
 */
using UnityEngine;

public class UnlockedChar : GameEvent
{
    public UnlockedChar(StyleMenuCharacterModelInfo characterModelInfo)
    {
        this.custom = characterModelInfo.image;
        this.message = "unlocked " + characterModelInfo.name;
        this.viewStyle = ViewStyle.CUSTOM_IMAGE;
    }

    private UnlockedChar()
    {

    }
}
