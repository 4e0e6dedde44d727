// Stand-in for the maker's shared library: DictionaryExtensions, readable dumps of dictionaries.
using System.Collections;
using System.Text;

public static class DictionaryExtensions
{
	// "{key: value, key: value}".
	public static string to_debug_string(this IDictionary dictionary)
	{
		if (dictionary == null)
			return "null";
		StringBuilder sb = new StringBuilder("{");
		foreach (DictionaryEntry entry in dictionary)
			sb.Append(sb.Length > 1 ? ", " : "").Append(entry.Key).Append(": ").Append(entry.Value);
		return sb.Append('}').ToString();
	}
}
