/*
 * Loads recorded opponent runs from a server for each network room and adds them to the game as
 * bots. BotHandler polls every 0.2 seconds. loadBotDataIfNeeded requests bots when the current
 * room name differs from the stored one, turns the JSON reply into BotData through
 * BotDataFromServer and RunRoute.fromString, and stores the list in BotDataStorage. addBotIfNeeded
 * then hands each bot not yet added to NetworkPlayerSync. A bot joins as a queue bot timed from
 * game creation, or as a level bot if it was earlier queued. BotDataStorage is static, so its data
 * outlives any single BotHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotData
{

    /// <summary>
    /// Seconds after game creation at which the bot joins the queue; isBotNeeded compares it with
    /// real time elapsed since creation.
    /// </summary>
    public float queueEntryTime;
    public string name;
    public Style style;
    /// <summary>
    /// levelRunRoute drives the bot during the race and queueRunRoute while it waits in the queue.
    /// </summary>
    public RunRoute levelRunRoute;
    public RunRoute queueRunRoute;

    /// <summary>
    /// Serializable so JsonUtility fills it straight from the reply; the strings are passed
    /// unchanged to applyStyle.
    /// </summary>
    [Serializable]
    public class Style
    {
        public string characterColorEnum;
        public string trailEnum;
        public string particelEnum;
        public int characterModelId;
    }
}

/// <summary>
/// Shape of the JSON reply for JsonUtility; routes arrive as RunRoute.toString text and are parsed
/// only on conversion.
/// </summary>
[Serializable]
public class BotDataFromServer
{
    public List<BotDataFromServerEntry> bots;

    [Serializable]
    public class BotDataFromServerEntry
    {

        public float queueEntryTime;
        public string name;
        public BotData.Style style;
        public string levelRunRoute;
        public string queueRunRoute;

        /// <summary>
        /// The Style reference is shared, not copied. RunRoute.fromString throws on a version
        /// mismatch, and loadBotData catches that.
        /// </summary>
        public BotData toBotDataEntry()
        {
            return new BotData
            {
                queueEntryTime = this.queueEntryTime,
                name = this.name,
                style = this.style,
                levelRunRoute = RunRoute.fromString(levelRunRoute),
                queueRunRoute = RunRoute.fromString(queueRunRoute)
            };
        }
    }

    public List<BotData> toBotData()
    {
        // A null list gives an empty result instead of an exception in the loop below.
        if (bots == null)
        {
            bots = new List<BotDataFromServerEntry>();
        }

        List<BotData> result = new List<BotData>();
        foreach (BotDataFromServerEntry entry in bots)
        {
            result.Add(entry.toBotDataEntry());
        }
        return result;
    }
}

/// <summary>
/// Static store shared by every BotHandler; the private constructor blocks instances.
/// </summary>
public class BotDataStorage
{
    //data retrieved from server
    static List<BotData> botData = new List<BotData>();
    /// <summary>
    /// Bots that entered the queue for the stored room; its count goes to NetworkQueueManager, and
    /// a level game adds only bots listed here.
    /// </summary>
    static List<BotData> wasInQueueStorage = new List<BotData>();
    /// <summary>
    /// Null after a reset, so any real room name mismatches and triggers a load.
    /// </summary>
    static string roomName;

    private BotDataStorage() { }

    public static int botsInQueue()
    {
        return wasInQueueStorage.Count;
    }

    public static bool isRoomName(string roomName)
    {
        return String.Equals(roomName, BotDataStorage.roomName);
    }

    public static List<BotData> getBotData()
    {
        return botData;
    }

    public static void setBotData(string roomname, List<BotData> botData)
    {
        roomName = roomname;
        if (botData != null)
        {
            BotDataStorage.botData = botData;
        }
        else
        {
            BotDataStorage.botData = new List<BotData>();
        }
        // Resetting the queue record here means a new room starts with no bot counted as queued.
        BotDataStorage.wasInQueueStorage = new List<BotData>();
    }

    public static bool wasInQueue(BotData bot)
    {
        return wasInQueueStorage.Contains(bot);
    }

    public static void enteredQueue(BotData bot)
    {
        wasInQueueStorage.Add(bot);
    }

    public static void leftQueue(BotData bot)
    {
        wasInQueueStorage.Remove(bot);
    }
}

public class BotHandler : MonoBehaviour
{
    /// <summary>
    /// Bots this handler already added, so no bot is added twice across polling rounds.
    /// </summary>
    private List<BotData> addedBots = new List<BotData>();

    private NetworkPlayerSync networkPlayerSync;
    private NetworkQueueManager networkQueueManager;

    private void Start()
    {
        this.networkPlayerSync = FindObjectOfType<NetworkPlayerSync>();
        this.networkQueueManager = FindObjectOfType<NetworkQueueManager>();
        StartCoroutine(asyncUpdate());
    }

    /// <summary>
    /// The load is awaited first, so bots are added only after a pending download completes.
    /// </summary>
    private IEnumerator asyncUpdate()
    {
        while (true)
        {
            yield return loadBotDataIfNeeded();
            addBotIfNeeded();
            yield return new WaitForSeconds(0.2f);
        }
    }

    private bool isForQueueGame()
    {
        return this.networkQueueManager != null;
    }

    private void addBotIfNeeded()
    {
        foreach (BotData bot in BotDataStorage.getBotData())
        {
            if (isBotNeeded(bot))
            {
                addBot(bot);
            }
        }
    }

    private void addBot(BotData bot)
    {
        BotDataStorage.enteredQueue(bot);
        addedBots.Add(bot);

        if (isForQueueGame())
        {
            networkQueueManager.botAdded(BotDataStorage.botsInQueue());
            // Example: a game created at realtime 100 with queueEntryTime 5 gives 105, the moment
            // the queue bot's route clock starts.
            float creationTimeOfQueueBot = networkQueueManager.getGameCreationTime() + bot.queueEntryTime;
            networkPlayerSync.addQueueBot(bot, creationTimeOfQueueBot);
        }
        else
        {
            networkPlayerSync.addLevelBot(bot);
        }
    }

    /// <summary>
    /// In a level game a bot qualifies only if it was queued. In a queue game it qualifies once a
    /// creation time is set, the game is not full, and more than queueEntryTime seconds have
    /// passed.
    /// </summary>
    private bool isBotNeeded(BotData bot)
    {
        if (addedBots.Contains(bot))
        {
            return false;
        }

        if (!isForQueueGame())
        {
            return BotDataStorage.wasInQueue(bot);
        } else
        {
            if (networkQueueManager.isGameFull())
            { //don't add bots if game is full
                return false;
            } else
            {
                float creationTimeOfGame = networkQueueManager.getGameCreationTime();
                if (creationTimeOfGame == NetworkQueueManager.GAME_CREATION_TIME_NOT_SET)
                {
                    return false;
                } else
                {
                    // Example: created at 100 with queueEntryTime 5, the bot is needed at 105.1
                    // but not at exactly 105.
                    if (Time.realtimeSinceStartup - creationTimeOfGame > bot.queueEntryTime)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        
    }

    private IEnumerator loadBotDataIfNeeded()
    {
        // Leaving the room in a queue game clears the bots and room name, so rejoining the same
        // room reloads them.
        if (PhotonNetwork.room == null && isForQueueGame())
        {
            BotDataStorage.setBotData(null, null);
        }

        // Loads once per room: after any load, even a failed one, the stored name matches and no
        // new request is sent.
        if (PhotonNetwork.room != null && !BotDataStorage.isRoomName(PhotonNetwork.room.name))
        {
            // The map is looked up by the room's MAP custom property; generateSignedRequestData
            // accepts a null LevelInformation.
            LevelInformation li = LevelManager.getInstance().getLevelInformationByShownName((string)PhotonNetwork.room.customProperties["MAP"]);
            yield return loadBotData(li, PhotonNetwork.room.name);
        }
    }

    private IEnumerator loadBotData(LevelInformation li, string roomName)
    {
        Debug.Log("Loading bot data.");
        NonceRetriever.NonceContainer nonceContainer = new NonceRetriever.NonceContainer();
        // The nonce must arrive before the form is built because it is part of the signed string.
        yield return NonceRetriever.retrieveNonce(nonceContainer, "retrievebots");
        WWWForm data = generateSignedRequestData(li, roomName, nonceContainer.nonce);
        WWW download = new WWW("https://server.example/racerunner/script_game/retrieveBots.php", data);

        yield return download;
        if (!string.IsNullOrEmpty(download.error))
        {
            Debug.Log("loadBotData: Error downloading: " + download.error);
            // A download error still stores the room name, with an empty bot list.
            BotDataStorage.setBotData(roomName, null);
        }
        else
        {
            // A reply that fails to parse stores no bots for this room, so polling goes on.
            try
            {
                BotDataFromServer serverData = JsonUtility.FromJson<BotDataFromServer>(download.text);

                List<BotData> botData = serverData.toBotData();
                BotDataStorage.setBotData(roomName, botData);
                Debug.Log(botData.Count + " bots loaded.");
            }
            catch (Exception e)
            {
                Debug.Log("loadBotData: Error parsing: " + e.Message);
                BotDataStorage.setBotData(roomName, null);
            }
        }
    }

    /// <summary>
    /// Without level information, level is empty and version falls back to 1.0. The sign field is
    /// Hash.sha512 over the field values, a client constant and the nonce, concatenated in this
    /// order.
    /// </summary>
    private static WWWForm generateSignedRequestData(LevelInformation li, string raceIdentifier, string nonce)
    {
        WWWForm form = new WWWForm();
        string level = (li != null) ? li.getPermaLevelId().ToString() : string.Empty;
        string version = (li != null) ? li.getVersion().ToString() : "1.0";
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        form.AddField("level", level);
        form.AddField("version", version);
        form.AddField("raceidentifier", raceIdentifier);
        form.AddField("deviceid", deviceId);
        form.AddField("sign", Hash.sha512(level + version + raceIdentifier + deviceId + NetworkConfig.CLIENT_SECRET + nonce));
        return form;
    }
}
