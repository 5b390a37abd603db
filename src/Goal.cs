/*
 * Ends the race when the player enters the goal trigger. It stops the Timer, swaps the end-of-race
 * buttons, shows the finish time and a one- to three-star message, and reports the time over the
 * network. Start instantiates the time display and finds the network sync object, the player's
 * finish particles and the sound manager, all of which OnRaceComplete relies on. Update keeps the
 * time and star messages at the screen centre while the camera moves.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{

	public Timer timer;
	public GameObject restartButton;
	public GameObject queueAgainButton;
	public GameObject backButton;

	private GameObject levelOverPlayerParticel;

	private EffectManager timeToGoal;
	private Vector3 timeToGoalPosition;

	private NetworkPlayerSync networkPlayerSync;
	public GoalPrefabs goalprefabs;
	private EffectManager goalMessage;

	private GeneralSoundManager gsm;
	/// <summary>
	/// Makes OnRaceComplete run once even if the player enters the trigger again.
	/// </summary>
	private bool OnRaceCompleteCalled=false;

	void Start ()
	{
			timeToGoal=Instantiate (goalprefabs.timeToGoalPrefab);
			timeToGoalPosition = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 100);
			networkPlayerSync = GameObject.Find ("NetworkPlayerSync").GetComponent<NetworkPlayerSync>();
			levelOverPlayerParticel=GameObject.FindWithTag ("Player").transform.Find ("LevelOverplayerParticel").gameObject;
			gsm=FindObjectOfType<GeneralSoundManager>();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
			if (other.tag != "Player") { 
					return;
			}
			OnRaceComplete ();
	}

	void OnRaceComplete(){
			if(OnRaceCompleteCalled){
					return;
			}
			gsm.playSound(GeneralSoundManager.SoundClip.CHEERS);
			OnRaceCompleteCalled=true;
		
			// Timer.OnRaceComplete also stores any new best time and runs the daily checks before
			// returning the time.
			var timepassed=timer.OnRaceComplete ();
			restartButton.gameObject.SetActive(false);
			if(networkPlayerSync.isMultiplayerGame()){
					queueAgainButton.gameObject.SetActive(true);
			}
			goalprefabs.startAtGoal.animateStart=true;
			backButton.gameObject.SetActive(true); 	
			// Turns confirmation off so the back button leaves at once after finishing.
			backButton.GetComponentInChildren<BackToMenu> ().confirmation = false;	
			// Called directly so the time message is placed before its animation starts, rather
			// than a frame later.
			Update(); // reposition goal messages with camera.
			timeToGoal.Text=GuiHelper.toNiceTimeString(timepassed,true);
			timeToGoal.PlayAnimation (0.75f);
  
			levelOverPlayerParticel.SetActive(true);
			networkPlayerSync.sendIFinishedMessage(timepassed);
			//calculate Stars
			LevelInformation levelInformation=LevelManager.getInstance().getLevelInformationBySceneName(Application.loadedLevelName);
			// getStarsForTime returns 0 only when both the passed time and the stored best are
			// NO_BEST_TIME; any other time gives 1 to 3.
			int stars= levelInformation.getStarsForTime(timepassed);
			if(stars==1){
					goalMessage=Instantiate(goalprefabs.goal1StarPrefab);
					goalprefabs.goal1Star.SetActive(true);
			} else if(stars==2){
				 goalMessage=Instantiate(goalprefabs.goal2StarPrefab);
				 goalprefabs.goal2Star.SetActive(true);
			} else if(stars==3){
				 goalMessage=Instantiate(goalprefabs.goal3StarPrefab);
				 goalprefabs.goal3Star.SetActive(true);
			} else {
				throw new UnityException("Invalid number of stars returned!");
			}
			goalMessage.PlayAnimation(0f);
			goalprefabs.stars.animateStart=true;
	}

	void Update ()
	{	
			// The screen-centre point has z 100, so ScreenToWorldPoint places the message 100
			// units in front of the camera.
			timeToGoal.transform.position = Camera.main.ScreenToWorldPoint (timeToGoalPosition);
			if(goalMessage!=null){
					goalMessage.transform.position=timeToGoal.transform.position;
			}
	}

}
