// Stand-in for the maker's shared library: SaveSystem, the game's key/value save state.
// Values live in four typed tables (int: ints, bools and enums; float; double; string: strings and
// dates), as the cloud code reads them back. save_game_state(name) writes the whole state as JSON to
// <Application.persistentDataPath>/<name>.json and to the default file SaveSystem.json next to it,
// which is loaded on first use (and again whenever the host's data folder changes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Every table read or write first runs ensure_loaded, which reloads the default file whenever
/// EngineHost.DataFolder differs from the folder last loaded. A file that cannot be parsed logs an
/// error and leaves the state empty. set skips a value equal to the stored one, so IsDataModified
/// stays false on no-op writes. save_game_state clears the modified flag, and successful loads,
/// deletions and patches set it. replace_state parses before it clears anything, so a failed
/// load_game_state leaves the tables untouched and reports false to
/// on_load_game_state_finished_event. Only has_key, delete_key and patch_key prefix keys as
/// "Type::key" for a SaveKeyType other than Other; the get and set methods use the key exactly as
/// given. Patching moves an old key onto a new one: with patch_int and Addative, an old value of 3
/// and a new value of 4 leave 7 under the new key and remove the old key. The bool patch treats
/// Addative as Or.
/// </summary>
public static class SaveSystem
{
	#region Constants
	public const string DEFAULT_STATE_NAME = "SaveSystem";
	private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
	#endregion

	#region Fields
	private static readonly Dictionary<string, int>    s_ints    = new Dictionary<string, int>();
	private static readonly Dictionary<string, float>  s_floats  = new Dictionary<string, float>();
	private static readonly Dictionary<string, double> s_doubles = new Dictionary<string, double>();
	private static readonly Dictionary<string, string> s_strings = new Dictionary<string, string>();
	private static string s_loaded_folder = null;
	private static bool s_is_data_modified = false;
	#endregion

	#region Events
	public static event Action       on_load_game_state_started_event;
	public static event Action<bool> on_load_game_state_finished_event;
	#endregion

	#region Properties
	public static bool IsDataModified { get { ensure_loaded(); return s_is_data_modified; } }
	#endregion

	#region Files
	public static string get_file_path(string name)
	{
		return Path.Combine(Application.persistentDataPath, name + ".json");
	}

	// Loads the default state file the first time the state is touched in a data folder (the host's
	// data folder is the cheap key: persistentDataPath lies inside it).
	private static void ensure_loaded()
	{
		string folder = EngineHost.DataFolder;
		if (folder == s_loaded_folder)
			return;

		s_loaded_folder = folder;
		s_is_data_modified = false;
		string path = get_file_path(DEFAULT_STATE_NAME);
		if (File.Exists(path) && replace_state(File.ReadAllBytes(path)))
			return;

		if (File.Exists(path))
			Debug.LogError("SaveSystem: could not read " + path);
		replace_state(null);
	}

	// Replaces the live tables' contents (kept as the same objects) with the state in data; null clears.
	private static bool replace_state(byte[] data)
	{
		Dictionary<string, int> ints = null; Dictionary<string, float> floats = null; Dictionary<string, double> doubles = null; Dictionary<string, string> strings = null;
		if (data != null && !read_state(data, ref ints, ref floats, ref doubles, ref strings))
			return false;

		s_ints.Clear(); s_floats.Clear(); s_doubles.Clear(); s_strings.Clear();
		if (data == null)
			return true;
		foreach (var p in ints) s_ints[p.Key] = p.Value;
		foreach (var p in floats) s_floats[p.Key] = p.Value;
		foreach (var p in doubles) s_doubles[p.Key] = p.Value;
		foreach (var p in strings) s_strings[p.Key] = p.Value;
		return true;
	}

	private class State
	{
		public SortedDictionary<string, int>    @int    { get; set; }
		public SortedDictionary<string, float>  @float  { get; set; }
		public SortedDictionary<string, double> @double { get; set; }
		public SortedDictionary<string, string> @string { get; set; }
	}

	private static byte[] write_state()
	{
		ensure_loaded();
		State state = new State {
			@int    = new SortedDictionary<string, int>(s_ints, StringComparer.Ordinal),
			@float  = new SortedDictionary<string, float>(s_floats, StringComparer.Ordinal),
			@double = new SortedDictionary<string, double>(s_doubles, StringComparer.Ordinal),
			@string = new SortedDictionary<string, string>(s_strings, StringComparer.Ordinal),
		};
		return JsonSerializer.SerializeToUtf8Bytes(state, JSON_OPTIONS);
	}

