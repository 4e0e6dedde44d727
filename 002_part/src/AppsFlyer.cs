/*
 * Forwards each tracking call to AppsFlyer_Android, then reports a matching event through a
 * Metrics type that is located by reflection at runtime, if present.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public class AppsFlyer
{
	public const string TYPE1_CPE = "CPE";
	
	public const string EVENT_REACHED = "EventReached";
	
	public static void track_event(string event_name)
	{
		AppsFlyer_Android.track_event(event_name);
		track_event_with_metrics(event_name);
	}
	
	public static void track_event(string event_name, int event_value)
	{
		AppsFlyer_Android.track_event(event_name, event_value);
		track_event_with_metrics(event_name);
	}
	
	public static void track_purchase(string revenue_amount)
	{
		float event_value;
		// A revenue string that does not parse returns before anything is sent to either tracker.
		if (!float.TryParse(revenue_amount, out event_value))
		{
			return;
		}

		AppsFlyer_Android.track_purchase(event_value);
		track_event_with_metrics("PurchaseMade");
	}

	public static void track_player_level(int level)
	{
		AppsFlyer_Android.track_player_level(level);
		track_event_with_metrics("LevelReached");
	}
	
	/// <summary>
	/// Looks up Metrics.track_event_normal and the MetricEventData(string, string, Dictionary)
	/// constructor by name, returning silently if any is missing.
	/// </summary>
	private static void track_event_with_metrics(string apps_flyer_event_name)
	{	
		try
		{
			Type metrics_type = Type.GetType("Metrics");
			if (metrics_type == null)
			{
				return;
			}

			MethodInfo metrics_track_event = metrics_type.GetMethod(
				"track_event_normal", 
				BindingFlags.Public | BindingFlags.Static);
			
			if (metrics_track_event == null)
			{
				return;
			}

			Type option_type = Type.GetType("MetricEventData");
			if (option_type == null)
			{
				return;
			}
			ConstructorInfo option_constructor = option_type.GetConstructor(new Type[]{typeof(string), typeof(string), typeof(Dictionary<string, string>)});
			if (option_constructor == null)
			{
				return;
			}
			
			Dictionary<string, string> values = new Dictionary<string, string>(); 
			values.Add("Type", apps_flyer_event_name);
			// For example, track_player_level(5) builds ("EventReached", "CPE", {Type:
			// "LevelReached"}).
			object options = option_constructor.Invoke(new object[]{EVENT_REACHED, TYPE1_CPE, values});
			
			// The target is null because the method was looked up as static; any exception here is
			// swallowed.
			metrics_track_event.Invoke(null, new object[]{options});
		}
		catch (Exception)
		{
		}
	}
}
