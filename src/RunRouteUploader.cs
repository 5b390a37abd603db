/*
 * Queues recorded runs in a static list and uploads them when a RunRouteUploader component starts.
 * addRunRoute works while no uploader exists. Start swaps the queue for a fresh list, then uploads
 * each entry in turn, fetching a nonce and posting a signed form per route. Routes added during an
 * upload wait in the new list for the next Start. A failed upload is only logged and the route is
 * not queued again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunRouteUploader : MonoBehaviour
{
    /// <summary>
    /// Static, so queued routes persist across scene loads until an uploader starts.
    /// </summary>
    private static List<Pair<RunRoute, LevelInformation>> queuedRunRoutes = new List<Pair<RunRoute, LevelInformation>>();

    public static void addRunRoute(RunRoute runRoute, LevelInformation li)
    {
        // A solo race records no waypoints; such a route is not uploaded.
        if (runRoute.waypoints.Count == 0)
        {
            return;
        }
        Debug.Log("Added new RunRoute to upload.");
        queuedRunRoutes.Add(new Pair<RunRoute, LevelInformation>(runRoute, li));
    }

    // Use this for initialization
    void Start()
    {
        if (queuedRunRoutes.Count > 0)
        {
            StartCoroutine(uploadAllRunRoute());
        }
    }

    private IEnumerator uploadAllRunRoute()
    {
        List<Pair<RunRoute, LevelInformation>> toProcess = queuedRunRoutes;
        // Swapping before uploading keeps routes added meanwhile from being lost or uploaded
        // twice.
        queuedRunRoutes = new List<Pair<RunRoute, LevelInformation>>();
        Debug.Log("Uploading " + toProcess.Count + " run routes.");
        for (int i = 0; i < toProcess.Count; i++)
        {
            Pair<RunRoute, LevelInformation> entry = toProcess[i];
            // Waiting on each upload keeps requests sequential, each with its own nonce.
            yield return uploadRunRoute(entry.First, entry.Second);
            Debug.Log("Uploaded route " + (i + 1));
        }
    }

    private IEnumerator uploadRunRoute(RunRoute runRoute, LevelInformation li)
    {
        NonceRetriever.NonceContainer nonceContainer = new NonceRetriever.NonceContainer();
        yield return NonceRetriever.retrieveNonce(nonceContainer, "routeupload");
        WWWForm data = generateSignedUploadTimeData(runRoute, li, nonceContainer.nonce);
        WWW download = new WWW("https://server.example/racerunner/script_game/uploadRunRoute.php", data);

        yield return download;
        if (!string.IsNullOrEmpty(download.error))
        {
            Debug.Log("updateDailyChallengeScreen: Error downloading: " + download.error);
        }
    }

    private WWWForm generateSignedUploadTimeData(RunRoute runRoute, LevelInformation li, string nonce)
    {
        WWWForm form = new WWWForm();
        string level = (li != null) ? li.getPermaLevelId().ToString() : string.Empty;
        string version = (li != null) ? li.getVersion().ToString() : "1.0";
        string playerName = PhotonNetwork.playerName;
        string runRouteString = runRoute.toString();
        string numOfWaypoints = runRoute.waypoints.Count.ToString();
        // Route length is the last waypoint's time; addRunRoute rejects empty routes, so this
        // index is valid for queued routes.
        string runRouteLengthInSec = runRoute.waypoints[runRoute.waypoints.Count - 1].time.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string finishTime = runRoute.finishTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        form.AddField("level", level);
        form.AddField("version", version);
        form.AddField("name", playerName);
        form.AddField("runroute", runRouteString);
        form.AddField("numofwaypoints", numOfWaypoints);
        form.AddField("routelengthinsec", runRouteLengthInSec);
        form.AddField("finishtime", finishTime);
        form.AddField("deviceid", deviceId);
        // The sign string joins the field values in this order with a client constant and the
        // nonce; changing a field means changing it here as well.
        form.AddField("sign", Hash.sha512(level + version + playerName + runRouteString + numOfWaypoints + runRouteLengthInSec + finishTime + deviceId + NetworkConfig.CLIENT_SECRET + nonce));
        return form;
    }
}
