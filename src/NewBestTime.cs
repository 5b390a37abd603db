/*
 * Popup event for a new best time, showing the formatted time with a star icon chosen by the stars
 * that time earns.
 */
using UnityEngine;

public class NewBestTime : GameEvent {
    public NewBestTime(float newBestTime, LevelInformation li)
    {
        this.message = "You just got a new record\n";
        this.message += GuiHelper.toNiceTimeString(newBestTime, true);
        // Times worth 1-3 stars get the matching star icon; any other count, such as 0, gets no
        // icon.
        int star = li.getStarsForTime(newBestTime);
        switch (star)
        {
            case 1:
                viewStyle = ViewStyle.STAR_1;
                break;
            case 2:
                viewStyle = ViewStyle.STAR_2;
                break;
            case 3:
                viewStyle = ViewStyle.STAR_3;
                break;
            default:
                viewStyle = ViewStyle.NONE;
                break;
        }
    }

    private NewBestTime()
    {
    }
}
