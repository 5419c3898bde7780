/*
 * Finishes scene loading through the effect queue. Starting from the loader's current slider
 * value, it enables the listed controllers one per frame and reports progress scaled over the
 * remaining range. It then waits for the loader object to deactivate before switching the music to
 * the game track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PostLoading : MonoBehaviour
{
	//список контроллеров, которые нужно запустить
	public MonoBehaviour[] Controllers;
	public LoaderController Loader;
	private float progress;
	public event System.Action<float> OnProgress;

	// Use this for initialization
	void Start()
	{
		progress = LoaderController.sliderValue;
		Loader.SetProgress(progress);
		Loader.gameObject.SetActive(true);
		OnProgress += Loader.OnLoadProgress;
		EffectQueue.Add(Loading);
	}

	private IEnumerator Loading()
	{
		for (int i = 0; i < Controllers.Length; i++)
		{
			Controllers[i].enabled = true;
			// Example: with the slider at 0.4 and three controllers, the reported values are 0.6,
			// 0.8, then 1.0.
			float prog = (i + 1) / (float)Controllers.Length;
			prog *= 1f - progress;
			OnProgress(progress + prog);
			yield return null;
		}

		while (Loader.gameObject.activeSelf)
			yield return null;


		FindObjectOfType<MusicController>().SwitchMusic("game");
	}
}
