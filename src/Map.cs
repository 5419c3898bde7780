/*
 * A named map with float bounds and its cells, objects and effects, all lists starting empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map:Model {

    public string Name { get; set; }

    public float BoundsX;
    public float BoundsY;
    public List<Cell> Cells;
    public List<MapObject> MapObjects;
    public List<MapEffect> MapEffects;

    public Map()
    {
        Cells = new List<Cell>();
        MapObjects = new List<MapObject>();
        MapEffects = new List<MapEffect>();
    }

}
