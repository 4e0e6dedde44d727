// Stand-in for AppsFlyer's Android bridge: no attribution service here; each call is logged and kept in order.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer_Android
{
	public static readonly List<string> s_tracked = new List<string>();

	static void record(string entry)
	{
		s_tracked.Add(entry);
		Debug.Log("AppsFlyer: " + entry);
	}

	public static void track_event(string event_name) { record(event_name); }
	public static void track_event(string event_name, int event_value) { record(event_name + " " + event_value); }
	public static void track_purchase(float revenue) { record("purchase " + revenue); }
	public static void track_player_level(int level) { record("level " + level); }
}
