/*
 * Writes the daily challenge reward table into a UI text on Start, one line per rank, taken from
 * getInfoForRank, which DailyChallengePosAchieved also uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeInfo : MonoBehaviour {

    public Text text;

	void Start () {
        text.text = "Rewards are temporary (one day) and are distributed when the challenge ends";
        text.text += "\n";
        string[] information = getInfoForRank();
        for (int i = 0; i < information.Length; i++)
        {
            text.text += "\nRank " + (i + 1) + ": " + information[i];
        }
    }

    public static string[] getInfoForRank()
    {
        // Index i holds the reward for rank i+1; the array length is the number of ranks that earn
        // a reward.
        string[] information = new string[5];
        information[0] = "5 special character + All level packs";
        information[1] = "4 special character";
        information[2] = "3 special character";
        information[3] = "2 special character";
        information[4] = "1 special character";
        return information;
    }
	
	void Update () {
	
	}
}
