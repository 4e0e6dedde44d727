// Stand-in for the Unity engine: PlayerPrefs, small key/value settings kept in a JSON file under EngineHost.DataFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> s_prefs;
		static string file { get { return Path.Combine(EngineHost.DataFolder, "playerprefs.json"); } }

		static Dictionary<string, JsonElement> prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				try { s_prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : null; }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message); }
				return s_prefs ??= new Dictionary<string, JsonElement>();
			}
		}
		/// <summary>
		/// Each setter writes the whole file at once here, through Save. Unity keeps changes in
		/// memory and writes them to disk on Save or when the application quits.
		/// </summary>
		static void set(string key, object value) { prefs[key] = JsonSerializer.SerializeToElement(value); Save(); }

		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, (double)value); }
		public static void SetString(string key, string value) { set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
		public static void DeleteAll() { prefs.Clear(); Save(); }
		public static void Save()
		{
			if (s_prefs == null) return;
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(file, JsonSerializer.Serialize(s_prefs));
		}
	}
}
