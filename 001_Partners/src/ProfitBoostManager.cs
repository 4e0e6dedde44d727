/*
 * Tracks a timed income multiplier per lineage that the player buys in tiers, paying a
 * profit-boost token when one is held and premium currency otherwise. setup must run first: it
 * loads each lineage's saved timer capped to the configured duration, migrates older Earth save
 * keys, and parses the tier table from an AB string. activate_boost charges the price, sets
 * multiplier and timer, saves the bought tier and restarts one shared expiration coroutine. That
 * coroutine waits for the soonest expiry, clears that lineage's tier and raises the change event.
 * The current tier counts only while the timer runs, so an expired boost reads as tier -1 even
 * before the coroutine clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfitBoostManager : MonoBehaviourSingleton<ProfitBoostManager>
{
	#region Delegates
	/// <summary>
	/// Arguments are the lineage, whether the change was a purchase, and the price paid, which is
	/// null on expiry and debug changes.
	/// </summary>
	public static event System.Action<LineageType, bool, PlayerResourceChangeData> on_profit_boost_changed_event;
	#endregion

	#region Constants
	private static readonly Dictionary<LineageType, string> SAVE_KEY_INCOME_MULTIPLIER_EFFECT = new Dictionary<LineageType, string>()
	{
		{ LineageType.Earth, "ProfitBoostManager::IncomeMultiplierEffectA" },
		{ LineageType.Space, "ProfitBoostManager::IncomeMultiplierEffectB" },
		{ LineageType.Jungle, "ProfitBoostManager::IncomeMultiplierEffectC" }
	};
	private static readonly Dictionary<LineageType, string> SAVE_KEY_TIER = new Dictionary<LineageType, string>()
	{
		{ LineageType.Earth, "ProfitBoostManager::IncomeMultiplierTierA" },
		{ LineageType.Space, "ProfitBoostManager::IncomeMultiplierTierB" },
		{ LineageType.Jungle, "ProfitBoostManager::IncomeMultiplierTierC" }
	};
	#endregion

	#region Properties
	/// <summary>
	/// Highest valid tier index, which is 0 when only the fallback tier exists.
	/// </summary>
	public static int TierMax => (s_tiers.Count - 1);
	#endregion

	#region Static Variables
	/// <summary>
	/// Filled by setup for each lineage after index 0 of EnumList.LINEAGE_TYPE. Lookups before
	/// setup, or for a lineage without an entry, throw.
	/// </summary>
	private static Dictionary<LineageType, TimedEffect> s_income_multiplier_effect = new Dictionary<LineageType, TimedEffect>();
	private static List<Tier> s_tiers = new List<Tier>();
	/// <summary>
	/// The token price is one token, whatever the lineage or tier.
	/// </summary>
	private static PlayerResourceChangeData s_token_profit_boost = new PlayerResourceChangeData(PlayerResourceType.TokenProfitBoost, 1.0);
	/// <summary>
	/// One handle shared by all lineages, passed by ref to every start of the expiration coroutine.
	/// </summary>
	private static Coroutine s_coroutine_expiration = null;
	#endregion

	#region Private Classes
	/// <summary>
	/// One purchasable level: the multiplier applied while the boost is active and its
	/// premium-currency price.
	/// </summary>
	private class Tier
	{
		public int IncomeCoefficient { get; private set; }
		public PlayerResourceChangeData Price { get; private set; }

		public Tier(int income_coefficient, int currency_premium)
		{
			IncomeCoefficient = income_coefficient;
			Price = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, currency_premium);
		}
	}
	#endregion

	#region Static Methods
	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_set_seconds_remaining(LineageType lineage_type, float time)
	{
		s_income_multiplier_effect[lineage_type].set_time(time);
		MonoBehaviourSingleton<ProfitBoostManager>.start_coroutine(expiration_coroutine(), ref s_coroutine_expiration);

		if (on_profit_boost_changed_event != null)
		{
			on_profit_boost_changed_event(lineage_type, false, null);
		}
	}

	public static double get_income_bonus(LineageType lineage_type, double value, double time)
	{
		return s_income_multiplier_effect[lineage_type].get_bonus(value, time);
	}

	public static PlayerResourceChangeData get_token_activation_price(LineageType lineage_type)
	{
		return s_token_profit_boost;
	}

	public static PlayerResourceChangeData get_gem_activation_price(LineageType lineage_type)
	{
		int tier_next = get_tier_next(lineage_type);
		return s_tiers[s_tiers.is_index_valid(tier_next) ? tier_next : get_tier_current(lineage_type)].Price;
	}

	public static PlayerResourceChangeData get_activation_price(LineageType lineage_type)
	{
		// A held token is always preferred over gems.
		return (PlayerResourceManager.has_amount(s_token_profit_boost) ? get_token_activation_price(lineage_type) : get_gem_activation_price(lineage_type));
	}

	public static double get_income_coefficient_current(LineageType lineage_type)
	{
		int tier_current = get_tier_current(lineage_type);
		// With no active boost the tier is -1, so this falls back to tier 0's coefficient.
		return s_tiers[s_tiers.is_index_valid(tier_current) ? tier_current : 0].IncomeCoefficient;
	}

	public static double get_income_coefficient_next(LineageType lineage_type)
	{
		int tier_next = get_tier_next(lineage_type);
		return s_tiers[s_tiers.is_index_valid(tier_next) ? tier_next : 0].IncomeCoefficient;
	}

	public static double get_percent_remaining(LineageType lineage_type)
	{
		// Fraction of the configured duration. For example, 1800 s left of 3600 gives 0.5.
		return (get_seconds_remaining(lineage_type) / ABVariables.PROFIT_BOOST_DURATION.Value);
	}

	public static double get_seconds_remaining(LineageType lineage_type)
	{
		return ((lineage_type == LineageType.Invalid) ? 0.0 : s_income_multiplier_effect[lineage_type].SecondsRemaining);
	}

	public static int get_tier_current(LineageType lineage_type)
	{
		// The saved tier counts only while time remains. Otherwise, or when nothing is saved, the
		// result is -1.
		return ((get_seconds_remaining(lineage_type) > 0.0) ? SaveSystem.get_int(SAVE_KEY_TIER[lineage_type], -1) : -1);
	}

	public static int get_tier_next(LineageType lineage_type)
	{
		// With no active boost this gives -1 + 1 = 0. At TierMax it stays at TierMax, so buying at
		// the top tier refills at the same tier.
		return ((lineage_type == LineageType.Invalid) ? -1 : Mathf.Min(get_tier_current(lineage_type) + 1, TierMax));
	}

	public static bool is_refill_available(LineageType lineage_type)
	{
		// For example, with a 3600 s duration, 3300 s left is 0.917 and not refillable, while 3000
		// s left is 0.833 and refillable.
		return (get_percent_remaining(lineage_type) < 0.9f);
	}

	public static void setup()
	{
		add_listeners();
		// Index 0 is skipped, and every other entry must have a key in the save-key dictionaries.
		for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; ++index)
		{
			LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
			TimedEffect timed_effect = new TimedEffect(SAVE_KEY_INCOME_MULTIPLIER_EFFECT[lineage_type]);
			// A saved timer longer than the configured duration is cut to the full duration.
			if (timed_effect.SecondsRemaining > ABVariables.PROFIT_BOOST_DURATION.Value)
			{
				timed_effect.set_time(ABVariables.PROFIT_BOOST_DURATION.Value);
			}
			s_income_multiplier_effect[lineage_type] = timed_effect;
		}

		// Older single-lineage keys are carried over into the Earth lineage's effect and tier.
		s_income_multiplier_effect[LineageType.Earth].patch_keys("GemBoostManager::IncomeMultiplierEffect");
		SaveSystem.patch_int("GemBoostManager::IncomeMultiplierTier", SAVE_KEY_TIER[LineageType.Earth], SavePatchType.CopyOld);

		// Tiers are separated by '|', each given as "coefficient price" with one space. For
		// example, "2 20|3 40" gives two tiers. Parsing stops at the first malformed entry and
		// keeps the tiers before it.
		string[] boost_tiers = ABVariables.PROFIT_BOOST_TIERS.Value.Split('|');
		for (int index = 0; index < boost_tiers.Length; ++index)
		{
			string[] coefficient_and_currency = boost_tiers[index].Split(' ');
			if (coefficient_and_currency.Length != 2)
			{
				break;
			}

			int income_coefficient = 0;
			if (int.TryParse(coefficient_and_currency[0], out income_coefficient) == false)
			{
				break;
			}

			int currency_premium = 0;
			if (int.TryParse(coefficient_and_currency[1], out currency_premium) == false)
			{
				break;
			}

			s_tiers.Add(new Tier(income_coefficient, currency_premium));
		}

		// Guarantees at least one tier, so index 0 is always valid.
		if (s_tiers.Count == 0)
		{
			s_tiers.Add(new Tier(2, 20));
		}
	}
	#endregion

	#region Methods
	public static void activate_boost(LineageType lineage_type)
	{
		if (lineage_type == LineageType.Invalid)
		{
			return;
		}

		int tier_next = get_tier_next(lineage_type);
		if (s_tiers.is_index_valid(tier_next) == false)
		{
			return;
		}

		PlayerResourceChangeData activation_price = get_activation_price(lineage_type);
		// If payment fails, nothing else changes.
		if (PlayerResourceManager.remove_amount(activation_price, PlayerResourceSource.ProfitBoost) == false)
		{
			return;
		}

		s_income_multiplier_effect[lineage_type].Multiplier = s_tiers[tier_next].IncomeCoefficient;
		s_income_multiplier_effect[lineage_type].set_time(ABVariables.PROFIT_BOOST_DURATION.Value);

		// get_tier_current is read after the timer is set, so it reflects the saved tier. The
		// saved tier is written whenever it differs from the tier just bought.
		if (get_tier_current(lineage_type) != tier_next)
		{
			SaveSystem.set_int(SAVE_KEY_TIER[lineage_type], tier_next);
		}

		// Restarting lets the coroutine recompute the soonest expiry, including this new timer.
		MonoBehaviourSingleton<ProfitBoostManager>.start_coroutine(expiration_coroutine(), ref s_coroutine_expiration);

		if (on_profit_boost_changed_event != null)
		{
			on_profit_boost_changed_event(lineage_type, true, activation_price);
		}
	}
	#endregion

	#region Utility
	public override void editor_validate()
	{
	}
	#endregion

	#region Private Methods
	private static void add_listeners()
	{
		Main.on_game_unpause_event += on_game_unpause_listener;
	}

	/// <summary>
	/// Each pass finds the active lineage with the least time left, waits for it, clears its tier,
	/// raises the event and repeats. It ends when no active lineage is found.
	/// </summary>
	private static IEnumerator expiration_coroutine()
	{
		LineageType lineage_expiring_next = LineageType.Invalid;
		do
		{
			lineage_expiring_next = LineageType.Invalid;
			// One week in seconds. A lineage with at least this much left is not picked in a pass.
			const double MINUTES_1_WEEK = (60.0 * 60.0 * 24.0 * 7.0);
			double min_seconds_remaining = MINUTES_1_WEEK;
			for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; ++index)
			{
				LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
				if (get_tier_current(lineage_type) < 0)
				{
					continue;
				}

				double seconds_remaining = get_seconds_remaining(lineage_type);
				if (seconds_remaining < min_seconds_remaining)
				{
					min_seconds_remaining = seconds_remaining;
					lineage_expiring_next = lineage_type;
				}
			}

			if (lineage_expiring_next == LineageType.Invalid)
			{
				yield break;
			}

			// A timer that has already run out is cleared at once, without waiting.
			if (min_seconds_remaining > 0.0)
			{
				yield return new WaitForSeconds((float)min_seconds_remaining);
			}

			// Clearing the tier makes get_tier_current return -1 for this lineage, so the next
			// pass skips it.
			SaveSystem.set_int(SAVE_KEY_TIER[lineage_expiring_next], -1);
			if (on_profit_boost_changed_event != null)
			{
				on_profit_boost_changed_event(lineage_expiring_next, false, null);
			}
		}
		while (lineage_expiring_next != LineageType.Invalid);
	}

	private static void on_game_unpause_listener()
	{
		// Restarting on unpause recomputes the wait from the timers' current remaining time.
		MonoBehaviourSingleton<ProfitBoostManager>.start_coroutine(expiration_coroutine(), ref s_coroutine_expiration);
	}
	#endregion
}
