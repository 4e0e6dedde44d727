/*
 * Schedules the VIP-expired notification when its flag is on and more than 30 seconds remain. It
 * fires at the remaining time plus the configured warn time, at least 30 seconds out, and shares
 * the expiring notification's alert id.
 */
using System;

public class GameNotificationVIPExpired : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.VIPExpiring]; } }
	public override NotificationType NotificationType { get { return NotificationType.VIPExpired; } }
	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_VIP_EXPIRED.Value)
			{
				return false;
			}
			return (VIPManager.SecondsRemaining > 30);
		}
	}
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, VIPManager.SecondsRemaining + ABVariables.NOTIFICATIONS_VIP_EXPIRED_WARN_TIME.Value)); } }
}
