/*
 * Pans and zooms a map by moving and scaling the Viewport object in front of the main camera.
 * Input comes from a two-finger pinch on mobile, and otherwise from the mouse wheel, the plus and
 * minus keys, WASD or the arrow keys, and mouse dragging through OnMouseDown and OnMouseDrag.
 * After each change, FitScale clamps the scale and FitBest shifts the Viewport so the LeftDown and
 * TopRight markers sit at or beyond the screen edges. The LookTo methods queue LookToCoroutine on
 * EffectQueue; it switches the map, glides to a point and scale, and keeps inMove set so that user
 * input is ignored. SaveCamera records a point, scale and map name that RestoreCamera later
 * replays through the same coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapDragController : MonoBehaviour
{
    public GameObject Viewport;
    public GameObject BaseMap;
    public SpriteRenderer LeftDown;
    public SpriteRenderer TopRight;
    public float ScrollSpeed = 0.1f;
    public float MoveSpeed = 1.0f;
    public float LookingSpeed = 5.0f;
    public float ScaleSpeed = 1.0f;
    public float LookingDelay = 2.0f;
    /// <summary>
    /// LookToCoroutine sets this while it animates. Update, OnMouseDown and OnMouseDrag do nothing
    /// while it is set. FitBest clears it whenever it corrects an edge.
    /// </summary>
    bool inMove = false;
    /// <summary>
    /// Screen positions of both touches on the previous pinch frame. They are the baseline for the
    /// zoom ratio and are only valid while wasTouchedLastFrame is true.
    /// </summary>
    Vector2 lastZeroTouch;
    Vector2 lastOneTouch;
    bool wasTouchedLastFrame = false;
    /// <summary>
    /// World positions of the mouse with z zeroed. OnMouseDown seeds the last position and each
    /// OnMouseDrag advances it.
    /// </summary>
    Vector3 lastFrameMousePos = Vector3.zero;
    Vector3 currFrameMousePos = Vector3.zero;

    /// <summary>
    /// Filled by SaveCamera. saveMap stays null until the first save, and RestoreCamera treats that
    /// null as "nothing saved".
    /// </summary>
    Vector3 saveCameraPos;
    float saveScale;
    string saveMap;

    public Canvas dialogCanvas;
    void Update()
    {
        // Camera input is dropped during a LookTo glide and while any queued effect runs.
        if (inMove || EffectQueue.IsRunning)
        {
            return;
        }
        if (InfoWrapper.IsMobile)
        {            
            if (Input.touchCount >= 2)
            {
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);

                // With both fingers still there is nothing to measure, and the stored baseline is
                // kept for the next frame.
                if (touch1.deltaPosition == Vector2.zero && touch0.deltaPosition == Vector2.zero)
                {
                    return;
                }

                // The first frame of a pinch only records where the fingers are, so the first
                // ratio is measured against real earlier positions.
                if (!wasTouchedLastFrame)
                {
                    wasTouchedLastFrame = true;
                    lastZeroTouch = touch0.position;
                    lastOneTouch = touch1.position;
                    return;
                }

                // Distances are taken in world units. For example, fingers moving from 2 to 3
                // units apart give a ratio of 1.5, and the Viewport scale is multiplied by 1.5
                // around the old midpoint.
                var prevWorldPos0 = Camera.main.ScreenToWorldPoint(lastZeroTouch);
                var prevWorldPos1 = Camera.main.ScreenToWorldPoint(lastOneTouch);

                var currWorldPos0 = Camera.main.ScreenToWorldPoint(touch0.position);
                var currWorldPos1 = Camera.main.ScreenToWorldPoint(touch1.position);

                var prevDist = (prevWorldPos0 - prevWorldPos1).magnitude;
                var currDist = (currWorldPos0 - currWorldPos1).magnitude;

                // A zero distance would divide by zero or collapse the scale to zero, so that
                // frame is skipped and the baseline is not advanced.
                if (currDist > 0 && prevDist > 0)
                {
                    var scaleChanges = currDist / prevDist;

                    ApplyScaleMultiply(scaleChanges, (prevWorldPos0 + prevWorldPos1) * 0.5f);

                    lastOneTouch = touch1.position;
                    lastZeroTouch = touch0.position;
                }

            } else
            {
                // Dropping below two touches ends the gesture, so the next pinch starts with a
                // fresh baseline.
                wasTouchedLastFrame = false;
            }

        }
        else
        {
            // The wheel step is added to the scale, not multiplied. One notch with the default
            // ScrollSpeed of 0.1 adds 0.1 to the scale, centred on the world point under the
            // cursor.
            float scale = Input.mouseScrollDelta.y * ScrollSpeed;

            if (scale != 0)
            {
                ApplyScaleChanges(scale, Camera.main.ScreenToWorldPoint(Input.mousePosition));
            }

            // Keys zoom only when the wheel did not zoom this frame. They zoom at 5 × ScrollSpeed
            // per second around the screen centre; if both keys are held, minus wins because it is
            // checked last.
            if (scale == 0)
            {
                if (Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.KeypadPlus))
                {
                    scale = ScrollSpeed * Time.deltaTime * 5;
                }
                if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
                {
                    scale = -ScrollSpeed * Time.deltaTime * 5;
                }
                if (scale != 0)
                {
                    ApplyScaleChanges(scale, Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2)));
                }
            }

            // Movement is MoveSpeed world units per second along each held axis. Diagonals add
            // both axes, so they are faster.
            Vector3 pos = Vector3.zero;

            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                pos.y += MoveSpeed * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                pos.y -= MoveSpeed * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                pos.x += MoveSpeed * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                pos.x -= MoveSpeed * Time.deltaTime;
            }
            if (pos != Vector3.zero)
            {
                // The map moves opposite to the key, so the view seems to travel in the key's
                // direction.
                Viewport.transform.localPosition -= pos;
                FitBest();
            }
        }       
    }

    /// <summary>
    /// Scales the Viewport by a factor, lets FitScale clamp it, then shifts it by offset × (old
    /// scale − new scale) to hold the pinch centre in place. Example: from scale 1 at the origin to
    /// 1.5 with centre (2,0), the shift is (2,0) × −0.5 = (−1,0), so that point stays at x = 2.
    /// </summary>
    private void ApplyScaleMultiply(float multiplier, Vector3 scaleCenter)
    {
        var prevScale = Viewport.transform.localScale;
        Viewport.transform.localScale = Viewport.transform.localScale * multiplier;
        FitScale();
        // If the clamp cancelled the whole change, no shift or refit is done.
        if (Viewport.transform.localScale != prevScale)
        {
            var delta = scaleCenter - Viewport.transform.localPosition;
            delta.z = 0;

            Viewport.transform.position += delta * (prevScale.x - Viewport.transform.localScale.x);
            FitBest();
        }

    }

    /// <summary>
    /// Same as ApplyScaleMultiply, but the step is added to the x and y scale instead of
    /// multiplied.
    /// </summary>
    private void ApplyScaleChanges(float scale, Vector3 scaleCenter)
    {
        var prevScale = Viewport.transform.localScale;
        Viewport.transform.localScale = Viewport.transform.localScale + new Vector3(scale, scale);
        FitScale();
        if (Viewport.transform.localScale != prevScale)
        {
            var delta = scaleCenter - Viewport.transform.localPosition;
            delta.z = 0;

            // The shift uses the step left after FitScale clamped the scale.
            Viewport.transform.position += delta * (prevScale.x - Viewport.transform.localScale.x);
            FitBest();
        }
    }

    /// <summary>
    /// Seeds the drag baseline when the press lands on this object's collider. z is zeroed so drag
    /// deltas stay in the map plane.
    /// </summary>
    void OnMouseDown()
    {
        if ((inMove) || EffectQueue.IsRunning)
        {
            return;
        }

        lastFrameMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        lastFrameMousePos.z = 0;
    }

    /// <summary>
    /// Runs FitScale, then checks where LeftDown's lower-left and TopRight's upper-right bounds
    /// appear on screen. For each edge where a marker lies inside the screen, the pixel gap is
    /// converted to world units and the Viewport moves by it. For example, LeftDown at screen x =
    /// 40 moves the map left by the world width of 40 pixels. levelMax is read after the left and
    /// bottom shifts, so the right and top corrections are applied last.
    /// </summary>
    public void FitBest()
    {
        FitScale();

        Vector3 levelMin = Camera.main.WorldToScreenPoint(LeftDown.bounds.min);
        if (levelMin.x > 0)
        {
            Vector3 delta = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)) - Camera.main.ScreenToWorldPoint(new Vector3(levelMin.x, 0, 0));
            delta.z = 0;
            Viewport.transform.localPosition = Viewport.transform.localPosition + delta;
            inMove = false;
        }
        if (levelMin.y > 0)
        {
            Vector3 delta = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)) - Camera.main.ScreenToWorldPoint(new Vector3(0, levelMin.y, 0));
            delta.z = 0;
            Viewport.transform.localPosition = Viewport.transform.localPosition + delta;
            inMove = false;
        }
        Vector3 levelMax = Camera.main.WorldToScreenPoint(TopRight.bounds.max);
        if (levelMax.x < Screen.width)
        {
            Vector3 delta = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - Camera.main.ScreenToWorldPoint(new Vector3(levelMax.x, Screen.height, 0));
            delta.z = 0;
            Viewport.transform.localPosition = Viewport.transform.localPosition + delta;
            inMove = false;
        }
        if (levelMax.y < Screen.height)
        {
            Vector3 delta = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, levelMax.y, 0));
            delta.z = 0;
            Viewport.transform.localPosition = Viewport.transform.localPosition + delta;
            inMove = false;
        }
    }

    /// <summary>
    /// Lower bound: when the marker span is narrower than the camera's world width, the scale is
    /// set so the span exactly fills that width. Example: a view 20 units wide and a span of 10 at
    /// scale 0.5 give an unscaled span of 20 and a new scale of 1. Upper bound: the scale is capped
    /// at 2 on x and y.
    /// </summary>
    void FitScale()
    {
        var contentWidth = TopRight.bounds.max.x - LeftDown.bounds.min.x;
        var viewportWidth = Camera.main.orthographicSize * 2 * Camera.main.aspect;
        var screenScale = contentWidth / viewportWidth;

        if (screenScale < 1)
        {           
            contentWidth = contentWidth / (Viewport.transform.localScale.x);
            var rescale = viewportWidth / contentWidth;

            // A NaN ratio, such as 0/0, leaves the scale as it was.
            if (Single.IsNaN(rescale))
            {
                return;
            }

            Viewport.transform.localScale = new Vector3(rescale, rescale, 1);
        }

        if (Viewport.transform.localScale.x > 2.0f)
            Viewport.transform.localScale = new Vector3(2.0f, 2.0f, 1);
    }

    /// <summary>
    /// Also blocked while MouseLocker reports a lock. The map moves by the cursor's world movement
    /// since the last frame, so the grabbed point follows the cursor.
    /// </summary>
    void OnMouseDrag()
    {
        if ((inMove) || EffectQueue.IsRunning || MouseLocker.MouseLocked)
        {
            return;
        }

        currFrameMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        currFrameMousePos.z = 0;

        Viewport.transform.localPosition = Viewport.transform.localPosition - (lastFrameMousePos - currFrameMousePos);

        lastFrameMousePos = currFrameMousePos;

        FitBest();
    }

    public void SaveCamera()
    {
        // Stores the world origin in the Viewport's local coordinates, which is the map point
        // LookToCoroutine later brings back to the origin.
        saveCameraPos = Viewport.transform.InverseTransformPoint(Vector3.zero);
        
        // Any map context other than City or Egypt is saved as "world".
        if (GameContext.Current.GetCurrentMapContext() == GameContext.Current.City)
        {
            saveMap = "city";
        }
        else if (GameContext.Current.GetCurrentMapContext() == GameContext.Current.Egypt)
        {
            saveMap = "egypt";
        }
        else
        {
            saveMap = "world";
        }

        saveScale = Viewport.transform.localScale.x;
    }

    public void RestoreCamera()
    {
        if (saveMap == null)
        {
            return;
        }

        EffectQueue.CallAfter(() =>
           {
               return LookToCoroutine(saveCameraPos, saveScale, saveMap);
           }
        );
    }


    /// <summary>
    /// Queues the glide tied to a GameEvent. LookToAsync queues it without one.
    /// </summary>
    public void LookTo(GameEvent ge, Vector3 point, string map, float target_scale = 1)
    {
        EffectQueue.Add(
            ge,
            () =>
            {
                return LookToCoroutine(point, target_scale, map);
            }
        );
    }

    public void LookToAsync(Vector3 point, string map, float target_scale = 1)
    {
        EffectQueue.Add(
            () =>
            {
                return LookToCoroutine(point, target_scale, map);
            }
        );
    }

    /// <summary>
    /// Names other than the three known maps leave the current map active. The jump has no
    /// animation and no FitScale or FitBest, so target_scale is applied unclamped.
    /// </summary>
    public void LookToImmediately(Vector3 point, string map, float target_scale = 1)
    {
        switch (map)
        {
            case "city":
                GameController.CurrentGameContext().SwitchToCity();
                break;

            case "egypt":
                GameController.CurrentGameContext().SwitchToEgypt();
                break;

            case "world":
                GameController.CurrentGameContext().SwitchToWorld();
                break;
        }

        var camPos = Viewport.transform.TransformPoint(point);

        Viewport.transform.localPosition = Viewport.transform.localPosition - camPos;
        Viewport.transform.localScale = new Vector3(target_scale, target_scale, 1);
    }

    /// <summary>
    /// Sets inMove, switches the map, and waits one frame before reading positions. It then moves
    /// so that TransformPoint(target) approaches the world origin while Rescale eases the scale.
    /// Both loops stop once the remaining distance changes by less than 0.01 between frames, as
    /// happens when FitBest pushes back at an edge.
    /// </summary>
    IEnumerator LookToCoroutine(Vector3 target, float target_scale, string map)
    {
        inMove = true;
        switch (map)
        {
            case "city":
                GameController.CurrentGameContext().SwitchToCity();
                break;

            case "egypt":
                GameController.CurrentGameContext().SwitchToEgypt();
                break;

            case "world":
                GameController.CurrentGameContext().SwitchToWorld();
                break;
        }

        yield return null;

        var delta = Viewport.transform.TransformPoint(target);
        delta.z = 0;

        float prevLength = delta.magnitude;
        bool usefullMove = true;
        while (delta.magnitude > 0.01f && usefullMove)
        {
            // The step shrinks as the target nears and never passes it. For example, distance 10,
            // LookingSpeed 5 and deltaTime 0.02 give (5 + 30) × 0.02 = 0.7 units.
            float length = Math.Min(delta.magnitude, (LookingSpeed + 3 * delta.magnitude) * Time.deltaTime);

            Viewport.transform.localPosition = Viewport.transform.localPosition - delta.normalized * length;

            delta = Viewport.transform.TransformPoint(target);
            delta.z = 0;

            Rescale(target_scale);
            FitBest();

            delta = Viewport.transform.TransformPoint(target);
            if (Mathf.Abs(delta.magnitude - prevLength) < 0.01f) // The problem is trying to move further than limit
            {
                usefullMove = false;
            }
            else
            {
                prevLength = delta.magnitude;
            }
            yield return null;
        }

        // Finishes the zoom after the position is reached, stopping early once the edge or scale
        // clamping blocks progress.
        while (Viewport.transform.localScale.x != target_scale && usefullMove)
        {
            Rescale(target_scale);
            FitBest();

            delta = Viewport.transform.TransformPoint(target);
            if (Mathf.Abs(delta.magnitude - prevLength) < 0.01f) // The problem is trying to move further than limit
            {
                usefullMove = false;
            }
            else
            {
                prevLength = delta.magnitude;
            }

            yield return null;
        }

        // Holds for LookingDelay seconds, 2 by default, before clearing inMove.
        yield return new WaitForSeconds(LookingDelay);

        inMove = false;

        yield return null;
    }

    public void LookTo(GameEvent ge, CellContext cell, float scale)
    {
        // "current" matches no case in LookToCoroutine, so a cell found in none of the three maps
        // is shown on whichever map is active. The City map is searched first, then Egypt, then
        // World.
        string map = "current";

        var context = GameController.CurrentGameContext();

        if (context.City.Cells.ContainsValue(cell))
        {
            map = "city";
        }
        else if (context.Egypt.Cells.ContainsValue(cell))
        {
            map = "egypt";
        }
        else if (context.World.Cells.ContainsValue(cell))
        {
            map = "world";
        }

        LookTo(ge, cell.Position, map, scale);
    }

    public void LookToAsync(CellContext cell, float scale)
    {
        string map = "current";

        var context = GameController.CurrentGameContext();

        if (context.City.Cells.ContainsValue(cell))
        {
            map = "city";
        }
        else if (context.Egypt.Cells.ContainsValue(cell))
        {
            map = "egypt";
        }
        else if (context.World.Cells.ContainsValue(cell))
        {
            map = "world";
        }

        LookToAsync(cell.Position, map, scale);
    }

    /// <summary>
    /// Moves the scale toward target_scale by at most ScaleSpeed × deltaTime per call without
    /// overshooting. From 1 toward 1.5 with ScaleSpeed 1 and deltaTime 0.02, the step is +0.02.
    /// Only x and y change, and clamping is left to the FitBest that follows.
    /// </summary>
    private void Rescale(float target_scale)
    {
        if (Viewport.transform.localScale.x != target_scale)
        {
            float zoom = (target_scale - Viewport.transform.localScale.x);
            if (Single.IsNaN(zoom))
            {
                return;
            }
            zoom = Math.Sign(zoom) * Mathf.Min(Mathf.Abs(zoom), (ScaleSpeed) * Time.deltaTime);
            Viewport.transform.localScale += new Vector3(zoom, zoom);
        }
    }

    class VectorAndScale
    {
        public Vector3 vector;
        public float scale;

        public VectorAndScale(Vector3 v, float s)
        {
            vector = v;
            scale = s;
        }
    }

}
