/*
 * Despite the class name, draws in red at the top of the screen the number of non-null entries in
 * GameEventController's map, then one line per event with ID, State, RefsCount and CanBeUnloaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    Rect rect;

    private GUIStyle style = new GUIStyle();
    // Use this for initialization
    void Start()
    {
        var width = Screen.width;
        var height = Screen.height;
        // Sizes are computed once from the screen at Start. For a height of 1080, this gives a
        // 72-pixel label height and a 27-point font.
        rect = new Rect(width / 2 - 300, 0, width / 2 + 300, height * 2 / 30);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = height * 2 / 80;
        style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
    }

    void OnGUI()
    {
        var list = new List<GameEvent>(GameEventController.Instance.Map.Values.Where((e) => e!=null));
        var text = new StringBuilder();
        text.AppendLine(list.Count.ToString());
        foreach (var ge in list)
        {
            text.AppendFormat("{0} {1} {2} {3}\n", ge.ID, ge.State, ge.RefsCount, ge.CanBeUnloaded());
        }
        GUI.Label(rect, text.ToString(), style);
    }
}
