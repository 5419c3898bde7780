using UnityEngine;

/// <summary>
/// Exit confirmation; Escape queues it through DialogCoroutine unless it is already queued or open.
/// </summary>
public class ConfirmationController : MonoBehaviour, IDialog  {
	public Canvas ConfirmationCanvas;
	bool inqueue;

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !inqueue)
			ShowConfirmationDialog ();
	}

	public void ShowConfirmationDialog()
	{
		inqueue = true;
		DialogCoroutine.Run (this);
	}

	public void HideConfirmationCanvas()
	{
		inqueue = false;		
		ConfirmationCanvas.gameObject.SetActive(false);
	}

	public void Show()
	{
		ConfirmationCanvas.gameObject.SetActive(true);	
	}

	public bool IsActive()
	{
		return ConfirmationCanvas.gameObject.activeSelf;
	}
}
