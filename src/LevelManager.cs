using System.Collections.Generic;

/// <summary>
/// Holds every level pack and level as plain data. The levels' best times come from PlayerPrefs,
/// so reload() after PlayerPrefs were cleared starts again from empty progress.
/// </summary>
public class LevelManager
{
		private static LevelManager instance;

		private const string levelVersion = "1.0";
		private const int levelsPerPack = 5;

		private LevelPack[] levelPacks;
		private LevelInformation[] levelInformations;
		private float levelStartTimeForNetworkGame;

		public static LevelManager getInstance ()
		{
				if (instance == null) {
						new LevelManager ();
				}
				return instance;
		}

		/// <summary>
		/// Throws the current packs and levels away and builds them again from scratch, in the same
		/// instance, so scripts that keep it see the new state.
		/// </summary>
		public static void reload ()
		{
				getInstance ().load ();
		}

		private LevelManager ()
		{
				// Set first: the unlock update below (and the store set-up it may start) asks
				// getInstance() again while this constructor still runs.
				instance = this;
				load ();
		}

		private void load ()
		{
				levelPacks = new LevelPack[] {
						new LevelPack ("Tutorial", "level_pack_tutorial"),
						new LevelPack ("City", "level_pack_city"),
						new LevelPack ("Forest", "level_pack_forest"),
						new LevelPack ("Desert", "level_pack_desert")
				};

				List<LevelInformation> all = new List<LevelInformation> ();
				addLevels (all, levelPacks [0], 1, "Tutorial", "Tutorial ", new int[] { 0, 1, 3, 5, 8 });
				addLevels (all, levelPacks [1], 11, "City", "City ", new int[] { 10, 12, 14, 16, 18 });
				addLevels (all, levelPacks [2], 21, "Forest", "Forest ", new int[] { 20, 22, 24, 26, 28 });
				addLevels (all, levelPacks [3], 31, "Desert", "Desert ", new int[] { 30, 32, 34, 36, 38 });
				levelInformations = all.ToArray ();

				updateStarsAndLevelInformationIsUnlockedCache ();
		}

		/// <summary>
		/// Level i of a pack (0-based) gets the perma id firstPermaId + i, gold 5 + 0.5 * i seconds
		/// and silver 3 seconds more. The LevelInformation constructor adds the level to its pack.
		/// </summary>
		private static void addLevels (List<LevelInformation> all, LevelPack pack, int firstPermaId, string scenePrefix, string shownPrefix, int[] requiredStars)
		{
				for (int i = 0; i < levelsPerPack; i++) {
						string sceneName = scenePrefix + (i + 1);
						float goldTime = 5f + 0.5f * i;
						float silverTime = goldTime + 3f;
						all.Add (new LevelInformation (levelVersion, firstPermaId + i, pack, sceneName, shownPrefix + (i + 1), sceneName, silverTime, goldTime, requiredStars [i]));
				}
		}

		public LevelPack[] getLevelPacks ()
		{
				return (LevelPack[])levelPacks.Clone ();
		}

		public LevelInformation[] getAllLevelInformations ()
		{
				return (LevelInformation[])levelInformations.Clone ();
		}

		public LevelInformation[] getAllUnlockedLevelInformations ()
		{
				List<LevelInformation> unlocked = new List<LevelInformation> ();
				foreach (LevelInformation li in levelInformations) {
						if (li.isUnlocked ()) {
								unlocked.Add (li);
						}
				}
				return unlocked.ToArray ();
		}

		public LevelInformation getLevelInformationBySceneName (string sceneName)
		{
				foreach (LevelInformation li in levelInformations) {
						if (li.getSceneName () == sceneName) {
								return li;
						}
				}
				return null;
		}

		public LevelInformation getLevelInformationByShownName (string shownName)
		{
				foreach (LevelInformation li in levelInformations) {
						if (li.getShownName () == shownName) {
								return li;
						}
				}
				return null;
		}

		public LevelInformation getLevelInformationWithPermaId (int permaId)
		{
				foreach (LevelInformation li in levelInformations) {
						if (li.getPermaLevelId () == permaId) {
								return li;
						}
				}
				return null;
		}

		/// <summary>
		/// Sum of the stars each level's best time earns.
		/// </summary>
		public int getNumberOfStars ()
		{
				int stars = 0;
				foreach (LevelInformation li in levelInformations) {
						stars += li.getStarsForTime ();
				}
				return stars;
		}

		/// <summary>
		/// A level is unlocked when its pack is bought and enough stars were earned.
		/// </summary>
		public bool isLevelUnlocked (string shownName)
		{
				LevelInformation li = getLevelInformationByShownName (shownName);
				if (li == null) {
						return false;
				}
				LevelPack pack = li.getLevelpack ();
				pack.updateBought ();
				return pack.isBought () && getNumberOfStars () >= li.getNumOfRequiredStars ();
		}

		public void updateStarsAndLevelInformationIsUnlockedCache ()
		{
				foreach (LevelPack pack in levelPacks) {
						pack.updateBought ();
				}
				foreach (LevelInformation li in levelInformations) {
						li.updatIsUnlockedCache ();
				}
		}

		public float getLevelStartTimeForNetworkGame ()
		{
				return levelStartTimeForNetworkGame;
		}

		public void setLevelStartTimeForNetworkGame (float levelStartTimeForNetworkGame)
		{
				this.levelStartTimeForNetworkGame = levelStartTimeForNetworkGame;
		}
}
