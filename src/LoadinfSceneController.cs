/*
 * Connects the loading scene's loader to MainController's progress events for as long as the scene
 * exists. On start it also resets the game scale and forces a garbage collection.
 */
using UnityEngine;

public class LoadinfSceneController : MonoBehaviour
{
    public LoaderController loaderController;

    void Start ()
    {
        GameScaler.UpdateGameScale(0);
        MainController.AddLoadingListener(loaderController.OnLoadProgress);
        System.GC.Collect(3, System.GCCollectionMode.Forced);
    }

    void OnDestroy()
    {
        // Delegates made from the same method on the same instance compare equal, so this removes
        // the listener that Start added.
        MainController.RemoveLoadingListener(loaderController.OnLoadProgress);
    }

}
