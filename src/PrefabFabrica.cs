/*
 * Keeps one PrefabFabrica<T> pool per component type and creates it on the first Get or Release
 * for that type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
public static class PrefabFabrica
{
	static Dictionary<Type, object> fabricas = new Dictionary<Type, object>();
 
	public static T Get<T>(GameObject prefab)
	{
		return GetFabrica<T>(prefab).GetInstance();
	}
 
	public static void Release<T>(T component, GameObject prefab)
	{
		GetFabrica<T>(prefab).ReleaseInstance(component);
	}
 
	private static PrefabFabrica<T> GetFabrica<T>(GameObject prefab)
	{
		// Pools are keyed by T alone, so the prefab passed on later calls for the same T is
		// ignored in favour of the first one.
		if(fabricas.ContainsKey(typeof(T)))
			return fabricas[typeof(T)] as PrefabFabrica<T>;
 
		PrefabFabrica<T> fabrica = new PrefabFabrica<T>(prefab);
		fabricas.Add(typeof(T), fabrica);
		return fabrica;
	}
}
