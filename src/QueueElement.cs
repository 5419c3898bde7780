using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups the coroutines queued for one GameEvent so they run back to back; an element with no
/// Locker holds a single standalone effect.
/// </summary>
internal class QueueElement : IComparable<QueueElement>
{
    private Queue<Func<IEnumerator>> subQueue = new Queue<Func<IEnumerator>>();

    public QueueElement(GameEvent l)
    {
        Locker = l;
    }

    public QueueElement(Func<IEnumerator> coroutine)
    {
        Locker = null;
        Add(coroutine);
    }

    public GameEvent Locker { get; private set; }

    public void Add(Func<IEnumerator> coroutine)
    {
        subQueue.Enqueue(coroutine);
    }

    public IEnumerator Run()
    {
        while (subQueue.Count > 0)
        {
            Func<IEnumerator> cor = subQueue.Dequeue();
            yield return cor();
        }
        // Clearing Locker after the run keeps later Add calls for the same event from joining an
        // element that is already spent.
        Locker = null;
    }

    /// <summary>
    /// Elements without a Locker sort before every locked element, so free-standing effects run
    /// ahead of event-bound ones when the list is sorted; two of them compare equal.
    /// </summary>
    public int CompareTo(QueueElement other)
    {
        if (Locker == null) {
            return other.Locker == null ? 0 : -1;
        }
        if (other.Locker == null)
        {
            return 1;
        }
        return Locker.CompareTo(other.Locker);
    }
}
