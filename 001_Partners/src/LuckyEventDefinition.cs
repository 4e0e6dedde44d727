/*
 * Describes one lucky-event reward by type, small or big size, value and duration. Its selection
 * weight and decline count are kept in SaveSystem so they persist across sessions. Weight feeds
 * weighted picks through IWeightedObject. update_weight raises the saved weight after a video is
 * watched, and increment_declines lowers it after enough declines. setup builds the save keys that
 * Weight and NumDeclines read, so it must run before either is used; the constructor calls it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class LuckyEventDefinition : DefinitionBase, IWeightedObject
{
	/// <summary>
	/// Keys are formatted with the event type only, so definitions sharing a type share one weight
	/// and one decline count, whatever their size.
	/// </summary>
	private const string SAVE_KEY_WEIGHT = "LuckyEventManager::Reward{0}Weight";
	private const string SAVE_KEY_NUM_DECLINES = "LuckyEventManager::Reward{0}DeclineCount";

	/// <summary>
	/// Small names exist only for the five non-token types; DisplayName uses the big table for any
	/// size other than Small.
	/// </summary>
	public static readonly Dictionary<LuckyEventType, string> LUCKY_EVENT_NAMES_SMALL = new Dictionary<LuckyEventType, string>() {
		{LuckyEventType.CurrencySoft, "SmallLumpSum"},
		{LuckyEventType.CurrencyPremium, "SmallGem"},
		{LuckyEventType.MaturationIncome, "SmallProfit"},
		{LuckyEventType.TapIncome, "SmallTapProfit"},
		{LuckyEventType.TapCrit, "SmallCritTap"}
	};

	public static readonly Dictionary<LuckyEventType, string> LUCKY_EVENT_NAMES_BIG = new Dictionary<LuckyEventType, string>() {
		{LuckyEventType.CurrencySoft, "BigLumpSum"},
		{LuckyEventType.CurrencyPremium, "BigGem"},
		{LuckyEventType.MaturationIncome, "BigProfit"},
		{LuckyEventType.TapIncome, "BigTapProfit"},
		{LuckyEventType.TapCrit, "BigCritTap"},
		
		{LuckyEventType.TokenGachaBronze, "TokenGachaBronze"},
		{LuckyEventType.TokenGachaSilver, "TokenGachaSilver"},
		{LuckyEventType.TokenGachaGold, "TokenGachaGold"},
		{LuckyEventType.TokenPrestige, "TokenPrestige"},
		{LuckyEventType.TokenProfitBoost, "TokenProfitBoost"}
	};
	
	public override string DisplayName
	{
		get { return m_lucky_event_size == LuckyEventSize.Small ? LUCKY_EVENT_NAMES_SMALL[m_lucky_event_type] : LUCKY_EVENT_NAMES_BIG[m_lucky_event_type]; }
	}

	public override string UniqueID
	{
		get
		{
			// Built once and cached, e.g. a Big CurrencySoft with value 30 and duration 0 gives
			// "Big|CurrencySoft|30|0".
			if(string.IsNullOrEmpty(m_unique_id))
				m_unique_id = string.Format("{0}|{1}|{2}|{3}", m_lucky_event_size, m_lucky_event_type, m_value, m_duration);
			return m_unique_id;
		}
	}

	public override int SortWeight
	{
		// Always -1; assignments are discarded.
		get { return -1; }
		set { }
	}
	
	[SerializeField] private LuckyEventType m_lucky_event_type = LuckyEventType.Invalid;
	public LuckyEventType LuckyEventType { get { return m_lucky_event_type; } }

	[SerializeField] private LuckyEventSize m_lucky_event_size = LuckyEventSize.Invalid;
	public LuckyEventSize LuckyEventSize { get { return m_lucky_event_size; } }

	[SerializeField] private double m_value;
	public double Value
	{
		get
		{
			// For soft currency m_value is a multiplier of income per second, e.g. 30 at 12.55/s
			// gives floor(376.5) = 376.
			if(m_lucky_event_type == LuckyEventType.CurrencySoft)
				return Math.Floor(BuildingManager.IncomePerSecond * m_value);
			return m_value;
		}
	}

	[SerializeField] private double m_duration;
	public double Duration
	{
		// VIP bonus seconds are added on every read, so m_duration stays the base length.
		get { return m_duration + VIPManager.SecondsLuckyEvent; }
	}

	public bool IsInstant
	{
		get
		{
			// Currency and token rewards are granted at once; the remaining types are timed and
			// use Duration.
			switch(m_lucky_event_type)
			{
				case LuckyEventType.CurrencySoft:
				case LuckyEventType.CurrencyPremium:
				
				case LuckyEventType.TokenPrestige:
				case LuckyEventType.TokenGachaBronze:
				case LuckyEventType.TokenGachaSilver:
				case LuckyEventType.TokenGachaGold:
				case LuckyEventType.TokenProfitBoost:
					return true;
				default:
					return false;
			}
		}
	}

	[SerializeField] private int m_default_weight;
	public int Weight
	{
		get
		{
			// Premium-currency rewards drop out of selection once the daily lucky-event limit is
			// reached.
			if(m_lucky_event_type == LuckyEventType.CurrencyPremium && PlayerResourceManager.is_at_daily_limit_lucky_event(PlayerResourceType.CurrencyPremium))
				return 0;
			// Until one Earth lucky event has been collected, only soft-currency rewards have
			// non-zero weight.
			if(Statistics.get_num_lucky_events_collected(LineageType.Earth) == 0 && m_lucky_event_type != LuckyEventType.CurrencySoft)
				return 0;
			// Falls back to the configured default weight until a value has been saved for this
			// type.
			return SaveSystem.get_int(m_save_key_weight, m_default_weight);
		}
		
		private set { SaveSystem.set_int(m_save_key_weight, value); }
	}

	private string m_save_key_weight;
	private string m_save_key_num_declines;
	private string m_unique_id;

	// ----------------------------------------------
	// METHODS
	// ----------------------------------------------
	
	public LuckyEventDefinition(LuckyEventType reward_type, LuckyEventSize reward_size, double value, double duration)
	{
		// Reward Identifiers
		m_lucky_event_type = reward_type;
		m_lucky_event_size = reward_size;

		// Reward Parameters
		m_value = value;
		m_duration = duration;
		
		setup();
	}

	public static LuckyEventDoubling get_lucky_event_doubling_type(string lucky_event_doubling_string)
	{
		// Null or empty text, or a name that Enum.Parse rejects (matching ignores case), gives the
		// fallback instead of an exception; the two parsers below do the same.
		if(string.IsNullOrEmpty(lucky_event_doubling_string)) { return LuckyEventDoubling.None; }

		try { return (LuckyEventDoubling)Enum.Parse(typeof(LuckyEventDoubling), lucky_event_doubling_string, true); }
		catch(Exception) { }
		
		return LuckyEventDoubling.None;
	}
	
	public static LuckyEventSize get_lucky_event_size(string lucky_event_size_string)
	{
		if(string.IsNullOrEmpty(lucky_event_size_string)) { return LuckyEventSize.Invalid; }

		try { return (LuckyEventSize)Enum.Parse(typeof(LuckyEventSize), lucky_event_size_string, true); }
		catch(Exception) { }
		
		return LuckyEventSize.Invalid;
	}

	public static LuckyEventType get_lucky_event_type(string lucky_event_type_string)
	{
		if(string.IsNullOrEmpty(lucky_event_type_string)) { return LuckyEventType.Invalid; }

		try { return (LuckyEventType)Enum.Parse(typeof(LuckyEventType), lucky_event_type_string, true); }
		catch(Exception) { }
		
		return LuckyEventType.Invalid;
	}
	
	/// <summary>
	/// Updates the weight when player watches a lucky event video ad.
	/// </summary>
	public void update_weight()
	{
		// Adds the increase to the current Weight and caps the result, e.g. weight 40, increase 10
		// and max 45 saves 45.
		Weight = Mathf.Min(ABVariables.LUCKY_EVENTS_VIDEO_WEIGHT_MAX.Value, Weight + ABVariables.LUCKY_EVENTS_VIDEO_WATCHED_WEIGHT_INCREASE.Value);
	}

	private int NumDeclines
	{
		get { return SaveSystem.get_int(m_save_key_num_declines, 0); }
		set { SaveSystem.set_int(m_save_key_num_declines, value); }
	}
	public void increment_declines()
	{
		// When the count reaches the limit, the weight drops by the reduction (not below 0) and
		// the count resets, e.g. with limit 3 every third decline applies the cut.
		NumDeclines++;
		if(NumDeclines >= ABVariables.LUCKY_EVENTS_DECLINE_LIMIT.Value)
		{
			Weight = Mathf.Max(0, Weight - ABVariables.LUCKY_EVENTS_SHOW_VIDEO_WEIGHT_REDUCTION.Value);
			NumDeclines = 0;
		}
	}

	/// <summary>
	/// Must run before Weight or NumDeclines are accessed, because both read these keys.
	/// </summary>
	public void setup()
	{
		m_save_key_weight = string.Format(SAVE_KEY_WEIGHT, LuckyEventType);
		m_save_key_num_declines = string.Format(SAVE_KEY_NUM_DECLINES, LuckyEventType);
	}
}
