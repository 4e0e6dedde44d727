/*
 * Tracks one tiered achievement whose progress lives only in the save system, under two keys: how
 * many tiers are completed and how many have been claimed (TierCurrent). check_tier_progress
 * advances the completed count when the next tier's goal is reached and raises the tier-complete
 * event. claim pays premium currency for the tier at TierCurrent, advances TierCurrent and raises
 * the claimed event. setup must run before any tier-dependent member is read, since it builds the
 * save keys, applies any difficulty override and sets up each tier. Reward amounts come from
 * ABVariables tables chosen by lineage and difficulty.
 */
using System;
using UnityEngine;


[Serializable]
public class Achievement : DefintionLineageSpecific
{
	public enum Difficulty
	{
		Easy,
		Medium,
		Hard
	}


	#region Static
	public static event Action<Achievement, int> on_achievement_tier_complete_event;
	public static event Action<Achievement, int> on_achievement_claimed_event;
	#endregion

	public const int NUM_TIERS = 5;
	public string SaveKeyTierCurrent				{ get; private set; }
	public string SaveKeyTiersCompleted				{ get; private set; }
	#region Definition
	public bool CanClaim {
		get {
			// Claiming lags completion: with TiersCompleted 3 and TierCurrent 1, two completed
			// tiers are still waiting to be claimed.
			return TierCurrent < TiersCompleted;
		}
	}
	/// <summary>
	/// Counts claimed tiers, so an achievement whose five goals are all reached is not Complete
	/// until every tier is claimed.
	/// </summary>
	public bool Complete							{ get { return (TierCurrent >= NUM_TIERS); } }
	public override string DisplayName				{ get { return m_display_name; } }
	/// <summary>
	/// Description, progress and goal all read the tier at TierCurrent, the next one to claim, and
	/// fall back to empty or 0 once that index runs past the tier array.
	/// </summary>
	public string Description						{ get { return m_tiers.is_index_valid(TierCurrent) ? m_tiers[TierCurrent].Description : string.Empty; } }
	public double NextRewardAmount
	{
		get
		{
			if (!m_tiers.is_index_valid(TierCurrent))
				return 0;

			// Invalid, Earth and Jungle share the _A tables and Space uses the _B tables; any
			// other lineage, or a difficulty outside the three cases, yields 0.
			switch (m_lineage_type)
			{
			case LineageType.Invalid:
			case LineageType.Earth:
			case LineageType.Jungle:	switch (m_difficulty)
									{
									case Difficulty.Easy:	return ABVariables.ACHIEVEMENT_REWARDS_EASY_A[TierCurrent].Value;
									case Difficulty.Medium:	return ABVariables.ACHIEVEMENT_REWARDS_MEDIUM_A[TierCurrent].Value;
									case Difficulty.Hard:	return ABVariables.ACHIEVEMENT_REWARDS_HARD_A[TierCurrent].Value;
									}
									break;

			case LineageType.Space:	switch (m_difficulty)
									{
									case Difficulty.Easy:	return ABVariables.ACHIEVEMENT_REWARDS_EASY_B[TierCurrent].Value;
									case Difficulty.Medium:	return ABVariables.ACHIEVEMENT_REWARDS_MEDIUM_B[TierCurrent].Value;
									case Difficulty.Hard:	return ABVariables.ACHIEVEMENT_REWARDS_HARD_B[TierCurrent].Value;
									}
									break;
			}

			return 0;
		}
	}
	public override string UniqueID					{ get { return m_save_key_id; } }
	public override int SortWeight
	{
		get { return m_sort_weight; }
		// Assignments are ignored; the sort weight only comes from the serialized field.
		set {}
	}
	public string Sprite							{ get { return m_sprite; } }
	public double TierProgress						{ get { return m_tiers.is_index_valid(TierCurrent) ? m_tiers[TierCurrent].Progress : 0; } }
	public double TierGoal							{ get { return m_tiers.is_index_valid(TierCurrent) ? m_tiers[TierCurrent].GoalValue : 0; } }
	#endregion
	#region Building
	public int TierCurrent
	{
		// Both counters are read from and written to SaveSystem on every access, so the keys built
		// in setup must exist first.
		get { return SaveSystem.get_int(SaveKeyTierCurrent); }
		private set { SaveSystem.set_int(SaveKeyTierCurrent, value); }
	}
	public int TiersCompleted
	{
		get { return SaveSystem.get_int(SaveKeyTiersCompleted); }
		private set { SaveSystem.set_int(SaveKeyTiersCompleted, value); }
	}

	public override void editor_validate()
	{
		// Extra tiers are trimmed so the array never holds more than NUM_TIERS entries.
		if (m_tiers.Length > NUM_TIERS)
			Array.Resize(ref m_tiers, NUM_TIERS);

		// Determine type
		for (int i = 0; i < m_tiers.Length; ++i)
		{
			// If any tier uses a statistic the current lineage does not support but Earth does,
			// the achievement is moved to the Earth lineage.
			if (!Statistics.is_statistic_supported(LineageType, m_tiers[i].StatisticType) &&
				Statistics.is_statistic_supported(LineageType.Earth, m_tiers[i].StatisticType))
				m_lineage_type = LineageType.Earth;
		}
	}
	public void setup()
	{
		SaveKeyTierCurrent =	SAVE_KEY_PREFIX + m_save_key_id + "TierCurrent";
		SaveKeyTiersCompleted =	SAVE_KEY_PREFIX + m_save_key_id + "TiersCompleted";

		ABVariableInt difficulty = null;
		// An override keyed by the save id replaces the serialized difficulty, which changes which
		// reward table NextRewardAmount uses.
		if (ABVariables.ACHIEVEMENT_DIFFICULTY_OVERRIDE.TryGetValue(m_save_key_id, out difficulty))
			m_difficulty = (Difficulty)difficulty.Value;

		for (int i = 0; i < m_tiers.Length; ++i)
			m_tiers[i].setup(LineageType);
	}
	public void localize_strings()
	{
		for (int i = 0; i < m_tiers.Length; ++i)
			m_tiers[i].localize_strings();
	}
	public void check_tier_progress()
	{
		// Only the tier right after the completed count is checked, so one call advances at most
		// one tier; several reached goals need several calls.
		bool can_progress = m_tiers.is_index_valid(TiersCompleted) && m_tiers[TiersCompleted].IsGoalReached;
		if (!can_progress)
			return;

		TiersCompleted++;

		// The event receives the zero-based index of the tier that just completed.
		if (on_achievement_tier_complete_event != null)
			on_achievement_tier_complete_event(this, TiersCompleted - 1);
	}
	public void claim()
	{
		if(!CanClaim)
			return;

		int last_tier_claimed = TierCurrent;

		if (last_tier_claimed >= NUM_TIERS)
			return;

		// The reward is read before TierCurrent is incremented, so it is the amount for the tier
		// being claimed, and the event gets that tier's index.
		PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, NextRewardAmount, PlayerResourceSource.Achievement);
		TierCurrent++;

		// Claimed Achievement
		if (on_achievement_claimed_event != null)
			on_achievement_claimed_event(this, last_tier_claimed);
	}
	#endregion
	#region Internal
	const string				SAVE_KEY_PREFIX = "Achievement::";

	[SerializeField]
	private Difficulty			m_difficulty;
	[SerializeField]
	private string				m_save_key_id;
	[SerializeField]
	private string				m_display_name;
	[SerializeField]
	private string				m_sprite;
	[SerializeField]
	private int					m_sort_weight;
	[SerializeField]
	private AchievementTier[]	m_tiers;
	#endregion
}
