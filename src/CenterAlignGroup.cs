/*
 * Custom UI layout that places same-sized children in rows and spreads each row's items evenly
 * across the rect width. UpdateRows works out the column and row counts from the width and the
 * child count. The vertical input pass and the horizontal pass each recompute those counts, and
 * the vertical placement reuses perRow from the last recompute.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CenterAlignGroup : LayoutGroup
{
    public float ElementWidth;
    public float ElementHeight;
    public float VerticalSpacing;

    public int perRow;
    public int rows;

    public override void CalculateLayoutInputVertical()
    {
        UpdateRows();
        // Min height is one element. Preferred height is all rows with spacing between them but
        // not after the last, e.g. 2 rows of 80 with spacing 20 give 180. Flexible size is 0.
        SetLayoutInputForAxis(ElementHeight, (ElementHeight + VerticalSpacing) * rows - VerticalSpacing, 0, 1);
    }

    private void UpdateRows()
    {
        // Width 500, ElementWidth 100, 7 children: perRow = min(5, 7) = 5 and rows = 7/5 + 1 = 2,
        // kept because 7 % 5 = 2. With 10 children rows is 3, then drops to 2. A count of 0 is
        // raised to 1 so the divisions below never divide by zero.
        perRow = (int)Math.Min(this.rectTransform.sizeDelta.x / ElementWidth, this.rectTransform.childCount);
        if (perRow == 0)
            perRow++;
        rows = this.rectTransform.childCount / perRow + 1;
        if (this.rectTransform.childCount % perRow == 0)
            rows--;
    }

    public override void SetLayoutHorizontal()
    {
        UpdateRows();

        int i = 0;
        foreach (RectTransform item in rectTransform)
        {
            i = item.GetSiblingIndex();
            float columnWidth = this.rectTransform.sizeDelta.x / perRow;
            int columnId = i % perRow;
            //Последние элементы на последней строчке в той же ширине, что и другие
            if (rectTransform.childCount % perRow > 0 && perRow * (rows - 1) <= i)
            {
                columnWidth = this.rectTransform.sizeDelta.x / (rectTransform.childCount % perRow);
            }
            float xPosition = columnWidth / 2 + columnWidth * columnId - ElementWidth / 2;
            SetChildAlongAxis(item, 0, xPosition, ElementWidth);
        }
    }

    public override void SetLayoutVertical()
    {
        foreach (RectTransform item in rectTransform)
        {
            int rowNmber = item.GetSiblingIndex() / perRow;
            // Row n starts n·(ElementHeight + VerticalSpacing) from the top, e.g. height 80 and
            // spacing 20 put row 2 at 200.
            float yPosition = (ElementHeight + VerticalSpacing) * rowNmber;
            if (rowNmber == 0)
                yPosition = ElementHeight * rowNmber;
            SetChildAlongAxis(item, 1, yPosition, ElementHeight);
        }
    }
}
