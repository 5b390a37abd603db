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
			int buyer = int.Parse(download.text);
			ShopHandler.set("STORAGE_PLEDGE", buyer);
		} else {
			Debug.Log("updatePledge: Error downloading: " + download.error );
		}		
	}
}
