/*
 * Turns a dialog into a coroutine queued on EffectQueue, either on the main queue or on a game
 * event's subqueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogCoroutine
{
    public DialogCoroutine(IDialog dialog)
    {
        this.dialog = dialog;
    }

    IDialog dialog;
    public static bool isDialogShown { get; private set; }
    public static void Run(IDialog dialog)
    {
        EffectQueue.Add(new DialogCoroutine(dialog).Coroutine);
    }

    public static void RunInSubqueue(GameEvent ge, IDialog dialog)
    {
        EffectQueue.Add(ge, new DialogCoroutine(dialog).Coroutine);
    }

    /// <summary>
    /// Raises the static isDialogShown flag and marks ButtonsController dirty before showing the
    /// dialog. It waits one frame, then waits until IsActive turns false. It then clears the flag
    /// and marks the controller dirty again, so the buttons redraw on both changes.
    /// </summary>
    public IEnumerator Coroutine()
    {
        isDialogShown = true;
        GameObject.FindObjectOfType<ButtonsController>().MarkDirty();
        dialog.Show();
        yield return null;
        while (dialog.IsActive())
        {
            yield return null;
        }
        isDialogShown = false;
        GameObject.FindObjectOfType<ButtonsController>().MarkDirty();
    }
}
