/*
 * Notification for when a prestige becomes worthwhile in some lineage. IsSchedulable searches the
 * lineages, remembers the first that qualifies in m_lineage_type, and returns whether one was
 * found. TickerText and OriginalFireTime read that field, so they are meaningful only after
 * IsSchedulable has run. Otherwise they return null and DEFAULT_DATE.
 */
using System;

public class GameNotificationAvailablePrestige : GameNotificationBase
{
	/// <summary>
	/// Written as a side effect of IsSchedulable and reset to Invalid at the start of each check.
	/// </summary>
	private LineageType m_lineage_type = LineageType.Invalid;

	public override string TickerText
	{
		get
		{
			if (m_lineage_type == LineageType.Invalid)
			{
				return null;
			}
			return Localization.Format("NOTIFICATION_AVAILABLE_PRESTIGE", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.CURRENCY_PRESTIGE[m_lineage_type]]);
		}
	}

	public override string AlertTypeId => EnumCache.NOTIFICATION_TYPE[NotificationType];

	public override NotificationType NotificationType => NotificationType.AvailablePrestige;

	public override bool IsSchedulable
	{
		get
		{
			m_lineage_type = LineageType.Invalid;
			if (!IsAvailable)
			{
				return false;
			}
			// Starts at index 1, so the first LINEAGE_TYPE entry is never considered.
			for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
			{
				LineageType lineageType = EnumList.LINEAGE_TYPE[i];
				// Skips lineages never prestiged before or with no positive income.
				if (Statistics.get_num_prestiges(lineageType) == 0 || BuildingManager.LineageIncomeInfo[lineageType].IncomePerSecondNoTimedBonus <= 0.0)
				{
					continue;
				}
				PlayerResourceType playerResourceType = KingdomManager.CURRENCY_PRESTIGE[lineageType];
				// Also skips lineages where has_amount reports the 5E+307 threshold for the
				// prestige currency, or where a prestige of 1 is not available.
				if (PlayerResourceManager.has_amount(playerResourceType, 5E+307) || !PlayerManager.is_prestige_available(lineageType, 1))
				{
					continue;
				}
				double suggested_prestige = PlayerManager.get_suggested_prestige(lineageType, 1.0);
				double required_currency_soft_for_prestige = PlayerManager.get_required_currency_soft_for_prestige(suggested_prestige, lineageType);
				// Qualifies when the soft currency needed for the suggested prestige, divided by
				// total income per second, is under MAX_SCHEDULE_TIME.
				if (required_currency_soft_for_prestige / BuildingManager.IncomePerSecondNoTimedBonus < GameNotificationBase.MAX_SCHEDULE_TIME)
				{
					m_lineage_type = lineageType;
					break;
				}
			}
			return m_lineage_type != LineageType.Invalid;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			if (m_lineage_type == LineageType.Invalid)
			{
				return GameHelperTycoon.DEFAULT_DATE;
			}
			PlayerResourceType playerResourceType = KingdomManager.CURRENCY_PRESTIGE[m_lineage_type];
			// Recomputes the requirement from the current prestige balance times the
			// PRESTIGE_SUGGESTED_AMOUNT multiplier, not from get_suggested_prestige.
			double required_currency_soft_for_prestige = PlayerManager.get_required_currency_soft_for_prestige(PlayerResourceManager.get_amount(playerResourceType) * ABVariables.PRESTIGE_SUGGESTED_AMOUNT.Value, m_lineage_type);
			return DateTime.Now.AddSeconds(required_currency_soft_for_prestige / BuildingManager.IncomePerSecondNoTimedBonus);
		}
	}

	private bool IsAvailable => ABVariables.NOTIFICATIONS_PRESTIGE_AVAILABLE.Value;
}
