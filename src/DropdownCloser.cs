/*
 * Closes the parent Dropdown whenever the left mouse button is released outside this object's
 * rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownCloser : MonoBehaviour
{
    Dropdown dropdown;


    void Start()
    {
        dropdown = GetComponentInParent<Dropdown>();
    }

    public bool isMouseOverDropdown()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector3[] v = new Vector3[4];
        // GetWorldCorners fills bottom-left at index 0 and top-right at index 2. The left and
        // bottom edges count as inside; the right and top edges do not.
        GetComponent<RectTransform>().GetWorldCorners(v);

        if (pos.x >= v[0].x && pos.x < v[2].x && pos.y >= v[0].y && pos.y < v[2].y)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (!isMouseOverDropdown())
            {
                dropdown.Hide();
            }
        }

    }
}
