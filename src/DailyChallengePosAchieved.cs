/*
 * Builds the popup for the rank reached in the last daily challenge and picks its view style by
 * rank.
 */
using UnityEngine;

public class DailyChallengePosAchieved : GameEvent
{
    public DailyChallengePosAchieved(int pos)
    {
        string unlocked = string.Empty;
        string[] unlockedArr = DailyChallengeInfo.getInfoForRank();
        // Ranks 1-5 map to their reward text (rank 2 reads index 1) and get RANK_VERY_GOOD; other
        // ranks get RANK_GOOD up to 20, else RANK_BAD.
        if (pos - 1 < unlockedArr.Length) unlocked = unlockedArr[pos - 1];

        message = "You achieved <color=red>rank " + pos + "</color> in the last challenge";
        if (unlocked != string.Empty)
        {
            message += "\n\n" + unlocked + " unlocked during this challenge";
            viewStyle = ViewStyle.RANK_VERY_GOOD;
        }
        else if (pos <= 20)
        {
            viewStyle = ViewStyle.RANK_GOOD;
        }
        else
        {
            viewStyle = ViewStyle.RANK_BAD;
        }

    }
}
