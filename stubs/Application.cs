// Stand-in for Unity's Application, Debug, Time, SystemInfo and Cursor (Unity cannot run here):
// logs go to standard error (errors are also kept in Engine.Errors), Quit and OpenURL are reported to
// the host, a "screenshot" is a text file with what the screen shows, time advances 0.05 s per frame.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>GAME_PERSISTENT_DATA_PATH when set, else LocalApplicationData/CityGame; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CityGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Engine.RaiseQuit();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            Engine.OpenedUrls.Add(url);
        }

        /// <summary>Writes the file; with no pixels here it holds Engine.DescribeScreen().</summary>
        public static void CaptureScreenshot(string filename)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(folder);
            File.WriteAllText(filename, Engine.DescribeScreen());
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("Error: " + text);
            Engine.Errors.Add(text);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            LogError(exception.ToString());
        }
    }

    public static class Time
    {
        internal static int frameNumber;
        internal static double timeValue;

        /// <summary>A fixed step: 20 frames per second.</summary>
        public static float deltaTime { get { return 0.05f; } }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's memory in megabytes, as .NET sees it (a container's limit, if any).</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public enum CursorMode
    {
        Auto = 0
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Engine.CursorTexture = texture;
        }
    }
}
