using System;
using System.Collections.Generic;
using UnityEngine;

public static class DeleteAllChildrenExtension
{
	/// <summary>
	/// A direct child is kept only if the child itself carries an ignored type. Inactive objects
	/// are not found by GetComponentsInChildren, so they are deleted.
	/// </summary>
	public static void DeleteAllChildren(this GameObject go, params Type[] ignoredTypes)
	{
		var allChildrens = new List<GameObject>();

		var listToIgnore = new List<GameObject>();
		//Собираем данные для игнорирования в списке gameObjectов в буфер
		foreach (var t in ignoredTypes)
			foreach (var c in go.GetComponentsInChildren(t))
				listToIgnore.Add(c.gameObject);

		//Удаляем все сабгеймобжекты, это можно сделать, т.к. go зависит только от нас
		foreach (Transform t in go.transform)
		{
			if(listToIgnore.Contains(t.gameObject)) continue;
			allChildrens.Add(t.gameObject);
		}

		//Удаление происходит именно здесь.
		foreach (var child in allChildrens)
		{
			// Destroy is deferred to the end of the frame, so the children still exist until then.
			GameObject.Destroy(child);
		}
		allChildrens.Clear();
	}

	public static void DeleteAllChildrenImmediate(this GameObject go)
	{
		// Children are collected first because DestroyImmediate detaches them at once, which would
		// disturb the transform loop.
		var allChildrens = new List<GameObject>();

        //Удаляем все сабгеймобжекты, это можно сделать, т.к. go зависит только от нас
        foreach (Transform t in go.transform)
		{
			allChildrens.Add(t.gameObject);
		}

		//Удаление происходит именно здесь.
		foreach (var child in allChildrens)
		{
			GameObject.DestroyImmediate(child);
		}
		allChildrens.Clear();
	}
}
