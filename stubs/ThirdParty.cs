// Stand-ins for two third-party packages the game uses: the Appodeal ads SDK (shows no ad, logs each
// call) and the RainMaker 2D rain asset (keeps the rain intensity as state, draws nothing).
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public static void disableLocationPermissionCheck()
        {
            Debug.Log("Appodeal.disableLocationPermissionCheck()");
        }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal.initialize(" + appKey + ", " + adTypes + ")");
        }

        /// <summary>No ad is ever shown: returns false.</summary>
        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal.show(" + adTypes + ")");
            return false;
        }
    }
}

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        [SerializeField]
        private float rainIntensity;

        public float RainIntensity
        {
            get { return rainIntensity; }
            set { rainIntensity = value; }
        }
    }
}
