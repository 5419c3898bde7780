/*
 * Builds one shared SpriteProvider for fresco images on first use, with the frescs and buildings
 * linkers added, and returns sprites by name; every GetIcon call runs Init first.
 */
using UnityEngine;

public class FrescProvider
{
	static SpriteProvider _provider;
	
	public FrescProvider()
	{
	}

	public static void Init()
	{
		if (_provider == null)
		{
			_provider = new SpriteProvider("frescs", "tech_blank", null, true, true);
			_provider.AddLinker("frescs");
            _provider.AddLinker("buildings");
        }
	}
	
	public static Sprite GetIcon(string name)
	{
		Init();
		return _provider.Get(name);
	}
}
