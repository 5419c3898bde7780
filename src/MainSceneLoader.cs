/*
 * Sends MainController's loading progress to the ProgressBarScript on the same object, subscribing
 * at Start and unsubscribing on destroy.
 */
using UnityEngine;

public class MainSceneLoader : MonoBehaviour
{
    ProgressBarScript progressBar;
    private void Awake()
    {
        progressBar = GetComponent<ProgressBarScript>();
    }

    // Use this for initialization
    void Start()
    {
        MainController.AddLoadingListener(progressBar.SetProgress);
    }

    void OnDestroy()
    {
        MainController.RemoveLoadingListener(progressBar.SetProgress);
    }
}
