/*
 * Creates one shared SpriteProvider for building menu icons on the first Init or GetIcon call.
 * After that, icons are looked up by name through it.
 */
using UnityEngine;

public class BuildingIconProvider
{
	static SpriteProvider _provider;

	public BuildingIconProvider()
	{
	}

	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("building_menu", "i_build_horus-path_wells", null, true, false);
		}
	}
	public static Sprite GetIcon(string name)
	{
		Init();
		return _provider.Get(name);
	}
}
