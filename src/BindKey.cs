/*
 * Clicks the attached Button when the bound key fires for the chosen Input event. No click happens
 * if the button is not interactable or any locker object is active. A static flag, set on a click
 * and cleared in LateUpdate after every Update has run, allows at most one BindKey click per frame
 * across all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BindKey : MonoBehaviour
{
	public enum KeyEvent
	{
		GetKey,
		GetKeyDown,
		GetKeyUp
	}

	public KeyCode Key;
	public KeyEvent Event;
	Button button;

	Func<KeyCode, bool> selectedAction;

	public List<GameObject> lockers;
	static bool buttonProcessed = false;

	// Use this for initialization
	void Start()
	{
		button = GetComponent<Button>();
		switch (Event)
		{
			case KeyEvent.GetKey:
				selectedAction = Input.GetKey;
				break;
			case KeyEvent.GetKeyDown:
				selectedAction = Input.GetKeyDown;
				break;
			case KeyEvent.GetKeyUp:
				selectedAction = Input.GetKeyUp;
				break;
			default:
				selectedAction = Input.GetKeyUp;
				break;
		}
	}

	void Update()
	{
		if (!button.interactable)
			return;
		if (selectedAction(Key))
		{
			if (buttonProcessed)
				return;
			if (lockers != null)
			{
				foreach (var go in lockers)
				{
					if (go.activeSelf)
						return;
				}
			}
			buttonProcessed = true;
			button.onClick.Invoke();
		}
	}

	private void LateUpdate()
	{
		if(buttonProcessed)
			buttonProcessed = false;
	}
}
