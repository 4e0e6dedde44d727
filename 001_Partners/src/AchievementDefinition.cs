/*
 * Describes one achievement step, which is a statistic that must reach a goal value, and a
 * per-lineage list of achievements. An AchievementTier reads live progress from Statistics and
 * compares it with the goal to give IsGoalReached. It uses the lineage-specific overload only
 * after setup has given it a lineage. Its ID and localized description are built on first read and
 * cached in private fields, and editor_validate clears the cached ID so edited inspector values
 * take effect. The lineage container only forwards editor validation to each achievement it holds.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using LitJson;

[Serializable]
public class AchievementTier : DefinitionBase
{
	[SerializeField] private double m_goal_value;
	[SerializeField] private string m_localization_key;
	[SerializeField] private StatisticType m_statistic_type = StatisticType.Invalid;

	private string m_description;
	private string m_unique_id;
	/// <summary>
	/// Stays Invalid until setup is called; it chooses the Statistics overload in Progress and
	/// indexes the currency tables in localize_strings.
	/// </summary>
	private LineageType m_lineage_type = LineageType.Invalid;

	public override string UniqueID
	{
		get
		{
			if (string.IsNullOrEmpty(m_unique_id))
			{
				// "N0" drops decimals and adds group separators, so a goal of 1500 is appended as
				// "1,500" under comma-grouping cultures; two tiers with the same statistic and
				// goal get the same ID.
				m_unique_id = string.Format("{0}{1}", EnumCache.STATISTICS_TYPE[m_statistic_type],
													  m_goal_value.ToString("N0"));
			}
			return m_unique_id;
		}
	}

	public override int SortWeight
	{
		get { return (int)m_statistic_type; }
		// The setter discards the value, so the sort order always follows the statistic enum.
		set { }
	}

	public double Progress
	{
		get { return m_lineage_type == LineageType.Invalid ? Statistics.get_statistic(m_statistic_type)
														   : Statistics.get_statistic(m_lineage_type, m_statistic_type); }
	}

	public double GoalValue
	{
		get { return m_goal_value; }
	}

	public string Description
	{
		get
		{
			// If localization produces an empty string, the field stays empty and the lookup runs
			// again on the next read.
			if (string.IsNullOrEmpty(m_description))
			{
				localize_strings();
			}
			return m_description;
		}
	}

	public bool IsGoalReached
	{
		get { return Progress >= GoalValue; }
	}

	public StatisticType StatisticType
	{
		get { return m_statistic_type; }
	}

	public override void editor_validate()
	{
		m_unique_id = null;
		m_editor_display_name = string.Format("{0} [{1}]", m_statistic_type, StringDefinitions.double_to_string(m_goal_value, 2, true));
	}

	public void setup(LineageType lineage_type)
	{
		m_lineage_type = lineage_type;
	}

	public void localize_strings()
	{
        // Lucky-event descriptions take two arguments, the formatted goal and a noun whose key
        // gains "_PLURAL" when the goal is above 1; for example, goal 1 uses the singular key and
        // goal 2 the plural one.
        if (m_statistic_type == StatisticType.CollectedLuckyEvents)
		{
			m_description = Localization.Format(m_localization_key, 
												StringDefinitions.double_to_string(m_goal_value, 2, true),
                                                Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value + ((m_goal_value > 1) ? "_PLURAL" : string.Empty)));
			return;
		}

		m_description = Localization.Get(m_localization_key);

		// Text without a {0} placeholder takes no value, so the plain lookup is kept as the
		// description.
		if (!m_description.Contains("{0}"))
		{
			return;
		}

		var value_string = string.Empty;

		switch (m_statistic_type)
		{
			case StatisticType.AcquiredCurrencySoft:
			case StatisticType.SpentCurrencySoft:
			case StatisticType.CurrentCurrencySoft:
			case StatisticType.MaxCurrencySoft:
				// Currency goals are formatted with the currency of this tier's lineage, so the
				// text depends on setup having run first.
				value_string = StringDefinitions.build_string(KingdomManager.CURRENCY_SOFT[m_lineage_type], m_goal_value, 0, 2, true);
			break;
			case StatisticType.AcquiredCurrencyPrestige:
			case StatisticType.SpentCurrencyPrestige:
			case StatisticType.CurrentCurrencyPrestige:
			case StatisticType.MaxCurrencyPrestige:
				value_string = StringDefinitions.build_string(KingdomManager.CURRENCY_PRESTIGE[m_lineage_type], m_goal_value, 0, 2, true);
			break;
			case StatisticType.PurchasedHouseA:
			case StatisticType.PurchasedHouseB:
			case StatisticType.PurchasedHouseC:
			case StatisticType.PurchasedHouseD:
			case StatisticType.PurchasedHouseE:
			case StatisticType.PurchasedHouseF:
			case StatisticType.PurchasedHouseG:
			case StatisticType.PurchasedHouseH:
			case StatisticType.PurchasedHouseI:
				// House-purchase goals show the kingdom's display name instead of the goal number.
				value_string = get_kingdom_display_name();
			break;
			default:
				value_string = StringDefinitions.double_to_string(m_goal_value, 2, true);
			break;
		}

		m_description = Localization.Format(m_localization_key, value_string);
	}

    private string get_kingdom_display_name()
    {
        switch (m_statistic_type)
        {
            case StatisticType.PurchasedHouseA:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.DustValley)];
            case StatisticType.PurchasedHouseB:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.MotoCity)];
            case StatisticType.PurchasedHouseC:
				return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.CapitalistHill)];
            case StatisticType.PurchasedHouseD:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.MoneyWood)];
            case StatisticType.PurchasedHouseE:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.Tapan)];
            case StatisticType.PurchasedHouseF:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.TycoonIsland)];
            case StatisticType.PurchasedHouseG:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.SkyForceOne)];
            case StatisticType.PurchasedHouseH:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.Moonwaukee)];
            case StatisticType.PurchasedHouseI:
                return StringDefinitions.DISPLAY_NAMES_KINGDOM[(KingdomType.Marstropolis)];
        }
        return string.Empty;
    }
}

[Serializable]
public class AchievementDefinitionLineage : DefintionLineageSpecific
{
	[SerializeField] private List<Achievement> m_achievements;

	public List<Achievement> Achievements
	{
		get { return m_achievements; }
	}

	public override void editor_validate()
	{
		m_achievements.ForEach(x => x.editor_validate());
	}
}
