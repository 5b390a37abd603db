/*
 * Runs the countdown before the race and then starts it: it hides the player cache, starts the
 * Timer and plays a "go" effect. In a Photon room the base time is the network level start on the
 * real-time clock; offline it is the scene start on game time. Two number effects take turns on
 * even and odd values, so one number does not reuse the effect of the number before it.
 */
using UnityEngine;

public class StartRace : MonoBehaviour
{

		public GameObject playerCache;
		public Timer timer;

		private float startTime;
		private bool countDown;

		public EffectManager countdownNumPrefab;
		public EffectManager countdownGoPrefab;

		private EffectManager countdownNumEven;
		private EffectManager countdownNumOdd;
		private EffectManager countdownGo;

		private Vector3 countdownPosition;
		private double timeLeft;
		private int previousTimeLeft;

		void Start ()
		{
				countDown = true;
				if (PhotonNetwork.room != null) {
						startTime = LevelManager.getInstance ().getLevelStartTimeForNetworkGame ();
						ShopHandler.increaseNumOfOnlineGamesStarted();
				} else {
						startTime = Time.time;
				}
				// The countdown ends six seconds after the base time.
				startTime += 6.0f;
				countdownNumEven = Instantiate (countdownNumPrefab);
				countdownNumOdd = Instantiate (countdownNumPrefab);
				countdownGo = Instantiate (countdownGoPrefab);
				countdownPosition = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 1);
				updateTimLeft (); 	
				// Seeds the change check with the starting number, so Update shows a number only
				// once it differs from this one.
				previousTimeLeft = (int)timeLeft - 1;
		}

		void OnRaceStart ()
		{
				countDown = false;
				playerCache.SetActive (false);
				timer.OnRaceStart (PhotonNetwork.room != null);
				// The "go" effect is placed once at race start and is not moved afterwards.
				countdownGo.transform.position = Camera.main.ScreenToWorldPoint (countdownPosition);
				countdownGo.PlayAnimation (0f);
		}

		void Update ()
		{	
				if (!countDown) {
						return;
				}
			
				updateTimLeft ();
				// Offline, 6.0 s left gives 5 and 4.3 s gives 3; under 2 s the value reaches 0 and
				// the race starts.
				int now = (int)timeLeft - 1;
				if (now <= 0) {
						countDown = false;
						OnRaceStart ();
						return;
				}
				var pos = Camera.main.ScreenToWorldPoint (countdownPosition);
				countdownNumEven.transform.position = pos;
				countdownNumOdd.transform.position = pos;
				if (now != previousTimeLeft) {
						previousTimeLeft = now;
						var eff = now % 2 == 0 ? countdownNumEven : countdownNumOdd;
						eff.Text = string.Empty + now;
						eff.PlayAnimation (0f);
				}
		}

		void updateTimLeft(){
				if (PhotonNetwork.room != null) {
						timeLeft = startTime - Time.realtimeSinceStartup;
				} else {
						timeLeft = startTime - Time.time;
				}
		}
}
