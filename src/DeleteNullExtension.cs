/*
 * Removes every null element of a list in place, first recording their indices and then deleting
 * them back to front.
 */
using System.Collections.Generic;

public static class DeleteNullExtension
{
	public static void DeleteNullItems<T>(this List<T> list)
	{
		var nullElements = new List<int>();
		//Удаление пустых ссылок репрезентуемых как NULL
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null) nullElements.Add(i);
		}
		// Going back to front keeps the pending indices valid: nulls at 1 and 3 are removed as 3,
		// then 1.
		nullElements.Reverse();
		foreach (var v in nullElements)
		{
			list.RemoveAt(v);
		}
	}
}
