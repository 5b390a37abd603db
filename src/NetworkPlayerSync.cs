/*
 * Keeps the local player's race in step with other Photon clients. While in a room, each frame
 * records timed waypoints of the local player into a RunRoute and periodically broadcasts its
 * position and velocity by RPC. Each remote player and bot gets a NetworkPlayerSyncHandler keyed
 * by ID, which owns a cloned physics-free player object, a UI arrow and a colour, and every
 * handler is advanced from Update. Finish times from all sides collect in knownFinishedPlayers,
 * which drives the score board and the placing passed to DailyManager when the race is exited.
 * Leaving the room destroys every handler's objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class exchanges player coordinates with all other clients and instantiates new remote player game 
// objects if updates from unknown players occur.
[RequireComponent(typeof(PhotonView))]
public class NetworkPlayerSync : Photon.MonoBehaviour {

	// Inspecteor properties
	public GameObject scoreBoard;
	public Color myScoreColor;
	public GameObject arrowCanvas;
	public GameObject arrowPrefab;
	public Color[] playerColors;
	public MessageViewer messageVIewer;
	
	// Internal fields
	private Hashtable playerIDToPlayerColor;
	/// <summary>
	/// Maps a player or bot ID to its NetworkPlayerSyncHandler; IDs must be unique because
	/// Hashtable.Add throws on a duplicate key.
	/// </summary>
	private Hashtable positionSyncHandlers;
	private float lastSync;
	private float lastWaypointRecord;
	/// <summary>
	/// Seconds between position RPCs; updateSyncDelay recomputes it from the room size.
	/// </summary>
	private float minSyncDelay = 1f;
	/// <summary>
	/// At this delay, waypoints are recorded ten times per second of Time.time.
	/// </summary>
	private float recordWaypointDelay = 0.1f;
	public GameObject player;
	private RunRoute runRoute;
	private Timer timer;
	/// <summary>
	/// Maps an ID to a Pair of name and finish time, and includes the local player once it
	/// finishes.
	/// </summary>
	private Hashtable knownFinishedPlayers;
	private bool multiplayerGame;
	/// <summary>
	/// Largest room size seen so far, passed to the daily check as the field size.
	/// </summary>
	private int playerCount;
	/// <summary>
	/// Time at which the race clock starts, used to offset waypoint times in timed games.
	/// </summary>
	private float raceStart;

	// Queue game specific
	private float firstQueueWayPointTime = float.MaxValue;
		
	/// <summary>
	/// The tables are created before OnJoinedRoom so that it can register handlers for players
	/// already present; the Timer lookup that picks queue or timed mode comes afterwards.
	/// </summary>
	void Start()
	{
		positionSyncHandlers = new Hashtable();
		playerIDToPlayerColor = new Hashtable();
		knownFinishedPlayers = new Hashtable();
		runRoute = new RunRoute();
		runRoute.finishTime = 0;
		playerCount = 0;
		lastSync = 0;
		lastWaypointRecord = 0;
		scoreBoard.SetActive(false);

		OnJoinedRoom ();

		timer = FindObjectOfType<Timer>();

		// raceStart matters only in timed games; queue games measure waypoint times from the first
		// recorded waypoint instead.
		if(!isForQueueGame())
		{
			raceStart = LevelManager.getInstance().getLevelStartTimeForNetworkGame();
			raceStart += 6;	//initial timer(4), starting timer(2)
		}
	}

	/// <summary>
	/// A scene without a Timer component counts as a queue game.
	/// </summary>
	private bool isForQueueGame()
	{
		return timer == null;
	}

	/// <summary>
	/// Returns the waypoint time in seconds. In queue games the first call fixes the origin and
	/// returns 0, and later calls return the real time elapsed since it. In timed games raceStart
	/// is level start + 6, so a call at level start + 10 yields 10 - 6 + 2 = 6.
	/// </summary>
	public float calcTimeOffsetForWaypointRecord()
	{
		if(isForQueueGame())
		{
			float t = Time.realtimeSinceStartup;
			if(firstQueueWayPointTime == float.MaxValue)	//set after the first tap
			{
				firstQueueWayPointTime = t;
			}
			return t - firstQueueWayPointTime;

		}
		return Time.realtimeSinceStartup - raceStart + 2;
	}

	/// <summary>
	/// Waypoints are recorded, positions sent and handlers advanced only while in a Photon room;
	/// outside a room the remote objects are torn down.
	/// </summary>
	void Update()
	{
		if(PhotonNetwork.room != null)
		{
			float time = Time.time;

			// Evenly distribute waypoints using RecordWaypointDelay
			if (time > lastWaypointRecord + recordWaypointDelay)
			{
				runRoute.addWaypoint(new Waypoint(player.transform.position, player.GetComponent<Rigidbody2D>().velocity, calcTimeOffsetForWaypointRecord()));
				lastWaypointRecord = time;
			}

			if (time > lastSync + minSyncDelay) 
			{			
				// Goes to other clients only, and receivers ignore IDs that have no handler.
				photonView.RPC("syncPosition", PhotonTargets.Others, player.transform.position, player.GetComponent<Rigidbody2D>().velocity, PhotonNetwork.player.ID);
				lastSync = time;
			}

			// Update positions
			ArrayList syncHandlers = new ArrayList(positionSyncHandlers.Values);
			// The loop runs over a copy of the handler table so it stays valid if a handler's
			// OnUpdate changes the table; level bots hold a reference back to this component.
			foreach (NetworkPlayerSyncHandler n in syncHandlers)
			{
				n.OnUpdate(Time.deltaTime);
			}
		}
		else
		{
			// Every handler, bots included, loses its clone and arrow, then the table is replaced;
			// the colour table is kept, so returning IDs get their old colour.
			if(positionSyncHandlers.Count > 0)
			{
				foreach(NetworkPlayerSyncHandler n in positionSyncHandlers.Values)
				{
					Destroy(n.getRemotePlayer());
					Destroy(n.getArrow());
				}

				positionSyncHandlers = new Hashtable();
			}
		}
	}

	private void updateSyncDelay()
	{
		if (PhotonNetwork.room == null)
		{
			minSyncDelay = 1f;
		}
		else
		{
			// The delay grows with room size to playerCount/400 seconds, so 4 players give 0.01 s
			// between sends.
			minSyncDelay = 1f / ( 400f/(PhotonNetwork.room.playerCount));
		}
	}

	/// <summary>
	/// Broadcasts the local character colour, trail and particle choices as enum strings plus the
	/// model id and our player ID; does nothing outside a room.
	/// </summary>
	public void sendApplyMyStyleMessage()
	{
		if(PhotonNetwork.room != null)
		{
			string characterColorEnumString = StyleSingleton.getInstance().getCharacterColor().ToString();
			string trailEnumString = StyleSingleton.getInstance().getTrail().ToString();
			string particelEnumString = StyleSingleton.getInstance().getParticel().ToString();
			int characterModelid = StyleSingleton.getInstance().getCharacterModelId();
			photonView.RPC("applyMyStyle", PhotonTargets.Others, PhotonNetwork.player.ID, characterColorEnumString, trailEnumString, particelEnumString, characterModelid);
		}
	}

	[RPC]
	private void applyMyStyle(int ID, string characterColorEnum, string trailEnum, string particelEnum, int characterModelid)
	{
		// Style messages from IDs without a handler are dropped.
		if (positionSyncHandlers.ContainsKey(ID))
		{
			NetworkPlayerSyncHandler nps = (NetworkPlayerSyncHandler) positionSyncHandlers[ID];
			nps.applyStyle(characterColorEnum, trailEnum, particelEnum, characterModelid);
		}
	}

	// Call this if you pass the finish line so that all the other player know that
	// we are done.
	public void sendIFinishedMessage(float time)
	{
		// The local finish is recorded before any RPC so that the score board and daily placing
		// also work outside a room; the route keeps the time for upload.
		runRoute.finishTime = time;
		knownFinishedPlayers[PhotonNetwork.player.ID] = new Pair<string, float>(PhotonNetwork.player.name, time);

		if(PhotonNetwork.room != null)
		{
			photonView.RPC("playerFinished", PhotonTargets.Others, PhotonNetwork.player.ID, time);
		}
		updateScoreBoard ();
	}

	[RPC]
	public void playerFinished(int ID, float time)
	{
		// A finish is recorded, shown on the board and announced only for a player that has a
		// handler.
		NetworkPlayerSyncHandler nps = getNetworkPlayerSyncHandler(ID);
		if (nps != null)
		{
			knownFinishedPlayers[ID] = new Pair<string, float>(nps.getPlayerName(), time);
			nps.playerFinished();
			updateScoreBoard ();
			this.messageVIewer.showMessage(nps.getPlayerName() + " finished.");
		}

	}

	[RPC]
	private void syncPosition(Vector3 position, Vector2 velocity, int ID)
	{
		// Positions from unknown IDs are ignored; handlers are created only on join or connect
		// events.
		NetworkPlayerSyncHandler nps = getNetworkPlayerSyncHandler(ID);
		if (nps != null)
		{
			nps.update(position, velocity, null);
		}
	}

	/// <summary>
	/// The ID must belong to one of PhotonNetwork.otherPlayers, because its name is read from the
	/// lookup result, and it must not already have a handler.
	/// </summary>
	private void addNetworkPlayerSyncHandler(int ID)
	{
		GameObject remotePlayer = createNewRemotePlayer();
		GameObject newArrow = createNewPlayerArrow();
		Color newColor = createNewPlayerColor(ID);
		NetworkPlayerSyncHandler nps = new NetworkPlayerSyncHandler(remotePlayer, newArrow, getPhotonPlayerForID(ID).name, newColor);
		positionSyncHandlers.Add(ID, nps);
	}

	private Color createNewPlayerColor(int ID)
	{
		Color newColor = Color.white;

		if(playerIDToPlayerColor.ContainsKey(ID)) {
			newColor = (Color)playerIDToPlayerColor[ID];
		}
		else {
			// Colours cycle by how many IDs already hold one, so with 3 colours the fourth new ID
			// gets index 0; playerColors must not be empty or the modulo throws. A known ID keeps
			// its earlier colour.
			newColor = playerColors[playerIDToPlayerColor.Count % playerColors.Length];
			
			playerIDToPlayerColor.Add(ID, newColor);
		}

		return newColor;
	}

	private GameObject createNewPlayerArrow()
	{
		GameObject newArrow = Instantiate(arrowPrefab);
		// Parenting to the arrow canvas lays the arrow out as part of that UI.
		newArrow.transform.SetParent(arrowCanvas.transform);
		
		return newArrow;
	}

	private GameObject createNewRemotePlayer()
	{
		// The clone of the local player loses its control script and colliders and becomes
		// kinematic, so only its handler moves it and it cannot collide.
		GameObject newPlayer = Instantiate(player);
		Destroy(newPlayer.GetComponent<BotControlScript>());
		Destroy(newPlayer.GetComponent<CircleCollider2D>());
		Destroy(newPlayer.GetComponent<BoxCollider2D>());
		newPlayer.GetComponent<Rigidbody2D>().isKinematic = true;
		return newPlayer;
	}

	private NetworkPlayerSyncHandler getNetworkPlayerSyncHandler(int ID)
	{
		if (positionSyncHandlers.ContainsKey(ID))
		{
			return (NetworkPlayerSyncHandler) positionSyncHandlers[ID];
		}
		return null;
	}

	/// <summary>
	/// Returns null when no other player in the room has this ID.
	/// </summary>
	private PhotonPlayer getPhotonPlayerForID(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.otherPlayers)
		{
			if (p.ID == ID)
			{
				return p;
			}
		}
		return null;
	}
		
	/// <summary>
	/// Announces our state, then registers a handler for each player already in the room;
	/// multiplayerGame is set only if at least one is present.
	/// </summary>
	void OnJoinedRoom()
	{
		notifyAllPlayers();
		foreach (PhotonPlayer p in PhotonNetwork.otherPlayers) {
			addNetworkPlayerSyncHandler(p.ID);
			multiplayerGame = true;
		}
	}
		
	void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
	{
		notifyAllPlayers();
		addNetworkPlayerSyncHandler(otherPlayer.ID);
		multiplayerGame = true;
		this.messageVIewer.showMessage(otherPlayer.name + " connected.");
	}

	/// <summary>
	/// Queue bots get a handler under a generated ID, but unlike level bots they do not mark the
	/// game as multiplayer.
	/// </summary>
	public void addQueueBot(BotData botData, float queueBotCreationTime)
	{
		int id = generateNewBotPlayerId();
		GameObject remotePlayer = createNewRemotePlayer();
		GameObject newArrow = createNewPlayerArrow();
		Color newColor = createNewPlayerColor(id);
		NetworkPlayerSyncHandler nps = new NetworkPlayerSyncHandlerQueueBot(remotePlayer, newArrow, newColor, botData, queueBotCreationTime);
		positionSyncHandlers.Add(id, nps);
	}

	public void addLevelBot(BotData botData)
	{
		int id = generateNewBotPlayerId();
		GameObject remotePlayer = createNewRemotePlayer();
		GameObject newArrow = createNewPlayerArrow();
		Color newColor = createNewPlayerColor(id);
		NetworkPlayerSyncHandler nps = new NetworkPlayerSyncHandlerLevelBot(remotePlayer, newArrow, newColor, botData, timer, id, this);
		positionSyncHandlers.Add(id, nps);
		multiplayerGame = true;
	}

	public bool isMultiplayerGame()
	{
		return multiplayerGame;
	}

	/// <summary>
	/// Counts down from int.MaxValue to the first ID that has no colour yet; createNewPlayerColor
	/// then claims it, so successive bots get MaxValue, MaxValue-1 and so on.
	/// </summary>
	private int generateNewBotPlayerId()
	{
		int id = int.MaxValue;
		for(; playerIDToPlayerColor.ContainsKey(id) == true; id--) {}
		return id;
	}

	/// <summary>
	/// Refreshes the sync delay, re-sends our finish time if we have one along with our style, and
	/// keeps playerCount at the largest room size seen. With sendTwice set it recurses once with
	/// false, so everything goes out twice.
	/// </summary>
	private void notifyAllPlayers(bool sendTwice=true)
	{
		updateSyncDelay();

		if (knownFinishedPlayers.ContainsKey(PhotonNetwork.player.ID))
		{
			Pair<string, float> p = (Pair<string, float>) knownFinishedPlayers[PhotonNetwork.player.ID];
			sendIFinishedMessage(p.Second);
		}

		sendApplyMyStyleMessage();
		if (PhotonNetwork.room != null && playerCount < PhotonNetwork.room.playerCount) {
			playerCount = PhotonNetwork.room.playerCount;
		}
		if (sendTwice)
		{
			// Send two times in order to wait for speical scenarios similar to when all players (maybe more then one) drop out.
			notifyAllPlayers(false);
		}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		updateSyncDelay();
		removePlayer(otherPlayer.ID, otherPlayer.name);
	}

	public void removePlayer(int id, string name)
	{
		// The Hashtable indexer yields null for a missing key, so unknown IDs are ignored.
		NetworkPlayerSyncHandler nps = (NetworkPlayerSyncHandler) positionSyncHandlers[id];
		if (nps != null)
		{
			Destroy(nps.getRemotePlayer());
			Destroy(nps.getArrow());
			positionSyncHandlers.Remove(id);
		}
	}

	/// <summary>
	/// Queues the route for upload with the level info, then checks the daily placing.
	/// </summary>
	public void exitRaceTriggered(LevelInformation li)
	{
		RunRouteUploader.addRunRoute(runRoute, li);
		initiateCheckForDaily();
	}

	public void profideRunRouteForUpload()
	{
		RunRouteUploader.addRunRoute(runRoute, null);
	}

	private void initiateCheckForDaily()
	{
		// Skipped unless we finished and at least one other player or level bot took part.
		if(runRoute.finishTime == 0 || !multiplayerGame)
		{
			return;
		}
		// Place is 1 plus the number of finishers with a strictly lower time, so our own entry
		// never counts. Times 25, 30 (ours) and 40 give place 2, and a tie does not lower the
		// place.
		int place = 1;
		foreach(int entryID in knownFinishedPlayers.Keys) {
			Pair<string, float> entry = (Pair<string, float>) knownFinishedPlayers[entryID];
			if (entry.Second < runRoute.finishTime)
			{
				place++;
			}
		}
		
		DailyManager.checkForOnlineDaily(place, playerCount);

	}

	private void updateScoreBoard()
	{
		if(!multiplayerGame)
		{
			return;
		}
		if(!knownFinishedPlayers.ContainsKey(PhotonNetwork.player.ID))
		{
			return;
		}
		// Fills the score rows in order of finish time by picking the fastest ID not yet shown
		// each time; rows left over once all finishers are placed are hidden. Reached only after
		// the local player has finished.
		ArrayList shownIDs = new ArrayList();
		Transform[] scoreRows = UnityTools.Find(scoreBoard.transform, "scoreRow");
		for(int i = 0; i < scoreRows.Length; i++)
		{
			UnityEngine.UI.Text playerNameText = scoreRows[i].Find("PlayerName").GetComponent<UnityEngine.UI.Text>();
			UnityEngine.UI.Text timeText = scoreRows[i].Find("Time").GetComponent<UnityEngine.UI.Text>();
			UnityEngine.UI.Text placeText = scoreRows[i].Find("Place").GetComponent<UnityEngine.UI.Text>();

			int nextID = -1;
			float nextScore = float.MaxValue;
			Pair<string, float> nextEntry;
			foreach(int entryID in knownFinishedPlayers.Keys) {
				if (shownIDs.Contains(entryID))
				{
					continue;
				}
				nextEntry = (Pair<string, float>) knownFinishedPlayers[entryID];
				if (nextEntry.Second < nextScore)
				{
					nextScore = nextEntry.Second;
					nextID = entryID;
				}
			}
			
			// No unshown finisher is left for this row.
			if (nextScore == float.MaxValue)
			{
				scoreRows[i].gameObject.SetActive(false);
			}
			else
			{
				nextEntry = (Pair<string, float>) knownFinishedPlayers[nextID];
				playerNameText.text = nextEntry.First;
				timeText.text = GuiHelper.toNiceTimeString(nextEntry.Second, true);
				if (PhotonNetwork.player.ID == nextID)
				{
					// Highlights our own row; other rows keep whatever colour they had.
					placeText.color = timeText.color = playerNameText.color = myScoreColor;
				}
				shownIDs.Add(nextID);
				scoreRows[i].gameObject.SetActive(true);
			}
		}
		
		scoreBoard.SetActive(true);
		
	}
}
