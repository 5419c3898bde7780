/*
 * Plays game effects one at a time inside a single coroutine while a locking canvas covers the
 * screen. The static Add methods append elements to a shared list and then call Run on the scene
 * instance that Awake stores. Run starts MainCoroutine only when no run is in progress, and the
 * running loop rechecks the list count, so effects added during a run still play in it. Effects
 * added with the same GameEvent locker are grouped into one element. When the list is empty, the
 * CallAfter callbacks run in order and then QueueFinished fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectQueue : MonoBehaviour
{
    public static Action QueueFinished;

    private static List<QueueElement> effectList = new List<QueueElement>();
    private static Queue<Func<IEnumerator>> afterEffectList = new Queue<Func<IEnumerator>>();
    private static EffectQueue instance = null;

    public static bool IsRunning;

    private GameObject lockingCanvas;
    private ButtonsController buttonController;

    /// <summary>
    /// The adapter's coroutine returns null, so QueueElement.Run yields null for it: the action
    /// runs at once and the queue waits one frame.
    /// </summary>
    private static Func<IEnumerator> ActionAdapter(Action action) {
        return () => {
            action();
            return null;
        };
    }

    public static void AddAction(Action action) {
        Add(ActionAdapter(action));
    }

    public static void Add(Func<IEnumerator> coroutine) {
        effectList.Add(new QueueElement(coroutine));
        // Add needs an EffectQueue to have run Awake first, because instance is only assigned
        // there.
        instance.Run();
    }

    public static void Add(GameEvent locker, Action coroutine)
    {
        Add(locker, ActionAdapter(coroutine));
    }

    public static void Add(GameEvent locker, Func<IEnumerator> coroutine)
    {
        bool added = false;
        if (locker != null) {
            // Adding with a locker that already has an element appends to that element's subqueue,
            // so the locker's effects run back to back even if they were added at different times.
            QueueElement element = effectList.Find(e => e.Locker != null && e.Locker.Equals(locker));
            if (element != null)
            {
                element.Add(coroutine);
                added = true;
            }
        }
        if (!added) {
            QueueElement n = new QueueElement(locker);
            n.Add(coroutine);
            effectList.Add(n);
        }
        instance.Run();
    }

    public static void CallAfter(Func<IEnumerator> action)
    {
        afterEffectList.Enqueue(action);
    }

    void Run()
    {
        if (IsRunning)
        {
            return;
        }
        StartCoroutine(MainCoroutine());
    }

    IEnumerator MainCoroutine()
    {
        IsRunning = true;
        lockingCanvas.SetActive(true);
        // The list is sorted once per run, which puts elements without a locker first. List.Sort
        // is not stable, so locked elements that compare equal may change order. Elements added
        // later in the run are not sorted.
        effectList.Sort();
        // The first effect can arrive before Start has run, so Start is called here to find the
        // ButtonsController.
        if (buttonController == null)
        {
            Start();
        }
        buttonController.MarkDirty();
        MapDragController mdc = FindObjectOfType<MapDragController>();
        mdc.SaveCamera();
        while (effectList.Count > 0)
        {
            yield return null;
            // The running element stays at index 0 until it finishes. This lets an Add with the
            // same locker find it and extend the subqueue it is still draining.
            yield return effectList[0].Run();
            effectList.RemoveAt(0);
        }
        // IsRunning is cleared before the after-effects run, so an Add from an after-effect or
        // from a QueueFinished handler starts a new run.
        IsRunning = false;
        lockingCanvas.SetActive(false);
        yield return null;
        buttonController.MarkDirty();
        // Callbacks that are enqueued while this loop runs are also consumed.
        while (afterEffectList.Count > 0) {
            yield return afterEffectList.Dequeue()();
        }
        if (QueueFinished != null) {
            QueueFinished();
        }
    }

    void Start()
    {
        lockingCanvas.SetActive(IsRunning);
        buttonController = FindObjectOfType<ButtonsController>();
    }

    void Awake()
    {
        instance = this;
        // IsRunning is static and keeps its value across scene loads, so each new instance resets
        // it.
        IsRunning = false;
        lockingCanvas = GameObject.Find("LockingCanvas");
    }

}
