using UnityEngine;
using System.Collections;

/// <summary>
/// do not use, this class is proxeed, use EffectProxy from code to communicate with it
/// </summary>
public class EffectController : MonoBehaviour {
	[SerializeField]
	ParticleSystem Sandstorm;
	[SerializeField]
	DigitalRuby.RainMaker.RainScript2D Rain;
	AudioSource sandstormSource;
	Coroutine rainCoroutine;
	Coroutine sandstormSoundCoroutine;

	public float Speed = 1f;
	/// <summary>
	/// Emission rate at 100 %; SetSandstorm takes a fraction, e.g. 0.4 gives a rate of 10.
	/// </summary>
	float SandstormMax = 25;

	void Start()
	{
		sandstormSource = gameObject.AddComponent<AudioSource>();
		sandstormSource.loop = true;
		sandstormSource.playOnAwake = false;
		sandstormSource.clip = Resources.Load<AudioClip>("sounds/sandstorm");
	}

	/// <summary>
	/// value in %
	/// </summary>
	public void SetRain(float value)
	{
		// A new target replaces the running change, so two changes never pull against each other.
		if (rainCoroutine != null)
			StopCoroutine (rainCoroutine);
		rainCoroutine = StartCoroutine (SetRainCoroutine (value));
	}

	/// <summary>
	/// value in %
	/// </summary>
	public void SetSandstorm(float value)
	{
		SetSandstormEmission (value * SandstormMax);
	}

	IEnumerator SetRainCoroutine(float val)
	{
		// Steps intensity toward the target by Speed per second, clamped to 0..1; the last step
		// lands on the target, which ends the loop.
		while (Rain.RainIntensity != val && Rain.RainIntensity >= 0 && Rain.RainIntensity <= 1) {
			Rain.RainIntensity = Mathf.MoveTowards (Rain.RainIntensity, val, Speed * Time.deltaTime);
			if (Rain.RainIntensity > 1)
				Rain.RainIntensity = 1;
			if (Rain.RainIntensity < 0)
				Rain.RainIntensity = 0;			
			yield return null;
		} 
	}

	IEnumerator SetSandstormSound(float value)
	{
		// Fading in starts from silence; volume is capped at the current sound setting, and the
		// fade ends at that cap when the setting is lowered meanwhile.
		if (value > 0) {
			sandstormSource.Play ();
			sandstormSource.volume = 0;
		}

		while (Mathf.Min (value, GlobalState.Instance.SoundsVolume) != sandstormSource.volume) {
			yield return null;
			sandstormSource.volume = Mathf.MoveTowards (sandstormSource.volume, value, Time.deltaTime);
			if (sandstormSource.volume < 0)
				sandstormSource.volume = 0;
			if (sandstormSource.volume > GlobalState.Instance.SoundsVolume)
				sandstormSource.volume = GlobalState.Instance.SoundsVolume;
		}
		// After fading out the source is paused and its volume restored, ready for the next start.
		if (value == 0) {
			sandstormSource.Pause ();
			sandstormSource.volume = GlobalState.Instance.SoundsVolume;
		}
		yield return null;	
	}

	void SetSandstormEmission(float r)
	{
		// Sound fades in for any positive rate and out at zero, before the rate is clamped to
		// 0..SandstormMax.
		// A new fade replaces the running one, so a fade in and a fade out never cancel each other.
		if (sandstormSoundCoroutine != null)
			StopCoroutine (sandstormSoundCoroutine);
		sandstormSoundCoroutine = StartCoroutine(SetSandstormSound (r > 0 ? GlobalState.Instance.SoundsVolume : 0));
		if (r > SandstormMax)
			r = SandstormMax;
		if (r < 0)
			r = 0;
		var emission = Sandstorm.emission;
		// The emitter and renderer stay enabled even at rate 0, so stopping is done by the rate
		// alone.
		emission.enabled = Sandstorm.GetComponent<Renderer>().enabled = true;
		Sandstorm.Play();
		var rate = emission.rate;
		rate.mode = ParticleSystemCurveMode.Constant;
		rate.constantMin = rate.constantMax = r;
		emission.rate = rate;
	}
}
