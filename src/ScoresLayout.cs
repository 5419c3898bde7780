/*
 * Scores dialog layout with a quest list and a grid of bonus icons, one of them optional. Toggling
 * the extra icon sets the grid spacing to 25 when it is shown and 40 when it is hidden.
 * AddQuestRow turns a win type into a localized status and a bonus: gold 3, silver 2, bronze 1,
 * otherwise 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScoresLayout : InformationLayout
{
    public GameObject QuestsContainer;

    public IconsRichText Total;

    public IconsRichText PrologueScore;

    public ScoresIconView Icon1;

    public ScoresIconView Icon2;

    public ScoresIconView Icon3;

    public ScoresIconView Icon4;

    public ScoresIconView ExtraIcon;

    public ChallengeRowView RowPrefab;

    public GridLayoutGroup iconsLayoutGroup;

    public void ShowExtraIcon(string icon, string tooltip)
    {
        ExtraIcon.gameObject.SetActive(true);
        ExtraIcon.Icon.sprite = IconProvider.GetIcon(icon);
        ExtraIcon.TooltipText = tooltip;
        iconsLayoutGroup.spacing = new Vector2(25f, 0);
    }

    public void HideExtraIcon()
    {
        ExtraIcon.gameObject.SetActive(false);
        iconsLayoutGroup.spacing = new Vector2(40f, 0);
    }

    public void AddQuestRow(string name, string winType)
    {
        string type = string.Empty;
        int startBonus = 0;
        switch (winType)
        {
            case "gold":
                type = "general_scores_descr3";
                startBonus = 3;
                break;
            case "silver":
                type = "general_scores_descr4";
                startBonus = 2;
                break;
            case "bronze":
                type = "general_scores_descr5";
                startBonus = 1;
                break;
            case "fail":
                type = "general_scores_descr6";
                break;
            case "miss":
                type = "general_scores_descr7";
                break;
            // Unknown win types get the same status key as "miss" and no bonus.
            default:
                type = "general_scores_descr7";
                break;
        }
        ChallengeRowView tr = Instantiate(RowPrefab);
        tr.Name.text = name;
        tr.Status.text = LocalizationManager.Get(type);
        // Silver gives a green "+2"; fail and miss keep a plain "0".
        tr.Score.text = startBonus.ToString();
        if(startBonus > 0)
        {
            tr.Score.text = string.Format("<color=green>+{0}</color>", startBonus);
        }
        // Rows are appended to QuestsContainer with their scale reset.
        tr.transform.SetParent(QuestsContainer.transform);
        tr.transform.localScale = Vector3.one;
    }
}
