/*
 * Describes one level: its names, gold and silver time thresholds, required stars, network queue
 * counts and a best time kept in PlayerPrefs. The constructor loads the stored best time and
 * registers the instance with the given LevelPack, marking it as the first level if the pack was
 * empty. getStarsForTime rates a time against the thresholds, and setNewBestTimeIfNeeded saves
 * improvements. The unlocked state is cached and changes only when updatIsUnlockedCache asks
 * LevelManager.
 */
using UnityEngine;

public class LevelInformation
{

		private string shownName;
		private string sceneName;
		private string storageIdentifier;
		private float bestTime;
		private float silverTime;
		private float goldTime;
		private int numOfRequiredStars;
		private const string storagePrefix="li_";
		/// <summary>
		/// Sentinel for "no time recorded"; also the PlayerPrefs fallback and the default argument
		/// of getStarsForTime.
		/// </summary>
		public const float NO_BEST_TIME=float.MaxValue;
		public int queuedPlayers;
		public int queuedMaxPlayers;
		private LevelPack levelpack;
		private bool firstLevel;
		private int permanentLevelId;
		private string version;
		public const string queueVersion="1.0";
		private bool isUnlockedCache;

		public LevelInformation (string version, int permanentLevelId, LevelPack levelpack, string storageIdentifier, string shownName, string sceneName, float silverTime, float goldTime, int numOfRequiredStars)
		{
				this.storageIdentifier = storageIdentifier;
				this.shownName = shownName;
				this.sceneName = sceneName;
				this.silverTime = silverTime;
				this.goldTime = goldTime;
				this.numOfRequiredStars = numOfRequiredStars;
				this.permanentLevelId = permanentLevelId;
				this.version = version;
				this.queuedPlayers = 0;
				this.queuedMaxPlayers = 10;
				// The key is "li_" plus the storage identifier; a level that was never finished
				// reads back NO_BEST_TIME.
				this.bestTime = PlayerPrefs.GetFloat (storagePrefix+storageIdentifier, NO_BEST_TIME);
				this.levelpack = levelpack;
				// Must run before addLevelInformation, or the pack would never be empty at this
				// point.
				this.firstLevel=levelpack.getLevelInformations().Length==0;
				levelpack.addLevelInformation (this);
		}
		
		public string getVersion(){
				return version;
		}

		public int getPermaLevelId ()
		{
				return this.permanentLevelId;
		}

		public float getTimeForStars(int stars){
				switch (stars) {
						case 3:
								return goldTime;
						case 2:
								return silverTime;
					default:
							// Any star count other than 2 or 3 gives 0.
							return 0;
				}
		}
	
		/// <summary>
		/// With gold 30 and silver 45, a time of 28 gives 3 stars, 40 gives 2 and 50 gives 1; with
		/// no argument it rates the stored best time, or returns 0 if there is none.
		/// </summary>
		public int getStarsForTime(float time=NO_BEST_TIME){
				if(time==NO_BEST_TIME){
						time=bestTime;
				}
				
				if(time==NO_BEST_TIME){
						return 0;
				}else if(time<=goldTime){
						return 3;
				}else if(time<=silverTime){
						return 2;
				}
				return 1; 
		}
	
		public bool isFirstLevel(){
				return firstLevel;
		}
	
		public LevelPack getLevelpack(){
				return levelpack;
		}
	
		public Sprite getLevelChooserImage(){
				return levelpack.getShopImage ();
		} 
	
		public int getNumOfRequiredStars(){
				return numOfRequiredStars;
		}

		public string getShownName ()
		{
				return shownName; 
		}

		public string getSceneName ()
		{
				return sceneName;
		}

		public float getBestTime ()
		{
				return bestTime;
		}

		public string getStorageIdentifier ()
		{
				return storageIdentifier;
		}

		public bool setNewBestTimeIfNeeded (float time)
		{
				// An equal time counts as a new best and is written again.
				if (time > bestTime) {
						return false;
				}
				// On first launch the new-best event is skipped, but the time is still stored.
				if(!FirstLaunch.isFirstLaunch()){
						GameEventManager.getInstance().addGameEvent(new NewBestTime(time,this));
				}
				bestTime = time;
				PlayerPrefs.SetFloat (storagePrefix+storageIdentifier, bestTime);
				return true;
		}
		
		public void updatIsUnlockedCache(){
				isUnlockedCache= LevelManager.getInstance().isLevelUnlocked(shownName);
		}
	
		public bool isUnlocked(){
				return isUnlockedCache;
		}
}
