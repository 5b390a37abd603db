/*
 * Tracks consecutive days with a played game in PlayerPrefs: the date of the last game, the
 * current streak and the longest streak. onGamePlayed updates them at most once per local day. The
 * static fields cache the stored counts, with -1 meaning not yet loaded.
 */
using System;
using UnityEngine;

public class DailyOnlineGameForXDaysSupport
{
    /// <summary>
    /// While -1, the getters read PlayerPrefs, defaulting to 0.
    /// </summary>
    private static int maxDays = -1;
    private static int currentDays = -1;

    private const string MAX_NUM_OF_GAMES_KEY = "max num of games asjsdg";
    private const string NUM_OF_GAMES_KEY = "num of games asjsdg";
    private const string LAST_GAME_KEY = "last game asjsdg";

    public DailyOnlineGameForXDaysSupport()
    {
    }

    public static void onGamePlayed()
    {
        string lastDateString = PlayerPrefs.GetString(LAST_GAME_KEY, string.Empty);
        // Dates are compared as DateTime.ToString text, so a second game on the same day changes
        // nothing.
        if (lastDateString == DateTime.Today.ToString())
        {
            return;
        } else if (lastDateString == DateTime.Today.AddDays(-1).ToString())
        {
            PlayerPrefs.SetString(LAST_GAME_KEY, DateTime.Today.ToString());
            // getCurrentDays loads the cache before the increment below. Example: stored streak 2
            // and a game yesterday save 3, and the maximum rises to 3 if it was lower.
            PlayerPrefs.SetInt(NUM_OF_GAMES_KEY, getCurrentDays() + 1);
            currentDays++;
            if (currentDays > getMaxDays())
            {
                PlayerPrefs.SetInt(MAX_NUM_OF_GAMES_KEY, currentDays);
                maxDays = currentDays;
            }
        } else
        {
            // A first game or a gap of more than one day starts a new streak of one day. Example:
            // three consecutive days give a count of 3.
            PlayerPrefs.SetString(LAST_GAME_KEY, DateTime.Today.ToString());
            PlayerPrefs.SetInt(NUM_OF_GAMES_KEY, 1);
            currentDays = 1;
            if (currentDays > getMaxDays())
            {
                PlayerPrefs.SetInt(MAX_NUM_OF_GAMES_KEY, currentDays);
                maxDays = currentDays;
            }
        }
    }

    public static int getMaxDays()
    {
        if (maxDays == -1)
        {
            maxDays = PlayerPrefs.GetInt(MAX_NUM_OF_GAMES_KEY, 0);
        }
        return maxDays;
    }

    public static int getCurrentDays()
    {
        if (currentDays == -1)
        {
            currentDays = PlayerPrefs.GetInt(NUM_OF_GAMES_KEY, 0);
        }
        return currentDays;
    }
}
