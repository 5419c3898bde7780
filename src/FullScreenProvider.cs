/*
 * Creates a single shared SpriteProvider for full-screen images on first use and returns sprites
 * from it by name.
 */
using UnityEngine;

public class FullScreenProvider
{
	static SpriteProvider _provider;

	public FullScreenProvider()
	{
	}

	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("full_screen", "concept_temple", null, true, true);
		}
	}
	
	public static Sprite GetSprite(string name)
	{
		Init();
		return _provider.Get(name);
	}
}
