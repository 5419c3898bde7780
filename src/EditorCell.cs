/*
 * Serializable inspector data for a map cell: its id, resource ids with amounts, default explored
 * and accessible flags, direction, cult flag, type and base capacity.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EditorResource
{
    public string ResourceId;
    public float Count;
}

public class EditorCell : MonoBehaviour
{
    public string ID;
    public List<EditorResource> Resources = new List<EditorResource>();
    public bool ExploredByDefault;
    public bool AccesibleByDefault;
    public string Direction;
    public bool HasCult;
    public string CellType;
    public int BaseCapacity;
}
