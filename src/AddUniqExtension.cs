/*
 * Adds the item only when Contains finds no equal item already in the list.
 */
using System.Collections.Generic;

public static class AddUniqExtension
{
	public static void AddUniq<T>(this List<T> l, T obj)
	{
		if (l.Contains(obj))
			return;
		l.Add(obj);
	}
}
