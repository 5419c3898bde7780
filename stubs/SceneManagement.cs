// Stand-in for Unity's UnityEngine.SceneManagement: loading a scene runs the builder the host
// registered with Engine.RegisterScene (Unity cannot run here).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame (at once when called outside a frame); an unregistered name throws.</summary>
        public static void LoadScene(string sceneName)
        {
            Runtime.LoadScene(sceneName);
        }

        /// <summary>
        /// progress climbs 0.3 a frame to 0.9 and stays there until allowSceneActivation is true; the
        /// scene then loads at the end of that frame and isDone becomes true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Runtime.LoadSceneAsync(sceneName);
        }
    }
}
