using System.Collections.Generic;

/// <summary>
/// Queue of game events waiting to be shown, oldest first.
/// </summary>
public class GameEventManager
{
    private static GameEventManager instance;

    private List<GameEvent> gameEvents = new List<GameEvent>();

    private GameEventManager()
    {
    }

    public static GameEventManager getInstance()
    {
        if (instance == null)
        {
            instance = new GameEventManager();
        }
        return instance;
    }

    public void addGameEvent(GameEvent gameEvent)
    {
        if (gameEvent == null)
        {
            return;
        }
        gameEvents.Add(gameEvent);
    }

    public void removeGameEvent(GameEvent gameEvent)
    {
        gameEvents.Remove(gameEvent);
    }

    /// <summary>
    /// The oldest event still queued, or null when the queue is empty. It stays queued until
    /// removeGameEvent.
    /// </summary>
    public GameEvent getNextGameEvent()
    {
        if (gameEvents.Count == 0)
        {
            return null;
        }
        return gameEvents[0];
    }
}
