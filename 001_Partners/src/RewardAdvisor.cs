/*
 * Reward that grants advisor copies, either for a fixed advisor looked up by id or, when the id is
 * "random_id", for whatever advisor the caller passes to build(advisor, source). Weight drops to
 * zero for missing or max-level advisors and for advisors of a lineage not yet unlocked, so
 * weighted picks skip them. Claim increments the advisor's count by get_advisor_count, with a
 * source mapped from the reward source, and then runs the base claim.
 */
using System;
using UnityEngine;


[Serializable]
public class RewardAdvisor : RewardBase
{
	#region Static
	const string RANDOM_ID = "random_id";
	#endregion


	#region Definition
	public override string DisplayName	    { get { return (Advisor != null) ? Advisor.DisplayName : string.Empty; } }
	public override string UniqueID			{ get { return m_advisor_id; } }
	public override int Weight
	{
		get
		{
			if (Advisor == null || Advisor.IsMaxLevel)
				return 0;

			// Don't allow advisors from other lineages to appear
			if (Advisor.LineageType != LineageType.Invalid && !KingdomManager.is_lineage_unlocked(Advisor.LineageType))
				return 0;

			return base.Weight;
		}
	}
	#endregion
	#region Building
	public override void editor_validate()
	{
		if (string.IsNullOrEmpty(m_advisor_id))
			m_editor_display_name = "NO ADVISOR";
		else if (IsRandom)
			m_editor_display_name = "Random Advisor";
		else
		{
			m_editor_display_name = m_advisor_id;

			AdvisorBase advisor = editor_get_advisor();
			if (advisor != null)
				m_editor_display_name = advisor.DisplayNameSimplified;
		}
	}
	public AdvisorBase editor_get_advisor()
	{
		return AdvisorManager.editor_get_advisor(m_advisor_id);
	}
	public override void build(RewardSouce source, bool has_bonus_currency_festival = true)
	{
		// Always passes false, so advisor rewards never carry festival bonus currency, whatever
		// the caller asks for.
		base.build(source, false);
		
		// random advisors are fed from the outside
		if (Advisor == null)
		{ }
	}
	public void build(AdvisorBase advisor, RewardSouce source)
	{
		// A fixed-id reward ignores the passed advisor and keeps its own.
		if (IsRandom)
			m_advisor = advisor;

		build(source, false);
	}
	public override bool claim()
	{
		if (Claimed)
			return false;
		// A random reward that was never given an advisor cannot be claimed.
		if (Advisor == null)
			return false;

		Advisor.increment_count(get_advisor_count(), get_advisor_source());

		return base.claim();
	}
	#endregion
	#region Properties
	public AdvisorBase Advisor
	{
		get
		{
			// Resolved once from the id and cached; random rewards never look up and stay null
			// until build supplies one.
			if (m_advisor == null && !IsRandom)
					m_advisor = AdvisorManager.get_advisor(m_advisor_id);

			return m_advisor;
		}
	}
	public bool IsRandom			{ get { return m_advisor_id == RANDOM_ID; } }
	#endregion
	#region Internal
	[SerializeField]
	private string m_advisor_id;

	// Private implementation
	AdvisorBase m_advisor;


	public int get_advisor_count()
	{
		// A festival-sourced, non-gacha festival advisor grants enough copies to reach max level;
		// every other case grants one.
		if (Source == RewardSouce.Festival &&
			Advisor.FestivalType != FestivalType.Invalid && !Advisor.IsGacha)
			return AdvisorManager.AdvisorCountForMaxLevel;
		else
			return 1;
	}
	public AdvisorSource get_advisor_source()
	{
		switch (Source)
		{
		case RewardSouce.Festival:		return AdvisorSource.Festival;
		case RewardSouce.Tournament:	return AdvisorSource.Tournament;
		default:						return AdvisorSource.Invalid;
		}
	}
	#endregion
}
