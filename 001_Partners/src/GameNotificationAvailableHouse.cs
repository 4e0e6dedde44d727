/*
 * Notification for when a house becomes affordable. The fire time is the soft-currency shortfall
 * divided by income per second without timed bonuses.
 */
using System;

public class GameNotificationAvailableHouse : GameNotificationBase
{
	public override string AlertTypeId => EnumCache.NOTIFICATION_TYPE[NotificationType.AvailableHouse];

	public override NotificationType NotificationType => NotificationType.AvailableHouse;

	public override bool IsSchedulable
	{
		get
		{
			if (!ABVariables.NOTIFICATIONS_HOUSE_AVAILABLE.Value)
			{
				return false;
			}
			// Takes the affordable house for the active lineage. A house in the kingdom being
			// transitioned away from is rejected, as is any case with non-positive income.
			BuildingHouse affordable_house = BuildingManager.get_affordable_house(KingdomManager.ActiveLineage, true);
			if (affordable_house == null)
			{
				return false;
			}
			if (affordable_house.KingdomType == KingdomManager.get_transition_away(KingdomManager.ActiveLineage))
			{
				return false;
			}
			if (BuildingManager.IncomePerSecondNoTimedBonus <= 0.0)
			{
				return false;
			}
			// Schedulable only if the wait is under MAX_SCHEDULE_TIME. For example, a shortfall of
			// 500 at 5 per second is 100 seconds.
			double num = affordable_house.get_upgrade_info().Cost.Amount - PlayerResourceManager.get_amount(affordable_house.CurrencySoftType);
			return num / BuildingManager.IncomePerSecondNoTimedBonus < GameNotificationBase.MAX_SCHEDULE_TIME;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			// The fire time uses the next unpurchased house, falling back to DEFAULT_DATE when
			// none exists.
			BuildingBase unpurchased_building = BuildingManager.get_unpurchased_building(BuildingType.House);
			if (unpurchased_building == null)
			{
				return GameHelperTycoon.DEFAULT_DATE;
			}
			double num = unpurchased_building.get_upgrade_info().Cost.Amount - PlayerResourceManager.get_amount(unpurchased_building.CurrencySoftType);
			return DateTime.Now.AddSeconds(num / BuildingManager.IncomePerSecondNoTimedBonus);
		}
	}
}
