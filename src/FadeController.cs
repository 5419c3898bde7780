/*
 * Shows or hides its GameObject at once, or fades it by writing one alpha value into the color of
 * every SpriteRenderer and UI Graphic beneath it. Every public call first stops the running fade
 * coroutine, so only one runs and a new fade starts from the alpha reached so far. A fade moves at
 * a constant rate, and a fade to 0 deactivates the object when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows and hides its object, at once or by fading the alpha of every sprite and UI graphic under
/// it. A faded-out object ends inactive.
/// </summary>
public class FadeController : MonoBehaviour
{
    private float alpha = 1f;
    private Coroutine fading;

    public void Show()
    {
        StopFading();
        gameObject.SetActive(true);
        SetAlpha(1f);
    }

    public void Hide()
    {
        StopFading();
        SetAlpha(0f);
        gameObject.SetActive(false);
    }

    public void FadeIn(float seconds)
    {
        StopFading();
        if (!gameObject.activeSelf)
        {
            SetAlpha(0f);
            gameObject.SetActive(true);
        }
        fading = StartCoroutine(FadeTo(1f, seconds));
    }

    public void FadeOut(float seconds)
    {
        StopFading();
        if (!gameObject.activeSelf)
        {
            return;
        }
        fading = StartCoroutine(FadeTo(0f, seconds));
    }

    private void StopFading()
    {
        if (fading != null)
        {
            StopCoroutine(fading);
            fading = null;
        }
    }

    private IEnumerator FadeTo(float target, float seconds)
    {
        // Alpha per second, so a full 0 to 1 fade takes the given seconds: 0.5 s gives 2 per
        // second, which is 0.1 per 0.05 s frame, so ten frames. The 0.01 floor keeps zero or
        // negative times from dividing by zero.
        float step = 1f / Mathf.Max(seconds, 0.01f);
        while (alpha != target)
        {
            // Min and Max clamp the step so alpha lands exactly on target, which is what ends the
            // loop.
            SetAlpha(target > alpha ? Mathf.Min(target, alpha + step * Time.deltaTime) : Mathf.Max(target, alpha - step * Time.deltaTime));
            yield return null;
        }
        fading = null;
        if (target == 0f)
        {
            gameObject.SetActive(false);
        }
    }

    private void SetAlpha(float value)
    {
        alpha = value;
        foreach (var sprite in GetComponentsInChildren<SpriteRenderer>(true))
        {
            var color = sprite.color;
            color.a = value;
            sprite.color = color;
        }
        foreach (var graphic in GetComponentsInChildren<Graphic>(true))
        {
            var color = graphic.color;
            color.a = value;
            graphic.color = color;
        }
    }
}
