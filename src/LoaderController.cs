/*
 * Moves a progress slider toward the scene-load progress reported through MainController
 * listeners, and tells MainController when the new scene may activate. last_progress is static, so
 * every loader reads the most recent report. While the slider is behind the report it moves by up
 * to MaximumSpeed per second; otherwise it creeps toward 1 at MinimalSpeed. In Hack mode
 * activation waits for a full slider and the loader stays visible; otherwise activation is allowed
 * from 0.9 and the loader resets and hides itself once full.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderController : MonoBehaviour
{
    static public float last_progress = 0;
    public static float sliderValue;
    public Slider slider;
    public Text text;
    public bool Hack = false;
    public bool ExternalControl = false;

    private float MaximumSpeed = 0.5f;
    private float MinimalSpeed = 0.05f;

    public void OnLoadProgress(float prog)
    {
        last_progress = prog;
    }

    public void SetProgress(float prog) {
        last_progress = prog;
        slider.value = prog;
        sliderValue = prog;
    }

    void Start()
    {
        
    }

    void Update()
    {
        float progress = last_progress;
        float currentValue = progress;
        if (Hack) {
            // MinimalSpeed is never restored, so Hack keeps the faster creep for the rest of this
            // instance's life.
            MinimalSpeed = MaximumSpeed;
        }
        if (slider.value < progress)
        {
            // With the slider at 0.2, progress at 0.9 and a deltaTime of 0.1, the slider moves to
            // 0.25.
            currentValue = Mathf.Min(slider.value + MaximumSpeed * Time.deltaTime, progress);
        }
        else
        {
            // At or past the reported progress the slider keeps creeping, for example by 0.005 per
            // frame at a deltaTime of 0.1, and is capped at 1.
            currentValue = Mathf.Min(slider.value + MinimalSpeed * Time.deltaTime, 1f);
        }
        slider.value = currentValue;
        sliderValue = currentValue;
        text.text = string.Format("{0}%", (Mathf.Round(currentValue * 100.0f)));
        if (ExternalControl) {
            return;
        }
        if (Hack)
        {
            if (sliderValue >= 1f)
            {
                MainController.CanActivate();
            }
        }
        else
        {
            if (last_progress >= 0.9f)
            {
                MainController.CanActivate();
            }
        }
        // A normal loader clears the shared progress and hides itself once full. A Hack loader
        // stays visible.
        if (currentValue >= 1f && !Hack)
        {
            SetProgress(0);
            gameObject.SetActive(false);
        }
    }
}
