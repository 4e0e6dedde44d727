// Stand-in for the maker's shared library: Metrics, the analytics sender. There is no analytics
// service here: each event is recorded as a line in the log, with the session's global data.
using System.Collections.Generic;
using UnityEngine;

public static class Metrics
{
	private static readonly Dictionary<string, string> s_global_data = new Dictionary<string, string>();

	public static void initialize(string user_id, bool is_first_session, bool is_debug)
	{
		Debug.Log(string.Format("Metrics: initialized for {0} (first session: {1}, debug: {2})", user_id, is_first_session, is_debug));
	}

	// Data sent with every following event.
	public static void add_global_event_data(string key, string value)
	{
		if (key != null)
			s_global_data[key] = value;
	}

	public static void track_event(MetricEventData data)
	{
		if (data == null)
			return;
		foreach (KeyValuePair<string, string> entry in s_global_data)
			if (!data.AdditionalData.ContainsKey(entry.Key))
				data.AdditionalData[entry.Key] = entry.Value;
		Debug.Log("Metrics: " + data);
	}

	// Reached by name from the AppsFlyer bridge.
	public static void track_event_normal(MetricEventData data)
	{
		track_event(data);
	}
}
