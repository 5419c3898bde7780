/*
 * Sizes a dialog's decorative frame to its content. The width snaps to MIN_WIDTH plus a whole
 * number of top-decor sprite widths, and the side columns stretch with the content height. Show
 * moves the dialog far off screen for its first draw, and Update moves it back one frame later.
 */
using UnityEngine;

public class DialogDecorator : MonoBehaviour
{
    private const int MIN_WIDTH = 144;

    private int TopDecorStep;

    public GameObject TopDecor;

    public GameObject LeftColumn;

    public GameObject RightColumn;

    public GameObject Scarabei;

    public GameObject Decorators;

    void Start()
    {
        // The step is the top decor sprite's pixel width. It has to be set before RebuildBorders
        // divides by it.
        TopDecorStep = (int)TopDecor.GetComponent<UnityEngine.UI.Image>().sprite.rect.width;
        RebuildBorders();
        Show();
    }

    private bool firstFrame = false;

    private Vector3 originalPosition;

    public bool HideForFirstDraw = true;

    private Vector3 REDRAW_POSITION = new Vector3(0, 10000, 0);

    public void Show()
    {
        // Runs once per first draw; with HideForFirstDraw off the dialog is never moved away.
        if (firstFrame || !HideForFirstDraw)
            return;

        firstFrame = true;
        originalPosition = transform.localPosition;
        transform.localPosition = REDRAW_POSITION;
        RebuildBorders();
    }

    void Update()
    {
        RebuildBorders();
        // Show sets the flag, so the first Update after Show only clears it; the restore happens
        // on the next Update.
        if (firstFrame)
        {
            firstFrame = false;
            return;
        }

        // Only a dialog still hidden for its first draw is put back, so a moved dialog stays.
        if (transform.localPosition == REDRAW_POSITION)
        {
            transform.localPosition = originalPosition;
        }
    }

    public void RebuildBorders()
    {
        // Casting to int truncates. For a content width of 300 and a step of 32, (300-144)/32+1 =
        // 5.875 becomes 5, giving 5*32+144 = 304. An exact fit such as 176 still gains a step:
        // (32/32+1)*32+144 = 208. Content 100 wide gives (-1.375+1) cast to 0, so the width is
        // 144.
        float bkWidth = (int)((Decorators.GetComponent<RectTransform>().rect.width - MIN_WIDTH) / TopDecorStep + 1) * TopDecorStep + MIN_WIDTH;
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bkWidth);

        float scarabeyHeight = 155;
        // For a content height of 400 the columns get 400-155+54 = 299.
        float bodyHeight = Decorators.GetComponent<RectTransform>().rect.height - scarabeyHeight + 54;

        LeftColumn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bodyHeight);
        RightColumn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bodyHeight);
    }
}
