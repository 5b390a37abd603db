/*
 * Polls the challenge server and fills the ranking UI from its JSON reply: today's level, the
 * player's rank and time, the previous challenge's result, a top list and when the next challenge
 * starts. Start runs a single poll. showDailyChallengeScreen connects to Photon and keeps polling
 * every ten seconds until hideDailyChallengeScreen clears the flag, while a repeating one-second
 * call counts down to the next start. Results go into static fields, so other classes can read the
 * current challenge, the last achieved rank and the best rank ever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine.UI;

public class DailyChallenegeHandler : Photon.MonoBehaviour
{
    /// <summary>
    /// Seconds to wait between two polls of the challenge server.
    /// </summary>
    private const int DAILY_CHALLENGE_SCREEN_UPDATE_DELAY = 10;

    /// <summary>
    /// Unix time in seconds when the next challenge starts, taken from the reply's "next" field; 0
    /// until the first reply.
    /// </summary>
    private int nextChallengeStart = 0;

    private const string BEST_RANK_EVER_KEY = "bestrankeversdasdfs";
    private const string POS_ACHIEVED_INFO_SHOWN_KEY = "POS_ACHIEVED_INFO_SHOWN_KEY";
    /// <summary>
    /// Any real rank compares as better than it.
    /// </summary>
    public const int POS_ACHIEVED_NOT_SET = int.MaxValue;


    /// <summary>
    /// Static, so every instance shares these values, and the static getters can read them without
    /// a handler object.
    /// </summary>
    private static int bestRankEver = POS_ACHIEVED_NOT_SET;
    private static int dailyChallengePosAchieved = POS_ACHIEVED_NOT_SET;
    public GameObject dailyChallengeScreen;
    private bool autoUpdateChallengeScreen;
    public Text rank;
    public LevelHandler level;
    public Text ranklistPlaceAndName;
    public Text ranklistTime;
    public Text timeChallengeLeft;
    public Color yourTimeColor;
    public GameObject loadinglayer;
    public MessageViewer mv;
    private static LevelInformation currentChallenge;

    void Start()
    {
        autoUpdateChallengeScreen = false;
        ranklistTime.text = ranklistPlaceAndName.text = timeChallengeLeft.text = string.Empty;
        StartCoroutine(updateDailyChallengeScreen());
        InvokeRepeating("updateNextChallengeTime", 0, 1f);
    }

    void updateNextChallengeTime()
    {
        // Before the first reply nextChallengeStart is 0, so timeLeft is negative and "-" is
        // shown.
        int timeLeft = nextChallengeStart - getTimeStamp();
        if (timeLeft < 0)
        {
            timeChallengeLeft.text = "-";
        }
        else
        {
            timeChallengeLeft.text = GuiHelper.toNiceTimeString(timeLeft, false);
        }
    }

    int getTimeStamp()
    {
        // Seconds since the Unix epoch in UTC, so the result can be compared directly with
        // nextChallengeStart.
        System.DateTime then = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (int)(System.DateTime.UtcNow - then).TotalSeconds;
    }

    public void showDailyChallengeScreen()
    {
        dailyChallengeScreen.SetActive(true);
        loadinglayer.SetActive(true);

        PhotonNetwork.ConnectUsingSettings("0.1");

        // Setting the flag keeps the do-while loop below polling until hideDailyChallengeScreen
        // clears it.
        autoUpdateChallengeScreen = true;
        StartCoroutine(updateDailyChallengeScreen());
    }

    public void hideDailyChallengeScreen(bool joinedOnlineQueue=false)
    {
        autoUpdateChallengeScreen = false;
        dailyChallengeScreen.SetActive(false);
        
        // When the player is going on to the online queue, the Photon connection is kept;
        // otherwise it is dropped.
        if (!joinedOnlineQueue)
        {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
        }
    }

    public virtual void OnJoinedLobby()
    {
        loadinglayer.SetActive(false);
        Debug.Log("joined lobby!");
    }

    IEnumerator updateDailyChallengeScreen()
    {
		// A do-while runs the body once even when autoUpdateChallengeScreen is false, which is how
		// Start gets its single refresh.
		do{

		    WWWForm form = new WWWForm();
		    form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);

            WWW w = new WWW("https://game-server.example/racerunner/script_game/updateDailyChallengeScreen.php", form);
            yield return w;

            if(!string.IsNullOrEmpty(w.error))
            {
                // The player is told about a failed request only while the screen is open;
                // background polls only log it.
                if (dailyChallengeScreen.activeSelf)
                {
                    mv.showMessage("No connection to challenge server");
                }
                Debug.Log("updateDailyChallengeScreen: Error downloading: " + w.error);
            }
            else
            {
                JSONObject jobj = new JSONObject(w.text);

                float levelPermaId = (float)jobj.GetField("level").n;
                float rankPos = (float)jobj.GetField("rank").n;

                int oldRank = (int)jobj.GetField("oldRank").n;
                float oldTime = (float)jobj.GetField("oldTime").n;

                // Runs before nextChallengeStart is overwritten below, so it compares against the
                // previous reply's value. On the first reply that value is still 0, which
                // suppresses the rank event.
                updateLastRankAchieved(oldRank, oldTime);

                float rankTime = (float)jobj.GetField("time").n;
                
                JSONObject ranklist = jobj.GetField("ranklist");

                nextChallengeStart = (int)jobj.GetField("next").n;
                
                currentChallenge = LevelManager.getInstance().getLevelInformationWithPermaId((int)levelPermaId);

                // An unknown perma id still sets currentChallenge to null but leaves the level
                // display unchanged.
                if(currentChallenge != null)
                {
					level.updateFromDailyChallengeHandler(currentChallenge);
				}
				
				// A rank time of 0 is treated as no entry today and shows "-"; only a real entry
				// can improve the best rank.
				if(rankTime != 0)
				{
					rank.text = rankPos + " - " + GuiHelper.toNiceTimeString(rankTime, true);
                    updateBestRankEver((int)rankPos);
				}
				else
				{
					rank.text = "-";
				}
				
				// Cleared before rebuilding, so each poll replaces the list instead of appending
				// to it.
				ranklistTime.text = ranklistPlaceAndName.text = string.Empty;
				
				for(int i = 0; i < ranklist.Count; i++)
				{
					// Each entry carries c ("1" marks the local player), n (name) and t (time as
					// an invariant-culture number string).
					string currentPlayer = ranklist[i].GetField("c").str;
					string playerName = ranklist[i].GetField("n").str;
					string playerTime = ranklist[i].GetField("t").str;
	
					// Places are numbered by position in the array from 1, so the server's order
					// is taken as the ranking.
					string placeAndName = (i+1) + ". " + playerName;
					
					string timeString = GuiHelper.toNiceTimeString(float.Parse(playerTime, System.Globalization.CultureInfo.InvariantCulture), true);
					
					if(currentPlayer == "1")
					{
						placeAndName = "<color=\""+UnityTools.colorToHTML(yourTimeColor)+"\">" + placeAndName + "</color>";
						timeString = "<color=\""+UnityTools.colorToHTML(yourTimeColor)+"\">" + timeString + "</color>";
					}
					
					ranklistPlaceAndName.text += placeAndName + "\n";
					
					ranklistTime.text += timeString + "\n";
				}
            }
            yield return new WaitForSeconds(DAILY_CHALLENGE_SCREEN_UPDATE_DELAY);
		}while(autoUpdateChallengeScreen);
    }

    void updateLastRankAchieved(int rank, float time)
    {
        // A previous time of 0 means no previous result, so the rank is reset to the not-set
        // sentinel.
        if(time == 0)
        {
            dailyChallengePosAchieved = POS_ACHIEVED_NOT_SET;
        }
        else
        {
            dailyChallengePosAchieved = rank;
            // The stored value is the next-start timestamp for which the popup was last raised.
            // The rank event therefore fires once per challenge period, and PlayerPrefs keeps that
            // across restarts.
            if (nextChallengeStart != 0 && nextChallengeStart != PlayerPrefs.GetInt(POS_ACHIEVED_INFO_SHOWN_KEY, 0))
            {
                PlayerPrefs.SetInt(POS_ACHIEVED_INFO_SHOWN_KEY, nextChallengeStart);
                GameEventManager.getInstance().addGameEvent(new DailyChallengePosAchieved(rank));
            }
        }
    }

    public static int getRankAchieved()
    {
        return dailyChallengePosAchieved;
    }

    public static LevelInformation getCurrentChallenge()
    {
        return currentChallenge;
    }

    void updateBestRankEver(int rank)
    {
        int bre = getBestRankEver();
        // Lower numbers are better ranks; only an improvement is saved.
        if (bre > rank) 
        {
            PlayerPrefs.SetInt(BEST_RANK_EVER_KEY, rank);
            bestRankEver = rank;
        }
    }

    public static int getBestRankEver()
    {
        if (bestRankEver == POS_ACHIEVED_NOT_SET)
        {
            // Loaded lazily from PlayerPrefs. The default MaxValue-1 differs from the sentinel, so
            // an empty store is read only once, while any real rank still beats it.
            bestRankEver = PlayerPrefs.GetInt(BEST_RANK_EVER_KEY, POS_ACHIEVED_NOT_SET-1);
        }
        return bestRankEver;
    }
}
