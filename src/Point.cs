/*
 * Float x and y pair convertible to and from Unity's Vector2; the default constructor gives the
 * origin.
 */
using UnityEngine;

public class Point
{
    public float x;
    public float y;

    public Point()
    {
        x = y = 0;
    }

    public Point(Vector2 v)
    {
        x = v.x;
        y = v.y;
    }

    public Vector2 Vector2()
    {
        return new Vector2(x, y);
    }
}
