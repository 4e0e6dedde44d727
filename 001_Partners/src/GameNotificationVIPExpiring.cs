/*
 * Schedules the VIP-expiring warning when its flag is on and more than 30 seconds remain. It fires
 * the configured warn time before expiry, clamped to at least 30 seconds from now.
 */
using System;

public class GameNotificationVIPExpiring : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.VIPExpiring]; } }
	public override NotificationType NotificationType { get { return NotificationType.VIPExpiring; } }
	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_VIP_EXPIRING.Value)
			{
				return false;
			}
			return (VIPManager.SecondsRemaining > 30);
		}
	}
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(Math.Max(30, VIPManager.SecondsRemaining - ABVariables.NOTIFICATIONS_VIP_EXPIRING_WARN_TIME.Value)); } }
}
