/*
 * Adapts a serialized notification type to the platform Notification interface. Each alert field,
 * the fire time and schedulability are forwarded to the game notification that
 * GameNotificationManager returns for that type, and incoming notification data is routed back to
 * the manager.
 */
using System.Collections;
using UnityEngine;

public class NotificationMessenger : Notification
{
	[SerializeField] private NotificationType m_notification_type = NotificationType.Invalid;
	/// <summary>
	/// Zero-padded to two digits, so a type value of 5 gives Notification05.
	/// </summary>
	public override string Name { get { return "Notification" + ((int)m_notification_type).ToString("00"); } }
	public override string AlertTypeId { get { return GameNotification.AlertTypeId; } }
	public override System.DateTime FireTime { get { return GameNotification.FireTime; } }
	public override string AlertActionText { get { return GameNotification.AlertActionText; } }
	public override string AlertBodyText { get { return GameNotification.AlertBodyText; } }
	public override string AlertTitleText { get { return GameNotification.AlertTitleText; } }
	public override string TickerText { get { return GameNotification.TickerText; } }
	public override string IconName { get { return GameNotification.IconName; } }
	public override Hashtable CustomData { get { return null; } }

	/// <summary>
	/// A cancelled game notification is never schedulable, whatever its own conditions say.
	/// </summary>
	public override bool Schedulable { get { return (!GameNotification.IsCancelled && GameNotification.IsSchedulable); } }
	public override void process_notification(Hashtable custom_data) { GameNotificationManager.process_notification(m_notification_type, custom_data); }
	/// <summary>
	/// Looked up on every access rather than stored, so each property reads the manager's current
	/// instance.
	/// </summary>
	private GameNotificationBase GameNotification { get { return GameNotificationManager.get_notification(m_notification_type, true); } }
}
