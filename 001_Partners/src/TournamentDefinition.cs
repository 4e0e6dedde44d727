/*
 * Per-lineage tournament configuration that holds an advisor pool and a list of leagues. Leagues
 * can be resolved by income or by tier and sub-tier. Every reward lookup goes through the tier
 * lookup and then asks the matching league. Editor validation sorts the leagues by weight, and
 * setup forwards to each league in list order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TournamentDefinition : DefintionLineageSpecific
{
	[SerializeField] private TournamentAdvisorPool m_tournament_advisors = null;
	[SerializeField] private List<TournamentLeauge> m_tournament_leagues = null;

	public override void editor_validate()
	{
		m_tournament_leagues.ForEach(x =>
		{

		});

		// Sorting here fixes the order in which get_league(double) scans leagues at runtime.
		SortingHelper.sort(m_tournament_leagues, SortType.Weight, true);
	}

	public void setup()
	{
		for (int i = 0; i < m_tournament_leagues.Count; ++i)
		{
			m_tournament_leagues[i].setup();
		}
	}

	/// <summary>
	/// Returns the first league, in sorted order, whose range contains the income, or null when
	/// none does.
	/// </summary>
	public TournamentLeauge get_league(double income_per_second)
	{
		for (int i = 0; i < m_tournament_leagues.Count; ++i)
		{
			TournamentLeauge league = m_tournament_leagues[i];

			if (league.contains_income(income_per_second))
			{
				return league;
			}
		}

		return null;
	}

	/// <summary>
	/// Both tier and sub-tier must match, and the first matching league in the list wins.
	/// </summary>
	public TournamentLeauge get_league(TierType tier_type, SubTier sub_tier)
	{
		for (int i = 0; i < m_tournament_leagues.Count; ++i)
		{
			TournamentLeauge league = m_tournament_leagues[i];
			
			if (league.TierType == tier_type &&
				league.SubTier == sub_tier)
			{
				return league;
			}
		}

		return null;
	}

	public AdvisorBase get_random_advisor(Percentile percentile)
	{
		return m_tournament_advisors.get_random_advisor(percentile);
	}

	public TournamentReward get_reward(TournamentLeauge league, Percentile percentile)
	{
		// The league's tier pair is looked up again in this definition's own list, so a league
		// from elsewhere resolves only if that pair exists here.
		return get_reward(league.TierType, league.SubTier, percentile);
	}

	public TournamentReward get_reward(TierType tier_type, SubTier sub_tier, Percentile percentile)
	{
		TournamentLeauge tournament_league = get_league(tier_type, sub_tier);

		// When no league has this tier pair, the result is null rather than an error.
		return tournament_league != null ? tournament_league.get_reward(percentile) : null;
	}

	public List<TournamentReward> get_rewards(TournamentLeauge league)
	{
		return get_rewards(league.TierType, league.SubTier);
	}

	public List<TournamentReward> get_rewards(TierType tier_type, SubTier sub_tier)
	{
		TournamentLeauge tournament_league = get_league(tier_type, sub_tier);
		
		// The league's own reward list is returned as is, or null when no league matches.
		return tournament_league != null ? tournament_league.TournamentRewards : null;
	}
}
