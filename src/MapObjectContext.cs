/*
 * Wraps a map object, resolving its sprite once at construction and exposing its position, draw
 * order, layer and visibility. Visibility changes reach listeners by two routes: the IsVisible
 * setter raises the "Im" events and notifies subscribers, while Show and Hide (and their
 * Immediately forms) raise OnShow or OnHide without notifying subscribers.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

public class MapObjectContext : Context
{
	public event UnityAction OnShow;
	public event UnityAction OnHide;
	private MapObject mapObject;

    public MapObjectContext(MapObject mo, string map_name)
    {
        mapObject = mo;

        sprite = null;
        // Sprite lookup order: the provider for "nekhen" or "egypt" when the map name matches,
        // then Resources.Load from "maps/{map}/{sprite}". If both yield null, only the sprite name
        // is logged and sprite stays null.
        if (map_name == "nekhen")
        {
            sprite = NekhenMapObjectProvider.Get(mapObject.Sprite);
        }
        if (map_name == "egypt")
        {
            sprite = EgyptMapObjectProvider.Get(mapObject.Sprite);
        }
        if (sprite == null)
        {
            sprite = Resources.Load<Sprite>(String.Format("maps/{0}/{1}", map_name, mapObject.Sprite));
        }
        if (sprite == null)
        {
            Debug.Log(mapObject.Sprite);
        }

		// Z is 0; the position is fixed here and does not follow later changes to the model.
		m_position = new UnityEngine.Vector3(mapObject.X, mapObject.Y);
    }

    public override System.Guid ModelID()
    {
        return mapObject.ModelID;
    }


    public event UnityAction<bool> OnShowIm, OnHideIm;
    public Sprite sprite { get; private set; }

    public string ID
    {
        get { return mapObject.ID; }
    }

    public string Sprite
    {
        get { return mapObject.Sprite; }
    }

    private readonly Vector3 m_position;

    public Vector3 Position
    {
        get { return m_position; }
    }

    public int Order
    {
        get { return mapObject.Order; }
    }

    public string LayerName
    {
        get { return mapObject.LayerName; }
    }

    public bool IsVisible
    {
        get { return mapObject.IsVisible; }
        set
        {
            // The event fires with false before the model flag changes, so handlers still read the
            // old IsVisible value.
            if (value && OnShowIm != null)
            {
                OnShowIm(false);
            }
            else if (!value && OnHideIm != null)
            {
                OnHideIm(false);
            }

            mapObject.IsVisible = value;
            NotifySubscribers();
        }
    }

    public void Hide()
    {
        mapObject.IsVisible = false;
		if (OnHide != null) OnHide ();
    }

    public void Show()
    {
        mapObject.IsVisible = true;
		if (OnShow != null) OnShow ();
    }

    /// <summary>
    /// As shown, this does the same as Hide, raising OnHide rather than OnHideIm.
    /// </summary>
    public void HideImmediately()
    {
        mapObject.IsVisible = false;
		if (OnHide != null) OnHide ();
    }

    public void ShowImmediately()
    {
        mapObject.IsVisible = true;
		if (OnShow != null) OnShow ();
    }

}
