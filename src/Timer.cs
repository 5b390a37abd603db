/*
 * Measures race time and shows it in a UI text every frame. OnRaceStart picks the clock: real time
 * since startup in multiplayer, scaled game time otherwise. getTimePassed, setTimePassed and
 * OnRaceComplete all read that same clock. While a multiplayer race has lost its room, Update
 * keeps trying to rejoin it. OnRaceComplete freezes the display, records the time for daily
 * challenges and the best time, and returns it.
 */
using UnityEngine.UI;
using UnityEngine;

public class Timer : MonoBehaviour
{
		/// <summary>
		/// Sentinel start time; before OnRaceStart, elapsed time reads 0 and OnRaceComplete returns
		/// -1.
		/// </summary>
		private const float NOT_STARTED = float.MaxValue;

		private CheckPointManager checkPointmanager;

		public Text timerText;

		private float startedTime=NOT_STARTED;
		private bool multiplayer;
		private string multiplayerRoomnameForReconnect=string.Empty;
		private float lastReconnectTry;
		private int reconnectTries=0;

		private bool updateTime=true;

		void Start ()
		{
				checkPointmanager = FindObjectOfType<CheckPointManager> ();
				if (checkPointmanager == null) {
						Debug.LogError ("No checkpoint manager found in scene!");	
				}
		}

		public void OnRaceStart (bool multiplayer)
		{
				this.multiplayer = multiplayer;
				if (multiplayer) {
						this.multiplayerRoomnameForReconnect=PhotonNetwork.room.name;
						startedTime = Time.realtimeSinceStartup;
				} else {
						startedTime = Time.time;
				}
		}

		void Update ()
		{
				if (updateTime) {
						timerText.text = GuiHelper.toNiceTimeString (getTimePassed (), true);
				}
				// Up to 40 tries, at least 3 seconds apart, reconnecting to Photon first if
				// disconnected; OnJoinedRoom resets the count.
				if (multiplayer && PhotonNetwork.room == null && reconnectTries < 40) {
						float now = Time.realtimeSinceStartup;
						if (lastReconnectTry + 3 < now) {
								Debug.Log ("Reconnect Try!");
								if (!PhotonNetwork.connected) {
										PhotonNetwork.ConnectUsingSettings ("0.1");
								}
								PhotonNetwork.JoinRoom (this.multiplayerRoomnameForReconnect);
								lastReconnectTry = now;
								reconnectTries++;
						} 
				}
		}

		void OnJoinedRoom ()
		{
				reconnectTries = 0;
		}

		public float OnRaceComplete ()
		{
			
				if(startedTime==NOT_STARTED){
						// -1 marks a race that never started; nothing is recorded.
						return -1;
				}
				updateTime=false;
				timerText.text =string.Empty;
				float time = getTimePassed ();
				LevelInformation levelInformation = LevelManager.getInstance ().getLevelInformationBySceneName (Application.loadedLevelName);
				DailyChallengeLevelTimeHandler.addLevelTime(levelInformation,time,multiplayer);
				
				// On first launch the daily checks are skipped, but the best time below is still
				// updated.
				if(!FirstLaunch.isFirstLaunch()){
						DailyManager.checkForLevelDaily (time, levelInformation);
						DailyManager.checkForLevelDailyNoDeath (checkPointmanager.getNumberOfDeath(), levelInformation);
				}
				
				levelInformation.setNewBestTimeIfNeeded (time);
				return time;
		}
			
		public float getTimePassed(){
				float now = multiplayer ? Time.realtimeSinceStartup : Time.time;
				if(startedTime==NOT_STARTED){
						return 0;
				}
				return now - startedTime;
		}

		public void setTimePassed(float t){
				if(startedTime==NOT_STARTED){
						return;
				}
				float now = multiplayer ? Time.realtimeSinceStartup : Time.time;
 	        // Moves the start so getTimePassed returns t at this moment; with now 100 and t 12 the
 	        // start becomes 88.
 	        startedTime=now-t;
		}
			
}
