/*
 * Creates one shared SpriteProvider for text icons on first use and returns sprites from it by
 * name; GetIcon runs Init first.
 */
using UnityEngine;

public class TextIconProvider
{
	static SpriteProvider _provider;

	public TextIconProvider()
	{
	}

	public static Sprite GetIcon(string name)
	{
		Init();
		return _provider.Get(name);
	}
	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("text_icons", "timer", "text_",false,false);
		}
	}
}
