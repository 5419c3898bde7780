/*
 * Runs in edit mode as well as play mode. On Awake it rebuilds a field of randomly chosen fog
 * sprites as children of Clouds, covering the bounds collider plus ten percent. Each Update it
 * hides every cloud whose position lies inside any cell's polygon collider.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EditorMap : MonoBehaviour
{
	public string Name;
	public GameObject CellsContainer;
	public GameObject MapObjectsContainer;
	public GameObject Effects;

	public GameObject Clouds;
	public List<Sprite> FogSprites;
	public BoxCollider2D BoundsCollider;

	private void Awake()
	{
		GenerateClouds();
	}

	public void GenerateClouds()
	{
		// Immediate destruction is used because this also runs in edit mode, where deferred
		// Destroy cannot be used.
		Clouds.DeleteAllChildrenImmediate();

		float cloudWidth = BoundsCollider.size.x * 1.1f;
		float cloudHeight = BoundsCollider.size.y * 1.1f;
		// Sorting order starts at 1000 and drops by one per row, so rows lower on the map draw
		// over the rows above them.
		int i = 1000;

		// Rows step by a quarter of the first fog sprite's height, so sprites overlap heavily; a
		// collider 10 units high gives cloudHeight 11 and rows from -5.5 up to just below 5.5.
		for (float z = -cloudHeight / 2f; z < cloudHeight / 2f; z += FogSprites[0].bounds.size.y / 4f)
		{
			for (float x = cloudWidth / 2f; x > -cloudWidth / 2f;)
			{
				var sprite = FogSprites[UnityEngine.Random.Range(0, FogSprites.Count)];
				// Columns run right to left in steps of 0.9 to 1.1 quarter-widths of the first
				// sprite. Because x is decreased before placing, the first sprite sits just left
				// of the right edge.
				x -= (Random.Range(0.9f, 1.1f)) * FogSprites[0].bounds.size.x / 4f;
				var go = new GameObject();
				var r = go.AddComponent<SpriteRenderer>();
				r.sprite = sprite;
				r.sortingLayerName = "FOW";
				r.sortingOrder = i;
				r.color = new Color(1, 1, 1, 1);
				go.transform.SetParent(Clouds.transform);
				go.transform.localScale = Vector3.one;
				// Each sprite is jittered vertically by up to 20% of its own height.
				go.transform.localPosition = new Vector3(x, z + Random.Range(-sprite.bounds.size.y * 0.2f, sprite.bounds.size.y * 0.2f), 0f);
			}
			i--;
		}

	}

	// Use this for initialization
	void Start()
	{
		// Start replaces the inspector reference with this object's own BoxCollider2D, while Awake
		// runs earlier and uses whatever reference was serialized.
		BoundsCollider = GetComponent<BoxCollider2D>();
	}
	
	// Update is called once per frame
	void Update()
	{
		//скрываем облака над клетками поля
		foreach (Transform cloud in Clouds.transform)
		{
			bool visible = true;
			foreach (Transform cell in CellsContainer.transform)
			{
				PolygonCollider2D col = cell.GetComponent<PolygonCollider2D>();
				// The cloud's world position is tested against each cell's polygon, and the first
				// hit hides it.
				if (col.OverlapPoint(cloud.position))
				{
					visible = false;
					break;
				}
			}
			cloud.gameObject.SetActive(visible);
		}
	}
}