	// Parses bytes written by save_game_state into the four tables; false if they are not a state.
	public static bool read_state(byte[] data, ref Dictionary<string, int> ints, ref Dictionary<string, float> floats, ref Dictionary<string, double> doubles, ref Dictionary<string, string> strings)
	{
		State state;
		try { state = data == null ? null : JsonSerializer.Deserialize<State>(data, JSON_OPTIONS); }
		catch (Exception) { return false; }
		if (state == null)
			return false;

		ints    = state.@int    == null ? new Dictionary<string, int>()    : new Dictionary<string, int>(state.@int);
		floats  = state.@float  == null ? new Dictionary<string, float>()  : new Dictionary<string, float>(state.@float);
		doubles = state.@double == null ? new Dictionary<string, double>() : new Dictionary<string, double>(state.@double);
		strings = state.@string == null ? new Dictionary<string, string>() : new Dictionary<string, string>(state.@string);
		return true;
	}

	public static byte[] save_game_state(string name)
	{
		byte[] data = write_state();
		write_file(get_file_path(name), data);
		if (name != DEFAULT_STATE_NAME)
			write_file(get_file_path(DEFAULT_STATE_NAME), data);
		s_is_data_modified = false;
		return data;
	}

	// Written aside and moved into place, so an interrupted write leaves the old file whole.
	private static void write_file(string path, byte[] data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path + ".tmp", data);
		File.Move(path + ".tmp", path, true);
	}

	public static void load_game_state(byte[] data)
	{
		ensure_loaded();
		on_load_game_state_started_event?.Invoke();

		bool success = replace_state(data ?? new byte[0]);
		if (success)
			s_is_data_modified = true;

		on_load_game_state_finished_event?.Invoke(success);
	}

	// Clears every key and removes the named state file and the default one.
	public static void delete_all(string name)
	{
		ensure_loaded();
		s_ints.Clear(); s_floats.Clear(); s_doubles.Clear(); s_strings.Clear();
		foreach (string path in new[] { get_file_path(name), get_file_path(DEFAULT_STATE_NAME) })
			if (File.Exists(path))
				File.Delete(path);
		s_is_data_modified = true;
	}
	#endregion

	#region Keys
	private static string full_key(string key, SaveKeyType key_type)
	{
		return key_type == SaveKeyType.Other ? key : key_type + "::" + key;
	}

	public static bool has_key(string key, SaveKeyType key_type = SaveKeyType.Other)
	{
		ensure_loaded();
		key = full_key(key, key_type);
		return s_ints.ContainsKey(key) || s_floats.ContainsKey(key) || s_doubles.ContainsKey(key) || s_strings.ContainsKey(key);
	}

	public static void delete_key(string key, SaveKeyType key_type = SaveKeyType.Other)
	{
		ensure_loaded();
		key = full_key(key, key_type);
		if (s_ints.Remove(key) | s_floats.Remove(key) | s_doubles.Remove(key) | s_strings.Remove(key))
			s_is_data_modified = true;
	}

	public static void delete_matching_keys(string prefix)
	{
		ensure_loaded();
		foreach (var table in new System.Collections.IDictionary[] { s_ints, s_floats, s_doubles, s_strings })
			foreach (string key in table.Keys.Cast<string>().Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
			{
				table.Remove(key);
				s_is_data_modified = true;
			}
	}

	private static T get<T>(Dictionary<string, T> table, string key, T default_value)
	{
		ensure_loaded();
		T value;
		return table.TryGetValue(key, out value) ? value : default_value;
	}

	private static void set<T>(Dictionary<string, T> table, string key, T value)
	{
		ensure_loaded();
		T old;
		if (table.TryGetValue(key, out old) && EqualityComparer<T>.Default.Equals(old, value))
			return;
		table[key] = value;
		s_is_data_modified = true;
	}

	public static int    get_int(string key, int default_value = 0)          { return get(s_ints, key, default_value); }
	public static float  get_float(string key, float default_value = 0f)     { return get(s_floats, key, default_value); }
	public static double get_double(string key, double default_value = 0.0)  { return get(s_doubles, key, default_value); }
	public static bool   get_bool(string key, bool default_value = false)    { return get(s_ints, key, default_value ? 1 : 0) != 0; }
	public static string get_string(string key, string default_value = "") { return get(s_strings, key, default_value); }

	public static T get_enum<T>(string key, T default_value = default(T)) where T : struct, Enum
	{
		int value;
		ensure_loaded();
		return s_ints.TryGetValue(key, out value) ? (T)Enum.ToObject(typeof(T), value) : default_value;
	}

	public static DateTime get_date(string key, DateTime default_value = default(DateTime))
	{
		DateTime date;
		string text = get_string(key);
		return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : default_value;
	}

	public static void set_int(string key, int value)          { set(s_ints, key, value); }
	public static void set_float(string key, float value)      { set(s_floats, key, value); }
	public static void set_double(string key, double value)    { set(s_doubles, key, value); }
	public static void set_bool(string key, bool value)        { set(s_ints, key, value ? 1 : 0); }
	public static void set_string(string key, string value)    { set(s_strings, key, value ?? string.Empty); }
	public static void set_date(string key, DateTime value)    { set(s_strings, key, value.ToString("o", CultureInfo.InvariantCulture)); }
	public static void set_enum<T>(string key, T value) where T : struct, Enum { set(s_ints, key, Convert.ToInt32(value)); }
	#endregion

	#region Patching
	// Moves a deprecated key's value onto its new key, combined by patch_type, then drops the old key.
	private static void patch<T>(Dictionary<string, T> table, string old_key, string new_key, SavePatchType patch_type, Func<T, T, T> combine)
	{
		ensure_loaded();
		T old_value, new_value;
		if (old_key == new_key || !table.TryGetValue(old_key, out old_value))
			return;

		if (patch_type == SavePatchType.CopyOld || !table.TryGetValue(new_key, out new_value))
			new_value = old_value;
		else
			new_value = combine(old_value, new_value);

		table.Remove(old_key);
		table[new_key] = new_value;
		s_is_data_modified = true;
	}

	private static int combine_int(int a, int b, SavePatchType patch_type)
	{
		switch (patch_type)
		{
			case SavePatchType.Addative: return a + b;
			case SavePatchType.Max:      return Math.Max(a, b);
			case SavePatchType.Min:      return Math.Min(a, b);
			case SavePatchType.And:      return (a != 0 && b != 0) ? 1 : 0;
			case SavePatchType.Or:       return (a != 0 || b != 0) ? 1 : 0;
			default:                     return a;
		}
	}

	private static double combine_double(double a, double b, SavePatchType patch_type)
	{
		switch (patch_type)
		{
			case SavePatchType.Addative: return a + b;
			case SavePatchType.Max:      return Math.Max(a, b);
			case SavePatchType.Min:      return Math.Min(a, b);
			default:                     return a;
		}
	}

	public static void patch_int(string old_key, string new_key, SavePatchType patch_type = SavePatchType.CopyOld)
	{
		patch(s_ints, old_key, new_key, patch_type, (a, b) => combine_int(a, b, patch_type));
	}

	public static void patch_bool(string old_key, string new_key, SavePatchType patch_type = SavePatchType.CopyOld)
	{
		patch(s_ints, old_key, new_key, patch_type, (a, b) => combine_int(a, b, patch_type == SavePatchType.Addative ? SavePatchType.Or : patch_type));
	}

	public static void patch_double(string old_key, string new_key, SavePatchType patch_type = SavePatchType.CopyOld)
	{
		patch(s_doubles, old_key, new_key, patch_type, (a, b) => combine_double(a, b, patch_type));
	}

	public static void patch_key<T>(string old_key, string new_key, SaveKeyType key_type = SaveKeyType.Other, SavePatchType patch_type = SavePatchType.CopyOld)
	{
		old_key = full_key(old_key, key_type);
		new_key = full_key(new_key, key_type);
		if (typeof(T) == typeof(int) || typeof(T) == typeof(bool) || typeof(T).IsEnum)
			patch_int(old_key, new_key, patch_type);
		else if (typeof(T) == typeof(float))
			patch(s_floats, old_key, new_key, patch_type, (a, b) => (float)combine_double(a, b, patch_type));
		else if (typeof(T) == typeof(double))
			patch_double(old_key, new_key, patch_type);
		else
			patch(s_strings, old_key, new_key, patch_type, (a, b) => a);
	}
	#endregion
}
