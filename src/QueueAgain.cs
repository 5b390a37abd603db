/*
 * Hidden at start, this button records in QueueAgainStorage that queue-again was chosen, then
 * leaves the race through BackToMenu's shared exit, so the menu can start the same kind of game
 * again.
 */
using UnityEngine;
public class QueueAgain:MonoBehaviour{

		public GameObject button;
		private SceneChanger sceneChanger;
	
		void Start(){
			this.button.gameObject.SetActive(false);
			this.sceneChanger=FindObjectOfType<SceneChanger>();
		}
	
		public void OnClick(){
			QueueAgainStorage.queueAgainUsed();
			goBackToMenu();
		}
	
		private void goBackToMenu(){
			NetworkPlayerSync networkPlayerSync=FindObjectOfType<NetworkPlayerSync>();
			Debug.Log("networkPlayerSync: "+networkPlayerSync);
			Debug.Log("sceneChanger: "+sceneChanger);
			BackToMenu.goBackToMenu(networkPlayerSync,sceneChanger);
		}
}
