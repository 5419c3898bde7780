/*
 * Forwards sound requests to the first SoundController found in the scene, searching anew on every
 * call.
 */
using UnityEngine;

public class SoundSystem  
{
    public void Play(string name)
    {
        Object.FindObjectOfType<SoundController>().Play(name);
    }

    public void PlayImmediately(string name)
    {
        Object.FindObjectOfType<SoundController>().PlayImmediately(name);
    }
}
