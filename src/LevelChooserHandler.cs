/*
 * Runs the level chooser for single-player and multi-player. showLevelChooser sets the mode,
 * notifies every registered LevelHandler and shows that mode's buttons. Tapped, quick-joined and
 * random levels all go through startLevel, which either loads the scene locally or, when tickets
 * remain, joins a Photon room for that map. A join may first connect and park the map name until
 * OnJoinedLobby. Lobby room list updates copy each map's queued and maximum players into its
 * LevelInformation before notifying the handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelChooserHandler : Photon.MonoBehaviour {

	public enum Mode {
		SOLO, ONLINE 
	}

	public GameObject canvas;
	public GameObject onlineTickets;
	public SceneChanger sceneChanger;
	public GameObject loadingScreen;
	public ShopViewHandler shopViewHandler;
	public UnityEngine.UI.Text header;

	public MessageViewer mv;

	public Sprite starImage0;
	public Sprite starImage1;
	public Sprite starImage2;
	public Sprite starImage3;

	public GameObject quickjoinButton;
	public GameObject randomButton;

	public DailyChallenegeHandler dailyChallengehandler;

	private Mode mode;
	private ArrayList levelHandler;

	/// <summary>
	/// Map name waiting for the lobby connection. It is non-null only between a connect request and
	/// either OnJoinedLobby or a connection failure.
	/// </summary>
	private string shownNameForAfterLobbyConnect = null;
	/// <summary>
	/// Room filter from the latest join attempt, extended and reused when the random join fails.
	/// </summary>
	private ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties;

	public void showLevelChooser(Mode mode) {
		this.mode = mode;
		if (mode == Mode.ONLINE && ShopHandler.getNum("STORAGE_FIRST_PLAYERS_CHECK_DONE") == 0) {
			StartCoroutine(checkForFirstPlayersReward());
		}
		header.text = (mode == Mode.ONLINE ? "MULTI-PLAYER" : "SINGLE-PLAYER");
		notifyModeUpdateToListeners();
		onlineTickets.SetActive(mode == Mode.ONLINE);
		quickjoinButton.SetActive(mode == Mode.ONLINE);
		randomButton.SetActive(mode == Mode.SOLO);
		canvas.SetActive(true);
	}

	/// <summary>
	/// A response body of exactly "1" sets the done flag, grants 500 single tickets and queues an
	/// UnderFirstPlayers event. An error or any other body leaves the flag clear, so the next
	/// online visit asks again.
	/// </summary>
	public IEnumerator checkForFirstPlayersReward() {
		if (ShopHandler.getNum("STORAGE_FIRST_PLAYERS_CHECK_DONE") == 0) {
			WWW download = new WWW("https://game-server.example/racerunner/script_game/isUnderFirstPlayers.php");
			yield return download;	

			if (!string.IsNullOrEmpty(download.error)) {
				Debug.Log("updateDailyChallengeScreen: Error downloading: " + download.error);
			} else {
				if (download.text.Equals("1")) {
					ShopHandler.give("STORAGE_FIRST_PLAYERS_CHECK_DONE", 1);
					ShopHandler.give("1_online_game_tickets", 500);
					GameEventManager.getInstance().addGameEvent(new UnderFirstPlayers());
				}
			}
		}
	}

	public Mode getMode() {
		return mode;
	}

	/// <summary>
	/// Disconnects from Photon unless the caller is moving into an online queue, so plainly closing
	/// the chooser drops any connection.
	/// </summary>
	public void hide(bool joinedOnlineQueue = false) {
		canvas.SetActive(false);
		if (! joinedOnlineQueue && PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
	}

	void Start () {
		hide();
		QueueAgainStorage.onMenuStart(this);
	}

	void Awake() {
		levelHandler = new ArrayList();
	}

	void Update () {
	}

	private void notifyModeUpdateToListeners() {
		foreach(LevelHandler lh in levelHandler) {
			lh.modeUpdate();
		}
	}

	private void notifyRoomlistUpdateToListeners() {
		foreach(LevelHandler lh in levelHandler) {
			lh.roomListUpdate();
		}
	}

	public void register(LevelHandler levelHandler) {
		if (! this.levelHandler.Contains(levelHandler)) {
			this.levelHandler.Add(levelHandler);
		}
	}

	public void randomRaceTouched() { 
		mode = Mode.ONLINE;//dirty hack
		mode = Mode.SOLO;
		QueueAgainStorage.randomButtonStart();
		startRandomRace();
	} 

	private void startRandomRace() {
		LevelInformation[] levelInfos = LevelManager.getInstance().getAllUnlockedLevelInformations();
		int randomLevelIndex = Random.Range(0, levelInfos.Length);
		startLevel(levelInfos[randomLevelIndex]);
	}

	/// <summary>
	/// forceOnline sends a level online even in solo mode, as LevelHandler does for daily challenge
	/// levels. Online play needs at least one ticket: 20 free plus bought tickets minus games
	/// started. So 25 started games with none bought leaves -5 and blocks the join.
	/// </summary>
	private void startLevel(LevelInformation levelInformation, bool forceOnline = false) {
		if (levelInformation.isUnlocked()) {
			if (isLocalMode(forceOnline)) {
				sceneChanger.changeScene(levelInformation.getSceneName());
				hide();
			} else {
				if (ShopHandler.getNumOfOnlineGameTickets() > 0) {
					joinOnlineGameForShownLevelName(levelInformation.getShownName());
					hide(true);	
					dailyChallengehandler.hideDailyChallengeScreen(true);
				} else {
					Debug.Log("Out of online tickets!! replace this info by an info layer + buy button");
				}
			}
		} else {
			Debug.Log("This level is not unlocked!");
		}
	}

	private bool isLocalMode(bool forceOnline) {
		return !forceOnline && mode == LevelChooserHandler.Mode.SOLO;
	}

	public void levelTapped(LevelInformation levelInformation, bool forceOnline = false) {
		QueueAgainStorage.gameButtonStart(levelInformation, isLocalMode(forceOnline));
		startLevel(levelInformation, forceOnline);
	}

	public void quickJoinTouched() {
		mode = Mode.ONLINE;
		QueueAgainStorage.quickJoinButtonStart();
		LevelInformation[] levelInfos = LevelManager.getInstance().getAllUnlockedLevelInformations();
		// Picks the first unlocked level with the most queued players, counted from the last room
		// list update. If every level shows zero, none is chosen and a random level starts online
		// instead.
		int highesQueuedPlayers = 0;
		LevelInformation highestQueuedInfo = null;

		foreach(LevelInformation li in levelInfos) {
			if (li.queuedPlayers > highesQueuedPlayers) {
				highesQueuedPlayers = li.queuedPlayers;
				highestQueuedInfo = li;
			}
		}
		
		if (highestQueuedInfo != null) {
			startLevel(highestQueuedInfo);
		} else {
			startRandomRace();
		}
	}

	/// <summary>
	/// Photon calls this when the lobby room list changes. For each level, the first room whose MAP
	/// equals the level's shown name supplies the counts, bots included: 3 players and 2 bots give
	/// 5 queued. Without a match, the level shows 0 queued of 10.
	/// </summary>
	private void OnReceivedRoomListUpdate() {
		Debug.Log("room up!!");
		RoomInfo[] allLobbyRooms = PhotonNetwork.GetRoomList();
		foreach(LevelInformation levelInformation in LevelManager.getInstance().getAllLevelInformations()) {
			RoomInfo ri = null;
			foreach(RoomInfo cri in allLobbyRooms) {
				if (cri.customProperties.ContainsKey("MAP") && 
				    ((string)cri.customProperties["MAP"]) == levelInformation.getShownName()) {
					ri = cri;
					break;
				}
			}
			if (ri == null) {
				levelInformation.queuedPlayers = 0;
				levelInformation.queuedMaxPlayers = 10;
			} else {
				int numOfBots = (int) ri.customProperties["NUM_BOTS"];
				levelInformation.queuedPlayers = ri.playerCount + numOfBots;
				levelInformation.queuedMaxPlayers = (int) ri.customProperties["MAX_PLAYER"];
			}
		}

		notifyRoomlistUpdateToListeners();
	}

	/// <summary>
	/// Clears the parked name before joining so a later lobby join doesn't repeat it.
	/// </summary>
	public virtual void OnJoinedLobby() {
		if (shownNameForAfterLobbyConnect != null) {
			string sn = shownNameForAfterLobbyConnect;
			shownNameForAfterLobbyConnect = null;
			joinOnlineGameForShownLevelNameWithinLobby(sn);
		}
	}

	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) {
		shownNameForAfterLobbyConnect = null;
		loadingScreen.SetActive(false);
	}

	private void joinOnlineGameForShownLevelNameWithinLobby(string shownName) {
		loadingScreen.SetActive(true);
		
		expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
		expectedCustomRoomProperties.Add("MAP", shownName);
		// Looks for a room with a matching MAP and a player limit of 10. If none is found, Photon
		// calls OnPhotonRandomJoinFailed.
		PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 10);
	}

	private void joinOnlineGameForShownLevelName(string shownName) {
		if (!PhotonNetwork.connected) {
			loadingScreen.SetActive(true);
			shownNameForAfterLobbyConnect = shownName;
			PhotonNetwork.ConnectUsingSettings("0.1");
		} else {
			joinOnlineGameForShownLevelNameWithinLobby(shownName);
		}
	}


	/// <summary>
	/// Creates an open, visible room under a new GUID carrying the map plus CREATION, MAX_PLAYER
	/// and NUM_BOTS. All four are listed for the lobby so other clients' room list updates can read
	/// them.
	/// </summary>
	void OnPhotonRandomJoinFailed() {

		RoomOptions ro = new RoomOptions();
		ro.isOpen = true;
		ro.isVisible = true;
		ro.maxPlayers = 10;
		expectedCustomRoomProperties.Add("CREATION", -1.0);
		expectedCustomRoomProperties.Add("MAX_PLAYER", 10);
		expectedCustomRoomProperties.Add("NUM_BOTS", 0);
		ro.customRoomProperties = expectedCustomRoomProperties;
		ro.customRoomPropertiesForLobby = new string[] {"MAP", "CREATION", "MAX_PLAYER", "NUM_BOTS"};
		PhotonNetwork.CreateRoom(System.Guid.NewGuid().ToString(), ro, TypedLobby.Default);
	}

	public void buyLevelPackTapped() {
		shopViewHandler.showLevelpackShopView();
	}
}
