/*
 * Runs three daily quests whose state lives in PlayerPrefs: reach a star goal on a daily level,
 * finish another daily level without dying, and win five multiplayer games. Each day's levels are
 * drawn at random from the unlocked ones on first access and stored with the date. The check
 * methods run after a race, grant tickets through ShopHandler and queue a DailyCompleted event,
 * while the get methods build the text and achieved flag that DailyVisualizer shows. Days are
 * compared as the local date's ToString() text.
 */
using UnityEngine;

public class DailyManager
{
    private const int numberOfMultiplayerTicketsForLevelDaily = 1;
    private const int numberOfMultiplayerTicketsForLevelDailyNoDeath = 1;
    private const int numberOfMultiplayerTicketsForOnlineDaily = 3;
    private const int numberOfMultiplayerGamesForOnlineDaily = 5;

    private const string KEY_DAILY_LEVEL = "duäjof34itasfasfasdg3waibgpui3hgq3gp";
    private const string KEY_DAILY_LEVEL_SET = "agagm34äwhjasfgm43ehn43eäqlkndög";
    private const string KEY_LAST_ACHIEVED_LEVEL_DAILY = "gasgdgasfgagh34zh3eh34gh4jnhaj";
    private const string KEY_DAILY_LEVEL_NO_DEATH = "duäjofagfasg34itasfasfasdg3waibgpui3hgq3gp";
    private const string KEY_DAILY_LEVEL_SET_NO_DEATH = "agagasgasfdm34äwhjasfgm43ehn43eäqlkndög";
    private const string KEY_LAST_ACHIEVED_LEVEL_DAILY_NO_DEATH = "gasgdgagasgasfgagh34zh3eh34gh4jnhaj";
    private const string KEY_LAST_MULTIPLAYER_ENTRY_DATE = "4g3q4asdgasp3gnönpbghqprh45dg";
    private const string KEY_MULTIPLAYER_DAILY_PROGRESS = "egfiltoasd3li4gh3qigongöbq";

    /// <summary>
    /// levelSetKey holds the date the level was picked and levelKey its scene name. On a new day
    /// both are overwritten with a fresh random pick, so the choice stays fixed for the rest of
    /// that day.
    /// </summary>
    private static LevelInformation getLevelInformationForDaily(string levelKey, string levelSetKey)
    {
        LevelInformation li;
        if (System.DateTime.Now.Date.ToString() == PlayerPrefs.GetString(levelSetKey, string.Empty))
        {
            // same day: get level from sceneName
            string level = PlayerPrefs.GetString(levelKey);
            li = LevelManager.getInstance().getLevelInformationBySceneName(level);
        }
        else
        {
            // not the same day: get new (random) level and store it
            LevelManager.getInstance().updateStarsAndLevelInformationIsUnlockedCache();
            LevelInformation[] liarr = LevelManager.getInstance().getAllUnlockedLevelInformations();
            // Needs at least one unlocked level; the int max of Random.Range is exclusive, so
            // every index 0..Length-1 can be drawn.
            li = liarr[Random.Range(0, liarr.Length)];
            PlayerPrefs.SetString(levelSetKey, System.DateTime.Now.Date.ToString());
            PlayerPrefs.SetString(levelKey, li.getSceneName());
        }

        return li;
    }

    public static void checkForLevelDaily(float time, LevelInformation levelInformation)
    {
        // Only today's stored level counts, compared by reference, and nothing more is granted
        // once the quest is achieved today.
        if(levelInformation != getLevelInformationForDaily(KEY_DAILY_LEVEL, KEY_DAILY_LEVEL_SET) || getLevelDaily().isAchieved()) return;

        // The stars of the stored best time plus one, capped at 3. Example: no best time yet (0
        // stars) gives a goal of 1.
        int maxStar = levelInformation.getStarsForTime(LevelInformation.NO_BEST_TIME) + 1;
        if (maxStar > 3)
            maxStar = 3;

        // The run's own time must reach the goal; for example, a goal of 2 needs a time worth at
        // least 2 stars.
        if (levelInformation.getStarsForTime(time) >= maxStar)
        {
            // Storing today's date marks the quest as done; getLevelDaily compares it with the
            // current date.
            PlayerPrefs.SetString(KEY_LAST_ACHIEVED_LEVEL_DAILY, System.DateTime.Now.Date.ToString());
            ShopHandler.give("1_online_game_tickets", numberOfMultiplayerTicketsForLevelDaily);
            GameEventManager.getInstance().addGameEvent(new DailyCompleted(numberOfMultiplayerTicketsForLevelDaily));
        }

    }

    public static void checkForLevelDailyNoDeath(int numberOfDeath, LevelInformation levelInformation)
    {
        if (levelInformation != getLevelInformationForDaily(KEY_DAILY_LEVEL_NO_DEATH, KEY_DAILY_LEVEL_SET_NO_DEATH) || getLevelDailyNoDeath().isAchieved()) return;

        // Only a run with zero deaths completes this quest.
        if (numberOfDeath == 0)
        {
            PlayerPrefs.SetString(KEY_LAST_ACHIEVED_LEVEL_DAILY_NO_DEATH, System.DateTime.Now.Date.ToString());
            ShopHandler.give("1_online_game_tickets", numberOfMultiplayerTicketsForLevelDailyNoDeath);
            GameEventManager.getInstance().addGameEvent(new DailyCompleted(numberOfMultiplayerTicketsForLevelDailyNoDeath));
        }

    }

