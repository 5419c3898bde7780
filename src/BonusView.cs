/*
 * Displays one start bonus from its StartBonusContext and turns pointer events into selection and
 * a tooltip. UpdateState fills the name, picture and selected frame from the context; a click
 * hands that context to OnSelected listeners, and the tooltip follows the pointer in and out.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// One start bonus in the picker: its name and picture, highlighted while selected. A click
    /// selects it; hovering shows its description.
    /// </summary>
    public class BonusView : ContextView<StartBonusContext>, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Text NameLabel;
        public Image Image;
        public GameObject SelectedFrame;
        public TooltipView Tooltip;

        /// <summary>
        /// Raised on click with this view's context; with no subscribers a click does nothing.
        /// </summary>
        public event Action<StartBonusContext> OnSelected;

        protected override void UpdateState()
        {
            NameLabel.text = LocalizationManager.Get(GetContext().Name);
            Image.sprite = FrescProvider.GetIcon(GetContext().ImageID);
            SelectedFrame.SetActive(GetContext().Selected);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnSelected != null)
            {
                OnSelected(GetContext());
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The tooltip moves onto this view before showing, with the name above the
            // description.
            Tooltip.transform.position = transform.position;
            Tooltip.text = LocalizationManager.Get(GetContext().Name) + "\n" + LocalizationManager.Get(GetContext().Description);
            Tooltip.ShowImmediately();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Tooltip.HideImmediately();
        }
    }
}
