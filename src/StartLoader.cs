/*
 * One second after Start, switches to the scene named "Menu Scene" from inside a coroutine.
 */
using UnityEngine;
using System.Collections;

public class StartLoader : MonoBehaviour
{

    void Start()
    {
        // Invoke finds the method by its string name, so renaming Loadlevel without changing this
        // string stops the switch.
        Invoke("Loadlevel", 1);
    }

    void Loadlevel()
    {
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        MainController.SwitchSceneImmediately("Menu Scene");
        yield return null;
    }
}
