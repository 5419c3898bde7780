using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for a player: starts the first scene and carries out one command a line,
/// running the frames each command takes. Execute returns what the command prints.
/// </summary>
public class Host
{
    public const string Help =
        "show | click PATH | hover PATH | call Type.Method [args] | key KEYCODE | type PATH TEXT | set PATH VALUE | press PATH | release PATH | pinch FACTOR | wait SECONDS | quit";

    public Host()
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
        Engine.Frame();
    }

    public string Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        string command = parts[0];
        string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (command)
        {
            case "":
                return string.Empty;
            case "show":
                return Engine.DescribeScreen();
            case "click":
                Click(Find(rest));
                break;
            case "hover":
                Hover(Find(rest));
                break;
            case "call":
                return Call(rest);
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Engine.Frames(2);
                break;
            case "type":
                {
                    var args = rest.Split(new[] { ' ' }, 2);
                    Find(args[0]).GetComponent<InputField>().text = args.Length > 1 ? args[1] : string.Empty;
                    break;
                }
            case "set":
                {
                    var args = rest.Split(' ');
                    SetValue(Find(args[0]), args[1]);
                    break;
                }
            case "press":
                Engine.SetMousePosition(ScreenPoint(Find(rest)));
                Engine.MouseDown(0);
                break;
            case "release":
                Release(Find(rest));
                break;
            case "pinch":
                Pinch(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "wait":
                Engine.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
                return string.Empty;
            default:
                return "unknown command; commands: " + Help + "\n";
        }
        Engine.Frame();
        return string.Empty;
    }

    static GameObject Find(string path)
    {
        var go = Engine.FindByPath(path);
        if (go == null)
        {
            throw new ArgumentException("no active object at " + path);
        }
        return go;
    }

    static Vector3 ScreenPoint(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// A button's onClick (an error when it is not interactable); without a button a pointer click,
    /// else the mouse messages.
    /// </summary>
    static void Click(GameObject go)
    {
        var button = go.GetComponent<Button>();
        if (button != null)
        {
            if (!button.interactable)
            {
                throw new InvalidOperationException(Engine.PathOf(go) + " is not interactable");
            }
            button.onClick.Invoke();
            return;
        }
        var handlers = Behaviours(go).OfType<IPointerClickHandler>().ToList();
        if (handlers.Count > 0)
        {
            handlers.ForEach(h => h.OnPointerClick(new PointerEventData(null)));
            return;
        }
        Send(go, "OnMouseDown");
        Send(go, "OnMouseUp");
        Send(go, "OnMouseUpAsButton");
    }

    /// <summary>
    /// The pointer rests on the object: what a tooltip shows on hover.
    /// </summary>
    static void Hover(GameObject go)
    {
        foreach (var handler in Behaviours(go).OfType<IPointerEnterHandler>())
        {
            handler.OnPointerEnter(new PointerEventData(null));
        }
        Send(go, "OnMouseEnter");
    }

    static System.Collections.Generic.IEnumerable<MonoBehaviour> Behaviours(GameObject go)
    {
        return go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == go);
    }

    static void Send(GameObject go, string message)
    {
        foreach (var behaviour in Behaviours(go))
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, null);
            }
        }
    }

    /// <summary>
    /// Moves the held mouse onto the object a frame at a time, then lets the button go there.
    /// </summary>
    static void Release(GameObject target)
    {
        var from = Input.mousePosition;
        var to = ScreenPoint(target);
        for (int i = 1; i <= 5; i++)
        {
            Engine.SetMousePosition(from + (to - from) * (i / 5f));
            Engine.Frame();
        }
        Engine.MouseUp(0);
        Engine.Frame();
    }

    /// <summary>
    /// Two touches about the screen's centre move apart until their distance is FACTOR times what it
    /// was (below 1 they close), a frame at a time; then they are lifted.
    /// </summary>
    static void Pinch(float factor)
    {
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
        var half = new Vector3(Screen.height / 8f, 0);
        var last = half;
        for (int i = 1; i <= 5; i++)
        {
            var offset = half * (1 + (factor - 1) * i / 5f);
            Engine.SetTouches(new Touch { position = centre - offset, deltaPosition = last - offset }, new Touch { position = centre + offset, deltaPosition = offset - last });
            last = offset;
            Engine.Frame();
        }
        Engine.SetTouches();
    }

    static void SetValue(GameObject go, string value)
    {
        var slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            return;
        }
        go.GetComponent<Toggle>().isOn = bool.Parse(value);
    }

    /// <summary>
    /// Calls a public method of the scene's component of that type, as a button wired in the scene
    /// editor would; the arguments are converted to the method's parameter types.
    /// </summary>
    static string Call(string rest)
    {
        var args = rest.Split(' ');
        var names = args[0].Split('.');
        var type = typeof(GameController).Assembly.GetType(names[0]) ?? typeof(GameController).Assembly.GetTypes().First(t => t.Name == names[0]);
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .First(m => m.Name == names[1] && m.GetParameters().Length == args.Length - 1);
        object target = method.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
        if (!method.IsStatic && target == null)
        {
            throw new ArgumentException("no active " + names[0]);
        }
        var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(target, values);
        Engine.Frame();
        return result == null ? string.Empty : result + "\n";
    }
}
