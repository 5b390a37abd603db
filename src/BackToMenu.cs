/*
 * Returns the player from a race to the menu, optionally after a yes/no dialog drawn in OnGUI.
 * Start hides the button only when the loaded scene is the first level and that level has no
 * stored best time. OnClick either raises the dialog flag or leaves at once. The static
 * goBackToMenu, which other scripts also call, tells the network sync object about the exit before
 * changing to the "Menu" scene.
 */
using UnityEngine;
public class BackToMenu:MonoBehaviour{

		private bool dialogActive;
		public GameObject button;
		public SceneChanger sceneChanger;
		/// <summary>
		/// When true, OnClick only opens the dialog; Goal clears this after a finish, so the button
		/// then leaves straight away.
		/// </summary>
		public bool confirmation=true;

		void Start(){
			LevelInformation levelInformation=LevelManager.getInstance().getAllLevelInformations()[0];
			if(levelInformation.getSceneName()==Application.loadedLevelName&&levelInformation.getBestTime()==LevelInformation.NO_BEST_TIME){
					button.gameObject.SetActive(false);
			} else {
					button.gameObject.SetActive(true);
			}
		} 

		public void OnClick(){
				if(this.confirmation){
						dialogActive=true;
				} else {
						this.goBackToMenu();
				}
		}
		
		public static void goBackToMenu(NetworkPlayerSync networkPlayerSync,SceneChanger sceneChanger){
				if(networkPlayerSync==null){
						Debug.LogError("networkPlayerSync not found in scene "+Application.loadedLevelName);
				}else {
						LevelInformation li=LevelManager.getInstance().getLevelInformationBySceneName(Application.loadedLevelName);
						networkPlayerSync.exitRaceTriggered(li);
				}
				// Runs even when networkPlayerSync is null, so a missing sync object is logged but
				// does not stop the player leaving.
				sceneChanger.changeScene ("Menu");
		}
	
		private void goBackToMenu(){
				NetworkPlayerSync networkPlayerSync=FindObjectOfType<NetworkPlayerSync>();
				goBackToMenu(networkPlayerSync,this.sceneChanger);
		}
	
		private void OnGUI ()
		{
			if(dialogActive){
					var result = DialogBox.DrawYesNoDialog ("Do you really want to leave this race?");
						// NO_SELECTION keeps the dialog up for the next OnGUI pass; either answer
						// closes it.
						if(result!= DialogBox.Result.NO_SELECTION){
								this.dialogActive=false;
						}
						if(result == DialogBox.Result.YES_SELECTED){
								this.goBackToMenu();
					}
			}

		}
}
