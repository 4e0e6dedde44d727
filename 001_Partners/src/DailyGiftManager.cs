/*
 * Runs a once-per-day gift. It is available after the second session, with at least one unlocked
 * advisor, once the saved TimeAvailable has passed and clock drift is under a day. setup parses a
 * configured list of preferred resources for the first gifts. choose_reward picks a reward whose
 * tier follows the number of gifts collected, and on_reward_collected pushes availability to the
 * next midnight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DailyGiftManager
{
	private const string SAVE_KEY_TIME_AVAILABLE = "DailyGiftManager::TimeAvailable";
	private const int MIN_SESSION = 2;

	/// <summary>
	/// Entry i is the preferred resource for the gift collected when NumRewardCratesDailyGift
	/// equals i.
	/// </summary>
	private static List<PlayerResourceType> s_first_rewards = new List<PlayerResourceType>(7);

	public static event Action<RewardPlayerResource> on_daily_gift_collected_event = null;

	public static double TimeAvailable
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_AVAILABLE, 0.0); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_AVAILABLE, value); }
	}

	public static double SecondsRemaining
	{
		get
		{
			// Only the flagged-clock branch clamps at zero, so that case can never reach the
			// strictly negative value IsAvailable requires.
			if (Main.IsTimeCheater)
				return Math.Max(0.0, TimeAvailable - Math.Min(Main.CurrentTimeDevice, Main.CurrentTime));

			return TimeAvailable - Main.CurrentTime;
		}
	}

	public static bool IsAvailable
	{
		get { return Main.Session >= MIN_SESSION && AdvisorManager.NumAdvisorsUnlocked > 0 && SecondsRemaining < 0.0 && Main.SecondsOutOfSync < 86400.0; }
	}

	public static int CurrentDay { get { return get_day(Statistics.NumRewardCratesDailyGift); } }
	public static TierType CurrentTierType { get { return get_tier_type(Statistics.NumRewardCratesDailyGift); } }

	/// <summary>
	/// Calls are removed unless UNITY_EDITOR or DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_trigger_early(double seconds = 0.0)
	{
		TimeAvailable = Main.CurrentTime + seconds;
	}

	public static void setup()
	{
		// Tokens split on spaces or pipes, and unrecognised names are dropped, which shifts later
		// entries to earlier gift indices.
		string[] first_rewards = ABVariables.DAILY_GIFT_FIRST_REWARDS.Value.Split(' ', '|');
		for (int i = 0; i < first_rewards.Length; ++i)
		{
			PlayerResourceType type = PlayerResourceManager.get_player_resource_type(first_rewards[i].Trim());
			if (type != PlayerResourceType.Invalid)
				s_first_rewards.Add(type);
		}
	}

	public static RewardBase choose_reward()
	{
		if (!IsAvailable)
			return null;

		RewardBase reward_daily_gift = get_gift();
		if (reward_daily_gift == null)
			return null;

		return reward_daily_gift;
	}

	public static void on_reward_collected(RewardPlayerResource reward)
	{
		// The next gift becomes available at Main.Midnight.
		TimeAvailable = Main.Midnight;

		if (DailyGiftManager.on_daily_gift_collected_event != null)
			DailyGiftManager.on_daily_gift_collected_event(reward);
	}

	public static int get_day(int num_gifts_collected)
	{
		int total_days = ABVariables.DAILY_GIFT_TOTAL_DAYS.Value;
		// With reset the days cycle (7 days, 8 collected gives day 1); without it they stop at the
		// last day (8 gives 6).
		return ABVariables.DAILY_GIFT_FINAL_DAY_RESET.Value ? num_gifts_collected % total_days : Mathf.Min(num_gifts_collected, total_days - 1);
	}

	public static TierType get_tier_type(int num_gifts_collected)
	{
		int day = get_day(num_gifts_collected);
		// Only 3, 5 and 7 day lengths have tiers; other lengths give Invalid.
		switch (ABVariables.DAILY_GIFT_TOTAL_DAYS.Value)
		{
		case 3:
			return get_gift_tier_3_days(day);
		case 5:
			return get_gift_tier_5_days(day);
		case 7:
			return get_gift_tier_7_days(day);
		default:
			return TierType.Invalid;
		}
	}

	private static TierType get_gift_tier_3_days(int day)
	{
		switch (day)
		{
		case 0: return TierType.Bronze;
		case 1: return TierType.Silver;
		case 2: return TierType.Gold;
		default: return TierType.Invalid;
		}
	}

	private static TierType get_gift_tier_5_days(int day)
	{
		switch (day)
		{
		case 0: return TierType.Bronze;
		case 1: return TierType.Bronze;
		case 2: return TierType.Silver;
		case 3: return TierType.Silver;
		case 4: return TierType.Gold;
		default: return TierType.Invalid;
		}
	}

	private static TierType get_gift_tier_7_days(int day)
	{
		switch (day)
		{
		case 0: return TierType.Bronze;
		case 1: return TierType.Bronze;
		case 2: return TierType.Bronze;
		case 3: return TierType.Bronze;
		case 4: return TierType.Silver;
		case 5: return TierType.Silver;
		case 6: return TierType.Gold;
		default: return TierType.Invalid;
		}
	}

	private static RewardBase get_gift()
	{
		RewardBase reward = null;

		TierType tier_type = CurrentTierType;

		// The preferred resource is tried at the current tier, then without a tier. Otherwise a
		// tier reward is used, falling back to Bronze.
		if (s_first_rewards.is_index_valid(Statistics.NumRewardCratesDailyGift))
		{
			PlayerResourceType player_resource_preferred = s_first_rewards[Statistics.NumRewardCratesDailyGift];

			reward = RewardManager.get_reward(tier_type, RewardSouce.DailyGift, player_resource_preferred);
			if (reward == null)
				reward = RewardManager.get_reward(RewardSouce.DailyGift, player_resource_preferred);
			if (reward != null)
				return reward;
		}

		reward = RewardManager.get_reward(tier_type, RewardSouce.DailyGift);
		if (reward == null && tier_type != TierType.Bronze)
			reward = RewardManager.get_reward(TierType.Bronze, RewardSouce.DailyGift);

		return reward;
	}
}
