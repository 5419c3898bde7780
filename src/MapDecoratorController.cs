/*
 * Builds a frame around a rectangle of the given size. BuildDecor places four corners and four
 * edge holders, and fills each edge with a row of prefab copies: dummy pieces, a LineLeft,
 * LineCenter pieces, a LineRight, then dummy pieces again.
 */
using UnityEngine;

public class MapDecoratorController : MonoBehaviour{

    public GameObject LD, LT, RD, RT, Decorator, LineCenter, LineLeft, LineRight, LineDummy, DownLine, TopLine, LeftLine, RightLine;

    public void BuildDecor(Vector2 size)
    {
        var el_width = LD.GetComponent<SpriteRenderer>().bounds.size.x;
        // Each corner sits half a corner width beyond the rectangle's edge on both axes; for
        // example, a size of 10 with corners 1 wide puts them at ±5.5.
        LD.transform.localPosition = new Vector3(-(size.x + el_width) / 2, -(size.y + el_width) / 2);
        LT.transform.localPosition = new Vector3(-(size.x + el_width) / 2,  (size.y + el_width) / 2);
        RD.transform.localPosition = new Vector3( (size.x + el_width) / 2, -(size.y + el_width) / 2);
        RT.transform.localPosition = new Vector3( (size.x + el_width) / 2,  (size.y + el_width) / 2);
        DownLine.transform.localPosition = new Vector3(0, -(size.y + el_width) / 2);
        TopLine.transform.localPosition = new Vector3(0,  (size.y + el_width) / 2);
        LeftLine.transform.localPosition = new Vector3(-(size.x + el_width) / 2, 0);
        RightLine.transform.localPosition = new Vector3( (size.x + el_width) / 2, 0);
        //horizontal
        float element_width = LineCenter.GetComponent<SpriteRenderer>().bounds.size.x;
        float dummy_width = LineDummy.GetComponent<SpriteRenderer>().bounds.size.x;
        // Example: a width of 10 with elements 3 wide and dummies 1 wide gives 3 elements. The
        // remaining 1 fits 1 dummy, plus 3, so 4 dummies, which splits into 2 per side.
        int horizontal_element_count = (int)(size.x / element_width);
        int horizontal_dummy_count = (int)((size.x - horizontal_element_count * element_width) / dummy_width) + 3;
        //vertical
        int vertical_element_count = (int)(size.y / element_width);
        int vertical_dummy_count = (int)((size.y - vertical_element_count * element_width) / dummy_width) + 3;


        // Starts one dummy width early, because BuildLine advances before placing each piece.
        float start_pos = (-size.x + dummy_width) / 2 - dummy_width;
        BuildLine(start_pos, element_width, dummy_width, horizontal_element_count,
            horizontal_dummy_count, DownLine);

        BuildLine(start_pos, element_width, dummy_width, horizontal_element_count,
            horizontal_dummy_count, TopLine);



        // The vertical edges reuse the horizontal piece widths, even though LeftLine and RightLine
        // run along y.
        start_pos = (-size.y + dummy_width) / 2 - dummy_width;
        BuildLine(start_pos, element_width, dummy_width, vertical_element_count,
            vertical_dummy_count, LeftLine);

        BuildLine(start_pos, element_width, dummy_width, vertical_element_count,
            vertical_dummy_count, RightLine);

    }

    void BuildLine(float start_pos, float element_width, float dummy_width,int element_count, 
        int dummy_count, GameObject Line)
    {
        // Clears the pieces from an earlier build. Destroy takes effect at the end of the frame,
        // so the old children still exist while the new ones are added.
        foreach (Transform child in Line.transform)
        {
            Destroy(child.gameObject);
        }

        float current_pos = start_pos;
        // Integer halving drops one dummy when the count is odd.
        for (int i = 0; i < dummy_count / 2; i++)
        {
            current_pos += dummy_width;
            AddObject(LineDummy, Line, current_pos);
        }
        // Moves from a dummy's centre to the next element's centre by half of each width, so the
        // pieces meet edge to edge.
        current_pos += (dummy_width + element_width) / 2;
        AddObject(LineLeft, Line, current_pos);
        // With fewer than 3 elements, no centre pieces are added, but LineLeft and LineRight are
        // always placed.
        for (int i = 0; i < element_count - 2; i++)
        {
            current_pos += element_width;
            AddObject(LineCenter, Line, current_pos);
        }
        current_pos += element_width;
        AddObject(LineRight, Line, current_pos);
        current_pos += (element_width - dummy_width) / 2;

        for (int i = 0; i < dummy_count / 2; i++)
        {
            current_pos += dummy_width;
            AddObject(LineDummy, Line, current_pos);
        }

    }

    void AddObject(GameObject prefab, GameObject Line, float pos)
    {
        GameObject go = Instantiate(prefab);
        go.transform.SetParent(Line.transform);
        go.transform.localPosition = new Vector3(pos, 0, 0);
        go.transform.localRotation = Quaternion.identity;
    }
}
