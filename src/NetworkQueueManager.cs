using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;

/* This is the master of the queue!
 */
[RequireComponent(typeof(PhotonView))]
public class NetworkQueueManager : Photon.MonoBehaviour {
    private const float START_TIME_NOT_SET = -1;

    public GameObject[] toggleGameObjects;
    public LeaveQueue leaveQueue;
    public QuitGame quitGame;
    public GameStartCountdown gameStartCountdown;
    public UnityEngine.UI.Text playerInQueueLabel;
    public GameObject loadingScreen;
    public SceneChanger sceneChanger;

    private bool gameStarted = false;
    public const float GAME_CREATION_TIME_NOT_SET = -1;

    // Synchronized
    private float startTime = START_TIME_NOT_SET;
    /// <summary>
    /// int.MaxValue keeps isGameFull false until updatePlayersToStart sets a real target.
    /// </summary>
    private int playersToStart = int.MaxValue;
    private float gameCreationTime = GAME_CREATION_TIME_NOT_SET;

    private NetworkPlayerSync networkPlayerSync;

    // Use this for initialization
    void Start () {
        networkPlayerSync = FindObjectOfType<NetworkPlayerSync>();
    }
    
    // Update is called once per frame
    void Update () {
        if( PhotonNetwork.room == null )
        {
            return;
        }
        
        if( startTime == START_TIME_NOT_SET )
        {
            // Show server in Server-List
            PhotonNetwork.room.visible = true;
            
            // Hide Game-Countdown
            gameStartCountdown.timeLeft = -1;
        }
        else
        {
            // Hide server in Server-List so that no one joins
            PhotonNetwork.room.visible = false;
            
            float timeLeft = startTime - Time.realtimeSinceStartup;
            
            // Update Game-Countdown
            gameStartCountdown.timeLeft = (int) timeLeft;
            
            startGameIfNeeded( timeLeft );
        }
        
        updatePlayersToStart();
        updateNumberOfPlayersString();
        startIfNeeded();
    }

    public bool isGameFull()
    {
        return calcPlayerCount() >= playersToStart;
    }

    public float getGameCreationTime()
    {
        return gameCreationTime;
    }

    void startGameIfNeeded(float timeLeft) {
        // gameStarted ensures the route upload and the scene change happen once.
        if (timeLeft <= 0 && !gameStarted) {
            gameStarted = true;

            // ask NetwoerkPlayerSync to upload this players RunRoutePositions
            networkPlayerSync.profideRunRouteForUpload();
            
            // The "MAP" room property holds the level's shown name, not its scene name.
            LevelInformation levelInformation = LevelManager.getInstance().getLevelInformationByShownName( ((string) PhotonNetwork.room.customProperties[ "MAP" ]) );

            sceneChanger.changeScene(levelInformation.getSceneName());
        }
    }

    void updatePlayersToStart()
    {
        if( PhotonNetwork.room == null || startTime != START_TIME_NOT_SET )
        {
            // Not relevant if we are in no room or game is already starting
            return;
        }
        
        // CREATION-Time is not known yet
        if( gameCreationTime == GAME_CREATION_TIME_NOT_SET )
        {
            // Check if this room has already an CREATION-Time
            var networkTarget = (double) PhotonNetwork.room.customProperties[ "CREATION" ];
            
            // Is this the first client that joined this room?
            if( networkTarget == -1 )
            {
                // Is this also the Master-Client?
                if( PhotonNetwork.isMasterClient )
                {
                    // Yes! So give this room an CREATION-Time
                    var prop = PhotonNetwork.room.customProperties;
                    // Save this Realtime-Stamp
                    networkTarget = getNetworkTime();
                    prop[ "CREATION" ] = networkTarget;
                    PhotonNetwork.room.SetCustomProperties( prop );
                }
                else
                {
                    // This is not the Master-Client
                    // So wait until Master-Client gets us the time
                    return;
                }
            }
            
            // We got the Network-CREATION-Time. Convert it to local one
            gameCreationTime = convertNetworkToLocalTime( networkTarget );
        }
        
        // How much we played since the creation of this room
        float timePlayed = Time.realtimeSinceStartup - gameCreationTime;
        
        // Decide based on the timePlayed how much bots are needed in this room
        // Decrease number of bots every 20 seconds (since we have 10 bots)
        int timesBotDecrease = (int) (timePlayed / 20);
        
        // Calculate how much bots are needed
        int botsNeeded = 10 - timesBotDecrease;
        
        // If we played for more then 10 seconds than start even without full-player
        if( timePlayed >= 10 )
        {
            // For the first 10 s the target is always 10, because timesBotDecrease stays 0. After
            // that the target becomes the current count, so the room counts as full at once.
            botsNeeded = calcPlayerCount();
        }
        
        // Runs before playersToStart is overwritten, so the old value is what gets compared.
        updateRoomPropertyIfNeeded( playersToStart, botsNeeded );
        
        // Save new value
        playersToStart = botsNeeded;
    }
    
    // Anzahl Bots im Raum geaendert
    public void botAdded( int newNumOfBots )
    {
        if( !PhotonNetwork.isMasterClient )
        {
            var prop = PhotonNetwork.room.customProperties;
            prop[ "NUM_BOTS" ] = newNumOfBots;
            PhotonNetwork.room.SetCustomProperties( prop );
        }
    }
    
    double getNetworkTime()
    {
        double networkTime = PhotonNetwork.time;

        // Spins on the main thread until Photon reports a nonzero network time.
        while( networkTime == 0 )
        {
            networkTime = PhotonNetwork.time;
        }

        return networkTime;
    }
    
