/*
 * Notification type for an available milestone, gated by its A/B flag and positive income. Its
 * fire time is 604800 seconds ahead.
 */
using System;

public class GameNotificationAvailableMilestone : GameNotificationBase
{
	public override string AlertTypeId => EnumCache.NOTIFICATION_TYPE[NotificationType.AvailableMilestone];

	public override NotificationType NotificationType => NotificationType.AvailableMilestone;

	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_MILESTONE_AVAILABLE.Value)
			{
				return false;
			}
			if (BuildingManager.IncomePerSecondNoTimedBonus <= 0.0)
			{
				return false;
			}
			return false;
		}
	}

	public override DateTime OriginalFireTime => DateTime.Now.AddSeconds(604800.0);
}
