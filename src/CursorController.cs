/*
 * Resets the cursor every frame. It shows the timer while EffectQueue is running and none of
 * UnlockingObjects is active, and the arrow otherwise, each with its own hotspot.
 */
using UnityEngine;

public class CursorController : MonoBehaviour {

    public GameObject[] UnlockingObjects;
    public Texture2D arrow;
    public Texture2D timer;
    
	
	// Update is called once per frame
	void Update () {
        var showTimer = false;
        if (EffectQueue.IsRunning) {
            showTimer = true;
            foreach (var obj in UnlockingObjects) {
                if (obj.activeSelf) {
                    showTimer = false;
                    break;
                }
            }
        }
        Cursor.SetCursor(showTimer?timer:arrow, showTimer?new Vector2(0.5f, 0.5f):new Vector2(0.0f, 0.0f), CursorMode.Auto);
    }
}
