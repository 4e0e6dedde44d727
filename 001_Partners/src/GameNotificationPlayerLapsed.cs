/*
 * Builds one of several lapsed-player notifications that offer premium currency. The serialized
 * type picks the step, and the step scales the delay. All steps share the same alert id, text and
 * reward amount.
 */
using System;
using UnityEngine;

public class GameNotificationPlayerLapsed : GameNotificationBase
{
	[SerializeField] private NotificationType m_notification_type = NotificationType.Invalid;
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[global::NotificationType.PlayerLapsed00]; } }
	public override NotificationType NotificationType { get { return m_notification_type; } }
	public override bool IsSchedulable { get { return ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE.Value; } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddDays(Days); } }
	public override string TickerText { get { return Localization.Format("NOTIFICATION_REENGAGE_CURRENCY_PREMIUM", ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_GEM_COUNT.Value); } }
	public override PlayerResourceChangeData PlayerResource { get { return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_GEM_COUNT.Value); } }
	/// <summary>
	/// The raw enum value plus one, times the configured days: an enum value of 2 with a setting of
	/// 3 fires the notification 9 days from now.
	/// </summary>
	private int Days { get { return ((int)m_notification_type + 1) * ABVariables.NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_DAYS.Value; } }
}
