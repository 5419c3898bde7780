/*
 * Holds a game event through a weak reference, so the wrapper does not keep it alive. Get returns
 * the event while it is alive; otherwise it logs the saved ID and returns null.
 */
using System;
using UnityEngine;

public class WeakEventWrapper
{
    private readonly WeakReference eventReference;

    private readonly string ID;

    public WeakEventWrapper(GameEvent gameEvent)
    {
        eventReference = new WeakReference(gameEvent);
        ID = gameEvent.ID;
    }

    public GameEvent Get()
    {
        if (eventReference.IsAlive)
        {
            return eventReference.Target as GameEvent;
        }
        Debug.LogError("Null references to event: " + ID);
        return null;
    }
}
