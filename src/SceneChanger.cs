using UnityEngine;

/// <summary>
/// Every scene change goes through here so the unlock cache is fresh when the next scene starts.
/// </summary>
public class SceneChanger : MonoBehaviour
{
		public void changeScene (string sceneName)
		{
				// Newly earned stars and bought or given packs show as unlocked levels in the menu.
				LevelManager.getInstance ().updateStarsAndLevelInformationIsUnlockedCache ();
				Application.LoadLevel (sceneName);
		}
}
