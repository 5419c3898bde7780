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
		StartCoroutine (SetRainCoroutine (value));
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
		// Steps intensity toward the target by Speed per second, clamped to 0..1; it ends only
		// when the float matches exactly, and exact matches happen reliably at the clamped 0 or 1
		// ends.
		while (Rain.RainIntensity != val && Rain.RainIntensity >= 0 && Rain.RainIntensity <= 1) {
			Rain.RainIntensity += Mathf.Sign (val - Rain.RainIntensity) * Speed * Time.deltaTime;
			if (Rain.RainIntensity > 1)
				Rain.RainIntensity = 1;
			if (Rain.RainIntensity < 0)
				Rain.RainIntensity = 0;			
			yield return null;
		} 
	}

	IEnumerator SetSandstormSound(float value)
	{
		// Fading in starts from silence; volume is capped at the current sound setting.
		if (value > 0) {
			sandstormSource.Play ();
			sandstormSource.volume = 0;
		}

		while (value != sandstormSource.volume) {
			yield return null;
			var delta = value - sandstormSource.volume;
			sandstormSource.volume += Mathf.Sign (delta) * Time.deltaTime;                    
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
		StartCoroutine(SetSandstormSound (r > 0 ? GlobalState.Instance.SoundsVolume : 0));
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
