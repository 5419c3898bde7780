/*
 * Drags a worker card. OnStartMoving records the source holder, shows the card and sets InDrag.
 * While the left mouse button is held, each Update moves the card to the cursor. On release,
 * FinishMoving picks a target holder and asks the population controller to move the worker from
 * the source to that target. All three steps do nothing while the effect queue runs, so a release
 * during effects keeps the drag open until the queue stops.
 */
using UnityEngine;

public class CardController : MonoBehaviour
{
	public PopulationViewController populationController;
	private Vector3 home_point;
	public GameObject VisualPart;
	public bool InDrag = false;
	private SoundController soundController;

	public MapViewController mapViewController;
	public float StickDistance = 1f;

	public AudioClip TakeCardSound;
	public AudioClip FreeCardSound;

	public CurrentBuildingView buildingView;
	public CardBoxView cardBoxView;

	private BoxCollider2D cardBoxCollider;
	private BoxCollider2D buildingViewCollider;

	private ICardHolder from;

	// Use this for initialization
	void Start()
	{
		// The start position is saved so GoHome can snap the card back after every drop.
		home_point = transform.localPosition;
		VisualPart.SetActive(false);
		soundController = FindObjectOfType<SoundController>();


		cardBoxCollider = cardBoxView.GetComponent<BoxCollider2D>();
		buildingViewCollider = buildingView.GetComponent<BoxCollider2D>();
	}

	public void GoHome()
	{
		transform.localPosition = home_point;
	}

	public void OnStartMoving(ICardHolder source)
	{
		if (EffectQueue.IsRunning)
			return;
		VisualPart.SetActive(true);
		from = source;
		InDrag = true;
		soundController.PlayButton(TakeCardSound);
	}

	// Update is called once per frame
	void Update()
	{
		if (!InDrag)
			return;
		if (Input.GetMouseButton(0))
		{
			OnMoving();
		}
		else
		{
			FinishMoving();
		}
	}

	private void FinishMoving()
	{
		if (EffectQueue.IsRunning)
			return;

		//бросаем обратно на клетку или в карточный архив
		InDrag = false;
		ICardHolder target = null;
		if (cardBoxCollider.OverlapPoint(transform.position))
		{
			target = cardBoxView;
		}

		// This is checked after the card box, so where both colliders contain the point, the
		// building view wins.
		if (buildingView.gameObject.activeSelf && buildingViewCollider.OverlapPoint(transform.position))
		{
			target = buildingView;
		}

		if (target == null) //пытаемся найти клетку
		{
			var min_dist = 10000f;
			foreach (var cell in mapViewController.cells)
			{
				if (!cell.activeSelf)
					continue;
				if (!cell.GetComponent<CellView>().GetContext().CanPlaceWorker)
				{
					continue;
				}
				// Among active cells that accept a worker, the nearest one within StickDistance
				// wins. For example, with StickDistance 1, cells at 0.6 and 0.4 pick the 0.4 one,
				// and a cell at 1.2 is never chosen.
				var currentDist = ((Vector2)transform.position - (Vector2)cell.transform.position).magnitude;
				if (currentDist < StickDistance && currentDist < min_dist)
				{
					min_dist = currentDist;
					target = cell.GetComponent<CellView>();
				}
			}
		}

		if (target == null) //в случае неудачи относим в карточный архив
		{
			target = cardBoxView;
		}

		VisualPart.SetActive(false);
		GoHome();

		//способствуем переносу карточки
		populationController.MoveWorker(from, target);
		soundController.PlayButton(FreeCardSound);
	}

	private void OnMoving()
	{
		if (EffectQueue.IsRunning)
			return;
		//2d-shit
		var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// With a zero-depth mouse position the converted point takes the camera's z, so resetting
		// z keeps the card on the z = 0 plane.
		pos.z = 0;
		transform.position = pos;
	}
}
