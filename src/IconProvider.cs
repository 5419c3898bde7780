/*
 * Builds one shared SpriteProvider for icons on first use, with the icons linker added, and looks
 * up icon sprites by name through it.
 */
using UnityEngine;

public class IconProvider
{
	static SpriteProvider _provider;

	public IconProvider()
	{
	}

	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("icons", "icon_timer", null, true, false);
			_provider.AddLinker("icons");
		}
	}

	public static Sprite GetIcon(string name)
	{
		Init();
		return _provider.Get(name);
	}
}
