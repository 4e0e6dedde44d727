/*
 * Sorts ISortable lists and arrays in place by weight, display name or unique ID through compare.
 * Descending order swaps the compare arguments, and SortType.None leaves the order untouched.
 */
using System;
using System.Collections.Generic;

public static class SortingHelper
{
	public static void sort<T>(this List<T> source, SortType sort_type, bool ascending = true) where T : ISortable
	{
		if (sort_type == SortType.None)
		{
			return;
		}

		if (ascending)
		{
			source.Sort((x, y) => compare(x, y, sort_type));
		}
		else
		{
			source.Sort((x, y) => compare(y, x, sort_type));
		}
	}

	public static void sort<T>(this T[] source, SortType sort_type, bool ascending = true) where T : ISortable
	{
		if (sort_type == SortType.None)
		{
			return;
		}

		if (ascending)
		{
			Array.Sort(source, (x, y) => compare(x, y, sort_type));
		}
		else
		{
			Array.Sort(source, (x, y) => compare(y, x, sort_type));
		}
	}

	/// <summary>
	/// Equal objects compare as 0 first. Ties fall through from weight to display name to unique
	/// ID, and a null name or ID on either side ends the chain with 0.
	/// </summary>
	public static int compare(ISortable a, ISortable b, SortType sort_type)
	{
		if (a.Equals(b))
		{
			return 0;
		}

		var  to_ret = 0;
		if (sort_type == SortType.Weight)
		{
			to_ret = a.SortWeight.CompareTo(b.SortWeight);

			if (to_ret == 0)
			{
				return compare(a, b, SortType.DisplayName);
			}
		}
		else if (sort_type == SortType.DisplayName && a.DisplayName != null && b.DisplayName != null)
		{
			to_ret = a.DisplayName.CompareTo(b.DisplayName);

			if (to_ret == 0)
			{
				return compare(a, b, SortType.UniqueID);
			}
		}
		else if (sort_type == SortType.UniqueID && a.UniqueID != null && b.UniqueID != null)
		{
			to_ret = a.UniqueID.CompareTo(b.UniqueID);
		}

		return to_ret;
	}
}
