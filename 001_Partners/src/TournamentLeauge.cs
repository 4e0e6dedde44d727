/*
 * Describes one tournament league: its tier, sub-tier, income band and a reward per percentile.
 * UniqueID and SortWeight are computed lazily and cached, and editor_validate clears both caches,
 * validates the rewards and sorts them by weight. setup must run on every reward before the
 * rewards are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TournamentLeauge : DefinitionBase
{
	[SerializeField] private TierType m_tier_type = TierType.Invalid;
	[SerializeField] private SubTier m_sub_tier = SubTier.Invalid;
	[SerializeField] private double m_income_min = 0D;
	[SerializeField] private double m_income_max = 0D;
	[SerializeField] private List<TournamentReward> m_tournament_rewards;

	private string m_unique_id = null;
	private int m_sort_weight = 0;

	public override string DisplayName { get { return base.DisplayName; }}
	/// <summary>
	/// Derived from the exponent of the maximum income and recomputed on every read while it is 0
	/// or negative; assignments are ignored.
	/// </summary>
	public override int SortWeight { get { if(m_sort_weight <= 0) m_sort_weight = GameHelperTycoon.get_exponent(m_income_max); return m_sort_weight; } set {}}
	/// <summary>
	/// Built as tier name and sub-tier name joined by an underscore, then cached until
	/// editor_validate clears it.
	/// </summary>
	public override string UniqueID { get { if(string.IsNullOrEmpty(m_unique_id)) m_unique_id = string.Format("{0}_{1}", EnumCache.TIER_TYPE[m_tier_type], EnumCache.SUB_TIER[m_sub_tier]); return m_unique_id; }}

	public double IncomeMax { get { return m_income_max; }}
	public double IncomeMin { get { return m_income_min; }}
	/// <summary>
	/// Compares by enum order, so a tier from Bronze through Gold and a sub-tier of One or above
	/// count as valid.
	/// </summary>
	public bool IsValid { get { return ((TierType >= TierType.Bronze) && (TierType <= TierType.Gold) && (SubTier >= SubTier.One)); }}
	public TierType TierType { get { return m_tier_type; } }
	public SubTier SubTier { get { return m_sub_tier; } }
	public List<TournamentReward> TournamentRewards { get { return m_tournament_rewards; }}

	public override void editor_validate()
	{
		m_unique_id = null;
		m_sort_weight = 0;
		m_tournament_rewards.ForEach(x => x.editor_validate());
		SortingHelper.sort(m_tournament_rewards, SortType.Weight);
		m_editor_display_name = StringDefinitions.build_string(this);
	}

	public void setup()
	{
		for(int ii = 0; ii < m_tournament_rewards.Count; ++ii)
		{
			m_tournament_rewards[ii].setup();
		}
	}

	public bool contains_income(double income_per_second)
	{
		// Half-open band: with min 100 and max 1000, an income of 100 is inside and 1000 is not,
		// so leagues that share a boundary do not overlap.
		return (income_per_second >= m_income_min) && (income_per_second < m_income_max);
	}

	public TournamentReward get_reward(Percentile percentile)
	{
		// Returns the first reward with a matching percentile, or null when none matches.
		for(int ii = 0; ii < m_tournament_rewards.Count; ++ii)
		{
			TournamentReward reward = m_tournament_rewards[ii];
			if(reward.Percentile == percentile)
			{
				return reward;
			}
		}
		return null;
	}
}
