using UnityEngine;

/// <summary>
/// Puts the renderer of its object, such as a text mesh, on a sorting layer.
/// </summary>
public class SortingLayerExtension : MonoBehaviour
{
    private string sortingLayerName;

    public string SortingLayerName
    {
        get { return sortingLayerName; }
        set
        {
            sortingLayerName = value;
            GetComponent<Renderer>().sortingLayerName = value;
        }
    }
}
