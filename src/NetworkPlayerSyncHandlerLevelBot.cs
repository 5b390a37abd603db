/*
 * Drives a race bot along its level route, timed by NetworkPlayerSync's waypoint-record clock. It
 * reports the finish once and removes the bot when the route ends.
 */
using UnityEngine;

public class NetworkPlayerSyncHandlerLevelBot : NetworkPlayerSyncHandlerBot
{
    private Timer timer;
    private bool finishMessageSend = false;

    private int ID;
    private NetworkPlayerSync networkPlayerSync;
    private string name;

    public NetworkPlayerSyncHandlerLevelBot(GameObject remotePlayer, GameObject arrow, Color color, BotData botData, Timer timer, int ID, NetworkPlayerSync networkPlayerSync) : base(remotePlayer, arrow, botData.name, color, botData.levelRunRoute, botData.style)
    {
        this.timer = timer;
        this.ID = ID;
        this.networkPlayerSync = networkPlayerSync;
        this.name = botData.name;
    }

    /// <summary>
    /// updatePosition reaches the handler through base.update, so only a direct call to this
    /// override throws.
    /// </summary>
    public override void update(Vector3 position, Vector2 velocity, Waypoint nextPosition)
    {
        throw new System.Exception("This should not be called since this is a bot.");
    }

    protected override void callUpdatePositionWithRightTimeOffset()
    {
        float timeOffset = networkPlayerSync.calcTimeOffsetForWaypointRecord();
        // Example: finishTime 30.0 and an offset of 30.02 report a finish at 30.02; later frames
        // send nothing because finishMessageSend is set.
        sendFinishMessageIfNeeded(timeOffset);
        updatePosition(timeOffset);
    }

    private void sendFinishMessageIfNeeded(float time)
    {
        if (!finishMessageSend && time >= runRoute.finishTime)
        {
            finishMessageSend = true;
            networkPlayerSync.playerFinished(ID, time);
        }
    }

    protected override void onNoWaypointsLeft()
    {
        networkPlayerSync.removePlayer(ID, name);
    }
}
