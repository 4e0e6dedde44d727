// Stand-in for the maker's shared library: Automation, the channel of the QA automation harness. The
// harness is attached only when the setting GAME_AUTOMATION is 1; otherwise it is off and its log stays
// silent. Its records go to the log.
using System.Collections.Generic;
using UnityEngine;

public class Automation
{
	public bool IsEnabled { get; set; } = System.Environment.GetEnvironmentVariable("GAME_AUTOMATION") == "1";

	// Records the data as one JSON log line under the category while automation is on.
	public static void log(string category, Dictionary<string, object> data)
	{
		if (!Singleton<Automation>.Instance.IsEnabled)
			return;
		Debug.Log("Automation: " + category + " " + (data != null ? data.to_json() : "{}"));
	}
}
