// Stand-in for the maker's shared library: ABVariableFileOverrides, the local settings file that
// overrides ABVariables. It reads a plain JSON object { "NAME": value, "LIST[1]": value, ... } from the
// file named by the env var AB_OVERRIDES, else Assets/Resources/ABVariableOverrides.json; no file
// means every variable keeps its default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class ABVariableFileOverrides
{
	#region Fields
	private readonly Dictionary<string, JsonElement> m_values = new Dictionary<string, JsonElement>();
	#endregion

	#region Properties
	public string FilePath { get; private set; }
	public IEnumerable<string> Names { get { return m_values.Keys; } }
	#endregion

	private ABVariableFileOverrides()
	{
		string env = Environment.GetEnvironmentVariable("AB_OVERRIDES");
		FilePath = !string.IsNullOrEmpty(env) ? env : Path.Combine(EngineHost.ResourcesFolder ?? string.Empty, "ABVariableOverrides.json");
		if (!File.Exists(FilePath))
			return;

		try
		{
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				foreach (JsonProperty property in document.RootElement.EnumerateObject())
					m_values[property.Name] = property.Value.Clone();
		}
		catch (Exception e)
		{
			Debug.LogError("ABVariableFileOverrides: cannot read " + FilePath + ": " + e.Message);
		}
	}

	#region Methods
	public bool try_get<T>(string name, out T value)
	{
		value = default(T);
		JsonElement element;
		if (m_values.Count == 0 || !m_values.TryGetValue(name, out element))
			return false;

		try
		{
			string text = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
			if (typeof(T) == typeof(string))
				value = (T)(object)text;
			else if (typeof(T) == typeof(bool))
				value = (T)(object)(element.ValueKind == JsonValueKind.True || (element.ValueKind != JsonValueKind.False && (text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase))));
			else
				value = (T)Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			Debug.LogError("ABVariableFileOverrides: bad value for " + name + ": " + element.GetRawText());
			return false;
		}
	}

	// Writes every variable's current value (or the file's own values for Cached) as JSON under
	// persistentDataPath and returns the file's path.
	public string export_variable_state(string file_name, ABTestManager.VariableValueType value_type)
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ABVariables).TypeHandle);
		Dictionary<string, object> values = value_type == ABTestManager.VariableValueType.Cached
			? m_values.ToDictionary(p => p.Key, p => (object)p.Value)
			: ABVariable.All.ToDictionary(v => v.Name, v => v.BoxedValue);

		string path = Path.Combine(Application.persistentDataPath, file_name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals }));
		return path;
	}
	#endregion
}
