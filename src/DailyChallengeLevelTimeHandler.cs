/*
 * Queues finished level times and uploads them one at a time to the challenge server. addLevelTime
 * can be called from anywhere and appends to a static queue. The coroutine started in Start checks
 * that queue every second, fetches a fresh nonce, signs the oldest entry with a SHA-512 hash and
 * removes it only after a successful upload, so failed entries are retried in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DailyChallengeLevelTimeHandler : MonoBehaviour 
{
	private const int uploadDelay = 1;

    public MessageViewer mv;

    /// <summary>
    /// Holds Pair&lt;LevelInformation, Pair&lt;time, multiplayer&gt;&gt; entries, oldest first;
    /// being static, entries added before this component starts are kept.
    /// </summary>
    private static ArrayList levelTimeEntries=null;

    private string nonce;

	
	void Start () 
	{
		if(levelTimeEntries == null)
		{
			levelTimeEntries = new ArrayList();
		}
		StartCoroutine(uploadLevelTimes());
	}
	
	public static void addLevelTime(LevelInformation li, float time, bool multiplayer)
	{
		if(levelTimeEntries == null)
		{
			levelTimeEntries = new ArrayList();
		}
		levelTimeEntries.Add(new Pair<LevelInformation,Pair<float,bool>>(li,new Pair<float,bool>(time,multiplayer)));
	}
	
	
	IEnumerator uploadLevelTimes()
	{
		while(true)
		{
			if(levelTimeEntries.Count != 0)
			{
				yield return StartCoroutine(retrieveNonce());
				// continue jumps back to the loop top without the wait, so after a failed nonce
				// request the next attempt starts right away.
				if(nonce == null) continue;


				Pair<LevelInformation, Pair<float,bool>> entry = ((Pair<LevelInformation, Pair<float,bool>>)levelTimeEntries[0]);

                LevelInformation li = entry.First;
				float time = entry.Second.First;
				bool multiplayer = entry.Second.Second;
				
				WWWForm data = generateSignedUploadTimeData(li, time, multiplayer);
			
				WWW w = new WWW("https://game-server.example/racerunner/script_game/uploadLevelTimes.php", data);
				yield return w;
				
				if(string.IsNullOrEmpty(w.error))
				{
					// On error the entry stays at the head and is retried after the delay with a
					// new nonce.
					levelTimeEntries.RemoveAt(0);
				}
			}
			yield return new WaitForSeconds(uploadDelay);
		}
	}

	IEnumerator retrieveNonce()
	{
		WWWForm form = new WWWForm();
		form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("type", "timeupload");
		
		WWW w = new WWW("https://game-server.example/racerunner/script_game/retrieveNonce.php", form);
		yield return w;
		
		if(!string.IsNullOrEmpty(w.error))
		{
			nonce = null;
		}
		else
		{
			nonce = w.text;
		}
	}


	private WWWForm generateSignedUploadTimeData (LevelInformation li, float time, bool multiplayer)
	{
		WWWForm form = new WWWForm();
		
		string level = li.getPermaLevelId() + "";
		string timeRaceString = time.ToString(System.Globalization.CultureInfo.InvariantCulture);
		string multiplayerString = (multiplayer ? "1" : "0");
		string playerName = PhotonNetwork.playerName;
		string deviceId = SystemInfo.deviceUniqueIdentifier; 
		
		form.AddField("level", level);
		form.AddField("time", timeRaceString);
		form.AddField("multi", multiplayerString);
		form.AddField("name", playerName);
		form.AddField("deviceid", deviceId);
		// The signature hashes the fields in exactly this order plus the client secret and the
		// nonce, so changing any field's order or text format changes the hash.
		form.AddField("sign", Hash.sha512(level + timeRaceString + multiplayerString + playerName + deviceId + NetworkConfig.CLIENT_SECRET + nonce));
		
		return form;
	}
}
