/*
 * One map item's sprite, position, draw order, layer and visibility.
 */
using UnityEngine;

public class MapObject:Model
{
    public string ID;
    public string Sprite;

    public float X;
    public float Y;

    public int Order;
    public string LayerName;

    public bool IsVisible;
}
