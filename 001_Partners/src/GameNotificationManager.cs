/*
 * Schedules the game's local notifications and grants rewards when a notification is processed.
 * Awake gathers the GameNotificationBase components under this object into one shared static list.
 * update_notification_fire_times resets each notification to its original time, groups them by
 * day, and runs check_daily_limit and check_hour_limits. It repeats the grouping and both checks
 * until no notification has to move out of a blackout window. The daily cap also counts
 * notifications already fired since midnight, a count kept in save data and refreshed by
 * update_daily_limit on wake and unpause. Launch and unpause also read a pending push-notification
 * reward string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using SimpleJSON;

/// <summary>
/// Global notification manager. Handles firing and updating scheduled notifications.
/// </summary>
public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager>
{
	// SAVE KEYS
	private const string SAVE_KEY_LAST_NOTIFICATION_TIME = "Notifications::LastNotificationTime";
	/// <summary>
	/// Holds the next midnight at which the daily fired count is cleared; update_daily_limit
	/// compares now against it.
	/// </summary>
	private const string SAVE_KEY_DATE_DAILY_LIMIT_RESET = "Notifications::DateDailyLimitReset";
	private const string SAVE_KEY_DAILY_FIRED_COUNT = "Notifications::DailyFiredCount";

	/// <summary>
	/// Called when a push notification was processed (via timer or user interaction).
	/// PushNotificationType is what the push notification was intended for
	/// </summary>
	public static Action<PushNotificationType> on_push_notification_processed_event;

	/// <summary>
	/// Raised at the end of process_notification_coroutine with the processed notification, only
	/// when that notification is not null.
	/// </summary>
	public static Action<GameNotificationBase> on_game_notification_processed_event = null;
	
	/// <summary>
	/// Filled once in Awake; every scheduling pass reads and changes these same objects, so Awake
	/// must run before any static entry point that touches the list.
	/// </summary>
	private static List<GameNotificationBase> s_notifications;

	/// <summary>
	/// Set after a scheduling pass so that later calls return at once until the zero-delay callback
	/// clears it.
	/// </summary>
	private static bool s_updated;

	/// <summary>
	/// The blackout window wraps past midnight: with start 22 and end 8, hours 22:00 through 07:59
	/// are blocked. The end hour is also used to build DateTimes, so it must be 0–23.
	/// </summary>
	[SerializeField] private int m_blackout_period_start_hour;
	[SerializeField] private int m_blackout_period_end_hour;
    
    #region Daily Count
	/// <summary>
	/// Count of notifications fired since the last reset, saved so the cap survives restarts;
	/// check_daily_limit adds it to today's scheduled count.
	/// </summary>
	private static int DailyFiredCount
	{
		get => SaveSystem.get_int(SAVE_KEY_DAILY_FIRED_COUNT, 0);
		set => SaveSystem.set_int(SAVE_KEY_DAILY_FIRED_COUNT, value);
	}

	/// <summary>
	/// A never-saved value reads as the default DateTime, which is earlier than any real now, so
	/// the first update_daily_limit call always performs a reset.
	/// </summary>
	private static DateTime DateDailyLimitReset // Assume this to be a time in the future usually
    {
		get => SaveSystem.get_date(SAVE_KEY_DATE_DAILY_LIMIT_RESET, default(DateTime));
		set => SaveSystem.set_date(SAVE_KEY_DATE_DAILY_LIMIT_RESET, value);
    }
    #endregion

	/// <summary>
	/// Checks for PPush Notifications on game launch.
	/// </summary>
	public static void check_for_push_notifications()
    {
        // The expected form is a PushNotificationType name, optionally followed by ':' and an
        // integer amount. For example, "CurrencyPremiumRefund:50" gives that type name and an
        // amount of 50.
        string push_notif_string = GCPushNotifications.push_notification_reward_information;
		if (string.IsNullOrEmpty(push_notif_string)) {
			return;
		}
		
		// Cache Data
		int amount = 0;
		int sep_index = push_notif_string.IndexOf(':');
		// A colon at index 0 is not treated as a separator, so the whole string is then parsed as
		// the type name; an amount that fails to parse leaves 0.
		if (sep_index > 0) {
			string amount_string = push_notif_string.Substring(sep_index+1).Trim();
			push_notif_string = push_notif_string.Substring(0, sep_index);
			int.TryParse(amount_string, out amount);
		}

        // Cleared before the type is parsed, so even an unrecognised string is consumed and is not
        // handled again on the next launch or unpause.
        GCPushNotifications.clear_reward_information();

		PushNotificationType type;
		try {
			// Parsing ignores case.
			type = (PushNotificationType)System.Enum.Parse(typeof(PushNotificationType), push_notif_string, true);
		} catch (Exception) {
			return; // Couldn't find PushNotificationType
		}

		// Recognised types without a case here only raise the event below.
		switch (type) {
			case PushNotificationType.ChurnIncentivized:
				PopupNotificationRewardCurrencyPremium.Pending = true;
				break;
			case PushNotificationType.ChurnSale:
			case PushNotificationType.CurrencyPremiumSale:
				PopupCurrencyPremiumSale.Pending = true;
				break;
			case PushNotificationType.CurrencyPremiumRefund:
				// Receives the parsed amount, which is 0 when no valid number followed the colon.
				PopupCurrencyPremiumRefund.Pending = amount;
				break;
		}

		if (on_push_notification_processed_event != null) {
			on_push_notification_processed_event(type);
		}
    }
	
	/// <summary>
	/// Updates the fire times of scheduled notifications with respect to blackout periods, 
	/// days per week, and hours between notifications.
	/// </summary>
	public static void update_notification_fire_times()
    {
        if (s_updated) {
            return;
        }
		// Refreshes the daily fired count first, because check_daily_limit adds it to today's
		// total.
		update_daily_limit();
		
        // Collect Schedulable Notification Objects
		List<GameNotificationBase> schedulable_notifications = new List<GameNotificationBase>(s_notifications.Count);
		GameNotificationBase immediate_notification = null;

        for (int i = 0; i < s_notifications.Count; ++i) {
            GameNotificationBase notification = s_notifications[i];
			// Every notification starts cancelled; only schedulable ones are re-enabled below.
			// Each pass restarts from OriginalFireTime, so earlier adjustments do not pile up.
			notification.IsCancelled = true;
			if (!notification.IsSchedulable) {
				continue;
			}

			// Of the schedulable immediate notifications, only the highest-priority one is kept.
			// On equal priority the one earlier in the list stays, because the test is strictly
			// greater.
			if (notification is GameNotificationImmediate) { // Immediate notifications are handled differently
				if (immediate_notification == null || notification.Priority > immediate_notification.Priority) {
					immediate_notification = notification;
				}
			} else {
				notification.IsCancelled = false;
                notification.FireTime = notification.OriginalFireTime;
                schedulable_notifications.Add(notification);
            }
        }

		// The chosen immediate notification skips the minimum delay, the daily cap, the gap and
		// the blackout rules, because it never enters the schedulable list.
		if (immediate_notification != null) {
			immediate_notification.FireTime = immediate_notification.OriginalFireTime; // Non-changeable
			immediate_notification.IsCancelled = false;
		}

        // Sort Notification Objects By Time, Earliest to Oldest
		schedulable_notifications.Sort((GameNotificationBase x, GameNotificationBase y) => { return x.FireTime.CompareTo(y.FireTime); });

		// Move earliest notifications later if they're before NOTIFICATIONS_MIN_DELAY
        DateTime now = DateTime.Now.AddSeconds(Math.Max(60.0, ABVariables.NOTIFICATIONS_MIN_DELAY.Value));
        // Anything earlier than now plus 60 seconds (or plus NOTIFICATIONS_MIN_DELAY if that is
        // larger) is moved to exactly that moment; later times are left alone.
        for (int i = 0; i < schedulable_notifications.Count; ++i) {
            GameNotificationBase notif = schedulable_notifications[i];

			// Only move earlier notification fire time
			if (notif.FireTime < now) notif.FireTime = now;
		}
		

        bool check_cycle = false;
		// Keys are FireTime.Day, the day of the month, so notifications on the same date share one
		// list.
		Dictionary<int, List<GameNotificationBase>> notifications_per_day = new Dictionary<int, List<GameNotificationBase>>(schedulable_notifications.Count);
		// With nothing saved, the default DateTime plus the minimum gap lies far in the past, so
		// no notification is delayed by the last-fired rule.
		DateTime last_notification_time = SaveSystem.get_date(SAVE_KEY_LAST_NOTIFICATION_TIME, default(DateTime));

        // checks hour limits and days-per-week limit and blackout periods
        // cycle notifications if all notifications won't fit within current boundaries
        do {
			// Regrouped on every pass, because check_hour_limits may move notifications onto
			// another day.
			notifications_per_day.Clear();
			// Build List of notifications Per 'Day of Year'
			for (int i = 0; i < schedulable_notifications.Count; ++i) {
				GameNotificationBase notif = schedulable_notifications[i];
				if (!notifications_per_day.ContainsKey(notif.FireTime.Day)) {
					notifications_per_day[notif.FireTime.Day] = new List<GameNotificationBase>(10);
				}
				notifications_per_day[notif.FireTime.Day].Add(notif);
			}
			
			check_cycle = false;
			check_daily_limit(notifications_per_day);
			// Only a blackout move makes the loop repeat, since such a move can break the daily
			// cap or the minimum gap again; check_daily_limit runs its own inner loop.
			check_cycle = check_hour_limits(notifications_per_day, last_notification_time);
        } while (check_cycle);

        // Don't loop every frame
        s_updated = true;
		// The zero-delay callback clears the flag, so calls made before it runs reuse this result.
		wait_to_call(() => { s_updated = false; }, 0.0f, false);

		// The rest only re-sorts the full list and builds a summary text, and is skipped in
		// release builds.
		if (DebugManager.IsReleaseBuild) {
			return;
		}

		s_notifications.Sort((GameNotificationBase x, GameNotificationBase y) => { return x.FireTime.CompareTo(y.FireTime); });
		StringBuilder message = new StringBuilder(100);
		message.AppendLine(string.Format("{0} Notifications Setup", s_notifications.Count));
		for (int i = 0; i < schedulable_notifications.Count; ++i) {
			GameNotificationBase notif = schedulable_notifications[i];
			message.AppendLine(string.Format("{0} Schedulable: {1} | Cancelled: {2}", notif.NotificationType, notif.IsSchedulable, notif.IsCancelled));
			if (notif.IsSchedulable && !notif.IsCancelled) {
				message.Append(string.Format(", FireTime: {0}, OriginalFireTime: {1}", notif.FireTime, notif.OriginalFireTime));
			}
        }		
    }
	
	/// <summary>
	/// With update_fire_times true it runs a scheduling pass first, which returns at once if one is
	/// still flagged. Returns the first notification of the given type, or null.
	/// </summary>
	public static GameNotificationBase get_notification(NotificationType type, bool update_fire_times = false)
	{
		if (update_fire_times) {
			update_notification_fire_times();
		}
		return s_notifications.FirstOrDefault(x => x.NotificationType == type);
	}
    
	/// <summary>
	/// A type with no matching notification still starts the coroutine, which then receives null.
	/// </summary>
	public static void process_notification(NotificationType type, Hashtable custom_data)
    {
		GameNotificationBase game_notif = get_notification(type);
		start_coroutine(process_notification_coroutine(game_notif));
    }

	public override void editor_validate()
	{
	}
	
    #region Private Functions

	/// <summary>
	/// Process notification, applying rewards and calling delegates.
	/// </summary>
	private static IEnumerator process_notification_coroutine(GameNotificationBase notif)
	{
		// Waits one frame before doing any work.
		yield return null;
		
		// process rewards for firing this notification
		SaveSystem.set_date(SAVE_KEY_LAST_NOTIFICATION_TIME, DateTime.Now);

		Dictionary<PlayerResourceType, double> rewards_earned = new Dictionary<PlayerResourceType, double>();
		// The last notification time above is saved even when this exits, so an unknown type still
		// pushes back the minimum-gap window in later scheduling passes.
		if (notif == null) {
			yield break;
		}

		// A reward needs a valid resource type and a positive amount. The dictionary keeps the
		// larger amount per type, and with one notification it holds at most one entry.
		if (notif.PlayerResource != null && notif.PlayerResource.PlayerResourceType != PlayerResourceType.Invalid && notif.PlayerResource.Amount > 0) {
			double amount = 0.0f;
            if (rewards_earned.TryGetValue(notif.PlayerResource.PlayerResourceType, out amount)) {
                if (notif.PlayerResource.Amount > amount) {
                    rewards_earned[notif.PlayerResource.PlayerResourceType] = notif.PlayerResource.Amount;
                }
			} else {
				rewards_earned[notif.PlayerResource.PlayerResourceType] = notif.PlayerResource.Amount;
            }
        }

		foreach (var reward_kvp in rewards_earned) {
			// Each reward is granted with Notifications as its source.
			PlayerResourceManager.add_amount(reward_kvp.Key, reward_kvp.Value, PlayerResourceSource.Notifications);
		}

		if (on_game_notification_processed_event != null) {
			on_game_notification_processed_event(notif);
		}		
	}

	private static bool is_in_blackout_period(DateTime date)
    {
        // Example with start 22 and end 8: 23:00 and 07:00 are blacked out, while 12:00 is not. If
        // start is not above end, every hour counts as blackout.
        return date.Hour >= Data.m_blackout_period_start_hour || date.Hour < Data.m_blackout_period_end_hour;
    }

    private static DateTime clamp_around_blackout_period(DateTime date)
    {
		if (is_in_blackout_period(date)) {
			// Moves the time to the blackout end hour on the same date. When that is earlier than
			// the input, a day is added: 23:00 becomes 08:00 the next day, while 07:00 becomes
			// 08:00 the same day.
			DateTime new_date = new DateTime(date.Year, date.Month, date.Day, Data.m_blackout_period_end_hour,
				0, 0, 0, date.Kind);

			if (new_date < date) {
				new_date = new_date.AddDays(1);
			}

            return new_date;
        }  else {
            return date;
        }
    }
	
    /// <summary>
    /// Enforces NOTIFICATIONS_MAX_PER_DAY for each day key, counting today's already fired
    /// notifications against today's key. Surplus notifications move, latest first, to the next day
    /// at the blackout end hour. The earliest notification of a day and any IgnoreDailyLimit ones
    /// never move.
    /// </summary>
    private static void check_daily_limit(Dictionary<int, List<GameNotificationBase>> notifications_per_day)
    {
		bool cycle = false;
        List<int> day_list = null;
		do {
			cycle = false;
			day_list = notifications_per_day.Keys.ToList();
			day_list.Sort((int x, int y) => { return x.CompareTo(y); });
			for (int i = 0; i < day_list.Count; i++) {
				List<GameNotificationBase> notif_list = notifications_per_day[day_list[i]];				
				// Sort by fire time earliest to oldest
				notif_list.Sort((GameNotificationBase x, GameNotificationBase y) => { return x.FireTime.CompareTo(y.FireTime); });
				
				int notification_count = notif_list.Count;
				// Compares only the day of the month, matching how the keys were built.
				if (DateTime.Now.Day == day_list[i]) {
					notification_count += DailyFiredCount;
				}
				
				if (notification_count > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value) {
                    // Reschedule notifications to tomorrows day 1 time.
					for (int idx = notif_list.Count - 1; idx >= 1 && notification_count > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value; idx--) {
						if (notif_list[idx].IgnoreDailyLimit) {
							continue;
						}

						DateTime new_date_time = notif_list[idx].FireTime.AddDays(1);
						int new_day = new_date_time.Day;

                        // Create a new list if one doesn't exist
						if (!notifications_per_day.ContainsKey(new_day))
                        {
							notifications_per_day[new_day] = new List<GameNotificationBase>();
							// A newly created day is not in day_list, so the outer loop repeats to
							// check that day against the cap as well.
							cycle = true;
                        }
						
                        // set time to end of blackout period.
						notif_list[idx].FireTime = new DateTime(new_date_time.Year, new_date_time.Month, new_date_time.Day, Data.m_blackout_period_end_hour, 0, 0, 0, new_date_time.Kind);
						notifications_per_day[new_day].Add(notif_list[idx]);

						notif_list.RemoveAt(idx);
						notification_count--;
						notifications_per_day[day_list[i]] = notif_list;
					}
				}
			}
		} while (cycle);
	}

	/// <summary>
	/// Spaces notifications by NOTIFICATIONS_MIN_HOURS_BETWEEN within each day list and from the
	/// last fired notification, then moves blacked-out ones forward. Returns true when any blackout
	/// move happened, so the caller regroups and checks again.
	/// </summary>
	private static bool check_hour_limits(Dictionary<int, List<GameNotificationBase>> notifications_per_day, DateTime last_notification_time)
    {
        bool blackout_cycle = false;

        List<int> day_list = notifications_per_day.Keys.ToList();
        day_list.Sort((int x, int y) => { return x.CompareTo(y); });

        // To enforce the minimum hours between notifications setting we need to store where the last notification just for the day before should have fired.
        bool check_cycle = false;
        do {
            check_cycle = false;
            for (int i = 0; i < day_list.Count; ++i) {
                List<GameNotificationBase> notif_list = notifications_per_day[day_list[i]];
                // Sort by fire time earliest to oldest
                notif_list.Sort((GameNotificationBase x, GameNotificationBase y) => { return x.FireTime.CompareTo(y.FireTime); });

                // check to make sure the first notification of the day doesn't happen before last notification time + min hours between notif setting
                if (notif_list.Count > 0
				    && !notif_list[0].IgnoreMinHoursBetween
                    && notif_list[0].FireTime < last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
                {
                    notif_list[0].FireTime = last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                }

                for (int j = 1; j < notif_list.Count; ++j) {
                    GameNotificationBase notif = notif_list[j];
                    GameNotificationBase prev_notif = notif_list[j - 1];

                    // If they have the same time favor the higher priority and offset lower priority by NOTIFICATIONS_MIN_HOURS_BETWEEN
                    if (notif.FireTime == prev_notif.FireTime) {
                        // On equal times, the earlier-listed entry is shifted when the later one
                        // has higher priority or ignores the gap; otherwise the later one is
                        // shifted. The lists are re-sorted and rescanned until no ties remain.
                        if (notif.Priority > prev_notif.Priority || notif.IgnoreMinHoursBetween) {
                            prev_notif.FireTime = prev_notif.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                        } else {
                            notif.FireTime = notif.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                        }

                        check_cycle = true;
                    } else {
						// The gap from the last fired time applies to every entry of the day, not
						// only the first.
						if (!notif.IgnoreMinHoursBetween && notif.FireTime < last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value)) {
							notif.FireTime = last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
						}

						if (!notif.IgnoreMinHoursBetween) {
							// Example with a 4-hour gap: a notification at 12:00 that follows one
							// at 10:00 moves to 14:00. Because the test uses <=, one already at
							// exactly 14:00 keeps that time.
							if (notif.FireTime <= prev_notif.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value)) {
								notif.FireTime = prev_notif.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
							}
						}
                    }
                }
            }
        } while (check_cycle);

        // Outside check cycle verify if we are in blackout to shift them up to earliest of next day.
        for (int i = 0; i < day_list.Count; ++i) {
            List<GameNotificationBase> notif_list = notifications_per_day[day_list[i]];
            for (int j = 0; j < notif_list.Count; ++j) {
                GameNotificationBase notif = notif_list[j];
				if (!notif.IgnoreBlackoutPeriod && is_in_blackout_period(notif.FireTime)) {
                    notif.FireTime = clamp_around_blackout_period(notif.FireTime);
                        
                    // A moved notification may now sit on another day or too close to a neighbour,
                    // which is why the caller must regroup and run the checks again.
                    blackout_cycle = true;
                }
            }
        }
		return blackout_cycle;
	}
	
	/// <summary>
	/// Runs only once the stored reset time has passed. It zeroes the count, sets the next reset to
	/// the coming midnight, then recounts notifications whose FireTime lies between the previous
	/// midnight and now.
	/// </summary>
	private static void update_daily_limit()
	{
		if (DateTime.Now < DateDailyLimitReset) {
			return;
		}

		DailyFiredCount = 0;
		DateDailyLimitReset = DateTime.Today;
        // Today's midnight is behind now except at exactly midnight, so this normally advances the
        // reset to tomorrow's midnight. For example, at 15:00 the recount window is 00:00–15:00
        // today.
        if (DateDailyLimitReset < DateTime.Now) {
            DateDailyLimitReset = DateDailyLimitReset.AddDays(1);
        }


        // set daily reset time.
		DateTime notif_start_time = DateDailyLimitReset.AddDays(-1);
		for (int i = 0; i < s_notifications.Count; i++) {
			if (s_notifications[i].FireTime < DateTime.Now && s_notifications[i].FireTime >= notif_start_time) {
				DailyFiredCount++;
			}
		}
	}

	//============================================================================================
	//========================================= OVERRIDES ========================================
	//============================================================================================
    
    private static void on_game_unpause_listener()
    {
        // Called when game is unpaused by popup or sleep
        update_daily_limit();
		// Push rewards are read on unpause as well as at launch.
		check_for_push_notifications();
	}
	
    protected override void Awake()
    {
        base.Awake();
        // Only active child components are collected, since GetComponentsInChildren is called
        // without includeInactive.
        s_notifications = new List<GameNotificationBase>(GetComponentsInChildren<GameNotificationBase>());
		// Needs s_notifications assigned first, because the recount iterates it.
		update_daily_limit();

        Main.on_game_unpause_event += on_game_unpause_listener;
    }
    #endregion
}
