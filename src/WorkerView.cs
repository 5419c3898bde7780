/*
 * Worker card on a cell. Pressing the mouse on it, unless the mouse is locked, starts a card drag
 * from the parent CellView through the scene's CardController. Each frame the border lights only
 * while the cursor is over its box collider and neither a drag nor the effect queue is running. It
 * also sets its background sprite and swaps animator controllers on request.
 */
using UnityEngine;

//график на который можно нажать чтобы перетащить карточку
public class WorkerView : MonoBehaviour
{
	public SpriteRenderer Background;
	public Animator StateAnimaiton;

	public SpriteRenderer Border;
	public Sprite BorderOn;
	public Sprite BorderOff;
	public GameObject SecondCard;
	public GameObject ThirdCard;

	private CardController cardController;
	private BoxCollider2D boxCollider;
	private CellView cellView;

	// Use this for initialization
	void Start()
	{
		cardController = FindObjectOfType<CardController>();
		boxCollider = GetComponent<BoxCollider2D>();
		cellView = GetComponentInParent<CellView>();
	}

	void OnMouseDown()
	{
		if (MouseLocker.MouseLocked)
			return;
		//Говорим, что рабочего стоит перетягивать.
		cardController.OnStartMoving(cellView);
	}

	internal void SetBackground(string workerBackground)
	{
		Background.sprite = WorkerBackgroundProvider.GetSprite(workerBackground);
	}

	// Update is called once per frame
	void Update()
	{
		if (EffectQueue.IsRunning || cardController.InDrag)
		{
			Border.sprite = BorderOff;
		}
		else
		{
			//рамка выделена, если курсор над карточкой
			Border.sprite = boxCollider.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition))
				? BorderOn : BorderOff;
		}
	}

	public void SetAnimation(string animationId)
	{
		var otherState = WorkerAnimationController.GetAnimation(animationId);
		// If the same controller is already set, return so the running animation is not restarted
		// at a random time.
		if (otherState == StateAnimaiton.runtimeAnimatorController)
			return;

		StateAnimaiton.runtimeAnimatorController = otherState;
		// A new controller starts at a random point within its first clip, so workers sharing an
		// animation are out of step; a 2-second clip starts anywhere from 0 to 2.
		StateAnimaiton.SetTime(Random.Range(0f, StateAnimaiton.runtimeAnimatorController.animationClips[0].length));
	}
}
