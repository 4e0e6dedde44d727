// Stand-in for the maker's shared library: ListExtensions, small helpers on lists and arrays.
using System.Collections;
using System.Collections.Generic;

public static class ListExtensions
{
	// False for a null collection or an index outside it.
	public static bool is_index_valid(this ICollection collection, int index)
	{
		return collection != null && index >= 0 && index < collection.Count;
	}

	// The first or last entry; default with none.
	public static T first<T>(this IList<T> list)
	{
		return list != null && list.Count > 0 ? list[0] : default(T);
	}

	public static T last<T>(this IList<T> list)
	{
		return list != null && list.Count > 0 ? list[list.Count - 1] : default(T);
	}

	// Removes and returns the last entry (the top of a stack); default when empty.
	public static T pop<T>(this List<T> list)
	{
		if (list == null || list.Count == 0)
			return default(T);
		T item = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return item;
	}

	public static T get_random_entry<T>(this IList<T> list)
	{
		return list != null && list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
	}

	// Adds the item unless it is already there; true when added.
	public static bool add_unique<T>(this List<T> list, T item)
	{
		if (list == null || list.Contains(item))
			return false;
		list.Add(item);
		return true;
	}

	// The entry at the index, or the default when the index is outside the list.
	public static T value_or_default<T>(this IList<T> list, int index, T default_value = default(T))
	{
		return list != null && index >= 0 && index < list.Count ? list[index] : default_value;
	}

	// Shuffles the entries in place.
	public static void shuffle<T>(this IList<T> list)
	{
		if (list == null)
			return;
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}

	// The entries that appear in none of the other lists, in their order.
	public static T[] remove<T>(this T[] items, params IList<T>[] lists_to_remove)
	{
		List<T> result = new List<T>();
		if (items == null)
			return result.ToArray();
		foreach (T item in items)
		{
			bool found = false;
			foreach (IList<T> list in lists_to_remove)
				if (list != null && list.Contains(item)) { found = true; break; }
			if (!found)
				result.Add(item);
		}
		return result.ToArray();
	}
}
