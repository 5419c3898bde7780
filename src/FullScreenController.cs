/*
 * Shows a full-screen image with a caption as a dialog. Show(ge, ...) queues this dialog under the
 * given event through DialogCoroutine, sets the sprite, and scales the caption's position and font
 * size from 1920x1080 reference coordinates to the screen and the canvas scale. The parameterless
 * Show, Hide and IsActive switch the canvas on and off for the dialog runner.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreenController : MonoBehaviour, IDialog
{
    private const float BaseWidth = 1920f;
    private const float BaseHeight = 1080f;

    [SerializeField]
    private Canvas fullScreenCanvas;
    [SerializeField]
    private Image image;
    [SerializeField]
    IconsRichText textLabel;


    public void Show(GameEvent ge, string image_name, string text, float text_x, float text_y, int text_size)
    {
        ShowInQueue(ge);
        image.sprite = FullScreenProvider.GetSprite(image_name);
        //Text pixel point translation magic
        float xScale = Camera.main.pixelWidth / BaseWidth;
        // On a 3840x1080 screen the ratio is about 3.56, so xScale becomes 1080/1080 = 1 and not
        // 3840/1920 = 2. The caption then keeps its size relative to the height.
        if (((float)Camera.main.pixelWidth) / Camera.main.pixelHeight > 1.7777777777778f) //Handling screens wider than 16:9
        {
            xScale = Camera.main.pixelHeight / BaseHeight;
        }
        float scaleFactor = fullScreenCanvas.GetComponent<CanvasScaler>().scaleFactor;
        // The offsets are fractions of half the reference size. With text_x = 1, xScale = 1 and
        // scaleFactor = 1, the x offset is 960.
        float adjustedWidth = xScale * text_x * BaseWidth / (2 * scaleFactor);
        float adjustedHeight = xScale * text_y * BaseHeight / (2 * scaleFactor);
        textLabel.transform.localPosition = new Vector3(adjustedWidth, adjustedHeight);
        textLabel.text = text;
        // The font size scales in the same way as the offsets. For example, size 40 with xScale 2
        // and scaleFactor 2 stays at 40.
        textLabel.GetComponent<Text>().fontSize = (int)(text_size * xScale / scaleFactor);
        Debug.Log(xScale);
        Debug.Log(scaleFactor);
    }

    public void Hide()
    {
        fullScreenCanvas.gameObject.SetActive(false);
    }

    public void Show()
    {
        fullScreenCanvas.gameObject.SetActive(true);
    }

    public void ShowInQueue(GameEvent ge)
    {
        DialogCoroutine.RunInSubqueue(ge, this);
    }

    public bool IsActive()
    {
        return fullScreenCanvas.gameObject.activeSelf;
    }
}
