/*
 * Schedules the offline lucky event notification only when its flag is on, no event is running or
 * pending, and a next event is counted down. It fires after that countdown's seconds.
 */
using System;

public class GameNotificationOfflineLuckyEvent : GameNotificationBase
{
	public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.OfflineLuckyEvent]; } }
	public override NotificationType NotificationType { get { return NotificationType.OfflineLuckyEvent; } }
	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_OFFLINE_LUCKY_EVENT.Value)
			{
				return false;
			}
			if (LuckyEventManager.SecondsRemaining > 0)
			{
				return false;
			}
			if (LuckyEventManager.PendingLuckyEventType != LuckyEventType.Invalid)
			{
				return false;
			}
			return (LuckyEventManager.SecondsUntilNextEvent > 0);
		}
	}
	public override DateTime OriginalFireTime { get { return DateTime.Now.AddSeconds(LuckyEventManager.SecondsUntilNextEvent); } }
}
