/*
 * Wraps ButtonWithTooltip's Interactable flag so that disabling the button also gives its inner
 * icon disabledMaterial, and enabling it restores the default material by clearing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableSwitcher : MonoBehaviour {

    [SerializeField]
    Image innerIcon;

    [SerializeField]
    Material disabledMaterial;

    ButtonWithTooltip button;

	// Use this for initialization
	void Start () {
        button = GetComponent<ButtonWithTooltip>();
	}
	
	public bool Interactable
    {
        get
        {
            return button.Interactable;
        }
        set
        {
            button.Interactable = value;
            innerIcon.material = value ? null : disabledMaterial;
        }
    }
}
