/*
 * Popup event telling the player how many multiplayer tickets a finished daily quest earned, shown
 * with the ticket icon.
 */
using UnityEngine;

public class DailyCompleted : GameEvent
{

    public DailyCompleted(int earnedMultiplayerTickets)
    {
        this.message = "You just earned " + earnedMultiplayerTickets + " multiplayer tickets by completing a daily quest";
        this.viewStyle = ViewStyle.ONLINE_TICKET;
    }

    private DailyCompleted()
    {

    }
}