    // Converts a network timestamp into the matching local realtime
    float convertNetworkToLocalTime( double networkTarget )
    {
        // Calculate time passed since networkTarget
        var networkTime = getNetworkTime();
        
        // For example, network time now 1000.0 and target 1003.5 give diff -3.5, so the result is
        // 3.5 s after the current local time.
        double diff = networkTime - networkTarget;
        
        return Time.realtimeSinceStartup - (float) diff;
    }
    
    // Check if old props are different from new ones
    // If so send them to all players
    void updateRoomPropertyIfNeeded( int oldPlayersToStart, int newPlayersToStart )
    {
        // this is not the Master-Client so we can't update things
        if( !PhotonNetwork.isMasterClient )
        {
            return;
        }
        
        if( oldPlayersToStart == newPlayersToStart )
        {
            return;
        }
        
        var prop = PhotonNetwork.room.customProperties;
        prop[ "MAX_PLAYER" ] = newPlayersToStart;
        PhotonNetwork.room.SetCustomProperties( prop );
    }
    
    // Checks the queue, if it is full, it lets the game start
    void startIfNeeded()
    {
        // Do not start if we are no the Master-Client
        // Or there are not enough players in this room 
        if( PhotonNetwork.room == null || !PhotonNetwork.isMasterClient || startTime != START_TIME_NOT_SET )
        {
            return;
        }
        
        // Do not start the game if there are not enough Players in this room
        if( isGameFull() )
        {
            // Start is 5 s of network time ahead. setStartTime converts it to local time on every
            // client, including this one.
            photonView.RPC( "setStartTime", PhotonTargets.All, getNetworkTime() + 5 );
        }
    }
    
    void OnPhotonPlayerConnected( PhotonPlayer otherPlayer )
    {
        // Player joined! So tell him when the game starts
        if( startTime != START_TIME_NOT_SET && PhotonNetwork.isMasterClient )
        {
            // A late joiner learns the countdown through the same RPC, as network time. Every client
            // receives it again.
            photonView.RPC( "setStartTime", PhotonTargets.All, getNetworkTime() + (startTime - Time.realtimeSinceStartup) );
        }
    }
    
    void OnPhotonPlayerDisconnected()
    {
        // With enough players and bots left, the countdown keeps running.
        if( calcPlayerCount() >= playersToStart )
        {
            // There are still enough player in this room or the game is running, so do nothing
            return;
        }

        // Das hatte sonst mal Sinn weil das an ein starten des server gebunden war. so wird nur ein
        // verpatzter CDOWN gefixt ohne nutzen. Ausserdem warten wenigstens andere 
        // wenn einer disconnected vor dem cdown.
        if( startTime != START_TIME_NOT_SET ) // Countdown is running
        {
            // calculate spent time
            float spentTime = Time.realtimeSinceStartup - (startTime-5);
            
            // increment CREATION time because: not enough players
            gameCreationTime += spentTime;
            
            // Only the master republishes "CREATION", pushed forward by the same spentTime. This
            // keeps other clients' gameCreationTime consistent.
            if( PhotonNetwork.isMasterClient )
            {
                var prop = PhotonNetwork.room.customProperties;
                double networkTarget = (double) prop[ "CREATION" ];
                networkTarget += spentTime;
                prop[ "CREATION" ] = networkTarget;
                
                // Update others client with new information
                PhotonNetwork.room.SetCustomProperties( prop );
            }
        }

        // Cancels the countdown. startIfNeeded can start a new one once the room is full again.
        startTime = START_TIME_NOT_SET;
    }
    
    void OnJoinedRoom()
    {
        OnEnterQueue();
    }

    [RPC]
    void setStartTime( double startTime )
    {
        this.startTime = convertNetworkToLocalTime( startTime );

        LevelManager.getInstance().setLevelStartTimeForNetworkGame(this.startTime );
    }
    
    void OnDisconnectedFromPhoton()
    {
        OnLeaveQueue();
    }

    public void OnLeaveQueue()
    {
        if( PhotonNetwork.connected )
        {
            PhotonNetwork.Disconnect();
        }
        
        loadingScreen.SetActive( false );
        
        updateNumberOfPlayersString();

        // Start Queue from scratch
        gameCreationTime = GAME_CREATION_TIME_NOT_SET;
        // Resets both values so the next room starts its queue timing from its own "CREATION"
        // property.
        startTime = START_TIME_NOT_SET;
        
        leaveQueue.hide();
        
        foreach( GameObject o in toggleGameObjects )
        {
            o.gameObject.SetActive( true );
        }
    }
    
    // Another game is in process, so wait in queue
    public void OnEnterQueue()
    {
        updatePlayersToStart();
        
        leaveQueue.show();

        foreach (GameObject o in toggleGameObjects)
        {
            o.gameObject.SetActive(false);
        }
        
        loadingScreen.SetActive( false );
    }
    
    void updateNumberOfPlayersString()
    {
        int playerCount = calcPlayerCount();
        
        // An empty label is shown when there are no players and no bots.
        if( playerCount == 0 )
        {
            playerInQueueLabel.text = string.Empty;
        }
        else
        {
            playerInQueueLabel.text = ""+playerCount+"/"+playersToStart;
        }
    }
    
    int calcPlayerCount()
    {
        // Bots in the queue count toward fullness and toward the shown count.
        int playerCount = BotDataStorage.botsInQueue();
        
        if( PhotonNetwork.room != null )
        {
            playerCount += PhotonNetwork.room.playerCount;
        }
        
        return playerCount;
    }
}
