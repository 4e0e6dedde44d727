/*
 * Notification for when an advisor gacha spin becomes available. It can be scheduled only when its
 * A/B flag is on and at least one advisor is unlocked.
 */
using System;
using System.Collections.Generic;

public class GameNotificationAvailableAdvisor : GameNotificationBase
{
	public override string AlertTypeId => EnumCache.NOTIFICATION_TYPE[NotificationType.AvailableAdvisor];

	public override NotificationType NotificationType => NotificationType.AvailableAdvisor;

	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_NEXT_ADVISOR_AVAILABLE.Value)
			{
				return false;
			}
			return AdvisorManager.NumAdvisorsUnlocked > 0;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			double num = 604800.0;
			// Takes the smallest wait over every soft currency's spin, capped at 604800 seconds.
			// For example, waits of 3600 and 7200 fire in 3600 seconds.
			foreach (KeyValuePair<LineageType, PlayerResourceType> current in KingdomManager.CURRENCY_SOFT)
			{
				num = Math.Min(num, ProductAdvisorGachaSpin.get_seconds_remaining(current.Value));
			}
			return DateTime.Now.AddSeconds(num);
		}
	}
}
