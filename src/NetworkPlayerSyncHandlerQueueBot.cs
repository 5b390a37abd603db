/*
 * Drives a bot in the waiting queue along its queue route, timing it in real seconds since the
 * bot's creation. When the route ends, the bot stops moving.
 */
using UnityEngine;

public class NetworkPlayerSyncHandlerQueueBot : NetworkPlayerSyncHandlerBot
{
    private float queueBotCreationTime;

    public NetworkPlayerSyncHandlerQueueBot(GameObject remotePlayer, GameObject arrow, Color color, BotData botData, float queueBotCreationTime) : base(remotePlayer, arrow, botData.name, color, botData.queueRunRoute, botData.style)
    {
        this.queueBotCreationTime = queueBotCreationTime;
    }

    public override void update(Vector3 position, Vector2 velocity, Waypoint nextPosition)
    {
        throw new System.Exception("This should not be called since this is a bot.");
    }

    protected override void callUpdatePositionWithRightTimeOffset()
    {
        // Example: created at 105 and now 110.5 gives 5.5; before 105 the offset is negative and
        // no waypoint is due.
        float timeOffset = Time.realtimeSinceStartup - queueBotCreationTime;
        updatePosition(timeOffset);
    }

    protected override void onNoWaypointsLeft()
    {

    }
}
