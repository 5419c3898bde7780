/*
 * Reports through the static MouseLocked whether the shared touches counter is above zero, and
 * MapDragController checks it before dragging.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseLocker : MonoBehaviour
{
    bool isObjectTouched;
    Touch currentTouch;
    static int touches = 0;

    public static bool MouseLocked
    {
        get { return touches > 0; }
    }
}
