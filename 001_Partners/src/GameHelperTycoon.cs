using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers of the tycoon game: reading show arguments, per-lineage tuning values, dates, text
/// clean-up, save key tables and screen positions.
/// </summary>
public static class GameHelperTycoon
{
	#region Constants
	/// <summary>
	/// Date meaning "not set"; the same base date Main counts its times from.
	/// </summary>
	public static readonly DateTime DEFAULT_DATE = Main.DEFAULT_DATE;

	public static readonly WaitForSeconds WAIT_FOR_DECISECOND = new WaitForSeconds(0.1f);
	public static readonly WaitForSeconds WAIT_FOR_SECOND = new WaitForSeconds(1f);
	public static readonly WaitForSeconds WAIT_FOR_SECONDS_02 = new WaitForSeconds(2f);
	public static readonly WaitForSeconds WAIT_FOR_SECONDS_03 = new WaitForSeconds(3f);
	public static readonly WaitForSeconds WAIT_FOR_SECONDS_05 = new WaitForSeconds(5f);
	#endregion

	#region Show Arguments
	// Show arguments are read by type: get_string(args, 1) is the second string among them.

	/// <summary>
	/// The first argument of type T, or null.
	/// </summary>
	public static T get<T>(this object[] args) where T : class
	{
		return get_nth<T>(args, 0, null);
	}

	/// <summary>
	/// The first argument of the enum type T, or the default.
	/// </summary>
	public static T get_enum<T>(this object[] args, T default_value = default(T)) where T : struct
	{
		return get_nth<T>(args, 0, default_value);
	}

	/// <summary>
	/// The index-th string among the arguments (other types are skipped), or the default.
	/// </summary>
	public static string get_string(this object[] args, int index = 0, string default_value = null)
	{
		return get_nth<string>(args, index, default_value);
	}

	public static bool get_bool(this object[] args, int index = 0, bool default_value = false)
	{
		return get_nth<bool>(args, index, default_value);
	}

	public static int get_int(this object[] args, int index = 0, int default_value = 0)
	{
		return get_nth<int>(args, index, default_value);
	}

	public static double get_double(this object[] args, int index = 0, double default_value = 0.0)
	{
		return get_nth<double>(args, index, default_value);
	}

