using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The game's texts: localized display names of its enums (rebuilt by setup on every language
/// change), the localization keys built from them, and number and currency formatting in the
/// player's number format.
///
/// Keys are built from the enum names in upper snake case, e.g. KingdomType.DustValley gives
/// "DISPLAY_NAME_KINGDOM_DUST_VALLEY" and LineageType.Space gives the suffix "_SPACE". Invalid
/// values map to an empty text.
/// </summary>
public static class StringDefinitions
{
	#region Constants
	private const string INVALID = "Invalid";

	/// <summary>
	/// Names of the powers of a thousand from a million on (index 0 = 10^6).
	/// </summary>
	private static readonly string[] NUMBER_NAMES = {
		"Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion",
		"Octillion", "Nonillion", "Decillion", "Undecillion", "Duodecillion", "Tredecillion",
		"Quattuordecillion", "Quindecillion", "Sexdecillion", "Septendecillion", "Octodecillion",
		"Novemdecillion", "Vigintillion" };

	private static readonly string[] NUMBER_SUFFIXES_SHORT = { "K", "M", "B", "T" };

	private static readonly Dictionary<PlayerResourceType, string> CURRENCY_SYMBOLS = new Dictionary<PlayerResourceType, string>() {
		{ PlayerResourceType.CurrencySoftA, "$" },
		{ PlayerResourceType.CurrencySoftB, "§" },
		{ PlayerResourceType.CurrencySoftC, "฿" }
	};
	#endregion

