/*
 * Reloads the current scene on click. The button is hidden on the first level until that level has
 * a best time, and otherwise shown only while not connected to Photon.
 */
using UnityEngine;
public class Restart:MonoBehaviour{
		public GameObject button;

		void Start(){
			LevelInformation levelInformation=LevelManager.getInstance().getAllLevelInformations()[0];
			if(levelInformation.getSceneName()==Application.loadedLevelName&&levelInformation.getBestTime()==LevelInformation.NO_BEST_TIME){
					button.gameObject.SetActive(false);
			} else {
					button.gameObject.SetActive(!PhotonNetwork.connected);
			}
		}

		private void OnClick(){
			Application.LoadLevel(Application.loadedLevel);
		}

}
