/*
 * One map effect's id, object name and position.
 */
using UnityEngine;

public class MapEffect:Model{

    public string ID;
    public string Object;
    public float X;
    public float Y;
}
