/*
 * Draws the current map context as cell views, map object views and effects, with a fog-of-war
 * layer over them, and switches these when the game's current map changes. Fog is built once in
 * Start, in one of two modes. In simple mode it is one 1024-pixel texture whose per-pixel counters
 * are raised by explored cells. In rich mode it is a grid of fog sprites, each tracking the
 * explored cells that uncover it. Per-cell overlap results are cached, and the views built for a
 * map context are kept when it is left and reused when it returns.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MapViewController : ContextView<MapContext>
{

    /// <summary>
    /// Only the newest controller is kept; Awake destroys the GameObject of any previous one.
    /// </summary>
    private static MapViewController _mapViewController;
    public static MapViewController GetCurrent() { return _mapViewController; }
    /// <summary>
    /// Side length in pixels of the square fog texture and of the loops over fogTextureMap;
    /// fogWorldSize world units are spread across it.
    /// </summary>
    private static int FOG_TEXTURE_SIZE = 1024;
    public GameObject MapBase;
    public GameObject CellsContainer;
    public GameObject MapObjects;
    public GameObject MapEffects;
    public GameObject FOW;
    public GameObject FOWLive;
    public GameObject CellPrefab;
    public List<Sprite> FogSprites;
    public GameObject FowEffect;
    public float FogSpeed = 1F;
    public float CloudSpeed = 1F;
    public MapDecoratorController Decorator;
    public MapDragController mapDragController;
    public Transform Viewport;

    private Bounds cloudEffectBounds;


    public List<GameObject> cells { get; private set; }

    private List<GameObject> mapObjects;
    private List<GameObject> effects;

    private SoundController soundController;

    /// <summary>
    /// Views built for a map context, stored by SaveCurrentContext when that map is left and
    /// swapped back in by SetCells.
    /// </summary>
    private Dictionary<MapContext, List<GameObject>> contextAndCells;
    private Dictionary<MapContext, List<GameObject>> contextAndObjects;
    private Dictionary<MapContext, List<GameObject>> contextAndEffects;

    /// <summary>
    /// Cache of the rich-fog sprites whose positions lie inside each cell's border polygon.
    /// </summary>
    private Dictionary<CellView, List<GameObject>> fogMap;
    /// <summary>
    /// Cache of each cell's pixel mask over the whole fog texture, with the bounds that mask
    /// covers.
    /// </summary>
    private Dictionary<CellView, Tuple<Bounds, bool[,]>> fogMapPixels;
    /// <summary>
    /// For each rich-fog sprite, the explored cells currently uncovering it; a sprite is hidden
    /// while its list is non-empty.
    /// </summary>
    private Dictionary<GameObject, List<CellView>> exploreMap;

    public Texture2D baseFogTexture;
    private Texture2D targetFogTexture;

    /// <summary>
    /// Counts, per fog pixel, how many explored cells cover it; any count above zero makes that
    /// pixel transparent.
    /// </summary>
    private int[,] fogTextureMap;
    private SpriteRenderer targetFogSpriteRenderer;

    private bool UseSimpleFow;

    private void Awake()
    {
        // Read once, so the fog mode does not change for this controller's lifetime.
        UseSimpleFow = GlobalState.Instance.UseGrapicOptimization;

		// Sized from the base texture while the loops run to FOG_TEXTURE_SIZE, so the base texture
		// has to be at least that size on each side.
		fogTextureMap = new int[baseFogTexture.width, baseFogTexture.height];


        if (_mapViewController != null)
        {
            Destroy(_mapViewController.gameObject);
            _mapViewController = null;
        }
        _mapViewController = this;
        cells = new List<GameObject>();
        mapObjects = new List<GameObject>();
        effects = new List<GameObject>();
        contextAndCells = new Dictionary<MapContext, List<GameObject>>();
        contextAndObjects = new Dictionary<MapContext, List<GameObject>>();
        contextAndEffects = new Dictionary<MapContext, List<GameObject>>();
        fogMap = new Dictionary<CellView, List<GameObject>>();
        fogMapPixels = new Dictionary<CellView, Tuple<Bounds, bool[,]>>();
        exploreMap = new Dictionary<GameObject, List<CellView>>();
    }

    private void LogStopwatch(Stopwatch sw, string label)
    {
    }

    private void Start()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // Containers are emptied before anything is built so leftover scene children do not join
        // the fog or the view lists.
        CellsContainer.DeleteAllChildren();
        MapObjects.DeleteAllChildren();
        MapEffects.DeleteAllChildren();
        FOW.DeleteAllChildren();

        GameController.CurrentGameContext().SubscribeView(this);

        soundController = FindObjectOfType<SoundController>();

        LogStopwatch(sw, "before");
        // Fog has to exist before SetMapContext, whose ActualizeFog writes into it; its size comes
        // from the larger of the City and Egypt bounds so one fog layer fits either map.
        GenerateFog();
        LogStopwatch(sw, "Generate fog");
        SetMapContext(GameContext.Current.City);
        LogStopwatch(sw, "Set city contex");

        // The drifting cloud layer is used only with rich fog on non-mobile devices.
        FOWLive.SetActive(!InfoWrapper.IsMobile && !UseSimpleFow);

        sw.Stop();
    }

    private List<GameObject> getFogForMe(CellView cellView)
    {
        if (fogMap.ContainsKey(cellView))
        {
            return fogMap[cellView];
        }

        var list = new List<GameObject>();
        var polygonCollider2D = cellView.GetComponent<PolygonCollider2D>();

        // Cells keep their colliders disabled (see SetCells), so the collider is enabled only for
        // these overlap tests.
        polygonCollider2D.enabled = true;

        // Only direct children of FOW are tested, and GenerateRichFog creates one per fog sprite,
        // so every hit has an exploreMap entry.
        foreach (Transform fog in FOW.transform)
        {
            if (polygonCollider2D.OverlapPoint(fog.position))
            {
                list.Add(fog.gameObject);
            }
        }

        polygonCollider2D.enabled = false;

        fogMap.Add(cellView, list);
        return list;
    }

    private Tuple<Bounds, bool[,]> getPixelFogForMe(CellView cellView)
    {
        if (fogMapPixels.ContainsKey(cellView))
        {
            return fogMapPixels[cellView];
        }

        var polygonCollider2D = cellView.GetComponent<PolygonCollider2D>();

        polygonCollider2D.enabled = true;

        // The mask always spans the whole texture, so ActualizePixelFogForMe reads bounds from 0
        // to FOG_TEXTURE_SIZE on both axes.
        var xlimit_min = 0;
        var xlimit_max = FOG_TEXTURE_SIZE;
        var ylimit_min = 0;
        var ylimit_max = FOG_TEXTURE_SIZE;

        int width = xlimit_max - xlimit_min;
        int height = ylimit_max - ylimit_min;

        var r = new bool[width, height];

        // Tests every pixel of the texture, over a million OverlapPoint calls for one cell, which
        // is why the result is cached.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // ScreenToWorld gives a position in the cell container's local space; the parent's
                // TransformPoint turns it into the world space that OverlapPoint uses.
                var pixelPosition = (Vector2) polygonCollider2D.transform.parent.TransformPoint(ScreenToWorld(x + xlimit_min, y + ylimit_min));
                r[x, y] = polygonCollider2D.OverlapPoint(pixelPosition);
            }
        }

        polygonCollider2D.enabled = false;

        var bounds = new Bounds();
        bounds.SetMinMax(new Vector3(xlimit_min, ylimit_min), new Vector3(xlimit_max, ylimit_max));

        var tuple = new Tuple<Bounds, bool[,]>(bounds, r);

        fogMapPixels.Add(cellView, tuple);

        return tuple;
    }

    public void ActualizePixelFogForMe(CellView cellView, bool quite = false)
    {
        // Only explored cells raise counters and nothing here lowers them, so a cell that stops
        // being explored shows up only after ActualizePixelFog resets the map.
        var isExplored = cellView.GetContext().IsExplored;
        if (isExplored)
        {
            var tuple = getPixelFogForMe(cellView);
            int xmin = (int) tuple.First.min.x;
            int ymin = (int) tuple.First.min.y;
            // With the full-texture bounds these come out as 0, 0, 1024 and 1024.
            int xmax = (int) (tuple.First.max.x - tuple.First.min.x);
            int ymax = (int) (tuple.First.max.y - tuple.First.min.y);

            for (int x = 0; x < xmax; x++)
            {
                for (int y = 0; y < ymax; y++)
                {
                    if (tuple.Second[x, y])
                    {
                        fogTextureMap[xmin + x, ymin + y] += 1;
                    }
                }
            }
        }

        // Batch callers pass quite as true and draw once after every cell has been processed.
        if (!quite)
        {
            DrawPixelFog();
        }
    }

    public void ActualizeRichFogForMe(CellView cellView, bool quite = false)
    {
        bool isVisible = cellView.GetContext().IsExplored;

        var fogList = getFogForMe(cellView);

        foreach (var fog in fogList)
        {
            // An explored cell that is still animating its exploration does not uncover its fog
            // yet; ExploreEffect clears AnimateExploring afterwards and marks the cell dirty.
            if (isVisible && !cellView.GetContext().AnimateExploring)
            {
                if (!exploreMap[fog].Contains(cellView))
                {
                    exploreMap[fog].Add(cellView);
                }
            }
            else
            {
                // An unexplored cell releases the fog it held, so a sprite shared by two cells
                // stays hidden while the other cell is still explored.
                if (!isVisible)
                {
                    if (exploreMap[fog].Contains(cellView))
                    {
                        exploreMap[fog].Remove(cellView);
                    }
                }
            }
        }

        if (!quite)
        {
            DrawRichFog();
        }
    }

    public void ActualizeFogForMe(CellView cellView, bool quite = false)
    {
        if (UseSimpleFow)
        {
            ActualizePixelFogForMe(cellView, quite);
        }
        else
        {
            ActualizeRichFogForMe(cellView, quite);
        }
    }

    Vector3 WorldToScreen(Vector3 c)
    {
        var textureSize = FOG_TEXTURE_SIZE;
        // With fogWorldSize 20, pixelInUnit is 51.2, so world (0, 0) maps to pixel (512, 512) and
        // world (5, 0) to pixel (768, 512).
        var pixelInUnit = textureSize/fogWorldSize;

        return new Vector3(
            c.x*pixelInUnit + textureSize/2,
            c.y*pixelInUnit + textureSize/2
        );
    }

    Vector3 ScreenToWorld(Vector3 c)
    {
        return ScreenToWorld(c.x, c.y);
    }
    Vector3 ScreenToWorld(float x, float y)
    {
        var textureSize = FOG_TEXTURE_SIZE;
        // Inverse of WorldToScreen: with fogWorldSize 20, pixel (0, 0) maps to (-10, -10), so the
        // texture covers fogWorldSize units centred on the origin.
        var pixelInUnit = textureSize/fogWorldSize;

        return new Vector3(
            (x - textureSize/2)/pixelInUnit,
            (y - textureSize/2)/pixelInUnit
        );
    }

    public void PlayExploreEffect(CellView cell)
    {
        EffectQueue.Add(() => ExploreEffect(cell));
    }

    IEnumerator ExploreEffect(CellView cellView)
    {
        // One frame passes before the cell is activated and the sound played.
        yield return null;
        cellView.gameObject.SetActive(true);

        FindObjectOfType<SoundController>().PlayImmediately("order_explore_whoosh");

        if (!UseSimpleFow)
        {
            var polygonCollider2D = cellView.GetComponent<PolygonCollider2D>();
            var fogs = new List<Transform>();
            var fogs_positions = new List<Vector3>();
            var fogs_directions = new List<Vector3>();

            foreach (var fog in getFogForMe(cellView))
            {
                // Each covering fog sprite fades out over one second while drifting outward from
                // the cell's center at FogSpeed units per second.
                fog.gameObject.GetComponent<FadeController>().FadeOut(1);
                fogs.Add(fog.transform);
                fogs_positions.Add(fog.transform.position);
                fogs_directions.Add((fog.transform.position - polygonCollider2D.bounds.center).normalized);
            }

            float time = 0;
            while (time < 1)
            {
                time += Time.deltaTime;

                for (int i = 0; i < fogs.Count; i++)
                {
                    fogs[i].position += fogs_directions[i]*FogSpeed*Time.deltaTime;
                }

                yield return null;
            }

            // Positions are restored after the fade so a later Show puts each sprite back where
            // GenerateRichFog placed it.
            for (int i = 0; i < fogs.Count; i++)
            {
                fogs[i].position = fogs_positions[i];
            }
        }

        // Clearing this lets ActualizeRichFogForMe count the cell as uncovering its fog.
        cellView.GetContext().AnimateExploring = false;

        cellView.MarkDirty();
    }

    private void SetMapContext(MapContext context)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // Views of the map being left are stored before BindWith changes GetContext, because the
        // cache is keyed by the current context.
        SaveCurrentContext();

        LogStopwatch(sw, "Save current context");
        BindWith(context);
        LogStopwatch(sw, "Bind");

        

        var oldScale = Viewport.localScale;
        // The viewport is held at scale one while decor, cells and fog are built and restored
        // afterwards, so world positions read while building do not depend on the current zoom.
        Viewport.localScale = Vector3.one;
        Decorator.BuildDecor(new Vector2(context.BoundsX, context.BoundsY));
        LogStopwatch(sw, "Build decor");
        SetCells();
        LogStopwatch(sw, "Set cells");
        ActualizeFog();
        LogStopwatch(sw, "Actualize fog");
        Viewport.localScale = oldScale;

        mapDragController.FitBest();
    }

    private void SaveCurrentContext()
    {
        // Runs only the first time a context is left; on later visits its lists are already
        // cached, and SetCells hides the shown objects before swapping.
        if (GetContext() != null && !contextAndCells.ContainsKey(GetContext()))
        {
            contextAndCells.Add(GetContext(), cells);

            // Cells are marked dirty rather than deactivated; the objects and effects below are
            // deactivated.
            foreach (GameObject cell in cells)
            {
                cell.GetComponent<CellView>().MarkDirty();
            }

            // Fresh lists are needed because the stored ones now belong to the cache.
            cells = new List<GameObject>();

            contextAndObjects.Add(GetContext(), mapObjects);

            foreach (var mapObject in mapObjects)
            {
                mapObject.SetActive(false);
            }
            mapObjects = new List<GameObject>();

            contextAndEffects.Add(GetContext(), effects);

            foreach (var effect in effects)
            {
                effect.SetActive(false);
            }
            effects = new List<GameObject>();
        }
    }

    private void GenerateFog()
    {
        if (UseSimpleFow)
        {
            GeneratePixelFog();
        }
        else
        {
            GenerateRichFog();
        }
    }

    private void GeneratePixelFog()
    {
        int textureWidth = FOG_TEXTURE_SIZE;
        int textureHeight = FOG_TEXTURE_SIZE;

        FOW.DeleteAllChildren();

        // Both maps share one fog layer, 10% larger than the bigger of the two on each axis; City
        // BoundsX 30 and Egypt BoundsX 40 give 44 units.
        var cityWorldSizeX = Mathf.Max(GameContext.Current.City.BoundsX, GameContext.Current.Egypt.BoundsX)*1.1f;
        var cityWorldSizeY = Mathf.Max(GameContext.Current.City.BoundsY, GameContext.Current.Egypt.BoundsY)*1.1f;

        // The texture is square, so it spans the larger of the two sizes; WorldToScreen and
        // ScreenToWorld use this value.
        fogWorldSize = Mathf.Max(cityWorldSizeX, cityWorldSizeY);

        targetFogTexture = new Texture2D(textureWidth, textureHeight);

        var targetFogObject = new GameObject();
        targetFogObject.transform.SetParent(FOW.transform);
        targetFogObject.layer = 9;

        targetFogSpriteRenderer = targetFogObject.AddComponent<SpriteRenderer>();

        targetFogSpriteRenderer.sortingLayerName = "FOW";
        targetFogSpriteRenderer.sortingOrder = 9000;
        targetFogSpriteRenderer.color = new Color(1, 1, 1, 1);

        targetFogSpriteRenderer.sprite = Sprite.Create(targetFogTexture,
            new Rect(0, 0, textureWidth, textureHeight), new Vector2(0.5f, 0.5f)
            );

        targetFogObject.transform.localPosition = Vector3.zero;

		// Scaling by ws stretches the texture over the larger world size; at 100 pixels per unit
		// the sprite spans 10.24 units, so a 44-unit map needs ws of about 4.3.
		float spriteWorldSize = FOG_TEXTURE_SIZE / targetFogSpriteRenderer.sprite.pixelsPerUnit;
		float scaleX = cityWorldSizeX / spriteWorldSize;
		float scaleY = cityWorldSizeY / spriteWorldSize;
		float ws = Mathf.Max (scaleX, scaleY);

        targetFogObject.transform.localScale = new Vector3(ws, ws);

        // Pixels are read once here, and DrawPixelFog then rewrites only their alpha.
        baseTexturePixels = baseFogTexture.GetPixels32();
    }

    private void GenerateRichFog()
    {
        FOW.DeleteAllChildren();

        var cityWorldSizeX = Mathf.Max(GameContext.Current.City.BoundsX, GameContext.Current.Egypt.BoundsX)*1.1f;
        var cityWorldSizeY = Mathf.Max(GameContext.Current.City.BoundsY, GameContext.Current.Egypt.BoundsY)*1.1f;

        int order = 9000;

        // Rows run bottom to top and each row's sprites right to left; each new row lowers
        // sortingOrder by one, so lower rows draw over higher ones.
        for (float y = -cityWorldSizeY/2; y < cityWorldSizeY/2; )
        {
            for (float x = cityWorldSizeX/2; x > -cityWorldSizeX/2; )
            {
                // Random.Range with integers excludes the upper bound, so any sprite in FogSprites
                // may be picked.
                var fogSprite = FogSprites[UnityEngine.Random.Range(0, FogSprites.Count)];
                // Sprites step about a quarter of the first sprite's width, varied by ten percent
                // either way, so they overlap heavily; a 4-unit-wide sprite gives steps between
                // 0.9 and 1.1 units.
                x -= UnityEngine.Random.Range(0.9f, 1.1f)*FogSprites[0].bounds.size.x/4;

                var fog = new GameObject();
                fog.isStatic = true;
                fog.layer = 9;
                var sr = fog.AddComponent<SpriteRenderer>();
                sr.sprite = fogSprite;
                sr.sortingLayerName = "FOW";
                sr.sortingOrder = order;
                sr.color = new Color(1, 1, 1, 1);
                fog.transform.SetParent(FOW.transform);
                fog.transform.localScale = Vector3.one;
                // A vertical jitter of up to 20% of the sprite's height breaks up the row lines.
                fog.transform.localPosition = new Vector3(x, y + UnityEngine.Random.Range(-fogSprite.bounds.size.y*0.2f, fogSprite.bounds.size.y*0.2f));
                fog.AddComponent<FadeController>();
                // Every fog sprite starts with an empty list, which DrawRichFog treats as covered.
                this.exploreMap.Add(fog, new List<CellView>());
            }
            y += FogSprites[0].bounds.size.y/4;
            order--;
        }
    }

    private void ActualizeFog()
    {
        if (UseSimpleFow)
        {
            ActualizePixelFog();
        }
        else
        {
            ActualizeRichFog();
        }
    }

    private void ActualizePixelFog()
    {
        // All counters are reset first because ActualizePixelFogForMe only ever adds to them.
        for (var x = 0; x < FOG_TEXTURE_SIZE; x++)
        {
            for (var y = 0; y < FOG_TEXTURE_SIZE; y++)
            {
                fogTextureMap[x, y] = 0;
            }
        }


        foreach (var cellGO in cells)
        {
            var cellView = cellGO.GetComponent<CellView>();

            ActualizePixelFogForMe(cellView, true);

        }

        DrawPixelFog();
    }

    private void ActualizeRichFog()
    {
        // Lists are cleared rather than removed so each fog sprite keeps its entry.
        foreach (var fog in exploreMap.Keys)
        {
            exploreMap[fog].Clear();
        }

        foreach (var cellGO in cells)
        {
            var cellView = cellGO.GetComponent<CellView>();

            ActualizeRichFogForMe(cellView, true);
        }

        DrawRichFog();
    }

    private void DrawFog()
    {
        if (UseSimpleFow)
        {
            DrawPixelFog();
        }
        else
        {
            DrawRichFog();
        }
    }

    private void DrawPixelFog()
    {
        for (int x = 0; x < FOG_TEXTURE_SIZE; x++)
        {
            for (int y = 0; y < FOG_TEXTURE_SIZE; y++)
            {
                if (fogTextureMap[x, y] > 0)
                {
                    // Row-major index into the array from GetPixels32; alpha 0 lets the map show
                    // through an uncovered pixel and 255 keeps the base fog.
                    baseTexturePixels[y*FOG_TEXTURE_SIZE + x].a = 0;
                }
                else
                {
                    baseTexturePixels[y*FOG_TEXTURE_SIZE + x].a = 255;
                }
            }
        }

        targetFogTexture.SetPixels32(baseTexturePixels);
        targetFogTexture.Apply();
    }

    private void DrawRichFog()
    {
        foreach (var fogEntry in exploreMap)
        {
            if (exploreMap[fogEntry.Key].Count > 0)
            {
                fogEntry.Key.GetComponent<FadeController>().Hide();
            }
            else
            {
                fogEntry.Key.GetComponent<FadeController>().Show();
            }
        }
    }

    private void SetCells()
    {
        // A stored context reuses its views: the views shown now are hidden, the cached lists are
        // swapped in, and each view is refreshed.
        if (contextAndCells.ContainsKey(GetContext()))
        {
            foreach (var cell in cells)
            {
                cell.GetComponent<CellView>().MarkDirty();
            }
            foreach (var mapObject in mapObjects)
            {
                // These can still be the lists of the map just left when SaveCurrentContext
                // skipped storing them, so they are hidden here.
                mapObject.SetActive(false);
            }
            foreach (var effect in effects)
            {
                effect.SetActive(false);
            }
            cells = contextAndCells[GetContext()];
            mapObjects = contextAndObjects[GetContext()];
            effects = contextAndEffects[GetContext()];

            foreach (var cell in cells)
            {
                cell.GetComponent<CellView>().MarkDirty();
            }
            foreach (var mapObject in mapObjects)
            {
                // Actualize sets each object to its visibility without a fade.
                mapObject.GetComponent<MapObjectView>().Actualize();
            }
            foreach (var effect in effects)
            {
                effect.SetActive(true);
            }
        }
        else
        {

            foreach (CellContext cellContext in GetContext().Cells.Values)
            {
                var cell = Instantiate(CellPrefab);
                var cellView = cell.GetComponent<CellView>();
                cellView.mapController = this;
                // Each cell view listens to its context, to every resource its cell holds, and to
                // the context's OnExplored event.
                cellView.BindWith(cellContext);

                cell.name = cellContext.ID;
                foreach (var cellResourceContext in cellContext.CellResources.Values)
                {
                    cellResourceContext.Resource.SubscribeView(cellView);
                }

                cell.transform.parent = CellsContainer.transform;
                cell.transform.localPosition = cellContext.Position;

                cell.GetComponent<PolygonCollider2D>().points = cellContext.Borders;
                // The border polygon is kept for the fog overlap tests and stays disabled except
                // during them.
                cell.GetComponent<PolygonCollider2D>().enabled = false;

                cellContext.OnExplored += cellView.OnExplored;

                cells.Add(cell);
            }

            foreach (var mapObject in GetContext().MapObjects.Values)
            {
                GameObject go = new GameObject(mapObject.ID);
                var mapObjectView = go.AddComponent<MapObjectView>();
                mapObjectView.transform.SetParent(MapObjects.transform);
                mapObjectView.transform.localScale = Vector3.one;
                mapObjectView.mapController = this;
                // MapObjectView uses this reference to check membership in the current map's
                // objects.
                mapObjectView.BindWith(mapObject);

                mapObject.OnShow += mapObjectView.OnShow;
                mapObject.OnHide += mapObjectView.OnHide;
                mapObject.OnShowIm += mapObjectView.OnShowIm;
                mapObject.OnHideIm += mapObjectView.OnHideIm;

                mapObjects.Add(go);
            }

            foreach (var mapEffect in GetContext().MapEffects.Values)
            {
                // Effects are prefabs loaded from Resources under "effects/" by the name in
                // mapEffect.Object; the prefab root has to carry a SpriteRenderer.
                var go = Instantiate(Resources.Load<GameObject>("effects/" + mapEffect.Object));
                go.transform.SetParent(MapEffects.transform);
                go.transform.localScale = Vector3.one; 
                go.transform.localPosition = new Vector3(mapEffect.X, mapEffect.Y);
                go.GetComponent<SpriteRenderer>().sortingLayerName = "OnMap";
                effects.Add(go);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        PlayDistrictSound();
    }

    private void PlayDistrictSound()
    {
        GameObject closestCell = null;
        // The first cell replaces this starting value, so the result is the cell nearest the world
        // origin; nothing plays when there are no cells.
        float minDist = 10000;
        foreach (GameObject cell in cells)
        {
            if (closestCell == null)
            {
                closestCell = cell;
                minDist = closestCell.transform.position.magnitude;
                continue;
            }

            float thisDist = cell.transform.position.magnitude;
            if (thisDist < minDist)
            {
                closestCell = cell;
                minDist = thisDist;
            }
        }

        if (closestCell != null)
        {
            if (closestCell.activeSelf)
            {
                soundController.PlayBackground(closestCell.GetComponent<CellView>().GetContext().CellType.Sound);
            }
            else
            {
                // A cell that is not active plays the wind background instead of its type's sound.
                soundController.PlayBackground("district_wind");
            }
        }
    }

    private Color32[] baseTexturePixels;
    private Vector3 addToFog = new Vector3(1, 1);
    private float fogWorldSize;

    private void AnimateFog()
    {
        // Drifts the cloud layer diagonally at CloudSpeed per second and jumps it back to zero
        // once its x passes the width of cloudEffectBounds.
        FOWLive.transform.localPosition += addToFog*CloudSpeed*Time.deltaTime;

        if (FOWLive.transform.localPosition.x > cloudEffectBounds.size.x)
        {
            FOWLive.transform.localPosition = Vector3.zero;
        }
    }

    protected override void UpdateState()
    {
        // A change of the game's current map rebuilds the view set before the fog is redrawn.
        if (GetContext() != GameController.CurrentGameContext().GetCurrentMapContext())
        {
            UpdateContext();
        }

        // Fog is redrawn on every state update, which rewrites the whole texture in simple mode.
        DrawFog();
    }

    private void UpdateContext()
    {
        SetMapContext(GameController.CurrentGameContext().GetCurrentMapContext());
    }
}
