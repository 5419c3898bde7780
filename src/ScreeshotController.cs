/*
 * Reads two keys each frame: P saves a PNG screenshot to a folder under the persistent data path,
 * and H toggles the main canvas.
 */
using System;
using System.IO;
using UnityEngine;

public class ScreeshotController : MonoBehaviour
{
    public Canvas MainCanvas;

    private static string screenshotDir
    {
        get
        {
            // The folder is created on first use if missing.
            string path = Application.persistentDataPath + "/screenshots/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            var time = DateTime.Now;
            // Named by local time to the second, so two captures within one second share one file
            // name.
            var screeshotName = time.ToString("yyyyMMddHHmmss") + ".png";

            Application.CaptureScreenshot(screenshotDir + screeshotName);
        }

        if (Input.GetKeyUp(KeyCode.H))
        {
            MainCanvas.gameObject.SetActive(!MainCanvas.gameObject.activeSelf);
        }
    }
}
