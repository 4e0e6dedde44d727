// Stand-in for MiniJSON: the extension that writes dictionaries, lists, strings, numbers and bools as JSON text.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class MiniJsonExtensions
{
	public static string to_json(this IDictionary obj)
	{
		StringBuilder sb = new StringBuilder();
		write(sb, obj);
		return sb.ToString();
	}

	static void write(StringBuilder sb, object value)
	{
		if (value == null) sb.Append("null");
		else if (value is string || value is char || value is Enum) write_string(sb, value.ToString());
		else if (value is bool) sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			IDictionary dict = (IDictionary)value;
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				write_string(sb, e.Key.ToString());
				sb.Append(':');
				write(sb, e.Value);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first) sb.Append(',');
				first = false;
				write(sb, item);
			}
			sb.Append(']');
		}
		else if (value is IConvertible)
		{
			double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : d.ToString("R", CultureInfo.InvariantCulture));
		}
		else write_string(sb, value.ToString());
	}

	static void write_string(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
