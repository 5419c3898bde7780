/*
 * Returns worker background sprites by name from a single SpriteProvider that Init creates on
 * first use. GetSprite calls Init every time, so no separate setup call is needed.
 */
using UnityEngine;

public class WorkerBackgroundProvider
{
	static SpriteProvider _provider;

	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("worker_backgrounds", "district_pasture", null, true, false);
		}
	}

	public WorkerBackgroundProvider()
	{
	}

	public static Sprite GetSprite(string name)
	{
		Init();
		return _provider.Get(name);
	}
}