	#region Localization Keys
	public static readonly Dictionary<PlayerResourceType, string> KEYS_AGREEMENT_PLAYER_RESOURCE = keys<PlayerResourceType>("PHRASE_AGREEMENT_PLAYER_RESOURCE_");
	public static readonly Dictionary<PlayerResourceType, string> KEYS_REQUEST_PLAYER_RESOURCE = keys<PlayerResourceType>("PHRASE_REQUEST_PLAYER_RESOURCE_");
	public static readonly Dictionary<LineageType, string> KEYS_DESCRIPTION_LOCKED_FRANCHISE = keys<LineageType>("DESCRIPTION_LOCKED_FRANCHISE_");
	public static readonly Dictionary<LuckyEventType, string> KEYS_DESCRIPTION_LUCKY_EVENT = keys<LuckyEventType>("DESCRIPTION_LUCKY_EVENT_");
	public static readonly Dictionary<LuckyEventType, string> KEYS_DESCRIPTION_LUCKY_EVENT_SHORT = keys<LuckyEventType>("DESCRIPTION_LUCKY_EVENT_", "_SHORT");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_CATEGORY = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_FRANCHISE_CATEGORY");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_CATEGORY_VERBOSE = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_FRANCHISE_CATEGORY_VERBOSE");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_TYPE = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_FRANCHISE_TYPE");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_TYPE_VERBOSE = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_FRANCHISE_TYPE_VERBOSE");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_KINGDOM = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_KINGDOM");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_KINGDOM_VERBOSE = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_KINGDOM_VERBOSE");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_ADVISOR_PERK_VERBOSE = keys<PerkType>("DISPLAY_NAME_ADVISOR_PERK_", "_VERBOSE");
	public static readonly Dictionary<PerkType, string> KEYS_DISPLAY_NAME_PERK = keys<PerkType>("DISPLAY_NAME_PERK_");
	public static readonly Dictionary<Percentile, string> KEYS_DISPLAY_NAME_PERCENTILE = keys<Percentile>("DISPLAY_NAME_PERCENTILE_");
	public static readonly Dictionary<ProductIAPCurrencyPremium.Variant, string> KEYS_DISPLAY_NAME_PRODUCT_CURRENCY_PREMIUM = keys<ProductIAPCurrencyPremium.Variant>("DISPLAY_NAME_PRODUCT_CURRENCY_PREMIUM_");
	#endregion

	#region Localized Texts
	public static readonly Dictionary<FestivalType, string> DISPLAY_NAMES_FESTIVAL = new Dictionary<FestivalType, string>();
	public static readonly Dictionary<FranchiseType, string> DISPLAY_NAMES_FRANCHISE = new Dictionary<FranchiseType, string>();
	public static readonly Dictionary<FranchiseCategory, string> DISPLAY_NAMES_FRANCHISE_CATEGORY = new Dictionary<FranchiseCategory, string>();
	public static readonly Dictionary<KingdomType, string> DISPLAY_NAMES_KINGDOM = new Dictionary<KingdomType, string>();
	public static readonly Dictionary<LineageType, string> DISPLAY_NAMES_LINEAGE = new Dictionary<LineageType, string>();
	public static readonly Dictionary<PaletteType, string> DISPLAY_NAMES_PALETTE = new Dictionary<PaletteType, string>();
	public static readonly Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE = new Dictionary<PlayerResourceType, string>();
	public static readonly Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL = new Dictionary<PlayerResourceType, string>();
	public static readonly Dictionary<SubTier, string> DISPLAY_NAMES_SUB_TIER = new Dictionary<SubTier, string>();
	public static readonly Dictionary<TierType, string> DISPLAY_NAMES_TIER_TYPE = new Dictionary<TierType, string>();
	public static readonly Dictionary<PlayerResourceType, string> DESCRIPTIONS_PLAYER_RESOURCE = new Dictionary<PlayerResourceType, string>();
	public static readonly Dictionary<LineageType, string> DESCRIPTIONS_ADVISOR_GACHA = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> LABEL_VIEW_ADVISORS = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> PHRASE_ADVISORS_TYPE = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> PHRASE_INCOME_MULTIPLIER = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> PHRASE_MIDAS_TAP_MULTIPLIER = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> TITLE_ADVISOR_GACHA = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> TITLE_ADVISOR_SELECTION = new Dictionary<LineageType, string>();
	public static readonly Dictionary<LineageType, string> TITLE_EQUIPPED_ON_LINEAGE = new Dictionary<LineageType, string>();
	/// <summary>
	/// Flavor lines of each lucky event: the texts LUCKY_EVENT_FLAVOR_<TYPE>_00, _01, ... present
	/// in the current language (at least the first key).
	/// </summary>
	public static readonly Dictionary<LuckyEventType, List<string>> LUCKY_EVENT_FLAVOR_TEXT = new Dictionary<LuckyEventType, List<string>>();
	#endregion

	#region Static Variables
	private static NumberFormat s_number_format = NumberFormat.Default;
	#endregion

	#region Setup
	/// <summary>
	/// Rebuilds every localized text in the current language.
	/// </summary>
	public static void setup()
	{
		localize(DISPLAY_NAMES_FESTIVAL, "DISPLAY_NAME_FESTIVAL_");
		localize(DISPLAY_NAMES_FRANCHISE, "DISPLAY_NAME_FRANCHISE_");
		localize(DISPLAY_NAMES_FRANCHISE_CATEGORY, "DISPLAY_NAME_FRANCHISE_CATEGORY_");
		localize(DISPLAY_NAMES_KINGDOM, "DISPLAY_NAME_KINGDOM_");
		localize(DISPLAY_NAMES_LINEAGE, "DISPLAY_NAME_LINEAGE_");
		localize(DISPLAY_NAMES_PALETTE, "DISPLAY_NAME_PALETTE_");
		localize(DISPLAY_NAMES_PLAYER_RESOURCE, "DISPLAY_NAME_PLAYER_RESOURCE_");
		localize(DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL, "DISPLAY_NAME_PLAYER_RESOURCE_", "_PLURAL");
		localize(DISPLAY_NAMES_SUB_TIER, "DISPLAY_NAME_SUB_TIER_");
		localize(DISPLAY_NAMES_TIER_TYPE, "DISPLAY_NAME_TIER_TYPE_");
		localize(DESCRIPTIONS_PLAYER_RESOURCE, "DESCRIPTION_PLAYER_RESOURCE_");
		localize(DESCRIPTIONS_ADVISOR_GACHA, "DESCRIPTION_ADVISOR_GACHA_");
		localize(LABEL_VIEW_ADVISORS, "LABEL_VIEW_ADVISORS_");
		localize(PHRASE_ADVISORS_TYPE, "PHRASE_ADVISORS_TYPE_");
		localize(PHRASE_INCOME_MULTIPLIER, "PHRASE_INCOME_MULTIPLIER_");
		localize(PHRASE_MIDAS_TAP_MULTIPLIER, "PHRASE_MIDAS_TAP_MULTIPLIER_");
		localize(TITLE_ADVISOR_GACHA, "TITLE_ADVISOR_GACHA_");
		localize(TITLE_ADVISOR_SELECTION, "TITLE_ADVISOR_SELECTION_");
		localize(TITLE_EQUIPPED_ON_LINEAGE, "TITLE_EQUIPPED_ON_LINEAGE_");

		LUCKY_EVENT_FLAVOR_TEXT.Clear();
		foreach (LuckyEventType lucky_event_type in Enum.GetValues(typeof(LuckyEventType)))
		{
			List<string> lines = new List<string>();
			string prefix = "LUCKY_EVENT_FLAVOR_" + to_key(lucky_event_type.ToString()) + "_";
			for (int i = 0; i < 100; ++i)
			{
				string key = prefix + i.ToString("00");
				string text = Localization.Get(key);
				if (text == key && i > 0)
				{
					break;
				}
				lines.Add(text);
			}
			LUCKY_EVENT_FLAVOR_TEXT[lucky_event_type] = lines;
		}
	}

	public static void set_number_format(NumberFormat number_format)
	{
		s_number_format = number_format;
	}
	#endregion

	#region Keys
	/// <summary>
	/// The key of the lineage's variant of a text, e.g. ("TITLE_CONFIRM_MIDAS_TAP", Space) gives
	/// "TITLE_CONFIRM_MIDAS_TAP_SPACE".
	/// </summary>
	public static string build_key(string key, LineageType lineage_type)
	{
		return lineage_type == LineageType.Invalid ? key : key + "_" + to_key(lineage_type.ToString());
	}
	#endregion

	#region Numbers
	/// <summary>
	/// The number with at most digits_max decimals (trailing zeros dropped when trim_zeros), large
	/// numbers shortened in the player's number format, e.g. 1234567 gives "1.23 Million".
	/// </summary>
	public static string double_to_string(this double value, int digits_max = 2, bool trim_zeros = true)
	{
		return format_number(value, 0, digits_max, trim_zeros);
	}

	/// <summary>
	/// A coefficient as a percentage, e.g. 0.125 gives "12.5%".
	/// </summary>
	public static string build_percent(double value, int digits_max = 2)
	{
		return format_number(value * 100.0, 0, digits_max, true) + "%";
	}

	public static string build_progress(int progress, int goal)
	{
		return string.Format("{0}/{1}", progress, goal);
	}

	/// <summary>
	/// The resource's name, singular for an amount of exactly one and plural otherwise.
	/// </summary>
	public static string build_plurality(PlayerResourceType player_resource_type, double amount)
	{
		return get(amount == 1.0 ? DISPLAY_NAMES_PLAYER_RESOURCE : DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL, player_resource_type);
	}

	/// <summary>
	/// An amount with a name after it (none when name is null).
	/// </summary>
	public static string build_string(double amount, int digits_min, string name, int digits_max, bool trim_zeros)
	{
		string number = format_number(amount, digits_min, digits_max, trim_zeros);
		return name == null ? number : number + " " + name;
	}

	/// <summary>
	/// An amount of a resource: soft currencies with their symbol ("$1.5 Million"), income
	/// multipliers as "2x", anything else with its name ("3 Crate Keys").
	/// </summary>
	public static string build_string(PlayerResourceType player_resource_type, double amount, int digits_min = 0, int digits_max = 2, bool trim_zeros = true)
	{
		string symbol;
		if (CURRENCY_SYMBOLS.TryGetValue(player_resource_type, out symbol))
		{
			return symbol + format_number(amount, digits_min, digits_max, trim_zeros);
		}

		if (PlayerResourceManager.is_income_multiplier(player_resource_type))
		{
			return format_number(amount, digits_min, digits_max, trim_zeros) + "x";
		}

		return build_string(amount, digits_min, build_plurality(player_resource_type, amount), digits_max, trim_zeros);
	}

	public static string build_string(PlayerResourceChangeData player_resource, int digits_min = 0, int digits_max = 2, bool trim_zeros = true)
	{
		return build_string(player_resource.PlayerResourceType, player_resource.Amount, digits_min, digits_max, trim_zeros);
	}

	/// <summary>
	/// The league's name, its tier then its sub tier, e.g. "Gold 3".
	/// </summary>
	public static string build_string(TournamentLeauge tournament_league)
	{
		if (tournament_league == null)
		{
			return string.Empty;
		}

		return (get(DISPLAY_NAMES_TIER_TYPE, tournament_league.TierType) + " " + get(DISPLAY_NAMES_SUB_TIER, tournament_league.SubTier)).Trim();
	}

	public static string build_version_number()
	{
		AppInfo app_info = AppInfo.Instance;
		if (app_info == null)
		{
			return string.Empty;
		}

		return string.Format("{0}.{1}{2}", app_info.VersionString, app_info.RevisionString, app_info.BuildSuffix);
	}

	public static string get_loading_screen_string()
	{
		return Localization.Get("LABEL_LOADING");
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Formats in the player's number format: Default names the powers from a million on (then aa,
	/// ab, ...), AA uses K, M, B, T then aa, ab, ...; Amillion uses letters from a million on (a,
	/// b, ...); Scientific writes "1.23e6". Shortened numbers are rounded down, so they never show
	/// more than they are.
	/// </summary>
	private static string format_number(double value, int digits_min, int digits_max, bool trim_zeros)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		if (value < 0.0)
		{
			return "-" + format_number(-value, digits_min, digits_max, trim_zeros);
		}

		digits_max = Math.Max(0, Math.Min(digits_max, 10));
		digits_min = Math.Max(0, Math.Min(digits_min, digits_max));
		string format = "#,0" + (digits_max > 0 ? "." + new string('0', trim_zeros ? digits_min : digits_max) + new string('#', trim_zeros ? digits_max - digits_min : 0) : string.Empty);

		double threshold = s_number_format == NumberFormat.AA ? 1e3 : 1e6;
		if (value < threshold)
		{
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		int exponent = (int)Math.Floor(Math.Log10(value));
		if (s_number_format == NumberFormat.Scientific)
		{
			return truncate(value / Math.Pow(10, exponent), digits_max).ToString(format, CultureInfo.InvariantCulture) + "e" + exponent;
		}

		int group = exponent / 3;
		double mantissa = truncate(value / Math.Pow(10, group * 3), digits_max);
		return mantissa.ToString(format, CultureInfo.InvariantCulture) + get_number_suffix(group);
	}

	/// <summary>
	/// Suffix of the power of a thousand (group 1 = thousand, 2 = million, ...).
	/// </summary>
	private static string get_number_suffix(int group)
	{
		switch (s_number_format)
		{
			case NumberFormat.AA:
				return group <= NUMBER_SUFFIXES_SHORT.Length ? NUMBER_SUFFIXES_SHORT[group - 1] : get_letters(26 + group - NUMBER_SUFFIXES_SHORT.Length - 1);
			case NumberFormat.Amillion:
				return get_letters(group - 2);
			default:
				return group - 2 < NUMBER_NAMES.Length ? " " + NUMBER_NAMES[group - 2] : get_letters(26 + group - 2 - NUMBER_NAMES.Length);
		}
	}

	/// <summary>
	/// Letter names counted from zero: a, b, ..., z, then aa, ab, ...
	/// </summary>
	private static string get_letters(int index)
	{
		if (index < 26)
		{
			return ((char)('a' + index)).ToString();
		}

		index -= 26;
		return ((char)('a' + (index / 26) % 26)).ToString() + (char)('a' + index % 26);
	}

	private static double truncate(double value, int digits)
	{
		double scale = Math.Pow(10, digits);
		// The small nudge keeps e.g. 1.23 from flooring to 1.22 through binary rounding.
		return Math.Floor(value * scale + 1e-6) / scale;
	}

	/// <summary>
	/// Upper snake case of an enum name, e.g. "NASTAPExchange" gives "NASTAP_EXCHANGE".
	/// </summary>
	private static string to_key(string name)
	{
		StringBuilder builder = new StringBuilder(name.Length + 8);
		for (int i = 0; i < name.Length; ++i)
		{
			char c = name[i];
			if (i > 0 && char.IsUpper(c))
			{
				char previous = name[i - 1];
				bool next_is_lower = i + 1 < name.Length && char.IsLower(name[i + 1]);
				if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && next_is_lower))
				{
					builder.Append('_');
				}
			}
			builder.Append(char.ToUpperInvariant(c));
		}
		return builder.ToString();
	}

	private static Dictionary<T, string> keys<T>(string prefix, string suffix = "") where T : struct
	{
		Dictionary<T, string> table = new Dictionary<T, string>();
		foreach (T value in Enum.GetValues(typeof(T)))
		{
			string name = value.ToString();
			table[value] = name == INVALID ? string.Empty : prefix + to_key(name) + suffix;
		}
		return table;
	}

	private static void localize<T>(Dictionary<T, string> table, string prefix, string suffix = "") where T : struct
	{
		foreach (KeyValuePair<T, string> entry in keys<T>(prefix, suffix))
		{
			table[entry.Key] = string.IsNullOrEmpty(entry.Value) ? string.Empty : Localization.Get(entry.Value);
		}
	}

	/// <summary>
	/// The text of the value, or the enum name before setup has run.
	/// </summary>
	private static string get<T>(Dictionary<T, string> table, T value)
	{
		string text;
		return table.TryGetValue(value, out text) ? text : value.ToString();
	}
	#endregion
}
