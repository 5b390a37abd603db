/*
 * Replays a recorded RunRoute for a remote bot player. Each OnUpdate has the subclass compute the
 * current route time and call updatePosition. That method advances at most one waypoint per call
 * once the waypoint's time has passed, and feeds its position, velocity and the following waypoint
 * to the base update. Past the last waypoint, onNoWaypointsLeft runs once and updates stop. The
 * bot's style is applied on the first update.
 */
using UnityEngine;

public abstract class NetworkPlayerSyncHandlerBot : NetworkPlayerSyncHandler
{
    /// <summary>
    /// Starts at -1 so the first waypoint checked is index 0.
    /// </summary>
    private int currentWaypointIndex = -1;
    private bool firstUpdateCall = true;
    protected RunRoute runRoute;
    private BotData.Style style;

    public NetworkPlayerSyncHandlerBot(GameObject remotePlayer, GameObject arrow, string playerName, Color color, RunRoute runRoute, BotData.Style style) : base(remotePlayer, arrow, playerName, color)
    {
        this.runRoute = runRoute;
        this.style = style;
    }

    private bool noMorePositionUpdates = false;

    protected abstract void callUpdatePositionWithRightTimeOffset();

    protected void updatePosition(float timeOffset)
    {
        if (noMorePositionUpdates)
        {
            return;
        }

        int nextPossibleWayPointIndex = currentWaypointIndex + 1;
        if (nextPossibleWayPointIndex < runRoute.waypoints.Count)
        {
            Waypoint currentWaypoint = retrieveWaypointIfAlreadyPastInTime(timeOffset, nextPossibleWayPointIndex);
            if (currentWaypoint != null)
            {
                // Only one waypoint per call: if several are already due, the bot catches up over
                // the following frames.
                currentWaypointIndex++;
                Waypoint nextWaypoint = currentWaypoint;
                // For the last waypoint, the current waypoint itself is passed as the next one.
                if (nextPossibleWayPointIndex + 1 < runRoute.waypoints.Count)
                {
                    nextWaypoint = runRoute.waypoints[nextPossibleWayPointIndex + 1];
                }

                base.update(currentWaypoint.position, currentWaypoint.velocity, nextWaypoint);
            }
        } else
        {
            noMorePositionUpdates = true;
            onNoWaypointsLeft();
        }
    }

    protected abstract void onNoWaypointsLeft();

    private Waypoint retrieveWaypointIfAlreadyPastInTime(float timeOffset, int nextPossibleWayPointIndex)
    {
        Waypoint nextPossibleWayPoint = runRoute.waypoints[nextPossibleWayPointIndex];
        // Strictly earlier: a waypoint at time 2.0 is taken at offset 2.01, not at 2.0.
        if (nextPossibleWayPoint.time < timeOffset)
        {
            return nextPossibleWayPoint;
        }
        else
        {
            return null;
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        if (firstUpdateCall)
        {
            firstUpdateCall = false;
            onFirstUpdateCall();
        }

        callUpdatePositionWithRightTimeOffset();

        base.OnUpdate(deltaTime);
    }

    private void onFirstUpdateCall()
    {
        applyStyle(style.characterColorEnum, style.trailEnum, style.particelEnum, style.characterModelId);
    }
}
