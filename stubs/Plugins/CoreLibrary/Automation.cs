// Stand-in for the maker's shared library: Automation, the channel of the QA automation harness. The
// harness is not attached to a release build, so it is off (only a test may switch it on) and its log
// stays silent.
using System.Collections.Generic;
using UnityEngine;

public class Automation
{
	public bool IsEnabled { get; set; }

	// Records the data as one JSON log line under the category while automation is on.
	public static void log(string category, Dictionary<string, object> data)
	{
		if (!Singleton<Automation>.Instance.IsEnabled)
			return;
		Debug.Log("Automation: " + category + " " + (data != null ? data.to_json() : "{}"));
	}
}
