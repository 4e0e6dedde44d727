/*
 * Base for notification MonoBehaviours. Subclasses supply type, alert id, original fire time and
 * whether the notification can be scheduled. Inspector fields set priority, the ticker text key
 * and which scheduling limits to ignore. The scheduled fire time is persisted per notification
 * type in SaveSystem.
 */
using UnityEngine;
using System;
public abstract class GameNotificationBase : MonoBehaviour
{
    protected const double MAX_SCHEDULE_TIME = 31536000.0; // 1 year in seconds
    const string ICON_NAME = "t2r";
    protected const string SAVE_KEY_NOTIFICATION_PREFIX = "GameNotification";
    protected const double SECONDS_DELAY = 30;
    /// <summary>
    /// Alias of SECONDS_DELAY; both are 30 seconds.
    /// </summary>
    protected const double SECONDS_THIRTY = SECONDS_DELAY;

    [SerializeField] int m_priority;
    [SerializeField] string m_ticker_key;
    [SerializeField] bool m_ignore_blackout_period;
    [SerializeField] bool m_ignore_daily_limit;
    [SerializeField] bool m_ignore_min_hours_between;

    /// <summary>
    /// Save key built on first FireTime access from the subclass's NotificationType.
    /// </summary>
    string m_save_key_fire_time;

    #region Members

    // Implemented by extending classes
    public abstract string AlertTypeId { get; }
    public abstract NotificationType NotificationType { get; }

    public virtual PlayerResourceChangeData PlayerResource { get { return null; } }

    public abstract DateTime OriginalFireTime { get; }
    public abstract bool IsSchedulable { get; }

    public bool IsCancelled { get; set; }

    public DateTime FireTime
    {
        get
        {
            // Key is the prefix, the type's name from EnumCache and "FireTime", giving one stored
            // time per notification type.
            if (m_save_key_fire_time == null)
                m_save_key_fire_time = SAVE_KEY_NOTIFICATION_PREFIX + EnumCache.NOTIFICATION_TYPE[NotificationType] + "FireTime";
            return SaveSystem.get_date(m_save_key_fire_time);
        }
        set
        {
            if (m_save_key_fire_time == null)
                m_save_key_fire_time = SAVE_KEY_NOTIFICATION_PREFIX + EnumCache.NOTIFICATION_TYPE[NotificationType] + "FireTime";
            SaveSystem.set_date(m_save_key_fire_time, value);
        }
    }

    public int Priority { get { return m_priority; } }
    /// <summary>
    /// Action and body text default to the ticker text unless a subclass overrides them.
    /// </summary>
    public virtual string AlertActionText { get { return TickerText; } }
    public virtual string AlertBodyText { get { return TickerText; } }
    public string AlertTitleText { get { return "Taps to Riches"; } }
    public virtual string TickerText
    {
        get
        {
            // Both lucky-event types fill the ticker's format slot with the localized name from
            // LUCKY_EVENTS_LOCALIZATION_KEY; every other type uses the plain localized string.
            if (NotificationType == NotificationType.LeftWithoutLuckyEvent || NotificationType == NotificationType.OfflineLuckyEvent)
                return Localization.Format(m_ticker_key, Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));

            return Localization.Get(m_ticker_key);
        }
    }

    public string IconName { get { return ICON_NAME; } }
    public bool IgnoreBlackoutPeriod { get { return m_ignore_blackout_period; } }
    public bool IgnoreDailyLimit { get { return m_ignore_daily_limit; } }
    public bool IgnoreMinHoursBetween { get { return m_ignore_min_hours_between; } }

    #endregion
}