	private static T get_nth<T>(object[] args, int index, T default_value)
	{
		if (args == null)
		{
			return default_value;
		}

		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] is T && index-- == 0)
			{
				return (T)args[i];
			}
		}

		return default_value;
	}
	#endregion

	#region Tuning Values
	/// <summary>
	/// Per-lineage tuning values are lists indexed by lineage; a lineage past the end uses the
	/// last entry.
	/// </summary>
	public static float get_float(ABVariable<string>[] variables, LineageType lineage_type)
	{
		return (float)get_double(variables, lineage_type);
	}

	/// <summary>
	/// The lineage's value parsed as a number; 0 when it is not one.
	/// </summary>
	public static double get_double(ABVariable<string>[] variables, LineageType lineage_type)
	{
		double value = 0.0;
		double.TryParse(get_string(variables, lineage_type), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static string get_string(ABVariable<string>[] variables, LineageType lineage_type)
	{
		ABVariable<string> variable = get_variable(variables, lineage_type);
		return variable != null ? variable.Value : string.Empty;
	}

	public static ABVariableString get_abv_string(ABVariableString[] variables, LineageType lineage_type)
	{
		return get_variable(variables, lineage_type);
	}

	private static T get_variable<T>(T[] variables, LineageType lineage_type) where T : class
	{
		if (variables == null || variables.Length == 0)
		{
			return null;
		}

		return variables[Mathf.Clamp((int)lineage_type, 0, variables.Length - 1)];
	}
	#endregion

	#region Dates
	public static DateTime get_date(ABVariable<string> variable)
	{
		return get_date(variable != null ? variable.Value : null);
	}

	/// <summary>
	/// Parses a UTC date; DEFAULT_DATE when the text is not a date.
	/// </summary>
	public static DateTime get_date(string date_string)
	{
		DateTime date;
		if (string.IsNullOrEmpty(date_string) ||
			!DateTime.TryParse(date_string, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
		{
			return DEFAULT_DATE;
		}

		return date;
	}

	public static string to_short_long_string(this DateTime date)
	{
		return date.ToShortDateString() + " " + date.ToLongTimeString();
	}
	#endregion

	#region Game Objects
	public static AdvisorBase get_advisor(List<AdvisorBase> advisors, string unique_id)
	{
		return advisors == null ? null : advisors.Find(x => x != null && x.UniqueID == unique_id);
	}

	/// <summary>
	/// Total of one resource over the gifts of a product.
	/// </summary>
	public static double get_amount(List<GiftWithPurchase> gifts, PlayerResourceType player_resource_type, bool include_vip = true)
	{
		double total = 0.0;
		for (int i = 0; i < gifts.Count; ++i)
		{
			if (gifts[i] != null)
			{
				total += gifts[i].get_amount(player_resource_type, include_vip);
			}
		}
		return total;
	}

	/// <summary>
	/// The T components on the parent's direct children, ordered by child name.
	/// </summary>
	public static T[] get_sorted_components_in_direct_children<T>(GameObject parent, bool include_inactive) where T : Component
	{
		List<T> components = new List<T>();
		Transform parent_transform = parent.transform;

		for (int i = 0; i < parent_transform.childCount; ++i)
		{
			Transform child = parent_transform.GetChild(i);
			if (!include_inactive && !child.gameObject.activeSelf)
			{
				continue;
			}

			T component = child.GetComponent<T>();
			if (component != null)
			{
				components.Add(component);
			}
		}

		return components.OrderBy(x => x.name, StringComparer.Ordinal).ToArray();
	}

	/// <summary>
	/// Position on the UI plane over the transform: map objects seen by the game camera are
	/// converted through screen space; UI objects keep their own position.
	/// </summary>
	public static Vector3 screen_position(Transform t)
	{
		if (t == null)
		{
			return Vector3.zero;
		}

		if (t.gameObject.layer == LayerDefinitions.UI || Main.Camera == null || UICamera.mainCamera == null)
		{
			return t.position;
		}

		Vector3 screen = Main.Camera.WorldToScreenPoint(t.position);
		return (Vector2)UICamera.mainCamera.ScreenToWorldPoint(screen);
	}
	#endregion

	#region Coroutines
	/// <summary>
	/// Shows the device's busy indicator and waits a frame so it appears before the heavy work.
	/// </summary>
	public static IEnumerator start_activity_indicator_coroutine()
	{
		Handheld.StartActivityIndicator();
		yield return null;
	}

	/// <summary>
	/// Calls back after the seconds have passed, counting only time while the game is not paused.
	/// </summary>
	public static Coroutine wait_while_paused(MonoBehaviour owner, Action callback, float seconds, bool is_real_time)
	{
		return owner.StartCoroutine(wait_while_paused_coroutine(callback, seconds, is_real_time));
	}

	private static IEnumerator wait_while_paused_coroutine(Action callback, float seconds, bool is_real_time)
	{
		while (seconds > 0f)
		{
			yield return null;

			if (!Main.IsPaused)
			{
				seconds -= is_real_time ? Time.unscaledDeltaTime : Time.deltaTime;
			}
		}

		if (callback != null)
		{
			callback();
		}
	}
	#endregion

	#region Numbers
	/// <summary>
	/// Power of ten of the value, e.g. 2.5e6 gives 6; 0 for values below 1.
	/// </summary>
	public static int get_exponent(double value)
	{
		return value < 1.0 ? 0 : (int)Math.Floor(Math.Log10(value));
	}

	public static T max<T>(T left, T right) where T : IComparable
	{
		return left.CompareTo(right) >= 0 ? left : right;
	}

	public static T min<T>(T left, T right) where T : IComparable
	{
		return left.CompareTo(right) <= 0 ? left : right;
	}

	public static bool is_null_empty(this ICollection collection)
	{
		return collection == null || collection.Count == 0;
	}
	#endregion

	#region Text
	/// <summary>
	/// Removes accents, e.g. "Zoë" becomes "Zoe".
	/// </summary>
	public static string remove_diacritics(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		StringBuilder builder = new StringBuilder(text.Length);
		foreach (char c in text.Normalize(NormalizationForm.FormD))
		{
			if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
			{
				builder.Append(c);
			}
		}
		return builder.ToString().Normalize(NormalizationForm.FormC);
	}

	public static string remove_whitespace(string text)
	{
		return string.IsNullOrEmpty(text) ? text : new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
	}
	#endregion

	#region Save Keys
	/// <summary>
	/// Gives every value of the enum an entry, adding the filler for values not listed.
	/// </summary>
	public static void pad_missing_enums<T>(Dictionary<T, string> dictionary, string filler) where T : struct
	{
		pad<T, string>(dictionary, filler);
	}

	public static void pad_missing_enums<T>(Dictionary<T, bool> dictionary, bool filler) where T : struct
	{
		pad<T, bool>(dictionary, filler);
	}

	public static void pad_missing_enums<T, U>(Dictionary<T, Dictionary<U, string>> dictionary, string filler) where T : struct where U : struct
	{
		foreach (T value in Enum.GetValues(typeof(T)))
		{
			Dictionary<U, string> inner;
			if (!dictionary.TryGetValue(value, out inner))
			{
				inner = new Dictionary<U, string>();
				dictionary.Add(value, inner);
			}
			pad<U, string>(inner, filler);
		}
	}

	private static void pad<T, V>(Dictionary<T, V> dictionary, V filler) where T : struct
	{
		foreach (T value in Enum.GetValues(typeof(T)))
		{
			if (!dictionary.ContainsKey(value))
			{
				dictionary.Add(value, filler);
			}
		}
	}

	#endregion

	#region Editor
	/// <summary>
	/// Editor only: renames project assets whose names contain old_text. Calls are removed from
	/// device builds.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void rename_all_assets(string old_text, string new_text)
	{
	}

	/// <summary>
	/// Editor only: marks the asset database for saving. Calls are removed from device builds.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void set_asset_database_dirty()
	{
	}
	#endregion
}
