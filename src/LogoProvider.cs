/*
 * Returns logo sprites by name from a shared SpriteProvider that Get creates on its first call
 * through Init.
 */
using UnityEngine;

public class LogoProvider
{
	static SpriteProvider _provider;

	public LogoProvider()
	{
	}

	public static Sprite Get(string name)
	{
		Init();
		return _provider.Get(name);
	}
	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("logos", "logo_selnoren", null, false, false);
		}
	}
}
