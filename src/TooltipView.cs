/*
 * Shows and hides a tooltip through FadeController and moves it to keep its text on screen.
 * Setting text clears the fitted flag, so the next Update starts Fit. Fit limits the size, waits a
 * frame, then shifts the tooltip so the text stays 20 canvas units inside each screen edge. Lock
 * keeps the tooltip shown and blocks HideImmediately until Unlock. initialized lets a Show or Hide
 * made before Start win over the ShowOnLoad default.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class TooltipView : MonoBehaviour
{
    private bool fitted;
    private SizeLimiter sizeLimiter;
    public bool FitInScreen = true;

    public IconsRichText ShowedText;

    public FadeController Fade;

    public int MobileFontSize = 40;

    RectTransform textRect;

    RectTransform rectTransform;

    Canvas parentCanvas;

    public bool ShowOnLoad;

    bool initialized;

    private bool locked;

    public string text
    {
        get { return ShowedText.text; }
        set
        {
            ShowedText.text = value;
            Reset();
        }
    }

    private void Reset()
    {
        fitted = false;
        if (sizeLimiter != null)
        {
            sizeLimiter.Reset();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Re-runs the setter to mark the tooltip unfitted. sizeLimiter is still unassigned at this
        // point, so its Reset is skipped.
        text = text;
        if (InfoWrapper.IsMobile && !InfoWrapper.IsTablet)
        {
            ShowedText.textField.fontSize = MobileFontSize;
        }
        textRect = ShowedText.GetComponent<RectTransform>();
        parentCanvas = GetComponentInParent<Canvas>();
        sizeLimiter = GetComponentInChildren<SizeLimiter>();
        rectTransform = GetComponent<RectTransform>();
        if (initialized)
            return;
        if (ShowOnLoad)
            ShowImmediately();
        else
            HideImmediately();
    }

    public void Show()
    {
        initialized = true;
        // With null or empty text nothing fades in, though the tooltip still counts as
        // initialized.
        if (text == null || text.Equals(string.Empty))
        {
            return;
        }

        Fade.FadeIn(0.5f);
    }

    public void ShowImmediately()
    {
        initialized = true;
        if (text == null || text.Equals(string.Empty))
        {
            return;
        }

        Fade.Show();
    }

    public void Hide()
    {
        initialized = true;
        // Hide only fades an active object, and unlike HideImmediately it does not check the lock.
        if (!gameObject.activeSelf)
        {
            return;
        }

        Fade.FadeOut(0.5f);
    }

    public void HideImmediately()
    {
        if (locked) return;
        initialized = true;
        Fade.Hide();
    }

    public void Lock()
    {
        // Repeated Lock calls do nothing; ShowImmediately still needs non-empty text to show.
        if (locked) return;
        locked = true;
        ShowImmediately();
    }

    public void Unlock()
    {
        if (!locked) return;
        locked = false;
        HideImmediately();
    }

    // Update is called once per frame
    void Update()
    {
        if (FitInScreen && !fitted)
        {
            // The flag is set first, so only one Fit runs per reset.
            fitted = true;
            StartCoroutine(Fit());
        }
    }

    IEnumerator Fit()
    {

        if (sizeLimiter != null)
        {
            sizeLimiter.Limit();
        }

        // Wait for text to redraw
        yield return null;

        // p is the offset from the text rect's lower-left corner to its pivot. A pivot of (0,1) on
        // a 200x80 rect gives (0,80).
        Vector2 p = new Vector2(textRect.pivot.x * textRect.sizeDelta.x, textRect.pivot.y * textRect.sizeDelta.y);
        // Dividing by the canvas scale factor puts screen coordinates into the same units as
        // localPosition.
        Vector3 realPosition = Camera.main.WorldToScreenPoint(textRect.position) / parentCanvas.scaleFactor;
        // A text rect whose left edge is at x 10 gives deltaX 10, moving it right to x 20. Edges
        // already 20 or more inside are left alone by the Max.
        float deltaX = p.x - realPosition.x + 20;
        float deltaY = p.y - realPosition.y + 20;
        transform.localPosition += new Vector3(Mathf.Max(deltaX, 0), Mathf.Max(deltaY, 0));

        float realWidth = Screen.width / parentCanvas.scaleFactor;
        float realHeight = Screen.height / parentCanvas.scaleFactor;
        // With a screen 800 wide and a rect 200 wide at x 700 (pivot 0), deltaX is 120, so the
        // right edge ends at 780.
        deltaX = realPosition.x + textRect.sizeDelta.x - p.x - realWidth + 20;
        deltaY = realPosition.y + textRect.sizeDelta.y - p.y - realHeight + 20;
        transform.localPosition -= new Vector3(Mathf.Max(0, deltaX), Mathf.Max(0, deltaY));
    }
}
