/*
 * Builds the start-bonus screen and takes the player's name before play. Start clears any bonus
 * views already under the four column transforms, sorts the game model's bonuses by row, and
 * creates one bound view per bonus in the column its context names. Each context and view pair is
 * kept so Show can subscribe them again before showing the canvas. Picking a bonus first clears
 * the selection flags in its column, so a column holds at most one selected bonus. Play stores the
 * name, hides the canvas and asks the main menu for the tutorial question.
 */
using Assets.Scripts.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StartBonusController : MonoBehaviour
{
    public BonusView BonusView;

    public TooltipView Tooltip;

    public Transform firstColumn;
    public Transform secondColumn;
    public Transform thirdColumn;
    public Transform fourthColumn;

    public InputField UsernameField;

    public Canvas bonusCanvas;

    /// <summary>
    /// Context-to-view pairs made in Start; Show walks them to subscribe each view to its context
    /// again.
    /// </summary>
    private Dictionary<StartBonusContext, BonusView> resubscribe;

    public Button PlayButton;

    private void Start()
    {
        resubscribe = new Dictionary<StartBonusContext, BonusView>();
        var bonuses = GameModelProvider.GetGameModel().Bonuses;
        DeleteViews(firstColumn);
        DeleteViews(secondColumn);
        DeleteViews(thirdColumn);
        DeleteViews(fourthColumn);
        // Sorts the game model's own list in place; views are appended in this order, so within a
        // column they stack by Row.
        bonuses.Sort((b1, b2)=>b1.Row.CompareTo(b2.Row));
        foreach (var bonus in bonuses)
        {
            var context = new StartBonusContext(bonus);
            var bonusView = Instantiate(BonusView);
            bonusView.BindWith(context);
            resubscribe.Add(context, bonusView);
            bonusView.Tooltip = Tooltip;
            bonusView.OnSelected += Selected;
            switch (context.Column)
            {
                case 1:
                    bonusView.transform.SetParent(firstColumn);
                    break;
                case 2:
                    bonusView.transform.SetParent(secondColumn);
                    break;
                case 3:
                    bonusView.transform.SetParent(thirdColumn);
                    break;
                // Column 4 and any value outside 1 to 3 land in the fourth column, whereas
                // Selected only logs values outside 1 to 4.
                default:
                    bonusView.transform.SetParent(fourthColumn);
                    break;
            }
            // SetParent keeps world placement and so changes local scale and position; resetting
            // them lets the column place the view at normal size.
            bonusView.transform.localScale = Vector3.one;
            bonusView.transform.localPosition = Vector3.zero;
        }
        UsernameField.text = GlobalState.Instance.LastUsername;
    }

    public void Show()
    {
        foreach (var entry in resubscribe)
        {
            entry.Key.SubscribeView(entry.Value);
        }
        bonusCanvas.gameObject.SetActive(true);
    }

    public void Selected(StartBonusContext sbc)
    {
        switch (sbc.Column)
        {
            case 1:
                DeselectAll(firstColumn);
                break;
            case 2:
                DeselectAll(secondColumn);
                break;
            case 3:
                DeselectAll(thirdColumn);
                break;
            case 4:
                DeselectAll(fourthColumn);
                break;
            default:
                Debug.Log("Wrong column in started bonus " + sbc.ID);
                break;
        }
        // Set after DeselectAll, which also clears this bonus when it sits in that column, so the
        // new choice is kept.
        sbc.Selected = true;
        UpdatePlayButton();
    }

    private void UpdatePlayButton()
    {
    }

    /// <summary>
    /// Clears the flag on each direct child that has a BonusView; other children are skipped.
    /// </summary>
    private void DeselectAll(Transform columnObject)
    {
        foreach (Transform child in columnObject)
        {
            var bonusView = child.GetComponent<BonusView>();
            if (bonusView != null)
            {
                bonusView.GetContext().Selected = false;
            }
        }
    }

    private void DeleteViews(Transform columnObject)
    {
        // GetComponentsInChildren also returns views nested deeper and any on the column object
        // itself.
        var children = columnObject.GetComponentsInChildren<BonusView>();
        foreach (var child in children)
        {
            Destroy(child.gameObject);
        }
    }

    public void Play()
    {
        GameModelProvider.GetGameModel().Username = UsernameField.text;
        // A name made only of whitespace counts as empty, so "  " becomes the localized no-name
        // text, while the raw field text is still saved as the last username.
        if (GameModelProvider.GetGameModel().Username.Trim().Equals(string.Empty))
        {
            GameModelProvider.GetGameModel().Username = LocalizationManager.Get("ui_noname");
        }
        GlobalState.Instance.LastUsername = UsernameField.text;
        Back();
        FindObjectOfType<MainMenuController>().ShowTutorialQuestion();
    }

    public void Back()
    {
        bonusCanvas.gameObject.SetActive(false);
    }
}
