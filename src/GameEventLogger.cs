/*
 * Writes Unity debug messages prefixed with the event id given at construction.
 */
using UnityEngine;

public class GameEventLogger
{
    private readonly string gameEventID;

    public GameEventLogger(string eventId)
    {
        gameEventID = eventId;
    }

    public void Log(string message)
    {
        Debug.LogFormat("Script {0}: {1}", gameEventID, message);
    }
}
