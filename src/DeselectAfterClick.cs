/*
 * Clears the EventSystem's selection whenever the attached button is clicked or the pointer leaves
 * the object, so the control does not stay selected. The EventSystem is found by the object name
 * "EventSystem" at Start. The click listener added there is removed on destroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeselectAfterClick : MonoBehaviour, IPointerExitHandler
{

    private EventSystem myEventSystem;
    // Use this for initialization
    void Start()
    {
        myEventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(DeselectControl);
        }

    }

    void OnMouseExit()
    {
        DeselectControl();
    }

    void DeselectControl()
    {
        myEventSystem.SetSelectedGameObject(null);
    }

    void OnDestroy()
    {
        myEventSystem = null;
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(DeselectControl);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        DeselectControl();
    }
}
