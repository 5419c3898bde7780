/*
 * Shows one map object as a sprite and fades it in or out when its context raises show or hide
 * events. InitState copies the sprite, sorting and position from the context. UpdateState then
 * keeps the renderer enabled only while the object is visible and belongs to the current map's
 * objects. Queued fades set animating, which stops UpdateState from toggling the renderer until
 * the fade coroutine finishes. Actualize sets the fade state with no animation when a stored map
 * is brought back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObjectView : ContextView<MapObjectContext>
{
    SpriteRenderer spriteRenderer;
    FadeController fadeController;
    /// <summary>
    /// True from the moment a fade is queued until it completes; UpdateState returns early while it
    /// is set.
    /// </summary>
    bool animating;

    public MapViewController mapController;

    private void Awake()
    {
        // Components are added here because SetCells builds these views on empty GameObjects.
        spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        fadeController = gameObject.AddComponent<FadeController>();
    }

    protected override void InitState()
    {
        spriteRenderer.sprite = GetContext().sprite;
        spriteRenderer.sortingLayerName = GetContext().LayerName;
        spriteRenderer.sortingOrder = GetContext().Order;
        transform.localPosition = GetContext().Position;

        InitFade();
    }

    protected override void UpdateState()
    {
        if(animating)
        {
            return;
        }

        // A view whose context is absent from the current map context's MapObjects is hidden even
        // if the object itself is visible.
        spriteRenderer.enabled = (GetContext().IsVisible && mapController.GetContext().MapObjects.ContainsValue(GetContext()));
    }

    public void Actualize()
    {
        if (GetContext().IsVisible && mapController.GetContext().MapObjects.ContainsValue(GetContext()))
        {
            OnShowIm(true);
        }
        else
        {
            OnHideIm(true);
        }
        MarkDirty();
    }

    public void InitFade()
    {
        if (!GetContext().IsVisible)
        {
            fadeController.Hide();
        }
    }

    internal void OnShow()
    {
        animating = true;
        EffectQueue.Add(() => FadeIn());
    }

    private IEnumerator FadeIn()
    {
        fadeController.FadeIn(1);
        // The renderer is enabled at the start so the fade-in is seen; in FadeOut it is disabled
        // only after the one-second wait.
        spriteRenderer.enabled = true;
        yield return new WaitForSeconds(1);

        animating = false;
    }

    private IEnumerator FadeOut()
    {
        fadeController.FadeOut(1);
        yield return new WaitForSeconds(1);
        spriteRenderer.enabled = false;

        animating = false;
    }

    internal void OnHide()
    {
        animating = true;
        EffectQueue.Add(() => FadeOut());
    }

    internal void OnShowIm(bool instantly)
    {
        if (instantly)
        {
            fadeController.Show();
        }
        else
        {
            animating = true;
            // The queued step does its work at once and returns null instead of a coroutine.
            EffectQueue.Add(() =>
            {
                fadeController.Show();
                animating = false;
                return null;
            });
        }
    }

    internal void OnHideIm(bool instantly)
    {
        if (instantly)
        {
            fadeController.Hide();
        }
        else
        {
            animating = true;
            EffectQueue.Add(() =>
            {
                fadeController.Hide();
                animating = false;
                return null;
            });
        }
    }
}
