// Stand-in for Unity's Screen, Resolution and Camera: a 1920x1080 screen and orthographic cameras whose
// ScreenToWorldPoint and WorldToScreenPoint agree (Unity cannot run here).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private static int widthValue = 1920;
        private static int heightValue = 1080;
        private static Resolution? pending;

        public static int width { get { return widthValue; } }
        public static int height { get { return heightValue; } }
        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = widthValue, height = heightValue } }; }
        }

        /// <summary>Takes effect at the end of the frame (at once outside a frame).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            fullScreen = fullscreen;
            pending = new Resolution { width = width, height = height };
            if (!Runtime.inFrame)
                ApplyPending();
        }

        internal static void ApplyPending()
        {
            if (pending == null)
                return;
            widthValue = pending.Value.width;
            heightValue = pending.Value.height;
            pending = null;
        }

        internal static void Reset()
        {
            widthValue = 1920;
            heightValue = 1080;
            fullScreen = true;
            pending = null;
        }
    }

    /// <summary>
    /// Orthographic: the screen centre is the camera's x/y, one world unit is
    /// Screen.height / (2 * orthographicSize) pixels; z goes through unchanged in both directions.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_OrthographicSize = 5f;

        /// <summary>The first enabled camera on an active live object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Runtime.cameras)
                    if (!cam.destroyed && cam.enabled && Runtime.IsLiveAndActive(cam.gameObject))
                        return cam;
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        private float PixelsPerUnit { get { return Screen.height / (2f * m_OrthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                               cam.y + (position.y - Screen.height / 2f) / PixelsPerUnit,
                               position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) * PixelsPerUnit + Screen.width / 2f,
                               (position.y - cam.y) * PixelsPerUnit + Screen.height / 2f,
                               position.z);
        }
    }
}
