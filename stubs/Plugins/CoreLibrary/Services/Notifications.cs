// Stand-in for the notification services (local notifications, push notifications) and the cross
// promotion service: the device's notification centre is not here, so local notifications scheduled
// when the app goes to the background are recorded in NotificationsManager.Scheduled and logged (one
// Debug.Log line each), and cancelled when it returns. No push message arrives unless something sets
// GCPushNotifications.push_notification_reward_information. Cross promotion has nothing to show.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One local notification the app can schedule; the NotificationsManager schedules those on its
/// object and children.
/// </summary>
public abstract class Notification : MonoBehaviour
{
	public abstract string Name { get; }
	public abstract string AlertTypeId { get; }
	public abstract DateTime FireTime { get; }
	public abstract string AlertActionText { get; }
	public abstract string AlertBodyText { get; }
	public abstract string AlertTitleText { get; }
	public abstract string TickerText { get; }
	public abstract string IconName { get; }
	public abstract Hashtable CustomData { get; }
	public abstract bool Schedulable { get; }
	public abstract void process_notification(Hashtable custom_data);
}

public class NotificationsManager : MonoBehaviour
{
	public class ScheduledNotification
	{
		public string Name;
		public DateTime FireTime;
		public string Title;
		public string Body;
	}

	private static NotificationsManager s_instance = null;

	/// <summary>
	/// Made from the prefab Resources/NotificationsManager (its Notification children), or bare.
	/// </summary>
	public static NotificationsManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject prefab = Resources.Load("NotificationsManager") as GameObject;
				GameObject go = (prefab != null) ? Instantiate(prefab) : new GameObject("NotificationsManager");
				s_instance = go.GetComponent<NotificationsManager>() ?? go.AddComponent<NotificationsManager>();
			}
			return s_instance;
		}
	}

	public bool NotificationsEnabled { get; set; }
	public List<ScheduledNotification> Scheduled { get; private set; } = new List<ScheduledNotification>();

	public void schedule_all()
	{
		cancel_all();
		if (!NotificationsEnabled)
		{
			return;
		}
		foreach (Notification notification in GetComponentsInChildren<Notification>(true))
		{
			if (!notification.Schedulable || notification.FireTime <= DateTime.Now)
			{
				continue;
			}
			ScheduledNotification scheduled = new ScheduledNotification { Name = notification.Name, FireTime = notification.FireTime, Title = notification.AlertTitleText, Body = notification.AlertBodyText };
			Scheduled.Add(scheduled);
			Debug.Log("Notification scheduled: " + scheduled.Name + " at " + scheduled.FireTime.ToString("u") + ": " + scheduled.Title + " - " + scheduled.Body);
		}
	}

	public void cancel_all()
	{
		Scheduled.Clear();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused) schedule_all(); else cancel_all();
	}

	private void OnApplicationQuit()
	{
		schedule_all();
	}
}

public static class GCPushNotifications
{
	/// <summary>
	/// The reward payload ("Type" or "Type:amount") of the push message the app was opened from.
	/// </summary>
	public static string push_notification_reward_information { get; set; }

	public static void clear_reward_information()
	{
		push_notification_reward_information = null;
	}
}

public static class CrossPromo
{
	public static int progression_level = 0;
	public static string[] Placements { get; private set; }

	public static void setup(string[] placements)
	{
		Placements = placements;
	}
}

/// <summary>
/// The cross promotion toast: the promotion service has no campaign here, so it is never relevant.
/// </summary>
public class ToastCrossPromo : ToastBase
{
	public override bool is_relevant() { return false; }
}
