using UnityEngine;

/// <summary>
/// do not remove, this class is proxing EffectController
/// </summary>
public class EffectProxy {
	public void SetRain(float value)
	{
		Object.FindObjectOfType<EffectController> ().SetRain (value);
	}

	public void SetSandstorm(float value)
	{
		Object.FindObjectOfType<EffectController> ().SetSandstorm (value);
	}
}
