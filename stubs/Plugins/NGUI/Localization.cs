// Stand-in for NGUI: Localization. The texts come from Assets/Resources/Localization.json,
// { "English": { "KEY": "text", ... }, "French": { ... } }; the language is kept in PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public static class Localization
{
	const string PREFS_KEY = "Language";
	static Dictionary<string, Dictionary<string, string>> s_texts;

	static Dictionary<string, Dictionary<string, string>> texts
	{
		get
		{
			if (s_texts == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("Localization");
				s_texts = asset == null ? null : JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
				if (s_texts == null) s_texts = new Dictionary<string, Dictionary<string, string>>();
			}
			return s_texts;
		}
	}

	public static string[] knownLanguages { get { return new List<string>(texts.Keys).ToArray(); } }

	// The stored language if the file has it, else the file's first one.
	public static string language
	{
		get
		{
			string lang = PlayerPrefs.GetString(PREFS_KEY, "");
			if (texts.ContainsKey(lang)) return lang;
			foreach (string known in texts.Keys) return known;
			return "English";
		}
		set
		{
			if (value == language || !texts.ContainsKey(value ?? "")) return;
			PlayerPrefs.SetString(PREFS_KEY, value);
			// Every live object hears OnLocalize (labels re-read their text, managers re-localize), as NGUI's broadcast does.
			foreach (GameObject go in EngineHost.FindAll<MonoBehaviour>().Select(c => c.gameObject).Distinct().ToList())
				if (go.activeInHierarchy) go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The text of key in the current language, else in the file's first language, as NGUI falls back
	// for an empty entry; a key with no text in either comes back as the key.
	public static string Get(string key)
	{
		Dictionary<string, string> table;
		string text;
		if (key != null && texts.TryGetValue(language, out table) && table.TryGetValue(key, out text) && text != null) return text;
		if (key != null && texts.Count > 0 && texts.Values.First().TryGetValue(key, out text) && text != null) return text;
		return key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}
}
