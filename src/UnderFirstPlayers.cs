/*
 * Popup event announcing 500 multiplayer tickets for being among the first players, with the
 * ticket icon.
 */
using UnityEngine;

public class UnderFirstPlayers : GameEvent
{
    public UnderFirstPlayers()
    {
        this.message = "You just earned " + 500 + " multiplayer tickets by being under the first players!";
        this.viewStyle = ViewStyle.ONLINE_TICKET;
    }
}
