/*
 * At start, posts the device identifier to the game server and stores the returned number as
 * STORAGE_PLEDGE in shop storage. A download error is only logged.
 */
using UnityEngine;
using System.Collections;

public class PledgeUpdater : MonoBehaviour {

	void Start () {
		StartCoroutine(updatePledge());
	}
	
	private IEnumerator updatePledge() {
		WWWForm data = new WWWForm();
		data.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);

		WWW download = new WWW("https://game-server.example/racerunner/script_game/getPledge.php", data);
		yield return download;	
		
		if (string.IsNullOrEmpty(download.error)) {
			// int.Parse throws if the body is not a plain integer.
			int pledge = int.Parse(download.text);
			ShopHandler.set("STORAGE_PLEDGE", pledge);
		} else {
			Debug.Log("updatePledge: Error downloading: " + download.error );
		}		
	}
}
