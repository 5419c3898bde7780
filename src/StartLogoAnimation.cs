/*
 * Plays the logo fade in and out once per run. A static flag marks it as played, so later loads of
 * the scene just hide this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartLogoAnimation : MonoBehaviour
{
	static bool wasPlayed = false;
	public FadeController logoFadeController;

	private void Start()
	{
		if (wasPlayed)
			gameObject.SetActive(false);
		else
			StartCoroutine(LogoAnimation());
	}

	IEnumerator LogoAnimation()
	{
		// The flag is set before the animation starts, so it stays set even if the object is
		// deactivated partway through.
		wasPlayed = true;
		logoFadeController.FadeIn(1f);
		yield return new WaitForSeconds(1f);
		logoFadeController.FadeOut(1f);
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}


	// Update is called once per frame
	void Update()
	{

	}
}
