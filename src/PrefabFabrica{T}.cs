/*
 * Pools instances of component T cloned from a single prefab, with ReleaseInstance pushing onto a
 * stack and GetInstance popping from it or instantiating when the stack is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabFabrica<T>
{
    readonly GameObject prefab;
    readonly Stack<T> pool = new Stack<T>();
 
    public PrefabFabrica(GameObject originalPrefab)
    {
        prefab = originalPrefab;
    }
 
    /// <summary>
    /// Reuses the most recently released instance first, passing over those destroyed since.
    /// </summary>
    public T GetInstance()
    {
        while (pool.Count > 0)
        {
            T pooled = pool.Pop();
            // The cast to UnityEngine.Object uses Unity's overloaded null check, so destroyed
            // instances compare equal to null and are dropped.
            if (pooled as Object != null)
            {
                return pooled;
            }
        }
 
        GameObject newInstance = Object.Instantiate(prefab);
		return newInstance.GetComponent<T>();
    }
 
    public void ReleaseInstance(T component)
    {
        pool.Push(component);
    }
 
}