    public static void checkForOnlineDaily(int place, int playerNum)
    {
        // Only first places count, and wins stop counting once the quest is done for the day.
        if(place != 1 || getOnlineDaily().isAchieved()) return;

        int onlineDailyProgress = 0;
        // Progress carries over only if the stored entry date is today; otherwise it restarts at 0
        // and today's date is saved. For example, the fifth win of a day raises progress to 5,
        // leaving 0 games, which grants the reward, and the check at the top then ignores further
        // wins.
        if (System.DateTime.Now.Date.ToString() == PlayerPrefs.GetString(KEY_LAST_MULTIPLAYER_ENTRY_DATE, string.Empty))
        {
            onlineDailyProgress = PlayerPrefs.GetInt(KEY_MULTIPLAYER_DAILY_PROGRESS, onlineDailyProgress);
        }
        else
        {
            PlayerPrefs.SetString(KEY_LAST_MULTIPLAYER_ENTRY_DATE, System.DateTime.Now.Date.ToString());
        } 

        onlineDailyProgress += 1;
        PlayerPrefs.SetInt(KEY_MULTIPLAYER_DAILY_PROGRESS, onlineDailyProgress);

        int remainingGames = numberOfMultiplayerGamesForOnlineDaily - onlineDailyProgress;

        if (remainingGames <= 0)
        {
            ShopHandler.give("1_online_game_tickets", numberOfMultiplayerTicketsForOnlineDaily);
            GameEventManager.getInstance().addGameEvent(new DailyCompleted(numberOfMultiplayerTicketsForOnlineDaily));
        }
    }

    public static Daily getLevelDaily(Color importantColor=new Color())
    {
        // Rich-text colour tag wrapped around the important parts of the quest text.
        string colorString = "<color=\"" + UnityTools.colorToHTML(importantColor) + "\">";
      
        LevelInformation li = getLevelInformationForDaily(KEY_DAILY_LEVEL, KEY_DAILY_LEVEL_SET);
        // Same goal as in checkForLevelDaily, so the text matches the check: a current best worth
        // 2 stars asks for 3, and at 3 stars the goal stays 3.
        int maxStar = li.getStarsForTime(LevelInformation.NO_BEST_TIME) + 1;
        if (maxStar > 3)
            maxStar = 3;
        string starString = maxStar == 1 ? "star" : "stars";
        
        string information = "Get "+colorString+maxStar+" "+starString+"</color> at "+colorString+li.getLevelpack().getName()+": "+li.getShownName()+"</color> to earn "+numberOfMultiplayerTicketsForLevelDaily+" multiplayer tickets";
        // Achieved when the stored achievement date equals today's date.
        bool isAchieved = System.DateTime.Now.Date.ToString() == PlayerPrefs.GetString(KEY_LAST_ACHIEVED_LEVEL_DAILY, string.Empty);
        return new Daily(information, isAchieved);
    }

    public static Daily getLevelDailyNoDeath(Color importantColor=new Color())
    {
        string colorString = "<color=\"" + UnityTools.colorToHTML(importantColor) + "\">";

        LevelInformation li = getLevelInformationForDaily(KEY_DAILY_LEVEL_NO_DEATH, KEY_DAILY_LEVEL_SET_NO_DEATH);
        
        string information = "Finish " + colorString + li.getLevelpack().getName() + ": " + li.getShownName() + " without dying</color> to earn " + numberOfMultiplayerTicketsForLevelDailyNoDeath + " multiplayer tickets";
        bool isAchieved = System.DateTime.Now.Date.ToString() == PlayerPrefs.GetString(KEY_LAST_ACHIEVED_LEVEL_DAILY_NO_DEATH, string.Empty);
        return new Daily(information, isAchieved);
    }

    public static Daily getOnlineDaily(Color importantColor = new Color())
    {
        string colorString = "<color=\"" + UnityTools.colorToHTML(importantColor) + "\">";

        int onlineDailyProgress = 0;
        // Same test as in checkForOnlineDaily but read-only: a stale date counts as 0 progress and
        // nothing is reset.
        if (System.DateTime.Now.Date.ToString() == PlayerPrefs.GetString(KEY_LAST_MULTIPLAYER_ENTRY_DATE, string.Empty))
        {
            onlineDailyProgress = PlayerPrefs.GetInt(KEY_MULTIPLAYER_DAILY_PROGRESS, onlineDailyProgress);
        }
        
        int remainingGames = numberOfMultiplayerGamesForOnlineDaily - onlineDailyProgress;

        string gameString = remainingGames == 1 ? "game" : "games";
        string information = "Win " + colorString + remainingGames + " multiplayer " + gameString + "</color> to earn " + numberOfMultiplayerTicketsForOnlineDaily + " multiplayer tickets";
        // For example, 3 wins today leave 2 games; 5 or more wins read as achieved.
        bool isAchieved = remainingGames <= 0;
        return new Daily(information, isAchieved);
    }
}
