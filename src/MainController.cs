using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes. An asynchronous switch sends its progress to the loading listeners each frame
/// and activates the new scene only once CanActivate is called.
/// </summary>
public static class MainController
{
    private static List<Action<float>> listeners = new List<Action<float>>();
    private static AsyncOperation loading;

    public static string CurrentScene { get; private set; }

    public static void AddLoadingListener(Action<float> listener)
    {
        listeners.AddUniq(listener);
    }

    public static void RemoveLoadingListener(Action<float> listener)
    {
        listeners.Remove(listener);
    }

    public static void SwitchSceneImmediately(string name)
    {
        SceneManager.LoadScene(name);
        CurrentScene = name;
    }

    public static void SwitchScene(string name)
    {
        loading = SceneManager.LoadSceneAsync(name);
        loading.allowSceneActivation = false;
        var runner = new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
        runner.sceneName = name;
        UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
    }

    public static void CanActivate()
    {
        if (loading != null)
        {
            loading.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// Lives across the switch, reports the progress every frame and goes away once the new scene
    /// is loaded.
    /// </summary>
    private class SceneSwitch : MonoBehaviour
    {
        public string sceneName;

        void Update()
        {
            var progress = loading.isDone ? 1f : loading.progress;
            foreach (var listener in listeners.ToArray())
            {
                listener(progress);
            }
            if (loading.isDone)
            {
                CurrentScene = sceneName;
                loading = null;
                Destroy(gameObject);
            }
        }
    }
}
