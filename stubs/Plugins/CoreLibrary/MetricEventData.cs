// Stand-in for the maker's shared library: MetricEventData, one analytics event: its name, up to three
// type levels, its extra data and an optional value.
using System.Collections.Generic;
using System.Globalization;

public class MetricEventData : MetricEventBase
{
	public string EventName { get; private set; }
	public string PrimaryType { get; private set; }
	public string SecondaryType { get; private set; }
	public string TertiaryType { get; private set; }
	public Dictionary<string, string> AdditionalData { get; private set; }
	public bool HasEventValue { get; private set; }
	public double EventValue { get; private set; }
	public string ValueToString { get { return HasEventValue ? EventValue.ToString(CultureInfo.InvariantCulture) : string.Empty; } }

	public MetricEventData(string event_name, string primary_type, Dictionary<string, string> data)
		: this(event_name, primary_type, null, null, data) { }

	public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> data)
		: this(event_name, primary_type, secondary_type, null, data) { }

	public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> data, double value)
		: this(event_name, primary_type, secondary_type, null, data, value) { }

	public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> data)
	{
		EventName = event_name;
		PrimaryType = primary_type;
		SecondaryType = secondary_type;
		TertiaryType = tertiary_type;
		// Copied, so the caller's dictionary can be reused and global data can be added here.
		AdditionalData = data != null ? new Dictionary<string, string>(data) : new Dictionary<string, string>();
	}

	public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> data, double value)
		: this(event_name, primary_type, secondary_type, tertiary_type, data)
	{
		HasEventValue = true;
		EventValue = value;
	}

	// "Primary/Secondary/Tertiary/Name: value {key: value} ...".
	public override string ToString()
	{
		var sb = new System.Text.StringBuilder();
		foreach (string part in new[] { PrimaryType, SecondaryType, TertiaryType })
			if (!string.IsNullOrEmpty(part))
				sb.Append(part).Append('/');
		sb.Append(EventName);
		if (HasEventValue)
			sb.Append(": ").Append(ValueToString);
		foreach (KeyValuePair<string, string> entry in AdditionalData)
			sb.Append(" {").Append(entry.Key).Append(": ").Append(entry.Value).Append('}');
		return sb.ToString();
	}
}
