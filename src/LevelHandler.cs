/*
 * Drives one level tile in the chooser, or the daily challenge tile when dailyChallengeLevel is
 * set. A normal tile finds its LevelInformation by its position among its siblings within the
 * level pack tile two levels up, and hides itself when the pack has no level there. The daily tile
 * waits for updateFromDailyChallengeHandler instead. init registers with the chooser and fills
 * names and times; Update keeps the lock overlays current and raises a one-time unlocked event.
 */
using UnityEngine;

public class LevelHandler : Photon.MonoBehaviour {

	public UnityEngine.UI.Text bestTime;
	public UnityEngine.UI.Image bestTimeImage;
	public UnityEngine.UI.Text requiredStars;
	public GameObject requiredStarsGameObject;
	public UnityEngine.UI.Text name;
	public UnityEngine.UI.Text timeFor2Star;
	public UnityEngine.UI.Text timeFor3Star;
	public UnityEngine.UI.Text queueSize;
	public GameObject lockedLayer;

	public bool dailyChallengeLevel;

	public LevelChooserHandler levelchooserHandler;

	private int index;
	private LevelInformation levelinformation;
	/// <summary>
	/// 0 means not yet read from PlayerPrefs, -1 means never shown, and 1 means shown; once it is
	/// 1, the lookup stops.
	/// </summary>
	private int unlockedShownCache = 0;

	void Awake() {	
		if (dailyChallengeLevel) {
			return;
		}
		// The sibling index picks the level from the pack, so the third child shows the pack's
		// third level.
		for(int i = 0; i < transform.parent.childCount; i++) {
			if (transform.parent.GetChild(i) == transform) {
				index = i;
				break;
			}
		}
	}

	public void updateFromDailyChallengeHandler(LevelInformation currentChallenge) {
		levelinformation = currentChallenge;
		init();
	}

	private void init() {
		if (!dailyChallengeLevel) {
			// Relies on the LevelChooserHandler sitting exactly six parents above this tile.
			levelchooserHandler = transform.parent.parent.parent.parent.parent.parent.GetComponent<LevelChooserHandler>();
		}
		levelchooserHandler.register(this);
		
		requiredStars.text = levelinformation.getNumOfRequiredStars().ToString();
		name.text = levelinformation.getShownName();
		timeFor2Star.text = GuiHelper.toNiceTimeString(levelinformation.getTimeForStars(2), true);
		timeFor3Star.text = GuiHelper.toNiceTimeString(levelinformation.getTimeForStars(3), true);
		bestTime.text = (levelinformation.getBestTime() == LevelInformation.NO_BEST_TIME ? string.Empty : GuiHelper.toNiceTimeString(levelinformation.getBestTime(), true));
		switch (levelinformation.getStarsForTime(LevelInformation.NO_BEST_TIME)) {
		case 3: bestTimeImage.sprite = levelchooserHandler.starImage3; break;
		case 2: bestTimeImage.sprite = levelchooserHandler.starImage2; break;
		case 1: bestTimeImage.sprite = levelchooserHandler.starImage1; break;
		default: bestTimeImage.sprite = levelchooserHandler.starImage0; break;
		}
		
		modeUpdate();		
	}
	
	void Start () {	
		if (dailyChallengeLevel) {
			return;
		}
		if (getThisLevelInformation() == null) {
			gameObject.SetActive(false);
			return;
		}

		init();
	}


	void Update () {
		if (levelinformation == null) {
			return;
		}
		
		lockedLayer.SetActive(!levelinformation.isUnlocked());
		requiredStarsGameObject.SetActive(LevelManager.getInstance().getNumberOfStars() < levelinformation.getNumOfRequiredStars());

		// The very first level overall never raises the event. The key joins pack name and shown
		// name, so a level already announced in an earlier session reads 1 and stays silent.
		if (unlockedShownCache != 1 && levelinformation.isUnlocked() && levelinformation != LevelManager.getInstance().getAllLevelInformations()[0]) {
			string key = "levelSHOWN_KEY_" + levelinformation.getLevelpack().getName() + levelinformation.getShownName();
			if (unlockedShownCache == 0) {
				unlockedShownCache = PlayerPrefs.GetInt(key, -1);
			}
			if (unlockedShownCache == -1) {
				unlockedShownCache = 1;
				PlayerPrefs.SetInt(key, unlockedShownCache);
				GameEventManager.getInstance().addGameEvent(new UnlockedLevel(levelinformation));
			}
		}
	}

	public void modeUpdate() {
		if (levelinformation == null) {
			Debug.LogError("THIS CAN NOT HAPPEN!");
		}
		// Daily challenge tiles always take the online path.
		if (dailyChallengeLevel || levelchooserHandler.getMode() == LevelChooserHandler.Mode.ONLINE) {
			roomListUpdate();
		} else {
			queueSize.text = string.Empty;
		}
	}

	public void roomListUpdate() {
		queueSize.text = string.Empty;
	}

	/// <summary>
	/// Returns null when the parent tile has no pack or this tile's index lies past the pack's
	/// levels. A found level is cached.
	/// </summary>
	public LevelInformation getThisLevelInformation() {
		if (levelinformation == null) {
			LevelPack lp = transform.parent.parent.GetComponent<LevelpackHandler>().getThisLevelPack();
			if (lp == null) {
				return null;
			}
			LevelInformation[] levelInformations = lp.getLevelInformations();
			if (index < levelInformations.Length) {
				levelinformation = levelInformations[index];
			}
		}
		return levelinformation;
	}

	public void startLevel() {
		// dailyChallengeLevel is passed as forceOnline, so the daily tile always starts online.
		levelchooserHandler.levelTapped(levelinformation, dailyChallengeLevel);
	}

	/// <summary>
	/// Missing stars are checked before pack ownership, so a level that is short on stars in an
	/// unbought pack reports the stars.
	/// </summary>
	public void unlockLevel() {
		if (LevelManager.getInstance().getNumberOfStars() < levelinformation.getNumOfRequiredStars()) {
			levelchooserHandler.mv.showMessage(levelinformation.getNumOfRequiredStars() + " stars required");
		} else if (!levelinformation.getLevelpack().isBought()) {
			levelchooserHandler.mv.showMessage("buy " + levelinformation.getLevelpack().getName() + " level pack");		
			levelchooserHandler.buyLevelPackTapped();
		} else {
			Debug.Log("THIS SHOULD NOT HAPPEN!!");
		}
	}
}
