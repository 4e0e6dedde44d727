/*
 * Notification for when the next unpurchased franchise becomes affordable, estimated from the
 * soft-currency shortfall divided by income per second without timed bonuses.
 */
using System;

public class GameNotificationAvailableFranchise : GameNotificationBase
{
	public override string AlertTypeId => EnumCache.NOTIFICATION_TYPE[NotificationType.AvailableFranchise];

	public override NotificationType NotificationType => NotificationType.AvailableFranchise;

	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_FRANCHISE_AVAILABLE.Value)
			{
				return false;
			}
			BuildingBase unpurchased_building = BuildingManager.get_unpurchased_building(BuildingType.Franchise);
			if (unpurchased_building == null)
			{
				return false;
			}
			// Not scheduled when the upgrade is already valid or income is not positive. A zero
			// income would make the wait unbounded.
			if (unpurchased_building.get_upgrade_info().IsValid || BuildingManager.IncomePerSecondNoTimedBonus <= 0.0)
			{
				return false;
			}
			// Shortfall over income must be under MAX_SCHEDULE_TIME. For example, cost 1000,
			// balance 400 and income 10 per second give 60 seconds.
			double num = unpurchased_building.get_upgrade_info().Cost.Amount - PlayerResourceManager.get_amount(unpurchased_building.CurrencySoftType);
			return num / BuildingManager.IncomePerSecondNoTimedBonus < GameNotificationBase.MAX_SCHEDULE_TIME;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			BuildingBase unpurchased_building = BuildingManager.get_unpurchased_building(BuildingType.Franchise);
			// Without an unpurchased franchise, the fire time falls back to
			// GameHelperTycoon.DEFAULT_DATE.
			if (unpurchased_building == null)
			{
				return GameHelperTycoon.DEFAULT_DATE;
			}
			double num = unpurchased_building.get_upgrade_info().Cost.Amount - PlayerResourceManager.get_amount(unpurchased_building.CurrencySoftType);
			return DateTime.Now.AddSeconds(num / BuildingManager.IncomePerSecondNoTimedBonus);
		}
	}
}
